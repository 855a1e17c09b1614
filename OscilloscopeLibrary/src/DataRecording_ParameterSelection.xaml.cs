using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Xml.Linq;
using LanleRia;
using PriveVel;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Picks one drive parameter with its axis and array index. A category (com_sort) and a name
    /// (com_Single) from the trigger-source list select the parameter's mnemonic, which can also
    /// be typed in. The same selection stands in the DataRecording page for its trigger source.
    /// </summary>
    public partial class DataRecording_ParameterSelection : UserControl
    {
        //! display name -> mnemonic, read from the trigger-source list
        public Dictionary<string, string> m_dicCH_ENParameters = new Dictionary<string, string>();
        //! display names of each category, in com_sort order
        private List<List<string>> m_CategoriesItems = new List<List<string>>();

        public DataRecording_ParameterSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the trigger-source list (English when Parameter.comboboxStyle is set), lists the
        /// drive's parameters and its axes.
        /// </summary>
        public void Init()
        {
            string listFile = Parameter.comboboxStyle ? "自定义触发源清单EN.xml" : "自定义触发源清单CN.xml";
            XDocument cOSCDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\示波器观察源配置文件\\" + listFile));

            m_dicCH_ENParameters.Clear();
            m_CategoriesItems.Clear();
            foreach (string category in new string[] { "Position", "Speed", "Current", "Voltage", "Control", "Digi", "Array" })
            {
                Dictionary<string, string> dic_ParemeterToAP = new Dictionary<string, string>();
                DataRecording.GetElements(cOSCDoc.Root.Elements(category), dic_ParemeterToAP, "Left");
                List<string> items = new List<string>();
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    // An Array entry holds the array size as its value, so it is shown by its key.
                    string displayName = category == "Array" ? paremeterToAP.Key : paremeterToAP.Value;
                    items.Add(displayName);
                    m_dicCH_ENParameters[displayName] = paremeterToAP.Key;
                }
                m_CategoriesItems.Add(items);
            }

            CBOX_SelectMessages.Items.Clear();
            foreach (string messageMnemonic in FenreRelControllerDataContainer.Instance.AllMessagesMnemonic)
            {
                FenreRelControllerData messageData = FenreRelControllerDataContainer.Instance.MnemonicToData[messageMnemonic.ToUpper()];
                if (messageData.IsParameter == FenreRelControllerData.BoolData.True)
                {
                    CBOX_SelectMessages.Items.Add(messageData.Mnemonic);
                }
            }

            CBOX_SelectAxis.Connect();
        }

        /// <summary>
        /// The selected parameter, or null when the mnemonic shown is not one of the drive's.
        /// </summary>
        public FenreRelControllerData ParameterData
        {
            get { return FenreRelControllerDataContainer.Instance.GetDataFromMnemonic(CBOX_SelectMessages.Text.ToUpper()); }
            set { CBOX_SelectMessages.Text = value.Mnemonic; }
        }

        public string AxisLetter
        {
            get { return CBOX_SelectAxis.Text; }
            set { CBOX_SelectAxis.Text = value; }
        }

        /// <summary>
        /// The 1-based array index typed in, or -1 when the parameter is not an array.
        /// </summary>
        public int ArrayIndex
        {
            get
            {
                FenreRelControllerData parameter = ParameterData;
                if (parameter == null || parameter.IsArray == FenreRelControllerData.BoolData.False)
                {
                    return -1;
                }
                int index = 0;
                int.TryParse(TBOX_SelectIndex.Text, out index);
                return index;
            }
            set { TBOX_SelectIndex.Text = value.ToString(); }
        }

        public void Clear()
        {
            TBOX_SelectIndex.Text = "";
            CBOX_SelectMessages.Items.Clear();
            CBOX_SelectAxis.Disconnect(false);
        }

        private void com_sort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            com_Single.Items.Clear();
            if (com_sort.SelectedIndex < 0 || com_sort.SelectedIndex >= m_CategoriesItems.Count)
            {
                return;
            }
            foreach (string item in m_CategoriesItems[com_sort.SelectedIndex])
            {
                com_Single.Items.Add(item);
            }
            com_Single.SelectedIndex = 0;
        }

        private void com_Single_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string displayName = com_Single.SelectedItem as string;
            if (displayName == null || !m_dicCH_ENParameters.ContainsKey(displayName))
            {
                return;
            }
            CBOX_SelectMessages.Text = m_dicCH_ENParameters[displayName];
            // Vel is always taken at index 1, an analog input port at its place in the list.
            if (m_dicCH_ENParameters[displayName] == "Vel")
            {
                TBOX_SelectIndex.Text = "1";
            }
            if (m_dicCH_ENParameters[displayName] == "AInPort")
            {
                TBOX_SelectIndex.Text = com_Single.SelectedIndex.ToString();
            }
        }
    }
}
