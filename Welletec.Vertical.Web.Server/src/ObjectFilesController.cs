/*
 * Serves HTTP endpoints under /api/objects/{id}/files that list, upload, delete and download files
 * attached to a technological object, all reached through the injected repository. Every action
 * resolves the object by its route id and answers 404 when it is missing; Add checks the upload
 * before that lookup. File work is handed to the object's Files collection. Uploads are read fully
 * into a byte array and paired with metadata built by ConvertDto.
 */
using Welletec.Common.Web.Swagger;
using Welletec.Vertical.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Server
{
	[Route("/api/objects/{id:int}/files")]
	[ApiController]
	[Authorize]
	[SwaggerTagAttribute("Object files")]
	public class ObjectFilesController : ControllerBase
	{
		/// <summary>
		/// Set once by the constructor and shared by every action as the only way to reach objects
		/// and their files.
		/// </summary>
		private readonly ITechDataRepository _Repository;

		public ObjectFilesController(ITechDataRepository repository)
		{
			_Repository = repository;
		}
		/// <summary>
		/// Get all files from technological object
		/// </summary>
		[HttpPost("get-all")]
		[Consumes("application/json")]
		[Produces("application/json")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		public async Task<ActionResult<IReadOnlyList<TechObjectFileDto>>> GetAll([FromRoute] int id, CancellationToken cancellationToken)
		{
			var obj = await _Repository.Objects.GetById(id, cancellationToken);
			if (obj == null) return Problem(statusCode: 404);

			var r = await obj.Files.GetAll(cancellationToken);

			return r.Select(item => item.ToDto()).ToList();
		}
		/// <summary>
		/// Add a new file to an object
		/// </summary>
		[HttpPost("add")]
		[Consumes("multipart/form-data")]
		[Produces("application/json")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		[ProducesResponseType(typeof(ValidationProblemDetails), 422)]
		public async Task<ActionResult<TechObjectFileDto>> Add([FromRoute] int id, [FromForm] AddFileRequestDto data, CancellationToken cancellationToken)
		{	
			// A missing file part is rejected as a validation problem keyed on "Data" before any
			// repository call is made.
			if (data.Data == null)
			{
				var modelState = new Microsoft.AspNetCore.Mvc.ModelBinding.ModelStateDictionary();
				modelState.AddModelError("Data", Resources.TheContentOfTheFileIsNotSpecified);
				return ValidationProblem(modelState);
			}
			var obj = await _Repository.Objects.GetById(id, cancellationToken);
			if (obj == null) return Problem(statusCode: 404);

			// A zero-length file stores nothing and answers 204 with no body.
			if (data.Data.Length <= 0)
				return NoContent();

			byte[] bytes;
			// The whole upload is buffered in memory so that Files.Add receives a plain byte
			// array; memory use grows with the file size.
			using (var ms = new MemoryStream()) 
			{ 
				await data.Data.CopyToAsync(ms, cancellationToken);
				bytes = ms.ToArray();
			}

			var r = await obj.Files.Add(ConvertDto(data), bytes, cancellationToken);

			return r.ToDto();
			
		}
		/// <summary>
		/// Delete the file from the object
		/// </summary>
		[HttpPost("{fileId:int}/delete")]
		[Consumes("application/json")]
		[Produces("application/json")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		public async Task<ActionResult> Delete([FromRoute] int id, [FromRoute] int fileId, CancellationToken cancellationToken)
		{
			var obj = await _Repository.Objects.GetById(id, cancellationToken);
			if (obj == null) return Problem(statusCode: 404);

			// The file id is looked up only within this object's files.
			var file = await obj.Files.GetById(fileId, cancellationToken);
			if (file == null) return Problem(Resources.NotFoundFileByIdForThatDocument, statusCode: 404);
			// Deletion goes by the found file's name, so the id must first be resolved to a name.
			await obj.Files.DeleteByName(file.Name, cancellationToken);
			return NoContent();
		}

		/// <summary>
		/// Get file contents
		/// </summary>
		[HttpPost("{fileId:int}/get-content")]
		[Consumes("application/json")]
		[Produces("application/octet-stream")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		public async Task<FileContentResult> GetContent([FromRoute] int id, [FromRoute] int fileId, System.Threading.CancellationToken cancellationToken)
		{
			var obj = await _Repository.Objects.GetById(id, cancellationToken);
			// The action throws instead of returning Problem because its return type is
			// FileContentResult, which cannot carry a ProblemDetails result.
			if (obj == null)
				throw new NotFoundException();

			var file = await obj.Files.GetById(fileId, cancellationToken);
			if (file == null)
				throw new NotFoundException(Resources.NotFoundFileByIdForThatDocument);

			return new FileContentResult(await file.GetContent(cancellationToken), "application/octet-stream");
		}

		/// <summary>
		/// Dates are converted to UTC, so a time given at +03:00 is stored three hours earlier.
		/// Size is the upload length in bytes, or 0 with no file, and new uploads are never
		/// read-only.
		/// </summary>
		static TechObjectFileDto ConvertDto(AddFileRequestDto from)
		{
			return new TechObjectFileDto()
			{
				Name = from.FileName,
				CreationDate = from.DateTimeCreated.UtcDateTime,
				ModificationDate = from.DateTimeModified.UtcDateTime,
				Size = from.Data == null ? 0 : (int)from.Data.Length,
				IsReadOnly = false
			};
		}
	}

}
