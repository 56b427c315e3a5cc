namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Входные данные для метода проверки соответствия объекта вариантному правилу.
    /// </summary>
    public partial class CheckObjectByEffRuleInputDto
    {
        /// <summary>
        /// Gets or sets Имя типа объекта.
        /// </summary>
        [JsonPropertyName("typeName")]
        public string TypeName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя продукта.
        /// </summary>
        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Значения квик-параметров.
        /// </summary>
        [JsonPropertyName("quickParamValues")]
        public ICollection<object> QuickParamValues { get; set; } = new List<object>();

        /// <summary>
        /// Gets or sets ID правила.
        /// </summary>
        [JsonPropertyName("ruleId")]
        public int RuleId { get; set; }

        /// <summary>
        /// Gets or sets ID версии контекста.
        /// </summary>
        [JsonPropertyName("contextVersionId")]
        public int ContextVersionId { get; set; }
    }
}
