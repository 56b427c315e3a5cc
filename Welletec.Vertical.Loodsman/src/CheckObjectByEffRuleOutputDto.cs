namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Выходные данные для метода проверки соответствия объекта вариантному правилу.
    /// </summary>
    public partial class CheckObjectByEffRuleOutputDto
    {
        /// <summary>
        /// Gets or sets ID версии объекта.
        /// </summary>
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        /// <summary>
        /// Gets or sets ID строки правила.
        /// </summary>
        [JsonPropertyName("ruleStringId")]
        public int RuleStringId { get; set; }
    }
}
