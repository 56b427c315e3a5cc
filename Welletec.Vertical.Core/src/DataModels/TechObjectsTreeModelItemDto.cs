/*
 * Recursive JSON shape of a tree node: each node holds a filter string and child nodes of the same
 * type. A leaf node has an empty Items list, and depth is limited only by the data.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    /// <summary>
    /// Класс-модель для сериализации TechObjectsTreeModelItem.
    /// </summary>
    public class TechObjectsTreeModelItemDto
    {
        [JsonPropertyName("filter")]
        public string Filter { get; set; } = string.Empty;

        [JsonPropertyName("items")]
        public List<TechObjectsTreeModelItemDto> Items { get; set; } = new();
    }
}
