/*
 * A second CAN back end that goes through ECANDLL, always using device type 1, index 0 and channel
 * 0. InitCanProChannel opens, initializes and starts the channel with a timing register pair
 * chosen by index. Send transmits one frame, and Read pulls one frame and returns a Canlib-style
 * status. The class also uses the shared Parameter.Instance.m_Timer: the constructor hooks
 * TimerOutHandel and sets a 4 s interval, and Read stops the timer on each received frame. A
 * background thread switches the interval when Parameter.OsciStatusF[3] or [4] is raised. The
 * static instanse field points at the last object constructed.
 */
using System;
using System.Threading;
using System.Windows;
using canlibCLSNET;
using System.Timers;

namespace LanleRia
{
    public class FenreRelCanWrapperPro
    {
        #region Exceptions
        public class CanBusWrapper_Disconnected_Exception : Exception
        {
            public CanBusWrapper_Disconnected_Exception(string message)
                : base(message)
            {

            }
        }

        public class CanBusWrapper_SendFailed_Exception : Exception
        {
            public CanBusWrapper_SendFailed_Exception(string message)
                : base(message)
            {

            }
        }
        #endregion

        /// <summary>
        /// Capacity of the receive buffer that the constructor allocates; SEND_MSG_BUF_MAX does the
        /// same for the send buffer.
        /// </summary>
        public const int REC_MSG_BUF_MAX = 10000;
        public const int SEND_MSG_BUF_MAX = 10000;

        public bool EnableProc;                 //运行控制
        public CAN_OBJ[] gRecMsgBuf;            //重要：接收报文缓冲区
        public uint gRecMsgBufHead;             //接收数据写指针
        public uint gRecMsgBufTail;             //接收数据读指针
        public CAN_OBJ[] gSendMsgBuf;           //重要：发送报文缓冲区
        public uint gSendMsgBufHead;            //发送数据写指针
        public uint gSendMsgBufTail;            //发送数据读指针
        /// <summary>
        /// Overwritten by each constructor call, so it refers to the most recently created object.
        /// </summary>
        public static FenreRelCanWrapperPro instanse;

        /// <summary>
        /// While this equals 1, InitCanProChannel returns false without touching the device.
        /// </summary>
        public int m_iConnectFlag = 0;

