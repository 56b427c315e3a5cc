using Welletec.Vertical.Core.Scripting;

namespace Welletec.Vertical.Core;

/// <summary>
/// Нарушена целостность данных модели: ссылка на несуществующий элемент или неверная запись.
/// </summary>
public class IntegrityCorruptedException : Exception
{
    public IntegrityCorruptedException() : base("Нарушена целостность данных модели.")
    {
    }
}

/// <summary>
/// Ошибка выполнения скрипта.
/// </summary>
public class ScriptExecutionException : Exception
{
    public ScriptExecutionException(string message) : base(message)
    {
    }

    public ScriptExecutionException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

/// <summary>
/// Ошибка компиляции скриптов модели.
/// </summary>
public class ScriptCompilationException : Exception
{
    public ScriptCompilationException(List<ScriptCompilationLogEntry> errors) : base(Resources.FailedToScriptsLibraryCompilation)
    {
        Errors = errors;
    }

    /// <summary>
    /// Ошибки компиляции.
    /// </summary>
    public IReadOnlyList<ScriptCompilationLogEntry> Errors { get; }
}

/// <summary>
/// Не удалось заполнить поле значением константы модели.
/// </summary>
public class TechConstantException : Exception
{
    public TechConstantException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
