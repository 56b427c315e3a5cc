namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Входные данные для добавления объекта в чек-аут.
    /// </summary>
    public partial class AddToCheckOutInputDto
    {
        /// <summary>
        /// Gets or sets ID версии объекта.
        /// </summary>
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        /// <summary>
        /// Gets or sets Добавлять вложенные объекты или нет.
        /// </summary>
        [JsonPropertyName("isRoot")]
        public bool IsRoot { get; set; }
    }
}
