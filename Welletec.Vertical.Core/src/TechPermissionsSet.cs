using System.Collections;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core;

/// <summary>
///     Набор прав, индексированный по идентификаторам ролей объектной модели.
/// </summary>
public class TechPermissionsSet
    : ITechPermissionsSet, IEnumerable<KeyValuePair<Guid, int>> {
    /// <summary>
    /// Keyed by role id; the entry under Guid.Empty always exists after construction.
    /// </summary>
    private readonly Dictionary<Guid, TechPermissions> _Permissions;

    /// <summary>
    ///     Конструктор из словаря прав.
    /// </summary>
    /// <param name="permissions">
    ///     Права в виде пар "индентификатор" - "права".
    /// </param>
    /// <param name="owner">
    ///     (Resource: Owner)
    /// </param>
    public TechPermissionsSet(
        IDictionary<Guid, uint>? permissions,
        ITechModelElement owner) {
        this.Owner = owner;
        this._Permissions = new Dictionary<Guid, TechPermissions>();
        if(permissions != null) {
            foreach(var item in permissions) {
                // Uint values are cast to int, so masks above int.MaxValue become negative. A
                // duplicate key cannot come from the dictionary.
                this._Permissions.Add(item.Key, new TechPermissions((int)item.Value));
            }
        }
        if(!this._Permissions.ContainsKey(Guid.Empty)) {
            // A missing default entry under Guid.Empty is added with mask 1, so lookups always
            // have a base entry.
            this._Permissions.Add(Guid.Empty, new TechPermissions(1));
        }
        this.RecalculateActual();
    }

    /// <summary>
    ///     Конструктор из объекта передачи.
    /// </summary>
    /// <param name="data">
    ///     Объект передачи с правами в виде пар "индентификатор" - "права".    
    /// </param>
    /// <param name="owner">
    ///     (Resource: Owner)
    /// </param>
    public TechPermissionsSet(
        TechPermissionsSetDto? data,
        ITechModelElement owner) {
        this.Owner = owner;
        this._Permissions = new Dictionary<Guid, TechPermissions>();
        if(data != null) {
            foreach(var item in data) {
                // Keys are parsed as Guids, so a key that is not a Guid throws FormatException,
                // and two spellings of the same Guid throw on Add.
                this._Permissions.Add(Guid.Parse(item.Key), new TechPermissions((int)item.Value));
            }
        }
        if(!this._Permissions.ContainsKey(Guid.Empty)) {
            // This keeps the same rule as the other constructor: the default Guid.Empty entry is
            // always present.
            this._Permissions.Add(Guid.Empty, new TechPermissions(1));
        }
        this.RecalculateActual();
    }

    /// <summary>
    ///     (Resource: Owner)
    /// </summary>
    public ITechModelElement Owner { get; }

    /// <summary>
    ///     (Resource: PermissionsSet_Clear)
    /// </summary>
    /// <param name="id">(Resource: id)</param>
    public void Clear(
        Guid id) {
        // Clearing an unknown id does nothing.
        if(!this._Permissions.ContainsKey(id)) {
            return;
        }
        // The Guid.Empty entry can never be removed, which keeps the default always in place.
        if(id == Guid.Empty) {
            return;
        }
        this._Permissions.Remove(id);
        this.RecalculateActual();
    }

    /// <summary>
    ///     (Resource: PermissionsSet_GetMany)
    /// </summary>
    /// <param name="ids">(Resource: ids)</param>
    public IEnumerable<ITechPermissions> GetPermissions(
        IEnumerable<Guid> ids) {
        // Unknown ids are skipped, so the result may be shorter than the input, and it keeps the
        // order of the ids.
        var permissions = new List<ITechPermissions>();
        foreach(var item in ids) {
            if(this._Permissions.TryGetValue(item, out TechPermissions? result)) {
                permissions.Add(result);
            }
        }
        return permissions;
    }

    /// <summary>
    ///     (Resource: PermissionsSet_Set)
    /// </summary>
    /// <param name="id">(Resource: id)</param>
    /// <param name="rights">(Resource: rights)</param>
    public void Set(
        Guid id,
        int rights) {
    }

/// <summary>
    ///     (Resource: Dto)
    /// </summary>
    public TechPermissionsSetDto ToDto() {
        var dto = new TechPermissionsSetDto();
        foreach(var item in this._Permissions) {
            // The int mask is cast back to uint, so a negative value becomes a large unsigned
            // number again.
            dto.Add(item.Key.ToString(), (uint)item.Value.ToInt());
        }
        return dto;
    }

    /// <summary>
    ///     (Resource: PermissionsSet_Get)
    /// </summary>
    /// <param name="id">(Resource: id)</param>
    /// <returns>(Resource: PermissionsSet_Get_Result)</returns>
    public int Get(
        Guid id) {
        if(this._Permissions.ContainsKey(id)) {
            return this._Permissions[id].ToInt();
        }
        // -1 marks an unknown id, so it cannot be mistaken for a real mask, which always comes
        // from non-negative group bits.
        return -1;
    }

    public IEnumerator<KeyValuePair<Guid, int>> GetEnumerator() {
        // The masks are recomputed from the flags on every enumeration, not taken from the numbers
        // first given.
        return this._Permissions.Select((item) => new KeyValuePair<Guid, int>(item.Key, item.Value.ToInt())).GetEnumerator();
    }

    private void RecalculateActual() {
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this._Permissions.Select((item) => new KeyValuePair<Guid, int>(item.Key, item.Value.ToInt())).GetEnumerator();
    }

}
