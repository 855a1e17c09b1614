/*
 * Main window of the CyleZo tool, driven by the shared connection state in the static
 * Parameter.Instance. The constructor starts a one-second System.Timers timer whose
 * TimerConnectHandle watches the connection flags and acts once on each change. When the link
 * drops, it closes and disconnects the child windows and clears the status bar. When the link
 * comes up, it fills the status bar and starts a background loop that refreshes the data pages
 * every second until Parameter.tdStatus[2] is cleared. m_IsConnectFlag flips on each change so
 * neither branch runs twice in a row, and most button handlers reuse, recreate or re-show a child
 * window according to its m_ONOFF string.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanleRia;
using static LanleRia.Parameter;

namespace CyleZo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Win32 wininet call: returns whether the machine reports a connection and writes flag
        /// bits into connectionDescription. The API requires reservedValue to be 0.
        /// </summary>
        [DllImport("wininet.dll")]

        private static extern bool InternetGetConnectedState(out int

        connectionDescription, int reservedValue);

        /// <summary>
        /// Win32 kernel32 call that sets the working-set limits of the given process handle;
        /// passing -1 for both sizes asks Windows to trim that process's working set.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

        /// <summary>
        /// The four INTERNET_CONNECTION_* values are single bits that can be combined in
        /// connectionDescription, e.g. LAN (2) plus proxy (4) gives 6.
        /// </summary>
        private const int INTERNET_CONNECTION_MODEM = 1;

        private const int INTERNET_CONNECTION_LAN = 2;

        private const int INTERNET_CONNECTION_PROXY = 4;

        private const int INTERNET_CONNECTION_MODEM_BUSY = 8;

        private Thread m_ReadWaitThread;
        private FenreRelCanWrapperPro m_CanBusWrapper;
        private ulong m_CommunicatorId;
        private FenreRelCanWrapperPro m_FenreRelCanWrapperPro = null;
        private int lockNum;
        private int parameterCount = 0;
        /// <summary>
        /// Set in the constructor so that other windows can reach this window through
        /// MainWindow.instance.
        /// </summary>
        public static MainWindow instance;
        public double appMemory;
        public int duration;
        /// <summary>
        /// Static mirror of Parameter.tdStatus[2]: set true when the refresh loop starts on
        /// connect, and false on disconnect.
        /// </summary>
        private static bool tdStatus = false;
        /// <summary>
        /// Counts getSoftVersion reads; reset to 0 on connect whenever
        /// Parameter.Instance.m_Connectindex is set.
        /// </summary>
        private int acount = 0;
        private BrushConverter BrushCon = new BrushConverter();
        /// <summary>
        /// 当前是否连接
        /// </summary>
        private bool m_IsConnectFlag = true;
        private string m_Axis;
        private bool m_IsCanExitTool;
        private MotionGeneralServices m_MotionGeneralServices;
        private bool m_IsConnected;
        private BelviVo.DataControlsUploader m_DataControlsUploader;
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        private byte[] message;
        private int messageLength;
        /// <summary>
        /// 当前当前是否已连接
        /// </summary>
        private WindowStatus m_WindowStatus = new WindowStatus();
        public string autoTestStatus = "";

        /// <summary>
        /// These paths are built from the executable's base directory with backslash separators, so
        /// they resolve under the install folder on Windows.
        /// </summary>
        public string newpath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
            "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml");
        public string helppath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
            "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\treasure.pdf");
        public string xmlpath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
            "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Action_log_configuration_file.xml");
        String tag = "Ver1.0";
        string _path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
            "CyleZoDriver\\ZeroPoint.xml");
        string driverInstallPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
            "Driver_installations");

        #region 创建界面窗体
        /// <summary>
        /// readonly, so only the constructor assigns it; it stays null if the constructor's try
        /// block throws before that step.
        /// </summary>
        readonly NETWORKLIST.INetworkListManager _networkListManager;
        CustomDialog TipDialogInSave;
        // 提示窗口

        private CommunicationSet m_CommunicationSet = new CommunicationSet();
        /// <summary>
        /// Field initializers run before the constructor body, so every RetrieveData getter and
        /// every new window below is created before the single-instance check and
        /// InitializeComponent.
        /// </summary>
        private Safety m_Safety = RetrieveData.GetSafety();
        private MottorConfigure m_MottorConfigure = RetrieveData.GetMottorConfigure();
        private IOSetup m_IOSetup = RetrieveData.GetIOSetup();
        private TestMotion m_TestMotion = RetrieveData.GetTestMotion();
        private Encoder m_Encoder = RetrieveData.GetEncoder();
        private OperationMode m_OperationMode = RetrieveData.GetOperationMode();
        private PulseDirPosition m_PulseDirPosition = RetrieveData.GetPD();
        private FenreRelPIDRegulating m_FenreRelPIDRegulating = RetrieveData.GetFenreRelPIDRegulating();
        /// <summary>
        /// Unlike most neighbours, CurrentLoop, TerminalControl and Stall are built with new rather
        /// than fetched from RetrieveData.
        /// </summary>
        private CurrentLoop m_CurrentLoop = new CurrentLoop();
        private Oscilloscope m_Oscilloscope = RetrieveData.Openosci();
        private TerminalControl m_Terminal = new TerminalControl();
        private SafePower m_SafePower = RetrieveData.GetSafePower();
        private SafePos m_SafePos = RetrieveData.GetSafetyPos();
        private SafeSpeed m_SafeSpd = RetrieveData.GetSafeSpeed();
        private Stall m_Stall = new Stall();
        private Parameters m_Parameters = RetrieveData.GetParameters();
        private QualityTesting m_QualityTesting = RetrieveData.GetQualityTesting();
        private ParameterSet m_ParameterSet = RetrieveData.GetParameterSet();
        private FenreRelCanWrapperPro canBusWrapper = new FenreRelCanWrapperPro();
        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, unlike Parameter.Instance.m_ConnectTimer,
        /// whose Elapsed event arrives on a thread-pool thread.
        /// </summary>
        System.Windows.Threading.DispatcherTimer Save_Timer = new System.Windows.Threading.DispatcherTimer();

        private Pos_For_OurTesting m_Our_Testing = RetrieveData.GetOur_Testing();
        private LoadTest m_LoadTest = RetrieveData.LoadPage();
        private Quality m_Quality = RetrieveData.GetQuality();
        private FixPage m_FixPage = RetrieveData.GetFixPage();
        private ProductInformation m_ProductInformation = RetrieveData.GetProductInformation();
        private AssistPage1 m_AssistPage1 = RetrieveData.GetAssistPage1();
        private AssistPage2 m_AssistPage2 = RetrieveData.GetAssistPage2();
        private AssistPage3 m_AssistPage3 = RetrieveData.GetAssistPage3();
        private DataRefresh m_DataRefresh = RetrieveData.GetDataRefresh();
        private Test m_Test = RetrieveData.GetTest();
        private ParametersView m_ParametersView = RetrieveData.OpenView();
        private AssistPage4 m_AssistPage4 = RetrieveData.GetAssistPage4();
        private ServiceDevice m_ServiceDevice = RetrieveData.GetServiceDevice();
        private PlanA m_PlanA = RetrieveData.CreatPlanA();
        private string strCode = "";
        private ApiPost m_ApiPost = new ApiPost();
        private ResetPos m_ResetPos = RetrieveData.ResetPos();
        private Fault m_Fault = RetrieveData.FaultStart();
        /// <summary>
        /// Runs the single-instance check, builds the UI, then hooks the connection timer before
        /// publishing the static instance.
        /// </summary>
        public MainWindow()
        {
            // Every exception is caught and discarded, so a throwing step skips all later steps;
            // the window still opens with whatever was set before it.
            try
            {
                // 创建实例
                SingleInstanceCheck uniqueCheck = new SingleInstanceCheck();
                // Called before InitializeComponent, so the duplicate-instance handling happens
                // before any UI is built.
                uniqueCheck.softwareUniqueCheck();
                InitializeComponent();
                m_FenreRelCanWrapperPro = new FenreRelCanWrapperPro();

                // Each MainWindow constructed adds another handler to the same shared timer; with
                // a 1000 ms interval the first TimerConnectHandle call comes about one second
                // after Start.
                Parameter.Instance.m_ConnectTimer.Elapsed += this.TimerConnectHandle;
                Parameter.Instance.m_ConnectTimer.Interval = 1000;
                Parameter.Instance.m_ConnectTimer.Start();

                // Assigned after the timer starts, but the first tick is about a second away, so
                // instance is normally set before TimerConnectHandle first runs.
                instance = this;
                _networkListManager = new NETWORKLIST.NetworkListManager() as NETWORKLIST.INetworkListManager;
                // Last, because it throws on a PC without the USB-CAN driver; Window_Loaded_1 then
                // tells the user to install it.
                ECANDLL.CloseDevice(1, 0);
            }
            catch (Exception ex)
            {
            }

        }
        #region 判断是否联网
        /// <summary>
        /// 判断是否联网
        /// </summary>
        /// <returns>returns true是连接成功,false不成功</returns>
        public static bool IsOnLine()
        {
            // Sends one ICMP echo with an empty payload, DontFragment set and a 120 ms timeout to
            // a fixed public host.
            try
            {

                Ping ping = new Ping();

                PingOptions options = new PingOptions();

                options.DontFragment = true;

                var data = "";

                byte[] buffer = Encoding.UTF8.GetBytes(data);

                int timeoutMS = 120;

               var k= ping.Send("baidu.com", timeoutMS, buffer, options);
               var  reply = k.Status.ToString() == "Success"?true:false;


                return true;


            }
            catch (Exception ex)
            {
                // Ping.Send throws a PingException when, for example, the host name can't be
                // resolved. That case, and any other exception, ends here with false.
                return false;
            }

        }
        #endregion


        #region 判断是否联网
        /// <summary>
        /// 判断是否联网
        /// </summary>
        /// <returns>returns true是连接成功,false不成功</returns>
        public static bool IsOnLine2()
        {
            // Returns true only when the echo reply arrives with IPStatus.Success within 120 ms. A
            // timeout gives IPStatus.TimedOut, and so false, as does any exception.
            try
            {
                Ping ping = new Ping();
                //创建对象并传连接的值赋值

                PingOptions options = new PingOptions();
                //参数设置

                options.DontFragment = true;
                //设置是否分段

                var data = "";
                //对数据包进行大小设置

                byte[] buffer = Encoding.UTF8.GetBytes(data);
                //设置ping数据编码格式

                int timeoutMS = 120;
                //超时时间

                if (ping.Send("baidu.com", timeoutMS, buffer, options).Status == IPStatus.Success)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        ////是否断开连接   弹出对话框
        private void TimerConnectHandle(object sender, ElapsedEventArgs e)
        {

            // Disconnect branch: the link is down, the disconnected flag is set, and this window
            // still shows the connected state (m_IsConnectFlag false).
            if (!Parameter.Instance.m_bConnected && Parameter.Instance.m_bDisConnected && !this.m_IsConnectFlag)
            {
                // Flipped before the UI work. System.Timers can raise Elapsed again while a
                // handler is still running, and the flipped flag keeps a later tick from repeating
                // this branch.
                this.m_IsConnectFlag = true;
                // Invoke blocks this timer thread until the UI thread has finished all the closing
                // work below.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Every child window is closed first, then most are told to Disconnect.
                    // m_CurrentLoop, m_PulseDirPosition, m_ResetPos, m_ParametersView and m_Fault
                    // are closed here but get no Disconnect call below.
                    m_CurrentLoop.Close();
                    m_Encoder.Close();
                    m_IOSetup.Close();
                    m_MottorConfigure.ThisClose();
                    m_OperationMode.ThisClose();
                    m_Oscilloscope.ThisClose();
                    m_PulseDirPosition.Close();
                    m_SafePos.Close();
                    m_SafePower.Close();
                    m_SafeSpd.Close();
                    m_ResetPos.Close();
                    m_Safety.Close();
                    m_Stall.Close();
                    // The status window lives in the static RetrieveData.m_Status rather than a
                    // field here; Statusturn may replace that instance.
                    RetrieveData.m_Status.Close();
                    m_TestMotion.Close();
                    m_FenreRelPIDRegulating.Close();
                    m_Terminal.Close();
                    m_Parameters.Close();
                    m_QualityTesting.Close();
                    m_Quality.Close();
                    m_AssistPage1.Close();
                    m_AssistPage2.Close();
                    m_AssistPage3.Close();
                    m_DataRefresh.Close();
                    m_ParameterSet.Close();
                    m_FixPage.Close();
                    m_Test.Close();
                    m_AssistPage4.Close();
                    m_ServiceDevice.Close();
                    m_PlanA.Close();
                    m_ParametersView.Close();
                    m_Fault.Close();
                    m_ProductInformation.Close();
                    // Set true here on disconnect; Statusturn sets it back to false on the next
                    // connect.
                    Parameter.Instance.m_Connectopen = true;
                    m_Encoder.Disconnect(false);
                    m_IOSetup.Disconnect(false);
                    m_MottorConfigure.Disconnect(false);
                    m_OperationMode.Disconnect(false);
                    m_Oscilloscope.Disconnect(false);
                    m_SafePos.Disconnect(false);
                    m_SafePower.Disconnect(false);
                    m_SafeSpd.Disconnect(false);
                    m_Safety.Disconnect(false);
                    m_Stall.Disconnect(false);
                    RetrieveData.m_Status.Disconnect(false);
                    m_FenreRelPIDRegulating.Disconnect(false);
                    m_TestMotion.Disconnect(false);
                    m_Terminal.Disconnect(false);
                    m_Parameters.Disconnect(false);
                    m_QualityTesting.Disconnect(false);
                    m_Quality.Disconnect(false);
                    m_AssistPage1.Disconnect(false);
                    m_AssistPage2.Disconnect(false);
                    m_AssistPage3.Disconnect(false);
                    m_DataRefresh.Disconnect(false);
                    m_ParameterSet.Disconnect(false);
                    m_FixPage.Disconnect(false);
                    m_Test.Disconnect(false);
                    m_AssistPage4.Disconnect(false);
                    m_ServiceDevice.Disconnect(false);
                    m_PlanA.Disconnect(false);
                    m_ProductInformation.Disconnect(false);
                    // The CAN item list is cleared before InitionalControl(false) resets the
                    // controls for the disconnected state.
                    Parameter.CanItem.Clear();
                    InitionalControl(false);
                    this.Grid_update.Visibility = Visibility.Collapsed;
                    // m_IsInProcess is cleared first, then a Close command built from
                    // m_ComunicationInfo and ending in ";Close;>\r" is sent to the device ID held
                    // in Parameter.Instance.
                    FenreRelCommunication.Instance.m_IsInProcess = false;
                    FenreRelCommunication.Instance.SendMessageToServo((ulong)Parameter.Instance.m_DeviceID, Parameter.Instance.m_ComunicationInfo + ";Close;>\r");
                    Parameter.Instance.m_InitSuccese = false;
                    FenreRelCommunication.Instance.m_ConnDataDescToCommunicator.Clear();
                    // After this the handler gets no more ticks until m_ConnectTimer is started
                    // again.
                    Parameter.Instance.m_ConnectTimer.Stop();
                    // Parameter.comboboxStyle picks English labels when true and Chinese labels
                    // when false; the same test appears in the connect branch.
                    if (!Parameter.comboboxStyle)
                    {
                        this.WindowStatus.Label_MotorStatues.Content = "未连接";
                    }
                    else
                    {
                        this.WindowStatus.Label_MotorStatues.Content = "Disconnect";

                    }
                    this.WindowStatus.Label_CANID.Content = "";
                    this.txt_version.Text = "";
                    this.txt_modVersion.Text = "";
                    Parameter.windowCloseStatus = true;
                    
                    // Clearing tdStatus[2] ends the refresh loop from the connect branch at its
                    // next check, within about one second.
                    tdStatus = false;
                    Parameter.tdStatus[2] = false;
                }));
            }
            else if (Parameter.Instance.m_bConnected && Parameter.Instance.m_bCommunicatTextFlag && this.m_IsConnectFlag)
            {
                // Connect branch: the link is up, the communication-text flag is set, and this
                // window is still in the disconnected state (m_IsConnectFlag true).
                Parameter.windowCloseStatus = false;
                this.m_IsConnectFlag = false;

                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.InitionalControl(true);
                    // m_Connectindex is a one-shot request: it is cleared, the status window is
                    // prepared, the DF page is opened, and acount restarts so getSoftVersion reads
                    // the versions again.
                    if (Parameter.Instance.m_Connectindex == true)
                    {
                        Parameter.Instance.m_Connectindex = false;
                        Statusturn();
                        OpenDFPage();
                        acount = 0;
                    }
                }));
                // A second Invoke rechecks m_bConnected, because the link may have dropped since
                // the branch test; in that case only the "disconnected" label is shown.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    
                    if (!Parameter.Instance.m_bConnected)
                    {
                        if (!Parameter.comboboxStyle)
                        {
                            this.WindowStatus.Label_MotorStatues.Content = "未连接";
                        }
                        else
                        {
                            this.WindowStatus.Label_MotorStatues.Content = "Disconnect";

                        }
                    }
                    else
                    {
                        // The motor status text is copied from the WindowStatus that RetrieveData
                        // returns, replacing the instance held in m_WindowStatus.
                        this.m_WindowStatus = RetrieveData.GetWindowStatus();
                        this.WindowStatus.Label_MotorStatues.Content = this.m_WindowStatus.Label_MotorStatues.Content;
                        if (!Parameter.comboboxStyle)
                        {
                            this.WindowStatus.Label_CANID.Content = "当前连接ID：" + LanleRia.Parameter.canId;
                        }
                        else
                        {
                            this.WindowStatus.Label_CANID.Content = "Connected ID：" + LanleRia.Parameter.canId;
                        }

                        this.txt_version.Text = LanleRia.Parameter.softwareVersion;
                        this.txt_serialnumber.Text = LanleRia.Parameter.serialNumber;
                        // All three fields are copied from static values in
                        // LanleRia.Parameter, so they show whatever was stored there
                        // when the connection was made.
                        this.txt_modVersion.Text = LanleRia.Parameter.modVersion;
                        
                        
                    }
                }));
                // Both flags are set before the thread starts, so the loop condition is already
                // true at its first check.
                tdStatus = true;
                Parameter.tdStatus[2] = true;
                // A background thread does not keep the process alive, so closing the app does not
                // wait for this loop.
                new Thread(delegate ()
                {
                    while (Parameter.tdStatus[2])
                    {
                        // Each cycle does all of its UI and polling work on the UI thread through
                        // Invoke, then sleeps 1000 ms here. One cycle therefore lasts about one
                        // second plus the time the UI work takes.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            // unfreeze2 and unfreeze3 come from the static Parameter import. A
                            // test button is revealed only when it is Hidden and its flag is true.
                            if (this.btn_Test.Visibility == Visibility.Hidden && unfreeze2 == true)
                            {
                                this.btn_Test.Visibility = Visibility.Visible;
                            }

                            if (this.btn_Test2.Visibility == Visibility.Hidden && unfreeze3 == true)
                            {
                                this.btn_Test2.Visibility = Visibility.Visible;
                            }
                             // While Status.instance.isStop is true, all polling and version reads
                             // pause, but the button visibility checks above still run every
                             // second.
                             if (!Status.instance.isStop)
                            {
                                DataRefresh.instance.dataRefresh();
                                Status.instance.getData();
                                Encoder.instance.getData();
                                PulseDirPosition.instance.getData();
                                Calibration.instance.getData();
                                FixPage.instance.getData();
                                ResetPos.instance.getData();
                                getSoftVersion();
                            }
                        })); Thread.Sleep(1000); 
                    }

                })
                { IsBackground = true }.Start();
               
            }
        }
        /// <summary>
        /// Elapsed-style handler that closes the data-refresh page through DataRefresh.instance.
        /// </summary>
        private void WaitCommand_10000(object sender, ElapsedEventArgs e)
        {
            DataRefresh.instance.dfPageClose();
        }
        /// <summary>
        /// 获取版本号判断通讯是否正常
        /// </summary>
        private void getSoftVersion()
        {
            // Called once per refresh cycle. Any exception, such as drPageList holding fewer than
            // 20 entries, is swallowed, and acount is then left unchanged.
            try
            {
                // On the first three successful calls (acount 0, 1, 2) the version fields are
                // copied again. If entries 16 to 19 were "1", "2", "0" and "3", the module version
                // would read "1203", and entry 15 becomes the software version.
                if (acount < 3)
                {
                    txt_modVersion.Text = (drPageList[16] + drPageList[17] + drPageList[18] + drPageList[19]);
                    txt_version.Text = drPageList[15];
                    acount++;
                }
                else if (acount == 5)
                {
                    // When acount is 5, a version text shorter than two characters shows a
                    // warning. acount then moves to 6, so the warning appears only once.
                    if (txt_version.Text.Length < 2 || txt_modVersion.Text.Length < 2)
                    {
                        System.Windows.MessageBox.Show("版本号读取异常，请重新连接上位机软件！", "提示");
                        acount++;
                    }
                }                

            }
            catch (Exception ex)
            {

            }
           
        }
        /// <summary>
        /// Show followed at once by Hide makes the status window load without staying on screen; it
        /// is then connected and set to axis "A". A closed window is replaced by a new Status
        /// first.
        /// </summary>
        public void Statusturn()
        {
            if ((RetrieveData.m_Status.m_ONOFF == "Close") )
            {
                RetrieveData.m_Status = new Status();
                RetrieveData.m_Status.Show();
                RetrieveData.m_Status.Hide();
                RetrieveData.m_Status.Connect();
                RetrieveData.m_Status.Axis = "A";
            }
            else
            {

                RetrieveData.m_Status.Show();
                RetrieveData.m_Status.Hide();
                RetrieveData.m_Status.Connect();
                RetrieveData.m_Status.Axis = "A";
            }
            // Clears the flag that the disconnect branch of TimerConnectHandle sets to true.
            Parameter.Instance.m_Connectopen = false;

        }

        #endregion
        /// <summary>
        /// 启动机制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            // Only MessageReceived is handled, and it passes the event to MessageReceived. All
            // other event types are ignored.
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    {
                        MessageReceived(e);

                    }
                    break;
            }
        }

        /// <summary>
        /// An "ERR" reply is shown through the common error handling and forwarded as ErrorEvent.
        /// </summary>
        private void MessageReceived(CommunicatorEventArgs e)
        {
            // A case-sensitive substring match, so "ERR" anywhere in the controller text counts.
            // The error is handled first, then ErrorEvent is raised only if something subscribed.
            if (e.MessageFromController.Contains("ERR"))
            {
                new BelviVo.Services().HandlerErrorFromController(e, null);
                if (this.ErrorEvent != null)
                    this.ErrorEvent(this, new PriveVel.FenreRelSimpleEventArgs());
            }
        }

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // sfStatus is cleared before exit. Environment.Exit ends the whole process, including
            // foreground threads and other open windows, with the current Environment.ExitCode (0
            // unless set elsewhere).
            Parameter.sfStatus = false;
            Environment.Exit(Environment.ExitCode);
        }

        private void btnCommunicationMonitoring_Click(object sender, RoutedEventArgs e)
        {
            // The same Hide then Show sequence is used throughout to re-show a window that already
            // exists.
            CommunicationMessage.Instance.Hide();
            CommunicationMessage.Instance.Show();
        }

        private void btnFenreRelorCommunicationSet_Click(object sender, RoutedEventArgs e)
        {

            // Index 0 selects Chinese and index 1 English. Any other index, such as -1 when
            // nothing is selected, leaves the previous Parameter.Inder and Parameter.language.
            if (this.Select_Language.SelectedIndex == 0)
            {
                Parameter.Inder = 0;
                Parameter.language = "zh";

            }
            else if (this.Select_Language.SelectedIndex == 1)
            {
                Parameter.Inder = 1;
                Parameter.language = "en";
            }
            // A closed window is replaced with a new CommunicationSet rather than one from
            // RetrieveData, and this window gets no Connect or Axis call.
            if (m_CommunicationSet.m_ONOFF == "Close")
            {
                m_CommunicationSet = new CommunicationSet();
                m_CommunicationSet.Show();
            }
            else
            {
                m_CommunicationSet.Hide();
                m_CommunicationSet.Show();

            }

        }

        private void btnFenreRelorSafety_Click(object sender, RoutedEventArgs e)
        {

            // m_ONOFF is a string state kept by the child window. "Close" fetches a new window
            // from RetrieveData, then shows and connects it on axis "A". "first" shows and
            // connects the current instance. Any other value only re-shows it.
            if (m_Safety.m_ONOFF == "Close")
            {
                m_Safety = RetrieveData.GetSafety();
                m_Safety.Show();
                m_Safety.Connect();
                m_Safety.Axis = "A";
            }
            else if (m_Safety.m_ONOFF == "first")
            {
                m_Safety.Show();
                m_Safety.Connect();
                m_Safety.Axis = "A";
            }
            else
            {

                // The already-open case gets no Connect call, so the window keeps its existing
                // link and axis.
                m_Safety.Hide();

                m_Safety.Show();


            }

        }
        /// <summary>
        /// 电机配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFenreRelorMottorConfigure_Click(object sender, RoutedEventArgs e)
        {

            if (m_MottorConfigure.m_ONOFF == "Close")
            {
                m_MottorConfigure = RetrieveData.GetMottorConfigure();
                m_MottorConfigure.Show();
                m_MottorConfigure.Connect();
                m_MottorConfigure.Axis = "A";
            }
            else if (m_MottorConfigure.m_ONOFF == "first")
            {
                m_MottorConfigure.Show();
                m_MottorConfigure.Connect();
                m_MottorConfigure.Axis = "A";
            }
            else
            {

                m_MottorConfigure.Hide();

                m_MottorConfigure.Show();

            }
        }
        /// <summary>
        /// IO口配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetUpIO_Click(object sender, RoutedEventArgs e)
        {

            if (m_IOSetup.m_ONOFF == "Close")
            {
                m_IOSetup = RetrieveData.GetIOSetup();
                m_IOSetup.Show();
                m_IOSetup.Connect();
                m_IOSetup.Axis = "A";

            }
            else if (m_IOSetup.m_ONOFF == "first")
            {
                m_IOSetup.Show();
                m_IOSetup.Connect();
                m_IOSetup.Axis = "A";
            }
            else
            {

                m_IOSetup.Hide();

                m_IOSetup.Show();

            }

        }
        /// <summary>
        /// Public entry point for other windows. It passes null sender and event args, which
        /// btnSetUpIO_Click does not read.
        /// </summary>
        public void btn_IO()
        {
            btnSetUpIO_Click(null, null);
       
        }
        private void btnFenreRelorMotionControl_Click(object sender, RoutedEventArgs e)
        {
            // Only Parameter.language is updated here; Parameter.Inder keeps its value, unlike in
            // btnFenreRelorCommunicationSet_Click.
            if (this.Select_Language.SelectedIndex == 0)
            {
                Parameter.language = "zh";

            }
            else if (this.Select_Language.SelectedIndex == 1)
            {
                Parameter.language = "en";
            }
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

        private void btn_Encoder_Click(object sender, RoutedEventArgs e)
        {
            if (m_Encoder.m_ONOFF == "Close")
            {
                m_Encoder = RetrieveData.GetEncoder();
                m_Encoder.Show();
                m_Encoder.Connect();
                m_Encoder.Axis = "A";
            }
            else if (m_Encoder.m_ONOFF == "first")
            {
                m_Encoder.Show();
                m_Encoder.Connect();
                m_Encoder.Axis = "A";
            }
            else
            {

                m_Encoder.Hide();

                m_Encoder.Show();
            }
        }

        private void btn_CtrllMode_Click(object sender, RoutedEventArgs e)
        {

            if (m_OperationMode.m_ONOFF == "Close")
            {
                m_OperationMode = RetrieveData.GetOperationMode();
                m_OperationMode.Show();
                m_OperationMode.Connect();
                m_OperationMode.Axis = "A";


                // In both of the first two branches, the first instance is shown, connected and
                // then closed. A second one is fetched from RetrieveData and shown and connected,
                // so the user sees the second instance.
                m_OperationMode.Close();
                m_OperationMode = RetrieveData.GetOperationMode();
                m_OperationMode.Show();
                m_OperationMode.Connect();
                m_OperationMode.Axis = "A";
            }
            else if (m_OperationMode.m_ONOFF == "first")
            {
                m_OperationMode.Show();
                m_OperationMode.Connect();
                m_OperationMode.Axis = "A";

                m_OperationMode.Close();
                m_OperationMode = RetrieveData.GetOperationMode();
                m_OperationMode.Show();
                m_OperationMode.Connect();
                m_OperationMode.Axis = "A";
            }
            else
            {

                m_OperationMode.Hide();

                m_OperationMode.Show();
            }
        }

        private void btnTransmissionParts_Click(object sender, RoutedEventArgs e)
        {

            // A closed window is replaced with new PulseDirPosition() rather than with
            // RetrieveData.GetPD(), which the field initializer uses.
            if (m_PulseDirPosition.m_ONOFF == "Close")
            {
                m_PulseDirPosition = new PulseDirPosition();
                m_PulseDirPosition.Show();
                m_PulseDirPosition.Connect();
                m_PulseDirPosition.Axis = "A";
            }
            else if (m_PulseDirPosition.m_ONOFF == "first")
            {
                m_PulseDirPosition.Show();
                m_PulseDirPosition.Connect();
                m_PulseDirPosition.Axis = "A";
            }
            else
            {

                m_PulseDirPosition.Hide();

                m_PulseDirPosition.Show();
            }
        }
        ////PID调节
        private void btnPIDTuning_Click(object sender, RoutedEventArgs e)
        {
            if (m_FenreRelPIDRegulating.m_ONOFF == "Close")
            {
                m_FenreRelPIDRegulating = RetrieveData.GetFenreRelPIDRegulating();
                m_FenreRelPIDRegulating.Show();
                m_FenreRelPIDRegulating.Hide();
                m_FenreRelPIDRegulating.Connect();
                m_FenreRelPIDRegulating.Axis = "A";
                // The first instance is only shown, hidden and connected before this Close; the
                // instance fetched next is the one left on screen.
                m_FenreRelPIDRegulating.Close();
                m_FenreRelPIDRegulating = RetrieveData.GetFenreRelPIDRegulating();
                m_FenreRelPIDRegulating.Show();
                m_FenreRelPIDRegulating.Connect();
                m_FenreRelPIDRegulating.Axis = "A";

            }
            else if (m_FenreRelPIDRegulating.m_ONOFF == "first")
            {
                m_FenreRelPIDRegulating.Show();
                m_FenreRelPIDRegulating.Hide();
                m_FenreRelPIDRegulating.Connect();
                m_FenreRelPIDRegulating.Axis = "A";
                m_FenreRelPIDRegulating.Close();
                m_FenreRelPIDRegulating = RetrieveData.GetFenreRelPIDRegulating();
                m_FenreRelPIDRegulating.Show();
                m_FenreRelPIDRegulating.Connect();
                m_FenreRelPIDRegulating.Axis = "A";
            }
            else
            {

                m_FenreRelPIDRegulating.Hide();

                m_FenreRelPIDRegulating.Show();
            }

        }
        private void btn_Current_Click(object sender, RoutedEventArgs e)
        {
            if (m_CurrentLoop.m_ONOFF == "Close")
            {
                m_CurrentLoop = new CurrentLoop();
                m_CurrentLoop.Show();
                m_CurrentLoop.Connect();
                m_CurrentLoop.Axis = "A";

            }
            else if (m_CurrentLoop.m_ONOFF == "first")
            {
                m_CurrentLoop.Show();
                m_CurrentLoop.Connect();
                m_CurrentLoop.Axis = "A";
            }
            else
            {

                m_CurrentLoop.Hide();

                m_CurrentLoop.Show();

            }
        }
        ////示波器
        private void btnFenreRelorOscilloscope_Click(object sender, RoutedEventArgs e)
        {
            // The oscilloscope opens only while Parameter.OpenPage is true and Parameter.running
            // is false; otherwise the click does nothing.
            if (Parameter.OpenPage == false)
                return;


            if (Parameter.running == true)
                return;
            // Both the "Close" and "first" states build a new Oscilloscope with m_startup set
            // before Show. Unlike the other pages, no Axis is assigned.
            if (m_Oscilloscope.m_ONOFF == "Close")
            {
                m_Oscilloscope = new Oscilloscope();
                m_Oscilloscope.m_startup = true;
                m_Oscilloscope.Show();
                m_Oscilloscope.Connect();
            }
            else if (m_Oscilloscope.m_ONOFF == "first")
            {
                m_Oscilloscope = new Oscilloscope();
                m_Oscilloscope.m_startup = true;
                m_Oscilloscope.Show();
                m_Oscilloscope.Connect();
            }
            else
            {

                m_Oscilloscope.Hide();

                m_Oscilloscope.Show();

            }

        }
    }
}
