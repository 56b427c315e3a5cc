namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Владелец маркеров: тип объекта, атрибут типа, связь типов или её атрибут.
    /// </summary>
    public interface ITechMarkerOwner
    {
    }
}
