namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// TypeBindingDto.
    /// </summary>
    public partial class TypeBindingDto
    {
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets BindingRule.
        /// </summary>
        [JsonPropertyName("bindingRule")]
        public BindingRuleDto BindingRule { get; set; } = new BindingRuleDto();

        /// <summary>
        /// Gets or sets KeyAttrBindingRule.
        /// </summary>
        [JsonPropertyName("keyAttrBindingRule")]
        public BindingRuleDto KeyAttrBindingRule { get; set; } = new BindingRuleDto();

        /// <summary>
        /// Gets or sets GroupName.
        /// </summary>
        [JsonPropertyName("groupName")]
        public string GroupName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets ConceptName.
        /// </summary>
        [JsonPropertyName("conceptName")]
        public string ConceptName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets StateAssociation.
        /// </summary>
        [JsonPropertyName("stateAssociation")]
        public StateAssociationDto StateAssociation { get; set; } = new StateAssociationDto();

        /// <summary>
        /// Gets or sets DependentAttrAssociations.
        /// </summary>
        [JsonPropertyName("dependentAttrAssociations")]
        public ICollection<DependentAttrAssociationDto> DependentAttrAssociations { get; set; } = new List<DependentAttrAssociationDto>();

        /// <summary>
        /// Gets or sets DependentLinkAttrAssociations.
        /// </summary>
        [JsonPropertyName("dependentLinkAttrAssociations")]
        public ICollection<DependentLinkAttrAssociationDto> DependentLinkAttrAssociations { get; set; } = new List<DependentLinkAttrAssociationDto>();

        /// <summary>
        /// Gets or sets Order.
        /// </summary>
        [JsonPropertyName("order")]
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets LinkAssociations.
        /// </summary>
        [JsonPropertyName("linkAssociations")]
        public ICollection<LinkAssociationDto> LinkAssociations { get; set; } = new List<LinkAssociationDto>();
    }
}
