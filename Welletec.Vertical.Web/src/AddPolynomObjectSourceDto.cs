/*
 * Describes one external object source by a location and a name;
 * AddChildPolynomBindedObjectRequestDto carries a list of these.
 */
using Welletec.Vertical.Core;
using System.Text.Json.Serialization;
using Welletec.Vertical.Web;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода AddPolynomObjectSource
    /// </summary>
    public class AddPolynomObjectSourceDto
    {
        #region Properties

        [JsonPropertyName("location")]
        public string Location { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }
        #endregion 

        #region Constructors

        public AddPolynomObjectSourceDto()
        {
            // Both strings default to empty, so an omitted field reads as an empty string rather
            // than null.
            Location = string.Empty;
            Name = string.Empty;
        }
        #endregion
    }
}
