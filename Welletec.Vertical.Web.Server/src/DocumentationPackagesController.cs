/*
 * Exposes HTTP POST endpoints for documentation packages: reading default generation parameters
 * for a technology type, creating a package object linked to a technology, and reading or updating
 * a package's parameters. Every endpoint goes through the injected repository for model lookups by
 * type name or id, for object lookups, and for the documentation manager, which stores and returns
 * parameters. Both read endpoints pass the manager's parameters through Convert. Convert copies
 * them into a transfer object and resolves each template link against the template repository to
 * fill in its id, operational flag and state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Vertical.Core;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Web.Server
{
    /// <summary>
    /// Контроллер комплектов ТД.
    /// </summary>
    [Route("/api/documentation/packages")]
    [ApiController]
    [Authorize]
    [SwaggerTag("Documentation packages")]
    internal class DocumentationPackagesController : ControllerBase
    {

        /// <summary>
        /// Доступ к техническим данным.
        /// </summary>
        private readonly ITechDataRepository _Repository;

        /// <summary>
        /// Тип комплектов ТД.
        /// </summary>
        [TechConstant]
        private readonly string _REPORTS_TD_SET_TYPE = "Комплект ТД";

        /// <summary>
        /// Вид связи "Документы".
        /// </summary>
        [TechConstant]
        private readonly string _REPORTS_DOCUMENTS_LINK_TYPE = "Документы";

        /// <summary>
        /// Конструктор.
        /// </summary>
        public DocumentationPackagesController(ITechDataRepository repository)
        {
            // A null repository fails construction at once, because the next line and every
            // endpoint dereference it.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
            // This call must come after _Repository is assigned, since it reaches the model
            // through it. It is handed this instance, whose TechConstant-marked fields hold the
            // type and link-type names that the endpoints look up.
            _Repository.Model.Constants.FillConstantFieldsValues(this);
        }

        /// <summary>
        /// Получить параметры формирования комплектов ТД по умолчанию.
        /// </summary>
        [HttpPost("get-default-parameters")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<TechDocumentsPackageParametersExDto>> GetDefaultParameters([FromBody] int technologyTypeId, CancellationToken cancellationToken)
        {
            // The id comes straight from the JSON body as a bare number. An id unknown to the
            // model yields 404 with an empty detail, and the documentation manager is not called.
            var technologyType = _Repository.Model.ObjectsTypes.GetById(technologyTypeId);
            if (technologyType == null)
                return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);

            // The manager builds defaults from the type object, and Convert then maps them and
            // checks each template link.
            var p = await _Repository.DocumentationManager.GetDefaultDocumentsPackageParameters(technologyType, cancellationToken);
            var result = await Convert(p, cancellationToken);
            return Ok(result);
        }

        /// <summary>
        /// Создать комплект ТД.
        /// </summary>
        [HttpPost("create")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
        public async Task<ActionResult<int>> AddDocumentsPackage([FromBody] DocumentationPackageCreateRequestDto request, CancellationToken cancellationToken)
        {
            // Each check returns early, in this order: the package type exists in the model, the
            // caller may create it, the technology object exists, and the link type exists.
            // Nothing is written unless all four pass.
            var packageType = _Repository.Model.ObjectsTypes.GetByName(_REPORTS_TD_SET_TYPE);
            if (packageType == null)
                return Problem(string.Format(Resources.NotFoundTypeInModel, _REPORTS_TD_SET_TYPE), statusCode: StatusCodes.Status404NotFound);

            // Problem without a status code gives a ProblemDetails response with the framework's
            // default status.
            if (!_Repository.Objects.CanCreate(packageType))
                return Problem(Resources.NoAccessToCreateObjectOfThisTypeInDefaultState);

            var technology = await _Repository.Objects.GetById(request.TechnologyId, cancellationToken);
            if (technology == null)
                return Problem(Resources.NotFoundTechnologyById, statusCode: StatusCodes.Status404NotFound);

            var linkType = _Repository.Model.LinksTypes.GetByName(_REPORTS_DOCUMENTS_LINK_TYPE);
            if (linkType == null)
                return Problem(string.Format(Resources.NotFoundLinkTypeInModel, _REPORTS_DOCUMENTS_LINK_TYPE), statusCode: StatusCodes.Status404NotFound);

            try
            {
                // Three writes run in order: create the package with the supplied key attribute,
                // link it from the technology with the documents link type, then store its
                // parameters. Any exception from these is returned as 500 carrying the exception
                // message. The new package's id is returned only when all three succeed.
                var package = await _Repository.Objects.Create(packageType, request.PackageKeyAttribute, cancellationToken);
                await technology.Links.Create(package, linkType, cancellationToken);
                await _Repository.DocumentationManager.UpdateDocumentsPackageParameters(package, request.Parameters, cancellationToken);
                return Ok(package.Id);
            }
            catch (Exception e)
            {
                return Problem(e.Message, statusCode: StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Получить параметры формирования комплектов ТД.
        /// </summary>
        [HttpPost("{id:int}/get-parameters")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
        public async Task<ActionResult<TechDocumentsPackageParametersExDto>> GetDocumentsPackageParameters([FromRoute] int id, CancellationToken cancellationToken)
        {
            var package = await _Repository.Objects.GetById(id, cancellationToken);
            // An object that exists but is not an instance of the package type is reported exactly
            // like a missing one.
            if (package == null || !package.IsInstanceOf(_REPORTS_TD_SET_TYPE))
                return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);

            try
            {
                var p = await _Repository.DocumentationManager.GetDocumentsPackageParameters(package, cancellationToken);
                var result = await Convert(p, cancellationToken);
                return Ok(result);
            }
            catch (Exception e)
            {
                return Problem(e.Message, statusCode: StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Изменить параметры формирования комплектов ТД.
        /// </summary>
        [HttpPost("{id:int}/update-parameters")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
        public async Task<ActionResult> UpdateDocumentsPackageParameters([FromRoute] int id, [FromBody] TechDocumentsPackageParametersDto parameters, CancellationToken cancellationToken)
        {
            var package = await _Repository.Objects.GetById(id, cancellationToken);
            // This is the same existence and type check as the read endpoint, so parameters are
            // only written to package objects.
            if (package == null || !package.IsInstanceOf(_REPORTS_TD_SET_TYPE))
                return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);

            try
            {
                // Any exception from the manager becomes a 500 response with the exception
                // message, and the OK below is skipped.
                await _Repository.DocumentationManager.UpdateDocumentsPackageParameters(package, parameters, cancellationToken);
            }
            catch (Exception e)
            {
                return Problem(e.Message, statusCode: StatusCodes.Status500InternalServerError);
            }

            return Ok();
        }

        /// <summary>
        /// Преобразовать параметры в класс для передачи по сети.
        /// </summary>
        private async Task<TechDocumentsPackageParametersExDto> Convert(ITechDocumentsPackageParameters source, CancellationToken cancellationToken)
        {
            // A null parameter set maps to a null result, which the calling endpoints pass to Ok
            // as the body.
            if(source is null)
                return null;

            // Scalar flags and numbering fields are copied one to one. A null template list
            // becomes an empty list, so the resolution step below can iterate it without a null
            // check.
            var result = new TechDocumentsPackageParametersExDto()
            {
                GeneratePackage = source.GeneratePackage,
                CombineOperationalDocuments = source.CombineOperationalDocuments,
                FillChangesBlocks = source.FillChangesBlocks,
                CreateEndToEndDocument = source.CreateEndToEndDocument,
                EndToEndNumberingStart = source.EndToEndNumberingStart,
                RenumberEndToEndDocument = source.RenumberEndToEndDocument,
                UseEndToEndNumbering = source.UseEndToEndNumbering,
                IncludeBaseOperationsContent = source.IncludeBaseOperationsContent,
                Templates = source.Templates?.Select((link) =>
                {
                    // Key and name are copied as stored in the parameters and may be stale, which
                    // the lookup below detects.
                    var linkDto = new TechReportTemplateLinkExDto()
                    {
                        Key = link.Key,
                        Name = link.Name,
                        Attributes = link.Attributes.Select((item) => item.ToDto()).ToList(),
                        Reshuffle = link.Reshuffle,
                        IsReissued = link.IsReissued,
                        ExcludedOperations = link.ExcludedOperations,
                        ReissueOperations = link.ReissuedOperations
                    };
                    return linkDto;
                }).ToList() ?? []
            };

            // Template resolution runs only when links exist, so no semaphore or tasks are created
            // for an empty list.
            if (result.Templates.Any())
            {
                var tasks = new List<Task>();
                // This caps the number of template lookups running at once at Globals.BatchSize.
                // WaitAsync before each Task.Run holds the loop while that many lookups are in
                // flight.
                using var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
                foreach (var link in result.Templates)
                {
                    await semaphore.WaitAsync();
                    // Each task mutates only the link DTO it captured, so the tasks share no state
                    // except the semaphore.
                    tasks.Add(Task.Run(async () =>
                    {
                        try
                        {
                            // The lookup tries the key first and falls back to the name only when
                            // the key finds nothing, so a template renamed but keeping its key is
                            // still found.
                            var template = await _Repository.DocumentationManager.TemplatesRepository.GetByKey(link.Key, cancellationToken) ??
                                await _Repository.DocumentationManager.TemplatesRepository.GetByName(link.Name, cancellationToken);
                            if (template == null)
                            {
                                // TemplateId and IsOperational keep their defaults for an
                                // unresolved link.
                                link.State = TemplateLinkState.TemplateNotFound;
                                return;
                            }

                            link.IsOperational = template.IsOperational;
                            link.TemplateId = template.Id;
                            // The state is Ok only when both key and name match. For example, a
                            // link with key K1 and name "Route card" that is found by key as a
                            // template now named "Route sheet" gets NameOrKeyIsOutdated. A link
                            // found by name whose template key is now K2 gets the same state.
                            link.State = template.Key != link.Key || template.Name != link.Name ? TemplateLinkState.NameOrKeyIsOutdated : TemplateLinkState.Ok;
                        }
                        finally
                        {
                            // The slot is released in finally, so a failed or not-found lookup
                            // still frees it and later WaitAsync calls can proceed.
                            semaphore.Release();
                        }
                    }));

                    // This awaits every task started so far before the next link is taken. All
                    // lookups are therefore finished, and any of their exceptions rethrown, before
                    // the method returns and disposes the semaphore.
                    await Task.WhenAll(tasks);
                }
            }

            return result;
        }

    }
}
