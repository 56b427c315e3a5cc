/*
 * Carries the name of the database whose settings an action saved.
 */
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web.Administration.Helpers
{
    public class SettingsSaveEventArgs
    {
        public SettingsSaveEventArgs(string databaseName)
        {
            DatabaseName = databaseName;
        }

        public string DatabaseName { get; set; }
    }
}
