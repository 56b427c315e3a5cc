/*
 * A result row for a spec info lookup by type id and key attribute, carrying an int error code.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetSpecInfoForMainByTypeIdAndKeyAttrOutputDto
    {
        /// <summary>
        /// ErrorCode stays a plain int; no meaning is given to its values here.
        /// </summary>
        [JsonPropertyName("errorCode")]
        public int ErrorCode { get; set; }

        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        /// <summary>
        /// SpecInfo and KeyAttribute default to empty strings when the JSON omits them.
        /// </summary>
        [JsonPropertyName("specInfo")]
        public string SpecInfo { get; set; } = string.Empty;

        [JsonPropertyName("keyAttribute")]
        public string KeyAttribute { get; set; } = string.Empty;
    }
}
