/*
 * Serves localized names for thread engagement length groups through a lazily created
 * ResourceManager, returning an empty string when a key has no resource.
 */
using System.Globalization;
using System.Resources;

namespace Welletec.Vertical.ReferenceData
{
    public static class Resources
    {
        private static ResourceManager _ResourceManager;

        /// <summary>
        /// Null by default, and in that case ResourceManager.GetString looks values up in the
        /// current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        public static ResourceManager ResourceManager => _ResourceManager ??= new ResourceManager(typeof(Resources));

        /// <summary>
        /// Returns defaultValue when the lookup yields null; every property below passes
        /// string.Empty, so none of them returns null.
        /// </summary>
        private static string GetString(string resourceKey, string defaultValue = null) => ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;

        public static string ThreadingLengthGroup_None => GetString("ThreadingLengthGroup_None", string.Empty);

        public static string ThreadingLengthGroup_Small => GetString("ThreadingLengthGroup_Small", string.Empty);

        public static string ThreadingLengthGroup_Normal => GetString("ThreadingLengthGroup_Normal", string.Empty);

        public static string ThreadingLengthGroup_Large => GetString("ThreadingLengthGroup_Large", string.Empty);
    }
}
