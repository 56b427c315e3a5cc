/*
 * Describes one version in a list as read from camelCase JSON: numeric ids and codes, creation and
 * change timestamps, and display strings for name, version, label, owner and source organization.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetVersionListByMainIdOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        /// <summary>
        /// System.Text.Json reads these DateTimeOffset values from ISO 8601 strings.
        /// </summary>
        [JsonPropertyName("dateOfCreate")]
        public DateTimeOffset DateOfCreate { get; set; }

        [JsonPropertyName("stateId")]
        public int StateId { get; set; }

        [JsonPropertyName("revision")]
        public int Revision { get; set; }

        [JsonPropertyName("lockId")]
        public int LockId { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        [JsonPropertyName("label")]
        public int Label { get; set; }

        /// <summary>
        /// ParentVersionId is a plain int, so an absent value deserializes as 0.
        /// </summary>
        [JsonPropertyName("parentVersionId")]
        public int ParentVersionId { get; set; }

        /// <summary>
        /// OwnerUserId and SyncLastChangedDate are the only nullable value fields, so they accept a
        /// JSON null; a null for any other int or date field makes System.Text.Json throw.
        /// </summary>
        [JsonPropertyName("ownerUserId")]
        public int? OwnerUserId { get; set; }

        [JsonPropertyName("syncLastChangedDate")]
        public DateTimeOffset? SyncLastChangedDate { get; set; }

        [JsonPropertyName("lastChangedDate")]
        public DateTimeOffset LastChangedDate { get; set; }

        /// <summary>
        /// The string fields default to empty strings when the JSON omits them.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;

        [JsonPropertyName("labelName")]
        public string LabelName { get; set; } = string.Empty;

        [JsonPropertyName("ownerUserLogin")]
        public string OwnerUserLogin { get; set; } = string.Empty;

        [JsonPropertyName("ownerUserFullName")]
        public string OwnerUserFullName { get; set; } = string.Empty;

        [JsonPropertyName("sourceOrganizationName")]
        public string SourceOrganizationName { get; set; } = string.Empty;
    }
}
