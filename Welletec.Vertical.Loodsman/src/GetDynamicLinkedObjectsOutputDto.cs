/*
 * JSON row describing one object reached through a dynamic link. It gives the link, its type and
 * direction, and the object's type, main identifier and product. It also gives the version lists
 * and the linked version with its state, access level and lock.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Объект, связанный динамической связью; Versions и IdVersions - списки через запятую, LinkDirection не 0 - связь вверх.
    /// </summary>
    public class GetDynamicLinkedObjectsOutputDto
    {
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("linkTypeId")]
        public int LinkTypeId { get; set; }

        [JsonPropertyName("linkDirection")]
        public int LinkDirection { get; set; }

        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        /// <summary>
        /// The attribute binds JSON mainId to the property MainID, so the difference in casing does
        /// not affect deserialization.
        /// </summary>
        [JsonPropertyName("mainId")]
        public int MainID { get; set; }

        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        /// <summary>
        /// Versions is nullable, while IdVersions starts empty, so code reading Versions must
        /// handle null.
        /// </summary>
        [JsonPropertyName("versions")]
        public string? Versions { get; set; }

        [JsonPropertyName("idVersions")]
        public string IdVersions { get; set; } = string.Empty;

        [JsonPropertyName("passedVersions")]
        public int PassedVersions { get; set; }

        [JsonPropertyName("linkedVersionId")]
        public int LinkedVersionId { get; set; }

        [JsonPropertyName("idState")]
        public int IdState { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }
    }
}
