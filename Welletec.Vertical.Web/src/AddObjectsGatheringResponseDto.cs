/*
 * Result of AddObjectsGathering: a list of link ids, serialized as linkIds.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO с результатами метода AddObjectsGathering
    /// </summary>
    public class AddObjectsGatheringResponseDto
    {
        #region Properties

        [JsonPropertyName("linkIds")]
        public List<int> LinkIds { get; set; }

        #endregion 

        #region Constructors

        public AddObjectsGatheringResponseDto()
        {
            // Starts empty, so a response with no links serializes as an empty array rather than
            // null.
            LinkIds= new List<int>();
        }
        #endregion
    }
}
