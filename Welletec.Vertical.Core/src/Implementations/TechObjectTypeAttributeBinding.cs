/*
 * Holds the binding type of an object type attribute; it is copied from the record on
 * construction, the owner argument is not kept, and ToDto writes the current value back.
 */
using Welletec.Vertical.Api.DataModels;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations;

internal class TechObjectTypeAttributeBinding : ITechObjectTypeAttributeBinding
{
    public TechObjectTypeAttributeBinding(TechObjectTypeAttributeBindingDto data, ITechObjectTypeAttribute owner) => Type = data.Type;

    public TechAttributeTypeBindingType Type { get; set; }

    public TechObjectTypeAttributeBindingDto ToDto() => new TechObjectTypeAttributeBindingDto()
    {
        Type = Type
    };
}
