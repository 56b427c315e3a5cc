/*
 * Wraps a list of UpLinkInputDto entries under objectsData; the list starts empty, not null, on
 * construction.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class UpLinksInputDto
    {
        [JsonPropertyName("objectsData")]
        public List<UpLinkInputDto> ObjectsData { get; set; } = new List<UpLinkInputDto>();
    }
}
