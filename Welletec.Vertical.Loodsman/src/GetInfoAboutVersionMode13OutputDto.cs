/*
 * JSON row for version info mode 13: the author's names plus the creation and modification times.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Автор и даты создания и изменения версии (режим 13).
    /// </summary>
    public class GetInfoAboutVersionMode13OutputDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("fullName")]
        public string FullName { get; set; } = string.Empty;

        [JsonPropertyName("dateOfCreate")]
        public DateTime DateOfCreate { get; set; }

        /// <summary>
        /// Bound to JSON dateModifity exactly as written; under any other name this stays at
        /// DateTime.MinValue.
        /// </summary>
        [JsonPropertyName("dateModifity")]
        public DateTime DateModifity { get; set; }
    }
}
