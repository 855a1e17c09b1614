/*
 * Drives a CAN adapter through the ECANDLL driver and a socket-based text link to a controller.
 * FenreRelCanWrapperPro opens, initialises and starts the adapter, sends and reads single frames,
 * and uses the shared timer in Parameter.Instance: the timer's elapsed handler raises a timeout
 * flag, and a successful Read stops the timer. FenreRelCommHandler wraps each request in a text
 * command built from its connection data ("Open", "Message", "Timeout", "Close") and sends it
 * through FenreRelSocketClient. It re-raises that client's receive, error and close events as its
 * own. Its CAN subclass appends a byte encoding of each message before sending, and Open must come
 * before any send because Send drops messages while IsOpen is false.
 */
using System;
using System.Diagnostics;
using System.Linq;

// CAN BUS dll
using canlibCLSNET;
using System.Timers;
using PriveVel;
using System.Threading;

namespace LanleRia
{
    public class DebugMethod
    {
        /// <summary>
        /// Because of the Conditional attribute, calls to this method and the evaluation of their
        /// arguments are omitted unless the calling code is built with the DEBUG symbol defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void WriteLine(string msg)
        {
            System.Console.WriteLine(msg);
        }
    }

    // Wrapper that handles all CAN/Pro USB calls
    public class FenreRelCanWrapperPro
    {
        // These are used as a queue to send messages from the program
        // To the CAN Bus.  This handles the Pro USB devices limitation.
        public CAN_OBJ[] gSendMsgBuf;
        /// <summary>
        /// Fixed capacity of the send array, which the constructor allocates at full size; the head
        /// and tail fields below start at zero.
        /// </summary>
        public const int SEND_MSG_BUF_MAX = 10000;
        public uint gSendMsgBufHead = 0;
        public uint gSendMsgBufTail = 0;

        // These are used as a queue to receive messages from the CAN Bus
        // And handle the Pro USB devices limitation.
        public CAN_OBJ[] gRecMsgBuf;
        public const int REC_MSG_BUF_MAX = 10000;
        public uint gRecMsgBufHead = 0;
        public uint gRecMsgBufTail = 0;

        /// <summary>
        /// InitCanProChannel returns false without touching the device when this equals 1.
        /// </summary>
        public int m_iConnectFlag;
        public bool EnableProc;

        /// <summary>
        /// Holds the most recently constructed wrapper; the constructor's background loop runs only
        /// while this still refers to its own instance, so building a new wrapper ends the previous
        /// loop within about one 100 ms sleep.
        /// </summary>
        public static FenreRelCanWrapperPro instanse;

        /// <summary>
        /// Allocates both frame arrays, hooks the shared timer to the timeout handler with a 4500
        /// ms interval, and starts a polling thread that switches that interval on request; the
        /// timer itself is not started here.
        /// </summary>
        public FenreRelCanWrapperPro()
        {
            instanse = this;
            gSendMsgBuf = new CAN_OBJ[SEND_MSG_BUF_MAX];
            gSendMsgBufHead = 0;
            gSendMsgBufTail = 0;

            gRecMsgBuf = new CAN_OBJ[REC_MSG_BUF_MAX];
            gRecMsgBufHead = 0;
            gRecMsgBufTail = 0;
            Parameter.Instance.m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerOutHandel);
            Parameter.Instance.m_Timer.Interval = 4500;

            try
            {
                Thread progressThd = new Thread(() =>
                {
                    // Polls every 100 ms for two requests passed in through Parameter.OsciStatusF:
                    // index 3 selects a 30000 ms timeout and index 4 restores 4500 ms.
                    while (instanse == this)
                    {
                        if (Parameter.OsciStatusF[3] == true)
                        {
                            // The flag is cleared before acting on it, so each setting of the flag
                            // is handled once.
                            Parameter.OsciStatusF[3] = false;
                            Parameter.Instance.m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerOutHandel);
                            Parameter.Instance.m_Timer.Interval = 30000;
                        }
                        if (Parameter.OsciStatusF[4] == true)
                        {
                            Parameter.OsciStatusF[4] = false;
                            Parameter.Instance.m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerOutHandel);
                            Parameter.Instance.m_Timer.Interval = 4500;
                        }
                        Thread.Sleep(100);
                    }

                });
                // A background thread does not keep the process alive after the foreground threads
                // end.
                progressThd.IsBackground = true;
                progressThd.Start();
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Runs on a timer thread when the interval elapses without a stop; it only sets the flag,
        /// and other code is left to check and clear m_bTimeOutFlag.
        /// </summary>
        private void TimerOutHandel(object sender, System.Timers.ElapsedEventArgs e)
        {
            Parameter.Instance.m_bTimeOutFlag = true;
        }

