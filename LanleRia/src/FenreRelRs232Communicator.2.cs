using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace LanleRia
{
	#region FenreRelRs232Communicator

	/// <summary>
	/// Serial-port communicator. Replies are cut on '&gt;' and each piece is raised through
	/// MsgReceivedEvent. A few status strings are raised locally with no port traffic.
	/// </summary>
	public class FenreRelRs232Communicator : FenreRelBaseCommunicator
	{
		#region Events

		public event MsgReceivEventHandler MsgReceivedEvent;		

		#endregion // Events

		#region Class Data Members

		private FenreRelConnectionData m_ConnectionData;

		private SerialPort m_Port = null;
		
		// This buffer is used to contain messages from the controller, e.g.:
		// >Command OK>Command Error no:25>PTNOK
		// In other words it keeps the string till the trailing ">" arrives
		private string m_UnFinishedMessage = "";
		#endregion // Class Data Members


		#region Constructor & Destructor

		public FenreRelRs232Communicator()
		{
			try
			{
				m_Port = new SerialPort();
				m_UnFinishedMessage = "";
			}
			catch (Exception eException)
			{
				MessageBox.Show(eException.Message + "\r\n" + eException.StackTrace);
			}
		}

		#endregion // Constructor & Destructor
		
		#region Interface Methods

		public class Rs232Communicator_Open_Exception : Exception
		{
            public Rs232Communicator_Open_Exception()
            {
            }
            public Rs232Communicator_Open_Exception(string message)
                : base(message)
            {
            }
        }

		/// <summary>
		/// Settings are applied before Open so the port starts with them. The receive handler is
		/// attached only after a successful Open. Any failure is rethrown as
		/// Rs232Communicator_Open_Exception carrying just the original message.
		/// </summary>
		public override void Open(FenreRelConnectionData connData)
		{
			try
			{
                m_ConnectionData = connData;

				m_Port.PortName                                 = m_ConnectionData.m_Rs232_PortName;
				m_Port.BaudRate                            = m_ConnectionData.m_Rs232_BaudRate;
				m_Port.Parity                                  = m_ConnectionData.m_Rs232_Parity;
				m_Port.DataBits                            = m_ConnectionData.m_Rs232_DataBits;
				m_Port.StopBits                           = m_ConnectionData.m_Rs232_StopBit;

				m_Port.Open();
				m_Port.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(DataReceivedEventHandler);

                    // A locally built "OpenEnded>\r" tells listeners the link is up; nothing is
                    // read from the controller for it.
                    MsgReceivEventArgs eReceivEventArgs = new MsgReceivEventArgs();
                    eReceivEventArgs.message = "OpenEnded>\r";
                    if(MsgReceivedEvent != null)       MsgReceivedEvent(this, eReceivEventArgs);

            }
            catch (Exception eException)
            {
				throw new Rs232Communicator_Open_Exception(eException.Message);
            }
		}
		
		/// <summary>
		/// The port is disposed and set to null, so this instance cannot be opened again.
		/// </summary>
		public override void Close()
		{
			try
			{
				if (m_Port != null)
				{
					if (m_Port.IsOpen)
					{
						m_Port.Close();
					}
				}

				m_Port.Dispose();
				m_Port = null;
			}
			catch (Exception eException)
			{
				MessageBox.Show(eException.Message + "\r\n" + eException.StackTrace);
			}
		}

		public class Rs232Communicator_Write_Exception : Exception
		{
            public Rs232Communicator_Write_Exception()
            {
            }
        }

		/// <summary>
		/// Two sentinel strings never reach the port: "AboutEnded" is dropped and "InitiationEnded"
		/// is answered locally with "OK&gt;\r". Other text is dropped without error while the port
		/// is closed.
		/// </summary>
		public override void Write(string message)
		{
			if( message == "AboutEnded" )
			{
				// Do nothing - this event happens after the About dialog is closed
			}
			else if( message == "InitiationEnded" )
			{
				MsgReceivEventArgs eReceivEventArgs = new MsgReceivEventArgs();
                eReceivEventArgs.message = "OK>\r";
                if(MsgReceivedEvent != null)       MsgReceivedEvent(this, eReceivEventArgs);
			}
			else
			{
				try
				{
					if (m_Port.IsOpen)
					{
						m_Port.Write(message);
					}
				}
				catch (Exception) 
				{
					throw new Rs232Communicator_Write_Exception();
				}
			}
		}

		/// <summary>
		/// Chunks with no '&gt;' are held until one arrives, then prefixed to it. Example: "Comm"
		/// then "and OK&gt;PT" yields an event for "Command OK" and holds "PT". Text after the last
		/// '&gt;' is held until the next chunk arrives.
		/// </summary>
		private void HandleReceivedMessage(string message)
		{
            try
            {
                MsgReceivEventArgs eReceivEventArgs;
                if (String.IsNullOrEmpty(message)) return;

                if (message.IndexOf(">") < 0)
                {
                    m_UnFinishedMessage += message;
                    return;
                }
                else
                {  //Full message arrived
                    if (m_UnFinishedMessage != "")
                    {   //And it can append the previous unfinished message that had been received
                        message = m_UnFinishedMessage + message;
                        m_UnFinishedMessage = ""; //Cleaning the unfinished message
                    }
                }


                int iLastDelimiter = message.LastIndexOf('>');
                m_UnFinishedMessage = message.Substring(iLastDelimiter + 1); //Keeping the text after the last '>' for the next chunk
                message = message.Substring(0, iLastDelimiter + 1);

                string[] asSplitAnswerIndex = message.Split('>');    //If the c# string contains a sequence of char "OK>InvCmd> ..." then asSplitAnswerIndex will point to a c# string containing "OK","InvCmd",...
					//  For empty string: {""}; for null: is null
                foreach (string feedBack in asSplitAnswerIndex)
                {
                    // Empty pieces come from a leading, trailing or doubled '>'.
                    if (feedBack != "") //can be upon "OK>" or ">Text received..."
                    {
                        eReceivEventArgs = new MsgReceivEventArgs();
                        eReceivEventArgs.message = "Text from controller: " + feedBack + ">\r";   
                        if (MsgReceivedEvent != null) MsgReceivedEvent(this, eReceivEventArgs);                   //pushing interperted message to the GUI
                    }
                }
            }
            catch (Exception eException)
            {

                MessageBox.Show(eException.Message + "\r\n" + eException.StackTrace);

            }
		}

		#region Receive Message Handler

		public class Rs232Communicator_Read_Exception : Exception
		{
            public Rs232Communicator_Read_Exception()
            {
            }
        }


		// Receive message from the communicator
		private void DataReceivedEventHandler(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			try
			{
                if (m_Port==null) return;
                if (!m_Port.IsOpen) return;
                if (m_Port.BytesToRead==0) return;
                byte[] baResult = new byte[m_Port.BytesToRead];
                try
                {
                    m_Port.Read(baResult,0,m_Port.BytesToRead);
                }
                catch (ArgumentException ) {
                    return; //There are 2 reasons that we will get here: Bytes to read is negative or the sum of offset and count is larger than the buffer length.
                }

                // ASCII decoding turns any byte above 0x7F into '?'.
                string rcvInString = System.Text.Encoding.ASCII.GetString(baResult);
                HandleReceivedMessage(rcvInString);
            }
            catch (Exception ex)
            {
                // Errors are reported as event text because nothing above this handler could catch
                // them.
                MsgReceivEventArgs eReceivEventArgs = new MsgReceivEventArgs();
                eReceivEventArgs.message = "Connector: Error during reading - " + ex.Message;
                if (MsgReceivedEvent != null) MsgReceivedEvent(this, eReceivEventArgs);          
            }
		}

		#endregion // Receive Message Handler

		// Is the communicator open
		public override bool IsOpen()
		{
			try
			{
				return m_Port.IsOpen;
			}
			catch (Exception eException)
			{
				MessageBox.Show(eException.Message + "\r\n" + eException.StackTrace);
				return false;
			}
		}

		#endregion // Interface Methods

	}

	#endregion // FenreRelRs232Communicator
}
