// Part of the stand-in for the document-management (PDM) server: its in-memory state. The metadata
// (types, attributes, states, link types, type links, organization, effectivity rules, the
// database) comes from Seed/Pdm/ and does not change; the objects live in the master PdmData and
// in the copies of the checkouts. A session (the default one of an access token, or one made by
// clone-session and named in the web-loodsman-session header) is in the master or connected to a
// checkout, and keeps the ids of load-ids and the use-current-config flag.
using StandInServer.Pdm;
using Welletec.Vertical.Loodsman;

namespace StandInServer
{
    public sealed partial class StandInState
    {
        /// <summary>The PDM server's state (Seed/Pdm/).</summary>
        public PdmStore Pdm { get; private set; } = new();

        partial void LoadPdm()
        {
            var pdm = Pdm;
            pdm.Database = ReadSeed<PdmDatabaseSeed>("Pdm/database.json");
            pdm.Attributes = ReadSeed<List<PdmAttributeSeed>>("Pdm/attributes.json");
            pdm.States = ReadSeed<List<PdmStateSeed>>("Pdm/states.json");
            pdm.Types = ReadSeed<List<PdmTypeSeed>>("Pdm/types.json");
            pdm.LinkTypes = ReadSeed<List<PdmLinkTypeSeed>>("Pdm/link-types.json");
            pdm.TypeLinks = ReadSeed<List<PdmTypeLinkSeed>>("Pdm/type-links.json");
            pdm.Organization = ReadSeed<PdmOrganizationSeed>("Pdm/organization.json");
            pdm.Effectivity = ReadSeed<PdmEffectivitySeed>("Pdm/effectivity.json");
            pdm.TypesAssociations = ReadSeed<List<TypeAssociationDto>>("Pdm/types-associations.json");
            foreach (var type in pdm.Types)
                type.ParentId = type.Parent is null ? null : pdm.Type(type.Parent).Id;
            foreach (var association in pdm.TypesAssociations)
                association.Id = pdm.Type(association.Name).Id;
        }
    }
}

namespace StandInServer.Pdm
{
    /// <summary>A call's failure: answered with the status and a ProblemDetails body whose title is the message.</summary>
    public class PdmException(int status, string title) : Exception(title)
    {
        public int Status { get; } = status;
    }

    public class PdmSession
    {
        public string Id { get; init; } = string.Empty;
        public int UserId { get; init; }
        /// <summary>The checkout the session is connected to, 0 in the master.</summary>
        public int CheckoutId { get; set; }
        public List<int> LoadedIds { get; set; } = [];
        public bool UseCurrentConfig { get; set; }
    }

    /// <summary>A checkout: its root objects and its copy of the data (Original: the master as the copy last took it, at creation, at the last save or at the last call).</summary>
    public class PdmCheckout
    {
        public int Id { get; init; }
        public int UserId { get; init; }
        public string Description { get; set; } = string.Empty;
        public DateTime Created { get; init; }
        public List<int> Roots { get; } = [];
        public PdmData Data { get; set; } = new();
        public PdmData Original { get; set; } = new();

        /// <summary>Takes the master as it is now, with the checkout's changes over it.</summary>
        public void Refresh(PdmData master)
        {
            var data = master.Clone();
            data.Merge(Original, Data);
            Data = data;
            Original = master.Clone();
        }
    }

    public class PdmStore
    {
        public PdmDatabaseSeed Database { get; set; } = new();
        public List<PdmAttributeSeed> Attributes { get; set; } = [];
        public List<PdmStateSeed> States { get; set; } = [];
        public List<PdmTypeSeed> Types { get; set; } = [];
        public List<PdmLinkTypeSeed> LinkTypes { get; set; } = [];
        public List<PdmTypeLinkSeed> TypeLinks { get; set; } = [];
        public PdmOrganizationSeed Organization { get; set; } = new();
        public PdmEffectivitySeed Effectivity { get; set; } = new();
        public List<TypeAssociationDto> TypesAssociations { get; set; } = [];

