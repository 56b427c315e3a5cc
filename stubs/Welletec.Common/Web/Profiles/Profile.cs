// Stand-in for the maker's Welletec.Common profile of an application or a user, which no registry
// serves: a client-side object over ProfilesClient that reads and writes the profile's nodes and
// typed parameters on the common server (data model and routes: see ProfilesClient).
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Profiles;

/// <summary>An opened profile: a tree of nodes holding typed parameters, addressed by paths of node names.</summary>
public class Profile
{
    private readonly ProfilesClient _Client;
    private readonly Guid _Id;

    private Profile(ProfilesClient client, Guid id)
    {
        _Client = client;
        _Id = id;
    }

    /// <summary>Opens the application's shared profile (no user) or the user's own one; null when there is none.</summary>
    public static async Task<Profile?> OpenAsync(ProfilesClient client, Guid applicationId, Guid? userId = null, CancellationToken cancellationToken = default)
    {
        var data = await client.OpenAsync(new OpenProfileRequestDto { ApplicationId = applicationId, UserId = userId }, cancellationToken);
        return data is null ? null : new Profile(client, data.Id);
    }

    /// <summary>The node at the path, or null when there is none.</summary>
    public async Task<ProfileNode?> GetNodeAsync(IReadOnlyList<string> path, CancellationToken cancellationToken)
    {
        var data = await _Client.FindNodeAsync(_Id, new ProfileNodePathDto { Path = path.ToList() }, cancellationToken);
        return data is null ? null : new ProfileNode(_Client, data);
    }

    /// <summary>The node at the path, created with the missing nodes above it.</summary>
    public async Task<ProfileNode> EnsureNodeAsync(IReadOnlyList<string> path, CancellationToken cancellationToken) =>
        new(_Client, await _Client.EnsureNodeAsync(_Id, new ProfileNodePathDto { Path = path.ToList() }, cancellationToken));

    /// <summary>The parameter at the path (the node's path, then the parameter's name), or null when there is none.</summary>
    public async Task<ProfileParameter?> GetParameterAsync(IReadOnlyList<string> path, CancellationToken cancellationToken)
    {
        var node = await GetNodeAsync(path.SkipLast(1).ToList(), cancellationToken);
        if (node is null)
            return null;
        return (await node.Parameters.GetAllAsync(cancellationToken)).FirstOrDefault(item => item.Name == path[^1]);
    }

    /// <summary>The parameter of the node at the path with the given parameter's name; node and parameter are created when missing.</summary>
    public async Task<ProfileParameter> EnsureParameterAsync(IReadOnlyList<string> path, ProfileParameterDto parameter, CancellationToken cancellationToken)
    {
        var node = await EnsureNodeAsync(path, cancellationToken);
        return await node.Parameters.EnsureAsync(parameter, cancellationToken);
    }
}
