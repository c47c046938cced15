/*
 * Wraps a native target-system object and exposes its state as read-only properties. These cover
 * addresses, a feature word, debug-info location, size and CRC, name, description, info signature
 * and version, subsystem count, status flags, and two version pairs. Each property calls a private
 * getter. The getter makes one native call with the stored handle and returns a zero, oiFalse or
 * empty default if the call reports failure. Text values come from a two-call exchange: the first
 * call reports the length, and the second fills an unmanaged buffer that is freed in a finally
 * block. The constructor either creates a native object or adopts a given handle, and Dispose
 * destroys it.
 */
using System;
using System.Runtime.InteropServices;

namespace OI_Runtime
{
	public class OITargetSystem : System.IDisposable
	{
		private long FItemHandle;
		public long Handle => FItemHandle;

		public OITargetSystem(long AInterfaceHandle = 0)
		{
			try
			{
				// Zero means the library creates a new object. Any other value is adopted as is,
				// and Dispose will later destroy that handle.
				FItemHandle = AInterfaceHandle;
				if ((FItemHandle == 0))
                {
                    if (!LibInvoke.OITargetSystemCreate(out FItemHandle)) {
						throw new Exception("OITargetSystemCreate");
					}
				}
			}
			catch (Exception ex)
			{
				// Creation failures end here, and the field may still be 0 afterwards.
				LibInvoke.LibCallError(ex.Message);
			}
		}

        /// <summary>
        /// Runs Dispose during finalization. Because Dispose checks for a zero handle, running it
        /// after an explicit Dispose does not destroy the object twice.
        /// </summary>
        ~OITargetSystem() {
			Dispose();
        }

		public virtual void Dispose()
		{
			try
			{
				if ((FItemHandle != 0))
                {
                    // When Destroy fails, the exception skips the reset, so the field stays
                    // nonzero.
                    if (!LibInvoke.OITargetSystemDestroy(FItemHandle)) {
						throw new Exception("OITargetSystemDestroy");
					}
					FItemHandle = 0;
				}
			}
			catch (Exception ex)
			{
				LibInvoke.LibCallError(ex.Message);
			}
		}

