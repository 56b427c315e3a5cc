/*
 * Defines a tree node with an optional filter and child items.
 */
using System.Collections.Generic;

namespace Welletec.Vertical.Reports.Builder
{
    public interface IPresentationModelItem
    {
        string? Filter { get; }

        IEnumerable<IPresentationModelItem> Items { get; }
    }
}
