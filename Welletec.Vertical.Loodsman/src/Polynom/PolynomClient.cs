using System.Net.Http;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Polynom
{
    /// <summary>
    /// Client of the reference-data (Polynom) server. Like LoodsmanClient it groups one client per
    /// area over one HttpClient, whose BaseAddress and default headers are used by every call; the
    /// routes lie under "api/v1".
    /// </summary>
    public class PolynomClient
    {
        public PolynomClient(HttpClient httpClient)
        {
            var baseUrl = UrlHelpers.Concat("api", "v1");

            ClassificationObject = new ClassificationObjectClient(baseUrl, httpClient);
            ElementGroup = new ElementGroupClient(baseUrl, httpClient);
            ElementCatalog = new ElementCatalogClient(baseUrl, httpClient);
            OwnerClient = new OwnerClient(baseUrl, httpClient);
        }

        public ClassificationObjectClient ClassificationObject { get; }

        public ElementGroupClient ElementGroup { get; }

        public ElementCatalogClient ElementCatalog { get; }

        public OwnerClient OwnerClient { get; }
    }
}
