namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Входные данные метода для проверки захвата файлов в выбранной базе данных.
    /// </summary>
    public partial class CheckOutInDbInputDto
    {
        /// <summary>
        /// Gets or sets Имя чек-аута.
        /// </summary>
        [JsonPropertyName("checkOutName")]
        public string CheckOutName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя базы данных.
        /// </summary>
        [JsonPropertyName("dbName")]
        public string DbName { get; set; } = string.Empty;
    }
}
