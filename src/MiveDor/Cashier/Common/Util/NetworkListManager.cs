/*
 * Declares COM interop types for the Windows Network List Manager: a sink interface that receives
 * connectivity changes, a connection interface for querying state and ids, and the
 * NLM_CONNECTIVITY flag set. The Guid on each interface binds it to its Windows counterpart, so
 * those values must stay as they are.
 */
using MiveDor.Cashier.Common.Enums;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.Common.Util
{
    // Use the InterfaceIsIUnknown interface type to receive IUnknown instead of IDispatch.
    [Guid("DCB00001-570F-4A9B-8D69-199FDBA5723B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    internal interface INetworkListManagerEvents
    {
        /// <summary>
        /// The argument is a combination of NLM_CONNECTIVITY flags, not a single state.
        /// </summary>
        void ConnectivityChanged([In] NLM_CONNECTIVITY newConnectivity);
    }

    [Guid("DCB00005-570F-4A9B-8D69-199FDBA5723B")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    internal interface INetworkConnection
    {
        /// <summary>
        /// For a ComImport interface, calls go through the native vtable by slot, so member order
        /// here must match the native interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        INetwork GetNetwork();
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
        Guid GetConnectionId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetAdapterId();
    }

    [Flags]
    public enum NLM_CONNECTIVITY
    {
        /// <summary>
        /// DISCONNECTED is 0, so test it by equality; HasFlag with 0 is always true.
        /// </summary>
        NLM_CONNECTIVITY_DISCONNECTED = 0,
        NLM_CONNECTIVITY_IPV4_NOTRAFFIC = 1,
        NLM_CONNECTIVITY_IPV6_NOTRAFFIC = 2,
        NLM_CONNECTIVITY_IPV4_SUBNET = 0x10,
        /// <summary>
        /// Flags combine across protocols; for example 0x40 | 0x2 = 0x42 means IPv4 reaches the
        /// internet while IPv6 has no traffic.
        /// </summary>
        NLM_CONNECTIVITY_IPV4_LOCALNETWORK = 0x20,
        NLM_CONNECTIVITY_IPV4_INTERNET = 0x40,
        NLM_CONNECTIVITY_IPV6_SUBNET = 0x100,
        NLM_CONNECTIVITY_IPV6_LOCALNETWORK = 0x200,
        NLM_CONNECTIVITY_IPV6_INTERNET = 0x400,
    }
}
