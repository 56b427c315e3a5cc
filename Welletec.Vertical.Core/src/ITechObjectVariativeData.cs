using Welletec.Vertical.Core.DataModels;
using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Данные вариативного параметра технологического объекта
    /// </summary>
    public interface ITechObjectVariativeData
    {
        /// <summary>
        /// Состояние шаблонизации объекта: Корректен, Удалён, Некорректен
        /// </summary>
        TechObjectTemplatedStates TemplatedState { get; }
        /// <summary>
        /// Идентификаторы и состояния дочерних объектов-компонентов прототипа, которых по умолчанию не создавать в варианте
        /// </summary>
        Dictionary<int, TechObjectTemplatedStates> ExternalChildrenStates { get; }
        /// <summary>
        /// Системное имя ключевого атрибута оригинального технологического объекта
        /// </summary>
        string OriginalObjectKeyAttr { get; }
        /// <summary>
        /// Идентификатор оригинального технологического объекта
        /// </summary>
        int OriginalObjectId { get; }
        /// <summary>
        /// Идентификатор связи с оригинальным объектом
        /// </summary>
        int OriginalLinkId { get; }
        /// <summary>
        /// Идентификаторы и имена вариативных аттрибутов, которые используются как в объекте и его дочерних объектах
        /// </summary>
        [System.Obsolete("Будет убрано, после того, как все ТТП будут переведены на работу с идентификаторами семейств")]
        List<KeyValuePair<int, string>> VariativeObjects { get; }
        /// <summary>
        /// Соответствие идентификаторов объектов-компонентов самого объекта его идентификаторам семейств
        /// </summary>
        List<KeyValuePair<int, int>> VariativeObjectsFamilies { get; }
        /// <summary>
        /// Информация об исключённых из генерации объектах
        /// </summary>
        List<KeyValuePair<int, int>> ExcludedChildrenObjects { get; }
        /// <summary>
        /// Записывает дополнительную информацию об объекте в байтовый массив, который можно будет передать в PostTechObjectVariativeData(jsonVariativeData)
        /// </summary>
        byte[] Save();
        /// <summary>
        /// Возвращает dto-представление данных вариативного параметра технологического объекта
        /// </summary>
        TechObjectVariativeDataDto ToDto();
    }
}
