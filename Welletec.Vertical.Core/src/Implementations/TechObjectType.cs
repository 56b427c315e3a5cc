/*
 * Represents an object type of the model, built from its stored record and the owning model and
 * turned back into a record by ToDto. The constructor first copies the scalar fields and Model,
 * then creates the child parts (binding, attributes, markers, decoration, script functions) with
 * this instance as their owner. Those parts can read Model and Id from it while the constructor is
 * still running. IsDerivedFrom and IsBaseFor walk the inheritance chain by looking up BaseId among
 * the model's object types.
 */
using Welletec.Vertical.Api.DataModels;
using Welletec.Vertical.Core.DataModels;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations;

internal class TechObjectType : ITechObjectType, ITechMarkerOwner
{
    public TechObjectType(TechObjectTypeDto data, ITechModel model)
    {
        // Model is set first because the attributes built below resolve their attribute and marker
        // types through owner.Model.
        Model = model;

        Id = data.Id;
        ExternalId = data.ExternalId;
        Name = data.Name;
        DisplayName = data.DisplayName;
        Description = data.Description;
        IsSystem = data.IsSystem;
        IsAbstract = data.IsAbstract;
        IsVersioned = data.IsVersioned;
        BaseId = data.BaseId;
        KeyAttributeName = data.KeyAttributeName;
        Binding = new TechObjectTypeBinding(data.Binding, this);
        IsDocument = data.IsDocument;
        Attributes = new TechObjectTypeAttributeEnumeration(data.Attributes
            .Select(item => new TechObjectTypeAttribute(item, this)));
        // Each marker's type must already exist in the model's marker types, or construction stops
        // with IntegrityCorruptedException.
        Markers = new TechMarkerEnumeration(data.Markers
            .Select(markerData => new TechMarker(markerData, this, model.MarkersTypes.GetById(markerData.MarkerTypeId) ?? throw new IntegrityCorruptedException())));
        Decoration = new TechObjectTypeDecoration(data.Decoration, this);
        // The ToString and Verify functions get fixed ids 0 and 1, fixed names, return types and
        // arguments. Only the body comes from the record, so no other stored field of these two
        // functions is read.
        ToStringFunction = new TechScriptFunction(new TechScriptFunctionDto
        {
            Id = 0,
            Name = "ToString",
            ReturnType = "String",
            Body = data.ToStringFunction.Body,

            Arguments =
            {
                new(){ TypeName = "ITechObject", Name = "obj"},
                new(){ TypeName = "String", Name = "format"}
            }
        }, this);

        VerifyFunction = new TechScriptFunction(new TechScriptFunctionDto
        {
            Id = 1,
            Name = "Verify",
            ReturnType = "List<TechVerificationMessage>",
            Body = data.VerifyFunction.Body,

            Arguments =
            {
                new(){ TypeName = "ITechObject", Name = "obj"}
            }
        }, this);
        Functions = new TechScriptFunctionEnumeration(data.Functions.Select(item => new TechScriptFunction(item, this)));
        VariativeTechnologyOptions = new TechObjectTypeVariativeTechnologyOptions(data.VariativeTechnologyOptions);
    }

    public ITechModel Model { get; }

    public int Id { get; }

    public int ExternalId { get; }

    public string Name { get; }

    public string DisplayName { get; }

    public string Description { get; }

    public bool IsSystem { get; }

    public bool IsAbstract { get; }

    public bool IsVersioned { get; }

    public int BaseId { get; }

    public string KeyAttributeName { get; }

    public ITechObjectTypeBinding Binding { get; }

    public bool IsDocument { get; }

    public ITechObjectTypeAttributeEnumeration Attributes { get; }

    public ITechMarkerEnumeration Markers { get; }

    public ITechObjectTypeDecoration Decoration { get; }

    public ITechScriptFunction ToStringFunction { get; }

    public ITechScriptFunction VerifyFunction { get; }

    public ITechScriptFunctionEnumeration Functions { get; }

    public ITechObjectTypeVariativeTechnologyOptions VariativeTechnologyOptions { get; }

    public TechObjectTypeDto ToDto() => new TechObjectTypeDto
    {
        Id = Id,
        ExternalId = ExternalId,
        Name = Name,
        DisplayName = DisplayName,
        Description = Description,
        IsSystem = IsSystem,
        IsAbstract = IsAbstract,
        IsVersioned = IsVersioned,
        BaseId = BaseId,
        KeyAttributeName = KeyAttributeName,
        Binding = Binding.ToDto(),
        IsDocument = IsDocument,
        Attributes = Attributes.Select(item => item.ToDto()).ToList(),
        Markers = Markers.Select(item => item.ToDto()).ToList(),
        Decoration = Decoration.ToDto(),
        ToStringFunction = ToStringFunction.ToDto(),
        VerifyFunction = VerifyFunction.ToDto(),
        Functions = Functions.Select(item => item.ToDto()).ToList(),
        VariativeTechnologyOptions = VariativeTechnologyOptions.ToDto(),
    };

    /// <summary>
    /// Follows BaseId links upward one step per call, comparing by reference. It returns false for
    /// null, for the type itself, and when a BaseId is not found among the model's types or
    /// ObjectsTypes is null. For example, with C based on B and B based on A, C.IsDerivedFrom(A)
    /// finds B, sees that B is not A, and calls B.IsDerivedFrom(A), which finds A and returns true.
    /// </summary>
    public bool IsDerivedFrom(ITechObjectType type)
    {
        if (type == null || type == this)
        {
            return false;
        }

        var _base = Model.ObjectsTypes?.GetById(this.BaseId);
        if(_base == null)
        {
            return false;
        }
        if(_base == type)
        {
            return true;
        }

        return _base.IsDerivedFrom(type);
    }

    /// <summary>
    /// Delegates to type.IsDerivedFrom(this), so a type is never a base for itself and null gives
    /// false.
    /// </summary>
    public bool IsBaseFor(ITechObjectType type)
    {
        if(type == null)
        {
            return false;
        }
        return type.IsDerivedFrom(this);
    }
}
