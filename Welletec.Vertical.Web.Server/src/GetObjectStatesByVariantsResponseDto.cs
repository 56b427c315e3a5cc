using Welletec.Vertical.Core;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Получение статусов объектов по вариантам
/// </summary>
public class GetObjectStatesByVariantsResponseDto
{
	/// <summary> Id варианта </summary>
	[JsonPropertyName("variantId")]
	public int VariantId { get; set; }

	/// <summary> Состояние по документу </summary>
	[JsonPropertyName("templatedState")]
	public TechObjectTemplatedStates TemplatedState { get; set; }

	/// <summary> Id ссылки </summary>
	[JsonPropertyName("linkId")]
	public int LinkId { get; set; }

	/// <summary> Id редакции версии, в которую выполняется вставка фрагмента </summary>
	[JsonPropertyName("checkoutId")]
	public int CheckoutId { get; set; }
}
