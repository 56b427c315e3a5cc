/*
 * Handles a request to gather (assemble) existing child links under an owner object and answers
 * with the ids of the resulting links. AddGathering checks the request in a fixed order and turns
 * each failed check into a ProblemDetails response. It then collects the tracking entries of type
 * Assembled and the requested attribute values, and passes everything to
 * AddGatheringItemsToObject. For each source link, that method either reuses a matching forward
 * link of the owner or creates a new one, then moves entries and attribute values onto it. Any
 * exception thrown on this path is returned as a 422 carrying the exception message.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using Welletec.Vertical.Core;
using Welletec.Vertical;
using Welletec.Extensions;
using Welletec.ComplexValues;

namespace Welletec.Vertical.Web.Server
{
    [Route("/api/objects/{id:int}/children")]
    [ApiController]
    [Authorize]
    public class ObjectsGatheringController : ControllerBase
    {
        private readonly ITechDataRepository _Repository;

        /// <summary>
        /// Имя атрибута связи, определяющего признак сборки.
        /// </summary>
        [TechConstantAttribute]
        private readonly string _COMMON_GATHERING_INDICATOR_LINK_ATTR = string.Empty;

        public ObjectsGatheringController(ITechDataRepository repository)
        {
            _Repository = repository;
            // Called with this so that the model's constants fill the fields marked
            // TechConstantAttribute, including the gathering indicator name, before any action
            // uses them.
            _Repository.Model.Constants.FillConstantFieldsValues(this);
        }

        /// <summary>
        /// Добавить детали в сборку
        /// </summary>
        /// <param name="context">Контекст запроса</param>
        /// <param name="id">Id сборки куда будут добавлены дети</param>
        /// <param name="data">Данные запроса</param>
        /// <param name="cancellationToken">Чтобы остановить выполнение метода, нужно отменить этот токен</param>
        [HttpPost("add-gathering")]
        [Consumes(MediaTypeNames.Application.Json)]
        [Produces(MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        public async Task<ActionResult<List<int>>> AddGathering([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromRoute] int id, [FromBody] AddObjectsGatheringRequestDto data, CancellationToken cancellationToken)
        {

            // Проверка на правильность переданного типа сборки.
            if (!Enum.IsDefined(typeof(GatheringActionType), data.GatheringAction))
            {
                // The enum check comes first so that a bad action value is rejected before any
                // repository lookup.
                return 
                    Problem(Resources.WrongGatherActionType,
                            statusCode: StatusCodes.Status422UnprocessableEntity);
            }

            // Получение тип связи из модели по Id.
            var linkType = _Repository.Model.LinksTypes.GetById(data.LinkTypeId);

            if (linkType == null)
            {
                return
                    Problem(Resources.NotFoundLinkTypeById,
                            statusCode: StatusCodes.Status404NotFound);
            }

            // Получение объекта-владельца сборки по Id.
            var obj = await _Repository.Objects.GetById(id, cancellationToken);

            if (obj == null)
            {

                return
                    Problem(Resources.NotFoundObjectById,
                            statusCode: StatusCodes.Status404NotFound);
            }

            // Поиск связи объекта-владельца сборки по Id связи.
            IReadOnlyList<ITechObjectsLink> links = await _Repository.ObjectsLinks.GetByIds(data.LinksIds, cancellationToken);

            // The 404 comes only when none of the ids resolve; if some ids are missing, the
            // request goes on with the links that were found.
            if (!links.Any())
            {

                return
                    Problem(Resources.NotFoundLinkById,
                            statusCode: StatusCodes.Status404NotFound);
            }

            List<ITechObjectsLinkEntry>? entries = null;

            // Поиск записей у связи.
            var allLinksEntries = await _Repository.BatchOperations.GetAllLinksEntries(links, TechObjectsLinkEntryType.Assembled, cancellationToken);

            // Если записи есть, проверяем есть ли id записи в запросе.
            if (allLinksEntries.Any())
            {
                if (data.EntriesIds != null && data.EntriesIds.Any())
                {
                    // A non-empty EntriesIds narrows the Assembled entries to those ids; ids that
                    // match no entry are ignored.
                    entries = allLinksEntries.Where(item => data.EntriesIds.Contains(item.Id)).ToList();
                }
                else
                {
                    // With no ids given, every Assembled entry of every requested link is moved.
                    entries = allLinksEntries.ToList();
                }
            }// иначе записей не будет в коллекции.

            // Поиск атрибутов у связи.
            List<ITechAttributeType>? attributesTypes = null;

            if (data.AttributesNames != null)
            {
                // An empty but non-null name list gives an empty type list, so attribute values
                // are still fetched but none match.
                attributesTypes = _Repository.Model.AttributesTypes.Where(item => data.AttributesNames.Contains(item.Name)).ToList();
            }

            try
            {
                var newLinks = await AddGatheringItemsToObject(obj, links, entries, linkType, (GatheringActionType)data.GatheringAction, attributesTypes, cancellationToken);

                // The response body is the list of the new links' ids.
                return Ok(newLinks.Select(item => item.Id).ToList());
            }
            catch (Exception error)
            {
                // Besides the explicit InvalidOperationExceptions, this also catches failed
                // StringValue casts and repository errors, all reported as 422.
                return Problem(error.Message,
                               statusCode: StatusCodes.Status422UnprocessableEntity);
            }
        }

        /// <summary>
        /// Запимь взятия отслеживания со старой связи на новую.
        /// </summary>
        private static async Task BorrowEntries(IReadOnlyList<ITechObjectsLinkEntry> entries,  ITechObjectsLink sourceLink, ITechObjectsLink targetLink, CancellationToken cancellationToken)
        {
            // New entries are created first because CreateEntriesBorrowing pairs them with the
            // source entries, one for each entry in the list.
            var newEntries = await targetLink.Entries.CreateEntries(entries.Count, cancellationToken);

            if (newEntries == null) 
            {
                // This exception reaches the catch in AddGathering and becomes a 422 response.
                throw new InvalidOperationException(string.Format(Resources.FailedToCreateLinkEntries));
            }

            await targetLink.Entries.CreateEntriesBorrowing(newEntries, sourceLink, entries, cancellationToken);
        }

        private async Task<IReadOnlyList<ITechObjectsLink>> AddGatheringItemsToObject(ITechObject obj, IReadOnlyList<ITechObjectsLink> links, IReadOnlyList<ITechObjectsLinkEntry>? entries, ITechLinkType linkType, GatheringActionType gatheringActionType, IReadOnlyList<ITechAttributeType>? attributesTypes, CancellationToken cancellationToken)
        {
            var result = new List<ITechObjectsLink>();

            // The owner's forward links are read once, before the loop, and are used to spot a
            // target object that is already gathered with the same link type.
            var allObjectLinks = await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Forward, cancellationToken);

            var gatheringDisplayName = gatheringActionType.GetDisplayName();

            IReadOnlyList<ITechObjectsLinkAttribute>? attributesValues = null;

            if(attributesTypes != null)
            {
                // One batch call loads the values for all links; the loop below splits them by
                // link id.
                attributesValues = await _Repository.BatchOperations.GetLinksAttributesValues(links, attributesTypes, cancellationToken);
            }

            foreach (var link in links)
            {
                // если есть атрибут, то берем атрибуты соответствующие текущей связи.
                var linkAttributes = attributesValues?.Where(item => item.Link.Id == link.Id).ToList();

                // если объект уже связан с другим объектом этим же типом связи.
                var objectLink = allObjectLinks.FirstOrDefault(item => item.Object2.Id == link.Object2.Id && item.ObjectsTypesLink.LinkType.Id == linkType.Id);

                if (objectLink != null)
                {
                    var linkAttribute = await objectLink.Attributes.GetByName(_COMMON_GATHERING_INDICATOR_LINK_ATTR, cancellationToken);

                    if (linkAttribute == null)
                    {
                        // Если вдруг у связи нет такого атрибута, то отправляем ошибку.
                        throw new InvalidOperationException(string.Format(Resources.NotFoundLinkAttribute));
                    }
                    else if (linkAttribute.Id == -1)
                    {
                        var value = ComplexValueFactory.CreateByType(linkAttribute.ObjectsTypesLinkAttribute.AttributeType.ValueType);

                        ((StringValue)value).Value = gatheringDisplayName;

                        await linkAttribute.SetValue(value, cancellationToken);

                        linkAttribute = await objectLink.Attributes.GetByName(_COMMON_GATHERING_INDICATOR_LINK_ATTR, cancellationToken);

                        if (linkAttribute == null)
                        {
                            throw new InvalidOperationException(string.Format(Resources.NotFoundLinkAttribute));
                        }
                    }

                    // Reusing a link is allowed only when its indicator equals the display name of
                    // the requested action; gathering an object already gathered under another
                    // action fails, and the message names that object.
                    if (((StringValue)linkAttribute.Value).Value != gatheringDisplayName)
                    {
                        throw new InvalidOperationException(string.Format(Resources.FailedToGather, link.Object2.Name));
                    }

                    // When the request carries entries, the existing link is kept and receives
                    // this link's entries. Example: if links A and B both match existing links but
                    // only A has entries, A's link is reused and returned, while B's link is
                    // neither deleted nor returned.
                    if (entries != null && entries.Any())
                    {
                        var linkEntries = entries.Where(item => item.Link.Id == link.Id).ToList();

                        if (linkEntries.Any())
                        {
                            await BorrowEntries(linkEntries, link, objectLink, cancellationToken);

                            result.Add(objectLink);
                        }
                    }
                    else
                    {
                        // With no entries at all, the existing link is deleted and objectLink is
                        // cleared, so the block below creates a fresh link in its place.
                        await _Repository.ObjectsLinks.DeleteById(objectLink.Id, cancellationToken);

                        objectLink = null;
                    }
                }

                if (objectLink == null)
                {
                    ITechObjectsLink newLink = await obj.Links.Create(link.Object2, linkType, cancellationToken);

                    // Quantity is copied only for quantity-type links with a value; the same
                    // number is passed as both arguments of ChangeQuantity.
                    if (link.ObjectsTypesLink.IsQuantity)
                    {
                        var quantity = link.Quantity;

                        if (quantity != null)
                        {
                            await newLink.ChangeQuantity((int)quantity, (int)quantity, cancellationToken);
                        }
                    }

                    // проверяем есть ли такой атрибут у новой связи (он не обязательный).
                    var newLinkAttribute = await newLink.Attributes.GetByName(_COMMON_GATHERING_INDICATOR_LINK_ATTR, cancellationToken);

                    // если существует, устанавливаем значение.
                    if (newLinkAttribute != null)
                    {
                        var value = ComplexValueFactory.CreateByType(newLinkAttribute.ObjectsTypesLinkAttribute.AttributeType.ValueType);

                        ((StringValue)value).Value = gatheringDisplayName;

                        await newLinkAttribute.SetValue(value, cancellationToken);
                    }

                    if(entries != null && entries.Any())
                    {
                        // These are only the entries of the current source link, so each new link
                        // receives just the entries it owned.
                        var linkEntries = entries.Where(item => item.Link.Id == link.Id).ToList();

                        if(linkEntries.Any())
                        {
                            await BorrowEntries(linkEntries, link, newLink, cancellationToken);
                        }
                    }

                    // добавляем атрибуты если они пришли в запросе.
                    if (linkAttributes != null && linkAttributes.Count > 0)
                    {
                        await CopyLinkAttributes(linkAttributes, newLink, cancellationToken);
                    }

                    result.Add(newLink);
                }
            }

            return result;
        }

        /// <summary>
        /// Копирует атрибуты связи из одной связи в другую.
        /// </summary>
        private async Task CopyLinkAttributes(IReadOnlyList<ITechObjectsLinkAttribute> attributes, ITechObjectsLink targetLink, CancellationToken cancellationToken)
        {
            // Получаем все атрибуты на текущей связи.
            var linkAttributes = await targetLink.Attributes.GetAll(cancellationToken);

            var attributesValues = new List<(ITechObjectsLinkAttribute attribute, ComplexValue value)>();

            foreach (var attribute in attributes)
            {
                // Target attributes are matched by attribute type name, so a source value with no
                // same-named attribute on the new link is dropped.
                var newLinkAttribute = linkAttributes.FirstOrDefault(item => item.ObjectsTypesLinkAttribute.AttributeType.Name == attribute.ObjectsTypesLinkAttribute.AttributeType.Name);

                if (newLinkAttribute != null)
                {
                    attributesValues.Add((newLinkAttribute, attribute.Value));
                }
            }

            // All matched values are written in one batch call after the loop.
            await _Repository.BatchOperations.UpdateLinksAttributes(attributesValues, cancellationToken);
        }
    }
}
