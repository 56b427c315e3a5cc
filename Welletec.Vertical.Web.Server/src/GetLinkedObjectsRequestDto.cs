using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// All three lists start empty, so a request body with only "reverse" or nothing at all searches
/// without restrictions.
/// </summary>
public record GetLinkedObjectsRequestDto
{
	/// <summary> Типы ссылок, по которым разрешен обход. Пустой массив для всех ссылок </summary>
	[JsonPropertyName("linksTypes")]
	public List<string> LinksTypes { get; set; } = new ();

	/// <summary> Обратное направление обхода </summary>
	[JsonPropertyName("reverse")]
	public bool ReverseDirection { get; set; }

	/// <summary> Типы объектов, которые ищем, пустая - без ограничений </summary>
	[JsonPropertyName("objectsTypes")]
	public List<string> ObjectsTypes { get; set; } = new List<string>();

	/// <summary> Состояния объектов, которые ищем, пустая - любые </summary>
	[JsonPropertyName("objectsStates")]
	public List<string> ObjectsStates { get; set; } = new List<string>();
}
