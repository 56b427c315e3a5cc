using System;
using System.ComponentModel;
using System.Linq;

namespace Welletec.Vertical.Core.Utils
{
    /// <summary>
    /// Helper-класс для перечислений <see cref="Enum"/>
    /// </summary>
    public static class EnumHelper
    {       
        /// <summary>
        /// Получить описание перечисления
        /// </summary>
        /// <param name="value">Перечисление</param>
        /// <returns>Описание</returns>
        public static string GetEnumDescription(Enum value)
        {
            // Falls back to the member name when the value matches no declared field (for example
            // a combined flags value) or the field has no DescriptionAttribute.
            return (value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .FirstOrDefault() as DescriptionAttribute)?.Description ?? value.ToString();
        }
    }
}
