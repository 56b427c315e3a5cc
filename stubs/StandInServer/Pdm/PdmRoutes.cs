// Stand-in for the document-management (PDM) server that the clients of Welletec.Vertical.Loodsman call, under api/v4/...
// The area is added here: its routes in MapPdm, its state in a partial part of StandInState filled
// in the partial method LoadPdm from seed files in Seed/Pdm/ (see the comment at the top of Program.cs).
// Every call carries the headers of that client's HttpClient: authorization (a token of the common
// stand-in, naming the user), x-loodsman-db-name (the seeded database) and, after clone-session,
// web-loodsman-session. Queries come as the client writes them (bools True/False, lists comma-joined or
// as repeated keys); bodies are JSON with the keys of its DTOs, which the answers use too. A
// failure is a 4xx/5xx with a ProblemDetails body; a list is answered [] when empty.
// This file: the call handling and the Auth and CheckOut routes; the other areas are in
// PdmRoutes.*.cs.
using System.Globalization;
using Microsoft.IdentityModel.JsonWebTokens;
using StandInServer.Common;
using Welletec.Vertical.Loodsman;

namespace StandInServer.Pdm;

public static partial class PdmRoutes
{
    public static WebApplication MapPdm(this WebApplication app)
    {
        var api = app.MapGroup("/api/v4");
        MapCheckOut(api);
        MapMetadata(api);
        MapObjectInfo(api);
        MapEditObject(api);
        MapOther(api);
        // Anything else under api/v4 is not a route of this server.
        api.Map("{**path}", (HttpContext context) => Problem(404, $"No route {context.Request.Method} {context.Request.Path}."));
        return app;
    }

    private static void MapCheckOut(RouteGroupBuilder api)
    {
        // A new session of the caller's user, in the master; later calls name it in web-loodsman-session.
        api.Post("Auth/clone-session", call =>
        {
            var session = new PdmSession { Id = Guid.NewGuid().ToString("N"), UserId = call.User.Id };
            call.Pdm.Sessions[session.Id] = session;
            return session.Id;
        });

        // The seeded database first, then the others of database.json.
        api.Get("Auth/databases", call => call.Pdm.Database.Others.Prepend(call.Pdm.Database.Name).Select(name => new DatabaseOutputDto { Name = name }).ToList());

        // A new checkout holding the named version (locked by it), or an empty one when no type is named; its id as a string.
        api.Get("CheckOut/check-out", call =>
        {
            var root = string.IsNullOrEmpty(call.Query("typeName")) ? null : call.FindVersion(call.Query("typeName"), call.Query("productName"), call.Query("versionNumber"));
            if (root is not null)
                call.Writable(root);
            var checkout = new PdmCheckout { Id = call.Pdm.NewId(), UserId = call.User.Id, Created = DateTime.UtcNow, Description = root?.Product ?? string.Empty };
            if (root is not null)
            {
                checkout.Roots.Add(root.Id);
                call.Pdm.SetLock(root.Id, checkout.Id);
            }
            checkout.Data = call.Pdm.Master.Clone();
            checkout.Original = call.Pdm.Master.Clone();
            call.Pdm.Checkouts[checkout.Id] = checkout;
            return checkout.Id.ToString();
        });

        // 0 connected, 1 already connected, 2 no such checkout.
        api.Get("CheckOut/connect-to-check-out", call =>
        {
            if (!int.TryParse(call.Query("checkOutName"), out var id) || !call.Pdm.Checkouts.ContainsKey(id))
                return 2;
            if (call.Session.CheckoutId == id)
                return 1;
            call.Session.CheckoutId = id;
            return 0;
        });

        api.Post("CheckOut/disconnect-check-out", call =>
        {
            call.FindCheckout(call.Body<CheckOutInDbInputDto>().CheckOutName);
            call.Session.CheckoutId = 0;
            return null;
        });

        // Saves the checkout's changes into the master and ends it.
        api.Post("CheckOut/check-in-2", call =>
        {
            var checkout = call.FindCheckout(call.Body<CheckOutInDbInputDto>().CheckOutName);
            call.Pdm.Master.Merge(checkout.Original, checkout.Data);
            EndCheckout(call.Pdm, checkout);
            return null;
        });

        // Saves the checkout's changes into the master; the checkout goes on.
        api.Post("CheckOut/save-changes-2", call =>
        {
            var checkout = call.FindCheckout(call.Body<CheckOutInDbInputDto>().CheckOutName);
            call.Pdm.Master.Merge(checkout.Original, checkout.Data);
            checkout.Original = checkout.Data.Clone();
            return null;
        });

        // Ends the checkout, its changes dropped.
        api.Post("CheckOut/cancel-check-out-2", call =>
        {
            EndCheckout(call.Pdm, call.FindCheckout(call.Body<CheckOutInDbInputDto>().CheckOutName));
            return null;
        });

        api.Get("CheckOut/current-check-out", call => call.Checkout?.Id.ToString() ?? string.Empty);

        // Locks the version in the session's checkout (IsRoot: one of its roots).
        api.Post("CheckOut/add-to-check-out", call =>
        {
            var body = call.Body<AddToCheckOutInputDto>();
            var checkout = call.Checkout ?? throw PdmStore.Bad("The session is not connected to a checkout.");
            var version = call.Version(body.IdVersion);
            call.Writable(version);
            call.Pdm.SetLock(version.Id, checkout.Id);
            if (body.IsRoot && !checkout.Roots.Contains(version.Id))
                checkout.Roots.Add(version.Id);
            return null;
        });

        api.Put("CheckOut/{id:int}/name", call =>
        {
            call.FindCheckout(call.Route("id")).Description = call.Body<RenameCheckoutInputDto>().NewName;
            return null;
        });

        // Frees the version from its checkout (nothing to do when it is free).
        api.Post("CheckOut/unlock-object", call =>
        {
            var version = call.Version(call.Body<UnlockObjectInputDto>().IdVersion);
            call.Writable(version);
            call.Pdm.SetLock(version.Id, 0);
            return null;
        });
    }

