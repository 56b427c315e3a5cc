// Stand-in for the maker's Welletec.Common wire DTOs of the common server's profile store, which
// no registry serves. See ProfilesClient for the routes and the data model.
using System.Text.Json.Serialization;
using Welletec.Common.Web.Profiles;

namespace Welletec.Common.Web.DataModels;

/// <summary>A named, typed parameter of a profile node. The value is always text (see <see cref="ProfileParameterValueType"/>).</summary>
public class ProfileParameterDto
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("value")]
    public string Value { get; set; } = string.Empty;

    [JsonPropertyName("valueType")]
    public ProfileParameterValueType ValueType { get; set; }
}

/// <summary>Which profile to open: an application's shared one (no user) or a user's own one.</summary>
public class OpenProfileRequestDto
{
    [JsonPropertyName("applicationId")]
    public Guid ApplicationId { get; set; }

    [JsonPropertyName("userId")]
    public Guid? UserId { get; set; }
}

/// <summary>An opened profile.</summary>
public class ProfileDto
{
    [JsonPropertyName("id")]
    public Guid Id { get; set; }
}

/// <summary>Names of the nodes from the profile's root down to a node; empty for the root itself.</summary>
public class ProfileNodePathDto
{
    [JsonPropertyName("path")]
    public List<string> Path { get; set; } = new();
}

/// <summary>A node of a profile. As a request body (adding a child) only the name counts.</summary>
public class ProfileNodeDto
{
    [JsonPropertyName("id")]
    public Guid Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
}
