using System.Text.Json.Serialization;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web.Server
{
	public class TechReportTemplateLinkExDto : TechReportTemplateLinkDto
	{
		/// <summary>
		/// Действующая ссылка (последняя действующая ревизия шаблона).
		/// </summary>
		[JsonPropertyName("isOperational")]
		public bool? IsOperational { get; set; }

		/// <summary>
		/// Состояние связи редакций методических материалов и технологических шаблонов.
		/// </summary>
		[JsonPropertyName("state")]
		public TemplateLinkState? State { get; set; }
		/// <summary>
		/// Nullable like IsOperational and State, so an absent value stays null instead of becoming
		/// zero.
		/// </summary>
		[JsonPropertyName("templateId")]
		public int? TemplateId { get; set; }
	}
}
