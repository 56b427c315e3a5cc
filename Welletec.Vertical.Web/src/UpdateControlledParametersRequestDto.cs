/*
 * Input of UpdateControlledParameters: a link id and a filter string, bound to linkId and filter.
 */
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода UpdateControlledParameters
    /// </summary>
    public class UpdateControlledParametersRequestDto
    {
        #region Properties

        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("filter")]
        public string Filter { get; set; }
        #endregion 

        #region Constructors

        public UpdateControlledParametersRequestDto()
        {
            // Filter defaults to empty, so an omitted filter is an empty string rather than null;
            // LinkId stays 0 when omitted.
            Filter = string.Empty;
        }
        #endregion
    }
}
