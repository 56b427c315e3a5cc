using System.ComponentModel;

namespace Welletec.Reports
{
    /// <summary>
    /// Представляет собой типы значений атрибутов объектов ВЕРТИКАЛЬ 2021.
    /// </summary>
    public enum TechReportBuilderAttributeValueType
    {
        /// <summary>
        /// Неопределённый тип.
        /// </summary>
        [Symbol('\uE2BA')]
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_None))]
        None = 0,

        /// <summary>
        /// Логическое значение.
        /// </summary>
        [Symbol('\uEBAB')]
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_Boolean))]
        Boolean = 1,

        /// <summary>
        /// 32-битное целое число со знаком.
        /// </summary>
        [Symbol('\uEBA6')]
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_Integer))]
        Integer = 2,
        
        /// <summary>
        /// Число с плавающей точкой.
        /// </summary>
        [Symbol('\uEBA7')]
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_Double))]
        Double = 3,

        /// <summary>
        /// Строка.
        /// </summary>
        [Symbol('\uE320')]
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_String))]
        String = 4,

        /// <summary>
        /// Двоичная строка.
        /// </summary>
        [Symbol('\uEBA8')]
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_Binary))]
        Binary = 5,
    }
}
