// Stand-in for the maker's licence client (Protect), which no registry serves, and for the licence
// server it talks to. There is no licence server here, so it ALWAYS refuses: Login and GetStatus
// return a failure status and no key, setting or environment variable changes that. ProtectStatus
// names success (Ok) only so that callers can compare against it; nothing here ever returns it.
namespace Welletec;

/// <summary>State of a product licence; the default value is a failure too.</summary>
public enum ProtectStatus
{
    /// <summary>No licence was found, or it failed its check.</summary>
    LicenseFailOrNotFound,
    /// <summary>The licence's count of uses could not be checked.</summary>
    NoLicenseParamCheckCount,
    /// <summary>The licence's time of use could not be checked.</summary>
    NoLicenseParamCheckTime,
    /// <summary>The licence period is over.</summary>
    LicensePeriodIsOver,
    /// <summary>All connections the licence allows are taken.</summary>
    NoFreeConnections,
    /// <summary>The licence was granted: never returned by this stand-in.</summary>
    Ok,
}

/// <summary>Client of the licence server for one product.</summary>
public class Protect
{
    /// <summary>The numbers name the product and its licence; no number can make the client succeed.</summary>
    public Protect(int productNumber, int licenseNumber)
    {
    }

    /// <summary>Asks for a licence: always refused, no licence server being reachable.</summary>
    public ProtectStatus Login() => GetStatus();

    /// <summary>The state of the licence: always a failure.</summary>
    public ProtectStatus GetStatus() => ProtectStatus.LicenseFailOrNotFound;

    /// <summary>Gives the licence back; none was ever taken.</summary>
    public void Logout()
    {
    }
}
