using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Welletec.Extensions;
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;

namespace Welletec.Vertical.Web.Server
{
  /// <summary>
  /// Класс, отвечающий за обработку ошибок внутри приложения и возврат соответствующих ответ HTTP
  /// </summary>
  internal class ErrorHandlerMiddleware
  {
    /// <summary>
    /// Делегат для вызова следующего промежуточного обработчика в конвейере запросов
    /// </summary>
    private readonly RequestDelegate _Next;

    /// <summary>
    /// Фабрика для создания объектов ProblemDetails, используемых для описания ошибок
    /// </summary>
    private readonly ProblemDetailsFactory _ProblemDetailsFactory;

    /// <summary>
    /// Логгер для записи информации
    /// </summary>
    private readonly ILogger<ErrorHandlerMiddleware> _Logger;

    /// <summary>
    /// Конструктор класса, инициализирующий
    /// </summary>
    /// <param name="next">Делегат для вызова следующего промежуточного обработчика в конвейере запросов</param>
    /// <param name="problemDetailsFactory">Фабрика для создания объектов ProblemDetails</param>
    /// <param name="logger">Логгер для записи информации</param>
    public ErrorHandlerMiddleware(RequestDelegate next, ProblemDetailsFactory problemDetailsFactory, ILogger<ErrorHandlerMiddleware> logger)
    {
      _Next = next;
      _ProblemDetailsFactory = problemDetailsFactory;
      _Logger = logger;
    }

    /// <summary>
    /// Основной метод, выполняющий обработку запроса
    /// </summary>
    /// <param name="context">Контекст метода</param>
    /// <returns></returns>
    public async Task Invoke(HttpContext context)
    {
      try
      {
        // Catches exceptions thrown anywhere later in the pipeline.
        await _Next(context);
      }
      catch (Exception exception)
      {
        _Logger.LogWarning(exception, "Перехвачено исключение:");

        // Ответ от сервера уже начал формироваться - ничего не делаем, исключение будет перехвачено серверным middleware-обработчиком
        if (context.Response.HasStarted)
          throw;

        // Определяем код запроса
        int code = 500;
        var message = string.Empty;
        // Case order matters: an exception type that derives from a listed type gets the first
        // matching case, so more specific types must come before ArgumentException and
        // InvalidOperationException.
        switch (exception)
        {
          case UnauthorizedAccessException: code = 401; break;
          case Welletec.NotFoundException:
          case KeyNotFoundException: code = 404; break;
          case AccessDeniedException ade: code = 403; message = ade.GetMessage(); break;
          case System.Text.Json.JsonException je: code = 400; message = je.GetMessage(); break;
          // Loodsman errors report the "title" from the server's JSON response when there is one,
          // otherwise the raw response text.
          case LoodsmanClientException lce: code = 500; message = GetLoodsmanErrorMessage(lce.Response); break;
          case ArgumentException ane: code = 400; message = ane.GetMessage(); break;
          case InvalidOperationException ive: code = 500; message = ive.GetMessage(); break;
          case TechConstantException tce: code = 500; message = tce.GetMessage(); break;
          default: code = 500; break;
        }

        // Формируем понятное сообщение в ответе
        if (string.IsNullOrEmpty(message))
          message = ReasonPhrases.GetReasonPhrase(code);

        // Serialized with default JsonSerializer options, so property names follow the
        // ProblemDetails members as declared.
        string body = JsonSerializer.Serialize(_ProblemDetailsFactory.CreateProblemDetails(context, code, detail: message));

        context.Response.StatusCode = code;
        context.Response.ContentType = "application/problem+json; charset=utf-8";
        await context.Response.WriteAsync(body);
      }
    }

    /// <summary>
    /// Получение сообщения об ошибке из ответа сервера Лоцмана
    /// </summary>
    /// <param name="response">Текст ответа</param>
    /// <returns>Заголовок ошибки из ответа либо сам ответ</returns>
    private static string GetLoodsmanErrorMessage(string response)
    {
      // A null or empty response is returned as is, and the caller then falls back to the reason
      // phrase.
      if (string.IsNullOrEmpty(response))
        return response;

      try
      {
        using JsonDocument document = JsonDocument.Parse(response);
        // Only a JSON object with a string "title" is used; any other JSON is returned as the raw
        // text.
        if (document.RootElement.ValueKind == JsonValueKind.Object
          && document.RootElement.TryGetProperty("title", out JsonElement title)
          && title.ValueKind == JsonValueKind.String)
          return title.GetString() ?? response;
      }
      catch (System.Text.Json.JsonException)
      {
        // Ответ не в формате JSON - возвращаем его как есть
      }

      return response;
    }
  }
}
