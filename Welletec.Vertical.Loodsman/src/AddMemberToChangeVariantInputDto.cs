namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// DTO для добавления состава в вариант изменения.
    /// </summary>
    public partial class AddMemberToChangeVariantInputDto
    {
        /// <summary>
        /// Gets or sets ChangeVariantId.
        /// </summary>
        [JsonPropertyName("changeVariantId")]
        public int ChangeVariantId { get; set; }

        /// <summary>
        /// Gets or sets LinkId.
        /// </summary>
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }
    }
}
