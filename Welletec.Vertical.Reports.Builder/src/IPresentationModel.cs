/*
 * Describes a named presentation model made of a sequence of items.
 */
using System.Collections.Generic;

namespace Welletec.Vertical.Reports.Builder
{
    public interface IPresentationModel
    {
        string Name { get; }

        IEnumerable<IPresentationModelItem> Items { get; }
    }
}
