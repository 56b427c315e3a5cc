/*
 * JSON body with a type name, state name, key attribute and project flag; unlike several sibling
 * bodies, its three strings start null rather than empty.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class NewObjectInputDto
    {
        [JsonPropertyName("typeName")]
        public string TypeName { get; set; }

        [JsonPropertyName("stateName")]
        public string StateName { get; set; }

        [JsonPropertyName("keyAttribute")]
        public string KeyAttribute { get; set; }

        [JsonPropertyName("isProject")]
        public bool IsProject { get; set; }
    }
}
