/*
 * A WPF user control for editing a graph file's chart list. It reads the file named in the text
 * box into the shared LoadedGraphsData store under the GraphParent key, mirrors the store's
 * ChartDataList titles in a list box, and lets the user add or remove charts and pick the chart
 * order. It notifies listeners through ChartDataLoaded and GetGraphData. GraphParent must be set
 * before any load, save, add or remove, because every access to the store is keyed by it.
 * Save-and-upload is a three-step handshake through m_FileToUploadParameters: the button handler,
 * then Save As, then Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Forms;
using System.Drawing;
using PriveVel;
using System.IO;

namespace OscilloscopeLibrary
{
    public partial class ChartListPropertiesHandler : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Values are cast to and from the combo box's SelectedIndex: Horizontal is 0, Vertical is
        /// 1 and Matrix is 2. The member order must match the order of the combo box items.
        /// </summary>
        public enum ChartsOrder
        {
            Horizontal,
            Vertical,
            Matrix,
        }


        /// <summary>
        /// Raised after a successful load, after adding or removing a chart, and after the order
        /// changes. The argument carries the current text of the file box.
        /// </summary>
        public event SimpleEvent ChartDataLoaded;
        /// <summary>
        /// Raised only by the Save button. Subscribers receive the file path from the text box.
        /// </summary>
        public event SimpleEvent GetGraphData;
        /// <summary>
        /// Set only by LoadChart. It tells the load handler that the load came from code, so the
        /// recording folder is deleted afterwards.
        /// </summary>
        bool m_IsLoadNotFromButton;

        /// <summary>
        /// The save buttons stay disabled until a load or InitCharts succeeds. A null upload target
        /// means no upload is pending.
        /// </summary>
        public ChartListPropertiesHandler()
        {
            InitializeComponent();
            BTN_Save.IsEnabled = false;
            BTN_SaveAs.IsEnabled = false;
            BTN_SaveAndUploadParam.IsEnabled = false;
            m_IsLoadNotFromButton = false;
            m_FileToUploadParameters = null;
        }

        /// <summary>
        /// Reads the file named in the text box into the store. It replaces the header, data
        /// sources and chart list, then refills the list box. ChartDataLoaded is raised only if
        /// nothing threw.
        /// </summary>
        public void LoadGraph()
        {
            m_IsLoadNotFromButton = false;
            try
            {
                BTN_Save.IsEnabled = true;
                BTN_SaveAs.IsEnabled = true;
                BTN_SaveAndUploadParam.IsEnabled = true;

                List<ChartDataSource> ChartDataSourceList = null;
                List<ChartData> ChartDataList = null;
                FenreRelUploadedDataHeader UploadedDataHeader = null;
                ChartsOrder Charts_Order = ChartsOrder.Horizontal;
                GraphAboutData Graph_AboutData = new GraphAboutData();

                GraphFileHandler FileHandler = new GraphFileHandler();
                // ReadFile fills the locals through ref parameters. Any exception jumps to the
                // catch block below, and the store is left untouched.
                FileHandler.ReadFile(TBOX_GraphFile.Text, ref UploadedDataHeader, ref ChartDataList, ref ChartDataSourceList, ref Charts_Order, ref Graph_AboutData);

                // Creates the entry the first time this GraphParent is loaded. Later loads
                // overwrite its fields in place.
                if (!LoadedGraphsData.Instance.IsContains(GraphParent))
                {
                    LoadedGraphsData.Instance.Add(GraphParent, new LoadedGraphsData.GraphData());
                }

                LoadedGraphsData.Instance[GraphParent].UploadedDataHeader = UploadedDataHeader;
                LoadedGraphsData.Instance[GraphParent].DataSourceList = ChartDataSourceList;
                LoadedGraphsData.Instance[GraphParent].ChartDataList = ChartDataList;
                // When the index actually changes, WPF raises SelectionChanged at this point. That
                // handler raises ChartDataLoaded before GraphAboutData is stored on the next line.
                CBOX_ChartsOrder.SelectedIndex = (int)Charts_Order;
                LoadedGraphsData.Instance[GraphParent].GraphAboutData = Graph_AboutData;

                LBOX_Charts.Items.Clear();
                // List box items are added in list order. Row i therefore matches
                // ChartDataList[i], which RemoveChart relies on.
                foreach (ChartData chartData in ChartDataList)
                {
                    LBOX_Charts.Items.Add(chartData.ChartTitle);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown in a message box, and ChartDataLoaded
                // is not raised. The save buttons stay enabled, because they were switched on
                // before the read.
                ErrLog.WriteError(ex.Message);
                System.Windows.Forms.MessageBox.Show(ex.Message + "-_" + "\r\n", "提示");
                return;
            }

            if (ChartDataLoaded != null)
            {
                ChartDataLoaded(this, new FenreRelSimpleEventArgs(TBOX_GraphFile.Text));
            }
        }

        /// <summary>
        /// Same steps as LoadGraph, followed by deletion of the recording output folder when the
        /// load came through LoadChart.
        /// </summary>
        private void BTN_LoadGraph_Click(object sender, RoutedEventArgs e)
        {
            // The flag is copied and reset first, so it is cleared even when the load fails. A
            // later manual click then never deletes the folder.
            bool isLoadNotFromButton = m_IsLoadNotFromButton;
            
            m_IsLoadNotFromButton = false;
            try
            {
                BTN_Save.IsEnabled = true;
                BTN_SaveAs.IsEnabled = true;
                BTN_SaveAndUploadParam.IsEnabled = true;

                List<ChartDataSource> ChartDataSourceList = null;
                List<ChartData> ChartDataList = null;
                FenreRelUploadedDataHeader UploadedDataHeader = null;
                ChartsOrder Charts_Order = ChartsOrder.Horizontal;
                GraphAboutData Graph_AboutData = new GraphAboutData();

                GraphFileHandler FileHandler = new GraphFileHandler();
                FileHandler.ReadFile(TBOX_GraphFile.Text, ref UploadedDataHeader, ref ChartDataList, ref ChartDataSourceList, ref Charts_Order, ref Graph_AboutData);

                if (!LoadedGraphsData.Instance.IsContains(GraphParent))
                {
                    LoadedGraphsData.Instance.Add(GraphParent, new LoadedGraphsData.GraphData());
                }

                LoadedGraphsData.Instance[GraphParent].UploadedDataHeader = UploadedDataHeader;
                LoadedGraphsData.Instance[GraphParent].DataSourceList = ChartDataSourceList;
                LoadedGraphsData.Instance[GraphParent].ChartDataList = ChartDataList;
                CBOX_ChartsOrder.SelectedIndex = (int)Charts_Order;
                LoadedGraphsData.Instance[GraphParent].GraphAboutData = Graph_AboutData;
                
                LBOX_Charts.Items.Clear();
                foreach (ChartData chartData in ChartDataList)
                {
                    LBOX_Charts.Items.Add(chartData.ChartTitle);
                }
            }
            catch (Exception ex)
            {
                ErrLog.WriteError(ex.Message);
                System.Windows.Forms.MessageBox.Show(ex.Message + "-_" + "\r\n", "提示");
                return;
            }
            
            if (ChartDataLoaded != null)
            {
                ChartDataLoaded(this, new FenreRelSimpleEventArgs(TBOX_GraphFile.Text));
            }

            // The helper creates the folder before returning, so the Exists check passes. Whether
            // the folder is deleted depends only on the captured flag. Deletion is recursive and
            // runs only after a successful load.
            string RecordingFilesDirectory = GetRecordingFilesDirectory();
            if (isLoadNotFromButton && Directory.Exists(RecordingFilesDirectory))
            {
                Directory.Delete(RecordingFilesDirectory, true);
            }
        }

        /// <summary>
        /// Builds a RecordingOutput folder inside a subfolder of the user's Personal (Documents)
        /// folder. It creates each missing level in turn and returns the full path.
        /// </summary>
        private string GetRecordingFilesDirectory()
        {
            string Path = "";
            Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            Path += @"\CyleZoDriver";
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path);
            }
            Path += @"\RecordingOutput";
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path);
            }
            return Path;
        }

        /// <summary>
        /// Sorts the stored chart list in place by ChartIndex and then rebuilds the list box.
        /// Afterwards list box rows and list positions line up. It returns quietly when there is no
        /// parent, no entry, or no chart list.
        /// </summary>
        public void InitChartsList()
        {
            if (GraphParent == null || LoadedGraphsData.Instance[GraphParent] == null)
                return;
            if (LoadedGraphsData.Instance[GraphParent].ChartDataList == null)
                return;

            // The sort is in place. For example, indices 2, 0, 1 become 0, 1, 2 in the shared list
            // itself, so other users of the store see the new order too.
            LoadedGraphsData.Instance[GraphParent].ChartDataList.Sort
                (
                    (a, b) => a.ChartIndex.CompareTo(b.ChartIndex)
                );

            LBOX_Charts.Items.Clear();

            foreach (ChartData chartData in LoadedGraphsData.Instance[GraphParent].ChartDataList)
            {
                LBOX_Charts.Items.Add(chartData.ChartTitle);
            }
        }

        /// <summary>
        /// The selected combo index is read as the enum. With no selection the getter yields
        /// (ChartsOrder)(-1), which is none of the named members.
        /// </summary>
        public ChartsOrder SelectedChartsOrder
        {
            get
            {
                return (ChartsOrder)CBOX_ChartsOrder.SelectedIndex;
            }
            set
            {
                CBOX_ChartsOrder.SelectedIndex = (int)value;
            }
        }

        public string GraphFile
        {
            get
            {
                return TBOX_GraphFile.Text;
            }
            set
            {
                TBOX_GraphFile.Text = value;
            }
        }

        /// <summary>
        /// Setter only. True caps the file box width at 380; false changes nothing, so a width once
        /// capped is never restored.
        /// </summary>
        public bool IsThinFormat
        {
            set
            {
                if (value == true)
                {
                    TBOX_GraphFile.MaxWidth = 380;
                }
            }
        }

        /// <summary>
        /// Key into LoadedGraphsData for this control's graph.
        /// </summary>
        string m_GraphParent;
        public string GraphParent
        {
            set { this.m_GraphParent = value; }
            get { return this.m_GraphParent; }
        }

        private void CBOX_ChartsOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index below zero, as during clearing, raises nothing. Otherwise the order change
            // is reported through the same event as a load.
            if (CBOX_ChartsOrder.SelectedIndex < 0)
                return;
            if (ChartDataLoaded != null)
            {
                ChartDataLoaded(this, new FenreRelSimpleEventArgs(TBOX_GraphFile.Text));
            }
        }

        /// <summary>
        /// Does not write the file itself. It asks subscribers for the graph data, passing the file
        /// path.
        /// </summary>
        private void BTN_Save_Click(object sender, RoutedEventArgs e)
        {
            if (GetGraphData != null)
            {
                GetGraphData(this, new FenreRelSimpleEventArgs(TBOX_GraphFile.Text));
            }
        }

        /// <summary>
        /// Writes the stored graph for GraphParent to the file in the text box, using the combo
        /// box's order. It then starts a parameter upload if one is pending.
        /// </summary>
        public void Save()
        {
            // An empty path shows a prompt and writes nothing.
            if (TBOX_GraphFile.Text == "")
            {
                System.Windows.Forms.MessageBox.Show("请选择要保存的文件", "提示");
                return;
            }

            GraphFileHandler FileHandler = new GraphFileHandler();
            FileHandler.WriteFile(TBOX_GraphFile.Text, LoadedGraphsData.Instance[GraphParent].UploadedDataHeader, LoadedGraphsData.Instance[GraphParent].ChartDataList
                , LoadedGraphsData.Instance[GraphParent].DataSourceList, (ChartsOrder)CBOX_ChartsOrder.SelectedIndex, LoadedGraphsData.Instance[GraphParent].GraphAboutData, false);

            // Non-null only when Save As ran from the save-and-upload button and picked a graph
            // file. The wait cursor is cleared by either upload handler.
            if (m_FileToUploadParameters != null)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                UploadParameters UploadParam = new UploadParameters();
                UploadParam.UploadParametersEndedEvent += new SimpleEvent(UploadParametersEndedEventHandler);
                UploadParam.ErrorEvent += new SimpleEvent(UploadParametersErrorEventHandler);
                UploadParam.Start(m_FileToUploadParameters, 1);
                // Cleared right after starting the upload, so a later plain Save does not upload
                // again.
                m_FileToUploadParameters = null;
            }
        }

        /// <summary>
        /// Asks for a target file and remembers its folder as the next starting directory. Excel
        /// targets export the data sources; any other name becomes the graph file and goes through
        /// the Save button path.
        /// </summary>
        private void BTN_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
            fileDialog.Filter = "Graph file|*.agf|Excel file|*.xls";
            try
            {
                // When the settings tag is missing, the exception is swallowed and the dialog
                // opens at its default directory.
                fileDialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("ChartListPropertiesHandler_SaveAs_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception)
            {

            }
            DialogResult res = fileDialog.ShowDialog();
            if (res != DialogResult.OK)
            {
                // Cancelling also cancels a pending save-and-upload.
                m_FileToUploadParameters = null;
                return;
            }

            string FolderPath = System.IO.Path.GetDirectoryName(fileDialog.FileName);
            SettingsHandler.Instance.SetSettingsData("ChartListPropertiesHandler_SaveAs_StartDirectory", FolderPath);

            string fileName = fileDialog.FileName;
            // Turns the "" marker set by the upload button into the chosen path. A null value,
            // meaning no upload was requested, stays null.
            if (m_FileToUploadParameters != null)
                m_FileToUploadParameters = fileName;
            // Matches ".xls" anywhere in the lowercased path. For example, "Run.XLSX" and
            // "a.xls.agf" both take the Excel branch.
            if (fileName.ToLower().Contains(".xls"))
            {
                //export to excel format
                GraphFileHandler.WriteDataSourcesToExcelFile(fileName, LoadedGraphsData.Instance[GraphParent].DataSourceList);
                // An Excel export never triggers a parameter upload.
                m_FileToUploadParameters = null;
            }
            else
            {
                TBOX_GraphFile.Text = fileName;
                BTN_Save_Click(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Loads a given file programmatically. It raises the flag so that the load handler deletes
        /// the recording folder after a successful load.
        /// </summary>
        public void LoadChart(string filePath)
        {
            TBOX_GraphFile.Text = filePath;
            m_IsLoadNotFromButton = true;
            BTN_LoadGraph_Click(this, new System.Windows.RoutedEventArgs());
        }

        /// <summary>
        /// Returns one past the highest ChartIndex, so new charts sort last. For indices 0, 3, 1 it
        /// returns 4, and for an empty list it returns 0. The guard checks the whole store's count,
        /// not this parent's entry.
        /// </summary>
        private int GetLastChartIndex()
        {
            int LastIndex = -1;
            if (LoadedGraphsData.Instance.Count == 0)
                return LastIndex;
            foreach (ChartData chart in LoadedGraphsData.Instance[GraphParent].ChartDataList)
            {
                if (chart.ChartIndex > LastIndex)
                    LastIndex = chart.ChartIndex;
            }
            LastIndex++;
            return LastIndex;
        }

        /// <summary>
        /// Scans titles for "New Chart " followed by an integer and returns the largest number plus
        /// one. For "New Chart 2", "My New Chart 7" and "New Chart x" it returns 8; with no match
        /// it returns 1.
        /// </summary>
        private int GetLastNewChartNumber()
        {
            int LastIndex = 0;
            if (LoadedGraphsData.Instance.Count == 0)
                return LastIndex;
            foreach (ChartData chart in LoadedGraphsData.Instance[GraphParent].ChartDataList)
            {
                if (chart.ChartTitle.Contains("New Chart "))
                {
                    int Index = chart.ChartTitle.IndexOf("New Chart ");
                    string NumberStr = chart.ChartTitle.Substring(Index + "New Chart ".Length);
                    int res;
                    bool success = int.TryParse(NumberStr, out res);
                    // Text after the marker that is not a whole integer, such as "2a", is skipped.
                    if (success == false)
                        continue;
                    if (res > LastIndex)
                        LastIndex = res;
                }
            }
            LastIndex++;
            return LastIndex;
        }

        /// <summary>
        /// Appends a chart with default styling: a white frame and a 5 by 5 visible grid in gray
        /// (111, 111, 111). It then adds its title to the list box and notifies listeners.
        /// </summary>
        private void BTN_AddChart_Click(object sender, RoutedEventArgs e)
        {
            if (LoadedGraphsData.Instance.Count == 0)
                return;

            ChartData NewChart = new ChartData();

            NewChart.ChartIndex = GetLastChartIndex();
            NewChart.ChartTitle = "New Chart " + GetLastNewChartNumber().ToString();
            NewChart.FrameBackgroundColor = Colors.White;
            NewChart.GridLinesColor = System.Windows.Media.Color.FromRgb(111, 111, 111);
            NewChart.GridLines_NumOfHorizontalLines = 5;
            NewChart.GridLines_NumOfVerticalLines = 5;
            NewChart.GridLines_IsVisible = true;
            // The X axis defaults to the first data source, so at least one data source must be
            // loaded.
            NewChart.ChartXAxis = LoadedGraphsData.Instance[GraphParent].DataSourceList[0];
            LoadedGraphsData.Instance[GraphParent].ChartDataList.Add(NewChart);

            LBOX_Charts.Items.Add(NewChart.ChartTitle);

            if (ChartDataLoaded != null)
            {
                ChartDataLoaded(this, new FenreRelSimpleEventArgs(TBOX_GraphFile.Text));
            }
        }

        /// <summary>
        /// Removes the selected chart from the store and from the list box at the same index. This
        /// works because both lists share one order.
        /// </summary>
        private void BTN_RemoveChart_Click(object sender, RoutedEventArgs e)
        {
            if (LBOX_Charts.SelectedIndex < 0)
                return;

            // The data is removed first because removing the list box item changes SelectedIndex.
            // Reversing these two lines would remove the wrong chart from the data.
            LoadedGraphsData.Instance[GraphParent].ChartDataList.RemoveAt(LBOX_Charts.SelectedIndex);
            LBOX_Charts.Items.RemoveAt(LBOX_Charts.SelectedIndex);

            if (ChartDataLoaded != null)
            {
                ChartDataLoaded(this, new FenreRelSimpleEventArgs(TBOX_GraphFile.Text));
            }
        }

        /// <summary>
        /// Fills the list box from an already stored chart list in its current order, without
        /// sorting, and enables the save buttons. It does nothing if this parent has no entry.
        /// </summary>
        public void InitCharts()
        {
            if (LoadedGraphsData.Instance.IsContains(GraphParent) == false)
                return;

            LBOX_Charts.Items.Clear();
            foreach (ChartData chart in LoadedGraphsData.Instance[GraphParent].ChartDataList)
            {
                LBOX_Charts.Items.Add(chart.ChartTitle); 
            }

            BTN_Save.IsEnabled = true;
            BTN_SaveAs.IsEnabled = true;
            BTN_SaveAndUploadParam.IsEnabled = true;
        }

        /// <summary>
        /// Null means no upload pending and "" means an upload was requested. A path, set by Save
        /// As, marks the file that Save uploads from.
        /// </summary>
        string m_FileToUploadParameters;
        private void BTN_SaveAndUploadParam_Click(object sender, RoutedEventArgs e)
        {
            // The empty-string marker is set before Save As runs, so Save As knows to keep the
            // chosen path for the upload.
            m_FileToUploadParameters = "";
            BTN_SaveAs_Click(sender, new RoutedEventArgs());
        }

        /// <summary>
        /// Called when the upload finishes. The cursor reset is marshalled to the UI thread. A null
        /// or empty message shows one prompt; otherwise the message is split on ';'.
        /// </summary>
        private void UploadParametersEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }));
            if (e.Message == null || e.Message == "")
                System.Windows.Forms.MessageBox.Show("保存结束，未下载任何参数", "提示");
            else
            {
                char[] splitter = { ';' };
                // The message is expected as at least two ';'-separated parts. For "a;b", "b"
                // appears on the first line of the prompt and "a" after the line break.
                string[] splitedMessage = e.Message.Split(splitter);
                System.Windows.Forms.MessageBox.Show("上传 " + splitedMessage[1] + "参数保存到文件" + "\r\n" + splitedMessage[0], "提示");
            }
        }
        /// <summary>
        /// On upload error, only the wait cursor is cleared, on the UI thread; no message is shown.
        /// </summary>
        private void UploadParametersErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }));
        }
    }
}
