namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// PathObjDto.
    /// </summary>
    public partial class PathObjDto
    {
        /// <summary>
        /// Gets or sets Concept.
        /// </summary>
        [JsonPropertyName("concept")]
        public ConceptObjDto Concept { get; set; } = new ConceptObjDto();

        /// <summary>
        /// Gets or sets Link.
        /// </summary>
        [JsonPropertyName("link")]
        public LinkObjDto Link { get; set; } = new LinkObjDto();
    }
}