        // Reads one frame from the CAN bus
        // Returns canOK on success, a negative status on failure
        public Canlib.canStatus Read(ref uint RecID, ref byte[] msg, ref int dlc)
        {
            // Every failure path, whether a bad receive count or an exception, returns the same
            // status -41, so callers see one failure code and cannot tell the causes apart.
            try
            {
                // Asks the driver for one frame at a time.
                uint length = 1;
                CAN_OBJ RecFrame = new CAN_OBJ(); 
                 // msg is replaced before the receive, so on failure the caller gets a fresh
                 // zeroed 8-byte array and not its old buffer.
                 msg = new byte[8];

                try
                {
                  
                    CAN_OBJ_QUEUE In_Frame;
                     
                    uint flag = ECANDLL.Receive(3,0, 0, out In_Frame, length, 5);
              
                    // Anything other than exactly one frame received counts as failure.
                    if (flag != 1)
                    {
                       return (Canlib.canStatus)(-41);
                    }

                    // Only the first entry of the returned queue structure is read.
                    RecFrame = In_Frame.receiveMsg[0];
                    // Stopping the shared timer on each successful frame keeps TimerOutHandel from
                    // setting the timeout flag while frames keep arriving.
                    Parameter.Instance.m_Timer.Stop();


                    dlc = RecFrame.DataLen;
                    // msg now references the frame's own data array, and dlc tells the caller how
                    // many of its bytes are valid.
                    msg = RecFrame.data;
                    RecID = RecFrame.ID;
                    return Canlib.canStatus.canOK;
                }
                catch (AccessViolationException)
                {
                    return (Canlib.canStatus)(-41);
                }
            }
            catch
            {
                return (Canlib.canStatus)(-41);
            }
        }

        // Closes the can bus connection
        public void Close()
        {
            ECANDLL.CloseDevice(1, 0);

        }

        /// <summary>
        /// Passes through the driver's count for the same first three device arguments that Read
        /// uses.
        /// </summary>
        public int GetReceiveNum()
        {
            return ECANDLL.GetReceiveNum(3,0, 0);
        }

        /// <summary>
        /// Builds one frame and transmits it, returning false only when Transmit reports a status
        /// other than OK; exceptions propagate to the caller. For example, Send(0x201, {1, 2}, 2)
        /// sends ID 0x201, DataLen 2 and data {1, 2, 0, 0, 0, 0, 0, 0} as a standard data frame.
        /// </summary>
        public bool Send(uint deviceID, byte[] byteMessage, int length, bool bExtended = false, bool bRemote = false)
        {
            CAN_OBJ TMsg = new CAN_OBJ();
            // The array has two slots, but SendNum is 1, so only element 0 goes out.
            CAN_OBJ[] Out_Frame = new CAN_OBJ[2];

            TMsg.SendType = 0;

            TMsg.data = new byte[8];

            TMsg.ID = deviceID;

            // Convert.ToByte throws OverflowException for a negative length or one above 255.
            TMsg.DataLen = Convert.ToByte(length);

            // Additional CAN bus specific settings
            if (bExtended)
                TMsg.ExternFlag = 1; //standard_frame = 0 extern_frame = 1
            else
                TMsg.ExternFlag = 0; //standard_frame = 0 extern_frame = 1

            if (bRemote)
                TMsg.RemoteFlag = 1; //0 data frame 1 remote frame
            else
            {
                TMsg.RemoteFlag = 0;

                // The data array holds 8 bytes, so a length above 8, or a byteMessage shorter than
                // length, throws here. Remote frames skip the copy, so byteMessage may be null
                // when bRemote is true.
                for (int i = 0; i < length; i++)
                {
                    TMsg.data[i] = byteMessage[i];
                }
            }

            Out_Frame[0] = TMsg;

            uint SendNum = 1;

            if (ECANDLL.Transmit(1,0,0,Out_Frame,(ushort)SendNum) != ECANStatus.STATUS_OK)
            {
                return false;
            }

            string TmpStr = "";

            for (int ii = 0; ii < length; ii++)
            {
                TmpStr = TmpStr + (Out_Frame[0].data[ii].ToString("X2") + " ");
            }

            return true;
        }

