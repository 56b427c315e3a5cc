/*
 * Describes a link type between two types, given by their ids, with a direction.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetTypesLinksOutputDto
    {
        [JsonPropertyName("typeId1")]
        public int TypeId1 { get; set; }

        [JsonPropertyName("typeId2")]
        public int TypeId2 { get; set; }

        [JsonPropertyName("idLinkType")]
        public int IdLinkType { get; set; }

        /// <summary>
        /// Direction stays a raw int; nothing here maps its values to names.
        /// </summary>
        [JsonPropertyName("direction")]
        public int Direction { get; set; }
    }
}
