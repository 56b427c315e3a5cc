using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Новые свойства записи структуры связи; null в количествах оставляет их без изменений.
    /// </summary>
    public class UpdateLinkEntriesInputDto
    {
        [JsonPropertyName("linkEntryId")]
        public int LinkEntryId { get; set; }

        [JsonPropertyName("cadKey")]
        public string? CadKey { get; set; }

        [JsonPropertyName("cadPlacement")]
        public string? CadPlacement { get; set; }

        [JsonPropertyName("minQuantity")]
        public double? MinQuantity { get; set; }

        [JsonPropertyName("maxQuantity")]
        public double? MaxQuantity { get; set; }
    }
}
