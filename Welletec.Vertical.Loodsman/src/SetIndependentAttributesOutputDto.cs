using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Результат заполнения атрибута; пустая ошибка - заполнен.
    /// </summary>
    public class SetIndependentAttributesOutputDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("error")]
        public string? Error { get; set; }
    }
}
