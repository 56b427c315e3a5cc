/*
 * Wraps one attribute value of a link entry, tied to an attribute declared on the owning link's
 * type. Reads come from the DTO given to the constructor. SetValue turns a complex value into the
 * string and unit the client expects and sends an update, and ClearValue sends a delete. Neither
 * changes this object's Value or DisplayValue, so those keep the constructed state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.ComplexValues;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman
{
    internal class TechObjectsLinkEntryAttribute : ITechObjectsLinkEntryAttribute
    {
        public TechObjectsLinkEntryAttribute(TechObjectsLinkEntryAttributeDto data, TechObjectsLinkEntry owner)
        {
            Id = data.Id;
            LinkEntry = owner;
            // Throws InvalidOperationException when the link type declares no attribute with this
            // type id.
            ObjectsTypesLinkAttribute = owner.Link.ObjectsTypesLink.Attributes.First(item => item.AttributeType.Id == data.AttributeTypeId);
            Value = ComplexValueFactory.CreateByType(ObjectsTypesLinkAttribute.AttributeType.ValueType);
            if (data.Value != null)
            {
                // A non-null DTO value replaces the typed default; a value that is not a
                // ComplexValue throws InvalidCastException.
                Value = (ComplexValue)data.Value;
            }
            DisplayValue = data.DisplayValue;
            ExternalId = data.ExternalId;
        }

        #region ITechObjectsLinkEntryAttribute implementations

        public int Id { get; }

        public ITechObjectsLinkEntry LinkEntry { get; }

        public ITechObjectsTypesLinkAttribute ObjectsTypesLinkAttribute { get; }

        public ComplexValue Value { get; }

        public string DisplayValue { get; }

        public string ExternalId { get; }

        /// <summary>
        /// The cast to the concrete value class throws when the value does not match the declared
        /// value type. Only numeric types send a unit, other types send an empty unit, and types
        /// without a case send an empty string.
        /// </summary>
        public async Task SetValue(ComplexValue value, CancellationToken cancellationToken)
        {
            string? str = null;
            var unitGuid = string.Empty;

            switch (ObjectsTypesLinkAttribute.AttributeType.ValueType)
            {
                case ComplexValueType.Integer:
                    {
                        var val = (IntegerValue)value;
                        // Uses the current culture, unlike the Double branch below.
                        str = val.Value.ToString();
                        unitGuid = val.MeasurementUnitId;
                    }
                    break;

                case ComplexValueType.Double:
                    {
                        var val = (DoubleValue)value;
                        // Uses the invariant culture, so 2.5 is sent as "2.5".
                        str = val.Value.ToString(CultureInfo.InvariantCulture);
                        unitGuid = val.MeasurementUnitId;
                    }
                    break;

                case ComplexValueType.User:
                case ComplexValueType.Table:
                case ComplexValueType.Image:
                case ComplexValueType.Mesh:
                    // Sends the serialized bytes encoded once as Base64.
                    str = Convert.ToBase64String(value.ToByteArray());
                    break;

                case ComplexValueType.String:
                case ComplexValueType.DateTime:
                case ComplexValueType.Text:
                case ComplexValueType.Boolean:
                    str = value.ToString();
                    break;
            }

            var dto = new UpdateLinkEntriesAttrValuesInputDto { LinkEntryId = LinkEntry.Id, AttributeName = ObjectsTypesLinkAttribute.AttributeType.Name, AttributeValue = str ?? string.Empty, UnitGuid = unitGuid };
            // The cast to TechObjectsLink is needed to reach the repository and throws for any
            // other ITechObjectsLink implementation.
            await ((TechObjectsLink)LinkEntry.Link).Repository.LoodsmanClient.EditObject.UpdateLinkEntriesAttrValuesAsync(new List<UpdateLinkEntriesAttrValuesInputDto> { dto }, cancellationToken);
        }

        public async Task ClearValue(CancellationToken cancellationToken)
        {
            var dto = new DeleteLinkEntriesAttrValuesInputDto { AttributeName = ObjectsTypesLinkAttribute.AttributeType.Name, LinkEntryId = LinkEntry.Id };
            await ((TechObjectsLink)LinkEntry.Link).Repository.LoodsmanClient.EditObject.DeleteLinkEntriesAttrValuesAsync(new List<DeleteLinkEntriesAttrValuesInputDto> { dto }, cancellationToken);
        }

        public TechObjectsLinkEntryAttributeDto ToDto()
        {
            return new TechObjectsLinkEntryAttributeDto
            {
                Id = Id,
                LinkEntryId = LinkEntry.Id,
                LinkId = LinkEntry.Link.Id,
                Name = ObjectsTypesLinkAttribute.AttributeType.Name,
                AttributeTypeId = ObjectsTypesLinkAttribute.AttributeType.Id,
                ValueType = ObjectsTypesLinkAttribute.AttributeType.ValueType,
                Value = Value != null ? ComplexValueConverter.ToDto(Value) : null,
                DisplayValue = DisplayValue,
                ExternalId = ExternalId
            };
        }

        async Task ITechObjectsLinkEntryAttribute.SetValue(ComplexValue value, CancellationToken cancellationToken)
        {
            await SetValue(value, cancellationToken);
        }

        async Task ITechObjectsLinkEntryAttribute.ClearValue(CancellationToken cancellationToken)
        {
            await ClearValue(cancellationToken);
        }

        TechObjectsLinkEntryAttributeDto ITechObjectsLinkEntryAttribute.ToDto()
        {
            return ToDto();
        }
        #endregion ITechObjectsLinkEntryAttribute implementations
    }
}
