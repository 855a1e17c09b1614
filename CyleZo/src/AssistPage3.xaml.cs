/*
 * Runs a joint test window that reads and writes controller parameters for axis A, shows live
 * readings, and runs numbered test steps that move the motor, open an oscilloscope window and
 * append DeformMotor results to a per-joint report file. Reads go through DataControlsUploader.
 * Writes take a longer path: a motor-on query, then ServiceEndedEvent, then a
 * DataControlsDownloader, then a fresh upload. Either path disables the window until its ended or
 * error handler re-enables it. Test steps chain one-shot System.Timers timers whose callbacks
 * return to the UI thread through the Dispatcher, and they share state with other windows through
 * static Parameter fields. Most steps return without doing anything unless the enable step or the
 * output button has first created the report file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using OscilloscopeLibrary;
using System.Drawing.Imaging;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Media;
using System.Text.RegularExpressions;
using LanleRia;
using VelraZo;
using PriveVel;
using BelviVo;
using Timer = System.Timers.Timer;

namespace CyleZo
{
    /// <summary>
    /// AssistPage3.xaml的交互逻辑
    /// </summary>
    public partial class AssistPage3 : Window
    {
        /// <summary>
        /// Counts pending save-completion popups. SaveTimer_Start raises it to 1 when it schedules
        /// WaitCommand_6000, and WaitCommand_6001 puts it back to 0 two seconds after the popup, so
        /// one save confirmation produces one message.
        /// </summary>
        private int lockNum = 0;//记录lockNum的值
        /// <summary>
        /// Set by the 0° and 180° check steps; printInfo then appends the torque and load-torque
        /// lines once and clears it.
        /// </summary>
        private bool Testing = false;//负载测试
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Ticks every 25 ms while a save is pending; its interval and handler are set in
        /// Window_Loaded_1 and it is started by BTN_Saved_Click.
        /// </summary>
        private DispatcherTimer Save_Timer = new DispatcherTimer();
        /// <summary>
        /// Base name of the next screenshot file. The 0° and 180° check steps set it, and
        /// CaptureScreen and the close paths reset it to empty.
        /// </summary>
        private string PicNam = "";
        /// <summary>
        /// Root of every report folder: the desktop, then 扭矩标定测试数据, then the current date. It is
        /// computed once when the window object is created, so a window left open past midnight
        /// keeps writing into the earlier day's folder.
        /// </summary>
        private string Datapath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "扭矩标定测试数据", DateTime.Now.ToString("yyyy/M/d"));
        private string Read_SNo = "";//记录虚拟SNo
        private int Times = 0;
        private int Error_Times = 0;//记录出现异常的次数
        /// <summary>
        /// Lifecycle marker: "first" after construction, null once the window has loaded, and
        /// "Close" after any close path. OpenOsci reads the same kind of marker on the oscilloscope
        /// window.
        /// </summary>
        public string m_ONOFF = "first";//判断软件是首次启动还是已经打开进行了启动的关闭操作
        /// <summary>
        /// Speeds loaded by readXML, readXML2 or readXML3. Each of them clears the list first, so
        /// it holds just the most recently read category.
        /// </summary>
        private List<string> speedList = new List<string>();

        /// <summary>
        /// History file that keeps the serial number and the motor, model and ratio indices between
        /// sessions. Connect and readConfigFiles read it, and the serial and selection handlers
        /// write it.
        /// </summary>
        public string xmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml");
        private DispatcherTimer LED_Timer = new DispatcherTimer();
        /// <summary>
        /// Builds the uploader and motion services and hooks their end and error events before the
        /// window is shown. Window_Loaded_1 repeats this setup and replaces both objects.
        /// </summary>
        public AssistPage3()
        {
            InitializeComponent();

            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            // The window stays disabled until Connect has built the command lists and started the
            // first upload.
            IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;

            m_IsConnected = false;
            m_IsClose = false;

            Parameter.setMode = false;
        }

        private MotionGeneralServices m_MotionGeneralServices;

        private string m_Axis;
        /// <summary>
        /// Axis letter used for the upload, download and stop commands. When it is null or empty,
        /// StartUploadingData and ServiceEndedEvent fall back to "A" locally, and
        /// ContinuousRelative and Relative overwrite it with "A".
        /// </summary>
        public string Axis
        {
            get
            {
                return m_Axis;
            }
            set
            {
                m_Axis = value;
            }
        }

        /// <summary>
        /// Cleared when a parameter box is edited in TextBox_KeyUp, and set again after an upload,
        /// a download or a disconnect.
        /// </summary>
        private bool m_IsCanExitTool;
        private bool m_IsConnected;
        private int numLock;

        /// <summary>
        /// Second half of the write path. StartDownloading sends a motor-on query, and this handler
        /// reacts to that reply by downloading the edited values. A message that mentions MotorOn
        /// and has no "=" is treated as a query reply; MotorOn assignments, which contain "=", are
        /// ignored.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                // The fallback to "A" below changes this local copy, not the Axis property.
                string axis = Axis;

                //设置Command相关控件为不可编辑以防止发送多次Download Commands
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }
                ));

                // A new downloader is made for each reply and wired to the same end and error
                // handlers. The shared m_CommandsList and m_CommandStringToControl tell it which
                // variables to send and which text box supplies each value.
                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                downloader.ErrorEvent += ErrorEventHandler;

                if (axis == null || axis == "")
                {
                    axis = "A";
                }
                // A reply containing "0" or "1" starts the same download. A reply containing
                // neither starts nothing, and the window then stays disabled from the step above.
                if (e.MessageFromController.Contains("0"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
            }
        }

        /// <summary>
        /// Runs after values are written. It re-enables the window and immediately reads the values
        /// back through StartUploadingData, so the boxes show what the controller now holds;
        /// StartUploadingData disables the window again until that upload ends.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //设置Command相关控件为可编辑并重新读取
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
                StartUploadingData();
            }
            ));
            // The edits have reached the controller, so the exit guard is lifted.
            // DownloadEndedEvent is forwarded with the downloader as its sender and its own
            // arguments.
            m_IsCanExitTool = true;
            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// Final step of a read. It re-enables the window and the exit icon and lifts the exit
        /// guard.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //设置相关控件为可编辑
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }
            ));
            m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
            {
                // Subscribers receive this window as the sender and fresh empty arguments, not the
                // uploader's event data.
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Marks a parameter box as edited: its text turns RoyalBlue and m_IsCanExitTool is
        /// cleared. Tab and left Shift are skipped so moving focus does not mark a box; any other
        /// key, arrows included, still does.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            //避免Tab鍵與Shift鍵觸發此Event Handler
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            control.Foreground = System.Windows.Media.Brushes.RoyalBlue;

            m_IsCanExitTool = false;
        }

        private DataControlsUploader m_DataControlsUploader;
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        private Dictionary<string, string> m_CommandStringToString;
        /// <summary>
        /// Builds the ordered list of the seven controller variables that the uploader reads and
        /// the downloader writes. InitCommandStringToControl2 registers the same seven names, so
        /// each variable has a box to fill or read.
        /// </summary>
        private void InitCommandList2(bool isWithJerk, out List<string> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("TorqueSensor[5]", commandsList);
            RetrieveData.CommandsListVision("TorqueSensor[6]", commandsList);
            RetrieveData.CommandsListVision("TorqueSensor[7]", commandsList);
        }

        /// <summary>
        /// Pairs each of the same seven names with its box: acceleration, deceleration, speed,
        /// wait, and three torque-sensor entries shown in txt_Array4 to txt_Array6.
        /// </summary>
        private void InitCommandStringToControl2(bool isWithJerk, out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("Accel", txt_Acc, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", txt_Dec, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", txt_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", txt_Wait, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqueSensor[5]", txt_Array4, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqueSensor[6]", txt_Array5, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqueSensor[7]", txt_Array6, commandStringToControl);
        }

        private List<string> m_MessagesList;
        private CommandListSender m_CommandListSender;
        private VelraZo.StatusHandler m_StatusHandler;
        public bool m_IsClose;
        private List<string> m_CommandsInputList;
        private Dictionary<string, Control> m_CommandStringToTextBox;
        private List<IOImage> m_LedsList;
        private const string prefix = "模式";
        private int sportMode = 0;

        /// <summary>
        /// Upper-cased names of four read-back values. InitCommandStringToTextBox pairs them with
        /// boxes by position, so the order of these Add calls decides which box shows which value.
        /// </summary>
        private void InitCommandList()
        {
            m_CommandsInputList = new List<string>();

            m_CommandsInputList.Add("Pos".ToUpper());
            m_CommandsInputList.Add("ActualTorque".ToUpper());
            m_CommandsInputList.Add("TorqueSensor[2]".ToUpper());
            m_CommandsInputList.Add("TorqueSensor[3]".ToUpper());
        }

        private void InitCommandStringToTextBox()
        {
            m_CommandStringToTextBox = new Dictionary<string, Control>();

            // i++ walks the list in the order it was filled. Index 0 (POS) maps to txt_Pos, 1
            // (ACTUALTORQUE) to txt_Torq, and 2 and 3 (the torque-sensor entries) to txt_Array1
            // and txt_Array2. InitCommandList must run first, or the list is null.
            int i = 0;
            m_CommandStringToTextBox.Add(m_CommandsInputList[i++], txt_Pos);
            m_CommandStringToTextBox.Add(m_CommandsInputList[i++], txt_Torq);
            m_CommandStringToTextBox.Add(m_CommandsInputList[i++], txt_Array1);
            m_CommandStringToTextBox.Add(m_CommandsInputList[i++], txt_Array2);
        }

        /// <summary>
        /// Common error sink for the uploader, the downloaders and the motion services. It
        /// re-enables the window and forwards ErrorEvent with this window as the sender.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // For point-to-point move errors, a message without "=" returns here. The window
                // is then not re-enabled and ErrorEvent is not raised.
                int startIndex = e.Message.IndexOf("=");

                if (startIndex < 0)
                {
                    return;
                }
                else
                {
                    string axis = e.Message.Substring(1, startIndex - 1);
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    delegate
                    {

                    }
                    ));
                }
            }

            //设置相关控件为可编辑，解决error后UI上无法上传参数问题
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }
            ));

            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        public bool IsConnected { get; set; }

        /// <summary>
        /// Prepares the window once a controller connection exists. It builds the command lists,
        /// reads the current values, enables the window, restores the last serial number, and
        /// starts a background loop that copies live readings into the boxes every second. If there
        /// is no connection at the current index, it returns and the window stays disabled.
        /// </summary>
        public void Connect()
        {
            m_StatusHandler = null;

            int index = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler communicator = FenreRelConnHandlerList.Instance.GetConnection(index);
            if (communicator == null)
            {
                return;
            }

            // The list and the map must exist before StartUploadingData, which hands both to the
            // uploader.
            InitCommandList2(true, out m_CommandsList);
            InitCommandStringToControl2(true, out m_CommandStringToControl);
            StartUploadingData();
            IsEnabled = true;

            if (m_StatusHandler != null)
            {
                m_StatusHandler.Connect();
            }
            IsConnected = true;

            string defau = "";
            // Assigning a stored serial that differs from the box raises txt_SNo_TextChanged,
            // which copies it into Parameter.eRobSNo and writes it back to the history file.
            txt_SNo.Text = XmlReader.readNodeValue(xmlpath, "初测界面//序列号", defau);
            // tdStatus is static and so shared by every instance of this window. Each Connect
            // starts another loop, and clearing the flag from any close path stops all loops at
            // their next check.
            tdStatus = true;
            Thread td = new Thread(new ThreadStart(delegate
            {
                while (tdStatus)
                {
                    // Dispatcher.Invoke is synchronous, so each pass waits for getData to finish
                    // on the UI thread before it sleeps. One cycle therefore takes one second plus
                    // the UI work.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                    {
                        getData();
                    }));
                    Thread.Sleep(1000);
                }
            }));
            td.IsBackground = true;
            td.Start();
        }

        private static bool tdStatus = false;

        public static string[] PValue = new string[] { "", "", "", "", "", "", "" };

        /// <summary>
        /// Copies entries 1, 6, 12 and 13 of Parameter.drPageList into the position, torque and two
        /// load-torque boxes, along with the recording status and the version text. Only an empty
        /// list is skipped, so a non-empty list needs at least 14 entries.
        /// </summary>
        private void getData()
        {
            if (Parameter.drPageList.Count > 0)
            {
                txt_Pos.Text = Parameter.drPageList[1];   // 关节位置
                txt_Torq.Text = Parameter.drPageList[6];   // 输出扭矩值
                txt_Array1.Text = Parameter.drPageList[12];  // 负载扭矩值
                txt_Array2.Text = Parameter.drPageList[13];  // 负载扭矩平均值
                // Updating this box drives TBOX_RecStat_TextChanged. TextChanged fires only when
                // the text differs, so a status that stays at "4" starts the result polling once.
                TBOX_RecStat.Text = Parameter.m_RecStatString;  // 中间记录参数状态
                txt_Ver.Text = Parameter.versionArray[1];
            }
        }


        /// <summary>
        /// Full teardown: closes the window, clears the parameter boxes, shuts down the uploader,
        /// tells RetrieveData the page is closed, and stops the polling loop. tdStatus is cleared
        /// last, so the loop can run one more pass after the window has closed.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            PicNam = "";
            ThisClose();
            new DataControlsClear().StartClear(m_CommandsList, m_CommandStringToControl);

            m_IsCanExitTool = true;
            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();
            Times = 0;
            this.Close();
            m_ONOFF = "Close";
            RetrieveData.AssistPage3Close();
            m_IsClose = true;
            // printInfo checks autoSetFun[1], so clearing it here stops a pending step timer from
            // logging results after the window is gone.
            LanleRia.Parameter.autoSetFun[1] = false;
            Parameter.Sampling_time = 0;
            if (m_StatusHandler != null)
            {
                m_StatusHandler.Disconnect(isCommunicationError);
            }
            tdStatus = false;
        }

        /// <summary>
        /// Starts a read of the seven controller variables into their boxes. The window is disabled
        /// first and is re-enabled by UploadEndedEventHandler or ErrorEventHandler.
        /// </summary>
        private void StartUploadingData()
        {
            //设置Feedback相关控件为不可编辑以防止发送多次Upload Commands
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }
            ));

            string axis = Axis;

            if (axis == null || axis == "")
            {
                axis = "A";
            }

            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// Writes the parameter boxes only indirectly. It sends a motor-on query for Axis, and
        /// ServiceEndedEvent starts the real download when the reply arrives.
        /// </summary>
        private void StartDownloading()
        {
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }
        /// <summary>
        /// Lets the window be dragged by the element that raises this handler.
        /// </summary>
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();

        }
        //关闭页面

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Times = 0;
            PicNam = "";
            this.Close();
            m_ONOFF = "Close";
            RetrieveData.AssistPage3Close();
            m_IsClose = true;
            Parameter.Sampling_time = 0;
            LanleRia.Parameter.autoSetFun[1] = false;
            tdStatus = false;
        }

        /// <summary>
        /// Cancel discards unsent edits by reading the controller values back into the boxes.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        /// <summary>
        /// Runs each time the window loads. It redoes the constructor's setup, replacing the
        /// uploader and motion services with fresh instances, then fills the selection lists and
        /// restores the previous selections.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ONOFF = null;//由于login除了第一次启动之外都会调用到此函数，故写上此句来隔绝上述情况的发生

            InitializeComponent();

            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;

            m_IsConnected = false;

            // Turns on result logging in printInfo while this window is open; every close path
            // turns it off again.
            LanleRia.Parameter.autoSetFun[1] = true;

            // Order matters here. The picture paths, list items and saved indices must all exist
            // before autoChoice sets SelectedIndex, because each index change runs a
            // SelectionChanged handler that indexes imagesPath and writes the index back to the
            // history file.
            imagesPath();//将本地模式图片添加到LanleRia.Parameter.imagesPath
            readSelectXML();//读取下拉框配置数值
            iniSelect();//初始化相关下拉框
            readConfigFiles();
            autoChoice();//读取上一次的电机类型，模式，减速比选择，默认显示
            // Save_Timer is only configured here; BTN_Saved_Click starts it and WaitCommand_6000
            // stops it.
            Save_Timer.Interval = TimeSpan.FromMilliseconds(25);
            Save_Timer.Tick += new EventHandler(SaveTimer_Start);
        }

        /// <summary>
        /// Rebuilds the shared list of joint-model pictures. Positions 0 to 5 must line up with
        /// cases 0 to 5 of Select_model_SelectionChanged, which picks a picture by that index.
        /// </summary>
        private void imagesPath()
        {
            LanleRia.Parameter.imagesPath.Clear();
            LanleRia.Parameter.imagesPath.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\70型号.png"));
            LanleRia.Parameter.imagesPath.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\80型号.png"));
            LanleRia.Parameter.imagesPath.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\90型号.png"));
            LanleRia.Parameter.imagesPath.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\110型号.png"));
            LanleRia.Parameter.imagesPath.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\142型号.png"));
            LanleRia.Parameter.imagesPath.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\170型号.png"));
        }

        /// <summary>
        /// Last chosen model, ratio and motor indices, read from the history file. They are static,
        /// so every instance shares them.
        /// </summary>
        private static int m_eRobModel = 0;//型号的id
        private static int m_eRobGearation = 0;//减速比的ID
        private static int m_eRobMotor = 0;//电机参数ID
        /// <summary>
        /// Reads the three saved combo-box indices as integers. A stored value that is not a whole
        /// number makes Convert.ToInt32 throw, and the rest of Window_Loaded_1 does not run.
        /// </summary>
        private void readConfigFiles()
        {
            string defau = "";
            m_eRobModel = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//关节型号", defau));
            m_eRobGearation = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//减速比", defau));
            m_eRobMotor = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//电机类型", defau));
        }

        /// <summary>
        /// Restores the previous selections. Each SelectedIndex assignment that changes the index
        /// runs its SelectionChanged handler, which sets a fixed name and saves the index. The
        /// three LanleRia.Parameter strings are then overwritten with the combo boxes' displayed
        /// text, which holds until the user picks again.
        /// </summary>
        private void autoChoice()
        {
            Select_motor.SelectedIndex = m_eRobMotor;
            Select_model.SelectedIndex = m_eRobModel;
            Select_gearation.SelectedIndex = m_eRobGearation;
            LanleRia.Parameter.m_Geration = Select_gearation.Text;
            LanleRia.Parameter.m_Mode = Select_model.Text;
            LanleRia.Parameter.MotorType = Select_motor.Text;
        }
        /// <summary>
        /// Runs after any close, including Disconnect and the close icon. It repeats their
        /// page-closed bookkeeping and also clears infoCondition, which stops
        /// txt_TagNum_TextChanged_1 from logging.
        /// </summary>
        private void Window_Closed_1(object sender, EventArgs e)
        {
            PicNam = "";
            m_ONOFF = "Close";
            RetrieveData.AssistPage3Close();
            LED_Timer.Stop();
            Parameter.Sampling_time = 0;
            infoCondition = false;
        }
        /// <summary>
        /// Closes the status handler, when there is one, before closing the window.
        /// </summary>
        public void ThisClose()
        {
            if (m_StatusHandler != null)
            {
                m_StatusHandler.Close();
            }
            this.Close();
        }

        /// <summary>
        /// Set by every test step; txt_TagNum_TextChanged_1 logs results only while it is true.
        /// </summary>
        public bool infoCondition = false;

        /// <summary>
        /// Edge detector on the shared run flag. The lock flag remembers the last state seen, so
        /// Connect runs once when running starts and the status handler is closed once when it
        /// stops; later ticks in the same state do nothing.
        /// </summary>
        private void LED_Start(object sender, EventArgs e)
        {
            if (LanleRia.Parameter.Instance.m_IsStatusRun && !LanleRia.Parameter.Instance.m_IsStatusRunLock)
            {
                LanleRia.Parameter.Instance.m_IsStatusRunLock = true;
                Connect();
            }
            else if (!LanleRia.Parameter.Instance.m_IsStatusRun && LanleRia.Parameter.Instance.m_IsStatusRunLock)
            {
                LanleRia.Parameter.Instance.m_IsStatusRunLock = false;
                if (m_StatusHandler != null)
                {
                    m_StatusHandler.Close();
                }
            }
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }
        //只允许数字进行输入,保留负号
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);

            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(textBox.Text, out num))
                {
                    textBox.Text = textBox.Text.Remove(offset, change[0].AddedLength);
                    textBox.Select(offset, 0);
                }
            }
        }

        //只允许小数点跟数字进行输入
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);
        }
        /// <summary>
        /// Raises a button above its Canvas siblings by giving it the highest sibling Z-index plus
        /// one; siblings at 0, 3 and 5 put it at 6. A button outside a Canvas is left alone. The
        /// Canvas must hold at least one other child, since Max over an empty sequence throws.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;

            var parent = element.Parent as Canvas;
            if (parent == null)
                return;

            int maxIndex = (from UIElement x in parent.Children.OfType<UIElement>()
                            where x != element
                            select Panel.GetZIndex(x)).Max();

            Panel.SetZIndex(element, maxIndex + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            //windows窗口最小化
            this.WindowState = WindowState.Minimized;
        }

        #region  --页面的功能事件--
        //连续运动的事件
        private void BTN_AbsolutFwd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Trim('-') strips minus signs at either end, so "-300" becomes "300" and the move
                // runs forward. The text change also updates Parameter.asp3Mode through
                // txt_Speed_TextChanged_1. Non-numeric text makes Convert.ToInt32 throw, and the
                // message is shown.
                txt_Speed.Text = txt_Speed.Text.Trim('-');
                ContinuousRelative(Convert.ToInt32(txt_Speed.Text));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BTN_AbsolutBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Forces a negative speed: "300" becomes "-300" before the move, while text that
                // already holds "-" is used as it is.
                if (txt_Speed.Text.Contains("-"))
                {
                    ContinuousRelative(Convert.ToInt32(txt_Speed.Text));
                }
                else
                {
                    txt_Speed.Text = "-" + txt_Speed.Text;
                    ContinuousRelative(Convert.ToInt32(txt_Speed.Text));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Starts a continuous move on axis A with the values currently in the boxes; for example,
        /// a speed box of "-300" sends "ASpeed=-300\r". The parameter list goes out first, then the
        /// motion-status query, motion mode 0, motor-on and begin, in that order.
        /// </summary>
        public void ContinuousRelative(int Speed)
        {
            // This assignment changes Axis for the whole window, so later uploads, downloads and
            // stops also address A.
            m_Axis = "A";
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=" + txt_Speed.Text + "\r");
            m_MessagesList.Add(m_Axis + "Accel=" + txt_Acc.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + txt_Dec.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + txt_Wait.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat(m_Axis);
            m_MotionGeneralServices.SetMotionMode(m_Axis, 0);
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
        }
        /// <summary>
        /// Same sequence as a relative move. SetRelTrgt takes the target from direction before the
        /// parameters are sent, and roundtrip selects motion mode 2 instead of 1.
        /// </summary>
        public void Relative(int direction, bool roundtrip)
        {
            m_Axis = "A";
            m_CommandListSender = new CommandListSender();
            m_MotionGeneralServices.SetRelTrgt(m_Axis, direction);
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=" + txt_Speed.Text + "\r");
            m_MessagesList.Add(m_Axis + "Accel=" + txt_Acc.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + txt_Dec.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + txt_Wait.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            if (roundtrip)
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, 2);
            }
            else
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, 1);
            }
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
        }

        /// <summary>
        /// Stops the axis and clears the shared load-test flags, so code that checks them sees the
        /// test as stopped.
        /// </summary>
        private void BTN_Stop_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.Stop(Axis);
            Parameter.loadTestingStop = true;
            Parameter.m_LoadingTestType = false;
            Parameter.Check_Load_Testing_Threading = "off";
        }

        /// <summary>
        /// Sends motor-on for the current Axis, which ContinuousRelative and Relative set to "A".
        /// </summary>
        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.MotorOn(m_Axis);
        }
        #endregion
        //千分位
        protected string FormatMoney(string money)
        {
            int signIndex = money.IndexOf("-");//取出负号
            string signString = string.Empty;
            if (signIndex != -1)
            {
                signString = "-";
                money = money.Substring(1);
            }
            int pointIndex = money.IndexOf(".");//取出小数
            string pointString = string.Empty;
            if (pointIndex != -1)
            {
                pointString = money.Substring(pointIndex);
                money = money.Substring(0, pointIndex);
            }
            //格式化整数
            if (money.Length > 3)
            {
                string left = money.Substring(0, money.Length - 3);
                string right = money.Substring(money.Length - 3, 3);
                if (left.Length > 3)
                    return signString + FormatMoney(left) + "," + right + pointString;
                return signString + left + "," + right + pointString;
            }
            return signString + money + pointString;
        }

        /// <summary>
        /// The oscilloscope window opened by the step timers; OpenOsci creates it on first use.
        /// </summary>
        private Oscilloscope m_Osci;

        /// <summary>
        /// Keeps one oscilloscope window for this page. A closed one ("Close") is replaced by a new
        /// instance; a never-shown one ("first") is started with m_startup, shown and connected;
        /// any other state reuses the current window.
        /// </summary>
        public void OpenOsci()
        {
            Oscilloscope p1 = m_Osci ?? new Oscilloscope();
            m_Osci = p1;
            if (p1.m_ONOFF == "Close")
            {
                p1 = new Oscilloscope();
                m_Osci = p1;
                p1.m_startup = true;
                p1.Show();
                p1.Connect();
            }
            else if (p1.m_ONOFF == "first")
            {
                p1.m_startup = true;
                p1.Show();
                p1.Connect();
            }
            else
            {
                // The open window is reused; Connect arms the recording this step asks for.
                p1.Hide();
                p1.Show();
                p1.Connect();
            }
        }

        /// <summary>
        /// Closes the oscilloscope window if one was ever created.
        /// </summary>
        public void CloseOsci()
        {
            if (m_Osci != null)
            {
                m_Osci.Close();
            }
        }

        /// <summary>
        /// Fills the four motion boxes from one signed speed and writes them to the controller.
        /// "-800" gives Speed "-800", Accel and Decel "800", and Wait "500". Setting txt_Speed also
        /// updates Parameter.asp3Mode, and StartDownloading then sends the motor-on query whose
        /// reply triggers the download.
        /// </summary>
        private void setSpeed(string num)
        {
            txt_Acc.Text = num.Replace("-", "");
            txt_Dec.Text = num.Replace("-", "");
            txt_Speed.Text = num;
            txt_Wait.Text = "500";
            StartDownloading();
        }
        /// <summary>
        /// Second stage of a speed step, fired on a thread-pool thread by a one-shot timer, so its
        /// work goes through the Dispatcher. It starts the continuous move with the speed now in
        /// txt_Speed and arms a one-shot 3-second timer for WaitCommand_1003.
        /// </summary>
        private void WaitCommand_1002(Object source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                ContinuousRelative(Convert.ToInt32(txt_Speed.Text));
                Timer aTimer = new Timer();
                aTimer.Interval = 3 * 1000;
                aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                aTimer.AutoReset = false;
                aTimer.Enabled = true;
                aTimer.Start();
            }));
        }
        /// <summary>
        /// Third stage: sets autoSetFun[0] and opens or reuses the oscilloscope, 3 seconds after a
        /// speed step's move began or 1 second after an enable step.
        /// </summary>
        private void WaitCommand_1003(Object source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                Parameter.autoSetFun[0] = true;
                OpenOsci();
            }));
        }

        /// <summary>
        /// Opens the oscilloscope without setting autoSetFun[0]. The static load and level check
        /// steps use it.
        /// </summary>
        private void WaitCommand_1004(Object source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                OpenOsci();
            }));
        }

        /// <summary>
        /// Timer callback for the load test. printInfo moves its own work onto the UI thread.
        /// </summary>
        private void WaitCommand_1005(Object source, ElapsedEventArgs e)
        {
            printInfo();
        }

        /// <summary>
        /// Keeps Parameter.asp3Array[14] in step with the load-torque box. Text that is not a whole
        /// number leaves the old value in place, because the exception is swallowed.
        /// </summary>
        private void TBOX_Array3_Changed(object sender, TextChangedEventArgs e)
        {
            try
            {
                Parameter.asp3Array[14] = Convert.ToInt32(txt_Array3.Text);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Speed step 1; steps 2 to 6 differ only in their label, step number and list index. The
        /// step needs the report made by the enable step. It reads the speed list for the current
        /// model and ratio, writes the chosen speed to the controller, logs the direction, and
        /// starts the move two seconds later through WaitCommand_1002.
        /// </summary>
        private void BTN_Sport1_Click(object sender, RoutedEventArgs e)
        {
            // Report path: Datapath, then serial_motor_model_ratio, then 扭矩标定报告.txt. If the file
            // is missing, the step returns silently before any flag changes.
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "速度1";
            Parameter.LoadTest = true;
            infoCondition = true;
            // getModeItem forms the category as "模式" followed by the model item text and the ratio
            // item text, with no separators. The result must match an element name in 速度模式.xml.
            readXML(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Setp = 1;
            // Step N reads entry N-1, so the category needs at least as many values as the highest
            // step used; the check above catches only an empty list.
            Parameter.asp3Speed = Convert.ToInt32(speedList[0]);//速度
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            // setSpeed updates the boxes synchronously and starts the controller write, so the
            // lines below already see the new signed speed.
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = false;
            if (txt_Speed.Text != " " && txt_Speed.Text != "")
            {
                // Integer division. A speed of 1000 gives 524288 / 1000 = 524, plus 1 = 525; a
                // speed of -1000 gives -524 + 1 = -523. The division by 1 leaves the value
                // unchanged.
                Parameter.Sampling_time = 524288 / Convert.ToInt32(txt_Speed.Text) / 1 + 1;
            }
            // The sign of the speed from the list decides whether reverse or forward is logged,
            // both to the guide box and to the report.
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----速度1反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度1反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----速度1正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度1正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            // One-shot 2-second timer (AutoReset false) that starts the move in WaitCommand_1002.
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }
        /// <summary>
        /// Speed step 2: same flow as step 1, using list entry 1.
        /// </summary>
        private void BTN_Sport2_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "速度2";
            Parameter.LoadTest = true;
            infoCondition = true;
            readXML(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Setp = 2;
            Parameter.asp3Speed = Convert.ToInt32(speedList[1]); ;
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = false;
            if (txt_Speed.Text != " " && txt_Speed.Text != "")
            {
                Parameter.Sampling_time = 524288 / Convert.ToInt32(txt_Speed.Text) / 1 + 1;
            }
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----速度2反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度2反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----速度2正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度2正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }
        /// <summary>
        /// Speed step 3: same flow as step 1, using list entry 2.
        /// </summary>
        private void BTN_Sport3_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "速度3";
            Parameter.LoadTest = true;
            infoCondition = true;
            readXML(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Setp = 3;
            Parameter.asp3Speed = Convert.ToInt32(speedList[2]); ;
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = false;
            if (txt_Speed.Text != " " && txt_Speed.Text != "")
            {
                Parameter.Sampling_time = 524288 / Convert.ToInt32(txt_Speed.Text) / 1 + 1;
            }
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----速度3反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度3反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----速度3正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度3正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }
        /// <summary>
        /// Speed step 4: same flow as step 1, using list entry 3.
        /// </summary>
        private void BTN_Sport4_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "速度4";
            Parameter.LoadTest = true;
            infoCondition = true;
            readXML(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Setp = 4;
            Parameter.asp3Speed = Convert.ToInt32(speedList[3]);
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = false;
            if (txt_Speed.Text != " " && txt_Speed.Text != "")
            {
                Parameter.Sampling_time = 524288 / Convert.ToInt32(txt_Speed.Text) / 1 + 1;
            }
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----速度4反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度4反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----速度4正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度4正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }
        /// <summary>
        /// Speed step 5: same flow as step 1, using list entry 4.
        /// </summary>
        private void BTN_Sport5_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "速度5";
            Parameter.LoadTest = true;
            infoCondition = true;
            readXML(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Setp = 5;
            Parameter.asp3Speed = Convert.ToInt32(speedList[4]);
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = false;
            if (txt_Speed.Text != " " && txt_Speed.Text != "")
            {
                Parameter.Sampling_time = 524288 / Convert.ToInt32(txt_Speed.Text) / 1 + 1;
            }
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----速度5反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度5反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----速度5正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度5正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }
        /// <summary>
        /// Speed step 6: same flow as step 1, using list entry 5.
        /// </summary>
        private void BTN_Sport6_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "速度6";
            Parameter.LoadTest = true;
            infoCondition = true;
            readXML(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Setp = 6;
            Parameter.asp3Speed = Convert.ToInt32(speedList[5]);
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = false;
            if (txt_Speed.Text != " " && txt_Speed.Text != "")
            {
                Parameter.Sampling_time = 524288 / Convert.ToInt32(txt_Speed.Text) / 1 + 1;
            }
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----速度6反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度6反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----速度6正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----速度6正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }
        /// <summary>
        /// Load test. It reads 负载测试速度模式.xml, puts the first value in the load-torque box, runs the
        /// move at the speed already in txt_Speed (this step does not change it), and reports the
        /// result 35 seconds after the click through printInfo.
        /// </summary>
        private void BTN_Sport7_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            // This step does not check that the report exists. File.AppendAllText creates the file
            // when it is missing, and the serial folder is created before the first write.
            infoCondition = true;
            readXML2(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            // Writing txt_Array3 also updates Parameter.asp3Array[14] through TBOX_Array3_Changed.
            txt_Array3.Text = speedList[0];
            // Step 7 makes printInfo and txt_TagNum_TextChanged_1 log the minimum or maximum
            // DeformMotor value instead of the average.
            Parameter.asp3Setp = 7;
            Parameter.autoSetOK = true;
            Parameter.asp3Rec = true;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----负载测试反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----负载测试反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----负载测试正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----负载测试正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
            // Second one-shot timer, 35 s after the click and 33 s after the move starts, for
            // WaitCommand_1005. printInfo writes only if autoSetFun[1] and autoSetFun[2] are both
            // set by then.
            Timer aTimer1 = new Timer();
            aTimer1.Interval = 35 * 1000;
            aTimer1.Elapsed += new ElapsedEventHandler(WaitCommand_1005);
            aTimer1.AutoReset = false;
            aTimer1.Enabled = true;
            aTimer1.Start();
        }

        /// <summary>
        /// Enable step. It switches the motor on, logs Step1, and creates the joint folder and the
        /// report file that most later steps require. One second later, WaitCommand_1003 opens the
        /// oscilloscope.
        /// </summary>
        private void BTN_Sport10_Click(object sender, RoutedEventArgs e)
        {
            Parameter.Special = true;
            Parameter.picName = "使能采集";
            infoCondition = true;
            Parameter.setMode = false;
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            Parameter.gLockNum = 0;
            m_MotionGeneralServices.MotorOn("A");
            txt_Guide.AppendText("-----Step1:使能并采集DeformMotor-----\r\n");
            // The Step1 line goes into the guide box before New_folder runs, so the new report
            // starts with the guide's current text, that line included. An existing report with
            // the same name is replaced.
            New_folder(Datapath + "\\", Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration);
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 1 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
            // LoadTest is set after the timer starts; TBOX_RecStat_TextChanged checks it before
            // polling for results.
            Parameter.LoadTest = true;
        }
        /// <summary>
        /// Forward step at the regular speed. It reads the 正转速度 category of 常规速度.xml, writes the
        /// first value through setSpeed, sets setMode, and moves after 2 seconds. The logged
        /// direction follows the sign of that value, not the button.
        /// </summary>
        private void BTN_Sport11_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "正转5566";
            numLock = 1;
            infoCondition = true;
            readXML3("正转速度");
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含正转速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Speed = Convert.ToInt32(speedList[0]);
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = true;
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----Step1:反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----Step1:反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----Step1:正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----Step1:正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
            Parameter.LoadTest = true;
        }
        /// <summary>
        /// Reverse step at the regular speed: same flow as the forward step, using the 反转速度
        /// category.
        /// </summary>
        private void BTN_Sport12_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "反转5566";
            numLock = 1;
            infoCondition = true;
            readXML3("反转速度");
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含反转速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Speed = Convert.ToInt32(speedList[0]);
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = true;
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----Step1:反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----Step1:反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----Step1:正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----Step1:正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
            Parameter.LoadTest = true;
        }
        /// <summary>
        /// Static load capture; no move is started. It reads the load-test list for the model and
        /// ratio, shows the first value as the load torque, sets step 8 so that an average is
        /// logged, sets autoSetFun[3], and opens the oscilloscope after one second.
        /// </summary>
        private void BTN_Sport13_Click(object sender, RoutedEventArgs e)
        {
            // brake is set before the report check, so it stays set even when the step returns
            // early. printInfo uses it to decide whether to leave the motor on.
            Parameter.brake = true;
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "水平0度DeformMotor采集";
            Parameter.LoadTest = true;
            infoCondition = true;
            readXML2(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            txt_Array3.Text = speedList[0];
            Parameter.asp3Setp = 8;
            Parameter.autoSetOK = true;
            Parameter.setMode = false;
            txt_Guide.AppendText("-----Step4:负载采集DeformMotor-----\r\n");
            File.AppendAllText(path, "-----Step4:负载采集DeformMotor-----\r\n");
            txt_Guide.ScrollToEnd();
            Parameter.autoSetFun[3] = true;
            Timer aTimer = new Timer();
            aTimer.Interval = 1 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1004);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }

        /// <summary>
        /// 0° check: like the load capture, but the load box and step number are left unchanged.
        /// Testing makes printInfo add the torque lines, and PicNam names the next screenshot.
        /// </summary>
        private void BTN_Sport14_Click(object sender, RoutedEventArgs e)
        {
            // Testing, PicNam and brake change before the report check, so they stay set even if
            // the step stops there.
            Testing = true;
            PicNam = "水平0°DeformMotor检查";
            Parameter.brake = true;
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "水平0度DeformMotor检查";
            Parameter.LoadTest = true;
            infoCondition = true;
            readXML2(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            Parameter.autoSetOK = true;
            Parameter.setMode = false;
            txt_Guide.AppendText("-----Step6:水平0度采集DeformMotor-----\r\n");
            File.AppendAllText(path, "-----Step6:水平0度采集DeformMotor-----\r\n");
            txt_Guide.ScrollToEnd();
            Parameter.autoSetFun[3] = true;
            Timer aTimer = new Timer();
            aTimer.Interval = 1 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1004);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }

        private void BTN_Clear_Click(object sender, RoutedEventArgs e)
        {
            txt_Guide.Clear();
        }

        /// <summary>
        /// Logs the current DeformMotor average on demand. It creates the folder itself, and
        /// File.AppendAllText creates a missing report, so this button does not depend on the
        /// enable step.
        /// </summary>
        private void BTN_ReadAVG_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            txt_Guide.AppendText("DeformMotor平均值=" + Convert.ToInt32(Parameter.cAvg[0]).ToString() + "\r\n");
            File.AppendAllText(path, "DeformMotor平均值=" + Convert.ToInt32(Parameter.cAvg[0]).ToString() + "\r\n");
            txt_Guide.ScrollToEnd();
        }

        /// <summary>
        /// Asks the motion services to write a special value on axis A, then confirms with a
        /// message; the next four buttons do the same with other writers.
        /// </summary>
        private void BTN_Save_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.SetSpecialNum("A");
            MessageBox.Show("参数已写入");
        }

        private void BTN_Save2_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.SetSpecialNum2("A");
            MessageBox.Show("参数已写入");
        }

        /// <summary>
        /// Unlike the other write buttons, this message tells the user to press save afterwards,
        /// which BTN_Saved_Click does.
        /// </summary>
        private void BTN_W1_Click_1(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.SetSpecialNum3("A");
            MessageBox.Show("参数已写入,请点击保存");
        }

        private void BTN_W2_Click_1(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.SetSpecialNum4("A");
            MessageBox.Show("参数已写入");
        }

        private void BTN_W3_Click_1(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.SetSpecialNum5("A");
            MessageBox.Show("参数已写入");
        }
        #region  读取配置文件的各项转速

        /// <summary>
        /// Keeps Parameter.asp3Mode true exactly when the speed text contains "-". It runs on every
        /// change, including those made by setSpeed and the direction buttons. For step 7, the flag
        /// picks minimum or maximum in printInfo.
        /// </summary>
        private void txt_Speed_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (txt_Speed.Text.Contains("-"))
            {
                Parameter.asp3Mode = true;
            }
            else
            {
                Parameter.asp3Mode = false;
            }
        }
        /// <summary>
        /// Replaces speedList with the values of the given category in 速度模式.xml, as GetElements
        /// collects them into the dictionary. XDocument.Load throws if the file is missing, and
        /// nothing here catches it.
        /// </summary>
        private void readXML(string category)
        {
            speedList.Clear();
            XDocument doc = XDocument.Load(
 Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\扭矩标定配置文件\速度模式.xml")
);
            Dictionary<string, string> xml = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(doc.Root.Elements(category), xml, "Left");
            foreach (KeyValuePair<string, string> kv in xml)
            {
                speedList.Add(kv.Value);
            }
        }
        /// <summary>
        /// Same as readXML, but reads the load-test file; the load test, load capture and level
        /// checks use it.
        /// </summary>
        private void readXML2(string category)
        {
            speedList.Clear();
            XDocument doc = XDocument.Load(
 Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\扭矩标定配置文件\负载测试速度模式.xml")
);
            Dictionary<string, string> xml = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(doc.Root.Elements(category), xml, "Left");
            foreach (KeyValuePair<string, string> kv in xml)
            {
                speedList.Add(kv.Value);
            }
        }

        /// <summary>
        /// Same as readXML, but reads the regular-speed file, keyed by a direction category instead
        /// of the model and ratio.
        /// </summary>
        private void readXML3(string category)
        {
            speedList.Clear();
            XDocument doc = XDocument.Load(
 Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\扭矩标定配置文件\常规速度.xml")
);
            Dictionary<string, string> xml = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(doc.Root.Elements(category), xml, "Left");
            foreach (KeyValuePair<string, string> kv in xml)
            {
                speedList.Add(kv.Value);
            }
        }
        #endregion
        #region   初测界面参数选择
        public List<string> s_Motor = new List<string>();
        public List<string> s_Model = new List<string>();
        public List<string> s_Ratio = new List<string>();
        /// <summary>
        /// Fills the three combo-box lists from the Motor, Model and Ratio elements of the
        /// drop-down config file. The shared dictionary is cleared between groups so values do not
        /// carry over.
        /// </summary>
        private void readSelectXML()
        {
            s_Motor.Clear();
            s_Model.Clear();
            s_Ratio.Clear();
            XDocument doc = XDocument.Load(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\下拉框配置文件.xml"));
            Dictionary<string, string> xml = new Dictionary<string, string>();
            xml.Clear();
            MotionGeneralServices.GetElements(doc.Root.Elements("Motor"), xml, "Left");
            foreach (KeyValuePair<string, string> kv in xml)
            {
                s_Motor.Add(kv.Value);
            }
            xml.Clear();
            MotionGeneralServices.GetElements(doc.Root.Elements("Model"), xml, "Left");
            foreach (KeyValuePair<string, string> kv in xml)
            {
                s_Model.Add(kv.Value);
            }
            xml.Clear();
            MotionGeneralServices.GetElements(doc.Root.Elements("Ratio"), xml, "Left");
            foreach (KeyValuePair<string, string> kv in xml)
            {
                s_Ratio.Add(kv.Value);
            }
        }

        /// <summary>
        /// Binds the plain lists directly. List&lt;T&gt; raises no change notifications, so later
        /// changes to the lists do not refresh the combo boxes.
        /// </summary>
        private void iniSelect()
        {
            Select_model.ItemsSource = s_Model;
            Select_gearation.ItemsSource = s_Ratio;
            Select_motor.ItemsSource = s_Motor;
        }

        private string model = "";
        /// <summary>
        /// Maps the model index to a fixed name and picture; index 2, for example, sets "90型号" and
        /// shows imagesPath[2]. Index 6 sets "70F型号" without changing the picture, and higher
        /// indices change neither. The selected item text is kept for getModeItem, and the index is
        /// saved to the history file.
        /// </summary>
        private void Select_model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int n = Select_model.SelectedIndex;
            switch (n)
            {
                case 0:
                    LanleRia.Parameter.m_Mode = "70型号";
                    Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[0]));
                    break;
                case 1:
                    LanleRia.Parameter.m_Mode = "80型号";
                    Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[1]));
                    break;
                case 2:
                    LanleRia.Parameter.m_Mode = "90型号";
                    Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[2]));
                    break;
                case 3:
                    LanleRia.Parameter.m_Mode = "110型号";
                    Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[3]));
                    break;
                case 4:
                    LanleRia.Parameter.m_Mode = "142型号";
                    Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[4]));
                    break;
                case 5:
                    LanleRia.Parameter.m_Mode = "170型号";
                    Image1.Source = new BitmapImage(new Uri(LanleRia.Parameter.imagesPath[5]));
                    break;
                case 6:
                    LanleRia.Parameter.m_Mode = "70F型号";
                    break;
            }
            // SelectedItem is read without a null check, so this handler expects an item to be
            // selected.
            model = Select_model.SelectedItem.ToString();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//关节型号", Select_model.SelectedIndex.ToString());

        }

        /// <summary>
        /// Maps the ratio index to one of four fixed names, keeps the selected item text for
        /// getModeItem, and saves the index. Other indices leave the name unchanged.
        /// </summary>
        private void Select_gearation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int n = Select_gearation.SelectedIndex;
            switch (n)
            {
                case 0:
                    LanleRia.Parameter.m_Geration = "50减速比";
                    break;
                case 1:
                    LanleRia.Parameter.m_Geration = "80减速比";
                    break;
                case 2:
                    LanleRia.Parameter.m_Geration = "100减速比";
                    break;
                case 3:
                    LanleRia.Parameter.m_Geration = "120减速比";
                    break;
            }
            ratio = Select_gearation.SelectedItem.ToString();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//减速比", Select_gearation.SelectedIndex.ToString());
        }

        private string ratio = "";
        /// <summary>
        /// Category key for the speed files: prefix, then model text, then ratio text. model and
        /// ratio stay empty until their SelectionChanged handlers have run, which autoChoice
        /// triggers on load.
        /// </summary>
        private string getModeItem()
        {
            return prefix + model + ratio;
        }

        #endregion
        /// <summary>
        /// Target file and folder of the next screenshot, set by BTN_W4_Click_1 and read by
        /// CaptureScreen.
        /// </summary>
        private string imgPath = "";
        private string OpDir = "";
        /// <summary>
        /// Screenshot button. It builds the joint folder path and a file name from PicNam, stores
        /// both for CaptureScreen, and takes the shot one second later on the UI thread.
        /// </summary>
        private void BTN_W4_Click_1(object sender, RoutedEventArgs e)
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string dirName = "扭矩标定测试数据";
            //创建文件夹
            string startDate = DateTime.Now.Date.ToShortDateString();
            //加入SNo子级目录
            string sno = Parameter.eRobSNo;
            string Mod = Parameter.m_Mode;
            string Gea = Parameter.m_Geration;
            string Enc = Parameter.m_Encoder;
            string yq = Parameter.yq;
            string Mot = Parameter.MotorType;
            string Asse = sno + "_" + Mot + "_" + Mod + "_" + Gea;
            // Path.Combine returns its second argument when that argument is rooted. The desktop
            // path is absolute, so BaseDirectory has no effect here.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, desktop + "\\" + dirName + "\\" + startDate + "\\" + Asse);
            // With PicNam empty, the file is named just ".jpeg" in that folder.
            string strFileName = path + "\\" + PicNam + ".jpeg";//获取保存路径
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "图像文件|*.jpeg";
            OpDir = path;
            imgPath = strFileName;
            Timer aTimer1 = new Timer();
            aTimer1.Interval = 1 * 1000;
            aTimer1.Elapsed += new ElapsedEventHandler(WaitCommand_1000);
            aTimer1.AutoReset = false;
            aTimer1.Enabled = true;
            aTimer1.Start();
        }

        /// <summary>
        /// Switches the motor off, then writes the seventh speed of the current model's list (index
        /// 6) to the controller. Any exception is swallowed, including a list with fewer than seven
        /// values; in that case the motor is already off and the speed is unchanged.
        /// </summary>
        private void BTN_W5_Click_1(object sender, RoutedEventArgs e)
        {
            readXML(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            try
            {
                m_MotionGeneralServices.MotorOff("A");
                Parameter.asp3Speed = Convert.ToInt32(speedList[6]);
                setSpeed(Parameter.asp3Speed.ToString());//设置速度
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Timer callback that captures the window on the UI thread.
        /// </summary>
        private void WaitCommand_1000(Object source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                //获取扭矩结果测试数据，保存一张jpeg格式的截图
                screenShot();
            }));
        }

        private void WaitCommand_1001(Object source, ElapsedEventArgs e)
        {
            MessageBox.Show("保存成功！","提示");
        }

        /// <summary>
        /// Logs the DeformMotor result of the current step to the guide box and the report, then
        /// resets the step. It moves onto the UI thread itself, so the timer callbacks can call it.
        /// </summary>
        private void printInfo()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
                // Both flags must be set. autoSetFun[1] is on while this window is open, and
                // autoSetFun[2] is set just before WaitCommand_100111 calls this method.
                // autoSetFun[2] is cleared at the end, so a second call logs nothing until the
                // next recording.
                if (LanleRia.Parameter.autoSetFun[1] && LanleRia.Parameter.autoSetFun[2])
                {
                    // With the brake flag set and the brake combo at index 1, the motor is left
                    // on; in every other case it is switched off. Both branches clear the flag.
                    if (Parameter.brake && COMB_Brake.SelectedIndex == 1)
                    {
                        Parameter.brake = false;
                    }
                    else
                    {
                        Parameter.brake = false;
                        m_MotionGeneralServices.MotorOff("A");
                    }

                    // Step 7 logs an extreme value: the minimum when asp3Mode marks a negative
                    // speed, otherwise the maximum. Every other step logs the average, converted
                    // to an int.
                    if (Parameter.asp3Setp == 7)
                    {
                        if (Parameter.asp3Mode)
                        {
                            Parameter.asp3DeforMotor = Parameter.cMin[0];
                            txt_Guide.AppendText("DeformMotor最小值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                            File.AppendAllText(path, "DeformMotor最小值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                            txt_Guide.ScrollToEnd();
                        }
                        else
                        {
                            Parameter.asp3DeforMotor = Parameter.cMax[0];
                            txt_Guide.AppendText("DeformMotor最大值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                            File.AppendAllText(path, "DeformMotor最大值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                            txt_Guide.ScrollToEnd();
                        }
                    }
                    else
                    {
                        Parameter.asp3DeforMotor = Convert.ToInt32(Parameter.cAvg[0]);
                        txt_Guide.AppendText("DeformMotor平均值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                        File.AppendAllText(path, "DeformMotor平均值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                        txt_Guide.ScrollToEnd();
                        // Testing is set only by the 0° and 180° checks. It adds the current
                        // torque and load-torque box values once and is then cleared.
                        if (Testing)
                        {
                            txt_Guide.AppendText("扭矩值 =" + txt_Torq.Text + "\r\n");
                            File.AppendAllText(path, "扭矩值 =" + txt_Torq.Text + "\r\n");
                            txt_Guide.AppendText("负载扭矩值 =" + txt_Array3.Text + "\r\n");
                            File.AppendAllText(path, "负载扭矩值 =" + txt_Array3.Text + "\r\n");
                            Testing = false;
                        }
                    }
                    // With step and speed reset to 0, a later call without a new step falls into
                    // the average branch.
                    Parameter.asp3Setp = 0;
                    Parameter.asp3Speed = 0;
                    Parameter.autoSetFun[2] = false;
                }
            }));
        }

        /// <summary>
        /// A second logging path, triggered by the tag-number box. While a step is active and the
        /// box shows anything other than "0", it switches the motor off and logs the same minimum,
        /// maximum or average as printInfo, without the brake, Testing or autoSetFun checks. It
        /// leaves infoCondition set, so each further change of the box logs again.
        /// </summary>
        private void txt_TagNum_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
                if (txt_TagNum.Text != "0" && infoCondition)
                {
                    m_MotionGeneralServices.MotorOff("A");
                    if (Parameter.asp3Setp == 7)
                    {
                        if (Parameter.asp3Mode)
                        {
                            Parameter.asp3DeforMotor = Parameter.cMin[0];
                            txt_Guide.AppendText("DeformMotor最小值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                            File.AppendAllText(path, "DeformMotor最小值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                            txt_Guide.ScrollToEnd();
                        }
                        else
                        {
                            Parameter.asp3DeforMotor = Parameter.cMax[0];
                            txt_Guide.AppendText("DeformMotor最大值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                            File.AppendAllText(path, "DeformMotor最大值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                            txt_Guide.ScrollToEnd();
                        }
                    }
                    else
                    {
                        Parameter.asp3DeforMotor = Convert.ToInt32(Parameter.cAvg[0]);
                        txt_Guide.AppendText("DeformMotor平均值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                        File.AppendAllText(path, "DeformMotor平均值=" + Parameter.asp3DeforMotor.ToString() + "\r\n");
                        txt_Guide.ScrollToEnd();
                    }
                    Parameter.asp3Setp = 0;
                    Parameter.asp3Speed = 0;
                }
            }));
        }

        #region 截图
        /// <summary>
        /// Captures the window's screen area, scaling WPF's device-independent position and size to
        /// physical pixels from the desktop DPI.
        /// </summary>
        private void screenShot()
        {//获取页面的截图

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
               delegate
               {
                   float dpiX = Graphics.FromHwnd(IntPtr.Zero).DpiX;
                   // At 120 dpi, a window at Left 100 with Width 800 is captured from pixel 125
                   // across 1000 pixels. A DPI value outside the four listed, such as 168, matches
                   // no branch, and nothing is captured or saved.
                   if (dpiX == 96)//根据屏幕缩放比截图96=100%,120=125%，144=150%,192=200%
                   {
                       CaptureScreen(this.Left, this.Top, this.Width, this.Height);
                   }
                   else if (dpiX == 120)
                   {
                       CaptureScreen((this.Left) * 1.25, (this.Top) * 1.25, (this.Width) * 1.25, (this.Height) * 1.25);
                   }
                   else if (dpiX == 144)
                   {
                       CaptureScreen((this.Left) * 1.5, (this.Top) * 1.5, (this.Width) * 1.5, (this.Height) * 1.5);
                   }
                   else if (dpiX == 192)
                   {
                       CaptureScreen((this.Left) * 2, (this.Top) * 2, (this.Width) * 2, (this.Height) * 2);
                   }
               }));

        }
        /// <summary>
        /// Copies the given screen rectangle into a bitmap, puts it on the clipboard when it can,
        /// saves it as JPEG at imgPath, and opens the folder in OpDir. Convert.ToInt32 rounds the
        /// coordinates. If any step fails, for example because the folder is missing, the exception
        /// message is shown instead.
        /// </summary>
        private void CaptureScreen(double x, double y, double width, double height)
        { //获取相应尺寸的截图存储在本地
            try
            {
                //窗体当前位置的捕捉
                string filename = imgPath;
                int xx = Convert.ToInt32(x);
                int yy = Convert.ToInt32(y);
                int ww = Convert.ToInt32(width);
                int hh = Convert.ToInt32(height);
                Bitmap bitmap = new Bitmap(ww, hh);
                Graphics g = Graphics.FromImage(bitmap);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.CopyFromScreen(xx, yy, 0, 0, new System.Drawing.Size(ww, hh));
                // Clipboard failures are ignored, so the file is still saved.
                try
                {
                    System.Windows.Forms.Clipboard.SetImage(bitmap);
                }
                catch
                {
                }
                bitmap.Save(filename, System.Drawing.Imaging.ImageFormat.Jpeg);
                // PicNam is cleared, so the next screenshot needs a check step to set a name
                // again.
                PicNam = "";
                // Process.Start on a folder path opens that folder in the shell's file browser.
                System.Diagnostics.Process.Start(OpDir);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion


        /// <summary>
        /// When the recording status shown by getData becomes "4" during a test, starts a
        /// one-second polling chain in WaitCommand_100111 that waits for the recording result.
        /// </summary>
        private void TBOX_RecStat_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_RecStat.Text == "4" && Parameter.LoadTest)
            {
                Timer aTimer1 = new Timer();
                aTimer1.Interval = 1 * 1000;
                aTimer1.Elapsed += new ElapsedEventHandler(WaitCommand_100111);
                aTimer1.AutoReset = false;
                aTimer1.Enabled = true;
                aTimer1.Start();
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Polls every second until one of two shared flags appears. GetError takes precedence and
        /// ends the test with an error message. Otherwise, ShowValue marks the torque picture, sets
        /// autoSetFun[2] and calls printInfo. Each pass that sees neither flag arms a new one-shot
        /// timer.
        /// </summary>
        private void WaitCommand_100111(Object source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (Parameter.GetError || Parameter.ShowValue)
                {
                    if (Parameter.GetError)
                    {
                        Parameter.GetError = false;
                        Parameter.LoadTest = false;
                        MessageBox.Show("获取数据异常，请重新测试！");
                        return;
                    }
                    else if (Parameter.ShowValue)
                    {
                        Parameter.ShowValue = false;
                        Parameter.TorquePic = true;
                        Parameter.LoadTest = false;
                        Parameter.autoSetFun[2] = true;
                        printInfo();
                        return;
                    }
                }
                else
                {
                    Timer aTimer1 = new Timer();
                    aTimer1.Interval = 1 * 1000;
                    aTimer1.Elapsed += new ElapsedEventHandler(WaitCommand_100111);
                    aTimer1.AutoReset = false;
                    aTimer1.Enabled = true;
                    aTimer1.Start();
                }
            }));
        }

        /// <summary>
        /// Flange enable step (Step3). It works like the enable step, but it needs an existing
        /// report and appends to it instead of creating it. It also leaves gLockNum unchanged.
        /// </summary>
        private void BTN_Sport101_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.Special = true;
            Parameter.picName = "带法兰使能采集";
            infoCondition = true;
            Parameter.setMode = false;
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            m_MotionGeneralServices.MotorOn("A");
            txt_Guide.AppendText("-----Step3:带法兰使能并采集DeformMotor-----\r\n");
            File.AppendAllText(path, "-----Step3:带法兰使能并采集DeformMotor-----\r\n");
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 1 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
            Parameter.LoadTest = true;
        }

        /// <summary>
        /// Flange forward step: same flow as the regular forward step, with Step3 flange labels in
        /// the log.
        /// </summary>
        private void BTN_Sport111_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "带法兰正转5566";
            numLock = 1;
            infoCondition = true;
            readXML3("正转速度");
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含正转速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Speed = Convert.ToInt32(speedList[0]);
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = true;
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----Step3:带法兰反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----Step3:带法兰反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----Step3:带法兰正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----Step3:带法兰正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
            Parameter.LoadTest = true;
        }

        /// <summary>
        /// Flange reverse step: same flow as the regular reverse step, with Step3 flange labels in
        /// the log.
        /// </summary>
        private void BTN_Sport121_Click(object sender, RoutedEventArgs e)
        {
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "带法兰反转5566";
            numLock = 1;
            infoCondition = true;
            readXML3("反转速度");
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含反转速度，请核查！", "提示");
                return;
            }
            Parameter.asp3Speed = Convert.ToInt32(speedList[0]);
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = true;
            setSpeed(Parameter.asp3Speed.ToString());
            Parameter.setMode = true;
            if (txt_Speed.Text.Contains("-"))
            {
                txt_Guide.AppendText("-----Step3:带法兰反转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----Step3:带法兰反转并采集DeformMotor-----\r\n");
            }
            else
            {
                txt_Guide.AppendText("-----Step3:带法兰正转并采集DeformMotor-----\r\n");
                File.AppendAllText(path, "-----Step3:带法兰正转并采集DeformMotor-----\r\n");
            }
            txt_Guide.ScrollToEnd();
            Timer aTimer = new Timer();
            aTimer.Interval = 2 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1002);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
            Parameter.LoadTest = true;
        }

        /// <summary>
        /// Runs on every keystroke: each non-empty value becomes Parameter.eRobSNo and is written
        /// to the history file. Emptying the box shows a prompt and keeps the previous serial, so
        /// report paths go on using it.
        /// </summary>
        private void txt_SNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_SNo.Text.Length == 0)
            {
                MessageBox.Show("请输入关节序列号！", "提示");
                return;
            }
            Parameter.eRobSNo = txt_SNo.Text;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//序列号", txt_SNo.Text);
        }

        /// <summary>
        /// 180° check: same flow as the 0° check, with its own screenshot name and log label.
        /// </summary>
        private void BTN_Sport15_Click(object sender, RoutedEventArgs e)
        {
            Testing = true;
            PicNam = "水平180°DeformMotor检查";
            Parameter.brake = true;
            string path = Datapath + "\\" + Parameter.eRobSNo + "_" + Parameter.MotorType + "_" + Parameter.m_Mode + "_" + Parameter.m_Geration + "\\扭矩标定报告.txt";
            if (!File.Exists(path))
            {
                return;
            }
            Parameter.picName = "水平180度DeformMotor检查";
            Parameter.LoadTest = true;
            infoCondition = true;
            readXML2(getModeItem());
            if (speedList.Count == 0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
            Parameter.autoSetOK = true;
            Parameter.setMode = false;
            txt_Guide.AppendText("-----Step6:水平180度采集DeformMotor-----\r\n");
            File.AppendAllText(path, "-----Step6:水平180度采集DeformMotor-----\r\n");
            txt_Guide.ScrollToEnd();
            Parameter.autoSetFun[3] = true;
            Timer aTimer = new Timer();
            aTimer.Interval = 1 * 1000;
            aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_1004);
            aTimer.AutoReset = false;
            aTimer.Enabled = true;
            aTimer.Start();
        }

        /// <summary>
        /// Writes the guide text to a report in a folder named by the serial alone, not by the
        /// serial_motor_model_ratio name that the steps use.
        /// </summary>
        private void BTN_Output_Click(object sender, RoutedEventArgs e)
        {
            New_folder(Datapath + "\\", Parameter.eRobSNo);
        }

        #region  文件输出
        //创建文件夹
        public void New_folder(string root_path = "", string folders_name = "")
        {
            if (!File.Exists(root_path + folders_name))
            {
                DirectoryInfo dir = Directory.CreateDirectory(root_path + folders_name);
            }
            outputData2(txt_Guide.Text, root_path + folders_name);
        }
        /// <summary>
        /// Overwrites rather than appends: StreamWriter(path) truncates an existing report, so
        /// everything logged before is replaced by the current guide text.
        /// </summary>
        private void outputData2(string info, string path)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            //保存文件的名称
            path = path + "\\扭矩标定报告.txt";
            using (StreamWriter sw = new StreamWriter(path))
            {
                sw.Write(info);
            }
        }
        #endregion

        /// <summary>
        /// Maps the motor index to one of two fixed names and saves the index to the history file.
        /// Other indices leave the name unchanged.
        /// </summary>
        private void Select_motor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int n = Select_motor.SelectedIndex;
            switch (n)
            {
                case 0:
                    LanleRia.Parameter.MotorType = "2代电机";
                    break;
                case 1:
                    LanleRia.Parameter.MotorType = "3代电机";
                    break;
            }
            XmlWriter.writeNodeValue(xmlpath, "初测界面//电机类型", Select_motor.SelectedIndex.ToString());
        }

        /// <summary>
        /// Saves on the controller, then swaps in fresh uploader and motion-service instances with
        /// new subscriptions. It then re-reads the parameters and shows a progress bar that
        /// SaveTimer_Start advances until the save is confirmed.
        /// </summary>
        private void BTN_Saved_Click(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before Save, so only a confirmation that arrives after this
            // click ends the wait.
            Parameter.Instance.m_IsSave = false;
            m_MotionGeneralServices.Save("A");
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            StartUploadingData();
            Pbar_Save.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }

        /// <summary>
        /// Each 25 ms tick adds 1 to the bar, about 40 per second; the ProgressBar coerces any
        /// value above its maximum down to that maximum.
        /// </summary>
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            Pbar_Save.Value++;
            // On confirmation, the flag is cleared at once, and lockNum lets only the first
            // confirmation schedule WaitCommand_6000 two seconds later.
            if (Parameter.Instance.m_IsSave)
            {
                Parameter.Instance.m_IsSave = false;
                if (lockNum == 0 && !Parameter.Instance.m_IsSave)
                {
                    Timer aTimer = new Timer();
                    aTimer.Interval = 2 * 1000;
                    aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_6000);
                    aTimer.AutoReset = false;
                    aTimer.Enabled = true;
                    aTimer.Start();
                    lockNum++;
                }
            }
        }

        /// <summary>
        /// Finishes the save on the UI thread. It fills and stops the bar, shows the message in
        /// Chinese or English according to Parameter.comboboxStyle, hides and resets the bar, and
        /// releases lockNum two seconds later.
        /// </summary>
        private void WaitCommand_6000(Object source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                Pbar_Save.Value = 100;
                Save_Timer.Stop();
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("保存成功！", "提示");
                }
                else
                {
                    MessageBox.Show("Saved！", "Tips");
                }
                Pbar_Save.Visibility = Visibility.Hidden;
                Pbar_Save.Value = 0;
                Timer aTimer = new Timer();
                aTimer.Interval = 2 * 1000;
                aTimer.Elapsed += new ElapsedEventHandler(WaitCommand_6001);
                aTimer.AutoReset = false;
                aTimer.Enabled = true;
                aTimer.Start();
            }));
        }

        /// <summary>
        /// Re-arms SaveTimer_Start so a later save can show its own confirmation.
        /// </summary>
        private void WaitCommand_6001(Object source, ElapsedEventArgs e)
        {
            lockNum = 0;
        }

        private void txt_Acc_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void txt_Array1_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
