/*
 * Offers admin-only POST endpoints that list the actions known to ActionsManager, start one in the
 * background, stop the running one and report state. Only one action may run at a time: Start
 * refuses while the parameterless GetState returns anything. After starting, callers poll
 * get-state for progress. Every failure is answered as a problem response with a localized text.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Common.Web.Extensions;
using Welletec.Vertical.Web.Administration;
using Welletec.Vertical.Web.Server.Configuration;
using AdministrationResources = Welletec.Vertical.Web.Administration.Resources;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Действия администратора: список, запуск, остановка и состояние (см. <see cref="ActionsManager"/>).
/// </summary>
[Route("/api/admin/actions")]
[ApiController]
[Authorize]
[AuthorizeAdmin]
internal class AdminActionsController(ActionsManager actionsManager, IServerConfig serverConfig) : ControllerBase
{
    [HttpPost("get-all")]
    public ActionResult<List<ActionDto>> GetActions()
    {
        // Each action is mapped to its DTO; an empty manager gives an empty list.
        return actionsManager.GetActions().Select(action => action.ToDto()).ToList();
    }

    /// <summary>
    /// Запускает действие и не ждёт его окончания: ход выполнения читается через get-state.
    /// </summary>
    [HttpPost("{id:guid}/start")]
    public async Task<ActionResult<ActionStateDto>> Start([FromRoute] Guid id, CancellationToken cancellationToken)
    {
        // An unknown id gets 404 before the single-run check, so a bad id is never reported as
        // 422.
        if (actionsManager.GetActions().All(action => action.Id != id))
            return Problem(Resources.AdministrationProcessIsNotExists, statusCode: StatusCodes.Status404NotFound);
        if (actionsManager.GetState() is not null)
            return Problem(AdministrationResources.ActionAlreadyStarted, statusCode: StatusCodes.Status422UnprocessableEntity);

        // The context carries the server identifier, the caller's JWT access token taken from the
        // request headers, and the address that clients use to reach the server.
        var context = await ActionExecutionContext.Create(serverConfig.Identifier, Request.Headers.GetJwtAccessToken(), serverConfig.CommonServer.RemoteAddress, cancellationToken);
        // ActionsManager.Start ждёт всего выполнения и сам записывает ошибки в журнал
        _ = actionsManager.Start(context, id);
        // The null-forgiving operator assumes Start has already registered the state for id by the
        // time its task is returned.
        return actionsManager.GetState(id)!.ToDto();
    }

    /// <summary>
    /// Останавливает выполняемое действие.
    /// </summary>
    [HttpPost("stop")]
    public ActionResult Stop()
    {
        // Only the running action can be stopped; it is found through the parameterless state and
        // stopped by its own id.
        var state = actionsManager.GetState();
        if (state is null)
            return Problem(AdministrationResources.NoAnyActionStarted, statusCode: StatusCodes.Status404NotFound);
        actionsManager.Stop(state.Id);
        return Ok();
    }

    /// <summary>
    /// Состояние действия <paramref name="id"/> или, без него, выполняемого действия.
    /// </summary>
    [HttpPost("get-state")]
    public ActionResult<ActionStateDto> GetState([FromQuery] Guid? id)
    {
        // Without an id the existence check is skipped and the running action is looked up. An id
        // that matches no action gets 404.
        if (id.HasValue && actionsManager.GetActions().All(action => action.Id != id))
            return Problem(Resources.AdministrationProcessIsNotExists, statusCode: StatusCodes.Status404NotFound);
        // When no state comes back, for either form of the call, the answer is 404 with the
        // no-action-started text.
        var state = actionsManager.GetState(id);
        if (state is null)
            return Problem(AdministrationResources.NoAnyActionStarted, statusCode: StatusCodes.Status404NotFound);
        return state.ToDto();
    }
}
