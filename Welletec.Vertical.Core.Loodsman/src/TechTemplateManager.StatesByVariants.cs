/*
 * Classifies one linked tech object, per requested variant, as Inserted, Removed, Original,
 * Changed, NotChanged or left Undefined, and returns one DTO per variant id with the link, parent
 * and object ids where it was found. The first variant id leads to a prototype technology, whose
 * full tree is read from Loodsman inside a temporary checkout when the repository context has
 * none. The link's target is then traced to its original object. Without one, only the context's
 * own variant can be Inserted. With one, variant subtrees are searched first for the original
 * itself and then for children edited at or after the original's change date.
 */
using Welletec.Vertical.Loodsman;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;

namespace Welletec.Vertical.Core.Loodsman
{
    internal partial class TechTemplateManager : ITechTemplateManager
    {
        public async Task<List<TechObjectStatesByVariantsDto>>
            GetTechObjectStatesByVariants(ITechObjectsLink link, IReadOnlyList<int> variantsIds, CancellationToken cancellationToken = default)
        {
            // Object2 must not be external; such targets are refused before any repository or
            // Loodsman call is made.
            if (IsExternal(link.Object2))
            {
                throw new InvalidOperationException(Resources.ObjectIsExternal);
            }

            // One entry per requested variant, all starting as Undefined with zero ids, so every id
            // gets an answer even on early return; duplicate ids produce duplicate entries, and
            // only the first of each is updated below.
            List<TechObjectStatesByVariantsDto> result = new();
            foreach (int variantId in variantsIds)
            {
                result.Add(new TechObjectStatesByVariantsDto
                {
                    VariantId = variantId,
                    TemplatedState = TechObjectTemplatedStates.Undefined,
                    LinkId = 0,
                    ParentId = 0,
                    ObjectId = 0,
                });
            }

            // The first requested variant is loaded and its prototype found; with an empty list
            // FirstOrDefault yields 0, and every early return hands back the all-Undefined defaults.
            ITechObject? variativeTechnology = await _Repository.Objects.GetById(variantsIds.FirstOrDefault(), cancellationToken);
            if (variativeTechnology == null) { return result; }

            var prototypeTechnology = await GetPrototypeTechnology(variativeTechnology, cancellationToken);

            if (prototypeTechnology == null) { return result; }

            ICollection<GetFullTreeOutputDto>? fullTree = null;
            string? loodsmanCheckout = null;
            // A CheckoutId of 0 means the context is not inside a checkout, so a temporary one is
            // opened just to read the tree; a null or empty name from CheckOutAsync skips both
            // connecting and cancelling.
            if (_Repository.Context.CheckoutId == 0)
            {
                string? checkout = await _Repository.LoodsmanClient.CheckOut.CheckOutAsync(string.Empty, string.Empty, string.Empty, null, cancellationToken);
                if (!string.IsNullOrEmpty(checkout))
                {
                    loodsmanCheckout = checkout;
                }
            }

            // The try/finally cancels the temporary checkout even when connecting or reading the
            // tree throws, and CancellationToken.None keeps a cancelled caller token from aborting
            // that cleanup call.
            try
            {
                if (!string.IsNullOrEmpty(loodsmanCheckout))
                {
                    await _Repository.LoodsmanClient.CheckOut.ConnectToCheckOutAsync(loodsmanCheckout, _Repository.LoodsmanClient.Database, cancellationToken);
                }

                // The tree is requested for the prototype, not for a variant; variant subtrees are
                // cut out of it later by their root ids.
                fullTree = await _Repository.LoodsmanClient.ObjectInfo.GetFullTreeAsync(prototypeTechnology.Id.ToString(), 0, cancellationToken);
            }
            finally
            {
                if (!string.IsNullOrEmpty(loodsmanCheckout))
                {
                    await _Repository.LoodsmanClient.CheckOut.CancelCheckOut2Async(new CheckOutInDbInputDto()
                    {
                        CheckOutName = loodsmanCheckout,
                        DbName = _Repository.LoodsmanClient.Database,
                    }, CancellationToken.None);
                }
            }

            // fullTree stays null here only when GetFullTreeAsync itself returned null, since an
            // exception above would have propagated.
            if (fullTree == null) { return result; }

            var originalObject = await GetOriginalObject(link.Object2, cancellationToken);
            // Without an original object the target can only be newly inserted, and that is
            // reported only when the context object is one of the requested variants and the
            // target's variative data says Inserted; otherwise the defaults come back unchanged.
            if (originalObject == null)
            {
                // Example: variants [10, 20], context ObjectId 10, target Inserted gives 10
                // Inserted with the link's own ids, and gives 20 Removed.
                if (variantsIds.Contains(_Repository.Context.ObjectId))
                {

                    int curVariantId = _Repository.Context.ObjectId;

                    TechObjectVariativeData? targetData = (await GetObjectsVariativeData([link.Object2.Id], cancellationToken)).FirstOrDefault();
                    if (targetData != null && targetData.TemplatedState == TechObjectTemplatedStates.Inserted)
                    {
                        var curItem = result.FirstOrDefault(item => item.VariantId == curVariantId);
                        if (curItem != null)
                        {
                            curItem.TemplatedState = TechObjectTemplatedStates.Inserted;
                            curItem.ObjectId = link.Object2.Id;
                            curItem.ParentId = link.Object1.Id;
                            curItem.LinkId = link.Id;
                        }

                        foreach (int variantId in variantsIds.Where(v => v != curVariantId))
                        {
                            var item = result.FirstOrDefault(item => item.VariantId == variantId);
                            if (item != null)
                            {
                                item.TemplatedState = TechObjectTemplatedStates.Removed;
                                // Removed entries carry -1 for all three ids, which keeps them
                                // apart from the 0 ids left on Undefined entries.
                                item.ObjectId = -1;
                                item.ParentId = -1;
                                item.LinkId = -1;
                            }
                        }
                    }
                }

                return result;
            }

            // Each entry maps a variant root id to its list of tree links; a variant whose list
            // has a link pointing at the original's id becomes Original with that link's parent,
            // link and child ids.
            var variantsTreeById = GetDictionaryTreeByRootIds(fullTree, variantsIds);

            if (variantsTreeById != null && variantsTreeById.Any())
            {
                foreach (var varTree in variantsTreeById)
                {
                    if (variantsIds.Contains(varTree.Key))
                    {
                        var item = result.FirstOrDefault(item => item.VariantId == varTree.Key);
                        if (item != null)
                        {
                            var originalObjectLink = varTree.Value.FirstOrDefault(objLink => objLink.IdChild == originalObject.Id);
                            if (originalObjectLink != null)
                            {
                                item.ParentId = originalObjectLink.IdParent;
                                item.LinkId = originalObjectLink.IdLink;
                                item.ObjectId = originalObjectLink.IdChild;
                                item.TemplatedState = TechObjectTemplatedStates.Original;
                            }
                        }
                    }
                }
            }

            // Only variants not yet resolved as Original go through the change-date check below.
            if (result.Any(item => item.TemplatedState == TechObjectTemplatedStates.Undefined))
            {
                // The original's variative data serves only as a gate: if none is found, the
                // remaining variants stay Undefined.
                var originalData = (await GetDictionaryObjectsVariativeData([originalObject.Id], cancellationToken)).GetValueOrDefault(originalObject.Id);

                if (originalData != null)
                {
                    var objectIds = result.Where(item => item.TemplatedState == TechObjectTemplatedStates.Undefined).Select(item => item.VariantId);

                    var subTree = GetDictionaryTreeByRootIds(fullTree, objectIds);

                    List<int> resultLinksChildren = new();

                    // Children from all still-Undefined subtrees are pooled so that one property
                    // query covers them; Distinct drops children shared by several variants.
                    foreach (var variantTree in subTree)
                    {
                        var childrenIds = variantTree.Value.Select(node => node.IdChild);
                        if (childrenIds.Any())
                        {
                            resultLinksChildren.AddRange(childrenIds);
                        }
                    }

                    if (resultLinksChildren.Any())
                    {
                        var propObjects2 = await _Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(string.Join(',', resultLinksChildren.Distinct()), 0);

                        var originalChangeDate = (await _Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(originalObject.Id.ToString(), 0, cancellationToken)).FirstOrDefault()?.ChangeDate;
                        // A child counts as changed when its ChangeDate is on or after the
                        // original's; e.g. original changed on day 5, a child changed on day 7
                        // qualifies, one changed on day 3 does not. The query is deferred, so
                        // every Contains call below filters propObjects2 again.
                        var changedChildrenIds = propObjects2.Where(item => item.ChangeDate >= originalChangeDate).Select(item => item.IdVersion);

                        if (changedChildrenIds.Any())
                        {
                            // Both Changed and NotChanged are decided only when the pooled child
                            // list was non-empty; an empty pool leaves every remaining variant
                            // Undefined.
                            foreach (var variantTree in subTree)
                            {
                                var item = result.FirstOrDefault(item => item.VariantId == variantTree.Key);
                                if (item != null)
                                {
                                    // Only the first link in list order whose child is among the
                                    // changed ids is recorded for a variant, even if several
                                    // match.
                                    var curTreeItem = variantTree.Value.Find(item => changedChildrenIds.Contains(item.IdChild));
                                    if (curTreeItem != null)
                                    {
                                        item.ParentId = curTreeItem.IdParent;
                                        item.LinkId = curTreeItem.IdLink;
                                        item.ObjectId = curTreeItem.IdChild;
                                        item.TemplatedState = TechObjectTemplatedStates.Changed;
                                    }
                                }
                            }
                        }

                        // Unresolved variants become NotChanged only if their subtrees held at
                        // least one child; if no subtree had children they stay Undefined.
                        if (result.Any(item => item.TemplatedState == TechObjectTemplatedStates.Undefined))
                        {
                            foreach (var item in result.Where(item => item.TemplatedState == TechObjectTemplatedStates.Undefined))
                            {
                                item.TemplatedState = TechObjectTemplatedStates.NotChanged;
                            }
                        }
                    }
                }
            }

            // Every requested id has an entry at this point, but an entry's state may still be
            // Undefined if no step above could place it.
            return result;
        }
    }
}
