using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman
{
    internal partial class TechObjectsLinkEntry
    {
        /// <summary>
        /// Записи есть только у структурных связей: для другой связи ничего не меняется и
        /// возвращается false. Количество, если задано, становится минимальным и максимальным.
        /// Сам экземпляр не меняется; новые свойства видны после повторного чтения записей.
        /// </summary>
        public async Task<bool> ChangeProperties(string cadKey, string cadPlacement, double? quantity, CancellationToken cancellationToken)
        {
            if (!Link.ObjectsTypesLink.IsStructural)
            {
                return false;
            }

            await ((TechObjectsLink)Link).Repository.LoodsmanClient.EditObject.UpdateLinkEntriesAsync([new UpdateLinkEntriesInputDto
            {
                LinkEntryId = Id,
                CadKey = cadKey,
                CadPlacement = cadPlacement,
                MinQuantity = quantity,
                MaxQuantity = quantity
            }], cancellationToken);
            return true;
        }
    }
}
