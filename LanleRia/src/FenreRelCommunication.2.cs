/*
 * Sends commands to servo drives one at a time through one shared instance. SendMessageToServo
 * queues each command, and SendMessageFromQnqueue sends from the queue only while m_IsInProcess is
 * clear, then holds that flag until a reply or a failure releases it. Each queued string has the
 * form connection;Type;payload. ParssMessage splits it, and HandleMessageToCommunication then
 * opens, writes to or closes an RS-232 or CAN communicator, kept per connection key.
 * MsgReceivEventHandler logs incoming text with its round-trip time and reports drive error codes,
 * while for a CAN communicator MsgReceivEventHandlerForUI hands each reply to the client
 * registered under the message id and sends the next queued message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriveVel;
using System.IO;
using System.Text.RegularExpressions;

namespace LanleRia
{
    public class FenreRelCommunication
    {
        public event SimpleEvent TimeoutEvent;
        /// <summary>
        /// Raised by MsgReceivEventHandlerForUI on a reply saying the communication is not open,
        /// after the queue has been cleared.
        /// </summary>
        public event SimpleEvent CommunicationNotOpentEvent;
        /// <summary>
        /// Raised by MsgReceivEventHandlerForUI on a reply containing "Disconnected", after the
        /// queue has been cleared.
        /// </summary>
        public event SimpleEvent DisconnectedEvent;

        public event SimpleEvent InResetProcessEvent;
        public event SimpleEvent ResetProcessEndedEvent;
        /// <summary>
        /// The queued item now in flight; MsgReceivEventHandlerForUI uses its id to find the client
        /// that gets the reply.
        /// </summary>
        private FenreRelCommunicationCurrentMessage m_CommunicatorCurrentMessage = null;
        /// <summary>
        /// Parsed form of the last dispatched message; while it is null, MsgReceivEventHandler
        /// drops any text that does not mention an error. CloseCommunicator sets it to null.
        /// </summary>
        private MessageData m_CurrentMessage = null;
        /// <summary>
        /// Open communicators keyed by GetImportantDataDescription of their connection data, so
        /// descriptions that share the same important part map to one communicator.
        /// </summary>
        public Dictionary<string, FenreRelBaseCommunicator> m_ConnDataDescToCommunicator;
        /// <summary>
        /// Stamped when a message is written or a close starts; MsgReceivEventHandler subtracts it
        /// from the arrival time to log the round trip.
        /// </summary>
        private DateTime m_SendMessageTime;
        /// <summary>
        /// Timer callback that shows the last controller reply kept in getMessageFormController.
        /// </summary>
        private void WaitCommand_6000(object sender, System.Timers.ElapsedEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show(getMessageFormController ?? "");
        }
        /// <summary>
        /// Source of the client ids handed out by Register.
        /// </summary>
        private ulong m_IdsCounter = 0;

        private static FenreRelCommunication m_Instance = null;
        /// <summary>
        /// Client callbacks by id; while connected, a queued message is sent only if its id is
        /// here.
        /// </summary>
        private Dictionary<ulong, CommunicatorEvent> m_ClientIdToEventHandler;
        /// <summary>
        /// Pending commands as full connection;Type;payload strings with their id and timeout,
        /// taken one at a time.
        /// </summary>
        private Queue<FenreRelCommunicationCurrentMessage> m_CurrentMessagesQueue = null;
        /// <summary>
        /// True while a message is in flight; SendMessageFromQnqueue sends nothing while it is set,
        /// so every path that ends a send must clear it and call SendMessageFromQnqueue again for
        /// the queue to move.
        /// </summary>
        public bool m_IsInProcess = false;

        private int m_RetriesCounter = 0;
        /// <summary>
        /// Last reply text and the sent command it answered, kept so an ASave acknowledged with OK
        /// can be detected.
        /// </summary>
        public string getMessageFormController = "";
        public string getMessageFormController2 = "";

        private FenreRelCanCommunicator_Manager m_FenreRelCanCommunicator_Manager;
        private FenreRelCommunication()
        {
            this.m_CurrentMessagesQueue = new Queue<FenreRelCommunicationCurrentMessage>();

            this.m_ClientIdToEventHandler = new Dictionary<ulong, CommunicatorEvent>();

            this.m_IdsCounter = 0;

            this.m_ConnDataDescToCommunicator = new Dictionary<string, FenreRelBaseCommunicator>();

            this.m_IsInProcess = false;

            this.m_FenreRelCanCommunicator_Manager = new FenreRelCanCommunicator_Manager();
        }

        /// <summary>
        /// Resets registrations, the id counter, the communicator map, the busy flag and the CAN
        /// manager; unlike CloseCommunicator it keeps the message queue and does not call Close on
        /// open communicators.
        /// </summary>
        public void NewFenreRelCommunication()
        {
            this.m_ClientIdToEventHandler = new Dictionary<ulong, CommunicatorEvent>();

            this.m_IdsCounter = 0;

            this.m_ConnDataDescToCommunicator = new Dictionary<string, FenreRelBaseCommunicator>();

            this.m_IsInProcess = false;

            this.m_FenreRelCanCommunicator_Manager = new FenreRelCanCommunicator_Manager();
        }
        /// <summary>
        /// Creates the single shared instance on first access.
        /// </summary>
        public static FenreRelCommunication Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelCommunication();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// Feeds status text into MsgReceivEventHandler as if it came from the drive, only when
        /// sendText is true, with a CRLF appended.
        /// </summary>
        private void ReceiveMessageFromDrive(string text, bool sendText = false)
        {
            if (sendText == true)
            {
                MsgReceivEventArgs e = new MsgReceivEventArgs();

                e.message = text + "\r\n";

                MsgReceivEventHandler(this, e);
            }
        }
        /// <summary>
        /// Logs text arriving from a communicator, with its time and the milliseconds since
        /// m_SendMessageTime, and pops up drive error codes. It does not advance the queue; that is
        /// left to MsgReceivEventHandlerForUI.
        /// </summary>
        private void MsgReceivEventHandler(object sender, MsgReceivEventArgs e)
        {
            try
            {
                // With no message being dispatched, only text containing "error" in any letter
                // case gets through.
                if (m_CurrentMessage == null && (!e.message.ToLower().Contains("error")))
                {
                    return;
                }

                DateTime receivedMessageTime = DateTime.Now;
                TimeSpan TimeFromSendReceived = receivedMessageTime - this.m_SendMessageTime;                

                string message = e.message;
                // An empty reply is reported to the user as a lost connection, and processing then
                // continues.
                if (message == "")
                {//驱动器发回消息值为Null，断线停止发送
                    System.Windows.Forms.MessageBox.Show("未收到驱动器回复，连接断线。");
                }

                string reasonMessage;

                if (message.Contains("ERR"))
                {
                    // Every run of non-digits is removed and the digits joined, so "ERR 14>\r"
                    // yields 14; text with no digits makes int.Parse throw, which the catch below
                    // reports.
                    string newilin = Regex.Replace(e.message, "[^0-9]+", "");
                    Parameter.errCodeNumber = int.Parse(newilin);
                    reasonMessage = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(Parameter.errCodeNumber);
                    // Codes 13 and 23 are stored in errCodeNumber but not shown; 14 also names the
                    // parameter last written, taken from Parameter.parameterName as set by
                    // GetMessageName.
                    if (message.Contains("ERR 13") || message.Contains("ERR 23"))
                    {
                    }
                    else if (message.Contains("ERR 14"))
                    {
                        System.Windows.Forms.MessageBox.Show("CANCode" + Parameter.errCodeNumber + "   描述：" + "写入的(" + Parameter.parameterName + ")" + reasonMessage + "   建议：核对(" + Parameter.parameterName + ")合理的取值，更改，并重新应用", "提示", System.Windows.Forms.MessageBoxButtons.OK);
                    }
                    else if (message.Contains("ERR 22"))
                    {
                        if (!Parameter.zeroLock && !Parameter.zeroLock2)
                        {//原点传感器报ERR且不是自动调零
                            System.Windows.Forms.MessageBox.Show("CANCode" + Parameter.errCodeNumber + "   描述：" + reasonMessage, "提示", System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("CANCode" + Parameter.errCodeNumber + "   描述：" + reasonMessage, "提示", System.Windows.Forms.MessageBoxButtons.OK);
                    }

                }

                message = "Text from controller: " + message;

                CommunicationMessageUserControl.Instance.AddTextToList(receivedMessageTime.ToString("dd/MM/yyyy HH:mm:ss.fff") + " - " + message);
                CommunicationMessageUserControl.Instance.AddTextToList("Time from send to receive = " + TimeFromSendReceived.TotalMilliseconds.ToString("F02") + " millisec");

                int index = message.IndexOf(": ");
                if (index >= 0)
                {
                    string addedFuncrion = message.Substring(0, index);

                    if (addedFuncrion.Contains("Bytes from controller"))
                    {
                        return;
                    }

                    if (message.Contains("提示:") != true)
                    {
                        message = message.Substring(index + ": ".Length);
                    }
                }
            }
            catch (Exception exc)
            {
                // Reports the failure by feeding it back through ReceiveMessageFromDrive, which
                // calls this handler again.
                ReceiveMessageFromDrive("Exception on receive message: " + exc.Message, true);
            }
        }
        /// <summary>
        /// Parses a queued connection;Type;payload string and acts on its type. A parse failure
        /// returns with no action; Open, Message and Close go to the matching method, and Timeout
        /// first waits 100 ms on this thread.
        /// </summary>
        private void HandleMessageToCommunication(string message)
        {
            try
            {
                try
                {
                    this.m_CurrentMessage = ParssMessage(message);
                    // A RecUpload command stops Parameter's timer, which SendMessageFromQnqueue
                    // started just before this send.
                    if (this.m_CurrentMessage != null && m_CurrentMessage.m_MessageData.Contains("RecUpload"))
                    {
                        Parameter.Instance.m_Timer.Stop();
                    }
                    if (this.m_CurrentMessage == null)
                    {
                        return;
                    }

                    switch (this.m_CurrentMessage.m_MessageTypes)
                    {
                        case MessageTypes.Open:
                            OpenCommunicator(this.m_CurrentMessage);
                            break;

                        case MessageTypes.Message:
                            SendToCommunication(this.m_CurrentMessage);
                            break;

                        case MessageTypes.Close:
                            CloseCommunicator(this.m_CurrentMessage);
                            break;
                        
                        case MessageTypes.Timeout:
                            System.Threading.Thread.Sleep(100);
                            TimeoutHandler();
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception exc)
                {
                    ReceiveMessageFromDrive("Failed Init Communicator" + exc.Message, true);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Closes the communicator for the message's connection, then resets the whole session: the
        /// queue, all client registrations, the id counter, the communicator map and the busy flag.
        /// Clients must Register again afterwards.
        /// </summary>
        public void CloseCommunicator(MessageData MessageData)
        {
            try
            {
                // Clearing the parsed message first means later text without "error" is dropped by
                // MsgReceivEventHandler.
                this.m_CurrentMessage = null;
                this.m_SendMessageTime = DateTime.Now;


                CommunicationMessageUserControl.Instance.AddTextToList("Closing controller: Communicator: " + MessageData.m_ConnectionDataDescription);

                FenreRelConnectionData connData = FenreRelConnectionData.FromDescriptionString(MessageData.m_ConnectionDataDescription);

                // If nothing is open for this key, only a notice is logged and the session state
                // is kept.
                if (this.m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()) == false)
                {
                    ReceiveMessageFromDrive("提示: Communication is not open", true);
                    return;
                }

                FenreRelBaseCommunicator communicator = this.m_ConnDataDescToCommunicator[connData.GetImportantDataDescription()];

                communicator.Close();

                this.m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());

                if (communicator is FenreRelCanCommunicator_Manager)
                {
                    (communicator as FenreRelCanCommunicator_Manager).ResetContinuousReplay();
                }
                /*****************************region added to close communicator fine fix *****************************/
                m_CurrentMessagesQueue = new Queue<FenreRelCommunicationCurrentMessage>();

                this.m_ClientIdToEventHandler = new Dictionary<ulong, CommunicatorEvent>();

                this.m_IdsCounter = 0;

                this.m_ConnDataDescToCommunicator = new Dictionary<string, FenreRelBaseCommunicator>();

                this.m_IsInProcess = false;
            }
            catch (Exception exc)
            {
                ReceiveMessageFromDrive("提示: Exception on closing connector: " + exc.Message, true);
            }
        }
        /// <summary>
        /// Writes the payload to the communicator open for the message's connection and stamps
        /// m_SendMessageTime for the round-trip log. The reply is expected through the
        /// communicator's events; on a write failure the busy flag is cleared and the next queued
        /// message is sent.
        /// </summary>
        private void SendToCommunication(MessageData MessageData)
        {
            try
            {
                CommunicationMessageUserControl.Instance.AddTextToList(new String('-', 100));

                this.m_SendMessageTime = DateTime.Now;

                CommunicationMessageUserControl.Instance.AddTextToList(this.m_SendMessageTime.ToString("dd/MM/yyyy HH:mm:ss.fff") + " - Sent message to controller: Communicator: Message: \"" + MessageData.m_MessageData + "\"");

                FenreRelConnectionData connData = FenreRelConnectionData.FromDescriptionString(MessageData.m_ConnectionDataDescription);

                // The notice goes to both handlers; while a queued message is in flight, the UI
                // handler clears the queue, raises CommunicationNotOpentEvent and clears the busy
                // flag.
                if (this.m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()) == false)
                {
                    ReceiveMessageFromDrive("提示: Communication is not open", true);
                    MsgReceivEventHandlerForUI(this, new MsgReceivEventArgs() { message = "提示: Communication is not open" });
                    return;
                }

                FenreRelBaseCommunicator communicator = this.m_ConnDataDescToCommunicator[connData.GetImportantDataDescription()];

                communicator.Write(MessageData.m_MessageData);
            }
            catch (FenreRelCanWrapper.CanBusWrapper_SendFailed_Exception)
            {
                ReceiveMessageFromDrive("提示: Failed to sned message: " + MessageData.m_MessageData, true);
                m_IsInProcess = false;
                SendMessageFromQnqueue();
            }
            catch (Exception exc)
            {
                ReceiveMessageFromDrive("提示: Exception on send message: " + exc.Message, true);
                m_IsInProcess = false;
                SendMessageFromQnqueue();
            }
        }

        /// <summary>
        /// Creates and opens a communicator for the described connection unless one with the same
        /// key is already open. RS-232 text goes only to MsgReceivEventHandler; a CAN manager feeds
        /// MsgReceivEventHandlerForUI and MsgReceivEventHandler through two events. The busy flag
        /// is cleared here only on failure; on the CAN path it is released when the
        /// "OpenEnded&gt;\r" reply reaches MsgReceivEventHandlerForUI.
        /// </summary>
        private void OpenCommunicator(MessageData MessageData)
        {
            CommunicationMessageUserControl.Instance.AddTextToList(new String('-', 100));

            FenreRelBaseCommunicator newCommunicator = null;
            FenreRelConnectionData connData = null;
            try
            {
                DateTime openTime = DateTime.Now;
                CommunicationMessageUserControl.Instance.AddTextToList("Open New Connection: " + MessageData.m_ConnectionDataDescription);

                connData = FenreRelConnectionData.FromDescriptionString(MessageData.m_ConnectionDataDescription);

                // An existing entry means the connection is already open, so nothing is created.
                if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()) == true)
                {
                    return;
                }

                if (connData == null)
                {
                    CommunicationMessageUserControl.Instance.AddTextToList("Failed to init communicator:" + MessageData.m_ConnectionDataDescription);
                    return;
                }

                try
                {
                    switch (connData.m_CommType)
                    {
                        case FenreRelCommHandler.CommTypes.RS_232:
                            newCommunicator = new FenreRelRs232Communicator();
                            (newCommunicator as FenreRelRs232Communicator).MsgReceivedEvent += new MsgReceivEventHandler(MsgReceivEventHandler);
                            break;

                        case FenreRelCommHandler.CommTypes.CAN:
                            newCommunicator = new FenreRelCanCommunicator_Manager();
                            (newCommunicator as FenreRelCanCommunicator_Manager).MsgReceivedEvent += new MsgReceivEventHandler(MsgReceivEventHandlerForUI);
                            (newCommunicator as FenreRelCanCommunicator_Manager).MsgReceivedToCommunicationEvent += new MsgReceivEventHandler(MsgReceivEventHandler);
                            break;
                    }
                }
                catch (Exception exc)
                {
                    CommunicationMessageUserControl.Instance.AddTextToList("Failed to init communicator:" + MessageData.m_ConnectionDataDescription + " - " + exc.Message);
                    if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
                    {
                        m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());
                    }

                    return;
                }

                // Reached when the connection type matches neither case.
                if (newCommunicator == null)
                {
                    CommunicationMessageUserControl.Instance.AddTextToList("Failed to init communicator:" + MessageData.m_ConnectionDataDescription);
                    if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
                    {
                        m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());
                    }

                    return;
                }

                // Open runs before the map entry is added, so an open that throws adds no entry;
                // the catch blocks still remove the key if one exists.
                newCommunicator.Open(connData);

                this.m_ConnDataDescToCommunicator.Add(connData.GetImportantDataDescription(), newCommunicator);

                DateTime openEndTime = DateTime.Now;
                TimeSpan time = openEndTime - openTime;
                CommunicationMessageUserControl.Instance.AddTextToList("Open time =  " + time.TotalMilliseconds.ToString("F02") + " millisec");
            }
            catch (FenreRelRs232Communicator.Rs232Communicator_Open_Exception exc)
            {
                ReceiveMessageFromDrive("提示: Failed to open RS-232 port exception:" + exc.Message, true);
                m_IsInProcess = false;

                if (newCommunicator != null)
                {
                    newCommunicator.Close();
                }

                if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
                {
                    m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());
                }

                return;
            }
            catch (Exception exc)
            {
                ReceiveMessageFromDrive("提示: Failed to open port - " + exc.Message, true);
                m_IsInProcess = false;

                if (newCommunicator != null)
                {
                    newCommunicator.Close();
                }

                if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
                {
                    m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());
                }
            }
        }
        /// <summary>
        /// Splits "connection;Type;payload" at the first two semicolons: "X;Message;AEncType=2\r"
        /// gives description "X", type Message and payload "AEncType=2\r"; any further semicolons
        /// stay in the payload. Returns null for empty input, fewer than two semicolons or a type
        /// that does not parse.
        /// </summary>
        private MessageData ParssMessage(string message)
        {
            if (message == null || message == "")
            {
                return null;
            }

                MessageData MessageData = new MessageData();

                int index = 0;

                index = message.IndexOf(";");

                if (index < 0)
                {
                    return null;
                }

                MessageData.m_ConnectionDataDescription = message.Substring(0, index);

                message = message.Substring(index + 1);

                index = message.IndexOf(";");

                if (index < 0)
                {
                    return null;
                }

                string typeHeader = message.Substring(0, index);

                try
                {
                    // Enum.Parse here matches names case-sensitively and also accepts a numeric
                    // string as a value.
                    MessageData.m_MessageTypes = (MessageTypes)Enum.Parse(typeof(MessageTypes), typeHeader);
                }
                catch (Exception exc)
                {
                    CommunicationMessageUserControl.Instance.AddTextToList("Invalid Message From Controller - " + message + " - " + exc.Message);
                    return null;
                }

                message = message.Substring(index + 1);

                MessageData.m_MessageData = message;

                return MessageData;
            
        }

        /// <summary>
        /// Frames a received stream into whole messages ending with endOfMessage, keeping leftovers
        /// in partialReceivedMessage between calls. The terminator is searched for only in the new
        /// chunk, and an empty chunk rescans the buffer. With "&gt;\r" as terminator, buffer "OK"
        /// and chunk "&gt;\rAB" return "OK&gt;\r" and leave "AB"; a chunk without the terminator is
        /// appended to the buffer and "" is returned.
        /// </summary>
        public string GetMessageToSend(string message, string endOfMessage, ref string partialReceivedMessage)
        {
            string messageToSend = "";

            if (message == "")
            {
                message = partialReceivedMessage;
            }
            else
            {
                messageToSend = partialReceivedMessage;
            }

            int endIndex = message.IndexOf(endOfMessage);

            if (endIndex < 0)
            {
                partialReceivedMessage = messageToSend + message;
                return "";
            }

            // The terminator is included; anything after it becomes the new buffer.
            string newMessage = message.Substring(0, endIndex + endOfMessage.Length);

            messageToSend += newMessage;

            partialReceivedMessage = "";

            if (newMessage.Length != message.Length)
            {
                partialReceivedMessage = message.Substring(newMessage.Length);
            }

            return messageToSend;
        }

        private void TimeoutHandler()
        {
            FenreRelCommHandler currentConnection = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (currentConnection == null)
            {
            }
        }

        /// <summary>
        /// Queues a command for a registered client id and tries to send it at once. While
        /// connected, the CAN handler turns the text into its framed form before queueing. Any
        /// exception ends in TimeoutHandler.
        /// </summary>
        public void SendMessageToServo(ulong id, string message, FenreRelCommHandler commHandler = null, double timeout = 2000)
        {
            //添加特定条件,应用PXXAEncType =3 将其转化为 PXXAEncType =2
            if (message == "AEncType=3\r")
            {
                message = "AEncType=2\r";
            }
            //添加特定条件,应用PXXAaxEncType =3 将其转化为 PXXAaxEncType =2
            if (message == "AAuxEncType=4\r")
            {
                message = "AAuxEncType=22\r";
            }

            // Built from the shared connection data on every call, and used only when connected.
            FenreRelCommHandler_CAN commHandler_CAN = new FenreRelCommHandler_CAN(Parameter.Instance.m_ConnectionData);
            if (Parameter.Instance.m_bConnected == false)
            {
                // Disconnected: pending commands are discarded before the new one is added.
                this.m_CurrentMessagesQueue.Clear();
            }
            if (Parameter.Instance.m_bConnected) message = commHandler_CAN.GetMessageToSend(message);
            try
            {
                // Drops the last two characters, as many as in ">\r"; a string shorter than two
                // throws and lands in the catch.
                message = message.Substring(0, message.Length - (">" + "\r").Length);
                FenreRelCommunicationCurrentMessage currentMessage = new FenreRelCommunicationCurrentMessage(id, message, timeout);

                this.m_CurrentMessagesQueue.Enqueue(currentMessage);
                Parameter.messageToServo = message;

                SendMessageFromQnqueue();
                // Runs after the send attempt and reads Parameter.messageToServo set above.
                GetMessageName();
            }
            catch (Exception)
            {
                TimeoutHandler();
            }
        }
        /// <summary>
        /// 要发送到驱动器名，保存到Parameter.parameterName
        /// </summary>
        private void GetMessageName()
        {
            string betweenHeadStr = ";";
            string betweenTailStr = "=";
            int startHead = Parameter.messageToServo.IndexOf(betweenHeadStr);
            int startTail = Parameter.messageToServo.IndexOf(betweenTailStr);
            // Starts ten characters past the first ';' and stops before the first '='; for
            // "X;Message;AEncType=2" (';' at 1, '=' at 18) this is Substring(11, 7), giving
            // "EncType". The name is stored only for text with '=' while grabStaus is set.
            string parameterName = Parameter.messageToServo.Substring(startHead + 10, startTail - startHead -10);
            if (Parameter.messageToServo.Contains("=")&&Parameter.grabStaus)
            {
                Parameter.parameterName = parameterName;
            }
            
        }

        /// <summary>
        /// Takes the next message and sends it unless one is already in flight. While connected,
        /// null items and items whose id is not registered are dropped until a registered one is
        /// found; while disconnected, the first dequeued item is taken as is. The retry counter is
        /// reset and Parameter's timer started before the send.
        /// </summary>
        private void SendMessageFromQnqueue()
        {
            if (m_IsInProcess)
                return;
            if (m_CurrentMessagesQueue == null)
                return;
            if (m_CurrentMessagesQueue.Count == 0)
                return;
            this.m_IsInProcess = true;
            bool TheMessageToSendWasStored = false;
            // continue re-checks this flag, so when disconnected the loop ends after one item
            // whatever its id.
            while (TheMessageToSendWasStored == false)
            {
                if (m_CurrentMessagesQueue.Count == 0)
                {
                    // Queue ran dry without a sendable message, so the busy flag is released.
                    this.m_IsInProcess = false;
                    return;
                }
                this.m_CommunicatorCurrentMessage = this.m_CurrentMessagesQueue.Dequeue();
                if (Parameter.Instance.m_bConnected == false)
                {
                    TheMessageToSendWasStored = true;
                }
                if (this.m_CommunicatorCurrentMessage == null || m_ClientIdToEventHandler.ContainsKey(this.m_CommunicatorCurrentMessage.CurrentMessageId) == false)
                {
                    continue;
                }

                TheMessageToSendWasStored = true;
            }

            this.m_RetriesCounter = 0;

            if (TheMessageToSendWasStored == true)
            {
                Parameter.Instance.m_Timer.Start();
                SendCurrentMessage();
            }
        }
        /// <summary>
        /// Dispatches the in-flight item's string through HandleMessageToCommunication; exceptions
        /// are swallowed.
        /// </summary>
        private void SendCurrentMessage()
        {
            try
            {
                HandleMessageToCommunication(this.m_CommunicatorCurrentMessage.CurrentMessage);
            }
            catch
            {
                 
            }

        }

        /// <summary>
        /// Builds the path product\1234\vision from the name registered for product id 4, or
        /// "Unknown"; if that file does not exist, the path under CyleZoDriver is returned as is.
        /// </summary>
        public string GetControllerMessagesListFile(string vision)
        {
            string productName = "";

            if (FenreRelProductsContainer.Instance.ProductIdToName.ContainsKey(4) == false)
            {
                productName = "Unknown";
            }
            else
            {
                productName = FenreRelProductsContainer.Instance.ProductIdToName[4];
            }

            string fileName = productName + "\\1234\\" + vision;
            
            if (File.Exists(fileName) == false)
            {
                fileName = "CyleZoDriver\\" + vision;
            }

            return fileName;
        }

        /// <summary>
        /// Routes a CAN reply to the client that owns the in-flight message and moves the queue on.
        /// "OpenEnded&gt;\r" only releases the busy flag; connection-loss texts clear the queue and
        /// raise the matching event; otherwise the client callback runs and the next message is
        /// sent.
        /// </summary>
        private void MsgReceivEventHandlerForUI(object sender, MsgReceivEventArgs e)
        {
            if (e.message == "OpenEnded>" + "\r")
            {
                m_IsInProcess = false;
                return;
            }

            // Replies arriving while nothing is in flight are dropped.
            if (this.m_CommunicatorCurrentMessage == null)
            {
                return;                
            }

            if (e.message.Contains("Communication is not open"))
            {
                this.m_CurrentMessagesQueue.Clear();

                if (CommunicationNotOpentEvent != null)
                {
                    CommunicationNotOpentEvent(this, new FenreRelSimpleEventArgs("Communication is not open"));
                }
                
                m_IsInProcess = false;
            }

            else if (e.message.Contains("Disconnected"))
            {
                this.m_CurrentMessagesQueue.Clear();
                if (DisconnectedEvent != null)
                {
                    DisconnectedEvent(this, new FenreRelSimpleEventArgs("Disconnected"));
                }
                
                m_IsInProcess = false;
            }

            else if (m_ClientIdToEventHandler.ContainsKey(this.m_CommunicatorCurrentMessage.CurrentMessageId) == false)
            {
                // The client unregistered after queueing, so delivery is skipped but the queue
                // keeps moving.
                m_IsInProcess = false;
                SendMessageFromQnqueue();
            }
            else
            {
                CommunicatorEvent eventHandler = m_ClientIdToEventHandler[this.m_CommunicatorCurrentMessage.CurrentMessageId];

                if (eventHandler != null)
                {
                    // Re-parses the in-flight string to recover the command payload, which the
                    // client receives beside the reply.
                    string MessageFromToSend = ParssMessage(this.m_CommunicatorCurrentMessage.CurrentMessage).m_MessageData;

                    int index = MessageFromToSend.IndexOf('\r');

                    // Keeps the command through its first '\r'; without one, IndexOf gives -1, the
                    // result is empty and the callback is skipped.
                    MessageFromToSend = MessageFromToSend.Substring(0, index + 1);

                    if (MessageFromToSend.Contains("RecUpload"))
                    {
                        Parameter.Instance.m_IsStatusRun = true;
                    }

                    if (MessageFromToSend != "")
                    {
                        eventHandler(this, new CommunicatorEventArgs(CommunicatorEventArgs.EventType.MessageReceived, e.message, MessageFromToSend));
                        getMessageFormController = e.message;
                        getMessageFormController2 = MessageFromToSend;
                    }
                    // An ASave command answered with OK sets m_IsSave and clears the stored pair,
                    // so one acknowledgement sets it once.
                    if (getMessageFormController2 == "ASave" + "\r" && getMessageFormController == "OK>" + "\r")
                    {
                        getMessageFormController = "";
                        getMessageFormController2 = "";
                        Parameter.Instance.m_IsSave = true;
                    }
                }

                // Released only after the callback, so a send queued from inside the callback
                // waits and is picked up by SendMessageFromQnqueue below.
                m_IsInProcess = false;

                SendMessageFromQnqueue();
            }
        }

        /// <summary>
        /// Ids start at 1 and rise by one. The counter restarts after a close or
        /// NewFenreRelCommunication, so an id can be issued again.
        /// </summary>
        public void Register(CommunicatorEvent eventHandler, out ulong id)
        {
            m_IdsCounter++;

            id = m_IdsCounter;

            if (m_ClientIdToEventHandler.ContainsKey(m_IdsCounter) == false)
            {
                m_ClientIdToEventHandler.Add(m_IdsCounter, eventHandler);
            }
        }

        /// <summary>
        /// Unknown ids are ignored; while connected, messages still queued for a removed id are
        /// skipped, and a reply to one just advances the queue.
        /// </summary>
        public void UnRegister(ulong id)
        {
            if (m_ClientIdToEventHandler.ContainsKey(id) == true)
            {
                m_ClientIdToEventHandler.Remove(id);
            }
        }

        #region Exceptions
        public class ConnectionFaileException : Exception
        {
            public ConnectionFaileException(string message)
                : base(message)
            {
            }
        }
        #endregion
    }
}
