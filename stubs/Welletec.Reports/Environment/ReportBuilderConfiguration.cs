// Stand-in for the maker's report engine configuration (Welletec.Reports.Environment), which no
// registry serves. The configuration is stored as JSON, e.g. {"objectOutputFormat": "S1"}.
using System.Text.Json;

namespace Welletec.Reports.Environment;

/// <summary>Settings of the report builder kept in the repository.</summary>
public class ReportBuilderConfiguration
{
    /// <summary>Format in which object attribute values are output ("", "S" or "S1").</summary>
    public string ObjectOutputFormat { get; set; } = string.Empty;

    /// <summary>Reads the JSON form; empty text gives the defaults.</summary>
    public static ReportBuilderConfiguration FromJson(string json) =>
        string.IsNullOrWhiteSpace(json) ? new() : JsonSerializer.Deserialize<ReportBuilderConfiguration>(json, ReportsJson.Options) ?? new();
}
