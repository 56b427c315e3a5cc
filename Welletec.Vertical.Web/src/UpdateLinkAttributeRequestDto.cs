/*
 * Input of UpdateLinkAttribute: a name and a value, both strings, bound to name and value.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода UpdateLinkAttribute
    /// </summary>
    public class UpdateLinkAttributeRequestDto
    {
        #region Properties

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("value")]
        public string Value { get; set; }
        #endregion 

        #region Constructors

        public UpdateLinkAttributeRequestDto()
        {
            // Both default to empty strings, so omitted fields are not null.
            Name= string.Empty;
            Value= string.Empty;
        }
        #endregion
    }
}
