/*
 * Holds one entry from JSON; CanRefEndProduct takes only JSON true or false, and EffName defaults
 * to "".
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetEffsOutputDto
{
    [JsonPropertyName("effId")]
    public int EffId { get; set; }
    [JsonPropertyName("effName")]
    public string EffName { get; set; } = string.Empty;
    [JsonPropertyName("canRefEndProduct")]
    public bool CanRefEndProduct { get; set; }
}
