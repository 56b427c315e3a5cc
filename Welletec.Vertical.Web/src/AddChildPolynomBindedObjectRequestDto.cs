/*
 * Input of AddChildPolynomBindedObject: a link type id, type ids, a filter and external object
 * sources, each bound to the JSON name on its attribute.
 */
using System.Collections.Generic;
using Welletec.Vertical.Web;
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода AddChildPolynomBindedObject
    /// </summary>
    public class AddChildPolynomBindedObjectRequestDto
    {
        #region Properties

        /// <summary>
        /// Defaults to 0 when the JSON omits it.
        /// </summary>
        [JsonPropertyName("linkTypeId")]
        public int LinkTypeId { get; set; }

        [JsonPropertyName("typesIds")]
        public IReadOnlyList<int> TypesIds { get; set; }

        [JsonPropertyName("filter")]
        public string Filter { get; set; }

        [JsonPropertyName("externalObjects")]
        public IReadOnlyList<AddPolynomObjectSourceDto> ExternalObjects { get; set; }
        #endregion
        #region Constructors

        public AddChildPolynomBindedObjectRequestDto()
        {
            // The lists and the filter start empty, so a payload that omits them yields empty
            // values instead of null.
            TypesIds = new List<int>();
            Filter = string.Empty;
            ExternalObjects = new List<AddPolynomObjectSourceDto>();
        }
        #endregion
    }
}
