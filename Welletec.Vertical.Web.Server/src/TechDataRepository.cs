using System.Security.Claims;
using System.Text.Json;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Polynom;
using Welletec.Vertical.Web.Server.Common;
using Resources = Welletec.Vertical.Web.Server.Resources;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Репозиторий технических данных.
/// </summary>
internal class TechDataRepository : ITechDataRepository
{
    #region Поля

    /// <summary>
    /// Источник данных.
    /// </summary>
    private readonly ITechDataRepository _SourceRepository;
    
    #endregion
    
    #region Конструкторы

    /// <summary>
    /// Инициализирует экземпляр класса <see cref="TechDataRepository"/>.
    /// </summary>
    /// <param name="httpContextAccessor">Интерфейс доступа к НТТР-контексту.</param>
    /// <param name="polynomClient">Клиент Полинома.</param>
    /// <param name="loodsmanClient">Клиент Лоцмана.</param>
    /// <param name="modelsManager">Менеджер моделей.</param>
    /// <param name="clientsNotificationService">Сервис оповещения наших клиентов.</param>
    public TechDataRepository(
        IHttpContextAccessor httpContextAccessor,
        PolynomClient polynomClient, 
        LoodsmanClient loodsmanClient,
        TechModelsManager modelsManager,
        ClientsNotificationService clientsNotificationService)
    {
        // Получаем контекст
        var contextString = httpContextAccessor.HttpContext?.Request.Headers[Globals.VerticalContextHeader].ToString();

        // Если контекста нет
        if (String.IsNullOrEmpty(contextString))
            // Получаем пустой контекст
            contextString = JsonSerializer.Serialize(new TechDataContextDto());

        // Получаем имя базы данных
        var databaseName = httpContextAccessor.HttpContext?.GetDatabaseName();

        // Если база данных не определена
        if (String.IsNullOrEmpty(databaseName))
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.FailedToDetermineDatabaseName);

        // Получаем модель
        var model = modelsManager.GetAsync(databaseName, CancellationToken.None).Result;

        // Если модель не найдена
        if (model == null)
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.TechModelNotFound);

        // Получаем контекст данных
        var context = JsonSerializer.Deserialize<TechDataContextDto>(contextString) ?? new TechDataContextDto();

        // Получаем информацию о пользователе
        var userInfo = new TechUserInfoDto()
        {
            Roles = httpContextAccessor.HttpContext?.User?.Claims?
                        .FirstOrDefault(claim => claim.Type.Contains(Globals.WebServerRolesClaim))?.Value?.Split(';')?.ToList() 
                    ?? [],
            Login = httpContextAccessor.HttpContext?.User?.GetClaim(ClaimTypes.Name)
        };
        
        // Получаем источник данных
        _SourceRepository = TechDataRepositoryFactory.Open(loodsmanClient, polynomClient, model, context, userInfo)!;
        
        // Подписываемся на передачу события
        _SourceRepository.DataChanged += async (_, args) =>
        {
            // Передаём клиентам
            await clientsNotificationService.SendMessage(args.Data, CancellationToken.None);
        };
    }
    
    #endregion
    
    #region ITechDataRepository Members

    #region Свойства

    /// <summary>
    /// Модель.
    /// </summary>
    public ITechModel Model => _SourceRepository.Model;

    /// <summary>
    /// Объекты.
    /// </summary>
    public ITechObjectsSource Objects => _SourceRepository.Objects;
    
    /// <summary>
    /// Связи.
    /// </summary>
    public ITechObjectsLinksSource ObjectsLinks => _SourceRepository.ObjectsLinks;

    /// <summary>
    /// Динамические связи.
    /// </summary>
    public ITechObjectsDynamicLinksSource ObjectsDynamicLinks => _SourceRepository.ObjectsDynamicLinks;
    
    /// <summary>
    /// Статические связи.
    /// </summary>
    public ITechObjectsLinksSource ObjectsStaticLinks => _SourceRepository.ObjectsStaticLinks;

    /// <summary>
    /// Конфигурации.
    /// </summary>
    public ITechObjectsConfigurationsSource ObjectsConfigurations => _SourceRepository.ObjectsConfigurations;

    /// <summary>
    /// Захваты объектов.
    /// </summary>
    public ITechCheckoutsSource Checkouts => _SourceRepository.Checkouts;

    /// <summary>
    /// Контекст.
    /// </summary>
    public ITechDataContext Context => _SourceRepository.Context;

    /// <summary>
    /// Менеджер шаблонов.
    /// </summary>
    public ITechTemplateManager TemplateManager => _SourceRepository.TemplateManager;

    /// <summary>
    /// Менеджер пользовательских данных.
    /// </summary>
    public ITechCustomDataManager CustomDataManager => _SourceRepository.CustomDataManager;

    /// <summary>
    /// Групповые операции.
    /// </summary>
    public ITechBatchOperations BatchOperations => _SourceRepository.BatchOperations;

    /// <summary>
    /// Менеджер документации.
    /// </summary>
    public ITechDocumentationManager DocumentationManager => _SourceRepository.DocumentationManager;

    #endregion

    #region События

    /// <summary>
    /// Изменились данные.
    /// </summary>
    public event EventHandler<TechDataChangedEventArgs>? DataChanged
    {
        // Handlers are attached straight to the wrapped source, so they receive its sender rather
        // than this wrapper; the constructor's own forwarding handler stays attached and cannot be
        // removed through this event.
        add => _SourceRepository.DataChanged += value;
        remove => _SourceRepository.DataChanged -= value;
    }
    
    #endregion

    #endregion
}
