/*
 * Wraps one object record from a TechObjectDto as an ITechObject, resolving its type and state
 * against Repository.Model and exposing per-object sources for attributes, links, functions,
 * files, secondary views, permissions and numerators. Remote reads and edits go through
 * Repository.LoodsmanClient. The version-history methods fetch the version list for this type and
 * name and turn its entries into new TechObject instances via ConvertDto. String formatting and
 * verification run script functions found by walking the type's BaseId chain. The explicit
 * ITechObject region forwards interface members to the implementations above it.
 */
#nullable enable

using System.Runtime.CompilerServices;
using Welletec.ComplexValues;
using Welletec.Vertical.Loodsman;
using FromLoodsman = Welletec.Vertical.Loodsman;


namespace Welletec.Vertical.Core.Loodsman
{
    /// <summary>
    /// All properties are get-only and set once in the constructor, so ChangeName and ChangeState
    /// send their change remotely but leave this instance's Name and State as they were.
    /// </summary>
    internal class TechObject : ITechObject
    {
        public TechObject(TechObjectDto data, int? linkId, TechDataRepository repository)
        {
            Repository = repository;
            // Runs before any property is assigned; the readonly [TechConstant] field
            // _POSITION_CONTROL_LINK_ATTR is initialised to the empty string and not set elsewhere
            // in the constructor, so any other value RenumerateChildren sees must come from this
            // call.
            Repository.Model.Constants.FillConstantFieldsValues(this);
            // First throws if the type id is unknown, while an unknown state id leaves State null
            // despite the non-nullable declaration; GetStates, ToDto and GetInfo check for that
            // null.
            Type = Repository.Model.ObjectsTypes.First(item => item.Id == data.TypeId);
            Id = data.Id;
            DisplayName = data.DisplayName;
            Name = data.Name;
            State = Repository.Model.StatesTypes.FirstOrDefault(item => item.Id == data.StateId)!;
            AccessLevel = (TechObjectAccessLevel)data.AccessLevel;
            CheckoutId = data.CheckoutId;
            // A null version becomes the empty string, so a later ToDto yields "" rather than
            // null.
            Version = data.Version ?? string.Empty;
            ExternalId = data.ExternalId;
            IsReadOnly = data.IsReadOnly;
            FamilyId = data.FamilyId;
            // LinkId comes from the caller, not the DTO, and ToDto does not carry it back; the
            // version-history methods pass null.
            LinkId = linkId;

            // Every source gets this instance as its owner and is created eagerly for each object,
            // including each one built from a version list.
            Attributes = new TechObjectAttributesSource(this);
            Links = new TechObjectLinksSource(this);
            Functions = new TechObjectFunctionSource(this);
            Files = new TechObjectFilesSource(this);
            SecondaryViews = new TechSecondaryViewsSource(this);
            Permissions = new TechObjectPermissionsSource(this);
            Numerators = new TechNumeratorSource(this);
        }
        
        public TechDataRepository Repository { get; }
        public ITechObjectType Type { get; }
        public int Id { get; }
        public string DisplayName { get; }
        public string Name { get; }
        public ITechStateType State { get; }
        public TechObjectAccessLevel AccessLevel { get; }
        public int CheckoutId { get; }
        public string Version { get; }
        public string ExternalId { get; }
        public bool IsReadOnly { get; }
        public int FamilyId { get; }
        public int? LinkId { get; }
        public TechObjectAttributesSource Attributes { get; }
        public TechObjectLinksSource Links { get; }
        public TechObjectFunctionSource Functions { get; }
        public ITechObjectFilesSource Files { get; }
        public ITechSecondaryViewsSource SecondaryViews { get; }
        public ITechObjectPermissionsSource Permissions { get; }
        public ITechNumeratorSource Numerators { get; }

