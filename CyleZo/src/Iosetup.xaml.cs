/*
 * Backs a WPF window that reads, edits and writes a drive's digital I/O settings: the function
 * code of six inputs and six outputs, the output port bits, the two logic-switch words, the
 * control source, the STO option pair and the in-target tolerance and time. Connect pairs each
 * command name with the control that shows its value, and DataControlsUploader fills those
 * controls. UploadEndedEventHandler then turns the numeric codes into combo box selections and the
 * bit words into lamp and switch images. User clicks go the other way: images are summed back into
 * bit words in the text boxes and StatusClass.Instance, and combo choices become codes through
 * m_InOrOutModeValue. Apply sends the command list through DataControlsDownloader. The shared
 * state is the command list and map, the StatusClass.Instance control lists and values, the
 * m_IsUploading guard and the static instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using BelviVo;
using PriveVel;

using LanleRia;
using System.Text.RegularExpressions;

using System.Windows.Threading;
using System.Windows.Media;

using OscilloscopeLibrary;
using VelraZo;
using System.IO;



namespace CyleZo
{
    /// <summary>
    /// Interaction logic for IOSetup.xaml
    /// </summary>
    public partial class IOSetup : Window
    {
        /// <summary>
        /// Set true by Apply and reset to false whenever the window closes or disconnects.
        /// </summary>
        private bool Click = false;
        /// <summary>
        /// Counts selection changes of COMOB_ErrFunOn14; while it is 0 the next change is
        /// swallowed, so one selection after a reset does not write ErrFunOn values to the drive.
        /// </summary>
        private int times = 0;
        /// <summary>
        /// Goes false when a key is typed into an edited box (TextBox_KeyUp) and back to true when
        /// an upload or download ends, on disconnect and on construction.
        /// </summary>
        private bool m_IsCanExitTool;
        /// <summary>
        /// Ordered command names sent to the uploader and downloader; InitCommandList builds the
        /// full set, Clear swaps in a three-entry set, and StartDownloading removes the two
        /// ErrFunOn entries from it.
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// Maps each command name in m_CommandsList to the control whose text carries its value, so
        /// uploads write into these controls and downloads read from them.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;
        private List<string> m_CommandsInputList;
        private Dictionary<string, Control> m_CommandInputStringToTextBox;
        /// <summary>
        /// Set true only after Connect has found a connection and started the first upload;
        /// constructor, Connect's setup steps and Disconnect leave it false.
        /// </summary>
        private bool m_IsConnected;
        /// <summary>
        /// Raised at the end of UploadEndedEventHandler, after every control has been refreshed
        /// from the uploaded values.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        /// <summary>
        /// Raised by DownloadEndedEventHandler before the text boxes are masked and the images are
        /// redrawn.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;
        /// <summary>
        /// Forwarded from the uploader's or downloader's error event once the window and close
        /// button are enabled again.
        /// </summary>
        public event SimpleEvent ErrorEvent;


        /// <summary>
        /// Holds "first" until the window loads, null while it is open and "Close" once it starts
        /// closing.
        /// </summary>
        public string m_ONOFF="first";

        /// <summary>
        /// The window starts disabled and stays so until Connect finds a live connection; Connect
        /// repeats every setup step done here, with a new uploader of its own.
        /// </summary>
        public IOSetup()
        {
            InitializeComponent();
            m_IsCanExitTool = true;
            m_CommandsInputList = new List<string>();
            m_CommandInputStringToTextBox = new Dictionary<string, Control>();
            m_DataControlsUploader = new DataControlsUploader();
            // Uploader events are wired once per uploader instance; both handlers reset
            // m_IsUploading, so without them StartUploadingData would refuse every later read.
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            this.IsEnabled = false;
            m_IsConnected = false;

            // Fills the label-to-code table before ComboBox_SelectionChanged can look up a label
            // in it.
            InitialInOrOutModeValue();

            // The static instance always points to the window built or connected most recently.
            IOSetup.instance = this;
        }

        /// <summary>
        /// Maps every label shown in the twelve function combo boxes, in both languages, to the
        /// numeric mode code written into the matching txt_DIn/txt_DOut box.
        /// </summary>
        Dictionary<string, string> m_InOrOutModeValue = new Dictionary<string, string>();

        /// <summary>
        /// Uses indexer assignment, so calling it again (Connect does) overwrites the same keys
        /// instead of throwing on duplicates.
        /// </summary>
        private void InitialInOrOutModeValue()
        {
            m_InOrOutModeValue.Clear();
            m_InOrOutModeValue["未使用"] = "0";
            m_InOrOutModeValue["使能"] = "2";
            m_InOrOutModeValue["反向位置极限"] = "9";
            m_InOrOutModeValue["正向位置极限"] = "10";
            m_InOrOutModeValue["STOA"] = "11";
            m_InOrOutModeValue["机械刹车"] = "13";
            m_InOrOutModeValue["STOB"] = "15";

            // The English input list in ComboBoxIni reuses the "STOA" and "STOB" keys set above;
            // "Speed11" and "Speed12" carry the same codes 11 and 15 under other names.
            m_InOrOutModeValue["None"] = "0";
            m_InOrOutModeValue["Enable"] = "2";
            m_InOrOutModeValue["Inverse Position Limit"] = "9";
            m_InOrOutModeValue["Direct Position Limit"] = "10";
            m_InOrOutModeValue["Speed11"] = "11";
            m_InOrOutModeValue["Brake"] = "13";
            m_InOrOutModeValue["Speed12"] = "15";
            // Output labels start here; output codes overlap input codes (2 is both an input and
            // an output code), which works because the labels themselves differ.
            m_InOrOutModeValue["报警输出"] = "1";
            m_InOrOutModeValue["定位完成信号输出"] = "2";
            m_InOrOutModeValue["使能状态输出"] = "3";
            m_InOrOutModeValue["电机刹车信号输出"] = "16";
            m_InOrOutModeValue["Motor Fault"] = "1";
            m_InOrOutModeValue["End of Motion Signal Output"] = "2";
            m_InOrOutModeValue["Motor Status"] = "3";
            m_InOrOutModeValue["Motor Brake Signal Output"] = "16";

        }


        /// <summary>
        /// Rebuilds the command list and the name-to-control map from scratch; AddToMessagesList
        /// gets both by ref and is given the control that holds each value.
        /// </summary>
        private void InitCommandList()
        {
            m_CommandsList = new List<string>();
            m_CommandStringToControl = new Dictionary<string, Control>();

            Services currentService = new Services();
            currentService.AddToMessagesList("DOutPort", TBOX_OutputContent, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DInLog", TBOX_DInLogContent, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DOutLog", TBOX_DOutLogContent, false, ref m_CommandsList, ref m_CommandStringToControl);

            // The six input mode commands write their codes into the txt_DInNNMode boxes, and
            // UploadEndedEventHandler turns those codes into combo selections.
            currentService.AddToMessagesList("DInMode[1]", txt_DIn01Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DInMode[2]", txt_DIn02Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DInMode[3]", txt_DIn03Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DInMode[4]", txt_DIn04Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DInMode[5]", txt_DIn05Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DInMode[6]", txt_DIn06Mode, false, ref m_CommandsList, ref m_CommandStringToControl);

            // Output mode commands use the same pattern, indexed 1 to 6 like the combo boxes they
            // drive.
            currentService.AddToMessagesList("DOutMode[1]", txt_DOut01Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DOutMode[2]", txt_DOut02Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DOutMode[3]", txt_DOut03Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DOutMode[4]", txt_DOut04Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DOutMode[5]", txt_DOut05Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("DOutMode[6]", txt_DOut06Mode, false, ref m_CommandsList, ref m_CommandStringToControl);


            // CtrlSource lands in TBOX_Mode, whose TextChanged handler shows the notice and
            // enables or disables the rest of the window.
            currentService.AddToMessagesList("CtrlSource", TBOX_Mode, false, ref m_CommandsList, ref m_CommandStringToControl);
            // The two ErrFunOn values fill hidden text boxes whose TextChanged handlers move
            // COMOB_ErrFunOn14 to the matching option.
            currentService.AddToMessagesList("ErrFunOn[4]", TBOX_ErrFunon4, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("ErrFunOn[14]", TBOX_ErrFunon14, false, ref m_CommandsList, ref m_CommandStringToControl);
            currentService.AddToMessagesList("InTargetTol", txt_InTargetPosition, false, ref m_CommandsList, ref m_CommandStringToControl);//定位完成宽度
            currentService.AddToMessagesList("InTargetTime", txt_InTargetTime, false, ref m_CommandsList, ref m_CommandStringToControl);//定位完成时间
        }

        #region open the IO setup

        /// <summary>
        /// Connect to the open information
        /// </summary>
        public void Connect()
        {
            // Resets the STO combo box first; a change here goes through
            // COMOB_ErrFunOn14_SelectionChanged, which swallows it while times is 0.
            COMOB_ErrFunOn14.SelectedIndex = 0;
            // Re-runs the constructor's setup, including a new uploader, so a reconnect starts
            // with empty input lists and the uploader events wired afresh.
            InitializeComponent();
            m_IsCanExitTool = true;
            m_CommandsInputList = new List<string>();
            m_CommandInputStringToTextBox = new Dictionary<string, Control>();
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            this.IsEnabled = false;
            m_IsConnected = false;

            InitialInOrOutModeValue();

            IOSetup.instance = this;

            if (m_IsConnected)
                return;

            // Must run before StartUploadingData, which returns at once while the command list or
            // map is null.
            InitCommandList();
            this.IsEnabled = false;

            // With no current connection the window stays disabled and no upload starts.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
                return;

            // 0x1fff is 8191, the low 13 bits; DownloadEndedEventHandler applies it to the two
            // logic-switch words.
            m_InputsMask = (uint)0x1fff;

            // These lists must be in StatusClass before the upload ends, because the upload
            // handler paints lamps and switches through them and skips the painting while a list
            // is null.
            InitDigitalOutList();
            InitOutLogSwitchList();
            InitInLogSwitchList();


            this.IsEnabled = true;

            m_IsConnected = true;


            // Reads every command in m_CommandsList from the drive; the controls are filled when
            // UploadEndedEventHandler runs.
            StartUploadingData();

            // Paints the six lamps from LanleRia.Parameter.inPort as it stands at connect time.
            setLED();//Set up the traffic light
        }


        /// <summary>
        /// Builds a list holding only CtrlSource, filled through RetrieveData instead of Services.
        /// </summary>
        private void InitCommandList2(out List<string> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("CtrlSource", commandsList);
        }

        /// <summary>
        /// Pairs CtrlSource with TBOX_Mode in a fresh map through RetrieveData.
        /// </summary>
        private void InitCommandStringToControl2(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("CtrlSource", TBOX_Mode, commandStringToControl);
        }


        /// <summary>
        /// Clears the shown values first, then releases the uploader and the status handler, and
        /// closes the status handler but not this window.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            // Clear replaces m_CommandsList with a three-command list, so a read after this covers
            // only DOutPort, DOutLog and DInLog until Connect rebuilds the full list.
            Clear();
            m_IsCanExitTool = true;

            m_DataControlsUploader.Disconnect();
            if (m_StatusHandler != null)
                m_StatusHandler.Disconnect(isCommunicationError);

            // Resetting times makes the next STO combo selection change be swallowed again.
            this.Click = false;
            this.times = 0;
            ThisClose();

        }


        /// <summary>
        /// Blanks the output port and both logic-switch words through DataControlsClear, then
        /// forces the text to "0" and every lamp and switch off so the images match.
        /// </summary>
        private void Clear()
        {
            m_CommandsList = new List<string>();
            m_CommandStringToControl = new Dictionary<string, Control>();

            m_CommandsList.Add("DOutPort");
            m_CommandsList.Add("DOutLog");
            m_CommandsList.Add("DInLog");

            m_CommandStringToControl.Add("DOutPort", TBOX_OutputContent);
            m_CommandStringToControl.Add("DOutLog", TBOX_DOutLogContent);
            m_CommandStringToControl.Add("DInLog", TBOX_DInLogContent);

            // DataControlsClear gets the same command-name and control pairing the uploader uses.
            DataControlsClear clear = new DataControlsClear();

            clear.StartClear(m_CommandsList, m_CommandStringToControl);


            SetOutputLedsAcordingToNumber(0);

            TBOX_OutputContent.Text = "0";
            // Each SetSwitchAcordingToNumber call runs just before its text box is set to "0", so
            // the image and the text both read zero.
            SetSwitchAcordingToNumber(0, StatusClass.Instance.m_OutLogSwitchIOSetup);
            TBOX_DOutLogContent.Text = "0";
            SetSwitchAcordingToNumber(0, StatusClass.Instance.m_InLogSwitchIOSetup);
            TBOX_DInLogContent.Text = "0";
        }


        /// <summary>
        /// The list order is the bit order: input switch 1 is bit 0 (value 1) and switch 6 is bit 5
        /// (value 32) in the DInLog word.
        /// </summary>
        private void InitInLogSwitchList()
        {
            StatusClass.Instance.m_InLogSwitchIOSetup = new List<Switch>();

            StatusClass.Instance.m_InLogSwitchIOSetup.Add(LED_DigSwitchInput1);
            StatusClass.Instance.m_InLogSwitchIOSetup.Add(LED_DigSwitchInput2);
            StatusClass.Instance.m_InLogSwitchIOSetup.Add(LED_DigSwitchInput3);
            StatusClass.Instance.m_InLogSwitchIOSetup.Add(LED_DigSwitchInput4);
            StatusClass.Instance.m_InLogSwitchIOSetup.Add(LED_DigSwitchInput5);
            StatusClass.Instance.m_InLogSwitchIOSetup.Add(LED_DigSwitchInput6);

        }
        /// <summary>
        /// Same bit order for the DOutLog word: output switch 1 is bit 0 and switch 6 is bit 5.
        /// </summary>
        private void InitOutLogSwitchList()
        {
            StatusClass.Instance.m_OutLogSwitchIOSetup = new List<Switch>();

            StatusClass.Instance.m_OutLogSwitchIOSetup.Add(LED_DigSwitchOutput1);
            StatusClass.Instance.m_OutLogSwitchIOSetup.Add(LED_DigSwitchOutput2);
            StatusClass.Instance.m_OutLogSwitchIOSetup.Add(LED_DigSwitchOutput3);
            StatusClass.Instance.m_OutLogSwitchIOSetup.Add(LED_DigSwitchOutput4);
            StatusClass.Instance.m_OutLogSwitchIOSetup.Add(LED_DigSwitchOutput5);
            StatusClass.Instance.m_OutLogSwitchIOSetup.Add(LED_DigSwitchOutput6);


        }

        /// <summary>
        /// Lamp n stands for bit n-1 of DOutPort; GetOutputLedsSumming and
        /// SetOutputLedsAcordingToNumber both rely on this order.
        /// </summary>
        private void InitDigitalOutList()
        {
            StatusClass.Instance.m_DigitalIOSetupOutList = new List<IOImage>();

            StatusClass.Instance.m_DigitalIOSetupOutList.Add(LED_DigOutput1);
            StatusClass.Instance.m_DigitalIOSetupOutList.Add(LED_DigOutput2);
            StatusClass.Instance.m_DigitalIOSetupOutList.Add(LED_DigOutput3);
            StatusClass.Instance.m_DigitalIOSetupOutList.Add(LED_DigOutput4);
            StatusClass.Instance.m_DigitalIOSetupOutList.Add(LED_DigOutput5);
            StatusClass.Instance.m_DigitalIOSetupOutList.Add(LED_DigOutput6);

        }


        /// <summary>
        /// Created by the constructor and again by Connect; Disconnect releases it.
        /// </summary>
        DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Masks the logic-switch words after a download; set to 0x1fff by Connect.
        /// </summary>
        uint m_InputsMask;
        /// <summary>
        /// Set while a read is running; cleared by UploadEndedEventHandler or ErrorEventHandler,
        /// and only that lets StartUploadingData start another read.
        /// </summary>
        bool m_IsUploading = false;

        /// <summary>
        /// Starts a read of every command in m_CommandsList into its mapped control.
        /// </summary>
        private void StartUploadingData()
        {
            if (m_CommandsList == null || m_CommandStringToControl == null)
                return;

            // A second click on Read during a running upload is ignored instead of starting a read
            // that overlaps the first.
            if (m_IsUploading)
                return;

            m_IsUploading = true;

            // An unset Axis, null or "", falls back to axis "A"; any other value is passed through
            // unchanged.
            string initial = Axis;
            if (initial == null || initial == "")
                initial = "A";

            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, initial);

        }

        /// <summary>
        /// Same read as StartUploadingData but without the null and busy checks, and it leaves
        /// m_IsUploading unchanged.
        /// </summary>
        private void StartUploadingData2()
        {
            string initial = Axis;
            if (initial == null || initial == "")
                initial = "A";

            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, initial);

        }
        /// <summary>
        /// Writes the current control values for every command in m_CommandsList to the drive,
        /// using a new downloader on each call.
        /// </summary>
        private void StartDownloading()
        {
            DataControlsDownloader downloader = new DataControlsDownloader();

            downloader.DownloadingEndedEvent += DownloadEndedEventHandler;
            downloader.ErrorEvent += ErrorEventHandler;

            string initial = Axis;
            if (initial == null || initial == "")
                initial = "A";
            //The default axis is A

            //If you do not send the current modification parameters are modified for all the movement of its associated after the modified parameters will be checked and issued
            if (m_CommandsList.Contains("ErrFunOn[4]"))
                m_CommandsList.Remove("ErrFunOn[4]");
            if (m_CommandsList.Contains("ErrFunOn[14]"))
                m_CommandsList.Remove("ErrFunOn[14]");

            // The ErrFunOn removals above persist in m_CommandsList, so later reads skip those two
            // commands until InitCommandList rebuilds the list.
            downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, initial);

        }
        #endregion

        #region Update IO setup Contral

        /// <summary>
        /// Runs when the uploader finishes; each Dispatcher.Invoke runs its update on the UI thread
        /// and waits for it, so the handler works whichever thread raises it, and the updates
        /// happen in order.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {

            // Clears the busy flag first, so a Read click works even if a later step throws.
            m_IsUploading = false;

            int number;

            // A failed parse leaves number at 0, which turns every lamp off; the switch words
            // below behave the same way.
            TBOX_OutputContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { int.TryParse(TBOX_OutputContent.Text, out number); SetOutputLedsAcordingToNumber(number); }));
            TBOX_DOutLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { int.TryParse(TBOX_DOutLogContent.Text, out number); SetSwitchAcordingToNumber(number, StatusClass.Instance.m_OutLogSwitchIOSetup); }));
            TBOX_DInLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { int.TryParse(TBOX_DInLogContent.Text, out number); SetSwitchAcordingToNumber(number, StatusClass.Instance.m_InLogSwitchIOSetup); }));

            // Maps the drive's input code to a combo index in the order ComboBoxIni lists the
            // items: 0→0, 2→1, 9→2, 10→3, 13→4, 11→5, 15→6. For example, code 13 selects index 4,
            // the brake item.
            txt_DIn01Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DIn01Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DIn01_Function.SelectedIndex = 0;
                        break;
                    case 2:
                        DIn01_Function.SelectedIndex = 1;
                        break;
                    case 9:
                        DIn01_Function.SelectedIndex = 2;
                        break;
                    case 10:
                        DIn01_Function.SelectedIndex = 3;
                        break;
                    case 13:
                        DIn01_Function.SelectedIndex = 4;
                        break;
                    case 11:
                        DIn01_Function.SelectedIndex = 5;
                        break;
                    case 15:
                        DIn01_Function.SelectedIndex = 6;
                        break;

                    // Codes 12 and 14, and any code not listed, leave the current selection
                    // untouched; text that fails to parse counts as 0 and selects index 0.
                    case 14:
                        break;
                    case 12:
                        break;
                }

                // Black undoes the RoyalBlue edit marker that ComboBox_SelectionChanged sets,
                // showing the value now matches the drive.
                DIn01_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DIn02Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DIn02Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DIn02_Function.SelectedIndex = 0;
                        break;
                    case 2:
                        DIn02_Function.SelectedIndex = 1;
                        break;
                    case 9:
                        DIn02_Function.SelectedIndex = 2;
                        break;
                    case 10:
                        DIn02_Function.SelectedIndex = 3;
                        break;
                    case 13:
                        DIn02_Function.SelectedIndex = 4;
                        break;
                    case 11:
                        DIn02_Function.SelectedIndex = 5;
                        break;
                    case 15:
                        DIn02_Function.SelectedIndex = 6;
                        break;
                    case 14:
                        break;
                    case 12:
                        break;
                }

                DIn02_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DIn03Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DIn03Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DIn03_Function.SelectedIndex = 0;
                        break;
                    case 2:
                        DIn03_Function.SelectedIndex = 1;
                        break;
                    case 9:
                        DIn03_Function.SelectedIndex = 2;
                        break;
                    case 10:
                        DIn03_Function.SelectedIndex = 3;
                        break;
                    case 13:
                        DIn03_Function.SelectedIndex = 4;
                        break;
                    case 11:
                        DIn03_Function.SelectedIndex = 5;
                        break;
                    case 15:
                        DIn03_Function.SelectedIndex = 6;
                        break;
                    case 14:
                        break;
                    case 12:
                        break;
                }

                DIn03_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DIn04Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DIn04Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DIn04_Function.SelectedIndex = 0;
                        break;
                    case 2:
                        DIn04_Function.SelectedIndex = 1;
                        break;
                    case 9:
                        DIn04_Function.SelectedIndex = 2;
                        break;
                    case 10:
                        DIn04_Function.SelectedIndex = 3;
                        break;
                    case 13:
                        DIn04_Function.SelectedIndex = 4;
                        break;
                    case 11:
                        DIn04_Function.SelectedIndex = 5;
                        break;
                    case 15:
                        DIn04_Function.SelectedIndex = 6;
                        break;
                    case 14:
                        break;
                    case 12:
                        break;
                }

                DIn04_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DIn05Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DIn05Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DIn05_Function.SelectedIndex = 0;
                        break;
                    case 2:
                        DIn05_Function.SelectedIndex = 1;
                        break;
                    case 9:
                        DIn05_Function.SelectedIndex = 2;
                        break;
                    case 10:
                        DIn05_Function.SelectedIndex = 3;
                        break;
                    case 13:
                        DIn05_Function.SelectedIndex = 4;
                        break;
                    case 11:
                        DIn05_Function.SelectedIndex = 5;
                        break;
                    case 15:
                        DIn05_Function.SelectedIndex = 6;
                        break;
                    case 14:
                        break;
                    case 12:
                        break;
                }

                DIn05_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DIn06Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DIn06Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DIn06_Function.SelectedIndex = 0;
                        break;
                    case 2:
                        DIn06_Function.SelectedIndex = 1;
                        break;
                    case 9:
                        DIn06_Function.SelectedIndex = 2;
                        break;
                    case 10:
                        DIn06_Function.SelectedIndex = 3;
                        break;
                    case 13:
                        DIn06_Function.SelectedIndex = 4;
                        break;
                    case 11:
                        DIn06_Function.SelectedIndex = 5;
                        break;
                    case 15:
                        DIn06_Function.SelectedIndex = 6;
                        break;
                    case 14:
                        break;
                    case 12:
                        break;
                }

                DIn06_Function.Foreground = Brushes.Black;

            }
            ));
            // Output codes map in list order: 0→0, 1→1, 2→2, 3→3, 16→4; any other code keeps the
            // current selection.
            txt_DOut01Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DOut01Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DOut01_Function.SelectedIndex = 0;
                        break;
                    case 1:
                        DOut01_Function.SelectedIndex = 1;
                        break;
                    case 2:
                        DOut01_Function.SelectedIndex = 2;
                        break;
                    case 3:
                        DOut01_Function.SelectedIndex = 3;
                        break;
                    case 16:
                        DOut01_Function.SelectedIndex = 4;
                        break;
                }

                DOut01_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DOut02Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DOut02Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DOut02_Function.SelectedIndex = 0;
                        break;
                    case 1:
                        DOut02_Function.SelectedIndex = 1;
                        break;
                    case 2:
                        DOut02_Function.SelectedIndex = 2;
                        break;
                    case 3:
                        DOut02_Function.SelectedIndex = 3;
                        break;
                    case 16:
                        DOut02_Function.SelectedIndex = 4;
                        break;
                }

                DOut02_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DOut03Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DOut03Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DOut03_Function.SelectedIndex = 0;
                        break;
                    case 1:
                        DOut03_Function.SelectedIndex = 1;
                        break;
                    case 2:
                        DOut03_Function.SelectedIndex = 2;
                        break;
                    case 3:
                        DOut03_Function.SelectedIndex = 3;
                        break;
                    case 16:
                        DOut03_Function.SelectedIndex = 4;
                        break;
                }

                DOut03_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DOut04Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DOut04Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DOut04_Function.SelectedIndex = 0;
                        break;
                    case 1:
                        DOut04_Function.SelectedIndex = 1;
                        break;
                    case 2:
                        DOut04_Function.SelectedIndex = 2;
                        break;
                    case 3:
                        DOut04_Function.SelectedIndex = 3;
                        break;
                    case 16:
                        DOut04_Function.SelectedIndex = 4;
                        break;
                }

                DOut04_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DOut05Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DOut05Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DOut05_Function.SelectedIndex = 0;
                        break;
                    case 1:
                        DOut05_Function.SelectedIndex = 1;
                        break;
                    case 2:
                        DOut05_Function.SelectedIndex = 2;
                        break;
                    case 3:
                        DOut05_Function.SelectedIndex = 3;
                        break;
                    case 16:
                        DOut05_Function.SelectedIndex = 4;
                        break;
                }

                DOut05_Function.Foreground = Brushes.Black;

            }
            ));
            txt_DOut06Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int.TryParse(txt_DOut06Mode.Text, out number);
                switch (number)
                {
                    case 0:
                        DOut06_Function.SelectedIndex = 0;
                        break;
                    case 1:
                        DOut06_Function.SelectedIndex = 1;
                        break;
                    case 2:
                        DOut06_Function.SelectedIndex = 2;
                        break;
                    case 3:
                        DOut06_Function.SelectedIndex = 3;
                        break;
                    case 16:
                        DOut06_Function.SelectedIndex = 4;
                        break;
                }

                DOut06_Function.Foreground = Brushes.Black;

            }
            ));



            // Only after every control is refreshed do subscribers hear of the upload ending.
            m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
                UploadEndedEvent(this, e);
        }

        /// <summary>
        /// Runs after a download; it re-masks the three bit words shown and clears the edit markers
        /// on the twelve function combo boxes.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            int number;

            m_IsCanExitTool = true;

            // Subscribers are told before the text boxes below are masked and redrawn.
            if (DownloadEndedEvent != null)
                DownloadEndedEvent(this, e);
            // Keeps the low 24 bits for display, e.g. 0x1234567 becomes 0x234567; the lamps still
            // get the unmasked number, but only its low six bits reach the six lamps.
            TBOX_OutputContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { int.TryParse(TBOX_OutputContent.Text, out number); uint init = (uint)(number & 0x00FFFFFF); TBOX_OutputContent.Text = init.ToString(); SetOutputLedsAcordingToNumber(number); }));
            // Both logic-switch words are cut to the 13 bits of m_InputsMask, e.g. 8192 (bit 13)
            // shows as 0 while 8193 shows as 1.
            TBOX_DOutLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { int.TryParse(TBOX_DOutLogContent.Text, out number); uint init = ((uint)(number) & m_InputsMask); TBOX_DOutLogContent.Text = init.ToString(); SetSwitchAcordingToNumber(number, StatusClass.Instance.m_OutLogSwitchIOSetup); }));
            TBOX_DInLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { int.TryParse(TBOX_DInLogContent.Text, out number); uint init = ((uint)(number) & m_InputsMask); TBOX_DInLogContent.Text = init.ToString(); SetSwitchAcordingToNumber(number, StatusClass.Instance.m_InLogSwitchIOSetup); }));
            // Only the foreground is reset here; the mode text boxes already hold the codes that
            // were sent.
            txt_DIn01Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DIn01_Function.Foreground = Brushes.Black; }));
            txt_DIn02Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DIn02_Function.Foreground = Brushes.Black; }));
            txt_DIn03Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DIn03_Function.Foreground = Brushes.Black; }));
            txt_DIn04Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DIn04_Function.Foreground = Brushes.Black; }));
            txt_DIn05Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DIn05_Function.Foreground = Brushes.Black; }));
            txt_DIn06Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DIn06_Function.Foreground = Brushes.Black; }));
            txt_DOut01Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DOut01_Function.Foreground = Brushes.Black; }));
            txt_DOut02Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DOut02_Function.Foreground = Brushes.Black; }));
            txt_DOut03Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DOut03_Function.Foreground = Brushes.Black; }));
            txt_DOut04Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DOut04_Function.Foreground = Brushes.Black; }));
            txt_DOut05Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DOut05_Function.Foreground = Brushes.Black; }));
            txt_DOut06Mode.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { DOut06_Function.Foreground = Brushes.Black; }));



        }

        /// <summary>
        /// Handles uploader and downloader errors: it clears the busy flag, marks a rejected
        /// in-target field red when the sender is a point-to-point move, and enables the window
        /// again.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_IsUploading = false;

            //Positional parameters to enable more partial parameter modification prompt is located
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // The command name is read as the text between the first character and the first
                // "="; a message with no "=" ends the handler here, without enabling the window or
                // raising ErrorEvent.
                int index = e.Message.IndexOf("=");
                if (index < 0)//If the index is less than 0 then represents the error information for some other reason
                    return;
                // For a message such as "AInTargetTol=5", "=" is at index 12 and Substring(1, 11)
                // gives "InTargetTol", which turns txt_InTargetPosition red.
                string substrCommandName = e.Message.Substring(1, index - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    switch (substrCommandName)
                    {
                        case "InTargetTol":
                            {
                                txt_InTargetPosition.Foreground = Brushes.Red;
                            }
                            break;
                        case "InTargetTime":
                            {
                                txt_InTargetTime.Foreground = Brushes.Red;
                            }
                            break;
                        default: break;
                    }

                }));

            }

            // Enables the window and its close button so the user can fix the value or leave.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {

                this.IsEnabled = true;
                btnClosePreviewMouse.IsEnabled = true;
            }));
            if (ErrorEvent != null)
                ErrorEvent(this, e);

        }

        #endregion

        #region Low level method triggered Click event

        /// <summary>
        /// Shows a lamp as on when every bit of searechedBit is set in number; with number 5 and
        /// bit 4 the lamp lights, with bit 2 it goes dark.
        /// </summary>
        private void SetLedColorAcordingToNumber(IOImage led, int number, int searechedBit)
        {
            led.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if ((number & searechedBit) == searechedBit)
                    led.MyImageSource = Parameter.Instance.m_ImageSourceLightOn;
                else
                    led.MyImageSource = Parameter.Instance.m_ImageSourceLightOff;

                // Forces a redraw so the changed image source shows at once.
                led.InvalidateVisual();

            }));

        }

        /// <summary>
        /// Packs the lamp states into a word, lamp i adding 1 &lt;&lt; i; lamps 1 and 3 on give 1 +
        /// 4 = 5.
        /// </summary>
        private int GetOutputLedsSumming() //Summation of Output LED switch On
        {
            int result = 0;
            for (int i = 0; i < StatusClass.Instance.m_DigitalIOSetupOutList.Count; i++)
            {
                IOImage Led = StatusClass.Instance.m_DigitalIOSetupOutList[i];
                int temp = GetNumberAcordingToLedColor(Led);
                result += temp << i;

            }
            return result;
        }

        /// <summary>
        /// Packs switch states the same way, switch i adding 1 &lt;&lt; i; switches 2 and 6 on give
        /// 2 + 32 = 34.
        /// </summary>
        private int GetSwitchSumming(List<Switch> listSwitch) //Summation of Log Switch On
        {
            int result = 0;
            for (int i = 0; i < listSwitch.Count; i++)
            {
                Switch Led = listSwitch[i];
                int temp = GetNumberAcordingToSwitchColor(Led);
                result += temp << i;

            }
            return result;
        }

        /// <summary>
        /// The state lives in which shared image object is assigned; == on image sources compares
        /// references here, so any image other than m_ImageSwitchOn counts as off.
        /// </summary>
        private int GetNumberAcordingToSwitchColor(Switch Switch)
        {
            int number = 0;

            Switch.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (Switch.MyImageSource == Parameter.Instance.m_ImageSwitchOn)
                    number = 1;
                else
                    number = 0;
            }));
            return number;

        }

        /// <summary>
        /// Same reference test against m_ImageSourceLightOn for output lamps.
        /// </summary>
        private int GetNumberAcordingToLedColor(IOImage led)
        {
            int number = 0;

            led.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (led.MyImageSource == Parameter.Instance.m_ImageSourceLightOn)
                    number = 1;
                else
                    number = 0;
            }));
            return number;

        }

        /// <summary>
        /// Spreads a word across the lamps, lamp i taking bit 2^i; number 5 lights lamps 1 and 3
        /// and darkens the rest, and it does nothing before Connect has built the list.
        /// </summary>
        private void SetOutputLedsAcordingToNumber(int number) //Set up the LED display status
        {
            if (StatusClass.Instance.m_DigitalIOSetupOutList == null)
                return;

            for (int i = 0; i < StatusClass.Instance.m_DigitalIOSetupOutList.Count; i++)
            {
                // Math.Pow returns a double, and for these small exponents the cast to int is
                // exact: i = 5 gives 32.
                int bit = (int)Math.Pow(2, i);
                IOImage led = StatusClass.Instance.m_DigitalIOSetupOutList[i];

                SetLedColorAcordingToNumber(led, number, bit);
            }



        }

        /// <summary>
        /// Switch counterpart of SetOutputLedsAcordingToNumber; a null list means Connect has not
        /// run yet, so nothing is painted.
        /// </summary>
        private void SetSwitchAcordingToNumber(int number, List<Switch> SwitchBoxList) //Set up the Switchbox display status
        {
            if (SwitchBoxList == null)
                return;

            for (int i = 0; i < SwitchBoxList.Count; i++)
            {
                int bit = (int)Math.Pow(2, i);
                Switch Switchs = SwitchBoxList[i];

                SetSwitchCheckAcordingToNumber(Switchs, number, bit);
            }



        }

        /// <summary>
        /// Shows a switch as on when all bits of searechedBit are set in number, using the shared
        /// on and off images that GetNumberAcordingToSwitchColor compares against.
        /// </summary>
        private void SetSwitchCheckAcordingToNumber(Switch SwitchBox, int number, int searechedBit)
        {
            SwitchBox.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if ((number & searechedBit) == searechedBit)
                    SwitchBox.MyImageSource = Parameter.Instance.m_ImageSwitchOn;
                else
                    SwitchBox.MyImageSource = Parameter.Instance.m_ImageSwitchOff;

                SwitchBox.InvalidateVisual();

            }));

        }
        #endregion

        #region LED triggered Click event
        /// <summary>
        /// Flips the clicked lamp, then rebuilds DOutPort from all six lamps; the text box is
        /// DOutPort's mapped control, so the next Apply sends the new word.
        /// </summary>
        private void LED_DigOutput_MouseDown(object sender, MouseButtonEventArgs e)//When triggered LED color changes
        {
            IOImage led = (IOImage)sender;

            if (led.MyImageSource == Parameter.Instance.m_ImageSourceLightOn)
            {
                led.MyImageSource = Parameter.Instance.m_ImageSourceLightOff;
            }
            else
                led.MyImageSource = Parameter.Instance.m_ImageSourceLightOn;

            led.InvalidateVisual();
            // The sum goes through the text box and back through TryParse, so
            // StatusClass.m_iDigitalOutput always equals the number shown.
            TBOX_OutputContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_OutputContent.Text = GetOutputLedsSumming().ToString();

                int result = 0;
                int.TryParse(TBOX_OutputContent.Text, out result);
                StatusClass.Instance.m_iDigitalOutput = (uint)result;

            }));



        }

        /// <summary>
        /// Flips an input logic switch and stores the rebuilt DInLog word in the text box and in
        /// StatusClass.m_iInLog, which Apply and systemTips read.
        /// </summary>
        private void LED_DigSwitchInput_MouseDown(object sender, MouseButtonEventArgs e)//When triggered Switchs color changes
        {

            Switch led = (Switch)sender;

            if (led.MyImageSource == Parameter.Instance.m_ImageSwitchOn)
                led.MyImageSource = Parameter.Instance.m_ImageSwitchOff;
            else
                led.MyImageSource = Parameter.Instance.m_ImageSwitchOn;

            led.InvalidateVisual();

            TBOX_DInLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_DInLogContent.Text = GetSwitchSumming(StatusClass.Instance.m_InLogSwitchIOSetup).ToString();

                int temValue = 0;
                int.TryParse(TBOX_DInLogContent.Text, out temValue);
                StatusClass.Instance.m_iInLog = (uint)temValue;
            }));
        }

        /// <summary>
        /// Flips an output logic switch and stores the rebuilt DOutLog word in the text box and in
        /// StatusClass.m_iOutLog.
        /// </summary>
        private void LED_DigSwitchOutput_MouseDown(object sender, MouseButtonEventArgs e)//When triggered Switchs color changes
        {

            Switch led = (Switch)sender;

            if (led.MyImageSource == Parameter.Instance.m_ImageSwitchOn)
            {
                led.MyImageSource = Parameter.Instance.m_ImageSwitchOff;
            }
            else
                led.MyImageSource = Parameter.Instance.m_ImageSwitchOn;

            led.InvalidateVisual();


            TBOX_DOutLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_DOutLogContent.Text = GetSwitchSumming(StatusClass.Instance.m_OutLogSwitchIOSetup).ToString();
                int temValue = 0;
                int.TryParse(TBOX_DOutLogContent.Text, out temValue);
                StatusClass.Instance.m_iOutLog = (uint)temValue;
            }));

        }
        #endregion

        #region IO version setup
        /// <summary>
        /// Sets LanleRia.Parameter.enableStatus to true only when some input is set to index 1 (the
        /// enable function in both languages) and the DInLog word shown is above 0; otherwise it
        /// sets it to false.
        /// </summary>
        private void systemTips()
        {
            bool IoInputBoolFlag = false;

            if (DIn01_Function.SelectedIndex == 1 || DIn02_Function.SelectedIndex == 1 || DIn03_Function.SelectedIndex == 1
               || DIn04_Function.SelectedIndex == 1 || DIn05_Function.SelectedIndex == 1 || DIn06_Function.SelectedIndex == 1)
            {
                IoInputBoolFlag = true;
            }

            // For example, input 3 on enable with DInLog showing 4 gives true, while the same
            // choice with DInLog showing 0 gives false.
            if (IoInputBoolFlag == true && int.Parse(TBOX_DInLogContent.Text.ToString()) > 0)
            {

                LanleRia.Parameter.enableStatus = true;

            }
            else
            {
                LanleRia.Parameter.enableStatus = false;

            }
        }

        #endregion

        #region Click event
        /// <summary>
        /// Copies the staged output and logic-switch words into the other views' lamp and switch
        /// lists, writes every control value to the drive, then recomputes enableStatus.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            Click = true;
            // m_iDigitalOutput and the log words are updated by the click handlers above, so views
            // elsewhere match what is about to be sent.
            StatusClass.Instance.SetDigOutputStatus(StatusClass.Instance.m_iDigitalOutput, StatusClass.Instance.m_DigitalOutListStatus);
            StatusClass.Instance.SetDigOutputStatus(StatusClass.Instance.m_iDigitalOutput, StatusClass.Instance.m_DigitalOutListWatch);
            StatusClass.Instance.SetLogSwitchStatus(StatusClass.Instance.m_iInLog, StatusClass.Instance.m_InLogSwitchWatch);
            StatusClass.Instance.SetLogSwitchStatus(StatusClass.Instance.m_iOutLog, StatusClass.Instance.m_OutLogSwitchWatch);
            // The download runs through the downloader, and systemTips below reads the controls as
            // they are at click time, not as the drive reports them later.
            StartDownloading();

            systemTips();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            // Re-reads everything from the drive; ignored while an upload is already running.
            StartUploadingData();

        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by the element wired to this left-button handler.
            DragMove();
        }

        private void btnClosePreviewMouse_Click(object sender, RoutedEventArgs e)
        {
            // Resets the same state as Disconnect before closing, so the next open starts clean.
            this.Click = false;
            this.times = 0;
            this.Close();
        }


        #endregion
        #region Customize the exit event function
        /// <summary>
        /// Fills the STO combo with three options in the language chosen by
        /// Parameter.comboboxStyle; their order is the index order
        /// COMOB_ErrFunOn14_SelectionChanged and the ErrFunOn TextChanged handlers depend on.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            COMOB_ErrFunOn14.Items.Clear();
            if (!Parameter.comboboxStyle)
            {
                COMOB_ErrFunOn14.Items.Add("1-关闭");
                COMOB_ErrFunOn14.Items.Add("2-一路STO");
                COMOB_ErrFunOn14.Items.Add("3-二路STO");
            }
            else
            {
                COMOB_ErrFunOn14.Items.Add("1-Close");
                COMOB_ErrFunOn14.Items.Add("2-One of STO");
                COMOB_ErrFunOn14.Items.Add("3-Two of STO");
            }
            // null marks the window as open.
            m_ONOFF = null;
            // The function combo boxes get their items only now, on load, so uploaded codes can be
            // shown as selections only after this runs.
            ComboBoxIni();
        }
        /// <summary>
        /// Marks the window as closing and lets RetrieveData react; the close itself is not
        /// cancelled.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Click = false;
            this.times = 0;

            m_ONOFF = "Close";

            RetrieveData.IOSetupClose();


        }

        /// <summary>
        /// Closes the status handler when one is set; this window stays open.
        /// </summary>
        public void ThisClose()
        {
            if (m_StatusHandler != null)
                m_StatusHandler.Close();
        }

        private void btn_StopWatch_Click(object sender, RoutedEventArgs e)
        {
            ThisClose();
        }
        #endregion


        #region Combosox change color
        /// <summary>
        /// Marks the changed combo box blue and rewrites all twelve mode text boxes from their
        /// current selections, so the mode codes always match what the combo boxes show.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;
            // A combo box holding a single item is ignored entirely, without color change or code
            // rewrite.
            if (control is ComboBox && ((ComboBox)control).Items.Count == 1)
            {
                return;
            }

            control.Foreground = Brushes.RoyalBlue;


            //Get the user's choice
            if (DIn01_Function.SelectedValue != null)
            {
                // The items are plain strings, so SelectedValue is the label itself; the Replace
                // strips the prefix that a ComboBoxItem's ToString would add.
                string selecteValue = DIn01_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                // Every label ComboBoxIni adds must be a key in m_InOrOutModeValue, or this lookup
                // throws KeyNotFoundException; e.g. "Brake" writes "13".
                txt_DIn01Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DIn02_Function.SelectedValue != null)
            {
                string selecteValue = DIn02_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DIn02Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DIn03_Function.SelectedValue != null)
            {
                string selecteValue = DIn03_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DIn03Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DIn04_Function.SelectedValue != null)
            {
                string selecteValue = DIn04_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DIn04Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DIn05_Function.SelectedValue != null)
            {
                string selecteValue = DIn05_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DIn05Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DIn06_Function.SelectedValue != null)
            {
                string selecteValue = DIn06_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DIn06Mode.Text = m_InOrOutModeValue[selecteValue];
            }

            // Output labels go through the same table, e.g. "Motor Status" writes "3".
            if (DOut01_Function.SelectedValue != null)
            {
                string selecteValue = DOut01_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DOut01Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DOut02_Function.SelectedValue != null)
            {
                string selecteValue = DOut02_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DOut02Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DOut03_Function.SelectedValue != null)
            {
                string selecteValue = DOut03_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DOut03Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DOut04_Function.SelectedValue != null)
            {
                string selecteValue = DOut04_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DOut04Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DOut05_Function.SelectedValue != null)
            {
                string selecteValue = DOut05_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DOut05Mode.Text = m_InOrOutModeValue[selecteValue];
            }
            if (DOut06_Function.SelectedValue != null)
            {
                string selecteValue = DOut06_Function.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
                txt_DOut06Mode.Text = m_InOrOutModeValue[selecteValue];
            }


        }
        #endregion


        /// <summary>
        /// Setting the axis also passes it on to the status handler when one exists; reads and
        /// writes fall back to "A" while it is null or empty.
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
            set { m_Axis = value; if (m_StatusHandler != null) m_StatusHandler.Axis = value; }
        }


        /// <summary>
        /// Puts a button that sits in a Canvas above all its siblings; a null button or a parent
        /// that is not a Canvas does nothing.
        /// </summary>
        public static void BringToFront(Button element)
        {

            if (element == null)
                return;

            Canvas parent = element.Parent as Canvas;
            if (parent == null)
                return;

            // New z-index is one above the highest sibling: siblings at 0, 3 and 2 put the button
            // at 4.
            int zTop = parent.Children.OfType<UIElement>().Where(x => x != element).Select(x => Panel.GetZIndex(x)).Max();
            Panel.SetZIndex(element, zTop + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            // Minimizes rather than closes, so the connection and data stay as they are.
            this.WindowState = WindowState.Minimized;
        }


        /// <summary>
        /// The item order here must match the code-to-index switches in UploadEndedEventHandler:
        /// inputs list brake at 4, STOA at 5 and STOB at 6, while their codes are 13, 11 and 15.
        /// </summary>
        private void ComboBoxIni()
        {
            if (!Parameter.comboboxStyle)
            {
                #region 孔位TestIO选择ComboBox
                //孔位TestIO选择ComboBox    IN
                List<string> DIn_FunctionList = new List<string>();
                DIn_FunctionList.Clear();
                DIn_FunctionList.Add("未使用");
                DIn_FunctionList.Add("使能");
                DIn_FunctionList.Add("反向位置极限");
                DIn_FunctionList.Add("正向位置极限");
                DIn_FunctionList.Add("机械刹车");
                DIn_FunctionList.Add("STOA");
                DIn_FunctionList.Add("STOB");

                // All six input boxes share one list instance as ItemsSource; each keeps its own
                // selection.
                this.DIn01_Function.ItemsSource = DIn_FunctionList;
                this.DIn02_Function.ItemsSource = DIn_FunctionList;
                this.DIn03_Function.ItemsSource = DIn_FunctionList;
                this.DIn04_Function.ItemsSource = DIn_FunctionList;
                this.DIn05_Function.ItemsSource = DIn_FunctionList;
                this.DIn06_Function.ItemsSource = DIn_FunctionList;

                //孔位TestIO选择ComboBox    Out
                List<string> DOut_FunctionList = new List<string>();
                DOut_FunctionList.Clear();
                DOut_FunctionList.Add("未使用");
                DOut_FunctionList.Add("报警输出");
                DOut_FunctionList.Add("定位完成信号输出");
                DOut_FunctionList.Add("使能状态输出");
                DOut_FunctionList.Add("电机刹车信号输出");

                // The five output items line up with output codes 0, 1, 2, 3 and 16.
                this.DOut01_Function.ItemsSource = DOut_FunctionList;
                this.DOut02_Function.ItemsSource = DOut_FunctionList;
                this.DOut03_Function.ItemsSource = DOut_FunctionList;
                this.DOut04_Function.ItemsSource = DOut_FunctionList;
                this.DOut05_Function.ItemsSource = DOut_FunctionList;
                this.DOut06_Function.ItemsSource = DOut_FunctionList;
                #endregion
            }
            else
            {
                #region EN/zero/IO选择
                //TestIO选择ComboBox
                List<string> DIn_FunctionList = new List<string>();
                // The English labels use the same order, so the same index maps to the same code
                // in either language.
                DIn_FunctionList.Clear();
                DIn_FunctionList.Add("None");
                DIn_FunctionList.Add("Enable");
                DIn_FunctionList.Add("Inverse Position Limit");
                DIn_FunctionList.Add("Direct Position Limit");
                DIn_FunctionList.Add("Brake");
                DIn_FunctionList.Add("STOA");
                DIn_FunctionList.Add("STOB");

                this.DIn01_Function.ItemsSource = DIn_FunctionList;
                this.DIn02_Function.ItemsSource = DIn_FunctionList;
                this.DIn03_Function.ItemsSource = DIn_FunctionList;
                this.DIn04_Function.ItemsSource = DIn_FunctionList;
                this.DIn05_Function.ItemsSource = DIn_FunctionList;
                this.DIn06_Function.ItemsSource = DIn_FunctionList;

                //TestIO选择ComboBox    Out
                List<string> DOut_FunctionList = new List<string>();
                DOut_FunctionList.Clear();
                DOut_FunctionList.Add("None");
                DOut_FunctionList.Add("Motor Fault");
                DOut_FunctionList.Add("End of Motion Signal Output");
                DOut_FunctionList.Add("Motor Status");
                DOut_FunctionList.Add("Motor Brake Signal Output");

                this.DOut01_Function.ItemsSource = DOut_FunctionList;
                this.DOut02_Function.ItemsSource = DOut_FunctionList;
                this.DOut03_Function.ItemsSource = DOut_FunctionList;
                this.DOut04_Function.ItemsSource = DOut_FunctionList;
                this.DOut05_Function.ItemsSource = DOut_FunctionList;
                this.DOut06_Function.ItemsSource = DOut_FunctionList;
                #endregion
            }
        }

        /// <summary>
        /// Set the color of the CAN bus LED switch lights
        /// </summary>
        public void setLED()
        {
            // Lights each of the six lamps whose bit is set in LanleRia.Parameter.inPort, using
            // the LEDList tables; it runs on the UI thread and waits for it.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // For example, inPort 5 (binary 101) lights dln1 and dln3; a value outside
                    // 1–63 leaves every lamp dark.
                    if (LEDList1.Contains(LanleRia.Parameter.inPort))
                    {
                        // A failing image load jumps to the empty catch, so lamps after the
                        // failing one keep their previous image.
                        dln1.Source = new BitmapImage(new Uri(imgPath1));
                    }
                    else
                    {
                        dln1.Source = new BitmapImage(new Uri(imgPath2));
                    }
                    if (LEDList2.Contains(LanleRia.Parameter.inPort))
                    {
                        dln2.Source = new BitmapImage(new Uri(imgPath1));
                    }
                    else
                    {
                        dln2.Source = new BitmapImage(new Uri(imgPath2));
                    }
                    if (LEDList3.Contains(LanleRia.Parameter.inPort))
                    {
                        dln3.Source = new BitmapImage(new Uri(imgPath1));
                    }
                    else
                    {
                        dln3.Source = new BitmapImage(new Uri(imgPath2));
                    }
                    if (LEDList4.Contains(LanleRia.Parameter.inPort))
                    {
                        dln4.Source = new BitmapImage(new Uri(imgPath1));
                    }
                    else
                    {
                        dln4.Source = new BitmapImage(new Uri(imgPath2));
                    }
                    if (LEDList5.Contains(LanleRia.Parameter.inPort))
                    {
                        dln5.Source = new BitmapImage(new Uri(imgPath1));
                    }
                    else
                    {
                        dln5.Source = new BitmapImage(new Uri(imgPath2));
                    }
                    if (LEDList6.Contains(LanleRia.Parameter.inPort))
                    {
                        dln6.Source = new BitmapImage(new Uri(imgPath1));
                    }
                    else
                    {
                        dln6.Source = new BitmapImage(new Uri(imgPath2));
                    }
                }
                catch (Exception)
                {
                }
            }));
        }


        /// <summary>
        /// Lamp image paths are resolved against the application's base directory: imgPath1 for
        /// lit, imgPath2 for dark.
        /// </summary>
        public string imgPath1 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Version_P\Light_up.jpg");
        public string imgPath2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\Version_P\Put_out.jpg");

        //Set a value for each LED switch lights switch
        int[] LEDList1 = { 1, 3, 5, 7, 9, 11, 13, 15, 17, 19, 21, 23, 25, 27, 29, 31, 33, 35, 37, 39, 41, 43, 45, 47, 49, 51, 53, 55, 57, 59, 61, 63 };//1
        /// <summary>
        /// Together with the list above, each LEDList k holds exactly the 32 values in 1–63 whose
        /// bit k−1 is set, so Contains works as a bit test on inPort.
        /// </summary>
        int[] LEDList2 = { 2, 3, 6, 7, 10, 11, 14, 15, 18, 19, 22, 23, 26, 27, 30, 31, 34, 35, 38, 39, 42, 43, 46, 47, 50, 51, 54, 55, 58, 59, 62, 63 };//2
        int[] LEDList3 = { 4, 5, 6, 7, 12, 13, 14, 15, 20, 21, 22, 23, 28, 29, 30, 31, 36, 37, 38, 39, 44, 45, 46, 47, 52, 53, 54, 55, 60, 61, 62, 63 };//3
        int[] LEDList4 = { 8, 9, 10, 11, 12, 13, 14, 15, 24, 25, 26, 27, 28, 29, 30, 31, 40, 41, 42, 43, 44, 45, 46, 47, 56, 57, 58, 59, 60, 61, 62, 63 };//4
        int[] LEDList5 = { 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63 };//5
        int[] LEDList6 = { 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63 };//6


        /// <summary>
        /// Static handle to the window last constructed or connected.
        /// </summary>
        public static IOSetup instance;

        /// <summary>
        /// Backing field of Axis; null until set, which reads and writes treat as axis "A".
        /// </summary>
        private string m_Axis;

        List<IOImage> m_LedsList;//led switch-Output
        /// <summary>
        /// Receives Axis changes and is disconnected and closed with the window when set.
        /// </summary>
        StatusHandler m_StatusHandler;

        private void txt_LTest_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }


        /// <summary>
        /// CtrlSource "1" shows the notice text in Tbox_info; any other value hides it and enables
        /// the window, even if it was disabled.
        /// </summary>
        private void TBOX_Mode_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_Mode.Text == "1")
            {
                Tbox_info.Visibility = Visibility.Visible;
                Tbox_info.Text = "当控制权为“1-EtherCAT”时，使用上位机软件操作IO功能无效，需通过EtherCAT主站写对象字典0x60FD与0x60FE分别读取输入IO信号与控制输出IO信号。";
            }
            else
            {
                Tbox_info.Visibility = Visibility.Hidden;
                this.IsEnabled = true;
            }
        }

        /// <summary>
        /// ErrFunOn[14] = "1" selects the second STO option; any other value leaves the combo as it
        /// is.
        /// </summary>
        private void TBOX_ErrFunon14_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_ErrFunon14.Text == "1")
            {
                COMOB_ErrFunOn14.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Maps the chosen STO option onto the ErrFunOn pair, writes both to axis "A" at once
        /// through MotionGeneralServices, and mirrors them in the hidden text boxes.
        /// </summary>
        private void COMOB_ErrFunOn14_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first change after times is reset to 0 is only counted and sends nothing.
            if (times == 0) { times++; return; }

            // Index 0 clears both flags, index 1 sets only ErrFunOn[14], and index 2 sets only
            // ErrFunOn[4]; at most one flag is ever 1.
            if (COMOB_ErrFunOn14.SelectedIndex == 0)
            {
                MotionGeneralServices MotionGeneralService = new MotionGeneralServices();
                MotionGeneralService.ErrFunOn4("A", 0);
                MotionGeneralService.ErrFunOn14("A", 0);
                TBOX_ErrFunon4.Text = "0";
                TBOX_ErrFunon14.Text = "0";
            }
            else if (COMOB_ErrFunOn14.SelectedIndex == 1)
            {
                MotionGeneralServices MotionGeneralService = new MotionGeneralServices();
                MotionGeneralService.ErrFunOn4("A", 0);
                MotionGeneralService.ErrFunOn14("A", 1);
                TBOX_ErrFunon4.Text = "0";
                TBOX_ErrFunon14.Text = "1";
            }
            else if (COMOB_ErrFunOn14.SelectedIndex == 2)
            {
                MotionGeneralServices MotionGeneralService = new MotionGeneralServices();
                MotionGeneralService.ErrFunOn4("A", 1);
                MotionGeneralService.ErrFunOn14("A", 0);
                TBOX_ErrFunon4.Text = "1";
                TBOX_ErrFunon14.Text = "0";
            }

        }

        /// <summary>
        /// ErrFunOn[4] = "1" selects the third STO option, the reverse of the mapping in
        /// COMOB_ErrFunOn14_SelectionChanged.
        /// </summary>
        private void TBOX_ErrFunon4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_ErrFunon4.Text == "1")
            {
                COMOB_ErrFunOn14.SelectedIndex = 2;
            }
        }



        /// <summary>
        /// Marks a typed-in box blue as edited and blocks leaving the tool until an upload or
        /// download ends.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and left Shift only move focus, so they leave the box's color and the exit flag
            // unchanged.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)//exclude  key board input  blue foreground
                return;

            Control control = sender as Control;
            if (control == null)
                return;

            control.Foreground = Brushes.RoyalBlue;

            m_IsCanExitTool = false;
        }


        /// <summary>
        /// Rejects typed text that holds any character other than 0–9: "7" goes through, while "-"
        /// or "." is blocked, so negative and fractional values cannot be typed.
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);//Only digits are accepted
        }
    }
}
