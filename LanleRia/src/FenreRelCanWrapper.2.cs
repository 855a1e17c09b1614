/*
 * Wraps one CANlib channel for sending and receiving frames. InitCanChannel opens the channel,
 * sets the bitrate and driver mode, and fetches the driver's receive event handle. It then starts
 * a wait thread before going bus-on. That thread raises MessageReceivedEvent whenever the handle
 * is signalled, and subscribers then call Read to fetch a frame. Send writes with the id given at
 * init. The caller and the wait thread share m_CanHandle and the stop flag. Read returns statuses,
 * while init, send and disconnect failures throw the nested exception types.
 */
using System;
using System.Threading;
using System.Windows;
using canlibCLSNET;
using PriveVel;

namespace LanleRia
{
    public class FenreRelCanWrapper
    {
        /// <summary>
        /// Each member holds a Canlib bitrate constant, so InitCanChannel can cast it straight to
        /// int for canSetBusParams.
        /// </summary>
        public enum CanBitArray // CanLib syntax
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
        /// Thrown by InitCanChannel with the CANlib error text of whichever setup step failed.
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

        /// <summary>
        /// Thrown only by HandleDisconnected, after the channel has already been closed.
        /// </summary>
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

        /// <summary>
        /// Raised on the wait thread, not the caller's thread, and its args carry no frame, so
        /// handlers must call Read to get the data.
        /// </summary>
        public event SimpleEvent MessageReceivedEvent;

        Thread m_ReadWaitThread = null;
        /// <summary>
        /// Set by Close, by a failed init, or by a re-init to end the wait thread; the thread sees
        /// it within about one second.
        /// </summary>
        bool m_WaitForMessageStop = false;

        /// <summary>
        /// Holds just the wrapped driver receive event, so a WaitAny index other than the timeout
        /// always means that event.
        /// </summary>
        WaitHandle[] m_WaitHandles;

        /// <summary>
        /// Result of canOpenChannel; a negative value is a CANlib error status rather than a
        /// handle.
        /// </summary>
        int m_CanHandle = 0;
        /// <summary>
        /// Used as the CAN identifier on every canWrite from Send.
        /// </summary>
        int m_SendPortId = 0;

        /// <summary>
        /// This counts empty frames in a row; a non-empty frame, like InitCanChannel, resets it.
        /// </summary>
        int m_EmptyMessagesCounter = 0;
        #endregion

        /// <summary>
        /// Combines CANlib's text for the status with the status name, giving "&lt;text&gt;.\nError
        /// code = &lt;status&gt;.".
        /// </summary>
        private string GetErrorDescription(Canlib.canStatus status, string routineName)
        {
            string returnStr = "";
            Canlib.canStatus stat;
            stat = Canlib.canGetErrorText(status, out returnStr);
            returnStr = returnStr + ".\nError code = " + status + ".";
            return returnStr;
        }
		
		/// <summary>
		/// A prior wait thread is stopped and joined before anything is reopened, so two threads
		/// never wait on handles at once.
		/// </summary>
		public void InitCanChannel(int channelNumber, CanBitArray eBoud, int sendPortId)
		{
            Canlib.canStatus stat;
			m_EmptyMessagesCounter = 0;
			// Join is skipped when called from the wait thread itself (for example from a
			// MessageReceivedEvent handler), since a thread joining itself would never return.
			if (m_ReadWaitThread != null && m_ReadWaitThread != Thread.CurrentThread)
			{
				m_WaitForMessageStop = true;
				m_ReadWaitThread.Join();
			}
			// Cleared after the old thread has ended so that the new thread's loop will run.
			m_WaitForMessageStop = false;

			m_SendPortId = sendPortId;

			try
			{
				// If any step fails, the handle is closed, a wait thread already started is told
				// to stop, and the exception is thrown again.
				Canlib.canInitializeLibrary();
				// canOPEN_ACCEPT_VIRTUAL lets a virtual channel be opened as well as hardware.
				m_CanHandle = Canlib.canOpenChannel(channelNumber, Canlib.canOPEN_ACCEPT_VIRTUAL);
				if (m_CanHandle < 0)
				{
					// The negative handle is itself the status, so it is cast to get the error
					// text.
					throw new CanBusWrapper_Init_Exception(GetErrorDescription((Canlib.canStatus)m_CanHandle, "canOpenChannel"));
				}

				// The enum value is the predefined bitrate constant; the remaining timing
				// arguments are passed as zeros.
				stat = Canlib.canSetBusParams(m_CanHandle, (int)eBoud, 0, 0, 0, 0, 0);
				if (stat != Canlib.canStatus.canOK)
				{
					throw new CanBusWrapper_Init_Exception(GetErrorDescription(stat, "canSetBusParams"));
				}

				stat = Canlib.canSetBusOutputControl(m_CanHandle, Canlib.canDRIVER_NORMAL);
				if (stat != Canlib.canStatus.canOK)
				{
					throw new CanBusWrapper_Init_Exception(GetErrorDescription(stat, "canSetBusOutputControl"));
				}

				//Setup main form receive event
				object readHandle = new IntPtr(-1);
				// The driver returns its OS event handle through the boxed readHandle; this event
				// is signalled when frames arrive.
				stat = Canlib.canIoCtl(m_CanHandle, Canlib.canIOCTL_GET_EVENTHANDLE, ref readHandle);

				// Wrapped as a WaitHandle so WaitAny in WaitForMessageThread can block on it.
				FenreRelCanLibWaitEvent readEvent = new FenreRelCanLibWaitEvent(readHandle);
				m_WaitHandles = new WaitHandle[] { readEvent };

				// Started before canBusOn, so the thread is already waiting when the first frames
				// arrive.
				m_ReadWaitThread = new Thread(WaitForMessageThread);
				m_ReadWaitThread.Start();

				stat = Canlib.canBusOn(m_CanHandle);
				if (stat != Canlib.canStatus.canOK)
				{
					throw new CanBusWrapper_Init_Exception(GetErrorDescription(stat, "canBusOn"));
				}
			}
			catch (Exception e)
			{
				// Stops any wait thread already started; it exits on its next wake-up, within
				// about a second.
				m_WaitForMessageStop = true;
				// Only a non-negative value is a real handle that can be closed.
				if (m_CanHandle >= 0)
					Canlib.canClose(m_CanHandle);
				throw e;
			}

		}


