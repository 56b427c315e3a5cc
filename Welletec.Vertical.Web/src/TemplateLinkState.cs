namespace Welletec.Vertical.Web;

/// <summary>
/// Состояние связи документа комплекта с шаблоном.
/// </summary>
public enum TemplateLinkState
{
    /// <summary>Шаблон найден, ключ и наименование совпадают.</summary>
    Ok,
    /// <summary>Ключ или наименование шаблона изменились.</summary>
    NameOrKeyIsOutdated,
    /// <summary>Шаблон не найден.</summary>
    TemplateNotFound,
}
