using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using LanleRia;
using PriveVel;


namespace BelviVo
{
    /*
    Item 582.  Error log.
    Setting a value to TIME (item 338) causes the controller to save the new value in
    permanent memory that will be retained after power down.  The value change is
    reflected in all tables changing time, but the operation does not update the time
    expression (item 338) - requesting that item would restore the old value.
    Error Log
    The controller stores the last 32 errors in permanent memory.
    ExprPurpose
    AERRLOG[index/32+1??]
    Retrieves the error code
    AERRLOG[index/32+2]
    Retrieves the elapsed time since power up on which the error occurred. Result is
    measured in seconds.
    Option
    AERRLOG[0]
    Clears the contents of the error log in permanent memory.
    Example
    Display the last errors stored
    if (AERRLOG[0] > -3)
    p current value (2)
    for index =1,64 then
    t =AERRLOG[index+1]
    if (t <> 0)
    p current value,SETTIME(t),AERRLOG[index]
    endif
    endfor
    endif
     */

    /// <summary>
    /// Query the controller for its last errors
    /// </summary>
    public class ErrorLogReader
    {
        /// <summary>
        /// One decoded log entry: the code without its axis byte, the seconds since power up, and
        /// the date derived from them.
        /// </summary>
        public class ErrorLogItem
        {
            public int ErrorCode;
            public int ErrorTimeInSec;
            public DateTime ErrorDateTime;
            public string AxisLetter;
        }

        /// <summary>
        /// The last log index read: once its reply is parsed, the log is built from the entries
        /// collected so far.
        /// </summary>
        const int MAX_ERROR_INDEX = 64;

        int m_ErrorIndex;
        FenreRelCommHandler m_CommHandler;
        int m_TimeToWaitForResponse;

        ErrorLogItem m_CurrentErrorEntry;
        ErrorLogItem m_ControllerInitTime;
        List<ErrorLogItem> m_ErrorLogEntries;

        DateTime m_TimeOfTimeRequest;
        bool m_IsTimeRequest;

        UInt64 m_CommunicatorId;
        bool m_IsClosed;

        // events
        public event SimpleEvent ErrorEvent;
        public event SimpleEvent ErrorLogReadyEvent;

        public ErrorLogReader()
        {
            m_IsClosed = false;
            FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);
        }

