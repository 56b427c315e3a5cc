// Stand-in for the three servers the product calls and that can't be had here, in one ASP.NET Core
// program: the common server (Common/: login and tokens, products kits, profiles, organization),
// the document-management server (Pdm/, routes under api/v4/...) and the reference-data server
// (ReferenceData/, routes under api/v1/...). A plain stand-in: it holds the routes the product's
// clients call and keeps their data, nothing more.
//
// State and seed. All data lives in memory in one StandInState (State.cs), a singleton shared by
// the routes; a route that reads or changes it takes lock (state.Sync). StandInState is partial:
// each area adds its own members in its folder (Common/CommonState.cs, ReferenceData/...State.cs,
// Pdm/...) and fills them from its seed in its partial method LoadCommon/LoadReferenceData/LoadPdm,
// which the constructor calls. The seed is small JSON files under Seed/<area>/ (Seed/Common,
// Seed/ReferenceData, Seed/Pdm), copied beside the assembly and read once at start with
// state.ReadSeed<T>("<area>/<file>.json"); nothing is written back, so every start begins from
// the seed. Routes are mapped by one extension method per area (MapCommon, MapReferenceData,
// MapPdm). The RSA key pair that signs the tokens is in Keys/ (private.pem, public.pem). In the
// seeded products kit, "{self}" as a server address is answered as the address the request came
// to, so the kit points at this stand-in on whatever port it was bound to.
//
// Start: dotnet run --project stubs/StandInServer -- --urls http://127.0.0.1:5100
// In-process (tests): var app = StandIn.Build(["--urls", "http://127.0.0.1:0"]); await app.StartAsync();
// then app.Urls holds the bound address; await app.StopAsync() at the end.
using StandInServer.Common;
using StandInServer.Pdm;
using StandInServer.ReferenceData;

namespace StandInServer;

public static class StandIn
{
    /// <summary>Builds the stand-in with its routes and its state fresh from the seed; the caller starts it.</summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSingleton(new StandInState(Path.Combine(AppContext.BaseDirectory, "Seed")));
        builder.Services.AddSingleton(new TokenService(Path.Combine(AppContext.BaseDirectory, "Keys", "private.pem")));
        var app = builder.Build();
        app.MapCommon();
        app.MapReferenceData();
        app.MapPdm();
        return app;
    }

    public static void Main(string[] args) => Build(args).Run();
}