        /// <summary>
        /// Maps a baud index from 0 to 10 to a Timing0/Timing1 pair, then opens, initialises and
        /// starts the device, returning false at the first driver call that does not report OK.
        /// </summary>
        public bool InitCanProChannel(int baudrate)
        {
            if (m_iConnectFlag == 1)
            {
                return false;
            }

            INIT_CONFIG can_Init_Config = new INIT_CONFIG();
            can_Init_Config.AccCode = 0;
            can_Init_Config.AccMask = 0xFFFFFFFF;
            can_Init_Config.Filter = 0;

            // For example, baudrate 8 gives Timing0 0x04 and Timing1 0x1C, labelled 250 K. An
            // index outside 0 to 10 leaves both timing fields at their defaults and still goes on
            // to open the device.
            switch (baudrate)
            {
                case 0: // 1 K
                    can_Init_Config.Timing0 = 0x00;
                    can_Init_Config.Timing1 = 0x14; 
                    break;
                case 1: // 5 K
                    can_Init_Config.Timing0 = 0x00;
                    can_Init_Config.Timing1 = 0x16; 
                    break;
                case 2: // 10 K
                    can_Init_Config.Timing0 = 0x80;
                    can_Init_Config.Timing1 = 0xB6; 
                    break;
                case 3: // 20 K
                    can_Init_Config.Timing0 = 0x00;
                    can_Init_Config.Timing1 = 0x1C; 
                    break;
                case 4: // 40 K
                    can_Init_Config.Timing0 = 0x80;
                    can_Init_Config.Timing1 = 0xFA; 
                    break;
                case 5: // 50 K
                    can_Init_Config.Timing0 = 0x01;
                    can_Init_Config.Timing1 = 0x1C; 
                    break;
                case 6: // 100 K
                    can_Init_Config.Timing0 = 0x81;
                    can_Init_Config.Timing1 = 0xFA; 
                    break;
                case 7: // 125 K
                    can_Init_Config.Timing0 = 0x03;
                    can_Init_Config.Timing1 = 0x1C; 
                    break;
                case 8: // 250 K
                    can_Init_Config.Timing0 = 0x04;
                    can_Init_Config.Timing1 = 0x1C; 
                    break;
                case 9: // 500 K
                    can_Init_Config.Timing0 = 0x83;
                    can_Init_Config.Timing1 = 0xFF; 
                    break;
                case 10: // 1 M
                    // These decimal values equal 0x09 and 0x1C.
                    can_Init_Config.Timing0 = 9;
                    can_Init_Config.Timing1 = 28; 
                    break;
                default: 
                    // do nothing 
                    break;
            }

            can_Init_Config.Mode = 0; // Normal Mode

            if (ECANDLL.OpenDevice(1,0,0) != ECANStatus.STATUS_OK)
            {
                return false;
            }

            if (ECANDLL.InitCAN(1,0,0,ref can_Init_Config)!= ECANStatus.STATUS_OK)
            {
                // The device is closed only when InitCAN fails, which undoes the OpenDevice call
                // made just before.
                ECANDLL.CloseDevice(1,0);
                return false;
            }

            if (ECANDLL.StartCAN(1,0,0) != ECANStatus.STATUS_OK)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nested exception types that carry only a message.
        /// </summary>
        public class CanBusWrapper_Disconnected_Exception : System.Exception
        {
            public CanBusWrapper_Disconnected_Exception(string message) : base(message) { }
        }

        public class CanBusWrapper_SendFailed_Exception : System.Exception
        {
            public CanBusWrapper_SendFailed_Exception(string message) : base(message) { }
        }
    }
    
