/*
 * Lists, looks up, adds and deletes the files attached to one Loodsman object through the owner's
 * repository client. GetAll is the single read path: it asks the client for version info about the
 * owner's Id, keeps only the GetInfoAboutVersionMode7OutputDto items, converts each with
 * ConvertDto and wraps it in a TechObjectFile bound to the same owner. GetById and GetByName
 * filter that fresh list, so each lookup is a full round trip. Add relies on GetByName to return
 * the file it has just uploaded.
 */
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Источник файлов объекта Loodsman.
/// </summary>
/// <param name="owner">Владелец файлов.</param>
internal class TechObjectFilesSource(TechObject owner) : ITechObjectFilesSource
{
    /// <summary>
    /// The object whose Id keys every client call here and to which each returned TechObjectFile is
    /// bound.
    /// </summary>
    private readonly TechObject _Owner = owner;

    /// <inheritdoc/>
    public async Task<IReadOnlyList<ITechObjectFile>> GetAll(CancellationToken cancellationToken)
    {
        try
        {
            // The list is rebuilt from the server on each call and nothing is cached; response
            // items of any other DTO type are dropped by OfType.
            return [.. (await _Owner.Repository.LoodsmanClient.ObjectInfo.GetInfoAboutVersionAsync(string.Empty, string.Empty, string.Empty, _Owner.Id, 7, cancellationToken)).OfType<GetInfoAboutVersionMode7OutputDto>().ToList().Select(item => new TechObjectFile(ConvertDto(item), _Owner))];
        }
        catch (Exception e)
        {
            // Any failure of the client call or of the conversion surfaces as
            // TechDataRepositoryException, with the original kept as the inner exception.
            throw new TechDataRepositoryException(Resources.FailedToGetListOfObjectFiles, e);
        }
    }

    /// <inheritdoc/>
    public async Task<ITechObjectFile?> GetById(int id, CancellationToken cancellationToken)
    {
        return (await GetAll(cancellationToken)).FirstOrDefault(item => item.Id == id);
    }

    /// <inheritdoc/>
    public async Task<ITechObjectFile?> GetByName(string name, CancellationToken cancellationToken)
    {
        // Returns null when no file matches; if two files share a name, the first in server order
        // wins.
        return (await GetAll(cancellationToken)).FirstOrDefault(item => item.Name == name);
    }

    /// <inheritdoc/>
    public async Task<ITechObjectFile> Add(TechObjectFileDto data, byte[] content, CancellationToken cancellationToken)
    {
        try
        {
            await _Owner.Repository.LoodsmanClient.File.AddAsync(_Owner.Id, data.Name, string.Empty, (DateTimeOffset)data.CreationDate, (DateTimeOffset)data.ModificationDate, content, cancellationToken);

            // The add call's result is not used, so the new file is located by re-reading the list
            // by name; a miss throws here, and the catch below wraps that exception in a second
            // TechDataRepositoryException.
            return await GetByName(data.Name, cancellationToken) ?? throw new TechDataRepositoryException(Resources.FailedToAddFile);
        }
        catch (Exception e)
        {
            throw new TechDataRepositoryException(Resources.FailedToAddFile, e);
        }
    }

    /// <inheritdoc/>
    public async Task DeleteByName(string name, CancellationToken cancellationToken)
    {
        // Unlike GetAll and Add, failures here are not wrapped and reach the caller as the client
        // throws them.
        await _Owner.Repository.LoodsmanClient.File.DeleteAsync(
            new()
            {
                IdDocument = _Owner.Id,
                FileName = name,
                Directory = string.Empty
            },
            cancellationToken);
    }

    /// <summary>
    /// ReadOnly becomes true for any non-zero value, and Size is narrowed to int by a cast.
    /// </summary>
    private TechObjectFileDto ConvertDto(GetInfoAboutVersionMode7OutputDto from)
    {
        var result = new TechObjectFileDto
        {
            Id = from.IdFile,
            Name = from.Name,
            Size = (int)from.Size,
            CreationDate = from.DateOfCreate,
            ModificationDate = from.ModifiedUtc,
            IsReadOnly = from.ReadOnly != 0,
            Path = from.LocalName
        };

        return result;
    }

    #region ITechObjectFilesSource

    /// <summary>
    /// The explicit interface members forward to the public methods, so both entry points behave
    /// the same.
    /// </summary>
    async Task<IReadOnlyList<ITechObjectFile>> ITechObjectFilesSource.GetAll(CancellationToken cancellationToken) => await GetAll(cancellationToken);

    async Task<ITechObjectFile?> ITechObjectFilesSource.GetById(int id, CancellationToken cancellationToken) => await GetById(id, cancellationToken);

    async Task<ITechObjectFile?> ITechObjectFilesSource.GetByName(string name, CancellationToken cancellationToken) => await GetByName(name, cancellationToken);

    async Task<ITechObjectFile> ITechObjectFilesSource.Add(TechObjectFileDto data, byte[] content, CancellationToken cancellationToken) => await Add(data, content, cancellationToken);

    async Task ITechObjectFilesSource.DeleteByName(string name, CancellationToken cancellationToken) => await DeleteByName(name, cancellationToken);

    #endregion
}
