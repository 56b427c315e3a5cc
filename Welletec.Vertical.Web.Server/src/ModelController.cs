/*
 * Serves the technological model of the request's database through POST endpoints under
 * /api/model, for authorized callers only. Each handler reads the database name from the request
 * context and answers 400 when it is empty. Read handlers then load the model with
 * TechModelsManager.GetAsync, answer 404 when none is found, and project the requested part of the
 * model into DTOs. The update handler compiles the model's scripts when no assembly came with it,
 * stores the model with AddAsync and then sends a ModelChanged message through
 * ClientsNotificationService. compile-scripts only compiles and returns the compiler messages.
 * Both of these endpoints also require AuthorizeAdmin.
 */
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Scripting;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Server
{
    /// <summary>
    /// Контроллер для работы с технологической моделью.
    /// </summary>
    [Route("/api/model")]
    [ApiController]
    [Authorize]
    class ModelController : ControllerBase
    {
        /// <summary>
        /// Менеджер управления технологическими моделями.
        /// </summary>
        private readonly TechModelsManager _ModelsManager;

        /// <summary>
        /// Сервис для уведомления подключенных клиентов.
        /// </summary>
        private readonly ClientsNotificationService _MessageService;

        /// <summary>
        /// Логгер.
        /// </summary>
        private readonly ILogger<ModelController> _Logger;

        #region Конструкторы

        /// <summary>
        /// Создает экземпляр контроллера.
        /// </summary>
        /// <param name="modelsManager"> Менеджер управления технологическими моделями. </param>
        /// <param name="messageService"> Сервис для уведомления подключенных клиентов. </param>
        /// <param name="logger"> Логгер. </param>
        public ModelController(TechModelsManager modelsManager, ClientsNotificationService messageService,
            ILogger<ModelController> logger)
        {
            // The constructor only keeps the injected services. The models manager is the one
            // source of the model for every handler, while the message service is used only after
            // a successful update.
            _Logger = logger;
            _ModelsManager = modelsManager;
            _MessageService = messageService;
        }

        #endregion

        #region Методы

        #region Чтение/запись модели

        /// <summary>
        /// Осуществляет выгрузку описания технологической модели.
        /// </summary>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<TechModelDto>> GetAll(
            CancellationToken cancellationToken)
        {
            // The database name selects which stored model the request works with. A null or empty
            // name ends the request here, before the manager is called.
            string databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                _Logger.LogError("Не удалось получить наименование базы данных из контекста запроса");
                return Problem(detail: Resources.FailedToGetDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }

            // The request's cancellation token goes to the load, so an aborted request can stop
            // it. A null result means no model could be obtained for this database name.
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                _Logger.LogError("Не удалось получить модель технологических данных из хранилища");
                return Problem(detail: Resources.FailedToGetTechModel,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // The whole model is converted with ToDto and returned with status 200.
            return Ok(model.ToDto());
        }

        /// <summary>
        /// Обновляет описание технологической модели.
        /// </summary>
        /// <param name="model"> Описание технологической модели. </param>
        /// <param name="cancellationToken">  Токен, сигнализирующий об отмене запроса. </param>
        /// <remarks>
        /// Если модель не содержит скомпилированной сборки, сначала выполняется
        /// компиляция её скриптов. Если при компиляции возникают ошибки, заданная
        /// техмодель не сохраняется, а выводится информация об ошибках.
        /// После сохранения модели подключенные клиенты уведомляются об изменении.
        /// </remarks>
        [HttpPost("update")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        [AuthorizeAdmin]
        public async Task<ActionResult> SetAll([FromBody] TechModelDto model,
            CancellationToken cancellationToken)
        {
            // This is the same database-name guard as in the read handlers, but no error is logged
            // here.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            try
            {
                // Only a model that arrives without an assembly is compiled. If the body already
                // carries an assembly, it is stored as given and no compilation runs.
                if (model.Assembly == null)
                {
                    // Build compiles the scripts described by the incoming DTO and returns an
                    // assembly together with a list of error entries.
                    var result = CsScriptBuilder.Build(model);

                    // Any error entry aborts the update. Throwing sends control to the catch block
                    // below, so AddAsync and the client notification are both skipped and nothing
                    // is stored.
                    if (result.Errors.Any())
                    {
                        throw new ScriptCompilationException(result.Errors);
                    }

                    // The compiled assembly is attached to the DTO, so the model passed to
                    // AddAsync carries it.
                    model.Assembly = result.Assembly;
                }

                // The model is stored before clients are notified, so a client that reacts to the
                // message by calling get-all can already receive the new model.
                await _ModelsManager.AddAsync(databaseName, model, cancellationToken);
                // The message text is the database name, so clients can tell which database's
                // model changed.
                await _MessageService.SendMessage(new ServerMessageDto(type: ServerMessageType.ModelChanged,
                    message: databaseName), cancellationToken);
            }
            catch (ScriptCompilationException ex)
            {
                // Compiler errors are collected into a model-state dictionary keyed by compiler
                // error code. This turns them into a validation problem response.
                var validModelState = new ModelStateDictionary();
                // A null Errors collection is treated as empty. The response is then a validation
                // problem that has no entries.
                foreach (var error in ex.Errors ?? Array.Empty<ScriptCompilationLogEntry>())
                {
                    // Each error adds three messages under its Code key: the class attribute name,
                    // the function name and the message text. For example, two errors that share
                    // one code put six messages under that single key.
                    validModelState.AddModelError(error.Code, error.ClassAttributeName);
                    validModelState.AddModelError(error.Code, error.FunctionName);
                    validModelState.AddModelError(error.Code, error.Message);
                }

                // The exception's message becomes the response detail, and the collected entries
                // become the per-key errors.
                return ValidationProblem(ex.Message, modelStateDictionary: validModelState);
            }

            // A successful update returns 200 with no body.
            return Ok();
        }

        #endregion

        #region Типы техобъектов

        /// <summary>
        /// Выполняет выгрузку массива типов техобъектов, имеющихся в текущей техмодели.
        /// </summary>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("types/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<IReadOnlyList<TechObjectTypeDto>>> GetTypes(
            CancellationToken cancellationToken)
        {
            // This guard is the same as in GetAll: an empty database name gives 400.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // Every object type in the model is converted to a DTO. If the model has no types, the
            // result is an empty list, not a 404.
            var dto = model.ObjectsTypes.Select(item => item.ToDto()).ToList();
            return Ok(dto);
        }

        /// <summary>
        /// Выполняет выгрузку типа техобъекта из технологической модели по идентификатору.
        /// </summary>
        /// <param name="id"> Идентификатор типа техобъекта. </param>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("types/get-by-id")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<TechObjectTypeDto>> GetType([FromBody] int id,
            CancellationToken cancellationToken)
        {
            // The type id arrives as a bare JSON number in the body, for example 5, not as part of
            // the route.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // GetById returns null when no type has that id. That case gives a 404 with an empty
            // detail, which a client can use to tell it apart from a missing model.
            var objectType = model.ObjectsTypes.GetById(id);
            if (objectType == null)
            {
                return Problem(detail: string.Empty, statusCode: StatusCodes.Status404NotFound);
            }

            // The DTO is returned directly, and the implicit conversion to ActionResult<T> yields
            // a 200 response just like Ok would.
            return objectType.ToDto();
        }

        /// <summary>
        /// Выполняет выгрузку массива атрибутов по идентификатору типа техобъекта.
        /// </summary>
        /// <param name="id"> Идентификатор типа техобъекта. </param>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("types/{id:int}/attributes/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<IReadOnlyList<TechObjectTypeAttributeDto>>> GetTypeAttributes(
            [FromRoute] int id, CancellationToken cancellationToken)
        {
            // Here the type id comes from the route. Because of the int constraint, a non-integer
            // segment does not match this endpoint at all.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // An unknown type id gives a 404 with an empty detail.
            var objectType = model.ObjectsTypes.GetById(id);
            if (objectType == null)
            {
                return Problem(detail: string.Empty, statusCode: StatusCodes.Status404NotFound);
            }

            // Only the attributes declared on the found type are returned. An empty list is still
            // a 200 response.
            return Ok(objectType.Attributes.Select(item => item.ToDto()).ToList());
        }

        /// <summary>
        /// Выполняет выгрузку массива связей с типом техобъекта по идентификатору.
        /// </summary>
        /// <param name="id"> Идентификатор типа техобъекта. </param>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("types/{id:int}/links/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<IReadOnlyList<TechObjectsTypesLinkDto>>> GetTypeLinks(
            [FromRoute] int id, CancellationToken cancellationToken)
        {
            // This handler uses the same route-bound id and database guard as GetTypeAttributes.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // A link is included when the type is at either end. For id 3, links (3,7), (7,3) and
            // (1,2) give the first two. A link from type 3 to itself appears once, because Where
            // tests each link only once.
            var links = model.ObjectsTypesLinks.Where(item => item.ObjectType1.Id == id
                || item.ObjectType2.Id == id);

            // An unknown type id does not cause a 404 here. It simply matches no links and returns
            // an empty list.
            var dto = links.Select(item => item.ToDto()).ToList();
            return Ok(dto);
        }

        #endregion

        #region Типы атрибутов

        /// <summary>
        /// Выполняет выгрузку массива атрибутов, имеющихся в текущей техмодели.
        /// </summary>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("attributes/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<IReadOnlyList<TechAttributeTypeDto>>> GetAttributes(
            CancellationToken cancellationToken)
        {
            // This is the same database-name guard as in the other handlers.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // Every attribute type in the model is converted, with no filtering.
            var dto = model.AttributesTypes.Select(t => t.ToDto()).ToList();
            return Ok(dto);
        }

        /// <summary>
        /// Выполняет выгрузку атрибута из технологической модели по идентификатору.
        /// </summary>
        /// <param name="id"> Идентификатор атрибута. </param>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("attributes/get-by-id")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<TechAttributeTypeDto>> GetAttribute([FromBody] int id,
            CancellationToken cancellationToken)
        {
            // The attribute id is read from the JSON body as a bare number, as in GetType.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // A missing attribute type gives a 404 with an empty detail.
            var attributeType = model.AttributesTypes.GetById(id);
            if (attributeType == null)
            {
                return Problem(detail: string.Empty, statusCode: StatusCodes.Status404NotFound);
            }

            return Ok(attributeType.ToDto());
        }

        #endregion

        #region Типы связей

        /// <summary>
        /// Выполняет выгрузку массива связей, имеющихся в текущей техмодели.
        /// </summary>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("links/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<IReadOnlyList<TechLinkTypeDto>>> GetLinks(
            CancellationToken cancellationToken)
        {
            // This is the same database-name guard as in the other handlers.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // Every link type in the model is returned, whether or not any pair of object types
            // uses it.
            var dto = model.LinksTypes.Select(item => item.ToDto()).ToList();
            return Ok(dto);
        }

        /// <summary>
        /// Выполняет выгрузку связи из технологической модели по идентификатору.
        /// </summary>
        /// <param name="id"> Идентификатор связи. </param>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("links/get-by-id")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<TechLinkTypeDto>> GetLink([FromBody] int id,
            CancellationToken cancellationToken)
        {
            // The link id is read from the JSON body as a bare number.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // A missing link type gives a 404 with an empty detail.
            var linkType = model.LinksTypes.GetById(id);
            if (linkType == null)
            {
                return Problem(detail: string.Empty, statusCode: StatusCodes.Status404NotFound);
            }

            return Ok(linkType.ToDto());
        }

        #endregion

        #region Связи техобъектов

        /// <summary>
        /// Выполняет выгрузку массива связей между типами техобъектов.
        /// </summary>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("types-links/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<IReadOnlyList<TechObjectsTypesLinkDto>>> GetTypesLinks(
            CancellationToken cancellationToken)
        {
            // This is the same database-name guard as in the other handlers.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // Every link between object types is returned unfiltered. GetTypeLinks returns only
            // the subset that touches one type.
            var typesLinks = model.ObjectsTypesLinks.Select(item => item.ToDto()).ToList();
            return Ok(typesLinks);
        }

        /// <summary>
        /// Выполняет выгрузку массива атрибутов по идентификатору связи типов техобъектов.
        /// </summary>
        /// <param name="id"> <code>{Идентификатор типа техобъекта 1}:{Идентификатор типа техобъекта 2}:{Идентификатор типа связи}</code>. </param>
        /// <param name="cancellationToken"> Токен, сигнализирующий об отмене запроса. </param>
        [HttpPost("types-links/{id}/attributes/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<IReadOnlyList<TechObjectsTypesLinkAttributeDto>>> GetTypesLinkAttributes(
            [FromRoute] string id, CancellationToken cancellationToken)
        {
            // The composite route id is checked only after the model has loaded, so a bad id on a
            // database without a model gives 404, not 400.
            var databaseName = HttpContext.GetDatabaseName();
            if (string.IsNullOrEmpty(databaseName))
            {
                return Problem(detail: Resources.FailedToDetermineDatabaseName,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            var model = await _ModelsManager.GetAsync(databaseName, cancellationToken);
            if (model == null)
            {
                return Problem(detail: Resources.TechModelNotFound,
                    statusCode: StatusCodes.Status404NotFound);
            }

            // The id must split on ':' into exactly three parts, for example "3:7:2". "3:7" and
            // "3:7:2:1" both give 400. "3::2" passes this count check but then fails parsing.
            var parts = id.Split(':');
            if (parts.Length != 3)
            {
                return Problem(detail: Resources.TypesLinkIdShouldConsistOfThreeNumbers,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            // With NumberStyles.Integer and the invariant culture, a part may have a leading sign
            // and surrounding whitespace. So " -1 " parses, while "1.0" or a value beyond the int
            // range is rejected with 400.
            if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var typeId1))
            {
                return Problem(detail: Resources.PartOfTypesLinkIdIsNotNumber,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var typeId2))
            {
                return Problem(detail: Resources.PartOfTypesLinkIdIsNotNumber,
                    statusCode: StatusCodes.Status400BadRequest);
            }
            if (!int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var linkId))
            {
                return Problem(detail: Resources.PartOfTypesLinkIdIsNotNumber,
                    statusCode: StatusCodes.Status400BadRequest);
            }

            // Order matters: the first number must match ObjectType1 and the second must match
            // ObjectType2. So "7:3:2" does not find a link stored as (3,7) with link type 2,
            // unlike the either-end match in GetTypeLinks. If several links match, the first one
            // is used.
            var typesLink = model.ObjectsTypesLinks.FirstOrDefault(item => item.ObjectType1.Id == typeId1
                && item.ObjectType2.Id == typeId2 && item.LinkType.Id == linkId);
            if (typesLink == null)
            {
                // When no link matches all three ids, the response is a 404 with an empty detail.
                return Problem(detail: string.Empty, statusCode: StatusCodes.Status404NotFound);
            }

            // Only the attributes defined on this specific link between types are returned.
            return Ok(typesLink.Attributes.Select(item => item.ToDto()).ToList());
        }

        #endregion

        #region Компиляция скриптов

        /// <summary>
        /// Компилирует исходный код модели.
        /// </summary>
        /// <param name="model"> Техмодель. </param>
        /// <returns> Сообщения компилятора. </returns>
        [HttpPost("compile-scripts")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [AuthorizeAdmin]
        public ActionResult<IReadOnlyList<ScriptCompilationLogEntryDto>> CompileModel(
            [FromBody] TechModelDto model)
        {
            // Compilation here needs no database name or stored model, and nothing is saved. The
            // assembly in the result is discarded, so an empty list means the scripts compiled
            // without errors.
            var result = CsScriptBuilder.Build(model);
            // Each error entry is converted with ConvertDto, and the converted entries are
            // returned with status 200.
            return result.Errors.Select(ConvertDto).ToList();
        }

        /// <summary>
        /// ConvertDto copies the compiler entry into its DTO field by field. TypeName comes from
        /// ClassAttributeName, and TypeId is derived from the generated class name.
        /// </summary>
        private ScriptCompilationLogEntryDto ConvertDto(ScriptCompilationLogEntry from)
        {
            // The pattern \d+$ takes the run of digits at the end of ClassName. For "Type42" it
            // matches "42", which is then parsed into TypeId 42.
            var match = Regex.Match(from.ClassName, @"\d+$");

            return new ScriptCompilationLogEntryDto
            {
                TypeName = from.ClassAttributeName,
                TypeId = int.Parse(match.Value),
                Code = from.Code,
                EndColumn = from.EndColumn,
                EndLine = from.EndLine,
                FunctionName = from.FunctionName,
                Message = from.Message,
                StartColumn = from.StartColumn,
                StartLine = from.StartLine
            };
        }

        #endregion

        #endregion
    }
}
