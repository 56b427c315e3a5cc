/*
 * Posts a search request to the ObjectSearch segment and reads the matching objects back as JSON.
 * Routes are joined to the segment prefix stored by the constructor.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Client for the "ObjectSearch" routes.
    /// </summary>
    public class LoodsmanObjectSearchClient : LoodsmanClientBase
    {
        public LoodsmanObjectSearchClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "ObjectSearch"), httpClient)
        {
        }

        /// <summary>
        /// Поиск объектов по XML-схеме поиска (SchemeSearch) в контексте.
        /// </summary>
        public async Task<ICollection<FindObjectsInContext2OutputDto>> FindObjectsInContext2Async(FindObjectsInContext2InputDto body, CancellationToken cancellationToken)
        {
            // A blank reply gives null here, not an empty collection, because the base returns
            // default for blank text.
            return await HttpPostAsync<ICollection<FindObjectsInContext2OutputDto>>(UrlHelpers.Concat(BaseUrl, "find-objects-in-context-2"), body, cancellationToken);
        }
    }
}
