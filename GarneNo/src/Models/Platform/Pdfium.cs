using System;
using System.Runtime.InteropServices;
using RalvaZo.Models.Data;

namespace GarneNo.Models.Platform
{
    /// <summary>
    /// The PDFium calls used to render PDF pages. The library is initialised while at least one
    /// FPDF_AddRef is not matched by FPDF_Release.
    /// </summary>
    public static class Pdfium
    {
        private const string cDll = "pdfium";
        private static int refCount;
        private static readonly object rLocker = new object();

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        private static extern void FPDF_InitLibrary();

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        private static extern void FPDF_DestroyLibrary();

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint FPDF_GetLastError();

        /// <summary>
        /// The password is marshalled as a single-byte ANSI string; null passes a null pointer.
        /// </summary>
        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr FPDF_LoadMemDocument(IntPtr data, int size, string password);

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_CloseDocument(IntPtr document);

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDF_GetPageSizeByIndex(IntPtr document, int pageIndex, out double width, out double height);

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_LoadPage(IntPtr document, int pageIndex);

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_ClosePage(IntPtr page);

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate, int flags);

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBitmap_CreateEx(int width, int height, int format, IntPtr firstScan, int stride);

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFBitmap_FillRect(IntPtr bitmap, int left, int top, int width, int height, uint color);

        [DllImport(cDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFBitmap_Destroy(IntPtr bitmap);

        public static void FPDF_AddRef()
        {
            // The same lock guards both methods, so initialisation and destruction never overlap.
            lock (rLocker)
            {
                // Only the call that lifts the count from zero initialises; under the lock, other
                // callers wait until that initialisation has finished.
                if (1 == ++refCount)
                    FPDF_InitLibrary();
            }
        }

        public static void FPDF_Release()
        {
            lock (rLocker)
            {
                // Only the release that brings the count to zero destroys the library. Each call
                // must pair with an earlier FPDF_AddRef, or the count drops below zero and later
                // AddRef calls skip initialisation.
                if (0 == --refCount)
                    FPDF_DestroyLibrary();
            }
        }

        /// <summary>
        /// Raises the error PDFium reported for the last failed call.
        /// </summary>
        public static void ThrowLastError() => throw new EnumException<PdfiumError>((PdfiumError)FPDF_GetLastError(), nameof(Pdfium));
    }
}
