using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// If "filter" is omitted, Filter keeps the empty string default instead of null.
/// </summary>
public class GetChildObjectsRequestDto
{
	/// <summary> Фильтр дочерних объектов и их ссылок </summary>
	[JsonPropertyName("filter")]
	public string Filter { get; set; } = string.Empty;
}
