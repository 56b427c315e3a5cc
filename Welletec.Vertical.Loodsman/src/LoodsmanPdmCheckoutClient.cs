using System.Net.Http;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Client for the "PdmCheckout" segment. No caller uses an action of it yet.
    /// </summary>
    public class LoodsmanPdmCheckoutClient : LoodsmanClientBase
    {
        public LoodsmanPdmCheckoutClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "PdmCheckout"), httpClient)
        {
        }
    }
}
