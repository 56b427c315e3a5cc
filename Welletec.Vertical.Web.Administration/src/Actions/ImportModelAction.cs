/*
 * Imports a technological model from Loodsman metadata as a long-running action and stores it in
 * the application profile. Start launches Process on the thread pool. Process reads the session to
 * find the Loodsman server and database, builds a LoodsmanClient, and calls
 * ImportAndSaveModelAsync, which loads the stored model, runs ImportModelAsync's twelve RunStep
 * stages and saves the result in a thirteenth. The early stages fill a TechModelDto with Loodsman
 * ids; SynchronizeModel then replaces them with ids of the stored model and carries over its
 * user-made data, and later stages depend on that order. Per-item Loodsman requests run in
 * parallel, each fan-out capped by a SemaphoreSlim sized Globals.BatchSize. Progress is read from
 * Steps, the outcome from GetState, which derives it from the task, and Stop cancels through the
 * shared token source.
 */
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Net.Http.Headers;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Implementations;
using Welletec.Vertical.Core.Scripting;
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Web.Administration.Helpers;
using Welletec.Common.Web;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using Welletec.Measurements;
using Welletec.ComplexValues;

namespace Welletec.Vertical.Web.Administration.Actions
{
    /// <summary>
    /// Предоставляет действие для импорта модели из Лоцмана.
    /// </summary>
    internal class ImportModelAction : IAction, IDisposable, ITechModelSavedNotifier
    {
        /// <summary>
        /// Шаги процесса.
        /// </summary>
        private readonly List<string> _StepsDescriptions = new List<string>()
            {
                "Импорт типов атрибутов",
                "Импорт типов",
                "Импорт атрибутов типов",
                "Импорт типов связей",
                "Импорт связей типов",
                "Импорт атрибутов связей типов",
                "Импорт состояний",
                "Импорт состояний типов и прав",
                "Заполнение пользовательских данных",
                "Синхронизация модели",
                "Заполнение данных интеграции со справочником",
                "Сборка скриптов",
                "Сохранение модели"
            };


        /// <summary>
        /// Текущий шаг.
        /// </summary>
        private ActionStep? _CurrentStep;

        /// <summary>
        /// Task.
        /// </summary>
        private Task? _Task;

        /// <summary>
        /// CancellationToken.
        /// </summary>
        private CancellationTokenSource? _CancellationTokenSource;

        /// <summary>
        /// Контекст выполнения действия.
        /// </summary>
        private ActionExecutionContext? _Context;

        /// <summary>
        /// Клиент Лоцмана.
        /// </summary>
        private LoodsmanClient? _LoodsmanClient;

        /// <summary>
        /// Шаги процесса.
        /// </summary>
        public List<ActionStep> Steps { get; } = new List<ActionStep>();

        /// <summary>
        /// Событие сохранения технологической модели.
        /// </summary>
        public event Action<TechModelSaveEventArgs>? TechModelSaved;


        /// <summary>
        /// Конструктор.
        /// </summary>
        public ImportModelAction()
        {
            // Fixed identifier of this action, returned by Id and by ToDto.
            Id = Guid.Parse("5324be54-42d4-4e19-b6b4-6967a0f57c15");
            Name = "Импорт модели";
        }

        /// <summary>
        /// Конструктор для импорта без сеанса: клиент Лоцмана задан вызывающим (конфигуратор).
        /// </summary>
        internal ImportModelAction(LoodsmanClient loodsmanClient) : this()
        {
            // With a client given here, ImportModelAsync can run on its own without Start or a
            // session; if Start is used, Process replaces this client with one built from the
            // session.
            _LoodsmanClient = loodsmanClient;
        }


        /// <inheritdoc />
        public Guid Id { get; }

        /// <inheritdoc />
        public string Name { get; }


        /// <inheritdoc />
        public Task Start(ActionExecutionContext context)
        {
            // Steps from an earlier run are dropped, so the list shows only this run: the session
            // step followed by at most thirteen import steps, added as they are reached.
            Steps.Clear();

            _Context = context;
            // A new token source is made for each run; Stop and Dispose act on the most recent
            // one.
            _CancellationTokenSource = new CancellationTokenSource();
            // Process runs on the thread pool, so Start returns at once. The same task is kept for
            // GetState and Stop and is also handed to the caller to await.
            _Task = Task.Run(() => Process(_CancellationTokenSource.Token));
            return _Task;
        }

        /// <inheritdoc />
        public TechProcessState GetState()
        {
            // No run has been started yet.
            if (_Task is null)
                return TechProcessState.Ready;

            // Canceled and faulted are checked before IsCompleted because a task in either state
            // also reports IsCompleted as true. With the order reversed, a stopped or failed
            // import would show as succeeded.
            if (_Task.IsCanceled)
                return TechProcessState.Stopped;

            if (_Task.IsFaulted)
                return TechProcessState.Failed;

            // Reached only for a task that ran to completion; any task not yet completed is still
            // processing.
            if (_Task.IsCompleted)
                return TechProcessState.Succeeded;

            else
                return TechProcessState.Processing;
        }

        /// <inheritdoc />
        public ActionDto ToDto()
            => new ActionDto
            {
                Id = Id,
                Name = Name,
            };

        /// <inheritdoc />
        public void Stop()
        {
            // A second Stop, or a Stop before Start, does nothing. The IsCancellationRequested
            // check also keeps the cleanup continuation from being attached twice.
            if (_CancellationTokenSource is null || _CancellationTokenSource.IsCancellationRequested)
                return;

            if (_Task is null)
                return;

            // Cancellation is observed only at checkpoints: RunStep checks the token before each
            // step, and the token is passed to Loodsman calls and semaphore waits. A step already
            // in progress may therefore keep running for a while.
            _CancellationTokenSource.Cancel();
            // The running import still reads the steps, the client, the context, the current step
            // and the token, so they are dropped once it has ended.
            _Task.ContinueWith(_ =>
            {
                // This continuation has no outcome filter, so it runs whether the task ends
                // cancelled, failed or succeeded. ExecuteSynchronously makes it run on the thread
                // that completes the task.
                Steps.Clear();
                _LoodsmanClient = null;
                _CurrentStep = null;
                _Context = null;
                Dispose();
            }, TaskContinuationOptions.ExecuteSynchronously);
        }


