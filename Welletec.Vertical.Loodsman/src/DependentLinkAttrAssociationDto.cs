namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// DependentLinkAttrAssociationDto.
    /// </summary>
    public partial class DependentLinkAttrAssociationDto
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
        /// Gets or sets BindingRule.
        /// </summary>
        [JsonPropertyName("bindingRule")]
        public BindingRuleDto BindingRule { get; set; } = new BindingRuleDto();

        /// <summary>
        /// Gets or sets AllowEdit.
        /// </summary>
        [JsonPropertyName("allowEdit")]
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Gets or sets BindingRuleId, sent as "bindingRuleId". It stays 0 when the reply omits it,
        /// so 0 cannot be told apart from a missing value.
        /// </summary>
        [JsonPropertyName("bindingRuleId")]
        public int BindingRuleId { get; set; }

        /// <summary>
        /// Gets or sets TypeAndTypeId, sent as "typeAndTypeId". It is 0 when absent.
        /// </summary>
        [JsonPropertyName("typeAndTypeId")]
        public int TypeAndTypeId { get; set; }

        /// <summary>
        /// Gets or sets ParentId, sent as "parentId". As with BindingRuleId, it is 0 when absent.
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
