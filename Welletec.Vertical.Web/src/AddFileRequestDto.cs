/*
 * Input of AddFile: creation and modification timestamps with offsets, the uploaded content as an
 * ASP.NET Core IFormFile, and the file name.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода AddFile
    /// </summary>
    public class AddFileRequestDto
    {
        #region Properties

        [JsonPropertyName("dateTimeCreated")]
        public DateTimeOffset DateTimeCreated { get; set; }

        [JsonPropertyName("dateTimeModified")]
        public DateTimeOffset DateTimeModified { get; set; }

        [JsonPropertyName("datа")]
        public IFormFile Data { get; set; }

        [JsonPropertyName("fileName")]
        public string FileName { get; set; }
        #endregion 

        #region Constructors

        public AddFileRequestDto()
        {
            // Only the name gets a default; Data stays null and both timestamps stay at the
            // DateTimeOffset default until bound.
            FileName = string.Empty;
        }
        #endregion
    }
}
