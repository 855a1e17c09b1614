/*
 * Hosts a download panel and an upload panel for controller parameters and runs a
 * restore-factory-parameters sequence on the current connection. Connect enables both panels.
 * While one panel is working, the other is disabled. Disconnect and IsCanExitPage ask before
 * discarding unsaved changes, then close the panels and the window. The restore button reads six
 * values into hidden boxes and checks them once the read has ended. If they pass, it writes two
 * restore commands and, 500 ms later, runs the single Save command while a progress bar ticks. The
 * progress ends when the shared Parameter.Instance.m_IsSave flag is seen, and a message then asks
 * the user to power-cycle and save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LanleRia;
using PriveVel;
using BelviVo;
using VelraZo;

namespace CyleZo
{
    public partial class Parameters :Window
    {
        public enum HandlingType
        {
            Upload,
            Download
        }

        //页面启动初始化
        private bool m_IsConnected;
        private bool m_IsCanExitTool;
        private string m_Axis;
        private List<string> m_CommandsList;
        /// <summary>
        /// Filled together with m_CommandsList by each Init pair, so every command in the list has
        /// its target box under the same key; both are replaced at every step of the restore
        /// sequence.
        /// </summary>
        private Dictionary<string, System.Windows.Controls.Control> m_CommandStringToControl;
        private DataControlsDownloader m_DataControlsDownloaders;
        private DataControlsUploader m_DataControlsUploader;
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Set before Disconnect calls NewClose, so NewClose does not call Disconnect back; Connect
        /// clears it again.
        /// </summary>
        private bool m_IsDisconnecting;
       
        /// <summary>
        /// UploadEndedEvent and ErrorEvent are raised from the handlers below. DownloadEndedEvent
        /// is only passed to the restore downloader in Reset.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Counts pending completion timers; SaveTimer_Start starts one only while this is 0, and
        /// WaitCommand_6666 puts it back to 0.
        /// </summary>
        private int lockNum = 0;
        /// <summary>
        /// UI-thread timer that advances the save progress bar and watches for the save-completed
        /// flag; its Tick handler is attached in Window_Loaded_1.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Save_Timer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Path passed on to DownloadHandler one second after setfilepath; it is emptied once it
        /// has been passed on.
        /// </summary>
        private string Loadpath = "";

        /// <summary>
        /// Set to "" when the window loads and to "Close" when it closes or disconnects.
        /// </summary>
        public string m_ONOFF = "first";

        public int flag = 0;           // 恢复出厂参数1完成，参数保存0
        /// <summary>
        /// Both panels start disabled until Connect finds a connection. Each panel's start and end
        /// events go to the same pair of handlers, which use the sender's type to lock out the
        /// other panel.
        /// </summary>
        public Parameters()
        {
            InitializeComponent();
            DownloadHandler.IsEnabled = false;
            DownloadHandler.StartParametersHandlingEvent += StartParametersHandling;
            DownloadHandler.EndParametersHandlingEvent += EndParametersHandling;
            UploadHandler.IsEnabled = false;
            UploadHandler.StartParametersHandlingEvent += StartParametersHandling;
            UploadHandler.EndParametersHandlingEvent += EndParametersHandling;
            m_IsDisconnecting = false;
        }
        //功能函数*******************************************************************
        public void Connect()
        {
            try
            {                
                m_IsDisconnecting = false;
                // Takes whichever connection the shared list marks as current; a null result means
                // there is nothing to talk to.
                int index = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;

                FenreRelCommHandler temp = FenreRelConnHandlerList.Instance.GetConnection(index);
                if (temp == null)
                {
                    // DownloadHandler being enabled means a previous Connect succeeded, so only
                    // then is the window torn down; otherwise it stays idle with both panels
                    // disabled.
                    if (DownloadHandler.IsEnabled)
                    {
                        this.Disconnect();                        
                    }
                    return;
                }   
                DownloadHandler.IsEnabled = true;
                UploadHandler.IsEnabled = true;
                // Connect on the upload panel runs on that panel's dispatcher thread and blocks
                // until it returns.
                UploadHandler.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new System.Action(() => { UploadHandler.Connect(); }));
            }
            catch (Exception )
            {
                // Any exception during connection is swallowed, leaving the panels in whatever
                // enabled state they had reached.
                return;
            }
        }
        #region disconnect
        /// <summary>
        /// The prompt is shown only when a panel still holds unsaved changes and the disconnect was
        /// not caused by a communication error. On an error, the changes are dropped without
        /// asking.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            m_IsDisconnecting = true;

            // Each panel reports whether it can be left; if both can, the prompt and NewClose are
            // skipped.
            if (!(UploadHandler.IsCanExitPage() && DownloadHandler.IsCanExitPage()))
            {
                if (!isCommunicationError)
                {
                    MessageBoxResult mbr;
                    if (!Parameter.comboboxStyle)
                    {
                        mbr = System.Windows.MessageBox.Show("是否放弃本次保存", "提示", System.Windows.MessageBoxButton.YesNo);
                    }
                    else
                    {
                        mbr = System.Windows.MessageBox.Show("Whether to abandon the save?", "Tips", System.Windows.MessageBoxButton.YesNo);
                    }
                    // A No answer keeps the save: the window stays open and connected.
                    if (mbr == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                // m_IsDisconnecting is already true here, so NewClose only closes the two panels
                // and does not re-enter Disconnect.
                NewClose();
            }
            // Order matters: the upload panel disconnects first, then both panels are disabled,
            // and only then is the window closed and RetrieveData told.
            UploadHandler.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UploadHandler.Disconnect(isCommunicationError); }));
            DownloadHandler.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { DownloadHandler.IsEnabled = false; }));
            UploadHandler.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UploadHandler.IsEnabled = false; }));
            Close();
            m_ONOFF = "Close";
            RetrieveData.ParametersClose();
        }

        /// <summary>
        /// Returns false whenever a panel has unsaved changes, even if the user chooses Yes. A Yes
        /// still closes the panels and, through NewClose, disconnects.
        /// </summary>
        public bool IsCanExitPage()
        {
            bool answer = UploadHandler.IsCanExitPage() && DownloadHandler.IsCanExitPage();
            if (answer)
            {
                return true;
            }
            MessageBoxResult mbr;
            if (!Parameter.comboboxStyle)
            {
                mbr = System.Windows.MessageBox.Show("是否放弃本次保存", "提示", System.Windows.MessageBoxButton.YesNo);
            }
            else
            {
                mbr = System.Windows.MessageBox.Show("Whether to abandon the save?", "Tip", System.Windows.MessageBoxButton.YesNo);
            }
            if (mbr == MessageBoxResult.Yes)
            {
                NewClose();
            }
            return answer;
        }

        /// <summary>
        /// Closes both panels. Called from outside Disconnect, it also runs the full Disconnect,
        /// which sees the unsaved state again.
        /// </summary>
        public void NewClose()
        {
            UploadHandler.Close();
            DownloadHandler.Close();
            if (!m_IsDisconnecting)
                this.Disconnect();
        }

        /// <summary>
        /// 切换页面检测是否改变值
        /// </summary>
        /// <returns></returns>
        public bool IsDataChanged()
        {
            return UploadHandler.IsCanExitPage() || DownloadHandler.IsCanExitPage();
        }

        /// <summary>
        /// These four queries always return true, and AxisChanged and ViewChanged do nothing.
        /// </summary>
        public bool IsAllowedConnected()
        {
            return true;
        }

        public bool DoShowCommunicationCombo()
        {
            return true;
        }

        public bool DoShowGeneralButtons()
        {
            return true;
        }

        public bool DoShowAxisCombo()
        {
            return true;
        }

        public void AxisChanged(string axis)
        {
        }

        public void ViewChanged(string newView)
        {
        }
        #endregion

        #region events*********************
        /// <summary>
        /// While a panel transfers, the shared "Info_UpdateInfoLedsRate" setting is turned off, and
        /// the panel of the opposite kind is disabled so only one transfer runs at a time.
        /// </summary>
        private void StartParametersHandling(object sender, FenreRelSimpleEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData("Info_UpdateInfoLedsRate", false.ToString());
            if (sender.GetType() == typeof(ParametersDownload))
            {
                UploadHandler.IsEnabled = false;
            }
            if (sender.GetType() == typeof(ParametersUpload))
            {
                DownloadHandler.IsEnabled = false;
            }

        }

        /// <summary>
        /// Mirror of StartParametersHandling: turns the setting back on and re-enables the other
        /// panel through its dispatcher, since the end event may arrive off the UI thread.
        /// </summary>
        private void EndParametersHandling(object sender, FenreRelSimpleEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData("Info_UpdateInfoLedsRate", true.ToString());
            if (sender.GetType() == typeof(ParametersDownload))
            {
                UploadHandler.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UploadHandler.IsEnabled = true; }));
            }
            if (sender.GetType() == typeof(ParametersUpload))
            {
                DownloadHandler.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { DownloadHandler.IsEnabled = true; }));
            }
        }

        /// <summary>
        /// The three all-motors-off handlers disable the whole window when the command is pressed
        /// and re-enable it when it ends or fails; each goes through the dispatcher.
        /// </summary>
        private void AllMotorsOffEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { this.IsEnabled = true; }));
        }

        private void AllMotorsOffErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new System.Action(() => { this.IsEnabled = true; }));
        }

        private void AllMotorsOffPressedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,new System.Action(() => { this.IsEnabled = false; }));
        }
        //窗口移动
        private void textMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        //窗口关闭
        private void ClosePreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // ThisClose runs even when Disconnect returned early on a No answer, so the close
            // button shuts the window either way.
            this.Disconnect();//人为
            this.ThisClose();       
        }
        public void ThisClose()
        {
            this.Close();
        }        

        #endregion

        #region  恢复出厂参数
        /// <summary>
        /// The restore button is usable only when Parameter.Firmware is 0. The save timer gets its
        /// 25 ms interval and tick handler here but is started only by save().
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

            UploadHandler.iniSource();

            m_ONOFF = "";
            if (Parameter.Firmware != 0)
            {
                btn_reset_parameter.IsEnabled = false;
            }
            else
            {
                btn_reset_parameter.IsEnabled = true;
            }
            #region 显示进度条
            Save_Timer.Interval = TimeSpan.FromMilliseconds(25);
            Save_Timer.Tick += new EventHandler(SaveTimer_Start);
            #endregion
        }
        /// <summary>
        /// Every 25 ms, adds 1 to the progress bar and checks the shared save-completed flag. The
        /// flag is cleared as soon as it is seen, so each completion is handled once.
        /// </summary>
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            prog.Value++;
            if (Parameter.Instance.m_IsSave)
            {
                Parameter.Instance.m_IsSave = false;
                // With lockNum at 0, a one-shot 2 s timer is armed and lockNum is raised, so flags
                // seen before WaitCommand_6666 runs arm nothing more.
                if (lockNum == 0 && !Parameter.Instance.m_IsSave)
                {
                    System.Timers.Timer timer = new System.Timers.Timer();
                    timer.Interval = 2000;
                    timer.Elapsed += new ElapsedEventHandler(WaitCommand_6665);
                    timer.AutoReset = false;
                    timer.Enabled = true;
                    timer.Start();
                    lockNum++;
                }
            }
        }
        /// <summary>
        /// Runs on a timer thread, so all UI work goes through the dispatcher. Invoke blocks until
        /// the message box is dismissed.
        /// </summary>
        private void WaitCommand_6665(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                prog.Value = 100;
                Save_Timer.Stop();
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("恢复出厂参数命令写入成功，请断电重连，重连后确认参数已生效后点击“保存”按钮！", "提示");
                }
                else
                {
                    MessageBox.Show("The command of restoring factory parameters has been written successfully. Please reconnect with the power off. After reconnecting, confirm that the parameters have taken effect and click the Save button! ", "Tips");
                }

                txt_Save.Text = "未保存";
                prog.Visibility = Visibility.Hidden;
                prog.Value = 0;
                // Created only after the message box closes, so lockNum returns to 0 two seconds
                // after the user acknowledges, not two seconds after the save.
                System.Timers.Timer timer6666 = new System.Timers.Timer();
                timer6666.Interval = 2000;
                timer6666.Elapsed += new ElapsedEventHandler(WaitCommand_6666);
                timer6666.AutoReset = false;
                timer6666.Enabled = true;
                timer6666.Start();
            }));
        }
        private void WaitCommand_6666(object sender, System.Timers.ElapsedEventArgs e)
        {
            lockNum = 0;
        }

        /// <summary>
        /// Marks the shared parameter state as offline and tells RetrieveData the window is gone,
        /// whichever path closed it.
        /// </summary>
        private void Window_Closed_1(object sender, EventArgs e)
        {
            Parameter.isOnline = false;
            m_ONOFF = "Close";
            RetrieveData.ParametersClose();
        }

        /// <summary>
        /// 按键控制
        /// </summary>
        private void ButtonShield()
        {
            // Only product number "70" with Shield set locks both panels; any other combination
            // leaves them as they are.
            if (Parameter.ProductNumber == "70" && Parameter.Shield == true)
            {
                DownloadHandler.IsEnabled = false;
                UploadHandler.IsEnabled = false;
            }
        }




        private void DownloadHandler_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Puts a Button above every sibling in its Canvas and does nothing for a null button or
        /// one not inside a Canvas.
        /// </summary>
        public static void BringToFront(System.Windows.Controls.Button element)
        {
            if (element == null) return;

            System.Windows.Controls.Canvas parentElement = element.Parent as System.Windows.Controls.Canvas; if (parentElement == null) return;

            // Example: siblings at Z-index 0 and 3 give topIndex 3, so the button gets 4.
            int topIndex = parentElement.Children.OfType<UIElement>().Where(x => x != element).Select(x => Panel.GetZIndex(x)).Max(); Panel.SetZIndex(element, topIndex + 1);
        }



        private void WindowsMinimized(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        #endregion

        #region 恢复出厂参数
        /// <summary>
        /// The sequence is: motor off, read six parameters into hidden boxes, check them once the
        /// read has ended, then restore and save.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The whole sequence is skipped unless Parameter.IsEnableToSave is set. The motor off
            // command always targets axis "A", whatever Axis holds.
            if (Parameter.IsEnableToSave == false) return;   
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.MotorOff("A");
            // The same six command names go through both filters, so a command missing from the
            // controller's mnemonic list drops out of the list and the box map alike, and its box
            // keeps its old text.
            InitCommandList_get(out m_CommandsList);
            InitCommandStringToControl_get(out m_CommandStringToControl);

            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            // UploadEndedEventHandler is attached before the timer's start, so the window is
            // re-enabled and UploadEndedEvent raised before the check timer begins counting.
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            // The check waits for the read: this uploader's end event, raised once the last of
            // the six replies has filled its box, starts the timer, which runs the check 500 ms
            // later off the reply thread. A read that fails or times out raises ErrorEvent
            // instead, which re-enables the window, and nothing is checked or restored.
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Interval = 0.5 * 1000;
            timer.Elapsed += new ElapsedEventHandler(WaitCommand_11122);
            timer.AutoReset = false;
            m_DataControlsUploader.UploadingEndedEvent += (o, a) => timer.Start();
            // Axis stays null until a non-empty value is set, so an unset axis falls back to "A".
            string s = Axis;
            if (s == null || s == "")
                s = "A";
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, s);
        }
        /// <summary>
        /// Runs on a timer thread 500 ms after the read has ended, so it goes through the
        /// Dispatcher to read the hidden boxes, which then hold the six values just read.
        /// </summary>
        private void WaitCommand_11122(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // Both values must fall outside their accepted sets to stop here. Example:
                // ErrFunOn[20] "2" with ResumeParams "0" passes, because ResumeParams matches.
                if (Tbox_Get_Aerrfunon.Text != "0" && Tbox_Get_Aerrfunon.Text != "1" &&
                    Tbox_Get_res.Text != "0" && Tbox_Get_res.Text != "43605")
                {
                    if (!Parameter.comboboxStyle)
                    {
                        MessageBox.Show("当前固件版本不支持该项功能", "提示");
                    }
                    else
                    {
                        MessageBox.Show("The current firmware version does not support this function", "Tips");
                    }
                }
                else
                {
                    // With Fwide "0", the backup check runs first. Any other Fwide text goes
                    // straight to Reset.
                    if (Tbox_Get_Fwide.Text == "0")
                    {
                        // Only MotorType "4" can fail this check, and only when both soft-stuck
                        // values differ from their expected texts. One match on either value is
                        // enough to go on.
                        if (Tbox_Get_MotorType.Text == "4" && Tbox_Get_SoftStuckCurr.Text != "4000" && Tbox_Get_SoftStuckVel.Text != "40000")
                        {
                            if (!Parameter.comboboxStyle)
                            {
                                MessageBox.Show("该模组未在出厂时写入备份参数，请联系FenreRel !!!" , "提示");
                            }
                            else
                            {
                                MessageBox.Show("Backup parameters are not written at factory, please contact FenreRel !!!", "Tips");
                            }
                        }
                        else {
                            // Parameter.reset_parameter is consumed here, so a second run needs it
                            // set again before it restores.
                            if (Parameter.reset_parameter)
                            {
                                //处理恢复出厂参数
                                Parameter.reset_parameter = false;
                                Reset();
                            }
                            else
                            {
                                if (!Parameter.comboboxStyle)
                                {
                                    MessageBox.Show("写入恢复出厂参数命令失败，请联系FenreRel !!!", "提示");
                                }
                                else
                                {
                                    MessageBox.Show("Failed to write restore factory parameter command, please contact FenreRel!!", "Tips");
                                }
                            }
                        }
                                                  

                    }
                    else
                    {
                        Reset();
                    }
                }                
            }));

        }
        /// <summary>
        /// Fired by Reset's timer; runs save on the UI thread.
        /// </summary>
        private void WaitCommand_1122(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                this.save();
            }));
            
        }

        /// <summary>
        /// Writes ResumeParams and ErrFunOn[20] from TBOX_default_parameters and TBOX_ERRFUN
        /// through a downloader, after passing both through the mnemonic filter. flag is set to 1
        /// on every call.
        /// </summary>
        private void Reset()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { this.IsEnabled = true; }));
            flag = 1;
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            m_DataControlsDownloaders = new BelviVo.DataControlsDownloader();
            // This passes the handlers attached to DownloadEndedEvent at this moment; handlers
            // added later are not called by this downloader.
            m_DataControlsDownloaders.DownloadingEndedEvent += DownloadEndedEvent;
            m_DataControlsDownloaders.ErrorEvent += ErrorEventHandler;            
            string s = Axis;
            if (Axis == null || Axis == "")
                s = "A";
            m_DataControlsDownloaders.StartDownloading(m_CommandsList, m_CommandStringToControl, s);
            // The save step is timed from the start of the write, not from its end: it runs 500 ms
            // after StartDownloading returns, whether or not the write has ended.
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Interval = 0.5 * 1000;
            timer.Elapsed += new ElapsedEventHandler(WaitCommand_1122);          
            timer.AutoReset = false;
            timer.Enabled = true;
            timer.Start();

        }
        /// <summary>
        /// Replaces the command list with the single "Save" command mapped to txt_Save; this list
        /// bypasses the mnemonic filter. The uploader runs it with the window disabled until its
        /// end or error event re-enables it.
        /// </summary>
        private void save()
        {        
            Initsave(out m_CommandsList);
            InitSaveToControl(out m_CommandStringToControl);

            m_IsCanExitTool = true;
            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            this.IsEnabled = false;
            // This service object has handlers attached but is not asked to do anything here. Its
            // ServiceEndedEvent handler acts only on MotorOn replies.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;

            StartUploadingData();
            prog.Visibility = Visibility.Visible;
            // The progress bar keeps ticking until WaitCommand_6665 stops the timer after the
            // save-completed flag is seen.
            Save_Timer.Start();
        }
        /// <summary>
        /// save
        /// </summary>
        private void StartUploadingData()
        {
            // Goes through the dispatcher so the window is disabled even when this runs off the UI
            // thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { this.IsEnabled = false; }));
            string s = Axis;
            if (s == null || s == "")
                s = "A";         
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, s);
        }

        private void Initsave(out List<string> commandsList)
        {
            commandsList = new List<string>();
            commandsList.Add("Save");
        }


        private void InitSaveToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, System.Windows.Controls.Control>();
            commandStringToControl.Add("Save", txt_Save);
        }



        /// <summary>
        /// Acts only on a MotorOn query, a message with no "=". When the reply contains a "0", it
        /// writes whatever m_CommandsList and m_CommandStringToControl hold at that moment to the
        /// axis, defaulting to "A".
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { this.IsEnabled = false; }));

                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                downloader.ErrorEvent += ErrorEventHandler;
                var axis = Axis == null || Axis == "" ? "A" : Axis;  //默认A轴
                if (e.MessageFromController.Contains("0"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }                
            }

           
        }


        /// <summary>
        /// save
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { this.IsEnabled = true; }));
        }

        /// <summary>
        /// Write list for Reset. InitCommandList_get below reads the same two commands plus four
        /// more used only for checking.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();

            CommandsListVision("ResumeParams", commandsList);
            CommandsListVision("ErrFunOn[20]", commandsList);
        }
        private void InitCommandList_get(out List<string> commandsList)
        {
            commandsList = new List<string>();
            CommandsListVision("ResumeParams", commandsList);
            CommandsListVision("ErrFunOn[20]", commandsList);
            CommandsListVision("Fwide", commandsList);
            CommandsListVision("MotorType", commandsList);
            CommandsListVision("SoftStuckCurr", commandsList);
            CommandsListVision("SoftStuckVel", commandsList);           
        }
        private void InitCommandStringToControl(out Dictionary<string, System.Windows.Controls.Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, System.Windows.Controls.Control>();
            CommandsDictVision("ResumeParams", TBOX_default_parameters, commandStringToControl);
            CommandsDictVision("ErrFunOn[20]", TBOX_ERRFUN, commandStringToControl);
        }
        private void InitCommandStringToControl_get(out Dictionary<string, System.Windows.Controls.Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, System.Windows.Controls.Control>();
            CommandsDictVision("ResumeParams", Tbox_Get_res, commandStringToControl);
            CommandsDictVision("ErrFunOn[20]", Tbox_Get_Aerrfunon, commandStringToControl);
            CommandsDictVision("Fwide", Tbox_Get_Fwide, commandStringToControl);
            CommandsDictVision("MotorType", Tbox_Get_MotorType, commandStringToControl);
            CommandsDictVision("SoftStuckCurr", Tbox_Get_SoftStuckCurr, commandStringToControl);
            CommandsDictVision("SoftStuckVel", Tbox_Get_SoftStuckVel, commandStringToControl);
        }

        /// <summary>
        /// Adds code to the list only when the controller's mnemonic list exists, code is not a
        /// special parameter, and its base name is a known mnemonic. The special-parameter check
        /// uses the original case; what is added is uppercased.
        /// </summary>
        public static void CommandsListVision(string code, List<string> commandsList)
        {
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null)
                return;

            if (Parameter.specialParameter.Contains(code))
                return;

            code = code.ToUpper();
            int p1 = 0;
            string axis = null;
            // Example: "ErrFunOn[20]" becomes "ERRFUNON[20]"; the base "ERRFUNON" is looked up,
            // and "ERRFUNON[20]" is added.
            if (code.Contains("["))
            {
                p1 = code.IndexOf("[");
                axis = code.Substring(0, p1);
            }
            else { axis = code; }
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(axis))
            {
                commandsList.Add(code);
            }

        }

        /// <summary>
        /// Same filter as CommandsListVision, so map keys match list entries. Dictionary.Add throws
        /// if the same code is mapped twice into one dictionary.
        /// </summary>
        public static void CommandsDictVision(string code, Control control, Dictionary<string, Control> commandStringToControl)
        {
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null)
                return;

            if (Parameter.specialParameter.Contains(code))
                return;

            code = code.ToUpper();
            int p1 = 0;
            string axis = null;
            if (code.Contains("["))
            {
                p1 = code.IndexOf("[");
                axis = code.Substring(0, p1);
            }
            else { axis = code; }
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(axis))
            {
                commandStringToControl.Add(code, control);
            }

        }
        /// <summary>
        /// End of any upload started here: re-enables the window through the dispatcher, then
        /// raises UploadEndedEvent.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { this.IsEnabled = true; }));

            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        

        /// <summary>
        /// Null or empty values are ignored, so once set Axis never becomes empty again; callers
        /// fall back to "A" only before the first set.
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
            set
            {
                if (value == null || value == "")
                    return;
                m_Axis = value;
            }
        }

        /// <summary>
        /// For the two point-to-point move senders, the command word sits between the first
        /// character and the first "="; a message without "=" ends the handler early, before the
        /// window is re-enabled.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int breakpoint = e.Message.IndexOf("=");
                if (breakpoint < 0)
                    return;

                // Example: "#ResumeParams=1" has "=" at 13, so Substring(1, 12) gives
                // "ResumeParams" and its box turns red.
                string controlWord = e.Message.Substring(1, breakpoint - 1);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(() =>
                    {

                        if (controlWord == "ResumeParams")
                        {
                            TBOX_default_parameters.Foreground = System.Windows.Media.Brushes.Red;
                        }
                    }));

            }
            // Every other error, and any move error that has an "=", re-enables the window and
            // raises ErrorEvent.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { this.IsEnabled = true; }));

            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        #endregion
        //载具试验文件
        public void setfilepath(string paths)        {

            // The path is stored only when Parameter.Versions is "I"; otherwise whatever Loadpath
            // holds, normally "", is passed on.
            if (Parameter.Versions=="I")
            {
                Loadpath = paths;
            }

            System.Timers.Timer timer4 = new System.Timers.Timer();
            timer4.Interval = 1000;
            timer4.Elapsed += new ElapsedEventHandler(WaitCommand_6667);
            timer4.AutoReset = false;
            timer4.Enabled = true;
            timer4.Start();

        }
        /// <summary>
        /// Runs on the timer thread one second after setfilepath and calls the panel without the
        /// dispatcher, then empties Loadpath so the next call starts fresh.
        /// </summary>
        private void WaitCommand_6667(object sender, ElapsedEventArgs e)
        {
            DownloadHandler.setfilepath(Loadpath);
            Loadpath = "";
        }
    }
}
