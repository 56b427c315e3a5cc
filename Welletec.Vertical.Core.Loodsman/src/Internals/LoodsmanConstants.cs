namespace Welletec.Vertical.Core.Loodsman.Internals;

/// <summary>
/// Вид идентификаторов, загружаемых в сеанс (load-ids) и читаемых get-attributes-values.
/// </summary>
internal enum EObjectsType
{
    OBJECTS = 1,
    LINKS = 2,
}

/// <summary>
/// Флаги доступа, передаваемые в параметрах запросов связанных объектов.
/// </summary>
[Flags]
internal enum EAccessFlags
{
    ACCESS_READ = 1,
}
