/*
 * Holds one attribute record for JSON together with a state id and name and several copy-on-create
 * integer codes. No string has an initializer, so absent keys leave them null, and absent ints
 * leave 0.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutTypeMode13OutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("type")]
        public int Type { get; set; }

        /// <summary>
        /// The key here is defaultValue, where the Mode8 and Mode12 records use default, so the
        /// same JSON object would not fill both.
        /// </summary>
        [JsonPropertyName("defaultValue")]
        public string DefaultValue { get; set; }

        [JsonPropertyName("list")]
        public string List { get; set; }

        /// <summary>
        /// The key is onlyListItem, singular, while the other attribute records use onlyListItems;
        /// a payload with the plural key leaves this 0.
        /// </summary>
        [JsonPropertyName("onlyListItem")]
        public int OnlyListItem { get; set; }

        [JsonPropertyName("obligatory")]
        public int Obligatory { get; set; }

        [JsonPropertyName("system")]
        public int System { get; set; }

        [JsonPropertyName("objectAttributeName")]
        public string ObjectAttributeName { get; set; }

        [JsonPropertyName("copyOnCreateVersion")]
        public int CopyOnCreateVersion { get; set; }

        [JsonPropertyName("copyOnCreateCopy")]
        public int CopyOnCreateCopy { get; set; }

        [JsonPropertyName("copyOnCreate")]
        public int CopyOnCreate { get; set; }

        [JsonPropertyName("stateId")]
        public int StateId { get; set; }

        [JsonPropertyName("stateName")]
        public string StateName { get; set; }

        [JsonPropertyName("accessLevelByRole")]
        public int AccessLevelByRole { get; set; }
    }
}
