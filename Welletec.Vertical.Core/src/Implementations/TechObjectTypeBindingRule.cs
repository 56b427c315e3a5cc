/*
 * Immutable binding rule holding a group string and a concept string copied from its DTO. ToDto
 * copies the same two strings back, so the pair survives a round trip unchanged.
 */
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechObjectTypeBindingRule : ITechObjectTypeBindingRule
    {
        public TechObjectTypeBindingRule(TechObjectTypeBindingRuleDto data)
        {
            Group = data.Group;
            Сoncept = data.Сoncept;
        }

        public string Group { get; }

        public string Сoncept { get; }

        public TechObjectTypeBindingRuleDto ToDto() => new()
        {
            Group = Group,
            Сoncept = Сoncept,
        };
    }
}
