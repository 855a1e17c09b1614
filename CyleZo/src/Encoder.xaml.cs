/*
 * Provides a WPF window for reading and writing the encoder settings of one axis through a
 * controller connection. Connect builds a parallel list of command names and a map from each name
 * to its control, then DataControlsUploader fills the controls from the controller. Apply first
 * asks MotionGeneralServices for the MotorOn state, and ServiceEndedEvent then writes the controls
 * back with DataControlsDownloader. Both transfers keep the window disabled until their ended or
 * error handlers re-enable it. Paired handlers keep each combo box and its text box in step, and
 * m_IsCanExitTool tracks whether edits are still unsent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Threading;
using System.Timers;
using LanleRia;
using System.Windows.Media.Effects;
using PriveVel;
using BelviVo;
using VelraZo;

namespace CyleZo
{
    /// <summary>
    /// Encoder.xaml 的交互逻辑
    /// </summary>
    public partial class Encoder : Window
    {
        /// <summary>
        /// Set to false by TextBox_KeyUp when a field is edited, and back to true after an upload,
        /// a download or a disconnect.
        /// </summary>
        private bool m_IsCanExitTool;
        /// <summary>
        /// Replaced with a fresh, re-subscribed instance in Window_Loaded_1 and in each
        /// encoder-reset button handler, so handlers must be attached after every replacement.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Backing field for Axis; stays null until a non-empty value is assigned, and callers then
        /// fall back to "A".
        /// </summary>
        private String m_Axis;
        //判断是连接
        private bool m_IsConnected;
        /// <summary>
        /// Reads controller values into the mapped controls and raises UploadingEndedEvent or
        /// ErrorEvent when it finishes.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        //连接协议格式
        private List<string> m_CommandsList;
        /// <summary>
        /// Built together with m_CommandsList from the same thirteen names in the same order, so
        /// every command sent has a control that receives or supplies its value.
        /// </summary>
        private Dictionary<string, System.Windows.Controls.Control> m_CommandStringToControl;
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Holds the most recently constructed window so other code can reach it, for example to
        /// call getData.
        /// </summary>
        public static Encoder instance;
        /// <summary>
        /// Records the window's stage: "first" after construction, null once Loaded runs and
        /// "Close" when the window is closing.
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Maps a combo box label, in either language, to the encoder type code written into the
        /// type text box.
        /// </summary>
        private Dictionary<string, string> m_DicEncoderTypeValue = new Dictionary<string, string>();
        private Dictionary<string, string> m_DicEncoderValueType = new Dictionary<string, string>();
        /// <summary>
        /// The window starts disabled and stays so until Connect finds a live connection.
        /// </summary>
        public Encoder()
        {
            this.InitializeComponent();
            this.m_IsCanExitTool = true;

            this.m_DataControlsUploader = new DataControlsUploader();
            this.m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(this.UploadEndedEventHandler);
            this.m_DataControlsUploader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.IsEnabled = false;
            this.IMG_Exit.IsEnabled = false;

            this.m_MotionGeneralServices = new MotionGeneralServices();
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(this.ServiceEndedEvent);
            this.m_IsConnected = false;
            InitialDicEncoderTypeValue();
            instance = this;
        }

        /// <summary>
        /// Repeated calls do nothing while connected. With no connection at the current index the
        /// window stays disabled and m_IsConnected stays false, so a later call tries again.
        /// </summary>
        public void Connect()
        {
            if (this.m_IsConnected)
            {
                return;
            }
              // The list and map are rebuilt on each connect so the upload, download and clear
              // steps all work from the same command set.
              InitCommandList(out this.m_CommandsList);
            InitCommandStringToControl(out this.m_CommandStringToControl);

            this.IsEnabled = false;
            this.IMG_Exit.IsEnabled = false;
            if (LanleRia.FenreRelConnHandlerList.Instance.GetConnection(LanleRia.FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            // Enabled here, but StartUploadingData disables the window again until the first
            // upload ends or fails.
            this.IsEnabled = true;
            this.IMG_Exit.IsEnabled = true;
            this.m_IsConnected = true;
            ButtonShield();
             this.StartUploadingData();
            RetrieveData.m_Status.GetEncoder();
            RetrieveData.m_Status.AuxGetEncoder();
	    // Flag index 3 is set while this window is connected; Disconnect and Window_Closing_1
	    // clear it.
	    LanleRia.Parameter.tdStatus[3] = true;
       }
        
        /// <summary>
        /// Receives replies from MotionGeneralServices and acts only on a sent message that names
        /// MotorOn and contains no '=', which is the request made by StartDownloading. The UI is
        /// disabled before the downloader starts, and DownloadEndedEventHandler or
        /// ErrorEventHandler enables it again.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && (!e.MessageSend.Contains("=")))
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () =>
                {
                    this.IsEnabled = false;
                    this.IMG_Exit.IsEnabled = false;
                }
            ));
                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += new SimpleEvent(this.DownloadEndedEventHandler);
                downloader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
                string axis = this.Axis;
                // Same default as StartUploadingData, so reads and writes target the same axis
                // when none was set.
                if (axis == null || axis == "")
                {
                    axis = "A";
                }
                // The download starts only when the controller reply contains a '0' or a '1'.
                if (e.MessageFromController.Contains("0") || e.MessageFromController.Contains("1"))
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
            }
        }
        /// <summary>
        /// Runs after all values are written. It re-enables the window and starts an upload, so the
        /// controls show what the controller now holds rather than what was typed.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
               () =>
               {
                   this.IsEnabled = true;
                   this.IMG_Exit.IsEnabled = true;
                   // Runs inside the dispatcher call, so the read-back begins only after the UI
                   // has been re-enabled on the UI thread.
                   this.StartUploadingData();
               }
           ));
            this.m_IsCanExitTool = true;

            if (this.DownloadEndedEvent != null)
            {
                this.DownloadEndedEvent(sender, e);
            }
        }
        /// <summary>
        /// The window is re-enabled through the dispatcher because the uploader may raise this
        /// event off the UI thread. Listeners then receive empty event arguments, not the
        /// uploader's.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
               () =>
               {
                   this.IsEnabled = true;
                   this.IMG_Exit.IsEnabled = true;
               }
           ));
            this.m_IsCanExitTool = true;

            if (this.UploadEndedEvent != null)
            {
                this.UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Colours an edited field royal blue to show a value that has not been sent yet. Tab and
        /// LeftShift are ignored, so moving between fields does not mark them.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            System.Windows.Controls.Control control = sender as System.Windows.Controls.Control;
            if (control != null)
            {
                control.Foreground = Brushes.RoyalBlue;
                this.m_IsCanExitTool = false;
            }
        }

        /// <summary>
        /// Names the thirteen encoder parameters read and written by this window, from the motor
        /// encoder settings through the load encoder settings to the ErrFunOnTwo[3] flag.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("EncType", commandsList);
            RetrieveData.CommandsListVision("EncRes", commandsList);
            RetrieveData.CommandsListVision("Encdir", commandsList);
            RetrieveData.CommandsListVision("UseMultiTurn", commandsList);
            RetrieveData.CommandsListVision("AuxEncType", commandsList);
            RetrieveData.CommandsListVision("LoadEncRes", commandsList);
            RetrieveData.CommandsListVision("AuxEncDir", commandsList);
            RetrieveData.CommandsListVision("UseLoadMultiT", commandsList);
            RetrieveData.CommandsListVision("DualLoopOn", commandsList);
            RetrieveData.CommandsListVision("GearRatio", commandsList);
            RetrieveData.CommandsListVision("MHardEncRes", commandsList);
            RetrieveData.CommandsListVision("LHardEncRes", commandsList);
            RetrieveData.CommandsListVision("ErrFunOnTwo[3]", commandsList);
        }

        /// <summary>
        /// Links each command name from InitCommandList to the control that shows it; the names
        /// must match that list exactly for the uploader and downloader to find the control.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, System.Windows.Controls.Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, System.Windows.Controls.Control>();

            RetrieveData.CommandsDictVision("EncType", txt_EncoderType, commandStringToControl);
            RetrieveData.CommandsDictVision("EncRes", txt_Resolution, commandStringToControl);
            RetrieveData.CommandsDictVision("Encdir", this.Check_ReverseEncoderDirection, commandStringToControl);
            RetrieveData.CommandsDictVision("UseMultiTurn", this.Check_UseMultiturnAboslutePosition, commandStringToControl);
            RetrieveData.CommandsDictVision("AuxEncType", this.txt_AuxEncType, commandStringToControl);
            RetrieveData.CommandsDictVision("LoadEncRes", this.txt_LoadEncRes, commandStringToControl);
            RetrieveData.CommandsDictVision("AuxEncDir", this.check_AuxEncDir, commandStringToControl);
            RetrieveData.CommandsDictVision("UseLoadMultiT", this.Check_UseLoadMultiT, commandStringToControl);
            RetrieveData.CommandsDictVision("DualLoopOn", this.check_DualLoopON, commandStringToControl);
            RetrieveData.CommandsDictVision("GearRatio", this.txt_GearRatio, commandStringToControl);
            RetrieveData.CommandsDictVision("MHardEncRes", this.txt_MHardEncRes, commandStringToControl);
            RetrieveData.CommandsDictVision("LHardEncRes", this.txt_LHardEncRes, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrFunOnTwo[3]", this.check_Multiple, commandStringToControl);
        }

        /// <summary>
        /// Builds a two-entry command list for the live motor and load encoder positions, separate
        /// from the configuration list.
        /// </summary>
        private void InitForEncoder(out List<string> commandsList)
        {
            commandsList = new List<string>();
            //motor encoder
            RetrieveData.CommandsListVision("MotorEnc", commandsList);
            //aux encoder position
            RetrieveData.CommandsListVision("LoadEncPos", commandsList);
           

        }
        /// <summary>
        /// Pairs the two position commands with the read-only position text boxes.
        /// </summary>
        private void InitCommandForEncoder(out Dictionary<string, System.Windows.Controls.Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, System.Windows.Controls.Control>();
            //motor encoder
            RetrieveData.CommandsDictVision("MotorEnc", this.txt_Pos, commandStringToControl);
            //aux encoder position
            RetrieveData.CommandsDictVision("LoadEncPos", this.txt_AuxPos, commandStringToControl);
        }

        /// <summary>
        /// Handles failures from the uploader, from downloaders and from the services object. For
        /// senders of type Move_Ptp_Absolute or Move_Ptp_Relative, the command name in the message
        /// is used to turn the matching control red. In every case the window is re-enabled and
        /// ErrorEvent is raised.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // Messages without '=' carry no command name, so the handler returns at once,
                // leaving the window's enabled state unchanged and raising no event.
                int index = e.Message.IndexOf("=");
                if (index < 0)
                {
                    return;
                }
                // Takes the text after the first character up to the '='. For "#EncRes=10000" the
                // '=' sits at index 7, so Substring(1, 6) yields "EncRes".
                string commandStr = e.Message.Substring(1, index - 1);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                       () =>
                       {
                           switch (commandStr)
                           {
                               case "EncType":
                                   this.Com_EncoderType.Foreground = Brushes.Red;
                                   break;
                               case "EncRes":
                                   this.txt_Resolution.Foreground = Brushes.Red; break;
                               case "Encdir":
                                   this.Check_ReverseEncoderDirection.Foreground = Brushes.Red; break;
                               case "UseMultiTurn":
                                   this.Check_UseMultiturnAboslutePosition.Foreground = Brushes.Red; break;
                               case "AuxEncType":
                                   this.com_AuxEncType.Foreground = Brushes.Red; break;
                               case "LoadEncRes":
                                   this.txt_LoadEncRes.Foreground = Brushes.Red; break;
                               case "AuxEncDir":
                                   this.check_AuxEncDir.Foreground = Brushes.Red; break;
                               case "UseLoadMultiT":
                                   this.Check_UseLoadMultiT.Foreground = Brushes.Red; break;
                               case "DualLoopOn":
                                   this.check_DualLoopON.Foreground = Brushes.Red; break;
                               case "GearRatio":
                                   this.txt_GearRatio.Foreground = Brushes.Red; break;
                               // Names not listed here, such as MHardEncRes, leave every colour
                               // unchanged.
                               default: break;
                           }
                       }
               ));
            }
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
              () =>
              {
                  this.IsEnabled = true;
                  this.IMG_Exit.IsEnabled = true;
              }
          ));

            if (this.ErrorEvent != null)
            {
                this.ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// The setter ignores null and empty strings, so an existing axis is never cleared by them.
        /// </summary>
        public string Axis
        {
            set
            {
                if (value == null || value == "")
                {
                    return;
                }
                this.m_Axis = value;
            }
            get
            {
                return this.m_Axis;
            }
        }

        /// <summary>
        /// Empties the mapped controls using the lists from the last Connect or Loaded, then marks
        /// the window disconnected so the next Connect rebuilds everything.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            DataControlsClear clear = new DataControlsClear();
            clear.StartClear(m_CommandsList, m_CommandStringToControl);

            this.IsEnabled = false;
            this.m_IsCanExitTool = true;
            this.IMG_Exit.IsEnabled = false;
            this.m_IsConnected = false;
            // Stops the uploader so no late values arrive after the controls were cleared.
            this.m_DataControlsUploader.Disconnect();
	    LanleRia.Parameter.tdStatus[3] = false;
        }

        /// <summary>
        /// Disables the window for the duration of the read; UploadEndedEventHandler or
        /// ErrorEventHandler enables it again. The dispatcher call lets this run from non-UI
        /// threads such as the download-ended path.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
             () =>
             {
                 this.IsEnabled = false;
                 this.IMG_Exit.IsEnabled = false;
             }
         ));
            string axis = this.Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            this.m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// Sends only the MotorOn request; the actual write happens in ServiceEndedEvent once the
        /// reply arrives.
        /// </summary>
        private void StartDownloading()
        {
            // Passes Axis as it stands, which may be null, while the download itself falls back to
            // "A".
            this.m_MotionGeneralServices.GetMotorOn(this.Axis);
        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Repeats the constructor's setup and also builds the command list and map. The new
        /// uploader and services objects replace the ones made in the constructor, so only handlers
        /// attached here stay active. It finishes by filling the encoder type combo boxes in the
        /// chosen language.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            InitializeComponent();
            InitCommandList(out this.m_CommandsList);
            InitCommandStringToControl(out this.m_CommandStringToControl);
            this.m_IsCanExitTool = true;

            this.m_DataControlsUploader = new DataControlsUploader();
            this.m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(this.UploadEndedEventHandler);
            this.m_DataControlsUploader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.IsEnabled = false;
            this.IMG_Exit.IsEnabled = false;

            this.m_MotionGeneralServices = new MotionGeneralServices();
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(this.ServiceEndedEvent);
            this.m_IsConnected = false;
            m_ONOFF = null;
            ComboBoxIni();
        }

        /// <summary>
        /// Marks the window as closing, hands off to RetrieveData.EncoderClose and clears the
        /// connected flag at index 3.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.EncoderClose();
	    LanleRia.Parameter.tdStatus[3] = false;
             
        }

        /// <summary>
        /// Starts the MotorOn request that leads to the write, then copies the resolution text into
        /// the txt_Resolution box of the window that RetrieveData.GetFenreRelPIDRegulating returns.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            this.StartDownloading();
            RetrieveData.GetFenreRelPIDRegulating().txt_Resolution.Text = this.txt_Resolution.Text;
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            this.StartUploadingData();
        }

        #region 编码器类型与编码器分辨率
        /// <summary>
        /// Writes the resolution for the chosen entry, indices 0 to 12. For example, index 4 writes
        /// "131072". txt_Resolution_SelectionChanged then sets index 4 again, which is already
        /// selected, so the two handlers stop after one round.
        /// </summary>
        private void com_Resolution_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (com_Resolution.SelectedIndex)
            {
                case 0:
                    txt_Resolution.Text = "10000";
                    break;
                case 1:
                    txt_Resolution.Text = "16384";
                    break;
                case 2:
                    txt_Resolution.Text = "32768";
                    break;
                case 3:
                    txt_Resolution.Text = "65536";
                    break;
                case 4:
                    txt_Resolution.Text = "131072";
                    break;
                case 5:
                    txt_Resolution.Text = "262144";
                    break;
                case 6:
                    txt_Resolution.Text = "524288";
                    break;
                case 7:
                    txt_Resolution.Text = "1048576";
                    break;
                case 8:
                    txt_Resolution.Text = "2097152";
                    break;
                case 9:
                    txt_Resolution.Text = "4194304";
                    break;
                case 10:
                    txt_Resolution.Text = "8388608";
                    break;
                case 11:
                    txt_Resolution.Text = "16777216";
                    break;
                case 12:
                    txt_Resolution.Text = "33554432";
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Reverse of com_Resolution_SelectionChanged. Only the thirteen exact strings move the
        /// combo box; any other typed value leaves the current selection as it is.
        /// </summary>
        private void txt_Resolution_SelectionChanged(object sender, RoutedEventArgs e)
        {
            switch (this.txt_Resolution.Text)
            {
                case "10000":
                    com_Resolution.SelectedIndex = 0;
                    break;
                case "16384":
                    com_Resolution.SelectedIndex = 1;
                    break;
                case "32768":
                    com_Resolution.SelectedIndex = 2;
                    break;
                case "65536":
                    com_Resolution.SelectedIndex = 3;
                    break;
                case "131072":
                    com_Resolution.SelectedIndex = 4;
                    break;
                case "262144":
                    com_Resolution.SelectedIndex = 5;
                    break;
                case "524288":
                    com_Resolution.SelectedIndex = 6;
                    break;
                case "1048576":
                    com_Resolution.SelectedIndex = 7;
                    break;
                case "2097152":
                    com_Resolution.SelectedIndex = 8;
                    break;
                case "4194304":
                    com_Resolution.SelectedIndex = 9;
                    break;
                case "8388608":
                    com_Resolution.SelectedIndex = 10;
                    break;
                case "16777216":
                    com_Resolution.SelectedIndex = 11;
                    break;
                case "33554432":
                    com_Resolution.SelectedIndex = 12;
                    break;
            }
        }

        /// <summary>
        /// Same thirteen values as the motor resolution, applied to the load encoder combo box.
        /// </summary>
        private void txt_LoadEncRes_SelectionChanged(object sender, RoutedEventArgs e)
        {
            switch (this.txt_LoadEncRes.Text)
            {
                case "10000":
                    com_LoadEncRes.SelectedIndex = 0;
                    break;
                case "16384":
                    com_LoadEncRes.SelectedIndex = 1;
                    break;
                case "32768":
                    com_LoadEncRes.SelectedIndex = 2;
                    break;
                case "65536":
                    com_LoadEncRes.SelectedIndex = 3;
                    break;
                case "131072":
                    com_LoadEncRes.SelectedIndex = 4;
                    break;
                case "262144":
                    com_LoadEncRes.SelectedIndex = 5;
                    break;
                case "524288":
                    com_LoadEncRes.SelectedIndex = 6;
                    break;
                case "1048576":
                    com_LoadEncRes.SelectedIndex = 7;
                    break;
                case "2097152":
                    com_LoadEncRes.SelectedIndex = 8;
                    break;
                case "4194304":
                    com_LoadEncRes.SelectedIndex = 9;
                    break;
                case "8388608":
                    com_LoadEncRes.SelectedIndex = 10;
                    break;
                case "16777216":
                    com_LoadEncRes.SelectedIndex = 11;
                    break;
                case "33554432":
                    com_LoadEncRes.SelectedIndex = 12;
                    break;
            }
        }

        /// <summary>
        /// Accepts only three values; for example, "524288" selects index 1, and anything else
        /// leaves the selection alone.
        /// </summary>
        private void txt_MHardEncRes_SelectionChanged(object sender, RoutedEventArgs e)
        {
            switch (this.txt_MHardEncRes.Text)
            {
                case "10000":
                    com_MHardEncRes.SelectedIndex = 0;
                    break;
                case "524288":
                    com_MHardEncRes.SelectedIndex = 1;
                    break;
                case "1048576":
                    com_MHardEncRes.SelectedIndex = 2;
                    break;
            }
        }

        /// <summary>
        /// Same three values as txt_MHardEncRes_SelectionChanged, for the load side.
        /// </summary>
        private void txt_LHardEncRes_SelectionChanged(object sender, RoutedEventArgs e)
        {
            switch (this.txt_LHardEncRes.Text)
            {
                case "10000":
                    com_LHardEncRes.SelectedIndex = 0;
                    break;
                case "524288":
                    com_LHardEncRes.SelectedIndex = 1;
                    break;
                case "1048576":
                    com_LHardEncRes.SelectedIndex = 2;
                    break;
            }
        }

        /// <summary>
        /// Mirrors txt_LoadEncRes_SelectionChanged; the indices and strings must stay in the same
        /// order in both.
        /// </summary>
        private void com_LoadEncRes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (com_LoadEncRes.SelectedIndex)
            {
                case 0:
                    txt_LoadEncRes.Text = "10000";
                    break;
                case 1:
                    txt_LoadEncRes.Text = "16384";
                    break;
                case 2:
                    txt_LoadEncRes.Text = "32768";
                    break;
                case 3:
                    txt_LoadEncRes.Text = "65536";
                    break;
                case 4:
                    txt_LoadEncRes.Text = "131072";
                    break;
                case 5:
                    txt_LoadEncRes.Text = "262144";
                    break;
                case 6:
                    txt_LoadEncRes.Text = "524288";
                    break;
                case 7:
                    txt_LoadEncRes.Text = "1048576";
                    break;
                case 8:
                    txt_LoadEncRes.Text = "2097152";
                    break;
                case 9:
                    txt_LoadEncRes.Text = "4194304";
                    break;
                case 10:
                    txt_LoadEncRes.Text = "8388608";
                    break;
                case 11:
                    txt_LoadEncRes.Text = "16777216";
                    break;
                case 12:
                    txt_LoadEncRes.Text = "33554432";
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Index 0, 1 or 2 writes 10000, 524288 or 1048576; a cleared selection (-1) changes
        /// nothing.
        /// </summary>
        private void com_MHardEncRes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (com_MHardEncRes.SelectedIndex)
            {
                case 0:
                    txt_MHardEncRes.Text = "10000";
                    break;
                case 1:
                    txt_MHardEncRes.Text = "524288";
                    break;
                case 2:
                    txt_MHardEncRes.Text = "1048576";
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Same three choices as com_MHardEncRes_SelectionChanged, for the load side.
        /// </summary>
        private void com_LHardEncRes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (com_LHardEncRes.SelectedIndex)
            {
                case 0:
                    txt_LHardEncRes.Text = "10000";
                    break;
                case 1:
                    txt_LHardEncRes.Text = "524288";
                    break;
                case 2:
                    txt_LHardEncRes.Text = "1048576";
                    break;
                default: break;
            }
        }
        #endregion

        /// <summary>
        /// Sends RstMotorEnc for axis "A" through a newly created and subscribed services object. A
        /// one-shot two-second timer then shows a notice, whatever the controller replied.
        /// </summary>
        private void btn_RstLoadEnc_Click(object sender, RoutedEventArgs e)//重置编码器
        {
            this.m_MotionGeneralServices = new MotionGeneralServices();
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(this.ServiceEndedEvent);
            m_MotionGeneralServices.RstMotorEnc("A");
            System.Timers.Timer t = new System.Timers.Timer();
            t.Interval = 2000; //执行间隔时间,单位为毫秒; 
            t.Elapsed += new System.Timers.ElapsedEventHandler(this.WaitCommand_2000);
            // AutoReset false makes the timer fire once, so the notice appears a single time per
            // click.
            t.AutoReset = false;
            t.Enabled = true;
            t.Start();
        }
        /// <summary>
        /// Sends RstLoadEnc for axis "A" the same way as btn_RstLoadEnc_Click, with the same
        /// two-second one-shot notice.
        /// </summary>
        private void btn_laotorEnc_Click(object sender, RoutedEventArgs e)//清空编码器
        {

            this.m_MotionGeneralServices = new MotionGeneralServices();
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(this.ServiceEndedEvent);
            m_MotionGeneralServices.RstLoadEnc("A");

            System.Timers.Timer t = new System.Timers.Timer();
            t.Interval = 2000; //执行间隔时间,单位为毫秒; 
            t.Elapsed += new System.Timers.ElapsedEventHandler(this.WaitCommand_2000);
            t.AutoReset = false;
            t.Enabled = true;
            t.Start();
        }

        /// <summary>
        /// Runs on the timer's thread pool thread. Parameter.comboboxStyle picks the message
        /// language, false for Chinese and true for English, the same switch ComboBoxIni uses.
        /// </summary>
        private void WaitCommand_2000(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!Parameter.comboboxStyle)
                MessageBox.Show("编码器已重置！", "提示");
            else
                MessageBox.Show("The encoder has been reset" , "Tip");
        }

        /// <summary>
        /// Fills both language versions, so a label from either list resolves. Some labels share a
        /// code, such as "2" and "258". The B-connector EnDat labels have no key, so choosing them
        /// leaves the text box unchanged.
        /// </summary>
        private void InitialDicEncoderTypeValue()
        {
            m_DicEncoderTypeValue.Clear();
            m_DicEncoderTypeValue["无效选项"] = "0";
            m_DicEncoderTypeValue["A接口 增量-ABZ"] = "1";
            m_DicEncoderTypeValue["A接口 零差云控绝对式"] = "2";
            m_DicEncoderTypeValue["A接口 多摩川绝对式"] = "2";
            m_DicEncoderTypeValue["A接口 零差云控关节"] = "3";
            m_DicEncoderTypeValue["A接口 尼康绝对式"] = "4";
            m_DicEncoderTypeValue["A接口 海德汉 EnDat"] = "6";
            m_DicEncoderTypeValue["A接口 雷尼绍 SSI"] = "22";
            m_DicEncoderTypeValue["A接口 雷尼绍 Biss"] = "23";
            m_DicEncoderTypeValue["B接口 增量-ABZ"] = "257";
            m_DicEncoderTypeValue["B接口 零差云控绝对式"] = "258";
            m_DicEncoderTypeValue["B接口 多摩川绝对式"] = "258";
            m_DicEncoderTypeValue["B接口 尼康绝对式"] = "260";
            m_DicEncoderTypeValue["B接口 雷尼绍 SSI"] = "278";
            m_DicEncoderTypeValue["B接口 雷尼绍 Biss"] = "279";
            m_DicEncoderTypeValue["B接口 零差云控关节"] = "259";
            m_DicEncoderTypeValue["Invalid"] = "0";
            m_DicEncoderTypeValue["A-Connector Increment-ABZ"] = "1";
            m_DicEncoderTypeValue["A-Connector FenreRel Absolute"] = "2";
            m_DicEncoderTypeValue["A-Connector Tamagawa Absolute"] = "2";
            m_DicEncoderTypeValue["A-Connector FenreRel eCoder"] = "3";
            m_DicEncoderTypeValue["A-Connector Nikon Absolute"] = "4";
            m_DicEncoderTypeValue["A-Connector Heidenhain EnDat"] = "6";
            m_DicEncoderTypeValue["A-Connector Renishaw SSI"] = "22";
            m_DicEncoderTypeValue["A-Connector Renishaw Biss"] = "23";
            m_DicEncoderTypeValue["B-Connector Increment-ABZ"] = "257";
            m_DicEncoderTypeValue["B-Connector FenreRel Absolute"] = "258";
            m_DicEncoderTypeValue["B-Connector Tamagawa Absolute"] = "258";
            m_DicEncoderTypeValue["B-Connector Nikon Absolute"] = "260";
            m_DicEncoderTypeValue["B-Connector Renishaw SSI"] = "278";
            m_DicEncoderTypeValue["B-Connector Renishaw Biss"] = "279";
            m_DicEncoderTypeValue["B-Connector FenreRel eCoder"] = "259";
        }
        /// <summary>
        /// SelectedValue is a plain string when ComboBoxIni supplied the items. When items are
        /// ComboBoxItem objects, their ToString adds the type name as a prefix, which the Replace
        /// removes before the lookup.
        /// </summary>
        private void Com_EncoderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Com_EncoderType.SelectedValue.ToString();
            text = text.Replace("System.Windows.Controls.ComboBoxItem: ", "");
            string value;
            if (m_DicEncoderTypeValue.TryGetValue(text, out value))
                txt_EncoderType.Text = value;
        }

        /// <summary>
        /// Maps a code back to its position in the ComboBoxIni list. Shared codes pick the first
        /// label, so "2" selects index 2 and "258" selects index 10. For example, "259" selects
        /// index 12, the B-connector eCoder entry.
        /// </summary>
        private void txt_EncoderType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            switch (this.txt_EncoderType.Text)
            {
                case "0":
                    Com_EncoderType.SelectedIndex = 0;
                    break;
                case "1":
                    Com_EncoderType.SelectedIndex = 1;
                    break;
                case "2":
                    Com_EncoderType.SelectedIndex = 2;
                    break;
                case "3":
                    Com_EncoderType.SelectedIndex = 4;
                    break;
                case "4":
                    Com_EncoderType.SelectedIndex = 5;
                    break;
                case "6":
                    Com_EncoderType.SelectedIndex = 6;
                    break;
                case "22":
                    Com_EncoderType.SelectedIndex = 7;
                    break;
                case "23":
                    Com_EncoderType.SelectedIndex = 8;
                    break;
                case "257":
                    Com_EncoderType.SelectedIndex = 9;
                    break;
                case "258":
                    Com_EncoderType.SelectedIndex = 10;
                    break;
                case "259":
                    Com_EncoderType.SelectedIndex = 12;
                    break;
                case "260":
                    Com_EncoderType.SelectedIndex = 13;
                    break;
                case "278":
                    Com_EncoderType.SelectedIndex = 15;
                    break;
                case "279":
                    Com_EncoderType.SelectedIndex = 16;
                    break;
            }
        }

        /// <summary>
        /// Same lookup as Com_EncoderType_SelectionChanged, writing the auxiliary encoder type
        /// code.
        /// </summary>
        private void com_AuxEncType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = com_AuxEncType.SelectedValue.ToString();
            text = text.Replace("System.Windows.Controls.ComboBoxItem: ", "");
            string value;
            if (m_DicEncoderTypeValue.TryGetValue(text, out value))
                txt_AuxEncType.Text = value;
        }

        /// <summary>
        /// Index 0 or 1 writes the matching digit; any other selection leaves the text as it is.
        /// </summary>
        private void com_LoadEncMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (com_LoadEncMode.SelectedIndex)
            {
                case 0:
                    txt_LoadEncMode.Text = "0";
                    break;
                case 1:
                    txt_LoadEncMode.Text = "1";
                    break;
            }
        }
        /// <summary>
        /// Uses the same code-to-index table as txt_EncoderType_SelectionChanged, because both
        /// combo boxes share one item list.
        /// </summary>
        private void txt_AuxEncType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            switch (this.txt_AuxEncType.Text)
            {
                case "0":
                    com_AuxEncType.SelectedIndex = 0;
                    break;
                case "1":
                    com_AuxEncType.SelectedIndex = 1;
                    break;
                case "2":
                    com_AuxEncType.SelectedIndex = 2;
                    break;
                case "3":
                    com_AuxEncType.SelectedIndex = 4;
                    break;
                case "4":
                    com_AuxEncType.SelectedIndex = 5;
                    break;
                case "6":
                    com_AuxEncType.SelectedIndex = 6;
                    break;
                case "22":
                    com_AuxEncType.SelectedIndex = 7;
                    break;
                case "23":
                    com_AuxEncType.SelectedIndex = 8;
                    break;
                case "257":
                    com_AuxEncType.SelectedIndex = 9;
                    break;
                case "258":
                    com_AuxEncType.SelectedIndex = 10;
                    break;
                case "259":
                    com_AuxEncType.SelectedIndex = 12;
                    break;
                case "260":
                    com_AuxEncType.SelectedIndex = 13;
                    break;
                case "278":
                    com_AuxEncType.SelectedIndex = 15;
                    break;
                case "279":
                    com_AuxEncType.SelectedIndex = 16;
                    break;
            }
        }

        /// <summary>
        /// Only "0" and "1" move the combo box.
        /// </summary>
        private void txt_LoadEncMode_SelectionChanged(object sender, RoutedEventArgs e)
        {
            switch (this.txt_LoadEncMode.Text)
            {
                case "0":
                    com_LoadEncMode.SelectedIndex = 0;
                    break;
                case "1":
                    com_LoadEncMode.SelectedIndex = 1;
                    break;
            }
        }

        #region 按钮 屏蔽
        /// <summary>
        /// When ProductNumber is "70" and Shield is set, disables every editing control and the
        /// read and apply buttons, leaving the window view-only. The load encoder clear button is
        /// disabled on every connect; Check_UseLoadMultiT_Checked enables it again.
        /// </summary>
        private void ButtonShield()
        {
            if ((Parameter.ProductNumber == "70") && Parameter.Shield)
            {
                txt_Pos.IsEnabled = false;
                txt_AuxPos.IsEnabled = false;
                txt_Resolution.IsEnabled = false;
                txt_AbsolutePositionOffset.IsEnabled = false;
                txt_LoadEncRes.IsEnabled = false;
                txt_GearRatio.IsEnabled = false;
                txt_HighBMaskA.IsEnabled = false;
                txt_MultiResA.IsEnabled = false;
                txt_ClockFrqA.IsEnabled = false;
                txt_TotalBitsA.IsEnabled = false;
                txt_ErrorMaskA.IsEnabled = false;
                txt_ErrorBNumA.IsEnabled = false;
                txt_ErrorBlogicA.IsEnabled = false;
                txt_HighBMaskB.IsEnabled = false;
                txt_MultiResB.IsEnabled = false;
                txt_ClockFrqB.IsEnabled = false;
                txt_TotalBitsB.IsEnabled = false;
                txt_ErrorMaskB.IsEnabled = false;
                txt_ErrorBNumB.IsEnabled = false;
                txt_ErrorBlogicB.IsEnabled = false;
                Com_EncoderType.IsEnabled = false;
                com_Resolution.IsEnabled = false;
                com_AuxEncType.IsEnabled = false;
                com_LoadEncRes.IsEnabled = false;
                btn_RstLoadEnc.IsEnabled = false;
                btn_Apply.IsEnabled = false;
                btn_Read.IsEnabled = false;
                Check_ReverseEncoderDirection.IsEnabled = false;
                Check_UseMultiturnAboslutePosition.IsEnabled = false;
                check_AuxEncDir.IsEnabled = false;
                Check_UseLoadMultiT.IsEnabled = false;
                check_DualLoopON.IsEnabled = false;
                com_MHardEncRes.IsEnabled = false;
                com_LHardEncRes.IsEnabled = false;
                com_LoadEncMode.IsEnabled = false;
                txt_MHardEncRes.IsEnabled = false;
                txt_LHardEncRes.IsEnabled = false;
            }
            this.btn_laotorEnc.IsEnabled = false;
        }
        #endregion

        #region 小数点
        /// <summary>
        /// Undoes a typed or pasted change when the whole text no longer parses as a double. For
        /// example, typing "a" after "12" gives offset 2 and length 1, so "12a" turns back into
        /// "12" with the caret at 2. Deletions have no added length and are not checked.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbox = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];

            e.Changes.CopyTo(changes, 0);

            int index = changes[0].Offset;

            if (changes[0].AddedLength > 0)
            {
                double num = 0;

                if (!Double.TryParse(tbox.Text, out num))
                {
                    // Setting Text raises this handler again, but the restored text parses, so
                    // nothing more is removed.
                    tbox.Text = tbox.Text.Remove(index, changes[0].AddedLength);
                    tbox.Select(index, 0);
                }
            }
        }
        /// <summary>
        /// Blocks any input containing a character other than a digit, '.' or '-'. Combinations of
        /// these that do not form a number are left to TBOX_TextChanged.
        /// </summary>
        private void tb_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)

        {

            Regex r = new Regex("[^0-9.-]+"); //匹配非数字

            e.Handled = r.IsMatch(e.Text);
        }
        #endregion

        #region 编码器显示与隐藏
        /// <summary>
        /// Shows or hides the seven label and text box pairs of the A-connector detail fields
        /// together, so a label never appears without its box.
        /// </summary>
        private void controlADisplay(Visibility flag)
        {
            label_HighBMaskA.Visibility = flag;
            label_MultiResA.Visibility = flag;
            label_ClockFrqA.Visibility = flag;
            label_TotalBitsA.Visibility = flag;
            label_ErrorMaskA.Visibility = flag;
            label_ErrorBNumA.Visibility = flag;
            label_ErrorBlogicA.Visibility = flag;

            txt_HighBMaskA.Visibility = flag;
            txt_MultiResA.Visibility = flag;
            txt_ClockFrqA.Visibility = flag;
            txt_TotalBitsA.Visibility = flag;
            txt_ErrorMaskA.Visibility = flag;
            txt_ErrorBNumA.Visibility = flag;
            txt_ErrorBlogicA.Visibility = flag;
        }

        /// <summary>
        /// Same as controlADisplay for the seven B-connector detail fields.
        /// </summary>
        private void controlBDisplay(Visibility flag)
        {
            label_HighBMaskB.Visibility = flag;
            label_MultiResB.Visibility = flag;
            label_ClockFrqB.Visibility = flag;
            label_TotalBitsB.Visibility = flag;
            label_ErrorMaskB.Visibility = flag;
            label_ErrorBNumB.Visibility = flag;
            label_ErrorBlogicB.Visibility = flag;

            txt_HighBMaskB.Visibility = flag;
            txt_MultiResB.Visibility = flag;
            txt_ClockFrqB.Visibility = flag;
            txt_TotalBitsB.Visibility = flag;
            txt_ErrorMaskB.Visibility = flag;
            txt_ErrorBNumB.Visibility = flag;
            txt_ErrorBlogicB.Visibility = flag;
        }
        #endregion

        private void ServoTitle_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void txt_GearRatioChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Works only for a button placed directly on a Canvas, and returns for anything else. It
        /// raises the button's Z index to one above the highest Z index among its siblings.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;

            Canvas parent = element.Parent as Canvas;
            if (parent == null)
                return;

            var maxZ = parent.Children.OfType<UIElement>()
            .Where(x => x != element)
            .Select(x => Panel.GetZIndex(x)).Max();

            Panel.SetZIndex(element, maxZ + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Both combo boxes share one list instance, and the label order must match the index
        /// tables in txt_EncoderType_SelectionChanged and txt_AuxEncType_SelectionChanged. Each
        /// label must also be a key in m_DicEncoderTypeValue for the code lookup to work.
        /// </summary>
        private void ComboBoxIni()
        {
            if (!Parameter.comboboxStyle)
            {
                List<string> ComboBoxItem = new List<string>();
                ComboBoxItem.Clear();
                ComboBoxItem.Add("无效选项");
                ComboBoxItem.Add("A接口 增量-ABZ");
                ComboBoxItem.Add("A接口 零差云控绝对式");
                ComboBoxItem.Add("A接口 多摩川绝对式");
                ComboBoxItem.Add("A接口 零差云控关节");
                ComboBoxItem.Add("A接口 尼康绝对式");
                ComboBoxItem.Add("A接口 海德汉 EnDat");
                ComboBoxItem.Add("A接口 雷尼绍 SSI");
                ComboBoxItem.Add("A接口 雷尼绍 Biss");
                ComboBoxItem.Add("B接口 增量-ABZ");
                ComboBoxItem.Add("B接口 零差云控绝对式");
                ComboBoxItem.Add("B接口 多摩川绝对式");
                ComboBoxItem.Add("B接口 零差云控关节");
                ComboBoxItem.Add("B接口 尼康绝对式");
                ComboBoxItem.Add("B接口 海德汉 EnDat");
                ComboBoxItem.Add("B接口 雷尼绍 SSI");
                ComboBoxItem.Add("B接口 雷尼绍 Biss");
                Com_EncoderType.ItemsSource = ComboBoxItem;
                com_AuxEncType.ItemsSource = ComboBoxItem;
            }
            else
            {
                List<string> ComboBoxItem = new List<string>();
                ComboBoxItem.Clear();
                ComboBoxItem.Add("Invalid");
                ComboBoxItem.Add("A-Connector Increment-ABZ");
                ComboBoxItem.Add("A-Connector FenreRel Absolute");
                ComboBoxItem.Add("A-Connector Tamagawa Absolute");
                ComboBoxItem.Add("A-Connector FenreRel eCoder");
                ComboBoxItem.Add("A-Connector Nikon Absolute");
                ComboBoxItem.Add("A-Connector Heidenhain EnDat");
                ComboBoxItem.Add("A-Connector Renishaw SSI");
                ComboBoxItem.Add("A-Connector Renishaw Biss");
                ComboBoxItem.Add("B-Connector Increment-ABZ");
                ComboBoxItem.Add("B-Connector FenreRel Absolute");
                ComboBoxItem.Add("B-Connector Tamagawa Absolute");
                ComboBoxItem.Add("B-Connector FenreRel eCoder");
                ComboBoxItem.Add("B-Connector Nikon Absolute");
                ComboBoxItem.Add("B-Connector Heidenhain EnDat");
                ComboBoxItem.Add("B-Connector Renishaw SSI");
                ComboBoxItem.Add("B-Connector Renishaw Biss");
                Com_EncoderType.ItemsSource = ComboBoxItem;
                com_AuxEncType.ItemsSource = ComboBoxItem;
            }
        }

        /// <summary>
        /// Copies two entries of Parameter.drPageList into the position boxes through the
        /// dispatcher, so other threads can call it, for example through the static instance field.
        /// </summary>
        public void getData()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.txt_Pos.Text = Parameter.drPageList[14];
                this.txt_AuxPos.Text = Parameter.drPageList[8];
            }));
        }

        /// <summary>
        /// Checking the load multiturn option enables the load encoder clear button that
        /// ButtonShield disables on connect; unchecking it does not disable the button again.
        /// </summary>
        private void Check_UseLoadMultiT_Checked(object sender, RoutedEventArgs e)
        {
            btn_laotorEnc.IsEnabled =true;
        }

      
      
    }
}
