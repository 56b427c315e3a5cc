/*
 * Flat record describing one variant of a change group as seen from a linked object. It carries
 * the group fields, the variant fields, the link and its parent, and the linked object's version
 * data, each under an explicit camel-case JSON key.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataTransferObjects
{
    public class TechObjectVariantInfoDto
    {
        [JsonPropertyName("changeGroupId")]
        public int ChangeGroupId { get; set; }

        /// <summary>
        /// Unlike the model DTOs, the string members here have no initializers and stay null when
        /// their keys are missing.
        /// </summary>
        [JsonPropertyName("groupChangeName")]
        public string GroupChangeName { get; set; }

        [JsonPropertyName("groupChangeType")]
        public int GroupChangeType { get; set; }

        [JsonPropertyName("isGroupInCurrentConf")]
        public bool IsGroupInCurrentConf { get; set; }

        [JsonPropertyName("variantId")]
        public int VariantId { get; set; }

        [JsonPropertyName("variantName")]
        public string VariantName { get; set; }

        [JsonPropertyName("isBasic")]
        public bool IsBasic { get; set; }

        [JsonPropertyName("isVariantInCurrentConf")]
        public bool IsVariantInCurrentConf { get; set; }

        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("parentId")]
        public int ParentId { get; set; }

        [JsonPropertyName("linkTypeName")]
        public string LinkTypeName { get; set; }

        //Данные связанного объекта

        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        [JsonPropertyName("stateId")]
        public int StateId { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("version")]
        public string Version { get; set; }

        /// <summary>
        /// CheckoutId and AccessLevel are plain ints that default to 0 when absent, so a missing
        /// key cannot be told apart from an explicit 0.
        /// </summary>
        [JsonPropertyName("checkoutId")]
        public int CheckoutId { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }
    }
}
