// Stand-in for the document-management (PDM) server that the clients of 006 call, under api/v4/...
// The area is added here: its routes in MapPdm, its state in a partial part of StandInState filled
// in the partial method LoadPdm from seed files in Seed/Pdm/ (see the comment at the top of Program.cs).
namespace StandInServer.Pdm;

public static class PdmRoutes
{
    public static WebApplication MapPdm(this WebApplication app) => app;
}
