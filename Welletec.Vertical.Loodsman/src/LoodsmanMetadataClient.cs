/*
 * Queries metadata of the connected database through the routes under the Metadata segment. Each
 * method builds a URL from BaseUrl, a route name and any escaped query pairs, then returns what
 * the base GET helper deserializes. Two methods take a mode that does two jobs: it goes into the
 * query and it picks which DTO type the response is read as. For those calls the typed results are
 * boxed into a list of object, and a mode with no matching DTO is rejected before any request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using System.Globalization;

namespace Welletec.Vertical.Loodsman 
{
    public class LoodsmanMetadataClient : LoodsmanClientBase
    {
        /// <summary>
        /// All routes below are joined under the Metadata segment of the caller's base URL.
        /// </summary>
        public LoodsmanMetadataClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "Metadata"), httpClient) {}
        public Task<ICollection<GetLinkListOutputDto>> GetLinkListAsync()
        {
            return GetLinkListAsync(CancellationToken.None);
        }

        public async Task<ICollection<GetLinkListOutputDto>> GetLinkListAsync(CancellationToken cancellationToken) 
        {
            return await HttpGetAsync<ICollection<GetLinkListOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-link-list"), cancellationToken);
        }

        public Task<ICollection<GetLinkListExOutputDto>> GetLinkListExAsync()
        {
            return GetLinkListExAsync(CancellationToken.None);
        }

        public async Task<ICollection<GetLinkListExOutputDto>> GetLinkListExAsync(CancellationToken cancellationToken) 
        {
            return await HttpGetAsync<ICollection<GetLinkListExOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-link-list-ex"), cancellationToken);
        }

        public async Task<ICollection<object?>> GetInfoAboutCurrentBaseAsync(int mode)
        {
            return await GetInfoAboutCurrentBaseAsync(mode, CancellationToken.None);
        }
        /// <summary>
        /// Only modes 1, 2, 21 and 51 are handled. For example, mode 21 puts 21 in the mode query
        /// parameter and reads the body as GetInfoAboutCurrentBaseInfoMode21OutputDto items.
        /// Callers must cast each element back to the DTO that matches the mode they passed.
        /// </summary>
        public async Task<ICollection<object?>> GetInfoAboutCurrentBaseAsync(int mode, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            // The trailing question mark in the route starts the query string for the mode pair.
            url_.Append(UrlHelpers.Concat(BaseUrl, "get-info-about-current-base?"));
            url_.Append(Uri.EscapeDataString("mode") + "=").Append(Uri.EscapeDataString(ConvertToString(mode, CultureInfo.InvariantCulture)));
            // Results are collected as object so one return type can carry whichever DTO the mode
            // selects.
            List<object?>? res_ = new List<object?>();
            switch (mode)
            {
                case 1:
                    // OfType<object> boxes each item to object and drops null elements, so the
                    // returned count can be smaller than the list the server sent.
                    res_.AddRange((await HttpGetAsync<ICollection<GetInfoAboutCurrentBaseInfoMode1OutputDto>>(url_.ToString(), cancellationToken)).OfType<object>());
                    break;
                case 2:
                    res_.AddRange((await HttpGetAsync<ICollection<GetInfoAboutCurrentBaseInfoMode2OutputDto>>(url_.ToString(), cancellationToken)).OfType<object>());
                    break;
                case 21:
                    res_.AddRange((await HttpGetAsync<ICollection<GetInfoAboutCurrentBaseInfoMode21OutputDto>>(url_.ToString(), cancellationToken)).OfType<object>());
                    break;
                case 51:
                    res_.AddRange((await HttpGetAsync<ICollection<GetInfoAboutCurrentBaseInfoMode51OutputDto>>(url_.ToString(), cancellationToken)).OfType<object>());
                    break;
                default:
                    // Reached for any other mode; the URL has already been built, but no request
                    // has been sent.
                    throw new InvalidOperationException(Resources.ModeIsNotSupported);
            }
            
            return res_;
        }

        public async Task<ICollection<object?>> GetInfoAboutTypeAsync(string typeName, int mode)
        {
            return await GetInfoAboutTypeAsync(typeName, mode, CancellationToken.None);
        }

        /// <summary>
        /// Supported modes are 3, 9 and 13, each mapped to its own DTO type in the same way as
        /// GetInfoAboutCurrentBaseAsync. A null typeName makes Uri.EscapeDataString throw
        /// ArgumentNullException while the URL is built.
        /// </summary>
        public async Task<ICollection<object?>> GetInfoAboutTypeAsync(string typeName, int mode, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "get-info-about-type?")); 
            // Each pair except the last is followed by an ampersand, giving typeName, mode and
            // setAlphaChannel in that order.
            url_.Append(Uri.EscapeDataString("typeName") + "=").Append(Uri.EscapeDataString(typeName)).Append("&"); 
            url_.Append(Uri.EscapeDataString("mode") + "=").Append(Uri.EscapeDataString(ConvertToString(mode, CultureInfo.InvariantCulture))).Append("&"); 
            // setAlphaChannel is always sent as false, and no parameter lets a caller change it.
            url_.Append(Uri.EscapeDataString("setAlphaChannel") + "=").Append(Uri.EscapeDataString(ConvertToString(false, CultureInfo.InvariantCulture))); 

            List<object?>? res_ = new List<object?>();
            switch (mode)
            {
                case 3:
                    // As in the other mode switch, null items are dropped while boxing to object.
                    res_.AddRange((await HttpGetAsync<ICollection<GetInfoAboutTypeMode3OutputDto>>(url_.ToString(), cancellationToken)).OfType<object>());
                    break;
                case 9:
                    res_.AddRange((await HttpGetAsync<ICollection<GetInfoAboutTypeMode9OutputDto>>(url_.ToString(), cancellationToken)).OfType<object>());
                    break;
                case 13:
                    res_.AddRange((await HttpGetAsync<ICollection<GetInfoAboutTypeMode13OutputDto>>(url_.ToString(), cancellationToken)).OfType<object>());
                    break;
                // Unsupported modes throw after the URL is built and before any request.
                default:
                    throw new InvalidOperationException(Resources.ModeIsNotSupported);
            }
            
            return res_;
        }

        public Task<ICollection<GetUserListOutputDto>> GetUserListOutput()
        {
            return GetUserListOutput(CancellationToken.None);
        }

        public async Task<ICollection<GetUserListOutputDto>> GetUserListOutput(CancellationToken cancellationToken) 
        {
            return await HttpGetAsync<ICollection<GetUserListOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-user-list"), cancellationToken);
        }

        public async Task<ICollection<GetLinkAttrFor2Mode3OutputDto>> GetLinkAttrFor2Mode3OutputAsync(string parentType, string childType, string linkType)
        {
            return await GetLinkAttrFor2Mode3OutputAsync(parentType, childType, linkType, CancellationToken.None);
        }

        /// <summary>
        /// The three type names are escaped separately and joined with ampersands in the order
        /// parent, child, link. A null for any of them makes Uri.EscapeDataString throw
        /// ArgumentNullException before a request is made.
        /// </summary>
        public async Task<ICollection<GetLinkAttrFor2Mode3OutputDto>> GetLinkAttrFor2Mode3OutputAsync(string parentType, string childType, string linkType, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "get-link-attr-for-types-2-mode-3?")); 
            url_.Append(Uri.EscapeDataString("parentType") + "=").Append(Uri.EscapeDataString(parentType)).Append("&"); 
            url_.Append(Uri.EscapeDataString("childType") + "=").Append(Uri.EscapeDataString(childType)).Append("&"); 
            url_.Append(Uri.EscapeDataString("linkType") + "=").Append(Uri.EscapeDataString(linkType)); 

            return await HttpGetAsync<ICollection<GetLinkAttrFor2Mode3OutputDto>>(url_.ToString(), cancellationToken);
        }
    }
}
