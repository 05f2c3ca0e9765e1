internal partial class Module1
{
	/// <summary>
	/// Each of these statics carries FixedAddressValueType, so the runtime keeps the field at one
	/// address for its whole lifetime. The four Progress fields are set back to zero by the
	/// matching Reset methods further down.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static b.Progress progressState1;
	/// <summary>
	/// DomainUnload sets this to 1 with Interlocked.Exchange, and only the caller that saw 0 goes
	/// on to run the exit callbacks. ResetUninitializeStarted clears it so another DomainUnload can
	/// get through.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int uninitializeStarted;
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static b.Progress progressState2;
	/// <summary>
	/// DomainUnload does nothing while this is zero; ResetModuleEntered puts it back to zero.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int moduleEntered;
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static b.Progress progressState3;
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static bool entryFlag;
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static b.Progress progressState4;
	/// <summary>
	/// End of the app-domain exit list. Like the begin pointer it is kept encoded through
	/// EncodePointer, and it points one 4-byte slot past the last registered function pointer.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;
	/// <summary>
	/// Raw GCHandle value that GetLockHandle turns back into a GCHandle. SetLockObject zeroes it
	/// before calling acq.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe void* lockHandle;
	/// <summary>
	/// Counts AddLockReference calls not yet matched by ReleaseLockReference; when it drops back to
	/// zero, ReleaseLockReference calls acs.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int lockRefCount;
	/// <summary>
	/// Capacity of the app-domain exit list in 4-byte slots, not bytes. It starts at 32 for the
	/// 128-byte block from _initatexit_app_domain and is raised by _atexit_helper each time the
	/// list grows.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;
	/// <summary>
	/// Encoded start of the same block. _atexit_helper decodes it, may replace it with a
	/// reallocated block, and encodes it again before storing.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;
	/// <summary>
	/// Reverses EncodePointer. _atexit_helper passes the stored begin and end pointers through this
	/// before any pointer arithmetic.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("KERNEL32", EntryPoint="DecodePointer")]
	[System.Security.SecurityCritical]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	public extern static unsafe void* DecodePointer(void* _Ptr);
	
	/// <summary>
	/// The value returned is not a usable address. Every pointer written to the exit-list begin and
	/// end fields goes through here and must come back through DecodePointer before use.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("KERNEL32", EntryPoint="EncodePointer")]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Security.SecurityCritical]
	public extern static unsafe void* EncodePointer(void* _Ptr);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void* NewArray(uint p0);
	
	/// <summary>
	/// Sized delete; DataScalarDelete passes 12, the byte size it uses for a Data_t block.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void delete(void* p0, uint p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void DeleteArray(void* p0, uint p1);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void DeleteArray(void* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void __std_exception_destroy(__std_exception_data* p0);
	
	/// <summary>
	/// NewCompList is a thin wrapper over this, with DelCompList paired to NativeDelCompList below.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe CompList* NativeNewCompList();
	
	/// <summary>
	/// Takes the address of the caller's CompList pointer rather than the pointer itself, so the
	/// native side can reach the caller's variable.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void NativeDelCompList(CompList** p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int strcmp(sbyte* p0, sbyte* p1);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe int InitCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe ATL.CAtlComModule* AtlComModuleCtor(ATL.CAtlComModule* p0);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void AtlComModuleTerm(ATL.CAtlComModule* p0);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void AtlComModuleDtor(ATL.CAtlComModule* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int FreeLibrary(HINSTANCE__* p0);
	
	/// <summary>
	/// The PredictionToolInterface entry points use ThisCall, so the first argument is the object
	/// the native method works on. The constructor is given storage that the caller already holds.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe PredictionToolInterface* PredictionToolInterfaceCtor(PredictionToolInterface* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int PredictionToolCallA(PredictionToolInterface* p0, int p1, sbyte* p2, sbyte* p3);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int PredictionToolCallB(PredictionToolInterface* p0, sbyte* p1, int p2, sbyte* p3, sbyte* p4);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int PredictionToolCallC(PredictionToolInterface* p0, sbyte* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void* memset(void* p0, int p1, uint p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void free(void* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void SysFreeString(char* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe uint SysStringByteLen(char* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe HINSTANCE__* LoadLibraryA(sbyte* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe char* SysAllocStringByteLen(sbyte* p0, uint p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void* @new(uint p0);
	
	/// <summary>
	/// Takes no arguments and returns nothing, so any outcome of the native set-up is invisible
	/// from here.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static void InitPredictionTool();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static void CoUninitialize();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int CoInitialize(void* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void* malloc(uint p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static void _invalid_parameter_noinfo_noreturn();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* NativeStrStr(sbyte* p0, sbyte* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe double atof(sbyte* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int atoi(sbyte* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static int __CxxQueryExceptionSize();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* strcat(sbyte* p0, sbyte* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int __CxxDetectRethrow(void* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int fopen_s(_iobuf** p0, sbyte* p1, sbyte* p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe uint strlen(sbyte* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* fgets(sbyte* p0, int p1, _iobuf* p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* strncpy(sbyte* p0, sbyte* p1, uint p2);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void delete(void* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe ILMBankDef* NewPureComp();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void NativeStringProc(sbyte* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int fclose(_iobuf* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* strcpy(sbyte* p0, sbyte* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void* memcpy(void* p0, void* p1, uint p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void* memmove(void* p0, void* p1, uint p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* strtok_s(sbyte* p0, sbyte* p1, sbyte** p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void COObjFcnInfoCtor(Regress.COObjFcnInfo* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void GetObjFcnInfoArr(Regress.COObjFcnInfo** p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int GetDataSetupFixedArr(Regress.DSVarInfo* p0, Regress.DSDataTypeInfo* p1, Regress.DSDataType2VarMap* p2, Regress.DSLiq2VarMap* p3);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void GetEosLactList(sbyte* p0, Modular_Thermo.e_system* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* ConvID(uint p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* ConvEnum2Str(sbyte* p0, int p1, int p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int GetDataSetupFixedSizes(int* p0, int* p1, int* p2, int* p3);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static int SetConvIDStyle(int p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void ValidCombInit(Regress.ValidComb* p0, sbyte** p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int GetEosLactListSize(sbyte* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static int GetObjFcnInfoArrSize();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe Regress.AlphaRegAutoGen_p* NewAlphaRegAutoGen();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int SyncCSValidCombArr(sbyte** p0);
	
	/// <summary>
	/// Both PropCorUom lookups return a one-byte bool, marshalled as U1 to match; the size variant
	/// writes its count through the int pointer.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal extern static unsafe bool GetSizeValidPropCorUom(Regress.e_DSVARS p0, int* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal extern static unsafe bool GetValidPropCorUom(Regress.e_DSVARS p0, sbyte** p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe sbyte* NativeStrRChr(sbyte* p0, int p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe uint GetModuleFileNameA(HINSTANCE__* p0, sbyte* p1, uint p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe uint wcslen(char* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void VariantInit(tagVARIANT* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int SafeArrayGetUBound(tagSAFEARRAY* p0, uint p1, int* p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int CLSIDFromString(char* p0, _GUID* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void* LocalFree(void* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int OleRun(IUnknown* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int SafeArrayGetLBound(tagSAFEARRAY* p0, uint p1, int* p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int* _errno();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe char* SysAllocString(char* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);
	
	/// <summary>
	/// DataCtor's char-string overload uses this to build the BSTR it stores at offset 0 of a
	/// Data_t.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe char* ConvertStringToBSTR(sbyte* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static void _invalid_parameter_noinfo();
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void _com_issue_errorex(int p0, IUnknown* p1, _GUID* p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int CLSIDFromProgID(char* p0, _GUID* p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe uint SysStringLen(char* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);
	
	/// <summary>
	/// CheckHResult, the BSTR data constructors and every pointer Deref helper below send their
	/// failure codes here.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static void _com_issue_error(int p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int SafeArrayUnaccessData(tagSAFEARRAY* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe tagSAFEARRAY* SafeArrayCreate(ushort p0, uint p1, tagSAFEARRAYBOUND* p2);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe char* SysAllocStringLen(char* p0, uint p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int SafeArrayAccessData(tagSAFEARRAY* p0, void** p1);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int VariantChangeType(tagVARIANT* p0, tagVARIANT* p1, ushort p2, ushort p3);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int VariantClear(tagVARIANT* p0);
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static unsafe void* _getFiberPtrId();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static void _cexit();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static void Sleep(uint p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static void abort();
	
	[System.Security.SuppressUnmanagedCodeSecurity]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal extern static void __security_init_cookie();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void** __current_exception_context();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static void terminate();
	
	[System.Runtime.InteropServices.DllImport("", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal extern static unsafe void** __current_exception();

	/// <summary>
	/// Forwards to ow with the object viewed as its std.exception base. DestroyBadArrayNewLength
	/// reaches this same path through its own cast.
	/// </summary>
	internal static unsafe void DestroyBadAlloc(std.bad_alloc* __p)
	{
		ow((std.exception *)__p);
	}

	/// <summary>
	/// Destroying a bad_array_new_length adds no work of its own: it casts to bad_alloc and defers
	/// to DestroyBadAlloc.
	/// </summary>
	internal static unsafe void DestroyBadArrayNewLength(std.bad_array_new_length* __p)
	{
		DestroyBadAlloc((std.bad_alloc *)__p);
	}

	/// <summary>
	/// Thin wrapper over NativeNewCompList that returns its result unchanged.
	/// </summary>
	internal static unsafe CompList* NewCompList()
	{
		CompList* ret = NativeNewCompList();
		return ret;
	}

	internal static unsafe void DelCompList(CompList** pCL)
	{
		NativeDelCompList(pCL);
	}

	/// <summary>
	/// Returns its argument unchanged; nothing in the object is initialized here.
	/// </summary>
	internal static unsafe ATL.CAtlReleaseManagedClassFactories* InitReleaseManagedClassFactories(ATL.CAtlReleaseManagedClassFactories* p)
	{
		return p;
	}

	/// <summary>
	/// Sentinel for a double that has not been set. InitDataRange stores it through this call,
	/// while DataTableColInfoInit and IsoCondInfoInit write the same literal directly, so changing
	/// it here alone would leave those two out of step.
	/// </summary>
	internal static double UndefinedValue()
	{
		double ret = -1.5E+35;
		return ret;
	}

	/// <summary>
	/// Resets a dataRange in place. The four doubles at byte offsets 8, 16, 24 and 32 take the
	/// UndefinedValue sentinel, and the four ints at 40 through 52 become zero. The first eight
	/// bytes are left as they were.
	/// </summary>
	internal static unsafe void InitDataRange(Modular_Thermo.dataRange* _name)
	{
		*(double *)((ulong)_name + 8uL) = UndefinedValue();
		*(double *)((ulong)_name + 16uL) = UndefinedValue();
		*(double *)((ulong)_name + 24uL) = UndefinedValue();
		*(double *)((ulong)_name + 32uL) = UndefinedValue();
		*(int *)((ulong)_name + 40uL) = 0;
		*(int *)((ulong)_name + 44uL) = 0;
		*(int *)((ulong)_name + 48uL) = 0;
		*(int *)((ulong)_name + 52uL) = 0;
	}

	/// <summary>
	/// Placement form: the size argument is ignored and the storage at _Where is handed back, so no
	/// memory is allocated. Callers then write straight into that storage.
	/// </summary>
	internal static unsafe void* @new(uint p, void* _Where)
	{
		void* ret = _Where;
		return ret;
	}

	internal static unsafe sbyte* strstr(sbyte* _String, sbyte* _SubString)
	{
		sbyte* ret = NativeStrStr(_String, _SubString);
		return ret;
	}

	internal static int MaxInt()
	{
		int ret = 2147483647;
		return ret;
	}

	internal static unsafe void* AllocateBytes(uint _Bytes)
	{
		void* ret = @new(_Bytes);
		return ret;
	}

	/// <summary>
	/// Reverses the layout built by AllocateBigBlock: the byte count grows by the same 35 bytes of
	/// padding, and *_Ptr is replaced by the raw pointer saved in the four bytes just below the
	/// aligned address.
	/// </summary>
	internal static unsafe void AdjustAlignedPointer(void** _Ptr, uint* _Bytes)
	{
		*_Bytes = *_Bytes + 35;
		uint _Offset;
		uint _Adjust;
		uint* _Ptr4;
		_Ptr4 = (uint *)*_Ptr;
		// The raw pointer sits in the 4 bytes immediately before the aligned address, where
		// AllocateBigBlock wrote it.
		_Adjust = *(_Ptr4 - 1);
		_Offset = (uint)*_Ptr - _Adjust;
		// AllocateBigBlock always places the aligned address between 4 and 35 bytes past the raw
		// one. For example, raw 4100 and aligned 4128 give 28, which passes. Any gap outside that
		// range stops the program through _invalid_parameter_noinfo_noreturn.
		if (_Offset >= 4u && _Offset <= 35u)
		{
		}
		else
		{
			_invalid_parameter_noinfo_noreturn();
		}
		*_Ptr = (void *)_Adjust;
	}

	/// <summary>
	/// OrphanAll, AdoptIterator and FakeProxyRelease have empty bodies: calls return at once and
	/// change no state.
	/// </summary>
	internal static unsafe void OrphanAll(std._Container_base0* A_0)
	{
	}

	internal static unsafe void AdoptIterator(std._Iterator_base0* iterator, void* A_1)
	{
	}

	/// <summary>
	/// Returns the proxy untouched; the allocator and container arguments are not read.
	/// </summary>
	internal static unsafe std._Fake_proxy_ptr_impl* FakeProxyCtor(std._Fake_proxy_ptr_impl* proxy, std._Fake_allocator* A_1, std._Container_base0* A_2)
	{
		return proxy;
	}

	internal static unsafe void FakeProxyRelease(std._Fake_proxy_ptr_impl* other)
	{
	}

	/// <summary>
	/// Runs DataTableColInfoInit on storage the caller supplies and returns the same pointer, so
	/// the call can be chained.
	/// </summary>
	internal static unsafe Regress.DataTableColInfo* DataTableColInfoCtor(Regress.DataTableColInfo* p)
	{
		DataTableColInfoInit(p);
		return p;
	}

	/// <summary>
	/// Fills a DataTableColInfo at fixed byte offsets. The int at 0 becomes -1. The bytes at 4, 25,
	/// 46, 87, 148, 169, 204 and 252 become 0, which leaves an empty C string wherever a char
	/// buffer starts at one of them. The doubles at 192, 216, 224 and 240 get the UndefinedValue
	/// sentinel, the int at 200 gets -2111111111, and the ints at 208 and 248 and the byte at 232
	/// become 1. Bytes not listed keep whatever they held.
	/// </summary>
	internal static unsafe void DataTableColInfoInit(Regress.DataTableColInfo* p)
	{
		*(int *)p = -1;
		*(sbyte *)((ulong)p + 4uL) = 0;
		*(sbyte *)((ulong)p + 25uL) = 0;
		*(sbyte *)((ulong)p + 46uL) = 0;
		*(sbyte *)((ulong)p + 87uL) = 0;
		*(sbyte *)((ulong)p + 148uL) = 0;
		*(sbyte *)((ulong)p + 169uL) = 0;
		*(double *)((ulong)p + 192uL) = -1.5E+35;
		*(int *)((ulong)p + 200uL) = -2111111111;
		*(sbyte *)((ulong)p + 204uL) = 0;
		*(double *)((ulong)p + 216uL) = -1.5E+35;
		*(double *)((ulong)p + 224uL) = -1.5E+35;
		*(sbyte *)((ulong)p + 232uL) = 1;
		*(double *)((ulong)p + 240uL) = -1.5E+35;
		*(int *)((ulong)p + 248uL) = 1;
		*(sbyte *)((ulong)p + 252uL) = 0;
		*(int *)((ulong)p + 208uL) = 1;
	}

	/// <summary>
	/// Same pattern as DataTableColInfoCtor: it initializes in place and returns the pointer it was
	/// given.
	/// </summary>
	internal static unsafe Regress.IsoCondInfo* IsoCondInfoCtor(Regress.IsoCondInfo* _x)
	{
		IsoCondInfoInit(_x);
		return _x;
	}

	/// <summary>
	/// The doubles at 0 and 8 get the UndefinedValue sentinel, the int at 16 gets the same
	/// -2111111111 that DataTableColInfoInit writes at offset 200, and the byte at 20 becomes 0.
	/// </summary>
	internal static unsafe void IsoCondInfoInit(Regress.IsoCondInfo* _x)
	{
		*(double *)_x = -1.5E+35;
		*(double *)((ulong)_x + 8uL) = -1.5E+35;
		*(int *)((ulong)_x + 16uL) = -2111111111;
		*(sbyte *)((ulong)_x + 20uL) = 0;
	}

	/// <summary>
	/// Copies a null-terminated string into a buffer of cchDest chars and leaves it null-terminated
	/// whenever cchDest is nonzero. Validation rejects a size of 0 or above 2147483647. The copy is
	/// capped at 2147483646 chars, so one slot always remains for the terminator.
	/// </summary>
	internal static unsafe int StringCchCopyA(sbyte* pszDest, uint cchDest, sbyte* pszSrc)
	{
		int ret = StringValidateDestA(pszDest, cchDest, 2147483647u);
		if (ret >= 0)
		{
			// No length output is requested, so only the status code reaches the caller.
			ret = StringCopyWorkerA(pszDest, cchDest, null, pszSrc, 2147483646u);
		}
		else if (cchDest > 0u)
		{
			*pszDest = 0;
		}
		int result = ret;
		return result;
	}

	/// <summary>
	/// Returns 0 for a usable size and a negative failure HRESULT when cchDest is 0 or larger than
	/// cchMax. pszDest itself is never examined.
	/// </summary>
	internal static unsafe int StringValidateDestA(sbyte* pszDest, uint cchDest, uint cchMax)
	{
		int hr = 0;
		if (cchDest == 0u || cchDest > cchMax)
		{
			hr = -2147024809;
		}
		int result = hr;
		return result;
	}

	/// <summary>
	/// Copies char by char until the destination is full, cchToCopy runs out or the source
	/// terminator is reached, then writes a terminator. Example: cchDest 4 and source "hello" copy
	/// h, e, l, l and fill the buffer, so the last char is replaced by the terminator, leaving
	/// "hel", a length of 3 and a negative result. With source "hi", two chars are copied, the
	/// terminator lands at index 2 and the result is 0.
	/// </summary>
	internal static unsafe int StringCopyWorkerA(sbyte* pszDest, uint cchDest, uint* pcchNewDestLength, sbyte* pszSrc, uint cchToCopy)
	{
		uint cchNewDestLength;
		int hr = 0;
		cchNewDestLength = 0u;
		while (cchDest > 0u && cchToCopy > 0u && *pszSrc != 0)
		{
			*pszDest++ = *pszSrc++;
			cchDest--;
			cchToCopy--;
			cchNewDestLength++;
		}
		// A full destination means no room was left for the terminator, so the pointer and the
		// length step back one char and the result reports truncation. This step needs cchDest to
		// be nonzero on entry, which StringCchCopyA ensures through StringValidateDestA.
		if (cchDest == 0u)
		{
			pszDest--;
			cchNewDestLength--;
			hr = -2147024774;
		}
		*pszDest = 0;
		// The new length is written only when the caller passes somewhere to put it;
		// StringCchCopyA passes null.
		if (pcchNewDestLength != null)
		{
			*pcchNewDestLength = cchNewDestLength;
		}
		int result = hr;
		return result;
	}

	/// <summary>
	/// Translates a Modular_Thermo fixed-property id into the matching ILMPureComp index. On a hit
	/// it writes the index and returns true. On a miss it returns false and leaves *lm as the
	/// caller set it, unlike LMfixed2MT, which writes -1. Most pairs invert LMfixed2MT exactly; for
	/// example, 7 goes to 9 here and 9 comes back to 7 there.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool MTfixed2LM(Modular_Thermo.e_compdata mt, ILMPureComp.e_fixedPropIndex* lm)
	{
		bool found;
		switch ((int)mt)
		{
		case 6:
			*(int *)lm = 0;
			found = true;
			break;
		case 7:
			*(int *)lm = 9;
			found = true;
			break;
		case 8:
			*(int *)lm = 50;
			found = true;
			break;
		case 9:
			*(int *)lm = 52;
			found = true;
			break;
		case 10:
			*(int *)lm = 8;
			found = true;
			break;
		case 11:
			*(int *)lm = 5;
			found = true;
			break;
		case 12:
			*(int *)lm = 3;
			found = true;
			break;
		case 13:
			*(int *)lm = 1;
			found = true;
			break;
		case 14:
			*(int *)lm = 2;
			found = true;
			break;
		case 17:
			*(int *)lm = 4;
			found = true;
			break;
		case 18:
			*(int *)lm = 13;
			found = true;
			break;
		case 22:
			*(int *)lm = 14;
			found = true;
			break;
		case 23:
			*(int *)lm = 15;
			found = true;
			break;
		case 24:
			*(int *)lm = 11;
			found = true;
			break;
		case 25:
			*(int *)lm = 10;
			found = true;
			break;
		case 26:
			*(int *)lm = 24;
			found = true;
			break;
		case 27:
			*(int *)lm = 45;
			found = true;
			break;
		case 28:
			*(int *)lm = 47;
			found = true;
			break;
		case 29:
			*(int *)lm = 46;
			found = true;
			break;
		case 30:
			*(int *)lm = 7;
			found = true;
			break;
		case 31:
			*(int *)lm = 38;
			found = true;
			break;
		case 32:
			*(int *)lm = 37;
			found = true;
			break;
		// Ids 33 and 34 keep the same number in both enums.
		case 33:
			*(int *)lm = 33;
			found = true;
			break;
		case 34:
			*(int *)lm = 34;
			found = true;
			break;
		case 35:
			*(int *)lm = 39;
			found = true;
			break;
		case 36:
			*(int *)lm = 40;
			found = true;
			break;
		case 37:
			*(int *)lm = 41;
			found = true;
			break;
		case 38:
			*(int *)lm = 42;
			found = true;
			break;
		case 39:
			*(int *)lm = 43;
			found = true;
			break;
		case 40:
			*(int *)lm = 44;
			found = true;
			break;
		case 41:
			*(int *)lm = 6;
			found = true;
			break;
		case 42:
			*(int *)lm = 12;
			found = true;
			break;
		case 43:
			*(int *)lm = 16;
			found = true;
			break;
		case 44:
			*(int *)lm = 17;
			found = true;
			break;
		case 45:
			*(int *)lm = 18;
			found = true;
			break;
		case 46:
			*(int *)lm = 19;
			found = true;
			break;
		case 47:
			*(int *)lm = 23;
			found = true;
			break;
		case 48:
			*(int *)lm = 26;
			found = true;
			break;
		case 49:
			*(int *)lm = 27;
			found = true;
			break;
		case 50:
			*(int *)lm = 28;
			found = true;
			break;
		// 71 maps to 35 here, but LMfixed2MT sends both 35 and 60 to 71. So an index of 60 comes
		// back as 35 after a trip there and back.
		case 71:
			*(int *)lm = 35;
			found = true;
			break;
		case 72:
			*(int *)lm = 80;
			found = true;
			break;
		case 78:
			*(int *)lm = 70;
			found = true;
			break;
		case 80:
			*(int *)lm = 61;
			found = true;
			break;
		case 81:
			*(int *)lm = 71;
			found = true;
			break;
		case 101:
			*(int *)lm = 62;
			found = true;
			break;
		case 103:
			*(int *)lm = 72;
			found = true;
			break;
		case 105:
			*(int *)lm = 63;
			found = true;
			break;
		case 112:
			*(int *)lm = 73;
			found = true;
			break;
		case 129:
			*(int *)lm = 64;
			found = true;
			break;
		case 134:
			*(int *)lm = 74;
			found = true;
			break;
		case 143:
			*(int *)lm = 36;
			found = true;
			break;
		case 145:
			*(int *)lm = 55;
			found = true;
			break;
		case 146:
			*(int *)lm = 54;
			found = true;
			break;
		case 147:
			*(int *)lm = 53;
			found = true;
			break;
		case 148:
			*(int *)lm = 57;
			found = true;
			break;
		case 149:
			*(int *)lm = 56;
			found = true;
			break;
		case 153:
			*(int *)lm = 25;
			found = true;
			break;
		// An id with no case, such as 0 through 5, 15, 16 or 19 through 21, returns false with *lm
		// untouched.
		default:
			found = false;
			break;
		}
		bool result = found;
		return result;
	}

	/// <summary>
	/// Same scheme for correlation ids. The twelve handled Modular_Thermo values run from 175 to
	/// 364 in steps of 17 or 18, and each maps to an index from 0 to 12, with 10 never used. A miss
	/// returns false without writing *lm.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool MTcorrel2LM(Modular_Thermo.e_compdata mt, ILMPureComp.e_correlationIndex* lm)
	{
		bool found;
		switch ((int)mt)
		{
		case 175:
			*(int *)lm = 0;
			found = true;
			break;
		case 192:
			*(int *)lm = 1;
			found = true;
			break;
		case 210:
			*(int *)lm = 2;
			found = true;
			break;
		case 227:
			*(int *)lm = 11;
			found = true;
			break;
		case 245:
			*(int *)lm = 3;
			found = true;
			break;
		case 262:
			*(int *)lm = 4;
			found = true;
			break;
		case 279:
			*(int *)lm = 12;
			found = true;
			break;
		case 296:
			*(int *)lm = 7;
			found = true;
			break;
		case 313:
			*(int *)lm = 8;
			found = true;
			break;
		case 330:
			*(int *)lm = 5;
			found = true;
			break;
		case 347:
			*(int *)lm = 6;
			found = true;
			break;
		case 364:
			*(int *)lm = 9;
			found = true;
			break;
		default:
			found = false;
			break;
		}
		bool result = found;
		return result;
	}

	/// <summary>
	/// Reverse of MTfixed2LM. Every miss writes -1 to *mt before returning false, so the output is
	/// written on every path. Indices with no case include 20 through 22, 29 through 32, 48, 49,
	/// 51, 58, 59, 65 through 69 and 75 through 79.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool LMfixed2MT(ILMPureComp.e_fixedPropIndex lm, Modular_Thermo.e_compdata* mt)
	{
		bool found;
		switch ((int)lm)
		{
		case 0:
			*(int *)mt = 6;
			found = true;
			break;
		case 1:
			*(int *)mt = 13;
			found = true;
			break;
		case 2:
			*(int *)mt = 14;
			found = true;
			break;
		case 3:
			*(int *)mt = 12;
			found = true;
			break;
		case 4:
			*(int *)mt = 17;
			found = true;
			break;
		case 5:
			*(int *)mt = 11;
			found = true;
			break;
		case 6:
			*(int *)mt = 41;
			found = true;
			break;
		case 7:
			*(int *)mt = 30;
			found = true;
			break;
		case 8:
			*(int *)mt = 10;
			found = true;
			break;
		case 9:
			*(int *)mt = 7;
			found = true;
			break;
		case 10:
			*(int *)mt = 25;
			found = true;
			break;
		case 11:
			*(int *)mt = 24;
			found = true;
			break;
		case 12:
			*(int *)mt = 42;
			found = true;
			break;
		case 13:
			*(int *)mt = 18;
			found = true;
			break;
		case 14:
			*(int *)mt = 22;
			found = true;
			break;
		case 15:
			*(int *)mt = 23;
			found = true;
			break;
		case 16:
			*(int *)mt = 43;
			found = true;
			break;
		case 17:
			*(int *)mt = 44;
			found = true;
			break;
		case 18:
			*(int *)mt = 45;
			found = true;
			break;
		case 19:
			*(int *)mt = 46;
			found = true;
			break;
		case 23:
			*(int *)mt = 47;
			found = true;
			break;
		case 24:
			*(int *)mt = 26;
			found = true;
			break;
		case 25:
			*(int *)mt = 153;
			found = true;
			break;
		case 26:
			*(int *)mt = 48;
			found = true;
			break;
		case 27:
			*(int *)mt = 49;
			found = true;
			break;
		case 28:
			*(int *)mt = 50;
			found = true;
			break;
		case 33:
			*(int *)mt = 33;
			found = true;
			break;
		case 34:
			*(int *)mt = 34;
			found = true;
			break;
		case 35:
			*(int *)mt = 71;
			found = true;
			break;
		case 36:
			*(int *)mt = 143;
			found = true;
			break;
		case 37:
			*(int *)mt = 32;
			found = true;
			break;
		case 38:
			*(int *)mt = 31;
			found = true;
			break;
		case 39:
			*(int *)mt = 35;
			found = true;
			break;
		case 40:
			*(int *)mt = 36;
			found = true;
			break;
		case 41:
			*(int *)mt = 37;
			found = true;
			break;
		case 42:
			*(int *)mt = 38;
			found = true;
			break;
		case 43:
			*(int *)mt = 39;
			found = true;
			break;
		case 44:
			*(int *)mt = 40;
			found = true;
			break;
		case 45:
			*(int *)mt = 27;
			found = true;
			break;
		case 46:
			*(int *)mt = 29;
			found = true;
			break;
		case 47:
			*(int *)mt = 28;
			found = true;
			break;
		case 50:
			*(int *)mt = 8;
			found = true;
			break;
		case 52:
			*(int *)mt = 9;
			found = true;
			break;
		case 53:
			*(int *)mt = 147;
			found = true;
			break;
		case 54:
			*(int *)mt = 146;
			found = true;
			break;
		case 55:
			*(int *)mt = 145;
			found = true;
			break;
		case 56:
			*(int *)mt = 149;
			found = true;
			break;
		case 57:
			*(int *)mt = 148;
			found = true;
			break;
		// Index 60 shares the id 71 with index 35, and MTfixed2LM maps 71 back to 35.
		case 60:
			*(int *)mt = 71;
			found = true;
			break;
		case 61:
			*(int *)mt = 80;
			found = true;
			break;
		case 62:
			*(int *)mt = 101;
			found = true;
			break;
		case 63:
			*(int *)mt = 105;
			found = true;
			break;
		case 64:
			*(int *)mt = 129;
			found = true;
			break;
		case 70:
			*(int *)mt = 78;
			found = true;
			break;
		case 71:
			*(int *)mt = 81;
			found = true;
			break;
		case 72:
			*(int *)mt = 103;
			found = true;
			break;
		case 73:
			*(int *)mt = 112;
			found = true;
			break;
		case 74:
			*(int *)mt = 134;
			found = true;
			break;
		case 80:
			*(int *)mt = 72;
			found = true;
			break;
		default:
			*(int *)mt = -1;
			found = false;
			break;
		}
		bool result = found;
		return result;
	}

	/// <summary>
	/// Reverse of MTcorrel2LM. Index 10 and anything above 12 miss, which writes -1 to *mt and
	/// returns false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool LMcorrel2MT(ILMPureComp.e_correlationIndex lm, Modular_Thermo.e_compdata* mt)
	{
		bool found;
		switch ((int)lm)
		{
		case 0:
			*(int *)mt = 175;
			found = true;
			break;
		case 1:
			*(int *)mt = 192;
			found = true;
			break;
		case 2:
			*(int *)mt = 210;
			found = true;
			break;
		case 3:
			*(int *)mt = 245;
			found = true;
			break;
		case 4:
			*(int *)mt = 262;
			found = true;
			break;
		case 5:
			*(int *)mt = 330;
			found = true;
			break;
		case 6:
			*(int *)mt = 347;
			found = true;
			break;
		case 7:
			*(int *)mt = 296;
			found = true;
			break;
		case 8:
			*(int *)mt = 313;
			found = true;
			break;
		case 9:
			*(int *)mt = 364;
			found = true;
			break;
		case 11:
			*(int *)mt = 227;
			found = true;
			break;
		case 12:
			*(int *)mt = 279;
			found = true;
			break;
		default:
			*(int *)mt = -1;
			found = false;
			break;
		}
		bool result = found;
		return result;
	}

	/// <summary>
	/// Derives the fifteen companion ids of a correlation from its base id by fixed offsets +1
	/// through +15, in parameter order. For base 175, eLOGFORM becomes 176 and eILIMIT 190, still
	/// below the next base, 192. Every base in MTcorrel2LM is at least 17 below the next, so a +15
	/// companion never reaches another correlation's base.
	/// </summary>
	internal static unsafe void CorrelEnums(Modular_Thermo.e_compdata eCORR, Modular_Thermo.e_compdata* eLOGFORM, Modular_Thermo.e_compdata* eFLOWBASIS, Modular_Thermo.e_compdata* eTEMPUOM, Modular_Thermo.e_compdata* ePROPUOM, Modular_Thermo.e_compdata* ePROPCONV, Modular_Thermo.e_compdata* eCOEFS, Modular_Thermo.e_compdata* eTMAX, Modular_Thermo.e_compdata* eTMIN, Modular_Thermo.e_compdata* eATTMAX, Modular_Thermo.e_compdata* eATTMIN, Modular_Thermo.e_compdata* eDATTMAX, Modular_Thermo.e_compdata* eDATTMIN, Modular_Thermo.e_compdata* eEXTRTMAX, Modular_Thermo.e_compdata* eEXTRTMIN, Modular_Thermo.e_compdata* eILIMIT)
	{
		*(int *)eLOGFORM = (int)eCORR + 1;
		*(int *)eFLOWBASIS = (int)eCORR + 2;
		*(int *)eTEMPUOM = (int)eCORR + 3;
		*(int *)ePROPUOM = (int)eCORR + 4;
		*(int *)ePROPCONV = (int)eCORR + 5;
		*(int *)eCOEFS = (int)eCORR + 6;
		*(int *)eTMAX = (int)eCORR + 7;
		*(int *)eTMIN = (int)eCORR + 8;
		*(int *)eATTMAX = (int)eCORR + 9;
		*(int *)eATTMIN = (int)eCORR + 10;
		*(int *)eDATTMAX = (int)eCORR + 11;
		*(int *)eDATTMIN = (int)eCORR + 12;
		*(int *)eEXTRTMAX = (int)eCORR + 13;
		*(int *)eEXTRTMIN = (int)eCORR + 14;
		*(int *)eILIMIT = (int)eCORR + 15;
	}

	/// <summary>
	/// A pointer cast only; no conversion or check of the object takes place.
	/// </summary>
	internal static unsafe Modular_Thermo.CompLibrary_p* ToCompLibraryP(Modular_Thermo.CompLibrary* ptr)
	{
		Modular_Thermo.CompLibrary_p* ret = (Modular_Thermo.CompLibrary_p *)ptr;
		return ret;
	}

	/// <summary>
	/// Hands the dataRange at byte offset 320 to pm and touches nothing else. CategoryItemDtor
	/// passes the same offset to pn.
	/// </summary>
	internal static unsafe Modular_Thermo.categoryItem* CategoryItemCtor(Modular_Thermo.categoryItem* _Arg0)
	{
		pm((Modular_Thermo.dataRange *)((ulong)_Arg0 + 320uL));
		return _Arg0;
	}

	internal static unsafe void CategoryItemDtor(Modular_Thermo.categoryItem* _Arg0)
	{
		pn((Modular_Thermo.dataRange *)((ulong)_Arg0 + 320uL));
	}

	/// <summary>
	/// All the teardown work is in MapTidy; this only changes the pointer type.
	/// </summary>
	internal static unsafe void MapDtor(std.be* p)
	{
		MapTidy((std.bh *)p);
	}

	/// <summary>
	/// Default-constructed iterator: IteratorBaseCtor sets the node pointer at offset 0 to zero.
	/// </summary>
	internal static unsafe std.bf* IteratorCtor(std.bf* result)
	{
		IteratorBaseCtor((std.bg *)result);
		return result;
	}

	/// <summary>
	/// Defined through IteratorEqual, so both always agree on which iterators match.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IteratorNotEqual(std.bf* _Left, std.bf* _Right)
	{
		bool result;
		if (!IteratorEqual(_Left, _Right))
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Reads the node pointer stored at offset 0 of the iterator and adds 16, the offset of the
	/// e_DSVARS key inside a 20-byte node. IsBoundMatch and DestroyNode use the same offset.
	/// </summary>
	internal static unsafe Regress.e_DSVARS* IteratorValue(std.bf* This)
	{
		Regress.e_DSVARS* result = (Regress.e_DSVARS *)(*(int *)This + 16);
		return result;
	}

	internal static unsafe std.bg* IteratorBaseCtor(std.bg* result)
	{
		*(int *)result = 0;
		return result;
	}

	/// <summary>
	/// The element count is the uint at byte offset 4 of the tree value, which TreeValInit zeroes.
	/// Offset 0 holds the node pointer that MapEnd wraps as the end position.
	/// </summary>
	internal static unsafe uint MapSize(std.bh* p)
	{
		uint result = *(uint *)((ulong)GetTreeValConst(p) + 4uL);
		return result;
	}

	/// <summary>
	/// The end position is the node stored at offset 0 of the tree value. The iterator is built in
	/// the caller's _Tempiter storage, and that same storage is returned.
	/// </summary>
	internal static unsafe std.bf* MapEnd(std.bh* p, std.bf* _Tempiter)
	{
		std.bj* treeVal;
		treeVal = GetTreeVal(p);
		IteratorCtor(_Tempiter, *(std.bi **)treeVal, treeVal);
		std.bf* result = _Tempiter;
		return result;
	}

	/// <summary>
	/// The tree value and its allocator both start at the map's own address; sk receives the two of
	/// them.
	/// </summary>
	internal static unsafe void MapTidy(std.bh* p)
	{
		std.bj* treeVal;
		treeVal = GetTreeVal(p);
		sk(treeVal, GetMapAllocator(p));
	}

	internal static unsafe sbyte* StringCStr(std.m* p)
	{
		sbyte* result = StringPtr((std.o *)p);
		return result;
	}

	internal static unsafe std.bf* IteratorCtor(std.bf* result, std.bi* _Pnode, std.bj* _Plist)
	{
		IteratorBaseCtor((std.bg *)result, _Pnode, _Plist);
		return result;
	}

	internal static unsafe void StringAllocDtor(std.n* p)
	{
		StringValDtor((std.o *)p);
	}

	internal static unsafe void StringValDtor(std.o* _Right)
	{
		BxtyDtor((std.o._Bxty *)_Right);
	}

	/// <summary>
	/// Two iterators are equal exactly when they hold the same node pointer in their first 4 bytes;
	/// IteratorNotEqual negates this.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IteratorEqual(std.bf* _Left, std.bf* _Right)
	{
		bool result;
		if (*(int *)_Left == *(int *)_Right)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Advances in place through rs and returns the same iterator rather than a copy.
	/// </summary>
	internal static unsafe std.bf* IteratorIncrement(std.bf* p)
	{
		rs((std.bg *)p);
		std.bf* result = p;
		return result;
	}

	/// <summary>
	/// Stores the node pointer in the iterator's first slot. AdoptIterator has an empty body, so
	/// _Plist has no effect.
	/// </summary>
	internal static unsafe std.bg* IteratorBaseCtor(std.bg* result, std.bi* _Pnode, std.bj* _Plist)
	{
		*(std.bi **)result = _Pnode;
		AdoptIterator((std._Iterator_base0 *)result, (void *)_Plist);
		return result;
	}

	/// <summary>
	/// The map, tree value, node allocator and key comparator all start at the same address, so
	/// this accessor and its siblings are pointer casts.
	/// </summary>
	internal static unsafe std.bj* GetTreeValConst(std.bh* p)
	{
		std.bj* result = PassTreeValConst((std.bj *)p);
		return result;
	}

	internal static unsafe std.bj* GetTreeVal(std.bh* p)
	{
		std.bj* result = PassTreeVal((std.bj *)p);
		return result;
	}

	internal static unsafe std.bk* GetMapAllocator(std.bh* p)
	{
		std.bk* result = TreeAllocCast((std.bm *)p);
		return result;
	}

	internal static unsafe std.q* GetStringAllocator(std.m* p)
	{
		std.q* result = ToStringAllocator((std.n *)p);
		return result;
	}

	/// <summary>
	/// The length is measured with strlen first, so _Ptr must be null-terminated. ro receives the
	/// string, the pointer and that count.
	/// </summary>
	internal static unsafe std.m* StringAppend(std.m* p, sbyte* _Ptr)
	{
		std.m* result = ro(p, _Ptr, ConvertSize(CharLength(_Ptr)));
		return result;
	}

	internal static unsafe void BxtyDtor(std.o._Bxty* _Ad)
	{
	}

	/// <summary>
	/// The result is either the object's own address, when the text sits inside the object, or the
	/// pointer stored at offset 0. StringIsLarge decides which.
	/// </summary>
	internal static unsafe sbyte* StringPtr(std.o* This)
	{
		sbyte* result = (sbyte *)This;
		if (StringIsLarge(This))
		{
			result = PassPointer(*(sbyte **)This);
		}
		return result;
	}

	/// <summary>
	/// Same test and result as StringPtr, for read-only callers.
	/// </summary>
	internal static unsafe sbyte* StringPtrConst(std.o* This)
	{
		sbyte* result = (sbyte *)This;
		if (StringIsLarge(This))
		{
			result = PassPointer(*(sbyte **)This);
		}
		return result;
	}

	internal static unsafe std.bk* TreeAllocCast(std.bm* This)
	{
		std.bk* result;
		result = (std.bk *)This;
		return result;
	}

	/// <summary>
	/// On a tie the left reference is returned.
	/// </summary>
	internal static unsafe uint* MaxOfRefs(uint* _Left, uint* _Right)
	{
		uint* result;
		if (*_Left < *_Right)
		{
			result = _Right;
		}
		else
		{
			result = _Left;
		}
		return result;
	}

	internal static unsafe std.q* ToStringAllocator(std.n* This)
	{
		std.q* result;
		result = (std.q *)This;
		return result;
	}

	internal static unsafe std.q* GetStringAllocatorConst(std.m* p)
	{
		std.q* result = ToStringAllocatorConst((std.n *)p);
		return result;
	}

	/// <summary>
	/// The uint at byte offset 20 is the same field StringCalculateGrowth passes to sw. At 16 or
	/// more, offset 0 holds a pointer to the text; below 16, the text sits in the object's first
	/// bytes. Example: 15 keeps the text inline, and 16 switches to the stored pointer.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool StringIsLarge(std.o* This)
	{
		bool result;
		if (16u <= *(uint *)((ulong)This + 20uL))
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// The allocator argument is not used; su receives the pointer and the count.
	/// </summary>
	internal static unsafe void StringDeallocate(std.q* This, sbyte* _Ptr, uint _Count)
	{
		su((void *)_Ptr, _Count);
	}

	internal static unsafe void CharAssign(sbyte* _Ptr1, sbyte* _Ptr2)
	{
		*_Ptr1 = *_Ptr2;
	}

	/// <summary>
	/// strlen excludes the terminator, so StringAppend and StringAssign pass only the visible
	/// chars.
	/// </summary>
	internal static unsafe uint CharLength(sbyte* _First1)
	{
		uint result = strlen(_First1);
		return result;
	}

	/// <summary>
	/// memmove permits overlapping ranges. CharCopy uses memcpy instead, so its ranges must not
	/// overlap.
	/// </summary>
	internal static unsafe sbyte* CharMove(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		memmove((void *)_First1, (void *)_First2, _Count);
		sbyte* result = _First1;
		return result;
	}

	internal static unsafe sbyte* CharCopy(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		memcpy((void *)_First1, (void *)_First2, _Count);
		sbyte* result = _First1;
		return result;
	}

	internal static unsafe std.q* ToStringAllocatorConst(std.n* This)
	{
		std.q* result;
		result = (std.q *)This;
		return result;
	}

	/// <summary>
	/// Frees the array only when the stored pointer is nonzero, then nulls the caller's pointer in
	/// every case. A second call therefore finds null and frees nothing.
	/// </summary>
	internal static unsafe void DeleteSystemArray(Modular_Thermo.e_system** arr)
	{
		if (*(int *)arr != 0)
		{
			DeleteArray(*arr);
		}
		*arr = null;
	}

	/// <summary>
	/// The allocator setup is a cast with no effect; sy then receives the string value at the same
	/// address.
	/// </summary>
	internal static unsafe std.n* StringAllocCtor(std.n* This, std._Zero_then_variadic_args_t __formal0)
	{
		StringAllocatorCtor((std.q *)This);
		sy((std.o *)This);
		return This;
	}

	internal static unsafe std.bj* PassTreeValConst(std.bj* _Val)
	{
		std.bj* result = _Val;
		return result;
	}

	internal static unsafe std.bj* PassTreeVal(std.bj* _Val)
	{
		std.bj* result = _Val;
		return result;
	}

	/// <summary>
	/// ForwardKeyCompare's result is discarded, so no comparator state is stored. Only TreeValCtor
	/// does work, leaving the node pointer and the count at zero.
	/// </summary>
	internal static unsafe std.bo* MapPairCtor(std.bo* This, std._One_then_variadic_args_t __formal0, std.bl* _Val1, std._Zero_then_variadic_args_t* _Val2)
	{
		ForwardKeyCompare(_Val1);
		TreeValCtor((std.bm *)This, *ForwardZeroArgs(_Val2));
		return This;
	}

	internal static unsafe void DestroyCharPointer(sbyte** _Obj)
	{
	}

	/// <summary>
	/// The length passes through unchanged; no narrowing or check takes place.
	/// </summary>
	internal static uint ConvertSize(uint _Len)
	{
		uint result = _Len;
		return result;
	}

	internal static unsafe sbyte* PassPointer(sbyte* _Ptr)
	{
		sbyte* result = _Ptr;
		return result;
	}

	/// <summary>
	/// The byte count comes from NodeBytes, which rejects counts that would overflow.
	/// AllocateAligned then picks the allocation path by size.
	/// </summary>
	internal static unsafe std.bi* AllocateNode(std.bk* This, uint _Count)
	{
		std.bi* result = (std.bi *)AllocateAligned(NodeBytes(_Count));
		return result;
	}

	/// <summary>
	/// sw receives the requested size, the uint at offset 20 that StringIsLarge tests, and sx's
	/// result.
	/// </summary>
	internal static unsafe uint StringCalculateGrowth(std.m* p, uint _Requested)
	{
		uint result = sw(_Requested, *(uint *)((ulong)p + 20uL), sx(p));
		return result;
	}

	internal static unsafe sbyte* StringAllocate(std.q* This, uint _Count)
	{
		sbyte* result = (sbyte *)AllocateAligned(CharBytes(_Count));
		return result;
	}

	internal static unsafe std.q* StringAllocatorCtor(std.q* This)
	{
		std.q* result;
		result = This;
		return result;
	}

	internal static unsafe std.o._Bxty* BxtyCtor(std.o._Bxty* This)
	{
		*(int *)This = 0;
		std.o._Bxty* result = This;
		return result;
	}

	/// <summary>
	/// Returns the largest uint value, 4294967295.
	/// </summary>
	internal static unsafe uint StringMaxSize(std.q* A_0)
	{
		uint result = 4294967295u;
		return result;
	}

	internal static unsafe std.bm* TreeValCtor(std.bm* This, std._Zero_then_variadic_args_t __formal0)
	{
		NodeAllocatorCtor((std.bk *)This);
		TreeValInit((std.bj *)This);
		return This;
	}

	/// <summary>
	/// The three pointer slots at offsets 0, 4 and 8 pass through DestroyNodePointer, which does
	/// nothing. One 20-byte node is then returned through DeallocateNodes.
	/// </summary>
	internal static unsafe void FreeNode(std.bk* _Al, std.bi* _Ptr)
	{
		DestroyNodePointer((std.bi **)_Ptr);
		DestroyNodePointer((std.bi **)((ulong)_Ptr + 4uL));
		DestroyNodePointer((std.bi **)((ulong)_Ptr + 8uL));
		DeallocateNodes(_Al, _Ptr, 1u);
	}

	internal static unsafe std.bl* ForwardKeyCompare(std.bl* _Arg)
	{
		std.bl* result = _Arg;
		return result;
	}

	internal static unsafe std._Zero_then_variadic_args_t* ForwardZeroArgs(std._Zero_then_variadic_args_t* _Arg)
	{
		std._Zero_then_variadic_args_t* result = _Arg;
		return result;
	}

	/// <summary>
	/// Writes the 4-byte pointer value into _Obj's slot through placement new, which allocates
	/// nothing. Only the pointer is copied, not the chars it points to.
	/// </summary>
	internal static unsafe void ConstructCharPointer(sbyte** _Obj, sbyte** _Val)
	{
		*(int *)@new(4u, VoidifyCharPointer(AddressOfCharPointer(_Obj))) = *(int *)ForwardCharPointer(_Val);
	}

	internal static unsafe sbyte** AddressOfCharPointer(sbyte** _Val)
	{
		sbyte** result = _Val;
		return result;
	}

	internal static unsafe void* VoidifyCharPointer(sbyte** _It)
	{
		void* result = (void *)_It;
		return result;
	}

	internal static unsafe void ConstructNodePointer(std.bi** _Obj, std.bi** _Val)
	{
		*(int *)@new(4u, VoidifyNodePointer(AddressOfNodePointer(_Obj))) = *(int *)ForwardNodePointer(_Val);
	}

	/// <summary>
	/// Each node is 20 bytes. 214748364 × 20 = 4294967280 still fits in a uint, while 214748365 ×
	/// 20 would wrap past 4294967295, so any larger count goes to pu before the multiplication.
	/// NodeMaxSize reports the same limit.
	/// </summary>
	internal static uint NodeBytes(uint _Count)
	{
		if (_Count > 214748364u)
		{
			pu();
		}
		uint result = _Count * 20u;
		return result;
	}

	/// <summary>
	/// Requests of 4096 bytes or more go through AllocateBigBlock, which aligns to 32 bytes and
	/// saves the raw pointer. Smaller nonzero requests go straight to AllocateBytes, and zero
	/// returns null with no allocation. Only big blocks carry the stored pointer that
	/// AdjustAlignedPointer reads, so freeing code must follow the same size split.
	/// </summary>
	internal static unsafe void* AllocateAligned(uint _Bytes)
	{
		void* result;
		if (_Bytes >= 4096u)
		{
			result = AllocateBigBlock(_Bytes);
		}
		else if (_Bytes != 0u)
		{
			result = AllocateBytes(_Bytes);
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// On a tie the left reference is returned, as in MaxOfRefs.
	/// </summary>
	internal static unsafe uint* MinOfRefs(uint* _Left, uint* _Right)
	{
		uint* result;
		if (*_Right < *_Left)
		{
			result = _Right;
		}
		else
		{
			result = _Left;
		}
		return result;
	}

	/// <summary>
	/// One byte per char, so the count is returned unchanged.
	/// </summary>
	internal static uint CharBytes(uint _Count)
	{
		uint result = _Count;
		return result;
	}

	internal static unsafe Regress.e_DSVARS* ForwardKey(Regress.e_DSVARS* _Val)
	{
		Regress.e_DSVARS* result = _Val;
		return result;
	}

	/// <summary>
	/// Zeroes the node pointer at offset 0 and the element count at offset 4 that MapSize reads.
	/// </summary>
	internal static unsafe std.bj* TreeValInit(std.bj* proxy)
	{
		*(int *)proxy = 0;
		*(int *)((ulong)proxy + 4uL) = 0;
		return proxy;
	}

	/// <summary>
	/// qj is called when uf's result equals the element count stored at offset 4 of the tree value.
	/// </summary>
	internal static unsafe void CheckMapGrowth(std.bh* p)
	{
		if ((int)uf(p) == *(int *)((ulong)GetTreeVal(p) + 4uL))
		{
			qj();
		}
	}

	/// <summary>
	/// Uses the same 20-byte sizing as NodeBytes but has no overflow check, so _Count must already
	/// be within NodeMaxSize.
	/// </summary>
	internal static unsafe void DeallocateNodes(std.bk* This, std.bi* _Ptr, uint _Count)
	{
		su((void *)_Ptr, _Count * 20u);
	}

	internal static unsafe std.bk* NodeAllocatorCtor(std.bk* This)
	{
		return This;
	}

	internal static unsafe void TempNodeDtor(std.bs* p)
	{
		TempNodeRelease((std.br *)p);
	}

	/// <summary>
	/// Nothing is released while the node slot at offset 4 is zero. TempNodeCtor sets it to zero,
	/// and TempNodeAllocate clears it before allocating.
	/// </summary>
	internal static unsafe void TempNodeRelease(std.br* This)
	{
		if (*(int *)((ulong)This + 4uL) != 0)
		{
			ReleaseNodes(*(std.bk **)This, *(std.bi **)((ulong)This + 4uL), 1u);
		}
	}

	internal static unsafe std.bk* GetNodeAllocator(std.bh* p)
	{
		std.bk* result = NodeAllocatorCast((std.bm *)p);
		return result;
	}

	/// <summary>
	/// Matches the cut-off NodeBytes uses, the largest count whose 20-byte total fits in a uint.
	/// </summary>
	internal static unsafe uint NodeMaxSize(std.bk* A_0)
	{
		uint result = 214748364u;
		return result;
	}

	internal static unsafe void ReleaseNodes(std.bk* This, std.bi* _Ptr, uint _Count)
	{
		su((void *)_Ptr, _Count * 20u);
	}

	internal static unsafe std.bk* NodeAllocatorCast(std.bm* This)
	{
		std.bk* result = (std.bk *)This;
		return result;
	}

	/// <summary>
	/// Returns true when the bound's byte at offset 13 is zero and _Keyval is not less than the key
	/// at offset 16. Example: key 5 against bound key 5 gives true, while against bound key 7
	/// KeyLess(5, 7) holds and the result is false. If the bound is the first key not less than
	/// _Keyval, true therefore means the two keys are equal.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsBoundMatch(std.bh* p, std.bi* _Bound, Regress.e_DSVARS* _Keyval)
	{
		bool result;
		if (*(sbyte *)((ulong)_Bound + 13uL) == 0 && !KeyLess(GetKeyCompare(p), _Keyval, ForwardKeyConst((Regress.e_DSVARS *)((ulong)_Bound + 16uL))))
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Lays out the pair as the 4-byte node pointer at offset 0 and the bool byte at offset 4.
	/// </summary>
	internal static unsafe std.bp* PairCtor(std.bp* This, std.bi** _Val1, bool* _Val2)
	{
		*(int *)This = *(int *)ForwardNodePointerArg(_Val1);
		*(byte *)((ulong)This + 4uL) = *(byte *)ForwardBoolArg(_Val2);
		return This;
	}

	internal static unsafe Regress.e_DSVARS* ForwardKeyArg(Regress.e_DSVARS* _Arg)
	{
		Regress.e_DSVARS* result = _Arg;
		return result;
	}

	/// <summary>
	/// MoveNodePointer returns its argument, so the source slot keeps its value; this writes
	/// exactly what PairCtor writes.
	/// </summary>
	internal static unsafe std.bp* PairCtorMove(std.bp* This, std.bi** _Val1, bool* _Val2)
	{
		*(int *)This = *(int *)MoveNodePointer(_Val1);
		*(byte *)((ulong)This + 4uL) = *(byte *)ForwardBoolArg(_Val2);
		return This;
	}

	internal static unsafe std.bf* ForwardIterator(std.bf* _Arg)
	{
		std.bf* result = _Arg;
		return result;
	}

	internal static unsafe bool* ForwardBool(bool* _Arg)
	{
		bool* result = _Arg;
		return result;
	}

	/// <summary>
	/// Stores the new pointer and hands back the one it replaced.
	/// </summary>
	internal static unsafe std.bi* ExchangeNode(std.bi** _Val, std.bi** _New_val)
	{
		std.bi* result;
		std.bi* previous = *_Val;
		*_Val = *_New_val;
		result = previous;
		return result;
	}

	/// <summary>
	/// DestroyKey has an empty body, so only FreeNode does work.
	/// </summary>
	internal static unsafe void DestroyNode(std.bk* _Al, std.bi* _Ptr)
	{
		DestroyKey(_Al, AddressOfKey((Regress.e_DSVARS *)((ulong)_Ptr + 16uL)));
		FreeNode(_Al, _Ptr);
	}

	internal static unsafe void DestroyNodePointer(std.bi** _Obj)
	{
	}

	internal static unsafe sbyte** ForwardCharPointer(sbyte** _Arg)
	{
		sbyte** result = _Arg;
		return result;
	}

	internal static unsafe std.bi** AddressOfNodePointer(std.bi** _Val)
	{
		std.bi** result = _Val;
		return result;
	}

	internal static unsafe void* VoidifyNodePointer(std.bi** _It)
	{
		void* result = (void *)_It;
		return result;
	}

	internal static unsafe std.bi** ForwardNodePointer(std.bi** _Arg)
	{
		std.bi** result = _Arg;
		return result;
	}

	/// <summary>
	/// Over-allocates by 35 bytes so that a 32-byte aligned address sits at least 4 bytes into the
	/// block, with room just below it for the raw pointer. Example: raw 4100 plus 35 is 4135, which
	/// rounds down to 4128, a gap of 28 bytes, and 4100 is stored at 4124.
	/// </summary>
	internal static unsafe void* AllocateBigBlock(uint _Bytes)
	{
		void* result;
		uint _Block_size = _Bytes + 35u;
		// The sum wraps on overflow, so a result not above _Bytes means the request was too large;
		// such sizes go to pu.
		if (_Block_size <= _Bytes)
		{
			pu();
		}
		uint _Ptr = (uint)AllocateBytes(_Block_size);
		// A null block stops the program through _invalid_parameter_noinfo_noreturn instead of
		// returning null.
		if (_Ptr != 0u)
		{
		}
		else
		{
			_invalid_parameter_noinfo_noreturn();
		}
		// Adding 35 and then clearing the low five bits rounds down to a multiple of 32 that lies
		// 4 to 35 bytes past the raw pointer. That is the range AdjustAlignedPointer accepts.
		void* _Aligned = (void *)((_Ptr + 35u) & 4294967264u);
		*(int *)((uint)_Aligned - 4u) = (int)_Ptr;
		result = _Aligned;
		return result;
	}

	internal static unsafe Regress.e_DSVARS* AddressOfKey(Regress.e_DSVARS* _Val)
	{
		Regress.e_DSVARS* result = _Val;
		return result;
	}

	internal static unsafe void DestroyKey(std.bk* __formal0, Regress.e_DSVARS* _Ptr)
	{
	}

	/// <summary>
	/// Same exchange as ExchangeNode, with the new value read through a void pointer.
	/// </summary>
	internal static unsafe std.bi* ExchangeNodeVoid(std.bi** _Val, void** _New_val)
	{
		std.bi* result;
		std.bi* previous = *_Val;
		*_Val = (std.bi *)*_New_val;
		result = previous;
		return result;
	}

	/// <summary>
	/// Orders keys by their int value; the comparator argument carries no state and is ignored.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool KeyLess(std.bl* __formal0, Regress.e_DSVARS* _Left, Regress.e_DSVARS* _Right)
	{
		bool result;
		if (*(int *)_Left < *(int *)_Right)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal static unsafe std.bl* GetKeyCompare(std.bh* p)
	{
		std.bl* result = KeyCompareCast((std.bo *)p);
		return result;
	}

	internal static unsafe Regress.e_DSVARS* ForwardKeyConst(Regress.e_DSVARS* _Val)
	{
		Regress.e_DSVARS* result = _Val;
		return result;
	}

	/// <summary>
	/// The slot is cleared before AllocateNode runs, so if the allocation does not return,
	/// TempNodeRelease sees zero and frees nothing.
	/// </summary>
	internal static unsafe void TempNodeAllocate(std.br* p)
	{
		*(int *)((ulong)p + 4uL) = 0;
		*(std.bi **)((ulong)p + 4uL) = AllocateNode(*(std.bk **)p, 1u);
	}

	/// <summary>
	/// Holder layout: the allocator pointer at offset 0 and the node pointer, null until
	/// TempNodeAllocate runs, at offset 4.
	/// </summary>
	internal static unsafe std.br* TempNodeCtor(std.br* This, std.bk* _Al_)
	{
		*(std.bk **)This = _Al_;
		*(int *)((ulong)This + 4uL) = 0;
		return This;
	}

	internal static unsafe std.bl* KeyCompareCast(std.bo* This)
	{
		std.bl* result;
		result = (std.bl *)This;
		return result;
	}

	internal static unsafe std.bi** ForwardNodePointerArg(std.bi** _Arg)
	{
		std.bi** result = _Arg;
		return result;
	}

	internal static unsafe bool* ForwardBoolArg(bool* _Arg)
	{
		bool* result = _Arg;
		return result;
	}

	/// <summary>
	/// Copies the 4-byte key value into _Obj through placement new; nothing is allocated.
	/// </summary>
	internal static unsafe void ConstructKey(std.bk* __formal0, Regress.e_DSVARS* _Obj, Regress.e_DSVARS* p)
	{
		*(int *)@new(4u, VoidifyKey(_Obj)) = *(int *)ForwardKeyArg(p);
	}

	internal static unsafe void ConstructNodePointerCopy(std.bi** _Obj, std.bi** _Val)
	{
		*(int *)@new(4u, VoidifyNodePointer(AddressOfNodePointer(_Obj))) = *(int *)ForwardNodePointerArg(_Val);
	}

	internal static unsafe std.bi** MoveNodePointer(std.bi** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void* VoidifyKey(Regress.e_DSVARS* _It)
	{
		void* result = (void *)_It;
		return result;
	}

	internal static unsafe sbyte* strrchr(sbyte* _String, int _Ch)
	{
		sbyte* result = NativeStrRChr(_String, _Ch);
		return result;
	}

	/// <summary>
	/// Same as the two-argument placement form; the tag only selects this overload and is ignored.
	/// </summary>
	internal static unsafe void* @new(uint p, void* _Where, c.__clr_placement_new_t A_2)
	{
		void* ret = _Where;
		return ret;
	}

	/// <summary>
	/// Checked memcpy. A zero _SourceSize succeeds without touching memory, even with null
	/// pointers. A null destination sets errno to 22 and returns 22 without writing. A null source
	/// or a destination smaller than the source zeroes all _DestinationSize bytes first, then
	/// reports 22 or 34 respectively; for example, an 8-byte destination and a 16-byte source clear
	/// 8 bytes and return 34. Each error path also calls _invalid_parameter_noinfo.
	/// </summary>
	internal static unsafe int MemcpySecure(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
	{
		int ret;
		if (_SourceSize != 0u)
		{
			if (_Destination == null)
			{
				*_errno() = 22;
				_invalid_parameter_noinfo();
				ret = 22;
			}
			else if (_Source == null || _DestinationSize < _SourceSize)
			{
				memset(_Destination, 0, _DestinationSize);
				if (_Source == null)
				{
					*_errno() = 22;
					_invalid_parameter_noinfo();
					ret = 22;
				}
				else
				{
					*_errno() = 34;
					_invalid_parameter_noinfo();
					ret = 34;
				}
			}
			else
			{
				memcpy(_Destination, _Source, _SourceSize);
				ret = 0;
			}
		}
		else
		{
			ret = 0;
		}
		return ret;
	}

	internal static unsafe void AllocatorProxyNoop(std._Container_base0* A_0, std._Fake_allocator* A_1)
	{
	}

	internal static unsafe void FreeBlock(void* psrc)
	{
		free(psrc);
	}

	/// <summary>
	/// Returns code page 3 as a constant.
	/// </summary>
	internal static uint DefaultCodePage()
	{
		uint result = 3u;
		return result;
	}

	/// <summary>
	/// Converts a null-terminated multibyte string into lpw using code page acp, writing at most
	/// nChars wide chars. If either buffer is null the result is null. The first wide char is
	/// zeroed before converting, so lpw reads as an empty string even when the conversion fails,
	/// and a failed conversion returns null.
	/// </summary>
	internal static unsafe char* AtlA2WHelper(char* lpw, sbyte* lpa, int nChars, uint acp)
	{
		char* result;
		if (lpw == null || lpa == null)
		{
			result = null;
		}
		else
		{
			*(short *)lpw = 0;
			// A length of -1 makes MultiByteToWideChar read through the terminator, so the output
			// is terminated whenever it fits in nChars.
			int ret = MultiByteToWideChar(acp, 0u, lpa, -1, lpw, nChars);
			if (ret == 0)
			{
				result = null;
			}
			else
			{
				result = lpw;
			}
		}
		return result;
	}

	/// <summary>
	/// Mirror of AtlA2WHelper in the other direction, with the same null checks and empty-string
	/// pre-fill. The two null arguments leave default-char handling to WideCharToMultiByte.
	/// </summary>
	internal static unsafe sbyte* AtlW2AHelper(sbyte* lpa, char* lpw, int nChars, uint acp)
	{
		sbyte* result;
		if (lpa == null || lpw == null)
		{
			result = null;
		}
		else
		{
			*lpa = 0;
			int ret = WideCharToMultiByte(acp, 0u, lpw, -1, lpa, nChars, null, null);
			if (ret == 0)
			{
				result = null;
			}
			else
			{
				result = lpa;
			}
		}
		return result;
	}

	internal static unsafe char* A2BSTR(sbyte* lp)
	{
		char* result = A2WBSTR(lp, -1);
		return result;
	}

	/// <summary>
	/// Only failure HRESULTs, those with the sign bit set, are raised through _com_issue_error;
	/// zero and other nonnegative codes pass silently.
	/// </summary>
	internal static void CheckHResult(int hr)
	{
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
	}

	/// <summary>
	/// Shares the Data_t held by s: the 4-byte pointer is copied, then BstrAddRef passes it to wb.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe _bstr_t* BstrAssign(_bstr_t* This, _bstr_t* s)
	{
		*(int *)This = *(int *)s;
		BstrAddRef(This);
		return This;
	}

	internal static unsafe void BstrDtor(_bstr_t* This)
	{
		BstrRelease(This);
	}

	/// <summary>
	/// Returns the BSTR held at offset 0 of the attached Data_t, or null when no Data_t is
	/// attached.
	/// </summary>
	internal static unsafe char* BstrWideChars(_bstr_t* This)
	{
		char* result;
		if (*(int *)This != 0)
		{
			result = *DataGetWString(*(_bstr_t.Data_t **)This);
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal static unsafe char* BstrWideCharsConst(_bstr_t* This)
	{
		char* result;
		if (*(int *)This != 0)
		{
			result = *DataGetWString(*(_bstr_t.Data_t **)This);
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Counts chars through SysStringLen, so embedded nulls are included; with no Data_t attached
	/// the length is 0.
	/// </summary>
	internal static unsafe uint BstrLength(_bstr_t* This)
	{
		uint result;
		if (*(int *)This != 0)
		{
			result = DataLength(*(_bstr_t.Data_t **)This);
		}
		else
		{
			result = 0u;
		}
		return result;
	}

	internal static unsafe void BstrAddRef(_bstr_t* This)
	{
		if (*(int *)This != 0)
		{
			wb(*(_bstr_t.Data_t **)This);
		}
	}

	/// <summary>
	/// Passes the Data_t to wc and clears the pointer, so a second call finds zero and does
	/// nothing.
	/// </summary>
	internal static unsafe void BstrRelease(_bstr_t* This)
	{
		if (*(int *)This != 0)
		{
			wc(*(_bstr_t.Data_t **)This);
			*(int *)This = 0;
		}
	}

	/// <summary>
	/// All three constructors lay out Data_t the same way: the BSTR at offset 0, a second pointer
	/// at offset 4 starting null, and an int at offset 8 starting at 1. This one builds the BSTR
	/// from a char string through ConvertStringToBSTR.
	/// </summary>
	internal static unsafe _bstr_t.Data_t* DataCtor(_bstr_t.Data_t* This, sbyte* s)
	{
		*(int *)((ulong)This + 4uL) = 0;
		*(int *)((ulong)This + 8uL) = 1;
		*(char **)This = ConvertStringToBSTR(s);
		return This;
	}

	internal static unsafe _bstr_t.Data_t* DataCtor(_bstr_t.Data_t* This, char* s)
	{
		*(int *)((ulong)This + 4uL) = 0;
		*(int *)((ulong)This + 8uL) = 1;
		*(char **)This = SysAllocString(s);
		// A null result from SysAllocString is an error only when s was non-null; a null s yields
		// a null BSTR without raising.
		if (*(int *)This == 0 && s != null)
		{
			_com_issue_error(-2147024882);
		}
		_bstr_t.Data_t* result = This;
		return result;
	}

	/// <summary>
	/// With fCopy, the source is duplicated byte for byte using its SysStringByteLen, so embedded
	/// nulls and odd byte lengths survive. Without fCopy, or when bstr is null, the pointer itself
	/// is stored, and DataFree later releases it as this Data_t's own.
	/// </summary>
	internal static unsafe _bstr_t.Data_t* DataCtor(_bstr_t.Data_t* This, char* bstr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool fCopy)
	{
		*(int *)((ulong)This + 4uL) = 0;
		*(int *)((ulong)This + 8uL) = 1;
		if (fCopy && bstr != null)
		{
			*(char **)This = SysAllocStringByteLen((sbyte *)bstr, SysStringByteLen(bstr));
			if (*(int *)This == 0)
			{
				_com_issue_error(-2147024882);
			}
		}
		else
		{
			*(char **)This = bstr;
		}
		_bstr_t.Data_t* result = This;
		return result;
	}

	/// <summary>
	/// The BSTR is the first field, so the object's address is the address of the BSTR slot.
	/// </summary>
	internal static unsafe char** DataGetWString(_bstr_t.Data_t* This)
	{
		char** result = (char **)This;
		return result;
	}

	internal static unsafe uint DataLength(_bstr_t.Data_t* This)
	{
		uint result;
		if (*(int *)This != 0)
		{
			result = SysStringLen(*(char **)This);
		}
		else
		{
			result = 0u;
		}
		return result;
	}

	internal static unsafe void* DataAllocate(uint sz)
	{
		void* result = @new(sz);
		return result;
	}

	internal static unsafe void DataDtor(_bstr_t.Data_t* This)
	{
		DataFree(This);
	}

	/// <summary>
	/// Frees the BSTR with SysFreeString and the buffer at offset 4 with DeleteArray, zeroing each
	/// slot. A repeated call finds both zero and frees nothing.
	/// </summary>
	internal static unsafe void DataFree(_bstr_t.Data_t* p)
	{
		if (*(int *)p != 0)
		{
			SysFreeString(*(char **)p);
			*(int *)p = 0;
		}
		if (*(int *)((ulong)p + 4uL) != 0)
		{
			DeleteArray(*(void **)((ulong)p + 4uL));
			*(int *)((ulong)p + 4uL) = 0;
		}
	}

	internal static unsafe _variant_t* VariantCtor(_variant_t* This)
	{
		VariantInit((tagVARIANT *)This);
		return This;
	}

	/// <summary>
	/// fCopy true makes an independent copy through VariantCopy and raises on failure. fCopy false
	/// moves: the 16 bytes are copied raw and the source's type field is zeroed, so clearing the
	/// source afterwards leaves the moved contents alone.
	/// </summary>
	internal static unsafe _variant_t* VariantCtor(_variant_t* This, tagVARIANT* varSrc, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool fCopy)
	{
		if (fCopy)
		{
			VariantInit((tagVARIANT *)This);
			CheckHResult(VariantCopy((tagVARIANT *)This, varSrc));
		}
		else
		{
			MemcpySecure((void *)This, 16u, (void *)varSrc, 16u);
			*(short *)varSrc = 0;
		}
		return This;
	}

	/// <summary>
	/// VariantCopy clears the destination before copying, so This's old contents are released here;
	/// a failure raises through CheckHResult.
	/// </summary>
	internal static unsafe _variant_t* VariantAssign(_variant_t* This, _variant_t* varSrc)
	{
		CheckHResult(VariantCopy((tagVARIANT *)This, (tagVARIANT *)varSrc));
		_variant_t* result = This;
		return result;
	}

	internal static unsafe void VariantDtor(_variant_t* This)
	{
		VariantClear((tagVARIANT *)This);
	}

	/// <summary>
	/// DataDtor always runs. Bit 0 of A_0 decides whether the 12-byte block itself is then freed;
	/// without it the memory stays with the caller. This is returned either way.
	/// </summary>
	internal static unsafe void* DataScalarDelete(_bstr_t.Data_t* This, uint A_0)
	{
		DataDtor(This);
		if ((A_0 & 1u) != 0u)
		{
			delete((void *)This, 12u);
		}
		void* result = (void *)This;
		return result;
	}

	/// <summary>
	/// ServerPtrCtor and the classes, slates and units constructors below each zero the first 4
	/// bytes, the slot the matching Deref reads.
	/// </summary>
	internal static unsafe cg* ServerPtrCtor(cg* p)
	{
		*(int *)p = 0;
		return p;
	}

	internal static unsafe ch* ClassesPtrCtor(ch* p)
	{
		*(int *)p = 0;
		return p;
	}

	internal static unsafe ci* SlatesPtrCtor(ci* p)
	{
		*(int *)p = 0;
		return p;
	}

	internal static unsafe cj* UnitsPtrCtor(cj* p)
	{
		*(int *)p = 0;
		return p;
	}

	/// <summary>
	/// Reads the interface pointer from the first 4 bytes. A zero slot raises through
	/// _com_issue_error instead of returning null. The slates, classes, server and dispatch Deref
	/// methods repeat this pattern.
	/// </summary>
	internal static unsafe IUOMUnits* UnitsPtrDeref(cj* p)
	{
		IUOMUnits* result = null;
		if (*(int *)p != 0)
		{
			result = *(IUOMUnits **)p;
		}
		else
		{
			_com_issue_error(-2147467261);
		}
		return result;
	}

	/// <summary>
	/// Passes the slot to zp. UnitsPtrAttach also calls zp, before storing a new pointer.
	/// </summary>
	internal static unsafe void UnitsPtrDtor(cj* p)
	{
		zp(p);
	}

	internal static unsafe IUOMSlates* SlatesPtrDeref(ci* p)
	{
		IUOMSlates* result = null;
		if (*(int *)p != 0)
		{
			result = *(IUOMSlates **)p;
		}
		else
		{
			_com_issue_error(-2147467261);
		}
		return result;
	}

	internal static unsafe void SlatesPtrDtor(ci* p)
	{
		zq(p);
	}

	internal static unsafe IUOMClasses* ClassesPtrDeref(ch* p)
	{
		IUOMClasses* result = null;
		if (*(int *)p != 0)
		{
			result = *(IUOMClasses **)p;
		}
		else
		{
			_com_issue_error(-2147467261);
		}
		return result;
	}

	internal static unsafe void ClassesPtrDtor(ch* p)
	{
		zr(p);
	}

	internal static unsafe IUOMServer* ServerPtrDeref(cg* p)
	{
		IUOMServer* result = null;
		if (*(int *)p != 0)
		{
			result = *(IUOMServer **)p;
		}
		else
		{
			_com_issue_error(-2147467261);
		}
		return result;
	}

	internal static unsafe void ServerPtrDtor(cg* p)
	{
		zs(p);
	}

	internal static unsafe void DispatchPtrDtor(cf* p)
	{
		zu(p);
	}

	/// <summary>
	/// Stores the interface, then calls zt only when fAddRef is true. The copy constructor further
	/// down always calls zt.
	/// </summary>
	internal static unsafe cf* DispatchPtrCtor(cf* This, IDispatch* pInterface, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool fAddRef)
	{
		*(IDispatch **)This = pInterface;
		if (fAddRef)
		{
			zt(This);
		}
		return This;
	}

	internal static unsafe ATL._ATL_SAFE_ALLOCA_IMPL.ah* SafeAllocaCtor(ATL._ATL_SAFE_ALLOCA_IMPL.ah* This)
	{
		*(int *)This = 0;
		return This;
	}

	/// <summary>
	/// zn receives the string, _Ptr and its strlen, so _Ptr must be null-terminated.
	/// </summary>
	internal static unsafe std.m* StringAssign(std.m* p, sbyte* _Ptr)
	{
		std.m* result = zn(p, _Ptr, ConvertSize(CharLength(_Ptr)));
		return result;
	}

	internal static unsafe std.m* StringAssignOperator(std.m* p, sbyte* _Ptr)
	{
		std.m* result = StringAssign(p, _Ptr);
		return result;
	}

	/// <summary>
	/// Copies the 24-byte representation of _Right into p, then hands _Right to rn.
	/// </summary>
	internal static unsafe void StringMoveAssign(std.m* p, std.m* _Right)
	{
		StringMemberCopy(p, _Right);
		rn(_Right);
	}

	internal static unsafe _GUID* GetDispatchIid()
	{
		_GUID* result = zz();
		return result;
	}

	/// <summary>
	/// Copies all 24 bytes: the 16-byte inline area or heap pointer, plus the 4-byte fields at
	/// offsets 16 and 20.
	/// </summary>
	internal static unsafe void StringMemberCopy(std.m* p, std.m* _Right)
	{
		byte* _Source;
		byte* _Destination = (byte *)StringValAddress((std.o *)p);
		_Source = (byte *)StringValAddressConst((std.o *)_Right);
		memcpy((void *)_Destination, (void *)_Source, 24u);
	}

	internal static unsafe std.q* ForwardStringAllocator(std.q* _Arg)
	{
		std.q* result = _Arg;
		return result;
	}

	internal static unsafe std.n* StringAllocCtorCopy(std.n* This, std._One_then_variadic_args_t __formal0, std.q* _Val1)
	{
		ForwardStringAllocatorArg(_Val1);
		sy((std.o *)This);
		return This;
	}

	internal static unsafe std.o* StringValAddress(std.o* _Val)
	{
		std.o* result;
		result = _Val;
		return result;
	}

	internal static unsafe std.o* StringValAddressConst(std.o* _Val)
	{
		std.o* result;
		result = _Val;
		return result;
	}

	/// <summary>
	/// Move: the pointer is taken and the source slot zeroed, with no zt call.
	/// </summary>
	internal static unsafe cf* DispatchPtrMove(cf* p, cf* cp)
	{
		*(int *)p = *(int *)cp;
		*(int *)cp = 0;
		return p;
	}

	/// <summary>
	/// Copy: both objects end up holding the same pointer, and zt is called on the new one.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe cf* DispatchPtrCtor(cf* This, cf* cp)
	{
		*(int *)This = *(int *)cp;
		zt(This);
		return This;
	}

	internal static unsafe std.q* ForwardStringAllocatorArg(std.q* _Arg)
	{
		std.q* result = _Arg;
		return result;
	}

	/// <summary>
	/// zp runs on the old slot contents before the new pointer is stored. No call is made on the
	/// new pointer, so it is stored as given.
	/// </summary>
	internal static unsafe void UnitsPtrAttach(cj* p, IUOMUnits* pInterface)
	{
		zp(p);
		*(IUOMUnits **)p = pInterface;
	}

	/// <summary>
	/// Stores the pointer, then passes the slot to aau; the slates and classes constructors follow
	/// the same order with aaw and aay.
	/// </summary>
	internal static unsafe cj* UnitsPtrCtor(cj* p, IUOMUnits* pInterface)
	{
		*(IUOMUnits **)p = pInterface;
		aau(p);
		return p;
	}

	internal static unsafe _GUID* GetUnitsIid()
	{
		_GUID* result = aav();
		return result;
	}

	internal static unsafe void SlatesPtrAttach(ci* p, IUOMSlates* pInterface)
	{
		zq(p);
		*(IUOMSlates **)p = pInterface;
	}

	internal static unsafe ci* SlatesPtrCtor(ci* p, IUOMSlates* pInterface)
	{
		*(IUOMSlates **)p = pInterface;
		aaw(p);
		return p;
	}

	internal static unsafe _GUID* GetSlatesIid()
	{
		_GUID* result = aax();
		return result;
	}

	internal static unsafe void ClassesPtrAttach(ch* p, IUOMClasses* pInterface)
	{
		zr(p);
		*(IUOMClasses **)p = pInterface;
	}

	internal static unsafe ch* ClassesPtrCtor(ch* p, IUOMClasses* pInterface)
	{
		*(IUOMClasses **)p = pInterface;
		aay(p);
		return p;
	}

	internal static unsafe _GUID* GetClassesIid()
	{
		_GUID* result = aaz();
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool DispatchPtrIsSet(cf* p)
	{
		bool result;
		if (*(int *)p != 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal static unsafe IDispatch* DispatchPtrDeref(cf* p)
	{
		IDispatch* result = null;
		if (*(int *)p != 0)
		{
			result = *(IDispatch **)p;
		}
		else
		{
			_com_issue_error(-2147467261);
		}
		return result;
	}

	internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
	{
		throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new b.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
	{
		throw new b.ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// InitializeUninitializer uses this to add DomainUnload.
	/// </summary>
	internal static void RegisterModuleUninitializer(System.EventHandler handler)
	{
		b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Rebuilds the 16-byte GUID field by field: a uint at 0, ushorts at 4 and 6, and single bytes
	/// 8 through 15, in the order the System.Guid constructor takes them.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.Guid ToManagedGuid(_GUID* guid)
	{
		System.Guid result = new System.Guid(*(uint *)guid, *(ushort *)((byte *)guid + 4), *(ushort *)((byte *)guid + 6), *((byte *)guid + 8), *((byte *)guid + 9), *((byte *)guid + 10), *((byte *)guid + 11), *((byte *)guid + 12), *((byte *)guid + 13), *((byte *)guid + 14), *((byte *)guid + 15));
		return result;
	}

	/// <summary>
	/// Reads __scrt_native_dllmain_reason: values 0 and 1 return false, and any other value returns
	/// true.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		uint reason = (uint)__scrt_native_dllmain_reason;
		switch (reason)
		{
		case 0u:
		case 1u:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps a boxed int reachable up to this point and returns 0; the cookie is not used.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static int KeepAliveCallback(void* cookie)
	{
		System.GC.KeepAlive((object)int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when abh() holds and nw is false, or when abi() holds, od is false and native startup
	/// is still uninitialized.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsInitializationPending()
	{
		int num;
		if ((abh() && !nw) || (abi() && !od && __scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_uninitialized))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return (byte)num != 0;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsModuleInitialized()
	{
		return nu;
	}

	/// <summary>
	/// Zeroing moduleEntered makes DomainUnload skip its cleanup until it is set again.
	/// </summary>
	internal static void ResetModuleEntered()
	{
		moduleEntered = 0;
	}

	/// <summary>
	/// Clearing this lets a later DomainUnload run the exit callbacks again.
	/// </summary>
	internal static void ResetUninitializeStarted()
	{
		uninitializeStarted = 0;
	}

	internal static void ResetEntryFlag()
	{
		entryFlag = false;
	}

	internal static void ResetProgressState4()
	{
		progressState4 = (b.Progress)0;
	}

	internal static void ResetProgressState3()
	{
		progressState3 = (b.Progress)0;
	}

	internal static void ResetProgressState1()
	{
		progressState1 = (b.Progress)0;
	}

	internal static void ResetProgressState2()
	{
		progressState2 = (b.Progress)0;
	}

	/// <summary>
	/// The message is set before abl runs, so if abl fails, a later GetErrorMessage reads this
	/// stage's text.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static void InitializeDefaultDomain(b.LanguageSupport* p)
	{
		SetErrorMessage((cm *)p, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		abl();
	}

	/// <summary>
	/// Sets this stage's message first, then registers DomainUnload with the module uninitializer.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void InitializeUninitializer(b.LanguageSupport* p)
	{
		SetErrorMessage((cm *)p, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
	}

	[System.Security.SecurityCritical]
	internal static void RunAppExitCallbacks()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback and clears nw. The native runtime is shut down with _cexit only when oa
	/// is set, after which the startup state returns to uninitialized and oa is cleared. od is
	/// cleared in every case. Returns 0; the cookie is not used.
	/// </summary>
	[System.Security.SecurityCritical]
	internal unsafe static int DefaultDomainExit(void* cookie)
	{
		_exit_callback();
		nw = false;
		if (oa)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_uninitialized;
			oa = false;
		}
		od = false;
		return 0;
	}

	/// <summary>
	/// Runs cleanup at most once per reset: it needs moduleEntered to be nonzero, and
	/// Interlocked.Exchange lets through only the caller that finds uninitializeStarted at 0. nx is
	/// decremented, the exit callbacks run, and acc is called only when that decrement reached
	/// zero.
	/// </summary>
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Runtime.ConstrainedExecution.PrePrepareMethod]
	[System.Security.SecurityCritical]
	internal static void DomainUnload(object A_0, System.EventArgs A_1)
	{
		if (moduleEntered != 0 && System.Threading.Interlocked.Exchange(ref uninitializeStarted, 1) == 0)
		{
			// The zero check is taken from the decrement itself before the callbacks run; the
			// callbacks run whatever its outcome.
			bool lastDomain = System.Threading.Interlocked.Decrement(ref nx) == 0;
			RunAppExitCallbacks();
			if (lastDomain)
			{
				acc();
			}
		}
	}

	/// <summary>
	/// Undoes the nx increment made by InitializeLanguageSupport and runs the same exit callbacks
	/// as DomainUnload. Any exception thrown during this cleanup is rethrown wrapped together with
	/// the original load error; a throw of a non-Exception object is wrapped with a null nested
	/// exception.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal unsafe static void CleanupAfterFailure(b.LanguageSupport* p, System.Exception innerException)
	{
		try
		{
			bool lastDomain = System.Threading.Interlocked.Decrement(ref nx) == 0;
			RunAppExitCallbacks();
			if (lastDomain)
			{
				acc();
			}
		}
		catch (System.Exception nestedException)
		{
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GCHandle that holds the current error message. It must run before
	/// SetErrorMessage or GetErrorMessage, and LanguageSupportDtor frees the handle.
	/// </summary>
	[System.Security.SecurityCritical]
	internal unsafe static b.LanguageSupport* LanguageSupportCtor(b.LanguageSupport* p)
	{
		AllocErrorHandle((cm *)p);
		return p;
	}

	[System.Security.SecurityCritical]
	internal unsafe static void LanguageSupportDtor(b.LanguageSupport* p)
	{
		FreeErrorHandle((cm *)p);
	}

	/// <summary>
	/// Sets a generic message, increments nx and calls abz. On any failure, cleanup runs only if
	/// the increment happened, then a ModuleLoadException carrying the current message is thrown.
	/// Whichever stage last set a message therefore names the failure.
	/// </summary>
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void InitializeLanguageSupport(b.LanguageSupport* p)
	{
		bool entered = false;
		System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetErrorMessage((cm *)p, "The C++ module failed to load.\n");
			// The increment and the entered flag sit in the finally block of a constrained region,
			// which a thread abort does not interrupt. entered therefore tells exactly whether
			// cleanup must undo the increment.
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				System.Threading.Interlocked.Increment(ref nx);
				entered = true;
			}
			abz(p);
		}
		catch (System.Exception innerException)
		{
			if (entered)
			{
				CleanupAfterFailure(p, innerException);
			}
			ThrowModuleLoadException(GetErrorMessage((cm *)p), innerException);
		}
		catch
		{
			if (entered)
			{
				CleanupAfterFailure(p, null);
			}
			ThrowModuleLoadException(GetErrorMessage((cm *)p), (System.Exception)null);
		}
	}

	/// <summary>
	/// Reads the 4-byte handle value stored by AllocErrorHandle and returns its target as a string.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static string GetErrorMessage(cm* p)
	{
		System.IntPtr handlePointer = new System.IntPtr(*(int *)p);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
		return (string)handle.Target;
	}

	/// <summary>
	/// Replaces only the handle's target; the handle itself stays the same, so nothing needs
	/// freeing.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static cm* SetErrorMessage(cm* p, string message)
	{
		System.IntPtr handlePointer = new System.IntPtr(*(int *)p);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
		handle.Target = (object)message;
		return p;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot. GetErrorMessage and SetErrorMessage must not be called
	/// on p after this.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeErrorHandle(cm* p)
	{
		System.IntPtr handlePointer = new System.IntPtr(*(int *)p);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
		handle.Free();
		*(int *)p = 0;
	}

	/// <summary>
	/// The handle starts with a null target, and its IntPtr is stored in the first slot of p.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static cm* AllocErrorHandle(cm* p)
	{
		System.IntPtr handlePointer = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
		*(void **)p = handlePointer.ToPointer();
		return p;
	}

	/// <summary>
	/// Returns 0 for any exception whose code, at the start of the record, differs from -529697949.
	/// For that code it records the exception record, and the context pointer from the second field
	/// of _EXCEPTION_POINTERS, as the current exception, then calls terminate. The final return 0
	/// is reached only if terminate returns.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Assert, UnmanagedCode=true)]
	internal unsafe static int NativeExceptionFilter(_EXCEPTION_POINTERS* pExPtrs)
	{
		EHExceptionRecord* pParams = *(EHExceptionRecord **)pExPtrs;
		if (*(int *)pParams != -529697949)
		{
			return 0;
		}
		*__current_exception() = pParams;
		int contextRecord = *(int *)((byte *)pExPtrs + 4);
		*(int *)__current_exception_context() = contextRecord;
		terminate();
		return 0;
	}

	/// <summary>
	/// Rebuilds a GCHandle from lockHandle and returns it boxed, or returns null when the field is
	/// zero.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static System.ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			System.IntPtr returnHandle = new System.IntPtr(lockHandle);
			return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(returnHandle);
		}
		return null;
	}

	/// <summary>
	/// Zeroes lockHandle, then passes the object to acq.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void SetLockObject(object value)
	{
		lockHandle = (void*)0;
		acq(value);
	}

	/// <summary>
	/// True exactly when acr() returns a non-null object.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static bool IsLockInitialized()
	{
		int num;
		if (acr() == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return (byte)num != 0;
	}

	/// <summary>
	/// The first reference creates a new lock object and restarts the count at 0 before
	/// incrementing, so the count is 1 after the first call. Example: three InitializeLock calls
	/// leave the count at 3, and only the third matching ReleaseLockReference reaches 0 and calls
	/// acs.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void AddLockReference()
	{
		if (!IsLockInitialized())
		{
			SetLockObject(new object());
			lockRefCount = 0;
		}
		lockRefCount += 1;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void ReleaseLockReference()
	{
		lockRefCount -= 1;
		if (lockRefCount == 0)
		{
			acs();
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void EnterLock()
	{
		// Monitor.Enter locks whatever acr() returns, so the lock must exist; TryEnterLock checks
		// this first.
		System.Threading.Monitor.Enter(acr());
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void ExitLock()
	{
		System.Threading.Monitor.Exit(acr());
	}

	/// <summary>
	/// Enters only when the lock object exists, and reports whether it did. TryExitLock makes the
	/// same check, so a pair stays balanced only if the lock is neither created nor removed in
	/// between.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static bool TryEnterLock()
	{
		bool autoLockAcquired = false;
		if (IsLockInitialized())
		{
			EnterLock();
			autoLockAcquired = true;
		}
		return autoLockAcquired;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static bool TryExitLock()
	{
		bool autoLockReleased = false;
		if (IsLockInitialized())
		{
			ExitLock();
			autoLockReleased = true;
		}
		return autoLockReleased;
	}

	/// <summary>
	/// Adds a reference, creating the lock object if needed, and reports whether a lock object now
	/// exists.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static bool InitializeLock()
	{
		AddLockReference();
		return IsLockInitialized();
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void ReleaseLock()
	{
		ReleaseLockReference();
	}

	/// <summary>
	/// Appends func to an exit list described by three caller-owned fields: an encoded begin
	/// pointer, an encoded end pointer and a capacity in 4-byte slots. Returns 0 once func is
	/// stored, and -1 when func is null, the lock is not initialized or no memory can be found. The
	/// lock is held for the whole update and released in the finally block.
	/// </summary>
	[System.Security.SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		delegate*<void>* __first_free;
		delegate*<void>* __current_free_end;
		delegate*<void> registered = null;
		if (func == null)
		{
			return -1;
		}
		if (TryEnterLock())
		{
			try
			{
				try
				{
					__first_free = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
					__current_free_end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
					// _Delta is the used part of the block in bytes; shifted right by 2, it is the
					// number of stored entries.
					int _Delta = (int)((byte*)__current_free_end - (byte*)__first_free);
					// The list is full when the entry count is at least the capacity.
					if (*__pexit_list_size - 1u < (uint)_Delta >> 2)
					{
						try
						{
							// Growth in bytes equals the current byte size, capped at 2048. The
							// capacity grows by the same amount in slots, capped at 512. Example:
							// 32 slots (128 bytes) grow to 256 bytes and 64 slots, and 600 slots
							// (2400 bytes) grow by 2048 to 4448 bytes and 1112 slots.
							uint _Old_size = *__pexit_list_size * 4u;
							uint _Increment;
							if (_Old_size < 2048u)
							{
								_Increment = _Old_size;
							}
							else
							{
								_Increment = 2048u;
							}
							System.IntPtr _Size = new System.IntPtr((int)(_Old_size + _Increment));
							System.IntPtr _Memblock = new System.IntPtr((void*)__first_free);
							// ReAllocHGlobal may move the block, so the end pointer is rebuilt
							// from the saved byte offset instead of kept.
							System.IntPtr _NewBlock = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(_Memblock, _Size);
							__current_free_end = (delegate*<void>*)((byte*)_NewBlock.ToPointer() + _Delta);
							__first_free = (delegate*<void>*)_NewBlock.ToPointer();
							uint _Count = *__pexit_list_size;
							uint _Grow;
							if (512u < _Count)
							{
								_Grow = 512u;
							}
							else
							{
								_Grow = _Count;
							}
							*__pexit_list_size = _Count + _Grow;
						}
						catch (System.OutOfMemoryException)
						{
							// If the larger growth fails, a second attempt adds only 16 bytes,
							// four slots. If that also throws, the outer catch leaves registered
							// null and -1 is returned.
							System.IntPtr _Size2 = new System.IntPtr((int)(*__pexit_list_size * 4u + 16u));
							System.IntPtr _Memblock2 = new System.IntPtr((void*)__first_free);
							System.IntPtr _NewBlock2 = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(_Memblock2, _Size2);
							// Rebases the end pointer by adding its offset from the old start to
							// the new start.
							__current_free_end = (delegate*<void>*)((byte*)_NewBlock2.ToPointer() - (byte*)__first_free + (byte*)__current_free_end);
							__first_free = (delegate*<void>*)_NewBlock2.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 4u;
						}
					}
					*__current_free_end = func;
					// Each entry is one 4-byte slot, matching the capacity arithmetic above.
					__current_free_end = (delegate*<void>*)((byte*)__current_free_end + 4);
					// Setting registered is what makes the final result 0. The new begin and end
					// are then encoded back into the caller's fields.
					registered = func;
					*__ponexitbegin_e = (delegate*<void>*)EncodePointer((void*)__first_free);
					*__ponexitend_e = (delegate*<void>*)EncodePointer((void*)__current_free_end);
				}
				catch (System.OutOfMemoryException)
				{
				}
			}
			finally
			{
				TryExitLock();
			}
			if (registered != null)
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets up a 128-byte, 32-slot list the same way as _initatexit_app_domain: it stores the
	/// encoded pointer in both oo and ot and 32 in op. It returns 1 only when the lock exists, and
	/// 0 otherwise, with the fields untouched.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (InitializeLock())
		{
			System.IntPtr nativeHandle = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			oo = (delegate*<void>*)EncodePointer(nativeHandle.ToPointer());
			ot = oo;
			op = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Gives the app-domain list an empty 128-byte block of 32 four-byte slots, with begin and end
	/// equal and encoded. It returns 1 even when the lock could not be set up, in which case the
	/// three fields keep their previous values.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static int _initatexit_app_domain()
	{
		if (InitializeLock())
		{
			System.IntPtr nativeHandle = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(nativeHandle.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		return typeof(b.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// The argument's value is a metadata token, not an address. It is resolved against this
	/// module's handle, and the method's native entry point is returned as a function pointer.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		System.ModuleHandle module = GetThisModuleHandle();
		System.RuntimeMethodHandle method = module.ResolveMethodHandle((int)(void*)methodToken);
		System.IntPtr functionPointer = method.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
