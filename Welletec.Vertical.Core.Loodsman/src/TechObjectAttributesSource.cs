/*
 * Loads the attributes of one tech object from the server and wraps each one as a
 * TechObjectAttribute. GetAll and GetByNames first build one placeholder DTO for each wanted
 * attribute of the owner's type, with Id -1 and an empty value from the factory. They then overlay
 * the rows reported for the owner's version, matching each row by attribute name and then by type
 * id. Values are parsed according to their value type; for text and blob-backed types this costs
 * one more request per attribute. Read-only flags then come from the type's access table for the
 * owner's current state. The single-item lookups filter these loaded lists and keep no results
 * between calls.
 */
using Welletec.ComplexValues;
using Welletec.Vertical.Core.Loodsman.Internals;
using Welletec.Vertical.Loodsman;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman
{
    internal class TechObjectAttributesSource : ITechObjectAttributesSource
    {
        #region Field

        /// <summary>
        /// The owner supplies the type metadata, the version identity, the state, the checkout ids
        /// and the repository client. Every request reads these from the owner at call time.
        /// </summary>
        private readonly TechObject _Owner;

        #endregion

        #region Constructor

        public TechObjectAttributesSource(TechObject owner)
        {
            _Owner = owner;
        }

        #endregion

        #region Public methods

        /// <inheritdoc cref="ITechObjectAttributesSource.GetByName"/> 
        public async Task<TechObjectAttribute?> GetByName(string name, CancellationToken cancellationToken) =>
            (await GetByNames(new List<string> { name }, cancellationToken)).FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == name);

        /// <inheritdoc cref="ITechObjectAttributesSource.GetByType"/>
        public async Task<TechObjectAttribute?> GetByType(ITechAttributeType type, CancellationToken cancellationToken) =>
            (await GetAll(cancellationToken)).FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType == type);

        /// <inheritdoc cref="ITechObjectAttributesSource.GetById"/>
        public async Task<ITechObjectAttribute?> GetById(int id, CancellationToken cancellationToken) =>
            (await GetAll(cancellationToken)).FirstOrDefault(atr => atr.Id == id);

        /// <inheritdoc cref="ITechObjectAttributesSource.GetAll"/>
        public async Task<IReadOnlyList<TechObjectAttribute>> GetAll(CancellationToken cancellationToken)
        {
            // Создаем атрибуты с пустыми значениями согласно типу.
            var client = _Owner.Repository.LoodsmanClient;
            // There is one placeholder for each attribute of the type, so attributes with no
            // stored value still appear. They carry the factory's empty value and Id -1.
            var result = _Owner.Type.Attributes.Select(item =>
            {
                var cmplxValue = Internals.ComplexValueFactory.Create(item.AttributeType);
                return new TechObjectAttributeDto
                {
                    Id = -1,
                    AttributeTypeId = item.AttributeType.Id,
                    ValueType = item.AttributeType.ValueType,
                    Value = cmplxValue,
                    DisplayValue = cmplxValue.ToString() ?? string.Empty
                };
            }).ToList();

            // Заменям пустые значения на атрибуты от Loodsman.
            var attrSources = (await client.ObjectInfo.GetInfoAboutVersionAsync(_Owner.Type.Name, _Owner.Name, _Owner.Version, _Owner.Id, 3, cancellationToken)).OfType<GetInfoAboutVersionMode3OutputDto>().ToList();

            // Rows whose name matches no type attribute are skipped, and so are rows whose type
            // has no placeholder. If two rows name the same attribute, the later row overwrites
            // the earlier one in the same DTO.
            foreach (var attrSource in attrSources)
            {
                var attrType = _Owner.Type.Attributes.FirstOrDefault(item => item.AttributeType.Name == attrSource.Name);
                if (attrType is null)
                {
                    // Тип не найден - он может быть отключен в CompoTech, так что, ну, просто пропускаем.
                    continue;
                }

                var attr = result.Find(item => item.AttributeTypeId == attrType.AttributeType.Id);
                if (attr is null)
                {
                    // Не найден атрибут с таким типом - странно, но пропускаем.
                    continue;
                }

                // The row supplies the attribute's real id, replacing -1, and its Location becomes
                // ExternalId.
                attr.Id = attrSource.Id;
                attr.ExternalId = attrSource.Location;

                // Parsing replaces Value and DisplayValue in place. For Text and blob-backed types
                // it first awaits one more request.
                await ParseAttributeValue(attr, attrSource.Value, attrSource.IdUnit, cancellationToken);
            }

            // Заполняем ReadOnly
            await FillIsReadOnly(result, cancellationToken);

            // FillIsReadOnly has to run before this wrapping, because TechObjectAttribute copies
            // IsReadOnly once, in its constructor.
            return result.Select(item => new TechObjectAttribute(item, _Owner)).ToList();
        }

        /// <summary>
        /// Fetches the type's access table once, then sets IsReadOnly on each DTO. An entry matches
        /// when its Id equals the attribute type's ExternalId and its StateId equals the ExternalId
        /// of the owner's current state.
        /// </summary>
        private async Task FillIsReadOnly(List<TechObjectAttributeDto> attributes,
            CancellationToken cancellationToken)
        {
            var attrMaps = (await _Owner.Repository.LoodsmanClient.Metadata.GetInfoAboutTypeAsync(
                    _Owner.Type.Name, 13, cancellationToken))
                .Cast<GetInfoAboutTypeMode13OutputDto>()
                .ToList();

            foreach (var attribute in attributes)
            {
                var attributeType = _Owner.Type.Attributes.FirstOrDefault(item => item.AttributeType.Id == attribute.AttributeTypeId);
                // A DTO whose type id is not on the owner's type keeps its current flag, which is
                // false for new placeholders.
                if (attributeType == null)
                {
                    continue;
                }

                var accessLevel =
                    attrMaps.FirstOrDefault(item =>
                        item.Id == attributeType.AttributeType.ExternalId && item.StateId == _Owner.State.ExternalId);

                // проверяем ReadOnly объекта
                if (accessLevel == null)
                {
                    // With no access entry for this state, the object's own read-only flag
                    // decides, but attributes bound to metadata permissions are always read-only
                    // here.
                    attribute.IsReadOnly = _Owner.IsReadOnly || (attributeType.Binding.Type == TechAttributeTypeBindingType.MetadataPermissions);
                }
                else
                {
                    // Editing needs all four conditions: the attribute is not bound to metadata
                    // permissions, the role access level is above 1, the repository context has a
                    // non-zero checkout, and the object is either not checked out or checked out
                    // in that same checkout. Example: with context checkout 7 and access level 2,
                    // an object checkout of 0 or 7 is editable. An object checkout of 5 is
                    // read-only, and so is a context checkout of 0.
                    var canEdit = attributeType.Binding.Type != TechAttributeTypeBindingType.MetadataPermissions &&
                                  accessLevel.AccessLevelByRole > 1 &&
                                  _Owner.Repository.Context.CheckoutId != 0 &&
                                  (_Owner.CheckoutId == 0 || _Owner.CheckoutId == _Owner.Repository.Context.CheckoutId);

                    attribute.IsReadOnly = !canEdit;
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Uses the same load path as GetAll, limited to placeholders whose type names are in
        /// attributeNames. Names that are not on the owner's type produce no entry. An empty
        /// collection returns an empty list without any request.
        /// </summary>
        private async Task<IReadOnlyList<TechObjectAttribute>> GetByNames(ICollection<string> attributeNames, CancellationToken cancellationToken)
        {
            // Создем кэш с начальными пустыми значениями нужных атрибутов.
            if (!attributeNames.Any())
            {
                return new List<TechObjectAttribute>();
            }

            var client = _Owner.Repository.LoodsmanClient;
            // Unlike in GetAll, the placeholders here also carry Name. The wrapped attribute's
            // ToDto takes its name from the type entry instead.
            var result = _Owner.Type.Attributes.Where(item => attributeNames.Contains(item.AttributeType.Name)).Select(item =>
            {
                var cmplxValue = Internals.ComplexValueFactory.Create(item.AttributeType);
                return new TechObjectAttributeDto
                {
                    Id = -1,
                    AttributeTypeId = item.AttributeType.Id,
                    ValueType = item.AttributeType.ValueType,
                    Value = cmplxValue,
                    DisplayValue = cmplxValue.ToString() ?? string.Empty,
                    Name = item.AttributeType.Name
                };
            }).ToList();

            // Заменям пустые значения на атрибуты от Loodsman.
            var attrSources = (await client.ObjectInfo.GetInfoAboutVersionAsync(_Owner.Type.Name, _Owner.Name, _Owner.Version, _Owner.Id, 3, cancellationToken)).OfType<GetInfoAboutVersionMode3OutputDto>().ToList();

            // The full version info is still fetched. Rows for attributes that were not requested
            // find no placeholder and are skipped.
            foreach (var attrSource in attrSources)
            {
                var attrType = _Owner.Type.Attributes.FirstOrDefault(item => item.AttributeType.Name == attrSource.Name);
                if (attrType is null)
                {
                    // Тип не найден - он может быть отключен в CompoTech, так что, ну, просто пропускаем.
                    continue;
                }

                var attr = result.Find(item => item.AttributeTypeId == attrType.AttributeType.Id);
                if (attr is null)
                {
                    // Не найден атрибут с таким типом - странно, но пропускаем.
                    continue;
                }

                attr.Id = attrSource.Id;
                attr.ExternalId = attrSource.Location;

                await ParseAttributeValue(attr, attrSource.Value, attrSource.IdUnit, cancellationToken);
            }
            // Flags come from the same access table and rules as in GetAll, so an attribute loaded
            // here gets the same IsReadOnly as in the full list.
            await FillIsReadOnly(result, cancellationToken);

            return result.Select(item => new TechObjectAttribute(item, _Owner)).ToList();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Asks the server to fill the named attributes of this version from location. It then
        /// reloads them with GetByNames and pairs each one with the server's error for that name.
        /// Names that are unknown to the owner's type are left out of the result.
        /// </summary>
        private async Task<IReadOnlyList<TechObjectAttributeFillExternalDataResultDto>> FillExternalData(ICollection<string> attributeNames, string location, CancellationToken cancellationToken)
        {
            var attrResult = await _Owner.Repository.LoodsmanClient.EditObject.SetIndependentAttributesAsync(new()
            {
                Location = location,
                AttributeNames = attributeNames.ToList(),
                VersionId = _Owner.Id
            }, cancellationToken);

            var attributes = await GetByNames(attributeNames, cancellationToken);
            var results = new List<TechObjectAttributeFillExternalDataResultDto>();
            foreach (var attribute in attributes)
            {
                // The server's result is matched to the attribute by type name, and the first
                // entry wins. A null result, or no entry for a name, has no error text, so that
                // attribute is reported as filled.
                var info = attrResult?.FirstOrDefault(item => item.Name == attribute.ObjectTypeAttribute.AttributeType.Name);
                results.Add(new()
                {
                    Attribute = attribute,
                    WasFilled = string.IsNullOrEmpty(info?.Error),
                    ErrorMessage = string.IsNullOrEmpty(info?.Error) ? string.Empty : info.Error
                });
            }
            return results;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Метод используется для преобразования строковых значений (полученных от сервера) в типизированные значения.
        /// </summary>
        private async Task ParseAttributeValue(TechObjectAttributeDto attr, string value, string idUnit, CancellationToken cancellationToken)
        {
            switch (attr.ValueType)
            {
                case ComplexValueType.Int:
                    {
                        var val = new IntegerValue();
                        // An empty or null server string leaves a fresh IntegerValue with its
                        // default contents. A unit is attached only together with a number.
                        if (!string.IsNullOrEmpty(value))
                        {
                            // int.Parse uses the current culture and throws FormatException on
                            // text that is not an integer. The exception propagates out of GetAll
                            // or GetByNames.
                            val.Value = int.Parse(value);
                            if (!string.IsNullOrEmpty(idUnit))
                            {
                                val.MeasurementUnitId = idUnit;
                            }
                        }
                        attr.Value = val;
                        attr.DisplayValue = val.ToString();

                        break;
                    }

                case ComplexValueType.Double:
                    {
                        var val = new DoubleValue();
                        if (!string.IsNullOrEmpty(value))
                        {
                            // NumberStyles.Any with the invariant culture allows group separators.
                            // For example, "1,234.5" parses as 1234.5.
                            val.Value = double.Parse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                            if (!string.IsNullOrEmpty(idUnit))
                            {
                                val.MeasurementUnitId = idUnit;
                            }
                        }
                        attr.Value = val;
                        attr.DisplayValue = val.ToString();
                    }
                    break;

                case ComplexValueType.String:
                case ComplexValueType.Checkbox:
                case ComplexValueType.Calculated:
                case ComplexValueType.SystemBoolean:
                    // The raw string is both the display value and the input that the factory
                    // parses into a typed value. A null string becomes empty.
                    attr.DisplayValue = value ?? string.Empty;
                    attr.Value = Internals.ComplexValueFactory.Create(attr.ValueType, attr.DisplayValue);
                    break;

                case ComplexValueType.Text:
                    {
                        // The attribute's name comes from the repository model, looked up by type
                        // id. An unknown id sends an empty name to the server.
                        var attrName = _Owner.Repository.Model.AttributesTypes.GetById(attr.AttributeTypeId)?.Name ?? string.Empty;
                        var txtAttr = await _Owner.Repository.LoodsmanClient.ObjectInfo.TextPlainValueAsync(_Owner.Id, attrName, cancellationToken);
                        // A null response clears Value but keeps the placeholder's DisplayValue.
                        if (txtAttr is null)
                        {
                            attr.Value = null;
                        }
                        else
                        {
                            attr.DisplayValue = value ?? string.Empty;
                            attr.Value = new TextValue { Value = txtAttr.TextPlainValue };
                            // This replaces the server's short value, set two lines above, with
                            // the string form of the full text.
                            attr.DisplayValue = attr.Value?.ToString() ?? string.Empty;
                        }

                        break;
                    }

                case ComplexValueType.Link:
                case ComplexValueType.Group:
                case ComplexValueType.User:
                case ComplexValueType.Role:
                case ComplexValueType.Equipment:
                case ComplexValueType.Status:
                case ComplexValueType.Document:
                case ComplexValueType.Person:
                case ComplexValueType.Organization:
                    {
                        var attrName = _Owner.Repository.Model.AttributesTypes.GetById(attr.AttributeTypeId)?.Name ?? string.Empty;
                        // Only the first blob in the response is used. A null or empty response
                        // clears Value and keeps the placeholder's DisplayValue.
                        var res = await _Owner.Repository.LoodsmanClient.ObjectInfo.GetAttrBlobValueByIdAsync(_Owner.Id, attrName, 0, cancellationToken);
                        var blob = res?.FirstOrDefault();
                        if (blob == null)
                        {
                            attr.Value = null;
                        }
                        else
                        {
                            try
                            {
                                // The blob Data is decoded from Base64, and its bytes are read as
                                // UTF-8 text that is Base64 again. The second decode gives the
                                // serialized value bytes for the factory.
                                var bytesBase64 = Convert.FromBase64String(blob.Data);
                                var bytes = Convert.FromBase64String(Encoding.UTF8.GetString(bytesBase64));
                                attr.Value = Welletec.ComplexValues.ComplexValueFactory.CreateFromByteArray(attr.ValueType, bytes);
                            }
                            catch
                            {
                                // Any failure while decoding or building the value leaves Value
                                // null. The method returns early, so DisplayValue keeps the
                                // placeholder text.
                                attr.Value = null;
                                return;
                            }
                            attr.DisplayValue = attr.Value?.ToString() ?? string.Empty;
                        }
                        break;
                    }

                // Date and time types keep the placeholder value and display text, and the server
                // string is not parsed. List is absent from this switch, so it also keeps its
                // placeholder.
                case ComplexValueType.Date:
                case ComplexValueType.Time:
                case ComplexValueType.DateTime:
                case ComplexValueType.TimeZone:
                    break;
            }
        }
        #endregion

        #region Explicit Interface Implementation

        /// <inheritdoc/>
        async Task<ITechObjectAttribute?> ITechObjectAttributesSource.GetByName(string name, CancellationToken cancellationToken) =>
            await GetByName(name, cancellationToken);

        /// <inheritdoc/>
        async Task<ITechObjectAttribute?> ITechObjectAttributesSource.GetByType(ITechAttributeType type, CancellationToken cancellationToken) =>
            await GetByType(type, cancellationToken);

        /// <inheritdoc/>
        async Task<IReadOnlyList<ITechObjectAttribute>> ITechObjectAttributesSource.GetAll(CancellationToken cancellationToken) =>
            await GetAll(cancellationToken);

        /// <inheritdoc/>
        async Task<IReadOnlyList<ITechObjectAttribute>> ITechObjectAttributesSource.GetByNames(ICollection<string> attributeNames, CancellationToken cancellationToken) =>
            await GetByNames(attributeNames, cancellationToken);

        /// <inheritdoc/>
        async Task<IReadOnlyList<TechObjectAttributeFillExternalDataResultDto>> ITechObjectAttributesSource.FillExternalData(ICollection<string> attributeNames, string location, CancellationToken cancellationToken) =>
            await FillExternalData(attributeNames, location, cancellationToken);

        /// <inheritdoc/>
        async Task<ITechObjectAttribute?> ITechObjectAttributesSource.GetById(int id, CancellationToken cancellationToken) =>
            await GetById(id, cancellationToken);

        #endregion
    }
}
