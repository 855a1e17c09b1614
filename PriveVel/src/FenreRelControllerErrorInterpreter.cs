/*
 * Loads a table of controller error entries from an XML file once, on first access to Instance,
 * and answers lookups from it: each text field by integer code, the code by name, and the code
 * from a reply string containing ERR and a number. ReadErrorXmlFile fills two dictionaries, one
 * from code to the whole entry and one from name back to code; the getters only read them. The
 * Description field comes from one of two elements, chosen by LanleRia.Parameter.comboboxStyle at
 * load time, so that choice stays fixed for the life of the instance. A load failure reaches
 * callers as ControllerErrorInterpreter_InvlidFileData_Exception thrown from the Instance getter.
 */
using System;
using System.Collections.Generic;

namespace PriveVel
{
    /// <summary>
    /// Singleton over the fault table, keyed both by numeric code and by name.
    /// </summary>
    public class FenreRelControllerErrorInterpreter
    {
        private static FenreRelControllerErrorInterpreter m_Instance = null;
        /// <summary>
        /// Each code maps to the whole entry object, and each getter below returns one field of it.
        /// </summary>
        private Dictionary<int, ControllerErrorData> m_ErrorCodeToData;
        /// <summary>
        /// Keys use the default string comparer, so lookups by name are case-sensitive.
        /// </summary>
        private Dictionary<string, int> m_ErrorCodeFromName;

