/*
 * Looks up an element catalog by location through the ElementCatalog segment. It uses one GET,
 * with the location escaped into the query string.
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
    /// Client for the "ElementCatalog" routes.
    /// </summary>
    public class ElementCatalogClient : LoodsmanClientBase
    {
        public ElementCatalogClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "ElementCatalog"), httpClient)
        {
        }

        /// <summary>
        /// Каталог элементов по расположению; null, если по расположению ничего нет (пустой ответ).
        /// </summary>
        public async Task<ElementCatalogDto?> GetByLocationAsync(string location, CancellationToken cancellationToken)
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-by-location?"));
            // A null location is sent as an empty value, "location=", because ConvertToString maps
            // null to an empty string.
            urlBuilder_.Append(Uri.EscapeDataString("location") + "=").Append(Uri.EscapeDataString(ConvertToString(location, CultureInfo.InvariantCulture)));
            // A status that is not success throws LoodsmanClientException rather than returning
            // null. Only a blank reply with a success status gives null.
            return await HttpGetAsync<ElementCatalogDto?>(urlBuilder_.ToString(), cancellationToken);
        }
    }
}
