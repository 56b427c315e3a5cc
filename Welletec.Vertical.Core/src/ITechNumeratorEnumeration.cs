using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Перечисление нумераторов
    /// </summary>
    public interface ITechNumeratorEnumeration : ITechEnumeration<ITechNumerator>
    {
        /// <summary>
        /// Возвращает перечисление всех нумераторов
        /// </summary>
        IReadOnlyList<ITechNumerator> GetAll();
        /// <summary>
        /// Возвращает нумератор по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор нумератора</param>
        ITechNumerator GetById(int id);
        /// <summary>
        /// Возвращает нумератор по системному имени
        /// </summary>
        /// <param name="name">Системное имя</param>
        ITechNumerator GetByName(string name);
        /// <summary>
        /// Возвращает нумераторы подходящие данному родительскому типу
        /// </summary>
        /// <param name="parent">Родительский тип объекта</param>
        IReadOnlyList<ITechNumerator> GetSuitableNumerators(ITechObjectType parent);
        /// <summary>
        /// Возвращает нумераторы, подходящие для данной связи между родительским и дочерним типами объектов
        /// </summary>
        /// <param name="parent">Родительский тип объекта</param>
        /// <param name="child">Дочерний тип объекта</param>
        IReadOnlyList<ITechNumerator> GetSuitableNumerators(ITechObjectType parent, ITechObjectType child);
        /// <summary>
        /// Возвращает нумераторы, подходящие для данной связи между родительским и дочерним типами объектов
        /// </summary>
        /// <param name="parent">Родительский тип объекта</param>
        /// <param name="child">Дочерний тип объекта</param>
        /// <param name="linkType">Тип межобъектной связи</param>
        IReadOnlyList<ITechNumerator> GetSuitableNumerators(ITechObjectType parent, ITechObjectType child, ITechLinkType linkType);
        /// <summary>
        /// Проверяет существует ли в перечислении нумератор с заданным системным именем
        /// </summary>
        /// <param name="name">Системное имя</param>
        /// <returns></returns>
        bool Contains(string name);
    }
}
