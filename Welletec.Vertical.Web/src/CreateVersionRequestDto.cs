using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель запроса для создания версии объекта
    /// </summary>
    public class CreateVersionRequestDto
    {
        /// <summary>
        /// Id линков
        /// </summary>
        [JsonPropertyName("linkIds")]
        public List<int>? LinksIds { get; set; }

        /// <summary>
        /// Id родительского объекта
        /// </summary>
        [JsonPropertyName("parentLinkId")]
        public int? ParentLinkId { get; set; }

        /// <summary>
        /// Индекс сегмента номера версии, который будет увеличен
        /// </summary>
        /// <remarks>0 - значит обычная версия (следующая за текущей), 4 - значит вариант версии</remarks>
        [JsonPropertyName("defaultVersionSegmentIndex")]
        public int DefaultVersionSegmentIndex { get; set; }
    }
}
