/*
 * JSON input pairing a document identifier with a file name to check; the name starts empty when
 * absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Проверка имени файла документа.
    /// </summary>
    public class CheckFileNameExInputDto
    {
        [JsonPropertyName("idDocument")]
        public int IdDocument { get; set; }

        [JsonPropertyName("fileName")]
        public string FileName { get; set; } = string.Empty;
    }
}
