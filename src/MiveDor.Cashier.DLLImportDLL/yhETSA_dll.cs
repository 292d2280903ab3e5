/*
 * Declares static P/Invoke bindings to the native library dll/EHEScale.dll, covering
 * initialization on a named port, shutdown, zeroing, taring, and reading tare, flags and weight.
 * Every import uses Cdecl, so the caller clears the stack after each call, and results pass back
 * unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.DLL.ImportDLL
{
    public class yhETSA_dll
    {
        /// <summary>
        /// The port name is converted to a null-terminated ANSI char* for the call.
        /// </summary>
        [DllImport("dll/EHEScale.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int etsa_init_normal(string com);
        [DllImport("dll/EHEScale.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void etsa_exit();
        [DllImport("dll/EHEScale.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int etsa_zero();
        [DllImport("dll/EHEScale.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int etsa_tare();
        [DllImport("dll/EHEScale.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int etsa_set_tare(UInt32 weight);
        [DllImport("dll/EHEScale.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int etsa_get_tare();
        [DllImport("dll/EHEScale.dll",  CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 etsa_get_flag_and_weight();
        [DllImport("dll/EHEScale.dll",  CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32   etsa_get_flags();
        [DllImport("dll/EHEScale.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32   etsa_get_weight();
    }
}
