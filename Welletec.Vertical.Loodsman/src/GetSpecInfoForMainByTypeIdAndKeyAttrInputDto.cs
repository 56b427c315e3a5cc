/*
 * Request naming a consumer and the mains to look up; Mains starts as an empty list, not null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetSpecInfoForMainByTypeIdAndKeyAttrInputDto
    {
        [JsonPropertyName("consumer")]
        public string Consumer { get; set; } = string.Empty;

        [JsonPropertyName("mains")]
        public ICollection<TypeIdAndKeyAttribute> Mains { get; set; } = new List<TypeIdAndKeyAttribute>();
    }
}
