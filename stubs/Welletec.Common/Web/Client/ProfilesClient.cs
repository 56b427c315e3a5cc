// Stand-in for the maker's Welletec.Common client of the common server's profile store, which no
// registry serves. A real HTTP client: the stand-in of the common server follows these routes.
// Callers work through Welletec.Common.Web.Profiles.Profile, which calls this client.
//
// Data model. A profile belongs to an application (applicationId) and either to no user (the
// application's shared profile) or to one user (userId). It is a tree of nodes under a root node
// with an empty name. A node has an id (Guid), a name (siblings may share one), its child nodes in
// the order they were added, and its parameters, at most one per name, each
// {name, value, valueType}: the value is always text, read by valueType (a number on the wire):
// 0 String (the text), 1 Int (a decimal integer, "1"), 2 Binary (bytes in Base64). A path is the
// list of node names from the root down (the root's own path is empty); where siblings share a
// name, a path goes through the first of them.
//
// Routes (all POST, relative to the HttpClient's base address; JSON bodies and answers; the
// HttpClient carries the caller's Authorization header; an unknown profile or node id gives 404):
//   api/v1/profiles/open                              {applicationId, userId|null}
//       → ProfileDto {id}; 404 when there is no such profile
//   api/v1/profiles/{profileId}/nodes/find            {path:[names]}
//       → ProfileNodeDto {id, name}; 404 when a node of the path is missing
//   api/v1/profiles/{profileId}/nodes/ensure          {path:[names]}
//       → ProfileNodeDto; the missing nodes of the path are created
//   api/v1/profile-nodes/{nodeId}/children/get-all    no body → ProfileNodeDto[] (in order)
//   api/v1/profile-nodes/{nodeId}/children/add        {name} → ProfileNodeDto of a new last child
//   api/v1/profile-nodes/{nodeId}/children/ensure     {name} → the first child of that name, added if none
//   api/v1/profile-nodes/{nodeId}/children/clear      no body → 204; every child goes, with its subtree
//   api/v1/profile-nodes/{nodeId}/parameters/get-all  no body → ProfileParameterDto[]
//   api/v1/profile-nodes/{nodeId}/parameters/add      ProfileParameterDto → the parameter stored;
//       409 when the node has a parameter of that name
//   api/v1/profile-nodes/{nodeId}/parameters/ensure   ProfileParameterDto → the node's parameter of
//       that name as stored, or, when it has none, the body stored as a new one
//   api/v1/profile-nodes/{nodeId}/parameters/set-value ProfileParameterDto → 204; the value of the
//       node's parameter of that name is replaced (its type stays); 404 when it has none
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Client;

public class ProfilesClient
{
    private const string OPEN_ROUTE = "api/v1/profiles/open";
    private const string FIND_NODE_ROUTE = "api/v1/profiles/{0}/nodes/find";
    private const string ENSURE_NODE_ROUTE = "api/v1/profiles/{0}/nodes/ensure";
    private const string GET_CHILD_NODES_ROUTE = "api/v1/profile-nodes/{0}/children/get-all";
    private const string ADD_CHILD_NODE_ROUTE = "api/v1/profile-nodes/{0}/children/add";
    private const string ENSURE_CHILD_NODE_ROUTE = "api/v1/profile-nodes/{0}/children/ensure";
    private const string CLEAR_CHILD_NODES_ROUTE = "api/v1/profile-nodes/{0}/children/clear";
    private const string GET_PARAMETERS_ROUTE = "api/v1/profile-nodes/{0}/parameters/get-all";
    private const string ADD_PARAMETER_ROUTE = "api/v1/profile-nodes/{0}/parameters/add";
    private const string ENSURE_PARAMETER_ROUTE = "api/v1/profile-nodes/{0}/parameters/ensure";
    private const string SET_PARAMETER_VALUE_ROUTE = "api/v1/profile-nodes/{0}/parameters/set-value";

    private readonly HttpClient _HttpClient;

    public ProfilesClient(HttpClient httpClient) => _HttpClient = httpClient;

    /// <summary>The profile, or null when there is none.</summary>
    public Task<ProfileDto?> OpenAsync(OpenProfileRequestDto request, CancellationToken cancellationToken) =>
        _HttpClient.FindAsync<ProfileDto>(OPEN_ROUTE, request, cancellationToken);

    /// <summary>The node at the path, or null when there is none.</summary>
    public Task<ProfileNodeDto?> FindNodeAsync(Guid profileId, ProfileNodePathDto path, CancellationToken cancellationToken) =>
        _HttpClient.FindAsync<ProfileNodeDto>(string.Format(FIND_NODE_ROUTE, profileId), path, cancellationToken);

    /// <summary>The node at the path, created with the missing nodes above it.</summary>
    public Task<ProfileNodeDto> EnsureNodeAsync(Guid profileId, ProfileNodePathDto path, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<ProfileNodeDto>(string.Format(ENSURE_NODE_ROUTE, profileId), path, cancellationToken);

    public Task<List<ProfileNodeDto>> GetChildNodesAsync(Guid nodeId, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<List<ProfileNodeDto>>(string.Format(GET_CHILD_NODES_ROUTE, nodeId), null, cancellationToken);

    public Task<ProfileNodeDto> AddChildNodeAsync(Guid nodeId, ProfileNodeDto node, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<ProfileNodeDto>(string.Format(ADD_CHILD_NODE_ROUTE, nodeId), node, cancellationToken);

    public Task<ProfileNodeDto> EnsureChildNodeAsync(Guid nodeId, ProfileNodeDto node, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<ProfileNodeDto>(string.Format(ENSURE_CHILD_NODE_ROUTE, nodeId), node, cancellationToken);

    public Task ClearChildNodesAsync(Guid nodeId, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync(string.Format(CLEAR_CHILD_NODES_ROUTE, nodeId), null, cancellationToken);

    public Task<List<ProfileParameterDto>> GetParametersAsync(Guid nodeId, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<List<ProfileParameterDto>>(string.Format(GET_PARAMETERS_ROUTE, nodeId), null, cancellationToken);

    public Task<ProfileParameterDto> AddParameterAsync(Guid nodeId, ProfileParameterDto parameter, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<ProfileParameterDto>(string.Format(ADD_PARAMETER_ROUTE, nodeId), parameter, cancellationToken);

    public Task<ProfileParameterDto> EnsureParameterAsync(Guid nodeId, ProfileParameterDto parameter, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<ProfileParameterDto>(string.Format(ENSURE_PARAMETER_ROUTE, nodeId), parameter, cancellationToken);

    public Task SetParameterValueAsync(Guid nodeId, ProfileParameterDto parameter, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync(string.Format(SET_PARAMETER_VALUE_ROUTE, nodeId), parameter, cancellationToken);
}
