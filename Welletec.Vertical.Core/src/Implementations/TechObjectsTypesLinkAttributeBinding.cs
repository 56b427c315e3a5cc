/*
 * Holds the binding type of a link attribute; it is copied from the record on construction, the
 * owner argument is ignored, Type can be reassigned, and ToDto writes its current value.
 */
using Welletec.Vertical.Api.DataModels;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations;

internal class TechObjectsTypesLinkAttributeBinding : ITechObjectsTypesLinkAttributeBinding
{
    public TechObjectsTypesLinkAttributeBinding(TechObjectsTypesLinkAttributeBindingDto data, ITechObjectsTypesLinkAttribute owner) => Type = data.Type;

    public TechAttributeTypeBindingType Type { get; set; }

    public TechObjectsTypesLinkAttributeBindingDto ToDto() => new TechObjectsTypesLinkAttributeBindingDto()
    {
        Type = Type
    };
}
