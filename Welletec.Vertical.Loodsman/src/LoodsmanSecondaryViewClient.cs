/*
 * Lists, uploads and fetches secondary views of an object through the SecondaryView segment.
 * Lookups are GETs with hand-built query strings, and the upload is a multipart form. File reads
 * return bytes with the content type and name taken from the reply headers, and errors throw from
 * the base client.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Client for the "SecondaryView" routes: the secondary views (revisions) stored for an object.
    /// </summary>
    public class LoodsmanSecondaryViewClient : LoodsmanClientBase
    {
        public LoodsmanSecondaryViewClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "SecondaryView"), httpClient)
        {
        }

        /// <summary>
        /// Список вторичных представлений объекта.
        /// </summary>
        public async Task<IEnumerable<SecondaryViewDto>> GetRevisionsAsync(int objectId, CancellationToken cancellationToken)
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "revisions?"));
            // ConvertToString formats the id with the invariant culture, so 42 becomes "42" with
            // no group separators.
            urlBuilder_.Append(Uri.EscapeDataString("objectId") + "=").Append(Uri.EscapeDataString(ConvertToString(objectId, CultureInfo.InvariantCulture)));
            return await HttpGetAsync<ICollection<SecondaryViewDto>>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>
        /// Сохраняет новое вторичное представление объекта одной multipart-формой и возвращает его идентификатор.
        /// </summary>
        public async Task<int> SaveSecondaryViewAsync(int objectId, string fileName, byte[] content, CancellationToken cancellationToken)
        {
            // The form has two parts: objectId as text, and the bytes under "file" with fileName
            // as the part's file name. The base sends it as the request content, and disposing the
            // request also disposes the form.
            var form_ = new MultipartFormDataContent
            {
                { new StringContent(ConvertToString(objectId, CultureInfo.InvariantCulture)), "objectId" },
                { new ByteArrayContent(content), "file", fileName }
            };
            // The reply is read as a JSON integer, and a blank reply gives 0.
            return await HttpPostFormAsync<int>(UrlHelpers.Concat(BaseUrl, "save-secondary-view"), form_, cancellationToken);
        }

        /// <summary>
        /// Содержимое вторичного представления. With download set the reply names the file.
        /// </summary>
        public async Task<FileContentResult> FileAsync(int id, bool download, CancellationToken cancellationToken)
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "file?"));
            urlBuilder_.Append(Uri.EscapeDataString("id") + "=").Append(Uri.EscapeDataString(ConvertToString(id, CultureInfo.InvariantCulture))).Append("&");
            // ConvertToString turns the bool into "True" or "False", so the query ends in
            // "download=True" or "download=False".
            urlBuilder_.Append(Uri.EscapeDataString("download") + "=").Append(Uri.EscapeDataString(ConvertToString(download, CultureInfo.InvariantCulture)));
            return await HttpGetFileAsync(urlBuilder_.ToString(), cancellationToken);
        }
    }
}