        public FenreRelCanWrapperPro()
        {
            Thread monitoringThread;

            instanse = this;

            gSendMsgBuf = new CAN_OBJ[SEND_MSG_BUF_MAX];
            gSendMsgBufHead = 0;
            gSendMsgBufTail = 0;

            gRecMsgBuf = new CAN_OBJ[REC_MSG_BUF_MAX];
            gRecMsgBufHead = 0;
            gRecMsgBufTail = 0;

            // Each construction adds one more handler to the shared timer; all of them only set
            // the same flag.
            Parameter.Instance.m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerOutHandel);
            // Only sets the interval; the timer is not started here.
            Parameter.Instance.m_Timer.Interval = 4000;
            try
            {
                // The monitor thread loops forever and runs as a background thread, so it ends
                // with the process after the UI closes.
                monitoringThread = new Thread(MonitorOsciStatus);
                monitoringThread.IsBackground = true;
                monitoringThread.Start();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Only sets the shared timeout flag; other code is expected to poll it.
        /// </summary>
        private void TimerOutHandel(object sender, ElapsedEventArgs e)
        {
            Parameter.Instance.m_bTimeOutFlag = true;
        }

        public Canlib.canStatus Read(ref UInt32 RecID, ref Byte[] msg, ref int dlc)
        {
            try
            {
                UInt32 Recflag = 1;
                CAN_OBJ_QUEUE queuePro;
                msg = new Byte[8];
                try
                {
                    // A frame is taken only when Receive returns 1. Recflag is a local set to 1,
                    // so the second test holds whenever the first does.
                    if (ECANDLL.Receive(1, 0, 0, out queuePro, Recflag, 1) == 1 && (Recflag > 0))
                    {
                        CAN_OBJ msgPro = queuePro.receiveMsg[0];
                        // A received frame stops the shared timer so the timeout flag is not set
                        // for this wait.
                        Parameter.Instance.m_Timer.Stop();
                        dlc = msgPro.DataLen;
                        // Replaces the 8-byte buffer allocated above with the frame's own data
                        // array.
                        msg = msgPro.data;
                        RecID = msgPro.ID;
                    }
                    else
                    {
                        // No frame and a failed call give the same status, so the caller cannot
                        // tell them apart.
                        return (Canlib.canStatus)(-41);
                    }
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

        /// <summary>
        /// Closes the device that InitCanProChannel opened; m_iConnectFlag is left unchanged.
        /// </summary>
        public void Close()
        {
            ECANDLL.CloseDevice(1, 0);
        }

        // Send message
        public bool Send(uint deviceID, byte[] byteMessage, int length, bool bExtended = false, bool bRemote = false)
        {
            CAN_OBJ MsgLst;
            MsgLst = new CAN_OBJ();
            //发送帧信息
            CAN_OBJ[] pMessage = new CAN_OBJ[2];
            int n = 0;
            MsgLst.SendType = (byte)n;                  //正常发送
            MsgLst.data = new byte[8];
            MsgLst.ID = deviceID;
            // Convert.ToByte throws OverflowException for a negative length or one above 255.
            MsgLst.DataLen = System.Convert.ToByte(length);
            if (bExtended)
            {
                MsgLst.ExternFlag = 1;      //扩展帧
            }
            else
            {
                MsgLst.ExternFlag = 0;      //标准帧
            }

            if (bRemote)
            {
                MsgLst.RemoteFlag = 1;       //远程帧
            }
            else
            {
                MsgLst.RemoteFlag = 0;      //数据帧
                // Copies length bytes into the 8-byte array, so a length above 8 throws
                // IndexOutOfRangeException. Remote frames copy nothing, but DataLen is still set.
                for (n = 0; n < length; n++)
                {
                    MsgLst.data[n] = byteMessage[n];
                }
            }
            pMessage[0] = MsgLst;
            UInt32 iRetVal = 1;     //1帧
            // Failure is reported only through the return value; no exception is thrown.
            if (ECANDLL.Transmit(1, 0, 0, pMessage, (ushort)iRetVal) == ECANStatus.STATUS_OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public bool InitCanProChannel(int baudrate)
        {
            if (m_iConnectFlag == 1)
                return false;

            INIT_CONFIG config_pro;
            config_pro = new INIT_CONFIG();
            config_pro.AccCode = 0;
            // Acceptance code and mask go to InitCAN unchanged along with the timing pair.
            config_pro.AccMask = 0x00ffffff;
            config_pro.Filter = 0;
            // Indexes 0 to 10 each pick a Timing0/Timing1 pair. Any other value leaves both fields
            // as new INIT_CONFIG() set them.
            switch (baudrate)
            {
                case 0:
                    config_pro.Timing0 = 0x00;
                    config_pro.Timing1 = 0x14;
                    break;
                case 1:
                    config_pro.Timing0 = 0x00;
                    config_pro.Timing1 = 0x16;
                    break;
                case 2:
                    config_pro.Timing0 = 0x80;
                    config_pro.Timing1 = 0xB6;
                    break;
                case 3:
                    config_pro.Timing0 = 0x00;
                    config_pro.Timing1 = 0x1C;
                    break;
                case 4:
                    config_pro.Timing0 = 0x80;
                    config_pro.Timing1 = 0xFA;
                    break;
                case 5:
                    config_pro.Timing0 = 0x01;
                    config_pro.Timing1 = 0x1C;
                    break;
                case 6:
                    config_pro.Timing0 = 0x81;
                    config_pro.Timing1 = 0xFA;
                    break;
                case 7:
                    config_pro.Timing0 = 0x03;
                    config_pro.Timing1 = 0x1C;
                    break;
                case 8:
                    config_pro.Timing0 = 0x04;
                    config_pro.Timing1 = 0x1C;
                    break;
                case 9:
                    config_pro.Timing0 = 0x83;
                    config_pro.Timing1 = 0xFF;
                    break;
                case 10:
                    config_pro.Timing0 = 0x09;
                    config_pro.Timing1 = 0x1C;
                    break;
                default:
                    break;
            }

            config_pro.Mode = 0;

            // Each step runs only if the one before succeeded; only an InitCAN failure closes the
            // device again here.
            if (ECANDLL.OpenDevice(1, 0, 0) != ECANStatus.STATUS_OK)
            {
                return false;
            }
            else if (ECANDLL.InitCAN(1, 0, 0, ref config_pro) != ECANStatus.STATUS_OK)
            {
                ECANDLL.CloseDevice(1, 0);
                return false;
            }
            else if (ECANDLL.StartCAN(1, 0, 0) != ECANStatus.STATUS_OK)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls every 100 ms. Raising Parameter.OsciStatusF[3] sets a 30000 ms timer interval, and
        /// raising [4] sets 4000 ms. Each flag is cleared once handled. If both are set in the same
        /// pass, [4] is checked last, so 4000 ms wins.
        /// </summary>
        private void MonitorOsciStatus()
        {
            while (true)
            {
                if (Parameter.OsciStatusF[3])
                {
                    Parameter.OsciStatusF[3] = false;
                    // Each handled flag adds another TimerOutHandel subscription; repeated
                    // handlers all set the same flag.
                    Parameter.Instance.m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerOutHandel);
                    Parameter.Instance.m_Timer.Interval = 30000;
                }

                if (Parameter.OsciStatusF[4])
                {
                    Parameter.OsciStatusF[4] = false;
                    Parameter.Instance.m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerOutHandel);
                    Parameter.Instance.m_Timer.Interval = 4000;
                }
                Thread.Sleep(100);
            }
        }
    }
}