        /// <inheritdoc />
        public void Dispose()
        {
            // Follows the standard dispose pattern: releases resources through Dispose(true) and
            // suppresses finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Освобождает ресурсы.
        /// </summary>
        /// <param name="disposing">Указывает, следует ли освобождать ресурсы.</param>
        protected virtual void Dispose(bool disposing)
        {
            // There is nothing to release when Start was never called.
            if (_CancellationTokenSource is null)
                return;

            if (disposing)
            {
                // The token source is the only resource this method releases.
                _CancellationTokenSource.Dispose();
            }
        }


        /// <summary>
        /// Выполняет импорт модели.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены.</param>
        private async Task Process(CancellationToken cancellationToken)
        {
            try
            {
                // The session step is added before any check, so the catch below always has a
                // current step to mark failed, even when the context is missing.
                _CurrentStep = AddStep(Resources.ReceiveingSessionInfo);
                if (_Context == null)
                    throw new InvalidOperationException("Аутентификация не выполнена.");

                var session = await SessionHelper.GetSessionDescriptionAsync(_Context, cancellationToken);
                // A missing session, product kit or Loodsman product all end in the same exception
                // below, because the null-conditional chain yields null.
                var loodsmanProduct = session?.ProductsKit?.Products?.FirstOrDefault(item => item.Id == Globals.LoodsmanId);
                // Both the server address and the database configuration are required; when either
                // is empty, the import fails at this first step. The null-forgiving operators
                // below rely on this check.
                if (string.IsNullOrEmpty(loodsmanProduct?.Server?.RemoteAddress) || string.IsNullOrEmpty(loodsmanProduct.Database?.Configuration))
                    throw new InvalidDataException(Resources.CantImportModel);

                _CurrentStep.State = TechProcessState.Succeeded;

                // The HTTP client targets the Loodsman server, and every request carries the
                // database configuration in the Loodsman database header.
                var httpClient = _Context.CreateHttpClient(loodsmanProduct.Server!.RemoteAddress!, cancellationToken);
                httpClient.DefaultRequestHeaders.Add(Globals.LoodsmanDatabaseHeader, new[] { loodsmanProduct.Database!.Configuration! });
                _LoodsmanClient = new LoodsmanClient(httpClient);

                // The client must be assigned before this call, because every import stage reads
                // _LoodsmanClient.
                await ImportAndSaveModelAsync(cancellationToken);
            }
            catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
            {
                // The step that was running when the exception escaped is marked failed, and the
                // exception is wrapped with the import error message. A stop's cancellation passes
                // through, so the task ends cancelled.
                _CurrentStep!.State = TechProcessState.Failed;
                // An OperationCanceledException passes the filter only when this run's token was
                // cancelled. One raised for another reason, such as an HttpClient timeout
                // surfacing as TaskCanceledException, counts as a failure and is wrapped.
                throw new InvalidDataException(Resources.CantImportModel, ex);
            }
        }

        private async Task ImportAndSaveModelAsync(CancellationToken cancellationToken)
        {
            // The stored model is loaded first. Without one the import stops, because
            // SynchronizeModel needs its ids and user data to merge with.
            var currentModelDto = await LoadAsync(_Context!, cancellationToken);
            if (currentModelDto is null)
                throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);

            // The merged model is built in memory by steps 0 to 11 and saved only afterwards, so a
            // failure before step 12 leaves the stored model as it was.
            var model = await ImportModelAsync(currentModelDto, cancellationToken);

            // Index 12 is the save step, the last description in _StepsDescriptions.
            await RunStep(12, async () =>
            {
                await AddModelAsync(model, cancellationToken);
            }, cancellationToken);

            _CurrentStep!.State = TechProcessState.Succeeded;
        }

        /// <summary>
        /// Steps 1-12: the model read from Loodsman and merged with the stored one, its scripts built;
        /// nothing is saved. The configurator writes the result to a file.
        /// </summary>
        internal async Task<TechModelDto> ImportModelAsync(TechModelDto currentModelDto, CancellationToken cancellationToken)
        {
            // The stored DTO is loaded as an ITechModel for its name and id lookups. The imported
            // model starts empty, and each step fills one part of it.
            var currentModel = TechModelFactory.Load(currentModelDto);
            var model = new TechModelDto();

            // The steps must run in this order. Step 2 needs the types from step 1, and step 5
            // needs the type links from step 4. Step 9 rewrites the Loodsman ids left by steps 0
            // to 7 into model ids, and step 10 matches by those model ids.
            await RunStep(0, async () =>
            {
                var attrs = await ImportAttributesTypes(cancellationToken);
                model.Attributes = attrs;
            }, cancellationToken);

            await RunStep(1, async () =>
            {
                var types = await ImportTypes(cancellationToken);
                // Types are needed by step 2, which fetches attributes by each type's Loodsman id.
                model.Types = types;
            }, cancellationToken);

            await RunStep(2, async () =>
            {
                // Fills each type's Attributes list in place; nothing is returned.
                await ImportTypesAttributes(model.Types, cancellationToken);
            }, cancellationToken);

            await RunStep(3, async () =>
            {
                var linksTypes = await ImportLinksTypes(cancellationToken);
                model.Links = linksTypes;
            }, cancellationToken);

            await RunStep(4, async () =>
            {
                var linksTypes = await ImportTypesLinks(cancellationToken);
                model.TypesLinks = linksTypes;
            }, cancellationToken);

            await RunStep(5, async () =>
            {
                // Fills each type link's Attributes list in place.
                await ImportTypesLinksAttributes(model.TypesLinks, cancellationToken);
            }, cancellationToken);

            await RunStep(6, async () =>
            {
                var states = await ImportStates(cancellationToken);
                model.States = states;
            }, cancellationToken);

            await RunStep(7, async () =>
            {
                var typesStates = await ImportTypesStates(cancellationToken);
                // Type-state entries hold Loodsman type and state ids until step 9 remaps them.
                model.TypesStates = typesStates;
            }, cancellationToken);

            await RunStep(8, async () =>
            {
                // Custom data starts from the stored model's entries, with the version segments
                // count read fresh from Loodsman.
                var customData = await FillCustomData(currentModel, cancellationToken);
                model.CustomData = customData;
            }, cancellationToken);

            await RunStep(9, async () =>
            {
                // Merges with the stored model: ids, decorations, script bodies, markers and other
                // user-made data come from currentModel.
                await SynchronizeModel(currentModel, model);
            }, cancellationToken);

            await RunStep(10, async () =>
            {
                // Runs after synchronization, so it matches attributes, types and links by model
                // ids, not Loodsman ids.
                await FillPolynomBindingData(model, cancellationToken);
            }, cancellationToken);

            await RunStep(11, async () =>
            {
                // Scripts are compiled last, once the type functions carry their bodies from the
                // stored model; a compilation error fails this step.
                await BuildScripts(model);
            }, cancellationToken);

            // The model is returned unsaved; ImportAndSaveModelAsync saves it in step 12.
            return model;
        }

        private async Task AddModelAsync(TechModelDto techModelDto, CancellationToken cancellationToken)
        {
            // The profiles service is reached through the session context, so a run that has only
            // the client constructor's client cannot save.
            if (_Context == null)
                throw new InvalidOperationException("Аутентификация не выполнена.");

            var profilesClient = new ProfilesClient(_Context.CreateHttpClient(cancellationToken));
            // The profile belongs to the Vertical application. If it cannot be opened, the method
            // returns without saving, and TechModelSaved is not raised.
            var profile = await Profile.OpenAsync(profilesClient, VerticalEnvironment.ApplicationId, null,
                cancellationToken);
            if (profile == null)
                return;
            // Describes the parameter that EnsureParameterAsync looks for under the path below: a
            // binary parameter named Default.
            var profileParameterDto = new ProfileParameterDto
            {
                Name = "Default",
                Value = string.Empty,
                ValueType = ProfileParameterValueType.Binary
            };
            // The path is the Loodsman database name followed by Models. LoadAsync reads the
            // session's database configuration, then Models, then Default.
            var profileParameter = await profile.EnsureParameterAsync(new List<string>
            {
                _LoodsmanClient!.Database!,
                "Models"
            }, profileParameterDto, cancellationToken);
            // The whole model DTO is stored as one binary value.
            await profileParameter.SetValueAsync(TechModelBinarySerializer.Serialize(techModelDto), cancellationToken);
            // Subscribers receive a loaded ITechModel rather than the DTO, together with the
            // database name. The event is raised from the import's background thread, not the
            // caller's.
            var techModel = TechModelFactory.Load(techModelDto);
            TechModelSaved?.Invoke(new TechModelSaveEventArgs(_LoodsmanClient!.Database!, techModel));
        }

