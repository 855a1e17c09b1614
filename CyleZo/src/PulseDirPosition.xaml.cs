/*
 * Presents a window for reading and writing an axis's pulse/direction settings: the PDPos, PDFact,
 * PDFactDen, MotionMode and Debugdata[8] commands. Connect builds a list of these commands and a
 * map from each to its control, then hands both to DataControlsUploader, which fills the controls.
 * Apply writes values through MotionGeneralServices and then reads them back. While a transfer
 * runs, the window and the exit image are disabled. They are re-enabled when an upload ends, a
 * download ends or an error is reported, and each of these cases raises the matching public event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using LanleRia;
using PriveVel;
using BelviVo;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Media.Animation;

namespace CyleZo
{
    /// <summary>
    /// PulseDirPosition.xaml 的交互逻辑
    /// </summary>
    public partial class PulseDirPosition : Window
    {
        /// <summary>
        /// Raised after DataControlsDownloader finishes, passing on the downloader's sender and
        /// arguments unchanged.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;

        public event SimpleEvent UploadEndedEvent;

        /// <summary>
        /// Raised after any error from the uploader, the services object or a downloader, once the
        /// window has been re-enabled.
        /// </summary>
        public event SimpleEvent ErrorEvent;
        private string m_Axis;
        private bool m_IsCanExitTool;


        /// <summary>
        /// Guards Connect so the command tables are built and an upload started only once per
        /// connection; Window_Loaded_1 clears it before calling Connect.
        /// </summary>
        private bool m_IsConnected;
        private MotionGeneralServices m_MotionGeneralServices;
        private DataControlsUploader m_DataControlsUploader;

        private List<string> m_CommandsList; // 与界面所有控件关联的轴命令的列表。
        private Dictionary<string, Control> m_CommandStringToControl; // 命令字符串和对应控件的缓存。
        /// <summary>
        /// Holds the most recently constructed window; the constructor overwrites it each time.
        /// </summary>
        public static PulseDirPosition instance;
        /// <summary>
        /// Starts as "first", is set to null when the window loads and to "Close" when it closes.
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Wires the uploader and services events but leaves the window disabled; the command
        /// tables are built later in Connect, so uploads need Connect to have succeeded first.
        /// </summary>
        public PulseDirPosition()
        {
            InitializeComponent();
            instance = this;
            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;

        }



        /// <summary>
        /// Passes the same five command names that InitCommandStringToControl maps, each to
        /// RetrieveData.CommandsListVision together with the list being filled.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("PDPos", commandsList);
            RetrieveData.CommandsListVision("PDFact", commandsList);
            RetrieveData.CommandsListVision("PDFactDen", commandsList);
            RetrieveData.CommandsListVision("MotionMode", commandsList);
            RetrieveData.CommandsListVision("Debugdata[8]", commandsList);
        }

        /// <summary>
        /// Colours an edited field royal blue as a visual mark; Tab and LeftShift are ignored so
        /// moving focus does not mark a field, and ErrorEventHandler later turns rejected fields
        /// red.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control textBox = sender as Control;
            if (textBox == null)
            {
                return;
            }
            textBox.Foreground = Brushes.RoyalBlue;
        }

        /// <summary>
        /// Debugdata[8] is bound to the direction combo box and MotionMode to txt_motionmode, whose
        /// text in turn drives CK_Mode.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("PDPos", txt_PDPos, commandStringToControl);
            RetrieveData.CommandsDictVision("PDFact", txt_PDFact, commandStringToControl);
            RetrieveData.CommandsDictVision("PDFactDen", txt_PDFactDen, commandStringToControl);
            RetrieveData.CommandsDictVision("MotionMode", txt_motionmode, commandStringToControl);
            RetrieveData.CommandsDictVision("Debugdata[8]", Cbox_pulse_Direction, commandStringToControl);

        }

        /// <summary>
        /// If no connection exists at the current index, the window stays disabled and
        /// m_IsConnected stays false, so a later call can retry; otherwise StartUploadingData
        /// disables it again until the upload ends.
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected)
                return;

            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
                return;

            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;
            StartUploadingData();

        }

        private void textMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        private void ClosePreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Uses Dispatcher.Invoke so it can be called from a non-UI thread; it blocks until the
        /// position box has been set from entry 3 of Parameter.drPageList.
        /// </summary>
        public void getData()
        {

            this.Dispatcher.Invoke(new Action(() =>
            {
                this.txt_PDPos.Text = Parameter.drPageList[3];
            }));

        }

        /// <summary>
        /// Clears m_IsConnected so Connect runs again, then fills the combo box with two entries
        /// whose indexes are the values written to Debugdata[8]; Parameter.comboboxStyle false
        /// selects the Chinese labels.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // 连接是否处于建立状态初始化。
            m_IsConnected = false;
            m_ONOFF = null;
            this.Connect();
            // Clearing first keeps item indexes 0 and 1 aligned with the values 0 and 1 sent by
            // SetDebug8.
            this.Cbox_pulse_Direction.Items.Clear();
            if (Parameter.comboboxStyle == false)
            {
                this.Cbox_pulse_Direction.Items.Add("0：脉冲+方向 正逻辑");
                this.Cbox_pulse_Direction.Items.Add("1：脉冲+方向 负逻辑");
            }
            else
            {
                this.Cbox_pulse_Direction.Items.Add("0: Pulse-Positive Direction Logic");
                this.Cbox_pulse_Direction.Items.Add("1: Pulse-Direction Inverse Logic");
            }
            m_ONOFF = null;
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
            m_IsConnected = false;
        }

        /// <summary>
        /// The close is not cancelled; RetrieveData.m_PDClose runs first, then the flag is marked
        /// "Close".
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            RetrieveData.m_PDClose();
            m_ONOFF = "Close";
        }

        /// <summary>
        /// Only queries the motor-on state; the reply reaches ServiceEndedEvent, which starts the
        /// actual download.
        /// </summary>
        private void StartDownloading()
        {
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

        /// <summary>
        /// Writes MotionMode 4 when CK_Mode is checked and 0 otherwise, then the combo index as
        /// Debugdata[8] (-1 if nothing is selected), always on axis "A". Non-numeric factor text
        /// such as "abc" makes Convert.ToInt32 throw FormatException, which is shown in a message
        /// box; if PDFact fails, PDFactDen is not sent.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            if (CK_Mode.IsChecked == true)
            {
                m_MotionGeneralServices.SetMotionMode("A", 4);
            }
            else
            {
                m_MotionGeneralServices.SetMotionMode("A", 0);
            }

            m_MotionGeneralServices.SetDebug8("A", Cbox_pulse_Direction.SelectedIndex);
            try
            {
                m_MotionGeneralServices.SetPDFact("A", Convert.ToInt32(txt_PDFact.Text));
                m_MotionGeneralServices.SetPDFactDen("A", Convert.ToInt32(txt_PDFactDen.Text));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Reads back whether or not the writes succeeded; null arguments are fine because
            // btn_Read_Click ignores them.
            btn_Read_Click(null, null);
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            this.StartUploadingData();
        }

        /// <summary>
        /// Disables the UI synchronously on the dispatcher before starting; a null or empty Axis
        /// falls back to "A". UploadEndedEventHandler or ErrorEventHandler re-enables it.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }));
            string axis = Axis;
            if (axis == null || axis == "")
                axis = "A";
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// Reacts only to a MotorOn query reply, so any sent message containing "=" is ignored.
        /// Each reply creates a fresh downloader with its own handlers, which writes the controls'
        /// values when the reply contains "0" or "1".
        /// </summary>
        private void ServiceEndedEvent(Object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && (!e.MessageSend.Contains("=")))
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));
                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                downloader.ErrorEvent += ErrorEventHandler;
                string axis = Axis;
                if (axis == null || axis == "")
                    axis = "A";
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
        /// Re-enables the window, then immediately uploads to refresh the controls from the
        /// controller; this disables the window again until that upload ends.
        /// </summary>
        private void DownloadEndedEventHandler(Object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
                StartUploadingData();
            }));
            m_IsCanExitTool = true;
            if (DownloadEndedEvent != null)
                DownloadEndedEvent(sender, e);
        }

        /// <summary>
        /// Unlike DownloadEndedEvent, this is raised with the window as sender and new empty
        /// arguments.
        /// </summary>
        private void UploadEndedEventHandler(Object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
        }

        private void ErrorEventHandler(Object sender, FenreRelSimpleEventArgs e)
        {

            // 如果是绝对运动或相对运动出现指令错误。
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {

                // For example, the message "APDPos=10" gives index 6, and Substring(1, 5) yields
                // "PDPos". The first character is skipped and everything before "=" is taken as
                // the command name.
                int idx_1 = e.Message.IndexOf("=");
                if (idx_1 < 0)
                    return;
                string commandString = e.Message.Substring(1, idx_1 - 1);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    switch (commandString)
                    {
                        case "PDPos":
                            txt_PDPos.Foreground = Brushes.Red;
                            break;
                        case "PDFact":
                            txt_PDFact.Foreground = Brushes.Red;
                            break;
                        case "PDFactDen":
                            txt_PDFactDen.Foreground = Brushes.Red;
                            break;
                    }
                }));
            }

            // Runs for every error, so a failed transfer never leaves the window disabled.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            if (ErrorEvent != null)
                ErrorEvent(this, new FenreRelSimpleEventArgs());
        }


        /// <summary>
        /// The setter ignores null or empty values and keeps the previous axis; while it is still
        /// null, transfers use "A".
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
                    return;
                m_Axis = value;
            }
        }
        /// <summary>
        /// Raises the button one above its highest Canvas sibling; for example, siblings with
        /// ZIndex 0 and 3 put it at 4. Buttons not directly inside a Canvas are left unchanged.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;
            var panel = element.Parent as Canvas;
            if (panel == null) return;
            var maxZ = panel.Children.OfType<UIElement>()
              .Where(x => x != element)
              .Select(x => Canvas.GetZIndex(x))
              .Max();
            Canvas.SetZIndex(element, maxZ + 1);
        }
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Keeps CK_Mode in step with uploaded MotionMode: only the exact text "4" checks it, and
        /// any other text, including empty, unchecks it.
        /// </summary>
        private void txt_motionmode_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_motionmode.Text == "4")
            {
                CK_Mode.IsChecked = true;
            }
            else
            {
                CK_Mode.IsChecked = false;
            }
        }

        /// <summary>
        /// Selects the direction entry matching typed digits; text that does not parse as an
        /// integer leaves the selection unchanged.
        /// </summary>
        private void tbox_Pulse_TextChanged(object sender, TextChangedEventArgs e)
        {
            int index;
            if (int.TryParse(tbox_Pulse.Text, out index))
                Cbox_pulse_Direction.SelectedIndex = index;
        }

        /// <summary>
        /// Sends MotorOn before Begin, both on axis "A".
        /// </summary>
        private void btn_Start_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.MotorOn("A");
            m_MotionGeneralServices.Begin("A");
        }
    }
}
