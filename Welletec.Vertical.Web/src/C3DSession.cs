/*
 * Holds a session id and a list of model strings, both starting empty; without JSON attributes,
 * their wire names follow the serializer options.
 */
using System.Collections.Generic;

namespace Welletec.Vertical.Web
{
    public class C3DSession
    {
        #region Properties

        public string Id { get; set; }

        public List<string> Models { get; set; }
        #endregion 

        #region Constructors

        public C3DSession()
        {
            Id= string.Empty;
            Models = new List<string>();
        }
        #endregion
    }
}
