/*
 * Uploads, name-checks and deletes files of a document through the routes under the File segment
 * of the base URL given to the constructor. Both upload overloads build the same multipart form
 * and hand it to the base class's form-post helper. They differ only in where the file bytes come
 * from: an uploaded form file or a byte array. The name check and the delete pass a request body
 * to the base class's POST and DELETE helpers, and the check returns the deserialized list.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
    /// <summary>
    /// Every route of this client is formed by joining the stored BaseUrl with a route name such as
    /// add or delete.
    /// </summary>
    public class LoodsmanFileClient : LoodsmanClientBase
    {
        /// <summary>
        /// The File segment is joined onto the caller's base URL once here, so each method only
        /// appends its own route name.
        /// </summary>
        public LoodsmanFileClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "File"), httpClient) {}
        /// <summary>
        /// Forwards with CancellationToken.None, so an upload started through this overload cannot
        /// be cancelled.
        /// </summary>
        public Task AddAsync(int idDocument, string fileName, string directory, DateTimeOffset createdAt, DateTimeOffset modifiedAt, IFormFile fileData)
        {
            return AddAsync(idDocument, fileName, directory, createdAt, modifiedAt, fileData, CancellationToken.None);
        }
        /// <summary>
        /// Adds the six form parts in the order written, and fileName serves both as a text field
        /// and as the filename of the file part. A null fileName makes StringContent throw
        /// ArgumentNullException before any request is sent, and a null fileData fails when
        /// OpenReadStream is called. A null directory is sent as an empty field.
        /// </summary>
        public async Task AddAsync(int idDocument, string fileName, string directory, DateTimeOffset createdAt, DateTimeOffset modifiedAt, IFormFile fileData, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "add")); 
            // Both dates are formatted with the invariant culture, so the server gets the same
            // format whatever culture the calling thread uses.
            var client_ = new MultipartFormDataContent
                { 
                    {new StringContent(idDocument.ToString()), "idDocument"},
                    {new StringContent(fileName), "fileName"},
                    {new StringContent(directory ?? string.Empty), "directory"},
                    {new StringContent(ConvertToString(createdAt, CultureInfo.InvariantCulture)), "createdAt"},
                    {new StringContent(ConvertToString(modifiedAt, CultureInfo.InvariantCulture)), "modifiedAt"},
                    {new StreamContent(fileData.OpenReadStream()), "fileData", fileName},
                };
            
            // Nothing from the response is returned to the caller; the method completes once the
            // base helper finishes.
            await HttpPostFormAsync(url_.ToString(), client_, cancellationToken); 
        }

        /// <summary>
        /// Builds the same form as the IFormFile overload, but the file part reads from a
        /// MemoryStream over the given array. A null array makes the MemoryStream constructor throw
        /// ArgumentNullException.
        /// </summary>
        public async Task AddAsync(int idDocument, string fileName, string directory, DateTimeOffset createdAt, DateTimeOffset modifiedAt, byte[] fileData, CancellationToken cancellationToken) 
        {
            var url_ = new StringBuilder();
            url_.Append(UrlHelpers.Concat(BaseUrl, "add")); 
            var client_ = new MultipartFormDataContent
                          { 
                              { new StringContent(idDocument.ToString()), "idDocument" },
                              { new StringContent(fileName), "fileName" },
                              { new StringContent(directory ?? string.Empty), "directory" },
                              { new StringContent(ConvertToString(createdAt, CultureInfo.InvariantCulture)), "createdAt" },
                              { new StringContent(ConvertToString(modifiedAt, CultureInfo.InvariantCulture)), "modifiedAt" },
                              { new StreamContent(new MemoryStream(fileData)), "fileData", fileName }
                          };

            await HttpPostFormAsync(url_.ToString(), client_, cancellationToken);
        }

        public Task<ICollection<CheckFileNameExOutputDto>> CheckFileNameExAsync(CheckFileNameExInputDto body)
        {
            return CheckFileNameExAsync(body, CancellationToken.None);
        }

        public async Task<ICollection<CheckFileNameExOutputDto>> CheckFileNameExAsync(CheckFileNameExInputDto body, CancellationToken cancellationToken) 
        {
            // The null-forgiving operator only silences the nullable warning; it performs no
            // runtime check, so a null body reaches the helper unchanged.
            return await HttpPostAsync<ICollection<CheckFileNameExOutputDto>>(UrlHelpers.Concat(BaseUrl, "check-file-name-ex"), body!, cancellationToken);
        }

        public Task DeleteAsync(DeleteFileInputDto body)
        {
            return DeleteAsync(body, CancellationToken.None);
        }

        public async Task DeleteAsync(DeleteFileInputDto body, CancellationToken cancellationToken) 
        {
            // The input DTO is handed to the DELETE helper as a body rather than being encoded
            // into the URL.
            await HttpDeleteAsync(UrlHelpers.Concat(BaseUrl, "delete"), body!, cancellationToken);
        }
    }
}
