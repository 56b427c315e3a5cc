// Stand-in for the maker's documents package essentials (Welletec.Reports.Builder.ComplectEssentials),
// which no registry serves: the list of a package's pages with their numbers and change status,
// kept between builds as JSON in a format of this stand-in.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Reports.Builder;

public class ComplectEssentials
{
    public List<ComplectEssentialsPage> Pages { get; init; } = [];

    public static ComplectEssentials Parse(Stream stream) =>
        JsonSerializer.Deserialize<ComplectEssentials>(stream, ReportsJson.Options) ?? new();

    public void Save(Stream stream) => JsonSerializer.Serialize(stream, this, ReportsJson.Options);
}

/// <summary>One page of a documents package.</summary>
public class ComplectEssentialsPage
{
    public string Id { get; init; } = string.Empty;

    /// <summary>Id of the changes list the page is counted in: the id of its report's template.</summary>
    public string ChangesListId { get; init; } = string.Empty;

    /// <summary>Number of the page in its report.</summary>
    public string PageNumber { get; init; } = string.Empty;

    /// <summary>Number of the page through the package.</summary>
    public string PageThroughNumber { get; init; } = string.Empty;

    public ComplectEssentialsPageStatus Status { get; init; }

    /// <summary>True for pages of operational reports (template attribute "IsOperational").</summary>
    public bool IsOperational { get; init; }

    /// <summary>SourceId of the first object the page lists.</summary>
    public string MainObjectId { get; init; } = string.Empty;

    /// <summary>Hash of the page's text, to tell changed pages on the next build.</summary>
    [JsonInclude]
    internal string Hash { get; init; } = string.Empty;
}

/// <summary>Status of a page against the previous build of the package.</summary>
public enum ComplectEssentialsPageStatus
{
    New,
    Unchanged,
    Changed,
}
