/*
 * Serializable script function with an id, display texts, a return type and argument types given
 * as type-name strings, and its body held as a string.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechScriptFunctionDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; } = string.Empty;

        [JsonPropertyName("description")]
        public string Description { get; set; } = string.Empty;

        [JsonPropertyName("returnType")]
        public string ReturnType { get; set; } = string.Empty;

        /// <summary>
        /// Arguments keep their list order, an empty list means the function declares none, and
        /// every string here defaults to empty rather than null.
        /// </summary>
        [JsonPropertyName("arguments")]
        public List<TechScriptFunctionArgumentDto> Arguments { get; set; } = new List<TechScriptFunctionArgumentDto>();

        [JsonPropertyName("body")]
        public string Body { get; set; } = string.Empty;
    }
}