        /// <summary>
        /// Calling Start again resets the index and the entries. The controller time is requested
        /// first, then AErrLog[1], [2] and so on, each reply triggering the next request.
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
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "AErrLog[" + m_ErrorIndex.ToString() + "]\r", m_CommHandler, m_TimeToWaitForResponse);
            // After this, m_ErrorIndex is one past the index last sent, so a reply belongs to
            // index m_ErrorIndex - 1.
            m_ErrorIndex++;
        }

        /// <summary>
        /// Parses the text before the first '&gt;'. Text that is not an integer yields 0 rather
        /// than an error, while a reply with no '&gt;' throws.
        /// </summary>
        private int GetNumericValue(string message)
        {
            int i = message.IndexOf(">");
            if (i < 0)
            {
                throw new FormatException("Replay from controller did not contain '>'");
            }

            int retNumber;
            Int32.TryParse(message.Substring(0, i), out retNumber);

            return retNumber;
        }

        private void SendControllerTimeRequest()
        {
            if (m_IsClosed)
            {
                return;
            }

            m_ControllerInitTime = new ErrorLogItem();
            m_IsTimeRequest = true;
            m_TimeOfTimeRequest = DateTime.Now;
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ATime\r", m_CommHandler, m_TimeToWaitForResponse);
        }

        private void MessageReceived(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_IsClosed)
            {
                return;
            }

            // The first reply after Start answers ATime with the seconds since power up. It sets
            // the base date and starts the log reads.
            if (m_IsTimeRequest)
            {
                m_IsTimeRequest = false;
                m_ControllerInitTime.ErrorTimeInSec = GetNumericValue(e.Message);
                CalculateControllerInitTime();
                return;
            }

            try
            {
                // Replies to odd log indices carry an error code, and replies to even ones carry
                // the time of that code.
                if((m_ErrorIndex -  1)% 2 != 0)
                {
                    m_CurrentErrorEntry = new ErrorLogItem();
                    m_CurrentErrorEntry.ErrorCode = GetNumericValue(e.Message);

                    // get axisLetter
                    byte[] errVal = BitConverter.GetBytes(m_CurrentErrorEntry.ErrorCode);
                    byte code = System.Convert.ToByte('A');
                    // On little-endian platforms byte 3 is the most significant. 0 means no axis,
                    // 1 is 'A', 2 is 'B', so 0x02000123 gives axis B and code 291.
                    if(errVal[3] == 0)
                    {
                        m_CurrentErrorEntry.AxisLetter = "";
                    }
                    else
                    {
                        char ch = System.Convert.ToChar(code + errVal[3] - 1);
                        m_CurrentErrorEntry.AxisLetter = ch.ToString();
                    }

                    // Error code is expressed in hex, and need highest byte to determine axis
                    m_CurrentErrorEntry.ErrorCode &= 0xFFFFFF; // masking
                }
                else
                {
                    m_CurrentErrorEntry.ErrorTimeInSec = GetNumericValue(e.Message);
                    // A zero code together with a zero time marks an empty slot, so reading stops
                    // there.
                    if (m_CurrentErrorEntry.ErrorCode == 0 && m_CurrentErrorEntry.ErrorTimeInSec == 0)
                    {
                        CreateErrorLogDescription();
                        return;
                    }
                    TimeSpan errorTimeSpan = new TimeSpan(0, 0, m_CurrentErrorEntry.ErrorTimeInSec);
                    // E.g. with 3600 s of uptime read at 12:00, the base is 11:00, so an error at
                    // 600 s is dated 11:10.
                    m_CurrentErrorEntry.ErrorDateTime = m_ControllerInitTime.ErrorDateTime + errorTimeSpan;
                    m_ErrorLogEntries.Add(m_CurrentErrorEntry);
                }
            }
            catch (Exception exception)
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("提示: " + exception.Message));
                }
                // After an exception no further request is sent.
                return;
            }

            if (m_ErrorIndex > MAX_ERROR_INDEX)
            {
                CreateErrorLogDescription();
                return;
            }
            ReadNextError();
        }

        private void CalculateControllerInitTime()
        {
            DateTime now = DateTime.Now;
            TimeSpan controllerLiveTimeSpan = new TimeSpan(0, 0, m_ControllerInitTime.ErrorTimeInSec);
            m_ControllerInitTime.ErrorDateTime = now - controllerLiveTimeSpan;
            ReadNextError();
        }

        // Compare two ErrorLogItem values
        private static int CompareErrorLogEntries(ErrorLogItem item_1, ErrorLogItem item_2)
        {
            // The arguments are swapped, so the sort is descending and the newest entry comes
            // first.
            return item_2.ErrorTimeInSec.CompareTo(item_1.ErrorTimeInSec);
        }

        private void CreateErrorLogDescription()
        {
            m_ErrorLogEntries.Sort(CompareErrorLogEntries);
            string errorLogDescription = "";
            errorLogDescription += "Time\t\t\tCode(Axis)\tDescription\r\n";
            errorLogDescription += new string('-', 68) + "\r\n";
            if (m_ErrorLogEntries.Count == 0)
            {
                errorLogDescription += "Controller Error Log is empty";
            }
            // en-US keeps month names in English whatever the user's locale.
            IFormatProvider provider = new CultureInfo("en-US", true);
            foreach (ErrorLogItem item in m_ErrorLogEntries)
            {
                errorLogDescription += item.ErrorDateTime.ToString("dd MMMM  HH:mm:ss", provider) + "\t" + item.ErrorCode.ToString();
                if (item.AxisLetter != "")
                {
                    errorLogDescription += "(" + item.AxisLetter + ")";
                }
                errorLogDescription += "\t\t" + FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(item.ErrorCode) + "\r\n";
            }
            if (ErrorLogReadyEvent != null)
            {
                ErrorLogReadyEvent(this, new FenreRelSimpleEventArgs(errorLogDescription));
            }
        }

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    MessageReceived(sender, new FenreRelSimpleEventArgs(e.MessageFromController));
                    break;
                case CommunicatorEventArgs.EventType.Timeout:
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs("Timeout"));
                    }
                    break;
            }
        }

        /// <summary>
        /// Later replies are ignored, but the instance stays registered with the communicator.
        /// </summary>
        public void Close()
        {
            m_IsClosed = true;
        }
    }
}
