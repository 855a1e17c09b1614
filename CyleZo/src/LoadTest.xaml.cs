/*
 * Drives a WPF window that walks an operator through a sequence of joint initial tests or load
 * tests on a motor drive reached through MotionGeneralServices, with one button per configured
 * step. On load it reads drop-down lists and last-used settings from XML files, then a background
 * loop copies the shared Parameter status values into the window once a second; those snapshots
 * (MotorStat, Val, RecStat) are what the long-running worker threads poll. Each step button stores
 * its step, relocks the buttons and hands its caption to Comply_Test, which appends to a
 * per-serial text report and starts the matching routine: a direct command write, a helper window,
 * or a worker thread tracked in btnTag. Parameter-saving steps disable the window and run
 * Save_Timer until the shared save flag starts a five-second confirmation. EndRec, triggered by
 * Parameter.NewParameter, evaluates the recorded values, advances the torque-test step names and
 * requests a screenshot, which the status loop then takes.
 */
using System;
using System.Windows;
using LanleRia;
using VelraZo;
using System.IO;
using OscilloscopeLibrary;
using PriveVel;
using System.Xml;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using BelviVo;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Input;
using System.ComponentModel;

namespace CyleZo
{
    public partial class LoadTest : Window
    {
        /// <summary>
        /// Raised by Comply_Test before each step so subscribers can clear their graphs; it fires
        /// only when a handler is attached.
        /// </summary>
        public event SimpleEvent ResetGraphEvent;
        /// <summary>
        /// UploadEndedEvent and DownloadEndedEvent are raised again after the uploader or
        /// downloader finishes and the window is re-enabled; ErrorEvent follows any error reported
        /// by the uploader, downloader or motion services.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Set when a factory-parameter restore starts, so the save confirmation in
        /// WaitCommand_6000 adds a request to power-cycle; cleared when the window closes.
        /// </summary>
        private bool flag=false;
        /// <summary>
        /// Set by EndRec once the results are written; the one-second status loop consumes it on
        /// its next tick and starts the delayed screenshot, so the picture is taken after the
        /// results text is on screen.
        /// </summary>
        private bool Getpic = false;
        /// <summary>
        /// True between starting a no-load deformation step and the next EndRec, which then judges
        /// cMax[0] and cMin[0] against the allowed deformation error.
        /// </summary>
        private bool IsEnd = false;
        /// <summary>
        /// RecStat, MotorStat and Val are static snapshots refreshed by the status loop every
        /// second from Parameter; worker threads poll them, so they can lag the drive by up to one
        /// second.
        /// </summary>
        private static string RecStat = "";
        private static string MotorStat = "";
        private static string Val = "";
        /// <summary>
        /// Allowed magnitude for the read-back GEARDEFORM value in joint calibration, loaded from
        /// the history config.
        /// </summary>
        private static int num = 0;
        /// <summary>
        /// Step number of the last pressed step button, persisted to the config so the next session
        /// can relock the buttons at the same place.
        /// </summary>
        private static int step = 0;
        public static bool closedStatus=false;
        /// <summary>
        /// Shared screenshot flags; this window only clears slot 5, when it closes.
        /// </summary>
        public static bool[] picSaveStatus=new bool[6];
        /// <summary>
        /// Temperature limits read from the config; step one warns when txt_wd falls outside
        /// Minnum..Maxnum.
        /// </summary>
        private static int Maxnum = 0;
        private static int Minnum = 0;
        public static int lockNumber = 0;
        public static int encoderCheck = 0;
        /// <summary>
        /// Gate for the save confirmation: 0 lets SaveTimer_Start arm the five-second timer, 1
        /// blocks further arming until WaitCommand_6066 resets it two seconds after the message.
        /// </summary>
        private int lockNum1 = 0;
        public static int m_encoder = 0;
        /// <summary>
        /// Delay in milliseconds before the brake tests switch the motor on.
        /// </summary>
        private static int m_delay = 0;
        /// <summary>
        /// Value written as LdEncOffset together with the initialization parameters in InitParamt.
        /// </summary>
        private static string LdEncValue = "";
        /// <summary>
        /// Delay in milliseconds between a screenshot request and the capture.
        /// </summary>
        private static int s_delay = 0;
        /// <summary>
        /// These m_ fields hold indices and numbers read by readConfigFiles; autoChoice turns most
        /// of them back into combo box selections and text box values.
        /// </summary>
        public static int m_eRobUser = 0;
        public static int m_Brake = 0;
        public static int m_Torque = 0;
        public static int m_eRobMotor = 0;
        public static int m_eRobAxis = 0;
        public static int m_eRobModel = 0;
        public static int m_install = 0;
        /// <summary>
        /// Operator index, restored into COM_Body by autoChoice.
        /// </summary>
        private static int User = 0;
        public static int m_eRobGearation = 0;
        public static int m_eRobEncoder = 0;
        public static int m_operationSetp = 0;
        public static int m_pathMode = 0;
        public static int m_CurrErr = 0;
        public static int m_DeformMotorErr = 0;
        /// <summary>
        /// Text parts taken after the last colon of the selected combo items; setDocumentPath joins
        /// them into Parameter.xmlPath.
        /// </summary>
        public static string m_eRobSNo = "";
        public static string userText = "";
        public static string MountType = "";
        public static string axisText = "";
        public static string motorText = "";
        public static string modelText = "";
        public static string gearationText = "";
        public static string encoderText = "";
        /// <summary>
        /// Progress timer for save operations: every 50 ms it advances Prog and checks the shared
        /// save flag.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Save_Timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// One flag per worker thread, set before the thread starts and cleared when it finishes or
        /// is aborted: 0 joint calibration, 1 backlash, 2 motion test, 3 transmission precision, 4
        /// autoTest5, 5 load test. Comply_Test reads them to refuse a second start.
        /// </summary>
        private bool[] btnTag = new bool[6];

        /// <summary>
        /// Life-cycle marker in the same form the helper windows use: "first" before the first
        /// load, "" while shown, "Close" after closing.
        /// </summary>
        public string m_ONOFF = "first";
        public int[] lockNum = new int[7];
        /// <summary>
        /// Report text file for the current serial number, set by Comply_Test; EndRec, autoTest and
        /// autoTest2 append results to it, so a step must have gone through Comply_Test before they
        /// write.
        /// </summary>
        private string TxtPath = "";
        /// <summary>
        /// xmlpath holds session settings such as combo indices and tolerances; xmlpath2 holds the
        /// serial number, current step, step counts, limits and delays.
        /// </summary>
        public string xmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml");
        public string xmlpath2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\history\ConfigFile.xml");
        /// <summary>
        /// Standards file; Voltage reads the allowed bus-voltage deviation from it.
        /// </summary>
        public string svPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\标准值.xml");
        /// <summary>
        /// Step lists for the single and double read-head variants and for the load test with and
        /// without torque; buttonProperty turns the nodes of one of them into step buttons.
        /// </summary>
        public string s_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\初测测试项_单读头.xml");
        public string m_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\初测测试项_双读头.xml");
        public string Torque_Path=Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\负载界面管理\负载测试_带扭矩.xml");
        public string NoTorque_Path= Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\负载界面管理\负载测试_不带扭矩.xml");
        /// <summary>
        /// Lists the parameters that Getinfo uploads into the eight datalist text boxes.
        /// </summary>
        public string Fixpath= Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\EstimateType.xml");
        /// <summary>
        /// Built once when the window is created, so its day folder stays fixed for the window's
        /// lifetime; autoTest3 appends its log here under the serial number.
        /// </summary>
        private string reportPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "初测数据", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"));

        #region Parameter list //参数列表
        /// <summary>
        /// Combo box item lists filled by readSelectXML from the drop-down configuration file;
        /// iniSelect binds five of them.
        /// </summary>
        public List<string> s_Client = new List<string>();
        public List<string> s_Axis = new List<string>();
        public List<string> s_Motor = new List<string>();
        public List<string> s_Model = new List<string>();
        public List<string> s_Ratio = new List<string>();
        public List<string> s_Multi = new List<string>();
        public List<string> s_Mount = new List<string>();
        public List<string> s_Name = new List<string>();
        #endregion


        /// <summary>
        /// Created in Connect; every drive command in this window goes through it, so Connect must
        /// run before any step.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        #region Communicator//通信器
        /// <summary>
        /// Raw command lines, each ending in a carriage return, sent as one batch by
        /// m_CommandListSender; both are recreated for every send.
        /// </summary>
        private List<string> m_MessagesList;
        private CommandListSender m_CommandListSender;
        public bool m_startup = true;

        /// <summary>
        /// Worker threads for the long tests, paired index for index with btnTag (fileThread with
        /// btnTag[0], fileThread2 with btnTag[1], and so on); they are aborted on stop, disconnect
        /// or close.
        /// </summary>
        private Thread fileThread;
        private Thread fileThread2;
        private Thread fileThread3;
        private Thread fileThread4;
        private Thread fileThread5;
        private Thread fileThread6;

        /// <summary>
        /// Set after a screenshot has been saved to disk.
        /// </summary>
        public bool funTriger = false;

        /// <summary>
        /// Toggle for Clean_M_Click: 0 means the next click releases all buttons, 1 means it
        /// relocks them.
        /// </summary>
        private int btnLockNum = 0;

        /// <summary>
        /// Keeps the one-second status loop from Window_Loaded running; cleared on disconnect and
        /// closing so the loop exits after its current sleep.
        /// </summary>
        bool tdStatus = false;
        private bool m_Thread = false;
        /// <summary>
        /// Guards Connect so the statistics are reset once per connection; Disconnect clears it.
        /// </summary>
        private bool m_IsConnected = false;
        #endregion

        #region Upload/doanload parameters //上传/下载参数
        /// <summary>
        /// Commands to read and the control that receives each one; rebuilt before each upload, and
        /// ServiceEndedEvent downloads with the last built pair.
        /// </summary>
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        #endregion
        /// <summary>
        /// Reads drive values into controls; its UploadingEndedEvent re-enables the window.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;

        /// <summary>
        /// List of command boxes to be uploaded/downloaded //需要上传/下载的命令框列表
        /// </summary>
        private List<Control> datalist = new List<Control>();

        /// <summary>
        /// Parameter window object //参数窗口对象
        /// </summary>
        private ParametersView m_ParametersView = RetrieveData.OpenView();

        /// <summary>
        /// Jitter test window object //抖动测试窗口对象
        /// </summary>
        private AssistPage7 m_AssistPage7 = RetrieveData.GetAssistPage7();

        /// <summary>
        /// Automatic Z/C pulse window object//自动Z/C脉冲窗口对象
        /// </summary>
        private AssistPage1 m_AssistPage1 = RetrieveData.GetAssistPage1();

        /// <summary>
        /// Current angle compensation window object//电流角度补偿窗口对象
        /// </summary>
        private AssistPage2 m_AssistPage2 = RetrieveData.GetAssistPage2();

        /// <summary>
        /// Zero calibration window object//零点标定窗口对象
        /// </summary>
        private Calibration m_Calibration = RetrieveData.GetCalibration();

        /// <summary>
        /// Torque window object//扭矩窗口对象
        /// </summary>
        private AssistPage6 m_AssistPage6 = RetrieveData.GetAssistPage6();
        /// <summary>
        /// Last constructed window, set in the constructor.
        /// </summary>
        public static LoadTest instance;
        /// <summary>
        /// Win32 call used by ClearMemory to trim the process working set.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

        /// <summary>
        /// hst1 maps "btn1".."btn5" to the step buttons and hst2 maps "Image1".."Image5" to the
        /// arrows between them; both are filled in bind and looked up by building the key from a
        /// 1-based index.
        /// </summary>
        Hashtable hst1;
        Hashtable hst2;
        /// <summary>
        /// Sets the static instance, points the recorder at the GraphicViewer host and enables
        /// multi-oscilloscope ordering before forcing a memory cleanup; the drive connection is
        /// made later by Connect.
        /// </summary>
        public LoadTest()
        {
            InitializeComponent();
            m_IsConnected = false;
            instance = this;
            DataRecording.GraphParent = "GraphicViewer";
            Parameter.multiOsciOrder = true;
            ClearMemory();



        }
        void bind()
        {
            // Must run before buttonLock, buttonProperty or Getinfo, which read these tables and
            // datalist; Window_Loaded calls it first.
            hst1 = new Hashtable();
            hst1.Add("btn1", btn_step1);
            hst1.Add("btn2", btn_step2);
            hst1.Add("btn3", btn_step3);
            hst1.Add("btn4", btn_step4);
            hst1.Add("btn5", btn_step5);
            hst2 = new Hashtable();
            hst2.Add("Image1", arrow1);
            hst2.Add("Image2", arrow2);
            hst2.Add("Image3", arrow3);
            hst2.Add("Image4", arrow4);
            hst2.Add("Image5", arrow5);

            // Order matters: Getinfo maps the n-th parameter from Fixpath to datalist[n], so txt_1
            // receives the first entry; clearing first keeps exactly eight boxes after a repeated
            // load.
            datalist.Clear();
            datalist.Add(txt_1);
            datalist.Add(txt_2);
            datalist.Add(txt_3);
            datalist.Add(txt_4);
            datalist.Add(txt_5);
            datalist.Add(txt_6);
            datalist.Add(txt_7);
            datalist.Add(txt_8);
        }
        /// <summary>
        /// 全局异常处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // An exception thrown while showing the message is caught and shown once more, and the
            // finally block marks the event handled so WPF keeps the application running instead
            // of terminating it.
            try
            {
                HandleException(e.Exception);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 异常的具体处理逻辑
        /// </summary>
        /// <param name="ex"></param>
        static void HandleException(Exception ex)
        {
            MessageBox.Show("出错了，请与开发人员联系：" + ex.Message);
        }

        /// <summary>
        /// Connect to the actual physical objects and open relevant services //连接实际物理对象，打开相关服务
        /// </summary>
        public void Connect()
        {
            // Creates fresh services and uploader on every call and subscribes the uploader's end
            // and error events to this window.
            m_MotionGeneralServices = new MotionGeneralServices();

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            // During steps 14 and 15 of a running sequence the connection marks a test as in
            // progress, which Window_Closing_1 later turns into an unusual-close flag.
            if (Parameter.operationSetp == 14 || Parameter.operationSetp == 15)
            {
                if (Parameter.running)
                {
                    Parameter.Testing = true;
                }
            }
            Parameter.LockOpenAgain = true;
            // The local num hides the static GEARDEFORM limit of the same name inside this method.
            // Without a connection at the current index the method returns before touching the
            // recorder, leaving m_IsConnected unchanged.
            int num = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            if (FenreRelConnHandlerList.Instance.GetConnection(num) == null)
            {
                return;
            }

            // Runs synchronously on the recorder's dispatcher because the labels and recorder
            // belong to the UI thread; the sixteen statistic labels are blanked on every Connect,
            // even a repeated one.
            DataRecording.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                DataRecording.Connect();
                cMax.Content = "";
                cMin.Content = "";
                cPeak.Content = "";
                cAvg.Content = "";
                cMax2.Content = "";
                cMin2.Content = "";
                cPeak2.Content = "";
                cAvg2.Content = "";
                cMax3.Content = "";
                cMin3.Content = "";
                cPeak3.Content = "";
                cAvg3.Content = "";
                cMax4.Content = "";
                cMin4.Content = "";
                cPeak4.Content = "";
                cAvg4.Content = "";


            }));

            // Only the first Connect after a Disconnect gets past here, resetting the four channel
            // statistics and setting the status-thread flags.
            if (m_IsConnected)
            {
                return;
            }
            m_IsConnected = true;

