/*
 * Runs a step-by-step quality check of a drive module. It polls live drive values once a second,
 * uploads drive parameters into bound text boxes and decodes packed hardware codes into model and
 * serial text. It also compares factory parameters one at a time against a config file and runs a
 * timed forward and reverse motion test. Progress is a step number that each step handler saves in
 * the step node of xmlpath and that Setgreen shows as green, enabled and disabled buttons through
 * hst. The flows share m_CommandsList, m_CommandStringToControl and m_DataControlsUploader and
 * rebuild them before uploading, so StartUploadingData always uses the map set last. Results go to
 * txt_Guide and, through outputdata, to a report file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LanleRia;
using VelraZo;
using OscilloscopeLibrary;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PriveVel;
using BelviVo;
using System.IO;
using System.Windows.Controls;
using System.Threading;
using System.Xml;
using System.Net.Http;
using System.Xml.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;

namespace CyleZo
{
    /// <summary>
    /// Quality.xaml 的交互逻辑
    /// </summary>
    public partial class Quality : Window
    {

        /// <summary>
        /// Raised after each upload finishes, with this window as sender, right after the exit icon
        /// has been re-enabled.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        /// <summary>
        /// Raised after a download of the current command map ends, passing on the downloader's own
        /// sender and arguments.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;
        /// <summary>
        /// Raised after an error from the uploader, the motion services or an absolute move, once
        /// the window and exit icon are enabled again.
        /// </summary>
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Holds txt_121 to txt_128 in this fixed order. InitCommandStringToControlPara3 binds the
        /// keys of the Parameter section to these boxes by position, so the first key fills
        /// txt_121, and a ninth key would index past the end of the list.
        /// </summary>
        private List<Control> Tboxlist = new List<Control>();
        /// <summary>
        /// Encoder description built from txt_105 by btn_check_Click and Button_Click_5. Because it
        /// is static, the text outlives any one window instance.
        /// </summary>
        private static string m_eCodeType = "";
        /// <summary>
        /// Set just before the last absolute move of autoTest and cleared by txt_stat_TextChanged.
        /// Only the status change after that move therefore ends the motion test and writes the
        /// report.
        /// </summary>
        private bool abs_test = false;

        /// <summary>
        /// Keeps the one-second polling loop started in Connect running. Clearing it ends the loop
        /// after its current sleep.
        /// </summary>
        private bool Is_Open;
        /// <summary>
        /// True while autoTest runs on fileThread. btn_test_Click refuses a second start while it
        /// is set. The close, disconnect and switch paths abort the thread and turn the motor off
        /// when they find it set.
        /// </summary>
        private bool btnTag;
        Thread fileThread;
        /// <summary>
        /// Holds the saved operator selection as index text, not as a name. autoChoice converts it
        /// back to Com_VIP's selected index.
        /// </summary>
        private static string name = "";
        /// <summary>
        /// Holds the serial number last saved under the 初测界面 node. autoChoice puts it back into
        /// txt_sNO when the window loads.
        /// </summary>
        private static string sNO = "";

        /// <summary>
        /// Read from xmlpath2 by readConfigFiles. Unless that node holds "1", Window_Loaded_1 hides
        /// btn_SetInformation at its end.
        /// </summary>
        private static bool IsTargetInfoBtnShow = false;

        /// <summary>
        /// Cleared when the user types into a bound box. Set again after uploads, downloads,
        /// disconnects and motion starts.
        /// </summary>
        bool m_IsCanExitTool;
        /// <summary>
        /// Each of these pages is obtained from RetrieveData. When a page's m_ONOFF reads "Close",
        /// the matching step handler fetches a new one before showing it.
        /// </summary>
        private ParametersView m_ParametersView = RetrieveData.OpenView();
        private FixPage m_FixPage = RetrieveData.GetFixPage();
        private TestMotion m_TestMotion = RetrieveData.GetTestMotion();
        AssistPage5 m_AssistPage5 = RetrieveData.GetAssistPage5();
        /// <summary>
        /// These two dialogs are replaced by new instances each time their buttons open them.
        /// </summary>
        private AssistPage8 m_AssistPage8 = new AssistPage8();
        private SetInformation m_SetInformation = new SetInformation();
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Set by the constructor so other pages can reach this window. A later instance replaces
        /// it.
        /// </summary>
        public static Quality instance;
        /// <summary>
        /// Position in Parameter.configCommandsList1 of the parameter being read during the factory
        /// comparison. getComparisonValue resets it to 0, and WaitCommand_2004 advances it after
        /// each successful read.
        /// </summary>
        public int s_index;

        /// <summary>
        /// Current quality-check step, shared by every instance. Each step handler saves it under
        /// the step node of xmlpath before calling Setgreen.
        /// </summary>
        static int step = 0;
        /// <summary>
        /// Each 40 ms tick adds one to prog. A bar starting at 0 reaches 100 after 100 ticks, about
        /// four seconds, and then SaveTimer_Start stops the timer.
        /// </summary>
        DispatcherTimer Save_Timer = new DispatcherTimer();
        /// <summary>
        /// Config file holding the Parameter to Parameter6 sections. These sections choose the
        /// boxes for Getinfo and decode the module codes in btn_check_Click and btn_test_Click.
        /// </summary>
        public String Fixpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\EstimateType.xml");

        string m_Axis;
        bool m_IsConnected;
        BelviVo.DataControlsUploader m_DataControlsUploader;
        List<string> m_MessagesList;
        string reportPath="";
        public List<string> s_Name = new List<string>();
        /// <summary>
        /// Acceleration, deceleration and speed, in that order, as MoveAbsolute and autoTest read
        /// them. btn_test_Click fills the list from the test-mode node of the 质检测试 file.
        /// </summary>
        List<string> speedList = new List<string>();
        CommandListSender m_CommandListSender;
        List<string> m_CommandsList;
        Dictionary<string, Control> m_CommandStringToControl;
        ParametersView parametersPass;
        string eCodeType = "";
        /// <summary>
        /// Last selected encoder index, written by Select_Encoder_SelectionChanged.
        /// </summary>
        public static int m_encoder = 0;
        public static int m_eRobUser = 0;
        public static int m_eRobMotor = 0;
        public static int m_eRobAxis = 0;
        string eRobType = "";
        public static int m_Mount = 0;
        public static int m_eRobModel = 0;
        public static int m_eRobGearation = 0;
        public static int m_eRobEncoder = 0;
        public static int m_operationSetp = 0;
        public static String m_eRobSNo = "";
        public static String userText = "";
        public static String MountType = "";
        public static String axisText = "";
        public static String modelText = "";
        public static String motorText = "";
        public static String gearationText = "";
        public static String encoderText = "";
        string Reduction = "";
        string operato = "";
        string User = "";
        string DeviceType = "";
        string Curr = "";
        string LoadMultiT = "";
        /// <summary>
        /// Open-state marker. It reads "first" on a new instance, "" after Window_Loaded_1 and
        /// "Close" after the exit or disconnect path has hidden the window.
        /// </summary>
        public string m_ONOFF = "first";
        public string configFilePath = "";
        public string svPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs");
        /// <summary>
        /// Persistent state file for this window. It holds the current step, the operator index,
        /// the serial number, the warning-lock flag, the encoder-check flag and the temperature
        /// limits.
        /// </summary>
        public string xmlpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml");
        /// <summary>
        /// Only used here for the switch that shows or hides the module-information button.
        /// </summary>
        public string xmlpath2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Action_log_configuration_file.xml");

        public List<string> s_Machine = new List<string>();
        public List<string> s_Client = new List<string>();
        public List<string> s_Axis = new List<string>();
        public List<string> s_Model = new List<string>();
        public List<string> s_Ratio = new List<string>();
        public List<string> s_Multi = new List<string>();
        public List<string> s_Mount = new List<string>();
        public List<string> s_Motor = new List<string>();
        private List<string> m_listVersion = new List<string>();

        public Quality()
        {
            // Fills Tboxlist after InitializeComponent, because txt_121 to txt_128 only exist once
            // the XAML has been loaded. The window starts disabled. Window_Loaded_1 later repeats
            // this setup with a new uploader and new motion services.
            InitializeComponent();
            m_IsCanExitTool = true;

            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;
            instance = this;
            Tboxlist.Clear();
            Tboxlist.Add(txt_121);
            Tboxlist.Add(txt_122);
            Tboxlist.Add(txt_123);
            Tboxlist.Add(txt_124);
            Tboxlist.Add(txt_125);
            Tboxlist.Add(txt_126);
            Tboxlist.Add(txt_127);
            Tboxlist.Add(txt_128);
        }
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only a MotorOn message without "=" is handled, which separates a query from an
            // assignment. Other service completions are ignored here.
            if (e.MessageSend.Contains("MotorOn") && (e.MessageSend.Contains("=") != true))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));
                // A new downloader is made for each request, so its ended and error events reach
                // this window once per download.
                BelviVo.DataControlsDownloader m_DataControlsDownloader = new BelviVo.DataControlsDownloader();
                m_DataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                m_DataControlsDownloader.ErrorEvent += ErrorEventHandler;
                
                String s_Axis = Axis;
                // An unset Axis falls back to "A", the same default StartUploadingData uses.
                if (s_Axis == null || s_Axis == "") s_Axis = "A";
                // A controller reply containing "0" or "1" starts the same download of
                // m_CommandsList from its bound controls. Any other reply starts none.
                if (e.MessageFromController.Contains("0"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, s_Axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, s_Axis);
                }
            }
        }
        /// <summary>
        /// Maps the keys btn0 to btn14 to the fifteen step buttons in progress order. Setgreen
        /// finds a button by "btn" plus its position, so position i stands for step i.
        /// </summary>
        Hashtable hst;
        /// <summary>
        /// Must run before the first Setgreen call, and Window_Loaded_1 keeps that order. When the
        /// handler tied to the button at position k passes its checks it records step k+1, so
        /// btn_step0 is followed by btn_step14 and then btn_step1.
        /// </summary>
        private void BindButton()
        {
            hst = new Hashtable();
            hst.Add("btn0", (Button)this.btn_step0);
            hst.Add("btn1", (Button)this.btn_step14);
            hst.Add("btn2", (Button)this.btn_step1);
            hst.Add("btn3", (Button)this.btn_step2);
            hst.Add("btn4", (Button)this.btn_step3);
            hst.Add("btn5", (Button)this.btn_step4);
            hst.Add("btn6", (Button)this.btn_step_IO);
            hst.Add("btn7", (Button)this.btn_pwr);
            hst.Add("btn8", (Button)this.btn_step5);
            hst.Add("btn9", (Button)this.btn_step8);
            hst.Add("btn10", (Button)this.btn_step9);
            hst.Add("btn11", (Button)this.btn_step10);
            hst.Add("btn12", (Button)this.btn_step11);
            hst.Add("btn13", (Button)this.btn_step12);
            hst.Add("btn14", (Button)this.btn_step13);
        }
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Dispatcher.Invoke runs the re-enabling on the UI thread, whichever thread raised the
            // event.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true; 
            }));
            m_IsCanExitTool = true;
            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// Only the exit icon is re-enabled here; the window is re-enabled in
        /// txt_1111_TextChanged_1 when the upload changes that box, or at the end of the
        /// factory-parameter comparison.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IMG_Exit.IsEnabled = true;
            }));
            m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and left Shift are ignored, so moving focus between boxes does not count as an
            // edit.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control boxControl = sender as Control;
            if (boxControl == null)
            {
                return;
            }
            // Royal blue marks an edited box. MotionStartEndedHandler turns the four motion boxes
            // back to black once a move starts.
            boxControl.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }

        private void readSelectXML2()
        {
            // Rebuilds s_Name from the 操作员 elements of the operator list file. Com_VIP is bound to
            // s_Name, and the operator node stores a Com_VIP index, so the entry order in that
            // file decides which name a saved index selects.
            s_Name.Clear();
            XDocument xmlDoc = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\质检界面管理\\操作人员名单.xml"));
            Dictionary<string, string> dict = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements("操作员"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Name.Add(kvp.Value);
            }
        }

        private void InitCommandList(out List<string> commandsList)
        {
            // Full parameter set uploaded on load and by btn_step14_Click_1. Every name here needs
            // a box in InitCommandStringToControl, because the upload writes each value into the
            // control mapped to its name.
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("CANAddr", commandsList);
            RetrieveData.CommandsListVision("VBus", commandsList);
            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("GearRatio", commandsList);
            RetrieveData.CommandsListVision("ContCL", commandsList);
            RetrieveData.CommandsListVision("PeakTime", commandsList);
            RetrieveData.CommandsListVision("HardVersion", commandsList);
            RetrieveData.CommandsListVision("PosFiltDef[2]", commandsList);
            RetrieveData.CommandsListVision("PolePrs", commandsList);
            RetrieveData.CommandsListVision("CurrDir", commandsList);
            RetrieveData.CommandsListVision("UseLoadMultiT", commandsList);
            RetrieveData.CommandsListVision("BreakVoltL", commandsList);
            RetrieveData.CommandsListVision("Customarray[5]", commandsList);
            RetrieveData.CommandsListVision("Customarray[2]", commandsList);
            RetrieveData.CommandsListVision("Customarray[6]", commandsList);
            RetrieveData.CommandsListVision("Customarray[7]", commandsList);
            RetrieveData.CommandsListVision("Customarray[8]", commandsList);
            RetrieveData.CommandsListVision("zeIdentity[3]", commandsList);
            RetrieveData.CommandsListVision("Customarray[1]", commandsList);

        }
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            // Binds each name of InitCommandList to its box. Handlers read these boxes after an
            // upload: txt_222, txt_555, txt_888 and txt_1111 in btn_step14_Click, txt_102 in
            // btn_test_Click and txt_105 and txt_116 in Button_Click_5.
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("CANAddr", TBOX_CanID, commandStringToControl);
            RetrieveData.CommandsDictVision("VBus", TBOX_BusVoltage, commandStringToControl);
            RetrieveData.CommandsDictVision("Accel", txt_Acc, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", txt_Dec, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", txt_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", txt_Wait, commandStringToControl);
            RetrieveData.CommandsDictVision("GearRatio", txt_102, commandStringToControl);
            RetrieveData.CommandsDictVision("ContCL", txt_103, commandStringToControl);
            RetrieveData.CommandsDictVision("PeakTime", txt_104, commandStringToControl);
            RetrieveData.CommandsDictVision("HardVersion", txt_105, commandStringToControl);
            RetrieveData.CommandsDictVision("PosFiltDef[2]", txt_110, commandStringToControl);
            RetrieveData.CommandsDictVision("PolePrs", txt_111, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrDir", txt_115, commandStringToControl);
            RetrieveData.CommandsDictVision("UseLoadMultiT", txt_116, commandStringToControl);
            RetrieveData.CommandsDictVision("BreakVoltL", txt_120, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[5]", txt_555, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[2]", txt_222, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[8]", txt_888, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[6]", txt_Customarray6, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[7]", txt_Customarray7, commandStringToControl);
            RetrieveData.CommandsDictVision("zeIdentity[3]", txt_HardVision, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[1]", txt_1111, commandStringToControl);
        }

        private static string Reversal(string input)//定义一个反转函数  
        {
            // getWarningInfo uses this reversal so that index 0 of the binary text is bit 0.
            return new string(input.ToCharArray().Reverse().ToArray());
        }
        /// <summary>
        /// 读取电机故障状态
        /// </summary>
        /// <returns></returns>
        private String getWarningInfo()
        {
            // An empty entry at index 33 of Parameter.drPageList counts as 0. Text that is not an
            // integer makes Convert.ToInt32 throw.
            int num = Convert.ToInt32(Parameter.drPageList[33] == "" ? "0" : Parameter.drPageList[33]);//读取电机端故障
            // Convert.ToString with base 2 writes negative values as 32 two's-complement digits,
            // so PadLeft only matters for non-negative values.
            string str = Convert.ToString(num, 2).PadLeft(32,'0');
            // Keeps bits 1 to 3. For a value of 6, binary 110 reversed and padded gives "0110…",
            // so str1 is "110" and bits 1 and 2 are set.
            string str1 = Reversal(str).Substring(1, 3);
            // The three digits are parsed as a decimal number only to test whether any is set.
            // "000" gives 0 and returns 正常, the text CheckWarnInfo looks for.
            if (Convert.ToInt32(str1) == 0)
            {
                return "正常";
            }
            else
            {
                string info = "";
                // Digit i of str1 selects WarnInfoList[i]. For "110" the first two messages are
                // joined, each ending with its own line break.
                for (var i = 0; i < 3; i++)
                {
                    var status = str1[i];
                    if (status == '1'){
                        info += WarnInfoList[i];
                    }
                }
                return info;
            }

        }
        /// <summary>
        /// Entry i describes bit i+1 of the value read in getWarningInfo.
        /// </summary>
        private List<string> WarnInfoList = new List<string>() {
            "电机端单圈编码器位置计算错误 \r\n",
            "电机端单圈编码器IO报错警告 \r\n",
            "电机端单圈编码器位置计算错误警告 \r\n",
        };

        #region 警告锁

        //若点击警告锁且报警则弹窗停止测试
        private bool IfCheckW = false;

        //若为10/20/30/50(/70/80)且为I模组，需判断是否预警
        private bool flagModelToCheck = false;
        //警告锁开的情况下判断是否为以下C型号
        public List<string> model2CheckWarnInfo = new List<string>();

        /// <summary>
        /// Returns true without reading the drive while the warning lock is off. With the lock on,
        /// any warning text stops the caller after a message box. Step handlers call this only when
        /// flagModelToCheck is set, so modules whose model is not listed pass whatever the lock
        /// says.
        /// </summary>
        private bool CheckWarnInfo()
        {
            if (!IfCheckW)
            {
                return true;
            }
            string res = getWarningInfo();
            if (res.Contains("正常") != true)
            {
                MessageBox.Show(res + "请停止测试！", "警告");
                return false;
            }
            return true;
        }
        #endregion 警告锁
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // An error from an absolute or relative move must contain "=". Otherwise the handler
            // returns before anything is re-enabled or ErrorEvent is raised.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int index = e.Message.IndexOf("=");
                if (index < 0)
                {
                    return;
                }
                String s_Axis = e.Message.Substring(1, index - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                }));
            }
            // All other errors, and move errors with "=", re-enable the window and exit icon on
            // the UI thread before the error is passed on.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        public String Axis
        {
            get { return m_Axis; }
            set
            {
                // Null or empty values are ignored, so the property keeps its previous axis.
                // Callers still fall back to "A" when it was never set.
                if (value == null || value == "")
                {
                    return;
                }
                m_Axis = value;
            }
        }

        public void Connect()
        {
            // A second call while connected does nothing, so the polling thread is started once
            // per connection.
            if (m_IsConnected)
            {
                return;
            }
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            // With no current connection in FenreRelConnHandlerList, the method returns with the
            // window and exit icon still disabled.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;
            readPosFiles();
            // Uploads the full map first. Getinfo, at the end, then builds a new uploader and a
            // new map for the Parameter section.
            StartUploadingData();
            
            Is_Open = true;
            // Refreshes the status boxes once a second until Disconnect or the close button clears
            // Is_Open.
            Thread th = new Thread(() =>
            {
                while (Is_Open)
                {
                    readSTAT();
                    Thread.Sleep(1000);
                }
            });//创建
            th.Start();
            th.IsBackground = true;
            Getinfo();
        }

        public void readSTAT()
        {
            // Copies drPageList entries 1, 20 and 5 into the position, status and power boxes.
            // HardVision is joined with entries 31 and 32, so "1001", "2" and "0" give "1001_2_0".
            // Invoke holds the polling thread until the UI has applied the values. A change to
            // txt_stat here is what fires txt_stat_TextChanged.
            this.Dispatcher.Invoke(new Action(() =>
            {
                txt_pos.Text = Parameter.drPageList[1];
                txt_stat.Text = Parameter.drPageList[20];
                txt_pwr.Text = Parameter.drPageList[5];
                txt_HardwareVersion.Text = Parameter.HardVision + "_" + Parameter.drPageList[31] + "_" + Parameter.drPageList[32];
            }));
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            // Shuts down in order. It disconnects AssistPage5, aborts a running motion test and
            // turns the motor off, then stops polling and clears the boxes of the current map.
            m_AssistPage5.Disconnect(false);


            if (btnTag == true)
            {
                btnTag = false;
                fileThread.Abort();
                m_MotionGeneralServices.MotorOff("A");
            }
            Is_Open = false;
            BelviVo.DataControlsClear m_DataControlsClear = new BelviVo.DataControlsClear();
            // Clears whichever map is current, which may be the Parameter section, a single
            // compared parameter or the full set.
            m_DataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);
            this.IsEnabled = false;
            m_IsCanExitTool = true;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();
            m_AssistPage8.Close();
            m_SetInformation.Close();
            // Close goes through OnClosing, so the window is hidden rather than destroyed. m_ONOFF
            // then reads "Close" for the code that reopens it.
            this.Close();
            m_ONOFF = "Close";
            RetrieveData.QualityClose();
        }

        private void StartUploadingData()
        {
            // Disables the window and exit icon before uploading. UploadEndedEventHandler only
            // re-enables the exit icon, so each caller must re-enable the window itself. For the
            // full map that happens in txt_1111_TextChanged_1; for single parameters it happens in
            // the comparison chain.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;

            }));
            String s_Axis = Axis;
            if (s_Axis == null || s_Axis == "") s_Axis = "A";
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, s_Axis);
        }

        private void StartDownloading()
        {
            // Only asks for the motor-on state on Axis. The download itself starts in
            // ServiceEndedEvent when a MotorOn message without "=" ends.
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by the element that raises this handler.
            this.DragMove();
        }
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Same stop sequence as Disconnect for a running test. Unlike Disconnect, the
            // connection, the uploader and the bound boxes are left as they are.
            if (btnTag == true)
            {
                btnTag = false;
                fileThread.Abort();
                m_MotionGeneralServices.MotorOff("A");
            }
            if (m_AssistPage8 != null) m_AssistPage8.Close();
            this.Close();
            // Is_Open is cleared after Close, which OnClosing turns into a hide, so the polling
            // loop stops within a second.
            Is_Open = false;
            m_ONOFF = "Close";
            RetrieveData.QualityClose();
        }


        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Order matters here. The dropdown lists are read before iniSelect binds them, and
            // imagesPath fills Parameter.imagesPath before Image2 uses entry 0. BindButton fills
            // hst before Setgreen restores the saved step, and readConfigFiles loads sNO and name
            // before autoChoice applies them.
            InitializeComponent();
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            m_IsCanExitTool = true;

            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;
            // "" marks the window as loaded for the m_ONOFF checks made by other code.
            m_ONOFF = "";
            Is_Open = true;
            readSelectXML();
            readSelectXML2();
            iniSelect();
            imagesPath();
            readConfigFiles();
            autoChoice();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[0]));
            Save_Timer.Interval = TimeSpan.FromMilliseconds(40);
            Save_Timer.Tick += new EventHandler(SaveTimer_Start);
            BindButton();
            string text1 = "";
            // Restores the button states for the step saved in xmlpath. A saved 15 becomes 0
            // inside Setgreen. A node that is not an integer makes Convert.ToInt32 throw.
            Setgreen(Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "质检界面//步骤", text1)));
            // One-shot timer, because AutoReset is false. It runs AnalyseModuleInfo once, two
            // seconds after loading, through WaitCommand_2023.
            System.Timers.Timer timer_list = new System.Timers.Timer { Interval = 2000 };
            timer_list.Elapsed += new ElapsedEventHandler(WaitCommand_2023);
            timer_list.AutoReset = false;
            timer_list.Enabled = true;
            timer_list.Start();
            // The warning lock is read back so it survives restarts. Only "1" turns it on.
            IfCheckW = XmlReader.readNodeValue(xmlpath, "质检界面//警告锁", text1) == "1" ? true : false;
            btn_IfCheckWarnInfo_.Content = XmlReader.readNodeValue(xmlpath, "质检界面//警告锁", text1) == "1" ? "警告锁开" : "警告锁关";
            if (!IsTargetInfoBtnShow)
            {
                btn_SetInformation.Visibility = Visibility.Hidden;
            }
        }

        private void Getinfo()
        {
            // Uploads the Parameter section of Fixpath into Tboxlist on axis "A" with a fresh
            // uploader. It overwrites m_CommandsList and m_CommandStringToControl, so later
            // StartUploadingData calls use this map until another init method replaces it.
            this.IsEnabled = false;
            InitCommandListPara3(out m_CommandsList);
            InitCommandStringToControlPara3(out m_CommandStringToControl);
            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");
        }

        private void InitCommandListPara3(out List<string> commandsList)
        {
            commandsList = new List<string>();
            // XmlReader.ContrastXml fills Parameter.xmlDic2 from the named section. Only its keys
            // are used, in dictionary enumeration order.
            XmlReader.ContrastXml(Fixpath, "Parameter");
            foreach (var param in Parameter.xmlDic2)
            {
                RetrieveData.CommandsListVision(param.Key, commandsList);
            }
        }

        private void InitCommandStringToControlPara3(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            // Reloads the same section, so keys are visited in the same order as in
            // InitCommandListPara3. Key k is bound to the k-th box of Tboxlist.
            XmlReader.ContrastXml(Fixpath, "Parameter");
            int i = 0;
            foreach (var param in Parameter.xmlDic2)
            {
                RetrieveData.CommandsDictVision(param.Key, Tboxlist[i], commandStringToControl);
                i++;
            }
            i = 0;
        }
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            // Called on each Save_Timer tick. Only the tick that makes the value exactly 100 hides
            // the bar, stops the timer, re-enables the window and shows the message.
            prog.Value++;
            if (prog.Value == 100)
            {
                prog.Visibility = Visibility.Hidden;
                Save_Timer.Stop();
                this.IsEnabled = true;
                MessageBox.Show("参数修改成功，断电重连后生效");
            }
        }

        private void Select_user_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void Select_Motor_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

        }
        private void Select_model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void Select_gearation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void Select_encoderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void readConfigFiles()
        {
            string text = "";
            // name keeps the operator index as text. autoChoice converts it with Convert.ToInt32,
            // so the node must hold an integer.
            sNO = XmlReader.readNodeValue(xmlpath, "初测界面//序列号", text);
            name = XmlReader.readNodeValue(xmlpath, "质检界面//操作员", text);
            IsTargetInfoBtnShow = XmlReader.readNodeValue(xmlpath2, "质检界面//显示模组信息按钮", text) == "1";
        }
        private void autoChoice()
        {
            // Setting txt_sNO raises txt_sNO_TextChanged, which saves the same serial again and
            // copies it into Parameter.
            this.txt_sNO.Text = sNO;
            // Setting the index raises Com_VIP_SelectionChanged, which writes the index back to
            // xmlpath.
            this.Com_VIP.SelectedIndex = Convert.ToInt32(name);
        }

        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
        private void btn_AutoCompare_Click(object sender, RoutedEventArgs e)
        {
            string text = "";
            // Blocked while the encoder-check flag in xmlpath is "1". Button_Click_5 sets that
            // flag and btn_switch_Click clears it.
            if (XmlReader.readNodeValue(xmlpath, "质检界面//编码器测试", text) == "1")
            {
                MessageBox.Show("请先完成编码器参数核对");
                return;
            }
            else
            {
                // Step 10 is saved and displayed before the unfreeze check, so it is recorded even
                // when only ParametersView opens.
                step = 10;
                XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
                Setgreen(step);
                txt_Guide.Clear();
                Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
                tipsShow("步骤" + (step - 2).ToString());
                // While Parameter.unfreeze3 is false, the comparison does not run. ParametersView
                // is fetched anew when closed, shown when never used, or told to act through
                // Actfun.
                if (Parameter.unfreeze3 == false)
                {
                    if (m_ParametersView.m_ONOFF == "Close")
                    {
                        m_ParametersView = RetrieveData.OpenView();
                        m_ParametersView.Show();
                    }
                    else if (m_ParametersView.m_ONOFF == "first")
                    {
                        m_ParametersView.Show();
                    }
                    else
                    {
                        m_ParametersView.Actfun();
                    }
                    return;
                }
                // compareMode false sends progress and results to this window rather than to
                // ParameterSet.instance.
                Parameter.compareMode = false;
                this.Dispatcher.Invoke(new Action(() =>
                {

                    try
                    {
                        txt_Guide.Text = "";
                        Parameter.txtGuide = "";
                        // Clears the four lists. configCommandsList1 holds names, 3 holds expected
                        // values, 2 holds read values and 4 holds difference lines, all matched by
                        // position.
                        Parameter.configCommandsList1.Clear();
                        Parameter.configCommandsList2.Clear();
                        Parameter.configCommandsList3.Clear();
                        Parameter.configCommandsList4.Clear();
                        // Parameter.xmlPath must already point to the module's file, as
                        // setDocumentPath builds it.
                        if (File.Exists(Parameter.xmlPath))
                        {
                            XmlReader.GetXMLKV(Parameter.xmlPath, "出厂参数");
                            foreach (var kv in Parameter.xmlDic)
                            {
                                if (kv.Key == "EncType")
                                {
                                    Parameter.configCommandsList1.Add(kv.Key);
                                    // Every "0" is removed from the expected EncType value before
                                    // comparing, so "10" is compared as "1" and "102" as "12".
                                    Parameter.configCommandsList3.Add(kv.Value.Replace("0", ""));
                                    continue;
                                }
                                Parameter.configCommandsList1.Add(kv.Key);
                                Parameter.configCommandsList3.Add(kv.Value);
                            }
                            // getComparisonValue only starts a timer, so this try block covers
                            // loading the file, not the reads that follow.
                            getComparisonValue();
                        }
                        else
                        {
                            MessageBox.Show("该型号配置文件不存在，无法进行核对！", "提示");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message, "提示");
                    }
                }));
            }
        }
        public void showDifference()
        {
            // Runs at the end of the comparison chain. Parameter.txtGuide already holds the joined
            // difference lines built in WaitCommand_2005.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (Parameter.configCommandsList4.Count < 1)
                {
                    txt_Guide.AppendText("出厂参数核对无误\r\n");
                    txt_Guide.ScrollToEnd();
                }
                else
                {
                    txt_Guide.AppendText("---------------------参数差异项---------------------\r\n");
                    txt_Guide.AppendText(Parameter.txtGuide + "\r\n");
                    txt_Guide.ScrollToEnd();
                }
                // btn_HVCompare is enabled only here, after a finished comparison shown in this
                // window.
                btn_HVCompare.IsEnabled = true;
                // The four lists are emptied after display. difCommandsList is kept, because
                // btn_Adjust_Click_1 needs it.
                Parameter.configCommandsList1.Clear();
                Parameter.configCommandsList2.Clear();
                Parameter.configCommandsList3.Clear();
                Parameter.configCommandsList4.Clear();
            }));
        }
        public void showProgress()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Shows the entry being compared as a one-based count against the size of
                // Parameter.xmlDic. Being public, it can be called by other pages.
                txt_Guide.Text = "正在比较" + (Parameter.compareProgress + 1) + "/" + Parameter.xmlDic.Count + "参数...";
            }));
        }

        private void Select_Machine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void btn_HVCompare_Click(object sender, RoutedEventArgs e)
        {
            // No comparison runs until an encoder type is chosen, because the encoder code below
            // depends on it.
            if (Select_encodeType.SelectedIndex < 0)
            {
                MessageBox.Show("请先选择编码器类型再进行比较");
                return;
            }
            m_listVersion.Clear();
            txt_Guide.Text = "";
            txt_Guide.AppendText("当前内部版本号为 " + Parameter.versionArray[0] + "\r\n");
            txt_Guide.AppendText("当前固件版本号为 " + Parameter.versionArray[1] + "\r\n");
            txt_Guide.AppendText("当前版本号为 " + Parameter.HardVision + "\r\n");
            txt_Guide.AppendText("固件匹配参数为 " + Parameter.fwide + "\r\n");
            string fwide = Parameter.fwide;
            // A non-empty fwide must have at least three characters, and versionArray[1] at least
            // one. Character 1 of fwide is matched to the last character of versionArray[1],
            // character 2 to its first character and character 0 to HardVision.
            if (fwide != "" && fwide != null)
            {
                // ok1 holds when fwide[1] is "2" and the version ends in "1", or fwide[1] is "1"
                // and it ends in "0".
                if ((fwide.Substring(1, 1) == "2" && Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1) == "1") || (fwide.Substring(1, 1) == "1" && Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1) == "0"))
                {
                    Parameter.ok1 = true;
                }
                // ok2 holds when fwide[2] is "1" and the version starts with "1", or fwide[2] is
                // "2" and it starts with "5".
                if ((Parameter.fwide.Substring(2, 1) == "1" && Parameter.versionArray[1].Substring(0, 1) == "1") || (Parameter.fwide.Substring(2, 1) == "2" && Parameter.versionArray[1].Substring(0, 1) == "5"))
                {
                    Parameter.ok2 = true;
                }
                // ok3 holds when fwide[0] is "1" with HardVision "1001", or "2" with "1002". So
                // fwide "221", a version starting and ending in "1" and HardVision "1002" set all
                // three flags.
                if (fwide.Substring(0, 1) == "1" && Parameter.HardVision == "1001" || fwide.Substring(0, 1) == "2" && Parameter.HardVision == "1002")
                {
                    Parameter.ok3 = true;
                }
                if (Parameter.ok1 && Parameter.ok2 && Parameter.ok3)
                {
                    txt_Guide.AppendText("通过，烧入固件版本与固件匹配参数一致！\r\n");
                }
                else
                {
                    MessageBox.Show("失败，烧录固件版本与固件匹配参数不符！");
                }
            }
            else
            {
                MessageBox.Show("未检测到固件匹配参数！");
            }
            // The flags live in Parameter, so they are cleared here so that the next click starts
            // from false.
            Parameter.ok1 = false;
            Parameter.ok2 = false;
            Parameter.ok3 = false;
            // Maps the two selections to a code. Encoder index 0 gives "2" for type index 1 or 2
            // and "6" for type 0. Encoder index 1 gives "1" and "5".
            if (Select_Encoder.SelectedIndex == 0 && (Select_encodeType.SelectedIndex == 1 || Select_encodeType.SelectedIndex == 2))
            {
                eCodeType = "2";
            }
            else if (Select_Encoder.SelectedIndex == 1 && (Select_encodeType.SelectedIndex == 1 || Select_encodeType.SelectedIndex == 2))
            {
                eCodeType = "1";
            }
            else if (Select_Encoder.SelectedIndex == 0 && Select_encodeType.SelectedIndex == 0)
            {
                eCodeType = "6";
            }
            else if (Select_Encoder.SelectedIndex == 1 && Select_encodeType.SelectedIndex == 0)
            {
                eCodeType = "5";
            }
            // The code must equal Parameter.sepcialNum. A mismatch is shown in a message box and
            // in txt_Guide, but the rest of the report is still written.
            if (eCodeType != Parameter.sepcialNum)
            {
                MessageBox.Show("写入编码器参数:" + eCodeType + " 与当前编码器类型的硬件配置参数:" + Parameter.sepcialNum + " 不匹配！请联系研发确认\"");
                txt_Guide.AppendText("写入编码器参数:" + eCodeType + "与当前编码器类型不匹配！\r\n");
            }
            else
            {
                txt_Guide.AppendText("通过，写入编码器参数与当前编码器匹配！\r\n");
            }
            txt_Guide.AppendText("当前硬件配置参数：   " + Parameter.sepcialNum + "\r\n");
            txt_Guide.AppendText("当前编码器类型为：   " + Select_encodeType.Text + Select_Encoder.Text + "\r\n");
            txt_Guide.AppendText("\r\n");
            txt_Guide.AppendText("\r\n");
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
    
        private void readSelectXML()
        {
            // Reads each dropdown section of 下拉框配置文件.xml into its list through GetElements.
            s_Client.Clear();
            s_Model.Clear();
            s_Ratio.Clear();
            s_Multi.Clear();
            s_Mount.Clear();
            XDocument xmlDoc = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\初测界面管理\\下拉框配置文件.xml"));
            Dictionary<string, string> dict = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements("Client"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Client.Add(kvp.Value);
            }
            // The shared dictionary is cleared between sections so entries from one section do not
            // carry into the next.
            dict.Clear();
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements("Motor"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Motor.Add(kvp.Value);
            }
            dict.Clear();
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements("Model"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Model.Add(kvp.Value);
            }
            dict.Clear();
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements("Ratio"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Ratio.Add(kvp.Value);
            }
            dict.Clear();
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements("Multi"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Multi.Add(kvp.Value);
            }
            dict.Clear();
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements("Mount"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Mount.Add(kvp.Value);
            }
            dict.Clear();
            // This section gives the model texts that IsModelToCheckWarnInfo compares with
            // modelText.
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements("ModelToCheckWarnInfo"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                model2CheckWarnInfo.Add(kvp.Value);
            }
            dict.Clear();
        }


        private void iniSelect()
        {
            // Binds the lists by reference. List<T> sends no change notifications, so later
            // changes to a list do not refresh its combo box.
            Select_User.ItemsSource = s_Client;
            Select_Motor.ItemsSource = s_Motor;
            Select_model.ItemsSource = s_Model;
            Select_gearation.ItemsSource = s_Ratio;
            Select_encoderType.ItemsSource = s_Multi;
            Select_mount.ItemsSource = s_Mount;
            Com_VIP.ItemsSource = s_Name;
        
        }


        private void txt_data_TextChanged_1(object sender, TextChangedEventArgs e)
        {
        }

        private void CommandListForAutoComparison(out List<string> commandsList)
        {
            // Builds a one-entry list for the parameter at s_index, so each upload in the
            // comparison chain reads a single value.
            commandsList = new List<string>();
            RetrieveData.CommandsListVision(Parameter.configCommandsList1[s_index], commandsList);
        }
        private void CommandStringToControlAutoComparison(out Dictionary<string, Control> commandStringToControl)
        {
            // Binds that one parameter to txt_data, the box WaitCommand_2004 reads.
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision(Parameter.configCommandsList1[s_index], txt_data, commandStringToControl);
        }
        public void getComparisonValue()
        {
            // Starts the chain WaitCommand_2002, WaitCommand_2004, WaitCommand_2003 with one-shot
            // System.Timers timers. Each parameter waits 250 ms after its upload and 250 ms after
            // its read, plus 250 ms before the next upload. With 20 parameters the results appear
            // after about 16 s, counting the first 500 ms and the final 1 s.
            s_index = 0;
            Parameter.configCommandsList2.Clear();
            System.Timers.Timer timer_list = new System.Timers.Timer { Interval = 500 };
            timer_list.Elapsed += new ElapsedEventHandler(WaitCommand_2002);
            timer_list.AutoReset = false;
            timer_list.Enabled = true;
            timer_list.Start();
        }
        private void WaitCommand_2002(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a pool thread, so the work is moved to the UI thread. Rebuilding the
            // map replaces whatever map was active; after the chain, m_CommandsList holds only the
            // last compared parameter.
            this.Dispatcher.Invoke(new Action(() =>
            {
                CommandListForAutoComparison(out m_CommandsList);
                CommandStringToControlAutoComparison(out m_CommandStringToControl);
                txt_data.Text = "";
                StartUploadingData();
                Parameter.compareProgress = s_index;
                // txt_data is read 250 ms after the upload starts, so the value must have arrived
                // by then; it is emptied first, so a late reply counts as a failed read.
                System.Timers.Timer timer_list = new System.Timers.Timer { Interval = 250 };
                timer_list.Elapsed += new ElapsedEventHandler(WaitCommand_2004);
                timer_list.AutoReset = false;
                timer_list.Enabled = true;
                timer_list.Start();
            }));
        }

        //根据点击的型号判断该模组是否为要严格化检查预警

        private void WaitCommand_2023(object sender, ElapsedEventArgs e)
        {
            // Timer callbacks arrive on a pool thread, so AnalyseModuleInfo is run on the UI
            // thread, where it reads and writes text boxes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                AnalyseModuleInfo();

            }));
        }

        private void IsModelToCheckWarnInfo()
        {
            // Sets flagModelToCheck when modelText is listed in model2CheckWarnInfo. Listed "70"
            // and "80" are exempt when IorT contains "T". So "80" with IorT "I" sets the flag and
            // with "T" clears it. "70F" and "70S" match only if listed themselves.
            foreach (string s in model2CheckWarnInfo)
            {
                if (modelText == s)
                {
                    if (modelText == "70" || modelText == "80")
                    {
                        if (IorT.Contains("T"))
                        {
                            flagModelToCheck = false;
                            return;
                        }

                    }
                    flagModelToCheck = true;
                    return;
                }
            }
            flagModelToCheck = false;
        }
        /// <summary>
        /// Path mode shared by all instances.
        /// </summary>
        public static int m_pathMode = 0;
        /// <summary>
        /// Series letter from AnalyseModuleInfo. It is static and only set when hex digit 2 is
        /// non-zero, so otherwise it keeps the letter of an earlier module.
        /// </summary>
        public static string IorT = "";

        private void WaitCommand_2004(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // An empty or whitespace txt_data ends the chain. The window is re-enabled, a
                // restart message is shown and the lists stay partly filled.
                if (txt_data.Text != "" && (string.IsNullOrWhiteSpace(txt_data.Text) != true))
                {
                    // A read value is added at the same position as its name in
                    // configCommandsList1, which the final comparison relies on.
                    Parameter.configCommandsList2.Add(txt_data.Text);
                    if (!Parameter.compareMode)
                    {
                        txt_Guide.Text = "核对进度：" + (Parameter.compareProgress + 1) + "/" + Parameter.configCommandsList1.Count + "\r\n";
                    }
                    else
                    {
                        ParameterSet.instance.showProgress();
                    }
                    // s_index moves on only after a successful read, so WaitCommand_2003 sees the
                    // count of values read.
                    s_index++;
                    System.Timers.Timer timer_list = new System.Timers.Timer { Interval = 250 };
                    timer_list.Elapsed += new ElapsedEventHandler(WaitCommand_2003);
                    timer_list.AutoReset = false;
                    timer_list.Enabled = true;
                    timer_list.Start();
                }
                else
                {
                    this.IsEnabled = true;
                    MessageBox.Show("采集数据异常，请重启软件再采集！", "提示");
                }
            }));
        }
        private void WaitCommand_2003(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Uses the size of Parameter.xmlDic as the total. configCommandsList1 was
                    // built from it, so both must stay unchanged while the chain runs.
                    if (s_index < Parameter.xmlDic.Count)
                    {
                        System.Timers.Timer timer_list = new System.Timers.Timer { Interval = 250 };
                        timer_list.Elapsed += new ElapsedEventHandler(WaitCommand_2002);
                        timer_list.AutoReset = false;
                        timer_list.Enabled = true;
                        timer_list.Start();
                    }
                    else
                    {
                        // Compares only when every expected value has a read value. Otherwise the
                        // window is re-enabled and a restart message is shown.
                        if (Parameter.configCommandsList2.Count == Parameter.configCommandsList3.Count)
                        {
                            Parameter.difCommandsList.Clear();
                            // Each pair is trimmed and compared as text, so "100" matches "100 "
                            // but not "100.0". A mismatch adds a display line and a
                            // "name=expected" command. For example, GearRatio read as 81 against
                            // an expected 101 gives "GearRatio=101".
                            for (int i = 0; i < Parameter.xmlDic.Count; i++)
                            {
                                if (Parameter.configCommandsList2[i].Trim() != Parameter.configCommandsList3[i].Trim())
                                {
                                    string tempTxt = "参数 " + Parameter.configCommandsList1[i] + " = " + Parameter.configCommandsList2[i] + " 不等于标准值 " + Parameter.configCommandsList3[i] + "\r\n";
                                    Parameter.configCommandsList4.Add(tempTxt);
                                    string command = Parameter.configCommandsList1[i] + "=" + Parameter.configCommandsList3[i];
                                    Parameter.difCommandsList.Add(command);
                                }
                            }
                            // The results are shown one second later by WaitCommand_2005.
                            System.Timers.Timer timer_list = new System.Timers.Timer { Interval = 1000 };
                            timer_list.Elapsed += new ElapsedEventHandler(WaitCommand_2005);
                            timer_list.AutoReset = false;
                            timer_list.Enabled = true;
                            timer_list.Start();
                        }
                        else
                        {
                            this.IsEnabled = true;
                            MessageBox.Show("参数核对异常，请重启软件后再核对！", "提示");
                            return;
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex + "");
            }
        }

        private void WaitCommand_2005(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Re-enables the window, disabled since the first upload of the chain, and
                    // shows the verdict. The difference lines are appended to Parameter.txtGuide,
                    // which btn_AutoCompare_Click emptied.
                    this.IsEnabled = true;
                    if (Parameter.configCommandsList4.Count < 1)
                    {
                        MessageBox.Show("出厂参数核对无误！", "提示");
                    }
                    else
                    {
                        foreach (var tp in Parameter.configCommandsList4)
                        {
                            Parameter.txtGuide += tp;
                        }
                        MessageBox.Show("出厂参数核对有误，请联系研发工程师！", "提示");
                    }
                    // compareMode decides whether this window or ParameterSet.instance shows the
                    // differences.
                    if (!Parameter.compareMode)
                    {
                        showDifference();
                        return;
                    }
                    ParameterSet.instance.showDifference();
                    return;
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex + "");
            }
        }

        private void btn_Clear_Click(object sender, RoutedEventArgs e)
        {
            this.txt_Guide.Text = "";
        }
        private void btn_Move_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Moves axis A to Parameter.TargetPos, because difType is false. The move reads
                // speedList, so it only starts after btn_test_Click has filled that list; before
                // then MoveAbsolute returns without moving.
                string s = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\标定\\标定核对.png");
                Image1.Source = new BitmapImage(new Uri(s));
                m_MotionGeneralServices.MotorOn("A");
                Parameter.difType = false;
                MoveAbsolute(1, false);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void Relative(int direction, bool roundtrip)
        {
            m_CommandListSender = new CommandListSender();
            // Sets the relative target first, then sends speed, acceleration, deceleration and
            // wait from the boxes. With m_Axis "A" and txt_Speed "500" the first command is
            // "ASpeed=500\r". The mode is chosen and the motor started only after these are sent.
            m_MotionGeneralServices.SetRelTrgt(m_Axis, direction);
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=" + txt_Speed.Text + "\r");
            m_MessagesList.Add(m_Axis + "Accel=" + txt_Acc.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + txt_Dec.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + txt_Wait.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            // roundtrip selects RoundTrip. Otherwise a single profiled relative move is made.
            if (roundtrip)
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, MoveTypeEnum.RoundTrip);
            }
            else
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, MoveTypeEnum.ProfiledRelative);
            }
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
        }

        private void MoveAbsolute(int targetNumber, bool isRepetitive)
        {
            string targetString = "";
            // The move always runs on axis A, whatever Axis held before.
            Axis = "A"; 
            // Parameter.difType picks the target: false uses Parameter.TargetPos and true uses the
            // fixed value set here.
            if (Parameter.difType == false)
            {
                targetString = Parameter.TargetPos;
            }
            else
            {
                targetString = "262144";
            }
            Move_Ptp_Absolute m_Move_Ptp_Absolute = new Move_Ptp_Absolute();
            m_Move_Ptp_Absolute.ErrorEvent += ErrorEventHandler;
            m_Move_Ptp_Absolute.StartMotionEndedEvent += MotionStartEndedHandler;
            int target = 0;
            int acceleration = 0;
            int deceleration = 0;
            int deliveryNumber = 0;
            int speed = 0;
            int jerk = 0;
            int wait = 0;
            int repeatCount = 1;
            // A repetitive move passes a repeat count of 2 instead of 1.
            if (isRepetitive)
            {
                repeatCount = 2;
            }
            // A value that cannot be parsed, or a speedList with fewer than three entries, ends
            // the method in the empty catch. No move starts and no error event is raised.
            try
            {
                target = BelviVo.Services.GetIntNumber(targetString, "Absolute target", true);
                acceleration = BelviVo.Services.GetIntNumber(speedList[0], "Acceleration", true);
                deceleration = BelviVo.Services.GetIntNumber(speedList[1], "Deceleration", true);
                speed = BelviVo.Services.GetIntNumber(speedList[2], "Speed", true);
                wait = BelviVo.Services.GetIntNumber(txt_Wait.Text, "Wait between repetitions", true);
            }
            catch
            {
                return;
            }
            m_Move_Ptp_Absolute.Start(Axis, target, repeatCount, acceleration, deceleration, deliveryNumber, speed, jerk, wait);
        }

        private void MotionStartEndedHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Restores the four motion boxes to black once a move has started and allows exit
            // again.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                txt_Acc.Foreground = Brushes.Black;
                txt_Dec.Foreground = Brushes.Black;
                txt_Speed.Foreground = Brushes.Black;
                txt_Wait.Foreground = Brushes.Black;
            }));
            m_IsCanExitTool = true;
        }

        private void readPosFiles()
        {
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Every close, including this.Close() in Disconnect and the close button, only hides
            // the window. The same instance and its controls are reused when shown again.
            e.Cancel = true;
            this.Hide();
        }

        private void btn_Move2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string s = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\标定\\标定核对.png");
                Image1.Source = new BitmapImage(new Uri(s));
                // Same as btn_Move_Click, but difType true sends the move to the fixed target in
                // MoveAbsolute.
                m_MotionGeneralServices.MotorOn("A");
                Parameter.difType = true;
                MoveAbsolute(1, false);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void setDocumentPath()
        {
            // Builds the file that btn_AutoCompare_Click reads, from six static texts in the order
            // user, motor, model, ratio, mount and encoder. motorText "2ndMotor" and modelText
            // "70" become the second and third folder names. Empty texts leave empty segments.
            Parameter.xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + userText + "\\" + motorText + "\\" + modelText + "\\" + gearationText + "\\" + MountType + "\\" + encoderText + "\\ConfigFile.xml");
        }


        private void btn_Adjust_Click_1(object sender, RoutedEventArgs e)
        {

            // An empty list means either that no comparison has run or that it found no
            // differences, and the message covers both.
            if (Parameter.difCommandsList.Count == 0)
            {
                MessageBox.Show("请先进行参数核对，如已执行则参数无误不需要纠正！", "提示");
                return;
            }

            
            txt_Guide.Clear();
            txt_Guide.AppendText("执行参数纠正\r\n");
            txt_Guide.AppendText("------------------------------------------\r\n");
            foreach (var tp in Parameter.difCommandsList)
            {
                txt_Guide.AppendText(tp + "\r\n");
            }
            // Prints each "name=expected" command, then asks writeAdjust to apply the corrections
            // on Axis.
            m_MotionGeneralServices.writeAdjust(Axis,true);
        }

        private void Select_mount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Select_Encoder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the index under the 驱动器 node. Index 0 sets encoderMode false; any other index,
            // including -1 when the selection is cleared, sets it true.
            m_encoder = Select_Encoder.SelectedIndex;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//驱动器", Select_Encoder.SelectedIndex.ToString());
            if (m_encoder == 0)
            {
                Parameter.encoderMode = false;
                return;
            }
            Parameter.encoderMode = true;
        }

        private void Select_encodeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btn_test_Click(object sender, RoutedEventArgs e)
        {
            // The warning gate comes first, then the re-entry check, so a refused test leaves step
            // and the display untouched.
            if (flagModelToCheck==true && CheckWarnInfo() == false )
            {
                return;
            }
            if (btnTag == true)
            {
                MessageBox.Show("正在进行测试，请勿重复点击");
                return;
            }
            step = 13;
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
            // eRobType comes from the Parameter6 section, matched against txt_126 to txt_128.
            XmlReader.EstimateType(Fixpath, "Parameter6", txt_126.Text, txt_127.Text, txt_128.Text, out eRobType);
            // Only these five ratio values are accepted. Any other value stops the test after step
            // 13 has already been saved.
            if (txt_102.Text != "51" && txt_102.Text != "81" && txt_102.Text != "101" && txt_102.Text != "121" && txt_102.Text != "161")
            {
                MessageBox.Show("减速比参数错误！请停止测试，联系研发确认");
                return;
            }
            // The ratio text is one less than txt_102, so 81 gives "80减速比". Together with eRobType
            // it names the node that holds the test speeds.
            Reduction = (Convert.ToInt32(txt_102.Text) - 1) + "减速比";
            txt_Guide.AppendText("模组信息： " + txt_126.Text + " " + txt_127.Text + " " + txt_128.Text + " " + eRobType + Reduction + "\r\n");
            try
            {
                XDocument xmlDoc = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\质检界面管理\\质检测试.xml"));
                Dictionary<string, string> dict = new Dictionary<string, string>();
                MotionGeneralServices.GetElements(xmlDoc.Root.Elements("模式" + eRobType + "型号" + Reduction), dict, "Left");
                speedList.Clear();
                foreach (KeyValuePair<string, string> kvp in dict)
                {
                    speedList.Add(kvp.Value);
                }
                // This three-second sleep runs on the UI thread, so the window does not respond
                // during it.
                Thread.Sleep(3000);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message ,"提示" );
            }
            Parameter.tflag = "";
            Parameter.adjustNum = "";
            btnTag = true;

            // autoTest runs on fileThread, away from the UI thread. btnTag is set before the
            // start, so a click during the test is refused.
            fileThread = new Thread(new ThreadStart(autoTest));
            fileThread.Start();
        }

        private void autoTest()
        {
            try
            {
                // The message box holds this thread until the operator confirms. After that the
                // test takes about 134 s: two one-minute runs with pauses of 2, 1.5 and 3 s around
                // each, then the final absolute move.
                MessageBox.Show("模组安置完成后点击确认开始转动，转动过程中注意模组有无运转卡滞、抖动、摩擦声异响等现象", "提示");
                Thread.Sleep(1000);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "messagebox");
                return;
            }
            try
            {
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();

                // Speed, acceleration and deceleration come from speedList entries 2, 0 and 1 and
                // are sent before the motion mode is set.
                m_MessagesList.Add(m_Axis + "Speed = " + speedList[2] + "\r");
                m_MessagesList.Add(m_Axis + "Accel=" + speedList[0] + "\r");
                m_MessagesList.Add(m_Axis + "Decel=" + speedList[1] + "\r");
                m_CommandListSender.Send(m_MessagesList, true);
                m_MotionGeneralServices.SetMotionMode("A", MoveTypeEnum.Continuous);
                m_MotionGeneralServices.MotorOn("A");
            }
            catch (System.Exception e)
            {

                MessageBox.Show(e.Message);
                btnTag = false;
                return;
            }
            Thread.Sleep(2000);
            // Begin is called straight from this thread, while Stop and MotorOff go through the
            // dispatcher.
            m_MotionGeneralServices.Begin("A");
            this.Dispatcher.Invoke(new Action(() =>
           {
               txt_Guide.AppendText("开始正转一分钟\r\n\r\n");
           }));
            Thread.Sleep(60000);
            this.Dispatcher.Invoke(new Action(() =>
           {   
               m_MotionGeneralServices.Stop("A");
           }));
            Thread.Sleep(1500);
            this.Dispatcher.Invoke(new Action(() =>
           {           
               m_MotionGeneralServices.MotorOff("A");
               txt_Guide.AppendText("正转结束\r\n\r\n");
           }));
            Thread.Sleep(3000);
            this.Dispatcher.Invoke(new Action(() =>
           {    
              
               // The reverse run negates the test speed by prefixing "-", so a speedList[2] of
               // "500" is sent as -500.
               m_MotionGeneralServices.Montor("A",Convert.ToInt32( ("-" + speedList[2])));
               m_MotionGeneralServices.MotorOn("A");
               txt_Guide.AppendText("开始反转一分钟\r\n\r\n");
               txt_Guide.ScrollToEnd();
           }));
            Thread.Sleep(2000);
            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(60000);
            this.Dispatcher.Invoke(new Action(() =>
           {
               m_MotionGeneralServices.Stop("A");
           }));
            Thread.Sleep(1500);
            this.Dispatcher.Invoke(new Action(() =>
           {
               m_MotionGeneralServices.MotorOff("A");
               txt_Guide.AppendText("反转结束\r\n\r\n");
               txt_Guide.ScrollToEnd();
           }));
            Thread.Sleep(3000);
            this.Dispatcher.Invoke(new Action(() =>
           {
               // Before the last move, abs_test is set so that txt_stat_TextChanged can tell the
               // final move's status change from earlier ones.
               m_MotionGeneralServices.Montor("A", 5566);
               abs_test = true;
               txt_Guide.AppendText("运行至绝对位置262144\r\n\r\n");
               txt_Guide.ScrollToEnd();
               m_MotionGeneralServices.MotorOn("A");
               Parameter.difType = true;
               MoveAbsolute(1, false);
          
           }));
            // btnTag is cleared once the final move has been issued, before the move has ended.
            btnTag = false;
        }
       
        private void txt_stat_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Fires whenever readSTAT changes the status text. Only a change to "4" while abs_test
            // is set ends the test. abs_test is cleared first, so later changes are ignored, and
            // the guide text is then written to the report.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (txt_stat.Text == "4" && abs_test == true)
                {
                    abs_test = false;
                    txt_Guide.AppendText("运动测试结束，请确认当前位置是否为262144，确认后开始对孔\r\n\r\n");
                    txt_Guide.ScrollToEnd();
                    btnTag = false;
                    outputdata();
                }
            }));
        }


        private void txt_sNO_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty and single-space text is ignored. Each accepted change is posted to ApiPost
            // when its page is open, copied to Parameter.Pro_1 and eRobSNo, and saved in xmlpath,
            // including changes set by AnalyseModuleInfo.
            if (txt_sNO.Text != "" && txt_sNO.Text != " ")
            {
                if (Parameter.ApiPageIsOpen == 1)
                {
                    ApiPost.instance.ProTest("Item1", txt_sNO.Text);
                }
                Parameter.Pro_1 = txt_sNO.Text;
                Parameter.eRobSNo = txt_sNO.Text;
                XmlWriter.writeNodeValue(xmlpath, "初测界面//序列号", txt_sNO.Text);
            }
        }

        public void Addtext(string data)
        {
            // Public, so other pages can append to the guide box and scroll it to the end.
            txt_Guide.AppendText(data);
            txt_Guide.ScrollToEnd();
        }

        public void txt_clear()
        {
            txt_Guide.Clear();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Step handlers share one pattern: set the step, pass the warning gate, save the step,
            // recolour the buttons and show the image and tip for step − 2. Step 3 shows
            // imagesPath[1] and the 步骤1 tip node. Here step is assigned before the gate, so a
            // refused click still changes the static value without saving it.
            step = 3;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
        }

        /*质检进度调整
        */
        
        private void Setgreen(int stepnum)
        {
            // Step 15 is treated as 0 and saved as "0", so a finished run restarts from the first
            // button.
            if (stepnum == 15) //检查完成重点改成未开始检查状态
            {
                stepnum = 0;
                XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", "0");
            }
            // For step 0 every button is greyed and disabled except btn_step0. For step n,
            // positions below n turn green, position n is enabled and later positions are
            // disabled. With n = 3, positions 0 to 2 turn green and position 3 (btn_step2) is
            // enabled. Green positions keep their earlier enabled state.
            for (int i = 0; i <= hst.Count - 1; i++)
            {
                if (stepnum == 0)
                {
                    System.Windows.Controls.Button btn1 = (System.Windows.Controls.Button)hst["btn" + i.ToString()];
                    try
                    {
                        btn1.Background = Brushes.LightGray;
                    }
                    catch { }

                    btn1.IsEnabled = false;
                    btn_step0.IsEnabled = true;
                    continue;
                }
                else if (i < stepnum)
                {
                    ((System.Windows.Controls.Button)hst["btn" + i.ToString()]).Background = Brushes.Green;
                }
                else if (i < stepnum + 1)
                {
                    ((System.Windows.Controls.Button)hst["btn" + i.ToString()]).IsEnabled = true;
                }
                else
                {
                    ((System.Windows.Controls.Button)hst["btn" + i.ToString()]).IsEnabled = false;
                }
            }
        }
        private void imagesPath()
        {
            // Fifteen images indexed by step − 2. IO.png is at index 5, shown for step 7, and step
            // 15 shows index 13.
            Parameter.imagesPath.Clear();
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step0.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step1.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step2.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step3.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step4.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\IO.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step5.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step6.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step7.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step8.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step9.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step10.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step11.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step12.png"));
            Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\质检图片\\m_Step13.png"));

        }
        private void tipsShow(string setp)
        {
            // Replaces txt_Guide with the values of the elements named setp, one per line. A name
            // with no elements leaves the box empty.
            txt_Guide.Text = "";
            XDocument xmlDoc = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\质检界面管理\\文本框配置文件.xml"));
            Dictionary<string, string> dict = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(xmlDoc.Root.Elements(setp), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                txt_Guide.AppendText(kvp.Value + "\r\n");
            }
            dict.Clear();
        }

        private void btn_battery_Click(object sender, RoutedEventArgs e)
        {
            // Step 4 shows image index 2 and the 步骤2 tip.
            step = 4;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
        }
        private void btn_check_Click(object sender, RoutedEventArgs e)
        {
            // Step 12. The checks below need all eight boxes txt_121 to txt_128, which Getinfo
            // fills.
            step = 12;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
            if (txt_121.Text == "" || txt_121.Text == " " || txt_122.Text == "" || txt_122.Text == " " ||
                txt_123.Text == "" || txt_123.Text == " " || txt_124.Text == "" || txt_124.Text == " " || txt_125.Text == "" || txt_125.Text == " " || txt_126.Text == "" || txt_126.Text == " " || txt_127.Text == "" || txt_127.Text == " " || txt_128.Text == "" || txt_128.Text == " ")//未完成参数核对：121-128参数未核对
            {
                System.Windows.MessageBox.Show("参数核对中，请稍后再进行点击");
                return;
            }
            User = ""; DeviceType = ""; Reduction = ""; Curr = ""; LoadMultiT = "";
            // Each of the sections Parameter1 to Parameter5 is searched for the key whose value
            // equals the matching box. When several keys match, the last one wins, because the
            // loops do not stop early.
            XmlReader.ContrastXml_(Fixpath, "Parameter1");
            foreach (var param in Parameter.xmlDic2)
            {
                if (param.Value == txt_121.Text)
                {
                    // User takes the second character of the matched key.
                    User = param.Key.Substring(1, 1);
                }
            }
            XmlReader.ContrastXml_(Fixpath, "Parameter2");
            foreach (var param in Parameter.xmlDic2)
            {
                if (param.Value == txt_122.Text)
                {
                    DeviceType = param.Key;
                }
            }
            // The device-type key text is mapped to the motor name used in folder paths.
            if (DeviceType == "二代电机")
            {
                DeviceType = "2ndMotor";
            }
            else if(DeviceType=="六代电机")
            {
                DeviceType = "6ndMotor";
            }
            else if(DeviceType == "三代电机")
            {
                DeviceType = "3ndMotor";
            }
            // A non-empty txt_222 overrides the device type with its fourth hex digit. X5 pads to
            // five uppercase hex digits, so a value written "31030" has digit 3 equal to "3" and
            // gives "3ndMotor".
            if (txt_222.Text != "" && txt_222.Text != " ")
            {   
                int num = Convert.ToInt32(txt_222.Text);
                string @str = num.ToString("X5");
                
                switch (@str.Substring(3, 1))
                {
                    case "2":
                        DeviceType = "2ndMotor";
                        break;
                    case "3":
                        DeviceType = "3ndMotor";
                        break;
                    case "4":
                        DeviceType = "6ndMotor";
                        break;
                    case "5":
                        DeviceType = "4ndMotor";
                        break;
                    default: break;
                }
            }

            XmlReader.ContrastXml_(Fixpath, "Parameter3");
            foreach (var param in Parameter.xmlDic2)
            {
                if (param.Value == txt_123.Text)
                {
                    Reduction = param.Key;
                }
            }

            // Reduction keeps the matched key without its first character.
            if (Reduction != "")
            {
                Reduction = Reduction.Substring(1, (Reduction.Length - 1));
            }
            XmlReader.ContrastXml_(Fixpath, "Parameter4");
            foreach (var param in Parameter.xmlDic2)
            {
                if (param.Value == txt_124.Text)
                {
                    Curr = param.Key;
                }
            }
            XmlReader.ContrastXml_(Fixpath, "Parameter5");
            foreach (var param in Parameter.xmlDic2)
            {
                if (param.Value == txt_125.Text)
                {
                    LoadMultiT = param.Key;
                }
            }

            XmlReader.EstimateType(Fixpath, "Parameter6", txt_126.Text, txt_127.Text, txt_128.Text, out eRobType);

            // txt_105 codes 1 and 2 give one encoder family and 5 and 6 the other. Codes 1 and 5
            // mean a single read head and 2 and 6 a double one.
            if (txt_105.Text == "1" || txt_105.Text == "2")
            {
                m_eCodeType="3518";
            }
            else if (txt_105.Text == "5" || txt_105.Text == "6")
            {
                m_eCodeType = "3418";
            }
            if (txt_105.Text == "1" || txt_105.Text == "5")
            {
                m_eCodeType += "   " + "单读头";
            }
            else if (txt_105.Text == "2" || txt_105.Text == "6")
            {
                m_eCodeType += "   " + "双读头";
            }
            txt_Guide.Clear();
            // This tip uses the 步骤12 node, step itself rather than step − 2.
            tipsShow("步骤" + step.ToString());
            txt_Guide.AppendText("\r\n");
            txt_Guide.AppendText(" txt_126.Text = " + txt_126.Text + "\r\n txt_127.Text = " + txt_127.Text + "\r\n txt_128.Text = " + txt_128.Text + "\r\n eRobType = " + eRobType);
            // If any piece is still empty, the partial module info is shown and the method stops.
            if (User == "" || DeviceType == "" || eRobType == "" || Reduction == "" || Curr == "" || LoadMultiT == "")
            {
                MessageBox.Show("获取模组信息失败!\r\n 模组信息: " + User + " " + DeviceType + " *_" + eRobType + "_* " + Reduction + " " + Curr + " " + LoadMultiT + "\r\n\r\n固件版本： " + Parameter.versionArray[1] + "\r\n\r\n编码器类型： " + m_eCodeType +"   " + LoadMultiT +"\r\n");
                return;
            }
            txt_Guide.AppendText("模组信息: " + User + " " + DeviceType + " " + eRobType + " " + Reduction + " " + Curr + " " + LoadMultiT + "\r\n" + "\r\n"+ "固件版本： " + Parameter.versionArray[1] + "\r\n" + "\r\n" + "编码器类型： " + m_eCodeType + "   " + LoadMultiT + "\r\n");
        }



        private void btn_band_Click(object sender, RoutedEventArgs e)
        {
            step = 5;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
        }

        /// <summary>
        /// The node holds the operator's Com_VIP index, as autoChoice and the load and PlanA pages
        /// read it; a typed name is stored as its index in s_Name, -1 when it is not listed.
        /// </summary>
        private void txt_Operator_TextChanged(object sender, TextChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(xmlpath, "质检界面//操作员", s_Name.IndexOf(txt_Operator.Text).ToString());

        }
        public void outputdata()
        {
            // The report folder is Desktop\质检报告\date\serial. "/" in the date pattern becomes the
            // culture's date separator, so with a slash separator the year, month and day become
            // nested folders.
            string m_la = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "质检报告", DateTime.Now.ToString("yyyy/M/d"), txt_sNO.Text);

            if (!Directory.Exists(m_la))
            {
                Directory.CreateDirectory(m_la);
            }

            string reportFile = m_la + "\\质检报告.txt";
            // The first call writes a header with the date, operator and serial, followed by
            // txt_Guide. Later calls append the whole current guide text, so anything still in the
            // box is written again.
            if (!File.Exists(reportFile))
            {
                using (StreamWriter writer = new StreamWriter(reportFile))
                {
                    writer.Write("测试时间： " + DateTime.Now.ToString("yyyy/M/d")
                    + "     操作员： " + Com_VIP.Text + "     序列号： " + txt_sNO.Text + "\r\n" + "\r\n" + txt_Guide.Text);
                }
            }
            else
            {
                File.AppendAllText(reportFile, txt_Guide.Text);
            }
        }

        private void btn_brake_Click(object sender, RoutedEventArgs e)
        {
            // Step 11 sets Parameter.picName and opens FixPage. With "Close" a new page is fetched
            // from RetrieveData and connected on A; with "first" the existing page is shown and
            // connected. In any other state the page is hidden and shown without reconnecting.
            step = 11;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            Parameter.picName = "刹车临界值测试";
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
            if (m_FixPage.m_ONOFF == "Close")
            {
                m_FixPage = RetrieveData.GetFixPage();
                m_FixPage.Show();
                m_FixPage.Connect();
                m_FixPage.Axis = "A";
            }
            else if (m_FixPage.m_ONOFF == "first")
            {
                m_FixPage.Show();
                m_FixPage.Connect();
                m_FixPage.Axis = "A";
            }
            else
            {
                m_FixPage.Hide();
                m_FixPage.Show();
            }
        }

        private void btn_CAN_Click(object sender, RoutedEventArgs e)
        {
            // Step 6 shows image index 4 and the 步骤4 tip.
            step = 6;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
        }

        private void btn_count_Click(object sender, RoutedEventArgs e)
        {
            txt_Guide.Clear();
            // Empty or single-space text returns after clearing the guide box.
            if (Tbox_brake.Text == "" || Tbox_brake.Text == " ")
            {
                return;
            }
            else
            {
                string s = Tbox_brake.Text;
                int index;
                if (Tbox_brake.Text.Contains(".") || Tbox_brake.Text.Contains(","))
                {
                    index = Tbox_brake.Text.IndexOf(".");
                    Tbox_brake.Text.Substring(0, index);

                }
                // Scales the entered value against 65535. For 32768, res is about 50.0008, shown
                // as "50.001%", and res2 is about 0.50, posted with two decimals and stored in
                // Pro_2.
                double res = Convert.ToDouble(Tbox_brake.Text) / 65535 * 100;
                double res2 = Convert.ToDouble(Tbox_brake.Text) / 65535;
                if (Parameter.ApiPageIsOpen == 1)
                {
                    ApiPost.instance.ProTest("Item2", res2.ToString("F2"));
                }
                Parameter.Pro_2 = (float)res2;
                txt_Guide.AppendText("刹车临界值： " + res.ToString("F3") + "%\r\n" + "\r\n");
                outputdata();
            }
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // Step 14 opens TestMotion using the same three-way m_ONOFF rule as the brake step.
            step = 14;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
            if (m_TestMotion.m_ONOFF == "Close")
            {
                m_TestMotion = RetrieveData.GetTestMotion();
                m_TestMotion.Show();
                m_TestMotion.Connect();
                m_TestMotion.Axis = "A";
            }
            else if (m_TestMotion.m_ONOFF == "first")
            {
                m_TestMotion.Show();
                m_TestMotion.Connect();
                m_TestMotion.Axis = "A";
            }
            else
            {
                m_TestMotion.Hide();
                m_TestMotion.Show();
            }
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            // Step 15 finishes the run. Setgreen saves and shows step 0, the image and tip come
            // from index 13, and the motor on A is turned off.
            step = 15;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
            m_MotionGeneralServices.MotorOff("A");
        }

        private void Com_VIP_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the selected operator index, or -1 when the selection is cleared.
            XmlWriter.writeNodeValue(xmlpath, "质检界面//操作员", Com_VIP.SelectedIndex.ToString());
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            Parameter.Testitem = "外编码器测试";
            txt_Guide.Clear();
            // Needs the seven boxes filled by the full upload.
            if (txt_110.Text == "" || txt_110.Text == " " || txt_111.Text == "" || txt_111.Text == " "
                || txt_102.Text == "" || txt_102.Text == " " || txt_103.Text == "" || txt_103.Text == " " || txt_104.Text == "" || txt_104.Text == " "
                 || txt_115.Text == "" || txt_115.Text == " " || txt_116.Text == "" || txt_116.Text == " ")
            {
                System.Windows.MessageBox.Show("参数核对中，请稍后再进行点击");
                return;
            }
            m_eCodeType = "";
            if (txt_105.Text == "1" || txt_105.Text == "2")
            {
                m_eCodeType = "eCoder35";
            }
            else if (txt_105.Text == "5" || txt_105.Text == "6")
            {
                m_eCodeType = "eCoder34";
            }
            if (txt_105.Text == "1" || txt_105.Text == "5")
            {
                m_eCodeType += "  " + "单读头";
            }
            else if (txt_105.Text == "2" || txt_105.Text == "6")
            {
                m_eCodeType += "  " + "双读头";
            }

            // txt_116 must be "1" or "0". Any other value stops before step 9 is recorded. txt_105
            // "6" with txt_116 "1" gives "eCoder34  双读头  多圈".
            if (txt_116.Text == "1")
            {
                m_eCodeType += "  " + "多圈";
            }
            else if (txt_116.Text == "0")
            {
                m_eCodeType += "  " + "单圈";
            }
            else
            {
                MessageBox.Show("参数错误！请停止测试，联系研发确认");
                return;
            }


            step = 9;
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));//编码器操作
            tipsShow("步骤" + (step - 2).ToString());

            txt_Guide.AppendText("\r\n当前编码器类型 : " + m_eCodeType);
            m_eCodeType = "";

            // Setting this flag to "1" blocks btn_AutoCompare_Click until btn_switch_Click writes
            // "0".
            XmlWriter.writeNodeValue(xmlpath, "质检界面//编码器测试", "1");
            if (m_AssistPage5.m_ONOFF == "Close")
            {
                m_AssistPage5 = RetrieveData.GetAssistPage5();
                // The startup location ends as Manual with Left and Top at 0, so AssistPage5 opens
                // at the top-left corner of the screen.
                this.m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                this.m_AssistPage5.Left = 0.0;
                this.m_AssistPage5.Top = 0.0;
                m_AssistPage5.Show();
            }
            else if (m_AssistPage5.m_ONOFF == "first")
            {
                this.m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                this.m_AssistPage5.Left = 0.0;
                this.m_AssistPage5.Top = 0.0;
                m_AssistPage5.Show();
            }
            else
            {
                m_AssistPage5.Hide();
                m_AssistPage5.Show();
            }
        }

        private void buttonRelease()
        {

            // Uses its own local table to enable all fifteen step buttons, so the key order here
            // does not matter and hst is not changed.
            Hashtable hst = new Hashtable();
            hst.Add("btn0", (Button)this.btn_step0);
            hst.Add("btn1", (Button)this.btn_step1);
            hst.Add("btn2", (Button)this.btn_step2);
            hst.Add("btn3", (Button)this.btn_step3);
            hst.Add("btn4", (Button)this.btn_step4);
            hst.Add("btn5", (Button)this.btn_step_IO);
            hst.Add("btn6", (Button)this.btn_pwr);
            hst.Add("btn7", (Button)this.btn_step5);
            hst.Add("btn8", (Button)this.btn_step8);
            hst.Add("btn9", (Button)this.btn_step9);
            hst.Add("btn10", (Button)this.btn_step10);
            hst.Add("btn11", (Button)this.btn_step11);
            hst.Add("btn12", (Button)this.btn_step12);
            hst.Add("btn13", (Button)this.btn_step13);
            hst.Add("btn14", (Button)this.btn_step14);
            for (int i = 0; i <= hst.Count - 1; i++)
            {
                ((System.Windows.Controls.Button)hst["btn" + i.ToString()]).IsEnabled = true;
            }
        }

        private void btn_switch_Click(object sender, RoutedEventArgs e)
        {
            if (btnTag == true)
            {
                btnTag = false;
                fileThread.Abort();
                m_MotionGeneralServices.MotorOff("A");
            }
            // Clears the encoder-check flag and enables every step button, whatever the saved
            // step.
            XmlWriter.writeNodeValue(xmlpath, "质检界面//编码器测试", "0");
            buttonRelease();
        }

        private void btn_pwr_Click(object sender, RoutedEventArgs e)
        {
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            try
            {
                string text = "";
                // The temperature limits come from the PCBA nodes of xmlpath and must be integers.
                int high = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//温度上限", text));
                int low = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//温度下限", text));

                string s = txt_pwr.Text;
                // Commas and dots are removed before parsing, so "45.6" is compared as 456.
                if (s.Contains(",") || s.Contains("."))
                {
                    s = s.Replace(",", "");
                    s = s.Replace(".", "");
                }
                // A value outside low to high stops here without recording step 8.
                if (Convert.ToInt32(s) < low || Convert.ToInt32(s) > high)
                {
                    MessageBox.Show("编码器温度异常，请停止测试，贴上不良标签，记录温度异常！");
                    return;
                }
                if (Parameter.ApiPageIsOpen == 1)
                {
                    ApiPost.instance.ProTest("Item3", s);
                }
                Parameter.Pro_3 = Convert.ToInt32(s);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            // Only a value in range records step 8, shows its image and tip, and adds the guide
            // text to the report.
            step = 8;
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            tipsShow("步骤" + (step - 2).ToString());
            outputdata();
        }


        private void btn_Fwcheck_Click(object sender, RoutedEventArgs e)
        {
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            #region 检测报错
            // Gathers the entries of Parameter.errorBitList1 to errorBitList6 into tbox_1, or
            // "无报错" when there are none.
            tbox_1.Clear();
            for (int i = 0; i <Parameter.errorBitList1.Count; i++)
            { 
                tbox_1.AppendText (Parameter.errorBitList1[i]);
            } 
            for (int i = 0; i <Parameter.errorBitList2.Count; i++)
            { 
                tbox_1.AppendText (Parameter.errorBitList2[i]);
            }
            for (int i = 0; i <Parameter.errorBitList3.Count; i++)
            { 
                tbox_1.AppendText (Parameter.errorBitList3[i]);
            } 
            for (int i = 0; i <Parameter.errorBitList4.Count; i++)
            { 
                tbox_1.AppendText (Parameter.errorBitList4[i]);
            }
            for (int i = 0; i <Parameter.errorBitList5.Count; i++)
            { 
                tbox_1.AppendText (Parameter.errorBitList5[i]);
            }
            for (int i = 0; i < Parameter.errorBitList6.Count; i++)
            {
                tbox_1.AppendText(Parameter.errorBitList6[i]);
            }

            if (string.IsNullOrEmpty(tbox_1.Text))
            {
                tbox_1.AppendText("无报错");
            }

            // Error text containing "4001" stops before any step is recorded.
            if (tbox_1.Text.Contains("4001"))
            {
                MessageBox.Show("固件版本错误，当前固件版本为EtherCAT，应烧入固件版本为CANopen");
                return;
            }

            #endregion
            // A firmware version shorter than two characters ends the handler silently, without
            // recording step 1.
            if (Parameter.versionArray[1].Length < 2)
            {
                return;
            }
            // The last character of the firmware version picks one of two notices about the
            // firmware's bus type. Either way step 1 is recorded.
            if (Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1, 1) == "1")
            {
                MessageBox.Show("检测到当前模组固件为CANopen版本，请检查模组上方是否有EtherCAT网口\r\n\r\n1、有EtherCAT网口：该模组固件可能烧写错误，请查看表单确认该模组固件版本，如表单记录该模组固件版本为EtherCAT，则该模组烧写固件错误，请贴上标签，停止测试。\r\n\r\n2、没有EtherCAT网口：该模组固件版本烧写无误。");
            }
            else if (Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1, 1) == "0")
            {
                MessageBox.Show("检测到当前模组固件为EtherCAT版本，请检查模组上方是否有EtherCAT网口\r\n\r\n1、有EtherCAT网口：请查看表单该模组是否为EtherCAT版本，如表单记录固件版本为CANopen版本，则该模组固件版本烧写错误，请贴上标签，停止测试。\r\n\r\n2、没有EtherCAT网口：该模组固件版本烧写错误。");
            }
            // Step 1 sets no image and no tip text.
            step = 1;
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
        }

        private void btn_sninfo_Click(object sender, RoutedEventArgs e)
        {
            // Parameter.newflag3 lets only one of AssistPage8 and SetInformation open. Nothing in
            // this window sets it back to false.
            if (Parameter.newflag3 == false)
            {
                Parameter.newflag3 = true;
                m_AssistPage8 = new AssistPage8();
                m_AssistPage8.Owner = this;
                m_AssistPage8.ShowDialog();
            }
        }
        /// <summary>
        /// Set by btn_step14_Click_1 after the boxes are cleared. The TextChanged raised by
        /// clearing txt_1111 therefore does not run btn_step14_Click; the first change made by the
        /// upload does.
        /// </summary>
        bool btn_step14_isPress = false;
        private void btn_step14_Click_1(object sender, RoutedEventArgs e)
        {
            if (flagModelToCheck == true && CheckWarnInfo() == false)//判断是否为需要预警型号
            {
                return;
            }
            // Clearing the four code boxes means the upload's new values show up as changes.
            txt_222.Clear();
            txt_555.Clear();
            txt_1111.Clear();
            txt_888.Clear();
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            // Rebuilds the full map, replacing any single-parameter or Parameter-section map,
            // before uploading.
            StartUploadingData();
            btn_step14_isPress = true;
        }

        private void btn_step14_Click()
        {
            // Records step 2, then prints the model, serial, version and hardware text for the
            // operator to confirm.
            step = 2;
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();

            // The model name needs txt_222 read as five hex digits and txt_555 as seven. txt_222's
            // digits 0 and 1 give the size and ratio. txt_555's digits 1, 0, 2, 6, 3, 4 and 5 give
            // the variant, series, mount, encoder, bit, bus and option. Digits with no case leave
            // their part empty.
            if (txt_555.Text != "" && txt_555.Text != " " && txt_555.Text != "0" &&txt_222.Text != "" && txt_222.Text != " "&& txt_222.Text != "0")
            {
                #region 模组型号
                string hardStr = Convert.ToInt32(txt_222.Text).ToString("X5");
                string typeStr = Convert.ToInt32(txt_555.Text).ToString("X7");
                string sizeText = "", variantText = "", ratioText = "", seriesText = "", mountText = "", encText = "", bitText = "", busText = "", optionText = "";
                switch (hardStr.Substring(0, 1))
                {
                    case "1":
                    case "7":
                    case "8":
                        sizeText = "70";
                        break;
                    case "2":
                        sizeText = "80";
                        break;
                    case "3":
                        sizeText = "90";
                        break;
                    case "4":
                        sizeText = "110";
                        break;
                    case "5":
                        sizeText = "142";
                        break;
                    case "6":
                        sizeText = "170";
                        break;
                    default: break;
                }
                switch (typeStr.Substring(1, 1))
                {
                    case "1":
                        variantText = "F";
                        break;
                    case "2":
                        variantText = "H";
                        break;
                    default: break;
                }
                switch (hardStr.Substring(1, 1))
                {
                    case "1":
                        ratioText = "50";
                        break;
                    case "2":
                        ratioText = "80";
                        break;
                    case "3":
                        ratioText = "100";
                        break;
                    case "4":
                        ratioText = "120";
                        break;
                    case "5":
                        ratioText = "160";
                        break;
                    default: break;
                }
                switch (typeStr.Substring(0, 1))
                {
                    case "1":
                        seriesText = "I";
                        break;
                    case "2":
                        seriesText = "T";
                        break;
                    case "3":
                        seriesText = "BI";
                        break;
                    case "4":
                        seriesText = "BT";
                        break;
                    default: break;
                }
                switch (typeStr.Substring(2, 1))
                {
                    case "1":
                        mountText = "F";
                        break;
                    case "2":
                        mountText = "B";
                        break;
                    default: break;
                }
                switch (typeStr.Substring(6, 1))
                {
                    case "1":
                        encText = "S";
                        break;
                    case "2":
                        encText = "M";
                        break;
                    case "3":
                        encText = "HS";
                        break;
                    case "4":
                        encText = "HM";
                        break;
                    default: break;
                }
                if (typeStr.Substring(3, 1) == "1")
                {
                    bitText = "18";
                }
                switch (typeStr.Substring(4, 1))
                {
                    case "1":
                        busText = "E";
                        break;
                    case "2":
                        busText = "C";
                        break;
                    default: break;
                }
                switch (typeStr.Substring(5, 1))
                {
                    case "1":
                        optionText = "N";
                        break;
                    case "2":
                        optionText = "T";
                        break;
                    default: break;
                }
                // For a txt_222 written "42000" and a txt_555 written "1211121", the text after
                // the fixed prefix is "110H80I-FS-18ET".
                string moduleName = "eRob" + sizeText + variantText + ratioText + seriesText + "-" + mountText + encText + "-" + bitText + busText + optionText;
                txt_Guide.AppendText("\r\n请核对当前模组型号是否为 ： \r\n" + moduleName + "\r\n");
                #endregion
            }

            #region 模组序列号
            string strNum = "";
            string eRobSeries = "";
            string eRobVersion = "";
            // This section reads txt_222 even when the model block was skipped, so txt_222 must
            // hold an integer here.
            string hexStr = Convert.ToInt32(txt_222.Text).ToString("X5");
            // When digit 2 is "0", the serial is the three-digit size plus the eight-digit padded
            // txt_1111. Otherwise it is the prefix, size, series letter, "1", version letter and
            // the padded number. Sizes 80 and 90 appear here with two digits.
            if (hexStr.Substring(2, 1) == "0")
            {
                switch (hexStr.Substring(0, 1))
                {
                    case "1":
                    case "7":
                    case "8":
                        strNum = "070";
                        break;
                    case "2":
                        strNum = "080";
                        break;
                    case "3":
                        strNum = "090";
                        break;
                    case "4":
                        strNum = "110";
                        break;
                    case "5":
                        strNum = "142";
                        break;
                    case "6":
                        strNum = "170";
                        break;
                    default: break;
                }
                string serial = txt_1111.Text.PadLeft(8, '0');
                txt_Guide.AppendText("\r\n请核对当前模组序列号是否为 ： \r\n" + strNum + serial + "\r\n");
            }
            else
            {
                switch (hexStr.Substring(0, 1))
                {
                    case "1":
                    case "7":
                    case "8":
                        strNum = "070";
                        break;
                    case "2":
                        strNum = "80";
                        break;
                    case "3":
                        strNum = "90";
                        break;
                    case "4":
                        strNum = "110";
                        break;
                    case "5":
                        strNum = "142";
                        break;
                    case "6":
                        strNum = "170";
                        break;
                    default: break;
                }
                switch (hexStr.Substring(2, 1))
                {
                    case "1":
                        eRobSeries = "I";
                        break;
                    case "2":
                        eRobSeries = "T";
                        break;
                    default: break;
                }
                switch (hexStr.Substring(4, 1))
                {
                    case "1":
                        eRobVersion = "A";
                        break;
                    case "2":
                        eRobVersion = "B";
                        break;
                    default: break;
                }
                string serial = txt_1111.Text.PadLeft(8, '0');
                txt_Guide.AppendText("\r\n请核对当前模组序列号是否为 ： \r\neRob" + strNum + eRobSeries + "1" + eRobVersion + serial + "\r\n");
            }
            #endregion

            if (txt_888.Text != "" && txt_888.Text != " " && txt_888.Text != "0")
            {
                int num = Convert.ToInt32(txt_888.Text);
                // Reversing the six hex digits puts the lowest digit first. A value written
                // "030201" becomes "102030" and reads "MC1.2.3", because 0 at positions 1, 3 and 5
                // adds no letter.
                string @str = new string(num.ToString("X6").ToArray().Reverse().ToArray());
                string txt888_0 = "";
                string txt888_1 = "";
                string txt888_2 = "";
                switch (str.Substring(1, 1))
                {
                    case "1":
                        txt888_0 = "A";
                        break;
                    case "2":
                        txt888_0 = "B";
                        break;
                    case "3":
                        txt888_0 = "C";
                        break;
                    case "4":
                        txt888_0 = "D";
                        break;
                    case "5":
                        txt888_0 = "E";
                        break;
                    default: break;
                }
                switch (str.Substring(3, 1))
                {
                    case "1":
                        txt888_1 = "A";
                        break;
                    case "2":
                        txt888_1 = "B";
                        break;
                    case "3":
                        txt888_1 = "C";
                        break;
                    case "4":
                        txt888_1 = "c";
                        break;
                    case "5":
                        txt888_1 = "D";
                        break;
                    case "6":
                        txt888_1 = "d";
                        break;
                    case "7":
                        txt888_1 = "E";
                        break;
                    case "8":
                        txt888_1 = "e";
                        break;
                    default: break;
                }
                switch (str.Substring(5, 1))
                {
                    case "0":
                        txt888_2 = "";
                        break;
                    case "1":
                        txt888_2 = "A";
                        break;
                    case "2":
                        txt888_2 = "B";
                        break;
                    case "3":
                        txt888_2 = "C";
                        break;
                    case "4":
                        txt888_2 = "D";
                        break;
                    case "5":
                        txt888_2 = "E";
                        break;
                    case "6":
                        txt888_2 = "F";
                        break;
                    default: break;
                }
                string curVersion = str.Substring(0, 1) + txt888_0 + "." + str.Substring(2, 1) + txt888_1 + "." + str.Substring(4, 1) + txt888_2;
                txt_Guide.AppendText("\r\n请核对当前模组版本号是否为 ： \r\nMC" + curVersion + "\r\n");
            }
            // The hardware version is only shown when both custom-array boxes hold text.
            if (txt_Customarray6.Text != "" && txt_Customarray7.Text != "")
            {
                txt_Guide.AppendText("\r\n请核对当前模组硬件版本：\r\n" + txt_HardVision.Text + "_" + txt_Customarray6.Text + "_" +txt_Customarray7.Text);
            }
        }

        private void btn_step_IO_Click_1(object sender, RoutedEventArgs e)
        {
            // Step 7 shows the IO image at index 5 and then asks MainWindow.instance to open its
            // IO view.
            step = 7;
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            XmlWriter.writeNodeValue(xmlpath, "质检界面//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            tipsShow("步骤" + (step - 2).ToString());
            if (txt_Customarray6.Text != "" && txt_Customarray7.Text != "")
            {
                txt_Guide.AppendText("请核对当前模组硬件版本：\r\n" + txt_HardVision.Text + "_" + txt_Customarray6.Text + "_" + txt_Customarray7.Text + "\r\n");
            }
            Image2.Source = new BitmapImage(new Uri(Parameter.imagesPath[step - 2]));
            MainWindow.instance.btn_IO();
        }

        private void txt_1111_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // Every change, including clearing, schedules AnalyseModuleInfo two seconds later and
            // re-enables the window, which StartUploadingData disabled.
            System.Timers.Timer timer_list = new System.Timers.Timer { Interval = 2000 };
            timer_list.Elapsed += new ElapsedEventHandler(WaitCommand_2023);
            timer_list.AutoReset = false;
            timer_list.Enabled = true;
            timer_list.Start();
            this.IsEnabled = true;
            // Only the first change after btn_step14_Click_1 runs btn_step14_Click, because the
            // flag is cleared before the call.
            if (btn_step14_isPress == true)
            {
                btn_step14_isPress = false;
                btn_step14_Click();
            }
        }

        private void btn_SetInformation_Click(object sender, RoutedEventArgs e)
        {
            if (flagModelToCheck == true && CheckWarnInfo() == false)
            {
                return;
            }
            // Same guard as btn_sninfo_Click, with the warning gate checked first.
            if (Parameter.newflag3 == false)
            {
                Parameter.newflag3 = true;
                m_SetInformation = new SetInformation();
                m_SetInformation.Owner = this;
                m_SetInformation.ShowDialog();
            }
        }

        private void txt_222_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }


        private void btn_IfCheckWarnInfo__Click(object sender, RoutedEventArgs e)
        {
            // Toggles the lock and saves it as "1" or "0". The next CheckWarnInfo call uses the
            // new state.
            IfCheckW = !IfCheckW;
            string ifStr = IfCheckW == true ? "1" : "0";
            XmlWriter.writeNodeValue(xmlpath, "质检界面//警告锁", ifStr);
            if (IfCheckW)
            {
                btn_IfCheckWarnInfo_.Content = "警告锁开";
                MessageBox.Show("警告锁开启!", "提示");
            }
            else
            {
                btn_IfCheckWarnInfo_.Content = "警告锁关";
                MessageBox.Show("警告锁关闭!", "提示");
            }
        }

        /// <summary>
        /// 根据驱动器硬件参数生成序列号、型号与电机类型，并判断是否需要预警检查
        /// </summary>
        private void AnalyseModuleInfo()
        {
            // Needs txt_222 and txt_1111 both filled and not "0". Hex digit 0 of txt_222 gives the
            // size code and modelText, with "7" giving "70F" and "8" giving "70S". For a txt_222
            // written "31025" and txt_1111 "123", txt_sNO becomes "09000000123", modelText "90"
            // and motorText "2ndMotor".
            if (txt_222.Text != "" && txt_222.Text != " " && txt_222.Text != "0" && txt_1111.Text != "" && txt_1111.Text != " " && txt_1111.Text != "0")
            {
                string strNum = "";
                string eRobSeries = "";
                string eRobVersion = "";
                string hexStr = Convert.ToInt32(txt_222.Text).ToString("X5");
                switch (hexStr.Substring(0, 1))
                {
                    case "1":
                        strNum = "070";
                        modelText = "70";
                        break;
                    case "2":
                        strNum = "080";
                        modelText = "80";
                        break;
                    case "3":
                        strNum = "090";
                        modelText = "90";
                        break;
                    case "4":
                        strNum = "110";
                        modelText = "110";
                        break;
                    case "5":
                        strNum = "142";
                        modelText = "142";
                        break;
                    case "6":
                        strNum = "170";
                        modelText = "170";
                        break;
                    case "7":
                        strNum = "070";
                        modelText = "70F";
                        break;
                    case "8":
                        strNum = "070";
                        modelText = "70S";
                        break;
                    default: break;
                }
                string serial = txt_1111.Text.PadLeft(8, '0');
                // A non-zero digit 2 selects the long serial form and records the series letter in
                // IorT. "12112" with txt_1111 "45" gives the prefix followed by "070I1B00000045".
                if (hexStr.Substring(2, 1) == "0")
                {
                    txt_sNO.Text = strNum + serial;
                }
                else
                {
                    switch (hexStr.Substring(2, 1))
                    {
                        case "1":
                            eRobSeries = "I";
                            break;
                        case "2":
                            eRobSeries = "T";
                            break;
                        default: break;
                    }
                    switch (hexStr.Substring(4, 1))
                    {
                        case "1":
                            eRobVersion = "A";
                            break;
                        case "2":
                            eRobVersion = "B";
                            break;
                        default: break;
                    }
                    // Setting txt_sNO raises txt_sNO_TextChanged, which saves and publishes the
                    // new serial.
                    txt_sNO.Text = "eRob" + strNum + eRobSeries + "1" + eRobVersion + serial;
                    IorT = eRobSeries;
                }
                // Digit 3 picks the motor text. A digit with no case leaves motorText unchanged.
                switch (hexStr.Substring(3, 1))
                {
                    case "2":
                        motorText = "2ndMotor";
                        break;
                    case "3":
                        motorText = "3ndMotor";
                        break;
                    case "4":
                        motorText = "6ndMotor";
                        break;
                    case "5":
                        motorText = "4ndMotor";
                        break;
                    default: break;
                }
            }
            // Runs even when the boxes are empty, in which case it uses the modelText and IorT
            // left from an earlier call.
            IsModelToCheckWarnInfo();
        }
    }
}
