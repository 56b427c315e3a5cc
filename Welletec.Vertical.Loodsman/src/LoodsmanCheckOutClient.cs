using System;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Threading;
namespace Welletec.Vertical.Loodsman
{
    ///<summary>
    /// Методы для выполнения отчужденных объектов.
    ///</summary>
    public class LoodsmanCheckOutClient : LoodsmanClientBase 
    {
        /// <summary>
        /// Every route of this client is built under the "CheckOut" segment, which is appended here
        /// to whatever base the caller passes, so the caller must not include it in baseUrl.
        /// </summary>
        public LoodsmanCheckOutClient(string baseUrl, System.Net.Http.HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "CheckOut"), httpClient)
        {
        }

        /// <summary>
        /// Выполнить отчужденный объект
        /// Если объекта в базе в режиме чтения с указанным именем и версией нет, а штатное отчуждение на клиенте включено, перед выполнением отчуждения объект будет получен в режиме чтения.
        /// Удалить выполняемые файлы можно, закрыв подключение к выполняемому объекту.
        /// Выполняемые файлы из рабочих директорий старых версий системы не удаляются.
        /// </summary>
        /// <param name="typeName">Имя типа объекта</param>
        /// <param name="productName">Имя объекта</param>
        /// <param name="versionNumber">Номер версии</param>
        /// <param name="mode">Режим выполнения:
        ///VIEW := 0
        ///EDIT := 1 (default)</param>
        public Task<string> CheckOutAsync(string typeName, string productName, string versionNumber, int? mode)
        {
            // The overloads without a token pass CancellationToken.None, so those requests can
            // only end when the HTTP call itself completes or fails.
            return CheckOutAsync(typeName,productName,versionNumber,mode,CancellationToken.None);
        }

        /// <summary>
        /// Выполнить отчужденный объект
        /// Если объекта в базе в режиме чтения с указанным именем и версией нет, а штатное отчуждение на клиенте включено, перед выполнением отчуждения объект будет получен в режиме чтения.
        /// Удалить выполняемые файлы можно, закрыв подключение к выполняемому объекту.
        /// Выполняемые файлы из рабочих директорий старых версий системы не удаляются.
        /// </summary>
        /// <param name="typeName">Имя типа объекта</param>
        /// <param name="productName">Имя объекта</param>
        /// <param name="versionNumber">Номер версии</param>
        /// <param name="mode">Режим выполнения:<br />VIEW := 0<br />EDIT := 1 (default)</param>
        public async Task<string> CheckOutAsync(string typeName, string productName, string versionNumber, int? mode, CancellationToken cancellationToken)
        {
            var _url = new System.Text.StringBuilder();
            // The query separator is part of the path segment given to Concat, so the parameters
            // below are appended directly after it with no further "?".
            _url.Append(UrlHelpers.Concat(BaseUrl, "check-out?"));
            // Names and values are both escaped with EscapeDataString and formatted with the
            // invariant culture, so a product or type name holding "&", "=" or spaces stays inside
            // its own parameter.
            _url.Append(Uri.EscapeDataString("typeName") + "=").Append(Uri.EscapeDataString(ConvertToString(typeName, CultureInfo.InvariantCulture))).Append("&");
            _url.Append(Uri.EscapeDataString("productName") + "=").Append(Uri.EscapeDataString(ConvertToString(productName, CultureInfo.InvariantCulture))).Append("&");
            // versionNumber is the last required parameter and has no trailing "&"; the separator
            // for the optional mode is added only inside the null check below.
            _url.Append(Uri.EscapeDataString("versionNumber") + "=").Append(Uri.EscapeDataString(ConvertToString(versionNumber, CultureInfo.InvariantCulture)));
            // When mode is null the parameter is left out of the query entirely, so the server
            // applies its own default rather than receiving an empty value.
            if (mode != null)
            {
                _url.Append("&");
                // With mode 0 the query ends with "...&versionNumber=1&mode=0".
                _url.Append(Uri.EscapeDataString("mode") + "=").Append(Uri.EscapeDataString(ConvertToString(mode, CultureInfo.InvariantCulture)));
            }

            // The response body is read as a string and returned as is.
            return await HttpGetAsync<string>(_url.ToString(), cancellationToken);
        }

