/*
 * JSON body addressing an item by integer type id plus key attribute string, and supplying
 * consumer and spec info strings; all three strings start empty rather than null.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class SetMainSpecInfoByTypeIdAndKeyAttrInputDto
    {
        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        [JsonPropertyName("consumer")]
        public string Consumer { get; set; } = string.Empty;

        [JsonPropertyName("keyAttr")]
        public string KeyAttr { get; set; } = string.Empty;

        [JsonPropertyName("specInfo")]
        public string SpecInfo { get; set; } = string.Empty;
    }
}
