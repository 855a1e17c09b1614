/*
 * Wraps a SerialPort as a communicator. Open applies the RS-232 settings from the connection data,
 * opens the port and starts listening, and Write sends text. Incoming bytes reach
 * DataReceivedEventHandler, which decodes them and passes them to HandleReceivedMessage. There
 * they are cut into '>'-terminated messages raised through MsgReceivedEvent, and an incomplete
 * tail waits in m_UnFinishedMessage until a later read completes it. Write handles two command
 * strings locally without touching the port, and Open raises a fixed message of its own.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Media;

namespace LanleRia
{
    using System.Windows.Forms;

    public class FenreRelRs232Communicator : FenreRelBaseCommunicator
    {
        #region Events and handlers

        public event MsgReceivEventHandler MsgReceivedEvent;

        #endregion

        #region Public functions
        
        /// <summary>
        /// Constructor
        /// </summary>
        public FenreRelRs232Communicator()
        {
            try
            {
                m_Port = new SerialPort();
                m_UnFinishedMessage = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Open (and configure) the communication port.
        /// </summary>
        /// <param name="connData"></param>
        public override void Open(FenreRelConnectionData connData)
        {
            try
            {
                m_ConnectionData = connData;

                m_Port.PortName = m_ConnectionData.m_Rs232_PortName;
                m_Port.BaudRate = m_ConnectionData.m_Rs232_BaudRate;
                m_Port.Parity = m_ConnectionData.m_Rs232_Parity;
                m_Port.DataBits = m_ConnectionData.m_Rs232_DataBits;
                m_Port.StopBits = m_ConnectionData.m_Rs232_StopBit;

                // The settings are assigned before Open so that they apply when the port opens.
                m_Port.Open();

                // SerialPort raises DataReceived on a secondary thread, so
                // DataReceivedEventHandler and every MsgReceivedEvent subscriber run there.
                m_Port.DataReceived += DataReceivedEventHandler;

                MsgReceivEventArgs msgReceivEvent = new MsgReceivEventArgs();
                // This fixed message is raised directly, without going through
                // HandleReceivedMessage, and reaches only handlers subscribed before Open.
                msgReceivEvent.message = "OpenEnded>\r";

                if (MsgReceivedEvent != null)
                {
                    MsgReceivedEvent(this, msgReceivEvent);
                }
            }
            catch (Exception ex)
            {
                // Keeps only the inner message; the original exception type and stack trace are
                // dropped.
                throw new Rs232Communicator_Open_Exception(ex.Message);
            }
        }

        /// <summary>
        /// Close the comm port
        /// </summary>
        public override void Close()
        {
            try
            {
                if ((m_Port != null) && (m_Port.IsOpen))
                {
                    m_Port.Close();
                }

                // This should also close the port.
                m_Port.Dispose();

                m_Port = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        // Write a message to the port.
        public override void Write(string message)
        {
            // "AboutEnded" is dropped, and "InitiationEnded" is answered at once with a local
            // "OK>\r" message. Neither string is written to the port.
            if (message == "AboutEnded")
            {
                return;
            }
            if (message == "InitiationEnded")
            {
                MsgReceivEventArgs args = new MsgReceivEventArgs();
                args.message = "OK>\r";
                if (MsgReceivedEvent != null)
                {
                    MsgReceivedEvent(this, args);
                }
                return;
            }
            try
            {
                // When the port is closed, the message is dropped without an error. Only a failure
                // during the write itself raises Rs232Communicator_Write_Exception, and without
                // the original message.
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

        #endregion

        #region Private functions

        /// <summary>
        /// process messages that were received from the controller.
        /// </summary>
        /// <param name="message"></param>
        private void HandleReceivedMessage(string message)
        {
            try
            {
                // skip empty massages..
                if (message == null || message == "")
                {
                    return;
                }

                // if the message suppose to be consisted of several sub-massages:
                // for example: 'x>x>' and only 'x'  has been received in this function..
                if (message.IndexOf(">") < 0)
                {
                    m_UnFinishedMessage += message;
                    return;
                }

                // This is reached only when the input contains '>', so any pending tail is joined
                // in front before splitting. Example: a tail "B" and input "C>" give "BC>", which
                // raises "BC>\r" and leaves an empty tail.
                if (m_UnFinishedMessage != "")
                {
                    message = m_UnFinishedMessage + message;
                    m_UnFinishedMessage = "";
                }

                // Example: "A>>B>C" splits into A, an empty string, B and C. C becomes the new
                // tail, and only "A>\r" and "B>\r" are raised.
                string[] subMessages = message.Split('>');

                // The part after the last '>' is not complete yet; keep it for the next read.
                m_UnFinishedMessage = subMessages[subMessages.Length - 1];
                subMessages[subMessages.Length - 1] = "";

                // handle each block of data...
                foreach (string subMessage in subMessages)
                {
                    if (subMessage == "")
                    {
                        continue;
                    }

                    MsgReceivEventArgs msgReceivEvent = new MsgReceivEventArgs();
                    // The '>' removed by Split is put back and "\r" is added, the same form as the
                    // messages raised locally in Open and Write.
                    msgReceivEvent.message = subMessage + ">\r";

                    if (MsgReceivedEvent != null)
                    {
                        // raise an event
                        MsgReceivedEvent(this, msgReceivEvent);
                    }
                }
            }
            catch (Exception er)
            {
                // An error here shows a message box rather than raising an event, and the message
                // being handled is not raised.
                MessageBox.Show(er.Message + "\r\n" + er.StackTrace);
            }

        }

        #endregion

        #region Event handlers

        // An event for handling a received message.
        private void DataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (m_Port == null)
                {
                    return;
                }

                if (m_Port.IsOpen == false)
                {
                    return;
                }

                if (m_Port.BytesToRead == 0)
                {
                    return;
                }

                // The buffer is sized to the count reported by BytesToRead at this moment.
                byte[] buffer = new byte[m_Port.BytesToRead];
                try
                {
                    m_Port.Read(buffer, 0, buffer.Length);
                }
                catch (ArgumentException)
                {
                    // An ArgumentException from Read drops this chunk without telling anyone.
                    return;
                }
                // ASCII decoding turns any byte above 127 into '?'.
                string message = System.Text.Encoding.ASCII.GetString(buffer);
                HandleReceivedMessage(message);
            }
            catch (Exception ex)
            {
                // Other failures are reported as a MsgReceivedEvent whose text has no '>' and
                // skips HandleReceivedMessage, so subscribers get it unchanged.
                MsgReceivEventArgs args = new MsgReceivEventArgs();
                args.message = "Connector: Error during reading - " + ex.Message;

                if (MsgReceivedEvent != null)
                {
                    MsgReceivedEvent(this, args);
                }
            }
        }

        #endregion

        #region Properties

        public override bool IsOpen()
        {
            try
            {
                return m_Port.IsOpen;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
        }

        #endregion

        #region Private attributes

        private FenreRelConnectionData m_ConnectionData;
        private SerialPort m_Port;
        /// <summary>
        /// Holds the text after the last '&gt;' between reads; an empty string means nothing is
        /// waiting.
        /// </summary>
        private string m_UnFinishedMessage = "";
        #endregion

        #region Exceptions

        public class Rs232Communicator_Open_Exception : Exception
        {
            public Rs232Communicator_Open_Exception() { }

            public Rs232Communicator_Open_Exception(string message)
                : base(message) { }
        }

        public class Rs232Communicator_Read_Exception : Exception { }

        public class Rs232Communicator_Write_Exception : Exception { }

        #endregion
    }
}
