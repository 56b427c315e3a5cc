/*
 * Binds an independent attribute of a type with its edit flag and binding rules. The rules start
 * as an empty list, so a reply without them still gives a non-null collection.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Независимый атрибут типа и правила его привязки.
    /// </summary>
    public class IndependentAttrAssociationDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("allowEdit")]
        public bool AllowEdit { get; set; }

        [JsonPropertyName("bindingRules")]
        public ICollection<IndependentAttrBindingDto> BindingRules { get; set; } = new List<IndependentAttrBindingDto>();
    }
}
