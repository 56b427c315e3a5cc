/*
 * Adds three flags to the named item group, read from the JSON keys "basic", "favorite" and
 * "landing"; absent keys leave them false.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData;

public class DimensionReferenceDataTemplate<T> : ReferenceDataTemplate<T>
{
    [JsonPropertyName("basic")]
    public bool IsBasic { get; set; }

    [JsonPropertyName("favorite")]
    public bool IsFavourite { get; set; }
    
    [JsonPropertyName("landing")]
    public bool IsUsedForLanding { get; set; }
}
