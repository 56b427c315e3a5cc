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
        NotStarted = None, NonStart = None, Ready = None, Waiting = None, Preparation = None,
        /// <summary>
        /// Процесс выполняется.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.InProgress))]
        InProgress = 1,
        Start = InProgress, Executing = InProgress, Processing = InProgress, InProcess = InProgress,
        /// <summary>
        /// Процесс завершился успешно.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Succeed))]
        Succeed = 2,
        Completed = Succeed, Complete = Succeed, Succeeded = Succeed,
        /// <summary>
        /// Процесс был отменен.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Canceled))]
        Canceled = 3,
        Cancelled = Canceled, Stopped = Canceled, Stop = Canceled, NotCompleted = Canceled,
        /// <summary>
        /// Процесс завершился с ошибкой.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Faulted))]
        Faulted = 4,
        Failed = Faulted, Failure = Faulted, Abort = Faulted,
    }
}
