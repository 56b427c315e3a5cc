using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Encodings;
using System.Net.Http.Headers;
using System.Globalization;
using System.Text;
namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Client for the ObjectInfo section of the server's web service. Every call builds its URL
    /// under the base address passed to the constructor. It then hands the URL to the base class
    /// GET or POST helpers, which deserialize the JSON reply into the named DTO type.
    /// </summary>
    public class LoodsmanObjectInfoClient : LoodsmanClientBase
    {
        /// <summary>
        /// All endpoint paths below are relative to baseUrl followed by "ObjectInfo", so changing
        /// this segment moves every call at once.
        /// </summary>
        public LoodsmanObjectInfoClient(string baseUrl, System.Net.Http.HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, @"ObjectInfo"), httpClient)
        {    
        }
    
        /// <summary>Получить атрибуты связи с указанным идентификатором</summary>
        /// <param name="idLink">Идентификатор связи</param>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetLinkAttributes2OutputDto>> GetLinkAttributesAsync(int idLink)
        {
            // Convenience overload with no cancellation; every short overload below follows the
            // same pattern.
            return GetLinkAttributesAsync(idLink, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить атрибуты связи с указанным идентификатором</summary>
        /// <param name="idLink">Идентификатор связи</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetLinkAttributes2OutputDto>> GetLinkAttributesAsync(int idLink, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // InvariantCulture keeps numbers free of culture-specific formatting, so the server
            // always gets plain digits such as "1234".
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-link-attributes?")).Append(Uri.EscapeDataString("linkId") + "=").Append(Uri.EscapeDataString(ConvertToString(idLink, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetLinkAttributes2OutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <summary>Возвращает атрибуты связи<para>Режим == 0 генерируется все значения</para><para>Режим == 1 Генерируется только значения которые найдены в базе</para></summary>
        /// <param name="linkId">Идентификатор связи</param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetLinkAttributes2OutputDto>> GetLinkAttributes2Async(int linkId, int mode)
        {
            return GetLinkAttributes2Async(linkId, mode, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Возвращает атрибуты связи<para>Режим == 0 генерируется все значения</para><para>Режим == 1 Генерируется только значения которые найдены в базе</para></summary>
        /// <param name="linkId">Идентификатор связи</param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetLinkAttributes2OutputDto>> GetLinkAttributes2Async(int linkId, int mode, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // Both values are ints formatted with the invariant culture. mode 0 asks for all
            // values and mode 1 only for values found in the database, as described above.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-link-attributes-2?")).Append(Uri.EscapeDataString("linkId") + "=").Append(Uri.EscapeDataString(ConvertToString(linkId, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("mode") + "=").Append(Uri.EscapeDataString(ConvertToString(mode, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetLinkAttributes2OutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <param name="ids">Идентификаторы объектов через запятую<para>Пример: 10,11,21,32,1</para></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetPropObjects2OutputDto>> GetPropObjectsAsync(string idsObject, int? parameter)
        {
            return GetPropObjectsAsync(idsObject, parameter, System.Threading.CancellationToken.None);
        }
    
        /// <param name="ids">Идентификаторы объектов через запятую<para>Пример: 10,11,21,32,1</para></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetPropObjects2OutputDto>> GetPropObjectsAsync(string ids, int? parameter, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // ids is a comma list such as "10,11,21" and is sent encoded as a single query value.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-prop-objects-2?")).Append(Uri.EscapeDataString("ids") + "=").Append(Uri.EscapeDataString(ConvertToString(ids, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("parameter") + "=").Append(Uri.EscapeDataString(ConvertToString(parameter, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetPropObjects2OutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <summary>Получение быстрым запросом связанных объектов</summary>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetLinkedFast2OutputDto>> GetLinkedFastAsync(int? idVersion, string linkType, bool? inverse)
        {
            return GetLinkedFastAsync(idVersion, linkType, inverse, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получение быстрым запросом связанных объектов</summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetLinkedFast2OutputDto>> GetLinkedFastAsync(int? idVersion, string linkType, bool? inverse, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-linked-fast?")).Append(Uri.EscapeDataString("idVersion") + "=").Append(Uri.EscapeDataString(ConvertToString(idVersion, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // Uri.EscapeDataString throws ArgumentNullException on null, so linkType must not be
            // null. The nullable arguments before and after it go through ConvertToString instead.
            urlBuilder_.Append(Uri.EscapeDataString("linkType") + "=").Append(Uri.EscapeDataString(linkType)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("inverse") + "=").Append(Uri.EscapeDataString(ConvertToString(inverse, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetLinkedFast2OutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <summary>Получение быстрым запросом связанных объектов под связь(2)</summary>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetLinkedFast2OutputDto>> GetLinkedFast2Async(int? idVersion, string linkType, bool? inverse)
        {
            return GetLinkedFast2Async(idVersion, linkType, inverse, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получение быстрым запросом связанных объектов под связь(2)</summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetLinkedFast2OutputDto>> GetLinkedFast2Async(int? idVersion, string linkType, bool? inverse, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-linked-fast-2?")).Append(Uri.EscapeDataString("idVersion") + "=").Append(Uri.EscapeDataString(ConvertToString(idVersion, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // Same null rule as GetLinkedFastAsync: a null linkType throws before the request is
            // built.
            urlBuilder_.Append(Uri.EscapeDataString("linkType") + "=").Append(Uri.EscapeDataString(linkType)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("inverse") + "=").Append(Uri.EscapeDataString(ConvertToString(inverse, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetLinkedFast2OutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <summary>Получение информации о версии объекта</summary>
        /// <param name="mode">Код на то, что нам нужно получить<para>8  - Vertical - исполнения компонента док-та</para><para>10 - Признак замещения версии</para><para>11 - Файл экземпляра данных</para><para>14 - LastModified</para><para>17 - Future parent of the object in specification - cообщает по каким связям являются основными</para><para>18 - Версия экземпляра со статусом Действующий отличная от текущей</para><para>3  - Обозначение</para><para>7  - Ищем следующую версию для текущей по новой классификации</para><para>9  - Объектные признаки до собрания</para><para>12 - Объект, использованный в подчинении</para><para>13 - Репозитарий для экземпляров данных</para><para>15 - Статус</para><para>16 - Используемая версия</para><para>19 - Принадлежит ли последняя версия предку – основу</para><para>20 - Версия объекта, которая инициировала добавление версии (дочерний для версии объекта)</para></param>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<object>> GetInfoAboutVersionAsync(string typeName, string productName, string versionNumber, int? idVersion, int? mode)
        {
            return GetInfoAboutVersionAsync(typeName, productName, versionNumber, idVersion, mode, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получение информации о версии объекта</summary>
        /// <param name="mode">Код на то, что нам нужно получить<para>8  - Vertical - исполнения компонента док-та</para><para>10 - Признак замещения версии</para><para>11 - Файл экземпляра данных</para><para>14 - LastModified</para><para>17 - Future parent of the object in specification - cообщает по каким связям являются основными</para><para>18 - Версия экземпляра со статусом Действующий отличная от текущей</para><para>3  - Обозначение</para><para>7  - Ищем следующую версию для текущей по новой классификации</para><para>9  - Объектные признаки до собрания</para><para>12 - Объект, использованный в подчинении</para><para>13 - Репозитарий для экземпляров данных</para><para>15 - Статус</para><para>16 - Используемая версия</para><para>19 - Принадлежит ли последняя версия предку – основу</para><para>20 - Версия объекта, которая инициировала добавление версии (дочерний для версии объекта)</para></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<object>> GetInfoAboutVersionAsync(string typeName, string productName, string versionNumber, int? idVersion, int? mode, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // typeName, productName and versionNumber go straight to Uri.EscapeDataString, so each
            // must be non-null even when lookup is by idVersion.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-info-about-version?")).Append(Uri.EscapeDataString("typeName") + "=").Append(Uri.EscapeDataString(typeName)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("productName") + "=").Append(Uri.EscapeDataString(productName)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("versionNumber") + "=").Append(Uri.EscapeDataString(versionNumber)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("idVersion") + "=").Append(Uri.EscapeDataString(ConvertToString(idVersion, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("mode") + "=").Append(Uri.EscapeDataString(ConvertToString(mode, System.Globalization.CultureInfo.InvariantCulture)));
    
            // The same URL is sent for every mode, but the reply shape differs per mode, so the
            // mode picks the DTO type to deserialize into. Only modes 3, 7, 9, 12, 13, 15, 16, 19
            // and 20 issue a request. Any other value, including null, throws
            // InvalidOperationException before anything is sent. Adding a mode here needs a
            // matching DTO type.
            var result = mode switch
            {
                3 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode3OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                7 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode7OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                9 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode9OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                12 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode12OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                13 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode13OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                15 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode15OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                16 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode16OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                19 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode19OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                20 => (await HttpGetAsync<ICollection<GetInfoAboutVersionMode20OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                _ => throw new System.InvalidOperationException(Resources.ModeIsNotSupported),
            };
            // The list holds boxed DTOs of the mode's type. OfType<object> drops null elements, so
            // the count can be lower than the number of items in the reply.
            return result;
        }
    
        /// <summary>Выполнения для попытки вернуть значения аттрибутов, для полученных объектов. Необходимо кешировать с помощью SQL( таблица ATTR_VALUES2) После выполнения запроса, если установлен параметр parameters, то выполняется выгрузка в файл.</summary>
        /// <param name="ids">Идентификаторы объектов.<para>Через запятую перечисленный: </para><para>Пример: 10,11,12,13</para></param>
        /// <param name="attrTypeIds">Идентификаторы атрибутов ( через запятую чере запятую указан тип аттрибут, пока только тип 1 работает)<para>id - идентификатор атрибута</para><para>АТТРИБУТ_ТИП 1=0 , 7=1</para><para>11 =  6 , 7 = 1 , 3 = 4</para><para>Пример: </para><para>Пример 10_1,10_7,3_7,11_6,7_1</para></param>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetAttributeValues2Dto>> GetAttributesValues2Async(string ids, string attrTypeIds)
        {
            return GetAttributesValues2Async(ids, attrTypeIds, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Выполнения для попытки вернуть значения аттрибутов, для полученных объектов. Необходимо кешировать с помощью SQL( таблица ATTR_VALUES2) После выполнения запроса, если установлен параметр parameters, то выполняется выгрузка в файл.</summary>
        /// <param name="ids">Идентификаторы объектов.<para>Через запятую перечисленный: </para><para>Пример: 10,11,12,13</para></param>
        /// <param name="attrTypeIds">Идентификаторы атрибутов ( через запятую чере запятую указан тип аттрибут, пока только тип 1 работает)<para>id - идентификатор атрибута</para><para>АТТРИБУТ_ТИП 1=0 , 7=1</para><para>11 =  6 , 7 = 1 , 3 = 4</para><para>Пример: </para><para>Пример 10_1,10_7,3_7,11_6,7_1</para></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetAttributeValues2Dto>> GetAttributesValues2Async(string ids, string attrTypeIds, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // The comma list is escaped as a whole, so commas are sent encoded. For example,
            // "10,11" becomes "10%2C11", which the server decodes back to the list.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-attributes-values-2?")).Append(Uri.EscapeDataString("ids") + "=").Append(Uri.EscapeDataString(ids)).Append("&");
            // The query key is "attrIds" even though the argument is attrTypeIds. Values look like
            // "10_1,3_7", each pairing an attribute id with a type after the underscore.
            urlBuilder_.Append(Uri.EscapeDataString("attrIds") + "=").Append(Uri.EscapeDataString(attrTypeIds));
    
            return await HttpGetAsync<ICollection<GetAttributeValues2Dto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <summary>Получить связи с объектом</summary>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetLinksOutputDto>> GetLinksAsync(int? idVersion1, int? idVersion2)
        {
            return GetLinksAsync(idVersion1, idVersion2, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить связи с объектом</summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetLinksOutputDto>> GetLinksAsync(int? idVersion1, int? idVersion2, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // Both version ids are sent even when null; how an empty value is written depends on
            // ConvertToString.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-links?")).Append(Uri.EscapeDataString("idVersion1") + "=").Append(Uri.EscapeDataString(ConvertToString(idVersion1, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("idVersion2") + "=").Append(Uri.EscapeDataString(ConvertToString(idVersion2, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetLinksOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <summary>Получить связанные объекты 2</summary>
        /// <param name="versionId">Идентификатор версии объекта</param>
        /// <param name="linkTypeName">Название типа связи</param>
        /// <param name="inverse">Вычисление инверсии</param>
        /// <param name="fullLink">Подключение доп полей</param>
        /// <param name="groupByProduct">Группировка по объекту</param>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetLinkedObjects2OutputDto>> GetLinkedObjects2Async(int? versionId, string linkTypeName, bool? inverse, bool? fullLink, bool? groupByProduct)
        {
            return GetLinkedObjects2Async(versionId, linkTypeName, inverse, fullLink, groupByProduct, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить связанные объекты 2</summary>
        /// <param name="versionId">Идентификатор версии объекта</param>
        /// <param name="linkTypeName">Название типа связи</param>
        /// <param name="inverse">Вычисление инверсии</param>
        /// <param name="fullLink">Подключение доп полей</param>
        /// <param name="groupByProduct">Группировка по объекту</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetLinkedObjects2OutputDto>> GetLinkedObjects2Async(int? versionId, string linkTypeName, bool? inverse, bool? fullLink, bool? groupByProduct, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-linked-objects-2?")).Append(Uri.EscapeDataString("versionId") + "=").Append(Uri.EscapeDataString(ConvertToString(versionId, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // A null linkTypeName makes Uri.EscapeDataString throw. The nullable flags go through
            // ConvertToString.
            urlBuilder_.Append(Uri.EscapeDataString("linkTypeName") + "=").Append(Uri.EscapeDataString(linkTypeName)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("inverse") + "=").Append(Uri.EscapeDataString(ConvertToString(inverse, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("fullLink") + "=").Append(Uri.EscapeDataString(ConvertToString(fullLink, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("groupByProduct") + "=").Append(Uri.EscapeDataString(ConvertToString(groupByProduct, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetLinkedObjects2OutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <param name="typeName">Тип</param>
        /// <param name="productName">Обозначение</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<CheckUniqueNameOutputDto>> CheckUniqueNameAsync(string typeName, string productName)
        {
            return await CheckUniqueNameAsync(typeName, productName, System.Threading.CancellationToken.None);
        }
        
        /// <param name="typeName">Тип</param>
        /// <param name="productName">Обозначение</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<CheckUniqueNameOutputDto>> CheckUniqueNameAsync(string typeName, string productName, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // Both names pass through ConvertToString before escaping, unlike the other string
            // arguments in this class.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "check-unique-name?")).Append(Uri.EscapeDataString("typeName") + "=").Append(Uri.EscapeDataString(ConvertToString(typeName, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("productName") + "=").Append(Uri.EscapeDataString(ConvertToString(productName, System.Globalization.CultureInfo.InvariantCulture)));
            
            return await HttpGetAsync<ICollection<CheckUniqueNameOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Проверка заданного уникального имени на валидность</summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<ObjectUniqueNamesGroupDto>> CheckUniqueNamesAsync(CheckUniqueNamesInputDto body)
        {
            return CheckUniqueNamesAsync(body, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Проверка заданного уникального имени на валидность</summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<ObjectUniqueNamesGroupDto>> CheckUniqueNamesAsync(CheckUniqueNamesInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The check input is sent as a POST body rather than in the query string, so large
            // name sets are not limited by URL length.
            return await HttpPostAsync<ICollection<ObjectUniqueNamesGroupDto>>(UrlHelpers.Concat(BaseUrl, "check-unique-names"), body, cancellationToken);
        }
    
        /// <summary>Получение следующие возможные этапы данного объекта</summary>
        /// <param name="objectId">Id объекта</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetStateNextStatesExOutputDto>> GetStateNextStatesExAsync(int objectId)
        {
            return await GetStateNextStatesExAsync(objectId, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Получение следующие возможные этапы данного объекта</summary>
        /// <param name="objectId">Id объекта</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetStateNextStatesExOutputDto>> GetStateNextStatesExAsync(int objectId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-state-next-states-ex?"));
            // objectId is a non-nullable int, so this value is always present.
            urlBuilder_.Append(Uri.EscapeDataString("objectId") + "=").Append(Uri.EscapeDataString(ConvertToString(objectId, System.Globalization.CultureInfo.InvariantCulture)));
            
            return await HttpGetAsync<ICollection<GetStateNextStatesExOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Получить список версий объекта</summary>
        /// <param name="idType">Идентификатор типа объекта</param>
        /// <param name="product">Обозначение объекта</param>
        /// <returns>Успешно выполнен возврат списка версий</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetVersionList2OutputDto>> GetVersionList2Async(int? idType, string product)
        {
            return await GetVersionList2Async(idType, product, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить список версий объекта</summary>
        /// <param name="idType">Идентификатор типа объекта</param>
        /// <param name="product">Обозначение объекта</param>
        /// <returns>Успешно выполнен возврат списка версий</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetVersionList2OutputDto>> GetVersionList2Async(int? idType, string product, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-version-list-2?"));
            // Each filter is sent only when it is not null. With both null the URL ends at "?".
            // With only idType set, the query ends in "&".
            if (idType != null)
            {
                urlBuilder_.Append(Uri.EscapeDataString("idType") + "=").Append(Uri.EscapeDataString(ConvertToString(idType, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // product is escaped, so a name with spaces or '&' reaches the server as one value
            // instead of splitting the query.
            if (product != null)
            {
                urlBuilder_.Append(Uri.EscapeDataString("product") + "=").Append(Uri.EscapeDataString(product));
            }
            
            return await HttpGetAsync<ICollection<GetVersionList2OutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Получение объекта который сам является связью или нет</summary>
        /// <param name="versionId">Id  версии объкта, для которого подбираем объект</param>
        /// <param name="inverse">Вычисление инверсии</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<GetLObjsOutputDto>> GetLObjsAsync(int? versionId, bool? inverse)
        {
            return GetLObjsAsync(versionId, inverse, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получение объекта который сам является связью или нет</summary>
        /// <param name="versionId">Id  версии объкта, для которого подбираем объект</param>
        /// <param name="inverse">Вычисление инверсии</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetLObjsOutputDto>> GetLObjsAsync(int? versionId, bool? inverse, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-l-objs?"));
            // Both arguments are nullable and always sent; ConvertToString decides how null is
            // written.
            urlBuilder_.Append(Uri.EscapeDataString("versionId") + "=").Append(Uri.EscapeDataString(ConvertToString(versionId, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("inverse") + "=").Append(Uri.EscapeDataString(ConvertToString(inverse, System.Globalization.CultureInfo.InvariantCulture)));
            
            return await HttpGetAsync<ICollection<GetLObjsOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Информация по имени файла для атрибута типа  AtrImage </summary>
        /// <param name="idVersion">Идентификатор версии</param>
        /// <param name="attrName">Название атрибута</param>
        /// <param name="idLink">Идентификатор связи  шагает по атрибутам</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetAttrBlobValueByIdDto>> GetAttrImageValueByIdAsync(int idVersion, string attrName, int idLink)
        {
            return await GetAttrImageValueByIdAsync(idVersion, attrName, idLink, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Информация по имени файла для атрибута типа  AtrImage </summary>
        /// <param name="idVersion">Идентификатор версии</param>
        /// <param name="attrName">Название атрибута</param>
        /// <param name="idLink">Идентификатор связи  шагает по атрибутам</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetAttrBlobValueByIdDto>> GetAttrImageValueByIdAsync(int idVersion, string attrName, int idLink, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-attr-image-value-by-id?"));
            // The ids are non-nullable ints; only attrName can make Uri.EscapeDataString throw on
            // null.
            urlBuilder_.Append(Uri.EscapeDataString("idVersion") + "=").Append(Uri.EscapeDataString(ConvertToString(idVersion, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("attrName") + "=").Append(Uri.EscapeDataString(attrName)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("idLink") + "=").Append(Uri.EscapeDataString(ConvertToString(idLink, System.Globalization.CultureInfo.InvariantCulture)));
            
            return await HttpGetAsync<ICollection<GetAttrBlobValueByIdDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Выгрузка связанных объектов для массива id объектов</summary>
        /// <param name="linksTypesIds">Id типов связей разделенные запятой для фильтра(если ничего не передано, то все)</param>
        /// <param name="inverse">Инверсия</param>
        /// <returns>Успешно возвращен список данных</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetLinkedObjectsForObjectsOutputDto>> GetLinkedObjectsForObjectsAsync(string objectsIds, string linksTypesIds, bool inverse)
        {
            return await GetLinkedObjectsForObjectsAsync(objectsIds, linksTypesIds, inverse, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Выгрузка связанных объектов для массива id объектов</summary>
        /// <param name="linksTypesIds">Id типов связей разделенные запятой для фильтра(если ничего не передано, то все)</param>
        /// <param name="inverse">Инверсия</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешно возвращен список данных</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetLinkedObjectsForObjectsOutputDto>> GetLinkedObjectsForObjectsAsync(string objectsIds, string linksTypesIds, bool inverse, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-linked-objects-for-objects?"));
            urlBuilder_.Append(Uri.EscapeDataString("objectsIds") + "=").Append(Uri.EscapeDataString(ConvertToString(objectsIds, System.Globalization.CultureInfo.InvariantCulture)));
            // The link type filter is left out entirely when null or empty. Per the parameter
            // description, the server then returns links of every type.
            if (!string.IsNullOrEmpty(linksTypesIds))
            {
                urlBuilder_.Append("&");
                urlBuilder_.Append(Uri.EscapeDataString("linksTypesIds") + "=").Append(Uri.EscapeDataString(ConvertToString(linksTypesIds, System.Globalization.CultureInfo.InvariantCulture)));
            }
            
            urlBuilder_.Append("&");
            // The bool is appended as is, without escaping or ConvertToString.
            // StringBuilder.Append(bool) writes "True" or "False" with a capital letter.
            urlBuilder_.Append(Uri.EscapeDataString("inverse") + "=").Append(inverse);
            
            return await HttpGetAsync<ICollection<GetLinkedObjectsForObjectsOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Получить plain формат как в глоде</summary>
        /// <param name="idVersion">Идентификатор версии</param>
        /// <param name="attrName">Название атрибута</param>
        /// <param name="idLink">Идентификатор связи  шагает по атрибутам</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetAttrPlainTextValueOutputDto>> GetAttrPlainTextValueAsync(int? idVersion, string attrName, int? idLink)
        {
            return await GetAttrPlainTextValueAsync(idVersion, attrName, idLink, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить plain формат как в глоде</summary>
        /// <param name="idVersion">Идентификатор версии</param>
        /// <param name="attrName">Название атрибута</param>
        /// <param name="idLink">Идентификатор связи  шагает по атрибутам</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetAttrPlainTextValueOutputDto>> GetAttrPlainTextValueAsync(int? idVersion, string attrName, int? idLink, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-attr-plain-text-value?"));
            // The nullable ids go through ConvertToString, while attrName must be non-null for
            // escaping.
            urlBuilder_.Append(Uri.EscapeDataString("idVersion") + "=").Append(Uri.EscapeDataString(ConvertToString(idVersion, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("attrName") + "=").Append(Uri.EscapeDataString(attrName)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("idLink") + "=").Append(Uri.EscapeDataString(ConvertToString(idLink, System.Globalization.CultureInfo.InvariantCulture)));
            
            return await HttpGetAsync<ICollection<GetAttrPlainTextValueOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Информация по имени файла и его данным для атрибута типа  AtrBlob</summary>
        /// <param name="idVersion">Идентификатор версии</param>
        /// <param name="attrName">Название атрибута</param>
        /// <param name="idLink">Идентификатор связи  шагает по атрибутам</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetAttrBlobValueByIdDto>> GetAttrBlobValueByIdAsync(int idVersion, string attrName, int idLink)
        {
            return await GetAttrBlobValueByIdAsync(idVersion, attrName, idLink, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Информация по имени файла и его данным для атрибута типа  AtrBlob</summary>
        /// <param name="idVersion">Идентификатор версии</param>
        /// <param name="attrName">Название атрибута</param>
        /// <param name="idLink">Идентификатор связи  шагает по атрибутам</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetAttrBlobValueByIdDto>> GetAttrBlobValueByIdAsync(int idVersion, string attrName, int idLink, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-attr-image-value-by-id?"));
            urlBuilder_.Append(Uri.EscapeDataString("idVersion") + "=").Append(Uri.EscapeDataString(ConvertToString(idVersion, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("attrName") + "=").Append(Uri.EscapeDataString(attrName)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("idLink") + "=").Append(Uri.EscapeDataString(ConvertToString(idLink, System.Globalization.CultureInfo.InvariantCulture)));
            
            return await HttpGetAsync<ICollection<GetAttrBlobValueByIdDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Получение информации о спецификации для главной сборки по id типа и указанным ключевым атрибутам</summary>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetSpecInfoForMainByTypeIdAndKeyAttrOutputDto>> GetSpecInfoForMainByTypeIdAndKeyAttrAsync(GetSpecInfoForMainByTypeIdAndKeyAttrInputDto body)
        {
            return await GetSpecInfoForMainByTypeIdAndKeyAttrAsync(body, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получение информации о спецификации для главной сборки по id типа и указанным ключевым атрибутам</summary>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetSpecInfoForMainByTypeIdAndKeyAttrOutputDto>> GetSpecInfoForMainByTypeIdAndKeyAttrAsync(GetSpecInfoForMainByTypeIdAndKeyAttrInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The type id and key attributes travel in the POST body.
            return await HttpPostAsync<ICollection<GetSpecInfoForMainByTypeIdAndKeyAttrOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-spec-info-for-main-by-type-id-and-key-attr"), body, cancellationToken);
        }
        
        /// <summary>Получение информации о связях в дереве для выбранных id</summary>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetSpecInfoForLinksOutputDto>> GetSpecInfoForLinksAsync(string consumer, System.Collections.Generic.IEnumerable<int> ids, string api_version)
        {
            return await GetSpecInfoForLinksAsync(consumer, ids, api_version, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получение информации о связях в дереве для выбранных id</summary>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetSpecInfoForLinksOutputDto>> GetSpecInfoForLinksAsync(string consumer, System.Collections.Generic.IEnumerable<int> ids, string api_version, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-spec-info-for-links?"));
            urlBuilder_.Append(Uri.EscapeDataString("consumer") + "=").Append(Uri.EscapeDataString(consumer)).Append("&");
            // The ids are sent as repeated keys rather than a comma list. For example, ids [5, 7]
            // give "ids=5&ids=7", and an empty sequence gives a single empty "ids=". The values
            // are ints, so they need no escaping. A null sequence makes string.Join throw
            // ArgumentNullException.
            urlBuilder_.Append(Uri.EscapeDataString("ids") + "=").Append(string.Join<System.Int32>("&ids=", ids));
            
            return await HttpGetAsync<ICollection<GetSpecInfoForLinksOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Устанавливает в SEANCEID id передаваемые в url</summary>
        /// <param name="body">Перечень идентификаторов через запятую</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task LoadIdsAsync(LoadsIdsInputDto body)
        {
            return LoadIdsAsync(body, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Устанавливает в SEANCEID id передаваемые в url</summary>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task LoadIdsAsync(LoadsIdsInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The POST expects no reply content. Completion of the task means the server accepted
            // the ids for the session.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "load-ids"), body, cancellationToken);
        }
        
        /// <summary>Получить значения атрибутов</summary>
        /// <param name="mode">Тип значений<para> 0 - primary</para><para> 1 - plain</para><para> 2 - full</para><para> 3 - image</para></param>
        /// <param name="parameters">Дополнительные параметры. Передаются побитовым оператором &amp; (побитовое И)<para>8 - добавляет связи AttrTypeInLink</para></param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<GetAttributesValuesOutputDto>> GetAttributesValuesGETAsync(string attributes, int? mode, int? parameters)
        {
            return GetAttributesValuesGETAsync(attributes, mode, parameters, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить значения атрибутов</summary>
        /// <param name="mode">Тип значений<para> 0 - primary</para><para> 1 - plain</para><para> 2 - full</para><para> 3 - image</para></param>
        /// <param name="parameters">Дополнительные параметры. Передаются побитовым оператором &amp; (побитовое И)<para>8 - добавляет связи AttrTypeInLink</para></param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetAttributesValuesOutputDto>> GetAttributesValuesGETAsync(string attributes, int? mode, int? parameters, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // attributes is escaped directly and must not be null. Per the parameter description,
            // parameters is a bit set where 8 adds AttrTypeInLink links.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-attributes-values?")).Append(Uri.EscapeDataString("attributes") + "=").Append(Uri.EscapeDataString(attributes)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("mode") + "=").Append(Uri.EscapeDataString(ConvertToString(mode, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("parameters") + "=").Append(Uri.EscapeDataString(ConvertToString(parameters, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetAttributesValuesOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <summary>Найти путь от объектов до объектов верхнего уровня</summary>
        /// <returns>Успешно исполнен запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<FindPathOutputDto>> FindPathAsync(FindPathInputDto body)
        {
            return FindPathAsync(body, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Найти путь от объектов до объектов верхнего уровня</summary>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешно исполнен запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<FindPathOutputDto>> FindPathAsync(FindPathInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The object set for path search travels in the POST body, and the reply lists paths
            // up to top-level objects.
            return await HttpPostAsync<ICollection<FindPathOutputDto>>(UrlHelpers.Concat(BaseUrl, "find-path"), body, cancellationToken);
        }
    
        /// <summary>Получить все связанные объекты</summary>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<GetAllLinkedObjectsOutputDto>> GetAllLinkedObjects(string objectsIds)
        {
            return GetAllLinkedObjects(objectsIds, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить все связанные объекты</summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<GetAllLinkedObjectsOutputDto>> GetAllLinkedObjects(string objectsIds, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-all-linked-objects?")).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("ids") + "=").Append(Uri.EscapeDataString(ConvertToString(objectsIds, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<GetAllLinkedObjectsOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <param name="ids">Идентификаторы объектов через запятую<para>Пример: 10,11,21,32,1</para></param>
        /// <returns></returns>
        public System.Threading.Tasks.Task<ICollection<FindAllLinkedObjectsOutputDto>> FindAllLinkedObjectsAsync(string ids, int parameters = 0)
        {
            return FindAllLinkedObjectsAsync(ids, parameters, System.Threading.CancellationToken.None);
        }
    
        /// <param name="ids">Идентификаторы объектов через запятую<para>Пример: 10,11,21,32,1</para></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ICollection<FindAllLinkedObjectsOutputDto>> FindAllLinkedObjectsAsync(string ids, int parameters, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // Uses the same "get-all-linked-objects" endpoint as GetAllLinkedObjects and adds
            // "parameters", which defaults to 0 in the short overload. ids is escaped directly and
            // must not be null.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-all-linked-objects?")).Append(Uri.EscapeDataString("ids") + "=").Append(Uri.EscapeDataString(ids)).Append("&").Append(Uri.EscapeDataString("parameters") + "=").Append(Uri.EscapeDataString(ConvertToString(parameters, System.Globalization.CultureInfo.InvariantCulture)));
    
            return await HttpGetAsync<ICollection<FindAllLinkedObjectsOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Получить plain формат как в глоде</summary>
        /// <param name="objectId">Id объекта</param>
        /// <param name="attributeName">Имя атрибута</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<AttributeTextPlainValueDto> TextPlainValueAsync(int objectId, string attributeName)
        {
            return TextPlainValueAsync(objectId, attributeName, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Получить plain формат как в глоде</summary>
        /// <param name="objectId">Id объекта</param>
        /// <param name="attributeName">Имя атрибута</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<AttributeTextPlainValueDto> TextPlainValueAsync(int objectId, string attributeName, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "objects")).Append("/");
            // Each path segment is escaped separately. An attribute name containing '/' or spaces
            // therefore stays a single segment, for example "a/b" is sent as "a%2Fb".
            urlBuilder_.Append(Uri.EscapeDataString(objectId.ToString())).Append("/").Append(Uri.EscapeDataString("attributes")).Append("/").Append(Uri.EscapeDataString(attributeName)).Append("/").Append(Uri.EscapeDataString("text-plain-value"));
            
            return await HttpGetAsync<AttributeTextPlainValueDto>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Получить plain формат как в глоде</summary>
        /// <param name="linkId">Id ссылки</param>
        /// <param name="attributeName">Имя атрибута</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<AttributeTextPlainValueDto> TextPlainValue2Async(int linkId, string attributeName)
        {
            return TextPlainValue2Async(linkId, attributeName, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Получить plain формат как в глоде</summary>
        /// <param name="linkId">Id ссылки</param>
        /// <param name="attributeName">Имя атрибута</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<AttributeTextPlainValueDto> TextPlainValue2Async(int linkId, string attributeName, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "links")).Append("/");
            // Same path layout as TextPlainValueAsync, but rooted at "links" and keyed by the link
            // id instead of the object id.
            urlBuilder_.Append(Uri.EscapeDataString(linkId.ToString())).Append("/").Append(Uri.EscapeDataString("attributes")).Append("/").Append(Uri.EscapeDataString(attributeName)).Append("/").Append(Uri.EscapeDataString("text-plain-value"));
            
            return await HttpGetAsync<AttributeTextPlainValueDto>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Получить информацию о владельце версий</summary>
        /// <param name="body">Идентификаторы версий объектов</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<GetInfoAboutOwnerOutputDto>> GetInfoAboutOwnerAsync(GetInfoAboutOwnerInputDto body)
        {
            return GetInfoAboutOwnerAsync(body, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить информацию о владельце версий</summary>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetInfoAboutOwnerOutputDto>> GetInfoAboutOwnerAsync(GetInfoAboutOwnerInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // Version ids are posted in the body; the reply holds owner info per version.
            return await HttpPostAsync<ICollection<GetInfoAboutOwnerOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-info-about-owner"), body, cancellationToken);
        }
    
        /// <summary>Получить указанный список версий для данного типа</summary>
        /// <param name="id">Идентификатор объекта</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<GetVersionListByMainIdOutputDto>> ByMainAsync(int id)
        {
            return ByMainAsync(id, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить указанный список версий для данного типа</summary>
        /// <param name="id">Идентификатор объекта</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetVersionListByMainIdOutputDto>> ByMainAsync(int id, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "by-main")).Append("/");
            // The id is placed in the path rather than the query, giving ".../by-main/42" for id
            // 42.
            urlBuilder_.Append(Uri.EscapeDataString(id.ToString()));
            
            return await HttpGetAsync<ICollection<GetVersionListByMainIdOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Получить полное дерево</summary>
        /// <param name="ids">Id объекта</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<GetFullTreeOutputDto>> GetFullTreeAsync(string ids, int parameters)
        {
            return GetFullTreeAsync(ids, parameters, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Получить полное дерево</summary>
        /// <param name="ids">Id объекта</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetFullTreeOutputDto>> GetFullTreeAsync(string ids, int parameters, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-full-tree?"));
            // ids is escaped as one value, so a comma list is sent with encoded commas.
            urlBuilder_.Append(Uri.EscapeDataString("ids") + "=").Append(Uri.EscapeDataString(ids)).Append("&");
            urlBuilder_.Append(Uri.EscapeDataString("parameters") + "=").Append(Uri.EscapeDataString(ConvertToString(parameters, System.Globalization.CultureInfo.InvariantCulture)));
   
            return await HttpGetAsync<ICollection<GetFullTreeOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    
        /// <summary>Получить информацию по связям</summary>
        /// <param name="mode">Вариант собираемой информации<para>1 - General самый обычный</para><para>2 - LinksBetwenEntries потомки спецификации</para></param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<object>> GetInfoAboutLinksByIdsAsync(System.Collections.Generic.IEnumerable<int> linkIds, int mode)
        {
            return GetInfoAboutLinksByIdsAsync(linkIds, mode, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получить информацию по связям</summary>
        /// <param name="mode">Вариант собираемой информации<para>1 - General самый обычный</para><para>2 - LinksBetwenEntries потомки спецификации</para></param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<object>> GetInfoAboutLinksByIdsAsync(System.Collections.Generic.IEnumerable<int> linkIds, int mode, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-info-about-links-by-ids?"));
            urlBuilder_.Append(Uri.EscapeDataString("mode") + "=").Append(Uri.EscapeDataString(ConvertToString(mode, System.Globalization.CultureInfo.InvariantCulture)));
            // Each link id becomes its own "linkIds=" pair after mode, so [3, 4] adds
            // "&linkIds=3&linkIds=4". An empty sequence sends mode alone.
            foreach (var _item in linkIds)
            {
                urlBuilder_.Append('&').Append(Uri.EscapeDataString("linkIds") + "=").Append(Uri.EscapeDataString(ConvertToString(_item, System.Globalization.CultureInfo.InvariantCulture)));
            }
    
            // As in GetInfoAboutVersionAsync, the mode chooses the reply DTO type. Mode 1 and mode
            // 2 are the only values that send a request, and any other value throws before the
            // call.
            var result = mode switch
            {
                1 => (await HttpGetAsync<ICollection<GetInfoAboutLinkMode1OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                2 => (await HttpGetAsync<ICollection<GetInfoAboutLinkMode2OutputDto>>(urlBuilder_.ToString(), cancellationToken)).OfType<object>().ToList(),
                _ => throw new System.InvalidOperationException(Resources.ModeIsNotSupported),
            };
            // Callers must cast the elements back to GetInfoAboutLinkMode1OutputDto or
            // GetInfoAboutLinkMode2OutputDto according to the mode they passed. Null elements have
            // already been dropped by OfType.
            return result;
        }
        
        /// <summary>Получает информацию о связанных входах на которые ссылается переданный массив ids</summary>
        /// <param name="linkIds">Массив идентификаторов связей, необходимо прочитать связи входов</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<GetLinkEntriesOutputDto>> GetLinksEntriesAsync(System.Collections.Generic.IEnumerable<int> linkIds)
        {
            return GetLinksEntriesAsync(linkIds, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Получает информацию о связанных входах на которые ссылается переданный массив ids</summary>
        /// <param name="linkIds">Массив идентификаторов связей, необходимо прочитать связи входов</param>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetLinkEntriesOutputDto>> GetLinksEntriesAsync(System.Collections.Generic.IEnumerable<int> linkIds, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "links-entries?"));
            // Each pair is written with a trailing '&', so [3, 4] gives "linkIds=3&linkIds=4&". An
            // empty sequence leaves the URL ending in "links-entries?".
            foreach (var _item in linkIds)
            {
                urlBuilder_.Append(Uri.EscapeDataString("linkIds") + "=").Append(Uri.EscapeDataString(ConvertToString(_item, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            }
    
            return await HttpGetAsync<ICollection<GetLinkEntriesOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
        
        /// <summary>Возвращает Attribute значения входов по переданному массиву id</summary>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public System.Threading.Tasks.Task<ICollection<GetLinkEntryAttributesOutputDto>> GetLinksEntriesAttributesAsync(System.Collections.Generic.IEnumerable<int> linkEntryIds)
        {
            return GetLinksEntriesAttributesAsync(linkEntryIds, System.Threading.CancellationToken.None);
        }
    
        /// <summary>Возвращает Attribute значения входов по переданному массиву id</summary>
        /// <param name="cancellationToken">Токен, управляющий отменой операции</param>
        /// <returns>Успешный запрос</returns>
        /// <exception cref="LoodsmanClientException">Сервер возвращает состояние с кодом: "500". Описание: "Внутренняя ошибка сервера". </exception>
        public async System.Threading.Tasks.Task<ICollection<GetLinkEntryAttributesOutputDto>> GetLinksEntriesAttributesAsync(System.Collections.Generic.IEnumerable<int> linkEntryIds, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "links-entries/attribute-values?"));
            // Same repeated-key layout as GetLinksEntriesAsync, using the key "linkEntryIds". Each
            // pair ends with '&', and an empty sequence sends no key at all.
            foreach (var _item in linkEntryIds)
            {
                urlBuilder_.Append(Uri.EscapeDataString("linkEntryIds") + "=").Append(Uri.EscapeDataString(ConvertToString(_item, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            }
    
            return await HttpGetAsync<ICollection<GetLinkEntryAttributesOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }
    }
}
