/*
 * A WPF window that reads, edits and writes the current-loop parameters of one controller axis.
 * Connect builds a fixed list of parameter names and a map from each name to its on-screen
 * control. If a connection exists, it then uploads the controller's values into those controls.
 * Apply and Inject send a motor-on query, and ServiceEndedEvent answers the reply by downloading
 * the controls' values. The window stays disabled while a transfer runs; the ended and error
 * handlers re-enable it and re-raise their events. Several change handlers keep the frequency box,
 * the Hz box and the two preset combo boxes in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PriveVel;
using LanleRia;
using System.Timers;

namespace CyleZo
{
    /// <summary>
    /// CurrentLoop.xaml 的交互逻辑
    /// </summary>
    public partial class CurrentLoop : Window
    {
        /// <summary>
        /// Raised after an upload finishes and the window is re-enabled, with this window as sender
        /// and new empty args.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        /// <summary>
        /// Unlike the other two events, this passes on the downloader's own sender and args
        /// unchanged.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Set false when a parameter box is edited, and back to true after an upload, a download
        /// or a disconnect. This file only writes it.
        /// </summary>
        private bool m_IsCanExitTool;
        private MotionGeneralServices m_MotionGeneralServices; 
        /// <summary>
        /// Stays null until Axis is set with a non-empty value; callers then fall back to "A".
        /// </summary>
        private string m_Axis; //当前轴ID "A"
        /// <summary>
        /// Lets Connect return early on repeat calls; Disconnect clears it so the next Connect
        /// uploads again.
        /// </summary>
        private bool m_IsConnected; //当前是否连接

        /// <summary>
        /// The window's one uploader, with its ended and error handlers attached once when it is
        /// created.
        /// </summary>
        private BelviVo.DataControlsUploader m_DataControlsUploader;  //数据上传
        /// <summary>
        /// The parameter names sent to the uploader, the downloader and the clearer, always
        /// together with m_CommandStringToControl.
        /// </summary>
        private List<string> m_CommandsList; //命令的链表
        /// <summary>
        /// Built with the same names in the same order as m_CommandsList, so each command finds the
        /// control it fills or reads.
        /// </summary>
        private Dictionary<string, System.Windows.Controls.Control> m_CommandStringToControl;//key:用于描述的字符串  val：用于展示/输入信息的控件
        /// <summary>
        /// Written as "first" at construction, null once loaded and "Close" while closing; this
        /// file never reads it.
        /// </summary>
        public string m_ONOFF = "first";//用于判断是否干扰时鼠标点击一次可退出

        public CurrentLoop()
        {
            InitializeComponent();
           

            m_IsCanExitTool = true;

            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            // The window starts disabled and only Connect enables it, after it finds a live
            // connection.
            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;
            // Raises Com_InjectType_SelectionChanged. With txt_ContCL still empty nothing changes,
            // and the code keeps its initial 3, which is the code for index 0 anyway.
            Com_InjectType.SelectedIndex = 0;
        }

        public void Connect()
        {
            // The lists are rebuilt on every call, even when already connected, so they exist
            // before Disconnect or any transfer uses them.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            if (m_IsConnected)
            {
                return;
            }

            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            // With no connection at the current index the window stays disabled and m_IsConnected
            // stays false, so a later Connect tries again.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;
            // Runs only on the first successful connect; later reads go through btn_Read_Click.
            StartUploadingData();
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            // Clears the shown values through the same name-to-control map before the uploader is
            // told to disconnect and the window is locked.
            new BelviVo.DataControlsClear().StartClear(m_CommandsList, m_CommandStringToControl);
            IsEnabled = false;
            m_IsCanExitTool = true;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();
        }

        /// <summary>
        /// Feeds each of the seven parameter names, in a fixed order, to
        /// RetrieveData.CommandsListVision, which fills the new list.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("CurrGain", commandsList);
            RetrieveData.CommandsListVision("CurrKi", commandsList);
            RetrieveData.CommandsListVision("InjectCurrAmp", commandsList);
            RetrieveData.CommandsListVision("InjectFreq", commandsList);
            RetrieveData.CommandsListVision("ContCL", commandsList);
            RetrieveData.CommandsListVision("CurrDir", commandsList);
            RetrieveData.CommandsListVision("CurrJerk", commandsList);
        }

        /// <summary>
        /// Pairs the same seven names with their controls. CurrDir is tied to
        /// Check_ReversCurrentDirection rather than to a txt_ box.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, System.Windows.Controls.Control> commandStringToControl)
        {
            commandStringToControl  = new Dictionary<string,Control>();
            RetrieveData.CommandsDictVision("CurrGain", txt_CurrGain, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrKi", txt_CurrKi, commandStringToControl);
            RetrieveData.CommandsDictVision("InjectCurrAmp", txt_InjectCurrAmp, commandStringToControl);
            RetrieveData.CommandsDictVision("InjectFreq", txt_InjectFreq, commandStringToControl);
            RetrieveData.CommandsDictVision("ContCL", txt_ContCL, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrDir", Check_ReversCurrentDirection, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrJerk", txt_currjerk, commandStringToControl);
        }

        /// <summary>
        /// Acts only on the reply to the motor-on query: the sent message must name MotorOn and
        /// hold no "=". Setting commands that contain "=" are ignored.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {

            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                // Dispatcher.Invoke runs the lock on the UI thread, since this handler may be
                // called from another thread.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));
                // A new downloader is made for each reply. Its ended and error handlers re-enable
                // the window when it finishes.
                BelviVo.DataControlsDownloader dataControlsDownloader = new BelviVo.DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                dataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string strChecked = Axis;
                if (strChecked == null || strChecked == "")
                {
                    strChecked = "A";
                }

                // Replies containing "0" and replies containing "1" start the same download. A
                // reply with neither starts nothing, and the window stays disabled until another
                // handler enables it.
                if (e.MessageFromController.Contains("0"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, strChecked);
                    return;
                }

                if (e.MessageFromController.Contains("1"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, strChecked);
                }
                  
            }
        }

        /// <summary>
        /// Re-enables the window on the UI thread and marks the form as no longer holding unsent
        /// edits, then passes the event on.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            m_IsCanExitTool = true;

            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// Same re-enable and flag reset as after a download, then raises UploadEndedEvent.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            m_IsCanExitTool = true;

            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Shared by the uploader, the downloader and the motion services. Only errors whose sender
        /// is a point-to-point move get the named parameter box turned red.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // Takes the name between the first character and the "=". For example
                // "ACurrGain=5" has "=" at 9, so Substring(1, 8) gives "CurrGain".
                int pos = e.Message.IndexOf("=");

                // With no "=" the name is empty, which matches no case, so no box changes colour.
                string str_name = pos < 0 ? "" : e.Message.Substring(1, pos - 1); 
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    switch (str_name)
                    {
                        case "CurrGain":
                            txt_CurrGain.Foreground = Brushes.Red;
                            break;

                        case "CurrKi":
                            txt_CurrKi.Foreground = Brushes.Red;
                            break;

                        case "InjectCurrAmp":
                            txt_InjectCurrAmp.Foreground = Brushes.Red;
                            break;

                        case "InjectFreq":
                            txt_InjectFreq.Foreground = Brushes.Red;
                            break;

                        case "ContCL":
                            txt_ContCL.Foreground = Brushes.Red;
                            break;

                        case "CurrDir":
                            Check_ReversCurrentDirection.Foreground = Brushes.Red;
                            break;
                    }
                }));
            }

            // The window is re-enabled on every error, whatever the sender, so a failed transfer
            // does not leave it locked.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab and LeftShift only move focus, so those key releases do not mark a box as
            // edited.
            if (e.Key == System.Windows.Input.Key.Tab || e.Key == System.Windows.Input.Key.LeftShift)
            {
                return;
            }

            // 鼠标按键的输入造成的值的改变需要发送给控制器  
            Control txt_Changed = sender as Control;
            if (txt_Changed == null)
            {
                return;
            }

            // 参数的下传变为蓝色   
            txt_Changed.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;

        }

        /// <summary>
        /// The setter ignores null and empty values, so once an axis is set it cannot be cleared
        /// back to unset.
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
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
        /// Locks the window through the dispatcher so it can be called from any thread.
        /// UploadEndedEventHandler or ErrorEventHandler unlocks it.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }));
            string strChecked = Axis;
            if (strChecked == null || strChecked == "")
            {
                strChecked = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, strChecked);
        }


        /// <summary>
        /// Sends only the motor-on query; the parameters go out later, when ServiceEndedEvent
        /// receives the reply.
        /// </summary>
        private void StartDownloading()
        {    
            m_MotionGeneralServices.GetMotorOn(Axis);
        }
         
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // The Hz popup is open while the Hz box holds an invalid value, so Apply refuses to
            // send until that value is corrected.
            if (!pop_InjectFreqHz.IsOpen)
            {
                StartDownloading();
            }
            else
            {
                MessageBox.Show("请输入正确的参数！");
            }
        }

        /// <summary>
        /// A popup does not move with its window. Closing it before DragMove, which returns when
        /// the button is released, and reopening it afterwards redraws it at the new position.
        /// </summary>
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (pop_InjectFreqHz.IsOpen == true)
            {
                pop_InjectFreqHz.IsOpen = false;
                DragMove();
                pop_InjectFreqHz.IsOpen = true;
            }
            else
            {
                DragMove();
            }
            
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
            
        }

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
        }

        /// <summary>
        /// Repeats the constructor's setup. It replaces the uploader and motion services with new
        /// instances and handlers, and builds the lists so they exist before Connect.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            InitializeComponent();

            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);


            m_IsCanExitTool = true;

            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;
            m_ONOFF = null;
            // -1 means no item is chosen. Setting index 0 raises the SelectionChanged handlers, so
            // the frequency combo, for example, writes "1000" into txt_InjectFreq.
            if (Com_InjectCurrAmp.SelectedIndex == -1)
            {
                Com_InjectCurrAmp.SelectedIndex = 0;
            }
            if (Com_InjectFreq.SelectedIndex == -1)
            {
                Com_InjectFreq.SelectedIndex = 0;
            }
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        /// <summary>
        /// Keeps the Hz box and the frequency combo in step with the raw frequency text.
        /// </summary>
        private void txt_InjectFreq_TextChanged(object sender, TextChangedEventArgs e)
        {

            //判断选择项的频率
            double injectFreq;
            if (double.TryParse(txt_InjectFreq.Text, out injectFreq))
            {
                // The Hz box shows the raw value divided by 100, for example "20000" becomes
                // "200".
                txt_InjectFreqHz.Text = (injectFreq / 100).ToString();
            }
            // Only an exact preset string selects a combo item; any other value, such as "1500",
            // leaves the selection as it is.
            switch (txt_InjectFreq.Text)
            {
                case "1000":
                    Com_InjectFreq.SelectedIndex = 0;
                    break;
                case "10000":
                    Com_InjectFreq.SelectedIndex = 1;
                    break;
                case "20000":
                    Com_InjectFreq.SelectedIndex = 2;
                    break;
                case "50000":
                    Com_InjectFreq.SelectedIndex = 3;
                    break;
                case "100000":
                    Com_InjectFreq.SelectedIndex = 4;
                    break;
                case "200000":
                    Com_InjectFreq.SelectedIndex = 5;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The reverse of txt_InjectFreq_TextChanged. The text it writes maps back to the same
        /// index, so the two handlers do not keep triggering each other.
        /// </summary>
        private void Com_InjectFreq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (Com_InjectFreq.SelectedIndex)
            {
                case 0:
                    txt_InjectFreq.Text = "1000";
                    break;
                case 1:
                    txt_InjectFreq.Text = "10000";
                    break;
                case 2:
                    txt_InjectFreq.Text = "20000";
                    break;
                case 3:
                    txt_InjectFreq.Text = "50000";
                    break;
                case 4:
                    txt_InjectFreq.Text = "100000";
                    break;
                case 5:
                    txt_InjectFreq.Text = "200000";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Picks the amplitude preset whose share of txt_ContCL (20, 40, 60, 80 or 100 percent)
        /// formats to exactly this text. With ContCL "5", the text "1" selects index 0, while "1.0"
        /// selects nothing.
        /// </summary>
        private void txt_InjectCurrAmp_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_ContCL.Text !="")
            {
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 0.2).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 0;
                }
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 0.4).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 1;
                }
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 0.6).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 2;
                }
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 0.8).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 3;
                }
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 1).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 4;
                }
            }           
        }

        /// <summary>
        /// Writes the chosen share of txt_ContCL into the amplitude box, for example index 2 with
        /// ContCL "10" gives "6". When ContCL is empty, nothing is written.
        /// </summary>
        private void Com_InjectCurrAmp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (txt_ContCL.Text != "")
            {
                switch (Com_InjectCurrAmp.SelectedIndex)
                {
                    case 0:
                        txt_InjectCurrAmp.Text = (double.Parse(txt_ContCL.Text) * 0.2).ToString();
                        break;
                    case 1:
                        txt_InjectCurrAmp.Text = (double.Parse(txt_ContCL.Text) * 0.4).ToString();
                        break;
                    case 2:
                        txt_InjectCurrAmp.Text = (double.Parse(txt_ContCL.Text) * 0.6).ToString();
                        break;
                    case 3:
                        txt_InjectCurrAmp.Text = (double.Parse(txt_ContCL.Text ) * 0.8).ToString();
                        break;
                    case 4:
                        txt_InjectCurrAmp.Text = (double.Parse(txt_ContCL.Text) * 1).ToString();
                        break;
                    default:
                        break;
                }
            }
            
        }
        /// <summary>
        /// The inject-type code that WaitCommand_999 sends: 3 for combo item 0 and 1 for item 1.
        /// </summary>
        private int Com_InjectType_Index = 3;
        private void Com_InjectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {                   
            // The code changes only while txt_ContCL has text; otherwise the last code is kept.
            if (txt_ContCL.Text != "")
            {
                switch (Com_InjectType.SelectedIndex)
                {
                    case 0:
                        Com_InjectType_Index = 3;
                        break;
                    case 1:
                        Com_InjectType_Index = 1;
                        break;
                }
            }
                
        }

        private void btn_Injectcurrent_Click(object sender, RoutedEventArgs e)
        {
            // This asks for the motor-on state; the reply in ServiceEndedEvent downloads all
            // parameters. Then the inject point and motor-on are sent for the current axis, or "A".
            StartDownloading();
            string strChecked = string.IsNullOrEmpty(Axis) ? "A" : Axis;
            m_MotionGeneralServices.IssuedInjectPoint(strChecked, 0);
            m_MotionGeneralServices.IssuedMotorOn(strChecked, 1);

            // A one-shot 800 ms timer: AutoReset is false, so WaitCommand_999 sends the inject
            // type once, some time after the inject point and motor-on commands.
            System.Timers.Timer Wait_Command_999 = new System.Timers.Timer();
            Wait_Command_999.Interval = 800;
            Wait_Command_999.Elapsed += WaitCommand_999;
            Wait_Command_999.AutoReset = false;
            Wait_Command_999.Enabled = true;
            Wait_Command_999.Start();
        }

        private void WaitCommand_999(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread, so it reads only the fields set by the type combo and
            // the axis and touches no controls.
            string strChecked = string.IsNullOrEmpty(Axis) ? "A" : Axis;
            // Any code other than 3 or 1 sends no inject type.
            if (Com_InjectType_Index == 3)
            {
                m_MotionGeneralServices.IssuedInjectTypet(strChecked, 3);
            }
            if (Com_InjectType_Index == 1)
            {
                m_MotionGeneralServices.IssuedInjectTypet(strChecked, 1);
            }
        }



        /// <summary>
        /// The amplitude presets are shares of ContCL, so a new ContCL repeats the matching. For
        /// example, with amplitude "4", a ContCL of "10" selects index 1.
        /// </summary>
        private void txt_ContCL_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_ContCL.Text != "")
            {
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 0.2).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 0;
                }
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 0.4).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 1;
                }
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 0.6).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 2;
                }
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 0.8).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 3;
                }
                if (txt_InjectCurrAmp.Text == (double.Parse(txt_ContCL.Text) * 1).ToString())
                {
                    Com_InjectCurrAmp.SelectedIndex = 4;
                }
            }   
        }

        private void txt_InjectFreqHz_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The pattern allows digits with up to two decimals: "12.5" passes, "12.345" and ".5"
            // fail.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^\d+(\.\d{0,2})?$");
            if ((regex.IsMatch(txt_InjectFreqHz.Text)) && txt_InjectFreqHz.Text != "" && txt_InjectFreqHz.Text.Length < 10)//小数点后只能输入2位       
            {
                txt_InjectFreqHz.SelectionStart = txt_InjectFreqHz.Text.Length;//鼠标定位到文字最后              
                // In range, the popup closes and the raw box gets the value times 100, for example
                // "12.5" becomes "1250". Out of range, the popup opens and Apply is refused.
                if (Convert.ToDouble(txt_InjectFreqHz.Text) >= 0.01 && Convert.ToDouble(txt_InjectFreqHz.Text) <= 8000)
                {
                    pop_InjectFreqHz.IsOpen = false;
                    txt_InjectFreq.Text = (double.Parse(txt_InjectFreqHz.Text) * 100).ToString();
                }
                else
                {                    
                    pop_InjectFreqHz.IsOpen = true;
                }
            }
            else
            {
                pop_InjectFreqHz.IsOpen = true;
            }
        }
        /// <summary>
        /// When the product number is "70" and the Shield flag is on, every editing, apply, read
        /// and inject control is disabled.
        /// </summary>
        private void ButtonShield() //开启按键屏蔽
        {
            if ((LanleRia.Parameter.ProductNumber == "70") && (LanleRia.Parameter.Shield == true))
            {
                txt_CurrGain.IsEnabled = false;
                txt_CurrKi.IsEnabled = false;
                txt_InjectCurrAmp.IsEnabled = false;
                txt_InjectFreqHz.IsEnabled = false;              
                Com_InjectCurrAmp.IsEnabled = false;
                Com_InjectFreq.IsEnabled = false;
                btn_Injectcurrent.IsEnabled = false;
                btn_Apply.IsEnabled = false;
                btn_Read.IsEnabled = false;
                Check_ReversCurrentDirection.IsEnabled = false;
            }
        }
        /// <summary>
        /// Undoes an insertion when the whole text no longer parses as a double. For example,
        /// typing "." after "1.2" is removed and the caret goes back to where it was. Deletions are
        /// left alone.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox t = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            // Only the first change in the batch is checked and undone.
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(t.Text, out num))
                {
                    t.Text = t.Text.Remove(offset, change[0].AddedLength);
                    t.Select(offset, 0);
                }
            }
        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)//数据限制在数字和小数点
        {
            // Input is rejected if it contains any character other than a digit or "."; a second
            // "." still passes here.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^0-9.]+"); //正则表达式
            e.Handled = regex.IsMatch(e.Text); ; //数字检验
        }
        /// <summary> 
        /// 置顶一个对象 
        /// </summary> 
        /// <param name="element"></param> 
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;

            Canvas parent = element.Parent as Canvas;
            if (parent == null)
                return;

            int maxZ = parent.Children.OfType<UIElement>().Where(x => x != element).Select(x => Panel.GetZIndex(x)).Max(); //选出z-index中最大的，用LinQ方法很简便  
            Panel.SetZIndex(element, maxZ + 1); //重新设置z-index  
        }
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            // Minimizes the window instead of closing it, so its state and connection stay as they
            // are.
            WindowState = System.Windows.WindowState.Minimized;
        }


    }
}
