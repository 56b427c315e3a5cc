/*
 * Reads users, posts, units and roles from the OrgStructure segment. Each method joins the segment
 * prefix stored by the constructor with a fixed route and deserializes the JSON reply. Full lists
 * are fetched with GET, and filtered lists with POST and a body of SSO ids. A status that is not
 * success throws from the base client, and a blank reply comes back as null rather than as an
 * empty collection.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Client for the "OrgStructure" routes: users, posts, units and roles.
    /// </summary>
    public class LoodsmanOrgStructureClient : LoodsmanClientBase
    {
        /// <summary>
        /// The segment is appended once here, so every route below is relative to baseUrl plus
        /// "OrgStructure".
        /// </summary>
        public LoodsmanOrgStructureClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "OrgStructure"), httpClient)
        {
        }

        /// <summary>
        /// Все должности.
        /// </summary>
        public async Task<ICollection<PostDto>> PostsAsync(CancellationToken cancellationToken)
        {
            // This is a plain GET with no query, so the whole list comes in one reply.
            return await HttpGetAsync<ICollection<PostDto>>(UrlHelpers.Concat(BaseUrl, "posts"), cancellationToken);
        }

        /// <summary>
        /// Все подразделения.
        /// </summary>
        public async Task<ICollection<UnitDto>> UnitsAsync(CancellationToken cancellationToken)
        {
            return await HttpGetAsync<ICollection<UnitDto>>(UrlHelpers.Concat(BaseUrl, "units"), cancellationToken);
        }

        /// <summary>
        /// Пользователи с заданными SSO-идентификаторами.
        /// </summary>
        public async Task<ICollection<UserDto>> UsersBySsoGuidsAsync(GetObjectsBySsoRequestDto body, CancellationToken cancellationToken)
        {
            // The body is serialized as JSON by its runtime type. The three SSO lookups share this
            // request type and differ only in route and result type.
            return await HttpPostAsync<ICollection<UserDto>>(UrlHelpers.Concat(BaseUrl, "users-by-sso-guids"), body, cancellationToken);
        }

        /// <summary>
        /// Должности с заданными SSO-идентификаторами.
        /// </summary>
        public async Task<ICollection<PostDto>> PostsBySsoGuidsAsync(GetObjectsBySsoRequestDto body, CancellationToken cancellationToken)
        {
            return await HttpPostAsync<ICollection<PostDto>>(UrlHelpers.Concat(BaseUrl, "posts-by-sso-guids"), body, cancellationToken);
        }

        /// <summary>
        /// Подразделения с заданными SSO-идентификаторами.
        /// </summary>
        public async Task<ICollection<UnitDto>> UnitsBySsoGuidsAsync(GetObjectsBySsoRequestDto body, CancellationToken cancellationToken)
        {
            return await HttpPostAsync<ICollection<UnitDto>>(UrlHelpers.Concat(BaseUrl, "units-by-sso-guids"), body, cancellationToken);
        }

        /// <summary>
        /// Все роли.
        /// </summary>
        public async Task<IEnumerable<RoleDto>> RolesAll3Async(CancellationToken cancellationToken)
        {
            // The reply is deserialized as an ICollection and returned as an IEnumerable, so the
            // whole list is already read when the task completes.
            return await HttpGetAsync<ICollection<RoleDto>>(UrlHelpers.Concat(BaseUrl, "roles-all-3"), cancellationToken);
        }
    }
}
