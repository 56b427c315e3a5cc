namespace Welletec.Vertical.Core.Scripting
{
    /// <summary>
    /// Запись журнала ошибки компиляции скрипта.
    /// </summary>
    public class ScriptCompilationLogEntry
    {
        /// <summary>
        /// The attribute only affects native-image inlining and has no effect on behaviour.
        /// </summary>
        [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        internal ScriptCompilationLogEntry(string code, string className, string classAttributeName, string functionName, int startLine, int startColumn, int endLine, int endColumn, string message)
        {
            Code = code;
            ClassName = className;
            ClassAttributeName = classAttributeName;
            FunctionName = functionName;
            StartLine = startLine;
            StartColumn = startColumn;
            EndLine = endLine;
            EndColumn = endColumn;
            Message = message;
        }

        /// <summary>
        /// Код.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Сообщение.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Строка, в которой началась ошибка.
        /// </summary>
        public int StartLine { get; }

        /// <summary>
        /// Строка, в которой закончилась ошибка.
        /// </summary>
        public int EndLine { get; }

        /// <summary>
        /// Позиция, в которой началась ошибка.
        /// </summary>
        public int StartColumn { get; }

        /// <summary>
        /// Позиция, в которой закончилась ошибка.
        /// </summary>
        public int EndColumn { get; }

        /// <summary>
        /// Название класса.
        /// </summary>
        public string? ClassName { get; }

        /// <summary>
        /// Название атрибута класса.
        /// </summary>
        public string? ClassAttributeName { get; }

        /// <summary>
        /// Название функции.
        /// </summary>
        public string? FunctionName { get; }
    }

    /// <summary>
    /// Результат компиляции скрипта.
    /// </summary>
    public class ScriptsBuildingResult
    {
        internal ScriptsBuildingResult(string buildId)
        {
            // A null or empty id is replaced by a new GUID in "N" format, 32 hex digits without
            // dashes, so BuildId is never empty.
            if (string.IsNullOrEmpty(buildId))
                BuildId = Guid.NewGuid().ToString("N");
            else
                BuildId = buildId;

            // Both lists start empty and are only added to, never replaced, so callers can hold a
            // reference to them.
            Errors = new List<ScriptCompilationLogEntry>();
            Warnings = new List<ScriptCompilationLogEntry>();
        }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string BuildId { get; }

        /// <summary>
        /// Собранная сборка.
        /// </summary>
        public byte[]? Assembly { get; internal set; }

        /// <summary>
        /// Ошибки.
        /// </summary>
        public List<ScriptCompilationLogEntry> Errors { get; }

        /// <summary>
        /// Предупреждения.
        /// </summary>
        public List<ScriptCompilationLogEntry> Warnings { get; }
    }
}
