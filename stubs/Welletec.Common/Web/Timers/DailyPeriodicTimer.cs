// Stand-in for the maker's Welletec.Common daily timer, which no registry serves.
namespace Welletec.Common.Web.Timers;

/// <summary>A timer that ticks once a day, at local midnight.</summary>
public class DailyPeriodicTimer
{
    /// <summary>Waits until the next local midnight; true then. Cancellation throws, as PeriodicTimer's does.</summary>
    public async ValueTask<bool> WaitForNextTickAsync(CancellationToken cancellationToken)
    {
        var now = DateTime.Now;
        await Task.Delay(now.Date.AddDays(1) - now, cancellationToken);
        return true;
    }
}
