using System;
using System.Runtime.InteropServices;

namespace OI_Runtime
{
	//###########################################################################
	// public class OIDataItemList - Member data and functions
	//###########################################################################
	public class OIDataItemList : IDisposable
	{

		//###########################################################################
		// Private member data and functions to safely access them
		//###########################################################################
		long FItemHandle; // instance of ptOIDataItemList

		//###########################################################################
		// A public method to gain safe access to the instance member variable
		//###########################################################################
		public long Handle {
			get { return FItemHandle; }
		}

		//###########################################################################
		//### Constructor for object
		//### AInterfaceHandle = A handle to the interface if one needs to wrap a preexisting Object
		//###########################################################################
		public OIDataItemList(long AInterfaceHandle = 0)
		{
			try {
				// A nonzero handle is adopted and later destroyed by Dispose, so do not wrap one
				// handle in two instances.
				FItemHandle = AInterfaceHandle; // Handle to the interface - if AInterfaceHandle is 0 a new native object is created
				// A failed create is only reported, and the list is then left with a zero handle.
				if ((FItemHandle == 0) && (!LibInvoke.OIDataItemListCreate(out FItemHandle))) throw new Exception("OIDataItemListCreate");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}

		/// <summary>
		/// The finalizer releases the native list if Dispose was never called.
		/// </summary>
		~OIDataItemList()
		{
			Dispose();
		}

		//###########################################################################
		//### Virtual Destructor to destroy the object
		//###########################################################################
		public virtual void Dispose()
		{
			try {
				// Guarding on zero makes a second Dispose do nothing.
				if (FItemHandle != 0) {
					if (!LibInvoke.OIDataItemListDestroy(FItemHandle)) throw new Exception("OIDataItemListDestroy");
					// Cleared only after a successful destroy, so a failure leaves the handle in
					// place for another attempt.
					FItemHandle = 0;
				}
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListIOIDataItemListAddItem
		//### Returns Item
		//###########################################################################
		public long AddItem()
		{
			long Item = 0;
			try {
				if (!LibInvoke.OIDataItemListIOIDataItemListAddItem(FItemHandle, out Item)) throw new Exception("OIDataItemListIOIDataItemListAddItem");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Item;
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListIOIDataItemListForceUpdate
		//### Returns None
		//###########################################################################
		public void ForceUpdate()
		{
			try {
				if (!LibInvoke.OIDataItemListIOIDataItemListForceUpdate(FItemHandle)) throw new Exception("OIDataItemListIOIDataItemListForceUpdate");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListIOIDataItemListIndexOf
		//### inputs Item
		//### Returns Index
		//###########################################################################
		public int IndexOf(long Item)
		{
			// On failure 0 is returned, which cannot be told apart from a match at index 0.
			int Index = 0;
			try {
				if (!LibInvoke.OIDataItemListIOIDataItemListIndexOf(FItemHandle, Item, out Index)) throw new Exception("OIDataItemListIOIDataItemListIndexOf");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Index;
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListIOIDataItemListResetDataReceived
		//### Returns None
		//###########################################################################
		public void ResetDataReceived()
		{
			try {
				if (!LibInvoke.OIDataItemListIOIDataItemListResetDataReceived(FItemHandle)) throw new Exception("OIDataItemListIOIDataItemListResetDataReceived");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListIOIDataItemListTriggerRead
		//### Returns None
		//###########################################################################
		public void TriggerRead()
		{
			try {
				if (!LibInvoke.OIDataItemListIOIDataItemListTriggerRead(FItemHandle)) throw new Exception("OIDataItemListIOIDataItemListTriggerRead");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListIOIDataItemListTriggerWrite
		//### Returns None
		//###########################################################################
		public void TriggerWrite()
		{
			try {
				if (!LibInvoke.OIDataItemListIOIDataItemListTriggerWrite(FItemHandle)) throw new Exception("OIDataItemListIOIDataItemListTriggerWrite");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListGetIOIDataItemListCount
		//### Returns Value
		//###########################################################################
		int GetCount()
		{
			// Returns 0 on failure, which looks the same as an empty list.
			int Value = 0;
			try {
				if (!LibInvoke.OIDataItemListGetIOIDataItemListCount(FItemHandle, out Value)) throw new Exception("OIDataItemListGetIOIDataItemListCount");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public int Count {
			get { return GetCount(); }
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListGetIOIDataItemListDataReceived
		//### Returns Value
		//###########################################################################
		TOIBool GetDataReceived()
		{
			// Defaults to oiFalse when the query fails.
			TOIBool Value = TOIBool.oiFalse;
			try {
				if (!LibInvoke.OIDataItemListGetIOIDataItemListDataReceived(FItemHandle, out Value)) throw new Exception("OIDataItemListGetIOIDataItemListDataReceived");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Value;
		}

		public TOIBool DataReceived {
			get { return GetDataReceived(); }
		}


		//###########################################################################
		//### Interface function to call native OIDataItemListGetIOIDataItemListItem
		//### inputs Index
		//### Returns Item
		//###########################################################################
		public long GetItem(int Index)
		{
			// Returns 0 when the index is rejected or the call fails; the index itself is not
			// checked here.
			long Item = 0;
			try {
				if (!LibInvoke.OIDataItemListGetIOIDataItemListItem(FItemHandle, Index, out Item)) throw new Exception("OIDataItemListGetIOIDataItemListItem");
			}
			catch (Exception e) {
				LibInvoke.LibCallError(e.Message);
			}
			return Item;
		}
	}
}
