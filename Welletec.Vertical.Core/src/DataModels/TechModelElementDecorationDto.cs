/*
 * Describes how a model element looks in serialized form: an optional icon as raw bytes (base64 in
 * JSON, null by default), bold and italic flags, and a foreground value kept as text that starts
 * empty.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    /// <summary>
    /// Класс-модель для сериализации TechModelElementDecoration.
    /// </summary>
    public class TechModelElementDecorationDto
    {
        [JsonPropertyName("icon")]
        public byte[] Icon { get; set; }

        [JsonPropertyName("isBold")]
        public bool IsBold { get; set; }

        [JsonPropertyName("isItalic")]
        public bool IsItalic { get; set; }

        [JsonPropertyName("foreground")]
        public string Foreground { get; set; } = string.Empty;
    }
}
