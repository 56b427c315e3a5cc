/*
 * Reads and edits the entries of one link between Loodsman objects through the repository client.
 * Each operation first checks whether the link's type is structural; for a non-structural link,
 * reads give an empty list, CreateEntries gives null, and deletes and borrowing do nothing, all
 * without calling the client. GetAll fetches the entries for the link's Id and converts each with
 * ConvertDto into a TechObjectsLinkEntry bound to the owner. GetById and GetByIds filter that full
 * list, and CreateEntries reuses GetByIds to return what it has just added.
 */
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Источник вхождений связи между объектами Loodsman.
/// </summary>
/// <param name="owner">Владелец вхождений.</param>
internal class TechObjectLinkEntriesSource(TechObjectsLink owner) : ITechObjectLinkEntriesSource
{
    /// <summary>
    /// The link whose Id scopes the client calls and whose type decides whether it has entries at
    /// all.
    /// </summary>
    private readonly TechObjectsLink _Owner = owner;

    /// <inheritdoc/>
    public async Task<IReadOnlyList<ITechObjectsLinkEntry>> GetAll(CancellationToken cancellationToken)
    {
        if (!_Owner.ObjectsTypesLink.IsStructural)
        {
            return Array.Empty<ITechObjectsLinkEntry>();
        }

        // The link Id is sent as a one-element collection, and the list is rebuilt from the server
        // on every call.
        return [.. (await _Owner.Repository.LoodsmanClient.ObjectInfo.GetLinksEntriesAsync([_Owner.Id], cancellationToken)).Select(item => new TechObjectsLinkEntry(ConvertDto(item), _Owner))];
    }

    /// <inheritdoc/>
    public async Task<ITechObjectsLinkEntry?> GetById(int id, CancellationToken cancellationToken)
    {
        return (await GetAll(cancellationToken)).FirstOrDefault(item => item.Id == id);
    }

    /// <inheritdoc/>
    public async Task<IReadOnlyList<ITechObjectsLinkEntry>> GetByIds(ICollection<int> ids, CancellationToken cancellationToken)
    {
        // Keeps the server's order rather than the order of ids; ids with no matching entry are
        // left out, and an empty ids gives an empty list.
        return [.. (await GetAll(cancellationToken)).Where(item => ids.Contains(item.Id))];
    }

    /// <inheritdoc/>
    public async Task DeleteByIds(ICollection<int> ids, CancellationToken cancellationToken)
    {
        if (!_Owner.ObjectsTypesLink.IsStructural)
        {
            return;
        }

        await _Owner.Repository.LoodsmanClient.EditObject.DeleteLinkEntriesAsync(ids, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<IReadOnlyList<ITechObjectsLinkEntry>?> CreateEntries(int count, CancellationToken cancellationToken)
    {
        if (!_Owner.ObjectsTypesLink.IsStructural)
        {
            return null;
        }

        // Builds count input items, each carrying this link's Id. A count of zero gives an empty
        // request, and a negative count makes Enumerable.Repeat throw ArgumentOutOfRangeException.
        var items = Enumerable.Repeat(new AddLinkEntriesInputDto { LinkId = _Owner.Id }, count).ToList();
        var added = await _Owner.Repository.LoodsmanClient.EditObject.AddLinkEntriesAsync(items, cancellationToken);

        // The ids returned by the add call select the full converted entries from a fresh GetAll.
        // For count 3, the three returned ids pick out three entries.
        return await GetByIds([.. added.Select(item => item.LinkEntryId)], cancellationToken);
    }

    /// <inheritdoc/>
    public async Task CreateEntriesBorrowing(IReadOnlyList<ITechObjectsLinkEntry> targetEntries, ITechObjectsLink sourceLink, IReadOnlyList<ITechObjectsLinkEntry> sourceEntries, CancellationToken cancellationToken)
    {
        if (!_Owner.ObjectsTypesLink.IsStructural)
        {
            return;
        }

        // Source and target are identified by the Object1 of each link plus the entry ids from the
        // given lists, in list order. Only this link's structural flag is checked; the source
        // link's flag is not.
        CreateAbsEntryInputDto item = new()
        {
            SourceVersionId = sourceLink.Object1.Id,
            SourceLinkEntryIds = [.. sourceEntries.Select(item => item.Id)],
            TargetVersionId = _Owner.Object1.Id,
            TargetLinkEntryIds = [.. targetEntries.Select(item => item.Id)],
        };

        await _Owner.Repository.LoodsmanClient.EditObject.CreateAbsEntryAsync(item, cancellationToken);
    }

    /// <summary>
    /// LinkEntryKind is cast to TechObjectsLinkEntryType, and a null CadKey or CadPlacement becomes
    /// an empty string, so those fields are never null.
    /// </summary>
    private TechObjectsLinkEntryDto ConvertDto(GetLinkEntriesOutputDto from)
    {
        var result = new TechObjectsLinkEntryDto
        {
            Id = from.LinkEntryId,
            Type = (TechObjectsLinkEntryType)from.LinkEntryKind,
            Key = from.LinkEntryGuid,
            FamilyKey = from.FamilyKey,
            CadKey = from.CadKey ?? string.Empty,
            CadPlacement = from.CadPlacement ?? string.Empty,
            MinQuantity = from.MinQuantity,
            MaxQuantity = from.MaxQuantity
        };

        return result;
    }

    #region ITechObjectLinkEntriesSource

    async Task<IReadOnlyList<ITechObjectsLinkEntry>?> ITechObjectLinkEntriesSource.CreateEntries(int count, CancellationToken cancellationToken) => await CreateEntries(count, cancellationToken);

    async Task ITechObjectLinkEntriesSource.CreateEntriesBorrowing(IReadOnlyList<ITechObjectsLinkEntry> targetEntries, ITechObjectsLink sourceLink, IReadOnlyList<ITechObjectsLinkEntry> sourceEntries, CancellationToken cancellationToken) => await CreateEntriesBorrowing(targetEntries, sourceLink, sourceEntries, cancellationToken);

    async Task ITechObjectLinkEntriesSource.DeleteByIds(ICollection<int> ids, CancellationToken cancellationToken) => await DeleteByIds(ids, cancellationToken);

    /// <summary>
    /// DeleteById has no public counterpart; it goes through DeleteByIds with a one-element
    /// collection, so the structural check applies to it too.
    /// </summary>
    async Task ITechObjectLinkEntriesSource.DeleteById(int id, CancellationToken cancellationToken) => await DeleteByIds([id], cancellationToken);

    async Task<IReadOnlyList<ITechObjectsLinkEntry>> ITechObjectLinkEntriesSource.GetAll(CancellationToken cancellationToken) => await GetAll(cancellationToken);

    async Task<ITechObjectsLinkEntry?> ITechObjectLinkEntriesSource.GetById(int id, CancellationToken cancellationToken) => await GetById(id, cancellationToken);

    async Task<IReadOnlyList<ITechObjectsLinkEntry>> ITechObjectLinkEntriesSource.GetByIds(ICollection<int> ids, CancellationToken cancellationToken) => await GetByIds(ids, cancellationToken);

    #endregion
}
