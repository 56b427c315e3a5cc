/*
 * Wraps one secondary-view record of a technical object as a read-only snapshot, built from a DTO
 * together with its owning TechObject. The metadata is copied once in the constructor and never
 * changes. The file bytes are not held here: GetContent downloads them on demand by Id through the
 * owner's repository client. ToDto copies the fields back out, and the explicit interface members
 * forward to the public ones.
 */
using Microsoft.AspNetCore.Mvc;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Core.Loodsman
{
    internal class TechSecondaryView : ITechSecondaryView
    {
        /// <summary>
        /// Keeps the owner reference because GetContent reaches the remote client only through
        /// Object.Repository.
        /// </summary>
        public TechSecondaryView(TechSecondaryViewDto data, TechObject owner)
        {
            this.Object = owner;
            this.Id = data.Id;
            this.ParentId = data.ParentId;
            this.Number = data.Number;
            this.CreatorId = data.CreatorId;
            this.CreatorName = data.CreatorName;
            this.CreationDate = data.CreationDate;
            this.FileExtension = data.FileExtension;
        }

        public TechObject Object { get; }

        public int Id { get; }

        public int? ParentId { get; }
    
        public string Number { get; }

        public int CreatorId { get; }

        public string CreatorName { get; }

        public System.DateTimeOffset CreationDate { get; }

        public string FileExtension { get; }
    
        public async Task<byte[]> GetContent(CancellationToken cancellationToken)
        {
            var fileResult = await this.Object.Repository.LoodsmanClient.SecondaryView.FileAsync(this.Id, true, cancellationToken: cancellationToken);
            // A result with neither a download name nor any bytes counts as missing and raises
            // NotFoundException. A named but empty file still returns an empty array.
            if (string.IsNullOrEmpty(fileResult.FileDownloadName) && fileResult.FileContents.Length == 0)
                throw new NotFoundException();
            return fileResult.FileContents;
        }

        public TechSecondaryViewDto ToDto() => new TechSecondaryViewDto
        {
            Id = this.Id,
            ParentId = this.ParentId,
            Number = this.Number,
            CreatorId = this.CreatorId,
            CreatorName = this.CreatorName,
            CreationDate = this.CreationDate,
            FileExtension = this.FileExtension,
        };

        #region ITechSecondaryView

        /// <summary>
        /// Exposes the concrete owner typed as ITechObject, so interface callers cannot reach its
        /// Repository.
        /// </summary>
        ITechObject ITechSecondaryView.Object => this.Object;

        int ITechSecondaryView.Id => this.Id;

        int? ITechSecondaryView.ParentId => this.ParentId;

        string ITechSecondaryView.Number => this.Number;

        int ITechSecondaryView.CreatorId => this.CreatorId;

        string ITechSecondaryView.CreatorName => this.CreatorName;

        System.DateTimeOffset ITechSecondaryView.CreationDate => this.CreationDate;

        string ITechSecondaryView.FileExtension => this.FileExtension;

        /// <summary>
        /// Forwards to the public GetContent, so the not-found rule applies here as well.
        /// </summary>
        async Task<byte[]> ITechSecondaryView.GetContent(CancellationToken cancellationToken) => await this.GetContent(cancellationToken);

        TechSecondaryViewDto ITechSecondaryView.ToDto() => this.ToDto();

        #endregion
    }
}
