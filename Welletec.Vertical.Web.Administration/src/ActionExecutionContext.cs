/*
 * Exchanges the caller's access token for a server access token and hands out HttpClient instances
 * that send it as a Bearer header. Create is the only way to build an instance, so the exchange
 * always runs first, and a failed exchange surfaces as InvalidOperationException.
 */
using Microsoft.Extensions.Caching.Memory;
using System.Net.Http.Headers;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Administration
{
    public class ActionExecutionContext
    {
        private readonly string? _CommonServerAddress;
        /// <summary>
        /// Holds the token returned by the exchange, not the one passed to Create.
        /// </summary>
        private readonly string? _AccessToken;

        private ActionExecutionContext(string? accessToken, string? commonServerAddress)
        {
            _AccessToken = accessToken;
            _CommonServerAddress = commonServerAddress;
        }

        public static async Task<ActionExecutionContext> Create(string serverIdentifier, string? accessToken, string? commonServerAddress,
            CancellationToken cancellationToken)
        {
            var serverAccessToken = await ServerAccessTokenFactory.Create(accessToken, serverIdentifier, commonServerAddress,
                cancellationToken);
            return new ActionExecutionContext(serverAccessToken, commonServerAddress);
        }

        public HttpClient CreateHttpClient(CancellationToken cancellationToken)
        {
            return CreateHttpClient(_CommonServerAddress, cancellationToken);
        }

        public HttpClient CreateHttpClient(string? serverAddress, CancellationToken cancellationToken)
        {
            // An empty token, such as one from an exchange that matched no known response type,
            // makes every client creation throw.
            if (string.IsNullOrEmpty(_AccessToken))
            {
                throw new InvalidOperationException("Токен авторизации отсутствует.");
            }

            // The caller owns the returned client and disposes it, as SessionHelper does with
            // using.
            return new HttpClient
            {
                DefaultRequestHeaders =
                {
                    Authorization = new AuthenticationHeaderValue("Bearer", _AccessToken)
                },
                BaseAddress = new Uri(serverAddress)
            };
        }
    }
}
