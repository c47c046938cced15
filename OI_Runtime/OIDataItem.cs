/*
 * Wraps one native data item, identified by a 64-bit handle, in a managed object. Every property
 * and method forwards straight to a matching exported function from LibInvoke, so nothing is
 * cached on the managed side and each read or write is a fresh native call. The constructor either
 * creates the handle or adopts one from the caller; all members share it, and it is released once
 * by Dispose or the finalizer. Each native call reports success as a bool; a false result becomes
 * an exception carrying the function name, which is caught locally and passed to LibCallError.
 * Text crosses the boundary as UTF-8, and reads use a query-length-then-fill pair of calls into a
 * temporary unmanaged buffer.
 */
using System;
using System.Runtime.InteropServices;
using static OI_Runtime.LibInvoke;
namespace OI_Runtime {
  /// <summary>
  /// Owns FItemHandle for its whole lifetime and exposes it through Handle. Scalar, text and
  /// indexed members all follow the same guarded-call shape, so a change to error handling has to
  /// be repeated in every accessor.
  /// </summary>
  public class OIDataItem : IDisposable {
    /// <summary>
    /// Native handle of the item. It is 0 before creation succeeds and after Dispose, and every
    /// member passes it to the native side unchanged, including when it is 0.
    /// </summary>
    private long FItemHandle;
    /// <summary>
    /// Exposes the raw handle without handing over ownership; this object still destroys it in
    /// Dispose, and the value reads as 0 afterwards.
    /// </summary>
    public long Handle { get { return FItemHandle; } }
    /// <summary>
    /// Passing a nonzero handle adopts an existing native item. Passing the default 0 asks the
    /// native side to create a new one, whose handle is written straight into FItemHandle through
    /// the out parameter.
    /// </summary>
    public OIDataItem(long AInterfaceHandle = 0) {
      try {
        FItemHandle = AInterfaceHandle;
        // If creation fails, the handle stays 0 and the error goes to LibCallError instead of
        // being thrown directly from here. Later calls on this object then pass handle 0 to the
        // native side.
        if (FItemHandle == 0 && !OIDataItemCreate(out FItemHandle)) { throw new Exception("OIDataItemCreate"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// The finalizer reuses Dispose, so an item that was never disposed is still destroyed when it
    /// is collected. Because Dispose zeroes the handle first time round, running both is harmless.
    /// </summary>
    ~OIDataItem() { Dispose(); }
    /// <summary>
    /// Destroys the native item whatever its origin, including a handle adopted in the constructor,
    /// so a caller who passes a handle in gives up ownership of it.
    /// </summary>
    public virtual void Dispose() {
      try {
        if (FItemHandle != 0) {
          // On failure the exception skips the zeroing below, so the handle is kept and a later
          // Dispose or the finalizer attempts the destroy again.
          if (!OIDataItemDestroy(FItemHandle)) { throw new Exception("OIDataItemDestroy"); }
          // Zeroing here is what makes a second Dispose, or the finalizer after an explicit
          // Dispose, a no-op.
          FItemHandle = 0;
        }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Action methods like this one return nothing; a native failure shows up only as a
    /// LibCallError call carrying the function name.
    /// </summary>
    public void ForceUpdate() {
      try {
        if (!OIDataItemIOIDataItemForceUpdate(FItemHandle)) { throw new Exception("OIDataItemIOIDataItemForceUpdate"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// The wrapper keeps no received flag of its own; both this reset and the DataReceived property
    /// go to the native item.
    /// </summary>
    public void ResetDataReceived() {
      try {
        if (!OIDataItemIOIDataItemResetDataReceived(FItemHandle)) { throw new Exception("OIDataItemIOIDataItemResetDataReceived"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Takes no arguments and returns no data; any values it causes to change are seen only through
    /// later property reads.
    /// </summary>
    public void TriggerRead() {
      try {
        if (!OIDataItemIOIDataItemTriggerRead(FItemHandle)) { throw new Exception("OIDataItemIOIDataItemTriggerRead"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Getter pattern used by every scalar property: VResult starts at 0, the native call fills it
    /// through the out parameter, and whatever it then holds is returned, even after a failure has
    /// been passed to LibCallError.
    /// </summary>
    private uint GetAddressValue() {
      uint VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemAddressValue(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemAddressValue"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    /// <summary>
    /// Setter pattern: the value goes straight through with no range check in this wrapper, and a
    /// native rejection is reported through LibCallError.
    /// </summary>
    private void SetAddressValue(uint Value) {
      try {
        if (!OIDataItemSetIOIDataItemAddressValue(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemAddressValue"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Each get or set is a separate native round trip; nothing is cached, so two reads can each
    /// reach the native item.
    /// </summary>
    public uint AddressValue { get { return GetAddressValue(); } set { SetAddressValue(value); } }
    private int GetAddressBitPos() {
      int VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemAddressBitPos(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemAddressBitPos"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetAddressBitPos(int Value) {
      try {
        if (!OIDataItemSetIOIDataItemAddressBitPos(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemAddressBitPos"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Signed int is passed through unchanged, so a negative bit position reaches the native side
    /// as is.
    /// </summary>
    public int AddressBitPos { get { return GetAddressBitPos(); } set { SetAddressBitPos(value); } }
    private int GetAddressBitWidth() {
      int VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemAddressBitWidth(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemAddressBitWidth"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetAddressBitWidth(int Value) {
      try {
        if (!OIDataItemSetIOIDataItemAddressBitWidth(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemAddressBitWidth"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Same pattern as AddressBitPos, with an int passed straight through.
    /// </summary>
    public int AddressBitWidth { get { return GetAddressBitWidth(); } set { SetAddressBitWidth(value); } }
    /// <summary>
    /// Text getter pattern shared by every string property: ask for the length, allocate, fetch
    /// into the buffer, decode, free. It returns "" when the length is 0 or any step fails.
    /// </summary>
    private string GetAllValuesAsText() {
      string VResult = "";
      try {
        string VString = "";
        // Passed by ref to both calls. The first call, with a null buffer, reports the needed
        // length in it; the second call receives that length and may update it.
        int VStrLen = 0;
        // A failure here throws before any allocation, so there is no buffer to release.
        if (!OIDataItemGetIOIDataItemAllValuesAsText(FItemHandle, IntPtr.Zero, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemAllValuesAsText"); }
        // Allocates one byte more than the reported length; for example, a reported length of 5
        // allocates 6 bytes.
        IntPtr VStrHandle = Marshal.AllocHGlobal(VStrLen + 1);
        // The try/finally releases the unmanaged buffer even when the fill call fails or the
        // decoding throws.
        try {
          if (!OIDataItemGetIOIDataItemAllValuesAsText(FItemHandle, VStrHandle, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemAllValuesAsText"); }
          // The length returned by the second call, not the allocation size, limits how many bytes
          // are decoded.
          VString = StringFromNativeUtf8(VStrHandle, VStrLen);
        } finally { Marshal.FreeHGlobal(VStrHandle); }
        // A zero length keeps the empty-string default instead of using the decoded text.
        if (VStrLen > 0) { VResult = VString; }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetAllValuesAsText(string Value) {
      try {
        // NativeUtf8FromString runs in the argument list, so the conversion happens before the
        // native call and regardless of the handle value.
        if (!OIDataItemSetIOIDataItemAllValuesAsText(FItemHandle, NativeUtf8FromString(Value))) { throw new Exception("OIDataItemSetIOIDataItemAllValuesAsText"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Reading and writing both go through text, so a value set here is read back as whatever text
    /// the native side produces.
    /// </summary>
    public string AllValuesAsText { get { return GetAllValuesAsText(); } set { SetAllValuesAsText(value); } }
    /// <summary>
    /// Same two-call text read as GetAllValuesAsText, against the CompileUnit functions.
    /// </summary>
    private string GetCompileUnit() {
      string VResult = "";
      try {
        string VString = "";
        int VStrLen = 0;
        // Length query with a null buffer; a failure throws before any allocation.
        if (!OIDataItemGetIOIDataItemCompileUnit(FItemHandle, IntPtr.Zero, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemCompileUnit"); }
        IntPtr VStrHandle = Marshal.AllocHGlobal(VStrLen + 1);
        try {
          if (!OIDataItemGetIOIDataItemCompileUnit(FItemHandle, VStrHandle, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemCompileUnit"); }
          VString = StringFromNativeUtf8(VStrHandle, VStrLen);
        } finally { Marshal.FreeHGlobal(VStrHandle); }
        // An empty result and a failed read both yield "".
        if (VStrLen > 0) { VResult = VString; }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetCompileUnit(string Value) {
      try {
        if (!OIDataItemSetIOIDataItemCompileUnit(FItemHandle, NativeUtf8FromString(Value))) { throw new Exception("OIDataItemSetIOIDataItemCompileUnit"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Both get and set go through UTF-8 conversion on every access.
    /// </summary>
    public string CompileUnit { get { return GetCompileUnit(); } set { SetCompileUnit(value); } }
    /// <summary>
    /// Count is kept by the native item; the indexed accessors below pass their Index without
    /// comparing it to this value.
    /// </summary>
    private int GetCount() {
      int VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemCount(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemCount"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    /// <summary>
    /// The int is passed unchecked, so zero or negative counts reach the native side unchanged.
    /// </summary>
    private void SetCount(int Value) {
      try {
        if (!OIDataItemSetIOIDataItemCount(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemCount"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    public int Count { get { return GetCount(); } set { SetCount(value); } }
    /// <summary>
    /// Returns the library's TOIBool rather than a .NET bool, and starts from oiFalse.
    /// </summary>
    private TOIBool GetDataReceived() {
      TOIBool VResult = TOIBool.oiFalse;
      try {
        if (!OIDataItemGetIOIDataItemDataReceived(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemDataReceived"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    /// <summary>
    /// Read-only, with no setter; ResetDataReceived is the only member here that changes it.
    /// </summary>
    public TOIBool DataReceived { get { return GetDataReceived(); } }
    /// <summary>
    /// VResult starts at oidtI8, which is what remains in it unless the native call writes another
    /// value.
    /// </summary>
    private TOIItemDataType GetDataType() {
      TOIItemDataType VResult = TOIItemDataType.oidtI8;
      try {
        if (!OIDataItemGetIOIDataItemDataType(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemDataType"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetDataType(TOIItemDataType Value) {
      try {
        if (!OIDataItemSetIOIDataItemDataType(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemDataType"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Get and set both use TOIItemDataType values, passed through unchanged.
    /// </summary>
    public TOIItemDataType DataType { get { return GetDataType(); } set { SetDataType(value); } }
    /// <summary>
    /// Same int getter pattern, starting from 0.
    /// </summary>
    private int GetDigits() {
      int VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemDigits(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemDigits"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetDigits(int Value) {
      try {
        if (!OIDataItemSetIOIDataItemDigits(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemDigits"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// The int is passed through with no range check.
    /// </summary>
    public int Digits { get { return GetDigits(); } set { SetDigits(value); } }
    /// <summary>
    /// VResult starts at oidfDec before the native call.
    /// </summary>
    private TOIItemFormat GetFormat() {
      TOIItemFormat VResult = TOIItemFormat.oidfDec;
      try {
        if (!OIDataItemGetIOIDataItemFormat(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemFormat"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetFormat(TOIItemFormat Value) {
      try {
        if (!OIDataItemSetIOIDataItemFormat(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemFormat"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Get and set both use TOIItemFormat values, passed through unchanged.
    /// </summary>
    public TOIItemFormat Format { get { return GetFormat(); } set { SetFormat(value); } }
    /// <summary>
    /// Same two-call text read as the other string getters, against the FullSymbol functions.
    /// </summary>
    private string GetFullSymbol() {
      string VResult = "";
      try {
        string VString = "";
        int VStrLen = 0;
        if (!OIDataItemGetIOIDataItemFullSymbol(FItemHandle, IntPtr.Zero, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemFullSymbol"); }
        // One byte beyond the length reported by the first call.
        IntPtr VStrHandle = Marshal.AllocHGlobal(VStrLen + 1);
        try {
          if (!OIDataItemGetIOIDataItemFullSymbol(FItemHandle, VStrHandle, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemFullSymbol"); }
          VString = StringFromNativeUtf8(VStrHandle, VStrLen);
        } finally { Marshal.FreeHGlobal(VStrHandle); }
        // A zero length yields "" rather than the decoded buffer.
        if (VStrLen > 0) { VResult = VString; }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetFullSymbol(string Value) {
      try {
        if (!OIDataItemSetIOIDataItemFullSymbol(FItemHandle, NativeUtf8FromString(Value))) { throw new Exception("OIDataItemSetIOIDataItemFullSymbol"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// The setter sends the whole string as UTF-8 in one call.
    /// </summary>
    public string FullSymbol { get { return GetFullSymbol(); } set { SetFullSymbol(value); } }
    /// <summary>
    /// Double view of the maximum; MaximumAsInt below is a separate native getter, so any
    /// conversion between the two happens on the native side.
    /// </summary>
    private double GetMaximum() {
      double VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemMaximum(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemMaximum"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetMaximum(double Value) {
      try {
        if (!OIDataItemSetIOIDataItemMaximum(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemMaximum"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    public double Maximum { get { return GetMaximum(); } set { SetMaximum(value); } }
    /// <summary>
    /// Integer view of the maximum as a 64-bit long, starting from 0.
    /// </summary>
    private long GetMaximumAsInt() {
      long VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemMaximumAsInt(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemMaximumAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetMaximumAsInt(long Value) {
      try {
        if (!OIDataItemSetIOIDataItemMaximumAsInt(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemMaximumAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Writing through this property and writing Maximum are two independent native calls, and this
    /// wrapper does nothing to reconcile them.
    /// </summary>
    public long MaximumAsInt { get { return GetMaximumAsInt(); } set { SetMaximumAsInt(value); } }
    /// <summary>
    /// Double view of the minimum, with MinimumAsInt as its separate integer counterpart.
    /// </summary>
    private double GetMinimum() {
      double VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemMinimum(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemMinimum"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetMinimum(double Value) {
      try {
        if (!OIDataItemSetIOIDataItemMinimum(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemMinimum"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    public double Minimum { get { return GetMinimum(); } set { SetMinimum(value); } }
    /// <summary>
    /// Integer view of the minimum as a long, starting from 0.
    /// </summary>
    private long GetMinimumAsInt() {
      long VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemMinimumAsInt(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemMinimumAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetMinimumAsInt(long Value) {
      try {
        if (!OIDataItemSetIOIDataItemMinimumAsInt(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemMinimumAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Like MaximumAsInt, it is forwarded as a long with no check against the Minimum or Maximum
    /// values.
    /// </summary>
    public long MinimumAsInt { get { return GetMinimumAsInt(); } set { SetMinimumAsInt(value); } }
    /// <summary>
    /// TOIBool flag starting from oiFalse, read from the native item on each access.
    /// </summary>
    private TOIBool GetMinMaxCheck() {
      TOIBool VResult = TOIBool.oiFalse;
      try {
        if (!OIDataItemGetIOIDataItemMinMaxCheck(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemMinMaxCheck"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetMinMaxCheck(TOIBool Value) {
      try {
        if (!OIDataItemSetIOIDataItemMinMaxCheck(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemMinMaxCheck"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Setting it only forwards the flag; this wrapper applies no min/max checks itself.
    /// </summary>
    public TOIBool MinMaxCheck { get { return GetMinMaxCheck(); } set { SetMinMaxCheck(value); } }
    /// <summary>
    /// Plain double getter; any use of this value in computing Value happens outside this wrapper.
    /// </summary>
    private double GetMultiplier() {
      double VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemMultiplier(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemMultiplier"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetMultiplier(double Value) {
      try {
        if (!OIDataItemSetIOIDataItemMultiplier(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemMultiplier"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    public double Multiplier { get { return GetMultiplier(); } set { SetMultiplier(value); } }
    /// <summary>
    /// Plain double getter starting from 0.
    /// </summary>
    private double GetOffset() {
      double VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemOffset(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemOffset"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetOffset(double Value) {
      try {
        if (!OIDataItemSetIOIDataItemOffset(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemOffset"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Get and set each make a native call with a double.
    /// </summary>
    public double Offset { get { return GetOffset(); } set { SetOffset(value); } }
    /// <summary>
    /// Same two-call text read, against the Symbol functions.
    /// </summary>
    private string GetSymbol() {
      string VResult = "";
      try {
        string VString = "";
        int VStrLen = 0;
        // Length query; a failure throws before the buffer is allocated.
        if (!OIDataItemGetIOIDataItemSymbol(FItemHandle, IntPtr.Zero, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemSymbol"); }
        IntPtr VStrHandle = Marshal.AllocHGlobal(VStrLen + 1);
        try {
          if (!OIDataItemGetIOIDataItemSymbol(FItemHandle, VStrHandle, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemSymbol"); }
          VString = StringFromNativeUtf8(VStrHandle, VStrLen);
        } finally { Marshal.FreeHGlobal(VStrHandle); }
        // A zero length yields "".
        if (VStrLen > 0) { VResult = VString; }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetSymbol(string Value) {
      try {
        if (!OIDataItemSetIOIDataItemSymbol(FItemHandle, NativeUtf8FromString(Value))) { throw new Exception("OIDataItemSetIOIDataItemSymbol"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// The setter converts the string to UTF-8 on every assignment.
    /// </summary>
    public string Symbol { get { return GetSymbol(); } set { SetSymbol(value); } }
    /// <summary>
    /// Read-only TOIBool starting from oiFalse; it is read from the native item, not computed here
    /// from Symbol.
    /// </summary>
    private TOIBool GetSymbolExists() {
      TOIBool VResult = TOIBool.oiFalse;
      try {
        if (!OIDataItemGetIOIDataItemSymbolExists(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemSymbolExists"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    /// <summary>
    /// No setter; it changes only through the native item.
    /// </summary>
    public TOIBool SymbolExists { get { return GetSymbolExists(); } }
    /// <summary>
    /// Same two-call text read, against the Title functions.
    /// </summary>
    private string GetTitle() {
      string VResult = "";
      try {
        string VString = "";
        int VStrLen = 0;
        if (!OIDataItemGetIOIDataItemTitle(FItemHandle, IntPtr.Zero, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemTitle"); }
        IntPtr VStrHandle = Marshal.AllocHGlobal(VStrLen + 1);
        try {
          if (!OIDataItemGetIOIDataItemTitle(FItemHandle, VStrHandle, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemTitle"); }
          VString = StringFromNativeUtf8(VStrHandle, VStrLen);
        } finally { Marshal.FreeHGlobal(VStrHandle); }
        // A zero length yields "".
        if (VStrLen > 0) { VResult = VString; }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetTitle(string Value) {
      try {
        if (!OIDataItemSetIOIDataItemTitle(FItemHandle, NativeUtf8FromString(Value))) { throw new Exception("OIDataItemSetIOIDataItemTitle"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Get and set each cross the boundary as UTF-8.
    /// </summary>
    public string Title { get { return GetTitle(); } set { SetTitle(value); } }
    /// <summary>
    /// Same two-call text read, against the Units functions.
    /// </summary>
    private string GetUnits() {
      string VResult = "";
      try {
        string VString = "";
        int VStrLen = 0;
        if (!OIDataItemGetIOIDataItemUnits(FItemHandle, IntPtr.Zero, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemUnits"); }
        IntPtr VStrHandle = Marshal.AllocHGlobal(VStrLen + 1);
        try {
          if (!OIDataItemGetIOIDataItemUnits(FItemHandle, VStrHandle, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemUnits"); }
          VString = StringFromNativeUtf8(VStrHandle, VStrLen);
        } finally { Marshal.FreeHGlobal(VStrHandle); }
        // A zero length yields "".
        if (VStrLen > 0) { VResult = VString; }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetUnits(string Value) {
      try {
        if (!OIDataItemSetIOIDataItemUnits(FItemHandle, NativeUtf8FromString(Value))) { throw new Exception("OIDataItemSetIOIDataItemUnits"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    public string Units { get { return GetUnits(); } set { SetUnits(value); } }
    /// <summary>
    /// VResult starts at oiduValue before the native call.
    /// </summary>
    private TOIItemUsage GetUsage() {
      TOIItemUsage VResult = TOIItemUsage.oiduValue;
      try {
        if (!OIDataItemGetIOIDataItemUsage(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemUsage"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetUsage(TOIItemUsage Value) {
      try {
        if (!OIDataItemSetIOIDataItemUsage(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemUsage"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Get and set both use TOIItemUsage values, passed through unchanged.
    /// </summary>
    public TOIItemUsage Usage { get { return GetUsage(); } set { SetUsage(value); } }
    /// <summary>
    /// Double view of the current value. ValueAsInt and ValueAsText are separate native getters, so
    /// each format comes from the native side rather than being converted here.
    /// </summary>
    private double GetValue() {
      double VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemValue(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemValue"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetValue(double Value) {
      try {
        if (!OIDataItemSetIOIDataItemValue(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemValue"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Each read asks the native item again; call TriggerRead or ForceUpdate separately when a
    /// fresh value is needed, as this getter does neither.
    /// </summary>
    public double Value { get { return GetValue(); } set { SetValue(value); } }
    /// <summary>
    /// Long view of the current value, starting from 0.
    /// </summary>
    private long GetValueAsInt() {
      long VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemValueAsInt(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemValueAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetValueAsInt(long Value) {
      try {
        if (!OIDataItemSetIOIDataItemValueAsInt(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemValueAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    public long ValueAsInt { get { return GetValueAsInt(); } set { SetValueAsInt(value); } }
    /// <summary>
    /// Text view of the current value, using the same length-then-fill pair as the other string
    /// getters.
    /// </summary>
    private string GetValueAsText() {
      string VResult = "";
      try {
        string VString = "";
        int VStrLen = 0;
        if (!OIDataItemGetIOIDataItemValueAsText(FItemHandle, IntPtr.Zero, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemValueAsText"); }
        IntPtr VStrHandle = Marshal.AllocHGlobal(VStrLen + 1);
        try {
          if (!OIDataItemGetIOIDataItemValueAsText(FItemHandle, VStrHandle, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemValueAsText"); }
          VString = StringFromNativeUtf8(VStrHandle, VStrLen);
        } finally { Marshal.FreeHGlobal(VStrHandle); }
        // A zero length yields "".
        if (VStrLen > 0) { VResult = VString; }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    private void SetValueAsText(string Value) {
      try {
        if (!OIDataItemSetIOIDataItemValueAsText(FItemHandle, NativeUtf8FromString(Value))) { throw new Exception("OIDataItemSetIOIDataItemValueAsText"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    public string ValueAsText { get { return GetValueAsText(); } set { SetValueAsText(value); } }
    /// <summary>
    /// Indexed read. Index is passed to the native side unchecked, and on failure the method
    /// returns whatever VResult holds, starting from 0.
    /// </summary>
    public double GetValues(int Index) {
      double VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemValues(FItemHandle, Index, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemValues"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    /// <summary>
    /// Indexed write with no managed bounds check; an out-of-range index is reported only if the
    /// native call returns false.
    /// </summary>
    public void SetValues(int Index, double Value) {
      try {
        if (!OIDataItemSetIOIDataItemValues(FItemHandle, Index, Value)) { throw new Exception("OIDataItemSetIOIDataItemValues"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Long counterpart of GetValues, taking the same unchecked Index.
    /// </summary>
    public long GetValuesAsInt(int Index) {
      long VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemValuesAsInt(FItemHandle, Index, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemValuesAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    /// <summary>
    /// Long counterpart of SetValues, with the same unchecked Index.
    /// </summary>
    public void SetValuesAsInt(int Index, long Value) {
      try {
        if (!OIDataItemSetIOIDataItemValuesAsInt(FItemHandle, Index, Value)) { throw new Exception("OIDataItemSetIOIDataItemValuesAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Indexed text read: both native calls receive the same Index, so the length from the first
    /// call matches the element that the second call fills.
    /// </summary>
    public string GetValuesAsText(int Index) {
      string VResult = "";
      try {
        string VString = "";
        int VStrLen = 0;
        // Length query for element Index; a failure throws before any allocation.
        if (!OIDataItemGetIOIDataItemValuesAsText(FItemHandle, Index, IntPtr.Zero, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemValuesAsText"); }
        IntPtr VStrHandle = Marshal.AllocHGlobal(VStrLen + 1);
        try {
          if (!OIDataItemGetIOIDataItemValuesAsText(FItemHandle, Index, VStrHandle, ref VStrLen)) { throw new Exception("OIDataItemGetIOIDataItemValuesAsText"); }
          // Decodes exactly the number of bytes reported by the fill call.
          VString = StringFromNativeUtf8(VStrHandle, VStrLen);
        } finally { Marshal.FreeHGlobal(VStrHandle); }
        // An empty element and a failed read both yield "".
        if (VStrLen > 0) { VResult = VString; }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    /// <summary>
    /// Converts Value to UTF-8 for element Index in a single native call.
    /// </summary>
    public void SetValuesAsText(int Index, string Value) {
      try {
        if (!OIDataItemSetIOIDataItemValuesAsText(FItemHandle, Index, NativeUtf8FromString(Value))) { throw new Exception("OIDataItemSetIOIDataItemValuesAsText"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Setter with no getter counterpart, so a value written here cannot be read back through this
    /// wrapper.
    /// </summary>
    private void SetValueToWrite(double Value) {
      try {
        if (!OIDataItemSetIOIDataItemValueToWrite(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemValueToWrite"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Write-only property; it has no get accessor at all.
    /// </summary>
    public double ValueToWrite { set { SetValueToWrite(value); } }
    /// <summary>
    /// Long counterpart of SetValueToWrite, also without a getter.
    /// </summary>
    private void SetValueToWriteAsInt(long Value) {
      try {
        if (!OIDataItemSetIOIDataItemValueToWriteAsInt(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemValueToWriteAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Write-only property, like ValueToWrite.
    /// </summary>
    public long ValueToWriteAsInt { set { SetValueToWriteAsInt(value); } }
    /// <summary>
    /// Indexed write-only counterpart of ValueToWrite; Index is passed unchecked.
    /// </summary>
    public void SetValuesToWrite(int Index, double Value) {
      try {
        if (!OIDataItemSetIOIDataItemValuesToWrite(FItemHandle, Index, Value)) { throw new Exception("OIDataItemSetIOIDataItemValuesToWrite"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Long form of SetValuesToWrite, with the same unchecked Index.
    /// </summary>
    public void SetValuesToWriteAsInt(int Index, long Value) {
      try {
        if (!OIDataItemSetIOIDataItemValuesToWriteAsInt(FItemHandle, Index, Value)) { throw new Exception("OIDataItemSetIOIDataItemValuesToWriteAsInt"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Unsigned getter starting from 0; the uint type means a negative delay cannot be expressed.
    /// </summary>
    private uint GetWriteDelayMS() {
      uint VResult = 0;
      try {
        if (!OIDataItemGetIOIDataItemWriteDelayMS(FItemHandle, out VResult)) { throw new Exception("OIDataItemGetIOIDataItemWriteDelayMS"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
      return VResult;
    }
    /// <summary>
    /// The uint is passed straight through, so 0 is an allowed value here.
    /// </summary>
    private void SetWriteDelayMS(uint Value) {
      try {
        if (!OIDataItemSetIOIDataItemWriteDelayMS(FItemHandle, Value)) { throw new Exception("OIDataItemSetIOIDataItemWriteDelayMS"); }
      } catch (Exception Err) { LibCallError(Err.Message); }
    }
    /// <summary>
    /// Like the other properties, every get or set is a native call on FItemHandle.
    /// </summary>
    public uint WriteDelayMS { get { return GetWriteDelayMS(); } set { SetWriteDelayMS(value); } }
  }
}
