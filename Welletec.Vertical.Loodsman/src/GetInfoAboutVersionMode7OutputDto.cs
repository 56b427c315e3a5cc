/*
 * JSON row for one file of a document version (mode 7): its identifier, names, size, timestamps
 * and read-only marker.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Файл версии документа (режим 7).
    /// </summary>
    public class GetInfoAboutVersionMode7OutputDto
    {
        [JsonPropertyName("idFile")]
        public int IdFile { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Size is a long, so files larger than 2,147,483,647 bytes still fit.
        /// </summary>
        [JsonPropertyName("size")]
        public long Size { get; set; }

        [JsonPropertyName("dateOfCreate")]
        public DateTime DateOfCreate { get; set; }

        [JsonPropertyName("modifiedUtc")]
        public DateTime ModifiedUtc { get; set; }

        /// <summary>
        /// ReadOnly is an integer, not a bool, so JSON 0 or 1 binds; a JSON true or false would
        /// make deserialization throw.
        /// </summary>
        [JsonPropertyName("readOnly")]
        public int ReadOnly { get; set; }

        [JsonPropertyName("localName")]
        public string LocalName { get; set; } = string.Empty;
    }
}
