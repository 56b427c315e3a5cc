/*
 * Serves HTTP POST endpoints that list a stored object's secondary views, pick its current view,
 * fetch one view by id, and download a view's raw content. Each endpoint first loads the object
 * through the injected repository and answers 404 when it is missing. The list, current and by-id
 * endpoints also answer 422 when the object's type is not a document. The repository field, set
 * once in the constructor, is the only state the endpoints share.
 */
using Welletec.Common.Web.Swagger;
using Welletec.Vertical.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Controller for object secondary views.
/// </summary>
[Route("/api/objects/{id:int}/secondary-views")]
[ApiController]
[Authorize]
[SwaggerTag("Object secondary views")]
public class ObjectSecondaryViewsController : ControllerBase
{
	/// <summary>
	/// Set once in the constructor and used by every endpoint to look up the object named in the
	/// route.
	/// </summary>
	private readonly ITechDataRepository _Repository;

	/// <summary>
	/// Initializes the <see cref="ObjectSecondaryViewsController"/> class.
	/// </summary>
	/// <param name="repository">Object repository.</param>
	public ObjectSecondaryViewsController(ITechDataRepository repository)
	{
		_Repository = repository;
		// Runs after the field is assigned, because it reads the model constants through
		// _Repository.
		TechConstantEnumerationExtensions.FillConstantFieldsValues(_Repository.Model.Constants, this);
	}
	/// <summary>
	/// Get all object secondary views.
	/// </summary>
	/// <param name="id">Object id.</param>
	/// <param name="cancellationToken">Cancellation token.</param>
	[HttpPost("get-all")]
	[Consumes("application/json")]
	[Produces("application/json")]
	[ProducesResponseType(200)]
	[ProducesResponseType(typeof(ProblemDetails), 404)]
	[ProducesResponseType(typeof(ProblemDetails), 422)]
	public async Task<ActionResult<IReadOnlyList<TechSecondaryViewDto>>> GetAll([FromRoute] int id,
		CancellationToken cancellationToken)
	{
		var rObject = await _Repository.Objects.GetById(id, cancellationToken);
		if (rObject is null)
		{
			// A missing object gives a 404 problem response with an empty detail text.
			return Problem(detail: string.Empty, statusCode: 404);
		}

		// Only document-type objects are served here; any other type stops with a 422 before the
		// views are read.
		if (!rObject.Type.IsDocument)
		{
			return Problem(detail: Resources.ThisObjectIsNotDocument, statusCode: 422);
		}

		var rResult = await rObject.SecondaryViews.GetAll(cancellationToken);
		// Each view is converted to its DTO in the order GetAll returns it, so a document with no
		// views gives 200 with an empty array.
		return rResult.Select(x => x.ToDto()).ToList();
	}

	/// <summary>
	/// Get object current secondary view.
	/// </summary>
	/// <param name="id">Object id.</param>
	/// <param name="cancellationToken">Cancellation token.</param>
	[HttpPost("get-current")]
	[Consumes("application/json")]
	[Produces("application/json")]
	[ProducesResponseType(200)]
	[ProducesResponseType(typeof(ProblemDetails), 404)]
	[ProducesResponseType(typeof(ProblemDetails), 422)]
	public async Task<ActionResult<TechSecondaryViewDto>> GetCurrent([FromRoute] int id,
		CancellationToken cancellationToken)
	{
		var rObject = await _Repository.Objects.GetById(id, cancellationToken);
		if (rObject is null)
		{
			return Problem(detail: string.Empty, statusCode: 404);
		}

		if (!rObject.Type.IsDocument)
		{
			return Problem(detail: Resources.ThisObjectIsNotDocument, statusCode: 422);
		}
		var rSecondaryViews = await rObject.SecondaryViews.GetAll(cancellationToken);
		// The current view is the last view without a parent in the order GetAll returns them; for
		// [A no parent, B parent A, C no parent] the result is C.
		var rLastSecondaryView = rSecondaryViews.LastOrDefault(item => !item.ParentId.HasValue);
		if (rLastSecondaryView is null)
		{
			// Answers 204 with no body when every view has a parent or the list is empty.
			return NoContent();
		}
		return rLastSecondaryView.ToDto();
	}

	/// <summary>
	/// Get object secondary view by id.
	/// </summary>
	/// <param name="id">Object id.</param>
	/// <param name="viewId">Secondary view id.</param>
	/// <param name="cancellationToken">Cancellation token.</param>
	[HttpPost("get-by-id")]
	[Consumes("application/json")]
	[Produces("application/json")]
	[ProducesResponseType(200)]
	[ProducesResponseType(typeof(ProblemDetails), 404)]
	[ProducesResponseType(typeof(ProblemDetails), 422)]
	public async Task<ActionResult<TechSecondaryViewDto>> GetById([FromRoute] int id, [FromBody] int viewId,
		CancellationToken cancellationToken)
	{
		var rObject = await _Repository.Objects.GetById(id, cancellationToken);
		if (rObject is null)
		{
			return Problem(detail: string.Empty, statusCode: 404);
		}

		if (!rObject.Type.IsDocument)
		{
			return Problem(detail: Resources.ThisObjectIsNotDocument, statusCode: 422);
		}

		// Here viewId is read from the request body as a bare JSON number such as 5, not from the
		// route as in get-content.
		var rSecondaryView = await rObject.SecondaryViews.GetById(viewId, cancellationToken);
		if (rSecondaryView is null)
		{
			// A view id that this object does not have gives 404, the same status as a missing
			// object.
			return Problem(detail: string.Empty, statusCode: 404);
		}

		return rSecondaryView.ToDto();
	}

	/// <summary>
	/// Get object secondary view content.
	/// </summary>
	/// <param name="id">Object id.</param>
	/// <param name="viewId">Secondary view id.</param>
	/// <param name="cancellationToken">Cancellation token.</param>
	[HttpPost("{viewId:int}/get-content")]
	[Consumes("application/json")]
	[Produces("application/json")]
	[ProducesResponseType(200)]
	[ProducesResponseType(typeof(ProblemDetails), 404)]
	public async Task<ActionResult> GetContent([FromRoute] int id, [FromRoute] int viewId,
		CancellationToken cancellationToken)
	{
		var rObject = await _Repository.Objects.GetById(id, cancellationToken);
		if (rObject is null)
		{
			return Problem(detail: string.Empty, statusCode: 404);
		}

		// Unlike the other endpoints, no document-type check is made, so any existing object
		// reaches the view lookup.
		var rSecondaryView = await rObject.SecondaryViews.GetById(viewId, cancellationToken);
		if (rSecondaryView is null)
		{
			return Problem(detail: string.Empty, statusCode: 404);
		}

		var rData = await rSecondaryView.GetContent(cancellationToken);
		// The content bytes are sent as a binary octet-stream file.
		return new FileContentResult(rData, "application/octet-stream");
	}
}
