/*
 * A WPF window that shows a drive's stall-protection and current-limit settings and writes them
 * back. Connect builds the command list and the command-to-control map, then starts a read through
 * DataControlsUploader. When the read ends, UploadEndedEventHandler shows StuckCurr and
 * SoftStuckCurr as percentages of ContCL. Apply turns those percentages back into absolute values
 * and requests MotorOn. The MotorOn reply arrives in ServiceEndedEvent, which starts a
 * DataControlsDownloader, and 100 ms after the write ends the values are read again. The window
 * stays disabled while a transfer runs, and every handler changes controls through the Dispatcher
 * because the events can arrive off the UI thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;

using BelviVo;
using LanleRia;
using VelraZo;
using PriveVel;

namespace CyleZo
{
    public partial class Stall : Window
    {
        #region private field
        /// <summary>
        /// Set to false when the user edits a control, and back to true after a read, a write, an
        /// error or a disconnect, so it tracks whether there are edits that have not been sent.
        /// </summary>
        private bool m_IsCanExitTool;
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Only changed through the Axis setter, which ignores null and empty values, so once set
        /// it cannot be cleared; readers fall back to "A" while it is unset.
        /// </summary>
        private string m_Axis;
        private bool m_IsConnected;
        private DataControlsUploader m_DataControlsUploader;
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// Counts reads since the last Connect, Read or Apply. The SoftStuckCurr box is converted
        /// to a percent only on the first read, so a value that is already a percent is not
        /// converted a second time.
        /// </summary>
        private int lockNum;
        private bool lockStatus = false;
        /// <summary>
        /// Holds the SoftStuckCurr percentage from the most recent conversion.
        /// </summary>
        private double softstuckcrr = 0;
        #endregion private field
        #region ctor
        public Stall()
        {
            InitializeComponent();

            // True at start, since nothing has been edited yet.
            m_IsCanExitTool = true;

            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent +=
                new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent +=
                new SimpleEvent(ErrorEventHandler);

            // The window stays disabled until Connect finds a live connection.
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_IsConnected = false;


        }
        #endregion ctor

        #region public method
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        public void Connect()
        {
            // Repeated calls while connected do nothing, so the command list and the control map
            // are built only once for each connection.
            if (m_IsConnected)
            {
                return;
            }

            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;            
            // With no current connection the method returns with the window still disabled and
            // m_IsConnected false, so a later call tries again.
            if (FenreRelConnHandlerList.Instance.GetConnection
                (FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;

            m_IsConnected = true;

            // Resetting the counter lets the first read after connecting convert SoftStuckCurr
            // into a percent.
            lockNum = 0;
            // StartUploadingData disables the window again until UploadEndedEventHandler
            // re-enables it.
            StartUploadingData();
        }

        public void Disconnect(bool isCommunicationError = false)
        {


            // Blanks every mapped control, so values from the old connection are not shown after a
            // disconnect.
            DataControlsClear dataControlsClear = new DataControlsClear();
            dataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);

            this.IsEnabled = false;
            m_IsCanExitTool = true;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;

            m_DataControlsUploader.Disconnect();
        }
        #endregion public method

        #region private method
        /// <summary>
        /// Builds the names of the parameters that are read and written. It holds fourteen entries,
        /// while InitCommandStringToControl maps twelve of them to controls; IqRef and DeformMPrtct
        /// have no control in the map.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("StuckCurr", commandsList);
            RetrieveData.CommandsListVision("StuckTime", commandsList);
            RetrieveData.CommandsListVision("StuckVel", commandsList);
            RetrieveData.CommandsListVision("TorqMaxVel", commandsList);
            RetrieveData.CommandsListVision("SoftStuckCurr", commandsList);
            RetrieveData.CommandsListVision("SoftStuckTime", commandsList);
            RetrieveData.CommandsListVision("SoftStuckVel", commandsList);
            RetrieveData.CommandsListVision("ContCL", commandsList);
            RetrieveData.CommandsListVision("StopTorque", commandsList);
            RetrieveData.CommandsListVision("CurrLimMode", commandsList);
            RetrieveData.CommandsListVision("CurrLimFwd", commandsList);
            RetrieveData.CommandsListVision("CurrLimRev", commandsList);
            RetrieveData.CommandsListVision("IqRef", commandsList);
            RetrieveData.CommandsListVision("DeformMPrtct", commandsList);
        }
        /// <summary>
        /// The map tells the uploader, the downloader and the clearer which control holds each
        /// parameter. The two SoftStuck percent boxes and txt_sPercentCurr hold the raw parameter
        /// values, not percentages, until a conversion runs.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("StuckCurr", txt_StuckCurr, commandStringToControl);
            RetrieveData.CommandsDictVision("StuckTime", txt_StuckTime, commandStringToControl);
            RetrieveData.CommandsDictVision("StuckVel", txt_StuckVel, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqMaxVel", txt_Tormaxvel, commandStringToControl);
            RetrieveData.CommandsDictVision("SoftStuckCurr", txt_sPercentCurr, commandStringToControl);
            RetrieveData.CommandsDictVision("SoftStuckTime", txt_sPercentTime, commandStringToControl);
            RetrieveData.CommandsDictVision("SoftStuckVel", txt_sPercentSpeed, commandStringToControl);
            RetrieveData.CommandsDictVision("ContCL", txt_ContCLCurr, commandStringToControl);
            RetrieveData.CommandsDictVision("StopTorque", txt_StopTorque, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrLimMode", Combo_CurrLimMode, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrLimFwd", txt_CurrLimFwd, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrLimRev", txt_CurrLimRev, commandStringToControl);
        }

        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only a MotorOn message that contains no "=" starts a write. Any other finished
            // service call is ignored here.
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        // Disabling the window here keeps edits out while the write runs.
                        // DownloadEndedEventHandler or ErrorEventHandler turns it back on.
                        this.IsEnabled = false;
                        IMG_Exit.IsEnabled = false;
                    }));
                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                downloader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

                string axis = Axis;
                if (axis == null || axis.ToString().Equals(""))
                    axis = "A";
                // A controller reply containing "0" and one containing "1" start the same
                // download. A reply with neither starts no download.
                if (e.MessageFromController.Contains("0"))
                {
                    downloader.StartDownloading(
                       m_CommandsList, m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    downloader.StartDownloading(
                       m_CommandsList, m_CommandStringToControl, axis);
                }
            }


        }
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Invoke is synchronous, so the window is enabled again before the re-read timer is
            // created.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    this.IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                }));
            m_IsCanExitTool = true;

            // This one-shot 100 ms timer starts the re-read once the download has ended. It fires
            // on a thread-pool thread, which is why StartUploadingData marshals through the
            // Dispatcher.
            System.Timers.Timer wait_9000 = new System.Timers.Timer();
            wait_9000.Interval = 100;

            wait_9000.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9000);
            wait_9000.AutoReset = false;
            wait_9000.Enabled = true;
            wait_9000.Start();

            // Listeners are told the write ended before the re-read triggered by the timer has
            // finished.
            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }
        /// <summary>
        /// Runs after each completed read. The percentage math must run inside the Dispatcher call
        /// because it reads and writes the text boxes.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    this.IsEnabled = true;
                    IMG_Exit.IsEnabled = true;


                 
                  

                    lockNum += 1;
                    double stuckcrr = 0;
                   

                    // Shows StuckCurr as a percent of ContCL, rounded to two places. For example,
                    // StuckCurr 2 and ContCL 3 give 66.666…, which is shown as 66.67.
                    stuckcrr =(Convert.ToDouble(txt_StuckCurr.Text)/Convert.ToDouble(txt_ContCLCurr.Text))*100;
                    stuckcrr = double.Parse(stuckcrr.ToString("f2"));
                    txt_PercentCurr.Text = stuckcrr.ToString();

                    // The SoftStuckCurr box is overwritten with its percentage only on the first
                    // read since the counter was reset, and only when the box is not empty.
                    if (lockNum == 1 && txt_sPercentCurr.Text != "")
                    {
                        double sofsStuckPercentCurr = 0;
                        sofsStuckPercentCurr = (Convert.ToDouble(txt_sPercentCurr.Text) / Convert.ToDouble(txt_ContCLCurr.Text)) * 100;
                        sofsStuckPercentCurr = double.Parse(sofsStuckPercentCurr.ToString("f2"));
                        txt_sPercentCurr.Text = sofsStuckPercentCurr.ToString();
                        softstuckcrr = sofsStuckPercentCurr;
                    }
                    

                }));
            m_IsCanExitTool = true;

            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void WaitCommand_9000(object sender, System.Timers.ElapsedEventArgs e)
        {
            StartUploadingData();

        }
        /// <summary>
        /// Turns the edited control royal blue and marks the form as having unsent edits. Tab and
        /// LeftShift are skipped so that moving focus does not mark a box.
        /// </summary>
        private void TextBox_KeyUp(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
                return;

            Control textTyping = sender as Control;
            if (textTyping == null)
                return;
            textTyping.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }

        private void ErrorEventHandler(Object sender, FenreRelSimpleEventArgs e)
        {
          
            // Only errors from the two point-to-point move types are traced back to a specific
            // box. Every error, whatever its sender, re-enables the window and raises ErrorEvent.
            if ((sender is Move_Ptp_Absolute) || (sender is Move_Ptp_Relative))
            {
                int indexOfEqual = e.Message.IndexOf("=");
                // With no "=" in the message, no box is marked red.
                string comparisonString = indexOfEqual < 0 ? "" : e.Message.Substring(1, indexOfEqual - 1);

                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                     new Action(() =>
                     {
                         // Names with no case here, such as TorqMaxVel or the SoftStuck
                         // parameters, leave every box colored as it was.
                         switch (comparisonString)
                         {
                             case "StuckCurr":
                                 txt_StuckCurr.Foreground = Brushes.Red;
                                 break;
                             case "StuckTime":
                                 txt_StuckTime.Foreground = Brushes.Red;
                                 break;
                             case "StuckVel":
                                 txt_StuckVel.Foreground = Brushes.Red;
                                 break;                           
                             case "ContCL":
                                 txt_ContCLCurr.Foreground = Brushes.Red;
                                 break;
                             case "StopTorque":
                                 txt_StopTorque.Foreground = Brushes.Red;
                                 break;
                             case "CurrLimMode":
                                 Combo_CurrLimMode.Foreground = Brushes.Red;
                                 break;
                             case "CurrLimFwd":
                                 txt_CurrLimFwd.Foreground = Brushes.Red;
                                 break;
                             case "CurrLimRev":
                                 txt_CurrLimRev.Foreground = Brushes.Red;
                                 break;
                         }
                     }));

            }
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        this.IsEnabled = true;
                        IMG_Exit.IsEnabled = true;
                    }));
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        public String Axis
        {
            set
            {
                // Null or empty values are ignored, so the last real axis name is kept.
                if (value == null || value.Equals(""))
                    return;
                m_Axis = value;

            }
            get
            {
                return m_Axis;
            }
        }

        #endregion private method

        #region method
        /// <summary>
        /// Can be called from the timer's thread-pool thread. Invoke blocks until the window is
        /// disabled, and only then does the read start.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
               new Action(() =>
               {
                   this.IsEnabled = false;
                   IMG_Exit.IsEnabled = false;
               }));
            string axis = Axis;
            // With no axis set, the read targets axis "A".
            if (axis == null || axis.ToString().Equals(""))
                axis = "A";
            m_DataControlsUploader
                .StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);

        }
        #endregion method

        #region Interface related
       
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Does not write anything directly. It asks for the motor-on state, and the reply triggers
        /// the real write in ServiceEndedEvent.
        /// </summary>
        private void StartDownloading()
        {


            m_MotionGeneralServices.GetMotorOn(Axis);

        }
       
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {

           
            // Resetting the counter lets the read that follows this write convert SoftStuckCurr
            // back into a percent.
            lockNum = 0;
            double percentcurr = 0;           
            percentcurr = Convert.ToDouble(txt_PercentCurr.Text);
            // The percent is rounded to two places before it is scaled, so the value sent can
            // differ slightly from the one read. With ContCL 3, a shown 66.67 becomes about
            // 2.0001, not 2.
            percentcurr = double.Parse(percentcurr.ToString("f2"));
            // ContCL is read with Convert.ToDouble here, the same as on upload.
            percentcurr = percentcurr / 100.00 * (Convert.ToDouble(txt_ContCLCurr.Text));
            txt_StuckCurr.Text = percentcurr.ToString();


            // txt_sPercentCurr is rewritten in place with the absolute current, because that box
            // is the control mapped to SoftStuckCurr for the download.
            if (txt_sPercentCurr.Text != "")
            {
                double sPercentCurr = 0;
                sPercentCurr = Convert.ToDouble(txt_sPercentCurr.Text);
                sPercentCurr = double.Parse(sPercentCurr.ToString("f2"));
                sPercentCurr = sPercentCurr / 100.00 * (Convert.ToDouble(txt_ContCLCurr.Text));
                txt_sPercentCurr.Text = sPercentCurr.ToString();
            }

            StartDownloading();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            // Resetting the counter lets this manual read convert SoftStuckCurr into a percent
            // again.
            lockNum = 0;
            StartUploadingData();

        }

        /// <summary>
        /// A public marker of the window's lifecycle: "first" before Loaded, null once loaded, and
        /// "Close" once closing has started.
        /// </summary>
        public String m_ONOFF = "first";

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ONOFF = null;
            ComboBoxIni();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Control selectionChanged = sender as Control;

            if (selectionChanged == null)
                return;

            // A combo box with exactly one item is not marked as edited.
            if (selectionChanged is ComboBox && (selectionChanged as ComboBox).Items.Count == 1)
                return;
            selectionChanged.Foreground = Brushes.RoyalBlue;
        }

        /// <summary>
        /// Undoes any insertion that leaves text which does not parse as a double. Typing "." after
        /// "1.5" gives "1.5.", so the new dot is removed and the caret goes back to where the
        /// insertion began.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {

            TextBox selectionChanged = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            int offset = changes[0].Offset;

            // Deletions are never undone. Text left empty by a deletion stays empty even though it
            // would not parse.
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(selectionChanged.Text, out num))
                {
                    selectionChanged.Text = selectionChanged.Text.Remove(offset, changes[0].AddedLength);
                    selectionChanged.Select(offset, 0);
                }
            }
        }


        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any input chunk that contains a character other than a digit, '.' or '-'.
            // TBOX_TextChanged then checks that the whole text still parses.
            System.Text.RegularExpressions.Regex re = 
                new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            //只能输入数字、小数点和负号
            e.Handled = re.IsMatch(e.Text);//进行数据校验
        }
        #region 调整层级
        /// <summary>
        /// Places the button one z-level above the highest of its Canvas siblings. It does nothing
        /// if the button is null or its parent is not a Canvas.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;

            Canvas panel = element.Parent as Canvas;
            if (panel == null)
                return;

            int currentMax = panel.Children.OfType<UIElement>()
                                   .Where(x => x != element)
                                   .Select(x => Panel.GetZIndex(x))
                                   .Max();
            Panel.SetZIndex(element, currentMax + 1);
        }
        #endregion

        #region 窗口最小化
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        #endregion

        private void ComboBoxIni()
        {
            // Both lists hold the same five modes in the same order, so a selected index means the
            // same mode in either language.
            if (!Parameter.comboboxStyle)
            {
                List<string> CurrList = new List<string>();
                CurrList.Clear();
                CurrList.Add("不使用");
                CurrList.Add("外模拟量（双边）");
                CurrList.Add("外模拟量（单边）");
                CurrList.Add("固定值（双边）");
                CurrList.Add("总线通信");
                Combo_CurrLimMode.ItemsSource = CurrList;
            }
            else
            {
                List<string> CurrList = new List<string>();
                CurrList.Clear();
                CurrList.Add("None");
                CurrList.Add("External Analog(bilateral)");
                CurrList.Add("External Analog(unilateral)");
                CurrList.Add("Fixed Value(bilateral)");
                CurrList.Add("Bus Communication");
                Combo_CurrLimMode.ItemsSource = CurrList;
            }
           
           
        }
        #endregion

    }
}
