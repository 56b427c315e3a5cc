using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Client for the "ExternalObjects" routes, which look up types and attributes of external
    /// objects.
    /// </summary>
    public class LoodsmanExternalObjectsClient : LoodsmanClientBase
    {
        /// <summary>
        /// The base address is baseUrl with "ExternalObjects" joined on.
        /// </summary>
        public LoodsmanExternalObjectsClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "ExternalObjects"), httpClient)
        {
        }

        /// <summary>
        /// Получение информации об сервере по имени типа.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost:6027/api/ExternalObjects/get-type-server?typeName=DOC
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<GetTypeServerOutputDto> GetTypeServerAsync(string typeName) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetTypeServerAsync(typeName, CancellationToken.None);
        }

        /// <summary>
        /// Получение информации об сервере по имени типа.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost:6027/api/ExternalObjects/get-type-server?typeName=DOC
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<GetTypeServerOutputDto> GetTypeServerAsync(string typeName, System.Threading.CancellationToken cancellationToken)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            // typeName goes straight to Uri.EscapeDataString without ConvertToString, so a null
            // typeName throws ArgumentNullException before any request is sent.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-type-server?")).Append(Uri.EscapeDataString("typeName") + "=").Append(Uri.EscapeDataString(typeName));

            // The server replies with a single object, not a collection.
            return await HttpGetAsync<GetTypeServerOutputDto>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Получение атрибутов по id типа.
        /// </summary>
        /// <remarks>
        /// Пример вызова: http://localhost:6027/api/ExternalObjects/get-class-attrs?classId=1
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.List<GetClassAttrsOutputDto>> GetClassAttrsAsync(int typeId) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetClassAttrsAsync(typeId, CancellationToken.None);
        }

        /// <summary>
        /// Получение атрибутов по id типа.
        /// </summary>
        /// <remarks>
        /// Пример вызова: http://localhost:6027/api/ExternalObjects/get-class-attrs?classId=1
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.List<GetClassAttrsOutputDto>> GetClassAttrsAsync(int typeId, System.Threading.CancellationToken cancellationToken)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            // The parameter typeId is sent under the query key "classId".
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-class-attrs?")).Append(Uri.EscapeDataString("classId") + "=").Append(Uri.EscapeDataString(ConvertToString(typeId, CultureInfo.InvariantCulture)));

            // The result is read as a concrete List, unlike the ICollection results elsewhere.
            return await HttpGetAsync<System.Collections.Generic.List<GetClassAttrsOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Получение ассоциаций типов.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost:6027/api/ExternalObjects/get-types-associations
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<TypeAssociationDto>> GetTypesAssociationsAsync() 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetTypesAssociationsAsync(CancellationToken.None);
        }

        /// <summary>
        /// Получение ассоциаций типов.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost:6027/api/ExternalObjects/get-types-associations
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<TypeAssociationDto>> GetTypesAssociationsAsync(System.Threading.CancellationToken cancellationToken)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            // There are no query parameters, so the StringBuilder holds only the route.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-types-associations"));

            return await HttpGetAsync<System.Collections.Generic.ICollection<TypeAssociationDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }
    }
}
