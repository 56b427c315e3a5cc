namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Менеджер лицензий.
/// </summary>
internal static class LicenseManager
{
    #region Константы

    /// <summary>
    /// Номер продукта.
    /// </summary>
    private const int PRODUCT_NUMBER = 731;
    
    #endregion

    #region Поля

    /// <summary>
    /// Протект.
    /// </summary>
    private static Protect? _Protect;

    #endregion

    #region Методы

    /// <summary>
    /// Выполняет вход в сервер лицензий.
    /// </summary>
    /// <returns>
    /// Состояние лицензии.
    /// </returns>
    public static ProtectStatus Login()
    {
        // Если уже регистрировались
        if (_Protect is not null)
            // Возвращаем состояние
            return _Protect.GetStatus();
        
        // Создаём системный класс работы с лицензиями
        _Protect = new Protect(PRODUCT_NUMBER, PRODUCT_NUMBER);

        // выполняем вход в систему
        return _Protect.Login();
    }
    
    
    /// <summary>
    /// Выполняет выход из сервера лицензий.
    /// </summary>
    public static void Logout()
    {
        // Если не регистрировались
        if (_Protect is null)
            // Выходим
            return;

        // Отменяем регистрацию в системе
        _Protect.Logout();

        // Очищаем ссылку
        _Protect = null;
    }
    
    /// <summary>
    /// Возвращает описание состояния лицензии для пользователя.
    /// </summary>
    /// <param name="status">Код состояния лицензии.</param>
    /// <returns>
    /// Описание состояния лицензии.
    /// </returns>
    public static string GetProtectStatusDescription(ProtectStatus status)
    {
        // NoFreeConnections maps to the same text as a failed or missing licence, so the user
        // cannot tell the two apart; any status not listed here, including a successful one,
        // yields an empty string rather than a message.
        return status switch
        {
            ProtectStatus.LicenseFailOrNotFound => Welletec.Resources.LicenseFail,
            ProtectStatus.NoLicenseParamCheckCount or 
                ProtectStatus.NoLicenseParamCheckTime => Welletec.Resources.LicenseUnavailable,
            ProtectStatus.LicensePeriodIsOver => Welletec.Resources.LicenseExpired,
            ProtectStatus.NoFreeConnections => Welletec.Resources.LicenseFail,
            _ => string.Empty
        };
    }

    #endregion
}
