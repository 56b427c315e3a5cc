/*
 * Request body carrying a list of version ids under the JSON key idsVersion, left null when
 * absent.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutOwnerInputDto
    {
        [JsonPropertyName("idsVersion")]
        public List<int> IdsVersion { get; set; }
    }
}
