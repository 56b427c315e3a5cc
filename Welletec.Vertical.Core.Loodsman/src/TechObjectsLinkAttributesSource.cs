/*
 * Reads the attributes of one link between two objects from the Loodsman client and decides which
 * of them can be edited. GetAll starts with one default-valued entry per attribute declared on the
 * link's type. It then overlays the values the server holds for the link, sets read-only state
 * from role data, and wraps each entry with the owning link. GetByName and GetByType filter a
 * fresh GetAll, while GetByNames goes through the repository's batch operations instead.
 * FillExternalData asks the server to fill attributes from a location and then rereads them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welletec.ComplexValues;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman
{
    /// <summary>
    /// Nothing is cached, so every lookup goes back to the server and sees the link's current
    /// values.
    /// </summary>
    internal class TechObjectsLinkAttributesSource : ITechObjectsLinkAttributesSource
    {
        #region Fields

        /// <summary>
        /// The link whose attributes are read; it supplies the link id, the type description, the
        /// first object's state and checkout, and the repository with its client and context.
        /// </summary>
        private readonly TechObjectsLink _Owner;

        #endregion Fields

        public TechObjectsLinkAttributesSource(TechObjectsLink owner)
        {
            _Owner = owner;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive name comparison and returns null when no declared attribute
        /// has that name; it loads everything through GetAll first.
        /// </summary>
        public async Task<ITechObjectsLinkAttribute> GetByName(string name, CancellationToken cancellationToken)
        {
            return (await GetAll(cancellationToken)).FirstOrDefault(item => item.ObjectsTypesLinkAttribute.AttributeType.Name == name);
        }

        /// <summary>
        /// == on interface-typed operands is reference equality, so only the instance held in the
        /// link type's attribute list matches; otherwise the result is null.
        /// </summary>
        public async Task<ITechObjectsLinkAttribute> GetByType(ITechAttributeType type, CancellationToken cancellationToken)
        {
            return (await GetAll(cancellationToken)).FirstOrDefault(item => item.ObjectsTypesLinkAttribute.AttributeType == type);
        }

        public async Task<IReadOnlyList<ITechObjectsLinkAttribute>> GetAll(CancellationToken cancellationToken)
        {
            // Id -1 marks an attribute with no stored value, so every declared attribute appears
            // in the result, in declared order, with a default value.
            var result = _Owner.ObjectsTypesLink.Attributes.Select(item =>
            {
                var value = Internals.ComplexValueFactory.Create(item.AttributeType);
                return new TechObjectsLinkAttributeDto { Id = -1, AttributeTypeId = item.AttributeType.Id, ValueType = item.AttributeType.ValueType, Value = value, DisplayValue = value.ToString() ?? string.Empty };
            }).ToList();

            // The server returns only attributes set on this link. Each is matched to a declared
            // attribute by name and then to its entry by type id, and undeclared names are
            // skipped.
            foreach (var attrSource in await _Owner.Repository.LoodsmanClient.ObjectInfo.GetLinkAttributes2Async(_Owner.Id, 0, cancellationToken))
            {
                var attrType = _Owner.ObjectsTypesLink.Attributes.FirstOrDefault(item => item.AttributeType.Name == attrSource.Name);
                if (attrType != null)
                {
                    var attribute = result.Find(item => item.AttributeTypeId == attrType.AttributeType.Id);
                    if (attribute != null)
                    {
                        attribute.Id = attrSource.Id;
                        attribute.ExternalId = attrSource.Location;
                        await ParseAttributeValue(attribute, attrSource.Value, attrSource.UnitGuid, cancellationToken);
                    }
                }
            }

            // Runs before wrapping so the DTOs already carry IsReadOnly when each
            // TechObjectsLinkAttribute is built from them.
            await FillIsReadOnly(result, cancellationToken);
            return result.Select(item => new TechObjectsLinkAttribute(item, _Owner)).ToList();
        }

        /// <summary>
        /// Roles are fetched by the two object type names and the link type name, and a role
        /// applies only when it names the attribute and the first object's current state. Example:
        /// access level 2, context checkout 5, object checkout 0 or 5 gives editable; object
        /// checkout 7 or context checkout 0 gives read-only. Entries whose type id is not declared
        /// keep their IsReadOnly.
        /// </summary>
        private async Task FillIsReadOnly(List<TechObjectsLinkAttributeDto> attributes, CancellationToken cancellationToken)
        {
            var roles = await _Owner.Repository.LoodsmanClient.Metadata.GetLinkAttrFor2Mode3OutputAsync(_Owner.ObjectsTypesLink.ObjectType1.Name, _Owner.ObjectsTypesLink.ObjectType2.Name, _Owner.ObjectsTypesLink.LinkType.Name, cancellationToken);
            foreach (var attribute in attributes)
            {
                var attrType = _Owner.ObjectsTypesLink.Attributes.FirstOrDefault(item => item.AttributeType.Id == attribute.AttributeTypeId);

                if (attrType != null)
                {
                    var role = roles.FirstOrDefault(item => item.AttributeName == attrType.AttributeType.Name && item.StateId == _Owner.Object1.State.ExternalId);

                    if (role == null)
                    {
                        // With no role, editability follows the first object's read-only flag, and
                        // an attribute bound to metadata permissions is never read-only (as for object attributes).
                        attribute.IsReadOnly = _Owner.Object1.IsReadOnly && attrType.Binding.Type != TechAttributeTypeBindingType.MetadataPermissions;
                    }
                    else
                    {
                        // With a role, editing needs a binding other than metadata permissions, an access level
                        // above 1, an active checkout in the context, and the first object being
                        // either not checked out or checked out in that same checkout.
                        var isAllowed = attrType.Binding.Type != TechAttributeTypeBindingType.MetadataPermissions && role.AccessLevelByRole > 1 && _Owner.Repository.Context.CheckoutId != 0 &&
                                        (_Owner.Object1.CheckoutId == 0 || _Owner.Object1.CheckoutId == _Owner.Repository.Context.CheckoutId);
                        attribute.IsReadOnly = !isAllowed;
                    }
                }
            }
        }

        /// <summary>
        /// Does not use GetAll, because types are taken from the whole model by name and unknown
        /// names drop out silently. An empty collection returns an empty list with no server call.
        /// </summary>
        public async Task<IReadOnlyList<ITechObjectsLinkAttribute>> GetByNames(ICollection<string> attributesNames, CancellationToken cancellationToken)
        {
            if (!attributesNames.Any())
            {
                return new List<ITechObjectsLinkAttribute>();
            }

            var types = _Owner.Repository.Model.AttributesTypes.Where(item => attributesNames.Contains(item.Name)).ToList();
            return await _Owner.Repository.BatchOperations.GetLinksAttributesValues([_Owner], types, cancellationToken);
        }

        /// <summary>
        /// Sets Value and DisplayValue from the server's raw string according to the value type;
        /// types without a case keep the defaults from GetAll.
        /// </summary>
        private async Task ParseAttributeValue(TechObjectsLinkAttributeDto attribute, string? value, string? unitGuid, CancellationToken cancellationToken)
        {
            switch (attribute.ValueType)
            {
                case ComplexValueType.String:
                case ComplexValueType.DateTime:
                case ComplexValueType.Boolean:
                    attribute.DisplayValue = value ?? string.Empty;
                    attribute.Value = Internals.ComplexValueFactory.Create(attribute.ValueType, attribute.DisplayValue);
                    break;

                case ComplexValueType.Integer:
                    {
                        var val = new IntegerValue();
                        if (!string.IsNullOrEmpty(value))
                        {
                            // Parses with the current culture and throws FormatException on
                            // non-integer text. A null or empty string leaves a default
                            // IntegerValue, and a unit is stored only alongside a number.
                            val.Value = int.Parse(value);
                            if (!string.IsNullOrEmpty(unitGuid))
                            {
                                val.MeasurementUnitId = unitGuid;
                            }
                        }

                        attribute.Value = val;
                        attribute.DisplayValue = val.ToString();
                    }
                    break;

                case ComplexValueType.Double:
                    {
                        var val = new DoubleValue();

                        if (!string.IsNullOrEmpty(value))
                        {
                            // Because of the invariant culture with NumberStyles.Any, "1.5" gives
                            // 1.5 regardless of thread culture. A comma is read as a group
                            // separator, so "1,5" gives 15.
                            val.Value = double.Parse(value, NumberStyles.Any, CultureInfo.InvariantCulture);
                            if (!string.IsNullOrEmpty(unitGuid))
                            {
                                val.MeasurementUnitId = unitGuid;
                            }
                        }

                        attribute.Value = val;
                        attribute.DisplayValue = val.ToString();
                    }
                    break;

                case ComplexValueType.Text:
                    {
                        // The plain text is fetched by attribute name in a separate call rather
                        // than taken from the raw string; an id missing from the model yields an
                        // empty name.
                        var attrName = _Owner.Repository.Model.AttributesTypes.GetById(attribute.AttributeTypeId)?.Name ?? string.Empty;
                        var val = await _Owner.Repository.LoodsmanClient.ObjectInfo.TextPlainValue2Async(_Owner.Id, attrName, cancellationToken);

                        if (val == null)
                        {
                            attribute.Value = null;
                        }
                        else
                        {
                            attribute.DisplayValue = value ?? string.Empty;
                            attribute.Value = new TextValue { Value = val.TextPlainValue };
                            attribute.DisplayValue = attribute.Value?.ToString() ?? string.Empty;
                        }
                    }
                    break;

                case ComplexValueType.User:
                case ComplexValueType.Table:
                case ComplexValueType.Image:
                case ComplexValueType.Mesh:
                    // Сложные значения получаются отдельно
                    var attributeName = _Owner.Repository.Model.AttributesTypes.GetById(attribute.AttributeTypeId)?.Name ?? string.Empty;
                    // Only the first blob returned is used, and a null or empty reply clears the
                    // value.
                    var blobAttr = (await _Owner.Repository.LoodsmanClient.ObjectInfo.GetAttrBlobValueByIdAsync(0, attributeName, _Owner.Id, cancellationToken))?.FirstOrDefault();

                    if (blobAttr == null)
                    {
                        attribute.Value = null;
                    }
                    else
                    {
                        try
                        {
                            // The data is Base64 whose UTF-8 text is itself Base64, so it is
                            // decoded twice before the value is built.
                            var bytes = Convert.FromBase64String(blobAttr.Data);
                            bytes = Convert.FromBase64String(Encoding.UTF8.GetString(bytes));
                            attribute.Value = ComplexValueFactory.CreateFromByteArray(attribute.ValueType, bytes);
                        }
                        catch
                        {
                            // Any failure clears Value and returns before DisplayValue is updated,
                            // leaving the default text from GetAll.
                            attribute.Value = null;
                            return;
                        }

                        attribute.DisplayValue = attribute.Value?.ToString() ?? string.Empty;
                    }

                    break;
            }
        }

        /// <summary>
        /// This method is private, so it is reachable only through the interface. Attributes are
        /// reread after the server call so results show the filled values. It returns one result
        /// per requested name, in request order, with Attribute null for undeclared names.
        /// </summary>
        private async Task<IReadOnlyList<TechObjectLinkAttributeFillExternalDataResultDto>> FillExternalData(ICollection<string> attributeNames, string location, CancellationToken cancellationToken)
        {
            var fillInfos = await _Owner.Repository.LoodsmanClient.EditObject.SetIndependentLinkAttributesAsync(new SetIndependentLinkAttributesInputDto
            {
                Location = location,
                AttributeNames = attributeNames.ToList(),
                LinkId = _Owner.Id
            }, cancellationToken);

            var attributes = await GetAll(cancellationToken);
            var result = new List<TechObjectLinkAttributeFillExternalDataResultDto>();

            foreach (var attributeName in attributeNames)
            {
                var fillInfo = fillInfos?.FirstOrDefault(item => item.Name == attributeName);
                var attribute = attributes.FirstOrDefault(item => item.ObjectsTypesLinkAttribute.AttributeType.Name == attributeName);

                // A name counts as filled unless the server reports an error for it, including
                // when the server returns no entry or no list at all.
                result.Add(new TechObjectLinkAttributeFillExternalDataResultDto()
                {
                    Attribute = attribute,
                    WasFilled = string.IsNullOrEmpty(fillInfo?.Error),
                    ErrorMessage = string.IsNullOrEmpty(fillInfo?.Error) ? string.Empty : fillInfo.Error
                });
            }

            return result;
        }

        #region ITechObjectsLinkAttributesSource implementations

        /// <summary>
        /// These members forward to the class methods; GetAll returns the task directly while the
        /// others await it.
        /// </summary>
        async Task<ITechObjectsLinkAttribute> ITechObjectsLinkAttributesSource.GetByName(string name, CancellationToken cancellationToken) => await GetByName(name, cancellationToken);

        async Task<ITechObjectsLinkAttribute> ITechObjectsLinkAttributesSource.GetByType(ITechAttributeType type, CancellationToken cancellationToken) => await GetByType(type, cancellationToken);

        Task<IReadOnlyList<ITechObjectsLinkAttribute>> ITechObjectsLinkAttributesSource.GetAll(CancellationToken cancellationToken) => GetAll(cancellationToken);

        async Task<IReadOnlyList<ITechObjectsLinkAttribute>> ITechObjectsLinkAttributesSource.GetByNames(ICollection<string> attributesNames, CancellationToken cancellationToken) => await GetByNames(attributesNames, cancellationToken);

        async Task<IReadOnlyList<TechObjectLinkAttributeFillExternalDataResultDto>> ITechObjectsLinkAttributesSource.FillExternalData(ICollection<string> attributesNames, string location, CancellationToken cancellationToken) => await FillExternalData(attributesNames, location, cancellationToken);

        #endregion ITechObjectsLinkAttributesSource implementations
    }
}
