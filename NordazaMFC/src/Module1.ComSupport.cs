/*
 * Wraps native COM strings, dispatch drivers, VARIANTs, library handles and Win32 file calls as
 * static pointer-based helpers on Module1. The _bstr_t helpers build a 12-byte block with a wide
 * BSTR at offset 0, a narrow string at offset 4 and an int set to 1 at offset 8. crj allocates and
 * fills that block, and crv frees both strings. The CComBSTR helpers keep a single BSTR pointer at
 * offset 0. Many small typed wrappers view their object as a COleDispatchDriver and forward to
 * fuh, fui, fug or fuf. Failing HRESULTs end in _com_issue_error or in cze, which throws an MFC
 * exception.
 */
using ATL;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


internal partial class Module1
{
	/// <summary>
	/// Only negative HRESULTs, which have the severity bit set, reach _com_issue_error. Zero and
	/// positive success codes such as S_FALSE (1) return without any effect.
	/// </summary>
	internal static void cri(int hr)
	{
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
	}

	/// <summary>
	/// The result pointer is written into the first slot of c before the null check. That way c is
	/// in a defined state even when the out-of-memory error is raised. The finally block owns
	/// cleanup only for the case where cro throws partway through.
	/// </summary>
	internal static unsafe _bstr_t* crj(_bstr_t* c, char* s)
	{
		_bstr_t.Data_t* data = (_bstr_t.Data_t*)@new(12u);
		// The flag is set only after cro returns. If it is still false in finally, the block never
		// reached c and has to be released here.
		bool constructed = false;
		_bstr_t.Data_t* result = null;
		try
		{
			if (data != null)
			{
				result = cro(data, s);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				// This runs only when cro threw, for example through _com_issue_error after a
				// failed SysAllocString. The exception still propagates after the 12-byte block is
				// deleted.
				delete(data, 12u);
			}
		}
		*(_bstr_t.Data_t**)c = result;
		// cro always returns its argument, so a null result here means @new itself returned null.
		if (result == null)
		{
			// E_OUTOFMEMORY
			_com_issue_error(-2147024882);
		}
		return c;
	}

	/// <summary>
	/// Hands the block to crq and clears the holder, so calling this a second time finds null and
	/// does nothing. crn below is identical.
	/// </summary>
	internal static unsafe void crk(_bstr_t* c)
	{
		_bstr_t.Data_t* data = *(_bstr_t.Data_t**)c;
		if (data != null)
		{
			crq(data);
			*(_bstr_t.Data_t**)c = null;
		}
	}

	internal static unsafe void crn(_bstr_t* c)
	{
		_bstr_t.Data_t* data = *(_bstr_t.Data_t**)c;
		if (data != null)
		{
			crq(data);
			*(_bstr_t.Data_t**)c = null;
		}
	}

	/// <summary>
	/// Sets the narrow pointer and the offset-8 int before allocating the wide copy. A null s gives
	/// a null BSTR without an error. Only a failed copy of a non-null s raises out-of-memory.
	/// </summary>
	internal static unsafe _bstr_t.Data_t* cro(_bstr_t.Data_t* c, char* s)
	{
		*(sbyte**)((byte*)c + 4) = null;
		*(int*)((byte*)c + 8) = 1;
		char* copy = SysAllocString(s);
		*(char**)c = copy;
		// SysAllocString returns null for a null input, so a null copy counts as a failure only
		// when s was non-null.
		if (copy == null && s != null)
		{
			// E_OUTOFMEMORY
			_com_issue_error(-2147024882);
		}
		return c;
	}

	/// <summary>
	/// crv releases both strings first. The 12-byte block itself is deleted only when bit 0 of
	/// flags is set, for example flags 1 deletes it and flags 0 keeps the memory. c is returned in
	/// either case.
	/// </summary>
	internal static unsafe void* crr(_bstr_t.Data_t* c, uint flags)
	{
		crv(c);
		if ((flags & 1u) != 0u)
		{
			delete(c, 12u);
		}
		return c;
	}

	/// <summary>
	/// The wide BSTR is the first field, so the block's own address is also the address of that
	/// field.
	/// </summary>
	internal static unsafe char** crs(_bstr_t.Data_t* c)
	{
		return (char**)c;
	}

