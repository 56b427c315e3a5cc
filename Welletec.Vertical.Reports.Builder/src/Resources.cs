using System;
using System.Globalization;
using System.Resources;

namespace Welletec.Vertical.Reports.Builder
{
    public static class Resources
    {
        private static ResourceManager? _ResourceManager;

        /// <summary>
        /// Null means the current UI culture is used for lookups.
        /// </summary>
        internal static CultureInfo? Culture { get; set; }

        /// <summary>
        /// Created lazily on first access, without locking.
        /// </summary>
        public static ResourceManager ResourceManager => _ResourceManager ??= new ResourceManager(typeof(Resources));

        /// <summary>
        /// A missing key returns defaultValue. Both properties pass an empty string, so they never
        /// return null.
        /// </summary>
        private static string GetString(string resourceKey, string? defaultValue = null) =>
            ResourceManager.GetString(resourceKey, Culture) ?? defaultValue!;

        /// <summary>
        /// Looks up a localized string similar to Не удалось загрузить документ шаблона отчёта {0}..
        /// </summary>
        public static string FailedToLoadReportTemplateDocument => GetString("FailedToLoadReportTemplateDocument", String.Empty);
        
        /// <summary>
        /// Looks up a localized string similar to Комплект документации не содержит изменений.
        /// </summary>
        public static string DocumentsPackageNotContainsChanging => GetString("DocumentsPackageNotContainsChanging", String.Empty);
    }
}
