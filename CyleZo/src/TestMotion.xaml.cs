/*
 * Runs a WPF window that reads one motion axis's acceleration, deceleration, speed, wait, jerk and
 * control-bit settings from a controller into text boxes, sends edited values back, and starts
 * absolute, relative, round-trip or continuous jog moves on that axis. Connect builds the
 * command-name lists and name-to-control maps, starts an upload that keeps the window disabled
 * until the uploader reports back, and starts a background loop that watches shared Parameter
 * flags to switch the motor off or close the window. Apply sends a motor-on query, and the
 * download starts only when ServiceEndedEvent sees the reply; a finished download re-enables the
 * window and uploads again. Most move buttons send axis-prefixed parameter strings, pick a motion
 * mode, switch the motor on and call Begin after an optional 200 ms pause. Static fields such as
 * instance, closedStatus and tdStatus, together with Parameter and RetrieveData, link this window
 * to other windows and to the timer-driven WaitCommand handlers.
 */
namespace CyleZo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using LanleRia;
    using PriveVel;
    using BelviVo;
    using VelraZo;
    public partial class TestMotion : Window
    {
        private static int[] count = new int[109];
        private static System.Timers.Timer timer1 = new System.Timers.Timer();
        private static System.Timers.Timer timer2 = new System.Timers.Timer();
        private static System.Timers.Timer timer3 = new System.Timers.Timer();
        private static System.Timers.Timer timer4 = new System.Timers.Timer();
        private static System.Timers.Timer timer5 = new System.Timers.Timer();
        private static System.Timers.Timer timer6 = new System.Timers.Timer();
        private static System.Timers.Timer timer7 = new System.Timers.Timer();
        private static System.Timers.Timer timer8 = new System.Timers.Timer();
        private static System.Timers.Timer timer9 = new System.Timers.Timer();
        private static System.Timers.Timer timer10 = new System.Timers.Timer();
        private static System.Timers.Timer timer12 = new System.Timers.Timer();
        private static System.Timers.Timer timer13 = new System.Timers.Timer();
        private static System.Timers.Timer timer14 = new System.Timers.Timer();
        private static System.Timers.Timer timer15 = new System.Timers.Timer();
        private static System.Timers.Timer timer16 = new System.Timers.Timer();
        private static System.Timers.Timer timer17 = new System.Timers.Timer();
        private static System.Timers.Timer timer18 = new System.Timers.Timer();
        private static System.Timers.Timer timer19 = new System.Timers.Timer();
        private static System.Timers.Timer timer20 = new System.Timers.Timer();
        private static System.Timers.Timer timer21 = new System.Timers.Timer();
        private static System.Timers.Timer timer22 = new System.Timers.Timer();
        private static System.Timers.Timer timer23 = new System.Timers.Timer();
        private static System.Timers.Timer timer24 = new System.Timers.Timer();
        private static System.Timers.Timer timer25 = new System.Timers.Timer();
        private static System.Timers.Timer timer26 = new System.Timers.Timer();
        private static System.Timers.Timer timer27 = new System.Timers.Timer();
        private static System.Timers.Timer timer28 = new System.Timers.Timer();
        private static System.Timers.Timer timer29 = new System.Timers.Timer();
        private static System.Timers.Timer timer30 = new System.Timers.Timer();
        private static System.Timers.Timer timer31 = new System.Timers.Timer();
        private static System.Timers.Timer timer32 = new System.Timers.Timer();
        private static System.Timers.Timer timer33 = new System.Timers.Timer();
        private static System.Timers.Timer timer34 = new System.Timers.Timer();
        private static System.Timers.Timer timer35 = new System.Timers.Timer();
        private static System.Timers.Timer timer36 = new System.Timers.Timer();
        private static System.Timers.Timer timer37 = new System.Timers.Timer();
        private static System.Timers.Timer timer38 = new System.Timers.Timer();
        private static System.Timers.Timer timer39 = new System.Timers.Timer();
        private static System.Timers.Timer timer40 = new System.Timers.Timer();
        private static System.Timers.Timer timer41 = new System.Timers.Timer();
        private static System.Timers.Timer timer42 = new System.Timers.Timer();
        private static System.Timers.Timer timer43 = new System.Timers.Timer();
        private static System.Timers.Timer timer44 = new System.Timers.Timer();
        private static System.Timers.Timer timer45 = new System.Timers.Timer();
        private static System.Timers.Timer timer46 = new System.Timers.Timer();
        private static System.Timers.Timer timer47 = new System.Timers.Timer();
        private static System.Timers.Timer timer48 = new System.Timers.Timer();
        private static System.Timers.Timer timer49 = new System.Timers.Timer();
        private static System.Timers.Timer timer50 = new System.Timers.Timer();
        private static System.Timers.Timer timer51 = new System.Timers.Timer();
        private static System.Timers.Timer timer52 = new System.Timers.Timer();
        private static System.Timers.Timer timer53 = new System.Timers.Timer();
        private static System.Timers.Timer timer54 = new System.Timers.Timer();
        private static System.Timers.Timer timer55 = new System.Timers.Timer();
        private static System.Timers.Timer timer56 = new System.Timers.Timer();
        private static System.Timers.Timer timer57 = new System.Timers.Timer();
        private static System.Timers.Timer timer58 = new System.Timers.Timer();
        private static System.Timers.Timer timer59 = new System.Timers.Timer();
        private static System.Timers.Timer timer60 = new System.Timers.Timer();
        private static System.Timers.Timer timer61 = new System.Timers.Timer();
        private static System.Timers.Timer timer62 = new System.Timers.Timer();
        private static System.Timers.Timer timer63 = new System.Timers.Timer();
        private static System.Timers.Timer timer64 = new System.Timers.Timer();
        private static System.Timers.Timer timer65 = new System.Timers.Timer();
        private static System.Timers.Timer timer66 = new System.Timers.Timer();
        private static System.Timers.Timer timer67 = new System.Timers.Timer();
        private static System.Timers.Timer timer68 = new System.Timers.Timer();
        private static System.Timers.Timer timer69 = new System.Timers.Timer();
        private static System.Timers.Timer timer70 = new System.Timers.Timer();
        private static System.Timers.Timer timer71 = new System.Timers.Timer();

        private static System.Timers.Timer timer255 = new System.Timers.Timer();
        private static System.Timers.Timer timer256 = new System.Timers.Timer();
        private static System.Timers.Timer timer257 = new System.Timers.Timer();
        private static System.Timers.Timer timer258 = new System.Timers.Timer();
        private static System.Timers.Timer timer259 = new System.Timers.Timer();
        private static System.Timers.Timer timer260 = new System.Timers.Timer();
        private static System.Timers.Timer timer1001 = new System.Timers.Timer();
        private static System.Timers.Timer timer1002 = new System.Timers.Timer();
        private static System.Timers.Timer timer1003 = new System.Timers.Timer();
        private static System.Timers.Timer timer1004 = new System.Timers.Timer();
        private static System.Timers.Timer timer1005 = new System.Timers.Timer();
        private static System.Timers.Timer timer1006 = new System.Timers.Timer();
        private static System.Timers.Timer timer1007 = new System.Timers.Timer();
        private static System.Timers.Timer timer1008 = new System.Timers.Timer();
        private static System.Timers.Timer timer1009 = new System.Timers.Timer();
        private static System.Timers.Timer timer1010 = new System.Timers.Timer();
        private static System.Timers.Timer timer1011 = new System.Timers.Timer();
        private static System.Timers.Timer timer1012 = new System.Timers.Timer();
        private static System.Timers.Timer timer1014 = new System.Timers.Timer();
        private static int[] command = new int[20];
        private static int Geardeform = 0;
        private static int PosErr = 0;
        /// <summary>
        /// These positions and counters are static, so all TestMotion instances share one copy and
        /// other classes can read them without a reference to a window.
        /// </summary>
        public static int OPos = 0;
        public static int FPos = 0;
        public static int EPos = 0;
        public static int EPosErr1 = 0;
        public static int EPosErr2 = 0;
        public static int MoveCyles = 1;
        public static int ReducerCyles = 0;
        public static int MovePos = 0;
        public static int AuxPos1 = 0;
        public static int AuxPos2 = 0;
        public static int posStandard = 0;
        public static int posDifference = 0;
        public static int poscount = 0;
        public static double accuracy = 0;
        private static int OrignalPos;
        /// <summary>
        /// Lifecycle marker that OpenTestMotion branches on: it starts as "first", Window_Loaded_1
        /// sets it to "", and Window_Closing_1 sets it to "Close".
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Set true by Window_Closing_1 and reset by Window_Loaded_1; the polling loop in Connect
        /// clears an autoTestingStatus flag only after this becomes true, so a pending close
        /// request is retried on every pass until the window has closed.
        /// </summary>
        public static bool closedStatus = false;
        /// <summary>
        /// Loop condition of the background thread that Connect starts. Disconnect, the close
        /// button and Window_Closing_1 clear it. Because it is static, a loop left running by an
        /// earlier window reads the same flag as the current one.
        /// </summary>
        private static bool tdStatus = false;
        /// <summary>
        /// Parameter names for the general settings. Each name must have a matching entry in
        /// m_CommandStringToControl, because the uploader, downloader and clearer all take the list
        /// and the dictionary together.
        /// </summary>
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// One-entry command set that binds "SetPosition" to TBOX_SetPosition; only
        /// btn_SetPosition_Click downloads it, and Disconnect clears it.
        /// </summary>
        private List<string> m_CommandsListSetPosition;
        private Dictionary<string, Control> m_CommandStringToControlSetPosition;
        private List<string> m_CommandsListGearation;
        private Dictionary<string, Control> m_CommandStringToControlGearation;
        /// <summary>
        /// Goes false when the user types into a parameter box (TextBox_KeyUp), and true again
        /// after an upload, download or motion start finishes; IsCanExitPage reports it.
        /// </summary>
        private bool m_IsCanExitTool;
        private DataControlsUploader m_DataControlsUploader;
        private MotionGeneralServices m_MotionGeneralServices;
        private bool m_IsConnected;
        private string m_Axis;
        /// <summary>
        /// Filled by the communicator registration in the constructor.
        /// </summary>
        private ulong m_CommunicatorId;
        /// <summary>
        /// When either jog flag is set at the moment a download ends, DownloadEndedEventHandler
        /// starts a MoveHandling jog instead of raising DownloadEndedEvent.
        /// JoggingMoveEndedEventHandler and btn_SetPosition_Click clear both flags.
        /// </summary>
        private bool m_IsMoveForward;
        private bool m_IsMoveBackward;
        private MoveHandling m_JoggingMoveForward;
        private List<string> m_MessagesList;
        private CommandListSender m_CommandListSender;
        /// <summary>
        /// Points to the most recently constructed window; the constructor overwrites it every
        /// time.
        /// </summary>
        public static TestMotion instance;
        public int horizontalMove = 1;
        public int defoffmotorCount = 1;
        /// <summary>
        /// These events forward completion and error notices from the helper objects.
        /// UploadEndedEvent keeps the uploader's sender, while the error-handling events are raised
        /// with this window as sender and new empty arguments.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;

        public event SimpleEvent DownloadEndedEvent;

        public event SimpleEvent ErrorEvent;

        public event SimpleEvent BeforeErrorHandlingEvent;

        public event SimpleEvent AfterErrorHandlingEvent;
        /// <summary>
        /// Builds the helper objects and subscribes to them, registers for controller messages and
        /// leaves the window disabled until Connect or a finished upload enables it.
        /// </summary>
        public TestMotion()
        {
            InitializeComponent();

            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            // Stays disabled until Connect runs or an upload or download ends, so parameters
            // cannot be edited before values from the controller arrive.
            this.IsEnabled = false;

            // RegisterCommunicatorEvent receives every communicator callback from here on; the
            // call writes the registration id to m_CommunicatorId.
            LanleRia.FenreRelCommunication.Instance.Register(RegisterCommunicatorEvent, out m_CommunicatorId);

            m_IsMoveForward = false;
            m_IsMoveBackward = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.BeforeErrorHandlingEvent += BeforeErrorHandlingEventHandler;
            m_MotionGeneralServices.AfterErrorHandlingEvent += AfterErrorHandlingEventHandler;

            m_IsConnected = false;
            instance = this;

            // AddHandler with handledEventsToo set to true is needed because a Button marks
            // mouse-down and mouse-up as handled itself; a plain subscription would not see the
            // press and release that start and stop a jog.
            BTN_AbsolutFwd.AddHandler(Button.MouseDownEvent, new MouseButtonEventHandler(BTN_AbsolutFwd_PreviewMouseLeftButtonDown), true);
            BTN_AbsolutFwd.AddHandler(Button.MouseUpEvent, new MouseButtonEventHandler(BTN_AbsolutFwd_PreviewMouseLeftButtonUp), true);
            BTN_AbsolutBack.AddHandler(Button.MouseDownEvent, new MouseButtonEventHandler(BTN_AbsolutBack_PreviewMouseLeftButtonDown), true);
            BTN_AbsolutBack.AddHandler(Button.MouseUpEvent, new MouseButtonEventHandler(BTN_AbsolutBack_PreviewMouseLeftButtonUp), true);
        }

        /// <summary>
        /// Calling this again while connected does nothing. With no connection at the current index
        /// it returns early, and it calls Disconnect only when the acceleration box is enabled.
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected)
            {
                return;
            }

            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                if (TBOX_Acceleration.IsEnabled)
                {
                    Disconnect();
                }
                return;
            }
            //相对位移的提示信息

            if (!Parameter.comboboxStyle)
            {
                // Parameter.comboboxStyle picks the message language throughout this window: false
                // gives the Chinese text, true the English text.
                txt_RelTrgt.ToolTip = "请输入相对位移量";
            }
            else
            {
                txt_RelTrgt.ToolTip = "Please enter relative displacement";
            }

            // The lists and dictionaries must exist before StartUploadingData runs, since the
            // uploader reads them; Disconnect and the Apply download use the same objects later.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            InitCommandListSetPosition(out m_CommandsListSetPosition);
            InitCommandStringToControlSetPosition(out m_CommandStringToControlSetPosition);
            this.IsEnabled = true;
            m_IsConnected = true;
            // StartUploadingData disables the window again; UploadEndedEventHandler enables it
            // once the values have arrived.
            StartUploadingData();

            RetrieveData.m_Status.GetTestMotion();

            // Polling loop that wakes once a second. autoTestingStatus slots 3, 6, 9 and 12 each
            // switch the motor off and close the window; Parameter.m_Status[2] closes it through
            // ThisClose. Each flag is cleared only once the close has been recorded in
            // closedStatus or m_windowStatus[1], otherwise the next pass tries again. autoClosed
            // waits on Dispatcher.Invoke, so Window_Closing_1 has normally set closedStatus before
            // the check that follows.
            tdStatus = true;
            new Thread(() =>
            {
                while (tdStatus)
                {
                    Thread.Sleep(1000);

                    if (Parameter.autoTestingStatus[3])
                    {
                        m_MotionGeneralServices.MotorOff(Axis);
                        autoClosed();
                        if (closedStatus)
                        {
                            Parameter.autoTestingStatus[3] = false;
                        }
                    }

                    if (Parameter.autoTestingStatus[6])
                    {
                        m_MotionGeneralServices.MotorOff(Axis);
                        autoClosed();
                        if (closedStatus)
                        {
                            Parameter.autoTestingStatus[6] = false;
                        }
                    }

                    if (Parameter.autoTestingStatus[9])
                    {
                        m_MotionGeneralServices.MotorOff(Axis);
                        autoClosed();
                        if (closedStatus)
                        {
                            Parameter.autoTestingStatus[9] = false;
                        }
                    }

                    if (Parameter.autoTestingStatus[12])
                    {
                        m_MotionGeneralServices.MotorOff(Axis);
                        autoClosed();
                        if (closedStatus)
                        {
                            Parameter.autoTestingStatus[12] = false;
                        }
                    }

                    if (Parameter.m_Status[2])
                    {
                        // The loop runs on a worker thread, so closing the window has to go
                        // through the window's Dispatcher.
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                        {
                            ThisClose();
                            if (Parameter.m_windowStatus[1])
                            {
                                Parameter.m_Status[2] = false;
                            }
                        }));
                    }
                }
            })
            {
                // A background thread does not keep the process alive after the last foreground
                // thread ends.
                IsBackground = true
            }.
         Start();
        }

        /// <summary>
        /// Empties the boxes bound to both command sets, disables the window, disconnects the
        /// uploader and ends the polling loop by clearing tdStatus. It relies on Connect having
        /// built the lists and dictionaries first.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            DataControlsClear dataControlsClear = new DataControlsClear();
            dataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);
            dataControlsClear.StartClear(m_CommandsListSetPosition, m_CommandStringToControlSetPosition);
            m_IsCanExitTool = true;
            this.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();

            tdStatus = false;
        }

        /// <summary>
        /// Besides reporting whether unsent edits exist, this clears m_IsConnected, so the next
        /// Connect runs its full setup again.
        /// </summary>
        public bool IsCanExitPage()
        {
            m_IsConnected = false;
            return m_IsCanExitTool;
        }

        /// <summary>
        /// Clears m_IsConnected before Close, so a later Connect on a reopened window runs its full
        /// setup; Close then raises Closing, which runs Window_Closing_1.
        /// </summary>
        public void ThisClose()
        {
            m_IsConnected = false;
            this.Close();
        }


        /// <summary>
        /// RetrieveData.CommandsListVision appends the entry for the given name to the list passed
        /// in. The SetPosition entry is kept apart so that Apply never downloads it.
        /// </summary>
        private void InitCommandListSetPosition(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("SetPosition", commandsList);
        }

        private void InitCommandStringToControlSetPosition(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("SetPosition", TBOX_SetPosition, commandStringToControl);
        }


        /// <summary>
        /// The names added here must match, one for one, the controls bound in
        /// InitCommandStringToControl. ControlBit is bound to the check_Runlimit checkbox instead
        /// of a text box.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            // start commands
            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("Jerk", commandsList);
            RetrieveData.CommandsListVision("ControlBit", commandsList);
        }

        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("Accel", TBOX_Acceleration, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", TBOX_Deceleration, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", TBOX_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", TBOX_WaitBetweenRepetitions, commandStringToControl);
            RetrieveData.CommandsDictVision("Jerk", Tbox_Jerk, commandStringToControl);

            RetrieveData.CommandsDictVision("ControlBit", check_Runlimit, commandStringToControl);
        }

        /// <summary>
        /// Builds a one-entry command set that pairs "VEL[3]" with TBOX_P5, in the same
        /// list-plus-dictionary shape that the uploader and downloader take.
        /// </summary>
        private void RDRealVel(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("VEL[3]", commandsList);
        }

        private void RSRealVel(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("VEL[3]", TBOX_P5, commandStringToControl);
        }

        private void TBOX_TestChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reassigns the box's current text to itself, so the content does not change.
        /// </summary>
        private void TBOX_P4_Changed(object sender, TextChangedEventArgs e)
        {
            TBOX_P4.Text = TBOX_P4.Text;
        }
        private void TBOX_P5_Changed(object sender, TextChangedEventArgs e)
        {
            TBOX_P5.Text = TBOX_P5.Text;
        }
        /// <summary>
        /// The uploader can report from outside the UI thread, so enabling the window goes through
        /// the Dispatcher. The event is forwarded with the uploader's own sender and arguments.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
            {
                this.IsEnabled = true;
            }));
            {
                m_IsCanExitTool = true;
                if (UploadEndedEvent != null)
                {
                    UploadEndedEvent(sender, e);
                }
            }
        }

        /// <summary>
        /// Enables the window and uploads again right away, so the boxes show what the controller
        /// now holds; that upload disables the window again until it finishes.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
           {
               this.IsEnabled = true;
               StartUploadingData();
           }));

            // With a jog pending, a new MoveHandling object asks for the motion state first;
            // MotiondStatEventHandler starts the move only when the state is 0, and
            // JoggingMoveEndedEventHandler clears the jog flags.
            if (m_IsMoveForward || m_IsMoveBackward)
            {
                m_JoggingMoveForward = new MoveHandling();
                m_JoggingMoveForward.MotiondEndedEvent += JoggingMoveEndedEventHandler;
                m_JoggingMoveForward.ErrorEvent += ErrorEventHandler;
                m_JoggingMoveForward.MotiondStatEvent += MotiondStatEventHandler;
                m_JoggingMoveForward.BeforeErrorHandlingEvent += BeforeErrorHandlingEventHandler;
                m_JoggingMoveForward.AfterErrorHandlingEvent += AfterErrorHandlingEventHandler;
                m_JoggingMoveForward.GetMotionStat(Axis);
            }
            else
            {
                m_IsCanExitTool = true;
                if (DownloadEndedEvent != null)
                {
                    DownloadEndedEvent(sender, e);
                }
            }
        }

        /// <summary>
        /// Enables the window and forwards the error. For point-to-point moves it then marks the
        /// box that matches the named parameter in red; TextBox_KeyUp later turns it blue and
        /// MotionStartEndedHandler turns it black.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
           new Action(delegate ()
           {
               this.IsEnabled = true;
           }));
            if (ErrorEvent != null)
            {
                ErrorEvent(sender, e);
            }

            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // Messages without '=' stop here with no box marked.
                int pos = e.Message.IndexOf("=");
                if (pos < 0)
                {
                    return;
                }

                // The parameter name is the text after the first character and up to the '='.
                // Example: "XSpeed=99" has '=' at index 6, so Substring(1, 5) gives "Speed" and
                // TBOX_Speed turns red.
                string labelContent = e.Message.Substring(1, pos - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
               new Action(delegate ()
                {
                    switch (labelContent)
                    {
                        case "Speed":
                            TBOX_Speed.Foreground = Brushes.Red;
                            break;
                        case "Accel":
                            TBOX_Acceleration.Foreground = Brushes.Red;
                            break;
                        case "Decel":
                            TBOX_Deceleration.Foreground = Brushes.Red;
                            break;
                        case "RptWait":
                            TBOX_WaitBetweenRepetitions.Foreground = Brushes.Red;
                            break;
                        case "TBOX_SetPosition":
                            TBOX_WaitBetweenRepetitions.Foreground = Brushes.Red;
                            break;
                        default:
                            break;
                    }
                }));
            }
        }

        /// <summary>
        /// Relays the service's notice with this window as sender and new empty arguments, so
        /// subscribers never see the original sender or message.
        /// </summary>
        private void BeforeErrorHandlingEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (BeforeErrorHandlingEvent != null)
            {
                BeforeErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void AfterErrorHandlingEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (AfterErrorHandlingEvent != null)
            {
                AfterErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// int.TryParse leaves motionStat at 0 when the message is not a number, so an unparsable
        /// reply starts the jog just as a "0" reply does.
        /// </summary>
        private void MotiondStatEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            int motionStat;
            int.TryParse(e.Message, out motionStat);

            if (motionStat != 0)
            {
                return;
            }

            m_JoggingMoveForward.Start(Axis, 0);
        }

        /// <summary>
        /// Reacts only to a MotorOn query (the message has no '='), which is what StartDownloading
        /// sends. The window is disabled first, and DownloadEndedEventHandler enables it again when
        /// the download finishes.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
               new Action(delegate ()
                {
                    this.IsEnabled = false;
                }));
                DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                dataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string axis = Axis;
                // Axis stays null until something sets it, so "A" is the fallback axis here and in
                // the other download and upload paths.
                if (axis == null || axis == "")
                {
                    axis = "A";
                }

                // Both replies start the same download. A reply that contains neither digit starts
                // nothing, and the window stays disabled until another handler enables it.
                if (e.MessageFromController.Contains("0"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
            }
        }

        private void JoggingMoveEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_IsMoveForward = false;
            m_IsMoveBackward = false;
        }

        /// <summary>
        /// The setter ignores null and empty strings, so once an axis is set it can be changed but
        /// never cleared. Relative and ContinuousRelative read m_Axis directly with no "A"
        /// fallback.
        /// </summary>
        public string Axis
        {
            get
            {
                return m_Axis;
            }

            set
            {
                if (value == null || value == "")
                {
                    return;
                }

                m_Axis = value;
            }
        }

        /// <summary>
        /// Disabling goes through Invoke, so this can be called from timer threads. The axis falls
        /// back to "A" while none is set.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
             new Action(delegate ()
             {
                 this.IsEnabled = false;
             }));
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }

            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// Does not download anything itself: it only asks whether the motor is on, and
        /// ServiceEndedEvent starts the real download when the reply comes back.
        /// </summary>
        private void StartDownloading()
        {
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

        /// <summary>
        /// Tab and left Shift are ignored so that moving between boxes does not count as an edit.
        /// Any other key turns the box blue to mark an unsent value and blocks exit until the next
        /// upload, download or motion start ends.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }

            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            control.Foreground = Brushes.RoyalBlue;

            m_IsCanExitTool = false;
        }

        /// <summary>
        /// Sets the shared Parameter.APPLY flag before starting the motor-on query that leads to
        /// the download.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            Parameter.APPLY = 1;
            StartDownloading();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }
        //读取
        private void MessageReceived(CommunicatorEventArgs e)
        {
            // Any controller message containing "ERR" raises the before-handling event, runs the
            // shared error handler, then raises the after-handling and error events in that order.
            // Any other message only enables the window.
            if (e.MessageFromController.Contains("ERR"))
            {
                {
                    if (BeforeErrorHandlingEvent != null)
                    {
                        BeforeErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
                    }
                }

                new Services().HandlerErrorFromController(e, null);

                {
                    if (AfterErrorHandlingEvent != null)
                    {
                        AfterErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
                    }
                }

                {
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs());
                    }
                }

                return;
            }
            else
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(delegate ()
                {
                    this.IsEnabled = true;
                }));
            }
        }

        /// <summary>
        /// Only MessageReceived events are acted on; every other communicator event type is
        /// ignored.
        /// </summary>
        private void RegisterCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    MessageReceived(e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Besides stopping the axis, this sets the shared load-testing flags so that the load-test
        /// loop stops too.
        /// </summary>
        private void BTN_Stop_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.Stop(Axis);

            Parameter.loadTestingStop = true;
            Parameter.m_LoadingTestType = false;
            Parameter.Check_Load_Testing_Threading = "off";
        }

        /// <summary>
        /// Switches the motor on for axis "A" whatever Axis holds. Unless Parameter.Versions is
        /// "I", "Q", "L" or "C", it then blocks the UI thread for 200 ms before the absolute move.
        /// </summary>
        private void BTN_MoveToTarget1_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.MotorOn("A");

            if (Parameter.Versions != "I" && Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C"){
                Thread.Sleep(200);
            }

            if (check_Target.IsChecked == true)
            {
                MoveAbsolute(1, true);
            }
            else
            {
                MoveAbsolute(1, false);
            }

        }

        /// <summary>
        /// Unlike target 1, this starts the Apply flow first; that flow only sends a query and does
        /// not wait for the download before the move starts.
        /// </summary>
        private void BTN_MoveToTarget2_Click(object sender, RoutedEventArgs e)
        {
            btn_Apply_Click(sender, e);
            if (check_Target.IsChecked == true)
            {
                MoveAbsolute(2, true);
            }
            else
            {
                MoveAbsolute(2, false);
            }

        }

        /// <summary>
        /// Reads the chosen target box through its Dispatcher, parses the motion values and starts
        /// an absolute move. Repeat is 2 when the repetitive box is checked and 1 otherwise;
        /// distance and tolerance are always passed as 0. A targetNumber other than 1 or 2 leaves
        /// the target text empty.
        /// </summary>
        private void MoveAbsolute(int targetNumber, bool isRepetitive)
        {
            string absoluteTargetStr = "";

            if (targetNumber == 1)
            {
                TBOX_TargetPosition1.Dispatcher.Invoke(DispatcherPriority.Normal,
               new Action(delegate ()
                {
                    absoluteTargetStr = TBOX_TargetPosition1.Text;
                }));
            }
            else if (targetNumber == 2)
            {
                TBOX_TargetPosition1.Dispatcher.Invoke(DispatcherPriority.Normal,
               new Action(delegate ()
                {
                    absoluteTargetStr = TBOX_TargetPosition2.Text;
                }));
            }

            Move_Ptp_Absolute move_Ptp_Absolute = new Move_Ptp_Absolute();
            move_Ptp_Absolute.ErrorEvent += ErrorEventHandler;
            move_Ptp_Absolute.StartMotionEndedEvent += MotionStartEndedHandler;
            int step = 0;
            int acc = 0, dec = 0;
            int distance = 0;
            int velocity = 0;
            int tolerance = 0;
            int wait = 0;
            int repeat = 1;
            if (isRepetitive)
            {
                repeat = 2;
            }
            // Any exception from a parse ends the method with no move started; this method shows
            // no message of its own.
            try
            {
                step = Services.GetIntNumber(absoluteTargetStr, "Absolute target", true);
                acc = Services.GetIntNumber(TBOX_Acceleration.Text, "Acceleration", true);
                dec = Services.GetIntNumber(TBOX_Deceleration.Text, "Deceleration", true);
                velocity = Services.GetIntNumber(TBOX_Speed.Text, "Speed", true);
                wait = Services.GetIntNumber(TBOX_WaitBetweenRepetitions.Text, "Wait between repetitions", true);

            }
            catch
            {
                return;
            }

            // Example: target text "1000" with the repetitive box checked gives Start(Axis, 1000,
            // 2, acc, dec, 0, velocity, 0, wait).
            move_Ptp_Absolute.Start(Axis, step, repeat, acc, dec, distance, velocity, tolerance, wait);
        }
        /// <summary>
        /// ThisClose raises Closing, which already clears tdStatus; clearing it here as well ends
        /// the polling loop even if the close does not go through.
        /// </summary>
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ThisClose();
            tdStatus = false;
        }
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Runs once the controller has accepted the move, so the red or blue marks are reset to
        /// black and the window may be exited again.
        /// </summary>
        private void MotionStartEndedHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(delegate ()
            {
                TBOX_Acceleration.Foreground = Brushes.Black;
                TBOX_Deceleration.Foreground = Brushes.Black;
                TBOX_Speed.Foreground = Brushes.Black;
                TBOX_WaitBetweenRepetitions.Foreground = Brushes.Black;
            }));

            m_IsCanExitTool = true;
        }
        /// <summary>
        /// Records the close in m_ONOFF, closedStatus and Parameter.m_windowStatus[1], the values
        /// that the polling loops and OpenTestMotion check, and stops this window's polling loop.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.TestMotionPosClose();
            closedStatus = true;
            Parameter.m_windowStatus[1] = true;

            tdStatus = false;
        }

        /// <summary>
        /// For versions "I", "Q", "L" and "C" the continuous-run box starts checked, so releasing a
        /// jog button does not stop the move. New uploader and services objects replace the ones
        /// built in the constructor, without registering with the communicator again, and the close
        /// markers are reset so the window counts as open.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            if (Parameter.Versions == "I" || Parameter.Versions == "Q" || Parameter.Versions == "L" || Parameter.Versions == "C")
            {
                check_Runhide.IsChecked = true;
            }
            InitializeComponent();

            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            this.IsEnabled = false;

            m_IsMoveForward = false;
            m_IsMoveBackward = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.BeforeErrorHandlingEvent += BeforeErrorHandlingEventHandler;
            m_MotionGeneralServices.AfterErrorHandlingEvent += AfterErrorHandlingEventHandler;

            m_IsConnected = false;

            // An empty marker means neither "first" nor "Close", so OpenTestMotion only hides and
            // shows a window that has loaded.
            m_ONOFF = "";
            closedStatus = false;
            Parameter.m_windowStatus[1] = false;

            FontSizeChange();
        }

        private void BTN_AbsolutFwd_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Forward jog always uses a positive speed. Trim drops every leading and trailing '-',
            // so "-500" becomes "500", and the box is updated to match. A box that is empty or
            // holds a decimal point starts no jog.
            TBOX_Speed.Text = TBOX_Speed.Text.Trim('-');
            int speed;
            if (!int.TryParse(TBOX_Speed.Text, out speed))
            {
                return;
            }
            // After the jog starts, a one-shot 800 ms timer begins checking whether the button is
            // still held.
            ContinuousRelative(speed);
            var coundDown = new System.Timers.Timer { Interval = 800 };
            coundDown.Elapsed += new System.Timers.ElapsedEventHandler(autoTest);
            coundDown.AutoReset = false;
            coundDown.Enabled = true;
            coundDown.Start();
        }

        /// <summary>
        /// Runs on a timer thread and reads the button through the Dispatcher. While the button is
        /// held it checks again every 100 ms; once it is released and continuous run is unchecked,
        /// it stops the axis 500 ms later. Example: press at 0 ms and release at 950 ms; the 1000
        /// ms check sees the release and the stop is sent at about 1500 ms. This stop comes on top
        /// of the immediate one sent by the mouse-up handler.
        /// </summary>
        private void autoTest(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (BTN_AbsolutFwd.IsPressed == false)
                {
                    if (check_Runhide.IsChecked == false)
                    {
                        var coundDown = new System.Timers.Timer { Interval = 500 };
                        coundDown.Elapsed += new System.Timers.ElapsedEventHandler(autoTest_Stop);
                        coundDown.AutoReset = false;
                        coundDown.Enabled = true;
                        coundDown.Start();
                    }
                }

                else
                {
                    var coundDown = new System.Timers.Timer { Interval = 100 };
                    coundDown.Elapsed += new System.Timers.ElapsedEventHandler(autoTest);
                    coundDown.AutoReset = false;
                    coundDown.Enabled = true;
                    coundDown.Start();
                }
            }));
        }

        /// <summary>
        /// Stop has to run through the Dispatcher because the timer fires on a pool thread.
        /// </summary>
        private void autoTest_Stop(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_MotionGeneralServices.Stop(Axis);
            }));
        }
        public int cyles;
        public int realvel;
        private void BTN_AbsolutFwd_PreviewMouseLeftButtonDowns(object sender, MouseButtonEventArgs e)
        {
        }
        private System.Threading.Thread fileThread;

        /// <summary>
        /// Stops the axis as soon as the button is released, unless continuous run is checked; in
        /// that case the axis keeps moving until the Stop button is pressed.
        /// </summary>
        private void BTN_AbsolutFwd_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (check_Runhide.IsChecked == false)
            {
                m_MotionGeneralServices.Stop(Axis);
            }
        }

        /// <summary>
        /// Backward jog needs a negative speed. Text that already has a '-' is parsed as it is;
        /// other text gets a '-' in front, so "500" becomes "-500" and the box shows the new value.
        /// Text that then fails to parse, such as "5-0" or an empty box that became "-", starts no
        /// jog.
        /// </summary>
        private void BTN_AbsolutBack_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int speed;
            if (TBOX_Speed.Text.Contains("-"))
            {
                if (!int.TryParse(TBOX_Speed.Text, out speed))
                {
                    return;
                }
                ContinuousRelative(speed);
            }
            else
            {
                TBOX_Speed.Text = "-" + TBOX_Speed.Text;
                if (!int.TryParse(TBOX_Speed.Text, out speed))
                {
                    return;
                }
                ContinuousRelative(speed);
            }
            var coundDown = new System.Timers.Timer { Interval = 800 };
            coundDown.Elapsed += new System.Timers.ElapsedEventHandler(autoTest2);
            coundDown.AutoReset = false;
            coundDown.Enabled = true;
            coundDown.Start();
        }

        /// <summary>
        /// Same hold-and-release check as autoTest, but for the backward button: it checks every
        /// 100 ms while the button is held, then stops the axis 500 ms after release unless
        /// continuous run is checked.
        /// </summary>
        private void autoTest2(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (BTN_AbsolutBack.IsPressed == false)
                {
                    if (check_Runhide.IsChecked == false)
                    {
                        var coundDown = new System.Timers.Timer { Interval = 500 };
                        coundDown.Elapsed += new System.Timers.ElapsedEventHandler(autoTest_Stop);
                        coundDown.AutoReset = false;
                        coundDown.Enabled = true;
                        coundDown.Start();
                    }
                }

                else
                {
                    var coundDown = new System.Timers.Timer { Interval = 100 };
                    coundDown.Elapsed += new System.Timers.ElapsedEventHandler(autoTest2);
                    coundDown.AutoReset = false;
                    coundDown.Enabled = true;
                    coundDown.Start();
                }
            }));
        }

        private void BTN_AbsolutBack_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (check_Runhide.IsChecked == false)
            {
                m_MotionGeneralServices.Stop(Axis);
            }
        }

        /// <summary>
        /// An empty box shows a message in the current language. Otherwise the text is parsed as a
        /// signed distance; a parse error or overflow from int.Parse is caught and its message
        /// shown. The round-trip box picks the motion mode.
        /// </summary>
        public void btn_RelativeBefore_Click(object sender, RoutedEventArgs e)
        {
            if (txt_RelTrgt.Text == "")
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("请输入相对位置");
                    return;
                }
                else
                {
                    MessageBox.Show("Please enter the relative location");
                    return;
                }
            }
            if (Check_RelTrgt.IsChecked == true)
            {
                try
                {
                    Relative(int.Parse(txt_RelTrgt.Text), true);
                }
                catch (Exception f)
                {
                    System.Windows.MessageBox.Show(f.Message);
                }
            }
            else
            {
                try
                {
                    Relative(int.Parse(txt_RelTrgt.Text), false);
                }
                catch (Exception f)
                {
                    System.Windows.MessageBox.Show(f.Message);
                }
            }
        }

        /// <summary>
        /// Moves the opposite way by putting '-' in front of the text, so "300" becomes -300. A
        /// text that is already negative, such as "-300", becomes "--300", and int.Parse then fails
        /// with a message.
        /// </summary>
        private void btn_RelativeRear_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txt_RelTrgt.Text))
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("请输入当前运动的位置");
                    return;
                }
                else
                {
                    MessageBox.Show("Please enter the current motion position");
                    return;
                }
            }

            long relativeValue;
            // Catches numbers above int.MaxValue with a dedicated message before int.Parse could
            // throw its own overflow error. Text that is not a number fails TryParse and reaches
            // int.Parse, which shows its own error.
            if (long.TryParse(txt_RelTrgt.Text, out relativeValue) && relativeValue > int.MaxValue)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("输入数字过大");
                    return;
                }
                else
                {
                    MessageBox.Show("Input number too large");
                    return;
                }
            }
            if (Check_RelTrgt.IsChecked == true)
            {
                try
                {
                    Relative(int.Parse("-" + txt_RelTrgt.Text), true);
                }
                catch (Exception f)
                {
                    System.Windows.MessageBox.Show(f.Message);
                }
            }
            else
            {
                try
                {
                    Relative(int.Parse("-" + txt_RelTrgt.Text), false);
                }
                catch (Exception f)
                {
                    System.Windows.MessageBox.Show(f.Message);
                }
            }
        }

        /// <summary>
        /// Sets the signed relative target, then sends each parameter as axis letter plus
        /// name=value plus CR, for example "AAccel=1000\r". A null m_Axis adds nothing in front,
        /// giving "Accel=1000\r". Mode 2 runs a round trip and mode 1 a single relative move; the
        /// motor goes on before Begin.
        /// </summary>
        public void Relative(int direction, bool roundtrip)
        {
            m_CommandListSender = new CommandListSender();
            m_MotionGeneralServices.SetRelTrgt(m_Axis, direction);

            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Accel=" + TBOX_Acceleration.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + TBOX_Deceleration.Text + "\r");
            m_MessagesList.Add(m_Axis + "Speed=" + TBOX_Speed.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + TBOX_WaitBetweenRepetitions.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            if (roundtrip)
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, 2);//往返运动
            }
            else
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, 1);//相对运动
            }
            m_MotionGeneralServices.MotorOn(m_Axis);//然后再点动使能
            // Begin runs on a pool task so that the optional 200 ms pause for versions other than
            // "I", "Q", "L" and "C" does not block the UI thread.
            Task.Factory.StartNew(new Action(() =>
            {
                if (Parameter.Versions != "I" && Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    Thread.Sleep(200);
                }
                m_MotionGeneralServices.Begin(m_Axis);
            }));
        }

        /// <summary>
        /// The sign of Speed sets the direction of continuous mode 0; the forward handlers pass a
        /// positive value and the backward handler a negative one. The other parameters are sent as
        /// typed, and Begin follows MotorOn after the same optional 200 ms pause as in Relative.
        /// </summary>
        public void ContinuousRelative(int Speed)
        {

            m_CommandListSender = new CommandListSender();

            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=" + Speed.ToString() + "\r");

            m_MessagesList.Add(m_Axis + "Accel=" + TBOX_Acceleration.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + TBOX_Deceleration.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + TBOX_WaitBetweenRepetitions.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat(m_Axis);
            m_MotionGeneralServices.SetMotionMode(m_Axis, 0);//持续运动模式为0
            m_MotionGeneralServices.MotorOn(m_Axis);//然后再点动使能
            Task.Factory.StartNew(new Action(() =>
            {
                if (Parameter.Versions != "I" && Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    Thread.Sleep(200);
                }
                m_MotionGeneralServices.Begin(m_Axis);
            }));
        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Also clears the shared load-testing stop flag that BTN_Stop_Click sets, so load testing
        /// can run again.
        /// </summary>
        private void BTN_MoTorOn_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.MotorOn(m_Axis);
            Parameter.loadTestingStop = false;//位于loadTest.xaml.cs中的线程停止变量设为false
        }

        /// <summary>
        /// An empty box shows a message. Otherwise the jog flags are cleared and only the
        /// SetPosition entry is downloaded. No handlers are attached to this downloader, so its
        /// completion neither enables the window nor starts an upload.
        /// </summary>
        private void btn_SetPosition_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TBOX_SetPosition.Text))
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("请输入重置的位置值");
                    return;
                }
                else
                {
                    MessageBox.Show("Please enter the reset position value");
                    return;
                }
            }
            m_IsMoveForward = false;
            m_IsMoveBackward = false;

            DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            dataControlsDownloader.StartDownloading(m_CommandsListSetPosition, m_CommandStringToControlSetPosition, axis);
        }

        /// <summary>
        /// Static, so all TestMotion windows share one oscilloscope window.
        /// </summary>
        private static Oscilloscope m_Oscilloscope;

        /// <summary>
        /// Uses the cached oscilloscope, or a new one if none exists. A "Close" marker makes it
        /// create, show and connect a fresh instance; "first" shows and connects the one it has;
        /// any other marker hides and shows the existing window again. Both first and Close paths
        /// store the shown instance in the cache.
        /// </summary>
        public void OpenOsci()
        {
            Oscilloscope show = m_Oscilloscope ?? new Oscilloscope();
            if (show.m_ONOFF == "Close")
            {
                show = new Oscilloscope();
                m_Oscilloscope = show;
                show.m_startup = true;
                show.Show();
                show.Connect();
            }
            else if (show.m_ONOFF == "first")
            {
                m_Oscilloscope = show;
                show.m_startup = true;
                show.Show();
                show.Connect();
            }
            else
            {
                show.Hide();
                show.Show();
            }
        }

        /// <summary>
        /// 输入控件中的数据有误时
        /// 1.有保留值 2.报错且显示在窗体中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the first change in the event is checked. When added text leaves the box
            // unparsable as a double, the added characters are removed and the caret goes back to
            // where they were inserted. Example: typing "a" after "12" gives "12a", which fails,
            // so "a" is removed and the caret sits at offset 2. Deletions are never undone, so the
            // box can be emptied.
            TextBox textBox = sender as TextBox;

            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);

            int offset = change[0].Offset;

            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(textBox.Text, out num))
                {
                    // This assignment raises TextChanged again, but that change only removes text,
                    // so the AddedLength check stops any further rollback. A lone "-" fails the
                    // double parse, so it cannot be typed into an empty box under this handler.
                    textBox.Text = textBox.Text.Remove(offset, change[0].AddedLength);
                    textBox.Select(offset, 0);
                }
            }
        }

        /// <summary>
        /// Blocks any typed text that contains a character other than a digit, '.' or '-': the
        /// regex finds such a character and Handled cancels the input. Example: "5" passes, "a" is
        /// blocked.
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);
        }
        private void ButtonShield()
        {
            bool shield = Parameter.Shield;
        }

        private void TBOX_AuxPosChanged(object sender, TextChangedEventArgs e)
        {
            TBOX_AuxPos.Text = TBOX_AuxPos.Text;
        }

        /// <summary>
        /// Same as StartUploadingData, but also sets Parameter.LoadTestingStatus[0]. The flag is
        /// set as soon as the upload has started, not when it finishes.
        /// </summary>
        private void UploadingDataForLoadTesting()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
             new Action(delegate ()
             {
                 this.IsEnabled = false;
             }));
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
            Parameter.LoadTestingStatus[0] = true;
        }

        /// <summary>
        /// Same as the load-testing variant, but sets Parameter.LoadTestingStatus[1] right after
        /// the upload starts.
        /// </summary>
        private void UploadingDataForRunMode1()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
             new Action(delegate ()
             {
                 this.IsEnabled = false;
             }));
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
            Parameter.LoadTestingStatus[1] = true;
        }

        //置顶
        public static void BringToFront(Button element)
        {
            // Works only on a button placed directly in a Canvas; any other parent leaves it
            // unchanged. Example: siblings with ZIndex 0, 3 and 1 give the button ZIndex 4.
            if (element == null)
                return;

            // This assumes all sibling visual children have a ZIndex attached property of int type.
            Canvas parent = element.Parent as Canvas;
            if (parent == null)
                return;

            // LINQ query to get max ZIndex
            int maxZIndex = (from UIElement child in parent.Children
                             where child != element
                             select Panel.GetZIndex(child)).Max();

            // Set ZIndex whether old max equals or exceeds current element ZIndex
            Panel.SetZIndex(element, maxZIndex + 1);
        }

        //必须生成一个新例子, 才能打开示波器
        public void autoShowOscillscope(int milliSecond)
        {
            // 阻塞函数，阻塞milliSecond毫秒
            int i = 0;
            // Spins until milliSecond ms have passed on Environment.TickCount and pumps pending
            // messages with WinForms DoEvents, so the UI keeps responding while this method
            // blocks.
            var time = Environment.TickCount;
            while ((Math.Abs(Environment.TickCount - time) < milliSecond))     // 毫秒级计时
            {
                // Only the first pass does any work. With a "Close" or "first" marker it shows and
                // connects another new instance, not the one just tested, and returns at once.
                // Otherwise it hides and shows that instance, and i stays at 1, so the loop only
                // waits out the remaining time.
                if (i == 0)
                {
                    Oscilloscope show = new Oscilloscope();
                    if (show.m_ONOFF == "Close")
                    {
                        show = new Oscilloscope();
                        show.m_startup = true;
                        show.Show();
                        show.Connect();
                        return;
                    }
                    else if (show.m_ONOFF == "first")
                    {
                        show = new Oscilloscope();
                        show.m_startup = true;
                        show.Show();
                        show.Connect();
                        return;
                    }
                    else
                    {
                        show.Hide();
                        show.Show();
                        i++;
                    }
                    if (i >= 1)
                    {
                        i = 1;
                    }
                }
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Called from the polling thread. Dispatcher.Invoke waits until Close has run, and with it
        /// Window_Closing_1, before the loop reads closedStatus.
        /// </summary>
        private void autoClosed()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(delegate ()
            {
                Close();
            }));
        }

        private void WaitCommand_7000(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
            }));
        }
        /// <summary>
        /// Each of these four timer handlers sets autoTestingStatus slot 4, 7, 10 or 13 on the UI
        /// thread, one above the slots 3, 6, 9 and 12 that the polling loop in Connect watches.
        /// </summary>
        private void WaitCommand_8000(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.autoTestingStatus[4] = true;
            }));
        }
        private void WaitCommand_8001(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.autoTestingStatus[7] = true;
            }));
        }
        private void WaitCommand_8002(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.autoTestingStatus[10] = true;
            }));
        }
        private void WaitCommand_8003(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.autoTestingStatus[13] = true;
            }));
        }

        /// <summary>
        /// Closes this window, then schedules WaitCommand_9001 2000 ms later. That handler opens
        /// the window again and schedules this one, so once started the two alternate every 2 s;
        /// neither method has a stop condition.
        /// </summary>
        private void WaitCommand_9000(object sender, System.Timers.ElapsedEventArgs e)
        {
            //开启一个定时器，等值隔2000毫秒再执行
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(delegate ()
            {
                Close();
            }));
            var coundDown = new System.Timers.Timer { Interval = 2000 };
            coundDown.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9001);
            coundDown.AutoReset = false;
            coundDown.Enabled = true;
            coundDown.Start();
        }

        /// <summary>
        /// Opens the window through OpenTestMotion on the UI thread and schedules WaitCommand_9000
        /// 2000 ms later.
        /// </summary>
        private void WaitCommand_9001(object sender, System.Timers.ElapsedEventArgs e)
        {
            //开启一个定时器，等值隔2000毫秒再执行
            this.Dispatcher.Invoke(new Action(() =>
            {
                OpenTestMotion();
            }));
            var coundDown = new System.Timers.Timer { Interval = 2000 };
            coundDown.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9000);
            coundDown.AutoReset = false;
            coundDown.Enabled = true;
            coundDown.Start();
        }

        /// <summary>
        /// With "Close" or "first" the window is shown, connected and set to axis "A". Connect runs
        /// before Axis is set, but its upload falls back to "A" while Axis is null, so it targets
        /// the same axis. Any other marker just hides and shows the window to bring it forward.
        /// </summary>
        public void OpenTestMotion()
        {
            TestMotion show = RetrieveData.GetTestMotion();
            if (show.m_ONOFF == "Close")
            {
                show = RetrieveData.GetTestMotion();
                show.Show();
                show.Connect();
                show.Axis = "A";
            }
            else if (show.m_ONOFF == "first")
            {
                show.Show();
                show.Connect();
                show.Axis = "A";
            }
            else
            {
                show.Hide();
                show.Show();
            }
        }

        /// <summary>
        /// Starts an upload, then one second later closes the window and sets Parameter.dd. The
        /// one-second delay is fixed and does not wait for the upload to end.
        /// </summary>
        private void WaitCommand_6000(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                StartUploadingData();
                var coundDown = new System.Timers.Timer { Interval = 1000 };
                coundDown.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6001);
                coundDown.AutoReset = false;
                coundDown.Enabled = true;
                coundDown.Start();
            }));
        }

        private void WaitCommand_6001(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                ThisClose();
                Parameter.dd = true;
            }));
        }

        /// <summary>
        /// Starts the Apply query, then a forward continuous jog at the absolute value of the speed
        /// box; for example "-800" is trimmed to "800".
        /// </summary>
        private void WaitCommand_500(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                btn_Apply_Click(null, null);
                TBOX_Speed.Text = TBOX_Speed.Text.Trim('-');
                ContinuousRelative(int.Parse(TBOX_Speed.Text));
            }));
        }

        /// <summary>
        /// Maps list positions 0 to 9 to the same digit in the jerk box. Any other index, such as
        /// -1 when nothing is selected, leaves the box unchanged.
        /// </summary>
        private void com_Jerk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (com_Jerk.SelectedIndex)
            {
                case 0:
                    Tbox_Jerk.Text = "0";
                    break;
                case 1:
                    Tbox_Jerk.Text = "1";
                    break;
                case 2:
                    Tbox_Jerk.Text = "2";
                    break;
                case 3:
                    Tbox_Jerk.Text = "3";
                    break;
                case 4:
                    Tbox_Jerk.Text = "4";
                    break;
                case 5:
                    Tbox_Jerk.Text = "5";
                    break;
                case 6:
                    Tbox_Jerk.Text = "6";
                    break;
                case 7:
                    Tbox_Jerk.Text = "7";
                    break;
                case 8:
                    Tbox_Jerk.Text = "8";
                    break;
                case 9:
                    Tbox_Jerk.Text = "9";
                    break;
            }
        }

        /// <summary>
        /// The reverse of com_Jerk_SelectionChanged: a digit from 0 to 9 selects that item, and any
        /// other text leaves the selection alone. Setting the index to the value it already has
        /// raises no SelectionChanged, so the two handlers do not loop.
        /// </summary>
        private void Tbox_JerkChanged(object sender, TextChangedEventArgs e)
        {
            switch (Tbox_Jerk.Text)
            {
                case "0":
                    com_Jerk.SelectedIndex = 0;
                    break;
                case "1":
                    com_Jerk.SelectedIndex = 1;
                    break;
                case "2":
                    com_Jerk.SelectedIndex = 2;
                    break;
                case "3":
                    com_Jerk.SelectedIndex = 3;
                    break;
                case "4":
                    com_Jerk.SelectedIndex = 4;
                    break;
                case "5":
                    com_Jerk.SelectedIndex = 5;
                    break;
                case "6":
                    com_Jerk.SelectedIndex = 6;
                    break;
                case "7":
                    com_Jerk.SelectedIndex = 7;
                    break;
                case "8":
                    com_Jerk.SelectedIndex = 8;
                    break;
                case "9":
                    com_Jerk.SelectedIndex = 9;
                    break;
            }
        }
        private void FontSizeChange()
        {
            //字号设置
            double titleFontSize = System.Windows.SystemParameters.PrimaryScreenWidth / 12.0 / 3.0 * 2.0 / 5;
            // Each size is the primary screen width divided by 90, scaled by 1, 0.9, 0.8 or 0.7.
            // Example: a width of 1920 gives about 21.33, 19.2, 17.07 and 14.93. Remove comes
            // before Add because ResourceDictionary.Add throws on an existing key. These are
            // application-wide resources, so they reach every window that uses the keys.
            Application.Current.Resources.Remove("TitleFontSize");
            Application.Current.Resources.Add("TitleFontSize", titleFontSize);
            double tabFontSize = System.Windows.SystemParameters.PrimaryScreenWidth / 12.0 / 3.0 * 2.0 / 5 * 0.9;
            Application.Current.Resources.Remove("TabFontSize");
            Application.Current.Resources.Add("TabFontSize", tabFontSize);
            double gridFontSize = System.Windows.SystemParameters.PrimaryScreenWidth / 12.0 / 3.0 * 2.0 / 5 * 0.8;
            Application.Current.Resources.Remove("GridFontSize");
            Application.Current.Resources.Add("GridFontSize", gridFontSize);
            double controlFontSize = System.Windows.SystemParameters.PrimaryScreenWidth / 12.0 / 3.0 * 2.0 / 5 * 0.7;
            Application.Current.Resources.Remove("ControlFontSize");
            Application.Current.Resources.Add("ControlFontSize", controlFontSize);
        }

        private void BTN_AbsolutFwd_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Clears the box and shows a Chinese message whatever the language flag, when the text
        /// holds ',', '.', ';' or ':'. Clear raises this handler again with empty text, which
        /// passes.
        /// </summary>
        private void txt_RelTrgt_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_RelTrgt.Text.Contains(",") || txt_RelTrgt.Text.Contains(".") || txt_RelTrgt.Text.Contains(";") || txt_RelTrgt.Text.Contains(":"))
            {
                MessageBox.Show("输入数据格式有误，请输入一个整数");
                txt_RelTrgt.Clear();
                return;
            }
        }

        /// <summary>
        /// For versions other than "I", "Q", "C" and "L", checking continuous run only shows a
        /// collision warning. The box stays checked afterwards.
        /// </summary>
        private void check_Runhide_Checked(object sender, RoutedEventArgs e)
        {
            if (Parameter.Versions != "I" && Parameter.Versions != "Q" && Parameter.Versions != "C" && Parameter.Versions != "L")
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("进行持续运动前，请先确认模组运动无碰撞风险");
                    return;
                }
                else
                {
                    MessageBox.Show("Before continuing motion, please ensure that the module movement is free of collision risk");
                    return;
                }
            }
        }

        private void BTN_AbsolutBack_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
