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
    /// Client for the "EditObject" routes. Most of these calls change server data; the one-argument
    /// overloads always pass CancellationToken.None.
    /// </summary>
    public class LoodsmanEditObjectClient : LoodsmanClientBase
    {
        /// <summary>
        /// The base address is baseUrl with "EditObject" joined on. Every route below is relative
        /// to that address.
        /// </summary>
        public LoodsmanEditObjectClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "EditObject"), httpClient)
        {
        }

        /// <summary>
        /// Восходящая связь объекта.
        /// Создаёт связь в направлении от нового объекта к исходному.
        /// </summary>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Int32> UpLink(UpLinkInputDto body) 
        {
            // This overload is named UpLink but forwards to UpLinkAsync with no cancellation.
            return UpLinkAsync(body, CancellationToken.None);
        }
        
        /// <summary>
        /// Восходящая связь объекта.
        /// Создаёт связь в направлении от нового объекта к исходному.
        /// </summary>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Int32> UpLinkAsync(UpLinkInputDto body, CancellationToken cancellationToken)
        {
            // The server replies with a single Int32 in JSON.
            return await HttpPostAsync<System.Int32>(UrlHelpers.Concat(BaseUrl, "up-link"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpLinks&OBJECT_ID=3532&TYPELINK_ID=73&TYPELINK_ROLE=1&NORM_QUANT=5&NORM_QUANT_MEASURECODE=79&NORM_PERIOD=10&NORM_PERIOD_MEASURECODE=80
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<UpLinkGroupDto>> UpLinks(UpLinksInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return UpLinksAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpLinks&OBJECT_ID=3532&TYPELINK_ID=73&TYPELINK_ROLE=1&NORM_QUANT=5&NORM_QUANT_MEASURECODE=79&NORM_PERIOD=10&NORM_PERIOD_MEASURECODE=80
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<UpLinkGroupDto>> UpLinksAsync(UpLinksInputDto body, CancellationToken cancellationToken)
        {
            // The server replies with a collection of link groups.
            return await HttpPostAsync<System.Collections.Generic.ICollection<UpLinkGroupDto>>(UrlHelpers.Concat(BaseUrl, "up-links"),body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=NewObject&TYPE_ID=0&OBJ_ID=0&CLONE_OBJ_ID=0&LOG_TEXT=LOG_TEXT
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>Идентификатор новой версии объекта. В случае, если передан идентификатор типа, то возвращается корневой идентификатор объекта.</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Int32> NewObject(NewObjectInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return NewObjectAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=NewObject&TYPE_ID=0&OBJ_ID=0&CLONE_OBJ_ID=0&LOG_TEXT=LOG_TEXT
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>Идентификатор новой версии объекта. В случае, если передан идентификатор типа, то возвращается корневой идентификатор объекта.</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Int32> NewObjectAsync(NewObjectInputDto body, CancellationToken cancellationToken)
        {
            // The returned Int32 is the id of the new version. If a type id was passed instead, it
            // is the root id of the object, as the doc comment above says.
            return await HttpPostAsync<System.Int32>(UrlHelpers.Concat(BaseUrl, "new-object"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=KillVersions&ID=2701
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task KillVersions(KillVersionsInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return KillVersionsAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=KillVersions&ID=2701
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task KillVersionsAsync(KillVersionsInputDto body, CancellationToken cancellationToken)
        {
            // This uses the untyped HttpPostAsync, so no response body is read into a result. Only
            // a server error surfaces, through the exception.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "kill-versions"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpObject&OBJ_ID=4
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.String> UpObject(UpObjectInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return UpObjectAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpObject&OBJ_ID=4
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.String> UpObjectAsync(UpObjectInputDto body, CancellationToken cancellationToken)
        {
            // The response is read as a JSON string, not a number.
            return await HttpPostAsync<System.String>(UrlHelpers.Concat(BaseUrl, "up-object"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpAttrValueById&ID=3506&VALUE=0
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task UpAttrValueById(UpAttrValueByIdInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return UpAttrValueByIdAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpAttrValueById&ID=3506&VALUE=0
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task UpAttrValueByIdAsync(UpAttrValueByIdInputDto body, CancellationToken cancellationToken)
        {
            // No result is returned; completion of the task means the server accepted the update.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "up-attr-value-by-id"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpLinkAttrValue&TYPELINK_ID=67&OBJ_ID=3506&CHILD_ID=3507&PLACEMENT_NO=0&ATTR_ID=77&VALUE=123
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task UpLinkAttrValue(UpLinkAttrValueInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return UpLinkAttrValueAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpLinkAttrValue&TYPELINK_ID=67&OBJ_ID=3506&CHILD_ID=3507&PLACEMENT_NO=0&ATTR_ID=77&VALUE=123
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task UpLinkAttrValueAsync(UpLinkAttrValueInputDto body, CancellationToken cancellationToken)
        {
            // The route is "up-link-attr-value" (singular). The batch version below uses
            // "up-link-attr-values".
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "up-link-attr-value"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpdateStateOnObjectById
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task UpdateStateOnObjectById(UpdateStateOnObjectByIdInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return UpdateStateOnObjectByIdAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=UpdateStateOnObjectById
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task UpdateStateOnObjectByIdAsync(UpdateStateOnObjectByIdInputDto body, CancellationToken cancellationToken)
        {
            // All input travels in the POST body; the URL holds only the route.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "update-state-on-object-by-id"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=CreateCopy&OBJ_ID=3532&LOG_TEXT=LOG_TEXT
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>Идентификатор новой версии объекта.</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Int32> CreateCopy(CreateCopyInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return CreateCopyAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=CreateCopy&OBJ_ID=3532&LOG_TEXT=LOG_TEXT
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>Идентификатор новой версии объекта.</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Int32> CreateCopyAsync(CreateCopyInputDto body, CancellationToken cancellationToken)
        {
            // The returned Int32 is the id of the new version produced by the copy.
            return await HttpPostAsync<System.Int32>(UrlHelpers.Concat(BaseUrl, "create-copy"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=NewVersion&OBJ_ID=3532&LOG_TEXT=LOG_TEXT
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>Идентификатор созданного объекта</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Int32> NewVersion(CreateNewVersionObjDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return NewVersionAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=NewVersion&OBJ_ID=3532&LOG_TEXT=LOG_TEXT
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>Идентификатор созданного объекта</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Int32> NewVersionAsync(CreateNewVersionObjDto body, CancellationToken cancellationToken)
        {
            // The route is "new-version-ex", not "new-version". The server replies with the id of
            // the created object.
            return await HttpPostAsync<System.Int32>(UrlHelpers.Concat(BaseUrl, "new-version-ex"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=MoveLinkToVersion&OLD_PARENT_ID=0&NEW_PARENT_ID=0&CHILD_ID=0&TYPE_LINK_ID=0&LINK_ID=0&LOG_TEXT=LOG_TEXT
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>Идентификатор связи для новой версии объекта</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Int32> MoveLinkToVersion(MoveLinkToVersionDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return MoveLinkToVersionAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=MoveLinkToVersion&OLD_PARENT_ID=0&NEW_PARENT_ID=0&CHILD_ID=0&TYPE_LINK_ID=0&LINK_ID=0&LOG_TEXT=LOG_TEXT
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>Идентификатор связи для новой версии объекта</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Int32> MoveLinkToVersionAsync(MoveLinkToVersionDto body, CancellationToken cancellationToken)
        {
            // The returned Int32 is the link id for the new version of the object.
            return await HttpPostAsync<System.Int32>(UrlHelpers.Concat(BaseUrl, "move-link-to-version"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=SetMainSpecInfoByTypeIdAndKeyAttr&TYPE_ID=4&KEY_ATTR_ID=49&KEY_VALUE=MainPart&OBJ_DATA_ATTR_ID=8&INFO_VALUE=123
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task SetMainSpecInfoByTypeIdAndKeyAttr(SetMainSpecInfoByTypeIdAndKeyAttrInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return SetMainSpecInfoByTypeIdAndKeyAttrAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=SetMainSpecInfoByTypeIdAndKeyAttr&TYPE_ID=4&KEY_ATTR_ID=49&KEY_VALUE=MainPart&OBJ_DATA_ATTR_ID=8&INFO_VALUE=123
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task SetMainSpecInfoByTypeIdAndKeyAttrAsync(SetMainSpecInfoByTypeIdAndKeyAttrInputDto body, CancellationToken cancellationToken)
        {
            // The key attribute and the value to set all travel in the body. Nothing is returned.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "set-main-spec-info-by-type-id-and-key-attr"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=SetLinkSpecInfo&ID=2&KEY_ATTR_ID=49&MAIN_TEXT=qwe&LOG_TEXT=asd
        /// </remarks>
        /// <param name="api_version">Версия API. Необязательный параметр, по умолчанию - последняя поддерживаемая версия.</param>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task SetLinkSpecInfo(string api_version, SetLinkSpecInfoInputDto body) 
        {
            // This overload forwards api_version along with no cancellation.
            return SetLinkSpecInfoAsync(api_version, body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=SetLinkSpecInfo&ID=2&KEY_ATTR_ID=49&MAIN_TEXT=qwe&LOG_TEXT=asd
        /// </remarks>
        /// <param name="api_version">Версия API. Необязательный параметр, по умолчанию - последняя поддерживаемая версия.</param>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task SetLinkSpecInfoAsync(string api_version, SetLinkSpecInfoInputDto body, CancellationToken cancellationToken)
        {
            // The api_version argument is accepted, but it is not put into the URL or the body in
            // this method.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "set-link-spec-info"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=SetBlobAttrDisplayValue&ID=23&ATTR_ID=28&BLOB_ID=31&VALUE=A1903-3989-3538-7150
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task SetBlobAttrDisplayValue(SetBlobAttrDisplayValueInputDto body) 
        {
            // This overload has the same name as the token overload and forwards with
            // CancellationToken.None.
            return SetBlobAttrDisplayValue(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=SetBlobAttrDisplayValue&ID=23&ATTR_ID=28&BLOB_ID=31&VALUE=A1903-3989-3538-7150
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task SetBlobAttrDisplayValue(SetBlobAttrDisplayValueInputDto body, CancellationToken cancellationToken)
        {
            // The request carries the blob attribute's display value. Nothing is returned.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "set-blob-attr-display-value"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=SetLinkBlobAttrDisplayValue&ID=194562&ATTR_ID=232&BLOB_ID=235&VALUE=C1967-11104-4849-3452
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task SetLinkBlobAttrDisplayValue(SetLinkBlobAttrDisplayValueInputDto body) 
        {
            // This overload has the same name as the token overload and forwards with
            // CancellationToken.None.
            return SetLinkBlobAttrDisplayValue(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/tpdm/_requestproc.asp?METHOD=SetLinkBlobAttrDisplayValue&ID=194562&ATTR_ID=232&BLOB_ID=235&VALUE=C1967-11104-4849-3452
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task SetLinkBlobAttrDisplayValue(SetLinkBlobAttrDisplayValueInputDto body, CancellationToken cancellationToken)
        {
            // This is the link version of the blob display-value call, on its own route.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "set-link-blob-attr-display-value"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова http://localhost/UpLinkAttrValue
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task UpLinksAttrValues(System.Collections.Generic.ICollection<UpLinksAttrValuesInputDto> body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return UpLinksAttrValuesAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова http://localhost/UpLinkAttrValue
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task UpLinksAttrValuesAsync(System.Collections.Generic.ICollection<UpLinksAttrValuesInputDto> body, CancellationToken cancellationToken)
        {
            // The whole collection is sent as one JSON array in a single POST, so the server
            // receives every entry in one request.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "up-link-attr-values"), body, cancellationToken).ConfigureAwait(false);
        }
        
         /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=links-entries/attribute-values
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task UpdateLinkEntriesAttrValues(System.Collections.Generic.ICollection<UpdateLinkEntriesAttrValuesInputDto> body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return UpdateLinkEntriesAttrValuesAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=links-entries/attribute-values
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task UpdateLinkEntriesAttrValuesAsync(System.Collections.Generic.ICollection<UpdateLinkEntriesAttrValuesInputDto> body, CancellationToken cancellationToken)
        {
            // This route shares its path with DeleteLinkEntriesAttrValuesAsync; only the HTTP
            // method tells them apart (POST here, DELETE there).
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "links-entries/attribute-values"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=links-entries/attribute-values
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task DeleteLinkEntriesAttrValues(System.Collections.Generic.ICollection<DeleteLinkEntriesAttrValuesInputDto> body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return DeleteLinkEntriesAttrValuesAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=links-entries/attribute-values
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task DeleteLinkEntriesAttrValuesAsync(System.Collections.Generic.ICollection<DeleteLinkEntriesAttrValuesInputDto> body, CancellationToken cancellationToken)
        {
            // This DELETE carries a JSON body holding the collection, not query parameters.
            await HttpDeleteAsync(UrlHelpers.Concat(BaseUrl, "links-entries/attribute-values"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=links-entries
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task DeleteLinkEntries(System.Collections.Generic.ICollection<int> linkEntryIds) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return DeleteLinkEntriesAsync(linkEntryIds, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=links-entries
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task DeleteLinkEntriesAsync(System.Collections.Generic.ICollection<int> linkEntryIds, CancellationToken cancellationToken)
        {
            // The URL repeats the key once per id, which is the usual array binding for a query
            // string.
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "links-entries?"));
            // Every id adds a trailing '&'. For example, ids {3, 5} give
            // "links-entries?linkEntryIds=3&linkEntryIds=5&". An empty collection sends
            // "links-entries?" with no ids, and a null collection throws before any request is
            // made.
            foreach (var item_ in linkEntryIds)
            { 
                urlBuilder_.Append(Uri.EscapeDataString("linkEntryIds") + "=").Append(Uri.EscapeDataString(ConvertToString(item_, CultureInfo.InvariantCulture))).Append("&"); 
            }

            // This DELETE has no body; the ids travel only in the query string.
            await HttpDeleteAsync(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=links-entries
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<AddLinkEntriesOutputDto>> AddLinkEntries(System.Collections.Generic.ICollection<AddLinkEntriesInputDto> body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return AddLinkEntriesAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=links-entries
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<AddLinkEntriesOutputDto>> AddLinkEntriesAsync(System.Collections.Generic.ICollection<AddLinkEntriesInputDto> body, CancellationToken cancellationToken)
        {
            // The POST goes to the same "links-entries" path that the DELETE above uses. The
            // server replies with one output row per created entry.
            return await HttpPostAsync<System.Collections.Generic.ICollection<AddLinkEntriesOutputDto>>(UrlHelpers.Concat(BaseUrl, "links-entries"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Изменяет свойства записей структуры связей (PUT на тот же путь "links-entries").
        /// </summary>
        /// <exception cref="LoodsmanClientException">A server side error occurred.</exception>
        public async Task UpdateLinkEntriesAsync(System.Collections.Generic.ICollection<UpdateLinkEntriesInputDto> body, CancellationToken cancellationToken)
        {
            await HttpPutAsync(UrlHelpers.Concat(BaseUrl, "links-entries"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=abs-entries
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<CreateAbsEntryOutputDto> CreateAbsEntry(CreateAbsEntryInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return CreateAbsEntryAsync(body, CancellationToken.None);
        }
        
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=abs-entries
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<CreateAbsEntryOutputDto> CreateAbsEntryAsync(CreateAbsEntryInputDto body, CancellationToken cancellationToken)
        {
            // The server replies with a single object, not a collection.
            return await HttpPostAsync<CreateAbsEntryOutputDto>(UrlHelpers.Concat(BaseUrl, "abs-entries"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Создание бизнес-объекта.
        /// </summary>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Int32> CreateBoObjectAsync(CreateBoObjectInputDto body) 
        {
            // This overload has the Async name but cannot be cancelled, because it passes
            // CancellationToken.None.
            return CreateBoObjectAsync(body, CancellationToken.None);
        }

        /// <summary>
        /// Создание бизнес-объекта.
        /// </summary>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Int32> CreateBoObjectAsync(CreateBoObjectInputDto body, CancellationToken cancellationToken)
        {
            // The returned Int32 comes straight from the server reply.
            return await HttpPostAsync<System.Int32>(UrlHelpers.Concat(BaseUrl, "create-bo-object"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Устанавливает значения для коллекции независимых атрибутов.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=set-independent-attributes
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.IReadOnlyCollection<SetIndependentAttributesOutputDto>> SetIndependentAttributesAsync(SetIndependentAttributesInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return SetIndependentAttributesAsync(body, CancellationToken.None);
        }

        /// <summary>
        /// Устанавливает значения для коллекции независимых атрибутов.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=set-independent-attributes
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.IReadOnlyCollection<SetIndependentAttributesOutputDto>> SetIndependentAttributesAsync(SetIndependentAttributesInputDto body, CancellationToken cancellationToken)
        {
            // The result is read as an IReadOnlyCollection, unlike the ICollection results
            // elsewhere in this client.
            return await HttpPostAsync<System.Collections.Generic.IReadOnlyCollection<SetIndependentAttributesOutputDto>>(UrlHelpers.Concat(BaseUrl, "set-independent-attributes"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Устанавливает значения для коллекции независимых атрибутов связей.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=set-independent-link-attributes
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.IReadOnlyCollection<SetIndependentLinkAttributesOutputDto>> SetIndependentLinkAttributesAsync(SetIndependentLinkAttributesInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return SetIndependentLinkAttributesAsync(body, CancellationToken.None);
        }

        /// <summary>
        /// Устанавливает значения для коллекции независимых атрибутов связей.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=set-independent-link-attributes
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.IReadOnlyCollection<SetIndependentLinkAttributesOutputDto>> SetIndependentLinkAttributesAsync(SetIndependentLinkAttributesInputDto body, CancellationToken cancellationToken)
        {
            // This is the link version of set-independent-attributes and also returns a read-only
            // collection.
            return await HttpPostAsync<System.Collections.Generic.IReadOnlyCollection<SetIndependentLinkAttributesOutputDto>>(UrlHelpers.Concat(BaseUrl, "set-independent-link-attributes"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Очищает у связей объекта служебные свойства с заданными именами.
        /// </summary>
        /// <exception cref="LoodsmanClientException">A server side error occurred.</exception>
        public async Task UpdateLinkValuesForObjectAsync(UpdateLinkValuesInputDto body, CancellationToken cancellationToken)
        {
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "update-link-values-for-object"), body, cancellationToken).ConfigureAwait(false);
        }
    }
}
