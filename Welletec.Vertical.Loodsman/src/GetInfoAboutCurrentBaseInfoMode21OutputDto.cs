/*
 * JSON row for mode 21: an integer under checkOutName, a description and a creation date.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Отчуждение (режим 21).
    /// </summary>
    public class GetInfoAboutCurrentBaseInfoMode21OutputDto
    {
        [JsonPropertyName("checkOutName")]
        public int CheckOutName { get; set; }

        [JsonPropertyName("description")]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// System.Text.Json reads this from an ISO 8601 date string.
        /// </summary>
        [JsonPropertyName("dateOfCreate")]
        public DateTime DateOfCreate { get; set; }
    }
}
