/*
 * Result of AddChildPolynomBindedObject: a link and a list of error messages, serialized under the
 * JSON names on the attributes.
 */
using Welletec.Vertical.Core;
using System.Collections.Generic;
using System.Text.Json.Serialization;


namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO с результатами метода AddChildPolynomBindedObject
    /// </summary>
    public class AddChildPolynomBindedObjectResponseDto
    {
        #region Properties

        [JsonPropertyName("link")]
        public TechObjectsLinkDto Link { get; set; }

        [JsonPropertyName("errorsMessages")]
        public List<string> ErrorsMessages { get; set; }
        #endregion 

        #region Constructors

        public AddChildPolynomBindedObjectResponseDto()
        {
            // ErrorsMessages starts as an empty list that callers can add to; Link stays null
            // until set.
            ErrorsMessages = new List<string>();
        }
        #endregion
    }
}
