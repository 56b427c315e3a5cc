using Welletec;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Состояние процесса.
    /// </summary>
    public enum TechProcessState
    {
        /// <summary>
        /// Процесс не был запущен.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.NotStarted))]
        None = 0,
        /// <summary>
        /// Процесс выполняется.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.InProgress))]
        InProgress = 1,
        /// <summary>
        /// Процесс завершился успешно.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Succeed))]
        Succeed = 2,
        /// <summary>
        /// Процесс был отменен.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Canceled))]
        Canceled = 3,
        /// <summary>
        /// Процесс завершился с ошибкой.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Faulted))]
        Faulted = 4,
    }
}
