/*
 * Deserialized result holding a collection of file info entries, a nullable error code that stays
 * null when its key is absent, and an error text starting empty.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class SaveFilesErrorOutputDto
    {
        [JsonPropertyName("fileInfoList")]
        public ICollection<FileInfo> FileInfoList { get; set; }

        [JsonPropertyName("errorCode")]
        public int? ErrorCode { get; set; }

        [JsonPropertyName("errorMassage")]
        public string ErrorMassage { get; set; } = string.Empty;
    }
}
