// Stand-in for the maker's Welletec.Common logger (LoggerBase, LogEntry), which no registry serves.
// It keeps the entries it is given, raises EntryAdded for each and writes them to standard error.
namespace Welletec;

/// <summary>Level of a log entry.</summary>
public enum LogEntryLevel
{
    Debug,
    Info,
    Warning,
    Error,
}

/// <summary>One message written to a logger.</summary>
public class LogEntry
{
    public LogEntry(LogEntryLevel level, string message, string? description = null)
    {
        Level = level;
        Message = message;
        Description = description;
        Time = DateTime.Now;
    }

    public LogEntryLevel Level { get; }

    public string Message { get; }

    public string? Description { get; }

    public DateTime Time { get; }

    public override string ToString() => Description is { Length: > 0 } ? $"{Message} {Description}" : Message;
}

/// <summary>Arguments of <see cref="LoggerBase.EntryAdded"/>.</summary>
public class LogEntryAddedEventArgs : EventArgs
{
    public LogEntryAddedEventArgs(LogEntry entry) => Entry = entry;

    public LogEntry Entry { get; }
}

/// <summary>A named logger.</summary>
public class LoggerBase
{
    protected LoggerBase(string name) => Name = name;

    public string Name { get; }

    public event EventHandler<LogEntryAddedEventArgs>? EntryAdded;

    public static LoggerBase Create(string name) => new(name);

    public void Debug(string message, string? details = null) => Add(LogEntryLevel.Debug, message, details);

    public void Info(string message, string? details = null) => Add(LogEntryLevel.Info, message, details);

    public void Warn(string message, string? details = null) => Add(LogEntryLevel.Warning, message, details);

    public void Error(string message, string? details = null) => Add(LogEntryLevel.Error, message, details);

    protected virtual void Add(LogEntryLevel level, string message, string? details)
    {
        var entry = new LogEntry(level, message, details);
        if (level > LogEntryLevel.Debug)
            Console.Error.WriteLine($"[{Name}] {level}: {entry}");
        EntryAdded?.Invoke(this, new LogEntryAddedEventArgs(entry));
    }
}
