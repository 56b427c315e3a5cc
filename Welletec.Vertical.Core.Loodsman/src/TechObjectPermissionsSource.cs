/*
 * Reads and writes access rights on one technical object through the Loodsman client.
 * GetPermissions fetches users, posts, units and the object's privilege records at the same time.
 * It turns each record's numeric subject id into that subject's SSO GUID and drops records that
 * have no GUID. SetPermissions first resolves the requested SSO GUIDs to numeric subject ids,
 * collecting a warning for each one it cannot find. It then copies the resulting grants onto every
 * linked object version, capping each at that version's access level, and sends them all in one
 * GrantRightsForObjects2 call. The integer constants translate between Loodsman codes and
 * PermissionOwnerType and TechPermissions.
 */
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Loodsman;

// ReSharper disable CheckNamespace
namespace Welletec.Vertical.Core.Loodsman;
// ReSharper restore CheckNamespace

internal class TechObjectPermissionsSource : ITechObjectPermissionsSource
{
    /// <summary>
    /// Loodsman subject type codes stored in privilege records and grant items;
    /// ConvertToLoodsmanSubjectType and ConvertToVerticalSubjectType map between these and
    /// PermissionOwnerType.
    /// </summary>
    private const int TYPE_USER = 0;
    private const int TYPE_POST = 1;
    private const int TYPE_UNIT = 2;

    /// <summary>
    /// Loodsman access codes. CheckAndCorrectAccessLevel compares them numerically, so capping
    /// treats a larger code as broader access.
    /// </summary>
    private const int ACCESS_NO_PERMISSIONS = 0;
    private const int ACCESS_READ = 1;
    private const int ACCESS_WRITE_READ = 2;
    private const int ACCESS_FULL_ACCESS = 3;

    /// <summary>
    /// Supplies the repository and client for every call, and the Id of the object whose privileges
    /// are read and whose linked objects receive grants.
    /// </summary>
    private readonly TechObject _Owner;

    public TechObjectPermissionsSource(TechObject owner)
    {
        _Owner = owner;
    }


    private async Task<ICollection<TechObjectGetPermissionResult>> GetPermissions(CancellationToken cancellationToken)
    {
        // All four requests start before the single await, so they run concurrently, and the
        // Result reads below do not block. If any request fails, WhenAll rethrows and nothing is
        // returned.
        Task<ICollection<GetUserListOutputDto>> userListTask = _Owner.Repository.LoodsmanClient.Metadata.GetUserListOutput(cancellationToken);
        Task<ICollection<PostDto>> postsTask = _Owner.Repository.LoodsmanClient.OrgStructure.PostsAsync(cancellationToken);
        Task<ICollection<UnitDto>> unitsTask = _Owner.Repository.LoodsmanClient.OrgStructure.UnitsAsync(cancellationToken);
        Task<ICollection<GetInfoAboutVersionsPrivileges2OutputDto>> privilegesTask = _Owner.Repository.LoodsmanClient.ObjectPrivileges.GetInfoAboutVersionsPrivileges2(_Owner.Id.ToString(), cancellationToken);
        await Task.WhenAll(userListTask, postsTask, unitsTask, privilegesTask);

        ICollection<GetUserListOutputDto> users = userListTask.Result;
        ICollection<PostDto> posts = postsTask.Result;
        ICollection<UnitDto> units = unitsTask.Result;
        ICollection<GetInfoAboutVersionsPrivileges2OutputDto> privileges = privilegesTask.Result;

        // These are lookup tables from numeric subject id to DTO; ToDictionary throws if a list
        // contains a duplicate Id.
        Dictionary<int, GetUserListOutputDto> usersById = users.ToDictionary(user => user.Id);
        Dictionary<int, PostDto> postById = posts.ToDictionary(post => post.Id);
        Dictionary<int, UnitDto> unitsById = units.ToDictionary(unit => unit.Id);

        // A privilege is dropped when its subject is missing from the lists, its GUID is empty or
        // whitespace, or its type is unknown, because each case yields a null or blank ssoGuid. As
        // a result, ConvertToVerticalSubjectType never sees an unknown type here and never throws.
        // For example, a user privilege with AccessLevel 2 produces TechPermissions(3).
        var result = privileges
                    .Select(privilege =>
                    {
                        int type = privilege.Type;
                        int id = privilege.Id;
                        int accessLevel = privilege.AccessLevel;
                        // GetValueOrDefault returns null for an id absent from the fetched lists,
                        // and an unrecognised type code falls to null as well.
                        string? ssoGuid = privilege.Type switch
                                          {
                                              TYPE_USER => usersById.GetValueOrDefault(privilege.Id)?.SsoGuid,
                                              TYPE_POST => postById.GetValueOrDefault(privilege.Id)?.SsoGuid,
                                              TYPE_UNIT => unitsById.GetValueOrDefault(privilege.Id)?.SsoGuid,
                                              _ => null
                                          };
                        return (type, id, accessLevel, ssoGuid);
                    }).Where(static item => !string.IsNullOrWhiteSpace(item.ssoGuid))
                      .Select(item => new TechObjectGetPermissionResult
                                      {
                                          OwnerId = item.ssoGuid!,
                                          OwnerType = ConvertToVerticalSubjectType(item.type),
                                          Permissions = new TechPermissions(ConvertAccessLevel(item.accessLevel))
                                      })
                      .ToList();

        return result;
    }

