/*
 * Thin unsafe wrappers over native objects that the rest of Module1 calls through raw pointers.
 * Most entries forward an EXCEL_* or CWndDICOMXEvents pointer, cast to COleDispatchDriver, to fuf
 * with a fixed number and either no result or a caller-supplied tagVARIANT. The rest reimplement
 * small helpers by reading and writing fields at fixed byte offsets: window handles, Win32 heap
 * and critical-section calls, BSTR and VARIANT copies, handle and registry-key ownership moves,
 * and overflow-checked arithmetic. Pointers are stored in and read from 32-bit int slots
 * throughout, so every offset assumes that layout.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class Module1
{
	/// <summary>
	/// Each Get…Property wrapper passes 2 and 12 to fuf with the caller's result buffer. It returns
	/// that same pointer, so the caller owns the tagVARIANT's storage and must keep it alive for
	/// the call.
	/// </summary>
	internal unsafe static tagVARIANT* GetWorksheetProperty790(EXCEL_Worksheet* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 790, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetWorksheetProperty791(EXCEL_Worksheet* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 791, 2, 12, (void*)result, 0);
		return result;
	}

	/// <summary>
	/// Each Invoke…Method wrapper without a result passes 1 and zeros for the remaining arguments,
	/// so no output buffer is involved. Only the target pointer and the fixed number differ between
	/// wrappers.
	/// </summary>
	internal unsafe static void InvokeWorksheetMethod1426(EXCEL_Worksheet* target)
	{
		fuf((COleDispatchDriver*)target, 1426, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorksheetMethod794(EXCEL_Worksheet* target)
	{
		fuf((COleDispatchDriver*)target, 794, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorksheetMethod409(EXCEL_Worksheet* target)
	{
		fuf((COleDispatchDriver*)target, 409, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorksheetMethod1436(EXCEL_Worksheet* target)
	{
		fuf((COleDispatchDriver*)target, 1436, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorksheetMethod1437(EXCEL_Worksheet* target)
	{
		fuf((COleDispatchDriver*)target, 1437, 1, 0, 0, 0);
	}

	/// <summary>
	/// The workbook wrappers follow the same two shapes as the worksheet ones. Only the pointer
	/// type differs, and every target is reinterpreted as COleDispatchDriver before the call.
	/// </summary>
	internal unsafe static void InvokeWorkbookMethod304(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 304, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorkbookMethod973(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 973, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorkbookMethod1452(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 1452, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorkbookMethod977(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 977, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorkbookMethod978(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 978, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorkbookMethod946(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 946, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorkbookMethod283(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 283, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorkbookMethod995(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 995, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetWorkbookProperty1173(EXCEL_Workbook* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 1173, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeWorkbookMethod1468(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 1468, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeWorkbookMethod1476(EXCEL_Workbook* target)
	{
		fuf((COleDispatchDriver*)target, 1476, 1, 0, 0, 0);
	}

	/// <summary>
	/// The only wrapper taking EXCEL_Workbooks. It uses the no-result shape.
	/// </summary>
	internal unsafe static void InvokeWorkbooksMethod277(EXCEL_Workbooks* target)
	{
		fuf((COleDispatchDriver*)target, 277, 1, 0, 0, 0);
	}

	/// <summary>
	/// The range wrappers follow the same pattern. Some numbers also appear in other groups, for
	/// example 304 here and in the workbook group, so a number is only meaningful together with its
	/// target type.
	/// </summary>
	internal unsafe static void InvokeRangeMethod304(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 304, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty1063(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 1063, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod448(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 448, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod237(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 237, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod1036(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 1036, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod279(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 279, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod111(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 111, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod113(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 113, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod112(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 112, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod239(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 239, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod1037(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 1037, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty242(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 242, 2, 12, (void*)result, 0);
		return result;
	}

	/// <summary>
	/// Unlike the Get…Property wrappers, this passes 1 rather than 2 while still supplying the
	/// result buffer and 12. The tagVARIANT is filled and the same pointer is returned.
	/// </summary>
	internal unsafe static tagVARIANT* InvokeRangeMethodVariant245(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 245, 1, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod248(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 248, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod249(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 249, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod250(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 250, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod251(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 251, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty261(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 261, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty586(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 586, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty262(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 262, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty263(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 263, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty264(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 264, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty265(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 265, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod571(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 571, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty266(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 266, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty267(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 267, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty123(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 123, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty268(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 268, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty136(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 136, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty201(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 201, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod495(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 495, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty127(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 127, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod253(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 253, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty269(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 269, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod1384(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 1384, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty208(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 208, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty110(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 110, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty193(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 193, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty1097(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 1097, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty134(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 134, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty271(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 271, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty504(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 504, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod883(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 883, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty272(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 272, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod235(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 235, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeRangeMethod496(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 496, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty585(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 585, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod878(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 878, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty209(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 209, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty260(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 260, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty273(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 273, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty138(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 138, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty126(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 126, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod244(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 244, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetRangeProperty274(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 274, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty275(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 275, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty6(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 6, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty1388(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 1388, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty137(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 137, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty122(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 122, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static tagVARIANT* GetRangeProperty276(EXCEL_Range* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 276, 2, 12, (void*)result, 0);
		return result;
	}

	internal unsafe static void InvokeRangeMethod1390(EXCEL_Range* target)
	{
		fuf((COleDispatchDriver*)target, 1390, 1, 0, 0, 0);
	}

	/// <summary>
	/// The worksheets collection has one no-result call and one result-returning call, built like
	/// the range wrappers.
	/// </summary>
	internal unsafe static void InvokeWorksheetsMethod117(EXCEL_Worksheets* target)
	{
		fuf((COleDispatchDriver*)target, 117, 1, 0, 0, 0);
	}

	internal unsafe static tagVARIANT* GetWorksheetsProperty558(EXCEL_Worksheets* target, tagVARIANT* result)
	{
		fuf((COleDispatchDriver*)target, 558, 2, 12, (void*)result, 0);
		return result;
	}

	/// <summary>
	/// Runs fun on the window viewed as CWnd and does not free memory. DeleteDicomWindow builds on
	/// this by optionally releasing the storage afterwards.
	/// </summary>
	internal unsafe static void DestructDicomWindow(CWndDICOMX* target)
	{
		fun((CWnd*)target);
	}

	/// <summary>
	/// fun always runs first. Bit 1 of flags then decides whether memory is released, and bit 4
	/// picks the sized delete. For example, flags=0 only runs fun, flags=1 calls delete(target),
	/// and flags=5 calls delete(target, 128). The original pointer is returned in every case, even
	/// after freeing.
	/// </summary>
	internal unsafe static void* DeleteDicomWindow(CWndDICOMX* target, uint flags)
	{
		fun((CWnd*)target);
		if ((flags & 1u) != 0u)
		{
			if ((flags & 4u) == 0u)
			{
				delete((void*)target);
			}
			else
			{
				delete((void*)target, 128u);
			}
		}
		return (void*)target;
	}

	/// <summary>
	/// Delegates the copy to fuh on the COleDispatchDriver views and returns the destination so
	/// calls can be chained.
	/// </summary>
	[SpecialName]
	internal unsafe static CWndDICOMXEvents* CopyDicomEvents(CWndDICOMXEvents* target, CWndDICOMXEvents* dispatchSrc)
	{
		fuh((COleDispatchDriver*)target, (COleDispatchDriver*)dispatchSrc);
		return target;
	}

	/// <summary>
	/// Has no parameters and simply returns whatever fum yields.
	/// </summary>
	internal unsafe static CRuntimeClass* GetDicomWindowRuntimeClass()
	{
		return fum();
	}

	/// <summary>
	/// The event wrappers reuse the no-result shape. Number 207 is absent from this set.
	/// </summary>
	internal unsafe static void InvokeDicomEvents201(CWndDICOMXEvents* target)
	{
		fuf((COleDispatchDriver*)target, 201, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeDicomEvents202(CWndDICOMXEvents* target)
	{
		fuf((COleDispatchDriver*)target, 202, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeDicomEvents203(CWndDICOMXEvents* target)
	{
		fuf((COleDispatchDriver*)target, 203, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeDicomEvents204(CWndDICOMXEvents* target)
	{
		fuf((COleDispatchDriver*)target, 204, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeDicomEvents205(CWndDICOMXEvents* target)
	{
		fuf((COleDispatchDriver*)target, 205, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeDicomEvents206(CWndDICOMXEvents* target)
	{
		fuf((COleDispatchDriver*)target, 206, 1, 0, 0, 0);
	}

	internal unsafe static void InvokeDicomEvents208(CWndDICOMXEvents* target)
	{
		fuf((COleDispatchDriver*)target, 208, 1, 0, 0, 0);
	}

	/// <summary>
	/// Offset 32 of the CWnd holds the window handle as an int. EnableWnd passes 1 to EnableWindow
	/// and DisableWnd passes 0.
	/// </summary>
	internal unsafe static void EnableWnd(CWnd* target)
	{
		EnableWindow(*(int*)((nint)target + 32), 1);
	}

	internal unsafe static void DisableWnd(CWnd* target)
	{
		EnableWindow(*(int*)((nint)target + 32), 0);
	}

	/// <summary>
	/// These four bodies are empty, so calling them has no effect on the target or the passed
	/// context.
	/// </summary>
	internal unsafe static void DoDataExchange(CWnd* target, CDataExchange* pDX)
	{
	}

	internal unsafe static void DumpObject(CObject* target, CDumpContext* dc)
	{
	}

	internal unsafe static void AssertValidObject(CObject* target)
	{
	}

	internal unsafe static void SerializeObject(CObject* target, CArchive* ar)
	{
	}

	internal unsafe static void* AllocateObject(uint nSize)
	{
		return @new(nSize);
	}

	internal unsafe static void FreeObject(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// Reads a single byte at offset 4 and widens it to int, so the result is always between 0 and
	/// 255.
	/// </summary>
	internal unsafe static int GetFlagByte(gz* target)
	{
		return *(byte*)((nint)target + 4);
	}

	/// <summary>
	/// The rect is read as left, top, right, bottom at offsets 0, 4, 8 and 12 and converted to an
	/// origin plus size. For example, {10,20,110,70} becomes efo(target, 10, 20, 100, 50,
	/// bRepaint).
	/// </summary>
	internal unsafe static void MoveWindowToRect(CWnd* target, tagRECT* lpRect, int bRepaint)
	{
		int top = *(int*)((nint)lpRect + 4);
		int left = *(int*)lpRect;
		efo(target, left, top, *(int*)((nint)lpRect + 8) - left, *(int*)((nint)lpRect + 12) - top, bRepaint);
	}

	/// <summary>
	/// A null CWnd yields a null handle instead of dereferencing. Otherwise the int at offset 32 is
	/// returned as the handle.
	/// </summary>
	internal unsafe static HWND__* GetSafeHwnd(CWnd* target)
	{
		HWND__* result;
		if (target == null)
		{
			result = null;
		}
		else
		{
			result = (HWND__*)(*(int*)((nint)target + 32));
		}
		return result;
	}

	internal unsafe static int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
	{
		return SendMessageW(hWnd, Msg, wParam, lParam);
	}

	/// <summary>
	/// SendControlMessage and SendWndMessage are identical: both take the handle from offset 32 and
	/// forward to SendMessageW. Unlike GetSafeHwnd, neither checks target for null.
	/// </summary>
	internal unsafe static int SendControlMessage(CWnd* target, uint message, uint wParam, int lParam)
	{
		return SendMessageW(*(int*)((nint)target + 32), message, wParam, lParam);
	}

	internal unsafe static int SendWndMessage(CWnd* target, uint message, uint wParam, int lParam)
	{
		return SendMessageW(*(int*)((nint)target + 32), message, wParam, lParam);
	}

	/// <summary>
	/// ORGA and SCR335 share the same shape: construction goes through czl and destruction through
	/// czm, both on the object viewed as Ct.
	/// </summary>
	internal unsafe static ORGA* ConstructOrga(ORGA* target)
	{
		czl((Ct*)target);
		return target;
	}

	internal unsafe static void DestructOrga(ORGA* target)
	{
		czm((Ct*)target);
	}

	internal unsafe static SCR335* ConstructScr335(SCR335* target)
	{
		czl((Ct*)target);
		return target;
	}

	internal unsafe static void DestructScr335(SCR335* target)
	{
		czm((Ct*)target);
	}

	/// <summary>
	/// Placement form: it allocates nothing and returns where unchanged, so the caller supplies the
	/// storage.
	/// </summary>
	internal unsafe static void* @new(uint size, void* where, k.__clr_placement_new_t placement)
	{
		return where;
	}

	/// <summary>
	/// Values that are zero or negative as int pass through unchanged. Positive codes keep their
	/// low 16 bits and gain the 0x80070000 prefix, so x=5 gives 0x80070005 and x=0 stays 0.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		return (int)(((int)x <= 0) ? x : ((x & 0xFFFFu) | 0x80070000u));
	}

	/// <summary>
	/// The product is formed in 64 bits, so overflow can be detected. For example,
	/// 65536*65536=4294967296 exceeds the 32-bit range, so the fixed error is returned and
	/// *piResult is left untouched. 70000*2 writes 140000 and returns 0.
	/// </summary>
	internal unsafe static int MultiplyChecked(uint* piResult, uint iLeft, uint iRight)
	{
		ulong num = (ulong)iLeft * (ulong)iRight;
		if (num > 4294967295uL)
		{
			return -2147024362;
		}
		*piResult = (uint)num;
		return 0;
	}

	/// <summary>
	/// Same logic as MultiplyChecked.
	/// </summary>
	internal unsafe static int MultiplyCheckedSize(uint* piResult, uint iLeft, uint iRight)
	{
		ulong num = (ulong)iLeft * (ulong)iRight;
		if (num > 4294967295uL)
		{
			return -2147024362;
		}
		*piResult = (uint)num;
		return 0;
	}

	/// <summary>
	/// Raises with no arguments, passing zero for the count and null for the array.
	/// </summary>
	internal unsafe static void RaiseStructuredException(uint dwExceptionCode, uint dwExceptionFlags)
	{
		RaiseException(dwExceptionCode, dwExceptionFlags, 0u, 0);
	}

	/// <summary>
	/// Empty, so destroying the wrapper does not delete the section. TermCriticalSection does that
	/// instead.
	/// </summary>
	internal unsafe static void DestructCriticalSection(ATL.CComCriticalSection* target)
	{
	}

	/// <summary>
	/// fut returning zero is treated as failure. The thread's last error is then converted with
	/// HRESULT_FROM_WIN32, so success gives 0 and failure gives a negative code.
	/// </summary>
	internal unsafe static int InitCriticalSection(ATL.CComCriticalSection* target)
	{
		int result = 0;
		if (fut((_RTL_CRITICAL_SECTION*)target, 0u, 0u) == 0)
		{
			uint lastError = GetLastError();
			result = HRESULT_FROM_WIN32(lastError);
		}
		return result;
	}

	/// <summary>
	/// Always reports 0, since DeleteCriticalSection has no failure result to pass on.
	/// </summary>
	internal unsafe static int TermCriticalSection(ATL.CComCriticalSection* target)
	{
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)target);
		return 0;
	}

	/// <summary>
	/// The instance handle is read from offset 4.
	/// </summary>
	internal unsafe static HINSTANCE__* GetResourceInstance(ATL.CAtlBaseModule* target)
	{
		return (HINSTANCE__*)(*(int*)((nint)target + 4));
	}

	/// <summary>
	/// All three heap helpers use the heap handle stored at offset 4 and pass zero flags.
	/// </summary>
	internal unsafe static void* HeapAllocate(ATL.CWin32Heap* target, uint nBytes)
	{
		return HeapAlloc(*(int*)((nint)target + 4), 0u, nBytes);
	}

	/// <summary>
	/// A null p is ignored, so releasing a null pointer is harmless.
	/// </summary>
	internal unsafe static void HeapRelease(ATL.CWin32Heap* target, void* p)
	{
		if (p != null)
		{
			HeapFree(*(int*)((nint)target + 4), 0u, p);
		}
	}

	/// <summary>
	/// Unlike HeapRelease, p is not checked for null before the call.
	/// </summary>
	internal unsafe static uint HeapGetSize(ATL.CWin32Heap* target, void* p)
	{
		return (uint)HeapSize(*(int*)((nint)target + 4), 0u, p);
	}

	/// <summary>
	/// The copy is stored into target before the check. A null source yields a null copy without
	/// error, and only a non-null source whose copy came back null reaches cze with a fixed code.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CComBSTR* CopyConstructBstr(ATL.CComBSTR* target, ATL.CComBSTR* src)
	{
		char* copy = CopyBstrValue(src);
		*(int*)target = (int)copy;
		if (*(int*)src != 0 && copy == null)
		{
			cze(-2147024882);
		}
		return target;
	}

	/// <summary>
	/// A zero pointer gives null. Otherwise a new string is allocated with the same byte length as
	/// the source via SysStringByteLen, so embedded nulls are kept.
	/// </summary>
	internal unsafe static char* CopyBstrValue(ATL.CComBSTR* target)
	{
		uint num = (uint)(*(int*)target);
		char* result;
		if (num == 0)
		{
			result = null;
		}
		else if (num != 0)
		{
			result = SysAllocStringByteLen(*(int*)target, SysStringByteLen(num));
		}
		else
		{
			result = SysAllocStringByteLen(0, 0u);
		}
		return result;
	}

	/// <summary>
	/// The type field is zeroed first because VariantCopy clears the destination before copying,
	/// and uninitialised memory there must not be read as a live value. On failure the target gets
	/// type 10 with the HRESULT at offset 8 before cze is called.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CComVariant* CopyConstructVariant(ATL.CComVariant* target, ATL.CComVariant* varSrc)
	{
		*(short*)target = 0;
		int num = VariantCopy((tagVARIANT*)target, (tagVARIANT*)varSrc);
		if (num < 0)
		{
			*(short*)target = 10;
			*(int*)((nint)target + 8) = num;
			cze(num);
		}
		return target;
	}

	/// <summary>
	/// Returns VariantCopy's HRESULT directly with no handling, unlike InternalCopyVariant.
	/// </summary>
	internal unsafe static int CopyVariant(ATL.CComVariant* target, tagVARIANT* pSrc)
	{
		return VariantCopy((tagVARIANT*)target, pSrc);
	}

	/// <summary>
	/// On failure it leaves the same error marker as CopyConstructVariant and calls cze. On success
	/// target holds the copy.
	/// </summary>
	internal unsafe static void InternalCopyVariant(ATL.CComVariant* target, tagVARIANT* pSrc)
	{
		int num = VariantCopy((tagVARIANT*)target, pSrc);
		if (num < 0)
		{
			*(short*)target = 10;
			*(int*)((nint)target + 8) = num;
			cze(num);
		}
	}

	/// <summary>
	/// All fields are zeroed except the int at offset 12, which is set to 2. The two shorts at 16
	/// and 18 are also zero.
	/// </summary>
	internal unsafe static ATL.CNilStringData* ConstructNilStringData(ATL.CNilStringData* target)
	{
		*(int*)target = 0;
		*(int*)((nint)target + 12) = 2;
		*(int*)((nint)target + 4) = 0;
		*(int*)((nint)target + 8) = 0;
		*(short*)((nint)target + 16) = 0;
		*(short*)((nint)target + 18) = 0;
		return target;
	}

	/// <summary>
	/// Stores the manager pointer in the first field.
	/// </summary>
	internal unsafe static void SetStringManager(ATL.CNilStringData* target, ATL.IAtlStringMgr* pMgr)
	{
		*(int*)target = (int)pMgr;
	}

	/// <summary>
	/// Copies the single 64-bit span value.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CFileTimeSpan* CopyFileTimeSpan(ATL.CFileTimeSpan* target, ATL.CFileTimeSpan* span)
	{
		*(long*)target = *(long*)span;
		return target;
	}

	/// <summary>
	/// Does nothing and reports 0.
	/// </summary>
	internal static int _AfxInitManaged()
	{
		return 0;
	}

	[SpecialName]
	internal unsafe static CArchive* CopyArchive(CArchive* target, CArchive* arSrc)
	{
		ftt((ATL.em*)((nint)target + 20));
		return target;
	}

	[SpecialName]
	internal unsafe static CDumpContext* CopyDumpContext(CDumpContext* target, CDumpContext* dcSrc)
	{
		return target;
	}

	/// <summary>
	/// All state is read from source before source is zeroed, which transfers ownership. Whatever
	/// target held before is overwritten without being closed.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CHandle* MoveHandle(ATL.CHandle* target, ATL.CHandle* source)
	{
		void* obj = (void*)(*(int*)source);
		*(int*)source = 0;
		*(int*)target = (int)obj;
		return target;
	}

	internal unsafe static void AttachHandle(ATL.CHandle* target, void* handle)
	{
		*(int*)target = (int)handle;
	}

	/// <summary>
	/// Returns the stored value and zeroes the slot, so the object no longer refers to the handle.
	/// </summary>
	internal unsafe static void* DetachHandle(ATL.CHandle* target)
	{
		int num = *(int*)target;
		*(int*)target = 0;
		return (void*)num;
	}

	/// <summary>
	/// Performs no initialisation and returns target as is.
	/// </summary>
	internal unsafe static ATL.CAtlReleaseManagedClassFactories* ConstructReleaseFactories(ATL.CAtlReleaseManagedClassFactories* target)
	{
		return target;
	}

	/// <summary>
	/// Registers ejo through _atexit_m so it runs during module shutdown.
	/// </summary>
	internal unsafe static void RegisterReleaseAtExit()
	{
		_atexit_m((delegate*<void>)(&ejo));
	}

	[SpecialName]
	internal unsafe static ATL.CRegKey* MoveRegKey(ATL.CRegKey* target, ATL.CRegKey* key)
	{
		ATL.CAtlTransactionManager* ptr = (ATL.CAtlTransactionManager*)(*(int*)((nint)key + 8));
		HKEY__* num = (HKEY__*)(*(int*)key);
		uint num2 = (uint)(*(int*)((nint)key + 4));
		*(int*)key = 0;
		*(int*)((nint)key + 4) = 0;
		*(int*)((nint)key + 8) = 0;
		*(int*)target = (int)num;
		*(int*)((nint)target + 4) = (int)num2;
		*(int*)((nint)target + 8) = (int)ptr;
		return target;
	}

	/// <summary>
	/// Only the handle is returned. The other two fields are zeroed along with it.
	/// </summary>
	internal unsafe static HKEY__* DetachRegKey(ATL.CRegKey* target)
	{
		int num = *(int*)target;
		*(int*)target = 0;
		*(int*)((nint)target + 4) = 0;
		*(int*)((nint)target + 8) = 0;
		return (HKEY__*)num;
	}

	/// <summary>
	/// The previous handle is overwritten without being closed, and the other two fields are reset
	/// to zero.
	/// </summary>
	internal unsafe static void AttachRegKey(ATL.CRegKey* target, HKEY__* hKey)
	{
		*(int*)target = (int)hKey;
		*(int*)((nint)target + 4) = 0;
		*(int*)((nint)target + 8) = 0;
	}

	/// <summary>
	/// Both a null pointer and a first int other than 44 return the same fixed error. The int at
	/// offset 28 is reset only after these checks pass, and the result of initialising the critical
	/// section at offset 4 is passed on.
	/// </summary>
	internal unsafe static int InitWinModule(ATL._ATL_WIN_MODULE70* pWinModule)
	{
		if (pWinModule == null)
		{
			return -2147024809;
		}
		if (*(int*)pWinModule != 44)
		{
			return -2147024809;
		}
		*(int*)((nint)pWinModule + 28) = 0;
		return InitCriticalSection((ATL.CComCriticalSection*)((nint)pWinModule + 4));
	}

	/// <summary>
	/// No conversion happens; the same address is reinterpreted as the interface pointer.
	/// </summary>
	internal unsafe static ATL.IAtlStringMgr* GetStringManager(ATL.CAtlStringMgr* target)
	{
		return (ATL.IAtlStringMgr*)target;
	}

	/// <summary>
	/// ConstructStringMgrInitializer and InitStringManager both run ejw. The constructor leaves the
	/// object's fields untouched.
	/// </summary>
	internal unsafe static ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* ConstructStringMgrInitializer(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* target)
	{
		ejw();
		return target;
	}

	internal unsafe static void* GetInitializerPointer(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* target)
	{
		return (void*)target;
	}

	internal unsafe static void InitStringManager()
	{
		ejw();
	}

	/// <summary>
	/// The exception_ptr's storage is handed to __ExceptionPtrDestroy, and the copy constructor
	/// below goes through __ExceptionPtrCopy.
	/// </summary>
	internal unsafe static void DestroyExceptionPtr(std.exception_ptr* target)
	{
		__ExceptionPtrDestroy((void*)target);
	}

	[SpecialName]
	internal unsafe static std.exception_ptr* CopyExceptionPtr(std.exception_ptr* target, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)target, (void*)_Rhs);
		return target;
	}

	[SpecialName]
	internal unsafe static std._Iterator_base12* CopyIteratorBase(std._Iterator_base12* target, std._Iterator_base12* _Right)
	{
		void* obj = (void*)(*(int*)_Right);
		*(int*)((nint)target + 4) = 0;
		*(int*)target = (int)obj;
		return target;
	}

	/// <summary>
	/// Assignment copies the first field and leaves the target's second field as it was.
	/// </summary>
	internal unsafe static std._Iterator_base12* AssignIteratorBase(std._Iterator_base12* target, std._Iterator_base12* _Right)
	{
		void* obj = (void*)(*(int*)_Right);
		*(int*)target = (int)obj;
		return target;
	}

	[SpecialName]
	internal unsafe static std.kn* CopyConstructKn(std.kn* target, std.kn* source)
	{
		return target;
	}

	/// <summary>
	/// Index must be in [0, length), with length at offset 4. Each element is 2 bytes, so index 3
	/// maps to base+6. Out-of-range indices raise a structured exception with flags 1, and null is
	/// returned if execution continues.
	/// </summary>
	internal unsafe static ushort* GetCharAt(ATL.lq* target, int nIndex)
	{
		ushort* result;
		if (nIndex >= 0 && nIndex < *(int*)((nint)target + 4))
		{
			result = (ushort*)(nIndex * 2 + *(int*)target);
		}
		else
		{
			RaiseStructuredException(3221225612u, 1u);
			result = null;
		}
		return result;
	}

	/// <summary>
	/// A non-null buffer is passed to free and its pointer cleared. Length and the third field are
	/// zeroed even when nothing was allocated, so calling this twice is harmless.
	/// </summary>
	internal unsafe static void FreeBuffer(ATL.lq* target)
	{
		uint num = (uint)(*(int*)target);
		if (num != 0)
		{
			free(num);
			*(int*)target = 0;
		}
		*(int*)((nint)target + 4) = 0;
		*(int*)((nint)target + 8) = 0;
	}

	internal unsafe static int GetLength(ATL.lq* target)
	{
		return *(int*)((nint)target + 4);
	}

	/// <summary>
	/// Sets the same all-zero state that FreeBuffer leaves behind.
	/// </summary>
	internal unsafe static ATL.lq* ConstructBuffer(ATL.lq* target)
	{
		*(int*)target = 0;
		*(int*)((nint)target + 4) = 0;
		*(int*)((nint)target + 8) = 0;
		return target;
	}

	/// <summary>
	/// Checks headroom before adding, so the sum never wraps. For example, tLeft=4294967290 leaves
	/// room for 5, so tRight=10 returns the error and *ptResult is unchanged. tRight=5 writes
	/// 4294967295.
	/// </summary>
	internal unsafe static int AddChecked(uint* ptResult, uint tLeft, uint tRight)
	{
		if (uint.MaxValue - tLeft < tRight)
		{
			return -2147024362;
		}
		*(int*)ptResult = unchecked((int)(tLeft + tRight));
		return 0;
	}

	/// <summary>
	/// Each ConstructTraceCategory overload ignores the name and returns target unchanged. The
	/// overloads differ only in the pointer type.
	/// </summary>
	internal unsafe static ATL.mb* ConstructTraceCategory(ATL.mb* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.md* ConstructTraceCategory(ATL.md* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mf* ConstructTraceCategory(ATL.mf* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mh* ConstructTraceCategory(ATL.mh* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mj* ConstructTraceCategory(ATL.mj* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.ml* ConstructTraceCategory(ATL.ml* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mn* ConstructTraceCategory(ATL.mn* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mp* ConstructTraceCategory(ATL.mp* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mr* ConstructTraceCategory(ATL.mr* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mt* ConstructTraceCategory(ATL.mt* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mv* ConstructTraceCategory(ATL.mv* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mx* ConstructTraceCategory(ATL.mx* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.mz* ConstructTraceCategory(ATL.mz* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.nb* ConstructTraceCategory(ATL.nb* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.nd* ConstructTraceCategory(ATL.nd* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.nf* ConstructTraceCategory(ATL.nf* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.nh* ConstructTraceCategory(ATL.nh* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.nj* ConstructTraceCategory(ATL.nj* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.nl* ConstructTraceCategory(ATL.nl* target, char* pszCategoryName)
	{
		return target;
	}

	internal unsafe static ATL.nn* ConstructTraceCategory(ATL.nn* target, char* pszCategoryName)
	{
		return target;
	}
}
