/*
 * Lets the user edit a controller's recording length and gap, shown in a period text box, a gap
 * text box and a child parameters list, and keeps them in step with the servo through the shared
 * communication singleton. Connect asks the controller for both values and fills the boxes from
 * the replies. DownloadDataToController turns the boxes back into controller units and sends them
 * as a chain of set commands, each sent only after the previous reply, then hands over to the
 * child list. All replies and timeouts return through one registered callback. Text colour marks
 * state: royal blue for edited, red for rejected, black for in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using System.Windows.Threading;

using LanleRia;
using PriveVel;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Interaction logic for DataRecording_GeneralData.xaml
    /// </summary>
    public partial class DataRecording_GeneralData : UserControl
    {
        public event SimpleEvent ErrorEvent;
        public event SimpleEvent DataDownloadEndedEvent;

        #region Data fields

        /// <summary>
        /// Identifier returned by Register; each send passes it so that replies are routed back to
        /// FenreRelCommunicatorEvent.
        /// </summary>
        private ulong m_CommunicatorId;

        /// <summary>
        /// Set by the first reply containing "ERR" during a download; while set, later download
        /// replies are ignored and the command chain stops. StartSendingDataToController clears it.
        /// </summary>
        private bool m_IsErrorOccured;
        private bool m_IsConnected;

        /// <summary>
        /// Set commands for the current download, sent in order; m_CurrentCommandIndex is the
        /// command whose reply is awaited.
        /// </summary>
        private List<string> m_CommandsList;
        private int m_CurrentCommandIndex;

        #endregion

        #region Constructor

        public DataRecording_GeneralData()
        {
            InitializeComponent();

            // Replies and timeouts for messages sent under m_CommunicatorId arrive through
            // FenreRelCommunicatorEvent.
            FenreRelCommunication.Instance.Register(new CommunicatorEvent(FenreRelCommunicatorEvent), out m_CommunicatorId);
            m_IsErrorOccured = false;
            m_IsConnected = false;
            m_CurrentCommandIndex = 0;
            

            DATAREC_ParametersList.DataDownloadEndedEvent += new SimpleEvent(DownloadListEnded);
            DATAREC_ParametersList.ErrorEvent += new SimpleEvent(DownloadListError);
        }

        #endregion

        #region Connect & Disconnecnt

        public void Connect()
        {
            m_IsConnected = true;
            // Dispatcher.Invoke runs the delegate synchronously on the list's thread, so the list
            // is connected before the query messages go out.
            DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { DATAREC_ParametersList.Connect(); }));
            UploadData();
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            m_IsConnected = false;
            DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { DATAREC_ParametersList.Disconnect(false); }));
            // The isCommunicationError argument is not used here; the list is always told false.
            SetAllControlsToBlack();
        }

        #endregion

        #region Data Uploading

        /// <summary>
        /// Sends two queries, each with a 2000 timeout; replies arrive in HandleUploadedMessage.
        /// The length query goes first because the gap reply rescales the period shown from the
        /// stored length.
        /// </summary>
        private void UploadData()
        {

            FenreRelCommHandler connection = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (connection == null)
            {
                // Without a current connection nothing is sent and the boxes keep their old text.
                return;
            }

            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecLength\r", connection, 2000);
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecGap\r", connection, 2000);
        }


        private void HandleUploadedMessage(CommunicatorEventArgs e)
        {
            if (m_IsConnected == false)
            {
                return;
            }

            char[] charsToTrim = { '>', '\r' };
            // The reply is trimmed of prompt and carriage-return characters before parsing; if
            // parsing fails, number stays 0 and 0 is shown.
            string str = e.MessageFromController.Trim(charsToTrim);
            double number;
            bool res = double.TryParse(str, out number);

            // Length is checked before gap. The raw sample count is kept in DataContext so that
            // the later gap reply can convert it to time.
            if (e.MessageSend.Contains("ARecLength"))
            {
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(delegate()
                    {
                        this.TBOX_RecordingPeriod.Text = number.ToString("F03");
                        this.TBOX_RecordingPeriod.DataContext = number;
                        this.TBOX_RecordingPeriod.Foreground = Brushes.Black;
                    }));
                
            }
            else if (e.MessageSend.Contains("ARecGap"))
            {
               
                double timeGap = 0;
             
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() {

                    // Converts the gap from samples to milliseconds: a reply of 10 at a sample
                    // rate of 10000 gives 10 / 10000 * 1000 = 1.000.
                    timeGap = number / FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate * 1000.0;
                    this.TBOX_RecordingGap.Text = timeGap.ToString("F03");
                    this.TBOX_RecordingGap.Foreground = Brushes.Black;
                }));

                // This runs after the gap Invoke has returned, because Invoke is synchronous, so
                // timeGap already holds the milliseconds value here.
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { 
                    double time = 0;

                    if (this.TBOX_RecordingPeriod.DataContext != null)
                    {
                        time = (double)this.TBOX_RecordingPeriod.DataContext;
                    }
                    else
                    {
                        double.TryParse(this.TBOX_RecordingPeriod.Text, out time);
                    }
                    // Length times gap gives the period in seconds: 5000 samples with a 1 ms gap
                    // gives 5000 / 1000 * 1 = 5.000. If DataContext is null, the displayed text is
                    // used as the length instead.
                    time = time / 1000.0 * timeGap;
                    this.TBOX_RecordingPeriod.Text = time.ToString("F03");
                }));
            }
        }

        #endregion


        #region Data Downloading

        public void DownloadDataToController()
        {
            if (m_IsConnected == false)
            {
                return;
            }

            StartSendingDataToController();
        }

        /// <summary>
        /// Resets the error flag and the index, builds the command list from the text boxes, and
        /// starts the reply-driven chain with the first send.
        /// </summary>
        private void StartSendingDataToController()
        {
            
            m_IsErrorOccured = false;
            m_CurrentCommandIndex = 0;
            
            List<ParameterData> parametersDataList = null;
            DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { parametersDataList = DATAREC_ParametersList.ParametersDataList; }));


            double period = 0;
            TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { double.TryParse(this.TBOX_RecordingPeriod.Text, out period); }));


            double gap = 0;
            TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { double.TryParse(this.TBOX_RecordingGap.Text, out gap); }));
            
            // Converts the gap from milliseconds back to samples, rounding half up for positive
            // values: 1 ms at 10000 gives (int)(10 + 0.5) = 10.
            gap = (int)(((gap / 1000.0) * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate) + 0.5);
            int len = (int)period;
            if (gap != 0)
            {
                // Converts the period from seconds to a sample count: 5 / (10 / 10000) + 0.5 =
                // 5000.5, which truncates to 5000. With a zero gap the period is simply truncated
                // to an int.
                len = (int)((period / (gap / FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate)) + 0.5);
            }

            // The '=' in these commands is what ReceivedMessagHandler uses to route their replies
            // to HandleReplayForDownload.
            string command = "ARecLength=" + len + '\r';
            m_CommandsList = new List<string>();
            m_CommandsList.Add(command);
            command = "ARecGap=" + gap.ToString() + '\r';
            m_CommandsList.Add(command);
         

            SendMessageToController();
        }

        /// <summary>
        /// Same conversion as StartSendingDataToController, but read through the properties, which
        /// give -1 for unparsable text.
        /// </summary>
        public int GetRecordingLength()
        {
            double gap = (int)(((RecordingGap / 1000.0) * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate) + 0.5);
            int len = (int)RecordingPriod;
            if (gap != 0)
            {
                len = (int)((RecordingPriod / (gap / FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate)) + 0.5);
            }
            return len;
        }
        public int GetRecordingGap()
        {
            return (int)(((RecordingGap / 1000.0) * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate) + 0.5);
        } 

        /// <summary>
        /// Reached once both set commands have been acknowledged; the child list then sends its own
        /// data, and its completion is reported through DownloadListEnded.
        /// </summary>
        private void DownloadingEnded()
        {
            if (m_IsConnected == false)
            {
                return;
            }

            DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { DATAREC_ParametersList.DownloadDataToController(); }));
        }

        private void DownloadListError(object sender, FenreRelSimpleEventArgs e)
        {
            if (ErrorEvent != null)
            {
                ErrorEvent(sender,e);
            }
        }
        /// <summary>
        /// Finishes the whole download: raises DataDownloadEndedEvent with the label "General Data"
        /// and clears all edit and error colours.
        /// </summary>
        private void DownloadListEnded(object sender, FenreRelSimpleEventArgs e)
        {
            if (DataDownloadEndedEvent != null)
            {
                DataDownloadEndedEvent(this, new FenreRelSimpleEventArgs("General Data"));
            }

            SetAllControlsToBlack();
        }

        /// <summary>
        /// Sends only the command at m_CurrentCommandIndex; the next one is sent from
        /// HandleReplayForDownload when this one's reply arrives. Once the index passes the end of
        /// the list, the download moves on to the child list.
        /// </summary>
        private void SendMessageToController()
        {
            
            if (m_CurrentCommandIndex >= m_CommandsList.Count)
            {
                DownloadingEnded();
                return;
            }

            FenreRelCommHandler connection = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (connection == null)
            {
                // Without a connection the chain stops here, and no end or error event is raised.
                return;
            }
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_CommandsList[m_CurrentCommandIndex], connection, 2000);
        }


        private void HandleReplayForDownload(CommunicatorEventArgs e)
        {
            if (m_IsErrorOccured)
            {
                return;
            }
            
            // A reply containing "ERR" ends the chain without advancing the index.
            if (e.MessageFromController.Contains("ERR"))
            {
                m_IsErrorOccured = true;
                HandlerErrorFromController(e);
                return;
            }

            // "RecLength" and "RecGap" match the ARecLength= and ARecGap= commands built above; an
            // accepted value turns its box back to black.
            if (e.MessageSend.Contains("RecLength"))
            {
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(delegate()
                {
                    this.TBOX_RecordingPeriod.Foreground = Brushes.Black;
                }));
            }
            else if (e.MessageSend.Contains("RecGap"))
            {
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(delegate()
                {
                    this.TBOX_RecordingGap.Foreground = Brushes.Black;
                }));
               
            }

            m_CurrentCommandIndex++;
            SendMessageToController();
        }

        /// <summary>
        /// Marks in red the field whose command was rejected, and reports the sent command and the
        /// reply joined by "///".
        /// </summary>
        private void HandlerErrorFromController(CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("RecLength"))
            {
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(delegate()
                {
                    this.TBOX_RecordingPeriod.Foreground = Brushes.Red;
                }));
               
                
            }
            else if (e.MessageSend.Contains("RecGap"))
            {
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(delegate()
                {
                    this.TBOX_RecordingGap.Foreground = Brushes.Red;
                }));
                
                
            }
            else if (e.MessageSend.Contains("RecParam"))
            {
                DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(delegate() { DATAREC_ParametersList.SetListRed(); }));
               
            }

            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs(e.MessageSend+"///"+e.MessageFromController));
            }
        }

        private void ReceivedMessagHandler(CommunicatorEventArgs e)
        {
            // Set commands contain '=', while queries such as "ARecGap\r" do not.
            if (e.MessageSend.Contains("="))
            {
                HandleReplayForDownload(e);
                return;
            }

            HandleUploadedMessage(e);
        }

        #endregion

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    ReceivedMessagHandler(e);
                    break;

                // A timeout only raises ErrorEvent. It does not advance the command index, so a
                // download that times out is not continued.
                case CommunicatorEventArgs.EventType.Timeout:
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs("Timeout"));
                    }
                    break;
            }

        }

        #region Properties
        /// <summary>
        /// The getter reads through the dispatcher and returns -1 for unparsable text. The setter
        /// writes the box directly, so it must run on the control's thread.
        /// </summary>
        public double RecordingPriod
        {
            set
            {
                TBOX_RecordingPeriod.Text = value.ToString();
            }

            get
            {
                double number = 0.0;
                bool ret=false;
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { ret = double.TryParse(this.TBOX_RecordingPeriod.Text, out number); }));

                if (ret == false)
                {
                    return -1;
                }
                return number;
            }
        }

        public double RecordingGap
        {

            set
            {
                TBOX_RecordingGap.Text = value.ToString();
            }

            get
            {
                double number = 0;
                bool ret = false;
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { ret = double.TryParse(this.TBOX_RecordingGap.Text, out number); }));
                if (ret == false)
                {
                    return -1;
                }
                return number;
            }
        }

        /// <summary>
        /// The gap converted to controller samples, like GetRecordingGap, but -1 when the text does
        /// not parse.
        /// </summary>
        public int ControllerRecordingGap
        {
            get
            {
                double number = 0;
                bool ret = false;
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { ret = double.TryParse(this.TBOX_RecordingGap.Text, out number); }));
                if (ret == false)
                {
                   
                    return -1;
                }

                return (int)((((number / 1000.0) * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate) + 0.5));
            }
           }

        public List<ParameterData> ParametersDataList
        {

            get
            {
                List<ParameterData> parametersDataList = null;
                DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { parametersDataList = DATAREC_ParametersList.ParametersDataList; }));

                return parametersDataList;
            }
        }
        #endregion

        private void SetAllControlsToBlack()
        {
            // Black marks a value that matches the controller; IsCanExit treats only blue and red
            // as blocking.
            TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { this.TBOX_RecordingPeriod.Foreground = Brushes.Black; }));
            TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { this.TBOX_RecordingGap.Foreground = Brushes.Black; }));
         
            DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() {  DATAREC_ParametersList.SetForgroundToBlack(); }));

        }

        #region File Writing
        public void WriteDataToFile(ref System.IO.StreamWriter fileWriter)
        {
            fileWriter.WriteLine("");
            fileWriter.WriteLine("Recording Period:," + RecordingPriod.ToString());
            fileWriter.WriteLine("Recording Gap:," + RecordingGap.ToString());
            // Lambdas cannot capture a ref parameter, so the writer is copied to a local for the
            // list's delegate and copied back afterwards.
            System.IO.StreamWriter listFileWriter = fileWriter;

            DATAREC_ParametersList.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate() { DATAREC_ParametersList.WriteDataToFile(ref listFileWriter); }));

            fileWriter = listFileWriter;
        }
        #endregion

        private void TBOX_RecordingPeriod_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and left shift only move the focus; any other key marks the box as edited but
            // not yet sent.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }

            this.TBOX_RecordingPeriod.Foreground = Brushes.RoyalBlue;
            
        }

        private void TBOX_RecordingGap_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }

            this.TBOX_RecordingGap.Foreground = Brushes.RoyalBlue;
          
        }

        /// <summary>
        /// Touches the controls directly, so it must be called on the control's thread.
        /// </summary>
        public void Clear()
        {
            DATAREC_ParametersList.Clear();
            TBOX_RecordingPeriod.Text = "";
            TBOX_RecordingGap.Text = "";

           
           
        }

        /// <summary>
        /// False while either box is blue (edited and not sent) or red (rejected), or while the
        /// child list says it cannot exit.
        /// </summary>
        public bool IsCanExit
        {
            get
            {
                bool isCanExit = true;
                DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { isCanExit &= DATAREC_ParametersList.IsCanExit; }));
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    bool isOk = ((TBOX_RecordingPeriod.Foreground != Brushes.RoyalBlue) && (TBOX_RecordingPeriod.Foreground != Brushes.Red));
                    isCanExit &= isOk;
                }));

                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    bool isOk = ((TBOX_RecordingGap.Foreground != Brushes.RoyalBlue) && (TBOX_RecordingGap.Foreground != Brushes.Red));
                    isCanExit &= isOk;
                }));

                return isCanExit;
            }
        }

        /// <summary>
        /// Period and gap are shown as given; the child list receives the whole container.
        /// </summary>
        public void SetRecordingData(RcordingDataContainer data)
        {
            TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { TBOX_RecordingPeriod.Text = data.Period.ToString(); }));
            TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { TBOX_RecordingGap.Text = data.Gap.ToString(); }));
            DATAREC_ParametersList.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate() { this.DATAREC_ParametersList.SetRecordingData(data); }));
        }
    }
}
