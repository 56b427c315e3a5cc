// Part of the stand-in for the common server: the routes of its profile store, as ProfilesClient
// (stubs/Welletec.Common, which describes the data model) calls them. A profile is a tree of nodes
// kept in StandInState; a path goes through the first child of each name.
using Welletec.Common.Web.DataModels;

namespace StandInServer.Common;

public static class ProfileRoutes
{
    public static void MapProfiles(this WebApplication app)
    {
        var profiles = app.MapGroup("/api/v1/profiles");
        var nodes = app.MapGroup("/api/v1/profile-nodes/{nodeId:guid}");
        foreach (var group in new[] { profiles, nodes })
            group.AddEndpointFilter(async (context, next) =>
                await context.HttpContext.RequestServices.GetRequiredService<TokenService>().ValidateAsync(context.HttpContext.Request) is null
                    ? Results.Unauthorized()
                    : await next(context));

        profiles.MapPost("/open", (OpenProfileRequestDto body, StandInState state) =>
        {
            lock (state.Sync)
                return state.Profiles.TryGetValue((body.ApplicationId, body.UserId), out var root) ? Results.Ok(new ProfileDto { Id = root.Id }) : Results.NotFound();
        });

        profiles.MapPost("/{profileId:guid}/nodes/find", (Guid profileId, ProfileNodePathDto body, StandInState state) =>
            WithNode(state, profileId, root =>
            {
                var node = root;
                foreach (var name in body.Path)
                {
                    var child = node.Children.FirstOrDefault(item => item.Name == name);
                    if (child is null)
                        return Results.NotFound();
                    node = child;
                }
                return Results.Ok(ToDto(node));
            }));

        profiles.MapPost("/{profileId:guid}/nodes/ensure", (Guid profileId, ProfileNodePathDto body, StandInState state) =>
            WithNode(state, profileId, root => Results.Ok(ToDto(body.Path.Aggregate(root, (node, name) => EnsureChild(state, node, name))))));

        nodes.MapPost("/children/get-all", (Guid nodeId, StandInState state) =>
            WithNode(state, nodeId, node => Results.Ok(node.Children.Select(ToDto).ToList())));

        nodes.MapPost("/children/add", (Guid nodeId, ProfileNodeDto body, StandInState state) =>
            WithNode(state, nodeId, node =>
            {
                var child = state.AddProfileNode(body.Name);
                node.Children.Add(child);
                return Results.Ok(ToDto(child));
            }));

        nodes.MapPost("/children/ensure", (Guid nodeId, ProfileNodeDto body, StandInState state) =>
            WithNode(state, nodeId, node => Results.Ok(ToDto(EnsureChild(state, node, body.Name)))));

        nodes.MapPost("/children/clear", (Guid nodeId, StandInState state) =>
            WithNode(state, nodeId, node =>
            {
                node.Children.ForEach(child => Forget(state, child));
                node.Children.Clear();
                return Results.NoContent();
            }));

        nodes.MapPost("/parameters/get-all", (Guid nodeId, StandInState state) =>
            WithNode(state, nodeId, node => Results.Ok(node.Parameters.Select(Copy).ToList())));

        nodes.MapPost("/parameters/add", (Guid nodeId, ProfileParameterDto body, StandInState state) =>
            WithNode(state, nodeId, node =>
            {
                if (node.Parameters.Any(item => item.Name == body.Name))
                    return Results.Conflict();
                node.Parameters.Add(body);
                return Results.Ok(Copy(body));
            }));

        nodes.MapPost("/parameters/ensure", (Guid nodeId, ProfileParameterDto body, StandInState state) =>
            WithNode(state, nodeId, node =>
            {
                var parameter = node.Parameters.FirstOrDefault(item => item.Name == body.Name);
                if (parameter is null)
                    node.Parameters.Add(parameter = body);
                return Results.Ok(Copy(parameter));
            }));

        nodes.MapPost("/parameters/set-value", (Guid nodeId, ProfileParameterDto body, StandInState state) =>
            WithNode(state, nodeId, node =>
            {
                var parameter = node.Parameters.FirstOrDefault(item => item.Name == body.Name);
                if (parameter is null)
                    return Results.NotFound();
                parameter.Value = body.Value;
                return Results.NoContent();
            }));
    }

    /// <summary>Runs the action on the node (or profile root) with the id under the state's lock; 404 when there is none.</summary>
    private static IResult WithNode(StandInState state, Guid id, Func<ProfileNodeState, IResult> action)
    {
        lock (state.Sync)
            return state.ProfileNodes.TryGetValue(id, out var node) ? action(node) : Results.NotFound();
    }

    private static ProfileNodeState EnsureChild(StandInState state, ProfileNodeState node, string name)
    {
        var child = node.Children.FirstOrDefault(item => item.Name == name);
        if (child is null)
            node.Children.Add(child = state.AddProfileNode(name));
        return child;
    }

    private static void Forget(StandInState state, ProfileNodeState node)
    {
        state.ProfileNodes.Remove(node.Id);
        node.Children.ForEach(child => Forget(state, child));
    }

    /// <summary>A copy to answer with: the answer is written after the lock is released.</summary>
    private static ProfileParameterDto Copy(ProfileParameterDto parameter) => new() { Name = parameter.Name, Value = parameter.Value, ValueType = parameter.ValueType };

    private static ProfileNodeDto ToDto(ProfileNodeState node) => new() { Id = node.Id, Name = node.Name };
}
