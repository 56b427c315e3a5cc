using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель запроса создания пакета документов.
    /// </summary>
    public class DocumentationPackageCreateRequestDto
    {

        /// <summary>
        /// Id корневого объекта.
        /// </summary>
        [JsonPropertyName("technologyId")]
        public int TechnologyId { get; set; }

        /// <summary>
        /// Атрибут, уникально идентифицирующий пакет документов.
        /// </summary>
        [JsonPropertyName("packageKeyAttribute")]
        public string PackageKeyAttribute { get; set; } = string.Empty;

        /// <summary>
        /// Параметры пакета документов.
        /// </summary>
        [JsonPropertyName("parameters")]
        public Core.TechDocumentsPackageParametersDto Parameters { get; set; }
    }
}
