/*
 * Builds a joint model code from nine drop-down lists and sends a packed form of the first seven
 * choices to the device. On load, InitComboBox fills the lists from one XML options file. Readxml
 * then restores the saved selections and derives the code fragments t1–t9. Each later selection
 * change refreshes its fragment and rebuilds the code shown in Info through UpdataInfo; for boxes
 * 1–7 it also writes the new index back to xmlpath. Apply_Click turns the seven indices into one
 * number, sends it as an assignment command and raises BtnApplyClicked.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;


using System.Collections.Generic;

using System.Windows.Controls;

using System.Windows.Shapes;
using System.Windows.Resources;


using BelviVo;
using VelraZo;
using System.Xml;

using OscilloscopeLibrary;

using System.Xml.Linq;

namespace CyleZo
{
    /// <summary>
    /// WriteDeveiceInfo.xaml 的交互逻辑
    /// </summary>
    public partial class WriteDeveiceInfo : Window
    {

        /// <summary>
        /// Raised at the end of Apply_Click after the send. Having no subscribers is allowed,
        /// because the call is null-checked.
        /// </summary>
        public event EventHandler BtnApplyClicked;

        private List<string> m_CommandsList;
        private CommandListSender m_CommandListSender;
        private List<string> m_MessagesList;

        /// <summary>
        /// Starts as "first" and becomes "close" when the window is closing. It is public, so code
        /// outside the class can read it.
        /// </summary>
        public string m_ONOFF = "first";


        int Index1, Index2, Index3, Index4, Index5, Index6, Index7;
        string HistoryPath;
        string ComboBoxIndexFilePath;
        /// <summary>
        /// Holds the saved selected index of boxes 1 to 7, one node per box under 出厂信息. Each
        /// selection change in those boxes rewrites its node.
        /// </summary>
        public string xmlpath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml");

        // 关节结构型号设置参数
        public string xmlpath2 = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Action_log_configuration_file.xml");


        /// <summary>
        /// Code fragments from the current selections of boxes 1 to 9, joined by UpdataInfo. They
        /// start empty, so a fragment not yet set adds nothing to the code.
        /// </summary>
        private string t1 = "";
        private string t2 = "";
        private string t3 = "";
        private string t4 = "";
        private string t5 = "";
        private string t6 = "";
        private string t7 = "";
        private string t8 = "";
        private string t9 = "";

        /// <summary>
        /// Item lists filled by InitComboBox: Option1–Option7 feed boxes 1–7, s_Client feeds box 8
        /// and s_Motor feeds box 9.
        /// </summary>
        private List<string> Option1 = new List<string>();
        private List<string> Option2 = new List<string>();
        private List<string> Option3 = new List<string>();
        private List<string> Option4 = new List<string>();
        private List<string> Option5 = new List<string>();
        private List<string> Option6 = new List<string>();
        private List<string> Option7 = new List<string>();
        private List<string> s_Client = new List<string>();
        private List<string> s_Motor = new List<string>();
        //参数配置界面构造函数

        public WriteDeveiceInfo()
        {
            InitializeComponent();

            m_MessagesList = new List<string>();
            m_CommandListSender = new CommandListSender();

        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            m_MessagesList.Clear();
            int k;
            // Each box adds its index plus one as text, and the joined string is read as
            // hexadecimal, so box 1 is the most significant digit. Example: indices 0,1,0,2,0,0,1
            // give "1213112", which is 0x1213112 = 18952466. A box with no selection (index -1)
            // adds "0". An index of 9 or more adds two characters and makes the number longer.
            k = Convert.ToInt32((COMBOX_1.SelectedIndex + 1).ToString() + (COMBOX_2.SelectedIndex + 1).ToString() + (COMBOX_3.SelectedIndex + 1).ToString()
                + (COMBOX_4.SelectedIndex + 1).ToString() + (COMBOX_5.SelectedIndex + 1).ToString() + (COMBOX_6.SelectedIndex + 1).ToString()
                + (COMBOX_7.SelectedIndex + 1).ToString(), 16);


         
                // Gives one line ending in a carriage return, for example
                // "ACustomArray[5]=18952466".
                m_MessagesList.Add("ACustomArray[5]=" + (k).ToString() + "\r");
       


                m_CommandListSender.Send(m_MessagesList, true);


                // Runs only after Send has returned.
                if (null != BtnApplyClicked){
                    BtnApplyClicked(this, EventArgs.Empty);
                }

        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

            // The lists must be filled first, because Readxml sets SelectedIndex and then reads
            // Items at that index, which would be out of range while the boxes are empty.
            InitComboBox();
            Readxml();
        }

        //窗口关闭事件
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "close";
            RetrieveData.CloseWrite();
           
        }

        //初始化下拉菜单
        private void InitComboBox()
        {
            // Clearing first stops a repeated call from appending the same options twice.
            Option1.Clear();
            Option2.Clear();
            Option3.Clear();
            Option4.Clear();
            Option5.Clear();
            Option6.Clear();
            Option7.Clear();
            s_Client.Clear();
            s_Motor.Clear();

            Dictionary<string, string> dicionary = new Dictionary<string, string>();

            // All nine lists come from this one file, from the sections Type1–Type7, Model and
            // Ratio, each read with "Left". Only the dictionary values are kept, in the
            // dictionary's enumeration order.
            XDocument xdoc = XDocument.Load(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\初测界面管理\\下拉框配置文件.xml"));
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Type1"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                Option1.Add(pair.Value);
            }
            // The shared dictionary is emptied after each section, so the next list does not
            // inherit the previous section's entries.
            dicionary.Clear();

            MotionGeneralServices.GetElements(xdoc.Root.Elements("Type2"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                Option2.Add(pair.Value);
            }
            dicionary.Clear();

            MotionGeneralServices.GetElements(xdoc.Root.Elements("Type3"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                Option3.Add(pair.Value);
            }
            dicionary.Clear();

            MotionGeneralServices.GetElements(xdoc.Root.Elements("Type4"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                Option4.Add(pair.Value);
            }
            dicionary.Clear();

            MotionGeneralServices.GetElements(xdoc.Root.Elements("Type5"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                Option5.Add(pair.Value);
            }
            dicionary.Clear();

            MotionGeneralServices.GetElements(xdoc.Root.Elements("Type6"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                Option6.Add(pair.Value);
            }
            dicionary.Clear();

            MotionGeneralServices.GetElements(xdoc.Root.Elements("Type7"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                Option7.Add(pair.Value);
            }
            dicionary.Clear();

            XDocument xdoc2 = XDocument.Load(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\初测界面管理\\下拉框配置文件.xml"));
            Dictionary<string, string> dicionary2 = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Model"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                s_Client.Add(pair.Value);
            }
            dicionary.Clear();

            MotionGeneralServices.GetElements(xdoc.Root.Elements("Ratio"), dicionary, "Left");
            foreach (KeyValuePair<string, string> pair in dicionary)
            {
                s_Motor.Add(pair.Value);
            }
            dicionary.Clear();

            // A List<string> raises no change notifications, so later edits to these lists are not
            // picked up by the boxes automatically.
            COMBOX_1.ItemsSource = Option1;
            COMBOX_2.ItemsSource = Option2;
            COMBOX_3.ItemsSource = Option3;
            COMBOX_4.ItemsSource = Option4;
            COMBOX_5.ItemsSource = Option5;
            COMBOX_6.ItemsSource = Option6;
            COMBOX_7.ItemsSource = Option7;

            COMBOX_8.ItemsSource = s_Client;
            COMBOX_9.ItemsSource = s_Motor;
        }
        //读取下拉菜单历史数据
        private void Readxml()
        {
            string defaultValue = "";
            // Boxes 1–7 are restored from xmlpath and boxes 8–9 from xmlpath2. Each stored value
            // must parse as an integer and be a valid index, because the lines below read Items at
            // that index.
            COMBOX_1.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "出厂信息//安装类型", defaultValue));
            COMBOX_2.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "出厂信息//长度承载", defaultValue));
            COMBOX_3.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "出厂信息//制动器类型", defaultValue));
            COMBOX_4.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "出厂信息//通孔直径", defaultValue));
            COMBOX_5.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "出厂信息//通信类型", defaultValue));
            COMBOX_6.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "出厂信息//扭矩传感器", defaultValue));
            COMBOX_7.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "出厂信息//输出端编码器", defaultValue));

            COMBOX_8.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//关节型号", defaultValue));
            COMBOX_9.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//减速比", defaultValue));

            // Most fragments are the first space-separated word of the item, so "A something"
            // gives "A". Box 4 uses its whole text, box 5 only its first character, and boxes 8
            // and 9 have the labels 型号 and 减速比 removed.
            t1 = COMBOX_1.Items[COMBOX_1.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
            t2 = COMBOX_2.Items[COMBOX_2.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
            t3 = COMBOX_3.Items[COMBOX_3.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
            t4 = COMBOX_4.Text;
            t5 = COMBOX_5.Text.Substring(0, 1);
            t6 = COMBOX_6.Items[COMBOX_6.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
            t7 = COMBOX_7.Items[COMBOX_7.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
            t8 = COMBOX_8.Items[COMBOX_8.SelectedIndex].ToString().Replace("型号", "");
            t9 = COMBOX_9.Items[COMBOX_9.SelectedIndex].ToString().Replace("减速比", "");
            
            // Called once here so that Info shows the restored code even if no selection changes
            // afterwards.
            UpdataInfo();
        }

        //响应下拉菜单改变事件
        private void COMBOX_1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
           
                // Reads Items at SelectedIndex, so a selection (index 0 or above) is needed. The
                // fragment is updated before UpdataInfo, so the shown code includes the new
                // choice; the index is saved after that.
                t1 = COMBOX_1.Items[COMBOX_1.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
                UpdataInfo();
                XmlWriter.writeNodeValue(xmlpath, "出厂信息//安装类型", (COMBOX_1.SelectedIndex).ToString());
         

        }

        private void COMBOX_2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            t2 = COMBOX_2.Items[COMBOX_2.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
            UpdataInfo();
            XmlWriter.writeNodeValue(xmlpath, "出厂信息//长度承载", (COMBOX_2.SelectedIndex).ToString());

        }

        private void COMBOX_3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            t3 = COMBOX_3.Items[COMBOX_3.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];

            UpdataInfo();
            XmlWriter.writeNodeValue(xmlpath, "出厂信息//制动器类型", (COMBOX_3.SelectedIndex).ToString());

        }

        private void COMBOX_4_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            t4 = COMBOX_4.Items[COMBOX_4.SelectedIndex].ToString();
            UpdataInfo();
            XmlWriter.writeNodeValue(xmlpath, "出厂信息//通孔直径", (COMBOX_4.SelectedIndex).ToString());
        }

        private void COMBOX_5_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
           
                // An empty or single-space Text ends the handler early and leaves t5, Info and the
                // saved index as they were. Otherwise t5 becomes the item's first character.
                if (COMBOX_5.Text == "" || COMBOX_5.Text == " ") return;
                t5 = COMBOX_5.Items[COMBOX_5.SelectedIndex].ToString().Substring(0, 1);
    
                UpdataInfo();
                XmlWriter.writeNodeValue(xmlpath, "出厂信息//通信类型", (COMBOX_5.SelectedIndex).ToString());

        }

        private void COMBOX_6_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            t6 = COMBOX_6.Items[COMBOX_6.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
            UpdataInfo();
            XmlWriter.writeNodeValue(xmlpath, "出厂信息//扭矩传感器", (COMBOX_6.SelectedIndex).ToString());

        }

        private void COMBOX_7_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            t7 = COMBOX_7.Items[COMBOX_7.SelectedIndex].ToString().Split(new Char[] { ' ' })[0];
            UpdataInfo();
            XmlWriter.writeNodeValue(xmlpath, "出厂信息//输出端编码器", (COMBOX_7.SelectedIndex).ToString());

        }

        /// <summary>
        /// Boxes 8 and 9 update the code but save nothing here. Their indices in xmlpath2 are only
        /// read, in Readxml.
        /// </summary>
        private void COMBOX_8_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            t8 = COMBOX_8.Items[COMBOX_8.SelectedIndex].ToString().Replace("型号","");
            UpdataInfo();
        }

        private void COMBOX_9_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            t9 = COMBOX_9.Items[COMBOX_9.SelectedIndex].ToString().Replace("减速比", "");
            UpdataInfo();
        }

        
        /// <summary>
        /// Layout: "eRob" + t8 + t2 + t9 + t1, a dash, t3 + t7, a dash, then t4 + t5 + t6. Example:
        /// t8 "100", t2 "L", t9 "50", t1 "A", t3 "B", t7 "C", t4 "20", t5 "E", t6 "T" give
        /// "eRob100L50A-BC-20ET".
        /// </summary>
        private void UpdataInfo()
        {
            // Rewrites the field itself, so "70S" stays "70" until box 8 changes again. A 70S code
            // therefore shows as eRob70 and keeps the box 2 fragment.
            if (t8 == "70S")
                t8 = "70";


            // For 70F, the box 2 part drops out of the code.
            string part2 = t2;
            // Only the local copy is blanked, so t2 is kept and comes back once box 8 moves off
            // 70F.
            if (t8 == "70F")
            {
                part2 = "";
            }
            Info.Text = "eRob" + t8 + part2 + t9 + t1 + "-" + t3 + t7 + "-" + t4 + t5 + t6;
        }
    }
}
