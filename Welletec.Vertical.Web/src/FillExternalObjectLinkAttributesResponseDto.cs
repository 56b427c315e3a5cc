/*
 * Result of FillExternalObjectLinkAttributes, shaped like the object variant but holding a link
 * attribute: a filled flag, the attribute and an error message.
 */
using Welletec.Vertical.Core;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
/// <summary>
    /// DTO с результатами метода FillExternalObjectLinkAttributes
    /// </summary>
    public class FillExternalObjectLinkAttributesResponseDto
    {
        #region Properties
        [JsonPropertyName("wasFilled")]
        public bool WasFilled { get; set; }

        /// <summary>
        /// Атрибут связки с заполненными полями
        /// </summary>
        [JsonPropertyName("attribute")]
        public TechObjectsLinkAttributeDto Attribute { get; set; }

        [JsonPropertyName("errorMessage")]
        public string ErrorMessage { get; set; }
        #endregion 

        #region Constructors

        public FillExternalObjectLinkAttributesResponseDto()
        {
            // Defaults mirror the object variant: a new TechObjectsLinkAttributeDto, an empty
            // error message, and WasFilled left false.
            Attribute = new TechObjectsLinkAttributeDto();
            ErrorMessage= string.Empty;
        }
        #endregion
    }
}
