/*
 * Runs the step-by-step initial test ("初测") of a drive module from a WPF window. Each step button
 * records its step number in an XML file, re-colours and locks the step buttons, and passes its
 * caption to Comply_Test, which picks a test routine by keyword. The routines write parameters and
 * motion commands through MotionGeneralServices, open the oscilloscope or helper windows, and run
 * timed stages through one-shot System.Timers timers or sleeping tasks. Each stage marshals back
 * to the UI thread and appends a line to a per-serial-number report file under reportPath. State
 * is shared through the static LanleRia.Parameter fields and this class's static fields: step,
 * teskend and QTestStat together control cancellation. Window_Loaded_1 must fill the combo boxes
 * and read the saved selections before Connect starts the one-second polling thread that drives
 * the oscilloscope-triggered parts of the calibration.
 */
using System.Collections.Concurrent;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelviVo;
using PriveVel;
using LanleRia;
using VelraZo;
using System.Collections;
using System.Timers;
using System.IO;
using System.Xml.Linq;
using Window = System.Windows.Window;
using Microsoft.Win32;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;
using TextBox = System.Windows.Controls.TextBox;
namespace CyleZo
{
    public partial class QualityTesting : Window
    {
        private ConcurrentQueue<int> m_CurrentMessagesQueue;

        /// <summary>
        /// Index into LanleRia.Parameter.configCommandsList1, used by the two auto-comparison
        /// builders to pick which command is bound to txt_data.
        /// </summary>
        public int s_index;
        /// <summary>
        /// Set by Runtest when the motion-test thread starts. Disconnect and the title-bar close
        /// handler check it so they can abort that thread and switch the motor off "A" before going
        /// on.
        /// </summary>
        private bool btnTag = false;
        /// <summary>
        /// Thread that runs autoTest. It is created anew by each Runtest call.
        /// </summary>
        Thread fileThread;
        /// <summary>
        /// Upper and lower temperature limits, read from xmlpath2 under "PCBA//温度上限" and
        /// "PCBA//温度下限" by readConfigFiles. Steps 1 and 12 compare the integer in txt_wd against
        /// them.
        /// </summary>
        private static int Maxnum = 0;
        private static int Minnum = 0;
        /// <summary>
        /// Base name of the screenshot taken at the end of a calibration. Jointcalib and
        /// GearboxBackL set it, and Getpic turns it into
        /// "&lt;reportPath&gt;\&lt;serial&gt;\&lt;PicNam&gt;.jpeg".
        /// </summary>
        string PicNam = "";
        /// <summary>
        /// Full JPEG path that CaptureScreen writes. Getpic fills it in just before it arms the
        /// capture timer.
        /// </summary>
        string imgPath = "";
        string OpDir = "";
        /// <summary>
        /// Current step number, from 1 to 23. Each step button sets it before calling buttonLock
        /// and Comply_Test. It is static, so every instance of the window shares it. Comply_Test
        /// sets it back to 0 once it reaches the configured step count.
        /// </summary>
        static int step = 0;
        /// <summary>
        /// Largest allowed absolute GEARDEFORM reading, loaded in Window_Loaded_1. Jointcalib stops
        /// the run when |TBOX_P2| is larger than this value.
        /// </summary>
        static int num = 0;
        /// <summary>
        /// Cancel marker. The cancel paths (Unusual, Disconnect, Window_Closing_1) set it to 1
        /// before calling parametersreast, which turns it back to 0 and raises teskend. The start
        /// of a test sets it to 0 so that its own reset does not cancel it.
        /// </summary>
        static int QTestStat = 0;
        /// <summary>
        /// Cooperative cancel flag. Timer callbacks and the Jointcalib task check it between
        /// stages. The first check that finds it true clears it and returns, so one cancel stops
        /// only the chain that sees it first.
        /// </summary>
        static bool teskend = false;
        /// <summary>
        /// Daily report folder on the desktop, built from DateTime.Now (year\month\day) when the
        /// window object is created. It keeps that day's folder for as long as the instance lives.
        /// </summary>
        string reportPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "初测数据", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"));
        string SendPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "模组信息", "模组信息.xml");
        /// <summary>
        /// Encoder code worked out by versionCompared from the two encoder combo boxes. It is
        /// compared with LanleRia.Parameter.sepcialNum, the value reported by the hardware.
        /// </summary>
        string eCodeType = "";
        /// <summary>
        /// Progress timer for save operations. It ticks every 30 ms into SaveTimer_Start while a
        /// save is pending. The save steps start it and WaitCommand_6000 stops it.
        /// </summary>
        private DispatcherTimer Save_Timer = new DispatcherTimer();
        private Boolean m_IsInProcess;
        /// <summary>
        /// Id handed back by FenreRelCommunication.Instance.Register in the constructor.
        /// </summary>
        private ulong m_CommunicatorId;
        /// <summary>
        /// When it is 1, StartUploadingData leaves the exit image enabled while an upload runs.
        /// </summary>
        int flag = 0;
        /// <summary>
        /// Makes sure a save arms only one 5 s completion timer. SaveTimer_Start increments it, and
        /// WaitCommand_6066 clears it 2 s after the completion message.
        /// </summary>
        int lockNum = 0;
        /// <summary>
        /// Becomes false when the user edits a bound text box (TextBox_KeyUp). It becomes true
        /// again after an upload, download or disconnect.
        /// </summary>
        bool m_IsCanExitTool;
        //(2)写入参数,关节测试的时候使用
        public static bool showStyle = false;
        public static int lockNumber = 0;
        public static int encoderCheck = 0;
        /// <summary>
        /// Service that sends motion and parameter commands for the axis. Unusual, WaitCommand_1013
        /// and Backupparameter replace it with a new instance and subscribe ErrorEventHandler and
        /// ServiceEndedEvent again, so the handlers follow the current object.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Axis prefix for the command strings in ContinuousRelative and Relative. It is written
        /// only through the Axis property, which ignores null and empty values.
        /// </summary>
        private string m_Axis;
        /// <summary>
        /// Connect returns at once while this is true. Disconnect and Backupparameter set it back
        /// to false.
        /// </summary>
        private bool m_IsConnected;
        /// <summary>
        /// Saved combo-box indices and tolerances loaded by readConfigFiles and applied by
        /// autoChoice. m_operationSetp also gates the bus-voltage check in TBOX_TextChanged, which
        /// runs only when it equals 3.
        /// </summary>
        public static int m_encoder = 0, m_eRobUser = 0, m_Brake = 0, m_eRobMotor = 0, m_eRobAxis = 0, m_eRobModel = 0, m_install = 0, m_eRobGearation = 0, m_eRobEncoder = 0, m_operationSetp = 0, m_pathMode = 0, m_CurrErr = 0, m_DeformMotorErr = 0;
        /// <summary>
        /// Text of each selected combo item, taken after its last ':'. setDocumentPath uses these
        /// as the folder segments of the per-configuration ConfigFile.xml.
        /// </summary>
        public static string m_eRobSNo = "", userText = "", MountType = "", axisText = "", motorText = "", modelText = "", gearationText = "", encoderText = "";
        /// <summary>
        /// Lifecycle marker: "first" on construction, "" once loaded, "Close" when the window
        /// closes. The watcher task in Jointcalib loops until it reads "Close".
        /// </summary>
        public string m_ONOFF = "first";
        public string strFilePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\OperationRecord\operationSetpRecord.ini");
        /// <summary>
        /// XML file that keeps the operator's selections (driver, serial number, user, axis, motor,
        /// model, ratio, mount, turn type) and tolerances between sessions.
        /// </summary>
        public string xmlpath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml");
        /// <summary>
        /// XML file holding the saved step progress, the single-head and dual-head step counts, the
        /// temperature limits and the GEARDEFORM limit.
        /// </summary>
        public string xmlpath2 = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\history\ConfigFile.xml");
        /// <summary>
        /// Standard-values file. TBOX_TextChanged reads the allowed bus-voltage deviation from it.
        /// </summary>
        public string svPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\标准值.xml");
        /// <summary>
        /// Test-item list for the layout used when Select_Encoder is not index 0. buttonProperty
        /// turns its node names into button captions.
        /// </summary>
        public string s_Path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\初测测试项_单读头.xml");
        /// <summary>
        /// Test-item list for the layout used when Select_Encoder is index 0 (hst2 ordering, with
        /// btn_Tips in slot 5).
        /// </summary>
        public string m_Path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\初测测试项_双读头.xml");
        public List<string> Machine = new List<string>();
        /// <summary>
        /// Item sources for the seven configuration combo boxes. readSelectXML fills them from
        /// 下拉框配置文件.xml and iniSelect binds them.
        /// </summary>
        public List<string> s_Client = new List<string>();
        public List<string> s_Axis = new List<string>();
        public List<string> s_Motor = new List<string>();
        public List<string> s_Model = new List<string>();
        public List<string> s_Ratio = new List<string>();
        public List<string> s_Multi = new List<string>();
        public List<string> s_Mount = new List<string>();
        /// <summary>
        /// Cleared at the start of each versionCompared call.
        /// </summary>
        private List<string> m_listVersion= new List<string>();   
        public List<double> avgList = new List<double>();
        /// <summary>
        /// Per-run guard flags. Slot 0 makes lockInfo print the reverse-capture line only once per
        /// calibration. GearboxBackL, fullloop and SetFactoryParameter clear slots 1 to 3.
        /// </summary>
        private bool[] lockInfoS = new bool[4];
        private Hashtable TestItem = new Hashtable();
        //(3)界面暂时屏蔽设置
        public static bool clickStatus = false;
        private bool m_IsCanExit;
        /// <summary>
        /// Replaced on each ContinuousRelative or Relative call, so each motion request sends its
        /// own batch of parameter messages.
        /// </summary>
        private CommandListSender m_CommandListSender;//创建自动对比用指令发送器对象
        private List<string> m_MessagesList;
        
        //---(1)初测界面配置文件读取操作---
        private AssistPage1 m_AssistPage1 = RetrieveData.GetAssistPage1();
        /// <summary>
        /// Helper windows fetched from RetrieveData when this window is built. When their m_ONOFF
        /// reads "Close", the step routines fetch them again, then show and connect them.
        /// </summary>
        private AssistPage2 m_AssistPage2 = RetrieveData.GetAssistPage2();
        private Calibration m_Calibration = RetrieveData.GetCalibration();
        /// <summary>
        /// Every serial number written this session. WriteSNO_Click adds the current one and writes
        /// the whole list, so each saved file holds all earlier entries too.
        /// </summary>
        private List<string> txt = new List<string>();
        /// <summary>
        /// Save dialog reused by WriteSNO_Click. Its filter and title are set on each click.
        /// </summary>
        private SaveFileDialog sf = new SaveFileDialog();
        private WriteParameters_test m_WriteParameters_test = RetrieveData.GetWrite_test();
        /// <summary>
        /// Commands the uploader reads. InitCommandList, RDParameterTest, RDMaptable and
        /// InitCommandList_Backsave each replace it, so StartUploadingData reads whatever list was
        /// assigned last.
        /// </summary>
        private List<string> m_CommandsList;//创建自动对比用指令路径列表
        /// <summary>
        /// Maps each command to the control that shows its value. It is replaced together with
        /// m_CommandsList, and the two must stay in step.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;//创建自动对比用指令路径列表
        /// <summary>
        /// Reads the listed commands from the drive into their mapped controls. Its end and error
        /// events re-enable the window.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;//创建参数上传器对象
        //extTest透传添加值
        private int btnLockNum = 0;
        /// <summary>
        /// Sequence counters for the reversal stages. WaitCommand_1203 increments exeNum2 and acts
        /// only when it reaches 2. It then sets exeNum to 1 so that the next ReversalTest call
        /// brings exeNum to 2 and runs. parametersreast sets both to 0.
        /// </summary>
        int exeNum = 0,exeNum2=0;
        /// <summary>
        /// Current MAPTABLE entry during the dump started by btn_Test_Click. It runs from 1 to
        /// 2049.
        /// </summary>
        int maptableIndex;
        public bool nextTest = false;
        /// <summary>
        /// defoffmotor is the negated, truncated mean of AVGList written as DEFOFFMOTOR. interval
        /// is the truncated backlash |first − last| computed in next2.
        /// </summary>
        public int defoffmotor = 0, interval = 0;
        /// <summary>
        /// Last integer parsed from TBOX_P2 (GEARDEFORM), or 0 when the box is empty.
        /// </summary>
        private static int Geardeform = 0;
        /// <summary>
        /// Keeps the polling thread started by Connect alive. Disconnect, the close button and
        /// Window_Closing_1 set it to false, and the loop ends after its current pass.
        /// </summary>
        private static bool tdStatus = false;
        /// <summary>
        /// Lock object that keeps nextFun calls from running its two branches at the same time.
        /// </summary>
        private static readonly object obj = new object();
        //绑定Hashtable对象，用于控制按钮的跳转
        Hashtable hst1;
        /// <summary>
        /// hst2 holds the 22 dual-head buttons in display order, with btn_Tips in slot 5, and hst3
        /// holds the 22 arrow images between slots. Bind fills both, and the hide helpers index
        /// them by "btnN" and "ImageN".
        /// </summary>
        Hashtable hst2;
        Hashtable hst3;
        public bool singleTest = false;
        /// <summary>
        /// True while the gear backlash test runs. It makes next2 skip the DEFOFFMOTOR write and go
        /// straight to WaitCommand_9.
        /// </summary>
        public bool mst = false;
        /// <summary>
        /// The most recently constructed window, kept so other code can reach it through the class.
        /// </summary>
        public static QualityTesting instance;

        #region 事件添加

