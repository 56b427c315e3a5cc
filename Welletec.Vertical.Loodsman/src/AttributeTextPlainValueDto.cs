using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Текст атрибута без форматирования.
    /// </summary>
    public class AttributeTextPlainValueDto
    {
        [JsonPropertyName("textPlainValue")]
        public string TextPlainValue { get; set; } = string.Empty;
    }
}
