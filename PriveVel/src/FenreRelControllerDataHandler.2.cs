/*
 * Loads a controller command list from an XML file into a FenreRelControllerDataContainer.
 * InitCommandsList replaces the container's collections, seeds two reserved entries, and indexes
 * each command read by mnemonic and CAN code. It then calls ReadCategories, which reads category
 * groups from the same file and resolves their member CAN codes through the CAN code map just
 * built. That order matters because categories can only name commands already in the map. A
 * missing file, a file yielding no commands, or a non-numeric member code ends the load with an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using LanleRia;


namespace PriveVel
{
    #region 错误说明
    /// <summary>
    /// 没有通讯管理器上报异常
    /// </summary>
    public class FenreRelControllerDataHandler_NoCommunication_Exception : System.Exception
    {

    }
    #endregion

    /// <summary>
    /// 功能：从.xml文件中读取驱动器控制指令和所有参数的信息
    /// </summary>
    public class FenreRelControllerDataHandler
    {


        #region Methods - Commands List

        /// <summary>
        /// 从一个xml文件中读取驱动器控制指令和所有参数的信息到一个FenreRelControllerDataContainer类
        /// </summary>
        /// <param name="controllerCommandsListFile">文件路径</param>
        /// <param name="controllerMessagesDataContainer">出参数，信息</param>
        public void InitCommandsList(string controllerCommandsListFile, FenreRelControllerDataContainer controllerMessagesDataContainer)
        {
            // The collections are replaced before the file is checked, so a failed load never
            // leaves data from an earlier call in the container.
            controllerMessagesDataContainer.ControllerMessagesList = new List<FenreRelControllerData>();
            controllerMessagesDataContainer.MnemonicToData = new Dictionary<string, FenreRelControllerData>();
            controllerMessagesDataContainer.CanCodeToData = new Dictionary<int, FenreRelControllerData>();
            controllerMessagesDataContainer.AllMessagesMnemonic = new List<string>();

            if (!File.Exists(controllerCommandsListFile))
            {
                throw new System.IO.FileNotFoundException();
            }
            List<FenreRelControllerData> controllerCommandsList = FenreRelControllerData.ReadParametersFromXmlFile(controllerCommandsListFile);

            if (controllerCommandsList == null) throw new FenreRelControllerDataHandler_NoMessageDataFound_Exception();

            // Reserved entry with CAN code 0, registered under both the empty string and "NONE"
            // (the upper-cased "None"), so a blank mnemonic or "None" upper-cased finds it.
            FenreRelControllerData firstData = new FenreRelControllerData();

            firstData.CANCode = 0;
            firstData.Mnemonic = "None";
            controllerMessagesDataContainer.MnemonicToData.Add("", firstData);
            controllerMessagesDataContainer.MnemonicToData.Add(firstData.Mnemonic.ToUpper(), firstData);
            controllerMessagesDataContainer.CanCodeToData.Add(0, firstData);

            //添加All CAN code
            firstData = new FenreRelControllerData();
            // The -1 entry is keyed under "All" exactly as written, not upper-cased like the
            // command mnemonics, so a lookup for "ALL" does not find it.
            firstData.CANCode = -1;
            firstData.Mnemonic = "All";
            controllerMessagesDataContainer.MnemonicToData.Add("All", firstData);
            controllerMessagesDataContainer.CanCodeToData.Add(-1, firstData);

            // Because 0 and -1 are seeded first and every add below is skipped when its key
            // exists, a command using CAN code 0 or -1, or a mnemonic already present, stays in
            // ControllerMessagesList while the earlier entry keeps the lookup; for example, two
            // commands with CAN code 5 leave the first one in CanCodeToData.
            foreach (FenreRelControllerData controllerCommand in controllerCommandsList)
            {
                controllerMessagesDataContainer.ControllerMessagesList.Add(controllerCommand);
                // Commands whose mnemonic contains this run of Zs stay in the full list but are
                // left out of both lookup maps and AllMessagesMnemonic.
                if (!controllerCommand.Mnemonic.Contains("ZZZZZZZZZZZZZ"))
                {
                    if (!controllerMessagesDataContainer.MnemonicToData.ContainsKey(controllerCommand.Mnemonic.ToUpper()))
                    {
                        controllerMessagesDataContainer.MnemonicToData.Add(controllerCommand.Mnemonic.ToUpper(), controllerCommand);
                    }
                    if (!controllerMessagesDataContainer.CanCodeToData.ContainsKey(controllerCommand.CANCode))
                    {
                        controllerMessagesDataContainer.CanCodeToData.Add(controllerCommand.CANCode, controllerCommand);
                    }
                    if (!controllerMessagesDataContainer.AllMessagesMnemonic.Contains(controllerCommand.Mnemonic.ToUpper()))
                    {
                        controllerMessagesDataContainer.AllMessagesMnemonic.Add(controllerCommand.Mnemonic.ToUpper());
                    }
                }
            }
            controllerMessagesDataContainer.CategoriesList = ReadCategories(controllerCommandsListFile, controllerMessagesDataContainer);
        }

        private List<FenreRelMessageCategory> ReadCategories(string filePath, FenreRelControllerDataContainer controllerMessagesDataContainer)
        {
            List<FenreRelMessageCategory> categoryList = new List<FenreRelMessageCategory>();
           

            CyleZoXmlHandler m_ServoXmlHandler = new CyleZoXmlHandler(filePath);
            List<List<CyleZoXmlHandler.TextNodeData>> m_AxisDataList = m_ServoXmlHandler.ReadSubNodesTextNodes("ControllerCommand/ControllerCommandCategoriesList/Category");


            foreach (List<CyleZoXmlHandler.TextNodeData> m_NodeDataList in m_AxisDataList)
            {


                FenreRelMessageCategory category = new FenreRelMessageCategory();


                foreach (CyleZoXmlHandler.TextNodeData m_NodeData in m_NodeDataList)
                {
                    // Each Category element yields a new category that joins the result only when
                    // its CategoryName child is seen; member codes must come after that name
                    // within the element, since MessagesList is created here.
                    if (m_NodeData.m_NodeName == "CategoryName")
                    {
                        
                        category.CategoryName = m_NodeData.m_NodeText;

                        category.MessagesList = new List<string>();

                        categoryList.Add(category);
                    }
                    else if (m_NodeData.m_NodeName == "CategoryMemberCanCode")
                    {

                        int canCode;
                        bool converResult = int.TryParse(m_NodeData.m_NodeText, out canCode);
                        if (!converResult) throw new FenreRelControllerDataHandler_InvalidDataInFile_Exception();

                        // Codes not present in CanCodeToData are skipped without error; 0 and -1
                        // resolve to the reserved None and All entries.
                        if (controllerMessagesDataContainer.CanCodeToData.ContainsKey(canCode))
                        {
                            FenreRelControllerData data = controllerMessagesDataContainer.CanCodeToData[canCode];
                            category.MessagesList.Add(data.Mnemonic);

                        }
                    }
                    
                }
            }
            return categoryList;
        }
        #endregion
    }
}
