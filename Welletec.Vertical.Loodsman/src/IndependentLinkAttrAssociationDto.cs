namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// IndependentLinkAttrAssociationDto.
    /// </summary>
    public partial class IndependentLinkAttrAssociationDto
    {
        /// <summary>
        /// Gets or sets LinkId.
        /// </summary>
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }
        /// <summary>
        /// Gets or sets LinkName, sent as "linkName". It starts as an empty string, so a reply
        /// without this field reads as empty rather than null.
        /// </summary>
        [JsonPropertyName("linkName")]
        public string LinkName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets BindingRules.
        /// </summary>
        [JsonPropertyName("bindingRules")]
        public ICollection<IndependentAttrBindingDto> BindingRules { get; set; } = new List<IndependentAttrBindingDto>();

        /// <summary>
        /// Gets or sets AllowEdit.
        /// </summary>
        [JsonPropertyName("allowEdit")]
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Gets or sets TypeAndTypeId, sent as "typeAndTypeId". It stays 0 when absent, so 0 and a
        /// missing value look the same.
        /// </summary>
        [JsonPropertyName("typeAndTypeId")]
        public int TypeAndTypeId { get; set; }

        /// <summary>
        /// Gets or sets ParentId, sent as "parentId". It is likewise 0 when absent.
        /// </summary>
        [JsonPropertyName("parentId")]
        public int ParentId { get; set; }
        /// <summary>
        /// Gets or sets ParentName, sent as "parentName". It is an empty string when absent.
        /// </summary>
        [JsonPropertyName("parentName")]
        public string ParentName { get; set; } = string.Empty;
    }
}
