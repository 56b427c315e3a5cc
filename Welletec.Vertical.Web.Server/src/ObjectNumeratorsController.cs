/*
 * Serves endpoints under /api/objects/{id}/numerators that report which numerators from the
 * repository model are enabled for a technological object and that save a new selection. The list
 * action matches the full model catalogue against the object's enabled numerators by id. The
 * update action turns the posted ids into numerator instances and passes them to the object in one
 * call. Any failure while saving is returned as a 422 problem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Common.Web;
using Welletec.Common.Web.Client.Srp;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Welletec.Vertical.Core;
using Welletec.Common.Web.Swagger;
using Welletec.Vertical.Web.Reports.Builder.Contracts;
using Welletec.Vertical.Loodsman.Setup;
using Welletec.Common.Contracts.Config;
using static Welletec.Common.Contracts.Config.Config;
using Welletec.Common.Web.Contracts;
using Welletec.Common.Contracts;
using System.Threading;

namespace Welletec.Vertical.Web.Server
{
	[Route("/api/objects/{id:int}/numerators")]
	[ApiController]
	[Authorize]
	[SwaggerTagAttribute("Object numerators")]
	public class ObjectNumeratorsController : ControllerBase
	{
		/// <summary>
		/// Used for two things: looking up objects by id and reading the model-wide numerator
		/// catalogue.
		/// </summary>
		private readonly ITechDataRepository _Repository;

		public ObjectNumeratorsController(ITechDataRepository repository)
		{
			_Repository = repository;
		}
		/// <summary>
		/// Get a list of available numerators
		/// </summary>
		/// <param name="id">Technological object id</param>
		[HttpPost("get-all")]
		[Consumes("application/json")]
		[Produces("application/json")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		[ProducesResponseType(typeof(ProblemDetails), 422)]
		public async Task<ActionResult<IReadOnlyList<GetNumeratorsResponseDto>>> GetAllNumerators([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromRoute] int id, CancellationToken cancellationToken)
		{ 
			var tObj = await _Repository.Objects.GetById(id, cancellationToken);
			if (tObj == null) return Problem(statusCode: 404);

			var allNumerators = _Repository.Model.Numerators.GetAll();
			var enabledNumerators = await tObj.Numerators.GetEnabledNumerators(cancellationToken);
			// The hash set gives a constant-time membership check for each catalogue entry. For
			// catalogue ids 1, 2 and 3 with only 2 enabled, the result flags false, true and
			// false.
			var enabledNumeratorsSet = new HashSet<int>(enabledNumerators.Select(item => item.Id));

			// Order follows the catalogue, and disabled numerators are included with IsEnabled
			// false.
			return allNumerators.Select(item => new GetNumeratorsResponseDto
				{
					Id = item.Id, DisplayName = item.DisplayName, IsEnabled = enabledNumeratorsSet.Contains(item.Id)
				}).ToList();
		}
		/// <summary>
		/// Save the changes made to the numerators according to the selected object
		/// </summary>
		/// <param name="id">Technological object id</param>
		/// <param name="data">List of selected numerators ids</param>
		[HttpPost("update")]
		[Consumes("application/json")]
		[Produces("application/json")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		[ProducesResponseType(typeof(ProblemDetails), 422)]
		public async Task<ActionResult> UpdateNumerators([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromRoute] int id, [FromBody] List<int> data, CancellationToken cancellationToken)
		{
			var TObj = await _Repository.Objects.GetById(id, cancellationToken);
			if (TObj == null) return Problem(statusCode: 404);

			// Ids not found in the catalogue are skipped without error. An id posted twice adds
			// its numerator twice.
			var numerators = new List<ITechNumerator>();
			foreach (var itemId in data)
			{
				var item = _Repository.Model.Numerators.GetById(itemId);
				if (item != null)
					numerators.Add(item);
			}

			try
			{
				// The complete selection goes over in one call, so an empty body passes an empty
				// list.
				await TObj.Numerators.SetNumerators(numerators, cancellationToken);
			}
			catch (Exception e)
			{
				// Every exception, including cancellation, is reported as 422 with its message as
				// the detail.
				return Problem(e.Message, statusCode: 422);
			}
			
			// Success answers 204 with no body.
			return NoContent();
		}
	}
}