    /// <summary>Removes the checkout: its versions are freed and its sessions are back in the master.</summary>
    private static void EndCheckout(PdmStore pdm, PdmCheckout checkout)
    {
        pdm.Checkouts.Remove(checkout.Id);
        foreach (var data in pdm.AllData())
            foreach (var version in data.Versions.Values.Where(item => item.IdLock == checkout.Id))
                version.IdLock = 0;
        foreach (var session in pdm.Sessions.Values.Concat(pdm.DefaultSessions.Values).Where(item => item.CheckoutId == checkout.Id))
            session.CheckoutId = 0;
    }

    #region Call handling

    private static void Get(this RouteGroupBuilder api, string pattern, Func<PdmCall, object?> action) => api.MapGet(pattern, Handle(action));

    private static void Post(this RouteGroupBuilder api, string pattern, Func<PdmCall, object?> action) => api.MapPost(pattern, Handle(action));

    private static void Put(this RouteGroupBuilder api, string pattern, Func<PdmCall, object?> action) => api.MapPut(pattern, Handle(action));

    private static void Delete(this RouteGroupBuilder api, string pattern, Func<PdmCall, object?> action) => api.MapDelete(pattern, Handle(action));

    /// <summary>
    /// Checks the token, reads the body (JSON or a form), then runs the action under the state's
    /// lock. The action's result is the answer: an IResult as it is, null as an empty 200, any
    /// other value as JSON.
    /// </summary>
    private static Delegate Handle(Func<PdmCall, object?> action) => async (HttpContext context, StandInState state, TokenService tokens) =>
    {
        var request = context.Request;
        var token = await tokens.ValidateAsync(request);
        if (token is null)
            return Problem(401, "The access token is missing or not valid.");
        IFormCollection? form = null;
        string? body = null;
        if (request.HasFormContentType)
            form = await request.ReadFormAsync();
        else
            body = await new StreamReader(request.Body).ReadToEndAsync();
        lock (state.Sync)
        {
            try
            {
                var result = action(new PdmCall(state, request, token, body, form));
                return result as IResult ?? (result is null ? Results.Ok() : Results.Json(result, StandInState.JsonOptions));
            }
            catch (PdmException ex)
            {
                return Problem(ex.Status, ex.Message);
            }
            catch (Exception ex)
            {
                return Problem(500, ex.Message);
            }
        }
    };

    private static IResult Problem(int status, string title) => Results.Problem(title: title, statusCode: status);

    #endregion
}

/// <summary>One call: who makes it, in which session and on which data (the master or the session's checkout), with its query and body.</summary>
public sealed class PdmCall
{
    private readonly string? _Body;

