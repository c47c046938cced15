/*
 * Wraps a native list of plugins, addressed through a numeric handle, and works with entries by
 * integer index. Add and Find return an index. The other methods take that index to configure,
 * select, load or save a plugin's settings and localization as strings, or to read its id. Strings
 * coming back from native code use the same two-call pattern as the profile class. The first call
 * asks for a length, and the second fills an unmanaged buffer that is always freed. Failures are
 * reported through LibInvoke.LibCallError with the entry-point name as the message.
 */
using System;
using System.Runtime.InteropServices;

namespace OI_Runtime
{
	public class OIPluginList : System.IDisposable
	{
		private long FItemHandle;
		public long Handle => FItemHandle;

		public OIPluginList(long AInterfaceHandle = 0)
		{
			try
			{
				// A zero handle creates a new native list, and a nonzero handle wraps an existing
				// one. Dispose destroys whichever is held.
				FItemHandle = AInterfaceHandle;
				if ((FItemHandle == 0))
				{
					if (!LibInvoke.OIPluginListCreate(out FItemHandle))
					{
						throw new Exception("OIPluginListCreate");
					}
				}
			}
			catch (Exception ex)
			{
				LibInvoke.LibCallError(ex.Message);
			}
		}

        /// <summary>
        /// The finalizer calls Dispose so that the list is released if no caller did it.
        /// </summary>
        ~OIPluginList() {
			Dispose();
        }

		public virtual void Dispose()
		{
			try
			{
				if ((FItemHandle != 0))
				{
					if (!LibInvoke.OIPluginListDestroy(FItemHandle))
					{
						throw new Exception("OIPluginListDestroy");
					}
					// Reset only after a successful destroy, so repeated Dispose calls skip the
					// native call.
					FItemHandle = 0;
				}
			}
			catch (Exception ex)
			{
				LibInvoke.LibCallError(ex.Message);
			}
		}

		/// <summary>
		/// The path is passed through LibInvoke.NativeUtf8FromString. The index returned by native
		/// code is what later calls use to address this plugin.
		/// </summary>
		public int Add(string Path) {
            int ReplyIndex = 0;
            try {
				if (!LibInvoke.OIPluginListIOIPluginListAdd(FItemHandle, LibInvoke.NativeUtf8FromString(Path), out ReplyIndex)) {
					throw new Exception("OIPluginListIOIPluginListAdd");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }

            // If the native call fails, 0 is returned, and 0 cannot be told apart from a real
            // first index.
            return ReplyIndex;
		}

		public TOIBool Configure(int Index, long AppHandle) {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OIPluginListIOIPluginListConfigure(FItemHandle, Index, AppHandle, out ItemResult)) {
					throw new Exception("OIPluginListIOIPluginListConfigure");
				}
			}
			catch (Exception ex){
				LibInvoke.LibCallError(ex.Message);
			}

            return ItemResult;
		}

