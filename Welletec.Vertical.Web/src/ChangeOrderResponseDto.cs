/*
 * Result of ChangeOrder: a link id and its order value; as a record, two instances compare equal
 * when both numbers match.
 */
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO с результатами метода ChangeOrder
    /// </summary>
    public record ChangeOrderResponseDto
    {
        #region Properties

        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("order")]
        public int Order { get; set; }
        #endregion 

        #region Constructors

        public ChangeOrderResponseDto()
        {
        }
        #endregion
    }
}
