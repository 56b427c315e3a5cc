/*
 * JSON body carrying a single new name that starts as an empty string.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class RenameCheckoutInputDto
    {
        [JsonPropertyName("newName")]
        public string NewName { get; set; } = string.Empty;
    }
}
