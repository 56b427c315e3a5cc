/*
 * JSON shape of a classifier concept, holding only its absoluteCode string, empty when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Понятие классификатора.
    /// </summary>
    public class ConceptObjDto
    {
        [JsonPropertyName("absoluteCode")]
        public string AbsoluteCode { get; set; } = string.Empty;
    }
}
