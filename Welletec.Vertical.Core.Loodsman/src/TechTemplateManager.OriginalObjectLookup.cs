/*
 * Two private helpers for a tech template manager, both backed by the Loodsman client. One walks
 * the links between two objects and picks the first link whose prototype-original attribute equals
 * a given value. The other loads the full tree of the component behind a link, groups its entries
 * by parent element and passes that grouping with the variant ids to
 * AppendConnectorsIdsToTechObject.
 */
using Welletec.ComplexValues;
using Welletec.Vertical.Common;
using Welletec.Vertical.Common.RequestClient;
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.RequestModels;
using Microsoft.AspNetCore.Mvc;
using System.Web;

namespace Welletec.Vertical.Core.Loodsman
{
    internal partial class TechTemplateManager : ITechTemplateManager
    {


        /// <summary>
        /// Находит в продукте объект, являющийся оригинальным для входного объекта
        /// </summary>
        /// <param name="objectId1">Идентификатор входного объекта</param>
        /// <param name="objectId2">Идентификатор объекта в котором будет идти поиск</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <param name="originalLinkId">Типа связи</param>
        /// <returns>Идентификатор найденного объекта</returns>
        private async Task<int?> GetOriginalObjectAsync(int objectId1, int objectId2, CancellationToken cancellationToken, int originalLinkId)
        {
            // Attributes are fetched one link at a time, so each link costs one extra request and
            // the links are checked in the order returned.
            var links = await _Repository.LoodsmanClient.ObjectInfo.GetLinksAsync(objectId1, objectId2, cancellationToken);
            foreach (var link in links)
            {
                var linkAttributes = await _Repository.LoodsmanClient.ObjectInfo.GetLinkAttributes2Async(link.IdLink, 0, cancellationToken);
                // A null attribute list or a missing attribute falls back to "-1", which matches
                // only when originalLinkId is -1; non-numeric values fail TryParse and are
                // skipped.
                var linkValue = linkAttributes?.FirstOrDefault((item) => item.Name == _PROTOTYPE_ORIGINAL_LINK_ATTR)?.Value ?? "-1";
                if (int.TryParse(linkValue, out int linkIntValue) && linkIntValue == originalLinkId)
                {
                    // Returns the link's IdLink and stops; later links are not queried.
                    return link.IdLink;
                }
            }
            // Reached when no link matches, including when there are no links.
            return null;
        }




        /// <summary>
        /// Возвращает активные состояния ТО в вариантах
        /// </summary>
        /// <param name="link">Связь</param>
        /// <param name="variantsIds">Идентификаторы вариантов</param>
        /// <param name="cancellationToken">CancellationToken.</param>
        /// <returns>Состояния в вариантах</returns>
        private async Task<List<TechObjectStatesByVariantsDto>> GetStatesByVariantsAsync(ITechObjectsLink link, IReadOnlyList<int> variantsIds, CancellationToken cancellationToken)
        {
            ITechObject techObject = await GetProductStructureComponentAsync(link);
            ICollection<GetFullTreeOutputDto> getFullTreeResults = await _Repository.LoodsmanClient.ObjectInfo.GetFullTreeAsync(techObject.Id, cancellationToken);
            // Keeps the text after the first colon plus an underscore, e.g. "a:b:c" gives "b_"; a
            // value without a colon makes index 1 throw.
            string lsBoxLinkPrefix = _Link_ObjectTypeGuid_LSRackBox.Split(':')[1] + '_';
            Dictionary<int, List<GetFullTreeOutputDto>> idParentElementToCoonectors = [];
            foreach (var result in getFullTreeResults)
            {
                // Entries whose type name contains that prefix are left out of the grouping.
                if (result.ObjectTypeGuidFullName.Contains(lsBoxLinkPrefix))
                    continue;

                // Children keep the order in which the tree returned them under each parent id.
                if (idParentElementToCoonectors.TryGetValue(result.IdParentElement, out List<GetFullTreeOutputDto>? children))
                {
                    children.Add(result);
                }
                else
                {
                    idParentElementToCoonectors.Add(result.IdParentElement, [result]);
                }
            }
            return await AppendConnectorsIdsToTechObject(techObject, variantsIds, idParentElementToCoonectors);
        }
    }
}
