/*
 * Lets the user build a list of controller parameters to record, kept as ParameterData items in a
 * combo box, and syncs that list with the controller over the shared communication singleton.
 * Connect reads each recording slot with "ARecParam[i]" queries, and DownloadDataToController
 * writes every slot back one command at a time. All replies come back through
 * FenreRelCommunicatorEvent, which routes them by whether the sent message contained "=". The
 * list's foreground colour doubles as its sync state: black is in step with the controller,
 * RoyalBlue is edited but not downloaded, and red means the controller returned an error.
 * IsCanExit reads that colour.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Threading;

using BelviVo;
using PriveVel;


namespace OscilloscopeLibrary
{
    /// <summary>
    /// Interaction logic for DataRecording_ParametersList.xaml
    /// </summary>
    public partial class DataRecording_ParametersList : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised when a download is started with an empty list, when the controller answers a
        /// download command with "ERR", and on any communication timeout.
        /// </summary>
        public event SimpleEvent                    ErrorEvent;
        /// <summary>
        /// Raised once, after the controller has acknowledged every command built by
        /// StartSendingDataToController.
        /// </summary>
        public event SimpleEvent                    DataDownloadEndedEvent;

        /// <summary>
        /// Filled by Register in the constructor and passed with every SendMessageToServo call.
        /// </summary>
        private ulong                               m_CommunicatorId;
        /// <summary>
        /// Only gates the one-time Init of the parameter selector in Connect.
        /// </summary>
        private bool                                m_IsConnected;
        /// <summary>
        /// Set by the first "ERR" reply of a download and cleared when the next download starts;
        /// while set, further download replies are ignored.
        /// </summary>
        private bool                                m_IsErrorOccured;

        /// <summary>
        /// Download commands, one per recording slot, sent strictly in order.
        /// </summary>
        private List<string>                        m_CommandsList;
        /// <summary>
        /// Position in m_CommandsList of the command awaiting a reply; it advances only on a
        /// non-error reply.
        /// </summary>
        private int                                 m_CurrentCommandIndex;

        #region Constractor
        public DataRecording_ParametersList()
        {
            this.InitializeComponent();
            // The id from this registration tags every message this panel sends and decides which
            // replies reach FenreRelCommunicatorEvent.
            LanleRia.FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);
            m_IsConnected = false;
        }
        #endregion

        
        #region Connecting

        // Connect
        public void Connect()
        {
            // The selector is initialised on the first Connect only, but the list is re-read from
            // the controller on every call.
            if (!m_IsConnected)
            {
                m_IsConnected = true;
                this.DATAREC_ParameterSelection.Init();
                
            }
            UploadData();
        }


        // Disconnect
        public void Disconnect(bool isCommunicationError = false)
        {
            // Connect calls Init again only once this flag is false.
            m_IsConnected = false;
            this.CBOX_ParametersList.Foreground = Brushes.Black;
        }

        #endregion

        #region Events

        private void BTN_Add_Click(object sender, RoutedEventArgs e)
        {
            // The list may not grow past the controller's number of recording slots, because
            // StartSendingDataToController writes only that many slots.
            if (this.CBOX_ParametersList.Items.Count >=  FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording)
            {
                string warning = "请选择" + FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording.ToString() + "参数";
                System.Windows.Forms.MessageBox.Show(warning, "提示");
                return;
            }
            // Nothing is added until a parameter has been picked in the selector.
            if (this.DATAREC_ParameterSelection.ParameterData == null) return;
       
            ParameterData parameterData = new ParameterData();

            parameterData.ParameterFullData = this.DATAREC_ParameterSelection.ParameterData;
            parameterData.ParameterAxis = this.DATAREC_ParameterSelection.AxisLetter;
            // Index 0 is stored when the selector has no array index, which it reports as a
            // negative value.
            parameterData.ParameterIndex = 0;
            if ( this.DATAREC_ParameterSelection.ArrayIndex >= 0 )
            {
                // An explicit index is accepted only for an array parameter and only up to
                // MaxArrayIndex inclusive; with MaxArrayIndex 3, index 3 is kept and 4 is
                // rejected.
                if ( parameterData.ParameterFullData.IsArray == FenreRelControllerData.BoolData.False ||
                     this.DATAREC_ParameterSelection.ArrayIndex > parameterData.ParameterFullData.MaxArrayIndex )
                {
                    System.Windows.Forms.MessageBox.Show("索引超出范围", "提示");
                    return;
                }
                parameterData.ParameterIndex = this.DATAREC_ParameterSelection.ArrayIndex;
            }
            this.CBOX_ParametersList.Items.Add(parameterData);
            // RoyalBlue marks the list as changed locally, which makes IsCanExit false until a
            // successful download or a new upload sets it back to black.
            this.CBOX_ParametersList.Foreground = System.Windows.Media.Brushes.RoyalBlue;
        }
        

        private void BTN_Remove_Click(object sender, RoutedEventArgs e)
        {
            if (this.CBOX_ParametersList.SelectedIndex < 0) return;
            // Removal only marks the list as changed; the controller keeps the old slot until the
            // next download, which writes 0 to slots past the list's end.
            this.CBOX_ParametersList.Items.RemoveAt(this.CBOX_ParametersList.SelectedIndex);
            this.CBOX_ParametersList.Foreground = System.Windows.Media.Brushes.RoyalBlue;
        }

        
        private void CBOX_ParametersList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Removing or clearing items can leave no selection, so there is nothing to load into
            // the editor.
            if (this.CBOX_ParametersList.SelectedIndex < 0) return;

            // Loads the selected item back into the selector so the user can edit it and press
            // Update.
            ParameterData selectedParameter = (ParameterData)this.CBOX_ParametersList.SelectedItem;
            this.DATAREC_ParameterSelection.ParameterData = selectedParameter.ParameterFullData;
            this.DATAREC_ParameterSelection.AxisLetter = selectedParameter.ParameterAxis;
            // An index of 0 is shown as no index, which Update records as index 0.
            if (selectedParameter.ParameterIndex > 0)
            {
                this.DATAREC_ParameterSelection.ArrayIndex = selectedParameter.ParameterIndex;
            }
            else
            {
                this.DATAREC_ParameterSelection.ArrayIndex = -1;
            }
        }

        private void BTN_Update_Click(object sender, RoutedEventArgs e)
        {
            // Update replaces the selected item with whatever the selector now holds, using the
            // same array-index check as Add.
            if (this.CBOX_ParametersList.SelectedIndex < 0) return;

            int i_SelectedIndex = this.CBOX_ParametersList.SelectedIndex;
            ParameterData parameterData = new ParameterData();

            
            parameterData.ParameterFullData = this.DATAREC_ParameterSelection.ParameterData;
            parameterData.ParameterAxis = this.DATAREC_ParameterSelection.AxisLetter;
            if (this.DATAREC_ParameterSelection.ArrayIndex >= 0)
            {
                if (parameterData.ParameterFullData.IsArray == FenreRelControllerData.BoolData.False ||
                     this.DATAREC_ParameterSelection.ArrayIndex > parameterData.ParameterFullData.MaxArrayIndex)
                {
                    System.Windows.Forms.MessageBox.Show("参数索引超出范围", "提示");
                    return;
                }
                parameterData.ParameterIndex = this.DATAREC_ParameterSelection.ArrayIndex;
            }

            // A new ParameterData object goes in the slot, so the edited values take effect only
            // through this replacement.
            this.CBOX_ParametersList.Items[i_SelectedIndex] = parameterData;
            this.CBOX_ParametersList.Foreground = System.Windows.Media.Brushes.RoyalBlue;
            // Selects the replaced slot again so the selection and the editor stay on the item
            // that was just updated.
            this.CBOX_ParametersList.SelectedIndex = i_SelectedIndex;
        }
        #endregion

        /// <summary>
        /// Lets callers mark the list as in step with the controller.
        /// </summary>
        public void SetForgroundToBlack()
        {
            this.CBOX_ParametersList.Foreground = System.Windows.Media.Brushes.Black;
        }

        /// <summary>
        /// Writes a count line and then one line per parameter from its ToString, in list order.
        /// </summary>
        public void WriteDataToFile(ref System.IO.StreamWriter fileWriter)
        {
            // Reads a copy of the list through the property, which runs on the UI thread.
            List<ParameterData> parametersList = this.ParametersDataList;
            fileWriter.WriteLine("Number Of Parameters:, " + parametersList.Count.ToString());
            fileWriter.WriteLine("Parameters List:");
            foreach (ParameterData parameter in parametersList)
            {
                fileWriter.WriteLine( parameter.ToString() );
            }
        }

        // Get or set the parameters shown in the list
        public List<ParameterData> ParametersDataList
        {
            get
            {
                // Each read builds a new list, so adding to it changes nothing on screen until it
                // is assigned back through the setter.
                List<ParameterData> parametersDataList = new List<ParameterData>();
                // The combo box belongs to the UI thread, so the copy is made inside
                // Dispatcher.Invoke. Controller replies can then read the list from any thread.
                this.CBOX_ParametersList.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            // put gui update here
                            foreach (ParameterData parameterData in this.CBOX_ParametersList.Items)
                            {
                                parametersDataList.Add(parameterData);
                            }
                        }
                    )
                );
                return parametersDataList;
            }
            set
            {
                // Replaces the whole contents. Clear then re-add keeps the given order.
                this.CBOX_ParametersList.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            // put gui update here
                            this.CBOX_ParametersList.Items.Clear();
                            foreach (ParameterData parameterData in value)
                            {
                                this.CBOX_ParametersList.Items.Add(parameterData);
                            }
                        }
                    )
                );
                
            }
        }

        /// <summary>
        /// Touches the controls directly, without the dispatcher, so it must be called on the UI
        /// thread.
        /// </summary>
        public void Clear()
        {
            this.DATAREC_ParameterSelection.Clear();
            this.CBOX_ParametersList.Items.Clear();
        }

        /// <summary>
        /// Marks the list as failed from any thread; IsCanExit is false while it is red.
        /// </summary>
        public void SetListRed()
        {
            this.CBOX_ParametersList.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                    delegate()
                    {
                        // put gui update here
                        this.CBOX_ParametersList.Foreground = Brushes.Red;
                    }
                )
            );
        }

        public bool IsCanExit
        {
            get
            {
                // Exit is allowed only when the list is neither RoyalBlue (unsent edits) nor red
                // (failed download), which in practice means black.
                bool isCanExit = true;
                this.CBOX_ParametersList.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            // put gui update here
                            isCanExit &= ( (this.CBOX_ParametersList.Foreground != Brushes.RoyalBlue) &&
                                           (this.CBOX_ParametersList.Foreground != Brushes.Red) );
                        }
                    )
                );
                return isCanExit;
            }
        }

        #region UploadHandling
        // upload the recorded the parameters from the controller
        private void UploadData()
        {
            // get connection
            LanleRia.FenreRelCommHandler connection =
                LanleRia.FenreRelConnHandlerList.Instance.GetConnection(
                    LanleRia.FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            // With no current connection the list is left unchanged and nothing is sent.
            if (connection == null) return;

            this.CBOX_ParametersList.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            // clear ListView
                            this.CBOX_ParametersList.Items.Clear();
                            // Black because the list is about to be filled from the controller's
                            // own values.
                            this.CBOX_ParametersList.Foreground = Brushes.Black;
                        }
                    )
                );
            
            // Slots are numbered from 1. Each query goes out without waiting, and each reply is
            // handled by HandleUploadedMessage as it arrives. Items are added in arrival order.
            for (int i = 1; i <= FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording; i++)
            {
                LanleRia.FenreRelCommunication.Instance.SendMessageToServo
                    (m_CommunicatorId, "ARecParam[" + i.ToString() + "]\r", connection, 2000);
            }
        }


        private void HandleUploadedMessage(LanleRia.CommunicatorEventArgs e)
        {
            char[] ctrl_r  = { '>', '\r' };
            // Strips any '>' and '\r' from both ends of the reply, so "1234\r>" becomes "1234".
            string answer = e.MessageFromController.Trim(ctrl_r);

            Double tmpDouble;
            bool isConverted = Double.TryParse(answer, out tmpDouble);

            int canDescription;
            // A reply that does not parse as an integer leaves canDescription at 0, so it is
            // dropped just like a slot the controller holds as 0 (empty).
            isConverted = Int32.TryParse(answer, out canDescription);
            if (canDescription == 0) return;

            // The integer is converted to a parameter, appended to a copy of the list, and the
            // copy is written back so the change happens on the UI thread.
            ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(canDescription);
            List<ParameterData> parametersData = this.ParametersDataList;
            parametersData.Add(parameterData);
            this.ParametersDataList = parametersData;
        }
        #endregion

        public void DownloadDataToController()
        {

            StartSendingDataToController();
        }
        #region Download Data

        private void StartSendingDataToController()
        {
            // Resets the per-download state, so a new download can start after an earlier one
            // stopped on an error.
            m_IsErrorOccured = false;
            m_CurrentCommandIndex = 0;
            m_CommandsList = new List<string>();



            List<ParameterData> parametersData = this.ParametersDataList;
            // An empty list is reported and nothing is sent, so the controller's slots are left as
            // they were.
            if (parametersData.Count == 0)
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("No parameters were selected"));
                }
            }
            else
            {

                // compose commands
                for (int ParameterIndex = 0; ParameterIndex < FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording; ParameterIndex++)
                {
                    ParameterData parameterData = null;
                    if (ParameterIndex < parametersData.Count)
                    {
                        parameterData = parametersData[ParameterIndex];
                    }

                    int canDescription = 0;
                    if (parameterData == null)
                    {
                        canDescription = 0;
                    }
                    else
                    {
                        canDescription = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(parameterData);
                    }

                    string message = "ARecParam[" + (ParameterIndex + 1).ToString() + "]=" + canDescription.ToString() + "\r";
                    m_CommandsList.Add(message);
                }
                // Only the first command is sent here; the others go out one at a time as each
                // reply arrives in HandleReplayForDownload.
                SendMessageToController();
            }
        }


        private void DownloadingEnded()
        {
            // Reached only from SendMessageToController after the last command was acknowledged.
            if (DataDownloadEndedEvent != null)
            {
                DataDownloadEndedEvent(this, new FenreRelSimpleEventArgs("General Data"));
            }
           this.CBOX_ParametersList.Dispatcher.Invoke(
                   System.Windows.Threading.DispatcherPriority.Normal,
                   new Action(
                       delegate()
                       {
                           // Black marks the list as matching what the controller now holds.
                           this.CBOX_ParametersList.Foreground = Brushes.Black;
                       }
                   )
               );
            
             
        }

        // SendMessageToController
        private void SendMessageToController()
        {
            // Running past the end of the list is how a download completes.
            if (m_CurrentCommandIndex >= m_CommandsList.Count)
            {
                DownloadingEnded();
                return;
            }
            // Activate a sending Process
            LanleRia.FenreRelCommHandler connection =
                LanleRia.FenreRelConnHandlerList.Instance.GetConnection(LanleRia.FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            // Without a connection the chain stops here, with neither ErrorEvent nor
            // DataDownloadEndedEvent raised.
            if (connection == null) return;

            
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, 
                m_CommandsList[m_CurrentCommandIndex], connection, 2000);
        }


        private void HandleReplayForDownload(LanleRia.CommunicatorEventArgs e)
        {
            if (m_IsErrorOccured)
            {
                return;
            }

            // Any reply containing "ERR" stops the download. m_CurrentCommandIndex is not
            // advanced, so no later command is sent.
            if (e.MessageFromController.Contains("ERR"))
            {
                m_IsErrorOccured = true;
                HandlerErrorFromController(e);
            }
            else
            {
                this.CBOX_ParametersList.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            this.CBOX_ParametersList.Foreground = Brushes.Black;
                        }
                    )
                );
                // Moving on only after a reply keeps the controller handling one write at a time,
                // in slot order.
                m_CurrentCommandIndex++;
                SendMessageToController();
            }
        }

        private void HandlerErrorFromController(LanleRia.CommunicatorEventArgs e)
        {
            this.CBOX_ParametersList.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            this.CBOX_ParametersList.Foreground = Brushes.Red;
                        }
                    )
                );
            if (ErrorEvent != null)
            {
                // The error text pairs the command that was sent with the controller's answer,
                // separated by "///".
                ErrorEvent(this, new FenreRelSimpleEventArgs(e.MessageSend + "///" + e.MessageFromController));
            }

        }

        #endregion

        #region Data Receiving

        private void ReceivedMessagHandler(LanleRia.CommunicatorEventArgs e)
        {
            // Upload queries are "ARecParam[i]\r" and download commands contain "=", so the sent
            // message tells which flow a reply belongs to.
            if (!e.MessageSend.Contains("="))
            {
                HandleUploadedMessage(e);
            }
            else HandleReplayForDownload(e);
        }
        private void FenreRelCommunicatorEvent(object sender, LanleRia.CommunicatorEventArgs e)
        {
            // Only received messages and timeouts are handled; a timeout is reported through
            // ErrorEvent and does not advance a running download.
            switch (e.TheEventType)
            {
                case LanleRia.CommunicatorEventArgs.EventType.MessageReceived:
                    ReceivedMessagHandler(e);
                    break;
                case LanleRia.CommunicatorEventArgs.EventType.Timeout:
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs("Timeout"));
                    }
                    break;
            }
        }
        #endregion

        public void SetRecordingData( RcordingDataContainer data )
        {
            // Shows a list taken from stored recording data instead of the controller, without
            // changing the foreground colour.
            this.CBOX_ParametersList.Dispatcher.Invoke(
                   System.Windows.Threading.DispatcherPriority.Normal,
                   new Action(
                       delegate()
                       {
                           // clear ListView
                           this.CBOX_ParametersList.Items.Clear();
                       }
                   )
               );
            // Each description is converted and added in its own dispatcher call, in the order
            // given by RecordingParameters.
            foreach (int canDescription in data.RecordingParameters)
            {
                this.CBOX_ParametersList.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(canDescription);
                            this.CBOX_ParametersList.Items.Add(parameterData);
                        }
                    )
                );
            }
        }
    }
}
