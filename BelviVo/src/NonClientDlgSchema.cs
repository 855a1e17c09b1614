/*
 * Recognizes decrypted dlg text whose first non-blank line carries the schema header, parses it,
 * and turns its RW records into axis-A set commands. SplitLines feeds IsNonClientHeader and Parse.
 * Parse only collects header values and entries into a ParsedFile. BuildDownloadCommands then
 * checks that file against a loaded NonClientParameterProfile before it returns any command. Every
 * rejection is a NonClientDlg_Rejected_Exception, so a caller gets either the whole command list
 * or none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo
{
    /// <summary>
    /// NonClient 模式DLG的文本编解码公共逻辑（表头版本2）。
    /// UI层只负责扫描目录、调用本类解析、弹出文件选择框和提示，不包含编解码细节。
    /// </summary>
    public static class NonClientDlgSchema
    {
        /// <summary>
        /// These prefixes must equal the lines that NonClientUploadSession.BuildFileText writes,
        /// because Parse matches them from the first character of each line.
        /// </summary>
        public const string SchemaHeaderPrefix = "// ETUNER_DLG_SCHEMA=";
        public const string SupportedSchemaVersion = "2";

        public const string ProfileHeaderPrefix = "// PROFILE=";
        public const string CapturedAtHeaderPrefix = "// CAPTURED_AT=";
        public const string AxisHeaderPrefix = "// AXIS=";
        public const string ExpectedRwHeaderPrefix = "// EXPECTED_RW=";
        public const string ExpectedObsHeaderPrefix = "// EXPECTED_OBS=";
        public const string RwEntryPrefix = "// RW ";
        public const string RwErrorEntryPrefix = "// RW_ERROR ";
        public const string ObsEntryPrefix = "// OBS ";
        public const string ObsErrorEntryPrefix = "// OBS_ERROR ";
        public const string MotorOnEndPrefix = "// MOTOR_ON_END=";
        public const string RwStatusPrefix = "// RW_STATUS=";
        public const string ObsStatusPrefix = "// OBS_STATUS=";
        public const string CaptureStatusPrefix = "// CAPTURE_STATUS=";

        public const string StatusComplete = "COMPLETE";
        public const string StatusPartial = "PARTIAL";
        public const string StatusCanceled = "CANCELED";
        public const string StatusRwCompleteObsPartial = "RW_COMPLETE_OBS_PARTIAL";
        public const string StatusNotRead = "NOT_READ";

        /// <summary>
        /// 识别一份已解密的DLG文本是否为NonClient模式稿：
        /// 第一个非空白行（忽略空格和制表符）必须以表头版本前缀开头。
        /// </summary>
        public static bool IsNonClientHeader(IList<string> lines)
        {
            foreach (string rawLine in lines)
            {
                // Spaces and tabs are removed from both the line and the prefix, so "  //
                // ETUNER_DLG_SCHEMA=2" still matches. An empty list, or one with only blank lines,
                // gives false.
                string line = StripWhitespace(rawLine);
                if (line == "") continue;
                return line.StartsWith(StripWhitespace(SchemaHeaderPrefix));
            }
            return false;
        }

        /// <summary>
        /// 解析已经解密后的DLG文本。只做结构识别，不判断具体参数的物理含义。
        /// </summary>
        public static ParsedFile Parse(IList<string> lines)
        {
            ParsedFile file = new ParsedFile();
            foreach (string rawLine in lines)
            {
                // Trailing CR and LF are cut and blank lines are skipped. A header line that
                // appears twice keeps its last value. Lines matching no prefix, such as
                // CAPTURED_AT or MOTOR_ON_END, are ignored.
                string line = rawLine == null ? "" : rawLine.TrimEnd('\r', '\n');
                if (line.Trim() == "") continue;

                if (line.StartsWith(SchemaHeaderPrefix))
                {
                    file.SchemaVersion = line.Substring(SchemaHeaderPrefix.Length).Trim();
                }
                else if (line.StartsWith(ProfileHeaderPrefix))
                {
                    file.Profile = line.Substring(ProfileHeaderPrefix.Length).Trim();
                }
                else if (line.StartsWith(AxisHeaderPrefix))
                {
                    file.Axis = line.Substring(AxisHeaderPrefix.Length).Trim();
                }
                else if (line.StartsWith(RwStatusPrefix))
                {
                    file.RwStatus = line.Substring(RwStatusPrefix.Length).Trim();
                }
                else if (line.StartsWith(RwErrorEntryPrefix))
                {
                    // Error lines are only counted and never reach RwEntries, so
                    // BuildDownloadCommands treats a failed RW parameter as missing from the
                    // count.
                    file.RwErrorCount++;
                }
                else if (line.StartsWith(ObsErrorEntryPrefix))
                {
                    file.ObsErrorCount++;
                }
                else if (line.StartsWith(RwEntryPrefix))
                {
                    // "// RW AKp=454" becomes the pair (AKp, 454). A malformed record throws here,
                    // so Parse itself can reject a file.
                    file.RwEntries.Add(ParseAssignment(line.Substring(RwEntryPrefix.Length)));
                }
                else if (line.StartsWith(ObsEntryPrefix))
                {
                    file.ObsEntryCount++;
                }
            }
            return file;
        }

        private static KeyValuePair<string, string> ParseAssignment(string text)
        {
            int sep = text.IndexOf('=');
            // sep <= 0 covers both a missing '=' (-1) and an empty name. sep at the last index
            // means nothing follows '='. Both parts are trimmed, so "AKp = 454" gives the same
            // pair.
            if (sep <= 0 || sep == text.Length - 1)
            {
                throw new NonClientDlg_Rejected_Exception("Invalid RW record: " + text);
            }
            string name = text.Substring(0, sep).Trim();
            string value = text.Substring(sep + 1).Trim();
            return new KeyValuePair<string, string>(name, value);
        }

        /// <summary>
        /// 校验并生成待发送的设置指令列表（纯逻辑，不发任何串口）。
        /// 任何一条在本地参数范围里不是可写参数的记录，都会使整份文件不能恢复。
        /// <para>
        /// 返回的列表里每一项都是完整的待发送指令文本: "A参数名=数值"(例如 "AKp=454")。
        /// EncType 取值为3时写成 AEncType=03。
        /// </para>
        /// </summary>
        public static List<string> BuildDownloadCommands(ParsedFile file, NonClientParameterProfile localProfile)
        {
            // Checks stop at the first failure, in this order: schema 2, this profile id, axis A,
            // RW_STATUS COMPLETE, then an RW count equal to the profile's ReadWrite count. A
            // capture with any failed or unread RW parameter is therefore never restored.
            if (file.SchemaVersion != SupportedSchemaVersion)
            {
                throw new NonClientDlg_Rejected_Exception("Unknown dlg schema: " + file.SchemaVersion);
            }
            if (file.Profile != NonClientParameterProfile.ProfileId)
            {
                throw new NonClientDlg_Rejected_Exception("Unknown dlg profile: " + file.Profile);
            }
            if (file.Axis != "A")
            {
                throw new NonClientDlg_Rejected_Exception("Unsupported axis: " + file.Axis);
            }
            if (file.RwStatus != StatusComplete)
            {
                throw new NonClientDlg_Rejected_Exception("RW_STATUS is not COMPLETE, restore is not allowed");
            }
            if (file.RwEntries.Count != localProfile.ReadWriteParameters.Count)
            {
                throw new NonClientDlg_Rejected_Exception(
                    "RW entry count mismatch: expected " + localProfile.ReadWriteParameters.Count
                    + ", found " + file.RwEntries.Count);
            }

            // Names compare case-insensitively, like the profile's sets. With equal counts, no
            // repeats and every name found in the profile, the file's RW names are exactly the
            // profile's ReadWrite list, in any order.
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            List<string> commands = new List<string>();
            foreach (KeyValuePair<string, string> entry in file.RwEntries)
            {
                string paramName = entry.Key;
                // The name needs an upper-case 'A' and at least one more character. Dropping the
                // 'A' gives the name the profile lists, e.g. AKp[1] becomes Kp[1].
                if (paramName.Length < 2 || paramName[0] != 'A')
                {
                    throw new NonClientDlg_Rejected_Exception("RW record without axis prefix: " + paramName);
                }
                string baseName = paramName.Substring(1);
                if (!seen.Add(baseName))
                {
                    throw new NonClientDlg_Rejected_Exception("Duplicated RW record: " + baseName);
                }
                if (!localProfile.IsReadWrite(baseName))
                {
                    throw new NonClientDlg_Rejected_Exception(
                        "Parameter is not ReadWrite in local profile: " + baseName);
                }
                int value;
                // The command is rebuilt from the parsed int, so "+007" is sent as AKp=7. Commands
                // keep the file's order and the file's spelling of the name.
                if (!int.TryParse(entry.Value, out value))
                {
                    throw new NonClientDlg_Rejected_Exception(
                        "Invalid RW value: " + baseName + "=" + entry.Value);
                }
                // Only EncType equal to 3 gets the two-digit form; other EncType values use the
                // plain integer.
                if (string.Equals(baseName, "EncType", StringComparison.OrdinalIgnoreCase) && value == 3)
                {
                    commands.Add("AEncType=03");
                }
                else
                {
                    commands.Add(paramName + "=" + value);
                }
            }
            return commands;
        }

        /// <summary>
        /// 把一段（可能含回车换行的）文本拆成逐行列表，内部先把 CRLF 归一化为换行。
        /// </summary>
        public static List<string> SplitLines(string text)
        {
            List<string> lines = new List<string>();
            if (text == null) return lines;
            // A lone CR stays in its line and is cut later by Parse. Text ending in a newline
            // gives a last empty element, and empty text gives one empty line; Parse skips both.
            lines.AddRange(text.Replace("\r\n", "\n").Split('\n'));
            return lines;
        }

        private static string StripWhitespace(string line)
        {
            if (line == null) return "";
            return line.Replace(" ", "").Replace("\t", "");
        }

        public class NonClientDlg_Rejected_Exception : Exception
        {
            public NonClientDlg_Rejected_Exception(string message) : base(message) { }
        }

        public class ParsedFile
        {
            /// <summary>
            /// A missing header leaves "" here, which fails the matching check in
            /// BuildDownloadCommands.
            /// </summary>
            public string SchemaVersion = "";
            public string Profile = "";
            public string Axis = "";
            public string RwStatus = "";
            public int ObsEntryCount;
            public int RwErrorCount;
            public int ObsErrorCount;
            public List<KeyValuePair<string, string>> RwEntries = new List<KeyValuePair<string, string>>();
        }
    }
}
