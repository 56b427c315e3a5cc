/*
 * Read-only description of one report template repository entry. ITechReportTemplatesRepository
 * looks entries up by its integer Id, Guid Key or Name, and the entry converts to the DTO that Add
 * and Update accept.
 */
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    public interface ITechReportTemplatesRepositoryEntry
    {
        int Id { get; }
        Guid Key { get; }
        string Name { get; }
        bool IsApplicable { get; }
        bool IsOperational { get; }
        string Code { get; }
        string Caption { get; }
        string Form { get; }
        string Standard { get; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechReportTemplatesRepositoryEntryDto ToDto();
    }
}
