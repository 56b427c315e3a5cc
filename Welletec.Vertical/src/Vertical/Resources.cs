/*
 * Serves localized strings from the assembly's embedded resources through one lazily created
 * ResourceManager. Each public string property passes its own name as the key to the private
 * GetString helper. GetString asks the manager for that key in the Culture set on this class, and
 * returns an empty string when no entry is found. Culture is shared by every property: setting it
 * once switches the language of all later reads, while leaving it null lets each read follow the
 * calling thread's UI culture.
 */
using System.CodeDom.Compiler;
using System.Globalization;
using System.Resources;

namespace Welletec.Vertical
{
  /// <summary>
  /// A strongly-typed resource class, for looking up localized strings, etc.
  /// </summary>
  public static class Resources
  {
    /// <summary>
    /// Stays null until the ResourceManager property is first read; from then on every read returns
    /// this same instance.
    /// </summary>
    private static ResourceManager _ResourceManager;

    /// <summary>
    /// Null by default, which makes ResourceManager.GetString use the calling thread's
    /// CurrentUICulture on each lookup; once set, it overrides the thread culture for every
    /// property here. Being internal, it can only be assigned from within this assembly, and a
    /// change takes effect on the next property read because no text is cached in this class.
    /// </summary>
    internal static CultureInfo Culture { get; set; }

