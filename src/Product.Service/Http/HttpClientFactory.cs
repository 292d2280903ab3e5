/*
 * Supplies HttpClient instances: the parameterless overload returns the one shared
 * MiveDorHttpClient client, while the other builds a new client and runs the caller's configure
 * callback on it first.
 */
using Product.Core.Interfaces;
using MiveDor.Cashier.Common.Http;
using System.Net.Http;

namespace Product.Service.Http
{
  public class HttpClientFactory : IHttpClientFactory
  {
    public HttpClient CreateClient()
    {
      return MiveDorHttpClient.HttpClient;
    }

    public HttpClient CreateClient(System.Action<HttpClient> configure)
    {
      HttpClient httpClient = new HttpClient();
      configure(httpClient);
      return httpClient;
    }
  }
}
