/*
 * Holds process-wide static fields pinned with FixedAddressValueType and declares native entry
 * points for memory, UTF-16 and 8-bit strings, BSTRs, VARIANTs, files, directories, the registry,
 * consoles, windows, GDI bitmaps, COM automation, serial ports, SNMP, sockets, time conversion and
 * C++ exception and static-initialization support. Every declaration exchanges raw pointers, so
 * the caller owns each buffer or object it passes and must keep it allocated and unmoved for the
 * whole call. Methods marked ThisCall take a native object's storage as their first argument.
 * StdCall and Cdecl ones are free functions that differ in who removes the arguments. Most ask the
 * marshaler to save the thread's last error after returning.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1 {
    /// <summary>
    /// FixedAddressValueType keeps this static at one address for the application domain's
    /// lifetime, so a pointer taken to it stays valid across garbage collections and native code
    /// may keep it between calls.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress progressA;
    /// <summary>
    /// Aligned 32-bit reads and writes of this int are atomic, but a read-modify-write such as ++
    /// is not, so several threads updating it need Interlocked or a lock of their own.
    /// </summary>
    [FixedAddressValueType]
    internal static int valueA;
    /// <summary>
    /// Pinned separately from progressA, so each Progress field has its own stable address and they
    /// can be handed to native code independently.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress progressB;
    /// <summary>
    /// Same pinning and threading rules as valueA: a single store is atomic, a compound update is
    /// not.
    /// </summary>
    [FixedAddressValueType]
    internal static int valueB;
    /// <summary>
    /// Third pinned Progress field; the address stays fixed for the whole application domain like
    /// the others.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress progressC;
    /// <summary>
    /// A managed bool occupies one byte, so native code reading it through its fixed address must
    /// read one byte, not a four-byte BOOL, or it picks up whatever follows in memory.
    /// </summary>
    [FixedAddressValueType]
    internal static bool stateFlag;
    /// <summary>
    /// Fourth pinned Progress field, with its own fixed address.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress progressD;
    /// <summary>
    /// Points at a slot that holds a pointer to a parameterless void function. Adding 1 moves it by
    /// one pointer size, which is 4 bytes in a 32-bit process and 8 in a 64-bit one. Calling
    /// through an element needs an unsafe context and a target that is neither null nor stale.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Untyped pointer with no length attached. It must be cast before it is dereferenced, and the
    /// size and owner of the memory behind it are known only to whoever stores it.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* sharedPointer;
    /// <summary>
    /// Pinned int beside sharedPointer; any thread can reach it, so concurrent updaters must
    /// coordinate.
    /// </summary>
    [FixedAddressValueType]
    internal static int sharedCount;
    /// <summary>
    /// Unsigned count: decrementing it at 0 in the default unchecked context wraps to 4294967295
    /// instead of going negative, so loops that count down must test before they subtract.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Same type as __onexitend_app_domain. Subtracting one such pointer from the other in C# gives
    /// the distance in elements as a long: two pointers 16 bytes apart in a 32-bit process give 4.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Bound by explicit library and entry name. It returns the original pointer only for values
    /// encoded by EncodePointer in this same process. The reliability contract tells the runtime
    /// the call neither corrupts state nor fails inside a constrained execution region.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer"), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SecurityCritical, SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer(void* _Ptr);
    /// <summary>
    /// Encodes a pointer with a per-process value so it is not stored in plain form. The result
    /// must go back through DecodePointer before use, and encoding twice needs two decodes. Unlike
    /// most declarations here it does not request SetLastError.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer"), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SuppressUnmanagedCodeSecurity, SecurityCritical]
    public static extern unsafe void* EncodePointer(void* _Ptr);
    /// <summary>
    /// Expects a NUL-terminated UTF-16 string, which a char* from a fixed string or stackalloc
    /// buffer provides because a C# char is 16 bits. MethodImplOptions.Unmanaged marks the body as
    /// native. SuppressUnmanagedCodeSecurity drops the per-call security stack walk, and this
    /// attribute set repeats on the declarations below.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OutputDebugStringW(char* p0);
    /// <summary>
    /// Returns an HRESULT as int, where a negative value means failure. The fifth argument receives
    /// an interface pointer the caller must release. Both GUIDs go by pointer and must stay fixed
    /// during the call, and COM must already be initialized on the calling thread through
    /// CoInitialize.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);
    /// <summary>
    /// Fills the GUID at the second pointer from a class name string; that GUID can then be passed
    /// as CoCreateInstance's first argument. A name that is not registered yields a negative
    /// HRESULT.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CLSIDFromProgID(char* p0, _GUID* p1);
    /// <summary>
    /// Every successful CoInitialize on a thread needs one matching call here on that same thread.
    /// That includes a call that returned 1 because COM was already initialized.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void CoUninitialize();
    /// <summary>
    /// The pointer argument is reserved and passed as null. It returns 0 the first time on a thread
    /// and 1 when COM is already initialized there, and both results still count toward a matching
    /// CoUninitialize.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CoInitialize(void* p0);
    /// <summary>
    /// Returns null on success and gives back the handle on failure, the reverse of most
    /// pointer-returning calls here.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* LocalFree(void* p0);
    /// <summary>
    /// Carries no DllImport, so its binding comes from the implementation flags alone. PreserveSig
    /// passes the signature through unchanged. A call with a pointer and a uint binds to this
    /// overload, and a call with only the pointer binds to the one below.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* p0, uint p1);
    /// <summary>
    /// Copies the second VARIANT into the first after clearing the destination. The destination
    /// must therefore already be initialized, through VariantInit or an earlier copy, or the clear
    /// acts on garbage.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);
    /// <summary>
    /// Marks the VARIANT empty without freeing anything. Use it only on fresh storage, because on a
    /// VARIANT that still owns a BSTR or interface the resource would be lost; VariantClear
    /// releases it instead.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void VariantInit(tagVARIANT* p0);
    /// <summary>
    /// Single-argument overload; a call that passes only the pointer binds here rather than to the
    /// uint form above.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* p0);
    /// <summary>
    /// Releases a BSTR from SysAllocString, SysAllocStringByteLen or VarBstrFromDate. A null
    /// argument is accepted and does nothing.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SysFreeString(char* p0);
    /// <summary>
    /// The @ prefix lets a C# keyword serve as the method name. The size is a 32-bit uint, so one
    /// request cannot exceed 4294967295 bytes, and Cdecl leaves argument cleanup to the caller.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0);
    /// <summary>
    /// Copies a NUL-terminated UTF-16 string into a new length-prefixed BSTR. It returns null for a
    /// null input or when memory runs out, and the result must be released with SysFreeString.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* SysAllocString(char* p0);
    /// <summary>
    /// Two-argument overload; the single-pointer form of the same name is declared further down,
    /// and argument count decides which is bound.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, uint p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern void _com_issue_error(int p0);
    /// <summary>
    /// ThisCall passes the first pointer as the object instance, in ECX on x86. It takes the same
    /// ATL.ei storage that the BstrConstruct overloads fill, and that storage must not be reused or
    /// freed until this has run.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void BstrDestruct(ATL.ei* p0);
    /// <summary>
    /// Builds the object in caller-supplied storage from a UTF-16 string. The other overloads take
    /// nothing or another ATL.ei, and the compile-time type of the second argument picks among
    /// them.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ei* BstrConstruct(ATL.ei* p0, char* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int AnsiStringLength(ATL.ej* p0);
    /// <summary>
    /// Takes an 8-bit sbyte. A C# char does not convert implicitly to sbyte, and an unchecked cast
    /// keeps only the low 8 bits: 0x0141 becomes 0x41.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AnsiStringAppend(ATL.ej* p0, sbyte p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* AnsiStringBuffer(ATL.ej* p0);
    /// <summary>
    /// Assigns a UTF-16 string to the object at the first pointer; the overload further down copies
    /// from another ATL.em instead. Both return an ATL.em pointer, so calls can be chained.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringAssign(ATL.em* p0, char* p1);
    /// <summary>
    /// Builds a string object in caller storage bound to the given manager; AfxGetStringManager
    /// below returns a pointer of exactly that manager type.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.en* SimpleStringConstruct(ATL.en* p0, ATL.IAtlStringMgr* p1);
    /// <summary>
    /// Returns an ATL.IAtlStringMgr pointer, the type accepted by SimpleStringConstruct and by the
    /// StringConstruct overload that takes a manager.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.IAtlStringMgr* AfxGetStringManager();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FileDestruct(CFile* p0);
    /// <summary>
    /// The count is in bytes, so writing a buffer of 10 UTF-16 characters needs 20, not 10.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FileWrite(CFile* p0, void* p1, uint p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FileClose(CFile* p0);
    /// <summary>
    /// Overload that takes a path and a uint as well as the storage; the FileConstruct further down
    /// takes only the storage.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CFile* FileConstruct(CFile* p0, char* p1, uint p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SimpleStringDestruct(ATL.en* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void StringDestruct(ATL.em* p0);
    /// <summary>
    /// Pairs with LoadLibraryW. Each successful load raises the module's reference count and each
    /// call here lowers it, so the module stays mapped until the two balance.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FreeLibrary(HINSTANCE__* p0);
    /// <summary>
    /// Returns the identifier of the button the user chose as an int, which callers compare against
    /// the button constants for the style they passed.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int AfxMessageBox(char* p0, uint p1, uint p2);
    /// <summary>
    /// Returns null on failure. Because SetLastError is requested, the reason is saved and can be
    /// read through Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HINSTANCE__* LoadLibraryW(char* p0);
    /// <summary>
    /// Returns 0 on success and -1 on failure, while DeleteFileW returns nonzero on success. Code
    /// that switches between the two must flip its test.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _wremove(char* p0);
    /// <summary>
    /// StringLeft, StringRight and the two StringMid overloads share one shape: the object first,
    /// then a second ATL.em pointer, then int arguments.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringLeft(ATL.em* p0, ATL.em* p1, int p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringRight(ATL.em* p0, ATL.em* p1, int p2);
    /// <summary>
    /// Four-argument overload; a call with only three arguments binds to the StringMid below.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringMid(ATL.em* p0, ATL.em* p1, int p2, int p3);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringMid(ATL.em* p0, ATL.em* p1, int p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringTrim(ATL.em* p0);
    /// <summary>
    /// The U2 marshaling passes the char as 16 bits. Without it, the default ANSI character set
    /// would narrow the character to a single byte before the call.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int StringFindChar(ATL.em* p0, [MarshalAs(UnmanagedType.U2)] char p1);
    /// <summary>
    /// Takes a UTF-16 needle and an int, returns an int position. Callers compare the result with a
    /// negative value to detect not found rather than with zero, since 0 is a valid position.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int StringFind(ATL.em* p0, char* p1, int p2);
    /// <summary>
    /// U1 reads a one-byte native bool. Default bool marshaling would read four bytes as a Win32
    /// BOOL, so stray upper bytes could turn false into true.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool SimpleStringIsEmpty(ATL.en* p0);
    /// <summary>
    /// Returns the 16-bit character at index p1; the U2 return keeps all 16 bits instead of an
    /// 8-bit ANSI narrowing.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U2)]
    internal static extern unsafe char SimpleStringGetAt(ATL.en* p0, int p1);
    /// <summary>
    /// Copy overload: builds the first ATL.ei from another existing one.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ei* BstrConstruct(ATL.ei* p0, ATL.ei* p1);
    /// <summary>
    /// Returns an ordering as int: 0 when equal, and a negative or positive value for the two other
    /// cases, so test the sign rather than comparing with 1 or -1.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int StringCompare(ATL.em* p0, char* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.IAtlStringMgr* StringGetManager(ATL.em* p0);
    /// <summary>
    /// Builds from an 8-bit string using an explicit manager, while the sbyte* overload further
    /// down takes no manager. Other overloads take UTF-16 text or another ATL.em, and the argument
    /// types select which runs.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringConstruct(ATL.em* p0, sbyte* p1, ATL.IAtlStringMgr* p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringConstruct(ATL.em* p0, ATL.IAtlStringMgr* p1);
    /// <summary>
    /// Cdecl with five arguments: the destination object, then two pointer-and-int pairs, one per
    /// source piece.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SimpleStringConcatenate(ATL.en* p0, char* p1, int p2, char* p3, int p4);
    /// <summary>
    /// Writes p0 in radix p3 into a buffer of p2 characters and returns 0 on success. The buffer
    /// must fit digits, sign and terminator: -2147483648 in base 10 needs 12.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _itow_s(int p0, char* p1, uint p2, int p3);
    /// <summary>
    /// Releases blocks from malloc and realloc; a null argument does nothing.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void free(void* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int fclose(_iobuf* p0);
    /// <summary>
    /// Reads at most p1 - 1 characters into p0 and adds a terminator. It returns null at end of
    /// file or on error, which feof then tells apart, and a line longer than the buffer arrives in
    /// pieces without its newline.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* fgetws(char* p0, int p1, _iobuf* p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int feof(_iobuf* p0);
    /// <summary>
    /// Returns null on failure; each non-null stream must be closed exactly once with fclose.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe _iobuf* _wfopen(char* p0, char* p1);
    /// <summary>
    /// Takes an 8-bit command string; a null argument only asks whether a command processor is
    /// available.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int system(sbyte* p0);
    /// <summary>
    /// Returns nonzero on success and 0 on failure, with the reason saved as the last error.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DeleteFileW(char* p0);
    /// <summary>
    /// Closes a search handle from FindFirstFileW; CloseHandle is not the matching release for that
    /// handle.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FindClose(void* p0);
    /// <summary>
    /// Every declaration with SetLastError = true has its error saved by the runtime right after it
    /// returns, and Marshal.GetLastWin32Error returns that saved value.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint GetLastError();
    /// <summary>
    /// FILETIME counts 100-nanosecond intervals. Passing it through FileTimeToLocalFileTime first
    /// turns the fields filled here into local rather than UTC calendar values.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FileTimeToLocalFileTime(_FILETIME* p0, _FILETIME* p1);
    /// <summary>
    /// Returns 0 when no entries remain as well as on failure, so the saved last error tells the
    /// end of the listing apart from an error.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FindNextFileW(void* p0, _WIN32_FIND_DATAW* p1);
    /// <summary>
    /// On failure it returns INVALID_HANDLE_VALUE, which has all bits set, rather than null, so a
    /// null test alone misses the error. On success the first entry is already in p1.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* FindFirstFileW(char* p0, _WIN32_FIND_DATAW* p1);
    /// <summary>
    /// A nonzero third argument makes the copy fail when the target exists, and zero overwrites it.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CopyFileW(char* p0, char* p1, int p2);
    /// <summary>
    /// Returns the number of bytes actually read; a count below p2 means the end of the file was
    /// reached.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint FileRead(CFile* p0, void* p1, uint p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FileGetStatus(CFile* p0, CFileStatus* p1);
    /// <summary>
    /// Returns nonzero on success; on failure the CFileException at p3, when one is supplied,
    /// receives the details.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FileOpen(CFile* p0, char* p1, uint p2, CFileException* p3);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* FindWideChar(char* p0, [MarshalAs(UnmanagedType.U2)] char p1);
    /// <summary>
    /// On failure it returns null and leaves the old block allocated, so writing the result over
    /// the only copy of the old pointer loses that block.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* realloc(void* p0, uint p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CFile* FileConstruct(CFile* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetDefaultPrinterW(char* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int PlaySoundW(char* p0, HINSTANCE__* p1, uint p2);
    /// <summary>
    /// p3 receives the number of bytes written. Without an overlapped structure the call blocks
    /// until the write finishes.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CloseHandle(void* p0);
    /// <summary>
    /// For files, success with 0 bytes read in p3 marks end of file. A short count is normal and is
    /// not an error.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);
    /// <summary>
    /// Filling the _DCB with GetCommState first keeps every field the caller leaves untouched at
    /// the port's present value.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetCommState(void* p0, _DCB* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetCommState(void* p0, _DCB* p1);
    /// <summary>
    /// Returns INVALID_HANDLE_VALUE, all bits set, on failure, not null. A valid handle is released
    /// with CloseHandle.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int MessageBeep(uint p0);
    /// <summary>
    /// Takes milliseconds; 0 gives up the rest of the current time slice without a real wait.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringConstruct(ATL.em* p0, sbyte* p1);
    /// <summary>
    /// Calling it with p5 set to 0 returns the number of bytes needed, so buffers are sized by a
    /// first call and filled by a second. With p3 = -1 the input must be NUL-terminated, and the
    /// terminator is counted in the result.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ExceptionDelete(CException* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
    /// <summary>
    /// Returns 0.0 when no number can be parsed, the same result as for the text "0", so a zero
    /// result alone does not prove the input was numeric.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double _wtof(char* p0);
    /// <summary>
    /// Takes no buffer size, so the caller must size p1 for the worst case: a negative int in base
    /// 2 produces 32 digits plus a terminator, which is 33 characters.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* _itow(int p0, char* p1, int p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DispatchCreate(COleDispatchDriver* p0, char* p1, COleException* p2);
    /// <summary>
    /// Returns 0 when no digits can be parsed, just as for a real zero, so 0 needs a separate check
    /// of the text.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _wtoi(char* p0);
    /// <summary>
    /// After writing through the returned buffer, SimpleStringReleaseBuffer must run before any
    /// other call on the object so that the stored length matches the text.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* SimpleStringGetBuffer(ATL.en* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringAssign(ATL.em* p0, ATL.em* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SimpleStringEmpty(ATL.en* p0);
    /// <summary>
    /// Returns the length in characters, excluding the terminator.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SimpleStringGetLength(ATL.en* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideStringCall(char* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringConstruct(ATL.em* p0, char* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringConstruct(ATL.em* p0, ATL.em* p1);
    /// <summary>
    /// Raises a native exception and does not return normally, so code after a call to it does not
    /// run.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowMemoryException();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowOleException(int p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringConstruct(ATL.em* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe COleDispatchDriver* DispatchAssign(COleDispatchDriver* p0, COleDispatchDriver* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe COleDispatchDriver* DispatchConstruct(COleDispatchDriver* p0, COleDispatchDriver* p1);
    /// <summary>
    /// The int decides whether the driver releases the IDispatch when it is destroyed. Pass nonzero
    /// only when the driver is meant to own that reference.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe COleDispatchDriver* DispatchConstruct(COleDispatchDriver* p0, IDispatch* p1, int p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DispatchDestruct(COleDispatchDriver* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe COleDispatchDriver* DispatchConstruct(COleDispatchDriver* p0);
    /// <summary>
    /// Overloaded on sbyte and sbyte*: a literal 0 binds to this single-byte form, because C# does
    /// not convert an integer literal to a pointer.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ei* BstrAssign(ATL.ei* p0, sbyte p1);
    /// <summary>
    /// Pointer form for an 8-bit string; pass null explicitly, not 0, to reach it.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ei* BstrAssign(ATL.ei* p0, sbyte* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ei* BstrConstruct(ATL.ei* p0);
    /// <summary>
    /// U2 keeps the appended character 16 bits wide, as with StringFindChar.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.em* StringAppendChar(ATL.em* p0, [MarshalAs(UnmanagedType.U2)] char p1);
    /// <summary>
    /// The return value reports whether the window was disabled before the call, not whether the
    /// call succeeded.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int EnableWindow(HWND__* p0, int p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CRuntimeClass* GetRuntimeClass();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void WindowDestruct(CWnd* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWnd* WindowConstruct(CWnd* p0);
    /// <summary>
    /// Returns the number of whole items written, not bytes: writing 5 items of 4 bytes returns 5
    /// on success.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint fwrite(void* p0, uint p1, uint p2, _iobuf* p3);
    /// <summary>
    /// Returns null on failure; the block must be released with free, not with a heap or GlobalFree
    /// call.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* malloc(uint p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WindowShow(CWnd* p0, int p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void WindowSetText(CWnd* p0, char* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void WindowMove(CWnd* p0, int p1, int p2, int p3, int p4, int p5);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int IsWindow(HWND__* p0);
    /// <summary>
    /// Blocks until the target window's thread has processed the message and then returns its
    /// result.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SendMessageW(HWND__* p0, uint p1, uint p2, int p3);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int StringLoad(ATL.em* p0, uint p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ButtonDestruct(CButton* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int InitCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.CAtlComModule* ComModuleConstruct(ATL.CAtlComModule* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ComModuleDestruct(ATL.CAtlComModule* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ComModuleTerm(ATL.CAtlComModule* p0);
    /// <summary>
    /// The handle returned here belongs to the process and must never be passed to HeapDestroy.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* GetProcessHeap();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int UnregisterClassW(char* p0, HINSTANCE__* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int HeapDestroy(void* p0);
    /// <summary>
    /// Memory from HeapAlloc, HeapReAlloc and HeapSize must go back through HeapFree on the same
    /// heap handle, and HeapFree returns nonzero on success.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* HeapAlloc(void* p0, uint p1, uint p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void RaiseException(uint p0, uint p1, uint p2, uint* p3);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* HeapReAlloc(void* p0, uint p1, void* p2, uint p3);
    /// <summary>
    /// Returns the byte length without the terminator: a 5-character BSTR gives 10.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint SysStringByteLen(char* p0);
    /// <summary>
    /// Allocates p1 bytes plus a terminator and copies from p0 when it is not null; the byte length
    /// may be odd, unlike SysAllocString.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* SysAllocStringByteLen(sbyte* p0, uint p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrDestroy(void* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint HeapSize(void* p0, uint p1, void* p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int HeapFree(void* p0, uint p1, void* p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int BitBlt(HDC__* p0, int p1, int p2, int p3, int p4, HDC__* p5, int p6, int p7, uint p8);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* SelectObject(HDC__* p0, void* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HDC__* CreateCompatibleDC(HDC__* p0);
    /// <summary>
    /// p3 receives a pointer to the pixel bits. The bitmap owns them, and they are released
    /// together with it through DeleteObject.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HBITMAP__* CreateDIBSection(HDC__* p0, tagBITMAPINFO* p1, uint p2, void** p3, void* p4, uint p5);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* NewArray(uint p0);
    /// <summary>
    /// An object still selected into a device context should be swapped out with SelectObject
    /// before it is deleted.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DeleteObject(void* p0);
    /// <summary>
    /// Releases a device context from CreateCompatibleDC; selected objects should be restored
    /// first, as for DeleteObject.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DeleteDC(HDC__* p0);
    /// <summary>
    /// Takes a signed 64-bit offset and returns the resulting position as an unsigned 64-bit value.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong FileSeek(CFile* p0, long p1, uint p2);
    /// <summary>
    /// Locks nest: each GlobalLock needs a GlobalUnlock. This returns 0 both when the last lock is
    /// released and on error, so the saved last error separates the two cases.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GlobalUnlock(void* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* GlobalLock(void* p0);
    /// <summary>
    /// Returns null on failure; the handle is locked with GlobalLock to get usable memory and
    /// finally released with GlobalFree.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* GlobalAlloc(uint p0, uint p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int StretchDIBits(HDC__* p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, void* p9, tagBITMAPINFO* p10, uint p11, uint p12);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetDIBitsToDevice(HDC__* p0, int p1, int p2, uint p3, uint p4, int p5, int p6, uint p7, uint p8, void* p9, tagBITMAPINFO* p10, uint p11);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetBitmapBits(HBITMAP__* p0, uint p1, void* p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GdiAttach(CGdiObject* p0, void* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HBITMAP__* CreateBitmapIndirect(tagBITMAP* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GdiDeleteObject(CGdiObject* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetBitmapBits(HBITMAP__* p0, int p1, void* p2);
    /// <summary>
    /// p1 is the byte size of the buffer at p2. For a bitmap handle, passing the size of tagBITMAP
    /// fills that structure.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetObjectW(void* p0, int p1, void* p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CGdiObject* GdiFromHandle(void* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HBITMAP__* CreateDIBitmap(HDC__* p0, tagBITMAPINFOHEADER* p1, uint p2, void* p3, tagBITMAPINFO* p4, uint p5);
    /// <summary>
    /// Returns the number of characters stored, excluding the terminator, and 0 on failure. When
    /// the buffer is allocated by the call, p4 receives a pointer that must later go to LocalFree.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint FormatMessageW(uint p0, void* p1, uint p2, uint p3, char* p4, uint p5, sbyte** p6);
    /// <summary>
    /// The BSTR stored through p3 belongs to the caller and is released with SysFreeString.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int VarBstrFromDate(double p0, uint p1, uint p2, char** p3);
    /// <summary>
    /// Returns 0 on success and fills the tm at p0 from the 64-bit time at p1.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _localtime64_s(tm* p0, long* p1);
    /// <summary>
    /// Returns nonzero on success, not an HRESULT. A variant time is a day count as double whose
    /// fractional part is the time of day: 0.5 is noon.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SystemTimeToVariantTime(_SYSTEMTIME* p0, double* p1);
    /// <summary>
    /// Reverses SystemTimeToVariantTime; returns nonzero on success.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int VariantTimeToSystemTime(double p0, _SYSTEMTIME* p1);
    /// <summary>
    /// Returns the current time as a 64-bit count and also stores it through p0 when p0 is not
    /// null.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long _time64(long* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void StdioFileDestruct(CStdioFile* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CStdioFile* StdioFileConstruct(CStdioFile* p0);
    /// <summary>
    /// Returns the number of occurrences replaced, so 0 means the search text was not found.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int StringReplace(ATL.em* p0, char* p1, char* p2);
    /// <summary>
    /// p2 and p3 count characters, not bytes.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ReadConsoleW(void* p0, void* p1, uint p2, uint* p3, _CONSOLE_READCONSOLE_CONTROL* p4);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WriteConsoleW(void* p0, void* p1, uint p2, uint* p3, void* p4);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetConsoleTextAttribute(void* p0, ushort p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetConsoleTitleW(char* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int FreeConsole();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* GetStdHandle(uint p0);
    /// <summary>
    /// Fails when the process already has a console. FreeConsole detaches the process so that a
    /// later AllocConsole can succeed.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int AllocConsole();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int MessageBoxW(HWND__* p0, char* p1, char* p2, uint p3);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetClientRect(HWND__* p0, tagRECT* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CreateDirectoryW(char* p0, _SECURITY_ATTRIBUTES* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetCurrentDirectoryW(char* p0);
    /// <summary>
    /// When the buffer is too small it returns the size needed including the terminator; otherwise
    /// it returns the characters written without it. Comparing the result with p0 shows which case
    /// occurred.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetCurrentDirectoryW(uint p0, char* p1);
    /// <summary>
    /// A result equal to p2 means the path was truncated, and 0 means failure.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetModuleFileNameW(HINSTANCE__* p0, char* p1, uint p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int lstrlenW(char* p0);
    /// <summary>
    /// p5 is in bytes and, for a string value, includes the terminator: "abc" takes 8 bytes.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegSetValueExW(HKEY__* p0, char* p1, uint p2, uint p3, byte* p4, uint p5);
    /// <summary>
    /// Returns a Win32 error code directly, 0 on success, rather than through the last error. p8
    /// tells whether the key was created or an existing one was opened.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegCreateKeyExW(HKEY__* p0, char* p1, uint p2, char* p3, uint p4, uint p5, _SECURITY_ATTRIBUTES* p6, HKEY__** p7, uint* p8);
    /// <summary>
    /// Each key handle from RegCreateKeyExW or RegOpenKeyExW needs exactly one call here.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegCloseKey(HKEY__* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SimpleStringReleaseBuffer(ATL.en* p0, int p1);
    /// <summary>
    /// p5 is in/out: the buffer size goes in and the stored byte count comes out. When the buffer
    /// is too small the call fails and p5 holds the size needed.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegQueryValueExW(HKEY__* p0, char* p1, uint* p2, uint* p3, byte* p4, uint* p5);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* GetParent(HWND__* p0);
    /// <summary>
    /// The timeout is in milliseconds; with 0 it only tests the object's state and returns at once.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint WaitForSingleObject(void* p0, uint p1);
    /// <summary>
    /// To wait on the started program, the info structure must ask for a process handle, which is
    /// then passed to WaitForSingleObject and closed with CloseHandle.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ShellExecuteExW(_SHELLEXECUTEINFOW* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* SimpleStringGetBuffer(ATL.en* p0, int p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SnmpUtilVarBindFree(SnmpVarBind* p0);
    /// <summary>
    /// Blocks for one keystroke without echoing it. Special keys arrive as two results, a prefix
    /// value followed by a code, so callers read twice for them.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int _getch();
    /// <summary>
    /// Compares only the first p2 sub-identifiers. A result of 0 means those prefixes match even
    /// when the full identifiers differ in length.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SnmpUtilOidNCmp(AsnObjectIdentifier* p0, AsnObjectIdentifier* p1, uint p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SnmpUtilOidCpy(AsnObjectIdentifier* p0, AsnObjectIdentifier* p1);
    /// <summary>
    /// Milliseconds as uint, which wrap after about 49.7 days. Elapsed time taken as an unchecked
    /// difference survives one wrap: a start of 4294967000 and a current value of 200 give 496.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint GetTickCount();
    /// <summary>
    /// Returns an error code directly, 0 on success, rather than through the last error, and p1
    /// receives the details of the implementation.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WSAStartup(ushort p0, WSAData* p1);
    /// <summary>
    /// Returns null on success and gives back the handle on failure, as LocalFree does.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* GlobalFree(void* p0);
    /// <summary>
    /// p1 is the destination size in bytes including the terminator, so a 5-character string needs
    /// at least 6. It returns 0 on success.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strcpy_s(sbyte* p0, uint p1, sbyte* p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WindowCreateControl(CWnd* p0, _GUID* p1, char* p2, uint p3, tagRECT* p4, CWnd* p5, uint p6, CFile* p7, int p8, char* p9);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe IUnknown* WindowGetControlUnknown(CWnd* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int VariantClear(tagVARIANT* p0);
    /// <summary>
    /// Returns 0 for an unknown index as well as for a metric whose value really is 0.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int GetSystemMetrics(int p0);
    /// <summary>
    /// The size field of the structure must be set to the structure's byte size before the call, or
    /// it fails.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetVersionExW(_OSVERSIONINFOW* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void GetSystemInfo(_SYSTEM_INFO* p0);
    /// <summary>
    /// Does not raise the module's reference count, so the handle must not be passed to
    /// FreeLibrary. A null name returns the handle of the running executable.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HINSTANCE__* GetModuleHandleW(char* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();
    /// <summary>
    /// Runs exit-time cleanup without ending the process, unlike abort below, which ends it at
    /// once.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void abort();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception_context();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    /// <summary>
    /// The four _Init_thread declarations carry no DllImport and no SetLastError; like DeleteArray
    /// and delete, they are bound only through their implementation flags.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_wait(uint p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_notify();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_unlock();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_lock();
}
