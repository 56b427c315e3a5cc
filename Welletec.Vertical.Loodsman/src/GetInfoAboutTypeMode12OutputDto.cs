/*
 * Holds one attribute record for JSON, with the same keys as the Mode8 record plus
 * objectAttributeName, obligatory and isOverride. Unlike Mode8, every string here starts as
 * string.Empty, so a missing key yields an empty string instead of null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutTypeMode12OutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }
        
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
        
        [JsonPropertyName("attrType")]
        public int AttrType { get; set; }
        
        [JsonPropertyName("default")]
        public string Default { get; set; } = string.Empty;
        
        [JsonPropertyName("list")]
        public string List { get; set; } = string.Empty;
        
        [JsonPropertyName("system")]
        public int System { get; set; }
        
        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }
        
        /// <summary>
        /// Kept apart from name, so a record can carry two different name strings.
        /// </summary>
        [JsonPropertyName("objectAttributeName")]
        public string ObjectAttributeName { get; set; } = string.Empty;
        
        [JsonPropertyName("onlyListItems")]
        public int OnlyListItems { get; set; }
        
        [JsonPropertyName("obligatory")]
        public int Obligatory { get; set; }
        
        /// <summary>
        /// The flags obligatory, onlyListItems and isOverride are ints, so the payload must send
        /// numbers; a JSON boolean in any of them would make deserialization fail.
        /// </summary>
        [JsonPropertyName("isOverride")]
        public int IsOverride { get; set; }
    }
}
