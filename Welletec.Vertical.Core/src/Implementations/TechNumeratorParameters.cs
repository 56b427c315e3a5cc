/*
 * Builds numerator parameters from a stored record by resolving its ids against the model, and
 * turns them back into ids through ToDto.
 */
using Welletec.Vertical.Api.DataModels;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Implementations;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations;

internal class TechNumeratorParameters : ITechNumeratorParameters
{
    public TechNumeratorParameters(TechNumeratorParametersDto data, ITechModel model)
    {
        // An unknown attribute id throws, but link type and child ids that match nothing in the
        // model are just left out, so ToDto can write back fewer ids than were read.
        Attribute = model.AttributesTypes.GetById(data.AttributeId) ?? throw new IntegrityCorruptedException();
        LinkTypes = new TechLinkTypeEnumeration(model.LinksTypes.Where(item => data.LinkTypesIds.Contains(item.Id)));
        Children = new TechObjectTypeEnumeration(model.ObjectsTypes.Where(item => data.ChildrenIds.Contains(item.Id)));
    }

    public ITechLinkTypeEnumeration LinkTypes { get; }

    public ITechObjectTypeEnumeration Children { get; }

    public ITechAttributeType Attribute { get; }

    public TechNumeratorParametersDto ToDto() => new TechNumeratorParametersDto
    {
        LinkTypesIds = LinkTypes.Select(item => item.Id).ToList(),
        ChildrenIds = Children.Select(item => item.Id).ToList(),
        AttributeId = Attribute.Id
    };
}
