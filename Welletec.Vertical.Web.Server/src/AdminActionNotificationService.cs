using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web;
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Web.Administration;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Welletec.Vertical.Web.Server
{
  /// <summary>
  /// Сервис для работы с сообщениями серверу об административных событиях
  /// </summary>
  public class AdminActionNotificationService : IHostedService
  {
    /// <summary>
    /// Сервис для отправки уведомлений клиентам
    /// </summary>
    private readonly ClientsNotificationService _NotificationService;

    /// <summary>
    /// Менеджер действий под данными производства
    /// </summary>
    private readonly ActionsManager _ActionsManager;

    /// <summary>
    /// Обработчик события об изменении данных
    /// </summary>
    private readonly EventHandler<TechDataChangedEventArgs> _AdminActionEventHandler;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="actionsManager">Менеджер действий под данными производства</param>
    /// <param name="notificationService">Сервис для отправки уведомлений клиентам</param>
    /// <param name="logger">Журнал</param>
    public AdminActionNotificationService(
      ActionsManager actionsManager,
      ClientsNotificationService notificationService,
      ILogger<AdminActionNotificationService> logger)
    {
      _ActionsManager = actionsManager;
      _NotificationService = notificationService;
      // One stored delegate instance is needed so that StopAsync can unsubscribe the same handler
      // it added.
      _AdminActionEventHandler = async (_, args) =>
      {
        // An async void handler: an exception here is not seen by the event raiser.
        // CancellationToken.None means the send is not tied to host shutdown.
        try
        {
          await _NotificationService.SendMessage(args.Data, CancellationToken.None);
        }
        catch (Exception ex)
        {
          // A failed send must not end the server process.
          logger.LogError(ex, "Не удалось отправить клиентам уведомление об административном действии");
        }
      };
    }

    /// <summary>Запускает фоновую службу.</summary>
    /// <param name="cancellationToken">Токен уведомления об отмене операции запуска.</param>
    /// <returns>Задача, представляющая асинхронную операцию запуска.</returns>
    public Task StartAsync(CancellationToken cancellationToken)
    {
      // Notifications flow only between StartAsync and StopAsync.
      _ActionsManager.DataChanged += _AdminActionEventHandler;
      return Task.CompletedTask;
    }

    /// <summary>Останавливает фоновую службу.</summary>
    /// <param name="cancellationToken">Токен уведомления об отмене операции остановки.</param>
    /// <returns>Задача, представляющая асинхронную операцию остановки.</returns>
    public Task StopAsync(CancellationToken cancellationToken)
    {
      _ActionsManager.DataChanged -= _AdminActionEventHandler;
      return Task.CompletedTask;
    }
  }
}
