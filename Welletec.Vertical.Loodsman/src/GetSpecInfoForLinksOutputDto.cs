/*
 * Binds the service data of one link from JSON. Unlike the other strings here, SpecInfo has no
 * default and stays null when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Служебные данные связи.
    /// </summary>
    public class GetSpecInfoForLinksOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("specInfo")]
        public string? SpecInfo { get; set; }
    }
}
