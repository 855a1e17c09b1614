/*
 * A WPF window for viewing and editing five safety-position parameters of one axis, each shown in
 * its own text box. Connect builds the command list and the command-to-box map, checks that a
 * current connection exists, and has the uploader fill the boxes from the controller. Apply only
 * queries the motor state; the reply arrives in ServiceEndedEvent, which hands the same list and
 * map to a fresh downloader. The window and its exit icon are disabled during each transfer and
 * re-enabled by the ended and error handlers, which also raise this window's own events.
 * m_IsCanExitTool goes false when a value box is edited and back to true when a transfer finishes
 * or the window disconnects.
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
using VelraZo;
using System.Windows.Threading;

namespace CyleZo
{
    /// <summary>
    /// Interaction logic for SafePos.xaml
    /// </summary>
    public partial class SafePos : Window
    {
        #region Members
        /// <summary>
        /// Public so other code can read the window's state: "first" after construction, "" once
        /// Window_Loaded_1 has run, and "Close" once closing has begun.
        /// </summary>
        public string m_ONOFF = "first";
        private List<string>    m_MessagesList;
        private CommandListSender m_CommandListSender;
        /// <summary>
        /// False after a key edit in a value box, true again after an upload, a download or a
        /// disconnect.
        /// </summary>
        private bool            m_IsCanExitTool;
        private MotionGeneralServices m_MotionGeneralServices;
        private string          m_Axis;
        private bool            m_IsConnected;
        private BelviVo.DataControlsUploader m_DataControlsUploader;
        private List<String>    m_CommandsList;
        /// <summary>
        /// Starts empty and is replaced by InitCommandStringToControl in Connect and in
        /// Window_Loaded_1.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl = new Dictionary<string, Control>();
        /// <summary>
        /// UploadEndedEvent and ErrorEvent are raised with this window as sender and new empty
        /// args, while DownloadEndedEvent passes on the downloader's own sender and args.
        /// </summary>
        public event PriveVel.SimpleEvent  UploadEndedEvent;
        public event PriveVel.SimpleEvent  DownloadEndedEvent;
        public event PriveVel.SimpleEvent  ErrorEvent;
        #endregion

        #region constructors
        public SafePos()
        {
            InitializeComponent();

            m_IsCanExitTool = true;

            //Uploader API
            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            // Both uploader outcomes lead to handlers that re-enable the window, so a failed
            // upload does not leave it disabled.
            m_DataControlsUploader.UploadingEndedEvent += new PriveVel.SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new PriveVel.SimpleEvent(ErrorEventHandler);

            //Disable the controls till connection is setup
            this.IsEnabled = false;

            //Disable Exit Control Icon
            IMG_Exit.IsEnabled = false;

            //Downloader API
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new PriveVel.SimpleEvent(ErrorEventHandler);
            // Replies from the motion services are what start a download (see ServiceEndedEvent).
            m_MotionGeneralServices.ServiceEndedEvent += new LanleRia.CommunicatorEvent(ServiceEndedEvent);

            // Connect checks this flag, so its work runs only once until Disconnect clears it.
            m_IsConnected = false;
        }
        #endregion

        #region private functions
        /// <summary>
        /// Reacts only to a message that contains MotorOn and no "=", so a query such as "AMotorOn"
        /// is handled and an assignment such as "AMotorOn=1" is ignored.
        /// </summary>
        private void ServiceEndedEvent(object sender, LanleRia.CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && (!e.MessageSend.Contains("=")))
            {
                // Invoke is synchronous, so the controls are already disabled on the UI thread
                // before the download starts.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    //Disable the controls till downloading finished
                    this.IsEnabled = false;

                    //Disable Exit Control Icon
                    IMG_Exit.IsEnabled = false;
                }), DispatcherPriority.Normal);

                // A new downloader per reply, each with its own subscriptions to the ended and
                // error handlers.
                BelviVo.DataControlsDownloader dataControlsDownloader =
                    new BelviVo.DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += new PriveVel.SimpleEvent(
                    DownloadEndedEventHandler);
                dataControlsDownloader.ErrorEvent += new PriveVel.SimpleEvent(ErrorEventHandler);

                // An unset axis falls back to "A", the same default StartUploadingData uses.
                string strAxis = this.Axis;
                if (strAxis == null || strAxis == "")
                {
                    strAxis = "A";
                }

                // A reply containing "0" or "1" starts the same download; any other reply starts
                // none.
                if (e.MessageFromController.Contains("0"))
                {
                    dataControlsDownloader.StartDownloading(
                        m_CommandsList, m_CommandStringToControl, strAxis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    dataControlsDownloader.StartDownloading(
                        m_CommandsList, m_CommandStringToControl, strAxis);
                }
            }
        }

        private void DownloadEndedEventHandler(object sender, PriveVel.FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                //Enable the controls after downloading finished
                this.IsEnabled = true;

                //Enable Exit Control Icon
                IMG_Exit.IsEnabled = true;
            }), DispatcherPriority.Normal);

            // Set after Invoke returns, once the window is already enabled.
            m_IsCanExitTool = true;

            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }

        private void UploadEndedEventHandler(object sender, PriveVel.FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                //Enable the controls after uploading finished
                this.IsEnabled = true;

                //Enable Exit Control Icon
                IMG_Exit.IsEnabled = true;
            }), DispatcherPriority.Normal);

            m_IsCanExitTool = true;

            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new PriveVel.FenreRelSimpleEventArgs());
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and LeftShift are ignored so that moving focus between boxes does not mark a
            // value as edited.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control txtBoxChanged = sender as Control;
            if (txtBoxChanged == null)
            {
                return;
            }
            // RoyalBlue marks a value that has been typed but not yet sent; ErrorEventHandler may
            // later turn it red.
            txtBoxChanged.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }

        /// <summary>
        /// Passes the five command names, in a fixed order, together with the new list to
        /// RetrieveData.CommandsListVision.
        /// </summary>
        private void InitCommandList(out List<String> commandsList)
        {
            commandsList = new List<String>();

            RetrieveData.CommandsListVision("MaxPosErr", commandsList);
            RetrieveData.CommandsListVision("RevPlim", commandsList);
            RetrieveData.CommandsListVision("FwdPLim", commandsList);
            RetrieveData.CommandsListVision("SoftPosErr", commandsList);
            RetrieveData.CommandsListVision("LdEncOffset", commandsList);
            return;
        }

        /// <summary>
        /// Pairs each of the same five names with its text box; the order matches InitCommandList,
        /// and both collections are handed together to the uploader, downloader and clearer.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("MaxPosErr", txt_MAX_Allowed_Position_Error, commandStringToControl);
            RetrieveData.CommandsDictVision("RevPlim", txt_min_Position_Limitition, commandStringToControl);
            RetrieveData.CommandsDictVision("FwdPLim", txt_max_Position_Limitition, commandStringToControl);
            RetrieveData.CommandsDictVision("SoftPosErr", txt_MAX_Allowed_Soft_Position_Error, commandStringToControl);
            RetrieveData.CommandsDictVision("LdEncOffset", txt_offset, commandStringToControl);
            return;
        }

        private void ErrorEventHandler(object sender, PriveVel.FenreRelSimpleEventArgs e)
        {
            // For a move error, the command name is taken from between the first character and the
            // first "=". For example, "AMaxPosErr=5" has "=" at index 10, so Substring(1, 9) gives
            // "MaxPosErr".
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int nEndCommandIndex = e.Message.IndexOf("=");
                // A message without "=" returns here, so this path neither re-enables the window
                // nor raises ErrorEvent.
                if (nEndCommandIndex < 0)
                {
                    return;
                }

                string strMessage = e.Message.Substring(1, nEndCommandIndex - 1);

                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Only three of the five parameters have a box turned red; any other name
                    // leaves the colours unchanged.
                    switch (strMessage)
                    {
                        case "MaxPosErr":
                            this.txt_MAX_Allowed_Position_Error.Foreground = Brushes.Red;
                            break;
                        case "RevPlim":
                            this.txt_min_Position_Limitition.Foreground = Brushes.Red;
                            break;
                        case "FwdPLim":
                            this.txt_max_Position_Limitition.Foreground = Brushes.Red;
                            break;
                    }
                }), DispatcherPriority.Normal);
            }

            // Every other path re-enables the window and exit icon and then raises ErrorEvent.
            this.Dispatcher.Invoke((Action)(() =>
            {
                //Enable the controls
                this.IsEnabled = true;

                //Enable Exit Control Icon
                IMG_Exit.IsEnabled = true;
            }), DispatcherPriority.Normal);

            //raise error event
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new PriveVel.FenreRelSimpleEventArgs());
            }
        }
        #endregion

        #region public functions

        /// <summary>
        /// The setter ignores null or empty values, so the axis keeps its last non-empty value. The
        /// getter returns null until a value has been set, and the callers that read it replace
        /// that null with "A".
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
        /// Init the command lists and upload the data from the controller.
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected)
            {
                return;
            }
            // The list and map are built before the connection check, so they exist even if this
            // call returns early.
            InitCommandList(out this.m_CommandsList);
            InitCommandStringToControl(out this.m_CommandStringToControl);

            //Disable the controls till connection is checked
            this.IsEnabled = false;

            //Disable Exit Control Icon
            IMG_Exit.IsEnabled = false;

            // With no connection at the current index, the window stays disabled and m_IsConnected
            // stays false, so a later Connect runs again.
            if (LanleRia.FenreRelConnHandlerList.Instance.GetConnection(LanleRia.FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }

            //Enable the controls
            this.IsEnabled = true;

            //Enable Exit Control Icon
            IMG_Exit.IsEnabled = true;

            // Set before the upload starts, so another Connect call returns at once.
            m_IsConnected = true;
            // StartUploadingData disables the window again until UploadEndedEventHandler or
            // ErrorEventHandler re-enables it.
            StartUploadingData();

            RetrieveData.m_Status.GetSafetyPos();
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            //Init Output Controls
            BelviVo.DataControlsClear dataControlsClear = new BelviVo.DataControlsClear();
            // Clears the output boxes using the list and map built by Connect or Window_Loaded_1.
            dataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);

            this.IsEnabled = false;
            // After clearing, no typed value is pending.
            m_IsCanExitTool = true;

            //Disable Exit Control Icon
            IMG_Exit.IsEnabled = false;

            m_IsConnected = false;

            m_DataControlsUploader.Disconnect();

            return;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the disabling on the UI thread and waits for it, so the controls
        /// are locked before the uploader begins.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                //Disable the controls till uploading finished
                this.IsEnabled = false;

                //Disable Exit Control Icon
                IMG_Exit.IsEnabled = false;
            }), DispatcherPriority.Normal);

            string strAxis = this.Axis;
            if (strAxis == null || strAxis == "")
            {
                strAxis = "A";
            }

            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, strAxis);

            return;
        }

        /// <summary>
        /// Sends no values itself. It asks for the motor state, and ServiceEndedEvent starts the
        /// download when the reply arrives. The axis is passed as it is, without the "A" default.
        /// </summary>
        private void StartDownloading()
        {
            m_MotionGeneralServices.GetMotorOn(this.Axis);

            return;
        }
        #endregion

        #region GUI functions
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the window be moved by dragging; it is called from a left-button-down
            // handler, which it needs.
            this.DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            this.StartDownloading();
        }
        #endregion

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            // RetrieveData is told that this window is closing.
            RetrieveData.SafePosPosClose();


        }

        /// <summary>
        /// Repeats the constructor's setup with new uploader and motion-service instances, so later
        /// transfers report to subscriptions on these instances. It also builds the command list
        /// and map, so Apply and Read have them even before Connect.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            {
                InitializeComponent();

                InitCommandList(out this.m_CommandsList);
                InitCommandStringToControl(out this.m_CommandStringToControl);

                m_IsCanExitTool = true;

                //Uploader API
                m_DataControlsUploader = new BelviVo.DataControlsUploader();
                m_DataControlsUploader.UploadingEndedEvent += new PriveVel.SimpleEvent(UploadEndedEventHandler);
                m_DataControlsUploader.ErrorEvent += new PriveVel.SimpleEvent(ErrorEventHandler);

                //Disable the controls till connection is setup
                this.IsEnabled = false;

                //Disable Exit Control Icon
                IMG_Exit.IsEnabled = false;

                //Downloader API
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += new PriveVel.SimpleEvent(ErrorEventHandler);
                m_MotionGeneralServices.ServiceEndedEvent += new LanleRia.CommunicatorEvent(ServiceEndedEvent);

                m_IsConnected = false;

                // An empty string marks the window as loaded.
                m_ONOFF = "";


            }
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            this.StartDownloading();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            this.StartUploadingData();
        }

        /// <summary>
        /// Only the first change is checked. If it added text and the whole text is neither "-" nor
        /// a valid double, the added characters are removed and the caret is put back at the change
        /// offset. For example, typing "a" after "1.5" gives "1.5a", which fails to parse, so one
        /// character is removed at offset 3. The lone "-" is allowed so that a negative number can
        /// be started. The removal raises this event again with nothing added, so the check does
        /// not repeat.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = (sender as TextBox);
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);

            int offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (tb.Text != "-" && !Double.TryParse(tb.Text, out num))
                {
                    tb.Text = tb.Text.Remove(offset, changes[0].AddedLength);
                    tb.Select(offset, 0);
                }
            }

        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Matches any run of characters other than digits, "." and "-"; typed input containing
            // one is rejected. This runs before TextChanged, which catches combinations such as a
            // second ".".
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9.-]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Puts a button that sits on a Canvas one Z index above its highest sibling. For example,
        /// siblings with Z indexes 0, 2 and 5 give the button 6. A null button, or one whose parent
        /// is not a Canvas, is left unchanged.
        /// </summary>
        public static void BringToFront(Button element)
        {

            if (element == null)
                return;

            var parent = element.Parent as Canvas;

            if (parent == null)
                return;

            int max = parent.Children.OfType<UIElement>().Where(x => x != element).Select(x => Panel.GetZIndex(x)).Max();

            System.Windows.Controls.Panel.SetZIndex(element, max + 1);


        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btn_reset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();

                // Each message ends in "\r", and CR and LF are stripped from the typed value so
                // that it cannot break that ending.
                m_MessagesList.Add(@"AResetLPos=" + txt_ResetValue.Text.Replace("\r", "").Replace("\n", "") + "\r");
                m_MessagesList.Add(@"AFunTestOn[7]=1" + "\r");

                // Both messages go out as one list through a new CommandListSender.
                m_CommandListSender.Send(m_MessagesList, true);

            }
            catch
            {
            }
        }

        private void txt_offset_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
