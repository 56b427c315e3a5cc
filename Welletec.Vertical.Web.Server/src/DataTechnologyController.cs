using Welletec.Vertical.Web.Server.Filters;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Заголовок контекста технологических данных под именем, которым его называет ObjectController.
/// </summary>
internal static class DataTechnologyController
{
    public const string ContextHeaderName = TechDataContextFilter.HeaderName;
}
