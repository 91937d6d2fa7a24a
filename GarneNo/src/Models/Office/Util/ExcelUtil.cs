/*
 * Starts a visible Excel instance over COM, adds a workbook and writes four sample strings into
 * cells A1 to B2 of its active sheet.
 */
using RalvaZo.Models;
using RalvaZo.Models.Platform;
using System;
using System.Runtime.InteropServices;

namespace GarneNo.Models.Office.Util
{
    public class ExcelUtil
	{
		public static void Test()
		{
			Ex.Try(() =>
			{
				var excel = Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"))) as Microsoft.Office.Interop.Excel._Application;
				// Making the window visible first lets the new workbook and cell writes show on
				// screen.
				excel.Visible = true;
				excel.Workbooks.Add();
				Microsoft.Office.Interop.Excel._Worksheet activeWorksheet = excel.ActiveSheet;
				activeWorksheet.Cells[1, "A"] = "testA1";
				activeWorksheet.Cells[1, "B"] = "testB1";
				activeWorksheet.Cells[2, "A"] = "testA2";
				activeWorksheet.Cells[2, "B"] = "testB2";
			}, AApp.Current.MsgBox);
		}
    }
}
