/*
 * Binds one object type with its parent type, key attribute and default state from JSON.
 * IsDocument, Abstract and NoVersions arrive as integers, not bools. The icon is read from a
 * base64 string and may be null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Тип объекта с родительским типом, ключевым атрибутом и состоянием по умолчанию.
    /// </summary>
    public class GetTypeListWithParentsDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("description")]
        public string Description { get; set; } = string.Empty;

        [JsonPropertyName("attribute")]
        public string Attribute { get; set; } = string.Empty;

        [JsonPropertyName("isDocument")]
        public int IsDocument { get; set; }

        [JsonPropertyName("abstract")]
        public int Abstract { get; set; }

        /// <summary>
        /// This is nullable, so a type whose parent is sent as null or omitted is told apart from
        /// one with a parent id of zero.
        /// </summary>
        [JsonPropertyName("idParent")]
        public int? IdParent { get; set; }

        [JsonPropertyName("icon")]
        public byte[]? Icon { get; set; }

        [JsonPropertyName("noVersions")]
        public int NoVersions { get; set; }

        [JsonPropertyName("state")]
        public string State { get; set; } = string.Empty;
    }
}
