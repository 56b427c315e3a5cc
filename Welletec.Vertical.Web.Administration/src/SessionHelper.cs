using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Administration
{
    internal static class SessionHelper
    {
        /// <summary>
        /// Получает описание текущей сессии пользователя из CommonServer по переданному токену.
        /// </summary>
        /// <param name="context">Контекст выполнения действий администратора.</param>
        /// <param name="cancellationToken">Токен отмены асинхронной операции.</param>
        /// <returns>Объект <see cref="UserSessionDto"/> с информацией о текущей сессии пользователя.</returns>
        public static async Task<UserSessionDto> GetSessionDescriptionAsync(ActionExecutionContext context,
            CancellationToken cancellationToken)
        {
            // The client uses the common server address and the server token from the context. It
            // is disposed when the method returns.
            using var httpClient = context.CreateHttpClient(cancellationToken);
            return await new AuthenticationClient(httpClient).GetSessionAsync(cancellationToken);
        }
    }
}
