// Stand-in for the maker's Welletec.ComplexValues.ComplexValueType enumeration, which no registry serves.
// The numbers are the attribute kinds the document-management server reports (the admin actions cast its
// AttrType to this enum): 0 is a kind it holds only as a blob, 1..6 are the kinds it holds itself
// (ImportModelAction.IsLoodsmanType), 21..29 are the blob-backed kinds that link and link-entry
// attributes write and read as Base64 of ToByteArray(). Other numbers are model-only kinds.
namespace Welletec.ComplexValues;

/// <summary>Kind of an attribute value.</summary>
public enum ComplexValueType
{
    /// <summary>No simple kind (the server holds the value as a blob).</summary>
    None = 0,

    /// <summary>Строковый атрибут.</summary>
    String = 1,
    /// <summary>Целочисленный атрибут.</summary>
    Integer = 2,
    Int = Integer,
    /// <summary>Дробный атрибут.</summary>
    Double = 3,
    /// <summary>Дата и время.</summary>
    DateTime = 4,
    /// <summary>Текст длинной строкой.</summary>
    Text = 5,
    /// <summary>Интервал дат.</summary>
    DateInterval = 6,

    /// <summary>Логический атрибут.</summary>
    Boolean = 7,
    Logical = Boolean,
    Checkbox = Boolean,
    Date = 8,
    Time = 9,
    TimeZone = 10,
    /// <summary>Measured quantity (a double with a unit).</summary>
    Measure = 11,
    MultilineString = 12,
    BlobString = 13,
    /// <summary>Шаблонная строка.</summary>
    TemplatedString = 14,
    /// <summary>Ссылка на объект.</summary>
    Object = 15,
    Calculated = 16,
    SystemBoolean = 17,

    // Blob-backed kinds 21..29.
    User = 21,
    /// <summary>Таблица.</summary>
    Table = 22,
    Image = 23,
    Mesh = 24,
    /// <summary>Форматированный документ MS Word.</summary>
    RichText = 25,
    /// <summary>Коллекция.</summary>
    Collection = 26,
    /// <summary>Финансовый показатель SailCost.</summary>
    FinancialData = 27,
    /// <summary>Финансовые расчеты SailCost.</summary>
    FinancialCalculations = 28,
    /// <summary>Файл.</summary>
    File = 29,

    // Reference-like kinds that object attributes write and read as blobs.
    List = 30,
    Link = 31,
    Group = 32,
    Role = 33,
    Equipment = 34,
    Status = 35,
    Document = 36,
    Person = 37,
    Organization = 38,
}
