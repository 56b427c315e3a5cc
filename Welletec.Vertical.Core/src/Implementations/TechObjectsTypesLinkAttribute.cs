/*
 * Represents one attribute on an object-types link. It pairs an attribute type from the model with
 * the link's settings for it: required flag, binding, restrictions, markers, variative options and
 * permissions. It resolves everything through the owning link's Model, so that Model must be set
 * before the attribute is created. Unknown attribute or marker type ids throw
 * IntegrityCorruptedException. Its variative options reuse the class used for object-type
 * attributes.
 */
using Welletec.Vertical.Api.DataModels;
using Welletec.Vertical.Core.DataModels;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations;

internal class TechObjectsTypesLinkAttribute : ITechObjectsTypesLinkAttribute, ITechMarkerOwner
{
    public TechObjectsTypesLinkAttribute(TechObjectsTypesLinkAttributeDto data, ITechObjectsTypesLink owner)
    {
        ObjectsTypesLink = owner;
        AttributeType = owner.Model.AttributesTypes.GetById(data.AttributeTypeId) ?? throw new IntegrityCorruptedException();
        IsValueRequired = data.IsValueRequired;
        IsSystem = data.IsSystem;
        Binding = new TechObjectsTypesLinkAttributeBinding(data.Binding, this);
        Restrictions = new TechAttributeRestrictions(data.Restrictions);
        Markers = new TechMarkerEnumeration(data.Markers
            .Select(markerData => new TechMarker(markerData, this, owner.Model.MarkersTypes.GetById(markerData.MarkerTypeId) ?? throw new IntegrityCorruptedException())));
        VariativeTechnologyOptions = new TechObjectTypeAttributeVariativeTechnologyOptions(data.VariativeTechnologyOptions);
        // Permissions are built against the owning link rather than this attribute.
        Permissions = new TechPermissionsSet(data.Permissions, owner);
    }

    public ITechObjectsTypesLink ObjectsTypesLink { get; }

    public ITechAttributeType AttributeType { get; }

    public bool IsValueRequired { get; }

    public bool IsSystem { get; }

    public ITechObjectsTypesLinkAttributeBinding Binding { get; }

    public ITechAttributeRestrictions Restrictions { get; }

    public ITechMarkerEnumeration Markers { get; }

    public ITechObjectTypeAttributeVariativeTechnologyOptions VariativeTechnologyOptions { get; }

    public ITechPermissionsSet Permissions { get; }

    /// <summary>
    /// Only the attribute type's id is written; the owning link is not part of the record and comes
    /// back through the constructor's owner argument.
    /// </summary>
    public TechObjectsTypesLinkAttributeDto ToDto() => new TechObjectsTypesLinkAttributeDto
    {
        AttributeTypeId = AttributeType.Id,
        IsValueRequired = IsValueRequired,
        IsSystem = IsSystem,
        Binding = Binding.ToDto(),
        Restrictions = Restrictions.ToDto(),
        Markers = Markers.Select(item => item.ToDto()).ToList(),
        VariativeTechnologyOptions = VariativeTechnologyOptions.ToDto(),
        Permissions = Permissions.ToDto()
    };
}
