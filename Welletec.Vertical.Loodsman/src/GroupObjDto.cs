/*
 * Binds one classifier group from JSON by its location text, which stays empty when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Группа классификатора.
    /// </summary>
    public class GroupObjDto
    {
        [JsonPropertyName("location")]
        public string Location { get; set; } = string.Empty;
    }
}
