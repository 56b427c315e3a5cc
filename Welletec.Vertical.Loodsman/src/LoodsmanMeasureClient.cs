/*
 * Reads the entities tied to one attribute through the Measure routes by appending the attribute
 * id as a query parameter and returning the deserialized list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using System.Globalization;

namespace Welletec.Vertical.Loodsman 
{
    public class LoodsmanMeasureClient : LoodsmanClientBase
    {
        public LoodsmanMeasureClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "Measure"), httpClient) {}
        public Task<ICollection<GetAttrEntitysOutputDto>> GetAttrEntitysAsync(int idAttr, string api_version)
        {
            return GetAttrEntitysAsync(idAttr, api_version, CancellationToken.None);
        }

        public async Task<ICollection<GetAttrEntitysOutputDto>> GetAttrEntitysAsync(int idAttr, string api_version, CancellationToken cancellationToken) {
            var url_ = new StringBuilder();
            // The route name carries the trailing question mark, so the idAttr pair appended next
            // becomes the query string.
            url_.Append(UrlHelpers.Concat(BaseUrl, "get-attr-entitys?")); 
            // The id is formatted with the invariant culture and then escaped, so the value in the
            // query does not depend on the thread culture.
            url_.Append(Uri.EscapeDataString("idAttr") + "=").Append(Uri.EscapeDataString(ConvertToString(idAttr, CultureInfo.InvariantCulture))); 
            return await HttpGetAsync<ICollection<GetAttrEntitysOutputDto>>(url_.ToString(), cancellationToken);
        }

    }
}