	internal static unsafe void* crt(uint sz)
	{
		return @new(sz);
	}

	internal static unsafe void cru(_bstr_t.Data_t* c)
	{
		crv(c);
	}

	/// <summary>
	/// Each string pointer is nulled right after it is freed, so a repeated call frees nothing
	/// twice. The wide string goes to SysFreeString and the narrow one to fsu. The int at offset 8
	/// is left untouched.
	/// </summary>
	internal static unsafe void crv(_bstr_t.Data_t* c)
	{
		char* wide = *(char**)c;
		if (wide != null)
		{
			SysFreeString(wide);
			*(char**)c = null;
		}
		sbyte* narrow = *(sbyte**)((byte*)c + 4);
		if (narrow != null)
		{
			fsu(narrow);
			*(sbyte**)((byte*)c + 4) = null;
		}
	}

	/// <summary>
	/// VariantInit makes c a valid empty VARIANT before VariantCopy, which clears its destination
	/// before writing to it. A negative HRESULT from the copy is raised through _com_issue_error.
	/// </summary>
	[SpecialName]
	internal static unsafe _variant_t* crw(_variant_t* c, _variant_t* varSrc)
	{
		VariantInit((tagVARIANT*)c);
		int hr = VariantCopy((tagVARIANT*)c, (tagVARIANT*)varSrc);
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
		return c;
	}

	/// <summary>
	/// Copies only the ints at offsets 4 and 8 from other. Bytes 0 to 3 of c keep their current
	/// contents.
	/// </summary>
	internal static unsafe CAutoWord* csb(CAutoWord* c, CAutoWord* other)
	{
		*(int*)((byte*)c + 4) = *(int*)((byte*)other + 4);
		*(int*)((byte*)c + 8) = *(int*)((byte*)other + 8);
		return c;
	}

	/// <summary>
	/// Returns c without reading other, so nothing is copied.
	/// </summary>
	internal static unsafe Ct* csj(Ct* c, Ct* other)
	{
		return c;
	}

	/// <summary>
	/// czl only returns its argument, so this has no effect beyond the cast. csm below likewise
	/// forwards to the empty czm.
	/// </summary>
	internal static unsafe CARDSTAR* csl(CARDSTAR* c)
	{
		czl((Ct*)c);
		return c;
	}

	internal static unsafe void csm(CARDSTAR* c)
	{
		czm((Ct*)c);
	}

	/// <summary>
	/// Releases the module handle held at the start of the object through czh, which calls czj.
	/// </summary>
	internal static unsafe void css(gz* c)
	{
		czh((CLib*)c);
	}

	/// <summary>
	/// Returns the string manager that MFC hands out through AfxGetStringManager.
	/// </summary>
	internal static unsafe IAtlStringMgr* csw()
	{
		return AfxGetStringManager();
	}

	/// <summary>
	/// Copies a Cherry from offset 4 through byte 10422 inclusive, which is 10419 bytes, while
	/// bytes 0 to 3 of the target stay as they are. The scalar fields come first: three ints at 4,
	/// 8 and 12, two ushorts at 16 and 18, and single bytes at 20 and 21.
	/// </summary>
	internal static unsafe Cherry* csy(Cherry* c, Cherry* other)
	{
		byte* target = (byte*)c;
		byte* source = (byte*)other;
		*(int*)(target + 4) = *(int*)(source + 4);
		*(int*)(target + 8) = *(int*)(source + 8);
		*(int*)(target + 12) = *(int*)(source + 12);
		*(ushort*)(target + 16) = *(ushort*)(source + 16);
		*(ushort*)(target + 18) = *(ushort*)(source + 18);
		target[20] = source[20];
		target[21] = source[21];
		// The three loops copy 256 bytes (22 to 277), 2048 bytes (278 to 2325) and 8096 bytes
		// (2326 to 10421). Byte 10422 is copied last on its own.
		for (int index = 22; index < 278; index++)
		{
			target[index] = source[index];
		}
		for (int index = 278; index < 2326; index++)
		{
			target[index] = source[index];
		}
		for (int index = 2326; index < 10422; index++)
		{
			target[index] = source[index];
		}
		target[10422] = source[10422];
		return c;
	}

