using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server
{
	/// <summary>
	/// Получение статусов объектов по вариантам
	/// </summary>
	public class GetObjectStatesByVariantsRequestDto
	{
		/// <summary>
		/// Id ссылки
		/// </summary>
		[JsonPropertyName("linkId")]
		public int LinkId { get; set; }

		/// <summary>
		/// Id вариантов
		/// </summary>
		[JsonPropertyName("variantsIds")]
		public IReadOnlyList<int> VariantsIds { get; set; } = new List<int>();
	}
}
