namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с источником данных.
    /// </summary>
    public interface ITechDataRepository
    {
        /// <summary>
        /// Происходит при изменении данных.
        /// </summary>
        event System.EventHandler<TechDataChangedEventArgs> DataChanged;

        /// <summary>
        /// Получает модель ВЕРТИКАЛЬ 2021.
        /// </summary>
        ITechModel Model { get; }

        /// <summary>
        /// Получает источник данных об объектах ВЕРТИКАЛЬ 2021.
        /// </summary>
        ITechObjectsSource Objects { get; }

        /// <summary>
        /// Получает источник данных о связях объектов ВЕРТИКАЛЬ 2021.
        /// </summary>
        ITechObjectsLinksSource ObjectsLinks { get; }

        /// <summary>
        /// Получает источник данных об актуальных связях объектов ВЕРТИКАЛЬ 2021.
        /// </summary>
        ITechObjectsDynamicLinksSource ObjectsDynamicLinks { get; }

        /// <summary>
        /// Получает источник данных об статических связях объектов ВЕРТИКАЛЬ 2021.
        /// </summary>
        ITechObjectsLinksSource ObjectsStaticLinks { get; }

        /// <summary>
        /// Получает источник данных о конфигурациях объектов.
        /// </summary>
        ITechObjectsConfigurationsSource ObjectsConfigurations { get; }

        /// <summary>
        /// Получает источник данных об активностях.
        /// </summary>
        ITechCheckoutsSource Checkouts { get; }

        /// <summary>
        /// Получает текущий контекст доступа к данным ВЕРТИКАЛЬ 2021.
        /// </summary>
        ITechDataContext Context { get; }

        /// <summary>
        /// Получает менеджер шаблонов документации.
        /// </summary>
        ITechTemplateManager TemplateManager { get; }

        /// <summary>
        /// Получает менеджер пользовательских данных.
        /// </summary>
        ITechCustomDataManager CustomDataManager { get; }

        /// <summary>
        /// Получает менеджер пакетных операций.
        /// </summary>
        ITechBatchOperations BatchOperations { get; }

        /// <summary>
        /// Получает менеджер документации.
        /// </summary>
        ITechDocumentationManager DocumentationManager { get; }
    }
}
