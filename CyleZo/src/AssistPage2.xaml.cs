/*
 * Runs a three-step encoder calibration wizard window for axis "A", along with the drive read and
 * write plumbing it shares with similar pages. Connect restores the saved step from an XML file
 * and colours the step buttons through buttonLock, and each step button writes its step back to
 * that file. Step A turns the motor off, sends a parameter set, reads ComtMode[1] back after
 * one-shot timers and saves when it reads "2". Step C forces a zero and polls drPageList[9] before
 * saving. A save starts Save_Timer, which animates the progress bar until
 * Parameter.Instance.m_IsSave is raised; a chain of one-shot System.Timers timers then reports
 * success and re-enables the window.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PriveVel;
using BelviVo;
using System.Timers;
using CyleZo;
using System.Collections.Generic;
using System.Collections;
using System.Linq.Expressions;
using LanleRia;
using System.Windows.Media.Imaging;
using VelraZo;

namespace CyleZo
{
    /// <summary>
    /// AssistPage2.xaml 的交互逻辑
    /// </summary>
    public partial class AssistPage2 : Window
    {
        /// <summary>
        /// Ticks every 30 ms once Window_Loaded_1 has set it up, and each tick advances prog by one
        /// while a save is pending.
        /// </summary>
        private DispatcherTimer Save_Timer = new DispatcherTimer();

        /// <summary>
        /// Guards the save-complete chain: it is set to 1 when the 5 s wait starts, so later ticks
        /// start no second wait, and WaitCommand_6066 sets it back to 0 2 s after the success
        /// message.
        /// </summary>
        private int lockNum = 0;

        /// <summary>
        /// True when no edits are pending. TextBox_KeyUp clears it; a finished download or upload,
        /// or Disconnect, sets it again.
        /// </summary>
        private bool m_IsCanExitTool;

        private MotionGeneralServices m_MotionGeneralServices;

        private string m_Axis;

        public static string[] PValue = new string[] { "", "", "", "", "", "", "" };

        /// <summary>
        /// Makes Connect a no-op once set. The constructor, Window_Loaded_1 and Disconnect clear
        /// it.
        /// </summary>
        private bool m_IsConnected;

        private DataControlsUploader m_DataControlsUploader;

        /// <summary>
        /// Commands and their bound controls that the uploader and downloader walk. WaitCommand_1
        /// fills both with ComtMode[1] mapped to txt_ComtMode.
        /// </summary>
        private List<string> m_CommandsList;

        private Dictionary<string, Control> m_CommandStringToControl;

        private Dictionary<string, string> m_CommandStringToString;

        private List<string> m_MessagesList;

        private CommandListSender m_CommandListSender;

        /// <summary>
        /// Set true once the window is closed through ClosePreviewMouseLeftButtonDown or
        /// Disconnect.
        /// </summary>
        public bool m_IsClose = false;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Lifecycle marker: "first" from construction, null after Window_Loaded_1, and "Close"
        /// after the window closes. OpenTestMotion reads the same markers on TestMotion.
        /// </summary>
        public string m_ONOFF = "first";

        private string setpRecord = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\encSetpRecord.ini");
        /// <summary>
        /// Action log XML that holds the persisted wizard step under "编码器校准与测量界面//步骤"; btn_A, btn_B
        /// and btn_C also mirror the step to "设置电角度补偿值界面//步骤".
        /// </summary>
        public string xmlpath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml");

        public AssistPage2()
        {
            this.InitializeComponent();
            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            // The window stays disabled until Connect finds a live connection.
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            this.m_MotionGeneralServices = new MotionGeneralServices();
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_IsConnected = false;

            m_IsClose = false;
        }

        // 取/设置 当前轴的信号
        public string Axis
        {
            // StartUploadingData and ServiceEndedEvent fall back to "A" when this is null or
            // empty, while StartDownloading and btn_A_Click pass it unchanged.
            get { return m_Axis; }
            set { m_Axis = value; }
        }
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only service results whose sent message contains "MotorOn" and no "=" start a
            // download. StartDownloading reaches this point through GetMotorOn.
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));

                //准备获取驱动器数据
                DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                dataControlsDownloader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

                string axis = this.Axis;
                if (axis == null || axis == "")
                    axis = "A";

                // A "0" or a "1" in the reply starts the same download. A reply with neither
                // leaves the downloader unstarted and the window disabled.
                if (e.MessageFromController.Contains("0"))
                {
                    dataControlsDownloader.StartDownloading(this.m_CommandsList, this.m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    dataControlsDownloader.StartDownloading(this.m_CommandsList, this.m_CommandStringToControl, axis);
                }
            }
        }

        private void Window_Closed_1(object sender, EventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.AssistPage2Close();
        }
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // After a download the same commands are read back through StartUploadingData, so the
            // bound controls are refreshed from the drive.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IMG_Exit.IsEnabled = true;

                StartUploadingData();
            }));
            this.m_IsCanExitTool = true;

            // Listeners get the downloader's sender and args unchanged.
            if (this.DownloadEndedEvent != null)
            {
                this.DownloadEndedEvent(sender, e);
            }
        }

        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IMG_Exit.IsEnabled = true;
            }));
            this.m_IsCanExitTool = true;
            if (this.UploadEndedEvent != null)
            {
                // Raises the public event with this page as sender and fresh args, not the
                // uploader's own.
                this.UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and LeftShift are ignored, so moving focus leaves the colour and the exit flag
            // alone.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }
            // Colours the edited control and marks the page as holding unsent changes.
            control.Foreground = Brushes.RoyalBlue;
            this.m_IsCanExitTool = false;
        }
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // A move error whose message has no "=" returns early, so it neither re-enables exit
            // nor raises ErrorEvent.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int motorControlerOutputDataBitIndex = e.Message.IndexOf("=");

                if (motorControlerOutputDataBitIndex < 0)
                {
                    return; 
                }
                string axis = e.Message.Substring(1, motorControlerOutputDataBitIndex - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                }));
            }

            // Errors that get this far re-enable only the exit control, leave the window's own
            // IsEnabled unchanged, and are forwarded with fresh empty args.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
               IMG_Exit.IsEnabled = true;
            }));


            if (this.ErrorEvent != null)
            {
                this.ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        public void Connect()
        {
            if (this.m_IsConnected)
            {
                return;
            }
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
           
            // A null handler for the current index leaves the window and exit disabled and
            // m_IsConnected false, so a later Connect tries again.
            FenreRelCommHandler connectionHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (connectionHandler == null)
            {
                return;
            }
            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;
            // The step must be read before buttonLock so the buttons reflect the stored progress.
            readConfigFiles();
            buttonLock(setpNum);
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            // Clears the values shown in the bound controls before the page closes.
            DataControlsClear dataControlsClear1 = new DataControlsClear();
            dataControlsClear1.StartClear(this.m_CommandsList, this.m_CommandStringToControl);
            this.m_IsCanExitTool = true;

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            this.m_DataControlsUploader.Disconnect();
           
            this.Close();

            m_ONOFF = "Close";
            // Reports the page closed to RetrieveData after Close returns, then sets m_IsClose.
            RetrieveData.AssistPage2Close();
            m_IsClose = true;
        }
 
        private void StartUploadingData()
        {
            // Goes through the dispatcher because WaitCommand_1 calls this method from a timer
            // thread. UploadEndedEventHandler later re-enables only IMG_Exit.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;

            }));            

            string axis = this.Axis;

            if (axis == null || axis == "")
            {
                axis = "A";
            }
            this.m_DataControlsUploader.StartUploadingData(this.m_CommandsList, this.m_CommandStringToControl, axis);
        }

        private void StartDownloading()
        {
            // Sends only the MotorOn query. The download itself starts in ServiceEndedEvent when
            // the reply arrives.
            m_MotionGeneralServices.GetMotorOn(this.Axis);
        }

        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            // Limits the command list to ComtMode[1]; RetrieveData fills the list passed in.
            RetrieveData.CommandsListVision("ComtMode[1]", commandsList);
        }

        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            // Binds ComtMode[1] to txt_ComtMode, the box WaitCommand_2 checks for "2".
            RetrieveData.CommandsDictVision("ComtMode[1]", txt_ComtMode, commandStringToControl);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.StartDownloading();
        }
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closes first, then flags the page as closed for RetrieveData and for callers
            // checking m_IsClose.
            Close();
            m_ONOFF = "Close";
            RetrieveData.AssistPage2Close();
            m_IsClose = true;
        }


        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Null marks the page as loaded and open for callers reading m_ONOFF.
            m_ONOFF = null;
            this.InitializeComponent();
            m_IsCanExitTool = true;                  // 初始化变量
            // Replaces the constructor's uploader and services with fresh instances, so later
            // calls go through the instances subscribed here.
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            this.m_MotionGeneralServices = new MotionGeneralServices();// 实例化初始
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler); // 绑定 外部事件 ->
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent); //下载完成事件
            this.m_IsConnected = false;

            // The illustration follows the mode chosen elsewhere: the external-encoder image for
            // "外编码器校准", the internal one otherwise.
            if (LanleRia.Parameter.setpMark == "外编码器校准")
            {
                string filePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\编码器校准和测量\外编码器校准和测量.png");
                Image1.Source = new BitmapImage(new Uri(filePath));
            }
            else
            {
                string filePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\编码器校准和测量\内编码器校准和测量.png");
                Image1.Source = new BitmapImage(new Uri(filePath));
            }

            // Only configured here. WaitCommand_2 and WaitCommand_22 start it, and
            // WaitCommand_6000 stops it.
            Save_Timer.Interval = TimeSpan.FromMilliseconds(30);
            Save_Timer.Tick += SaveTimer_Start;
        }
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            prog.Value = prog.Value + 1;
            if (Parameter.Instance.m_IsSave == true)
            {
                // Consumes the save-done flag so the next tick does not see it again.
                LanleRia.Parameter.Instance.m_IsSave = false;
                // A lockNum of 0 means no wait is running. The 5 s one-shot then shows the result,
                // and lockNum stays 1 until WaitCommand_6066 resets it.
                if (lockNum == 0 && !Parameter.Instance.m_IsSave)
                {
                    // System.Timers.Timer raises Elapsed on a pool thread, which is why
                    // WaitCommand_6000 goes through Dispatcher.Invoke; AutoReset false makes it
                    // fire once.
                    Timer timer1 = new Timer();
                    timer1.Interval = 5000;
                    timer1.Elapsed += WaitCommand_6000;
                    timer1.AutoReset = false;
                    timer1.Enabled = true;
                    timer1.Start();

                    lockNum++;
                }
            }
        }
        private void WaitCommand_6000(object sender, ElapsedEventArgs e)
        {
            // Fills and then hides the bar, stops the ticks, reports in Chinese or English
            // according to comboboxStyle, and re-enables the window.
            this.Dispatcher.Invoke(new Action(() => {
                prog.Value = 100;
                Save_Timer.Stop();
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    MessageBox.Show("保存成功！", "提示");
                }
                else
                {
                    MessageBox.Show("Saved！", "Tips");
                }
                this.IsEnabled = true;
                prog.Visibility = Visibility.Hidden;
                prog.Value = 0;

                // Created only after MessageBox.Show returns, so lockNum is released 2 s after the
                // user dismisses the message.
                Timer timer1 = new Timer();
                timer1.Interval = 2000;
                timer1.Elapsed += WaitCommand_6066;
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
            }));
        }
        private void WaitCommand_6066(object sender, ElapsedEventArgs e)
        {
            lockNum = 0;
        }

        // 下载数据
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }

        // 上传数据
        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Only the first change is examined. A paste counts as one change carrying its whole
            // added length.
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double result;
                // The whole text must parse as a double after the edit; otherwise the added
                // characters are removed and the caret is put back where they began. Example: "12"
                // plus "a" gives "12a", which fails and returns to "12". A lone "-" or "." typed
                // into an empty box also fails and is removed.
                if (!double.TryParse(textBox.Text, out result))
                {
                    textBox.Text = textBox.Text.Remove(offset, change[0].AddedLength);
                    textBox.Select(offset, 0);
                }
            }
        }
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //创建正则表达式，如果匹配返回true;只允许整数和小数
            Regex re = new Regex("[^0-9.-]+");
            // Blocks any typed text containing a character other than a digit, '.' or '-'.
            // TBOX_TextChanged then checks the full value.
            e.Handled = re.IsMatch(e.Text);
        }

        public static void BringToFront(Button element)
        {
            if (element == null) return;
            var parent = element.Parent as Canvas;
            if (parent == null) return;
            // Lifts the button one above the highest ZIndex among its Canvas siblings. Buttons not
            // placed directly in a Canvas are left alone.
            var max = parent.Children.OfType<UIElement>().Where(x => x != element).Select(x => Canvas.GetZIndex(x)).Max();
            Canvas.SetZIndex(element, max + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            //最小化
            WindowState = WindowState.Minimized;
        }

        private void writeTargetPos()
        {
            string textData1 = LanleRia.Parameter.TargetPos;
            // A StreamWriter opened on a path creates the file or replaces its contents with
            // TargetPos.
            using (StreamWriter writer = new StreamWriter(LanleRia.Parameter.posPath))
            {
                writer.Write(textData1);
            }
        }

        /// <summary>
        /// Current wizard step: 0 means only btn_A is active, 1 follows btn_A, and 2 follows btn_B.
        /// writeConfigFiles persists it and readConfigFiles restores it.
        /// </summary>
        private int setpNum;

        #region  MotorOn按键

        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            // Resets the stored step to 0 without relocking the buttons.
            setpNum = 0;
            writeConfigFiles();
        }
        #endregion

        # region 千位分割符

        protected string FormatMoney(string money)
        {
            // Strips a leading sign and any fraction, groups the integer digits in threes from the
            // right by recursing on all but the last three, then reattaches both. Example:
            // "-1234567.89" gives left "1234" and right "567"; the recursion turns "1234" into
            // "1,234", so the result is "-1,234,567.89".
            int index1 = money.IndexOf("-");
            string strflag = string.Empty;

            if (index1 != -1)
            {
                strflag = "-";
                money = money.Substring(1);
            }

            int index = money.IndexOf(".");

            string strRight = string.Empty;

            if (index != -1)
            {
                strRight = money.Substring(index);
                money = money.Substring(0, index);
            }

            //递归截取最后一个和前面的
            if (money.Length > 3)
            {
                string left = money.Substring(0, money.Length - 3);
                string right = money.Substring(money.Length - 3, 3);
                if (left.Length > 3)
                {
                    return strflag + FormatMoney(left) + "," + right + strRight;
                }
                else
                {
                    return strflag + left + "," + right + strRight;
                }
            }
            else
            {
                return strflag + money + strRight;
            }
        }
        #endregion



        private void btn_A_Click(object sender, RoutedEventArgs e)
        {
            // Step A runs only when Parameter.MotorOn reads "0". Otherwise the user is told that
            // clicks are ignored while the motor is enabled.
            if (LanleRia.Parameter.MotorOn == "0")
            {
                // Step 1 is recorded before anything is sent, so btn_B becomes the next button
                // even if the ComtMode check fails later.
                setpNum = 1;
                writeConfigFiles();
                buttonLock(setpNum);
                m_MotionGeneralServices.MotorOff(m_Axis);                                                            //Motoroff
                XmlWriter.writeNodeValue(xmlpath, @"设置电角度补偿值界面//步骤", setpNum.ToString());

                // The parameter set read here is what writeCommand sends next. The window stays
                // disabled until WaitCommand_2 decides.
                XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "设置电角度补偿值");     //设置参数配置文件
                m_MotionGeneralServices.writeCommand(this.Axis, false);                                           //发送配置文件参数
                this.IsEnabled = false;

                // After 1 s WaitCommand_1 reads ComtMode[1] back, and 1 s after that WaitCommand_2
                // checks it.
                Timer timer1 = new Timer();
                timer1.Interval = 1000;
                timer1.Elapsed += WaitCommand_1;
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
            }
            else
            {
                System.Windows.MessageBox.Show("使能状态下点击无效！", "提示");
            }
        }

        private void btn_B_Click(object sender, RoutedEventArgs e)
        {
            // Step B changes no drive parameter. It records step 2, which enables btn_C, and asks
            // for a power cycle.
            setpNum = 2;
            writeConfigFiles();
            buttonLock(setpNum);
            XmlWriter.writeNodeValue(xmlpath, @"设置电角度补偿值界面//步骤", setpNum.ToString());
            System.Windows.MessageBox.Show("请断电重启!", "提示");

        }

        private void btn_C_Click(object sender, RoutedEventArgs e)
        {
            // Step C sets the stored step back to 0, so afterwards only btn_A is enabled and the
            // next Connect starts over.
            setpNum = 0;
            writeConfigFiles();
            buttonLock(setpNum);
            XmlWriter.writeNodeValue(xmlpath, @"设置电角度补偿值界面//步骤", setpNum.ToString());
            OpenMottorConfigure();
            this.IsEnabled = false;

            // Waits 3 s after the force-zero commands before polling drPageList[9].
            Timer timer1 = new Timer();
            timer1.Interval = 3000;
            timer1.Elapsed += WaitCommand_22;
            timer1.AutoReset = false;
            timer1.Enabled = true;
            timer1.Start();
        }

        private void WaitCommand_22(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => { 

            // A value of "1" reschedules this method every 800 ms. "0" finishes with
            // ForceZerojudgment("A","2") and a save. Any other value stops polling and leaves the
            // window disabled.
            if (LanleRia.Parameter.drPageList[9] == "1")
            {
                Timer timer1 = new Timer();
                timer1.Interval = 800;
                timer1.Elapsed += WaitCommand_22;
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                return;
            }
            if (LanleRia.Parameter.drPageList[9] == "0")
            {
                m_MotionGeneralServices.ForceZerojudgment("A", "2");
                m_MotionGeneralServices.Save("A");

                prog.Visibility = Visibility.Visible;
                Save_Timer.Start();
            }
            }));
        }
        /// <summary>
        /// Sends ForceZerojudgment("A", "0") and then ForceZero("A"). Each call leaves a single
        /// ErrorEvent and ServiceEndedEvent subscription on the same services object.
        /// </summary>
        public void OpenMottorConfigure()
        {
            // Removing before adding works because delegates to the same method on this instance
            // compare equal, so repeated calls never stack handlers.
            this.m_MotionGeneralServices.ErrorEvent -= new SimpleEvent(ErrorEventHandler);
            this.m_MotionGeneralServices.ServiceEndedEvent -= new CommunicatorEvent(ServiceEndedEvent);
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler); // 绑定 外部事件 ->
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            m_MotionGeneralServices.ForceZerojudgment("A", "0");
            m_MotionGeneralServices.ForceZero("A");

        }

        public void OpenTestMotion()
        {
            // Places the motion window at a fixed position: left 716, top 0.
            TestMotion testMotion = RetrieveData.GetTestMotion();
            testMotion.WindowStartupLocation = WindowStartupLocation.Manual;
            testMotion.Left = 716;
            testMotion.Top = 0;
            // "Close" fetches the window again from RetrieveData before showing and connecting it.
            // "first" shows and connects the window already fetched. Any other state just hides
            // and re-shows it.
            if (testMotion.m_ONOFF == "Close")
            {
                testMotion = RetrieveData.GetTestMotion();
                testMotion.Show();
                testMotion.Connect();
                testMotion.Axis = "A";
            }
            else if (testMotion.m_ONOFF == "first")
            {
                testMotion.Show();
                testMotion.Connect();
                testMotion.Axis = "A";
            }
            else
            {
                testMotion.Hide();
                testMotion.Show();
            }
        }

        # region 配置文件读写设置

        private void buttonLock(int setpNum)
        {
            // Maps btn1 to btn3 onto the step buttons so the loop can address them by step number.
            Hashtable hash = new Hashtable();
            hash.Add("btn1", btn_A);
            hash.Add("btn2", btn_B);
            hash.Add("btn3", btn_C);
            for (int i = 1; i <= hash.Count; i++)
            {
                // Step 0 makes every button grey and disabled, with btn_A re-enabled as the only
                // entry point.
                if (setpNum == 0)
                {
                    Button button = (Button)hash["btn" + i.ToString()];
                    button.Background = Brushes.LightGray;
                    button.IsEnabled = false;
                    btn_A.IsEnabled = true;

                }
                else if (i < setpNum + 1)
                {
                    // Buttons up to setpNum turn green as done, button setpNum+1 is enabled, and
                    // later ones are disabled. Example, setpNum 1: btn_A green, btn_B enabled,
                    // btn_C disabled; green buttons keep their previous IsEnabled.
                    Button button = (Button)hash["btn" + i.ToString()];
                    button.Background = Brushes.Green;
                }
                else if (i < setpNum + 2)
                {
                    Button button = (Button)hash["btn" + i.ToString()];
                    button.IsEnabled = true;
                }
                else
                {
                    Button button = (Button)hash["btn" + i.ToString()];
                    button.IsEnabled = false;
                }
            }
        }

        private void writeConfigFiles()
        {
            // Only the step number is written; buttonLock rebuilds the button colours from it.
            XmlWriter.writeNodeValue(xmlpath, @"编码器校准与测量界面//步骤", setpNum.ToString());
        }

        /// <summary>
        /// Connect uses this node, not the "设置电角度补偿值界面" one, to restore the buttons.
        /// A missing node gives "0", which is step 0.
        /// </summary>
        private void readConfigFiles()
        {
            string defValue = "0";
            setpNum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, @"编码器校准与测量界面//步骤", defValue));
        }

        #endregion

        #region 定时器
        private void WaitCommand_1(object sender, ElapsedEventArgs e)
        {
            // Runs on a timer thread. The list and map are rebuilt on each call, so they hold only
            // ComtMode[1].
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
            Timer timer1 = new Timer();
            timer1.Interval = 1000;
            timer1.Elapsed += WaitCommand_2;
            timer1.AutoReset = false;
            timer1.Enabled = true;
            timer1.Start();
        }
        private void WaitCommand_2(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // txt_ComtMode holds the value just read back. Anything but "2" means the write
                // did not take, and the window is re-enabled for a retry.
                if (txt_ComtMode.Text != "2")
                {
                    System.Windows.MessageBox.Show("ComtMode[1]参数写入异常，请重新写入或手动设置ComtMode[1]=2（设置马达界面，启动找零方式设置成'使用绝对位置'） !", "提示");
                    this.IsEnabled = true;
                }
                else
                {
                    // The save starts the progress bar, and Save_Timer watches
                    // Parameter.Instance.m_IsSave to finish it.
                    m_MotionGeneralServices.Save("A");

                    prog.Visibility = Visibility.Visible;
                    Save_Timer.Start();
                }
            }));
        }
        private void WaitCommand_3(object sender, ElapsedEventArgs e)
        {
            System.Windows.MessageBox.Show("参数保存成功！", "提示");
        }

        #endregion
    }
}
