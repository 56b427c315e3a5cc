using System.Reflection;

namespace Welletec.Vertical.Core;

/// <summary>
/// Расширения перечисления констант модели.
/// </summary>
public static class TechConstantEnumerationExtensions
{
    /// <summary>
    /// Заполняет поля объекта, отмеченные <see cref="TechConstantAttribute"/>, значениями констант
    /// модели. Имя поля без ведущего подчёркивания ищется среди имён констант, затем среди
    /// "ГРУППА_ИМЯ"; поле без константы сохраняет своё начальное значение.
    /// </summary>
    /// <param name="constants">Константы модели.</param>
    /// <param name="target">Заполняемый объект.</param>
    public static void FillConstantFieldsValues(this ITechConstantEnumeration constants, object target)
    {
        // Поля базовых классов не видны через GetFields наследника, поэтому обходится вся иерархия.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.GetCustomAttribute<TechConstantAttribute>() == null)
                    continue;
                var name = field.Name.TrimStart('_');
                var constant = constants.GetByName(name) ?? constants.FirstOrDefault(item => $"{item.GroupName}_{item.Name}" == name);
                if (constant == null)
                    continue;
                try
                {
                    field.SetValue(target, constant.Value);
                }
                catch (Exception ex)
                {
                    throw new TechConstantException($"Не удалось заполнить поле {field.Name} значением константы {constant.Name}.", ex);
                }
            }
        }
    }
}
