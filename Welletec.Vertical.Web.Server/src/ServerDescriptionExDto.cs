/*
 * Adds the common server address, empty by default, to the shared server description DTO.
 */
using System.Text.Json.Serialization;
using Welletec.Common.Web.DataModels;

namespace Welletec.Vertical.Web.Server;

public record ServerDescriptionExDto : ServerDescriptionDto
{
	[JsonPropertyName("commonServerAddress")]
	public string CommonServerAddress { get; set; } = string.Empty;
}
