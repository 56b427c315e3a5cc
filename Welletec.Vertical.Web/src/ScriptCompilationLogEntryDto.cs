/*
 * Carries one compiler message about an object type's script as JSON. It names the type by its
 * name (optional) and its id, plus the function, and marks a span from start line and column to
 * end line and column, with the message text.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Сообщение компилятора о скрипте типа объекта. Строки и колонки считаются от начала тела функции.
/// </summary>
public class ScriptCompilationLogEntryDto
{
    [JsonPropertyName("typeName")]
    public string? TypeName { get; set; }

    [JsonPropertyName("typeId")]
    public int TypeId { get; set; }

    [JsonPropertyName("code")]
    public string Code { get; set; } = string.Empty;

    [JsonPropertyName("startLine")]
    public int StartLine { get; set; }

    [JsonPropertyName("startColumn")]
    public int StartColumn { get; set; }

    [JsonPropertyName("endLine")]
    public int EndLine { get; set; }

    [JsonPropertyName("endColumn")]
    public int EndColumn { get; set; }

    [JsonPropertyName("functionName")]
    public string? FunctionName { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;
}
