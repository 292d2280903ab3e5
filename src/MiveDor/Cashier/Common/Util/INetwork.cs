/*
 * Declares the COM INetwork interface of Windows Network List Manager so managed code can call a
 * network object's methods, each member bound to the native slot at the same position. Names and
 * descriptions cross as BSTR strings, and GetConnectivity returns the NLM_CONNECTIVITY flags that
 * NetworkMonitorManger also uses.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// Network List Manager的网络接口（netlistmgr.h的INetwork），成员顺序须与原生vtable一致
    /// </summary>
    [Guid("DCB00002-570F-4A9B-8D69-199FDBA5723B")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    internal interface INetwork
    {
        /// <summary>
        /// InternalCall together with ComImport makes the runtime route each call through the COM
        /// vtable rather than a managed body.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string szNetworkNewName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDescription();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDescription([In, MarshalAs(UnmanagedType.BStr)] string szDescription);

        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetNetworkId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetDomainType();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetworkConnections();

        /// <summary>
        /// The four values are the low and high halves of two FILETIME values, for when the network
        /// was created and last connected.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimeCreatedAndConnected(out uint pdwLowDateTimeCreated, out uint pdwHighDateTimeCreated,
            out uint pdwLowDateTimeConnected, out uint pdwHighDateTimeConnected);

        /// <summary>
        /// Property getters also take vtable slots, in the order they are declared here, so moving
        /// one shifts every later member.
        /// </summary>
        bool IsConnectedToInternet
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        bool IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        NLM_CONNECTIVITY GetConnectivity();

        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetCategory();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCategory([In] int newCategory);
    }
}
