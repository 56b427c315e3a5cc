/*
 * JSON input for deleting a configuration variant: the item identifier plus an integer passed
 * under its long property name.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Удаление варианта конфигурации.
    /// </summary>
    public class DelConfigVariantInputDto
    {
        [JsonPropertyName("itemId")]
        public int ItemId { get; set; }

        [JsonPropertyName("objectConfigurationPassToParameterTypes")]
        public int ObjectConfigurationPassToParameterTypes { get; set; }
    }
}
