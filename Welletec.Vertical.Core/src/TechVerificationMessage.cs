namespace Welletec.Vertical.Core;

/// <summary>
/// Сообщение проверки объекта; скрипт проверки типа возвращает их список.
/// </summary>
public class TechVerificationMessage
{
    public TechVerificationMessageType Type { get; set; }

    public string Text { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;
}
