/*
 * Extends the base report builder with an overload that wraps a vertical report context in a data
 * provider and starts the inherited asynchronous build with it.
 */
using System.Threading;
using System.Threading.Tasks;
using Welletec.Reports.Builder;

namespace Welletec.Vertical.Reports.Builder
{
    public class ReportBuilder : Welletec.Reports.Builder.ReportBuilder
    {
        public Task StartBuildAsync(ReportBuilderContext context, CancellationToken cancellationToken)
        {
            var dataProvider = new ReportBuilderDataProvider(context);

            return StartBuildAsync(dataProvider, cancellationToken);
        }
    }
}
