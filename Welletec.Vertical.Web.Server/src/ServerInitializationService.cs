namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Сервис инициализации сервера.
/// </summary>
/// <param name="productsKitsManager">Менеджер наборов стендов.</param>
/// <param name="unitsDirectoryManager">Менеджер глобалдистов.</param>
internal class ServerInitializationService(
    ProductsKitsManager productsKitsManager,
    UnitsDirectoryManager unitsDirectoryManager) 
    : IHostedService
{
    #region IHostedService Members

    /// <inheritdoc />
    public async Task StartAsync(CancellationToken cancellationToken)
    {
        // Инициализируем менеджер комплектов продуктов
        await productsKitsManager.InitializeAsync(cancellationToken);
        // Инициализируем менеджер глобалдистов
        await unitsDirectoryManager.InitializeAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task StopAsync(CancellationToken cancellationToken)
    {
        // Nothing is released on stop: both managers keep their loaded data in memory for the life
        // of the host.
        return Task.CompletedTask;
    }
    
    #endregion
}
