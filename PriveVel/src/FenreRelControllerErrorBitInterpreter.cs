/*
 * Loads a category of controller error descriptions from an XML file and answers lookups by error
 * bit or by conflt code. ReadErrorXmlFile must run first: it picks the English or Chinese file,
 * reads every Error element under the chosen category, and fills two dictionaries, one keyed by
 * Bit and one keyed by nonzero Conflt. GetErrorInfoByBit then formats a labelled text block from
 * the Bit map, while GetTipsByConflt and GetSuggestByConflt read single fields from the Conflt
 * map. Everything is reached through the shared instance returned by Instance.
 */
using System;
using System.Collections.Generic;

namespace PriveVel
{
    public class FenreRelControllerErrorBitInterpreter
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static FenreRelControllerErrorBitInterpreter m_Instance = null;

        /// <summary>
        /// Copies every field of the matching entry into a labelled block; an unknown bit returns
        /// an empty string, and calling this before ReadErrorXmlFile fails because the map is still
        /// null.
        /// </summary>
        public string GetErrorInfoByBit(int Bit)
        {

            string content = "";
            string BitContent = "";
            string ConfltContent = "";
            string ErrorContent = "";
            string TipsContent = "";
            string DirectCauseContent = "";
            string PossibleCauseContent = "";
            string SuggestContent = "";

            if (m_ErrorCodeToData.ContainsKey(Bit))
            {
                BitContent = m_ErrorCodeToData[Bit].Bit.ToString();
                ConfltContent = m_ErrorCodeToData[Bit].Conflt.ToString();
                ErrorContent = m_ErrorCodeToData[Bit].ErrorCode;
                TipsContent = m_ErrorCodeToData[Bit].Tips;
                DirectCauseContent = m_ErrorCodeToData[Bit].DirectCause;
                PossibleCauseContent = m_ErrorCodeToData[Bit].PossibleCause;
                SuggestContent = m_ErrorCodeToData[Bit].Suggest;
                
                // Labels are chosen by the "zh" setting, while the file is chosen by "en" and
                // comboboxStyle, so the label language and the text language are picked
                // independently.
                if (LanleRia.Parameter.language == "zh")
                {
                    // Each field is one CRLF-ended line and the block ends with a dash separator,
                    // so blocks for several bits can be joined directly.
                    content =
                       "错误类型： " + category +
                       "\r\n" +
                       "位： " + BitContent +
                       "\r\n" +
                       "conflt： " + ConfltContent +
                       "\r\n" +
                       "ErrorCode： " + ErrorContent +
                       "\r\n" +
                       "提示信息： " + TipsContent +
                       "\r\n" +
                       "直接原因： " + DirectCauseContent +
                       "\r\n" +
                       "间接原因： " + PossibleCauseContent +
                       "\r\n" +
                       "排查建议： " + SuggestContent +
                       "\r\n" +
                       "----------------------------------------------\r\n";
                }
                else
                {
                    content =
                        "Type of error： " + category +
                        "\r\n" +
                        "Bit： " + BitContent +
                        "\r\n" +
                        "conflt： " + ConfltContent +
                        "\r\n" +
                        "ErrorCode： " + ErrorContent +
                        "\r\n" +
                        "Prompt message： " + TipsContent +
                        "\r\n" +
                        "Immediate cause： " + DirectCauseContent +
                        "\r\n" +
                        "Remote cause： " + PossibleCauseContent +
                        "\r\n" +
                        "Trying to suggest： " + SuggestContent +
                        "\r\n" +
                        "----------------------------------------------\r\n";
                }
            }


            return content;
        }

