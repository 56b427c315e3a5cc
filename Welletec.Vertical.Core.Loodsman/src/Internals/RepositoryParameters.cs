/*
 * Connection settings read from JSON: a host, database and authentication string, plus the data
 * context, with JSON names given by the attributes.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.Loodsman.Internals
{
    internal record RepositoryParameters
    {
        [JsonPropertyName("host")]
        public string Host { get; set; } = string.Empty;

        [JsonPropertyName("database")]
        public string Database { get; set; } = string.Empty;

        [JsonPropertyName("auth")]
        public string Authentication { get; set; } = string.Empty;

        /// <summary>
        /// The default is a fresh context, so this property is not null when the JSON leaves it
        /// out.
        /// </summary>
        [JsonPropertyName("context")]
        public TechDataContextDto Context { get; set; } = new TechDataContextDto();
    }
}
