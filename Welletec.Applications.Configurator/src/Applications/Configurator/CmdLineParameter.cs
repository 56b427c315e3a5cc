using System;

namespace Welletec.Applications.Configurator
{
	/// <summary>
	/// Параметр командной строки.
	/// </summary>
	public class CmdLineParameter
	{
		/// <summary>
		/// Наименование ключа.
		/// </summary>
		public string Name { get; init; } = string.Empty;

		/// <summary>
		/// Сокращение ключа.
		/// </summary>
		public string Alias { get; init; } = string.Empty;

		/// <summary>
		/// Описание значения ключа.
		/// </summary>
		public string Description { get; init; } = string.Empty;

		/// <summary>
		/// Тип значения ключа.
		/// </summary>
		public Type ValueType { get; init; } = typeof(string);

		/// <summary>
		/// Обязателен ли ключ в командной строке.
		/// </summary>
		public bool IsRequired { get; init; }

		/// <summary>
		/// Значение параметра по умолчанию.
		/// </summary>
		public string DefaultValue { get; init; } = string.Empty;

		/// <summary>
		/// Функция проверки корректности задания значения параметра.
		/// </summary>
		public Func<object, string>? ValidateValue { get; init; }
	}
}
