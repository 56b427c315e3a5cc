/*
 * Shared constants: HTTP header names and a batch size; ActionBase adds the database header to
 * Loodsman requests.
 */
namespace Welletec.Applications.Configurator
{
	internal static class Globals
	{
		public static readonly string CommonAuthHeader = "authorization";
		public static readonly string LoodsmanAuthHeader = "web-loodsman-session";
		public static readonly string LoodsmanDatabaseHeader = "x-loodsman-db-name";
		public static readonly int BatchSize = 10;
	}
}
