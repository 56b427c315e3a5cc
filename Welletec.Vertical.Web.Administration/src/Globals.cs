using Microsoft.Extensions.Logging;
using System;

namespace Welletec.Vertical.Web.Administration
{
    /// <summary>
    /// Header names are in lowercase. HTTP header names are case-insensitive, so the casing does
    /// not affect matching.
    /// </summary>
    internal static class Globals
    {
        /// <summary>
        /// Заголовок HTTP-запроса для передачи токена Common Server.
        /// </summary>
        public static readonly string CommonAuthHeader = "authorization";

        /// <summary>
        /// Заголовок HTTP-запроса для передачи имени базы данных.
        /// </summary>
        public static readonly string LoodsmanDatabaseHeader = "x-loodsman-db-name";

        /// <summary>
        /// Количество записей, добавляемых к базе.
        /// За раз передается не больше указанного количества записей,
        /// т.к. сервер не принимает запросы с большим объемом данных.
        /// </summary>
        public static readonly int BatchSize = 10;

        /// <summary>Идентификатор выделенного контекста Loodsman на СЕРВЕРЕ.</summary>
        public static readonly Guid LoodsmanId = Guid.Parse("AD4BD229-1559-433D-BC59-3ED93AA68CE3");
    }
}
