/*
 * Result of ChangeObjectInTechnologyVariant, mirroring the request with an object id and a link id
 * under the same JSON names, objectId and linkId.
 */
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO с результатами метода ChangeObjectInTechnologyVariant
    /// </summary>
    public class ChangeObjectInTechnologyVariantResponseDto
    {
        #region Properties

        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }

        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }
        #endregion 

        #region Constructors

        public ChangeObjectInTechnologyVariantResponseDto()
        {
        }
        #endregion
    }
}
