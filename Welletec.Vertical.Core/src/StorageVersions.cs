/*
 * Numbers the storage format versions as integers, and Current names the newest. Most fields are
 * chained from the one before, so each is one higher. FirstRelease is 1 and RolesGuid is 2.
 * Numerators is fixed at 4, and the chained values then run from 5 to 13, ending with GroupItems.
 * Current equals GroupItems.
 */
namespace Welletec.Vertical.Core;

/// <summary>(Resource: Versions)</summary>
internal static class StorageVersions {
    /// <summary>(Resource: Versions_FirstRelease)</summary>
    public static readonly int FirstRelease = 1;

    /// <summary>(Resource: Versions_RolesGuid)</summary>
    public static readonly int RolesGuid = StorageVersions.FirstRelease + 1;

    /// <summary>(Resource: Versions_Numerators)</summary>
    public static readonly int Numerators = 4;

    /// <summary>(Resource: Versions_ObjectsTypesLinkMarkers)</summary>
    public static readonly int ObjectsTypesLinkMarkers = StorageVersions.Numerators + 1;

    /// <summary>(Resource: Versions_NumeratorDescription)</summary>
    public static readonly int NumeratorDescription = StorageVersions.ObjectsTypesLinkMarkers + 1;

    /// <summary>(Resource: Versions_IsTypeVersionedMarker)</summary>
    public static readonly int IsTypeVersionedMarker = StorageVersions.NumeratorDescription + 1;

    /// <summary>(Resource: Versions_Constants)</summary>
    public static readonly int Constants = StorageVersions.IsTypeVersionedMarker + 1;

    /// <summary>(Resource: Versions_ExternalIds)</summary>
    public static readonly int ExternalIds = StorageVersions.Constants + 1;

    /// <summary>(Resource: Versions_BaseUnits)</summary>
    public static readonly int BaseUnits = StorageVersions.ExternalIds + 1;

    /// <summary>
    /// Static initializers run in text order, so each chained field must stay below the field it
    /// reads. Moved above it, the field would read 0 and end up as 1. BaseUnits is 10 here, so this
    /// is 11.
    /// </summary>
    public static readonly int IsStructuralObjectsTypesLink = StorageVersions.BaseUnits + 1;

    /// <summary>(Resource: PolinomBinding)</summary>
    public static readonly int PolinomBinding = StorageVersions.IsStructuralObjectsTypesLink + 1;

    /// <summary>(Resource: GroupItems)</summary>
    public static readonly int GroupItems = StorageVersions.PolinomBinding + 1;

    /// <summary>(Resource: Current)</summary>
    public static readonly int Current = StorageVersions.GroupItems;
}
