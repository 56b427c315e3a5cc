/*
 * Holds one linked-object record read from JSON; System.Text.Json matches each key named in
 * JsonPropertyName to its property, and a key missing from the payload leaves its property at its
 * default.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetAllLinkedObjectsOutputDto
{
    [JsonPropertyName("idVersion")]
    public int IdVersion { get; set; }

    [JsonPropertyName("idObjectType")]
    public int IdObjectType { get; set; }

    [JsonPropertyName("idState")]
    public int IdState { get; set; }

    /// <summary>
    /// null! only silences nullability warnings: Product, Version and LabelName are still null at
    /// runtime when their keys are missing.
    /// </summary>
    [JsonPropertyName("product")]
    public string Product { get; set; } = null!;

    [JsonPropertyName("version")]
    public string Version { get; set; } = null!;

    /// <summary>
    /// A JSON null is accepted here and kept as null, while the plain int fields make
    /// deserialization throw on it.
    /// </summary>
    [JsonPropertyName("idLock")]
    public int? IdLock { get; set; }

    [JsonPropertyName("accessLevel")]
    public int AccessLevel { get; set; }

    [JsonPropertyName("compatibilityField")]
    public int CompatibilityField { get; set; }
    [JsonPropertyName("labelName")]
    public string LabelName { get; set; } = null!;
    [JsonPropertyName("used")]
    public int Used { get; set; }
    [JsonPropertyName("parentAccessDenied")]
    public int ParentAccessDenied { get; set; }
    [JsonPropertyName("parentLockDenied")]
    public int ParentLockDenied { get; set; }
}
