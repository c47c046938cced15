/*
 * Declares the managed side of a flat native API exported by the "oi-runtime" library, plus UTF-8
 * string helpers and a startup compatibility check. Each native object is reached through a 64-bit
 * handle: a Create call writes a new handle through its out parameter, later calls take that
 * handle first, and Destroy takes it last. Every extern entry point returns bool for call success,
 * so values, indices and TOIBool results come back through out or ref parameters. Text goes in as
 * IntPtr to zero-terminated UTF-8 built by NativeUtf8FromString, and comes back through caller
 * buffers decoded with StringFromNativeUtf8. LibCheck compares the library's interface identifier
 * with Global.cLibGUID and throws through LibCallError on a mismatch or on any failure while
 * loading or reading the library.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace OI_Runtime
{
/// <summary>
/// Holds only static members, so it is used without an instance. The extern methods are grouped by
/// the native class prefix in their names. All handles are plain long values, so nothing in the
/// signatures stops a handle from one group being passed to a call of another group; keeping them
/// apart is up to the caller.
/// </summary>
public class LibInvoke
{
	/// <summary>
	/// The native library name, without platform prefix or extension. On Android the runtime
	/// resolves it to the library file packaged with the app. Every import below must use this same
	/// name so they all bind to one loaded module.
	/// </summary>
	private const string cLibName = "oi-runtime";
	/// <summary>
	/// Every entry point is declared Cdecl. The declaration must match the native export, or the
	/// stack is cleaned up wrongly on each call. The bool return values use default marshalling, a
	/// 4-byte integer where nonzero means true.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern IntPtr GetLibGUID();
	//-----------------------------------------------------------------------------
	//- API of class TOIProjectGroup
	//-----------------------------------------------------------------------------
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupCreate(out long ItemHandle);
	/// <summary>
	/// Takes the handle written by OIProjectGroupCreate. The handle is a plain long, so after this
	/// call the caller's copy still holds the old number; nothing on the managed side clears or
	/// invalidates it.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupDestroy(long ItemHandle);
	/// <summary>
	/// Project is written by the library, while the bool result reports only whether the call
	/// itself succeeded, so check the return value before using Project.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupIOIProjectGroupAddProject(long ItemHandle, out long Project);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupIOIProjectGroupFinalize(long ItemHandle);
	/// <summary>
	/// XmlContent is an input pointer to zero-terminated UTF-8, as produced by
	/// NativeUtf8FromString. The caller frees that block with Marshal.FreeHGlobal after this
	/// returns, whatever the bool result, or the block stays allocated.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupIOIProjectGroupLocalizationLoad(long ItemHandle, IntPtr XmlContent);
	/// <summary>
	/// Here XmlContent points to a buffer the caller provides, and Length__XmlContent travels by
	/// reference, so the library can read the value passed in and leave a different one for the
	/// caller to read back. A nonzero byte count read back can be given to StringFromNativeUtf8 as
	/// its length; passing 0 there instead switches it to scanning for a terminator.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupIOIProjectGroupLocalizationSave(long ItemHandle, IntPtr XmlContent, ref int Length__XmlContent);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupIOIProjectGroupRunPeriodic(long ItemHandle);
	/// <summary>
	/// Drivers, Protocols, ApplicationCodecs and DebugInfoLoaders each hand back a long through
	/// Value, in the same form as the handles above, rather than data. The project section below
	/// declares getters of the same four names.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupGetIOIProjectGroupDrivers(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupGetIOIProjectGroupProtocols(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupGetIOIProjectGroupApplicationCodecs(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGroupGetIOIProjectGroupDebugInfoLoaders(long ItemHandle, out long Value);
	/// <summary>
	/// Callback delegates handed to the library are called from native code. The managed delegate
	/// instance must be kept referenced for as long as the library may call it. Otherwise the
	/// garbage collector can collect it and the native side will call into freed memory.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdConnect(long ItemHandle, long Project, TOIRetCode ReturnCode);
	/// <summary>
	/// Registers EventHandler for one group handle, with EventSink passed alongside as a plain
	/// long. The marshaller turns the delegate into a Cdecl function pointer for this call. Passing
	/// a method group or lambda directly creates a temporary delegate that nothing references
	/// afterwards, so store the instance in a field first and pass that field.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdConnect(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdConnect EventHandler);
	/// <summary>
	/// Same shape as the connect callback: the group handle, a Project long and a TOIRetCode, with
	/// a bool return that the native caller receives as a 4-byte integer.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdDisconnect(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdDisconnect(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdDisconnect EventHandler);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdDownload(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdDownload(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdDownload EventHandler);
	/// <summary>
	/// Unlike the other command callbacks this one adds Data and Count. Data arrives as a raw
	/// IntPtr paired with an int Count, matching the Count that OIProjectIOIProjectCmdRead takes.
	/// The managed side receives no array, so any copy out of Data is made by the handler itself
	/// with Marshal calls.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdRead(long ItemHandle, long Project, TOIRetCode ReturnCode, IntPtr Data, int Count);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdRead(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdRead EventHandler);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdReset(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdReset(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdReset EventHandler);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdResetToBoot EventHandler);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdTargetInfo EventHandler);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdUploadDebugInfo EventHandler);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdWrite(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdWrite(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdWrite EventHandler);
	/// <summary>
	/// The command callbacks from connect through write-all-params share one parameter list; each
	/// name matches a Cmd entry point in the project section below.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdWriteAndWait EventHandler);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams(long ItemHandle, long Project, TOIRetCode ReturnCode);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnCmdWriteAllParams EventHandler);
	/// <summary>
	/// ErrorText is an IntPtr, not a string, so it is not decoded automatically. If it holds
	/// zero-terminated UTF-8 like the result of GetLibGUID, StringFromNativeUtf8 with the default
	/// length reads it. This callback carries no Project value, unlike the command callbacks.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnError(long ItemHandle, TOIErrorCode ErrorCode, IntPtr ErrorText);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnError(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnError EventHandler);
	/// <summary>
	/// EventCode is a TOIProgressEvent and ProgressValue a plain int; this declaration sets no
	/// range for ProgressValue, and EventText is another raw pointer the handler decodes itself.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnProgress(long ItemHandle, TOIProgressEvent EventCode, int ProgressValue, IntPtr EventText);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnProgress(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnProgress EventHandler);
	/// <summary>
	/// Carries three longs after the group handle: Project, DataItems and DataItem. A handler can
	/// match them against handles it already holds by plain equality of the long values.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnItemUpdate(long ItemHandle, long Project, long DataItems, long DataItem);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnItemUpdate(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnItemUpdate EventHandler);
	/// <summary>
	/// TargetName arrives as a raw pointer. Username and Password are pointers whose lengths travel
	/// by reference, and LoginResult is by reference, so whatever the handler stores in those three
	/// is seen by the library after the handler returns. NativeUtf8FromStringByRef checks no size,
	/// so before writing into Username or Password compare Encoding.UTF8.GetByteCount plus one with
	/// the length supplied.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate bool OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest(long ItemHandle, long Project, IntPtr TargetName, IntPtr Username, ref int Length__Username, IntPtr Password, ref int Length__Password, ref TOIBool LoginResult);
	/// <summary>
	/// Registration follows the same pattern as the other event setters; the delegate passed here
	/// must also stay referenced for as long as a login request can arrive.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool SetOIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest(long ItemHandle, long EventSink, OIProjectGroupIOIProjectGroupEventsOnTargetLoginRequest EventHandler);
	//-----------------------------------------------------------------------------
	//- API of class TOIProject
	//-----------------------------------------------------------------------------
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectCreate(out long ItemHandle);
	/// <summary>
	/// Releases a project handle obtained from OIProjectCreate; the caller's long copy is left
	/// unchanged by this call.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectDestroy(long ItemHandle);
	/// <summary>
	/// Items receives a long handle in the same out-parameter pattern as the group's AddProject,
	/// and is meaningful only when the call returns true.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectAddDataItems(long ItemHandle, out long Items);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectBuildCollections(long ItemHandle);
	/// <summary>
	/// The Cmd entry points take the handle plus command arguments and return only call success.
	/// Each Cmd name here matches an OnCmd delegate declared for the project group, and those
	/// delegates carry a Project long and a TOIRetCode.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdConnect(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdDisconnect(long ItemHandle);
	/// <summary>
	/// Path is an input pointer to zero-terminated UTF-8 from NativeUtf8FromString, freed by the
	/// caller once this call has returned.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdDownload(long ItemHandle, IntPtr Path);
	/// <summary>
	/// Address is a 32-bit unsigned value, so addresses from 0 up to 4294967295 pass without sign
	/// problems. Count is a signed int, and a negative value is passed through unchanged because
	/// nothing on this side checks it.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdRead(long ItemHandle, uint Address, int Count);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdReset(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdResetToBoot(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdTargetInfo(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdUploadDebugInfo(long ItemHandle);
	/// <summary>
	/// Data points to unmanaged memory the caller fills, for example with Marshal.AllocHGlobal and
	/// Marshal.Copy; a managed byte array cannot be passed directly because the parameter is
	/// IntPtr. Count is passed as given and is not compared with the size of the block Data points
	/// to.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdWrite(long ItemHandle, uint Address, IntPtr Data, int Count);
	/// <summary>
	/// DelayMS is a signed int here, while the data item's WriteDelayMS property uses uint. A value
	/// such as 3000000000 therefore fits the property but not this argument, whose largest value is
	/// 2147483647.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdWriteAndWait(long ItemHandle, uint Address, IntPtr Data, int Count, int DelayMS);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectCmdWriteAllParams(long ItemHandle);
	/// <summary>
	/// Two results come back: the bool return says whether the call went through, and Result
	/// carries what the load itself reported. A true return with Result false is a distinct
	/// outcome, not a failed call.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectIOIProjectLoadDebugInfo(long ItemHandle, IntPtr Path, out TOIBool Result);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectConnectionFRC(long ItemHandle, out int Value);
	/// <summary>
	/// Value is written as a TOIComConnectionStatus, so that enum's underlying size has to match
	/// the native type for the out write to fill the whole value.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectConnectionStatus(long ItemHandle, out TOIComConnectionStatus Value);
	/// <summary>
	/// String getters in this class share one pattern: a caller buffer pointer plus its length by
	/// reference, so the library can read the length passed in and store another for the caller to
	/// read back.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectConnectionString(long ItemHandle, IntPtr Value, ref int Length__Value);
	/// <summary>
	/// The directory getter uses a caller buffer with a by-reference length, while the setter below
	/// takes a zero-terminated UTF-8 pointer and needs no length, because the terminator marks the
	/// end.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectDirectory(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectSetIOIProjectDirectory(long ItemHandle, IntPtr Value);
	/// <summary>
	/// The return value and Value are separate: the first is call success, the second the queued
	/// flag as a TOIBool.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectIsCommandQueued(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectIsDownloadInProgress(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectDrivers(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectProtocols(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectApplicationCodecs(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectDebugInfoLoaders(long ItemHandle, out long Value);
	/// <summary>
	/// CurrentProfile and TargetSystem come back as long values, like every handle in this class;
	/// the OIComProfile and OITargetSystem groups further down also have their own Create calls.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectCurrentProfile(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIProjectGetIOIProjectTargetSystem(long ItemHandle, out long Value);
	//-----------------------------------------------------------------------------
	//- API of class TOIDataItemList
	//-----------------------------------------------------------------------------
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListCreate(out long ItemHandle);
	/// <summary>
	/// Releases a list handle from OIDataItemListCreate; it takes no item handles and leaves the
	/// caller's long copy unchanged.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListDestroy(long ItemHandle);
	/// <summary>
	/// Item receives the new element's handle; the IndexOf call below takes such a handle and
	/// reports its position through an out int.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListIOIDataItemListAddItem(long ItemHandle, out long Item);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListIOIDataItemListForceUpdate(long ItemHandle);
	/// <summary>
	/// Index is written through the out parameter. The bool return only reports whether the call
	/// succeeded.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListIOIDataItemListIndexOf(long ItemHandle, long Item, out int Index);
	/// <summary>
	/// Pairs with the DataReceived getter at the end of this group; OIDataItem declares a reset and
	/// a getter of the same names for single items.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListIOIDataItemListResetDataReceived(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListIOIDataItemListTriggerRead(long ItemHandle);
	/// <summary>
	/// The list declares TriggerWrite, while OIDataItem declares TriggerRead but no TriggerWrite.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListIOIDataItemListTriggerWrite(long ItemHandle);
	/// <summary>
	/// To walk the list, read Count first and then call the Item getter per index, checking each
	/// bool result, since any range check on Index happens in the library rather than here.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListGetIOIDataItemListCount(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListGetIOIDataItemListDataReceived(long ItemHandle, out TOIBool Value);
	/// <summary>
	/// Index is a plain int and Value receives the element's long handle.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemListGetIOIDataItemListItem(long ItemHandle, int Index, out long Value);
	//-----------------------------------------------------------------------------
	//- API of class TOIDataItem
	//-----------------------------------------------------------------------------
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemCreate(out long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemDestroy(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemIOIDataItemForceUpdate(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemIOIDataItemResetDataReceived(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemIOIDataItemTriggerRead(long ItemHandle);
	/// <summary>
	/// AddressValue is a 32-bit unsigned value, the same type as the Address argument of the
	/// project's read and write commands.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemAddressValue(long ItemHandle, out uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemAddressValue(long ItemHandle, uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemAddressBitPos(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemAddressBitPos(long ItemHandle, int Value);
	/// <summary>
	/// BitPos and BitWidth are plain ints in both getter and setter; this class applies no range
	/// check to either.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemAddressBitWidth(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemAddressBitWidth(long ItemHandle, int Value);
	/// <summary>
	/// Uses the shared output pattern of buffer plus by-reference length; the setter below takes a
	/// zero-terminated pointer instead.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemAllValuesAsText(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemAllValuesAsText(long ItemHandle, IntPtr Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemCompileUnit(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemCompileUnit(long ItemHandle, IntPtr Value);
	/// <summary>
	/// Count is settable here, unlike the list's Count, which this class only reads.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemCount(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemCount(long ItemHandle, int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemDataReceived(long ItemHandle, out TOIBool Value);
	/// <summary>
	/// DataType is read and written as a TOIItemDataType enum passed by value, so its underlying
	/// size has to match the native type.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemDataType(long ItemHandle, out TOIItemDataType Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemDataType(long ItemHandle, TOIItemDataType Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemDigits(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemDigits(long ItemHandle, int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemFormat(long ItemHandle, out TOIItemFormat Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemFormat(long ItemHandle, TOIItemFormat Value);
	/// <summary>
	/// FullSymbol and Symbol are separate properties, each with its own getter and setter using the
	/// same string patterns.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemFullSymbol(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemFullSymbol(long ItemHandle, IntPtr Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemMaximum(long ItemHandle, out double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemMaximum(long ItemHandle, double Value);
	/// <summary>
	/// Each numeric limit and value appears twice: a double form and an AsInt form carrying a
	/// 64-bit long. A long holds integers up to 9223372036854775807 exactly, while a double holds
	/// integers exactly only up to 9007199254740992, so a larger integer limit keeps its exact
	/// value only through the AsInt variant.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemMaximumAsInt(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemMaximumAsInt(long ItemHandle, long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemMinimum(long ItemHandle, out double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemMinimum(long ItemHandle, double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemMinimumAsInt(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemMinimumAsInt(long ItemHandle, long Value);
	/// <summary>
	/// MinMaxCheck is a TOIBool in both directions, not the bool used for return values.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemMinMaxCheck(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemMinMaxCheck(long ItemHandle, TOIBool Value);
	/// <summary>
	/// Multiplier and Offset are doubles with getters and setters; how the library combines them
	/// with Value is not expressed in these signatures.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemMultiplier(long ItemHandle, out double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemMultiplier(long ItemHandle, double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemOffset(long ItemHandle, out double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemOffset(long ItemHandle, double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemSymbol(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemSymbol(long ItemHandle, IntPtr Value);
	/// <summary>
	/// SymbolExists has only a getter in this class.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemSymbolExists(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemTitle(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemTitle(long ItemHandle, IntPtr Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemUnits(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemUnits(long ItemHandle, IntPtr Value);
	/// <summary>
	/// Usage is read and written as a TOIItemUsage enum passed by value.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemUsage(long ItemHandle, out TOIItemUsage Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemUsage(long ItemHandle, TOIItemUsage Value);
	/// <summary>
	/// Value is the double form; the AsInt and AsText forms below give the same property as a long
	/// and as text.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemValue(long ItemHandle, out double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValue(long ItemHandle, double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemValueAsInt(long ItemHandle, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValueAsInt(long ItemHandle, long Value);
	/// <summary>
	/// The text getter needs a caller buffer and by-reference length, the text setter a
	/// zero-terminated UTF-8 pointer freed by the caller afterwards.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemValueAsText(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValueAsText(long ItemHandle, IntPtr Value);
	/// <summary>
	/// Index selects one element; the double, AsInt and AsText forms each take it as a plain int
	/// with no range check on this side.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemValues(long ItemHandle, int Index, out double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValues(long ItemHandle, int Index, double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemValuesAsInt(long ItemHandle, int Index, out long Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValuesAsInt(long ItemHandle, int Index, long Value);
	/// <summary>
	/// Combines an element Index with the buffer-plus-length output pattern, so the length is by
	/// reference here as in the other text getters.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemValuesAsText(long ItemHandle, int Index, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValuesAsText(long ItemHandle, int Index, IntPtr Value);
	/// <summary>
	/// Only setters are declared for the ValueToWrite family, so a value staged through them cannot
	/// be read back through this class.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValueToWrite(long ItemHandle, double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValueToWriteAsInt(long ItemHandle, long Value);
	/// <summary>
	/// Indexed forms of the staging setters, taking the same int Index as the Values setters.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValuesToWrite(long ItemHandle, int Index, double Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemValuesToWriteAsInt(long ItemHandle, int Index, long Value);
	/// <summary>
	/// WriteDelayMS is a uint, so values from 0 to 4294967295 can be stored, unlike the int DelayMS
	/// of the project's write-and-wait command.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemGetIOIDataItemWriteDelayMS(long ItemHandle, out uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIDataItemSetIOIDataItemWriteDelayMS(long ItemHandle, uint Value);
	//-----------------------------------------------------------------------------
	//- API of class TOIComProfile
	//-----------------------------------------------------------------------------
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileCreate(out long ItemHandle);
	/// <summary>
	/// Releases a profile handle from OIComProfileCreate; the caller's long copy is left unchanged.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileDestroy(long ItemHandle);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileDataFillIn(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileDataFillIn(long ItemHandle, int Value);
	/// <summary>
	/// ExpectedTargetName follows the usual string pair: buffer plus by-reference length to read,
	/// zero-terminated pointer to write.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileExpectedTargetName(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileExpectedTargetName(long ItemHandle, IntPtr Value);
	/// <summary>
	/// LogCommunication, ReadTargetInfo and SortAppSegments are TOIBool switches with getters and
	/// setters.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileLogCommunication(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileLogCommunication(long ItemHandle, TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileMaxCollectionSize(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileMaxCollectionSize(long ItemHandle, int Value);
	/// <summary>
	/// The retry, reconnect and size settings are signed ints, so a negative value can be passed;
	/// nothing on this side rejects it.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileReadRetryCount(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileReadRetryCount(long ItemHandle, int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileReadTargetInfo(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileReadTargetInfo(long ItemHandle, TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileReconnectCount(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileReconnectCount(long ItemHandle, int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileSortAppSegments(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileSortAppSegments(long ItemHandle, TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileThreadSlowDown(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileThreadSlowDown(long ItemHandle, int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileGetIOIComProfileWriteRetryCount(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIComProfileSetIOIComProfileWriteRetryCount(long ItemHandle, int Value);
	//-----------------------------------------------------------------------------
	//- API of class TOIPluginList
	//-----------------------------------------------------------------------------
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListCreate(out long ItemHandle);
	/// <summary>
	/// Releases a plugin list handle from OIPluginListCreate.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListDestroy(long ItemHandle);
	/// <summary>
	/// Path is an input UTF-8 pointer; the added plugin's position comes back through Index, which
	/// the other list calls take as their Index argument.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListIOIPluginListAdd(long ItemHandle, IntPtr Path, out int Index);
	/// <summary>
	/// AppHandle is a long passed straight through. Result is separate from the return value, as in
	/// the other TOIBool-result calls of this group.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListIOIPluginListConfigure(long ItemHandle, int Index, long AppHandle, out TOIBool Result);
	/// <summary>
	/// Id is an input UTF-8 pointer; the matching position comes back through Index.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListIOIPluginListFind(long ItemHandle, IntPtr Id, out int Index);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListIOIPluginListLoadConfig(long ItemHandle, int Index, IntPtr ConfigXml, out TOIBool Result);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListIOIPluginListLocalizationLoad(long ItemHandle, int Index, IntPtr XmlContent, out TOIBool Result);
	/// <summary>
	/// Three outputs come back: the return value, the by-reference length and Result. Check the
	/// return first, then Result, before decoding XmlContent.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListIOIPluginListLocalizationSave(long ItemHandle, int Index, IntPtr XmlContent, ref int Length__XmlContent, out TOIBool Result);
	/// <summary>
	/// Same output layout as LocalizationSave above, with ConfigXml as the caller buffer.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListIOIPluginListSaveConfig(long ItemHandle, int Index, IntPtr ConfigXml, ref int Length__ConfigXml, out TOIBool Result);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListIOIPluginListSelect(long ItemHandle, int Index, out TOIBool Result);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListGetIOIPluginListCount(long ItemHandle, out int Value);
	/// <summary>
	/// An Id read here can be turned back into an Index with Find, after converting the decoded
	/// string back to a native pointer with NativeUtf8FromString.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OIPluginListGetIOIPluginListId(long ItemHandle, int Index, IntPtr Value, ref int Length__Value);
	//-----------------------------------------------------------------------------
	//- API of class TOITargetSystem
	//-----------------------------------------------------------------------------
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemCreate(out long ItemHandle);
	/// <summary>
	/// Releases a target system handle from OITargetSystemCreate. This group declares getters only,
	/// no setters.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemDestroy(long ItemHandle);
	/// <summary>
	/// Addresses in this group are 32-bit unsigned values, matching the uint Address used by the
	/// project commands.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemAppEndAddress(long ItemHandle, out uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemAppStartAddress(long ItemHandle, out uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemBaseAddress(long ItemHandle, out uint Value);
	/// <summary>
	/// Features is a raw uint; this class gives its bits no meaning.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemFeatures(long ItemHandle, out uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemDebugInfoValid(long ItemHandle, out TOIBool Value);
	/// <summary>
	/// Description, InfoSignature and Name are read through the shared buffer-plus-length pattern.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemDescription(long ItemHandle, IntPtr Value, ref int Length__Value);
	/// <summary>
	/// DebugInfoAddress, DebugInfoSize and DebugInfoCRC are each a 32-bit unsigned value read
	/// through out.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemDebugInfoAddress(long ItemHandle, out uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemDebugInfoSize(long ItemHandle, out uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemDebugInfoCRC(long ItemHandle, out uint Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemInfoSignature(long ItemHandle, IntPtr Value, ref int Length__Value);
	/// <summary>
	/// InfoVersion is an out ushort, 16 bits wide, so it ranges from 0 to 65535 and the native side
	/// writes a 16-bit value.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemInfoVersion(long ItemHandle, out ushort Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemName(long ItemHandle, IntPtr Value, ref int Length__Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemSubsystemCount(long ItemHandle, out int Value);
	/// <summary>
	/// TargetInfoRead, TargetLoggedOn and TargetValid are TOIBool flags, separate from each call's
	/// bool return.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemTargetInfoRead(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemTargetLoggedOn(long ItemHandle, out TOIBool Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemTargetValid(long ItemHandle, out TOIBool Value);
	/// <summary>
	/// The major and minor numbers are plain ints, with BL variants below declared in the same
	/// form.
	/// </summary>
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemVerMajor(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemVerMinor(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemVerMajorBL(long ItemHandle, out int Value);
	[DllImport(LibInvoke.cLibName         , CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OITargetSystemGetIOITargetSystemVerMinorBL(long ItemHandle, out int Value);
	/// <summary>
	/// Allocates unmanaged memory with AllocHGlobal and returns it to the caller, who owns it and
	/// must release it with Marshal.FreeHGlobal once the library call that takes it has returned.
	/// The size is the UTF-8 byte count plus one byte for the terminating zero. For example,
	/// "Grüße" is 7 bytes in UTF-8 (ü and ß take two bytes each), so 8 bytes are allocated. A null
	/// string makes Encoding.UTF8.GetByteCount throw ArgumentNullException before anything is
	/// allocated.
	/// </summary>
	public static IntPtr NativeUtf8FromString(string managedString)
	{
        // The count is in UTF-8 bytes, not chars. Using managedString.Length would under-allocate
        // for any non-ASCII text and let the copy below overrun the block.
        IntPtr nativeUtf8 = Marshal.AllocHGlobal(Encoding.UTF8.GetByteCount(managedString) + 1);
        // This writes exactly GetByteCount + 1 bytes, so the block allocated above is filled to
        // its last byte, with the zero terminator in that last byte.
        NativeUtf8FromStringByRef(nativeUtf8, managedString);
		// The pointer returned is the start of the AllocHGlobal block; pass this exact value, not
		// an offset into it, to Marshal.FreeHGlobal.
		return nativeUtf8;
	}
	/// <summary>
	/// Writes the UTF-8 bytes of managedString plus one trailing zero byte into nativeUtf8. The
	/// caller must supply a buffer of at least Encoding.UTF8.GetByteCount(managedString) + 1 bytes.
	/// Nothing here checks the size, and Marshal.Copy writes past a shorter buffer. An empty string
	/// writes a single zero byte.
	/// </summary>
	public static void NativeUtf8FromStringByRef(IntPtr nativeUtf8, string managedString)
	{
		// The extra element is never written by GetBytes and stays zero from array initialisation.
		// That zero becomes the terminator the native side reads up to.
		byte[] utf8Chars = new byte[Encoding.UTF8.GetByteCount(managedString) + 1];
		// The char count is managedString.Length, the number of UTF-16 chars, not the byte count.
		// GetBytes converts all of them, writing GetByteCount bytes and leaving the last array
		// element untouched. A string holding one surrogate pair has Length 2 and encodes to 4
		// bytes, so the array is 5 long.
		Encoding.UTF8.GetBytes( managedString, 0, managedString.Length, utf8Chars, 0 );
		// The full array is copied, including the terminator.
		Marshal.Copy(utf8Chars, 0, nativeUtf8, utf8Chars.Length);
	}
	/// <summary>
	/// Decodes UTF-8 from unmanaged memory into a managed string. With length 0 the text must be
	/// zero-terminated, and the terminator is not included in the result. With a positive length
	/// exactly that many bytes are decoded, and no terminator is needed or looked for. The memory
	/// is only read here and is never freed, so ownership stays with whoever allocated it.
	/// </summary>
	public static string StringFromNativeUtf8(IntPtr nativeUtf8, int length = 0)
	{
		// After the branch below, len holds the number of bytes decoded, never counting a
		// terminator.
		int len = 0;
		// Zero doubles as "not given". A caller holding a buffer whose real length is 0 therefore
		// gets a terminator scan instead, which reads until the first zero byte in memory.
		if (length == 0)
		{
			while (Marshal.ReadByte(nativeUtf8, len) != 0) ++len;
		} else len = length;
		// A zero-length result, from an immediate terminator, gives an empty array and an empty
		// string.
		byte[] buffer = new byte[len];
		// Copies len bytes starting at nativeUtf8; on the scan path these are exactly the bytes
		// before the first zero.
		Marshal.Copy(nativeUtf8, buffer, 0, buffer.Length);
		// Encoding.UTF8 replaces malformed sequences with U+FFFD instead of throwing. With an
		// explicit length, zero bytes inside the range are kept as NUL characters in the string.
		return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
	}
	/// <summary>
	/// Always throws; it never returns normally. The message embeds AFuncName, so any text passed
	/// in, including another exception's message, ends up inside this fixed sentence.
	/// </summary>
	public static void LibCallError(string AFuncName)
	{
		// The thrown type is System.Exception itself, so a catch block for a more specific
		// exception type does not intercept it.
		throw new Exception( String.Format("Error while calling library function {0}!", AFuncName));
	}
	/// <summary>
	/// Reads the interface identifier exported by the native library and compares it with the one
	/// this binding was written against. All the DllImport signatures in this class assume that
	/// exact interface, so a mismatched library would be called with wrong argument layouts. Run
	/// this before any other entry point.
	/// </summary>
	public static bool LibCheck()
	{
		// Starts false, and only the assignment after a passing comparison changes it.
		bool result = false;
		// The library load, the read and the comparison all sit inside this try, so each failure
		// takes the same route to LibCallError.
		try {
			// GetLibGUID returns a pointer to zero-terminated UTF-8. The pointer is only read here
			// and is not freed. A missing "oi-runtime" native library surfaces at this first call
			// as DllNotFoundException, which the catch below turns into the same error path.
			string GUID = StringFromNativeUtf8(GetLibGUID());
			// The comparison is an exact, case-sensitive ordinal string match. A different letter
			// case or surrounding braces from the library counts as incompatible.
			if (GUID!=Global.cLibGUID)
			{
				// Traced through the catch below, this message ends up as "Error while calling
				// library function Incompatible library interface!!".
				throw new Exception( "Incompatible library interface!");
			}
			// Set only once the comparison has passed; nothing after it in the try can throw.
			result = true;
		}
		catch (Exception e) {
			// Any failure, whether a mismatch or an exception from loading or reading the library,
			// is rethrown through LibCallError as a plain Exception carrying the original message.
			// The original exception type and stack are not kept.
			LibCallError( e.Message);
		}
		// Reached only when the check passed, because every other path throws inside LibCallError.
		return result;
	}
}
}
