/*
 * Wraps one native communication-profile object, reached through a numeric handle, and exposes its
 * settings as read/write properties. Each property forwards to a private getter or setter. That
 * method calls the matching LibInvoke entry point with the stored handle. If the call reports
 * false, the method raises an exception whose message is the entry-point name, catches it, and
 * passes that message to LibInvoke.LibCallError. Nothing is cached on the managed side: every
 * property read or write crosses into native code. The handle must stay valid from construction
 * until Dispose has run.
 */
using System;
using System.Runtime.InteropServices;

namespace OI_Runtime
{
	public class OIComProfile : System.IDisposable
	{
		/// <summary>
		/// Native handle for the wrapped profile; 0 means no object is held. Every native call in
		/// this class passes this value.
		/// </summary>
		private long FItemHandle;
		public long Handle => FItemHandle;

		/// <summary>
		/// A nonzero argument wraps an existing native profile, and a zero argument asks the
		/// library to create a new one. Dispose destroys whichever handle is held, including one
		/// passed in here.
		/// </summary>
		public OIComProfile(long AInterfaceHandle = 0)
		{
			try
			{
				FItemHandle = AInterfaceHandle;
				// For a zero argument, Create writes the new handle straight into the field
				// through out.
				if ((FItemHandle == 0))
				{
					if (!LibInvoke.OIComProfileCreate(out FItemHandle))
					{
						throw new Exception("OIComProfileCreate");
					}
				}
			}
			catch (Exception ex)
			{
				// A failed create is reported here and not rethrown from this catch, so the field
				// can still be 0 afterwards if LibCallError returns.
				LibInvoke.LibCallError(ex.Message);
			}
		}

		/// <summary>
		/// Lets the garbage collector release the native object if Dispose was never called. The
		/// handle check inside Dispose keeps a second run from destroying it twice.
		/// </summary>
		~OIComProfile() {
			Dispose();
		}

		/// <summary>
		/// Does nothing when the handle is already 0. This makes repeated calls, and the finalizer
		/// call that follows an explicit Dispose, harmless.
		/// </summary>
		public virtual void Dispose()
		{
			try
			{
				if ((FItemHandle != 0))
				{
					// If Destroy reports false, the exception skips the reset below, so the field
					// keeps its old nonzero value.
					if (!LibInvoke.OIComProfileDestroy(FItemHandle))
					{
						throw new Exception("OIComProfileDestroy");
					}
					// Cleared only after a successful destroy, so later calls do not reuse a
					// handle that has been freed.
					FItemHandle = 0;
				}
			}
			catch (Exception ex)
			{
				LibInvoke.LibCallError(ex.Message);
			}
		}