            // Zeroing cMax and cMin matters for EndRec, which prints a channel only when both are
            // non-zero.
            for (int i = 0; i < 4; i++)
            {
                Parameter.cMax[i] = 0;
                Parameter.cMin[i] = 0;
                Parameter.cPeak[i] = 0;
                Parameter.cAvg[i] = 0;
            }
            Parameter.tdStatus[0] = true;
            m_Thread = true;

        }

        void Getinfo()
        {
            // Rebuilds the command list and control map from the Parameter section of Fixpath and
            // starts an upload on axis A; bind must have filled datalist first. Unlike Connect, it
            // replaces m_DataControlsUploader and subscribes the new one.
            InitCommandListPara2(out m_CommandsList);
            InitCommandStringToControlPara2(out m_CommandStringToControl);
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");
           

        }
        //需要上传/下载的参数
        private void InitCommandListPara2(out List<string> commandsList)
        {
            // ContrastXml fills the shared Parameter.xmlDic2, which is then read; each key is
            // added as a command in the dictionary's enumeration order.
            commandsList = new List<string>();
            XmlReader.ContrastXml(Fixpath, "Parameter");
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic2)
            {
                RetrieveData.CommandsListVision(k.Key, commandsList);
            }
        }

        //命令和命名框的对应字典【可从界面上采集的参数】(key:命令 value:命令框控件)
        private void InitCommandStringToControlPara2(out Dictionary<string, Control> commandStringToControl)
        {
            // Reads Fixpath again and pairs the n-th key with datalist[n]; since datalist has
            // eight entries, a Parameter section with more than eight keys makes the indexer
            // throw. Both builders read the same file the same way, so the list and the map cover
            // the same commands.
            commandStringToControl = new Dictionary<string, Control>();
            XmlReader.ContrastXml(Fixpath, "Parameter");
            int n = 0;
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic2)
            {
                RetrieveData.CommandsDictVision(k.Key,datalist[n], commandStringToControl);
                n++;
            }
            n = 0;
        }

        public void Collect(int x1, int x2, int num)
        {
            // Shorthand for a recording request with fixed trailing arguments; only the first
            // three values vary.
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(x1, x2, num, 3, 1, 3, 0, 0);
            return;
        }


        /// <summary>
        /// Cut off the connection between the actual physical object and the open service//断开与实际物理对象的连接以及关闭开启的服务
        /// </summary>
        public void Disconnect( bool isCommunicationError = false)

        {
            // Stops each worker flagged in btnTag, also stopping the recorder when RecStat is "2"
            // or "3", then clears the flag so a second call does not abort the same thread again.
            lockNum1 = 0;
            if (btnTag[0])
            {
                fileThread.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[0] = false;
            }
            if (btnTag[1])
            {
                fileThread2.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[1] = false;
            }
            if (btnTag[2])
            {
                fileThread3.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                fileThread4.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[3] = false;
            }
            if (btnTag[4])
            {
                fileThread5.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[4] = false;
            }
            if (btnTag[5])
            {
                fileThread6.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[5] = false;
            }
            // Resets test state so a later Connect starts clean; the helper windows and the
            // recorder are closed on the recorder's dispatcher because they belong to the UI
            // thread.
            IsEnd = false;
            Parameter.forceOrder[2] = false;
            tdStatus = false;
            m_IsConnected = false;
            DataRecording.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                #region clean oscilloscope//配和解决方案
                m_AssistPage1.Close();
                m_AssistPage1.Disconnect(false);
                m_AssistPage2.Close();
                m_AssistPage2.Disconnect(false);
                DataRecording.Disconnect(false);
                Parameter.LockOpenAgain = false;

                #endregion
            }));
            Parameter.tdStatus[0] = false;
            m_Thread= false;
        }

        public void ThisClose()
        {
            // Closes the recorder on its dispatcher first, then the window, which runs
            // Window_Closing_1.
            DataRecording.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                DataRecording.Close();
                Parameter.LockOpenAgain = false;

            }));
            this.Close();
        }
        void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, which this MouseLeftButtonDown handler
            // guarantees.
            DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Close() raises Window_Closing_1 first, which already performs the full shutdown; the
            // lines after it then clear the same shared flags a second time.
            this.Close();
           Parameter.open = "";
            DataRecording.Disconnect(false);
            Parameter.tdStatus[0] = false;
            m_Thread = false;
        }


        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            // Aborts each running worker, stopping the recorder when RecStat is "2" or "3", then
            // resets shared flags so other windows see this one as closed (m_windowStatus[0] true,
            // m_ONOFF "Close"). Closing during a running test sets Parameter.Unusual_close; the
            // torque and jitter helpers and the load and plan views are closed too.
            if (btnTag[0])
            {
               
                fileThread.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[0] = false;
            }
            if (btnTag[1])
            {

                fileThread2.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[1] = false;
            }
            if (btnTag[2])
            {

                fileThread3.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                
                fileThread4.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[3] = false;
            }
            if (btnTag[4])
            {

                fileThread5.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[4] = false;
            }
            if (btnTag[5])
            {

                fileThread6.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[5] = false;
            }
            flag = false;
            Parameter.forceOrder[2] = false;
            lockNum1 = 0;
            IsEnd = false;
            if (Parameter.Testing)
            {
                Parameter.Unusual_close = true;
            }
            tdStatus = false;
            m_startup = true;
            m_ONOFF = "Close";
            closedStatus  = true;
            picSaveStatus[5] = false;
            Parameter.tdStatus[0] = false;
            m_Thread = false;
            Parameter.m_windowStatus[0] = true;
            Parameter.LockOpenAgain = false;
            Parameter.multiOsciOrder = false;
            Parameter.open = "";
            m_AssistPage6.Close();
            m_AssistPage7.Close();
            DataRecording.Disconnect(false);
            RetrieveData.CloseLoad();
            RetrieveData.ClosePlanA();
        }
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // m_startup is true on the first load and set again on closing, so LoadPage is put
            // back at the left edge each time the window opens after a close.
            if (m_startup)
            {
                this.LoadPage.Left = 0;
            }
            m_ONOFF = "";
            closedStatus = false;
            m_Thread = true;
            Parameter.m_windowStatus[0] = false;
            Parameter.tdStatus[0] = true;
            this.Activate();
            // Version "Q" uses the initial-test title and "L" the load-test title; "L" also
            // rearranges the header controls through hiddenlabel.
            if (Parameter.Versions == "Q")
            {
                ServoTitle.Text = "初测测试";
            }
            else if (Parameter.Versions == "L")
            {
                ServoTitle.Text = "负载测试";
                hiddenlabel();
            }
            // Order matters: bind fills the tables buttonLock uses, readSelectXML fills the lists
            // iniSelect binds, and readConfigFiles loads the indices autoChoice applies; applying
            // those indices raises the SelectionChanged handlers, which rebuild Parameter.xmlPath
            // and write the indices back.
            bind();
            readSelectXML();
            iniSelect();
            setDocumentPath();
            readConfigFiles();
            autoChoice();
            imagesPath();
            // Relocks the buttons at the step stored in the config so an interrupted session
            // resumes there.
            buttonLock(m_operationSetp);
            DataRecording.instance.SizeChange(130 - 32, 10, 700, 400, 140, 600, 800, 400);

            // The tick handler is attached here, but the timer is started only by the saving
            // routines.
            Save_Timer.Interval = TimeSpan.FromMilliseconds(50);
            Save_Timer.Tick += new EventHandler(SaveTimer_Start);
            //1秒延时,用于状态显示
            tdStatus = true;
            // Status loop: sleeps one second, then copies the Parameter status strings into the
            // fields and text boxes through a blocking Invoke. It also carries two hand-offs:
            // NewParameter starts EndRec, and Getpic starts the screenshot.
            new Thread(() =>
            {
                while (tdStatus)
                {
                    Thread.Sleep(1000);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        RecStat = Parameter.m_RecStatString;
                        // drPageList slot 20 feeds MotorStat, which the load test polls for "4"
                        // after each move; slot 1 feeds Val, the position that RecPos parses.
                        MotorStat = Parameter.drPageList[20];
                        btns.Text = MotorStat;
                        Val = Parameter.drPageList[1];
                        txt_err.Text = Parameter.Errinfo;
                        txt_cc.Text = Parameter.drPageList[22];
                        txt_wd.Text = Parameter.drPageList[5];
                        txt_volt.Text = Parameter.drPageList[7];
                        Tbox_Torque.Text = Parameter.drPageList[6];
                        Tbox_Parameter1.Text = Parameter.drPageList[12];
                        Tbox_Parameter2.Text = Parameter.drPageList[13];
                        // NewParameter is consumed here, so each new set of recorded statistics
                        // triggers EndRec once.
                        if (Parameter.NewParameter)
                        {
                            Parameter.NewParameter = false;
                            EndRec();
                        }
                        if (Getpic)
                        {
                            Getpic = false;
                            this.Activate();
                            ToSavePic();
                        }
                    }));
                }
            })
            { IsBackground = true }.Start();

            // Reapplies the recorder layout through the fifth button's handler; the arguments are
            // not read.
            btn_step5_Click(null, null);
        }

        /// <summary>
        /// 手动截图
        /// </summary>
        private void ToSavePic()
       
        {
            // Waits s_delay ms on a pool thread, then captures through the dispatcher in
            // autoSavePic.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(s_delay);
                autoSavePic();
            });
        }
        /// <summary>
        /// 停止录波
        /// </summary>
        private void EndRec()
        {
            // After a one-second pause the evaluation runs on the UI thread: switch the motor off
            // unless Parameter.brake asks to keep it (the flag is consumed), print the four
            // channel statistics, judge the no-load deformation if IsEnd is set, advance the
            // torque-test step machine and request a screenshot. SetMotionMode then runs from the
            // pool thread.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (!Parameter.brake)
                    {
                        m_MotionGeneralServices.MotorOff("A");
                    }
                    else
                    {
                        Parameter.brake = false;
                    }

                    // A channel is printed only when both its max and min are non-zero, so
                    // channels left at zero by Connect are not shown.
                    for (int i = 0; i < 4; i++)
                    {
                        if (Parameter.cMax[i] != 0 && Parameter.cMin[i] != 0)
                        {
                            txt_guide.AppendText(Parameter.m_ParaList[i] + "        " + "最大值:" + Parameter.cMax[i].ToString() + "      " + "最小值:" + Parameter.cMin[i].ToString() + "      " + "峰峰值:" + Parameter.cPeak[i].ToString() + "      " + "平均值:" + Parameter.cAvg[i].ToString("F0") + "\r\n");
                        }
                    }
                    #region NewFunction-20230609-1130
                    ///Completely empty spring deformation, judge good or bad
                    if (IsEnd)
                    {
                        // Passes only if both |cMax[0]| and |cMin[0]| are strictly below the limit
                        // in TBOX_DefErr; for a limit of 300, max 250 and min -280 pass, min -310
                        // fails. The result is written to the report only in the "Q" version.
                        IsEnd = false;
                        if (Math.Abs(Parameter.cMax[0]) < Convert.ToInt32(TBOX_DefErr.Text) && Math.Abs(Parameter.cMin[0]) < Convert.ToInt32(TBOX_DefErr.Text))
                        {
                            System.Windows.MessageBox.Show("测试通过");
                            if (Parameter.Versions == "Q")
                            {
                                 File.AppendAllText(TxtPath, "负载前空载DeformMotor测试通过   " + "最大值: " + Parameter.cMax[0].ToString() + "  " + "最小值: " + Parameter.cMin[0].ToString() + " " + "峰峰值: " + Parameter.cPeak[0].ToString() + "  " + "平均值: " + Parameter.cAvg[0].ToString() + "\r\n");
                            }                               
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("DeformMotor超差，请停止测试，联系研发查看!");
                            if (Parameter.Versions == "Q")
                            {
                                File.AppendAllText(TxtPath, "负载前空载DeformMotor测试DeformMotor超出规定范围   " + "最大值: " + Parameter.cMax[0].ToString() + "  " + "最小值: " + Parameter.cMin[0].ToString() + " " + "峰峰值: " + Parameter.cPeak[0].ToString() + "  " + "平均值: " + Parameter.cAvg[0].ToString() + "\r\n");
                            }                              
                        }
                    }
                    #endregion
                    // Each EndRec advances the speed sequence one step: the rounded average of
                    // channel 0 goes into asp3Array[0..5] for speeds 1 to 6, e.g. 12.6 formats as
                    // "13" and is stored as 13. After the sixth the step name is cleared and the
                    // torque page collects, writes and saves the values.
                    if (Parameter.TorqueTestStep == "速度1")
                    {
                        Parameter.asp3Array[0] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度2";
                    }
                    else if (Parameter.TorqueTestStep == "速度2")
                    {
                        Parameter.asp3Array[1] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度3";
                    }
                    else if (Parameter.TorqueTestStep == "速度3")
                    {
                        Parameter.asp3Array[2] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度4";
                    }
                    else if (Parameter.TorqueTestStep == "速度4")
                    {
                        Parameter.asp3Array[3] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度5";
                    }
                    else if (Parameter.TorqueTestStep == "速度5")
                    {
                        Parameter.asp3Array[4] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度6";
                    }
                    else if (Parameter.TorqueTestStep == "速度6")
                    {
                        Parameter.asp3Array[5] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "";
                        m_AssistPage6.GetInfo();
                        m_MotionGeneralServices.SetSpecialNum("A");
                        m_MotionGeneralServices.SetSpecialNum3("A");
                        m_AssistPage6.Save();
                    }
                    // These chains advance the no-load and loaded deformation sequences (enable,
                    // forward, reverse, done) one step per call; no chain matches a name produced
                    // by an earlier chain, so a single EndRec never advances two steps.
                    if (Parameter.TorqueTestStep == "空载-使能采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "空载-正转采集DeformMotor";
                    }
                    else if (Parameter.TorqueTestStep == "空载-正转采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "空载-反转采集DeformMotor";
                    }
                    else if (Parameter.TorqueTestStep == "空载-反转采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "";
                    }
                    if (Parameter.TorqueTestStep == "负载-使能采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "负载-正转采集DeformMotor";
                    }
                    else if (Parameter.TorqueTestStep == "负载-正转采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "负载-反转采集DeformMotor";
                    }
                    else if (Parameter.TorqueTestStep == "负载-反转采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "";
                    }
                    else if (Parameter.TorqueTestStep == "负载标定")
                    {
                        // Load calibration stores the rounded average in asp3Array[13] and the
                        // torque typed in Tbox_Torque1 in asp3Array[14]; Convert.ToInt32 throws if
                        // that box does not hold an integer.
                        Parameter.asp3Array[13] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.asp3Array[14] = Convert.ToInt32(Tbox_Torque1.Text);
                        Parameter.TorqueTestStep = "";
                        m_AssistPage6.GetInfo();
                        m_MotionGeneralServices.SetSpecialNum2("A");
                        m_MotionGeneralServices.SetSpecialNum4("A");
                        m_AssistPage6.Save();
                    }
                    // Clearing forceOrder[2] and setting Getpic hands the screenshot to the status
                    // loop on its next tick.
                    Parameter.forceOrder[2] = false;
                    Getpic = true;
                }));
                m_MotionGeneralServices.SetMotionMode("A", 0);

                
            });
        }
       
        /// <summary>
        /// 进度条
        /// </summary>
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            // Advances the progress bar every 50 ms and watches the shared save flag. When the
            // flag is seen it is cleared and, while lockNum1 is 0, a one-shot five-second timer is
            // armed and lockNum1 raised, so further flags before the confirmation do not arm a
            // second timer.
            Prog.Value += 1;

            if (Parameter.Instance.m_IsSave)
            {
                Parameter.Instance.m_IsSave = false;

                if (lockNum1 == 0)
                {
                    if (!Parameter.Instance.m_IsSave)
                    {

                        // System.Timers.Timer raises Elapsed on a pool thread, which is why
                        // WaitCommand_6000 marshals back through the dispatcher.
                        System.Timers.Timer timer;
                        // Create a timer with a five second interval.
                        timer = new System.Timers.Timer(5000);
                        // Hook up the Elapsed event for the timer.
                        timer.Elapsed += WaitCommand_6000;
                        timer.AutoReset = false;
                        timer.Enabled = true;
                        timer.Start();
                        lockNum1 = lockNum1 + 1;
                    }
                }
            }
        }


        /// <summary>
        /// 提示成功
        /// </summary>
        public void ClearTbox(bool flag1, bool flag2,string msg1="",string msg2="")
        {
            // Callable from worker threads because the work is marshalled to the dispatcher; it
            // optionally clears TXT_Gui and txt_guide, then appends the given texts, and any
            // exception is swallowed.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (flag1)
                    {
                        TXT_Gui.Clear();
                    }
                    if (flag2)
                    {
                        txt_guide.Clear();
                    }
                    TXT_Gui.AppendText(msg1);
                    txt_guide.AppendText(msg2);
                }
                catch { }
            }));
        }
        /// <summary>
        /// 提示成功
        /// </summary>
        private void WaitCommand_6000(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Ends the save cycle: fills and stops the progress bar, shows the confirmation (with
            // a power-cycle request when flag is set, or English text when comboboxStyle is set),
            // re-enables the window and hides the bar. A second, two-second timer then reopens the
            // lockNum1 gate.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Prog.Value = 100;
                Save_Timer.Stop();
                string msg = "保存成功";
                if (flag)
                {
                    msg += ",请断电重启!";
                }
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show(msg, "提示");
                }
                else
                {
                    System.Windows.MessageBox.Show("Saved！", "Tips");
                }
                this.IsEnabled = true;
                Prog.Visibility = Visibility.Hidden;
                Prog.Value = 0;
                System.Timers.Timer timer;
                // Create a timer with a two second interval.
                timer = new System.Timers.Timer(2000);
                // Hook up the Elapsed event for the timer.
                timer.Elapsed += WaitCommand_6066;
                timer.AutoReset = false;
                timer.Enabled = true;
                timer.Start();
            }));


        }
        private void WaitCommand_6066(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a pool thread; only resets the gate so a later save flag can arm a new
            // confirmation.
            lockNum1 = 0;
        }
        /// <summary>
        /// 读取关节和左右连接头接口用户接收补偿至值
        /// </summary>
        private void readSelectXML()
        {
            // The first seven lists are cleared so a repeat load replaces their items. For each
            // element group, GetElements fills a scratch dictionary whose values become the list
            // items, and the dictionary is cleared between groups so values do not carry over.
            s_Client.Clear();
            s_Axis.Clear();
            s_Motor.Clear();
            s_Model.Clear();
            s_Ratio.Clear();
            s_Multi.Clear();
            s_Mount.Clear();


            XDocument document = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\下拉框配置文件.xml"));

            Dictionary<string, string> xmlDictionary = new Dictionary<string, string>();

            MotionGeneralServices.GetElements(document.Root.Elements("Client"), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                s_Client.Add(n.Value);
            }
            xmlDictionary.Clear();

            MotionGeneralServices.GetElements(document.Root.Elements("Motor"), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                s_Motor.Add(n.Value);
            }
            xmlDictionary.Clear();

            MotionGeneralServices.GetElements(document.Root.Elements("Axis"), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                s_Axis.Add(n.Value);
            }
            xmlDictionary.Clear();

            MotionGeneralServices.GetElements(document.Root.Elements("Model"), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                s_Model.Add(n.Value);
            }
            xmlDictionary.Clear();

            MotionGeneralServices.GetElements(document.Root.Elements("Ratio"), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                s_Ratio.Add(n.Value);
            }
            xmlDictionary.Clear();

            MotionGeneralServices.GetElements(document.Root.Elements("Multi"), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                s_Multi.Add(n.Value);
            }
            xmlDictionary.Clear();

            MotionGeneralServices.GetElements(document.Root.Elements("Mount"), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                s_Mount.Add(n.Value);
            }
            xmlDictionary.Clear();

            MotionGeneralServices.GetElements(document.Root.Elements("Name"), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                s_Name.Add(n.Value);
            }
        }
        /// <summary>
        /// 初始化下拉框
        /// </summary>
        private void iniSelect()
        {
            // The selections are applied later by autoChoice, after readConfigFiles has loaded the
            // stored indices.
            Select_User.ItemsSource = s_Client;
            Select_motor.ItemsSource = s_Motor;
            Select_model.ItemsSource = s_Model;
            Select_gearation.ItemsSource = s_Ratio;
            COM_Body.ItemsSource = s_Name;
        }
        /// <summary>
        /// 根据下拉框值拼凑存储串口目录路径
        /// </summary>
        public void setDocumentPath()
        {
            // The user part is the numeric index, the others are the texts after the last colon of
            // the selected items, so each selection handler calls this again. Example: index 0,
            // motor "M", model "X", ratio "R" and empty mount and encoder texts give
            // ...\QualityConfigFile\0\M\X\R\\\ConfigFile.xml.
            Parameter.xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + Select_User.SelectedIndex.ToString() + "\\" + motorText + "\\" + modelText + "\\" + gearationText + "\\" + MountType + "\\" + encoderText + "\\ConfigFile.xml");
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        private void readConfigFiles()  //Configuration file reading function//配置文件读取功能
        {
            // Each numeric node goes through Convert.ToInt32, so a node whose text is not an
            // integer throws and stops the rest of Window_Loaded. Most settings come from xmlpath;
            // the serial, step, temperature limits, GEARDEFORM limit, operator, delays, torque and
            // initial encoder value come from xmlpath2.
            string text = "";

            m_encoder = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//驱动器", text));//编码器类型
            m_eRobSNo = XmlReader.readNodeValue(xmlpath2, "初测界面//序列号", text);//序列号
            m_eRobUser = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//用户类别", text));//用户类别
            m_eRobAxis = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//轴号", text));//轴向
            m_eRobMotor = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//电机类型", text));//电机类别
            m_eRobModel = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//关节型号", text));//型号
            m_eRobGearation = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//减速比", text));//减速比
            m_install = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//正反装", text));
            m_eRobEncoder = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//单多圈", text));//单多圈
            m_operationSetp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//步骤", text));//当前操作的步骤
            m_CurrErr = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//允许电机电流误差", text));
            m_DeformMotorErr = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//允许弹性形变量误差", text));
            m_Brake = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//刹车测试保持电压降低步长", text));//保持电压压降
            Maxnum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "PCBA//温度上限", text));//温度上限
            Minnum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "PCBA//温度下限", text));//温度下限
            num = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//GEARDEFORM标准", text));//GEARDEFORM判定值
            User = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "质检界面//操作员", text));//操作员
            m_delay= Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//刹车测试延时", text));
            s_delay = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//截图延时", text));
            m_Torque = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "负载界面//扭矩", text));
            LdEncValue = XmlReader.readNodeValue(xmlpath2, "初测界面//初始值", text);
        }

        /// <summary>
        /// 上次操作步骤
        /// </summary>
        private void autoChoice()
        {
            // Assigning SelectedIndex raises the matching SelectionChanged handler when the index
            // changes, which updates the path texts and writes the index straight back. Motor
            // indices 0 and 1 map to fixed type names assigned after the handler has run; other
            // indices use the combo's displayed text.
            COM_Body.SelectedIndex = User;
            Select_User.SelectedIndex = m_eRobUser;
            Select_motor.SelectedIndex = m_eRobMotor;
            Select_model.SelectedIndex = m_eRobModel;
            Select_gearation.SelectedIndex = m_eRobGearation;
            txt_SNo.Text = m_eRobSNo;
            COM_Torque.SelectedIndex = m_Torque;
            if (Select_motor.SelectedIndex==0)
            {
                Parameter.MotorType = "2代电机";
            }
            else if (Select_motor.SelectedIndex == 1)
            {
                Parameter.MotorType = "3代电机";
            }
            else
            {
                Parameter.MotorType = Select_motor.Text;
            }
            // Later steps read these boxes: TBOX_Err in EndTest, TBOX_DefErr in EndRec,
            // Tbox_BreakVolless in the brake tests.
            TBOX_Err.Text = m_CurrErr.ToString();
            TBOX_DefErr.Text = m_DeformMotorErr.ToString();
            Tbox_BreakVolless.Text = m_Brake.ToString();
        }

       /// <summary>
        /// 界面缩小
       /// </summary>
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 自动截图
        /// </summary>
        private void autoSavePic()
        {
            // Window coordinates are device-independent units, so they are scaled by DPI/96 to get
            // screen pixels: 120 DPI gives 1.25, 144 gives 1.5, 192 gives 2; at 144 DPI a Left of
            // 100 becomes pixel 150. At any other DPI no capture is taken.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                float num = System.Drawing.Graphics.FromHwnd(IntPtr.Zero).DpiX;
              
                if (num == 96)
                {
                    CaptureScreen(this.Left, this.Top, this.Width, this.Height);
                }
                else if (num == 120)
                {
                    CaptureScreen(this.Left * 1.25, this.Top * 1.25, this.Width * 1.25, this.Height * 1.25);
                }
                else if (num == 144)
                {
                    CaptureScreen(this.Left * 1.5, this.Top * 1.5, this.Width * 1.5, this.Height * 1.5);//截图
                }
                else if (num == 192)
                {
                    CaptureScreen(this.Left * 2, this.Top * 2, this.Width * 2, this.Height * 2);
                }
            }));
        }
        
        /// <summary>
        /// 截取屏幕图片
        /// </summary>
        private void CaptureScreen(double x,double y, double width, double height)
        {
            // For versions Q, I, L and C the folder is Desktop\<data folder>\yyyy\MM\dd\<serial>,
            // with the data folder name set only for Q and L. Because the desktop path is rooted,
            // Path.Combine returns it unchanged and the base directory is dropped; other versions
            // save under a time-stamped folder below the application directory.
            string MyDesktopPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);//获取电脑桌面目录
            string files = "";
            if (Parameter.Versions=="Q")
            {
                files = "初测数据";
            }
            else if (Parameter.Versions == "L")
            {
                files = "负载测试采集数据";
            }
            string SNo = Parameter.eRobSNo;
            string DetID = "";
            if (Parameter.Versions == "Q" || Parameter.Versions == "I" || Parameter.Versions == "L" || Parameter.Versions == "C")
            {
                DetID = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MyDesktopPath + "\\" + files + "\\" + DateTime.Now.ToString("yyyy") + "\\" + DateTime.Now.ToString("MM") + "\\" + DateTime.Now.ToString("dd") + "\\" + SNo);
            }
            else
            {
                DetID = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Self_check_report\\Self_check_report_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
            }
            
            // The file name comes from Parameter.picName, set by the step that requested the
            // recording; it is cleared at the end so the next capture needs a fresh name.
            string saveString = DetID + "\\" + Parameter.picName + ".jpeg";
            if (!Directory.Exists(DetID))
                Directory.CreateDirectory(DetID);
 

            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
            // neighbour, e.g. 150.5 becomes 150.
            int xx = Convert.ToInt32(x);
            int yy = Convert.ToInt32(y);
            int ww = Convert.ToInt32(width);
            int hh = Convert.ToInt32(height);


            // bitmap image
            Bitmap bmp = new Bitmap(ww, hh);
            Graphics g = Graphics.FromImage(bmp);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            // CopyFromScreen copies from screen point (xx, yy) into the bitmap origin, so anything
            // covering the window at that moment is captured as well.
            g.CopyFromScreen(xx, yy, 0, 0, new System.Drawing.Size(ww, hh));
            // save to clipboard.
            try
            {
                // A clipboard failure, for example when another process holds it, is ignored so
                // the file is still saved.
                System.Windows.Forms.Clipboard.SetImage(bmp);
            }
            catch
            {

            }
            // save to file
            bmp.Save(saveString, System.Drawing.Imaging.ImageFormat.Jpeg);
            // Opens the folder in the shell, then flags Parameter.OsciTriger and funTriger to mark
            // the capture as done.
            System.Diagnostics.Process.Start(DetID);
            Parameter.OsciTriger = true;
            funTriger=true;
            Parameter.picName="";
        }
        /// <summary>
        /// 传动精度运动路径
        /// </summary>
        private void imagesPath()
        {
            // Fills the six model image paths once; the list lives in Parameter, so later windows
            // reuse it.
            if (Parameter.imagesPath2.Count == 0)
            {
                Parameter.imagesPath2.Clear();
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\70型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\80型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\90型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\110型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\142型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\170型号.png"));
            }
        }

        /// <summary>
        /// 界面关闭
        /// </summary>
        private void autoClose()
        {
            // Marshals ThisClose to the UI thread so it can be called from a worker.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.ThisClose();
            }));
        }

        /// <summary>
        /// 清除内存
        /// </summary>
        public static void ClearMemory()
        {
            // Collects, waits for finalizers, then collects again so objects released by
            // finalizers are reclaimed in the second pass. On Windows NT, SetProcessWorkingSetSize
            // with -1 and -1 asks the system to trim the working set, which lowers resident
            // memory, not the managed heap.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }

        /// <summary>
        /// 录波界面
        /// </summary>
        private void tbox_stat_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            
        }

        private void DataRecording_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// 按钮功能设置
        /// </summary>
        /// <param name="Mode"></param>
        private void buttonProperty(int Mode)//Mode is the mode of different operation steps//Mode为不同操作步骤的模式，
        {
            // Hides all buttons and arrows, then shows button i with the name of node i from the
            // step file chosen by Mode (0 double read head, 1 single, 2 load with torque, 3 load
            // without) and an arrow after every button but the last; the node count is written
            // back for buttonLock and Clean_M_Click. Example: three nodes show buttons 1 to 3 and
            // arrows 1 and 2; a sixth node finds no button.
            XmlNodeList nodes;
            for (int i = 1; i <= hst1.Count; i++)
            {
                ((Button)hst1["btn" + i.ToString()]).Visibility = Visibility.Hidden;
            }
            for (int i = 1; i <= hst2.Count; i++)
            {
                ((System.Windows.Controls.Image)hst2["Image" + i.ToString()]).Visibility = Visibility.Hidden;
            }
            if (Mode == 0)
            {
                XmlReader.AddTestitem(m_Path, out nodes);
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//双读头步骤", nodes.Count.ToString());
                for (int i = 1; i <= nodes.Count; i++)
                {
                    Button btn = (Button)hst1["btn" + i.ToString()];
                    System.Windows.Controls.Image img = (System.Windows.Controls.Image)hst2["Image" + i.ToString()];
                    try
                    {
                        // A caption that cannot be assigned is skipped, leaving the previous text
                        // on the button.
                        btn.Content = nodes[i - 1].Name;
                    }
                    catch { }
                    btn.Visibility = Visibility.Visible;
                    if (i != nodes.Count)
                    {
                        img.Visibility = Visibility.Visible;
                    }
                }

            }
            else if (Mode == 1)
            {
                XmlReader.AddTestitem(s_Path, out nodes);
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//单读头步骤", nodes.Count.ToString());
                for (int i = 1; i <= nodes.Count; i++)
                {
                    Button btn = (Button)hst1["btn" + i.ToString()];
                    System.Windows.Controls.Image img = (System.Windows.Controls.Image)hst2["Image" + i.ToString()];
                    try
                    {
                        btn.Content = nodes[i - 1].Name;
                    }
                    catch { }

                    btn.Visibility = Visibility.Visible;
                    if (i != nodes.Count)
                    {
                        img.Visibility = Visibility.Visible;
                    }
                }
            }
            else if (Mode == 2)
            {
                XmlReader.AddTestitem(Torque_Path, out nodes);
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//负载测试步骤", nodes.Count.ToString());
                for (int i = 1; i <= nodes.Count; i++)
                {
                    Button btn = (Button)hst1["btn" + i.ToString()];
                    System.Windows.Controls.Image img = (System.Windows.Controls.Image)hst2["Image" + i.ToString()];
                    try
                    {
                        btn.Content = nodes[i - 1].Name;
                    }
                    catch { }

                    btn.Visibility = Visibility.Visible;
                    if (i != nodes.Count)
                    {
                        img.Visibility = Visibility.Visible;
                    }
                }
            }
            else if (Mode == 3)
            {
                XmlReader.AddTestitem(NoTorque_Path, out nodes);
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//负载测试步骤", nodes.Count.ToString());
                for (int i = 1; i <= nodes.Count; i++)
                {
                    Button btn = (Button)hst1["btn" + i.ToString()];
                    System.Windows.Controls.Image img = (System.Windows.Controls.Image)hst2["Image" + i.ToString()];
                    try
                    {
                        btn.Content = nodes[i - 1].Name;
                    }
                    catch { }

                    btn.Visibility = Visibility.Visible;
                    if (i != nodes.Count)
                    {
                        img.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        //隐藏
        private void m_HiddenButton(int TestNum)
        {
            // Cuts the visible sequence at TestNum: with five buttons and TestNum 3, arrows 3 and
            // 4 and buttons 4 and 5 are hidden; arrow 5 lies outside the i < hst2.Count range.
            for (int i = 1; i <= hst1.Count; i++)
            {
                if (i >= TestNum && i < hst2.Count)
                {
                    ((System.Windows.Controls.Image)hst2["Image" + i.ToString()]).Visibility = Visibility.Hidden;
                }
                if (i > TestNum)
                {
                    ((Button)hst1["btn" + i.ToString()]).Visibility = Visibility.Hidden;
                }
            }


        }

        /// <summary>
        /// 下拉框及文本框状态显示
        /// </summary>
        private void Select_Encoder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        private void txt_SNoChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every keystroke: an empty box shows a prompt and stores nothing; otherwise
            // the text becomes the shared serial number, used for the report and screenshot
            // folders, and is written to the history config.
            if (txt_SNo.Text.Length == 0)
            {
                System.Windows.MessageBox.Show("请输入关节序列号！", "提示");
                return;
            }
            Parameter.eRobSNo = txt_SNo.Text;
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//序列号", txt_SNo.Text);
        }
        private void Select_user_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the text after the last colon of the item, e.g. "3: abc" gives "abc";
            // setDocumentPath still uses the numeric index for the user part.
            string text = Select_User.SelectedItem.ToString();
            userText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//用户类别", Select_User.SelectedIndex.ToString());
        }

        private void Select_motor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Select_motor.SelectedItem.ToString();
            motorText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            // When the user changes the motor later, the displayed text becomes
            // Parameter.MotorType; during autoChoice the fixed names assigned after this handler
            // take effect.
            Parameter.MotorType = Select_motor.Text;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//电机类型", Select_motor.SelectedIndex.ToString());
        }

        private void Select_axis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        private void Select_model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Select_model.SelectedItem.ToString();
            modelText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            // The model text also becomes Parameter.m_Mode, and an open torque page (m_ONOFF "")
            // redraws its picture.
            Parameter.m_Mode = modelText;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//关节型号", Select_model.SelectedIndex.ToString());
            if (m_AssistPage6.m_ONOFF == "")
            {
                m_AssistPage6.showpic();
            }            
        }

        private void Select_gearation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Select_gearation.SelectedItem.ToString();
            gearationText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            // The ratio text becomes Parameter.m_Geration; GetDeviceType matches the same
            // displayed text when the serial is written.
            Parameter.m_Geration = gearationText;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//减速比", Select_gearation.SelectedIndex.ToString());
        }



        private void Select_Mount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          
        }

        private void Select_encoderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
    
        #region Test steps//测试步骤
        /// <summary>
        /// 切换测试界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Clean_M_Click(object sender, RoutedEventArgs e)
        {
            
            // Alternates on each click: the first click enables every button, the next relocks
            // them at the stored step. A stored step at or past the load-test step count becomes
            // 0; the step is read from the load-page key, while the reset is written to the
            // initial-test step key.
            int num;
            string text = "";
            num = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//负载测试步骤", text));
            m_operationSetp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "负载界面//步骤", text));
            if (m_operationSetp>=num)
            {
                m_operationSetp = 0;
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", "0");
            }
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

        /// <summary>
        /// 第一步
        /// </summary>
        private void btn_step1_Click(object sender, RoutedEventArgs e)
        {
            // Every step button follows this order: store step, relock (step 1 marks button 1
            // green and enables button 2), persist the step, then run the item named by the
            // caption. Step one also checks txt_wd, refreshed by the status loop, against
            // Minnum..Maxnum; non-integer text there makes Convert.ToInt32 throw.
            step = 1;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step1.Content.ToString());
            if (Convert.ToInt32(txt_wd.Text) < Minnum || Convert.ToInt32(txt_wd.Text) > Maxnum)
            {
                System.Windows.MessageBox.Show("温度异常！");
            }
        }
        #region FwMove BkMove   
        private void FwMove(string num)
        {
            // FwMove and BkMove are called from the load-test worker and marshal a numbered
            // progress line to the UI thread; display errors are shown rather than thrown back to
            // the worker.
            this.Dispatcher.Invoke(new Action(() =>
            { try { TXT_Gui.AppendText("第" + num + "次向前运动\n"); } catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message); } }));
        }
        private void BkMove(string num)
        {
            this.Dispatcher.Invoke(new Action(() =>
            { try { TXT_Gui.AppendText("第" + num + "次向后运动\n"); } catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message); } }));
        }
        #endregion
        /// <summary>
        /// 测试界面状态提示
        /// </summary>
        /// <param name="msg"></param>
        public void ShowText(string msg)
        {
            // Replaces TXT_Gui with a single line; it touches the control directly, so callers
            // must be on the UI thread.
            TXT_Gui.Clear();
            TXT_Gui.AppendText(msg + "\r\n");
            TXT_Gui.ScrollToEnd();
        }
        /// <summary>
        /// 运动顺序
        /// </summary>
        /// <param name="testitem"></param>
        private void Comply_Test(string testitem)
        {
            // Resets the graph, prepares the report file, wraps the step counter and runs the
            // routine whose keyword appears in testitem. The first matching keyword wins, so a
            // caption containing two keywords runs only the earlier branch; captions containing
            // "mosFet" run nothing, and a caption with no known keyword only prepares the report.
            txt_guide.Clear();
            if (Parameter.Versions == "L")
            {
                TXT_Gui.Clear();
                TXT_Gui.AppendText(testitem + "\r\n");
                TXT_Gui.ScrollToEnd();
            }

            Parameter.forceOrder[2] = false;
            if (ResetGraphEvent != null)
            {
                FenreRelSimpleEventArgs args = new FenreRelSimpleEventArgs();
                ResetGraphEvent(this, args);
            }
            // num is the number of step buttons, used for wrapping step below.
            int num = hst1.Count;
            string MyDesktopPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);//获取电脑桌面目录
            string files = "";
            if (Parameter.Versions == "Q")
            {
                files = "初测数据";
            }
            else if (Parameter.Versions == "L")
            {
                files = "负载测试采集数据";
            }

            // Same folder rule as CaptureScreen: the rooted desktop path makes Path.Combine ignore
            // the base directory. The folder and report are created on first use and the header is
            // written only when the report does not exist, so repeated steps append to one file
            // per serial and day.
            string DetID = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MyDesktopPath + "\\" + files + "\\" + DateTime.Now.ToString("yyyy") + "\\" + DateTime.Now.ToString("MM") + "\\" + DateTime.Now.ToString("dd") + "\\" + Parameter.eRobSNo);
            if (!Directory.Exists(DetID))
            {
                Directory.CreateDirectory(DetID);
            }
            string SavePath = DetID + "\\测试报告.txt";
            TxtPath= SavePath;
            if (!File.Exists(SavePath))
            {
                using (StreamWriter writer = new StreamWriter(SavePath))
                {
                    writer.Write("当前模组信息 ：" + "\r\n"
                        + "关节序列号:" + txt_SNo.Text + "\r\n"
                        + "开始测试时间:" + DateTime.Now.ToString("yyyy/M/d") + "\r\n"
                        + "测试人: " + COM_Body.Text + "\r\n"
                        + "\r\n");
                }
            }
       
            // Once step reaches the button count it goes back to 0 and is persisted, so the next
            // session starts from the beginning.
            if (step >= num)
            {
                step = 0;
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", "0");
            }
         
            // Only the initial test replaces TXT_Gui with the hints for the current step.
            if (Parameter.Versions == "Q")
            {
                tipsShow("步骤" + step.ToString());
            }

            if (!testitem.Contains("mosFet"))
            {       
                if (testitem.Contains("配置参数"))
                {
                    File.AppendAllText(SavePath, "已进行固件参数核对\r\n");
                    Fwide();
                }
                else if (testitem.Contains("固件版本"))
                {
                    File.AppendAllText(SavePath, "已进行固件版本核对\r\n");
                    FwCheck();
                }
                else if (testitem.Contains("母线"))
                {
                    File.AppendAllText(SavePath, "已进行母线电压检查\r\n");
                    Voltage();
                }
                else if (testitem.Contains("初始化参数"))
                {
                    
                    File.AppendAllText(SavePath, "已写入初始化参数\r\n");
                    InitParamt();
                }
                else if (testitem.Contains("外编码器"))
                {
                    File.AppendAllText(SavePath, "外编码器校准\r\n");
                    OeCoder();
                }
                else if (testitem.Contains("内编码器"))
                {
                    File.AppendAllText(SavePath, "内编码器校准\r\n");
                    IeCoder();
                }
                else if (testitem.Contains("跳零波形"))
                {
                    File.AppendAllText(SavePath, "已抓取三相电流跳零波形\r\n");
                    Parameter.picName = "跳零三相电流";
                    THC();
                }
                else if (testitem.Contains("电角度"))
                {
                    File.AppendAllText(SavePath, "设置电角度补偿值\r\n");
                    Currd();
                }
                else if (testitem.Contains("600RPM"))
                {
                    File.AppendAllText(SavePath, "已进行600RPM电机电流功耗测试\r\n");
                    Parameter.picName = "电流和功耗(600RPM)";
                    SixbRPM();
                }
                else if (testitem.Contains("额定转速"))
                {
                    File.AppendAllText(SavePath, "已进行额定转速电机电流功耗测试\r\n");
                    Parameter.picName = "电流和功耗(额定转速)";
                    RatSpeed();
                }
                else if (testitem.Contains("60RPM"))
                {
                    File.AppendAllText(SavePath, "已进行60RPM刹车临界值测试\r\n");
                    Parameter.picName = "60RPM刹车测试";
                    SixsRPM();
                }
                else if (testitem.Contains("300RPM"))
                {
                    File.AppendAllText(SavePath, "已进行300RPM刹车临界值测试\r\n");
                    Parameter.picName = "300RPM刹车测试";
                    ThreebRPM();
                }
                else if (testitem.Contains("零点标定"))
                {
                    File.AppendAllText(SavePath, "零点标定\r\n");
                    ZeroCalib();
                }
                else if (testitem.Contains("关节校准"))
                {
                    // The worker-thread branches return while their btnTag flag is set, before
                    // writing to the report, so a repeated click neither logs nor starts a second
                    // thread.
                    if (btnTag[0])
                    {
                        return;
                    }
                    File.AppendAllText(SavePath, "关节校准\r\n");
                    Jointcalib();
                }
                else if (testitem.Contains("齿隙"))
                {
                    if (btnTag[1])
                    {
                        return;
                    }
                    File.AppendAllText(SavePath, "齿隙测试\r\n");
                    GearboxBackL();
                }
                else if (testitem.Contains("全闭环"))
                {
                    File.AppendAllText(SavePath, "全闭环\r\n");
                    fullloop();
                }
                else if (testitem.Contains("正转"))
                {
                    File.AppendAllText(SavePath, "正转\r\n");
                 
                    FwTest();
                }
                else if (testitem.Contains("多圈功能测试"))
                {
                    File.AppendAllText(SavePath, "多圈功能\r\n");
                    m_duoquan();
                }
                else if (testitem.Contains("设置出厂参数"))
                {
                    File.AppendAllText(SavePath, "已设置出厂参数\r\n");
                    SetFactoryParameter();
                }
                else if (testitem.Contains("备份出厂参数"))
                {
                    File.AppendAllText(SavePath, "已备份出厂参数\r\n");
                    Backupparameter();
                }
                else if (testitem.Contains("恢复出厂参数"))
                {
                    File.AppendAllText(SavePath, "已恢复出厂参数\r\n");
                    // flag makes the next save confirmation ask for a power-cycle.
                    flag = true;
                    ResetFacpara();
                }
                else if (testitem.Contains("运动测试"))
                {
                    if (btnTag[2])
                    {
                        return;
                    }
                    File.AppendAllText(SavePath, "运动测试\r\n");
                    Runtest();
                }
                else if (testitem.Contains("保存"))
                {
                    File.AppendAllText(SavePath, "保存\r\n");
                    m_Save();
                }
                else if (testitem.Contains("打开编码器"))
                {
                    
                }
                else if (testitem.Contains("空载DeformMotor") || testitem.Contains("空载采集DeformMotor"))
                {
                    // IsEnd makes the following EndRec judge the deformation against TBOX_DefErr.
                    IsEnd = true;
                    if (Parameter.Versions == "Q")
                    {
                        File.AppendAllText(SavePath, "已进行空载DeformMotor采集\r\n");
                    }
                    m_DeformMotor();
                }
                else if (testitem.Contains("参数核对"))
                {
                    ParameterCheck();
                }
                else if (testitem.Contains("扭矩标定测试"))
                {
                    OpenTorquePage();
                }
                else if (testitem.Contains("传动精度测试"))
                {
                    Parameter.picName = "传动精度";
                    if (btnTag[3])
                    {
                        System.Windows.MessageBox.Show("测试正在进行中，请勿重复点击");
                        return;
                    }
                    Precision();
                }
                else if (testitem.Contains("抖动测试"))
                {
                    JitterTest();
                }
                else if (testitem.Contains("负载测试"))
                {
                    if (btnTag[5])
                    {
                        System.Windows.MessageBox.Show("测试正在进行中，请勿重复点击");
                        return;
                    }
                    // The flag is set on the UI thread before the worker starts, so a second click
                    // is refused even if the first thread has not yet run.
                    btnTag[5] = true;
                    fileThread6 = new Thread(autoTest6);
                    fileThread6.Start();
                }
                else if (testitem.Contains("此步骤不存在"))
                {
                    if (btnTag[4])
                    {
                        System.Windows.MessageBox.Show("测试正在进行中，请勿重复点击");
                        return;
                    }
                    btnTag[4] = true;
                    fileThread5 = new Thread(autoTest5);
                    fileThread5.Start();
                }

            }   
        }

        /// <summary>
        /// 固件版本核对
        /// </summary>
        private void FwCheck()
        {
            // Lists the six error-bit lists in tbox_1, or a no-error note when all are empty; a
            // "4001" entry stops the check with a firmware-type message. Otherwise the last
            // character of versionArray[1] picks the message: "1" and "0" ask the operator to
            // compare the module's ports with the expected firmware, while a value shorter than
            // two characters or ending otherwise shows nothing.
            tbox_1.Clear();
            //检测完成后分析状态字信息，如有报错则弹出报警信息
            for (int i = 0; i < Parameter.errorBitList1.Count; i++)
            {
                tbox_1.AppendText(Parameter.errorBitList1[i]);
            }
            for (int i = 0; i < Parameter.errorBitList2.Count; i++)
            {
                tbox_1.AppendText(Parameter.errorBitList2[i]);
            }
            for (int i = 0; i < Parameter.errorBitList3.Count; i++)
            {
                tbox_1.AppendText(Parameter.errorBitList3[i]);
            }
            for (int i = 0; i < Parameter.errorBitList4.Count; i++)
            {
                tbox_1.AppendText(Parameter.errorBitList4[i]);
            }
            for (int i = 0; i < Parameter.errorBitList5.Count; i++)
            {
                tbox_1.AppendText(Parameter.errorBitList5[i]);
            }
            for (int i = 0; i < Parameter.errorBitList6.Count; i++)
            {
                tbox_1.AppendText(Parameter.errorBitList6[i]);
            }
            if (String.IsNullOrEmpty(tbox_1.Text))
            {
                tbox_1.AppendText("无报错");
            }
            if (tbox_1.Text.Contains("4001"))
            {
                System.Windows.MessageBox.Show("固件版本错误，当前固件版本为EtherCAT，应烧入固件版本为CANopen");
                return;
            }
            if (Parameter.versionArray[1].Length < 2)
                return;
            if (Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length-1, 1) == "1")
            {
                System.Windows.MessageBox.Show("检测到当前模组固件为CANopen版本，请检查模组上方是否有EtherCAT网口" + "\r\n" + "\r\n" 
                                            + "1、有EtherCAT网口：该模组固件可能烧写错误，请查看表单确认该模组固件版本，如表单记录该模组固件版本为EtherCAT，则该模组烧写固件错误，请贴上标签，停止测试。" 
                                            + "\r\n" + "\r\n" 
                                            + "2、没有EtherCAT网口：该模组固件版本烧写无误。");
            }
            else if (Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1, 1) == "0")
            {
                System.Windows.MessageBox.Show("检测到当前模组固件为EtherCAT版本，请检查模组上方是否有EtherCAT网口" + "\r\n" + "\r\n" 
                                            + "1、有EtherCAT网口：请查看表单该模组是否为EtherCAT版本，如表单记录固件版本为CANopen版本，则该模组固件版本烧写错误，请贴上标签，停止测试。" 
                                            + "\r\n" + "\r\n" 
                                            + "2、没有EtherCAT网口：该模组固件版本烧写错误。");
            }
        }

        /// <summary>
        /// 传动精度
        /// </summary>
        private void Precision()
        {
            // Sets btnTag[3] before starting so Comply_Test refuses a second run; autoTest4 clears
            // it.
            btnTag[3] = true;
            fileThread4 = new Thread(autoTest4);
            fileThread4.Start();
        }

        /// <summary>
        /// 参数核对
        /// </summary>
        private void ParameterCheck()
        {
            // Helper windows follow one life-cycle rule: WPF cannot show a closed window again, so
            // a "Close" state fetches a new one from RetrieveData; a "first" state shows the
            // existing one; an open window is brought forward, here through Actfun and elsewhere
            // by Hide and Show.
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
        }

        /// <summary>
        /// 抖动测试
        /// </summary>
        private void JitterTest()
        {
            // Hide followed by Show brings an already open jitter window to the front.
            if (m_AssistPage7.m_ONOFF == "Close")
            {
                m_AssistPage7 = RetrieveData.GetAssistPage7();
                m_AssistPage7.Show();
            }
            else if (m_AssistPage7.m_ONOFF == "first")
            {
                m_AssistPage7.Show();
            }
            else
            {
                m_AssistPage7.Hide();
                m_AssistPage7.Show();
            }
        }

        /// <summary>
        /// 空载DeformMotor
        /// </summary>
        private void m_DeformMotor()
        {
            // Runs on a pool thread: names the picture after the step, starts continuous motion at
            // speed 5566 (ContinuousRelative marshals to the UI thread), waits two seconds, then
            // requests the recording. EndRec judges the result because Comply_Test set IsEnd.
            Task.Factory.StartNew(() =>
            {
                Parameter.picName = "空载DeformMotor采集" + step.ToString();
            
                ContinuousRelative(5566);
                Thread.Sleep(2000);
                Parameter.ViewNum[0] = 43;
               
                OscilloscopeLibrary.DataRecording.instance.AddTestitem(9, 8, 1, 3, 1, 3, 0, 0);
            });
            return;

        }
        #endregion

        #region Button settings//按钮设置
        /// <summary>
        /// 按钮锁定功能
        /// </summary>
        /// <param name="setpNum"></param>
        private void buttonLock(int setpNum)//Button lock function
        {
            // In the load test the stored step count is read, and reaching it wraps to 0. At 0
            // every button is grey and disabled except the first; otherwise buttons up to setpNum
            // turn green, the next is enabled and later ones disabled. Example with five buttons
            // and setpNum 2: buttons 1 and 2 green, 3 enabled, 4 and 5 disabled. Outside the load
            // test m_testStepQ stays 0.
            int m_testStepQ = 0;
            string text = "";
            if (Parameter.Versions == "L")
            {
                m_testStepQ= Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//负载测试步骤", text));
            }
                   
            if (setpNum == m_testStepQ)
            {
                setpNum = 0;
            }
            for (int i = 1; i <= hst1.Count; i++)
            {
                if (setpNum == 0)
                {
                    Button btn = (Button)hst1["btn" + i.ToString()];
                    btn.Background = System.Windows.Media.Brushes.LightGray;
                    btn.IsEnabled = false;
                    btn_step1.IsEnabled = true;
                }
                else if (i < setpNum + 1)
                {
                    ((Button)hst1["btn" + i.ToString()]).Background = System.Windows.Media.Brushes.Green;
                }
                else if (i < setpNum + 2)
                {
                    ((Button)hst1["btn" + i.ToString()]).IsEnabled = true;
                }
                else
                {
                    ((Button)hst1["btn" + i.ToString()]).IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// 读取手动配置测试步骤状态提示文件
        /// </summary>
        /// <param name="setp"></param>
        private void tipsShow(string setp)
        {
            
            // Loads the hint file on every call and appends the values of the element named by
            // setp, e.g. "步骤2"; when the file has no such element TXT_Gui stays empty.
            TXT_Gui.Text = "";
            XDocument document = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\文本框配置文件.xml"));
            Dictionary<string, string> xmlDictionary = new Dictionary<string, string>();

            MotionGeneralServices.GetElements(document.Root.Elements(setp), xmlDictionary, "Left");
            foreach (KeyValuePair<string, string> n in xmlDictionary)
            {
                TXT_Gui.AppendText(n.Value + "\r\n");
            }
            
            xmlDictionary.Clear();
        }
        /// <summary>
        /// 第二步
        /// </summary>
        private void btn_step2_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as step one, without the temperature check.
            step = 2;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step2.Content.ToString());

        }
        /// <summary>
        /// 第三步
        /// </summary>
        private void btn_step3_Click(object sender, RoutedEventArgs e)
        {
            step = 3;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step3.Content.ToString());

        }
        /// <summary>
        /// 第四步
        /// </summary>
        private void btn_step4_Click(object sender, RoutedEventArgs e)
        {
            step = 4;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step4.Content.ToString());
        }
        /// <summary>
        /// 第五步
        /// </summary>
        private void btn_step5_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other step buttons it runs no test; it only reapplies the recorder
            // layout.
            DataRecording.instance.SizeChange(130 - 32, 10, 700, 400, 140, 600, 800, 400);
        }
        /// <summary>
        /// 第六步
        /// </summary>
        private void btn_step6_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第七步
        /// </summary>
        private void btn_step7_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第八步
        /// </summary>
        private void btn_step8_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第九步
        /// </summary>
        private void btn_step9_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十步
        /// </summary>
        private void btn_step10_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十一步
        /// </summary>
        private void btn_step11_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十二步
        /// </summary>
        private void btn_step12_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十三步
        /// </summary>
        private void btn_step13_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十四步
        /// </summary>
        private void btn_step14_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十五步
        /// </summary>
        private void btn_step15_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十六步
        /// </summary>
        private void btn_step16_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十七步
        /// </summary>
        private void btn_step17_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十八步
        /// </summary>
        private void btn_step18_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第十九步
        /// </summary>
        private void btn_step19_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第二十步
        /// </summary>
        private void btn_step20_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第二十一步
        /// </summary>
        private void btn_step21_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第二十二步
        /// </summary>
        private void btn_step22_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第二十三步
        /// </summary>
        private void btn_step23_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 第二十四步
        /// </summary>
        private void btn_step24_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region Method under execution//执行方法
        /// <summary>
        /// 逆变器检测
        /// </summary>
        private void MosFet()
        {
           
        }

        /// <summary>
        /// 固件参数核对
        /// </summary>
        private void Fwide()
        {
            versionCompared();
        }

        /// <summary>
        /// 母线电压检查
        /// </summary>
        private void Voltage()
        {
            // When the upper-cased serial contains the four-letter prefix, the characters after it
            // are decoded and written to the drive as custom array values before the voltage
            // check; the positions assume the prefix starts at index 0. If the character at index
            // 4 is not 0, 1 or 2 the number part is two characters padded with "0", otherwise
            // three. Example: prefix plus "70HIA0123Z" gives "070", motor "H", model "I" turned
            // into "1", ratio "A".
            if (txt_SNo.Text.ToUpper().Contains("EROB"))
            {
                
                string seriesNum = "";
                string seriesMotor = "";
                string seriesModel = "";
                string seriesGearRatio = "";
                if (txt_SNo.Text.Substring(4,1) != "0" && txt_SNo.Text.Substring(4, 1) != "1" && txt_SNo.Text.Substring(4, 1) != "2")
                {
                    seriesNum = "0"+ txt_SNo.Text.Substring(4, 2);
                    seriesMotor = txt_SNo.Text.Substring(6, 1);
                    seriesModel = txt_SNo.Text.Substring(7, 1);
                    if (seriesModel=="I" || seriesModel== "i")
                    {
                        seriesModel = "1";
                    }
                    seriesGearRatio = txt_SNo.Text.Substring(8,1);
                }
                else       
                {
                    seriesNum = txt_SNo.Text.Substring(4, 3);
                    seriesMotor = txt_SNo.Text.Substring(7, 1);
                    seriesModel = txt_SNo.Text.Substring(8, 1);
                    if (seriesModel == "I" || seriesModel == "i")
                    {
                        seriesModel = "1";
                    }
                    seriesGearRatio = txt_SNo.Text.Substring(9, 1);
                }
                              

                string sNum1, sNum2, sNum3, sNum4, sNum5;
                GetDeviceType(seriesNum, seriesMotor, seriesModel, seriesGearRatio, out sNum1, out sNum2, out sNum3, out sNum4, out sNum5);

                    // The five codes from GetDeviceType are concatenated and parsed as
                    // hexadecimal; codes "1", "2", "0", "3", "A" give 0x1203A = 73786.
                    int writeSNo1 = Convert.ToInt32(sNum1 + sNum2 + sNum3 + sNum4 + sNum5, 16);

                    string year = DateTime.Now.ToString("yyyy");
                    string month = DateTime.Now.ToString("MM");
                    string day = DateTime.Now.ToString("dd");

                    // The date is packed as hex digits: last year digit, month as one hex digit,
                    // day as two; year digit 5, month 12 and day 31 give "5C1F", which is 23583.
                    string year1 = year.Substring(year.Length - 1, 1);       
                    month = Convert.ToInt32(month).ToString("X1");
                    day = Convert.ToInt32(day).ToString("X2");
                    int writeSNo2 = Convert.ToInt32(year1 + month + day, 16);

                    m_CommandListSender = new CommandListSender();
                    m_MessagesList = new List<string>();
                    if (txt_SNo.Text.Substring(4, 1) != "0" && txt_SNo.Text.Substring(4, 1) != "1" && txt_SNo.Text.Substring(4, 1) != "2")
                    {
                        // ACustomArray[1] takes the characters after the ratio code up to, but not
                        // including, the last one; for prefix plus "70HIA0123Z" that is "0123".
                        m_MessagesList.Add("ACustomArray[1]=" + txt_SNo.Text.Substring(9, txt_SNo.Text.Length - 10) + "\r");
                    }
                    else
                    {
                        m_MessagesList.Add("ACustomArray[1]=" + txt_SNo.Text.Substring(10, txt_SNo.Text.Length - 11) + "\r");
                    }
                
                    m_MessagesList.Add("ACustomArray[2]=" + writeSNo1.ToString() + "\r");
                    m_MessagesList.Add("ACustomArray[3]=" + writeSNo2.ToString() + "\r");
                    // Sent as one batch: the trailing serial digits, the device code and the
                    // packed date.
                    m_CommandListSender.Send(m_MessagesList, true);
                
            }
         
            string text = "";
            int num1;
            // Passes when the reading, with thousands separators removed, lies within the
            // configured range of 48000: with a range of 2000, 46500 passes and 50500 does not.
            num1 = Convert.ToInt32(XmlReader.readNodeValue(svPath, "标准值//母线电压范围", text));
            if (Math.Abs(Convert.ToInt32(txt_volt.Text.Replace(",", "")) - 48000) <= num1)
            {
                TXT_Gui.AppendText("母线电压正常" + "\r\n");
            }
            else
            {
                TXT_Gui.AppendText("母线电压异常，如电源箱设置无误请停止测试，联系研发查看" + "\r\n");
            }
        }

        /// <summary>
        /// Looks each part up in five sections of the device info file: after ContrastXml_ loads a
        /// section into the shared Parameter.xmlDic2, the key of an entry whose value matches,
        /// minus its first character, becomes the code. With several matches the last wins; with
        /// none the code stays empty. The second code matches the displayed gear-ratio text, and p4
        /// is matched in the fifth section.
        /// </summary>
        private void GetDeviceType(string p1, string p2, string p3, string p4, out string num1, out string num2, out string num3, out string num4, out string num5)
        {
            num1 = "";
            num2 = "";
            num3 = "";
            num4 = "";
            num5 = "";
            string sNoPath= Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\eRobInfo.xml");

            // Clearing the shared dictionary also discards whatever Getinfo loaded into it.
            Parameter.xmlDic2.Clear();
            XmlReader.ContrastXml_(sNoPath, "Parameter1");
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic2)
            {
                if (k.Value == p1)
                {
                    num1 = k.Key.Substring(1, k.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(sNoPath, "Parameter2");
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic2)
            {
                if (k.Value == Select_gearation.Text)
                {
                    num2 = k.Key.Substring(1, k.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(sNoPath, "Parameter3");
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic2)
            {
                if (k.Value == p2)
                {
                    num3 = k.Key.Substring(1, k.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(sNoPath, "Parameter4");
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic2)
            {
                if (k.Value == p3)
                {
                    num4 = k.Key.Substring(1, k.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(sNoPath, "Parameter5");
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic2)
            {
                if (k.Value == p4)
                {
                    num5 = k.Key.Substring(1, k.Key.Length - 1);
                }
            }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParamt()
        {
            // Records operation step 6 for encoder type 0, otherwise 4, applies the special
            // setting, loads the initialization section from Parameter.xmlPath, adds LdEncOffset
            // from the history config, then writes and saves everything; the window stays disabled
            // until the save confirmation.
            if (m_encoder==0)
            {
                Parameter.operationSetp = 6;
            }
            else
            {
                Parameter.operationSetp = 4;
            }

            m_MotionGeneralServices.specialSetting("A");
            XmlReader.GetXMLKV(Parameter.xmlPath, "写入初始化参数");
            Parameter.xmlDic.Add("LdEncOffset", LdEncValue);

            m_MotionGeneralServices.writeCommand("A", false);
            m_MotionGeneralServices.Save("A");
            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }
        /// <summary>
        /// 外编码器校准
        /// </summary>
        private void OeCoder()
        {
            // Sets operation step 5 and the step marker, then opens the calibration window under
            // the same life-cycle rule as ParameterCheck, connecting it and fixing axis A when it
            // is newly shown.
            Parameter.operationSetp = 5;
            Parameter.setpMark = "外编码器校准";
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
        /// 内编码器校准
        /// </summary>
        private void IeCoder()
        {
            // Same as OeCoder, but only the step marker changes; Parameter.operationSetp keeps its
            // previous value.
            Parameter.setpMark = "内编码器校准";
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
        /// 跳零三相电流
        /// </summary>
        private void THC()
        {
            // Sets step 7 and the channel and lock counters, writes the zero-jump command set with
            // the true flag, points view slots 0 to 2 at 22 to 24 and requests the recording; six
            // seconds later OpenMottorConfigure waits for the zero flag and forces zero. Failures
            // loading or writing the commands are shown but do not stop the recording request.
            Parameter.operationSetp = 7;
            Parameter.cNum = 3;
            Parameter.gLockNum = 0;
            Parameter.picName = "跳零三相电流";
            try
            {
                XmlReader.GetXMLKV(Parameter.xmlPath, "抓跳零");
            }
            catch( Exception  e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
            try
            {
                m_MotionGeneralServices.writeCommand("A", true);
            }
            catch(Exception e) 
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }

            Parameter.ViewNum[0] = 22;
            Parameter.ViewNum[1] = 23;
            Parameter.ViewNum[2] = 24;
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(6, 13, 3, 3, 1, 3, 0, 0);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(6000);
                OpenMottorConfigure();
            
            });
            return;
           

        }
        /// <summary>
        /// 电角度d值
        /// </summary>
        private void Currd()
        {
            Parameter.operationSetp = 8;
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
        /// 600RPM电机电流功耗
        /// </summary>
        private void SixbRPM()
        {
            // Selects mode 0 and writes the 600 RPM command set; a pool thread then waits two
            // seconds, switches the motor on and begins, waits two more seconds and requests the
            // recording.
            Parameter.picName = "电流和功耗(600RPM)";
            m_MotionGeneralServices.SetMotionMode("A", 0);
            XmlReader.GetXMLKV(Parameter.xmlPath, "电流和功耗600RPM");
          
            m_MotionGeneralServices.writeCommand("A", false);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(2000);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");

                Thread.Sleep(2000);

                Parameter.ViewNum[0] = 21;
                OscilloscopeLibrary.DataRecording.instance.AddTestitem(6, 7, 1, 3, 1, 3, 0, 0);
                return;
            });

        }
        /// <summary>
        /// 额定转速电机电流功耗
        /// </summary>
        private void RatSpeed()
        {
            // Same timing as SixbRPM, without resetting the motion mode first.
            Parameter.picName = "电流和功耗(额定转速)";
            XmlReader.GetXMLKV(Parameter.xmlPath, "电流和功耗额定转速");
            m_MotionGeneralServices.writeCommand("A", false);

            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(2000);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");

                Thread.Sleep(2000);

                Parameter.ViewNum[0] = 21;
                OscilloscopeLibrary.DataRecording.instance.AddTestitem(0, 2, 1, 3, 1, 3, 0, 0);
                return;
            });


        }
        /// <summary>
        /// 60RPM刹车
        /// </summary>
        private void SixsRPM()
        {
            // Builds the falling hold-value list for the brake test: BreakVoltL is turned into a
            // whole percentage of 65535 (40 if absent), back into a raw value, and stepped down by
            // Tbox_BreakVolless (35 when 0) while not negative. Example: 26214 gives 40%, so the
            // list runs 26214, 26179, ... 34, which is 749 values; 30000 gives 45% and starts at
            // 29490.
            string rec = "";
            Parameter.picName = "60RPM刹车测试";
            XmlReader.GetXMLKV(Parameter.xmlPath, "刹车测试60RPM");
            m_MotionGeneralServices.writeCommand("A", false);
            int pwmPer = 40;
            double pwmPer_ = 0;
            Parameter.testLnumber = 0;
            Parameter.AtestList.Clear();
            XmlReader.GetXMLKV(Parameter.xmlPath, "写入初始化参数");
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic)
            {
                if (k.Key == "BreakVoltL")
                {
                    pwmPer = Convert.ToInt32(k.Value) * 100 / 65535;
                }

            }
            int m_subtract=Convert.ToInt32(Tbox_BreakVolless.Text);
           
            if (m_subtract == 0)
            {
                m_subtract = 35;
            }
            double nn = ((double)pwmPer) * 0.01 * 65535;
            // Truncation works on the string form: everything after the decimal point is dropped,
            // e.g. 29490.75 becomes 29490.
            while (nn >= 0)
            {
                rec = nn.ToString();
                if (rec.Contains("."))
                {
                    int er = (nn.ToString()).IndexOf(".");
                    rec = rec.Substring(0, er);
                }
                pwmPer_ = Convert.ToInt32(rec);
                Parameter.AtestList.Add(pwmPer_.ToString());
                nn = nn- m_subtract;

            }

            // One writeCommandTest call is made here, then one per list entry from the pool
            // thread, 10 ms apart, with testLnumber counting them; 749 entries take about 7.5 s
            // after the m_delay wait and the two-second start.
            m_MotionGeneralServices.writeCommandTest("A");
            Parameter.ViewNum[0] = 34;
            Parameter.ViewNum[1] = 21;
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(6, 14, 2, 3, 1, 3, 0, 0);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(m_delay);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
                Thread.Sleep(2000);
                while (Parameter.testLnumber < Parameter.AtestList.Count)
                {
                    m_MotionGeneralServices.writeCommandTest("A");
                    Parameter.testLnumber++;
                    Thread.Sleep(10);
                }
            });

        }
        /// <summary>
        /// 300RPM刹车
        /// </summary>
        private void ThreebRPM()
        {
            // Same procedure as SixsRPM, using the 300 RPM command set.
            Parameter.picName = "300RPM刹车测试";
            string rec = "";
            XmlReader.GetXMLKV(Parameter.xmlPath, "刹车测试300RPM");
            m_MotionGeneralServices.writeCommand("A", false);
            int pwmPer = 40;
            double pwmPer_ = 0;
            Parameter.testLnumber = 0;
            Parameter.AtestList.Clear();
            XmlReader.GetXMLKV(Parameter.xmlPath, "写入初始化参数");
            foreach (KeyValuePair<string, string> k in Parameter.xmlDic)
            {
                if (k.Key == "BreakVoltL")
                {
                    pwmPer = Convert.ToInt32(k.Value) * 100 / 65535;
                }

            }
            int m_subtract = Convert.ToInt32(Tbox_BreakVolless.Text);

            if (m_subtract == 0)
            {
                m_subtract = 35;
            }
            double nn = ((double)pwmPer) * 0.01 * 65535;
            while (nn >= 0)
            {
                rec = nn.ToString();
                if (rec.Contains("."))
                {
                    int er = (nn.ToString()).IndexOf(".");
                    rec = rec.Substring(0, er);
                }
                pwmPer_ = Convert.ToInt32(rec);
                Parameter.AtestList.Add(pwmPer_.ToString());
                nn = nn - m_subtract;
            }
            m_MotionGeneralServices.writeCommandTest("A");
            Parameter.ViewNum[0] = 34;
            Parameter.ViewNum[1] = 21;
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(6, 14, 2, 3, 1, 3, 0, 0);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(m_delay);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
                Thread.Sleep(2000);
                while (Parameter.testLnumber < Parameter.AtestList.Count)
                {
                    m_MotionGeneralServices.writeCommandTest("A");
                    Parameter.testLnumber++;
                    Thread.Sleep(10);
                }
            });
        }
        /// <summary>
        /// 零点标定
        /// </summary>
        private void ZeroCalib()
        {
            // Writes the hold-voltage restore set and clears the guide text; no further
            // calibration runs here.
            XmlReader.GetXMLKV(Parameter.xmlPath, "恢复保持电压");
            m_MotionGeneralServices.writeCommand("A", false);
            TXT_Gui.Clear();

           
        }
        /// <summary>
        /// 关节校准
        /// </summary>
        private void Jointcalib()
        {
            // JointStat 1 marks the start; autoTest waits for it to reach 2 and then 3.
            Parameter.JointStat = 1;
            btnTag[0] = true;
            fileThread = new Thread(autoTest);
            fileThread.Start();
        }
        /// <summary>
        /// 减速机齿隙
        /// </summary>
        private void GearboxBackL()
        {
            // GearStat 1 starts the sequence; autoTest2 waits for 2 after the forward run and 0
            // after the reverse run.
            Parameter.GearStat = 1;
            btnTag[1] = true;
            fileThread2 = new Thread(autoTest2);
            fileThread2.Start();
        }
        /// <summary>
        /// 全闭环
        /// </summary>
        private void fullloop()
        {
            // Writes the full-closed-loop set and saves, then waits for the save confirmation like
            // the other saving steps.
            XmlReader.GetXMLKV(Parameter.xmlPath, "开启全闭环");
            m_MotionGeneralServices.writeCommand("A", false);
            m_MotionGeneralServices.Save("A");
            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }
        /// <summary>
        /// 正转
        /// </summary>
        private void FwTest()
        {
            // The forward step and the multi-turn step both open the motion test window.
            OpenTestMotion();
        }
        /// <summary>
        /// 多圈功能
        /// </summary>
        private void m_duoquan()
        {
            OpenTestMotion();
        }
        /// <summary>
        /// 设置出厂参数
        /// </summary>
        private void SetFactoryParameter()
        {
            // Writes the factory parameter set from Parameter.xmlPath, saves, and disables the
            // window until the confirmation.
            TXT_Gui.Text = "";
            XmlReader.GetXMLKV(Parameter.xmlPath, "出厂参数");
           
            m_MotionGeneralServices.writeCommand("A", false);
            m_MotionGeneralServices.Save("A");
            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }
        /// <summary>
        /// 备份出厂参数
        /// </summary>
        private void Backupparameter()
        {
            // Backup goes through BackSave instead of writeCommand; the confirmation cycle is the
            // same.
            m_MotionGeneralServices.BackSave("A");

            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }
        /// <summary>
        /// 恢复出厂参数
        /// </summary>
        private void ResetFacpara()
        {

            // Calls the error function with 1 and resume with 43605, then saves; m_Save issues the
            // same two calls with 0.
            m_MotionGeneralServices.ErrFunOn20("A", 1);
            m_MotionGeneralServices.ResumePar("A", 43605);

            m_MotionGeneralServices.Save("A");

            Prog.Visibility = Visibility.Visible;

            this.IsEnabled = false;
            Save_Timer.Start();

        }
        /// <summary>
        /// 运动测试
        /// </summary>
        private void Runtest()
        {
            // TBOX_P7 is filled by the deformation upload (GEARDEFOFF); any value there other than
            // a single space blocks the test with a request to power-cycle first.
            if (TBOX_P7.Text != "" && TBOX_P7.Text != " ")
            {
                System.Windows.MessageBox.Show("请先断电重启，再进行运动测试！");
                return;
            }
            btnTag[2] = true;
            fileThread3 = new Thread(autoTest3);
            fileThread3.Start();
        }
        /// <summary>
        /// 保存
        /// </summary>
        private void m_Save()
        {

            // Sends Montor with 5566, then the error-function and resume calls with 0, and saves.
            m_MotionGeneralServices.Montor("A", 5566);
            m_MotionGeneralServices.ErrFunOn20("A", 0);
            m_MotionGeneralServices.ResumePar("A", 0);
            m_MotionGeneralServices.Save("A");

            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }
        /// <summary>
        /// 释放测试按钮
        /// </summary>
        private void buttonRelease()
        {
            // Enables every step button without changing colours, so any step can be rerun.
            for (int i = 1; i <= hst1.Count; i++)
            {
                ((Button)hst1["btn" + i.ToString()]).IsEnabled = true;
            }
        }
        #endregion

        #region Clean up zero//清零
        public  void OpenMottorConfigure()
        {
            // The dispatcher only starts a pool task; the task polls Parameter.PCBAFZero[6] every
            // 500 ms, consumes the flag, forces the recorder trigger, subscribes to the motion
            // services' error and end events, then runs the zero judgment and force-zero on axis
            // A.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Task.Factory.StartNew(() =>
                {
                    do
                    {
                        Thread.Sleep(500);
                    }
                    while (!Parameter.PCBAFZero[6]);
                    Parameter.PCBAFZero[6] = false;
                    DataRecording.instance.forceTrigger();

                    Parameter.zeroLock = false;
                    #region subscribe events //订阅事件
                    m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
                    m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
                    #endregion

                    m_MotionGeneralServices.ForceZerojudgment("A", "4");
                    m_MotionGeneralServices.ForceZero("A");
                });
            }));
        }
        #endregion

        #region 测试界面运行点击事件->打开测试界面
        public void OpenTestMotion()
        {
            // The test motion window is fetched from RetrieveData on every call and fetched again
            // when its last instance was closed.
            TestMotion m_TestMotion = RetrieveData.GetTestMotion();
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
        #endregion

        #region Error event handling//错误事件处理
        /// <summary>
        /// Error event handling//事件句柄
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // For move senders, the text between the first character and "=" is taken, e.g.
            // "ABacksave=1" gives "Backsave"; a message without "=" ends the handler before the
            // window is re-enabled. Otherwise the window and exit image are re-enabled and
            // ErrorEvent is raised with new empty arguments.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {

                int vindex = e.Message.IndexOf("=");
                if (vindex < 0)
                    return;
                string axis1 = e.Message.Substring(1, vindex - 1);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    if (axis1 == "Backsave")
                    {
                    }

                }));


            }

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;

                IMG_Exit.IsEnabled = true;
            }));
            if (ErrorEvent != null)
            {
                FenreRelSimpleEventArgs args = new FenreRelSimpleEventArgs();
                ErrorEvent(this, args);
            }
        }
        #endregion

        #region 服务结束事件处理【完成命令链条后处理】
        /// <summary>
        /// 服务结束事件处理【完成命令链条后处理】
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Reacts only to a bare MotorOn without "=": the window is disabled and a new
            // downloader fills the controls from m_CommandsList and m_CommandStringToControl,
            // which an earlier upload setup must have built. A download starts when the controller
            // reply contains "0" or "1"; other replies start none.
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {

                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = false;

                    IMG_Exit.IsEnabled = false;
                }));
                DataControlsDownloader m_DataControlsDownloader = new DataControlsDownloader();
                m_DataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                m_DataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string axis = "A";
                if (axis == null || axis == "")
                {
                    axis = "A";
                }
                if (e.MessageFromController.Contains("0"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }

            }
        }
        #endregion

        #region 下载后处理
        /// <summary>
        /// Download post-processing//下载后处理
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-enables the window and passes the downloader's own sender and arguments on,
            // unlike the upload handler, which raises its event with this window and new
            // arguments.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }
        #endregion

        #region 开始上传数据
        /// <summary>
        /// 开始上传数据
        /// </summary>
        private void StartUploadingData()
        {
            // Requires m_DataControlsUploader from Connect or Getinfo; the window is disabled on
            // the UI thread and re-enabled by UploadEndedEventHandler or ErrorEventHandler.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = false;
            }));
            string axis = "A";
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }
        #endregion

        #region 上传后处理
        /// <summary>
        /// Upload post-processing//上传后处理
        /// </summary>
        private void UploadEndedEventHandler(object sender,FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            if (UploadEndedEvent != null)
            {
                FenreRelSimpleEventArgs args = new FenreRelSimpleEventArgs();
                UploadEndedEvent(this, args);
            }
        }
        #endregion

        #region Commands and command box lists need to be uploaded/downloaded//需要上传/下载的命令和命令框列表
        /// <summary>
        /// Initialize command list//初始化命令列表
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            // Entries must match InitCommandStringToControl one to one: Accel to txt_Acc, Decel to
            // txt_Dec, Speed to txt_Speed, RptWait to txt_Wait, DualLoopOn to TBOX_P1 and
            // GearRatio to TBOX_P3. autoTest reads TBOX_P1 and TBOX_P3 after this upload, and
            // TBOX_P3 text also sets Parameter.delayTime.
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("DualLoopOn", commandsList);
            RetrieveData.CommandsListVision("GearRatio", commandsList);
        }
        /// <summary>
        /// Initialize the corresponding dictionary between command and programmable box【Parameters that can be collected from the interface】(key:command value:command box control)
        /// //命令和命名框的对应字典
        /// 【可从界面上采集的参数】(key:命令 value:命令框控件)
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("Accel", txt_Acc, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", txt_Dec, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", txt_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", txt_Wait, commandStringToControl);
            RetrieveData.CommandsDictVision("DualLoopOn", TBOX_P1, commandStringToControl);
            RetrieveData.CommandsDictVision("GearRatio", TBOX_P3, commandStringToControl);
        }
        /// <summary>
        /// Initialize the full collection list (the deformation value of the spring)//初始化完全采集采集列表(弹簧形变值)
        /// </summary>
        private void RDParameterTest(out List<string> commandsList)
        {
            // Read list for the deformation values, paired with RSParameterTest: GEARDEFORM to
            // TBOX_P2, DEFORMMOTOR to TBOX_P4, DEFOFFMOTOR to TBOX_P6 and GEARDEFOFF to TBOX_P7.
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("GEARDEFORM", commandsList);
            RetrieveData.CommandsListVision("DEFORMMOTOR", commandsList);
            RetrieveData.CommandsListVision("DEFOFFMOTOR", commandsList);
            RetrieveData.CommandsListVision("GEARDEFOFF", commandsList);
        }

        /// <summary>
        /// Initialize the full collection list (the deformation value of the spring)//初始化完全采集采集列表(弹簧形变值)
        /// </summary>
        private void RSParameterTest(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("GEARDEFORM", TBOX_P2, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFORMMOTOR", TBOX_P4, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFOFFMOTOR", TBOX_P6, commandStringToControl);
            RetrieveData.CommandsDictVision("GEARDEFOFF", TBOX_P7, commandStringToControl);
        }
        #endregion
        #region Encapsulation function: simulation for loop//封装功能
        #region 齿隙
        /// <summary>
        /// 关节校准
        /// </summary>
        private void autoTest()
        {
            #region Formal code
            // Joint calibration on a worker thread. It restores the hold voltage, writes the
            // calibration set, uploads the motion parameters and requires DualLoopOn 0 with a gear
            // ratio present; it then zeroes the offsets, runs the motor, reads GEARDEFORM, writes
            // it back as GEARDEFOFF, checks it against num, runs with MAPTYPE 100 for delayTime+15
            // seconds and collects forward and reverse curves before writing the averaged offset
            // and saving.
            bool stopTest = false;
            XmlReader.GetXMLKV(Parameter.xmlPath, "恢复保持电压");
            m_MotionGeneralServices.writeCommand("A", false);
            XmlReader.GetXMLKV(Parameter.xmlPath,"关节校准");
            m_MotionGeneralServices.writeCommand("A", true);
            Thread.Sleep(5000);
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
            Thread.Sleep(2000);
            
            // Invoke blocks until the lambda has run, so stopTest set inside it is visible to the
            // check that follows.
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.Clear();
                Parameter.autoSetOK = true;
                Parameter.tflag = "";
                Parameter.AVGList.Clear();
                Parameter.adjustNum = "";
                Parameter.tflag = "关节校准";
                // TBOX_P1 and TBOX_P3 come from the upload started two seconds earlier; if the
                // closed loop is on or no ratio is shown, stopTest ends the thread and clears
                // btnTag[0].
                if (TBOX_P1.Text == "0"&&TBOX_P3.Text.Length>0)
                {
                    Parameter.pNameTest = "MAPTYPE";
                    Parameter.pValueTest = "0";
                    m_MotionGeneralServices.WRParameter("A");
                    TXT_Gui.AppendText("写入指令：MAPTYPE=0" + "\n");

                    Parameter.pNameTest = "GEARDEFOFF";
                    Parameter.pValueTest = "0";
                     m_MotionGeneralServices.WRParameter("A");
                    TXT_Gui.AppendText("写入指令：GEARDEFOFF=0" + "\n");

                    Parameter.pNameTest = "DEFOFFMOTOR";
                    Parameter.pValueTest = "0";
                    m_MotionGeneralServices.WRParameter("A");
                    TXT_Gui.AppendText("写入指令：DEFOFFMOTOR=0" + "\n");
                }
                else
                {
                    System.Windows.MessageBox.Show("请取消全闭环控制，再点击关节校准！");
                    stopTest = true;
                    return;
                }
            }));
            if (stopTest)
            {
                btnTag[0] = false;
                return;
            }
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                ContinuousRelative2( 131072);
                TXT_Gui.AppendText("电机正转,速度1转/s(131072)" + "\n");
                TXT_Gui.ScrollToEnd();
                
            }));
            Thread.Sleep(2000);
           
            RDParameterTest(out m_CommandsList);
            RSParameterTest(out m_CommandStringToControl);
            StartUploadingData();
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                TXT_Gui.ScrollToEnd();
            }));
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.pNameTest = "GEARDEFOFF";
                // The GEARDEFORM value read into TBOX_P2 is written back as GEARDEFOFF, then read
                // again for the check below.
                Parameter.pValueTest = TBOX_P2.Text ?? "";
                m_MotionGeneralServices.WRParameter("A");

                TXT_Gui.AppendText("写入指令：GEARDEFOFF=" + TBOX_P2.Text + "\n");
                TXT_Gui.ScrollToEnd();
            }));
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                RDParameterTest(out m_CommandsList);
                RSParameterTest(out m_CommandStringToControl);
                StartUploadingData();
            }));
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                // The second reading must lie within ±num: with num 50, -40 passes and is logged
                // to the report, while 60 stops the test and switches the motor off.
                if (Math.Abs(Convert.ToInt32(TBOX_P2.Text)) > num)
                {
                    System.Windows.MessageBox.Show("GEARDEFORM值超出标准范围，请停止测试，联系研发确认！");
                    stopTest = true;
                    return;

                }
                else
                {
                    File.AppendAllText(TxtPath, "GEARDEFORM  =  " + TBOX_P2.Text + "\r\n");
                }


                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "100";
                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("写入指令：MAPTYPE=100" + "\n");
                
                // Run time and distance follow from delayTime, which the uploaded gear ratio in
                // TBOX_P3 sets: "100" gives (100+15)*1000 = 115000 ms and 115*131072 = 15073280
                // counts; int.Parse throws for non-integer text.
                TXT_Gui.AppendText("电机保持运动时长：" + ((int.Parse(Parameter.delayTime) + 15) * 1000).ToString() + "ms" + "\n");
                TXT_Gui.AppendText("电机运动距离：" + ((int.Parse(Parameter.delayTime) + 15) * 131072).ToString() + "cnt" + "\n");
                TXT_Gui.ScrollToEnd();
                
            }));
            if (stopTest)
            {
                m_MotionGeneralServices.MotorOff("A");
                btnTag[0] = false;
                return;
            }
            Thread.Sleep((int.Parse(Parameter.delayTime) + 15) * 1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("写入指令：MAPTYPE=0" + "\n");

                m_MotionGeneralServices.MotorOff("A");
                
                TXT_Gui.AppendText("电机停止，校准进行中，请勿操作！" + "\n");
                TXT_Gui.ScrollToEnd();
            }));
            Thread.Sleep(3000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "10";
                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("写入指令：MAPTYPE=10" + "\n");
                
            }));
            Thread.Sleep(1000);

            // Starts the motor from the worker path and busy-waits in 5 ms steps until
            // Parameter.motionStat reads "1".
            ContinuousRelative2 (131072);
            do
            {
                Thread.Sleep(5);
            }
            while (Parameter.motionStat != "1");

            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("负载端正转一圈并采集DeformMotor图形" + "\n");
                TXT_Gui.AppendText("电机正转,速度1转/s(131072)" + "\n");
                TXT_Gui.ScrollToEnd();
            }));
            Thread.Sleep(2000);
            Parameter.ViewNum[0] = 43;
            Parameter.picName = "关节校准正转采集DeformMotor";
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(8, 9, 1, 3, 1, 3, 0, 0);
                
            // Waits in one-second steps for JointStat to reach 2 after the forward capture and 3
            // after the reverse one; the wait has no timeout, so btn_stop or closing ends it if
            // the state never changes.
            do
            {
                if (Parameter.JointStat == 2)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            while (true);
            m_MotionGeneralServices.MotorOff("A");

            Thread.Sleep(5000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("负载端反转一圈并采集DeformMotor图形" + "\n");
                TXT_Gui.AppendText("电机反转,速度1转/s(-131072)" + "\n");
                
                TXT_Gui.ScrollToEnd();
            }));
            ContinuousRelative2(-131072);
            Parameter.picName = "关节校准反转采集DeformMotor";
            Parameter.ViewNum[0] = 43;
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(8, 9, 1, 3, 1, 3, 0, 0);
            do
            {
                if (Parameter.JointStat == 3)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            while (true);
            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(5000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Backlash is |first - last| of AVGList and the offset is minus the average,
                // truncated: averages 120 and -80 give backlash 200 and DEFOFFMOTOR -20. First and
                // Last throw on an empty list.
                int result = (int)Math.Abs(Parameter.AVGList.First() - Parameter.AVGList.Last());
                int T = -(int)Parameter.AVGList.Average();
                TXT_Gui.AppendText("齿隙  = |" + Parameter.AVGList.First().ToString() + " - |" + Parameter.AVGList.Last().ToString() + "| = " + result.ToString() + "\n");
                Parameter.pNameTest = "DEFOFFMOTOR";
                Parameter.pValueTest = (T).ToString();

                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("写入补偿DEFOFFMOTOR=" + T.ToString() + "\n");
                TXT_Gui.AppendText("参数保存成功" + "\n");
                TXT_Gui.AppendText("结束" + "\n");
                TXT_Gui.ScrollToEnd();
            }));
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Save runs after the offset write; the window stays disabled until the save
                // confirmation, while btnTag[0] is cleared straight away.
                m_MotionGeneralServices.Save("A");
                this.IsEnabled = false;
                Prog.Visibility = Visibility.Visible;
                Save_Timer.Start();
            }));
            btnTag[0] = false;
            #endregion
        }
        public void Setvalue(string num)
        {
            // Lets another window fill Tbox_Torque1, which EndRec stores as asp3Array[14] during
            // load calibration; it must be called on the UI thread.
            Tbox_Torque1.Text = num;
        }
        /// <summary>
        /// 减速机齿隙
        /// </summary>
        private void autoTest2()
        {
            #region Formal code
            // Backlash test on a worker thread: clears AVGList, writes the backlash set, runs
            // forward at 131072 and captures, waits for GearStat 2, stops, runs in reverse and
            // captures, waits for GearStat 0, then logs |first - last| of AVGList to the screen
            // and the report, e.g. averages 35 and -12 give 47.
            Parameter.AVGList.Clear();

            #region Control the motor bias table//DEFOFF减速机齿隙
            //Backlash measurement process//齿隙测量过程
            XmlReader.GetXMLKV(Parameter.xmlPath, "减速机齿隙测试");
            m_MotionGeneralServices.writeCommand("A", true);
            #endregion
            Thread.Sleep(4000);
            ContinuousRelative2( 131072);
            Thread.Sleep(2000);
            Parameter.picName = "减速机齿隙测试-正转";
            Parameter.ViewNum[0] = 43;
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(8, 9, 1, 3, 1, 3, 0, 0);
            #region 正转一圈采集数据
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("负载端正转一圈并采集DeformMotor图形" + "\n");
                TXT_Gui.AppendText("电机正转，速度一转(131072)" + "\n");
            }));

            do
            {
                if (Parameter.GearStat == 2)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            while (true);
            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(4000);
            ContinuousRelative2( -131072);
            Thread.Sleep(2000);
            Parameter.picName = "减速机齿隙测试-反转";
            Parameter.ViewNum[0] = 43;
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(8, 9, 1, 3, 1, 3, 0, 0);
            #endregion

            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {

                TXT_Gui.AppendText("负载端反转一圈并采集DeformMotor图形" + "\n");
                TXT_Gui.AppendText("电机反转，速度一转(-131072)" + "\n");
            }));
            do
            {
                if (Parameter.GearStat == 0)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            while (true);
            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(5000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                int result = (int)Math.Abs(Parameter.AVGList.First() - Parameter.AVGList.Last());
                TXT_Gui.AppendText("齿隙  =|" + Parameter.AVGList.First().ToString() + "  -  " + Parameter.AVGList.Last().ToString() + "| = " + result.ToString() + "\n");
                #region NewFunction-20230410
                ///Fill in the test report with the gap value
                File.AppendAllText(TxtPath, "齿隙  =  " + result.ToString() + "\r\n");
                #endregion
                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("结束" + "\n");
                TXT_Gui.ScrollToEnd();
                
            }));
            btnTag[1] = false;
            #endregion
        }

        /// <summary>
        /// 运动测试
        /// </summary>
        private void autoTest3()
        {
            // Motion test on a worker thread: ten seconds forward at 5566 with the current read
            // into Record1, then the sign of txt_Speed flipped and ten seconds reverse at -5566
            // into Record2. The relative error is |Record1 + Record2|, so equal currents of
            // opposite sign give 0 and 850 with -820 gives 30; EndTest judges it only when the
            // reverse reading parsed.
            int Record1 = 0;
            int Record2 = 0;
            bool reverseOk = true;
            this.Dispatcher.Invoke(new Action(() =>
            {
                #region Text Clear
                TXT_Gui.Clear();
                #endregion
            }));
            #region 正转
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    System.Windows.MessageBox.Show("请固定模组，点击确认后开始正反转运动测试，测试过程中不要断电、不要关闭初测界面！");
                    TXT_Gui.AppendText("开始正向运动测试，速度5566，请勿进行其他操作！\r\n");
                    ContinuousRelative(5566);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            Thread.Sleep(10000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    m_MotionGeneralServices.MotorOff("A");
                    TXT_Gui.AppendText("正向电流 = " + Parameter.currentG + " mA\r\n");
                    Record1 = Convert.ToInt32(Parameter.currentG.Replace(",", ""));
                    TXT_Gui.AppendText("\r\n");
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            Thread.Sleep(3000);        
            #endregion

            #region 反转
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Flips the displayed speed sign, "5566" to "-5566" and back; the motion
                    // itself uses the literal speed passed to ContinuousRelative.
                    if (txt_Speed.Text.Contains("-"))
                    {
                        txt_Speed.Text= txt_Speed.Text.Substring(1,txt_Speed.Text.Length-1);
                    }
                    else
                    {
                        txt_Speed.Text = "-"+ txt_Speed.Text;
                    }
                    TXT_Gui.AppendText("开始反向运动测试，速度-5566，请勿进行其他操作！\r\n");
                    ContinuousRelative(-5566);
                }
                catch
                {

                }
            }));

            Thread.Sleep(10000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    m_MotionGeneralServices.MotorOff("A");
                    TXT_Gui.AppendText("反向电流 = " + Parameter.currentG + " mA\r\n");
                    Record2 = Convert.ToInt32(Parameter.currentG.Replace(",", ""));
                    TXT_Gui.AppendText("\r\n");
                }
                catch (Exception e)
                {
                    reverseOk = false;
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            #endregion

            #region 测试结果
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("相对电流误差 = " + Math.Abs(Record1 + Record2) + "mA\r\n");
                TXT_Gui.AppendText("\r\n");
                TXT_Gui.AppendText("测试结束");
                if (reverseOk) EndTest(Record1, Record2);
                #region 存储到测试报告中
                try
                {
                    // Writes the whole TXT_Gui text to the report under reportPath, whose day
                    // folder is fixed at window creation, unlike TxtPath.
                    File.AppendAllText(reportPath  + "\\" + Parameter.eRobSNo + "\\测试报告.txt", TXT_Gui.Text);
                }
                catch (Exception erro1)
                {
                    System.Windows.Forms.MessageBox.Show(erro1.Message);
                }
                #endregion
            }));
            #endregion
            btnTag[2] = false;
        }

        /// <summary>
        /// 传动精度
        /// </summary>
        private void autoTest4()//传动精度调试函数
        {
            #region 准备工作
            // Transmission precision: loads the precision set from the load-test config, requests
            // a recording, waits in 100 ms steps for PCBAFZero[6], consumes it, then makes one
            // relative move of 524288 counts in mode 1. btnTag[3] is cleared once the move is
            // started.
            this.Dispatcher.Invoke(new Action(() =>
            {
            }));
            #endregion

            #region Control cycle
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {

                    XmlReader.GetXMLKV(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\负载测试配置文件\\负载配置文件.xml"), "模组传动精度测试");
                    m_MotionGeneralServices.writeCommand("A", false);
                    Parameter.ViewNum[0] = 4;
                    OscilloscopeLibrary.DataRecording.instance.AddTestitem(9, 8, 1, 3, 1, 3, 0, 0);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            do
            {
                Thread.Sleep(100);
            } while (!Parameter.PCBAFZero[6]);
            Parameter.PCBAFZero[6] = false;
            Thread.Sleep(500);

            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {

                    m_MotionGeneralServices.SetRelTrgt("A", 524288);
                    m_MotionGeneralServices.SetMotionMode("A", 1);
                    m_MotionGeneralServices.MotorOn("A");
                    m_MotionGeneralServices.Begin("A");
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            #endregion

            btnTag[3] = false;
        }

        /// <summary>
        /// 130报文采集正转1圈
        /// </summary>
        private void autoTest5()//130报文采集正转1圈
        {
            #region 准备工作
            // Requests a recording, waits for PCBAFZero[6], starts continuous motion at 5566, then
            // waits for Osci_data[3] and consumes it before clearing btnTag[4].
            this.Dispatcher.Invoke(new Action(() =>
            {
               
            }));
            #endregion

            #region Control cycle
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Parameter.ViewNum[0] = 43;
                    OscilloscopeLibrary.DataRecording.instance.AddTestitem(9, 8, 1, 3, 1, 3, 0, 0);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            do
            {
                Thread.Sleep(100);
            } while (!Parameter.PCBAFZero[6]);
            Parameter.PCBAFZero[6] = false;
            Thread.Sleep(500);

            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    ContinuousRelative(5566);
                   

                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            do
            {
                Thread.Sleep(100);
            } while (!Parameter.Osci_data[3]);
            Parameter.Osci_data[3] = false;
            #endregion

            btnTag[4] = false;
        }
        /// <summary>
        /// 负载测试
        /// </summary>
        private void autoTest6()
        {
            // Load test on a worker thread, with the speed set chosen by the key "模式" plus model
            // and ratio text. It runs 52428800 counts forward and back (100 × 524288), a
            // 131072-count move, ten forward and back cycles with position checks and a return
            // move, then reports the drift between the starting and final positions.
            this.Dispatcher.Invoke(new Action(() =>
            {
                XmlReader.GetXMLKV(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\负载测试配置文件\\负载测试速度.xml"), "模式" +Select_model.Text+Select_gearation.Text);
                m_MotionGeneralServices.writeCommand("A", false);
            }));
            Thread.Sleep(1000);

            #region Control cycle 
            int StartPos = 0;
            int EndPos = 0;

            // 入口 正100圈
            this.Dispatcher.Invoke(new Action(() =>
           
            {
                Parameter.picName = "负载测试_正100圈";
                TXT_Gui.AppendText("负载测试开始！" + "\n");
                TXT_Gui.AppendText("负载测试前位置：" + Val + "\n");
                // Val is the status-loop snapshot with thousands separators, e.g. "1,048,576"
                // becomes 1048576.
                StartPos = Convert.ToInt32(Val.Replace(",", ""));
                Relative(52428800, false);
                TXT_Gui.AppendText("向前运动52428800（100圈）磨合\n");
                TXT_Gui.ScrollToEnd();
            }));
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // brake keeps EndRec from switching the motor off after this recording; EndRec
                    // clears it.
                    Parameter.brake = true;
                    Parameter.ViewNum[0] = 21;
                    OscilloscopeLibrary.DataRecording.instance.AddTestitem(6, 7, 1, 3, 1, 3, 0, 0);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            Thread.Sleep(500);
            // Two-phase wait: first until MotorStat leaves "4", so the value from before the move
            // is not taken as its end, then until it is "4" again and Osci_data[3] is set.
            do
            {
                Thread.Sleep(100);
            } while (!(MotorStat!="4"));
            do
            {
                Thread.Sleep(100);
            } while (!(MotorStat == "4") || !Parameter.Osci_data[3]);
            Parameter.Osci_data[3] = false;
            Thread.Sleep(2000);
            // 反100圈
            this.Dispatcher.Invoke(new Action(() =>

            {
                try
                {
                    Parameter.picName = "负载测试_反100圈";
                    Relative(-52428800, false);
                    TXT_Gui.AppendText("向后运动52428800（100圈）磨合\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Parameter.brake = true;
                    Parameter.ViewNum[0] = 21;
                    OscilloscopeLibrary.DataRecording.instance.AddTestitem(6, 7, 1, 3, 1, 3, 0, 0);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            Thread.Sleep(500);
            // Here the move's start is detected by MotorStat becoming "2" or "3" rather than by
            // leaving "4".
            do
            {
                Thread.Sleep(100);
            } while (!(MotorStat == "2" )&& !(MotorStat == "3"));
            do
            {
                Thread.Sleep(100);
            } while (!(MotorStat == "4") || !Parameter.Osci_data[3]);
            Thread.Sleep(2000);
            // 一圈
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Relative(131072, false);
                    TXT_Gui.AppendText("向前运动131072\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            Thread.Sleep(2000);
            do
            {
                Thread.Sleep(100);
            } while (!(MotorStat == "4"));
            // 每次往前0.5倍减速比并来回校正，直至0 
            int Record1 = 10;
            int Record2 = 0;
            int Record3 = 0;
            // Ten cycles (Record1 from 10 down to 1, logged as passes 1 to 10): move +262144, wait
            // for "4", wait four seconds, read the position, switch the motor off, wait three
            // seconds and read again, and PosErr shows the change; the same follows a -262144
            // move. These moves are issued from the worker thread, not through the dispatcher.
            do
            {
                Relative(262144, false);
                FwMove((11 - Record1).ToString());   // 前移触发
                Thread.Sleep(3000);

                do
                {
                    Thread.Sleep(100);
                } while (!(MotorStat == "4"));
                Thread.Sleep(4000);

                Record2 = RecPos();
                m_MotionGeneralServices.MotorOff("A");
                Thread.Sleep(3000);
                Record3 = RecPos();
                PosErr(Record2, Record3);
                Thread.Sleep(3000);
                Relative(-262144, false);
                BkMove((11 - Record1).ToString());  // 后移触发
                Thread.Sleep(3000);
                do
                {
                    Thread.Sleep(100);
                } while (!(MotorStat == "4"));
                Thread.Sleep(4000);
                Record2 = RecPos();
                m_MotionGeneralServices.MotorOff("A");
                Thread.Sleep(3000);
                Record3 = RecPos();
                PosErr(Record2, Record3);
                Thread.Sleep(3000);
                Record1 = Record1 - 1;


            }
            while (Record1 != 0);


            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Relative(-131072, false);
                    TXT_Gui.AppendText("向后运动131072\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            Thread.Sleep(3000);
            do
            {
                Thread.Sleep(100);
            } while (!(MotorStat == "4"));
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    TXT_Gui.AppendText("测试结束\n");
                    TXT_Gui.AppendText("当前位置: " + Val + "\n\r\n");
                    EndPos = Convert.ToInt32(Val.Replace(",", ""));

                    // Overall drift: final minus starting position.
                    PosErr(StartPos, EndPos);
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            }));
            #endregion
            

            btnTag[5] = false;
        }

        /// <summary>
        /// 输出位置误差
        /// </summary>
        /// <param name="pos1"></param>
        /// <param name="pos2"></param>
        private void PosErr(int pos1, int pos2)
        {
            // Angle = difference / 524288 × 360, shown to two decimals: 2310 - 1000 = 1310 gives
            // 0.90 degrees. Runs on the dispatcher, so the worker can call it.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    TXT_Gui.AppendText("位置误差:" + pos2.ToString() + " - " + pos1.ToString() + " = " + (pos2 - pos1).ToString() + "   角度差:" + ((Convert.ToDouble(pos2 - pos1) / 524288) * 360).ToString("F2") + "\n\r\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }

            }));
        }

        /// <summary>
        /// 获取位置参数
        /// </summary>
        private int RecPos()
        {
            // Parses the status snapshot after removing thousands separators; the snapshot
            // refreshes once a second, shorter than the multi-second waits before each call.
            // Non-integer text throws.
            return Convert.ToInt32(Val.Replace(",", ""));
        }
        #endregion
        #endregion

        /// <summary>
        /// 相对运动（位置）
        /// </summary>
        /// <param name="direction"></param>
        public void Relative(int direction, bool roundtrip)
        {
            // Target first, then mode (2 when roundtrip, otherwise 1), then MotorOn and Begin;
            // every relative move in this window uses this order.
            m_MotionGeneralServices.SetRelTrgt("A", direction);

            if (roundtrip)
            {
                m_MotionGeneralServices.SetMotionMode("A", 2);

            }
            else
            {
                m_MotionGeneralServices.SetMotionMode("A", 1);

            }
            m_MotionGeneralServices.MotorOn("A");
            m_MotionGeneralServices.Begin("A");
        }

        /// <summary>
        /// 测试判定
        /// </summary>
        private void EndTest(int Record1, int Record2)
        {
            // Fails when |Record1 + Record2| exceeds TBOX_Err: with 50 allowed, 30 asks the
            // operator to save and 60 shows the error.
            if (Math.Abs(Record1 + Record2) > Convert.ToInt32(TBOX_Err.Text))
            {
                System.Windows.MessageBox.Show("正反电流误差超出，请联系研发确认！");
                return;
            }
            System.Windows.MessageBox.Show("请点击保存");
            return;      
        }

        #region Basic movement//基础运动 

        #region Continuous movement//连续运动
        /// <summary>
        /// 连续运动函数
        /// </summary>
        public void ContinuousRelative(int Speed)
        {
            // Sets speed with acceleration and deceleration equal to |Speed| (-5566 gives 5566 for
            // both), then reads the motion state, selects mode 0, switches on and begins.
            // Everything runs through a blocking Invoke, so a worker caller continues only after
            // these calls return.
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                m_MessagesList.Add("ASpeed=" + Speed + "\r");
                m_MessagesList.Add("AAccel=" + Math.Abs(Speed) + "\r");
                m_MessagesList.Add("ADecel=" + Math.Abs(Speed) + "\r");
                m_CommandListSender.Send(m_MessagesList, true);
                m_MotionGeneralServices.GetMotionStat("A");
                m_MotionGeneralServices.SetMotionMode("A", 0);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
            }));
        }
        public void ContinuousRelative2(int Speed)
        {
            // Sends only the speed, so acceleration and deceleration keep the last values written
            // by ContinuousRelative or a command set.
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                m_MessagesList.Add("ASpeed=" + Speed + "\r");
                m_CommandListSender.Send(m_MessagesList, true);
                m_MotionGeneralServices.GetMotionStat("A");
                m_MotionGeneralServices.SetMotionMode("A", 0);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
            }));
        }
        #endregion

        #region 30061-新增
        private void TBOX_P3_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The uploaded gear ratio text doubles as the calibration delay that autoTest reads.
            Parameter.delayTime = TBOX_P3.Text;
        }
        #endregion

        private void TBOX_P2_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void TBOX_Recstat_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Select_encodeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void COM_Body_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the operator index so autoChoice restores it next time.
            XmlWriter.writeNodeValue(xmlpath2, "质检界面//操作员", COM_Body.SelectedIndex.ToString());
        }
        private void OpenTorquePage()
        {
            // Same life-cycle rule as the other helpers; a new or first-shown torque page is also
            // connected.
            if (m_AssistPage6.m_ONOFF == "Close")
            {
                m_AssistPage6 = RetrieveData.GetAssistPage6();
                m_AssistPage6.Show();
                m_AssistPage6.Connect();
            }
            else if (m_AssistPage6.m_ONOFF == "first")
            {
                m_AssistPage6.Show();
                m_AssistPage6.Connect();
            }
            else
            {
                m_AssistPage6.Hide();
                m_AssistPage6.Show();
            }
        }

        private void versionCompared()
        {
        }

        private void COM_Torque_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the load test persists the torque selection.
            if (Parameter.Versions != "L")
                return;
            XmlWriter.writeNodeValue(xmlpath2, "负载界面//扭矩", COM_Torque.SelectedIndex.ToString());
        }
        /// <summary>
        /// 隐藏控件
        /// </summary>
        private void hiddenlabel()
        {
            // Load-test layout: hides the user label and combo and lines the remaining labels and
            // inputs up in one row at Top 98, with Left rising from 0 to 1070.
            label_3.Visibility = Visibility.Hidden;
            Select_User.Visibility = Visibility.Hidden;

            label_10.SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
            label_10.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            COM_Torque.SetValue(Canvas.LeftProperty, Convert.ToDouble("70"));
            COM_Torque.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_4.SetValue(Canvas.LeftProperty, Convert.ToDouble("150"));
            label_4.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Select_motor.SetValue(Canvas.LeftProperty, Convert.ToDouble("220"));
            Select_motor.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_6.SetValue(Canvas.LeftProperty, Convert.ToDouble("300"));
            label_6.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Select_model.SetValue(Canvas.LeftProperty, Convert.ToDouble("370"));
            Select_model.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_7.SetValue(Canvas.LeftProperty, Convert.ToDouble("450"));
            label_7.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Select_gearation.SetValue(Canvas.LeftProperty, Convert.ToDouble("510"));
            Select_gearation.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));

            label_Parameter1.SetValue(Canvas.LeftProperty, Convert.ToDouble("590"));
            label_Parameter1.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Tbox_Parameter1.SetValue(Canvas.LeftProperty, Convert.ToDouble("640"));
            Tbox_Parameter1.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_Parameter2.SetValue(Canvas.LeftProperty, Convert.ToDouble("720"));
            label_Parameter2.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Tbox_Parameter2.SetValue(Canvas.LeftProperty, Convert.ToDouble("770"));
            Tbox_Parameter2.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));

            label_Torque1.SetValue(Canvas.LeftProperty, Convert.ToDouble("850"));
            label_Torque1.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Tbox_Torque1.SetValue(Canvas.LeftProperty, Convert.ToDouble("930"));
            Tbox_Torque1.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_Torque.SetValue(Canvas.LeftProperty, Convert.ToDouble("1000"));
            label_Torque.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Tbox_Torque.SetValue(Canvas.LeftProperty, Convert.ToDouble("1070"));
            Tbox_Torque.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Stops the torque page's test thread when that page is open, stops recording whatever
        /// RecStat says, and aborts each worker flagged in btnTag, clearing the flags so the steps
        /// can be started again.
        /// </summary>
        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            #region NewFunction-20230609-1130
            //quality check should stop the auto-spring deformation test
            if (m_AssistPage6.m_ONOFF=="")
            {
                m_AssistPage6.StopTestThread();
            }
            #endregion

            #region NewFunction-20230410
            ///stop all test process
            DataRecording.instance.StopRec();
            if (btnTag[0])
            {
                fileThread.Abort();
                btnTag[0] = false;
            }
            if (btnTag[1])
            {

                fileThread2.Abort();
                btnTag[1] = false;
            }
            if (btnTag[2])
            {

                fileThread3.Abort();
                btnTag[2] = false;
            }
            if (btnTag[3])
            {

                fileThread4.Abort();
                btnTag[3] = false;
            }
            if (btnTag[4])
            {

                fileThread5.Abort();
                btnTag[4] = false;
            }
            if (btnTag[5])
            {

                fileThread6.Abort();
                btnTag[5] = false;
            }
            #endregion
        }

        public void StopRec()
        {
            // Entry point for other windows to stop the recorder.
            DataRecording.instance.StopRec();
        }

        private void btn_step25_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Bundles a sender, event arguments and a recorder so the parameterless
        /// StartRecordingThread can be used where a no-argument method is needed, such as a
        /// ThreadStart, and forward the call to the recorder's start-recording handler.
        /// </summary>
        public class ThreadWithParameters
        {
            public object m_sender;
            public RoutedEventArgs m_e;
            public OscilloscopeLibrary.DataRecording m_dataRecording;

            public void StartRecordingThread()
            {
                m_dataRecording.BTN_StartRecordingAndShowGraph_Click(m_sender, m_e);
            }
        }
    }


}