    /// <summary>
    /// Converts a Loodsman access code to the integer that TechPermissions takes: read gives 1,
    /// write-read gives 3, full access gives 1024, and any other code, including no-permissions,
    /// gives 0.
    /// </summary>
    private static int ConvertAccessLevel(int accessLevel)
    {
        return accessLevel switch
               {
                   ACCESS_READ => 1,
                   ACCESS_WRITE_READ => 3,
                   ACCESS_FULL_ACCESS => 1024,
                   _ => 0
               };
    }

    /// <summary>
    /// An empty request list returns an empty warning list without calling the server. Otherwise,
    /// subjects that cannot be resolved only produce warnings, and the remaining subjects are still
    /// granted.
    /// </summary>
    private async Task<List<TechObjectSetPermissionResult>> SetPermissions(List<TechObjectSetPermissionRequest> permission, CancellationToken cancellationToken)
    {
        GrantRightsForObjects2InputDto request = new();
        List<TechObjectSetPermissionResult> warnings = new();
        if (permission.Count == 0)
        {
            return warnings;
        }

        // FillPermissions adds its warnings to this same list, and the caller receives them once
        // the grant call has completed.
        ICollection<GrantRightsItemDto> permissionsDtos = await FillPermissions(permission, warnings, cancellationToken);

        // Each linked version receives its own copy of every resolved grant, all collected into
        // the one request.
        foreach (GetAllLinkedObjectsOutputDto obj in (await _Owner.Repository.LoodsmanClient.ObjectInfo.GetAllLinkedObjects(_Owner.Id.ToString(), cancellationToken)))
        {
            FillObjectPermissions(obj, permissionsDtos, request);
        }

        // One call sends the grants for all linked versions; if it throws, no warnings are
        // returned.
        await _Owner.Repository.LoodsmanClient.ObjectPrivileges.GrantRightsForObjects2(request, cancellationToken);
        return warnings;
    }

