/*
 * Input of FillExternlalAttributes: one location string and a list of names, bound to location and
 * names.
 */
using System.Collections.Generic;
using Welletec.Vertical.Web;
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода FillExternlalAttributes
    /// </summary>
    public class FillExternalAttributesRequestDto
    {
        #region Properties

        [JsonPropertyName("location")]
        public string Location { get; set; }

        [JsonPropertyName("names")]
        public List<string> Names { get; set; }
        #endregion 

        #region Constructors

        public FillExternalAttributesRequestDto()
        {
            // Both default to empty, so omitted fields read as empty rather than null.
            Names= new List<string>();
            Location= string.Empty;
        }
        #endregion
    }
}
