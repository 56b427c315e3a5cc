using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Formatters;
using System.IO;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Server
{
  /// <summary>
  /// Класс, представляющий входной форматер для типа контента text/plain
  /// </summary>
  /// <remarks>
  /// Форматер отвечает за обработку контента с типом text/plain.
  /// Конструктор класса инициализирует объект TextPlainInputFormatter,
  /// добавляя тип контента text/plain в коллекцию поддерживаемых медиатипов в конструкторе.
  /// </remarks>
  internal class TextPlainInputFormatter : InputFormatter
  {
    /// <summary>
    /// Registered as the only supported media type; CanRead also accepts parameters such as
    /// "text/plain; charset=utf-8".
    /// </summary>
    private const string CONTENT_TYPE = "text/plain";

    /// <summary>
    /// Конструктор класса TextPlainInputFormatter, добавляет тип контента text/plain в коллекцию поддерживаемых медиатипов.
    /// </summary>
    public TextPlainInputFormatter()
    {
      SupportedMediaTypes.Add(CONTENT_TYPE);
    }

    // Метод для чтения тела запроса
    public override async Task<InputFormatterResult> ReadRequestBodyAsync(InputFormatterContext context)
    {
      // Получение объекта запроса
      HttpRequest request = context.HttpContext.Request;
      // The reader uses its default encoding, so a charset named in the Content-Type header is not
      // applied. Disposing the reader also disposes the request body stream.
      using var reader = new StreamReader(request.Body);
      // Чтение тела запроса до конца
      return await InputFormatterResult.SuccessAsync(await reader.ReadToEndAsync());
    }

    // Метод для проверки возможности чтения контента определенного типа
    public override bool CanRead(InputFormatterContext context)
    {
      // Получение типа контента из заголовка запроса
      string? contentType = context.HttpContext.Request.ContentType;
      // Проверка, начинается ли тип контента с "text/plain"
      return contentType?.StartsWith(CONTENT_TYPE) ?? false;
    }
  }
}
