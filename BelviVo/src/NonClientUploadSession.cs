/*
 * Drives one capture of the NonClient parameters as a request/response sequence and does no I/O
 * itself. The caller sends CurrentCommand, reports the answer through OnResponse or the outcome
 * through OnTimeout or OnCancel, and repeats until IsFinished. The phase moves from a starting
 * MotorOn query, through each ReadWrite name and then each ObserveOnly name, to a closing MotorOn
 * query. m_Index points at the current entry. BuildFileText turns the per-entry results into the
 * schema-2 dlg text that NonClientDlgSchema.Parse reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelviVo
{
    /// <summary>
    /// NonClient 专用的捕获单元：先查询MotorOn，再逐个请求RW与OBS参数，最后再次查询MotorOn，
    /// 每个参数单独一次请求响应。
    /// </summary>
    public class NonClientUploadSession
    {
        private enum Phase
        {
            MotorOnStart,
            ReadWrite,
            ObserveOnly,
            MotorOnEnd,
            Done
        }

        private enum EntryState
        {
            Pending,
            Success,
            Error,
            NotRead
        }

        /// <summary>
        /// Holds one parameter's result. Depending on State, Text holds the normalized integer, an
        /// error token, INVALID or NOT_READ.
        /// </summary>
        private class Entry
        {
            public string Name;
            public EntryState State = EntryState.Pending;
            public string Text = "";
        }

        private readonly char m_AxisLetter;
        private readonly List<Entry> m_RwEntries;
        private readonly List<Entry> m_ObsEntries;
        private Phase m_Phase;
        private int m_Index;
        private bool m_Canceled;
        /// <summary>
        /// Set when the session stops in the MotorOnStart phase, before any parameter is requested;
        /// AbortReason then says why.
        /// </summary>
        private bool m_AbortedBeforeCapture;
        private string m_AbortReason = "";
        private string m_MotorOnStartText = "NOT_READ";
        /// <summary>
        /// Stays NOT_READ when the closing MotorOn query is never answered.
        /// </summary>
        private string m_MotorOnEndText = "NOT_READ";

        public NonClientUploadSession(NonClientParameterProfile profile, char axisLetter)
        {
            m_AxisLetter = axisLetter;
            m_RwEntries = new List<Entry>();
            foreach (string name in profile.ReadWriteParameters)
            {
                m_RwEntries.Add(new Entry {Name = name});
            }
            m_ObsEntries = new List<Entry>();
            foreach (string name in profile.ObserveOnlyParameters)
            {
                m_ObsEntries.Add(new Entry {Name = name});
            }
            m_Phase = Phase.MotorOnStart;
            m_Index = 0;
        }

        public bool IsFinished { get { return m_Phase == Phase.Done; } }
        public bool IsAbortedBeforeCapture { get { return m_AbortedBeforeCapture; } }
        public string AbortReason { get { return m_AbortReason; } }

        /// <summary>本次包含 MotorOn开始 + 所有RW + 所有OBS + MotorOn结束 的指令总数。</summary>
        public int TotalCommandCount { get { return m_RwEntries.Count + m_ObsEntries.Count + 2; } }

        public int RwTotalCount { get { return m_RwEntries.Count; } }
        public int ObsTotalCount { get { return m_ObsEntries.Count; } }

        public int RwSuccessCount { get { return CountSuccess(m_RwEntries); } }
        public int ObsSuccessCount { get { return CountSuccess(m_ObsEntries); } }

        /// <summary>
        /// A list is COMPLETE only when every entry succeeded. One error, INVALID or NOT_READ makes
        /// it PARTIAL.
        /// </summary>
        public string RwStatus { get { return RwSuccessCount == m_RwEntries.Count ? "COMPLETE" : "PARTIAL"; } }
        public string ObsStatus { get { return ObsSuccessCount == m_ObsEntries.Count ? "COMPLETE" : "PARTIAL"; } }

        public string CaptureStatus
        {
            get
            {
                // Cancellation takes precedence over the counts. Otherwise, if all RW entries
                // succeeded and one OBS entry returned ERR, the result is RW_COMPLETE_OBS_PARTIAL;
                // any RW failure gives PARTIAL whatever OBS did.
                if (m_Canceled) return "CANCELED";
                bool rwComplete = RwStatus == "COMPLETE";
                bool obsComplete = ObsStatus == "COMPLETE";
                if (rwComplete && obsComplete) return "COMPLETE";
                if (rwComplete) return "RW_COMPLETE_OBS_PARTIAL";
                return "PARTIAL";
            }
        }

        /// <summary>当前阶段应发送的指令文本；结束后为 null。</summary>
        public string CurrentCommand
        {
            get
            {
                switch (m_Phase)
                {
                    case Phase.MotorOnStart:
                    case Phase.MotorOnEnd:
                        // Every command is the axis letter plus the name, e.g. axis A and entry
                        // Kp[1] give AKp[1]. Both MotorOn phases send the same query.
                        return m_AxisLetter + "MotorOn";
                    case Phase.ReadWrite:
                        return m_AxisLetter + m_RwEntries[m_Index].Name;
                    case Phase.ObserveOnly:
                        return m_AxisLetter + m_ObsEntries[m_Index].Name;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// 处理当前指令的响应文本（已去掉尾部空白），并推进到下一阶段。
        /// </summary>
        public void OnResponse(string trimmedMessage)
        {
            // A response received in the Done phase matches no case and is ignored.
            switch (m_Phase)
            {
                case Phase.MotorOnStart:
                    // The start response does not call Advance; it either opens the ReadWrite
                    // phase at index 0 or ends the session.
                    HandleMotorOnStartResponse(trimmedMessage);
                    break;
                case Phase.ReadWrite:
                    HandleEntryResponse(m_RwEntries[m_Index], trimmedMessage);
                    Advance();
                    break;
                case Phase.ObserveOnly:
                    HandleEntryResponse(m_ObsEntries[m_Index], trimmedMessage);
                    Advance();
                    break;
                case Phase.MotorOnEnd:
                    m_MotorOnEndText = ToRecordText(trimmedMessage);
                    m_Phase = Phase.Done;
                    break;
            }
        }

        public void OnTimeout()
        {
            // A timeout on the first MotorOn query aborts before capture and leaves every entry
            // Pending. A later timeout marks everything unanswered as NOT_READ, including the
            // entry being waited on, and skips the closing MotorOn query.
            if (m_Phase == Phase.MotorOnStart)
            {
                m_AbortedBeforeCapture = true;
                m_AbortReason = "MotorOn query timeout";
                m_Phase = Phase.Done;
                return;
            }
            if (m_Phase == Phase.Done) return;
            MarkRemainingNotRead();
            m_Phase = Phase.Done;
        }

        public void OnCancel()
        {
            // The canceled flag is set before the phase checks, so CaptureStatus reports CANCELED
            // from here on.
            m_Canceled = true;
            if (m_Phase == Phase.MotorOnStart)
            {
                m_AbortedBeforeCapture = true;
                m_AbortReason = "Canceled by user";
                m_Phase = Phase.Done;
                return;
            }
            if (m_Phase == Phase.Done) return;
            MarkRemainingNotRead();
            m_Phase = Phase.Done;
        }

        private void HandleMotorOnStartResponse(string trimmedMessage)
        {
            int value;
            // Only an integer equal to 0 lets capture start, so "0" and "00" pass. "1", "" or text
            // abort, with the response recorded as a token, e.g. MotorOn=1 or MotorOn=ERR.
            if (int.TryParse(trimmedMessage, out value) && value == 0)
            {
                m_MotorOnStartText = "0";
                m_Phase = Phase.ReadWrite;
                m_Index = 0;
                return;
            }
            m_AbortedBeforeCapture = true;
            m_AbortReason = "MotorOn=" + ToRecordText(trimmedMessage);
            m_Phase = Phase.Done;
        }

        /// <summary>
        /// RW/OBS 单参数响应判定：
        /// 响应中任意位置出现"ERR"（不区分大小写）即为错误；否则必须是整数，不是整数记为 INVALID。
        /// </summary>
        private void HandleEntryResponse(Entry entry, string trimmedMessage)
        {
            // ERR is checked before the integer parse, so "ERROR 5" becomes an error with token
            // ERROR_5. An integer such as "+12" is stored as 12, and anything else as INVALID.
            if (trimmedMessage.ToUpper().Contains("ERR"))
            {
                entry.State = EntryState.Error;
                entry.Text = ToErrorToken(trimmedMessage);
                return;
            }
            int value;
            if (int.TryParse(trimmedMessage, out value))
            {
                entry.State = EntryState.Success;
                entry.Text = value.ToString();
                return;
            }
            entry.State = EntryState.Error;
            entry.Text = "INVALID";
        }

        private void Advance()
        {
            // Both checks run in sequence, so finishing the last ReadWrite entry moves to
            // ObserveOnly and, if that list were empty, straight on to MotorOnEnd.
            m_Index++;
            if (m_Phase == Phase.ReadWrite && m_Index >= m_RwEntries.Count)
            {
                m_Phase = Phase.ObserveOnly;
                m_Index = 0;
            }
            if (m_Phase == Phase.ObserveOnly && m_Index >= m_ObsEntries.Count)
            {
                m_Phase = Phase.MotorOnEnd;
                m_Index = 0;
            }
        }

        /// <summary>取消/超时中止时，仍未响应的条目写 NOT_READ。</summary>
        private void MarkRemainingNotRead()
        {
            foreach (Entry entry in m_RwEntries)
            {
                // Only Pending entries change; results already received are kept.
                if (entry.State == EntryState.Pending)
                {
                    entry.State = EntryState.NotRead;
                    entry.Text = "NOT_READ";
                }
            }
            foreach (Entry entry in m_ObsEntries)
            {
                if (entry.State == EntryState.Pending)
                {
                    entry.State = EntryState.NotRead;
                    entry.Text = "NOT_READ";
                }
            }
        }

        /// <summary>
        /// Writes the header lines, a blank line, the RW block, the OBS block and the closing
        /// status lines, each ending in CRLF. A successful RW entry is written as "// RW AKp=454".
        /// BuildDownloadCommands can restore it only when RW_STATUS is COMPLETE.
        /// </summary>
        public string BuildFileText(string capturedAtIso)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("// ETUNER_DLG_SCHEMA=").Append(NonClientDlgSchema.SupportedSchemaVersion).Append("\r\n");
            builder.Append("// PROFILE=").Append(NonClientParameterProfile.ProfileId).Append("\r\n");
            builder.Append("// CAPTURED_AT=").Append(capturedAtIso).Append("\r\n");
            builder.Append("// AXIS=").Append(m_AxisLetter).Append("\r\n");
            builder.Append("// EXPECTED_RW=").Append(m_RwEntries.Count).Append("\r\n");
            builder.Append("// EXPECTED_OBS=").Append(m_ObsEntries.Count).Append("\r\n");
            builder.Append("\r\n");

            AppendEntries(builder, m_RwEntries, NonClientDlgSchema.RwEntryPrefix, NonClientDlgSchema.RwErrorEntryPrefix);
            builder.Append("\r\n");
            AppendEntries(builder, m_ObsEntries, NonClientDlgSchema.ObsEntryPrefix, NonClientDlgSchema.ObsErrorEntryPrefix);
            builder.Append("\r\n");

            builder.Append("// MOTOR_ON_END=").Append(m_MotorOnEndText).Append("\r\n");
            builder.Append("// RW_STATUS=").Append(RwStatus).Append("\r\n");
            builder.Append("// OBS_STATUS=").Append(ObsStatus).Append("\r\n");
            builder.Append("// CAPTURE_STATUS=").Append(CaptureStatus).Append("\r\n");
            return builder.ToString();
        }

        private void AppendEntries(StringBuilder builder, List<Entry> entries, string successPrefix, string errorPrefix)
        {
            foreach (Entry entry in entries)
            {
                // Any entry that did not succeed, whether Error, NotRead or still Pending, is
                // written under the error prefix, so Parse counts it but never restores it.
                if (entry.State == EntryState.Success)
                {
                    builder.Append(successPrefix);
                }
                else
                {
                    builder.Append(errorPrefix);
                }
                builder.Append(m_AxisLetter).Append(entry.Name).Append("=");
                // Entries are still Pending after an abort at the first MotorOn query, because
                // MarkRemainingNotRead is not called then. Their Text is empty, so NOT_READ is
                // written instead.
                if (entry.State == EntryState.Pending)
                {
                    builder.Append("NOT_READ");
                }
                else
                {
                    builder.Append(entry.Text);
                }
                builder.Append("\r\n");
            }
        }

        private static int CountSuccess(List<Entry> entries)
        {
            int success = 0;
            foreach (Entry entry in entries)
            {
                if (entry.State == EntryState.Success) success++;
            }
            return success;
        }

        /// <summary>
        /// 把响应裁成只含ASCII字母和数字的短Token，其余字符一律当作分隔替换成单个下划线，
        /// 首尾下划线去掉；结果为空时返回"ERR"。
        /// </summary>
        private static string ToErrorToken(string message)
        {
            // Letters and digits are copied, and each run of other characters becomes one
            // underscore, none while the builder is empty. "ERR: bad value!" gives ERR_bad_value
            // once the trailing underscore is trimmed. Non-ASCII letters count as separators.
            StringBuilder builder = new StringBuilder();
            foreach (char ch in message)
            {
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                {
                    builder.Append(ch);
                }
                else if (builder.Length > 0 && builder[builder.Length - 1] != '_')
                {
                    builder.Append('_');
                }
            }
            string token = builder.ToString().Trim('_');
            return token == "" ? "ERR" : token;
        }

        /// <summary>MotorOn响应记录：整数原样写，非数值映射成Token，避免记录里夹入换行或非ASCII字符。</summary>
        private static string ToRecordText(string message)
        {
            int value;
            // An integer is written in normal form, so "007" becomes 7; anything else goes through
            // ToErrorToken.
            return int.TryParse(message, out value) ? value.ToString() : ToErrorToken(message);
        }
    }
}
