/*
 * Wraps one native project object, which this class reaches only through the handle in
 * FItemHandle. The constructor either adopts a given handle or asks the library to create a new
 * object. Dispose destroys the object and zeroes the handle, and the finalizer calls Dispose. Each
 * wrapper method passes the handle to a LibInvoke export and turns a false return into an
 * exception, which it catches on the spot and hands to LibInvoke.LibCallError. It then returns the
 * local value it started with. Properties forward to private getters, so every read is a fresh
 * native call, and the string getters query the length before they copy.
 */
using System;
using System.Runtime.InteropServices;

namespace OI_Runtime
{
	//###########################################################################
	// public class OIProject - Member data and functions
	//###########################################################################
	public class OIProject : IDisposable
	{

		//###########################################################################
		// Private member data and functions to safely access them
		//###########################################################################
		long FItemHandle; // instance of ptOIProject

		//###########################################################################
		// A public method to gain safe access to the instance member variable
		//###########################################################################
		public long Handle {
			// Reads as 0 once Dispose has destroyed the native object, or when no handle was
			// created or adopted.
			get { return FItemHandle; }
		}

		//###########################################################################
		//### Constructor for object
		//### AInterfaceHandle = A handle to the interface if one needs to wrap a preexisting Object
		//###########################################################################
		public OIProject(long AInterfaceHandle = 0)
		{
			// Errors stay inside the constructor; the message goes to LibCallError, so the caller
			// sees whatever that routine does rather than a thrown exception from here.
			try {
				// A nonzero handle passed in is adopted, and Dispose will destroy it like one
				// created here, so the wrapper takes ownership of an adopted object.
				FItemHandle = AInterfaceHandle; // Handle to the interface - if AInterfaceHandle is 0 a new native object is created
				// The && short-circuits, so OIProjectCreate runs only when no handle was supplied,
				// and it writes the new handle straight into FItemHandle.
				if ((FItemHandle == 0) && (!LibInvoke.OIProjectCreate(out FItemHandle))) throw new Exception("OIProjectCreate");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}

		/// <summary>
		/// Runs Dispose when the garbage collector finalizes an undisposed wrapper, so the native
		/// object is still destroyed if Dispose was never called.
		/// </summary>
		~OIProject()
		{
			Dispose();
		}

		//###########################################################################
		//### Virtual Destructor to destroy the object
		//###########################################################################
		public virtual void Dispose()
		{
			try {
				// The zero check makes repeated Dispose calls, including the finalizer's call
				// after an explicit Dispose, do nothing.
				if (FItemHandle != 0) {
					// When destroy fails, the throw skips the zeroing below, so the handle stays
					// set and a later Dispose tries the destroy again.
					if (!LibInvoke.OIProjectDestroy(FItemHandle)) throw new Exception("OIProjectDestroy");
					FItemHandle = 0;
				}
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectAddDataItems
		//### Returns Item
		//###########################################################################
		public long AddDataItems()
		{
			// Starts at 0, which is the value returned when the native call fails and LibCallError
			// returns. The result is a raw long, not wrapped in any class here.
			long Item = 0;
			try {
				if (!LibInvoke.OIProjectIOIProjectAddDataItems(FItemHandle, out Item)) throw new Exception("OIProjectIOIProjectAddDataItems");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Item;
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectBuildCollections
		//### Returns None
		//###########################################################################
		public void BuildCollections()
		{
			// The command takes only the handle. Failure shows only through LibCallError; nothing
			// is returned to the caller.
			try {
				if (!LibInvoke.OIProjectIOIProjectBuildCollections(FItemHandle)) throw new Exception("OIProjectIOIProjectBuildCollections");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdConnect
		//### Returns None
		//###########################################################################
		public void CmdConnect()
		{
			// CmdConnect and CmdDisconnect only forward the request. The outcome can be read back
			// through ConnectionStatus.
			try {
				if (!LibInvoke.OIProjectIOIProjectCmdConnect(FItemHandle)) throw new Exception("OIProjectIOIProjectCmdConnect");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdDisconnect
		//### Returns None
		//###########################################################################
		public void CmdDisconnect()
		{
			try {
				if (!LibInvoke.OIProjectIOIProjectCmdDisconnect(FItemHandle)) throw new Exception("OIProjectIOIProjectCmdDisconnect");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdDownload
		//### inputs Path
		//### Returns None
		//###########################################################################
		public void CmdDownload(string Path)
		{
			try {
				// The path is converted with NativeUtf8FromString before the call, and whatever
				// that helper returns is passed straight to the native export.
				if (!LibInvoke.OIProjectIOIProjectCmdDownload(FItemHandle, LibInvoke.NativeUtf8FromString(Path))) throw new Exception("OIProjectIOIProjectCmdDownload");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdRead
		//### inputs Address, Count
		//### Returns None
		//###########################################################################
		public void CmdRead(uint Address, int Count)
		{
			try {
				// Address and Count go to the native side unchanged; this wrapper checks neither
				// their range nor their sign.
				if (!LibInvoke.OIProjectIOIProjectCmdRead(FItemHandle, Address, Count)) throw new Exception("OIProjectIOIProjectCmdRead");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdReset
		//### Returns None
		//###########################################################################
		public void CmdReset()
		{
			try {
				if (!LibInvoke.OIProjectIOIProjectCmdReset(FItemHandle)) throw new Exception("OIProjectIOIProjectCmdReset");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdResetToBoot
		//### Returns None
		//###########################################################################
		public void CmdResetToBoot()
		{
			try {
				if (!LibInvoke.OIProjectIOIProjectCmdResetToBoot(FItemHandle)) throw new Exception("OIProjectIOIProjectCmdResetToBoot");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdTargetInfo
		//### Returns None
		//###########################################################################
		public void CmdTargetInfo()
		{
			try {
				if (!LibInvoke.OIProjectIOIProjectCmdTargetInfo(FItemHandle)) throw new Exception("OIProjectIOIProjectCmdTargetInfo");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdUploadDebugInfo
		//### Returns None
		//###########################################################################
		public void CmdUploadDebugInfo()
		{
			try {
				if (!LibInvoke.OIProjectIOIProjectCmdUploadDebugInfo(FItemHandle)) throw new Exception("OIProjectIOIProjectCmdUploadDebugInfo");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdWrite
		//### inputs Address, Data, Count
		//### Returns None
		//###########################################################################
		public void CmdWrite(uint Address, IntPtr Data, int Count)
		{
			try {
				// Data is a raw pointer that the caller provides and owns. The wrapper neither
				// allocates nor frees it, nor checks it against Count, so the memory must be valid
				// for the whole call.
				if (!LibInvoke.OIProjectIOIProjectCmdWrite(FItemHandle, Address, Data, Count)) throw new Exception("OIProjectIOIProjectCmdWrite");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdWriteAndWait
		//### inputs Address, Data, Count, DelayMS
		//### Returns None
		//###########################################################################
		public void CmdWriteAndWait(uint Address, IntPtr Data, int Count, int DelayMS)
		{
			try {
				// Same as CmdWrite, with DelayMS also passed through unchanged.
				if (!LibInvoke.OIProjectIOIProjectCmdWriteAndWait(FItemHandle, Address, Data, Count, DelayMS)) throw new Exception("OIProjectIOIProjectCmdWriteAndWait");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectCmdWriteAllParams
		//### Returns None
		//###########################################################################
		public void CmdWriteAllParams()
		{
			try {
				// Like the other Cmd methods, this takes no arguments beyond the handle.
				if (!LibInvoke.OIProjectIOIProjectCmdWriteAllParams(FItemHandle)) throw new Exception("OIProjectIOIProjectCmdWriteAllParams");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIProjectIOIProjectLoadDebugInfo
		//### inputs Path
		//### Returns Result
		//###########################################################################
		public TOIBool LoadDebugInfo(string Path)
		{
			// LoadDebugInfo has two outcomes. A false return from the export goes to LibCallError,
			// while Result carries the loader's own answer. Result stays oiFalse when the export
			// fails.
			TOIBool Result = TOIBool.oiFalse;
			try {
				if (!LibInvoke.OIProjectIOIProjectLoadDebugInfo(FItemHandle, LibInvoke.NativeUtf8FromString(Path), out Result)) throw new Exception("OIProjectIOIProjectLoadDebugInfo");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Result;
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectConnectionFRC
		//### Returns Value
		//###########################################################################
		int GetConnectionFRC()
		{
			int Value = 0;
			try {
				// Each ConnectionFRC read makes this native call again; nothing is cached, and 0
				// is returned on failure.
				if (!LibInvoke.OIProjectGetIOIProjectConnectionFRC(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectConnectionFRC");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public int ConnectionFRC {
			get { return GetConnectionFRC(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectConnectionStatus
		//### Returns Value
		//###########################################################################
		TOIComConnectionStatus GetConnectionStatus()
		{
			// If the native call fails and LibCallError returns, the caller gets oicsConnecting,
			// the starting value, not a distinct error status.
			TOIComConnectionStatus Value = TOIComConnectionStatus.oicsConnecting;
			try {
				if (!LibInvoke.OIProjectGetIOIProjectConnectionStatus(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectConnectionStatus");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public TOIComConnectionStatus ConnectionStatus {
			get { return GetConnectionStatus(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectConnectionString
		//### Returns Value
		//###########################################################################
		string GetConnectionString()
		{
			// Starts empty, so any failure below returns "".
			string Value = "";
			try {
				string TempValue = "";
				int StringLength = 0;
				// The first call passes IntPtr.Zero as the buffer and receives only the length in
				// StringLength.
				if (!LibInvoke.OIProjectGetIOIProjectConnectionString(FItemHandle, IntPtr.Zero, ref StringLength)) throw new Exception("OIProjectGetIOIProjectConnectionString");
				// One byte more than the reported length is allocated, leaving room for a
				// terminator; for a length of 12 the buffer is 13 bytes.
				IntPtr TempStr = Marshal.AllocHGlobal(StringLength+1);
				try {
					// The second call fills the buffer and may update StringLength, which then
					// sets how many bytes StringFromNativeUtf8 decodes.
					if (!LibInvoke.OIProjectGetIOIProjectConnectionString(FItemHandle, TempStr, ref StringLength)) throw new Exception("OIProjectGetIOIProjectConnectionString");
					TempValue = LibInvoke.StringFromNativeUtf8(TempStr, StringLength);
				}
				finally {
					// The finally frees the unmanaged buffer even when the second call throws,
					// before the outer catch runs.
					Marshal.FreeHGlobal(TempStr);
				}
				// A zero length keeps the empty default instead of the decoded text.
				if (StringLength > 0) Value = TempValue;
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public string ConnectionString {
			get { return GetConnectionString(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectDirectory
		//### Returns Value
		//###########################################################################
		string GetDirectory()
		{
			string Value = "";
			try {
				string TempValue = "";
				int StringLength = 0;
				// Same two-call pattern as GetConnectionString: query the length with a null
				// buffer, allocate length+1 bytes, fill, decode, free.
				if (!LibInvoke.OIProjectGetIOIProjectDirectory(FItemHandle, IntPtr.Zero, ref StringLength)) throw new Exception("OIProjectGetIOIProjectDirectory");
				IntPtr TempStr = Marshal.AllocHGlobal(StringLength+1);
				try {
					if (!LibInvoke.OIProjectGetIOIProjectDirectory(FItemHandle, TempStr, ref StringLength)) throw new Exception("OIProjectGetIOIProjectDirectory");
					TempValue = LibInvoke.StringFromNativeUtf8(TempStr, StringLength);
				}
				finally {
					Marshal.FreeHGlobal(TempStr);
				}
				if (StringLength > 0) Value = TempValue;
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		//###########################################################################
		//### Interface function to call native OIProjectSetIOIProjectDirectory
		//###########################################################################
		void SetDirectory(string Value)
		{
			try {
				// The new directory is converted with NativeUtf8FromString. A failed set leaves
				// the Directory getter returning whatever the native side still holds.
				if (!LibInvoke.OIProjectSetIOIProjectDirectory(FItemHandle, LibInvoke.NativeUtf8FromString(Value))) throw new Exception("OIProjectSetIOIProjectDirectory");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}

		/// <summary>
		/// Both accessors cross into native code each time, so a get right after a set reads back
		/// the native value, not a copy kept here.
		/// </summary>
		public string Directory {
			get { return GetDirectory(); }
			set { SetDirectory(value); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectIsCommandQueued
		//### Returns Value
		//###########################################################################
		TOIBool GetIsCommandQueued()
		{
			TOIBool Value = TOIBool.oiFalse;
			try {
				// Flags come back as TOIBool, not bool, so callers compare against its members
				// such as oiFalse, which is also the failure default.
				if (!LibInvoke.OIProjectGetIOIProjectIsCommandQueued(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectIsCommandQueued");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public TOIBool IsCommandQueued {
			get { return GetIsCommandQueued(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectIsDownloadInProgress
		//### Returns Value
		//###########################################################################
		TOIBool GetIsDownloadInProgress()
		{
			TOIBool Value = TOIBool.oiFalse;
			try {
				// Reported by the native side per read; polling this property makes one native
				// call each time.
				if (!LibInvoke.OIProjectGetIOIProjectIsDownloadInProgress(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectIsDownloadInProgress");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public TOIBool IsDownloadInProgress {
			get { return GetIsDownloadInProgress(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectDrivers
		//### Returns Value
		//###########################################################################
		long GetDrivers()
		{
			long Value = 0;
			try {
				// Drivers, Protocols, ApplicationCodecs, DebugInfoLoaders, CurrentProfile and
				// TargetSystem each return a raw long from the native side and 0 when the call
				// fails.
				if (!LibInvoke.OIProjectGetIOIProjectDrivers(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectDrivers");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public long Drivers {
			get { return GetDrivers(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectProtocols
		//### Returns Value
		//###########################################################################
		long GetProtocols()
		{
			long Value = 0;
			try {
				if (!LibInvoke.OIProjectGetIOIProjectProtocols(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectProtocols");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public long Protocols {
			get { return GetProtocols(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectApplicationCodecs
		//### Returns Value
		//###########################################################################
		long GetApplicationCodecs()
		{
			long Value = 0;
			try {
				// Not wrapped or cached here; each access to ApplicationCodecs repeats the native
				// call.
				if (!LibInvoke.OIProjectGetIOIProjectApplicationCodecs(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectApplicationCodecs");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public long ApplicationCodecs {
			get { return GetApplicationCodecs(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectDebugInfoLoaders
		//### Returns Value
		//###########################################################################
		long GetDebugInfoLoaders()
		{
			long Value = 0;
			try {
				if (!LibInvoke.OIProjectGetIOIProjectDebugInfoLoaders(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectDebugInfoLoaders");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public long DebugInfoLoaders {
			get { return GetDebugInfoLoaders(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectCurrentProfile
		//### Returns Value
		//###########################################################################
		long GetCurrentProfile()
		{
			long Value = 0;
			try {
				// CurrentProfile has no setter here; only reading is exposed.
				if (!LibInvoke.OIProjectGetIOIProjectCurrentProfile(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectCurrentProfile");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public long CurrentProfile {
			get { return GetCurrentProfile(); }
		}


		//###########################################################################
		//### Interface function to call native OIProjectGetIOIProjectTargetSystem
		//### Returns Value
		//###########################################################################
		long GetTargetSystem()
		{
			long Value = 0;
			try {
				// The last getter follows the same fail-to-0 rule as the others.
				if (!LibInvoke.OIProjectGetIOIProjectTargetSystem(FItemHandle, out Value)) throw new Exception("OIProjectGetIOIProjectTargetSystem");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public long TargetSystem {
			get { return GetTargetSystem(); }
		}
	}
}