		// WaitHandle
		private void WaitForMessageThread()
        {
            while (!m_WaitForMessageStop)
            {
                // The 1000 ms timeout makes the loop recheck the stop flag at least once per
                // second, even with no traffic.
                int index = WaitHandle.WaitAny(m_WaitHandles, 1000, false);
                if (index == WaitHandle.WaitTimeout)
                {
                    // time out
                }
                else
                {
                    // Rechecked after a signal so that no event is raised once Close or a re-init
                    // has asked the thread to stop.
                    if (m_WaitForMessageStop)
                    {
                        return;
                    }
                    // Wait has been signaled.
                    if (MessageReceivedEvent != null)
                    {
                        MessageReceivedEvent(this, new FenreRelSimpleEventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Turns the bus off, closes the handle and unloads the library, then tells the wait thread
        /// to stop.
        /// </summary>
        public void Close()
        {
            // The library is unloaded after bus off and close on the same handle; keep this order
            // in mind when changing it.
            if (m_CanHandle >= 0)
            {
                Canlib.canStatus stat = Canlib.canBusOff(m_CanHandle);
                stat = Canlib.canClose(m_CanHandle);
                Canlib.canUnloadLibrary();
            }
            // Set even when the handle is negative, so a wait thread left from a failed init still
            // ends.
            m_WaitForMessageStop = true;
        }

        // Send message
        public void Send(byte[] byteMessage, int messageLength)
        {
            // messageLength is passed as the frame's data length, and byteMessage is the payload.
            Canlib.canStatus stat = Canlib.canWrite(m_CanHandle, m_SendPortId, byteMessage, messageLength, 0);
            if (stat != Canlib.canStatus.canOK)
            {
                // A transmit buffer overflow counts as a lost connection: HandleDisconnected
                // closes and throws Disconnected, so SendFailed is not thrown in that case.
                if ( stat == Canlib.canStatus.canERR_TXBUFOFL)
                    HandleDisconnected();
                throw new CanBusWrapper_SendFailed_Exception(GetErrorDescription(stat, "canWrite"));
            }
        }

        /// Receive message
        public Canlib.canStatus Read(ref Byte[] msg, ref int dlc)
        {
            // Reads one frame into a fresh 8-byte buffer and reports problems as a status rather
            // than an exception. The frame id, flags and timestamp are dropped.
            try
            {
                msg = new Byte[8];
                int id, flag;
                long time;

                Canlib.canStatus stat = Canlib.canStatus.canOK;

                try
                {
                    //AccessViolation happens sometimes when receiving messages (e.g. when cable not attached)
                    stat = Canlib.canRead(m_CanHandle, out id, msg, out dlc, out flag, out time);
                }
                catch (AccessViolationException)
                {
                    // Returns the same status value that the outer catch uses for any other
                    // exception.
                    return (Canlib.canStatus)(-41);
                }


                // Any non-OK status from canRead, such as an empty receive queue, goes straight
                // back to the caller.
                if (stat != Canlib.canStatus.canOK)
                {
                    if (stat == Canlib.canStatus.canERR_TXBUFOFL)
                        HandleDisconnected();
                    return stat;
                }

                //If too many empty messages are received, call exception
                if (dlc == 0)
                {
                    // Counts zero-length frames in a row; a frame with data resets it to 0.
                    m_EmptyMessagesCounter++;
                    // The check is for exactly 10, so only the tenth empty frame in a row triggers
                    // a disconnect; because the outer catch turns that exception into -41, the
                    // caller sees a status, not a Disconnected exception.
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
                // Also catches the Disconnected exception thrown by HandleDisconnected, so Read
                // itself never throws.
                return (Canlib.canStatus)(-41);
            }

            return Canlib.canStatus.canOK;

        }

        /// <summary>
        /// Closes the channel and always throws, so no code after a call to it in Send or Read
        /// runs.
        /// </summary>
        private void HandleDisconnected()
        {
            Close();

            throw new CanBusWrapper_Disconnected_Exception("");
        }
    }
}
