using System.Globalization;
using Welletec.ComplexValues;

namespace Welletec.Vertical.Core.Loodsman.Internals;

/// <summary>
/// Создаёт типизированные значения атрибутов по типу атрибута и по строке, в которой сервер
/// хранит значение.
/// </summary>
internal static class ComplexValueFactory
{
    /// <summary>
    /// Пустое значение типа атрибута.
    /// </summary>
    public static ComplexValue Create(ITechAttributeType attributeType) =>
        Welletec.ComplexValues.ComplexValueFactory.CreateByType(attributeType.ValueType);

    /// <summary>
    /// Значение типа атрибута, прочитанное из строки.
    /// </summary>
    public static ComplexValue Create(ITechAttributeType attributeType, string displayValue) =>
        Create(attributeType.ValueType, displayValue);

    /// <summary>
    /// Значение указанного типа, прочитанное из строки: числа в инвариантной культуре, логические
    /// значения как True/False или 1/0, даты в инвариантной или текущей культуре, двоичные значения
    /// как Base64. Пустая строка, как и строка, которую нельзя прочитать, даёт пустое значение.
    /// </summary>
    public static ComplexValue Create(ComplexValueType type, string? displayValue)
    {
        var result = Welletec.ComplexValues.ComplexValueFactory.CreateByType(type);
        if (string.IsNullOrEmpty(displayValue))
        {
            return result;
        }

        switch (result)
        {
            case StringValue value:
                value.Value = displayValue;
                break;
            case TextValue value:
                value.Value = displayValue;
                break;
            case IntegerValue value when int.TryParse(displayValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intValue):
                value.Value = intValue;
                break;
            case DoubleValue value when double.TryParse(displayValue, NumberStyles.Any, CultureInfo.InvariantCulture, out var doubleValue):
                value.Value = doubleValue;
                break;
            case BooleanValue value when bool.TryParse(displayValue, out var boolValue):
                value.Value = boolValue;
                break;
            case BooleanValue value when int.TryParse(displayValue, out var intBoolValue):
                value.Value = intBoolValue != 0;
                break;
            case DateTimeValue value when DateTime.TryParse(displayValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateValue)
                || DateTime.TryParse(displayValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateValue):
                value.Value = dateValue;
                break;
            case BinaryValue value:
                var bytes = new byte[displayValue.Length];
                if (Convert.TryFromBase64String(displayValue, bytes, out var length))
                {
                    value.Value = bytes[..length];
                }
                break;
        }

        return result;
    }
}
