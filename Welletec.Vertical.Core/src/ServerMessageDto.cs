using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Сообщение сервера подключённым клиентам.
/// </summary>
public class ServerMessageDto
{
    /// <param name="id">Идентификатор источника сообщения (например, чекаута).</param>
    /// <param name="type">Тип сообщения.</param>
    /// <param name="message">Данные сообщения.</param>
    public ServerMessageDto(int? id, ServerMessageType type, object? message)
    {
        Id = id;
        Type = type;
        Message = message;
    }

    public ServerMessageDto(ServerMessageType type, object? message) : this(null, type, message)
    {
    }

    [JsonPropertyName("id")]
    public int? Id { get; }

    [JsonPropertyName("type")]
    public ServerMessageType Type { get; }

    [JsonPropertyName("message")]
    public object? Message { get; }
}

/// <summary>
/// Аргументы события изменения данных.
/// </summary>
public class TechDataChangedEventArgs : EventArgs
{
    public TechDataChangedEventArgs(ServerMessageDto data)
    {
        Data = data;
    }

    /// <summary>
    /// Сообщение об изменении.
    /// </summary>
    public ServerMessageDto Data { get; }
}
