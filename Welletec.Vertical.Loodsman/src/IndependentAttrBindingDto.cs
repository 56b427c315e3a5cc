/*
 * Wraps one binding rule under the "bindingRule" key. A missing key leaves a new empty
 * BindingRuleDto rather than null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Правило привязки независимого атрибута.
    /// </summary>
    public class IndependentAttrBindingDto
    {
        [JsonPropertyName("bindingRule")]
        public BindingRuleDto BindingRule { get; set; } = new BindingRuleDto();
    }
}
