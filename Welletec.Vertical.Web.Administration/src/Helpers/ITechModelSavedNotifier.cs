/*
 * Exposes one nullable event whose handlers receive a TechModelSaveEventArgs.
 */
using System;
namespace Welletec.Vertical.Web.Administration.Helpers;

public interface ITechModelSavedNotifier {
    event Action<TechModelSaveEventArgs>? TechModelSaved;
}
