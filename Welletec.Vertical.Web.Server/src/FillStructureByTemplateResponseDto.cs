/*
 * Response body for filling a structure from a template: object links plus text descriptions, both
 * empty lists by default.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web.Server;

public class FillStructureByTemplateResponseDto
{
	[JsonPropertyName("links")]
	public List<TechObjectsLinkDto> Links { get; set; } = new();

	[JsonPropertyName("descriptions")]
	public List<string> Descriptions { get; set; } = new();
}
