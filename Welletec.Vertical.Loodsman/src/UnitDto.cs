/*
 * Holds a unit's numeric id and its SSO GUID as plain text. The text defaults to an empty string,
 * not null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Подразделение оргструктуры.
    /// </summary>
    public class UnitDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("ssoGuid")]
        public string SsoGuid { get; set; } = string.Empty;
    }
}
