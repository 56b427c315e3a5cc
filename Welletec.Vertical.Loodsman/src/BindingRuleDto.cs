namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Binding rule.
    /// </summary>
    public partial class BindingRuleDto
    {
        /// <summary>
        /// Gets or sets Path.
        /// </summary>
        [JsonPropertyName("path")]
        public ICollection<PathObjDto> Path { get; set; } = new List<PathObjDto>();

        /// <summary>
        /// Gets or sets Affiliation.
        /// </summary>
        [JsonPropertyName("affiliation")]
        public string Affiliation { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Concept.
        /// </summary>
        [JsonPropertyName("concept")]
        public ConceptObjDto Concept { get; set; } = new ConceptObjDto();

        /// <summary>
        /// Gets or sets Group.
        /// </summary>
        [JsonPropertyName("group")]
        public GroupObjDto Group { get; set; } = new GroupObjDto();

        /// <summary>
        /// Gets or sets Property.
        /// </summary>
        [JsonPropertyName("property")]
        public PropertyObjDto Property { get; set; } = new PropertyObjDto();
    }
}
