/*
 * Shows live controller readings in a WPF window and copies them into the shared static fields of
 * LanleRia.Parameter. A refresh builds a list of command strings and a map from each command to
 * its text box, then hands both to DataControlsUploader; its end and error events re-enable the
 * window. Pressing OK only asks MotionGeneralServices for the motor-on state, and the reply in
 * ServiceEndedEvent starts a DataControlsDownloader whose end starts a new upload. Text-changed
 * handlers on the error, input-port and motion-status boxes decode their text into shared lists
 * and fields whenever it changes. The constructor sets the static instance, and the closing paths
 * set m_ONOFF to "Close" and call RetrieveData.DataRefreshClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BelviVo;
using PriveVel;
using System.Windows.Input;
using System.Collections;
using System.IO;
using System.Threading;
using System.Timers;
using LanleRia;
using VelraZo;
using System.Windows.Threading;
using System.Xml.Linq;

namespace CyleZo
{
    /// <summary>
    /// 'DataRefresh.xaml' 的交互逻辑
    /// </summary>
    public partial class DataRefresh : Window
    {
        /// <summary>
        /// Set at the end of the constructor, so it points to the most recently constructed window;
        /// the status and IO pages are reached the same way through their own instance fields.
        /// </summary>
        public static DataRefresh instance;
        /// <summary>
        /// Cleared by TextBox_KeyUp when the user edits a box, and set again when an upload or
        /// download ends, on disconnect and on load.
        /// </summary>
        bool m_IsCanExitTool;
        MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Backing field for Axis. Uploads and downloads use "A" when it is null or empty, and
        /// ContinuousRelative and Relative overwrite it with "A".
        /// </summary>
        string m_Axis;
        /// <summary>
        /// Lifecycle marker for this window: "first" at construction, null once Window_Loaded_1
        /// runs, and "Close" after any of the closing paths.
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Resolved against the application base directory, so the location does not depend on the
        /// process's current working directory.
        /// </summary>
        public string xmlpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Action_log_configuration_file.xml");
        /// <summary>
        /// Makes Connect run its body only once, until Disconnect or Window_Loaded_1 resets it to
        /// false.
        /// </summary>
        bool m_IsConnected;
        DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Command strings polled by the next upload. dataRefresh replaces it with the full
        /// register set and updateOsci with the oscilloscope channels, so whichever ran last
        /// decides what an upload, a download or Disconnect works on.
        /// </summary>
        List<string> m_CommandsList;
        List<string> m_MessagesList;
        // controls
        Dictionary<string, Control> m_CommandStringToControl;
        Dictionary<string, string> m_CommandStringToString;
        /// <summary>
        /// Recreated on every ContinuousRelative or Relative call.
        /// </summary>
        CommandListSender m_CommandListSender;
        System.Timers.Timer timer1000 = new System.Timers.Timer();
        /// <summary>
        /// Static, so it is shared by every instance: it is set true by a successful Connect and
        /// false by Disconnect or the close button.
        /// </summary>
        private static bool tdStatus = false;

        /// <summary>
        /// Re-raised to outside listeners only after the matching uploader, downloader or error
        /// callback has re-enabled the window.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Construction
        /// </summary>
        public DataRefresh()
        {
            // The XAML controls must exist before the setup below disables IMG_Exit and the init
            // methods read the text boxes.
            InitializeComponent();

            // init 
            this.m_IsCanExitTool = true;
            // The uploader's handlers reach the UI through Dispatcher.Invoke, so the uploader may
            // raise these events from any thread.
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(this.UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            // The window stays disabled until Connect finds a connection, or until an upload, a
            // download or an error callback re-enables it.
            this.IsEnabled = false;
            this.IMG_Exit.IsEnabled = false;

            // ServiceEndedEvent is where a motor-on reply turns into a download; errors from the
            // services go to the same handler as upload errors.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(this.ServiceEndedEvent);

            m_IsConnected = false;
            m_IsClose = false;
            instance = this;
        }

        /// <summary>
        /// 成员变量Axis
        /// </summary>
        public string Axis 
        {
            get
            {
                return this.m_Axis;
            }
            set
            {
                this.m_Axis = value;
            }
        }

        #region service eventhandler

        /// <summary>
        /// 服务器反馈事件
        /// </summary>
        /// <param name="sender">发送对象，一般指Communication</param>
        /// <param name="e">参数类（继承自LanleRia.CommunicatorEventArgs）</param>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only a reply to a motor-on read (the sent text contains "MotorOn" and no "=") starts
            // a download. Replies to assignments such as "MotorOn=1", and to every other command,
            // are ignored.
            if (e.MessageSend.Contains("MotorOn") && (!e.MessageSend.Contains("=")))
            {
                //开始下载
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                    // The window is disabled for the whole download; DownloadEndedEventHandler or
                    // ErrorEventHandler enables it again.
                    this.IsEnabled = false;
                    this.IMG_Exit.IsEnabled = false;
                }));

                // Each reply gets a new downloader, so its two handler subscriptions belong to
                // that one download.
                DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(this.DownloadEndedEventHandler);
                dataControlsDownloader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
                String Axis = this.Axis;

                // An unset axis falls back to "A", the same default StartUploadingData uses.
                if (Axis == null || Axis == "")
                {
                    Axis = "A";
                }

                // The "0" (off) and "1" (on) replies start the same download. A reply with neither
                // digit starts nothing, but the window stays disabled. Contains is a substring
                // test, so a reply such as "10" takes the first branch.
                if (e.MessageFromController.Contains("0"))
                {
                    //MotorOff
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, Axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    //MotorOn
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, Axis);
                }
            }
        }

        /// <summary>
        /// 下载结束事件
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">参数类</param>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // After a download the window is re-enabled and an upload starts at once, so the boxes
            // are refilled from the controller. StartUploadingData disables the window again right
            // away; its own Dispatcher.Invoke runs inline because this delegate already runs on
            // the UI thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                this.IsEnabled = true;
                this.IMG_Exit.IsEnabled = true;

                StartUploadingData();
            }));
            this.m_IsCanExitTool = true;

            // Forwards the downloader's own sender and arguments, whereas the upload and error
            // events pass this window and empty arguments.
            if (this.DownloadEndedEvent != null)
            {
                DownloadEndedEvent.Invoke(sender, e);
            }
        }

        /// <summary>
        /// 上传结束事件
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">参数类</param>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-enables the window and the exit image that StartUploadingData disabled.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                this.IsEnabled = true;
                this.IMG_Exit.IsEnabled = true;
            }));
            this.m_IsCanExitTool = true;

            if (this.UploadEndedEvent != null)
            {
                // Listeners get this window as sender and new empty arguments, not the uploader's.
                UploadEndedEvent.Invoke(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 按键按下事件
        /// </summary>
        /// 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and left Shift only move focus or modify keys, so they do not mark a box as
            // edited.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }

            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            // Edited boxes turn RoyalBlue, and m_IsCanExitTool stays false until the next upload
            // or download ends.
            control.Foreground = Brushes.RoyalBlue;
            this.m_IsCanExitTool = false;
        }

        #region init functions
        /// <summary>
        /// 初始化操作列表
        /// </summary>
        /// <param name="isWithJerk"></param>
        /// <param name="commandsList"></param>
        /// 
        private void InitCommandList(bool isWithJerk, out List<string> commandsList)
        {
            // The list order is the poll order handed to the uploader. InitCommandStringToControl
            // registers the same command strings under the same two conditions, so the list and
            // the map hold the same keys: up to 31 fixed commands plus 8 torque/version commands
            // and 5 InfoMoniTwo commands.
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("ConFlt", commandsList);
            RetrieveData.CommandsListVision("Pos", commandsList);
            RetrieveData.CommandsListVision("Vel[3]", commandsList);
            RetrieveData.CommandsListVision("PDPos", commandsList);
            RetrieveData.CommandsListVision("MotorCurr", commandsList);
            RetrieveData.CommandsListVision("PwrTemp", commandsList);
            RetrieveData.CommandsListVision("VBus", commandsList);
            RetrieveData.CommandsListVision("LoadEncPos", commandsList);
            RetrieveData.CommandsListVision("MotorOn", commandsList);
            RetrieveData.CommandsListVision("TargetPos", commandsList);
            RetrieveData.CommandsListVision("AInPort[1]", commandsList);
            RetrieveData.CommandsListVision("MotionStat", commandsList);
            RetrieveData.CommandsListVision("RecStat", commandsList);
            RetrieveData.CommandsListVision("MotorEnc", commandsList);
            RetrieveData.CommandsListVision("zeIdentity[4]", commandsList);
            RetrieveData.CommandsListVision("ErrorArray[1]", commandsList);
            RetrieveData.CommandsListVision("ErrorArray[2]", commandsList);
            RetrieveData.CommandsListVision("ErrorArray[3]", commandsList);
            RetrieveData.CommandsListVision("ErrorArray[4]", commandsList);
            RetrieveData.CommandsListVision("ErrorArray[5]", commandsList);
            RetrieveData.CommandsListVision("ErrorArray[6]", commandsList);
            RetrieveData.CommandsListVision("ErrorArray[7]", commandsList);
            RetrieveData.CommandsListVision("DInPort", commandsList);
            RetrieveData.CommandsListVision("InTargetStat", commandsList);
            // 自定义指令
            RetrieveData.CommandsListVision("CustomArray[6]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[7]", commandsList);
            RetrieveData.CommandsListVision("DeformMotor", commandsList);
            RetrieveData.CommandsListVision("ComtMode[4]", commandsList);
            RetrieveData.CommandsListVision("UseLoadMultiT", commandsList);
            RetrieveData.CommandsListVision("LdEncOffset", commandsList);
            RetrieveData.CommandsListVision("StatReg", commandsList);
            // 新增扭矩传感器信号
            if (MainWindow.instance.Title.Length != 6)
            {
                RetrieveData.CommandsListVision("ActualTorque", commandsList);
                RetrieveData.CommandsListVision("TorqueSensor[2]", commandsList);
                RetrieveData.CommandsListVision("TorqueSensor[3]", commandsList);
                RetrieveData.CommandsListVision("TorqueSensor[7]", commandsList);
                RetrieveData.CommandsListVision("ModuleVersion[2]", commandsList);
                RetrieveData.CommandsListVision("ModuleVersion[3]", commandsList);
                RetrieveData.CommandsListVision("ModuleVersion[4]", commandsList);
                RetrieveData.CommandsListVision("ModuleVersion[5]", commandsList);
            }

            // The InfoMoniTwo entries are polled only while specialParameter is empty.
            if (LanleRia.Parameter.specialParameter.Count == 0) 
            {
                RetrieveData.CommandsListVision("InfoMoniTwo[17]", commandsList);
                RetrieveData.CommandsListVision("InfoMoniTwo[20]", commandsList);
                RetrieveData.CommandsListVision("InfoMoniTwo[22]", commandsList);
                RetrieveData.CommandsListVision("InfoMoniTwo[3]", commandsList);
                RetrieveData.CommandsListVision("InfoMoniTwo[4]", commandsList);
            }

        }

        /// <summary>
        /// 初始化操作列表
        /// </summary>
        private void InitCommandStringToControl(bool isWithJerk, out Dictionary<string, Control> commandStringToControl)
        {
            // Maps each command to the box that displays it. When a condition below skips a
            // command, its boxes (txt_7, txt_14, txt_15, txt_24 to txt_27, txt_TorqueSensor7,
            // txt_501 to txt_505) keep their old text, and dataRefresh still copies that text into
            // drPageList.
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("ConFlt", this.txt_1, commandStringToControl);
            RetrieveData.CommandsDictVision("Pos", this.txt_2, commandStringToControl);
            RetrieveData.CommandsDictVision("Vel[3]", this.txt_3, commandStringToControl);
            RetrieveData.CommandsDictVision("PDPos", this.txt_4, commandStringToControl);
            RetrieveData.CommandsDictVision("MotorCurr", this.txt_5, commandStringToControl);
            RetrieveData.CommandsDictVision("PwrTemp", this.txt_6, commandStringToControl);
            RetrieveData.CommandsDictVision("VBus", this.txt_8, commandStringToControl);
            RetrieveData.CommandsDictVision("LoadEncPos", this.txt_9, commandStringToControl);
            RetrieveData.CommandsDictVision("MotorOn", this.txt_10, commandStringToControl);
            RetrieveData.CommandsDictVision("TargetPos", this.txt_11, commandStringToControl);
            RetrieveData.CommandsDictVision("AInPort[1]", this.txt_12, commandStringToControl);
            //电机运动状态
            RetrieveData.CommandsDictVision("MotionStat", this.txt_29, commandStringToControl);
            RetrieveData.CommandsDictVision("RecStat", this.txt_13, commandStringToControl);
            RetrieveData.CommandsDictVision("MotorEnc", this.txt_22, commandStringToControl);
            RetrieveData.CommandsDictVision("zeIdentity[4]", this.txt_23, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrorArray[1]", this.txt_16, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrorArray[2]", this.txt_17, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrorArray[3]", this.txt_18, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrorArray[4]", this.txt_19, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrorArray[5]", this.txt_20, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrorArray[6]", this.txt_21, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrorArray[7]", this.txt_222, commandStringToControl);
            RetrieveData.CommandsDictVision("DInPort", this.txt_28, commandStringToControl);
            RetrieveData.CommandsDictVision("InTargetStat", this.txt_104, commandStringToControl);
            RetrieveData.CommandsDictVision("DeformMotor", this.txt_105, commandStringToControl);
            RetrieveData.CommandsDictVision("ComtMode[4]", this.txt_106, commandStringToControl);
            RetrieveData.CommandsDictVision("UseLoadMultiT", this.txt_506, commandStringToControl);
            RetrieveData.CommandsDictVision("LdEncOffset", this.txt_507, commandStringToControl);
            // 自定义指令
            RetrieveData.CommandsDictVision("CustomArray[6]", this.txt_CustomArray6, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[7]", this.txt_CustomArray7, commandStringToControl);
            RetrieveData.CommandsDictVision("StatReg", this.txt_StatReg, commandStringToControl);
            // 添加扭矩传感器值显示
            // 六维传感器扭矩
            if (MainWindow.instance.Title.Length != 6)
            {
                RetrieveData.CommandsDictVision("ActualTorque", this.txt_7, commandStringToControl);
                RetrieveData.CommandsDictVision("TorqueSensor[2]", this.txt_14, commandStringToControl);
                RetrieveData.CommandsDictVision("TorqueSensor[3]", this.txt_15, commandStringToControl);
                RetrieveData.CommandsDictVision("TorqueSensor[7]", this.txt_TorqueSensor7, commandStringToControl);
                RetrieveData.CommandsDictVision("ModuleVersion[2]", this.txt_24, commandStringToControl);
                RetrieveData.CommandsDictVision("ModuleVersion[3]", this.txt_25, commandStringToControl);
                RetrieveData.CommandsDictVision("ModuleVersion[4]", this.txt_26, commandStringToControl);
                RetrieveData.CommandsDictVision("ModuleVersion[5]", this.txt_27, commandStringToControl);
            }
            if (LanleRia.Parameter.specialParameter.Count == 0)
            {
                RetrieveData.CommandsDictVision("InfoMoniTwo[17]", this.txt_502, commandStringToControl);
                RetrieveData.CommandsDictVision("InfoMoniTwo[20]", this.txt_501, commandStringToControl);
                RetrieveData.CommandsDictVision("InfoMoniTwo[22]", this.txt_503, commandStringToControl);
                RetrieveData.CommandsDictVision("InfoMoniTwo[3]", this.txt_504, commandStringToControl);
                RetrieveData.CommandsDictVision("InfoMoniTwo[4]", this.txt_505, commandStringToControl);
            }
        }

        /// <summary>
        /// 初始化操作列表
        /// </summary>
        /// <param name="isWithJerk"></param>
        /// <param name="commandsList"></param>
        private void InitCommandListOsci(bool isWithJerk, out List<string> commandsList)
        {
            // Adds one command per configured oscilloscope channel, in channel order; the list
            // stays empty when osciParameter has no entries.
            commandsList = new List<string>();
            if (LanleRia.Parameter.osciParameter.Count > 0)
            {
                for (int i = 0; i < LanleRia.Parameter.osciParameter.Count; i++)
                {
                    RetrieveData.CommandsListVision(LanleRia.Parameter.osciParameter[i], commandsList);
                }
            }
        }

        /// <summary>
        /// 初始化操作列表
        /// </summary>
        private void InitCommandStringToControlOsci(bool isWithJerk, out Dictionary<string, Control> commandStringToControl)
        {

            // The channel index i selects the box stored under "txt" + i, so channels 0 to 3 are
            // shown in txt_100 to txt_103.
            Hashtable ItxtOsci = new Hashtable();
            ItxtOsci.Add("txt0", this.txt_100);
            ItxtOsci.Add("txt1", this.txt_101);
            ItxtOsci.Add("txt2", this.txt_102);
            ItxtOsci.Add("txt3", this.txt_103);
            commandStringToControl = new Dictionary<string, Control>();
            if (LanleRia.Parameter.osciParameter.Count > 0)
            {
                for (int i = 0; i < LanleRia.Parameter.osciParameter.Count; i++)
                {
                    TextBox ItxtBox = (TextBox)ItxtOsci["txt" + i.ToString()];
                    RetrieveData.CommandsDictVision(LanleRia.Parameter.osciParameter[i], ItxtBox, commandStringToControl);
                }
            }

        }
        #endregion

        #region load data
        /// <summary>
        /// 错误事件
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">错误信息类</param>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Errors from relative or absolute moves carry a message with "="; text before it,
            // minus the first character, is extracted, so "xPos=5" gives "Pos". A message without
            // "=" returns early and leaves the window disabled.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int index = e.Message.IndexOf("=");
                if (index < 0)
                {
                    return;
                }
                string text = e.Message.Substring(1, index - 1);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                }));
            }

            // Every other error path re-enables the window and the exit image, so a failed upload,
            // download or service call does not leave the user locked out.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                    this.IsEnabled = true;
                    this.IMG_Exit.IsEnabled = true;
                }));

            // Raised with this window as sender and empty arguments, so listeners do not receive
            // the original error message.
            if (this.ErrorEvent != null)
            {
                ErrorEvent.Invoke(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 连接
        /// </summary>
        public void Connect()
        {

            // Second and later calls return here until Disconnect or Window_Loaded_1 sets
            // m_IsConnected back to false.
            if (this.m_IsConnected)
            {
                return;
            }

            // Disabled first, so with no current connection the window stays disabled and
            // m_IsConnected stays false, which lets a later call try again.
            this.IsEnabled = false;
            this.IMG_Exit.IsEnabled = false;

            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }

            this.IsEnabled = true;
            this.IMG_Exit.IsEnabled = true;
            this.m_IsConnected = true;
            tdStatus = true;

            // A one-shot 2000 ms timer (AutoReset false) runs WaitCommand_1001, which closes the
            // window two seconds after a successful connect. The timer is a local, so each
            // successful Connect starts its own.
            System.Timers.Timer closeTimer = new System.Timers.Timer();
            closeTimer.Interval = 2000;
            closeTimer.Elapsed += WaitCommand_1001;
            closeTimer.AutoReset = false;
            closeTimer.Enabled = true;
            closeTimer.Start();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="isCommunicationError">是否为通信错误</param>
        public void Disconnect(bool isCommunicationError = false)
        {
            // Clears fwide and blanks the mapped boxes through DataControlsClear before the
            // uploader is disconnected and the window closed.
            LanleRia.Parameter.fwide = "";
            // 清空缓存值
            DataControlsClear DataResultClear = new DataControlsClear();
            // Clears whichever list and map were installed last, so after updateOsci only the
            // oscilloscope boxes are blanked.
            DataResultClear.StartClear(this.m_CommandsList, this.m_CommandStringToControl);
            this.m_IsCanExitTool = true;
            this.IsEnabled = false;
            this.IMG_Exit.IsEnabled = false;
            this.m_IsConnected = false;
            this.m_DataControlsUploader.Disconnect();
            this.Close();
            this.m_ONOFF = "Close";
            RetrieveData.DataRefreshClose();
            m_IsClose = true;
            tdStatus = false;
        }

        /// <summary>
        /// 开始上传
        /// </summary>
        private void StartUploadingData()
        {
            // The window stays disabled until UploadEndedEventHandler or ErrorEventHandler
            // re-enables it. Dispatcher.Invoke lets callers on worker threads, such as
            // updateOsci's and the download handler's, use this method too.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                this.IsEnabled = false;
                this.IMG_Exit.IsEnabled = false;
            }));

            String Axis = this.Axis;

            // An unset axis falls back to "A", matching ServiceEndedEvent.
            if (Axis == null || Axis == "")
            {
                Axis = "A";
            }

            
            
            //多轴修改
            this.m_DataControlsUploader.StartUploadingData(this.m_CommandsList, this.m_CommandStringToControl,Axis);
        }



        /// <summary>
        /// Rebuilds the full command list and box map, starts an upload, then copies the boxes'
        /// current text into the shared parameter fields.
        /// </summary>
        public void dataRefresh()
        {

            //初始化发送指令
            InitCommandList(true, out m_CommandsList);
            InitCommandStringToControl(true, out m_CommandStringToControl);

            // The copy below reads each box's text as it stands right after the upload is started.
            StartUploadingData();
            //给界面中其他值进行赋值
            LanleRia.Parameter.drPageList.Clear();
            LanleRia.Parameter.drPageList.Add(txt_1.Text);//错误码1 	ConFlt	Int32
            // FormatMoney("-1234567.5") yields "-1,234,567.5", and text of three digits or fewer
            // comes back unchanged.
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_2.Text));//电机指令位置 Pos
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_3.Text));//电机速度 Vel[3]
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_4.Text));//电机滤波位置 PDPos
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_5.Text));//电机电流 MotorCurr
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_6.Text));//功率电阻温度 PwrTemp
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_7.Text));//扭矩传感器模拟量 ActualTorque
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_8.Text));//电源电压500v VBus
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_9.Text));//负载端编码器 LoadEncPos
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_10.Text));//电机上使能状 态 MotorOn
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_11.Text));//电机目标位置 TargetPos
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_12.Text));//模拟量输入 AInPort[1]      
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_14.Text));//六维传感器1扭矩 TorqueSensor[2]
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_15.Text));//六维传感器2扭矩 TorqueSensor[3]
            LanleRia.Parameter.drPageList.Add(FormatMoney(txt_22.Text));//电机编码器 MotorEnc
            LanleRia.Parameter.drPageList.Add(txt_23.Text); //icv识别 zeIdentity[4]
            LanleRia.Parameter.drPageList.Add(txt_24.Text);//模块信息[2] ModuleVersion[2]
            LanleRia.Parameter.drPageList.Add(txt_25.Text);//模块信息[3] ModuleVersion[3]
            LanleRia.Parameter.drPageList.Add(txt_26.Text);//模块信息[4] ModuleVersion[4]
            LanleRia.Parameter.drPageList.Add(txt_27.Text);//模块信息[5] ModuleVersion[5]
            LanleRia.Parameter.drPageList.Add(txt_104.Text);//固件轨迹状态 InTargetStat
            LanleRia.Parameter.drPageList.Add(txt_105.Text);//伺服电机形变量 DeformMotor 
            LanleRia.Parameter.drPageList.Add(txt_106.Text);//实际电机实际模式 ComtMode[4]
            LanleRia.Parameter.drPageList.Add(txt_501.Text);//运行最大电流 "InfoMoniTwo[20]"
            LanleRia.Parameter.drPageList.Add(txt_502.Text);//峰值电流 "InfoMoniTwo[17]"
            LanleRia.Parameter.drPageList.Add(txt_503.Text);//附加电流 "InfoMoniTwo[22]"
            LanleRia.Parameter.drPageList.Add(txt_504.Text);//最大速度 "InfoMoniTwo[3]"
            LanleRia.Parameter.drPageList.Add(txt_505.Text);//额定电流 "InfoMoniTwo[4]"
            LanleRia.Parameter.drPageList.Add(txt_506.Text);//dataResult.UseLoadMultiT使用负载侧使能倍率
            LanleRia.Parameter.drPageList.Add(txt_507.Text);//dataResult.LdEncOffset负载侧编码器补偿值
            LanleRia.Parameter.drPageList.Add(txt_TorqueSensor7.Text);//TorqueSensor[7]
            LanleRia.Parameter.drPageList.Add(txt_CustomArray6.Text);//CustomArray[6]
            LanleRia.Parameter.drPageList.Add(txt_CustomArray7.Text);//CustomArray[7]
            LanleRia.Parameter.drPageList.Add(txt_16.Text);//错误代码1 ErrorArray[1]
            LanleRia.Parameter.drPageList.Add(txt_17.Text);//错误代码2 ErrorArray[2]
            // The status word and the record status go into their own fields, not into the list.
            LanleRia.Parameter.StatReg = txt_StatReg.Text;//状态字 StatReg
            LanleRia.Parameter.m_RecStatString = txt_13.Text;//记录状态RecStat

        }

        /// <summary>
        /// start downloading
        /// </summary>
        private void WaitCommand_1000(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A System.Timers.Timer raises Elapsed on a thread-pool thread, so the refresh and the
            // Status update are marshalled onto the UI thread, which owns the text boxes.
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                dataRefresh();
                //初始化状态值
                Status.instance.getData();
            }), null);
        }

        /// <summary>
        /// Fired once by the timer Connect starts. It closes the window and notifies RetrieveData,
        /// but leaves m_IsClose and tdStatus as they were, unlike the close button.
        /// </summary>
        private void WaitCommand_1001(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                this.Close();
                this.m_ONOFF = "Close";
                RetrieveData.DataRefreshClose();

            }), null);
        }
        /// <summary>
        /// 数据界面关闭
        /// </summary>
        public void dfPageClose()
        {
            // Closes the window the same way as the Connect timer, again without touching
            // m_IsClose or tdStatus.
            this.Close();
            this.m_ONOFF = "Close";
            RetrieveData.DataRefreshClose();
        }
        /// <summary>
        /// Only sends the motor-on query; the download itself starts in ServiceEndedEvent when the
        /// reply arrives, and it uses the Axis value at that time.
        /// </summary>
        private void StartDownloading()
        {
            m_MotionGeneralServices.GetMotorOn(this.Axis);
        }
        #endregion

        #region button events

        /// <summary>
        /// 确定键响应
        /// </summary>
        /// <param name="sender">发送对象, 指Control</param>
        /// <param name="e">参数类</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // OK writes the boxes' values to the controller by way of the motor-on round trip in
            // StartDownloading.
            StartDownloading();
        }

        /// <summary>
        /// 窗体可移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button held down, which is always true inside this
            // MouseLeftButtonDown handler.
            this.DragMove();
        }
        /// <summary>
        /// Set true by Disconnect and by the close button; the timer close and dfPageClose do not
        /// change it.
        /// </summary>
        public bool m_IsClose;
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unlike Disconnect, closing here does not clear the boxes or disconnect the uploader;
            // it only marks the window closed.
            this.Close();
            this.m_ONOFF = "Close";
            RetrieveData.DataRefreshClose();
            m_IsClose = true;
            tdStatus = false;
        }


        /// <summary>
        /// 取消键响应, 重新上传
        /// </summary>
        /// <param name="sender">发送对象, 指Control</param>
        /// <param name="e">参数类</param>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Starts a new upload with the current list and map instead of downloading the edited
            // values.
            StartUploadingData();
        }
        #endregion
        #endregion

        /// <summary>
        /// Repeats the constructor's setup with a new uploader and new services, so handlers attach
        /// to the new objects. Only the box map is rebuilt; m_CommandsList stays as it was until
        /// dataRefresh or updateOsci replaces it.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Null rather than "first" marks that the window has finished loading.
            m_ONOFF = null;
            InitCommandStringToControl(true, out m_CommandStringToControl);
            this.m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(this.UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.IsEnabled = false;
            this.IMG_Exit.IsEnabled = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(this.ServiceEndedEvent);

            this.m_IsConnected = false;
        }

        /// <summary>
        /// Undoes an insertion that leaves text the box cannot parse as a double: the added
        /// characters are removed and the caret goes back to where they were inserted. For example,
        /// typing "a" after "12" gives "12a", which fails, so "a" is removed. A lone "-" or "."
        /// does not parse either, so it is removed too. Only the first change in the event is
        /// checked.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            var changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            var offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(textbox.Text, out num))
                {
                    textbox.Text = textbox.Text.Remove(offset, changes[0].AddedLength);
                    textbox.Select(offset, 0);
                }

            }
        }

        /// <summary>
        /// KeyDown 事件，禁止键盘输入非法字符串 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks as handled, and so blocks, any typed text that contains a character other than
            // a digit, '.' or '-'; it does not check where '.' or '-' appear.
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);
        }
        public static string[] PValue = {"", "", "", "", "", "", ""};

        /// <summary>
        /// Works only for a button whose direct parent is a Canvas; other buttons are left
        /// unchanged.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;
            Canvas itemsHost = element.Parent as Canvas;
            if (itemsHost == null)
                return;
            // Sibling ZIndex values of 0, 2 and 5 give maxZIndex 5, so the button gets 6. With no
            // other children the sequence is empty and Max throws InvalidOperationException.
            var maxZIndex = itemsHost.Children.OfType<UIElement>()
                .Where(x => x != element)
                .Select(x => Panel.GetZIndex(x))
                .Max();
            Panel.SetZIndex(element, maxZIndex + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {

            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 持续运动
        /// </summary>
        /// <param name="Speed"></param>
        public void ContinuousRelative(int Speed)
        {
            // Always acts on axis A. It sends an empty message list, then calls
            // MotionGeneralServices in this order: read motion state, select continuous mode,
            // motor on, begin.
            m_Axis = "A";
            // A new sender and a new empty message list are created on each call, so Send receives
            // no commands here.
            this.m_CommandListSender = new CommandListSender();
            this.m_MessagesList = new List<String>();

            m_CommandListSender.Send(this.m_MessagesList, true);


            m_MotionGeneralServices.GetMotionStat(this.m_Axis);

            m_MotionGeneralServices.SetMotionMode(this.m_Axis, MoveTypeEnum.Continuous);
            m_MotionGeneralServices.MotorOn(this.m_Axis);
            m_MotionGeneralServices.Begin(this.m_Axis);
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="roundtrip"></param>
        public void Relative(int direction,bool roundtrip)
        {
            // Always acts on axis A. The relative target is set from direction first, then
            // RoundTrip mode is chosen when roundtrip is true and ProfiledRelative otherwise, and
            // then the motor is enabled and motion begins.
            m_Axis = "A";
            this.m_CommandListSender = new CommandListSender();
            m_MotionGeneralServices.SetRelTrgt(this.m_Axis, direction);
            this.m_MessagesList = new List<String>();

            m_CommandListSender.Send(this.m_MessagesList, true);
           
            if (roundtrip)
            {
                m_MotionGeneralServices.SetMotionMode(this.m_Axis, MoveTypeEnum.RoundTrip);
            }
            else 
            {
                m_MotionGeneralServices.SetMotionMode(this.m_Axis, MoveTypeEnum.ProfiledRelative);
            }
            
            m_MotionGeneralServices.MotorOn(this.m_Axis);
            m_MotionGeneralServices.Begin(this.m_Axis);

        }

        private void writeConfigFiles() 
        {
        }

        /// <summary>
        /// Inserts a comma every three integer digits and keeps the sign and the fraction:
        /// "-1234567.89" sets aside "-" and ".89", splits "1234567" into "1234" and "567", recurses
        /// on "1234" to get "1,234", and returns "-1,234,567.89". An empty string comes back empty,
        /// and a null input throws at IndexOf.
        /// </summary>
        protected string FormatMoney(string money)
        {
            //判断是否为负数
            int pos = money.IndexOf("-");
            string nginfo = string.Empty;
            if (pos != -1)
            {
                // The sign is set aside so that it is not counted as a digit when the groups are
                // split.
                nginfo = "-";
                money = money.Substring(1);
            }

            //4.判断是否有小数点
            int point = money.IndexOf(".");
            string small = string.Empty;
            if (point != -1)
            {
                // The fraction keeps its decimal point, for example ".89", so it can be appended
                // unchanged after the grouping.
                small = money.Substring(point);
                money = money.Substring(0, point);
            }

            //1,251,256 高位接高位
            //1.判断长度是否大于3长   截取分开
            if (money.Length > 3)
            {
                // s2 is always the last three digits; s1 is everything in front of them.
                string s1 = money.Substring(0, money.Length - 3);
                string s2 = money.Substring(money.Length - 3, 3);


                // A head longer than three digits recurses, so each level of the call peels off
                // one more group of three.
                if (s1.Length > 3)
                {
                    return nginfo + FormatMoney(s1) + "," + s2 + small;
                }
                else
                {
                    return nginfo + s1 + "," + s2 + small;
                }
            }
            else
            {
                return nginfo + money + small;
            }

        }

        /// <summary>
        /// 返回一个反转的字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string Reversal(string input)
        {
            // Reverses the binary text so that index 0 is the least significant bit when
            // GetErrorInfo walks it.
            return new string(input.ToCharArray().Reverse().ToArray());
        }
        /// <summary>
        /// 翻译转换错误码
        /// </summary>
        /// <param name="text"></param>
        /// <param name="category"></param>
        /// <param name="list"></param>
        private void GetErrorInfo(string text, string category, List<string> list)
        {
            // Clears the list, loads the category's error XML, then adds one message for each set
            // bit of the decimal value in text. For example, "6" is binary "110", reversed "011",
            // so bits 1 and 2 are looked up. A negative value gives its 32-bit two's-complement
            // form, so "-1" looks up all 32 bits. Empty or non-numeric text throws; the exception
            // is swallowed and the list is left empty.
            try
            {
                list.Clear();
                FenreRelControllerErrorBitInterpreter.Instance.ReadErrorXmlFile(category);
                var valueInt = Convert.ToInt32(text);
                char[] bits = Reversal(Convert.ToString(valueInt, 2)).ToCharArray();
                for (int i = 0; i < bits.Length; i++)
                {
                    if (bits[i].ToString() == "1")
                    {
                        list.Add(FenreRelControllerErrorBitInterpreter.Instance.GetErrorInfoByBit(i));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// comboboxStyle chooses which category name is used to read the error XML; both branches
        /// fill errorBitList1 from ErrorArray[1].
        /// </summary>
        private void txt_16_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!LanleRia.Parameter.comboboxStyle)
            {
                GetErrorInfo(txt_16.Text, "电机端编码器错误", LanleRia.Parameter.errorBitList1);
                return;
            }
            GetErrorInfo(txt_16.Text, "Motor_end_encoder_error", LanleRia.Parameter.errorBitList1);
        }

        /// <summary>
        /// Same pattern for ErrorArray[2], filling errorBitList2.
        /// </summary>
        private void txt_17_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!LanleRia.Parameter.comboboxStyle)
            {
                GetErrorInfo(txt_17.Text, "负载端编码器错误", LanleRia.Parameter.errorBitList2);
                return;
            }
            GetErrorInfo(txt_17.Text, "Error_occurs_on_the_load_encoder", LanleRia.Parameter.errorBitList2);
        }

        /// <summary>
        /// Same pattern for ErrorArray[3], filling errorBitList3.
        /// </summary>
        private void txt_18_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!LanleRia.Parameter.comboboxStyle)
            {
                GetErrorInfo(txt_18.Text, "电机运动错误", LanleRia.Parameter.errorBitList3);
                return;
            }
            GetErrorInfo(txt_18.Text, "Motor_motion_error", LanleRia.Parameter.errorBitList3);
        }

        /// <summary>
        /// Same pattern for ErrorArray[4], filling errorBitList4.
        /// </summary>
        private void txt_19_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!LanleRia.Parameter.comboboxStyle)
            {
                GetErrorInfo(txt_19.Text, "驱动器硬件错误", LanleRia.Parameter.errorBitList4);
                return;
            }
            GetErrorInfo(txt_19.Text, "Drive_hardware_error", LanleRia.Parameter.errorBitList4);
        }

        /// <summary>
        /// Same pattern for ErrorArray[5], filling errorBitList5.
        /// </summary>
        private void txt_20_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!LanleRia.Parameter.comboboxStyle)
            {
                GetErrorInfo(txt_20.Text, "通信错误", LanleRia.Parameter.errorBitList5);
                return;
            }
            GetErrorInfo(txt_20.Text, "Error_of_communication", LanleRia.Parameter.errorBitList5);
        }

        /// <summary>
        /// Same pattern for ErrorArray[6], filling errorBitList6.
        /// </summary>
        private void txt_21_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!LanleRia.Parameter.comboboxStyle)
            {
                GetErrorInfo(txt_21.Text, "功率错误", LanleRia.Parameter.errorBitList6);
                return;
            }
            GetErrorInfo(txt_21.Text, "Error_of_power", LanleRia.Parameter.errorBitList6);
        }

        /// <summary>
        /// Switches the window to the oscilloscope channels: it replaces the list and the map,
        /// starts an upload and appends channel 0's current value to realYAxisData1.
        /// Dispatcher.Invoke lets a timer or worker thread call it.
        /// </summary>
        public void updateOsci() 
        {
            this.Dispatcher.Invoke(new Action(delegate()
            {
                InitCommandListOsci(true, out m_CommandsList);
                InitCommandStringToControlOsci(true, out m_CommandStringToControl);
                StartUploadingData();

                // The first oscilloscope channel is appended as an Int32; a decimal value is
                // rounded, and text that is not a number in Int32 range is skipped.
                double osciValue;
                // Convert.ToInt32 rounds halves to even, so "12.6" is appended as 13 and "2.5" as
                // 2.
                if (this.txt_100.Text.Length > 0 && Double.TryParse(this.txt_100.Text, out osciValue)
                    && osciValue >= int.MinValue && osciValue <= int.MaxValue)
                {
                    LanleRia.Parameter.realYAxisData1.Add(Convert.ToInt32(osciValue));
                }
            }));
        }

        /// <summary>
        /// Publishes the digital-input value as an integer, then has IOSetup refresh its LEDs.
        /// Non-numeric text throws before inPort is set, so it keeps its last value; a failure in
        /// setLED happens after inPort is set and is ignored.
        /// </summary>
        private void txt_28_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txt_28.Text))
            {
                try
                {
                    LanleRia.Parameter.inPort = Convert.ToInt32(this.txt_28.Text);
                    IOSetup.instance.setLED();
                }
                catch (Exception)
                { 
                
                }
            }
        }

        /// <summary>
        /// Mirrors the motion-status text into motionStat, storing "" when the box is null or
        /// empty.
        /// </summary>
        private void txt_29_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txt_29.Text))
            {
                LanleRia.Parameter.motionStat = this.txt_29.Text;
            }
            else 
            {
                LanleRia.Parameter.motionStat = "";
            }
        }

        /// <summary>
        /// Runs the same full refresh as the timer callback, but without the Status update.
        /// </summary>
        private void BTN_Test_Click_1(object sender, RoutedEventArgs e)
        {
            dataRefresh();
        }

        private void txt_10_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Same pattern for ErrorArray[7], filling errorBitList7.
        /// </summary>
        private void txt_222_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!LanleRia.Parameter.comboboxStyle)
            {
                GetErrorInfo(txt_222.Text, "使能不可清除错误", LanleRia.Parameter.errorBitList7);
                return;
            }
            GetErrorInfo(txt_222.Text, "Enable_uncleanable_errors", LanleRia.Parameter.errorBitList7);
        }

        private void txt_7_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
    }
}
