/*
 * Queues text commands for a servo drive, sends them one at a time over an RS-232 or CAN
 * communicator, and routes each reply to the callback registered for the command's id.
 * SendMessageToServo enqueues a command. SendMessageFromQnqueue takes the next entry whose id is
 * registered, or any entry while Parameter.Instance.m_bConnected is false, and passes its string
 * to HandleMessageToCommunication. That method parses the string as description;Type;data and then
 * opens, writes to or closes the matching communicator. m_IsInProcess is set while a command is in
 * flight; MsgReceivEventHandlerForUI clears it when the reply arrives and sends the next entry,
 * while MsgReceivEventHandler logs each reply and shows drive error codes. The instance is created
 * lazily and shared.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LanleRia;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriveVel;
using static LanleRia.FenreRelCanWrapper;
using System.IO.Ports;

namespace LanleRia
{
	#region Event Type Delegate

	//电机返回的消息
	public class MsgReceivEventArgs : EventArgs
	{
		/// <summary>
		/// Reply or status text. ReceiveMessageFromDrive appends "\r\n" to its own texts before
		/// passing them on.
		/// </summary>
		public string message;      //调试信息
	}

	#endregion

	public class FenreRelCommunication
	{
		#region Private Member

		//_instance 控制器对象（静态成员，只允许有一个存在）
		private static FenreRelCommunication m_Instance = null;
		//m_ClientIdToEventHandler回掉
		private Dictionary<UInt64, CommunicatorEvent> m_ClientIdToEventHandler;
		//m_CurrentMessagesQueue 要发送到控制器的数据
		private ConcurrentQueue<FenreRelCommunicationCurrentMessage> m_CurrentMessagesQueue;
		//m_CurrentMessage 电机反发给上位机消息
		private MessageData m_CurrentMessage;

        /// <summary>
        /// Queue entry now in flight. MsgReceivEventHandlerForUI uses its id to find the callback
        /// and reparses its text to recover the command that was sent.
        /// </summary>
        private FenreRelCommunicationCurrentMessage m_CommunicatorCurrentMessage;        
        /// <summary>
        /// Open communicators keyed by FenreRelConnectionData.GetImportantDataDescription, so
        /// descriptions that differ only in name, baud or delay share one entry.
        /// </summary>
        public Dictionary<string, FenreRelBaseCommunicator> m_ConnDataDescToCommunicator;
        /// <summary>
        /// Stamped on each send and close; MsgReceivEventHandler logs the time of each reply minus
        /// this value.
        /// </summary>
        private DateTime m_SendMessageTime;
        
        /// <summary>
        /// Register hands out ids starting at 1. The counter goes back to 0 on close and in
        /// NewFenreRelCommunication, so ids repeat after a reset.
        /// </summary>
        private  UInt64 m_IdsCounter;
        /// <summary>
        /// True while a command waits for its reply. SendMessageFromQnqueue sends nothing while it
        /// is set, so queued commands wait until a reply, a send failure or an open failure clears
        /// it.
        /// </summary>
        public bool m_IsInProcess;
		//重传尝试计数器
		private int m_RetriesCounter;
		//对象
		private static readonly object obj = new object();

		private FenreRelCanCommunicator_Manager m_FenreRelCanCommunicator_Manager=null;
        #endregion

        #region Event

        //发送数据超时
        public event SimpleEvent TimeoutEvent;
        /// <summary>
        /// Raised from MsgReceivEventHandlerForUI after the queue is emptied, when a communicator
        /// reports "Communication is not open"; DisconnectedEvent works the same way for
        /// "Disconnected".
        /// </summary>
        public event SimpleEvent CommunicationNotOpentEvent;
        public event SimpleEvent DisconnectedEvent;
        public event SimpleEvent InResetProcessEvent;
        public event SimpleEvent ResetProcessEndedEvent;
        #endregion

        #region Private

        /// <summary>
        /// Only reachable through Instance, which creates one object on first access and returns it
        /// afterwards.
        /// </summary>
        private FenreRelCommunication()
        {
            m_CurrentMessagesQueue = new ConcurrentQueue<FenreRelCommunicationCurrentMessage>();
            m_ClientIdToEventHandler = new Dictionary<UInt64, CommunicatorEvent>();
            m_IdsCounter = 0;
            m_ConnDataDescToCommunicator = new Dictionary<string, FenreRelBaseCommunicator>();
            m_IsInProcess = false;
            m_FenreRelCanCommunicator_Manager = new FenreRelCanCommunicator_Manager();
        }
        /// <summary>
        /// Resets ids, callbacks and the communicator table without closing any communicator.
        /// Unlike CloseCommunicator, it keeps the pending command queue.
        /// </summary>
        public void NewFenreRelCommunication()
        {
            m_ClientIdToEventHandler = new Dictionary<UInt64, CommunicatorEvent>();
            m_IdsCounter = 0;
            m_ConnDataDescToCommunicator = new Dictionary<string, FenreRelBaseCommunicator>();
            m_IsInProcess = false;
            m_FenreRelCanCommunicator_Manager = new FenreRelCanCommunicator_Manager();
        }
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
        #endregion

        #region Events handler

        #region Received events

        //通过MsgReceivEventHandler返回值
        private void ReceiveMessageFromDrive(string text, bool sendText = false)
        {
            // The text goes through MsgReceivEventHandler, so it is filtered and logged in the
            // same way as a reply from the drive.
            if (sendText)
            {
                MsgReceivEventArgs eventArgs = new MsgReceivEventArgs();
                eventArgs.message = text + "\r\n";
                MsgReceivEventHandler(this, eventArgs);
            }
        }

        //读取电机反发给上位机消息（dataReceived，errorReceived），写入消息管理，显示到消息列表
        private void MsgReceivEventHandler(object sender, MsgReceivEventArgs e)
        {
            try
            {
                // With no parsed command outstanding (nothing sent yet, or after
                // CloseCommunicator), the text is dropped unless it contains "error" in any letter
                // case.
                if (m_CurrentMessage == null && e.message.ToLower().Contains("error") == false)
                {
                    return;
                }

                DateTime receivedMessageTime = DateTime.Now;
                TimeSpan ts = receivedMessageTime - m_SendMessageTime;
                string tempMessage = e.message;

                // An empty reply is treated as a lost connection. Parameter.comboboxStyle false
                // selects the Chinese wording and true selects the English.
                if (tempMessage == "")
                {
                    if (Parameter.comboboxStyle == false)
                    {
                        MessageBox.Show("未收到驱动器回复，连接断线。");
                    }
                    else
                    {
                        MessageBox.Show("No response from driver, connection is disconnected.");
                    }              
                }

                //==============读取驱动器返回的错误代码，并转换为相对提示信息==============
                {
                    // Every digit in the whole message is joined into one number, so "ERR 14"
                    // gives 14. Text with no digits makes int.Parse throw, and the catch below
                    // reports that.
                    if (tempMessage.Contains("ERR"))
                    {
                        //获取errCode除去ERR剩下的东西
                        Parameter.errCodeNumber = int.Parse(Regex.Replace(e.message, "[^0-9]+", ""));
                        //获取错误描述
                        string errDes = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(Parameter.errCodeNumber);

						//根据错误代码信息，调用相关处理方法
						if (!tempMessage.Contains("ERR 13") && !tempMessage.Contains("ERR 23"))
						{
							// Code 14 names the parameter last captured into
							// Parameter.parameterName by GetMessageName, so the box points at the
							// value that was rejected.
							if (tempMessage.Contains("ERR 14"))
							{
								if (Parameter.comboboxStyle == false)
								{
									MessageBox.Show(@"CANCode" + Parameter.errCodeNumber.ToString() + @"   描述：写入的(" + Parameter.parameterName + @")" + errDes + @"   建议：核对(" + Parameter.parameterName + @")合理的取值，更改，并重新应用", "提示", MessageBoxButtons.OK);
								}

								else
								{
									MessageBox.Show(@"CANCode" + Parameter.errCodeNumber.ToString() + @"   explain：(" + Parameter.parameterName + @")" + errDes + @"   Suggest：check(" + Parameter.parameterName + @")Properly value, change, and reapply", "Tips", MessageBoxButtons.OK);
								}
							}

							else if (tempMessage.Contains("ERR 22"))
							{
								// Code 22 is shown only when both zero-lock flags are clear;
								// otherwise it is only logged.
								if (Parameter.zeroLock == false && Parameter.zeroLock2 == false)
								{
									if (Parameter.comboboxStyle == false)
									{
										MessageBox.Show(@"CANCode" + Parameter.errCodeNumber.ToString() + @"   描述：" + errDes, "提示", MessageBoxButtons.OK);
									}

									else
									{
										MessageBox.Show(@"CANCode" + Parameter.errCodeNumber.ToString() + @"   explain：" + errDes, "Tips", MessageBoxButtons.OK);
									}
								}
							}

							else
							{
								if (Parameter.comboboxStyle == false)
								{
									MessageBox.Show(@"CANCode" + Parameter.errCodeNumber.ToString() + @"   描述：" + errDes, "提示", MessageBoxButtons.OK);
								}
								
								else
								{
									MessageBox.Show(@"CANCode" + Parameter.errCodeNumber.ToString() + @"   explain：" + errDes, "Tips", MessageBoxButtons.OK);
								}
							}
						}
					}

					// Every reply that reaches this point is logged with its timestamp and the
					// time since m_SendMessageTime, for example "Time from send to receive = 12.50
					// millisec".
					tempMessage = "Text from controller: " + tempMessage;
					CommunicationMessageUserControl.Instance.AddTextToList(
				   receivedMessageTime.ToString("dd/MM/yyyy HH:mm:ss.fff") + " - " + tempMessage);
					CommunicationMessageUserControl.Instance.AddTextToList("Time from send to receive = " + ts.TotalMilliseconds.ToString("F02") + " millisec");

					int indexOf = tempMessage.IndexOf(": ");

					if (indexOf >= 0)
					{
						if (tempMessage.Substring(0, indexOf).Contains("Bytes from controller"))
						{
							return;
						}
						else
						{
							if (!tempMessage.Contains("提示:"))
							{
								tempMessage = tempMessage.Substring(indexOf + (": ").Length);
							}
						}
					}
				}
			}
            catch (Exception ex)
            {
                // This routes back into this method, so the exception text is logged only while
                // m_CurrentMessage is set.
                ReceiveMessageFromDrive("Exception on receive message: " + ex.Message, true);
            }
        }
        private void HandleMessageToCommunication(string message)
        {
            try
            {
                try
                {
                    // m_CurrentMessage stays set after dispatch and is what lets
                    // MsgReceivEventHandler accept replies. A string that cannot be parsed sets it
                    // to null.
                    m_CurrentMessage = ParssMessage(message);
                    // A RecUpload command stops the reply timer that SendMessageFromQnqueue
                    // started just before the send.
                    if (m_CurrentMessage != null && m_CurrentMessage.m_MessageData.Contains("RecUpload"))
                    {
                        Parameter.Instance.m_Timer.Stop();
                    }
                    //解析本地数据（open/write/close/timeout）
                    if (m_CurrentMessage == null)
                    {
                        return;
                    }

                    // Open, Message and Close act on the communicator table. Timeout waits 100 ms
                    // and then asks FenreRelConnHandlerList for the current connection.
                    switch (m_CurrentMessage.m_MessageTypes)
                    {
                        case MessageTypes.Open:
                            OpenCommunicator(m_CurrentMessage);
                            break;

                        case MessageTypes.Message:
                            SendToCommunication(m_CurrentMessage);
                            break;

                        case MessageTypes.Close:
                            CloseCommunicator(m_CurrentMessage);
                            break;

						case MessageTypes.Timeout:
                            Thread.Sleep(100);
                            TimeoutHandler();
                            break;
                    }
                }
                catch (Exception commonException)
                {
                    ReceiveMessageFromDrive("Failed Init Communicator" + commonException.Message, true);
                }
            }
            catch
            {

            }
        }

		#endregion

        #endregion

        #region Open/Close communicator

        //关闭成功后清除成功清除发送数据队列
        public void CloseCommunicator(MessageData MessageData)
        {
			try
			{
				// Clearing m_CurrentMessage makes MsgReceivEventHandler ignore later replies that
				// do not mention an error.
				m_CurrentMessage = null;
				m_SendMessageTime = DateTime.Now;

				CommunicationMessageUserControl.Instance.AddTextToList("Closing controller: Communicator: " + MessageData.m_ConnectionDataDescription);

				FenreRelConnectionData connData = FenreRelConnectionData.FromDescriptionString(MessageData.m_ConnectionDataDescription);

				// The lookup key ignores name and baud, so any description naming the same port,
				// or the same CAN channel and addresses, closes this communicator.
				if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()) == false)
				{
					ReceiveMessageFromDrive("提示: Communication is not open", true);
					return;
				}


				FenreRelBaseCommunicator communicator = m_ConnDataDescToCommunicator[connData.GetImportantDataDescription()];

				communicator.Close();
				m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());

				if (communicator is FenreRelCanCommunicator_Manager)
				{
					((FenreRelCanCommunicator_Manager)communicator).ResetContinuousReplay();
				}

				// Everything is reset here, not only the closed entry: queued commands, every
				// Register id and callback, the id counter, the whole communicator table and the
				// in-flight flag.
				m_CurrentMessagesQueue = new ConcurrentQueue<FenreRelCommunicationCurrentMessage>();
				m_ClientIdToEventHandler = new Dictionary<ulong, CommunicatorEvent>();
				m_IdsCounter = 0;
				m_ConnDataDescToCommunicator = new Dictionary<string, FenreRelBaseCommunicator>();
				m_IsInProcess = false;
            }
            catch (Exception ex)
            {
                ReceiveMessageFromDrive("提示: Exception on closing connector: " + ex.Message, true);
            }
        }

        #endregion

        #region Send
        
        //发送数据到CAN通信端口
        private void SendToCommunication(MessageData MessageData)
        {
            try
            {
                CommunicationMessageUserControl.Instance.AddTextToList(new string('-', 100));

                // Starts the round-trip timing that MsgReceivEventHandler reports for the reply.
                m_SendMessageTime = DateTime.Now;
                CommunicationMessageUserControl.Instance.AddTextToList(m_SendMessageTime.ToString("dd/MM/yyyy HH:mm:ss.fff") +
                    " - Sent message to controller: Communicator: Message: \"" + MessageData.m_MessageData + "\"");

                FenreRelConnectionData connData = FenreRelConnectionData.FromDescriptionString(MessageData.m_ConnectionDataDescription);
                // Sending to a port that was never opened clears the in-flight flag, so later
                // commands are not held back by a reply that will never come.
                if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()) == false)
                {
                    m_IsInProcess = false;
                    ReceiveMessageFromDrive("提示: Communication is not open", true);
                    return;
                }

                // On success m_IsInProcess stays set until the reply arrives through the
                // communicator's events.
                m_ConnDataDescToCommunicator[connData.GetImportantDataDescription()].Write(MessageData.m_MessageData);

            }
            catch (CanBusWrapper_SendFailed_Exception)
            {
                m_IsInProcess = false;
                ReceiveMessageFromDrive("提示: Failed to send message: " + MessageData.m_MessageData, true);
            }
            catch (Exception ex)
            {
                m_IsInProcess = false;
                ReceiveMessageFromDrive("提示: Exception on send message: " + ex.Message, true);
            }
        }
   
		//开启口
        private void OpenCommunicator(MessageData MessageData)
        {
            // Returns silently if the key is already open. RS-232 and CAN replies go to both
            // handlers, and MsgReceivEventHandlerForUI is the one that advances the queue.
            CommunicationMessageUserControl.Instance.AddTextToList(new string('-', 100));
            FenreRelBaseCommunicator communicator = null;
            FenreRelConnectionData connData = null;
            try
            {
                DateTime openTime = DateTime.Now;

                CommunicationMessageUserControl.Instance.AddTextToList("Open New Connection: " + MessageData.m_ConnectionDataDescription);
                connData = FenreRelConnectionData.FromDescriptionString(MessageData.m_ConnectionDataDescription);

                // An already open key returns before the open time is logged and leaves
                // m_IsInProcess unchanged.
                if (connData != null && m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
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
                    // Any other CommType leaves communicator null, and the check below handles
                    // that case.
                    switch (connData.m_CommType)
                    {
                        case FenreRelCommHandler.CommTypes.RS_232:
                            communicator = new FenreRelRs232Communicator();
                            ((FenreRelRs232Communicator)communicator).MsgReceivedEvent += MsgReceivEventHandler;    //注册event
                            ((FenreRelRs232Communicator)communicator).MsgReceivedEvent += MsgReceivEventHandlerForUI;
                            break;

                        case FenreRelCommHandler.CommTypes.CAN: 
                            communicator = new FenreRelCanCommunicator_Manager();
                            ((FenreRelCanCommunicator_Manager)communicator).MsgReceivedEvent += MsgReceivEventHandlerForUI;                        //注册event

                            ((FenreRelCanCommunicator_Manager)communicator).MsgReceivedToCommunicationEvent += MsgReceivEventHandler;            //注册event
                            break;

                    }

                }
                catch (Exception ex)
                {
                    CommunicationMessageUserControl.Instance.AddTextToList("Failed to init communicator:" + MessageData.m_ConnectionDataDescription + " - " + ex.Message);
                    if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
                    {
                        m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());
                    }

                    return;
                }

                if (communicator == null)
                {
                    CommunicationMessageUserControl.Instance.AddTextToList("Failed to init communicator:" + MessageData.m_ConnectionDataDescription);
                    if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
                    {
                        m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());
                    }
                    return;
                }
                //开启Communicator
                communicator.Open(connData);
                // The entry is added only after Open returns, so a failed open leaves no entry;
                // the removals in the catch blocks apply only when an entry was already present.
                m_ConnDataDescToCommunicator.Add(connData.GetImportantDataDescription(), communicator);

                TimeSpan ts = (DateTime.Now - openTime);
                CommunicationMessageUserControl.Instance.AddTextToList("Open time =  " + ts.TotalMilliseconds.ToString("F02") + " millisec");
            }
            catch (FenreRelRs232Communicator.Rs232Communicator_Open_Exception ex)
            {
                // Clears the in-flight flag so that queued commands can go on after a failed open.
                m_IsInProcess = false;
                ReceiveMessageFromDrive("提示: Failed to open RS-232 port exception:" + ex.Message, true);
                if (communicator != null)
                {
                    communicator.Close();
                }
                if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
                {
                    m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());
                }
            }
            catch (Exception ex)
            {
                m_IsInProcess = false;
                ReceiveMessageFromDrive("提示: Failed to open port - " + ex.Message, true);
                if (communicator != null)
                {
                    communicator.Close();
                }
                if (m_ConnDataDescToCommunicator.ContainsKey(connData.GetImportantDataDescription()))
                {
                    m_ConnDataDescToCommunicator.Remove(connData.GetImportantDataDescription());
                }
            }
		}

        
        //解析message信息
        private MessageData ParssMessage(string message)
        {
            /*解析后，获取将数据通过	class MessageData
        -------------------------------------------            
		m_ConnectionDataDescription;                   
		m_MessageData;                                 
		m_MessageTypes;    m_MessageTypes（利用枚举的方式列出来的指令类型）
        --------------------------------------------
        */

            if (message == null || message == "")
            {
                return null;
            }
            //实例化class MessageData
            MessageData newData = new MessageData();
            // Worked example: "D;Message;AVel\r" gives description "D", type Message and data
            // "AVel\r". A null or empty string, or one with fewer than two ';', gives null.
            int index = 0;

            //查找是否有；
            index = message.IndexOf(";");
            if (index < 0)//小于0证明可能是空，则返回空值
            {
                return null;
            }

            //利用substring函数将字符串分开，substring()有两种用法：
            //1、substring(index):从字符串的第index位开始截取到字符串结束；
			//2、substring(indexBegin, length):从字符串第indexBegin位开始截取length个字符；
			//GetConnectionDataDescription的值为连接描述，也就是说指定RS-232/CAN发送的指令。
            newData.m_ConnectionDataDescription = message.Substring(0, index);
            // The data keeps any further ';' because only the first two are split on.
            message = message.Substring(index + 1);

            //index取；之后的位数
            index = message.IndexOf(";");
            if (index < 0)
            {
                return null;
            }

            //messageType字符串为Open、Message、Close或Timeout
            string messageType = message.Substring(0, index);

            try
            {
                //将字符串转换为枚举
                newData.m_MessageTypes = (MessageTypes)Enum.Parse(typeof(MessageTypes), messageType);
            }

            catch (Exception ex)
            {
                CommunicationMessageUserControl.Instance.AddTextToList("Invalid Message From Controller - " + message + " - " + ex.Message);
                return null;
            }

            //从message中取出数据message
            message = message.Substring(index + 1);
            newData.m_MessageData = message;
            return newData;
        }

		//从接收到的字符串中截取以endOfMessage结尾的完整消息，剩余部分保存在partialReceivedMessage中
		public string GetMessageToSend(string message, string endOfMessage, ref string partialReceivedMessage)
		{
			string ans = "";
			// Text buffered by earlier calls becomes the prefix of the result. An empty chunk
			// instead rescans that buffer on its own.
			if (message == "")
			{
				message = partialReceivedMessage;
			}
			else
			{
				ans = partialReceivedMessage;
			}

			// Only the new chunk is searched, so a terminator split across the join is found only
			// on a later call with an empty chunk.
			int index = message.IndexOf(endOfMessage);
			if (index < 0)
			{
				// With no terminator, the chunk is appended to the buffer and nothing is returned.
				partialReceivedMessage = ans + message;
				return "";
			}

			// Worked example: buffer "AB", chunk "C>\rDE" and terminator ">\r" return "ABC>\r" and
			// keep "DE" as the new buffer.
			string completeMessage = message.Substring(0, index + endOfMessage.Length);
			ans += completeMessage;
			partialReceivedMessage = "";
			// Only text after the first terminator is kept; a second complete message in the same
			// chunk waits for a later call.
			if (completeMessage.Length != message.Length)
			{
				partialReceivedMessage = message.Substring(completeMessage.Length);
			}
			return ans;
		}
		#endregion

		#region For sendig last message and recieive again again

		//m_RetriesCounter重传计数器
		private void SendMessageFromQnqueue()
        {
            {
                // Guard against re-entry: MsgReceivEventHandlerForUI clears this flag before it
                // calls back in.
                if (m_IsInProcess)
                {
                    return;
                }

                if (m_CurrentMessagesQueue == null || m_CurrentMessagesQueue.Count == 0)
                {
                    return;
                }

                m_IsInProcess = true;
                bool isConnected = false;
                // While connected, entries whose id is not registered are dequeued and dropped.
                // While not connected, every entry qualifies. If the queue empties this way, the
                // flag is cleared and nothing is sent.
                while (isConnected == false)
                {
                    if (m_CurrentMessagesQueue.Count == 0)
                    {
                        m_IsInProcess = false;
                        return;
                    }

                    FenreRelCommunicationCurrentMessage tempMessage;
                    m_CurrentMessagesQueue.TryDequeue(out tempMessage);

                    m_CommunicatorCurrentMessage = tempMessage;

					//若发送的指令包含"RecUpload"，则修改相关参数设定
					Parameter.IsResUpload = tempMessage.CurrentMessage.Contains("RecUpload");
					//如果消息已连接
					if (Parameter.Instance.m_bConnected == false ||
						(m_CommunicatorCurrentMessage != null && m_ClientIdToEventHandler.ContainsKey(m_CommunicatorCurrentMessage.CurrentMessageId)))
                    {
                        isConnected = true;
                        DateTime timeoutTime = DateTime.Now;
                    }
                }

                m_RetriesCounter = 0;
                if (isConnected)
                {
                    // The timer is started before every send, and HandleMessageToCommunication
                    // stops it for RecUpload commands.
                    Parameter.Instance.m_Timer.Start();
                    SendCurrentMessage();
                }
            }
        }

		//发送当前指令
        private void SendCurrentMessage()
        {
            try
            {
                // The queued string has the description;Type;data form that ParssMessage expects.
                HandleMessageToCommunication(m_CommunicatorCurrentMessage.CurrentMessage);
            }
            catch (CanBusWrapper_SendFailed_Exception)
            {
                ReceiveMessageFromDrive("提示: Failed to send message: " + m_CommunicatorCurrentMessage.CurrentMessage, true);
            }
        }

		#endregion

		//获取控制器消息列表文件路径
		public string GetControllerMessagesListFile(string vision)
        {
            
            // The path is relative, so it resolves against the current directory. With product 4
            // named "X" and vision "a.txt", the path is "X\\1234\\a.txt". If that file is absent,
            // "CyleZoDriver\\a.txt" is used instead. A missing product gives "Unknown".
            string productName;
            if (FenreRelProductsContainer.Instance.ProductIdToName.ContainsKey(4) == false)
            {
                productName = "Unknown";
            }
            else
            {
                productName = FenreRelProductsContainer.Instance.ProductIdToName[4];
            }

            string path = productName + "\\1234\\" + vision;

            if (System.IO.File.Exists(path) == false)
            {
                path = "CyleZoDriver\\" + vision;
            }
            return path;
        }
        //从电机上传回这个方法的两个参数，一个是接收到的消息，一个是显示到上面一个壳的数据，用e.message来获取
        private void MsgReceivEventHandlerForUI(object sender, MsgReceivEventArgs e)
        {
            // This reply only clears the flag. It does not send the next queued command, which
            // waits for the next SendMessageToServo call.
            if (e.message == "OpenEnded>\r")
            {
                m_IsInProcess = false;
                return;
            }

            if (m_CommunicatorCurrentMessage == null)
            {
                return;
            }

            // Both status texts drop every queued command, raise their event and clear the flag
            // without calling any registered callback.
            if (e.message.Contains("Communication is not open"))
            {
                m_CurrentMessagesQueue = new ConcurrentQueue<FenreRelCommunicationCurrentMessage>();
                if (this.CommunicationNotOpentEvent != null)
                {
                    CommunicationNotOpentEvent(this, new FenreRelSimpleEventArgs("Communication is not open"));
                }

                m_IsInProcess = false;
                return;
            }

            if (e.message.Contains("Disconnected"))
            {
                m_CurrentMessagesQueue = new ConcurrentQueue<FenreRelCommunicationCurrentMessage>();
                if (this.DisconnectedEvent != null)
                {
                    DisconnectedEvent(this, new FenreRelSimpleEventArgs("Disconnected"));
                }

                m_IsInProcess = false;
                return;
            }


            //获取handler唯一编号（将reciev到的字符串通过if后向下传）
            if (m_ClientIdToEventHandler.ContainsKey(m_CommunicatorCurrentMessage.CurrentMessageId) == false)
            {
                // m_IsInProcess is cleared before this call, so the next pending command is sent
                // here.
                m_IsInProcess = false;
                SendMessageFromQnqueue();
                return;
            }
            //获取真正的数据
            CommunicatorEvent eventHandler = m_ClientIdToEventHandler[m_CommunicatorCurrentMessage.CurrentMessageId];
            if (eventHandler != null)
            {
                // The command is recovered from the queued string and cut after its first \r. Data
                // "AVel\r" stays "AVel\r", while data with no \r becomes "" and no callback is
                // made.
                string s_CommunicatorCurrentMessage = ParssMessage(m_CommunicatorCurrentMessage.CurrentMessage).m_MessageData;
                int maohao = s_CommunicatorCurrentMessage.IndexOf('\r');
                s_CommunicatorCurrentMessage = s_CommunicatorCurrentMessage.Substring(0, maohao + 1);
				if (s_CommunicatorCurrentMessage.Contains("RecUpload"))
				{
					Parameter.Instance.m_IsStatusRun = true;
				}

				if (s_CommunicatorCurrentMessage != "")
                {
                    eventHandler(this, new CommunicatorEventArgs(CommunicatorEventArgs.EventType.MessageReceived, e.message, s_CommunicatorCurrentMessage));
                    getMessageFormController = e.message;
                    getMessageFormController2 = s_CommunicatorCurrentMessage;
                }

				//保存指令返回OK后，标记保存完成
				if (getMessageFormController2 == "ASave\r" || getMessageFormController2 == "ABackSave\r")
				{
					// A save counts as done only when ASave or ABackSave got exactly "OK>\r". Both
					// fields are then cleared, so the same pair does not set m_IsSave again.
					if (getMessageFormController == "OK>\r")
					{
						getMessageFormController = "";
						getMessageFormController2 = "";
						Parameter.Instance.m_IsSave = true;
					}
				}
            }

            // After every reply for a registered id, the flag is cleared and the next entry is
            // sent, whether or not a callback was made.
            m_IsInProcess = false;

            SendMessageFromQnqueue();
        }

        /// <summary>
        /// Shows the last reply text that MsgReceivEventHandlerForUI stored in
        /// getMessageFormController.
        /// </summary>
        void WaitCommand_6000(object sender, System.Timers.ElapsedEventArgs e)
        {
            MessageBox.Show(getMessageFormController);
        }
        /// <summary>
        /// Last reply passed to a callback, followed by the command it answered in the next field.
        /// Both keep their values until a save is confirmed or a later callback overwrites them.
        /// </summary>
        public string getMessageFormController ="" ;
        public string getMessageFormController2 ="" ;

        #region LanleRia.FenreRelCommunication Members

        public void Register(CommunicatorEvent eventHandler, out UInt64 id)
        {
            // The counter is incremented before use, so the first id is 1. If the id is already
            // present, the old handler is kept, yet the caller still receives the id.
            m_IdsCounter++;
            id = m_IdsCounter;

            if (m_ClientIdToEventHandler.ContainsKey(m_IdsCounter) == false)
            {
                m_ClientIdToEventHandler.Add(m_IdsCounter, eventHandler);
            }
        }

        public void UnRegister(UInt64 id)
        {
            // An unknown id is ignored.
            if (m_ClientIdToEventHandler.ContainsKey(id))
            {
                m_ClientIdToEventHandler.Remove(id);
            }
        }
        #endregion
        private void TimeoutHandler()
        {
            FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
		}

		//GetConnectionDataDescription是RS-232/Can等
		public void SendMessageToServo(UInt64 id, string message, FenreRelCommHandler commHandler = null, double timeout = 2000)
		{
			// Two encoder settings are rewritten to other values before anything else. Only these
			// exact strings, including their \r, match.
			if (message == "AEncType=3\r")
			{
				message = "AEncType=2\r";
			}
			if (message == "AAuxEncType=4\r")
			{
				message = "AAuxEncType=22\r";
			}

			// Any command containing "save" in any letter case is dropped without notice while
			// Parameter.IsEnableToSave is false.
			if (message.IndexOf("save", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				if (Parameter.IsEnableToSave == false)
				{
					return;
				}
			}

			FenreRelCommHandler_CAN commHandler_CAN = new FenreRelCommHandler_CAN(Parameter.Instance.m_ConnectionData);

			//未连接时清除上次的数据
			if (Parameter.Instance.m_bConnected == false)
			{
				m_CurrentMessagesQueue = new ConcurrentQueue<FenreRelCommunicationCurrentMessage>();
			}

			if (Parameter.Instance.m_bConnected == true)
			{
				message = commHandler_CAN.GetMessageToSend(message);
			}

			try
			{
				//修改传到print窗口的数据
				if (message.Length > (">\r").Length)
				{
					message = message.Substring(0, message.Length - (">\r").Length);
				}
				message.Replace("\r", "\\r");

				//将最新的一条指令加入指令队列
				FenreRelCommunicationCurrentMessage newTask = new FenreRelCommunicationCurrentMessage(id, message, timeout);

				try
				{
					m_CurrentMessagesQueue.Enqueue(newTask);
				}

				catch (Exception ex)
				{
					System.Windows.MessageBox.Show(ex.Message);
				}

				//获取信息
				Parameter.messageToServo = message;
				//执行发送指令方法
				SendMessageFromQnqueue();
				
				//获取写入的指令名
				GetMessageName();
			}

			catch (CanBusWrapper_InvalidMessageType_Exception)
			{
				// Any failure drops the command without showing a message.
				return;
			}

			catch (Exception)
			{
				return;
			}      
		}



		//获取指令名，举例：SET SERVODRV:ACTRLIDVALREF =0，那么获取的是ACTRLIDVALREF
		private void GetMessageName()
		{
			string rule = ";";
			string rule2 = "=";

			// The name starts ten characters after the first ';' and ends before the first '='.
			// For "X;Message;AVel=5", ';' is at 1 and '=' at 14, so the name is "Vel"; nothing is
			// taken when '=' does not lie beyond that start.
			int index = Parameter.messageToServo.IndexOf(rule);
			int index2 = Parameter.messageToServo.IndexOf(rule2);

			if (index == -1 || index2 == -1)
			{
				return;
			}

			else
			{
				if (index + 10 < Parameter.messageToServo.Length && index2 > (index + 10))
				{
					string parameterName = Parameter.messageToServo.Substring(index + 10, index2 - index - 10);
					// Stored only while Parameter.grabStaus is set; the ERR 14 message box shows
					// this name.
					if (Parameter.messageToServo.Contains("=") && Parameter.grabStaus)
					{
						Parameter.parameterName = parameterName;
					}
				}
			}
		}

		public class ConnectionFaileException : Exception
		{
			public ConnectionFaileException(string message) : base(message)
			{
			}
		}
	}
}
