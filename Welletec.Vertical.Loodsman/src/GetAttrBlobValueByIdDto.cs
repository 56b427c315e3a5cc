using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Двоичное значение атрибута в base64.
    /// </summary>
    public class GetAttrBlobValueByIdDto
    {
        [JsonPropertyName("data")]
        public string Data { get; set; } = string.Empty;
    }
}
