// Stand-in for the maker's Welletec.Common wire DTOs of the common server's organization
// structure, which no registry serves. See OrganizationClient for the route.
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

/// <summary>Kind of an entity of the organization structure (a number on the wire).</summary>
public enum EntityType
{
    Organization,
    Unit,
    Post,
    User,
    UserGroup,
}

/// <summary>An entity of the organization structure.</summary>
public class EntityDto
{
    [JsonPropertyName("id")]
    public Guid Id { get; set; }

    [JsonPropertyName("type")]
    public EntityType Type { get; set; }
}

/// <summary>Identifiers of the entities to find.</summary>
public class FindEntitiesRequestDto
{
    [JsonPropertyName("ids")]
    public List<Guid> Ids { get; set; } = new();
}

/// <summary>The entities found, by kind; ids that match nothing are left out.</summary>
public class FindEntitiesResponseDto
{
    [JsonPropertyName("users")]
    public List<EntityDto>? Users { get; set; }

    [JsonPropertyName("posts")]
    public List<EntityDto>? Posts { get; set; }

    [JsonPropertyName("units")]
    public List<EntityDto>? Units { get; set; }
}
