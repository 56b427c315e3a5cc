/*
 * Serves authorized POST endpoints under /api that read and edit the entries of an object link in
 * the tech data: listing an entry's attributes, setting one attribute by name, and deleting
 * entries. Each action walks from link to entry to attribute through the injected repository and
 * returns a 404 ProblemDetails at the first missing step, so later lookups only run on found
 * parents. Deleting the last entries of a link also removes the link itself.
 */
using Welletec.Vertical.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using static Welletec.Vertical.Web.Server.Resources;

namespace Welletec.Vertical.Web.Server
{
    /// <summary>
    /// With [ApiController], a body or route value that cannot be bound gets an automatic 400
    /// before any action runs, and [Authorize] applies to every action here.
    /// </summary>
    [Route("/api")]
    [ApiController]
    [Authorize]
    internal class LinksEntriesController : ControllerBase
    {
        /// <summary>
        /// The only state is this repository, so nothing is kept between requests.
        /// </summary>
        private readonly ITechDataRepository _Repository;
        public LinksEntriesController(ITechDataRepository repository)
        {
            _Repository = repository;
        }

        /// <summary>
        ///  Получить все атрибуты указанного распределения связанного объекта.
        /// </summary>
        /// <param name="context">Контекст доступа к технологическим данным.</param>
        /// <param name="linkId">Идентификатор связи объектов.</param>
        /// <param name="linkEntryId">Идентификатор распределения связи объектов.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Атрибуты распределения связанного объекта.</returns>
        /// <response code="200">Атрибуты распределения.</response>
        /// <response code="404">Связь объектов или распределение не найдены в технологических данных.</response>
        [HttpPost("links/{linkId:int}/entries/{linkEntryId:int}/attributes/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<IReadOnlyList<TechObjectsLinkEntryAttributeDto>>> GetLinkEntryAttributes([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromRoute] int linkId, [FromRoute] int linkEntryId, CancellationToken cancellationToken)
        {
            // The link is resolved first because the entry is fetched through the link's own
            // Entries collection, not by a global id.
            var link = await _Repository.ObjectsLinks.GetById(linkId, cancellationToken);
            if (link is null)
            {
                return Problem(detail: NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
            }
            var linkEntry = await link.Entries.GetById(linkEntryId, cancellationToken);
            if (linkEntry is null)
            {
                return Problem(detail: NotFoundLinkEntryById, statusCode: StatusCodes.Status404NotFound);
            }
            var attributes = await linkEntry.Attributes.GetAll(cancellationToken);
            // Ok receives the DTO projection of the attributes; an entry with no attributes gives
            // 200 with an empty array, not 404.
            return Ok(attributes.Select(item => item.ToDto()));
        }

        /// <summary>
        /// Изменить атрибут распределения связанного объекта.
        /// </summary>
        /// <param name="context">Контекст доступа к технологическим данным.</param>
        /// <param name="linkId">Идентификатор связи объектов.</param>
        /// <param name="linkEntryId">Идентификатор распределения связи объектов.</param>
        /// <param name="attributeDescription">Значение атрибута и его идентификатор.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <response code="204">Атрибут изменён.</response>
        /// <response code="404">Связь объектов, распределение или атрибут не найдены в технологических данных.</response>
        /// <response code="422">Переданы неверные параметры атрибута.</response>
        [HttpPost("links/{linkId:int}/entries/{linkEntryId:int}/attributes/update-by-name")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        public async Task<ActionResult> UpdateLinkEntryAttribute([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromRoute] int linkId, [FromRoute] int linkEntryId, [FromBody] UpdateLinkEntryAttributeRequestDto attributeDescription, CancellationToken cancellationToken)
        {
            var link = await _Repository.ObjectsLinks.GetById(linkId, cancellationToken);
            if (link is null)
            {
                return Problem(detail: NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
            }
            var linkEntry = await link.Entries.GetById(linkEntryId, cancellationToken);
            if (linkEntry is null)
            {
                return Problem(detail: NotFoundLinkEntryById, statusCode: StatusCodes.Status404NotFound);
            }
            // The attribute is matched by the name from the request body, so a name the entry
            // lacks gives 404 before any value parsing.
            var attribute = await linkEntry.Attributes.GetByName(attributeDescription.Name, cancellationToken);
            if (attribute is null)
            {
                return Problem(detail: NotFoundLinkEntryAttribute, statusCode: StatusCodes.Status404NotFound);
            }
            // The declared value type of the attribute's type decides how the JSON value in the
            // request is parsed.
            var attributeComplexType = attribute.ObjectsTypesLinkAttribute.AttributeType.ValueType;
            ComplexValues.ComplexValue complexValue;
            // Any parse failure becomes 422 with a fixed message, kept apart from errors raised
            // later while storing the value.
            try
            {
                complexValue = ComplexValues.ComplexValueFactory.CreateFromJson(attributeComplexType, attributeDescription.Value);
            }
            catch
            {
                return Problem(detail: Welletec.Resources.DataFormatNotSupported, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
            try
            {
                // An empty parsed value clears the attribute instead of storing an empty value;
                // both paths answer 204.
                if (complexValue.IsEmpty)
                {
                    await attribute.ClearValue(cancellationToken);
                    return NoContent();
                }
                await attribute.SetValue(complexValue, cancellationToken);
                return NoContent();
            }
            catch (Exception exc)
            {
                return Problem(detail: exc.Message, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
        }
        /// <summary>
        /// Удалить распределения связанного объекта по идентификаторам.
        /// </summary>
        /// <param name="context">Контекст доступа к технологическим данным.</param>
        /// <param name="linkId">Идентификатор связи объектов.</param>
        /// <param name="linkEntriesIds">Идентификаторы распределений.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <response code="204">Распределения связанных объектов удалены.</response>
        /// <response code="404">Связь объектов или распределения не найдены в технологических данных.</response>
        [HttpPost("links/{linkId:int}/entries/delete-by-ids")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult> DeleteLinkEntries([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromRoute] int linkId, [FromBody] IReadOnlyList<int> linkEntriesIds, CancellationToken cancellationToken)
        {
            var link = await _Repository.ObjectsLinks.GetById(linkId, cancellationToken);
            if (link is null)
            {
                return Problem(detail: NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
            }
            // Only the requested ids that exist under this link come back, so the result can be
            // shorter than the request.
            var existLinkEntries = await link.Entries.GetByIds(linkEntriesIds.ToList(), cancellationToken);
            var existLinkEntriesIds = new HashSet<int>(existLinkEntries.Select(item=>item.Id));
            // Deletion is all or nothing: a request of [3, 5] where only 3 exists gives {3}, which
            // is not a superset of {3, 5}, so 404 is returned and nothing is deleted. Duplicates
            // pass, since [3, 3] needs only 3 to exist. An empty result is rejected as well.
            if (!existLinkEntries.Any() || !existLinkEntriesIds.IsSupersetOf(linkEntriesIds))
            {
                return Problem(detail: NotFoundLinkEntryById, statusCode: StatusCodes.Status404NotFound);
            }
            // Deletes by the ids of the fetched entries, which after the check above cover every
            // requested id.
            await link.Entries.DeleteByIds(existLinkEntries.Select(item => item.Id).ToList(), cancellationToken);
            // Runs only after the deletion so the remaining entries are counted; a link left with
            // no entries is deleted too.
            if(!(await link.Entries.GetAll(cancellationToken)).Any())
            {
                await _Repository.ObjectsLinks.DeleteById(link.Id, cancellationToken);
            }
            return NoContent();
        }
    }
}
