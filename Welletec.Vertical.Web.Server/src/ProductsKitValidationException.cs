/*
 * Exception type that can be thrown with or without a message.
 */
namespace Welletec.Vertical.Web.Server;

internal class ProductsKitValidationException : Exception
{
    public ProductsKitValidationException()
    {
    }

    public ProductsKitValidationException(string message) : base(message)
    {
    }
}
