/*
 * JSON input naming a document, a file name and a directory for deleting that document's file;
 * both strings start empty when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Удаление файла документа.
    /// </summary>
    public class DeleteFileInputDto
    {
        [JsonPropertyName("idDocument")]
        public int IdDocument { get; set; }

        [JsonPropertyName("fileName")]
        public string FileName { get; set; } = string.Empty;

        [JsonPropertyName("directory")]
        public string Directory { get; set; } = string.Empty;
    }
}
