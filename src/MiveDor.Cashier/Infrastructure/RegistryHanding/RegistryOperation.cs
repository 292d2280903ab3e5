/*
 * Reads and writes string values under one fixed key in HKEY_LOCAL_MACHINE, choosing the 64-bit or
 * 32-bit registry view to match the operating system. Both methods open the key writable and
 * create it when absent, and both pass any exception to the shared ExceptionHandler instead of
 * throwing.
 */
using Microsoft.Win32;
using NLog;
using System;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Infrastructure.RegistryHanding
{
  /// <summary>
  /// 注册表
  /// </summary>
  public class RegistryOperation
  {
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public static string GetRegistData(string name)
    {
      var value = "";
      try
      {
        // On a 64-bit OS the 64-bit view is opened explicitly, so a 32-bit process is not
        // redirected to the WOW6432Node copy of the key.
        var registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
        var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
        var registry = registryKey.OpenSubKey("SOFTWARE\\Evvelix\\POS", true);
        if (registry == null)
        {
          // Even a read creates the key when it is missing, which needs write access to HKLM.
          registry = registryKey.CreateSubKey("SOFTWARE\\Evvelix\\POS");
        }

        value = registry.GetValue(name).ToStringEx();
      }
      catch (Exception e)
      {
        ExceptionHandling.ExceptionHandler.Handle(e, "读取注册表异常");
      }

      // When opening or reading throws, the initial empty value is returned.
      return value;
    }

    public static void WriteRegedit(string name, string tovalue)
    {
      try
      {
        var registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
        var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
        var registry = registryKey.OpenSubKey("SOFTWARE\\Evvelix\\POS", true);
        if (registry == null)
        {
          registry = registryKey.CreateSubKey("SOFTWARE\\Evvelix\\POS");
        }

        // A string argument is stored as a string value.
        registry.SetValue(name, tovalue);
      }
      catch (Exception e)
      {
        ExceptionHandling.ExceptionHandler.Handle(e, "写入注册表异常");
      }
    }
  }
}
