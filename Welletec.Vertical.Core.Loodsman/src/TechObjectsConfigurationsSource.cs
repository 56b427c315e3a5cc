/*
 * Exposes configuration operations through the repository's Loodsman client. It reads and sets the
 * flag for using the current configuration, and lists change variants for an object. The variants
 * come from a mode-20 version-info request, and each returned row is translated into a
 * TechObjectVariantInfoDto. The explicit interface members forward to private methods, and the
 * only state is the repository.
 */
using Welletec.Vertical.Core.DataTransferObjects;
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Loodsman;

// ReSharper disable CheckNamespace
namespace Welletec.Vertical.Core.Loodsman;
// ReSharper restore CheckNamespace

internal class TechObjectsConfigurationsSource : ITechObjectsConfigurationsSource
{
    /// <summary>
    /// The response rows are cast to the mode-20 output DTO, so this constant and that cast must
    /// change together.
    /// </summary>
    private const int OBJECT_INFO_MODE_20 = 20;

    private readonly TechDataRepository _Repository;

    public TechObjectsConfigurationsSource(TechDataRepository repository)
    {
        _Repository = repository;
    }

    /// <summary>
    /// Returns the server's flag as it is, with no caching, so each call makes a request.
    /// </summary>
    private async Task<bool> GetUseCurrentConfiguration(CancellationToken cancellationToken)
    {
        return await _Repository.LoodsmanClient.ObjectConfiguration.IsUseCurrentConfigAsync(cancellationToken);
    }

    /// <summary>
    /// Sends the flag wrapped in an input DTO; nothing is stored locally.
    /// </summary>
    private async Task SetUseCurrentConfiguration(bool useCurrentConf, CancellationToken cancellationToken)
    {
        await _Repository.LoodsmanClient.ObjectConfiguration.UseCurrentConfigAsync(new UseCurrentConfigInputDto
                                                                                    {
                                                                                        UseCurrentConfig = useCurrentConf
                                                                                    }, cancellationToken);
    }

    /// <summary>
    /// Returns a new list each call; the order follows the server response.
    /// </summary>
    private async Task<IReadOnlyCollection<TechObjectVariantInfoDto>> GetChangeVariants(ITechObject obj, CancellationToken cancellationToken)
    {
        // A null object returns an empty list without a request; the null! only silences the
        // nullable warning on the comparison.
        if (obj == null!)
        {
            return new List<TechObjectVariantInfoDto>();
        }

        // Only obj.Id and the mode are meaningful here; the three leading string arguments are
        // passed empty.
        ICollection<object> response = await _Repository.LoodsmanClient.ObjectInfo.GetInfoAboutVersionAsync(string.Empty,
                                                                                                             string.Empty,
                                                                                                             string.Empty,
                                                                                                             obj.Id,
                                                                                                             OBJECT_INFO_MODE_20,
                                                                                                             cancellationToken);

        // Cast throws InvalidCastException if any element is not a mode-20 DTO, and ToList forces
        // that check right away.
        List<GetInfoAboutVersionMode20OutputDto> dtos = response.Cast<GetInfoAboutVersionMode20OutputDto>().ToList();

        // The integer flags Basic, GroupInCurrentConf and VariantInCurrentConf count as true only
        // when they equal 1; 0, 2 or any other value maps to false.
        return dtos.Select(static item => new TechObjectVariantInfoDto
                                          {
                                              ChangeGroupId = item.IdGroupChange,
                                              AccessLevel = item.AccessLevel,
                                              CheckoutId = item.IdLock,
                                              Version = item.Version,
                                              Name = item.Product,
                                              TypeId = item.IdType,
                                              IsBasic = item.Basic == 1,
                                              LinkId = item.IdLink,
                                              StateId = item.IdState,
                                              VersionId = item.IdVersion,
                                              ParentId = item.IdParent,
                                              VariantId = item.IdVariant,
                                              LinkTypeName = item.LinkType,
                                              VariantName = item.VariantName,
                                              GroupChangeName = item.GroupChangeName,
                                              GroupChangeType = item.GroupChangeType,
                                              IsGroupInCurrentConf = item.GroupInCurrentConf == 1,
                                              IsVariantInCurrentConf = item.VariantInCurrentConf == 1
                                          }).ToList();
    }

    /// <summary>
    /// Each interface member returns the private method's task directly, with no extra await.
    /// </summary>
    Task<bool> ITechObjectsConfigurationsSource.GetUseCurrentConfiguration(CancellationToken cancellationToken) => GetUseCurrentConfiguration(cancellationToken);

    Task ITechObjectsConfigurationsSource.SetUseCurrentConfiguration(bool useCurrentConfig, CancellationToken cancellationToken) => SetUseCurrentConfiguration(useCurrentConfig, cancellationToken);

    Task<IReadOnlyCollection<TechObjectVariantInfoDto>> ITechObjectsConfigurationsSource.GetChangeVariants(ITechObject obj, CancellationToken cancellationToken) =>
            GetChangeVariants(obj, cancellationToken);
}