    /// <summary>
    /// Groups OwnerIds by owner type and removes duplicates, then queries only the types that are
    /// present, concurrently. The final loop walks the original list, so two requests for the same
    /// user send one GUID but produce two grant items.
    /// </summary>
    private async Task<ICollection<GrantRightsItemDto>> FillPermissions(List<TechObjectSetPermissionRequest> permissions, List<TechObjectSetPermissionResult> warnings, CancellationToken cancellationToken)
    {
        Dictionary<PermissionOwnerType, List<string>> ownerTypePermissions = permissions
                                                                            .GroupBy(p => p.OwnerType)
                                                                            .ToDictionary(g => g.Key,
                                                                                          g => g.Select(p => p.OwnerId).Distinct().ToList());
        // A task stays null when its type is absent and then reads as an empty list. Lookups for
        // that type never happen, because no request carries it.
        Task<ICollection<UserDto>>? usersTask = null;
        Task<ICollection<PostDto>>? postsTask = null;
        Task<ICollection<UnitDto>>? unitsTask = null;

        if (ownerTypePermissions.TryGetValue(PermissionOwnerType.User, out List<string>? userSsoGuids) && userSsoGuids.Count > 0)
        {
            usersTask = _Owner.Repository.LoodsmanClient.OrgStructure.UsersBySsoGuidsAsync(new GetObjectsBySsoRequestDto { SsoGuids = userSsoGuids }, cancellationToken);
        }

        if (ownerTypePermissions.TryGetValue(PermissionOwnerType.Post, out List<string>? postSsoGuids) && postSsoGuids.Count > 0)
        {
            postsTask = _Owner.Repository.LoodsmanClient.OrgStructure.PostsBySsoGuidsAsync(new GetObjectsBySsoRequestDto { SsoGuids = postSsoGuids }, cancellationToken);
        }

        if (ownerTypePermissions.TryGetValue(PermissionOwnerType.Unit, out List<string>? unitSsoGuids) && unitSsoGuids.Count > 0)
        {
            unitsTask = _Owner.Repository.LoodsmanClient.OrgStructure.UnitsBySsoGuidsAsync(new GetObjectsBySsoRequestDto { SsoGuids = unitSsoGuids }, cancellationToken);
        }

        List<Task> tasks = new();
        if (usersTask != null)
        {
            tasks.Add(usersTask);
        }

        if (postsTask != null)
        {
            tasks.Add(postsTask);
        }

        if (unitsTask != null)
        {
            tasks.Add(unitsTask);
        }

        if (tasks.Count > 0)
        {
            await Task.WhenAll(tasks);
        }

        // либо коллекция пользователей, либо пустой список
        ICollection<UserDto> userDtos = usersTask?.Result ?? new List<UserDto>(); // либо коллекция пользователей, либо пустой список
        ICollection<PostDto> postDtos = postsTask?.Result ?? new List<PostDto>();
        ICollection<UnitDto> unitDtos = unitsTask?.Result ?? new List<UnitDto>();


        // Users are keyed by Guid, while posts and units are keyed by string. A user OwnerId is
        // therefore parsed with Guid.Parse, which throws on a non-GUID value; post and unit ids
        // must match the returned string exactly. ToDictionary throws on duplicate GUIDs.
        Dictionary<Guid, UserDto> usersBySsoGuid = userDtos.ToDictionary(user => user.SsoGuid);
        Dictionary<string, PostDto> postsBySsoGuid = postDtos.ToDictionary(user => user.SsoGuid);
        Dictionary<string, UnitDto> unitsBySsoGuid = unitDtos.ToDictionary(user => user.SsoGuid);

        List<GrantRightsItemDto> permissionsDtos = new();

        foreach (TechObjectSetPermissionRequest permission in permissions)
        {
            // Inside the switch, continue moves on to the next request. An unknown owner type
            // throws, which aborts SetPermissions before any grant is sent.
            switch (permission.OwnerType)
            {
                case PermissionOwnerType.Post:
                    if (!postsBySsoGuid.TryGetValue(permission.OwnerId, out PostDto? postDto))
                    {
                        warnings.Add(CreateWarning(permission, Resources.PostNotFoundWhenAssigningAccess));
                        continue;
                    }

                    permissionsDtos.Add(CreateGrantRightsDto(permission, postDto.Id));
                    break;
                case PermissionOwnerType.Unit:
                    if (!unitsBySsoGuid.TryGetValue(permission.OwnerId, out UnitDto? unitDto))
                    {
                        warnings.Add(CreateWarning(permission, Resources.UnitNotFoundWhenAssigningAccess));
                        continue;
                    }

                    permissionsDtos.Add(CreateGrantRightsDto(permission, unitDto.Id));
                    break;
                case PermissionOwnerType.User:
                    if (!usersBySsoGuid.TryGetValue(Guid.Parse(permission.OwnerId), out UserDto? userDto))
                    {
                        warnings.Add(CreateWarning(permission, Resources.UserNotFoundWhenAssigningAccess));
                        continue;
                    }

                    permissionsDtos.Add(CreateGrantRightsDto(permission, userDto.Id));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(Resources.UnknownOwnerType);
            }
        }

        return permissionsDtos;
    }