        public event SimpleEvent ResetAnswered;
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// InitializeComponent has to come first because InitCommandStringToControl binds command
        /// strings to controls it creates. The window starts disabled and the step buttons hidden.
        /// Select_Encoder_SelectionChanged shows the buttons later, and a successful Connect
        /// enables the window.
        /// </summary>
        public QualityTesting()
        {
            InitializeComponent();
            InitCommandList(out m_CommandsList);//初始化指令路径列表
            InitCommandStringToControl(out m_CommandStringToControl);//初始化指令路径与控件对应字典
            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();//创建读取器对象
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;//指定读取器对象的结束读取事件处理方法
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;//指定读取上传器读取时发生错误的事件处理方法
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;
            instance = this;
            buttonHidden();
            txt_Test.Visibility = Visibility.Hidden;
            LanleRia.Parameter.modeAdjust1 = false;
            // Communicator events arrive in RegisterCommunicatorEvent, and the id returned
            // identifies this registration.
            FenreRelCommunication.Instance.Register(RegisterCommunicatorEvent, out m_CommunicatorId);//注册
        }
        #endregion
        #region DownloadEndedEventHandler
        /// <summary>
        /// Reacts only to replies to a plain "MotorOn" query (one without '='), which
        /// StartDownloading sends. Such a reply disables the window and starts a download of the
        /// current command list into the drive. DownloadEndedEventHandler or ErrorEventHandler
        /// enables it again.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                         new Action(
                             delegate
                             {
                                 this.IsEnabled = false;
                                 IMG_Exit.IsEnabled = false;
                             }));

                DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;//指定读取器对象的结束读取事件处理方法
                dataControlsDownloader.ErrorEvent += ErrorEventHandler;
                // Falls back to axis "A" when no axis has been set.
                string _tAxis = Axis;
                if(_tAxis == null || _tAxis == "") 
                    _tAxis = "A";

                // A reply containing "0" and one containing "1" both start the same download. A
                // reply containing neither starts nothing.
                if (e.MessageFromController.Contains("0"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList,m_CommandStringToControl, _tAxis);//激活解析器开始解析;
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList,m_CommandStringToControl, _tAxis);//激活解析器开始解析;
                }
            }
        }
        /// <summary>
        /// Re-enables the window on the UI thread, because the downloader raises this from its own
        /// thread. It then passes the event to DownloadEndedEvent subscribers with the original
        /// sender.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //下载结束事件处理。
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                         new Action(
                             delegate
                             {
                                 this.IsEnabled = true;
                                 IMG_Exit.IsEnabled = true;
                             }));
            m_IsCanExitTool = true;
            if (DownloadEndedEvent != null)
                DownloadEndedEvent(sender, e);
        }
        /// <summary>
        /// Runs when an upload finishes and marshals the re-enable onto the UI thread. Every
        /// StartUploadingData call relies on this handler or ErrorEventHandler to make the window
        /// usable again.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                         new Action(
                             delegate
                             {
                                 this.IsEnabled = true;
                                 IMG_Exit.IsEnabled = true;
                             }));
            m_IsCanExitTool = true; 
            // 上传结束事件处理。
            if (UploadEndedEvent != null)
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
        }
        #endregion

        #region 输入框变化事件处理——引起控件值变色
        /// <summary>
        /// Marks an edited box in RoyalBlue and blocks a clean exit until the next upload or
        /// download. Tab and LeftShift are ignored so that moving focus does not count as an edit.
        /// </summary>
        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
                return;
            Control _tControl = sender as Control;
            if (_tControl == null)
                return;
            _tControl.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }

        #endregion
        #region Backsave指令初始化—自动对比
        /// <summary>
        /// One-entry list for reading "BackSave" into txt_Save, used by Backupparameter.
        /// </summary>
        private void InitCommandList_Backsave(out List<string> commandsList)
        {
            commandsList = new List<string>();
            commandsList.Add("BackSave");
        }
        private void InitCommandStringToControl_Backsave(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            commandStringToControl.Add("BackSave", txt_Save);
        }
        #endregion
        #region 指令初始化—自动对比
        /// <summary>
        /// Standard command set for the parameter panel. RetrieveData.CommandsListVision appends
        /// each name, and the eight names must match those bound in InitCommandStringToControl.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("CANAddr", commandsList);          
            RetrieveData.CommandsListVision("VBus", commandsList);
            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("DualLoopOn", commandsList);
            RetrieveData.CommandsListVision("GearRatio", commandsList);
           
        }
        /// <summary>
        /// Binds each command to its display box. DualLoopOn feeds TBOX_P1 and GearRatio feeds
        /// TBOX_P3, and eRobAdjust and Jointcalib test those two boxes before they start a
        /// calibration.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)//指令控件字典初始化—自动对比
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("CANAddr", TBOX_CanID, commandStringToControl);
            RetrieveData.CommandsDictVision("VBus", TBOX_BusVoltage, commandStringToControl);
            RetrieveData.CommandsDictVision("Accel", txt_Acc, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", txt_Dec, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", txt_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", txt_Wait, commandStringToControl);
            RetrieveData.CommandsDictVision("DualLoopOn", TBOX_P1, commandStringToControl);
            RetrieveData.CommandsDictVision("GearRatio", TBOX_P3, commandStringToControl);
         }
        #region 指令初始化—自动对比new
        /// <summary>
        /// Deformation parameters read during calibration. RSParameterTest binds them to TBOX_P2,
        /// P4, P6 and P7, and TBOX_P2 (GEARDEFORM) is the value later written back as GEARDEFOFF.
        /// </summary>
        private void RDParameterTest(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("GEARDEFORM", commandsList);
            RetrieveData.CommandsListVision("DEFORMMOTOR", commandsList);
            RetrieveData.CommandsListVision("DEFOFFMOTOR", commandsList);
            RetrieveData.CommandsListVision("GEARDEFOFF", commandsList);
        }
        private void RSParameterTest(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("GEARDEFORM", TBOX_P2, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFORMMOTOR", TBOX_P4, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFOFFMOTOR", TBOX_P6, commandStringToControl);
            RetrieveData.CommandsDictVision("GEARDEFOFF", TBOX_P7, commandStringToControl);
        }
        #endregion
        #region 指令初始化—MAPTABLE数据读取new
        /// <summary>
        /// Builds a one-command list from the current maptableIndex. For example, index 5 gives
        /// "MAPTABLE[5]", whose value RSMaptable sends to the hidden txt_Test.
        /// </summary>
        private void RDMaptable(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("MAPTABLE[" + maptableIndex.ToString() + "]", commandsList);
        }
        private void RSMaptable(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("MAPTABLE[" + maptableIndex.ToString() + "]", txt_Test, commandStringToControl);
        }
        #endregion
        #endregion

        #region ErrorEventHandler
        /// <summary>
        /// For absolute or relative move errors, the command name is the text between the first
        /// character and the first '='. For example, "ABacksave=1" gives startindex 9 and
        /// Substring(1, 8) = "Backsave". A match turns txt_Save red. Whatever the sender, the
        /// window is then re-enabled and ErrorEvent is raised.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int startindex = e.Message.IndexOf("=");
                // A message without '=' has no command name to extract, so the handler returns
                // here and leaves the window as it is.
                if (startindex < 0)
                {
                    return;
                }
                string command = e.Message.Substring(1, startindex - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    if (command == "Backsave") { txt_Save.Foreground = Brushes.Red; }

                }));

            }
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                     new Action(
                         delegate
                         {
                             this.IsEnabled = true;
                             IMG_Exit.IsEnabled = true;
                         }));
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        #endregion ErrorEventHandler

        #region 属性
        /// <summary>
        /// 得到并设置当前轴号。
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
            set
            {
                // Null or empty values are ignored, so the last valid axis is kept.
                if (value == null || value == "") return;
                m_Axis = value;
            }
        }
        #endregion // 属性

        #region 连接与断开
        /// <summary>
        /// 工具连接事件处理
        /// </summary>
        public void Connect()
        {
            // A second call while connected does nothing. Without a current connection the method
            // returns with the window disabled. Otherwise it enables the window, starts an upload
            // of the standard commands and starts the polling thread.
            if (m_IsConnected) return;

            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;//连接中的工具不允许关闭
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null) return;
            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;//已连接
            StartUploadingData();
            btnLockNum = 0;
            tdStatus = true;
            // Polls once a second and runs each pass synchronously on the UI thread. It shows the
            // recorder status, the temperature (drPageList[5]) and the error text (drPageList[0]),
            // and reacts to flags set elsewhere.
            Thread thread = new Thread(() =>
            {
                while (tdStatus)
                {
                    System.Threading.Thread.Sleep(1000);
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        OsciStat.Text = LanleRia.Parameter.m_RecStatString;
                        txt_wd.Text = LanleRia.Parameter.drPageList[5];
                        // The flag is cleared before nextFun runs, so each trigger from the
                        // oscilloscope side advances the calibration once.
                        if (LanleRia.Parameter.nextFunTriger)
                        {
                            LanleRia.Parameter.nextFunTriger = false;
                            nextFun();
                        }
                        if(LanleRia.Parameter.backsave)
                        {
                            LanleRia.Parameter.backsave = false;
                            
                        }
                        // While the flag stays set, each pass arms another 500 ms timer.
                        // WaitCommand_999 clears the flag before calling Unusual, so only the
                        // first timer to fire handles it.
                        if(LanleRia.Parameter.Unusual_close)
                        {
                            System.Timers.Timer dg = new System.Timers.Timer { Interval = 500, };
                            dg.Elapsed += WaitCommand_999;
                            dg.AutoReset = false;
                            dg.Enabled = true;
                            dg.Start();
                        }
                        // The exit image stays disabled for as long as a test reports running.
                        if (LanleRia.Parameter.running)
                        {
                            IMG_Exit.IsEnabled = false;
                        }
                        else
                        {
                            IMG_Exit.IsEnabled = true;
                        }
                        txt_Err.Text = LanleRia.Parameter.drPageList[0];
                    }), null);


                }
            });
            // As a background thread it does not keep the process alive after the window closes.
            thread.IsBackground = true;
            thread.Start();


        }
        /// <summary>
        /// Checks the abnormal-close flag again on the UI thread, so only one of the timers armed
        /// by the polling loop calls Unusual.
        /// </summary>
        private void WaitCommand_999(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (LanleRia.Parameter.Unusual_close)
                {
                    LanleRia.Parameter.Unusual_close = false;
                    Unusual();
                }
            }), null);
        
        }
        /// <summary>
        /// Recovers from an abnormal stop. It uses a fresh service instance to switch the motor off
        /// and stop load testing. It steps operationSetp back by one for 14 (joint calibration) and
        /// 15 (backlash), so the interrupted step is offered again. It sets QTestStat to 1 so that
        /// parametersreast raises teskend for the running chain.
        /// </summary>
        public void Unusual()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.MotorOff("A");
            LanleRia.Parameter.loadTestingStop = true;
            LanleRia.Parameter.m_LoadingTestType = false;
            LanleRia.Parameter.Check_Load_Testing_Threading = "off";
            if (LanleRia.Parameter.operationSetp == 14)//关节校准
            {
                LanleRia.Parameter.operationSetp = 13;
            }
            else if (LanleRia.Parameter.operationSetp == 15)//齿隙测试
            {
                LanleRia.Parameter.operationSetp = 14;
            }
            txt_Guide.Clear();
            LanleRia.Parameter.running = false;
            LanleRia.Parameter.Testing = false;
            QTestStat = 1;
            parametersreast();
            System.Windows.MessageBox.Show("检测到异常情况，请重新进行" +LanleRia.Parameter.autoTestingSetp+ "\r\n");
        }
        /// <summary>
        /// Disconnect tears down in this order: cancel a running calibration or backlash step, stop
        /// the motion-test thread, clear the bound controls, mark the window disconnected, stop the
        /// uploader and end the polling thread.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            if (LanleRia.Parameter.operationSetp == 13|| LanleRia.Parameter.operationSetp == 14 || LanleRia.Parameter.operationSetp == 15)
            {
                QTestStat = 1;
                parametersreast();
            }
                // Only a thread started by Runtest is aborted here, and the motor is then switched
                // off.
                if (btnTag)
            {
                fileThread.Abort();
                m_MotionGeneralServices.MotorOff("A");
                btnTag = false;
            }
            #region 断开联机时情况
            DataControlsClear _tDataControlsClear = new DataControlsClear();
            _tDataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);
            this.IsEnabled = false;
            m_IsCanExitTool = true;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;//连接状态变为未连接
            m_DataControlsUploader.Disconnect();
            #endregion
            tdStatus = false;
            LanleRia.Parameter.TorquePic = false;
        }
        #endregion

        #region 数据传输
        /// <summary>
        /// Disables the window on the UI thread, so it can be called from worker threads. It then
        /// uploads whatever m_CommandsList and m_CommandStringToControl hold at that moment.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                         new Action(
                             delegate
                             {
                                 this.IsEnabled = false;
                                 if (flag != 1) { 
                                 IMG_Exit.IsEnabled = false;
                                 }
                             }));
            string _tAxis = Axis;
            if(_tAxis == null || _tAxis == "") 
                _tAxis = "A";
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, _tAxis);
        }
        /// <summary>
        /// Queries the motor-on state. ServiceEndedEvent turns the reply into a download of the
        /// bound values.
        /// </summary>
        private void StartDownloading()
        {
            m_MotionGeneralServices.GetMotorOn(Axis);
        }
        #endregion
        #region 表头部分设定
        //标题处实现窗口拖动
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        //标题关闭按钮设定
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stops the motion-test thread and the motor before closing. tdStatus and the shared
            // tdStatus[1] are cleared after Close so the polling loop ends.
            if (btnTag)
            {
                fileThread.Abort();
                m_MotionGeneralServices.MotorOff("A");
                btnTag = false;
            }

            LanleRia.Parameter.TorquePic = false;

            this.Close();
            tdStatus = false;
                LanleRia.Parameter.tdStatus[1] = false;
        }
        #endregion
        #region 窗口功能部分设定
        #region initialize
        /// <summary>
        /// Initialisation order matters. Bind has to fill the button and arrow tables, and
        /// readSelectXML and iniSelect have to bind the lists, before autoChoice sets SelectedIndex
        /// values. Those changes fire the selection handlers, and the encoder handler uses hst1,
        /// hst2 and hst3 to lay out and hide buttons.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_IsInProcess = false;
            this.InitializeComponent();
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            LanleRia.Parameter.OscilloscopeStatus[0] = false;
            m_IsConnected = false;
            m_ONOFF = "";
            Bind();
            readSelectXML();           
            iniSelect();
            setDocumentPath();
            readConfigFiles();
            imagesPath();
            autoChoice();
            LanleRia.Parameter.tdStatus[1] = true;
            // If a test was still running when the window opened, exeNum is preset to 1 so the
            // next ReversalTest call continues the reversal stage.
            if (LanleRia.Parameter.running)
            {
                exeNum = 1;

                LanleRia.Parameter.modeAdjust1 = true;
            }

            // The save progress timer is set up here, so a save step must not start before the
            // window has loaded.
            Save_Timer.Interval = TimeSpan.FromMilliseconds(30);
            
            Save_Timer.Tick += SaveTimer_Start;
            string xpath = "";
            // Loads the GEARDEFORM limit that Jointcalib checks. A non-numeric value makes
            // Convert.ToInt32 throw during load.
            num = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//GEARDEFORM标准", xpath));
        }
        /// <summary>
        /// Maps "btnN" keys to buttons in display order. hst1 has 23 buttons for the layout that
        /// includes btn_Setp5 and btn_Setp6. hst2 has 22, with btn_Tips in slot 5. hst3 has the 22
        /// arrows drawn between slots.
        /// </summary>
        private void Bind()
        {
            hst1 = new Hashtable();
            hst1.Add("btn1", btn_Setp1);
            hst1.Add("btn2", btn_Setp2);
            hst1.Add("btn3", btn_Setp3);
            hst1.Add("btn4", btn_Setp4);
            hst1.Add("btn5", btn_Setp5);
            hst1.Add("btn6", btn_Setp6);
            hst1.Add("btn7", btn_Setp13);
            hst1.Add("btn8", btn_Setp14);
            hst1.Add("btn9", btn_Setp15);
            hst1.Add("btn10", btn_Setp16);
            hst1.Add("btn11", btn_Setp17);
            hst1.Add("btn12", btn_Setp18);
            hst1.Add("btn13", btn_Calibration);
            hst1.Add("btn14", btn_Setp19);
            hst1.Add("btn15", btn_Setp20);
            hst1.Add("btn16", btn_Setp21);
            hst1.Add("btn17", btn_Setp22);
            hst1.Add("btn18", btn_Setp23);
            hst1.Add("btn19", btn_Setp24);
            hst1.Add("btn20", btn_Setp25);
            hst1.Add("btn21", btn_Setp26);
            hst1.Add("btn22", btn_Setp27);
            hst1.Add("btn23", btn_Setp28);

            hst2 = new Hashtable();
            hst2.Add("btn1", btn_Setp1);
            hst2.Add("btn2", btn_Setp2);
            hst2.Add("btn3", btn_Setp3);
            hst2.Add("btn4", btn_Setp4);
            hst2.Add("btn5", btn_Tips);
            hst2.Add("btn6", btn_Setp13);
            hst2.Add("btn7", btn_Setp14);
            hst2.Add("btn8", btn_Setp15);
            hst2.Add("btn9", btn_Setp16);
            hst2.Add("btn10", btn_Setp17);
            hst2.Add("btn11", btn_Setp18);
            hst2.Add("btn12", btn_Calibration);
            hst2.Add("btn13", btn_Setp19);
            hst2.Add("btn14", btn_Setp20);
            hst2.Add("btn15", btn_Setp21);
            hst2.Add("btn16", btn_Setp22);
            hst2.Add("btn17", btn_Setp23);
            hst2.Add("btn18", btn_Setp24);
            hst2.Add("btn19", btn_Setp25);
            hst2.Add("btn20", btn_Setp26);
            hst2.Add("btn21", btn_Setp27);
            hst2.Add("btn22", btn_Setp28);

            hst3 = new Hashtable();
            hst3.Add("Image1", arrow1);
            hst3.Add("Image2", arrow2);
            hst3.Add("Image3", arrow3);
            hst3.Add("Image4", arrow4);
            hst3.Add("Image5", arrow5);
            hst3.Add("Image6", arrow6);
            hst3.Add("Image7", arrow7);
            hst3.Add("Image8", arrow8);
            hst3.Add("Image9", arrow9);
            hst3.Add("Image10", arrow10);
            hst3.Add("Image11", arrow11);
            hst3.Add("Image12", arrow12);
            hst3.Add("Image13", arrow13);
            hst3.Add("Image14", arrow14);
            hst3.Add("Image15", arrow15);
            hst3.Add("Image16", arrow16);
            hst3.Add("Image17", arrow17);
            hst3.Add("Image18", arrow18);
            hst3.Add("Image19", arrow19);
            hst3.Add("Image20", arrow20);
            hst3.Add("Image21", arrow21);
            hst3.Add("Image22", arrow22);
        }
        /// <summary>
        /// Each 30 ms tick moves the save progress forward. When the shared m_IsSave flag is
        /// raised, it is cleared at once. If no completion timer is pending (lockNum 0), a 5 s
        /// timer is armed to finish the save.
        /// </summary>
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            BackSave_pro.Value++;
            if (LanleRia.Parameter.Instance.m_IsSave == true)
            {
                LanleRia.Parameter.Instance.m_IsSave = false;
                if (lockNum == 0 && LanleRia.Parameter.Instance.m_IsSave == false)
                {
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 5000, };
                    waitingTimer.Elapsed += WaitCommand_6000;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                    lockNum++;
                }

            }
        }
        //设置保存按钮的变换判据
        private void WaitCommand_6000(Object sender, System.Timers.ElapsedEventArgs e)
        {
             this.Dispatcher.Invoke((Action)(() =>
                {
                    BackSave_pro.Value = 100;
                    Save_Timer.Stop();
                    if (LanleRia.Parameter.comboboxStyle == false)
                    {
                        System.Windows.MessageBox.Show("保存成功！", "提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Saved！", "Tips");
                    }

                    this.IsEnabled = true;
                    txt_Save.Text = "未保存";
                    BackSave_pro.Visibility = Visibility.Hidden;
                    BackSave_pro.Value = 0;
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2000, };
                    waitingTimer.Elapsed += WaitCommand_6066;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                }));

        }
        /// <summary>
        /// Clears lockNum so the next save can arm a completion timer.
        /// </summary>
        private void WaitCommand_6066(Object sender, System.Timers.ElapsedEventArgs e)
        {
            lockNum = 0;
        }

        #endregion
        #region 面板相关Can.Close
        /// <summary>
        /// Marks the window closed, which ends the Jointcalib watcher loop. It notifies
        /// RetrieveData and stops the polling loop. It cancels a calibration or backlash step that
        /// is still running (steps 13 to 15) before clearing the shared tdStatus[1].
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            LanleRia.Parameter.TorquePic = false;
            m_ONOFF = "Close";
            RetrieveData.QualityTestingClose();
            tdStatus = false;
            if(LanleRia.Parameter.operationSetp == 13 || LanleRia.Parameter.operationSetp == 14 || LanleRia.Parameter.operationSetp == 15)
            {
                QTestStat = 1;
                parametersreast();
            }
            LanleRia.Parameter.tdStatus[1] = false;
        }

        #endregion
        #region Oscilloscope
        /// <summary>
        /// Runs on the UI thread through Invoke, so tasks and timers can call it. LockOpenAgain =
        /// true tells WaitCommand_10 that a capture window has already been opened. An oscilloscope
        /// reporting "Close" or "first" is recreated, shown and connected. Otherwise the existing
        /// one is hidden and shown again to bring it forward.
        /// </summary>
        public void OpenOsci()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                LanleRia.Parameter.LockOpenAgain = true;
                Oscilloscope Oscilloscope = new Oscilloscope();
                if (Oscilloscope.m_ONOFF == "Close")
                {
                    Oscilloscope = new Oscilloscope();
                    Oscilloscope.m_startup = true;
                    Oscilloscope.Show();
                    Oscilloscope.Connect();
                }
                else if (Oscilloscope.m_ONOFF == "first")
                {
                    Oscilloscope = new Oscilloscope();
                    Oscilloscope.m_startup = true;
                    Oscilloscope.Show();
                    Oscilloscope.Connect();
                }
                else
                {
                    Oscilloscope.Hide();
                    Oscilloscope.Show();
                }
            }));


        }
        public void CloseOsci()
        {
            Oscilloscope Oscilloscope = new Oscilloscope();
            Oscilloscope.Close();
        }
        /// <summary>
        /// Starts a task that checks PCBAFZero[6] every 500 ms until another part of the program
        /// sets it. It clears the flag, forces a trigger on the recorder, then sends the force-zero
        /// judgement and force-zero commands for axis "A".
        /// </summary>
        public void OpenMottorConfigure()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                Task.Factory.StartNew(() =>
                {
                   

                        do
                        {
                           Thread.Sleep(500);
                        } while (LanleRia.Parameter.PCBAFZero[6] == false);

                        LanleRia.Parameter.PCBAFZero[6] = false;
                    
                    OscilloscopeLibrary.DataRecording.instance.forceTrigger();
                    LanleRia.Parameter.forceOrder[2] = true;
                    LanleRia.Parameter.zeroLock = false;
                    m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
                    m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
                    m_MotionGeneralServices.ForceZerojudgment("A", "4");
                    m_MotionGeneralServices.ForceZero("A");
                });
            }));
        }
        #endregion
        #region TestMotion
        /// <summary>
        /// Window reuse used by the Open… helpers. If the window reports "Close", a fresh one is
        /// fetched from RetrieveData, shown and connected. If it reports "first", it is shown and
        /// connected for the first time. Otherwise it is only re-shown. The axis is set after
        /// Connect.
        /// </summary>
        public void OpenTestMotion()
        {
            TestMotion TestMotion = RetrieveData.GetTestMotion();
            if (TestMotion.m_ONOFF == "Close")
            {
                TestMotion = RetrieveData.GetTestMotion();
                TestMotion.Show();
                TestMotion.Connect();
                TestMotion.Axis = "A";
            }
            else if (TestMotion.m_ONOFF == "first")
            {
                TestMotion.Show();
                TestMotion.Connect();
                TestMotion.Axis = "A";
            }
            else
            {
                TestMotion.Hide();
                TestMotion.Show();
            }

        }
        #endregion

        #region Our_Testing
        /// <summary>
        /// Same reuse pattern as OpenTestMotion, for the window returned by
        /// RetrieveData.GetOur_Testing.
        /// </summary>
        public void OpenOurTesting()
        {
            Pos_For_OurTesting Our_Testing = RetrieveData.GetOur_Testing();
            if (Our_Testing.m_ONOFF == "Close")
            {
                Our_Testing = RetrieveData.GetOur_Testing();
                Our_Testing.Show();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else if (Our_Testing.m_ONOFF == "first")
            {
                Our_Testing.Show();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else
            {
                Our_Testing.Hide();
                Our_Testing.Show();
            }

        }
        /// <summary>
        /// Same reuse pattern, with the positioning window from RetrieveData.GetPos_For_OurTesting.
        /// </summary>
        public void OpenPosOurTesting()
        {
            Pos_For_OurTesting Our_Testing = RetrieveData.GetPos_For_OurTesting();
            if (Our_Testing.m_ONOFF == "Close")
            {
                Our_Testing = RetrieveData.GetPos_For_OurTesting();
                Our_Testing.Show();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else if (Our_Testing.m_ONOFF == "first")
            {
                Our_Testing.Show();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else
            {
                Our_Testing.Hide();
                Our_Testing.Show();
            }

        }
        #endregion

        #region 下拉列表选找函数（6个）
        //窗口最小化处理
        private void WindowsMinimized(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        //下拉列表…
        private void Select_user_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string str = Select_User.SelectedItem.ToString();
            userText = str.Substring(str.LastIndexOf(':') + 1).Trim();//匹配内容
            setDocumentPath();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//用户类别", this.Select_User.SelectedIndex.ToString());
        }
        private void Select_axis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string str = Select_axis.SelectedItem.ToString();
            axisText = str.Substring(str.LastIndexOf(':') + 1).Trim();//匹配内容
            setDocumentPath();
            // Indices 0 to 5 map to axis numbers "1" to "6". Any other index, such as -1, leaves
            // the shared axis number unchanged.
            switch (Select_axis.SelectedIndex)
            {
                case 0:
                    LanleRia.Parameter.axisNum = "1";
                    break;
                case 1:
                    LanleRia.Parameter.axisNum = "2";
                    break;
                case 2:
                    LanleRia.Parameter.axisNum = "3";
                    break;
                case 3:
                    LanleRia.Parameter.axisNum = "4";
                    break;
                case 4:
                    LanleRia.Parameter.axisNum = "5";
                    break;
                case 5:
                    LanleRia.Parameter.axisNum = "6";
                    break;
            }
            XmlWriter.writeNodeValue(xmlpath, "初测界面//轴号", this.Select_axis.SelectedIndex.ToString());
        }
        private void Select_motor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected motor text becomes a path segment and the shared MotorType. The index
            // is persisted, so autoChoice restores it on the next load.
            string str = Select_motor.SelectedItem.ToString();
            motorText = str.Substring(str.LastIndexOf(':') + 1).Trim();//匹配内容
            setDocumentPath();
            LanleRia.Parameter.MotorType = Select_motor.Text;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//电机类型", this.Select_motor.SelectedIndex.ToString());
        }
        private void Select_model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The model text is also published as the shared mode used by other windows.
            string str = Select_model.SelectedItem.ToString();
            modelText = str.Substring(str.LastIndexOf(':') + 1).Trim();//匹配内容
            setDocumentPath();
            LanleRia.Parameter.m_Mode = modelText;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//关节型号", this.Select_model.SelectedIndex.ToString());
        }
        private void Select_gearation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The reduction-ratio text is published as the shared ratio and saved by index.
            string str = Select_gearation.SelectedItem.ToString();
            gearationText = str.Substring(str.LastIndexOf(':') + 1).Trim();//匹配内容
            setDocumentPath();
            LanleRia.Parameter.m_Geration = gearationText;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//减速比", this.Select_gearation.SelectedIndex.ToString());
        }
        private void Select_encoderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The single- or multi-turn text is published as the shared value yq and saved by
            // index.
            string str = Select_encoderType.SelectedItem.ToString();
            encoderText = str.Substring(str.LastIndexOf(':') + 1).Trim();//匹配内容
            setDocumentPath();
            LanleRia.Parameter.yq = encoderText;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//单多圈", this.Select_encoderType.SelectedIndex.ToString());
        }
        #endregion
        #region 按键功能区。
        #region 功能按钮
        /// 新事件，通过点击按钮，体现测试进度。准备进行测试步骤全工序提速。
        //Step1-1 NVFFlash功能
        private void btn_Setp1_Click(object sender, RoutedEventArgs e)
        {
            // Every step button follows the same pattern: set step, re-colour the buttons, persist
            // the step, then let Comply_Test choose the routine from the caption. The caption,
            // loaded from the test-item XML, decides what runs, not the step number.
            step = 1;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            #region btn
            Comply_Test(this.btn_Setp1.Content.ToString());
            // For step 1 the temperature is checked after the routine has started and only
            // produces a warning. A non-numeric txt_wd makes Convert.ToInt32 throw here.
            if(Convert.ToInt32(txt_wd.Text)<Minnum|| Convert.ToInt32(txt_wd.Text) > Maxnum)
            {
                System.Windows.MessageBox.Show("温度异常！");
            }
            #endregion

        }
        //Step1-2 备份初始化功能
        private void btn_Setp2_Click(object sender, RoutedEventArgs e)
        {

            // Step 2. The caption usually maps to the firmware check (Fwide), which also writes
            // the report file.
            step = 2;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp2.Content.ToString());
        }
        //Step1-3 固件匹配
        private void btn_Setp3_Click(object sender, RoutedEventArgs e)
        {

            // Step 3 (firmware matching). versionCompared disables this button when the check
            // fails.
            step = 3;

            buttonLock(step);


            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp3.Content.ToString());
        }
        //step1-4 母线电压
        private void btn_Setp4_Click(object sender, RoutedEventArgs e)
        {
            // Step 4 (bus voltage). The upload fills TBOX_BusVoltage, and TBOX_TextChanged checks
            // the value.
            step = 4;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp4.Content.ToString());
        }
        //step1-5 初始化写入
        private void btn_Setp5_Click(object sender, RoutedEventArgs e)
        {
            // Step 5 (initial write).
            step = 5;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp5.Content.ToString());
        }
        //step1-6 IECoder硬件测试
        private void btn_Setp6_Click(object sender, RoutedEventArgs e)
        {
            // Step 6 (encoder hardware test).
            step = 6;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp6.Content.ToString());
        }
        //step2-1 跳零波形
        private void btn_Setp13_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp13 is step 7. The buttons are numbered by name, not by step, so the
            // persisted value and image index is 7.
            step = 7;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp13.Content.ToString());
        }
        //step2-2 电角度
        private void btn_Setp14_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp14 is step 8 (electrical angle).
            step = 8;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp14.Content.ToString());
        }
        //step2-3 600RPM
        private void btn_Setp15_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp15 is step 9 (600 RPM).
            step = 9;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp15.Content.ToString());
        }
        //Step2-4 额定转速
        private void btn_Setp16_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp16 is step 10 (rated speed).
            step = 10;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp16.Content.ToString());
        }
        //Step2-5 60RPM+300RPM
        private void btn_Setp17_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp17 is step 11. Its caption can contain both "60RPM" and "300RPM", and
            // Comply_Test's order sends it to SixsRPM.
            step = 11;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp17.Content.ToString());
        }
        //Step2-6 Mapping
        private void btn_Setp18_Click(object sender, RoutedEventArgs e)
        {
            // Step 12 refuses to start when the temperature is outside [Minnum, Maxnum], and no
            // step state changes. For example, with limits 10 and 40, a reading of 45 shows the
            // warning and returns.
            if (Convert.ToInt32(txt_wd.Text) < Minnum || Convert.ToInt32(txt_wd.Text) > Maxnum)
            {
                System.Windows.MessageBox.Show("温度异常！");
                return;
            }
            step = 12;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp18.Content.ToString());
        }
        //step3-1 零点标定
        private void btn_Calibration_Click(object sender, RoutedEventArgs e)
        {
            // btn_Calibration is step 13 (zero calibration).
            step = 13;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Calibration.Content.ToString());
        }
        //输出显示
        private void txt_Err_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
        //step3-2 关节校准
        private void btn_Setp19_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp19 is step 14 (joint calibration). Its routine, Jointcalib, runs staged in a
            // task.
            step = 14;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp19.Content.ToString());
        }
        //运动测试1st
        private void WaitCommand_1200(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                
                if (teskend)
                {
                    teskend = false;
                    return;
                }
                txt_Speed.Text = "131072";
                ContinuousRelative(131072);

                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2000, };
                waitingTimer.Elapsed += WaitCommand_1201;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));
        }
        //运动测试1st-2nd
        private void WaitCommand_1201(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                
                if (teskend)
                {
                    teskend = false;
                    return;
                }
                if (LanleRia.Parameter.motionStat == "0")
                {
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                    waitingTimer.Elapsed += WaitCommand_1200;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                }
                else if (LanleRia.Parameter.motionStat == "1")
                {
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                    waitingTimer.Elapsed += WaitCommand_1202;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                }
                else
                {
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                    waitingTimer.Elapsed += WaitCommand_1202;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                }
            }));
        }
        //运动测试1st-3rd
        private void WaitCommand_1202(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                
                if (teskend)
                {
                    teskend = false;
                    return;
                }
                txt_Guide.AppendText("电机正转,速度1转/s(131072)" + "\n");
                txt_Guide.ScrollToEnd();
                exeNum2 = 1;

                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                waitingTimer.Elapsed += WaitCommand_1203;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));
        }
        //运动测试1st-4th
        private void WaitCommand_1203(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                
                if (teskend)
                {
                    teskend = false;
                    return;
                }
                exeNum2++;
                if (exeNum2 == 2)
                {
                    LanleRia.Parameter.adjustNum = "1";
                    LanleRia.Parameter.forceOrder[0] = true;
                    txt_Guide.AppendText("正转负载端1圈并打开示波器采集Deformmotor图像" + "\n");
                    txt_Guide.ScrollToEnd();
                    // The 1 s delay and the scope opening run off the UI thread. OpenOsci marshals
                    // itself back. Resetting lockInfoS[0] lets next1 print the reverse-capture
                    // line once.
                    Task.Factory.StartNew(() =>
                    {
                        System.Threading.Thread.Sleep(1000);
                        LanleRia.Parameter.gLockNum = 0;
                        LanleRia.Parameter.autoOsciStatus = true;
                        OpenOsci();
                        lockInfoS[0] = false;
                    });
                    // Primes the reversal counter, so the next ReversalTest call (which brings
                    // exeNum to 2) runs.
                    this.exeNum = 1;
                }
            }));
        }
        /// <summary>
        /// 将电机置为反向，并再次发送指令，获取离合器形变数据
        /// </summary>
        public void ReversalTest()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
            exeNum++;
            if (exeNum == 2)
            {
                txt_Speed.Text = "-131072";
                System.Threading.Thread.Sleep(100);
                ContinuousRelative(Int32.Parse(txt_Speed.Text));
                txt_Guide.AppendText("电机反转,速度1转/s(131072)" + "\n");
                txt_Guide.ScrollToEnd();
                LanleRia.Parameter.adjustNum = "2";
                LanleRia.Parameter.forceOrder[1] = true;
                txt_Guide.AppendText("反转负载端1圈并打开示波器采集Deformmotor图像" + "\n");
                txt_Guide.ScrollToEnd();
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2000, };
                    waitingTimer.Elapsed += WaitCommand_1204;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                }
            }));
        }
        /// <summary>
        /// Starts recording on the shared DataRecording instance on the UI thread, as if its start
        /// button had been clicked.
        /// </summary>
        private void WaitCommand_1204(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
            OscilloscopeLibrary.DataRecording.instance.BTN_StartRecordingAndShowGraph_Click(null,null);
        }));     
    }
        //齿隙测试4th
        private void btn_Setp20_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp20 is step 15 (gear backlash test).
            step = 15;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp20.Content.ToString());
        }
        //step4-1 全闭环设置保存
        private void btn_Setp21_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp21 is step 16 (full closed loop).
            step = 16;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp21.Content.ToString());
        }
        //step4-2 运动方向确认
        private void btn_Setp22_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp22 is step 17 (direction check).
            step = 17;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp22.Content.ToString());
        }
        //step4-3 多圈功能测试
        private void btn_Setp23_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp23 is step 18 (multi-turn test).
            step = 18;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp23.Content.ToString());
        }
        //step5-1 设置出厂参数
        private void btn_Setp24_Click(object sender, RoutedEventArgs e)
        {

            // btn_Setp24 is step 19 (factory parameters).
            step = 19;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp24.Content.ToString());
        }
        /// <summary>
        /// Stops the motor and logs the latest measured current from the shared currentG value.
        /// </summary>
        private void WaitCommand_84(Object sender, System.Timers.ElapsedEventArgs e)//84
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                m_MotionGeneralServices.MotorOff("A");
                txt_Guide.AppendText("电流 = " + LanleRia.Parameter.currentG + " mA" + "\r\n");
            }));
        }
        //step5-2 备份初测参数
        private void btn_Setp25_Click(object sender, RoutedEventArgs e)
        {
            // btn_Setp25 is step 20 (back up parameters).
            step = 20;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp25.Content.ToString());
        }
        //step5-3 复位初始菜单
        private void Clean_M_Click(object sender, RoutedEventArgs e)
        {
            int stepCount = 0;
            string xpath = "";

            if (this.Select_Encoder.Text == "单读头")
            {
                stepCount = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//单读头步骤", xpath));
            }
            else if (this.Select_Encoder.Text == "双读头")
            {
                stepCount = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//双读头步骤", xpath));
            }
            m_operationSetp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//步骤", xpath));
            if (m_operationSetp >= stepCount)
            {
                m_operationSetp = 0;
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", "0");
            }
            // btnLockNum is 0 on the first click after Connect, so the first click unlocks and the
            // second click locks again.
            if (btnLockNum == 0)
            {
                buttonRelease();
                btnLockNum++;
            }
            else
            {
                buttonLock(m_operationSetp);
                btnLockNum = 0;
            }
        }
        //点击事件
        //WaitCommand_3000：初始化保存参数+复位指令=>提示对话框，点击确定退出转换可点击状态

        private void WaitCommand_3000(Object sender, System.Timers.ElapsedEventArgs e)
        {
            if (showStyle == true)
            {
                System.Windows.MessageBox.Show("参数保存成功，请断电重启！", "提示");
            }
            if (showStyle == false)
            {
                System.Windows.MessageBox.Show("参数保存成功！", "提示");
            }

        }
        //WaitCommand_3001：开包前检查参数保存=>提示对话框，点击确定退出转换可点击状态
        private void WaitCommand_3001(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                         new Action(
                             delegate
                             {
                                 OpenMottorConfigure();
                                 System.Windows.MessageBox.Show("参数保存成功！", "提示");
                             }));

        }
        #endregion
        private void writeConfigFiles()
        {
            string aaa = LanleRia.Parameter.operationSetp.ToString();
        }
        //单例文件储存读取
        private void readConfigFiles()
        {
            string xpath = "";
            m_encoder = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//驱动器", xpath));
            m_eRobSNo = XmlReader.readNodeValue(xmlpath, "初测界面//序列号", xpath);
            m_eRobUser = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//用户类别", xpath));
            m_eRobAxis = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//轴号", xpath));
            m_eRobMotor = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//电机类型", xpath));
            m_eRobModel = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//关节型号", xpath));
            m_eRobGearation = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//减速比", xpath));
            m_install = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//正反装", xpath));
            m_eRobEncoder = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//单多圈", xpath));
            m_operationSetp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//步骤", xpath));
            m_CurrErr = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//允许电机电流误差", xpath));
            m_DeformMotorErr = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//允许弹性形变量误差", xpath));
            m_Brake = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//刹车测试保持电压降低步长", xpath));
            Maxnum= Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "PCBA//温度上限", xpath));
            Minnum= Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "PCBA//温度下限", xpath));

        }

        /// <summary>
        /// Restores the saved selections. Each SelectedIndex assignment fires its selection
        /// handler, which rebuilds the config path and writes the same index back. Select_Encoder
        /// goes first so its handler lays out and hides buttons before buttonLock colours them.
        /// </summary>
        private void autoChoice()
        {

            Select_Encoder.SelectedIndex = m_encoder;
            Select_User.SelectedIndex = m_eRobUser;
            Select_axis.SelectedIndex = m_eRobAxis;
            Select_motor.SelectedIndex = m_eRobMotor;
            Select_model.SelectedIndex = m_eRobModel;
            Select_gearation.SelectedIndex = m_eRobGearation;
            Select_encoderType.SelectedIndex = m_eRobEncoder;
            Select_Mount.SelectedIndex = m_install;
            this.txt_SNo.Text = m_eRobSNo;
            // Resumes at the persisted step, showing its button state, guide text and picture.
            buttonLock(m_operationSetp);
            tipsShow("步骤" + m_operationSetp.ToString());
            imegesShow(m_operationSetp);
            // The first two motor entries get fixed type names, and any other choice uses the
            // combo's text.
            if (Select_motor.SelectedIndex == 0)
            {
                LanleRia.Parameter.MotorType = "2代电机";
            }
            else if (Select_motor.SelectedIndex == 1)
            {
                LanleRia.Parameter.MotorType = "3代电机";
            }
            else
            {
                LanleRia.Parameter.MotorType = Select_motor.Text;
            }
            // Shows the saved current tolerance, deformation tolerance and brake voltage step in
            // their boxes. Later checks read these boxes.
            TBOX_Err.Text = m_CurrErr.ToString();
            TBOX_DefErr.Text = m_DeformMotorErr.ToString();
            Tbox_BreakVolless.Text = m_Brake.ToString();
        }
        #region 按钮是否查开非开
        /// <summary>
        /// Colours the step buttons for setpNum using the 23-button ordering of Bind's hst1. The
        /// step count comes from xmlpath2 according to the encoder text. With neither text the
        /// count stays 0.
        /// </summary>
        private void buttonLock(int setpNum)
        {
            int stepCount = 0;
            string xpath = "";
            if (this.Select_Encoder.Text == "单读头")
            {
                stepCount = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//单读头步骤", xpath));
            }
            else if (this.Select_Encoder.Text == "双读头")
            {
                stepCount = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//双读头步骤", xpath));
            }
            // Reaching the configured count counts as starting over. For example, with a count of
            // 22, setpNum 22 is handled as 0.
            if (setpNum == stepCount)
            {
                setpNum = 0;
            }
            Hashtable hst1 = new Hashtable();
            hst1.Add("btn1", btn_Setp1);
            hst1.Add("btn2", btn_Setp2);
            hst1.Add("btn3", btn_Setp3);
            hst1.Add("btn4", btn_Setp4);
            hst1.Add("btn5", btn_Setp5);
            hst1.Add("btn6", btn_Setp6);
            hst1.Add("btn7", btn_Setp13);
            hst1.Add("btn8", btn_Setp14);
            hst1.Add("btn9", btn_Setp15);
            hst1.Add("btn10", btn_Setp16);
            hst1.Add("btn11", btn_Setp17);
            hst1.Add("btn12", btn_Setp18);
            hst1.Add("btn13", btn_Calibration);
            hst1.Add("btn14", btn_Setp19);
            hst1.Add("btn15", btn_Setp20);
            hst1.Add("btn16", btn_Setp21);
            hst1.Add("btn17", btn_Setp22);
            hst1.Add("btn18", btn_Setp23);
            hst1.Add("btn19", btn_Setp24);
            hst1.Add("btn20", btn_Setp25);
            hst1.Add("btn21", btn_Setp26);
            hst1.Add("btn22", btn_Setp27);
            hst1.Add("btn23", btn_Setp28);

            // For 0, every button turns gray and disabled and btn_Setp1 is re-enabled on each
            // pass, so the first step stays available. For setpNum 3: buttons 1 to 3 turn green
            // with IsEnabled left as it was, button 4 is enabled, and buttons 5 to 23 are
            // disabled.
            for (int i = 1; i <= hst1.Count; i++)
            {
                if (setpNum == 0)
                {
                    Button button1 = (Button)hst1["btn" + i.ToString()];
                    button1.Background = Brushes.LightGray;
                    button1.IsEnabled = false;
                    btn_Setp1.IsEnabled = true;
                }
                else
                {
                    if (i < setpNum + 1)
                    {
                        ((Button)hst1["btn" + i.ToString()]).Background = Brushes.Green;
                    }
                    else if (i < (setpNum + 2))
                    {
                        ((Button)hst1["btn" + i.ToString()]).IsEnabled = true;
                    }
                    else
                    {
                        ((Button)hst1["btn" + i.ToString()]).IsEnabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// Enables all 24 step-related buttons, including btn_Tips, without changing colours.
        /// Clean_M_Click uses it for free navigation.
        /// </summary>
        private void buttonRelease()
        {
            Hashtable hst1 = new Hashtable();
            hst1.Add("btn1", btn_Setp1);
            hst1.Add("btn2", btn_Setp2);
            hst1.Add("btn3", btn_Setp3);
            hst1.Add("btn4", btn_Setp4);
            hst1.Add("btn5", btn_Setp5);
            hst1.Add("btn6", btn_Setp6);
            hst1.Add("btn7", btn_Setp13);
            hst1.Add("btn8", btn_Setp14);
            hst1.Add("btn9", btn_Setp15);
            hst1.Add("btn10", btn_Setp16);
            hst1.Add("btn11", btn_Setp17);
            hst1.Add("btn12", btn_Setp18);
            hst1.Add("btn13", btn_Calibration);
            hst1.Add("btn14", btn_Setp19);
            hst1.Add("btn15", btn_Setp20);
            hst1.Add("btn16", btn_Setp21);
            hst1.Add("btn17", btn_Setp22);
            hst1.Add("btn18", btn_Setp23);
            hst1.Add("btn19", btn_Setp24);
            hst1.Add("btn20", btn_Setp25);
            hst1.Add("btn21", btn_Setp26);
            hst1.Add("btn22", btn_Setp27);
            hst1.Add("btn23", btn_Setp28);
            hst1.Add("btn24", btn_Tips);
            for (int i = 1; i <= hst1.Count; i++)
            {
                ((Button)hst1["btn" + i.ToString()]).IsEnabled = true;
            }
        }
        /// <summary>
        /// Hides the 21 buttons listed here before buttonProperty shows and places those of the
        /// chosen layout.
        /// </summary>
        private void buttonHidden()
        {
            Hashtable hst1 = new Hashtable();
            hst1.Add("btn1", btn_Setp1);
            hst1.Add("btn2", btn_Setp2);
            hst1.Add("btn3", btn_Setp3);
            hst1.Add("btn4", btn_Setp4);
            hst1.Add("btn5", btn_Setp5);
            hst1.Add("btn6", btn_Setp6);
            hst1.Add("btn7", btn_Setp13);
            hst1.Add("btn8", btn_Setp14);
            hst1.Add("btn9", btn_Setp15);
            hst1.Add("btn10", btn_Setp16);
            hst1.Add("btn11", btn_Setp17);
            hst1.Add("btn12", btn_Setp18);
            hst1.Add("btn13", btn_Calibration);
            hst1.Add("btn14", btn_Setp19);
            hst1.Add("btn15", btn_Setp20);
            hst1.Add("btn16", btn_Setp21);
            hst1.Add("btn17", btn_Setp22);
            hst1.Add("btn18", btn_Setp23);
            hst1.Add("btn19", btn_Setp24);
            hst1.Add("btn20", btn_Tips);
            hst1.Add("btn21", btn_Setp26);
            for (int i = 1; i <= hst1.Count; i++)
            {
                ((Button)hst1["btn" + i.ToString()]).Visibility = Visibility.Hidden;
            }
        }

        #endregion
        #region 调取示意图及窗体设定
        /// <summary>
        /// Picks the step's picture from LanleRia.Parameter.imagesPath by index. Step 1 uses entry
        /// 0 for axes 1 to 3 and entry 1 for the others. Step 0 keeps the current picture. For
        /// example, step 7 loads entry 7, Setp13.png. The list has 24 entries, so steps up to 23
        /// resolve.
        /// </summary>
        private void imegesShow(int setpNum)
        {
            if (setpNum == 1)
            {
                if (LanleRia.Parameter.axisNum == "1" || LanleRia.Parameter.axisNum == "2" || LanleRia.Parameter.axisNum == "3")
                {
                    Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[0]));
                }
                else
                {
                    Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[1]));
                }

            }
            else if (setpNum != 0)
            {
                Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[setpNum]));
            }
        }
        /// <summary>
        /// Rebuilds the shared picture list in step order, from index 0 to 23. Steps without a
        /// picture point to null.png, and steps 14 and 15 share Setp19.png.
        /// </summary>
        private void imagesPath()
        {
            LanleRia.Parameter.imagesPath.Clear();
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp1-1.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp1-2.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp13.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp14.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp15.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp16.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp17.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp18.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp19.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp19.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\null.png"));
            LanleRia.Parameter.imagesPath.Add(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Setp24.png"));
        }
        #endregion
        #region 初测配置文件设置
        /// <summary>
        /// Builds
        /// …\QualityConfigFile\&lt;user&gt;\&lt;motor&gt;\&lt;model&gt;\&lt;ratio&gt;\&lt;mount&gt;\&lt;encoder&gt;\ConfigFile.xml
        /// from the current segment texts. Every selection handler calls it, so a segment not yet
        /// chosen leaves an empty folder level in the path.
        /// </summary>
        public void setDocumentPath()
        {
            LanleRia.Parameter.xmlPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\" + userText + @"\" + motorText + @"\" + modelText + @"\" + gearationText + @"\" + MountType + @"\" + encoderText + @"\ConfigFile.xml");
        }
        #endregion
        #region readSelectXML
        /// <summary>
        /// Checks bus voltage only while m_operationSetp is 3. An empty box is set to "1", which
        /// raises this handler again. The reading passes when |value − 48000| is below the
        /// configured range. For example, with a range of 2000, 47500 gives 500 and passes, and
        /// 50500 gives 2500 and fails. Parse errors are shown in a message box.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {//(3)校验母线电压数值是否正常
            try
            {
                if (m_operationSetp == 3)
                {
                    if (TBOX_BusVoltage.Text == "") { TBOX_BusVoltage.Text = "1"; }
                    else
                    {
                        int x1 = (int.Parse(TBOX_BusVoltage.Text));
                        string xpath = "";
                        int x2 = Convert.ToInt32(XmlReader.readNodeValue(this.svPath, "标准值//母线电压范围", xpath));
                        int x3 = 48000;
                        if (Math.Abs(x1 - x3) < x2)
                        {
                            this.txt_Guide.Text =  "母线电压正常";
                        }
                        else
                        {
                            this.txt_Guide.Text = "母线电压异常，请停止测试，立即联系研发工程师排查原因！";
                        }
                    }
                }
            }
            catch (Exception es)
            {
                System.Windows.MessageBox.Show(es.ToString());
            }
        }
        //版本核对
        private void versionCompared()
        {
            m_listVersion.Clear();
            txt_Guide.Text = "";
            txt_Guide.AppendText("当前内部版本号为 " +  LanleRia.Parameter.versionArray[0] + "\r\n");
            txt_Guide.AppendText("当前固件版本号为 " +  LanleRia.Parameter.versionArray[1]+ "\r\n");
            txt_Guide.AppendText("当前版本号为 " +  LanleRia.Parameter.HardVision + "\r\n");
            txt_Guide.AppendText("固件匹配参数为 " + LanleRia.Parameter.fwide + "\r\n");
            //(1)固件版本号核对
                string TempR = LanleRia.Parameter.fwide;
                if (TempR != "" && TempR != null)
                {
                    // ok1 holds when fwide's second character is "2" and the firmware version ends
                    // in "1", or the character is "1" and the version ends in "0". && binds
                    // tighter than ||, so the two pairs are tested separately.
                    if (TempR.Substring(1, 1) == "2" && LanleRia.Parameter.versionArray[1].Substring(LanleRia.Parameter.versionArray[1].Length - 1) == "1" || TempR.Substring(1, 1) == "1" && LanleRia.Parameter.versionArray[1].Substring(LanleRia.Parameter.versionArray[1].Length - 1) == "0")
                    {
                        LanleRia.Parameter.ok1 = true;
                    }
                    // ok2 pairs fwide's third character with the version's first: "1" with "1", or
                    // "2" with "5". ok3 pairs fwide's first character with the hardware version:
                    // "1" with "1001", or "2" with "1002". For example, fwide "122", version "5…1"
                    // and hardware "1001" pass all three. An fwide shorter than three characters
                    // makes Substring throw.
                    if ((LanleRia.Parameter.fwide.Substring(2, 1) == "1" && LanleRia.Parameter.versionArray[1].Substring(0, 1) == "1") || (LanleRia.Parameter.fwide.Substring(2, 1) == "2" && LanleRia.Parameter.versionArray[1].Substring(0, 1) == "5"))
                    {
                        LanleRia.Parameter.ok2 = true;
                    }
                    if ((TempR.Substring(0, 1) == "1" && LanleRia.Parameter.HardVision == "1001") || (TempR.Substring(0, 1) == "2" && LanleRia.Parameter.HardVision == "1002"))
                    {
                        LanleRia.Parameter.ok3 = true;
                    }
                    if ((LanleRia.Parameter.ok1 && LanleRia.Parameter.ok2 && LanleRia.Parameter.ok3) != true)
                    {
                        System.Windows.MessageBox.Show("失败，烧录固件版本与固件匹配参数不符！");
                        LanleRia.Parameter.operationSetp = 1;
                        btn_Setp3.IsEnabled = false;
                    }
                    else
                    {
                        txt_Guide.AppendText("通过，烧入固件版本与固件匹配参数一致！" + "\r\n");
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("未检测到固件匹配参数！");
                    LanleRia.Parameter.operationSetp = 1;
                    btn_Setp3.IsEnabled = false;
                }
                // The three flags are shared, so they are cleared after each check and the next
                // comparison starts from false.
                LanleRia.Parameter.ok1 = false;
                LanleRia.Parameter.ok2 = false;
                LanleRia.Parameter.ok3 = false;
            // Encoder index 0 with type 1 or 2 gives "2", index 1 with type 1 or 2 gives "1",
            // index 0 with type 0 gives "6", and index 1 with type 0 gives "5". Any other
            // combination keeps the previous eCodeType.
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
            if (eCodeType != LanleRia.Parameter.sepcialNum)
            {
                System.Windows.MessageBox.Show("初测写入编码器参数:" + eCodeType + " 与当前编码器类型的硬件配置参数:" + LanleRia.Parameter.sepcialNum + " 不匹配！请联系研发确认");
                txt_Guide.AppendText("写入编码器参数:"+ eCodeType + "与当前编码器类型不匹配！" + "\r\n");
                LanleRia.Parameter.operationSetp = 1;
                btn_Setp3.IsEnabled = false;
            }
            else
            {
                txt_Guide.AppendText("通过，写入编码器参数与当前编码器匹配！" + "\r\n");
            }
            txt_Guide.AppendText("当前硬件配置参数：   " + LanleRia.Parameter.sepcialNum + "\r\n");                   
            txt_Guide.AppendText("当前编码器类型为：   " + Select_encodeType.Text + Select_Encoder.Text + "\r\n");
            txt_Guide.AppendText("\r\n");
            txt_Guide.AppendText("\r\n");
            // Creates the serial-number folder if needed and overwrites 初测数据.txt with the guide
            // text. The later steps then append their lines to that file.
            New_folder(reportPath + "\\" ,LanleRia.Parameter.eRobSNo);

        }
        #endregion
        #region 一键切换驱动器
        /// <summary>
        /// An empty serial number shows a prompt and is not stored. Any other text is published and
        /// saved on every change, so each keystroke rewrites xmlpath.
        /// </summary>
        private void txt_SNoChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_SNo.Text.Length == 0)
            {
                System.Windows.MessageBox.Show("请输入关节序列号！", "提示");
                return;
            }
            LanleRia.Parameter.eRobSNo = txt_SNo.Text;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//序列号", this.txt_SNo.Text);
        }
        #endregion
        #region 结束保存外编安装确认按钮点击事件
        #region Assistpage1
        //按钮点击事件
        private void WaitCommand_8011(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                         new Action(
                             delegate
                             {
                                 OpenMottorConfigure();
                                 OpenOsci();

                             }));

        }
        #endregion
        #region Position_For_OurTesting
        /// <summary>
        /// Same window-reuse pattern as OpenPosOurTesting.
        /// </summary>
        public void OpenPosTesting()
        {
            Pos_For_OurTesting Our_Testing = RetrieveData.GetPos_For_OurTesting();
            if (Our_Testing.m_ONOFF == "Close")
            {
                Our_Testing = RetrieveData.GetPos_For_OurTesting();
                Our_Testing.Show();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else if (Our_Testing.m_ONOFF == "first")
            {
                Our_Testing.Show();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else
            {
                Our_Testing.Hide();
                Our_Testing.Show();
            }

        }
        #endregion
        #region AssistPage3
        /// <summary>
        /// Same reuse pattern, for AssistPage3.
        /// </summary>
        public void OpenAPG3()
        {
            AssistPage3 Our_Testing = RetrieveData.GetAssistPage3();
            if (Our_Testing.m_ONOFF == "Close")
            {
                Our_Testing = RetrieveData.GetAssistPage3();
                Our_Testing.Show();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else if (Our_Testing.m_ONOFF == "first")
            {
                Our_Testing.Show();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else
            {
                Our_Testing.Hide();
                Our_Testing.Show();
            }

        }
        #endregion
        #region DataRefresh2
        /// <summary>
        /// Connects the data-refresh window without showing it. When it is in neither the "Close"
        /// nor the "first" state, nothing happens.
        /// </summary>
        public void OpenDFPage()
        {
            DataRefresh Our_Testing = RetrieveData.GetDataRefresh();
            if (Our_Testing.m_ONOFF == "Close")
            {
                Our_Testing = RetrieveData.GetDataRefresh();
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }
            else if (Our_Testing.m_ONOFF == "first")
            {
                Our_Testing.Connect();
                Our_Testing.Axis = "A";
            }

        }
        #endregion
        #endregion
        /// <summary>
        /// Dumps the drive's MAPTABLE. It shows the hidden target box, clears the guide, and starts
        /// the read/append loop at index 0 after 1 s.
        /// </summary>
        private void btn_Test_Click(object sender, RoutedEventArgs e)
        {
            this.txt_Test.Visibility= Visibility.Visible;
            txt_Guide.Clear();
            maptableIndex = 0;
            System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
            waitingTimer.Elapsed += WaitCommand_700;
            waitingTimer.AutoReset = false;
            waitingTimer.Enabled = true;
            waitingTimer.Start();
        }
        /// <summary>
        /// Moves to the next entry and points the uploader at "MAPTABLE[i]" alone, which replaces
        /// the standard command list. The value is collected 50 ms later.
        /// </summary>
        private void WaitCommand_700(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() => {
                maptableIndex++;

                RDMaptable(out m_CommandsList);
                RSMaptable(out m_CommandStringToControl);
                StartUploadingData();
                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval =50, };
                waitingTimer.Elapsed += WaitCommand_701;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));


        }
        /// <summary>
        /// Appends whatever txt_Test holds after the 50 ms wait, then rewrites the file with all
        /// text so far. The loop runs while the index is below 2049, so entries 1 to 2049 are read.
        /// At 2049 it stops, hides the box and reports the path.
        /// </summary>
        private void WaitCommand_701(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                txt_Guide.AppendText(txt_Test.Text + "\r\n");
                txt_Guide.ScrollToEnd();
                if (maptableIndex < 2049)
                {
                    outputData(txt_Guide.Text);
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 50, };
                    waitingTimer.Elapsed += WaitCommand_700;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();

                }
                else
                {
                    outputData(txt_Guide.Text);
                    this.txt_Test.Visibility = Visibility.Hidden;
                    System.Windows.MessageBox.Show("MapTable数据已保存至 " + matablePath + " ！", "提示");
                }

            }));

        }
        /// <summary>
        /// Relative path, so the MapTable file goes under the process's current directory, not the
        /// application base directory.
        /// </summary>
        string matablePath = ".\\CyleZoDriver\\testData\\MapTable数据.txt";
        /// <summary>
        /// Overwrites the file each call. The dump rewrites the full accumulated text every time.
        /// </summary>
        private void outputData(string info)
        {
            //创建文本文件
            using (StreamWriter resultWriter = new StreamWriter(matablePath))
            {
                resultWriter.Write(info);
            }


        }

        #region 步骤提示框更新
        /// <summary>
        /// Replaces the guide text with the values of the XML elements named by setp, for example
        /// "步骤7". They are read from the text-box config file through GetElements in dictionary
        /// order.
        /// </summary>
        private void tipsShow(string setp)
        {
            
            txt_Guide.Text = "";
            XDocument txbxml = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\文本框配置文件.xml"));
            Dictionary<string, string> dic1 = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(txbxml.Root.Elements(setp), dic1, "Left");
            foreach (var kvp in dic1)
            {
                this.txt_Guide.AppendText(kvp.Value + "\r\n");
            }
            dic1.Clear();
        }
        #endregion
        #region 读取并解析下拉框配置文件
        /// <summary>
        /// Fills each list from the matching element group of the drop-down config file. The shared
        /// dictionary is cleared between groups so values do not carry over.
        /// </summary>
        private void readSelectXML()
        {
            s_Client.Clear();
            s_Axis.Clear();
            s_Motor.Clear();
            s_Model.Clear();
            s_Ratio.Clear();
            s_Multi.Clear();
            s_Mount.Clear();
            XDocument txbxml = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\下拉框配置文件.xml"));
            Dictionary<string, string> dic2 = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(txbxml.Root.Elements("Client"), dic2, "Left");
            foreach (var kvp in dic2)
            {
                s_Client.Add(kvp.Value);
            }
            dic2.Clear();
            MotionGeneralServices.GetElements(txbxml.Root.Elements("Motor"), dic2, "Left");
            foreach (var kvp in dic2)
            {
               s_Motor.Add(kvp.Value);
            }
            dic2.Clear();
            MotionGeneralServices.GetElements(txbxml.Root.Elements("Axis"), dic2, "Left");
            foreach (var kvp in dic2)
            {
               s_Axis.Add(kvp.Value);
            }
            dic2.Clear();
            MotionGeneralServices.GetElements(txbxml.Root.Elements("Model"), dic2, "Left");
            foreach (var kvp in dic2)
            {
                s_Model.Add(kvp.Value);
            }
            dic2.Clear();
            MotionGeneralServices.GetElements(txbxml.Root.Elements("Ratio"), dic2, "Left");
            foreach (var kvp in dic2)
            {
                s_Ratio.Add(kvp.Value);
            }
            dic2.Clear();
            MotionGeneralServices.GetElements(txbxml.Root.Elements("Multi"), dic2, "Left");
            foreach (var kvp in dic2)
            {
                s_Multi.Add(kvp.Value);
            }
            dic2.Clear();
            MotionGeneralServices.GetElements(txbxml.Root.Elements("Mount"), dic2, "Left");
            foreach (var kvp in dic2)
            {
                s_Mount.Add(kvp.Value);
            }
        }
        /// <summary>
        /// Binds the lists filled by readSelectXML. It must run before autoChoice sets indices.
        /// </summary>
        private void iniSelect()
        {
            this.Select_User.ItemsSource = s_Client;
            this.Select_motor.ItemsSource = s_Motor;
            this.Select_axis.ItemsSource = s_Axis;
            this.Select_model.ItemsSource = s_Model;
            this.Select_gearation.ItemsSource = s_Ratio;
            this.Select_encoderType.ItemsSource = s_Multi;
            Select_Mount.ItemsSource = s_Mount;
        }
        #endregion

        #region 自动对比-新
        private void txt_Speed_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
        private void txt_Acc_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
        private void txt_Dec_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
        private void txt_Wait_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
        /// <summary>
        /// Sends Speed, Accel, Decel and RptWait as one batch, with the speed taken from txt_Speed,
        /// not from the argument. That is why callers write txt_Speed first. With axis "A" and
        /// txt_Speed "131072", the first message is "ASpeed=131072\r". It then queries the motion
        /// state, selects continuous mode, enables the motor and begins.
        /// </summary>
        public void ContinuousRelative(int Speed)
        {
            //将连续移动指令列表打包发送
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=" + this.txt_Speed.Text + "\r");
            m_MessagesList.Add(m_Axis + "Accel=" + this.txt_Acc.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + this.txt_Dec.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + this.txt_Wait.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
              m_MotionGeneralServices.GetMotionStat(m_Axis); //发送读取运动状态命令
              m_MotionGeneralServices.SetMotionMode(m_Axis, MoveTypeEnum.Continuous);//设定模组种类及驱动方式
              m_MotionGeneralServices.MotorOn(m_Axis);//允许通信驱动
              m_MotionGeneralServices.Begin(m_Axis);//开始运动指令
           
        }
        /// <summary>
        /// Like ContinuousRelative, but it first sets the relative target from direction, then
        /// selects round-trip or profiled-relative mode according to roundtrip.
        /// </summary>
        public void Relative(int direction, bool roundtrip)
        {
            //将连续移动指令列表打包发送
            m_CommandListSender = new CommandListSender();
            m_MotionGeneralServices.SetRelTrgt(m_Axis, direction);
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=" + this.txt_Speed.Text + "\r");
            m_MessagesList.Add(m_Axis + "Accel=" + this.txt_Acc.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + this.txt_Dec.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + this.txt_Wait.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
           
            if (roundtrip == true)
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
        #endregion
        //关节校准
        private void eRobAdjust()
        {

            txt_Guide.Clear();
            btn_Test.IsEnabled = false;
            //测试用指令

            LanleRia.Parameter.autoSetOK = true;
            LanleRia.Parameter.tflag = "";
            LanleRia.Parameter.AVGList.Clear();
            LanleRia.Parameter.adjustNum = "";
            LanleRia.Parameter.tflag = "关节校准";
            // Each parameter write sets the shared name and value first and then calls
            // WRParameter, so every pair must be set just before its call. Zeroing MAPTYPE,
            // GEARDEFOFF and DEFOFFMOTOR starts the measurement from a clean state.
            if (TBOX_P1.Text == "0" && TBOX_P3.Text.Length > 0)
            {
                LanleRia.Parameter.pNameTest = "MAPTYPE";
            LanleRia.Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                txt_Guide.AppendText("写入指令：MAPTYPE=0" + "\n");
                LanleRia.Parameter.pNameTest = "GEARDEFOFF";
                LanleRia.Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                txt_Guide.AppendText("写入指令：GEARDEFOFF=0" + "\n");
                LanleRia.Parameter.pNameTest = "DEFOFFMOTOR";
                LanleRia.Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                txt_Guide.AppendText("写入指令：DEFOFFMOTOR=0" + "\n");
                txt_Speed.Text = "131072";
                ContinuousRelative(131072);
                txt_Guide.AppendText("电机正转,速度1转/s(131072)" + "\n");
                txt_Guide.ScrollToEnd();
                RDParameterTest(out m_CommandsList);
                RSParameterTest(out m_CommandStringToControl);
                StartUploadingData();


                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                waitingTimer.Elapsed += WaitCommand_1;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
                System.Timers.Timer waitingTimer2 = new System.Timers.Timer { Interval = 2000, };
                waitingTimer2.Elapsed += WaitCommand_2;
                waitingTimer2.AutoReset = false;
                waitingTimer2.Enabled = true;
                waitingTimer2.Start();
                System.Timers.Timer waitingTimer3 = new System.Timers.Timer { Interval = 3000, };
                waitingTimer3.Elapsed += WaitCommand_3;
                waitingTimer3.AutoReset = false;
                waitingTimer3.Enabled = true;
                waitingTimer3.Start();
                System.Timers.Timer waitingTimer4 = new System.Timers.Timer { Interval = 5000, };
                waitingTimer4.Elapsed += WaitCommand_4;
                waitingTimer4.AutoReset = false;
                waitingTimer4.Enabled = true;
                waitingTimer4.Start();
                // The final stage waits delayTime + 15 seconds. For delayTime "10" it fires at
                // 25000 ms. A non-numeric delayTime makes int.Parse throw.
                System.Timers.Timer waitingTimer5 = new System.Timers.Timer { Interval = (int.Parse(LanleRia.Parameter.delayTime) + 15) * 1000, };
                waitingTimer5.Elapsed += WaitCommand_5;
                waitingTimer5.AutoReset = false;
                waitingTimer5.Enabled = true;
                waitingTimer5.Start();
            }
            else
            {
                System.Windows.MessageBox.Show("请取消全闭环控制，再点击关节校准！");
            }
        }
        /// <summary>
        /// After 1 s it logs the GEARDEFORM value the upload has placed in TBOX_P2.
        /// </summary>
        private void WaitCommand_1(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_P2.IsEnabled = true;
                txt_Guide.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                txt_Guide.ScrollToEnd();
            }));
        }
        /// <summary>
        /// Writes the measured GEARDEFORM back as GEARDEFOFF. ?? only guards against a null Text.
        /// </summary>
        private void WaitCommand_2(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_P2.IsEnabled = true;
                LanleRia.Parameter.pNameTest = "GEARDEFOFF";
                LanleRia.Parameter.pValueTest = this.TBOX_P2.Text ?? "";
                m_MotionGeneralServices.WRParameter(Axis);
                txt_Guide.AppendText("写入指令：GEARDEFOFF=" + TBOX_P2.Text + "\n");
                txt_Guide.ScrollToEnd();
            }));
        }
        /// <summary>
        /// Reads the deformation parameters again to pick up the value after the write.
        /// </summary>
        private void WaitCommand_3(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_P2.IsEnabled = true;
                RDParameterTest(out m_CommandsList);
                RSParameterTest(out m_CommandStringToControl);
                StartUploadingData();
            }));
        }
        /// <summary>
        /// Logs the new reading, sets MAPTYPE to 100, and reports how long and how far the motor
        /// keeps running. For example, delayTime "100" gives 115000 ms and 115 × 131072 = 15073280
        /// counts.
        /// </summary>
        private void WaitCommand_4(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_P2.IsEnabled = true;
                txt_Guide.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                LanleRia.Parameter.pNameTest = "MAPTYPE";
                LanleRia.Parameter.pValueTest = "100";
                m_MotionGeneralServices.WRParameter(Axis);
                txt_Guide.AppendText("写入指令：MAPTYPE=100" + "\n");
                txt_Guide.AppendText("电机保持运动时长：" + ((int.Parse(LanleRia.Parameter.delayTime) + 15) * 1000).ToString() + "ms" + "\n");
                txt_Guide.AppendText("电机运动距离：" + ((int.Parse(LanleRia.Parameter.delayTime) + 15) * 131072).ToString() + "cnt" + "\n");
                txt_Guide.ScrollToEnd();
            }));
        }
        /// <summary>
        /// Ends the timed run with MAPTYPE 0 and the motor off, then arms the 3 s stage that starts
        /// the capture runs.
        /// </summary>
        private void WaitCommand_5(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_P2.IsEnabled = true;
                LanleRia.Parameter.pNameTest = "MAPTYPE";
                LanleRia.Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                txt_Guide.AppendText("写入指令：MAPTYPE=0" + "\n");
                m_MotionGeneralServices.MotorOff(Axis);
                txt_Guide.AppendText("电机停止，校准进行中，请勿操作！" + "\n");
                txt_Guide.ScrollToEnd();
                System.Timers.Timer waitingTimer6 = new System.Timers.Timer { Interval = 3000, };
                waitingTimer6.Elapsed += WaitCommand_6;
                waitingTimer6.AutoReset = false;
                waitingTimer6.Enabled = true;
                waitingTimer6.Start();
            }));
        }
        /// <summary>
        /// Sets MAPTYPE to 10, runs forward at 131072, and starts the forward capture through
        /// meshingTest.
        /// </summary>
        private void WaitCommand_6(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_P2.IsEnabled = true;
               LanleRia.Parameter.pNameTest = "MAPTYPE";
                LanleRia.Parameter.pValueTest = "10";
                m_MotionGeneralServices.WRParameter(Axis);
                txt_Guide.AppendText("写入指令：MAPTYPE=10" + "\n");


                txt_Speed.Text = "131072";
                ContinuousRelative(Int32.Parse(txt_Speed.Text));
                txt_Guide.AppendText("电机正转,速度1转/s(131072)" + "\n");
                txt_Guide.ScrollToEnd();
                meshingTest();
            }));
        }
        /// <summary>
        /// Tags the capture as forward (adjustNum "1"), so the next nextFunTriger sends nextFun
        /// into next1. The scope opens 1 s later on a pool thread.
        /// </summary>
        private void meshingTest()
        {
            LanleRia.Parameter.adjustNum = "1";
            LanleRia.Parameter.forceOrder[0] = true;
            txt_Guide.AppendText("正转负载端1圈并打开示波器采集Deformmotor图像" + "\n");
            txt_Guide.ScrollToEnd();

            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(1000);
                LanleRia.Parameter.gLockNum = 0;
                LanleRia.Parameter.autoOsciStatus = true;
                OpenOsci();
                lockInfoS[0] = false;
            });
        }
        /// <summary>
        /// Called from the polling loop on the UI thread when the oscilloscope side raises
        /// nextFunTriger. adjustNum "1" leads to next1, which sets "2" only 2 s later. So within
        /// one call only the first branch runs, and the following trigger goes to next2.
        /// </summary>
        private void nextFun()

        {
            lock (obj)

            {

            if (LanleRia.Parameter.adjustNum == "1")
            {
                    next1();

            }
            if (LanleRia.Parameter.adjustNum == "2")
            {
                next2();

            }
            }
        }
        /// <summary>
        /// Opens the reverse capture only when no OpenOsci has run since WaitCommand_6002 cleared
        /// LockOpenAgain, so the reverse capture window is opened once.
        /// </summary>
        private void  WaitCommand_10(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
            if (LanleRia.Parameter.LockOpenAgain == false)
            {
                LanleRia.Parameter.gLockNum = 0;
                LanleRia.Parameter.autoOsciStatus = true;
                OpenOsci();
                lockInfoS[0] = false;
            }
        }));
        }
        /// <summary>
        /// Reverses the motor. The speed is written to txt_Speed first because ContinuousRelative
        /// reads it there. lockS[1] is set, the reverse line is logged once (lockInfoS[0]), and the
        /// reverse tagging is armed 2 s later.
        /// </summary>
        public void next1()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                
                   LanleRia.Parameter.lockS[1]= true;
            txt_Speed.Text = "-131072";
            ContinuousRelative(Int32.Parse(txt_Speed.Text));
            if (lockInfoS[0] == false) { lockInfo(); }
            
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2000, };
                    waitingTimer.Elapsed += WaitCommand_6002;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                     }));
        }
        /// <summary>
        /// Sets slot 0 so the reverse-capture line is printed only once per run.
        /// </summary>
        private void lockInfo()
        {
            lockInfoS[0] = true;
            txt_Guide.AppendText("反转负载端1圈并打开示波器采集Deformmotor图像" + "\n");
            txt_Guide.ScrollToEnd();
        }
        private void WaitCommand_6001(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                ContinuousRelative(-131072);
                txt_Guide.AppendText("反转负载端1圈并打开示波器采集Deformmotor图像" + "\n");
                txt_Guide.ScrollToEnd();
                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2000, };
                waitingTimer.Elapsed += WaitCommand_6002;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));
        }
        /// <summary>
        /// Tags the next capture as reverse (adjustNum "2"), so the following trigger goes to
        /// next2.
        /// </summary>
        private void WaitCommand_6002(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                LanleRia.Parameter.adjustNum = "2";
                LanleRia.Parameter.forceOrder[1] = true;
                // The forward leg is done: WaitCommand_10 opens the reverse capture once.
                LanleRia.Parameter.LockOpenAgain = false;
     
                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                waitingTimer.Elapsed += WaitCommand_10;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));


          
        }
        /// <summary>
        /// Backlash is the truncated |first − last| of the captured averages. For example, 12.7 and
        /// −3.4 give 16.1, stored as 16. AVGList must not be empty, because First throws. During
        /// step 15 the line is also appended to the report.
        /// </summary>
        public void next2()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                LanleRia.Parameter.lockS[0] = true;
                interval = (int)Math.Abs(LanleRia.Parameter.AVGList.First() - LanleRia.Parameter.AVGList.Last());
                txt_Guide.AppendText("齿隙=|" + Math.Round(LanleRia.Parameter.AVGList.First(), 2) + "-" + Math.Round(LanleRia.Parameter.AVGList.Last(), 2) +"|="+ interval.ToString() + "\n");
                txt_Guide.ScrollToEnd();
                if (LanleRia.Parameter.operationSetp == 15)
                {
                    try
                    {
                        System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "齿隙=|" + Math.Round(LanleRia.Parameter.AVGList.First(), 2) + "-" + Math.Round(LanleRia.Parameter.AVGList.Last(), 2) + "|=" + interval.ToString() + "\n");
                    }
                    catch (Exception exm)
                    {
                        System.Windows.Forms.MessageBox.Show(exm.Message);
                    }
                }
                LanleRia.Parameter.isError = false;
                // The line just appended contains "齿隙", so this branch is taken right after the
                // append. The recursive else branch runs only when the guide text does not hold
                // that line. mst picks the DEFOFFMOTOR write (calibration) or a direct stop
                // (backlash test).
                if (txt_Guide.Text.Contains("齿隙"))
                {
                    if(mst==false)
                    {
                        System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2000, };
                        waitingTimer.Elapsed += WaitCommand_6004;
                        waitingTimer.AutoReset = false;
                        waitingTimer.Enabled = true;
                        waitingTimer.Start();
                    }
                    else
                    {
                        System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2000, };
                        waitingTimer.Elapsed += WaitCommand_9;
                        waitingTimer.AutoReset = false;
                        waitingTimer.Enabled = true;
                        waitingTimer.Start();
                    }
                }
                else
                {
                    next2();
                }
                LanleRia.Parameter.running = false;

                
            }));
        }
        private void WaitCommand_6003(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (txt_Guide.Text.Contains("齿隙") == false)
                {
                    next2();
                }
            }));

        }
        private void lockInfo2()
        {
            lockInfoS[1] = true;
            txt_Guide.AppendText("齿隙=|" + LanleRia.Parameter.AVGList.First() + "-" + LanleRia.Parameter.AVGList.Last() + "|=" + interval.ToString() + "\n");
            txt_Guide.ScrollToEnd();
        }
        /// <summary>
        /// Writes the negated, truncated mean of the captures as DEFOFFMOTOR. For example, averages
        /// 12.7 and −3.4 have mean 4.65, (int) gives 4, and −4 is written. Truncation goes toward
        /// zero. The motor is stopped 1 s later.
        /// </summary>
        private void WaitCommand_6004(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                defoffmotor = -(int)LanleRia.Parameter.AVGList.Average();
                LanleRia.Parameter.pNameTest = "DEFOFFMOTOR";
                LanleRia.Parameter.pValueTest = defoffmotor.ToString();
                m_MotionGeneralServices.WRParameter(Axis);
                txt_Guide.AppendText("写入补偿DEFOFFMOTOR=" + defoffmotor.ToString() + "\n");
                txt_Guide.AppendText("参数保存成功" + "\n");
                txt_Guide.ScrollToEnd();
                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                waitingTimer.Elapsed += WaitCommand_9;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));
        }
        private void lockInfo3()
        {
            lockInfoS[2] = true;
            txt_Guide.AppendText("写入补偿DEFOFFMOTOR=" + defoffmotor.ToString() + "\n");
            txt_Guide.AppendText("参数保存成功" + "\n");
            txt_Guide.ScrollToEnd();
        }
        /// <summary>
        /// Final stage for calibration and backlash: motor off, parameters saved, test button
        /// re-enabled, flags cleared, the window brought forward and a screenshot armed.
        /// </summary>
        private void WaitCommand_9(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_P2.IsEnabled = true;
                m_MotionGeneralServices.MotorOff(Axis);
                txt_Guide.AppendText("电机停止" + "\n");
                txt_Guide.AppendText("结束" + "\n");
                txt_Guide.ScrollToEnd();
                btn_Test.IsEnabled = true;
                m_MotionGeneralServices.Save(Axis);
                mst = false;
                LanleRia.Parameter.lockS[0] = false;
                this.Activate();
                Getpic();
            }));
        }
        private void lockInfo4()
        {
            lockInfoS[3] = true;
            txt_Guide.AppendText("电机停止" + "\n");
            txt_Guide.AppendText("结束" + "\n");
            txt_Guide.ScrollToEnd();
        }
        private void WaitCommand_80003(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                LanleRia.Parameter.operationSetp = 14;
                LanleRia.Parameter.autoTestingSetp = "关节校准";
                XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "关节校准");
                m_MotionGeneralServices.writeCommand(Axis, true);

                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 5000, };
                waitingTimer.Elapsed += WaitCommand_80005;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));
        }
        /// <summary>
        /// Starts the backlash motion 3 s after GearboxBackL has written its parameters.
        /// </summary>
        private void WaitCommand_80004(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                reducedTest();
            }));
        }
        private void WaitCommand_80005(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                InitCommandList(out m_CommandsList);
                InitCommandStringToControl(out m_CommandStringToControl);
                StartUploadingData();
                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                waitingTimer.Elapsed += WaitCommand_80006;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));
        }
        private void WaitCommand_80006(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                eRobAdjust();
            }));
        }
        /// <summary>
        /// Keeps Geardeform in step with TBOX_P2. Empty text counts as 0, and other non-numeric
        /// text makes int.Parse throw.
        /// </summary>
        private void TBOX_P2_Changed(object sender, TextChangedEventArgs e)
        {
            if (TBOX_P2.Text == "")
            {
                Geardeform = 0;
            }
            else
            {
                Geardeform = int.Parse(TBOX_P2.Text);
            }
        }
        /// <summary>
        /// The box bound to GearRatio also supplies the calibration hold time in seconds, through
        /// delayTime.
        /// </summary>
        private void TBOX_P3_Changed(object sender, TextChangedEventArgs e)
        {
            LanleRia.Parameter.delayTime = TBOX_P3.Text;
        }
        private void TBOX_P4_Changed(object sender, TextChangedEventArgs e)
        {
           TBOX_P4.Text = TBOX_P4.Text;
        }
        private void TBOX_P5_Changed(object sender, TextChangedEventArgs e)
        {

        }
        private void TBOX_P6_Changed(object sender, TextChangedEventArgs e)
        {
            TBOX_P6.Text = TBOX_P6.Text;
        }
        #endregion
        #region 窗口功能
        #region 驱动器选择及控件设定
        /// <summary>
        /// Re-lays out the step buttons for the chosen driver type and saves the choice. Index 0
        /// clears encoderMode and any other index sets it.
        /// </summary>
        private void Select_Encoder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_encoder = this.Select_Encoder.SelectedIndex;
            buttonHidden();
            buttonProperty(m_encoder);
            XmlWriter.writeNodeValue(xmlpath, "初测界面//驱动器", this.Select_Encoder.SelectedIndex.ToString());
            if (m_encoder == 0)
            {
                //(1) 驱动器类型的设定
                LanleRia.Parameter.encoderMode = false;
            }
            else
            {
                LanleRia.Parameter.encoderMode = true;
            }
        }
        //参数栏赋值
        private void buttonProperty(int Mode)
        {
            System.Xml.XmlNodeList tList;
            if (Mode == 0)
            {
                XmlReader.AddTestitem(m_Path, out tList);
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//双读头步骤", (tList.Count+1).ToString());
                Hashtable hst1 = new Hashtable();
                hst1.Add("btn1", btn_Setp1);
                hst1.Add("btn2", btn_Setp2);
                hst1.Add("btn3", btn_Setp3);
                hst1.Add("btn4", btn_Setp4);
                hst1.Add("btn5", btn_Tips);
                hst1.Add("btn6", btn_Setp13);
                hst1.Add("btn7", btn_Setp14);
                hst1.Add("btn8", btn_Setp15);
                hst1.Add("btn9", btn_Setp16);
                hst1.Add("btn10", btn_Setp17);
                hst1.Add("btn11", btn_Setp18);
                hst1.Add("btn12", btn_Calibration);
                hst1.Add("btn13", btn_Setp19);
                hst1.Add("btn14", btn_Setp20);
                hst1.Add("btn15", btn_Setp21);
                hst1.Add("btn16", btn_Setp22);
                hst1.Add("btn17", btn_Setp23);
                hst1.Add("btn18", btn_Setp24);
                hst1.Add("btn19", btn_Setp25);
                hst1.Add("btn20", btn_Setp26);
                hst1.Add("btn21", btn_Setp27);
                hst1.Add("btn22", btn_Setp28);
                // Six slots per row, alternating direction. Row 1 runs left to right at y 106, and
                // slot 7 (x 1102, y 169) starts row 2 from the right. The arrays must have at
                // least as many entries as buttons, because x[i − 1] is indexed directly.
                double[] x = { 33, 246, 462, 677, 890, 1102, 1102, 890, 677, 462, 246, 33, 32, 246, 462, 677, 890, 1102, 1102, 890, 677, 462 };//X轴换行座标
                double[] y = { 106, 106, 106, 106, 106, 106, 169, 169, 169, 169, 169, 169, 234, 234, 234, 234, 234, 234, 295, 295, 295, 295 };//Y轴换行座标
                for (int i = 1; i <= hst1.Count; i++)
                {
                    Button hstbtn1 = (Button)hst1["btn" + i.ToString()];
                    
                   // A button with no matching node throws when tList is indexed. The exception is
                   // swallowed, and the button keeps its previous caption.
                   try
                    {
                        hstbtn1.Content = tList[i - 1].Name;//文件路径名用于测试项路径匹配

                    }
                    catch
                    {

                    }
                    hstbtn1.Visibility = Visibility.Visible;
                    hstbtn1.SetValue(Canvas.LeftProperty, x[i - 1]);
                    hstbtn1.SetValue(Canvas.TopProperty, y[i - 1]);
                }
                btn_Tips.Visibility = Visibility.Visible;
                //写入步骤屏蔽攻略
                arrowLeft1_Copy13.Visibility = Visibility.Hidden;
                // Hides the buttons and arrows beyond the configured number of tests.
                this.m_HiddenButton(tList.Count);
            }
            else
            {
                XmlReader.AddTestitem(s_Path, out tList);
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//单读头步骤", tList.Count.ToString());
                Hashtable hst1 = new Hashtable();
                hst1.Add("btn1", btn_Setp1);
                hst1.Add("btn2", btn_Setp2);
                hst1.Add("btn3", btn_Setp3);
                hst1.Add("btn4", btn_Setp4);
                hst1.Add("btn5", btn_Setp5);
                hst1.Add("btn6", btn_Setp6);
                hst1.Add("btn7", btn_Setp13);
                hst1.Add("btn8", btn_Setp14);
                hst1.Add("btn9", btn_Setp15);
                hst1.Add("btn10", btn_Setp16);
                hst1.Add("btn11", btn_Setp17);
                hst1.Add("btn12", btn_Setp18);
                hst1.Add("btn13", btn_Calibration);
                hst1.Add("btn14", btn_Setp19);
                hst1.Add("btn15", btn_Setp20);
                hst1.Add("btn16", btn_Setp21);
                hst1.Add("btn17", btn_Setp22);
                hst1.Add("btn18", btn_Setp23);
                hst1.Add("btn19", btn_Setp24);
                hst1.Add("btn20", btn_Setp25);
                hst1.Add("btn21", btn_Setp26);
                hst1.Add("btn22", btn_Setp27);
                hst1.Add("btn23", btn_Setp28);
                double[] x = { 33, 246, 462, 677, 890, 1102, 1102, 890, 677, 462, 246, 33, 32, 246, 462, 677, 890, 1102, 1102, 890, 677, 462, 246 };//X轴换行座标
                double[] y = { 106, 106, 106, 106, 106, 106, 169, 169, 169, 169, 169, 169, 232, 232, 232, 232, 232, 232, 295, 295, 295, 295, 295 };//Y轴换行座标
                for (int i = 1; i <= hst1.Count; i++)
                {
                    Button hstbtn1 = (Button)hst1["btn" + i.ToString()];
                    
                    try
                    {
                        // Same captioning as the dual-head branch. Buttons beyond the item count
                        // keep their old caption until s_HiddenButton hides them.
                        hstbtn1.Content = tList[i - 1].Name;//文件路径名用于测试项路径匹配

                    }
                    catch
                    {

                    }
                    hstbtn1.Visibility = Visibility.Visible;
                    hstbtn1.SetValue(Canvas.LeftProperty, x[i - 1]);
                    hstbtn1.SetValue(Canvas.TopProperty, y[i - 1]);
                }
                btn_Tips.Visibility = Visibility.Hidden;
                //写入步骤屏蔽攻略
                arrowLeft1_Copy13.Visibility = Visibility.Visible;
                this.s_HiddenButton(tList.Count);
            }
        }
        /// <summary>
        /// Walks Bind's 23-entry hst1 table. Arrows from TestNum up to 22 and buttons above TestNum
        /// are hidden. For example, TestNum 20 hides arrows 20 to 22 and buttons 21 to 23.
        /// </summary>
        private void s_HiddenButton(int TestNum)

        {

            for (int m = 1; m <= hst1.Count; m++)

            {

                if (m >= TestNum && m <= hst3.Count)

                {

                    Image image1 = (Image)hst3["Image" + m.ToString()];

                    try

                    {

                        image1.Visibility = Visibility.Hidden;

                    }

                    catch (Exception)

                    {



                    }



                }

                if (m > TestNum)

                {

                    ((Button)hst1["btn" + m.ToString()]).Visibility = Visibility.Hidden;

                }

            }

        }

        /// <summary>
        /// Same rule on the 22-entry hst2 table. For example, TestNum 18 hides arrows 18 to 22 and
        /// buttons 19 to 22.
        /// </summary>
        private void m_HiddenButton(int TestNum)

        {

            for (int m = 1; m <= hst2.Count; m++)

            {

                if (m >= TestNum && m <= hst3.Count)

                {

                    ((Image)hst3["Image" + m.ToString()]).Visibility = Visibility.Hidden;

                }

                if (m > TestNum)

                {

                    ((Button)hst2["btn" + m.ToString()]).Visibility = Visibility.Hidden;

                }

            }

        }

        #endregion
        #endregion
        //自动对比——齿隙测试
        private  void reducedTest()
        {
            if (teskend)
            {
                teskend = false;
                return;
            }
            LanleRia.Parameter.tflag = "";
            LanleRia.Parameter.AVGList.Clear();
            LanleRia.Parameter.autoSetOK = true;
            txt_Guide.Clear();
            mst = true;
            LanleRia.Parameter.tflag = "齿隙测试";
            txt_Speed.Text = "131072";
            ContinuousRelative(Int32.Parse(txt_Speed.Text));
            txt_Guide.AppendText("电机正转,速度1转/s(131072)" + "\n");
            txt_Guide.ScrollToEnd();
            System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2000, };
            waitingTimer.Elapsed += WaitCommand_1203;
            waitingTimer.AutoReset = false;
            waitingTimer.Enabled = true;
            waitingTimer.Start();
        }
        #region WaitCommand_Testing
        /// <summary>
        /// Brake-test continuation: it reads the bound values, then starts the motion 4 s later.
        /// </summary>
        private void WaitCommand_11(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                StartUploadingData();
                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 4000, };
                waitingTimer.Elapsed += WaitCommand_1015;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }));
        }
        /// <summary>
        /// Starts motion at the speed in txt_Speed. If a brake test is active
        /// (OscilloscopeStatus[3] or [4]), it begins stepping through the hold-voltage list 1 s
        /// later.
        /// </summary>
        private void WaitCommand_1015(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    ContinuousRelative(Int32.Parse(txt_Speed.Text));

                    if (LanleRia.Parameter.OscilloscopeStatus[3] || LanleRia.Parameter.OscilloscopeStatus[4])
                    {
                        System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 1000, };
                        waitingTimer.Elapsed += WaitCommand_2000;
                        waitingTimer.AutoReset = false;
                        waitingTimer.Enabled = true;
                        waitingTimer.Start();
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "提示");
                }

            }));
        }
        private void WaitCommand_1013(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
                m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
                m_MotionGeneralServices.MotorOff("A");
            }));
        }
        private void WaitCommand_1014(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "恢复保持电压");
                m_MotionGeneralServices.writeCommand(Axis, false);
            }));
        }
        /// <summary>
        /// Sends one list entry and re-arms itself after 2 ms while testLnumber is below the list
        /// length, then increments testLnumber. With 3 entries and a start at 0: calls at 0, 1 and
        /// 2 send and re-arm, and the third leaves testLnumber at 3, equal to the count. That arms
        /// WaitCommand_2001 5 s later and stops the re-arming.
        /// </summary>
        private void WaitCommand_2000(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (LanleRia.Parameter.testLnumber < LanleRia.Parameter.AtestList.Count)
                {
                    m_MotionGeneralServices.writeCommandTest("A");
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 2, };
                    waitingTimer.Elapsed += WaitCommand_2000;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                }
                LanleRia.Parameter.testLnumber++;

                if (LanleRia.Parameter.testLnumber == LanleRia.Parameter.AtestList.Count)
                {
                    System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 5000, };
                    waitingTimer.Elapsed += WaitCommand_2001;
                    waitingTimer.AutoReset = false;
                    waitingTimer.Enabled = true;
                    waitingTimer.Start();
                }
            }));
        }
        /// <summary>
        /// Stops the motor and sends the closing test command. It runs directly on the timer
        /// thread.
        /// </summary>
        private void WaitCommand_2001(Object sender, System.Timers.ElapsedEventArgs e)//1015二次调用
        {
            m_MotionGeneralServices.MotorOff("A");

            m_MotionGeneralServices.writeCommandTest3("A");

        }
        #endregion
        #region moveMode1
        /// <summary>
        /// Marshals to the UI thread because the step tasks call it after sleeping. A speed that
        /// cannot be parsed is shown in a message box and no motion starts.
        /// </summary>
        private void moveMode1()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    ContinuousRelative(Int32.Parse(txt_Speed.Text));
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "提示");
                }
            }));
        }
        #endregion
        /// <summary>
        /// Advances the lock state by two. For example, after step 4, buttonLock(6) turns buttons 1
        /// to 6 green and enables btn_Setp13, the next button in the dual-head layout. The routine
        /// is chosen from btn_Tips' caption. step itself does not change.
        /// </summary>
        private void btn_Tips_Click(object sender, RoutedEventArgs e)
        {
            buttonLock(step + 2);
            Comply_Test(this.btn_Tips.Content.ToString());
        }
        //触发动作的按钮
        //Step3-5 600RPM刹车电机电流动作
        private void btn_TTest2_Click(object sender, RoutedEventArgs e)
        {
            txt_Guide.Clear();//清空文本框内容
            LanleRia.Parameter.gLockNum = 0;//恢复默认状态值
            LanleRia.Parameter.autoTestingSetp = "300RPM刹车电机电流";
            int Measch = 40;
            int temp = 0;
            LanleRia.Parameter.testLnumber = 0;
            LanleRia.Parameter.AtestList.Clear();
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "写入初始化参数");
            foreach (var kvp in LanleRia.Parameter.xmlDic)
            {
                if (kvp.Key == "BreakVoltL")
                {
                    Measch = Convert.ToInt32(kvp.Value) * 100 / 65535;
                }

            }
            for (int i = Measch; i >= 0; i--)
            {
                temp = i * 65535 / 100;
                LanleRia.Parameter.AtestList.Add(temp.ToString());
            }
            m_MotionGeneralServices.writeCommandTest("A");
            LanleRia.Parameter.OscilloscopeStatus[4] = true;
           
           
            LanleRia.Parameter.autoSetOK = true;
            OpenOsci();
            System.Timers.Timer waitingTimer3 = new System.Timers.Timer { Interval = 6000, };
            waitingTimer3.Elapsed += WaitCommand_11;
            waitingTimer3.AutoReset = false;
            waitingTimer3.Enabled = true;
            waitingTimer3.Start();

        }
        #region 可舍弃，但ENB是个问题。感觉600差不多
        //Step3-6 Moff1200RPM电机电流动作
        private void btn_Setp26_Click(object sender, RoutedEventArgs e)
        {
            
            step = 21;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp26.Content.ToString());
        }
        #endregion
        #region btn_Click_WriteSNO
        /// <summary>
        /// Appends the current serial number to the session list and writes the whole list to the
        /// chosen file, one per line, in the system default encoding. Cancelling the dialog writes
        /// nothing.
        /// </summary>
        private void WriteSNO_Click(object sender, RoutedEventArgs e)
        {
            txt.Add(txt_SNo.Text);
            sf.Title = "Save SNO Files";
            sf.DefaultExt = "txt";
            sf.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            sf.FilterIndex = 1;
            sf.RestoreDirectory = true;

            if ((bool)sf.ShowDialog())
            {
                using (FileStream fs = new FileStream(sf.FileName, FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default))
                    {
                        for (int j = 0; j < txt.Count; j++)
                        {
                            sw.WriteLine(txt[j]);
                        }
                    }
                }
            }
        }
        #endregion
        #region btn_Setp5-3_WriteParameters_test
        /// <summary>
        /// Opens the parameter-write window after clearing the guide. A "Close" state fetches a
        /// fresh instance. In any other state than "Close" or "first", nothing is shown.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            txt_Guide.Clear();
            if (m_WriteParameters_test.m_ONOFF == "Close")
            {
                m_WriteParameters_test = RetrieveData.GetWrite_test();
                m_WriteParameters_test.Show();
                m_WriteParameters_test.Connect();
            }
            else if (m_WriteParameters_test.m_ONOFF == "first")
            {
                m_WriteParameters_test.Show();
                m_WriteParameters_test.Connect();
            }
            
        }
        #endregion
        #region 新增
        /// <summary>
        /// Splits "description;type;data". The type must parse as a MessageTypes name, and
        /// everything after the second ';' is the data, further semicolons included. Null or empty
        /// input, a missing separator or an unknown type gives null, and an unknown type is also
        /// logged to the communication list.
        /// </summary>
        private LanleRia.MessageData ParssMessage(string message)
        {
            if (message == null || message == "")
            {
                return null;
            }
            LanleRia.MessageData _tCommunicationMsgData = new LanleRia.MessageData();
            int _iIndex = 0;
            _iIndex = message.IndexOf(";");
            if (_iIndex < 0)
            {
                return null;
            }
            _tCommunicationMsgData.m_ConnectionDataDescription = message.Substring(0, _iIndex);
            message = message.Substring(_iIndex + 1);
            _iIndex = message.IndexOf(";");
            if (_iIndex < 0)
            {
                return null;
            }
            string _tMessageDataType = message.Substring(0, _iIndex);//找到讯息类型
            try
            {
                _tCommunicationMsgData.m_MessageTypes =
                    (LanleRia.MessageTypes)Enum.Parse(typeof(LanleRia.MessageTypes), _tMessageDataType);
            }
            catch (Exception ex)
            {
                CommunicationMessageUserControl.Instance.AddTextToList
                ("Invalid Message From Controller - " + message + " - " + ex.Message);
                return null;
            }
            message = message.Substring(_iIndex + 1);
            _tCommunicationMsgData.m_MessageData = message;       
            return _tCommunicationMsgData;
        }
        #endregion

        #region RegisterCommunicatorEvent/MsgReceivEventHandler
        /// <summary>
        /// A received message goes to MsgReceivEventHandler. A reply to a sent message containing
        /// "RESET" in any case also raises ResetAnswered. A timeout clears the in-process flag.
        /// </summary>
        private  void RegisterCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            CommunicatorEventArgs.EventType _tEventType = e.TheEventType;
            switch (_tEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    {
                        MsgReceivEventHandler(e.MessageFromController);
                        if (e.MessageSend.ToUpper().Contains("RESET"))
                        {
                            if (ResetAnswered != null)
                                ResetAnswered(this, new FenreRelSimpleEventArgs());
                        }
                    }
                    break;
                case CommunicatorEventArgs.EventType.Timeout:
                    {
                        m_IsInProcess = false;
                    }
                    break;
            }

        }
        private  void MsgReceivEventHandler(string message)
        {
           }
        #endregion
        /// <summary>
        /// The mount text becomes a config-path segment and the shared m_Encoder value, and its
        /// index is saved.
        /// </summary>
        private void Select_Mount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string str = Select_Mount.SelectedItem.ToString();
            MountType = str.Substring(str.LastIndexOf(':') + 1).Trim();//匹配内容
            setDocumentPath();
            LanleRia.Parameter.m_Encoder = MountType;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//正反装", this.Select_Mount.SelectedIndex.ToString());
        }
        #region Addtext
        /// <summary>
        /// Lets other windows append to the guide box and keep its latest line in view. It must be
        /// called on the UI thread.
        /// </summary>
        public void Addtext(string Message)
        {
            txt_Guide.AppendText(Message);//将明细数据放置于文本框
            txt_Guide.ScrollToEnd();

        }
        #endregion

        private void Select_encodeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// File.Exists is false for a directory path, so CreateDirectory runs on every call. It
        /// returns without error when the folder already exists. The guide text is then written as
        /// that folder's report.
        /// </summary>
        public void New_folder(string root_path = "", string folders_name = "")
        {
            if (!System.IO.File.Exists(root_path + folders_name))
            {
                //判断目标目录是否存在如果不存在则新建

                Directory.CreateDirectory(root_path + folders_name);

            }
            outputData2(txt_Guide.Text, root_path + folders_name);
        }
        /// <summary>
        /// Creates or overwrites 初测数据.txt in the folder. The AppendAllText calls in the step
        /// routines add to this file afterwards.
        /// </summary>
        private void outputData2(string info, string path)
        {
            //创建文本文件
            path = path + "\\初测数据.txt";
            using (StreamWriter resultWriter = new StreamWriter(path))
            {
                resultWriter.Write(info);
            }


        }

        #region torqueTest
        private void ContinuousRelative2()
        {
            //将连续移动指令列表打包发送
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=-5566" + "\r");
            m_MessagesList.Add(m_Axis + "Accel=" + this.txt_Acc.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + this.txt_Dec.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + this.txt_Wait.Text + "\r");
            m_MotionGeneralServices.GetMotionStat(m_Axis); //发送读取运动状态命令
            m_MotionGeneralServices.SetMotionMode(m_Axis, MoveTypeEnum.Continuous);//设定模组种类及驱动方式
            m_MotionGeneralServices.MotorOn(m_Axis);//允许通信驱动
            m_MotionGeneralServices.Begin(m_Axis);//开始运动指令

        }
        #endregion
        #region autoTest
        /// <summary>
        /// Runs on the thread started by Runtest and drives the UI through Invoke. It runs forward
        /// for 10 s, records the current, pauses 3 s, runs in reverse for 10 s and records again.
        /// The relative error is |forward + reverse|, so opposite-signed currents cancel. For
        /// example, 1200 and −1150 give 50 mA.
        /// </summary>
        private void autoTest()
        {
            int Record1 = 0;
            int Record2 = 0;
            this.Dispatcher.Invoke((Action)(() =>
            {
                txt_Guide.Clear();
            }));
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    // A leading minus is stripped so the first run goes forward. The confirmation
                    // box blocks the invoked call, and with it this thread, until the operator
                    // confirms.
                    if (this.txt_Speed.Text.Contains("-") == true)
                    {
                        this.txt_Speed.Text = this.txt_Speed.Text.Substring(1);
                    }
                    System.Windows.MessageBox.Show("请固定模组，点击确认后开始正反转运动测试，测试过程中不要断电、关闭初测界面！");
                    txt_Guide.AppendText("开始正向运动测试，速度" + this.txt_Speed.Text + "，请勿进行其他操作！" + "\r\n");
                    ContinuousRelative(1);
                }
                catch (Exception EX)
                {
                    System.Windows.MessageBox.Show(EX.Message);
                }

            }));
            System.Threading.Thread.Sleep(10000);
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    m_MotionGeneralServices.MotorOff("A");
                    txt_Guide.AppendText("正向电流 = " + LanleRia.Parameter.currentG + " mA" + "\r\n");
                    // Thousands separators are removed before parsing. A value that still fails to
                    // parse leaves Record1 at 0 and shows the error.
                    Record1 = Convert.ToInt32 (LanleRia.Parameter.currentG.Replace(",",""));
                    txt_Guide.AppendText("\r\n");
                }
                catch (Exception EX)
                {
                    System.Windows.MessageBox.Show(EX.Message);
                }
            }));

            System.Threading.Thread.Sleep(3000);
            this.Dispatcher.Invoke((Action)(() =>
            { 
                try

                {
                    
                    // Flips the sign of the speed text, so the second run goes the opposite way
                    // from the first.
                    if (this.txt_Speed.Text.Contains("-") == true)
                    {
                        this.txt_Speed.Text = this.txt_Speed.Text.Substring(1);
                    }
                    else
                    {
                        this.txt_Speed.Text = "-" + this.txt_Speed.Text;
                    }
                    txt_Guide.AppendText("开始反向运动测试，速度" + this.txt_Speed.Text + "，请勿进行其他操作！" + "\r\n");
                    ContinuousRelative(1);
                }
                catch
                {
                }

            }));
            System.Threading.Thread.Sleep(10000);
            bool reverseOk = true;
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    m_MotionGeneralServices.MotorOff("A");
                    txt_Guide.AppendText("反向电流 = " + LanleRia.Parameter.currentG + " mA" + "\r\n");
                    Record2 = Convert.ToInt32(LanleRia.Parameter.currentG.Replace(",", ""));
                    txt_Guide.AppendText("\r\n");
                }
                catch (Exception ex)
                {
                    reverseOk = false;
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }));
            this.Dispatcher.Invoke((Action)(() =>
            {
                txt_Guide.AppendText("相对电流误差 = " + Math.Abs(Record1 + Record2).ToString()+"mA" + "\r\n");
                txt_Guide.AppendText("\r\n");
                txt_Guide.AppendText("测试结束");
                // The pass/fail verdict is given only when the reverse current was read. The
                // report append happens in either case.
                if (reverseOk) EndTest(Record1, Record2);
                try
                {
                    System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", txt_Guide.Text);
                }
                catch (Exception exm)
                {
                    System.Windows.Forms.MessageBox.Show(exm.Message);
                }

            }));
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已进行运动测试" + "\r\n");
            }
            catch (Exception em)
            {
                System.Windows.Forms.MessageBox.Show(em.Message);
            }
        }
        /// <summary>
        /// Fails when |Record1 + Record2| is strictly greater than the tolerance in TBOX_Err, so a
        /// value equal to it passes. Passing enables the final save button, and failing disables
        /// it. A non-numeric tolerance makes Convert.ToInt32 throw.
        /// </summary>
        private void EndTest(int Record1, int Record2)
        {
            if ((Math.Abs(Record1 + Record2) > Convert.ToInt32(TBOX_Err.Text)))
            {
                System.Windows.MessageBox.Show("正反电流误差超出，请联系研发确认！");
                btn_Setp28.IsEnabled = false;
            }
            else
            {
                System.Windows.MessageBox.Show("请点击保存");
                btn_Setp28.IsEnabled = true;
            }
        }
        #endregion
        #region WaitCommand_STATIC
        /// <summary>
        /// btn_Setp27 is step 22.
        /// </summary>
        private void btn_Setp27_Click(object sender, RoutedEventArgs e)
        {
            step = 22;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp27.Content.ToString());
        }

       
        #endregion
        /// <summary>
        /// btn_Setp28 is step 23. EndTest enables it only after a passing motion test.
        /// </summary>
        private void btn_Setp28_Click(object sender, RoutedEventArgs e)
        {
            step = 23;

            buttonLock(step);

            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(this.btn_Setp28.Content.ToString());
        }

        //状态复位
        private void parametersreast()
        {
            LanleRia.Parameter.autoTestingStatus[15] = false;
            LanleRia.Parameter.running = false;
            LanleRia.Parameter.modeAdjust1 = false;
            LanleRia.Parameter.autoTestingSetp = "";
            LanleRia.Parameter.pNameTest = "";
            LanleRia.Parameter.pValueTest = "";
            LanleRia.Parameter.autoSetOK = false;
            LanleRia.Parameter.tflag = "";
            LanleRia.Parameter.adjustNum = "";
            LanleRia.Parameter.motionStat = "0";
            LanleRia.Parameter.gLockNum = 1;
            LanleRia.Parameter.autoOsciStatus = false;
            LanleRia.Parameter.forceOrder[1] = false;
            LanleRia.Parameter.forceOrder[0] = false;
            LanleRia.Parameter.Testing = false;
            LanleRia.Parameter.Unusual_close = false;
            exeNum2 = 0;
            exeNum = 0;
            TBOX_P2.Text = "";
            mst = false;
            LanleRia.Parameter.lockS[0] = false;
            m_MotionGeneralServices.MotorOff("A");
            if (QTestStat != 0)
            {
                QTestStat = 0;
                teskend = true;
            }
        }

        #region 自动对比新—new
        /// <summary>
        /// Both builders take the command at s_index in configCommandsList1. For example, s_index 2
        /// reads the third configured command into txt_data.
        /// </summary>
        private void CommandListForAutoComparison_new(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision(LanleRia.Parameter.configCommandsList1[s_index], commandsList);
        }
        private void CommandStringToControlAutoComparison_new(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            //(1)指控字典建立：按钮中有与指令相同者，执行指控的绑定
            RetrieveData.CommandsDictVision(LanleRia.Parameter.configCommandsList1[s_index], txt_data, commandStringToControl);
        }
        #endregion
        #region Button_Click_3
        /// <summary>
        /// No-load DeformMotor check. It runs the motor, opens the scope and sets DefCheck, so
        /// OsciStat_TextChanged starts the verdict polling when recording reaches state "4".
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
                LanleRia.Parameter.picName = "空载转动DeformMotor采集";
                LanleRia.Parameter.DefCheck = true;
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
                LanleRia.Parameter.autoSetFun[0] = true;
                LanleRia.Parameter.gLockNum = 0;
                OpenOsci();
        }
        private void OsciStat_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The recording state reaching "4" during the DeformMotor check starts its verdict.
            if (OsciStat.Text == "4" && LanleRia.Parameter.DefCheck)
            {
                System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 500, };
                waitingTimer.Elapsed += WaitCommand_22;
                waitingTimer.AutoReset = false;
                waitingTimer.Enabled = true;
                waitingTimer.Start();
            }
        }
        #endregion
        /// <summary>
        /// Re-arms itself every 500 ms until Static_flag is raised elsewhere. Clearing DefCheck
        /// then stops later "4" states from starting another verdict.
        /// </summary>
        private void WaitCommand_22(Object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    if (LanleRia.Parameter.Static_flag == true)
                    {
                        LanleRia.Parameter.DefCheck = false;
                        LanleRia.Parameter.Static_flag = false;
                        LanleRia.Parameter.autoSetFun[0] = false;
                        LanleRia.Parameter.TorquePic = true;
                        // The check passes when both |cMax[0]| and |cMin[0]| are strictly below
                        // TBOX_DefErr; non-numeric text falls back to the saved tolerance. The motor
                        // is turned off either way.
                        int defErr;
                        if (!int.TryParse(TBOX_DefErr.Text, out defErr)) defErr = m_DeformMotorErr;
                        if (Math.Abs(LanleRia.Parameter.cMax[0]) < defErr && Math.Abs(LanleRia.Parameter.cMin[0]) < defErr)
                        {
                            System.Windows.MessageBox.Show("测试通过");
                            m_MotionGeneralServices.MotorOff("A");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("DeformMotor超差，请停止测试，联系研发工程师查看确认！", "提示");
                            m_MotionGeneralServices.MotorOff("A");
                        }
                    }
                    else
                    {
                        System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 500, };
                        waitingTimer.Elapsed += WaitCommand_22;
                        waitingTimer.AutoReset = false;
                        waitingTimer.Enabled = true;
                        waitingTimer.Start();
                    }
                }));
            }
            catch (Exception x)
            {
                System.Windows.MessageBox.Show(x.ToString());
            }

        }
        /// <summary>
        /// Builds "&lt;reportPath&gt;\&lt;serial&gt;\&lt;PicNam&gt;.jpeg" and captures 1 s later,
        /// giving the window time to show the final guide lines.
        /// </summary>
        private void Getpic()
        {
                string SN = LanleRia.Parameter.eRobSNo;
                string toolfolder = reportPath + "\\" + SN;
                string PicFileName = toolfolder + "\\" + PicNam + ".jpeg";
                OpDir = toolfolder;
                imgPath = PicFileName;
                System.Timers.Timer waitingTimer4 = new System.Timers.Timer { Interval = 1000, };
                waitingTimer4.Elapsed += WaitCommand_1000;
                waitingTimer4.AutoReset = false;
                waitingTimer4.Enabled = true;
                waitingTimer4.Start();
        }
        private void WaitCommand_1000(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                screenShot();
            }));
        }
        /// <summary>
        /// Converts the window's device-independent bounds to pixels from the screen DPI. The
        /// factor is DpiX / 96, for example 120 → 1.25 and 144 → 1.5. Only 96, 120, 144 and 192 DPI
        /// are handled. At any other DPI no screenshot is taken.
        /// </summary>
        private void screenShot()

        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                         new Action(delegate
                         {

                             float scale = (float)System.Drawing.Graphics.FromHwnd(IntPtr.Zero).DpiX;

                             if (scale == 96f)

                             {

                                 CaptureScreen(this.Left, this.Top, this.Width, this.Height);

                             }

                             else if (scale == 120f)

                             {

                                 CaptureScreen(this.Left * 1.25, this.Top * 1.25, this.Width * 1.25, this.Height * 1.25);

                             }

                             else if (scale == 144f)

                             {

                                 CaptureScreen(this.Left * 1.5, this.Top * 1.5, this.Width * 1.5, this.Height * 1.5);

                             }

                             else if (scale == 192f)

                             {

                                 CaptureScreen(this.Left * 2, this.Top * 2, this.Width * 2, this.Height * 2);

                             }

                         }));
        }
        /// <summary>
        /// Convert.ToInt32 rounds the scaled bounds to whole pixels, half values to the even
        /// number. The screen region is copied into a bitmap of that size. A clipboard failure is
        /// ignored. The JPEG is saved to imgPath, so the serial-number folder must already exist.
        /// Other errors are shown in a message box.
        /// </summary>
        private void CaptureScreen(double x, double y, double width, double height)
        {
            try
            {
                string strSaveFileName = imgPath;
                int Xx = Convert.ToInt32(x);
                int Yy = Convert.ToInt32(y);
                int Widthh = Convert.ToInt32(width);
                int Heightt = Convert.ToInt32(height);
                //创建一个和窗口一样大的Bitmap
                System.Drawing.Bitmap image = new System.Drawing.Bitmap(Widthh, Heightt);
                //从一个继承自Image类的对象中创建Graphics对象
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;//画质设置
                //抓屏并拷贝到image里
                g.CopyFromScreen(Xx, Yy, 0, 0, new System.Drawing.Size(Widthh, Heightt));
                //保存图片
                try
                {
                    System.Windows.Forms.Clipboard.SetImage(image);
                }
                catch
                {

                }
                image.Save(strSaveFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// Resets a step at or past the configured count to 0, shows the step's picture and guide
        /// text, then picks the routine from the first keyword found in the caption. Order matters.
        /// "60RPM+300RPM" contains "60RPM" before "300RPM" is checked, so it goes to SixsRPM.
        /// "全闭环设置保存" matches "全闭环" before "保存".
        /// </summary>
        private void Comply_Test(string testitem)
        {
            int stepCount = 0;
            string xpath = "";
            if (this.Select_Encoder.Text == "单读头")
            {
                stepCount = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//单读头步骤", xpath));
            }
            else if (this.Select_Encoder.Text == "双读头")
            {
                stepCount = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//双读头步骤", xpath));
            }
            if (step >= stepCount)
            {
                step = 0;
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", "0");
            }
            imegesShow(step);
            tipsShow("步骤" + step.ToString());
            if (testitem.Contains("mosFet"))
            {
                MosFet();
            }
            else if (testitem.Contains("固件"))
            {
                Fwide();
            }
            else if (testitem.Contains("母线"))
            {
                Voltage();
            }
            else if (testitem.Contains("初始化参数"))
            {
                InitParamt();
            }
            else if (testitem.Contains("外编码器"))
            {
                OeCoder();
            }
            else if (testitem.Contains("内编码器"))
            {
                IeCoder();
            }
            else if (testitem.Contains("跳零波形"))
            {
                THC();
            }
            else if (testitem.Contains("电角度"))
            {
                Currd();
            }
            else if (testitem.Contains("600RPM"))
            {
                SixbRPM();
            }
            else if (testitem.Contains("额定转速"))
            {
                RatSpeed();
            }
            else if (testitem.Contains("60RPM"))
            {
                SixsRPM();
            }
            else if (testitem.Contains("300RPM"))
            {
                ThreebRPM();
            }
            else if (testitem.Contains("零点标定"))
            {
                ZeroCalib();
            }
            else if (testitem.Contains("关节校准"))
            {//(1)弹性体形变量采集带反复
                Jointcalib();
            }
            else if (testitem.Contains("齿隙"))
            {
                GearboxBackL();
            }
            else if (testitem.Contains("全闭环"))
            {
                fullloop();
            }
            else if (testitem.Contains("正转"))
            {
                FwTest();
            }
            else if (testitem.Contains("多圈功能测试"))
            {
                m_duoquan();
            }
            else if (testitem.Contains("设置出厂参数"))
            {
                SetFactoryParameter();
            }
            else if (testitem.Contains("备份出厂参数"))
            {
                Backupparameter();
            }
            else if (testitem.Contains("恢复出厂参数"))
            {
                ResetFacpara();
            }
            else if (testitem.Contains("运动测试"))
            {
                Runtest();
            }
            else if (testitem.Contains("保存"))
            {
                m_Save();
            }
        }
        #region 方法封装
        /// <summary>
        /// Records step 1. Without an encoder type selected, it sets the step back to 0, reloads
        /// the saved configuration and asks for a selection.
        /// </summary>
        private void MosFet()
        {
            LanleRia.Parameter.operationSetp = 1;
            if (Select_encodeType.SelectedIndex == -1)
            {
                LanleRia.Parameter.operationSetp = 0;
                readConfigFiles();
                System.Windows.MessageBox.Show("对编码器类型进行选择后再进行硬件检测");
            }
        }
        /// <summary>
        /// Records step 2 and runs the firmware and encoder match check.
        /// </summary>
        private void Fwide()
        {
            LanleRia.Parameter.operationSetp = 2;
            versionCompared();
        }
        /// <summary>
        /// Step 3 reads the standard commands. Setting m_operationSetp to 3 makes TBOX_TextChanged
        /// judge the bus voltage when the upload fills TBOX_BusVoltage.
        /// </summary>
        private void Voltage()
        {
            m_operationSetp = 3;
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
            LanleRia.Parameter.operationSetp = 3;
        }
        /// <summary>
        /// Records step 6 for driver index 0, which skips the external-encoder steps, and step 4
        /// otherwise. It writes the driver type, then the "写入初始化参数" group loaded into xmlDic from
        /// the config file.
        /// </summary>
        private void InitParamt()
        {
            if (m_encoder == 0)
            {
                LanleRia.Parameter.operationSetp = 6;
            }
            else
            {
                LanleRia.Parameter.operationSetp = 4;
            }
            //(1)写入驱动器类型
            m_MotionGeneralServices.specialSetting(Axis);
            //(2)初始化参数获取及在线读取
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "写入初始化参数");
            m_MotionGeneralServices.writeCommand(Axis, true);
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已执行写入初始化操作" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Records step 5 and opens the encoder calibration helper in external mode, using the same
        /// reuse pattern as OpenTestMotion.
        /// </summary>
        private void OeCoder()
        {
            LanleRia.Parameter.operationSetp = 5;
            LanleRia.Parameter.setpMark = "外编码器校准";
            if (m_AssistPage1.m_ONOFF == "Close")
            {
                m_AssistPage1 = RetrieveData.GetAssistPage1();
                m_AssistPage1.Show();
                m_AssistPage1.Connect();
                m_AssistPage1.Axis = "A";
            }
            else if (m_AssistPage1.m_ONOFF == "first")
            {
                m_AssistPage1.Show();
                m_AssistPage1.Connect();
                m_AssistPage1.Axis = "A";
            }
            else
            {
                m_AssistPage1.Hide();
                m_AssistPage1.Show();
            }
        }
        /// <summary>
        /// Records step 6 and opens the same helper in internal mode.
        /// </summary>
        private void IeCoder()
        {
            LanleRia.Parameter.operationSetp = 6;
            LanleRia.Parameter.setpMark = "内编码器校准";
            if (m_AssistPage1.m_ONOFF == "Close")
            {
                m_AssistPage1 = RetrieveData.GetAssistPage1();
                m_AssistPage1.Show();
                m_AssistPage1.Connect();
                m_AssistPage1.Axis = "A";
            }
            else if (m_AssistPage1.m_ONOFF == "first")
            {
                m_AssistPage1.Show();
                m_AssistPage1.Connect();
                m_AssistPage1.Axis = "A";
            }
            else
            {
                m_AssistPage1.Hide();
                m_AssistPage1.Show();
            }
        }
        /// <summary>
        /// Loads and writes the "抓跳零" parameters and sets the recorder trigger source and position.
        /// Failures only show a message. After 5 s a task opens the scope, and 1 s later it starts
        /// OpenMottorConfigure, which waits for PCBAFZero[6].
        /// </summary>
        private void THC()
        {
            LanleRia.Parameter.operationSetp = 7;
            LanleRia.Parameter.cNum = 3;
            LanleRia.Parameter.gLockNum = 0;//恢复默认状态值
            LanleRia.Parameter.autoTestingSetp = "跳零三相电流";
            //(1)读取参数并修改示波器发送条件
            try
            {
                XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "抓跳零");
            }
            catch (Exception eEror)
            {
                System.Windows.Forms.MessageBox.Show(eEror.Message);
            };
            //(2)写入编码器跳零命令
            try
            {
                m_MotionGeneralServices.writeCommand(Axis, true);
            }
            catch (Exception ee)
            {
                System.Windows.Forms.MessageBox.Show(ee.Message);
            };
            //(3) 显示屏立马显示本测试项的波形图
            m_MotionGeneralServices.Rectrigsrc("A", 13);
            m_MotionGeneralServices.Rectrigpos("A", 0);
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(5000);
                LanleRia.Parameter.OscilloscopeStatus[0] = true;
                LanleRia.Parameter.autoSetOK = true;
                OpenOsci();
                System.Threading.Thread.Sleep(1000);
                OpenMottorConfigure();
            });
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已执行三相电流跳零操作" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Records step 8 and opens the second helper window.
        /// </summary>
        private void Currd()
        {
            LanleRia.Parameter.operationSetp = 8;
            if (m_AssistPage2.m_ONOFF == "Close")
            {
                m_AssistPage2 = RetrieveData.GetAssistPage2();
                m_AssistPage2.Show();
                m_AssistPage2.Connect();
                m_AssistPage2.Axis = "A";
            }
            else if (m_AssistPage2.m_ONOFF == "first")
            {
                m_AssistPage2.Show();
                m_AssistPage2.Connect();
                m_AssistPage2.Axis = "A";
            }
            else
            {
                m_AssistPage2.Hide();
                m_AssistPage2.Show();
            }
        }
        /// <summary>
        /// Writes the 600 RPM parameters and opens the scope. A task reads the bound values at
        /// about 3 s and starts motion at about 7 s.
        /// </summary>
        private void SixbRPM()
        {
            //(1) 显示屏立马显示本测试项的波形图
            m_MotionGeneralServices.Rectrigsrc("A", 13);
            m_MotionGeneralServices.Rectrigpos("A", 0);
            LanleRia.Parameter.operationSetp = 9;
            LanleRia.Parameter.gLockNum = 0;//恢复默认状态值
            LanleRia.Parameter.autoTestingSetp = "600RPM电机电流";
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "电流和功耗600RPM");
            m_MotionGeneralServices.writeCommand(Axis, false);
            LanleRia.Parameter.OscilloscopeStatus[1] = true;
            LanleRia.Parameter.autoSetOK = true;
            OpenOsci();
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    StartUploadingData();
                }));

                System.Threading.Thread.Sleep(4000);
                moveMode1();
            });
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已执行600RPM电流功耗测试操作" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Same sequence for the rated-speed group. QTest is set to true.
        /// </summary>
        private void RatSpeed()
        {
            //(1) 显示屏立马显示本测试项的波形图
            m_MotionGeneralServices.Rectrigsrc("A", 13);
            m_MotionGeneralServices.Rectrigpos("A", 0);
            LanleRia.Parameter.QTest = true;
            LanleRia.Parameter.operationSetp = 10;
            LanleRia.Parameter.gLockNum = 0;//恢复默认状态值
            LanleRia.Parameter.autoTestingSetp = "额定转速电机电流";
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "电流和功耗额定转速");
            m_MotionGeneralServices.writeCommand(Axis, false);
            LanleRia.Parameter.OscilloscopeStatus[2] = true;
            LanleRia.Parameter.autoSetOK = true;
            OpenOsci();
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    StartUploadingData();
                }));
                System.Threading.Thread.Sleep(4000);
                moveMode1();
            });
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已执行额定转速电流功耗测试操作" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// 60 RPM brake test. It builds hold voltages from BreakVoltL's whole percentage of 65535,
        /// stepping down by Tbox_BreakVolless (35 when that is 0). For example, 49 % starts at
        /// 32112.15, which is kept as 32112, then 32077 and so on: 918 entries while jj ≥ 0. A
        /// value that cannot be read as a number makes Convert.ToInt32 throw.
        /// </summary>
        private void SixsRPM()
        {
            //(1) 显示屏立马显示本测试项的波形图
            m_MotionGeneralServices.Rectrigsrc("A", 13);
            m_MotionGeneralServices.Rectrigpos("A", 0);
            string _OnValue = "";
            LanleRia.Parameter.QTest = false;
            LanleRia.Parameter.operationSetp = 11;
            LanleRia.Parameter.gLockNum = 0;//恢复默认状态值
            LanleRia.Parameter.autoTestingSetp = "60RPM刹车电机电流";
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "刹车测试60RPM");
            m_MotionGeneralServices.writeCommand(Axis, false);
            int Measch = 40;
            double Voltch = 0;
            LanleRia.Parameter.testLnumber = 0;
            LanleRia.Parameter.AtestList.Clear();
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "写入初始化参数");
            int _min=0;
            foreach (var kvp in LanleRia.Parameter.xmlDic)
            {
                if (kvp.Key == "BreakVoltL")
                {
                    Measch = Convert.ToInt32(kvp.Value) * 100 / 65535;
                }
                
            }
            _min = Convert.ToInt32(Tbox_BreakVolless.Text);
            if(_min==0)
            {
                _min=35;
            }
            {
            for (double jj = Measch * 0.01 * 65535; jj >= 0;)
            {
                _OnValue = (jj).ToString();
                // The fraction is cut at the '.' of the default ToString, so the value is
                // truncated, not rounded.
                if (_OnValue.Contains("."))
                {
                    int index = jj.ToString().IndexOf(".");
                    _OnValue = _OnValue.Substring(0, index);//小点去掉
                }

                Voltch = Convert.ToInt32(_OnValue);
                LanleRia.Parameter.AtestList.Add(Voltch.ToString());
                jj = jj - _min;
            }
            m_MotionGeneralServices.writeCommandTest("A");
            LanleRia.Parameter.OscilloscopeStatus[3] = true;
            LanleRia.Parameter.autoSetOK = true;
            OpenOsci();
            // After 8.5 s WaitCommand_11 reads values and starts motion. Because
            // OscilloscopeStatus[3] is set, the list stepping then begins.
            System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 8500, };
            waitingTimer.Elapsed += WaitCommand_11;
            waitingTimer.AutoReset = false;
            waitingTimer.Enabled = true;
            waitingTimer.Start();
                try
                {
                    System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已执行60RPM刹车临界值测试操作" + "\r\n");
                }
                catch (Exception exm)
                {
                    System.Windows.Forms.MessageBox.Show(exm.Message);
                }
            }
        }
        //单额
        private void ThreebRPM()
        {
            string _OnValue = "";
            //(1) 显示屏立马显示本测试项的波形图
            m_MotionGeneralServices.Rectrigsrc("A", 13);
            m_MotionGeneralServices.Rectrigpos("A", 0);
            LanleRia.Parameter.QTest = false;
            LanleRia.Parameter.operationSetp = 12;
            LanleRia.Parameter.gLockNum = 0;//恢复默认状态值
            LanleRia.Parameter.autoTestingSetp = "300RPM刹车电机电流";
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "刹车测试300RPM");
            m_MotionGeneralServices.writeCommand(Axis, false);

            int Measch = 40;
            double Voltch = 0;
            LanleRia.Parameter.testLnumber = 0;
            LanleRia.Parameter.AtestList.Clear();
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "写入初始化参数");
            int _min = 0;
            foreach (var kvp in LanleRia.Parameter.xmlDic)
            {
                if (kvp.Key == "BreakVoltL")
                {
                    Measch = Convert.ToInt32(kvp.Value) * 100 / 65535;
                }

            }
            _min = Convert.ToInt32(Tbox_BreakVolless.Text);
            if (_min == 0)
            {
                _min = 35;
            }
            {
            for (double jj = Measch * 0.01 * 65535; jj >= 0;)
            {
                _OnValue = (jj).ToString();
                if (_OnValue.Contains("."))
                {
                    int index = jj.ToString().IndexOf(".");
                    _OnValue = _OnValue.Substring(0, index);//小点去掉
                }

                Voltch = Convert.ToInt32(_OnValue);
                LanleRia.Parameter.AtestList.Add(Voltch.ToString());
                jj = jj - _min;
            }
            m_MotionGeneralServices.writeCommandTest("A");
            LanleRia.Parameter.OscilloscopeStatus[4] = true;
            LanleRia.Parameter.autoSetOK = true;
            OpenOsci();
            System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 8500, };
            waitingTimer.Elapsed += WaitCommand_11;
            waitingTimer.AutoReset = false;
            waitingTimer.Enabled = true;
            waitingTimer.Start();
                try
                {
                    System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已执行300RPM刹车临界值测试操作" + "\r\n");
                }
                catch (Exception exm)
                {
                    System.Windows.Forms.MessageBox.Show(exm.Message);
                }
            }
        }
        /// <summary>
        /// Restores the hold voltage and opens the calibration window. The "Close" and "first"
        /// branches return, so the report line is appended only when an open window is shown again.
        /// </summary>
        private void ZeroCalib()
        {
            LanleRia.Parameter.operationSetp = 13;
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "恢复保持电压");
            m_MotionGeneralServices.writeCommand(Axis, false);
            txt_Guide.Clear();
            if (m_Calibration.m_ONOFF == "Close")
            {
                m_Calibration = RetrieveData.GetCalibration();
                m_Calibration.Show();
                m_Calibration.Connect();
                m_Calibration.Axis = "A";
                return;
            }
            else if (m_Calibration.m_ONOFF == "first")
            {
                m_Calibration.Show();
                m_Calibration.Connect();
                m_Calibration.Axis = "A";
                return;
            }
            else
            {
                m_Calibration.Hide();
                m_Calibration.Show();
            }
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已执行零点标定操作" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        //自动对比
        private void Jointcalib()
        {
            PicNam = "关节校准";
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "恢复保持电压");
            m_MotionGeneralServices.writeCommand(Axis, false);
            QTestStat = 0;
            if (LanleRia.Parameter.running)
            {
                return;
            }
            if (LanleRia.Parameter.drPageList[9] == "1")
            {
                m_MotionGeneralServices.MotorOff("A");
            }
            parametersreast();
            //(1) 显示屏立马显示本测试项的波形图
            m_MotionGeneralServices.Rectrigsrc("A", 13);
            m_MotionGeneralServices.Rectrigpos("A", 0);
            LanleRia.Parameter.running = true;
            LanleRia.Parameter.modeAdjust1 = true;
            LanleRia.Parameter.operationSetp = 14;
            LanleRia.Parameter.autoTestingSetp = "关节校准";
            // Sleeps on the calling UI thread before loading the calibration group.
            System.Threading.Thread.Sleep(500);
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "关节校准");
            m_MotionGeneralServices.writeCommand(Axis, true);
            Task task1 = Task.Factory.StartNew(() =>
           {
               System.Threading.Thread.Sleep(5000);
               if (teskend)
               {
                   LanleRia.Parameter.running = false;
                   teskend = false;
                   return;
               }
               InitCommandList(out m_CommandsList);
               InitCommandStringToControl(out m_CommandStringToControl);
               StartUploadingData();
               System.Threading.Thread.Sleep(2000);
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               this.Dispatcher.Invoke((Action)(() =>
              {
              
            //运动测试2ed
            txt_Guide.Clear();
            btn_Test.IsEnabled = false;
            //测试用指令

            LanleRia.Parameter.autoSetOK = true;
           LanleRia.Parameter.tflag = "";
           LanleRia.Parameter.AVGList.Clear();
           LanleRia.Parameter.adjustNum = "";
           LanleRia.Parameter.tflag = "关节校准";
                    // With the closed loop still on, the run is cancelled by raising teskend.
                    // return inside the lambda would only leave the lambda, so the flag is what
                    // stops the task at its next check.
                    if (TBOX_P1.Text == "0" && TBOX_P3.Text.Length > 0)
                    {
                        LanleRia.Parameter.pNameTest = "MAPTYPE";
                        LanleRia.Parameter.pValueTest = "0";
                        m_MotionGeneralServices.WRParameter(Axis);
                        txt_Guide.AppendText("写入指令：MAPTYPE=0" + "\n");
                        LanleRia.Parameter.pNameTest = "GEARDEFOFF";
                        LanleRia.Parameter.pValueTest = "0";
                        m_MotionGeneralServices.WRParameter(Axis);
                        txt_Guide.AppendText("写入指令：GEARDEFOFF=0" + "\n");
                        LanleRia.Parameter.pNameTest = "DEFOFFMOTOR";
                        LanleRia.Parameter.pValueTest = "0";
                        m_MotionGeneralServices.WRParameter(Axis);
                        txt_Guide.AppendText("写入指令：DEFOFFMOTOR=0" + "\n");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("请取消全闭环控制，再点击关节校准！");
                        LanleRia.Parameter.running = false;
                        teskend = true;
                    }

               }));
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               System.Threading.Thread.Sleep(2000);
               this.Dispatcher.Invoke((Action)(() =>
               {
                   txt_Speed.Text = "131072";
                   ContinuousRelative(131072);
                   txt_Guide.AppendText("电机正转,速度1转/s(131072)" + "\n");
                   txt_Guide.ScrollToEnd();
               }));
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               System.Threading.Thread.Sleep(2000);
               RDParameterTest(out m_CommandsList);
               RSParameterTest(out m_CommandStringToControl);
               StartUploadingData();
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               System.Threading.Thread.Sleep(1000);
               this.Dispatcher.Invoke((Action)(() =>
               {
                   TBOX_P2.IsEnabled = true;
                   txt_Guide.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                   txt_Guide.ScrollToEnd();
               }));
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               System.Threading.Thread.Sleep(1000);
               this.Dispatcher.Invoke((Action)(() =>
               {
                   TBOX_P2.IsEnabled = true;
                   LanleRia.Parameter.pNameTest = "GEARDEFOFF";
                   LanleRia.Parameter.pValueTest = this.TBOX_P2.Text ?? "";
                   m_MotionGeneralServices.WRParameter(Axis);
                   txt_Guide.AppendText("写入指令：GEARDEFOFF=" + TBOX_P2.Text + "\n");
                   txt_Guide.ScrollToEnd();
               }));
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               System.Threading.Thread.Sleep(1000);
               this.Dispatcher.Invoke((Action)(() =>
               {
                   TBOX_P2.IsEnabled = true;
                   RDParameterTest(out m_CommandsList);
                   RSParameterTest(out m_CommandStringToControl);
                   StartUploadingData();
               }));
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               System.Threading.Thread.Sleep(1000);
               this.Dispatcher.Invoke((Action)(() =>
               {
                   TBOX_P2.IsEnabled = true;
                   txt_Guide.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                   //验证点
                   if(Math.Abs(Convert.ToInt32(TBOX_P2.Text)) > num)
                    {
                        System.Windows.MessageBox.Show("GEARDEFORM值超出标准范围，请停止测试，联系研发确认！");
                        m_MotionGeneralServices.MotorOff(Axis);
                        LanleRia.Parameter.running = false;
                        teskend = true;
                        return;
                    }
                   try
                   {
                       System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "读取指令：GEARDEFORM=" + TBOX_P2.Text + "\r\n");
                   }
                   catch (Exception exm)
                   {
                       System.Windows.Forms.MessageBox.Show(exm.Message);
                   }
                   LanleRia.Parameter.pNameTest = "MAPTYPE";
                   LanleRia.Parameter.pValueTest = "100";
                   m_MotionGeneralServices.WRParameter(Axis);
                   txt_Guide.AppendText("写入指令：MAPTYPE=100" + "\n");
                   txt_Guide.AppendText("电机保持运动时长：" + ((int.Parse(LanleRia.Parameter.delayTime) + 15) * 1000).ToString() + "ms" + "\n");
                   txt_Guide.AppendText("电机运动距离：" + ((int.Parse(LanleRia.Parameter.delayTime) + 15) * 131072).ToString() + "cnt" + "\n");
                   txt_Guide.ScrollToEnd();
               }));
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               // The hold uses the same delayTime + 15 seconds that was logged above.
               System.Threading.Thread.Sleep((int.Parse(LanleRia.Parameter.delayTime) + 15) * 1000);
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               this.Dispatcher.Invoke((Action)(() =>
               {
                   TBOX_P2.IsEnabled = true;
                       LanleRia.Parameter.pNameTest = "MAPTYPE";
                       LanleRia.Parameter.pValueTest = "0";
                       m_MotionGeneralServices.WRParameter(Axis);
                       txt_Guide.AppendText("写入指令：MAPTYPE=0" + "\n");
                       m_MotionGeneralServices.MotorOff(Axis);
                       txt_Guide.AppendText("电机停止，校准进行中，请勿操作！" + "\n");
                       txt_Guide.ScrollToEnd();
                      

               }));
               System.Threading.Thread.Sleep(3000);
               if (teskend)
               {
                   teskend = false;
                   return;
               }
               this.Dispatcher.Invoke((Action)(() =>
               {
                   TBOX_P2.IsEnabled = true;
                   LanleRia.Parameter.pNameTest = "MAPTYPE";
                   LanleRia.Parameter.pValueTest = "10";
                   m_MotionGeneralServices.WRParameter(Axis);
                   txt_Guide.AppendText("写入指令：MAPTYPE=10" + "\n");
                   System.Timers.Timer waitingTimer1 = new System.Timers.Timer { Interval = 1000, };
                   waitingTimer1.Elapsed += WaitCommand_1200;
                   waitingTimer1.AutoReset = false;
                   waitingTimer1.Enabled = true;
                   waitingTimer1.Start();
               }));
               

           });
            // This watcher runs every 500 ms until task1 finishes or the window closes. Once task1
            // has finished after a cancel, it disposes task1 and clears teskend.
            Task.Factory.StartNew(() =>
           {
               do
               {
                   System.Threading.Thread.Sleep(500);
                   if (teskend && task1.IsCompleted)
                   {
                       task1.Dispose();
                       teskend = false;
                       return;
                   }
                   if (task1.IsCompleted)
                   {
                       return;
                   }
               } while (m_ONOFF != "Close");
           });
            // The report line is appended as soon as the task has been started, not when it
            // completes.
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已进行关节校准测试" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Backlash test. A stale cancel is cleared first so it cannot stop this run. The test is
        /// refused while another is running. It writes the "减速机齿隙测试" group with the motor off and
        /// starts reducedTest after 3 s.
        /// </summary>
        private void GearboxBackL()
        {
            PicNam = "齿隙测试";
            teskend = false;
            //新增指令初始
            QTestStat = 0;
            if (LanleRia.Parameter.running)
            {
                return;
            }
            //(1) 显示屏立马显示本测试项的波形图
            m_MotionGeneralServices.Rectrigsrc("A", 13);
            m_MotionGeneralServices.Rectrigpos("A", 0);
            exeNum2 = 1;
            LanleRia.Parameter.running = true;
            lockInfoS[1] = false;
            lockInfoS[2] = false;
            lockInfoS[3] = false;
            LanleRia.Parameter.autoTestingSetp = "齿隙测试";
            LanleRia.Parameter.operationSetp = 15;
            LanleRia.Parameter.modeAdjust1 = true;
            m_MotionGeneralServices.MotorOff(Axis);
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "减速机齿隙测试");
            m_MotionGeneralServices.writeCommand(Axis, true);
            System.Timers.Timer waitingTimer = new System.Timers.Timer { Interval = 3000, };
            waitingTimer.Elapsed += WaitCommand_80004;
            waitingTimer.AutoReset = false;
            waitingTimer.Enabled = true;
            waitingTimer.Start();
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已进行减速机齿隙测试" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }

        }
        /// <summary>
        /// Records step 16 and writes the full-closed-loop group with the motor off.
        /// </summary>
        private void fullloop()
        {
            lockInfoS[1] = false;
            lockInfoS[2] = false;
            lockInfoS[3] = false;
            LanleRia.Parameter.operationSetp = 16;
            m_MotionGeneralServices.MotorOff(Axis);
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "开启全闭环");
            m_MotionGeneralServices.writeCommand(Axis, true);
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已写入全闭环参数" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Records step 17 and opens the motion window for the direction check.
        /// </summary>
        private void FwTest()
        {
            LanleRia.Parameter.operationSetp = 17;
            OpenTestMotion();
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已进行正转方向核对" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Records step 18 and opens the same motion window for the multi-turn test.
        /// </summary>
        private void m_duoquan()
        {
            LanleRia.Parameter.operationSetp = 18;
            OpenTestMotion();
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已进行多圈保存功能测试" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Disables the window until the save completes. m_IsSave is cleared so SaveTimer_Start
        /// waits for a new flag after this save. The step goes back to 0, the factory group is
        /// written with the motor off, the parameters are saved and the progress timer starts.
        /// </summary>
        private void SetFactoryParameter()
        {
            this.IsEnabled = false;
            LanleRia.Parameter.Instance.m_IsSave = false;
            lockInfoS[1] = false;
            lockInfoS[2] = false;
            lockInfoS[3] = false;
            LanleRia.Parameter.autoTestingSetp = "";
            LanleRia.Parameter.adjustNum = "";
            LanleRia.Parameter.tflag = "";
            LanleRia.Parameter.backsave_OK = true;
            LanleRia.Parameter.picName = "";
            LanleRia.Parameter.operationSetp = 0;
            this.txt_Guide.Text = "";
            m_MotionGeneralServices.MotorOff(Axis);
            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "出厂参数");
            m_MotionGeneralServices.writeCommand(Axis,false);
            m_MotionGeneralServices.Save("A");
            BackSave_pro.Visibility = Visibility.Visible;
            Save_Timer.Start();
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已写入出厂参数" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Switches the uploader to the single BackSave read, recreating it and the service so the
        /// handlers bind to the new objects. It marks the window disconnected, so the next Connect
        /// runs in full.
        /// </summary>
        private void Backupparameter()
        {
            LanleRia.Parameter.Instance.m_IsSave = false;
            InitCommandList_Backsave(out m_CommandsList);
            InitCommandStringToControl_Backsave(out m_CommandStringToControl);
            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            this.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;
            StartUploadingData();
            BackSave_pro.Visibility = Visibility.Visible;
            Save_Timer.Start();
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已写入备份出厂参数" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Disables the next button, sends the error-function and resume commands, saves and starts
        /// the save progress.
        /// </summary>
        private void ResetFacpara()
        {
            txt_Guide.AppendText("保存成功后断电重启，确认参数无误后开始运动测试。");
            btn_Setp27.IsEnabled = false;
            m_MotionGeneralServices.ErrFunOn20("A", 1);
            m_MotionGeneralServices.ResumePar("A", 43605);
            m_MotionGeneralServices.Save("A");
            BackSave_pro.Visibility = Visibility.Visible;
            Save_Timer.Start();
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "已执行恢复出厂参数" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        /// <summary>
        /// Starts autoTest on its own thread. btnTag lets Disconnect and the close button abort it.
        /// </summary>
        private void Runtest()
        {
            //创建线程
            btnTag = true;
            fileThread = new Thread(autoTest);
            //启动线程
            fileThread.Start();
        }
        /// <summary>
        /// Final save: it sends the motor setting and clears the error-function and resume values
        /// before saving.
        /// </summary>
        private void m_Save()
        {
            m_MotionGeneralServices.Montor("A", 5566);
            m_MotionGeneralServices.ErrFunOn20("A", 0);
            m_MotionGeneralServices.ResumePar("A", 0);
            m_MotionGeneralServices.Save("A");
            BackSave_pro.Visibility = Visibility.Visible;
            Save_Timer.Start();
            try
            {
                System.IO.File.AppendAllText(reportPath + "\\" + LanleRia.Parameter.eRobSNo + "\\初测数据.txt", "测试完成，已执行保存操作" + "\r\n");
            }
            catch (Exception exm)
            {
                System.Windows.Forms.MessageBox.Show(exm.Message);
            }
        }
        #endregion




        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
    }
}
#endregion
