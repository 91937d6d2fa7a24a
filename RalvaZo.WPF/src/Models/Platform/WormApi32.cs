/*
 * Wraps a native WORM storage library through P/Invoke. WormAccess opens a native context for a
 * drive in its constructor, and its wrappers read that context through a property that throws once
 * it is zero. Most native return codes go through ThrowIfResultError. A transaction runs as start,
 * an optional update and finish. Each step gets its own native response object, which
 * WormTransactionResponse allocates and frees, and its values are copied into an immutable
 * WormTransactionResponseInfo before it is freed. Disposing WormAccess disposes its info object
 * and releases the context once.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace RalvaZo.WPF.Models.Platform {
	/// <summary>
	/// Holds the library file name that every DllImport in this file refers to.
	/// </summary>
	public class WormApi32 {
		public const string cDll = "WormAPI32.dll";
	}
	public class WormAccess : ADisposable {
		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_init")]
		private static extern int worm_init(out IntPtr worm_context, [MarshalAs(UnmanagedType.LPStr)] string mountPoint);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_cleanup")]
		private static extern int worm_cleanup(IntPtr worm_context);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_getVersion")]
		private static extern IntPtr worm_getVersion();

		/// <summary>
		/// Every wrapper reads the context through this getter, so a failed init or a disposed
		/// instance stops before any native call is made.
		/// </summary>
		internal IntPtr worm_context { get { (IntPtr.Zero == worm_context1).ThrowIfTrue("Worm context is null"); return worm_context1; } }
		private IntPtr worm_context1 = IntPtr.Zero;
		private readonly WormInfo info;
		/// <summary>
		/// The drive letter becomes a mount point such as "E:". If init reports an error, the
		/// constructor throws before the info object is created.
		/// </summary>
		public WormAccess(char driveletter) {
			var mountPoint = driveletter.ToString() + ':';
			var rcInit = worm_init(out worm_context1, mountPoint);
			ThrowIfResultError(rcInit);
			// The info object receives the raw context and is refreshed immediately, so it holds
			// data by the time the constructor returns.
			info = new WormInfo(worm_context);
			Info();
		}
		/// <summary>
		/// Refreshes the shared info instance each time and returns that same object rather than a
		/// new copy.
		/// </summary>
		public WormInfo Info() {
			info.Refresh();
			return info;
		}
		/// <summary>
		/// Static, so it can be read before any context is opened. The native pointer is read as an
		/// ANSI string.
		/// </summary>
		public static string Version { get => Marshal.PtrToStringAnsi(worm_getVersion());}

		private void ThrowIfResultError(int result) {
			result.ToWormError().Throw();
		}

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_tse_factoryReset")]
		private static extern int worm_tse_factoryReset(IntPtr context);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "worm_tse_setup")]
		private static extern int worm_tse_setup(IntPtr context, byte[] credentialSeed, int credentialSeedLength, byte[] adminPuk, int adminPukLength, byte[] adminPin, int adminPinLength,
			byte[] timeAdminPin, int timeAdminPinLength, string clientId);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_tse_decommission")]
		private static extern int worm_tse_decommission(IntPtr context);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "worm_tse_runSelfTest")]
		private static extern int worm_tse_runSelfTest(IntPtr context, string clientId);
		/// <summary>
		/// Signature for the chunk callback that worm_export_tar calls. Each call gets a native
		/// buffer pointer, its length and the callbackData pointer, which exportTar sets to zero.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int WormExportTarCallback(IntPtr chunk, uint chunkLength, IntPtr callbackData);
		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_export_tar")]
		private static extern int worm_export_tar(IntPtr context, WormExportTarCallback callback, IntPtr callbackData);

		/// <summary>
		/// Used by the string overloads of TseSetup and UserLogin when the caller passes a null or
		/// empty value.
		/// </summary>
		private const string DefaultCredentialSeed = "SwissbitSwissbit";
		private const string DefaultAdminPuk = "123456";
		private const string DefaultAdminPin = "12345";
		private const string DefaultTimeAdminPin = "98765";

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_user_login")]
		private static extern int worm_user_login(IntPtr worm_context, WormUserId id, byte[] pin, int pinLength, IntPtr remainingRetries);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_user_logout")]
		private static extern int worm_user_logout(IntPtr worm_context, WormUserId id);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_user_deriveInitialCredentials")]
		private static extern int worm_user_deriveInitialCredentials(IntPtr worm_context, StringBuilder credentialSeed, int credentialSeedLength, StringBuilder adminPuk, int adminPukLength,
			StringBuilder adminPin, int adminPinLength, StringBuilder timeAdminPin, int timeAdminPinLength);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_user_change_puk")]
		private static extern int worm_user_change_puk(IntPtr worm_context, byte[] adminPuk, int adminPukLength, byte[] newAdminPuk, int newAdminPukLength, ref int remainingRetries);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_user_change_pin")]
		private static extern int worm_user_change_pin(IntPtr worm_context, WormUserId userId, byte[] pin, int pinLength, byte[] newPin, int newPinLength, ref int remainingRetries);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_user_unblock")]
		private static extern int worm_user_unblock(IntPtr worm_context, WormUserId userId, byte[] puk, int pukLength, byte[] newPin, int newPinLength, ref int remainingRetries);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_tse_registerClient")]
		private static extern int worm_tse_registerClient(IntPtr worm_context, string clientId);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_tse_deregisterClient")]
		private static extern int worm_tse_deregisterClient(IntPtr worm_context, string clientId);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_tse_listRegisteredClients")]
		private static extern int worm_tse_listRegisteredClients(IntPtr worm_context, int toSkip, ref WormRegisteredClients wrc);


		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_tse_initialize")]
		private static extern int worm_tse_initialize(IntPtr worm_context);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_tse_updateTime")]
		private static extern int worm_tse_updateTime(IntPtr worm_context, ulong timestamp);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_transaction_start", CharSet = CharSet.Ansi)]
		private static extern int worm_transaction_start(IntPtr context, string clientId, byte[] processData, ulong processDataLength, string processType, IntPtr response);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_transaction_update", CharSet = CharSet.Ansi)]
		private static extern int worm_transaction_update(IntPtr context, string clientId, ulong transactionNumber, byte[] processData, ulong processDataLength, string processType, IntPtr response);

		[DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_transaction_finish", CharSet = CharSet.Ansi)]
		private static extern int worm_transaction_finish(IntPtr context, string clientId, ulong transactionNumber, byte[] processData, ulong processDataLength, string processType, IntPtr response);

		public static readonly DateTime Date19700101 = new DateTime(1970, 1, 1);

		public void TseFactoryReset() {
			var result = worm_tse_factoryReset(worm_context);
			ThrowIfResultError(result);
		}

		/// <summary>
		/// Passes each credential buffer together with its own length, since the native side
		/// receives raw bytes and not terminated strings.
		/// </summary>
		private void TseSetup(byte[] credentialSeed, byte[] adminPuk, byte[] adminPin, byte[] timeAdminPin, string clientId) {
			var result = worm_tse_setup(worm_context, credentialSeed, credentialSeed.Length,
				adminPuk, adminPuk.Length, adminPin, adminPin.Length, timeAdminPin, timeAdminPin.Length, clientId);
			ThrowIfResultError(result);
		}

		/// <summary>
		/// A self-test is attempted first inside Ex.Try, then each credential falls back to its
		/// default and is ASCII-encoded. The clientId is passed through unchanged.
		/// </summary>
		public void TseSetup(string credentialSeed, string adminPuk, string adminPin, string timeAdminPin, string clientId) {
			Ex.Try(() => TseRunSelfTest()); //no lo inicializamso aún ;)
			TseSetup(Encoding.ASCII.GetBytes(credentialSeed.UseIfNullOrEmpty(DefaultCredentialSeed)), Encoding.ASCII.GetBytes(adminPuk.UseIfNullOrEmpty(DefaultAdminPuk)),
				Encoding.ASCII.GetBytes(adminPin.UseIfNullOrEmpty(DefaultAdminPin)), Encoding.ASCII.GetBytes(timeAdminPin.UseIfNullOrEmpty(DefaultTimeAdminPin)), clientId);
		}

		/// <summary>
		/// Without a client id, the fixed name "UnknownClientId" is sent.
		/// </summary>
		public void TseRunSelfTest(string clientId = null) {
			var result = worm_tse_runSelfTest(worm_context, clientId.UseIfNullOrEmpty("UnknownClientId"));
			ThrowIfResultError(result);
		}

		public void TseDecommission() {
			var result = worm_tse_decommission(worm_context);
			ThrowIfResultError(result);
		}
		/// <summary>
		/// Walks the store from WormEntry.first through next() until null, collecting the entries
		/// in store order. An empty store yields an empty list.
		/// </summary>
		public List<WormEntry> exportWormStore() {
			var tmpADummyArray = new System.Collections.Generic.List<WormEntry>();
			for(var iterator = WormEntry.first(this); null != iterator; iterator = iterator.next())
				tmpADummyArray.Add(iterator);
			return tmpADummyArray;
		}
		/// <summary>
		/// The callback is handed straight to the native export together with a zero callbackData
		/// pointer.
		/// </summary>
		public void exportTar(WormExportTarCallback callback) {
			var rc = worm_export_tar(worm_context, callback, IntPtr.Zero);
			ThrowIfResultError(rc);
		}

		private void UserLogin(WormUserId id, byte[] pin) {
			// Passing IntPtr.Zero means the native side has no place to report remaining retries.
			var result = worm_user_login(worm_context, id, pin, pin.Length, IntPtr.Zero);
			ThrowIfResultError(result);
		}

		public void UserLogout(WormUserId id) {
			var result = worm_user_logout(worm_context, id);
			ThrowIfResultError(result);
		}

		/// <summary>
		/// A missing PIN falls back to the time-admin default for TimeAdmin, and to the admin
		/// default for any other user id.
		/// </summary>
		public void UserLogin(WormUserId id, string pin) {
			var blPin = Encoding.ASCII.GetBytes(pin.UseIfNullOrEmpty(WormUserId.TimeAdmin == id ? DefaultTimeAdminPin : DefaultAdminPin));
			UserLogin(id, blPin);
		}

		/// <summary>
		/// The native side writes the retry count through the ref argument. Because errors throw
		/// first, the count only reaches the caller after a successful call.
		/// </summary>
		private int ChangeAdminPuk(byte[] adminPuk, byte[] newAdminPuk) {
			var remainingRetries = 0;
			var result = worm_user_change_puk(worm_context,
				adminPuk, adminPuk.Length, newAdminPuk, newAdminPuk.Length, ref remainingRetries);
			ThrowIfResultError(result);
			return remainingRetries;
		}

		private int ChangeUserPin(WormUserId userId, byte[] pin, byte[] newPin) {
			var remainingRetries = 0;
			var result = worm_user_change_pin(worm_context, userId,
				pin, pin.Length, newPin, newPin.Length, ref remainingRetries);
			ThrowIfResultError(result);
			return remainingRetries;
		}

		private int UnblockUser(WormUserId userId, byte[] puk, byte[] newPin) {
			var remainingRetries = 0;
			var result = worm_user_unblock(worm_context,
				userId, puk, puk.Length, newPin, newPin.Length, ref remainingRetries);
			ThrowIfResultError(result);
			return remainingRetries;
		}

		/// <summary>
		/// Unlike TseSetup and UserLogin, these string overloads apply no defaults. A null argument
		/// makes Encoding.GetBytes throw ArgumentNullException.
		/// </summary>
		public int ChangeAdminPuk(string adminPuk, string newAdminPuk) {
			return ChangeAdminPuk(Encoding.ASCII.GetBytes(adminPuk), Encoding.ASCII.GetBytes(newAdminPuk));
		}

		public int ChangeUserPin(WormUserId userId, string pin, string newPin) {
			return ChangeUserPin(userId, Encoding.ASCII.GetBytes(pin), Encoding.ASCII.GetBytes(newPin));
		}

		public int UnblockUser(WormUserId userId, string adminPuk, string newPin) {
			return UnblockUser(userId, Encoding.ASCII.GetBytes(adminPuk), Encoding.ASCII.GetBytes(newPin));
		}

		public void RegisterClientId(string clientId) {
			var result = worm_tse_registerClient(worm_context, clientId);
			ThrowIfResultError(result);
		}

		public void DeregisterClientId(string clientId) {
			var result = worm_tse_deregisterClient(worm_context, clientId);
			ThrowIfResultError(result);
		}

		/// <summary>
		/// Asks for the list starting at index 0, so only what fits in one WormRegisteredClients
		/// struct (16 slots) is read.
		/// </summary>
		public List<string> ListClients() {
			var wrc = new WormRegisteredClients();
			var result = worm_tse_listRegisteredClients(worm_context, 0, ref wrc);
			var list = new List<string>();
			for(int i = 0; i < wrc.Amount; ++i) {
				// The struct has no array, so slot i is read by reflection on the field named
				// ClientId plus i. Amount 3 reads ClientId0 to ClientId2.
				var clientId = (string)wrc.GetType().GetField("ClientId" + i.ToString()).GetValue(wrc);
				list.Add(clientId);
			}
			return list;
		}

		/// <summary>
		/// Sends a fixed seed and its length. The output buffers are declared with lengths 6, 5 and
		/// 5, and an error return throws.
		/// </summary>
		public void DeriveInitialCredentials() {
			var seed = new StringBuilder();
			var puk = new StringBuilder();
			var pin = new StringBuilder();
			var timePin = new StringBuilder();
			var seedString = "NordazaClien111213t";
			seed.Append(seedString);
			var result = worm_user_deriveInitialCredentials(worm_context, seed, seed.Length, puk, 6, pin, 5, timePin, 5);
			ThrowIfResultError(result);
		}

		public void Initialize() {
			var result = worm_tse_initialize(worm_context);
			ThrowIfResultError(result);
		}

		/// <summary>
		/// Shifts the value by the current gap between UtcNow and Now. At UTC+2, local 12:00
		/// becomes 10:00. The gap is taken at call time, not at the date being converted.
		/// </summary>
		private DateTime ToUtcDateTime(DateTime dt) => new DateTime(dt.Ticks + DateTime.UtcNow.Ticks - DateTime.Now.Ticks);
		/// <summary>
		/// Whole seconds since 1970-01-01. The cast to ulong drops any fraction of a second.
		/// </summary>
		private ulong GetUtcTimestamp(DateTime dt) => (ulong) (ToUtcDateTime(dt) - Date19700101).TotalSeconds;

		/// <summary>
		/// Without an argument, the current local time is converted and sent.
		/// </summary>
		public void TseUpdateTime(DateTime? dt = null) {
			int result;
			result = worm_tse_updateTime(worm_context, GetUtcTimestamp(dt??DateTime.Now));
			ThrowIfResultError(result);
		}
		/// <summary>
		/// Pack 1 with sequential layout mirrors the native buffer byte for byte: an int count
		/// followed by 16 inline ANSI strings.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		private struct WormRegisteredClients {
			public int Amount;

			/// <summary>
			/// ByValTStr with SizeConst 31 reserves 31 chars including the terminator, so each id
			/// holds at most 30 characters.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId0;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId1;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId2;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId3;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId4;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId5;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId6;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId7;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId8;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId9;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId10;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId11;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId12;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId13;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId14;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
			public string ClientId15;
		}
		/// <summary>
		/// Every transaction step gets a fresh native response bound to the current context. The
		/// caller owns it and must dispose it.
		/// </summary>
		private WormTransactionResponse NewWormTransactionResponse() => new WormTransactionResponse(worm_context);
		/// <summary>
		/// The response is returned even after the call, so a thrown error leaves it undisposed.
		/// The response pointer is passed for the native side to fill.
		/// </summary>
		private WormTransactionResponse TransactionStart(string clientId, byte[] processData, string processType) {
			var response = NewWormTransactionResponse();
			var result = worm_transaction_start(worm_context, clientId, processData, (ulong)processData.Length, processType, response.ptr);
			ThrowIfResultError(result);
			return response;
		}
		private WormTransactionResponse TransactionUpdate(string clientId, ulong transactionNumber, byte[] processData, string processType) {
			var response = NewWormTransactionResponse();
			var result = worm_transaction_update(worm_context, clientId, transactionNumber, processData, (ulong)processData.Length, processType, response.ptr);
			ThrowIfResultError(result);
			return response;
		}
		private WormTransactionResponse TransactionFinish(string clientId, ulong transactionNumber, byte[] processData, string processType) {
			var response = NewWormTransactionResponse();
			var result = worm_transaction_finish(worm_context, clientId, transactionNumber, processData, (ulong)processData.Length, processType, response.ptr);
			ThrowIfResultError(result);
			return response;
		}
		/// <summary>
		/// Null or empty text becomes a zero-length payload. Anything else is sent as UTF-8.
		/// </summary>
		private byte[] GetTransactionBytes(string s) => string.IsNullOrEmpty(s) ? new byte[0] : Encoding.UTF8.GetBytes(s);
		/// <summary>
		/// Start is outside the try, so if it throws, neither update nor finish runs. Once start
		/// succeeds, finish always runs with start's transaction number, even when update throws.
		/// An empty taUpdate skips the update step, leaving rspUpdate null.
		/// </summary>
		public WormTransactionInfo Transaction(string clientId, string processType, string taStart, string taUpdate, string taFinish) {
			WormTransactionResponseInfo rspStart = null;
			WormTransactionResponseInfo rspUpdate = null;
			WormTransactionResponseInfo rspFinnish = null;
			using(var rsp = TransactionStart(clientId, GetTransactionBytes(taStart), processType)) {
				rspStart = rsp.GetResponseInfo(this); //el info consulta algo de Worm, como el signatureCounter. Es preferible traerlo mientras existe
			}
			try {
				if(!string.IsNullOrEmpty(taUpdate))
					using(var rsp = TransactionUpdate(clientId, rspStart.TransactionNumber, GetTransactionBytes(taUpdate), processType))
						rspUpdate = rsp.GetResponseInfo(this);
			}finally {
				// Finish runs in the finally block, so a started transaction is closed even if the
				// update step fails.
				using(var rsp = TransactionFinish(clientId, rspStart.TransactionNumber, GetTransactionBytes(taFinish), processType))
					rspFinnish = rsp.GetResponseInfo(this);
			}
			return new WormTransactionInfo(rspStart, rspUpdate, rspFinnish);
		}

		/// <summary>
		/// The info object is disposed first. The context is then cleaned up only when non-zero and
		/// zeroed, so a second dispose does nothing native.
		/// </summary>
		protected override void OnDisposing(bool isDisposingManagedResources) {
			info?.Dispose();
			if(worm_context1 != IntPtr.Zero) {
				worm_cleanup(worm_context1);
				worm_context1 = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Numeric values are passed as-is to the native login, logout, PIN change and unblock
		/// calls.
		/// </summary>
		public enum WormUserId { Unauthenticated = 0, Admin = 1, TimeAdmin = 2 }
	}
	//https://github.com/Swissbit-GmbH/wormAPI/blob/e33cd3d6e81b5eda97fbb2adb37329dcfcf68300/docs/examples.md#create-a-transaction-on-the-swissbit-tse-and-verify-it-with-openssl
	public class WormTransactionResponse : ADisposable {
		/// <summary>
		/// Native response handle, allocated in the constructor and freed in OnDisposing. Reading
		/// any value after dispose would use freed memory.
		/// </summary>
		public readonly IntPtr ptr;
		[DllImport(WormApi32.cDll, EntryPoint = "worm_transaction_response_new", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr worm_transaction_response_new(IntPtr worm_context);

		[DllImport(WormApi32.cDll, EntryPoint = "worm_transaction_response_free", CallingConvention = CallingConvention.Cdecl)]
		private static extern void worm_transaction_response_free(IntPtr rsp);

		[DllImport(WormApi32.cDll, EntryPoint = "worm_transaction_response_logTime", CallingConvention = CallingConvention.Cdecl)]
		private static extern ulong worm_transaction_response_logTime(IntPtr rsp);

		[DllImport(WormApi32.cDll, EntryPoint = "worm_transaction_response_serialNumber", CallingConvention = CallingConvention.Cdecl)]
		private static extern void worm_transaction_response_serialNumber(IntPtr rsp, out IntPtr serial, out ulong serialLength);

		[DllImport(WormApi32.cDll, EntryPoint = "worm_transaction_response_signatureCounter", CallingConvention = CallingConvention.Cdecl)]
		private static extern ulong worm_transaction_response_signatureCounter(IntPtr rsp);
		[DllImport(WormApi32.cDll, EntryPoint = "worm_transaction_response_signature", CallingConvention = CallingConvention.Cdecl)]
		private static extern void worm_transaction_response_signature(IntPtr rsp, out IntPtr signature, out ulong signatureLength);
		[DllImport(WormApi32.cDll, EntryPoint = "worm_transaction_response_transactionNumber", CallingConvention = CallingConvention.Cdecl)]
		private static extern ulong worm_transaction_response_transactionNumber(IntPtr rsp);
		/// <summary>
		/// A zero handle from the allocator throws at once, so a constructed instance always holds
		/// a non-zero pointer.
		/// </summary>
		public WormTransactionResponse(IntPtr worm_context) {
			this.ptr = worm_transaction_response_new(worm_context);
			if(IntPtr.Zero == this.ptr)
				throw MsgCode.IsEmpty.TryGetException("WormTransactionResponse");
		}
		protected override void OnDisposing(bool isDisposingManagedResources) {
			worm_transaction_response_free(ptr);
		}
		public ulong LogTime() => worm_transaction_response_logTime(ptr);
		/// <summary>
		/// Copies the native byte buffer and renders it as uppercase hex without separators. The
		/// bytes 0x0A and 0xFF give "0AFF".
		/// </summary>
		public string SerialNumber() {
			ulong length = 0;
			IntPtr serial = IntPtr.Zero;
			worm_transaction_response_serialNumber(ptr, out serial, out length);

			byte[] arr = new byte[length];
			// The native length is cast to int for Marshal.Copy, which takes an int count.
			Marshal.Copy(serial, arr, 0, (int)length);
			return BitConverter.ToString(arr).Replace("-", string.Empty);
		}
		public ulong SignatureCounter() => worm_transaction_response_signatureCounter(ptr);
		/// <summary>
		/// Uses the same copy-and-hex path as SerialNumber, so a 64-byte signature becomes a
		/// 128-character string.
		/// </summary>
		public string Signature() {
			ulong length = 0;
			IntPtr Signature = IntPtr.Zero;
			worm_transaction_response_signature(ptr, out Signature, out length);

			byte[] arr = new byte[length];
			Marshal.Copy(Signature, arr, 0, (int)length);
			return BitConverter.ToString(arr).Replace("-", string.Empty);
		}
		public ulong TransactionNumber() => worm_transaction_response_transactionNumber(ptr);
		/// <summary>
		/// Reads every value while the native response still exists. The serial number and entry id
		/// are left null.
		/// </summary>
		public WormTransactionResponseInfo GetResponseInfo(WormAccess wormAccess) {
			return new WormTransactionResponseInfo(null, this.LogTime(), this.TransactionNumber(), this.SignatureCounter(), this.Signature(), null);
		}
	}

	/// <summary>
	/// Immutable snapshot of one transaction step, safe to keep after its native response is freed.
	/// Timestamp holds the raw log-time value as returned by the native call.
	/// </summary>
	public class WormTransactionResponseInfo {
		public string SerialNumber { get; }//no existe información del serial en la API??
		public ulong Timestamp { get; } //Utils.TimestampToDateTime
		public ulong TransactionNumber { get; }
		public ulong SignatureCounter { get; }
		public string Signature { get; }
		public ulong? EntryId { get; }
		public WormTransactionResponseInfo(string serialNumber, ulong timstamp, ulong transactionNumber, ulong signatureCounter, string signature
			, ulong? entryId) {
			this.SerialNumber = serialNumber;
			this.Timestamp = timstamp;
			this.TransactionNumber = transactionNumber;
			this.SignatureCounter = signatureCounter;
			this.Signature = signature;
			this.EntryId = entryId;

		}

	}
}
