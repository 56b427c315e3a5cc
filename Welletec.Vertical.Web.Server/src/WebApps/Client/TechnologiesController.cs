/*
 * Serves an authenticated HTTP API with three actions: one returns the technologies found through
 * the repository's checkouts, and two read and write a per-database list of recent elements kept
 * in the caller's profile. The get-all-in-work path loads the checkouts and their objects. It
 * keeps the objects derived from the common technology type, and adds technologies reached by
 * climbing parent links from collaborative-type objects authored by other users. GetTechnologies
 * turns the merged list into DTOs in parallel, and each DTO is then sorted into InWork or the
 * collective list by its checkout id. The four TechConstant fields start empty; the constructor
 * fills them from the model constants, and the type and link lookups read them on every call.
 * ReadRecentTechnologies and WriteRecentTechnologies mirror each other, using one child node per
 * element and the same five parameter names.
 */
using Welletec.Common.Web;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using Welletec.Vertical.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Concurrent;
using System.Net;
using System.Security.Claims;
using System.Text.Json;

namespace Welletec.Vertical.Web.Server.WebApps.Client
{
    /// <summary>
    /// The class-level Authorize makes every action require an authenticated caller; the
    /// action-level Authorize attributes add nothing beyond it.
    /// </summary>
    [Route("/api/client/technologies")]
    [ApiController]
    [Authorize]
	public class TechnologiesController : ControllerBase
	{
		#region Поля

		private readonly ITechDataRepository _Repository;
        private readonly ILogger<TechnologiesController> _Logger;
        private readonly ProfilesClient _ProfilesClient;

		/// <summary>
		/// Holds the name of the base technology object type; it is matched against model type
		/// names and passed to IsInstanceOf when filtering template links.
		/// </summary>
		[TechConstant]
        private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;
		[TechConstant]
        private readonly string _TEMPLATE_LINK_TYPE = string.Empty;
		/// <summary>
		/// Holds a semicolon-separated list of link type names; links of these types are not
		/// followed when searching for a technology.
		/// </summary>
		[TechConstant]
        private readonly string _COLLECTIVE_DEVELOPMENT_EXCLUDE_LINK_TYPES = string.Empty;
		/// <summary>
		/// Holds a semicolon-separated list of object type names whose objects, and the objects of
		/// their direct subtypes, count as collaborative.
		/// </summary>
		[TechConstant]
		private readonly string _COLLECTIVE_DEVELOPMENT_TYPES = string.Empty;

		#endregion
		#region Конструкторы

		/// <summary>
		/// Assigning _Repository must come before the constant fill, because the fill reads
		/// _Repository.Model and writes into the TechConstant fields of this instance.
		/// </summary>
		public TechnologiesController(ITechDataRepository repository, ILogger<TechnologiesController> logger, ProfilesClient profilesClient)
		{
			_Repository = repository;
			_Logger = logger;
            _ProfilesClient = profilesClient;
			// Инициализируем константы из перечисления констант.
			_Repository.Model.Constants.FillConstantFieldsValues(this);
		}

		#endregion
		#region Методы

