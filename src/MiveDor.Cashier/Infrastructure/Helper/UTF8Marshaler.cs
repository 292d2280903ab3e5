/*
 * Custom P/Invoke marshaler for UTF-8 strings. Managed strings are copied into new zero-terminated
 * UTF-8 buffers, and native pointers are read back as UTF-8. One shared instance serves every
 * call. It records the buffers it allocates, so cleanup frees only those and leaves native-owned
 * pointers alone.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// AbcpNative的字符串参数按UTF-8以0结尾传给原生库，原生库回调的UTF-8字符串转回托管字符串
    /// </summary>
    public class UTF8Marshaler : ICustomMarshaler
    {
        /// <summary>
        /// A single instance is shared, which is why the allocation set below must handle
        /// concurrent calls.
        /// </summary>
        private static readonly UTF8Marshaler Instance = new UTF8Marshaler();

        /// <summary>
        /// 本类分配的原生内存；原生库传入(回调)的内存归原生库所有，不在这里释放
        /// </summary>
        private readonly ConcurrentDictionary<IntPtr, byte> _allocated = new ConcurrentDictionary<IntPtr, byte>();

        /// <summary>
        /// The interop runtime calls this to get the marshaler. The cookie is ignored.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return Instance;
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            if (managedObj == null)
            {
                return IntPtr.Zero;
            }
            byte[] bytes = Encoding.UTF8.GetBytes((string)managedObj);
            // The extra byte holds the terminating zero, so "é" (2 UTF-8 bytes) takes a 3-byte
            // buffer.
            IntPtr ptr = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            Marshal.WriteByte(ptr, bytes.Length, 0);
            // Recording the pointer lets CleanUpNativeData tell this buffer apart from memory the
            // native library owns.
            _allocated[ptr] = 0;
            return ptr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return pNativeData == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(pNativeData);
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            // TryRemove both checks ownership and stops a second cleanup call from freeing the
            // same pointer twice.
            if (pNativeData != IntPtr.Zero && _allocated.TryRemove(pNativeData, out _))
            {
                Marshal.FreeHGlobal(pNativeData);
            }
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        public int GetNativeDataSize()
        {
            return -1;
        }
    }
}
