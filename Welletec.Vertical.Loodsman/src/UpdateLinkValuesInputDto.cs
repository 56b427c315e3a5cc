/*
 * Request body with the consumer, the version id and the names of the properties to clear. The
 * list starts empty rather than null, so an unfilled body serializes it as [].
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Очистка служебных свойств связей объекта.
    /// </summary>
    public class UpdateLinkValuesInputDto
    {
        [JsonPropertyName("consumer")]
        public string Consumer { get; set; } = string.Empty;

        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        [JsonPropertyName("clearPropertyNameList")]
        public List<string> ClearPropertyNameList { get; set; } = new List<string>();
    }
}
