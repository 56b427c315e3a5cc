/*
 * Adds products-kit checks to JWT bearer authentication and shapes its challenge responses. After
 * a token validates, TokenValidated requires a GUID "pkid" claim naming a kit known to
 * ProductsKitsManager and stores that kit in HttpContext.Items. The kit's product for
 * Globals.VerticalId must also describe a server whose identifier matches IServerConfig. Each of
 * these failures is raised as a ProductsKitValidationException, which Challenge turns into a 403
 * problem-details response carrying its message; any other failure gets 401.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Vertical.Web.Server;
using Welletec.Vertical.Web.Server.Configuration;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace Welletec.Vertical.Web.Server;

internal class JwtTokenEvents : JwtBearerEvents
{
	public override async Task TokenValidated(TokenValidatedContext context)
	{
		string productsKitIdText = context.Principal?.Claims.FirstOrDefault((Claim item) => item.Type == "pkid")?.Value;
		if (string.IsNullOrEmpty(productsKitIdText))
		{
			context.Fail(new ProductsKitValidationException(Resources.ProductsKitIdNotSpecified));
		}
		else
		{
			if (!Guid.TryParse(productsKitIdText, out var productsKitId))
			{
				context.Fail(new ProductsKitValidationException(Resources.ProductsKitIdHasInvalidFormat));
				return;
			}
			ProductsKitsManager productsKitsManager = context.HttpContext.RequestServices.GetRequiredService<ProductsKitsManager>();
			string timestampText = context.Principal?.Claims.FirstOrDefault((Claim item) => item.Type == "pkts")?.Value;
			// An optional "pkts" claim, read as Unix time in milliseconds, is passed to
			// UpdateAsync before the kit lookup. A missing or non-numeric value skips the update.
			if (!string.IsNullOrEmpty(timestampText) && long.TryParse(timestampText, out var timestamp))
			{
				await productsKitsManager.UpdateAsync(DateTimeOffset.FromUnixTimeMilliseconds(timestamp));
			}
			ProductsKit productsKit = productsKitsManager.GetProductsKit(productsKitId);
			if (productsKit == null)
			{
				context.Fail(new ProductsKitValidationException(Resources.ProductsKitNotFound));
				return;
			}
			// The kit is stored before the product and server checks, so it stays in Items even
			// when one of those checks then fails.
			context.HttpContext.Items.Add("productsKit", productsKit);
			ProductsKitProductDto product = productsKit.GetProduct(Globals.VerticalId);
			if (product == null || product.Server == null)
			{
				context.Fail(new ProductsKitValidationException(Resources.ProductsKitDoesNotContainServerDescription));
				return;
			}
			if (context.HttpContext.RequestServices.GetRequiredService<IServerConfig>().Identifier != product.Server.Identifier)
			{
				context.Fail(new ProductsKitValidationException(Resources.ServerIdentifierDoesNotMatchTheIdentifierFromCurrentProductsKit));
				return;
			}
			await base.TokenValidated(context);
		}
	}

	public override Task Challenge(JwtBearerChallengeContext context)
	{
		// HandleResponse stops the handler's default challenge response, so only the problem
		// details written below reach the client. A bare ActionContext is built because
		// ObjectResult needs one to execute.
		context.HandleResponse();
		HttpContext httpContext = context.HttpContext;
		RouteData routeData = httpContext.GetRouteData();
		ActionContext actionContext = new ActionContext(httpContext, routeData, new ActionDescriptor());
		ProblemDetailsFactory problemDetailsFactory = httpContext.RequestServices.GetRequiredService<ProblemDetailsFactory>();
		int statusCode;
		ProblemDetails problemDetails;
		if (context.AuthenticateFailure is ProductsKitValidationException)
		{
			statusCode = 403;
			problemDetails = problemDetailsFactory.CreateProblemDetails(httpContext, statusCode, context.AuthenticateFailure.Message);
		}
		else
		{
			statusCode = 401;
			problemDetails = problemDetailsFactory.CreateProblemDetails(httpContext, statusCode, Resources.AuthorizationRequred);
		}
		return new ObjectResult(problemDetails)
		{
			StatusCode = statusCode
		}.ExecuteResultAsync(actionContext);
	}
}
