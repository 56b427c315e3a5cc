/*
 * Carries one link type between two object types as JSON, each property bound to a camelCase key
 * by its attribute; names stay null and ids and direction stay 0 when a key is absent.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class LinkTypeDto
    {
        [JsonPropertyName("idType1")]
        public int IdType1 { get; set; }

        [JsonPropertyName("typeName1")]
        public string TypeName1 { get; set; }

        [JsonPropertyName("idType2")]
        public int IdType2 { get; set; }

        [JsonPropertyName("typeName2")]
        public string TypeName2 { get; set; }

        [JsonPropertyName("idLinkType")]
        public int IdLinkType { get; set; }

        [JsonPropertyName("linkType")]
        public string LinkType { get; set; }

        [JsonPropertyName("inverseName")]
        public string InverseName { get; set; }

        [JsonPropertyName("direction")]
        public int Direction { get; set; }
    }
}