		/// <summary>
		/// Reads the value as an unsigned 32-bit integer through out. After a failure the initial 0
		/// is returned.
		/// </summary>
		private uint GetAppEndAddress() {
			uint ItemResult = 0;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemAppEndAddress(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemAppEndAddress");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		/// <summary>
		/// There is no setter, so this class offers no way to change the value from managed code.
		/// </summary>
		public uint AppEndAddress => GetAppEndAddress();

		private uint GetAppStartAddress() {
			uint ItemResult = 0;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemAppStartAddress(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemAppStartAddress");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public uint AppStartAddress => GetAppStartAddress();

		private uint GetBaseAddress() {
			uint ItemResult = 0;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemBaseAddress(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemBaseAddress");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		/// <summary>
		/// Like the other addresses, this is fetched again from native code on every read.
		/// </summary>
		public uint BaseAddress => GetBaseAddress();

		private uint GetFeatures() {
			uint ItemResult = 0;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemFeatures(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemFeatures");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		/// <summary>
		/// Returned exactly as native code reports it. No bits are interpreted here.
		/// </summary>
		public uint Features => GetFeatures();

		private TOIBool GetDebugInfoValid() {
			TOIBool ItemResult = TOIBool.oiFalse;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemDebugInfoValid(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemDebugInfoValid");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		/// <summary>
		/// Read with the same out-parameter pattern as the other flags. The initial oiFalse doubles
		/// as the failure result.
		/// </summary>
		public TOIBool DebugInfoValid => GetDebugInfoValid();

		private string GetDescription() {
			string ItemResult = "";
			try {
				string RetVal = "";
                int bufferLen = 0;

				// First call, with no buffer, only fills bufferLen with the needed byte count.
				if (!LibInvoke.OITargetSystemGetIOITargetSystemDescription(FItemHandle, IntPtr.Zero, ref bufferLen)) {
					throw new Exception("OITargetSystemGetIOITargetSystemDescription");
				}
                // Allocates the reported length plus one byte. A length of 0 still gives a 1-byte
                // buffer, and the second call is still made.
                IntPtr buffer = Marshal.AllocHGlobal(bufferLen + 1);
				try {
					if (!LibInvoke.OITargetSystemGetIOITargetSystemDescription(FItemHandle, buffer, ref bufferLen)) {
						throw new Exception("OITargetSystemGetIOITargetSystemDescription");
					}

					// Decodes the number of bytes that the second call left in bufferLen.
					RetVal = LibInvoke.StringFromNativeUtf8(buffer, bufferLen);
				}
				finally {
					Marshal.FreeHGlobal(buffer);
				}

				// An empty result can mean either that native code reported a zero length or that
				// a call failed.
				if (bufferLen > 0) {
					ItemResult = RetVal;
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public string Description => GetDescription();

		private uint GetDebugInfoAddress() {
			uint ItemResult = 0;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemDebugInfoAddress(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemDebugInfoAddress");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public uint DebugInfoAddress => GetDebugInfoAddress();

		private uint GetDebugInfoSize() {
			uint ItemResult = 0;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemDebugInfoSize(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemDebugInfoSize");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public uint DebugInfoSize => GetDebugInfoSize();

		/// <summary>
		/// The CRC is passed through unchanged. No checksum is computed or checked on the managed
		/// side.
		/// </summary>
		private uint GetDebugInfoCRC() {
			uint ItemResult = 0;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemDebugInfoCRC(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemDebugInfoCRC");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public uint DebugInfoCRC => GetDebugInfoCRC();

		/// <summary>
		/// Uses the same length-then-fill exchange, and the buffer is released whether the second
		/// call succeeds or throws.
		/// </summary>
		private string GetInfoSignature() {
			string ItemResult = "";
			try {
				string RetVal = "";
                int bufferLen = 0;

				if (!LibInvoke.OITargetSystemGetIOITargetSystemInfoSignature(FItemHandle, IntPtr.Zero, ref bufferLen)) {
					throw new Exception("OITargetSystemGetIOITargetSystemInfoSignature");
				}
                IntPtr buffer = Marshal.AllocHGlobal(bufferLen + 1);
				try {
					if (!LibInvoke.OITargetSystemGetIOITargetSystemInfoSignature(FItemHandle, buffer, ref bufferLen)) {
						throw new Exception("OITargetSystemGetIOITargetSystemInfoSignature");
					}

					RetVal = LibInvoke.StringFromNativeUtf8(buffer, bufferLen);
				}
				finally {
					Marshal.FreeHGlobal(buffer);
				}

				if (bufferLen > 0) {
					ItemResult = RetVal;
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public string InfoSignature => GetInfoSignature();

		/// <summary>
		/// Stored as an unsigned 16-bit value, a narrower type than the other numeric properties.
		/// </summary>
		private ushort GetInfoVersion() {
			ushort ItemResult = 0;
			try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemInfoVersion(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemInfoVersion");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public ushort InfoVersion => GetInfoVersion();

		/// <summary>
		/// Reads the name with the same two calls and UTF-8 decoding as Description and
		/// InfoSignature.
		/// </summary>
		private string GetName() {
			string ItemResult = "";
			try {
				string RetVal = "";
                int bufferLen = 0;

				if (!LibInvoke.OITargetSystemGetIOITargetSystemName(FItemHandle, IntPtr.Zero, ref bufferLen)) {
					throw new Exception("OITargetSystemGetIOITargetSystemName");
				}
                IntPtr buffer = Marshal.AllocHGlobal(bufferLen + 1);
				try {
					if (!LibInvoke.OITargetSystemGetIOITargetSystemName(FItemHandle, buffer, ref bufferLen)) {
						throw new Exception("OITargetSystemGetIOITargetSystemName");
					}

					RetVal = LibInvoke.StringFromNativeUtf8(buffer, bufferLen);
				}
				finally {
					Marshal.FreeHGlobal(buffer);
				}

				if (bufferLen > 0) {
					ItemResult = RetVal;
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public string Name => GetName();

        /// <summary>
        /// A signed count returned by native code. After a failure it reads 0.
        /// </summary>
        private int GetSubsystemCount() {
            int ItemResult = 0;
            try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemSubsystemCount(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemSubsystemCount");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }

            return ItemResult;
        }

        public int SubsystemCount => GetSubsystemCount();

        private TOIBool GetTargetInfoRead() {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemTargetInfoRead(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemTargetInfoRead");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		/// <summary>
		/// Each status flag is queried on demand, so consecutive reads can differ if the target's
		/// state changes between them.
		/// </summary>
		public TOIBool TargetInfoRead => GetTargetInfoRead();

		private TOIBool GetTargetLoggedOn() {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemTargetLoggedOn(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemTargetLoggedOn");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		/// <summary>
		/// Returns oiFalse both when native code reports that state and when the call itself fails.
		/// </summary>
		public TOIBool TargetLoggedOn => GetTargetLoggedOn();

		private TOIBool GetTargetValid() {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemTargetValid(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemTargetValid");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public TOIBool TargetValid => GetTargetValid();

		/// <summary>
		/// The version numbers come from four separate native calls. Reading major and minor can
		/// therefore see values from different moments.
		/// </summary>
		private int GetVerMajor() {
            int ItemResult = 0;
            try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemVerMajor(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemVerMajor");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

            return ItemResult;
		}

		public int VerMajor => GetVerMajor();

        private int GetVerMinor() {
            int ItemResult = 0;
            try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemVerMinor(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemVerMinor");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

            return ItemResult;
		}

		public int VerMinor => GetVerMinor();

        /// <summary>
        /// The BL pair is read separately from the plain VerMajor and VerMinor pair, each with its
        /// own native call.
        /// </summary>
        private int GetVerMajorBL() {
            int ItemResult = 0;
            try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemVerMajorBL(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemVerMajorBL");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

            return ItemResult;
		}

		public int VerMajorBL => GetVerMajorBL();

        private int GetVerMinorBL() {
            int ItemResult = 0;
            try {
				if (!LibInvoke.OITargetSystemGetIOITargetSystemVerMinorBL(FItemHandle, out ItemResult)) {
					throw new Exception("OITargetSystemGetIOITargetSystemVerMinorBL");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

            return ItemResult;
		}

		/// <summary>
		/// Like every getter here, failures go to LibCallError and the default 0 is returned if
		/// that call returns.
		/// </summary>
		public int VerMinorBL => GetVerMinorBL();
	}
}