    /// <summary>
    /// Converts TechPermissions to a Loodsman code. AllAccess takes priority, read plus change
    /// gives write-read, read alone gives read, and change without read gives no-permissions. For
    /// example, CanRead false and CanChange true returns 0.
    /// </summary>
    private int ConvertAccessLevel(TechPermissions permissions)
    {
        if (permissions.AllAccess)
        {
            return ACCESS_FULL_ACCESS;
        }

        if (!permissions.CanRead || !permissions.CanChange)
        {
            return permissions.CanRead ? ACCESS_READ : ACCESS_NO_PERMISSIONS;
        }

        return ACCESS_WRITE_READ;
    }

    /// <summary>
    /// Guid.Parse also runs for post and unit warnings, so a missing subject whose OwnerId is not a
    /// GUID throws here instead of producing a warning.
    /// </summary>
    private TechObjectSetPermissionResult CreateWarning(TechObjectSetPermissionRequest permission, string message)
    {
        return new TechObjectSetPermissionResult
               {
                   OwnerId = Guid.Parse(permission.OwnerId),
                   OwnerType = permission.OwnerType,
                   Description = message
               };
    }

    /// <summary>
    /// Builds a template grant with no VersionId; FillObjectPermissions copies it and sets
    /// VersionId for each linked version.
    /// </summary>
    private GrantRightsItemDto CreateGrantRightsDto(TechObjectSetPermissionRequest permission, int id)
    {
        return new GrantRightsItemDto
               {
                   Access = ConvertAccessLevel(permission.Permissions),
                   SubjectId = id,
                   SubjectType = ConvertToLoodsmanSubjectType(permission.OwnerType),
               };
    }

    private int ConvertToLoodsmanSubjectType(PermissionOwnerType ownerType)
    {
        return ownerType switch
               {
                   PermissionOwnerType.Post => TYPE_POST,
                   PermissionOwnerType.Unit => TYPE_UNIT,
                   PermissionOwnerType.User => TYPE_USER,
                   _ => throw new ArgumentOutOfRangeException(Resources.UnknownOwnerType)
               };
    }

    private PermissionOwnerType ConvertToVerticalSubjectType(int ownerType)
    {
        return ownerType switch
               {
                   TYPE_USER => PermissionOwnerType.User,
                   TYPE_POST => PermissionOwnerType.Post,
                   TYPE_UNIT => PermissionOwnerType.Unit,
                   _ => throw new ArgumentOutOfRangeException(Resources.UnknownOwnerType)
               };
    }

    /// <summary>
    /// Adds new items instead of changing the templates, so the same templates can be reused for
    /// the next linked object.
    /// </summary>
    private void FillObjectPermissions(GetAllLinkedObjectsOutputDto obj, ICollection<GrantRightsItemDto> users, GrantRightsForObjects2InputDto request)
    {
        request.Objects.AddRange(users.Select(user => new GrantRightsItemDto
                                                       {
                                                           Access = CheckAndCorrectAccessLevel(user, obj),
                                                           SubjectId = user.SubjectId,
                                                           SubjectType = user.SubjectType,
                                                           VersionId = obj.IdVersion
                                                       }));
    }

    /// <summary>
    /// Never raises a right, only lowers it to the object's level. For example, write-read (2) on a
    /// version whose AccessLevel is 1 becomes 1.
    /// </summary>
    private int CheckAndCorrectAccessLevel(GrantRightsItemDto right, GetAllLinkedObjectsOutputDto obj)
    {
        int result = right.Access;
        if (result > obj.AccessLevel)
        {
            result = obj.AccessLevel;
        }

        return result;
    }

    /// <summary>
    /// The explicit interface members only forward to the private implementations.
    /// </summary>
    async Task<ICollection<TechObjectGetPermissionResult>> ITechObjectPermissionsSource.GetPermissions(CancellationToken cancellationToken) => await GetPermissions(cancellationToken);

    async Task<List<TechObjectSetPermissionResult>> ITechObjectPermissionsSource.SetPermissions(List<TechObjectSetPermissionRequest> permissions, CancellationToken cancellationToken) => await SetPermissions(permissions, cancellationToken);
}