        private async Task<TechModelDto?> LoadAsync(ActionExecutionContext context, CancellationToken cancellationToken)
        {
            // Returns null without a context; ImportAndSaveModelAsync turns that into an
            // exception.
            if (_Context == null)
                return null;
            var session = await SessionHelper.GetSessionDescriptionAsync(context, cancellationToken);
            // The Loodsman product must exist and name a database configuration, which selects the
            // profile node where the stored model lives.
            if (session?.ProductsKit?.Products?.FirstOrDefault(item => item.Id == Globals.LoodsmanId) is not { } loodsmanProduct || 
                string.IsNullOrEmpty(loodsmanProduct.Database?.Configuration) || session is null)
                throw new InvalidDataException(Resources.CantImportModel);

            var client = new ProfilesClient(_Context.CreateHttpClient(cancellationToken));
            var profile = await Profile.OpenAsync(client, VerticalEnvironment.ApplicationId, null, cancellationToken);
            if (profile == null)
                throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
            // The stored model sits under the database configuration, then Models, then the
            // Default parameter.
            var profileParameter = await profile.GetParameterAsync(new List<string>
            {
                loodsmanProduct.Database.Configuration,
                "Models",
                "Default"
            }, cancellationToken);
            // A missing parameter means no model was stored for this database, and the import
            // cannot merge without one.
            if (profileParameter == null)
                throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);

            try
            {
                // Any failure in this block, including an empty value or a deserialization error,
                // is rethrown as the same InvalidOperationException, without the inner exception.
                var serializedModel = profileParameter.GetValueAs<byte[]>();

                if (serializedModel.Length == 0)
                    throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);

