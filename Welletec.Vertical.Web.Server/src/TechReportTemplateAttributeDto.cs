/*
 * Describes one report template attribute as JSON: value type, internal and display names, and
 * default, minimum and maximum values carried as strings. AllowableValues is serialized under the
 * name "valueList", and every string field defaults to empty.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server
{
	public class TechReportTemplateAttributeDto
	{
		[JsonPropertyName("valueType")]
		public Welletec.Reports.TechReportBuilderAttributeValueType ValueType { get; set; }

		[JsonPropertyName("name")]
		public string Name { get; set; } = string.Empty;

		[JsonPropertyName("displayName")]
		public string DisplayName { get; set; } = string.Empty;

		[JsonPropertyName("defaultValue")]
		public string DefaultValue { get; set; } = string.Empty;

		[JsonPropertyName("minValue")]
		public string MinValue { get; set; } = string.Empty;

		[JsonPropertyName("maxValue")]
		public string MaxValue { get; set; } = string.Empty;

		[JsonPropertyName("valueList")]
		public List<string> AllowableValues { get; set; } = new();
	}
}
