/*
 * Holds one record that System.Text.Json reads from or writes to JSON, with each property bound to
 * the camelCase key named in its JsonPropertyName attribute. None of the strings has an
 * initializer, so a key missing from the payload leaves that string null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutCurrentBaseInfoMode8OutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("attrType")]
        public int AttrType { get; set; }

        [JsonPropertyName("default")]
        public string Default { get; set; }

        [JsonPropertyName("list")]
        public string List { get; set; }

        [JsonPropertyName("system")]
        public int System { get; set; }

        /// <summary>
        /// This is an int, so the payload must send a number here; System.Text.Json would not bind
        /// a JSON true or false to it.
        /// </summary>
        [JsonPropertyName("onlyListItems")]
        public int OnlyListItems { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        [JsonPropertyName("idNature")]
        public string IdNature { get; set; }
    }
}
