/*
 * Edits and transfers the PID tuning values of one motion-controller axis. These are the position
 * and velocity gains, the feed-forward terms, and the injection amplitude, frequency and type used
 * for velocity and position tests. Connect builds a command list and a command-to-control map,
 * then DataControlsUploader fills the controls from the controller. Apply and the two inject
 * buttons take "EncRes" out of the list and ask MotionGeneralServices for the motor-on state;
 * ServiceEndedEvent then downloads the control values. The window is disabled during each transfer
 * and re-enabled by the ended and error handlers, which also raise the window's own events. Linked
 * combo boxes and text boxes keep each other in step through their change handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LanleRia;
using PriveVel;
using System.Text.RegularExpressions;
namespace CyleZo
{
    public partial class FenreRelPIDRegulating : Window
    {
        /// <summary>
        /// Raised once an upload from the controller has ended, after the window has been
        /// re-enabled on the UI thread.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        /// <summary>
        /// Raised from DownloadEndedEventHandler, passing the downloader's sender and arguments
        /// through unchanged.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;
        /// <summary>
        /// Raised by ErrorEventHandler for errors reported by the uploader, any downloader or
        /// MotionGeneralServices, after the window is re-enabled.
        /// </summary>
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Set false by any key typed in a parameter box. Set back to true when an upload or
        /// download ends, on Disconnect and at construction or load.
        /// </summary>
        private bool m_IsCanExitTool;

        /// <summary>
        /// Created in the constructor and again in Window_Loaded_1 and by each inject button. Every
        /// instance gets the same ErrorEvent and ServiceEndedEvent handlers.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Stays null until a non-empty axis is assigned. Transfer code falls back to "A" while it
        /// is null or empty.
        /// </summary>
        private string m_Axis;
        /// <summary>
        /// Makes a second Connect return at once; only Disconnect clears it.
        /// </summary>
        private bool m_IsConnected;
        /// <summary>
        /// Holds "first" until Window_Loaded_1 sets it to null, and becomes "Close" when the window
        /// starts closing.
        /// </summary>
        public string m_ONOFF = "first";//判断弹窗状态

        /// <summary>
        /// Reused for every upload; its ended and error events go to UploadEndedEventHandler and
        /// ErrorEventHandler.
        /// </summary>
        BelviVo.DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Command names in the order InitCommandList builds them. StartUploadingData adds "EncRes"
        /// so it is read back, and every path that downloads removes it first.
        /// </summary>
        List<string> m_CommandsList;
        /// <summary>
        /// Pairs each command string with the control that shows its value. It is built under the
        /// same conditions as m_CommandsList so both describe the same commands.
        /// </summary>
        Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// Assigning an axis also passes it to both filter child controls.
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
            set
            {
                // A null or empty value is ignored, so the previous axis stays in force.
                if (value == null || value == "")
                    return;

                m_Axis = value;
                // Dispatcher.Invoke runs the assignment on the child control's UI thread, so the
                // setter also works when called from another thread.
                this.Velocity_Filters.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.Velocity_Filters.Axis = value; }));
                this.Position_Filters.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.Position_Filters.Axis = value; }));
            }
        }
        public FenreRelPIDRegulating()
            : base()
        {
            this.InitializeComponent();

            m_IsCanExitTool = true;

            // The uploader's handlers are attached before any upload can be started.
            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            // The window stays disabled until Connect finds an open connection.
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;

            // Keeps the filter button's default background and border brush so the two tab-like
            // filter buttons can restore them when the view switches. The velocity filter view is
            // shown first.
            this.m_Brush = this.BTN_VelocityFilters.Background;
            this.m_SolidColorBrush = (SolidColorBrush)this.BTN_VelocityFilters.BorderBrush;
            BTN_VelocityFilters.BorderBrush = new SolidColorBrush(Colors.RoyalBlue);
            BTN_VelocityFilters.Background = new SolidColorBrush(Colors.WhiteSmoke);
            this.Velocity_Filters.Visibility = System.Windows.Visibility.Visible;
            this.Position_Filters.Visibility = Visibility.Hidden;

            // If this changes the selection, the SelectionChanged handlers set the type index to
            // 3, the same as its default.
            Com_InjectVelType.SelectedIndex = 0;
            Com_InjectPosType.SelectedIndex = 0;
        }
        /// <summary>
        /// Only a reply to a motor-on query starts a download: the sent message must contain
        /// "MotorOn" and no "=". Other completed services are ignored here.
        /// </summary>
        void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                // The window stays disabled until DownloadEndedEventHandler or ErrorEventHandler
                // re-enables it.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.IsEnabled = false; this.IMG_Exit.IsEnabled = false; }));
                // A new downloader is made for each download, so earlier downloaders keep no
                // handlers on the current one.
                BelviVo.DataControlsDownloader downloader = new BelviVo.DataControlsDownloader();
                downloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                downloader.ErrorEvent += ErrorEventHandler;
                string tempAxis = this.Axis;
                if (tempAxis == null || tempAxis == "")
                    tempAxis = "A";
                // A reply containing "0" or "1" starts the same download of every listed command
                // for the axis. A reply with neither starts nothing, and the window stays
                // disabled.
                if (e.MessageFromController.Contains("0"))
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, tempAxis);
                else if (e.MessageFromController.Contains("1"))
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, tempAxis);
            }
        }
        void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-enabling goes through the dispatcher because the downloader may report on another
            // thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.IsEnabled = true; this.IMG_Exit.IsEnabled = true; }));
            m_IsCanExitTool = true;
            // The null check skips raising the event when nothing is subscribed.
            if (DownloadEndedEvent != null)
                DownloadEndedEvent(sender, e);
        }
        void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Unlike the download handler, this one raises UploadEndedEvent with this window as
            // sender and fresh, empty arguments.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.IsEnabled = true; this.IMG_Exit.IsEnabled = true; }));
            m_IsCanExitTool = true;

            if (UploadEndedEvent != null)
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
        }

        //当文本框处于非初始状态时
        //蓝色提醒，
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and Left Shift are ignored, so tabbing through the form does not mark boxes as
            // edited.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
                return;
            Control c;
            c = sender as Control;
            if (c == null)
                return;
            // Blue marks the box that received the key as edited.
            c.Foreground = Brushes.RoyalBlue;

            try
            {
                // Whichever box was edited, the feed-forward factor input is checked again and
                // turns red at 400 or more. Empty or non-integer text throws, and the empty catch
                // leaves its colour unchanged.
                if (Convert.ToInt32(txt_Vel_FFWfactor_input.Text) >= 400)
                {
                    txt_Vel_FFWfactor_input.Foreground = Brushes.Red;
                }
            }
            catch
            { }
            m_IsCanExitTool = false;
        }

        private void InitCommandList(out List<string> commandsList)
        {
            // The list is rebuilt from empty each time, and its order is the order in which
            // commands are passed to RetrieveData.CommandsListVision.
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("InjectVelAmp", commandsList);
            RetrieveData.CommandsListVision("InjectFreq", commandsList);
            RetrieveData.CommandsListVision("InjectPosAmp", commandsList);
            RetrieveData.CommandsListVision("PosGain[1]", commandsList);
            RetrieveData.CommandsListVision("VelGain[1]", commandsList); 
            RetrieveData.CommandsListVision("VelKi[1]", commandsList);
            RetrieveData.CommandsListVision("VelFFW[1]", commandsList);
            RetrieveData.CommandsListVision("AccFFW[1]", commandsList);
            // UseBusPID is included only while Parameter.errStatus is false.
            if (!Parameter.errStatus)
            RetrieveData.CommandsListVision("UseBusPID", commandsList);
            // Parses the seven characters after the first one of the software version as an
            // integer. Velffwfactor is included only above 3100909. A version string shorter than
            // eight characters, or non-digits there, makes this line throw to the caller.
            if (Convert.ToInt32(Parameter.softwareVersion.Substring(1, 7)) > 3100909)
                RetrieveData.CommandsListVision("Velffwfactor", commandsList);
        }
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            // Must keep the same entries and conditions as InitCommandList so that each listed
            // command has a control.
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("InjectVelAmp", this.txt_InjectVelAmp, commandStringToControl);
            RetrieveData.CommandsDictVision("InjectFreq", this.txt_InjectFreq, commandStringToControl);
            RetrieveData.CommandsDictVision("InjectPosAmp", this.txt_InjectPosAmp, commandStringToControl);
            RetrieveData.CommandsDictVision("PosGain[1]", this.txt_Pos_Gain, commandStringToControl);
            RetrieveData.CommandsDictVision("VelGain[1]", this.txt_Vel_Gain, commandStringToControl);
            RetrieveData.CommandsDictVision("VelKi[1]", this.txt_Vel_KI, commandStringToControl);
            RetrieveData.CommandsDictVision("VelFFW[1]", this.txt_Vel_FFW, commandStringToControl);
            // AccFFW[1] is shown in the torque feed-forward box.
            RetrieveData.CommandsDictVision("AccFFW[1]", this.txt_Torque_FFW, commandStringToControl);
            if (!Parameter.errStatus)
                RetrieveData.CommandsDictVision("UseBusPID", this.Check_UseBusPID, commandStringToControl);
            if (Convert.ToInt32(Parameter.softwareVersion.Substring(1, 7)) > 3100909)
                RetrieveData.CommandsDictVision("Velffwfactor", this.txt_Vel_FFWfactor, commandStringToControl);
        }
        void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Only errors from the two point-to-point move types are parsed for a parameter name
            // to highlight. Errors from any other sender go straight to re-enabling.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int posOfEqual = e.Message.IndexOf("=");
                // A move error without "=" returns here, so the window is not re-enabled and
                // ErrorEvent is not raised.
                if (posOfEqual < 0)
                    return;
                // The key is the text from the second character up to the first "=". For example,
                // "xPosGain[1]=5" gives "PosGain[1]".
                string key = e.Message.Substring(1, posOfEqual - 1);

                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        // A key matching no case changes no colour.
                        switch (key)
                        {
                            case "EncRes":
                                this.txt_Resolution.Foreground = Brushes.Red;
                                break;
                            case "InjectVelAmp":
                                this.txt_InjectVelAmp.Foreground = Brushes.Red;
                                break;
                            case "InjectFreq":
                                this.txt_InjectFreq.Foreground = Brushes.Red;
                                break;
                            case "InjectPosAmp":
                                this.txt_InjectPosAmp.Foreground = Brushes.Red;
                                break;
                            case "PosGain[1]":
                                this.txt_Pos_Gain.Foreground = Brushes.Red;
                                break;
                            case "VelGain[1]":
                                this.txt_Vel_Gain.Foreground = Brushes.Red;
                                break;
                            case "VelKi[1]":
                                this.txt_Vel_KI.Foreground = Brushes.Red;
                                break;
                            case "VelFFW[1]":
                                this.txt_Vel_FFW.Foreground = Brushes.Red;
                                break;
                            case "AccFFW[1]":
                                this.txt_Torque_FFW.Foreground = Brushes.Red;
                                break;
                            case "Velffwfactor":
                                // The feed-forward factor error marks both the input box and the
                                // main box.
                                this.txt_Vel_FFWfactor_input.Foreground = Brushes.Red;
                                this.txt_Vel_FFWfactor.Foreground = Brushes.Red;
                                break;
                        }
                    }));
            }
            // Every error that gets this far re-enables the window, so a failed transfer cannot
            // leave it disabled.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.IsEnabled = true; this.IMG_Exit.IsEnabled = true; }));
            if (ErrorEvent != null)
                ErrorEvent(this, new FenreRelSimpleEventArgs());
        }

        public void Connect()
        {
            if (m_IsConnected)
                return;

            // The list and map are rebuilt on each connect, so the version and errStatus checks
            // use the values current at that moment.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            this.IsEnabled = false;
            this.IMG_Exit.IsEnabled = false;

            // With no connection at the current index, the window stays disabled and m_IsConnected
            // stays false, so a later Connect tries again.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            else
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
                m_IsConnected = true;

                // The upload disables the window again until its ended or error handler runs.
                StartUploadingData();
                this.Velocity_Filters.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.Velocity_Filters.Connect(); }));
                this.Position_Filters.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.Position_Filters.Connect(); }));
                RetrieveData.m_Status.GetFenreRelPIDRegulating();

            }
        }
        public void Disconnect(bool isCommunicationError = false)
        {
            // Empties the controls of every listed command. It relies on the list and map built by
            // Connect or Window_Loaded_1.
            BelviVo.DataControlsClear clearDataControls = new BelviVo.DataControlsClear();
            clearDataControls.StartClear(m_CommandsList, m_CommandStringToControl);

            // The window and close image stay disabled until the next successful Connect.
            this.IsEnabled = false;
            m_IsCanExitTool = true;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            // Disconnects the shared uploader and both filter child controls.
            m_DataControlsUploader.Disconnect();
            this.Velocity_Filters.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.Velocity_Filters.Disconnect(false); }));
            this.Position_Filters.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.Position_Filters.Disconnect(false); }));
        }

        private void StartUploadingData()
        {
            // Added once for uploads; each path that downloads removes it first.
            if (!m_CommandsList.Contains("EncRes"))
                m_CommandsList.Add("EncRes");

            // Both filter child controls discard pending edits through their cancel handlers
            // before the values are reloaded.
            this.Velocity_Filters.BTN_CancelChanges_Click();
            this.Position_Filters.BTN_CancelChanges_Click();
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.IsEnabled = false; this.IMG_Exit.IsEnabled = false; }));
            string axis = this.Axis;
            if (axis == null || axis == "")
                axis = "A";
            // The upload runs asynchronously. Its result arrives through UploadEndedEventHandler,
            // or through ErrorEventHandler on failure.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

    
        private void StartDownloading()
        {
            // Does not download by itself: it queries the motor-on state, and ServiceEndedEvent
            // starts the download when the reply comes. Axis is passed as is, even when null.
            m_MotionGeneralServices.GetMotorOn(this.Axis);
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Discards local edits by reloading every value from the controller.
            StartUploadingData();
        }
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // An open frequency popup means a Hz box holds an invalid value, so Apply is refused
            // with a message.
            if ((!pop_InjectFreqHz.IsOpen) && (!pop_PosInjectFreqHz.IsOpen))
            {
                // Removed so the read-only encoder resolution is not written back.
                m_CommandsList.Remove("EncRes");
                try
                {
                    // Recolours the factor input box: red at 400 or more, black below. Non-integer
                    // text throws and keeps the current colour.
                    if (Convert.ToInt32(txt_Vel_FFWfactor_input.Text) >= 400)
                    {
                        txt_Vel_FFWfactor_input.Foreground = Brushes.Red;
                    }
                    else
                    {
                        txt_Vel_FFWfactor_input.Foreground = Brushes.Black;
                    }
                }
                catch (Exception)
                { }
                StartDownloading();
                // Clearing the input makes the sync handler take its empty branch and recompute
                // the input from the main box's current text.
                txt_Vel_FFWfactor_input.Text = "";
                txt_Vel_FFWfactor_TextChanged(null, null);
            }
            else
                MessageBox.Show("请输入正确的参数！");
        }
        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            m_ONOFF = "Close";//closing时界面关闭
            // Tells RetrieveData that this window is closing.
            RetrieveData.FenreRelPIDRegulatingClose();
        }
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Runs InitializeComponent again and recreates the uploader and motion service,
            // replacing the objects the constructor made.
            this.InitializeComponent();
            // The list and map are built at load as well, which needs Parameter.softwareVersion to
            // be set by then.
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

            m_ONOFF = null;//初始化状态

            // A combo with no selection gets its first item. Each assignment raises that combo's
            // SelectionChanged handler, which updates its linked text box.
            if (com_InjectVelAmp.SelectedIndex == -1)
            { com_InjectVelAmp.SelectedIndex = 0; }
            if (Com_InjectFreq.SelectedIndex == -1)
            { Com_InjectFreq.SelectedIndex = 0; }
            if (com_InjectPosAmp.SelectedIndex == -1)
            { com_InjectPosAmp.SelectedIndex = 0; }
            if (Com_PosInjectFreq.SelectedIndex == -1)
            { Com_PosInjectFreq.SelectedIndex = 0; }

            ComboBoxIni();//根据语言设置改变combobox样式
            // At version 3100909 or lower, the factor input box and its labels are hidden.
            // Velffwfactor is also left out of the command list in that case.
            if (Convert.ToInt32(Parameter.softwareVersion.Substring(1, 7)) <= 3100909)
            {
                this.lab_Vel_FFWfactor.Visibility = Visibility.Hidden;
                this.txt_Vel_FFWfactor_input.Visibility = Visibility.Hidden;
                this.lab_Vel_FFWfactor_input_1.Visibility = Visibility.Hidden;
            }
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            // The input is cleared so that the sync handler recomputes it from the main box's
            // current text. The upload itself finishes later and asynchronously.
            txt_Vel_FFWfactor_input.Text = "";
            StartUploadingData();
            txt_Vel_FFWfactor_TextChanged(null, null);
            txt_Vel_FFWfactor_input.Foreground = Brushes.Black;
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Open popups are closed while DragMove runs and reopened when it returns after the
            // drag, so they are placed again next to the moved window.
            if ((pop_InjectFreqHz.IsOpen == true) && (pop_PosInjectFreqHz.IsOpen == false))
            {
                pop_InjectFreqHz.IsOpen = false;
                DragMove();
                pop_InjectFreqHz.IsOpen = true;
            }
            else if ((pop_PosInjectFreqHz.IsOpen == true) && (pop_InjectFreqHz.IsOpen == false))
            {
                pop_PosInjectFreqHz.IsOpen = false;
                DragMove();
                pop_PosInjectFreqHz.IsOpen = true;
            }
            else if ((pop_PosInjectFreqHz.IsOpen == true) && (pop_InjectFreqHz.IsOpen == true))
            {
                pop_InjectFreqHz.IsOpen = false;
                pop_PosInjectFreqHz.IsOpen = false;
                DragMove();
                pop_InjectFreqHz.IsOpen = true;
                pop_PosInjectFreqHz.IsOpen = true;
            }
            else
            {
                DragMove();
            }
        }
        private void txt_Resolution_SelectionChanged(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 注输出频率改变，中间文本框联动
        /// </summary>
        /// 输出的频率comboBox
        private void Com_InjectFreq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes 0 to 7 map to 500 through 100000. Writing txt_InjectFreq raises its handler,
            // which sets both Hz boxes and the position combo. For example, index 2 gives "2000",
            // then Hz "20" and position index 4.
            if (Com_InjectFreq.SelectedIndex == 0)
            {
                txt_InjectFreq.Text = "500";
            }
            if (Com_InjectFreq.SelectedIndex == 1)
            {
                txt_InjectFreq.Text = "1000";
            }
            if (Com_InjectFreq.SelectedIndex == 2)
            {
                txt_InjectFreq.Text = "2000";
            }
            if (Com_InjectFreq.SelectedIndex == 3)
            {
                txt_InjectFreq.Text = "5000";
            }
            if (Com_InjectFreq.SelectedIndex == 4)
            {
                txt_InjectFreq.Text = "10000";
            }
            if (Com_InjectFreq.SelectedIndex == 5)
            {
                txt_InjectFreq.Text = "20000";
            }
            if (Com_InjectFreq.SelectedIndex == 6)
            {
                txt_InjectFreq.Text = "50000";
            }
            if (Com_InjectFreq.SelectedIndex == 7)
            {
                txt_InjectFreq.Text = "100000";
            }
        }

        /// <summary>
        /// 注入速度幅值-下拉框
        /// </summary>
        private void com_InjectVelAmp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing happens while the resolution is empty. Non-numeric resolution text makes
            // int.Parse throw.
            if (txt_Resolution.Text != "")
            {
                // The three levels are 1, 2 and 4 times the resolution. For example, a resolution
                // of 1000 at index 2 gives 4000.
                if (com_InjectVelAmp.SelectedIndex == 0)
                {
                    txt_InjectVelAmp.Text = txt_Resolution.Text;
                }
                if (com_InjectVelAmp.SelectedIndex == 1)
                {
                    txt_InjectVelAmp.Text = (int.Parse(txt_Resolution.Text) * 2).ToString();
                }
                if (com_InjectVelAmp.SelectedIndex == 2)
                {
                    txt_InjectVelAmp.Text = (int.Parse(txt_Resolution.Text) * 4).ToString();
                }
            }
        }

      
        /// <summary>
        /// 14.10 注入频率同步变化
        /// </summary>
        private void txt_InjectFreq_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_InjectFreq.Text != "")
            {
                // Hz is the frequency divided by 100, so "2000" shows "20" in both Hz boxes.
                // Non-numeric text makes double.Parse throw.
                txt_InjectFreqHz.Text = ((double.Parse(txt_InjectFreq.Text)) / (100)).ToString();
                txt_PosInjectFreqHz.Text = ((double.Parse(txt_InjectFreq.Text)) / (100)).ToString();
            }
            // Known values select the matching item in each combo. 100 and 200 exist only in the
            // position combo, and 100000 only in the velocity combo. Selecting an index that is
            // already selected raises no SelectionChanged, which ends the round trip.
            if (txt_InjectFreq.Text == "100")
            {
                Com_PosInjectFreq.SelectedIndex = 0;
            }
            if (txt_InjectFreq.Text == "200")
            {
                Com_PosInjectFreq.SelectedIndex = 1;
            }
            if (txt_InjectFreq.Text == "500")
            {
                Com_InjectFreq.SelectedIndex = 0;
                Com_PosInjectFreq.SelectedIndex = 2;
            }
            if (txt_InjectFreq.Text == "1000")
            {
                Com_InjectFreq.SelectedIndex = 1;
                Com_PosInjectFreq.SelectedIndex = 3;
            }
            if (txt_InjectFreq.Text == "2000")
            {
                Com_InjectFreq.SelectedIndex = 2;
                Com_PosInjectFreq.SelectedIndex = 4;
            }
            if (txt_InjectFreq.Text == "5000")
            {
                Com_InjectFreq.SelectedIndex = 3;
                Com_PosInjectFreq.SelectedIndex = 5;
            }
            if (txt_InjectFreq.Text == "10000")
            {
                Com_InjectFreq.SelectedIndex = 4;
                Com_PosInjectFreq.SelectedIndex = 6;
            }
            if (txt_InjectFreq.Text == "20000")
            {
                Com_InjectFreq.SelectedIndex = 5;
                Com_PosInjectFreq.SelectedIndex = 7;
            }
            if (txt_InjectFreq.Text == "50000")
            {
                Com_InjectFreq.SelectedIndex = 6;
                Com_PosInjectFreq.SelectedIndex = 8;
            }
            if (txt_InjectFreq.Text == "100000")
            {
                Com_InjectFreq.SelectedIndex = 7;
            }
        }

        /// <summary>
        /// 延时控制模块
        /// </summary>
        public static Task Delay(double milliseconds)
        {
            // Returns a task completed by a one-shot System.Timers.Timer after the given
            // milliseconds. Completion happens on a thread-pool thread, and an interval of zero or
            // less makes the Interval setter throw.
            var tcs = new TaskCompletionSource<bool>();
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Elapsed += (obj, args) =>
            {
                tcs.TrySetResult(true);
            };
            timer.Interval = milliseconds;
            timer.AutoReset = false;
            timer.Start();
            return tcs.Task;
        }
        /// <summary>
        /// 注入电流：1、发下载命令；2、注入电流；3、注入状态
        /// </summary>
        private void btn_Injectcurrent_Click(object sender, RoutedEventArgs e)
        {
            // Removed so the encoder resolution is not part of the download.
            m_CommandsList.Remove("EncRes");
            // Only requests the motor-on query. The commands below go out without waiting for the
            // download to finish.
            StartDownloading();//下载

            // Replaces the field. The instance queried a line earlier keeps its handlers, so its
            // motor-on reply still reaches ServiceEndedEvent.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            // Sends inject point 1 and then motor on 1, for Axis or "A" when Axis is null.
            m_MotionGeneralServices.IssuedInjectPoint(Axis ?? "A", 1);
            m_MotionGeneralServices.IssuedMotorOn(Axis ?? "A", 1);
            
            // After 1000 ms, WaitCommand_ChangeInjectType runs once on a thread-pool thread.
            System.Timers.Timer t = new System.Timers.Timer(1000);
            t.Interval = 1000;
            t.Elapsed += new ElapsedEventHandler(WaitCommand_ChangeInjectType);//到达1秒后执行Elapsed事件
            t.AutoReset = false; //设置为一次执行
            t.Enabled = true;
            t.Start();
        }

        private void WaitCommand_ChangeInjectType(object sender, ElapsedEventArgs e)
        {
            // Reads only an int field and touches no controls, so it needs no dispatcher. Index 3
            // or 1 sends that inject type, and any other value sends nothing.
            if (Com_InjectVelType_Index == 3)
            {
                m_MotionGeneralServices.IssuedInjectTypet(Axis ?? "A", 3);
            }
            else if(Com_InjectVelType_Index == 1)
            {
                m_MotionGeneralServices.IssuedInjectTypet(Axis ?? "A", 1);
            }
        }

        /// <summary>
        /// 中间注入速度幅值与左侧频率联动
        /// </summary>
        private void txt_InjectVelAmp_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The reverse of the amplitude combo handler: it selects the level whose multiple
            // equals the text. With resolution 1000, "2000" selects index 1. Text matching no
            // level leaves the selection as is. With resolution 0 all three levels match, and
            // index 2 wins because it is checked last.
            if (txt_Resolution.Text != "")
            {
                if (txt_InjectVelAmp.Text == txt_Resolution.Text)
                {
                    com_InjectVelAmp.SelectedIndex = 0;
                }
                if (txt_InjectVelAmp.Text == (int.Parse(txt_Resolution.Text) * 2).ToString())
                {
                    com_InjectVelAmp.SelectedIndex = 1;
                }
                if (txt_InjectVelAmp.Text == (int.Parse(txt_Resolution.Text) * 4).ToString())
                {
                    com_InjectVelAmp.SelectedIndex = 2;
                }
            }
        }
        /// <summary>
        /// 弹窗文本限制  速度注入频率
        /// </summary>
        private void txt_InjectFreqHz_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Accepts digits with an optional fraction of up to two decimals. "12." and "12.5"
            // match, while "1.234", "-1" and ".5" do not.
            Regex re = new Regex("^\\d+(\\.\\d{0,2})?$");//只能输入数字和两位小数
            // Invalid, empty, or text of ten or more characters opens the popup, and an open popup
            // also blocks Apply.
            if ((re.IsMatch(txt_InjectFreqHz.Text)) && (txt_InjectFreqHz.Text != "") && (txt_InjectFreqHz.Text.Length < 10))//弹窗文字限制
            {
                txt_InjectFreqHz.SelectionStart = txt_InjectFreqHz.Text.Length;
                // The valid range is 0.01 to 8000 Hz. A valid value writes Hz times 100 into
                // txt_InjectFreq, so 12.5 becomes "1250". That value matches no combo item, so the
                // combos keep their selections.
                if ((Convert.ToDouble(txt_InjectFreqHz.Text) < 0.01) || (Convert.ToDouble(txt_InjectFreqHz.Text) > 8000))
                {
                    pop_InjectFreqHz.IsOpen = true;
                }
                else if ((Convert.ToDouble(txt_InjectFreqHz.Text) >= 0.01) && (Convert.ToDouble(txt_InjectFreqHz.Text) <= 8000))
                {
                    pop_InjectFreqHz.IsOpen = false;
                    txt_InjectFreq.Text = ((double.Parse(txt_InjectFreqHz.Text)) * (100)).ToString();
                }
            }
            else
            {
                pop_InjectFreqHz.IsOpen = true;
            }
        }
        /// <summary>
        /// 分辨率改变 左侧输入速度一栏下拉框
        /// </summary>
        private void txt_Resolution_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The velocity combo's level sets both amplitudes: index 0 gives the resolution and
            // res/20, index 1 gives 2×res and res/10, index 2 gives 4×res and res/5. Resolution
            // 1000 at index 1 gives 2000 and 100. Integer division truncates, so 30/20 is 1.
            if (txt_Resolution.Text != "")
            {
                if (com_InjectVelAmp.SelectedIndex == 0)
                {
                    txt_InjectVelAmp.Text = txt_Resolution.Text;
                    txt_InjectPosAmp.Text = (int.Parse(txt_Resolution.Text)/20).ToString();
                }
                if (com_InjectVelAmp.SelectedIndex == 1)
                {
                    txt_InjectVelAmp.Text = (int.Parse(txt_Resolution.Text) * 2).ToString();
                    txt_InjectPosAmp.Text = (int.Parse(txt_Resolution.Text) / 10).ToString();
                }
                if (com_InjectVelAmp.SelectedIndex == 2)
                {
                    txt_InjectVelAmp.Text = (int.Parse(txt_Resolution.Text) * 4).ToString();
                    txt_InjectPosAmp.Text = (int.Parse(txt_Resolution.Text) / 5).ToString();
                }
            }
        }
        /// <summary>
        /// 位置注入
        /// </summary>
        private void btn_InjectPosAmp_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the current injection, but with inject point 2 and an 800 ms wait
            // before the type is sent.
            m_CommandsList.Remove("EncRes");
            StartDownloading();//下载

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;

            m_MotionGeneralServices.IssuedInjectPoint(Axis ?? "A", 2);
            m_MotionGeneralServices.IssuedMotorOn(Axis ?? "A", 1);

            System.Timers.Timer t = new System.Timers.Timer(800);
            t.Interval = 800;
            t.Elapsed += new ElapsedEventHandler(WaitCommand_ChangeInjectType_1);
            t.AutoReset = false; //设置为一次执行
            t.Enabled = true;
            t.Start();
        }

        private void WaitCommand_ChangeInjectType_1(object sender, ElapsedEventArgs e)
        {
                // Unlike the velocity version, this sends the position type index whatever its
                // value, 3 by default or 1.
                m_MotionGeneralServices.IssuedInjectTypet(Axis ?? "A", Com_InjectPosType_Index);
        }

        /// <summary>
        /// 弹窗位置限制  速度注入频率
        /// </summary>
        private void txt_PosInjectFreqHz_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same validation as the velocity Hz box. Both boxes write the same txt_InjectFreq, so
            // the velocity and position tests share one frequency.
            Regex re = new Regex("^\\d+(\\.\\d{0,2})?$");       //只能输入数字和两位小数
            txt_PosInjectFreqHz.SelectionStart = txt_PosInjectFreqHz.Text.Length;//光标保持在文本后
            if ((re.IsMatch(txt_PosInjectFreqHz.Text)) && (txt_PosInjectFreqHz.Text != "") && (txt_PosInjectFreqHz.Text.Length < 10))//弹窗文字限制
            {
                if ((Convert.ToDouble(txt_PosInjectFreqHz.Text) < 0.01) || (Convert.ToDouble(txt_PosInjectFreqHz.Text) > 8000))
                {
                    pop_PosInjectFreqHz.IsOpen = true;
                }
                else if ((Convert.ToDouble(txt_PosInjectFreqHz.Text) >= 0.01) && (Convert.ToDouble(txt_PosInjectFreqHz.Text) <= 8000))
                {
                    pop_PosInjectFreqHz.IsOpen = false;
                    txt_InjectFreq.Text = ((double.Parse(txt_PosInjectFreqHz.Text)) * 100).ToString();
                }
            }
            else
            {
                pop_PosInjectFreqHz.IsOpen = true;
            }
        }

        /// <summary>
        /// 位置注入频率comboBox改变
        /// </summary>
        private void Com_PosInjectFreq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes 0 to 8 map to 100 through 50000. Index 0 gives "100" and Hz "1" and leaves
            // the velocity combo unchanged, because 100 has no item there.
            if (Com_PosInjectFreq.SelectedIndex == 0)
            {
                txt_InjectFreq.Text = "100";
            }
            if (Com_PosInjectFreq.SelectedIndex == 1)
            {
                txt_InjectFreq.Text = "200";
            }
            if (Com_PosInjectFreq.SelectedIndex == 2)
            {
                txt_InjectFreq.Text = "500";
            }
            if (Com_PosInjectFreq.SelectedIndex == 3)
            {
                txt_InjectFreq.Text = "1000";
            }
            if (Com_PosInjectFreq.SelectedIndex == 4)
            {
                txt_InjectFreq.Text = "2000";
            }
            if (Com_PosInjectFreq.SelectedIndex == 5)
            {
                txt_InjectFreq.Text = "5000";
            }
            if (Com_PosInjectFreq.SelectedIndex == 6)
            {
                txt_InjectFreq.Text = "10000";
            }
            if (Com_PosInjectFreq.SelectedIndex == 7)
            {
                txt_InjectFreq.Text = "20000";
            }
            if (Com_PosInjectFreq.SelectedIndex == 8)
            {
                txt_InjectFreq.Text = "50000";
            }
        }
        /// <summary>
        /// 位置注入与左侧位置联动
        /// </summary>
        private void txt_InjectPosAmp_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Selects the position level whose fraction of the resolution equals the text; with
            // 1000 these are 50, 100 and 200. When two fractions coincide, the later check wins.
            // With resolution 5, "0" selects index 1.
            if ((txt_InjectPosAmp.Text != "") && (txt_Resolution.Text != ""))
            {
                if (txt_InjectPosAmp.Text == (int.Parse(txt_Resolution.Text) / 20).ToString())
                {
                    com_InjectPosAmp.SelectedIndex = 0;
                }
                if (txt_InjectPosAmp.Text == (int.Parse(txt_Resolution.Text) / 10).ToString())
                {
                    com_InjectPosAmp.SelectedIndex = 1;
                }
                if (txt_InjectPosAmp.Text == (int.Parse(txt_Resolution.Text) / 5).ToString())
                {
                    com_InjectPosAmp.SelectedIndex = 2;
                }
            }
        }

        /// <summary>
        /// 位置注入中间栏与左侧位置注入联动
        /// </summary>
        private void com_InjectPosAmp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sets the position amplitude from the chosen level. Resolution 1000 at index 2 gives
            // 200.
            if (txt_Resolution.Text != "")
            {
                if (com_InjectPosAmp.SelectedIndex == 0)
                {
                    txt_InjectPosAmp.Text = (int.Parse(txt_Resolution.Text) / 20).ToString();
                }
                if (com_InjectPosAmp.SelectedIndex == 1)
                {
                    txt_InjectPosAmp.Text = (int.Parse(txt_Resolution.Text) / 10).ToString();
                }
                if (com_InjectPosAmp.SelectedIndex == 2)
                {
                    txt_InjectPosAmp.Text = (int.Parse(txt_Resolution.Text) / 5).ToString();
                }
            }
        }

        /// <summary>
        /// comboBox选择速度注入类型
        /// </summary>
        private void Com_InjectVelType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 sends inject type 3 and index 1 sends type 1. Any other index keeps the
            // previous code.
            if (Com_InjectVelType.SelectedIndex == 0)
            {
                Com_InjectVelType_Index = 3;
            }
            else if (Com_InjectVelType.SelectedIndex == 1)
            {
                Com_InjectVelType_Index = 1;
            }
        }

        /// <summary>
        /// comboBox选择位置注入类型
        /// </summary>
        private void Com_InjectPosType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Uses the same mapping as the velocity type: index 0 gives 3 and index 1 gives 1.
            if (Com_InjectPosType.SelectedIndex == 0)
            {
                Com_InjectPosType_Index = 3;
            }
            else if (Com_InjectPosType.SelectedIndex == 1)
            {
                Com_InjectPosType_Index = 1;
            }
        }

        /// <summary>
        /// Both default to 3, the code for index 0, so a type is set before any selection event.
        /// </summary>
        private int Com_InjectVelType_Index = 3;
        private int Com_InjectPosType_Index = 3;

        Brush m_Brush;
        /// <summary>
        /// The constructor replaces this with the velocity button's border brush. That cast throws
        /// if the border is not a SolidColorBrush.
        /// </summary>
        SolidColorBrush m_SolidColorBrush = new SolidColorBrush();
        private void BTN_VelocityFilters_Click(object sender, RoutedEventArgs e)
        {
            // Restores the other button's saved look and highlights this one, then shows only the
            // matching filter view.
            BTN_PositionFilters.BorderBrush = m_SolidColorBrush;
            BTN_PositionFilters.Background = this.m_Brush;
            BTN_VelocityFilters.BorderBrush = new SolidColorBrush(Colors.RoyalBlue);
            BTN_VelocityFilters.Background = new SolidColorBrush(Colors.WhiteSmoke);
            this.Velocity_Filters.Visibility = System.Windows.Visibility.Visible;
            this.Position_Filters.Visibility = System.Windows.Visibility.Hidden;
        }

        private void BTN_PositionFilters_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors BTN_VelocityFilters_Click for the position view.
            BTN_VelocityFilters.BorderBrush = m_SolidColorBrush;
            BTN_VelocityFilters.Background = this.m_Brush;
            BTN_PositionFilters.BorderBrush = new SolidColorBrush(Colors.RoyalBlue);
            BTN_PositionFilters.Background = new SolidColorBrush(Colors.WhiteSmoke);
            this.Position_Filters.Visibility = System.Windows.Visibility.Visible;
            this.Velocity_Filters.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 文本框输入限制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Only the first change in the event is examined.
            TextChange[] tc = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(tc, 0);
            int offset = tc[0].Offset;
            if (tc[0].AddedLength > 0)
            {
                double num = 0.0;
                // Rejects an insertion that leaves the whole text unparsable as a double, removes
                // it and puts the caret back at the insertion point. "12" plus "a" becomes "12a"
                // and returns to "12". The removal re-enters with nothing added, so the handler
                // does not loop. A lone "-" also fails, so a negative sign cannot be typed first.
                if (!Double.TryParse(tb.Text, out num))
                {
                    tb.Text = tb.Text.Remove(offset, tc[0].AddedLength);
                    tb.Select(offset, 0);
                }
            }
        }
       
        #region 启动窗口不接收数字之外的数据
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any input containing a non-digit is marked handled and dropped, so "." and "-"
            // cannot be typed into boxes using this handler.
            Regex re1 = new Regex("[^0-9]+");
            e.Handled = re1.IsMatch(e.Text);

        }
        #endregion

        private void ServoTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
           
        }

        private void Velocity_Filters_Loaded(object sender, RoutedEventArgs e)
        {
          
        }

        /// <summary>
        /// 控件层级提升
        /// </summary>
        /// <param name="element"></param>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;
            // Only children of a Canvas are raised; any other parent leaves the element unchanged.
            Canvas parent = element.Parent as Canvas;//控件父级
            if (parent == null)
                return;
            // Siblings at Z 0 and 3 put the element at 4. With no siblings, Max on the empty
            // sequence throws.
            int maxZ = parent.Children.OfType<UIElement>().Where(x => x != element).Select(x => Panel.GetZIndex(x)).Max();//获取最大层级
            Panel.SetZIndex(element, maxZ + 1);//控件层级提升
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// 根据语言设置改变combobox样式
        /// </summary>
        private void ComboBoxIni()
        {
            // Both amplitude combos share one list of three levels, matching the three indexes the
            // amplitude handlers use. A false style gives Chinese labels and true gives English.
            if (Parameter.comboboxStyle == false)
            {
                List<string> s = new List<string>();
                s.Clear();
                s.Add("低");
                s.Add("中");
                s.Add("高");
                this.com_InjectVelAmp.ItemsSource = s;
                this.com_InjectPosAmp.ItemsSource = s;
            }
            else
            {
                List<string> s = new List<string>();
                s.Clear();
                s.Add("Low");
                s.Add("Medium");
                s.Add("High");
                this.com_InjectVelAmp.ItemsSource = s;
                this.com_InjectPosAmp.ItemsSource = s;
            }
        }

        /// <summary>
        /// 速度主界面与小界面同步
        /// </summary>
        private void txt_Vel_FFWfactor_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Keeps the input equal to the main value divided by 163.84, rounded by
                // Convert.ToInt32. A main value of 16384 gives 100. Values within 0.5 already
                // agree: main 1638 with input 10 gives 1638.4, which differs by 0.4, so nothing
                // changes.
                if ((txt_Vel_FFWfactor.Text != "") && (txt_Vel_FFWfactor_input.Text != ""))
                {
                    try
                    {
                        double a = Convert.ToDouble(this.txt_Vel_FFWfactor.Text);
                        double b = Convert.ToDouble(this.txt_Vel_FFWfactor_input.Text);
                        if (Math.Abs(a - (b * 163.84)) < 0.5)
                        {

                        }
                        else
                        {
                            // The flag stops the input handler from writing back. Without it, a
                            // loaded 1640 would give input 10, and the reverse step would then
                            // replace 1640 with 1638.
                            m_IsSyncingFFWfactor = true;
                            try { this.txt_Vel_FFWfactor_input.Text = Convert.ToInt32((Convert.ToDouble(this.txt_Vel_FFWfactor.Text)) / 163.84).ToString("D"); }
                            finally { m_IsSyncingFFWfactor = false; }
                        }
                    }
                    catch { }
                }
                else
                {
                    m_IsSyncingFFWfactor = true;
                    try { this.txt_Vel_FFWfactor_input.Text = Convert.ToInt32((Convert.ToDouble(this.txt_Vel_FFWfactor.Text)) / 163.84).ToString("D"); }
                    finally { m_IsSyncingFFWfactor = false; }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// True only while the main-box handler is writing the input box.
        /// </summary>
        private bool m_IsSyncingFFWfactor;
        private void txt_Vel_FFWfactor_input_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Ignores changes made by the main-box handler itself.
            if (m_IsSyncingFFWfactor)
                return;
            try
            {
                // Does nothing while either box is empty, so clearing the input never clears the
                // main value.
                if ((txt_Vel_FFWfactor.Text != "") && (txt_Vel_FFWfactor_input.Text != ""))
                {
                    try
                    {
                        double a = Convert.ToDouble(this.txt_Vel_FFWfactor.Text);
                        double b = Convert.ToDouble(this.txt_Vel_FFWfactor_input.Text);
                        if (Math.Abs(a - (b * 163.84)) < 0.5)
                        {

                        }
                        else
                        {
                            // Writes the input times 163.84 into the main box, rounded, so 10
                            // becomes 1638. The main-box handler then finds the two boxes within
                            // 0.5 and stops.
                            this.txt_Vel_FFWfactor.Text = Convert.ToInt32((Convert.ToDouble(this.txt_Vel_FFWfactor_input.Text)) * 163.84).ToString();
                        }
                    }
                    catch { }
                }
            }
            catch
            { }
        }
    }
}
