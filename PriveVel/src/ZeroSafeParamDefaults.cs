/*
 * Builds default values for SafeParamEdge slots 1..30 from an XML rule table and live drive
 * readings. Load opens the file with DTDs prohibited and passes it to Parse, which throws
 * InvalidDataException unless every slot 1..30 has exactly one valid rule and the positivity-gated
 * slots can be positive. RequiredParams lists the drive parameters the rules depend on. Compute
 * reads each of them once through the caller's read callback, applies the rules and runs the same
 * sanity check the commit path uses; ComputeForReset adds a readback of the current slots. After
 * loading, failures come back through SafeParamDefaultsResult with Chinese and English text rather
 * than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace PriveVel
{
    /// <summary>
    /// SafeParamEdge[1..30] 默认值的取值规则，由外置 XML 表给出。
    /// </summary>
    public enum SafeParamDefaultRule
    {
        /// <summary>
        /// A fixed number taken from the Value attribute.
        /// </summary>
        Value = 0,
        /// <summary>
        /// A live parameter times Multiplier, or Fallback when that parameter reads 1 or less.
        /// </summary>
        RatedTorqueMultiple = 1,
        /// <summary>
        /// The live parameter's value, used unchanged.
        /// </summary>
        CopyParam = 2
    }
    public sealed class SafeParamDefaultEntry
    {
        /// <summary>
        /// Always 1..30 after Parse.
        /// </summary>
        public int Index;
        public SafeParamDefaultRule Rule;
        public long Value;       // Rule=Value
        public string Param;     // Rule=RatedTorqueMultiple / CopyParam , 例 "MaxTrqCmd"
        public long Multiplier;  // Rule=RatedTorqueMultiple
        /// <summary>
        /// Parse checks this value for gated slots, because the source path (a source above 1 and a
        /// Multiplier of at least 1) yields a positive product unless it overflows.
        /// </summary>
        public long Fallback;    // Rule=RatedTorqueMultiple , 来源参数没读到时用
        public string Macro;     // 原始 C 宏字面量 , 只展示
    }
    public sealed class SafeParamDefaultsResult
    {
        /// <summary>
        /// 33 slots indexed by slot number, with 0, 31 and 32 left at 0; null whenever the result
        /// failed.
        /// </summary>
        public int[] Values;           // [1..30] 已算好的合规默认值
        /// <summary>
        /// Set only by ComputeForReset, and only on success.
        /// </summary>
        public int[] CurrentValues;    // 复位前设备内存中的 SafeParamEdge[1..30]
        public string Error;           // 中文原因
        public string ErrorEn;         // 英文原因
        public bool RatedTorqueFallbackUsed;   // 有槽用了 Fallback
        /// <summary>
        /// Every failure nulls Values through Fail, so a non-null Values with a null Error means
        /// every step passed.
        /// </summary>
        public bool Succeeded { get { return Values != null && Error == null; } }
        /// <summary>
        /// Case-insensitive, so an entry naming "maxtrqcmd" finds a value stored under "MaxTrqCmd";
        /// keeps what was read even when the result fails.
        /// </summary>
        public readonly Dictionary<string, long> LiveParams = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
    }

    public sealed class SafeParamEdgeDefaults
    {
        public const string FileName = "CyleZoSafeParamDefaults.xml";

        public static string DefaultPath
        {
            // Resolves to a CyleZoDriver folder under the application base directory.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver", FileName); }
        }

        /// <summary>
        /// Has 31 elements so the slot number is the array index; element 0 stays null.
        /// </summary>
        private readonly SafeParamDefaultEntry[] m_Entries = new SafeParamDefaultEntry[31];
        /// <summary>
        /// Taken from the root's Firmware and Date attributes; empty when they are absent.
        /// </summary>
        public string Firmware { get; private set; }
        public string Date { get; private set; }

        public SafeParamDefaultEntry Entry(int index)
        {
            if (index < 1 || index > 30) throw new ArgumentOutOfRangeException("index");
            return m_Entries[index];  // 一定非空: Parse() 已强制 1..30 全
        }

        public static SafeParamEdgeDefaults Load(string path)
        {
            // A missing file is reported as InvalidDataException, the same type Parse uses for bad
            // content.
            if (!File.Exists(path))
            {
                throw new InvalidDataException(
                    "找不到安全参数默认值表：" + path);
            }
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are rejected outright, and with no resolver no external resource is fetched
            // while reading.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                return Parse(XDocument.Load(reader));
            }
        }

        public static SafeParamEdgeDefaults Parse(XDocument doc)
        {
            XElement root = doc.Root;
            // Only the local name is compared, so a namespaced root element with that name is
            // accepted.
            if (root == null || root.Name.LocalName != "SafeParamEdgeDefaults")
            {
                throw new InvalidDataException("安全参数默认值表的根节点应为 SafeParamEdgeDefaults。");
            }

            SafeParamEdgeDefaults table = new SafeParamEdgeDefaults();
            table.Firmware = (string)root.Attribute("Firmware") ?? "";
            table.Date = (string)root.Attribute("Date") ?? "";
            string _text;

            foreach (XElement p in root.Elements("Param"))
            {
                SafeParamDefaultEntry entry = new SafeParamDefaultEntry();
                // Parsed as a long across the full int range, so any integer reaches the range
                // message below rather than a generic parse error.
                entry.Index = (int)RequireInt(p, "Index", int.MinValue, int.MaxValue);
                // 范围: 1..30。31 = CRC32,32 = 提交触发,不归这张表管。
                if (entry.Index < 1 || entry.Index > 30)
                {
                    throw new InvalidDataException(
                        "安全参数默认值表：Index=" + entry.Index + " 超出 [1..30]（[31] CRC 和 [32] 提交槽不归本表管）。");
                }
                // A second Param element for a slot that is already filled is an error; it does
                // not override the first.
                if (table.m_Entries[entry.Index] != null)
                {
                    throw new InvalidDataException(
                        "安全参数默认值表：Index=" + entry.Index + " 重复。");
                }

                _text = (string)p.Attribute("Rule") ?? "";
                SafeParamDefaultRule rule;
                // TryParse is case-sensitive here and also accepts numeric text such as "2";
                // IsDefined then rejects numbers with no named rule, such as "7".
                if (!Enum.TryParse(_text, false, out rule) || !Enum.IsDefined(typeof(SafeParamDefaultRule), rule))
                {
                    throw new InvalidDataException(
                        "安全参数默认值表：Index=" + entry.Index + " 的 Rule=\"" + _text + "\" 不认识。");
                }
                entry.Rule = rule;
                // Kept for display only; no computation reads it.
                entry.Macro = (string)p.Attribute("Macro") ?? "";

                switch (entry.Rule)
                {
                    case SafeParamDefaultRule.Value:
                        entry.Value = RequireInt(p, "Value", int.MinValue, int.MaxValue);
                        break;
                    case SafeParamDefaultRule.RatedTorqueMultiple:
                        entry.Param = RequireParam(p, entry.Index);
                        // Multiplier must be at least 1, so a zero or negative multiplier is
                        // rejected at load time.
                        entry.Multiplier = RequireInt(p, "Multiplier", 1, int.MaxValue);
                        entry.Fallback = RequireInt(p, "Fallback", int.MinValue, int.MaxValue);
                        break;
                    case SafeParamDefaultRule.CopyParam:
                        entry.Param = RequireParam(p, entry.Index);
                        break;
                }
                table.m_Entries[entry.Index] = entry;
            }

            // Collects every unfilled slot before throwing, so the message lists them all, for
            // example "缺 [3,17]".
            List<string> missing = new List<string>();
            for (int i = 1; i <= 30; i++)
            {
                if (table.m_Entries[i] == null) missing.Add(i.ToString(CultureInfo.InvariantCulture));
            }
            if (missing.Count > 0)
            {
                throw new InvalidDataException("安全参数默认值表要写全 [1..30]，缺 [" + string.Join(",", missing.ToArray()) + "]。");
            }

            // 合理性检查（与 FunctionalSafetyParameterHelper.SanityCheckedIndexes 对齐）：
            // 这些槽必须>0，不然固件拒绝提交。
            int[] gated = FunctionalSafetyParameterHelper.SanityCheckedIndexes;
            for (int i = 0; i < gated.Length; i++)
            {
                int k = gated[i];
                SafeParamDefaultEntry ge = table.m_Entries[k];
                // Value rules are checked by their value and RatedTorqueMultiple rules by
                // Fallback. CopyParam yields 1 here, which always passes, leaving its live value
                // to TryValidateSanity in Compute.
                long resolved = ge.Rule == SafeParamDefaultRule.Value ? ge.Value
                    : ge.Rule == SafeParamDefaultRule.RatedTorqueMultiple ? ge.Fallback
                    : 1;
                if (resolved <= 0)
                {
                    throw new InvalidDataException(
                        "安全参数默认值表：[" + k + "] 必须大于 0（固件合理性检查会拒绝）。");
                }
            }
            return table;
        }

        /// <summary>把算默认值要用到的参数名列出来（读设备时用）。</summary>
        public List<string> RequiredParams()
        {
            // Distinct Param names in slot order, compared case-insensitively so the first
            // spelling wins; Value rules have no Param and are skipped.
            List<string> names = new List<string>();
            for (int index = 1; index <= 30; index++)
            {
                string p = m_Entries[index].Param;
                if (string.IsNullOrEmpty(p)) continue;
                if (!names.Exists(delegate(string n) { return string.Equals(n, p, StringComparison.OrdinalIgnoreCase); }))
                {
                    names.Add(p);
                }
            }
            return names;
        }

        /// <summary>
        /// 按表算出 SafeParamEdge[1..30] 的合规默认值。
        /// 读不到参数、或算出来不合理，返回失败原因。
        /// </summary>
        public SafeParamDefaultsResult Compute(Func<string, long?> read, Func<string> lastError)
        {
            // Every required parameter is read before any slot is computed, so one failed read
            // stops the whole computation with no partial Values.
            SafeParamDefaultsResult result = new SafeParamDefaultsResult();
            List<string> names = RequiredParams();

            foreach (string name in names)
            {
                long? value = read(name);
                if (value == null)
                {
                    // The lastError callback is optional; when it returns non-empty text, that
                    // text is trimmed and appended to both messages.
                    string _detail = lastError == null ? null : lastError();
                    return Fail(result,
                        "读取 " + name + " 失败" + (string.IsNullOrEmpty(_detail) ? "" : "：" + _detail.Trim()) + "。"
                        + "它决定部分默认值，读不到就不能重置。",
                        "Reading " + name + " failed" + (string.IsNullOrEmpty(_detail) ? "" : ": " + _detail.Trim()) + ". "
                        + "Some defaults depend on it, so the reset was not done.");
                }
                result.LiveParams[name] = value.Value;
            }

            // Has 33 slots so the array can go straight to TryValidateSanity and the
            // FunctionalSafetyParameterHelper builders, which index by slot number.
            int[] values = new int[33];
            for (int index = 1; index <= 30; index++)
            {
                SafeParamDefaultEntry entry = m_Entries[index];
                long computed;
                switch (entry.Rule)
                {
                    case SafeParamDefaultRule.RatedTorqueMultiple:
                        long source = result.LiveParams[entry.Param];
                        // A source of 3000 with Multiplier 3 gives 9000; a source of 0, 1 or a
                        // negative number gives Fallback and sets RatedTorqueFallbackUsed.
                        if (source > 1)
                        {
                            computed = source * entry.Multiplier;
                        }
                        else
                        {
                            computed = entry.Fallback;
                            result.RatedTorqueFallbackUsed = true;
                        }
                        break;
                    case SafeParamDefaultRule.CopyParam:
                        computed = result.LiveParams[entry.Param];
                        break;
                    default:
                        computed = entry.Value;
                        break;
                }

                // Rules compute in long, so a product such as 2,000,000,000 × 2 is caught here
                // instead of wrapping in the int array.
                if (computed < int.MinValue || computed > int.MaxValue)
                {
                    return Fail(result,
                        "SafeParamEdge[" + index + "] 算出来是 " + computed + "，超出 32 位整数范围。",
                        "SafeParamEdge[" + index + "] computes to " + computed + ", outside the 32-bit range.");
                }
                values[index] = (int)computed;
            }

            int failedIndex;
            // Catches non-positive gated slots that come from live values, such as a CopyParam
            // source reading 0, which Parse could not check.
            if (!FunctionalSafetyParameterHelper.TryValidateSanity(values, out failedIndex))
            {
                SafeParamDefaultEntry entry = m_Entries[failedIndex];
                // When the failing slot was derived from a parameter, the message names that
                // parameter and the value read for it.
                string _from = string.IsNullOrEmpty(entry.Param) ? ""
                    : "（取自 " + entry.Param + " = " + result.LiveParams[entry.Param] + "）";
                string _fromEn = string.IsNullOrEmpty(entry.Param) ? ""
                    : " (taken from " + entry.Param + " = " + result.LiveParams[entry.Param] + ")";
                return Fail(result,
                    "默认值 SafeParamEdge[" + failedIndex + "] = " + values[failedIndex] + _from + " 不大于 0，固件会拒绝提交。"
                    + "请先把该参数设成正确的值再重置。",
                    "Default SafeParamEdge[" + failedIndex + "] = " + values[failedIndex] + _fromEn + " is not greater than 0 and the firmware would reject it. "
                    + "Set that parameter correctly first.");
            }

            result.Values = values;
            return result;
        }

        /// <summary>
        /// 复位专用的默认值计算:除了 Compute() 已经做的一切,
        /// 还把设备里每个 SafeParamEdge[1..30] 的当前值回读到 CurrentValues。
        /// 回读失败或当前值超出 32 位整数范围 → 拒绝复位。
        /// </summary>
        public SafeParamDefaultsResult ComputeForReset(Func<string, long?> read, Func<string> lastError)
        {
            // Defaults are computed first; a failure there is returned before any SafeParamEdge
            // slot is read.
            SafeParamDefaultsResult result = Compute(read, lastError);
            if (!result.Succeeded)
            {
                return result;
            }

            int[] current = new int[33];
            for (int index = 1; index <= 30; index++)
            {
                // Reads go through the same callback, with names such as "SafeParamEdge[7]".
                string name = FunctionalSafetyParameterHelper.GetSafeParamEdgeCommandName(index);
                long? value = read(name);
                if (value == null)
                {
                    string _d = lastError == null ? null : lastError();
                    // Fail nulls Values, so the defaults computed above are discarded and
                    // Succeeded becomes false.
                    return Fail(result,
                        "读取当前安全参数 " + name + " 失败" +
                        (string.IsNullOrEmpty(_d) ? "" : "：" + _d.Trim()) +
                        "，无法确认设备实际值，未执行重置。",
                        "Reading the current safety parameter " + name + " failed" +
                        (string.IsNullOrEmpty(_d) ? "" : ": " + _d.Trim()) +
                        ". The drive values could not be confirmed; the reset was not done.");
                }
                // The callback returns long, so values that do not fit an int slot are refused
                // rather than truncated.
                if (value.Value < int.MinValue || value.Value > int.MaxValue)
                {
                    return Fail(result,
                        "当前安全参数 " + name + " 超出 32 位整数范围，未执行重置。",
                        "The current safety parameter " + name + " is outside the 32-bit range; the reset was not done.");
                }
                current[index] = (int)value.Value;
            }

            // Set only after all 30 slots were read; slots 0, 31 and 32 stay 0.
            result.CurrentValues = current;
            return result;
        }

        /// <summary>
        /// Clears Values so Succeeded reports false; LiveParams and RatedTorqueFallbackUsed keep
        /// what was gathered so far.
        /// </summary>
        private static SafeParamDefaultsResult Fail(SafeParamDefaultsResult result, string zh, string en)
        {
            result.Values = null;
            result.Error = zh;
            result.ErrorEn = en;
            return result;
        }

        /// <summary>
        /// Trims the attribute and parses it as a signed integer in invariant culture. A missing
        /// attribute, non-integer text or a value outside min..max throws, naming the raw Index
        /// attribute, or "?" if that is missing too.
        /// </summary>
        private static long RequireInt(XElement p, string name, long min, long max)
        {
            string _s = (string)p.Attribute(name);
            long v;
            if (_s == null || !long.TryParse(_s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v)
                || v < min || v > max)
            {
                throw new InvalidDataException(
                    "安全参数默认值表：Index=" + ((string)p.Attribute("Index") ?? "?") +
                    " 的 " + name + "=\"" + _s + "\" 不是合法整数。");
            }
            return v;
        }

        /// <summary>
        /// A missing or empty Param attribute throws; otherwise the trimmed name is returned.
        /// </summary>
        private static string RequireParam(XElement p, int index)
        {
            string _s = (string)p.Attribute("Param");
            if (string.IsNullOrEmpty(_s))
            {
                throw new InvalidDataException("安全参数默认值表：Index=" + index + " 缺 Param。");
            }
            return _s.Trim();
        }
    }
}
