/*
 * Contract that converts a product's origin image URL into a string result asynchronously.
 */
using System.Threading.Tasks;

namespace Product.Core.Interfaces
{
    public interface IProductDownloadImageService
    {
        Task<string> ConvertorImage(string productId, string originUrl);
    }
}
