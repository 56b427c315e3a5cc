/*
 * Binds one object of a change set from JSON, carrying only the id of its version.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Объект набора изменений.
    /// </summary>
    public class GetObjectsForChangeGroupOutputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }
    }
}
