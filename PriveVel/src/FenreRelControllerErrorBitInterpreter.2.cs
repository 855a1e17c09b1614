/*
 * Loads one category of bit-indexed error descriptions from a fixed XML file and answers lookups
 * from it. ReadErrorXmlFile records the category name, reads every Error element under that
 * category, and builds two maps, one keyed by bit and one keyed by nonzero conflt value.
 * GetErrorInfoByBit formats a full multi-line report from the first map, and GetTipsByConflt and
 * GetSuggestByConflt return single fields from the second. No shown constructor loads the file, so
 * ReadErrorXmlFile must be called on the shared instance before any lookup. Each call replaces the
 * maps and the category used in reports.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

namespace PriveVel
{
    /// <summary>
    /// 功能：读取“位”错误.xml，含conflt对应错误文字描述，以及
    ///       [错误类型][错误码][直接原因] [可能原因] [排查建议]
    /// </summary>
    public class FenreRelControllerErrorBitInterpreter
    {

        #region instance
        private static FenreRelControllerErrorBitInterpreter m_Instance = null;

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

        #endregion

       #region 错误码字典
        private Dictionary<int, ControllerErrorData> m_ErrorCodeToData;//错误码(也就是Bit)和各个参数的对应数值
        private Dictionary<int, ControllerErrorData> m_ErrorToConflt;//conflt值和各个参数的对应数值
        #endregion

        #region 错误信息变量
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

        public class ControllerErrorInterpreter_InvlidFileData_Exception : System.Exception
        {

        }
        #endregion

        #region Methods - init

        /// <summary>
        /// Category name from the last ReadErrorXmlFile call; it is printed at the top of every
        /// report from GetErrorInfoByBit.
        /// </summary>
        string category = "";

        /// <summary>
        /// 加载错误的总存储文件
        /// </summary>
        public void ReadErrorXmlFile(string Category)
        {



            try
            {

                category = Category;

                string errorFilePath = "CyleZoDriver\\CyleZoErrorBitInfo.xml";

                CyleZoXmlHandler m_ServoXmlHandler = new CyleZoXmlHandler(errorFilePath);
                // The category becomes an element name in the path, so "Motor" reads
                // /ErrorsList/Motor/Error; a category with no Error elements counts as invalid
                // file data.
                List<List<CyleZoXmlHandler.TextNodeData>> m_AxisDataList = m_ServoXmlHandler.ReadSubNodesTextNodes("/ErrorsList/"+Category+"/Error");

                m_ErrorCodeToData = new Dictionary<int, ControllerErrorData>();
                m_ErrorToConflt = new Dictionary<int, ControllerErrorData>();
                
                if (m_AxisDataList.Count==0) throw new ControllerErrorInterpreter_InvlidFileData_Exception();

                foreach (List<CyleZoXmlHandler.TextNodeData> m_NodeDataList in m_AxisDataList)
                {
                    
                    
                    ControllerErrorData m_AxisData = new ControllerErrorData();


                    foreach (CyleZoXmlHandler.TextNodeData m_NodeData in m_NodeDataList)
                    {
                        
                        
                        if (m_NodeData.m_NodeName == "Bit")
                        {
                            // Unlike Conflt, Bit is parsed with Convert.ToInt32, so non-numeric
                            // text throws and the outer catch turns it into
                            // ControllerErrorInterpreter_InvlidFileData_Exception; a missing Bit
                            // element leaves 0.
                            m_AxisData.Bit = Convert.ToInt32(m_NodeData.m_NodeText);
                        }

                        else if (m_NodeData.m_NodeName == "Conflt")
                        {
                            // Text that fails to parse leaves Conflt at 0, which keeps this entry
                            // out of the conflt map.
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

                        else if (m_NodeData.m_NodeName == "DirectCause")
                        {
                            m_AxisData.DirectCause = m_NodeData.m_NodeText;
                        }

                        else if (m_NodeData.m_NodeName == "PossibleCause")
                        {
                            m_AxisData.PossibleCause = m_NodeData.m_NodeText;
                        }
                        else if (m_NodeData.m_NodeName == "Suggest")
                        {
                            m_AxisData.Suggest = m_NodeData.m_NodeText;
                        }
                        
                        
                    }


                    // A duplicate bit or conflt value makes Add throw; the message is shown in a
                    // dialog and loading continues with the next Error. If the bit was new but the
                    // conflt repeats, the entry is found by bit while the conflt map keeps the
                    // earlier entry.
                    try
                    {
                        m_ErrorCodeToData.Add(m_AxisData.Bit, m_AxisData);
                        if(m_AxisData.Conflt!=0)
                            m_ErrorToConflt.Add(m_AxisData.Conflt, m_AxisData);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "提示");
                    }


                }

            }
            catch
            {
                // Any other failure, including the empty-result case above, is reported as this
                // one exception type, without the original exception attached.
                throw new ControllerErrorInterpreter_InvlidFileData_Exception();
            }
            
        }
        #endregion

        #region Methods - GetError
        /// <summary>
        /// 用Bit查找对应信息
        ///     没找到则返回 “”
        ///     找到了则返回 错误类型、位、conflt值、ErrorCode、提示信息、直接原因、间接原因、排查建议组成的文字
        /// </summary>
        /// <param name="Bit"></param>
        /// <returns></returns>
        public string GetErrorInfoByBit(int Bit)
        {
            string ErrorString = "";
            string strBit = "";
            string strConflt = "";
            string strErrorCode = "";
            string strTips = "";
            string strDirectCause = "";
            string strPossibleCause = "";
            string strSuggest = "";
            // An unknown bit returns an empty string. A found entry yields labelled lines for
            // category, bit, conflt, error code, tips, direct cause, possible cause and
            // suggestion, each ended by CRLF and followed by a dashed separator line, so reports
            // for several bits can be concatenated.
            if (m_ErrorCodeToData.ContainsKey(Bit))
            {

                strBit = m_ErrorCodeToData[Bit].Bit.ToString();
                strConflt = m_ErrorCodeToData[Bit].Conflt.ToString();
                strErrorCode = m_ErrorCodeToData[Bit].ErrorCode;
                strTips = m_ErrorCodeToData[Bit].Tips;
                strDirectCause = m_ErrorCodeToData[Bit].DirectCause;
                strPossibleCause = m_ErrorCodeToData[Bit].PossibleCause;
                strSuggest = m_ErrorCodeToData[Bit].Suggest;
                ErrorString = "错误类型： " + category + "\r\n位： " + strBit + "\r\nconflt值： " + strConflt + "\r\nErrorCode： " + strErrorCode + "\r\n提示信息： " + strTips + "\r\n直接原因： " + strDirectCause + "\r\n间接原因： " + strPossibleCause + "\r\n排查建议： " + strSuggest + "\r\n----------------------------------------------\r\n";
            }
            

            return ErrorString;
        }

        public string GetTipsByConflt(int conflt)
        {
            string tips = "";
            // Lookup by conflt only covers entries with a nonzero Conflt; 0 or an unknown value
            // returns an empty string, and a found entry without Tips returns null.
            if (m_ErrorToConflt.ContainsKey(conflt))
            {
                
                tips = m_ErrorToConflt[conflt].Tips;
            }


            return tips;
        }

        public string GetSuggestByConflt(int conflt)
        {
            string suggest = "";
            if (m_ErrorToConflt.ContainsKey(conflt))
            {
                suggest = m_ErrorToConflt[conflt].Suggest;
            }

            return suggest;
        }

        #endregion
    }
}
