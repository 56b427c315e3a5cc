using System.ComponentModel;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет тип действия, выполняемого над сборочной структурой.
    /// </summary>
    public enum GatheringActionType
    {
        /// <summary>
        /// Работа со связями двух выбранных объектов.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Binding))]
        Binding = 0,

        /// <summary>
        /// Сборка выбранных объектов.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Assembly))]
        Assembly = 1,

        /// <summary>
        /// Разборка выбранных объектов.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Disassembly))]
        Disassembly = -1
    }
}