	/// <summary>
	/// CherryCym and CherryPcs are handled through the Cherry layout. Their destroy functions
	/// forward to csz, and their copy functions forward to csy.
	/// </summary>
	internal static unsafe void cth(CherryCym* c)
	{
		csz((Cherry*)c);
	}

	internal static unsafe CherryCym* cti(CherryCym* c, CherryCym* other)
	{
		csy((Cherry*)c, (Cherry*)other);
		return c;
	}

	internal static unsafe CherryCym* fvr(CherryCym* c, CherryCym* other)
	{
		csy((Cherry*)c, (Cherry*)other);
		return c;
	}

	internal static unsafe void ctl(CherryPcs* c)
	{
		csz((Cherry*)c);
	}

	internal static unsafe CherryPcs* ctm(CherryPcs* c, CherryPcs* other)
	{
		csy((Cherry*)c, (Cherry*)other);
		return c;
	}

	internal static unsafe CherryPcs* fvt(CherryPcs* c, CherryPcs* other)
	{
		csy((Cherry*)c, (Cherry*)other);
		return c;
	}

	/// <summary>
	/// The overloads named cto forward to fuh with one of three argument forms: no extra argument,
	/// an IDispatch together with the flag 1, or another wrapper of the same type. The same
	/// overload pattern repeats for the other KODIP, grouper and EXCEL wrappers below. Each returns
	/// c so that it can be used like a constructor.
	/// </summary>
	internal static unsafe KODIP_KodeClip36* cto(KODIP_KodeClip36* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe KODIP_KodeClip36* cto(KODIP_KodeClip36* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe KODIP_KodeClip36* cto(KODIP_KodeClip36* c, KODIP_KodeClip36* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	/// <summary>
	/// The release and assignment for this wrapper go to fui and fug, with the object viewed as a
	/// COleDispatchDriver.
	/// </summary>
	internal static unsafe void ctp(KODIP_KodeClip36* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe KODIP_KodeClip36* ctq(KODIP_KodeClip36* c, KODIP_KodeClip36* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	/// <summary>
	/// Returns c untouched. Nothing is read from other, and the same holds for cts and fvu.
	/// </summary>
	internal static unsafe CChildDialogHelper* ctr(CChildDialogHelper* c, CChildDialogHelper* other)
	{
		return c;
	}

	internal static unsafe MfcUtil* cts(MfcUtil* c, MfcUtil* other)
	{
		return c;
	}

	internal static unsafe MfcUtil* fvu(MfcUtil* c, MfcUtil* other)
	{
		return c;
	}

	internal static unsafe CDatamatrix* ctt(CDatamatrix* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	[SpecialName]
	internal static unsafe CDatamatrix* ctt(CDatamatrix* c, CDatamatrix* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	[SpecialName]
	internal static unsafe CQSFilter3M* ctv(CQSFilter3M* c, CQSFilter3M* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe CQSFilter3M130* ctw(CQSFilter3M130* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	[SpecialName]
	internal static unsafe CQSFilter3M130* ctw(CQSFilter3M130* c, CQSFilter3M130* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	/// <summary>
	/// Calls fuf with dispatch id 3, flag 1, 0 and two null pointers, so no result buffer is
	/// supplied. cup differs only in using id 54.
	/// </summary>
	internal static unsafe void cty(CQSFilter3M130* c)
	{
		fuf((COleDispatchDriver*)c, 3, 1, 0, null, null);
	}

	internal static unsafe void cup(CQSFilter3M130* c)
	{
		fuf((COleDispatchDriver*)c, 54, 1, 0, null, null);
	}

	internal static unsafe CQRCode* cuw(CQRCode* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	[SpecialName]
	internal static unsafe CQRCode* cuw(CQRCode* c, CQRCode* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe CMmmHisFacadeCom* cuy(CMmmHisFacadeCom* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	[SpecialName]
	internal static unsafe CMmmHisFacadeCom* cuy(CMmmHisFacadeCom* c, CMmmHisFacadeCom* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe CGrouper* cvb(CGrouper* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	[SpecialName]
	internal static unsafe CGrouper* cvb(CGrouper* c, CGrouper* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	/// <summary>
	/// These three helpers differ only in the dispatch id they pass to fuf: 1, 2 and 3
	/// respectively.
	/// </summary>
	internal static unsafe void cvc(CGrouper* c)
	{
		fuf((COleDispatchDriver*)c, 1, 1, 0, null, null);
	}

	internal static unsafe void cvd(CGrouper* c)
	{
		fuf((COleDispatchDriver*)c, 2, 1, 0, null, null);
	}

	internal static unsafe void cve(CGrouper* c)
	{
		fuf((COleDispatchDriver*)c, 3, 1, 0, null, null);
	}

	internal static unsafe IKodipGrouper34* cwl(IKodipGrouper34* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe IKodipGrouper34* cwl(IKodipGrouper34* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe IKodipGrouper34* cwl(IKodipGrouper34* c, IKodipGrouper34* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void cwm(IKodipGrouper34* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe IKodipGrouper34* cwn(IKodipGrouper34* c, IKodipGrouper34* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	internal static unsafe IJKrgrouper* cwo(IJKrgrouper* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe IJKrgrouper* cwo(IJKrgrouper* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe IJKrgrouper* cwo(IJKrgrouper* c, IJKrgrouper* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void cwp(IJKrgrouper* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe IJKrgrouper* cwq(IJKrgrouper* c, IJKrgrouper* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	/// <summary>
	/// CQSMED holds its dispatch driver 4 bytes into the object, so the pointer is moved forward by
	/// 4 before the cast. cwx and cyj use the same offset.
	/// </summary>
	internal static unsafe void cww(CQSMED* c)
	{
		fuf((COleDispatchDriver*)((byte*)c + 4), 1610743818, 1, 0, null, null);
	}

	internal static unsafe void cwx(CQSMED* c)
	{
		fuf((COleDispatchDriver*)((byte*)c + 4), 1610743819, 1, 0, null, null);
	}

	[SpecialName]
	internal static unsafe KODIP_Diagnose* cxl(KODIP_Diagnose* c, KODIP_Diagnose* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe KODIP2_Diagnose* cxm(KODIP2_Diagnose* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe KODIP2_Diagnose* cxm(KODIP2_Diagnose* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe KODIP2_Diagnose* cxm(KODIP2_Diagnose* c, KODIP2_Diagnose* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void cxn(KODIP2_Diagnose* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe KODIP2_Diagnose* cxo(KODIP2_Diagnose* c, KODIP2_Diagnose* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	[SpecialName]
	internal static unsafe KODIP_OP* cxp(KODIP_OP* c, KODIP_OP* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe KODIP2_OP* cxq(KODIP2_OP* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe KODIP2_OP* cxq(KODIP2_OP* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe KODIP2_OP* cxq(KODIP2_OP* c, KODIP2_OP* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void cxr(KODIP2_OP* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe KODIP2_OP* cxs(KODIP2_OP* c, KODIP2_OP* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	/// <summary>
	/// Construction and destruction of CChildDialogHelper do nothing beyond returning c.
	/// </summary>
	internal static unsafe CChildDialogHelper* cxt(CChildDialogHelper* c)
	{
		return c;
	}

	internal static unsafe void cxu(CChildDialogHelper* c)
	{
	}

	/// <summary>
	/// These typed release helpers all forward to fui, with the object viewed as a
	/// COleDispatchDriver.
	/// </summary>
	internal static unsafe void cxw(CMmmHisFacadeCom* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe void cxy(CGrouper* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe void cyb(CQRCode* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe void cyd(CDatamatrix* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe void cyj(CQSMED* c)
	{
		fui((COleDispatchDriver*)((byte*)c + 4));
	}

	internal static unsafe void cyl(CQSFilter3M130* c)
	{
		fui((COleDispatchDriver*)c);
	}

	/// <summary>
	/// Zeroes the first 24 bytes with three 64-bit writes. Any fields past offset 24 are left as
	/// they are.
	/// </summary>
	internal static unsafe CFileStatus* cyr(CFileStatus* c)
	{
		*(long*)c = 0L;
		*(long*)((byte*)c + 8) = 0L;
		*(long*)((byte*)c + 16) = 0L;
		return c;
	}

	/// <summary>
	/// Returns true when ftr gives a nonzero result. The cyt overloads that take a string test the
	/// opposite case, ftr equal to 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cys(em* str1, char* psz2)
	{
		return ftr(str1, psz2) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cyt(em* str1, [MarshalAs(UnmanagedType.U2)] char ch2)
	{
		// The && makes ftq run only after fud has returned 1. The result is true only if the
		// character at index 0 also equals ch2.
		return fud((en*)str1) == 1 && ftq((en*)str1, 0) == ch2;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cyt(em* str1, char* psz2)
	{
		return ftr(str1, psz2) == 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cyt(em* str1, em* str2)
	{
		// The second string is first turned into a character pointer with fub, so the same ftr
		// comparison serves both overloads.
		return ftr(str1, fub((en*)str2)) == 0;
	}

	/// <summary>
	/// The buffer size handed to _itow_s is fixed at 10 wide characters, whatever _Buffer holds.
	/// The errno_t from _itow_s is returned as is.
	/// </summary>
	internal static unsafe int cyv(int _Value, a.gl* _Buffer, int _Radix)
	{
		return _itow_s(_Value, (char*)_Buffer, 10u, _Radix);
	}

	/// <summary>
	/// A zeroed 64-bit time value is the only state written here.
	/// </summary>
	internal static unsafe CTime* cyw(CTime* c)
	{
		*(long*)c = 0L;
		return c;
	}

	/// <summary>
	/// DeleteFile and CopyFile map straight to the wide-character Win32 functions and return their
	/// BOOL, which is nonzero on success.
	/// </summary>
	internal static unsafe int DeleteFile(char* lpFileName)
	{
		return DeleteFileW(lpFileName);
	}

	internal static unsafe int CopyFile(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists)
	{
		return CopyFileW(lpExistingFileName, lpNewFileName, bFailIfExists);
	}

	internal static unsafe char* wcsrchr(char* _String, [MarshalAs(UnmanagedType.U2)] char _C)
	{
		return fvv(_String, _C);
	}

	/// <summary>
	/// Placement forms: new returns _Where without allocating anything, and delete does nothing.
	/// The overloads further down differ only in the type of the tag.
	/// </summary>
	internal static unsafe void delete(void* block, void* place, ac.__clr_placement_new_t tag)
	{
	}

	internal static unsafe void* @new(uint size, void* _Where, ac.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal static uint cyx()
	{
		return 3u;
	}

	/// <summary>
	/// Returns the raw BSTR without copying it, so the caller must not free it. cyz returns the
	/// address of the same field.
	/// </summary>
	internal static unsafe char* cyy(CComBSTR* c)
	{
		return *(char**)c;
	}

	internal static unsafe char** cyz(CComBSTR* c)
	{
		return (char**)c;
	}

	/// <summary>
	/// A null source gives a null BSTR without allocating. Otherwise SysAllocString copies the
	/// string, and a null copy goes to cze, which throws a memory exception.
	/// </summary>
	internal static unsafe CComBSTR* cza(CComBSTR* c, char* pSrc)
	{
		if (pSrc == null)
		{
			*(char**)c = null;
		}
		else
		{
			char* copy = SysAllocString(pSrc);
			*(char**)c = copy;
			if (copy == null)
			{
				// E_OUTOFMEMORY
				cze(-2147024882);
			}
		}
		return c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool czb(CComBSTR* c)
	{
		return *(char**)c == null;
	}

	/// <summary>
	/// When pSrc already equals the held pointer, nothing happens, so a self-assignment never frees
	/// the string it is about to copy. Otherwise the old BSTR is freed first, then pSrc is copied.
	/// Example: c holds a copy of "A" and pSrc is "B"; "A" is freed and a fresh copy of "B" is
	/// stored.
	/// </summary>
	internal static unsafe CComBSTR* czc(CComBSTR* c, char* pSrc)
	{
		char* current = *(char**)c;
		if (pSrc != current)
		{
			// SysFreeString ignores a null pointer, so an empty holder needs no separate check
			// here.
			SysFreeString(current);
			if (pSrc == null)
			{
				*(char**)c = null;
			}
			else
			{
				char* copy = SysAllocString(pSrc);
				*(char**)c = copy;
				if (copy == null)
				{
					// E_OUTOFMEMORY
					cze(-2147024882);
					*(char**)c = null;
				}
			}
		}
		return c;
	}

	/// <summary>
	/// Frees the held BSTR, and SysFreeString does nothing when the field is null.
	/// </summary>
	internal static unsafe void czd(CComBSTR* c)
	{
		SysFreeString(*(char**)c);
	}

	internal static unsafe CComBSTR* cza(CComBSTR* c)
	{
		*(char**)c = null;
		return c;
	}

	/// <summary>
	/// E_OUTOFMEMORY becomes an MFC memory exception, and every other code becomes an OLE exception
	/// carrying hr. Both calls throw, so this function never returns normally.
	/// </summary>
	internal static void cze(int hr)
	{
		// E_OUTOFMEMORY
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException(hr);
	}

	internal static unsafe void czf(COleDispatchDriver* c)
	{
		fui(c);
	}

	/// <summary>
	/// Stores the LoadLibraryW handle at offset 0. A null handle means the load failed, and czi
	/// then reports false.
	/// </summary>
	internal static unsafe CLib* czg(CLib* c, char* libName)
	{
		*(HINSTANCE__**)c = LoadLibraryW(libName);
		return c;
	}

	internal static unsafe void czh(CLib* c)
	{
		czj(c);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool czi(CLib* c)
	{
		return *(HINSTANCE__**)c != null;
	}

	/// <summary>
	/// Returns the FreeLibrary outcome when a module is held, and false when none is. The handle is
	/// cleared after freeing, so a second call returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool czj(CLib* c)
	{
		HINSTANCE__* module = *(HINSTANCE__**)c;
		if (module != null)
		{
			bool freed = FreeLibrary(module) != 0;
			*(HINSTANCE__**)c = null;
			return freed;
		}
		return false;
	}

	internal static unsafe Ct* czl(Ct* c)
	{
		return c;
	}

	internal static unsafe void czm(Ct* c)
	{
	}

	/// <summary>
	/// Replaces the ASCII positions of [ \ ] and { | } ~ with Ä Ö Ü and ä ö ü ß. Every other byte
	/// becomes the char of the same value. For example, 92 gives 'Ö' and 65 stays 'A'.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U2)]
	internal static unsafe char czo(Ct* c, byte code)
	{
		switch (code)
		{
			case 91:
				return 'Ä';
			case 92:
				return 'Ö';
			case 93:
				return 'Ü';
			case 123:
				return 'ä';
			case 124:
				return 'ö';
			case 125:
				return 'ü';
			case 126:
				return 'ß';
		}
		return (char)code;
	}

	internal static unsafe void delete(void* block, void* place, z.__clr_placement_new_t tag)
	{
	}

	internal static unsafe void* @new(uint size, void* _Where, z.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// The Excel application wrapper follows the same construct, attach, copy, release and assign
	/// pattern as the wrappers above. The worksheet, workbook, range and collection wrappers below
	/// repeat it.
	/// </summary>
	internal static unsafe EXCEL_Application* czq(EXCEL_Application* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe EXCEL_Application* czq(EXCEL_Application* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe EXCEL_Application* czq(EXCEL_Application* c, EXCEL_Application* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void czr(EXCEL_Application* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe EXCEL_Application* czs(EXCEL_Application* c, EXCEL_Application* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	internal static unsafe EXCEL_Worksheet* czt(EXCEL_Worksheet* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe EXCEL_Worksheet* czt(EXCEL_Worksheet* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe EXCEL_Worksheet* czt(EXCEL_Worksheet* c, EXCEL_Worksheet* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void czu(EXCEL_Worksheet* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe EXCEL_Worksheet* czv(EXCEL_Worksheet* c, EXCEL_Worksheet* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	internal static unsafe EXCEL_Workbook* czw(EXCEL_Workbook* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe EXCEL_Workbook* czw(EXCEL_Workbook* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe EXCEL_Workbook* czw(EXCEL_Workbook* c, EXCEL_Workbook* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void czx(EXCEL_Workbook* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe EXCEL_Workbook* czy(EXCEL_Workbook* c, EXCEL_Workbook* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	internal static unsafe EXCEL_Workbooks* czz(EXCEL_Workbooks* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe EXCEL_Workbooks* czz(EXCEL_Workbooks* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe EXCEL_Workbooks* czz(EXCEL_Workbooks* c, EXCEL_Workbooks* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void daa(EXCEL_Workbooks* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe EXCEL_Workbooks* dab(EXCEL_Workbooks* c, EXCEL_Workbooks* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	internal static unsafe EXCEL_Range* dac(EXCEL_Range* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe EXCEL_Range* dac(EXCEL_Range* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe EXCEL_Range* dac(EXCEL_Range* c, EXCEL_Range* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void dad(EXCEL_Range* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe EXCEL_Range* dae(EXCEL_Range* c, EXCEL_Range* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	internal static unsafe EXCEL_Worksheets* daf(EXCEL_Worksheets* c)
	{
		fuh((COleDispatchDriver*)c);
		return c;
	}

	internal static unsafe EXCEL_Worksheets* daf(EXCEL_Worksheets* c, IDispatch* pDispatch)
	{
		fuh((COleDispatchDriver*)c, pDispatch, 1);
		return c;
	}

	[SpecialName]
	internal static unsafe EXCEL_Worksheets* daf(EXCEL_Worksheets* c, EXCEL_Worksheets* dispatchSrc)
	{
		fuh((COleDispatchDriver*)c, (COleDispatchDriver*)dispatchSrc);
		return c;
	}

	internal static unsafe void dag(EXCEL_Worksheets* c)
	{
		fui((COleDispatchDriver*)c);
	}

	internal static unsafe EXCEL_Worksheets* dah(EXCEL_Worksheets* c, EXCEL_Worksheets* other)
	{
		fug((COleDispatchDriver*)c, (COleDispatchDriver*)other);
		return c;
	}

	/// <summary>
	/// Passes dispatch id 279 with flag 1, return type 0 and no result buffer to fuf. The helpers
	/// that follow change only the id.
	/// </summary>
	internal static unsafe void dau(EXCEL_Application* c)
	{
		fuf((COleDispatchDriver*)c, 279, 1, 0, null, null);
	}

	internal static unsafe void deo(EXCEL_Application* c)
	{
		fuf((COleDispatchDriver*)c, 349, 1, 0, null, null);
	}

	internal static unsafe void dfa(EXCEL_Application* c)
	{
		fuf((COleDispatchDriver*)c, 1068, 1, 0, null, null);
	}

	internal static unsafe void dga(EXCEL_Application* c)
	{
		fuf((COleDispatchDriver*)c, 945, 1, 0, null, null);
	}

	/// <summary>
	/// Unlike the neighbouring calls, this one passes 2 and 12 along with result to fuf. It returns
	/// the same result pointer so that the call can be used inline. din does the same with id 386.
	/// </summary>
	internal static unsafe tagVARIANT* dgc(EXCEL_Application* c, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)c, 942, 2, 12, result, null);
		return result;
	}

	internal static unsafe void dhn(EXCEL_Application* c)
	{
		fuf((COleDispatchDriver*)c, 302, 1, 0, null, null);
	}

	internal static unsafe void dhu(EXCEL_Application* c)
	{
		fuf((COleDispatchDriver*)c, 301, 1, 0, null, null);
	}

	internal static unsafe tagVARIANT* din(EXCEL_Application* c, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)c, 386, 2, 12, result, null);
		return result;
	}

	internal static unsafe void djc(EXCEL_Application* c)
	{
		fuf((COleDispatchDriver*)c, 303, 1, 0, null, null);
	}

	/// <summary>
	/// The worksheet calls use the same fuf form as the application calls, with ids 304, 117, 279
	/// and 970.
	/// </summary>
	internal static unsafe void dki(EXCEL_Worksheet* c)
	{
		fuf((COleDispatchDriver*)c, 304, 1, 0, null, null);
	}

	internal static unsafe void dkk(EXCEL_Worksheet* c)
	{
		fuf((COleDispatchDriver*)c, 117, 1, 0, null, null);
	}

	internal static unsafe void dln(EXCEL_Worksheet* c)
	{
		fuf((COleDispatchDriver*)c, 279, 1, 0, null, null);
	}

	internal static unsafe void dlu(EXCEL_Worksheet* c)
	{
		fuf((COleDispatchDriver*)c, 970, 1, 0, null, null);
	}
}
