namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Конфигурация объекта
    /// </summary>
    public class LoodsmanObjectConfigurationClient : LoodsmanClientBase
    {
        /// <summary>
        /// Every endpoint below is a relative segment joined onto this base, so all requests go to
        /// the base URL followed by "ObjectConfiguration/".
        /// </summary>
        public LoodsmanObjectConfigurationClient(string baseUrl, System.Net.Http.HttpClient httpClient)
        : base(UrlHelpers.Concat(baseUrl, "ObjectConfiguration"), httpClient)
        {
        }

        /// <summary>Использовать ли текущую конфигурацию

        /// </summary>
        public System.Threading.Tasks.Task<bool> IsUseCurrentConfigAsync()
        {
            // Each overload without a token passes CancellationToken.None, so the call cannot be
            // cancelled by the caller and runs until HttpClient's own timeout or completion.
            return IsUseCurrentConfigAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>Использовать ли текущую конфигурацию

        /// </summary>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<bool> IsUseCurrentConfigAsync(System.Threading.CancellationToken cancellationToken)
        {
            // The builder holds only the fixed path here; it has the same shape as the
            // query-string methods but appends no parameters.
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "is-use-current-config"));
            // The response body is deserialized straight into a bool, so a server reply that is
            // not a JSON boolean surfaces as an error from HttpGetAsync rather than as false.
            return await HttpGetAsync<bool>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>Включить/выключить использование текущей конфигурации

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task UseCurrentConfigAsync(UseCurrentConfigInputDto body)
        {
            return UseCurrentConfigAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Включить/выключить использование текущей конфигурации

        /// </summary>
        /// <param name="body"></param>
        /// <returns>No Content</returns>
        public async System.Threading.Tasks.Task UseCurrentConfigAsync(UseCurrentConfigInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The on/off choice travels in the body DTO, and no value is returned; success is
            // signalled only by the absence of an exception.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "use-current-config"), body, cancellationToken);
        }

        /// <summary>Получить текущую конфигурацию

        /// </summary>
        public System.Threading.Tasks.Task<GetCurrentConfigOutputDto> GetCurrentConfigAsync()
        {
            return GetCurrentConfigAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>Получить текущую конфигурацию

        /// </summary>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<GetCurrentConfigOutputDto> GetCurrentConfigAsync(System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-current-config"));
            return await HttpGetAsync<GetCurrentConfigOutputDto>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>Получить объекты в текущей конфигурации

        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetCurrentConfigObjectsOutputDto>> GetCurrentConfigObjectsAsync()
        {
            return GetCurrentConfigObjectsAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>Получить объекты в текущей конфигурации

        /// </summary>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetCurrentConfigObjectsOutputDto>> GetCurrentConfigObjectsAsync(System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-current-config-objects"));
            return await HttpGetAsync<System.Collections.Generic.ICollection<GetCurrentConfigObjectsOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>Установить текущую конфигурацию

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task SetCurrentConfigAsync(SetCurrentConfigInputDto body)
        {
            return SetCurrentConfigAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Установить текущую конфигурацию

        /// </summary>
        /// <param name="body"></param>
        /// <returns>No Content</returns>
        public async System.Threading.Tasks.Task SetCurrentConfigAsync(SetCurrentConfigInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "set-current-config"), body, cancellationToken);
        }

        /// <summary>Очистить текущую конфигурацию

        /// </summary>
        public System.Threading.Tasks.Task ClearCurrentConfigAsync()
        {
            return ClearCurrentConfigAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>Очистить текущую конфигурацию

        /// </summary>
        /// <returns>No Content</returns>
        public async System.Threading.Tasks.Task ClearCurrentConfigAsync(System.Threading.CancellationToken cancellationToken)
        {
            // This endpoint takes no input, so an empty string is posted as the body just to
            // satisfy HttpPostAsync's body parameter.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "clear-current-config"), string.Empty, cancellationToken);
        }

        /// <summary>Удалить вариант конфигурации

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task DelConfigVariantAsync(DelConfigVariantInputDto body)
        {
            return DelConfigVariantAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Удалить вариант конфигурации

        /// </summary>
        /// <param name="body"></param>
        /// <returns>No Content</returns>
        public async System.Threading.Tasks.Task DelConfigVariantAsync(DelConfigVariantInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // Deletion sends its input as a body on an HTTP DELETE rather than in the query
            // string, so the server must accept DELETE bodies for the variant to be identified.
            await HttpDeleteAsync(UrlHelpers.Concat(BaseUrl, "del-config-variant"), body, cancellationToken);
        }

        /// <summary>Получить объекты, в которых познакомился ит. изменения

        /// </summary>
        /// <param name="changeGroupId">Идентификатор литерной копии изменений</param>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetObjectsForChangeGroupOutputDto>> GetObjectsForChangeGroupAsync(int changeGroupId)
        {
            return GetObjectsForChangeGroupAsync(changeGroupId, System.Threading.CancellationToken.None);
        }

        /// <summary>Получить объекты, в которых познакомился ит. изменения

        /// </summary>
        /// <param name="changeGroupId">Идентификатор литерной копии изменений</param>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetObjectsForChangeGroupOutputDto>> GetObjectsForChangeGroupAsync(int changeGroupId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // The trailing "?" is part of the segment passed to Concat, so the query parameter is
            // appended directly after it with no separator of its own.
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-objects-for-change-group?"));
            // Both the name and the value are escaped, and the int is formatted with the invariant
            // culture so that the digits never pick up culture-specific characters. For example,
            // changeGroupId 42 yields "...get-objects-for-change-group?changeGroupId=42".
            urlBuilder_.Append(System.Uri.EscapeDataString("changeGroupId") + "=").Append(System.Uri.EscapeDataString(ConvertToString(changeGroupId, System.Globalization.CultureInfo.InvariantCulture)));
            return await HttpGetAsync<System.Collections.Generic.ICollection<GetObjectsForChangeGroupOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>Присоединить объект к литерной копии изменений

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task SetChangeGroupForObjAsync(SetChangeGroupForObjInputDto body)
        {
            return SetChangeGroupForObjAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Присоединить объект к литерной копии изменений

        /// </summary>
        /// <param name="body"></param>
        /// <returns>No Content</returns>
        public async System.Threading.Tasks.Task SetChangeGroupForObjAsync(SetChangeGroupForObjInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // Attaching uses POST with the object and change-group identifiers carried in the body
            // DTO.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "set-change-group-for-obj"), body, cancellationToken);
        }

        /// <summary>Открепить объект к литерной копии изменений

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task DropChangeGroupForObjAsync(DropChangeGroupForObjInputDto body)
        {
            return DropChangeGroupForObjAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Открепить объект к литерной копии изменений

        /// </summary>
        /// <param name="body"></param>
        /// <returns>No Content</returns>
        public async System.Threading.Tasks.Task DropChangeGroupForObjAsync(DropChangeGroupForObjInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // This call targets the same "del-config-variant" endpoint as DelConfigVariantAsync,
            // so the server receives a DropChangeGroupForObjInputDto body at that address.
            await HttpDeleteAsync(UrlHelpers.Concat(BaseUrl, "del-config-variant"), body, cancellationToken);
        }

        /// <summary>Получить варианты/литерные копии конфигурации изделия, в которых познакомился ит. изменения

        /// </summary>
        /// <param name="linkId">Идентификатор структурной связи с изменениями</param>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetVariantsForLinkOutputDto>> GetVariantsForLinkAsync(int linkId)
        {
            return GetVariantsForLinkAsync(linkId, System.Threading.CancellationToken.None);
        }

        /// <summary>Получить варианты/литерные копии конфигурации изделия, в которых познакомился ит. изменения

        /// </summary>
        /// <param name="linkId">Идентификатор структурной связи с изменениями</param>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetVariantsForLinkOutputDto>> GetVariantsForLinkAsync(int linkId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-variants-for-link?"));
            // linkId is formatted invariantly and escaped, giving for example
            // "get-variants-for-link?linkId=7" for linkId 7.
            urlBuilder_.Append(System.Uri.EscapeDataString("linkId") + "=").Append(System.Uri.EscapeDataString(ConvertToString(linkId, System.Globalization.CultureInfo.InvariantCulture)));
            return await HttpGetAsync<System.Collections.Generic.ICollection<GetVariantsForLinkOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>Получить объекты, которые познакомились с изменениями заданных вариантов/литерных копий конфигурации

        /// </summary>
        /// <param name="variantsIds"></param>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetObjectsForVariantsOutputDto>> GetObjectsForVariantsAsync(string variantsIds)
        {
            return GetObjectsForVariantsAsync(variantsIds, System.Threading.CancellationToken.None);
        }

        /// <summary>Получить объекты, которые познакомились с изменениями заданных вариантов/литерных копий конфигурации

        /// </summary>
        /// <param name="variantsIds"></param>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetObjectsForVariantsOutputDto>> GetObjectsForVariantsAsync(string variantsIds, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-objects-for-variants?"));
            // variantsIds is passed through as one string, so any list separators it contains are
            // percent-escaped together with the value; the server must split the list itself. A
            // null string goes to ConvertToString as it stands.
            urlBuilder_.Append(System.Uri.EscapeDataString("variantsIds") + "=").Append(System.Uri.EscapeDataString(ConvertToString(variantsIds, System.Globalization.CultureInfo.InvariantCulture)));
            return await HttpGetAsync<System.Collections.Generic.ICollection<GetObjectsForVariantsOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>Сформировать список конфигураций

        /// </summary>
        /// <param name="versionId">Версия объекта</param>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetObjectConfigListOutputDto>> GetObjectConfigListAsync(int versionId)
        {
            return GetObjectConfigListAsync(versionId, System.Threading.CancellationToken.None);
        }

        /// <summary>Сформировать список конфигураций

        /// </summary>
        /// <param name="versionId">Версия объекта</param>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetObjectConfigListOutputDto>> GetObjectConfigListAsync(int versionId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-object-config-list?"));
            // versionId identifies an object version, not a configuration. The list returned is
            // for that version, for example "get-object-config-list?versionId=15".
            urlBuilder_.Append(System.Uri.EscapeDataString("versionId") + "=").Append(System.Uri.EscapeDataString(ConvertToString(versionId, System.Globalization.CultureInfo.InvariantCulture)));
            return await HttpGetAsync<System.Collections.Generic.ICollection<GetObjectConfigListOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>Создать конфигурацию объекта

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task<int> CreateObjectConfigAsync(CreateObjectConfigInputDto body)
        {
            return CreateObjectConfigAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Создать конфигурацию объекта

        /// </summary>
        /// <param name="body"></param>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<int> CreateObjectConfigAsync(CreateObjectConfigInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The int returned is the server's response body, read as the new configuration's
            // identifier; it is needed later for GetObjectConfigAsync or DropObjectConfigAsync.
            return await HttpPostAsync<int>(UrlHelpers.Concat(BaseUrl, "create-object-config"), body, cancellationToken);
        }

        /// <summary>Удалить конфигурацию объекта

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task DropObjectConfigAsync(DropObjectConfigInputDto body)
        {
            return DropObjectConfigAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Удалить конфигурацию объекта

        /// </summary>
        /// <param name="body"></param>
        /// <returns>No Content</returns>
        public async System.Threading.Tasks.Task DropObjectConfigAsync(DropObjectConfigInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // Like the other deletes, this one sends its DTO as the body of a DELETE request.
            await HttpDeleteAsync(UrlHelpers.Concat(BaseUrl, "drop-object-config"), body, cancellationToken);
        }

        /// <summary>Получить состав конфигурации объекта

        /// </summary>
        /// <param name="configId">Идентификатор конфигурации</param>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetObjectConfigOutputDto>> GetObjectConfigAsync(int configId)
        {
            return GetObjectConfigAsync(configId, System.Threading.CancellationToken.None);
        }

        /// <summary>Получить состав конфигурации объекта

        /// </summary>
        /// <param name="configId">Идентификатор конфигурации</param>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<GetObjectConfigOutputDto>> GetObjectConfigAsync(int configId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-object-config?"));
            // configId is expected to be a value such as the one returned by
            // CreateObjectConfigAsync; it is sent as "get-object-config?configId=N".
            urlBuilder_.Append(System.Uri.EscapeDataString("configId") + "=").Append(System.Uri.EscapeDataString(ConvertToString(configId, System.Globalization.CultureInfo.InvariantCulture)));
            return await HttpGetAsync<System.Collections.Generic.ICollection<GetObjectConfigOutputDto>>(urlBuilder_.ToString(), cancellationToken);
        }

        /// <summary>Создать набор изменений

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task<int> NewChangeGroup2Async(NewChangeGroup2InputDto body)
        {
            return NewChangeGroup2Async(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Создать набор изменений

        /// </summary>
        /// <param name="body"></param>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<int> NewChangeGroup2Async(NewChangeGroup2InputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The result code is read from the response body as an int. The "2" in the route and
            // the method name belongs to the server endpoint's name.
            return await HttpPostAsync<int>(UrlHelpers.Concat(BaseUrl, "new-change-group-2"), body, cancellationToken);
        }

        /// <summary>Создать вариант изменений

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task<int> NewChangeVariant2Async(NewChangeVariant2InputDto body)
        {
            return NewChangeVariant2Async(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Создать вариант изменений

        /// </summary>
        /// <param name="body"></param>
        /// <returns>Success</returns>
        public async System.Threading.Tasks.Task<int> NewChangeVariant2Async(NewChangeVariant2InputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The new variant's int result comes from the response body, in the same way as for
            // NewChangeGroup2Async.
            return await HttpPostAsync<int>(UrlHelpers.Concat(BaseUrl, "new-change-variant-2"), body, cancellationToken);
        }

        /// <summary>Результат:
        /// 1 - Добавление выполнено
        /// 3 - Проверки не пройдены (не все элементы фильтра сохранены)
        /// 5 - Данный вариант изменений недоступен для объекта
        /// 100 - Доступ к объекту запрещен

        /// </summary>
        /// <param name="body"></param>
        public System.Threading.Tasks.Task AddMemberToChangeVariantAsync(AddMemberToChangeVariantInputDto body)
        {
            // The summary lists result codes 1, 3, 5 and 100, but this method returns a plain
            // Task. No code reaches the caller, and any outcome is seen only through whatever
            // HttpPostAsync does with the response.
            return AddMemberToChangeVariantAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>Результат:
        /// 1 - Добавление выполнено
        /// 3 - Проверки не пройдены (не все элементы фильтра сохранены)
        /// 5 - Данный вариант изменений недоступен для объекта
        /// 100 - Доступ к объекту запрещен
        /// </summary>
        /// <param name="body"></param>
        /// <returns>No Content</returns>
        public async System.Threading.Tasks.Task AddMemberToChangeVariantAsync(AddMemberToChangeVariantInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The response body is not read here, so the numeric codes listed in the summary are
            // not available from this call.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "add-member-to-change-variant"), body, cancellationToken);
        }
    }
}
