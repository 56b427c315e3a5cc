using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Данные вариативного параметра межобъектной связи
    /// </summary>
    public interface ITechObjectsLinkVariativeData
    {
        /// <summary>
        /// Идентификатор оригинальной связи
        /// </summary>
        int OriginalLinkId { get; }
        /// <summary>
        /// Записывает дополнительную информацию в объект, который будет доступен в PostStructuredLinkVariativeData(linkId, attribute), attribute которого будет в первом элементе массива objectVariativeData, объекты-компоненты выборочно отключенные от генерации которой будут во втором
        /// </summary>
        byte[] Save();
        /// <summary>
        /// Возвращает dto-представление данных вариативного параметра межобъектной связи
        /// </summary>
        TechObjectsLinkVariativeDataDto ToDto();
    }
}
