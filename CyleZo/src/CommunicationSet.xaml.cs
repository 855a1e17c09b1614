/*
 * Drives a WPF window that finds servo nodes on a USB-CAN adapter, keeps a saved list of
 * connection entries, and opens or closes a session with the selected entry. A scan sends a
 * two-byte probe to each CAN ID in a range the user picks. A worker thread then drains the
 * adapter's receive queue and records each replying number in Parameter.CanItem. Adding to the
 * list turns those numbers into description strings, which are kept in Parameter.Instance, the
 * saved connection list and an XML file holding the display order. Connecting first probes the
 * selected ID, sends an Open message, waits for a modal progress dialog and, 500 ms later, reads
 * the device's version text and starts the uploads and the shared timeout timer. Most state lives
 * in static or singleton objects such as Parameter, WatchCommunicat and FenreRelCommunication, so
 * the handlers mostly set shared flags and call shared objects rather than return values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OscilloscopeLibrary;
using LanleRia;
using VelraZo;
using PriveVel;
using System.Xml.Linq;
using System.Xml;
using System.Windows.Threading;
using System.Timers;
using BelviVo;



namespace CyleZo
{
    /// <summary>
    /// CommunicationSet.xaml 的交互逻辑
    /// </summary>
    public partial class CommunicationSet : Window
    {
        /// <summary>
        /// Pairs a driver ID with a baud rate as plain strings; the constructor stores both
        /// arguments as given, nulls included.
        /// </summary>
        public class CommunicatInformation
        {
            public String DriverID { get; set; }

            public String BaudRate { get; set; }

            public CommunicatInformation(String driverID, String baudRate)
            {
                this.DriverID = driverID;
                this.BaudRate = baudRate;
            }
        }

        private List<CommunicatInformation> m_ListCommunicatInformation = new List<CommunicatInformation>();

        /// <summary>
        /// Null once the window has loaded and "Close" once closing has begun.
        /// </summary>
        public String m_ONOFF;

        /// <summary>
        /// Loop guard shared by two threads. ConnectTest2 sets it true before starting the autoTest
        /// reader and false after its 1.5 s wait, and autoTest also clears it when the receive
        /// queue is empty.
        /// </summary>
        private bool flag = true;

        private bool m_bConnectType;//false:can  true:ethercat
        private FenreRelCanWrapperPro m_FenreRelCanWrapperPro;
        private FenreRelCanCommunicator_Manager m_FenreRelCanCommunicator_Manager;

        /// <summary>
        /// Set by the stop button. ConnectTest2 checks it before each probe, resets it and returns
        /// -4.
        /// </summary>
        public bool m_ConnectStop = false;

        //静止连接时的地址设置
        private int m_MaxTestID = 0;
        /// <summary>
        /// Both fields hold full CAN identifiers, not the typed numbers. btnConnectTest_Click adds
        /// 1600 to each, or 48 when Parameter.sfMode is set, so typing 1 and 64 scans 1601 to 1664.
        /// </summary>
        private int m_StartTestID = 0;

        //记录当前连接的轴
        private String m_Axis;

        /// <summary>
        /// Command names and the controls they fill; StartUploadingData passes both to
        /// DataControlsUploader.
        /// </summary>
        private List<String> m_CommandsList;
        private Dictionary<String, Control> m_CommandStringToControl;

        private DataControlsUploader m_DataControlsUploader;

        /// <summary>
        /// Set by the constructor to the most recently constructed window.
        /// </summary>
        public static CommunicationSet instance = null;

        /// <summary>
        /// False means there are unsaved edits. IsCanExitPage asks before leaving while it is
        /// false, and the combo box and key-up handlers set it false again once loading has ended.
        /// </summary>
        private bool m_IsCanExit = false;

        private bool setAny;

        //监视对象
        private WatchCommunicat[] m_ArrayWatchCommunicat = new WatchCommunicat[127];
        /// <summary>
        /// Starts at -1, meaning no reply yet. autoTest adds one per counted reply frame, so after
        /// three replies it is 2 and ConnectTest2 reports 3. btnConnectTest_Click renews the first
        /// entries of the 127-slot array up to this count, then sets the count back to -1.
        /// </summary>
        private int m_iWatchCommunicatCount = -1;
        private Dictionary<int, WatchCommunicat> m_dicWatchCommunicat = new Dictionary<int, WatchCommunicat>();

        //USBCAN驱动存放路径
        private string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Driver_installations");

        /// <summary>
        /// While true, ConnectTest2 sends probes without closing the session first; when false, it
        /// calls DisConnectCommunicat before every probe.
        /// </summary>
        private bool m_successOK = true;

        /// <summary>
        /// Lets long loops on the UI thread keep the window responsive by processing queued
        /// dispatcher work in the middle of the loop.
        /// </summary>
        public static class DispatcherHelper
        {
            /// <summary>
            /// Runs a nested dispatcher loop until a Background-priority callback clears the
            /// frame's Continue flag. Every queued operation of higher priority, such as input,
            /// layout and rendering, is processed first. It uses the calling thread's dispatcher,
            /// and an InvalidOperationException from PushFrame is swallowed, so in that case the
            /// call simply returns.
            /// </summary>
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
            public static void DoEvents()
            {
                DispatcherFrame frame = new DispatcherFrame();
                var exitFrameOperation = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                    new DispatcherOperationCallback(ExitFrames), frame);

                try
                {
                    Dispatcher.PushFrame(frame);
                }
                catch (System.InvalidOperationException)
                {

                }
            }

            /// <summary>
            /// Setting Continue to false makes the pending PushFrame return as soon as this
            /// callback finishes.
            /// </summary>
            private static object ExitFrames(object frame)
            {
                ((DispatcherFrame)frame).Continue = false;
                return null;
            }
        }

        public CommunicationSet()
        {
            InitializeComponent();
            // Selecting index 1 (CAN) here happens before m_IsInitEnded is true, so the selection
            // handler sets CAN mode without marking the page as edited.
            comboBComType.SelectedIndex = 1;
            m_FenreRelCanWrapperPro = new FenreRelCanWrapperPro();
            m_IsCanExit = false;
            m_IsInitEnded = false;

            //界面初始化按钮状态
            NewConnect(true);
            m_FenreRelCanCommunicator_Manager = new FenreRelCanCommunicator_Manager();
            //获取超时定时器
            Parameter.Instance.m_TimeOutTimer.Interval = 1000;
            // The timeout timer belongs to Parameter.Instance and outlives this window. With the
            // 1000 ms interval, TimerOutHandel checks the timeout flag on each tick while the
            // timer runs, and every constructed window adds its own handler.
            Parameter.Instance.m_TimeOutTimer.Elapsed += new ElapsedEventHandler(TimerOutHandel);

            instance = this;
        }

        /// <summary>
        /// 通信超时函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TimerOutHandel(object sender, ElapsedEventArgs e)
        {
            // Elapsed may fire off the UI thread. The shared flags are therefore cleared first, so
            // other senders stop. The controls and the CAN manager are then reset inside
            // Dispatcher.Invoke. Last, the flag is cleared and the timer stopped, so one timeout
            // produces one reset.
            if (Parameter.Instance.m_bTimeOutFlag)
            {
                //出于安全考虑停止发送消息
                Parameter.Instance.m_Connectindex = false;
                Parameter.Instance.m_bConnected = false;
                Parameter.Instance.m_bDisConnected = true;
                Parameter.Instance.m_bCommunicatTextFlag = false;
                //断开连接
                this.Dispatcher.Invoke((Action)(() =>
                {
                    m_FenreRelCanCommunicator_Manager.Close();
                    btn_NewConnect.IsEnabled = true;
                    btn_Connect.IsEnabled = true;
                    // Blanking the text before SetTextSpeed makes the speed display show nothing;
                    // the hardware version is cleared the same way just below.
                    WatchCommunicat.m_CommunicatString = "";
                    
                    WatchCommunicat.SetTextSpeed();
                    WatchCommunicat.m_HardVision = "";
                    WatchCommunicat.SetTextHardVision();
                    btnConnectTest.IsEnabled = true;
                    btnAddListbox.IsEnabled = true;
                    textBoxComuicationName.IsEnabled = true;
                    m_CommunicatModeControl.Disconnect(false);
                }));
                Parameter.Instance.m_bTimeOutFlag = false;
                Parameter.Instance.m_TimeOutTimer.Stop();
            }
        }

        /// <summary>
        /// Invoke moves the clear onto the UI thread, so any thread may call this; the call blocks
        /// until the list is empty.
        /// </summary>
        public void ietmClear()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                LBOX_Connections.Items.Clear();
            }));
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hides rather than closes, so the window and its fields remain for the static
            // instance.
            this.Hide();
        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by this element; DragMove needs the left button to be
            // down, which this handler guarantees.
            DragMove();
        }

        private void SaveList()
        {
            try
            {
                //创建待保存的连接信息列表
                FenreRelConnHandlerList.Instance.Clear();
                // The saved list is rebuilt from m_listFenreRelConnectionData each time. Any
                // exception is swallowed, so a failed save shows no message.
                foreach (FenreRelConnectionData connData in Parameter.Instance.m_listFenreRelConnectionData)
                {
                    FenreRelConnHandlerList.Instance.AddConnection(connData);
                }

                FenreRelConnHandlerList.Instance.SaveList();
                FenreRelConnHandlerList.Instance.SaveListvision();      
            }
            catch (System.Exception)
            {

            }
        }

        //窗口初始化信息
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Marks the window as open again after a previous close.
            m_ONOFF = null;

            m_CommunicatModeControl.connect();

            //初始化界面参数
            InitConnectionsList();
            // With no saved entries there is nothing to connect to. Connect, disconnect and the
            // list stay disabled until btnAddListbox_Click enables them.
            if (Parameter.Instance.m_listComunicationInfoShow.Count < 1)
            {
                btn_Connect.IsEnabled = false;
                btn_DisConnect.IsEnabled = false;
                LBOX_Connections.IsEnabled = false;
            }
             
            // A false comboboxStyle selects the Chinese texts and true the English ones; the same
            // test chooses the language of every message in this class.
            if (!Parameter.comboboxStyle)
            {
                textBoxComuicationName.ToolTip = "输入连接信息";
            }
            else
            {
                textBoxComuicationName.ToolTip = "Enter connection information";
            }

            // Only from here on do edits count as unsaved changes.
            m_IsInitEnded = true;

            // The "P" layout moves the mode control to a top of 690 and shortens the output box to
            // 462.
            if (Parameter.Versions == "P")
            {
                Canvas.SetTop(m_CommunicatModeControl, 690);
                tbox_show.Height = 462;
            }
        }

        #region 连接初始化
        /// <summary>
        /// Rebuilds the visible list in saved order. A name from Node_list.xml is shown only if it
        /// is a key of the connection dictionary: a file with A, B, C where only A and C are known
        /// shows A and C. Writing the list back then drops B from the file too.
        /// </summary>
        public void InitConnectionsList()
        {
            LBOX_Connections.Items.Clear();

            readItemList();      //从文件读取条目顺序列表

            foreach (String key in Parameter.itemList)
            {
                if (Parameter.Instance.m_DiscComunicationInfoShowConnectionData.ContainsKey(key))
                {
                    LBOX_Connections.Items.Add(key);
                }
            }

            writeItemList();     //将当前所有条目写入文件

            //读取切换数据
            if (Parameter.Instance.m_oldversion)
            {
                // With the old-version flag set, the shown-info list is emptied after the box is
                // filled, so Window_Loaded_1 then disables the connect controls.
                Parameter.Instance.m_listComunicationInfoShow.Clear();
            }

            //选定第一个
            LBOX_Connections.SelectedIndex = 0;
        }
        #endregion

        #region 初始化参数到文本框
        /// <summary>
        /// The default stop IDs match the caps in textBoxStopTestID_TextChanged_1: 64 normally and
        /// 127 in sfMode. The write goes through the dispatcher, so other threads may call this.
        /// </summary>
        public void iniTextBox()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                if (!Parameter.sfMode)   //sfmode默认默认off
                {
                    textBoxStopTestID.Text = "64";
                }
                else
                {
                    textBoxStopTestID.Text = "127";
                }
            }));
        }
        #endregion

        #region 是否退出编辑界面
        /// <summary>
        /// Returns true at once when nothing is marked edited; otherwise it asks Yes/No and returns
        /// false on No. A Yes returns true without saving anything here. Both true paths clear
        /// m_IsInitEnded, so later control events stop marking edits.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (!m_IsCanExit)
            {
                System.Windows.Forms.DialogResult m_Result;
                if (!Parameter.comboboxStyle)
                {
                    m_Result = System.Windows.Forms.MessageBox.Show("是否保存修改?", "提示", System.Windows.Forms.MessageBoxButtons.YesNo);
                }
                else
                {
                    m_Result = System.Windows.Forms.MessageBox.Show("Do you want to save the changes?", "Tip", System.Windows.Forms.MessageBoxButtons.YesNo);
                }
                if (m_Result == System.Windows.Forms.DialogResult.No)
                {
                    return false;
                }
            }
            m_IsInitEnded = false;
            return true;
        }
        #endregion

        private void comboBComType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //切换通讯模式
            if (comboBComType.SelectedIndex == 0)
            {
                // Index 0 is EtherCat (m_bConnectType true). Index 1 is CAN, which also fixes the
                // communication mode to Can.
                m_bConnectType = true;
            }
            else
            {
                m_bConnectType = false;
                Parameter.Instance.m_CommunicationMode = Parameter.CommunicationMode.Can;
            }
            // Changes that happen while the window is still initializing do not count as edits.
            if (m_IsInitEnded)
            {
                m_IsCanExit = false;
            }
        }

        /// <summary>
        /// False until Window_Loaded_1 finishes, and false again after IsCanExitPage returns true.
        /// </summary>
        private bool m_IsInitEnded = false;
        private void TBOX_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (m_IsInitEnded)
            {
                m_IsCanExit = false;
            }
        }

        //等待时间
        public static void Delay(int mm)
        {
            // Waits mm milliseconds by looping and pumping the dispatcher, so the UI stays live;
            // Delay(200) returns after at least 200 ms of wall-clock time. The loop keeps one core
            // busy, and a click handled during the wait runs inside this call.
            DateTime ThisMoment = DateTime.Now;
            while (ThisMoment.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
        }

        /// <summary>
        /// Connects in stages. It checks that an entry is selected and that the adapter opens, then
        /// probes the selected ID and counts how many frames answer it. It then closes any previous
        /// session, reopens the channel and sends Open. Last, it shows the modal progress dialog
        /// and schedules WaitCommand_9, which finishes setting up the connected state.
        /// </summary>
        private void btn_Connect_Click(object sender, RoutedEventArgs e)
        {

            //初始化列表未选中设备
            if (LBOX_Connections.SelectedIndex < 0)
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("在列表中选择连接信息，再点击连接", "提示");
                }
                else
                {
                    System.Windows.MessageBox.Show("Select connection information from the list and then click Connect", "Tips");
                }
                return;
            }
            try
            {
                
                // A false result from opening channel 0 on the shared wrapper shows the adapter
                // and driver checklist. A DllNotFoundException, caught below, means the native
                // driver library could not be loaded at all.
                if (!FenreRelCanWrapperPro.instanse.InitCanProChannel(0))
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("1.请检查USBCAN调试器是否正常连接至电脑的USB接口\r\n2.请检查是否正确安装USBCAN调试器的驱动\r\n3.请检查电脑中是否打开了其他CAN通讯上位机（如eRunner、Ecantools）\r\n注：USBCAN调试器驱动存放路径为：" + path + "\r\n文件夹内DriverSetup64.exe（64位）或DriverSetup.exe（32位）");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("1.Please check that the USB CAN device is properly connected to the USB port of your computer.\r\n2.Please check that the driver for the USB CAN device is installed correctly.\r\n3.Please check whether other CAN communication software (such as eRunner and Ecantools) are enabled in the computer.\r\nTips:the driver for the USB CAN device is in " + path + "\\DriverSetup64.exe(64bit) or \\DriverSetup.exe(32bit)");
                    }
                    return;
                }
            }
            catch (System.DllNotFoundException m_ex)
            {
                string title = "";
                string subject = "";
                if (!Parameter.comboboxStyle)
                {
                    title = "提示";
                    subject = "\r\n" + "解决方案：请到"+path+"下：\r\n1.运行DriverSetup64.exe（64位）或DriverSetup.exe（32位）安装驱动程序。\r\n2.运行sqlnclix64.msi（64位）或sqlnclix86.msi（32位）安装SQL程序。\r\n具体步骤详见eRob调试器使用说明书《3.2 驱动安装》。";
                }
                else
                {
                    title = "Tip";
                    subject = "\r\n" + "Solution: Please go to " + path + " and:\r\n1. Run DriverSetup64.exe (for 64-bit) or DriverSetup.exe (for 32-bit) to install the driver.\r\n2. Run sqlnclix64.msi (for 64-bit) or sqlnclix86.msi (for 32-bit) to install the SQL components.\r\nFor detailed steps, refer to section '3.2 Driver Installation' in the eRob Debugger User Manual.";
                }
                System.Windows.MessageBox.Show(m_ex.Message + subject, title);
                return;
            }
            String[] index = new string[0];
            // Pending frames are cleared before the probe, and replies are read 200 ms after it,
            // so the count covers answers to this probe.
            ECANDLL.ClearBuffer(1, 0, 0);
            index = new string[0];
            Delay(100);
            // Resets the per-ID reply counters 1 to 64 that autoTest uses.
            for (int i = 1; i <= 64; i++)
            {
                Parameter.CANIDs[i] = 0;
            }
            if (LBOX_Connections.Items.Count > 0)
            {
                // The first comma field of the selected entry is its CAN number, for example "5"
                // for entry 5.
                index = LBOX_Connections.SelectedItem.ToString().Split(',');
            }
            else
            {
                return;
            }


            // Same two-byte payload that ConnectTest2 sends while scanning.
            byte[] data = new byte[2];
            data[0] = 0;
            data[1] = 0x8A;

            ECANDLL.ClearBuffer(1, 0, 0);
            ECANDLL.ClearBuffer(3, 0, 0);



            // The request ID is 1600 plus the number, e.g. 1605 for entry 5. The node answers on
            // 1472 plus the number (1477), which is 128 lower and matches m_DeviceReceiveID
            // outside sfMode.
            FenreRelCanWrapperPro.instanse.Send((UInt32)(1600 + Convert.ToInt32(index[0])), data, 2, false, false);
            Delay(200);


            // reNum starts as the number of queued frames and loses one for each frame from
            // another ID. The loop runs the original count of times because i, not reNum, drives
            // it. Example: three frames, one from 1477 and two from elsewhere, leave reNum at 1.
            int reNum = ECANDLL.GetReceiveNum(1, 0, 0);
            for (int i = reNum; i > 0; i--)
            {
                UInt32 waitTime = 50;
                CAN_OBJ_QUEUE canMsgQueueObj;
                ECANDLL.Receive(1, 0, 0, out canMsgQueueObj, waitTime, 0);

                ulong p_CanID = (ulong)canMsgQueueObj.receiveMsg[0].ID;
                if ((int)p_CanID != 1472 + Convert.ToInt32(index[0]))
                {
                    --reNum;
                }
            }

            // Zero or one reply lets the connection go on. Two to ten answers from the one ID mean
            // several nodes share it, and more than ten are reported as another master on the bus.
            if (reNum > 1)
            {
                if (reNum > 10)
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("通讯异常，请检查是否已连接其他主站", "提示");
                        return;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("The communication is abnormal. Please check whether another primary station is connected", "Tips");
                        return;
                    }
                }
                else
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("检测到重复的CANID，请先断开模组电源，再断开关节之间的CAN接线。单个关节连接，逐一修改为不同CAN ID，然后点击保存按钮，等待弹出保存成功的提示后，再断电重启生效。", "提示");
                        return;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Duplicate CANIDs detected. Please Disconnect the module power supply first, and then disconnect the CAN cable between the module.  Then connect each module, change to different CAN ID one by one, then click the Save button, wait until a message is displayed indicating that the data is saved successfully. Then power off and restart the eRob Rotary Actuators.", "Tips");
                        return;
                    }
                }

            }


            try
            {
                // Closes a previous session first, so a second Connect does not stack Open
                // sessions.
                DisConnectCommunicat();

                //专门解决ECAT下涌队的问题
                for (int i = 0; i < 10; ++i)
                {
                    WatchCommunicat.SetTextSpeed();
                }
                //专门解决ECAT下涌队的问题
                Thread.Sleep(200);

                // A false m_Connectopen means initialization is still running. The user is told
                // so, and nothing else changes.
                if (!Parameter.Instance.m_Connectopen)
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("正在初始化","提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Initializing", "Tip");
                    }
                    return;
                }
                // The manager is closed before the channel is initialized again on this window's
                // own wrapper; the result is kept in m_InitSuccese.
                m_FenreRelCanCommunicator_Manager.Close();


                try
                {
                    Parameter.Instance.m_InitSuccese = m_FenreRelCanWrapperPro.InitCanProChannel(0);
                }
                catch (System.DllNotFoundException m_ex)
                {
                    string title = "";
                    string subject = "";
                    if (!Parameter.comboboxStyle)
                    {
                        title = "提示";
                        subject = "\r\n" + "解决方案：请到"+path+"下：\r\n1.运行DriverSetup64.exe（64位）或DriverSetup.exe（32位）安装驱动程序。\r\n2.运行sqlnclix64.msi（64位）或sqlnclix86.msi（32位）安装SQL程序。\r\n具体步骤详见eRob调试器使用说明书《3.2 驱动安装》。";
                    }
                    else
                    {
                        title = "Tip";
                        subject = "\r\n" + "Solution: Please go to " + path + " and:\r\n1. Run DriverSetup64.exe (for 64-bit) or DriverSetup.exe (for 32-bit) to install the driver.\r\n2. Run sqlnclix64.msi (for 64-bit) or sqlnclix86.msi (for 32-bit) to install the SQL components.\r\nFor detailed steps, refer to section '3.2 Driver Installation' in the eRob Debugger User Manual.";
                    }
                    System.Windows.MessageBox.Show(m_ex.Message + subject, title);
                    return;
                }


                //选择通讯器
                if (LBOX_Connections.SelectedIndex < 0)      //初始化列表未选中设备
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("在列表中选择连接信息，再点击连接", "提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Select connection information from the list and then click Connect", "Tips");
                    }
                    return;
                }
                else
                {
                    tbox_show.Clear();
                    Parameter.Instance.m_bConnected = false;    //解决一次断开过程中，进行多次断开连接时，发送多条断开消息
                    FenreRelCommunication.Instance.m_IsInProcess = false;
                    // The Open message is the current connection description followed by
                    // ";Open;>\r", sent to the current m_DeviceID. m_bConnected is false during
                    // the send and true after it.
                    FenreRelCommunication.Instance.SendMessageToServo((UInt64)Parameter.Instance.m_DeviceID, Parameter.Instance.m_ComunicationInfo + ";Open;>\r", null, 2000);
                    Parameter.Instance.m_bConnected = true;
                    Parameter.Instance.m_bDisConnected = false;


                    //本任务线程启动

                    WatchCommunicat.StartUploadingData();
                    // ShowDialog blocks here until the progress dialog closes; only then is the
                    // timer below created.
                    Process m_Process = new Process();
                    m_Process.ShowDialog();


                    //通讯指令全部完成后执行
                    System.Timers.Timer m_WaitCommandTimer = new System.Timers.Timer();
                    m_WaitCommandTimer.Interval = 500;       //等待P1A/B置1后置0 
                    m_WaitCommandTimer.Elapsed += new ElapsedEventHandler(WaitCommand_9);        //打开后执行该任务
                    m_WaitCommandTimer.AutoReset = false;      //设置执行一次（false）还是一直执行(true)；  
                    m_WaitCommandTimer.Enabled = true;
                    m_WaitCommandTimer.Start();
                }
            }
            catch (System.Exception m_ex)
            {
                // Any other failure in these stages is shown with its message, and flags set
                // before the failure keep their values.
                System.Windows.MessageBox.Show(m_ex.Message, "提示");

            }
        }

        /// <summary>
        /// Finishes a connection. It refreshes the speed and hardware-version text from the device
        /// and warns when no communication string came back. For hardware version "3001" it runs
        /// the command-file cycle. It then marks the session connected, starts the connect and
        /// timeout timers, and locks the scan and entry controls. The warning does not stop the
        /// rest, so the connected state is set either way.
        /// </summary>
        void WaitCommand_9(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                WatchCommunicat.GetTextSpeed();
                WatchCommunicat.GetTextHardVision();
                if ((WatchCommunicat.m_CommunicatString == "") || (WatchCommunicat.m_CommunicatString == null))
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("选择了错误的CAN ID，请点击“连接测试”按钮重新进行测试", "提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Selected the wrong CAN ID, please click the \"Connection Test\" button to test again", "Tips");
                    }
                }
                // For version "3001" the command file is decrypted in place, loaded into the
                // shared command container, and encrypted again before this handler returns.
                if (WatchCommunicat.m_HardVision == "3001")
                {
                    System.Windows.MessageBox.Show("if == 3001");
                    DeryptOrder();
                    FenreRelControllerDataHandler m_ControllerDataHandler = new FenreRelControllerDataHandler();
                    string filePath = FenreRelCommunication.Instance.GetControllerMessagesListFile("CyleZoDriverCommande3001.xml");
                    m_ControllerDataHandler.InitCommandsList(filePath, FenreRelControllerDataContainer.Instance);
                    EncryptionOrder();
                    System.Windows.MessageBox.Show("加解密完成");
                }

                WatchCommunicat.StartUploadingData();                  

                Parameter.Instance.m_bCommunicatTextFlag = true;
                Parameter.Instance.m_ConnectTimer.Start();
                Parameter.Instance.m_Connectindex = true;
                btn_Connect.IsEnabled = false;                         //不可重复连接
                btn_NewConnect.IsEnabled = false;
                btnAddListbox.IsEnabled = false;
                textBoxComuicationName.IsEnabled = false;
                //开启超时计时
                Parameter.Instance.m_TimeOutTimer.Start();
                // The timeout timer starts with the flag cleared, so TimerOutHandel does nothing
                // until the flag is set to true.
                Parameter.Instance.m_bTimeOutFlag = false;
                btnConnectTest.IsEnabled = false;
                m_CommunicatModeControl.StartUploadingData();
                m_CommunicatModeControl.StartUploadingDataCANID();
                m_CommunicatModeControl.StartUploadingDataComID();
                m_CommunicatModeControl.StartUploadingDataSerialNumber();
                Parameter.grabStaus = true;
            }));
        }

        private void init()
        {
            StartUploadingData();
        }



        
        /// <summary>
        /// Disables the whole window and the exit image on the UI thread, then asks the uploader to
        /// fetch m_CommandsList for the current axis, or "A" when none is set. Invoke blocks, so
        /// the controls are disabled before uploading begins.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }));

            String axis = Axis;
            if ((axis == null) || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        #region 关节轴号属性

        /// <summary>
        /// Plain wrapper over m_Axis; a null or empty value makes StartUploadingData use axis "A".
        /// </summary>
        public String Axis
        {
            get { return m_Axis; }
            set { m_Axis = value; }
        }

        #endregion


        //窗口断开
        private void btn_DisConnect_Click(object sender, RoutedEventArgs e)
        {

            // Stops the data refresh first. The timeout flag and timer are then cleared before the
            // shared connection flags are reset, so the timeout handler does not run a second
            // reset. No Close message is sent here; the CAN manager is closed directly and the
            // scan and connect controls are enabled again.
            DataRefresh retrieveData = RetrieveData.GetDataRefresh();
            retrieveData.Disconnect(false);
            

            Parameter.Instance.m_bTimeOutFlag = false;
            Parameter.Instance.m_TimeOutTimer.Stop();
            //刷新连接按键
            Parameter.Instance.m_Connectindex = false;
            Parameter.Instance.m_bConnected = false;
            Parameter.Instance.m_bDisConnected = true;
            Parameter.Instance.m_bCommunicatTextFlag = false;
            m_FenreRelCanCommunicator_Manager.Close();
            btn_NewConnect.IsEnabled = true;
            btn_Connect.IsEnabled = true;
            WatchCommunicat.m_CommunicatString = "";
            
            WatchCommunicat.SetTextSpeed();
            WatchCommunicat.SetTextHardVision();
            btnConnectTest.IsEnabled = true;
            btnAddListbox.IsEnabled = true;
            textBoxComuicationName.IsEnabled = true;
            m_CommunicatModeControl.Disconnect(false);
        }

        /// <summary>
        /// Removes every entry except the first, walking down from the end so the indexes still to
        /// visit stay valid. An empty or one-entry list is left unchanged, and only the list box
        /// changes, not the saved data.
        /// </summary>
        public void ClearCANList()
        {
            for (int index = LBOX_Connections.Items.Count - 1; index > 0; --index)
            {
                LBOX_Connections.Items.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the selected entry from the connection data list and the list box at the same
        /// index, so both must hold entries in the same order. SaveList then rewrites the saved
        /// list and writeItemList the order file. With nothing selected, only the order file is
        /// rewritten. Any exception is shown as a message.
        /// </summary>
        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LBOX_Connections.SelectedIndex > 0)
                {
                    Parameter.Instance.m_listFenreRelConnectionData.RemoveRange(LBOX_Connections.SelectedIndex, 1);
                    LBOX_Connections.Items.RemoveAt(LBOX_Connections.SelectedIndex);                    //列表框
                    SaveList();
                }
                else if (LBOX_Connections.SelectedIndex == 0)
                {
                    Parameter.Instance.m_listFenreRelConnectionData.RemoveRange(LBOX_Connections.SelectedIndex, 1);
                    LBOX_Connections.Items.RemoveAt(LBOX_Connections.SelectedIndex);                    //列表框
                    SaveList();
                }
                writeItemList();                //将删除之后的条目写入文件
            }
            catch (System.Exception m_ex)
            {
                System.Windows.MessageBox.Show(m_ex.Message);
            }
        }

        /// <summary>
        /// Empties the shown-info list, the connection data and the list box, then saves both files
        /// so the empty state is kept.
        /// </summary>
        private void btnClearListbox_Click(object sender, RoutedEventArgs e)
        {            

            Parameter.Instance.m_listComunicationInfoShow.Clear();
            Parameter.Instance.m_listFenreRelConnectionData.Clear();
            LBOX_Connections.Items.Clear();
            SaveList();
            writeItemList();
        }

        /// <summary>
        /// Makes the clicked entry current. Its text is looked up in the connection dictionary, and
        /// a missing key is shown as a message. Field 0 of the data's text becomes the name and
        /// field 5 the device ID. The reply ID is 128 lower, or 16 lower in sfMode: 1605 gives
        /// 1477, and 53 in sfMode gives 37. The rebuilt description takes its mode from field 2 and
        /// uses a fixed 1000000 baud.
        /// </summary>
        private void LBOX_Connections_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (LBOX_Connections.SelectedIndex < 0)
                {
                    return;
                }

                Parameter.Instance.m_ComunicationInfoShow = LBOX_Connections.Items[LBOX_Connections.SelectedIndex].ToString();
                Parameter.Instance.m_ConnectionData = Parameter.Instance.m_DiscComunicationInfoShowConnectionData[Parameter.Instance.m_ComunicationInfoShow];

                Parameter.Instance.m_CommunicationName = Parameter.Instance.m_ConnectionData.ToString().Split(',')[0];
                Parameter.Instance.m_DeviceID = Convert.ToInt32(Parameter.Instance.m_ConnectionData.ToString().Split(',')[5]);
                if (!Parameter.sfMode)
                {
                    Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 128;
                }
                else
                {
                    Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 16;
                }
                Parameter.Instance.m_ComunicationInfo = Parameter.Instance.m_ConnectionData.ToString().Split(',')[0] + ",FenreRel," + Parameter.Instance.m_ConnectionData.ToString().Split(',')[2] + ", 1000000, 0, " + Parameter.Instance.m_DeviceID.ToString() + ", " + Parameter.Instance.m_DeviceReceiveID.ToString() + ", 6";
            }
            catch (System.Exception m_ex)
            {
                System.Windows.MessageBox.Show(m_ex.Message, "Tips");
            }
        }

        /// <summary>
        /// Scans a range of CAN numbers for nodes that reply. It validates the start and stop
        /// boxes, turns them into full IDs and resets the progress bar, lists and watch objects. It
        /// then opens the CAN channel (CAN mode only), runs ConnectTest2 and reports the IDs found,
        /// rejecting results that contain repeats. The success path ends with DisConnectTest, which
        /// also renews the shared communication object.
        /// </summary>
        private void btnConnectTest_Click(object sender, RoutedEventArgs e)
        {

            //测试设备ID
            try
            {
                // The reply counters are reset in their own try, so a failure there does not stop
                // the scan.
                for (int i = 1; i <= 64; i++)
                {
                    Parameter.CANIDs[i] = 0;
                }

            }
            catch
            {

            }
            try
            {
                ECANDLL.ClearBuffer(1, 0, 0);
                ECANDLL.ClearBuffer(3, 0, 0);
                ECANDLL.ClearBuffer(4, 0, 0);
            }
            catch
            {
            }

            try
            {
                // DeviceNum and CanItem restart empty, so IDs found by an earlier scan are not
                // counted again.
                Parameter.DeviceNum = 0;
                Parameter.CanItem.Clear();

                // The button stays disabled during the scan; each validation failure below enables
                // it again before returning.
                btnConnectTest.IsEnabled = false;
                if (String.IsNullOrEmpty(textBoxStartTestID.Text))
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("请输入待测试起始ID", "提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Enter the start ID of the test", "Tip");
                    }
                    btnConnectTest.IsEnabled = true;
                    return;
                }
                String testNumAsk = textBoxStartTestID.Text.Trim();
                int tmp;
                // isNumberic only checks that the text parses as an Int32. Range limits come from
                // textBoxStopTestID_TextChanged_1 and the start-above-stop check below.
                if (isNumberic(testNumAsk, out tmp) == false)
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("请输入正确的起始ID", "提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Enter a correct start ID", "Tip");
                    }
                    btnConnectTest.IsEnabled = true;
                    return;
                }

                if (String.IsNullOrEmpty(textBoxStopTestID.Text))
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("请输入待测试中止ID", "提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Please enter the abort ID to be tested", "Tip");
                    }
                    btnConnectTest.IsEnabled = true;
                    return;
                }
                testNumAsk = textBoxStopTestID.Text.Trim();
                if (false == isNumberic(testNumAsk, out tmp))
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("请输入正确的中止ID", "提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Please enter a correct abort ID", "Tip");
                    }
                    btnConnectTest.IsEnabled = true;
                    return;
                }
                try
                {
                    if (!Parameter.sfMode)
                    {
                        // Example: start 1 and stop 64 give 1601 to 1664, which is 64 probes; in
                        // sfMode the same input gives 49 to 112.
                        this.m_StartTestID = 1600 + Convert.ToInt32(textBoxStartTestID.Text);
                        this.m_MaxTestID = 1600 + Convert.ToInt32(textBoxStopTestID.Text);
                    }
                    else
                    {
                        this.m_StartTestID = 48 + Convert.ToInt32(textBoxStartTestID.Text);
                        this.m_MaxTestID = 48 + Convert.ToInt32(textBoxStopTestID.Text);
                    }
                }
                catch (System.Exception mm)
                {
                    System.Windows.MessageBox.Show(mm.Message, "提示");
                    btnConnectTest.IsEnabled = true;
                    return;
                }
                try
                {
                    // An equal start and stop is allowed and probes a single ID.
                    if (this.m_StartTestID > this.m_MaxTestID)
                    {
                        if (!Parameter.comboboxStyle)
                        {
                            System.Windows.MessageBox.Show("起始地址不可大于中止地址，请重新设置", "提示");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("The start address cannot be greater than the stop address. Reset the start address", "Tips");
                        }
                        btnConnectTest.IsEnabled = true;
                        return;
                    }
                }
                catch (System.Exception mm)
                {
                    System.Windows.MessageBox.Show(mm.Message, "提示");
                    return;
                }
                try
                {
                    LBOX_Connections.SelectedIndex = 0;                   

                    Bar_Connect.Visibility = Visibility.Visible;
                    // The bar starts at 1, and ConnectTest2 adds one per probe.
                    Bar_Connect.Value = 1;
                    m_FenreRelCanCommunicator_Manager.Close();
                    //清空
                    LBOX_ConnectionsProcess.Items.Clear();
                    tbox_show.Clear();

                    //重置监视对象
                    if (m_iWatchCommunicatCount > 0)
                    {
                        // Replaces the watch objects filled by the previous scan with fresh ones;
                        // entries beyond the count are kept.
                        for (int i = 0; i < m_iWatchCommunicatCount; ++i)
                        {
                            m_ArrayWatchCommunicat[i] = new WatchCommunicat();
                        }
                    }
                    m_dicWatchCommunicat.Clear();
                    m_iWatchCommunicatCount = -1;
                }
                catch (System.Exception mm)
                {
                    System.Windows.MessageBox.Show(mm.Message, "提示");
                    return;
                }
                try
                {
                    //Source主站初始化成功
                    if (!m_bConnectType)
                    {
                        // Only CAN mode opens the channel here; in EtherCAT mode the scan goes on
                        // without this step.
                        Parameter.Instance.m_InitSuccese = m_FenreRelCanWrapperPro.InitCanProChannel(0);
                        if (Parameter.Instance.m_InitSuccese == false)
                        {
                            if (!Parameter.comboboxStyle)
                            {
                                System.Windows.MessageBox.Show("1.请检查USBCAN调试器是否正常连接至电脑的USB接口\r\n2.请检查是否正确安装USBCAN调试器的驱动\r\n3.请检查电脑中是否打开了其他CAN通讯上位机（如eRunner、Ecantools）\r\n注：USBCAN调试器驱动存放路径为：" + path + "\r\n文件夹内DriverSetup64.exe（64位）或DriverSetup.exe（32位）");
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("1.Please check that the USB CAN device is properly connected to the USB port of your computer.\r\n2.Please check that the driver for the USB CAN device is installed correctly.\r\n3.Please check whether other CAN communication software (such as eRunner and Ecantools) are enabled in the computer.\r\nTips:the driver for the USB CAN device is in " + path + "\\DriverSetup64.exe(64bit) or \\DriverSetup.exe(32bit)");
                            }
                            CommunicationMessageUserControl.Instance.AddTextToList("未查找到CAN设备");
                            if (!Parameter.comboboxStyle)
                            {
                                tbox_show.AppendText("未查找到USBCAN设备\r\n");
                            }
                            else
                            {
                                tbox_show.AppendText("No CAN device was found\r\n");
                            }
                            Bar_Connect.Visibility = Visibility.Hidden;
                            btnConnectTest.IsEnabled = true;
                            return;
                        }
                        else
                        {
                            CommunicationMessageUserControl.Instance.AddTextToList("初始化成功");
                            if (!Parameter.comboboxStyle)
                            {
                                LBOX_ConnectionsProcess.Items.Add("初始化成功");
                                tbox_show.AppendText("初始化成功\r\n");
                            }
                            else
                            {
                                LBOX_ConnectionsProcess.Items.Add("Initialization successful");
                                tbox_show.AppendText("Initialization successful\r\n");
                            }
                        }
                    }
                   
                }
                catch (System.Exception m_Ex)
                {
                    String title = "";
                    String subject = "";
                    if (!Parameter.comboboxStyle)
                    {
                        title = "提示";
                        subject = "\r\n" + "解决方案：请到"+path+"下：\r\n1.运行DriverSetup64.exe（64位）或DriverSetup.exe（32位）安装驱动程序。\r\n2.运行sqlnclix64.msi（64位）或sqlnclix86.msi（32位）安装SQL程序。\r\n具体步骤详见eRob调试器使用说明书《3.2 驱动安装》。";
                    }
                    else
                    {
                        title = "Tip";
                        subject = "\r\n" + "Solution: Please go to " + path + " and:\r\n1. Run DriverSetup64.exe (for 64-bit) or DriverSetup.exe (for 32-bit) to install the driver.\r\n2. Run sqlnclix64.msi (for 64-bit) or sqlnclix86.msi (for 32-bit) to install the SQL components.\r\nFor detailed steps, refer to section '3.2 Driver Installation' in the eRob Debugger User Manual.";
                    }
                    System.Windows.MessageBox.Show(m_Ex.Message + subject, title);
                    return;
                }
                Parameter.DeviceNum = 0;

                // ConnectTest2 returns -1 when no frame was counted, -4 when the user stopped the
                // scan, and otherwise the number of counted reply frames, repeats included.
                int count = ConnectTest2();           //可访问的设备连接数目

                if (count == -1)
                {
                    //USB 转 CAN，但未连接
                    tbox_show.Clear();
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("1.请参考《eRob机器人关节模组用户手册》第六章第一节，检查模组正常通电后后盖上的Power LED、Run指示灯是否正常工作。\r\n2.请参考《eRob机器人关节模组用户手册》第六章第二节和第十四章，检查USBCAN调试器与eRob模组的CAN接口连线是否正常。\r\n3.请参考《eRob机器人关节模组用户手册》第二十七章，检查CAN接口电阻是否正常。", "提示");
                        tbox_show.AppendText("1.请参考《eRob机器人关节模组用户手册》第六章第一节，检查模组正常通电后后盖上的Power LED、Run指示灯是否正常工作。\r\n2.请参考《eRob机器人关节模组用户手册》第六章第二节和第十四章，检查USBCAN调试器与eRob模组的CAN接口连线是否正常。\r\n3.请参考《eRob机器人关节模组用户手册》第二十七章，检查CAN接口电阻是否正常。\r\n");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("1.Please refer to the FenreRel eRob Rotary Actuators User Manual, Chapter 6, Section 1. Check whether the Power LED and Run indicators on the back cover of the module work properly.\r\n2.Please refer to the FenreRel eRob Rotary Actuators User Manual, Chapter 6, Section 2 and Chapter 14. Check whether the connection between the USB CAN device and the CAN interface on the eRob module is normal.\r\n3.Please refer to the FenreRel eRob Rotary Actuators User Manual, Chapter 27. Check whether the resistance of the CAN interface is normal.", "Tips");
                        tbox_show.AppendText("1.Please refer to the FenreRel eRob Rotary Actuators User Manual, Chapter 6, Section 1. Check whether the Power LED and Run indicators on the back cover of the module work properly.\r\n2.Please refer to the FenreRel eRob Rotary Actuators User Manual, Chapter 6, Section 2 and Chapter 14. Check whether the connection between the USB CAN device and the CAN interface on the eRob module is normal.\r\n3.Please refer to the FenreRel eRob Rotary Actuators User Manual, Chapter 27. Check whether the resistance of the CAN interface is normal.");
                    }
                    Bar_Connect.Visibility = Visibility.Hidden;
                    btnConnectTest.IsEnabled = true;
                    return;
                }
                // A result of -8 restarts the whole test by calling this handler again.
                if (count == -8)
                {
   
                    //ECAT未检测到设备
                    btnConnectTest_Click(sender, e);
                    return;
                }

                // The bar is set to full once the probing has ended.
                Bar_Connect.Value = 100;                //最大100

                if (count > 0)
                {

                    // ss joins the found IDs in reply order; [3, 5] gives "3、5。".
                    string ss = "";
                    int c = Parameter.CanItem.Count;
                    for (int i = 0; i < c; i++)
                    {
                        if (i < c - 1)
                            ss = ss + Parameter.CanItem[i].ToString() + "、";
                        else
                            ss = ss + Parameter.CanItem[i].ToString() + "。";
                    }
                    List<int> res = new List<int>(0);
                    // Grouping keeps IDs that appear more than once: [3, 5, 3] gives [3], shown as
                    // "3". The handler then returns before writing the count lines and before
                    // DisConnectTest.
                    if (Parameter.CanItem.Count > 1)
                    {
                        res = (from x in Parameter.CanItem
                               group x by x into g
                               where g.Count() > 1
                               select g.Key).ToList();


                        if (res.Count > 0)
                        {

                            string str = "";
                            for (int i = 0; i < res.Count; i++)
                            {
                                if (i < res.Count - 1)
                                {
                                    str = str + res[i].ToString() + "、";
                                }
                                else
                                {
                                    str = str + res[i].ToString();
                                }
                            }
                            if (!Parameter.comboboxStyle)
                            {
                                System.Windows.MessageBox.Show("检测到重复的CANID，请先断开模组电源，再断开关节之间的CAN接线。单个关节连接，逐一修改为不同CAN ID，然后点击保存按钮，等待弹出保存成功的提示后，再断电重启生效。");
                                tbox_show.AppendText("CANID ： " + ss + "\r\n");
                                tbox_show.AppendText("检测到重复的CANID ： " + str + "！\r\n");
                                tbox_show.AppendText("提示：\r\n");
                                tbox_show.AppendText("检测到重复的CANID，请先断开模组电源，再断开关节之间的CAN接线。单个关节连接，逐一修改为不同CAN ID，然后点击保存按钮，等待弹出保存成功的提示后，再断电重启生效。\r\n");
                            }
                            else
                            {

                                System.Windows.MessageBox.Show("Duplicate CANIDs detected. Please Disconnect the module power supply first, and then disconnect the CAN cable between the module.  Then connect each module, change to different CAN ID one by one, then click the Save button, wait until a message is displayed indicating that the data is saved successfully. Then power off and restart the eRob Rotary Actuators.");
                                tbox_show.AppendText("CANID ： " + ss + "\r\n");
                                tbox_show.AppendText("Duplicate CANIDs ： " + str + "!\r\n");
                                tbox_show.AppendText("Tips：\r\n");
                                tbox_show.AppendText("Duplicate CANIDs detected. Please Disconnect the module power supply first, and then disconnect the CAN cable between the module.  Then connect each module, change to different CAN ID one by one, then click the Save button, wait until a message is displayed indicating that the data is saved successfully. Then power off and restart the eRob Rotary Actuators.\r\n");
                            }
                            Bar_Connect.Visibility = Visibility.Hidden;
                            btnConnectTest.IsEnabled = true;
                            return;

                        }
                    }

                    // The Chinese branch reuses ss, while the English branch rebuilds it with
                    // commas and a trailing space, e.g. "3,5 ".
                    if (!Parameter.comboboxStyle)
                    {
                        LBOX_ConnectionsProcess.Items.Add("回复ID数量： " + count.ToString());
                        tbox_show.AppendText("回复ID数量： " + count.ToString() + "\r\n");
                        tbox_show.AppendText("CANID ： " + ss + "\r\n");
                        tbox_show.AppendText("如扫描ID数少于实际连接设备数量:\r\n");
                        tbox_show.AppendText("1、检查通讯线路是否正确连接\r\n");
                        tbox_show.AppendText("2、确保连接设备CANID在扫描范围内\r\n");
                    }
                    else
                    {
                        LBOX_ConnectionsProcess.Items.Add("Number of response ids： " + count.ToString());
                        tbox_show.AppendText("Number of response ids： " + count.ToString() + "\r\n");
                        ss = "";
                        c = Parameter.CanItem.Count;
                        for (int i = 0; i < c; i++)
                        {
                            if (i < c - 1)
                                ss = ss + Parameter.CanItem[i].ToString() + ",";
                            else
                                ss = ss + Parameter.CanItem[i].ToString() + " ";
                        }
                        tbox_show.AppendText("CANID ： " + ss + "\r\n");
                        tbox_show.AppendText("Result is less than the number of devices?\r\n");
                        tbox_show.AppendText("1、Communication line failure.\r\n");
                        tbox_show.AppendText("2、Determine the ID scan range.\r\n");
                    }
                }

                btnConnectTest.IsEnabled = true;
                btnAddListbox.IsEnabled = true;
                textBoxComuicationName.IsEnabled = true;

                Bar_Connect.Visibility = Visibility.Hidden;
                LBOX_ConnectionsProcess.SelectedIndex = 0;

                //测试完断开连接
                DisConnectTest();
            }
            catch (System.Exception m_ex)
            {


                String title = "";
                String subject = "";
                if (!Parameter.comboboxStyle)
                {
                    title = "提示";
                    subject = "\r\n" + "解决方案：请到"+path+"下：\r\n1.运行DriverSetup64.exe（64位）或DriverSetup.exe（32位）安装驱动程序。\r\n2.运行sqlnclix64.msi（64位）或sqlnclix86.msi（32位）安装SQL程序。\r\n具体步骤详见eRob调试器使用说明书《3.2 驱动安装》。";
                }
                else
                {
                    title = "Tip";
                    subject = "\r\n" + "Solution: Please go to " + path + " and:\r\n1. Run DriverSetup64.exe (for 64-bit) or DriverSetup.exe (for 32-bit) to install the driver.\r\n2. Run sqlnclix64.msi (for 64-bit) or sqlnclix86.msi (for 32-bit) to install the SQL components.\r\nFor detailed steps, refer to section '3.2 Driver Installation' in the eRob Debugger User Manual.";
                }
                System.Windows.MessageBox.Show(m_ex.Message + subject, title);

            }
        }

        #region 添加连接信息到列表框
        /// <summary>
        /// Turns each ID from the last scan into a saved entry. For each ID it builds the device
        /// and reply IDs, the comma description and the display text, then adds the text to the
        /// shown-info list and the list box and writes the order file. It also appends the
        /// connection data, maps the text to that data, and saves. CanItem and the scan output are
        /// cleared at the end. An empty CanItem asks for a connection test first.
        /// </summary>
        private void btnAddListbox_Click(object sender, RoutedEventArgs e)
        {
            if (Parameter.CanItem.Count == 0)
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("请先进行连接测试", "提示");
                }
                else
                {
                    System.Windows.MessageBox.Show("Please test the connection first", "Tips");
                }
                return;
            }
            int ii = 0;
            for (int i = 0; i < Parameter.CanItem.Count; i++)
            {
                //选中连接的ID
                if (!Parameter.sfMode)
                {
                    // Example: a scanned 5 gives 1605 and 1477; in sfMode it gives 53 and 37.
                    Parameter.Instance.m_DeviceID = 1600 + Parameter.CanItem[i];
                    Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 128;
                }
                else
                {
                    Parameter.Instance.m_DeviceID = 48 + Parameter.CanItem[i];
                    Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 16;
                }
                try
                {
                    // The entry name is the bare number, e.g. "5".
                    Parameter.Instance.m_CommunicationName = Parameter.CanItem[i].ToString();
                }
                catch (System.Exception)
                {
                }

                for (int j = 0; j < LBOX_Connections.Items.Count; j++)
                {
                    if (LBOX_Connections.Items[j].ToString().Substring(0, 1) == Parameter.Instance.m_CommunicationName)
                    {
                        ii = 1;
                        break;
                    }
                }

                if (ii == 1)
                {
                    ii = 0;
                }
                try
                {
                    // The description is comma-separated: name, "FenreRel", mode, 1000000, 0,
                    // request ID, reply ID, 6. Field 5 is read back as the device ID when an entry
                    // is clicked.
                    Parameter.Instance.m_ComunicationInfo = Parameter.Instance.m_CommunicationName + ",FenreRel," + (Parameter.Instance.m_CommunicationMode).ToString() + ", 1000000, 0, " + Parameter.Instance.m_DeviceID.ToString() + ", " + Parameter.Instance.m_DeviceReceiveID.ToString() + ", 6";
                }
                catch (System.Exception)
                {
                }
                try
                {
                    // FromDescriptionString parses the text built above. If it throws, the
                    // previous m_ConnectionData stays in place and is the value stored below.
                    Parameter.Instance.m_ConnectionData = FenreRelConnectionData.FromDescriptionString(Parameter.Instance.m_ComunicationInfo);
                }
                catch (System.Exception)
                {
                }
                if (!Parameter.sfMode)
                {
                    // The displayed entry also serves as the dictionary key below. Example:
                    // "5,Can, ID 5, BaudRate1M".
                    Parameter.Instance.m_ComunicationInfoShow = Parameter.Instance.m_CommunicationName + "," + (Parameter.Instance.m_CommunicationMode).ToString() + ", ID " + (Parameter.Instance.m_DeviceID - 1600).ToString() + ", BaudRate1M";
                }
                else
                {
                    Parameter.Instance.m_ComunicationInfoShow = Parameter.Instance.m_CommunicationName + "," + (Parameter.Instance.m_CommunicationMode).ToString() + ", ID " + (Parameter.Instance.m_DeviceID - 48).ToString() + ", BaudRate1M";
                }

                try
                {
                    // The dictionary indexer adds the text as a key, or replaces the value stored
                    // under the same text.
                    Parameter.Instance.m_listComunicationInfoShow.Add(Parameter.Instance.m_ComunicationInfoShow);
                    LBOX_Connections.Items.Add(Parameter.Instance.m_ComunicationInfoShow);                    //列表框
                    writeItemList();                //将新条目写入文件
                    Parameter.Instance.m_listFenreRelConnectionData.Add(Parameter.Instance.m_ConnectionData); //保存eRob模组连接ID并和通讯信息进行绑定
                    Parameter.Instance.m_DiscComunicationInfoShowConnectionData[Parameter.Instance.m_ComunicationInfoShow] = Parameter.Instance.m_ConnectionData;
                }
                catch (System.Exception)
                {
                }
                // SaveList runs once per ID and rewrites the whole saved list each time.
                SaveList();
                btn_Connect.IsEnabled = true;
                btn_DisConnect.IsEnabled = true;
                LBOX_Connections.IsEnabled = true;
            }
            Parameter.CanItem.Clear();
            LBOX_ConnectionsProcess.Items.Clear();
            tbox_show.Clear();
        }
        #endregion

        #region 将所有文件名（条目）顺序写入到xml文件
        /// <summary>
        /// Writes the list box order to Node_list.xml; called after each change to the list box.
        /// </summary>
        public void writeItemList()
        {
            CreatAndSaveXML();
        }
        #endregion

        #region 从xml文件读取文件名（条目）顺序到 Parameter.itemList
        /// <summary>
        /// Clears Parameter.itemList and refills it from Node_list.xml under the application base
        /// directory. MotionGeneralServices.GetElements collects the root's child elements into a
        /// dictionary, and its values are appended in enumeration order. A missing or invalid file
        /// is not caught here.
        /// </summary>
        private void readItemList()
        {
            Parameter.itemList.Clear();
            //打开保存节点信息的xml文件，并按顺序存储节点名字到 Parameter.itemList
            XDocument _xDocument = XDocument.Load(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
                     "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Node_list.xml"));
            //按顺序存储所有条目
            Dictionary<String, String> ItemList = new Dictionary<String, string>();
            MotionGeneralServices.GetElements(_xDocument.Root.Elements(), ItemList, "Left");
            foreach (KeyValuePair<string, string> kvPair in ItemList)
            {
                Parameter.itemList.Add(kvPair.Value);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds Node_list.xml from scratch: a UTF-8 declaration and a Category root holding
        /// List1, List2 and so on in list box order, so two entries give List1 and List2. The
        /// foreach casts each item to string, so the items must be strings. An empty list box
        /// writes an empty Category element.
        /// </summary>
        private void CreatAndSaveXML()
        {
            string _xmlSavePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
                      "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Node_list.xml");
            XmlDocument xmlDoc = new XmlDocument();
            //添加xml申明
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(xmldecl);
            //添加节点
            XmlElement xmlDocName = xmlDoc.CreateElement("Category");
            xmlDoc.AppendChild(xmlDocName);
            //为创建的节点赋值
            int listNum = 1;
            foreach (string itemName in LBOX_Connections.Items)
            {
                XmlElement xmlListName = xmlDoc.CreateElement("List" + listNum);//创建子节点
                xmlListName.InnerText = itemName;//对节点中的文本赋值
                xmlDocName.AppendChild(xmlListName);//添加多节点
                listNum++;
            }
            xmlDoc.Save(_xmlSavePath);//文件保存地址
        }


        private void LBOX_ConnectionsProcess_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Sets the enabled state of all scan and entry controls together. It is called with true
        /// at start-up and by New Connect, which then turns name entry and Add off again until a
        /// scan completes.
        /// </summary>
        private void NewConnect(bool flag)
        {
            labelConnectPort.IsEnabled = flag;          //通讯设备类型
            comboBComType.IsEnabled = flag;             //通讯模式
            btnAddListbox.IsEnabled = flag;             //添加到列表
            textBoxComuicationName.IsEnabled = flag;    //输入连接信息
            LBOX_ConnectionsProcess.IsEnabled = flag;   //连接详情
            labelStartTestID.IsEnabled = flag;          //起始地址
            labelTo.IsEnabled = flag;                   //~
            textBoxStartTestID.IsEnabled = flag;        //起始地址框
            textBoxStopTestID.IsEnabled = flag;         //结束地址框
        }

        private void DisConnectCommunicat()
        {
            // Ends the current session without resetting FenreRelCommunication's cached
            // communicators.
            Parameter.Instance.m_bConnected = false;                    //解决一次断开过程中，进行多次断开连接时，发送多条断开消息
            FenreRelCommunication.Instance.SendMessageToServo((UInt64)Parameter.Instance.m_DeviceID, Parameter.Instance.m_ComunicationInfo + ";Close;>\r", null, 2000);
            Parameter.Instance.m_Connectindex = false;
            Parameter.Instance.m_bDisConnected = true;
            m_FenreRelCanCommunicator_Manager.Close();
        }

        /// <summary>
        /// Runs the same close sequence as DisConnectCommunicat, Close message first and manager
        /// close after. It then empties FenreRelCommunication's description-to-communicator cache
        /// and calls NewFenreRelCommunication, so the next session starts with a fresh
        /// communication object.
        /// </summary>
        private void DisConnectTest()
        {
            Parameter.Instance.m_bConnected = false;                    //解决一次断开过程中，进行多次断开连接时，发送多条断开消息
            FenreRelCommunication.Instance.SendMessageToServo((UInt64)Parameter.Instance.m_DeviceID, Parameter.Instance.m_ComunicationInfo + ";Close;>\r", null, 2000);
            Parameter.Instance.m_Connectindex = false;
            Parameter.Instance.m_bDisConnected = true;
            m_FenreRelCanCommunicator_Manager.Close();
            FenreRelCommunication.Instance.m_ConnDataDescToCommunicator.Clear();
            FenreRelCommunication.Instance.NewFenreRelCommunication();
        }

        //自动配置测试card
        private void autoTest()
        {
            // Runs on the worker thread started by ConnectTest2, reading one frame per pass
            // through a fresh wrapper. A frame on ID n counts as node n - 1472 (1477 becomes 5),
            // but only when that number is a key of Parameter.CANIDs. Each counted frame raises
            // m_iWatchCommunicatCount and appends to CanItem, so a node answering twice, or two
            // nodes on one ID, appear twice. The loop ends when the queue is empty or the flag is
            // cleared.
            FenreRelCanWrapperPro m_FenreRelCanWrapperPro_Test = new FenreRelCanWrapperPro();

            while (flag)
            {
                //接收到的数据
                byte[] canReceiveData = null;

                //接收到数据大小
                int dataSize = 0;

                //接收到的数据ID
                UInt32 canID = 0;
                try
                {

                    //从CAN卡接收数据
                    m_FenreRelCanWrapperPro_Test.Read(ref canID, ref canReceiveData, ref dataSize);
                }
                catch (System.Exception m_ex)
                {
                    System.Windows.MessageBox.Show(m_ex.Message);
                }
                if (ECANDLL.GetReceiveNum(1, 0, 0) == 0)
                {
                    flag = false;
                }

                if (canReceiveData != null && canID != 0 && dataSize != 0)
                {
                    if (Parameter.CANIDs.ContainsKey((int)canID - 1472))
                    {
                        Parameter.CANIDs[(int)canID - 1472]++;
                        m_iWatchCommunicatCount++;
                        Parameter.CanItem.Add((int)canID - 1472);
                    }
                }
            }
        }
      
        /// <summary>
        /// Sends the probe to every ID from m_StartTestID to m_MaxTestID on the UI thread, pumping
        /// the dispatcher in each step so the bar moves and the stop button works. It then starts
        /// autoTest, waits 1.5 s and clears flag. It returns m_iWatchCommunicatCount + 1, or -1 if
        /// nothing was counted: three counted frames take the counter from -1 to 2 and return 3. A
        /// stop request returns -4 before the reader starts.
        /// </summary>
        private int ConnectTest2()
        {
            FenreRelCanWrapperPro m_FenreRelCanWrapperPro_Test = new FenreRelCanWrapperPro();

            for (int id = this.m_StartTestID; id <= this.m_MaxTestID; id++)
            {
                if (m_ConnectStop)
                {
                    m_ConnectStop = false;
                    return -4;
                }
                // The bar wraps from 100 to 0, so long ranges keep cycling.
                Bar_Connect.Value += 1;
                if (Bar_Connect.Value == 100)
                {
                    Bar_Connect.Value = 0;
                }

                CommunicationSet.DispatcherHelper.DoEvents();

                byte[] msg = new byte[2];
                msg[0] = 0;
                msg[1] = 0x8A;

                if (!m_successOK)
                {
                    DisConnectCommunicat();
                }
                m_FenreRelCanWrapperPro_Test.Send((UInt32)id, msg, 2, false, false);


            }
            flag = true;
            fileThread = new Thread(autoTest);
            fileThread.Start();
            Thread.Sleep(1500);
            
            flag = false;
            if (m_iWatchCommunicatCount != -1)
            {
                return m_iWatchCommunicatCount + 1;
            }
            else
                return m_iWatchCommunicatCount;
        }

        /// <summary>
        /// Starts the reader before probing and sends probes whose second byte is 0. It returns 1
        /// without waiting for any replies.
        /// </summary>
        private int ConnectTest()
        {
            fileThread = new Thread(autoTest);
            fileThread.Start();

            FenreRelCanWrapperPro m_FenreRelCanWrapperPro_Test = new FenreRelCanWrapperPro();

            for (int id = this.m_StartTestID; id <= this.m_MaxTestID; id++)
            {
                byte[] msg_try = new byte[2];
                msg_try[0] = 0;

                m_FenreRelCanWrapperPro_Test.Send((uint)id, msg_try, 2, false, false);
            }

            return 1;                                                      //返回回复ID                      
        }

        /// <summary>
        /// Enables the scan controls but keeps name entry and Add disabled; the success path of a
        /// scan enables them again.
        /// </summary>
        private void btn_NewConnect_Click(object sender, RoutedEventArgs e)
        {
            NewConnect(true);
            textBoxComuicationName.IsEnabled = false;
            btnAddListbox.IsEnabled = false;
        }

  



        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Marks the window as closed for readers of m_ONOFF.
            m_ONOFF = "Close";
        }

        private void btn_ConnectStop_Click(object sender, RoutedEventArgs e)
        {
            m_ConnectStop = true;
        }

        private void LBOX_ConnectionsProcess_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the first process line, which holds the initialization result, so it
            // never selects a device.
            if (LBOX_ConnectionsProcess.SelectedIndex <= 0)
            {
                return;
            }
            else
            {
                if (LBOX_ConnectionsProcess.Items[LBOX_ConnectionsProcess.SelectedIndex].ToString().Length > 14)
                {
                    // Expects a two-digit ID at character 14 of the entry text. Entries of 14
                    // characters or fewer, or without a number there (the English reply-count
                    // line), are ignored.
                    string id_str = LBOX_ConnectionsProcess.Items[LBOX_ConnectionsProcess.SelectedIndex].ToString().Substring(14, 2);      //改变id
                    int id;
                    if (!int.TryParse(id_str, out id))
                    {
                        return;
                    }
                    // Turns the parsed number into request and reply IDs, e.g. 7 gives 1607 and
                    // 1479, or 55 and 39 in sfMode.
                    if (!Parameter.sfMode)
                    {
                        Parameter.Instance.m_DeviceID = 1600 + id;
                        Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 128;
                    }
                    else
                    {
                        Parameter.Instance.m_DeviceID = 48 + id;
                        Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 16;
                    }
                }
            }
        }

        private void dataGridConnectInfro_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (dataGridConnectInfro.SelectedIndex < 0)
            {
                return;
            }
            LBOX_ConnectionsProcess.SelectedIndex = dataGridConnectInfro.SelectedIndex + 1;
            LBOX_ConnectionsProcess_PreviewMouseLeftButtonUp(sender, e);
        }

        /// <summary>
        /// Same parsing as the SelectionChanged handler. It runs on mouse-down, before the
        /// selection moves, so it applies the ID of the line that was selected before the click.
        /// </summary>
        private void LBOX_ConnectionsProcess_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (LBOX_ConnectionsProcess.SelectedIndex <= 0)
            {
                return;
            }
            else
            {
                if (LBOX_ConnectionsProcess.Items[LBOX_ConnectionsProcess.SelectedIndex].ToString().Length > 14)
                {
                    string id_str = LBOX_ConnectionsProcess.Items[LBOX_ConnectionsProcess.SelectedIndex].ToString().Substring(14, 2);      //改变id
                    int id;
                    if (!int.TryParse(id_str, out id))
                    {
                        return;
                    }
                    if (!Parameter.sfMode)
                    {
                        Parameter.Instance.m_DeviceID = 1600 + id;
                        Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 128;
                    }
                    else
                    {
                        Parameter.Instance.m_DeviceID = 48 + id;
                        Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 16;
                    }
                }
            }
        }

        #region 加密模块
        /// <summary>
        /// 加密
        /// </summary>
        public void EncryptionOrder()       //加密指令
        {
            // Encrypts the first ControllerCommand element of the 3001 command file in place, with
            // a Rijndael key made from the UTF-16 bytes of the literal below. The path is
            // relative, so it resolves against the process's current directory. Assigning Key
            // throws unless the byte count is 16, 24 or 32. DTD resolution is off and whitespace
            // is kept, matching DeryptOrder.
            RijndaelManaged key = new RijndaelManaged();

            //key的密匙
            byte[] saltKey = Encoding.Unicode.GetBytes("KEY_HERE");

            //设置密匙
            key.Key = saltKey;

            //新建一个xml文档
            XmlDocument Doc = new XmlDocument();
            Doc.XmlResolver = null;
            //保存用户空格
            Doc.PreserveWhitespace = true;

            //打开要加密的xml文件
            Doc.Load(@"CyleZoDriver\CyleZoDriverCommande3001.xml");

            //加密中间将调用加密模块进行加密 
            Encrypt(Doc, "ControllerCommand", key);
            if (key != null)
            {
                // Clear releases the key material once the document has been encrypted.
                key.Clear();
            }
            //加密后覆盖文件
            Doc.Save(@"CyleZoDriver\CyleZoDriverCommande3001.xml");

        }

        /// <summary>
        /// xml内容加密
        /// </summary>
        /// <param name="Doc">xml文档</param>
        /// <param name="ElementName">达到加密的节点</param>
        /// <param name="Key">对称加密密匙</param>
        public void Encrypt(XmlDocument Doc, string ElementName, SymmetricAlgorithm Key)
        {

            // Replaces the first element named ElementName with an EncryptedData element, and
            // returns without change when there is none. EncryptData with content false encrypts
            // the whole element, tag included, and puts the generated IV in front of the cipher
            // bytes, so Decrypt needs only the key. The method URI follows the key type; for
            // Rijndael it follows KeySize, so a 32-byte key gives 256 and the AES-256 URI.
            XmlElement elementToEncrypt = Doc.GetElementsByTagName(ElementName)[0] as XmlElement;

            EncryptedXml eXml = new EncryptedXml();

            if (elementToEncrypt == null)
                return;

            //获取该元素的加密数据
            byte[] encryptedElement = eXml.EncryptData(elementToEncrypt, Key, false);


            //生成一个EncryptedData类来存储加密的数据
            EncryptedData edElement = new EncryptedData();
            edElement.Type = EncryptedXml.XmlEncElementUrl;

            string encryptionMethod = null;

            //确定算法加密/解密
            if (Key is TripleDES)
            {
                encryptionMethod = EncryptedXml.XmlEncTripleDESUrl;
            }
            else if (Key is DES)
            {
                encryptionMethod = EncryptedXml.XmlEncDESUrl;
            }

            if (Key is Rijndael)
            {
                switch (Key.KeySize)
                {
                    case 128:
                        encryptionMethod = EncryptedXml.XmlEncAES128Url;
                        break;
                    case 192:
                        encryptionMethod = EncryptedXml.XmlEncAES192Url;
                        break;
                    case 256:
                        encryptionMethod = EncryptedXml.XmlEncAES256Url;
                        break;
                }
            }

            //加密方法
            edElement.EncryptionMethod = new EncryptionMethod(encryptionMethod);

            //给加密的属性赋值
            edElement.CipherData.CipherValue = encryptedElement;

            //替换成加密过的信息
            EncryptedXml.ReplaceElement(elementToEncrypt, edElement, false);
        }

        #endregion

        #region 解密模块
        /// <summary>
        /// 解密
        /// </summary>
        public void DeryptOrder()
        {
            // Loads the same file, runs Decrypt 12 times and saves the result. Each Decrypt
            // replaces the first EncryptedData element with its plain XML, so up to 12 encrypted
            // elements or nested layers are opened; calls that find none just return.
            RijndaelManaged key = new RijndaelManaged();

            //key的密匙
            byte[] saltKey = Encoding.Unicode.GetBytes("KEY_HERE");

            //设置密匙
            key.Key = saltKey;

            //新建一个xml文档
            XmlDocument Doc = new XmlDocument();
            Doc.XmlResolver = null;
            //保存用户空格
            Doc.PreserveWhitespace = true;

            //打开要解密的xml文件
            Doc.Load(@"CyleZoDriver\CyleZoDriverCommande3001.xml");

            //解密中间将调用解密模块进行解密
            //一直解密知道文件的节点全部解开为止.解开多少层看加密过几层 
            for (int i = 0; i < 12; i++)
            {
                Decrypt(Doc, key);
            }
            if (key != null)
            {
                key.Clear();
            }
            //解密后覆盖文件
            Doc.Save(@"CyleZoDriver\CyleZoDriverCommande3001.xml");
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="Doc">xml文档</param>
        /// <param name="Alg">解密匙</param>
        private void Decrypt(XmlDocument Doc, SymmetricAlgorithm Alg)
        {

            // LoadXml reads the method and cipher value, DecryptData takes the IV from the front
            // of the cipher bytes and decrypts with Alg, and ReplaceData parses the plain bytes
            // back into XML in place of the element.
            XmlElement encryptionElement = Doc.GetElementsByTagName("EncryptedData")[0] as XmlElement;

            if (encryptionElement == null)
            {
                return;
            }

            EncryptedData edElement = new EncryptedData();
            edElement.LoadXml(encryptionElement);

            EncryptedXml exml = new EncryptedXml();

            byte[] rgbOutput = exml.DecryptData(edElement, Alg);
            exml.ReplaceData(encryptionElement, rgbOutput);
        }

        #endregion

        /// <summary>
        /// Sets result to -1 and returns false when Convert.ToInt32 throws. That covers non-numeric
        /// text and values outside Int32: "12" gives true, "12a" and "99999999999" give false. A
        /// negative value such as "-3" still passes.
        /// </summary>
        protected bool isNumberic(String message, out int result)
        {
            result = -1;
            try
            {
                result = Convert.ToInt32(message);
                return true;
            }
            catch
            {
                return false;
            }
        }

        void ServoTitle_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Works only when the button's direct parent is a Canvas. It sets the button's ZIndex one
        /// above the highest of its siblings, so siblings at 0 and 4 give 5. Max needs at least one
        /// sibling to compare against.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null) return;

            // Let's get the parent Panel - we need it to access the other UIElements
            Canvas parentPanel = element.Parent as Canvas;
            if (parentPanel == null) return;

            // Get the highest ZIndex amongst its children other than the one we explicitly passed to this method
            int maxZ = parentPanel.Children.OfType<UIElement>().Where(x => x != element).Max(x => Panel.GetZIndex(x));

            // Set our element's ZIndex to be higher than the max of the others - that way it will always be brought front
            Panel.SetZIndex(element, maxZ + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Caps the stop ID at 64, or at 127 in sfMode, rewriting the text and showing a tip;
        /// unparsable text becomes "64". Rewriting Text raises this handler again, and that second
        /// run then sees a value in range. Empty text is left alone, so the user can clear the box
        /// and retype.
        /// </summary>
        private void textBoxStopTestID_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (textBoxStopTestID.Text == "")
            {
                return;
            }
            try
            {
                int StopId;
                try
                {
                    StopId = int.Parse(textBoxStopTestID.Text);
                }
                catch
                {
                    StopId = 64;
                    textBoxStopTestID.Text = "64";
                }                
                if (!Parameter.sfMode)
                {
                    if (StopId > 64)
                    {
                        textBoxStopTestID.Text = "64";
                        System.Windows.MessageBox.Show("Max ID = 64！", "Tip");
                    }
                }

                else
                {
                    if (StopId > 127)
                    {
                        textBoxStopTestID.Text = "127";
                        System.Windows.MessageBox.Show("Max ID = 127！", "Tip");
                    }
                }
            }
            catch (System.Exception m_ex)
            {
                System.Windows.MessageBox.Show(m_ex.Message);
            }

        }

        private Thread fileThread;

        /// <summary>
        /// Builds the one-command list "MotorOn" used for the enable readout.
        /// </summary>
        private void InitCommandList_Enable(out List<String> commandsList)
        {
            commandsList = new List<String>();
            commandsList.Add("MotorOn");
        }

        /// <summary>
        /// Maps "MotorOn" to the TxtB_Enable text box through RetrieveData.CommandsDictVision.
        /// </summary>
        private void InitCommandStringToControl_Enable(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<String, Control>();

            RetrieveData.CommandsDictVision("MotorOn", TxtB_Enable, commandStringToControl);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Restarts the mode control's four uploads. A non-zero index is passed to Setindex, while
        /// 0 leaves the current index as it is.
        /// </summary>
        public void PCBAreast(int index)
        {

            //这样写改变识别模式后，软件识别出来的信息不会立刻发生变化，只有下次连接的时候才会更改
            m_CommunicatModeControl.StartUploadingData();
            m_CommunicatModeControl.StartUploadingDataCANID();
            m_CommunicatModeControl.StartUploadingDataComID();
            m_CommunicatModeControl.StartUploadingDataSerialNumber();
            if (index != 0)
            {
                m_CommunicatModeControl.Setindex(index);
            }
        }

        private void textBoxComuicationName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void btn_Test_Click(object sender, RoutedEventArgs e)
        {
            int[] po=new int[64];

            int[] list = new int[64];

            for (int i = 0; i < list.Length; ++i)
            {
                if (po.Contains(list[i]))
                {
                    po[i] = list[i]; 
                }
            }
        }
        private void LBOX_Connections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
