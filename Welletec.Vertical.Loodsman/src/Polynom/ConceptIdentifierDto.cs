using System.Text.Json.Serialization;

namespace Welletec.Vertical.Polynom
{
    /// <summary>
    /// Понятие, заданное абсолютным кодом.
    /// </summary>
    public class ConceptIdentifierDto
    {
        [JsonPropertyName("absoluteCode")]
        public string AbsoluteCode { get; set; } = string.Empty;
    }
}
