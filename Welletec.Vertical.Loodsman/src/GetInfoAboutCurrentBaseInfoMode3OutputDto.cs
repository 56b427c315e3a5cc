/*
 * Wraps one JSON string; UserSet stays null if "userSet" is absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetInfoAboutCurrentBaseInfoMode3OutputDto
{
    [JsonPropertyName("userSet")]
    public string UserSet { get; set; }
}
