/*
 * Represents a report template kept as an object in a tech data repository, reading its key,
 * operational flag, code, caption, form and standard from attributes whose names are held in
 * [TechConstant] fields. An entry is built through either Load overload: one fetches the object's
 * attributes asynchronously, the other takes attribute DTOs already loaded, and the matching
 * overloads of the Get*Value helpers turn each found attribute into a string, Guid or bool, with a
 * default when it is missing. Save writes a DTO back, renaming the object if needed and updating
 * only changed attributes with bounded concurrency, while ToDto copies the values read at load
 * time.
 */
using Welletec.ComplexValues;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman.Documentation;

/// <summary>
/// All properties are get-only and set once in a constructor; Save writes to the repository object
/// but does not change this instance, so a fresh Load is needed to see saved values.
/// </summary>
internal class TechReportTemplatesRepositoryEntry : ITechReportTemplatesRepositoryEntry
{
    #region Fields

    /// <summary>
    /// Read only in the constructors, to reach the model constants used to fill the [TechConstant]
    /// fields.
    /// </summary>
    private readonly ITechDataRepository _Repository;

    /// <summary>
    /// The initializers hold the values the attribute-name fields have before
    /// FillConstantFieldsValues runs on the instance.
    /// </summary>
    [TechConstant]
    private readonly string _REPORTS_TEMPLATE_OPERATIONAL_ATTR = "Операционный ТД";

    [TechConstant]
    private static readonly string _REPORTS_TEMPLATE_KEY_ATTR = "Ключ шаблона ТД";

    [TechConstant]
    private readonly string _REPORTS_TEMPLATE_CODE_ATTR = "Код вида документации";

    [TechConstant]
    private readonly string _REPORTS_TEMPLATE_CAPTION_ATTR = "Вид документации";

    [TechConstant]
    private readonly string _REPORTS_TEMPLATE_FORM_ATTR = "Форма шаблона ТД";

    [TechConstant]
    private readonly string _REPORTS_TEMPLATE_STANDARD_ATTR = "ГОСТ или ТУ";

    #endregion

    #region Constructors

    private TechReportTemplatesRepositoryEntry(ITechDataRepository repository, int templateId, string templateName,
        IReadOnlyList<ITechObjectAttribute> attributes)
    {
        if (attributes == null)
            throw new ArgumentNullException(nameof(attributes));

        _Repository = repository;
        // Runs before any lookup below, since those lookups read the [TechConstant] name fields
        // and must see whatever values this call puts into them.
        TechConstantEnumerationExtensions.FillConstantFieldsValues(_Repository.Model.Constants, this);

        Id = templateId;
        Name = templateName;

        // Key becomes Guid.Empty when the attribute is missing or its text does not parse as a
        // Guid.
        Key = GetGuidValue(attributes, _REPORTS_TEMPLATE_KEY_ATTR);
        // Set to true in both constructors rather than read from any attribute.
        IsApplicable = true;
        IsOperational = GetBoolValue(attributes, _REPORTS_TEMPLATE_OPERATIONAL_ATTR);
        Code = GetStringValue(attributes, _REPORTS_TEMPLATE_CODE_ATTR);
        Caption = GetStringValue(attributes, _REPORTS_TEMPLATE_CAPTION_ATTR);
        Form = GetStringValue(attributes, _REPORTS_TEMPLATE_FORM_ATTR);
        Standard = GetStringValue(attributes, _REPORTS_TEMPLATE_STANDARD_ATTR);
    }

    /// <summary>
    /// Same mapping as the constructor above, but DTO attributes are matched by their Name and
    /// carry plain string values that the helpers parse.
    /// </summary>
    private TechReportTemplatesRepositoryEntry(ITechDataRepository repository, int templateId, string templateName,
        IReadOnlyList<GetAttributeValues2Dto> attributes)
    {
        if (attributes == null)
            throw new ArgumentNullException(nameof(attributes));

        _Repository = repository;
        TechConstantEnumerationExtensions.FillConstantFieldsValues(_Repository.Model.Constants, this);

        Id = templateId;
        Name = templateName;

        Key = GetGuidValue(attributes, _REPORTS_TEMPLATE_KEY_ATTR);
        IsApplicable = true;
        IsOperational = GetBoolValue(attributes, _REPORTS_TEMPLATE_OPERATIONAL_ATTR);
        Code = GetStringValue(attributes, _REPORTS_TEMPLATE_CODE_ATTR);
        Caption = GetStringValue(attributes, _REPORTS_TEMPLATE_CAPTION_ATTR);
        Form = GetStringValue(attributes, _REPORTS_TEMPLATE_FORM_ATTR);
        Standard = GetStringValue(attributes, _REPORTS_TEMPLATE_STANDARD_ATTR);
    }

