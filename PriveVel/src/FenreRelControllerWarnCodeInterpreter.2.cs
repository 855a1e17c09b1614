/*
 * Maps warning codes (conflt values) read from a fixed XML file to their tip text. The private
 * constructor calls ReadErrorXmlFile, which can also be called again to rebuild both maps from the
 * file. GetErrorDescriptionByConflt formats a tip by conflt. GetErrorCodeFromErrorString extracts
 * a number from an ERR reply in the same way as the error interpreter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PriveVel
{
    public class FenreRelControllerWarnCodeInterpreter
    {

        #region instance
        private static FenreRelControllerWarnCodeInterpreter m_Instance = null;

        public static FenreRelControllerWarnCodeInterpreter Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // A constructor that throws leaves m_Instance null, so the next access retries
                    // the load.
                    m_Instance = new FenreRelControllerWarnCodeInterpreter();
                }
                return m_Instance;
            }
        }

        private FenreRelControllerWarnCodeInterpreter()
        {

            ReadErrorXmlFile();
        }
        #endregion

       #region 错误码字典
        /// <summary>
        /// Keyed by Conflt; the second map is keyed by the Tips text and gives back the Conflt.
        /// </summary>
        private Dictionary<int, ControllerErrorData> m_ErrorCodeToData;
        private Dictionary<string, int> m_ErrorCodeFromName;
        #endregion

        #region 错误信息变量
        public class ControllerErrorData
        {
            public int Conflt;
            public string ErrorCode;
            public string Tips;

            public override string ToString()
            {
                return " Conflt: " + Conflt +
                        " ErrorCode: " + ErrorCode +
                        " Tips: " + Tips;
            }
        }

        public class ControllerWarnCodeInterpreter_InvlidFileData_Exception : System.Exception
        {

        }
        #endregion

        #region Methods - init

        /// <summary>
        /// 加载警告的总存储文件
        /// </summary>
        public void ReadErrorXmlFile()
        {
            try
            {
                string errorFilePath = "CyleZoDriver\\CyleZoWarnCodeInfo.xml";

                CyleZoXmlHandler m_ServoXmlHandler = new CyleZoXmlHandler(errorFilePath);
                // Same element path as the error file, /ErrorsList/Error, but each Error here
                // carries only Conflt, ErrorCode and Tips; other children are ignored.
                List<List<CyleZoXmlHandler.TextNodeData>> m_AxisDataList = m_ServoXmlHandler.ReadSubNodesTextNodes("/ErrorsList/Error");

                // Both maps are replaced before the empty check, so a reload that finds no Error
                // elements leaves them empty and throws.
                m_ErrorCodeToData = new Dictionary<int, ControllerErrorData>();
                m_ErrorCodeFromName = new Dictionary<string, int>();
                if (m_AxisDataList.Count == 0) throw new ControllerWarnCodeInterpreter_InvlidFileData_Exception();

                foreach (List<CyleZoXmlHandler.TextNodeData> m_NodeDataList in m_AxisDataList)
                {


                    ControllerErrorData m_AxisData = new ControllerErrorData();


                    foreach (CyleZoXmlHandler.TextNodeData m_NodeData in m_NodeDataList)
                    {


                        if (m_NodeData.m_NodeName == "Conflt")
                        {
                            // Missing or non-numeric Conflt text becomes 0, so such entries share
                            // the key 0 and only the first is kept.
                            int.TryParse(m_NodeData.m_NodeText, out m_AxisData.Conflt);
                        }

                        else if (m_NodeData.m_NodeName == "ErrorCode")
                        {
                            m_AxisData.ErrorCode = m_NodeData.m_NodeText;
                        }

                        else if (m_NodeData.m_NodeName == "Tips")
                        {
                            m_AxisData.Tips = m_NodeData.m_NodeText;
                        }
                    }


                    // A repeated Conflt, or a repeated or missing Tips (a null key), makes Add
                    // throw, and the failure is ignored; if the Conflt was new, the entry still
                    // resolves by Conflt.
                    try
                    {
                        m_ErrorCodeToData.Add(m_AxisData.Conflt, m_AxisData);
                        m_ErrorCodeFromName.Add(m_AxisData.Tips, m_AxisData.Conflt);
                    }
                    catch { }


                }

            }
            catch
            {
                throw new ControllerWarnCodeInterpreter_InvlidFileData_Exception();
            }

        }
        #endregion

        #region Methods - GetError

        /// <summary>
        /// 输入int32的警告码，输出警告的提示信息
        /// </summary>
        /// <param name="Conflt"></param>
        /// <returns></returns>
        public string GetErrorDescriptionByConflt(int Conflt)
        {
            string ErrorString = "";
            // Found entries give "WarnCode: " plus the tip; unknown ones give the prefix, the
            // unknown-error text and the number, so 7 gives "WarnCode: 未知错误 - 7".
            if (m_ErrorCodeToData.ContainsKey(Conflt)) ErrorString = "WarnCode: "+m_ErrorCodeToData[Conflt].Tips;
            else ErrorString = "WarnCode: 未知错误 - " + Conflt.ToString();
            return ErrorString;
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

            if (erroNoPosition < 0) return 0;

            // Parses the same way as the error interpreter: ">ERR 23\r" gives 23, and "ERROR 5"
            // gives 0 because only one character after ERR is skipped. Nothing after ERR gives 0.
            if (error.Length < erroNoPosition + "ERR".Length + 1) return 0;
            error = error.Substring(erroNoPosition + "ERR".Length + 1);

            int errorCode = 0;

            // TryParse tolerates surrounding white space and a sign; any other trailing text fails
            // and returns 0, the same value a genuine code of 0 returns.
            bool testResult = int.TryParse(error, out errorCode);

            if (!testResult) return 0;
            else return errorCode;
        }
        #endregion
    }
}
