/*
 * Result of CopyObject: an object id, a link and a list of error messages.
 */
using Welletec.Vertical.Core;
using System.Collections.Generic;
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO с результатами метода CopyObject
    /// </summary>
    public record CopyObjectResponseDto
    {
        #region Properties

        /// <summary>
        /// Serialized as objectid in lower case, unlike objectId in CopyObjectRequestDto.
        /// </summary>
        [JsonPropertyName("objectid")]
        public int ObjectId { get; set; }

        [JsonPropertyName("link")]
        public TechObjectsLinkDto Link { get; set; }

        [JsonPropertyName("errorsMessages")]
        public List<string> ErrorsMessages { get; set; }
        #endregion 

        #region Constructors

        public CopyObjectResponseDto()
        {
            // Record equality compares ErrorsMessages by list reference, so equal messages held in
            // separate lists still differ.
            ErrorsMessages = [];
        }
        #endregion
    }
}
