/*
 * Translates the integer error codes a drive reports into text, using entries read from a fixed
 * XML file when the shared instance is first created. The private constructor loads every Error
 * element into a code-to-entry map and a name-to-code map. The GetError…ByCode methods return one
 * field of an entry, and GetErrorCodeByName goes the other way. GetErrorCodeFromErrorString pulls
 * the numeric code out of a reply string so it can be fed to the other lookups. After construction
 * the maps are only read.
 */
using System;
using System.Collections.Generic;

namespace PriveVel
{
    //这个文件是用来解析驱动器在出错的时候上报的错误代码（一个int32）
    //同时，你需要提供这些错误代码的默认文字描述，添加在CyleZoDriver\CyleZoDriverErrorInfo.xml里面
    public class FenreRelControllerErrorInterpreter
    {

        #region instance
        private static FenreRelControllerErrorInterpreter m_Instance = null;

        public static FenreRelControllerErrorInterpreter Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // If loading throws, the exception leaves this getter, m_Instance stays null,
                    // and the next access tries to read the file again.
                    m_Instance = new FenreRelControllerErrorInterpreter();
                }
                return m_Instance;
            }
        }

        private FenreRelControllerErrorInterpreter()
        {

            ReadErrorXmlFile();
        }
        #endregion

       #region 错误码字典
        private Dictionary<int, ControllerErrorData> m_ErrorCodeToData;//错误码对应错误解释（一个class里面有好几个string）
        private Dictionary<string, int> m_ErrorCodeFromName;//可以根据错误的名字找到错误代码
        #endregion

        #region 错误信息变量


        public class ControllerErrorData
        {
            public string Name;
            public int Code;
            public string Description;
            public string En;
            public string Handingcn;
            public string Handingen;


            public override string ToString()
            {
                return "Name: " + Name +
                        " Code: " + Code +
                        " Description: " + Description +
                        "En: " + En +
                       "Handingcn: " + Handingcn +
                    "Handingen: " + Handingen;
            }
        }

        public class ControllerErrorInterpreter_InvlidFileData_Exception : System.Exception
        {

        }
        #endregion

        #region Methods - init
        /// <summary>
        /// 加载错误的总存储文件(所有错误都有对应的唯一int32整数错误码)
        /// ，读取对应错误的代码，把这个解释添加到对应的字典里
        /// </summary>
        private void ReadErrorXmlFile()
        {



            try
            {
                string errorFilePath = "CyleZoDriver\\CyleZoDriverErrorInfo.xml";

                CyleZoXmlHandler m_ServoXmlHandler = new CyleZoXmlHandler(errorFilePath);
                List<List<CyleZoXmlHandler.TextNodeData>> m_AxisDataList = m_ServoXmlHandler.ReadSubNodesTextNodes("/ErrorsList/Error");

                m_ErrorCodeToData = new Dictionary<int, ControllerErrorData>();
                m_ErrorCodeFromName = new Dictionary<string, int>();
                // An Error list with no entries, like any exception in this method, ends as
                // ControllerErrorInterpreter_InvlidFileData_Exception, so the Instance getter
                // throws.
                if (m_AxisDataList.Count == 0) throw new ControllerErrorInterpreter_InvlidFileData_Exception();

                foreach (List<CyleZoXmlHandler.TextNodeData> m_NodeDataList in m_AxisDataList)
                {
                    ControllerErrorData m_AxisData = new ControllerErrorData();


                    foreach (CyleZoXmlHandler.TextNodeData m_NodeData in m_NodeDataList)
                    {
                        if (m_NodeData.m_NodeName == "Name")
                        {
                            m_AxisData.Name = m_NodeData.m_NodeText;
                        }

                        else if (m_NodeData.m_NodeName == "Code")
                        {
                            // A Code that is missing or not numeric becomes 0.
                            int.TryParse(m_NodeData.m_NodeText, out m_AxisData.Code);
                        }

                        else if (m_NodeData.m_NodeName == "Description")
                        {
                            m_AxisData.Description = m_NodeData.m_NodeText;
                        }

                        else if (m_NodeData.m_NodeName == "En")
                        {
                            m_AxisData.En = m_NodeData.m_NodeText;
                        }

                        else if (m_NodeData.m_NodeName == "Handingcn")
                        {
                            m_AxisData.Handingcn = m_NodeData.m_NodeText;
                        }

                        else if (m_NodeData.m_NodeName == "Handingen")
                        {
                            m_AxisData.Handingen = m_NodeData.m_NodeText;
                        }
                    }


                    // Adds that fail are silently skipped, such as a repeated Code or Name, or a
                    // missing Name (a null key), so the first entry with a given code or name
                    // wins. When the code is new but the name is not, the entry is reachable by
                    // code but its name still maps to the earlier code.
                    try
                    {
                        m_ErrorCodeToData.Add(m_AxisData.Code, m_AxisData);
                        m_ErrorCodeFromName.Add(m_AxisData.Name, m_AxisData.Code);
                    }
                    catch { }


                }

            }
            catch
            {
                throw new ControllerErrorInterpreter_InvlidFileData_Exception();
            }

        }
        #endregion

        #region Methods - GetError

        /// <summary>
        /// 输入int32的错误码，输出错误的原因解释
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string GetErrorDescriptionByCode(int errorCode)
        {
            string ErrorString = "";
            // Known codes return the Description field, which is null if the entry had no
            // Description; unknown codes return the fixed prefix plus the number, so 42 gives
            // "未知错误 - 42". The four methods below follow the same pattern with other fields.
            if (m_ErrorCodeToData.ContainsKey(errorCode)) ErrorString = m_ErrorCodeToData[errorCode].Description;
            else ErrorString = "未知错误 - " + errorCode.ToString();
            return ErrorString;
        }
        /// <summary>
        /// int32的错误码转换为英文解释
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string GetErrorEnByCode(int errorCode)
        {
            string ErrorString = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode)) ErrorString = m_ErrorCodeToData[errorCode].En;
            else ErrorString ="未知错误 - "+ errorCode.ToString();
            return ErrorString;
        }

        /// <summary>
        /// 错误码int32 转换为具体处理措施（中文）
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string GetErrorHandingCNByCode(int errorCode)
        {
            string ErrorString = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode)) ErrorString = m_ErrorCodeToData[errorCode].Handingcn;
            else ErrorString = "未知错误 - " + errorCode.ToString();
            return ErrorString;
        }

        /// <summary>
        /// 错误码int32 转换为具体处理措施（英语）
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string GetErrorHandingENByCode(int errorCode)
        {
            string ErrorString = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode)) ErrorString = m_ErrorCodeToData[errorCode].Handingen;
            else ErrorString = "未知错误 - " + errorCode.ToString();
            return ErrorString;
        }

        /// <summary>
        /// 输入int32的错误码，输出错误的唯一字母组成的错误原因
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string GetErrorNameByCode(int errorCode)
        {
            string ErrorString = "";
            if (m_ErrorCodeToData.ContainsKey(errorCode)) ErrorString = m_ErrorCodeToData[errorCode].Name;
            else ErrorString = "未知错误 - " + errorCode.ToString();
            return ErrorString;
        }

        /// <summary>
        /// 输入的errorName可以自动返回int32的错误码
        /// 找不到的话，返回一定是“0”
        /// </summary>
        /// <param name="errorName"></param>
        /// <returns></returns>
        public int GetErrorCodeByName(string errorName)
        {
            // Matching is exact and case-sensitive. A return of 0 means either that the name was
            // not found or that the entry's Code itself was 0, which callers cannot tell apart; a
            // null errorName throws from ContainsKey.
            int ErrorNo = 0;
            if (m_ErrorCodeFromName.ContainsKey(errorName))
                ErrorNo = m_ErrorCodeFromName[errorName];
            return ErrorNo;
        }

        /// <summary>
        /// 从含“ERR”字样的错误字符串中取出其后的错误码
        /// 取不到则返回0
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public int GetErrorCodeFromErrorString(string error)
        {
            //Remove ">" sign and carriage return
            error = error.Trim(new[] { '>', '\r' });

            //Find "ERR" string which graps string afterwards
            int erroNoPosition = error.ToUpper().IndexOf("ERR");

            // IndexOf runs on an upper-cased copy, so "err 7" matches as well, and the index is
            // then used on the trimmed original. Trim removes only '>' and '\r' at the ends, so a
            // trailing newline or space stays in the text.
            if (erroNoPosition < 0) return 0;

            // Skips ERR plus exactly one separator character. For example, ">ERR 23\r" trims to
            // "ERR 23" and leaves "23", giving 23. "ERROR 5" leaves "OR 5", which fails to parse
            // and gives 0. Nothing after ERR gives 0 too.
            if (error.Length < erroNoPosition + "ERR".Length + 1) return 0;
            error = error.Substring(erroNoPosition + "ERR".Length + 1);

            int errorCode = 0;

            // int.TryParse accepts surrounding white space and a sign, so "ERR -3" gives -3, while
            // trailing text such as "ERR 23 x" fails and gives 0. A result of 0 cannot be told
            // apart from a failed parse.
            bool testResult = int.TryParse(error, out errorCode);

            if (!testResult) return 0;
            else return errorCode;
        }
        #endregion
    }
}
