/*
 * Exposes HTTP endpoints, keyed by an object id, that read and replace that object's access
 * permissions, translating between web DTOs and the core permission types. Each action first loads
 * the object from the repository and answers with a 404 problem when it is absent. The GUID-based
 * update resolves each key through the organization client into users, posts or units before
 * calling SetPermissions. The entity-based update uses the owner type the caller sends. Both
 * updates answer with per-owner results converted back to DTOs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
using Welletec.Vertical.Core;
using System.Linq;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using System.Collections.Generic;

namespace Welletec.Vertical.Web.Server
{
	/// <summary>
	///  Object permissions controller
	/// </summary>
	[Route("/api/objects/{id:int}/permissions")]
	[ApiController]
	[Authorize]
	[SwaggerTag("Object permissions")]
	public class ObjectPermissionsController : ControllerBase
	{
		/// <summary>
		/// Source of the objects whose Permissions collection every action reads or writes.
		/// </summary>
		private readonly ITechDataRepository _Repository;
		/// <summary>
		/// Used only by the GUID-based update, to learn which kind of subject each id names.
		/// </summary>
		private readonly OrganizationClient _OrganizationClient;


		/// <summary>
		/// Конструктор контроллера
		/// </summary>
		public ObjectPermissionsController(ITechDataRepository repository, OrganizationClient organizationClient)
		{
			_Repository = repository;
			_OrganizationClient = organizationClient;
		}

		/// <summary>
		/// Получить все разрешения для объекта
		/// </summary>
		[HttpPost("get-all")]
		[Consumes("application/json")]
		[Produces("application/json")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		public async Task<ActionResult<ICollection<UpdatePermissionsRequestDto>>> GetAll([FromRoute][Required] int id, CancellationToken cancellationToken)
		{
			var obj = await _Repository.Objects.GetById(id, cancellationToken);
			if (obj == null) return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);

			var result = await obj.Permissions.GetPermissions(cancellationToken);

			// Each owner id is parsed as a GUID during conversion, so a stored owner id that is
			// not a GUID throws FormatException here.
			return Ok(result.Select(ConvertDto).ToList());
		}

		/// <summary>
		/// Обновить разрешения для объекта
		/// </summary>
		[HttpPost("update-by-guids")]
		[Consumes("application/json")]
		[Produces("application/json")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		public async Task<ActionResult<List<UpdatePermissionsResponseDto>>> UpdatePermissionsByGuids([FromRoute][Required] int id,
			[FromBody] List<KeyValuePair<string , int>> permissions, CancellationToken cancellationToken)
		{
			var obj = await _Repository.Objects.GetById(id, cancellationToken);
			if (obj == null) return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);
			var result = new List<TechObjectSetPermissionResult>();
			// Ids the organization server could not match are written into result as warnings
			// here, so they come before the SetPermissions outcomes in the response; only matched
			// ids reach list.
			var list = await CreateSetPermissionRequest(permissions, result, cancellationToken);

			var setResult = await obj.Permissions.SetPermissions(list, cancellationToken);
			result.AddRange(setResult);
			
			
			return Ok(result.Select(ConvertDto).ToList());
		}

		/// <summary>
		/// Обновить разрешения для объекта
		/// </summary>
		[HttpPost("update-by-entities")]
		[Consumes("application/json")]
		[Produces("application/json")]
		[ProducesResponseType(200)]
		[ProducesResponseType(typeof(ProblemDetails), 404)]
		public async Task<ActionResult<List<UpdatePermissionsResponseDto>>> UpdatePermissionsByEntities([FromRoute][Required] int id, 
			[FromBody] List<UpdatePermissionsRequestDto> permissions, CancellationToken cancellationToken)
		{
			var obj = await _Repository.Objects.GetById(id, cancellationToken);
			if (obj == null) return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);
			var list = new List<TechObjectSetPermissionRequest>();
			foreach (var item in permissions) {
				// The owner type is taken from the caller without checking it against the
				// organization server; a type outside the five mapped kinds makes ConvertOwnerType
				// throw ArgumentOutOfRangeException.
				list.Add(new TechObjectSetPermissionRequest() { OwnerType = ConvertOwnerType(item.Owner.Type), OwnerId = item.Owner.Id.ToString() , Permissions = new TechPermissions(item.Permissions)});
			}
			var result = await obj.Permissions.SetPermissions(list, cancellationToken);

			return Ok(result.Select(ConvertDto).ToList());
		}

		/// <summary>
		/// Maps the web entity kind to the core owner kind one to one; no web kind maps to Unknown.
		/// </summary>
		private static PermissionOwnerType ConvertOwnerType(EntityType ownerType)
		{
			return ownerType switch
			{
				EntityType.Organization => PermissionOwnerType.Organization,
				EntityType.Unit => PermissionOwnerType.Unit,
				EntityType.Post => PermissionOwnerType.Post,
				EntityType.User => PermissionOwnerType.User,
				EntityType.UserGroup => PermissionOwnerType.UserGroup,
				_ => throw new ArgumentOutOfRangeException(nameof(ownerType), ownerType, null)
			};
		}
		private static EntityType ConvertOwnerType(PermissionOwnerType ownerType)
		{
			return ownerType switch
			{
				PermissionOwnerType.Organization => EntityType.Organization,
				PermissionOwnerType.Unit => EntityType.Unit,
				PermissionOwnerType.Post => EntityType.Post,
				PermissionOwnerType.User => EntityType.User,
				PermissionOwnerType.UserGroup => EntityType.UserGroup,
				// A subject the organization server did not find (a warning of CreateSetPermissionRequest) has no type.
				PermissionOwnerType.Unknown => default,
				_ => throw new ArgumentOutOfRangeException(nameof(ownerType), ownerType, null)
			};
		}


		/// <summary>
		/// Shared by warnings and SetPermissions results; Description carries the per-owner message
		/// and the owner id is copied as is.
		/// </summary>
		private UpdatePermissionsResponseDto ConvertDto(TechObjectSetPermissionResult from)
		{
			return new UpdatePermissionsResponseDto()
			{
				Owner = new EntityDto()
				{
					Id = from.OwnerId,
					Type = ConvertOwnerType(from.OwnerType),
				},
				Description = from.Description,
			};
		}

		private UpdatePermissionsRequestDto ConvertDto(TechObjectGetPermissionResult from)
		{
			return new UpdatePermissionsRequestDto()
			{
				Owner = new EntityDto()
				{
					Id = Guid.Parse(from.OwnerId),
					Type = ConvertOwnerType(from.OwnerType),
				},
				Permissions = from.Permissions.ToInt()
			};
		}

		/// <summary>
		/// Turns id-to-permission pairs into set requests for ids the organization server reports
		/// as users, posts or units, and appends a warning to the caller's list for every other id.
		/// Example: keys A (a known user) and B (not found) give one User request for A and one
		/// warning for B.
		/// </summary>
		private async Task<List<TechObjectSetPermissionRequest>> CreateSetPermissionRequest(List<KeyValuePair<string, int>> permissions,
			List<TechObjectSetPermissionResult> warnings, CancellationToken cancellationToken)
		{
			var result = new List<TechObjectSetPermissionRequest>();
			// Duplicate keys make ToDictionary throw ArgumentException, so each GUID may appear
			// only once per request.
			var permissionsDict = permissions.ToDictionary();
			// Every key must parse as a GUID, or Guid.Parse throws FormatException before the
			// organization server is called.
			var entitiesIds = permissions.Select(item => Guid.Parse(item.Key)).ToList();
			var entities = await _OrganizationClient.FindEntitiesAsync(new FindEntitiesRequestDto()
			{
				Ids = entitiesIds
			}, cancellationToken);
			// Any of the returned lists may be null; a null or empty list adds no requests.
			if(entities.Users != null && entities.Users.Any())
			{
				foreach(var item in entities.Users)
				{
					// Matching uses the lowercase hyphenated text from Guid.ToString(), so a key
					// written in another form, such as uppercase, finds no entry here and ends up
					// as a warning.
					if (permissionsDict.TryGetValue(item.Id.ToString(), out var permission))
					{
						result.Add(new TechObjectSetPermissionRequest()
						{
							OwnerId = item.Id.ToString(),
							OwnerType = PermissionOwnerType.User,
							Permissions = new TechPermissions( permission),
						});
					}
				}
			}
			if (entities.Posts != null && entities.Posts.Any())
			{
				foreach (var item in entities.Posts)
				{
					if (permissionsDict.TryGetValue(item.Id.ToString(), out var permission))
					{
						result.Add(new TechObjectSetPermissionRequest()
						{
							OwnerId = item.Id.ToString(),
							OwnerType = PermissionOwnerType.Post,
							Permissions = new TechPermissions(permission),
						});
					}
				}
			}
			if (entities.Units != null && entities.Units.Any())
			{
				foreach (var item in entities.Units)
				{
					if (permissionsDict.TryGetValue(item.Id.ToString(), out var permission))
					{
						result.Add(new TechObjectSetPermissionRequest()
						{
							OwnerId = item.Id.ToString(),
							OwnerType = PermissionOwnerType.Unit,
							Permissions = new TechPermissions(permission),
						});
					}
				}
			}
			// An id becomes a warning when no built request carries its text. Only users, posts
			// and units are turned into requests above, so ids naming organizations or user groups
			// land here too. The check scans result once per id.
			warnings.AddRange(entitiesIds.Where(item => result.All(r => r.OwnerId != item.ToString())).Select(item => new TechObjectSetPermissionResult()
			{
				OwnerId = item,
				Description = Resources.RightSubjectNotFoundWhenAssigningAccess
			}));
			return result;
		}
	}
	
}
