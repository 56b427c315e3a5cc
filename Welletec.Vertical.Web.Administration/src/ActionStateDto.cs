using Welletec.Vertical.Core;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Administration
{
    /// <summary>
    /// Описание состояния действия настройки
    /// </summary>
    public class ActionStateDto
    {
        /// <summary>
        /// Состояние действия
        /// </summary>
        [JsonPropertyName("state")]
        public TechProcessState State { get; set; }

        /// <summary>
        /// Уникальный идентификатор процедуры
        /// </summary>
        [JsonPropertyName("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Описание разных стадий процедуры
        /// </summary>
        [JsonPropertyName("steps")]
        public IReadOnlyList<ActionStepDto> Steps { get; set; } = new List<ActionStepDto>();
    }

    /// <summary>
    /// Короткое описание отдельного этапа выполнения трансфера.
    /// </summary>
    public class ActionStepDto
    {
        /// <summary>
        /// Состояние текущего этапа
        /// </summary>
        [JsonPropertyName("state")]
        public TechProcessState State { get; set; }

        /// <summary>
        /// Название этапа
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
