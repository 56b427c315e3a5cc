using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Тип и состояние, для которых запрашиваются права ролей.
    /// </summary>
    public class GetTypeStateACLInputDto
    {
        [JsonPropertyName("typeName")]
        public string TypeName { get; set; } = string.Empty;

        [JsonPropertyName("stateName")]
        public string StateName { get; set; } = string.Empty;
    }
}
