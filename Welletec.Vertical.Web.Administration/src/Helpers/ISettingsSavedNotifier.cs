/*
 * Exposes one nullable event whose handlers receive a SettingsSaveEventArgs.
 */
using System;
namespace Welletec.Vertical.Web.Administration.Helpers;

public interface ISettingsSavedNotifier {
    event Action<SettingsSaveEventArgs>? SettingsSaved;
}
