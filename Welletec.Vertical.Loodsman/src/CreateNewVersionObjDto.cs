/*
 * JSON input for creating a new version of a named object of a given type. It carries the version
 * number text, the target state name and two integer options. All four strings start empty, so an
 * unset one is sent as an empty string rather than null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Создание новой версии; Group - номер увеличиваемой части номера версии.
    /// </summary>
    public class CreateNewVersionObjDto
    {
        [JsonPropertyName("typeName")]
        public string TypeName { get; set; } = string.Empty;

        [JsonPropertyName("productName")]
        public string ProductName { get; set; } = string.Empty;

        [JsonPropertyName("versionNumber")]
        public string VersionNumber { get; set; } = string.Empty;

        [JsonPropertyName("stateName")]
        public string StateName { get; set; } = string.Empty;

        [JsonPropertyName("params")]
        public int Params { get; set; }

        [JsonPropertyName("group")]
        public int Group { get; set; }
    }
}
