// Stand-in for the maker's Welletec.Common profile node and its collections, which no registry
// serves: client-side objects over ProfilesClient (data model and routes: see ProfilesClient).
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Profiles;

/// <summary>A node of a profile: its child nodes and its parameters.</summary>
public class ProfileNode
{
    internal ProfileNode(ProfilesClient client, ProfileNodeDto data)
    {
        Name = data.Name;
        ChildNodes = new ProfileNodeCollection(client, data.Id);
        Parameters = new ProfileParameterCollection(client, data.Id);
    }

    public string Name { get; }

    public ProfileNodeCollection ChildNodes { get; }

    public ProfileParameterCollection Parameters { get; }
}

/// <summary>The child nodes of a node.</summary>
public class ProfileNodeCollection
{
    private readonly ProfilesClient _Client;
    private readonly Guid _NodeId;

    internal ProfileNodeCollection(ProfilesClient client, Guid nodeId)
    {
        _Client = client;
        _NodeId = nodeId;
    }

    /// <summary>The children, in the order they were added.</summary>
    public async Task<IReadOnlyList<ProfileNode>> GetAllAsync(CancellationToken cancellationToken) =>
        (await _Client.GetChildNodesAsync(_NodeId, cancellationToken)).Select(item => new ProfileNode(_Client, item)).ToList();

    /// <summary>Adds a new last child, even when one of that name exists.</summary>
    public async Task<ProfileNode> AddAsync(string name, CancellationToken cancellationToken) =>
        new(_Client, await _Client.AddChildNodeAsync(_NodeId, new ProfileNodeDto { Name = name }, cancellationToken));

    /// <summary>The first child of that name, added when there is none.</summary>
    public async Task<ProfileNode> EnsureAsync(string name, CancellationToken cancellationToken) =>
        new(_Client, await _Client.EnsureChildNodeAsync(_NodeId, new ProfileNodeDto { Name = name }, cancellationToken));

    /// <summary>Deletes every child with its subtree.</summary>
    public Task ClearAsync(CancellationToken cancellationToken) => _Client.ClearChildNodesAsync(_NodeId, cancellationToken);
}

/// <summary>The parameters of a node, at most one per name.</summary>
public class ProfileParameterCollection
{
    private readonly ProfilesClient _Client;
    private readonly Guid _NodeId;

    internal ProfileParameterCollection(ProfilesClient client, Guid nodeId)
    {
        _Client = client;
        _NodeId = nodeId;
    }

    public async Task<IReadOnlyList<ProfileParameter>> GetAllAsync(CancellationToken cancellationToken) =>
        (await _Client.GetParametersAsync(_NodeId, cancellationToken)).Select(item => new ProfileParameter(_Client, _NodeId, item)).ToList();

    /// <summary>Adds the parameter; fails when the node has one of that name.</summary>
    public async Task<ProfileParameter> AddAsync(ProfileParameterDto parameter, CancellationToken cancellationToken) =>
        new(_Client, _NodeId, await _Client.AddParameterAsync(_NodeId, parameter, cancellationToken));

    /// <summary>The node's parameter of that name as stored, or the given one added when there is none.</summary>
    public async Task<ProfileParameter> EnsureAsync(ProfileParameterDto parameter, CancellationToken cancellationToken) =>
        new(_Client, _NodeId, await _Client.EnsureParameterAsync(_NodeId, parameter, cancellationToken));
}
