/*
 * Binds one component of an effectivity rule from JSON, identified only by its integer id.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Компонент правила эффективности.
    /// </summary>
    public class GetRuleComponentsOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }
    }
}
