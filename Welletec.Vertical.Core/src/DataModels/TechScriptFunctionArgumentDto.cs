/*
 * Serializable description of one script function argument: its name, its type as a string, and
 * whether it accepts null; both strings default to empty.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechScriptFunctionArgumentDto
    {
        [JsonPropertyName("isNullable")]
        public bool IsNullable { get; set; }

        [JsonPropertyName("typeName")]
        public string TypeName { get; set; } = string.Empty;

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