    #endregion

    #region Properties

    public string Caption { get; }

    public string Code { get; }

    public string Form { get; }

    public int Id { get; }

    public bool IsApplicable { get; }

    public bool IsOperational { get; }

    public Guid Key { get; }

    public string Name { get; }

    public string Standard { get; }

    #endregion

    #region Methods

    public static async Task<TechReportTemplatesRepositoryEntry> Load(ITechObject templateObject,
        CancellationToken cancellationToken)
    {
        // Fetches every attribute of the object in one call, then maps them synchronously in the
        // constructor.
        var attributes = await templateObject.Attributes.GetAll(cancellationToken);
        return new TechReportTemplatesRepositoryEntry(templateObject.Repository, templateObject.Id,
            templateObject.Name, attributes);
    }

    public static TechReportTemplatesRepositoryEntry Load(ITechObject templateObject,
        IReadOnlyList<GetAttributeValues2Dto> attributes)
    {
        if (attributes == null)
            throw new ArgumentNullException(nameof(attributes));

        return new TechReportTemplatesRepositoryEntry(templateObject.Repository, templateObject.Id,
            templateObject.Name, attributes);
    }

    public async Task Save(ITechObject template, TechReportTemplatesRepositoryEntryDto data,
        CancellationToken cancellationToken)
    {
        if (template == null)
            throw new ArgumentNullException(nameof(template));
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        // A rename happens only when the new name is non-empty and different, so an empty Name in
        // the DTO keeps the current name.
        if (template.Name != data.Name && !string.IsNullOrEmpty(data.Name))
        {
            // Refuses a name already used by another object of the same type, before anything is
            // written.
            if (await template.Repository.Objects.Exists(template.Type, data.Name, cancellationToken))
                throw new InvalidOperationException(Resources.SimilarObjectAlreadyExistsInDatabase);
            await template.ChangeName(data.Name, cancellationToken);
        }

        var attributes = await template.Attributes.GetAll(cancellationToken);

        // Each pair links a stored attribute to the value to write; FirstOrDefault gives null for
        // an attribute the object does not have.
        var dataAttributes = new List<(ITechObjectAttribute attribute, ComplexValue value)>
        {
            (attributes.FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == _REPORTS_TEMPLATE_KEY_ATTR),
                new StringValue { Value = data.Key.ToString("n") }),
            (attributes.FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == _REPORTS_TEMPLATE_OPERATIONAL_ATTR),
                new BooleanValue { Value = data.IsOperational }),
            (attributes.FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == _REPORTS_TEMPLATE_CODE_ATTR),
                new StringValue { Value = data.Code }),
            (attributes.FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == _REPORTS_TEMPLATE_CAPTION_ATTR),
                new StringValue { Value = data.Caption }),
            (attributes.FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == _REPORTS_TEMPLATE_FORM_ATTR),
                new StringValue { Value = data.Form }),
            (attributes.FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == _REPORTS_TEMPLATE_STANDARD_ATTR),
                new StringValue { Value = data.Standard })
        };

        var tasks = new List<Task>();
        // Caps the number of SetValue calls running at once at Globals.BatchSize.
        var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
        foreach (var item in dataAttributes)
        {
            // Attributes missing on the object are skipped, not created.
            if (item.attribute == null)
                continue;

            // Waits for a free slot before starting the next write, so the loop itself pauses once
            // the cap is reached.
            await semaphore.WaitAsync();
            tasks.Add(Task.Run(async () =>
            {
                // Skips the write when Equals reports the stored and new values equal.
                if (item.attribute != null && !Equals(item.attribute.Value, item.value))
                    await item.attribute.SetValue(item.value, cancellationToken);
            }).ContinueWith(t => { semaphore.Release(); return t; }).Unwrap());
        }
        // Any failed write surfaces here as an exception once all writes have finished.
        await Task.WhenAll(tasks);
    }

    public TechReportTemplatesRepositoryEntryDto ToDto()
    {
        return new TechReportTemplatesRepositoryEntryDto
        {
            Id = Id,
            Key = Key,
            Name = Name,
            IsApplicable = IsApplicable,
            IsOperational = IsOperational,
            Code = Code,
            Caption = Caption,
            Form = Form,
            Standard = Standard
        };
    }

    private static bool GetBoolValue(IEnumerable<ITechObjectAttribute> attributes, string attributeName)
    {
        var attribute = attributes.FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == attributeName);
        // True only when the attribute exists, holds a BooleanValue and that value is true; a
        // missing attribute or a value of another type gives false.
        return (attribute?.Value as BooleanValue)?.Value == true;
    }

    private static bool GetBoolValue(IEnumerable<GetAttributeValues2Dto> attributes, string attributeName)
    {
        var attribute = attributes.FirstOrDefault(item => item.Name == attributeName);
        // bool.TryParse ignores case, so "True" or "true" gives true, while "1" or "yes" fails to
        // parse and gives false.
        return attribute != null && bool.TryParse(attribute.Value, out var result) && result;
    }

    private static Guid GetGuidValue(IEnumerable<ITechObjectAttribute> attributes, string attributeName)
    {
        var value = GetStringValue(attributes, attributeName);
        // A missing attribute yields an empty string, so it falls to Guid.Empty without a parse
        // attempt; text such as "abc" fails the parse and also gives Guid.Empty.
        if (!string.IsNullOrEmpty(value) && Guid.TryParse(value, out Guid guid))
            return guid;
        return Guid.Empty;
    }

    private static Guid GetGuidValue(IEnumerable<GetAttributeValues2Dto> attributes, string attributeName)
    {
        var value = GetStringValue(attributes, attributeName);
        if (!string.IsNullOrEmpty(value) && Guid.TryParse(value, out Guid guid))
            return guid;
        return Guid.Empty;
    }

    private static string GetStringValue(IEnumerable<ITechObjectAttribute> attributes, string attributeName)
    {
        var attribute = attributes.FirstOrDefault(item => item.ObjectTypeAttribute.AttributeType.Name == attributeName);
        // Tries StringValue first, then TextValue; an attribute holding, say, a BooleanValue gives
        // an empty string, so the result is never null.
        return (attribute?.Value as StringValue)?.Value ?? (attribute?.Value as TextValue)?.Value ?? string.Empty;
    }

    private static string GetStringValue(IEnumerable<GetAttributeValues2Dto> attributes, string attributeName)
    {
        var attribute = attributes.FirstOrDefault(item => item.Name == attributeName);
        // A missing attribute or null value gives an empty string.
        return attribute?.Value ?? string.Empty;
    }

    #endregion

    #region ITechReportTemplatesRepositoryEntry Members

    /// <summary>
    /// Explicit interface members forward to the public properties, so both views return the same
    /// values.
    /// </summary>
    string ITechReportTemplatesRepositoryEntry.Caption => Caption;
    string ITechReportTemplatesRepositoryEntry.Code => Code;
    string ITechReportTemplatesRepositoryEntry.Form => Form;
    int ITechReportTemplatesRepositoryEntry.Id => Id;
    bool ITechReportTemplatesRepositoryEntry.IsApplicable => IsApplicable;
    bool ITechReportTemplatesRepositoryEntry.IsOperational => IsOperational;
    Guid ITechReportTemplatesRepositoryEntry.Key => Key;
    string ITechReportTemplatesRepositoryEntry.Name => Name;
    string ITechReportTemplatesRepositoryEntry.Standard => Standard;
    TechReportTemplatesRepositoryEntryDto ITechReportTemplatesRepositoryEntry.ToDto() => ToDto();

    #endregion
}
