/*
 * Read-only result of a dynamic-rule check, returned by GetObjectDynamicStatus and exposed on each
 * dynamic link as DynamicModeStatus.
 */
using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    public interface ITechObjectDynamicModeStatus
    {
        public bool SatisfiesDynamicRule { get; }
        public IReadOnlyList<int> VersionIds { get; }
        public IReadOnlyList<string> Versions { get; }

        public TechObjectDynamicStatusDto ToDto();
    }
}
