// Part of the stand-in for the maker's report engine: the JSON settings of its file formats.
using System.Text.Json;

namespace Welletec.Reports;

internal static class ReportsJson
{
    /// <summary>camelCase names, read case-insensitively, written indented.</summary>
    internal static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web) { WriteIndented = true };
}
