using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Право субъекта на версию: Type 0 - пользователь, 1 - должность, 2 - подразделение; AccessLevel 0-3.
    /// </summary>
    public class GetInfoAboutVersionsPrivileges2OutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("type")]
        public int Type { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }
    }
}
