/*
 * Drives a WPF window for the first test of a joint, with three jobs. It fills six drop-downs from
 * a drop-down XML file, restores their last indexes from an action-log XML file and writes each
 * new choice back. It then has a DataControlsUploader fill text boxes for MapType, MaxPWM and the
 * MapTable entries. Its automatic check reads the chosen model's ConfigFile.xml and chains
 * one-shot timers that fetch one parameter at a time into txt_data before comparing every value
 * with its standard. Its deformation check starts the motor, opens an oscilloscope, then polls
 * until sampling finishes and tests the peak values against a tolerance. The steps share state
 * through LanleRia.Parameter static fields and s_index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;
using CyleZo;
using LanleRia;
using PriveVel;
using BelviVo;
using System.Timers;
using System.Net.Http;
using System.Net.Http.Headers;
using VelraZo;
using System.IO;

namespace CyleZo
{
    /// <summary>
    /// WriteParameters_test.xaml 的交互逻辑
    /// </summary>
    public partial class WriteParameters_test : Window
    {
        /// <summary>
        /// Command names handed to the uploader. Window_Loaded sets the full table list, and each
        /// step of the automatic check replaces it with a one-name list.
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// Pairs each command name with the control that shows its value. During the automatic
        /// check it holds one entry that points at txt_data.
        /// </summary>
        private Dictionary<String, Control> m_CommandStringToControl;
        /// <summary>
        /// Created in Window_Loaded, so StartUploadingData must not run before the window has
        /// loaded.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        //连接状态
        private bool tdStatus = false;
        /// <summary>
        /// Motor command strings, rebuilt each time by ContinuousRelative and WaitCommand_22 before
        /// sending.
        /// </summary>
        List<String> m_MessagesList;//发送命令参数
        /// <summary>
        /// Replaced with a new sender each time commands are sent.
        /// </summary>
        private CommandListSender m_CommandListSender;

        private MotionGeneralServices m_MotionGeneralServices;

        //自动比对参数
        public int s_index = 0;
        /// <summary>
        /// Option texts read by readSelectXML; s_Client feeds Select_User, and the other lists feed
        /// the combo box of the matching kind.
        /// </summary>
        public List<string> s_Motor = new List<string>();
        public List<string> s_Model = new List<string>();
        public List<string> s_Ratio = new List<string>();
        public List<string> s_Multi = new List<string>();
        public List<string> s_Mount = new List<string>();
        public List<string> s_Client = new List<string>();

        /// <summary>
        /// These indexes are static, so every instance of this window shares them. readConfigFiles
        /// sets them and autoChoice applies them.
        /// </summary>
        public static int m_eRobMotor;
        public static int m_eRobModel;
        public static int m_eRobUser;
        public static int m_eRobGearation;
        public static int m_eRobEncoder;
        public static int m_install;
        /// <summary>
        /// Deformation tolerance, loaded from xmlpath and shown in TBOX_DefErr. WaitCommand_22
        /// falls back to it when the box text is not a number.
        /// </summary>
        public static int m_DeformMotorErr;
        /// <summary>
        /// Read by other windows to decide whether to reopen this one: "first" before loading, ""
        /// once loaded, and "Close" after closing, the same pattern btn_Test1_Click checks on
        /// ParametersView.
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Action-log file that keeps the last drop-down indexes and the tolerance; readConfigFiles
        /// reads it and the SelectionChanged handlers write to it.
        /// </summary>
        public string xmlpath=System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Action_log_configuration_file.xml");
        public WriteParameters_test()
        {
            InitializeComponent();
            m_MotionGeneralServices = new MotionGeneralServices();
        }

        /// <summary>
        /// 连接
        /// </summary>
        public void Connect()
        {
            // Must be set before the thread starts, because the loop exits as soon as it sees
            // false.
            tdStatus = true;
            System.Threading.Thread td1 = new System.Threading.Thread(() =>
            {
                while (tdStatus)
                {
                    // Polls once a second. Each new status string raises txt_Recstat_TextChanged,
                    // which starts the deformation wait when the status reads "4".
                    System.Threading.Thread.Sleep(1000);
                    // The loop runs off the UI thread, so the text box can only be set through the
                    // Dispatcher.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        txt_Recstat.Text = LanleRia.Parameter.m_RecStatString;                       
                    }));
                }
            });
            // A background thread does not keep the process alive after the windows close.
            td1.IsBackground = true;
            td1.Start();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so a ParametersView is fetched as
        /// soon as this window is constructed. btn_Test1_Click swaps it for a new one once its
        /// m_ONOFF reads "Close".
        /// </summary>
        private ParametersView m_ParametersView = RetrieveData.OpenView();

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_ONOFF = "";
            m_DataControlsUploader = new DataControlsUploader();
            // The lists must be filled before iniSelect binds them. A plain List raises no change
            // events, so items added after binding would not appear.
            readSelectXML();//读取
            iniSelect();//添加选择
            setDocumentPath();
            // readConfigFiles must come before autoChoice, which applies the indexes it loads.
            // Setting those indexes raises the SelectionChanged handlers, which write the same
            // values back to xmlpath.
            readConfigFiles();
            autoChoice();
            // Both the list and the map must exist before StartUploadingData passes them to the
            // uploader.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
        }

        private void readConfigFiles()
        {
            // An empty extra path, so every lookup uses only the node path under 初测界面.
            string xpath = "";
            // Convert.ToInt32 turns a null result into 0 and throws FormatException on non-numeric
            // text, which nothing here catches.
            m_eRobUser = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//用户类别", xpath));//select user
            m_eRobMotor = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//电机类型", xpath));
            m_eRobModel = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//关节型号", xpath));
            m_eRobGearation = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//减速比", xpath));
            m_eRobEncoder = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//单多圈", xpath));
            m_install = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//正反装", xpath));
            m_DeformMotorErr = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//允许弹性形变量误差", xpath));            
        }
        
        private void autoChoice()
        {
            // Each stored value is a position in the lists from readSelectXML. If the drop-down
            // file is reordered, the saved choices point at different entries.
            Select_User.SelectedIndex = m_eRobUser;
            Select_motor.SelectedIndex = m_eRobMotor;
            Select_model.SelectedIndex = m_eRobModel;
            Select_gearation.SelectedIndex = m_eRobGearation;
            Select_encoderType.SelectedIndex = m_eRobEncoder;
            Select_Mount.SelectedIndex = m_install;
            //电机型号赋值
            if(Select_motor.SelectedIndex == 0)//2代电机参数
            {
                LanleRia.Parameter.MotorType = "2代电机";
            }
            else 
            {
                LanleRia.Parameter.MotorType = "3代电机";
            }
            //允许弹性形变量误差
            TBOX_DefErr.Text= m_DeformMotorErr.ToString();
        }

        public void setDocumentPath()
        {
        }

        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            // Marks the window closed for code that checks m_ONOFF before reusing it.
            m_ONOFF = "Close";
            RetrieveData.WriteClose();
        }

        private void InitCommandList(out List<string> commandsList)
        {
            // Names are handed over in a fixed order: MapType, MaxPWM, MapTable 1 to 10, then
            // MapTable 100 to 110.
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("MapType", commandsList);//MapType
            RetrieveData.CommandsListVision("MaxPWM", commandsList);//MaxPWM
            RetrieveData.CommandsListVision("MapTable[1]", commandsList);//MapTable[1]
            RetrieveData.CommandsListVision("MapTable[2]", commandsList);//MapTable[2]
            RetrieveData.CommandsListVision("MapTable[3]", commandsList);//MapTable[3]
            RetrieveData.CommandsListVision("MapTable[4]", commandsList);//MapTable[4]
            RetrieveData.CommandsListVision("MapTable[5]", commandsList);//MapTable[5]
            RetrieveData.CommandsListVision("MapTable[6]", commandsList);//MapTable[6]
            RetrieveData.CommandsListVision("MapTable[7]", commandsList);//MapTable[7]
            RetrieveData.CommandsListVision("MapTable[8]", commandsList);//MapTable[8]
            RetrieveData.CommandsListVision("MapTable[9]", commandsList);//MapTable[9]
            RetrieveData.CommandsListVision("MapTable[10]", commandsList);//MapTable[10]
            RetrieveData.CommandsListVision("MapTable[100]", commandsList);//MapTable[100]
            RetrieveData.CommandsListVision("MapTable[101]", commandsList);//MapTable[101]
            RetrieveData.CommandsListVision("MapTable[102]", commandsList);//MapTable[102]
            RetrieveData.CommandsListVision("MapTable[103]", commandsList);//MapTable[103]
            RetrieveData.CommandsListVision("MapTable[104]", commandsList);//MapTable[104]
            RetrieveData.CommandsListVision("MapTable[105]", commandsList);//MapTable[105]
            RetrieveData.CommandsListVision("MapTable[106]", commandsList);//MapTable[106]
            RetrieveData.CommandsListVision("MapTable[107]", commandsList);//MapTable[107]
            RetrieveData.CommandsListVision("MapTable[108]", commandsList);//MapTable[108]
            RetrieveData.CommandsListVision("MapTable[109]", commandsList);//MapTable[109]
            RetrieveData.CommandsListVision("MapTable[110]", commandsList);//MapTable[110]

        }

        private void InitCommandStringToControl(out Dictionary<String, Control> commandStringToControl)
        {
            // Each name here matches a name in InitCommandList and is paired with the text box
            // that shows it. A name added to one method needs its partner in the other.
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("MapType", Tbox_Maptype, commandStringToControl);//MapType
            RetrieveData.CommandsDictVision("MaxPWM", Tbox_PWM, commandStringToControl);//MaxPWM
            RetrieveData.CommandsDictVision("MapTable[1]", Txt_1, commandStringToControl);//MapTable[1]
            RetrieveData.CommandsDictVision("MapTable[2]", Txt_2, commandStringToControl);//MapTable[2]
            RetrieveData.CommandsDictVision("MapTable[3]", Txt_3, commandStringToControl);//MapTable[3]
            RetrieveData.CommandsDictVision("MapTable[4]", Txt_4, commandStringToControl);//MapTable[4]
            RetrieveData.CommandsDictVision("MapTable[5]", Txt_5, commandStringToControl);//MapTable[5]
            RetrieveData.CommandsDictVision("MapTable[6]", Txt_6, commandStringToControl);//MapTable[6]
            RetrieveData.CommandsDictVision("MapTable[7]", Txt_7, commandStringToControl);//MapTable[7]
            RetrieveData.CommandsDictVision("MapTable[8]", Txt_8, commandStringToControl);//MapTable[8]
            RetrieveData.CommandsDictVision("MapTable[9]", Txt_9, commandStringToControl);//MapTable[9]
            RetrieveData.CommandsDictVision("MapTable[10]", Txt_10, commandStringToControl);//MapTable[10]
            RetrieveData.CommandsDictVision("MapTable[100]", Txt_100, commandStringToControl);//MapTable[100]
            RetrieveData.CommandsDictVision("MapTable[101]", Txt_101, commandStringToControl);//MapTable[101]
            RetrieveData.CommandsDictVision("MapTable[102]", Txt_102, commandStringToControl);//MapTable[102]
            RetrieveData.CommandsDictVision("MapTable[103]", Txt_103, commandStringToControl);//MapTable[103]
            RetrieveData.CommandsDictVision("MapTable[104]", Txt_104, commandStringToControl);//MapTable[104]
            RetrieveData.CommandsDictVision("MapTable[105]", Txt_105, commandStringToControl);//MapTable[105]
            RetrieveData.CommandsDictVision("MapTable[106]", Txt_106, commandStringToControl);//MapTable[106]
            RetrieveData.CommandsDictVision("MapTable[107]", Txt_107, commandStringToControl);//MapTable[107]
            RetrieveData.CommandsDictVision("MapTable[108]", Txt_108, commandStringToControl);//MapTable[108]
            RetrieveData.CommandsDictVision("MapTable[109]", Txt_109, commandStringToControl);//MapTable[109]
            RetrieveData.CommandsDictVision("MapTable[110]", Txt_110, commandStringToControl);//MapTable[110]
        }

        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {

            }));
            String m_UniqueCommand = "A";
            if (m_UniqueCommand == null || m_UniqueCommand == "")
            {
                m_UniqueCommand = "A";
            }
            // Uses whatever list and map the fields hold at this moment. That lets the same method
            // serve the full table at load time and each single-parameter read during the
            // automatic check.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl,m_UniqueCommand);
        }

        #region 客户类型
        private void Select_user_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string item = Select_User.SelectedItem.ToString();
            string index = Select_User.SelectedIndex.ToString();
            // Saves the index as text, not the option text, so readConfigFiles can turn it back
            // into an int on the next load.
            XmlWriter.writeNodeValue(xmlpath, "初测界面//用户类别", index);
        }

        private void readSelectXML()
        {
            // Clears all six lists first, so a second call does not append duplicates.
            s_Client.Clear();
            s_Motor.Clear();
            s_Model.Clear();
            s_Ratio.Clear();
            s_Multi.Clear();
            s_Mount.Clear();
            // The path is fixed under the application base directory; a missing file makes
            // XDocument.Load throw during Window_Loaded.
            XDocument xDoc = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\初测界面管理\\下拉框配置文件.xml"));
            // Reused for all six sections and cleared between them, so entries from one section do
            // not leak into the next.
            Dictionary<string, string> m_HeadStrList = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Client"), m_HeadStrList, "Left");
            // Only the values are kept, in the order the dictionary enumerates them, and that
            // order sets the positions that the saved indexes refer to.
            foreach (KeyValuePair<string, string> dyValue in m_HeadStrList)
            {
                s_Client.Add(dyValue.Value);
            }

            m_HeadStrList.Clear();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Motor"), m_HeadStrList, "Left");
            foreach (KeyValuePair<string, string> dyValue in m_HeadStrList)
            {
                s_Motor.Add(dyValue.Value);
            }

            m_HeadStrList.Clear();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Model"), m_HeadStrList, "Left");
            foreach (KeyValuePair<string, string> dyValue in m_HeadStrList)
            {
                s_Model.Add(dyValue.Value);
            }

            m_HeadStrList.Clear();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Ratio"), m_HeadStrList, "Left");
            foreach (KeyValuePair<string, string> dyValue in m_HeadStrList)
            {
                s_Ratio.Add(dyValue.Value);
            }

            m_HeadStrList.Clear();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Multi"), m_HeadStrList, "Left");
            foreach (KeyValuePair<string, string> dyValue in m_HeadStrList)
            {
                s_Multi.Add(dyValue.Value);
            }

            m_HeadStrList.Clear();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Mount"), m_HeadStrList, "Left");
            foreach (KeyValuePair<string, string> dyValue in m_HeadStrList)
            {
                s_Mount.Add(dyValue.Value);
            }
        }

        private void iniSelect()
        {
            // Binds the lists by reference. Any later change to them needs ItemsSource to be reset
            // before the combo boxes show it.
            this.Select_User.ItemsSource = s_Client;
            this.Select_motor.ItemsSource = s_Motor;
            this.Select_model.ItemsSource = s_Model;
            this.Select_gearation.ItemsSource = s_Ratio;
            this.Select_encoderType.ItemsSource = s_Multi;
            this.Select_Mount.ItemsSource = s_Mount;
        }

        #endregion

        #region 1电机类型
        private void Select_motor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string item = Select_motor.SelectedItem.ToString();
            string index = Select_motor.SelectedIndex.ToString();
            // Same pattern as the user handler: the SelectedIndex, as text, goes under 电机类型 in
            // xmlpath.
            XmlWriter.writeNodeValue(xmlpath, "初测界面//电机类型", index);
        }
        #endregion

        #region 2型号
        private void Select_model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string item = Select_model.SelectedItem.ToString();
            string index = Select_model.SelectedIndex.ToString();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//关节型号", index);
        }
        #endregion

        #region 3减速比
        private void Select_gearation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string item = Select_gearation.SelectedItem.ToString();
            string index = Select_gearation.SelectedIndex.ToString();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//减速比", index);
        }
        #endregion

        #region 编码器类型
        private void Select_Mount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string item = Select_Mount.SelectedItem.ToString();
            string index = Select_Mount.SelectedIndex.ToString();
            // Mount is stored under 正反装 and the single- or multi-turn choice under 单多圈;
            // btn_Test1_Click puts the Mount text before the encoder text in the config path.
            XmlWriter.writeNodeValue(xmlpath, "初测界面//正反装", index);
        }

        private void Select_encoderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string item = Select_encoderType.SelectedItem.ToString();
            string index = Select_encoderType.SelectedIndex.ToString();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//单多圈", index);
        }
        #endregion

        #region 参数自动核对

        #region 参数核对入口
        private void btn_Test1_Click(object sender, RoutedEventArgs e)
        {
            // When unfreeze3 is false, the button opens or refreshes the ParametersView instead of
            // running the automatic check.
            if (LanleRia.Parameter.unfreeze3 == false)
            {
                // A view whose m_ONOFF reads "Close" was shut and needs a new one, a view still at
                // "first" has never been loaded and only needs Show, and any other state calls
                // Actfun on the open view.
                if (m_ParametersView.m_ONOFF == "Close")
                {
                    m_ParametersView = RetrieveData.OpenView();
                    m_ParametersView.Show();
                }
                else if (m_ParametersView.m_ONOFF == "first")
                {
                    m_ParametersView.Show();
                }
                else
                {
                    m_ParametersView.Actfun();
                }
            }
            else
            {

                // Builds the path from six combo texts in the order user, motor, model, ratio,
                // mount, encoder. With texts A to F it reads
                // QualityConfigFile\A\B\C\D\E\F\ConfigFile.xml under the base directory.
                LanleRia.Parameter.xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + Select_User.Text + "\\" + Select_motor.Text + "\\" + Select_model.Text + "\\" + Select_gearation.Text + "\\" + Select_Mount.Text + "\\" + Select_encoderType.Text + "\\ConfigFile.xml");
                //参数核对
                LanleRia.Parameter.compareMode = false;
                // The click already runs on the UI thread, so this Invoke runs the block at once,
                // inline.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // Resets the shown guide text and the accumulated difference text before a
                        // new run.
                        txt_Guide.Text = "";
                        LanleRia.Parameter.txtGuide = "";
                        LanleRia.Parameter.configCommandsList1.Clear();//此为核对命令
                        LanleRia.Parameter.configCommandsList2.Clear();//采集的数据
                        LanleRia.Parameter.configCommandsList3.Clear();//标准数据
                        LanleRia.Parameter.configCommandsList4.Clear();//校对异常集合
                        if (File.Exists(LanleRia.Parameter.xmlPath))
                        {
                            // Stops a second run while the timer chain is active. Only
                            // showDifference turns the button back on, so if the chain stops at an
                            // error message the button stays disabled.
                            btn_Test1.IsEnabled = false;
                            //读取
                            XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "出厂参数");
                            // After GetXMLKV is called for the 出厂参数 section, the pairs are read
                            // from xmlDic. Lists 1 and 3 get one entry per pair at the same index,
                            // key and standard value.
                            foreach (KeyValuePair<string, string> dyValue in LanleRia.Parameter.xmlDic)
                            {
                                if (dyValue.Key == "EncType")
                                {
                                    LanleRia.Parameter.configCommandsList1.Add(dyValue.Key);
                                    // Removes every '0' character from the EncType standard, not
                                    // just leading ones. For example "102" becomes "12" and "0"
                                    // becomes an empty string.
                                    LanleRia.Parameter.configCommandsList3.Add(dyValue.Value.Replace("0", ""));
                                    continue;
                                }
                                LanleRia.Parameter.configCommandsList1.Add(dyValue.Key);
                                LanleRia.Parameter.configCommandsList3.Add(dyValue.Value);
                            }
                            // Only starts the timer chain and returns at once; the results arrive
                            // later through WaitCommand_2002 to WaitCommand_2005.
                            getComparisonValue();//获取核对值
                        }
                        else
                        {
                            MessageBox.Show("该型号配置文件不存在，无法进行核对！", "提示");
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "提示");
                    }
                }));
            }
        }
        #endregion

        #region 数据核对

        public void getComparisonValue()
        {
            // The chain walks s_index from 0 up to xmlDic.Count, and list 2 collects one read
            // value per step.
            s_index = 0;
            LanleRia.Parameter.configCommandsList2.Clear();
            // A one-shot 500 ms timer. Its Elapsed handler runs on a thread-pool thread, so each
            // handler in the chain goes through the Dispatcher before touching controls.
            Timer t = new Timer(500);
            t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_2002); //到达时间的时候执行事件；    
            t.AutoReset = false;   //设置是执行一次（false）还是一直执行(true)；   
            t.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；   
            t.Start();
        }
        /// <summary>
        /// Step one of each item: points the uploader at configCommandsList1[s_index] alone, with
        /// txt_data as its target. It then clears txt_data, so a non-empty box after 250 ms shows a
        /// fresh reply.
        /// </summary>
        private void WaitCommand_2002(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                CommandListForAutoComparison_new(out m_CommandsList);//命令获取
                CommandStringToControlAutoComparison_new(out m_CommandStringToControl);//数据获取
                txt_data.Text = "";
                StartUploadingData();//通讯
                // Keeps the position before s_index is increased, so the third item (s_index 2) is
                // shown as 3/n.
                LanleRia.Parameter.compareProgress = s_index;
                Timer t = new System.Timers.Timer(250);
                t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_2004); //到达时间的时候执行事件；    
                t.AutoReset = false;   //设置是执行一次（false）还是一直执行(true)；   
                t.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；   
                t.Start();
            }));
        }
        /// <summary>
        /// Step two: if the reply has reached txt_data it is stored, progress is shown and the
        /// chain moves on. A blank box after the 250 ms wait stops the whole run with a message.
        /// </summary>
        private void WaitCommand_2004(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!string.IsNullOrWhiteSpace(txt_data.Text))
                {
                    // Appended in item order, so list 2 lines up by index with the keys in list 1
                    // and the standards in list 3.
                    LanleRia.Parameter.configCommandsList2.Add(txt_data.Text);
                    //进度显示
                    if (!LanleRia.Parameter.compareMode)
                    {
                        txt_Guide.Text = "核对进度：" + (LanleRia.Parameter.compareProgress + 1) + "/" + LanleRia.Parameter.configCommandsList1.Count + "\r\n";
                    }
                    else
                    {
                        // In compare mode the progress display is left to ParameterSet.instance.
                        ParameterSet.instance.showProgress();
                    }
                    //继续下一项
                    s_index++;
                    Timer t = new System.Timers.Timer(250);
                    t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_2003); //到达时间的时候执行事件；    
                    t.AutoReset = false;   //设置是执行一次（false）还是一直执行(true)；   
                    t.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；   
                    t.Start();
                }
                else
                {
                    MessageBox.Show("采集数据异常，请重启软件再采集！", "提示");
                    return;
                }
            }));
        }
        /// <summary>
        /// Step three: either loops back to WaitCommand_2002 for the next item or, once all items
        /// are read, compares the two lists.
        /// </summary>
        private void WaitCommand_2003(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // s_index equals the number of values collected, so the loop ends after
                    // exactly xmlDic.Count reads.
                    if (s_index < LanleRia.Parameter.xmlDic.Count)
                    {
                        Timer t = new Timer(250);
                        t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_2002); //到达时间的时候执行事件；    
                        t.AutoReset = false;   //设置是执行一次（false）还是一直执行(true)；   
                        t.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；   
                        t.Start();
                    }
                    else
                    {
                        // Equal counts mean each standard has a read value at the same index. The
                        // loop below also relies on xmlDic still having that same count.
                        if (LanleRia.Parameter.configCommandsList2.Count == LanleRia.Parameter.configCommandsList3.Count)
                        {
                            LanleRia.Parameter.difCommandsList.Clear();
                            for (int i = 0; i < LanleRia.Parameter.xmlDic.Count; i++)
                            {
                                // Compares text after trimming, not numbers. " 5 " matches "5",
                                // while "5" does not match "05".
                                if (LanleRia.Parameter.configCommandsList2[i].Trim() != LanleRia.Parameter.configCommandsList3[i].Trim())
                                {
                                    // A readable line for the report, holding the name, the read
                                    // value and the standard.
                                    string a = "参数 " + LanleRia.Parameter.configCommandsList1[i] + " = " + LanleRia.Parameter.configCommandsList2[i] + " 不等于标准值 " + LanleRia.Parameter.configCommandsList3[i] + "\r\n";
                                    LanleRia.Parameter.configCommandsList4.Add(a);
                                    // Stores name=standard for each mismatch in difCommandsList.
                                    string b = LanleRia.Parameter.configCommandsList1[i] + "=" + LanleRia.Parameter.configCommandsList3[i];
                                    LanleRia.Parameter.difCommandsList.Add(b);
                                }
                            }
                            // Waits a second before reporting the result.
                            Timer t = new System.Timers.Timer(1000);
                            t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_2005); //到达时间的时候执行事件；    
                            t.AutoReset = false;   //设置是执行一次（false）还是一直执行(true)；   
                            t.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；   
                            t.Start();
                        }
                        else
                        {
                            MessageBox.Show("参数核对异常，请重启软件后再核对！", "提示");
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex + "");
            }
        }
        /// <summary>
        /// Step four: turns the mismatch lines into the guide text, shows a pass or fail message,
        /// then shows the details in this window or in ParameterSet.
        /// </summary>
        private void WaitCommand_2005(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (LanleRia.Parameter.configCommandsList4.Count < 1)
                    {
                        MessageBox.Show("出厂参数核对无误！", "提示");
                    }
                    else
                    {
                        foreach (string a in LanleRia.Parameter.configCommandsList4)
                        {
                            // Joins every mismatch line, each ending in a line break, into one
                            // text for showDifference.
                            LanleRia.Parameter.txtGuide = LanleRia.Parameter.txtGuide + a;
                        }
                        MessageBox.Show("出厂参数核对有误，请停止测试，联系研发工程师查看确认！", "提示");
                    }
                    if (!LanleRia.Parameter.compareMode)
                    {
                        // Only this branch clears the four lists and re-enables btn_Test1. In
                        // compare mode the ParameterSet call receives the results instead.
                        showDifference();
                    }
                    else
                    {
                        ParameterSet.instance.showDifference();
                    }
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(""+ex);
            }
        }

        /// <summary>
        /// Builds a one-name command list for the current item; s_index must be below
        /// configCommandsList1.Count or the indexer throws.
        /// </summary>
        private void CommandListForAutoComparison_new(out List<string> commandsList)
        {
            commandsList = new List<string>();
            string m_Command = LanleRia.Parameter.configCommandsList1[s_index];
            RetrieveData.CommandsListVision(m_Command, commandsList);
        }

        private void CommandStringToControlAutoComparison_new(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            string m_Command = LanleRia.Parameter.configCommandsList1[s_index];
            // Points the current item at txt_data, the box that WaitCommand_2004 checks for the
            // reply.
            RetrieveData.CommandsDictVision(m_Command, txt_data, commandStringToControl);
        }

        /// <summary>
        /// Writes the final summary into txt_Guide and ends the run. The button is enabled again
        /// and the four shared lists are emptied for the next check.
        /// </summary>
        public void showDifference()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (LanleRia.Parameter.configCommandsList4.Count < 1)
                {
                    txt_Guide.AppendText("出厂参数核对无误\r\n");
                    txt_Guide.ScrollToEnd();
                }
                else
                {
                    txt_Guide.AppendText("---------------------参数差异项---------------------\r\n");
                    // txtGuide is only reset at the start of the next run, so it still holds this
                    // run's differences after the lists are cleared.
                    txt_Guide.AppendText(LanleRia.Parameter.txtGuide + "\r\n");
                    txt_Guide.ScrollToEnd();
                }
                btn_Test1.IsEnabled = true;
                LanleRia.Parameter.configCommandsList1.Clear();//此为核对命令
                LanleRia.Parameter.configCommandsList2.Clear();//采集的数据
                LanleRia.Parameter.configCommandsList3.Clear();//标准数据
                LanleRia.Parameter.configCommandsList4.Clear();//校对异常集合
            }));
        }
        #endregion

        #endregion

        #region 漂移检测

        /// <summary>
        /// Starts the deformation check. The DefCheck flag set here is what lets a status of "4" in
        /// txt_Recstat_TextChanged start the wait for the result.
        /// </summary>
        private void btn_deformMotor_Click(object sender, RoutedEventArgs e)
        {
            //耦合接触设置
            LanleRia.Parameter.picName = "空载转动DeformMotor采集";
            LanleRia.Parameter.DefCheck = true;
            //启动电机
            ContinuousRelative();
            // These flags are set after the motor commands are sent and before the oscilloscope
            // opens. WaitCommand_22 clears autoSetFun[0] when the result is in.
            LanleRia.Parameter.autoSetFun[0] = true;
            LanleRia.Parameter.gLockNum = 0;
            OpenOsci();
        }

        /// <summary>
        /// Shows an Oscilloscope window through the Dispatcher. Depending on the new window's
        /// m_ONOFF, it either creates another instance, sets m_startup, shows it and connects it,
        /// or hides and shows the instance it has.
        /// </summary>
        public void OpenOsci()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Set before any Oscilloscope is created.
                LanleRia.Parameter.LockOpenAgain = true;
                Oscilloscope OscilloscopeForParametricSetting = new Oscilloscope();
                if (OscilloscopeForParametricSetting.m_ONOFF == "Close")
                {
                    OscilloscopeForParametricSetting = new Oscilloscope();
                    OscilloscopeForParametricSetting.m_startup = true;
                    OscilloscopeForParametricSetting.Show();
                    OscilloscopeForParametricSetting.Connect();
                }
                else if (OscilloscopeForParametricSetting.m_ONOFF == "first")
                {
                    OscilloscopeForParametricSetting = new Oscilloscope();
                    OscilloscopeForParametricSetting.m_startup = true;
                    OscilloscopeForParametricSetting.Show();
                    OscilloscopeForParametricSetting.Connect();
                }
                else
                {
                    OscilloscopeForParametricSetting.Hide();
                    OscilloscopeForParametricSetting.Show();
                }
            }));
        }

        /// <summary>
        /// Raised by the polling thread from Connect only when the text actually changes, so a
        /// status that stays at "4" does not start the wait twice.
        /// </summary>
        private void txt_Recstat_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_Recstat.Text == "4")
            {
                if (LanleRia.Parameter.DefCheck)
                {
                    System.Timers.Timer t1 = new System.Timers.Timer(500);
                    t1.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_22); //到达时间的时候执行事件；    
                    t1.AutoReset = false;   //设置是执行一次（false）还是一直执行(true)；   
                    t1.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；   
                    t1.Start();
                }
            }
        }
        /// <summary>
        /// Polls every 500 ms until Static_flag says sampling has stopped, then judges the peaks.
        /// There is no limit on the number of retries while the flag stays false.
        /// </summary>
        private void WaitCommand_22(object sender, ElapsedEventArgs e)
        {
            try
            {
                //停止采样后，截取分段数据
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (LanleRia.Parameter.Static_flag)
                    {
                        m_CommandListSender = new CommandListSender();
                        m_MessagesList = new List<string>();
                        // Clearing DefCheck here means a later status of "4" starts no new wait
                        // until the button is pressed again. Static_flag is cleared so the next
                        // check waits for a fresh stop.
                        LanleRia.Parameter.DefCheck = false;
                        LanleRia.Parameter.Static_flag = false;
                        LanleRia.Parameter.autoSetFun[0] = false;
                        // Set after the deformation flags are cleared and before the peaks are
                        // judged.
                        LanleRia.Parameter.TorquePic = true;
                        // Both the peak and the trough must be strictly inside the tolerance to
                        // pass. With TBOX_DefErr at 50, cMax 49 and cMin -30 pass, while cMax 50
                        // fails. The tolerance is read from the box at this moment, so an edit
                        // applies to this run but is not written back to xmlpath. Non-numeric
                        // text falls back to the saved tolerance.
                        int defErr;
                        if (!int.TryParse(TBOX_DefErr.Text, out defErr)) defErr = m_DeformMotorErr;
                        if (Math.Abs(LanleRia.Parameter.cMax[0]) < defErr && Math.Abs(LanleRia.Parameter.cMin[0]) < defErr)
                        {
                            System.Windows.MessageBox.Show("测试通过");
                            // The motor is turned off in both the pass and the fail branch.
                            m_MessagesList.Add("AMotorOn=0\r");
                            m_CommandListSender.Send(m_MessagesList, true);
                        }
                        else
                        {
                            MessageBox.Show("DeformMotor超差，请停止测试，联系研发工程师查看确认！", "提示");
                            m_MessagesList.Add("AMotorOn=0\r");
                            m_CommandListSender.Send(m_MessagesList, true);
                        }
                    }
                    else
                    {
                        // Not ready yet, so it checks again in 500 ms.
                        System.Timers.Timer t1 = new System.Timers.Timer(500);
                        t1.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_22); //到达时间的时候执行事件；    
                        t1.AutoReset = false;   //设置是执行一次（false）还是一直执行(true)；   
                        t1.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；   
                        t1.Start();
                    }
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex + "");
            }
        }

        private void btn_motion_Click(object sender, RoutedEventArgs e)
        {
            ContinuousRelative();
        }

        /// <summary>
        /// Turns the motor on and starts motion by sending two commands in this order. Like the
        /// motor-off command in WaitCommand_22, each one ends with a carriage return.
        /// </summary>
        public void ContinuousRelative()
        {
            // The sender and message list are replaced on every call, so commands from an earlier
            // send are never resent.
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add("AMotorOn=1\r");
            m_MessagesList.Add("ABegin\r");
            m_CommandListSender.Send(m_MessagesList, true);
        }
        #endregion
    }

}
