/*
 * Result of FillExternlalObjectAttributes: a filled flag, the object attribute and an error
 * message.
 */
using Welletec.Vertical.Core;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
/// <summary>
    /// DTO с результатами метода FillExternlalObjectAttributes
    /// </summary>
    public class FillExternalObjectAttributesResponseDto
    {
        #region Properties

        /// <summary>
        /// False by default, so a response built without setting it reports that nothing was
        /// filled.
        /// </summary>
        [JsonPropertyName("wasFilled")]
        public bool WasFilled { get; set; }

        /// <summary>
        /// Атрибут объекта с заполненными полями
        /// </summary>
        [JsonPropertyName("attribute")]
        public TechObjectAttributeDto Attribute { get; set; }

        [JsonPropertyName("errorMessage")]
        public string ErrorMessage { get; set; }
        #endregion 

        #region Constructors

        public FillExternalObjectAttributesResponseDto()
        {
            // Attribute starts as a fresh instance rather than null, and ErrorMessage starts as an
            // empty string.
            Attribute = new TechObjectAttributeDto();
            ErrorMessage= string.Empty;
        }
        #endregion
    }
}
