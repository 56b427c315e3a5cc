using System.Threading;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Менеджер по работе с объектами и связями объектов Loodsman, связанными с технологическими шаблонами
/// </summary>
internal partial class TechTemplateManager : ITechTemplateManager
{
    #region public methods

    /// <inheritdoc cref="ITechTemplateManager.CheckTechnologiesForLinks" />
    public async Task<List<TechTemplatedType>> GetTechnologiesTemplatedTypes(
        List<ITechObject> technologies,
        CancellationToken cancellationToken)
    {
        // Empty input returns an empty list before any repository or client call, so no remote
        // request is made for nothing.
        if (technologies.Count == 0)
        {
            return [];
        }

        var productLinkType = _Repository.Model.LinksTypes.FirstOrDefault(item =>
            item.Name == _COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE);
        var variativeLinkType =
            _Repository.Model.LinksTypes.FirstOrDefault(item => item.Name == _PROTOTYPE_VARIATIVE_LINK_TYPE);
        // When either link type is absent from the model no link can be checked, so every
        // technology is reported as Undefined and the result still has one entry per input.
        if (productLinkType is null || variativeLinkType is null)
        {
            return technologies.Select(item => TechTemplatedType.Undefined).ToList();
        }

        // конвертация в dto для запроса проверки уникальности имени продукта и типа объекта и версии
        var uniqueNames = await _Repository.LoodsmanClient.ObjectInfo.CheckUniqueNamesAsync(
            new CheckUniqueNamesInputDto
            {
                ObjectsData = technologies.Select(item => new ObjectData
                {
                    ProductName = item.Name,
                    TypeName = item.Type.Name
                }).ToList()
            }, cancellationToken);
        // все версиии из семейств объектов, имена продуктов которых совпали с именем технологии, на которую делают проверку.
        var techInFamilyIds = uniqueNames.SelectMany(item =>
            item.ObjectVersions.Select(objectVersion => ConvertDto(objectVersion, item.TypeName))).ToList();

        // прямые связи объектов шаблонизации, в которых техн. объект является объектом родителем схожесте с проверяемыми объектами.
        var staticLinks =
            await _Repository.ObjectsStaticLinks.Find(_COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE,
                TechObjectsTypesLinkDirection.FromObject1, technologies, cancellationToken);

        // обратные связи объектов шаблонизации, в которых техн. объект является объектом потомком в схожести с проверяемыми объектами.
        var staticReverseLinks = await _Repository.ObjectsStaticLinks.Find(_PROTOTYPE_VARIATIVE_LINK_TYPE,
            TechObjectsTypesLinkDirection.FromObject2, techInFamilyIds, cancellationToken);

        // Results are added in the order of the input list, one per technology, so callers can
        // match them by index.
        var result = new List<TechTemplatedType>();
        foreach (var technology in technologies)
        {
            // техн. объект не имеет прямых объектов шаблонизации
            if (staticLinks.All(item => item.Object1.Id != technology.Id))
            {
                result.Add(TechTemplatedType.RegularTech);
                continue;
            }

            // The family is matched on both product name and type name, the same pair sent to the
            // uniqueness check, so same-named objects of another type are not taken.
            var objectsInFamily =
                uniqueNames.FirstOrDefault(item => item.ProductName == technology.Name && item.TypeName == technology.Type.Name);

            // Null when no family came back for this technology, which leads to Template rather
            // than TemplatedObject.
            var objectsInFamilyIds = objectsInFamily?.ObjectVersions.Select(item => item.IdVersion).ToList();

            // если техн.объект был найден в объектах семейства, имена продуктов которых совпали с именем технологии, на которую делают проверку
            // и если обратные связи технологии имеют объекты, имена продуктов которых совпали с именем технологии, на которую делают проверку, то техн. объект является шаблоном. 
            if (objectsInFamilyIds is not null && staticReverseLinks.Any(item => objectsInFamilyIds.Contains(item.Object2.Id)))
            {
                result.Add(TechTemplatedType.TemplatedObject);
                continue;
            }

            // прочие случаи: техн. объект связан с изделиями, но не является вариантом, то есть это шаблон (прототип)
            result.Add(TechTemplatedType.Template);
        }

        return result;
    }

