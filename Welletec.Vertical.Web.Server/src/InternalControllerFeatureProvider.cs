using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Находит и внутренние (internal) контроллеры, которые ASP.NET по умолчанию пропускает.
/// </summary>
internal class InternalControllerFeatureProvider : ControllerFeatureProvider
{
    protected override bool IsController(TypeInfo typeInfo)
    {
        return base.IsController(typeInfo)
            || (typeInfo.IsClass && !typeInfo.IsAbstract && !typeInfo.ContainsGenericParameters && typeof(ControllerBase).IsAssignableFrom(typeInfo));
    }
}