        /// <summary>
        /// Loading happens on first Instance access. If it throws, m_Instance stays null and the
        /// next access tries again.
        /// </summary>
        private FenreRelControllerErrorInterpreter()
        {
            ReadErrorXmlFile();

        }
        public static FenreRelControllerErrorInterpreter Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelControllerErrorInterpreter();

                }
                return m_Instance;
            }
        }

        private void ReadErrorXmlFile()
        {
            try
            {
                CyleZoXmlHandler handler = new CyleZoXmlHandler("CyleZoDriver\\CyleZoDriverErrorInfo.xml");
                // Each inner list is treated as one error entry, and its items are sorted into
                // fields by m_NodeName below.
                List<List<CyleZoXmlHandler.TextNodeData>> allErrorNodes = handler.ReadSubNodesTextNodes("/ErrorsList/Error");
                // Both dictionaries are created before the count check. An empty list then throws,
                // and the outer catch turns that into the same exception type, so an empty file
                // and an unreadable one look alike to the caller.
                m_ErrorCodeToData = new Dictionary<int, ControllerErrorData>();
                m_ErrorCodeFromName = new Dictionary<string, int>();
                if (allErrorNodes.Count == 0)
                {
                    throw new ControllerErrorInterpreter_InvlidFileData_Exception();
                }
                foreach (List<CyleZoXmlHandler.TextNodeData> node in allErrorNodes)
                {
                    ControllerErrorData newErrorData = new ControllerErrorData();
                    foreach (CyleZoXmlHandler.TextNodeData oneData in node)
                    {
                        // Element names are matched exactly, and any other name, including one
                        // that differs only in case, is skipped.
                        if (oneData.m_NodeName == "Name")
                        {
                            newErrorData.Name = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "Code")
                        {
                            // Missing or unparsable Code stays 0.
                            Int32.TryParse(oneData.m_NodeText, out newErrorData.Code);
                        }
                        else if (oneData.m_NodeName == "Description" && LanleRia.Parameter.comboboxStyle == false)
                        {
                            // Description is taken from the Description element only when
                            // comboboxStyle is false, and from DescriptionEN only when it is true;
                            // the other element matches no branch and is ignored. Because loading
                            // runs once, changing the flag later does not change the text already
                            // stored.
                            newErrorData.Description = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "DescriptionEN" && LanleRia.Parameter.comboboxStyle == true)
                        {
                            newErrorData.Description = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "En")
                        {
                            newErrorData.En = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "Handingcn")
                        {
                            newErrorData.Handingcn = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "Handingen")
                        {
                            newErrorData.Handingen = oneData.m_NodeText;
                        }
                    }
                    // Duplicates are dropped silently. If Code was added but Name is a duplicate
                    // or missing (a null key throws), the code entry remains without a reverse
                    // name entry.
                    try
                    {
                        m_ErrorCodeToData.Add(newErrorData.Code, newErrorData);
                        m_ErrorCodeFromName.Add(newErrorData.Name, newErrorData.Code);

                    }
                    catch
                    {
                        
                    }
                }

            }
            catch
            {
                // The new exception carries no message and no inner exception. Since the
                // constructor calls this method, the throw also stops m_Instance from being
                // assigned.
                throw new ControllerErrorInterpreter_InvlidFileData_Exception();
            }
        }
        /// <summary>
        /// A known code whose entry lacked the selected element returns null; for example, an entry
        /// without DescriptionEN gives null when comboboxStyle is true.
        /// </summary>
        public string GetErrorDescriptionByCode(int errorCode)
        {
            string description = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode))
            {
                description = m_ErrorCodeToData[errorCode].Description;
            }
            else
            {
                // The unknown text is Chinese whatever the language. The same holds for every
                // getter below.
                description = "未知错误 - " + errorCode.ToString();
            }
            return description;
        }

        /// <summary>
        /// En is read whatever the flag is set to, so it can differ from Description or match it.
        /// </summary>
        public string GetErrorEnByCode(int errorCode)
        {
            string description = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode))
            {
                description = m_ErrorCodeToData[errorCode].En;
            }
            else
            {
                description = "未知错误 - " + errorCode.ToString();
            }
            return description;
        }

        public string GetErrorHandingCNByCode(int errorCode)
        {
            string description = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode))
            {
                description = m_ErrorCodeToData[errorCode].Handingcn;
            }
            else
            {
                description = "未知错误 - " + errorCode.ToString();
            }
            return description;
        }

        public string GetErrorHandingENByCode(int errorCode)
        {
            string description = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode))
            {
                description = m_ErrorCodeToData[errorCode].Handingen;
            }
            else
            {
                description = "未知错误 - " + errorCode.ToString();
            }
            return description;
        }

        public string GetErrorNameByCode(int errorCode)
        {
            string description = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode))
            {
                description = m_ErrorCodeToData[errorCode].Name;
            }
            else
            {
                description = "未知错误 - " + errorCode.ToString();
            }
            return description;
        }

        /// <summary>
        /// Returns 0 for an unknown name, which cannot be told apart from an entry whose code is 0.
        /// </summary>
        public int GetErrorCodeByName(string errorName)
        {
            int description = 0;
            // A null errorName makes ContainsKey throw ArgumentNullException.
            if (m_ErrorCodeFromName.ContainsKey(errorName))
            {
                description = m_ErrorCodeFromName[errorName];
            }
           
            return description;
        }

        public class ControllerErrorInterpreter_InvlidFileData_Exception : Exception
        {
            public ControllerErrorInterpreter_InvlidFileData_Exception()
            {
            }
        }

        public class ControllerErrorData
        {
            public String Name;
            public int Code;
            public String Description;
            public String En;
            public String Handingcn;
            public String Handingen;
            /// <summary>
            /// The labels after Description have no leading space, so the fields run together, as
            /// in "Description: xEn: y".
            /// </summary>
            public override string ToString()
            {
                return "Name: " + Name +
                    " Code: " + Code.ToString() +
                    " Description: " + Description + 
                    "En: " + En + 
                    "Handingcn: " + Handingcn + 
                    "Handingen: " + Handingen;
            }
        }

        /// <summary>
        /// Parses a reply such as "ERR 12\r&gt;". Trimming gives "ERR 12". The character after ERR
        /// is skipped as a separator, leaving "12", which returns 12.
        /// </summary>
        public int GetErrorCodeFromErrorString(String error)
        {
            char[] chars = new char[]{'>', '\r'};
            // Trim removes only '>' and '\r', and only at the two ends; "ERR 12\r\n" stays as it
            // is because the trailing '\n' stops the trim.
            error = error.Trim(chars);
            // The search ignores case and finds the first ERR. The index it returns is then used
            // on the trimmed string, whose case is unchanged.
            int errorIndex = error.ToUpper().IndexOf("ERR");
            // 0 doubles as "no error code found".
            if (errorIndex < 0)
            {
                return 0;
            }
            // Nothing after ERR also gives 0.
            if (error.Length < errorIndex + "ERR".Length + 1)
            {
                return 0;
            }
            // Exactly one character after ERR is skipped, whatever it is. "ERR-5" skips the '-'
            // and gives 5, while "ERROR 5" leaves "OR 5" and gives 0.
            error = error.Substring(errorIndex + "ERR".Length +1);
            int code = 0;
            // TryParse accepts white space around the number and a leading sign, so "12\r\n"
            // parses to 12 and "ERR  -7" leaves " -7", which gives -7.
            if (!Int32.TryParse(error, out code))
            {
                return 0;
            }
            return code;
        }
    }
}
