using System.Text.Json.Serialization;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web.Server;
	/// <summary>
	/// TechnologyId and Parameters are JsonRequired, so deserialization fails if either is absent.
	/// The nullable ids may be omitted.
	/// </summary>
	public class ReportBuilderContextDto
	{
		/// <summary>
		/// Идентификатор технологического остнования
		/// </summary>
		[JsonPropertyName("technologyId")]
		[JsonRequired]
		public int TechnologyId { get; set; }

		/// <summary>
		/// Идентификатор технологического объекта, основного в составе
		/// </summary>
		[JsonPropertyName("mainObjectId")]
		public int? MainObjectId { get; set; }
		
		/// <summary>
		/// Идентификатор редактируемого методического материала
		/// </summary>
		[JsonPropertyName("documentsPackageId")]
		public int? DocumentsPackageId { get; set; }

		/// <summary>
		/// Параметры
		/// </summary>
		[JsonPropertyName("parameters")]
		[JsonRequired]
		public TechDocumentsPackageParametersDto Parameters { get; set; }


	}
