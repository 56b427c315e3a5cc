using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Сведения о параметрах
    /// </summary>
    public class GetRuleParamsOutputDto
    {
        /// <summary>
        /// Тип параметра
        /// ВАРИАНТЫ:
        /// 1 текст
        /// 2 целое
        /// 3 вещественное
        /// 4 дата
        /// </summary>
        [JsonPropertyName("paramType")]
        public int ParamType { get; set; }

        /// <summary>
        /// Имя параметра
        /// </summary>
        [JsonPropertyName("paramName")]
        public string ParamName { get; set; } = string.Empty;

        /// <summary>
        /// Сопоставленное значение из каталога
        /// </summary>
        [JsonPropertyName("defaultValue")]
        public string DefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// Значение запроса при выборки значений параметра
        /// VERTICAL-32585
        /// ВАРИАНТЫ:
        /// 0 - Произвольное
        /// 1 - По умолчанию значения которые удовлетворяют заданному условию
        /// 2 - Только определённые значения
        /// </summary>
        [JsonPropertyName("valueType")]
        public int ValueType { get; set; }

        /// <summary>
        /// ВАРИАНТЫ:
        /// 0 - Не быстрый запрос
        /// 1 - Быстрый запрос
        /// </summary>
        [JsonPropertyName("isQuickChange")]
        public bool IsQuickChange { get; set; }

        /// <summary>
        /// Значение запроса при создании нового запроса
        /// VERTICAL-32585
        /// ВАРИАНТЫ:
        /// 0 - Произвольное
        /// 1 - По умолчанию значения которые удовлетворяют заданному условию
        /// 2 - Только определённые значения
        /// </summary>
        [JsonPropertyName("defaultValueType")]
        public int DefaultValueType { get; set; }
    }
}
