using Welletec.Common.Web.DataModels;
using JetBrains.Annotations;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Набор стендов.
/// </summary>
internal class ProductsKit
{
    #region Поля
    
    /// <summary>
    /// Данные продуктов выбранного комплекта.
    /// </summary>
    private readonly List<ProductsKitProductDto> _Products;

    #endregion
    
    #region Конструкторы
    
    /// <summary>
    /// Инициализирует экземпляр класса <see cref="ProductsKit"/>.
    /// </summary>
    /// <param name="data">Данные стенда.</param>
    public ProductsKit(ProductsKitDto data)
    {
        // A null Products list becomes an empty one, so the lookup methods below return null for
        // every product instead of throwing.
        Id = data.Id;
        Name = data.Name;
        _Products = data.Products ?? new List<ProductsKitProductDto>();
    }

    #endregion

    #region Свойства
    
    /// <summary>
    /// Идентификатор.
    /// </summary>
    [PublicAPI]
    public Guid Id { get; }
    
    /// <summary>
    /// Название.
    /// </summary>
    [PublicAPI]
    public string Name { get; }
    
    #endregion

    #region Методы

    /// <summary>
    /// Выполняет возвращение данных продукта по заданному идентификатору.
    /// </summary>
    /// <param name="productId">Идентификатор продукта.</param>
    /// <returns>
    /// Данные продукта.
    /// </returns>
    public ProductsKitProductDto? GetProduct(Guid productId)
    {
        // When the list holds more than one entry with the same Id, only the first is ever
        // returned, here and in the two lookups below.
        return _Products.FirstOrDefault(x => x.Id == productId);
    }
    
    /// <summary>
    /// Возвращает адрес веб-сервера продукта.
    /// </summary>
    /// <param name="productId">Идентификатор продукта.</param>
    /// <returns>
    /// Адрес веб-сервера или пустая ссылка.
    /// </returns>
    public string? GetProductWebServer(Guid productId)
    { 
        // Null when the product is absent from the kit or has no server; the Loodsman factory
        // throws on that, the Polynom factory treats it as the product not being used.
        return _Products.FirstOrDefault(item => item.Id == productId)?.Server?.RemoteAddress;
    }
    
    /// <summary>
    /// Возвращает информацию о базе данных.
    /// </summary>
    /// <param name="productId">Продукт, для которого возвращается информация.</param>
    /// <returns>
    /// Информация о базе данных или пустая ссылка.
    /// </returns>
    public ProductDatabaseDto? GetProductDatabaseInfo(Guid productId)
    {
        return _Products.FirstOrDefault(item => item.Id == productId)?.Database;
    }

    #endregion
}
