/*
 * Reads warning entries from an XML file into a table keyed by Conflt and a reverse map from tip
 * text to Conflt, and turns codes into "WarnCode: " messages. The table is loaded once, when the
 * lazily created singleton is first built. The static LanleRia.Parameter.comboboxStyle flag is
 * read twice: at load time it picks whether Tips or Tips2 is stored and indexed, and at lookup
 * time it picks which field and which unknown-code wording is used. GetErrorCodeFromErrorString
 * does not use the table; it pulls the integer that follows "ERR" out of a reply string.
 */
using System;
using System.Collections.Generic;

namespace PriveVel
{
    /// <summary>
    /// Singleton over the warning table, keyed by Conflt, with a reverse map from tip text to
    /// Conflt.
    /// </summary>
    public class FenreRelControllerWarnCodeInterpreter
    {
        private static FenreRelControllerWarnCodeInterpreter m_Instance = null;
        private Dictionary<int, ControllerErrorData> m_ErrorCodeToData;
        private Dictionary<string, int> m_ErrorCodeFromName;

        private FenreRelControllerWarnCodeInterpreter()
        {
            // An exception thrown here leaves Instance's getter through the constructor, so no
            // instance is stored.
            ReadErrorXmlFile();

        }
        public static FenreRelControllerWarnCodeInterpreter Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelControllerWarnCodeInterpreter();

                }
                return m_Instance;
            }
        }

        /// <summary>
        /// This method is public, so callers can reload after comboboxStyle changes. Each call
        /// rebuilds both maps.
        /// </summary>
        public void ReadErrorXmlFile()
        {
            try
            {
                CyleZoXmlHandler handler = new CyleZoXmlHandler("CyleZoDriver\\CyleZoWarnCodeInfo.xml");
                List<List<CyleZoXmlHandler.TextNodeData>> allErrorNodes = handler.ReadSubNodesTextNodes("/ErrorsList/Error");
                // Both maps are replaced before the empty check. A throw from the handler before
                // this point keeps the previous maps, but any later failure leaves new, partly
                // filled maps in place.
                m_ErrorCodeToData = new Dictionary<int, ControllerErrorData>();
                m_ErrorCodeFromName = new Dictionary<string, int>();
                if (allErrorNodes.Count == 0)
                {
                    throw new ControllerWarnCodeInterpreter_InvlidFileData_Exception();
                }
                // Each inner list holds the child text nodes of one Error element. Unknown child
                // names are ignored, and a repeated child overwrites the earlier value.
                foreach (List<CyleZoXmlHandler.TextNodeData> node in allErrorNodes)
                {
                    ControllerErrorData newErrorData = new ControllerErrorData();
                    foreach (CyleZoXmlHandler.TextNodeData oneData in node)
                    {
                        if (oneData.m_NodeName == "Conflt")
                        {
                            // Entries whose Conflt fails to parse all land on key 0, and only the
                            // first of them is kept.
                            Int32.TryParse(oneData.m_NodeText, out newErrorData.Conflt);
                        }
                        else if (oneData.m_NodeName == "ErrorCode")
                        {
                            newErrorData.ErrorCode = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "Tips" && LanleRia.Parameter.comboboxStyle == false)
                        {
                            // Only one of Tips and Tips2 is filled during a load; the other stays
                            // null.
                            newErrorData.Tips = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "Tips2" && LanleRia.Parameter.comboboxStyle == true)
                        {
                            newErrorData.Tips2 = oneData.m_NodeText;
                        }
                    }
                    try
                    {
                        // A duplicate Conflt or tip text is dropped silently. A missing tip gives
                        // a null key, which throws after the Conflt entry is already added.
                        m_ErrorCodeToData.Add(newErrorData.Conflt, newErrorData);
                        if (LanleRia.Parameter.comboboxStyle == false)
                        {
                            m_ErrorCodeFromName.Add(newErrorData.Tips, newErrorData.Conflt);
                        }
                        else
                        {
                            m_ErrorCodeFromName.Add(newErrorData.Tips2, newErrorData.Conflt);
                        }
                        

                    }
                    catch
                    {

                    }
                }

            }
            catch
            {
                // Every failure, including the empty-list throw above, is rethrown as this type
                // with no message and no inner exception.
                throw new ControllerWarnCodeInterpreter_InvlidFileData_Exception();
            }
        }

        public string GetErrorDescriptionByConflt(int Conflt)
        {
            string description = "";
            if (m_ErrorCodeToData.ContainsKey(Conflt))
            {
                // comboboxStyle must still match its value at load time. Otherwise the field read
                // here was never filled, and the text after "WarnCode: " is empty.
                if (LanleRia.Parameter.comboboxStyle == false)
                {
                    description = "WarnCode: " + m_ErrorCodeToData[Conflt].Tips;
                }
                else
                {
                    description = "WarnCode: " + m_ErrorCodeToData[Conflt].Tips2;
                }
               
            }
            else
            {
                if (LanleRia.Parameter.comboboxStyle == false)
                {
                    // The unknown-code text also follows the flag's current value, so an unknown 7
                    // gives "WarnCode: Unknown error - 7" when the flag is true.
                    description = "WarnCode: 未知错误 - " + Conflt.ToString();
                }
                else
                {
                    description = "WarnCode: Unknown error - " + Conflt.ToString();
                }
            }
            return description;
        }

        public class ControllerWarnCodeInterpreter_InvlidFileData_Exception : Exception
        {
            public ControllerWarnCodeInterpreter_InvlidFileData_Exception()
            {
            }
        }

        /// <summary>
        /// Holds one parsed entry. ErrorCode is stored but not read by any lookup in this class.
        /// </summary>
        public class ControllerErrorData
        {
   
            public int Conflt;
            public string ErrorCode;
            public string Tips;
            public string Tips2;
            public override string ToString()
            {
                return  " Conflt: " + Conflt.ToString() +
                    " ErrorCode: " + ErrorCode +
                    " Tips: " + Tips +
                    " Tips2: " + Tips2;
            }
        }

        public int GetErrorCodeFromErrorString(String error)
        {
            char[] chars = new char[] { '>', '\r' };
            // Trim removes these characters only at the ends, so ">ERR 12\r" becomes "ERR 12". A
            // null string throws NullReferenceException.
            error = error.Trim(chars);
            // ToUpper lets "err" match as well. Only the first occurrence counts: for "ERR ERR 3"
            // the text after the skip is "ERR 3", which fails to parse and gives 0.
            int errorIndex = error.ToUpper().IndexOf("ERR");
            if (errorIndex < 0)
            {
                return 0;
            }
            // Same rule as the fault parser: one separator character is skipped after ERR, so "ERR
            // 7" gives 7. Nothing after it gives 0.
            if (error.Length < errorIndex + "ERR".Length + 1)
            {
                return 0;
            }
            // Whatever character follows ERR is dropped, even a sign. For example, "ERR-5" gives
            // 5, not -5.
            error = error.Substring(errorIndex + "ERR".Length + 1);
            int code = 0;
            // TryParse accepts surrounding white space, so "ERR 7\n" still gives 7.
            if (!Int32.TryParse(error, out code))
            {
                return 0;
            }
            return code;
        }
    }
}
