/*
 * Batch input of CopyObjects: a list of object and link pairs plus a single filter string for the
 * whole request.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для создания входных параметров метода CopyObjects
    /// </summary>
    public record CopyObjectsRequestDto
    {
        #region Properties

        [JsonPropertyName("objects")]
        public List<CopyObjectRequestDto> Objects { get; set; }

        [JsonPropertyName("filter")]
        public string Filter { get; set; }
        #endregion 

        #region Constructors

        public CopyObjectsRequestDto()
        {
            // Both start empty; record equality compares Objects by list reference.
            Objects = [];
            Filter = string.Empty;
        }
        #endregion
    }
}
