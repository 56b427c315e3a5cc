/*
 * Exchanges a user's bearer token at the common server for a token usable by the server named by
 * serverIdentifier, which is sent in the x-cas-product-server header. Only an AuthResponseDto
 * yields a token. Requests for a second factor or its registration, and error responses, become
 * InvalidOperationException.
 */
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Administration
{
    public static class ServerAccessTokenFactory
    {
        public static async Task<string> Create(string accessToken, string serverIdentifier, string commonServerAddress,
            CancellationToken cancellationToken)
        {
            string serverAccessToken = string.Empty;
            try
            {
                HttpClient httpClient = new HttpClient();

                // Настроить базовый адрес CommonServer
                httpClient.BaseAddress = new Uri(commonServerAddress);

                // Передача токена в заголовке
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                // Идентификатор сервера приложения Vertical Server, для которого запрашивается токен, чтобы он мог водить данные в Loodsman.
                httpClient.DefaultRequestHeaders.Add("x-cas-product-server", [serverIdentifier]);

                var authenticationClient = new AuthenticationClient(httpClient);
                var response = await authenticationClient.ExchangeAsync(cancellationToken);

                // A response of none of these types leaves the result as the empty string, which
                // ActionExecutionContext.CreateHttpClient later rejects.
                switch (response)
                {
                    case AuthResponseDto authResponse:
                        serverAccessToken = authResponse.AccessToken;
                        break;
                    case Auth2RequestDto:
                        throw new InvalidOperationException("Требуется двухфакторная аутентификация.");
                    case Auth2RegistrationRequestDto:
                        throw new InvalidOperationException("Требуется регистрация второго фактора аутентификации.");
                    case AuthErrorDto errorDto:
                        throw new InvalidOperationException(errorDto.ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including the exceptions thrown by the switch, is
                // wrapped in one InvalidOperationException, with the specific reason kept in
                // InnerException.
                throw new InvalidOperationException("Не удалось обменять токен авторизации в ОСА.", ex);
            }

            return serverAccessToken;
        }
    }
}
