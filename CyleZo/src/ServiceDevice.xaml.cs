/*
 * Runs a WPF service-test window for motor axis "A". On load it starts uploading three limit
 * values into text boxes, fills four drop-downs from an XML file and restores their last indices,
 * and polls motor and recording status once a second on the UI thread. The drop-down choices build
 * the path of a test parameter file. The service test button checks that file, sends a dual-loop
 * command and forces a zero; a later motor status change then writes the file's parameters and,
 * two seconds on, enables the motor and opens an oscilloscope. When Parameter.Paramt[1] is raised,
 * the poll turns the motor off and writes end-of-test parameters three seconds later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using LanleRia;
using VelraZo;
using PriveVel;
using BelviVo;
using OscilloscopeLibrary;
using System.Xml;
using System.Xml.Linq;
using System.Timers;

namespace CyleZo
{
    /// <summary>
    /// ServiceDevice.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceDevice : Window
    {
        /// <summary>
        /// Commands sent when the service test starts; rebuilt on each click.
        /// </summary>
        private List<String> m_MessagesList;
        private CommandListSender m_CommandListSender;
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Command names handed to the uploader; built by InitCommandList in Readfun.
        /// </summary>
        private List<String> m_CommandsList;
        /// <summary>
        /// Maps each uploaded command name to the text box that receives its value.
        /// </summary>
        private Dictionary<String, Control> m_CommandStringToControl;
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Root folder of the test files; UpdataPath appends four subfolder levels taken from the
        /// drop-downs.
        /// </summary>
        private string ParamtPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\TestFile_Semi\\");
        /// <summary>
        /// Holds the last drop-down indices and the stored values under the 维修 node; read on load
        /// and written on every selection change.
        /// </summary>
        public string xmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\history\ConfigFile.xml");
        string paths = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\编码器校准配置文件\编码器校准配置文件.xml");
        /// <summary>
        /// Set by UpdataPath; BeginTest and WaitCommand_600 read their parameter sections from it,
        /// so a service test click must set it first.
        /// </summary>
        string usingpath = "";
        string PosGain = "", VelGain = "", VelKi = "";
        public List<string> s_Client = new List<string>();
        public List<string> s_Motor = new List<string>();
        public List<string> s_Model = new List<string>();
        public List<string> s_Ratio = new List<string>();
        string MaxVel = "", MaxVelErr = "", EmrgDec = "";
        string Name1 = "", Name2 = "", Name3 = "", Name4 = "";
        /// <summary>
        /// "first" until the window loads, "" while open, "Close" after closing; the oscilloscope
        /// and helper windows are checked for the same three states to choose between replacing,
        /// first showing or re-showing them.
        /// </summary>
        public String m_ONOFF = "first";
        /// <summary>
        /// Fetched when this window is constructed, and replaced through RetrieveData once it
        /// reports "Close".
        /// </summary>
        private AssistPage5 m_AssistPage5 = RetrieveData.GetAssistPage5();


        public ServiceDevice()
        {
            InitializeComponent();
        }
        //服务测试
        bool flag = false;
        /// <summary>
        /// Armed by the service test click and cleared by the first qualifying status change, so
        /// one click starts the test at most once.
        /// </summary>
        bool stat = false;
        bool RecStat = false;
        /// <summary>
        /// Refuses while the status box shows "1", because parameters can't be written with the
        /// motor enabled, and refuses when the test file for the current selection is missing,
        /// clearing usingpath. Otherwise it arms stat and starts the zeroing; the test itself
        /// begins in Tbox_MotorStat_TextChanged.
        /// </summary>
        private void BTN_ServiceTest_Click(object sender, RoutedEventArgs e)
        {

            if (Tbox_MotorStat.Text == "1")
            {
                MessageBox.Show("使能状态下无法写入参数，请先关闭使能再执行该操作！");
                return;
            }
            UpdataPath();
            if (!File.Exists(usingpath))
            {
                MessageBox.Show("未找到配置文件！");
                usingpath = "";
                return;
            }
            stat = true;
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add("ADualLoopOn=1\r");
            m_CommandListSender.Send(m_MessagesList, true);
            
            m_MotionGeneralServices.SetMotionMode("A", 0);
            m_MotionGeneralServices.ForceZerojudgment("A", "0");
            m_MotionGeneralServices.ForceZero("A");
        }
        /// <summary>
        /// Runs after iniSelect so that the restored indices refer to loaded items. Setting each
        /// SelectedIndex raises its SelectionChanged handler, which rebuilds the test path and
        /// writes the same index back to the file. A non-numeric stored index makes Convert.ToInt32
        /// throw.
        /// </summary>
        private void Getinfomation()
        {
            string defaultValue = "";
            PosGain = XmlReader.readNodeValue(xmlpath, "维修//位置环增益", defaultValue);
            VelGain = XmlReader.readNodeValue(xmlpath, "维修//速度环增益", defaultValue);
            VelKi = XmlReader.readNodeValue(xmlpath, "维修//速度环积分", defaultValue);
            MaxVel = XmlReader.readNodeValue(xmlpath, "维修//最大允许速度", defaultValue);
            MaxVelErr = XmlReader.readNodeValue(xmlpath, "维修//最大允许速度误差", defaultValue);
            EmrgDec = XmlReader.readNodeValue(xmlpath, "维修//急停速度", defaultValue);
            Select_User.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "维修//客户类型", defaultValue));
            Select_motor.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "维修//电机类型", defaultValue));
            //读选项;
            Select_model.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "维修//关节型号", defaultValue));
            Select_gearation.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "维修//减速比", defaultValue));
        }
        /// <summary>
        /// GetElements with "Left" fills a dictionary for each group, and its values are copied in
        /// the dictionary's enumeration order. The lists are cleared first so a second call doesn't
        /// duplicate entries, and dic is cleared between groups so entries don't carry over.
        /// </summary>
        private void readSelectXML()
        {
            s_Client.Clear();
            s_Motor.Clear();
            s_Model.Clear();
            s_Ratio.Clear();
            XDocument xDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\下拉框配置文件.xml"));  // 加载文件
            Dictionary<string, string> dic = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Client"), dic, "Left");
            foreach (var pair in dic)
            {
                s_Client.Add(pair.Value);
            }
            dic.Clear();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Motor"), dic, "Left");
            foreach (var pair in dic)
            {
                s_Motor.Add(pair.Value);
            }
            dic.Clear();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Model"), dic, "Left");
            foreach (var pair in dic)
            {
                s_Model.Add(pair.Value);
            }
            dic.Clear();
            MotionGeneralServices.GetElements(xDoc.Root.Elements("Ratio"), dic, "Left");
            foreach (var pair in dic)
            {
                s_Ratio.Add(pair.Value);
            }
        }
        /// <summary>
        /// The lists are bound directly, and List&lt;T&gt; raises no change notifications, so later
        /// changes to them won't show until ItemsSource is set again.
        /// </summary>
        private void iniSelect()
        {
            Select_User.ItemsSource = s_Client;
            Select_motor.ItemsSource = s_Motor;
            Select_model.ItemsSource = s_Model;
            Select_gearation.ItemsSource = s_Ratio;
        }

        /// <summary>
        /// Clearing flag stops the polling loop after its current one-second sleep. Clearing both
        /// Paramt flags keeps a pending start or stop from being acted on later.
        /// </summary>
        private void Window_Closing_1(object sender, EventArgs e)
        {
            m_AssistPage5.Close();
            m_AssistPage5.Disconnect();
            flag = false;
            m_ONOFF = "Close";
            Reast();
            RetrieveData.AssServiceDevice();
        }
        private void Reast()
        {
            Parameter.Paramt[1] = false;
            Parameter.Paramt[0] = false;
        }
        /// <summary>
        /// Runs the same teardown as closing, and also closes the window itself.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            m_AssistPage5.Close();
            m_AssistPage5.Disconnect();
            flag = false;
            this.Close();
            m_ONOFF = "Close";
            Reast();
            RetrieveData.AssServiceDevice();
        }

        /// <summary>
        /// The MotionGeneralServices instance must exist before Connect starts the poll, since
        /// Getinfo may call MotorOff on it. The lists must also be bound before Getinfomation sets
        /// their indices.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ONOFF = "";
            m_MotionGeneralServices = new MotionGeneralServices();
            flag = true;
            Connect();
            readSelectXML();
            iniSelect();
            Getinfomation();
        }
        /// <summary>
        /// The background thread blocks on Dispatcher.Invoke until Getinfo has run on the UI
        /// thread, then sleeps a second. IsBackground lets the process exit without waiting for the
        /// thread.
        /// </summary>
        private void Connect()
        {
            Readfun();
            Thread thread3 = new Thread(delegate ()
            {
                while (flag)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        Getinfo();
                    }));
                    Thread.Sleep(1000);
                }
            });
            //线程属性
            thread3.IsBackground = true;
            thread3.Start();
        }

        MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Copying drPageList[9] into Tbox_MotorStat raises its TextChanged whenever the value
        /// differs, and that event is what starts a pending test. Paramt[1] is cleared before
        /// MotorOff so the stop sequence runs once for each time the flag is raised.
        /// </summary>
        void Getinfo()
        {
            Tbox_MotorStat.Text = Parameter.drPageList[9];
            Tbox_RecStat.Text = Parameter.m_RecStatString;
            if (Parameter.Paramt[1])
            {
                Parameter.Paramt[1] = false;
                m_MotionGeneralServices.MotorOff("A");
                // One-shot 3000 ms timer; Elapsed fires on a thread-pool thread, so
                // WaitCommand_600 goes back through the dispatcher.
                System.Timers.Timer t1 = new System.Timers.Timer();//实例化Timer类   
                t1.Interval = 3000;
                t1.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_600);//到达时间的时候执行事件；   
                t1.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；   
                t1.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；   
                t1.Start();
            }
        }

        /// <summary>
        /// Status "1" is ignored. Any other new status while stat is armed sets force-zero judgment
        /// "2", disarms stat and starts the test.
        /// </summary>
        private void Tbox_MotorStat_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Tbox_MotorStat.Text == "1")
            {
                return;
            }
            if (stat)
            {
                m_MotionGeneralServices.SetMotionMode("A", 0);
                m_MotionGeneralServices.ForceZerojudgment("A", "2");
                stat = false;
                BeginTest();
            }
        }
        /// <summary>
        /// Loads the "电流功耗额定转速测试" section of usingpath and writes it to axis A, then a one-shot
        /// 2000 ms timer hands over to WaitCommand_6000, which enables the motor.
        /// </summary>
        void BeginTest()
        {
            XmlReader.GetXMLKV(usingpath, "电流功耗额定转速测试");
            m_MotionGeneralServices.writeCommand("A", false);
            System.Timers.Timer t1 = new System.Timers.Timer();//实例化Timer类   
            t1.Interval = 2000;
            t1.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6000);//到达时间的时候执行事件；   
            t1.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；   
            t1.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；   
            t1.Start();
        }
        /// <summary>
        /// Marks the test as running through Paramt[0], IsServiceTest and a zeroed gLockNum, then
        /// enables and starts axis A and opens the oscilloscope.
        /// </summary>
        private void WaitCommand_6000(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                RecStat = true;
                Parameter.Paramt[0] = true;
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
                Parameter.IsServiceTest = true;
                Parameter.gLockNum = 0;
                OpenOsci();
            }));
        }
        /// <summary>
        /// Static, so a single oscilloscope is shared by all ServiceDevice instances and outlives
        /// this window.
        /// </summary>
        private static Oscilloscope m_Oscilloscope;

        /// <summary>
        /// Wrapped in Dispatcher.Invoke so it can be called from any thread; on the UI thread the
        /// delegate runs at once.
        /// </summary>
        public void OpenOsci()
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                Parameter.LockOpenAgain = true;
                if (m_Oscilloscope == null)
                {
                    m_Oscilloscope = new Oscilloscope();
                }
                // The window kept from the last test is reused: a closed one is replaced, and it
                // is shown and connected like one not yet shown. An open one is re-shown.
                if (m_Oscilloscope.m_ONOFF == "Close")
                {
                    m_Oscilloscope = new Oscilloscope();
                    m_Oscilloscope.m_startup = true;
                    m_Oscilloscope.Show();
                    m_Oscilloscope.Connect();
                }
                else if (m_Oscilloscope.m_ONOFF == "first")
                {
                    m_Oscilloscope.m_startup = true;
                    m_Oscilloscope.Show();
                    m_Oscilloscope.Connect();
                }
                else
                {
                    m_Oscilloscope.Hide();
                    m_Oscilloscope.Show();
                }

            }));
        }
        /// <summary>
        /// Writes the end-of-test section of usingpath to axis A after the motor was turned off in
        /// Getinfo, then tells the user the parameters are restored.
        /// </summary>
        private void WaitCommand_600(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                XmlReader.GetXMLKV(usingpath, "电流功耗额定转速测试结束");
                m_MotionGeneralServices.writeCommand("A", false);
                MessageBox.Show("测试结束，参数已恢复");
            }));
        }
        /// <summary>
        /// Starts the upload for axis A; completion and failure come back through the two handlers
        /// subscribed here.
        /// </summary>
        private void Readfun()
        {
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");
        }
        private void InitCommandList(out List<String> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("MaxVel", commandsList);
            RetrieveData.CommandsListVision("MaxVelErr", commandsList);
            RetrieveData.CommandsListVision("EmrgDec", commandsList);
        }

        private void InitCommandStringToControl(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<String, Control>();
            RetrieveData.CommandsDictVision("MaxVel", txt_rec1, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxVelErr", txt_rec2, commandStringToControl);
            RetrieveData.CommandsDictVision("EmrgDec", txt_rec3, commandStringToControl);
        }
        /// <summary>
        /// May be raised off the UI thread, so IsEnabled is set through the dispatcher before the
        /// event is forwarded to this window's subscribers.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                this.IsEnabled = true;
            }));
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {

            // Only errors from the two point-to-point move senders go through the command-name
            // parsing.
            if ((sender is Move_Ptp_Absolute) || (sender is Move_Ptp_Relative))
            {
                // Example: "AMaxVel=5" gives indexOfEqual 7, and Substring(1, 6) gives "MaxVel".
                // With no "=", the method returns early and skips re-enabling the window and
                // raising ErrorEvent.
                int indexOfEqual = e.Message.IndexOf("=");
                if (indexOfEqual < 0)
                {
                    return;
                }
                string commandName = e.Message.Substring(1, indexOfEqual - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                }));
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                this.IsEnabled = true;
            }));
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Text comes from the uploader. "0" and non-integer text are skipped, so Parameter.MaxVel
        /// keeps its last valid value: "1500" stores 1500, while "1.5" changes nothing.
        /// </summary>
        private void txt_rec1_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value;
            if (txt_rec1.Text != "0" && int.TryParse(txt_rec1.Text, out value))
            {
                Parameter.MaxVel = value;
            }

        }

        /// <summary>
        /// Same filtering as txt_rec1, storing into Parameter.MaxVelErr.
        /// </summary>
        private void txt_rec2_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value;
            if (txt_rec2.Text != "0" && int.TryParse(txt_rec2.Text, out value))
            {
                Parameter.MaxVelErr = value;
            }
        }

        /// <summary>
        /// Same filtering as txt_rec1, storing into Parameter.EmrgDec.
        /// </summary>
        private void txt_rec3_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value;
            if (txt_rec3.Text != "0" && int.TryParse(txt_rec3.Text, out value))
            {
                Parameter.EmrgDec = value;
            }
        }

        /// <summary>
        /// Each of the four selection handlers rebuilds the test path before saving its index, so
        /// Parameter.eCoderPath always follows the drop-downs.
        /// </summary>
        private void Select_User_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdataPath();
            XmlWriter.writeNodeValue(xmlpath, "维修//客户类型", Select_User.SelectedIndex.ToString());
        }

        private void Select_motor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdataPath();
            XmlWriter.writeNodeValue(xmlpath, "维修//电机类型", Select_motor.SelectedIndex.ToString());
        }

        private void Select_model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdataPath();
            XmlWriter.writeNodeValue(xmlpath, "维修//关节型号", Select_model.SelectedIndex.ToString());
        }

        private void Select_gearation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdataPath();
            XmlWriter.writeNodeValue(xmlpath, "维修//减速比", Select_gearation.SelectedIndex.ToString());
        }

        /// <summary>
        /// Unlike BTN_Test2, this doesn't check that the test file exists before showing the helper
        /// window.
        /// </summary>
        private void BTN_Test1_Click(object sender, RoutedEventArgs e)
        {
            Parameter.Testitem = "外编码器测试";

            if (m_AssistPage5.m_ONOFF == "Close")
            {
                m_AssistPage5 = RetrieveData.GetAssistPage5();
                m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                // Only the later Manual value is in effect, so Left and Top of 0 place the window
                // at the top-left corner of the screen.
                m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                m_AssistPage5.Left = 0;
                m_AssistPage5.Top = 0;
                m_AssistPage5.Show();
            }
            else if (m_AssistPage5.m_ONOFF == "first")
            {
                m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                m_AssistPage5.Left = 0;
                m_AssistPage5.Top = 0;
                m_AssistPage5.Show();
            }
            else
            {
                m_AssistPage5.Hide();
                m_AssistPage5.Show();
            }
        }
        /// <summary>
        /// The first folder level uses the customer index, while the other three use the item text.
        /// For example, index 2 with texts "X", "Y" and "50" gives
        /// TestFile_Semi\2\X\Y\50\TestFile.xml.
        /// </summary>
        void UpdataPath()
        {
            Name1 = Select_User.SelectedIndex.ToString();
            Name2 = Select_motor.Text;
            Name3 = Select_model.Text;
            Name4 = Select_gearation.Text;
            Parameter.eCoderPath = ParamtPath + Name1 + "\\" + Name2 + "\\" + Name3 + "\\" + Name4 + "\\TestFile.xml";
            // Shared with Parameter.eCoderPath, so the service test and the encoder tests read the
            // same file.
            usingpath = Parameter.eCoderPath;
        }

        /// <summary>
        /// Checks the test file before opening the helper and clears Parameter.eCoderPath when it
        /// is missing, so no stale path is left behind.
        /// </summary>
        private void BTN_Test2_Click(object sender, RoutedEventArgs e)
        {
            UpdataPath();
            if (!File.Exists(Parameter.eCoderPath))
            {
                MessageBox.Show("未找到配置文件！");
                Parameter.eCoderPath = "";
                return;
            }
            Parameter.Testitem = "内编码器测试";
            if (m_AssistPage5.m_ONOFF == "Close")
            {
                m_AssistPage5 = RetrieveData.GetAssistPage5();
                m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                m_AssistPage5.Left = 0;
                m_AssistPage5.Top = 0;
                m_AssistPage5.Show();
            }
            else if (m_AssistPage5.m_ONOFF == "first")
            {
                m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                m_AssistPage5.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                m_AssistPage5.Left = 0;
                m_AssistPage5.Top = 0;
                m_AssistPage5.Show();
            }
            else
            {
                m_AssistPage5.Hide();
                m_AssistPage5.Show();
            }
        }
    }
}
