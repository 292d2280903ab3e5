/*
 * Declares the Win32 structures, constants and functions this layer calls: setting the system
 * clock, locking the workstation, and reading, writing, deleting and freeing Credential Manager
 * entries. The structs use sequential layout, so their field order must match the native
 * definitions. The credential imports bind to the Unicode "W" entry points to match the UTF-16
 * string fields in NativeCredential.
 */
using System;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// Windows系统函数
    /// </summary>
    public static class Win32Func
    {
        /// <summary>
        /// Eight 16-bit fields in the native SYSTEMTIME order. Moving a field would give
        /// SetLocalTime the wrong date parts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SystemTime
        {
            public ushort year;
            public ushort month;
            public ushort dayOfWeek;
            public ushort day;
            public ushort hour;
            public ushort minute;
            public ushort second;
            public ushort milliseconds;
        }

        /// <summary>
        /// 凭据管理器中的一条凭据，未找到时各项为空
        /// </summary>
        public class Credential
        {
            public string TargetName { get; set; }

            public string UserName { get; set; }

            public string CredentialBlob { get; set; }
        }

        /// <summary>
        /// Mirrors the native CREDENTIALW layout. The string fields are marshaled as UTF-16
        /// pointers, and the blob is a raw pointer with its size in bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct NativeCredential
        {
            public uint Flags;
            public uint Type;
            public string TargetName;
            public string Comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public uint CredentialBlobSize;
            public IntPtr CredentialBlob;
            public uint Persist;
            public uint AttributeCount;
            public IntPtr Attributes;
            public string TargetAlias;
            public string UserName;
        }

        /// <summary>
        /// Generic credential type, which all three CredentialHelper operations pass.
        /// </summary>
        internal const uint CRED_TYPE_GENERIC = 1;
        /// <summary>
        /// Persist mode that keeps the credential across logon sessions on this computer.
        /// </summary>
        internal const uint CRED_PERSIST_LOCAL_MACHINE = 2;

        /// <summary>
        /// SetLastError lets callers read the failure code with Marshal.GetLastWin32Error after a
        /// false return.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetLocalTime(ref SystemTime time);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool LockWorkStation();

        /// <summary>
        /// On success the out pointer refers to memory the system allocated, and it has to be
        /// released with CredFree.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CredRead(string target, uint type, int reservedFlag, out IntPtr credentialPtr);

        [DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CredWrite(ref NativeCredential credential, uint flags);

        [DllImport("advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CredDelete(string target, uint type, int flags);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern void CredFree(IntPtr buffer);
    }
}
