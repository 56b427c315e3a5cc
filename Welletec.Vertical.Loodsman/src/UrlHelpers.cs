/*
 * Joins URL segments with exactly one slash at each join by trimming slashes only where two parts
 * meet.
 */
namespace Welletec.Vertical.Loodsman
{
    public static class UrlHelpers
    {
        public static string Concat(string first, string second) {
            var builder = new System.Text.StringBuilder();
            // Example: Concat("api/", "/Auth") trims to "api" and "Auth", giving "api/Auth"; a
            // trailing slash on the second part is kept.
            builder.Append(first.TrimEnd('/')).Append("/").Append(second.TrimStart('/'));
            return builder.ToString();
        }

        public static string Concat(string first, params string[] next) {
            var builder = new System.Text.StringBuilder();
            builder.Append(first.TrimEnd('/'));

            // Each further part gets one leading slash, so ("api", "a", "/b") gives "api/a/b"; an
            // empty array returns first without its trailing slashes.
            foreach (var part in next) {
                builder.Append("/").Append(part.TrimStart('/'));
            }

            return builder.ToString();
        }
    }
}
