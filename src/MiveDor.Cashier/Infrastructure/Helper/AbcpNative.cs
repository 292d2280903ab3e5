/*
 * Loads a native API library at runtime through kernel32 and forwards calls to its exported cdecl
 * functions by wrapping each export's address in a matching delegate. InitAPIDylib must run first:
 * it preloads every .dll in an architecture-specific dependency folder, then loads the API library
 * and keeps its handle in mDylibAPI, which each call method checks before anything else. Each call
 * method looks up its export by name on every call and passes the caller's callbacks straight
 * through to the library. Failures to load, find or run an export are reported by invoking the
 * finish callback with code 3 and sub-code "E69001" rather than by throwing. ZimIdInitTest differs
 * and reports every such failure as the string "{}".
 */
using System;
using System.Runtime.InteropServices;

namespace MiveDor.Cashier.Infrastructure.Helper
{
	public class AbcpNative
	{
		/// <summary>
		/// LoadLibrary and GetProcAddress return IntPtr.Zero on failure, and every caller below
		/// tests for that value rather than for an exception.
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);
		[DllImport("kernel32.dll")]
		private static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);
		[DllImport("kernel32.dll")]
		private static extern bool FreeLibrary(IntPtr hModule);

		/// <summary>
		/// The delegate types below must match the exports' cdecl signatures exactly; strings in
		/// them cross the boundary through the UTF8Marshaler custom marshaler named in each
		/// attribute.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void type_bp_api_set_isv_lan(
			int type);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void type_abcp_init(
			int seendId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string appId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string appVersion,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string json,
			AbcpNative.CallbackAbcpResponse process,
			AbcpNative.CallbackAbcpResponse finish);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void type_abcp_get_meta_info(
			int seendId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string appId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string json,
			AbcpNative.CallbackAbcpResponse process,
			AbcpNative.CallbackAbcpResponse finish);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void type_abcp_start_service(
			int seendId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string appId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string serviceCode,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string json,
			AbcpNative.CallbackAbcpResponse process,
			AbcpNative.CallbackAbcpResponse finish);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void type_abcp_stop_service(
			int seendId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string appId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string serviceCode,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string json,
			AbcpNative.CallbackAbcpResponse process,
			AbcpNative.CallbackAbcpResponse finish);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void type_abcp_zimid_init_for_test(
			int seendId, 
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string zimmetainfo,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string smileType,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string smileFlag,
			AbcpNative.CallbackAbcpString callback);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void type_abcp_call(
			int seendId, 
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string appId, 
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string callMethod,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string json, 
			AbcpNative.CallbackAbcpResponse process,
			AbcpNative.CallbackAbcpResponse finish);

		/// <summary>
		/// Shared result shape: the wrappers use this same type for their local failure reports,
		/// filling code, subCode and subMsg and leaving result empty.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void CallbackAbcpResponse(
			int seedId,
			int code, 
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string subCode,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string subMsg,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string result);

		/// <summary>
		/// Used only by ZimIdInitTest, whose failures are reported as a bare string result.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void CallbackAbcpString(
			int seedId,
			[MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "MiveDor.Cashier.Infrastructure.Helper.UTF8Marshaler")] string result);

		/// <summary>
		/// Stays IntPtr.Zero until InitAPIDylib loads the API library; while it is zero, every call
		/// method fails immediately without touching GetProcAddress.
		/// </summary>
		private IntPtr mDylibAPI = IntPtr.Zero;
		/// <summary>
		/// Kept only so that error messages can name the library that was requested.
		/// </summary>
		private string mDylibFile = "";

		private string PathFolderSysDepends()
		{
			string ret = "";
			// Chooses the folder by process bitness, so a 64-bit process with IntPtr.Size 8 gets
			// the x64 folder; any other size returns "", which Directory.Exists rejects, so the
			// dependency preload is skipped.
			if (IntPtr.Size == 4)
			{
				ret = "C:/opt/sysOSLibs/x86/";
			}
			else if (IntPtr.Size == 8)
			{
				ret = "C:/opt/sysOSLibs/x64/";
			}
			return ret;
		}

		/// <summary>
		/// The process-wide current directory is switched to the dependency folder while loading,
		/// because LoadLibrary searches the current directory when it resolves a library's own
		/// dependencies.
		/// </summary>
		public void InitAPIDylib(string dylib)
		{
			mDylibFile = dylib;
			string path = this.PathFolderSysDepends();
			// for dependence dylib
			string saveCurDir = System.IO.Directory.GetCurrentDirectory();
			if (System.IO.Directory.Exists(path))
			{
				System.IO.Directory.SetCurrentDirectory(path);
				// Files load in enumeration order; a failed load is only logged and does not stop
				// the loop, and the returned handles are not kept.
				foreach (string eachFile in System.IO.Directory.EnumerateFiles(path))
				{
					if (System.IO.Path.GetExtension(eachFile) != ".dll")
					{
						System.Console.WriteLine("### NOT dylib file! [{0}]", eachFile);
						continue;
					}
					// Preloading puts these libraries into the process before the API library is
					// loaded, so its imports can bind to them.
					if (AbcpNative.LoadLibrary(eachFile) == IntPtr.Zero)
					{
						System.Console.WriteLine("### LoadLibrary failed! [{0}]", eachFile);
					}
				}
			}
			// for api dylib
			if (System.IO.File.Exists(dylib))
			{
				// Because the current directory is still the dependency folder here when that
				// folder exists, a relative dylib path is checked and loaded relative to that
				// folder, not the caller's directory; a failed load leaves mDylibAPI at zero.
				mDylibAPI = AbcpNative.LoadLibrary(dylib);
			}
			else
			{
				// If the file is missing, mDylibAPI is left unchanged, so a handle from an earlier
				// call is kept while mDylibFile already names the new file.
				System.Console.WriteLine("### ERROR: NO API lib file to load! [{0}]", dylib);
			}
			// Restores the caller's directory so later relative paths in the process resolve as
			// before.
			System.IO.Directory.SetCurrentDirectory(saveCurDir);
		}

		/// <summary>
		/// Runs two exports in order: the optional bp_api_set_isv_lan first, then the required
		/// abcp_init.
		/// </summary>
		public void BPCallInit(int seendId, string appId, string appVersion, string json, AbcpNative.CallbackAbcpResponse process, AbcpNative.CallbackAbcpResponse finish)
		{
			if (this.mDylibAPI == IntPtr.Zero)
			{
				string info = "[api] load failed! libFile=" + this.mDylibFile;
				// On this error path finish runs synchronously before the method returns, with
				// code 3, sub-code "E69001", the message as subMsg and an empty result.
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			try
			{
				// This export is optional: if it is absent, or if calling it throws a
				// SystemException, initialisation still goes on to abcp_init.
				IntPtr ptr = AbcpNative.GetProcAddress(this.mDylibAPI, "bp_api_set_isv_lan");
				if (ptr != IntPtr.Zero)
				{
					type_bp_api_set_isv_lan api = (type_bp_api_set_isv_lan)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ptr, typeof(type_bp_api_set_isv_lan));
					api(1);
				}
			}
			catch (SystemException)
			{

			}
			IntPtr mPtr = AbcpNative.GetProcAddress(this.mDylibAPI, "abcp_init");
			if (mPtr == IntPtr.Zero)
			{
				string info = "[api] abcp_init NOT exist! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			try
			{
				type_abcp_init api = (type_abcp_init)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(mPtr, typeof(type_abcp_init));
				// The caller's process and finish delegates are handed to the library unchanged,
				// so the library reports progress and completion through them.
				api(seendId, appId, appVersion, json, process, finish);
			}
			catch (SystemException e)
			{
				// Only exceptions derived from SystemException, such as marshaling failures, are
				// turned into a finish report; other exception types propagate to the caller.
				string info = "[api] abcp_init run exception!" + e.ToString();
				System.Console.Out.WriteLine("[{0}:{1}] ", "func", info);
				finish(seendId, 3, "E69001", info, "");
			}
		}

		/// <summary>
		/// Same pattern as BPCallInit without the optional first export: check the handle, resolve
		/// abcp_get_meta_info, invoke it, and map each failure to finish with "E69001".
		/// </summary>
		public void BPGetMetaInfo(int seendId, string appId, string json, AbcpNative.CallbackAbcpResponse process, AbcpNative.CallbackAbcpResponse finish)
		{
			if (this.mDylibAPI == IntPtr.Zero)
			{
				string info = "[api] load failed! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			IntPtr mPtr = AbcpNative.GetProcAddress(this.mDylibAPI, "abcp_get_meta_info");
			if (mPtr == IntPtr.Zero)
			{
				string info = "[api] abcp_get_meta_info NOT exist! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			try
			{
				type_abcp_get_meta_info api = (type_abcp_get_meta_info)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(mPtr, typeof(type_abcp_get_meta_info));
				api(seendId, appId, json, process, finish);
			}
			catch (SystemException e)
			{
				string info = "[api] abcp_get_meta_info run exception!" + e.ToString();
				System.Console.Out.WriteLine("[{0}:{1}] ", "func", info);
				finish(seendId, 3, "E69001", info, "");
			}
		}

		/// <summary>
		/// Resolves abcp_start_service on every call, so a missing export is reported per call
		/// through finish rather than once at load time.
		/// </summary>
		public void BPStartService(int seendId, string appId, string serviceCode, string json, AbcpNative.CallbackAbcpResponse process, AbcpNative.CallbackAbcpResponse finish)
		{
			if (this.mDylibAPI == IntPtr.Zero)
			{
				string info = "[api] load failed! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			// Lookup happens after the handle check, because GetProcAddress needs the handle of a
			// loaded module.
			IntPtr mPtr = AbcpNative.GetProcAddress(this.mDylibAPI, "abcp_start_service");
			if (mPtr == IntPtr.Zero)
			{
				string info = "[api] abcp_start_service NOT exist! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			try
			{
				type_abcp_start_service api = (type_abcp_start_service)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(mPtr, typeof(type_abcp_start_service));
				api(seendId, appId, serviceCode, json, process, finish);
			}
			catch (SystemException e)
			{
				string info = "[api] abcp_start_service run exception!" + e.ToString();
				System.Console.Out.WriteLine("[{0}:{1}] ", "func", info);
				finish(seendId, 3, "E69001", info, "");
			}
		}

		/// <summary>
		/// Mirrors BPStartService with the abcp_stop_service export and the same argument order.
		/// </summary>
		public void BPStopService(int seendId, string appId, string serviceCode, string json, AbcpNative.CallbackAbcpResponse process, AbcpNative.CallbackAbcpResponse finish)
		{
			if (this.mDylibAPI == IntPtr.Zero)
			{
				string info = "[api] load failed! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			IntPtr mPtr = AbcpNative.GetProcAddress(this.mDylibAPI, "abcp_stop_service");
			if (mPtr == IntPtr.Zero)
			{
				string info = "[api] abcp_stop_service NOT exist! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			try
			{
				type_abcp_stop_service api = (type_abcp_stop_service)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(mPtr, typeof(type_abcp_stop_service));
				api(seendId, appId, serviceCode, json, process, finish);
			}
			catch (SystemException e)
			{
				string info = "[api] abcp_stop_service run exception!" + e.ToString();
				System.Console.Out.WriteLine("[{0}:{1}] ", "func", info);
  				finish(seendId, 3, "E69001", info, "");
			}
		}

		/// <summary>
		/// Unlike the BP methods, every failure here, whether the library is not loaded, the export
		/// is absent or the call throws, yields the callback with "{}" and the caller's id, so
		/// callers cannot tell the cases apart from the result alone.
		/// </summary>
		public void ZimIdInitTest(int seendId, string zimmetainfo, string smileType, string smileFlag, AbcpNative.CallbackAbcpString callback)
		{
			if (this.mDylibAPI == IntPtr.Zero)
			{
				// The same id is echoed back so a caller matching callbacks by id still receives
				// an answer.
				callback(seendId, "{}");
				return;
			}
			IntPtr mPtr = AbcpNative.GetProcAddress(this.mDylibAPI, "abcp_zimid_init_for_test");
			if (mPtr == IntPtr.Zero)
			{
				callback(seendId, "{}");
				return;
			}
			try
			{
				type_abcp_zimid_init_for_test api = (type_abcp_zimid_init_for_test)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(mPtr, typeof(type_abcp_zimid_init_for_test));
				api(seendId, zimmetainfo, smileType, smileFlag, callback);
			}
			catch (SystemException e)
			{
				string info = "[api] abcp_zimid_init_for_test run exception!" + e.ToString();
				System.Console.Out.WriteLine("[{0}:{1}] ", "func", info);
				callback(seendId, "{}");
			}
		}
		/// <summary>
		/// Uses the generic abcp_call export with the fixed method name "SubscribeEvent", so
		/// subscribing and unsubscribing share one export and differ only by that string.
		/// </summary>
		public void BPSubscribeEvent(int seendId, string appId, string json, AbcpNative.CallbackAbcpResponse process, AbcpNative.CallbackAbcpResponse finish)
		{
			if (this.mDylibAPI == IntPtr.Zero)
			{
				string info = "[api] load failed! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			IntPtr mPtr = AbcpNative.GetProcAddress(this.mDylibAPI, "abcp_call");
			if (mPtr == IntPtr.Zero)
			{
				string info = "[api] abcp_call NOT exist! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			try
			{
				type_abcp_call api = (type_abcp_call)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(mPtr, typeof(type_abcp_call));
				api(seendId, appId, "SubscribeEvent", json, process, finish);
			}
			catch (SystemException e)
			{
				// The method name is added to the message so that a failure in the shared
				// abcp_call export shows which wrapper hit it.
				string info = "[api] abcp_call(BPSubscribeEvent) run exception!" + e.ToString();
				System.Console.Out.WriteLine("[{0}:{1}] ", "func", info);
				finish(seendId, 3, "E69001", info, "");
			}
		}
		/// <summary>
		/// Identical to BPSubscribeEvent except for the method name "UnsubscribeEvent" passed to
		/// abcp_call.
		/// </summary>
		public void BPUnsubscribeEvent(int seendId, string appId, string json, AbcpNative.CallbackAbcpResponse process, AbcpNative.CallbackAbcpResponse finish)
		{
			if (this.mDylibAPI == IntPtr.Zero)
			{
				string info = "[api] load failed! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			// Each wrapper resolves abcp_call on its own, so one wrapper's lookup result does not
			// affect the other.
			IntPtr mPtr = AbcpNative.GetProcAddress(this.mDylibAPI, "abcp_call");
			if (mPtr == IntPtr.Zero)
			{
				string info = "[api] abcp_call NOT exist! libFile=" + this.mDylibFile;
				finish(seendId, 3, "E69001", info, "");
				return;
			}
			try
			{
				type_abcp_call api = (type_abcp_call)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(mPtr, typeof(type_abcp_call));
				api(seendId, appId, "UnsubscribeEvent", json, process, finish);
			}
			catch (SystemException e)
			{
				string info = "[api] abcp_call(BPUnsubscribeEvent) run exception!" + e.ToString();
				System.Console.Out.WriteLine("[{0}:{1}] ", "func", info);
				finish(seendId, 3, "E69001", info, "");
			}
		}


	}
}
