/*
 * Holds the properties of one object version as bound from JSON. These are the ids of version,
 * type, state, lock and main object, the product and version text, the access level, the location
 * and the change date. Missing strings stay empty.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Свойства версии объекта.
    /// </summary>
    public class GetPropObjects2OutputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("idType")]
        public int IdType { get; set; }

        [JsonPropertyName("idState")]
        public int IdState { get; set; }

        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }

        [JsonPropertyName("mainId")]
        public int MainId { get; set; }

        [JsonPropertyName("location")]
        public string Location { get; set; } = string.Empty;

        /// <summary>
        /// System.Text.Json reads this only from ISO 8601 text.
        /// </summary>
        [JsonPropertyName("changeDate")]
        public DateTime ChangeDate { get; set; }
    }
}
