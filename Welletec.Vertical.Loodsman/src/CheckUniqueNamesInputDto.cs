namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Входные данные для метода, проверяющего уникальность имен объектов.
    /// </summary>
    public partial class CheckUniqueNamesInputDto
    {
        /// <summary>
        /// Gets or sets Набор данных объектов.
        /// </summary>
        [JsonPropertyName("objectsData")]
        public ICollection<ObjectData> ObjectsData { get; set; } = new List<ObjectData>();
    }
}
