/*
 * Provides a window for reading and writing one axis's set of twelve controller parameters. The
 * window also shows a numeric status code as text. Connect must run first: it builds the
 * command-name list and the name-to-control map, and every later upload and download uses both.
 * Reading goes through a reused DataControlsUploader. Apply does not write directly: it sends a
 * MotorOn query, and only the reply in ServiceEndedEvent starts a fresh DataControlsDownloader.
 * When that download ends, the values are read back again. IsEnabled is turned off while an
 * operation runs and on again when it ends or fails.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LanleRia;
using PriveVel;
using BelviVo;
using Label = System.Windows.Controls.Label;
using Shapes = System.Windows.Shapes;
using TextBox = System.Windows.Controls.TextBox;
using MessageBox = System.Windows.MessageBox;
using Control = System.Windows.Controls.Control;
using Button = System.Windows.Controls.Button;
using Image = System.Windows.Controls.Image;
using ComboBox = System.Windows.Controls.ComboBox;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using TextChangedEventArgs = System.Windows.Controls.TextChangedEventArgs;
namespace CyleZo
{
    /// <summary>
    /// Interaction logic for Screw.xaml
    /// </summary>
    public partial class ScrewConfigure : Window
    {

        /// <summary>
        /// Raised after the uploader finishes, once the UI thread has copied the speed values into
        /// the visible boxes.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        /// <summary>
        /// Raised after the downloader finishes, passing on the downloader's own sender and event
        /// arguments unchanged.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;
        /// <summary>
        /// Raised for any error from the uploader, the downloader or the motion services, always
        /// with new empty arguments.
        /// </summary>
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Makes repeated Connect calls do nothing; ThisClose clears it so the next Connect
        /// rebuilds everything.
        /// </summary>
        private bool m_IsConnected;
        private string m_Axis;

        /// <summary>
        /// Cleared when a field is typed into and set again when an upload or download finishes.
        /// </summary>
        private bool m_IsCanExitTool;

        /// <summary>
        /// A single uploader is reused for every read; its handlers are attached once, in the
        /// constructor.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;


        /// <summary>
        /// Sends the MotorOn query that comes before each download; the reply arrives in
        /// ServiceEndedEvent.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;

        /// <summary>
        /// Holds the twelve command names, in order, for the uploader and downloader; it stays null
        /// until Connect runs.
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// The three speed commands map to the hidden *_value boxes rather than the visible ones,
        /// and CurrLimMode maps to the combo box.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;

        /// <summary>
        /// Starts as "first", becomes null when the window loads and "Close" when it starts
        /// closing; other code can read it.
        /// </summary>
        public string m_ONOFF = "first";

        public ScrewConfigure()
        {
            InitializeComponent();

            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            // The window stays disabled until Connect finds a live connection.
            IsEnabled = false;

            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;
        }

        /// <summary>
        /// Passes each of the twelve names to RetrieveData.CommandsListVision, in the same order
        /// used by InitCommandStringToControl.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("VelRPMLimRev", commandsList);
            RetrieveData.CommandsListVision("TargetVelRPM", commandsList);
            RetrieveData.CommandsListVision("CurMarkThrhd", commandsList);
            RetrieveData.CommandsListVision("CurDecThrhd", commandsList);
            RetrieveData.CommandsListVision("VelDecRPM", commandsList);
            RetrieveData.CommandsListVision("CurLimLS", commandsList);
            RetrieveData.CommandsListVision("StopTorque", commandsList);
            RetrieveData.CommandsListVision("TorqRateK", commandsList);
            RetrieveData.CommandsListVision("HoldTime", commandsList);
            RetrieveData.CommandsListVision("PosRndLimFwd", commandsList);
            RetrieveData.CommandsListVision("PosRndLimRev", commandsList);
            RetrieveData.CommandsListVision("CurrLimMode", commandsList);
        }

        /// <summary>
        /// Each name is paired with the control that shows its value, so uploads fill these
        /// controls and downloads read from them.
        /// </summary>
        private void InitCommandStringToControl(
            out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("VelRPMLimRev", txt_VelRPMLimRev_value, commandStringToControl);
            RetrieveData.CommandsDictVision("TargetVelRPM", txt_TargetVelRPM_value, commandStringToControl);
            RetrieveData.CommandsDictVision("CurMarkThrhd", txt_CurMarkThrhd, commandStringToControl);
            RetrieveData.CommandsDictVision("CurDecThrhd", txt_CurDecThrhd, commandStringToControl);
            RetrieveData.CommandsDictVision("VelDecRPM", txt_VelDecRPM_value, commandStringToControl);
            RetrieveData.CommandsDictVision("CurLimLS", txt_CurLimLS, commandStringToControl);
            RetrieveData.CommandsDictVision("StopTorque", txt_StopTorque, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqRateK", txt_TorqRateK, commandStringToControl);
            RetrieveData.CommandsDictVision("HoldTime", txt_HoldTime, commandStringToControl);
            RetrieveData.CommandsDictVision("PosRndLimFwd", txt_PosRndLimFwd, commandStringToControl);
            RetrieveData.CommandsDictVision("PosRndLimRev", txt_PosRndLimRev, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrLimMode", Combo_CurrLimMode, commandStringToControl);
        }

        /// <summary>
        /// Returns early once connected. Otherwise it rebuilds the list and map before checking for
        /// a connection at the current index. With no connection, the window stays disabled and
        /// m_IsConnected stays false, so a later call tries again.
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected)
            {
                return;
            }
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            if (FenreRelConnHandlerList.Instance
                    .GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;
            // The read of the parameters is started before the status request.
            StartUploadingData();

            RetrieveData.m_Status.GetScrewStat();//读取电批当前状态

        }

        /// <summary>
        /// Disables the window through Dispatcher.Invoke, so it can be called from a non-UI thread.
        /// It then hands the shared list and map to the uploader.
        /// </summary>
        private void StartUploadingData()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }));

            string axis = Axis;
            // m_Axis is null until Axis is set, so reads fall back to axis "A".
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(
                m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// Tab and LeftShift are ignored so moving between fields does not mark them. Any other key
        /// turns the field blue as edited.
        /// </summary>
        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control tb = sender as Control;
            if (tb == null)
            {
                return;
            }
            tb.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }

        /// <summary>
        /// The three speed fields are shown in units ten times larger than the raw values kept in
        /// the hidden *_value boxes, which are the controls actually mapped to those commands.
        /// Typing 150 writes 1500. If any of the three boxes is empty or not an integer, nothing is
        /// changed and nothing is downloaded.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            //写入电批扭矩、速度等相关值
            int velRPMLimRev, targetVelRPM, velDecRPM;
            if (!int.TryParse(txt_VelRPMLimRev.Text, out velRPMLimRev)
                || !int.TryParse(txt_TargetVelRPM.Text, out targetVelRPM)
                || !int.TryParse(txt_VelDecRPM.Text, out velDecRPM))
            {
                return;
            }
            txt_VelRPMLimRev_value.Text = (velRPMLimRev * 10).ToString();
            txt_VelRPMLimRev.Foreground = Brushes.Black;
            txt_TargetVelRPM_value.Text = (targetVelRPM * 10).ToString();
            txt_TargetVelRPM.Foreground = Brushes.Black;
            txt_VelDecRPM_value.Text = (velDecRPM * 10).ToString();
            txt_VelDecRPM.Foreground = Brushes.Black;
            // Apply always switches CurrLimMode to the combo box's fourth item before writing,
            // whatever was selected.
            Combo_CurrLimMode.SelectedIndex = 3;
            // This only sends the MotorOn query; the actual write starts in ServiceEndedEvent when
            // the reply arrives.
            StartDownloading();
        }

        private void StartDownloading()
        {
            // Axis is passed as it stands, without the "A" fallback used by the upload and
            // download paths.
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        /// <summary>
        /// Marks a changed combo box blue, except a combo box with exactly one item, which is left
        /// as it is.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Control cb = sender as Control;
            if (cb == null)
            {
                return;
            }
            if (cb is ComboBox && ((ComboBox)cb).Items.Count == 1)
            {
                return;
            }
            cb.Foreground = Brushes.RoyalBlue;
        }

        /// <summary>
        /// Invoke blocks until the UI thread has re-enabled the window and converted the raw
        /// speeds. Integer division truncates, so a raw 1505 shows as 150. int.Parse throws if a
        /// value box holds no integer, for example when it is empty.
        /// </summary>
        private void UploadEndedEventHandler(
            object sender, FenreRelSimpleEventArgs e)
        {

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
                txt_VelRPMLimRev.Text = (int.Parse(txt_VelRPMLimRev_value.Text) / 10).ToString();
                txt_TargetVelRPM.Text = (int.Parse(txt_TargetVelRPM_value.Text) / 10).ToString();
                txt_VelDecRPM.Text = (int.Parse(txt_VelDecRPM_value.Text) / 10).ToString();
            }));

            m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Re-enables the window and then starts a read-back at once, which disables it again until
        /// the upload ends. The boxes then show what the controller holds after the write.
        /// </summary>
        private void DownloadEndedEventHandler(
            object sender, FenreRelSimpleEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                    StartUploadingData();
                }));
            m_IsCanExitTool = true;
            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// Handles errors from the uploader, the downloader and the motion services. A field is
        /// marked red only for errors from the two point-to-point move senders whose message
        /// contains "=". CurrLimMode has no case, so it is never marked. Every error re-enables the
        /// window and raises ErrorEvent.
        /// </summary>
        private void ErrorEventHandler(
            object sender, FenreRelSimpleEventArgs e)
        {
            if ((sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
                && e.Message.IndexOf(@"=") >= 0)
            {
                // The name is taken from the second character up to "=", so "xHoldTime=5" gives
                // "HoldTime". Without an "=", no field is marked.
                int index = e.Message.IndexOf(@"=");
                if (index < 0)
                {
                    return;
                }
                string message = e.Message.Substring(1, index - 1);
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    switch (message)
                    {
                        case "VelRPMLimRev":
                            txt_VelRPMLimRev.Foreground = Brushes.Red;
                            break;
                        case "TargetVelRPM":
                            txt_TargetVelRPM.Foreground = Brushes.Red;
                            break;
                        case "CurMarkThrhd":
                            txt_CurMarkThrhd.Foreground = Brushes.Red;
                            break;
                        case "CurDecThrhd":
                            txt_CurDecThrhd.Foreground = Brushes.Red;
                            break;
                        case "VelDecRPM":
                            txt_VelDecRPM.Foreground = Brushes.Red;
                            break;
                        case "CurLimLS":
                            txt_CurLimLS.Foreground = Brushes.Red;
                            break;
                        case "StopTorque":
                            txt_StopTorque.Foreground = Brushes.Red;
                            break;
                        case "TorqRateK":
                            txt_TorqRateK.Foreground = Brushes.Red;
                            break;
                        case "HoldTime":
                            txt_HoldTime.Foreground = Brushes.Red;
                            break;
                        case "PosRndLimFwd":
                            txt_PosRndLimFwd.Foreground = Brushes.Red;
                            break;
                        case "PosRndLimRev":
                            txt_PosRndLimRev.Foreground = Brushes.Red;
                            break;
                        default:
                            break;
                    }
                }));
            }


            // Runs for every error, so a failed read or write leaves the window usable again.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Only a MotorOn query without "=" gets here, so a MotorOn assignment does not trigger a
        /// download. Each query that gets through creates a new downloader with its own handlers.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains(@"MotorOn") && !e.MessageSend.Contains(@"="))
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // The window stays disabled from here until the download ends or fails.
                    IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));
                DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                dataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string axis = Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }

                // A reply containing "0" or "1" starts the same download; for example, a reply of
                // "1" writes all twelve mapped controls. A reply containing neither starts
                // nothing, and the window stays disabled.
                if (e.MessageFromController.Contains(@"0"))
                {
                    dataControlsDownloader.StartDownloading(
                        m_CommandsList, m_CommandStringToControl, axis);
                    return;
                }

                if (e.MessageFromController.Contains(@"1"))
                {
                    dataControlsDownloader.StartDownloading(
                        m_CommandsList, m_CommandStringToControl, axis);
                }
            }
        }

        /// <summary>
        /// Marks the window as loaded by clearing the "first" value.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ONOFF = null;
        }

        /// <summary>
        /// Sets the closing marker before notifying RetrieveData, so the marker is already set
        /// during that call.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.ScrewConfigureClose();
        }

        /// <summary>
        /// Lets the window be dragged by the element wired to this handler.
        /// </summary>
        private void textMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Uses the preview mouse-down event so closing happens before child elements handle the
        /// click.
        /// </summary>
        private void ClosePreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ThisClose();
        }

        /// <summary>
        /// Clears the connected flag before closing, so a later Connect on this instance rebuilds
        /// the list and map.
        /// </summary>
        public void ThisClose()
        {
            m_IsConnected = false;
            Close();
        }

        /// <summary>
        /// The setter ignores null and empty values, so once an axis is set it can only be
        /// replaced, never cleared.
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
        /// Turns the status code in the hidden text box into a description in the label. Only 0 to
        /// 5, 16, 32, 48 to 50 and 64 have texts; any other text, including an empty one, leaves
        /// the previous label content.
        /// </summary>
        private void txt_ScrewStat_TextChanged(object sender, TextChangedEventArgs e)
        {
            switch (txt_ScrewStat.Text)
            {
                case "0":
                    label_ScrewStat.Content = "准备完成，等待指令";
                    break;
                case "1":
                    label_ScrewStat.Content = "报错状态";
                    break;
                case "2":
                    label_ScrewStat.Content = "收到重启指令";
                    break;
                case "3":
                    label_ScrewStat.Content = "收到清错指令并重启";
                    break;
                case "4":
                    label_ScrewStat.Content = "收到反转指令";
                    break;
                case "5":
                    label_ScrewStat.Content = "反转中";
                    break;
                case "16":
                    label_ScrewStat.Content = "启动速度运行中";
                    break;
                case "32":
                    label_ScrewStat.Content = "初扭速度运行中";
                    break;
                case "48":
                    label_ScrewStat.Content = "终扭速度运行中，施加一段力矩";
                    break;
                case "49":
                    label_ScrewStat.Content = "完成施加力矩，释放并检测行程";
                    break;
                case "50":
                    label_ScrewStat.Content = "施加二段力矩";
                    break;
                case "64":
                    label_ScrewStat.Content = "成功扭入";
                    break;
                default:
                    break;
            }
        }
    }
}
