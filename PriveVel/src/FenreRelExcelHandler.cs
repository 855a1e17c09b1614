/*
 * Moves recorded curve data and settings between spreadsheets and the static fields of Parameter
 * in two ways: live Excel driven through COM interop, and workbook files read and written directly
 * with NPOI. The instance members share one Excel session kept in fields. OpenFile must run first,
 * then ReadFromFile, WriteRowToFile, CreateChart or Save work on that session, and CloseFile
 * releases it and restores the thread culture. The static COM methods each start their own Excel,
 * use it and quit it. ReadFromExcelFile and the one-argument WriteToExcel share a row layout:
 * eight rows of x/y values for four curves, then one row per setting and per curve name, each row
 * ended by a "#" cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using LanleRia;

namespace PriveVel
{
    /// <summary>
    /// An instance holds at most one Excel session in its fields. OpenFile and ConvertCsvToXls
    /// assign the application and workbook fields, and CloseFile tears them down.
    /// </summary>
    public class FenreRelExcelHandler
    {
        /// <summary>
        /// Carries only a message, which it hands to Exception.
        /// </summary>
        public class ZeroExcelHandlerException : Exception
        {
            public ZeroExcelHandlerException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Excel process started by OpenFile or ConvertCsvToXls. CloseFile quits it, releases it
        /// and sets it back to null.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application m_ExcelApp = null;
        /// <summary>
        /// Workbook that OpenFile opened or added. CloseFile closes it without saving and sets it
        /// to null.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Workbook m_WorkBook = null;
        /// <summary>
        /// Sheet that was active right after the workbook opened. WriteRowToFile and CreateChart
        /// act on it.
        /// </summary>
        private global::Microsoft.Office.Interop.Excel.Worksheet m_WorkSheet; 
        /// <summary>
        /// UsedRange taken once, in OpenFile. A Range keeps the address it had when fetched, so
        /// cells written after OpenFile lie outside what ReadFromFile iterates.
        /// </summary>
        private global::Microsoft.Office.Interop.Excel.Range m_FileUsedRange;
        /// <summary>
        /// Target of Save. It is the same path OpenFile opened, or the path where a new workbook
        /// will be created.
        /// </summary>
        private string m_FilePath = "";
        /// <summary>
        /// Thread culture as it was before OpenFile changed it. CloseFile puts it back when it is
        /// non-null.
        /// </summary>
        private System.Globalization.CultureInfo m_CultInfo;

        /// <summary>
        /// Starts a session. It records the path and the current culture, optionally switches the
        /// thread to Hebrew (Israel) culture, and starts Excel hidden unless openApp is set. It
        /// then opens the file if it exists, or adds a blank workbook if it does not, and caches
        /// the active sheet and used range. readOnly only reaches Workbooks.Open. A new workbook
        /// exists only in Excel until Save writes it to filePath.
        /// </summary>
        public void OpenFile(string filePath, bool readOnly, bool openApp, bool isHebrewFormat=false)
        {
            m_FilePath = filePath;

            // save the culture info for Excel to this thread
            m_CultInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture switch lasts until CloseFile restores m_CultInfo. Until then,
            // culture-sensitive formatting and parsing on this thread use the he-IL rules.
            if (isHebrewFormat)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("he-IL");
            }

            // Open the file
            m_ExcelApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(System.Type.GetTypeFromCLSID(
                            new Guid("00024500-0000-0000-C000-000000000046")));
            // Excel starts invisible. openApp shows it at once, and OpenApp can show it later in
            // the session.
            if (openApp) m_ExcelApp.Visible = true;
            // Turns off Excel's dialogs, such as the overwrite prompt of SaveAs and the
            // save-changes prompt of Close, so that automation calls do not wait for a user.
            m_ExcelApp.DisplayAlerts = false;

            // An existing path is opened with fixed options. Any other path gets a blank workbook,
            // which Save later writes to that path.
            if (System.IO.File.Exists(filePath))
            {
                try {
                    // Only readOnly comes from the caller. Format and Delimiter only matter when
                    // Excel parses a text file, and the exception handler below discards any error
                    // from Open.
                    m_WorkBook = m_ExcelApp.Workbooks.Open(filePath, 0, //UpdateLinks:=值
                        readOnly, // ReadOnly:= 值
                        5,                //  Format:=值
                        "",               // Password:= 值
                        "",               // WriteResPassword:= 值
                        true,             // IgnoreReadOnlyRecommended:= 值
                        Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, //Origin:=值,
                        "\t",             //Delimiter:=值
                        false,     //Editable:=值
                        false,            // Notify:=值
                        0,                //Converter:=值
                        true,             //Local:=值
                        1,                //CorruptLoad:=值
                        0);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // A blank workbook with Excel's default sheets. Nothing is on disk until Save.
                m_WorkBook = m_ExcelApp.Workbooks.Add();
            }
            // ActiveSheet is whichever sheet was selected when the workbook was last saved, which
            // need not be the first one.
            m_WorkSheet = (Microsoft.Office.Interop.Excel.Worksheet)m_WorkBook.ActiveSheet;
            // Captured once. ReadFromFile reads exactly this block.
            m_FileUsedRange = m_WorkSheet.UsedRange;
        }

        /// <summary>
        /// Opens filePath in a fresh Excel instance and saves a copy next to it with the extension
        /// replaced by ".xls", in the xlWorkbookNormal format. It overwrites m_ExcelApp and
        /// m_WorkBook. The finally block runs CloseFile on both success and error. m_CultInfo is
        /// not set here, so that CloseFile restores whatever culture an earlier OpenFile on this
        /// instance saved, or nothing.
        /// </summary>
        public void ConvertCsvToXls(string filePath)
        {
            try
            {
                m_ExcelApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(System.Type.GetTypeFromCLSID(
                                new Guid("00024500-0000-0000-C000-000000000046")));
                try {
                    // The two false arguments are Editable and AddToMru. Every other option is
                    // left to Excel's defaults.
                    m_WorkBook = m_ExcelApp.Workbooks._Open(filePath,
                        Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing,
                        Type.Missing, false, Type.Missing,
                        Type.Missing, false);
                }
                catch (Exception)
                {
                }

                // Example: "C:\data\run.csv" gives "C:\data\run" plus ".xls". A path with no dot
                // gives -1 here, and Substring then throws ArgumentOutOfRangeException. The
                // finally block still closes Excel.
                int nFinaldote = filePath.LastIndexOf(".");
                string strResOK = filePath.Substring(0, nFinaldote);
                // xlNoChange keeps the workbook's access mode. The saved name always ends in
                // ".xls", whatever the source extension was.
                m_WorkBook.SaveAs(strResOK + ".xls", Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            }
            finally
            {
                // Runs on every path out of the try, so the Excel process started above is quit
                // even when SaveAs or the path split throws.
                CloseFile();
            }
        }

        /// <summary>
        /// Ends a session. It releases the used range, closes the workbook without saving, quits
        /// Excel, releases the sheet and restores the thread culture. Errors from Close and Quit
        /// are caught so that the COM releases that follow still run. Unsaved edits are dropped, so
        /// Save has to come before this call.
        /// </summary>
        public void CloseFile()
        {
            // The range is released before its workbook is closed.
            if (m_FileUsedRange != null) releaseObject(m_FileUsedRange);

            if (m_WorkBook != null)
            {
                try
                {
                    // SaveChanges is false, so anything not written by Save is discarded here.
                    m_WorkBook.Close(false, false, false);
                }
                catch(Exception)
                { }
                releaseObject(m_WorkBook);
                // Cleared here because releaseObject only nulls its own parameter. A second
                // CloseFile then skips Close and Quit.
                m_WorkBook = null;
            }
            if (m_ExcelApp != null)
            {
                try
                {
                    m_ExcelApp.Quit();
                }
                catch(Exception)
                {}
                // The application reference is released only after Quit has been asked for.
                releaseObject(m_ExcelApp);
                m_ExcelApp = null;

                // force the Excel process to be killed
                System.GC.Collect();
            }
            // The sheet reference is released last and is not reset to null.
            if (m_WorkSheet != null)
                releaseObject(m_WorkSheet);

            // restore the culture info for Excel to this thread
            if (m_CultInfo != null) System.Threading.Thread.CurrentThread.CurrentCulture = m_CultInfo;
        }

        /// <summary>
        /// Writes to the path given to OpenFile. Any failure is passed on to the caller.
        /// </summary>
        public void Save()
        {
            try
            {
                // With FileFormat left as Missing, Excel chooses the format; the extension of
                // m_FilePath does not select it. Saving to the path the workbook came from
                // overwrites it without a prompt, because OpenFile turned alerts off.
                m_WorkBook.SaveAs(m_FilePath, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Returns the block captured in m_FileUsedRange as an ArrayList of rows. Each row is an
        /// ArrayList with one Value2 per column: numbers and dates as double, text as string and
        /// empty cells as null. The block starts at the first used cell, not at A1. Example: data
        /// only in B2:C3 gives two rows of two items, and the first item is B2. Each cell is
        /// fetched with its own COM call.
        /// </summary>
        public ArrayList ReadFromFile()
        {
            ArrayList arrLst = new ArrayList();
            try
            {


                // Range.Cells is 1-based and relative to the range's own top-left cell, so row i
                // of the result is Cells row i+1. The column loop counts from 1 directly.
                for (int i = 0; i < m_FileUsedRange.Rows.Count; i++)//行
                {
                    ArrayList arrayList = new System.Collections.ArrayList();
                    for (int j = 1; j <= m_FileUsedRange.Columns.Count; j++)
                    {
                        // Value2 returns dates as their serial number, not as DateTime.
                        arrayList.Add(((Microsoft.Office.Interop.Excel.Range)m_FileUsedRange.Cells[i + 1, j]).Value2);
                    }
                    arrLst.Add(arrayList);
                }
            }
            catch (Exception)
            {
                // Quits Excel before passing the error on. m_ExcelApp stays set, so a later
                // CloseFile calls Quit again inside its own try.
                m_ExcelApp.Quit();
                throw;
            }
            return arrLst;
        }

        /// <summary>
        /// Writes one row of strings into m_WorkSheet, starting at column A. rowIndex is 0-based.
        /// Example: rowIndex 0 with ["a","b"] sets A1 to "a" and B1 to "b". The cached used range
        /// does not grow with these writes.
        /// </summary>
        public void WriteRowToFile(List<string> rowList, int rowIndex)
        {
            for (int i = 0; i < rowList.Count; i++)
            {
                // Shifts both indexes by one, because the worksheet's Cells are 1-based.
                m_WorkSheet.Cells[rowIndex + 1, i + 1] = rowList[i];
            }
        }

        /// <summary>
        /// Decrements the runtime callable wrapper's reference count for a COM object, ignores any
        /// error and then forces a garbage collection. The GC runs on every call, including each of
        /// the releases in CloseFile.
        /// </summary>
        private void releaseObject(object obj)
        {
            try
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                // This only clears the local parameter. The caller's field keeps its reference,
                // which is why CloseFile nulls its fields itself.
                obj = null;
            }
            catch
            {
                obj = null;
            }
            finally
            {
                // Runs whether or not the release succeeded, so that .NET wrappers no longer
                // referenced are collected.
                GC.Collect();
            }
        }

        /// <summary>
        /// Needs an open session. m_ExcelApp is set only by OpenFile or ConvertCsvToXls and is
        /// cleared again by CloseFile.
        /// </summary>
        public void OpenApp()
        {
            m_ExcelApp.Visible = true;
        }

        /// <summary>
        /// Adds an embedded line chart to m_WorkSheet at left 100 and top 20, 300 by 300 points,
        /// fed by the block from rangeStart to rangeEnd. Each column of that block becomes one
        /// series. The chart lives in the workbook only and reaches disk through Save.
        /// </summary>
        public void CreateChart(string rangeStart, string rangeEnd)
        {
            Microsoft.Office.Interop.Excel.ChartObjects chartObjs = ((Microsoft.Office.Interop.Excel.ChartObjects)m_WorkSheet.ChartObjects(Type.Missing));
            // Add takes left, top, width and height in points.
            Microsoft.Office.Interop.Excel.ChartObject chartObj = chartObjs.Add(100, 20, 300, 300);
            Microsoft.Office.Interop.Excel.Chart chart = chartObj.Chart;
            chart.ChartType = Microsoft.Office.Interop.Excel.XlChartType.xlLine;//指定图表格式为折线图

            Microsoft.Office.Interop.Excel.Range range = m_WorkSheet.get_Range(rangeStart, rangeEnd);//指定图表数据
            chart.SetSourceData(range, Microsoft.Office.Interop.Excel.XlRowCol.xlColumns);//数据系列产生方式:"XlRowCol.xlColumns"每一列为一个数据系列
        }

        /// <summary>
        /// Starts its own hidden Excel and adds a workbook. It renames the first sheet, writes the
        /// 19 strings into A1 through S1, saves the result as FileName, then closes the workbook
        /// and quits Excel. These 19 header columns match the layout that the many-argument
        /// WriteToExcel fills and getColumnDB reads: curve data in columns 1 to 8 and settings in
        /// columns 9 to 19.
        /// </summary>
        static public void CreateExcelFile(string FileName,string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8, string s9, string s10,
            string s11, string s12, string s13, string s14, string s15, string s16, string s17, string s18, string s19)
        {
            object missing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Excel.Application xApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(System.Type.GetTypeFromCLSID(
                           new Guid("00024500-0000-0000-C000-000000000046")));

            xApp.Visible = false; 

            Microsoft.Office.Interop.Excel.Workbook xBook = xApp.Workbooks.Add(missing);
            // Sheets is 1-based, so this is the first sheet of the new workbook.
            Microsoft.Office.Interop.Excel._Worksheet xSheet = (Microsoft.Office.Interop.Excel._Worksheet)(Microsoft.Office.Interop.Excel.Worksheet)xBook.Sheets[1];

            // Sets the name explicitly rather than relying on Excel's default sheet name.
            xSheet.Name = "Sheet1";

            xSheet.Cells[1, 1] = s1;
            xSheet.Cells[1, 2] = s2;
            xSheet.Cells[1, 3] = s3;
            xSheet.Cells[1, 4] = s4;
            xSheet.Cells[1, 5] = s5;
            xSheet.Cells[1, 6] = s6;
            xSheet.Cells[1, 7] = s7;
            xSheet.Cells[1, 8] = s8;
            xSheet.Cells[1, 9] = s9;
            xSheet.Cells[1, 10] = s10;
            xSheet.Cells[1, 11] = s11;
            xSheet.Cells[1, 12] = s12;
            xSheet.Cells[1, 13] = s13;
            xSheet.Cells[1, 14] = s14;
            xSheet.Cells[1, 15] = s15;
            xSheet.Cells[1, 16] = s16;
            xSheet.Cells[1, 17] = s17;
            xSheet.Cells[1, 18] = s18;
            xSheet.Cells[1, 19] = s19;

            //save xsheet as excel named xFilename
            xSheet.SaveAs(FileName, missing, missing, missing, missing, missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing);
            // Already saved by SaveAs, so closing without saving loses nothing.
            xBook.Close(false, missing, missing);
            xApp.Quit();
        }
        /// <summary>
        /// Opens an existing workbook, for example one made by CreateExcelFile, and fills its first
        /// worksheet from row 2 down. Curve k goes into column 2k-1 for x and 2k for y. The
        /// settings and the four names go into row 2, columns 9 to 19, and the workbook is saved in
        /// place. Each y list is indexed by the count of its x list, so it must be at least that
        /// long, or ArgumentOutOfRangeException is thrown.
        /// </summary>
        static public void WriteToExcel(string excelName, List<double> xList, List<double> yList, List<double> xList2, List<double> yList2, List<double> xList3, 
            List<double> yList3, List<double> xList4, List<double> yList4,int com_RecordingPeriod,int com_RecordingGapCanWrite,int com_sort,int com_Single,int CBOX_TriggerType,
            int com_TriggerPosition,string TBOX_TriggerValue, string pNameDes1, string pNameDes2, string pNameDes3, string pNameDes4)
        {
            object missing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Excel.Application xApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(System.Type.GetTypeFromCLSID(
                                new Guid("00024500-0000-0000-C000-000000000046")));
            xApp.Visible = false;//设置应用程序不可见
            // Every Open option is left to Excel's defaults, so the file opens for writing.
            Microsoft.Office.Interop.Excel.Workbook xBook = xApp.Workbooks.Open(excelName, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);

            Microsoft.Office.Interop.Excel.Worksheet xSheet = (Microsoft.Office.Interop.Excel.Worksheet)xBook.Worksheets[1];
            //Activating target sheet
            xSheet.Activate();

            // The integer settings are stored as numbers. getColumnDB reads them back through
            // .Text and int.Parse.
            xSheet.Cells[2, 9] = com_RecordingPeriod;
            xSheet.Cells[2, 10] = com_RecordingGapCanWrite;
            xSheet.Cells[2, 11] = com_sort;
            xSheet.Cells[2, 12] = com_Single;
            xSheet.Cells[2, 13] = CBOX_TriggerType;
            xSheet.Cells[2, 14] = com_TriggerPosition;
            xSheet.Cells[2, 15] = TBOX_TriggerValue;

            // getColumnDB decides how many curves to load from the lengths of these four names.
            xSheet.Cells[2, 16] = pNameDes1;
            xSheet.Cells[2, 17] = pNameDes2;
            xSheet.Cells[2, 18] = pNameDes3;
            xSheet.Cells[2, 19] = pNameDes4;

            // Data starts at row 2 because row 1 holds the headers. Example: xList [0.1, 0.2] sets
            // A2 to 0.1 and A3 to 0.2, and the first two yList values go into B2 and B3.
            for (int i = 0; i < xList.Count; i++)
            {
                xSheet.Cells[i + 2, 1] = xList[i];
                xSheet.Cells[i + 2, 2] = yList[i];
            }

            for (int j = 0; j < xList2.Count; j++)
            {
                xSheet.Cells[j + 2, 3] = xList2[j];
                xSheet.Cells[j + 2, 4] = yList2[j];
            }

            for (int i = 0; i < xList3.Count; i++)
            {
                xSheet.Cells[i + 2, 5] = xList3[i];
                xSheet.Cells[i + 2, 6] = yList3[i];
            }

            for (int j = 0; j < xList4.Count; j++)
            {
                xSheet.Cells[j + 2, 7] = xList4[j];
                xSheet.Cells[j + 2, 8] = yList4[j];
            }

            // Writes back to excelName in its existing format.
            xBook.Save();
            xBook.Close(false, missing, missing);
            xBook = null;
            xApp.Quit();
        }

        /// <summary>
        /// Reads back a sheet in the layout of the many-argument WriteToExcel, using a separate
        /// Excel. column9 to column19 locate the settings and names in row 2. column1 to column8
        /// locate the x/y columns of curves 1 to 4. Values come from .Text, the cell's displayed
        /// string, so number-format rounding is part of what gets parsed. Data is appended to the
        /// Parameter lists, which are not cleared first. The workbook is closed unsaved.
        /// </summary>
        public static void getColumnDB(string ExcelName, int column1, int column2, int column3, int column4, int column5, int column6, int column7, int column8, int column9, int column10,
            int column11, int column12, int column13, int column14, int column15, int column16, int column17, int column18, int column19)
        {
            Microsoft.Office.Interop.Excel.Application xApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(System.Type.GetTypeFromCLSID(
                               new Guid("00024500-0000-0000-C000-000000000046")));
            object missing = System.Reflection.Missing.Value;

            Microsoft.Office.Interop.Excel.Workbook xBook = xApp.Workbooks.Open(ExcelName, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);

            Microsoft.Office.Interop.Excel.Worksheet xSheet = (Microsoft.Office.Interop.Excel.Worksheet)xBook.Worksheets[1];

            //sheet1 used row
            int rows = xSheet.UsedRange.Rows.Count;
            //sheet1 used column
            int colums = xSheet.UsedRange.Columns.Count;

            // int.Parse uses the current culture and throws FormatException on a blank or
            // non-integer cell.
            Parameter.choiceIndex[0] = int.Parse(xSheet.Cells[2, column9].Text);
            Parameter.choiceIndex[1] = int.Parse(xSheet.Cells[2, column10].Text);
            Parameter.choiceIndex[2] = int.Parse(xSheet.Cells[2, column11].Text);
            Parameter.choiceIndex[3] = int.Parse(xSheet.Cells[2, column12].Text);
            Parameter.choiceIndex[4] = int.Parse(xSheet.Cells[2, column13].Text);
            Parameter.choiceIndex[5] = int.Parse(xSheet.Cells[2, column14].Text);
            Parameter.triggerValue = xSheet.Cells[2, column15].Text;

            // Each name only counts as present when it is longer than one character. See the
            // curve-count rule below.
            Parameter.pNameDes[0] = xSheet.Cells[2, column16].Text;
            Parameter.pNameDes[1] = xSheet.Cells[2, column17].Text;
            Parameter.pNameDes[2] = xSheet.Cells[2, column18].Text;
            Parameter.pNameDes[3] = xSheet.Cells[2, column19].Text;

            // The number of curves loaded follows the names: a name is present when it has more
            // than one character and absent when it is empty. Example: "Speed","","","" loads one
            // curve. Names with a gap, such as "Speed","","Temp","", or a one-character name match
            // no branch, so pNameNum keeps its old value and no data is read.
            if (Parameter.pNameDes[0].Length > 1 && Parameter.pNameDes[1].Length < 1 && Parameter.pNameDes[2].Length < 1 && Parameter.pNameDes[3].Length < 1)
            {
                Parameter.pNameNum = 1;
                for (int i = 2; i <= rows; i++)
                {
                    string strValue = xSheet.Cells[i, column1].Text;
                    // Curve 1 goes into xAxisDataNew2 and yAxisDataNew2, and curve k into the
                    // lists with suffix k+1.
                    Parameter.xAxisDataNew2.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column2].Text;
                    Parameter.yAxisDataNew2.Add(Convert.ToDouble(strValue));
                }
            }

            // Two names present: curve 2 is read as well, into the New3 lists.
            if (Parameter.pNameDes[0].Length > 1 && Parameter.pNameDes[1].Length > 1 && Parameter.pNameDes[2].Length < 1 && Parameter.pNameDes[3].Length < 1)
            {
                Parameter.pNameNum = 2;
                for (int i = 2; i <= rows; i++)
                {
                    string strValue = xSheet.Cells[i, column1].Text;
                    Parameter.xAxisDataNew2.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column2].Text;
                    Parameter.yAxisDataNew2.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column3].Text;
                    Parameter.xAxisDataNew3.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column4].Text;
                    Parameter.yAxisDataNew3.Add(Convert.ToDouble(strValue));
                }
            }

            // Three names present: curve 3 is added in the New4 lists.
            if (Parameter.pNameDes[0].Length > 1 && Parameter.pNameDes[1].Length > 1 && Parameter.pNameDes[2].Length > 1 && Parameter.pNameDes[3].Length < 1)
            {
                Parameter.pNameNum = 3;
                for (int i = 2; i <= rows; i++)
                {
                    string strValue = xSheet.Cells[i, column1].Text;
                    Parameter.xAxisDataNew2.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column2].Text;
                    Parameter.yAxisDataNew2.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column3].Text;
                    Parameter.xAxisDataNew3.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column4].Text;
                    Parameter.yAxisDataNew3.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column5].Text;
                    Parameter.xAxisDataNew4.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column6].Text;
                    Parameter.yAxisDataNew4.Add(Convert.ToDouble(strValue));
                }
            }

            // All four names present: curve 4 is added in the New5 lists.
            if (Parameter.pNameDes[0].Length > 1 && Parameter.pNameDes[1].Length > 1 && Parameter.pNameDes[2].Length > 1 && Parameter.pNameDes[3].Length > 1)
            {
                Parameter.pNameNum = 4;
                for (int i = 2; i <= rows; i++)
                {
                    string strValue = xSheet.Cells[i, column1].Text;
                    Parameter.xAxisDataNew2.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column2].Text;
                    Parameter.yAxisDataNew2.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column3].Text;
                    Parameter.xAxisDataNew3.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column4].Text;
                    Parameter.yAxisDataNew3.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column5].Text;
                    Parameter.xAxisDataNew4.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column6].Text;
                    Parameter.yAxisDataNew4.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column7].Text;
                    Parameter.xAxisDataNew5.Add(Convert.ToDouble(strValue));

                    strValue = xSheet.Cells[i, column8].Text;
                    Parameter.yAxisDataNew5.Add(Convert.ToDouble(strValue));
                }

            }
            // Closes without saving, so the source file is never modified by this read.
            xBook.Close(false, missing, missing);
            xApp.Quit();
        }

        /// <summary>
        /// Returns the largest absolute change across any monotonic run in List. It walks adjacent
        /// pairs, and when the direction turns it scores the run from its start to the turning
        /// point and starts the next run there. Equal neighbours extend a run in either direction.
        /// Example: [1,3,5,4,2] gives the runs 1→5 (4) and 5→2 (3), so the result is 4. The list
        /// needs at least two elements, because List[1] is read first.
        /// </summary>
        int DeviationCal(List<int> List, int num = 0)
        {
            int istart = 0;
            int deviation = 0;
            int tempDeviation=0;
            int temp1 = 0;

            int order = 0;
            int sgin2 = 0;
            int flag = 0;

            // The first pair fixes the starting direction: rising (1) when List[1] ≥ List[0],
            // otherwise falling (-1).
            if (List[1] >= List[0])
                order = 1;
            else
                order = -1;

            do
            {
                // Every path through the inner loop breaks during its first pass, so each outer
                // step compares only List[i] with List[i+1]. deviation counts the steps of the
                // current run.
                for (int i = istart; i < List.Count; i++)
                {
                    for (int j = i + 1; j < List.Count; j++)
                    {
                        flag = 1;
                        if (order == 1)
                        {
                            if (List[j] >= List[i])
                            {
                                deviation++;
                                if (j == List.Count - 1)
                                {
                                    // The run reaches the end of the list. It is scored, and
                                    // istart moves to the last index, which ends the do-while.
                                    temp1 = Math.Abs(List[istart + deviation] - List[istart]);

                                    istart = istart + deviation;

                                    if (temp1 > tempDeviation)
                                    {
                                        tempDeviation = temp1;
                                    }

                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // The direction turns at index i. The run from istart to
                                // istart+deviation, which is i, is scored, and the scan restarts
                                // from i with the opposite direction.
                                order = -1;
                                temp1 = Math.Abs(List[istart + deviation] - List[istart]);
                                if (temp1 > tempDeviation)
                                {
                                    tempDeviation = temp1;
                                }
                                sgin2 = 1;
                                break;
                            }
                        }
                        if (order == -1)
                        {
                            if (List[j] <= List[i])
                            {
                                deviation++;
                                if (j == List.Count - 1)
                                {
                                    temp1 = Math.Abs(List[istart + deviation] - List[istart]);
                                    istart = istart + deviation;

                                    if (temp1 > tempDeviation)
                                    {
                                        tempDeviation = temp1;
                                    }

                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                order = 1;
                                temp1 = Math.Abs(List[istart + deviation] - List[istart]);
                                if (temp1 > tempDeviation)
                                {
                                    tempDeviation = temp1;
                                }
                                sgin2 = 1;
                                break;
                            }
                        }
                    }

                    // Only after a turn: the run start moves to the turning point and the for loop
                    // is abandoned, so the do-while restarts scanning from there.
                    if (sgin2 == 1 && flag == 1)
                    {
                        flag = 0;
                        istart = istart + deviation;
                        deviation = 0;
                        temp1 = 0;
                        sgin2 = 0;
                        break;
                    }
                }
            }
            while (istart < List.Count - 1);

            // Stays 0 when every element is equal.
            return tempDeviation;
        }

        /// <summary>
        /// Loads a workbook in the one-argument WriteToExcel's layout into Parameter and computes
        /// per-curve max, min, peak and average. Only the recording lists and the y int lists are
        /// cleared first. The x lists, the New x/y lists and osciList1 keep what they held and are
        /// appended to. Any error, including a missing cell, a parse failure or a Max call on an
        /// empty list, is shown in a message box, and readOK then keeps its previous value.
        /// </summary>
        static public void ReadFromExcelFile(string filePath)
        {
            Parameter.m_Recording5.Clear();
            Parameter.m_Recording2.Clear();
            Parameter.m_Recording3.Clear();
            Parameter.m_Recording4.Clear();
            Parameter.m_Recording.Clear();

            Parameter.m_yAxisDataList1.Clear();
            Parameter.m_yAxisDataList2.Clear();
            Parameter.m_yAxisDataList3.Clear();
            Parameter.m_yAxisDataList4.Clear();

            #region 读取excel文件

            // The format is chosen by an exact, case-sensitive match on ".xls". Any other
            // extension, ".XLS" included, is parsed as an .xlsx file.
            IWorkbook wk = null;
            string extension = System.IO.Path.GetExtension(filePath);
            try
            {
                FileStream fs = System.IO.File.OpenRead(filePath);
                if (extension.Equals(".xls"))
                {
                    wk = new HSSFWorkbook(fs);
                }
                else
                {
                    wk = new XSSFWorkbook(fs);
                }
                fs.Close();
                //读取

                ISheet sheet = wk.GetSheetAt(0);
                // Only the first sheet is read.
                IRow headerRow = sheet.GetRow(0);


                int TimeIndex = 0;
                string valuetemp = "";
                // TimeIndex counts rows that exist and have at least one cell, and it selects what
                // each row feeds. Missing rows are skipped without moving it on, so the rows'
                // order, not their row numbers, decides their meaning.
                for (int rowIndex = 0; rowIndex <= sheet.LastRowNum; rowIndex++)
                {
                    headerRow = sheet.GetRow(rowIndex);
                    if (headerRow != null)
                    {
                        for (int j = 0; j < headerRow.LastCellNum; j++)
                        {
                            // GetCell returns null for a cell that was never created, and ToString
                            // then throws, which ends the whole read in the catch below.
                            valuetemp = (headerRow.GetCell(j)).ToString();
                            // The last cell of every row is the writer's "#" terminator. It is
                            // skipped, and TimeIndex advances once per row at this point.
                            if (j == headerRow.LastCellNum - 1) { TimeIndex++; continue; }
                            else if (TimeIndex == 0)
                            {
                                // Each row-0 value is parsed three times and added to three x
                                // lists for curve 1.
                                Parameter.xAxisDataOrignal.Add(double.Parse(valuetemp));
                                Parameter.xAxisDataNew2.Add(double.Parse(valuetemp));
                                // m_xAxisDataList1 and xAxisDataOrignal both receive the x values
                                // of curve 1.
                                Parameter.m_xAxisDataList1.Add(double.Parse(valuetemp));
                            }
                            else if (TimeIndex == 1)
                            {
                                // The y value goes in as a double, then is cut at the first '.'
                                // and stored as an int. Example: "12.7" becomes 12 and "-0.5"
                                // becomes "-0", which is 0. ".5" is not cut, because the dot is at
                                // index 0, so int.Parse throws. Exponent text such as "1E-05" also
                                // fails.
                                Parameter.yAxisDataNew2.Add(double.Parse(valuetemp));
                                // IndexOf looks for a literal '.', whatever decimal separator the
                                // current culture uses.
                                int _timeindex = valuetemp.IndexOf(".");
                                if (_timeindex > 0)
                                    valuetemp = valuetemp.Substring(0, _timeindex);
                                Parameter.m_yAxisDataList1.Add(int.Parse(valuetemp));
                                Parameter.m_Recording.Add(int.Parse(valuetemp));
                            }
                            else if (TimeIndex == 2)
                            {
                                Parameter.xAxisDataNew3.Add(double.Parse(valuetemp));
                                Parameter.m_xAxisDataList2.Add(double.Parse(valuetemp));
                            }
                            else if (TimeIndex == 3)
                            {
                                Parameter.yAxisDataNew3.Add(double.Parse(valuetemp));
                                int _timeindex = valuetemp.IndexOf(".");
                                if (_timeindex > 0)
                                    valuetemp = valuetemp.Substring(0, _timeindex);
                                Parameter.m_yAxisDataList2.Add(int.Parse(valuetemp));
                                Parameter.m_Recording2.Add(int.Parse(valuetemp));
                            }
                            else if (TimeIndex == 4)
                            {
                                Parameter.xAxisDataNew4.Add(double.Parse(valuetemp));
                                Parameter.m_xAxisDataList3.Add(double.Parse(valuetemp));
                            }
                            else if (TimeIndex == 5)
                            {
                                Parameter.yAxisDataNew4.Add(double.Parse(valuetemp));
                                int _timeindex = valuetemp.IndexOf(".");
                                if (_timeindex > 0)
                                    valuetemp = valuetemp.Substring(0, _timeindex);
                                Parameter.m_yAxisDataList3.Add(int.Parse(valuetemp));
                                Parameter.m_Recording4.Add(int.Parse(valuetemp));
                            }
                            else if (TimeIndex == 6)
                            {
                                Parameter.xAxisDataNew5.Add(double.Parse(valuetemp));
                                Parameter.m_xAxisDataList4.Add(double.Parse(valuetemp));
                            }
                            else if (TimeIndex == 7)
                            {
                                Parameter.yAxisDataNew5.Add(double.Parse(valuetemp));
                                int _timeindex = valuetemp.IndexOf(".");
                                if (_timeindex > 0)
                                    valuetemp = valuetemp.Substring(0, _timeindex);
                                Parameter.m_yAxisDataList4.Add(int.Parse(valuetemp));
                                Parameter.m_Recording5.Add(int.Parse(valuetemp));
                            }
                            else if (TimeIndex == 8)
                            {
                                // Row 8 holds choiceIndex[0] and osciTimes in the writer's layout.
                                // Both are appended to osciList1, and choiceIndex[0] itself is not
                                // assigned here.
                                LanleRia.Parameter.osciList1.Add(Convert.ToDouble(valuetemp));
                            }
                            else if (TimeIndex == 9)
                            {
                                // Rows 9 to 13 hold one setting each. If a row had several cells
                                // before its terminator, the last one wins.
                                LanleRia.Parameter.choiceIndex[1] = int.Parse(valuetemp);
                            }
                            else if (TimeIndex == 10)
                            {
                                LanleRia.Parameter.choiceIndex[2] = int.Parse(valuetemp);
                            }
                            else if (TimeIndex == 11)
                            {
                                LanleRia.Parameter.choiceIndex[3] = int.Parse(valuetemp);
                            }
                            else if (TimeIndex == 12)
                            {
                                LanleRia.Parameter.choiceIndex[4] = int.Parse(valuetemp);
                            }
                            else if (TimeIndex == 13)
                            {
                                LanleRia.Parameter.choiceIndex[5] = int.Parse(valuetemp);
                            }
                            else if (TimeIndex == 14)
                            {
                                // Rows 14 to 18 are stored as text exactly as ToString returns
                                // them.
                                LanleRia.Parameter.triggerValue = valuetemp;
                            }
                            else if (TimeIndex == 15)
                            {
                                LanleRia.Parameter.pNameDes[0] = valuetemp;
                            }
                            else if (TimeIndex == 16)
                            {
                                LanleRia.Parameter.pNameDes[1] = valuetemp;
                            }
                            else if (TimeIndex == 17)
                            {
                                LanleRia.Parameter.pNameDes[2] = valuetemp;
                            }
                            else if (TimeIndex == 18)
                            {
                                LanleRia.Parameter.pNameDes[3] = valuetemp;
                            }
                        }
                    }
                }

                // Same curve-count rule as in getColumnDB: a name counts when it is longer than
                // one character and is absent when empty. Any other pattern leaves pNameNum, cNum
                // and the statistics unchanged.
                if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length < 1 && LanleRia.Parameter.pNameDes[2].Length < 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
                {
                    LanleRia.Parameter.pNameNum = 1;
                    LanleRia.Parameter.cNum = 1;
                    // Example: m_Recording [3,7,5] gives cMax 7, cMin 3, cPeak 4 and cAvg 5. Max,
                    // Min and Average throw on an empty list, which ends the read in the catch.
                    LanleRia.Parameter.cMax[0] = Parameter.m_Recording.Max();
                    LanleRia.Parameter.cMin[0] = Parameter.m_Recording.Min();
                    LanleRia.Parameter.cPeak[0] = Math.Abs(LanleRia.Parameter.cMax[0] - LanleRia.Parameter.cMin[0]);
                    LanleRia.Parameter.cAvg[0] = Parameter.m_Recording.Average();
                }

                if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length < 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
                {
                    LanleRia.Parameter.pNameNum = 2;
                    LanleRia.Parameter.cNum = 2;
                    LanleRia.Parameter.cMax[0] = Parameter.m_Recording.Max();
                    LanleRia.Parameter.cMin[0] = Parameter.m_Recording.Min();
                    LanleRia.Parameter.cPeak[0] = Math.Abs(LanleRia.Parameter.cMax[0] - LanleRia.Parameter.cMin[0]);
                    LanleRia.Parameter.cAvg[0] = Parameter.m_Recording.Average();

                    LanleRia.Parameter.cMax[1] = Parameter.m_Recording2.Max();
                    LanleRia.Parameter.cMin[1] = Parameter.m_Recording2.Min();
                    LanleRia.Parameter.cPeak[1] = Math.Abs(LanleRia.Parameter.cMax[1] - LanleRia.Parameter.cMin[1]);
                    LanleRia.Parameter.cAvg[1] = Parameter.m_Recording2.Average();
                }

                if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length > 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
                {
                    LanleRia.Parameter.pNameNum = 3;
                    LanleRia.Parameter.cNum = 3;
                    LanleRia.Parameter.cMax[0] = Parameter.m_Recording.Max();
                    LanleRia.Parameter.cMin[0] = Parameter.m_Recording.Min();
                    LanleRia.Parameter.cPeak[0] = Math.Abs(LanleRia.Parameter.cMax[0] - LanleRia.Parameter.cMin[0]);
                    LanleRia.Parameter.cAvg[0] = Parameter.m_Recording.Average();

                    LanleRia.Parameter.cMax[1] = Parameter.m_Recording2.Max();
                    LanleRia.Parameter.cMin[1] = Parameter.m_Recording2.Min();
                    LanleRia.Parameter.cPeak[1] = Math.Abs(LanleRia.Parameter.cMax[1] - LanleRia.Parameter.cMin[1]);
                    LanleRia.Parameter.cAvg[1] = Parameter.m_Recording2.Average();

                    // Curve 3's statistics come from m_Recording4 and curve 4's from m_Recording5,
                    // following how the read loop filled them. m_Recording3 is cleared above and
                    // not filled here.
                    LanleRia.Parameter.cMax[2] = Parameter.m_Recording4.Max();
                    LanleRia.Parameter.cMin[2] = Parameter.m_Recording4.Min();
                    LanleRia.Parameter.cPeak[2] = Math.Abs(LanleRia.Parameter.cMax[2] - LanleRia.Parameter.cMin[2]);
                    LanleRia.Parameter.cAvg[2] = Parameter.m_Recording4.Average();
                }

                if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length > 1 && LanleRia.Parameter.pNameDes[3].Length > 1)
                {
                    LanleRia.Parameter.pNameNum = 4;
                    LanleRia.Parameter.cNum = 4;
                    LanleRia.Parameter.cMax[0] = Parameter.m_Recording.Max();
                    LanleRia.Parameter.cMin[0] = Parameter.m_Recording.Min();
                    LanleRia.Parameter.cPeak[0] = Math.Abs(LanleRia.Parameter.cMax[0] - LanleRia.Parameter.cMin[0]);
                    LanleRia.Parameter.cAvg[0] = Parameter.m_Recording.Average();

                    LanleRia.Parameter.cMax[1] = Parameter.m_Recording2.Max();
                    LanleRia.Parameter.cMin[1] = Parameter.m_Recording2.Min();
                    LanleRia.Parameter.cPeak[1] = Math.Abs(LanleRia.Parameter.cMax[1] - LanleRia.Parameter.cMin[1]);
                    LanleRia.Parameter.cAvg[1] = Parameter.m_Recording2.Average();

                    LanleRia.Parameter.cMax[2] = Parameter.m_Recording4.Max();
                    LanleRia.Parameter.cMin[2] = Parameter.m_Recording4.Min();
                    LanleRia.Parameter.cPeak[2] = Math.Abs(LanleRia.Parameter.cMax[2] - LanleRia.Parameter.cMin[2]);
                    LanleRia.Parameter.cAvg[2] = Parameter.m_Recording4.Average();

                    LanleRia.Parameter.cMax[3] = Parameter.m_Recording5.Max();
                    LanleRia.Parameter.cMin[3] = Parameter.m_Recording5.Min();
                    LanleRia.Parameter.cPeak[3] = Math.Abs(LanleRia.Parameter.cMax[3] - LanleRia.Parameter.cMin[3]);
                    LanleRia.Parameter.cAvg[3] = Parameter.m_Recording5.Average();
                }


                // Set only when every step above succeeded. It is never set back to false in this
                // method.
                LanleRia.Parameter.readOK = true;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being thrown, so callers learn of
                // failure only through readOK.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            #endregion
        }
        /// <summary>
        /// Saves Parameter's four curves and settings as a new workbook at filePath, in the layout
        /// ReadFromExcelFile expects. There is one row per x or y series (rows 0 to 7), then rows 8
        /// to 18 for the settings and curve names, each row ended by "#". The file is created only
        /// after the whole sheet is built in memory, and resetStatus is set only when the write
        /// succeeded.
        /// </summary>
        static public void WriteToExcel(string filePath)
        {

            IWorkbook workbook;

            // Same case-sensitive ".xls" test as the reader, so one path picks the same format for
            // writing and reading.
            if (System.IO.Path.GetExtension(filePath).Equals(".xls"))
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                workbook = new XSSFWorkbook();
            }

            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            cellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            cellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            cellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            cellStyle.WrapText = true;

            ICellStyle cellStyle2 = workbook.CreateCellStyle();
            IFont font2 = workbook.CreateFont();
            font2.FontName = "楷体";
            font2.Color = NPOI.HSSF.Util.HSSFColor.Black.Index;
            font2.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Normal;
            cellStyle2.SetFont(font2);
            cellStyle2.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            cellStyle2.FillPattern = FillPattern.SolidForeground;
            cellStyle2.FillBackgroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            cellStyle2.Alignment = HorizontalAlignment.Left;
            cellStyle2.VerticalAlignment = VerticalAlignment.Center;

            ICellStyle dateStyle = workbook.CreateCellStyle();
            dateStyle.Alignment = HorizontalAlignment.Left;
            dateStyle.VerticalAlignment = VerticalAlignment.Center;
            IDataFormat format = workbook.CreateDataFormat();
            dateStyle.DataFormat = format.GetFormat("yyyy-MM-dd HH:mm:ss");

            ISheet sheet = workbook.CreateSheet("Sheet0");
            int[] columnWidth = new int[] { 10, 10, 10, 10 };
            for (int columnNum = 0; columnNum < columnWidth.Length; columnNum++)
            {
                // Column widths are in 1/256 of a character, so columns A to D get room for 10
                // characters.
                sheet.SetColumnWidth(columnNum, 256 * columnWidth[columnNum]);
            }

            // The counts are taken once, so each row's "#" lands right after the values counted
            // here.
            int xAxisCount1 = Parameter.m_xAxisDataList1.Count;
            int xAxisCount2 = Parameter.m_xAxisDataList2.Count;
            int xAxisCount3 = Parameter.m_xAxisDataList3.Count;
            int xAxisCount4 = Parameter.m_xAxisDataList4.Count;
            int yAxisCount1 = Parameter.m_yAxisDataList1.Count;
            int yAxisCount2 = Parameter.m_yAxisDataList2.Count;
            int yAxisCount3 = Parameter.m_yAxisDataList3.Count;
            int yAxisCount4 = Parameter.m_yAxisDataList4.Count;

            try
            {
                //绘图训练数据
                //第一行：x轴1
                IRow row0 = sheet.CreateRow(0);
                // Series run across a row rather than down a column. Example: x values [0.1, 0.2]
                // fill A1 and B1, and "#" goes into C1.
                for (int colIndex = 0; colIndex < xAxisCount1; colIndex++)
                {
                    SetCellValue(row0.CreateCell(colIndex), Parameter.m_xAxisDataList1[colIndex]);
                }
                // The trailing "#" is required, because the reader drops the last cell of every row
                // and counts rows by it. An empty series still gets a row containing only "#". An .xls
                // row has 256 columns, so a series there holds at most 255 values; a longer one makes
                // CreateCell throw, and the save is reported as failed below before any file is made.
                SetCellValue(row0.CreateCell(xAxisCount1), "#");

                //第二行：y轴1
                IRow row1 = sheet.CreateRow(1);
                for (int colIndex = 0; colIndex < yAxisCount1; colIndex++)
                {
                    // The y lists are added to as ints in the reader, so these cells are numeric
                    // and read back without a decimal point.
                    SetCellValue(row1.CreateCell(colIndex), Parameter.m_yAxisDataList1[colIndex]);
                }
                SetCellValue(row1.CreateCell(yAxisCount1), "#");

                //第三行：x轴2
                IRow row2 = sheet.CreateRow(2);
                for (int colIndex = 0; colIndex < xAxisCount2; colIndex++)
                {
                    SetCellValue(row2.CreateCell(colIndex), Parameter.m_xAxisDataList2[colIndex]);
                }
                SetCellValue(row2.CreateCell(xAxisCount2), "#");

                //第四行：y轴2
                IRow row3 = sheet.CreateRow(3);
                for (int colIndex = 0; colIndex < yAxisCount2; colIndex++)
                {
                    SetCellValue(row3.CreateCell(colIndex), Parameter.m_yAxisDataList2[colIndex]);
                }
                SetCellValue(row3.CreateCell(yAxisCount2), "#");

                //第五行：x轴3
                IRow row4 = sheet.CreateRow(4);
                for (int colIndex = 0; colIndex < xAxisCount3; colIndex++)
                {
                    SetCellValue(row4.CreateCell(colIndex), Parameter.m_xAxisDataList3[colIndex]);
                }
                SetCellValue(row4.CreateCell(xAxisCount3), "#");

                //第六行：y轴3
                IRow row5 = sheet.CreateRow(5);
                for (int colIndex = 0; colIndex < yAxisCount3; colIndex++)
                {
                    SetCellValue(row5.CreateCell(colIndex), Parameter.m_yAxisDataList3[colIndex]);
                }
                SetCellValue(row5.CreateCell(yAxisCount3), "#");

                //第七行：x轴4
                IRow row6 = sheet.CreateRow(6);
                for (int colIndex = 0; colIndex < xAxisCount4; colIndex++)
                {
                    SetCellValue(row6.CreateCell(colIndex), Parameter.m_xAxisDataList4[colIndex]);
                }
                SetCellValue(row6.CreateCell(xAxisCount4), "#");

                //第八行：y轴4
                IRow row7 = sheet.CreateRow(7);
                for (int colIndex = 0; colIndex < yAxisCount4; colIndex++)
                {
                    SetCellValue(row7.CreateCell(colIndex), Parameter.m_yAxisDataList4[colIndex]);
                }
                SetCellValue(row7.CreateCell(yAxisCount4), "#");

                //第九行：振荡次数
                IRow row8 = sheet.CreateRow(8);
                // The reader puts both of this row's values into osciList1.
                SetCellValue(row8.CreateCell(0), Parameter.choiceIndex[0]);

                SetCellValue(row8.CreateCell(1), Parameter.osciTimes);
                SetCellValue(row8.CreateCell(2), "#");
                //第十行：录制周期
                IRow row9 = sheet.CreateRow(9);
                // Rows 9 to 13 carry choiceIndex[1] to [5] in order, which is the order the
                // reader's TimeIndex 9 to 13 expects.
                SetCellValue(row9.CreateCell(0), Parameter.choiceIndex[1]);
                SetCellValue(row9.CreateCell(1), "#");
                //第十一行：两次记录的控制电流幅值的之差
                IRow row10 = sheet.CreateRow(10);
                SetCellValue(row10.CreateCell(0), Parameter.choiceIndex[2]);
                SetCellValue(row10.CreateCell(1), "#");
                //第十二行：获取顺序
                IRow row11 = sheet.CreateRow(11);
                SetCellValue(row11.CreateCell(0), Parameter.choiceIndex[3]);
                SetCellValue(row11.CreateCell(1), "#");
                //第十三行：录制单元
                IRow row12 = sheet.CreateRow(12);
                SetCellValue(row12.CreateCell(0), Parameter.choiceIndex[4]);
                SetCellValue(row12.CreateCell(1), "#");
                //第十四行：触发类型
                IRow row13 = sheet.CreateRow(13);
                SetCellValue(row13.CreateCell(0), Parameter.choiceIndex[5]);
                SetCellValue(row13.CreateCell(1), "#");
                //第十五行：触发阈值
                IRow row14 = sheet.CreateRow(14);
                SetCellValue(row14.CreateCell(0), Parameter.triggerValue);
                SetCellValue(row14.CreateCell(1), "#");
                //第十六行：曲线名称
                IRow row15 = sheet.CreateRow(15);
                // A null name or trigger value makes SetCellValue throw, and the save is then
                // reported through the message box below without a file being created.
                SetCellValue(row15.CreateCell(0), Parameter.pNameDes[0]);
                SetCellValue(row15.CreateCell(1), "#");
                //第十七行：曲线名称
                IRow row16 = sheet.CreateRow(16);
                SetCellValue(row16.CreateCell(0), Parameter.pNameDes[1]);
                SetCellValue(row16.CreateCell(1), "#");
                //第十八行：曲线名称
                IRow row17 = sheet.CreateRow(17);
                SetCellValue(row17.CreateCell(0), Parameter.pNameDes[2]);
                SetCellValue(row17.CreateCell(1), "#");
                //第十九行：曲线名称
                IRow row18 = sheet.CreateRow(18);
                SetCellValue(row18.CreateCell(0), Parameter.pNameDes[3]);
                SetCellValue(row18.CreateCell(1), "#");

                // File.Create replaces an existing file.
                FileStream file = System.IO.File.Create(filePath);
                workbook.Write(file);
                file.Close();
                // Set only after the file was written, so a failed save leaves resetStatus as it
                // was.
                Parameter.resetStatus = true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "提示");
            }
        }
        /// <summary>
        /// Writes obj into cell by exact runtime type. int, double and bool are stored as those
        /// kinds of cell and string as text, while DateTime is stored as a date number that shows
        /// as plain digits without a date style. Any other type, such as float, long or decimal,
        /// goes through ToString and is stored as text, not as a number. A null obj throws
        /// NullReferenceException at GetType.
        /// </summary>
        static public void SetCellValue(ICell cell, object obj)
        {

            // The test uses exact type equality, so subclasses and other numeric types fall
            // through to the final ToString branch.
            if (obj.GetType() == typeof(int))
            {
                cell.SetCellValue((int)obj);
            }
            else if (obj.GetType() == typeof(double))
            {
                cell.SetCellValue((double)obj);
            }
            else if (obj.GetType() == typeof(IRichTextString))
            {
                cell.SetCellValue((IRichTextString)obj);
            }
            else if (obj.GetType() == typeof(string))
            {
                cell.SetCellValue(obj.ToString());
            }
            else if (obj.GetType() == typeof(DateTime))
            {
                cell.SetCellValue((DateTime)obj);
            }
            else if (obj.GetType() == typeof(bool))
            {
                cell.SetCellValue((bool)obj);
            }
            else
            {
                // Example: 1.5f is stored as the text "1.5", not as a number.
                cell.SetCellValue(obj.ToString());
            }
        }
        /// <summary>
        /// Times a full NPOI read of the first sheet and shows the elapsed milliseconds. Each cell
        /// is converted to a string and discarded. The time covers opening, parsing and the cell
        /// walk. On an error, for example a missing cell inside a row, only the error message is
        /// shown.
        /// </summary>
        static public void RTest(string filePath)
        {
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start(); //  开始监视代码运行时间

            IWorkbook wk = null;
            string extension = System.IO.Path.GetExtension(filePath);
            try
            {
                FileStream fs = System.IO.File.OpenRead(filePath);
                if (extension.Equals(".xls"))
                {
                    wk = new HSSFWorkbook(fs);
                }
                else
                {
                    wk = new XSSFWorkbook(fs);
                }
                fs.Close();
                //读取

                ISheet sheet = wk.GetSheetAt(0);
                IRow headerRow = sheet.GetRow(0);

                //读取数据
                for (int rowIndex = 0; rowIndex <= sheet.LastRowNum; rowIndex++)
                {
                    headerRow = sheet.GetRow(rowIndex);
                    if (headerRow != null)
                    {
                        for (int j = 0; j < headerRow.LastCellNum; j++)
                        {
                            (headerRow.GetCell(j)).ToString();
                        }
                    }
                }

                stopWatch.Stop(); //  停止监视
                // comboboxStyle chooses the message language: false shows the Chinese text and
                // true the English one.
                if(!Parameter.comboboxStyle)
                {
                    System.Windows.Forms.MessageBox.Show("总耗时：" + stopWatch.ElapsedMilliseconds.ToString() + "ms");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Time consuming：" + stopWatch.ElapsedMilliseconds.ToString() + "ms");
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Times building a 1000 by 1000 sheet of integers and writing it to filePath, then shows
        /// the elapsed milliseconds. Cell (r, c) holds c. Only the file write is inside the try.
        /// For ".xls", whose rows hold 256 columns, CreateCell throws while the sheet is being
        /// built, and that exception reaches the caller with no message shown.
        /// </summary>
        static public void WTest(string filePath)
        {
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start(); //  开始监视代码运行时间


            IWorkbook workbook;

            if (System.IO.Path.GetExtension(filePath).Equals(".xls"))
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                workbook = new XSSFWorkbook();
            }

            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            cellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            cellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            cellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            cellStyle.WrapText = true;

            ICellStyle cellStyle2 = workbook.CreateCellStyle();
            IFont font2 = workbook.CreateFont();
            font2.FontName = "楷体";
            font2.Color = NPOI.HSSF.Util.HSSFColor.Red.Index;
            font2.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Normal;
            cellStyle2.SetFont(font2);

            ICellStyle dateStyle = workbook.CreateCellStyle();
            dateStyle.Alignment = HorizontalAlignment.Left;
            dateStyle.VerticalAlignment = VerticalAlignment.Center;
            IDataFormat format = workbook.CreateDataFormat();
            dateStyle.DataFormat = format.GetFormat("yyyy-MM-dd HH:mm:ss");

            ISheet sheet = workbook.CreateSheet("Sheet0");
            int[] columnWidth = new int[] { 10, 10, 10, 10 };
            for (int columnNum = 0; columnNum < columnWidth.Length; columnNum++)
            {
                sheet.SetColumnWidth(columnNum, 256 * columnWidth[columnNum]);
            }

            // Holds 0 to 999. Every row is written from this same list.
            List<int>  List = new List<int>();
            List.Clear();
            for (int rowIndex = 0; rowIndex < 1000; rowIndex++)
            {
                List.Add(rowIndex);
            }

            // One million cells are created in memory before anything is written to disk.
            for (int rowIndex = 0; rowIndex < 1000; rowIndex++)
            {
                IRow row = sheet.CreateRow(rowIndex);

                for (int colIndex = 0; colIndex < List.Count; colIndex++)
                {
                    ICell cell = row.CreateCell(colIndex);
                    object obj = List[colIndex];
                    SetCellValue(cell, List[colIndex]);
                    if (obj.GetType() == typeof(DateTime))
                    {
                        cell.CellStyle = dateStyle;
                    }
                }
            }


            try
            {
                // Creates or replaces the file. A failure here is shown in a message box, and the
                // timing message still follows.
                FileStream file = System.IO.File.Create(filePath);
                workbook.Write(file);
                file.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            stopWatch.Stop(); //  停止监视

            // Same language switch as RTest. The elapsed time covers building the sheet as well as
            // writing it.
            if(!Parameter.comboboxStyle)
            {
                System.Windows.Forms.MessageBox.Show("总耗时：" + stopWatch.ElapsedMilliseconds.ToString() + "ms");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Time consuming：" + stopWatch.ElapsedMilliseconds.ToString() + "ms");
            }
        }
    }
}
