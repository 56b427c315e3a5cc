/*
 * JSON row for version info mode 12: the checkout holding the version as an integer under
 * checkOutName, its date, and its author's short and full names.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Отчуждение, в котором находится версия, и его автор (режим 12).
    /// </summary>
    public class GetInfoAboutVersionMode12OutputDto
    {
        [JsonPropertyName("checkOutName")]
        public int CheckOutName { get; set; }

        [JsonPropertyName("date")]
        public DateTime Date { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("fullName")]
        public string FullName { get; set; } = string.Empty;
    }
}
