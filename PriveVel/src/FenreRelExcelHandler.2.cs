/*
 * Moves data between Excel workbooks and the program's plotting state in two independent ways. The
 * instance path drives Excel over COM: OpenFile starts an Excel process, opens or creates a
 * workbook, and caches the process, workbook, active sheet and used range in fields. ReadFromFile,
 * WriteRowToFile, CreateChart and Save then work on those fields, and CloseFile releases them and
 * restores the thread culture, so OpenFile must come first and CloseFile last. The static COM
 * methods CreateExcelFile, the many-argument WriteToExcel and getColumnDB each start and quit
 * their own Excel process and share one 19-column sheet layout. The static NPOI methods
 * WriteToExcel(filePath) and ReadFromExcelFile write the series and settings held in
 * LanleRia.Parameter as "#"-terminated rows and read them back; RTest and WTest time a plain read
 * and write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.XSSF.UserModel;
using LanleRia;
using System.Diagnostics;
using System.Threading;
using System.Globalization;

namespace PriveVel
{
    public class FenreRelExcelHandler
    {
        public class ZeroExcelHandlerException : Exception
        {
            public ZeroExcelHandlerException(string message) : base(message) { }
        }
        /// <summary>
        /// Excel process started by OpenFile or ConvertCsvToXls; CloseFile quits it, releases it
        /// and sets the field back to null.
        /// </summary>
        private Excel.Application m_ExcelApp = null;
        private Excel.Workbook m_WorkBook = null;
        private Excel.Worksheet m_WorkSheet = null;
        /// <summary>
        /// Used range captured when the file was opened; ReadFromFile walks this range, so its size
        /// is fixed at open time.
        /// </summary>
        private Excel.Range m_FileUsedRange = null;
        /// <summary>
        /// Path given to OpenFile; Save writes the workbook back to it, which also applies when
        /// OpenFile created a new workbook because the file did not exist.
        /// </summary>
        private string m_FilePath = "";
        /// <summary>
        /// Thread culture as it was before OpenFile possibly switched it to Hebrew; CloseFile puts
        /// it back when it is set.
        /// </summary>
        private CultureInfo m_CultInfo;

        /// <summary>
        /// Opens filePath in a new Excel process, or creates a blank workbook if the file does not
        /// exist, and caches the workbook, its active sheet and that sheet's used range for the
        /// other instance methods.
        /// </summary>
        public void OpenFile(string filePath,bool readOnly, bool openApp, bool isHebrewFormat = false/*if language is set to hebrew openfiles in current language format*/)
        {
            m_FilePath = filePath;
            // Saved before any switch so CloseFile can restore the caller's culture afterwards.
            m_CultInfo = Thread.CurrentThread.CurrentCulture;
            if (isHebrewFormat)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("he-IL");
                
            }
            m_ExcelApp = new Excel.Application();
            if (openApp == true)
            {
                m_ExcelApp.Visible = true;
            }
            // With alerts off Excel does not stop on dialogs, such as the overwrite prompt that
            // Save's SaveAs would otherwise raise.
            m_ExcelApp.DisplayAlerts = false;
            if (File.Exists(filePath))
            {
                try
                {
                    // readOnly is passed through; the other arguments are fixed. If Open throws,
                    // the exception is swallowed and m_WorkBook keeps its previous value, null
                    // after a CloseFile, so the ActiveSheet access below fails instead.
                    m_WorkBook = m_ExcelApp.Workbooks.Open(filePath, 0, readOnly, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                // A blank workbook is not written anywhere until Save stores it under m_FilePath.
                m_WorkBook = m_ExcelApp.Workbooks.Add(System.Reflection.Missing.Value);
            }
            // Only the active sheet is cached; every instance read and write goes to that one
            // sheet.
            m_WorkSheet = (Excel.Worksheet)m_WorkBook.ActiveSheet;
            m_FileUsedRange = m_WorkSheet.UsedRange;
        }

        /// <summary>
        /// Opens filePath in a new Excel process and saves it next to the source with the extension
        /// replaced, e.g. "C:\data\log.csv" becomes "C:\data\log.xls". It reuses the instance
        /// fields, so it should not be called while another file is open through OpenFile.
        /// </summary>
        public void ConvertCsvToXls(string filePath)
        {
            try
            {
                m_ExcelApp = new Excel.Application();
                try
                {
                    // An open failure is swallowed here; the SaveAs below then fails on a null
                    // workbook and the finally block still closes Excel.
                    m_WorkBook = m_ExcelApp.Workbooks._Open(filePath);
                }
                catch (Exception ex)
                { };
                // Everything after the last dot is replaced; a path with no dot gives -1, which
                // makes Substring throw ArgumentOutOfRangeException.
                int i = filePath.LastIndexOf(".");
                string leftPath = filePath.Substring(0, i);
                m_WorkBook.SaveAs(leftPath + ".xls", Excel.XlFileFormat.xlWorkbookNormal);
            }
            finally
            {
                // Runs on success and on failure, so the Excel process is closed either way; it
                // also restores any culture saved by an earlier OpenFile.
                CloseFile();
            }
        }


        /// <summary>
        /// Releases the COM objects in order: used range, workbook, application, worksheet. Each
        /// step is guarded by a null check, so calling this with nothing open only restores the
        /// culture.
        /// </summary>
        public void CloseFile()
        {
            if (m_FileUsedRange != null)
            {
                releaseObject(m_FileUsedRange);
            }
            if (m_WorkBook != null)
            {
                try
                {
                    // SaveChanges is false, so edits not yet written by Save are discarded.
                    m_WorkBook.Close(false,false,false);
                }
                catch (Exception ex)
                {
                }
                releaseObject(m_WorkBook);
                m_WorkBook = null;
            }

            if (m_ExcelApp != null)
            {
                try
                {
                    // A failing Quit is ignored so that the release and the GC pass still run.
                    m_ExcelApp.Quit();
                }
                catch (Exception ex)
                {
                    ;
                }
                releaseObject(m_ExcelApp);
                m_ExcelApp = null;
                // Collecting after the last release lets the runtime finalize the COM wrappers,
                // which lets the Excel process end.
                GC.Collect();
            }
			if(m_WorkSheet!=null)
			{
				releaseObject(m_WorkSheet);
			}

			if (m_CultInfo!=null)
			{
				Thread.CurrentThread.CurrentCulture = m_CultInfo;
			}


        }

        /// <summary>
        /// SaveAs to the stored path writes the workbook there, replacing an existing file without
        /// a prompt because alerts were turned off in OpenFile.
        /// </summary>
        public void Save()
        {
            try
            {
                m_WorkBook.SaveAs(m_FilePath);
            }
            catch (Exception ex)
            {
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Returns one ArrayList per used-range row, each holding that row's Value2 per used-range
        /// column. Value2 gives raw values: numbers and dates as doubles, text as strings, empty
        /// cells as null. Cells are indexed relative to the used range, so with a used range of
        /// B3:C4, Cells[1,1] is B3 and the result is two rows of two values.
        /// </summary>
        public ArrayList ReadFromFile()
        {
            ArrayList ListOfRows = new ArrayList();

            try
            {
                // x is zero-based and cell indexes are one-based, hence x + 1 below.
                for (int x = 0; x < m_FileUsedRange.Rows.Count; x++)
                {
                    ArrayList ListOfRowData = new ArrayList();
                    for (int y = 1; y <= m_FileUsedRange.Columns.Count; y++)
                    {
                        ListOfRowData.Add((m_FileUsedRange.Cells[x + 1, y] as Excel.Range).Value2);
                   }
                    ListOfRows.Add(ListOfRowData);
                }
            }
            catch (Exception ex)
            {
                // On any failure Excel is quit before the exception is rethrown, so the instance
                // cannot be used again without a new OpenFile.
                m_ExcelApp.Quit();
                throw;
            }

            return ListOfRows;
        }


        /// <summary>
        /// Writes the strings of rowList into the cached sheet, starting at column A of the
        /// zero-based rowIndex; rowIndex 0 with ["a","b"] fills A1 and B1. Cells are absolute on
        /// the sheet, not relative to the used range, and nothing reaches disk until Save.
        /// </summary>
        public void WriteRowToFile(List<string> rowList, int rowIndex)
        {
            for (int i = 0; i < rowList.Count; ++i)
            {
                m_WorkSheet.Cells[rowIndex + 1, i + 1] = rowList[i];
            }
        }


        /// <summary>
        /// Drops one reference count of the COM wrapper and swallows any error. Setting obj to null
        /// only clears the local parameter, so callers null their own fields.
        /// </summary>
        private void releaseObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch
            {
                obj = null;
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Uses the process created by OpenFile; calling it first fails on a null application.
        /// </summary>
        public void OpenApp()
        {
            m_ExcelApp.Visible = true;
        }

        /// <summary>
        /// Adds a line chart to the cached sheet at left 100 and top 20 points, 300 by 300 points
        /// in size. The source range spans the two cell addresses with one series per column, so
        /// "A1" and "B10" give two series of ten points.
        /// </summary>
        public void CreateChart(string rangeStart, string rangeEnd)
        {
            Excel.ChartObjects xlCharts = (Excel.ChartObjects)m_WorkSheet.ChartObjects(Type.Missing);
            Excel.ChartObject myChart = (Excel.ChartObject)xlCharts.Add(100, 20, 300, 300);
            Excel.Chart chartPage = myChart.Chart;
            chartPage.ChartType = Excel.XlChartType.xlLine;
            Excel.Range range1 = m_WorkSheet.get_Range(rangeStart, rangeEnd);
            chartPage.SetSourceData(range1, Excel.XlRowCol.xlColumns);
        }

        /// <summary>
        /// Creates a new workbook in a hidden Excel process, writes the 19 strings into row 1 from
        /// column A to column S, and saves it as FileName. This is the header row of the layout
        /// that the many-argument WriteToExcel fills and getColumnDB reads back.
        /// </summary>
        public static void CreateExcelFile(string FileName, string s1,
         string s2,
         string s3,
         string s4,
         string s5,
         string s6,
         string s7,
         string s8,
         string s9,
         string s10,
         string s11,
         string s12,
         string s13,
         string s14,
         string s15,
         string s16,
         string s17,
         string s18,
         string s19)
        {
            object missObj = System.Reflection.Missing.Value;
            Excel.Application oXL = new Excel.Application();
            oXL.Visible = false;
            Excel.Workbook oWB = oXL.Workbooks.Add(missObj);
            Excel.Worksheet oSheet = (Excel.Worksheet)oWB.Sheets.get_Item(1);
            oSheet.Name = "Sheet1";
            oSheet.Cells[1, 1] = s1;
            oSheet.Cells[1, 2] = s2;
            oSheet.Cells[1, 3] = s3;
            oSheet.Cells[1, 4] = s4;
            oSheet.Cells[1, 5] = s5;
            oSheet.Cells[1, 6] = s6;
            oSheet.Cells[1, 7] = s7;
            oSheet.Cells[1, 8] = s8;
            oSheet.Cells[1, 9] = s9;
            oSheet.Cells[1, 10] = s10;
            oSheet.Cells[1, 11] = s11;
            oSheet.Cells[1, 12] = s12;
            oSheet.Cells[1, 13] = s13;
            oSheet.Cells[1, 14] = s14;
            oSheet.Cells[1, 15] = s15;
            oSheet.Cells[1, 16] = s16;
            oSheet.Cells[1, 17] = s17;
            oSheet.Cells[1, 18] = s18;
            oSheet.Cells[1, 19] = s19;
            // The sheet's SaveAs writes the whole workbook; the Close below then passes false
            // because everything is already on disk.
            oSheet.SaveAs(FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing);
            oWB.Close(false, Type.Missing, Type.Missing);
            oXL.Quit();
        }

        public static void WriteToExcel(string excelName,
        List<double> xList, List<double> yList, List<double> xList2, List<double> yList2, List<double> xList3, List<double> yList3, List<double> xList4, List<double> yList4,
     int com_RecordingPeriod,
                    int com_RecordingGapCanWrite,
                    int com_sort,
                    int com_Single,
                    int CBOX_TriggerType,
                    int com_TriggerPosition,
                    string TBOX_TriggerValue,
                    string pNameDes1,
                    string pNameDes2,
                    string pNameDes3,
                    string pNameDes4)
        {
            object missObj = System.Reflection.Missing.Value;
            Excel.Application oXL = new Excel.Application();
            oXL.Visible = false;
            Excel.Workbook oWB = oXL.Workbooks.Open(excelName, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj);
            Excel.Worksheet oSheet = (Excel.Worksheet)oWB.Worksheets.get_Item(1);
            oSheet.Activate();
            // Columns 9 to 14 here are the ones getColumnDB parses as integers into choiceIndex[0]
            // to [5].
            oSheet.Cells[2, 9] = com_RecordingPeriod;
            oSheet.Cells[2, 10] = com_RecordingGapCanWrite;
            oSheet.Cells[2, 11] = com_sort;
            oSheet.Cells[2, 12] = com_Single;
            oSheet.Cells[2, 13] = CBOX_TriggerType;
            oSheet.Cells[2, 14] = com_TriggerPosition;
            oSheet.Cells[2, 15] = TBOX_TriggerValue;
            oSheet.Cells[2, 16] = pNameDes1;
            oSheet.Cells[2, 17] = pNameDes2;
            oSheet.Cells[2, 18] = pNameDes3;
            oSheet.Cells[2, 19] = pNameDes4;
            // Each loop runs over the x list and reads the y list at the same index, so a y list
            // shorter than its x list throws ArgumentOutOfRangeException. For example xList [0.1,
            // 0.2] goes to A2 and A3, and yList to B2 and B3.
            for (int i = 0; i < xList.Count; i++)
            {
                oSheet.Cells[i + 2, 1] = xList[i];
                oSheet.Cells[i + 2, 2] = yList[i];
            }
            for (int i = 0; i < xList2.Count; i++)
            {
                oSheet.Cells[i + 2, 3] = xList2[i];
                oSheet.Cells[i + 2, 4] = yList2[i];
            }
            for (int i = 0; i < xList3.Count; i++)
            {
                oSheet.Cells[i + 2, 5] = xList3[i];
                oSheet.Cells[i + 2, 6] = yList3[i];
            }
            for (int i = 0; i < xList4.Count; i++)
            {
                oSheet.Cells[i + 2, 7] = xList4[i];
                oSheet.Cells[i + 2, 8] = yList4[i];
            }
            // Save writes back to the file that was opened, so the file keeps its name and format.
            oWB.Save();
            oWB.Close(false, Type.Missing, Type.Missing);
            oWB = null;
            oXL.Quit();
        }


        /// <summary>
        /// Reads the layout written by the many-argument WriteToExcel back into LanleRia.Parameter.
        /// The column arguments give the sheet column of each field: column1 to column8 for the
        /// four x/y series, column9 to column14 for the integer settings, column15 for the trigger
        /// value and column16 to column19 for the four labels. Series values are appended to the
        /// existing lists, which this method does not clear.
        /// </summary>
        public static void getColumnDB(string ExcelName,
                                    int column1,
                                    int column2,
                                    int column3,
                                    int column4,
                                    int column5,
                                    int column6,
                                    int column7,
                                    int column8,
                                    int column9,
                                    int column10,
                                    int column11,
                                    int column12,
                                    int column13,
                                    int column14,
                                    int column15,
                                    int column16,
                                    int column17,
                                    int column18,
                                    int column19
        )
        {
            //先定义一个excel实例
            Excel.Application oXL = new Excel.Application();
            object missObj = System.Reflection.Missing.Value;
            //打开excel文件，返回一个workbook
            Excel.Workbook oWB = oXL.Workbooks.Open(ExcelName, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj, missObj);
            //获得某个sheet页
            Excel.Worksheet oSheet = (Excel.Worksheet)oWB.Worksheets[1];
            //获得该文件的行数
            int iRows;
            // The used-range row count serves as the last data row, which matches the sheet row
            // number because the layout starts with a header in row 1.
            iRows = oSheet.UsedRange.Rows.Count;
            //获得该文件的列数
            int iColumns;
            iColumns = oSheet.UsedRange.Columns.Count;

            // All six locals refer to the same shared choiceIndex array, so each assignment below
            // writes one slot of it, index 0 to 5.
            int[] choices0 = LanleRia.Parameter.choiceIndex;
            int idx0 = 0;
            // Text is the displayed cell text; an empty cell or one shown with decimals makes
            // int.Parse throw FormatException, and nothing here catches it.
            choices0[idx0] = int.Parse(oSheet.Cells[2, column9].Text.ToString());

            int[] choices1 = LanleRia.Parameter.choiceIndex;
            int idx1 = 1;
            choices1[idx1] = int.Parse(oSheet.Cells[2, column10].Text.ToString());

            int[] choices2 = LanleRia.Parameter.choiceIndex;
            int idx2 = 2;
            choices2[idx2] = int.Parse(oSheet.Cells[2, column11].Text.ToString());

            int[] choices3 = LanleRia.Parameter.choiceIndex;
            int idx3 = 3;
            choices3[idx3] = int.Parse(oSheet.Cells[2, column12].Text.ToString());

            int[] choices4 = LanleRia.Parameter.choiceIndex;
            int idx4 = 4;
            choices4[idx4] = int.Parse(oSheet.Cells[2, column13].Text.ToString());

            int[] choices5 = LanleRia.Parameter.choiceIndex;
            int idx5 = 5;
            choices5[idx5] = int.Parse(oSheet.Cells[2, column14].Text.ToString());

            // Trigger value and labels are stored as the displayed text, with no parsing.
            LanleRia.Parameter.triggerValue = oSheet.Cells[2, column15].Text.ToString();

            LanleRia.Parameter.pNameDes[0] = oSheet.Cells[2, column16].Text.ToString();

            LanleRia.Parameter.pNameDes[1] = oSheet.Cells[2, column17].Text.ToString();

            LanleRia.Parameter.pNameDes[2] = oSheet.Cells[2, column18].Text.ToString();

            LanleRia.Parameter.pNameDes[3] = oSheet.Cells[2, column19].Text.ToString();


            //首先判断是否为空，然后再进行数据插入操作
            if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length < 1 && LanleRia.Parameter.pNameDes[2].Length < 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
            {
                // A label counts as present when it is longer than one character and as absent
                // when empty; a label of exactly one character matches none of the four cases,
                // which leaves pNameNum unchanged and reads no data. Labels "ch1","ch2","",""
                // select the two-series case and read columns column1 to column4.
                LanleRia.Parameter.pNameNum = 1;
                for (int i = 2; i <= iRows; i++)
                {
                    String a1 = oSheet.Cells[i, column1].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew2.Add(Convert.ToDouble(a1));//x轴数据

                    String a2 = oSheet.Cells[i, column2].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew2.Add(Convert.ToDouble(a2));//y轴数据      
                }
            }
            if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length < 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
            {
                LanleRia.Parameter.pNameNum = 2;
                for (int i = 2; i <= iRows; i++)
                {
                    String a1 = oSheet.Cells[i, column1].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew2.Add(Convert.ToDouble(a1));//x轴数据

                    String a2 = oSheet.Cells[i, column2].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew2.Add(Convert.ToDouble(a2));//y轴数据 

                    String a3 = oSheet.Cells[i, column3].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew3.Add(Convert.ToDouble(a3));//x轴数据      

                    String a4 = oSheet.Cells[i, column4].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew3.Add(Convert.ToDouble(a4));//y轴数据         
                }
            }
            if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length > 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
            {
                LanleRia.Parameter.pNameNum = 3;
                for (int i = 2; i <= iRows; i++)
                {
                    String a1 = oSheet.Cells[i, column1].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew2.Add(Convert.ToDouble(a1));//x轴数据

                    String a2 = oSheet.Cells[i, column2].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew2.Add(Convert.ToDouble(a2));//y轴数据 

                    String a3 = oSheet.Cells[i, column3].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew3.Add(Convert.ToDouble(a3));//x轴数据      

                    String a4 = oSheet.Cells[i, column4].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew3.Add(Convert.ToDouble(a4));//y轴数据        

                    String a5 = oSheet.Cells[i, column5].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew4.Add(Convert.ToDouble(a5));//x轴数据      

                    String a6 = oSheet.Cells[i, column6].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew4.Add(Convert.ToDouble(a6));//y轴数据                       
                }
            }
            if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length > 1 && LanleRia.Parameter.pNameDes[3].Length > 1)
            {
                LanleRia.Parameter.pNameNum = 4;
                for (int i = 2; i <= iRows; i++)
                {
                    String a1 = oSheet.Cells[i, column1].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew2.Add(Convert.ToDouble(a1));//x轴数据

                    String a2 = oSheet.Cells[i, column2].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew2.Add(Convert.ToDouble(a2));//y轴数据 

                    String a3 = oSheet.Cells[i, column3].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew3.Add(Convert.ToDouble(a3));//x轴数据      

                    String a4 = oSheet.Cells[i, column4].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew3.Add(Convert.ToDouble(a4));//y轴数据        

                    String a5 = oSheet.Cells[i, column5].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew4.Add(Convert.ToDouble(a5));//x轴数据      

                    String a6 = oSheet.Cells[i, column6].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew4.Add(Convert.ToDouble(a6));//y轴数据         

                    String a7 = oSheet.Cells[i, column7].Text.ToString();
                    LanleRia.Parameter.xAxisDataNew5.Add(Convert.ToDouble(a7));//x轴数据      

                    String a8 = oSheet.Cells[i, column8].Text.ToString();
                    LanleRia.Parameter.yAxisDataNew5.Add(Convert.ToDouble(a8));//y轴数据                       
                }
            }
            // Closes without saving, so reading never changes the file.
            oWB.Close(false, Type.Missing, Type.Missing);
            oXL.Quit();
        }


        /// <summary>
        /// Reads the file written by WriteToExcel(filePath) with NPOI and restores the series,
        /// settings and labels into LanleRia.Parameter, appending to the series lists. Any
        /// exception is shown in a message box, leaving readOK unchanged and the lists possibly
        /// partly filled.
        /// </summary>
        public static void ReadFromExcelFile(string filePath)
        {
            #region NPOI
            IWorkbook workbook = null;
            string fileExt = System.IO.Path.GetExtension(filePath);
            try
            {
                FileStream fileStream = File.OpenRead(filePath);
                // The comparison is case-sensitive, so only a lowercase ".xls" extension selects
                // HSSFWorkbook; any other extension goes to XSSFWorkbook.
                if (fileExt.Equals(".xls"))
                    //HSSFWorkbook，Excel2003之前的版本，NPOI中的实现类
                    workbook = new HSSFWorkbook(fileStream);
                else
                    //XSSFWorkbook,Excel2007之后的版本，NPOI中的实现类
                    workbook = new XSSFWorkbook(fileStream);
                fileStream.Close();


                ISheet sheet = workbook.GetSheetAt(0);
                IRow row = sheet.GetRow(0);
                int iCellnum = 0;
                int icol = 0;
                string strValue = "";
                // icol is the index of the field being read and counts the "#" markers seen so far
                // across all rows. Each row holds one field followed by its marker, so row 0 fills
                // field 0, row 1 fills field 1, and so on.
                for (int i = 0; i <= sheet.LastRowNum; i++)
                {
                    row = sheet.GetRow(i);//IRow接口中的方法，用于得到指定序号行的对象
                    if (row == null) continue;
                    for (int j = 0; j < row.LastCellNum; j++)
                    {
                        // A missing cell in the middle of a row makes GetCell return null and
                        // ToString throw, which ends the read in the catch below.
                        strValue = row.GetCell(j).ToString();//IRow接口中的方法，用于得到指定序号列的对象
                        // Whichever cell is last in the row is taken as the "#" marker without
                        // checking its text; it is skipped and moves reading on to the next field.
                        // A row of "1.5","2.5","#" adds 1.5 and 2.5 to xAxisDataNew2 and raises
                        // icol to 1.
                        if (j == row.LastCellNum - 1)
                        {
                            icol += 1;
                            continue;
                        }
                        if (icol == 0)
                        {
                            LanleRia.Parameter.xAxisDataNew2.Add(double.Parse(strValue));//x轴数据1
                        }
                        else if (icol == 1)
                        {
                            LanleRia.Parameter.yAxisDataNew2.Add(double.Parse(strValue));//y轴数据1
                        }
                        else if (icol == 2)
                        {
                            LanleRia.Parameter.xAxisDataNew3.Add(double.Parse(strValue));//x轴数据2
                        }
                        else if (icol == 3)
                        {
                            LanleRia.Parameter.yAxisDataNew3.Add(double.Parse(strValue));//y轴数据2
                        }
                        else if (icol == 4)
                        {
                            LanleRia.Parameter.xAxisDataNew4.Add(double.Parse(strValue));//x轴数据3
                        }
                        else if (icol == 5)
                        {
                            LanleRia.Parameter.yAxisDataNew4.Add(double.Parse(strValue));//y轴数据3
                        }
                        else if (icol == 6)
                        {
                            LanleRia.Parameter.xAxisDataNew5.Add(double.Parse(strValue));//x轴数据4
                        }
                        else if (icol == 7)
                        {
                            LanleRia.Parameter.yAxisDataNew5.Add(double.Parse(strValue));//y轴数据4
                        }
                        else if (icol == 8)
                        {
                            // Field 8 is the writer's row 8, which holds choiceIndex[0] and
                            // osciTimes, so both values are added to osciList1 and choiceIndex[0]
                            // itself is not restored.
                            LanleRia.Parameter.osciList1.Add(Convert.ToDouble(strValue));
                        }
                        else if (icol == 9)
                        {
                            // Fields 9 to 13 restore choiceIndex[1] to [5]; int.Parse throws on
                            // text that is not an integer.
                            LanleRia.Parameter.choiceIndex[1] = int.Parse(strValue);//min limit
                        }
                        else if (icol == 10)
                        {
                            LanleRia.Parameter.choiceIndex[2] = int.Parse(strValue);//max limit
                        }
                        else if (icol == 11)
                        {
                            LanleRia.Parameter.choiceIndex[3] = int.Parse(strValue);//min range
                        }
                        else if (icol == 12)
                        {
                            LanleRia.Parameter.choiceIndex[4] = int.Parse(strValue);//max range
                        }
                        else if (icol == 13)
                        {
                            LanleRia.Parameter.choiceIndex[5] = int.Parse(strValue);//触发信号
                        }
                        else if (icol == 14)
                        {
                            LanleRia.Parameter.triggerValue = strValue;//触发电压
                        }
                        else if (icol == 15)
                        {
                            LanleRia.Parameter.pNameDes[0] = strValue;//labelBox1
                        }
                        else if (icol == 16)
                        {
                            LanleRia.Parameter.pNameDes[1] = strValue;//labelBox2
                        }
                        else if (icol == 17)
                        {
                            LanleRia.Parameter.pNameDes[2] = strValue;//labelBox3
                        }
                        else if (icol == 18)
                        {
                            LanleRia.Parameter.pNameDes[3] = strValue;//labelBox4
                        }
                    }
                }
                // Same label rule as getColumnDB: present means longer than one character, absent
                // means empty, and a one-character label leaves pNameNum unchanged.
                if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length < 1 && LanleRia.Parameter.pNameDes[2].Length < 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
                {
                    LanleRia.Parameter.pNameNum = 1;
                }
                if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length < 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
                {
                    LanleRia.Parameter.pNameNum = 2;
                }
                if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length > 1 && LanleRia.Parameter.pNameDes[3].Length < 1)
                {
                    LanleRia.Parameter.pNameNum = 3;
                }
                if (LanleRia.Parameter.pNameDes[0].Length > 1 && LanleRia.Parameter.pNameDes[1].Length > 1 && LanleRia.Parameter.pNameDes[2].Length > 1 && LanleRia.Parameter.pNameDes[3].Length > 1)
                {
                    LanleRia.Parameter.pNameNum = 4;
                }
                // Set only after every row was read without an exception.
                LanleRia.Parameter.readOK = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Writes the four x/y series and the settings from LanleRia.Parameter into a new workbook
        /// at filePath, one field per row with a "#" marker after its values. Rows 0 to 7 hold the
        /// series as x1, y1, x2, y2, x3, y3, x4, y4; rows 8 to 18 hold the settings, trigger value
        /// and labels, in the order ReadFromExcelFile expects.
        /// </summary>
        public static void WriteToExcel(string filePath)
        {
            int count = 0;

            #region NPOI
            IWorkbook workbook;
            string fileExt = System.IO.Path.GetExtension(filePath);
            // Case-sensitive: only a lowercase ".xls" extension produces the older binary format,
            // which caps rows at 256 columns.
            if (fileExt.Equals(".xls"))
            {
                //HSSFWorkbook，Excel2003之前的版本，NPOI中的实现类
                workbook = new HSSFWorkbook();
            }
            else
            {
                //XSSFWorkbook,Excel2007之后的版本，NPOI中的实现类
                workbook = new XSSFWorkbook();
            }
            ICellStyle style1 = workbook.CreateCellStyle();
            style1.Alignment = HorizontalAlignment.Left;
            style1.VerticalAlignment = VerticalAlignment.Center;
            style1.BorderBottom = BorderStyle.Thin;
            style1.BorderLeft = BorderStyle.Thin;
            style1.BorderRight = BorderStyle.Thin;
            style1.BorderTop = BorderStyle.Thin;
            style1.WrapText = true;

            ICellStyle cellStyle = workbook.CreateCellStyle();
            IFont font = workbook.CreateFont();
            font.FontName = "楷体";
            font.Color = HSSFColor.Black.Index;
            font.Boldweight = (short)FontBoldWeight.Normal;
            cellStyle.SetFont(font);
            cellStyle.FillForegroundColor = HSSFColor.White.Index;
            cellStyle.FillPattern = FillPattern.SolidForeground;
            cellStyle.FillBackgroundColor = HSSFColor.White.Index;
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            ICellStyle cellStyle1 = workbook.CreateCellStyle();
            cellStyle1.Alignment = HorizontalAlignment.Left;
            cellStyle1.VerticalAlignment = VerticalAlignment.Center;

            IDataFormat dataFormatCustom = workbook.CreateDataFormat();
            cellStyle1.DataFormat = dataFormatCustom.GetFormat("yyyy-MM-dd HH:mm:ss");

            //定义一个表
            ISheet sheet = workbook.CreateSheet("Sheet0");

            // Column width is in 1/256 of a character, so 256 * 10 makes columns A to D ten
            // characters wide.
            int[] widths = new int[] { 10, 10, 10, 10 };
            for (int i = 0; i < widths.Length; i++)
            {
                sheet.SetColumnWidth(i, 256 * widths[i]);
            }

            // x and y counts are taken separately, so each row gets its own marker position even
            // when a pair has different lengths.
            int countNum1 = LanleRia.Parameter.m_xAxisDataList1.Count;
            int countNum2 = LanleRia.Parameter.m_xAxisDataList2.Count;
            int countNum3 = LanleRia.Parameter.m_xAxisDataList3.Count;
            int countNum4 = LanleRia.Parameter.m_xAxisDataList4.Count;

            int countID1 = LanleRia.Parameter.m_yAxisDataList1.Count;
            int countID2 = LanleRia.Parameter.m_yAxisDataList2.Count;
            int countID3 = LanleRia.Parameter.m_yAxisDataList3.Count;
            int countID4 = LanleRia.Parameter.m_yAxisDataList4.Count;

            try
            {
                IRow rowxData1 = sheet.CreateRow(0);
                for (int i = 0; i < countNum1; i++)
                {
                    ICell cell3 = rowxData1.CreateCell(i);
                    SetCellValue(cell3, LanleRia.Parameter.m_xAxisDataList1[i]);
                }
                // The "#" goes at index count, right after the last value. With an empty list the row
                // holds only "#", which the reader skips while still advancing to the next field, so
                // the alignment of the later rows holds. An .xls row has 256 columns, so a series of
                // 256 or more values makes CreateCell throw, reported as a failed write below.
                SetCellValue(rowxData1.CreateCell(countNum1), "#");

                IRow rowyData1 = sheet.CreateRow(1);
                for (int i = 0; i < countID1; i++)
                {
                    ICell cell3 = rowyData1.CreateCell(i);
                    SetCellValue(cell3, LanleRia.Parameter.m_yAxisDataList1[i]);
                }
                SetCellValue(rowyData1.CreateCell(countID1), "#");


                IRow rowxData2 = sheet.CreateRow(2);
                for (int i = 0; i < countNum2; i++)
                {
                    ICell cell3 = rowxData2.CreateCell(i);
                    SetCellValue(cell3, LanleRia.Parameter.m_xAxisDataList2[i]);
                }
                SetCellValue(rowxData2.CreateCell(countNum2), "#");

                IRow rowyData2 = sheet.CreateRow(3);
                for (int i = 0; i < countID2; i++)
                {
                    ICell cell3 = rowyData2.CreateCell(i);
                    SetCellValue(cell3, LanleRia.Parameter.m_yAxisDataList2[i]);
                }
                SetCellValue(rowyData2.CreateCell(countID2), "#");



                IRow rowxData3 = sheet.CreateRow(4);
                for (int i = 0; i < countNum3; i++)
                {
                    ICell cell3 = rowxData3.CreateCell(i);
                    SetCellValue(cell3, LanleRia.Parameter.m_xAxisDataList3[i]);
                }
                SetCellValue(rowxData3.CreateCell(countNum3), "#");

                IRow rowyData3 = sheet.CreateRow(5);
                for (int i = 0; i < countID3; i++)
                {
                    ICell cell3 = rowyData3.CreateCell(i);
                    SetCellValue(cell3, LanleRia.Parameter.m_yAxisDataList3[i]);
                }
                SetCellValue(rowyData3.CreateCell(countID3), "#");


                IRow rowxData4 = sheet.CreateRow(6);
                for (int i = 0; i < countNum4; i++)
                {
                    ICell cell3 = rowxData4.CreateCell(i);
                    SetCellValue(cell3, LanleRia.Parameter.m_xAxisDataList4[i]);
                }
                SetCellValue(rowxData4.CreateCell(countNum4), "#");

                IRow rowyData4 = sheet.CreateRow(7);
                for (int i = 0; i < countID4; i++)
                {
                    ICell cell3 = rowyData4.CreateCell(i);
                    SetCellValue(cell3, LanleRia.Parameter.m_yAxisDataList4[i]);
                }
                SetCellValue(rowyData4.CreateCell(countID4), "#");


                // Row 8 is the only settings row with two values before its marker; the reader
                // puts both into osciList1.
                IRow rowosciStep = sheet.CreateRow(8);
                ICell cell5 = rowosciStep.CreateCell(0);
                SetCellValue(cell5, LanleRia.Parameter.choiceIndex[0]);
                SetCellValue(rowosciStep.CreateCell(1), LanleRia.Parameter.osciTimes);
                SetCellValue(rowosciStep.CreateCell(2), "#");

                IRow rowosciMin = sheet.CreateRow(9);
                ICell cell6 = rowosciMin.CreateCell(0);
                SetCellValue(cell6, LanleRia.Parameter.choiceIndex[1]);
                SetCellValue(rowosciMin.CreateCell(1), "#");

                IRow rowosciMax = sheet.CreateRow(10);
                ICell cell7 = rowosciMax.CreateCell(0);
                SetCellValue(cell7, LanleRia.Parameter.choiceIndex[2]);
                SetCellValue(rowosciMax.CreateCell(1), "#");

                IRow rowosciRmin = sheet.CreateRow(11);
                ICell cell8 = rowosciRmin.CreateCell(0);
                SetCellValue(cell8, LanleRia.Parameter.choiceIndex[3]);
                SetCellValue(rowosciRmin.CreateCell(1), "#");

                IRow rowosciRmax = sheet.CreateRow(12);
                ICell cell9 = rowosciRmax.CreateCell(0);
                SetCellValue(cell9, LanleRia.Parameter.choiceIndex[4]);
                SetCellValue(rowosciRmax.CreateCell(1), "#");

                IRow rowosciTrigger = sheet.CreateRow(13);
                ICell cell10 = rowosciTrigger.CreateCell(0);
                SetCellValue(cell10, LanleRia.Parameter.choiceIndex[5]);
                SetCellValue(rowosciTrigger.CreateCell(1), "#");

                IRow rowosstriggerValue = sheet.CreateRow(14);
                ICell cell11 = rowosstriggerValue.CreateCell(0);
                // SetCellValue calls GetType on its argument, so a null trigger value or label throws
                // here, before anything is written to disk, and is reported as a failed write below.
                SetCellValue(cell11, LanleRia.Parameter.triggerValue);
                SetCellValue(rowosstriggerValue.CreateCell(1), "#");

                IRow rowosciLabel1 = sheet.CreateRow(15);
                ICell cell12 = rowosciLabel1.CreateCell(0);
                SetCellValue(cell12, LanleRia.Parameter.pNameDes[0]);
                SetCellValue(rowosciLabel1.CreateCell(1), "#");

                IRow rowosciLabel2 = sheet.CreateRow(16);
                ICell cell13 = rowosciLabel2.CreateCell(0);
                SetCellValue(cell13, LanleRia.Parameter.pNameDes[1]);
                SetCellValue(rowosciLabel2.CreateCell(1), "#");

                IRow rowosciLabel3 = sheet.CreateRow(17);
                ICell cell14 = rowosciLabel3.CreateCell(0);
                SetCellValue(cell14, LanleRia.Parameter.pNameDes[2]);
                SetCellValue(rowosciLabel3.CreateCell(1), "#");

                IRow rowosciLabel4 = sheet.CreateRow(18);
                ICell cell15 = rowosciLabel4.CreateCell(0);
                SetCellValue(cell15, LanleRia.Parameter.pNameDes[3]);
                SetCellValue(rowosciLabel4.CreateCell(1), "#");

                // File.Create replaces any existing file. The workbook is built in memory first,
                // so a failure in any earlier step leaves an existing file untouched.
                FileStream fileStream1 = File.Create(filePath);
                workbook.Write(fileStream1);
                fileStream1.Close();
                // Set only after the file was written and closed.
                LanleRia.Parameter.resetStatus = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "提示");
            }
            #endregion
        }


        /// <summary>
        /// Picks the NPOI setter from the exact runtime type of obj. Types not listed, such as
        /// float or long, fall to the last branch and are stored as text, so 3.5f becomes the
        /// string cell "3.5" rather than a number.
        /// </summary>
        public static void SetCellValue(ICell cell, Object obj)
        {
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
                cell.SetCellValue(obj.ToString());
            }
        }

        /// <summary>
        /// Times a full read of the first sheet: it visits every cell of every row through ToString
        /// and discards the values, then shows the elapsed milliseconds. Any exception, including a
        /// null cell inside a row, shows its message and no timing.
        /// </summary>
        public static void RTest(string filePath)
        {
            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();//用来计算程序运行效率
            watch.Start();
            #region NPOI
            IWorkbook workbook = null;
            string fileExt = System.IO.Path.GetExtension(filePath);
            try
            {
                FileStream fileStream = File.OpenRead(filePath);
                if (fileExt.Equals(".xls"))
                    //HSSFWorkbook，Excel2003之前的版本，NPOI中的实现类
                    workbook = new HSSFWorkbook(fileStream);
                else
                    //XSSFWorkbook,Excel2007之后的版本，NPOI中的实现类
                    workbook = new XSSFWorkbook(fileStream);
                fileStream.Close();


                ISheet sheet = workbook.GetSheetAt(0);
                IRow row = sheet.GetRow(0);
                int iCellnum = 0;
                // LastRowNum is the zero-based index of the last row, hence the inclusive bound;
                // rows that do not exist come back null and are skipped.
                for (int i = 0; i <= sheet.LastRowNum; i++)
                {
                    row = sheet.GetRow(i);//IRow接口中的方法，用于得到指定序号行的对象
                    if (row == null) continue;
                    for (int j = 0; j < row.LastCellNum; j++)
                    {
                        string strValue = row.GetCell(j).ToString();//IRow接口中的方法，用于得到指定序号列的对象

                    }
                }
                watch.Stop();  //计算结束
                MessageBox.Show("总耗时：" + watch.ElapsedMilliseconds + "ms");//将结果展示

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            #endregion
        }


        /// <summary>
        /// Times building and writing a 1000 by 1000 sheet in which each cell holds its own column
        /// index, from 0 to 999. Only the file write is inside the try, and the timing message is
        /// shown even after a failed write.
        /// </summary>
        public static void WTest(string filePath)
        {
            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();//用来计算程序运行效率
            watch.Start();

            #region NPOI
            IWorkbook workbook;
            string fileExt = System.IO.Path.GetExtension(filePath);
            if (fileExt.Equals(".xls"))
            {
                //HSSFWorkbook，Excel2003之前的版本，NPOI中的实现类
                workbook = new HSSFWorkbook();
            }
            else
            {
                //XSSFWorkbook,Excel2007之后的版本，NPOI中的实现类
                workbook = new XSSFWorkbook();
            }
            ICellStyle style1 = workbook.CreateCellStyle();
            style1.Alignment = HorizontalAlignment.Left;
            style1.VerticalAlignment = VerticalAlignment.Center;
            style1.BorderBottom = BorderStyle.Thin;
            style1.BorderLeft = BorderStyle.Thin;
            style1.BorderRight = BorderStyle.Thin;
            style1.BorderTop = BorderStyle.Thin;
            style1.WrapText = true;

            ICellStyle cellStyle = workbook.CreateCellStyle();
            IFont font = workbook.CreateFont();
            font.FontName = "楷体";
            font.Color = HSSFColor.Red.Index;
            font.Boldweight = (short)FontBoldWeight.Normal;
            cellStyle.SetFont(font);

            ICellStyle cellStyle1 = workbook.CreateCellStyle();
            cellStyle1.Alignment = HorizontalAlignment.Left;
            cellStyle1.VerticalAlignment = VerticalAlignment.Center;

            IDataFormat dataFormatCustom = workbook.CreateDataFormat();
            cellStyle1.DataFormat = dataFormatCustom.GetFormat("yyyy-MM-dd HH:mm:ss");
            //定义一个表
            ISheet sheet = workbook.CreateSheet("Sheet0");

            int[] widths = new int[] { 10, 10, 10, 10 };
            for (int i = 0; i < widths.Length; i++)
            {
                sheet.SetColumnWidth(i, 256 * widths[i]);
            }
            // The same 1000 values are written to every row, so row i, column j holds j.
            List<int> countNum = new List<int>();
            countNum.Clear();
            for (int i = 0; i < 1000; i++)
            {
                countNum.Add(i);
            }

            //循环写入行数
            for (int i = 0; i < 1000; i++)
            {
                // Rows in the .xls format stop at 256 columns, so only an .xlsx-style path can
                // hold the 1000 columns; with ".xls" CreateCell throws here, outside the try.
                IRow row = sheet.CreateRow(i);
                for (int j = 0; j < countNum.Count; j++)
                {
                    ICell cell3 = row.CreateCell(j);
                    object value = countNum[j];
                    SetCellValue(cell3, countNum[j]);
                    if (value.GetType() == typeof(DateTime))
                    {
                        cell3.CellStyle = cellStyle1;
                    }
                }
            }
            try
            {
                FileStream fileStream1 = File.Create(filePath);
                workbook.Write(fileStream1);//向打开的这个Excel文件中写入表并保存。  
                fileStream1.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            #endregion
            watch.Stop();  //计算结束
            MessageBox.Show("总耗时：" + watch.ElapsedMilliseconds + "ms");//将结果展示
        }
    }
}
