using Welletec.Vertical.Core.DataModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    public interface ITechObjectsDynamicLinksSource
    {
        /// <summary>
        /// Предоставляет список динамических связей по динамическим правилам 
        /// </summary>
        /// <param name="techObject">Объект для которого предоставляются динамические связи</param>
        /// <param name="linkNames">Список фильтров для системного имени типа связи</param>
        /// <param name="typeNames">Список фильтоов для системного имени типа объекта</param>
        /// <param name="direction">Направление связи с точки зрения объекта</param>
        /// <param name="cancellationToken">Объект прерывания асинхронной операции</param>
        /// <returns>Список динамических связей по динамическим правилам</returns>
        Task<IReadOnlyList<ITechObjectsDynamicLink>> GetDynamicLinks(
            ITechObject techObject,
            IEnumerable<string> linkNames,
            IEnumerable<string> typeNames,
            TechObjectsTypesLinkDirection direction,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Предоставляет список динамических связей по динамическим правилам 
        /// </summary>
        /// <param name="techObjects">Объекты для которого предоставляются динамические связи</param>
        /// <param name="linkNames">Список фильтров для системного имени типа связи</param>
        /// <param name="typeNames">Список фильтоов для системного имени типа объекта</param>
        /// <param name="direction">Направление связи с точки зрения объекта</param>
        /// <param name="cancellationToken">Объект прерывания асинхронной операции</param>
        /// <returns>Список динамических связей по динамическим правилам</returns>
        Task<IReadOnlyList<ITechObjectsDynamicLink>> GetDynamicLinks(
            IEnumerable<ITechObject> techObjects,
            IEnumerable<string> linkNames,
            IEnumerable<string> typeNames,
            TechObjectsTypesLinkDirection direction,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Предоставляет список динамических связей по динамическим правилам 
        /// </summary>
        /// <param name="object1">Первый объект, с которым устанавливается связь</param>
        /// <param name="object2">Второй объект, с которым устанавливается связь</param>
        /// <param name="direction">Направление связи с точки зрения объекта</param>
        /// <param name="cancellationToken">Объект прерывания асинхронной операции</param>
        /// <returns>Список динамических связей по динамическим правилам</returns>
        Task<IReadOnlyList<ITechObjectsDynamicLink>> GetObjectsDynamicLinks(
            ITechObject object1,
            ITechObject object2,
            TechObjectsTypesLinkDirection direction,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Проверяет есть ли у объекта связи с указанными параметрами по динамическим правилам
        /// </summary>
        /// <param name="techObject">Объект</param>
        /// <param name="linkNameFilter">Системное имя типа межобъектной связи(если указана пустая строка, то фильтр сработает для всех типов связей объектов)</param>
        /// <param name="typeNameFilter">Имя типа объекта(если указана пустая строка, то фильтр сработает для связей со всеми типами объектов)</param>
        /// <param name="direction">Направление связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns></returns>
        Task<bool> Any(ITechObject techObject, string[] linkNameFilter, string[] typeNameFilter, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

        /// <summary>
        /// Предоставляет динамические правила
        /// </summary>
        /// <param name="cancellationToken">Объект прерывания асинхронной операции</param>
        /// <returns>Динамические правила</returns>
        Task<ITechDynamicRulesDescription> GetRules(CancellationToken cancellationToken);

        /// <summary>
        /// Предоставляет Параметры динамических правил
        /// </summary> 
        /// <param name="ruleId">Id динамического правила</param>
        /// <param name="cancellationToken">Объект прерывания асинхронной операции</param>
        /// <returns>Параметры динамических правил</returns>
        Task<IReadOnlyList<ITechDataDynamicModeRuleParameter>> GetRuleParameters(int ruleId, CancellationToken cancellationToken);

        /// <summary>
        /// Предоставляет параметров(версии, удовлетворяет ли правилуЮ Id версий объектов, подходящих для правила) динамических правил для {техн.объекта} от {версии объекта} к {версии объектов к которым проложены связи}  
        /// </summary>
        /// <param name="typeName">Имя типа объекта</param>
        /// <param name="keyAttributeName">Имя ключевого атрибута</param>
        /// <param name="cancellationToken">Объект прерывания асинхронной операции</param>
        /// <returns> Динамические правила для {техн.объекта} от {версии объекта} к {версии объектов к которым проложены связи}</returns>
        Task<ITechObjectDynamicModeStatus> GetObjectDynamicStatus(string typeName, string keyAttributeName, CancellationToken cancellationToken);
    }
}
