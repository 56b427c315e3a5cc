/*
 * The constructor copies major, minor and patch from Versions.Current and sets Build to 1, so a
 * new instance starts there until deserialized values overwrite it.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechVersionInfoDto
    {
        public TechVersionInfoDto()
        {
            Major = Versions.Current.Major;
            Minor = Versions.Current.Minor;
            Patch = Versions.Current.Patch;
            Build = 1;
        }

        /// <summary>
        /// This key is the capitalized "Build", unlike the lower-case keys beside it, so under
        /// default case-sensitive matching payloads must use that exact spelling.
        /// </summary>
        [JsonPropertyName("Build")]
        public uint Build { get; set; }

        [JsonPropertyName("major")]
        public uint Major { get; set; }

        [JsonPropertyName("minor")]
        public uint Minor { get; set; }

        [JsonPropertyName("patch")]
        public uint Patch { get; set; }
    }
}
