namespace Product.Infrastructure.Extensions
{
    public static class ObjectExtensions
    {
    }
}
