/*
 * Holds process-wide settings shared across the server: supported cultures, fixed identifiers,
 * HTTP header and claim names, a batch size, one shared HTTP handler for per-request clients,
 * default JSON options, and the lookup of the COD path from the environment. Every field is static
 * and read-only, so all callers share the same instances.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace Welletec.Vertical.Web.Server
{
    internal static class Globals
    {
        public static readonly string[] SupportedCultures = new string[] { "ru" };
        public static readonly Guid AdministratorsRoleId = new Guid("8606E7B8-47E4-4CB6-AA29-F757E03492E8");
        public static readonly Guid VerticalId = new Guid("2199E8D6-5567-48E8-AC22-A70830571240");
        public static readonly Guid LoodsmanId = new Guid("AD4BD229-1559-433D-BC59-3ED93AA68CE3");
        public static readonly Guid PolynomId = new Guid("27188154-5086-4F1D-AE78-B63914F4ACC0");
        public static readonly Guid TempProductsKitId = new Guid("03C884E9-FA42-415F-ACC2-EC3DF0CEAE68");

        public static readonly string CommonAuthHeader = "authorization";
        public static readonly string LoodsmanAuthHeader = "web-loodsman-session";
        public static readonly string LoodsmanDatabaseHeader = "x-loodsman-db-name";
        public static readonly string VerticalContextHeader = "tech-data-context";
        public static readonly string WebServerRolesClaim = "role";

        public static readonly int BatchSize = 10;

        /// <summary>
        /// Общий обработчик соединений клиентов, создаваемых на каждый запрос (Loodsman, Полином,
        /// профили, Организация). Куки не хранятся, чтобы они не переходили между запросами разных
        /// пользователей.
        /// </summary>
        public static readonly SocketsHttpHandler RequestClientsHandler = new() { UseCookies = false };

        public static readonly JsonSerializerOptions DefaultJsonSerializerOptions = new()
        {
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic),
            WriteIndented = true
        };

        public static string GetCodPath()
        {
            // The machine-level variable takes precedence. The process-level one is read only when
            // the machine value is null or empty. If neither is set, the method returns an empty
            // string, never null.
            string codPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH", EnvironmentVariableTarget.Machine);
            if (string.IsNullOrEmpty(codPath))
                codPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH");
            return codPath ?? string.Empty;
        }
    }
}