		/// <summary>
		/// Выполняет получение списка технологий, с которыми текущий пользователь работает в данный момент.
		/// </summary>
		/// <param name="cancellationToken">Маркер отмены задачи.</param>
		/// <returns>Возвращает технологии в работе и технологии групповой разработки.</returns>
		/// <response code="200">Успешное выполнение команды.</response>
		[HttpPost("get-all-in-work")]
		[Consumes("application/json")]
		[Produces("application/json")]
		[ProducesResponseType((int)HttpStatusCode.OK)]
		public async Task<ActionResult<GetTechnologiesAllInWorkResponseDto>> GetCollectiveDevelopTechnologies(CancellationToken cancellationToken)
		{
			// With no model type of the configured name nothing can be classified as a technology,
			// so an empty response is returned at once.
			var type = _Repository.Model.ObjectsTypes.FirstOrDefault(item => item.Name == _COMMON_TECHNOLOGY_TYPE);
			if (type == null)
			{
				return Ok(new GetTechnologiesAllInWorkResponseDto());
			}

			// A null result and an empty checkout list both end in the same empty response, so
			// later steps can assume at least one checkout.
			var checkouts = (await _Repository.Checkouts.GetAll(cancellationToken))?.ToList();
			if (checkouts == null || !checkouts.Any())
			{
				return Ok(new GetTechnologiesAllInWorkResponseDto());
			}

			// Checkout ids must be unique here, since ToDictionary throws on a duplicate key.
			var checkoutsDictionary = checkouts.ToDictionary(item => item.Id);
			var checkedOutObjectIds = checkouts.Select(item => item.ObjectId).ToList();
            // Objects are fetched by the checkouts' ObjectId values; null entries are dropped on
            // the next line, and only objects whose type derives from the common technology type
            // count as in work.
            var currentObjects = (await _Repository.Objects.GetByIds(checkedOutObjectIds, cancellationToken)).ToList();
            var technologiesInWork = currentObjects.Where(item => item != null && item.Type.IsDerivedFrom(type)).ToList();
            // Each returned pair's key is the CheckoutId of a collaborative object, and its value
            // is the technology reached from that object.
            var collectiveDevelopTechnologies = await GetCollectiveDevelopTechnologies(type, checkouts, cancellationToken);

            var allComplexes = new List<ITechObject>();
            allComplexes.AddRange(technologiesInWork);
            allComplexes.AddRange(collectiveDevelopTechnologies.Select(item => item.Value));

            // Both lists are converted in one batch, and technologies with the Equipment templated
            // type are removed from both outputs.
            var technologies = (await GetTechnologies(allComplexes, cancellationToken)).Where(item => item.TemplatedType != TechTemplatedType.Equipment).ToList();

            var response = new GetTechnologiesAllInWorkResponseDto();
			foreach (var technology in technologies)
			{
				// A technology whose own CheckoutId is a known checkout goes to InWork with that
				// checkout's creation date; any other technology must have come from the
				// collective list.
				if (checkoutsDictionary.TryGetValue(technology.CheckoutId, out var checkout))
				{
					technology.CheckoutDate = checkout.CreationDate;
					response.InWork.Add(technology);
					continue;
				}

				// The first pair whose technology has this Id gives the checkout of the object
				// that led to it. For example, an object with checkout 17 that reached technology
				// 5 yields key 17, so checkout 17 supplies the dates.
				var userObjectId = collectiveDevelopTechnologies.FirstOrDefault(item => item.Value.Id == technology.Id).Key;
				var checkoutObject = checkoutsDictionary.GetValueOrDefault(userObjectId);

				response.CollectiveDevelopTechnologies.Add(ConvertDto(technology, checkoutObject));
			}

			// Both lists are returned newest first; the collective list is ordered by the date of
			// the object's checkout, not the technology's.
			response.CollectiveDevelopTechnologies = [.. response.CollectiveDevelopTechnologies.OrderByDescending(item => item.ObjectCheckoutDate)];
			response.InWork = [.. response.InWork.OrderByDescending(item => item.CheckoutDate)];

            return Ok(response);
		}

