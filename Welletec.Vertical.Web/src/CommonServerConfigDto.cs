/*
 * Carries a remote and a local address string for GetCommonConfig; as a record, instances compare
 * by these two values.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// DTO для получения входных параметров метода GetCommonConfig
    /// </summary>
    public record CommonServerConfigDto
    {
        #region Properties

        [JsonPropertyName("remoteAddress")]
        public string RemoteAddress { get; set; }

        [JsonPropertyName("localAddress")]
        public string LocalAddress { get; set; }
        #endregion

        #region Constructors

        public CommonServerConfigDto()
        {
            // Both addresses default to empty strings unless a payload explicitly sets null.
            LocalAddress = string.Empty;
            RemoteAddress = string.Empty;
        }
        #endregion
    }
}
