/*
 * JSON result of adding a link entry, carrying the created entry's identifier under linkEntryId.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Созданный вход связи.
    /// </summary>
    public class AddLinkEntriesOutputDto
    {
        [JsonPropertyName("linkEntryId")]
        public int LinkEntryId { get; set; }
    }
}
