/*
 * Represents an allowed link between two object types through a link type, in a given direction,
 * built from a stored record against the model. Both object types and the link type are resolved
 * by id and must already be in the model, otherwise construction throws
 * IntegrityCorruptedException, so object types and link types have to be loaded before links.
 * Attributes and markers get this link as their owner and resolve their own types through its
 * Model. ToDto turns the resolved references back into ids.
 */
using Welletec.Vertical.Api.DataModels;
using Welletec.Vertical.Core.DataModels;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations;

internal class TechObjectsTypesLink : ITechObjectsTypesLink, ITechMarkerOwner
{
    public TechObjectsTypesLink(TechObjectsTypesLinkDto data, ITechModel model)
    {
        // Model is assigned before the attributes are built, because each link attribute resolves
        // its types through owner.Model.
        Model = model;

        Id = data.Id;
        ObjectType1 = model.ObjectsTypes.GetById(data.ObjectTypeId1) ?? throw new IntegrityCorruptedException();
        ObjectType2 = model.ObjectsTypes.GetById(data.ObjectTypeId2) ?? throw new IntegrityCorruptedException();
        LinkType = model.LinksTypes.GetById(data.LinkTypeId) ?? throw new IntegrityCorruptedException();
        Direction = data.Direction;
        IsQuantity = data.IsQuantity;
        IsStructural = data.IsStructural;
        Attributes = new TechObjectsTypesLinkAttributeEnumeration(data.Attributes
            .Select(item => new TechObjectsTypesLinkAttribute(item, this)));
        // A record with no decoration still gets a decoration, built from an empty object-type
        // decoration record, so Decoration is never null.
        if (data.Decoration != null)
        {
            Decoration = new TechModelElementDecoration(data.Decoration, this);
        }
        else
        {
            Decoration = new TechModelElementDecoration(new TechObjectTypeDecorationDto(), this);
        }
        Markers = new TechMarkerEnumeration(data.Markers
            .Select(markerData => new TechMarker(markerData, this, model.MarkersTypes.GetById(markerData.MarkerTypeId) ?? throw new IntegrityCorruptedException())));
    }

    public ITechModel Model { get; }

    public int Id { get; }

    public ITechObjectType ObjectType1 { get; }

    public ITechObjectType ObjectType2 { get; }

    public ITechLinkType LinkType { get; }

    public TechObjectsTypesLinkDirection Direction { get; }

    /// <summary>
    /// Unlike the endpoints, link type and direction, these two flags can be changed after
    /// construction, and ToDto writes their current values.
    /// </summary>
    public bool IsQuantity { get; set; }

    public bool IsStructural { get; set; }

    public ITechObjectsTypesLinkAttributeEnumeration Attributes { get; }

    public ITechModelElementDecoration Decoration { get; }

    public ITechMarkerEnumeration Markers { get; }

    public TechObjectsTypesLinkDto ToDto() => new TechObjectsTypesLinkDto
    {
        Id = Id,
        ObjectTypeId1 = ObjectType1.Id,
        ObjectTypeId2 = ObjectType2.Id,
        LinkTypeId = LinkType.Id,
        Direction = Direction,
        IsQuantity = IsQuantity,
        IsStructural = IsStructural,
        Attributes = Attributes.Select(item => item.ToDto()).ToList(),
        Decoration = Decoration.ToDto(),
        Markers = Markers.Select(item => item.ToDto()).ToList(),
    };
}