        /// <summary>
        /// Подключить локальный каталог выполнения к базе.
        /// Если параметр checkOutName не задан, каталог выполнения будет указывать на ее корневую папку.
        /// Если указано неверное имя базы, вернется ошибка "Отчуждение не найдено".
        /// Если подключить каталог выполнения к не текущей базе (не активной в менеджере баз данных), отчуждение одного интерфейса (одной базы данных) в другом не будет отображаться. Но при попытке получить объект отчуждения, клиент автоматически перейдет в базу отчуждения, если выполнение возможно только в ней. Однако не рекомендуется запускать команды/действия клиента, не активируя базу отчуждения, т.к. поведение клиента может оказаться неожиданным (например, удалятся/добавятся кнопки, запрошенные с сервера из другой базы, переоткроются окна графического представления).
        /// </summary>
        /// <param name="checkOutName">Имя отчуждения</param>
        /// <param name="dbName">Наименование базы для подключения</param>
        /// <returns>Код статуса, который указывает, был ли подключен каталог выполнения:
        ///
        /// - 0 – успешно подключен;
        ///
        /// - 1 – каталог выполнения уже указывает на эту базу, поэтому не подключался повторно;
        ///
        /// - 2 – операция отменена пользователем;
        ///
        /// - 3 – база уже открыта в другом клиентском приложении.</returns>
        public Task<int> ConnectToCheckOutAsync(string checkOutName, string dbName)
        {
            return ConnectToCheckOutAsync(checkOutName,dbName,CancellationToken.None);
        }

        /// <summary>
        /// Подключить локальный каталог выполнения к базе.<br />Если параметр checkOutName не задан, каталог выполнения будет указывать на ее корневую папку.<br />Если указано неверное имя базы, вернется ошибка "Отчуждение не найдено".<br />Если подключить каталог выполнения к не текущей базе (не активной в менеджере баз данных), отчуждение одного интерфейса (одной базы данных) в другом не будет отображаться. Но при попытке получить объект отчуждения, клиент автоматически перейдет в базу отчуждения, если выполнение возможно только в ней. Однако не рекомендуется запускать команды/действия клиента, не активируя базу отчуждения, т.к. поведение клиента может оказаться неожиданным (например, удалятся/добавятся кнопки, запрошенные с сервера из другой базы, переоткроются окна графического представления).
        /// </summary>
        /// <param name="checkOutName">Имя отчуждения</param>
        /// <param name="dbName">Наименование базы для подключения</param>
        /// <returns>Код статуса, который указывает, был ли подключен каталог выполнения:<br /><br />- 0 – успешно подключен;<br /><br />- 1 – каталог выполнения уже указывает на эту базу, поэтому не подключался повторно;<br /><br />- 2 – операция отменена пользователем;<br /><br />- 3 – база уже открыта в другом клиентском приложении.</returns>
        public async Task<int> ConnectToCheckOutAsync(string checkOutName, string dbName, CancellationToken cancellationToken)
        {
            var _url = new System.Text.StringBuilder();
            // Both parameters are always sent, even when checkOutName is null or empty;
            // ConvertToString decides what text stands in for a missing value.
            _url.Append(UrlHelpers.Concat(BaseUrl, "connect-to-check-out?"));
            _url.Append(Uri.EscapeDataString("checkOutName") + "=").Append(Uri.EscapeDataString(ConvertToString(checkOutName, CultureInfo.InvariantCulture))).Append("&");
            _url.Append(Uri.EscapeDataString("dbName") + "=").Append(Uri.EscapeDataString(ConvertToString(dbName, CultureInfo.InvariantCulture)));

            // The integer result is the status code described above, so callers must check it
            // rather than rely on the call succeeding.
            return await HttpGetAsync<int>(_url.ToString(), cancellationToken);
        }

        /// <summary>
        /// Закрыть подключение к выполняемому объекту
        /// Из активной структуры будут удалены все объекты, относящиеся к выполнению (их представления в рабочей директории не будут удаляться).
        /// </summary>
        /// <param name="body"></param>
        public Task DisconnectCheckOutAsync(CheckOutInDbInputDto body)
        {
            return DisconnectCheckOutAsync(body,CancellationToken.None);
        }

        /// <summary>
        /// Закрыть подключение к выполняемому объекту<br />Из активной структуры будут удалены все объекты, относящиеся к выполнению (их представления в рабочей директории не будут удаляться).
        /// </summary>
        /// <param name="body"></param>
        public async Task DisconnectCheckOutAsync(CheckOutInDbInputDto body, CancellationToken cancellationToken)
        {
            // Disconnect, check-in, save and cancel all post the same CheckOutInDbInputDto shape,
            // each to its own route.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "disconnect-check-out"), body, cancellationToken);
        }

