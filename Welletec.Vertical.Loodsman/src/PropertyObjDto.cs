namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// PropertyObjDto.
    /// </summary>
    public partial class PropertyObjDto
    {
        /// <summary>
        /// Gets or sets ObjectType.
        /// </summary>
        [JsonPropertyName("objectType")]
        public int ObjectType { get; set; }

        /// <summary>
        /// Gets or sets Concept.
        /// </summary>
        [JsonPropertyName("concept")]
        public ConceptObjDto Concept { get; set; } = new ConceptObjDto();

        /// <summary>
        /// Gets or sets AbsoluteCode.
        /// </summary>
        [JsonPropertyName("absoluteCode")]
        public string AbsoluteCode { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
