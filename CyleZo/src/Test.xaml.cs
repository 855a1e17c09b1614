/*
 * Keeps a WPF window filled with values read from a controller, and sends set commands chosen
 * through combo boxes. When the window loads, a background thread starts. Once a second it
 * rebuilds the command list and the command-to-control map, hands both to a new uploader, and
 * copies two entries of Parameter.drPageList into the position boxes. Each button creates a fresh
 * MotionGeneralServices, subscribes the shared error and completion handlers, and sends the Set1
 * or Set2 variant picked by the combo index. A completed MotorOn query starts a download over the
 * same list and map. Closing or disconnecting clears the loop flag, so the thread exits at its
 * next check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LanleRia;
using PriveVel;
using BelviVo;

namespace CyleZo
{
    /// <summary>
    /// Interaction logic for test.xaml
    /// </summary>
    public partial class Test : Window
    {
        /// <summary>
        /// Set to "first" at construction, to an empty string when the window loads, and to "Close"
        /// when it closes.
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Loop flag for the polling thread. It is set true on load and false on closing or in
        /// Disconnect. It is only tested at the top of each pass, so one pass may still run after
        /// it is cleared.
        /// </summary>
        private bool thread;
        #region Members

        /// <summary>
        /// Replaced by a new uploader on every Connect call, so it holds the most recent one.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;

        /// <summary>
        /// Rebuilt by every Connect call. ServiceEndedEvent and Disconnect also read or change it.
        /// </summary>
        private List<string> m_CommandsList;

        /// <summary>
        /// Keys are the same command strings as in m_CommandsList, each paired with the text box
        /// that shows its value. ServiceEndedEvent may remove a key.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;

        /// <summary>
        /// A new instance is created for each request, so this holds only the one made last.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;

        #endregion

        #region Events

        // Events Declaration
        public event SimpleEvent UploadEndedEvent;

        /// <summary>
        /// Raised when a download ends. It passes on the downloader's own sender and arguments.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;

        /// <summary>
        /// Raised after any error reported by the uploader, the downloader or a service request,
        /// with this window as sender and new empty arguments.
        /// </summary>
        public event SimpleEvent ErrorEvent;

        #endregion Events

        #region Ctor

        /// <summary>
        /// Each window adds its own handler to the shared Parameter.Instance.m_Timer2 and sets its
        /// interval. The timer is not started here.
        /// </summary>
        public Test()
        {
            InitializeComponent();

            Parameter.Instance.m_Timer2.Elapsed+= new ElapsedEventHandler(TimerOutHandel);
            // 4000 ms, that is one elapsed event every 4 seconds once something starts the timer.
            Parameter.Instance.m_Timer2.Interval = 4000;
        }
        #endregion

        #region TimeOutEvent
        /// <summary>
        /// The body is empty, so an elapsed event does nothing for this window.
        /// </summary>
        private void TimerOutHandel(Object sender, ElapsedEventArgs e)
        {
        }

        #endregion

        #region Window Load

        /// <summary>
        /// Starts the polling loop, then sends an initial FUN6 value.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            thread = true;
            m_ONOFF = "";
            // IsBackground lets the process exit even while this loop is still sleeping or
            // running.
            new Thread(() =>
            {
            while (thread)
            {
                // Runs on the polling thread, not the UI thread. Each pass builds new collections
                // and a new uploader.
                Connect();

                    // Getpos uses Dispatcher.Invoke, so this pass waits until the UI thread has
                    // written the two boxes.
                    Getpos();

                    // Pauses 1000 ms between passes, so a pass starts about once a second plus the
                    // time Connect and Getpos take.
                    Thread.Sleep(1000);
            }
            }) { IsBackground = true }.Start ();

            // Runs after the thread has started, so the first Connect may already be running at
            // the same time.
            m_MotionGeneralServices = new MotionGeneralServices();
            // Sends value 1, the same call BTN_chF6_Click makes with the combo index. No handlers
            // are subscribed, so completion and errors of this request are not reported to the
            // window.
            m_MotionGeneralServices.FUN6Set("A", 1);
            
        }
        #endregion
        /// <summary>
        /// Copies entries 1 and 8 of Parameter.drPageList into txt_pos and txt_lpos. The copy is
        /// done on the UI thread through a blocking Dispatcher.Invoke, because it is called from
        /// the polling thread.
        /// </summary>
        private void Getpos()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {

                txt_pos.Text = Parameter.drPageList[1];
                txt_lpos.Text = Parameter.drPageList[8];                

            }));
        }
        #region Connect / Disconnect
        /// <summary>
        /// Builds the command list and the command-to-control dictionary
        /// and starts uploading the data into the controls.
        /// </summary>
        public void Connect()
        {
            // The out parameters replace both fields with new collections on each call, dropping
            // any key that ServiceEndedEvent removed earlier.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            // A new uploader per call. Its completion and error events go to the handlers below,
            // which re-enable the window.
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent+= new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent+= new SimpleEvent(ErrorEventHandler);        

            // The same "A" argument is passed by every controller call in this window.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");
        }
        #endregion
        #region Activatefun
        /// <summary>
        /// Wraps Window.Activate so callers can bring this window to the front.
        /// </summary>
        public void Actfun()
        {
            Activate();
        }
        #endregion
        #region Events
        /// <summary>
        /// Handles error reported as event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Only errors from the two point-to-point move types are parsed for a command name.
            // Errors from any other sender go straight to re-enabling the window.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int indexOfEqual = e.Message.IndexOf("=");
                // For a move error whose message has no '=', the handler returns here. The window
                // is then not re-enabled and ErrorEvent is not raised.
                if (indexOfEqual < 0)
                    return;
                else
                {
                    // Takes the text between the first character and the '='. For example,
                    // "APA=100" gives indexOfEqual = 3 and commandName = "PA". '=' must not be the
                    // first character, because the length would then be -1.
                    string commandName = e.Message.Substring(1, indexOfEqual - 1);
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                    }));
                }
            }
           
            // Invoke runs this on the window's UI thread and blocks the reporting thread until it
            // is done.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
            }));

            // The null check lets the error be handled when nobody has subscribed to ErrorEvent.
            if (ErrorEvent != null)
              ErrorEvent(this, new FenreRelSimpleEventArgs());
        }

        /// <summary>
        /// Re-enables the form after uploading has ended.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-enables the window on the UI thread, whatever thread raised the upload-ended
            // event.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));

            // Unlike DownloadEndedEvent, this passes this window as sender with new empty
            // arguments.
            if (UploadEndedEvent != null)
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
        }
        #endregion
        #region Init Lists/Dictionaries
        /// <summary>
        /// Inittializes the list of commands which are relevant for this form.
        /// </summary>
        /// <param name="commandsList"></param>
        private void InitCommandList(out List<string> commandsList)
        {
            // A new list on each call, so keys from earlier calls never pile up.
            commandsList=new List<string> ();
            
            // Each call passes one key and the same list to RetrieveData.CommandsListVision. The
            // dictionary builder below uses the same 38 keys in the same order.
            RetrieveData.CommandsListVision("ErrFunON[11]", commandsList);
            
            RetrieveData.CommandsListVision("ErrFunON[12]", commandsList);

            RetrieveData.CommandsListVision("ErrFunON[13]", commandsList);

            RetrieveData.CommandsListVision("FunTestON[4]", commandsList);

            RetrieveData.CommandsListVision("FunTestON[6]", commandsList);
            RetrieveData.CommandsListVision("Infomonitor[11]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[12]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[13]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[14]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[15]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[16]", commandsList);

            // Keys infomoniTwo[22] to [24] come before infomoniTwo[1] to [14] here, and in the map
            // they point to TBOX_INFOMON1 to 3.
            RetrieveData.CommandsListVision("infomoniTwo[22]", commandsList);

            RetrieveData.CommandsListVision("infomoniTwo[23]", commandsList);

            RetrieveData.CommandsListVision("infomoniTwo[24]", commandsList);

            // Infomonitor[1] to [10] pair with txt_1001 to txt_1010 in the map.
            RetrieveData.CommandsListVision("Infomonitor[1]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[2]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[3]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[4]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[5]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[6]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[7]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[8]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[9]", commandsList);

            RetrieveData.CommandsListVision("Infomonitor[10]", commandsList);

            // infomoniTwo[1] to [14] pair with txt_Two1 to txt_Two14 in the map.
            RetrieveData.CommandsListVision("infomoniTwo[1]", commandsList);

            RetrieveData.CommandsListVision("infomoniTwo[2]", commandsList);

            RetrieveData.CommandsListVision("infomoniTwo[3]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[4]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[5]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[6]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[7]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[8]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[9]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[10]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[11]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[12]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[13]", commandsList);
            RetrieveData.CommandsListVision("infomoniTwo[14]", commandsList);
          





        }

        /// <summary>
        /// Inittializes the dictionary 'command strings to controls'.
        /// </summary>
        /// <param name="commandStringToControl"></param>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            // A new dictionary on each call, matching the new list built by InitCommandList.
            commandStringToControl=new Dictionary<string, Control>();
            // Each call pairs a key with the text box that displays its value. For example,
            // ErrFunON[11] goes to TBOX_ERR11, whose TextChanged handler drives COMBO_ERR11.
            RetrieveData.CommandsDictVision("ErrFunON[11]",TBOX_ERR11,commandStringToControl);
            RetrieveData.CommandsDictVision("ErrFunON[12]", TBOX_ERR12, commandStringToControl);
            RetrieveData.CommandsDictVision("ErrFunON[13]", TBOX_ERR13, commandStringToControl);       
           
            RetrieveData.CommandsDictVision("FunTestON[4]", TBOX_FUN4, commandStringToControl);
            RetrieveData.CommandsDictVision("FunTestON[6]", TBOX_FUN6, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[11]", TBOX_INFOMON11, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[12]", TBOX_INFOMON12, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[13]", TBOX_INFOMON13, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[14]", TBOX_INFOMON14, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[15]", TBOX_INFOMON15, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[16]", TBOX_INFOMON16, commandStringToControl);



            // These three keys feed TBOX_INFOMON1 to 3, not the txt_Two boxes used by
            // infomoniTwo[1] to [14].
            RetrieveData.CommandsDictVision("infomoniTwo[22]", TBOX_INFOMON1, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[23]", TBOX_INFOMON2, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[24]", TBOX_INFOMON3, commandStringToControl);

            RetrieveData.CommandsDictVision("Infomonitor[1]", txt_1001, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[2]", txt_1002, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[3]", txt_1003, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[4]", txt_1004, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[5]", txt_1005, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[6]", txt_1006, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[7]", txt_1007, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[8]", txt_1008, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[9]", txt_1009, commandStringToControl);
            RetrieveData.CommandsDictVision("Infomonitor[10]", txt_1010, commandStringToControl);


            RetrieveData.CommandsDictVision("infomoniTwo[1]", txt_Two1, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[2]", txt_Two2, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[3]", txt_Two3, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[4]", txt_Two4, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[5]", txt_Two5, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[6]", txt_Two6, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[7]", txt_Two7, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[8]", txt_Two8, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[9]", txt_Two9, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[10]", txt_Two10, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[11]", txt_Two11, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[12]", txt_Two12, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[13]", txt_Two13, commandStringToControl);
            RetrieveData.CommandsDictVision("infomoniTwo[14]", txt_Two14, commandStringToControl);

        }
        #endregion

        /// <summary>
        /// Index 0 sends the Set1 variant and index 1 sends Set2. Any other index, such as -1 when
        /// nothing is selected, sends nothing.
        /// </summary>
        private void BTN_ch11_Click(object sender, RoutedEventArgs e)
        {
            if (COMBO_ERR11.SelectedIndex == 0)
            {
                ERRFUNON11Set1();
            }
            if (COMBO_ERR11.SelectedIndex == 1)
            {
                ERRFUNON11Set2();
            }
        }

        /// <summary>
        /// Subscribes to both events before sending, so the reply reaches ErrorEventHandler or
        /// ServiceEndedEvent. Each request uses its own new service object.
        /// </summary>
        private void ERRFUNON11Set1()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR11Set1("A");
        }
        /// <summary>
        /// Same steps as ERRFUNON11Set1, but sends the ERR11 Set2 command.
        /// </summary>
        private void ERRFUNON11Set2()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR11Set2("A");
        }
    

        /// <summary>
        /// Same steps for ERR12, the Set1 variant.
        /// </summary>
        private void ERRFUNON12Set1()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR12Set1("A");
        }
        /// <summary>
        /// Same steps for ERR12, the Set2 variant.
        /// </summary>
        private void ERRFUNON12Set2()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR12Set2("A");
        }
        /// <summary>
        /// Same steps for ERR13, the Set1 variant.
        /// </summary>
        private void ERRFUNON13Set1()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR13Set1("A");
        }
        /// <summary>
        /// Same steps for ERR13, the Set2 variant.
        /// </summary>
        private void ERRFUNON13Set2()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR13Set2("A");
        }

        /// <summary>
        /// Event raised when the service GetMotorOn has ended.
        /// Downloads controls to update edits of the infomonitor page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only a completed request whose sent text contains "MotorOn" and no '=' goes on. Any
            // other completion, such as a set command carrying '=', is ignored.
            if (e.MessageSend.Contains("MotorOn")==true && e.MessageSend.Contains("=")==false)
            {

                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                }));





                // A new downloader for each reply. Its completion re-enables the window through
                // DownloadEndedEventHandler.
                DataControlsDownloader hDataControlsDownloader = new DataControlsDownloader();
                hDataControlsDownloader.DownloadingEndedEvent+= new SimpleEvent(DownloadEndedEventHandler);
                hDataControlsDownloader.ErrorEvent+= new SimpleEvent(ErrorEventHandler);

                string zeName = "A";
                if (zeName == null || zeName == "")
                {
                    zeName = "A";
                }

                // "zeIdentity[3]".ToUpper() gives "ZEIDENTITY[3]", which is removed from both
                // collections before downloading. The next Connect rebuilds them, so the removal
                // lasts only until the next polling pass.
                string strcmdscan2 = "zeIdentity[3]".ToUpper();
                if (m_CommandsList.Contains(strcmdscan2))
                {
                    m_CommandsList.Remove(strcmdscan2);
                }
                if (m_CommandStringToControl.Keys.Contains(strcmdscan2))
                {
                    m_CommandStringToControl.Remove(strcmdscan2);
                }

                // Downloads when the controller reply contains "0", or otherwise when it contains
                // "1". A reply such as "10" takes the first branch, and a reply with neither digit
                // starts no download.
                if (e.MessageFromController.Contains("0") == true)
                {
                    hDataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, zeName);
                }

                else if (e.MessageFromController.Contains("1") == true)
                {
                    hDataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, zeName);
                }
            }
        }

        /// <summary>
        /// Resets the form after all data has been downloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-enables the window on the UI thread after the download finishes.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {

                this.IsEnabled = true;
            }));

            if (DownloadEndedEvent != null)
                DownloadEndedEvent(sender, e);
        }

        /// <summary>
        /// Same selection rule as BTN_ch11_Click, for the ERR12 commands.
        /// </summary>
        private void BTN_ch12_Click(object sender, RoutedEventArgs e)
        {
            if (COMBO_ERR12.SelectedIndex == 0)
            {
                ERRFUNON12Set1();
            }
            if (COMBO_ERR12.SelectedIndex == 1)
            {
                ERRFUNON12Set2();
            }
        }

        /// <summary>
        /// Same selection rule as BTN_ch11_Click, for the ERR13 commands.
        /// </summary>
        private void BTN_ch13_Click(object sender, RoutedEventArgs e)
        {
            if (COMBO_ERR13.SelectedIndex == 0)
            {
                ERRFUNON13Set1();
            }
            if (COMBO_ERR13.SelectedIndex == 1)
            {
                ERRFUNON13Set2();
            }
        }

        /// <summary>
        /// Stops the polling loop, marks m_ONOFF as "Close", and tells RetrieveData the window is
        /// closing. Disconnect also reaches this handler through Close.
        /// </summary>
        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            thread = false;
            m_ONOFF = "Close";
            RetrieveData.TestClose();

        }

        /// <summary>
        /// TBOX_ERR11 is a target in the command map, so a value written into it moves COMBO_ERR11
        /// to match. Only the exact texts "0" and "1" change the selection; for example " 1" or "2"
        /// leaves it as it is.
        /// </summary>
        private void TBOX_ERR11_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_ERR11.Text == "0")
            {
                COMBO_ERR11.SelectedIndex = 0;
                return;
            }
            if (TBOX_ERR11.Text == "1")
            {
                COMBO_ERR11.SelectedIndex = 1;
                return;
            }
           
        }

        /// <summary>
        /// Same rule as TBOX_ERR11_TextChanged, for TBOX_ERR12 and COMBO_ERR12.
        /// </summary>
        private void TBOX_ERR12_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_ERR12.Text == "0")
            {
                COMBO_ERR12.SelectedIndex = 0;
                return;
            }
            if (TBOX_ERR12.Text == "1")
            {
                COMBO_ERR12.SelectedIndex = 1;
                return;
            }
            
        }

        /// <summary>
        /// Same rule as TBOX_ERR11_TextChanged, for TBOX_ERR13 and COMBO_ERR13.
        /// </summary>
        private void TBOX_ERR13_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_ERR13.Text == "0")
            {
                COMBO_ERR13.SelectedIndex = 0;
                return;
            }
            if (TBOX_ERR13.Text == "1")
            {
                COMBO_ERR13.SelectedIndex = 1;
                return;
            }
       

        }

        /// <summary>
        /// Sends GetMotorOn. Its completion reaches ServiceEndedEvent, where the "MotorOn" check
        /// starts the download.
        /// </summary>
        private void StartDownloading()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.GetMotorOn("A");
        }

        /// <summary>
        /// Clears the form, disables it, stops the polling loop and closes the window.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {

         
            
            // Clears the controls using the current list and map, before the loop flag is cleared.
            DataControlsClear hDataControlsClear = new DataControlsClear();
            hDataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);


            this.IsEnabled = false;

            thread = false;

            // Close raises Closing, so Window_Closing_1 runs as well and calls
            // RetrieveData.TestClose.
            this.Close();


        }

        /// <summary>
        /// The body is empty. A new selection takes effect only when BTN_ch13 is clicked.
        /// </summary>
        private void COMBO_ERR13_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Same rule as TBOX_ERR11_TextChanged, for TBOX_FUN4 and COMBO_FUN4.
        /// </summary>
        private void TBOX_FUN4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_FUN4.Text == "0")
            {
                COMBO_FUN4.SelectedIndex = 0;
                return;
            }
            if (TBOX_FUN4.Text == "1")
            {
                COMBO_FUN4.SelectedIndex = 1;
                return;
            }
           
        }
        /// <summary>
        /// Same steps as the other set helpers, sending the ERR14 Set1 command.
        /// </summary>
        private void ERRFUNON14Set1()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR14Set1("A");
        }
        /// <summary>
        /// Same steps, sending the ERR14 Set2 command.
        /// </summary>
        private void ERRFUNON14Set2()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR14Set2("A");
        }
      
        /// <summary>
        /// Same steps, sending the ERR4 Set1 command.
        /// </summary>
        private void ERRFUNON4Set1()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR4Set1("A");
        }
        /// <summary>
        /// Same steps, sending the ERR4 Set2 command.
        /// </summary>
        private void ERRFUNON4Set2()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ERR4Set2("A");
        }

        /// <summary>
        /// Index 0 sends FUN4 Set1 and index 1 sends Set2. Any other index sends nothing.
        /// </summary>
        private void BTN_chF4_Click(object sender, RoutedEventArgs e)
        {
            if (COMBO_FUN4.SelectedIndex == 0)
            {
                FUN4Set1();
            }
            if (COMBO_FUN4.SelectedIndex == 1)
            {
                FUN4Set2();
            }
        }
        /// <summary>
        /// Same steps as the other set helpers, sending FUN4 Set1.
        /// </summary>
        private void FUN4Set1()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.FUN4Set1("A");
        }
        /// <summary>
        /// Same steps, sending FUN4 Set2.
        /// </summary>
        private void FUN4Set2()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.FUN4Set2("A");
        }

        /// <summary>
        /// Same rule as TBOX_ERR11_TextChanged, for TBOX_FUN6 and COMBO_FUN6.
        /// </summary>
        private void TBOX_FUN6_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_FUN6.Text == "0")
            {
                COMBO_FUN6.SelectedIndex = 0;
                return;
            }
            if (TBOX_FUN6.Text == "1")
            {
                COMBO_FUN6.SelectedIndex = 1;
                return;
            }
        }

        /// <summary>
        /// Passes the combo index itself as the value, so it is -1 when nothing is selected. No
        /// handlers are subscribed, so errors and completion of this request are not reported.
        /// </summary>
        private void BTN_chF6_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.FUN6Set("A", COMBO_FUN6.SelectedIndex);
        }

        /// <summary>
        /// Runs one extra Connect on the UI thread. It replaces the list, the map and the uploader
        /// alongside the polling thread's own passes.
        /// </summary>
        private void reset_Click(object sender, RoutedEventArgs e)
        {
            Connect();
        }

        /// <summary>
        /// The body is empty. The FUN6 value is read from the combo only when BTN_chF6 is clicked.
        /// </summary>
        private void COMBO_FUN6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
