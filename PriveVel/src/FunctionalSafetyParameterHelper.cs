/*
 * Turns the caller's SafeParamEdge slot list into text commands of the form
 * "SafeParamEdge[n]=value", and also checks and checksums that list. Every method takes a list
 * indexed by slot number: slots 1..30 hold editable values, 31 holds the CRC over them and 32 is
 * the commit trigger. A commit as these helpers lay it out writes slots 1..30, then sends the
 * trigger message, then compares a 33-slot readback against the sent values with
 * MatchesCommittedReadback. The class holds no state, so keeping that order is up to the caller.
 * Position limits in slots 6..8 can be mirrored to the main-function parameters, and each slot has
 * a Chinese and an English unit label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PriveVel
{
    // ===========================================================================
    // 安全参数 SafeParamEdge[0..32]:
    //   [0]      占位
    //   [1..30]  可编辑安全参数
    //   [31]     CRC32(覆盖 [1..30])
    //   [32]     提交触发
    // ===========================================================================
    public static class FunctionalSafetyParameterHelper
    {
        // 1..30 是安全参数(其中 6/7/8 = MaxPosErr/FwdPLim/RevPLim 与主功能同步),
        // 31 是 CRC 不要写,32 是提交触发。
        public const string SafeParamEdgeMnemonic = "SafeParamEdge";
        /// <summary>
        /// Slot 0 is never written, because the name builders start at FirstEditableIndex, yet
        /// GetSafeParamEdgeCommandName and GetSafeParamEdgeUnit still accept 0.
        /// </summary>
        public const int PlaceholderIndex         = 0;
        public const int FirstEditableIndex       = 1;
        public const int LastEditableIndex        = 30;
        public const int CrcIndex                 = 31;
        /// <summary>
        /// Equals LastEditableIndex - FirstEditableIndex + 1, while TotalParameterCount counts
        /// slots 0..32, so a full readback must have 33 entries.
        /// </summary>
        public const int EditableParameterCount   = 30;
        public const int DisplayParameterCount    = 32;
        public const int TotalParameterCount      = 33;
        // 主功能/安全功能同步的位置相关索引。
        public const int MaxPosErrSourceIndex     = 6;
        public const int FwdPLimSourceIndex       = 7;
        public const int RevPLimSourceIndex       = 8;
        // Idx32 = SafeParamEdge[32] 提交触发。
        public const int CommitIndex              = 32;
        public const int CrcCoverageFirstIndex    = 1;
        public const int CrcCoverageLastIndex     = 30;
        /// <summary>
        /// Used together with Polynomial in ComputeCrc32; changing either one changes every
        /// expected CRC, so readbacks compared by MatchesCommittedReadback would stop matching.
        /// </summary>
        private const uint InitialCrc             = 0xFFFFFFFFu; // CRC-32 IEEE 802.3(标准初值)
        private const uint Polynomial             = 0x04C11DB7u; // CRC-32 IEEE 802.3(标准多项式)
        /// <summary>
        /// Written as signed decimal by BuildCommitTriggerMessage; unchecked lets the uint hex
        /// literal be cast to int.
        /// </summary>
        public const int CommitMagic              = unchecked((int)0x5afe0001);

        // vChannelScaleQ16:无符号 Q16 比例(0x10000 = 1.0×),SafeParamEdge[25] 缺省写 0x10000。
        public const int ChannelScaleQ16Index     = 25;
        /// <summary>
        /// In Q16, 0x10000 represents 1.0, so 0x18000 would mean 1.5; slot 25 is also in
        /// SanityCheckedIndexes, so 0 is rejected there.
        /// </summary>
        public const int ChannelScaleQ16Default   = 0x00010000;

        // InfoMoniTwo[49] = 提交结果:0 无结果 / +1 接受 / -1 拒绝。
        public const string CommitResultMnemonic = "InfoMoniTwo";
        public const int CommitResultIndex        = 49;
        public const int CommitResultNone         = 0;
        public const int CommitResultOk           = +1;
        public const int CommitResultReject       = -1;

        /// <summary>
        /// Gives "InfoMoniTwo[49]", the name to read for the commit result.
        /// </summary>
        public static string GetCommitResultCommandName()
        {
            return CommitResultMnemonic + "[" + CommitResultIndex.ToString(CultureInfo.InvariantCulture) + "]";
        }

        // 合理性检查:1/3/4/5/6/25 编辑槽必须 > 0。
        public static readonly int[] SanityCheckedIndexes = new int[] { 1, 3, 4, 5, 6, 25 };

        /// <summary>
        /// Walks the slots in the order 1, 3, 4, 5, 6, 25 and returns false at the first value that
        /// is 0 or negative, reporting that slot; with slots 3 and 25 both at 0, failedIndex is 3.
        /// On success failedIndex stays -1. A null list or one with fewer than 31 values throws
        /// instead of returning false.
        /// </summary>
        public static bool TryValidateSanity(IList<int> safeParamEdgeValues, out int failedIndex)
        {
            failedIndex = -1;
            // Slots 0..30 must exist; slot 25 is the highest one checked.
            EnsureValueCount(safeParamEdgeValues, CrcIndex);
            for (int i = 0; i < SanityCheckedIndexes.Length; i++)
            {
                int idx = SanityCheckedIndexes[i];
                if (idx >= safeParamEdgeValues.Count || safeParamEdgeValues[idx] <= 0)
                {
                    failedIndex = idx;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Produces exactly 30 messages, "SafeParamEdge[1]=..." through "SafeParamEdge[30]=...", in
        /// slot order. Slots 31 and 32 are never written here, so the CRC is not sent and the
        /// commit needs a separate trigger.
        /// </summary>
        public static List<string> BuildThresholdWriteMessages(IList<int> safeParamEdgeValues)
        {
            EnsureValueCount(safeParamEdgeValues, CrcIndex);

            List<string> messages = new List<string>();
            for (int index = FirstEditableIndex; index <= LastEditableIndex; index++)
            {
                // Invariant culture keeps a value such as -1500 as "-1500", with no
                // locale-specific group separators or minus sign.
                messages.Add(
                    GetSafeParamEdgeCommandName(index) + "=" +
                    safeParamEdgeValues[index].ToString(CultureInfo.InvariantCulture));
            }
            return messages;
        }

        /// <summary>
        /// Names for slots 1..30 only, matching the messages from BuildThresholdWriteMessages.
        /// </summary>
        public static List<string> BuildThresholdCommandNames()
        {
            return BuildSafeParamEdgeCommandNames(LastEditableIndex);
        }

        /// <summary>
        /// Yields "SafeParamEdge[32]=" followed by CommitMagic in signed decimal, meant to be sent
        /// after the 30 value writes.
        /// </summary>
        public static string BuildCommitTriggerMessage()
        {
            return GetSafeParamEdgeCommandName(CommitIndex) + "=" +
                CommitMagic.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 算出提交后应得的 SafeParamEdge[31]:只取 [1..30],其余槽按 0 计。
        /// </summary>
        public static int ComputeExpectedCrcAfterCommit(IList<int> safeParamEdgeValues)
        {
            // Copies only slots 1..30 into a fresh 33-slot array, so whatever the caller holds in
            // slots 0, 31 or 32 cannot affect the result. The CRC comes back as a signed int so it
            // compares directly with an int readback list.
            EnsureValueCount(safeParamEdgeValues, CrcIndex);
            int[] padded = new int[TotalParameterCount];
            for (int index = FirstEditableIndex; index <= LastEditableIndex; index++) padded[index] = safeParamEdgeValues[index];
            return ComputeCrc32AsInt32(padded);
        }

        /// <summary>
        /// 1..30 槽的 CRC32(初值 0xFFFFFFFF,多项式 0x04C11DB7,高位先移,无末尾异或)。
        /// </summary>
        public static uint ComputeCrc32(IList<int> safeParamEdgeValues)
        {
            // Shifts MSB-first from a register seeded with all ones, but feeds each 32-bit value
            // low byte first: for 0x11223344 the bytes go in as 0x44, 0x33, 0x22, 0x11. With no
            // bit reflection and no final XOR, results differ from the reflected CRC-32 used by
            // zip.
            EnsureValueCount(safeParamEdgeValues, CrcIndex);

            uint crc = InitialCrc;
            for (int idx = FirstEditableIndex; idx <= LastEditableIndex; idx++)
            {
                // 每个值按字节 LSB-first 送入
                uint v = unchecked((uint)safeParamEdgeValues[idx]);
                for (int byteOffset = 0; byteOffset < 4; byteOffset++)
                {
                    byte b = (byte)((v >> (8 * byteOffset)) & 0xFF);
                    // Each byte is XORed into the top eight bits of the register, then eight
                    // shifts process it from its most significant bit down.
                    crc ^= ((uint)b) << 24;
                    for (int bit = 0; bit < 8; bit++)
                    {
                        // When the bit about to leave is 1, the polynomial is XORed in after the
                        // shift; unchecked lets the top bit drop without an overflow exception in
                        // checked builds.
                        if ((crc & 0x80000000u) != 0u)
                        {
                            crc = unchecked((crc << 1) ^ Polynomial);
                        }
                        else
                        {
                            crc = unchecked(crc << 1);
                        }
                    }
                }
            }

            return crc;
        }

        public static int ComputeCrc32AsInt32(IList<int> safeParamEdgeValues)
        {
            // Reinterprets the bit pattern, so a CRC of 0xFFFFFFFF becomes -1, matching how slot
            // 31 is held in int lists.
            return unchecked((int)ComputeCrc32(safeParamEdgeValues));
        }

        /// <summary>
        /// Names for slots 1..32, including the CRC and commit slots, giving 32 names.
        /// </summary>
        public static List<string> BuildSafeParamEdgeCommandNames()
        {
            return BuildSafeParamEdgeCommandNames(CommitIndex);
        }

        public static List<string> BuildSafeParamEdgeCommandNames(int maxIndex)
        {
            // maxIndex must be 1..32; 0 is refused because the list always starts at slot 1, and
            // 33 or above is past the array.
            if (maxIndex < FirstEditableIndex || maxIndex >= TotalParameterCount)
            {
                throw new ArgumentOutOfRangeException("maxIndex");
            }

            List<string> names = new List<string>();
            for (int index = FirstEditableIndex; index <= maxIndex; index++)
            {
                names.Add(GetSafeParamEdgeCommandName(index));
            }
            return names;
        }

        /// <summary>
        /// Copies slots 6, 7 and 8 to the main-function parameters MaxPosErr, FwdPLim and RevPLim,
        /// in that order, so both sides use the same position limits; no SafeParamEdge slot is
        /// written.
        /// </summary>
        public static List<string> BuildSynchronizedPositionWriteMessages(IList<int> safeParamEdgeValues)
        {
            EnsureValueCount(safeParamEdgeValues, CrcIndex);

            List<string> messages = new List<string>();
            messages.Add("MaxPosErr=" + safeParamEdgeValues[MaxPosErrSourceIndex].ToString(CultureInfo.InvariantCulture));
            messages.Add("FwdPLim=" + safeParamEdgeValues[FwdPLimSourceIndex].ToString(CultureInfo.InvariantCulture));
            messages.Add("RevPLim=" + safeParamEdgeValues[RevPLimSourceIndex].ToString(CultureInfo.InvariantCulture));
            return messages;
        }

        /// <summary>
        /// Accepts 0..32 and returns a name such as "SafeParamEdge[6]"; any other index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetSafeParamEdgeCommandName(int index)
        {
            if (index < PlaceholderIndex || index >= TotalParameterCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return SafeParamEdgeMnemonic + "[" + index.ToString(CultureInfo.InvariantCulture) + "]";
        }

        // 安全参数单位,按下标 [0..32] 排列。
        private static readonly string[] SafeParamEdgeUnitsZh = new string[] {
            "",
            "cnt/s",       // [1]
            "cnt/s",       // [2]
            "mN·m",        // [3]
            "mN·m",        // [4]
            "‰",           // [5]
            "cnt",         // [6]
            "cnt",         // [7]
            "cnt",         // [8]
            "mV",          // [9]
            "mV",          // [10]
            "mV",          // [11]
            "mV",          // [12]
            "mV",          // [13]
            "mV",          // [14]
            "mA",          // [15]
            "mA",          // [16]
            "mA",          // [17]
            "cnt",         // [18]
            "cnt",         // [19]
            "无",          // [20]
            "mA",          // [21]
            "‰额定电流",   // [22]
            "mN·m",        // [23]
            "cnt/s",       // [24]
            "1/65536",     // [25]
            "无",          // [26]
            "无",          // [27]
            "无",          // [28]
            "无",          // [29]
            "无",          // [30]
            "无",          // [31]
            "无",          // [32]
        };
        /// <summary>
        /// Both unit tables must keep 33 entries in slot order, because GetSafeParamEdgeUnit
        /// indexes them directly with the range-checked slot; slot 0 has an empty label.
        /// </summary>
        private static readonly string[] SafeParamEdgeUnitsEn = new string[] {
            "",
            "cnt/s",       // [1]
            "cnt/s",       // [2]
            "mN·m",        // [3]
            "mN·m",        // [4]
            "‰",           // [5]
            "cnt",         // [6]
            "cnt",         // [7]
            "cnt",         // [8]
            "mV",          // [9]
            "mV",          // [10]
            "mV",          // [11]
            "mV",          // [12]
            "mV",          // [13]
            "mV",          // [14]
            "mA",          // [15]
            "mA",          // [16]
            "mA",          // [17]
            "cnt",         // [18]
            "cnt",         // [19]
            "none",        // [20]
            "mA",          // [21]
            "‰ rated I",   // [22]
            "mN·m",        // [23]
            "cnt/s",       // [24]
            "1/65536",     // [25]
            "none",        // [26]
            "none",        // [27]
            "none",        // [28]
            "none",        // [29]
            "none",        // [30]
            "none",        // [31]
            "none",        // [32]
        };

        /// <summary>
        /// Picks the English or the Chinese table; for slot 25 both give "1/65536", the Q16 step.
        /// </summary>
        public static string GetSafeParamEdgeUnit(int index, bool isEnglish)
        {
            if (index < PlaceholderIndex || index >= TotalParameterCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return isEnglish
                ? SafeParamEdgeUnitsEn[index]
                : SafeParamEdgeUnitsZh[index];
        }

        /// <summary>
        /// Checks a 33-slot readback against the sent values: slots 1..30 must match exactly, slot
        /// 31 must equal the CRC recomputed from expected, and slot 32 must read 0. The first
        /// mismatch in that order sets failedIndex; -1 means success, or a list that is null or
        /// shorter than 33.
        /// </summary>
        public static bool MatchesCommittedReadback(IList<int> expected, IList<int> actual, out int failedIndex)
        {
            failedIndex = -1;

            // Unlike the other methods, bad input here gives false instead of an exception, with
            // failedIndex left at -1.
            if (expected == null || actual == null ||
                expected.Count < TotalParameterCount ||
                actual.Count < TotalParameterCount)
            {
                return false;
            }

            for (int index = FirstEditableIndex; index <= LastEditableIndex; index++)
            {
                if (expected[index] != actual[index])
                {
                    failedIndex = index;
                    return false;
                }
            }

            // The CRC is recomputed from expected, not from actual, so this passes only when the
            // drive's stored checksum matches the values that were meant to be committed.
            if (actual[CrcIndex] != ComputeExpectedCrcAfterCommit(expected))
            {
                failedIndex = CrcIndex;
                return false;
            }

            // A nonzero value left in the commit slot fails the check.
            if (actual[CommitIndex] != 0)
            {
                failedIndex = CommitIndex;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentException for fewer than minimumCount
        /// values. Callers pass CrcIndex, so 31 values (slots 0..30) are enough even though slot 31
        /// is absent.
        /// </summary>
        private static void EnsureValueCount(IList<int> safeParamEdgeValues, int minimumCount)
        {
            if (safeParamEdgeValues == null)
            {
                throw new ArgumentNullException("safeParamEdgeValues");
            }

            if (safeParamEdgeValues.Count < minimumCount)
            {
                throw new ArgumentException(
                    "safeParamEdgeValues must contain at least " + minimumCount.ToString(CultureInfo.InvariantCulture) + " values.",
                    "safeParamEdgeValues");
            }
        }
    }
}
