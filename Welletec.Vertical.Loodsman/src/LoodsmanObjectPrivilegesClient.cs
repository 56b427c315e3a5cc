using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Client for the "ObjectPrivileges" routes: rights of users, posts and units on versions.
    /// </summary>
    public class LoodsmanObjectPrivilegesClient : LoodsmanClientBase
    {
        public LoodsmanObjectPrivilegesClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "ObjectPrivileges"), httpClient)
        {
        }

        /// <summary>
        /// Права на версии; ids - идентификаторы версий через запятую.
        /// </summary>
        public async Task<ICollection<GetInfoAboutVersionsPrivileges2OutputDto>> GetInfoAboutVersionsPrivileges2(string ids, CancellationToken cancellationToken)
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-info-about-versions-privileges-2?"));
            urlBuilder_.Append(Uri.EscapeDataString("ids") + "=").Append(Uri.EscapeDataString(ConvertToString(ids, CultureInfo.InvariantCulture)));
            return await HttpGetAsync<ICollection<GetInfoAboutVersionsPrivileges2OutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>
        /// Назначает права субъектов на версии.
        /// </summary>
        public async Task GrantRightsForObjects2(GrantRightsForObjects2InputDto body, CancellationToken cancellationToken)
        {
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "grant-rights-for-objects-2"), body, cancellationToken);
        }
    }
}
