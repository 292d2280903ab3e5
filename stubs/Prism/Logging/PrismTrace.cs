// Stand-in for Prism (Prism.Core): Prism.Logging, where the stand-in reports what fails without a
// caller to tell (a navigation without callback, a module assembly that does not load).
using System;
using System.Diagnostics;

namespace Prism.Logging
{
    internal static class PrismTrace
    {
        public static void Error(string message, Exception exception)
        {
            Trace.TraceError("Prism: {0}: {1}", message, exception);
        }
    }
}
