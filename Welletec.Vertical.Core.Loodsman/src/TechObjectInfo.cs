/*
 * Holds an immutable snapshot of a Loodsman object's descriptive data, copied from a
 * TechObjectInfoDto at construction, and can turn it back into a DTO. The three action parts are
 * wrapped in TechAction on the way in and converted back with their own ToDto on the way out.
 * AccessLevel is stored as the TechObjectAccessLevel enum and returned as its integer value.
 */
namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Информация об объекте Loodsman.
/// </summary>
internal class TechObjectInfo : ITechObjectInfo
{
    /// <summary>
    /// Создает новый экземпляр.
    /// </summary>
    /// <param name="data">DTO объекта.</param>
    public TechObjectInfo(TechObjectInfoDto data)
    {
        Id = data.Id;
        DisplayName = data.DisplayName;
        Name = data.Name;
        StateId = data.StateId;
        TypeId = data.TypeId;
        Version = data.Version;
        // The integer is cast with no range check, so a value outside the enum's defined members
        // is kept as is.
        AccessLevel = (TechObjectAccessLevel)data.AccessLevel;
        // Each action gets its own TechAction built from the matching part of the DTO.
        CreationAction = new TechAction(data.CreationAction);
        ModificationAction = new TechAction(data.ModificationAction);
        CheckoutAction = new TechAction(data.CheckoutAction);
    }

    /// <inheritdoc/>
    public int Id { get; }

    /// <inheritdoc/>
    public string DisplayName { get; }

    /// <inheritdoc/>
    public string Name { get; }

    /// <inheritdoc/>
    public int StateId { get; }

    /// <inheritdoc/>
    public int TypeId { get; }

    /// <inheritdoc/>
    public string Version { get; }

    /// <inheritdoc/>
    public TechObjectAccessLevel AccessLevel { get; }

    /// <inheritdoc/>
    public ITechAction CreationAction { get; }

    /// <inheritdoc/>
    public ITechAction ModificationAction { get; }

    /// <inheritdoc/>
    public ITechAction CheckoutAction { get; }

    /// <inheritdoc/>
    public TechObjectInfoDto ToDto()
    {
        // Builds a new DTO on each call. The action parts come from each TechAction's ToDto, and
        // AccessLevel goes back to the integer it was cast from.
        var result = new TechObjectInfoDto
        {
            Id = Id,
            DisplayName = DisplayName,
            Name = Name,
            StateId = StateId,
            TypeId = TypeId,
            Version = Version,
            AccessLevel = (int)AccessLevel,
            CreationAction = CreationAction.ToDto(),
            ModificationAction = ModificationAction.ToDto(),
            CheckoutAction = CheckoutAction.ToDto(),
        };

        return result;
    }

    #region ITechObjectInfo

    /// <summary>
    /// The explicit interface members only forward to the public properties and ToDto.
    /// </summary>
    int ITechObjectInfo.Id => Id;

    string ITechObjectInfo.DisplayName => DisplayName;

    string ITechObjectInfo.Name => Name;

    int ITechObjectInfo.StateId => StateId;

    int ITechObjectInfo.TypeId => TypeId;

    string ITechObjectInfo.Version => Version;

    TechObjectAccessLevel ITechObjectInfo.AccessLevel => AccessLevel;

    ITechAction ITechObjectInfo.CreationAction => CreationAction;

    ITechAction ITechObjectInfo.ModificationAction => ModificationAction;

    ITechAction ITechObjectInfo.CheckoutAction => CheckoutAction;

    TechObjectInfoDto ITechObjectInfo.ToDto() => ToDto();

    #endregion
}
