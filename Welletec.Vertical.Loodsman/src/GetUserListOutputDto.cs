/*
 * Binds one user from JSON: the integer id and the SSO guid as text, which stays empty when the
 * reply omits it.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Пользователь.
    /// </summary>
    public class GetUserListOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("ssoGuid")]
        public string SsoGuid { get; set; } = string.Empty;
    }
}
