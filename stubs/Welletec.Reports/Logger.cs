// Stand-in for the maker's report engine logger (Welletec.Reports.Logger), which no registry serves.
namespace Welletec.Reports;

/// <summary>Logger of one report build; its entries reach LoggerBase.EntryAdded.</summary>
public class Logger : LoggerBase
{
    public Logger() : base("Reports")
    {
    }
}
