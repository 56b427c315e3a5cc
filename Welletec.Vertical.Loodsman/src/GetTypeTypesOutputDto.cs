using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Тип, связанный с заданным типом, и идентификатор правила связи типов.
    /// </summary>
    public class GetTypeTypesOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("typeTypeId")]
        public int TypeTypeId { get; set; }
    }
}
