/*
 * JSON body naming an attribute on a version id, with a delete flag, a value and a unit id string
 * that starts empty.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class UpAttrValueByIdInputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("delete")]
        public bool Delete { get; set; }

        [JsonPropertyName("attrName")]
        public string AttrName { get; set; } = string.Empty;

        /// <summary>
        /// Declared as object so numbers, strings or booleans can be sent; the serializer writes
        /// the runtime type's JSON form, and the default is an empty string.
        /// </summary>
        [JsonPropertyName("attrValue")]
        public object AttrValue { get; set; } = string.Empty;

        [JsonPropertyName("idUnit")]
        public string IdUnit { get; set; } = string.Empty;
    }
}
