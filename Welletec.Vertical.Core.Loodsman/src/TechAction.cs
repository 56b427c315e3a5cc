namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Действие над объектом (создание, изменение, взятие на редактирование).
/// </summary>
internal class TechAction : ITechAction
{
    public TechAction(TechActionDto data)
    {
        Date = data.Date;
        AuthorName = data.AuthorName;
        AuthorFullName = data.AuthorFullName;
    }

    /// <inheritdoc/>
    public DateTime? Date { get; }

    /// <inheritdoc/>
    public string AuthorName { get; }

    /// <inheritdoc/>
    public string AuthorFullName { get; }

    /// <inheritdoc/>
    public TechActionDto ToDto() => new()
    {
        Date = Date,
        AuthorName = AuthorName,
        AuthorFullName = AuthorFullName
    };
}
