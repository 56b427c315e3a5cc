/*
 * Pairs an integer type id with a key attribute string, the latter starting empty.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class TypeIdAndKeyAttribute
    {
        [JsonPropertyName("idType")]
        public int IdType { get; set; }

        [JsonPropertyName("keyAttribute")]
        public string KeyAttribute { get; set; } = string.Empty;
    }
}
