/*
 * Downloads one file of a document version from the Pdm segment. The query string is assembled by
 * hand: each value goes through ConvertToString with the invariant culture, then through
 * Uri.EscapeDataString. The bytes come back with the content type and download name taken from the
 * reply headers.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Client for the "Pdm" routes.
    /// </summary>
    public class LoodsmanPdmClient : LoodsmanClientBase
    {
        public LoodsmanPdmClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "Pdm"), httpClient)
        {
        }

        /// <summary>
        /// Скачивает файл версии документа, заданной типом, именем и номером версии. path - каталог
        /// файла внутри документа, null отправляется пустым.
        /// </summary>
        public async Task<FileContentResult> DownloadFilesAsync(string typeName, string productName, string versionNumber, string fileName, string? path, CancellationToken cancellationToken)
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "download-files?"));
            // Parameters are joined with "&" in a fixed order, and the last one has none. A
            // parameter added after path needs an "&" appended to the path line.
            urlBuilder_.Append(Uri.EscapeDataString("typeName") + "=").Append(Uri.EscapeDataString(ConvertToString(typeName, CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("productName") + "=").Append(Uri.EscapeDataString(ConvertToString(productName, CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("versionNumber") + "=").Append(Uri.EscapeDataString(ConvertToString(versionNumber, CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("fileName") + "=").Append(Uri.EscapeDataString(ConvertToString(fileName, CultureInfo.InvariantCulture))).Append("&");
            // A null path becomes an empty value, so the query ends in "path=", for example
            // "...&fileName=a.txt&path=".
            urlBuilder_.Append(Uri.EscapeDataString("path") + "=").Append(Uri.EscapeDataString(ConvertToString(path, CultureInfo.InvariantCulture)));
            return await HttpGetFileAsync(urlBuilder_.ToString(), cancellationToken);
        }
    }
}
