/*
 * Request body for creating a checkout, read from JSON keys objectId and description.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    public class CreateCheckoutRequestDto
    {
        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }

        /// <summary>
        /// Defaults to empty, so an absent description key leaves a non-null string.
        /// </summary>
        [JsonPropertyName("description")]
        public string Description { get; set; } = string.Empty;
    }
}
