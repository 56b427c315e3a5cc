// Stand-in for the reference-data server's routes under api/v1/... that the product calls: the
// units of measurement, which the web server's UnitsDirectoryManager reads into
// stubs/Welletec.Measurements' UnitsDirectory, and the classifier look-ups of PolynomClient
// (Welletec.Vertical.Loodsman/src/Polynom). A look-up that finds nothing answers 200 with an
// empty body, which the client reads as null.
namespace StandInServer.ReferenceData;

public static class ReferenceDataRoutes
{
    public static WebApplication MapReferenceData(this WebApplication app)
    {
        // Body {"StorageConfiguration": "<database>"}; the stand-in has one store, so every
        // configuration gets the same units: [{"id": "<guid>", ...}].
        app.MapPost("/api/v1/measure/get-all", (StandInState state) =>
        {
            lock (state.Sync)
                return Results.Json(state.MeasurementUnits, StandInState.JsonOptions);
        });

        // The object at the location: {objectId, typeId, name, path: [{typeId, objectId}] (its ancestors from the root)}.
        app.MapGet("/api/v1/ClassificationObject/get-by-location", (string location, StandInState state) =>
            Find(state, location, null) is { } found
                ? Results.Ok(new { objectId = found.Item.ObjectId, typeId = found.Item.TypeId, name = found.Item.Name, path = found.Path })
                : Results.Ok());

        // The group of elements or the catalog at the location: {typeId, objectId}.
        app.MapGet("/api/v1/ElementGroup/get-by-location", (string location, StandInState state) =>
            Find(state, location, "group") is { } found ? Results.Ok(new ObjectIdentifier(found.Item.TypeId, found.Item.ObjectId)) : Results.Ok());
        app.MapGet("/api/v1/ElementCatalog/get-by-location", (string location, StandInState state) =>
            Find(state, location, "catalog") is { } found ? Results.Ok(new ObjectIdentifier(found.Item.TypeId, found.Item.ObjectId)) : Results.Ok());

        // Body {owner: {typeId, objectId}, concepts: [{absoluteCode}]}: whether the owner realizes every concept.
        app.MapPost("/api/v1/Owner/realizes", (RealizesRequest body, StandInState state) =>
        {
            lock (state.Sync)
            {
                var owner = state.Classifier.FirstOrDefault(item => item.Item.TypeId == body.Owner.TypeId && item.Item.ObjectId == body.Owner.ObjectId).Item;
                return owner is not null && body.Concepts.All(concept => owner.Concepts.Contains(concept.AbsoluteCode));
            }
        });
        return app;
    }

    private static (ClassifierSeed Item, List<ObjectIdentifier> Path)? Find(StandInState state, string location, string? kind)
    {
        lock (state.Sync)
            return state.Classifier.Where(item => item.Item.Location == location && (kind is null || item.Item.Kind == kind))
                .Select(item => ((ClassifierSeed, List<ObjectIdentifier>)?)item).FirstOrDefault();
    }

    public record RealizesRequest(ObjectIdentifier Owner, List<ConceptCode> Concepts);

    public record ConceptCode(string AbsoluteCode);
}
