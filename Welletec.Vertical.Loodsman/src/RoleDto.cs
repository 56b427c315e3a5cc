/*
 * Unlike PostDto and UnitDto, the SSO GUID here is typed, so text that does not parse as a GUID
 * fails deserialization.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Роль.
    /// </summary>
    public class RoleDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("ssoGuid")]
        public Guid SsoGuid { get; set; }
    }
}