    /// <summary>
    /// Returns the cached ResourceManager instance used by this class.
    /// </summary>
    public static ResourceManager ResourceManager
    {
      get
      {
        // The base name is the full type name, Welletec.Vertical.Resources, so the neutral
        // resources must be embedded under that name in this assembly, with satellite assemblies
        // supplying other cultures. It is public, so callers can read keys or cultures that have
        // no property here, bypassing Culture and the empty-string fallback.
        return _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));
      }
    }

    /// <summary>
    /// Looks up resourceKey for Culture along the culture fallback chain, for example de-AT, then
    /// de, then the neutral resources, and returns defaultValue only when none of them holds the
    /// key. The fallback covers a missing key only: if no neutral resources can be found, the
    /// manager throws MissingManifestResourceException, and if the entry is not a string, it throws
    /// InvalidOperationException; neither is caught here.
    /// </summary>
    private static string GetString(string resourceKey, string defaultValue = null)
    {
      // With the default null for defaultValue, a missing key would come back as null; every
      // property in this class passes string.Empty instead, so none of them ever returns null.
      return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
    }

    /// <summary>
    /// The key is a string literal equal to the property name rather than nameof, so renaming the
    /// property leaves the key unchanged, and renaming the key needs the same change in the
    /// resource file.
    /// </summary>
    public static string AttributeMustHaveName
    {
      get
      {
        // A misspelled key does not fail here: it quietly yields an empty message, so a blank text
        // at run time can come from a key that has no entry in any culture of the fallback chain.
        return GetString("AttributeMustHaveName", string.Empty);
      }
    }
    /// <summary>
    /// The manager caches the resource sets it has loaded per culture, so repeated reads of this
    /// and the following properties do not reload the resources, although each read performs a
    /// fresh key lookup.
    /// </summary>
    public static string CalculationDisconnectedFromStorage
    {
      get
      {
        return GetString("CalculationDisconnectedFromStorage", string.Empty);
      }
    }
    /// <summary>
    /// Whether this text appears translated depends only on which satellite assemblies are deployed
    /// beside this assembly; a culture with no satellite assembly falls straight through to the
    /// neutral entry.
    /// </summary>
    public static string CalculationHasParametersWithInvalidValue
    {
      get
      {
        return GetString("CalculationHasParametersWithInvalidValue", string.Empty);
      }
    }
    public static string CalculationImplementedThirdpartyLibrary
    {
      get
      {
        return GetString("CalculationImplementedThirdpartyLibrary", string.Empty);
      }
    }
    public static string CalculationMustHaveName
    {
      get
      {
        return GetString("CalculationMustHaveName", string.Empty);
      }
    }
    public static string CalculationNotFoundById
    {
      get
      {
        return GetString("CalculationNotFoundById", string.Empty);
      }
    }
    public static string CalculationNotInNormalState
    {
      get
      {
        return GetString("CalculationNotInNormalState", string.Empty);
      }
    }
    public static string CalculationParameterIsReadOnly
    {
      get
      {
        return GetString("CalculationParameterIsReadOnly", string.Empty);
      }
    }
    public static string CalculationRemovedFromStorage
    {
      get
      {
        return GetString("CalculationRemovedFromStorage", string.Empty);
      }
    }
    public static string CalculationTypeChangingIsProhibited
    {
      get
      {
        return GetString("CalculationTypeChangingIsProhibited", string.Empty);
      }
    }
    /// <summary>
    /// Keys are compared case-sensitively because the manager is created without IgnoreCase, so an
    /// entry spelled CalcvariantDefaultName would not match, and this property would return an
    /// empty string.
    /// </summary>
    public static string CalcVariantDefaultName
    {
      get
      {
        return GetString("CalcVariantDefaultName", string.Empty);
      }
    }
    public static string CalcVariantMustHaveName
    {
      get
      {
        return GetString("CalcVariantMustHaveName", string.Empty);
      }
    }
    /// <summary>
    /// The text is returned exactly as stored, with no formatting applied here; any placeholders it
    /// contains are filled by the caller, not by this class.
    /// </summary>
    public static string CompileErrorFormat
    {
      get
      {
        return GetString("CompileErrorFormat", string.Empty);
      }
    }
    public static string ComputedValueIsNotNumber
    {
      get
      {
        return GetString("ComputedValueIsNotNumber", string.Empty);
      }
    }
    public static string ConvertingTables
    {
      get
      {
        return GetString("ConvertingTables", string.Empty);
      }
    }
    /// <summary>
    /// Reading a property has no side effect beyond the lookup and, on the very first read of any
    /// property, the creation of the shared manager.
    /// </summary>
    public static string CopyingBetweenStoragesIsForbidden
    {
      get
      {
        return GetString("CopyingBetweenStoragesIsForbidden", string.Empty);
      }
    }
    public static string CopyingTheRootCalculationIsForbidden
    {
      get
      {
        return GetString("CopyingTheRootCalculationIsForbidden", string.Empty);
      }
    }
    public static string CopyingToTheRootCalculationIsForbidden
    {
      get
      {
        return GetString("CopyingToTheRootCalculationIsForbidden", string.Empty);
      }
    }
    /// <summary>
    /// Spelled with DataBase in two capitalized parts; the entry must match this case exactly, and
    /// UpdatingDatabaseWithVersionLessThan30IsNotSupported further down uses Database, so the two
    /// forms cannot be interchanged.
    /// </summary>
    public static string CreatingDefaultDataBaseStructure
    {
      get
      {
        return GetString("CreatingDefaultDataBaseStructure", string.Empty);
      }
    }
    public static string DataBaseConnectionStringIsEmpty
    {
      get
      {
        return GetString("DataBaseConnectionStringIsEmpty", string.Empty);
      }
    }
    public static string DataNotAttributeRepresentation
    {
      get
      {
        return GetString("DataNotAttributeRepresentation", string.Empty);
      }
    }
    public static string DataNotDocumentRepresentation
    {
      get
      {
        return GetString("DataNotDocumentRepresentation", string.Empty);
      }
    }
    public static string EntryNotFoundInArchive
    {
      get
      {
        return GetString("EntryNotFoundInArchive", string.Empty);
      }
    }
    public static string FailedToCompileScript
    {
      get
      {
        return GetString("FailedToCompileScript", string.Empty);
      }
    }
    /// <summary>
    /// Each key resolves on its own, so one culture can translate some of the FailedTo keys while
    /// the rest fall back to the neutral text.
    /// </summary>
    public static string FailedToComputeParameter
    {
      get
      {
        return GetString("FailedToComputeParameter", string.Empty);
      }
    }
    public static string FailedToConnectToStorage
    {
      get
      {
        return GetString("FailedToConnectToStorage", string.Empty);
      }
    }
    public static string FailedToConvertTableData
    {
      get
      {
        return GetString("FailedToConvertTableData", string.Empty);
      }
    }
    public static string FailedToCopyCalculation
    {
      get
      {
        return GetString("FailedToCopyCalculation", string.Empty);
      }
    }
    public static string FailedToCopyParameter
    {
      get
      {
        return GetString("FailedToCopyParameter", string.Empty);
      }
    }
    public static string FailedToCopyRequirement
    {
      get
      {
        return GetString("FailedToCopyRequirement", string.Empty);
      }
    }
    public static string FailedToCreateCalculation
    {
      get
      {
        return GetString("FailedToCreateCalculation", string.Empty);
      }
    }
    public static string FailedToCreateParameter
    {
      get
      {
        return GetString("FailedToCreateParameter", string.Empty);
      }
    }
    public static string FailedToCreateRequirement
    {
      get
      {
        return GetString("FailedToCreateRequirement", string.Empty);
      }
    }
    public static string FailedToCreateTable
    {
      get
      {
        return GetString("FailedToCreateTable", string.Empty);
      }
    }
    public static string FailedToExecuteScript
    {
      get
      {
        return GetString("FailedToExecuteScript", string.Empty);
      }
    }
    public static string FailedToExportData
    {
      get
      {
        return GetString("FailedToExportData", string.Empty);
      }
    }
    /// <summary>
    /// A null Culture is not the invariant culture: with Culture null, a thread running in fr-FR
    /// gets French text if a French entry exists, while setting Culture to
    /// CultureInfo.InvariantCulture always reads the neutral entries.
    /// </summary>
    public static string FailedToGetCalculation
    {
      get
      {
        return GetString("FailedToGetCalculation", string.Empty);
      }
    }
    public static string FailedToGetCalculationParameter
    {
      get
      {
        return GetString("FailedToGetCalculationParameter", string.Empty);
      }
    }
    public static string FailedToGetCalculationRequirement
    {
      get
      {
        return GetString("FailedToGetCalculationRequirement", string.Empty);
      }
    }
    public static string FailedToGetChildCalculations
    {
      get
      {
        return GetString("FailedToGetChildCalculations", string.Empty);
      }
    }
    /// <summary>
    /// The key is matched letter for letter as written here, so the resource entry must use exactly
    /// this spelling.
    /// </summary>
    public static string FailedToGetObjectFromMaterialsGuige
    {
      get
      {
        return GetString("FailedToGetObjectFromMaterialsGuige", string.Empty);
      }
    }
    public static string FailedToGetParametersList
    {
      get
      {
        return GetString("FailedToGetParametersList", string.Empty);
      }
    }
    public static string FailedToGetRequirementsList
    {
      get
      {
        return GetString("FailedToGetRequirementsList", string.Empty);
      }
    }
    public static string FailedToGetRootCalculation
    {
      get
      {
        return GetString("FailedToGetRootCalculation", string.Empty);
      }
    }
    public static string FailedToGetTable
    {
      get
      {
        return GetString("FailedToGetTable", string.Empty);
      }
    }
    public static string FailedToGetTableAssociatedParameters
    {
      get
      {
        return GetString("FailedToGetTableAssociatedParameters", string.Empty);
      }
    }
    public static string FailedToGetTablesList
    {
      get
      {
        return GetString("FailedToGetTablesList", string.Empty);
      }
    }
    public static string FailedToImportCalculation
    {
      get
      {
        return GetString("FailedToImportCalculation", string.Empty);
      }
    }
    public static string FailedToImportData
    {
      get
      {
        return GetString("FailedToImportData", string.Empty);
      }
    }
    /// <summary>
    /// The trailing underscore is part of the key, so the resource entry must end with it too.
    /// </summary>
    public static string FailedToInteractWithMaterialsGuide_
    {
      get
      {
        return GetString("FailedToInteractWithMaterialsGuide_", string.Empty);
      }
    }
    public static string FailedToMoveCalculation
    {
      get
      {
        return GetString("FailedToMoveCalculation", string.Empty);
      }
    }
    public static string FailedToMoveParameter
    {
      get
      {
        return GetString("FailedToMoveParameter", string.Empty);
      }
    }
    public static string FailedToMoveRequirement
    {
      get
      {
        return GetString("FailedToMoveRequirement", string.Empty);
      }
    }
    public static string FailedToRemoveCalculation
    {
      get
      {
        return GetString("FailedToRemoveCalculation", string.Empty);
      }
    }
    public static string FailedToRemoveParameter
    {
      get
      {
        return GetString("FailedToRemoveParameter", string.Empty);
      }
    }
    public static string FailedToRemoveRequirement
    {
      get
      {
        return GetString("FailedToRemoveRequirement", string.Empty);
      }
    }
    public static string FailedToRemoveTable
    {
      get
      {
        return GetString("FailedToRemoveTable", string.Empty);
      }
    }
    public static string FailedToSaveCalculation
    {
      get
      {
        return GetString("FailedToSaveCalculation", string.Empty);
      }
    }
    public static string FailedToSaveParameter
    {
      get
      {
        return GetString("FailedToSaveParameter", string.Empty);
      }
    }
    public static string FailedToSaveRequirement
    {
      get
      {
        return GetString("FailedToSaveRequirement", string.Empty);
      }
    }
    public static string FailedToSaveTable
    {
      get
      {
        return GetString("FailedToSaveTable", string.Empty);
      }
    }
    public static string FailedToSwapParameters
    {
      get
      {
        return GetString("FailedToSwapParameters", string.Empty);
      }
    }
    /// <summary>
    /// Keys must be unique within the resource file, and this property reads whichever single entry
    /// is named Header.
    /// </summary>
    public static string Header
    {
      get
      {
        return GetString("Header", string.Empty);
      }
    }
    public static string ImportingCalcVariants
    {
      get
      {
        return GetString("ImportingCalcVariants", string.Empty);
      }
    }
    public static string ImportingInputParameters
    {
      get
      {
        return GetString("ImportingInputParameters", string.Empty);
      }
    }
    public static string ImportingMaterial
    {
      get
      {
        return GetString("ImportingMaterial", string.Empty);
      }
    }
    public static string ImportingOptions
    {
      get
      {
        return GetString("ImportingOptions", string.Empty);
      }
    }
    public static string ImportingTables
    {
      get
      {
        return GetString("ImportingTables", string.Empty);
      }
    }
    public static string ImportOperationRenameCodes
    {
      get
      {
        return GetString("ImportOperationRenameCodes", string.Empty);
      }
    }
    public static string InsufficientDataForCalculation
    {
      get
      {
        return GetString("InsufficientDataForCalculation", string.Empty);
      }
    }
    public static string LinkMustHavePropertyName
    {
      get
      {
        return GetString("LinkMustHavePropertyName", string.Empty);
      }
    }
    /// <summary>
    /// The digits belong to the key and are not a parameter; a numbered key like this one is a
    /// separate resource that must exist by itself.
    /// </summary>
    public static string LoadingData20
    {
      get
      {
        return GetString("LoadingData20", string.Empty);
      }
    }
    public static string MaterialDesignationNotFounded
    {
      get
      {
        return GetString("MaterialDesignationNotFounded", string.Empty);
      }
    }
    public static string MovingBetweenStoragesIsForbidden
    {
      get
      {
        return GetString("MovingBetweenStoragesIsForbidden", string.Empty);
      }
    }
    public static string MovingTheRootCalculationIsForbidden
    {
      get
      {
        return GetString("MovingTheRootCalculationIsForbidden", string.Empty);
      }
    }
    public static string MovingToTheRootCalculationIsForbidden
    {
      get
      {
        return GetString("MovingToTheRootCalculationIsForbidden", string.Empty);
      }
    }
    public static string NewTable
    {
      get
      {
        return GetString("NewTable", string.Empty);
      }
    }
    public static string ParameterDescriptionEmptyOrToLong
    {
      get
      {
        return GetString("ParameterDescriptionEmptyOrToLong", string.Empty);
      }
    }
    public static string ParameterDisconnectedFromStorage
    {
      get
      {
        return GetString("ParameterDisconnectedFromStorage", string.Empty);
      }
    }
    public static string ParameterKodAllreadyUsed
    {
      get
      {
        return GetString("ParameterKodAllreadyUsed", string.Empty);
      }
    }
    public static string ParameterKodEmptyOrToLong
    {
      get
      {
        return GetString("ParameterKodEmptyOrToLong", string.Empty);
      }
    }
    public static string ParameterKodHasIncorrectFormat
    {
      get
      {
        return GetString("ParameterKodHasIncorrectFormat", string.Empty);
      }
    }
    /// <summary>
    /// The ParameterMustHave keys are independent entries; a shared prefix means nothing to the
    /// lookup, which matches whole key names only.
    /// </summary>
    public static string ParameterMustHaveCode
    {
      get
      {
        return GetString("ParameterMustHaveCode", string.Empty);
      }
    }
    public static string ParameterMustHaveName
    {
      get
      {
        return GetString("ParameterMustHaveName", string.Empty);
      }
    }
    public static string ParameterMustHaveOrderStep
    {
      get
      {
        return GetString("ParameterMustHaveOrderStep", string.Empty);
      }
    }
    public static string ParameterMustHaveTypeId
    {
      get
      {
        return GetString("ParameterMustHaveTypeId", string.Empty);
      }
    }
    public static string ParameterMustHaveValueSource
    {
      get
      {
        return GetString("ParameterMustHaveValueSource", string.Empty);
      }
    }
    public static string ParameterMustHaveValueTypeId
    {
      get
      {
        return GetString("ParameterMustHaveValueTypeId", string.Empty);
      }
    }
    public static string ParameterNameEmptyOrToLong
    {
      get
      {
        return GetString("ParameterNameEmptyOrToLong", string.Empty);
      }
    }
    public static string ParameterNotFoundById
    {
      get
      {
        return GetString("ParameterNotFoundById", string.Empty);
      }
    }
    public static string ParameterNotInNormalState
    {
      get
      {
        return GetString("ParameterNotInNormalState", string.Empty);
      }
    }
    public static string ParameterRemovedFromStorage
    {
      get
      {
        return GetString("ParameterRemovedFromStorage", string.Empty);
      }
    }
    public static string ParameterTypeIdIsOutOfRange
    {
      get
      {
        return GetString("ParameterTypeIdIsOutOfRange", string.Empty);
      }
    }
    public static string ParameterValueSourceDoNotMatch
    {
      get
      {
        return GetString("ParameterValueSourceDoNotMatch", string.Empty);
      }
    }
    public static string ParameterValueSourceEmpty
    {
      get
      {
        return GetString("ParameterValueSourceEmpty", string.Empty);
      }
    }
    public static string ParameterValueSourceHasIncorrectFormat
    {
      get
      {
        return GetString("ParameterValueSourceHasIncorrectFormat", string.Empty);
      }
    }
    public static string ParameterValueTypeIdIsOutOfRange
    {
      get
      {
        return GetString("ParameterValueTypeIdIsOutOfRange", string.Empty);
      }
    }
    public static string ParentDoesNotMatch
    {
      get
      {
        return GetString("ParentDoesNotMatch", string.Empty);
      }
    }
    public static string ReferencedTableNotExist
    {
      get
      {
        return GetString("ReferencedTableNotExist", string.Empty);
      }
    }
    public static string RemovingStructure20
    {
      get
      {
        return GetString("RemovingStructure20", string.Empty);
      }
    }
    public static string RemovingTheRootCalculationIsForbidden
    {
      get
      {
        return GetString("RemovingTheRootCalculationIsForbidden", string.Empty);
      }
    }
    public static string RequirementDisconnectedFromStorage
    {
      get
      {
        return GetString("RequirementDisconnectedFromStorage", string.Empty);
      }
    }
    public static string RequirementMustHaveName
    {
      get
      {
        return GetString("RequirementMustHaveName", string.Empty);
      }
    }
    public static string RequirementMustHaveValue
    {
      get
      {
        return GetString("RequirementMustHaveValue", string.Empty);
      }
    }
    public static string RequirementNotFoundById
    {
      get
      {
        return GetString("RequirementNotFoundById", string.Empty);
      }
    }
    public static string RequirementNotInNormalState
    {
      get
      {
        return GetString("RequirementNotInNormalState", string.Empty);
      }
    }
    public static string RequirementRemovedFromStorage
    {
      get
      {
        return GetString("RequirementRemovedFromStorage", string.Empty);
      }
    }
    public static string RootCalcDefaultDesc
    {
      get
      {
        return GetString("RootCalcDefaultDesc", string.Empty);
      }
    }
    public static string RootCalcDefaultName
    {
      get
      {
        return GetString("RootCalcDefaultName", string.Empty);
      }
    }
    public static string RootCalculationIdNotFound
    {
      get
      {
        return GetString("RootCalculationIdNotFound", string.Empty);
      }
    }
    public static string SaveToDocument20NeedMaterialsGuide
    {
      get
      {
        return GetString("SaveToDocument20NeedMaterialsGuide", string.Empty);
      }
    }
    /// <summary>
    /// SavingChangesFor31 and SavingChangesFor33 read two distinct entries; another numbered
    /// variant would need both a new property and a new resource entry.
    /// </summary>
    public static string SavingChangesFor31
    {
      get
      {
        return GetString("SavingChangesFor31", string.Empty);
      }
    }
    public static string SavingChangesFor33
    {
      get
      {
        return GetString("SavingChangesFor33", string.Empty);
      }
    }
    public static string ScriptConteinsErrors
    {
      get
      {
        return GetString("ScriptConteinsErrors", string.Empty);
      }
    }
    public static string StorageVersionNotDetectedOrNotSupported
    {
      get
      {
        return GetString("StorageVersionNotDetectedOrNotSupported", string.Empty);
      }
    }
    public static string TableDisconnectedFromStorage
    {
      get
      {
        return GetString("TableDisconnectedFromStorage", string.Empty);
      }
    }
    public static string TabledParameterHasWrongFormat
    {
      get
      {
        return GetString("TabledParameterHasWrongFormat", string.Empty);
      }
    }
    public static string TableMustHaveContent
    {
      get
      {
        return GetString("TableMustHaveContent", string.Empty);
      }
    }
    public static string TableMustHaveId
    {
      get
      {
        return GetString("TableMustHaveId", string.Empty);
      }
    }
    public static string TableMustHaveName
    {
      get
      {
        return GetString("TableMustHaveName", string.Empty);
      }
    }
    public static string TableNotFoundById
    {
      get
      {
        return GetString("TableNotFoundById", string.Empty);
      }
    }
    public static string TableRemovedFromStorage
    {
      get
      {
        return GetString("TableRemovedFromStorage", string.Empty);
      }
    }
    public static string TablesListIsEmpty
    {
      get
      {
        return GetString("TablesListIsEmpty", string.Empty);
      }
    }
    /// <summary>
    /// None of the numbered Updating keys is derived from another; each needs its own entry in a
    /// translated resource set, or that culture shows the neutral text.
    /// </summary>
    public static string UpdatingCalculationsParametersTo31
    {
      get
      {
        return GetString("UpdatingCalculationsParametersTo31", string.Empty);
      }
    }
    public static string UpdatingCalculationsParametersTo33
    {
      get
      {
        return GetString("UpdatingCalculationsParametersTo33", string.Empty);
      }
    }
    public static string UpdatingCalculationsRequirementsTo33
    {
      get
      {
        return GetString("UpdatingCalculationsRequirementsTo33", string.Empty);
      }
    }
    public static string UpdatingDataBaseStructureTo30
    {
      get
      {
        return GetString("UpdatingDataBaseStructureTo30", string.Empty);
      }
    }
    public static string UpdatingDataBaseStructureTo31
    {
      get
      {
        return GetString("UpdatingDataBaseStructureTo31", string.Empty);
      }
    }
    public static string UpdatingDataBaseStructureTo32
    {
      get
      {
        return GetString("UpdatingDataBaseStructureTo32", string.Empty);
      }
    }
    public static string UpdatingDataBaseStructureTo33
    {
      get
      {
        return GetString("UpdatingDataBaseStructureTo33", string.Empty);
      }
    }
    public static string UpdatingTablesTo31
    {
      get
      {
        return GetString("UpdatingTablesTo31", string.Empty);
      }
    }
    public static string UpdatingTablesTo32
    {
      get
      {
        return GetString("UpdatingTablesTo32", string.Empty);
      }
    }
    public static string UseExponentialNotation
    {
      get
      {
        return GetString("UseExponentialNotation", string.Empty);
      }
    }
    public static string ValueIsNotIncludedInListOfAllowedValues
    {
      get
      {
        return GetString("ValueIsNotIncludedInListOfAllowedValues", string.Empty);
      }
    }
    public static string YouCanNotAddCalculationToFinalCalculation
    {
      get
      {
        return GetString("YouCanNotAddCalculationToFinalCalculation", string.Empty);
      }
    }
    /// <summary>
    /// This and the later properties break the alphabetical order of those above; a property's
    /// position in the class has no effect, because lookup goes only by the key.
    /// </summary>
    public static string MaterialsNormalization
    {
      get
      {
        return GetString("MaterialsNormalization", string.Empty);
      }
    }
    public static string UpdatingDatabaseWithVersionLessThan30IsNotSupported
    {
      get
      {
        return GetString("UpdatingDatabaseWithVersionLessThan30IsNotSupported", string.Empty);
      }
    }
    public static string LoginWithDifferentCredentialsQuestion
    {
      get
      {
        return GetString("LoginWithDifferentCredentialsQuestion", string.Empty);
      }
    }
    /// <summary>
    /// An empty result here cannot be told apart from an entry whose text really is empty; only
    /// ResourceManager.GetString, which returns null for a missing key, can make that distinction.
    /// </summary>
    public static string ModNormAdministratorPermission
    {
      get
      {
        return GetString("ModNormAdministratorPermission", string.Empty);
      }
    }
    public static string Permission_RequiedToStartApplication
    {
      get
      {
        return GetString("Permission_RequiedToStartApplication", string.Empty);
      }
    }
    public static string Calculations
    {
      get
      {
        return GetString("Calculations", string.Empty);
      }
    }
    /// <summary>
    /// Adding a new string means adding a property with this same pattern and an entry under the
    /// identical key in the neutral resource file, plus translations where needed.
    /// </summary>
    public static string UnsupportedDocumentFormat
    {
      get
      {
        return GetString("UnsupportedDocumentFormat", string.Empty);
      }
    }
  }
}
