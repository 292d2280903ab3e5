/*
 * Contract for getting HttpClient instances, optionally configured by a callback the caller
 * supplies.
 */
using System;
using System.Net.Http;

namespace Product.Core.Interfaces
{
    public interface IHttpClientFactory
    {
        HttpClient CreateClient();

        HttpClient CreateClient(Action<HttpClient> configure);
    }
}
