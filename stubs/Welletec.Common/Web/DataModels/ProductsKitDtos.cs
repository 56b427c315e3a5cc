// Stand-in for the maker's Welletec.Common wire DTOs of the common server's products kits, which
// no registry serves. A products kit is a set of product installations (servers and databases)
// that work together.
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

/// <summary>All products kits at one moment (POST api/products-kits/get-snapshot).</summary>
public class ProductsKitsSnapshotDto
{
    /// <summary>The moment, in Unix milliseconds, as text.</summary>
    [JsonPropertyName("timestamp")]
    public string? Timestamp { get; set; }

    [JsonPropertyName("productsKits")]
    public List<ProductsKitDto> ProductsKits { get; set; } = new();
}

public class ProductsKitDto
{
    [JsonPropertyName("id")]
    public Guid Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("products")]
    public List<ProductsKitProductDto>? Products { get; set; }
}

/// <summary>One product of a kit: its server and its database.</summary>
public class ProductsKitProductDto
{
    /// <summary>Identifier of the product (not of the installation).</summary>
    [JsonPropertyName("id")]
    public Guid Id { get; set; }

    [JsonPropertyName("server")]
    public ProductServerDto? Server { get; set; }

    [JsonPropertyName("database")]
    public ProductDatabaseDto? Database { get; set; }
}

public class ProductServerDto
{
    /// <summary>Identifier of the server installation.</summary>
    [JsonPropertyName("identifier")]
    public string? Identifier { get; set; }

    /// <summary>Base address the server is reached at.</summary>
    [JsonPropertyName("remoteAddress")]
    public string? RemoteAddress { get; set; }
}

public class ProductDatabaseDto
{
    /// <summary>Name of the database configuration the product works with.</summary>
    [JsonPropertyName("configuration")]
    public string? Configuration { get; set; }
}
