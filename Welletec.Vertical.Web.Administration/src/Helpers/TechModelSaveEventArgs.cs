/*
 * Carries a saved model and its database name. ActionsManager caches the model under a key built
 * from that name.
 */
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web.Administration.Helpers
{
    public class TechModelSaveEventArgs
    {
        public TechModelSaveEventArgs(string databaseName, ITechModel model)
        {
            DatabaseName = databaseName;
            Model = model;
        }

        public string DatabaseName { get; set; }
        public ITechModel Model { get; set; }
    }
}
