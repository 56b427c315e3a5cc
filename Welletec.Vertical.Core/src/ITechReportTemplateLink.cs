/*
 * Read-only view of a report template attached by Guid key and name, with attribute values, a
 * reshuffle flag and integer lists of excluded and reissued operations, convertible to a DTO.
 */
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    public interface ITechReportTemplateLink
    {
        Guid Key { get; }
        string Name { get; }
        bool Reshuffle { get; }
        IEnumerable<ITechReportTemplateAttributeValue> Attributes { get; }
        List<int> ExcludedOperations { get; }
        bool IsReissued { get; }
        List<int> ReissuedOperations { get; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechReportTemplateLinkDto ToDto();
    }
}