        /// <summary>
        /// Returns the current state first, followed by the states the server allows next. The
        /// server's IdState values are matched on ExternalId, whereas the constructor matches
        /// data.StateId on Id. Unmatched ids are dropped and repeats are added once. Example:
        /// current A, server replies [B, A, unknown] gives [A, B].
        /// </summary>
        public async Task<IReadOnlyList<ITechStateType>> GetStates(CancellationToken cancellationToken)
        {
            if (State == null)
            {
                return [];
            }

            List<ITechStateType> states = [State];

            var allowStates = await Repository.LoodsmanClient.ObjectInfo.GetStateNextStatesExAsync(Id, cancellationToken);

            // A null reply leaves only the current state in the list.
            if (allowStates == null)
            {
                return states;
            }

            foreach (var allowState in allowStates)
            {
                ITechStateType? newState = Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == allowState.IdState);
                if (newState != null && !states.Contains(newState))
                {
                    states.Add(newState);
                }
            }
            
            return states;
        }

        /// <summary>
        /// Versions are looked up by the type's ExternalId and this object's Name. Each entry
        /// becomes a new TechObject with no LinkId, and the result contains whatever the server
        /// lists, this version included.
        /// </summary>
        public async Task<IReadOnlyList<ITechObject>> GetAllVersions(CancellationToken cancellationToken)
        {
            return (await Repository.LoodsmanClient.ObjectInfo.GetVersionList2Async(Type.ExternalId, Name, cancellationToken))
                .Select(item => new TechObject(ConvertDto(item), null, Repository)).ToList();
        }

        /// <summary>
        /// Indexes the version list by IdVersion (ToDictionary throws if an id repeats), then
        /// follows IdParentVersion upward from this version. Example: chain 5→3→1 with 1's parent 0
        /// and current 5 collects [3, 1], which is returned reversed as [1, 3]. The list is oldest
        /// first and excludes the current version.
        /// </summary>
        public async Task<IReadOnlyList<ITechObject>> GetAllParentVersions(CancellationToken cancellationToken)
        {
            var objects = (await Repository.LoodsmanClient.ObjectInfo.GetVersionList2Async(Type.ExternalId, Name, cancellationToken))
                .ToDictionary(item => item.IdVersion, item => item);

            var result = new List<ITechObject>();

            // If this version is absent from the list, no ancestors are returned.
            if (!objects.TryGetValue(Id, out var currentVersion))
            {
                return result;
            }

            // The walk stops at a parent id of zero or below, or when a parent is not in the list.
            while (currentVersion != null && currentVersion.IdParentVersion > 0)
            {
                // TryGetValue overwrites currentVersion; on a miss it becomes null and the break
                // ends the loop.
                if (objects.TryGetValue(currentVersion.IdParentVersion, out currentVersion))
                { 
                    result.Add(new TechObject(ConvertDto(currentVersion), null, Repository));
                }
                else 
                {
                    break;
                }
                
            }
                
            if (result.Count > 1)
            {
                result.Reverse();
            }
            return result;
        }

        /// <summary>
        /// Goes up a single step using the same lookup as GetAllParentVersions. It returns null
        /// when this version is not listed, when its parent id is 0, or when the parent entry is
        /// missing.
        /// </summary>
        public async Task<ITechObject?> GetParentVersion(CancellationToken cancellationToken)
        {
            var objects = (await Repository.LoodsmanClient.ObjectInfo.GetVersionList2Async(Type.ExternalId, Name, cancellationToken))
                .ToDictionary(item => item.IdVersion, item => item);

            if (!objects.TryGetValue(Id, out var currentVersion))
            {
                return null;
            }

            // Only 0 means no parent here; any other id, negative included, is looked up and gives
            // null if absent.
            if (currentVersion.IdParentVersion == 0)
            {
                return null;
            }

            if (objects.TryGetValue(currentVersion.IdParentVersion, out var parentVersion))
            {
                return new TechObject(ConvertDto(parentVersion), null, Repository);
            }

            return null;
        }

