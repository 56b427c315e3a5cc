using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Name and value pair of a report template attribute, both strings.
    /// </summary>
    public interface ITechReportTemplateAttributeValue
    {
        string Name { get; }
        string Value { get; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechReportTemplateAttributeValueDto ToDto();
    }
}
