/*
 * Fetches one element group by location from the server's ElementGroup routes. The method builds
 * the query URL, and the shared client base does the GET and reads the JSON reply.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Polynom
{
    /// <summary>
    /// Client for the "ElementGroup" routes.
    /// </summary>
    public class ElementGroupClient : LoodsmanClientBase
    {
        /// <summary>
        /// Every route of this client lies under the given base URL plus "ElementGroup", which the
        /// base keeps as BaseUrl.
        /// </summary>
        public ElementGroupClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "ElementGroup"), httpClient)
        {
        }

        /// <summary>
        /// Группа элементов по расположению; null, если по расположению ничего нет (пустой ответ).
        /// </summary>
        public async Task<ElementGroupDto?> GetByLocationAsync(string location, CancellationToken cancellationToken)
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-by-location?"));
            // The name and the value are both percent-escaped, so the location "A B/1" gives
            // "location=A%20B%2F1".
            urlBuilder_.Append(Uri.EscapeDataString("location") + "=").Append(Uri.EscapeDataString(ConvertToString(location, CultureInfo.InvariantCulture)));
            return await HttpGetAsync<ElementGroupDto?>(urlBuilder_.ToString(), cancellationToken);
        }
    }
}
