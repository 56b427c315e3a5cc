namespace Welletec.Vertical.Web.Administration {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public static class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   Gets or sets the <see cref="System.Globalization.CultureInfo"/> for the
        ///   current thread.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(Resources));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Метод для получения текста ресурса с поддержкой значения по умолчанию для CodeCoverage
        /// </summary>
        /// <param name="resourceKey">Ключ ресурса</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        private static string GetString(string resourceKey, string defaultValue = null)
        {
            return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distributive settings file was not found..
        /// </summary>
        public static string DistributiveSettingsFileNotFound {
            get {
                return GetString("DistributiveSettingsFileNotFound", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not restore settings.
        /// </summary>
        public static string CantRestoreSettings {
            get {
                return GetString("CantRestoreSettings", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not import model.
        /// </summary>
        public static string CantImportModel {
            get {
                return GetString("CantImportModel", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download the model from a file.
        /// </summary>
        public static string DownloadModelFromFile {
            get {
                return GetString("DownloadModelFromFile", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download presentation models from a file.
        /// </summary>
        public static string DownloadPresentationModelsFromFile {
            get {
                return GetString("DownloadPresentationModelsFromFile",string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download presentation models from a file.
        /// </summary>
        public static string DownloadSettingsModelsFromFile {
            get {
                return GetString("DownloadSettingsModelsFromFile", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download tree configurations from a file.
        /// </summary>
        public static string DownloadTreeConfigurationsFromFile {
            get {
                return GetString("DownloadTreeConfigurationsFromFile", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Processing model import....
        /// </summary>
        public static string ProcessingImportModel {
            get {
                return GetString("ProcessingImportModel", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save the model on the server.
        /// </summary>
        public static string ProcessingSaveModel {
            get {
                return GetString("ProcessingSaveModel", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tt is not allowed to run more than one administration process..
        /// </summary>
        public static string ItIsNotAllowedToRunMoreThanOneAdministrationProcess {
            get {
                return GetString("ItIsNotAllowedToRunMoreThanOneAdministrationProcess", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save the presentation models on the server.
        /// </summary>
        public static string ProcessingSavePresentationModels {
            get {
                return GetString("ProcessingSavePresentationModels", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save the tree configurations on the server.
        /// </summary>
        public static string ProcessingSaveTreeConfigurations {
            get {
                return GetString("ProcessingSaveTreeConfigurations", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save the settings on the server.
        /// </summary>
        public static string ProcessingSaveSettings {
            get {
                return GetString("ProcessingSaveSettings", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distributive presentation model file was not found..
        /// </summary>
        public static string DistributivePresentationModelFileNotFound {
            get {
                return GetString("DistributivePresentationModelFileNotFound", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not restore presentation model.
        /// </summary>
        public static string CantRestorePresentationModel {
            get {
                return GetString("CantRestorePresentationModel", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distributive model file was not found..
        /// </summary>
        public static string DistributiveModelFileNotFound {
            get {
                return GetString("DistributiveModelFileNotFound", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receiving info about sessions.
        /// </summary>
        public static string ReceiveingSessionInfo {
            get {
                return GetString("ReceiveingSessionInfo",string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not restore model.
        /// </summary>
        public static string CantRestoreModel {
            get {
                return GetString("CantRestoreModel", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not get model from the specified storage..
        /// </summary>
        public static string CantGetModelFromStorage {
            get {
                return GetString("CantGetModelFromStorage", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown administration action type..
        /// </summary>
        public static string UnknownAdministrationActionType {
            get {
                return GetString("UnknownAdministrationActionType", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No anoher action was running..
        /// </summary>
        public static string NoAnyActionStarted {
            get {
                return GetString("NoAnyActionStarted", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to write Vertical global settings.
        /// </summary>
        public static string FailedToWriteVerticalGlobalSettings {
            get {
                return GetString("FailedToWriteVerticalGlobalSettings", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restoring settings.
        /// </summary>
        public static string RestoreSettings {
            get {
                return GetString("RestoreSettings", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restoring model.
        /// </summary>
        public static string RestoreModel {
            get {
                return GetString("RestoreModel", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restoring presentation models.
        /// </summary>
        public static string RestorePresentationModels {
            get {
                return GetString("RestorePresentationModels", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database.
        /// </summary>
        public static string DatabaseName {
            get {
                return GetString("DatabaseName", string.Empty);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to User ID.
        /// </summary>
        public static string UserGuidId {
            get {
                return GetString("UserGuidId", string.Empty);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Authorisation token.
        /// </summary>
        public static string AccessToken {
            get {
                return GetString("AccessToken", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallel process already started..
        /// </summary>
        public static string ActionAlreadyStarted {
            get {
                return GetString("ActionAlreadyStarted", string.Empty);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to run action &quot;{0}&quot;.
        /// </summary>
        public static string ActionProcessError {
            get {
                return GetString("ActionProcessError", string.Empty);
            }
        }
    }
}
