/*
 * Reports, as JSON, which owner's permissions were changed, as a common EntityDto, together with a
 * text describing the result.
 */
using System.Text.Json.Serialization;
using Welletec.Common.Web.DataModels;

namespace Welletec.Vertical.Web;

/// <summary>
/// Результат изменения разрешений одного владельца.
/// </summary>
public class UpdatePermissionsResponseDto
{
    [JsonPropertyName("owner")]
    public EntityDto Owner { get; set; } = new();

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;
}
