/*
 * Keeps an ordered list of recording parameters in CBOX_ParametersList, mirrors it into four slot
 * labels and into shared Parameter state, and exchanges that list with the drive through
 * FenreRelCommunication. Reading sends one "ARecParam[i]" query per slot, and each non-zero
 * integer reply is turned into a ParameterData and appended. Writing builds one
 * "ARecParam[i]=value" command per slot and sends them one at a time, each successful reply
 * triggering the next. Connect schedules one-shot timers that clear the list and then add preset
 * selections on the UI thread, and starts a background loop that polls Parameter flags every
 * second. Mouse, zoom and marker events from the chart are filtered by X-axis title and source
 * chart and then forwarded to ChartContainerControl, which is sized to fill the control.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LanleRia;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Windows.Threading;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ZedGraph;
using System.IO;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Signature shared by ChartContainerControl.PropertiesEvent and
    /// GoToChartContainerPropertyEvent, so the chart's event can be relayed unchanged through
    /// GoToChartProperties.
    /// </summary>
    public delegate void ChartDataEvent(object sender,ChartData_EventArgs e);

    /// <summary>
    /// This component shows the charts. it gets a list of charts information from the MainWindow. and create the charts
    /// </summary>
    public partial class ChartListContainer : UserControl
    {
        /// <summary>
        /// Static handle to the most recently constructed control; the constructor assigns it last,
        /// so a second instance replaces the first here.
        /// </summary>
        public static ChartListContainer instance;
        /// <summary>
        /// Set to true at the end of Connect and to false in Disconnect; the polling loop in db
        /// tests Parameter.tdStatus[0] as its condition.
        /// </summary>
        private static bool tdStatus = false;
        /// <summary>
        /// Raised by GoToChartProperties with the sender and arguments of the chart's
        /// PropertiesEvent passed through unchanged.
        /// </summary>
        public event ChartDataEvent GoToChartContainerPropertyEvent;
        /// <summary>
        /// Relayed by CurrentMarkerDataEventReceiver each time the chart container reports a marker
        /// change.
        /// </summary>
        public event MarkersDeltaChangedEvent CurrentMarkerDataEvent;
        /// <summary>
        /// Raised in three cases: a download is started with an empty list, a reply containing
        /// "ERR" arrives during a download, or the communicator reports a Timeout.
        /// </summary>
        public event PriveVel.SimpleEvent ErrorEvent;
        /// <summary>
        /// Raised once, from DownloadingEnded, after the reply to the last download command has
        /// been handled.
        /// </summary>
        public event PriveVel.SimpleEvent DataDownloadEndedEvent;

        /// <summary>
        /// Invoked with no arguments just before BTN_Add_Click or add inserts a new item, and only
        /// after the limit, selection and index checks have passed.
        /// </summary>
        public event PriveVel.SimpleEventParameters SimpleEventParametersHandle;

        /// <summary>
        /// Slot labels in display order: label i shows item i of CBOX_ParametersList. With more
        /// than four items, ParametersList would index past this list; the resulting exception is
        /// caught and logged there.
        /// </summary>
        List<System.Windows.Controls.Label> m_listLabelParameter = new List<System.Windows.Controls.Label>();             //自定义的Label类型的集合，用于存储通道参数

        /// <summary>
        /// Zoom rectangles saved by InitiateCharts when IsFreezAxes is set, so the view can be
        /// restored after the charts are rebuilt; null means no zoom is restored.
        /// </summary>
        private List<System.Drawing.RectangleF> m_PreviouseChartZoomRect;

        public ChartListContainer()
        {
            // Must come first because the XAML-created labels and controls used below stay null
            // until InitializeComponent runs.
            InitializeComponent();
            
            m_PreviouseChartZoomRect = null;
            // Registration supplies m_CommunicatorId, which tags every message sent from here, so
            // the replies come back to FenreRelCommunicatorEvent.
            FenreRelCommunication.Instance.Register(new CommunicatorEvent(FenreRelCommunicatorEvent), out m_CommunicatorId);
            // Starting as false makes the first Connect call run DATAREC_ParameterSelection.Init;
            // Disconnect sets it back to false so the next Connect initializes again.
            m_IsConnected = false;

            // The order of these four adds sets the slot mapping, which the label click handlers
            // also rely on: clicking label N removes item N-1.
            m_listLabelParameter.Add(lab_ParametersList1);
            m_listLabelParameter.Add(lab_ParametersList2);
            m_listLabelParameter.Add(lab_ParametersList3);
            m_listLabelParameter.Add(lab_ParametersList4);

            instance = this;
        }

        /// <summary>
        /// Connect/Disconnect
        /// </summary>
        
        public void Connect()
        {
            // Only the first Connect after construction or after Disconnect initializes the
            // selection control; later calls go straight to reading the drive.
            if (!m_IsConnected)
            {//第一次打开时被调用
                m_IsConnected = true;
                DATAREC_ParameterSelection.Init();
            }
            // Clears the list and sends the slot queries. The replies arrive later on the
            // communicator's callback and append items one at a time, so the list fills in
            // asynchronously.
            UploadData();       //读取位置数据
            // Each block below creates fresh timers in these locals. Reassigning a variable does
            // not stop a timer already started, and with AutoReset false each timer fires exactly
            // once. Elapsed runs on a thread-pool thread, so the handlers marshal to the UI thread
            // themselves.
            System.Timers.Timer t1, t2, t3;
            // The increment of the shared gLockNum happens whether or not timers start, and timers
            // start only when the counter becomes exactly 1. With a counter of 0 and both
            // OscilloscopeStatus[0] and [1] true, this block raises it to 1 and starts its timers;
            // the next block raises it to 2 and starts none. Nothing in this file decrements the
            // counter, so later Connect calls skip every guarded block.
            if (LanleRia.Parameter.OscilloscopeStatus[0])
            {
                //示波器，电机位置、速度
                //添加参数
                LanleRia.Parameter.gLockNum++;
                if (LanleRia.Parameter.gLockNum == 1)
                {
                    // The clear fires at 5000 and the add (three parameters) at 7000, so the
                    // delete lands before the preset additions. If the add delay were shorter than
                    // the clear delay, the new items would be wiped.
                    t3 = new System.Timers.Timer();
                    t3.Interval = 5000;
                    t3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                    t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t3.Enabled = true;
                    t3.Start();

                    // Reusing t3 leaves the first timer running; both timers fire independently.
                    t3 = new System.Timers.Timer();
                    t3.Interval = 7000;
                    t3.Elapsed += new ElapsedEventHandler(WaitCommand_1004);
                    t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t3.Enabled = true;
                    t3.Start();
                }
            }

            // Clears at 3000 and then adds a single preset (sort 2, item 1) at 4000 through
            // WaitCommand_1005.
            if (LanleRia.Parameter.OscilloscopeStatus[1] || LanleRia.Parameter.OscilloscopeStatus[2])
            {
                //示波器，电机位置
                //添加参数
                LanleRia.Parameter.gLockNum++;
                if (LanleRia.Parameter.gLockNum == 1)
                { 
                    t3 = new System.Timers.Timer();
                    t3.Interval = 3000;
                    t3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                    t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t3.Enabled = true;
                    t3.Start();

                    t2 = new System.Timers.Timer();
                    t2.Interval = 4000;
                    t2.Elapsed += new ElapsedEventHandler(WaitCommand_1005);
                    t2.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t2.Enabled = true;
                    t2.Start();
                }
            }

            // Clears at 3000 and then adds two presets at 4000 through WaitCommand_10050: sort 3
            // item 4, then sort 2 item 1.
            if (LanleRia.Parameter.OscilloscopeStatus[3] || LanleRia.Parameter.OscilloscopeStatus[4])
            {
                //示波器，模拟输入触发
                //添加参数
                LanleRia.Parameter.gLockNum++;
                if (LanleRia.Parameter.gLockNum == 1)
                { 
                    t3 = new System.Timers.Timer();
                    t3.Interval = 3000;
                    t3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                    t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t3.Enabled = true;
                    t3.Start();

                    t2 = new System.Timers.Timer();
                    t2.Interval = 4000;
                    t2.Elapsed += new ElapsedEventHandler(WaitCommand_10050);
                    t2.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t2.Enabled = true;
                    t2.Start();
                }
            }

            // Clears at 3000 and then adds the sort 4, item 3 preset at 4000 through
            // WaitCommand_1006.
            if (LanleRia.Parameter.autoOsciStatus)
            {
                //示波器，自动设置
                LanleRia.Parameter.gLockNum++;
                if (LanleRia.Parameter.gLockNum == 1)
                {
                    t3 = new System.Timers.Timer();
                    t3.Interval = 3000;
                    t3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                    t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t3.Enabled = true;
                    t3.Start();

                    t1 = new System.Timers.Timer();
                    t1.Interval = 4000;
                    t1.Elapsed += new ElapsedEventHandler(WaitCommand_1006);
                    t1.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t1.Enabled = true;
                    t1.Start();
                }
            }
         
            // Schedules the same clear-then-add pair as the autoOsciStatus block and shares its
            // gLockNum guard, so only one of the two blocks can schedule timers.
            if (LanleRia.Parameter.autoSetFun[0] || LanleRia.Parameter.autoSetFun[3])
            { 
                //800指令自动建议通道 6063
                //添加参数
                LanleRia.Parameter.gLockNum++;
                if (LanleRia.Parameter.gLockNum == 1)
                {
                    t3 = new System.Timers.Timer();
                    t3.Interval = 3000;
                    t3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                    t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t3.Enabled = true;
                    t3.Start();

                    t1 = new System.Timers.Timer();
                    t1.Interval = 4000;
                    t1.Elapsed += new ElapsedEventHandler(WaitCommand_1006);
                    t1.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                    t1.Enabled = true;
                    t1.Start();
                }
            }

            // Unlike the blocks above, this block has no gLockNum guard, so it schedules its
            // timers on every Connect, in addition to any timers started by the blocks above. For
            // example, if [5] and [1] are both true on the first call, there are two clears at
            // 3000 and two WaitCommand_1005 adds at 4000.
            if (LanleRia.Parameter.OscilloscopeStatus[5])
            {
                t3 = new System.Timers.Timer();
                t3.Interval = 3000;
                t3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                t3.Enabled = true;
                t3.Start();

                t2 = new System.Timers.Timer();
                t2.Interval = 4000;
                t2.Elapsed += new ElapsedEventHandler(WaitCommand_1005);
                t2.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                t2.Enabled = true;
                t2.Start();
            }

            // Unguarded: clears at 3000 and then adds the sort 0, item 4 preset at 4000 through
            // WaitCommand_1007.
            if (LanleRia.Parameter.MoveStatus[0])
            {
                System.Timers.Timer t4 = new System.Timers.Timer();
                t4.Interval = 3000;
                t4.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                t4.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                t4.Enabled = true;
                t4.Start();

                t2 = new System.Timers.Timer();
                t2.Interval = 4000;
                t2.Elapsed += new ElapsedEventHandler(WaitCommand_1007);
                t2.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                t2.Enabled = true;
                t2.Start();
            }

            // Unguarded: schedules the same pair as OscilloscopeStatus[5], clearing and then
            // adding sort 2, item 1.
            if (LanleRia.Parameter.MoveStatus[1])
            {
                t3 = new System.Timers.Timer();
                t3.Interval = 3000;
                t3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                t3.Enabled = true;
                t3.Start();

                t2 = new System.Timers.Timer();
                t2.Interval = 4000;
                t2.Elapsed += new ElapsedEventHandler(WaitCommand_1005);
                t2.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                t2.Enabled = true;
                t2.Start();
            }
            // Unguarded, with shorter delays: clears at 2000 and then adds sort 0 items 2 and 3 at
            // 3000 through WaitCommand_1008.
            if (LanleRia.Parameter.MoveStatus[2])
            {
                t3 = new System.Timers.Timer();
                t3.Interval = 2000;
                t3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                t3.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                t3.Enabled = true;
                t3.Start();

                System.Timers.Timer t5 = new System.Timers.Timer();
                t5.Interval = 3000;
                t5.Elapsed += new ElapsedEventHandler(WaitCommand_1008);
                t5.AutoReset = false;//设置是执行一次Elapsed/还是一直执行
                t5.Enabled = true;
                t5.Start();
            }
            // A new polling thread is started on each Connect, so repeated calls run several db
            // loops side by side until Parameter.tdStatus[0] turns false.
            tdStatus = true;
            System.Threading.Thread dbEventThread = new System.Threading.Thread(db);
            dbEventThread.IsBackground = true;//如果关闭Form界面，则该线程不执行
            dbEventThread.Start();
        }
        public void Disconnect(bool isCommunicationError = false)
        {
            // Clearing the flag makes the next Connect rerun DATAREC_ParameterSelection.Init.
            m_IsConnected = false;
            // Black is one of the colours IsCanExit does not treat as pending, so after a
            // disconnect the control no longer blocks exit.
            CBOX_ParametersList.Foreground = Brushes.Black;
            tdStatus = false;
        }


        public void BTN_Add_Click(object sender, RoutedEventArgs e)
        {
            // Uses the drive's slot count as the limit. Unlike add, this path also clears
            // Parameter.osciParameter when the list is full.
            if (CBOX_ParametersList.Items.Count >= PriveVel.FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording)
            {
                System.Windows.Forms.MessageBox.Show("最多选择4个参数", "提示");
                Parameter.osciParameter.Clear();
                return;
            }
            // A null ParameterData means nothing is selected in the selection control, so nothing
            // is added.
            if (DATAREC_ParameterSelection.ParameterData == null)
            {
                return;
            }
            ParameterData paramDataToAdd = new ParameterData();
            paramDataToAdd.ParameterFullData = DATAREC_ParameterSelection.ParameterData;
            paramDataToAdd.ParameterAxis = DATAREC_ParameterSelection.AxisLetter;
            // An index of 0 is the default; it is kept when the selection control reports a
            // negative ArrayIndex, meaning no index.
            paramDataToAdd.ParameterIndex = 0;

            if (DATAREC_ParameterSelection.ArrayIndex >= 0)
            { 
                // An index is rejected for non-array parameters and when it exceeds MaxArrayIndex.
                // For example, with MaxArrayIndex 4, index 4 is accepted and index 5 is refused.
                if (paramDataToAdd.ParameterFullData.IsArray == PriveVel.FenreRelControllerData.BoolData.False || DATAREC_ParameterSelection.ArrayIndex > paramDataToAdd.ParameterFullData.MaxArrayIndex)
                {
                    System.Windows.Forms.MessageBox.Show("索引超出范围", "提示");
                    return;
                }
                
                paramDataToAdd.ParameterIndex = DATAREC_ParameterSelection.ArrayIndex;
            }

            if (SimpleEventParametersHandle != null)
            {
                SimpleEventParametersHandle();
            }
            CBOX_ParametersList.Items.Add(paramDataToAdd);
            // RoyalBlue marks the list as edited but not yet written to the drive; IsCanExit
            // reports false while this colour is set.
            CBOX_ParametersList.Foreground = Brushes.RoyalBlue;
            ParametersList();
            // Shared count of observed channels. It is updated after every list change in this
            // file and copied into Parameter.pNameNum by pNameNum.
            Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
        }

        public void BTN_Remove_Click(object sender, RoutedEventArgs e)
        {
            // Removes every item, not only the selected one. Clearing osciParameter here resets
            // the name set that ParametersList otherwise only adds to.
            CBOX_ParametersList.Items.Clear();
            ParametersList();
            Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
            Parameter.osciParameter.Clear();
        }

        private void CBOX_ParametersList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CBOX_ParametersList.SelectedIndex < 0)
            {
                return;
            }

            // Copies the stored parameter back into the selection control so BTN_Update_Click can
            // edit it and write it back to the same row.
            ParameterData paramDataToGet = (ParameterData)CBOX_ParametersList.SelectedItem;
            DATAREC_ParameterSelection.ParameterData = paramDataToGet.ParameterFullData;
            DATAREC_ParameterSelection.AxisLetter = paramDataToGet.ParameterAxis;
            // An index of 0 is shown as no index, which Update records as index 0.
            if (paramDataToGet.ParameterIndex > 0)
            {
                DATAREC_ParameterSelection.ArrayIndex = paramDataToGet.ParameterIndex;
            }
            else
            {
                DATAREC_ParameterSelection.ArrayIndex = -1;
            }

            ParametersList();
            Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
        }

        /// <summary>
        /// Description： 根据当前配置参数，显示观测区域的通道中文描述
        /// </summary>
        public void ParametersList()
        {
            int i;
            string s,s1;
            try
            {
                // Rebuilds the label texts and m_listStrParameter from the current items. All
                // labels are blanked and hidden first, so slots beyond the item count stay hidden.
                Parameter.Instance.m_listStrParameter.Clear();

                //清除观测文本
                foreach (System.Windows.Controls.Label item in m_listLabelParameter)
                {
                    item.Content = "";
                    item.Visibility = Visibility.Hidden;
                }

                if (CBOX_ParametersList.Items.Count <= 0)
                {
                    return;
                }

                int j;
                //根据配置，显示观测通道中文名称
                for (i = 0; i < CBOX_ParametersList.Items.Count; i++)
                {           
                    // Only slots that hold an item become visible. Hidden labels take no mouse
                    // input, so the label click handlers only fire for positions that exist.
                    m_listLabelParameter[i].Visibility = Visibility.Visible;
                    // The base name is the text before the first '[', or the full text with every
                    // "-A" removed. For example, "Pos-A" gives "Pos" and "AInPort[1]-A" gives
                    // "AInPort".
                    if (CBOX_ParametersList.Items[i].ToString().Contains('['))
                    {
                        j = CBOX_ParametersList.Items[i].ToString().IndexOf('[');
                        s = CBOX_ParametersList.Items[i].ToString().Substring(0, j);
                    }
                    else
                    {
                        s = Regex.Replace(CBOX_ParametersList.Items[i].ToString(), "-A", "");
                    }

                    // Adds each base name only once. The set is cleared only by BTN_Remove_Click
                    // and by the full-list path of BTN_Add_Click, so it can keep names of items
                    // that were removed in other ways.
                    if (!Parameter.osciParameter.Contains(s))
                    {
                        Parameter.osciParameter.Add(s);
                    }

                    // Base names missing from the dictionary's English values get the fixed
                    // undefined-command text, in both the label and m_listStrParameter.
                    if (!DATAREC_ParameterSelection.m_dicCH_ENParameters.Values.Contains(s))
                    {
                        m_listLabelParameter[i].Content = "未定义指令"; 
                        Parameter.Instance.m_listStrParameter.Add("未定义指令");
                        continue;
                    }

                    // Checks the three special items first; each sets a language-dependent text
                    // chosen by Parameter.comboboxStyle and stops the scan. Otherwise the label
                    // takes the Chinese key of the entry whose value plus "-A" equals the full
                    // item text.
                    foreach (var dic in DATAREC_ParameterSelection.m_dicCH_ENParameters)
                    {
                        if (CBOX_ParametersList.Items[i].ToString().Contains("Vel[1]"))
                        {
                            if (!Parameter.comboboxStyle)
                                m_listLabelParameter[i].Content = "实际速度(0x606C)";
                            else
                                m_listLabelParameter[i].Content = "Actual Speed(0x606C)";

                            Parameter.Instance.m_listStrParameter.Add(CBOX_ParametersList.Items[i].ToString());

                            break;
                        }
                        if (CBOX_ParametersList.Items[i].ToString().Contains("AInPort[1]"))
                        {
                            if (!Parameter.comboboxStyle)
                                m_listLabelParameter[i].Content = "模拟输入口1";
                            else
                                m_listLabelParameter[i].Content = "Analog Input Port1";

                            Parameter.Instance.m_listStrParameter.Add(CBOX_ParametersList.Items[i].ToString());
                            break;
                        }
                        if (CBOX_ParametersList.Items[i].ToString().Contains("AInPort[2]"))
                        {
                            if (!Parameter.comboboxStyle)
                                m_listLabelParameter[i].Content = "模拟输入口2";
                            else
                                m_listLabelParameter[i].Content = "Analog Input Port2";

                            Parameter.Instance.m_listStrParameter.Add(CBOX_ParametersList.Items[i].ToString());
                            break;
                        }
                        // Requires an exact match. For example, "Pos[2]-A" passes the base-name
                        // check above as "Pos", but "Pos-A" differs from it, so the slot stays
                        // visible with an empty label. If several keys share a value, the last one
                        // wins and each match adds another m_listStrParameter entry.
                        if (dic.Value + "-A" == CBOX_ParametersList.Items[i].ToString() )
                        {
                            m_listLabelParameter[i].Content = dic.Key;
                            Parameter.Instance.m_listStrParameter.Add(CBOX_ParametersList.Items[i].ToString());
                            continue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, which can leave the labels updated only
                // up to the failing item.
                ErrLog.WriteError(e.Message);
            }
        }

        private void BTN_Update_Click(object sender, RoutedEventArgs e)
        {
            // Update needs a selected row to replace; with no selection the click does nothing.
            if (CBOX_ParametersList.SelectedIndex < 0)
            {
                return;
            }

            int  index = CBOX_ParametersList.SelectedIndex;
            ParameterData paramDataToAdd = new ParameterData();
            paramDataToAdd.ParameterFullData = DATAREC_ParameterSelection.ParameterData;
            paramDataToAdd.ParameterAxis = DATAREC_ParameterSelection.AxisLetter;

            if (DATAREC_ParameterSelection.ArrayIndex >= 0)
            {
                if (paramDataToAdd.ParameterFullData.IsArray == PriveVel.FenreRelControllerData.BoolData.False || DATAREC_ParameterSelection.ArrayIndex > paramDataToAdd.ParameterFullData.MaxArrayIndex)
                {
                    System.Windows.Forms.MessageBox.Show("参数索引超出范围", "提示");
                    return;
                }
                
                paramDataToAdd.ParameterIndex = DATAREC_ParameterSelection.ArrayIndex;
            }
            // Replaces the row in place, so its position and therefore its label slot are kept.
            // The labels are not refreshed here.
            CBOX_ParametersList.Items[index] = paramDataToAdd;
            CBOX_ParametersList.Foreground = Brushes.RoyalBlue;
            // Selecting the row again keeps it current; a resulting SelectionChanged reloads the
            // selection control and refreshes the labels.
            CBOX_ParametersList.SelectedIndex = index;
        }

        public void SetForgroundToBlack()
        {
            CBOX_ParametersList.Foreground = Brushes.Black;
        }

        public void WriteDataToFile(ref System.IO.StreamWriter fileWriter)
        {
            // Reads through the property getter, which copies the items on the UI thread, so this
            // can be called from another thread.
            List<ParameterData> pardList = ParametersDataList;
            // The output is a count line followed by a header line and then one ToString line per
            // parameter.
            fileWriter.WriteLine("Number Of Parameters:, " + pardList.Count.ToString());
            fileWriter.WriteLine("Parameters List:");
            foreach (var item in pardList)
            {
                fileWriter.WriteLine(item.ToString());
            }
        }


        /// <summary>
        /// Set/Get The Data From Whether The File/The Controller
        /// </summary>
        public List<ParameterData> ParametersDataList
        {
            get
            {
                List<ParameterData> parametersDataList = new List<ParameterData>();
                // Dispatcher.Invoke runs the delegate synchronously: inline when already on the UI
                // thread, otherwise by blocking the caller until the UI thread has run it.
                CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    // ParametersList and the count update run once per item, so an empty list
                    // returns with neither the labels nor m_OscilloscopeData touched.
                    foreach(ParameterData item in CBOX_ParametersList.Items)
                    {
                        parametersDataList.Add(item);
                        ParametersList();
                        Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
                    }
                }));
                // A new list holding the same item references, so adding to or removing from it
                // does not change the combo box until it is assigned back through the setter.
                return parametersDataList;
            }
            set
            {
                CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    // Clearing and re-adding replaces the whole list. With an empty value the
                    // combo is emptied, but the labels and m_OscilloscopeData keep their old state
                    // because the refresh sits inside the loop.
                    CBOX_ParametersList.Items.Clear();
                    foreach (ParameterData item in value)
                    {
                        CBOX_ParametersList.Items.Add(item);
                        ParametersList();
                        Parameter.Instance.m_OscilloscopeData= CBOX_ParametersList.Items.Count;
                    }
                }));
            }
        }

        public void Clear()
        {
            // Resets the selection control and empties the list; the labels, m_OscilloscopeData
            // and the foreground colour are left as they were.
            DATAREC_ParameterSelection.Clear();
            CBOX_ParametersList.Items.Clear();
        }

        public void SetListRed()
        {
            CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate()
            {
                // Red marks a failed download and makes IsCanExit report false until something
                // sets the colour back to black.
                CBOX_ParametersList.Foreground = Brushes.Red;
            }));
        }

        public bool IsCanExit
        {
            get 
            {
                bool isCanExit = true;
                CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    // Compares against the shared static brushes by reference, so only RoyalBlue
                    // (unsaved edits) and Red (download error) block exit; any other brush counts
                    // as clear.
                    if (CBOX_ParametersList.Foreground == Brushes.RoyalBlue || CBOX_ParametersList.Foreground == Brushes.Red)
                    {
                        isCanExit &= false;
                    }
                    else
                    {
                        isCanExit &= true;
                    }
                }));
                return isCanExit;
            }
        }


        /// <summary>
        /// Communicate With The Controller
        /// </summary>

        void UploadData()
        {
            // Reads from the currently selected connection; with no connection the list is left
            // unchanged and nothing is sent.
            LanleRia.FenreRelCommHandler conn = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (conn == null)
            {
                return;
            }
            CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate()
            {
                // The list is emptied before any query goes out, so each reply appends to a fresh
                // list.
                CBOX_ParametersList.Items.Clear();
                CBOX_ParametersList.Foreground = Brushes.Black;
            }));
            
            for (int i = 1; i <= PriveVel.FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording; i++)
            {
                // Queries carry no '=', so ReceivedMessagHandler routes their replies to
                // HandleUploadedMessage. Slots are numbered from 1, matching the download
                // commands.
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecParam[" + i.ToString() + "]\r", conn, 2000);
            }     
        }

        void HandleUploadedMessage(CommunicatorEventArgs e)
        {
            // Strips any leading or trailing '>' and '\r', so a reply such as "42\r>" reduces to
            // "42".
            char[] charsToTrim = { '>', '\r' };
            string argumentString = e.MessageFromController.Trim(charsToTrim);
            double argumentDouble;
            if (!double.TryParse(argumentString, out argumentDouble))
            {
                return;
            }

            int argumentInt;
            // Only a plain integer is used; "3.5" passes the double parse but fails this one and
            // is dropped.
            if (!int.TryParse(argumentString, out argumentInt))
            {
                return;
            }
            // A value of 0 marks an empty slot on the drive, so it adds no item.
            if (argumentInt == 0)
            {
                return;
            }

            ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(argumentInt);

            // Appends through the getter and setter pair, which rebuilds the whole combo on the UI
            // thread and refreshes the labels once per item.
            List<ParameterData> parametersDataList = ParametersDataList;
            parametersDataList.Add(parameterData);
            ParametersDataList = parametersDataList;

        }

        public void DownloadDataToController(List<ParameterData> parametersDataList)       
        {
            // Returns as soon as the first command is sent; the rest follow one per reply, and
            // completion is reported through DataDownloadEndedEvent or ErrorEvent.
            StartSendingDataToController(parametersDataList);
                  
        }

        /// <summary>
        /// Sends the list to the drive's recording slots, as DownloadDataToController does.
        /// </summary>
        public void AddToRecordingsList(List<ParameterData> parametersDataList)
        {
            DownloadDataToController(parametersDataList);
        }

        public List<ParameterData> GetParametersToRecordList()
        {
            // Copy of the current items, taken on the UI thread.
            return ParametersDataList;
        }

        public void SetRecordingDataList(List<ParameterData> recordingDataList)
        {
            // Replaces the list through the setter; an empty list leaves the labels unrefreshed.
            ParametersDataList = recordingDataList;
        }

        /// <summary>
        /// Download commands in slot order, built by StartSendingDataToController and consumed by
        /// SendMessageToController.
        /// </summary>
        List<string> m_CommandsList;
        /// <summary>
        /// Index of the command whose reply is awaited; it advances only on a successful reply.
        /// </summary>
        int m_CurrentCommandIndex;
        /// <summary>
        /// Identifier from Register in the constructor, attached to every message so replies are
        /// routed back to FenreRelCommunicatorEvent.
        /// </summary>
        ulong m_CommunicatorId;
        bool m_IsConnected;
        /// <summary>
        /// Set by the first "ERR" reply so later replies are ignored until the next download resets
        /// it.
        /// </summary>
        bool m_IsErrorOccured;
        private void StartSendingDataToController(List<ParameterData> parametersDataList)
        {
            // Resetting the state first lets a new download start cleanly after a failed one.
            m_IsErrorOccured = false;
            m_CurrentCommandIndex = 0;
            m_CommandsList = new List<string>();
            // An empty list raises ErrorEvent and sends nothing; m_CommandsList is left empty.
            if (parametersDataList.Count == 0)
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new PriveVel.FenreRelSimpleEventArgs("请选择需要观测的参数"));
                }
                return;
            }

            // Always builds one command per drive slot and pads with 0 to clear unused slots. With
            // 4 slots and 2 parameters the commands are "ARecParam[1]=a", "ARecParam[2]=b",
            // "ARecParam[3]=0" and "ARecParam[4]=0". Parameters beyond the slot count are not
            // sent.
            for (int i = 0; i < PriveVel.FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording; i++ )
            {
                ParameterData parameterData = null;
                if (i < parametersDataList.Count)
                {
                    parameterData = parametersDataList[i];
                }

                int canDescription = 0;
                if (parameterData == null)
                {
                    canDescription = 0;
                }
                else
                {
                    canDescription = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(parameterData);
                }

                string commandString = "ARecParam[" + (i + 1).ToString() + "]=" + canDescription.ToString() + "\r";
                m_CommandsList.Add(commandString);
            }
            // Sends only the first command; each later one is sent from HandleReplayForDownload.
            SendMessageToController();
            
        }

        void DownloadingEnded()
        {
            if (DataDownloadEndedEvent != null)
            {
                DataDownloadEndedEvent(this, new PriveVel.FenreRelSimpleEventArgs("General Data"));
            }
            // Black clears the pending state, so IsCanExit reports true once the download ends.
            CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                CBOX_ParametersList.Foreground = Brushes.Black;
            }));
        }

        void SendMessageToController()
        {
            try
            {
                // Running past the last command is how the chain finishes, and it reports
                // completion exactly once.
                if (m_CurrentCommandIndex >= m_CommandsList.Count)
                {
                    DownloadingEnded();
                    return;
                }
                LanleRia.FenreRelCommHandler conn = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
                // Without a connection the chain simply stops: neither completion nor an error is
                // reported.
                if (conn == null)
                {
                    return;

                }

                // One command in flight at a time; the 2000 value is passed to the communicator as
                // its wait limit.
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_CommandsList[m_CurrentCommandIndex], conn, 2000);
            }
            catch (Exception e)
            {
                // Failures are logged and also shown to the user in a message box.
                ErrLog.WriteError(e.Message);
                MessageBox.Show(e + "");
            }
        }

        private void HandleReplayForDownload(CommunicatorEventArgs e)
        {
            // Once an error has been seen, later replies of the same download do nothing, which
            // stops the chain.
            if (m_IsErrorOccured)
            {
                return;
            }

            // Any reply containing "ERR" counts as a failure for the command at the current index.
            if (e.MessageFromController.Contains("ERR"))
            {
                m_IsErrorOccured = true;
                HandlerErrorFromController(e);
                return;
            }

            CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    // Turns the list black after each accepted reply, not only after the last one.
                    CBOX_ParametersList.Foreground = Brushes.Black;
                }));
                
            
            // Advances first, so SendMessageToController sends the next command, or calls
            // DownloadingEnded after the last.
            m_CurrentCommandIndex++;
            SendMessageToController();
        }

        void HandlerErrorFromController(CommunicatorEventArgs e)
        {
            
            CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    // Red makes IsCanExit report false until something sets the colour back to
                    // black.
                    CBOX_ParametersList.Foreground = Brushes.Red;
                }));
            if (ErrorEvent!= null)
            {
                // The message text is the sent command and the drive's reply joined by "///".
                ErrorEvent(this, new PriveVel.FenreRelSimpleEventArgs(e.MessageSend + "///" + e.MessageFromController));
            }
            
        }

        private void ReceivedMessagHandler(CommunicatorEventArgs e)
        {
            // Set commands contain '=' and queries do not, so the sent text alone decides whether
            // a reply belongs to an upload or a download.
            if (!e.MessageSend.Contains("="))
            {
                HandleUploadedMessage(e);
                return;
            }
            HandleReplayForDownload(e);
        }

        void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    ReceivedMessagHandler(e);
                    break;
                // A timeout raises ErrorEvent but does not advance the download, so a pending
                // download stops at that command.
                case CommunicatorEventArgs.EventType.Timeout:
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new PriveVel.FenreRelSimpleEventArgs("Timeout"));
                    }
                    break;
                default:
                    break;
            }
        }

        public void SetRecordingData(RcordingDataContainer data)
        {
            CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate()
            {
                // Each item is added in its own Invoke call. Unlike an upload reply, a description
                // of 0 is still converted and added, and the labels are not refreshed.
                CBOX_ParametersList.Items.Clear();
            }));
            foreach (var canDescription in data.RecordingParameters)
            {
                CBOX_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(canDescription);
                    CBOX_ParametersList.Items.Add(parameterData);
                }));
            }
        }


        /// <summary>
        /// Handle The Charts
        /// </summary>

        void GoToChartProperties(object sender,ChartData_EventArgs e)
        {
            // Relays the chart's properties request with the original sender.
            if (GoToChartContainerPropertyEvent != null)
            {
                GoToChartContainerPropertyEvent(sender, e);
            }
        }
        

        public void InitChartContainer(ChartData chartData)
        {
       
            try
            {
                // One container serves every chart, so each call replaces the data that container
                // shows.
                ChartContainerControl.ContainerChartData = chartData;
                ChartContainerControl.PropertiesEvent += new ChartDataEvent(GoToChartProperties);
                ChartContainerControl.ZedGraphMouseMoveEvent += new ZedGraphWrapperMouseEventHandler(FromZedGraph_MouseMoveEvent);
                ChartContainerControl.ZedGraphMouseUpEvent += new ZedGraphWrapperMouseEventHandler(FromZedGraph_MouseUpEvent);
                ChartContainerControl.ZedGraphMouseDownEvent += new ZedGraphWrapperMouseEventHandler(FromZedGraph_MouseDownEvent);
                ChartContainerControl.SetConnectedXEvent += new ZedGraphWrapperSimpleEventHandler(FromZedGraph_SetConnectedXEvent);
                ChartContainerControl.ZoomEventForConnectedX += new ZedGraphWrapperZoomEventHandler(FromZedGraph_ZoomEventForConnectedX);
                ChartContainerControl.CurrentMarkerDataEvent += new MarkersDeltaChangedEvent(CurrentMarkerDataEventReceiver);            
            }
            catch (Exception ex)
            {
                ErrLog.WriteError(ex.Message);
                System.Windows.Forms.MessageBox.Show( ex.Message + "-_\r\n", "提示");

            }           
        }
        /// <summary>
        /// This function handles an event from a chart, when the mouse is up ( letting the left button) 
        /// It knows which chart fires the event and sends it to all other charts who accept the event.
        /// Some chart may not accept the event because their X axis not equal to the X axis of the chart who 
        /// fires the event, therefore, they were not tell to refresh.
        /// </summary>
        /// <param name="chartName"></param>
        /// <param name="xAxisTitle"></param>
        /// <param name="e"></param>
        void FromZedGraph_MouseUpEvent(string chartName, string xAxisTitle, System.Windows.Forms.MouseEventArgs e)
        {
            // Forwards an event only when this container has no X axis or shares the source's
            // X-axis title, and when it did not raise the event itself. The title check keeps the
            // source chart from receiving its own event again.
            if ((ChartContainerControl.ContainerChartData.ChartXAxis == null || (ChartContainerControl.ContainerChartData.ChartXAxis != null && ChartContainerControl.ContainerChartData.ChartXAxis.Title == xAxisTitle))
                            && ChartContainerControl.ContainerChartData.ChartTitle != chartName)
            {
                ChartContainerControl.FromZedGraph_MouseUpEvent(e);
            }
        }

        void FromZedGraph_MouseDownEvent(string chartName, string xAxisTitle, System.Windows.Forms.MouseEventArgs e)
        {
            // Same X-axis and source filter as the mouse-up relay, applied to mouse-down.
            if ((ChartContainerControl.ContainerChartData.ChartXAxis == null || (ChartContainerControl.ContainerChartData.ChartXAxis != null && ChartContainerControl.ContainerChartData.ChartXAxis.Title == xAxisTitle))
                            && ChartContainerControl.ContainerChartData.ChartTitle != chartName)
            {
                ChartContainerControl.FromZedGraph_MouseDownEvent(e);
            }
        }

        void FromZedGraph_MouseMoveEvent(string chartName, string xAxisTitle, System.Windows.Forms.MouseEventArgs e)
        {
            // Same filter, applied to mouse-move, so linked charts follow the pointer.
            if ((ChartContainerControl.ContainerChartData.ChartXAxis == null || (ChartContainerControl.ContainerChartData.ChartXAxis != null && ChartContainerControl.ContainerChartData.ChartXAxis.Title == xAxisTitle))
                            && ChartContainerControl.ContainerChartData.ChartTitle != chartName)
            {
                ChartContainerControl.FromZedGraph_MouseMoveEvent(e);
            }
        }

        void FromZedGraph_SetConnectedXEvent(string chartName, string xAxisTitle, PriveVel.FenreRelSimpleEventArgs e)
        {
            // Same filter, applied to the request to connect X axes.
            if ((ChartContainerControl.ContainerChartData.ChartXAxis == null || (ChartContainerControl.ContainerChartData.ChartXAxis != null && ChartContainerControl.ContainerChartData.ChartXAxis.Title == xAxisTitle))
                            && ChartContainerControl.ContainerChartData.ChartTitle != chartName)
            {
                ChartContainerControl.FromZedGraph_SetConnectedXEvent(e);
            }
        }

        void FromZedGraph_ZoomEventForConnectedX(string chartName, string xAxisTitle, System.Drawing.RectangleF zoomRect)
        {
            // Same filter, so a zoom on one chart is mirrored onto linked charts with the same X
            // axis.
            if ((ChartContainerControl.ContainerChartData.ChartXAxis == null || (ChartContainerControl.ContainerChartData.ChartXAxis != null && ChartContainerControl.ContainerChartData.ChartXAxis.Title == xAxisTitle))
                            && ChartContainerControl.ContainerChartData.ChartTitle != chartName)
            {
                ChartContainerControl.FromZedGraph_ZoomEventForConnectedX(zoomRect);
            }
        }
        /// <summary>
        /// This function change the chart data in the target chart to be the same as the chart data in the sorce chart
        /// </summary>
        /// <param name="chartData">The new chart data</param>
        public void SetChatData(ChartData chartData)
        {
            // Data is replaced only when the chart indexes match, which also leaves properties
            // mode; the layout is refreshed in either case.
            if (ChartContainerControl.ContainerChartData.ChartIndex == chartData.ChartIndex)
            {
                ChartContainerControl.ContainerChartData = chartData;
                ChartContainerControl.IsInPropertiesMode = false;
            }
            OrderCharts();
        }
        /// <summary>
        /// This fucntion re-create all the charts
        /// </summary>
        public void InitiateCharts()
        {
            // A GraphParent with no loaded data leaves the current charts untouched.
            if (!LoadedGraphsData.Instance.IsContains(GraphParent))
            {
                return;
            }
            if (IsFreezAxes)
            {
                // Saves the current zoom before rebuilding so that frozen axes keep the same view
                // afterwards.
                m_PreviouseChartZoomRect = new List<System.Drawing.RectangleF>();
                m_PreviouseChartZoomRect.Add(ChartContainerControl.CurrentZoom);
            }
            else
            {
                m_PreviouseChartZoomRect = null;
            }

            ClearMainCanvas();

            int i = 0;
            // Each InitChartContainer call overwrites the single container's data, so the last
            // chart in ChartDataList is the one left displayed.
            foreach (ChartData chartData in LoadedGraphsData.Instance[GraphParent].ChartDataList)
            {
                InitChartContainer(chartData);
                if (m_PreviouseChartZoomRect != null)
                {
                    // Math.Min clamps to the last saved rectangle. With one saved rectangle and
                    // three charts, i goes 0, 1, 2 and every chart gets rectangle 0.
                    ChartContainerControl.CurrentZoom = m_PreviouseChartZoomRect[Math.Min(i++, m_PreviouseChartZoomRect.Count - 1)];
                }
            }
            OrderCharts();
            
        }

        private void ClearMainCanvas()
        {
            // Forces a full collection and waits for pending finalizers, which blocks the calling
            // thread until they have run.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public Color GridBackgroundColor { get; set; }
        public Color X_AxisTitleColor { get; set; }
        public Color GridNumbersColor { get; set; }
        public Color GridBorderColor { get; set; }
        public Color GridLinesColor { get; set; }
        public int GridLines_NumOfHorizontalLines { get; set; }
        public int GridLines_NumOfVerticalLines { get; set; }
        public bool GridLines_IsVisible { get; set; }
        public ChartListPropertiesHandler.ChartsOrder ChartsOrder { get; set; }
        /// <summary>
        /// This function kepp to see whether we are in the properties mode
        /// (i.e : if one of the charts is in properties mode)
        /// </summary>
        public bool IsPropertiesMode
        {
            get
            {
                // With a single container this mirrors its flag directly.
                if (ChartContainerControl.IsInPropertiesMode)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// this variable contain the information about who is its grand-parent
        /// i.e : when someone to access the LoadedGraphsData.Instance (LoadedGraphsData) variable
        /// this control (ChartListContainer -user control) just pass it the GraphParent name
        /// </summary>
        public string GraphParent { get; set; }

        /// <summary>
        /// This function arranges the charts in Columns
        /// </summary>
        private void ArangeHorizontally()
        {
            double temporaryLocation = 0;
            // Dividing by 1 gives one full-height row; the width leaves a 2-pixel margin.
            double containerHeight = ActualHeight / 1;
            ChartContainerControl.Height = containerHeight;
            ChartContainerControl.Width = ActualWidth - 2;
            Canvas.SetLeft(ChartContainerControl, 0);
            Canvas.SetTop(ChartContainerControl, temporaryLocation);
            temporaryLocation += ChartContainerControl.Height;
        }
        /// <summary>
        /// This function arranges the charts in Rows
        /// </summary>
        private void ArangeVertically()
        {
            double temporaryLocation = 0;
            double containerWidth = (ActualWidth - 2) ;
            // Sets the height 4 pixels above ActualHeight and the width 2 below ActualWidth, and
            // places the container at the left edge.
            ChartContainerControl.Height = ActualHeight + 4;
            ChartContainerControl.Width = containerWidth;
            Canvas.SetLeft(ChartContainerControl, temporaryLocation);
            Canvas.SetTop(ChartContainerControl, 0);
            temporaryLocation += ChartContainerControl.Width;
        }
        /// <summary>
        /// This function arranges the charts in M*N Matrix where number of columns Equal number of rows
        /// </summary>
        private void ArangeMatrix_NumberOfChartsIsSqrt(int numberOfRowsColumns, ref double containerWidth, ref double containerHeight, ref int numberOfColumns)
        {
            // Splits the area evenly into an n-by-n grid. With ActualWidth 802, ActualHeight 597
            // and n = 2, each cell is 400 by 300. An n of 0 gives infinite sizes rather than an
            // exception, because the division is on doubles.
            containerWidth = (ActualWidth - 2) / numberOfRowsColumns;
            containerHeight = (ActualHeight + 3) / numberOfRowsColumns; 
            numberOfColumns = numberOfRowsColumns;
        }
        /// <summary>
        /// This function arranges the charts in M*N Matrix where number of columns doesn't Equal number of rows
        /// </summary>
        private void ArangeMatrix_NumberOfChartsIsNotSqrt(int numberOfColumns, int numberOfRows, ref double containerWidth, ref double containerHeight)
        {
            // With ActualWidth 902, ActualHeight 597, 3 columns and 2 rows, each cell is 300 by
            // 300.
            containerWidth = (ActualWidth - 2) / numberOfColumns;
            containerHeight = (ActualHeight + 3) / numberOfRows; 
        }
        /// <summary>
        /// This function arranges the charts in matrix order
        /// </summary>
        private void ArangeMatrix()
        {
             // Matrix order uses the same single-container layout as vertical order.
             ArangeVertically();           
        }
        /// <summary>
        /// This function sizes the single chart to fill the control
        /// </summary>
        private void OneChartOrder()
        {
            ChartContainer chartContainer = ChartContainerControl;
            if (chartContainer == null)
            {
                return;
            }
            // Sizes the container 2 pixels narrower than the control and 7 pixels taller.
            chartContainer.Width = ActualWidth - 2;
            chartContainer.Height = ActualHeight + 7;
        }
        /// <summary>
        /// This functon orders the chart once the control has a size
        /// </summary>
        private void OrderCharts()
        {
            try
            {
                // Before the first layout pass both sizes are 0, so sizing waits for Loaded or
                // SizeChanged.
                if (ActualHeight == 0 && ActualWidth == 0)
                {
                    return;
                }
                OneChartOrder();
            }
            catch (Exception ex)
            {
                ErrLog.WriteError(ex.Message);
                // Layout failures are logged and also shown in a message box.
                System.Windows.Forms.MessageBox.Show(ex.Message + "---\r\n", "提示");
            }
        }
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OrderCharts();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            OrderCharts();
        }

         /// <summary>
        /// This function calls chart container function to conect its inner Zedgraph controls
        /// </summary>
        public void SetChartConnected()
        {
            // Applies to the single chart container.
            ChartContainerControl.SetConnected();

        }

        /// <summary>
        /// This function is used for initiated the marker location
        /// </summary>
        public void SetVerticalMarkers(int containerIndex)
        {
            // The container index argument does not change the call; the markers of the single
            // container are set.
            ChartContainerControl.SetVerticalMarkers();

        }

        private void CurrentMarkerDataEventReceiver(object sender, MarkersDeltaChanged_EventArgs e)
        {
            if (CurrentMarkerDataEvent != null)
            {
                // Relays the chart's marker change with the original sender.
                CurrentMarkerDataEvent(sender, e);
            }
        }

        public void ClearCharts()
        {
            // A new empty ChartData clears what the container shows.
            ChartContainerControl.ContainerChartData = new ChartData();
        }

        /// <summary>
        /// When true, InitiateCharts keeps the current zoom across a rebuild.
        /// </summary>
        public bool IsFreezAxes { get; set; }
        #region 常规操作
        public void add()
        {
            // Same checks as BTN_Add_Click, but a full list does not clear osciParameter. When a
            // timer preset adds several items to a nearly full list, each extra add shows its own
            // message box.
            if (CBOX_ParametersList.Items.Count >= PriveVel.FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording)
            {
                System.Windows.Forms.MessageBox.Show("最多选择4个参数", "提示");
                return;
            }
            if (DATAREC_ParameterSelection.ParameterData == null)
            {
                return;
            }
            // add reads whatever the selection control currently holds, which is why the timer
            // handlers set com_sort and com_Single just before calling it.
            ParameterData paramDataToAdd = new ParameterData();
            paramDataToAdd.ParameterFullData = DATAREC_ParameterSelection.ParameterData;
            paramDataToAdd.ParameterAxis = DATAREC_ParameterSelection.AxisLetter;
            paramDataToAdd.ParameterIndex = 0;

            if (DATAREC_ParameterSelection.ArrayIndex >= 0)
            {
                if (paramDataToAdd.ParameterFullData.IsArray == PriveVel.FenreRelControllerData.BoolData.False || DATAREC_ParameterSelection.ArrayIndex > paramDataToAdd.ParameterFullData.MaxArrayIndex)
                {
                    System.Windows.Forms.MessageBox.Show("索引超出范围", "提示");
                    return;
                }
                
                paramDataToAdd.ParameterIndex = DATAREC_ParameterSelection.ArrayIndex;
            }

            if (SimpleEventParametersHandle != null)
            {
                SimpleEventParametersHandle();
            }
            CBOX_ParametersList.Items.Add(paramDataToAdd);
            CBOX_ParametersList.Foreground = Brushes.RoyalBlue;
            ParametersList();
            Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
        }
        public void remove()
        {
            // Dispatcher.Invoke runs inline when called on the UI thread, as it is from
            // WaitCommand_1003. Unlike BTN_Remove_Click, osciParameter is kept.
            this.Dispatcher.Invoke((Action)delegate
            {
                CBOX_ParametersList.Items.Clear();
                ParametersList();
                Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
            });

        }
        #endregion
        #region 观测区域鼠标点击
        private void lab_ParametersList1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            lab_ParametersList1.Content = "";
            // Removes by position, so the items after it move up one slot and ParametersList
            // relabels them. This label is only visible, and so only clickable, when item 0
            // exists.
            CBOX_ParametersList.Items.Remove(CBOX_ParametersList.Items[0]);
            ParametersList();
            Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
        }

        private void lab_ParametersList2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            lab_ParametersList2.Content = "";
            // Removes the second item; later items shift up one slot.
            CBOX_ParametersList.Items.Remove(CBOX_ParametersList.Items[1]);
            ParametersList();
            Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
        }
        private void lab_ParametersList3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            lab_ParametersList2.Content = "";
            // Removes the third item; ParametersList then rewrites every label from the remaining
            // items.
            CBOX_ParametersList.Items.Remove(CBOX_ParametersList.Items[2]);
            ParametersList();
            Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
        }
        private void lab_ParametersList4_MouseDown(object sender, MouseButtonEventArgs e)
        {
            lab_ParametersList2.Content = "";
            // Removes the fourth item, then relabels the remaining slots.
            CBOX_ParametersList.Items.Remove(CBOX_ParametersList.Items[3]);
            ParametersList();
            Parameter.Instance.m_OscilloscopeData = CBOX_ParametersList.Items.Count;
        }
        #endregion
        #region 计数器
        private void WaitCommand_1003(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a pool thread; Invoke blocks it until the UI thread has cleared the
            // list.
            this.Dispatcher.Invoke((Action)delegate
            {
                remove();
            });
        }
        private void WaitCommand_8000(object sender, ElapsedEventArgs e)
        {
            // j is local and starts at 1 on every call, so the first branch runs each time the
            // timer fires.
            int j = 1;
            this.Dispatcher.Invoke((Action)delegate
            {
                if (j == 1)
                {
                    // These two selections update the selection control before add reads its
                    // ParameterData; the indexes refer to entries of its sort and item combo
                    // boxes.
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 4;
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = 3;
                    add();
                    j++;
                }
                else
                {
                    j = 2;
                }

            });
        }

        private void WaitCommand_1006(object sender, ElapsedEventArgs e)
        {
            // Same preset as WaitCommand_8000: sort 4, item 3, added once per firing.
            int j = 1;
            this.Dispatcher.Invoke((Action)delegate
            {
                if (j == 1)
                {
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 4;
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = 3;
                    add();
                    j++;
                }
                else
                {
                    j = 2;
                }

            });
        }
        private void WaitCommand_2007(object sender, ElapsedEventArgs e)
        {
            // Same preset as WaitCommand_8000: sort 4, item 3.
            int j = 1;
            this.Dispatcher.Invoke((Action)delegate
            {
                if (j == 1)
                {
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 4;
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = 3;
                    add();
                    j++;
                }
                else
                {
                    j = 2;
                }

            });
        }
        private void WaitCommand_600(object sender, ElapsedEventArgs e)
        {
            // Same preset as WaitCommand_8000: sort 4, item 3.
            int j = 1;
            this.Dispatcher.Invoke((Action)delegate
            {
                if (j == 1)
                {
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 4;
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = 3;
                    add();
                    j++;
                }
                else
                {
                    j = 2;
                }

            });
        }
        private void WaitCommand_1004(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)delegate
            {
                //电机位置
                for (int i = 2; i < 5; i++)
                {
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 2;  //FB
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = i;
                    add();
                }
            });
        }
        private void WaitCommand_1005(object sender, ElapsedEventArgs e)
        {
            // Adds sort 2, item 1 once per firing.
            int j = 1;
            this.Dispatcher.Invoke((Action)delegate
            {
                if (j == 1)
                {
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 2;
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = 1;
                    add();
                    j++;
                }
                else
                {
                    j = 2;
                }

            });
        }
        private void WaitCommand_10050(object sender, ElapsedEventArgs e)
        {
            int j = 1;
            this.Dispatcher.Invoke((Action)delegate
            {
                if (j == 1)
                {
                    // Adds two parameters in order, sort 3 item 4 then sort 2 item 1, so they land
                    // in consecutive slots.
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 3;
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = 4;
                    add();

                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 2;
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = 1;
                    add();
                    j++;
                }
                else
                {
                    j = 2;
                }
            });
        }
        private void WaitCommand_1007(object sender, ElapsedEventArgs e)
        {
            int j = 1;
            this.Dispatcher.Invoke((Action)delegate
            {
                if (j == 1)
                {
                    // Adds sort 0, item 4 once per firing.
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 0;
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = 4;
                    add();
                    j++;
                }
                else
                {
                    j = 2;
                }

            });
        }
        private void WaitCommand_1008(object sender, ElapsedEventArgs e)
        {
            int j = 1;
            this.Dispatcher.Invoke((Action)delegate
            {
                if (j == 1)
                {
                    // Adds items 2 and 3 of sort 0, in that order.
                    for (int i = 2; i < 4; i++)
                    {
                        DATAREC_ParameterSelection.com_sort.SelectedIndex = 0;
                        DATAREC_ParameterSelection.com_Single.SelectedIndex = i;
                        add();
                    }
                    j++;
                }
                else
                {
                    j = 2;
                }
            });
        }
        private void test2()
        {
            this.Dispatcher.Invoke((Action)delegate
            {
                //电机位置
                for (int i = 2; i < 5; i++)
                {
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = 2;  //FB
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = i;
                    add();
                }
            });
        }
        #endregion
        #region 观测参数的名称和条数
        public void pNameNum()
        {
            // Saves the label texts and the item count into shared Parameter fields, which db uses
            // to restore the list and labels.
            Parameter.pNameDes[0] = lab_ParametersList1.Content.ToString().Trim();
            Parameter.pNameDes[1] = lab_ParametersList2.Content.ToString().Trim();
            Parameter.pNameDes[2] = lab_ParametersList3.Content.ToString().Trim();
            Parameter.pNameDes[3] = lab_ParametersList4.Content.ToString().Trim();
            Parameter.pNameNum = Parameter.Instance.m_OscilloscopeData;
        }
        #endregion
        #region 调用选择曲线
        private void addItem(int sortIndext, int startIndex, int stopIndex)
        {
            this.Dispatcher.Invoke((Action)delegate
            {
                // Adds stopIndex minus startIndex items from one sort; for example (2, 2, 5) adds
                // items 2, 3 and 4 like WaitCommand_1004. A start not below the stop adds nothing.
                for (int i = startIndex; i < stopIndex; i++)
                {
                    DATAREC_ParameterSelection.com_sort.SelectedIndex = sortIndext;  //FB
                    DATAREC_ParameterSelection.com_Single.SelectedIndex = i;
                    add();
                }
            });
        }
        #endregion
        #region 通道类型改变时调用
        public void LayOutChartsForChannels()
        {
            this.Dispatcher.Invoke((Action)delegate
            {
                // Only values 1 to 4 change the layout; any other value leaves the visibility of
                // every chart as it is.
                if (Parameter.osciChannel == 1)
                {
                    ChartContainerControl.Visibility = Visibility.Visible;
                    ChartMutiAisel1.Visibility = Visibility.Hidden;
                    ChartMutiAisel2.Visibility = Visibility.Hidden;
                    ChartMutiAisel3.Visibility = Visibility.Hidden;
                    ChartMutiAisel4.Visibility = Visibility.Hidden;
                }
                if (Parameter.osciChannel == 2)
                {
                    // Two stacked charts 300 high at tops 80 and 360. The fixed width of 950 does
                    // not follow the control's size as OrderCharts does.
                    ChartMutiAisel1.Visibility = Visibility.Visible;
                    ChartMutiAisel1.Height = 300;
                    ChartMutiAisel1.Width = 950;
                    Canvas.SetTop(ChartMutiAisel1, 80);
                    Canvas.SetLeft(ChartMutiAisel1, 0);

                    ChartMutiAisel2.Visibility = Visibility.Visible;
                    ChartMutiAisel2.Height = 300;
                    ChartMutiAisel2.Width = 950;
                    Canvas.SetTop(ChartMutiAisel2, 360);
                    Canvas.SetLeft(ChartMutiAisel2, 0);

                    ChartContainerControl.Visibility = Visibility.Hidden;
                    ChartMutiAisel3.Visibility = Visibility.Hidden;
                    ChartMutiAisel4.Visibility = Visibility.Hidden;
                }
                if (Parameter.osciChannel == 3)
                {
                    // Three charts 200 high at tops 80, 260 and 450, with the single-chart
                    // container hidden.
                    ChartMutiAisel1.Visibility = Visibility.Visible;
                    ChartMutiAisel1.Height = 200;
                    ChartMutiAisel1.Width = 950;
                    Canvas.SetTop(ChartMutiAisel1, 80);
                    Canvas.SetLeft(ChartMutiAisel1, 0);

                    ChartMutiAisel2.Visibility = Visibility.Visible;
                    ChartMutiAisel2.Height = 200;
                    ChartMutiAisel2.Width = 950;
                    Canvas.SetTop(ChartMutiAisel2, 260);
                    Canvas.SetLeft(ChartMutiAisel2, 0);

                    ChartMutiAisel3.Visibility = Visibility.Visible;
                    ChartMutiAisel3.Height = 200;
                    ChartMutiAisel3.Width = 950;
                    Canvas.SetTop(ChartMutiAisel3, 450);
                    Canvas.SetLeft(ChartMutiAisel3, 0);

                    ChartContainerControl.Visibility = Visibility.Hidden;
                    ChartMutiAisel4.Visibility = Visibility.Hidden;
                }
                if (Parameter.osciChannel == 4)
                {
                    // Four charts 150 high at tops 80, 210, 360 and 510.
                    ChartMutiAisel1.Visibility = Visibility.Visible;
                    ChartMutiAisel1.Height = 150;
                    ChartMutiAisel1.Width = 950;
                    Canvas.SetTop(ChartMutiAisel1, 80);
                    Canvas.SetLeft(ChartMutiAisel1, 0);

                    ChartMutiAisel2.Visibility = Visibility.Visible;
                    ChartMutiAisel2.Height = 150;
                    ChartMutiAisel2.Width = 950;
                    Canvas.SetTop(ChartMutiAisel2, 210);
                    Canvas.SetLeft(ChartMutiAisel2, 0);

                    ChartMutiAisel3.Visibility = Visibility.Visible;
                    ChartMutiAisel3.Height = 150;
                    ChartMutiAisel3.Width = 950;
                    Canvas.SetTop(ChartMutiAisel3, 360);
                    Canvas.SetLeft(ChartMutiAisel3, 0);

                    ChartMutiAisel4.Visibility = Visibility.Visible;
                    ChartMutiAisel4.Height = 150;
                    ChartMutiAisel4.Width = 950;
                    Canvas.SetTop(ChartMutiAisel4, 510);
                    Canvas.SetLeft(ChartMutiAisel4, 0);

                    ChartContainerControl.Visibility = Visibility.Hidden;
                }
            });
        }
        /// <summary>
        /// 使用子线程来监听改变，计数器方式性能差，在界面关闭时不能停止
        /// </summary>
        private void db()
        {
            Action updateListThread2 = null;

            // Polls once a second until Parameter.tdStatus[0] becomes false; each Connect starts
            // another copy of this loop.
            while (Parameter.tdStatus[0])
            {
                Thread.Sleep(1000);
                // trigerTest is not reset here, so this action runs every second while the flag
                // stays true. Items are added only until the count reaches Parameter.pNameNum; for
                // example, with pNameNum 3 and one item, the first pass makes two add calls and
                // later passes make none.
                if (Parameter.trigerTest == true)
                {
                    Action updateListThread = () =>
                    {
                        for (int i = CBOX_ParametersList.Items.Count; i < Parameter.pNameNum; i++)
                        {
                            this.add();
                        }
                        lab_ParametersList1.Content = Parameter.pNameDes[0];
                        lab_ParametersList2.Content = Parameter.pNameDes[1];
                        lab_ParametersList3.Content = Parameter.pNameDes[2];
                        lab_ParametersList4.Content = Parameter.pNameDes[3];

                    };
                    // Invoke blocks this thread until the UI thread has run the update, so passes
                    // never overlap.
                    this.Dispatcher.Invoke(updateListThread);
                }
                if (Parameter.osciOrder == true)
                {
                    // Reset before acting, so each request to blank the labels is handled once.
                    Parameter.osciOrder = false;
                    updateListThread2 = () =>
                    {
                        lab_ParametersList1.Content = "";
                        lab_ParametersList2.Content = "";
                        lab_ParametersList3.Content = "";
                        lab_ParametersList4.Content = "";
                    };
                    this.Dispatcher.Invoke(updateListThread2);
                }
            }

        }
        #endregion

    }
}
