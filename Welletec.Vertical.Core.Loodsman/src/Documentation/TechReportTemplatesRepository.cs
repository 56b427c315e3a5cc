/*
 * Stores report templates as repository objects of a configured type and reads them back.
 * Templates can be looked up by id, by a generated key attribute, or by name, and their `.vrp`
 * document is kept as an attached file. Bulk reads (`GetAll`, `GetTemplatesPackageItems`) load
 * entries in parallel, with a semaphore sized by `Globals.BatchSize` capping how many loads run at
 * once. Entries that fail to load are dropped silently rather than failing the whole call. Every
 * operation resolves object types and links through the names held in the constant fields, so
 * those must match the repository model.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman.Documentation
{
    internal class TechReportTemplatesRepository : ITechReportTemplatesRepository
    {
        /// <summary>
        /// Shared repository used for model lookups, object queries and link sorting; the
        /// constructor requires it to be non-null.
        /// </summary>
        private readonly TechDataRepository _Repository;

        /// <summary>
        /// The constructor passes this instance to the model's `FillConstantFieldsValues`, which
        /// gets the chance to replace these initializer values before any method uses them.
        /// </summary>
        [TechConstantAttribute]
        private readonly string _REPORTS_TEMPLATE_TYPE = "Шаблон ТД";

        [TechConstantAttribute]
        private readonly string _REPORTS_TEMPLATE_KEY_ATTR = "Ключ шаблона ТД";

        [TechConstantAttribute]
        private readonly string _REPORTS_TEMPLATES_SET_TYPE = "Комплект шаблонов ТД";

        [TechConstantAttribute]
        private readonly string _REPORTS_TEMPLATES_SET_ITEMS_LINK_TYPE = "Состоит из ...";

        [TechConstantAttribute]
        private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;

        public TechReportTemplatesRepository(TechDataRepository repository)
        {
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
            // This runs before any method can read the constant fields, so the names used by every
            // lookup come from this call.
            _Repository.Model.Constants.FillConstantFieldsValues(this);
        }

        /// <inheritdoc/>
        public async Task<int> Add(TechReportTemplatesRepositoryEntryDto entryDto, CancellationToken cancellationToken)
        {
            if (entryDto == null)
                throw new ArgumentNullException(nameof(entryDto));

            // A model without this object type makes `Add`, `GetAll`, `GetByKey` and `GetByName`
            // throw `InvalidOperationException` instead of returning empty results.
            var templateObjectType = _Repository.Model.ObjectsTypes.GetByName(_REPORTS_TEMPLATE_TYPE);

            if (templateObjectType == null)
                throw new InvalidOperationException(string.Format(Resources.NotFoundObjectType, _REPORTS_TEMPLATE_TYPE));

            // The caller's DTO is modified here, so after `Add` the caller can read the generated
            // key.
            if (entryDto.Key == Guid.Empty)
                entryDto.Key = Guid.NewGuid();

            try
            {
                // The object is created first, then the entry is built with an empty attribute
                // list, because the new object has no stored attributes to read yet.
                var repositoryEntryObject = await _Repository.Objects.Create(templateObjectType, entryDto.Name, cancellationToken);
                var repositoryEntry = TechReportTemplatesRepositoryEntry.Load(repositoryEntryObject, new List<GetAttributeValues2Dto>());

                await repositoryEntry.Save(repositoryEntryObject, entryDto, cancellationToken);
                return repositoryEntryObject.Id;
            }
            catch (Exception ex)
            {
                // Any failure, including the type check above being passed but creation or save
                // failing, reaches the caller as `InvalidOperationException` carrying only the
                // original message.
                throw new InvalidOperationException(ex.Message);
            }
        }

        /// <inheritdoc/>
        public async Task<IReadOnlyList<TechReportTemplatesRepositoryEntry>> GetAll(CancellationToken cancellationToken)
        {
            var templateObjectType = _Repository.Model.ObjectsTypes.GetByName(_REPORTS_TEMPLATE_TYPE);

            if (templateObjectType == null)
                throw new InvalidOperationException(string.Format(Resources.NotFoundObjectType, _REPORTS_TEMPLATE_TYPE));

            var templates = await _Repository.Objects.GetAllByType(templateObjectType, cancellationToken);

            // A null or empty query result gives an empty list rather than an exception.
            if (templates?.Any() != true)
                return new List<TechReportTemplatesRepositoryEntry>();

            // A concurrent bag is used because several load tasks add to it at the same time; its
            // order is arbitrary, hence the sort at the end.
            var result = new ConcurrentBag<TechReportTemplatesRepositoryEntry>();
            var tasks = new List<Task>();
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

            foreach (var template in templates)
            {
                // Waiting before starting each task holds the number of in-flight loads at
                // `Globals.BatchSize` or fewer.
                await semaphore.WaitAsync();
                // The continuation releases the slot whether the load succeeded or failed, so one
                // bad template cannot stall the loop.
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        var entry = await TechReportTemplatesRepositoryEntry.Load(template, cancellationToken);
                        result.Add(entry);
                    }
                    catch
                    {
                    }
                }).ContinueWith(_ => semaphore.Release()));
            }

            // Every task has swallowed its own exceptions, so this wait completes normally even
            // when some templates failed to load.
            await Task.WhenAll(tasks);

            // Example: entries named "B" and "A" finishing in either order come back as A, B.
            return result.OrderBy(entry => entry.Name).ToList();
        }

        /// <inheritdoc/>
        public async Task<TechReportTemplatesRepositoryEntry?> GetById(int entryId, CancellationToken cancellationToken)
        {
            var objectInstance = await _Repository.Objects.GetById(entryId, cancellationToken);

            // An id that exists but belongs to another object type is treated the same as a
            // missing id.
            if (objectInstance == null || !objectInstance.IsInstanceOf(_REPORTS_TEMPLATE_TYPE))
                return null;

            // Unlike the key and name lookups, load errors here propagate unwrapped.
            var dto = await TechReportTemplatesRepositoryEntry.Load(objectInstance, cancellationToken);

            return dto;
        }

        /// <inheritdoc/>
        public async Task<TechReportTemplatesRepositoryEntry?> GetByKey(Guid entryKey, CancellationToken cancellationToken)
        {
            var templateObjectType = _Repository.Model.ObjectsTypes.GetByName(_REPORTS_TEMPLATE_TYPE);

            if (templateObjectType == null)
                throw new InvalidOperationException(string.Format(Resources.NotFoundObjectType, _REPORTS_TEMPLATE_TYPE));

            // The key is matched in "n" format, 32 hex digits without hyphens, so the stored
            // attribute must use that same format.
            var template = await _Repository.Objects.GetAllByType(
                templateObjectType,
                new[] { (_REPORTS_TEMPLATE_KEY_ATTR, entryKey.ToString("n")) },
                cancellationToken);

            if (template?.Any() != true)
                return null;

            try
            {
                // If several objects share the key, only the first one returned by the query is
                // loaded.
                return await TechReportTemplatesRepositoryEntry.Load(template.First(), cancellationToken);
            }
            catch (Exception ex)
            {
                // The message combines the resource text for the key with the underlying error
                // message.
                throw new InvalidOperationException($"{string.Format(Resources.ReportTemplateNotLoaded, entryKey.ToString("n"))} {ex.Message}");
            }
        }

        /// <inheritdoc/>
        public async Task<TechReportTemplatesRepositoryEntry?> GetByName(string entryName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(entryName))
                throw new ArgumentException(Resources.TemplateNameIsEmpty, nameof(entryName));

            var templateObjectType = _Repository.Model.ObjectsTypes.GetByName(_REPORTS_TEMPLATE_TYPE);

            if (templateObjectType == null)
                throw new InvalidOperationException(string.Format(Resources.NotFoundObjectType, _REPORTS_TEMPLATE_TYPE));

            // The name is passed to a search over objects of the template type; when it returns
            // several objects, only the first is used.
            var template = await _Repository.Objects.GetAllByTypes(
                new[] { templateObjectType },
                entryName,
                cancellationToken);

            if (template?.Any() != true)
                return null;

            try
            {
                return await TechReportTemplatesRepositoryEntry.Load(template.First(), cancellationToken);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"{string.Format(Resources.ReportTemplateNotLoaded, entryName)} {ex.Message}");
            }
        }

        /// <inheritdoc/>
        public async Task<byte[]?> GetDocument(int entryId, CancellationToken cancellationToken)
        {
            var objectInstance = await _Repository.Objects.GetById(entryId, cancellationToken);

            if (objectInstance == null || !objectInstance.IsInstanceOf(_REPORTS_TEMPLATE_TYPE))
                return null;

            var files = await objectInstance.Files.GetAll(cancellationToken);

            if (files?.Any() != true)
                return null;

            // The extension comparison ignores case, so "Report.VRP" matches; the first such file
            // is returned even if more exist.
            var reportTemplateFile = files.FirstOrDefault(f => string.Equals(Path.GetExtension(f.Name), ".vrp", StringComparison.InvariantCultureIgnoreCase));

            if (reportTemplateFile == null)
                return null;

            return await reportTemplateFile.GetContent(cancellationToken);
        }

        /// <inheritdoc/>
        public async Task SetDocument(ITechObject template, byte[] data, CancellationToken cancellationToken)
        {
            if (template == null)
                throw new ArgumentNullException(nameof(template));

            try
            {
                var files = await template.Files.GetAll(cancellationToken);
                // A file named after the template (for example "Act.vrp" for a template named
                // "Act") is preferred; otherwise any `.vrp` attachment is replaced.
                var existingFile = files?.FirstOrDefault(f => string.Equals(f.Name, $"{template.Name}.vrp", StringComparison.InvariantCultureIgnoreCase)) ??
                                files?.FirstOrDefault(f => string.Equals(Path.GetExtension(f.Name), ".vrp", StringComparison.InvariantCultureIgnoreCase));

                var dto = new TechObjectFileDto
                {
                    Name = $"{template.Name}.vrp",
                    CreationDate = DateTime.Now,
                    ModificationDate = DateTime.Now,
                };

                // When a file is being replaced, its name and creation date are kept, so only the
                // content and modification date change.
                if (existingFile != null)
                {
                    // The old file is deleted before the new one is added, so the name is free
                    // when it is reused.
                    await template.Files.DeleteByName(existingFile.Name, cancellationToken);
                    dto.Name = existingFile.Name;
                    dto.CreationDate = existingFile.CreationDate;
                }

                // With no existing file, a new attachment named after the template is created.
                await template.Files.Add(dto, data, cancellationToken);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message);
            }
        }

        /// <inheritdoc/>
        public async Task Update(ITechObject template, TechReportTemplatesRepositoryEntryDto entryDto, CancellationToken cancellationToken)
        {
            if (template == null)
                throw new ArgumentNullException(nameof(template));

            if (entryDto == null)
                throw new ArgumentNullException(nameof(entryDto));

            // As in `Add`, the entry is built from an empty attribute list, so `Save` writes the
            // DTO values without first reading the current ones.
            var repositoryEntry = TechReportTemplatesRepositoryEntry.Load(template, new List<GetAttributeValues2Dto>());

            await repositoryEntry.Save(template, entryDto, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<IReadOnlyList<ITechReportTemplatesRepositoryEntry>> GetTemplatesPackageItems(int templatesPackageId, CancellationToken cancellationToken)
        {
            var templatesPackageObject = await _Repository.Objects.GetById(templatesPackageId, cancellationToken);

            // Unlike the template lookups, a missing or wrong-typed package raises
            // `NotFoundException` instead of returning null.
            if (templatesPackageObject == null || !templatesPackageObject.IsInstanceOf(_REPORTS_TEMPLATES_SET_TYPE))
                throw new Welletec.NotFoundException(Resources.NotFoundTemplatesPackageById);

            // Only inbound links of the package item link type that come from template-type
            // objects are collected.
            var links = await templatesPackageObject.Links.Find(
                _REPORTS_TEMPLATES_SET_ITEMS_LINK_TYPE,
                TechObjectsTypesLinkDirection.Inbound,
                _REPORTS_TEMPLATE_TYPE,
                cancellationToken);

            if (!links.Any())
                return new List<ITechReportTemplatesRepositoryEntry>();

            // The links are sorted before loading because the returned list keeps this order.
            var sortedLinks = await _Repository.BatchOperations.SortLinks(links, null, cancellationToken);

            // Each pair holds the linked object in slot 0 and the loaded entry in slot 1. Writing
            // results into fixed slots keeps the sorted order even though the loads finish in any
            // order.
            var result = sortedLinks
                .Select(link => new object[] { link.Object2!, null! })
                .ToArray();

            var tasks = new List<Task>();
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

            foreach (var tuple in result)
            {
                // Cancellation while waiting for a slot throws here and ends the whole call.
                await semaphore.WaitAsync(cancellationToken);
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        // Each task writes only to its own pair, so no further locking is needed.
                        var templateEntry = await TechReportTemplatesRepositoryEntry.Load((ITechObject)tuple[0], cancellationToken);
                        tuple[1] = templateEntry;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Releasing in `finally` frees the slot on success, on failure, and on
                        // cancellation.
                        semaphore.Release();
                    }
                }, cancellationToken));
            }

            await Task.WhenAll(tasks);

            // Pairs whose load failed still have null in slot 1 and are left out, so the result
            // can be shorter than the link count.
            return result.Where(tuple => tuple[1] is not null)
                         .Select(tuple => (ITechReportTemplatesRepositoryEntry)tuple[1])
                         .ToList();
        }

        #region ITechReportTemplatesRepository

        /// <summary>
        /// The explicit interface members forward to the public methods and widen their concrete
        /// entry types to the interface type.
        /// </summary>
        async Task<int> ITechReportTemplatesRepository.Add(TechReportTemplatesRepositoryEntryDto entryDto, CancellationToken cancellationToken) =>
            await Add(entryDto, cancellationToken);

        async Task<IReadOnlyList<ITechReportTemplatesRepositoryEntry>> ITechReportTemplatesRepository.GetAll(CancellationToken cancellationToken) =>
            await GetAll(cancellationToken);

        async Task<ITechReportTemplatesRepositoryEntry?> ITechReportTemplatesRepository.GetById(int entryId, CancellationToken cancellationToken) =>
            await GetById(entryId, cancellationToken);

        async Task<ITechReportTemplatesRepositoryEntry?> ITechReportTemplatesRepository.GetByKey(Guid entryKey, CancellationToken cancellationToken) =>
            await GetByKey(entryKey, cancellationToken);

        async Task<ITechReportTemplatesRepositoryEntry?> ITechReportTemplatesRepository.GetByName(string entryName, CancellationToken cancellationToken) =>
            await GetByName(entryName, cancellationToken);

        async Task<byte[]?> ITechReportTemplatesRepository.GetDocument(int entryId, CancellationToken cancellationToken) =>
            await GetDocument(entryId, cancellationToken);

        async Task ITechReportTemplatesRepository.SetDocument(ITechObject template, byte[] data, CancellationToken cancellationToken) =>
            await SetDocument(template, data, cancellationToken);

        async Task ITechReportTemplatesRepository.Update(ITechObject template, TechReportTemplatesRepositoryEntryDto entryDto, CancellationToken cancellationToken) =>
            await Update(template, entryDto, cancellationToken);

        async Task<IReadOnlyList<ITechReportTemplatesRepositoryEntry>> ITechReportTemplatesRepository.GetTemplatesPackageItems(int templatesPackageId, CancellationToken cancellationToken) =>
            await GetTemplatesPackageItems(templatesPackageId, cancellationToken);

        #endregion
    }
}