        /// <summary>
        /// Filled by ReadErrorXmlFile, with one entry per distinct Bit.
        /// </summary>
        private Dictionary<int, ControllerErrorData> m_ErrorCodeToData;
        /// <summary>
        /// Holds only entries whose Conflt is nonzero, so a conflt of 0 never matches.
        /// </summary>
        private Dictionary<int, ControllerErrorData> m_ErrorToConflt;
        public static FenreRelControllerErrorBitInterpreter Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelControllerErrorBitInterpreter();

                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Replaces both maps with the Error entries of one category; any failure is reported as
        /// ControllerErrorInterpreter_InvlidFileData_Exception.
        /// </summary>
        public void ReadErrorXmlFile(String Category)
        {
            try
            {
                category = Category;
                String fileName;
                // The English file is used when the language is "en" or comboboxStyle is set;
                // every other case reads the Chinese file.
                if (LanleRia.Parameter.language == "en" || LanleRia.Parameter.comboboxStyle == true)
                {
                    fileName = "CyleZoDriver\\CyleZoErrorBitInfo_en.xml";
                }
                else
                {
                    fileName = "CyleZoDriver\\CyleZoErrorBitInfo_ch.xml";
                }
                CyleZoXmlHandler handler = new CyleZoXmlHandler(fileName);
                // For Category "Motor" the path is "/ErrorsList/Motor/Error"; each inner list
                // holds the child text nodes of one Error element.
                List<List<CyleZoXmlHandler.TextNodeData>> allErrorNodes = handler.ReadSubNodesTextNodes("/ErrorsList/" + Category + "/Error");
                // The maps are replaced before the empty check, so a read that finds no entries
                // leaves both maps empty rather than keeping the old data.
                m_ErrorCodeToData = new Dictionary<int, ControllerErrorData>();
                m_ErrorToConflt = new Dictionary<int, ControllerErrorData>();
                if (allErrorNodes.Count == 0)
                {
                    throw new ControllerErrorInterpreter_InvlidFileData_Exception();
                }
                foreach (List<CyleZoXmlHandler.TextNodeData> node in allErrorNodes)
                {
                    ControllerErrorData newErrorData = new ControllerErrorData();
                    foreach (CyleZoXmlHandler.TextNodeData oneData in node)
                    {
                        if (oneData.m_NodeName == "Bit")
                        {
                            // A non-numeric Bit throws and aborts the whole read through the outer
                            // catch; a missing Bit node leaves the entry at 0.
                            newErrorData.Bit = Convert.ToInt32(oneData.m_NodeText);
                        }
                        else if (oneData.m_NodeName == "Conflt")
                        {
                            // A text that does not parse gives 0, which keeps the entry out of the
                            // Conflt map.
                            Int32.TryParse(oneData.m_NodeText, out newErrorData.Conflt);
                        }
                        else if (oneData.m_NodeName == "ErrorCode")
                        {
                            newErrorData.ErrorCode = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "Tips")
                        {
                            newErrorData.Tips = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "DirectCause")
                        {
                            newErrorData.DirectCause = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "PossibleCause")
                        {
                            newErrorData.PossibleCause = oneData.m_NodeText;
                        }
                        else if (oneData.m_NodeName == "Suggest")
                        {
                            newErrorData.Suggest = oneData.m_NodeText;
                        }
                    }
                    // A duplicate Bit makes Add throw, so a message box is shown, the entry is
                    // left out of both maps and the loop goes on; a duplicate nonzero Conflt keeps
                    // the Bit entry but not the second Conflt entry.
                    try
                    {
                        m_ErrorCodeToData.Add(newErrorData.Bit, newErrorData);
                        if (newErrorData.Conflt != 0)
                        {
                            m_ErrorToConflt.Add(newErrorData.Conflt, newErrorData);
                        }
                    }
                    catch (Exception exc)
                    {
                        System.Windows.Forms.MessageBox.Show(exc.Message, "提示");
                    }
                }

            }
            catch
            {
                // The message of the original exception is not carried over.
                throw new ControllerErrorInterpreter_InvlidFileData_Exception();
            }
        }

        /// <summary>
        /// Set by ReadErrorXmlFile and shown as the error type in GetErrorInfoByBit.
        /// </summary>
        string category = "";

        public class ControllerErrorInterpreter_InvlidFileData_Exception : Exception
        {
            public ControllerErrorInterpreter_InvlidFileData_Exception()
            {
            }
        }

        /// <summary>
        /// One Error element; fields with no matching child node keep their defaults, 0 or null.
        /// </summary>
        public class ControllerErrorData
        {
            public int Bit;
            public int Conflt;
            public string ErrorCode;
            public string Tips;
            public string DirectCause;
            public string PossibleCause;
            public string Suggest;
        }

        /// <summary>
        /// Returns an empty string when the conflt has no entry.
        /// </summary>
        public string GetTipsByConflt(int conflt)
        {
            String content = "";
            if (m_ErrorToConflt.ContainsKey(conflt))
            {
                content = m_ErrorToConflt[conflt].Tips;
            }
            return content;
        }

        /// <summary>
        /// Same lookup as GetTipsByConflt, returning the Suggest text instead.
        /// </summary>
        public string GetSuggestByConflt(int conflt)
        {
            String content = "";
            if (m_ErrorToConflt.ContainsKey(conflt))
            {
                content = m_ErrorToConflt[conflt].Suggest;
            }
            return content;
        }
    }
}