    /// <inheritdoc cref="ITechTemplateManager.GetRelinkVariativeData" />
    public async Task<Tuple<ITechObjectsLink, ITechObjectsLink?>> GetRelinkVariativeData(ITechObject variativeTechnology,
        ITechObjectsLink link, CancellationToken cancellationToken)
    {
        // Only a link whose state is New is rejected; a link with no state at all falls through,
        // and templatedState then keeps its default value.
        if ((await GetObjectsTemplatedStates(new List<ITechObjectsLink> { link }, cancellationToken)).TryGetValue(
                link.Id,
                out var templatedState) && templatedState == TechObjectTemplatedStates.New)
        {
            throw new InvalidOperationException(Resources.CannotRestoreObjectInStateNew);
        }

        var linkType = link.ObjectsTypesLink.LinkType;

        ITechObject? fromTechnology = null;
        ITechObject? toTechnology = null;

        // если объект в состоянии измененного, то ищем связь на уровне модели. Если не нашли связи, значит объект добавлен, 
        // если есть связь, значит объект извлечен из предыдущего витка
        if (templatedState == TechObjectTemplatedStates.Changed)
        {
            // The path is searched for the link's child object with the variant technology as
            // context, to tell whether the child lies in the model of this technology.
            var pathList = await _Repository.LoodsmanClient.ObjectInfo.FindPathAsync(new FindPathInputDto
            {
                IdVersion = link.Object2.Id,
                Context = variativeTechnology.Id.ToString()
            }, cancellationToken);

            // A path means the object came from an earlier version, so the link itself is returned
            // and there is no prototype link.
            if (pathList?.Count > 0)
            {
                return new Tuple<ITechObjectsLink, ITechObjectsLink?>(link, null);
            }

            // если измененный объект новый и добавлен в модель относительно текущего техн. объекта, то источник связи изменен и равен объекту-потомку
            fromTechnology = link.Object2;
        }

        // The prototype is fetched before the source is resolved, because it becomes the
        // destination when the link starts at the variant technology.
        var prototype = await GetPrototypeTechnology(variativeTechnology, cancellationToken);

        // в shablon-related связях источник связи не всегда относится к иерархии версий объекта и может указывать, например, на спецификацию
        // если поменять объект источник, то связь создастся со всеми версиями объекта, поэтому для корректного поиска связи
        // следует определить версию объекта источника, которая относится к одному семейству с объектом-потомком связи
        fromTechnology ??= await GetOriginalObject(link.Object2, cancellationToken);

        // определяем, версию техн. объекта, в иерархии, которого лежит объект-назначение связи
        if (link.Object1.Id == variativeTechnology.Id)
        {
            // если объект назначения связи - техн. объект, то в качестве объекта назначения берем прототип техн. объекта
            toTechnology = prototype;
        }
        else
        {
            // иначе делаем проверку на модификацию объекта назначения в версию техн. объекта
            toTechnology = await GetOriginalObject(link.Object1, cancellationToken) ?? link.Object1;
        }

        // Both ends must be resolved before the family ids below are read; otherwise the original
        // object cannot be found.
        if (fromTechnology is null || toTechnology is null)
        {
            throw new InvalidOperationException(Resources.NotFoundOriginalObjectForRestoreObject);
        }
        
        // если в модели нашлись объекты какие-либо объекты иерархии, то проверяем версионные изменения для источника и назначения 
        var variativeData = await GetObjectsVariativeData(new List<int>
        {
            fromTechnology.Id,
            toTechnology.Id
        }, cancellationToken);

        // Indexes 0 and 1 follow the order of the id list above, source first, then destination.
        var fromVariativeData = variativeData[0];
        var toVariativeData = variativeData[1];

        ITechObjectsLink? prototypeLink = null;

        int? fromFamilyId = fromVariativeData?.VariativeObjectsFamilies
            .FirstOrDefault(varObj => varObj.Key == variativeTechnology.Id)
            .Value;
        int? toFamilyId = toVariativeData?.VariativeObjectsFamilies
            .FirstOrDefault(varObj => varObj.Key == variativeTechnology.Id)
            .Value;

        // A link that starts at the variant technology uses that technology's own family,
        // overriding whatever was read from the variative data.
        if (link.Object1.Id == variativeTechnology.Id)
        {
            toFamilyId = variativeTechnology.FamilyId;
        }
        
        // сначала проверяем связь на уровне модели с объектом-источником в качестве техн. объекта
        if (fromFamilyId is not null && toFamilyId is not null)
        {
            prototypeLink = await GetActualLink(variativeTechnology.Id, fromFamilyId.Value, toFamilyId.Value,
                linkType.Name,
                cancellationToken);
        }

        if (prototypeLink is null)
        {
            // Older versions are walked from the last one back, skipping the current version,
            // until a prototype link is found; a null version list gives no iterations.
            foreach (var version in (await variativeTechnology.GetAllVersions(cancellationToken))?.ToList()
                     ?.Where(item => item.Id != variativeTechnology.Id).Reverse() ?? [])
            {
                var versionFromObjectFamilyId = fromVariativeData?.VariativeObjectsFamilies.FirstOrDefault(varObj => varObj.Key ==
                    version.Id)
                    .Value;
                // Versions with no family entry for the source object are skipped.
                if (versionFromObjectFamilyId is null)
                {
                    continue;
                }
                
                // если в модели нашлись объекты какие-либо объекты иерархии, то проверяем версионные изменения для источника и назначения 
                if (versionFromObjectFamilyId is not null && toFamilyId is not null)
                {
                    prototypeLink = await GetActualLink(version.Id, versionFromObjectFamilyId.Value,
                        toFamilyId.Value,
                        linkType.Name, cancellationToken);
                }

                if (prototypeLink is not null)
                {
                    break;
                }
            }
        }

        // With no prototype, id -1 is passed, so the lookup is made with no real technology as
        // context.
        var actualLink = await GetActualLink(prototype?.Id ?? -1, fromTechnology.FamilyId, toTechnology.FamilyId,
            linkType.Name, cancellationToken);

        return new Tuple<ITechObjectsLink, ITechObjectsLink?>(actualLink, prototypeLink);
    }

    #endregion
}
