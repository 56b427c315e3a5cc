namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// TypeAssociationDto.
    /// </summary>
    public partial class TypeAssociationDto
    {
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Server.
        /// </summary>
        [JsonPropertyName("server")]
        public string Server { get; set; }

        /// <summary>
        /// Gets or sets IsIntegrated.
        /// </summary>
        [JsonPropertyName("isIntegrated")]
        public bool IsIntegrated { get; set; }

        /// <summary>
        /// Gets or sets HasIndependentAttributes.
        /// </summary>
        [JsonPropertyName("hasIndependentAttributes")]
        public bool HasIndependentAttributes { get; set; }

        /// <summary>
        /// Gets or sets IndependentAttrAssociations.
        /// </summary>
        [JsonPropertyName("independentAttrAssociations")]
        public ICollection<IndependentAttrAssociationDto> IndependentAttrAssociations { get; set; } = new List<IndependentAttrAssociationDto>();

        /// <summary>
        /// Gets or sets IndependentLinkAttrAssociations.
        /// </summary>
        [JsonPropertyName("independentLinkAttrAssociations")]
        public ICollection<IndependentLinkAttrAssociationDto> IndependentLinkAttrAssociations { get; set; } = new List<IndependentLinkAttrAssociationDto>();

        /// <summary>
        /// Gets or sets AssociationType.
        /// </summary>
        [JsonPropertyName("associationType")]
        public int? AssociationType { get; set; }

        /// <summary>
        /// Gets or sets AllowNonBoObjects.
        /// </summary>
        [JsonPropertyName("allowNonBoObjects")]
        public bool? AllowNonBoObjects { get; set; }

        /// <summary>
        /// Gets or sets TypeBindings.
        /// </summary>
        [JsonPropertyName("typeBindings")]
        public ICollection<TypeBindingDto> TypeBindings { get; set; }
    }
}
