namespace Welletec.Vertical.Web;

/// <summary>
/// Форматы, в которых сохраняются документы комплекта.
/// </summary>
[Flags]
public enum ReportSavingFileFormats
{
    Vrp = 1,
    Pdf = 2,
    All = Vrp | Pdf,
}
