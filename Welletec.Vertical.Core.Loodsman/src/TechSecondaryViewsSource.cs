/*
 * Lists and stores the secondary views of one owning TechObject through that owner's repository
 * client. GetAll fetches the owner's revision list on every call, maps each record through
 * ConvertDto, and wraps it with the owner. GetById reuses GetAll and filters in memory, so each
 * lookup costs a full remote listing. Save uploads the bytes under a file name and returns the int
 * produced by the client.
 */
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman
{
    internal class TechSecondaryViewsSource : ITechSecondaryViewsSource
    {
        private readonly TechObject _Owner;

        public TechSecondaryViewsSource(TechObject owner)
        {
            this._Owner = owner;
        }

        public async Task<ITechSecondaryView?> GetById(int id, CancellationToken cancellationToken)
        {
            var items = await this.GetAll(cancellationToken);
            // Returns null when no view has the Id. If Ids repeat, the first one in the client's
            // order wins.
            return items?.FirstOrDefault(item => item.Id == id);
        }

        async Task<IReadOnlyList<ITechSecondaryView>> ITechSecondaryViewsSource.GetAll(CancellationToken cancellationToken) => await this.GetAll(cancellationToken);

        public async Task<IReadOnlyList<ITechSecondaryView>> GetAll(CancellationToken cancellationToken)
        {
            var loodsmanObjects = await this._Owner.Repository.LoodsmanClient.SecondaryView.GetRevisionsAsync(this._Owner.Id,
                                                                               cancellationToken);

            // ToList materializes the projection, so callers get a fixed list instead of a
            // deferred query that would rebuild the views on each enumeration.
            return loodsmanObjects.Select(item => new TechSecondaryView(this.ConvertDto(item), this._Owner)).ToList();
        }

        public async Task<int> Save(string fileName, byte[] content, CancellationToken cancellationToken)
        {
            return await this._Owner.Repository.LoodsmanClient.SecondaryView.SaveSecondaryViewAsync(this._Owner.Id, fileName, content,
                                                                        cancellationToken);
        }

        /// <summary>
        /// Renames remote fields to domain ones: DateOfCreate becomes CreationDate, UserId and
        /// UserName become the creator fields, and Extension becomes FileExtension.
        /// </summary>
        private TechSecondaryViewDto ConvertDto(SecondaryViewDto from) => new TechSecondaryViewDto
        {
            Id = from.Id,
            CreationDate = from.DateOfCreate,
            CreatorId = from.UserId,
            CreatorName = from.UserName,
            FileExtension = from.Extension,
            Number = from.Number,
            ParentId = from.ParentId
        };

        /// <summary>
        /// Both explicit members forward to the public methods without extra logic.
        /// </summary>
        Task<ITechSecondaryView?> ITechSecondaryViewsSource.GetById(int id, CancellationToken cancellationToken) => this.GetById(id, cancellationToken);
        Task<int> ITechSecondaryViewsSource.Save(string fileName, byte[] content, CancellationToken cancellationToken) => this.Save(fileName, content, cancellationToken);
    }
}
