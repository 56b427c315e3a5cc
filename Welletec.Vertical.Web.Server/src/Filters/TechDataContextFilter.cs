namespace Welletec.Vertical.Web.Server.Filters;

/// <summary>
/// Заголовок контекста технологических данных (тот же, что <see cref="Globals.VerticalContextHeader"/>).
/// </summary>
internal static class TechDataContextFilter
{
    public const string HeaderName = "tech-data-context";
}
