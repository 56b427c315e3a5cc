/*
 * Input of AddObjectsGathering: entry ids, a gathering action code, link ids, a link type id and
 * attribute names.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода AddObjectsGathering
    /// </summary>
    public class AddObjectsGatheringRequestDto
    {
        #region Properties

        [JsonPropertyName("entriesIds")]
        public List<int> EntriesIds { get; set; }

        [JsonPropertyName("gatheringAction")]
        public int GatheringAction { get; set; }

        /// <summary>
        /// The JSON name is linkIds, although the property is LinksIds.
        /// </summary>
        [JsonPropertyName("linkIds")]
        public List<int> LinksIds { get; set; }

        [JsonPropertyName("linkTypeId")]
        public int LinkTypeId { get; set; }

        [JsonPropertyName("attributesNames")]
        public List<string> AttributesNames { get; set; }
        #endregion 

        #region Constructors

        public AddObjectsGatheringRequestDto()
        {
            // Only LinksIds is initialized; EntriesIds and AttributesNames stay null when the
            // payload omits them.
            LinksIds = new List<int>();
        }
        #endregion
    }
}
