namespace Welletec.Vertical.Core
{
    using System;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Static accessors for localized texts. Each property performs a fresh lookup on every read,
    /// so a value reflects the Culture in effect at that moment. Callers that keep a returned
    /// string will not see a later change of Culture. Every property passes an empty string as the
    /// default, so a missing key yields an empty text rather than null. Texts containing {0}, {1}
    /// or {2} are composite format strings and must go through string.Format with that many
    /// arguments. Otherwise the placeholders appear verbatim.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Created on first access through ResourceManager and reused after that. Nothing else
        /// assigns it.
        /// </summary>
        private static ResourceManager _ResourceManager;

        /// <summary>
        /// When left null, ResourceManager.GetString falls back to the thread's CurrentUICulture.
        /// Setting it here overrides the thread culture for every lookup in this class until it is
        /// reset. It is internal, so only this assembly can pin a culture.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture { get; set; }
        /// <summary>
        /// The manager is built from typeof(Resources). It therefore looks for the resources whose
        /// base name is this class's full name, Welletec.Vertical.Core.Resources, in this assembly
        /// and its satellite assemblies. Renaming or moving the class changes that base name, and
        /// the lookups would no longer find the embedded texts.
        /// </summary>
        public static ResourceManager ResourceManager => _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));

        /// <summary>
        /// Single lookup path for every property. A key missing from the requested culture is
        /// resolved through the ResourceManager's parent-culture fallback before defaultValue is
        /// used. The defaultValue parameter defaults to null, so a direct call without a second
        /// argument can return null.
        /// </summary>
        private static string GetString(string resourceKey, string defaultValue = null)
        {
            // The null-coalescing operator turns a failed lookup (null) into defaultValue. A
            // resource that exists but holds an empty string is returned as empty, not replaced by
            // defaultValue.
            return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
        }

        // [English] Root object with nonempty list of objects can't be added to document.
        public static string AddingTemplateRootObjectNotSupported => GetString("AddingTemplateRootObjectNotSupported", string.Empty);

        // [English] Angle
        public static string AngleValue => GetString("AngleValue", string.Empty);

        // [English] Angle in degrees
        public static string AngleValue_Degrees => GetString("AngleValue_Degrees", string.Empty);

        /// <summary>
        /// Key matches the property name. It sits with the other AngleValue entries as one of the
        /// angle unit variants.
        /// </summary>
        public static string AngleValue_DegreesMinutesSeconds => GetString("AngleValue_DegreesMinutesSeconds", string.Empty);

        // [English] Angle in radians
        public static string AngleValue_Radians => GetString("AngleValue_Radians", string.Empty);

        // [English] Assignment of objects from different documents  is not allowed.
        public static string AssignmentObjectFromDifferentDocumentsNotAllowed => GetString("AssignmentObjectFromDifferentDocumentsNotAllowed", string.Empty);

        // [English] Attribute {0} of class {1} not found
        public static string Attribute_OfClass_NotFound => GetString("Attribute_OfClass_NotFound", string.Empty);

        // [English] Attribute {0} is not a member of class {1} hierarchy
        public static string AttributeIsNotMemberOfClassesHierarchy => GetString("AttributeIsNotMemberOfClassesHierarchy", string.Empty);

        // [English] Binary
        public static string BinaryValue => GetString("BinaryValue", string.Empty);

        // Image value
        public static string ImageValue => GetString("ImageValue", string.Empty);

        // [English] Linked object
        public static string ReferenceValue => GetString("ReferenceValue", string.Empty);

        // [English] Boolean
        public static string BooleanValue => GetString("BooleanValue", string.Empty);

        // [English] (<...>)
        public static string Brackets_Angle => GetString("Brackets_Angle", string.Empty);

        // [English] ({...})
        public static string Brackets_Curly => GetString("Brackets_Curly", string.Empty);

        // [English] (None)
        public static string Brackets_None => GetString("Brackets_None", string.Empty);

        // [English] (...)
        public static string Brackets_Round => GetString("Brackets_Round", string.Empty);

        // [English] ([...])
        public static string Brackets_Square => GetString("Brackets_Square", string.Empty);

        /// <summary>
        /// Key matches the property name. The text is looked up the same way as the others and is
        /// empty when absent.
        /// </summary>
        public static string CaseSensitive => GetString("CaseSensitive", string.Empty);

        // [English] Change notification deletion is prohibited.
        public static string ChangeNotificationCannotBeRemoved => GetString("ChangeNotificationCannotBeRemoved", string.Empty);

        /// <summary>
        /// Belongs to the Changes_ group of change-notification texts. It is looked up under its
        /// own name like the rest.
        /// </summary>
        public static string Changes_DocumentIsApproved => GetString("Changes_DocumentIsApproved", string.Empty);

        // [English] Document is not approved.
        public static string Changes_DocumentMustBeApproved => GetString("Changes_DocumentMustBeApproved", string.Empty);

        // [English] DSE not found.
        public static string Changes_DseNotFound => GetString("Changes_DseNotFound", string.Empty);

        // [English] Failed to load DSE {0}: {1}.
        public static string Changes_EssentialsLoadFailed => GetString("Changes_EssentialsLoadFailed", string.Empty);

        // [English] DSE update is prohibited.
        public static string Changes_EssentialsUpdateRejected => GetString("Changes_EssentialsUpdateRejected", string.Empty);

        // [English] Changed document contains some fragments.
        public static string Changes_FragmentsPresent => GetString("Changes_FragmentsPresent", string.Empty);

        // [English] Failed to lock {0} {1}.
        public static string Changes_LockFailed => GetString("Changes_LockFailed", string.Empty);

        // [English] Change notification user not in fragments creators list.
        public static string Changes_NotificationCannotBeMoved => GetString("Changes_NotificationCannotBeMoved", string.Empty);

        // [English] Failed to create change notification: {0}.
        public static string Changes_NotificationCreationFailed => GetString("Changes_NotificationCreationFailed", string.Empty);

        // [English] Change notification is approved.
        public static string Changes_NotificationIsApproved => GetString("Changes_NotificationIsApproved", string.Empty);

        // [English] The notice of changes is not approved.
        public static string Changes_NotificationIsNotApproved => GetString("Changes_NotificationIsNotApproved", string.Empty);

        // [English] Change notification with id "{0}" is system.
        public static string Changes_NotificationIsSystem => GetString("Changes_NotificationIsSystem", string.Empty);

        // [English] Some errors occurred during changes implementation.
        public static string Changes_ReportHasErrors => GetString("Changes_ReportHasErrors", string.Empty);

        // [English] Technology with specified identifier is approved.
        public static string Changes_TechnologyIsApproved => GetString("Changes_TechnologyIsApproved", string.Empty);

        // [English] Technology with specified identifier is not approved.
        public static string Changes_TechnologyIsNotApproved => GetString("Changes_TechnologyIsNotApproved", string.Empty);

        // [English] Changes manager inactive.
        public static string ChangesManagerIsInactive => GetString("ChangesManagerIsInactive", string.Empty);

        // [English] {0} does not have relations with {1}.
        public static string Class_DoesNotHaveRelationsWithClass_ => GetString("Class_DoesNotHaveRelationsWithClass_", string.Empty);

        // [English] Class {0} not found
        public static string Class_NotFound => GetString("Class_NotFound", string.Empty);

        // [English] Class with name "{0}" not found in scripts library.
        public static string Class_NotFoundInScriptsLibrary => GetString("Class_NotFoundInScriptsLibrary", string.Empty);

        // [English] Class can not by base for himself.
        public static string ClassCannotBeBaseForHimself => GetString("ClassCannotBeBaseForHimself", string.Empty);

        // [English] Classes data not found
        public static string ClassesDataNotFound => GetString("ClassesDataNotFound", string.Empty);

        // [English] Classes inheritance chain may contain no duplicates
        public static string ClassesInheritanceChainMayNotContainDuplicates => GetString("ClassesInheritanceChainMayNotContainDuplicates", string.Empty);

        // [English] Classes relations data not found
        public static string ClassesRelationsDataNotFound => GetString("ClassesRelationsDataNotFound", string.Empty);

        // [English] Class member with name {0} already exists
        public static string ClassMember_WithName_AlreadyExists => GetString("ClassMember_WithName_AlreadyExists", string.Empty);

        // [English] Class member with name {0} not found
        public static string ClassMemberWithName_NotFound => GetString("ClassMemberWithName_NotFound", string.Empty);

        // [English] Class not found.
        public static string ClassNotFound => GetString("ClassNotFound", string.Empty);

        // [English] Class with name {0} already exists
        public static string ClassWithName_AlreadyExists => GetString("ClassWithName_AlreadyExists", string.Empty);

        // [English] Class with name {0} not found
        public static string ClassWithName_NotFound => GetString("ClassWithName_NotFound", string.Empty);

        /// <summary>
        /// Key matches the property name. It differs from ClassWithName_AlreadyExists, which is a
        /// separate key with its own text.
        /// </summary>
        public static string ClassWithSomeNameAlreadyExists => GetString("ClassWithSomeNameAlreadyExists", string.Empty);

        // [English] Can't perform operation because type of element is not registred as technology complex value.
        public static string ComplexValueTypeNotRegistered => GetString("ComplexValueTypeNotRegistered", string.Empty);

        // [English] Complex value type with id {0} not found.
        public static string ComplexValueTypeWithId_NotFound => GetString("ComplexValueTypeWithId_NotFound", string.Empty);

        // [English] Complex value type with name {0} not found.
        public static string ComplexValueTypeWithName_NotFound => GetString("ComplexValueTypeWithName_NotFound", string.Empty);

        /// <summary>
        /// Key matches the property name. ZipFileStructureDamaged is a separate key with its own
        /// text.
        /// </summary>
        public static string CompoundFileStructureDamaged => GetString("CompoundFileStructureDamaged", string.Empty);

        // [English] Model settings not found
        public static string ConfigurationDataNotFound => GetString("ConfigurationDataNotFound", string.Empty);

        // [English] It is not possible to convert the value type {0} to the boolean type.
        public static string Converting_ToBooleanNotSupported => GetString("Converting_ToBooleanNotSupported", string.Empty);

        // [English] Converting "{0}" to byte[] not supported.
        public static string Converting_ToByteArrayNotSupported => GetString("Converting_ToByteArrayNotSupported", string.Empty);

        // [English] It is impossible to convert the value type {0} to the type of date and time.
        public static string Converting_ToDateTimeNotSupported => GetString("Converting_ToDateTimeNotSupported", string.Empty);

        // [English] It is not possible to convert the value type {0} to a real number.
        public static string Converting_ToDoubleNotSupported => GetString("Converting_ToDoubleNotSupported", string.Empty);

        // [English] Converting value type with id "{0}" and name "{1}" to "{2}" value type not supported.
        public static string Converting_ToGuidNotSupported => GetString("Converting_ToGuidNotSupported", string.Empty);

        // [English] It is not possible to convert the value type {0} to an integer.
        public static string Converting_ToIntegerNotSupported => GetString("Converting_ToIntegerNotSupported", string.Empty);

        // [English] Creating cyclic objects relations is not supported.
        public static string CreatingCyclicObjectsRelationsNotSupported => GetString("CreatingCyclicObjectsRelationsNotSupported", string.Empty);

        // [English] Creating of document clone from fragmented document is not supported.
        public static string CreatingDocumentCloneFromFragmentedDocumentNotSupported => GetString("CreatingDocumentCloneFromFragmentedDocumentNotSupported", string.Empty);

        // [English] Creating technology object from document with fragments are not supported.
        public static string CreatingTemplatedDocumentFromFragmentedDocumentIsNotSupported => GetString("CreatingTemplatedDocumentFromFragmentedDocumentIsNotSupported", string.Empty);

        // [English] Creating technology object from document with template provess is not supported.
        public static string CreatingTemplatedDocumentFromTemplatedDocumentIsNotSupported => GetString("CreatingTemplatedDocumentFromTemplatedDocumentIsNotSupported", string.Empty);

        // [English] Current user cannot be an fragment owner.
        public static string CurrentUserCanNotBeFragmentOwner => GetString("CurrentUserCanNotBeFragmentOwner", string.Empty);

        // [English] Data storage not supports custom data.
        public static string CustomDataNotFound => GetString("CustomDataNotFound", string.Empty);

        // [English] Defined data format value {0} not supported.
        public static string DataFormatNotDefinedOrNotSupported => GetString("DataFormatNotDefinedOrNotSupported", string.Empty);

        // [English] Data storage does not contain data with type {0}.
        public static string DataStorageNotFound => GetString("DataStorageNotFound", string.Empty);

        // [English] Data storage version can not be greater than API version.
        public static string DataStorageVersionGreaterThanCurrentVersion => GetString("DataStorageVersionGreaterThanCurrentVersion", string.Empty);

        // [English] Date and time
        public static string DateTimeValue => GetString("DateTimeValue", string.Empty);

        // [English] Default attributes group name changing prohibited.
        public static string DefaultAttributesGroupNameChangingProhibited => GetString("DefaultAttributesGroupNameChangingProhibited", string.Empty);

        // [English] Default .NET constructor not found for type {0}.
        public static string DefaultConstructorNotFoundForType_ => GetString("DefaultConstructorNotFoundForType_", string.Empty);

        // [English] Default data model needs to be updated.
        public static string DefaultModelNeedsToBeUpdated => GetString("DefaultModelNeedsToBeUpdated", string.Empty);

        // [English] Default data model can't be null.
        public static string DefaultModelNotFound => GetString("DefaultModelNotFound", string.Empty);

        // [English] The default data model not found in profile.
        public static string DefaultModelNotFoundInProfile => GetString("DefaultModelNotFoundInProfile", string.Empty);

        // [English] Default data model does not loaded.
        public static string DefaultModelNotLoaded => GetString("DefaultModelNotLoaded", string.Empty);

        // [English] Deleting edited fragments is prohibited.
        public static string DeletingEditedFragmentsIsProhibited => GetString("DeletingEditedFragmentsIsProhibited", string.Empty);

        // [English] Deleting fragments is prohibitet.
        public static string DeletingFragmentsIsProhibited => GetString("DeletingFragmentsIsProhibited", string.Empty);

        // [English] Dimension
        public static string DimensionValue => GetString("DimensionValue", string.Empty);

        // [English] Diameter
        public static string DimensionValue_Diameter => GetString("DimensionValue_Diameter", string.Empty);

        // [English] Hole dimension size Ds
        public static string DimensionValue_Hole => GetString("DimensionValue_Hole", string.Empty);

        // [English] Length
        public static string DimensionValue_Lenght => GetString("DimensionValue_Lenght", string.Empty);

        // [English] Radius
        public static string DimensionValue_Radius => GetString("DimensionValue_Radius", string.Empty);

        // [English] Shaft dimension size ds
        public static string DimensionValue_Shaft => GetString("DimensionValue_Shaft", string.Empty);

        // [English] Square
        public static string DimensionValue_Square => GetString("DimensionValue_Square", string.Empty);

        /// <summary>
        /// The key is spelled exactly as the property name. Correcting the spelling in only one of
        /// the resource file or this string would break the lookup and produce an empty text.
        /// </summary>
        public static string DocumentCeatorCanNotBeFragmentOwner => GetString("DocumentCeatorCanNotBeFragmentOwner", string.Empty);

        // [English] Data storage not supports document data.
        public static string DocumentDataNotFound => GetString("DocumentDataNotFound", string.Empty);

        // [English] Document already has loaded fragment.
        public static string DocumentHasLoadedFragmentAtThisTime => GetString("DocumentHasLoadedFragmentAtThisTime", string.Empty);

        // [English] Identifiers of document and RootObject does not match.
        public static string DocumentIdNotEqualsRootObjectId => GetString("DocumentIdNotEqualsRootObjectId", string.Empty);

        // [English] Object has been destroyed and can not be used.
        public static string DocumentIsDestroyed => GetString("DocumentIsDestroyed", string.Empty);

        // [English] Document is readonly.
        public static string DocumentIsReadonly => GetString("DocumentIsReadonly", string.Empty);

        // [English] Document root object can not be placed in fragment.
        public static string DocumentRootObjectCanNotBePlacedInFragment => GetString("DocumentRootObjectCanNotBePlacedInFragment", string.Empty);

        // [English] The complete package of documents has an invalid format.
        public static string DocumentsComplect => GetString("DocumentsComplect", string.Empty);

        // [English] Identifiers of the document and file do not match.
        public static string DocumentsIdsDoNotMatch => GetString("DocumentsIdsDoNotMatch", string.Empty);

        // [English] Numerical real
        public static string DoubleValue => GetString("DoubleValue", string.Empty);

        // [English] Object has been destroyed and can not be used.
        public static string ElementDestroyedAndCanNotBeUsed => GetString("ElementDestroyedAndCanNotBeUsed", string.Empty);

        // [English] Object is readonly and can not be changed.
        public static string ElementIsReadOnlyAndCanNotBeChanged => GetString("ElementIsReadOnlyAndCanNotBeChanged", string.Empty);

        // [English] Object is system and can not be changed.
        public static string ElementIsSystemAndCanNotBeChanged => GetString("ElementIsSystemAndCanNotBeChanged", string.Empty);

        // [English] Cyclic link found.
        public static string EndToEndDocumentBuilder_CyclicLinkFound => GetString("EndToEndDocumentBuilder_CyclicLinkFound", string.Empty);

        // [English] DSE not found.
        public static string EndToEndDocumentBuilder_DseNotFound => GetString("EndToEndDocumentBuilder_DseNotFound", string.Empty);

        // [English] RootObject {0} not found in linked file.
        public static string EndToEndDocumentBuilder_InvalidRootObject => GetString("EndToEndDocumentBuilder_InvalidRootObject", string.Empty);

        // [English] Failed to load linked file {0}: {1}
        public static string EndToEndDocumentBuilder_LinkedFileLoadFailed => GetString("EndToEndDocumentBuilder_LinkedFileLoadFailed", string.Empty);

        // [English] Linked file not found.
        public static string EndToEndDocumentBuilder_LinkedFileNotFound => GetString("EndToEndDocumentBuilder_LinkedFileNotFound", string.Empty);

        // [English] Link operation 'Replace' did not succeed.
        public static string EndToEndDocumentBuilder_LinkOperationReplaceFailed => GetString("EndToEndDocumentBuilder_LinkOperationReplaceFailed", string.Empty);

        // [English] Link operations not found.
        public static string EndToEndDocumentBuilder_LinkOperationsNotFound => GetString("EndToEndDocumentBuilder_LinkOperationsNotFound", string.Empty);

        // [English] Failed to build relative path from "{0}" to "{1}".
        public static string EndToEndDocumentBuilder_RelativePathBuildFailed => GetString("EndToEndDocumentBuilder_RelativePathBuildFailed", string.Empty);

        // [English] Tech file not found.
        public static string EndToEndDocumentBuilder_TechFileNotFound => GetString("EndToEndDocumentBuilder_TechFileNotFound", string.Empty);

        // [English] TTP-object validation not supported.
        public static string EndToEndDocumentBuilder_TTPUnsupported => GetString("EndToEndDocumentBuilder_TTPUnsupported", string.Empty);

        // [English] Event handlers data not found.
        public static string EventHandlersDataNotFound => GetString("EventHandlersDataNotFound", string.Empty);

        // [English] Failed to add report template {0}: {1}
        public static string FailedToAddReportTemplate => GetString("FailedToAddReportTemplate", string.Empty);

        // [English] Failed to call default NEW for {0}.
        public static string FailedToCallDefaultConstructorForType_ => GetString("FailedToCallDefaultConstructorForType_", string.Empty);

        // [English] Failed report templates library search: {0}
        public static string FailedToCheckReportTemplateExistence => GetString("FailedToCheckReportTemplateExistence", string.Empty);

        // [English] Failed to export document: old format not supported in current version.
        public static string FailedToExportDocumentToOldFormat => GetString("FailedToExportDocumentToOldFormat", string.Empty);

        // [English] Failed to invoke method {0} from scripts library: {1}
        public static string FailedToInvokeMethod_FromScriptsLibrary => GetString("FailedToInvokeMethod_FromScriptsLibrary", string.Empty);

        // [English] Failed to load settings of numeration service: {0}
        public static string FailedToLoadNumerationServiceSettings => GetString("FailedToLoadNumerationServiceSettings", string.Empty);

        // [English] Failed to load report template document: {0}
        public static string FailedToLoadReportTemplateDocument => GetString("FailedToLoadReportTemplateDocument", string.Empty);

        // [English] Failed to get a list of report templates: {0}
        public static string FailedToReadReportsTemplatesList => GetString("FailedToReadReportsTemplatesList", string.Empty);

        // [English] Failed to remove report template {0}: {1}
        public static string FailedToRemoveReportTemplate => GetString("FailedToRemoveReportTemplate", string.Empty);

        // [English] Failed to save file in temporary directory: {0}
        public static string FailedToSaveTemporaryFile => GetString("FailedToSaveTemporaryFile", string.Empty);

        // [English] Scripts library compilation failed.
        public static string FailedToScriptsLibraryCompilation => GetString("FailedToScriptsLibraryCompilation", string.Empty);

        // [English] Failed to read report template {0} parameters: {1}.
        public static string FailedToToReadReportTemplateParameters => GetString("FailedToToReadReportTemplateParameters", string.Empty);

        // [English] Failed to unlock technology: {0}
        public static string FailedToUnlockTechnology => GetString("FailedToUnlockTechnology", string.Empty);

        // [English] Failed to update report template document: {0}
        public static string FailedToUpdateReportTemplateDocument => GetString("FailedToUpdateReportTemplateDocument", string.Empty);

        // [English] Field {0} not found
        public static string FieldWithName_NotFound => GetString("FieldWithName_NotFound", string.Empty);

        // [English] File
        public static string FileValue => GetString("FileValue", string.Empty);

        /// <summary>
        /// Key matches the property name. FilterWithName_OrClassWithName_NotFound is a separate key
        /// with its own text.
        /// </summary>
        public static string FilterReportsOrClassReportNotFound => GetString("FilterReportsOrClassReportNotFound", string.Empty);

        // [English] Filters data not found.
        public static string FiltersDataNotFound => GetString("FiltersDataNotFound", string.Empty);

        /// <summary>
        /// Key matches the property name. It is listed among the other *DataNotFound keys but is
        /// looked up on its own.
        /// </summary>
        public static string ConstantsDataNotFound => GetString("ConstantsDataNotFound", string.Empty);

        // [English] Filter with name {0} already exists
        public static string FilterWithName_AlreadyExists => GetString("FilterWithName_AlreadyExists", string.Empty);

        // [English] Filter with name {0} not found
        public static string FilterWithName_NotFound => GetString("FilterWithName_NotFound", string.Empty);

        // [English] Object is not extreme in the queue or is external in relation to it.
        public static string FragmentCanNotBeCreatedFromSpecifiedRootObject => GetString("FragmentCanNotBeCreatedFromSpecifiedRootObject", string.Empty);

        // [English] Client completed working with the fragment.
        public static string FragmentCompleted => GetString("FragmentCompleted", string.Empty);

        // [English] Client is working with the fragment.
        public static string FragmentInWork => GetString("FragmentInWork", string.Empty);

        // Fragment viewing
        public static string FragmentViewing => GetString("FragmentViewing", string.Empty);

        // [English] Document already has fragment with root object {0}
        public static string FragmentWithSomeRootObjectAlreadyExist => GetString("FragmentWithSomeRootObjectAlreadyExist", string.Empty);

        // [English] Function with name {0} already exists
        public static string FunctionWithName_AlreadyExists => GetString("FunctionWithName_AlreadyExists", string.Empty);

        // [English] Geometrical tolerance
        public static string GeometricalToleranceValue => GetString("GeometricalToleranceValue", string.Empty);

        // [English] Geometrical tolerance taking into account the spherical surface of the part
        public static string GeometricalToleranceValue_Sphere => GetString("GeometricalToleranceValue_Sphere", string.Empty);

        // [English] Specified group name {0} already exists
        public static string GroupWithName_AlreadyExists => GetString("GroupWithName_AlreadyExists", string.Empty);

        // [English] Set of identifiers
        public static string IdentifiersSetValue => GetString("IdentifiersSetValue", string.Empty);

        // [English] Import of fragments from different documents are not allowed.
        public static string ImportFragmentFromOtherDocumentIsProhibited => GetString("ImportFragmentFromOtherDocumentIsProhibited", string.Empty);

        // [English] Fragments import is not allowed.
        public static string ImportFragmentIsProhibited => GetString("ImportFragmentIsProhibited", string.Empty);

        // [English] Import fragment if status does not equals 'Completed' is not allowed.
        public static string ImportNonCompletedFragmentIsProhibited => GetString("ImportNonCompletedFragmentIsProhibited", string.Empty);

        // [English] Incompatible complex value types found.
        public static string IncompatibleComplexValueTypes => GetString("IncompatibleComplexValueTypes", string.Empty);

        // [English] Inheritance of classes from different models is not allowed.
        public static string InheritanceOfClassesFromDifferentModelsNotAllowed => GetString("InheritanceOfClassesFromDifferentModelsNotAllowed", string.Empty);

        // [English] Integer
        public static string IntegerValue => GetString("IntegerValue", string.Empty);

        // [English] Data integrity is broken, calculation of object id {0} is impossible.
        public static string IntegrityOfDataCorrupted => GetString("IntegrityOfDataCorrupted", string.Empty);

        // [English] Invalid script function arguments: {0}.
        public static string InvalidScriptFunctionArgumentsString => GetString("InvalidScriptFunctionArgumentsString", string.Empty);

        // [English] Irrevercable lock state cannot be changed.
        public static string IrrevercableLockCanNotBeChanged => GetString("IrrevercableLockCanNotBeChanged", string.Empty);

        // [English] Linked files data not found
        public static string LinkedFilesDataNotFound => GetString("LinkedFilesDataNotFound", string.Empty);

        // [English] Linking objects from different documents not allowed.
        public static string LinkingObjectsFromDifferentDocumentsNotAllowed => GetString("LinkingObjectsFromDifferentDocumentsNotAllowed", string.Empty);

        // [English] Markers data not found
        public static string MarkersDataNotFound => GetString("MarkersDataNotFound", string.Empty);

        // [English] Marker
        public static string MarkerValue => GetString("MarkerValue", string.Empty);

        // [English] Marker with name {0} already exists
        public static string MarkerWithName_AlreadyExists => GetString("MarkerWithName_AlreadyExists", string.Empty);

        /// <summary>
        /// Key matches the property name. It is one of the *Value keys used as value type names.
        /// </summary>
        public static string MeasurandValue => GetString("MeasurandValue", string.Empty);

        // [English] Method "{0}" not found in scripts library.
        public static string Method_NotFoundInScriptsLibrary => GetString("Method_NotFoundInScriptsLibrary", string.Empty);

        // [English] The element must have a name.
        public static string ModelElementNameCanNotBeEmpty => GetString("ModelElementNameCanNotBeEmpty", string.Empty);

        // [English] Model is readonly and can not be changed.
        public static string ModelIsReadOnlyAndCanNotBeChanged => GetString("ModelIsReadOnlyAndCanNotBeChanged", string.Empty);

        // [English] Data source does not contain the data model.
        public static string ModelStorageNotFound => GetString("ModelStorageNotFound", string.Empty);

        // [English] It is forbidden to close a data model containing data.
        public static string ModelWithDataCantBeClosed => GetString("ModelWithDataCantBeClosed", string.Empty);

        /// <summary>
        /// The key is spelled exactly as the property name, so the resource entry must use the same
        /// spelling. It pairs with MoveSourceNotFoundInCollection.
        /// </summary>
        public static string MoveDestinitionNotFoundInCollection => GetString("MoveDestinitionNotFoundInCollection", string.Empty);

        // [English] MoveSourceNotFoundInCollection
        public static string MoveSourceNotFoundInCollection => GetString("MoveSourceNotFoundInCollection", string.Empty);

        // [English] Sufficient rights to perform the operation are missing.
        public static string NotEnoughtRightsToPrformOperation => GetString("NotEnoughtRightsToPrformOperation", string.Empty);

        // [English] Unapproved notice of changes not found.
        public static string NoUnapprovedChangeNotificationFound => GetString("NoUnapprovedChangeNotificationFound", string.Empty);

        // [English] Enumerator with name {0} already exists
        public static string NumeratorWithName_AlreadyExists => GetString("NumeratorWithName_AlreadyExists", string.Empty);

        // [English] Object is not parameter of specified filter.
        public static string ObjectIsNotParameter => GetString("ObjectIsNotParameter", string.Empty);

        // [English] Object is not root child object
        public static string ObjectIsNotRootChildObject => GetString("ObjectIsNotRootChildObject", string.Empty);

        // [English] Object of class {0} not found
        public static string ObjectOfClass_NotFound => GetString("ObjectOfClass_NotFound", string.Empty);

        // [English] Replaced object row in table {0}.
        public static string ObjectRowReplacedInTable => GetString("ObjectRowReplacedInTable", string.Empty);

        // [English] The classes of objects are not linked.
        public static string ObjectsClassesNotLinked => GetString("ObjectsClassesNotLinked", string.Empty);

        // [English] Data storage not supports objects data.
        public static string ObjectsDataNotFound => GetString("ObjectsDataNotFound", string.Empty);

        // [English] Data storage does not contain objects for parameter {0} (type "{1}").
        public static string ObjectsStorageNotFound => GetString("ObjectsStorageNotFound", string.Empty);

        // [English] Can not create fragment for root object because one of exist fragments has root object that is a child of the specified root object.
        public static string OneOfFragmentsHasRootObjectThatIsAChildOfSpecifiedRootObject => GetString("OneOfFragmentsHasRootObjectThatIsAChildOfSpecifiedRootObject", string.Empty);

        // [English] Incorrect version of file format.
        public static string OnlyDocumentVersion27Supported => GetString("OnlyDocumentVersion27Supported", string.Empty);

        // [English] Only internal linked file can be marked as changed.
        public static string OnlyInternalLinkedFileCanBeMarkedAsChanged => GetString("OnlyInternalLinkedFileCanBeMarkedAsChanged", string.Empty);

        // [English] Only the owner of the document can change the status of the fragment.
        public static string OnlyDocumentOwnerCanChangeFragmentStatus => GetString("OnlyDocumentOwnerCanChangeFragmentStatus", string.Empty);

        // [English] Opening a model as a document is not supported.
        public static string OpeningModelAsDocumentIsNotSupported => GetString("OpeningModelAsDocumentIsNotSupported", string.Empty);

        // [English] Parameter with name {0} already exists
        public static string ParameterWithName_AlreadyExists => GetString("ParameterWithName_AlreadyExists", string.Empty);

        // [English] Precision
        public static string Precision => GetString("Precision", string.Empty);

        // [English] Presentation model with name {0} already exists
        public static string PresentationModelWithName_AlreadyExists => GetString("PresentationModelWithName_AlreadyExists", string.Empty);

        // [English] Reading documents containing fragments is not supported.
        public static string ReadingDocumentsContainingFragmentsIsNotSupported => GetString("ReadingDocumentsContainingFragmentsIsNotSupported", string.Empty);

        // [English] Reading model from data storage otherwise docunemt not allowed.
        public static string ReadModelFromStorageWithDataNotSupported => GetString("ReadModelFromStorageWithDataNotSupported", string.Empty);

        // [English] The record "{0}" containing information about object policy is damaged.
        public static string RecordWithPolicyDataIsCorrupted => GetString("RecordWithPolicyDataIsCorrupted", string.Empty);

        // [English] The record "{0}" containing model settings is corrupted.
        public static string RecorWithConfigurationIsCorrupted => GetString("RecorWithConfigurationIsCorrupted", string.Empty);

        // [English] The record "{0}" containing identifiers of attribute groups is damaged.
        public static string RecorWithGroupAttributesIdsIsCorrupted => GetString("RecorWithGroupAttributesIdsIsCorrupted", string.Empty);

        // [English] Reducing fragment status is prohibited.
        public static string ReducingFragmentStatusIsProhibited => GetString("ReducingFragmentStatusIsProhibited", string.Empty);

        // [English] Removing RootClass is not allowed.
        public static string RemovingRootClassIsNotAllowed => GetString("RemovingRootClassIsNotAllowed", string.Empty);

        // [English] Removing root object with nonempty list of objects not supported.
        public static string RemovingTemplateRootObjectNotSupported => GetString("RemovingTemplateRootObjectNotSupported", string.Empty);

        // [English] Report metadata update failed: {0}
        public static string ReportEssentialsUpdateFailed => GetString("ReportEssentialsUpdateFailed", string.Empty);

        // [English] Report template {0} not found in report templates library
        public static string ReportTemplate_NotFound => GetString("ReportTemplate_NotFound", string.Empty);

        // [English] Report template with name {0} already exists in report templates library
        public static string ReportTemplateAlreadyExistsInLibrary => GetString("ReportTemplateAlreadyExistsInLibrary", string.Empty);

        // [English] Identifiers of report template and document do not match
        public static string ReportTemplateAndDocumentIdentifiersDoNotMatch => GetString("ReportTemplateAndDocumentIdentifiersDoNotMatch", string.Empty);

        // [English] Report template with id "{0}" not found in report templates library.
        public static string ReportTemplateWithId_NotFound => GetString("ReportTemplateWithId_NotFound", string.Empty);

        // [English] Name must not be empty
        public static string RequiedModelElementNameFormatDescription => GetString("RequiedModelElementNameFormatDescription", string.Empty);

        // [English] Use of the reserved word "object" is not allowed.
        public static string ReservedWordsCannotBeUsedAsNames => GetString("ReservedWordsCannotBeUsedAsNames", string.Empty);

        // [English] Current fragment contains RootObject {0} that already exists in another fragment.
        public static string RootObjectContainsInAnotherFragment => GetString("RootObjectContainsInAnotherFragment", string.Empty);

        // [English] Roughness
        public static string RoughnessValue => GetString("RoughnessValue", string.Empty);

        // [English] ObjectAttribute not found or empty.
        public static string Serialization_SimpleObjectAttribute_NotFoundOrEmpty => GetString("Serialization_SimpleObjectAttribute_NotFoundOrEmpty", string.Empty);

        // [English] SimpleObject attribute name must be a GUID.
        public static string Serialization_SimpleObjectAttributeNameIsNotGuid => GetString("Serialization_SimpleObjectAttributeNameIsNotGuid", string.Empty);

        // [English] SimpleObject attribute value must be xsd:base64Binary.
        public static string Serialization_SimpleObjectAttributeValueIsNotBase64 => GetString("Serialization_SimpleObjectAttributeValueIsNotBase64", string.Empty);

        // [English] specified simple object with id {0} can not be defined as technology data because attribute "{1}" value has unsupported format.
        public static string Serialization_SimpleObjectAttributeValueIsNotEnumItem => GetString("Serialization_SimpleObjectAttributeValueIsNotEnumItem", string.Empty);

        // [English] SimpleObject attribute value must be a list of GUIDs.
        public static string Serialization_SimpleObjectAttributeValueIsNotGuid => GetString("Serialization_SimpleObjectAttributeValueIsNotGuid", string.Empty);

        // [English] The scheme does not have linked file.
        public static string Serialization_SimpleObjectClassIsNotTechLinkedFile => GetString("Serialization_SimpleObjectClassIsNotTechLinkedFile", string.Empty);

        // [English] The scheme does not have object.
        public static string Serialization_SimpleObjectClassIsNotTechObject => GetString("Serialization_SimpleObjectClassIsNotTechObject", string.Empty);

        // [English] The scheme does not have table.
        public static string Serialization_SimpleObjectClassIsNotTechObjectField => GetString("Serialization_SimpleObjectClassIsNotTechObjectField", string.Empty);

        // [English] SimpleObject id must be a GUID.
        public static string Serialization_SimpleObjectIdIsNotGuid => GetString("Serialization_SimpleObjectIdIsNotGuid", string.Empty);

        // [English] String
        public static string StringValue => GetString("StringValue", string.Empty);

        // [English] String ignore case
        public static string StringValue_IgnoreCase => GetString("StringValue_IgnoreCase", string.Empty);

        // [English] Technology contains unapproved change notification.
        public static string TechnologyContainsUnapprovedChangeNotification => GetString("TechnologyContainsUnapprovedChangeNotification", string.Empty);

        // [English] Template can be added only in empty document.
        public static string TemplateCanBeAddedOnlyInEmptyDocument => GetString("TemplateCanBeAddedOnlyInEmptyDocument", string.Empty);

        // [English] Text
        public static string TextValue => GetString("TextValue", string.Empty);

        // [English] The use of this name is not allowed.
        public static string TheUseOfThisNameIsNotAllowed => GetString("TheUseOfThisNameIsNotAllowed", string.Empty);

        // [English] Threaded connection
        public static string ThreadValue => GetString("ThreadValue", string.Empty);

        // [English] ThreadValue_2Entrances
        public static string ThreadValue_2Entrances => GetString("ThreadValue_2Entrances", string.Empty);

        // [English] ThreadValue_3Entrances
        public static string ThreadValue_3Entrances => GetString("ThreadValue_3Entrances", string.Empty);

        // [English] ThreadValue_4Entrances
        public static string ThreadValue_4Entrances => GetString("ThreadValue_4Entrances", string.Empty);

        // [English] ThreadValue_6Entrances
        public static string ThreadValue_6Entrances => GetString("ThreadValue_6Entrances", string.Empty);

        // [English] ThreadValue_8Entrances
        public static string ThreadValue_8Entrances => GetString("ThreadValue_8Entrances", string.Empty);

        // [English] ThreadValue_GOST13536_68
        public static string ThreadValue_GOST13536_68 => GetString("ThreadValue_GOST13536_68", string.Empty);

        // [English] ThreadValue_GOST25229_82
        public static string ThreadValue_GOST25229_82 => GetString("ThreadValue_GOST25229_82", string.Empty);

        // [English] ThreadValue_GOST6111_52
        public static string ThreadValue_GOST6111_52 => GetString("ThreadValue_GOST6111_52", string.Empty);

        // [English] To make changes, you must create a change notification.
        public static string ToMakeChangesYouMustCreateChangeNotification_ => GetString("ToMakeChangesYouMustCreateChangeNotification.", string.Empty);

        // [English] Tree item model with name {0} already exists
        public static string TreeItemModelWithName_AlreadyExists => GetString("TreeItemModelWithName_AlreadyExists", string.Empty);

        // [English] Attribute {0} in ${1} simple root is readonly.
        public static string TTP_Attribute_IsReadonlyInSimpleRoot => GetString("TTP_Attribute_IsReadonlyInSimpleRoot", string.Empty);

        // [English] Relation missing between classes {0} and {1}.
        public static string TTP_ClassesRelationMissing => GetString("TTP_ClassesRelationMissing", string.Empty);

        // [English] Document is not templated.
        public static string TTP_DocumentIsNotTemplatedProcess => GetString("TTP_DocumentIsNotTemplatedProcess", string.Empty);

        // [English] Object {0} is not in permitted state.
        public static string TTP_InvalidObjectState => GetString("TTP_InvalidObjectState", string.Empty);

        // [English] Parent {0} is not in permitted state.
        public static string TTP_InvalidParentState => GetString("TTP_InvalidParentState", string.Empty);

        // [English] Object {0} has multiple owners.
        public static string TTP_MultipleObjectOwners => GetString("TTP_MultipleObjectOwners", string.Empty);

        // [English] Object {0} can not be changed in template root.
        public static string TTP_ObjectCanNotBeChangedInTemplateRoot => GetString("TTP_ObjectCanNotBeChangedInTemplateRoot", string.Empty);

        // [English] Object {0} is readonly in ${1} simple root.
        public static string TTP_ObjectIsReadonlyInSimpleRoot => GetString("TTP_ObjectIsReadonlyInSimpleRoot", string.Empty);

        // [English] Object {0} cannot be connected to a template root.
        public static string TTP_ObjectIsUnchangable => GetString("TTP_ObjectIsUnchangable", string.Empty);

        // [English] Object {0} not found.
        public static string TTP_ObjectNotFound => GetString("TTP_ObjectNotFound", string.Empty);

        // [English] Object row {0} not found in table {1}.
        public static string TTP_ObjectRowNotFound => GetString("TTP_ObjectRowNotFound", string.Empty);

        // [English] Source-condition-target path {0}-{1}-{2} not found.
        public static string TTP_PathNotFound => GetString("TTP_PathNotFound", string.Empty);

        // [English] Failed to rebuild map of object parent-child relations in table {0}.
        public static string TTP_RebuildTableFailed => GetString("TTP_RebuildTableFailed", string.Empty);

        // [English] Single-object parent not found for object {0}.
        public static string TTP_SingleParentNotFound => GetString("TTP_SingleParentNotFound", string.Empty);

        // [English] Object {0} cannot be deleted in single-object process.
        public static string TTP_SingleRootIsUnchangable => GetString("TTP_SingleRootIsUnchangable", string.Empty);

        // [English] Root object not found for template root {0}.
        public static string TTP_SingleRootNotFound => GetString("TTP_SingleRootNotFound", string.Empty);

        // [English] Unsupported method for comparing object attributes with a non-null condition value {0}.
        public static string UnsupportedComparisonMethod_ => GetString("UnsupportedComparisonMethod_", string.Empty);

        // [English] Unsupported value type
        public static string UnsupportedValueType => GetString("UnsupportedValueType", string.Empty);

        // [English] Value of type with id = {0} and name = {1} not supported.
        public static string ValueTypeIsNotSupported => GetString("ValueTypeIsNotSupported", string.Empty);

        // [English] Variant
        public static string VariantValue => GetString("VariantValue", string.Empty);

        // [English] Version not supported.
        public static string Version_NotSupported => GetString("Version_NotSupported", string.Empty);

        // [English] Data storage not supports version data.
        public static string VersionDataNotFound => GetString("VersionDataNotFound", string.Empty);

        /// <summary>
        /// Key matches the property name. CompoundFileStructureDamaged is a separate key with its
        /// own text.
        /// </summary>
        public static string ZipFileStructureDamaged => GetString("ZipFileStructureDamaged", string.Empty);

        // [English] Update method call error: {0}.
        public static string СallUpdateDocumentDatamodelMethodFailed => GetString("СallUpdateDocumentDatamodelMethodFailed", string.Empty);

        // [English] Update method call error: {0}.
        public static string СallUpdateDocumentMethodFailed => GetString("СallUpdateDocumentMethodFailed", string.Empty);

        // [English] In collective development, updating a document is possible only by the owner of the document.
        public static string UpdatingDocumentInCollectiveDevelopmentIsPossibleOnlyByTheOwner => GetString("UpdatingDocumentInCollectiveDevelopmentIsPossibleOnlyByTheOwner", string.Empty);

        // [English] In collective development, changing the owner of a fragment is possible only for the owner of the document and the fragment.
        public static string OnlyFragmentOwnerOrDocumentOwnerCanChangeFragmentOwner => GetString("OnlyFragmentOwnerOrDocumentOwnerCanChangeFragmentOwner", string.Empty);

        // [English] Fragment returned from work.
        public static string FragmentReturned => GetString("FragmentReturned", string.Empty);

        // [English] Filter {0} or class {1} notfound.
        public static string FilterWithName_OrClassWithName_NotFound => GetString("FilterWithName_OrClassWithName_NotFound", string.Empty);

        /// <summary>
        /// Belongs to the Changes_ group. It is looked up under its own name like the rest.
        /// </summary>
        public static string Changes_OperationGroupPresent => GetString("Changes_OperationGroupPresent", string.Empty);

        // [English] Object is readonly.
        public static string ObjectIsReadonly => GetString("ObjectIsReadonly", string.Empty);

        // [English] Object is not readble.
        public static string ObjectIsNotReadable => GetString("ObjectIsNotReadable", string.Empty);

        // [English] Object attribute is not readble.
        public static string ObjectAttributeIsNotReadable => GetString("ObjectAttributeIsNotReadable", string.Empty);

        // [English] Object attribute is readonly.
        public static string ObjectAttributeIsReadonly => GetString("ObjectAttributeIsReadonly", string.Empty);

        // [English] Copy
        public static string Copy => GetString("Copy", string.Empty);

        // [English] Object is not single-object process.
        public static string Object_IsNotSingleProcess => GetString("Object_IsNotSingleProcess", string.Empty);

        // [English] Failed to find a referenced object in attribute {0} {1}.
        public static string ReferenceElementNotFoundInAttribute__ => GetString("ReferenceElementNotFoundInAttribute__", string.Empty);

        // [English] Failed to convert complex value.
        public static string FailedToConvertComplexValue => GetString("FailedToConvertComplexValue", string.Empty);

        // [English] Invalid string to double conversion.
        public static string FailedToConvertStringToDouble => GetString("FailedToConvertStringToDouble", string.Empty);

        // [English] Invalid string to integer conversion.
        public static string FailedToConvertStringToInteger => GetString("FailedToConvertStringToInteger", string.Empty);

        // [English] Number of parts in expression not equals to 3 parts.
        public static string PartOfExpressionSetIncorrectly => GetString("PartOfExpressionSetIncorrectly", string.Empty);

        // [English] Comparison tokens not equal (==, !=) for string and boolean values.
        public static string TokenNotApplicableForComparingStringOrBooleanValues => GetString("TokenNotApplicableForComparingStringOrBooleanValues", string.Empty);

        // [English] Failed to use left part in expression to identify current one.
        public static string FailedToUseLeftPartToCalculateCurrentExpression => GetString("FailedToUseLeftPartToCalculateCurrentExpression", string.Empty);

        // [English] Attributes data not found
        public static string AttributesDataNotFound => GetString("AttributesDataNotFound", string.Empty);

        // [English] Classes types of links data not found
        public static string TypesLinksDataNotFound => GetString("TypesLinksDataNotFound", string.Empty);

        // [English] Links data not found
        public static string LinksDataNotFound => GetString("LinksDataNotFound", string.Empty);

        // [English] Stages of life cycle of classes data not found
        public static string StatesTypesDataNotFound => GetString("StatesTypesDataNotFound", string.Empty);

            // [English] Stream is not available for writing.
        public static string StreamIsNotAvailableForWriting => GetString("StreamIsNotAvailableForWriting", string.Empty);
        
        /// <summary>
        /// Key matches the property name. It sits alongside the writing and reading variants of the
        /// stream availability texts.
        /// </summary>
        public static string StreamIsNotAvailableForSeeking => GetString("StreamIsNotAvailableForSeeking", string.Empty);
        
            // [English] Stream is not available for reading.
        public static string StreamIsNotAvailableForReading => GetString("StreamIsNotAvailableForReading", string.Empty);
        
            // [English] Numerators data not found
        public static string NumeratorsDataNotFound => GetString("NumeratorsDataNotFound", string.Empty);
        
            // [English] Failed to find a expression value because of wrong global constant
        public static string NotFoundGlobalConstant => GetString("NotFoundGlobalConstant", string.Empty);

        // [English] Not started
        public static string NotStarted => GetString("NotStarted", string.Empty);

        // [English] InProgress
        public static string InProgress => GetString("InProgress", string.Empty);

        // [English] Succeed
        public static string Succeed => GetString("Succeed", string.Empty);

        // [English] Faulted
        public static string Faulted => GetString("Faulted", string.Empty);

        /// <summary>
        /// Key matches the property name. The text is empty when the current culture has no entry.
        /// </summary>
        public static string Canceled => GetString("Canceled", string.Empty);

        /// <summary>
        /// Key matches the property name. The text is empty when the current culture has no entry.
        /// </summary>
        public static string Assembly => GetString("Assembly", string.Empty);

        /// <summary>
        /// Key matches the property name. The text is empty when the current culture has no entry.
        /// </summary>
        public static string Binding => GetString("Binding", string.Empty);

        /// <summary>
        /// Key matches the property name. The text is empty when the current culture has no entry.
        /// </summary>
        public static string Disassembly => GetString("Disassembly", string.Empty);
    }
}
