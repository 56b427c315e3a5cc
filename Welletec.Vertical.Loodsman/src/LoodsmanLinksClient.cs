/*
 * Client rooted at the Links segment of the base URL; it adds no methods of its own and exposes
 * only what its base class offers.
 */
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace Welletec.Vertical.Loodsman 
{
    public class LoodsmanLinksClient : LoodsmanClientBase
    {
        public LoodsmanLinksClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "Links"), httpClient) {}
    }
}
