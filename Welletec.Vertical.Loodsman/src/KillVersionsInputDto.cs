using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Request carrying a collection of version ids and an int parameters value.
    /// </summary>
    public class KillVersionsInputDto
    {
        [JsonPropertyName("ids")]
        public ICollection<int> Ids { get; set; }

        [JsonPropertyName("parameters")]
        public int Parameters { get; set; }
    }
}
