/*
 * Describes one secondary view of an object as read from JSON: its id, an optional parent, its
 * number, the user who created it, when it was created, and its file extension.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Вторичное представление объекта.
    /// </summary>
    public class SecondaryViewDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// Null when the JSON value is null or the key is missing.
        /// </summary>
        [JsonPropertyName("parentId")]
        public int? ParentId { get; set; }

        [JsonPropertyName("number")]
        public string Number { get; set; } = string.Empty;

        [JsonPropertyName("userId")]
        public int UserId { get; set; }

        [JsonPropertyName("userName")]
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// Keeps the offset sent by the server along with the time.
        /// </summary>
        [JsonPropertyName("dateOfCreate")]
        public DateTimeOffset DateOfCreate { get; set; }

        [JsonPropertyName("extension")]
        public string Extension { get; set; } = string.Empty;
    }
}
