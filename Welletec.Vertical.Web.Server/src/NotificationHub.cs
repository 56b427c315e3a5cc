using Microsoft.AspNetCore.SignalR;
using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web.Server
{
  /// <summary>
  /// Хаб для оповещения клиентов об изменении информации внутри системы
  /// </summary>
  public class NotificationHub : Hub
  {
  }

  /// <summary>
  /// Класс, отвечающий за уведомления клиентов сервера
  /// </summary>
  public class ClientsNotificationService
  {
    /// <summary>
    /// Контекст для взаимодействия с хабом, отвечающим за уведомления клиентов
    /// </summary>
    private readonly IHubContext<NotificationHub> _HubContext;

    /// <summary>
    /// Конструктор класса, инициализирующий ClientsNotificationService
    /// </summary>
    /// <param name="hubContext">Контекст хаба, отвечающего за уведомления</param>
    public ClientsNotificationService(IHubContext<NotificationHub> hubContext)
    {
      _HubContext = hubContext;
    }

    /// <summary>
    /// Метод для отправки сообщения подключенным клиентам
    /// </summary>
    /// <param name="message">Сообщение для отправки</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns></returns>
    public async Task SendMessage(ServerMessageDto message, CancellationToken cancellationToken)
    {
      // Broadcasts to every connected client with the "ReceiveMessage" method name and the sender
      // label "Vertical.Web.Server" as the first argument; clients must listen for that name.
      await _HubContext.Clients.All.SendAsync("ReceiveMessage", "Vertical.Web.Server", message, cancellationToken);
    }
  }
}