		private int GetDataFillIn() {
            int ItemResult = 0;
            try {
				// The native side writes the value through out. On failure the initial 0 is what
				// gets returned, if LibCallError returns.
				if (!LibInvoke.OIComProfileGetIOIComProfileDataFillIn(FItemHandle, out ItemResult)) {
					throw new Exception("OIComProfileGetIOIComProfileDataFillIn");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
        }

		private void SetDataFillIn(int Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileDataFillIn(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileDataFillIn");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}
        }

		/// <summary>
		/// Each read or write makes a fresh native call, so two reads can differ if native code
		/// changes the value in between.
		/// </summary>
		public int DataFillIn
        {
			get { return GetDataFillIn(); }
			set { SetDataFillIn(value); }
        }

		private string GetExpectedTargetName() {
			string ItemResult = "";
			try {
				string RetVal = "";
                int bufferLen = 0;

				// First call passes no buffer and only asks for the required byte length, which it
				// writes into bufferLen.
				if (!LibInvoke.OIComProfileGetIOIComProfileExpectedTargetName(FItemHandle, IntPtr.Zero, ref bufferLen)) {
					throw new Exception("OIComProfileGetIOIComProfileExpectedTargetName");
				}
                // Allocates one byte more than the reported length. For example, a reported length
                // of 5 gives a 6-byte buffer.
                IntPtr buffer = Marshal.AllocHGlobal(bufferLen + 1);
				try {
					// Second call fills the buffer and may rewrite bufferLen. The updated value is
					// used for decoding below.
					if (!LibInvoke.OIComProfileGetIOIComProfileExpectedTargetName(FItemHandle, buffer, ref bufferLen)) {
						throw new Exception("OIComProfileGetIOIComProfileExpectedTargetName");
					}

					// Decodes exactly bufferLen bytes as UTF-8. With the example above, 5 bytes
					// are decoded even though 6 were allocated.
					RetVal = LibInvoke.StringFromNativeUtf8(buffer, bufferLen);
				}
				finally {
					// The finally block frees the unmanaged buffer even when the second call
					// throws, so no allocation is leaked.
					Marshal.FreeHGlobal(buffer);
				}

				// A zero final length leaves the result as the empty string set at the start, not
				// the decoded text.
				if (bufferLen > 0) {
					ItemResult = RetVal;
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

            return ItemResult;
		}

		private void SetExpectedTargetName(string AValue) {
			try {
				// The string goes through LibInvoke.NativeUtf8FromString before it crosses to
				// native code. The same call shape handles both empty and non-empty strings.
				if (!LibInvoke.OIComProfileSetIOIComProfileExpectedTargetName(FItemHandle, LibInvoke.NativeUtf8FromString(AValue))) {
					throw new Exception("OIComProfileSetIOIComProfileExpectedTargetName");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}
		}

        public string ExpectedTargetName
        {
			get { return GetExpectedTargetName(); }
			set { SetExpectedTargetName(value); }
        }

		private TOIBool GetLogCommunication() {
            // Starts as oiFalse, so a failed native read yields oiFalse if LibCallError returns.
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OIComProfileGetIOIComProfileLogCommunication(FItemHandle, out ItemResult)) {
					throw new Exception("OIComProfileGetIOIComProfileLogCommunication");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
        }

		private void SetLogCommunication(TOIBool Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileLogCommunication(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileLogCommunication");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}
        }

		/// <summary>
		/// Boolean-like settings use the TOIBool type, not the C# bool, and pass it to native code
		/// unchanged.
		/// </summary>
		public TOIBool LogCommunication
        {
			get { return GetLogCommunication(); }
			set { SetLogCommunication(value); }
        }	

        private int GetMaxCollectionSize() {
		 int ItemResult = 0;
            try {
			if (!LibInvoke.OIComProfileGetIOIComProfileMaxCollectionSize(FItemHandle, out ItemResult)) {
					throw new Exception("OIComProfileGetIOIComProfileMaxCollectionSize");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }

			return ItemResult;
        }

        private void SetMaxCollectionSize(int Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileMaxCollectionSize(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileMaxCollectionSize");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }
        }

		/// <summary>
		/// Integer settings are passed to native code unchecked. Range checks, if any, happen on
		/// the native side.
		/// </summary>
		public int MaxCollectionSize
        {
			get { return GetMaxCollectionSize(); }
			set { SetMaxCollectionSize(value); }
        }

        private int GetReadRetryCount() {
        int ItemResult = 0;
            try {
				    if (!LibInvoke.OIComProfileGetIOIComProfileReadRetryCount(FItemHandle, out ItemResult)) {
					    throw new Exception("OIComProfileGetIOIComProfileReadRetryCount");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }

			return ItemResult;
        }

        private void SetReadRetryCount(int Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileReadRetryCount(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileReadRetryCount");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }
        }

		public int ReadRetryCount
        {
			get { return GetReadRetryCount(); }
			set { SetReadRetryCount(value); }
        }

		private TOIBool GetReadTargetInfo() {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OIComProfileGetIOIComProfileReadTargetInfo(FItemHandle, out ItemResult)) {
					throw new Exception("OIComProfileGetIOIComProfileReadTargetInfo");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
        }

		private void SetReadTargetInfo(TOIBool Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileReadTargetInfo(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileReadTargetInfo");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}
        }

		public TOIBool ReadTargetInfo
        {
			get { return GetReadTargetInfo(); }
			set { SetReadTargetInfo(value); }
        }

		private int GetReconnectCount() {
			int ItemResult = 0;
            try {
				if (!LibInvoke.OIComProfileGetIOIComProfileReconnectCount(FItemHandle, out ItemResult)) {
					throw new Exception("OIComProfileGetIOIComProfileReconnectCount");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }

            return ItemResult;
		}

		private void SetReconnectCount(int Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileReconnectCount(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileReconnectCount");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }
		}

		/// <summary>
		/// Follows the same get and set pattern as the other integer settings.
		/// </summary>
		public int ReconnectCount
        {
			get { return GetReconnectCount(); }
			set { SetReconnectCount(value); }
        }

		private TOIBool GetSortAppSegments() {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OIComProfileGetIOIComProfileSortAppSegments(FItemHandle, out ItemResult)) {
					throw new Exception("OIComProfileGetIOIComProfileSortAppSegments");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
        }

		private void SetSortAppSegments(TOIBool Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileSortAppSegments(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileSortAppSegments");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}
		}

		public TOIBool SortAppSegments
        {
			get { return GetSortAppSegments(); }
			set { SetSortAppSegments(value); }
        }

		private int GetThreadSlowDown() {
            int ItemResult = 0;
            try {
				if (!LibInvoke.OIComProfileGetIOIComProfileThreadSlowDown(FItemHandle, out ItemResult)) {
					throw new Exception("OIComProfileGetIOIComProfileThreadSlowDown");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }

            return ItemResult;
		}

		private void SetThreadSlowDown(int Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileThreadSlowDown(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileThreadSlowDown");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }
		}

		public int ThreadSlowDown
        {
			get { return GetThreadSlowDown(); }
			set { SetThreadSlowDown(value); }
        }

		private int GetWriteRetryCount() {
            int ItemResult = 0;
            try {
				if (!LibInvoke.OIComProfileGetIOIComProfileWriteRetryCount(FItemHandle, out ItemResult)) {
					throw new Exception("OIComProfileGetIOIComProfileWriteRetryCount");
				}
            }
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }

			return ItemResult;
		}

		private void SetWriteRetryCount(int Value) {
            try {
				if (!LibInvoke.OIComProfileSetIOIComProfileWriteRetryCount(FItemHandle, Value)) {
					throw new Exception("OIComProfileSetIOIComProfileWriteRetryCount");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }
		}

		/// <summary>
		/// The last setting uses the same pattern: a private getter and setter, each making one
		/// native call and routing any failure to LibCallError.
		/// </summary>
		public int WriteRetryCount
        {
			get { return GetWriteRetryCount(); }
			set { SetWriteRetryCount(value); }
        }
	}
}
