using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель запроса создания варианта тех. процесса
    /// </summary>
    public class CreateTechnologyVariantRequestDto
    {
        /// <summary>
        /// Id ТПС
        /// </summary>
        [JsonPropertyName("dseId")]
        public int DseId { get; set; }
    }
}
