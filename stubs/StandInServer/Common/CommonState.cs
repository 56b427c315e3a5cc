// Part of the stand-in for the common server (authentication, products kits, profiles,
// organization): its in-memory data, loaded from Seed/Common/.
using Welletec.Common.Web.DataModels;
using StandInServer.Common;

namespace StandInServer
{
    public sealed partial class StandInState
    {
        /// <summary>Users who can log in (Seed/Common/users.json).</summary>
        public List<UserSeed> Users { get; private set; } = [];

        /// <summary>Products kits (Seed/Common/products-kits.json); "{self}" in an address stands for the stand-in's own address.</summary>
        public List<ProductsKitDto> ProductsKits { get; private set; } = [];

        /// <summary>Moment of the products kits, in Unix milliseconds: the start.</summary>
        public long ProductsKitsTimestamp { get; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        /// <summary>Units and posts of the organization structure (Seed/Common/organization.json); the users are the other entities.</summary>
        public OrganizationSeed Organization { get; private set; } = new();

        /// <summary>Profiles by application and user (no user: the application's shared profile).</summary>
        public Dictionary<(Guid ApplicationId, Guid? UserId), ProfileNodeState> Profiles { get; } = [];

        /// <summary>Every node of every profile, the roots too, by id; a profile's id is the id of its root node.</summary>
        public Dictionary<Guid, ProfileNodeState> ProfileNodes { get; } = [];

        partial void LoadCommon()
        {
            Users = ReadSeed<List<UserSeed>>("Common/users.json");
            ProductsKits = ReadSeed<List<ProductsKitDto>>("Common/products-kits.json");
            Organization = ReadSeed<OrganizationSeed>("Common/organization.json");
            // Each application (Seed/Common/profiles.json) has a shared profile, holding the seed's
            // nodes, and an empty profile for each user.
            foreach (var application in ReadSeed<List<ProfileSeed>>("Common/profiles.json"))
            {
                var shared = Profiles[(application.ApplicationId, null)] = AddProfileNode(string.Empty);
                AddSeedNodes(shared, application.Nodes);
                foreach (var user in Users)
                    Profiles[(application.ApplicationId, user.Id)] = AddProfileNode(string.Empty);
            }
        }

        /// <summary>A new node, known by its id; the caller puts it into its parent.</summary>
        public ProfileNodeState AddProfileNode(string name)
        {
            var node = new ProfileNodeState { Id = Guid.NewGuid(), Name = name };
            ProfileNodes[node.Id] = node;
            return node;
        }

        private void AddSeedNodes(ProfileNodeState parent, List<ProfileNodeSeed> nodes)
        {
            foreach (var seed in nodes)
            {
                var node = AddProfileNode(seed.Name);
                node.Parameters.AddRange(seed.Parameters);
                parent.Children.Add(node);
                AddSeedNodes(node, seed.Nodes);
            }
        }
    }
}

namespace StandInServer.Common
{
    public class UserSeed
    {
        public Guid Id { get; set; }
        public string Login { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        /// <summary>Role ids, as 32 hex digits (e.g. the administrators' 8606e7b847e44cb6aa29f757e03492e8).</summary>
        public List<string> Roles { get; set; } = [];
    }

    public class OrganizationSeed
    {
        public List<NamedEntitySeed> Units { get; set; } = [];
        public List<NamedEntitySeed> Posts { get; set; } = [];
    }

    public class NamedEntitySeed
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }

    public class ProfileSeed
    {
        public Guid ApplicationId { get; set; }
        public string Name { get; set; } = string.Empty;
        public List<ProfileNodeSeed> Nodes { get; set; } = [];
    }

    public class ProfileNodeSeed
    {
        public string Name { get; set; } = string.Empty;
        public List<ProfileParameterDto> Parameters { get; set; } = [];
        public List<ProfileNodeSeed> Nodes { get; set; } = [];
    }

    /// <summary>A node of a profile: its children in the order they were added, its parameters (one per name).</summary>
    public class ProfileNodeState
    {
        public Guid Id { get; init; }
        public string Name { get; init; } = string.Empty;
        public List<ProfileNodeState> Children { get; } = [];
        public List<ProfileParameterDto> Parameters { get; } = [];
    }
}
