/*
 * Reads object types, attributes, links, states and type-to-type link attributes through the
 * routes under the MetaDataCustom segment. These routes address single items by path segments
 * instead of query strings. Each operation has a token-free overload that passes
 * CancellationToken.None to the overload that does the work. List routes are requested as they
 * are. Single-item routes append the escaped, invariant-culture id after a slash, sometimes
 * followed by a further sub-route, and every response is deserialized by the base class's GET
 * helper into the DTO type named in the signature.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using System.Text.Json;
using System.Globalization;

namespace Welletec.Vertical.Loodsman 
{
    public class LoodsmanMetadataCustomClient : LoodsmanClientBase
    {
        /// <summary>
        /// All routes below are joined under the MetaDataCustom segment of the caller's base URL.
        /// </summary>
        public LoodsmanMetadataCustomClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "MetaDataCustom"), httpClient) {}

        /// <summary>
        /// Возвращает список типов объектов.
        /// </summary>
        public Task<ICollection<GetTypeListOutputDto>> GetTypesAsync()
        {
            // Passes CancellationToken.None, so this call cannot be cancelled; the other
            // token-free overloads in this class behave the same way.
            return GetTypesAsync(CancellationToken.None);
        }

        public async Task<ICollection<GetTypeListOutputDto>> GetTypesAsync(CancellationToken cancellationToken) 
        {
            // Requests the types route with no parameters and returns the whole list.
            return await HttpGetAsync<ICollection<GetTypeListOutputDto>>(UrlHelpers.Concat(BaseUrl, "types"), cancellationToken);
        }

        /// <summary>
        /// Возвращает список типов объектов.
        /// </summary>
        public Task<ICollection<GetTypeListWithParentsDto>> GetExtendedTypesAsync()
        {
            return GetExtendedTypesAsync(CancellationToken.None);
        }

        public async Task<ICollection<GetTypeListWithParentsDto>> GetExtendedTypesAsync(CancellationToken cancellationToken) 
        {
            // Same shape as GetTypesAsync, but it reads the extended-types route and its items are
            // GetTypeListWithParentsDto rather than GetTypeListOutputDto.
            return await HttpGetAsync<ICollection<GetTypeListWithParentsDto>>(UrlHelpers.Concat(BaseUrl, "extended-types"), cancellationToken);
        }

        /// <summary>
        /// Возвращает тип объектов по его идентификатору.
        /// </summary>
        /// <param name="typeId">Идентификатор типа объекта.</param>
        public Task<GetTypeListOutputDto> GetTypeByIdAsync(int typeId)
        {
            return GetTypeByIdAsync(typeId, CancellationToken.None);
        }

        /// <summary>
        /// Builds a types/{id} path; for example, typeId 12 rendered as digits gives a path ending
        /// in types/12. The response is read as a single object rather than a collection.
        /// </summary>
        public async Task<GetTypeListOutputDto> GetTypeByIdAsync(int typeId, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            // The trailing slash on the route lets the id follow directly as its own path segment.
            url_.Append(UrlHelpers.Concat(BaseUrl, "types/")); 
            // The formatted id is escaped like every path value in this class; digits and a
            // leading minus sign pass through unchanged.
            url_.Append(Uri.EscapeDataString(ConvertToString(typeId, CultureInfo.InvariantCulture))); 
            return await HttpGetAsync<GetTypeListOutputDto>(url_.ToString(), cancellationToken);
        }

        /// <summary>
        /// Возвращает список атрибутов типа объектов по его идентификатору.
        /// </summary>
        /// <param name="typeId">Идентификатор типа объекта.</param>
        public Task<ICollection<GetInfoAboutTypeMode12OutputDto>> GetTypeAttributesByTypeIdAsync(int typeId)
        {
            return GetTypeAttributesByTypeIdAsync(typeId, CancellationToken.None);
        }

        /// <summary>
        /// Uses the same types/{id} prefix as GetTypeByIdAsync and then adds the attributes
        /// sub-route, so typeId 12 gives types/12/attributes. The items are read as
        /// GetInfoAboutTypeMode12OutputDto.
        /// </summary>
        public async Task<ICollection<GetInfoAboutTypeMode12OutputDto>> GetTypeAttributesByTypeIdAsync(int typeId, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "types/")); 
            url_.Append(Uri.EscapeDataString(ConvertToString(typeId, CultureInfo.InvariantCulture))); 
            // The sub-route is a literal with its own leading slash, so it must be appended after
            // the id.
            url_.Append("/attributes"); 
            return await HttpGetAsync<ICollection<GetInfoAboutTypeMode12OutputDto>>(url_.ToString(), cancellationToken);
        }

        /// <summary>
        /// Возвращает список связей типа объектов по его идентификатору.
        /// </summary>
        /// <param name="typeId">Идентификатор типа объекта.</param>
        public Task<ICollection<GetInfoAboutTypeMode11OutputDto>> GetTypeLinksByTypeIdAsync(int typeId)
        {
            return GetTypeLinksByTypeIdAsync(typeId, CancellationToken.None);
        }

        /// <summary>
        /// Same path pattern with a links sub-route, for example types/12/links, read as
        /// GetInfoAboutTypeMode11OutputDto items.
        /// </summary>
        public async Task<ICollection<GetInfoAboutTypeMode11OutputDto>> GetTypeLinksByTypeIdAsync(int typeId, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "types/")); 
            url_.Append(Uri.EscapeDataString(ConvertToString(typeId, CultureInfo.InvariantCulture))); 
            url_.Append("/links"); 
            return await HttpGetAsync<ICollection<GetInfoAboutTypeMode11OutputDto>>(url_.ToString(), cancellationToken);
        }

        /// <summary>
        /// Возвращает список атрибутов объектов.
        /// </summary>
        public Task<ICollection<GetAttributeList2OutputDto>> GetAttributesAsync()
        {
            return GetAttributesAsync(CancellationToken.None);
        }

        public async Task<ICollection<GetAttributeList2OutputDto>> GetAttributesAsync(CancellationToken cancellationToken) 
        {
            // Returns all attributes; a single one is fetched by GetAttributeByIdAsync, which
            // reads the same DTO type.
            return await HttpGetAsync<ICollection<GetAttributeList2OutputDto>>(UrlHelpers.Concat(BaseUrl, "attributes"), cancellationToken);
        }

        /// <summary>
        /// Возвращает атрибут объекта по его идентификатору.
        /// </summary>
        /// <param name="attributeId">Идентификатор атрибута.</param>
        public Task<GetAttributeList2OutputDto> GetAttributeByIdAsync(int attributeId)
        {
            return GetAttributeByIdAsync(attributeId, CancellationToken.None);
        }

        /// <summary>
        /// Appends the escaped id after attributes/, so attributeId 4 gives attributes/4, and reads
        /// one object rather than a collection.
        /// </summary>
        public async Task<GetAttributeList2OutputDto> GetAttributeByIdAsync(int attributeId, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "attributes/")); 
            url_.Append(Uri.EscapeDataString(ConvertToString(attributeId, CultureInfo.InvariantCulture))); 
            return await HttpGetAsync<GetAttributeList2OutputDto>(url_.ToString(), cancellationToken);
        }

        /// <summary>
        /// Возвращает список связей объектов.
        /// </summary>
        public Task<ICollection<GetLinkListOutputDto>> GetLinksAsync()
        {
            return GetLinksAsync(CancellationToken.None);
        }

        public async Task<ICollection<GetLinkListOutputDto>> GetLinksAsync(CancellationToken cancellationToken) 
        {
            // Reads the same GetLinkListOutputDto item type as the Metadata client's get-link-list
            // call, but from the links route of this segment.
            return await HttpGetAsync<ICollection<GetLinkListOutputDto>>(UrlHelpers.Concat(BaseUrl, "links"), cancellationToken);
        }

        /// <summary>
        /// Возвращает связь объектов по ее идентификатору.
        /// </summary>
        /// <param name="linkId">Идентификатор связи объектов.</param>
        public Task<GetLinkListOutputDto> GetLinkByIdAsync(int linkId)
        {
            return GetLinkByIdAsync(linkId, CancellationToken.None);
        }

        /// <summary>
        /// Builds links/{id} the same way as the other by-id lookups and reads one
        /// GetLinkListOutputDto.
        /// </summary>
        public async Task<GetLinkListOutputDto> GetLinkByIdAsync(int linkId, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "links/")); 
            url_.Append(Uri.EscapeDataString(ConvertToString(linkId, CultureInfo.InvariantCulture))); 
            return await HttpGetAsync<GetLinkListOutputDto>(url_.ToString(), cancellationToken);
        }

        /// <summary>
        /// Возвращает список состояний объектов.
        /// </summary>
        public Task<ICollection<GetStateListOutputDto>> GetStatesAsync()
        {
            return GetStatesAsync(CancellationToken.None);
        }

        public async Task<ICollection<GetStateListOutputDto>> GetStatesAsync(CancellationToken cancellationToken) 
        {
            // Requests the states route and returns every state the server lists.
            return await HttpGetAsync<ICollection<GetStateListOutputDto>>(UrlHelpers.Concat(BaseUrl, "states"), cancellationToken);
        }

        /// <summary>
        /// Возвращает состояние объекта по его идентификатору.
        /// </summary>
        /// <param name="stateId">Идентификатор состояния объекта.</param>
        public Task<GetStateListOutputDto> GetStateByIdAsync(int stateId)
        {
            return GetStateByIdAsync(stateId, CancellationToken.None);
        }

        /// <summary>
        /// Builds states/{id}, so stateId 3 gives states/3, and reads one GetStateListOutputDto.
        /// </summary>
        public async Task<GetStateListOutputDto> GetStateByIdAsync(int stateId, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "states/")); 
            url_.Append(Uri.EscapeDataString(ConvertToString(stateId, CultureInfo.InvariantCulture))); 
            return await HttpGetAsync<GetStateListOutputDto>(url_.ToString(), cancellationToken);
        }

        /// <summary>
        /// Возвращает список связей типов объектов.
        /// </summary>
        public Task<ICollection<GetTypesLinksOutputDto>> GetTypesLinksAsync()
        {
            return GetTypesLinksAsync(CancellationToken.None);
        }

        public async Task<ICollection<GetTypesLinksOutputDto>> GetTypesLinksAsync(CancellationToken cancellationToken) 
        {
            // Reads the whole types-links list; the attributes of one parent, child and link type
            // combination come from GetTypesLinkAttributesByIdsAsync.
            return await HttpGetAsync<ICollection<GetTypesLinksOutputDto>>(UrlHelpers.Concat(BaseUrl, "types-links"), cancellationToken);
        }

        /// <summary>
        /// Возвращает список атрибутов связи типов объектов по идентификаторам родительского типа, дочернего типа и типа свзяи.
        /// </summary>
        public Task<ICollection<GetLinkAttrForTypes2OutputDto>> GetTypesLinkAttributesByIdsAsync(int parentType, int childType, int linkType)
        {
            return GetTypesLinkAttributesByIdsAsync(parentType, childType, linkType, CancellationToken.None);
        }

        /// <summary>
        /// Packs the three ids into one path segment separated by colons and then adds the
        /// attributes sub-route. For example, parentType 5, childType 7 and linkType 2 give
        /// types-links-by-id/5:7:2/attributes. The append order below fixes the order parent,
        /// child, link, so swapping arguments addresses a different combination.
        /// </summary>
        public async Task<ICollection<GetLinkAttrForTypes2OutputDto>> GetTypesLinkAttributesByIdsAsync(int parentType, int childType, int linkType, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            // The route ends in a slash so that the first id starts the next path segment.
            url_.Append(UrlHelpers.Concat(BaseUrl, "types-links-by-id/"));
            url_.Append(Uri.EscapeDataString(ConvertToString(parentType, CultureInfo.InvariantCulture)));
            // The colon separators are appended unescaped, while each id is escaped on its own.
            url_.Append(":");
            url_.Append(Uri.EscapeDataString(ConvertToString(childType, CultureInfo.InvariantCulture)));
            url_.Append(":");
            url_.Append(Uri.EscapeDataString(ConvertToString(linkType, CultureInfo.InvariantCulture)));
            url_.Append("/attributes");
            
            // Returns the list of GetLinkAttrForTypes2OutputDto items for that one combination of
            // parent, child and link type.
            return await HttpGetAsync<ICollection<GetLinkAttrForTypes2OutputDto>>(url_.ToString(), cancellationToken);
        }
    }
}
