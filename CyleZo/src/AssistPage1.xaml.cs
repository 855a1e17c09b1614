/*
 * Runs a step-by-step encoder calibration and measurement window for axis "A". Each step button
 * stores its step number in an XML file, enables or locks the step buttons through buttonLock, and
 * sends commands through MotionGeneralServices. Three parameter text boxes are tied to command
 * names. StartUploadingData hands these to DataControlsUploader, while a write starts with a
 * MotorOn query whose reply, in ServiceEndedEvent, starts a DataControlsDownloader and then a
 * fresh upload. The save steps chain one-shot System.Timers.Timer callbacks, run on the UI thread
 * through Dispatcher.Invoke, to write a parameter group, refresh, check one value and save, while
 * Save_Timer drives the progress bar. Closing sets m_ONOFF to "Close", the same marker that
 * OpenMottorConfigure and OpenTestMotion test on their own windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PriveVel;
using System.IO;
using LanleRia;
using VelraZo;
using System.Threading;
using System.Timers;
using System.Text.RegularExpressions;
using System.Windows.Threading;

namespace CyleZo
{
    /// <summary>
    /// AssistPage1.xaml 的交互逻辑
    /// </summary>
    public partial class AssistPage1 : Window
    {

        #region 成员

        /// <summary>
        /// Static, so all instances of the window share this one seven-slot array, each slot
        /// starting as an empty string.
        /// </summary>
        public static string[] PValue = new string[7] { "", "","","","","",""};


        /// <summary>
        /// Ticks every 30 ms once Window_Loaded_1 sets it up. It is started only by the save steps
        /// btn_A_Click and btn_D_Click, and stopped by WaitCommand_6000 or by a failed value check.
        /// </summary>
        private DispatcherTimer Save_Timer = new DispatcherTimer();

        /// <summary>
        /// Guard for the save-complete timer. SaveTimer_Start raises it to 1 when it schedules
        /// WaitCommand_6000, and WaitCommand_6066 drops it back to 0 two seconds after the success
        /// message, so a repeated save signal in between schedules nothing.
        /// </summary>
        private int lockNum;

        /// <summary>
        /// Keeps the StatReg polling thread started in Connect alive. Clearing it in Disconnect or
        /// on close ends that loop within about one second.
        /// </summary>
        private bool flag = false;

        /// <summary>
        /// Current calibration step, 0 to 6, stored through writeConfigFiles and restored in
        /// Connect. buttonLock maps it to button states.
        /// </summary>
        private int setpNum;

        /// <summary>
        /// Set false when the user types into a parameter box, and back to true when an upload, a
        /// download or Disconnect finishes.
        /// </summary>
        bool m_IsCanExitTool;
        MotionGeneralServices m_MotionGeneralServices;
        string m_Axis = null;

        bool m_IsConnected;

        /// <summary>
        /// Open-state marker: "first" before loading, "" after Window_Loaded_1, "Close" once
        /// closed.
        /// </summary>
        public string m_ONOFF = "first";

        BelviVo.DataControlsUploader m_DataControlsUploader;
        List<string> m_CommandsList;
        Dictionary<string, System.Windows.Controls.Control> m_CommandStringToControl;
        Dictionary<string, string> m_CommandStringToString;
        List<string> m_MessagesList;
        CommandListSender m_CommandListSender;

        public bool m_IsClose = false;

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

        string SendPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "模组信息", "模组信息.xml");


        string setpRecord = Path.Combine(new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).FullName, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\encSetpRecord.ini");
        /// <summary>
        /// Shared settings file under the application base directory. The current step is read from
        /// and written to its "编码器校准与测量界面//步骤" node.
        /// </summary>
        public string xmlpath = Path.Combine(new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).FullName, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml");

        #endregion

        #region 实现，方法
        #region 构造和创建

        /// <summary>
        /// Hooks the uploader and motion-service events and leaves the window disabled.
        /// Window_Loaded_1 builds these objects again and replaces the instances created here.
        /// </summary>
        public AssistPage1()
        {
            InitializeComponent();
            m_IsCanExitTool = true;
            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent+=new LanleRia.CommunicatorEvent(ServiceEndedEvent);

            m_IsConnected = false;

            m_IsClose = false;
        
        }


        #endregion

        #region 通讯

        /// <summary>
        /// 回调事件，当服务器执行完MotorOn命令后，会主动触发该回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServiceEndedEvent(object sender,LanleRia.CommunicatorEventArgs e)
        {
            // Reacts only to a MotorOn message without "=", the query sent by StartDownloading, so
            // MotorOn messages that carry an "=" do not start a download.
            if (e.MessageSend.Contains("MotorOn")&&!e.MessageSend.Contains("="))//当命令类型是MotorOn时
            {
                //01 禁用工具页界面
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));//如果不用this.Dispatcher.Invoke()，会出现跨线程操作异常
                //02 开始下载控件数据
                BelviVo.DataControlsDownloader dataControlsDownloader = new BelviVo.DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                dataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string axis = this.Axis;
                // An unset Axis falls back to "A", the same default StartUploadingData uses.
                if (axis == null || axis == "")
                {
                    axis =  "A";
                } 
                // Both branches start the same download. A reply containing neither "0" nor "1"
                // starts nothing, and the window stays disabled.
                if (e.MessageFromController.Contains("0"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);//下载数据
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);//下载数据
                }
                
            }
        }

        /// <summary>
        /// Runs after parameters have been written. Invoke is synchronous, so the follow-up upload
        /// has already started, and disabled the window again, before DownloadEndedEvent is raised
        /// to listeners.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, PriveVel.FenreRelSimpleEventArgs e)
        {

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IMG_Exit.IsEnabled = true;

                //开始触发新的上传数据事件
                StartUploadingData();
            }));
            m_IsCanExitTool = true;

            //发射信号，通知工具测试开始
            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }

            
        }


        /// <summary>
        /// 回调事件
        /// </summary>
        private void UploadEndedEventHandler(object sender, PriveVel.FenreRelSimpleEventArgs e)
        {
            // The window is re-enabled only when the save progress bar is hidden. During a save
            // sequence it stays disabled until WaitCommand_6000 or a failed check re-enables it.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IMG_Exit.IsEnabled = true;
                if (prog.Visibility != Visibility.Visible)
                {
                    this.IsEnabled = true;
                }
            }));
            m_IsCanExitTool = true;

            //发射信号，通知工具测试开始
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new PriveVel.FenreRelSimpleEventArgs());
            }
        }

        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab and LeftShift are ignored, so moving focus between boxes does not mark a box as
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
            // Blue text marks a box whose value has been typed but not yet written, and blocks
            // m_IsCanExitTool.
            control.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }


        /// <summary>
        /// 通讯异常时触发
        /// </summary>
        private void ErrorEventHandler(Object sender, PriveVel.FenreRelSimpleEventArgs e)
        {
              // For the two point-to-point move senders, takes the text between the first
              // character and the first "="; for example "xPos=5" gives "Pos". A message without
              // "=" returns early, so neither the exit button nor ErrorEvent is touched.
              if (sender is Move_Ptp_Absolute||sender is Move_Ptp_Relative)
              {
                  int _index = e.Message.IndexOf("=");
                  if (_index < 0) { return; }
                  string m_PosOrVel = e.Message.Substring(1, _index - 1);
              }

            // Only the exit image is re-enabled here; the window's IsEnabled is left as it was.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IMG_Exit.IsEnabled = true;
            }));
            if (ErrorEvent != null)
            {
                // Listeners get a fresh, empty argument object, not the original error message.
                ErrorEvent(this, new PriveVel.FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 选择需要读写的参数，初始化待下载的参数字符流
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            // The order and names here must match InitCommandStringToControl, which binds the same
            // three commands to their text boxes. Both are rebuilt together before every refresh
            // that follows a write.
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("RSCOMMode", commandsList);
            RetrieveData.CommandsListVision("ComtMode[1]", commandsList);
            RetrieveData.CommandsListVision("DebugData[18]", commandsList);          
        }

        /// <summary>
        /// 将待下载的命令字符流对应到对应的控件上
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("RSCOMMode", txt_RSCOMMode, commandStringToControl);
            RetrieveData.CommandsDictVision("ComtMode[1]", txt_ComtMode, commandStringToControl);
            RetrieveData.CommandsDictVision("DebugData[18]", TBOX_DebugData18, commandStringToControl);
        }


        /// <summary>
        /// A second call while connected does nothing. If no current connection exists, it returns
        /// with the window disabled and m_IsConnected still false, so a later call tries again.
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected)
            {
                return;
            }

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            if (LanleRia.FenreRelConnHandlerList.Instance.GetConnection(LanleRia.FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;

            flag = true;

            // Copies LanleRia.Parameter.StatReg into txt_StatReg about once a second, marshalled
            // to the UI thread, until flag is cleared.
            Thread threadAssistPage = new Thread(new ThreadStart(() =>
            {
                while (flag)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        txt_StatReg.Text = LanleRia.Parameter.StatReg;                        
                    }));
                    Thread.Sleep(1000);
                }
            }));
            threadAssistPage.Start();
            threadAssistPage.IsBackground = true;



            // The "内编码器校准" mode shows the extra C/D step buttons and arrows and hides the
            // DebugData[18] controls. Any other mode hides only the C/D buttons and arrows.
            if (LanleRia.Parameter.setpMark == "内编码器校准")
            {
                Lab_Curr.Visibility = System.Windows.Visibility.Hidden;
                TBOX_DebugData18.Visibility = System.Windows.Visibility.Hidden;
                BTN_Change.Visibility = System.Windows.Visibility.Hidden;
                btn_C.Visibility = System.Windows.Visibility.Visible;
                btn_D.Visibility = System.Windows.Visibility.Visible;
                arrowDown2_Copy7.Visibility = System.Windows.Visibility.Visible;
                arrowDown2_Copy5.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btn_C.Visibility = System.Windows.Visibility.Hidden;
                btn_D.Visibility = System.Windows.Visibility.Hidden;
                arrowDown2_Copy7.Visibility = System.Windows.Visibility.Hidden;
                arrowDown2_Copy5.Visibility = System.Windows.Visibility.Hidden;
            }

            // Restores the step stored in xmlpath, then applies buttonLock so the buttons resume
            // where the previous session stopped.
            readConfigFiles();
            buttonLock(setpNum);
        }

 
        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect(bool isCommunicationError=false)
        {
            // Clears the bound text boxes first, since m_CommandsList and m_CommandStringToControl
            // are still populated at this point.
            BelviVo.DataControlsClear dataControlsClear = new BelviVo.DataControlsClear();
            dataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);
            m_IsCanExitTool = true;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();
             

            // Stops the StatReg polling loop started in Connect.
            flag = false;

            Close();
            // Marks this window as closed for code that checks m_ONOFF, and informs RetrieveData
            // through AssistPage1Close.
            m_ONOFF = "Close";
            RetrieveData.AssistPage1Close();
            m_IsClose = true;
        }


        /// <summary>
        /// 开始上传页面上的数据
        /// </summary>
        private void StartUploadingData()
        {
            // Disables input until UploadEndedEventHandler or ErrorEventHandler runs. Invoke makes
            // this callable from the timer and event threads that trigger refreshes.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }));//如果不用this.Dispatcher.Invoke()，会出现跨线程操作异常
            string axis = this.Axis;
            if (axis == null || axis=="") 
            {axis =  "A";} 
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// 开始下载页面上的数据
        /// </summary>
        private void StartDownloading()
        {

            // Does not write directly. It sends the MotorOn query, and ServiceEndedEvent starts
            // the real download when the reply arrives.
            m_MotionGeneralServices.GetMotorOn(Axis);//走MotorOn流程
            
        }
        #endregion

        #region 外部事件
        #region 控件事件
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
     
        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Repeats the closing half of Disconnect without clearing the bound controls or the
        /// connection flag.
        /// </summary>
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
            flag = false;
            m_ONOFF = "Close";
            RetrieveData.AssistPage1Close();
            m_IsClose = true;

        }


        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        public event SimpleEvent UploadEndedEvent;

        public event SimpleEvent DownloadEndedEvent;

        public event PriveVel.SimpleEvent ErrorEvent;

        /// <summary>
        /// Covers closes that bypass the exit image, so m_ONOFF still ends up "Close".
        /// </summary>
        private void Window_Closed_1(object sender, EventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.AssistPage1Close();
        }
        #endregion
        #endregion
        #endregion



        /// <summary>
        /// Calls InitializeComponent again and rebuilds the uploader and motion-service objects,
        /// replacing the constructor's instances. Handlers attached to the replaced objects are no
        /// longer reached through these fields.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            ServoTitle2.Clear();
            m_ONOFF = "";
            InitializeComponent();
            m_IsCanExitTool = true;
            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;


            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new LanleRia.CommunicatorEvent(ServiceEndedEvent);

            m_IsConnected = false;

            // The mode string chosen before opening picks the title and illustration. Any value
            // other than "外编码器校准", including the empty string btn_C_Click sets, selects the
            // internal variant.
            if (Parameter.setpMark == "外编码器校准")
            {
                string path1 = Path.Combine(new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).FullName, @"CyleZoDriver\Images\编码器校准和测量\外编码器校准和测量.png");
                Image1.Source = new BitmapImage(new Uri(path1));
                ServoTitle2.Text = "外编码器校准和测量";
            }
            else
            {
                string path1 = Path.Combine(new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).FullName, @"CyleZoDriver\Images\编码器校准和测量\内编码器校准和测量.png");
                Image1.Source = new BitmapImage(new Uri(path1));
                ServoTitle2.Text = "内编码器校准和测量";
            }           


            // The lists must exist before the first StartUploadingData and before Disconnect,
            // which both read them.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);



            StartUploadingData();

            //对进度条的控制
            Save_Timer.Interval = TimeSpan.FromMilliseconds(30);
            Save_Timer.Tick += SaveTimer_Start;

        }

        /// <summary>
        /// Advances the bar one unit per 30 ms tick. When Parameter.Instance.m_IsSave turns true,
        /// it consumes the flag and, if lockNum is 0, schedules WaitCommand_6000 five seconds
        /// later. The bar keeps advancing during those five seconds.
        /// </summary>
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            prog.Value++;
            if (Parameter.Instance.m_IsSave)
            {
                Parameter.Instance.m_IsSave = false;

                if (lockNum == 0 && !Parameter.Instance.m_IsSave)
                {
                    System.Timers.Timer t = new System.Timers.Timer();
                    t.Interval = 5000;
                    t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6000);
                    t.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；
                    t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
                    t.Start();
                    // Raising lockNum here blocks a second five-second timer until
                    // WaitCommand_6066 resets it.
                    lockNum++;
                }
            }




        }

        /// <summary>
        /// Runs on a thread-pool thread, so all UI work is marshalled. It fills the bar, stops
        /// Save_Timer and shows the success message. The message is in English when
        /// LanleRia.Parameter.comboboxStyle is true and in Chinese otherwise.
        /// </summary>
        private void WaitCommand_6000(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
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

                // Re-enables the window that the save step disabled; UploadEndedEventHandler
                // skipped this while the bar was visible.
                this.IsEnabled = true;
                 
                prog.Visibility = Visibility.Hidden;
                prog.Value = 0;

                // lockNum is released two seconds after the message is dismissed, because Invoke
                // waits for the modal MessageBox before this timer is created.
                System.Timers.Timer t1 = new System.Timers.Timer();
                t1.Interval = 2000;
                t1.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6066);
                t1.AutoReset = false;//设置是执行一次（false）还是一直执行(true)； 
                t1.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
                t1.Start();
            }));
        }
        private void WaitCommand_6066(object sender, ElapsedEventArgs e)
        {
            lockNum = 0;
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();   
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }



        /// <summary>
        /// Undoes an insertion when the resulting whole text fails Double.TryParse. Only the first
        /// change is inspected. For example, typing "a" after "12" makes "12a", so the one added
        /// character at offset 2 is removed and the caret returns to offset 2. Deletions are never
        /// checked.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);

            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(tb.Text, out num))
                {
                    tb.Text = tb.Text.Remove(offset, change[0].AddedLength);
                    tb.Select(offset, 0);
                }
            }
        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed text containing a character other than a digit, "." or "-". For
            // example, "5" passes and "e" is rejected before TBOX_TextChanged sees it.
            Regex re = new Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);

        }

        /// <summary>
        /// Works only for a button placed directly in a Canvas. It raises the button's ZIndex one
        /// above the highest sibling; siblings at 0, 2 and 5 give the button 6.
        /// </summary>
        public static void BringToFront(System.Windows.Controls.Button element)
        {
            if (element == null) return;
            var canvas = element.Parent as System.Windows.Controls.Canvas;
            if (canvas == null) return;
 
            var maxZ = canvas.Children.OfType<UIElement>()
                                  .Where(x => x != element)
                                  .Select(x => System.Windows.Controls.Panel.GetZIndex(x))
                                  .Max();
            System.Windows.Controls.Panel.SetZIndex(element, maxZ + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
 
        /*****把目标位置写入电机文件*******/
        private void writeTargetPos()
        {
            string targetPos = Parameter.TargetPos;//把目标值给str_target
            // Overwrites the file at Parameter.posPath with Parameter.TargetPos; nothing is
            // appended.
            StreamWriter fileOut = new StreamWriter(Parameter.posPath);
            fileOut.Write(targetPos);
            fileOut.Close();
        }

        /*
         * 给txt修改对应步骤参数
         * */
        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            // Resets the stored step to 0 without calling buttonLock, so the button states change
            // only at the next Connect.
            setpNum = 0;
            writeConfigFiles();
        }

        /// <summary>  
        /// 将数字转换为千分位表示的格式(此数千分位以小数点为分割点)  
        /// </summary>  
        /// <param name="money"></param>  
        /// <returns></returns>  
        protected string FormatMoney(string money)
        {
            int index = money.IndexOf("-");
            string strFlag = string.Empty;
            if (index != -1)
            {
                strFlag = "-";//正负数标志  
                money = money.Substring(1);//去除负数符号  
            }
            int lenPrefix = money.IndexOf(".");
            string prefix = string.Empty;
            string suffix = string.Empty;
            if (lenPrefix != -1)//小数的情况  
            {
                suffix = money.Substring(lenPrefix);//小数点后的几位数  
                money = money.Substring(0, lenPrefix);//小数点前的数  
            }

            if (money.Length > 3)
            {
                string str1 = money.Substring(0, money.Length - 3);//小数点前除去最后三位  
                string str2 = money.Substring(money.Length - 3, 3);//小数点前的最后三位  
                // Recurses only on the part ahead of the last three digits, which no longer
                // carries the sign or suffix, so "-" and the decimals are added once.
                if (str1.Length > 3)
                {
                    return strFlag + FormatMoney(str1) + "," + str2 + suffix;//递归处理  
                }
                else
                {
                    return strFlag + str1 + "," + str2 + suffix;
                }
            }
            else
            {
                return strFlag + money + suffix;
            }
        }


        /// <summary>
        /// Step 1, the first save sequence. It writes the mode's parameter group, refreshes the
        /// boxes three seconds later, then checks ComtMode[1] one second after that. The window
        /// stays disabled and the bar runs until SaveTimer_Start or the check ends it.
        /// </summary>
        private void btn_A_Click(object sender, RoutedEventArgs e)
        {
            setpNum = 1;
            writeConfigFiles();
            buttonLock(setpNum);
            prog.Visibility = Visibility.Visible;
            this.IsEnabled = false;
            Save_Timer.Start();
           
            if (Parameter.setpMark == "外编码器校准")
            {
                // XmlReader.GetXMLKV loads the named parameter group from Parameter.xmlPath for
                // this mode, and writeCommand then sends it for the current Axis.
                XmlReader.GetXMLKV(Parameter.xmlPath, "外编码器校准参数");
                m_MotionGeneralServices.writeCommand(Axis, false);
            }
            if (Parameter.setpMark == "内编码器校准")
            {
                XmlReader.GetXMLKV(Parameter.xmlPath, "内编码器校准参数");
                m_MotionGeneralServices.writeCommand(Axis, false);
            }
            System.Timers.Timer t = new System.Timers.Timer();
            t.Interval = 3000;
            t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_10005);
            t.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；
            t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
            t.Start();           
        }

        /// <summary>
        /// Rebuilds the command lists and starts a refresh of the three boxes. WaitCommand_10004
        /// then runs one second later to inspect the refreshed value.
        /// </summary>
        private void WaitCommand_10005(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {

                InitCommandList(out m_CommandsList);
                InitCommandStringToControl(out m_CommandStringToControl);
                StartUploadingData();

                System.Timers.Timer t1 = new System.Timers.Timer();
                t1.Interval = 1000;
                t1.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_10004);
                t1.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；
                t1.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
                t1.Start();
            }));
        }

           


        /// <summary>
        /// Step 3. For "外编码器校准" it only sends the zero-judgment value "6" and ForceZero. For
        /// "内编码器校准" it also sets Para823, selects motion mode 0, and four seconds later continues
        /// with WaitCommand_1. Any other mode sends no command.
        /// </summary>
        private void btn_B_Click(object sender, RoutedEventArgs e)
        {
            setpNum = 3;
            writeConfigFiles();
            buttonLock(setpNum);
            LanleRia.Parameter.setpTips = "请打开编码器校准软件进行相关操作(校准)";

            if (Parameter.setpMark == "外编码器校准")
            {
                m_MotionGeneralServices.ForceZerojudgment("A", "6");
                m_MotionGeneralServices.ForceZero("A");
            }
            if (Parameter.setpMark == "内编码器校准")
            {
                LanleRia.Parameter.Para823 = true;
                m_MotionGeneralServices.SetMotionMode("A", 0);
                m_MotionGeneralServices.ForceZerojudgment("A", "0");
                m_MotionGeneralServices.ForceZero("A");

                System.Timers.Timer t = new System.Timers.Timer();
                t.Interval = 4000;
                t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1);
                t.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；
                t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
                t.Start();    
            }
            
            
        }

        /// <summary>
        /// Sends zero-judgment "2", motion mode 0 and MotorOn on the UI thread, then schedules
        /// Begin("A") 500 ms later. Invoke rethrows exceptions from the delegate here, so the catch
        /// can show them.
        /// </summary>
        private void WaitCommand_1(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {     
                    m_MotionGeneralServices.ForceZerojudgment("A", "2");

                    m_MotionGeneralServices.SetMotionMode("A", 0);//设置控制模式
                    m_MotionGeneralServices.MotorOn("A");

                    System.Timers.Timer t2 = new System.Timers.Timer();
                    t2.Interval = 500;
                    t2.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_2);
                    t2.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；
                    t2.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
                    t2.Start();
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }


        private void WaitCommand_2(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    m_MotionGeneralServices.Begin("A");
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Last step: returns the stored step to 0 and clears LanleRia.Parameter.setpMark, so later
        /// mode checks in this window fall into their non-matching branches until the mode is set
        /// again.
        /// </summary>
        private void btn_C_Click(object sender, RoutedEventArgs e)
        {
            setpNum = 0;
            writeConfigFiles();
            buttonLock(setpNum);

            LanleRia.Parameter.setpMark = "";
            MessageBox.Show("请断电重启!", "提示");
        }

        /// <summary>
        /// Step 6: writes the "恢复通讯模式" group, refreshes after three seconds, and one second later
        /// WaitCommand_10002 requires RSCOMMode to read back as "0" before saving.
        /// </summary>
        private void btn_D_Click(object sender, RoutedEventArgs e)
        {
            setpNum = 6;
            writeConfigFiles();
            buttonLock(setpNum);
            prog.Visibility = Visibility.Visible;
            this.IsEnabled = false;
            Save_Timer.Start();

            XmlReader.GetXMLKV(Parameter.xmlPath, "恢复通讯模式");
            m_MotionGeneralServices.writeCommand(Axis, false);

            System.Timers.Timer t = new System.Timers.Timer();
            t.Interval = 3000;
            t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_10001);
            t.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；
            t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
            t.Start();
        }
        private void WaitCommand_10001(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                InitCommandList(out m_CommandsList);
                InitCommandStringToControl(out m_CommandStringToControl);
                StartUploadingData();

                System.Timers.Timer t1 = new System.Timers.Timer();
                t1.Interval = 1000;
                t1.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_10002);
                t1.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；
                t1.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
                t1.Start();
            }));
        }
        private void WaitCommand_10002(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // A value other than "0" stops the bar and re-enables the window with an error
                // message. Otherwise Save("A") is sent, and SaveTimer_Start completes the bar once
                // Parameter.Instance.m_IsSave is seen.
                if (txt_RSCOMMode.Text != "0")
                {
                    MessageBox.Show("RSCOMMode参数写入异常，请重新写入或手动设置RSCOMMode=0（连接设置界面，串口通讯方式设置成0） !","提示");
                    Save_Timer.Stop();
                    prog.Visibility = Visibility.Hidden;
                    prog.Value = 0;
                    this.IsEnabled = true;
                }
                else
                {
                    m_MotionGeneralServices.Save("A"); 
                }             
            })); 
        }

        private void WaitCommand_10003(object sender, ElapsedEventArgs e)
        {
            MessageBox.Show("保存成功!", "提示");

        }

        private void WaitCommand_10004(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Same check as WaitCommand_10002 but for the step 1 write: ComtMode[1] must read
                // back as "2" before Save("A") is sent.
                if (txt_ComtMode.Text != "2")
                {
                    MessageBox.Show("ComtMode[1]参数写入异常，请重新写入或手动设置ComtMode[1]=2（设置马达界面，启动找零方式设置成'使用绝对位置'） !", "提示");
                    Save_Timer.Stop();
                    prog.Visibility = Visibility.Hidden;
                    prog.Value = 0;
                    this.IsEnabled = true;
                }
                else
                {
                    m_MotionGeneralServices.Save("A"); 
                }            
            })); 
        }



        private void btn_E_Click(object sender, RoutedEventArgs e)
        {
            setpNum = 4;
            writeConfigFiles();
            buttonLock(setpNum);
            MessageBox.Show("请打开编码器校准软件进行相关操作(测量)!", "提示");
        }

        private void btn_F_Click(object sender, RoutedEventArgs e)
        {
            setpNum = 2;
            writeConfigFiles();
            buttonLock(setpNum);
            MessageBox.Show("请断电重启!", "提示");
        }

        /// <summary>
        /// Places the window returned by RetrieveData.GetMottorConfigure at (396, 0). A closed
        /// window is fetched again, shown and connected, and a first-time window is shown and
        /// connected. Any other state just hides and shows it again. Axis is set after Connect.
        /// </summary>
        public void OpenMottorConfigure()
        {
            MottorConfigure urlWin = RetrieveData.GetMottorConfigure();
            urlWin.WindowStartupLocation = WindowStartupLocation.Manual;
            urlWin.Left = 396;
            urlWin.Top = 0;
            if (urlWin.m_ONOFF == "Close")
            {
                urlWin = RetrieveData.GetMottorConfigure();
                urlWin.Show();
                urlWin.Connect();
                urlWin.Axis = "A";
            }
            else if (urlWin.m_ONOFF == "first")
            {
                urlWin.Show();
                urlWin.Connect();
                urlWin.Axis = "A";
            }
            else
            {
                urlWin.Hide();
                urlWin.Show();
            }
        }

        /// <summary>
        /// Same open logic as OpenMottorConfigure, for the window returned by
        /// RetrieveData.GetTestMotion, placed at (716, 0).
        /// </summary>
        public void OpenTestMotion()
        {
            TestMotion urlWin = RetrieveData.GetTestMotion();
            urlWin.WindowStartupLocation = WindowStartupLocation.Manual;
            urlWin.Left = 716;
            urlWin.Top = 0;
            if (urlWin.m_ONOFF == "Close")
            {
                urlWin = RetrieveData.GetTestMotion();
                urlWin.Show();
                urlWin.Connect();
                urlWin.Axis = "A";
            }
            else if (urlWin.m_ONOFF == "first")
            {
                urlWin.Show();
                urlWin.Connect();
                urlWin.Axis = "A";
            }
            else
            {
                urlWin.Hide();
                urlWin.Show();
            }
        }

        /// <summary>
        /// Button i is the button for step i, in the order A, F, B, E, G, D, C. Step 0 greys and
        /// disables all of them except btn_A. For setpNum = 3, buttons 1 to 3 (A, F, B) turn green,
        /// button 4 (btn_E) is enabled, and buttons 5 to 7 are disabled. Green buttons keep their
        /// current IsEnabled state.
        /// </summary>
        private void buttonLock(int setpNum)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("btn1", btn_A);
            hashtable.Add("btn2", btn_F);
            hashtable.Add("btn3", btn_B);
            hashtable.Add("btn4", btn_E);
            hashtable.Add("btn5", btn_G);
            hashtable.Add("btn6", btn_D);
            hashtable.Add("btn7", btn_C);
            for (int i = 1; i <= hashtable.Count; i++)
            {
                if (setpNum == 0)
                {
                    Button tb = (Button)hashtable["btn" + i.ToString()];
                    tb.Background = Brushes.LightGray;
                    tb.IsEnabled = false;
                    // Set on every pass, so btn_A ends enabled even though the loop disables it on
                    // the first pass.
                    btn_A.IsEnabled = true;
                }
                else if (i < setpNum + 1)
                {
                    Button tb = (Button)hashtable["btn" + i.ToString()];
                    tb.Background = Brushes.Green;
                }
                else if (i < setpNum + 2)
                {
                    Button tb = (Button)hashtable["btn" + i.ToString()];
                    tb.IsEnabled = true;
                }
                else
                {
                    Button tb = (Button)hashtable["btn" + i.ToString()];
                    tb.IsEnabled = false;
                }


            }
        }
       
        private void writeConfigFiles()
        {
            XmlWriter.writeNodeValue(xmlpath, "编码器校准与测量界面//步骤", setpNum.ToString());
        }
        /// <summary>
        /// A missing node yields "0". Convert.ToInt32 throws on any stored text that is not an
        /// integer.
        /// </summary>
        private void readConfigFiles()
        {
            string defValue = "0";
            setpNum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "编码器校准与测量界面//步骤", defValue));
        }

        /// <summary>
        /// Replaces the shared MotionGeneralServices instance with a new one before sending, so
        /// later commands from other handlers also go through this new instance.
        /// </summary>
        private void BTN_Change_Click(object sender, RoutedEventArgs e)
        {
            Axis =  "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new LanleRia.CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.Change_DebugData(Axis, TBOX_DebugData18.Text);
        }

        private void txt_StatReg_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Step 5 in the internal mode. In "外编码器校准" it returns to step 0 instead, skipping the C/D
        /// steps. Both paths finish with MotorOff("A").
        /// </summary>
        private void btn_G_Click(object sender, RoutedEventArgs e)
        {
            if (Parameter.setpMark == "外编码器校准")
            {
                setpNum = 0;
                writeConfigFiles();
                buttonLock(setpNum);
            }
            else
            {
                setpNum = 5;
                writeConfigFiles();
                buttonLock(setpNum);
            }
            m_MotionGeneralServices.MotorOff("A");
        }
    }
}
