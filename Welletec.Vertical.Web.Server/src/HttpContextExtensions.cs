/*
 * Reads request-scoped values: the database name from the products kit stored in Items, the raw
 * auth header, and the user and products-kit GUIDs. Both GUID lookups first try a claim on the
 * authenticated principal. They then fall back to parsing the bearer token without validating it,
 * returning null for an absent token or a missing or non-GUID value.
 */
using Welletec.Common.Web.Extensions;
using Microsoft.AspNetCore.Http;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;

namespace Welletec.Vertical.Web.Server;

internal static class HttpContextExtensions
{

	public static string GetDatabaseName(this HttpContext httpContext)
	{
		// The kit must have been stored earlier in the pipeline. If it is absent or of another
		// type, the result is an empty string.
		if (httpContext.Items.TryGetValue("productsKit", out var kit) &&
				kit is ProductsKit productsKit)
		{
			return productsKit.GetProductDatabaseInfo(Globals.LoodsmanId)?.Configuration ?? string.Empty;
		}
		return string.Empty;
	}

	public static string GetAuthorization(this HttpContext httpContext)
	{
		return httpContext.Request.Headers[Globals.CommonAuthHeader];
	}

	public static Guid? GetUserId(this HttpContext httpContext)
	{
		// Идентификатор, добавленный сервером авторизации
		var userId = httpContext.User.FindFirstValue("nameidentifier");
		if (!string.IsNullOrWhiteSpace(userId) &&
				Guid.TryParse(userId, out var result))
		{
			return result;
		}

		// Предыдущий вариант - идентификатор из токена
		var token = httpContext.Request.Headers.GetJwtAccessToken();
		if (string.IsNullOrEmpty(token))
		{
			return null;
		}
		var handler = new JwtSecurityTokenHandler();
		// ReadJwtToken throws on a malformed token rather than returning null.
		var securityToken = handler.ReadJwtToken(token);
		if (securityToken?.Claims == null)
		{
			return null;
		}
		userId = securityToken.Claims.FirstOrDefault(item => item.Type == "nameidentifier")?.Value;
		if (string.IsNullOrWhiteSpace(userId) || !Guid.TryParse(userId, out result))
		{
			return null;
		}
		return result;
	}

	public static Guid? GetProductsKitId(this HttpContext httpContext)
	{
		// Идентификатор состава, зашитый в токен
		var pkid = httpContext.User.FindFirstValue("pkid");
		if (!string.IsNullOrWhiteSpace(pkid) &&
				Guid.TryParse(pkid, out var result))
		{
			return result;
		}

		// Предыдущий вариант - идентификатор из токена
		var token = httpContext.Request.Headers.GetJwtAccessToken();
		if (string.IsNullOrEmpty(token))
		{
			return null;
		}
		var handler = new JwtSecurityTokenHandler();
		var securityToken = handler.ReadJwtToken(token);
		if (securityToken?.Claims == null)
		{
			return null;
		}
		// This is the same token fallback as GetUserId, reading the "pkid" claim.
		pkid = securityToken.Claims.FirstOrDefault(item => item.Type == "pkid")?.Value;
		if (string.IsNullOrWhiteSpace(pkid) || !Guid.TryParse(pkid, out result))
		{
			return null;
		}
		return result;
	}
}
