namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// DependentAttrAssociationDto.
    /// </summary>
    public partial class DependentAttrAssociationDto
    {
        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets AllowEdit.
        /// </summary>
        [JsonPropertyName("allowEdit")]
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Gets or sets BindingRuleId.
        /// </summary>
        [JsonPropertyName("bindingRuleId")]
        public int BindingRuleId { get; set; }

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
    }
}