    /// <summary>
    /// Base class for handling serial and CAN communication
    /// </summary>
    public class FenreRelCommHandler
    {
        // Members
        protected FenreRelConnectionData m_ConnectionData;
        protected FenreRelSocketClient m_SocketClient;
        protected bool m_IsOpen;
       
        // events
        public event SimpleEvent MessageReceivedEvent;
        public event SimpleEvent SocketErrorEvent;
        public event SimpleEvent CommunicatorClosedEvent;

        // Enum for communication types
        public enum CommTypes
        {
            RS_232,
            CAN,
            Unknown
        }

        /// <summary>
        /// Creates the socket client at once, but sends nothing; the Open command is sent only when
        /// Open is called.
        /// </summary>
        public FenreRelCommHandler(FenreRelConnectionData connectionData)
        {
            m_ConnectionData = connectionData;

            OpenSocket();
        }

        /// <summary>
        /// Each call builds a new client and wires its receive, error and closed events to this
        /// handler's methods.
        /// </summary>
        private void OpenSocket()
        {
            m_SocketClient = new FenreRelSocketClient();
            m_SocketClient.MessageReceiveEvent += new FenreRelReceiveEvent(SocketCallbackHandler);
            m_SocketClient.ErrorEvent += new FenreRelReceiveEvent(SocketErrorEventHandler);
            m_SocketClient.CommunicatorClosedEvent += new SimpleEvent(CommunicatorClosedEventHandler);               
        }

        #region Open/Close

        /// <summary>
        /// Replaces the current client with a newly wired one; the old client is not closed here.
        /// </summary>
        public void ResetSocket()
        {
            m_SocketClient = null;
            OpenSocket();
        }

        /// <summary>
        /// Unlike the other senders, this method has no try/catch, so a socket failure while
        /// sending the Open command propagates, and IsOpen is then not set.
        /// </summary>
        public void Open()
        {
            if (m_SocketClient == null)
                OpenSocket();

            string messageToSend = GetOpenMessage();
            m_SocketClient.Send(messageToSend);

            m_IsOpen = true;
        }

        protected string GetOpenMessage()
        {
            // Every command has the form connection text, semicolon, verb, then the terminator,
            // for example "<conn>;Open;>\r".
            return m_ConnectionData.ToString() + ";Open;>\r";
        }

        /// <summary>
        /// Only when a client exists, this replaces it with a fresh one and then sends the Timeout
        /// command. IsOpen is cleared in every case, so later Send calls are dropped until Open
        /// runs again.
        /// </summary>
        public void TimeoutMessage()
        {
            if (m_SocketClient != null)
            {
                ResetSocket();
                string messageToSend = m_ConnectionData.ToString() + ";Timeout;>\r";
                try
                {
                    m_SocketClient.Send(messageToSend);
                }
                catch (Exception)
                {
                }
            }

            m_IsOpen = false;
        }

        /// <summary>
        /// Sends the Close command but keeps the client object, whereas Close shuts the client and
        /// drops it.
        /// </summary>
        public void Disconnect()
        {
            if (m_SocketClient != null)
            {
                string messageToSend = m_ConnectionData.ToString() + ";Close;";
                try
                {
                    m_SocketClient.Send(messageToSend);
                }
                catch (Exception)
                {
                    
                }
            }

            m_IsOpen = false;
        }

        public void Close()
        {
            if (m_SocketClient != null)
            {
                m_SocketClient.Close();
                m_SocketClient = null;
            }

            m_IsOpen = false;
        }

        #endregion Open/Close

        #region Send

        // Common send access method, overridden where the message format differs.
        public virtual void SendString(string message)
        {
            Send(message);
        }

        /// <summary>
        /// Returns silently while IsOpen is false. A missing client is rebuilt with a 10 ms pause
        /// before the send, and any exception from the socket is swallowed.
        /// </summary>
        protected void Send(string message)
        {
            if (!IsOpen)
                return;

            if (m_SocketClient == null)
            {
                OpenSocket();
                Thread.Sleep(10);
            }

            // For example, the payload "ABC" goes out as "<conn>;Message;ABC>\r".
            string messageToSend = m_ConnectionData.ToString() + ";Message;" + message + ">\r"; 

            try
            {
                m_SocketClient.Send(messageToSend);
            }
            catch (Exception)
            {

            }
        }

