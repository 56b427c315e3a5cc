using Welletec.Vertical.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Vertical.Web.Administration
{
    /// <summary>
    /// Описание состояния действия настройки выполнения
    /// </summary>
    public class ActionState
    {
        /// <summary>
        /// Starts as Waiting with an empty step list, for callers that set only the id.
        /// </summary>
        public ActionState(Guid id)
        {
            Id = id;
            State = TechProcessState.Waiting;
            Steps = new List<ActionStep>();
        }

        /// <summary>
        /// Идентификатор действия
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Состояние параллельной операции
        /// </summary>
        public TechProcessState State { get; init; }

        /// <summary>
        /// Описание разных стадий операций
        /// </summary>
        public IReadOnlyList<ActionStep> Steps { get; init; }

        /// <summary>
        /// Each step is copied into its own DTO, so the result does not follow later changes to the
        /// steps.
        /// </summary>
        public ActionStateDto ToDto()
        {
            return new ActionStateDto
            {
                Id = Id,
                State = State,
                Steps = Steps.Select(item => item.ToDto()).ToList()
            };
        }
    }

    /// <summary>
    /// Описание отдельного этапа выполнения процедуры
    /// </summary>
    public class ActionStep
    {
        /// <summary>
        /// Инициализирует этап операции с указанным именем.
        /// </summary>
        /// <param name="name">Имя, уникально идентифицирующее этап</param>
        public ActionStep(string name)
        {
            // The name is fixed. State stays settable so the action can advance the step in place.
            Name = name;
        }

        /// <summary>
        /// Состояние текущего этапа
        /// </summary>
        public TechProcessState State { get; set; }

        /// <summary>
        /// Название этапа
        /// </summary>
        public string Name { get; }

        public ActionStepDto ToDto()
        {
            return new ActionStepDto
            {
                State = State,
                Name = Name
            };
        }
    }
}
