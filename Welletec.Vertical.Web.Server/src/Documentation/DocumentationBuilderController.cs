/*
 * Exposes an authorized HTTP API for building release documentation. Report builder configuration
 * is read and written through the repository's documentation manager, and writes happen inside a
 * checkout. A build session is started from a technology object, an optional main object and an
 * optional documents package, and runs under the injected report builder manager keyed by a new
 * Guid. The session endpoints (state, result, preview, all-previews, stop, save) all look the
 * session up by that Guid first and return 404 when it is unknown. File listings and file streams
 * come from a session repository that this controller creates in its constructor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Vertical.Core;
using Welletec.Common.Web.Swagger;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.Profiles;
using Welletec.Vertical.Reports.Builder;
using System.Linq;
using System.IO;

namespace Welletec.Vertical.Web.Server.Documentation
{
    /// <summary>
    /// Контроллер для работы с конструктором выпускной документации
    /// </summary>
    [Route("/api/documentation/builder")]
    [ApiController]
    [Authorize]
    [SwaggerTag("Documentation builder")]
    internal class DocumentationBuilderController: ControllerBase
    {
        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="repository">Репозиторий технологического пространства</param>
        /// <param name="reportBuilderManager">Менеджер конструкторов отчетов</param>
        /// <param name="profilesClient">Клиент сервиса профилей</param>
        /// <exception cref="ArgumentNullException"></exception>
        public DocumentationBuilderController(ITechDataRepository repository, ReportBuilderManager reportBuilderManager, ProfilesClient profilesClient)
        {
            // Only the repository and the profiles client are null-checked here; both are used by
            // most actions, and failing now keeps a missing dependency from surfacing later as a
            // null reference inside a request.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
            _ProfilesClient = profilesClient ?? throw new ArgumentNullException(nameof(profilesClient));
            // Field initializers run before the constructor body, so the [TechConstant] fields
            // already hold their literal defaults when the model's constants are applied to this
            // instance. This call needs the repository assigned on the line above it.
            _Repository.Model.Constants.FillConstantFieldsValues(this);
            // The session repository is created here rather than injected. Every result, preview,
            // archive and save action reads session files through this instance.
            _ReportBuilderSessionRepository = new TechReportBuilderSessionRepository();
            _ReportBuilderManager = reportBuilderManager;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Получить параметры конструктора отчетов
        /// </summary>
        /// <param name="cancellationToken">Токен отмены длительного выполнения</param>
        /// <returns>Конфигурация конструктора отчетов</returns>
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [HttpPost("get-parameters")]
        public async Task<ActionResult<string>> GetReportBuilderParameters(CancellationToken cancellationToken )
        {
            // Any NotFoundException becomes a 404 carrying its message. Every other exception
            // becomes a default problem response (500) with the exception text, so callers always
            // get ProblemDetails and never an unhandled error.
            try
            {
                // The configuration is returned as the stored text and is not parsed here.
                var parametersText = await _Repository.DocumentationManager.GetReportBuilderConfiguration(cancellationToken);

                return Ok(parametersText);
            }
            catch (NotFoundException notFound)
            {
                return Problem(notFound.Message, null, 404);
            }
            catch (Exception ex)
            {
                return Problem(ex.Message);
            }
        }

        /// <summary>
        /// Обновить параметры конструктора отчетов
        /// </summary>
        /// <param name="config">Конфигурация конструктора отчетов</param>
        /// <param name="cancellationToken">Токен отмены длительного выполнения</param>
        [Consumes("text/plain")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [HttpPost("update-parameters")]
        public async Task<ActionResult> UpdateReportBuilderConfiguration([FromBody] string config, CancellationToken cancellationToken)
        {
            // The checkout is created outside the try block. If creation fails, the exception
            // leaves the action instead of becoming a problem response, and there is no checkout
            // to reject.
            var checkout = await _Repository.Checkouts.Create(cancellationToken);
            try
            {
                // The checkout is connected before the configuration is written, so the write is
                // made within it. It is then either committed by ApplyChanges or discarded by
                // RejectChanges in the catch blocks.
                await checkout.Connect(cancellationToken);
                await _Repository.DocumentationManager.SetReportBuilderConfiguration(config, cancellationToken);
                await checkout.ApplyChanges(cancellationToken);

                return Ok();
            }
            catch(NotFoundException notFound)
            {
                // Changes are rejected before the response is built, so a failed write leaves
                // nothing pending in the checkout. The same holds in the general catch below.
                await checkout.RejectChanges(cancellationToken);

                return Problem(notFound.Message, null, 404);
            }
            catch(Exception ex)
            {
                await checkout.RejectChanges(cancellationToken);
                
                return Problem(ex.Message);
            }
        }

        /// <summary>
        /// Запустить сеанс построения выпускной документации
        /// </summary>
        /// <param name="reportBuilderContext">Контекст конструктора отчетов</param>
        /// <param name="cancellationToken">Токен отмены откладываемого выполнения</param>
        /// <returns>Состояние сеанса построения выпускной документации</returns>
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [HttpPost("sessions/start")]
        public async Task<ActionResult<TechProcessDto>> StartReportBuilderSession([FromBody] ReportBuilderContextDto reportBuilderContext, CancellationToken cancellationToken)
        {
            // The technology is required: a missing object, or one that is not an instance of the
            // configured technology type, ends the request with 404 before any other lookup.
            var technology = await _Repository.Objects.GetById(reportBuilderContext.TechnologyId, cancellationToken);
            if (technology == null || !technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                return Problem(Resources.NotFoundTechnologyById, null, 404);

            // A lifted comparison on a null id is false, so a missing or non-positive MainObjectId
            // falls back to the technology itself. For example, MainObjectId = 0 makes mainObject
            // the same object as technology.
            var mainObject = reportBuilderContext?.MainObjectId > 0 ?
                await _Repository.Objects.GetById(reportBuilderContext.MainObjectId!.Value, cancellationToken) : technology;
            if (mainObject == null)
                return Problem(Resources.NotFoundObjectById, null, 404);

            // A documents package is optional and stays null when no positive id is given.
            var documentsPackage = reportBuilderContext?.DocumentsPackageId > 0 ?
                await _Repository.Objects.GetById(reportBuilderContext.DocumentsPackageId!.Value, cancellationToken) : null;
            // The 404 fires only when a positive package id was supplied but the lookup found
            // nothing. An absent id is not an error.
            if (reportBuilderContext?.DocumentsPackageId > 0 && documentsPackage == null)
                return Problem(Resources.NotFoundObjectById, null, 404);

            // The profile is opened for the application with a null third argument. A null result
            // is reported as a failure to read global settings.
            var profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, null, cancellationToken);
            if (profile == null)
                return Problem(Resources.FailedToGetGlobalSettings, null, 404);

            var databaseName = HttpContext.GetDatabaseName();
            // The presentation model is loaded per database, taken from the current request, under
            // the configured constant name.
            var presentationModel = await PresentationModelLoader.GetPresentationModel(profile, databaseName, _REPORTS_PRESENTATION_MODEL, cancellationToken);
            var sessionId = Guid.NewGuid();
            // The session gets its own temporary folder: TemporaryPath, then "Documentation", then
            // the Guid in "n" format (32 hex digits without dashes). Sessions therefore do not
            // share working files.
            var sessionTempPath = Path.Combine(Path.Combine(VerticalEnvironment.TemporaryPath, "Documentation"), sessionId.ToString("n"));
            // The request's parameters are wrapped into package parameters. The resolved objects,
            // presentation model and temp path are handed to the builder context that the manager
            // runs.
            var reportBuilderCntx = new ReportBuilderContext(technology,
                new TechDocumentsPackageParameters(reportBuilderContext!.Parameters))
            {
                MainObject = mainObject,
                PresentationModel = presentationModel,
                DocumentsPackage = documentsPackage,
                TemporaryPath = sessionTempPath
            };

            // The session is registered under the Guid generated above. That Guid appears in the
            // returned state and is the id every later session endpoint expects.
            var session = _ReportBuilderManager.StartSession(sessionId, reportBuilderCntx);

            // If the manager returns no session, the response is 200 with a null body rather than
            // a problem.
            return Ok(session?.GetState());
        }


        /// <summary>
        /// Получить состояние сеанса конструктора выпускной документации
        /// </summary>
        /// <param name="id">Идентификатор сеанса</param>
        /// <param name="cancellationToken">Токен отмены откладываемого выполнения</param>
        /// <returns>Состояние сеанса построения выпускной документации</returns>
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [HttpPost("sessions/{id:guid}/get-state")]
        public async Task<ActionResult<TechProcessDto>> GetReportBuilderSessionState([FromRoute] string id, CancellationToken cancellationToken)
        {
            // The route constraint {id:guid} only lets Guid-shaped ids reach this action, which is
            // why Guid.Parse is called without a try.
            var sessionState = _ReportBuilderManager.GetSessionState(Guid.Parse(id));
            if(sessionState == null)
                return Problem(Resources.BuildReportSessionNotFound, null, 404);

            return Ok(sessionState);
        }

        /// <summary>
        /// Получить результат сеанса конструктора выпускной документации
        /// </summary>
        /// <param name="id">Идентификатор сеанса</param>
        /// <param name="cancellationToken">Токен отмены откладываемого выполнения</param>
        /// <returns>Состояние сеанса построения выпускной документации</returns>
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [HttpPost("sessions/{id:guid}/get-result")]
        public async Task<ActionResult<TechProcessDto>> GetReportBuilderSessionResult([FromRoute] string id, CancellationToken cancellationToken)
        {
            var sessionState = _ReportBuilderManager.GetSessionState(Guid.Parse(id));
            if (sessionState == null)
                return Problem(Resources.BuildReportSessionNotFound, null, 404);

            // Only names ending in the lowercase ".pdf" suffix are returned. Other session files,
            // such as the zip archive built by the all-previews action, are filtered out.
            var sessionData = await _ReportBuilderSessionRepository.GetSessionDataById(Guid.Parse(id), cancellationToken);
            return Ok(sessionData.Where(item => item.EndsWith(".pdf")));
        }

        /// <summary>
        /// Предварительный просмотр отчета по имени файла сеанеса
        /// </summary>
        /// <param name="id">Идентификатор сеанса</param>
        /// <param name="reportName">Наименование файла</param>
        /// <param name="cancellationToken">Токен отмены откладываемого выполнения</param>
        /// <returns>Файл отчета</returns>
        [Consumes("text/plain")]
        [Produces("application/pdf")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [HttpPost("sessions/{id:guid}/get-preview")]
        public async Task<ActionResult> GetReportBuilderSessionPreview(
            [FromRoute] string id, [FromBody] string reportName, CancellationToken cancellationToken)
        {
            var sessionState = _ReportBuilderManager.GetSessionState(Guid.Parse(id));
            if (sessionState == null)
                return Problem(Resources.BuildReportSessionNotFound, null, 404);

            // This check relies on the order of TechProcessState values: any state ordered at or
            // after Completed passes. An unfinished session is reported as 500, not 404.
            if(sessionState.State < TechProcessState.Completed)
                return Problem(Resources.ReportBuilderSessionIsNotCompleted, null, 500);

            // The requested name must exactly equal, by ordinal case-sensitive comparison, a name
            // listed for the session. Only files the session itself reports can be opened. An
            // empty name, no data or no match gives a bare 404 without a message.
            var sessionData = await _ReportBuilderSessionRepository.GetSessionDataById(sessionState.Id, cancellationToken);
            if (string.IsNullOrEmpty(reportName)
                || sessionData == null
                || !sessionData.Any(item => string.Equals(item, reportName, StringComparison.Ordinal)))
                return Problem(null, null, 404);
            
            try
            {
                // FileStreamResult writes the stream to the response and disposes it afterwards,
                // so the opened session file is not closed here.
                return new FileStreamResult(
                    _ReportBuilderSessionRepository.OpenSessionFile(sessionState.Id, reportName), "application/pdf");
            }
            catch (NotFoundException notFound)
            {
                return Problem(notFound.Message, null, 404);
            }
            catch (Exception ex)
            {
                return Problem(ex.Message);
            }
        }


        /// <summary>
        /// Предварительный просмотр всех отчетов для сеанса.
        /// </summary>
        /// <param name="id">Идентификатор сеанса</param>
        /// <param name="cancellationToken">Токен отмены откладываемого выполнения</param>
        /// <returns>Архив отчетов сеанса</returns>
        [Consumes("application/json")]
        [Produces("application/zip")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [ProducesResponseType(typeof(NoContentResult), 204)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [HttpPost("sessions/{id:guid}/get-all-previews")]
        public async Task<ActionResult> GetReportBuilderSessionAllPreviews(
            [FromRoute] string id, CancellationToken cancellationToken)
        {
            var sessionState = _ReportBuilderManager.GetSessionState(Guid.Parse(id));
            if (sessionState == null)
                return Problem(Resources.BuildReportSessionNotFound, null, 404);

            // This uses the same ordering-based completion check as the single preview.
            if (sessionState.State < TechProcessState.Completed)
                return Problem(Resources.ReportBuilderSessionIsNotCompleted, null, 500);

            // Only PDF names are archived. Distinct drops repeated names so each file goes into
            // the archive once.
            var sessionData = (await _ReportBuilderSessionRepository.GetSessionDataById(Guid.Parse(id), cancellationToken))
                .Where(item => item.EndsWith(".pdf")).Distinct().ToArray();

            // When a completed session has no PDFs, the response is 204 and no archive is created.
            if (!sessionData.Any())
                return NoContent();

            //Создадим zip архив из строк
            var zipFileName = "previews.zip";

            try
            {
                // The archive is first written as a session file under the fixed name and then
                // reopened through the same repository. Both steps need the same session id and
                // file name.
                await _ReportBuilderSessionRepository.CreateSessionFilesArchive(
                    sessionState.Id, zipFileName, sessionData, cancellationToken);

                return new FileStreamResult(_ReportBuilderSessionRepository.OpenSessionFile(sessionState.Id, zipFileName),
                    "application/zip");
            }
            catch (NotFoundException notFound)
            {
                return Problem(notFound.Message, null, 404);
            }
            catch (Exception ex)
            {
                return Problem(ex.Message);
            }
        }

        /// <summary>
        /// Остановить сеанс конструктора выпускной документации
        /// </summary>
        /// <param name="id">Идентификатор сеанса</param>
        /// <param name="cancellationToken">Токен отмены откладываемого выполнения</param>
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [HttpPost("sessions/{id:guid}/stop")]
        public async Task<ActionResult> StopReportBuilderSession([FromRoute] string id, CancellationToken cancellationToken)
        {
            // Parsed once and reused for both the lookup and the stop call.
            var sessionGuid = Guid.Parse(id);
            var sessionState = _ReportBuilderManager.GetSessionState(sessionGuid);
            // The existence check comes first, so stopping an unknown id gives 404 and StopSession
            // is called only for a session the manager knows.
            if (sessionState == null)
                return Problem(Resources.BuildReportSessionNotFound, null, 404);

            _ReportBuilderManager.StopSession(sessionGuid);

            return Ok();
        }

        /// <summary>
        /// Сохранить результаты сеанса построения отчетов
        /// </summary>
        /// <param name="id">Идентификатор сеанса</param>
        /// <param name="saveParams">Параметры сохранения результатов</param>
        /// <param name="cancellationToken">Токен отмены откладываемого выполнения</param>
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 404)]
        [ProducesResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails), 500)]
        [HttpPost("sessions/{id:guid}/save")]
        public async Task<ActionResult> SaveReportBuilderSessionResult(
            [FromRoute] string id, [FromBody] SaveReportBuilderSessionResultDto saveParams, CancellationToken cancellationToken)
        {
            var sessionGuid = Guid.Parse(id);
            var session = _ReportBuilderManager.GetSessionState(sessionGuid);
            if (session == null)
                return Problem(Resources.BuildReportSessionNotFound, null, 404);

            // Saving is stricter than previewing: only the exact Completed state is accepted, so
            // any state ordered after it is rejected too.
            if(session.State != TechProcessState.Completed)
                return Problem(Resources.ReportBuilderSessionIsNotCompleted, null, 500);

            //Загрузку комплекта выпускной делаем здесь, чтобы вывести пользователю сообщение, что комплекта не нашли
            var packageObject = await _Repository.Objects.GetById(saveParams.PackageId, cancellationToken);
            // The target object must exist and be an instance of the configured documents-set
            // type. Anything else is reported as 404 before any loading or writing starts.
            if (packageObject == null
                || !packageObject.IsInstanceOf(_REPORTS_TD_SET_TYPE))
                return Problem(Resources.NotFoundObjectById, null, 404);

            try
            {
                // Loading the package and writing the results share one try. A NotFoundException
                // from either becomes 404, and any other failure becomes 500 with its message.
                var package = await DocumentsPackage.Load(packageObject, cancellationToken);
                // The writer takes the session's files from the session repository by session id
                // and writes them into the loaded package in the formats the request asks for.
                var resultWriter = new ReportBuilderResultsWriter(session.Id, _ReportBuilderSessionRepository, package);

                await resultWriter.WriteResults(saveParams.FileFormats, cancellationToken);
            }
            catch (NotFoundException notFound)
            {
                return Problem(notFound.Message, null, 404);
            }
            catch(Exception ex)
            {
                return Problem(ex.Message);
            }

            return Ok();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Source of objects, checkouts, the documentation manager and the model constants used by
        /// the constructor.
        /// </summary>
        private readonly ITechDataRepository _Repository;
        /// <summary>
        /// Holds the running build sessions. Every session endpoint looks sessions up here by Guid.
        /// </summary>
        private readonly ReportBuilderManager _ReportBuilderManager;
        private readonly ProfilesClient _ProfilesClient;
        private readonly TechReportBuilderSessionRepository _ReportBuilderSessionRepository;

        /// <summary>
        /// Name of the presentation model loaded when a session starts. It can be replaced by the
        /// model constants in the constructor.
        /// </summary>
        [TechConstant]
        private readonly string _REPORTS_PRESENTATION_MODEL = "ReportBuilderTree";

        /// <summary>
        /// Type name that the technology object of a new session must be an instance of.
        /// </summary>
        [TechConstant]
        private readonly string _COMMON_TECHNOLOGY_TYPE = "Технология";

        /// <summary>
        /// Type name that the target package object must be an instance of when session results are
        /// saved.
        /// </summary>
        [TechConstant]
        private readonly string _REPORTS_TD_SET_TYPE = "Комплект ТД";

        #endregion
    }
}
