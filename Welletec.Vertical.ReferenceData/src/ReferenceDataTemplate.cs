/*
 * Generic named group of items; a missing "item" key leaves an empty list rather than null.
 */
namespace Welletec.Vertical.ReferenceData;

public class ReferenceDataTemplate<T>
{
    [System.Text.Json.Serialization.JsonPropertyName("name")]
    public string? Name { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("item")]
    public List<T> Items { get; set; } = new();
}
