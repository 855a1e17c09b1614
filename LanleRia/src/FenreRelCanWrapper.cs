/*
 * Opens a canlib channel, watches its event handle on a background thread, and sends and reads
 * frames on it. InitCanChannel initializes the library, opens the channel, sets the bitrate and
 * output mode, fetches the event handle and starts WaitForMessageThread. That thread raises
 * MessageReceivedEvent, with no data, each time the handle is signalled, and subscribers then call
 * Read to fetch a frame. Send writes on the identifier fixed at InitCanChannel. A transmit buffer
 * overflow or a run of empty reads counts as a lost link and goes through HandleDisconnected.
 */
using System;
using canlibCLSNET;
using System.Threading;
using PriveVel;

namespace LanleRia
{
    public class FenreRelCanWrapper
    {

        #region Priavate members
        /// <summary>
        /// Returned by Read when canRead faults or when anything else inside Read throws.
        /// </summary>
        private const Canlib.canStatus LIBRARY_INTERNAL_ERROR = (Canlib.canStatus)(-41);

        private Thread m_ReadWaitThread;
        /// <summary>
        /// The wait loop checks this after each wait of up to a second, so Close ends the thread
        /// within about a second.
        /// </summary>
        private bool m_WaitForMessageStop;
        private System.Threading.WaitHandle[] m_WaitHandles;
        private int m_CanHandle;
        private int m_SendPortId;

        /// <summary>
        /// Counts zero-length reads in a row; the 10th one is handled as a lost link. A non-empty
        /// read and InitCanChannel reset the counter.
        /// </summary>
        private int m_EmptyMessagesCounter;

        public event SimpleEvent MessageReceivedEvent;

        #endregion

        /// <summary>
        /// Joins canlib's own description of the status with the status's enum name, each followed
        /// by a full stop.
        /// </summary>
        private string GetErrorDescription(canlibCLSNET.Canlib.canStatus status, string routineName)
        {
            string canError = "";
            Canlib.canGetErrorText(status, out canError);
            canError = canError + ".\nError code = " + status.ToString() + ".";

            return canError;
        }

        /// <summary>
        /// 初始化CAN
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <param name="eBoud"></param>
        /// <param name="sendPortId"></param>
        public void InitCanChannel(int channelNumber, CanBitArray eBoud, int sendPortId)
        {
            // Resetting the counter and the stop flag lets a wrapper be initialized again after
            // Close.
            m_EmptyMessagesCounter = 0;
            m_WaitForMessageStop = false;
            m_SendPortId = sendPortId;

            try
            {
                canlibCLSNET.Canlib.canInitializeLibrary();

                // canOpenChannel returns either a handle or a negative status, which is turned
                // into the error text.
                m_CanHandle = Canlib.canOpenChannel(channelNumber, Canlib.canOPEN_ACCEPT_VIRTUAL);

                if (m_CanHandle < 0)
                {
                    throw new CanBusWrapper_Init_Exception(GetErrorDescription((Canlib.canStatus)m_CanHandle, "canOpenChannel"));
                }

                canlibCLSNET.Canlib.canStatus status;
                // eBoud is one of canlib's predefined bitrate constants from CanBitArray; the
                // remaining timing arguments are passed as zero.
                status = canlibCLSNET.Canlib.canSetBusParams(m_CanHandle,
                            (int)eBoud,
                            0,
                            0,
                            0,
                            0,
                            0
                            );
                if(status != canlibCLSNET.Canlib.canStatus.canOK)
                {
                    throw new CanBusWrapper_Init_Exception(GetErrorDescription(status, "canSetBusParams"));
                }

                status = canlibCLSNET.Canlib.canSetBusOutputControl(m_CanHandle,canlibCLSNET. Canlib.canDRIVER_NORMAL);
                if(status != canlibCLSNET.Canlib.canStatus.canOK)
                {
                    throw new CanBusWrapper_Init_Exception(GetErrorDescription(status, "canSetBusOutputControl"));
                }

                // canIoCtl fills this with the channel's native event handle, boxed as an IntPtr
                // for FenreRelCanLibWaitEvent.
                object hnd = new System.IntPtr(-1);

                status = canlibCLSNET.Canlib.canIoCtl(m_CanHandle,
                                           canlibCLSNET.Canlib.canIOCTL_GET_EVENTHANDLE,
                                           ref hnd);
                FenreRelCanLibWaitEvent we = new FenreRelCanLibWaitEvent(hnd);

                m_WaitHandles = new System.Threading.WaitHandle[] { we };
                
                // The thread starts before canBusOn. If bus-on fails, the catch sets the stop
                // flag, so the thread exits after its current wait.
                m_ReadWaitThread = new System.Threading.Thread(WaitForMessageThread);
                m_ReadWaitThread.Start();

                // Turn on CAN
                status = canlibCLSNET.Canlib.canBusOn(m_CanHandle);
                if (status != canlibCLSNET.Canlib.canStatus.canOK)
                {
                    throw new CanBusWrapper_Init_Exception(GetErrorDescription(status, "canBusOn"));
                }

                
            }
            catch (Exception ex)
            {
                m_WaitForMessageStop = true;
                // Covers every failure above. A channel that failed to open holds a negative
                // handle and is not closed. The exception is then rethrown to the caller.
                if(m_CanHandle >=0 )
                {
                    Canlib.canClose(m_CanHandle);
                }
                throw ex;
            }
        }
        
