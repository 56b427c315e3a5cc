/*
 * Input of ChangeLinkProperty: a minimum and a maximum quantity, bound to minQuantity and
 * maxQuantity.
 */
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода ChangeLinkProperty
    /// </summary>
    public class ChangeLinkPropertyRequestDto
    {
        #region Properties

        [JsonPropertyName("minQuantity")]
        public int MinQuantity { get; set; }

        [JsonPropertyName("maxQuantity")]
        public int MaxQuantity { get; set; }
        #endregion 

        #region Constructors

        /// <summary>
        /// Both quantities default to 0 when the JSON omits them.
        /// </summary>
        public ChangeLinkPropertyRequestDto()
        {
        }
        #endregion
    }
}
