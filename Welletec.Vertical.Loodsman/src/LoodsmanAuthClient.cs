using System.Net.Http;
namespace Welletec.Vertical.Loodsman
{
    public class LoodsmanAuthClient : LoodsmanClientBase
    {
        /// <summary>
        /// Every call from this client goes under the "Auth" segment of baseUrl.
        /// </summary>
        public LoodsmanAuthClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "Auth"), httpClient) { }

        /// <summary>
        /// Same as the overload below with no cancellation. apiVersion is not used in the request.
        /// </summary>
        public System.Threading.Tasks.Task<string> CloneSessionAsync(string apiVersion) => CloneSessionAsync(apiVersion, System.Threading.CancellationToken.None);
        /// <summary>
        /// Clone session
        /// </summary>
        /// <returns>Session identifier</returns>
        public virtual async System.Threading.Tasks.Task<string> CloneSessionAsync(string apiVersion, System.Threading.CancellationToken cancellationToken)
        {
            // The clone request sends an empty string as its body.
            var sessionId = await HttpPostAsync<string>(UrlHelpers.Concat(BaseUrl, "clone-session"), string.Empty, cancellationToken);
            // Headers.Add appends rather than replaces, so any earlier session value is removed
            // first. The header applies to every later request on this
            // HttpClient, including those of other clients sharing it.
            HttpClient.DefaultRequestHeaders.Remove("web-loodsman-session");
            HttpClient.DefaultRequestHeaders.Add("web-loodsman-session", new[] { sessionId });
            return sessionId;
        }

        /// <summary>
        /// Same as the overload below with no cancellation.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyCollection<DatabaseOutputDto>> DatabasesAsync() => DatabasesAsync(System.Threading.CancellationToken.None);
        /// <summary>
        /// Database list
        /// </summary>
        /// <returns>List of databases</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyCollection<DatabaseOutputDto>> DatabasesAsync(System.Threading.CancellationToken cancellationToken)
        {
            return await HttpGetAsync<System.Collections.Generic.IReadOnlyCollection<DatabaseOutputDto>>(UrlHelpers.Concat(BaseUrl, "databases"), cancellationToken);
        }
    }
}