        /// <summary>
        /// 等待消息线程
        /// </summary>
        private void WaitForMessageThread()
        {
            while (!m_WaitForMessageStop)
            {
                // On timeout WaitAny returns WaitHandle.WaitTimeout (258); only a signal raises
                // the event.
                int whichOne = System.Threading.WaitHandle.WaitAny(m_WaitHandles, 1000);
                if (whichOne != System.Threading.WaitHandle.WaitTimeout)
                 {
                    // Checked again after waking so that no event is raised once Close has set the
                    // flag.
                    if (m_WaitForMessageStop)
                    {
                        break;
                    }

                    if (MessageReceivedEvent != null)
                    {
                        // The args carry no frame; subscribers fetch it with Read.
                        MessageReceivedEvent(this, new FenreRelSimpleEventArgs());

                    }
                }
          }

        }

        /// <summary>
        /// 关闭通讯
        /// </summary>
        public void Close()
        {
            // The bus goes off before the handle is closed, and the library is unloaded only when
            // a handle was held. The stop flag is set in every case.
            if (m_CanHandle >= 0)
            {
                canlibCLSNET.Canlib.canBusOff(m_CanHandle);
                canlibCLSNET.Canlib.canClose(m_CanHandle);
                canlibCLSNET.Canlib.canUnloadLibrary();
            }

            m_WaitForMessageStop = true;
        }

        /// <summary>
        /// 发送数据，非CAN OPEN
        /// </summary>
        /// <param name="byteMessage"></param>
        /// <param name="messageLength"></param>
        public void Send(byte[] byteMessage, int messageLength)
        {
            Canlib.canStatus status = Canlib.canWrite(m_CanHandle, m_SendPortId, byteMessage, messageLength, 0);
            if (status != Canlib.canStatus.canOK)
            {
                // canERR_TXBUFOFL is handled as a lost link. The wrapper closes and throws the
                // disconnected exception instead of the send-failed exception.
                if (status == Canlib.canStatus.canERR_TXBUFOFL)
                {
                    HandleDisconnected();
                }

                throw new CanBusWrapper_SendFailed_Exception(GetErrorDescription(status, "canWrite"));
            }
        }

        /// <summary>
        /// 读取消息内容
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="dlc"></param>
        /// <returns></returns>
        public Canlib.canStatus Read(ref byte[] msg, ref int dlc)
        {
            try
            {
                // A fresh 8-byte buffer is allocated on each call, and dlc tells how many of its
                // bytes are valid.
                msg = new byte[8];
                int id;
                int flags;
                long time;
                Canlib.canStatus status = Canlib.canStatus.canOK;
                try
                {

                    // Only the data and its length reach the caller; the identifier, flags and
                    // timestamp stay local.
                    status = Canlib.canRead(m_CanHandle, out id, msg, out dlc, out flags, out time);
                }
                catch (AccessViolationException)
                {
                    return LIBRARY_INTERNAL_ERROR;
                }

                // Statuses other than OK are returned to the caller unchanged, after the overflow
                // check.
                if (status != Canlib.canStatus.canOK)
                {
                    if (status == Canlib.canStatus.canERR_TXBUFOFL)
                    {
                        // HandleDisconnected throws, but the outer catch turns that into
                        // LIBRARY_INTERNAL_ERROR. Read therefore closes the channel and returns
                        // instead of throwing, and the empty-read path below behaves the same way.
                        HandleDisconnected();
                    }
                    return status;
                }

                if (dlc == 0)
                {
                    m_EmptyMessagesCounter++;
                    // Only the exact tenth empty read in a row closes the link. Further empty
                    // reads keep counting without closing again.
                    if (m_EmptyMessagesCounter == 10)
                    {
                        HandleDisconnected();
                    }
                }
                else
                    m_EmptyMessagesCounter = 0;

            }
            catch
            {
                return LIBRARY_INTERNAL_ERROR;
            }

            return Canlib.canStatus.canOK;
        }

        /// <summary>
        /// 处理断开连接
        /// </summary>
        private void HandleDisconnected()
        {
            // Close runs first so the channel is released before the caller sees the exception.
            Close();
            throw new CanBusWrapper_Disconnected_Exception("");
        }

        /// <summary>
        /// The values are canlib's predefined bitrate constants and are passed straight to
        /// canSetBusParams.
        /// </summary>
        public enum CanBitArray
        {
            CanBitArray_1M = Canlib.canBITRATE_1M,
            CanBitArray_500K = Canlib.canBITRATE_500K,
            CanBitArray_250K = Canlib.canBITRATE_250K,
            CanBitArray_125K = Canlib.canBITRATE_125K,
            CanBitArray_100K = Canlib.canBITRATE_100K,
            CanBitArray_62K = Canlib.canBITRATE_62K,
            CanBitArray_50K = Canlib.canBITRATE_50K,
            CanBitArray_83K = Canlib.canBITRATE_83K,
            CanBitArray_10K = Canlib.canBITRATE_10K
        }

        #region Exceptions
        /// <summary>
        /// Carries the text GetErrorDescription built for the canlib call that failed.
        /// </summary>
        public class CanBusWrapper_Init_Exception : Exception
        {
            public CanBusWrapper_Init_Exception(string message)
                : base(message)
            {
            }
        }

        public class CanBusWrapper_InvalidMessageType_Exception : Exception
        {
            public CanBusWrapper_InvalidMessageType_Exception(string message)
                : base(message)
            {
            }
        }

        public class CanBusWrapper_ArrayDataIsZero_Exception : Exception
        {
            public CanBusWrapper_ArrayDataIsZero_Exception(string message)
                : base(message)
            {
            }
        }

        public class CanBusWrapper_ReceiveMessageError_Exception : Exception
        {
            public CanBusWrapper_ReceiveMessageError_Exception(string message)
                : base(message)
            {
            }
        }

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
    }
}
