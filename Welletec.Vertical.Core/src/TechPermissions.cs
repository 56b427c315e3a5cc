/*
 * Holds one set of access flags as booleans. Set decodes them from an integer mask using
 * TechPermissionsGroup values, and ToInt encodes them back. The internal constructor intersects
 * several sets, keeping a flag only when every input has it. Bits that match no group are dropped
 * when decoding, so ToInt may return less than the mask that was passed in.
 */
namespace Welletec.Vertical.Core;

/// <summary>
///     (Resource: TechPermissions)
/// </summary>
public class TechPermissions
    : ITechPermissions {
    /// <summary>
    ///     (Resource: TechPermissions)
    /// </summary>
    /// <param name="permissions">(Resource: OwnPermissions)</param>
    public TechPermissions(
        int permissions) {
        // Uses the same decoding as Set, so a mask given here behaves the same as one applied
        // later.
        this.Set(permissions);
    }

    /// <summary>
    ///     (Resource: TechPermissions)
    /// </summary>
    /// <param name="permissions">(Resource: permissions)</param>
    internal TechPermissions(
        params TechPermissions[] permissions) {
        if(permissions == null)
            throw new ArgumentNullException(nameof(permissions));
        // An empty list would leave the seed 1023 untouched, turning on every flag that lies
        // within the ten low bits.
        if(permissions.Length == 0)
            throw new ArgumentException("Перечень параметров должен иметь хотя бы один параметр.");
        // ANDs all inputs together, starting from ten set bits. For masks 5 and 3 this gives 1023
        // & 5 & 3 = 1, so only the bit both share survives.
        this.Set(permissions.Aggregate(
            1023,
            (int current, TechPermissions permission) => current & permission.ToInt()));
    }

    /// <summary>
    ///     Возможность изменения.
    ///     (Resource: TechPermissions_CheckChange)
    /// </summary>
    public bool CanChange { get; private set; }

    /// <summary>
    ///     Возможность создания.
    ///     (Resource: TechPermissions_CheckCreate)
    /// </summary>
    public bool CanCreate { get; private set; }

    /// <summary>
    ///     Возможность отображения.
    ///     (Resource: TechPermissions_CheckDisplay)
    /// </summary>
    public bool CanDisplay { get; private set; }

    /// <summary>
    ///     Возможность исполнения.
    ///     (Resource: TechPermissions_CheckExecute)
    /// </summary>
    public bool CanExecute { get; private set; }

    /// <summary>
    ///     Возможность ручного изменения.
    ///     (Resource: TechPermissions_CheckManualChange)
    /// </summary>
    public bool CanManualChange { get; private set; }

    /// <summary>
    ///     Возможность чтения.
    ///     (Resource: TechPermissions_CheckRead)
    /// </summary>
    public bool CanRead { get; private set; }

    /// <summary>
    ///     Возможность удаления.
    ///     (Resource: TechPermissions_CheckDelete)
    /// </summary>
    public bool CanRemove { get; private set; }
    /// <summary>
    ///     Все права.
    ///     (Resource: TechPermissions_AllAccess)
    /// </summary>
    public bool AllAccess { get; private set; }

    /// <summary>
    ///     (Resource: TechPermissions_Clear)
    /// </summary>
    public void Clear() {
        // Sets all eight flags to false, so ToInt afterwards returns 0.
        this.CanCreate = false;
        this.CanRead = false;
        this.CanChange = false;
        this.CanCreate = false;
        this.CanRemove = false;
        this.CanExecute = false;
        this.AllAccess = false;
        this.CanDisplay = false;
        this.CanManualChange = false;
    }

    /// <summary>
    ///     (Resource: TechPermissions_SetRaw)
    /// </summary>
    /// <param name="permissions">(Resource: permissions)</param>
    public void Set(int permissions) {
        // A group value with several bits counts only if all of those bits are set in the mask.
        this.CanRead = (permissions & (int)TechPermissionsGroup.CanRead) == (int)TechPermissionsGroup.CanRead;
        this.CanChange = (permissions & (int)TechPermissionsGroup.CanChange) == (int)TechPermissionsGroup.CanChange;
        // This must follow the two lines above, or they would overwrite it. CanChangeAll is kept
        // only as CanRead and CanChange, so ToInt emits it only where its bits coincide with
        // theirs.
        if( (permissions & (int)TechPermissionsGroup.CanChangeAll) == (int)TechPermissionsGroup.CanChangeAll) {
            this.CanRead = true;
            this.CanChange = true;
        }
        this.CanCreate = (permissions & (int)TechPermissionsGroup.CanCreate) == (int)TechPermissionsGroup.CanCreate;
        this.CanRemove = (permissions & (int)TechPermissionsGroup.CanRemove) == (int)TechPermissionsGroup.CanRemove;
        this.CanExecute = (permissions & (int)TechPermissionsGroup.CanExecute) == (int)TechPermissionsGroup.CanExecute;
        this.CanDisplay = (permissions & (int)TechPermissionsGroup.CanDisplay) == (int)TechPermissionsGroup.CanDisplay;
        this.CanManualChange = (permissions & (int)TechPermissionsGroup.CanManualChange) ==
                                 (int)TechPermissionsGroup.CanManualChange;
        // AllAccess is decoded from its own bits only and does not turn on any other flag.
        this.AllAccess = (permissions & (int)TechPermissionsGroup.AllAccess) == (int)TechPermissionsGroup.AllAccess;
    }

    /// <summary>
    ///     (Resource: TechPermissions_AsNumber)
    /// </summary>
    /// <returns>
    ///     (Resource: TechPermissions_AsNumber_Result)
    /// </returns>
    public int ToInt() {
        // Starts at 0 and ORs in the group value of each true flag, so an object with no flags set
        // encodes as 0.
        var value = 0;
        if(this.CanRead) {
            value |= (int)TechPermissionsGroup.CanRead;
        }
        if(this.CanChange) {
            value |= (int)TechPermissionsGroup.CanChange;
        }
        if(this.CanCreate) {
            value |= (int)TechPermissionsGroup.CanCreate;
        }
        if(this.CanRemove) {
            value |= (int)TechPermissionsGroup.CanRemove;
        }
        if(this.CanExecute) {
            value |= (int)TechPermissionsGroup.CanExecute;
        }
        if(this.CanDisplay) {
            value |= (int)TechPermissionsGroup.CanDisplay;
        }
        if(this.CanManualChange) {
            value |= (int)TechPermissionsGroup.CanManualChange;
        }
        // AllAccess is added like any other flag, whether or not the other flags are set.
        if(this.AllAccess) {
            value |= (int)TechPermissionsGroup.AllAccess;
        }
        return value;
    }
}
