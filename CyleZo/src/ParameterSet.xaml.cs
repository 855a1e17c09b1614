/*
 * Provides a window for choosing a joint's version, model, gear ratio and encoder type, which
 * together locate a factory-parameter ConfigFile.xml, and for writing or checking those
 * parameters. On load, the four option lists are read from Combobox.xml and bound to the combo
 * boxes, and the saved indices are restored from a settings file, which fires the selection
 * handlers. Each selection handler updates a shared static text, rebuilds Parameter.xmlPath and
 * saves its index back. A comparison fills Parameter's shared lists and hands off to Quality;
 * showProgress and showDifference then report back, and showDifference re-enables the compare
 * button and clears the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using OscilloscopeLibrary;
using LanleRia;

namespace CyleZo
{
    /// <summary>
    /// ParameterSet.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterSet : Window
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently created window.
        /// </summary>
        public static ParameterSet instance;
        public ParameterSet()
        {
            InitializeComponent();
            m_MotionGeneralServices = new MotionGeneralServices();
            instance = this;
        }
        MotionGeneralServices m_MotionGeneralServices;
        string m_Axis;
        public string Axis
        {
            get { return m_Axis; }
            set
            {
                // Null or empty values are ignored, so the previous axis is kept.
                if (value == null || value == "") return;
                m_Axis = value;
            }
        }

        /// <summary>
        /// Starts as "first" and is set to "Close" by both close paths.
        /// </summary>
        public string m_ONOFF = "first";
        //关闭查询性页面
        public void Disconnect(bool isCommunicationError = false)
        {
            // Closes the window, marks it closed and notifies RetrieveData, in that order.
            // ClosePreviewMouseLeftButtonDown does the same steps.
            this.Close();
            m_ONOFF = "Close";
            RetrieveData.ParameterSetClose();
        }
        #region 下拉框设置
        /// <summary>
        /// 记录配置文件路径，便于修改完下拉框数值后保留设置值
        /// </summary>
        public string xmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml");
        /// <summary>
        /// 设置下拉框参数
        /// </summary>
        public List<string> s_Version = new List<string>();
        /// <summary>
        /// Filled by readSelectXML in dictionary order and bound by reference as combo box sources.
        /// </summary>
        public List<string> s_Model = new List<string>();
        public List<string> s_Ratio = new List<string>();
        public List<string> s_Multi = new List<string>();
        //xaml版本，xaml版本
        public static string versionText = "";
        //xaml型号，xml型号
        public static string modelText = "";
        //xaml减速比，xml减速比
        public static string gearationText = "";
        //xaml单多圈，xml单多圈
        public static string encoderText = "";

        /// <summary>
        /// Saved combo box indices read at load time and applied by autoChoice.
        /// </summary>
        public static int m_eRobVersion = 0;
        public static int m_eRobModel = 0;
        public static int m_eRobGearation = 0;
        public static int m_eRobEncoder = 0;

        public string parameterPath = "";

        /// <summary>
        /// 配置文件中版本改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Select_Version_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            string versionSelect = Select_Version.SelectedItem.ToString();
            // Keeps only the text after the last colon, trimmed, so "Version: V2 " becomes "V2".
            // If there is no colon, LastIndexOf gives -1 and the whole string is used, trimmed.
            versionText = versionSelect.Substring(versionSelect.LastIndexOf(':') + 1).Trim();
            // Rebuilds the path from all four texts, so a text that is still empty leaves an empty
            // folder segment.
            setDocumentPath();
            //保存所选序号
            XmlWriter.writeNodeValue(xmlpath, "参数管理界面//版本号", Select_Version.SelectedIndex.ToString());

        }
        /// <summary>
        /// 配置文件中型号改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Select_model_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            string modelSelect = Select_model.SelectedItem.ToString();
            // Same colon rule as the version handler.
            modelText = modelSelect.Substring(modelSelect.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            XmlWriter.writeNodeValue(xmlpath, "参数管理界面//关节型号", Select_model.SelectedIndex.ToString());

        }
        /// <summary>
        /// 配置文件中减速比改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Select_gearation_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            string gearationSelect = Select_gearation.SelectedItem.ToString();
            // Same colon rule as the version handler.
            gearationText = gearationSelect.Substring(gearationSelect.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            XmlWriter.writeNodeValue(xmlpath, "参数管理界面//减速比", Select_gearation.SelectedIndex.ToString());

        }
        /// <summary>
        /// 配置文件中编码器连接方式改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Select_encoderType_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            string encoderSelect = Select_encoderType.SelectedItem.ToString();
            // Same colon rule as the version handler.
            encoderText = encoderSelect.Substring(encoderSelect.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            XmlWriter.writeNodeValue(xmlpath, "参数管理界面//单多圈", Select_encoderType.SelectedIndex.ToString());

        }
        #endregion
        /// <summary>
        /// 下载配置文件写入按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Write_Click_1(object sender, RoutedEventArgs e)
        {
            // Loads the factory-parameter section of the currently selected ConfigFile.xml before
            // the write command is sent.
            XmlReader.GetXMLKV(Parameter.xmlPath, "出厂参数");
            m_MotionGeneralServices.writeCommand("A", true);
        }

        /// <summary>
        /// 下载配置文件比较按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Compare_Click_1(object sender, RoutedEventArgs e)
        {
            // Flags the shared Parameter state as being in a comparison.
            Parameter.compareMode = true;
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Clears the output and all four shared lists so that results from a previous
                    // run are not mixed in.
                    txt_Guide.Text = "";
                    Parameter.txtGuide = "";
                    Parameter.configCommandsList1.Clear();
                    Parameter.configCommandsList2.Clear();
                    Parameter.configCommandsList3.Clear();
                    Parameter.configCommandsList4.Clear();
                    if (File.Exists(Parameter.xmlPath))
                    {
                        // Disabled until showDifference re-enables it, which blocks a second
                        // comparison while one is running.
                        btn_Compare.IsEnabled = false;
                        XmlReader.GetXMLKV(Parameter.xmlPath, "出厂参数");
                        foreach (var kv in Parameter.xmlDic)
                        {
                            // For EncType, every '0' character is removed before storing, so "10"
                            // and "01" both become "1".
                            if (kv.Key == "EncType")
                            {
                                // List1 and list3 grow together, so the key at index i in list1
                                // matches the expected value at index i in list3.
                                Parameter.configCommandsList1.Add(kv.Key);
                                Parameter.configCommandsList3.Add(kv.Value.Replace("0", ""));
                            }
                            else
                            {
                                Parameter.configCommandsList1.Add(kv.Key);
                                Parameter.configCommandsList3.Add(kv.Value);
                            }
                        }
                        Quality.instance.getComparisonValue();
                    }
                    else
                    {
                        // When comboboxStyle is false the Chinese message is shown; otherwise the
                        // English one.
                        if (!Parameter.comboboxStyle)
                        {
                            System.Windows.MessageBox.Show("该型号配置文件不存在，无法进行核对！","提示");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("The model configuration file does not exist and cannot be verified", "提示");
                        }
                    }                 
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message,"提示");
                }
            }));
        }

        //显示对比结果
        public void showDifference()
        {
            // Runs through the Dispatcher, so it can be called from a thread that is not the UI
            // thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // An empty list4 is reported as no differences; otherwise the accumulated
                // Parameter.txtGuide text is printed.
                if (Parameter.configCommandsList4.Count < 1)
                {
                    txt_Guide.AppendText("出厂参数核对无误"+ "\r\n");
                    txt_Guide.ScrollToEnd();
                }
                else
                {
                    txt_Guide.AppendText("---------------------参数差异项---------------------" + "\r\n");
                    txt_Guide.AppendText(Parameter.txtGuide + "\r\n");
                    txt_Guide.ScrollToEnd();
                }
                // Re-enables the button disabled by btn_Compare_Click_1 and clears the lists, so
                // the next comparison starts empty.
                btn_Compare.IsEnabled = true;
                Parameter.configCommandsList1.Clear();
                Parameter.configCommandsList2.Clear();
                Parameter.configCommandsList3.Clear();
                Parameter.configCommandsList4.Clear();
            }));
        }

        //显示进度
        public void showProgress()
        {
            // compareProgress is zero-based, so a value of 4 with 20 keys shows "5/20". It sets
            // txt_Guide directly without the Dispatcher, so the caller must already be on the UI
            // thread.
            txt_Guide.Text = "核对进度：" + (Parameter.compareProgress + 1).ToString() + "/" + Parameter.configCommandsList1.Count.ToString() + "\r\n";

        }

        /// <summary>
        /// 设置路径
        /// </summary>
        public void setDocumentPath()
        {
            // With the four texts a, b, c, d this gives
            // BaseDirectory\CyleZoDriver\configFile\eRobs\ParaFile\a\b\c\d\ConfigFile.xml.
            Parameter.xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\ParaFile\" + versionText + "\\" + modelText + "\\" + gearationText + "\\" + encoderText + "\\ConfigFile.xml");
        }

        #region 读取xml文件

        /// <summary>
        /// 读取配置文件中的4个参数
        /// </summary>
        private void readSelectXML()
        {
            // The lists are cleared first so that loading again does not append duplicates.
            s_Version.Clear();
            s_Model.Clear();
            s_Ratio.Clear();
            s_Multi.Clear();
            XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\ParaFile\Page\Combobox.xml"));

            // One dictionary is reused for the four element groups and is cleared between them, so
            // each list gets only its own group's values.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(doc.Root.Elements("Version"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Version.Add(kvp.Value);
            }
            dict.Clear();
            MotionGeneralServices.GetElements(doc.Root.Elements("Model"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Model.Add(kvp.Value);
            }
            dict.Clear();
            MotionGeneralServices.GetElements(doc.Root.Elements("Ratio"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Ratio.Add(kvp.Value);
            }
            dict.Clear();
            MotionGeneralServices.GetElements(doc.Root.Elements("Multi"), dict, "Left");
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                s_Multi.Add(kvp.Value);
            }
        }
        /// <summary>
        /// 码盘下拉框出现的4个参数
        /// </summary>
        private void iniSelect()
        {
            // Plain List<string> sources do not raise change notifications, so later edits to the
            // lists show only after these sources are set again.
            Select_Version.ItemsSource = s_Version;
            Select_model.ItemsSource = s_Model;
            Select_gearation.ItemsSource = s_Ratio;
            Select_encoderType.ItemsSource = s_Multi;
        }
        /// <summary>
        /// 第一次进入界面，优先读取四个参数
        /// </summary>
        private void readConfigFiles()
        {
            string xml = "";
            // Convert.ToInt32 on a string throws FormatException if the stored value is not
            // numeric.
            m_eRobVersion = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "参数管理界面//版本号", xml));
            m_eRobModel = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "参数管理界面//关节型号", xml));
            m_eRobGearation = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "参数管理界面//减速比", xml));
            m_eRobEncoder = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "参数管理界面//单多圈", xml));
        }
        /// <summary>
        /// 自动选择四个下拉框
        /// </summary>
        private void autoChoice()
        {
            // Setting each index fires that box's SelectionChanged handler, which sets its text,
            // rebuilds the path and writes the same index back. The path is complete only once the
            // encoder box has been set.
            Select_Version.SelectedIndex = m_eRobVersion;
            Select_model.SelectedIndex = m_eRobModel;
            Select_gearation.SelectedIndex = m_eRobGearation;
            Select_encoderType.SelectedIndex = m_eRobEncoder;
        }

        #endregion

        #region 界面
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)    //界面最小化
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// 清除参数按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Clear_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the output text; the shared Parameter lists are not changed.
            txt_Guide.Text = "";
        }
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be down, which this left-button-down handler
            // provides.
            this.DragMove();
        }
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
            m_ONOFF = "Close";
            RetrieveData.ParameterSetClose();
        }
        #endregion

        /// <summary>
        /// 界面加载完成读取编码器配置文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            InitializeComponent();
            // The lists must be filled before they are bound, and the indices must be read before
            // autoChoice applies them, so this order is required.
            readSelectXML();
            iniSelect();
            readConfigFiles();
            autoChoice();
        }
    }
}