    public PdmCall(StandInState state, HttpRequest request, JsonWebToken token, string? body, IFormCollection? form)
    {
        var pdm = state.Pdm;
        State = state;
        Pdm = pdm;
        Request = request;
        _Body = body;
        Form = form;
        var database = request.Headers["x-loodsman-db-name"].ToString();
        if (!string.Equals(database, pdm.Database.Name, StringComparison.OrdinalIgnoreCase))
            throw new PdmException(404, $"No database is named '{database}'.");
        var userId = Guid.TryParse(token.GetClaim("nameidentifier").Value, out var guid) ? guid : Guid.Empty;
        User = pdm.Organization.Users.FirstOrDefault(item => item.SsoGuid == userId)
               ?? throw new PdmException(403, $"The user {userId} is not a user of the database '{pdm.Database.Name}'.");
        // Cloning twice on one HttpClient sends the header twice: the last session is the current one.
        var sessionId = string.Join(',', request.Headers["web-loodsman-session"].ToArray()).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).LastOrDefault();
        if (sessionId is null)
        {
            if (!pdm.DefaultSessions.TryGetValue(token.EncodedToken, out var session))
                pdm.DefaultSessions[token.EncodedToken] = session = new PdmSession { Id = string.Empty, UserId = User.Id };
            Session = session;
        }
        else if (!pdm.Sessions.TryGetValue(sessionId, out var session) || session.UserId != User.Id)
            throw new PdmException(401, $"No session of the user has id '{sessionId}'.");
        else
            Session = session;
        Checkout = pdm.Checkouts.GetValueOrDefault(Session.CheckoutId);
        // What the checkout did not touch is read from the master as it is now.
        Checkout?.Refresh(pdm.Master);
        Data = Checkout?.Data ?? pdm.Master;
    }

    /// <summary>The whole stand-in's state: the reference-data classifier is read by create-bo-object.</summary>
    public StandInState State { get; }
    public PdmStore Pdm { get; }
    public HttpRequest Request { get; }
    public IFormCollection? Form { get; }
    public PdmUserSeed User { get; }
    public PdmSession Session { get; }
    /// <summary>The checkout the session is connected to, if any.</summary>
    public PdmCheckout? Checkout { get; }
    /// <summary>The data the call reads and changes: its checkout's copy or the master.</summary>
    public PdmData Data { get; }

    public T Body<T>()
    {
        try
        {
            return System.Text.Json.JsonSerializer.Deserialize<T>(string.IsNullOrWhiteSpace(_Body) ? "null" : _Body, StandInState.JsonOptions)
                   ?? throw PdmStore.Bad("The request has no body.");
        }
        catch (System.Text.Json.JsonException ex)
        {
            throw PdmStore.Bad($"The request body is not a {typeof(T).Name}: {ex.Message}");
        }
    }

    public string Query(string name) => Request.Query[name].ToString();

    public int Int(string name) => int.TryParse(Query(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;

    public bool Bool(string name) => bool.TryParse(Query(name), out var value) && value;

    /// <summary>The ints of a query key, given comma-joined or as repeated keys.</summary>
    public List<int> Ints(string name) => Request.Query[name].SelectMany(item => Ids(item ?? string.Empty)).ToList();

    /// <summary>The ids of a comma-joined list.</summary>
    public static List<int> Ids(string text) => text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
        .Select(item => int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : throw PdmStore.Bad($"'{item}' is not an id."))
        .ToList();

    public int Route(string name) => int.Parse(Request.RouteValues[name]?.ToString() ?? "0", CultureInfo.InvariantCulture);

    public PdmVersion Version(int id) => Data.Versions.GetValueOrDefault(id) ?? throw PdmStore.NotFound($"No object version has id {id}.");

    public PdmLink Link(int id) => Data.Links.GetValueOrDefault(id) ?? throw PdmStore.NotFound($"No link has id {id}.");

    public PdmEntry Entry(int id) => Data.Entries.GetValueOrDefault(id) ?? throw PdmStore.NotFound($"No link entry has id {id}.");

    public PdmCheckout FindCheckout(string name) =>
        int.TryParse(name, out var id) ? FindCheckout(id) : throw PdmStore.NotFound($"No checkout is named '{name}'.");

    public PdmCheckout FindCheckout(int id) => Pdm.Checkouts.GetValueOrDefault(id) ?? throw PdmStore.NotFound($"No checkout has id {id}.");

    /// <summary>The versions of a product of a type, oldest first.</summary>
    public List<PdmVersion> Family(int typeId, string product) =>
        Data.Versions.Values.Where(item => item.TypeId == typeId && item.Product == product).OrderBy(item => item.Id).ToList();

    public PdmVersion FindVersion(string typeName, string product, string version)
    {
        var type = Pdm.Type(typeName);
        return Family(type.Id, product).FirstOrDefault(item => item.Version == version)
               ?? throw PdmStore.NotFound($"No object '{product}' of the type '{typeName}' has the version '{version}'.");
    }

    /// <summary>Refuses a change of a version that another checkout holds.</summary>
    public void Writable(PdmVersion version)
    {
        if (version.IdLock != 0 && version.IdLock != Session.CheckoutId)
            throw new PdmException(409, $"The object '{version.Product}' (version {version.Id}) is locked in the checkout {version.IdLock}.");
    }

    /// <summary>The caller's access to the version: the highest right stored for him, his posts or his units (0 when none is); full (3) when the version stores no rights.</summary>
    public int Access(PdmVersion version) => version.Privileges.Count == 0 ? 3 : version.Privileges
        .Where(item => item.SubjectType switch { 0 => item.SubjectId == User.Id, 1 => User.Posts.Contains(item.SubjectId), 2 => User.Units.Contains(item.SubjectId), _ => false })
        .Select(item => item.Access).DefaultIfEmpty(0).Max();

    /// <summary>Marks the version changed by the caller.</summary>
    public void Touch(PdmVersion version) => version.Modified = DateTime.UtcNow;

    /// <summary>A new version (the first of its family unless <paramref name="parent"/> is given), created by the caller, in the caller's checkout.</summary>
    public PdmVersion AddVersion(PdmTypeSeed type, string product, string version, PdmStateSeed state, PdmVersion? parent)
    {
        var id = Pdm.NewId();
        var now = DateTime.UtcNow;
        var result = new PdmVersion
        {
            Id = id,
            TypeId = type.Id,
            Product = product,
            Version = version,
            MainId = parent?.MainId ?? id,
            ParentVersionId = parent?.Id ?? 0,
            StateId = state.Id,
            IdLock = Session.CheckoutId,
            CreatorId = User.Id,
            Created = now,
            Modified = now,
            Privileges = [new PdmPrivilege { SubjectType = 0, SubjectId = User.Id, Access = 3 }],
        };
        Data.Versions[id] = result;
        return result;
    }

    /// <summary>A new link, checked against the type links.</summary>
    public PdmLink AddLink(PdmVersion parent, PdmVersion child, PdmLinkTypeSeed linkType)
    {
        if (Pdm.TypeLink(parent.TypeId, child.TypeId, linkType.Id) is null)
            throw PdmStore.Bad($"Objects of the type '{Pdm.Type(parent.TypeId).Name}' can't be linked to objects of the type '{Pdm.Type(child.TypeId).Name}' by '{linkType.Name}'.");
        var link = new PdmLink { Id = Pdm.NewId(), LinkTypeId = linkType.Id, ParentId = parent.Id, ChildId = child.Id };
        Data.Links[link.Id] = link;
        return link;
    }

    public void RemoveLink(PdmLink link)
    {
        Data.Links.Remove(link.Id);
        foreach (var entry in Data.Entries.Values.Where(item => item.LinkId == link.Id).ToList())
            Data.Entries.Remove(entry.Id);
        foreach (var variant in Data.Variants.Values)
            variant.LinkIds.Remove(link.Id);
    }

    /// <summary>What a list shows of a value: its display value when it has one.</summary>
    public static string Shown(PdmValue value) => value.Display ?? value.Value;

    /// <summary>The attribute values of a version, the key attribute's (the product) among them.</summary>
    public List<(PdmAttributeSeed Attribute, PdmValue Value)> Values(PdmVersion version)
    {
        var type = Pdm.Type(version.TypeId);
        var result = version.Attributes.Select(item => (Pdm.Attribute(item.Key), item.Value)).ToList();
        if (!string.IsNullOrEmpty(type.KeyAttribute) && Pdm.Attributes.Any(item => item.Name == type.KeyAttribute))
            result.Insert(0, (Pdm.Attribute(type.KeyAttribute), new PdmValue { Value = version.Product }));
        return result;
    }

    /// <summary>Sets (or, value null, deletes) an attribute of a version; the key attribute renames the product.</summary>
    public void SetValue(PdmVersion version, string name, string? value, string unit)
    {
        Writable(version);
        var type = Pdm.Type(version.TypeId);
        Pdm.TypeAttribute(type, name);
        if (name == type.KeyAttribute)
            Rename(version, value ?? throw PdmStore.Bad("The key attribute can't be deleted."));
        else if (value is null)
            version.Attributes.Remove(name);
        else
            version.Attributes[name] = new PdmValue { Value = value, Unit = unit ?? string.Empty };
        Touch(version);
    }

    /// <summary>Gives a product (all versions of the family) a new name.</summary>
    public void Rename(PdmVersion version, string product)
    {
        if (product == version.Product)
            return;
        if (string.IsNullOrEmpty(product) || Family(version.TypeId, product).Count > 0)
            throw new PdmException(409, $"An object '{product}' of the type '{Pdm.Type(version.TypeId).Name}' exists already.");
        foreach (var item in Family(version.TypeId, version.Product))
        {
            Writable(item);
            item.Product = product;
            Touch(item);
        }
    }

    /// <summary>The text of a JSON value as sent in AttrValue: a string as it is, anything else as written.</summary>
    public static string Text(object? value) => value switch
    {
        null => string.Empty,
        System.Text.Json.JsonElement { ValueKind: System.Text.Json.JsonValueKind.String } element => element.GetString() ?? string.Empty,
        System.Text.Json.JsonElement { ValueKind: System.Text.Json.JsonValueKind.Null } => string.Empty,
        System.Text.Json.JsonElement element => element.GetRawText(),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty,
    };
}
