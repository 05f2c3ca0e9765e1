internal unsafe partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps this static at one address for its whole lifetime. DomainUnload
    /// uses the field as a one-time latch. It swaps in 1 with Interlocked.Exchange and runs its
    /// teardown only when the old value was 0, so any later unload notification does nothing.
    /// ResetModuleUninitialized sets it back to 0, which re-arms the latch.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int moduleUninitialized;

    /// <summary>
    /// A b.Progress value that ResetInitializedNative returns to 0. The other b.Progress fields
    /// below follow the same pattern, each with its own Reset method.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress initializedNative;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress initializedPerAppDomain;

    /// <summary>
    /// DomainUnload skips all of its teardown while this is 0. ResetModuleInitialized puts it back
    /// to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int moduleInitialized;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool isDefaultDomain;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress initializedVtables;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress initializedPerProcess;

    /// <summary>
    /// End pointer of the per-domain exit table. _initatexit_app_domain sets it equal to
    /// __onexitbegin_app_domain, so the table starts with no entries. Both pointers hold
    /// EncodePointer output and must pass through DecodePointer before they are used as addresses.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value for the lock object. GetLockHandle turns a non-null value back into a
    /// GCHandle. SetLockObject clears it to null before it passes the new object to pj.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static void* lockHandle;

    /// <summary>
    /// Counts InitializeLock calls that have not yet been matched by ReleaseLock. AddLockRef
    /// restarts it at 0 when it has to create a new lock object. RemoveLockRef calls pl once it
    /// drops back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int lockRefCount;

    /// <summary>
    /// Capacity recorded for the per-domain exit table. _initatexit_app_domain sets it to 4 * 8 =
    /// 32, which is the number of 8-byte entries in the 32 * 8 = 256-byte buffer it allocates.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start pointer of the per-domain exit table, stored only in EncodePointer form.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Win32 counterpart of EncodePointer. It reverses the process-specific encoding, so an encoded
    /// value such as the exit-table pointers only becomes a usable address after passing through
    /// here. SuppressUnmanagedCodeSecurity skips the unmanaged-code permission stack walk on each
    /// call.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    public extern static void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Returns an encoded form of the pointer that must not be dereferenced directly. _initatexit_m
    /// and _initatexit_app_domain store their table buffers only in this form.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    public extern static void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Runs the V8 EscapableHandleScope constructor on caller-provided storage p0 for isolate p1.
    /// Local handles created while the scope is alive die with it unless passed through EscapeSlot.
    /// The scope must be destroyed with DestroyEscapableHandleScope on the same storage.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??0EscapableHandleScope@v8@@QEAA@PEAVIsolate@1@@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.EscapableHandleScope* CreateEscapableHandleScope(v8.EscapableHandleScope* p0, v8.Isolate* p1);

    /// <summary>
    /// C runtime allocator; memory from here pairs with free, not with delete. SetLastError = true,
    /// used on this and most imports below, makes the marshaler save the thread's last Win32 error
    /// right after the call, readable with Marshal.GetLastWin32Error.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "malloc", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void* malloc(ulong p0);

    /// <summary>
    /// C runtime assertion reporter. It takes the wide-character expression text, the
    /// wide-character file name and the line number of the failed check.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "_wassert", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static void _wassert(char* p0, char* p1, uint p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "free", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void free(void* p0);

    /// <summary>
    /// Sized operator delete: p1 is the byte size of the block being released. InvokeClrAction
    /// passes 8, the size of the single pointer-sized slot it frees. close_uv_edge_async_cb passes
    /// 248.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal extern static void delete(void* p0, ulong p1);

    /// <summary>
    /// Unmanaged operator new returning a block of p0 bytes; such blocks go back through delete.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal extern static void* @new(ulong p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@Function@v8@@SA?AV?$MaybeLocal@VFunction@v8@@@2@PEAVIsolate@2@V?$FunctionCallback@$$A6AXAEBV?$FunctionCallbackInfo@VValue@v8@@@v8@@@Z@2@V?$Local@VValue@v8@@@2@HQEBV32@V?$Local@VSignature@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.am* ObjectGet(v8.Object* p0, v8.am* p1, v8.y p2, v8.ad p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??1FunctionTemplate@v8@@UEAA@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void DestroyFunctionTemplate();

    /// <summary>
    /// V8 string length, counted in UTF-16 code units rather than UTF-8 bytes, so it is not a byte
    /// count for UTF-8 output. For example, a string holding one non-ASCII character has length 1
    /// but needs more than one UTF-8 byte.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Length@String@v8@@QEBAHXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static int StringLength(v8.String* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Utf8Value@String@v8@@QEBA?AV?$MaybeLocal@V?$SmallVector@D$0CA@$00@node@@@@PEAVIsolate@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static int StringWriteUtf8(v8.String* p0, v8.Isolate* p1, sbyte* p2, int p3, int* p4, int p5);

    /// <summary>
    /// Builds a V8 string from UTF-8 bytes into caller storage p0. p3 selects the V8 string kind
    /// and p4 the byte length. A length of -1 makes V8 read up to the first zero byte, which is how
    /// NewUtf8String calls it.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?NewFromUtf8@String@v8@@SA?AV?$MaybeLocal@VString@v8@@@2@PEAVIsolate@2@PEBDW4NewStringType@2@H@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bi* StringNewFromUtf8(v8.bi* p0, v8.Isolate* p1, sbyte* p2, v8.NewStringType p3, int p4);

    /// <summary>
    /// MarshalAs U1 makes the runtime read the one-byte C++ bool. The default four-byte BOOL
    /// marshalling would also read the bytes after it. Each bool-returning import below carries the
    /// same attribute.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsUndefined@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool ValueIsUndefined(v8.Value* p0);

    /// <summary>
    /// Converts the value to an array index in context p2 and writes a Uint32 handle into p1. V8
    /// leaves the result empty when the value is not a valid array index.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?ToArrayIndex@Value@v8@@QEBA?AV?$MaybeLocal@VUint32@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.bi* ValueToArrayIndex(v8.Value* p0, v8.bi* p1, v8.y p2);

    /// <summary>
    /// Applies JavaScript integer conversion in context p2 and writes the resulting Integer handle
    /// into p1.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?ToInteger@Value@v8@@QEBA?AV?$MaybeLocal@VInteger@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bc* ValueToInteger(v8.Value* p0, v8.bc* p1, v8.y p2);

    /// <summary>
    /// Copies the value in slot p1 into the slot the enclosing escapable scope reserved. The
    /// returned handle outlives that scope's destruction. V8 allows only one escape per scope.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?EscapeSlot@EscapableHandleScopeBase@v8@@IEAA?AV?$Local@VValue@v8@@@2@PEAPEAV62@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static ulong* EscapeSlot(v8.EscapableHandleScopeBase* p0, ulong* p1);

    /// <summary>
    /// Constructs a HandleScope in caller storage p0. Every local handle created afterwards on this
    /// thread belongs to it until DestroyHandleScope runs. Scopes must be destroyed in reverse
    /// order of creation.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??0HandleScope@v8@@QEAA@PEAVIsolate@1@@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void CreateHandleScope(v8.HandleScope* p0, v8.Isolate* p1);

    /// <summary>
    /// Returns the isolate entered on the calling thread, or null if none is entered.
    /// GetCurrentContext, NewUtf8String, AssignPersistent, InitTryCatch and LeaveAsyncResource all
    /// take their isolate from here, so they need a thread that has entered one.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?GetCurrent@Isolate@v8@@SAPEAV12@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.Isolate* GetCurrentIsolate();

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@Context@v8@@SA?AV?$Local@VContext@v8@@@2@PEAVIsolate@2@V?$MaybeLocal@VObjectTemplate@v8@@@2@V?$MaybeLocal@VValue@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.y* IsolateContext(v8.Isolate* p0, v8.y* p1);

    /// <summary>
    /// Destructor for a scope made by CreateEscapableHandleScope. It must run on the same storage
    /// before that memory is reused or released.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??1EscapableHandleScope@v8@@QEAA@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static void DestroyEscapableHandleScope(v8.EscapableHandleScope* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??A?$Persistent@VContext@v8@@$08@v8@@QEBAPEAVContext@1@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static ulong PersistentGet(v8.ah p0);

    /// <summary>
    /// No EntryPoint is given, so the import binds to an export named NewBufferCopy itself.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bc* NewBufferCopy(v8.bc* p0, v8.Isolate* p1, sbyte* p2, ulong p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Get@Local@v8@@QEBAPEAVValue@2@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static sbyte* BufferData(v8.ah p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??X?$PersistentBase@VValue@v8@@@v8@@QEBAXPEAXPEAPEAVValue@1@@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bc* NewBuffer(v8.bc* p0, v8.Isolate* p1, ulong p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsNumber@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool ValueIsNumber(v8.ad p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?NewInstance@ObjectTemplate@v8@@QEAA?AV?$MaybeLocal@VObject@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.an* NewInstance(v8.an* p0, v8.Isolate* p1, v8.ae p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@Context@v8@@SA?AV?$Local@VContext@v8@@@2@PEAVIsolate@2@V?$MaybeLocal@VObjectTemplate@v8@@@2@V?$MaybeLocal@VValue@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bc* ObjectTemplateNewInstance(v8.ObjectTemplate* p0, v8.bc* p1, v8.y p2);

    /// <summary>
    /// Sets how many internal fields objects made from this template carry. Indices passed to
    /// SetInternalField, SetAlignedPointerInInternalField and their getters must be below this
    /// count; for example, with a count of 2, only indices 0 and 1 are valid.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?SetInternalFieldCount@ObjectTemplate@v8@@QEAAXH@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void SetInternalFieldCount(v8.ObjectTemplate* p0, int p1);

    /// <summary>
    /// Calls function p0 in context p2 with receiver p3 and the p4 argument handles starting at p5,
    /// writing the result handle into p1. The result is empty when the call throws. With p4 = 0, p5
    /// is not read.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Call@Function@v8@@QEAA?AV?$MaybeLocal@VValue@v8@@@2@V?$Local@VContext@v8@@@2@V?$Local@VValue@v8@@@2@HQEAV62@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.am* FunctionCall(v8.Function* p0, v8.am* p1, v8.y p2, v8.ad p3, int p4, v8.ad* p5);

    /// <summary>
    /// Index overload: stores p4 at element index p3 of object p0 in context p2 and writes the
    /// outcome into p1.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Set@Object@v8@@QEAA?AV?$MaybeLocal@VValue@v8@@@2@V?$Local@VContext@v8@@@2@IV?$Local@VValue@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bq* ObjectSet(v8.Object* p0, v8.bq* p1, v8.y p2, uint p3, v8.ad p4);

    /// <summary>
    /// Key overload: stores value p4 under key p3 of object p0 in context p2 and writes the outcome
    /// into p1.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Set@Object@v8@@QEAA?AV?$MaybeLocal@VValue@v8@@@2@V?$Local@VContext@v8@@@2@V?$Local@VValue@v8@@@2@1@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bq* ObjectSet(v8.Object* p0, v8.bq* p1, v8.y p2, v8.ad p3, v8.ad p4);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@Function@v8@@SA?AV?$MaybeLocal@VFunction@v8@@@2@PEAVIsolate@2@V?$FunctionCallback@$$A6AXAEBV?$FunctionCallbackInfo@VValue@v8@@@v8@@@Z@2@V?$Local@VValue@v8@@@2@HQEBV32@V?$Local@VSignature@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.am* ObjectGet(v8.Object* p0, v8.am* p1, v8.y p2, uint p3);

    /// <summary>
    /// Writes into p1 an array handle holding the object's enumerable property names, including
    /// those inherited from its prototype chain.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?GetPropertyNames@Object@v8@@QEAA?AV?$MaybeLocal@VArray@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bj* GetPropertyNames(v8.Object* p0, v8.bj* p1, v8.y p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?SetAccessor@Object@v8@@QEAA?AV?$MaybeLocal@VBoolean@v8@@@2@V?$Local@VContext@v8@@@2@V?$Local@VName@v8@@@2@V?$AccessorNameGetterCallback@$$Q$0A@@2@P6AX01AEBV?$PropertyCallbackInfo@VValue@v8@@@2@@Z4@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.bq* SetAccessor(v8.Object* p0, v8.bq* p1, v8.y p2, v8.ad p3);

    /// <summary>
    /// Number of internal fields the object carries. Valid indices for the field accessors run from
    /// 0 to this value minus 1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?InternalFieldCount@Object@v8@@QEBAHXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static int InternalFieldCount(v8.Object* p0);

    /// <summary>
    /// Stores handle p2 in internal field p1 of object p0. GetInternalField reads it back.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?SetInternalField@Object@v8@@QEAAXHV?$Local@VValue@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void SetInternalField(v8.Object* p0, int p1, v8.w p2);

    /// <summary>
    /// Stores a raw pointer in internal field p1 without converting it to a JavaScript value. V8
    /// requires the pointer to be aligned, and it is read back with
    /// GetAlignedPointerFromInternalField.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?SetAlignedPointerInInternalField@Object@v8@@QEAAXHPEAX@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void SetAlignedPointerInInternalField(v8.Object* p0, int p1, void* p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@NativeWeakMap@v8@@SA?AV?$Local@VObject@v8@@@2@PEAVIsolate@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.ah* NewObject(v8.ah* p0, v8.Isolate* p1);

    /// <summary>
    /// Writes the handle held in internal field p2 of object p0 into p1 and returns p1.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?GetInternalField@Object@v8@@QEAA?AV?$Local@VValue@v8@@@2@H@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.w* GetInternalField(v8.Object* p0, v8.w* p1, int p2);

    /// <summary>
    /// Returns the pointer stored by SetAlignedPointerInInternalField at index p1, unchanged.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?GetAlignedPointerFromInternalField@Object@v8@@QEAAPEAXH@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static void* GetAlignedPointerFromInternalField(v8.Object* p0, int p1);

    /// <summary>
    /// p2 is a JavaScript time value: milliseconds since the Unix epoch, UTC.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@Date@v8@@SA?AV?$MaybeLocal@VValue@v8@@@2@PEAVIsolate@2@N@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.aj* NewDate(v8.aj* p0, v8.Isolate* p1, double p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Number@Isolate@v8@@SA?AV?$Local@VNumber@v8@@@2@PEAV?$Isolate@VVSIsolateImpl@internal@v8@@@internal@2@N@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.ad* NewNumber(v8.ad* p0, v8.Isolate* p1, v8.w p2);

    /// <summary>
    /// DisposePersistent, DisposeCallbackPersistent and ResetPersistentHandle call this with the
    /// slot pointer read from a handle and then write 0 into that handle. A second dispose on the
    /// same handle therefore finds 0 and makes no call.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??_G?$PersistentBase@VValue@v8@@@v8@@UEAAPEAXI@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static void DisposeGlobal(ulong* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?ClearWeak@Isolate@v8@@SAXXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void ClearWeak();

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?SetWeak@Persistent@v8@@QEAA_KPEAI@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static ulong* GlobalizeReference(v8.@internal.Isolate* p0, ulong p1);

    /// <summary>
    /// Compiles source p2 in context p1 with origin p3 into caller storage p0. The result is empty
    /// when the source does not compile.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Compile@Script@v8@@SA?AV?$MaybeLocal@VScript@v8@@@2@V?$Local@VContext@v8@@@2@V?$Local@VString@v8@@@2@PEAVScriptOrigin@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.bl* ScriptCompile(v8.bl* p0, v8.y p1, v8.x p2, v8.ScriptOrigin* p3);

    /// <summary>
    /// Runs the compiled script in context p2 and writes its completion value into p1. The result
    /// is empty when the script throws.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Run@Script@v8@@QEAA?AV?$MaybeLocal@VValue@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.am* ScriptRun(v8.Script* p0, v8.am* p1, v8.y p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsBoolean@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool ValueIsBoolean(v8.Value* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsNull@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool ValueIsNull(v8.Value* p0);

    /// <summary>
    /// True only when the value is a number that is exactly a 32-bit signed integer. For example, 5
    /// passes, while 5.5 and 2147483648 do not.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsInt32@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static bool ValueIsInt32(v8.Value* p0);

    /// <summary>
    /// True for JavaScript arrays only; array-like objects such as arguments give false.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsArray@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool ValueIsArray(v8.Value* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsDate@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static bool ValueIsDate(v8.Value* p0);

    /// <summary>
    /// True for values made by NewExternal, whose wrapped pointer ExternalValue returns.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsExternal@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static bool ValueIsExternal(v8.Value* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsFunction@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool ValueIsFunction(v8.Value* p0);

    /// <summary>
    /// Applies JavaScript ToObject in context p2. The result is empty for null and undefined, which
    /// have no object form.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?ToObject@Value@v8@@QEBA?AV?$MaybeLocal@VObject@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bh* ValueToObject(v8.Value* p0, v8.bh* p1, v8.y p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IsPromise@Value@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool ValueIsPromise(v8.Value* p0, v8.Isolate* p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?As@Promise@v8@@SAPEAV12@V?$Local@VValue@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bo* PromiseCast(v8.Value* p0, v8.bo* p1, v8.y p2);

    /// <summary>
    /// JavaScript ToString conversion in context p2. The result is empty when a user toString
    /// throws.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?ToString@Value@v8@@QEBA?AV?$MaybeLocal@VString@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.bn* ValueToString(v8.Value* p0, v8.bn* p1, v8.y p2);

    /// <summary>
    /// Result of the JavaScript typeof operator; for example, a null value yields "object".
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?TypeOf@Value@v8@@QEBA?AV?$Local@VString@v8@@@2@PEAVIsolate@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.bp* ValueTypeOf(v8.Value* p0, v8.bp* p1, v8.y p2);

    /// <summary>
    /// Instantiates the template's function for context p2 and writes its handle into p1.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?GetFunction@FunctionTemplate@v8@@QEAA?AV?$MaybeLocal@VFunction@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.bf* GetFunction(v8.FunctionTemplate* p0, v8.bf* p1, v8.y p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?NumberValue@Value@v8@@QEBA?AV?$Maybe@N@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.am* NumberValue(v8.am* p0, v8.y p1, double p2);

    /// <summary>
    /// Element count as an unsigned 32-bit value, up to 2^32 - 1. An unchecked cast to int turns
    /// counts above int.MaxValue into negative numbers.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Length@Array@v8@@QEBAIXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static uint ArrayLength(v8.Array* p0);

    /// <summary>
    /// Creates a V8 Integer from the 32-bit value p2 in isolate p1, written into p0.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@Integer@v8@@SA?AV?$Local@VInteger@v8@@@2@PEAVIsolate@2@H@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.ai* NewInteger(v8.ai* p0, v8.Isolate* p1, int p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?OrdinaryToPrimitive@Object@v8@@QEBA?AV?$MaybeLocal@VValue@v8@@@2@V?$Local@VContext@v8@@@2@W4OrdinaryToPrimitiveHint@12@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.ad* OrdinaryToPrimitive(v8.ad* p0, v8.x p1, v8.ad p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?InitializeV8SecurityPerContext@SnapshotCreator@v8@@CA_KPEAVIsolate@2@_N1@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static ulong* InitializeSecurityPerContext(v8.Isolate* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?IndexOf@Array@v8@@QEAA?AV?$Maybe@H@2@V?$Local@VContext@v8@@@2@V?$Local@VValue@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.ad* ArrayIndexOf(v8.Isolate* p0, v8.ad* p1, v8.ad p2);

    /// <summary>
    /// Binds the same export as GetCurrentIsolate.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?GetCurrent@Isolate@v8@@SAPEAV12@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.Isolate* GetIsolate();

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?NumberToInt32@Value@v8@@QEBA?AV?$MaybeLocal@V?$Maybe@H@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.ak* NumberToInt32(v8.ak* p0, v8.Isolate* p1, int p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?NumberToUint32@Value@v8@@QEBA?AV?$MaybeLocal@V?$Maybe@I@v8@@@2@V?$Local@VContext@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.ak* NumberToUint32(v8.ak* p0, v8.Isolate* p1, uint p2);

    /// <summary>
    /// Wraps raw pointer p2 in a JavaScript value without taking ownership. The pointed-to memory
    /// must stay valid for as long as ExternalValue may be called on the result.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@External@v8@@SA?AV?$Local@VExternal@v8@@@2@PEAVIsolate@2@PEAX@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.ap* NewExternal(v8.ap* p0, v8.Isolate* p1, void* p2);

    /// <summary>
    /// Returns the pointer that NewExternal wrapped, unchanged.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Value@External@v8@@QEAAPEAXXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static void* ExternalValue(v8.External* p0);

    /// <summary>
    /// Writes the context's global object handle into p1.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Global@Context@v8@@QEAA?AV?$Local@VObject@v8@@@2@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.ah* ContextGlobal(v8.Context* p0, v8.ah* p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??$New@Uasync_context@node@@@RunInAsyncScope@Nan@@SA?AV?$ReturnValue@UAsyncContext@node@@@1@V?$Local@VObject@v8@@@v8@@V?$Local@VString@2@@2@V?$Local@VFunction@v8@@@2@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static node.async_context NewAsyncContext(v8.Isolate* p0, v8.ah p1, v8.x p2, double p3);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?New@ReturnValue@Nan@@QEAA?AV12@HQEAV?$Local@VValue@v8@@@v8@@@Z", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static v8.am* MakeCallback(v8.am* p0, v8.Isolate* p1, v8.ah p2, v8.af p3, int p4, v8.ad* p5, node.async_context p6);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?CancelTerminateExecution@Isolate@v8@@QEAAXXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void CancelTerminateExecution(v8.Isolate* p0, v8.TryCatch* p1);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??$Leave@Uasync_context@node@@@AsyncResource@Nan@@QEAAXXZ", 
    SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void LeaveAsyncContext(v8.Isolate* p0, node.async_context p1);

    /// <summary>
    /// Runs the TryCatch constructor on caller storage p0 for isolate p1. While it exists,
    /// exceptions thrown by V8 calls on this thread are captured in it instead of propagating.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??0TryCatch@Nan@@QEAA@PEAVIsolate@v8@@@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.TryCatch* ConstructTryCatch(v8.TryCatch* p0, v8.Isolate* p1);

    /// <summary>
    /// Clears any captured exception so the same TryCatch can serve the next call.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Reset@TryCatch@v8@@QEAAXXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static void TryCatchReset(v8.TryCatch* p0);

    /// <summary>
    /// True once a V8 call made while the TryCatch existed has thrown and Reset has not run since.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?HasCaught@TryCatch@v8@@QEBA_NXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal extern static bool TryCatchHasCaught(v8.TryCatch* p0);

    /// <summary>
    /// Writes the captured exception handle into p1; it is empty when nothing was caught.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "?Exception@TryCatch@v8@@QEBA?AV?$Local@VValue@v8@@@2@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static v8.ad* TryCatchException(v8.TryCatch* p0, v8.ad* p1);

    /// <summary>
    /// libuv's process-wide default event loop.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "uv_default_loop", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static uv_loop_s* uv_default_loop();

    /// <summary>
    /// Initializes the semaphore at p0 with starting count p1. It returns 0 on success or a
    /// negative libuv error code.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "uv_sem_init", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static int uv_sem_init(void** p0, uint p1);

    /// <summary>
    /// Wakes the loop that owns the async handle so its callback runs on the loop thread. This is
    /// the libuv call meant for use from other threads. Several sends made before the callback runs
    /// may be merged into one callback.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "uv_async_send", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static int uv_async_send(uv_async_s* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "GetCurrentThreadId", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static uint GetCurrentThreadId();

    /// <summary>
    /// Raises the semaphore count by one, releasing one thread blocked in uv_sem_wait.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "uv_sem_post", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static void uv_sem_post(void** p0);

    /// <summary>
    /// Blocks until the count is above zero, then lowers it by one. A semaphore started at 0
    /// therefore waits for exactly one post per wait.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "uv_sem_wait", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void uv_sem_wait(void** p0);

    /// <summary>
    /// The loop stops counting this handle when it decides whether to keep running. An active but
    /// unreferenced handle alone does not keep the loop alive.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "uv_unref", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void uv_unref(uv_handle_s* p0);

    /// <summary>
    /// Destroys a scope made by CreateHandleScope; every local handle created inside it becomes
    /// invalid.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "??1HandleScope@v8@@QEAA@XZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void DestroyHandleScope(v8.HandleScope* p0);

    /// <summary>
    /// Win32 call. It returns the number of characters copied without the terminator, or the needed
    /// size including the terminator when p2 is too small, or 0 when the variable does not exist.
    /// For example, a 12-character value with p2 = 10 returns 13 and copies nothing.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.InteropServices.DllImport("vcclr", EntryPoint = "GetEnvironmentVariableA", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal extern static uint GetEnvironmentVariableA(sbyte* p0, sbyte* p1, uint p2);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("vcruntime", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal extern static void* _getFiberPtrId();

    /// <summary>
    /// Runs the C runtime's atexit and termination processing without ending the process.
    /// OnNativeExit calls it.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "_cexit", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void _cexit();

    /// <summary>
    /// Blocks the calling thread for p0 milliseconds.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void Sleep(uint p0);

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "abort", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal extern static void abort();

    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal extern static void __security_init_cookie();

    /// <summary>
    /// Uses the thread's current isolate and lets IsolateContext fill the caller's handle slot h.
    /// It returns h so the call can be used inside an expression.
    /// </summary>
    internal static v8.y* GetCurrentContext(v8.y* h)
    {
        IsolateContext(GetCurrentIsolate(), h);
        return h;
    }

    internal static v8.bi* NewUtf8String(v8.bi* h, sbyte* arg0)
    {
        // arg0 must be zero-terminated, because the length -1 tells V8 to scan for the terminator.
        // NewStringType 0 is V8's normal string kind.
        StringNewFromUtf8(h, GetCurrentIsolate(), arg0, (v8.NewStringType)0, -1);
        return h;
    }

    /// <summary>
    /// Zeroes the 8-byte slot behind h. A zero slot is what ResetPersistentHandle and the dispose
    /// helpers here treat as an empty handle.
    /// </summary>
    internal static v8.ad* InitEmptyHandle(v8.ad* h)
    {
        *((long*)(h)) = 0L /*nullptr*/;
        return h;
    }

    internal static void InitPersistent(Nan.av* h) { }

    /// <summary>
    /// Registers StaticCleanup1 with _atexit_m so it runs during this module's exit processing. The
    /// other RegisterStaticCleanup methods do the same for their partners.
    /// </summary>
    internal static void RegisterStaticCleanup1()
    {
        _atexit_m(&StaticCleanup1);
    }

    internal static void StaticCleanup1() { }

    internal static void RegisterStaticCleanup2()
    {
        _atexit_m(&StaticCleanup2);
    }

    internal static void StaticCleanup2() { }

    /// <summary>
    /// Makes persistent h refer to whatever other refers to. ResetPersistentHandle first releases
    /// h's current global and then creates a new one for other in the current isolate, leaving h
    /// empty when other is empty.
    /// </summary>
    internal static void AssignPersistent(Nan.av* h, v8.af* other)
    {
        ResetPersistentHandle((v8.bm*)(h), GetCurrentIsolate(), other);
    }

    /// <summary>
    /// Reads the GCHandle value stored in the first 8 bytes of h and returns its target as ClrFunc.
    /// GCHandle.FromIntPtr throws InvalidOperationException on 0, so the slot must not have been
    /// freed. A target of another type throws InvalidCastException, and a handle never set yields
    /// null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static ClrFunc GetClrFunc(ck* h)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        return (ClrFunc)System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal).Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle in place rather than allocating a new one. The
    /// value stored at h does not change, so every copy of it now leads to t. The handle keeps t
    /// reachable until FreeClrFuncHandle runs.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static ck* SetClrFunc(ck* h, ClrFunc t)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal);
        handle.Target = (object)(t);
        return h;
    }

    /// <summary>
    /// Frees the handle and writes 0 into the slot. After this, GetClrFunc, SetClrFunc or another
    /// Free on the same slot throws, because 0 is not a valid handle value.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void FreeClrFuncHandle(ck* h)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal).Free();
        *((long*)(h)) = 0L; // nullptr;
    }

    /// <summary>
    /// Allocates a normal GCHandle whose target is null and stores its value in h; SetClrFunc fills
    /// the target later. Each allocation needs exactly one FreeClrFuncHandle, otherwise the handle
    /// stays allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static ck* AllocClrFuncHandle(ck* h)
    {
        System.IntPtr retVal = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)(null));
        *((long*)(h)) = retVal.ToInt64();
        return h;
    }

    /// <summary>
    /// Two steps in sequence: release whatever global h holds, then, if other holds a slot pointer,
    /// read the value in that slot, pass it to GlobalizeReference for the isolate and store the
    /// returned pointer in h. For example, with h = 0 and other = 0, nothing is released and h
    /// stays 0.
    /// </summary>
    internal static void ResetPersistentHandle(v8.bm* h, v8.Isolate* isolate, v8.af* other)
    {
        // A zero value in h means no global is held, so there is nothing to release.
        if (((ulong)(*((long*)(h)))) == 0ul /*nullptr*/) { }
        else {
            DisposeGlobal((ulong*)(*((long*)(h))));
            *((long*)(h)) = 0L /*nullptr*/;
        }

        // When other is empty, h keeps the 0 written above, so assigning an empty handle leaves h
        // empty.
        if (((ulong)(*((long*)(other)))) == 0ul /*nullptr*/) { }
        else
        {
            // other holds a pointer to a slot; the slot's content, not the pointer itself, is what
            // gets globalized.
            long* slot = (long*)(*((long*)(other)));
            ulong* retVal = (slot == null)
                    ? null
                    : GlobalizeReference((v8.@internal.Isolate*)(isolate), (ulong)(*slot));
            *((long*)(h)) = (long)retVal;
        }
    }

    internal static void DisposeCallback(Nan.cj* h) { }

    internal static void DisposeLocal(v8.bu* h) { }

    /// <summary>
    /// Constructs the TryCatch in place in h for the current isolate and returns h, so construction
    /// can be nested in an expression.
    /// </summary>
    internal static Nan.TryCatch* InitTryCatch(Nan.TryCatch* h)
    {
        ConstructTryCatch((v8.TryCatch*)(h), GetCurrentIsolate());
        return h;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasCaught(Nan.TryCatch* h)
    {
        return TryCatchHasCaught((v8.TryCatch*)(h));
    }

    /// <summary>
    /// Reads the first bytes of the AsyncResource as its node.async_context and passes that copy by
    /// value when leaving the async scope in the current isolate.
    /// </summary>
    internal static void LeaveAsyncResource(Nan.AsyncResource* h)
    {
        LeaveAsyncContext(GetCurrentIsolate(), (*(node.async_context*)(h)));
    }

    /// <summary>
    /// Clears the captured exception so a later HasCaught reports only exceptions thrown after this
    /// point.
    /// </summary>
    internal static void ResetTryCatch(Nan.TryCatch* h)
    {
        TryCatchReset((v8.TryCatch*)(h));
    }

    /// <summary>
    /// Same in-place target replacement as SetClrFunc, for a System.Action held through the slot at
    /// h.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static cy* SetAction(cy* h, System.Action t)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal);
        handle.Target = (object)(t);
        return h;
    }

    /// <summary>
    /// Frees the Action handle and zeroes the slot; later use of the slot throws.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void FreeActionHandle(cy* h)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal).Free();
        *((long*)(h)) = 0L; // nullptr;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target for an Action slot. SetAction fills it, and
    /// FreeActionHandle must release it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static cy* AllocActionHandle(cy* h)
    {
        System.IntPtr retVal = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)(null));
        *((long*)(h)) = retVal.ToInt64();
        return h;
    }

    /// <summary>
    /// Releases the global behind h and zeroes h. Calling it again, or on a handle that never held
    /// anything, finds 0 and does nothing.
    /// </summary>
    internal static void DisposePersistent(Nan.av* h)
    {
        if (((ulong)(*((long*)(h)))) == 0ul /*nullptr*/) { }
        else {
            DisposeGlobal((ulong*)(*((long*)(h))));
            *((long*)(h)) = 0L /*nullptr*/;
        }
    }

    /// <summary>
    /// Writes the captured exception into i and returns i rather than h. The handle is empty when
    /// nothing was caught.
    /// </summary>
    internal static v8.ad* GetException(Nan.TryCatch* h, v8.ad* i)
    {
        TryCatchException((v8.TryCatch*)(h), i);
        return i;
    }

    /// <summary>
    /// Registers StaticCleanup3 to run through _atexit_m during exit processing.
    /// </summary>
    internal static void RegisterStaticCleanup3()
    {
        _atexit_m(&StaticCleanup3);
    }

    internal static void StaticCleanup3() { }

    internal static void RegisterStaticCleanup4()
    {
        _atexit_m(&StaticCleanup4);
    }

    internal static void StaticCleanup4() { }

    /// <summary>
    /// Same lookup as GetClrFunc, casting the handle target to NodejsFuncInvokeContext. It throws
    /// on a freed (zero) slot or a target of another type.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static NodejsFuncInvokeContext GetInvokeContext(df* h)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        return (NodejsFuncInvokeContext)System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal).Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle with t; the value at h is unchanged and now keeps
    /// t reachable.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static df* SetInvokeContext(df* h, NodejsFuncInvokeContext t)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal);
        handle.Target = (object)(t);
        return h;
    }

    /// <summary>
    /// Frees the invoke-context handle and zeroes the slot so the handle value cannot be reused.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeInvokeContextHandle(df* h)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal).Free();
        *((long*)(h)) = 0L; // nullptr;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target for an invoke-context slot. SetInvokeContext
    /// fills it, and FreeInvokeContextHandle must release it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static df* AllocInvokeContextHandle(df* h)
    {
        System.IntPtr retVal = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)(null));
        *((long*)(h)) = retVal.ToInt64();
        return h;
    }

    internal static void InitCallbackPersistent(Nan.bw* h) { }

    /// <summary>
    /// Same release-and-zero step as DisposePersistent; a repeated call finds 0 and does nothing.
    /// </summary>
    internal static void DisposeCallbackPersistent(Nan.bw* h)
    {
        if (((ulong)(*((long*)(h)))) == 0ul /*nullptr*/) { }
        else {
            DisposeGlobal((ulong*)(*((long*)(h))));
            *((long*)(h)) = 0L /*nullptr*/;
        }
    }

    /// <summary>
    /// Runs a one-time Action whose GCHandle lives in an 8-byte native block. The Action is read
    /// out first, then the handle is freed and the block deleted, and only then is the Action
    /// invoked. Holding the delegate in a local keeps it alive after its handle is gone, and no
    /// native memory remains even if the Action throws.
    /// </summary>
    internal static void InvokeClrAction(void* data)
    {
        System.Action thisInvoker = GetAction((cy*)(data));
        if ((data) != null) {
            FreeActionHandle((cy*)(data));
            // 8 is the size of the slot holding the GCHandle value, which the handle helpers read
            // and write as one long.
            delete((void*)(data), ((ulong)(8ul)));
        }

        // Runs after the cleanup above, so the Action cannot rely on data still being valid.
        thisInvoker.Invoke();
    }

    /// <summary>
    /// Reads the handle value at h and returns its target as System.Action. It throws on a freed
    /// (zero) slot or a target of another type.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static System.Action GetAction(cy* h)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        return (System.Action)System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal).Target;
    }

    /// <summary>
    /// Releases the handle's memory with a sized delete of 248 bytes. After it returns, the handle
    /// pointer refers to freed memory and must not be used.
    /// </summary>
    internal static void close_uv_edge_async_cb(uv_handle_s* handle)
    {
        delete((void*)(handle), 248ul);
    }

    internal static void NoOpCallback(Nan.aw* info) { }

    /// <summary>
    /// Forwards unchanged to GetEnvironmentVariableA, so the same return rules apply. nSize counts
    /// the buffer in bytes, including room for the terminator.
    /// </summary>
    internal static uint GetEnvironmentVariable(sbyte* lpName, sbyte* lpBuffer, uint nSize)
    {
        return GetEnvironmentVariableA(lpName, lpBuffer, nSize);
    }

    /// <summary>
    /// Forwards the callback info unchanged to ClrFunc.Initialize.
    /// </summary>
    internal static void initializeClrFunc(Nan.aw* info)
    {
        ClrFunc.Initialize(info);
    }

    /// <summary>
    /// Used when teardown after a failed load throws again. The resulting exception carries both
    /// the original failure and the secondary one.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
    {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Raises the module-load failure with only a message.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new b.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Raises the module-load failure with a message and the exception that caused it.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
    {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// InitializeUninitializer passes DomainUnload here, so the handler runs when the module
    /// uninitializer fires its event.
    /// </summary>
    internal static void RegisterModuleUninitializer(System.EventHandler handler)
    {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Returns false while __scrt_native_dllmain_reason is 0 or 1, and true for any other value;
    /// for example, a value of 2 gives true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        if (__scrt_native_dllmain_reason == 0 || __scrt_native_dllmain_reason == 1) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Ignores the cookie and returns 0.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static int NoOpExitCallback(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True in either of two cases. The second case also requires the native startup state to equal
    /// 0, so once that state has moved past 0, only the first case can make this true.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsNativeInitialization()
    {
        return (oa() && !jq) || (ob() && !jw && (int)__scrt_current_native_startup_state == (int)0);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GetInitializedFlag()
    {
        return jo;
    }

    /// <summary>
    /// Setting moduleInitialized to 0 makes DomainUnload skip its teardown until the field becomes
    /// non-zero again.
    /// </summary>
    internal static void ResetModuleInitialized()
    {
        moduleInitialized = 0;
    }

    /// <summary>
    /// Re-arms the DomainUnload latch, so the next unload notification runs the teardown again.
    /// </summary>
    internal static void ResetModuleUninitialized()
    {
        moduleUninitialized = 0;
    }

    internal static void ResetIsDefaultDomain()
    {
        isDefaultDomain = false;
    }

    internal static void ResetInitializedVtables()
    {
        initializedVtables = (b.Progress)(0);
    }

    internal static void ResetInitializedNative()
    {
        initializedNative = (b.Progress)(0);
    }

    internal static void ResetInitializedPerProcess()
    {
        initializedPerProcess = (b.Progress)(0);
    }

    internal static void ResetInitializedPerAppDomain()
    {
        initializedPerAppDomain = (b.Progress)(0);
    }

    /// <summary>
    /// Stores the error text before calling oe(). If oe() throws, a ModuleLoadException built from
    /// GetErrorMessage then carries this text instead of a generic one.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static void InitializeDefaultAppDomain(b.LanguageSupport* h)
    {
        SetErrorMessage((dn*)(h),
        "The C++ module failed to load while attempting to initialize the default appdomain.\n");

        oe();
    }

    /// <summary>
    /// Same order as above: the message is set first, then DomainUnload is subscribed through
    /// RegisterModuleUninitializer. A failure while subscribing is therefore reported with the
    /// unload-registration text.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void InitializeUninitializer(b.LanguageSupport* h)
    {
        SetErrorMessage((dn*)(h),
        "The C++ module failed to load during registration for the unload events.\n");

        RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
    }

    /// <summary>
    /// Shared by DomainUnload and Cleanup; in both it runs before the ox() call.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void RunAppExitCallbacks()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears jq. Only when jt is set does it run _cexit, reset the native
    /// startup state to 0 and clear jt. jw is cleared in every case, the cookie is ignored, and the
    /// return value is always 0.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static int OnNativeExit(void* cookie)
    {
        _exit_callback();
        jq = false;
        if (jt) {
            // _cexit runs before the state reset, so C runtime termination work still sees the
            // earlier startup state.
            _cexit();
            __scrt_current_native_startup_state = (__scrt_native_startup_state)(0);
            jt = false;
        }

        jw = false;
        return 0;
    }

    /// <summary>
    /// Teardown for an unloading domain, guarded twice: nothing happens while moduleInitialized is
    /// 0, and the Interlocked.Exchange on moduleUninitialized lets only the first caller through.
    /// That caller decrements jr, runs the app exit callbacks, and calls ox() only if the decrement
    /// reached 0. For example, jr at 1 becomes 0 and ox() runs; jr at 2 becomes 1 and it does not.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Security.SecurityCritical]
    internal static void DomainUnload(object sender, System.EventArgs e)
    {
        if (moduleInitialized != 0) {
            if (System.Threading.Interlocked.Exchange(ref moduleUninitialized, 1) == 0) {
                // Interlocked.Decrement is atomic, so when two callers decrement from 2 at the
                // same time, exactly one of them observes 0.
                bool isMainAppDomain = System.Threading.Interlocked.Decrement(ref jr) == 0;
                RunAppExitCallbacks();

                if (isMainAppDomain) {
                    ox();
                }
            }
        }
    }

    /// <summary>
    /// Failure-path teardown called from Initialize's catch. It undoes the increment of jr made
    /// there, runs the app exit callbacks, and calls ox() when the count reaches 0. Unlike
    /// DomainUnload, it checks neither moduleInitialized nor the moduleUninitialized latch. An
    /// exception thrown here is rethrown as a nested module-load exception carrying both
    /// innerException and the new exception.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void Cleanup(b.LanguageSupport* h, System.Exception innerException)
    {
        try {
            // The decrement mirrors the single Increment in Initialize. For example, a count
            // raised from 0 to 1 there returns to 0 here and selects the ox() path.
            int isDefaultAppDomain = System.Threading.Interlocked.Decrement(ref jr) == 0 ? 1 : 0;
            bool isMainAppDomain = isDefaultAppDomain != 0;
            RunAppExitCallbacks();

            if (isMainAppDomain) {
                ox();
            }
        }
        catch (System.Exception secondaryEx) {
            ThrowNestedModuleLoadException(innerException, secondaryEx);
        }
    }

    /// <summary>
    /// Allocates the error-message handle at the start of h. This must happen before Initialize or
    /// the Initialize* steps call SetErrorMessage, which reads that slot. DestructLanguageSupport
    /// frees it again.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* h)
    {
        AllocErrorMessageHandle((dn*)(h));
        return h;
    }

    /// <summary>
    /// Frees the error-message handle; GetErrorMessage and SetErrorMessage on h throw after this.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void DestructLanguageSupport(b.LanguageSupport* h)
    {
        FreeErrorMessageHandle((dn*)(h));
    }

    /// <summary>
    /// Stores the generic error text, increments jr atomically, then calls ou(h). On any exception
    /// it undoes the count through Cleanup when the increment happened. It then throws a
    /// ModuleLoadException with whatever message h holds at that moment, so a step that stored a
    /// more specific message is reported with it.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void Initialize(b.LanguageSupport* h)
    {
        bool isMainAppDomain = false;
        // Marks a constrained execution region, so the runtime prepares the catch path ahead of
        // time and it does not fail while being prepared.
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            SetErrorMessage((dn*)(h),
            "The C++ module failed to load.\n");

            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in the finally block of an empty try. The finally block of a
            // constrained region is not interrupted by a thread abort, so the count change and the
            // flag below happen together.
            try {
            }
            finally {
                System.Threading.Interlocked.Increment(ref jr);
                // The flag becomes true only after the increment, so the catch calls Cleanup,
                // which decrements, only when there is an increment to undo.
                isMainAppDomain = true;
            }

            ou(h);
        }
        catch (System.Exception ex) {
            if (isMainAppDomain) Cleanup(h, ex);
            ThrowModuleLoadException(GetErrorMessage((dn*)(h)), ex);
        }
    }

    /// <summary>
    /// Returns the string target of the handle at h, or null when nothing has been stored since the
    /// handle was allocated.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static string GetErrorMessage(dn* h)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        return (string)System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal).Target;
    }

    /// <summary>
    /// Replaces the string in the existing handle; the handle value at h itself does not change.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static dn* SetErrorMessage(dn* h, string t)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal);
        handle.Target = (object)(t);
        return h;
    }

    /// <summary>
    /// Frees the error-message handle and zeroes the slot; any later Get or Set on h throws.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeErrorMessageHandle(dn* h)
    {
        nint retVal = new System.IntPtr(*((long*)(h)));
        System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal).Free();
        *((long*)(h)) = 0L; // nullptr;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its value in h, ready for
    /// SetErrorMessage.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static dn* AllocErrorMessageHandle(dn* h)
    {
        System.IntPtr retVal = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)(null));
        *((long*)(h)) = retVal.ToInt64();
        return h;
    }

    /// <summary>
    /// Returns the GCHandle rebuilt from lockHandle, boxed as a ValueType, or null when lockHandle
    /// is null. A non-null lockHandle must be a value that came from a GCHandle, otherwise
    /// FromIntPtr throws.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static System.ValueType GetLockHandle()
    {
        if (lockHandle != null /*nullptr*/) {
            nint retVal = new System.IntPtr(lockHandle);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(retVal);
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// lockHandle is cleared before pj receives the new object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void SetLockObject(object value)
    {
        lockHandle = null; // nullptr;
        pj(value);
    }

    /// <summary>
    /// The lock counts as initialized whenever pk() returns a non-null object.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static bool IsLockInitialized()
    {
        return pk() != null;
    }

    /// <summary>
    /// Creates the lock on first use and counts references. With no lock yet, the first call
    /// creates a new object, resets lockRefCount to 0 and raises it to 1. A second call finds the
    /// lock already in place and raises the count to 2.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void AddLockRef()
    {
        if (!IsLockInitialized()) {
            SetLockObject(new object());
            lockRefCount = 0;
        }

        lockRefCount += 1;
    }

    /// <summary>
    /// Each call undoes one AddLockRef. After two adds, the second removal brings the count to 0,
    /// and pl() runs at that moment.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void RemoveLockRef()
    {
        lockRefCount -= 1;
        if (lockRefCount == 0) {
            pl();
        }
    }

    /// <summary>
    /// Monitor.Enter on the object from pk(). It throws ArgumentNullException when that object is
    /// null, so TryEnterLock checks IsLockInitialized first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void EnterLock()
    {
        System.Threading.Monitor.Enter(pk());
    }

    /// <summary>
    /// Must run on the thread that entered; otherwise Monitor.Exit throws
    /// SynchronizationLockException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitLock()
    {
        System.Threading.Monitor.Exit(pk());
    }

    /// <summary>
    /// Enters only when a lock object exists and reports whether it entered. A matching exit is due
    /// only when this returned true.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SecurityCritical]
    internal static bool TryEnterLock()
    {
        bool taken = false;
        if (IsLockInitialized()) {
            EnterLock();
            taken = true;
        }

        return taken;
    }

    /// <summary>
    /// Exits only when a lock object exists and reports whether it did. It relies on ExitLock, so
    /// the calling thread must currently hold the lock.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SecurityCritical]
    internal static bool TryExitLock()
    {
        bool taken = false;
        if (IsLockInitialized()) {
            ExitLock();
            taken = true;
        }

        return taken;
    }

    /// <summary>
    /// Adds a reference, creating the lock if needed, and reports whether a lock object now exists.
    /// Both _initatexit methods build their tables only when this returns true.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SecurityCritical]
    internal static bool InitializeLock()
    {
        AddLockRef();
        return IsLockInitialized();
    }

    /// <summary>
    /// Drops the reference taken by InitializeLock; the last release reaches pl() through
    /// RemoveLockRef.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ReleaseLock()
    {
        RemoveLockRef();
    }

    /// <summary>
    /// When InitializeLock reports a lock, this allocates an unmanaged table of 32 pointer-sized
    /// entries (32 * 8 = 256 bytes). It writes the encoded address to kg, copies it to kk so both
    /// start at the same place, sets kh to 4 * 8 = 32 and returns 1. Otherwise it returns 0 and
    /// allocates nothing.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static int _initatexit_m()
    {
        bool isMainAppDomain32 = true;
        int retVal = 0;

        if (InitializeLock() == isMainAppDomain32) {
            // AllocHGlobal memory is not managed by the garbage collector. It stays allocated
            // until FreeHGlobal, and a failed allocation throws OutOfMemoryException instead of
            // returning 0.
            System.IntPtr onexitTable_buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(32 * 8);

            kg = (delegate*<void>*)EncodePointer((void*)onexitTable_buffer);
            kk = kg;
            kh = (ulong)4 * 8;
            retVal = 1;
        }

        return retVal;
    }

    /// <summary>
    /// Same setup for the per-domain table: begin and end both start at the encoded buffer address,
    /// meaning no entries yet, and the capacity is set to 32. Unlike _initatexit_m, it returns 1
    /// even when no lock is available and nothing was allocated.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static int _initatexit_app_domain()
    {
        bool isMainAppDomain = true;
        if (InitializeLock() == isMainAppDomain) {
            System.IntPtr onexitTable_buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(32 * 8);

            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer((void*)onexitTable_buffer);
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = (ulong)4 * 8;
        }

        return 1;
    }

    /// <summary>
    /// Handle of the module that defines b.ThisModule; ResolveMethodPointer resolves tokens against
    /// it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the incoming pointer value as a metadata method token rather than an address. The
    /// value is narrowed to int, resolved to a method handle in this module, and that method's
    /// native entry point is returned as a function pointer. Only the low 32 bits count, and a
    /// value that is not a method token of this module makes ResolveMethodHandle throw.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        System.IntPtr methodHandlePointer = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
        return (delegate*<void*>)methodHandlePointer.ToPointer();
    }
}
