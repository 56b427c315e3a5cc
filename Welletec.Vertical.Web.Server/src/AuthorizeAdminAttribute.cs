/*
 * Authorization filter for controller classes or actions that throws AccessDeniedException before
 * the action runs when the current user lacks the administrators role; otherwise it completes at
 * once and leaves the request unchanged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Welletec.Vertical.Web.Server
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AuthorizeAdminAttribute : Attribute, IAsyncAuthorizationFilter
    {
        public Task OnAuthorizationAsync(AuthorizationFilterContext context)
        {
            if (!context.HttpContext.User.HasAdministratorsRole())
                throw new AccessDeniedException(Resources.ForCompleteOperationUserMustBeAdmin);

            return Task.CompletedTask;
        }
    }
}
