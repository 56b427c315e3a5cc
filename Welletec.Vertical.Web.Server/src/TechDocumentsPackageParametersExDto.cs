/*
 * Adds a template link list, empty by default and serialized as "templates", to the package
 * parameters.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web.Server
{
	public class TechDocumentsPackageParametersExDto : TechDocumentsPackageParametersDto
	{
		[JsonPropertyName("templates")]
		public List<TechReportTemplateLinkExDto> Templates { get; set; } = new();
	}
}
