/*
 * Input of ChangeObjectInTechnologyVariant: an object id and a link id, bound to objectId and
 * linkId; both default to 0 when omitted.
 */
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода ChangeObjectInTechnologyVariant
    /// </summary>
    public class ChangeObjectInTechnologyVariantRequestDto
    {
        #region Properties

        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }

        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }
        #endregion 

        #region Constructors

        public ChangeObjectInTechnologyVariantRequestDto()
        {
        }
        #endregion
    }
}
