/*
 * Builds the attribute list for one link entry. For a structural link type it first creates one
 * placeholder per attribute declared on the type, each with Id -1 and an empty value. It then asks
 * the Loodsman client for the entry's stored attributes and overwrites the matching placeholders
 * by parsing their raw strings. Text values and value types 21 to 29 need a second client call
 * each. GetByName reloads the whole list on every call and filters it, and each result is wrapped
 * together with the owner entry.
 */
using Welletec.ComplexValues;
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Core.Loodsman.Internals;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman {
    /// <summary>
    /// DTO источника атрибутов экземпляра связи.
    /// </summary>
    internal class TechObjectsLinkEntryAttributesSource : ITechObjectsLinkEntryAttributesSource {

        /// <summary>
        /// The owner's Id and Link drive every lookup. Its Link is cast to TechObjectsLink to reach
        /// the repository, so any other link type throws InvalidCastException.
        /// </summary>
        readonly TechObjectsLinkEntry _Owner;

        /// <summary>
        /// Создает источник атрибутов экземпляра связи.
        /// </summary>
        /// <param name="owner">Владелец.</param>
        public TechObjectsLinkEntryAttributesSource(TechObjectsLinkEntry owner) {
            _Owner = owner;
        }

        #region ITechObjectsLinkEntryAttributesSource

        /// <summary>
        /// Получение атрибутов экземпляра связи. 
        /// </summary>
        async Task<IReadOnlyList<ITechObjectsLinkEntryAttribute>> ITechObjectsLinkEntryAttributesSource.GetAll(CancellationToken cancellationToken) {
            // Both interface members simply await the public methods below, so behaviour is
            // identical through either path.
            return await GetAll(cancellationToken);
        }

        /// <summary>
        /// Получение атрибута по наименованию.
        /// </summary>
        /// <param name="name">Наименование атрибута.</param>
        async Task<ITechObjectsLinkEntryAttribute> ITechObjectsLinkEntryAttributesSource.GetByName(string name, CancellationToken cancellationToken) {
            return await GetByName(name, cancellationToken);
        }

        #endregion ITechObjectsLinkEntryAttributesSource

        /// <summary>
        /// Получение атрибутов экземпляра связи. 
        /// </summary>
        public async Task<IReadOnlyList<ITechObjectsLinkEntryAttribute>> GetAll(CancellationToken cancellationToken) {

            // A non-structural link type returns an empty list without any server call.
            if (!_Owner.Link.ObjectsTypesLink.IsStructural) {
                return Array.Empty<ITechObjectsLinkEntryAttribute>();
            }

            // Заполняем значения пустыми
            var result = _Owner.Link.ObjectsTypesLink.Attributes.Select(item => {
                // An attribute with no stored data on the server keeps this empty value and Id -1
                // in the result.
                var emptyValue = Internals.ComplexValueFactory.Create(item.AttributeType);
                return new TechObjectsLinkEntryAttributeDto() {
                    Id = -1,
                    LinkEntryId = _Owner.Id,
                    LinkId = _Owner.Link.Id,
                    AttributeTypeId = item.AttributeType.Id,
                    ValueType = item.AttributeType.ValueType,
                    Value = emptyValue,
                    DisplayValue = emptyValue.ToString() ?? string.Empty
                };
            }).ToList();

            // Заполняем данные атрибутов из базы
            var data = await ((TechObjectsLink)_Owner.Link).Repository.LoodsmanClient.ObjectInfo.GetLinksEntriesAttributesAsync(new[] { _Owner.Id }, cancellationToken);
            // The dictionary is keyed by type name because the server data identifies attributes
            // by Name. Two declared attributes with the same name make ToDictionary throw
            // ArgumentException.
            var attrTypesDict = _Owner.Link.ObjectsTypesLink.Attributes.ToDictionary(item => item.AttributeType.Name, item => item);
            foreach (var attr in data) {
                var attrType = attrTypesDict.GetValueOrDefault(attr.Name);
                if (attrType != null) {
                    // Server rows whose name is not declared on the link type are skipped. If a
                    // name comes back twice, the later row overwrites the earlier one.
                    var rAttr = result.Find(item => item.AttributeTypeId == attrType.AttributeType.Id);
                    if (rAttr != null) {
                        rAttr.Id = attr.Id;
                        // Each parse is awaited in turn, so every Text or blob attribute adds a
                        // sequential round trip.
                        await ParseAttributeValue(rAttr, attr.Value, attr.UnitGuid, cancellationToken);
                    }
                }
            }

            // New wrapper objects are created on every call, so nothing is cached between calls.
            return result.Select(item => new TechObjectsLinkEntryAttribute(item, _Owner)).ToList();
        }

        /// <summary>
        /// Получение атрибута по наименованию.
        /// </summary>
        /// <param name="name">Наименование атрибута.</param>
        public async Task<ITechObjectsLinkEntryAttribute> GetByName(string name, CancellationToken cancellationToken) {
            // The name match uses string ==, which is ordinal and case-sensitive. The result is
            // null when nothing matches, including for non-structural links.
            return (await GetAll(cancellationToken)).FirstOrDefault(item => item.ObjectsTypesLinkAttribute.AttributeType.Name == name);
        }

        /// <summary>
        /// Разбор только значения атрибута.
        /// </summary>
        /// <param name="attribute">Атрибут.</param>
        /// <param name="value">Значение.</param>
        /// <param name="unitGuid">GUID единицы измерения.</param>
        async Task ParseAttributeValue(TechObjectsLinkEntryAttributeDto attribute, string value, string unitGuid, CancellationToken cancellationToken) {
            switch (attribute.ValueType) {
            case ComplexValueType.Logical:
            case ComplexValueType.String:
            case ComplexValueType.DateTime: {
                    // These types keep the raw string, with null turned into an empty string
                    // before the factory call.
                    attribute.DisplayValue = value ?? string.Empty;
                    attribute.Value = Internals.ComplexValueFactory.Create(attribute.ValueType, attribute.DisplayValue);
                }
                break;
            case ComplexValueType.Integer: {
                    var v = new IntegerValue();
                    if (!string.IsNullOrEmpty(value)) {
                        // int.Parse uses the current culture and throws on bad input, for example
                        // "3000000000" overflows. That exception propagates out of GetAll.
                        v.Value = int.Parse(value);
                        // The unit is attached only together with a value, so an empty value
                        // yields a default IntegerValue with no unit.
                        if (!string.IsNullOrEmpty(unitGuid)) {
                            v.MeasurementUnitId = unitGuid;
                        }
                    }
                    attribute.Value = v;
                    attribute.DisplayValue = v.ToString();
                }
                break;
            case ComplexValueType.Double: {
                    var v = new DoubleValue();
                    if (!string.IsNullOrEmpty(value)) {
                        // With the invariant culture and NumberStyles.Any, "1,234.5" parses as
                        // 1234.5 whatever the thread culture is.
                        v.Value = Double.Parse(value, NumberStyles.Any, CultureInfo.InvariantCulture);
                        if (!string.IsNullOrEmpty(unitGuid)) {
                            v.MeasurementUnitId = unitGuid;
                        }
                    }
                    attribute.Value = v;
                    attribute.DisplayValue = v.ToString();
                }
                break;
            case ComplexValueType.Text: {
                    // The full text is fetched by attribute name. An unknown type id gives an
                    // empty name, which is still sent.
                    var attrName = ((TechObjectsLink)_Owner.Link).Repository.Model.AttributesTypes.GetById(attribute.AttributeTypeId)?.Name ?? string.Empty;
                    var textData = await ((TechObjectsLink)_Owner.Link).Repository.LoodsmanClient.ObjectInfo.TextPlainValue2Async(_Owner.Id, attrName, cancellationToken);
                    if (textData == null) {
                        // With no text returned, Value becomes null but DisplayValue keeps the
                        // placeholder text.
                        attribute.Value = null;
                    } else {
                        attribute.DisplayValue = value ?? string.Empty;
                        attribute.Value = new TextValue() { Value = textData.TextPlainValue };
                        // The final display text comes from the fetched TextValue, not from the
                        // value string.
                        attribute.DisplayValue = attribute.Value?.ToString() ?? string.Empty;
                    }
                }
                break;
            default:
                var complexValueType = (int)attribute.ValueType;
                // Only value-type codes 21 to 29 are loaded as blobs. Any other unlisted type
                // keeps its empty placeholder.
                if (complexValueType >= 21 && complexValueType <= 29) {
                    var attrName = ((TechObjectsLink)_Owner.Link).Repository.Model.AttributesTypes.GetById(attribute.AttributeTypeId)?.Name ?? string.Empty;
                    var attrBlobData = await ((TechObjectsLink)_Owner.Link).Repository.LoodsmanClient.ObjectInfo.GetAttrBlobValueByIdAsync(0, attrName, _Owner.Id, cancellationToken);
                    // Only the first returned blob entry is used.
                    var dat = attrBlobData?.FirstOrDefault();
                    if (dat == null) {
                        attribute.Value = null;
                    } else {
                        try {
                            // The stored data is Base64 whose UTF-8 text is itself Base64. Two
                            // decodes give the bytes passed to the factory.
                            var step1 = Convert.FromBase64String(dat.Data);
                            var step2 = Convert.FromBase64String(Encoding.UTF8.GetString(step1));
                            attribute.Value = Welletec.ComplexValues.ComplexValueFactory.CreateFromByteArray(attribute.ValueType, step2);
                        } catch {
                            attribute.Value = null;
                            return;
                        }
                        attribute.DisplayValue = attribute.Value?.ToString() ?? string.Empty;
                    }
                }
                break;
            }
        }
    }
}
