/*
 * Names one object id and one link id for CopyObject; as a record, it compares by both values, and
 * CopyObjectsRequestDto holds a list of these.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода CopyObject
    /// </summary>
    public record CopyObjectRequestDto
    {
        #region Properties

        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }

        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }
        #endregion

        #region Constructors

        public CopyObjectRequestDto()
        {
        }
        #endregion
    }
}
