/*
 * JSON body with an integer config id and a new config name that stays null unless set.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class RenameObjectConfigInputDto
    {
        [JsonPropertyName("configId")]
        public int ConfigId { get; set; }

        [JsonPropertyName("newConfigName")]
        public string NewConfigName { get; set; }
    }
}
