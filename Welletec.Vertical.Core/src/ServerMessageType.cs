/*
 * Codes for messages sent by the server. Several names share one value, so an alias such as
 * ModelChanged is equal to ModelSaved, and ToString on that value can return either name.
 */
namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Типы сообщений с сервера.
    /// </summary>
    public enum ServerMessageType
    {
        ModelSaved = 1,
        ModelChanged = ModelSaved, TechModel = ModelSaved,

        GlobalSettingsSaved = 2,
        GlobalSettingsChanged = GlobalSettingsSaved, Settings = GlobalSettingsSaved,

        #region Чекаут объекта

        /// <summary>
        /// Checkout events use 10 to 13, object events 101 to 112, and link events 201 to 204.
        /// </summary>
        CheckoutCreated = 10,
        CheckoutSaved = 11,
        CheckoutSaveChanges = CheckoutSaved,
        CheckoutSavedReturned = 12,
        CheckoutApplyChanges = CheckoutSavedReturned,
        CheckoutRejected = 13,
        CheckoutRejectChanges = CheckoutRejected,

        #endregion

        ObjectCreated = 101,

        ObjectDeleted = 102,

        ObjectPropertySaved = 103,

        ObjectAttributeSaved = 104,

        ObjectFileAdded = 111,

        ObjectFileDeleted = 112,

        LinkCreated = 201,

        LinkDeleted = 202,

        /// <summary>
        /// No member has the value 203.
        /// </summary>
        LinkAttributeSaved = 204
    }
}
