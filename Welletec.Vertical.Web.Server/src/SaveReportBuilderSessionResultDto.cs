using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server
{
	/// <summary>
	/// Both properties are JsonRequired, so the All default takes effect only for instances built
	/// in code.
	/// </summary>
	public class SaveReportBuilderSessionResultDto
	{
		/// <summary>
		/// Идентификатор документа
		/// </summary>
		[JsonPropertyName("packageId")]
		[JsonRequired]
		public int PackageId { get; set; }
		/// <summary>
		/// Форматы документов, которые необходимо сохранить
		/// </summary>
		[JsonPropertyName("fileFormats")]
		[JsonRequired]
		public ReportSavingFileFormats FileFormats { get; set; } = ReportSavingFileFormats.All;
	}
}
