/*
 * Looks up localized message strings for this assembly through a single ResourceManager that is
 * created on first use. Each public property passes its own name as the key to the private
 * GetString helper. GetString reads the entry under the static Culture and substitutes an empty
 * string when the lookup yields null. Apart from the manager, nothing is cached, so every property
 * read is a fresh lookup and a change to Culture applies from the next read.
 */
using System.Resources;
using System.Globalization;

namespace Welletec.Vertical.Core.Loodsman
{
    /// <summary>
    /// The class is static, so the manager and the culture are shared by every caller in the
    /// process and there is no per-instance state.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Backing field for the ResourceManager property; it stays null until that property is
        /// first read.
        /// </summary>
        private static ResourceManager _ResourceManager;
        /// <summary>
        /// This culture is passed to every lookup, and only this assembly can set it. While it is
        /// null, ResourceManager.GetString resolves against the current thread's UI culture,
        /// falling back through parent cultures to the neutral resources.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Creates the manager on first access and reuses it afterwards. ResourceManager(Type)
        /// takes both the base name and the assembly from the Resources type. The compiled
        /// resources must therefore be embedded in this assembly under that type's full name, and
        /// moving or renaming this class changes where lookups go.
        /// </summary>
        public static ResourceManager ResourceManager => _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));

        /// <summary>
        /// Returns the localized entry, or defaultValue when ResourceManager.GetString gives null
        /// because the key is absent in every culture searched. It still throws
        /// MissingManifestResourceException when no neutral resource set exists, and
        /// InvalidOperationException when the entry is not a string, so the default covers only
        /// absent keys. With defaultValue omitted, the result can be null.
        /// </summary>
        private static string GetString(string resourceKey, string? defaultValue = null) => ResourceManager.GetString(resourceKey, Resources.Culture) ?? defaultValue;


        /// <summary>
        /// Each property below uses its own name as a literal key and an empty-string default.
        /// Renaming a property leaves its key unchanged, and changing a literal without the
        /// resource entry makes that property return an empty string instead of failing.
        /// </summary>
        public static string SimilarObjectAlreadyExistsInDatabase => GetString("SimilarObjectAlreadyExistsInDatabase", string.Empty);

        public static string ObjectIsAlreadyLockedInCheckout => GetString("ObjectIsAlreadyLockedInCheckout", string.Empty);

        public static string FailedToCreateCheckout => GetString("FailedToCreateCheckout", string.Empty);

        public static string FailedToGetCreatedCheckout => GetString("FailedToGetCreatedCheckout", string.Empty);

        public static string FailedToParseCheckoutId => GetString("FailedToParseCheckoutId", string.Empty);

        public static string FailedToGetCheckoutList => GetString("FailedToGetCheckoutList", string.Empty);

        public static string FailedToGetCheckoutById => GetString("FailedToGetCheckoutById", string.Empty);

        public static string FailedToGetCheckoutByObjectId => GetString("FailedToGetCheckoutByObjectId", string.Empty);

        public static string FailedToGetCurrentCheckout => GetString("FailedToGetCurrentCheckout", string.Empty);

        public static string FailedToUnlockObject => GetString("FailedToUnlockObject", string.Empty);

        public static string FailedToGetListOfObjectFiles => GetString("FailedToGetListOfObjectFiles", string.Empty);

        public static string FailedToAddFile => GetString("FailedToAddFile", string.Empty);

        public static string FailedToGetLink => GetString("FailedToGetLink", string.Empty);

        /// <summary>
        /// The trailing 1 is part of the key, and the resource entry must carry exactly the same
        /// name.
        /// </summary>
        public static string AllLinksShouldHaveSameObject1 => GetString("AllLinksShouldHaveSameObject1", string.Empty);

        public static string FailedToGetCreatedObject => GetString("FailedToGetCreatedObject", string.Empty);

        public static string ObjectsCantBeLinkedBySelectedLinkType => GetString("ObjectsCantBeLinkedBySelectedLinkType", string.Empty);

        public static string FailedToExecuteCreateCopyMethod => GetString("FailedToExecuteCreateCopyMethod", string.Empty);

        public static string FailedToExecuteCreateVersionMethod => GetString("FailedToExecuteCreateVersionMethod", string.Empty);

        public static string CantCompleteOperation => GetString("CantCompleteOperation", string.Empty);

        public static string OperationOrderNotSetInModel => GetString("OperationOrderNotSetInModel", string.Empty);

        public static string TextAttributeNotSetInModel => GetString("TextAttributeNotSetInModel", string.Empty);

        public static string OperationOrderNotFilled => GetString("OperationOrderNotFilled", string.Empty);

        public static string ObjectCantBeChanged => GetString("ObjectCantBeChanged", string.Empty);

        public static string ObjectIsNotVersioned => GetString("ObjectIsNotVersioned", string.Empty);

        public static string FailedToCreateObjectCopy => GetString("FailedToCreateObjectCopy", string.Empty);

        public static string LinkIsMissingOrNotConfiguredInModel => GetString("LinkIsMissingOrNotConfiguredInModel", string.Empty);

        public static string NotFoundParentObjectById => GetString("NotFoundParentObjectById", string.Empty);

        public static string NotFoundLinkBetweenObjectAndParentObject => GetString("NotFoundLinkBetweenObjectAndParentObject", string.Empty);

        public static string NoObjectsAvailableToDelete => GetString("NoObjectsAvailableToDelete", string.Empty);

        public static string ThisObjectTypeCannotAddedToChildrenObjects => GetString("ThisObjectTypeCannotAddedToChildrenObjects", string.Empty);

        public static string CantCreateVersionOriginalObject => GetString("CantCreateVersionOriginalObject", string.Empty);

        public static string NotFoundOriginalLinkForRestoreObject => GetString("NotFoundOriginalLinkForRestoreObject", string.Empty);

        public static string EffectivityParameterNotFound => GetString("EffectivityParameterNotFound", string.Empty);

        public static string FailedToGetEffectivityParameters => GetString("FailedToGetEffectivityParameters", string.Empty);

        public static string CannotRestoreObjectInStateNew => GetString("CannotRestoreObjectInStateNew", string.Empty);

        public static string NotFoundOriginalObjectForRestoreObject => GetString("NotFoundOriginalObjectForRestoreObject", string.Empty);

        public static string CannotRestoreObjectInStateOriginal => GetString("CannotRestoreObjectInStateOriginal", string.Empty);

        public static string NotFoundActualVersionOfChangedObject => GetString("NotFoundActualVersionOfChangedObject", string.Empty);

        public static string NotFoundActualVersionOfOriginalObject => GetString("NotFoundActualVersionOfOriginalObject", string.Empty);

        public static string CouldNotCreateCopyOriginalLink => GetString("CouldNotCreateCopyOriginalLink", string.Empty);

        /// <summary>
        /// These three keys differ only in their first word, and each needs its own entry, because
        /// no lookup falls back from one key to another.
        /// </summary>
        public static string UserNotFoundWhenAssigningAccess => GetString("UserNotFoundWhenAssigningAccess", string.Empty);

        public static string PostNotFoundWhenAssigningAccess => GetString("PostNotFoundWhenAssigningAccess", string.Empty);

        public static string UnitNotFoundWhenAssigningAccess => GetString("UnitNotFoundWhenAssigningAccess", string.Empty);

        public static string UnknownOwnerType => GetString("UnknownOwnerType", string.Empty);

        /// <summary>
        /// The key ends in TTP exactly as written and must match the resource entry letter for
        /// letter.
        /// </summary>
        public static string NotFoundOriginalObjectTTP => GetString("NotFoundOriginalObjectTTP", string.Empty);

        public static string NotFoundActualVersionOfChangedParentObject => GetString("NotFoundActualVersionOfChangedParentObject", string.Empty);

        public static string NotFoundTechnology => GetString("NotFoundTechnology", string.Empty);

        public static string NotFoundLinkAttribute => GetString("NotFoundLinkAttribute", string.Empty);

        public static string CantChangeLinkProperty => GetString("CantChangeLinkProperty", string.Empty);

        public static string CantChangeAttributeLinkType => GetString("CantChangeAttributeLinkType", string.Empty);

        public static string LinkIsNotQuantitative => GetString("LinkIsNotQuantitative", string.Empty);

        public static string LinkHasEntries => GetString("LinkHasEntries", string.Empty);

        public static string LinkAttributeCantBeChanged => GetString("LinkAttributeCantBeChanged", string.Empty);

        public static string PropertiesAttributeNotSetInModel => GetString("PropertiesAttributeNotSetInModel", string.Empty);

        public static string DocumentsPackagePropertiesEmpty => GetString("DocumentsPackagePropertiesEmpty", string.Empty);

        public static string DocumentsPackagePropertiesReadFailed => GetString("DocumentsPackagePropertiesReadFailed", string.Empty);

        public static string NotFoundObjectAttribute => GetString("NotFoundObjectAttribute", string.Empty);

        public static string HaveNotRightsForObject => GetString("HaveNotRightsForObject", string.Empty);

        public static string CantChangeAttributeType => GetString("CantChangeAttributeType", string.Empty);

        public static string NotFoundRootObject => GetString("NotFoundRootObject", string.Empty);

        public static string NotFoundObjectType => GetString("NotFoundObjectType", string.Empty);

        public static string ReportTemplateNotLoaded => GetString("ReportTemplateNotLoaded", string.Empty);

        public static string ReportTemplateNotFound => GetString("ReportTemplateNotFound", string.Empty);

        public static string UserDontHavePermissionToCreateObjectInDefaultState => GetString("UserDontHavePermissionToCreateObjectInDefaultState", string.Empty);

        /// <summary>
        /// The lowercase v in this key matters, because ResourceManager compares names
        /// case-sensitively unless its IgnoreCase property is set, and this class never sets it.
        /// </summary>
        public static string CantCreateParentObjectversion => GetString("CantCreateParentObjectversion", string.Empty);

        public static string ObjectIsExternal => GetString("ObjectIsExternal", string.Empty);

        public static string ObjectTypeExpected => GetString("ObjectTypeExpected", string.Empty);

        public static string TemplateNameIsEmpty => GetString("TemplateNameIsEmpty", string.Empty);

        public static string ReportBuilderConfigObjectNotFound => GetString("ReportBuilderConfigObjectNotFound", string.Empty);

        public static string UserDontHavePermissionToDeleteObjectInCurrentState => GetString("UserDontHavePermissionToDeleteObjectInCurrentState", string.Empty);

        public static string TextAttributeExpected => GetString("TextAttributeExpected", string.Empty);

        public static string NotFoundTemplatesPackageById => GetString("NotFoundTemplatesPackageById", string.Empty);

        public static string NotFoundPolynomObjectByLocation => GetString("NotFoundPolynomObjectByLocation", string.Empty);

        public static string TypeNotDefinedOfTypesForPolynomObject => GetString("TypeNotDefinedOfTypesForPolynomObject", string.Empty);

        public static string FailedToGetTemplatedState => GetString("FailedToGetTemplatedState", string.Empty);

        /// <summary>
        /// To add a message, declare another property in the same form and add a resource entry
        /// with the identical name.
        /// </summary>
        public static string FailedToDeterminePolynomLocation => GetString("FailedToDeterminePolynomLocation", string.Empty);


    }
}