		/// <summary>
		/// Выполняет считывание коллекции описаний последних просмотренных элементов текущего пользователя
		/// из его настроек групповой разработки.
		/// </summary>
		/// <param name="cancellationToken">Маркер отмены задачи.</param>
		/// <returns>Возвращает список описаний последних просмотренных элементов текущего пользователя.</returns>
		/// <response code="200">Ок.</response>
		/// <response code="404">Нет настроек пользователя.</response>
		[HttpPost("get-recent")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType<ProblemDetails>((int)HttpStatusCode.NotFound)]
        [Authorize]
        public async Task<ActionResult<ICollection<RecentElementDto>>> GetUserRecentTechnologies(CancellationToken cancellationToken)
        {
            var databaseName = HttpContext.GetDatabaseName();
            var userId = HttpContext.GetUserId();
            // Открываем профиль пользователя.
            var profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, userId, cancellationToken);
            // A missing profile yields 404 here, while the write action answers the same case with
            // 500.
            if (profile == null)
            {
                _Logger.LogError("Не удалось открыть профиль продукта");
                return Problem(Resources.FailedToReadVerticalUserSettings, statusCode: (int)HttpStatusCode.NotFound);
            }
            var recentTechnologies = new List<RecentElementDto>();
            // Читаем информацию о последних просмотренных технологиях пользователя.
            var rootNode = await profile.GetNodeAsync([databaseName, "RecentTechnologies"], cancellationToken);
            // A missing node is logged but still answered with 200 and an empty list.
            if (rootNode == null)
            {
                _Logger.LogError("Не удалось прочитать описание последних технологий пользователя из профиля");
            }
            else
            {
                // Any exception while reading, such as invalid CustomData JSON, leaves
                // recentTechnologies as the empty list, so the caller still gets 200.
                try
                {
                    recentTechnologies = await ReadRecentTechnologies(rootNode, cancellationToken);
                }
                catch (Exception ex)
                {
                    _Logger.LogError(ex, "Не удалось прочитать описание последних технологий пользователя из профиля");
                }
            }
            return Ok(recentTechnologies);
        }

