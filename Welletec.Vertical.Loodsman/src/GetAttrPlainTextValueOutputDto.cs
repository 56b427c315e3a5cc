/*
 * JSON result holding an attribute's text under value, empty when the property is absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Текст атрибута.
    /// </summary>
    public class GetAttrPlainTextValueOutputDto
    {
        [JsonPropertyName("value")]
        public string Value { get; set; } = string.Empty;
    }
}
