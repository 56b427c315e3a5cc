using System;
using System.Linq;
using System.Security.Claims;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Методы расширения для ClaimsPrincipal.
/// </summary>
internal static class ClaimsPrincipalExtensions
{
	/// <summary>
	/// Проверка принадлежности пользователя к роли.
	/// </summary>
	public static bool HasRole(this ClaimsPrincipal principal, string name)
	{
		return principal.Identities.SelectMany(item => item.Claims.Where(claim => claim.Type == item.RoleClaimType))
			.Any(item => item.Value.Contains(name, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Проверка принадлежности пользователя к роли "Администратор".
	/// </summary>
	public static bool HasAdministratorsRole(this ClaimsPrincipal principal)
	{
		return principal.HasRole(Globals.AdministratorsRoleId.ToString("N"));
	}

	public static string? GetUserName(this ClaimsPrincipal principal)
	{
		return principal.Claims.FirstOrDefault(claim => claim.Type == "name")?.Value;
	}

	/// <summary>
	/// Значение утверждения. Утверждения токена не переименовываются, поэтому имя (ClaimTypes.Name) берётся из утверждения имени ("name").
	/// </summary>
	public static string? GetClaim(this ClaimsPrincipal principal, string type)
	{
		return principal.FindFirst(type)?.Value ?? (type == ClaimTypes.Name ? principal.Identity?.Name : null);
	}
}
