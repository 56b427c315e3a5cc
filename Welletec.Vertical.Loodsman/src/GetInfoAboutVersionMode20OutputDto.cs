/*
 * Holds one flat JSON row that joins several groups of fields: a change group, a variant, a link
 * to a parent, and a version with its type, state, lock, access level and label. The strings have
 * no initializer, so keys missing from the payload leave them null, while missing ints leave 0.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutVersionMode20OutputDto
    {
        /// <summary>
        /// Group and variant fields each carry an id, a name and integer codes; the InCurrentConf
        /// values are ints, so the payload must send numbers here.
        /// </summary>
        [JsonPropertyName("idGroupChange")]
        public int IdGroupChange { get; set; }

        [JsonPropertyName("groupChangeName")]
        public string GroupChangeName { get; set; }

        [JsonPropertyName("groupChangeType")]
        public int GroupChangeType { get; set; }

        [JsonPropertyName("groupInCurrentConf")]
        public int GroupInCurrentConf { get; set; }

        [JsonPropertyName("idVariant")]
        public int IdVariant { get; set; }

        [JsonPropertyName("variantName")]
        public string VariantName { get; set; }

        [JsonPropertyName("basic")]
        public int Basic { get; set; }

        [JsonPropertyName("variantInCurrentConf")]
        public int VariantInCurrentConf { get; set; }

        /// <summary>
        /// idParent with linkType gives the parent end of the link; the version fields below give
        /// the other end.
        /// </summary>
        [JsonPropertyName("idLink")]
        public int IdLink { get; set; }

        [JsonPropertyName("idParent")]
        public int IdParent { get; set; }

        [JsonPropertyName("linkType")]
        public string LinkType { get; set; }

        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("idType")]
        public int IdType { get; set; }

        [JsonPropertyName("idState")]
        public int IdState { get; set; }

        [JsonPropertyName("product")]
        public string Product { get; set; }

        [JsonPropertyName("version")]
        public string Version { get; set; }

        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        /// <summary>
        /// Label holds the integer code and LabelName its text; each binds to its own key, so
        /// either can be missing without the other.
        /// </summary>
        [JsonPropertyName("label")]
        public int Label { get; set; }

        [JsonPropertyName("labelName")]
        public string LabelName { get; set; }
    }
}
