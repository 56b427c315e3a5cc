/*
 * Request body that writes a link's service data: the consumer name, the link id and the spec-info
 * text. Its strings default to empty rather than null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Служебные данные связи для записи.
    /// </summary>
    public class SetLinkSpecInfoInputDto
    {
        [JsonPropertyName("consumer")]
        public string Consumer { get; set; } = string.Empty;

        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("specInfo")]
        public string SpecInfo { get; set; } = string.Empty;
    }
}
