namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// LinkAssociationDto.
    /// </summary>
    public partial class LinkAssociationDto
    {
        /// <summary>
        /// Gets or sets LinkId.
        /// </summary>
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        /// <summary>
        /// Gets or sets LinkName.
        /// </summary>
        [JsonPropertyName("linkName")]
        public string LinkName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets ChildType.
        /// </summary>
        [JsonPropertyName("childType")]
        public string ChildType { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets BindingRule.
        /// </summary>
        [JsonPropertyName("bindingRule")]
        public BindingRuleDto BindingRule { get; set; } = new BindingRuleDto();

        /// <summary>
        /// Gets or sets QuantityAttrAssociations.
        /// </summary>
        [JsonPropertyName("quantityAttrAssociations")]
        public ICollection<QuantityAttrAssociationDto> QuantityAttrAssociations { get; set; } = new List<QuantityAttrAssociationDto>();
        /// <summary>
        /// Gets or sets IsQuantity, sent as "isQuantity". It is false when the reply omits it.
        /// Nothing in this class ties the flag to QuantityAttrAssociations, so a true flag can
        /// arrive with an empty list, and a filled list can arrive with the flag false.
        /// </summary>
        [JsonPropertyName("isQuantity")]
        public bool IsQuantity { get; set; }

    }
}
