using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Welletec.Vertical.Web.Server;

namespace Welletec.Vertical.Tests.WebServer;

/// <summary>
/// The server as its start builds it, with the sample config (Welletec.Vertical.Web.Server.config
/// beside the tests) on a free loopback port.
/// </summary>
public class ServerStartTests
{
    [Fact]
    public async Task HostDescribesItselfAndRefusesRequestsWithoutToken()
    {
        using var host = Program.CreateHostBuilder(["--urls", "http://127.0.0.1:0"]).Build();
        await host.StartAsync();
        try
        {
            var address = host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
            using var client = new HttpClient { BaseAddress = new Uri(address) };

            var description = await client.GetFromJsonAsync<JsonElement>("/api/description");
            Assert.Equal("6f1c1d2e-0000-4000-8000-000000000001", description.GetProperty("identifier").GetString());
            Assert.Equal("http://127.0.0.1:5100", description.GetProperty("commonServerAddress").GetString());

            // Public and internal controllers alike, both TechnologiesControllers and the admin actions.
            foreach (var path in new[] { "/api/model/get-all", "/api/technologies/get-all", "/api/client/technologies/get-all-in-work", "/api/admin/actions/get-all" })
                Assert.Equal(HttpStatusCode.Unauthorized, (await client.PostAsync(path, null)).StatusCode);
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public async Task MainStopsAtTheRefusedLicence()
    {
        // A started host would block Main until shut down: the timeout fails the test then.
        var exitCode = await Task.Run(() => Program.Main(["--urls", "http://127.0.0.1:0"])).WaitAsync(TimeSpan.FromMinutes(1));

        Assert.NotEqual(0, exitCode);
    }
}