        #endregion Send

        #region Receive

        /// <summary>
        /// Swaps the socket's argument type for an empty FenreRelSimpleEventArgs, so subscribers
        /// learn only that an error happened.
        /// </summary>
        private void SocketErrorEventHandler(object sender, FenreRelReceiveEventArgs e)
        {
            if (SocketErrorEvent != null)
                SocketErrorEvent(this, new FenreRelSimpleEventArgs());
        }

        // Called once the socket server has received data
        protected void SocketCallbackHandler(object sender, FenreRelReceiveEventArgs e)
        {
            // Returns early when there are no subscribers. The MsgReceivEventArgs object only
            // carries the text on its way to the FenreRelSimpleEventArgs that is raised.
            if (MessageReceivedEvent == null)
                return;

            // package the message in the event
            MsgReceivEventArgs args = new MsgReceivEventArgs();
            args.message = e.Message;

            if (MessageReceivedEvent != null)
                MessageReceivedEvent(this, new FenreRelSimpleEventArgs(args.message));
        }

        #endregion Receive

        #region Properties
        
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set { m_IsOpen = value; }
        }

        /// <summary>
        /// Reads and writes go straight through to the shared connection data object, so every
        /// holder of that object sees the change.
        /// </summary>
        public CommTypes CommType
        {
            get { return m_ConnectionData.m_CommType; }
            set { m_ConnectionData.m_CommType = value; }
        }

        public FenreRelConnectionData FenreRelConnectionData
        {
            get { return m_ConnectionData; }
            set { m_ConnectionData = value; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Dropping the client and clearing IsOpen means Send drops messages until Open is called,
        /// and Open then builds a new client.
        /// </summary>
        void CommunicatorClosedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_SocketClient = null;
            IsOpen = false;
            if (CommunicatorClosedEvent != null)
                CommunicatorClosedEvent(sender, e);
        }

        #endregion Event Handlers
    }

    /// <summary>
    /// Contains CAN specific connection data, makes code more readable
    /// </summary>
    public class FenreRelCommHandler_CAN : FenreRelCommHandler
    {
        /// <summary>
        /// Adds CAN-specific encoding of outgoing text on top of the base socket framing.
        /// </summary>
        public FenreRelCommHandler_CAN(FenreRelConnectionData connectionData) : base(connectionData) { }

        // Returns the message to send for the user request message
        public string GetMessageToSend(string message)
        {
            // Builds the same payload as SendString but returns the fully framed command without
            // sending it. For example, "@#Continuous:ABC\r" splits at its first colon into the
            // prefix "@#Continuous:" and the body "ABC\r". If the converter then yields the three
            // bytes 10, 20 and 30, the payload is "@#Continuous:ABC\r,10-20-30,3".
            string continuousPrefix = "";

            // Continuous hack
            if (message.Contains("@#Continuous:"))
            {
                char[] charSep = new char[] { ':' };
                string[] continuousRequestSplit = message.Split(charSep, 2);

                continuousPrefix = continuousRequestSplit[0] + ":";
                message = continuousRequestSplit[1];
            }

            // Another save hack
            if (message == "\r")
                message = "ADoNothing\r";

            // Firmware messages skip the byte conversion, and any continuous prefix already split
            // off is not put back.
            if (message.Contains("@#Firmware:"))
                return m_ConnectionData.ToString() + ";Message;" + message + ">\r";
            
            FenreRelStringToByte stringToByteConverter = new FenreRelStringToByte();
            byte[] convertedMessage = null;
            int length = 0;

            // Need the axis number to convert the string,
            stringToByteConverter.ConvertString(FenreRelControllerIdentityContainer.Instance.NumberOfAxes, message,
                ref convertedMessage, ref length);

            // Add the delimination character
            message += ",";

            // Write the UDP packet
            for (int i = 0; i < length; i++)
            {
                if (i > 0)
                    message += "-";

                message += convertedMessage[i].ToString();
            }
            // The payload ends with the byte count, so a conversion that yields 0 bytes produces
            // the text followed by ",,0".
            message += "," + length;

            message = continuousPrefix + message;

            return m_ConnectionData.ToString() + ";Message;" + message + ">\r";
         }

