using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Нумератор
    /// </summary>
    public interface ITechNumerator : ITechModelElement
    {
        /// <summary>
        /// Идентификатор в базе данных
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Системное имя
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Отображаемое имя
        /// </summary>
        string DisplayName { get; }
        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Родительский тип объекта
        /// </summary>
        ITechObjectType Parent { get; }
        /// <summary>
        /// Дополнительные параметры
        /// </summary>
        ITechEnumeration<ITechNumeratorParameters> Parameters { get; }
        /// <summary>
        /// Начальный номер
        /// </summary>
        int Start { get; }
        /// <summary>
        /// Длина
        /// </summary>
        int Length { get; }
        /// <summary>
        /// Шаг
        /// </summary>
        int Step { get; }
        /// <summary>
        /// Функция скриптового языка 
        /// </summary>
        ITechScriptFunction Function { get; }
        /// <summary>
        /// Возвращает dto-представление нумератора
        /// </summary>
        TechNumeratorDto ToDto();
    }
}
