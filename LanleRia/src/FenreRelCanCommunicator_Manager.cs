/*
 * Drives a CAN link for the device. Open checks the baud rate, derives the send, receive and
 * CANopen identifiers, reports a power-up marker through MsgReceivedEvent and starts a polling
 * thread. Write turns either a comma-separated command or firmware text after the @#Firmware:
 * marker into frames sent on the send identifier through FenreRelCanWrapperPro. The polling thread
 * reads queued frames through ECANDLL and keeps those carrying the receive identifier. The shared
 * FenreRelCanCommunicator_Receiver turns each kept frame into reply text, which is raised through
 * both events. m_ContinuousReplay is shared between Write, which opens a multi-frame reply for
 * @#Continuous: commands, and the receiver, which fills and clears it.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using canlibCLSNET;

namespace LanleRia
{
    /// <summary>
    /// Sends command frames and firmware text through FenreRelCanWrapperPro, polls replies on its
    /// own thread and raises them as text through two events.
    /// </summary>
    public class FenreRelCanCommunicator_Manager : FenreRelBaseCommunicator
    {
        /// <summary>
        /// Payload limit of a classic CAN frame. Firmware text is cut into chunks of this size, and
        /// every text chunk is sent with this length.
        /// </summary>
        private const int CAN_MESSAGE_MAX_LENGTH = 8;
        /// <summary>
        /// This field is static, so each new manager replaces the receiver instance that every
        /// manager uses to turn received bytes into text.
        /// </summary>
        public static FenreRelCanCommunicator_Receiver m_CanCommunicator_Receiver;

        private FenreRelConnectionData m_ConnectionData;
        private FenreRelCanWrapperPro m_CanBusWrapper;
        private bool m_IsOpen;
        /// <summary>
        /// Text gathered over several reply frames; null means no multi-frame reply is open. Write
        /// sets it to empty for @#Continuous: commands, the receiver appends to it and sets it back
        /// to null when the closing frame arrives, and ResetContinuousReplay clears it.
        /// </summary>
        private string m_ContinuousReplay;
        private string m_LatestMessageSend;
        private DateTime m_StartTime;
        private Thread m_ReadWaitThread;
        /// <summary>
        /// This flag is static and so shared by every manager: Close on any instance ends every
        /// polling loop, and Open on any instance clears it.
        /// </summary>
        private static bool m_WaitForMessageStop;
        /// <summary>
        /// True once this instance has started a polling thread. Open starts a thread only while
        /// this is false, and Close sets it false so the next Open starts a fresh one.
        /// </summary>
        private bool m_bThreadStatus;
        private int m_iSendID;
        private uint m_iReceiveID;

        private int m_iCanOpenSendID;
        private uint m_iCanOpenReceiveID;

        /********************************begin 设备收发数据的监控模块***************************/

        // 接受消息处理委托
        public event MsgReceivEventHandler MsgReceivedEvent;


        // 发送与接收信息处理委托，主要为了用于通讯服务事件
        public event MsgReceivEventHandler MsgReceivedToCommunicationEvent;



        /********************************end 设备收发数据的监控模块*****************************/

    /// <summary>
    /// 构造函数
    /// </summary>
        public FenreRelCanCommunicator_Manager()
        {
            m_LatestMessageSend = "";
            // Starts as null, not empty, because the receiver reads null as "no open multi-frame
            // reply", so a lone '>' frame reports OK>.
            m_ContinuousReplay = null;

            m_CanCommunicator_Receiver = new FenreRelCanCommunicator_Receiver();
        }



        /// <summary>
        /// 出现未处理的异常处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

    /// <summary>
    /// 打开连接
    /// </summary>
    /// <param name="connData"></param>
        public override void Open(FenreRelConnectionData connData)
        {
            // Adds an empty handler on every call, so repeated Open calls stack further
            // subscriptions on the application domain.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // The wrapper is created whatever the rate; only the rates listed below go on to open
            // the link.
            m_CanBusWrapper = new FenreRelCanWrapperPro();

                // Only these rates in bit/s are accepted. Any other value falls through the
                // switch, so m_IsOpen stays false and no thread starts.
                switch (connData.m_CAN_BaudRate)
                {
                    case 10000:
                    case 50000:
                    case 62000:
                    case 83000:
                    case 100000:
                    case 125000:
                    case 250000:
                    case 500000:
                    case 1000000:
                        m_ConnectionData = connData;
                        m_iSendID = connData.m_CAN_SendAddress ;
                        m_iReceiveID = (uint)connData.m_CAN_ReceiveAddress;

                        // CanOpen 的发送(SDO)与接收(DSO)
                        // 软件--->驱动器的数据ID为：0x600加站号
                        // 驱动器--->软件的数据ID为：0x580加站号
                        // CANopen做了调整，比较有规律，但CAN的邮箱模式ID不能完全取得，必须用组合ID=(eFw_FCode << 7)+eFw_MyID；ID格式为：f(4bit)a(7bit)i(7bit)
                        m_iCanOpenSendID = m_iSendID - ( 1<<6 );
                        // The CANopen send identifier is the send identifier minus 64, and the
                        // CANopen receive identifier is 128 below that. For example, a send
                        // identifier of 0x641 gives 0x601 and 0x581. HandleReceivedMessage checks
                        // against the CANopen receive identifier only when it is called with
                        // canType true.
                        m_iCanOpenReceiveID = (uint)(m_iCanOpenSendID - (1 << 7));
                        m_IsOpen = true;

                        MsgReceivEventArgs args = new MsgReceivEventArgs();
                        args.message = "OpenEnded>\r";
                        // Subscribers get this text as if the device had replied, before any frame
                        // is read. The event is raised without a null check, so a subscriber must
                        // be attached before Open.
                        MsgReceivedEvent(this, args);//驱动器上电标志，重置驱动器

                        // Cleared before the thread starts so the new loop does not exit at once
                        // after an earlier Close has set the flag.
                        m_WaitForMessageStop = false;

                        if (!m_bThreadStatus)
                        {
                            m_ReadWaitThread = new Thread(WaitForMessageThread);

                            m_ReadWaitThread.Start();
                            m_bThreadStatus = true;
                        }
                        break;
                }

        }

        /// <summary>
        /// 发送text
        /// </summary>
        /// <param name="canBusWrapper"></param>
        /// <param name="startIndex"></param>
        /// <param name="messageBytes"></param>
        private void Send8ByteOfText(FenreRelCanWrapperPro canBusWrapper, int startIndex, byte[] messageBytes)
        {
            if (messageBytes == null)
            {
                return;
            }


            // The new array starts as zeros, so a short tail chunk is zero-padded, and the frame
            // is always sent with length 8. For example, the last 2 bytes of a 10-byte text go out
            // as those 2 bytes followed by 6 zeros.
            byte[] newMessageToSend = new byte[CAN_MESSAGE_MAX_LENGTH];
            int messageLength = CAN_MESSAGE_MAX_LENGTH;
            if (messageBytes.Length - startIndex < CAN_MESSAGE_MAX_LENGTH)
            {
                messageLength = messageBytes.Length - startIndex;
            }
            Array.Copy(messageBytes, startIndex, newMessageToSend, 0, messageLength);

            m_CanBusWrapper.Send((uint)m_iSendID, newMessageToSend, CAN_MESSAGE_MAX_LENGTH, false, false);
        }

        /// <summary>
        /// 处理text信息发送
        /// </summary>
        /// <param name="canBusWrapper"></param>
        /// <param name="message"></param>
        private void HandleSendingOfText(FenreRelCanWrapperPro canBusWrapper, String message)
        {
            // Everything up to and including the marker is dropped, and carriage returns at both
            // ends of the rest are trimmed.
            int fxpPosition = message.IndexOf("@#Firmware:");
            if (fxpPosition < 0)
            {
                return;
            }

            message = message.Substring(fxpPosition + ("@#Firmware:".Length));

            char[] charsToTrim = { (char)13 };

            message = message.Trim(charsToTrim);

            byte[] messageBytes = System.Text.Encoding.ASCII.GetBytes(message);

            // ASCII gives one byte per character, so message.Length equals messageBytes.Length and
            // the loop steps through the bytes 8 at a time.
            for (int currentPosition = 0; currentPosition < message.Length; currentPosition += 8)
            {
                Send8ByteOfText(canBusWrapper, currentPosition, messageBytes);
            }

            // A single carriage-return byte, sent as a one-byte frame, marks the end of the text.
            byte[] bytesWithOnlyEOF = new byte[8];
            bytesWithOnlyEOF[0] = System.Convert.ToByte(13);
            m_CanBusWrapper.Send((uint)m_iSendID, bytesWithOnlyEOF, 1, false, false);

        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="message"></param>
        public override void Write(string message)
        {
            if (message == null) return;

            if (message == "") return;

            //判断是否写入text的
            if (message.Contains("@#Firmware:"))
            {
                // Firmware text is recorded as the latest message and skips the command parsing
                // below.
                m_LatestMessageSend = message;
                HandleSendingOfText(m_CanBusWrapper, message);
                return;
            }

            if (message.Contains("@#Continuous:"))
            {
                // Opens a multi-frame reply so that frames received for this command gather in
                // m_ContinuousReplay. The marker is cut off by its length from the start of the
                // message.
                m_ContinuousReplay = "";
                message = message.Substring("@#Continuous:".Length);
            }

            //按照,,,格式的消息做解析,现在所有数据都是按照先用逗号连接起来的，所以这里需要从新格式化或者检查消息的正确性
            char[] charSplit = { ',' };
            // Expected form is "x,b0-b1-...,n", or a four-field form whose first field is dropped.
            // For example, "A,10-20-30,3" sends the bytes 10, 20 and 30 in a 3-byte frame.
            List<string> strValueList = message.Split(charSplit).ToList();
            // List.Remove drops only the first empty entry; any later empty fields stay and count
            // toward the field checks.
            strValueList.Remove("");

            if (strValueList.Count < 3)
            {
                return;
            }
            if (strValueList.Count == 4)
            {
                strValueList.RemoveAt(0);
            }
            //分析数据部分,检查data length值
            int nDataLength;
            // A length that fails to parse becomes 0, and the byte list must then have no entries.
            int.TryParse(strValueList[2], out nDataLength);

            byte[] arrayOfData = new byte[nDataLength];
            char[] sepDict = { '-' };
            List<string> messageData = strValueList[1].Split(sepDict).ToList();//指令缩写
            messageData.Remove("");
            //检查原始data数组并更新FuncCode数组
            if (messageData.Count != nDataLength)
                return;

            // Each byte is parsed as a decimal value from 0 to 255. Any entry that is not numeric
            // or lies outside that range aborts the send, and the latest message is not updated.
            for (int i = 0; i < nDataLength; i++)
            {
                if (!byte.TryParse(messageData[i], out arrayOfData[i]))
                {
                    return;
                }
            }

            //更新最近消息
            m_LatestMessageSend = message;
            // 截取字符串中的内容，目前只是为了显示
            int crIndex = m_LatestMessageSend.IndexOf('\r');
            string hdg = m_LatestMessageSend.Substring(0, crIndex < 0 ? m_LatestMessageSend.Length : crIndex).Substring(1);

            //发送信息
            m_CanBusWrapper.Send((uint)m_iSendID, arrayOfData, nDataLength, false, false);
            
            //启动计时器
            m_StartTime = DateTime.Now;
        }

        /// <summary>
        /// 读消息线程
        /// </summary>
        private void WaitForMessageThread()
        {
            try
            {
                Parameter.DeviceNum++;

                // The loop runs at the highest priority and goes straight into its next pass when
                // nothing is waiting.
                System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Highest;

                // Each pass asks ECANDLL whether frames are queued and, if so, fetches a batch and
                // hands each frame to HandleReceivedMessage as a plain, non-CANopen frame.
                while (!m_WaitForMessageStop)
                {
                    #region 加入调试等待时间
                    Stopwatch stopWatch1 = Stopwatch.StartNew();

                    if (ECANDLL.GetReceiveNum(1, 0, 0) >= 1)
                    {
                        CAN_OBJ receive = new CAN_OBJ();
                        uint wait = 50;
                        int len = 0;

                        CAN_OBJ_QUEUE canQueue;
                        // len is the number of frames Receive placed in canQueue, and only that
                        // many entries are read.
                        len = ECANDLL.Receive(1, 0, 0, out canQueue, wait, 0);
                        stopWatch1.Stop();
                        double tsTimeOut = (double)stopWatch1.ElapsedTicks / Stopwatch.Frequency;

                        DateTime vTime = DateTime.Now;
                        #region 调试内容
                        for (int i = 0; i < len; i++)
                        {
                            receive = canQueue.receiveMsg[i];

                            HandleReceivedMessage(receive, false);
                        }
                        #endregion
                    }
                    #endregion
                }
            
            }
            catch (FenreRelCanWrapper.CanBusWrapper_ReceiveMessageError_Exception)
            {
            }
            catch (Exception ex)
            {
                // Any other exception shows a message box from this thread and ends polling.
                // m_bThreadStatus stays true until Close.
                MessageBox.Show("Error in WaitForMessageThread1: " + ex.Message);
            }
        }

        /// <summary>
        /// 处理接收的消息
        /// </summary>
        /// <param name="re"></param>
        private bool HandleReceivedMessage(CAN_OBJ re, bool canType)
        {
            byte[] receivedMessage = re.data;
            int messageLength = re.DataLen;
            UInt32 uinID = re.ID;
            // The shared timer is stopped for every frame before the identifier filter, so frames
            // that are then dropped still stop it.
            Parameter.Instance.m_Timer.Stop();
            // Plain frames must carry m_iReceiveID and CANopen frames m_iCanOpenReceiveID. Any
            // other frame is ignored and the method returns false.
            if (((!canType) && (uinID != m_iReceiveID)) || ((canType) && (uinID != m_iCanOpenReceiveID)))
            {
                return false;
            }

            //如果收到的波形数据，则保存到文件
            if (Parameter.IsResUpload)
            {
                // Because of the post-increment, the first 41 frames of an upload are only
                // counted. From the 42nd frame on, each frame's first four bytes are stored
                // through AddItem. Leaving upload mode resets the count, so every upload skips its
                // first 41 frames again.
                if (Parameter.Anum++ > 40)
                {
                    Parameter.OsciName.Add(AddItem(receivedMessage));
                }
            }
            else
            {
                Parameter.Anum = 0;
            }

            MsgReceivEventArgs args = new MsgReceivEventArgs();
            // Passing m_ContinuousReplay by reference lets the receiver append partial replies and
            // clear it. An empty result means the frame only extended that text or was not
            // recognised, and nothing is raised.
            args.message = m_CanCommunicator_Receiver.GetStrFromReceivedMessage(receivedMessage, messageLength,
                ref m_ContinuousReplay);
            if (args.message == null || args.message == "")
            {
                return false;
            }

            // Both events receive the same args object, with the communication event raised first.
            if (MsgReceivedToCommunicationEvent != null)
            {
                MsgReceivedToCommunicationEvent(this, args);//从canbus到monitorserver处理的
            }

            if (MsgReceivedEvent != null)
            {
                MsgReceivedEvent(this, args);
            }

            return true;
        }
        public int AddItem(byte[] message)
        {
            
            // Combines the first four bytes in big-endian order: 00 00 01 02 gives 258. The array
            // must hold at least four bytes. A first byte of 0x80 or more gives a negative value,
            // for example FF 00 00 00 gives -16777216.
            return (message[0] << 24) + (message[1] << 16) + (message[2] << 8) + message[3];
            
        } 

        /// <summary>
        /// 关闭连接
        /// </summary>
        public override void Close()
        {
            // Exceptions are swallowed. If m_CanBusWrapper.Close throws, the wrapper reference is
            // kept and m_IsOpen stays true.
            try
            {
                // The polling thread reads through ECANDLL, not through the wrapper, so only this
                // flag ends it, at the loop's next check.
                m_WaitForMessageStop = true;
                m_bThreadStatus = false;

                if (m_CanBusWrapper != null)
                {
                    m_CanBusWrapper.Close();
                    m_CanBusWrapper = null;
                }

                
                m_IsOpen = false;
            }
            catch (Exception)
            {
            }
        }

    /// <summary>
    /// 返回是否打开通信端口
    /// </summary>
    /// <returns></returns>
        public override bool IsOpen()
        {
            return m_IsOpen;
        }

    /// <summary>
    /// 重置通讯组件
    /// </summary>
        public void ResetContinuousReplay()
        {
            // After this, the next lone '>' reply reports OK> instead of accumulated text.
            m_ContinuousReplay = null;
        }
    }
}
