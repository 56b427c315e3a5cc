using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Polynom
{
    /// <summary>
    /// Client for the "Owner" routes: what a Polynom object realizes.
    /// </summary>
    public class OwnerClient : LoodsmanClientBase
    {
        public OwnerClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "Owner"), httpClient)
        {
        }

        public Task<bool> RealizesAsync(RealizesInputDto body)
        {
            return RealizesAsync(body, CancellationToken.None);
        }

        /// <summary>
        /// Реализует ли объект Owner все понятия Concepts.
        /// </summary>
        public async Task<bool> RealizesAsync(RealizesInputDto body, CancellationToken cancellationToken)
        {
            return await HttpPostAsync<bool>(UrlHelpers.Concat(BaseUrl, "realizes"), body, cancellationToken);
        }
    }
}
