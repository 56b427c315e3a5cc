/*
 * Wraps one attribute of a tech object as a read-only snapshot built from a transfer DTO, and
 * sends value changes back through the owner's repository client. The constructor looks up the
 * attribute's type entry on the owner's type, so the DTO's AttributeTypeId must match one of that
 * type's attributes. SetValue turns the new value into the string form chosen by the attribute's
 * value type and sends one update request. For text and the byte-encoded types it then sends a
 * second request that stores the display string. ClearValue sends a delete request instead.
 * Neither call changes the properties of this snapshot, so callers must reload through the
 * attributes source to see the stored result.
 */
using Welletec.ComplexValues;
using Welletec.Vertical.Core.Loodsman.Internals;
using Welletec.Vertical.Loodsman;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman
{
    /// <summary>
    /// The public members are typed to the concrete TechObject, and the explicit interface members
    /// forward to them. Code that holds this class can therefore reach the owner's Repository and
    /// Type without casting.
    /// </summary>
    internal class TechObjectAttribute : ITechObjectAttribute
    {
        public TechObjectAttribute(TechObjectAttributeDto data, TechObject owner)
        {
            Object = owner;
            // First throws InvalidOperationException when the owner's type has no attribute with
            // this type id. A DTO that belongs to another type therefore cannot be wrapped.
            ObjectTypeAttribute = owner.Type.Attributes.First(item => item.AttributeType.Id == data.AttributeTypeId);

            Id = data.Id;

            // A null DTO value leaves Value null. Otherwise the value is cast to ComplexValue and
            // kept for ToDto.
            if (data.Value != null)
            {
                Value = (ComplexValue)data.Value;
            }

            DisplayValue = data.DisplayValue;
            ExternalId = data.ExternalId;
            IsReadOnly = data.IsReadOnly;
        }

        /// <inheritdoc cref="ITechObjectAttribute.Object"/>
        public TechObject Object { get; }

        /// <inheritdoc cref="ITechObjectAttribute.ObjectTypeAttribute"/>
        public ITechObjectTypeAttribute ObjectTypeAttribute { get; }

        /// <inheritdoc cref="ITechObjectAttribute.Id"/>
        public int Id { get; }

        /// <inheritdoc cref="ITechObjectAttribute.Value"/>
        public ComplexValue? Value { get; }

        /// <inheritdoc cref="ITechObjectAttribute.DisplayValue"/>
        public string DisplayValue { get; }

        /// <inheritdoc cref="ITechObjectAttribute.ExternalId"/>
        public string? ExternalId { get; }

        /// <inheritdoc cref="ITechObjectAttribute.IsReadOnly"/>
        public bool IsReadOnly { get; }

        /// <summary>
        /// The Int and Double branches cast the argument to IntegerValue or DoubleValue, so a value
        /// of another runtime class throws InvalidCastException before any request is sent.
        /// Example: a DoubleValue of 2.5 with unit id U is sent as AttrValue "2.5" and IdUnit U on
        /// the owner's version id.
        /// </summary>
        public async Task SetValue(ComplexValue value, CancellationToken cancellationToken)
        {
            // attrValue stays null and idUnit stays empty for value types the switch does not
            // list. Only the Int and Double branches set a unit.
            string? attrValue = null;
            string idUnit = string.Empty;
            var isSetDisplayNameRequired = false;

            switch (ObjectTypeAttribute.AttributeType.ValueType)
            {
                case ComplexValueType.String:
                case ComplexValueType.Checkbox:
                case ComplexValueType.Calculated:
                case ComplexValueType.SystemBoolean:
                    attrValue = value.ToString();
                    break;

                case ComplexValueType.Text:
                    attrValue = value.ToString();
                    isSetDisplayNameRequired = true;
                    break;

                case ComplexValueType.Int:
                    var intValue = (IntegerValue)value;
                    attrValue = intValue.Value.ToString();
                    idUnit = intValue.MeasurementUnitId;
                    break;

                case ComplexValueType.Double:
                    var doubleValue = (DoubleValue)value;
                    // Invariant culture makes the decimal separator a dot whatever the process
                    // culture is. ParseAttributeValue reads the value back with the same culture.
                    attrValue = doubleValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    idUnit = doubleValue.MeasurementUnitId;
                    break;

                case ComplexValueType.List:
                case ComplexValueType.Link:
                case ComplexValueType.Group:
                case ComplexValueType.User:
                case ComplexValueType.Role:
                case ComplexValueType.Equipment:
                case ComplexValueType.Status:
                case ComplexValueType.Document:
                case ComplexValueType.Person:
                case ComplexValueType.Organization:
                    // The value is serialized to bytes and Base64 encoded. For every type here
                    // except List, ParseAttributeValue rebuilds the value from a blob using the
                    // same byte form.
                    attrValue = Convert.ToBase64String(value.ToByteArray());
                    isSetDisplayNameRequired = true;
                    break;

                // Date and time types are sent as their plain string form with no unit.
                case ComplexValueType.Date:
                case ComplexValueType.Time:
                case ComplexValueType.DateTime:
                case ComplexValueType.TimeZone:
                    attrValue = value.ToString();
                    break;
            }

            var input = new UpAttrValueByIdInputDto
            {
                AttrName = ObjectTypeAttribute.AttributeType.Name,
                AttrValue = attrValue ?? string.Empty,
                IdUnit = idUnit,
                IdVersion = Object.Id,
                Delete = false
            };
            // Delete = false with an empty AttrValue is sent only for value types not handled above.
            await Object.Repository.LoodsmanClient.EditObject.UpAttrValueByIdAsync(input, cancellationToken);

            // This second call runs only after the value update has completed. It stores the
            // display string that these types need in addition to the value.
            if (isSetDisplayNameRequired == true)
            {
                var str = value.ToString("S");
                // The "S" format gives the display form, which is cut to its first 255 characters.
                // For example, a 300-character string keeps characters 0 through 254.
                var input1 = new SetBlobAttrDisplayValueInputDto
                {
                    ObjectId = Object.Id,
                    AttrName = ObjectTypeAttribute.AttributeType.Name,
                    AttrDisplayName = str.Length <= 255 ? str ?? string.Empty : str[0..255]
                };
                await Object.Repository.LoodsmanClient.EditObject.SetBlobAttrDisplayValue(input1, cancellationToken);
            }
        }

        /// <summary>
        /// Delete = true marks the request as a removal, so the value and the unit are sent empty.
        /// Like SetValue, it leaves this snapshot's Value unchanged.
        /// </summary>
        public async Task ClearValue(CancellationToken cancellationToken)
        {
            var input = new UpAttrValueByIdInputDto
            {
                AttrName = ObjectTypeAttribute.AttributeType.Name,
                AttrValue = string.Empty,
                IdUnit = string.Empty,
                IdVersion = Object.Id,
                Delete = true
            };
            await Object.Repository.LoodsmanClient.EditObject.UpAttrValueByIdAsync(input, cancellationToken);
        }

        /// <summary>
        /// Name, AttributeTypeId and ValueType are taken from the resolved type entry, not from
        /// stored fields. Value is converted only when it is present, so an absent value becomes a
        /// null DTO value.
        /// </summary>
        public TechObjectAttributeDto ToDto()
        {
            return new TechObjectAttributeDto
            {
                Id = Id,
                Name = ObjectTypeAttribute.AttributeType.Name,
                AttributeTypeId = ObjectTypeAttribute.AttributeType.Id,
                ValueType = ObjectTypeAttribute.AttributeType.ValueType,
                Value = Value is not null ? ComplexValueConverter.ToDto(Value) : null,
                DisplayValue = DisplayValue,
                ExternalId = ExternalId,
                IsReadOnly = IsReadOnly
            };
        }

        #region Explicit Interface Implementation

        /// <inheritdoc/>
        int ITechObjectAttribute.Id => Id;

        /// <inheritdoc/>
        ITechObject ITechObjectAttribute.Object => Object;

        /// <inheritdoc/>
        ITechObjectTypeAttribute ITechObjectAttribute.ObjectTypeAttribute => ObjectTypeAttribute;

        /// <inheritdoc/>
        ComplexValue? ITechObjectAttribute.Value => Value;

        /// <inheritdoc/>
        string ITechObjectAttribute.DisplayValue => DisplayValue;

        /// <inheritdoc/>
        string? ITechObjectAttribute.ExternalId => ExternalId;

        /// <inheritdoc/>
        bool ITechObjectAttribute.IsReadOnly => IsReadOnly;

        /// <inheritdoc/>
        async Task ITechObjectAttribute.SetValue(ComplexValue value, CancellationToken cancellationToken) =>
            await SetValue(value, cancellationToken);

        /// <inheritdoc/>
        async Task ITechObjectAttribute.ClearValue(CancellationToken cancellationToken) =>
            await ClearValue(cancellationToken);

        /// <inheritdoc/>
        TechObjectAttributeDto ITechObjectAttribute.ToDto() =>
            ToDto();

        #endregion
    }
}