        /// <summary>
        /// Implements '/CheckOut/check-in-2'
        /// Завершить выполнение объекта
        /// После вызова команды:
        /// - Выполненные объекты обновятся согласно изменениям, произведенным в проекте на сервере и получат режим «чтение».
        /// - Все объекты, созданные вне выполнения, будут удалены. Еще раз заметим, что объект не удаляется. Нужно удалить только его представление из выполнения.
        /// - Локальные копии файлов (представлений), относящихся к выполнению, будут перезаписаны самыми последними версиями файлов с сервера. Если файл был отчужден в режиме чтения, перезапись произойдет только в том случае, если на сервере есть обновления файла, в режиме редактирования перезапись происходит всегда.
        /// Перед вызовом команды необходимо отменить все связанные с отчуждением диалоги клиента (например, диалог отчуждения или удаления объекта), иначе возможны ошибки.
        /// </summary>
        /// <param name="body"></param>
        public Task CheckIn2Async(CheckOutInDbInputDto body)
        {
            return CheckIn2Async(body,CancellationToken.None);
        }

        /// <summary>
        /// Implements '/CheckOut/check-in-2'<br />Завершить выполнение объекта<br />После вызова команды:<br />- Выполненные объекты обновятся согласно изменениям, произведенным в проекте на сервере и получат режим «чтение».<br />- Все объекты, созданные вне выполнения, будут удалены. Еще раз заметим, что объект не удаляется. Нужно удалить только его представление из выполнения.<br />- Локальные копии файлов (представлений), относящихся к выполнению, будут перезаписаны самыми последними версиями файлов с сервера. Если файл был отчужден в режиме чтения, перезапись произойдет только в том случае, если на сервере есть обновления файла, в режиме редактирования перезапись происходит всегда.<br />Перед вызовом команды необходимо отменить все связанные с отчуждением диалоги клиента (например, диалог отчуждения или удаления объекта), иначе возможны ошибки.
        /// </summary>
        /// <param name="body"></param>
        public async Task CheckIn2Async(CheckOutInDbInputDto body, CancellationToken cancellationToken)
        {
            // This route only sends the request; the client keeps no local state of its own about
            // the check-out, so nothing here changes after the call returns.
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "check-in-2"), body, cancellationToken);
        }

        /// <summary>
        /// Implements '/CheckOut/save-changes-2'
        /// Сохранить изменения
        /// Сохраняет объект «как есть» без получения с сервера обновлений проекта, если они есть.
        /// </summary>
        /// <param name="body"></param>
        public Task SaveChanges2Async(CheckOutInDbInputDto body)
        {
            return SaveChanges2Async(body,CancellationToken.None);
        }

        /// <summary>
        /// Implements '/CheckOut/save-changes-2'<br />Сохранить изменения<br />Сохраняет объект «как есть» без получения с сервера обновлений проекта, если они есть.
        /// </summary>
        /// <param name="body"></param>
        public async Task SaveChanges2Async(CheckOutInDbInputDto body, CancellationToken cancellationToken)
        {
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "save-changes-2"), body, cancellationToken);
        }

        /// <summary>
        /// Implements '/CheckOut/cancel-check-out-2'
        /// Отменить выполнение объекта
        /// Не сохраняет внесенные пользователем изменения и возвращает объект «как есть» с сервера.
        /// Все объекты, созданные вне выполнения, будут удалены. Еще раз заметим, что объект не удаляется. Нужно удалить только его представление из выполнения.
        /// Локальные копии файлов (представлений), относящихся к выполнению, будут перезаписаны самыми последними версиями файлов с сервера. Если файл был отчужден в режиме чтения, перезапись произойдет только в том случае, если на сервере есть обновления файла, в режиме редактирования перезапись происходит всегда.
        /// Перед вызовом команды необходимо отменить все связанные с отчуждением диалоги клиента (например, диалог отчуждения или удаления объекта), иначе возможны ошибки.
        /// </summary>
        /// <param name="body"></param>
        public Task CancelCheckOut2Async(CheckOutInDbInputDto body)
        {
            return CancelCheckOut2Async(body,CancellationToken.None);
        }

        /// <summary>
        /// Implements '/CheckOut/cancel-check-out-2'<br />Отменить выполнение объекта<br />Не сохраняет внесенные пользователем изменения и возвращает объект «как есть» с сервера.<br />Все объекты, созданные вне выполнения, будут удалены. Еще раз заметим, что объект не удаляется. Нужно удалить только его представление из выполнения.<br />Локальные копии файлов (представлений), относящихся к выполнению, будут перезаписаны самыми последними версиями файлов с сервера. Если файл был отчужден в режиме чтения, перезапись произойдет только в том случае, если на сервере есть обновления файла, в режиме редактирования перезапись происходит всегда.<br />Перед вызовом команды необходимо отменить все связанные с отчуждением диалоги клиента (например, диалог отчуждения или удаления объекта), иначе возможны ошибки.
        /// </summary>
        /// <param name="body"></param>
        public async Task CancelCheckOut2Async(CheckOutInDbInputDto body, CancellationToken cancellationToken)
        {
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "cancel-check-out-2"), body, cancellationToken);
        }

        /// <summary>
        /// Получить текущее отчуждение
        /// </summary>
        /// <returns>Идентификатор текущего отчуждения</returns>
        public Task<string> CurrentCheckOutAsync()
        {
            return CurrentCheckOutAsync(CancellationToken.None);
        }

        /// <summary>
        /// Получить текущее отчуждение
        /// </summary>
        /// <returns>Идентификатор текущего отчуждения</returns>
        public async Task<string> CurrentCheckOutAsync(CancellationToken cancellationToken)
        {
            // The route has no query, so Concat joins BaseUrl and the path directly.
            return await HttpGetAsync<string>(UrlHelpers.Concat(BaseUrl, "current-check-out"), cancellationToken);
        }

        /// <summary>
        /// Implements '/CheckOut/add-to-check-out'
        /// Добавить объект в выполнение
        /// </summary>
        /// <param name="body"></param>
        public Task AddToCheckOutAsync(AddToCheckOutInputDto body)
        {
            return AddToCheckOutAsync(body,CancellationToken.None);
        }

        /// <summary>
        /// Implements '/CheckOut/add-to-check-out'<br />Добавить объект в выполнение
        /// </summary>
        /// <param name="body"></param>
        public async Task AddToCheckOutAsync(AddToCheckOutInputDto body, CancellationToken cancellationToken)
        {
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, "add-to-check-out"), body, cancellationToken);
        }

        /// <summary>
        /// Implements '/CheckOut/{id}/name'
        /// Переименовать отчуждение
        /// </summary>
        /// <param name="body"></param>
        public Task NameAsync(int id, RenameCheckoutInputDto body)
        {
            return NameAsync(id, body,CancellationToken.None);
        }

        /// <summary>
        /// Implements '/CheckOut/{id}/name'<br />Переименовать отчуждение
        /// </summary>
        /// <param name="body"></param>
        public async Task NameAsync(int id, RenameCheckoutInputDto body, CancellationToken cancellationToken)
        {
            var _url = new System.Text.StringBuilder();
            // Unlike the other routes, this path is built by hand with a literal "/" rather than
            // through Concat; for id 42 it ends in ".../CheckOut/42/name", and the id is appended
            // in its default string form.
            _url.Append(BaseUrl).Append('/').Append(id).Append("/name");
            // This is the only call in this client that uses PUT.
            await HttpPutAsync(_url.ToString(), body,cancellationToken);
        }

        /// <summary>
        /// Снять программный разлок объекта (загатовка, часть выполнения было отчуждено без графического представления)
        /// </summary>
        /// <param name="id">idVersion объекта</param>
        public async Task UnlockObject(int id, CancellationToken cancellationToken)
        {
            // Params is always sent as 0, so callers cannot choose other unlock options through
            // this method.
            var body = new UnlockObjectInputDto { IdVersion = id, Params = 0 };
            // The string is interpolated but contains no placeholders, so the route is always the
            // fixed "unlock-object".
            await HttpPostAsync(UrlHelpers.Concat(BaseUrl, $"unlock-object"), body, cancellationToken);
        }
        /// <summary>
        /// Снять программный разлок объекта (загатовка, часть выполнения было отчуждено без графического представления)
        /// </summary>
        /// <param name="id">idVersion объекта</param>

        public Task UnlockObject(int id)
        {
            return UnlockObject(id, CancellationToken.None);
        }
    }
}
