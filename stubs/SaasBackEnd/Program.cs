// Stand-in for the SaaS back end, started by itself (dotnet run --project stubs/SaasBackEnd): the
// server with its data file (backend-data.json), listening on the address and port of the
// program's setting ServerLoginAddress (src/MiveDor.Cashier/Client/App.config, copied beside
// it as cashier-App.config), until Ctrl+C. The SMS codes it sends are printed.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace SaasBackEnd
{
    public static class Program
    {
        public const string SettingsFile = "cashier-App.config";

        public static void Main()
        {
            var settings = XDocument.Load(Path.Combine(AppContext.BaseDirectory, SettingsFile));
            var address = new Uri(settings.Descendants("add").First(e => (string)e.Attribute("key") == "ServerLoginAddress").Attribute("value").Value);
            var ip = IPAddress.TryParse(address.Host, out var parsed) ? parsed : Dns.GetHostAddresses(address.Host).First();
            var data = BackEndDataFile.Load();
            data.SmsSent = (phone, code) => Console.WriteLine($"SMS to {phone}: {code}");
            using (var server = new BackEndServer(data, ip, address.Port))
            {
                Console.WriteLine("SaaS back-end stand-in on " + server.BaseAddress + " (Ctrl+C stops it); accounts:");
                foreach (var account in data.Accounts)
                {
                    Console.WriteLine($"  {account.UserName} / {account.Password}  {data.StoreOf(account)?.StoreName}  (phone {account.Phone})");
                }

                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }
        }
    }
}
