/*
 * Stores, reads and deletes generic credentials in the Windows Credential Manager through the
 * advapi32 imports in Win32Func. The secret is written as UTF-16 bytes and read back by halving
 * the blob's byte count, so a value written by AddCredential comes back unchanged from
 * QueryCredential. The helper keeps no state, and each call opens and releases its own native
 * memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// Windows凭据管理器（普通凭据）的读写
    /// </summary>
    public class CredentialHelper
    {
        /// <summary>
        /// 读取凭据，不存在时返回各项为空的凭据
        /// </summary>
        public Win32Func.Credential QueryCredential(string target)
        {
            // TargetName is set up front, so a failed read still returns the requested target,
            // with UserName and CredentialBlob left null.
            var result = new Win32Func.Credential { TargetName = target };
            // Any CredRead failure ends up here, including when no generic credential exists for
            // target.
            if (!Win32Func.CredRead(target, Win32Func.CRED_TYPE_GENERIC, 0, out var ptr))
            {
                return result;
            }

            try
            {
                var native = Marshal.PtrToStructure<Win32Func.NativeCredential>(ptr);
                result.UserName = native.UserName;
                if (native.CredentialBlob != IntPtr.Zero && native.CredentialBlobSize > 0)
                {
                    // The blob size is in bytes and the secret is UTF-16, so 10 bytes give 5
                    // characters.
                    result.CredentialBlob = Marshal.PtrToStringUni(native.CredentialBlob, (int)native.CredentialBlobSize / 2);
                }
            }
            finally
            {
                // CredRead allocated this buffer, and it must go back through CredFree whether or
                // not the copy above threw.
                Win32Func.CredFree(ptr);
            }
            return result;
        }

        /// <summary>
        /// 写入凭据（已存在时覆盖）
        /// </summary>
        public bool AddCredential(string target, string userName, string secret)
        {
            // A null secret becomes an empty string, which stores a zero-length blob.
            var bytes = Encoding.Unicode.GetBytes(secret ?? string.Empty);
            var blob = Marshal.AllocHGlobal(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, blob, bytes.Length);
                var native = new Win32Func.NativeCredential
                {
                    Type = Win32Func.CRED_TYPE_GENERIC,
                    TargetName = target,
                    UserName = userName,
                    CredentialBlob = blob,
                    CredentialBlobSize = (uint)bytes.Length,
                    Persist = Win32Func.CRED_PERSIST_LOCAL_MACHINE
                };
                // The blob stays allocated until CredWrite returns, and is only freed in the
                // finally block after that.
                return Win32Func.CredWrite(ref native, 0);
            }
            finally
            {
                Marshal.FreeHGlobal(blob);
            }
        }

        /// <summary>
        /// 删除凭据
        /// </summary>
        public bool DeleteCredential(string target)
        {
            return Win32Func.CredDelete(target, Win32Func.CRED_TYPE_GENERIC, 0);
        }
    }
}
