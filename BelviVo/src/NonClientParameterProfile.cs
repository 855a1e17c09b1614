/*
 * Loads the NonClient parameter list from an XML profile and holds it as two disjoint name lists,
 * ReadWrite and ObserveOnly. Load checks the root element, its Id and its SchemaVersion. It then
 * reads exactly one ReadWrite and one ObserveOnly category through ReadCategory, which expands
 * ParameterRange elements into indexed names. Both categories share one seen-name set, so no name
 * appears twice anywhere. Instances come only from Load and expose their lists read-only.
 * ValidateAgainstCommandTable is a separate step in which the caller supplies its own
 * command-table lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BelviVo
{
    /// <summary>
    /// NonClient 专用参数范围配置（XML），区分可写回(ReadWrite)与仅观测(ObserveOnly)两类参数。
    /// </summary>
    public class NonClientParameterProfile
    {
        public const string ProfileId = "NonClient_Parameters";
        public const int SupportedSchemaVersion = 1;

        /// <summary>
        /// A name is a letter followed by letters or digits, with an optional bracketed index of 1
        /// or more and no leading zero. Kp and Kp[12] match; Kp[0], Kp[01] and 1Kp do not.
        /// </summary>
        private static readonly Regex s_NameRegex = new Regex(
            @"^[A-Za-z][A-Za-z0-9]*(\[[1-9][0-9]*\])?$",
            RegexOptions.Compiled);

        /// <summary>
        /// The lists keep XML order for capture and counting. The sets use case-insensitive
        /// comparison, and IsReadWrite and IsObserveOnly look names up through them.
        /// </summary>
        private readonly List<string> m_ReadWrite;
        private readonly List<string> m_ObserveOnly;
        private readonly HashSet<string> m_ReadWriteSet;
        private readonly HashSet<string> m_ObserveOnlySet;

        private NonClientParameterProfile(List<string> readWrite, List<string> observeOnly)
        {
            m_ReadWrite = readWrite;
            m_ObserveOnly = observeOnly;
            m_ReadWriteSet = new HashSet<string>(readWrite, StringComparer.OrdinalIgnoreCase);
            m_ObserveOnlySet = new HashSet<string>(observeOnly, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Callers get read-only views over the same lists, so they cannot change the profile.
        /// </summary>
        public IList<string> ReadWriteParameters { get { return m_ReadWrite.AsReadOnly(); } }
        public IList<string> ObserveOnlyParameters { get { return m_ObserveOnly.AsReadOnly(); } }

        public bool IsReadWrite(string parameterName) { return m_ReadWriteSet.Contains(parameterName); }
        public bool IsObserveOnly(string parameterName) { return m_ObserveOnlySet.Contains(parameterName); }

        /// <summary>
        /// The path is resolved relative to the application's base directory, not the current
        /// working directory.
        /// </summary>
        public static string GetDefaultFilePath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                @"CyleZoDriver\configFile\eRobs\Parameter_upload_configuration_file\NonClient_Parameters.xml");
        }

        /// <summary>读取并校验 XML；任何不满足要求的情形都拒绝。</summary>
        /// <param name="filePath">配置XML绝对路径</param>
        /// <returns>只读参数范围集合</returns>
        /// <exception cref="NonClientProfile_Invalid_Exception">配置不存在/Schema错误/名称重复或非法/范围描述矛盾</exception>
        public static NonClientParameterProfile Load(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new NonClientProfile_Invalid_Exception("NonClient_Parameters.xml not found: " + filePath);
            }
            XDocument document;
            try
            {
                // Only XML parse errors become NonClientProfile_Invalid_Exception; other
                // exceptions from XDocument.Load are not caught here.
                document = XDocument.Load(filePath);
            }
            catch (System.Xml.XmlException ex)
            {
                throw new NonClientProfile_Invalid_Exception("NonClient_Parameters.xml is not valid XML: " + ex.Message);
            }

            XElement root = document.Root;
            if (root == null || root.Name.LocalName != "ParameterProfile")
            {
                throw new NonClientProfile_Invalid_Exception("Root element must be ParameterProfile");
            }
            XAttribute idAttribute = root.Attribute("Id");
            if (idAttribute == null || idAttribute.Value != ProfileId)
            {
                throw new NonClientProfile_Invalid_Exception("Profile Id must be " + ProfileId);
            }
            XAttribute schemaAttribute = root.Attribute("SchemaVersion");
            int schemaVersion;
            if (schemaAttribute == null || !int.TryParse(schemaAttribute.Value, out schemaVersion)
                || schemaVersion != SupportedSchemaVersion)
            {
                throw new NonClientProfile_Invalid_Exception("Unsupported profile SchemaVersion, expected " + SupportedSchemaVersion);
            }

            XElement readWriteElement = null;
            XElement observeOnlyElement = null;
            // Any child other than the first ReadWrite and the first ObserveOnly is rejected, so a
            // second ReadWrite or an unknown element fails the load. The order of the two
            // categories does not matter.
            foreach (XElement categoryElement in root.Elements())
            {
                if (categoryElement.Name.LocalName == "ReadWrite" && readWriteElement == null)
                {
                    readWriteElement = categoryElement;
                }
                else if (categoryElement.Name.LocalName == "ObserveOnly" && observeOnlyElement == null)
                {
                    observeOnlyElement = categoryElement;
                }
                else
                {
                    throw new NonClientProfile_Invalid_Exception(
                        "Only one ReadWrite and one ObserveOnly category are allowed, found: " + categoryElement.Name.LocalName);
                }
            }
            if (readWriteElement == null || observeOnlyElement == null)
            {
                throw new NonClientProfile_Invalid_Exception("Both ReadWrite and ObserveOnly categories are required");
            }

            // One seen-name set is shared by both calls, so a name listed under ReadWrite and
            // again under ObserveOnly, in any casing, counts as a duplicate.
            HashSet<string> seenNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            List<string> readWrite = ReadCategory(readWriteElement, seenNames);
            List<string> observeOnly = ReadCategory(observeOnlyElement, seenNames);
            // Requiring a non-empty ReadWrite list keeps index 0 valid when NonClientUploadSession
            // enters its ReadWrite phase.
            if (readWrite.Count == 0 || observeOnly.Count == 0)
            {
                throw new NonClientProfile_Invalid_Exception("Categories must not be empty");
            }
            return new NonClientParameterProfile(readWrite, observeOnly);
        }

        private static List<string> ReadCategory(XElement categoryElement, HashSet<string> seenNames)
        {
            List<string> parameters = new List<string>();
            foreach (XElement entry in categoryElement.Elements())
            {
                if (entry.Name.LocalName == "Parameter")
                {
                    string name = ReadValidName(entry, seenNames);
                    parameters.Add(name);
                }
                else if (entry.Name.LocalName == "ParameterRange")
                {
                    // The range's own Name is validated but not registered, because only the
                    // expanded names become parameters. For example, Kp with FromIndex 1 and
                    // ToIndex 3 adds Kp[1], Kp[2] and Kp[3]. A separate Parameter named Kp[2]
                    // would then be a duplicate.
                    string name = ReadValidName(entry, null);
                    if (name.IndexOf('[') >= 0)
                    {
                        throw new NonClientProfile_Invalid_Exception("ParameterRange Name must not contain an index: " + name);
                    }
                    int fromIndex = ReadRangeIndex(entry, "FromIndex");
                    int toIndex = ReadRangeIndex(entry, "ToIndex");
                    // FromIndex must be at least 1, and ToIndex may equal it to give a single
                    // element.
                    if (fromIndex < 1 || toIndex < fromIndex)
                    {
                        throw new NonClientProfile_Invalid_Exception("Invalid ParameterRange for " + name);
                    }
                    for (int index = fromIndex; index <= toIndex; index++)
                    {
                        string expanded = name + "[" + index + "]";
                        AddUnique(seenNames, expanded);
                        parameters.Add(expanded);
                    }
                }
                else
                {
                    throw new NonClientProfile_Invalid_Exception("Unknown element in category: " + entry.Name.LocalName);
                }
            }
            return parameters;
        }

        private static string ReadValidName(XElement entry, HashSet<string> seenNames)
        {
            XAttribute nameAttribute = entry.Attribute("Name");
            // A missing Name attribute is treated like an empty one. Surrounding whitespace is
            // trimmed before the regex check.
            string name = nameAttribute == null ? "" : nameAttribute.Value.Trim();
            if (name == "" || !s_NameRegex.IsMatch(name))
            {
                throw new NonClientProfile_Invalid_Exception("Invalid parameter name: \"" + name + "\"");
            }
            // A null set skips registration; ReadCategory passes null only for a ParameterRange's
            // base name.
            if (seenNames != null)
            {
                AddUnique(seenNames, name);
            }
            return name;
        }

        private static void AddUnique(HashSet<string> seenNames, string name)
        {
            // HashSet.Add returns false when an equal name under the set's comparer is already
            // present, which turns a repeat into an exception.
            if (!seenNames.Add(name))
            {
                throw new NonClientProfile_Invalid_Exception("Duplicated parameter name: " + name);
            }
        }

        private static int ReadRangeIndex(XElement entry, string attributeName)
        {
            XAttribute attribute = entry.Attribute(attributeName);
            int value;
            if (attribute == null || !int.TryParse(attribute.Value, out value))
            {
                throw new NonClientProfile_Invalid_Exception("ParameterRange requires integer attribute " + attributeName);
            }
            return value;
        }

        /// <summary>
        /// 用命令表对本配置进行交叉校验：列出的参数必须存在于命令表，ReadWrite参数必须可写且可保存。
        /// </summary>
        /// <param name="lookupByBaseName">根据基名取命令表记录的函数，找不到时返回null</param>
        /// <exception cref="NonClientProfile_Invalid_Exception">列出的任一参数不在命令表、或"ReadWrite"参数在命令表为只读/不可保存</exception>
        public void ValidateAgainstCommandTable(Func<string, CommandTableEntry> lookupByBaseName)
        {
            // ReadWrite names must exist in the command table and also be writable and saved to
            // flash. ObserveOnly names only need to exist with a matching array shape. The first
            // failing name stops the check.
            foreach (string name in m_ReadWrite)
            {
                CommandTableEntry entry = ValidateNameAgainstCommandTable(name, lookupByBaseName);
                if (entry.ReadOnly || !entry.SaveToFlash)
                {
                    throw new NonClientProfile_Invalid_Exception("ReadWrite parameter is not writable/savable in command table: " + name);
                }
            }
            foreach (string name in m_ObserveOnly)
            {
                ValidateNameAgainstCommandTable(name, lookupByBaseName);
            }
        }

        /// <summary>按带下标的原名（如 Kp[1]）在命令表里找到对应记录，并校验下标是否越界/是否把数组当成标量。</summary>
        private static CommandTableEntry ValidateNameAgainstCommandTable(string name, Func<string, CommandTableEntry> lookupByBaseName)
        {
            string baseName = name;
            int declaredIndex = 0;
            bool hasIndex = false;
            // Names from Load passed the name regex, so a bracket means the form base[n]. The
            // digits between the brackets are the index, so Kp[3] gives base Kp and index 3.
            int bracketPos = name.IndexOf('[');
            if (bracketPos >= 0)
            {
                baseName = name.Substring(0, bracketPos);
                declaredIndex = int.Parse(name.Substring(bracketPos + 1, name.Length - bracketPos - 2));
                hasIndex = true;
            }

            CommandTableEntry entry = lookupByBaseName(baseName);
            if (entry == null)
            {
                throw new NonClientProfile_Invalid_Exception("Parameter not found in command table: " + name);
            }
            // An index must fall within 1..MaxArrayIndex of an array entry, and a name without an
            // index must not refer to an array. Kp[5] fails when MaxArrayIndex is 4, and plain Kp
            // fails when Kp is an array.
            if (hasIndex)
            {
                if (!entry.IsArray || declaredIndex < 1 || declaredIndex > entry.MaxArrayIndex)
                {
                    throw new NonClientProfile_Invalid_Exception("Array index out of command table range: " + name);
                }
            }
            else if (entry.IsArray)
            {
                throw new NonClientProfile_Invalid_Exception("Array parameter requires an element index: " + name);
            }
            return entry;
        }

        public class NonClientProfile_Invalid_Exception : Exception
        {
            public NonClientProfile_Invalid_Exception(string message) : base(message) { }
        }

        /// <summary>给<see cref="ValidateAgainstCommandTable"/>使用的命令表核验视图。</summary>
        public class CommandTableEntry
        {
            public bool IsArray;
            public int MaxArrayIndex;
            public bool ReadOnly;
            public bool SaveToFlash;
        }
    }
}
