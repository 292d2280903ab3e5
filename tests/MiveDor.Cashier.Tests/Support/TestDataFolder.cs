using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace MiveDor.Cashier.Tests.Support
{
    /// <summary>
    /// A private data folder for the run. The program keeps its data under
    /// LocalApplicationData/MiveDor, which on Linux is $XDG_DATA_HOME; the program's settings
    /// (appSettings, read through ConfigUtils) come from a config file kept in the same folder.
    /// Both are set before any program code runs.
    /// </summary>
    public static class TestDataFolder
    {
        /// <summary>
        /// The run's folder under the temp folder.
        /// </summary>
        public static string Root { get; private set; }

        /// <summary>
        /// The config file ConfigurationManager reads in this run.
        /// </summary>
        public static string ConfigFile { get; private set; }

        [ModuleInitializer]
        internal static void Initialize()
        {
            Root = Path.Combine(Path.GetTempPath(), "MiveDor.Cashier.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "local"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            // Environment.GetFolderPath gives "" for a folder that doesn't exist yet (the program
            // would then keep its data under the working directory).
            Directory.CreateDirectory(Path.Combine(Root, "local"));
            Directory.CreateDirectory(Path.Combine(Root, "config"));

            ConfigFile = Path.Combine(Root, "MiveDor.Cashier.UI.dll.config");
            new XDocument(new XElement("configuration", new XElement("appSettings"))).Save(ConfigFile);
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", ConfigFile);

            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                try
                {
                    Directory.Delete(Root, true);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            };
        }
    }
}
