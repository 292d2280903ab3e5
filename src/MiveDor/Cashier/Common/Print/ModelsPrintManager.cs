/*
 * Forwards CanPrint and DoPrint on a ticket to a print manager loaded at run time. An uncached
 * lookup loads the named assembly, reads its static Instance and the requested MethodInfo, then
 * keeps both in fields for later calls. Callers go through the lazily created Instance of this
 * class, so the cached lookup is shared by all of them.
 */
using System;
using System.Reflection;

namespace MiveDor.Cashier.Common.Print
{
    /// <summary>
    /// Calls PrintManager in the MiveDor.Cashier.Print assembly through reflection, so this
    /// assembly needs no compile-time reference to it.
    /// </summary>
    public class ModelsPrintManager
    {
        public static ModelsPrintManager Instance
        {
            get
            {
                return _lazyInstance.Value;
            }
        }

        /// <summary>
        /// Lazy in its default mode creates the object once, even when threads race on first
        /// access.
        /// </summary>
        private static readonly Lazy<ModelsPrintManager> _lazyInstance = new Lazy<ModelsPrintManager>(() =>
        {
            return new ModelsPrintManager();
        });

        /// <summary>
        /// 适配打印机
        /// </summary>
        public bool CanPrint(TicketBase ticket)
        {
            return (bool)GetPrintManagerMethod("CanPrint").Invoke(singletonInstance, new Object[] { ticket });
        }
        private object singletonInstance;
        private MethodInfo CanPrintMethod;
        private MethodInfo DoPrintPrintMethod;
        private MethodInfo GetPrintManagerMethod(string methodName)
        {
            // The cache is used only after singletonInstance and CanPrintMethod are both set;
            // until CanPrint has been resolved, each DoPrint call repeats the full reflection
            // lookup.
            if (singletonInstance != null && CanPrintMethod != null)
            {
                if (methodName.Equals("CanPrint") && CanPrintMethod != null)
                {
                    return CanPrintMethod;
                }
                if (methodName.Equals("DoPrint") && this.DoPrintPrintMethod != null)
                {
                    return DoPrintPrintMethod;
                }
            }
            Type type = Assembly
                .Load("MiveDor.Cashier.Print")
                .GetType("MiveDor.Cashier.Print.PrintManager");

            FieldInfo singletonInstanceField = type.GetField("Instance",
                                                        BindingFlags.Static | BindingFlags.Public);
            // A public static field named Instance is tried first; if it is absent or null, a
            // public static property of that name is read instead.
            singletonInstance = singletonInstanceField?.GetValue(null);
            if (singletonInstance == null)
            {
                PropertyInfo singletonInstanceProperty = type.GetProperty("Instance",
                                                        BindingFlags.Static | BindingFlags.Public);
                singletonInstance = singletonInstanceProperty.GetValue(null);
            }

            MethodInfo method = type.GetMethod(methodName);
            if (methodName.Equals("CanPrint"))
            {
                CanPrintMethod = method;
            }
            else if (methodName.Equals("DoPrint"))
            {
                DoPrintPrintMethod = method;
            }
            return method;
        }


        /// <summary>
        /// 打印
        /// </summary>
        public Tuple<bool, string> DoPrint(TicketBase ticket, bool isAsync = true)
        {
            // Arguments are passed as ticket then isAsync, the order in which the target method
            // receives them.
            return (Tuple<bool, string>)GetPrintManagerMethod("DoPrint").Invoke(singletonInstance,
                new Object[] { ticket, isAsync });
        }
    }
}
