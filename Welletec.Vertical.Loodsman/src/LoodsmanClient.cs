/*
 * Builds one entry point for the Loodsman HTTP API. The constructor reads the database name from
 * the given HttpClient's default headers. It then creates one sub-client per API area, each rooted
 * at the same "api"/"v4" path and sharing that HttpClient. The sub-clients are created once and
 * exposed through read-only properties.
 */
using System.Linq;

namespace Welletec.Vertical.Loodsman
{
    public class LoodsmanClient
    {
        public LoodsmanClient(System.Net.Http.HttpClient httpClient)
        {
           
            // Only the first value of the x-loodsman-db-name header is used. If the header is
            // missing, or its first value is null, Database becomes the empty string rather than
            // null.
            Database = httpClient.DefaultRequestHeaders.TryGetValues("x-loodsman-db-name", out var dbNames) ? dbNames.FirstOrDefault() ?? string.Empty : string.Empty;
            // Each sub-client appends its own segment to this path. For example,
            // LoodsmanCheckOutClient joins it with "CheckOut" and then adds an endpoint name such
            // as "check-out?".
            var _baseUrl = UrlHelpers.Concat("api","v4");

            // Every sub-client receives the same HttpClient instance, so its default headers apply
            // to requests from all of them.
            Metadata = new LoodsmanMetadataClient(_baseUrl, httpClient);
            Pdm = new LoodsmanPdmClient(_baseUrl, httpClient);
            Links = new LoodsmanLinksClient(_baseUrl, httpClient);
            ObjectInfo = new LoodsmanObjectInfoClient(_baseUrl, httpClient);
            ObjectSearch = new LoodsmanObjectSearchClient(_baseUrl, httpClient);
            EditObject = new LoodsmanEditObjectClient(_baseUrl, httpClient);
            SecondaryView = new LoodsmanSecondaryViewClient(_baseUrl, httpClient);
            CheckOut = new LoodsmanCheckOutClient(_baseUrl, httpClient);
            MetadataCustom = new LoodsmanMetadataCustomClient(_baseUrl, httpClient);
            ExternalObjects = new LoodsmanExternalObjectsClient(_baseUrl, httpClient);
            PdmCheckout = new LoodsmanPdmCheckoutClient(_baseUrl, httpClient);
            File = new LoodsmanFileClient(_baseUrl, httpClient);
            ConfMetadata = new LoodsmanConfMetadataClient(_baseUrl, httpClient);
            Measure = new LoodsmanMeasureClient(_baseUrl, httpClient);
            Effectivity = new LoodsmanEffectivityClient(_baseUrl, httpClient);
            Auth = new LoodsmanAuthClient(_baseUrl, httpClient);
            OrgStructure = new LoodsmanOrgStructureClient(_baseUrl, httpClient);
            ObjectPrivileges = new LoodsmanObjectPrivilegesClient(_baseUrl, httpClient);
            ObjectConfiguration = new LoodsmanObjectConfigurationClient(_baseUrl, httpClient);
        }

        /// <summary>
        /// The value is captured once in the constructor, so later changes to the header do not
        /// update it.
        /// </summary>
        public string Database { get; }
        public LoodsmanMetadataClient Metadata { get; }
        public LoodsmanPdmClient Pdm { get; }
        public LoodsmanLinksClient Links { get; }
        public LoodsmanObjectInfoClient ObjectInfo { get; }
        public LoodsmanObjectSearchClient ObjectSearch { get; }
        public LoodsmanEditObjectClient EditObject { get; }
        public LoodsmanSecondaryViewClient SecondaryView { get; }
        public LoodsmanCheckOutClient CheckOut { get; }
        public LoodsmanMetadataCustomClient MetadataCustom { get; }
        public LoodsmanExternalObjectsClient ExternalObjects { get; }
        public LoodsmanPdmCheckoutClient PdmCheckout { get; }
        public LoodsmanFileClient File { get; }
        public LoodsmanConfMetadataClient ConfMetadata { get; }
        public LoodsmanMeasureClient Measure { get; }
        public LoodsmanEffectivityClient Effectivity { get; }
        public LoodsmanAuthClient Auth { get; }
        public LoodsmanOrgStructureClient OrgStructure { get; }
        public LoodsmanObjectPrivilegesClient ObjectPrivileges { get; }
        public LoodsmanObjectConfigurationClient ObjectConfiguration { get; }

    }
}
