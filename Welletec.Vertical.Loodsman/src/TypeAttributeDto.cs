/*
 * Describes one attribute of a type as JSON: integer id, name, integer attribute type, default
 * value, list text, access level and a flag for list-only values; strings stay null when absent.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class TypeAttributeDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("attrType")]
        public int AttrType { get; set; }

        [JsonPropertyName("defaultValue")]
        public string DefaultValue { get; set; }

        [JsonPropertyName("list")]
        public string List { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        [JsonPropertyName("onlyListItems")]
        public bool OnlyListItems { get; set; }

        /// <summary>
        /// Typed as int, not bool like OnlyListItems, so a JSON true or false under this key fails
        /// to deserialize.
        /// </summary>
        [JsonPropertyName("isSystem")]
        public int IsSystem { get; set; }
    }
}