        /// <summary>
        /// Выполняет запись описаний последних просмотренных элементов текущего пользователя
        /// в его настройки групповой разработки.
        /// </summary>
        /// <param name="elements">Список описаний последних просмотренных элементов текущего пользователя.</param>
        /// <param name="cancellationToken">Маркер отмены задачи.</param>
        /// <response code="204">Нет контента.</response>
        /// <response code="500">Ошибка при записи описаний последних технологий пользователя.</response>
        [HttpPost("set-recent")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType((int)HttpStatusCode.NoContent)]
        [Authorize]
        public async Task<ActionResult> SetUserRecentTechnologies([FromBody] List<RecentElementDto> elements, CancellationToken cancellationToken)
        {
            var databaseName = HttpContext.GetDatabaseName();
            var userId = HttpContext.GetUserId();
            // Открываем профиль пользователя.
            var profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, userId, cancellationToken);
            if (profile == null)
            {
                _Logger.LogError("Не удалось открыть профиль продукта");
                return Problem(Resources.FailedToWriteVerticalUserSettings, statusCode: (int)HttpStatusCode.InternalServerError);
            }
            try
            {
                // Записываем информацию о последних просмотренных технологиях пользователя.
                var rootNode = await profile.EnsureNodeAsync([databaseName, "RecentTechnologies"], cancellationToken);
                // Writing clears the node's children before adding new ones, so a failure partway
                // through leaves only the elements added before it; the error is reported as 500.
                await WriteRecentTechnologies(rootNode, elements, cancellationToken);
            }
            catch (Exception ex)
            {
                _Logger.LogError(ex, "Не удалось записать список последних технологий пользователя в профиль");
                return Problem(Resources.FailedToWriteVerticalUserSettings, statusCode: (int)HttpStatusCode.InternalServerError);
            }
            return NoContent();
        }

        #region GetCollectiveDevelopTechnologies

        /// <summary>
        /// Builds one TechnologyDto per object and runs up to Globals.BatchSize conversions at a
        /// time; the result order follows task completion, not input order.
        /// </summary>
        private async Task<List<TechnologyDto>> GetTechnologies(List<ITechObject> objects, CancellationToken cancellationToken)
		{
			var dtos = new ConcurrentBag<TechnologyDto>();

			// Returning early skips the two repository lookups, which would otherwise run with an
			// empty object list.
			if (objects.Count == 0)
			{
				return [.. dtos];
			}

			// Templated types are fetched once for all objects and read back by position through
			// objects.IndexOf, so the returned list must follow the order of objects.
			var templatedTypes = await _Repository.TemplateManager.GetTechnologiesTemplatedTypes(objects, cancellationToken);

			// Straight links of the template link type are loaded once for every object; each DTO
			// then picks the links where it is Object1 and the target is a common technology.
			var linkToTemplates = await _Repository.ObjectsLinks.Find(objects, _TEMPLATE_LINK_TYPE, TechObjectsTypesLinkDirection.Straight, cancellationToken);

			var tasks = new List<Task>();
			// The loop waits on the semaphore before starting each task, and the continuation
			// releases it after the task ends even when it faults or is cancelled. This keeps at
			// most BatchSize conversions running at once.
			var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
			foreach (var technology in objects)
			{
				await semaphore.WaitAsync();

				tasks.Add(Task.Run(async () =>
				{
					var dto = new TechnologyDto
					{
						Id = technology.Id,
						DisplayName = technology.DisplayName,
						Name = technology.Name,
						TypeId = technology.Type.Id,
						StateId = technology.State?.Id ?? 0,
						AccessLevel = (int)technology.AccessLevel,
						CheckoutId = technology.CheckoutId,
						IsReadOnly = technology.IsReadOnly,
						Version = technology.Version,
						TemplatedType = templatedTypes[objects.IndexOf(technology)],
						ConnectedTechnologies = linkToTemplates.Where(item => item.Object1.Id == technology.Id && item.Object2.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE)).Select(item => item.Object2.Id).ToList()
					};
					// The DTO is added to the bag before its display name is resolved; the later
					// assignment changes the same instance, so the bag sees it.
					dtos.Add(dto);

					// Если представление свойства "Отображаемое имя" дополняется с помощью формулы, то выискиваем это представление.
					var displayName = await technology.ToStringAsync();
					if (!string.IsNullOrEmpty(displayName))
					{
						dto.DisplayName = displayName;
					}
				}, cancellationToken).ContinueWith(_ => semaphore.Release()));
			}

			// Every task has finished, and so every display name is final, before the bag is
			// copied into the returned list.
			await Task.WhenAll(tasks);

			return [.. dtos];
		}

        /// <summary>
        /// Возвращает набор пар (0. идентификатор установленного объекта пользователя, 1. объект, который групповую разработку проводит входящий в запрошенный тип)
        /// для объектов, с которыми работают другие пользователи.
        /// </summary>
        /// <param name="technologyType">Тип, от которого нужно проверять наследование.</param>
        /// <param name="checkouts">Список объектов пользователя.</param>
        /// <returns>Возвращает набор пар (0. идентификатор установленного объекта пользователя, 1. объект, который групповую разработку проводит входящий в запрошенный тип).</returns>
        private async Task<List<KeyValuePair<int, ITechObject>>> GetCollectiveDevelopTechnologies(ITechObjectType technologyType, List<ITechCheckout> checkouts, CancellationToken cancellationToken)
        {
            // Finds technologies reached through collaborative objects that other users created,
            // keeping only technologies that are read-only and also created by someone other than
            // the caller.
            var result = new List<KeyValuePair<int, ITechObject>>();
            // Получаем все типы объектов, наследованные от типов, указанных в константах.
            var collectiveTypes = GetCollectiveDevelopTypes();
            var collectiveTypeIds = collectiveTypes.Select(item => item.Id).ToHashSet();
			var userName = HttpContext.User.GetUserName();
            var objectIdsInCheckouts = checkouts.Select(item => item.ObjectId).ToList();
			var objects = await _Repository.Objects.GetByIds(objectIdsInCheckouts, cancellationToken);
			// The type check matches exact type ids from the collaborative set, and null objects
			// are skipped.
			var objectsInWork = objects.Where(obj => obj != null && collectiveTypeIds.Contains(obj.Type.Id)).ToList();

			// Creation info is requested for every collaborative object, and the loop below looks
			// up one record per object by IdVersion.
			var objectsOwnersInfos = await _Repository.Objects.GetObjectsCreationActionInfo([.. objectsInWork.Select(item => item.Id)], cancellationToken);

            // Получаем типы линков, по которым не нужно строить цепочку.
            var excludeLinkTypes = GetCollectiveDevelopExcludeLinksTypes();

            foreach (var obj in objectsInWork)
            {
                var ownerInfo = objectsOwnersInfos.First(item => item.IdVersion == obj.Id);
                // Objects whose creation author name equals the caller's user name are skipped, so
                // only objects created by others are followed.
                if (ownerInfo.CreationAction.AuthorName == userName)
                {
                    continue;
                }

                // A technology found by the climb is kept only when its access level is ReadOnly;
                // its key is the object's CheckoutId, which the caller uses to find the checkout.
                var technologyObject = await GetTechnologyByObjectRecursive(obj, technologyType, excludeLinkTypes, cancellationToken);
                if (technologyObject != null && technologyObject.AccessLevel == TechObjectAccessLevel.ReadOnly)
                {
                    result.Add(new(obj.CheckoutId, technologyObject));
                }
            }

			// A second creation-info request covers the found technologies themselves, so the
			// filter below can check who created each one.
			var idsToReceived = result.Select(item => item.Value.Id).ToList();
			objectsOwnersInfos = await _Repository.Objects.GetObjectsCreationActionInfo(idsToReceived, cancellationToken);

			// A pair survives only when its technology has creation info and its author differs
			// from the caller. For example, a technology with no info, or one created by the
			// caller, is dropped even though its object passed the first check.
			result = [.. result.Where(pair =>
			{
				var ownerInfo = objectsOwnersInfos.FirstOrDefault(item => item.IdVersion == pair.Value.Id);
				return ownerInfo != null && ownerInfo.CreationAction.AuthorName != userName;
			})];

            return result;
        }

		/// <summary>
		/// Выполняет рекурсивный поиск технологии, связанной с объектом.
		/// </summary>
		/// <param name="obj">Объект, у которого будет идти поиск линков.</param>
		/// <param name="technologyType">Тип, которым должны быть технологии.</param>
		/// <param name="excludeLinkTypes">Типы связей, которые исключаются из поиска.</param>
		private async Task<ITechObject?> GetTechnologyByObjectRecursive(ITechObject obj, ITechObjectType technologyType, List<ITechLinkType> excludeLinkTypes, CancellationToken cancellationToken)
		{
			// Only the links in which the object is the child are taken; their Object1, the parent,
			// is checked and followed, so the search climbs to the technology.
			var links = await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Reverse, cancellationToken);
			// A link is kept only when its type id differs from every excluded link type id.
			links = [.. links.Where(item => excludeLinkTypes.All(link => link.Id != item.ObjectsTypesLink.LinkType.Id))];

			// The search is depth-first: a parent that derives from the technology type is
			// returned at once, and otherwise that parent's own parents are searched before the
			// next link is tried. For example, A linked under B, and B linked under technology T,
			// yields T.
			foreach (var link in links)
			{
				if (link.Object1.Type.IsDerivedFrom(technologyType))
				{
					return link.Object1;
				}

				var technObject = await GetTechnologyByObjectRecursive(link.Object1, technologyType, excludeLinkTypes, cancellationToken);
				if (technObject != null)
				{
					return technObject;
				}
			}

			return null;
		}

		/// <summary>
		/// Turns the configured link type names into model link types; a list such as "A; B;;"
		/// becomes the names A and B after trimming and dropping empty entries.
		/// </summary>
		private List<ITechLinkType> GetCollectiveDevelopExcludeLinksTypes()
		{
			var excludeLinksTypesNames = _COLLECTIVE_DEVELOPMENT_EXCLUDE_LINK_TYPES
				.Split(';')
				.Select(item => item.Trim())
				.Where(item => item.Length > 0)
				.ToList();
            var linksTypes = _Repository.Model.LinksTypes;
            // Names are resolved to ids and then back to link type objects, so a name missing from
            // the model is silently ignored.
            var linksTypesIds = linksTypes.Where(item => excludeLinksTypesNames.Contains(item.Name)).Select(item => item.Id).ToList();
            return linksTypes.Where(item => linksTypesIds.Contains(item.Id)).ToList();
		}

		private List<ITechObjectType> GetCollectiveDevelopTypes()
		{
			// Splits the configured type names on semicolons, trims each one and drops empty
			// entries.
			var collectiveTypeNames = _COLLECTIVE_DEVELOPMENT_TYPES.Split(';').Select(item => item.Trim()).Where(item => item.Length > 0).ToList();
			var objectsTypes = _Repository.Model.ObjectsTypes;
            var collectiveTypesIds = objectsTypes.Where(item => collectiveTypeNames.Contains(item.Name)).Select(item => item.Id).ToList();
            // A matched type is returned together with the types whose BaseId is its id. For
            // example, a configured type with id 10 yields type 10 and its direct subtypes, but
            // not types derived from those subtypes.
            return objectsTypes.Where(item => collectiveTypesIds.Contains(item.BaseId) || collectiveTypesIds.Contains(item.Id)).ToList();
        }

        #endregion
        #region GetUserLastModifiedTechnologies

        /// <summary>
        /// Rebuilds recent elements from the child nodes written by WriteRecentTechnologies; a
        /// child without a string DisplayName is skipped, and the other parameters fall back to
        /// defaults.
        /// </summary>
        private async Task<List<RecentElementDto>> ReadRecentTechnologies(ProfileNode node, CancellationToken cancellationToken)
        {
            var result = new List<RecentElementDto>();
            var childNodes = await node.ChildNodes.GetAllAsync(cancellationToken);
            // Without child nodes the result is an empty list rather than an error.
            if (childNodes == null)
            {
                return result;
            }
            // Children are visited in name order; the writer names them by their index in the
            // list.
            foreach (var childNode in childNodes.OrderBy(item => item.Name))
            {
                var parameters = await childNode.Parameters.GetAllAsync(cancellationToken);
                if (parameters == null)
                {
                    continue;
                }
                var displayNameParameter = parameters.FirstOrDefault(item => item.Name == "DisplayName");
                // DisplayName is the only required parameter; a child lacking it, or holding it
                // with a non-string type, produces no element.
                if (displayNameParameter == null || displayNameParameter.ValueType != ProfileParameterValueType.String)
                {
                    continue;
                }
                var displayName = displayNameParameter.GetValueAs<string>();
                var location = string.Empty;
                var locationParameter = parameters.FirstOrDefault(item => item.Name == "Location");
                if (locationParameter != null && locationParameter.ValueType == ProfileParameterValueType.String)
                {
                    location = locationParameter.GetValueAs<string>();
                }
                var thumbnail = string.Empty;
                var thumbnailParameter = parameters.FirstOrDefault(item => item.Name == "Thumbnail");
                if (thumbnailParameter != null && thumbnailParameter.ValueType == ProfileParameterValueType.String)
                {
                    thumbnail = thumbnailParameter.GetValueAs<string>();
                }
                var isPinned = false;
                var isPinnedParameter = parameters.FirstOrDefault(item => item.Name == "IsPinned");
                // IsPinned is stored as an Int parameter, and any non-zero value counts as pinned,
                // matching the "1" or "0" the writer stores.
                if (isPinnedParameter != null && isPinnedParameter.ValueType == ProfileParameterValueType.Int)
                {
                    isPinned = isPinnedParameter.GetValueAs<int>() != 0;
                }
                var customData = new Dictionary<string, string>();
                var customDataParameter = parameters.FirstOrDefault(item => item.Name == "CustomData");
                // CustomData holds a JSON object of string pairs. A JSON null keeps the empty
                // dictionary, while malformed JSON throws out of this method to the caller's
                // catch.
                if (customDataParameter != null && customDataParameter.ValueType == ProfileParameterValueType.String)
                {
                    var dic = JsonSerializer.Deserialize<Dictionary<string, string>>(customDataParameter.GetValueAs<string>());
                    if (dic != null)
                    {
                        customData = dic;
                    }
                }
                result.Add(new()
                {
                    DisplayName = displayName,
                    Location = location,
                    Thumbnail = thumbnail,
                    IsPinned = isPinned,
                    CustomData = customData
                });
            }
            return result;
        }

        #endregion
        #region SetUserLastModifiedTechnologies

        /// <summary>
        /// Copies every TechnologyDto field and adds the id and creation date of the given
        /// checkout, which the caller looks up by the key of the collective pair.
        /// </summary>
        private CollectiveDevelopTechnologyDto ConvertDto(TechnologyDto from, ITechCheckout checkout)
        {
            return new CollectiveDevelopTechnologyDto
			{
				ObjectCheckoutId = checkout.Id,
				ObjectCheckoutDate = checkout.CreationDate,
				ConnectedTechnologies = from.ConnectedTechnologies,
				AccessLevel = from.AccessLevel,
				DisplayName = from.DisplayName,
				Name = from.Name,
				TypeId = from.TypeId,
				TemplatedType = from.TemplatedType,
				IsReadOnly = from.IsReadOnly,
				Version = from.Version,
				Id = from.Id,
				StateId = from.StateId,
				CheckoutId = from.CheckoutId,
				CheckoutDate = from.CheckoutDate,
				DynamicStatus = from.DynamicStatus,
				ExternalId = from.ExternalId,
				LinkId = from.LinkId,
				FamilyId = from.FamilyId,
				TemplatedState = from.TemplatedState,
			};
        }

        /// <summary>
        /// Replaces the stored list as a whole: existing children are removed first, then each
        /// element becomes a child named 0, 1, 2 and so on in input order, with five parameters in
        /// the form ReadRecentTechnologies expects.
        /// </summary>
        private async Task WriteRecentTechnologies(ProfileNode node, List<RecentElementDto> elements, CancellationToken cancellationToken)
        {
            await node.ChildNodes.ClearAsync(cancellationToken);
            var newIndex = 0;
            foreach (var element in elements)
            {
                var elementNode = await node.ChildNodes.AddAsync(newIndex.ToString(), cancellationToken);
                var displayNameParameter = new ProfileParameterDto
                {
                    Name = "DisplayName",
                    Value = element.DisplayName,
                    ValueType = ProfileParameterValueType.String
                };
                await elementNode.Parameters.AddAsync(displayNameParameter, cancellationToken);
                var locationParameter = new ProfileParameterDto
                {
                    Name = "Location",
                    Value = element.Location,
                    ValueType = ProfileParameterValueType.String
                };
                await elementNode.Parameters.AddAsync(locationParameter, cancellationToken);
                var thumbnailParameter = new ProfileParameterDto
                {
                    Name = "Thumbnail",
                    Value = element.Thumbnail ?? string.Empty,
                    ValueType = ProfileParameterValueType.String
                };
                await elementNode.Parameters.AddAsync(thumbnailParameter, cancellationToken);
                var isPinnedParameter = new ProfileParameterDto
                {
                    Name = "IsPinned",
                    Value = element.IsPinned ? "1" : "0",
                    ValueType = ProfileParameterValueType.Int
                };
                await elementNode.Parameters.AddAsync(isPinnedParameter, cancellationToken);
                var customDataParameter = new ProfileParameterDto
                {
                    Name = "CustomData",
                    Value = JsonSerializer.Serialize(element.CustomData),
                    ValueType = ProfileParameterValueType.String
                };
                await elementNode.Parameters.AddAsync(customDataParameter, cancellationToken);
                newIndex++;
            }
        }

        #endregion

        #endregion
    }
}
