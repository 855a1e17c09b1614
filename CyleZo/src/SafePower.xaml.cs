/*
 * A WPF window that reads and writes a fixed set of twelve drive parameters, each shown in its own
 * text box, for one axis. Connect or Window_Loaded_1 builds the command list and the
 * command-to-box map. StartUploadingData passes both to a DataControlsUploader. Apply sends the
 * continuous-current value, then asks for the motor-on state. ServiceEndedEvent turns that reply
 * into a DataControlsDownloader run, and when the download ends a fresh upload starts. While a
 * transfer runs the window is disabled; the end and error handlers enable it again through
 * Dispatcher.Invoke. When Axis is null or empty, most send paths use axis "A".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriveVel;
using LanleRia;
using BelviVo;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;



namespace CyleZo
{
    /// <summary>
    /// Interaction logic for SafePower.xaml
    /// </summary>
    public partial class SafePower : Window
    {
        /// <summary>
        /// Cleared when the user types in a box (TextBox_KeyUp), and set back to true on connect,
        /// disconnect and the end of an upload or download.
        /// </summary>
        private bool m_IsCanExitTool;
        /// <summary>
        /// Replaced by a new instance in Current and Window_Loaded_1, each time with both handlers
        /// attached again.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Backing field for Axis. Upload, download and Current treat null or "" as "A";
        /// StartDownloading passes it on unchanged.
        /// </summary>
        private string m_Axis;
        private bool m_IsConnected;

        /// <summary>
        /// Created in the constructor and created again in Window_Loaded_1; its end and error
        /// events lead back into this window's handlers.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Built by InitCommandList. StartUploadingData adds the upper-case entries "CONTCL" and
        /// "PEAKCL", and btn_Apply_Click removes them, so the list's contents depend on which of
        /// the two ran last.
        /// </summary>
        private List<String> m_CommandsList;
        /// <summary>
        /// Maps each command name to the text box that shows it, for the uploader, downloader and
        /// clear helper.
        /// </summary>
        private Dictionary<String, Control> m_CommandStringToControl;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Starts as "first", is set to null when the window loads and to "Close" when it is
        /// closing.
        /// </summary>
        public string m_ONOFF = "first";

        DispatcherTimer dispatcherTimer = new DispatcherTimer();






        /// <summary>
        /// Wires the uploader and services events to this window's handlers. The window starts
        /// disabled and is enabled only by Connect or by an end or error handler.
        /// </summary>
        public SafePower()
        {
            InitializeComponent();

            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            m_IsConnected = false;
        }


        /// <summary>
        /// Makes a new list and adds the twelve names in a fixed order through
        /// RetrieveData.CommandsListVision; isWithJerk is not read.
        /// </summary>
        private void InitCommandList(bool isWithJerk, out List<String> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("MinVBus", commandsList);
            RetrieveData.CommandsListVision("MaxVBus", commandsList);
            RetrieveData.CommandsListVision("RegenOn", commandsList);
            RetrieveData.CommandsListVision("RegenOff", commandsList);
            RetrieveData.CommandsListVision("ContCL", commandsList);
            RetrieveData.CommandsListVision("PeakCL", commandsList);
            RetrieveData.CommandsListVision("PeakTime", commandsList);
            RetrieveData.CommandsListVision("MaxCurrErr", commandsList);
            RetrieveData.CommandsListVision("MaxPhaseCurr", commandsList);
            RetrieveData.CommandsListVision("MaxMotorCurr", commandsList);
            RetrieveData.CommandsListVision("MaxPwrTemp", commandsList);
            RetrieveData.CommandsListVision("MaxTorque", commandsList);
        }

        /// <summary>
        /// Pairs the same twelve names, in the same order as InitCommandList, with their text boxes
        /// through RetrieveData.CommandsDictVision.
        /// </summary>
        private void InitCommandStringToControl(bool isWithJerk, out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("MinVBus", txt_Min_allowed_power_volt, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxVBus", txt_Max_allowed_power_volt, commandStringToControl);
            RetrieveData.CommandsDictVision("RegenOn", txt_Regeneration_Brake_On_Volt, commandStringToControl);
            RetrieveData.CommandsDictVision("RegenOff", txt_Regeneration_Brake_Off_Volt, commandStringToControl);
            RetrieveData.CommandsDictVision("ContCL", txt_Continuo_us_Current, commandStringToControl);
            RetrieveData.CommandsDictVision("PeakCL", txt_Peak_Current, commandStringToControl);
            RetrieveData.CommandsDictVision("PeakTime", txt_Peak_Current_Duration, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxCurrErr", txt_MaxCannErr, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxPhaseCurr", txt_MaxPhaseCurr, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxMotorCurr", txt_MaxMotorCurr, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxPwrTemp", txt_MaxPowerTemp, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxTorque", txt_MaxTorque, commandStringToControl);
        }

        public void Connect()
        {
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            // With no connection at the current index, the method returns here with the window
            // left disabled and the list and map not rebuilt.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
                return;

            InitCommandList(true, out m_CommandsList);

            InitCommandStringToControl(true, out m_CommandStringToControl);

            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;

            m_IsConnected = true;

            // StartUploadingData disables the window again at once, so it stays usable only after
            // the upload ends or fails.
            StartUploadingData();

            RetrieveData.m_Status.GetSafePower();
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            DataControlsClear controlsClear = new DataControlsClear();
            // Needs m_CommandsList and m_CommandStringToControl to be built already, by Connect or
            // Window_Loaded_1; isCommunicationError is not read.
            controlsClear.StartClear(m_CommandsList, m_CommandStringToControl);

            m_IsCanExitTool = true;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;

            m_DataControlsUploader.Disconnect();
        }



        /// <summary>
        /// Acts only on replies to a motor-on query: the sent text must contain "MotorOn" and no
        /// "=", so a set command of the form "MotorOn=…" is ignored.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Check if service is get motor Status
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                // Invoke runs the delegate on the window's UI thread and waits for it, so the
                // window is disabled before the download starts.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate()
                    {
                        this.IsEnabled = false;
                        IMG_Exit.IsEnabled = false;
                    }
                ));
                // Each reply gets a new downloader with its own handlers, so earlier downloaders
                // do not report into later runs.
                DataControlsDownloader download = new DataControlsDownloader();
                download.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                download.ErrorEvent += new SimpleEvent(ErrorEventHandler);

                string axis = this.Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }

                // "0" is tested first, so a reply containing both digits counts as off. Both
                // branches start the same download. If the reply contains neither digit, no
                // download starts and the window stays disabled from the step above.
                if (e.MessageFromController.Contains("0"))                             // Motor Off
                {
                    download.StartDownloading(this.m_CommandsList, this.m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))                        // Motor On
                {
                    download.StartDownloading(this.m_CommandsList, this.m_CommandStringToControl, axis);
                }
            }
        }

        /// <summary>
        /// Called when a download finishes. It re-enables the window and starts a new upload inside
        /// the same dispatcher call, so the boxes are read back from the device. The upload also
        /// adds back "CONTCL" and "PEAKCL", which Apply removed.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    this.IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                    StartUploadingData();

                }
                ));
            m_IsCanExitTool = true;
            if (DownloadEndedEvent != null)
                DownloadEndedEvent(sender, e);
        }

        /// <summary>
        /// Called when an upload finishes. It re-enables the window and raises UploadEndedEvent.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    this.IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                }
                ));
            m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
        }



        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab and LeftShift are skipped so that moving focus between boxes does not mark a box
            // as edited.
            if (e.Key == System.Windows.Input.Key.Tab || e.Key == System.Windows.Input.Key.LeftShift)
                return;
            Control ctrl = sender as Control;
            if (ctrl == null)
                return;

            // Royal blue marks an edited, unsent value. Current sets the continuous-current box
            // back to black after sending it, and an error can set a box to red.
            ctrl.Foreground = System.Windows.Media.Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }

        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Boxes are marked red only for errors from the two point-to-point move types; every
            // other sender goes straight to re-enabling the window.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // A message without "=" returns here, so for these senders the window is not
                // re-enabled and ErrorEvent is not raised.
                int indexOfEqual = e.Message.IndexOf("=");

                if (indexOfEqual < 0)
                    return;

                // Skips the first character and takes the text up to "=". For example,
                // "AMaxVBus=48" has "=" at index 8, so Substring(1, 7) gives "MaxVBus".
                string identifier = e.Message.Substring(1, indexOfEqual - 1);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate()
                    {
                        switch (identifier)
                        {
                            case "MinVBus":
                                this.txt_Min_allowed_power_volt.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "MaxVBus":
                                this.txt_Max_allowed_power_volt.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "RegenOn":
                                this.txt_Regeneration_Brake_On_Volt.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "RegenOff":
                                this.txt_Regeneration_Brake_Off_Volt.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "ContCL":
                                this.txt_Continuo_us_Current.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "PeakCL":
                                this.txt_Peak_Current.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "PeakTime":
                                this.txt_Peak_Current_Duration.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "MaxCurrErr":
                                this.txt_MaxCannErr.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "MaxPhaseCurr":
                                this.txt_MaxPhaseCurr.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "MaxMotorCurr":
                                this.txt_MaxMotorCurr.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "MaxPwrTemp":
                                this.txt_MaxPowerTemp.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "MaxTorque":
                                this.txt_MaxTorque.Foreground = System.Windows.Media.Brushes.Red;
                                break;

                            // Identifiers outside the twelve names change no box.
                            default:
                                break;
                        }
                    }
                ));
            }
            // Reached by every sender except the early return above; it re-enables the window and
            // raises ErrorEvent.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    this.IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                }
                ));
            if (ErrorEvent != null)
                ErrorEvent(this, new FenreRelSimpleEventArgs());

        }


        public String Axis { get { return m_Axis; } set { m_Axis = value; } }

        private void StartUploadingData()
        {



            // The upper-case forms differ from the mixed-case names, so List.Contains, which
            // compares case-sensitively, matches only the entries added here. The test keeps
            // repeated uploads from adding them twice.
            string UpperCommand = "ContCL";
            UpperCommand = UpperCommand.ToUpper();
            // m_CommandsList is null until Connect or Window_Loaded_1 has built it, so calling
            // this earlier throws.
            if (!this.m_CommandsList.Contains(UpperCommand))
            {
                this.m_CommandsList.Add(UpperCommand);
            }

            UpperCommand = "PeakCL";
            UpperCommand = UpperCommand.ToUpper();
            if (!this.m_CommandsList.Contains(UpperCommand))
            {
                this.m_CommandsList.Add(UpperCommand);
            }

            // Keeps the window disabled for the whole upload. UploadEndedEventHandler or
            // ErrorEventHandler enables it again.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate()
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }
           ));


            string axis = this.Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(this.m_CommandsList, this.m_CommandStringToControl, axis);

        }

        /// <summary>
        /// Does not download by itself. It queries the motor-on state, and ServiceEndedEvent starts
        /// the download when the reply arrives.
        /// </summary>
        private void StartDownloading()
        {
            m_MotionGeneralServices.GetMotorOn(this.Axis);
        }

        private void textMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            this.Close();
        }

        /// <summary>
        /// Order matters. The upper-case entries are removed first, so the downloader gets the list
        /// without them. Current then sends the continuous current and replaces
        /// m_MotionGeneralServices, and only after that does StartDownloading send its query
        /// through the new instance.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            string UpperCommand = "ContCL";
            UpperCommand = UpperCommand.ToUpper();
            if (this.m_CommandsList.Contains(UpperCommand))
            {
                this.m_CommandsList.Remove(UpperCommand);
            }

            UpperCommand = "PeakCL";
            UpperCommand = UpperCommand.ToUpper();
            if (this.m_CommandsList.Contains(UpperCommand))
            {
                this.m_CommandsList.Remove(UpperCommand);
            }
            Current();
            StartDownloading();
        }

        /// <summary>
        /// The text must parse as an Int32. Otherwise the box is marked red and nothing is sent.
        /// The value is sent to Axis, or to axis "A" when Axis is null or empty.
        /// </summary>
        public void Current()
        {
            // The new instance is made before the text is parsed, so it replaces the old one even
            // when the parse fails and nothing is sent.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            int contCL;
            if (!Int32.TryParse(txt_Continuo_us_Current.Text, out contCL))
            {
                txt_Continuo_us_Current.Foreground = System.Windows.Media.Brushes.Red;
                return;
            }
            string axis = this.Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_MotionGeneralServices.SetContCL(axis, contCL);
            txt_Continuo_us_Current.Foreground = System.Windows.Media.Brushes.Black;
        }


        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Set before RetrieveData.SafePowerClose runs, so any code that reads m_ONOFF during
            // that call already sees "Close".
            this.m_ONOFF = "Close";

            
            RetrieveData.SafePowerClose();
        }

        /// <summary>
        /// Repeats the constructor's setup: it calls InitializeComponent again, builds the list and
        /// map, and replaces the uploader and services with new instances. Handlers attached to the
        /// old ones stay on those objects.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {


            InitializeComponent();
            InitCommandList(true, out m_CommandsList);

            InitCommandStringToControl(true, out m_CommandStringToControl);






             m_IsCanExitTool = true;
         

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            // When IsModule is 1, the two regeneration boxes and the labels U1–U4 are hidden; any
            // other value shows them. Hidden boxes stay in the command list.
            if (Parameter.IsModule == 1)
            {
                txt_Regeneration_Brake_On_Volt.Visibility = Visibility.Hidden;
                txt_Regeneration_Brake_Off_Volt.Visibility = Visibility.Hidden;
                U1.Visibility = Visibility.Hidden;
                U2.Visibility = Visibility.Hidden;
                U3.Visibility = Visibility.Hidden;
                U4.Visibility = Visibility.Hidden;

            }
            else
            {
                txt_Regeneration_Brake_On_Volt.Visibility = Visibility.Visible;
                txt_Regeneration_Brake_Off_Volt.Visibility = Visibility.Visible;
                U1.Visibility = Visibility.Visible;
                U2.Visibility = Visibility.Visible;
                U3.Visibility = Visibility.Visible;
                U4.Visibility = Visibility.Visible;


            }

            m_IsConnected = false;

            // Cleared once loading ends, so the window is neither in its "first" state nor
            // closing.
            this.m_ONOFF = null;
        }

        /// <summary>
        /// Starts an upload, which also adds back the "CONTCL" and "PEAKCL" entries removed by
        /// Apply.
        /// </summary>
        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Only the first change is examined. When characters were added and the whole text no
            // longer parses as a double, those characters are removed and the caret is put where
            // they began. For example, typing "a" after "12" gives "12a", which fails to parse, so
            // one character is removed at offset 2. The removal raises TextChanged again with
            // AddedLength 0, so it does not repeat.
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            int start = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(textBox.Text, out num))
                {
                    textBox.Text = textBox.Text.Remove(start, change[0].AddedLength);
                    textBox.Select(start, 0);
                }
            }
        }

        private void tb_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Matches any run of characters other than digits, "." and "-". Setting Handled blocks
            // that input before it reaches the box, and TBOX_TextChanged then rejects combinations
            // of the allowed characters that do not parse.
            Regex regex = new Regex("[^0-9.-]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Works only for a button placed directly on a Canvas. It gives the button a z-index one
        /// above the highest among its siblings. When the button is the canvas's only child, the
        /// sequence is empty and Max throws InvalidOperationException.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;

            var parent = element.Parent as Canvas;
            if (parent == null)
                return;

            var maxZ = parent.Children.OfType<UIElement>()
                              .Where(x => x != element)
                              .Select(x => Panel.GetZIndex(x))
                              .Max();
            Panel.SetZIndex(element, maxZ + 1);
        }

        private void WindowsMinimized(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
    }
}