        public PdmData Master { get; } = new();
        public Dictionary<int, PdmCheckout> Checkouts { get; } = [];
        public Dictionary<string, PdmSession> Sessions { get; } = [];
        /// <summary>The session of the calls that name none, by their access token (one per login).</summary>
        public Dictionary<string, PdmSession> DefaultSessions { get; } = [];

        private int _LastId = 1000;

        /// <summary>A new id for anything the calls create (ids are never reused, whatever their kind).</summary>
        public int NewId() => ++_LastId;

        public static PdmException NotFound(string title) => new(404, title);

        public static PdmException Bad(string title) => new(400, title);

        public PdmTypeSeed Type(int id) => Types.FirstOrDefault(item => item.Id == id) ?? throw NotFound($"No type has id {id}.");

        public PdmTypeSeed Type(string name) => Types.FirstOrDefault(item => item.Name == name) ?? throw NotFound($"No type is named '{name}'.");

        public PdmStateSeed State(int id) => States.FirstOrDefault(item => item.Id == id) ?? throw NotFound($"No state has id {id}.");

        public PdmStateSeed State(string name) => States.FirstOrDefault(item => item.Name == name) ?? throw NotFound($"No state is named '{name}'.");

        public PdmAttributeSeed Attribute(string name) => Attributes.FirstOrDefault(item => item.Name == name) ?? throw NotFound($"No attribute is named '{name}'.");

        public PdmLinkTypeSeed LinkType(int id) => LinkTypes.FirstOrDefault(item => item.Id == id) ?? throw NotFound($"No link type has id {id}.");

        public PdmLinkTypeSeed LinkType(string name) => LinkTypes.FirstOrDefault(item => item.Name == name) ?? throw NotFound($"No link type is named '{name}'.");

        /// <summary>The master and the copies of the checkouts (a lock is no change of a checkout, so its original copy gets it too).</summary>
        public IEnumerable<PdmData> AllData() => new[] { Master }.Concat(Checkouts.Values.SelectMany(item => new[] { item.Data, item.Original }));

        /// <summary>Locks a version in a checkout (0: frees it), in the master and in every checkout's copy.</summary>
        public void SetLock(int versionId, int checkoutId)
        {
            foreach (var data in AllData())
                if (data.Versions.TryGetValue(versionId, out var version))
                    version.IdLock = checkoutId;
        }

        public PdmUserSeed User(int id) => Organization.Users.FirstOrDefault(item => item.Id == id) ?? new PdmUserSeed { Id = id };

        /// <summary>The states a type's objects may be in, the default one first.</summary>
        public List<PdmStateSeed> TypeStates(PdmTypeSeed type) => type.States.Select(item => State(item.Name)).ToList();

        /// <summary>The type link allowing a link of the link type from the parent type to the child type, if any.</summary>
        public PdmTypeLinkSeed? TypeLink(int parentTypeId, int childTypeId, int linkTypeId) =>
            TypeLinks.FirstOrDefault(item => Type(item.Parent).Id == parentTypeId && Type(item.Child).Id == childTypeId && LinkType(item.LinkType).Id == linkTypeId);

        /// <summary>The attribute of a link of the type link, checked to belong to it.</summary>
        public PdmAttributeSeed LinkAttribute(PdmData data, PdmLink link, string name)
        {
            var attribute = Attribute(name);
            var typeLink = TypeLink(data.Versions[link.ParentId].TypeId, data.Versions[link.ChildId].TypeId, link.LinkTypeId);
            if (typeLink?.Attributes.Any(item => item.Name == name) != true)
                throw Bad($"The link {link.Id} has no attribute '{name}'.");
            return attribute;
        }

        /// <summary>The attribute of an object of the type, checked to belong to the type.</summary>
        public PdmAttributeSeed TypeAttribute(PdmTypeSeed type, string name)
        {
            var attribute = Attribute(name);
            if (type.KeyAttribute != name && type.Attributes.All(item => item.Name != name))
                throw Bad($"The type '{type.Name}' has no attribute '{name}'.");
            return attribute;
        }
    }
}