        // Need to override the serial port's one due to the message being sent in a different format
        public override void SendString(string message)
        {
            // Applies the same prefix split, carriage-return substitution and byte encoding as
            // GetMessageToSend, but hands the result to the base Send, which adds the framing and
            // the IsOpen check.
            string continuousPrefix = "";

            // Continuous hack
            if (message.Contains("@#Continuous:"))
            {
                char[] charSep = new char[] { ':' };
                string[] continuousRequestSplit = message.Split(charSep, 2);

                continuousPrefix = continuousRequestSplit[0] + ":";
                message = continuousRequestSplit[1];
            }

            // Another save hack
            if (message == "\r")
                message = "ADoNothing\r";

            if (message.Contains("@#Firmware:"))
            {
                // The base Send adds the connection text and terminator itself, and here too the
                // continuous prefix is dropped.
                Send(message);
                return;
            }

            FenreRelStringToByte stringToByteConverter = new FenreRelStringToByte();
            byte[] convertedMessage = null;
            int length = 0;

            // Need the axis number to convert the string,
            stringToByteConverter.ConvertString(FenreRelControllerIdentityContainer.Instance.NumberOfAxes, message,
                ref convertedMessage, ref length);

            // Add the delimination character
            message += ",";

            // Write the UDP packet
            for (int i = 0; i < length; i++)
            {
                if (i > 0)
                    message += "-";

                message += convertedMessage[i].ToString();
            }
            message += "," + length;

            message = continuousPrefix + message;

            Send(message);
        }

        /// <summary>
        /// This and the two properties below read and write fields of the shared connection data
        /// object directly.
        /// </summary>
        public int ChannelNumber
        {
            get { return m_ConnectionData.m_CAN_Channel; }
            set { m_ConnectionData.m_CAN_Channel = value; }
        }

        public int SendPortId
        {
            get { return m_ConnectionData.m_CAN_SendAddress; }
            set { m_ConnectionData.m_CAN_SendAddress = value; }
        }

        public int BaudRate
        {
            get { return m_ConnectionData.m_CAN_BaudRate; }
            set { m_ConnectionData.m_CAN_BaudRate = value; }
        }
    }

    /// <summary>
    /// Contains RS_232 specific connection data, makes code more readable
    /// </summary>
    public class FenreRelCommHandler_RS_232 : FenreRelCommHandler
    {
        public FenreRelCommHandler_RS_232(FenreRelConnectionData connectionData) : base(connectionData) { }

        public string PortName
        {
            get { return m_ConnectionData.m_Rs232_PortName; }
            set { m_ConnectionData.m_Rs232_PortName = value; }
        }

        public int BaudRate
        {
            get { return m_ConnectionData.m_Rs232_BaudRate; }
            set { m_ConnectionData.m_Rs232_BaudRate = value; }
        }
    }

    /// <summary>
    /// To be send via packet manager event
    /// </summary>
    public class MessageData
    {
        public string m_ConnectionDataDescription;
        public MessageTypes m_MessageTypes;
        public String m_MessageData;

        /// <summary>
        /// Produces description, message type and data joined by " - ".
        /// </summary>
        override public string ToString()
        {
            return m_ConnectionDataDescription + " - " + m_MessageTypes.ToString() + " - " + m_MessageData;
        }
    }

    /// <summary>
    /// For communications timeout send
    /// </summary>
    public class FenreRelCommunicationCurrentMessage
    {
        public ulong CurrentMessageId;
        public string CurrentMessage;
        public double CurrentMessageTimeout;
        /// <summary>
        /// Only stores its three arguments; nothing in this class reads or checks the timeout
        /// value.
        /// </summary>
        public FenreRelCommunicationCurrentMessage(ulong id, string message, double timeout)
        {
            CurrentMessageId = id;
            CurrentMessage = message;
            CurrentMessageTimeout = timeout;
        }
    }
}
