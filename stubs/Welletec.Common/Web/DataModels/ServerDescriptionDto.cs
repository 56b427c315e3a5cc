// Stand-in for the maker's Welletec.Common description of a product server, which no registry serves.
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ServerDescriptionDto
{
    [JsonPropertyName("identifier")]
    public string Identifier { get; set; } = string.Empty;

    [JsonPropertyName("version")]
    public string Version { get; set; } = string.Empty;

    [JsonPropertyName("productId")]
    public Guid ProductId { get; set; }
}
