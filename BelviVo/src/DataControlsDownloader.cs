/*
 * Downloads the values shown in a set of on-screen controls to the controller as one command line
 * per control, sent one at a time. StartDownloading reads every control on its UI thread and
 * builds the lines. SendCommandToController sends the line at m_CurrentCommandIndex, and each
 * reply arriving through CommunicatorEvent is checked in HandleReplayForDownload before the index
 * moves on and the next line goes out. The sequence ends with DownloadingEndedEvent once every
 * line is answered, or stops at the first error reply or timeout, which raise ErrorEvent.
 * m_CommandsList and m_CurrentCommandIndex carry the progress between these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanleRia;
using System.Windows.Controls;
using System.Windows;
using PriveVel;
using Xceed.Wpf.Toolkit;


namespace BelviVo
{
    public class DataControlsDownloader
    {
        /// <summary>
        /// Maps each command name to the control holding its value, and is kept so replies can be
        /// matched back to their control.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// Identifier received when registering with the communication singleton, passed with every
        /// message sent.
        /// </summary>
        private ulong m_CommunicatorId ;
        private FenreRelCommHandler_CAN m_FenreRelCommHandler_CAN = new FenreRelCommHandler_CAN(Parameter.Instance.m_ConnectionData);
        /// <summary>
        /// Text lines to be sent; null once a download has finished.
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// Command names as passed in, without axis or value; replies are matched against these.
        /// </summary>
        private List<string> m_OriginalCommandsList;
        /// <summary>
        /// Position of the next line to send; -1 after a finished download.
        /// </summary>
        private int m_CurrentCommandIndex;
        /// <summary>
        /// Prefix put in front of every command line.
        /// </summary>
        private string Axis;
        public event SimpleEvent DownloadingEndedEvent;

        public event SimpleEvent ErrorEvent;

        public event SimpleEvent BeforeErrorHandlingEvent;


        public DataControlsDownloader()
        {
          FenreRelCommunication.Instance.Register(CommunicatorEvent, out m_CommunicatorId);
        }

        public void StartDownloading(List<string> commandsList, Dictionary<string,Control> commandStringToControl, string axis)
        {
            // An empty list ends at once with DownloadingEndedEvent and leaves all earlier state
            // unchanged.
            if (commandsList.Count == 0)
            {
                if (DownloadingEndedEvent != null)
                {
                    DownloadingEndedEvent(this, new FenreRelSimpleEventArgs());
                }
                return;
            }
            Axis = axis;
            
            m_OriginalCommandsList = commandsList;
            m_CommandStringToControl = commandStringToControl;
            m_CommandsList = new List<string>();
                foreach (string command in m_OriginalCommandsList)
                {
                    try
                    {
                        
                        // A command missing from the map throws here. The catch reports it through
                        // ErrorEvent with its message and the loop goes on, so that command is
                        // left out of the lines sent.
                        Control control = commandStringToControl[command];
                        Type controlType = control.GetType();
                        // Invoke blocks until the delegate has run on the control's UI thread, so
                        // each line is in m_CommandsList, in command order, before sending starts.
                        // Exceptions in the delegate come back out of Invoke and reach the same
                        // catch.
                        control.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                              delegate()
                                              {

                                                  // Matching is by exact runtime type name; a control
                                                  // of any other type adds no line.
                                                  if (controlType.Name == "TextBox")
                                                  {
                                                      double dataValue;
                                                      // Text that does not parse leaves dataValue at 0, so
                                                      // 0 is sent.
                                                      double.TryParse(((System.Windows.Controls.TextBox)control).Text,out dataValue);
                                                      // When the control's DataContext carries handling
                                                      // instructions, the value is scaled first: with
                                                      // Multiply and a factor of 100, text "1.25" becomes
                                                      // 125. Divide is skipped for a factor of 0, so the
                                                      // raw value is kept.
                                                      if (((System.Windows.Controls.TextBox)control).DataContext is
                                                          PriveVel.MessageHandlingInstructions)
                                                      {
                                                          PriveVel.MessageHandlingInstructions instructions =
                                                              ((System.Windows.Controls.TextBox)control).DataContext as PriveVel.MessageHandlingInstructions;
                                                          if (instructions.DownloadFactorInstructions == PriveVel.MessageHandlingInstructionsFactorTypes.Multiply)
                                                          {
                                                              dataValue *= instructions.DownloadFactor;
                                                          }
                                                          else if (instructions.DownloadFactorInstructions == PriveVel.MessageHandlingInstructionsFactorTypes.Divide &&
                                                              instructions.DownloadFactor != 0)
                                                          {
                                                              dataValue /= instructions.DownloadFactor;
                                                          }
                                                      }
                                                    // The cast to int truncates toward zero, so 12.9
                                                    // sends 12 and -12.9 sends -12. For axis "A" and
                                                    // command C the line is "AC=125\r".
                                                    m_CommandsList.Add(Axis + command + "=" + ((int)dataValue).ToString() + "\r");
                                                  }
                                                  else if (controlType.Name == "DecimalUpDown")
                                                  {
                                                      double dataValue;

                                                      // Handled like a text box, reading the control's
                                                      // Text rather than its Value.
                                                      double.TryParse(((Xceed.Wpf.Toolkit.DecimalUpDown)control).Text, out dataValue);



                                                      if (((Xceed.Wpf.Toolkit.DecimalUpDown)control).DataContext is
                                                          PriveVel.MessageHandlingInstructions)
                                                      {
                                                          PriveVel.MessageHandlingInstructions instructions =
                                                              ((Xceed.Wpf.Toolkit.DecimalUpDown)control).DataContext as PriveVel.MessageHandlingInstructions;
                                                          if (instructions.DownloadFactorInstructions == PriveVel.MessageHandlingInstructionsFactorTypes.Multiply)
                                                          {
                                                              dataValue *= instructions.DownloadFactor;
                                                          }
                                                          else if (instructions.DownloadFactorInstructions == PriveVel.MessageHandlingInstructionsFactorTypes.Divide &&
                                                              instructions.DownloadFactor != 0)
                                                          {
                                                              dataValue /= instructions.DownloadFactor;
                                                          }
                                                      }
                                                    m_CommandsList.Add(Axis + command + "=" + ((int)dataValue).ToString() + "\r");
                                                  }
                                                  else if (controlType.Name == "ComboBox")
                                                  {
                                                      // The selected index is sent as is when Tag is null.
                                                      // A Tag holding a boxed int replaces the index. Any
                                                      // other Tag makes the cast throw, and the catch
                                                      // falls back to the index, remapped for the two
                                                      // named controls below.
                                                      int selectedData = ((System.Windows.Controls.ComboBox)control).SelectedIndex;

                                                      if (control.Tag != null)
                                                      {
                                                          try
                                                          {
                                                              selectedData = (int)control.Tag;
                                                          }
                                                          catch
                                                          {
                                                              selectedData = ((System.Windows.Controls.ComboBox)control).SelectedIndex;
                                                              // For com_CtrlSource only index 2 changes, to 16;
                                                              // other indices pass unchanged.
                                                              if ((control.Name == "com_CtrlSource") && (selectedData == 2))
                                                                  selectedData = 16;
                                                              // For Device_Type, indices 0 to 7 are replaced by
                                                              // fixed codes from this table; any other index is
                                                              // sent unchanged.
                                                              if (control.Name == "Device_Type")
                                                              {

                                                                  if (selectedData == 0)
                                                                      selectedData = 273;
                                                                  if (selectedData == 1)
                                                                      selectedData = 274;
                                                                  if (selectedData == 2)
                                                                      selectedData = 289;
                                                                  if (selectedData == 3)
                                                                      selectedData = 290;

                                                                  if (selectedData == 4)
                                                                      selectedData = 529;
                                                                  if (selectedData == 5)
                                                                      selectedData = 530;
                                                                  if (selectedData == 6)
                                                                      selectedData = 545;
                                                                  if (selectedData == 7)
                                                                      selectedData = 546;
                                                              }
                                                          }
                                                      }
                                                      m_CommandsList.Add(Axis + command + "=" + selectedData.ToString() + "\r");
                                                  }
                                                  else if (controlType.Name == "CheckBox")
                                                  {
                                                      int selectedData = 0;
                                                      // A null IsChecked, the indeterminate state, sends 0
                                                      // like an unchecked box, and the background is reset
                                                      // to white once the value is read.
                                                      if (((System.Windows.Controls.CheckBox)control).IsChecked == true)
                                                      {
                                                          selectedData = 1;
                                                      }
                                                      m_CommandsList.Add(Axis + command + "=" + selectedData.ToString() + "\r");
                                                      control.Background = System.Windows.Media.Brushes.White;    
                                                  }
                                              }
                            ));
                        
                    }
                    catch (Exception ex)
                    {
                        if (ErrorEvent != null)
                        {
                            ErrorEvent(this, new FenreRelSimpleEventArgs(ex.Message));
                        }

                    }
                }
           
            m_CurrentCommandIndex = 0;
            SendCommandToController();
        }       

        private void HandleReplayForDownload(CommunicatorEventArgs e)
        {
            // Each original command is compared, so a reply is matched to a control by name only.
            // A reply whose command matches none still advances the sequence.
            foreach (string command in m_OriginalCommandsList)
            {
                // get command from message without axis and equal sign.
                string commandCompare = e.MessageSend.Substring(1);
                int index = commandCompare.IndexOf("=");
                if (index >= 0)
                {
                    commandCompare = commandCompare.Substring(0, index);
                }
                if (commandCompare == command)
                {
                    Control control = m_CommandStringToControl[command];
                    // An "ERR" reply first raises BeforeErrorHandlingEvent, then hands the control
                    // to Services, raises ErrorEvent and returns before the index moves, so no
                    // further lines are sent for this download.
                    if (e.MessageFromController.Contains("ERR"))
                    {
                        if (BeforeErrorHandlingEvent != null)
                        {
                            BeforeErrorHandlingEvent(this,new FenreRelSimpleEventArgs());
                        }

                        Services services = new Services();
                        services.HandlerErrorFromController(e,control);
                        if (ErrorEvent != null)
                        {
                            ErrorEvent(this, new FenreRelSimpleEventArgs());
                        }
                        return;
                    }
                    else
                    {
                        control.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                 delegate()
                                 {
                                     // A good reply resets the control's text colour to black.
                                     control.Foreground = System.Windows.Media.Brushes.Black;

                                 }


                                         ));
                    }
                   
                 
                    
                }
            } // end foreach

            // Advancing after a finished download moves -1 to 0, but the null list then makes
            // SendCommandToController return without sending.
            m_CurrentCommandIndex++;
            SendCommandToController();
        }

        private void SendCommandToController()
        {
            try
            {


                // A negative index or a dropped list means no download is in progress.
                if (m_CurrentCommandIndex < 0 || m_CommandsList == null) return;
                // Past the last line, the end event is raised, then the list is dropped and the
                // index set to -1 so later replies send nothing.
                if (m_CurrentCommandIndex >= m_CommandsList.Count)
                {
                    if (DownloadingEndedEvent != null)
                    {
                        DownloadingEndedEvent(this, new FenreRelSimpleEventArgs());

                    }
                    m_CommandsList = null;
                    m_CurrentCommandIndex = -1;
                    return;
                }

                FenreRelCommHandler theComm = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
                // With no current connection nothing is sent and no reply follows, so neither the
                // end event nor the error event is raised. Exceptions in this method are reported
                // through ErrorEvent.
                if (theComm == null) return;
                // Only the current line is sent here; the next one is sent from the reply handler,
                // so lines go out strictly one after another.
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_CommandsList[m_CurrentCommandIndex], theComm , 2000);
            }
            catch (Exception e)
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e.Message));
                }
            }
        }

        private void CommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            // Only received messages and timeouts are handled. A timeout raises ErrorEvent without
            // advancing, which halts the download.
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    {
                        HandleReplayForDownload(e);
                    } 
                    break;
                case CommunicatorEventArgs.EventType.Timeout:
                    {
                        if (ErrorEvent != null)
                        {
                            ErrorEvent(this, new FenreRelSimpleEventArgs());
                        }
                    }
                    break;

            }
        }
    }
}
