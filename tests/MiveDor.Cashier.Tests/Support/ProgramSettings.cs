using System.Configuration;
using System.Linq;
using System.Xml.Linq;

namespace MiveDor.Cashier.Tests.Support
{
    /// <summary>
    /// Sets the program's appSettings (the keys ConfigUtils and ApplicationConfig read) in the
    /// run's config file. Use it from tests of the "Program" collection only.
    /// </summary>
    public static class ProgramSettings
    {
        private static readonly object Locker = new object();

        /// <summary>
        /// Sets a key; null removes it.
        /// </summary>
        public static void Set(string key, string value)
        {
            lock (Locker)
            {
                var doc = XDocument.Load(TestDataFolder.ConfigFile);
                var settings = doc.Root.Element("appSettings");
                settings.Elements("add").Where(e => (string)e.Attribute("key") == key).Remove();
                if (value != null)
                {
                    settings.Add(new XElement("add", new XAttribute("key", key), new XAttribute("value", value)));
                }

                doc.Save(TestDataFolder.ConfigFile);
                ConfigurationManager.RefreshSection("appSettings");
            }
        }
    }
}
