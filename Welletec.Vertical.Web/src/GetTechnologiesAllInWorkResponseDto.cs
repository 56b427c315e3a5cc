using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Технологии в работе у пользователя и технологии его групповой разработки.
/// </summary>
public class GetTechnologiesAllInWorkResponseDto
{
    [JsonPropertyName("inWork")]
    public List<TechnologyDto> InWork { get; set; } = new();

    [JsonPropertyName("collectiveDevelopTechnologies")]
    public List<CollectiveDevelopTechnologyDto> CollectiveDevelopTechnologies { get; set; } = new();
}
