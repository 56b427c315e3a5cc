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
    /// Client for the "ConfMetaData" routes. Every request URL is built from BaseUrl, which already
    /// ends in that segment, so each method appends only its own route name.
    /// </summary>
    public class LoodsmanConfMetadataClient : LoodsmanClientBase
    {
        /// <summary>
        /// The base address passed to the base class is baseUrl with "ConfMetaData" joined on. A
        /// caller who passes a URL that already holds that segment will get it twice.
        /// </summary>
        public LoodsmanConfMetadataClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "ConfMetaData"), httpClient)
        {
        }

        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetTypeStateACL&STATE_ID=2&TYPE_ID=2
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetTypeStateACL&CHANGE_STATE_TYPE_ID=0&CHANGE_STATE_TYPE_VALUE=0&CHANGE_STATE_TYPE=1&GROUP_ID=1&OBJECT_ID=1;
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetTypeStateACLOutputDto>> GetTypeStateAclAsync(GetTypeStateACLInputDto body) 
        {
            // The overload without a token passes CancellationToken.None, so this request cannot
            // be cancelled once it has been sent.
            return GetTypeStateAclAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetTypeStateACL&STATE_ID=2&TYPE_ID=2
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetTypeStateACL&CHANGE_STATE_TYPE_ID=0&CHANGE_STATE_TYPE_VALUE=0&CHANGE_STATE_TYPE=1&GROUP_ID=1&OBJECT_ID=1;
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<GetTypeStateACLOutputDto>> GetTypeStateAclAsync(GetTypeStateACLInputDto body, CancellationToken cancellationToken)
        {
            // The input goes in the JSON body of a POST, not in the query string, even though this
            // is a read. The server replies with a collection of ACL rows.
            return await HttpPostAsync<System.Collections.Generic.ICollection<GetTypeStateACLOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-type-state-acl"),body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=GetOverrideTypeAttributeMeasurement&TYPE_NAME=MPart&ATTRIBUTE_NAME=Weight
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetOverrideTypeAndAttributeMeasurementOutputDto>> GetOverrideTypeAttributeMeasurementAsync(string typeName, string attributeName) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetOverrideTypeAttributeMeasurementAsync(typeName, attributeName, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=GetOverrideTypeAttributeMeasurement&TYPE_NAME=MPart&ATTRIBUTE_NAME=Weight
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<GetOverrideTypeAndAttributeMeasurementOutputDto>> GetOverrideTypeAttributeMeasurementAsync(string typeName, string attributeName, CancellationToken cancellationToken)
        {
            // The query string is built by hand. Both the names and the values go through
            // Uri.EscapeDataString, so a type or attribute name with '&', '=' or spaces cannot
            // break the query apart.
            StringBuilder urlBuilder_ = new StringBuilder();
            // The values are formatted with the invariant culture so the query text does not
            // depend on the caller's locale. For example, typeName "MPart" and attributeName
            // "Weight" give
            // ".../override-type-attribute-measurement?typeName=MPart&attributeName=Weight".
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "override-type-attribute-measurement?")).Append(Uri.EscapeDataString("typeName") + "=").Append(Uri.EscapeDataString(ConvertToString(typeName, CultureInfo.InvariantCulture))).Append("&").Append(Uri.EscapeDataString("attributeName") + "=").Append(Uri.EscapeDataString(ConvertToString(attributeName, CultureInfo.InvariantCulture)));

            return await HttpGetAsync<System.Collections.Generic.ICollection<GetOverrideTypeAndAttributeMeasurementOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова:
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetOverrideTypeTypeLinkAttrMeasurement&TYPE_TYPELINK_ID=0&ATTR_NAME=Name
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetOverrideTypeAndLinkAttrMeasurementOutputDto>> GetOverrideTypeLinkAttributeMeasurementAsync(int typeTypeLinkId, string attributeName) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetOverrideTypeLinkAttributeMeasurementAsync(typeTypeLinkId, attributeName, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова:
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetOverrideTypeTypeLinkAttrMeasurement&TYPE_TYPELINK_ID=0&ATTR_NAME=Name
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<GetOverrideTypeAndLinkAttrMeasurementOutputDto>> GetOverrideTypeLinkAttributeMeasurementAsync(int typeTypeLinkId, string attributeName, CancellationToken cancellationToken)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            // The int id is formatted with the invariant culture, so 1234 is always sent as "1234"
            // with no group separators. The server's parameter names are typeTypeLinkId and
            // attributeName, and they must match its binding exactly.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "override-type-type-link-attr-measurement?")).Append(Uri.EscapeDataString("typeTypeLinkId") + "=").Append(Uri.EscapeDataString(ConvertToString(typeTypeLinkId, CultureInfo.InvariantCulture))).Append("&").Append(Uri.EscapeDataString("attributeName") + "=").Append(Uri.EscapeDataString(ConvertToString(attributeName, CultureInfo.InvariantCulture)));

            return await HttpGetAsync<System.Collections.Generic.ICollection<GetOverrideTypeAndLinkAttrMeasurementOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Lists the states defined for the type with the given id. This overload cannot be
        /// cancelled.
        /// </summary>
        public Task<System.Collections.Generic.ICollection<GetStateListOutputDto>> GetTypeStatesAsync(int typeId)
        {
            return GetTypeStatesAsync(typeId, CancellationToken.None);
        }

        /// <summary>
        /// Sends a GET to "get-type-states?typeId=N". The id is formatted with the invariant
        /// culture and then escaped.
        /// </summary>
        public async Task<System.Collections.Generic.ICollection<GetStateListOutputDto>> GetTypeStatesAsync(int typeId, CancellationToken cancellationToken)
        {
            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-type-states?")).Append(System.Uri.EscapeDataString("typeId") + "=").Append(System.Uri.EscapeDataString(ConvertToString(typeId, System.Globalization.CultureInfo.InvariantCulture)));

            return await HttpGetAsync<System.Collections.Generic.ICollection<GetStateListOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike the other overloads here, this one is async and awaits the inner call, so
        /// exceptions come out when the task is awaited rather than from the call itself.
        /// </summary>
        public async Task<System.Collections.Generic.ICollection<GetAllTypeLinksOutputDto>> GetAllTypeLinksAsync(int id)
        {
            return await GetAllTypeLinksAsync(id, CancellationToken.None).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends a GET with the single query key "id". The name is not "typeId", so renaming the
        /// key would break the server binding.
        /// </summary>
        public async Task<System.Collections.Generic.ICollection<GetAllTypeLinksOutputDto>> GetAllTypeLinksAsync(int id, CancellationToken cancellationToken)
        {
            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            // For example, id 7 gives ".../get-all-type-links?id=7".
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-all-type-links?")).Append(System.Uri.EscapeDataString("id") + "=").Append(System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));

            return await HttpGetAsync<System.Collections.Generic.ICollection<GetAllTypeLinksOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=GetTypeTypes&TYPE_ID=0&CONTEXT_DOCUMENT_TYPE_ID=0
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetTypeTypesOutputDto>> GetTypeTypes(GetTypeTypesInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetTypeTypes(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=GetTypeTypes&TYPE_ID=0&CONTEXT_DOCUMENT_TYPE_ID=0
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<GetTypeTypesOutputDto>> GetTypeTypes(GetTypeTypesInputDto body, CancellationToken cancellationToken)
        {
            // The input goes in a POST JSON body to "get-type-types". The method name has no Async
            // suffix, but it still returns a Task.
            return await HttpPostAsync<System.Collections.Generic.ICollection<GetTypeTypesOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-type-types"), body, cancellationToken).ConfigureAwait(false);
        }

    }
}
