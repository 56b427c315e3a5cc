/*
 * Carries one object verification message as JSON: its kind, from the core enum
 * TechVerificationMessageType, and a text and a description, which default to empty.
 */
using System.Text.Json.Serialization;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web;

/// <summary>
/// Сообщение проверки объекта.
/// </summary>
public class TechVerificationMessageDto
{
    [JsonPropertyName("type")]
    public TechVerificationMessageType Type { get; set; }

    [JsonPropertyName("text")]
    public string Text { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;
}
