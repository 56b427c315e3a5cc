using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Марсрут маршрутного листа
    /// </summary>
    public class GetLinksOutputDto
    {
        /// <summary>
        /// Идентификатор привязки
        /// </summary>
        [JsonPropertyName("idLink")]
        public int IdLink { get; set; }

        /// <summary>
        /// Тип объекта
        /// </summary>
        [JsonPropertyName("linkKind")]
        public int LinkKind { get; set; }

        /// <summary>
        /// Флаг призноки операции( 4 -замен на один в прошлом изделии,
        /// 2 -замен на один наверх, 1 -замен на много до)
        /// </summary>
        [JsonPropertyName("flag")]
        public int Flag { get; set; }

        /// <summary>
        /// Вид связи по ссылке
        /// </summary>
        [JsonPropertyName("linkType")]
        public string LinkType { get; set; } = string.Empty;
    }
}
