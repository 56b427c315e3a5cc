/*
 * JSON row naming who created a version: the version identifier, short and full names that stay
 * null when absent, and the creation time.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Создатель версии.
    /// </summary>
    public class GetInfoAboutOwnerOutputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("fullName")]
        public string? FullName { get; set; }

        [JsonPropertyName("created")]
        public DateTime Created { get; set; }
    }
}
