/*
 * Extends TechnologyDto with the id and date of an object checkout for
 * CollectiveDevelopTechnology; the date is nullable, so it serializes as null when unset.
 */
using System;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
/// <summary>
    /// DTO содержащий данные о технологии для метода CollectiveDevelopTechnology
    /// </summary>
    public class CollectiveDevelopTechnologyDto: TechnologyDto
    {
        #region Properties

        [JsonPropertyName("objectCheckoutId")]
        public int ObjectCheckoutId { get; set; }

        [JsonPropertyName("objectCheckoutDate")]
        public DateTime? ObjectCheckoutDate { get; set; }
        #endregion 

        #region Constructors

        public CollectiveDevelopTechnologyDto()
        {
        }
        #endregion
    }
}
