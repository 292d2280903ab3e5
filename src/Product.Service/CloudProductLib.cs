/*
 * Keeps the IHttpClientFactory handed to its constructor in a private read-only field.
 */
using Product.Core.Interfaces;

namespace Product.Service;

public class CloudProductLib
{
    private readonly IHttpClientFactory _httpClientFactory;

    public CloudProductLib(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }
}
