namespace Welletec.Vertical
{
  /// <summary>
  /// Логгирование
  /// </summary>
  public static class Logger
  {
    /// <summary>
    /// Static constructor
    /// </summary>
    static Logger()
    {
      // The logger is created the first time this type is used, and the name "Vertical" is given
      // to it.
      Current = LoggerBase.Create(nameof(Vertical));
    }

    /// <summary>
    /// Current
    /// </summary>
    public static LoggerBase Current { get; }

  }
}
