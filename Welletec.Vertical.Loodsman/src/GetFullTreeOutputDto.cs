/*
 * Reads three integer ids from JSON; any missing key leaves 0, which looks the same here as a 0
 * that was sent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetFullTreeOutputDto
{
    [JsonPropertyName("idLink")]
    public int IdLink { get; set; }
    [JsonPropertyName("idParent")]
    public int IdParent { get; set; }
    [JsonPropertyName("idChild")]
    public int IdChild { get; set; }
}
