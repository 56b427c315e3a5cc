namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Общие настройки источников данных Loodsman.
/// </summary>
internal static class Globals
{
    /// <summary>
    /// Количество одновременно выполняемых запросов к серверу.
    /// </summary>
    public static readonly int BatchSize = 10;
}
