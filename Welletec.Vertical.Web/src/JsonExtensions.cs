using System;
using System.Buffers;
using System.Text.Json;

namespace Welletec.Vertical.Web;

/// <summary>
/// Полезные расширения для работы с объектом <see cref="JsonElement"/>
/// из библиотеки <see cref="System.Text.Json"/>.
/// </summary>
public static class JsonExtensions
{
    /// <summary>
    /// Возвращает объект, десериализованный из корневого элемента этого документа.
    /// </summary>
    /// <typeparam name="T">Requested type.</typeparam>
    /// <param name="element">Extended element.</param>
    /// <param name="options">Конфигурация парсинга, используемая для управления поведением парсинга и обработкой ошибок.</param>
    /// <returns>Объект, десериализованный из корневого элемента этого документа.</returns>
    public static T? ToObject<T>(this JsonElement element, JsonSerializerOptions? options = null)
    {
        // The element is written back to UTF-8 bytes so that JsonSerializer can deserialize it
        // from a byte span.
        var writer = new ArrayBufferWriter<byte>();
        using (var utf8JsonWriter = new Utf8JsonWriter(writer))
        {
            // The writer is disposed before WrittenSpan is read, because disposal flushes bytes
            // still held in the writer.
            element.WriteTo(utf8JsonWriter);
        }

        // A JSON null element yields default(T).
        return JsonSerializer.Deserialize<T>(writer.WrittenSpan, options);
    }

    /// <summary>
    /// Возвращает документ, десериализованный из этого документа.
    /// </summary>
    /// <typeparam name="T">Requested type.</typeparam>
    /// <param name="document">Extended document.</param>
    /// <param name="options">Конфигурация парсинга, используемая для управления поведением парсинга и обработкой ошибок.</param>
    /// <returns>Документ, десериализованный из корневого элемента этого документа.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="document"/> is null.</exception>
    public static T? ToObject<T>(this JsonDocument document, JsonSerializerOptions? options = null)
    {
        // This check is needed only here, because JsonElement is a struct and cannot be null.
        if (document is null) throw new ArgumentNullException(nameof(document));

        return ToObject<T>(document.RootElement, options);
    }
}
