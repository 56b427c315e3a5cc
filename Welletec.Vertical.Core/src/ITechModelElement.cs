namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Элемент технологической модели
    /// </summary>
    public interface ITechModelElement
    {
        /// <summary>
        /// Модель, в рамках которой существует элемент технологической модели
        /// </summary>
        ITechModel Model { get; }
    }
}
