/*
 * Wraps a native project-group object so that .NET code can call its operations and receive its
 * callbacks as ordinary events. The constructor either creates a native object or adopts the
 * handle it is given. It then allocates a weak GCHandle to itself and registers fifteen static
 * callback delegates, passing that handle's value as the context for each one. When the native
 * library calls back, a static trampoline turns the context back into the instance and raises the
 * matching event. Every call into the library passes FItemHandle, and failures are reported
 * through LibInvoke.LibCallError rather than thrown to the caller. Dispose destroys the native
 * object and frees the GCHandle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace OI_Runtime
{
	/// <summary>
	/// Owns one native handle and one weak GCHandle, and Dispose releases both together. Every
	/// public method passes FItemHandle to the native side, so a call made after Dispose goes out
	/// with a zero handle.
	/// </summary>
	public class OIProjectGroup : IDisposable
	{
		/// <summary>
		/// Event on connect command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdConnect(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on disconnect command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdDisconnect(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on multiple parameter download command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdDownload(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on multiple parameter read command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		/// <param name="Data">Pointer to uploaded data, byte-array</param>
		/// <param name="Count">Size of data field</param>
		public delegate void IOIProjectGroupEventsOnCmdRead(long Project, TOIRetCode ReturnCode, IntPtr Data, int Count);

		/// <summary>
		/// Event on reset command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdReset(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on reset to boot loader command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdResetToBoot(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on target info command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdTargetInfo(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on debug info upload command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdUploadDebugInfo(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on single parameter write command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdWrite(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on write all parameters command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdWriteAllParams(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on write and wait command response
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="ReturnCode">Response return code</param>
		public delegate void IOIProjectGroupEventsOnCmdWriteAndWait(long Project, TOIRetCode ReturnCode);

		/// <summary>
		/// Event on critical error
		/// </summary>
		/// <param name="ErrorCode">Error code</param>
		/// <param name="ErrorText">Error text</param>
		public delegate void IOIProjectGroupEventsOnError(TOIErrorCode ErrorCode, String ErrorText);

		/// <summary>
		/// Event on item update
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="DataItems">Handle to item list</param>
		/// <param name="DataItem">Handle to single item</param>
		public delegate void IOIProjectGroupEventsOnItemUpdate(long Project, long DataItems, long DataItem);

		/// <summary>
		/// Event on progress update
		/// </summary>
		/// <param name="EventCode">Event code</param>
		/// <param name="ProgressValue">Progress value in percent</param>
		/// <param name="EventText">Event text</param>
		public delegate void IOIProjectGroupEventsOnProgress(TOIProgressEvent EventCode, Int32 ProgressValue, String EventText);

		/// <summary>
		/// Event on target login request
		/// </summary>
		/// <param name="Project">Handle to the project</param>
		/// <param name="TargetName">Target name</param>
		/// <param name="Username">Username for login</param>
		/// <param name="Password">Password for login</param>
		/// <param name="LoginResult">Login result</param>
		public delegate void IOIProjectGroupEventsOnTargetLoginRequest(long Project, String TargetName, out String Username, out String Password, ref TOIBool LoginResult);

		/// <summary>
		/// These fifteen static delegate instances are the function pointers handed to the native
		/// library. Holding them in static fields keeps them reachable for the life of the process,
		/// so the marshalled pointers stay valid even after any single OIProjectGroup is collected.
		/// All instances share them and are told apart only by the context value that comes back as
		/// ItemHandle.
		/// </summary>
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdConnect FOIProjectGroupIOIProjectGroupEventsOnCmdConnect = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdConnect(OIProjectGroupIOIProjectGroupEventsOnCmdConnect);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdDisconnect FOIProjectGroupIOIProjectGroupEventsOnCmdDisconnect = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdDisconnect(OIProjectGroupIOIProjectGroupEventsOnCmdDisconnect);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdDownload FOIProjectGroupIOIProjectGroupEventsOnCmdDownload = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdDownload(OIProjectGroupIOIProjectGroupEventsOnCmdDownload);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdRead FOIProjectGroupIOIProjectGroupEventsOnCmdRead = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdRead(OIProjectGroupIOIProjectGroupEventsOnCmdRead);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdReset FOIProjectGroupIOIProjectGroupEventsOnCmdReset = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdReset(OIProjectGroupIOIProjectGroupEventsOnCmdReset);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot FOIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot(OIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo FOIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo(OIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo FOIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo(OIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdWrite FOIProjectGroupIOIProjectGroupEventsOnCmdWrite = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdWrite(OIProjectGroupIOIProjectGroupEventsOnCmdWrite);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait FOIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait(OIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams FOIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams(OIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnError FOIProjectGroupIOIProjectGroupEventsOnError = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnError(OIProjectGroupIOIProjectGroupEventsOnError);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnProgress FOIProjectGroupIOIProjectGroupEventsOnProgress = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnProgress(OIProjectGroupIOIProjectGroupEventsOnProgress);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnItemUpdate FOIProjectGroupIOIProjectGroupEventsOnItemUpdate = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnItemUpdate(OIProjectGroupIOIProjectGroupEventsOnItemUpdate);
		static LibInvoke.OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest FOIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest = new LibInvoke.OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest(OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest);

		/// <summary>
		/// Event on connect command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdConnect OnCmdConnect;

		/// <summary>
		/// Event on disconnect command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdDisconnect OnCmdDisconnect;

		/// <summary>
		/// Event on multiple parameter download command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdDownload OnCmdDownload;

		/// <summary>
		/// Event on multiple parameter read command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdRead OnCmdRead;

		/// <summary>
		/// Event on reset command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdReset OnCmdReset;

		/// <summary>
		/// Event on reset to boot loader command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdResetToBoot OnCmdResetToBoot;

		/// <summary>
		/// Event on target info command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdTargetInfo OnCmdTargetInfo;

		/// <summary>
		/// Event on debug info upload command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdUploadDebugInfo OnCmdUploadDebugInfo;

		/// <summary>
		/// Event on single parameter write command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdWrite OnCmdWrite;

		/// <summary>
		/// Event on write and wait command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdWriteAndWait OnCmdWriteAndWait;

		/// <summary>
		/// Event on write all parameters command response
		/// </summary>
		public event IOIProjectGroupEventsOnCmdWriteAllParams OnCmdWriteAllParams;

		/// <summary>
		/// Event on critical error
		/// </summary>
		public event IOIProjectGroupEventsOnError OnError;

		/// <summary>
		/// Event on progress update
		/// </summary>
		public event IOIProjectGroupEventsOnProgress OnProgress;

		/// <summary>
		/// Event on item update
		/// </summary>
		public event IOIProjectGroupEventsOnItemUpdate OnItemUpdate;

		/// <summary>
		/// Event on target login request
		/// </summary>
		public event IOIProjectGroupEventsOnTargetLoginRequest OnTargetLoginRequest;

		/// <summary>
		/// Each static trampoline below receives as ItemHandle the weak GCHandle value registered
		/// in the constructor, resolves it to the instance and raises the matching event. It
		/// returns true when dispatch finished, even if no handler was attached or the instance was
		/// already collected, and false only when an exception was caught.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdConnect(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				// Because the handle is weak, Target is null once the instance has been collected;
				// the type test below then fails and the event is skipped without error.
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				// The handler runs synchronously inside the native callback, so the native caller
				// waits until it returns. An exception thrown by the handler lands in the catch
				// below and makes this trampoline return false.
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdConnect != null)
				{
					((OIProjectGroup)TargetObject).OnCmdConnect(Project, ReturnCode);
				}
				// This line is also reached when no handler is attached, so an absent subscriber
				// counts as success.
				Result = true;
			}
			catch (Exception E) {
				// Every exception is caught here, so none propagates into the native frame that
				// made the call. It is reported through LibCallError, and the false return is the
				// only sign the native side gets.
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern as the connect trampoline, applied to the disconnect response;
		/// Project and ReturnCode pass through unchanged.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdDisconnect(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdDisconnect != null)
				{
					((OIProjectGroup)TargetObject).OnCmdDisconnect(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern for the download response.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdDownload(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdDownload != null)
				{
					((OIProjectGroup)TargetObject).OnCmdDownload(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Data and Count are forwarded unchanged and no copy of the buffer is made here. The
		/// handler receives the native pointer itself, and any managed copy it needs it must make
		/// from that pointer using Count.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdRead(long ItemHandle, long Project, TOIRetCode ReturnCode, IntPtr Data, Int32 Count)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdRead != null)
				{
					((OIProjectGroup)TargetObject).OnCmdRead(Project, ReturnCode, Data, Count);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern for the reset response.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdReset(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdReset != null)
				{
					((OIProjectGroup)TargetObject).OnCmdReset(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern for the reset-to-boot response.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdResetToBoot != null)
				{
					((OIProjectGroup)TargetObject).OnCmdResetToBoot(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern for the target-info response.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdTargetInfo != null)
				{
					((OIProjectGroup)TargetObject).OnCmdTargetInfo(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern for the debug-info upload response.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdUploadDebugInfo != null)
				{
					((OIProjectGroup)TargetObject).OnCmdUploadDebugInfo(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern for the single write response.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdWrite(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdWrite != null)
				{
					((OIProjectGroup)TargetObject).OnCmdWrite(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern for the write-and-wait response.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdWriteAndWait != null)
				{
					((OIProjectGroup)TargetObject).OnCmdWriteAndWait(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Same dispatch pattern for the write-all-parameters response.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams(long ItemHandle, long Project, TOIRetCode ReturnCode)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnCmdWriteAllParams != null)
				{
					((OIProjectGroup)TargetObject).OnCmdWriteAllParams(Project, ReturnCode);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Unlike the command trampolines, this one carries no project handle. ErrorText arrives as
		/// a native UTF-8 pointer and is converted with a length argument of 0, whereas
		/// LocalizationSave passes an explicit byte count to the same helper.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnError(long ItemHandle, TOIErrorCode ErrorCode, IntPtr ErrorText)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnError != null)
				{
					((OIProjectGroup)TargetObject).OnError(ErrorCode, LibInvoke.StringFromNativeUtf8(ErrorText, 0));
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// EventText gets the same conversion as ErrorText. ProgressValue is passed through exactly
		/// as received, with no range check on the managed side.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnProgress(long ItemHandle, TOIProgressEvent EventCode, Int32 ProgressValue, IntPtr EventText)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnProgress != null)
				{
					((OIProjectGroup)TargetObject).OnProgress(EventCode, ProgressValue, LibInvoke.StringFromNativeUtf8(EventText, 0));
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// All three handles are passed straight through to the handler; none of them is
		/// dereferenced or validated here.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnItemUpdate(long ItemHandle, long Project, long DataItems, long DataItem)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnItemUpdate != null)
				{
					((OIProjectGroup)TargetObject).OnItemUpdate(Project, DataItems, DataItem);
				}
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// These three static fields carry the handler's answers from the sizing call to the fill
		/// call of a login request. They are shared by every instance, so the two calls for one
		/// request need to arrive as a pair with no other login request in between.
		/// </summary>
		static String String__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestUsername;
		static String String__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestPassword;
		static TOIBool Tmp__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestLoginResult;
		/// <summary>
		/// The native side invokes this in two phases. When Username is zero, the event is raised,
		/// its answers are stored, and their UTF-8 byte lengths are reported back. When buffers are
		/// supplied, the stored strings are copied into them and LoginResult is restored, without
		/// raising the event a second time.
		/// </summary>
		static bool OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest(long ItemHandle, long Project, IntPtr TargetName, IntPtr Username, ref Int32 Length__Username, IntPtr Password, ref Int32 Length__Password, ref TOIBool LoginResult)
		{
			bool Result = false; // Returned result

			try {
				Object TargetObject = GCHandle.FromIntPtr((IntPtr)ItemHandle).Target;
				if (TargetObject is OIProjectGroup &&
					((OIProjectGroup)TargetObject).OnTargetLoginRequest != null)
				{
					// Only Username is tested to pick the phase; Password is taken to follow the
					// same phase.
					if (Username == IntPtr.Zero)
					{
						((OIProjectGroup)TargetObject).OnTargetLoginRequest(Project, LibInvoke.StringFromNativeUtf8(TargetName, 0), out String__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestUsername, out String__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestPassword, ref LoginResult);
						// The counts are plain UTF-8 byte counts with no terminator: "admin" gives
						// 5, and "café" gives 5 because é encodes as two bytes. If the handler
						// leaves either out string null, GetByteCount throws
						// ArgumentNullException, the catch reports it, and the trampoline returns
						// false.
						Length__Username = Encoding.UTF8.GetByteCount(String__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestUsername);
						Length__Password = Encoding.UTF8.GetByteCount(String__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestPassword);
						// The handler's choice is saved here so that the fill call writes back the
						// same result, whatever value that call passes in.
						Tmp__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestLoginResult = LoginResult;
					}
					else
					{
						// Copies the string stored during the sizing call into the buffer the
						// native side allocated from the length reported earlier.
						LibInvoke.NativeUtf8FromStringByRef(Username, String__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestUsername);
						LibInvoke.NativeUtf8FromStringByRef(Password, String__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestPassword);
						// Restores the result chosen in the sizing phase, because the handler is
						// not consulted again in this phase.
						LoginResult = Tmp__OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequestLoginResult;
					}
				}
				// If no handler is attached, neither phase runs, and the length and result refs
				// are left exactly as the native side passed them.
				Result = true;
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Holds the native object handle. Dispose sets it to zero, and that zero is the marker
		/// Dispose uses to skip a second release.
		/// </summary>
		private long FItemHandle;
		/// <summary>
		/// Handle to the created object instance. Zero if object is not created.
		/// </summary>
		public long Handle { get { return FItemHandle; } }

		/// <summary>
		/// Weak handle to this instance that the native callbacks carry; freed by Dispose.
		/// </summary>
		private GCHandle FSelfHandle;

		/// <summary>
		/// Constructor
		/// </summary>
		public OIProjectGroup(Int64 AInterfaceHandle = 0)
		{
			// Any failing step below throws, and the catch only reports it, so the constructor
			// itself never throws. A failure partway through leaves the events after the failing
			// step unregistered.
			try {
				// A nonzero AInterfaceHandle adopts an existing native object instead of creating
				// a new one. Dispose destroys that object either way, so this instance takes over
				// its lifetime.
				FItemHandle = AInterfaceHandle;
				if (FItemHandle == 0
					 && !LibInvoke.OIProjectGroupCreate(out FItemHandle)) {
					throw new Exception("OIProjectGroupCreate");
				}
				// One weak handle serves all fifteen registrations, so it does not keep the object
				// reachable and the finalizer can run.
				FSelfHandle = GCHandle.Alloc(this, GCHandleType.Weak);
				OnCmdConnect = null;
				// The weak handle's IntPtr value, widened to Int64, is the context passed with
				// each registration; it comes back to the trampolines as ItemHandle.
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdConnect(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdConnect)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdConnect");
				}
				OnCmdDisconnect = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdDisconnect(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdDisconnect)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdDisconnect");
				}
				OnCmdDownload = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdDownload(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdDownload)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdDownload");
				}
				OnCmdRead = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdRead(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdRead)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdRead");
				}
				OnCmdReset = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdReset(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdReset)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdReset");
				}
				OnCmdResetToBoot = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot");
				}
				OnCmdTargetInfo = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo");
				}
				OnCmdUploadDebugInfo = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo");
				}
				OnCmdWrite = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdWrite(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdWrite)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdWrite");
				}
				OnCmdWriteAndWait = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait");
				}
				OnCmdWriteAllParams = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams");
				}
				OnError = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnError(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnError)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnError");
				}
				OnProgress = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnProgress(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnProgress)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnProgress");
				}
				OnItemUpdate = null;
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnItemUpdate(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnItemUpdate)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnItemUpdate");
				}
				OnTargetLoginRequest = null;
				// The login request is registered last, so if any earlier registration fails, this
				// one is skipped too.
				if (!LibInvoke.SetOIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest(FItemHandle, ((IntPtr)FSelfHandle).ToInt64(), FOIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest)) {
					throw new Exception("SetOIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest");
				}
			}
			catch (Exception E) {
				// Failures here, including a failed create, are reported through LibCallError
				// rather than thrown out of the constructor, so the caller receives an object
				// either way.
				LibInvoke.LibCallError(E.Message);
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~OIProjectGroup()
		{
			// The finalizer can run because the registrations hold only a weak handle. It releases
			// the native object through the same Dispose path.
			Dispose();
		}

		/// <summary>
		/// Destructor
		/// </summary>
		public virtual void Dispose()
		{
			try {
				// Once FItemHandle is zero, Dispose does nothing, so repeated calls and a later
				// finalizer run skip the release.
				if (FItemHandle != 0) {
					// If destroy fails, the exception skips the two lines below. The handle then
					// stays set and the GCHandle stays allocated, so a later Dispose or the
					// finalizer tries again.
					if (!LibInvoke.OIProjectGroupDestroy(FItemHandle)) {
						throw new Exception("OIProjectGroupDestroy");
					}
					FItemHandle = 0;
					// This sits under the same nonzero-handle check, so this path frees the
					// GCHandle at most once, and only after a successful destroy.
					FSelfHandle.Free();
				}
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
		}

		/// <summary>
		/// Returns the handle of the new project, or 0 when the native call fails; the failure is
		/// reported, not thrown.
		/// </summary>
		public Int64 AddProject()
		{
			Int64 Project = 0;
			try {
				if (!LibInvoke.OIProjectGroupIOIProjectGroupAddProject(FItemHandle, out Project))
					throw new Exception("OIProjectGroupIOIProjectGroupAddProject");
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Project;
		}

		/// <summary>
		/// Forwards to the native finalize operation for this group. It releases neither
		/// FItemHandle nor the GCHandle; only Dispose does that.
		/// </summary>
		public void FinalizeEx()
		{
			try {
				if (!LibInvoke.OIProjectGroupIOIProjectGroupFinalize(FItemHandle))
					throw new Exception("OIProjectGroupIOIProjectGroupFinalize");
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
		}

		public void LocalizationLoad(String XmlContent)
		{
			try {
				// XmlContent is converted to native UTF-8 before the call, and a false return from
				// the library is reported, not thrown.
				if (!LibInvoke.OIProjectGroupIOIProjectGroupLocalizationLoad(FItemHandle, LibInvoke.NativeUtf8FromString(XmlContent)))
					throw new Exception("OIProjectGroupIOIProjectGroupLocalizationLoad");
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
		}

		/// <summary>
		/// Uses a two-call pattern: the first call passes a null buffer to learn the byte length,
		/// and the second passes an allocated buffer for the library to fill.
		/// </summary>
		public String LocalizationSave()
		{
			String Result = "";
			try {
				String TmpString = "";
				int PtrSize = 0;
				if (!LibInvoke.OIProjectGroupIOIProjectGroupLocalizationSave(FItemHandle, IntPtr.Zero, ref PtrSize))
					throw new Exception("OIProjectGroupIOIProjectGroupLocalizationSave");
				// Allocates one byte more than the reported length: for a length of 12, 13 bytes
				// are allocated and the decode below reads 12.
				IntPtr Ptr = Marshal.AllocHGlobal(PtrSize + 1);
				try {
					if (!LibInvoke.OIProjectGroupIOIProjectGroupLocalizationSave(FItemHandle, Ptr, ref PtrSize))
						throw new Exception("OIProjectGroupIOIProjectGroupLocalizationSave");
					// PtrSize is passed by ref to the second call as well, so the value it holds
					// afterwards is the length used for decoding.
					TmpString = LibInvoke.StringFromNativeUtf8(Ptr, PtrSize);
				}
				finally {
					// The buffer is freed in finally, so a failing second call does not leak
					// unmanaged memory.
					Marshal.FreeHGlobal(Ptr);
				}
				// A zero length leaves Result as the empty string, and Result also stays empty
				// when any step above fails.
				if (PtrSize > 0) {
					Result = TmpString;
				}
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Forwards one periodic run to the native object; a false return is reported through
		/// LibCallError, not thrown.
		/// </summary>
		public void RunPeriodic()
		{
			try {
				if (!LibInvoke.OIProjectGroupIOIProjectGroupRunPeriodic(FItemHandle))
					throw new Exception("OIProjectGroupIOIProjectGroupRunPeriodic");
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
		}

		/// <summary>
		/// These private getters query the native side on every property read and cache nothing.
		/// Each returns 0 when its call fails.
		/// </summary>
		Int64 GetDrivers()
		{
			Int64 Result = 0;
			try {
				if (!LibInvoke.OIProjectGroupGetIOIProjectGroupDrivers(FItemHandle, out Result))
					throw new Exception("OIProjectGroupGetIOIProjectGroupDrivers");
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Each read of Drivers makes a fresh native call through GetDrivers.
		/// </summary>
		public Int64 Drivers { get { return GetDrivers(); } }

		Int64 GetProtocols()
		{
			Int64 Result = 0;
			try {
				if (!LibInvoke.OIProjectGroupGetIOIProjectGroupProtocols(FItemHandle, out Result))
					throw new Exception("OIProjectGroupGetIOIProjectGroupProtocols");
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Each read of Protocols makes a fresh native call and yields 0 on failure.
		/// </summary>
		public Int64 Protocols { get { return GetProtocols(); } }

		Int64 GetApplicationCodecs()
		{
			Int64 Result = 0;
			try {
				if (!LibInvoke.OIProjectGroupGetIOIProjectGroupApplicationCodecs(FItemHandle, out Result))
					throw new Exception("OIProjectGroupGetIOIProjectGroupApplicationCodecs");
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Each read of ApplicationCodecs makes a fresh native call and yields 0 on failure.
		/// </summary>
		public Int64 ApplicationCodecs { get { return GetApplicationCodecs(); } }

		Int64 GetDebugInfoLoaders()
		{
			Int64 Result = 0;
			try {
				if (!LibInvoke.OIProjectGroupGetIOIProjectGroupDebugInfoLoaders(FItemHandle, out Result))
					throw new Exception("OIProjectGroupGetIOIProjectGroupDebugInfoLoaders");
			}
			catch (Exception E) {
				LibInvoke.LibCallError(E.Message);
			}
			return Result;
		}

		/// <summary>
		/// Each read of DebugInfoLoaders makes a fresh native call and yields 0 on failure.
		/// </summary>
		public Int64 DebugInfoLoaders { get { return GetDebugInfoLoaders(); } }
	}
}