                return TechModelBinarySerializer.Deserialize(serializedModel);
            }
            catch (Exception)
            {
                throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
            }
        }

        /// <summary>
        /// Each step is appended and made current before its work runs, so a failing step is the
        /// one Process marks failed. It is set to Succeeded only after its work completes. The
        /// cancellation check lets Stop take effect between steps.
        /// </summary>
        private async Task RunStep(int index, Func<Task> func, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var step = _CurrentStep = AddStep(_StepsDescriptions[index]);
            await func();
            step.State = TechProcessState.Succeeded;
        }

        private async Task<List<TechAttributeTypeDto>> ImportAttributesTypes(CancellationToken cancellationToken)
        {
            // The first pass builds one DTO per Loodsman attribute with its restrictions;
            // measurement units are added in a second, parallel pass.
            var result = new List<TechAttributeTypeDto>();

            var loodsmanAttributes = await _LoodsmanClient!.MetadataCustom.GetAttributesAsync(cancellationToken);
            foreach (var loodsmanAttribute in loodsmanAttributes)
            {
                // ExternalId keeps the Loodsman id, and Id is assigned later in SynchronizeModel.
                // The Loodsman attribute kind is cast to ComplexValueType by its numeric value.
                var attr = new TechAttributeTypeDto
                {
                    ExternalId = loodsmanAttribute.Id,
                    Name = loodsmanAttribute.Name,
                    DisplayName = loodsmanAttribute.Name,
                    ValueType = (ComplexValueType)loodsmanAttribute.AttrType,
                    IsSystem = loodsmanAttribute.System != 0,
                    Restrictions = new TechAttributeRestrictionsDto
                    {
                        DefaultValue = loodsmanAttribute.Default,
                        AllowableValues = loodsmanAttribute.List,
                        IsStrong = loodsmanAttribute.OnlyListItems != 0,
                        MeasurementUnits = new List<string>()
                    }
                };
                result.Add(attr);
            }

            // The semaphore caps Loodsman requests in flight at Globals.BatchSize: the loop waits
            // for a free slot before starting each task, and each task returns its slot when it
            // ends.
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            foreach (var attr in result)
            {
                await semaphore.WaitAsync(cancellationToken);
                // Each task writes only to its own attribute's unit list, so no lock is needed.
                tasks.Add(Task.Run(async () =>
                {
                    var measurements = await _LoodsmanClient!.Measure.GetAttrEntitysAsync(attr.ExternalId, string.Empty, cancellationToken);
                    // Units are added with the default one first. Measures not found in
                    // UnitsDirectory are skipped, so the list may stay empty.
                    if (measurements.Count > 0)
                        foreach (var measurement in measurements.OrderByDescending(item => item.Default))
                        {
                            if (UnitsDirectory.Instance.FindUnit(measurement.MeasureId) is { } unit)
                                attr.Restrictions.MeasurementUnits.Add(unit.Id);
                        }
                }, cancellationToken).ContinueWith(task => { semaphore.Release(); return task; }, cancellationToken).Unwrap());
            }

            // The release continuation returns the original task, and Unwrap yields it. A failed
            // fetch therefore still frees its slot, and its exception still surfaces here.
            await Task.WhenAll(tasks);

            return result;
        }

        private async Task<List<TechObjectTypeDto>> ImportTypes(CancellationToken cancellationToken)
        {
            var result = new List<TechObjectTypeDto>();

            // Extended types carry the document, abstract, versioning, icon, key attribute and
            // parent data used below.
            var loodsmanTypes = await _LoodsmanClient!.MetadataCustom.GetExtendedTypesAsync(cancellationToken);
            foreach (var loodsmanType in loodsmanTypes)
            {
                // A type without a parent gets BaseId -1; otherwise BaseId holds the parent's
                // Loodsman id until SynchronizeModel translates it.
                var type = new TechObjectTypeDto
                {
                    ExternalId = loodsmanType.Id,
                    Name = loodsmanType.Name,
                    DisplayName = loodsmanType.Name,
                    Description = loodsmanType.Description,
                    KeyAttributeName = loodsmanType.Attribute,
                    IsDocument = loodsmanType.IsDocument == 1,
                    IsAbstract = loodsmanType.Abstract == 1,
                    BaseId = loodsmanType.IdParent ?? -1,
                };
                type.Decoration.Icon = loodsmanType.Icon;
                // NoVersions of 0 marks a versioned type; any other value makes it unversioned.
                type.IsVersioned = loodsmanType.NoVersions == 0;
                // Every type gets the same two script signatures: ToString (id 0) taking obj and
                // format, and Verify (id 1) taking obj. Their bodies start empty; for types
                // already in the stored model, SynchronizeModel copies the stored bodies in.
                type.ToStringFunction = new TechScriptFunctionDto
                {
                    Id = 0,
                    Name = "ToString",
                    ReturnType = "String",
                    Arguments =
                    {
                        new TechScriptFunctionArgumentDto
                        {
                            Name = "obj",
                            TypeName = "ITechObject",
                        },
                        new TechScriptFunctionArgumentDto
                        {
                            Name = "format",
                            TypeName = "String",
                        },
                    }
                };
                type.VerifyFunction = new TechScriptFunctionDto
                {
                    Id = 1,
                    Name = "Verify",
                    ReturnType = "List<TechVerificationMessage>",
                    Arguments =
                    {
                        new TechScriptFunctionArgumentDto
                        {
                            Name = "obj",
                            TypeName = "ITechObject",
                        },
                    }
                };

                result.Add(type);
            }

            return result;
        }

        private async Task ImportTypesAttributes(List<TechObjectTypeDto> types, CancellationToken cancellationToken)
        {
            // Iterates over a copy of the list while the tasks write into its elements.
            var loodsmanTypes = types.ToList();

            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            foreach (var type in loodsmanTypes)
            {
                await semaphore.WaitAsync(cancellationToken);
                // Each type's attributes are fetched in parallel, limited by the semaphore. The
                // first continuation stores the result on the type, and the second returns the
                // slot. If the fetch fails, reading Result throws, and the failure reaches
                // Task.WhenAll.
                tasks.Add(ImportTypeAttributes(type.ExternalId, type.Name, cancellationToken).ContinueWith(task => type.Attributes = task.Result)
                    .ContinueWith(task => { semaphore.Release(); return task; }).Unwrap());
            }

            await Task.WhenAll(tasks);
        }

        private async Task<List<TechObjectTypeAttributeDto>> ImportTypeAttributes(int typeId, string typeName, CancellationToken cancellationToken)
        {
            var result = new List<TechObjectTypeAttributeDto>();
            var overrideAttributes = new List<Tuple<TechObjectTypeAttributeDto, string>>();

            // These are the attribute links of one type. AttributeTypeId holds the Loodsman
            // attribute id until SynchronizeModel remaps it.
            var loodsmanAttributes = await _LoodsmanClient!.MetadataCustom.GetTypeAttributesByTypeIdAsync(typeId, cancellationToken);
            foreach (var attr in loodsmanAttributes)
            {
                var newAttribute = new TechObjectTypeAttributeDto
                {
                    AttributeTypeId = attr.Id,
                    IsSystem = attr.System != 0,
                    IsValueRequired = attr.Obligatory == 1,
                    Restrictions =
                    {
                        AllowableValues = attr.List,
                        DefaultValue = attr.Default,
                        IsStrong = attr.OnlyListItems != 0
                    },
                    Binding = { Type = TechAttributeTypeBindingType.None }
                };
                result.Add(newAttribute);

                // Attributes overridden on this type may have their own measurement units, looked
                // up by type name and attribute name. The name is kept alongside the DTO for that
                // lookup.
                if (attr.IsOverride == 1)
                    overrideAttributes.Add(Tuple.Create(newAttribute, attr.Name));
            }

            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            foreach (var overrideAttributeInfo in overrideAttributes)
            {
                await semaphore.WaitAsync(cancellationToken);
                tasks.Add(Task.Run(async () =>
                {
                    // Adds the override's units, default first, to that attribute's restrictions;
                    // unknown measures are skipped.
                    var measurements = await _LoodsmanClient!.ConfMetadata.GetOverrideTypeAttributeMeasurementAsync(typeName, overrideAttributeInfo.Item2, cancellationToken);
                    if (measurements.Count > 0)
                        foreach (var measurement in measurements.OrderByDescending(item => item.MeasureIsDefault))
                        {
                            if (UnitsDirectory.Instance.FindUnit(measurement.MeasureGuid) is { } unit)
                                overrideAttributeInfo.Item1.Restrictions.MeasurementUnits.Add(unit.Id);
                        }
                }).ContinueWith(task => { semaphore.Release(); return task; }, cancellationToken).Unwrap());
            }

            await Task.WhenAll(tasks);

            return result;
        }

        private async Task<List<TechLinkTypeDto>> ImportLinksTypes(CancellationToken cancellationToken)
        {
            // Link types sharing a Loodsman id are reduced to the first one. The orientation code
            // is cast to TechLinkOrientation by value.
            var linkTypes = await _LoodsmanClient!.MetadataCustom.GetLinksAsync(cancellationToken);
            return linkTypes
                .DistinctBy(item => item.Id)
                .Select(item => new TechLinkTypeDto
                {
                    ExternalId = item.Id,
                    Orientation = (TechLinkOrientation)item.Type,
                    Name = item.Name,
                    ReverseName = item.InverseName,
                    Icon = item.Icon,
                }).ToList();
        }

        private async Task<List<TechObjectsTypesLinkDto>> ImportTypesLinks(CancellationToken cancellationToken)
        {
            // Each entry ties a parent type, a child type and a link type by Loodsman ids, which
            // SynchronizeModel remaps later. The direction code is cast to
            // TechObjectsTypesLinkDirection.
            var loodsmanLinks = await _LoodsmanClient!.Metadata.GetLinkListExAsync(cancellationToken);
            return loodsmanLinks
                .Select(item => new TechObjectsTypesLinkDto
                {
                    ObjectTypeId1 = item.ParentTypeId,
                    ObjectTypeId2 = item.ChildTypeId,
                    LinkTypeId = item.LinkTypeId,
                    Direction = (TechObjectsTypesLinkDirection)item.LinkTypeDirection,
                    IsQuantity = item.IsQuantity == 1,
                    IsStructural = item.IsStructural == 1,
                }).ToList();
        }

        private async Task ImportTypesLinksAttributes(List<TechObjectsTypesLinkDto> links, CancellationToken cancellationToken)
        {
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();

            foreach (var link in links)
            {
                // Uses the same bounded fan-out as for type attributes, storing the result on each
                // link.
                await semaphore.WaitAsync();
                tasks.Add(ImportTypesLinkAttributes(link, cancellationToken).ContinueWith(task => link.Attributes = task.Result)
                    .ContinueWith(task => { semaphore.Release(); return task; }).Unwrap());
            }

            await Task.WhenAll(tasks);
        }

        private async Task<List<TechObjectsTypesLinkAttributeDto>> ImportTypesLinkAttributes(TechObjectsTypesLinkDto link, CancellationToken cancellationToken)
        {
            // Fetches the attributes of one parent, child and link-type combination.
            var loodsmanAttributes = await _LoodsmanClient!.MetadataCustom.GetTypesLinkAttributesByIdsAsync(link.ObjectTypeId1, link.ObjectTypeId2, link.LinkTypeId, cancellationToken);
            var result = new List<TechObjectsTypesLinkAttributeDto>();
            var overrideAttributes = new List<Tuple<TechObjectsTypesLinkAttributeDto, string>>();

            foreach (var attr in loodsmanAttributes)
            {
                var newAttribute = new TechObjectsTypesLinkAttributeDto
                {
                    AttributeTypeId = attr.Id,
                    IsSystem = attr.System != 0,
                    Restrictions =
                    {
                        AllowableValues = attr.List,
                        DefaultValue = attr.Default,
                        IsStrong = attr.OnlyListItems != 0
                    },
                    Binding = { Type = TechAttributeTypeBindingType.None }
                };
                result.Add(newAttribute);

                if (attr.IsOverride == 1)
                    overrideAttributes.Add(Tuple.Create(newAttribute, attr.Name));
            }

            // Units for overridden link attributes are looked up only for links directed from
            // parent to child; for other links, none are added.
            if (overrideAttributes.Any() && link.Direction == TechObjectsTypesLinkDirection.ParentToChild)
            {
                await FillMeasurementNatures(link, overrideAttributes, cancellationToken);
            }

            return result;
        }

        private async Task<List<TechStateTypeDto>> ImportStates(CancellationToken cancellationToken)
        {
            var loodsmanStates = await _LoodsmanClient!.MetadataCustom.GetStatesAsync(cancellationToken);
            // States keep their Loodsman id in ExternalId; Id is assigned in SynchronizeModel.
            return loodsmanStates
                .Select(item => new TechStateTypeDto
                {
                    ExternalId = item.Id,
                    Name = item.Name,
                    Icon = item.Icon,
                }).ToList();
        }

        private async Task<List<TechObjectTypeStateDto>> ImportTypesStates(CancellationToken cancellationToken)
        {
            var result = new List<TechObjectTypeStateDto>();

            // Types and states are fetched again here. States and roles are keyed by name, so
            // ToDictionary throws if two share a name.
            var loodsmanTypes = await _LoodsmanClient!.MetadataCustom.GetExtendedTypesAsync(cancellationToken);
            var loodsmanStates = (await _LoodsmanClient!.MetadataCustom.GetStatesAsync(cancellationToken)).ToDictionary(item => item.Name);
            var loodsmanAllRoles = (await _LoodsmanClient!.OrgStructure.RolesAll3Async(cancellationToken)).ToDictionary(item => item.Name);
            foreach (var loodsmanType in loodsmanTypes)
            {
                // The type's default state is found by name; a type whose default state is unknown
                // contributes no entries.
                var defaultState = loodsmanStates.GetValueOrDefault(loodsmanType.State);
                if (defaultState is null)
                    continue;

                // Permissions for the default state are read first. If that set is empty, none of
                // the type's other states are read either.
                var permissionsSet = CreatePermissionsSet(await _LoodsmanClient!.ConfMetadata.GetTypeStateAclAsync(new GetTypeStateACLInputDto
                {
                    TypeName = loodsmanType.Name,
                    StateName = defaultState.Name,
                }, cancellationToken), loodsmanAllRoles);

                if (permissionsSet.Any())
                {
                    // The default state's entry goes into the result before the entries for the
                    // type's other states.
                    result.Add(new TechObjectTypeStateDto
                    {
                        Id = 0,
                        ObjectTypeId = loodsmanType.Id,
                        StateTypeId = defaultState.Id,
                        Permissions = permissionsSet
                    });

                    // The type's other states, with the default one excluded, are read in parallel
                    // with at most Globals.BatchSize ACL requests at once.
                    var typesStates = (await _LoodsmanClient!.ConfMetadata.GetTypeStatesAsync(loodsmanType.Id, cancellationToken)).Where(item => item.Id != defaultState.Id).ToList();

                    var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
                    var tasks = new List<Task>();
                    foreach (var typeState in typesStates)
                    {
                        await semaphore.WaitAsync(cancellationToken);
                        tasks.Add(Task.Run(async () =>
                            {
                                // The try/finally returns the semaphore slot even when the ACL
                                // request fails.
                                try
                                {
                                    var permissionsSet = CreatePermissionsSet(await _LoodsmanClient!.ConfMetadata.GetTypeStateAclAsync(new GetTypeStateACLInputDto
                                    {
                                        TypeName = loodsmanType.Name,
                                        StateName = typeState.Name,
                                    }, cancellationToken), loodsmanAllRoles);

                                    if (permissionsSet.Any())
                                    {
                                        var perm = new TechObjectTypeStateDto
                                        {
                                            Id = 0,
                                            ObjectTypeId = loodsmanType.Id,
                                            StateTypeId = typeState.Id,
                                            Permissions = permissionsSet
                                        };
                                        // All parallel tasks share result, so additions are
                                        // locked; the order of a type's non-default states in the
                                        // list is not fixed.
                                        lock (result)
                                            result.Add(perm);
                                    }
                                }
                                finally
                                {
                                    semaphore.Release();
                                }
                            }, cancellationToken
                        ));
                    }

                    // All states of one type finish before the next type starts.
                    await Task.WhenAll(tasks);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a map from each role's SSO id to its permission mask for one type state.
        /// </summary>
        private static TechPermissionsSetDto CreatePermissionsSet(ICollection<GetTypeStateACLOutputDto> stateRoles, Dictionary<string, RoleDto> allRoles)
        {
            var permissionsSet = new TechPermissionsSetDto();

            foreach (var loodsmanStateRole in stateRoles)
            {
                // Create adds 4 to the mask and delete adds 8: a role allowed both gets 12, and
                // one allowed only delete gets 8.
                var mask = 0u;
                if (loodsmanStateRole.AllowCreate == 1)
                    mask |= 4u;

                if (loodsmanStateRole.AllowDelete == 1)
                    mask |= 8u;

                // Roles with neither right, roles missing from allRoles and roles without an SSO
                // id are left out; the key is the SSO id as a string.
                if (mask != 0)
                    if (allRoles.GetValueOrDefault(loodsmanStateRole.Name)?.SsoGuid is { } ssoId)
                        permissionsSet.Add(ssoId.ToString(), mask);
            }

            return permissionsSet;
        }

        private async Task FillMeasurementNatures(TechObjectsTypesLinkDto link, List<Tuple<TechObjectsTypesLinkAttributeDto, string>> overrideAttributes, CancellationToken cancellationToken)
        {
            // Without a type-link id there is nothing to look the units up by, so no units are
            // added.
            var typeLinkId = await GetTypeLinkId(link, cancellationToken);
            if (typeLinkId is null)
                return;

            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            foreach (var overrideAttributeInfo in overrideAttributes)
            {
                await semaphore.WaitAsync(cancellationToken);
                tasks.Add(Task.Run(async () =>
                {
                    // Fetches the units for one overridden link attribute, default first; unknown
                    // measures are skipped.
                    var measurements = await _LoodsmanClient!.ConfMetadata.GetOverrideTypeLinkAttributeMeasurementAsync(typeLinkId.Value, overrideAttributeInfo.Item2, cancellationToken);
                    if (measurements.Count > 0)
                        foreach (var measurement in measurements.OrderByDescending(item => item.MeasureIsDefault))
                        {
                            if (UnitsDirectory.Instance.FindUnit(measurement.MeasureGuid) is { } unit)
                                overrideAttributeInfo.Item1.Restrictions.MeasurementUnits.Add(unit.Id);
                        }
                }).ContinueWith(task => { semaphore.Release(); return task; }, cancellationToken).Unwrap());
            }

            await Task.WhenAll(tasks);
        }

        private async Task<int?> GetTypeLinkId(TechObjectsTypesLinkDto link, CancellationToken cancellationToken)
        {
            // The link type's name and whether the child type is a document are needed to query
            // the parent's type-type relations.
            var linkType = await _LoodsmanClient!.MetadataCustom.GetLinkByIdAsync(link.LinkTypeId, cancellationToken);
            var child = await _LoodsmanClient.MetadataCustom.GetTypeByIdAsync(link.ObjectTypeId2, cancellationToken);

            var getTypeTypesInputDto = new GetTypeTypesInputDto
            {
                IsDoc = child.Document == 1, 
                LinkName = linkType.Name, 
                TypeId = link.ObjectTypeId1
            };

            var typeTypes = await _LoodsmanClient!.ConfMetadata.GetTypeTypes(getTypeTypesInputDto, cancellationToken);

            // Picks the relation whose child matches the link's child type, or null when the
            // parent has none.
            return typeTypes.FirstOrDefault(item => item.Id == link.ObjectTypeId2)?.TypeTypeId;
        }

        private async Task<Dictionary<Guid, byte[]>> FillCustomData(ITechModel currentModel, CancellationToken cancellationToken)
        {
            // Starts from a copy of the stored model's custom data, so its other entries are kept.
            var customData = currentModel.CustomData.ToDictionary(item => item.Key, item => item.Value);
            // Key under which the version segments quantity is stored.
            var versionSegmentsQuantityGuid = new Guid("{9e9542a7-44ca-4237-8a98-38d2c655b240}");

            // The old entry is removed first because Dictionary.Add throws on an existing key.
            if (customData.ContainsKey(versionSegmentsQuantityGuid))
                customData.Remove(versionSegmentsQuantityGuid);

            var count = await ImportVersionSegmentsQuantity(cancellationToken);
            // The count is stored as UTF-8 JSON; for example, 3 becomes the single byte of the
            // text 3.
            customData.Add(versionSegmentsQuantityGuid, JsonSerializer.SerializeToUtf8Bytes(count));

            return customData;
        }

        private async Task FillPolynomBindingData(TechModelDto model, CancellationToken cancellationToken)
        {
            // Returns one association entry per Loodsman type id; a null answer leaves every
            // binding unchanged.
            var bindingData = await _LoodsmanClient!.ExternalObjects.GetTypesAssociationsAsync(cancellationToken);
            if (bindingData is null)
                return;

            foreach (var type in model.Types)
            {
                // A type without an entry keeps its binding.
                var loodsmanBindingData = bindingData?.FirstOrDefault(item => item.Id == type.ExternalId);
                if (loodsmanBindingData is null)
                    continue;

                // Strong binding applies only to an integrated type whose entry has
                // AllowNonBoObjects, an association type and bindings. Such a type becomes
                // StrongAnyInheritanceRules when AllowNonBoObjects is true, and OnlyStrongRules
                // otherwise.
                if (loodsmanBindingData.IsIntegrated &&
                    loodsmanBindingData.AllowNonBoObjects.HasValue &&
                    loodsmanBindingData.AssociationType != null &&
                    loodsmanBindingData?.TypeBindings != null)
                {
                    type.Binding.Type = TechObjectTypeBindingType.OnlyStrongRules;
                    if (loodsmanBindingData?.AllowNonBoObjects ?? true)
                        type.Binding.Type = TechObjectTypeBindingType.StrongAnyInheritanceRules;

                    // The rules are rebuilt from the Loodsman bindings, taking each binding rule's
                    // group location and concept code.
                    type.Binding.Rules = new List<TechObjectTypeBindingRuleDto>();
                    foreach (var rule in loodsmanBindingData!.TypeBindings.Select(item => item.BindingRule))
                        type.Binding.Rules.Add(new TechObjectTypeBindingRuleDto
                        {
                            Group = rule.Group.Location,
                            Сoncept = rule.Concept.AbsoluteCode
                        });

                    // The association code is cast by value to
                    // TechObjectTypeBindingAssociationType.
                    type.Binding.AssociationType = (TechObjectTypeBindingAssociationType)loodsmanBindingData.AssociationType!.Value;

                    // Dependent attributes are matched by name to an attribute type, then by model
                    // id to the type's attribute. A match becomes Dependent, or AttributeOverride
                    // when editing is allowed; names with no match are skipped.
                    foreach (var association in loodsmanBindingData.TypeBindings.Select(item => item.DependentAttrAssociations).SelectMany(item => item))
                    {
                        var attr = type.Attributes.FirstOrDefault(item => item.AttributeTypeId == model.Attributes.FirstOrDefault(attr => attr.Name == association.Name)?.Id);
                        if (attr is not null)
                        {
                            attr.Binding = new TechObjectTypeAttributeBindingDto();
                            attr.Binding.Type = TechAttributeTypeBindingType.Dependent;
                            if (association.AllowEdit)
                                attr.Binding.Type = TechAttributeTypeBindingType.AttributeOverride;
                        }
                    }


                    // A dependent link attribute belongs to the link from the named parent type to
                    // this type through the named link type. All three must resolve for the
                    // attribute to be found.
                    foreach (var attrLinkAssociation in loodsmanBindingData.TypeBindings.Select(item => item.DependentLinkAttrAssociations).SelectMany(item => item))
                    {
                        var child = type;
                        var parent = model.Types.FirstOrDefault(item => item.Name == attrLinkAssociation.ParentName);
                        var link = model.Links.FirstOrDefault(item => item.Name == attrLinkAssociation.LinkName);

                        var typeLink = model.TypesLinks.FirstOrDefault(item => item.LinkTypeId == link?.Id && item.ObjectTypeId1 == parent?.Id && item.ObjectTypeId2 == child.Id);
                        var linkAttribute = typeLink?.Attributes.FirstOrDefault(item => item.AttributeTypeId == model.Attributes.FirstOrDefault(attr => attr.Name == attrLinkAssociation.Name)?.Id);

                        if (linkAttribute is not null)
                        {
                            linkAttribute.Binding = new TechObjectsTypesLinkAttributeBindingDto();
                            linkAttribute.Binding.Type = TechAttributeTypeBindingType.Dependent;
                            if (attrLinkAssociation.AllowEdit)
                                linkAttribute.Binding.Type = TechAttributeTypeBindingType.AttributeOverride;
                        }
                    }
                }

                // Independent associations are applied whether or not the type passed the
                // strong-binding check above.
                if (loodsmanBindingData?.HasIndependentAttributes == true)
                {
                    foreach (var attrAssociations in loodsmanBindingData.IndependentAttrAssociations)
                    {
                        // An association counts as bound only if some rule has a non-empty concept
                        // code; otherwise its attribute's binding is reset to None.
                        var hasBindingRules = attrAssociations.BindingRules.Any(rule => !string.IsNullOrEmpty(rule.BindingRule.Concept.AbsoluteCode));
                        var attr = type.Attributes.FirstOrDefault(item => item.AttributeTypeId == model.Attributes.FirstOrDefault(attr => attr.Name == attrAssociations.Name)?.Id);
                        if (attr is null)
                            continue;

                        attr.Binding = new TechObjectTypeAttributeBindingDto();
                        if (!hasBindingRules)
                        {
                            attr.Binding.Type = TechAttributeTypeBindingType.None;
                            continue;
                        }

                        attr.Binding.Type = TechAttributeTypeBindingType.Dependent;
                        if (attrAssociations.AllowEdit)
                            attr.Binding.Type = TechAttributeTypeBindingType.AttributeOverride;
                    }

                    foreach (var attrLinkAssociations in loodsmanBindingData.IndependentLinkAttrAssociations)
                    {
                        // Link attributes follow the same rule: no rule with a concept code resets
                        // the binding to None; otherwise it becomes Dependent or
                        // AttributeOverride.
                        var hasBindingRules = attrLinkAssociations.BindingRules.Any(rule => !string.IsNullOrEmpty(rule.BindingRule.Concept.AbsoluteCode));
                        var child = type;
                        var parent = model.Types.FirstOrDefault(item => item.Name == attrLinkAssociations.ParentName);
                        var link = model.Links.FirstOrDefault(item => item.Name == attrLinkAssociations.LinkName);

                        var typeLink = model.TypesLinks.FirstOrDefault(item => item.LinkTypeId == link?.Id && item.ObjectTypeId1 == parent?.Id && item.ObjectTypeId2 == child.Id);
                        var linkAttribute = typeLink?.Attributes.FirstOrDefault(item => item.AttributeTypeId == model.Attributes.FirstOrDefault(attr => attr.Name == attrLinkAssociations.Name)?.Id);
                        if (linkAttribute is null)
                            continue;

                        linkAttribute.Binding = new TechObjectsTypesLinkAttributeBindingDto();
                        if (!hasBindingRules)
                        {
                            linkAttribute.Binding.Type = TechAttributeTypeBindingType.None;
                            continue;
                        }

                        linkAttribute.Binding.Type = TechAttributeTypeBindingType.Dependent;
                        if (attrLinkAssociations.AllowEdit)
                            linkAttribute.Binding.Type = TechAttributeTypeBindingType.AttributeOverride;
                    }
                }
            }
        }

        private static async Task SynchronizeModel(ITechModel currentModel, TechModelDto model)
        {
            await Task.Run(() =>
            {
                // Markers, numerators and constants are taken as they are from the stored model;
                // the import itself supplies none.
                model.Markers = currentModel.MarkersTypes.Select(item => item.ToDto()).ToList();

                // New attributes get ids above the stored maximum: with a stored maximum of 40,
                // the first two unknown names get 41 and 42. Known names keep their stored id.
                var attrId = currentModel.AttributesTypes.Max(item => item.Id);
                foreach (var attr in model.Attributes)
                {
                    var curAttr = currentModel.AttributesTypes.GetByName(attr.Name);
                    if (curAttr is null)
                    {
                        attrId += 1;
                        attr.Id = attrId;
                    }
                    else
                    {
                        attr.Id = curAttr.Id;
                        // A stored attribute of a kind outside the six IsLoodsmanType kinds keeps
                        // that kind when Loodsman reports None.
                        if (!IsLoodsmanType(curAttr.ValueType) && attr.ValueType == ComplexValueType.None)
                        {
                            attr.ValueType = curAttr.ValueType;
                        }
                    }
                }

                var typId = currentModel.ObjectsTypes.Max(item => item.Id);
                // Maps each Loodsman type id to its imported type. It is used below to translate
                // BaseId once all types have model ids.
                var typeDic = new Dictionary<int, TechObjectTypeDto>();
                foreach (var type in model.Types)
                {
                    typeDic.Add(type.ExternalId, type);
                    var curType = currentModel.ObjectsTypes.GetByName(type.Name);
                    if (curType is null)
                    {
                        typId += 1;
                        type.Id = typId;

                        // For a new type, each attribute's Loodsman attribute id becomes the model
                        // id of that attribute type, or 0 if none matches.
                        foreach (var attr in type.Attributes)
                        {
                            var attributeType = model.Attributes.FirstOrDefault(item => item.ExternalId == attr.AttributeTypeId);
                            attr.AttributeTypeId = attributeType?.Id ?? 0;
                        }
                    }
                    else
                    {
                        // A known type keeps its stored id, markers, decoration, script bodies,
                        // functions, options and attribute settings. Only the icon is kept from
                        // Loodsman.
                        type.Id = curType.Id;
                        type.Markers = curType.Markers.Select(item => item.ToDto()).ToList();
                        var icon = type.Decoration.Icon;
                        var attrGroups = new List<TechObjectTypeAttributesGroupDto>();
                        // Attribute groups are rebuilt with each item written as source id and
                        // attribute id; for example, source 2 and attribute 17 give 2:17. Items
                        // whose attribute is not in the imported model are dropped.
                        foreach (var group in curType.Decoration.AttributesGroups.ToList())
                        {
                            var items = group.Items;

                            var itemsList = new List<string>();
                            foreach (var item in items)
                            {
                                var currentAttribute = currentModel.AttributesTypes.GetById(item.AttributeTypeId);
                                if (currentAttribute != null)
                                {
                                    var attr = model.Attributes.FirstOrDefault(item => item.Id == currentAttribute.Id);
                                    if (attr != null)
                                    {
                                        var newItem = $"{item.AttributeSourceId}:{attr.Id}";
                                        itemsList.Add(newItem);
                                    }
                                }
                            }

                            var attrGroup = group.ToDto();
                            attrGroup.Items = itemsList;
                            attrGroups.Add(attrGroup);
                        }

                        type.Decoration = curType.Decoration.ToDto();
                        type.Decoration.Icon = icon;
                        type.Decoration.AttributesGroups = attrGroups;
                        // Script bodies carry over, so BuildScripts compiles the stored code
                        // against the merged model.
                        type.ToStringFunction.Body = curType.ToStringFunction.Body;
                        type.VerifyFunction.Body = curType.VerifyFunction.Body;

                        foreach (var function in curType.Functions)
                        {
                            // Stored functions are appended to the type's function list.
                            type.Functions.Add(function.ToDto());
                        }

                        type.VariativeTechnologyOptions = curType.VariativeTechnologyOptions.ToDto();
                        foreach (var attr in type.Attributes)
                        {
                            // The Loodsman attribute id becomes the model id. The stored attribute
                            // of the same name then supplies units for measure attributes, plus
                            // markers, options and permissions.
                            var attribute = model.Attributes.FirstOrDefault(item => item.ExternalId == attr.AttributeTypeId);
                            attr.AttributeTypeId = attribute?.Id ?? 0;
                            var attribute2 = curType.Attributes.FirstOrDefault(item => item.AttributeType.Name == attribute?.Name);
                            if (attribute2 is not null)
                            {
                                if (currentModel.AttributesTypes.GetById(attr.AttributeTypeId).ValueType ==
                                    ComplexValueType.Measure)
                                {
                                    attr.Restrictions.MeasurementUnits = attribute2.Restrictions.MeasurementUnits;
                                }

                                attr.Markers = attribute2.Markers.Select(item => item.ToDto()).ToList();
                                attr.VariativeTechnologyOptions =
                                    attribute2.VariativeTechnologyOptions.ToDto();
                                attr.Permissions = attribute2.Permissions.ToDto();
                            }
                        }
                    }
                }

                foreach (var type in model.Types)
                {
                    // Done in a second pass because a base type may come later in the list. A
                    // BaseId with no imported type, such as -1, stays as it is.
                    var baseType = typeDic.GetValueOrDefault(type.BaseId);
                    type.BaseId = baseType?.Id ?? type.BaseId;
                }

                // Link types get ids the same way as attributes: the stored id by name, otherwise
                // one above the stored maximum.
                var linkId = currentModel.LinksTypes.Max(item => item.Id);
                foreach (var link in model.Links)
                {
                    var curLink = currentModel.LinksTypes.GetByName(link.Name);
                    if (curLink is null)
                    {
                        linkId += 1;
                        link.Id = linkId;
                    }
                    else
                    {
                        link.Id = curLink.Id;
                    }
                }

                foreach (var link in model.TypesLinks)
                {
                    var linkType = model.Links.FirstOrDefault(item => item.ExternalId == link.LinkTypeId);
                    var objType1 = model.Types.FirstOrDefault(item => item.ExternalId == link.ObjectTypeId1);
                    var objType2 = model.Types.FirstOrDefault(item => item.ExternalId == link.ObjectTypeId2);
                    // The three Loodsman ids become model ids, or 0 when unresolved. The stored
                    // link is then found by the names of the link type and both object types.
                    link.LinkTypeId = linkType?.Id ?? 0;
                    link.ObjectTypeId1 = objType1?.Id ?? 0;
                    link.ObjectTypeId2 = objType2?.Id ?? 0;
                    var curLink = currentModel.ObjectsTypesLinks.FirstOrDefault(objTypeLink => objTypeLink.LinkType.Name == linkType?.Name &&
                                                                                                objTypeLink.ObjectType1.Name == objType1?.Name &&
                                                                                                objTypeLink.ObjectType2.Name == objType2?.Name);
                    if (curLink == null)
                    {
                        // A new type link only has its attribute ids remapped.
                        foreach (var attr in link.Attributes)
                        {
                            var attribute =
                                model.Attributes.FirstOrDefault(item =>
                                    item.ExternalId == attr.AttributeTypeId);
                            attr.AttributeTypeId = attribute?.Id ?? 0;
                        }
                    }
                    else
                    {
                        // A known type link takes decoration and markers from the stored one but
                        // keeps the imported icon.
                        var newIcon = link.Decoration?.Icon;
                        link.Decoration = curLink.Decoration.ToDto();
                        link.Decoration.Icon = newIcon;
                        link.Markers = curLink.Markers.Select(item => item.ToDto()).ToList();

                        foreach (var attr in link.Attributes)
                        {
                            var attribute =
                                model.Attributes.FirstOrDefault(item =>
                                    item.ExternalId == attr.AttributeTypeId);
                            attr.AttributeTypeId = attribute?.Id ?? 0;
                            var curLinkAttr = curLink.Attributes.FirstOrDefault(attrib =>
                                attrib.AttributeType.Name == attribute?.Name);
                            if (curLinkAttr is not null)
                            {
                                // For a measure attribute, the stored units replace the imported
                                // ones.
                                if (currentModel.AttributesTypes.GetById(attr.AttributeTypeId).ValueType ==
                                    ComplexValueType.Measure)
                                {
                                    attr.Restrictions.MeasurementUnits =
                                        curLinkAttr.Restrictions.MeasurementUnits;
                                }

                                attr.Markers = curLinkAttr.Markers.Select(item => item.ToDto()).ToList();
                                attr.VariativeTechnologyOptions = curLinkAttr.VariativeTechnologyOptions
                                    .ToDto();
                            }
                        }
                    }
                }

                // Numerators are copied unchanged from the stored model.
                model.Numerators = currentModel.Numerators.Select(item => item.ToDto()).ToList();

                foreach (var state in model.States)
                {
                    var curState = currentModel.StatesTypes.GetByName(state.Name);
                    if (curState is null)
                    {
                        // Ids already given to new states count too, so each new state gets its own.
                        var maxId = Math.Max(currentModel.StatesTypes.Max(item => item.Id), model.States.Max(item => item.Id));
                        state.Id = maxId + 1;
                    }
                    else
                    {
                        state.Id = curState.Id;
                    }
                }

                foreach (var state in model.TypesStates)
                {
                    // Type-state entries still hold Loodsman ids; these become model ids, or 0
                    // when unresolved.
                    var type = model.Types.FirstOrDefault(item => item.ExternalId == state.ObjectTypeId);
                    var newState = model.States.FirstOrDefault(item => item.ExternalId == state.StateTypeId);
                    state.ObjectTypeId = type?.Id ?? 0;
                    state.StateTypeId = newState?.Id ?? 0;
                }
            });

            // Constants are copied after the background work, still from the stored model.
            model.Constants = currentModel.Constants.Select(item => item.ToDto()).ToList();
        }

        private static async Task BuildScripts(TechModelDto model)
        {
            await Task.Run(() =>
            {
                // Compiles the scripts of the whole model on the thread pool. Any errors fail the
                // build step, with all of them carried in the exception.
                var result = CsScriptBuilder.Build(model);
                if (result.Errors.Any())
                    throw new ScriptCompilationException(result.Errors);

                // The compiled assembly is kept on the model.
                model.Assembly = result.Assembly;
            });
        }

        private static bool IsLoodsmanType(ComplexValueType type)
        {
            // These are the six kinds treated as Loodsman kinds; for a stored attribute of any
            // other kind, SynchronizeModel keeps it when Loodsman reports None.
            return type switch
            {
                ComplexValueType.String => true,
                ComplexValueType.Integer => true,
                ComplexValueType.Double => true,
                ComplexValueType.DateTime => true,
                ComplexValueType.Text => true,
                ComplexValueType.DateInterval => true,
                _ => false,
            };
        }

        private async Task<int> ImportVersionSegmentsQuantity(CancellationToken cancellationToken)
        {
            // Only entries of the mode 1 output type are used from the answer.
            var infoList = (await _LoodsmanClient!.Metadata.GetInfoAboutCurrentBaseAsync(1, cancellationToken))
                .OfType<GetInfoAboutCurrentBaseInfoMode1OutputDto>().ToList();

            if (!infoList.Any())
            {
                return 0;
            }

            // The VersionGroupQuantity parameter holds the count as text: "4" gives 4, while a
            // missing or non-numeric value gives 0.
            var info = infoList.FirstOrDefault(item => item.ParamName == "VersionGroupQuantity");
            if (info == null)
            {
                return 0;
            }

            if (int.TryParse(info.ParamValue, out var value))
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Добавляет шаг.
        /// </summary>
        /// <param name="name">Название шага.</param>
        private ActionStep AddStep(string name)
        {
            // A new step starts as Processing; RunStep or Process later sets it to Succeeded or
            // Failed.
            var step = new ActionStep(name)
            {
                State = TechProcessState.Processing
            };
            // Callers read Steps to show progress, in the order the steps began.
            Steps.Add(step);

            return step;
        }
    }
}