        /// <summary>
        /// Builds the info from this instance's cached fields, then adds creation, modification and
        /// checkout details from two remote calls.
        /// </summary>
        public async Task<ITechObjectInfo> GetInfo(CancellationToken cancellationToken)
        {
            // StateId falls back to 0 if State is null, as in ToDto.
            var objInfo = new TechObjectInfoDto
            {
                Id = this.Id,
                Name = this.Name,
                StateId = this.State?.Id ?? 0,
                TypeId = this.Type.Id,
                Version = this.Version,
                AccessLevel = (int)this.AccessLevel
            };

            // Only Id identifies the version in this call; the three string arguments are passed
            // empty.
            var modeThirteen = await Repository.LoodsmanClient.ObjectInfo.GetInfoAboutVersionAsync("", "", "", Id, 13, cancellationToken);
            // The action stays unset when the reply is null or empty, or when its first row is not
            // the mode-specific DTO type.
            if (modeThirteen?.FirstOrDefault() is FromLoodsman.GetInfoAboutVersionMode13OutputDto info)
            {
                objInfo.CreationAction = new TechActionDto
                {
                    AuthorName = info.Name,
                    AuthorFullName = info.FullName,
                    Date = info.DateOfCreate
                };
                // Only a date is available for modification, so no author is filled in.
                objInfo.ModificationAction = new TechActionDto { Date = info.DateModifity };
            }
            var modeTwelve = await Repository.LoodsmanClient.ObjectInfo.GetInfoAboutVersionAsync("", "", "", Id, 12, cancellationToken);
            // Checkout details are filled only when the second reply's first row has the expected
            // type.
            if (modeTwelve?.FirstOrDefault() is FromLoodsman.GetInfoAboutVersionMode12OutputDto checkoutInfo)
            {
                objInfo.CheckoutAction = new TechActionDto
                {
                    AuthorName = checkoutInfo.Name,
                    AuthorFullName = checkoutInfo.FullName,
                    Date = checkoutInfo.Date
                };
            }

            return new TechObjectInfo(objInfo);
        }
        
        /// <summary>
        /// The object is addressed by its current Name and Type.Name rather than by Id. The method
        /// returns true whenever the remote call completes without throwing.
        /// </summary>
        public async Task<bool> ChangeName(string newName, CancellationToken cancellationToken)
        {
            FromLoodsman.UpObjectInputDto input = new()
            {
                ProductName = Name,
                TypeName = Type.Name,
                NewProductName = newName
            };
            await Repository.LoodsmanClient.EditObject.UpObjectAsync(input, cancellationToken);
            
            return true;
        }
        
        /// <summary>
        /// The version is addressed by Id and the target state by its Name. The method returns true
        /// once the call completes.
        /// </summary>
        public async Task<bool> ChangeState(ITechStateType newState, CancellationToken cancellationToken)
        {
            FromLoodsman.UpdateStateOnObjectByIdInputDto input = new()
            {
                IdVersion = Id,
                StateName = newState.Name
            };
            await Repository.LoodsmanClient.EditObject.UpdateStateOnObjectByIdAsync(input, cancellationToken);
            return true;
        }

        /// <summary>
        /// Produces a DTO the constructor can take back in. LinkId is not included, and a null
        /// State is written as StateId 0.
        /// </summary>
        public TechObjectDto ToDto()
        {
            return new TechObjectDto
            {
                TypeId = this.Type.Id,
                Id = this.Id,
                DisplayName = this.DisplayName,
                Name = this.Name,
                StateId = this.State?.Id ?? 0,
                AccessLevel = (int)this.AccessLevel,
                CheckoutId = this.CheckoutId,
                Version = this.Version,
                ExternalId = this.ExternalId,
                IsReadOnly = this.IsReadOnly,
                FamilyId = this.FamilyId,
            };
        }

        /// <summary>
        /// An empty format is passed through to the type's ToString script.
        /// </summary>
        public async Task<string> ToStringAsync()
        {
            return await ToStringAsync(string.Empty);
        }
        public async Task<string> ToStringAsync(string format)
        {
            return await ToStringScript(format);
        }

        public async Task<List<TechVerificationMessage>> VerifyAsync()
        {
            return await VerifyScript();
        }

