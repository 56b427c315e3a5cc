using System;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Administration
{
    /// <summary>
    /// Описание выполненияя параллельного действия
    /// </summary>
    public class ActionDto
    {
        /// <summary>
        /// Идентификатор действия
        /// </summary>
        [JsonPropertyName("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Имя действия
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
