/*
 * Declares .NET bindings for a COM control that exposes a unit, a basis, colours, text, data and
 * state file setters and a change dialog, plus a single UnitChanged notification that carries an
 * int. The control is created through the PVUOM interface. Its CoClass attribute maps construction
 * to PVUOMClass, whose extern members are all forwarded to the native object. UnitChanged handlers
 * are hooked up through the event interface, and the sink helper receives each native callback and
 * passes it to the stored delegate.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PVUOMLib
{

	/// <summary>
	/// This interface shares its GUID with PVUOM, so both name the same dispatch interface. Calls
	/// are late-bound through IDispatch using the DispIds below, so those ids must match the
	/// control.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("C8F838F6-D20D-11D0-88F4-00001B33930E"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _DPVUOM
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
		int SetUOMDataFile([MarshalAs(UnmanagedType.BStr)] string uomDataFile);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
		int SetUOMState([MarshalAs(UnmanagedType.BStr)] string uomStateFile);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
		int DisplayChangeDialog();
		/// <summary>
		/// -552 is the standard OLE DispId for AboutBox. Likewise -501, -513, -515, -514 and -517
		/// below are the stock BackColor, ForeColor, hWnd, Enabled and Text ids, which lets
		/// containers recognise these members.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-552)]
		void AboutBox();
		[DispId(-501)]
		uint BackColor { get; set; }
		[DispId(-513)]
		uint ForeColor { get; set; }
		[DispId(1)]
		string UOMClass { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(2)]
		string Unit { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(-515)]
		int hWnd { get; set; }
		[DispId(-514)]
		sbyte Enabled { get; set; }
		[DispId(-517)]
		string Text { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(3)]
		int Basis { get; set; }
		[DispId(4)]
		sbyte AllowChangeUnits { get; set; }
	}

	/// <summary>
	/// The CoClass attribute makes "new PVUOM()" create a PVUOMClass. The interface also merges the
	/// dispatch members with the UnitChanged event.
	/// </summary>
	[ComImport, Guid("C8F838F6-D20D-11D0-88F4-00001B33930E"), CoClass(typeof(PVUOMClass))]
	public interface PVUOM : _DPVUOM, _DPVUOMEvents_Event
	{
	}

	/// <summary>
	/// Adding or removing a UnitChanged handler goes through _DPVUOMEvents_EventProvider, which
	/// this attribute names as the provider for the _DPVUOMEvents source interface.
	/// </summary>
	[ComVisible(false), ComEventInterface(typeof(_DPVUOMEvents), typeof(_DPVUOMEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _DPVUOMEvents_Event
	{
		event _DPVUOMEvents_UnitChangedEventHandler UnitChanged;
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("C8F838F7-D20D-11D0-88F4-00001B33930E"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _DPVUOMEvents
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
		void UnitChanged(int lVal);
	}

	[ComVisible(false)]
	public delegate void _DPVUOMEvents_UnitChangedEventHandler(int lVal);

	public enum _UOMBasis : int
	{
		/// <summary>
		/// Only basisNone is negative, so 0 means molar rather than unset, and a test for no basis
		/// must compare against -1.
		/// </summary>
		basisNone = -1,
		basisMolar = 0,
		basisMass = 1,
		basisStdLiqVolume = 2,
		basisStdVapVolume = 3,
		basisActualVolume = 4
	}

	[TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
	public sealed class _DPVUOMEvents_SinkHelper : _DPVUOMEvents
	{
		public _DPVUOMEvents_UnitChangedEventHandler m_UnitChangedDelegate;
		public int m_dwCookie;
		/// <summary>
		/// The control calls this through _DPVUOMEvents. If no delegate is attached, the
		/// notification is dropped without error.
		/// </summary>
		public void UnitChanged(int a)
		{
			if (m_UnitChangedDelegate != null)
			{
				this.m_UnitChangedDelegate(a);
				return;
			}
		}
		/// <summary>
		/// The constructor is internal, so only this assembly creates sinks. The cookie starts at 0
		/// and the delegate at null, so a sink that has not been hooked up ignores callbacks.
		/// </summary>
		internal _DPVUOMEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_UnitChangedDelegate = null;
		}
	}

	/// <summary>
	/// ComSourceInterfaces takes a null-separated list ended by a double null; here the only source
	/// is _DPVUOMEvents. Every member is extern and dispatched to the native object, so no managed
	/// logic runs in this class.
	/// </summary>
	[ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), Guid("6F6ECCB3-7C84-4544-B323-3682B7549882"), ComSourceInterfaces("PVUOMLib._DPVUOMEvents\0\0")]
	public class PVUOMClass : _DPVUOM, PVUOM, _DPVUOMEvents_Event
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
		public virtual extern int SetUOMDataFile([MarshalAs(UnmanagedType.BStr)] string uomDataFile);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
		public virtual extern int SetUOMState([MarshalAs(UnmanagedType.BStr)] string uomStateFile);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
		public virtual extern int DisplayChangeDialog();
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-552)]
		public virtual extern void AboutBox();
		[DispId(-501)]
		public virtual extern uint BackColor { get; set; }
		[DispId(-513)]
		public virtual extern uint ForeColor { get; set; }
		[DispId(1)]
		public virtual extern string UOMClass { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(2)]
		public virtual extern string Unit { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(-515)]
		public virtual extern int hWnd { get; set; }
		[DispId(-514)]
		public virtual extern sbyte Enabled { get; set; }
		[DispId(-517)]
		public virtual extern string Text { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(3)]
		public virtual extern int Basis { get; set; }
		[DispId(4)]
		public virtual extern sbyte AllowChangeUnits { get; set; }
		/// <summary>
		/// Handlers added here receive the int that the control passes with each UnitChanged
		/// callback.
		/// </summary>
		public virtual extern event _DPVUOMEvents_UnitChangedEventHandler UnitChanged;
	}
}
