/*
 * Fills a FenreRelControllerDataContainer from one XML file in two passes: message records through
 * FenreRelControllerData.ReadParametersFromXmlFile, then categories from
 * ControllerCommandCategoriesList. The category pass resolves member CAN codes through
 * CanCodeToData, so it runs only after the maps are built. Each pass opens and parses the file on
 * its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PriveVel
{
    public class FenreRelControllerDataHandler
    {
        public void InitCommandsList(string controllerCommandsListFile, FenreRelControllerDataContainer controllerMessagesDataContainer)
        {
            // The collections are replaced before the file check, so a missing file still leaves
            // empty collections in the container; CategoriesList keeps its previous value.
            controllerMessagesDataContainer.ControllerMessagesList = new System.Collections.Generic.List<FenreRelControllerData>();
            controllerMessagesDataContainer.MnemonicToData = new System.Collections.Generic.Dictionary<string, FenreRelControllerData>();
            controllerMessagesDataContainer.CanCodeToData = new System.Collections.Generic.Dictionary<int, FenreRelControllerData>();
            controllerMessagesDataContainer.AllMessagesMnemonic = new System.Collections.Generic.List<string>();

            if (!File.Exists(controllerCommandsListFile))
            {
                throw new System.IO.FileNotFoundException();
            }
            System.Collections.Generic.List<FenreRelControllerData> controllerMessagesList = FenreRelControllerData.ReadParametersFromXmlFile(controllerCommandsListFile);

            if (controllerMessagesList == null)
            {
                throw new FenreRelControllerDataHandler_NoMessageDataFound_Exception();
            }

            // Sentinel entries: code 0 named None, reachable by the keys "" and "NONE", and code
            // -1 under "All" with its case kept. They go into the maps before the file's records
            // and never into the list, so a file record with code 0 or -1, or mnemonic None, never
            // replaces them.
            FenreRelControllerData data = new FenreRelControllerData();
            data.CANCode = 0;
            data.Mnemonic = "None";
            controllerMessagesDataContainer.MnemonicToData.Add("", data);
            controllerMessagesDataContainer.MnemonicToData.Add(data.Mnemonic.ToUpper(), data);
            controllerMessagesDataContainer.CanCodeToData.Add(0, data);

            data = new FenreRelControllerData();
            data.CANCode = -1;
            data.Mnemonic = "All";
            controllerMessagesDataContainer.MnemonicToData.Add("All", data);
            controllerMessagesDataContainer.CanCodeToData.Add(-1, data);

            foreach (FenreRelControllerData controllerMessageData in controllerMessagesList)
            {
                controllerMessagesDataContainer.ControllerMessagesList.Add(controllerMessageData);

                // Records whose mnemonic contains the ZZZZZZZZZZZZZ marker stay in
                // ControllerMessagesList but are kept out of both maps and the mnemonic list.
                if (controllerMessageData.Mnemonic.Contains("ZZZZZZZZZZZZZ") == false)
                {
                    // Each insert checks for an existing key first, so the earliest record for a
                    // mnemonic or code wins, and later ones are reachable only through
                    // ControllerMessagesList.
                    if (controllerMessagesDataContainer.MnemonicToData.ContainsKey(controllerMessageData.Mnemonic.ToUpper()) == false)
                    {
                        controllerMessagesDataContainer.MnemonicToData.Add(controllerMessageData.Mnemonic.ToUpper(), controllerMessageData);
                    }
                    
                    if (controllerMessagesDataContainer.CanCodeToData.ContainsKey(controllerMessageData.CANCode) == false)
                    {
                        controllerMessagesDataContainer.CanCodeToData.Add(controllerMessageData.CANCode, controllerMessageData);
                    }

                    if (controllerMessagesDataContainer.AllMessagesMnemonic.Contains(controllerMessageData.Mnemonic.ToUpper()) == false)
                    {
                        controllerMessagesDataContainer.AllMessagesMnemonic.Add(controllerMessageData.Mnemonic.ToUpper());
                    }
                }
            }

            controllerMessagesDataContainer.CategoriesList = ReadCategories(controllerCommandsListFile, controllerMessagesDataContainer);

        }

        /// <summary>
        /// Each Category node yields one category. Member codes unknown to CanCodeToData are
        /// skipped silently, and a non-integer code throws
        /// FenreRelControllerDataHandler_InvalidDataInFile_Exception, aborting the load after the
        /// maps are already filled.
        /// </summary>
        private List<FenreRelMessageCategory> ReadCategories(string filePath, FenreRelControllerDataContainer controllerMessagesDataContainer)
        {
            System.Collections.Generic.List<FenreRelMessageCategory> categories = new System.Collections.Generic.List<FenreRelMessageCategory>();
            CyleZoXmlHandler xmlHandler = new CyleZoXmlHandler(filePath);

            System.Collections.Generic.List<System.Collections.Generic.List<CyleZoXmlHandler.TextNodeData>> categoriesList =
                xmlHandler.ReadSubNodesTextNodes("ControllerCommand/ControllerCommandCategoriesList/Category");

            foreach (System.Collections.Generic.List<CyleZoXmlHandler.TextNodeData> categoryXmlNodes in categoriesList)
            {
                FenreRelMessageCategory controllerMessagesCategory = new FenreRelMessageCategory();

                foreach (CyleZoXmlHandler.TextNodeData textNodeData in categoryXmlNodes)
                {
                    // The category joins the result as soon as its name is seen, and its
                    // MessagesList is created here, so CategoryName must come before any
                    // CategoryMemberCanCode in the node.
                    if (textNodeData.m_NodeName == "CategoryName")
                    {
                        controllerMessagesCategory.CategoryName = textNodeData.m_NodeText;
                        controllerMessagesCategory.MessagesList = new System.Collections.Generic.List<string>();
                        categories.Add(controllerMessagesCategory);
                    }

                    else if (textNodeData.m_NodeName == "CategoryMemberCanCode")
                    {
                        int canCode;
                        if (int.TryParse(textNodeData.m_NodeText, out canCode) == false)
                        {
                            throw new FenreRelControllerDataHandler_InvalidDataInFile_Exception();
                        }
                        if (controllerMessagesDataContainer.CanCodeToData.ContainsKey(canCode))
                        {
                            FenreRelControllerData controllerMessageData = controllerMessagesDataContainer.CanCodeToData[canCode];
                            // Members are stored by mnemonic in the record's original case, not
                            // upper-cased; code 0 resolves to the sentinel None.
                            controllerMessagesCategory.MessagesList.Add(controllerMessageData.Mnemonic);
                        }
                    }
                }
            }

            return categories;
        }




    }
}
