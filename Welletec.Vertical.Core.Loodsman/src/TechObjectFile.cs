/*
 * Wraps a file attached to a tech object as a read-only snapshot and downloads its bytes through
 * the owner's repository. GetContent identifies the file by the owner's type name, name and
 * version, together with the file's name and path. After downloading, it may unlock the object,
 * depending on the current checkout and on the owner's CheckoutId held in the snapshot.
 */
namespace Welletec.Vertical.Core.Loodsman
{
    internal class TechObjectFile : ITechObjectFile
    {
        public TechObjectFile(TechObjectFileDto data, TechObject owner)
        {
            Object = owner;

            Id = data.Id;
            Name = data.Name;
            Size = data.Size;
            CreationDate = data.CreationDate;
            ModificationDate = data.ModificationDate;
            IsReadOnly = data.IsReadOnly;
            Path = data.Path;
        }

        // <inheritdoc/>
        public TechObject Object { get; }

        /// <inheritdoc/>
        public int Id { get; }

        /// <inheritdoc/>
        public string Name { get; }

        /// <inheritdoc/>
        public int Size { get; }

        /// <inheritdoc/>
        public DateTime CreationDate { get; }

        /// <inheritdoc/>
        public DateTime ModificationDate { get; }

        /// <inheritdoc/>
        public bool IsReadOnly { get; }

        /// <inheritdoc/>
        public string? Path { get; }

        /// <summary>
        /// The dates are relabelled as UTC without being shifted: the ticks are kept and only Kind
        /// changes. For example, a local 10:00 becomes 10:00 UTC.
        /// </summary>
        public TechObjectFileDto ToDto()
        {
            return new TechObjectFileDto
            {
                Id = Id,
                Name = Name,
                Size = Size,
                CreationDate = new DateTime(CreationDate.Ticks, DateTimeKind.Utc),
                ModificationDate = new DateTime(ModificationDate.Ticks, DateTimeKind.Utc),
                IsReadOnly = IsReadOnly,  
                Path = Path
            };
        }

        /// <summary>
        /// The checkout id is read before the download. A download failure propagates and skips the
        /// unlock, while an unlock failure is swallowed.
        /// </summary>
        public async Task<byte[]> GetContent(CancellationToken cancellationToken)
        {
            var activeCheckoutId = await Object.Repository.Checkouts.GetCurrentId(cancellationToken); 
            // Unlocking happens only when there is a current checkout id and the owner's snapshot
            // shows no checkout. For example, a non-empty id with Object.CheckoutId 0 unlocks,
            // while an empty id or a non-zero object checkout does not.
            var unlockDocument = !string.IsNullOrEmpty(activeCheckoutId) && Object.CheckoutId == 0;
            var result = await Object.Repository.LoodsmanClient.Pdm.DownloadFilesAsync(Object.Type.Name, Object.Name, Object.Version, Name, Path, cancellationToken);
            if (unlockDocument)
            {
                try
                {
                    await Object.Repository.Checkouts.UnlockObject(Object, cancellationToken);
                }
                catch { /*Если документа не был открыт для редактирования, то снимать блокировку не нужно. Такую проверку не ловим.*/}
            }
            return result.FileContents;
        }

        #region Explicit Interface Implementation

        /// <inheritdoc/>
        ITechObject ITechObjectFile.Object => Object;

        /// <inheritdoc/>
        string ITechObjectFile.Name => Name;

        /// <inheritdoc/>
        int ITechObjectFile.Size => Size;

        /// <inheritdoc/>
        DateTime ITechObjectFile.CreationDate => CreationDate;

        /// <inheritdoc/>
        DateTime ITechObjectFile.ModificationDate => ModificationDate;

        /// <inheritdoc/>
        bool ITechObjectFile.IsReadOnly => IsReadOnly;

        /// <inheritdoc/>
        string? ITechObjectFile.Path => Path;

        /// <inheritdoc/>
        async Task<byte[]> ITechObjectFile.GetContent(CancellationToken cancellationToken) =>
            await GetContent(cancellationToken);

        /// <inheritdoc/>
        TechObjectFileDto ITechObjectFile.ToDto() =>
            ToDto();
        #endregion
    }
}
