/*
 * JSON row for one effectivity rule, pairing its integer identifier with its name.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Правило эффективности.
    /// </summary>
    public class GetEffRulesOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
