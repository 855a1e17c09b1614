/*
 * Holds the loaded message set in several views: the ordered list, maps by mnemonic and by CAN
 * code, the mnemonic list and the categories. The lookup methods read these collections directly.
 * GetCategoryCommandsList, GetArrayIndexByCanID, GetEntryByIndex and GetEntryByCanID throw on a
 * container that was never loaded, while GetDataFromMnemonic and GetInPortMessage return null or
 * an empty string.
 */
using System;
using System.Collections.Generic;

namespace PriveVel
{
    /// <summary>
    /// Process-wide singleton filled by FenreRelControllerDataHandler.InitCommandsList. Every
    /// property stays null until that runs.
    /// </summary>
    public class FenreRelControllerDataContainer
    {
        static FenreRelControllerDataContainer m_Instance = null;

        public List<FenreRelControllerData> ControllerMessagesList
        {
            get;
            set;
        }

        public Dictionary<string, FenreRelControllerData> MnemonicToData
        {
            get;
            set;
        }

        public Dictionary<int, FenreRelControllerData> CanCodeToData
        {
            get;
            set;
        }

        public List<string> AllMessagesMnemonic
        {
            get;
            set;
        }

        public List<FenreRelMessageCategory> CategoriesList
        {
            get;
            set;
        }


        public static FenreRelControllerDataContainer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelControllerDataContainer();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Returns the first category whose name matches exactly, as the category's own list
        /// object, so changes by the caller show up in the container. Returns null when no name
        /// matches.
        /// </summary>
        public List<string> GetCategoryCommandsList(string category)
        {
            foreach (FenreRelMessageCategory messageCategory in this.CategoriesList)
            {
                if (messageCategory.CategoryName == category)
                {
                    return messageCategory.MessagesList;
                }
            }

            return null;
        }

        public FenreRelControllerData GetDataFromMnemonic(string mnemonic)
        {
            if (MnemonicToData == null)
            {
                return null;
            }
            // The loader stores keys upper-cased, except the sentinel keys "" and "All", so
            // callers pass upper case.
            if (!MnemonicToData.ContainsKey(mnemonic))
            {
                return null;
            }
            return MnemonicToData[mnemonic];
        }

        /// <summary>
        /// Position in ControllerMessagesList of the entry with this CAN code, or -1.
        /// </summary>
        public int GetArrayIndexByCanID(int canCode)
        {
            return ControllerMessagesList.FindIndex(data => data.CANCode == canCode);
        }

        public FenreRelControllerData GetEntryByIndex(int index)
        {
            // Throws ArgumentOutOfRangeException outside 0 to Count-1; indexes match those from
            // GetArrayIndexByCanID.
            return ControllerMessagesList[index];
        }

        /// <summary>
        /// Returns null for an unknown CAN code.
        /// </summary>
        public FenreRelControllerData GetEntryByCanID(int canCode)
        {
            return CanCodeToData.ContainsKey(canCode) ? CanCodeToData[canCode] : null;
        }

        /// <summary>
        /// Drops the singleton. The next Instance access builds an empty container, while
        /// references already held keep the old one.
        /// </summary>
        public static void ZeroInstance()
        {
            m_Instance = null;
        }

        /// <summary>
        /// Returns "AInPort[1]" when the AINPORT entry exists and is an array, "AInPort" when it is
        /// missing or not an array, and "" before the maps exist. It reads the singleton, not this
        /// object.
        /// </summary>
        public string GetInPortMessage()
        {
            if (Instance.MnemonicToData == null)
            {
                return "";
            }
            string inPortMessage = "AInPort";

            if ((Instance.MnemonicToData.ContainsKey("AInPort".ToUpper()) == true) &&
                (Instance.MnemonicToData["AInPort".ToUpper()].IsArray == FenreRelControllerData.BoolData.True))
            {
                inPortMessage += "[1]";
            }

            return inPortMessage;
        }

    }
}
