/*
 * Returns the current user's roaming AppData folder. When the special-folder lookup comes back
 * empty, it falls back to the AppData value under the user's Explorer shell folders registry key.
 */
using System;
using Microsoft.Win32;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public class PathHelper
    {
        public static string ApplicationData()
        {
            var appliactionDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            if (!string.IsNullOrEmpty(appliactionDataPath))
            {
                return appliactionDataPath;
            }

            return OpenRegistryPath(Registry.CurrentUser,
                "/software/microsoft/windows/currentversion/explorer/shell folders")
                .GetValue("AppData").ToString();
        }

        private static RegistryKey OpenRegistryPath(RegistryKey root, string s)
        {
            // Drops the leading "/" and adds a trailing one, then opens each segment read-only in
            // turn; e.g. "/a/b" becomes "a/b/", which opens a and then b.
            s = s.Remove(0, 1) + "/";
            while (s.IndexOf("/") != -1)
            {
                root = root.OpenSubKey(s.Substring(0, s.IndexOf("/")));
                s = s.Remove(0, s.IndexOf("/") + 1);
            }
            return root;
        }
    }
}