        /// <summary>
        /// A blank name or a name with no matching type gives false before any type comparison is
        /// made.
        /// </summary>
        public bool IsInstanceOf(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return false;
            }
            var type = Repository.Model.ObjectsTypes.GetByName(typeName);
            if (type == null) {
                return false;
            }
            return IsInstanceOf(type);
        }
        public bool IsInstanceOf(ITechObjectType type)
        {
            if (type == null)
            {
                return false;
            }
            // Matches the exact type by reference or any type this one derives from.
            return (Type == type) || Type.IsDerivedFrom(type);
        }
        public bool IsInstanceOfAny(IEnumerable<string> typeNames)
        {
            if (typeNames == null)
            {
                return false;
            }
            // Returns true if any name matches; an empty sequence gives false.
            return typeNames.Any(IsInstanceOf);
        }
        public bool IsInstanceOfAny(IEnumerable<ITechObjectType> types)
        {
            if (types == null)
            {
                return false;
            }
            return types.Any(IsInstanceOf);
        }
        /// <summary>
        /// Checks run in order and each throws InvalidOperationException. The first requires the
        /// object to be not checked out (0) or checked out under the current context; for example,
        /// CheckoutId 7 with context 7 passes, but with context 9 it throws. The type must then be
        /// versioned and creatable.
        /// </summary>
        public async Task<ITechObject> CreateVersion(int versionSegmentIndexToIncrease, CancellationToken cancellationToken)
        {
            if (CheckoutId != Repository.Context.CheckoutId && CheckoutId != 0)
            {
                throw new InvalidOperationException(string.Format(Resources.CantCompleteOperation, Resources.ObjectCantBeChanged));
            }

            if (!Type.IsVersioned)
            {
                throw new InvalidOperationException(string.Format(Resources.CantCompleteOperation, Resources.ObjectIsNotVersioned));
            }

            bool result = Repository.Objects.CanCreate(Type);

            if (!result)
            {
                throw new InvalidOperationException(string.Format(Resources.CantCompleteOperation, Resources.UserDontHavePermissionToCreateObjectInDefaultState));
            }

            // Takes the first state linked to this type in ObjectsTypesStates; if there is none,
            // an empty state name is sent.
            string? stateName = Repository.Model.ObjectsTypesStates.FirstOrDefault(t => t.ObjectType.Id == Type.Id)?.StateType.Name;

            var newVersionData = new CreateNewVersionObjDto
            {
                ProductName = Name,
                StateName = stateName ?? string.Empty,
                Params = Type.IsDocument ? 2 : 0,
                TypeName = Type.Name,
                VersionNumber = Version,
                Group = versionSegmentIndexToIncrease
            };

            int objId = await Repository.LoodsmanClient.EditObject.NewVersionAsync(newVersionData, cancellationToken);

            // The new version is re-read by the id the server returned; if it is not found, an
            // ArgumentNullException carrying a resource message is thrown.
            ITechObject? newObject = await Repository.Objects.GetById(objId, cancellationToken);

            return newObject ?? throw new ArgumentNullException(Resources.FailedToExecuteCreateVersionMethod);
        }

        /// <summary>
        /// Walks from this type up through BaseId until a type has a non-empty ToStringFunction
        /// body, and only that nearest script runs. A missing script, a null result or a thrown
        /// exception each yield the empty string; exceptions are logged with the type's name.
        /// </summary>
        private async Task<string> ToStringScript(string format)
        {
            ITechObjectType? objectType = Type;
            try
            {
                while (objectType != null && string.IsNullOrEmpty(objectType.ToStringFunction.Body))
                {
                    objectType = Repository.Model.ObjectsTypes.GetById(objectType.BaseId);
                }
                if (objectType == null)
                {
                    return string.Empty;
                }

                object? res = await Repository.Model.ScriptEngine.Invoke(
                    objectType.ToStringFunction,
                    this,
                    format);

                if (res != null)
                {
                    return res.ToString() ?? string.Empty;
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"{objectType?.Name}.{nameof(ITechObjectType.ToStringFunction)}.", e.Message);
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Unlike ToStringScript, this runs every non-empty VerifyFunction along the chain, derived
        /// type first, and concatenates their messages. Results that are not a
        /// List&lt;TechVerificationMessage&gt; are ignored. A failing script is logged and skipped,
        /// and the walk continues.
        /// </summary>
        private async Task<List<TechVerificationMessage>> VerifyScript()
        {
            List<TechVerificationMessage> result = [];

            ITechObjectType? objectType = Type;

            while (objectType != null)
            {
                if (!string.IsNullOrEmpty(objectType.VerifyFunction.Body))
                {
                    try
                    {
                        if (await Repository.Model.ScriptEngine.Invoke(objectType.VerifyFunction, this) is List<TechVerificationMessage> invokeResult)
                        {
                            result.AddRange(invokeResult);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Current.Error($"{objectType.Name}.{nameof(ITechObjectType.VerifyFunction)}.", e.Message);
                    }
                }

                // The walk ends only when GetById yields null for a BaseId.
                objectType = Repository.Model.ObjectsTypes.GetById(objectType.BaseId);
            }

            return result;
        }

        /// <summary>
        /// Both DisplayName and Name take the entry's Product. ExternalId and FamilyId are left
        /// unset. An unknown type gives TypeId 0, which the constructor's First lookup rejects
        /// unless some type has Id 0.
        /// </summary>
        private TechObjectDto ConvertDto(GetVersionList2OutputDto from)
        {
            ITechObjectType? type = Repository.Model.ObjectsTypes.GetByExternalId(from.IdType);
            ITechStateType? state = Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.IdState);
            var toDto = new TechObjectDto
            {
                Id = from.IdVersion,
                AccessLevel = from.AccessLevel,
                CheckoutId = from.IdLock,
                DisplayName = from.Product,
                Name = from.Product,
                TypeId = type?.Id ?? 0,
                StateId = state?.Id ?? 0,
                Version = from.Version,
                IsReadOnly = GetIsReadOnly(),
            };

            return toDto;
        }

        /// <summary>
        /// Returns read-only when the context has no checkout (0), when the object is locked under
        /// a different checkout, or when access is below Change. For example, context 4 with object
        /// CheckoutId 4 and Change access gives false.
        /// </summary>
        private bool GetIsReadOnly()
        {
            if (Repository.Context.CheckoutId == 0)
            {
                return true;
            }
            if (CheckoutId > 0 && Repository.Context.CheckoutId != CheckoutId)
            {
                return true;
            }
            if (AccessLevel < TechObjectAccessLevel.Change)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Collects child links, reads the position-control attribute for all of them in one batch
        /// when that attribute type exists, sorts the links by filter and those values, then
        /// renumbers them. Renumbering happens only if the type has suitable numerators, though
        /// sorting always runs. With no child links, nothing is called.
        /// </summary>
        private async Task RenumerateChildren(string filter, CancellationToken cancellationToken)
        {
            IReadOnlyList<ITechObjectsLink> links = await Links.GetAllByDirection(TechObjectsTypesLinkDirection.Child, cancellationToken);
            if (links.Count == 0)
            {
                return;
            }

            Dictionary<int, ITechObjectsLinkAttribute> attributesByLinkId = [];
            ITechAttributeType? attribute = Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
            if (attribute != null)
            {
                IReadOnlyList<ITechObjectsLinkAttribute> attributes =
                    await Repository.BatchOperations.GetLinksAttributesValues(links, [attribute],
                        cancellationToken);
                // Link ids must be unique among the returned attributes, or ToDictionary throws.
                attributesByLinkId = attributes.ToDictionary(attribute => attribute.Link.Id, attribute => attribute);
            }
            // Only links that have the attribute get an entry, and a value that is not an
            // IntegerValue maps to null.
            Dictionary<int, int?> control = attributesByLinkId.Any()
                ? links.Where(item => attributesByLinkId.ContainsKey(item.Id))
                    .ToDictionary(item => item.Id, item => (attributesByLinkId[item.Id].Value as IntegerValue)?.Value)
                : [];

            List<ITechObjectsLink> sortedLinks = Repository.BatchOperations.SortLinks(links, filter, control);
            IReadOnlyList<ITechNumerator> suitableNumerators = Repository.Model.Numerators.GetSuitableNumerators(Type);
            if (suitableNumerators != null && suitableNumerators.Count > 0)
            {
                await Repository.BatchOperations.RenumerateLinks(sortedLinks, suitableNumerators, cancellationToken);
            }
        }

        /// <summary>
        /// Stays empty unless FillConstantFieldsValues sets it; with no matching attribute type,
        /// the control map is empty.
        /// </summary>
        [TechConstant]
        private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;


        #region Implementation of ITechObject

        /// <summary>
        /// Each explicit member forwards to the public property or method of the same name, so
        /// behaviour changes belong in those implementations.
        /// </summary>
        ITechDataRepository ITechObject.Repository => Repository;

        ITechObjectType ITechObject.Type => Type;

        int ITechObject.Id => Id;

        string ITechObject.DisplayName => DisplayName;

        string ITechObject.Name => Name;

        ITechStateType ITechObject.State => State;

        TechObjectAccessLevel ITechObject.AccessLevel => AccessLevel;

        int ITechObject.CheckoutId => CheckoutId;

        string ITechObject.Version => Version;

        string ITechObject.ExternalId => ExternalId;

        int ITechObject.FamilyId => FamilyId;

        int? ITechObject.LinkId => LinkId;

        ITechObjectAttributesSource ITechObject.Attributes => Attributes;

        ITechObjectLinksSource ITechObject.Links => Links;

        ITechObjectFunctionSource ITechObject.Functions => Functions;

        ITechObjectFilesSource ITechObject.Files => Files;

        ITechSecondaryViewsSource ITechObject.SecondaryViews => SecondaryViews;

        async Task<bool> ITechObject.ChangeName(string newName, CancellationToken cancellationToken)
        {
            return await ChangeName(newName, cancellationToken);
        }

        async Task<bool> ITechObject.ChangeState(ITechStateType newState, CancellationToken cancellationToken)
        {
            return await ChangeState(newState, cancellationToken);
        }

        async Task<IReadOnlyList<ITechStateType>> ITechObject.GetStates(CancellationToken cancellationToken)
        {
            return await GetStates(cancellationToken);
        }

        async Task<IReadOnlyList<ITechObject>> ITechObject.GetAllVersions(CancellationToken cancellationToken)
        {
            return await GetAllVersions(cancellationToken);
        }

        async Task<IReadOnlyList<ITechObject>> ITechObject.GetAllParentVersions(CancellationToken cancellationToken)
        {
            return await GetAllParentVersions(cancellationToken);
        }

        async Task<ITechObject?> ITechObject.GetParentVersion(CancellationToken cancellationToken)
        {
            return await GetParentVersion(cancellationToken);
        }

        async Task<ITechObjectInfo> ITechObject.GetInfo(CancellationToken cancellationToken)
        {
            return await GetInfo(cancellationToken);
        }

        TechObjectDto ITechObject.ToDto()
        {
            return ToDto();
        }

        async Task<string> ITechObject.ToStringAsync()
        {
            return await ToStringAsync();
        }

        async Task<string> ITechObject.ToStringAsync(string format)
        {
            return await ToStringAsync(format);
        }

        async Task<List<TechVerificationMessage>> ITechObject.VerifyAsync()
        {
            return await VerifyAsync();
        }

        async Task<ITechObject> ITechObject.CreateVersion(int versionSegmentIndexToIncrease, CancellationToken cancellationToken)
        {
            return await CreateVersion(versionSegmentIndexToIncrease, cancellationToken);
        }

        bool ITechObject.IsInstanceOf(string typeName)
        {
            return IsInstanceOf(typeName);
        }

        bool ITechObject.IsInstanceOf(ITechObjectType type)
        {
            return IsInstanceOf(type);
        }

        bool ITechObject.IsInstanceOfAny(IEnumerable<string> typeNames)
        {
            return IsInstanceOfAny(typeNames);
        }

        bool ITechObject.IsInstanceOfAny(IEnumerable<ITechObjectType> types)
        {
            return IsInstanceOfAny(types);
        }

        async Task ITechObject.RenumerateChildren(string filter, CancellationToken cancellationToken)
        {
            await RenumerateChildren(filter, cancellationToken);
        }

        #endregion // Implementation of ITechObject
    }
}
