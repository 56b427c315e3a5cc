/*
 * Holds one attribute value of a link and writes changes back through the owning link's repository
 * client. The constructor resolves the attribute definition from the owner's type link by
 * attribute type Id and starts from an empty value of that type. SetValue turns the value into a
 * string and unit according to the declared value type, sends it, and for blob-like types also
 * sends a display value. ClearValue sends a delete request. ToDto copies the stored state, and
 * neither write method changes this instance's Value.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman
{
    internal class TechObjectsLinkAttribute : ITechObjectsLinkAttribute
	{
        public TechObjectsLinkAttribute(TechObjectsLinkAttributeDto data, TechObjectsLink owner) 
        {
            Id = data.Id;
            Link = owner;
            // First throws InvalidOperationException when the owner's type link has no attribute
            // with this type Id, so the DTO must match its link's definition.
            ObjectsTypesLinkAttribute = owner.ObjectsTypesLink.Attributes.First(item => item.AttributeType.Id == data.AttributeTypeId);
            // Если возвратить null, то вложенные свойства свойства в Value будут неактивны
            Value = ComplexValueFactory.CreateByType(ObjectsTypesLinkAttribute.AttributeType.ValueType);
            // A non-null DTO value replaces the default and must already be a ComplexValue, or the
            // cast throws.
            if (data.Value != null)
                Value = (ComplexValue)data.Value;
            DisplayValue = data.DisplayValue;
            ExternalId = data.ExternalId;
            IsReadOnly = data.IsReadOnly;
        }

        public TechObjectsLink Link { get; }
        public ITechObjectsTypesLinkAttribute ObjectsTypesLinkAttribute { get; }

        public int Id { get; }
        public ComplexValue Value { get; }
        public string DisplayValue { get; }
        public string ExternalId { get; }
        public bool IsReadOnly { get; }

        /// <summary>
        /// Serialises by the attribute's declared value type, not by the runtime type of value.
        /// Integers and doubles carry their unit id, and doubles use invariant culture, so 1.5 is
        /// sent as "1.5". Value types numbered 21 through 29 are sent as the Base64 form of their
        /// bytes.
        /// </summary>
        public async Task SetValue(ComplexValue value, CancellationToken cancellationToken)
        {
            string? attrValueString = null;
            string attrValueUnitId = string.Empty;
            bool isSetDisplayNameRequired = false;
            switch(ObjectsTypesLinkAttribute.AttributeType.ValueType)
            {
                case ComplexValueType.String:
                case ComplexValueType.Boolean:
                case ComplexValueType.MultilineString:
                    attrValueString = value.ToString();
                    break;
                case ComplexValueType.BlobString:
                    attrValueString = value.ToString();
                    isSetDisplayNameRequired = true;
                    break;
                case ComplexValueType.Integer:
                    IntegerValue integerValue = (IntegerValue)value;
                    attrValueString = integerValue.Value.ToString();
                    attrValueUnitId = integerValue.MeasurementUnitId;
                    break;
                case ComplexValueType.Double:
                    DoubleValue doubleValue = (DoubleValue)value;
                    attrValueString = doubleValue.Value.ToString(CultureInfo.InvariantCulture);
                    attrValueUnitId = doubleValue.MeasurementUnitId;
                    break;
                // Any other type leaves the string null, which becomes an empty value and a delete
                // request below.
                default:
                    var valueTypeNumber = (int)ObjectsTypesLinkAttribute.AttributeType.ValueType;
                    if (valueTypeNumber >= 21 && valueTypeNumber <= 29)
                    {
                        attrValueString = System.Convert.ToBase64String(value.ToByteArray());
                        isSetDisplayNameRequired = true;
                    }
                    break;
            }


            var inputData = new UpLinkAttrValueInputDto
            {
                AttrName = ObjectsTypesLinkAttribute.AttributeType.Name,
                AttrValue = attrValueString ?? string.Empty,
                UnitId = attrValueUnitId,
                LinkId = Link.Id,
                DeleteAttr = false
            };

            // An empty string deletes the attribute rather than storing an empty value, for
            // example a string-typed attribute whose text form is empty.
            if (string.IsNullOrEmpty(attrValueString))
                inputData.DeleteAttr = true;

            await Link.Repository.LoodsmanClient.EditObject.UpLinkAttrValueAsync(inputData, cancellationToken);

            // The display value is written only after the value call has completed. It is the "S"
            // format cut to its first 255 characters, so a 300-character text is sent as 255.
            if (isSetDisplayNameRequired)
            {
                var displayValue = value.ToString("S");
                var setDisplayValueInputData = new SetLinkBlobAttrDisplayValueInputDto
                {
                    LinkId = Link.Id,
                    AttrName = ObjectsTypesLinkAttribute.AttributeType.Name,
                    AttrDisplayName = displayValue.Length > 255 ? displayValue.Substring(0, 255) : displayValue ?? string.Empty
                };

                await Link.Repository.LoodsmanClient.EditObject.SetLinkBlobAttrDisplayValue(setDisplayValueInputData, cancellationToken);
            }
        }
        
        /// <summary>
        /// Sends the same delete request that SetValue issues for an empty string, but without
        /// setting UnitId.
        /// </summary>
        public async Task ClearValue(CancellationToken cancellationToken)
        {
            var inputData = new UpLinkAttrValueInputDto
            {
                AttrName = ObjectsTypesLinkAttribute.AttributeType.Name,
                AttrValue = string.Empty,
                LinkId = Link.Id,
                DeleteAttr = true
            };

            await Link.Repository.LoodsmanClient.EditObject.UpLinkAttrValueAsync(inputData, cancellationToken);
        }

        /// <summary>
        /// Value is converted only when non-null; the other fields are copied as they were loaded
        /// in the constructor.
        /// </summary>
        public TechObjectsLinkAttributeDto ToDto()
        {
            return new TechObjectsLinkAttributeDto
            {
                Id = Id,
                Name = ObjectsTypesLinkAttribute.AttributeType.Name,
                AttributeTypeId = ObjectsTypesLinkAttribute.AttributeType.Id,
                ValueType = ObjectsTypesLinkAttribute.AttributeType.ValueType,
                Value = Value != null ? ComplexValueConverter.ToDto(Value) : null,
                DisplayValue = DisplayValue,
                ExternalId = ExternalId,
                IsReadOnly = IsReadOnly
            };
        }

        int ITechObjectsLinkAttribute.Id => Id;

        ITechObjectsLink ITechObjectsLinkAttribute.Link => Link;
        ITechObjectsTypesLinkAttribute ITechObjectsLinkAttribute.ObjectsTypesLinkAttribute => ObjectsTypesLinkAttribute;
        ComplexValue ITechObjectsLinkAttribute.Value => Value;
        string ITechObjectsLinkAttribute.DisplayValue => DisplayValue;
        string ITechObjectsLinkAttribute.ExternalId => ExternalId;

        bool ITechObjectsLinkAttribute.IsReadOnly => IsReadOnly;
        async Task ITechObjectsLinkAttribute.SetValue(ComplexValue value, CancellationToken cancellationToken)
        {
            await SetValue(value, cancellationToken);
        }
        async Task ITechObjectsLinkAttribute.ClearValue(CancellationToken cancellationToken)
        {
            await ClearValue(cancellationToken);
        }
        TechObjectsLinkAttributeDto ITechObjectsLinkAttribute.ToDto()
        {
            return ToDto();
        }
    }
}
