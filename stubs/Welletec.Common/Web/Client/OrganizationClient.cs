// Stand-in for the maker's Welletec.Common client of the common server's organization structure,
// which no registry serves. A real HTTP client: the stand-in of the common server follows this route.
//
// Route (POST, relative to the HttpClient's base address; JSON body and answer; the HttpClient
// carries the caller's Authorization header):
//   api/v1/organization/find-entities  body FindEntitiesRequestDto {ids:[guid]}
//       → FindEntitiesResponseDto {users, posts, units}: the entities with those ids, each
//         {id, type} with type 0 Organization, 1 Unit, 2 Post, 3 User, 4 UserGroup
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Client;

public class OrganizationClient
{
    private const string FIND_ENTITIES_ROUTE = "api/v1/organization/find-entities";

    private readonly HttpClient _HttpClient;

    public OrganizationClient(HttpClient httpClient) => _HttpClient = httpClient;

    /// <summary>The users, posts and units with the given ids.</summary>
    public Task<FindEntitiesResponseDto> FindEntitiesAsync(FindEntitiesRequestDto request, CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<FindEntitiesResponseDto>(FIND_ENTITIES_ROUTE, request, cancellationToken);
}
