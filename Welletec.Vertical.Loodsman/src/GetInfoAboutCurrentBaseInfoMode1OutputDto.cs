/*
 * Reads a name, value and type from JSON; the two strings have no initializers, so absent keys
 * leave them null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetInfoAboutCurrentBaseInfoMode1OutputDto
{
    [JsonPropertyName("paramName")]
    public string ParamName { get; set; }

    [JsonPropertyName("paramValue")]
    public string ParamValue { get; set; }

    [JsonPropertyName("paramType")]
    public int ParamType { get; set; }
}
