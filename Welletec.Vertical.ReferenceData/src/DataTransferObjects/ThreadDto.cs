using Welletec.Vertical.ReferenceData.Enums;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    /// <summary>
    /// Резьба
    /// </summary>
    public class ThreadDto
    {
        /// <summary>
        /// Тип резьбы
        /// </summary>
        [JsonPropertyName("type")]
        public ThreadType Type { get; set; }

        /// <summary>
        /// Часть изделия, на которой расположена резьба
        /// </summary>
        [JsonPropertyName("kind")]
        public ThreadKind Kind { get; set; }

        /// <summary>
        /// Значение диаметра
        /// </summary>
        [JsonPropertyName("d")]
        public double Diameter { get; set; }

        /// <summary>
        /// Diameter as text for display, kept apart from the numeric Diameter.
        /// </summary>
        [JsonPropertyName("dDisplay")]
        public string DiameterDisplayValue { get; set; }

        /// <summary>
        /// Предпочтительный ряд
        /// </summary>
        [JsonPropertyName("row")]
        public int PreferredRow { get; set; }

        /// <summary>
        /// Шаг резьбы
        /// </summary>
        [JsonPropertyName("pitch")]
        public double Pitch { get; set; }

        /// <summary>
        /// Тип шага
        /// </summary>
        [JsonPropertyName("pitchType")]
        public ThreadPitchType PitchType { get; set; }

        /// <summary>
        /// Значимость шага резьбы для расчетов
        /// </summary>
        [JsonPropertyName("p_applicability")]
        public ThreadApplicability PitchApplicability { get; set; }

        /// <summary>
        /// Значимость диаметра для расчетов
        /// </summary>
        [JsonPropertyName("d_applicability")]
        public ThreadApplicability DiameterApplicability { get; set; }

        /// <summary>
        /// Внутренний диаметр резьбы
        /// </summary>
        [JsonPropertyName("dMinor")]
        public double MinorDiameter { get; set; }

        /// <summary>
        /// Средний диаметр резьбы
        /// </summary>
        [JsonPropertyName("dPitch")]
        public double PitchDiameter { get; set; }

        /// <summary>
        /// Внешний диаметр резьбы
        /// </summary>
        [JsonPropertyName("dMajor")]
        public double MajorDiameter { get; set; }

        /// <summary>
        /// Внутренний диаметр резьбы для гаек
        /// </summary>
        [JsonPropertyName("dInternal")]
        public double? InternalDiameter { get; set; }

        /// <summary>
        /// Рабочая длина резьбы для гаек
        /// </summary>
        [JsonPropertyName("lWork")]
        public double? WorkLength { get; set; }

        /// <summary>
        /// Длина до базовой плоскости
        /// </summary>
        [JsonPropertyName("lToBaseplain")]
        public double? LengthToBaseplaneDisplayValue { get; set; }

        /// <summary>
        /// Предельные отклонения но длине до базовой плоскости
        /// </summary>
        [JsonPropertyName("lToBaseplainDeviation")]
        public double? LengthToBaseplaneDeviationDisplayValue { get; set; }
    }
}