		/// <summary>
		/// Looks a plugin up by its id string and returns the index reported by native code, or 0
		/// after a failure.
		/// </summary>
		public int Find(string Id) {
            int ReplyIndex = 0;
            try {
				if (!LibInvoke.OIPluginListIOIPluginListFind(FItemHandle, LibInvoke.NativeUtf8FromString(Id), out ReplyIndex)) {
					throw new Exception("OIPluginListIOIPluginListFind");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }
            return ReplyIndex;
		}

		public TOIBool LoadConfig(int Index, string ConfigXml) {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OIPluginListIOIPluginListLoadConfig(FItemHandle, Index, LibInvoke.NativeUtf8FromString(ConfigXml), out ItemResult)) {
					throw new Exception("OIPluginListIOIPluginListLoadConfig");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		public TOIBool LocalizationLoad(int Index, string XmlContent) {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OIPluginListIOIPluginListLocalizationLoad(FItemHandle, Index, LibInvoke.NativeUtf8FromString(XmlContent), out ItemResult)) {
					throw new Exception("OIPluginListIOIPluginListLocalizationLoad");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		/// <summary>
		/// The out string is set to empty first, so callers always receive a non-null value, even
		/// if the native calls fail.
		/// </summary>
		public TOIBool LocalizationSave(int Index, out string XmlContent) {
			XmlContent = "";
			TOIBool ItemResult = TOIBool.oiFalse;
            try {
				string RetVal = "";
                int bufferLen = 0;

				// Both calls set ItemResult, so the returned TOIBool comes from the second,
				// buffer-filling call.
				if (!LibInvoke.OIPluginListIOIPluginListLocalizationSave(FItemHandle, Index, IntPtr.Zero, ref bufferLen, out ItemResult)) {
					throw new Exception("OIPluginListIOIPluginListLocalizationSave");
				}
                // Allocates one more byte than the length reported by the first call. For example,
                // a length of 120 gives a 121-byte buffer.
                IntPtr buffer = Marshal.AllocHGlobal(bufferLen + 1);
				try {
					if (!LibInvoke.OIPluginListIOIPluginListLocalizationSave(FItemHandle, Index, buffer, ref bufferLen, out ItemResult)) {
						throw new Exception("OIPluginListIOIPluginListLocalizationSave");
					}

					RetVal = LibInvoke.StringFromNativeUtf8(buffer, bufferLen);
				}
				finally {
					Marshal.FreeHGlobal(buffer);
				}

				// Only a positive final length replaces the empty string in the out parameter.
				if (bufferLen > 0) {
					XmlContent = RetVal;
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

            return ItemResult;
		}

		/// <summary>
		/// Works like LocalizationSave but returns the plugin's configuration string.
		/// </summary>
		public TOIBool SaveConfig(int Index, out string ConfigXml) {
			ConfigXml = "";
			TOIBool ItemResult = TOIBool.oiFalse;
			try {
				string RetVal = "";
                int bufferLen = 0;

				if (!LibInvoke.OIPluginListIOIPluginListSaveConfig(FItemHandle, Index, IntPtr.Zero, ref bufferLen, out ItemResult)) {
					throw new Exception("OIPluginListIOIPluginListSaveConfig");
				}
                IntPtr buffer = Marshal.AllocHGlobal(bufferLen + 1);
				try {
					if (!LibInvoke.OIPluginListIOIPluginListSaveConfig(FItemHandle, Index, buffer, ref bufferLen, out ItemResult)) {
						throw new Exception("OIPluginListIOIPluginListSaveConfig");
					}

					RetVal = LibInvoke.StringFromNativeUtf8(buffer, bufferLen);
				}
				finally {
					Marshal.FreeHGlobal(buffer);
				}

				if (bufferLen > 0) {
					ConfigXml = RetVal;
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

            return ItemResult;
		}

		/// <summary>
		/// Passes the index straight to native code. What counts as an invalid index is decided
		/// there.
		/// </summary>
		public TOIBool Select(int Index) {
            TOIBool ItemResult = TOIBool.oiFalse;
            try {
				if (!LibInvoke.OIPluginListIOIPluginListSelect(FItemHandle, Index, out ItemResult)) {
					throw new Exception("OIPluginListIOIPluginListSelect");
				}
			}
			catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
			}

			return ItemResult;
		}

		private int GetCount() {
            int ItemResult = 0;
            try {
				if (!LibInvoke.OIPluginListGetIOIPluginListCount(FItemHandle, out ItemResult)) {
					throw new Exception("OIPluginListGetIOIPluginListCount");
				}
            }
            catch (Exception ex) {
				LibInvoke.LibCallError(ex.Message);
            }

            return ItemResult;
		}

		/// <summary>
		/// Asks native code for the count on every read, so it reflects Add calls made since the
		/// last read.
		/// </summary>
		public int Count => GetCount();

		/// <summary>
		/// Returns the id for an index through the two-call buffer pattern. The result is empty if
		/// the length is 0 or a call fails.
		/// </summary>
		public string GetId(int Index)
		{
			string ItemResult = "";
            try {
				string RetVal = "";
                int bufferLen = 0;
				
				if (!LibInvoke.OIPluginListGetIOIPluginListId(FItemHandle, Index, IntPtr.Zero, ref bufferLen)) {
					throw new Exception("OIPluginListGetIOIPluginListId");
				}
                IntPtr buffer = Marshal.AllocHGlobal(bufferLen + 1);
				try {
					if (!LibInvoke.OIPluginListGetIOIPluginListId(FItemHandle, Index, buffer, ref bufferLen)) {
						throw new Exception("OIPluginListGetIOIPluginListId");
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

	}
}
