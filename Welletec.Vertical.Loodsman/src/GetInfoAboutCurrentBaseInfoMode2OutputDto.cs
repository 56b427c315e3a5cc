/*
 * JSON row for mode 2: an integer under checkoutName, the product, the creation date and a version
 * identifier.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Отчуждение с корневым объектом (режим 2).
    /// </summary>
    public class GetInfoAboutCurrentBaseInfoMode2OutputDto
    {
        /// <summary>
        /// The JSON name is checkoutName, cased differently from checkOutName in the mode 21 row;
        /// System.Text.Json matches names case-sensitively by default.
        /// </summary>
        [JsonPropertyName("checkoutName")]
        public int CheckoutName { get; set; }

        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        [JsonPropertyName("dateOfCreate")]
        public DateTime DateOfCreate { get; set; }

        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }
    }
}
