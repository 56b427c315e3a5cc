namespace Welletec.Vertical.Web.Server {
    // Компилятор StronglyTypedResourceBuilder автоматически создает класс,
    // например, с помощью ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    public static class Resources {
        private static global::System.Resources.ResourceManager _ResourceManager;

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(_ResourceManager, null)) {
                    _ResourceManager = new global::System.Resources.ResourceManager(typeof(Resources));
                }
                return _ResourceManager;
            }
        }

        private static string GetString(string resourceKey, string defaultValue=null) {
            return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
        }       
        /// <summary>
        ///   *## object type is undefined.
        /// </summary>
        public static string FailedToDetermineObjectType {
            get { return GetString("FailedToDetermineObjectType", string.Empty);}
        }

        /// <summary>
        ///   *## default settings are not found in the profile.
        /// </summary>
        public static string DefaultSettingsNotFoundInProfile {
            get { return GetString("DefaultSettingsNotFoundInProfile", string.Empty);}
        }

        /// <summary>
        ///   *## failed to parse application settings for event {eventName}.
        /// </summary>
        public static string FailedToParseApplicationSettings {
            get { return GetString("FailedToParseApplicationSettings", string.Empty);}
        }

        /// <summary>
        ///   *## no objects available to delete.
        /// </summary>
        public static string NoObjectsAvailableToDelete {
            get { return GetString("NoObjectsAvailableToDelete", string.Empty);}
        }

        /// <summary>
        ///   *## the attributes of the original copied object {systemNumber} cannot be changed.
        /// </summary>
        public static string CantChangeAttributesOriginalObject {
            get { return GetString("CantChangeAttributesOriginalObject", string.Empty);}
        }

        /// <summary>
        ///   *## link with {id} was not deleted.
        /// </summary>
        public static string FailedToDeleteLinkById {
            get { return GetString("FailedToDeleteLinkById", string.Empty);}
        }

        /// <summary>
        ///   *## communication with the parent facility was not found.
        /// </summary>
        public static string NotFoundLinkBetweenObjectAndParentObject {
            get { return GetString("NotFoundLinkBetweenObjectAndParentObject", string.Empty);}
        }

        /// <summary>
        ///   *## object with {id} was not found.
        /// </summary>
        public static string NotFoundObjectById {
            get { return GetString("NotFoundObjectById", string.Empty);}
        }

        /// <summary>
        ///   *## the object does not contain external attributes.
        /// </summary>
        public static string ObjectDoesNotContainsExternalAttributes {
            get { return GetString("ObjectDoesNotContainsExternalAttributes", string.Empty);}
        }

        /// <summary>
        ///   *## checkout claim not found with {id}.
        /// </summary>
        public static string NotFoundCheckOutById {
            get { return GetString("NotFoundCheckOutById", string.Empty);}
        }

        /// <summary>
        ///   *## object is in another checkout.
        /// </summary>
        public static string ObjectIsInAnotherCheckout {
            get { return GetString("ObjectIsInAnotherCheckout", string.Empty);}
        }

        /// <summary>
        ///   *## this object is not a technology.
        /// </summary>
        public static string ObjectIsNotTechnology {
            get { return GetString("ObjectIsNotTechnology", string.Empty);}
        }

        /// <summary>
        ///   *## the object type with {id} was not found in the model.
        /// </summary>
        public static string NotFoundObjectTypeById {
            get { return GetString("NotFoundObjectTypeById", string.Empty);}
        }

        /// <summary>
        ///   *## the object with {type} was not created.
        /// </summary>
        public static string NotFoundObjectByType {
            get { return GetString("NotFoundObjectByType", string.Empty);}
        }

        /// <summary>
        ///   *## the parent object with {id} was not found.
        /// </summary>
        public static string NotFoundParentObjectById {
            get { return GetString("NotFoundParentObjectById", string.Empty);}
        }

        /// <summary>
        ///   *## some child objects were not deleted.
        /// </summary>
        public static string FailedToDeleteSomeObjects {
            get { return GetString("FailedToDeleteSomeObjects", string.Empty);}
        }

        /// <summary>
        ///   *## a file with this name has already been added; for adding several files at one time it is necessary to select table cells with this property and put all necessary files into them.
        /// </summary>
        public static string FileWithThatNameAlreadyAdded {
            get { return GetString("FileWithThatNameAlreadyAdded", string.Empty);}
        }

        /// <summary>
        ///   *## document with {id} was not found.
        /// </summary>
        public static string NotFoundDocumentById {
            get { return GetString("NotFoundDocumentById", string.Empty);}
        }

        /// <summary>
        ///   *## file {name} was not founded.
        /// </summary>
        public static string NotFoundFileByName {
            get { return GetString("NotFoundFileByName", string.Empty);}
        }

        /// <summary>
        ///   *## did not find a file with this name in the document.
        /// </summary>
        public static string NotFoundFileByNameForThatDocument {
            get { return GetString("NotFoundFileByNameForThatDocument", string.Empty);}
        }

        /// <summary>
        ///   *## data format does not match attribute type.
        /// </summary>
        public static string FormatDataNotMatchAttributeType {
            get { return GetString("FormatDataNotMatchAttributeType", string.Empty);}
        }

        /// <summary>
        ///   *## there is no data to update the object attribute.
        /// </summary>
        public static string NoDataToUpdateObjectAttribute {
            get { return GetString("NoDataToUpdateObjectAttribute", string.Empty);}
        }

        /// <summary>
        ///   *## there is no file to update the object's attribute.
        /// </summary>
        public static string NoFileToUpdateObjectAttribute {
            get { return GetString("NoFileToUpdateObjectAttribute", string.Empty);}
        }

        /// <summary>
        ///   *## object attribute not found.
        /// </summary>
        public static string ObjectAttributeNotFound {
            get { return GetString("ObjectAttributeNotFound", string.Empty);}
        }

        /// <summary>
        ///   *## the attribute type was not found.
        /// </summary>
        public static string AttributeType_NotFound {
            get { return GetString("AttributeType_NotFound", string.Empty);}
        }

        /// <summary>
        ///   *## the object does not exist in the database.
        /// </summary>
        public static string Object_Attribute_NotFound {
            get { return GetString("Object_Attribute_NotFound", string.Empty);}
        }

        /// <summary>
        ///   *## it is not allowed to run more than one model import process.
        /// </summary>
        public static string ItIsNotAllowedToRunMoreThanOneModelImportProcess {
            get { return GetString("ItIsNotAllowedToRunMoreThanOneModelImportProcess", string.Empty);}
        }

        /// <summary>
        ///   *## the model import process was not found.
        /// </summary>
        public static string ImportModelProcessNotFound {
            get { return GetString("ImportModelProcessNotFound", string.Empty);}
        }

        /// <summary>
        ///   *## administration process with this identifier does not exist.
        /// </summary>
        public static string AdministrationProcessIsNotExists {
            get { return GetString("AdministrationProcessIsNotExists", string.Empty);}
        }

        /// <summary>
        ///   *## the file content is not specified.
        /// </summary>
        public static string TheContentOfTheFileIsNotSpecified {
            get { return GetString("TheContentOfTheFileIsNotSpecified", string.Empty);}
        }

        /// <summary>
        ///   *## The specified attribute with &apos;##systemNumber##&apos; does not belong to the file: &apos;##fileName##&apos;.
        /// </summary>
        public static string NotFoundFileByIdForThatDocument {
            get { return GetString("NotFoundFileByIdForThatDocument", string.Empty);}
        }

        /// <summary>
        ///   *## link attribute &apos;{value}&apos; not exist.
        /// </summary>
        public static string LinkAttributeNotFound {
            get { return GetString("LinkAttributeNotFound", string.Empty);}
        }

        /// <summary>
        ///   *## an object with this name and partial number already exists in the database: &apos;{systemNumber}&apos;.
        /// </summary>
        public static string SimilarObjectAlreadyExistsInDatabase {
            get { return GetString("SimilarObjectAlreadyExistsInDatabase", string.Empty);}
        }

        /// <summary>
        ///   *## an object cannot be switched to this state.
        /// </summary>
        public static string ObjectCannotChangedToThisState {
            get { return GetString("ObjectCannotChangedToThisState", string.Empty);}
        }

        /// <summary>
        ///   *## this state is not in the model.
        /// </summary>
        public static string ThisStateNoInModel {
            get { return GetString("ThisStateNoInModel", string.Empty);}
        }

        /// <summary>
        ///   *## the type with id = {id} was not found in the model.
        /// </summary>
        public static string NotFoundTypeById {
            get { return GetString("NotFoundTypeById", string.Empty);}
        }

        /// <summary>
        ///   *## the object name must not be null.
        /// </summary>
        public static string ObjectNameMustNotBeEmpty {
            get { return GetString("ObjectNameMustNotBeEmpty", string.Empty);}
        }

        /// <summary>
        ///   *## it is impossible to add a link of this type between objects.
        /// </summary>
        public static string CantAddLinkThisTypeByObjects {
            get { return GetString("CantAddLinkThisTypeByObjects", string.Empty);}
        }

        /// <summary>
        ///   *## it is impossible to add {value} link between objects.
        /// </summary>
        public static string CantAdd_LinkType_ByObjects {
            get { return GetString("CantAdd_LinkType_ByObjects", string.Empty);}
        }

        /// <summary>
        ///   *## the child object with {id} was not found.
        /// </summary>
        public static string NotFoundChildObjectById {
            get { return GetString("NotFoundChildObjectById", string.Empty);}
        }

        /// <summary>
        ///   *## the object link type was not found by {id}.
        /// </summary>
        public static string NotFoundLinkTypeById {
            get { return GetString("NotFoundLinkTypeById", string.Empty);}
        }

        /// <summary>
        ///   *## link with {id} was not found.
        /// </summary>
        public static string NotFoundLinkById {
            get { return GetString("NotFoundLinkById", string.Empty);}
        }

        /// <summary>
        ///   *## link id is not specified.
        /// </summary>
        public static string LinkIdIsEmpty {
            get { return GetString("LinkIdIsEmpty", string.Empty);}
        }

        /// <summary>
        ///   *## Loodsman db has not bean initialized on Web-server.
        /// </summary>
        public static string NeedLoodsmanForDelete {
            get { return GetString("NeedLoodsmanForDelete", string.Empty);}
        }

        /// <summary>
        ///   *## Moving objects between projects is prohibited.
        /// </summary>
        public static string ProhibitedMovementBetweenProjects {
            get { return GetString("ProhibitedMovementBetweenProjects", string.Empty);}
        }

        /// <summary>
        ///   *## Several objects selected don&apos;t exist in the current project.
        /// </summary>
        public static string SeveralObjectsDontExistsInCurrentProject {
            get { return GetString("SeveralObjectsDontExistsInCurrentProject", string.Empty);}
        }

        /// <summary>
        ///   *## the object cannot be checked out.
        /// </summary>
        public static string ObjectCannotEdit {
            get { return GetString("ObjectCannotEdit", string.Empty);}
        }

        /// <summary>
        ///   *## it is impossible to add a link of this type to objects.
        /// </summary>
        public static string CannotAddLinkByThisTypeToObjects {
            get { return GetString("CannotAddLinkByThisTypeToObjects", string.Empty);}
        }

        /// <summary>
        ///   *## link type does not apply to the object being moved.
        /// </summary>
        public static string ThisLinkNotApplyToMovingObject {
            get { return GetString("ThisLinkNotApplyToMovingObject", string.Empty);}
        }

        /// <summary>
        ///   *## object is not created by the current technology.
        /// </summary>
        public static string ObjectNotCreatedByTechnology {
            get { return GetString("ObjectNotCreatedByTechnology", string.Empty);}
        }

        /// <summary>
        ///   *## link type does not apply to the object being added.
        /// </summary>
        public static string ThisLinkNotApplyToObject {
            get { return GetString("ThisLinkNotApplyToObject", string.Empty);}
        }

        /// <summary>
        ///   *## there is no access to create an object of this type in the default state.
        /// </summary>
        public static string NoAccessToCreateObjectOfThisTypeInDefaultState {
            get { return GetString("NoAccessToCreateObjectOfThisTypeInDefaultState", string.Empty);}
        }

        /// <summary>
        ///   *## there is no access to create an object of type {type} in the default state.
        /// </summary>
        public static string NoAccessToCreateObjectOfTypeInDefaultState {
            get { return GetString("NoAccessToCreateObjectOfTypeInDefaultState", string.Empty);}
        }

        /// <summary>
        ///   *## no access to change object attribute type.
        /// </summary>
        public static string NoAccessToChangeAttributeType {
            get { return GetString("NoAccessToChangeAttributeType", string.Empty);}
        }

        /// <summary>
        ///   *## it is impossible to exclude the object when resolving an operation task - ##object##:##orderIdentifier##.
        /// </summary>
        public static string CantExcludeObject {
            get { return GetString("CantExcludeObject", string.Empty);}
        }

        /// <summary>
        ///   *## object modification is restricted by task for amendment.
        /// </summary>
        public static string CantChangeObject {
            get { return GetString("CantChangeObject", string.Empty);}
        }

        /// <summary>
        ///   *## the data format is not supported.
        /// </summary>
        public static string DataFormatNotSupported {
            get { return GetString("DataFormatNotSupported", string.Empty);}
        }

        /// <summary>
        ///   *## single technology links several template technologies.
        /// </summary>
        public static string SingleTechnologyLinksSeveralTemplatedTechnologies {
            get { return GetString("SingleTechnologyLinksSeveralTemplatedTechnologies", string.Empty);}
        }

        /// <summary>
        ///   *## link type does not apply to the copied object.
        /// </summary>
        public static string ThisLinkNotApplyToCopyingObject {
            get { return GetString("ThisLinkNotApplyToCopyingObject", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get parameters for calling the complex from headers.
        /// </summary>
        public static string FailedToGetComplexParameters {
            get { return GetString("FailedToGetComplexParameters", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get the http context.
        /// </summary>
        public static string FailedToGetHttpContext {
            get { return GetString("FailedToGetHttpContext", string.Empty);}
        }

        /// <summary>
        ///   *## failed to determine the Loodsman location.
        /// </summary>
        public static string FailedToDetermineLoodsmanLocation {
            get { return GetString("FailedToDetermineLoodsmanLocation", string.Empty);}
        }

        /// <summary>
        ///   *## failed to determine the database name.
        /// </summary>
        public static string FailedToDetermineDatabaseName {
            get { return GetString("FailedToDetermineDatabaseName", string.Empty);}
        }

        /// <summary>
        ///   *## part of the types link id is not a number.
        /// </summary>
        public static string PartOfTypesLinkIdIsNotNumber {
            get { return GetString("PartOfTypesLinkIdIsNotNumber", string.Empty);}
        }

        /// <summary>
        ///   *## types link id should consist of 3 numbers.
        /// </summary>
        public static string TypesLinkIdShouldConsistOfThreeNumbers {
            get { return GetString("TypesLinkIdShouldConsistOfThreeNumbers", string.Empty);}
        }

        /// <summary>
        ///   *## Failed to create an object copy.
        /// </summary>
        public static string FailedToCreateObjectCopy {
            get { return GetString("FailedToCreateObjectCopy", string.Empty);}
        }

        /// <summary>
        ///   *## Insufficient permission error.
        /// </summary>
        public static string InsufficientPermissionError {
            get { return GetString("InsufficientPermissionError", string.Empty);}
        }

        /// <summary>
        ///   *## This object is not a document.
        /// </summary>
        public static string ThisObjectIsNotDocument {
            get { return GetString("ThisObjectIsNotDocument", string.Empty);}
        }

        /// <summary>
        ///   *## This object is not technology.
        /// </summary>
        public static string ThisObjectIsNotTechnology {
            get { return GetString("ThisObjectIsNotTechnology", string.Empty);}
        }

        /// <summary>
        ///   *## link type is not found in the model.
        /// </summary>
        public static string NotFoundLinkTypeInModel {
            get { return GetString("NotFoundLinkTypeInModel", string.Empty);}
        }

        /// <summary>
        ///   *## current technology is not single.
        /// </summary>
        public static string TechnologyIsNotSingle {
            get { return GetString("TechnologyIsNotSingle", string.Empty);}
        }

        /// <summary>
        ///   *## object type with id = {id} not found in the model.
        /// </summary>
        public static string NotFoundTypeInModel {
            get { return GetString("NotFoundTypeInModel", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get the technology by id {id}.
        /// </summary>
        public static string NotFoundTechnologyById {
            get { return GetString("NotFoundTechnologyById", string.Empty);}
        }

        /// <summary>
        ///   *## it is impossible to complete the operation.
        /// </summary>
        public static string CantCompleteOperation {
            get { return GetString("CantCompleteOperation", string.Empty);}
        }

        /// <summary>
        ///   *## object&apos;s attribute change restricted by model settings.
        /// </summary>
        public static string ObjectAttributeChangeRestrictedByModelSettings {
            get { return GetString("ObjectAttributeChangeRestrictedByModelSettings", string.Empty);}
        }

        /// <summary>
        ///   *## adding  links restricted by model settings.
        /// </summary>
        public static string AddLinkRestrictedByModelSettings {
            get { return GetString("AddLinkRestrictedByModelSettings", string.Empty);}
        }

        /// <summary>
        ///   *## adding an object is restricted by model settings.
        /// </summary>
        public static string AddObjectRestrictedByModelSettings {
            get { return GetString("AddObjectRestrictedByModelSettings", string.Empty);}
        }

        /// <summary>
        ///   *## copying  object restricted by model settings.
        /// </summary>
        public static string CopyObjectRestrictedByModelSettings {
            get { return GetString("CopyObjectRestrictedByModelSettings", string.Empty);}
        }

        /// <summary>
        ///   *## moving object restricted by model settings.
        /// </summary>
        public static string MoveObjectRestrictedByModelSettings {
            get { return GetString("MoveObjectRestrictedByModelSettings", string.Empty);}
        }

        /// <summary>
        ///   *## moving object between objects, linked to the operation restricted by model settings.
        /// </summary>
        public static string MoveObjectInLinkedOperationRestrictedByModelSettings {
            get { return GetString("MoveObjectInLinkedOperationRestrictedByModelSettings", string.Empty);}
        }

        /// <summary>
        ///   *## link attribute change restricted by model settings.
        /// </summary>
        public static string LinkAttributeChangeRestrictedByModelSettings {
            get { return GetString("LinkAttributeChangeRestrictedByModelSettings", string.Empty);}
        }

        /// <summary>
        ///   *## this type of facility cannot be added to child facilities.
        /// </summary>
        public static string ThisObjectTypeCannotAddedToChildrenObjects {
            get { return GetString("ThisObjectTypeCannotAddedToChildrenObjects", string.Empty);}
        }

        /// <summary>
        ///   *## this object is already changed to another status you need to refresh page to view further changes.
        /// </summary>
        public static string ObjectIsAlreadyChanged {
            get { return GetString("ObjectIsAlreadyChanged", string.Empty);}
        }

        /// <summary>
        ///   *## removed object , you need refresh page to view changes.
        /// </summary>
        public static string ObjectIsAlreadyExcluded {
            get { return GetString("ObjectIsAlreadyExcluded", string.Empty);}
        }

        /// <summary>
        ///   *## an error occurred while performing the operation.
        /// </summary>
        public static string ErrorOccurredDuringOperation {
            get { return GetString("ErrorOccurredDuringOperation", string.Empty);}
        }

        /// <summary>
        ///   *## a link connection between the selected object and technology is either missing or not configured in the model.
        /// </summary>
        public static string LinkIsMissingOrNotConfiguredInModel {
            get { return GetString("LinkIsMissingOrNotConfiguredInModel", string.Empty);}
        }

        /// <summary>
        ///   *## the object status with &apos;id = ##id##&apos; not found in the model.
        /// </summary>
        public static string NotFoundDseById {
            get { return GetString("NotFoundDseById", string.Empty);}
        }

        /// <summary>
        ///   *## object has no link of type.
        /// </summary>
        public static string ObjectNoLinkToType {
            get { return GetString("ObjectNoLinkToType", string.Empty);}
        }

        /// <summary>
        ///   *## object type {type} is not supported for fill the specification.
        /// </summary>
        public static string UnsupportedObjectType {
            get { return GetString("UnsupportedObjectType", string.Empty);}
        }

        /// <summary>
        ///   *## single technology expected.
        /// </summary>
        public static string SingleTechnologyExpected {
            get { return GetString("SingleTechnologyExpected", string.Empty);}
        }

        /// <summary>
        ///   *## template technology expected.
        /// </summary>
        public static string TemplateTechnologyExpected {
            get { return GetString("TemplateTechnologyExpected", string.Empty);}
        }

        /// <summary>
        ///   *## the workshop entry must be part of the template  technology.
        /// </summary>
        public static string WorkshopEntryMustBePartOfTemplateTechnology {
            get { return GetString("WorkshopEntryMustBePartOfTemplateTechnology", string.Empty);}
        }

        /// <summary>
        ///   *## the workshop entry must be part of the single  technology.
        /// </summary>
        public static string WorkshopEntryMustBePartOfSingleTechnology {
            get { return GetString("WorkshopEntryMustBePartOfSingleTechnology", string.Empty);}
        }

        /// <summary>
        ///   *## a single technology is not allowed to set the one in the link argument.
        /// </summary>
        public static string WorkshopEntryDetected {
            get { return GetString("WorkshopEntryDetected", string.Empty);}
        }

        /// <summary>
        ///   *## a workshop section of single technology cannot set the template technology instanse.
        /// </summary>
        public static string TechnologyInstanseDetected {
            get { return GetString("TechnologyInstanseDetected", string.Empty);}
        }

        /// <summary>
        ///   *## target does not reference to the source.
        /// </summary>
        public static string WorkshopIsNotPartOfTechnology {
            get { return GetString("WorkshopIsNotPartOfTechnology", string.Empty);}
        }

        /// <summary>
        ///   *## templates equals with target.
        /// </summary>
        public static string TemplateEqualsToTarget {
            get { return GetString("TemplateEqualsToTarget", string.Empty);}
        }

        /// <summary>
        ///   *## target already depends on template.
        /// </summary>
        public static string TargetAlreadyDependsOnTemplate {
            get { return GetString("TargetAlreadyDependsOnTemplate", string.Empty);}
        }

        /// <summary>
        ///   *## not specified list of table columns.
        /// </summary>
        public static string ColumnsListEmpty {
            get { return GetString("ColumnsListEmpty", string.Empty);}
        }

        /// <summary>
        ///   *## incorrect information about the column.
        /// </summary>
        public static string IncorrectColumnInfo {
            get { return GetString("IncorrectColumnInfo", string.Empty);}
        }

        /// <summary>
        ///   *## unknown type of column.
        /// </summary>
        public static string UnknownColumnType {
            get { return GetString("UnknownColumnType", string.Empty);}
        }

        /// <summary>
        ///   *## unknown property of the object.
        /// </summary>
        public static string UnknownObjectProperty {
            get { return GetString("UnknownObjectProperty", string.Empty);}
        }

        /// <summary>
        ///   *## object can be read only.
        /// </summary>
        public static string ObjectIsReadonly {
            get { return GetString("ObjectIsReadonly", string.Empty);}
        }

        /// <summary>
        ///   *## object {name} can be read only.
        /// </summary>
        public static string Object_IsReadonly {
            get { return GetString("Object_IsReadonly", string.Empty);}
        }

        /// <summary>
        ///   *## the {attributeName} attribute of the object {name} is read only.
        /// </summary>
        public static string Attribute_IsReadonly {
            get { return GetString("Attribute_IsReadonly", string.Empty);}
        }

        /// <summary>
        ///   *## facility with {id} not found.
        /// </summary>
        public static string NotFoundObjectWithId {
            get { return GetString("NotFoundObjectWithId", string.Empty);}
        }

        /// <summary>
        ///   *## link with the &apos;{id}&apos; not found.
        /// </summary>
        public static string NotFoundLinkWithId {
            get { return GetString("NotFoundLinkWithId", string.Empty);}
        }

        /// <summary>
        ///   *## has no functions in the model.
        /// </summary>
        public static string ObjectNoFunction {
            get { return GetString("ObjectNoFunction", string.Empty);}
        }

        /// <summary>
        ///   *## no function with the given name in the model.
        /// </summary>
        public static string NoFunctionName {
            get { return GetString("NoFunctionName", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get a data repository in the current session.
        /// </summary>
        public static string FailedToGetDataRepository {
            get { return GetString("FailedToGetDataRepository", string.Empty);}
        }

        /// <summary>
        ///   *## link is missing between selected object and technology in the model.
        /// </summary>
        public static string LinkIsMissingBetweenSelectedObjectAndTechnologyInModel {
            get { return GetString("LinkIsMissingBetweenSelectedObjectAndTechnologyInModel", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get server parameters.
        /// </summary>
        public static string FailedToGetServerParameters {
            get { return GetString("FailedToGetServerParameters", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get the loodsman client in the current session.
        /// </summary>
        public static string FailedToGetLoodsmanClient {
            get { return GetString("FailedToGetLoodsmanClient", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get the data repository from the current session.
        /// </summary>
        public static string FailedToGetTechModelsManager {
            get { return GetString("FailedToGetTechModelsManager", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get the data repository from the current session.
        /// </summary>
        public static string TechModelNotFound {
            get { return GetString("TechModelNotFound", string.Empty);}
        }

        /// <summary>
        ///   *## for complete operation user must be admin.
        /// </summary>
        public static string ForCompleteOperationUserMustBeAdmin {
            get { return GetString("ForCompleteOperationUserMustBeAdmin", string.Empty);}
        }

        /// <summary>
        ///   *## numerator with {id} not found.
        /// </summary>
        public static string NotFoundNumeratorById {
            get { return GetString("NotFoundNumeratorById", string.Empty);}
        }

        /// <summary>
        ///   *## failed to read the global application settings of the current type model.
        /// </summary>
        public static string FailedToReadVerticalGlobalSettings {
            get { return GetString("FailedToReadVerticalGlobalSettings", string.Empty);}
        }

        /// <summary>
        ///   *## the user does not have the right to remove the object in the current state.
        /// </summary>
        public static string UserDontHavePermissionToDeleteObjectInCurrentState {
            get { return GetString("UserDontHavePermissionToDeleteObjectInCurrentState", string.Empty);}
        }

        /// <summary>
        ///   *## failed to save the global application settings of the current type model.
        /// </summary>
        public static string FailedToWriteVerticalGlobalSettings {
            get { return GetString("FailedToWriteVerticalGlobalSettings", string.Empty);}
        }

        /// <summary>
        ///   *## failed to read user application settings of the current type model.
        /// </summary>
        public static string FailedToReadVerticalUserSettings {
            get { return GetString("FailedToReadVerticalUserSettings", string.Empty);}
        }

        /// <summary>
        ///   *## failed to save user application settings of the current type model.
        /// </summary>
        public static string FailedToWriteVerticalUserSettings {
            get { return GetString("FailedToWriteVerticalUserSettings", string.Empty);}
        }

        /// <summary>
        ///   *## curr user role not found, while assign access.
        /// </summary>
        public static string RightSubjectNotFoundWhenAssigningAccess {
            get { return GetString("RightSubjectNotFoundWhenAssigningAccess", string.Empty);}
        }

        /// <summary>
        ///   *## this object is not an order.
        /// </summary>
        public static string ThisObjectIsNotControlOperation {
            get { return GetString("ThisObjectIsNotControlOperation", string.Empty);}
        }

        /// <summary>
        ///   *## link type is not defined between &apos;##startObjectTypeId##&apos; and &apos;##endObjectTypeId##&apos; object types.
        /// </summary>
        public static string LinkTypePropertyNotDefinedBetweenObjectTypes {
            get { return GetString("LinkTypePropertyNotDefinedBetweenObjectTypes", string.Empty);}
        }

        /// <summary>
        ///   *## the order can not be approved.
        /// </summary>
        public static string CantAssignThisOrder {
            get { return GetString("CantAssignThisOrder", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get the global settings of the current type model.
        /// </summary>
        public static string FailedToGetGlobalSettings {
            get { return GetString("FailedToGetGlobalSettings", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get default settings of the current type model.
        /// </summary>
        public static string FailedToGetDefaultSettings {
            get { return GetString("FailedToGetDefaultSettings", string.Empty);}
        }

        /// <summary>
        ///   *## error reading global settings.
        /// </summary>
        public static string FailedToReadGlobalSettings {
            get { return GetString("FailedToReadGlobalSettings", string.Empty);}
        }

        /// <summary>
        ///   *## failed to read default presentation models.
        /// </summary>
        public static string FailedToGetDefaultPresentationModels {
            get { return GetString("FailedToGetDefaultPresentationModels", string.Empty);}
        }

        /// <summary>
        ///   *## failed to read presentation models.
        /// </summary>
        public static string FailedToReadPresentationModels {
            get { return GetString("FailedToReadPresentationModels", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get user settings.
        /// </summary>
        public static string FailedToGetUserSettings {
            get { return GetString("FailedToGetUserSettings", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get the technical model.
        /// </summary>
        public static string FailedToGetTechModel {
            get { return GetString("FailedToGetTechModel", string.Empty);}
        }

        /// <summary>
        ///   *## failed to get the database name.
        /// </summary>
        public static string FailedToGetDatabaseName {
            get { return GetString("FailedToGetDatabaseName", string.Empty);}
        }

        /// <summary>
        ///   *## the single technology cannot update controlled parameters of the technology instance.
        /// </summary>
        public static string CantUpdateControlledParametersInSingleTechnology {
            get { return GetString("CantUpdateControlledParametersInSingleTechnology", string.Empty);}
        }

        /// <summary>
        ///   *## report template not found in the technology.
        /// </summary>
        public static string NotFoundReportTemplate {
            get { return GetString("NotFoundReportTemplate", string.Empty);}
        }

        /// <summary>
        ///   *## link not found from the new parent facility to the current facility.
        /// </summary>
        public static string NotFoundLinkToChangedParent {
            get { return GetString("NotFoundLinkToChangedParent", string.Empty);}
        }

        /// <summary>
        ///   *## failed to determine products kit.
        /// </summary>
        public static string FailedToDetermineProductsKit {
            get { return GetString("FailedToDetermineProductsKit", string.Empty);}
        }

        /// <summary>
        ///   *## incorrect sequence of links.
        /// </summary>
        public static string IncorrectSequenceOfLinks {
            get { return GetString("IncorrectSequenceOfLinks", string.Empty);}
        }

        /// <summary>
        ///   *## attribute with type `link` cannot be changed.
        /// </summary>
        public static string CantChangeAttributeLinkType {
            get { return GetString("CantChangeAttributeLinkType", string.Empty);}
        }

        /// <summary>
        ///   *## attribute with type &apos;{attributeDataType}&apos; cannot be changed to &apos;{valueDataType}&apos;.
        /// </summary>
        public static string CantChangeAttributeType {
            get { return GetString("CantChangeAttributeType", string.Empty);}
        }

        /// <summary>
        ///   *## operation with an external object is not supported.
        /// </summary>
        public static string ObjectIsExternal {
            get { return GetString("ObjectIsExternal", string.Empty);}
        }

        /// <summary>
        ///   *## report builder configuration not found in the server resources.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Documentation", "CS1591:Missing XML comment for publicly visible type or member", Justification="<Ожидается>")]
        public static string ReportBuilderConfigrationNotFound {
            get { return GetString("ReportBuilderConfigrationNotFound", string.Empty);}
        }

        /// <summary>
        ///   *## report builder session not found.
        /// </summary>
        public static string BuildReportSessionNotFound {
            get { return GetString("BuildReportSessionNotFound", string.Empty);}
        }

        /// <summary>
        ///   *## reports to build not found.
        /// </summary>
        public static string ReportsListIsEmpty {
            get { return GetString("ReportsListIsEmpty", string.Empty);}
        }

        /// <summary>
        ///   *## file not found on session repository.
        /// </summary>
        public static string BuildReportFileNotFound {
            get { return GetString("BuildReportFileNotFound", string.Empty);}
        }

        /// <summary>
        ///   *## file {0} with signatures already exists in a session repository.
        /// </summary>
        public static string File_ExistsInSessionRepository {
            get { return GetString("File_ExistsInSessionRepository", string.Empty);}
        }

        /// <summary>
        ///   *## built file {0} not found in session repository.
        /// </summary>
        public static string BuildReport_File_NotFound {
            get { return GetString("BuildReport_File_NotFound", string.Empty);}
        }

        /// <summary>
        ///   *## access denied.
        /// </summary>
        public static string AccessDenied {
            get { return GetString("AccessDenied", string.Empty);}
        }

        /// <summary>
        ///   *## a product kit ID is not specified.
        /// </summary>
        public static string ProductsKitIdNotSpecified {
            get { return GetString("ProductsKitIdNotSpecified", string.Empty);}
        }

        /// <summary>
        ///   *## product kit ID has an invalid format.
        /// </summary>
        public static string ProductsKitIdHasInvalidFormat {
            get { return GetString("ProductsKitIdHasInvalidFormat", string.Empty);}
        }

        /// <summary>
        ///   *## product kit with the specified identifier not found.
        /// </summary>
        public static string ProductsKitNotFound {
            get { return GetString("ProductsKitNotFound", string.Empty);}
        }

        /// <summary>
        ///   *## product kit not contains server description.
        /// </summary>
        public static string ProductsKitDoesNotContainServerDescription {
            get { return GetString("ProductsKitDoesNotContainServerDescription", string.Empty);}
        }

        /// <summary>
        ///   *## product kit server identifier does not match the identifier found in the current products kit.
        /// </summary>
        public static string ServerIdentifierDoesNotMatchTheIdentifierFromCurrentProductsKit {
            get { return GetString("ServerIdentifierDoesNotMatchTheIdentifierFromCurrentProductsKit", string.Empty);}
        }

        /// <summary>
        ///   *## authorization required.
        /// </summary>
        public static string AuthorizationRequred {
            get { return GetString("AuthorizationRequred", string.Empty);}
        }

        /// <summary>
        ///   *## incorrect default version segment index.
        /// </summary>
        public static string WrongDefaultVersionSegmentIndex {
            get { return GetString("WrongDefaultVersionSegmentIndex", string.Empty);}
        }

        /// <summary>
        ///   *## the instance of technology model contains changed read only objects.
        /// </summary>
        public static string SingleTechnologyHasChangedReadOnlyObjects {
            get { return GetString("SingleTechnologyHasChangedReadOnlyObjects", string.Empty);}
        }

        /// <summary>
        ///   *## there is no value in the attribute-marker of auto-generation of the key attribute of the object.
        /// </summary>
        public static string NoKeyAttributeValue {
            get { return GetString("NoKeyAttributeValue", string.Empty);}
        }

        /// <summary>
        ///   *## attribute-marker of the auto-generation of the key attribute cannot be changed.
        /// </summary>
        public static string CantChangeObjectKeyAttribute {
            get { return GetString("CantChangeObjectKeyAttribute", string.Empty);}
        }

        /// <summary>
        ///   *## link entry id={id} not found.
        /// </summary>
        public static string NotFoundLinkEntryById {
            get { return GetString("NotFoundLinkEntryById", string.Empty);}
        }

        /// <summary>
        ///   *## attribute of the link  entry not found / err msg7793.
        /// </summary>
        public static string NotFoundLinkEntryAttribute {
            get { return GetString("NotFoundLinkEntryAttribute", string.Empty);}
        }

        /// <summary>
        ///   *## the report creation session is not completed.
        /// </summary>
        public static string ReportBuilderSessionIsNotCompleted {
            get { return GetString("ReportBuilderSessionIsNotCompleted", string.Empty);}
        }

        /// <summary>
        ///   *## incorrect type bindng settings of polynom elements.
        /// </summary>
        public static string IncorrectPolynomBindingSettingsForTypes {
            get { return GetString("IncorrectPolynomBindingSettingsForTypes", string.Empty);}
        }

        /// <summary>
        ///   *## the auto-generation key attribute marker is used for not all types of the object specified.
        /// </summary>
        public static string AutoGenerationKeyAttrMarkerUsedToNotAllTypes {
            get { return GetString("AutoGenerationKeyAttrMarkerUsedToNotAllTypes", string.Empty);}
        }

        /// <summary>
        ///   *## undefined gather action type.
        /// </summary>
        public static string WrongGatherActionType {
            get { return GetString("WrongGatherActionType", string.Empty);}
        }

        /// <summary>
        ///   *## failed to gather.
        /// </summary>
        public static string FailedToGather {
            get { return GetString("FailedToGather", string.Empty);}
        }

        /// <summary>
        ///   *## technology to documents package link expected.
        /// </summary>
        public static string TechnologyToDocumentsPackageLinkExpected {
            get { return GetString("TechnologyToDocumentsPackageLinkExpected", string.Empty);}
        }

        /// <summary>
        ///   *## you have not access to the object.
        /// </summary>
        public static string HaveNotAccessLevelForObject {
            get { return GetString("HaveNotAccessLevelForObject", string.Empty);}
        }

        /// <summary>
        ///   *## Uncomplect report saving not implemented.
        /// </summary>
        public static string UnComplectReportsSavingNotImplemented {
            get { return GetString("UnComplectReportsSavingNotImplemented", string.Empty);}
        }

        /// <summary>
        ///   *## Getting license error.
        /// </summary>
        public static string GettingLicenseError {
            get { return GetString("GettingLicenseError", string.Empty);}
        }

        /// <summary>
        ///   *## Link attributed not found.
        /// </summary>
        public static string NotFoundLinkAttribute {
            get { return GetString("NotFoundLinkAttribute", string.Empty);}
        }

        /// <summary>
        ///   *## Failed to create link entries.
        /// </summary>
        public static string FailedToCreateLinkEntries {
            get { return GetString("FailedToCreateLinkEntries", string.Empty);}
        }
    }
}
