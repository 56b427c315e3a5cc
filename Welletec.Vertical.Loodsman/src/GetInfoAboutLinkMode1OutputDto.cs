/*
 * JSON row for link info mode 1: identifier, name, and a maximum quantity that stays null when
 * absent or JSON null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Общие сведения о связи (режим 1).
    /// </summary>
    public class GetInfoAboutLinkMode1OutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("maxQuantity")]
        public double? MaxQuantity { get; set; }
    }
}
