/*
 * The SSO GUID is typed, so text that does not parse as a GUID fails deserialization of the user.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Пользователь оргструктуры.
    /// </summary>
    public class UserDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("ssoGuid")]
        public Guid SsoGuid { get; set; }
    }
}
