/*
 * Holds a post's numeric id and its SSO GUID as plain text. The text defaults to an empty string,
 * not null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Должность оргструктуры.
    /// </summary>
    public class PostDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("ssoGuid")]
        public string SsoGuid { get; set; } = string.Empty;
    }
}
