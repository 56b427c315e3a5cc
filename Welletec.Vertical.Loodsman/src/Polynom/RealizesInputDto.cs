/*
 * Request body for the realizes check. Both members start non-null, so a body that is never filled
 * still serializes an owner with zero ids and an empty concept list.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Polynom
{
    /// <summary>
    /// Проверка, реализует ли объект понятия.
    /// </summary>
    public class RealizesInputDto
    {
        [JsonPropertyName("owner")]
        public ObjectIdentifierDto Owner { get; set; } = new ObjectIdentifierDto();

        [JsonPropertyName("concepts")]
        public List<ConceptIdentifierDto> Concepts { get; set; } = new List<ConceptIdentifierDto>();
    }
}
