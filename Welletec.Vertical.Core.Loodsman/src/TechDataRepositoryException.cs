namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Ошибка получения или изменения данных в хранилище.
/// </summary>
internal class TechDataRepositoryException : Exception
{
    public TechDataRepositoryException(string message) : base(message)
    {
    }

    public TechDataRepositoryException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
