/*
 * Reads a servo controller's error log over the shared communication singleton and publishes it as
 * one formatted text table. Start first asks for the controller's running time in seconds, then
 * works out the wall-clock moment the controller started from the current time. After that it
 * requests the log slots one at a time, and each reply triggers the next request. Odd slots carry
 * an error code and even slots carry the error's time in seconds. Reading stops at an all-zero
 * entry, after the last slot, or on the first reply that fails to parse. The collected entries are
 * sorted newest first and sent through ErrorLogReadyEvent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using LanleRia;
using PriveVel;

namespace BelviVo
{
    public class ErrorLogReader
    {
        /// <summary>
        /// One log entry, filled from two replies: the code reply sets the code and axis, and the
        /// time reply sets the seconds and the derived date.
        /// </summary>
        public class ErrorLogItem
        {
            public int ErrorCode;
            public int ErrorTimeInSec;
            public DateTime ErrorDateTime;
            public string AxisLetter;
        };

        public event SimpleEvent ErrorEvent;
        public event SimpleEvent ErrorLogReadyEvent;

        /// <summary>
        /// Highest slot requested; with two slots per entry the log holds at most 32 entries.
        /// </summary>
        private const int MAX_ERROR_INDEX = 64;

        /// <summary>
        /// The slot to request next. It is incremented right after each send, so when a reply
        /// arrives it is one past the slot being answered.
        /// </summary>
        private int m_ErrorIndex;
        private FenreRelCommHandler m_CommHandler;
        /// <summary>
        /// Time to wait in [msec] for responses from servo. 0 for waiting forever
        /// </summary>
        private int m_TimeToWaitForResponse;
        /// <summary>
        /// The error entry currently being read
        /// Need it because error entry is composed from 2 messages from controller
        /// </summary>
        private ErrorLogItem m_CurrentErrorEntry;
        /// <summary>
        /// The error entries already read
        /// </summary>
        private List<ErrorLogItem> m_ErrorLogEntries;
        /// <summary>
        /// DateTime in PC when the time request from controller was sent
        /// </summary>
        private DateTime m_TimeOfTimeRequest;

        private ulong m_CommunicatorId;

        /// <summary>
        /// Holds the controller's elapsed seconds and the derived start moment that every entry's
        /// seconds are added to.
        /// </summary>
        private ErrorLogItem m_ControllerInitTime = null;

        /// <summary>
        /// Set only while the "ATime" reply is pending, so the next reply is read as the running
        /// time rather than as a log slot.
        /// </summary>
        private bool m_IsTimeRequest = false;

        private bool m_IsClosed;

        public ErrorLogReader()
        {
            m_IsClosed = false;
            // Replies and timeouts arrive through FenreRelCommunicatorEvent under this id.
            FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);
        }

        /// <summary>
        /// Resets the slot counter and entry list, so the reader can be started again; the log
        /// requests begin once the time reply has arrived.
        /// </summary>
        public void Start(FenreRelCommHandler commHandler, int timeToWaitForResponse)
        {
            m_ErrorIndex = 1;
            m_CommHandler = commHandler;
            m_TimeToWaitForResponse = timeToWaitForResponse;
            m_ErrorLogEntries = new List<ErrorLogItem>();
            SendControllerTimeRequest();
        }

        private void ReadNextError()
        {
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId,
                                                            "AErrLog[" + m_ErrorIndex.ToString() + "]" + "\r",
                                                            m_CommHandler,
                                                            m_TimeToWaitForResponse);
            m_ErrorIndex++;
        }

        /// <summary>
        /// Make number from string that the controller sends.
        /// e.g. if  message is 234455>, then number 234455 is returned
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private int GetNumericValue(string message)
        {
            // Only the text before the first '>' is used. If that text is not an integer, TryParse
            // leaves val at 0, and the method returns 0 without throwing.
            int ind = message.IndexOf(">");
            if (ind < 0)
            {
                throw new FormatException("Replay from controller did not contain '>'");
            }

            string str = message.Substring(0, ind);

            int val;
            int.TryParse(str, out val);

            return val;
        }

        private void SendControllerTimeRequest()
        {
            if (m_IsClosed)
            {
                return;
            }

            m_ControllerInitTime = new ErrorLogItem();
            m_IsTimeRequest = true;
            m_TimeOfTimeRequest = DateTime.Now; // Save time of request to the controller
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ATime" + "\r", m_CommHandler, m_TimeToWaitForResponse);
        }

        private void MessageReceived(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_IsClosed)
            {
                return;
            }


            if (m_IsTimeRequest)
            {
                m_IsTimeRequest = false;
                // This path is outside the try below, so a reply without '>' throws out of this
                // handler instead of raising ErrorEvent.
                m_ControllerInitTime.ErrorTimeInSec = GetNumericValue(e.Message);
                CalculateControllerInitTime();
            }
            else
            {
                // Building one error entry may take two reads, some error entries are composed from 2 messages
                try
                {
                    // Example: slot 1 was requested, so m_ErrorIndex is 2 and offset is 1, which
                    // is odd, so the reply is a code; the reply to slot 2 gives offset 2, which is
                    // even, so it is a time.
                    int offset = m_ErrorIndex - 1;
                    if (offset % 2 != 0)
                    {
                        m_CurrentErrorEntry = new ErrorLogItem();
                        m_CurrentErrorEntry.ErrorCode = GetNumericValue(e.Message);
                        // On a little-endian machine, index 3 is the top byte of the code and
                        // names the axis: 0 means no axis, 1 gives 'A', 2 gives 'B'. For example,
                        // 0x02001234 gives axis B and code 0x1234.
                        byte[] codeBytes = BitConverter.GetBytes(m_CurrentErrorEntry.ErrorCode);
                        byte byte4 = codeBytes[3];
                        byte A = Convert.ToByte('A');
                        if (byte4 == 0)
                        {
                            m_CurrentErrorEntry.AxisLetter = "";
                        }
                        else
                        {
                            char cha = Convert.ToChar(A + (byte4 - 1));
                            m_CurrentErrorEntry.AxisLetter = cha.ToString();
                        }
                        // Drops the axis byte, so the stored code has only its low 24 bits.
                        m_CurrentErrorEntry.ErrorCode = m_CurrentErrorEntry.ErrorCode & 0xFFFFFF;
                    }
                    else
                    {
                        m_CurrentErrorEntry.ErrorTimeInSec = GetNumericValue(e.Message);
                        // A code of 0 with a time of 0 marks the end of the log, so reading stops
                        // there.
                        if ((m_CurrentErrorEntry.ErrorCode == 0) && (m_CurrentErrorEntry.ErrorTimeInSec == 0))
                        {
                            CreateErrorLogDescription();
                            return;
                        }
                        // The entry's time is a count of seconds since the controller started, so
                        // adding it to the derived start gives a wall-clock time.
                        TimeSpan errorTimeInSpan = new TimeSpan(0, 0, m_CurrentErrorEntry.ErrorTimeInSec);
                        m_CurrentErrorEntry.ErrorDateTime = m_ControllerInitTime.ErrorDateTime + errorTimeInSpan;
                        m_ErrorLogEntries.Add(m_CurrentErrorEntry);
                    }
                }
                catch (Exception err)
                {
                    // Any parse failure ends the reading here: no further slot is requested and
                    // ErrorLogReadyEvent is not raised.
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs("提示: " + err.Message));
                    }
                    return;
                }

                // The reply to the last slot ends the reading.
                if (m_ErrorIndex > MAX_ERROR_INDEX)
                    CreateErrorLogDescription();
                else
                    ReadNextError();
            }
        }

        private void CalculateControllerInitTime()
        {
            DateTime timeNow = DateTime.Now;
            TimeSpan controllerSumTime = new TimeSpan(0, 0, m_ControllerInitTime.ErrorTimeInSec);
            // Example: if the controller reports 3600 s, it started one hour before this reply was
            // handled; the send time and any link delay are not taken into account.
            m_ControllerInitTime.ErrorDateTime = timeNow - controllerSumTime;
            ReadNextError();
        }

        private static int CompareErrorLogEntries(ErrorLogItem item_1, ErrorLogItem item_2)
        {
            // Arguments are swapped, so the sort is descending and the newest error comes first.
            return item_2.ErrorTimeInSec.CompareTo(item_1.ErrorTimeInSec);
        }

        private void CreateErrorLogDescription()
        {
            m_ErrorLogEntries.Sort(CompareErrorLogEntries);

            string errDescr = "";
            errDescr += "Time\t\t\tCode(Axis)\tDescription\r\n";
            errDescr += new string('-', 68) + "\r\n";


            if (m_ErrorLogEntries.Count == 0)
            {
                errDescr += "Controller Error Log is empty";
            }

            // The fixed en-US culture keeps month names the same whatever the PC's culture is.
            IFormatProvider provider = new CultureInfo("en-US", true);


            foreach (ErrorLogItem item in m_ErrorLogEntries)
            {
                errDescr += item.ErrorDateTime.ToString("dd MMMM  HH:mm:ss", provider) + "\t" + item.ErrorCode;
                // Entries without an axis byte get an empty string, so they print the code alone
                // without brackets.
                if (item.AxisLetter != "")
                {
                    errDescr += "(" + item.AxisLetter + ")";
                }
                errDescr += "\t\t" + FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(item.ErrorCode) + "\r\n";
            }

            
            if (ErrorLogReadyEvent != null)
            {
                ErrorLogReadyEvent(this, new FenreRelSimpleEventArgs(errDescr));
            }
        }

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.RECEIVED_MESSAGE:
                    MessageReceived(sender, new FenreRelSimpleEventArgs(e.MessageFromController));
                    break;              
                // A timeout only reports the error; no further slot is requested, so the log is
                // never published.
                case CommunicatorEventArgs.EventType.TIMEOUT:
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs("Timeout"));
                    }
                    break;
            }
        }

        public void Close()
        {
            // From now on replies are ignored and no time request is sent; the registration with
            // the communication singleton stays in place.
            m_IsClosed = true;
        }
    }
}
