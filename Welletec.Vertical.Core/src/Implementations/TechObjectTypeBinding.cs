/*
 * Describes how an object type is bound: a binding type, an association type and a set of rules,
 * where each rule is a group string plus a concept string. The constructor builds rule objects
 * from the DTO. ToDto rebuilds the DTO by copying those two strings from every rule.
 */
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;
using Welletec.Vertical.Core.Model.General;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechObjectTypeBinding : ITechObjectTypeBinding
    {
        public TechObjectTypeBinding(TechObjectTypeBindingDto data, ITechObjectType owner)
        {
            ObjectType = owner;
            Type = data.Type;
            AssociationType = data.AssociationType;
            Rules = new TechEnumeration<ITechObjectTypeBindingRule>(data.Rules.Select(item => new TechObjectTypeBindingRule(item)));
        }

        public ITechObjectType ObjectType { get; }

        public TechObjectTypeBindingType Type { get; }

        public TechObjectTypeBindingAssociationType AssociationType { get; }

        public ITechEnumeration<ITechObjectTypeBindingRule> Rules { get; }

        /// <summary>
        /// Rule DTOs are built inline from Group and the concept property. For rules of type
        /// TechObjectTypeBindingRule this yields the same two fields as that rule's own ToDto.
        /// </summary>
        public TechObjectTypeBindingDto ToDto() => new()
        {
            AssociationType = AssociationType,
            Type = Type,
            Rules = Rules.Select(item => new TechObjectTypeBindingRuleDto() { Group = item.Group, Сoncept = item.Сoncept }).ToList(),
        };
    }
}
