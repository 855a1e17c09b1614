/*
 * Guides an operator through a numbered sequence of PCBA test steps for one drive axis, addressed
 * throughout as "A". On load it starts an upload that fills txt_1..txt_4 with identity values. It
 * also builds the step-button tables, restores the selections and the current step from the
 * history XML file, and starts a one-second background loop that copies live values from
 * Parameter.drPageList into the display boxes. Each step button stores its step number, recolours
 * the buttons, shows an image and guide text, and then hands its caption to Comply_Test, which
 * picks the action by keyword. Long actions run on threads or on chains of one-shot timers that
 * poll shared Parameter flags and return to the UI through the Dispatcher.
 */
using OscilloscopeLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanleRia;
using VelraZo;
using System.Xml.Linq;
using System.Collections;
using System.IO;
using System.Timers;
using PriveVel;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace CyleZo
{
    public partial class AssistPage4 : Window
    {
        /// <summary>
        /// Its 30 ms interval and its Tick handler are set in Window_Loaded. It is started only by
        /// WaitCommand_6 after a parameter download has ended, and stopped in WaitCommand_6000.
        /// </summary>
        private DispatcherTimer Save_Timer = new DispatcherTimer();//计时器

        /// <summary>
        /// Lifecycle marker of the same kind the other tool windows expose. It is "first" before
        /// loading, null once Window_Loaded runs, and "Close" after Window_Closing or Disconnect.
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Attempt counter for the WaitCommand_6 polling chain. It is reset to 0 on success or
        /// after 20 failed polls, so each download starts a fresh count.
        /// </summary>
        int times;
        /// <summary>
        /// Armed by the multi-turn step just before the move starts. txt_targetpos_TextChanged acts
        /// only while it is true and clears it, so the target-reached prompt fires once per run.
        /// </summary>
        private bool flag;
        /// <summary>
        /// Read from the history file. The run test uses this one value for Accel, Decel and Speed,
        /// and compares the measured average speed against it.
        /// </summary>
        private static int Runspeed;
        /// <summary>
        /// Allowed gap between the average measured speed and Runspeed. The run test passes only
        /// when the absolute gap is strictly smaller than this value.
        /// </summary>
        private static int errscope;

        //下面是保存配置文件属性的路径信息 
        public string xmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\history\ConfigFile.xml");
        /// <summary>
        /// Per-step definitions, namely caption, step number and image name under nodes such as
        /// 步骤N. The history file above instead holds state that this window writes back: the
        /// current step, the selections, the serial number and the test limits.
        /// </summary>
        public string testpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\PCBA界面管理\PCBA测试项.xml");
        /// <summary>
        /// Ends with a directory separator, so image names read from testpath can be appended
        /// directly.
        /// </summary>
        public string picpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\PCBA烧录\");
        /// <summary>
        /// The Semi pair below is loaded by the write-parameters step and the Full pair by the
        /// restore step. Which one of each pair is used depends on whether Select_encoderType shows
        /// 单圈 or 多圈.
        /// </summary>
        public string filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Params&Firm\单圈\eRob_PCBA_Params_Semi_St.dlg");//参数文件配置，单圈出厂前
        public string Endpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Params&Firm\单圈\eRob_PCBA_Params_Full_St.dlg");//参数文件配置，单圈出厂后
        public string filepath2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Params&Firm\多圈\eRob_PCBA_Params_Semi_Mt.dlg");//参数文件配置，多圈出厂前
        public string Endpath2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Params&Firm\多圈\eRob_PCBA_Params_Full_Mt.dlg");//参数文件配置，多圈出厂后
        /// <summary>
        /// Bounds for the analog test, read from the history file. Both comparisons in autoTest2
        /// are strict, so a value equal to either bound fails.
        /// </summary>
        private static int Maxnum;
        private static int Minnum;
        /// <summary>
        /// M_eCoder supplies acceleration, deceleration and speed for the multi-turn move, and
        /// M_Pos supplies its absolute target. Both stay as raw text until MoveAbsolute parses
        /// them.
        /// </summary>
        private string M_eCoder = "";
        private string M_Pos = "";
        /// <summary>
        /// fileThread runs autoTest and fileThread2 runs autoTest2. btnTag and btnTag2 record that
        /// each thread was started, so teardown aborts only a thread that exists.
        /// </summary>
        private Thread fileThread;
        private Thread fileThread2;   
        /// <summary>
        /// 0 means the save-completion sequence is idle. It becomes 1 when the 5 s timer is armed
        /// and returns to 0 two seconds after the "saved" message is dismissed, so only one
        /// completion message appears per save.
        /// </summary>
        private int lockNum = 0;
        /// <summary>
        /// The list and the dictionary are built by Connect from the same four command names. The
        /// uploader uses them together, so their keys must match.
        /// </summary>
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        private BelviVo.DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Step number of the most recently clicked step button, as read from testpath. It is
        /// static, so every instance of this window shares it.
        /// </summary>
        private static int step;
        private MotionGeneralServices m_MotionGeneralServices;
        private List<string> m_MessagesList;
        private bool btnTag = false;
        private bool btnTag2 = false;
        private CommandListSender m_CommandListSender;
        /// <summary>
        /// Keeps the polling loop from Window_Loaded running. Clearing it ends the loop within
        /// about one second.
        /// </summary>
        private bool tdStatus = false;   //线程控制的变量
        /// <summary>
        /// The five tool windows are fetched once here. Comply_Test closes and disconnects all of
        /// them before each step, and each opener method replaces its window with a fresh one from
        /// RetrieveData when its m_ONOFF reads "Close".
        /// </summary>
        Parameters m_Parameters = RetrieveData.GetParameters();//参数
        MottorConfigure m_MottorConfigure = RetrieveData.GetMottorConfigure();//电机
        TestMotion m_TestMotion = RetrieveData.GetTestMotion();//测试
        IOSetup m_IOSetup = RetrieveData.GetIOSetup();//IO
        Encoder m_Encoder = RetrieveData.GetEncoder();//编码器
        /// <summary>
        /// hst maps "btn1".."btn18" to the step buttons and hst2 maps "Image1".."Image15" to the
        /// arrow images. BindButton fills both, and HiddensomeButton and Setgreen look entries up
        /// by these keys, so BindButton must run first.
        /// </summary>
        private Hashtable hst;
        private Hashtable hst2;
        public AssistPage4()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Raised with new, empty arguments when the uploader or a move reports an end or an error,
        /// so subscribers do not receive the source's message text.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;


        /// <summary>
        /// Tears down what this window started. It clears Parameter.flag so txt_pos_TextChanged can
        /// run its check again, aborts the test threads only if they were started, closes the
        /// AssistPage9 instance, stops the polling loop and tells RetrieveData the page is gone.
        /// </summary>
        private void Window_Closing_1(object sender, EventArgs e)
        {
            Parameter.flag = false;
            if (btnTag == true)
            {
                fileThread.Abort();
            }
            if (btnTag2 == true)
            {
                fileThread2.Abort();
            }
            m_AssistPage9.Close();
            flag = false;
            tdStatus = false;
            m_ONOFF = "Close";
            RetrieveData.AssistPage4Close();




        }

        /// <summary>
        /// The order of calls matters. Connect starts the upload, BindButton fills hst and hst2,
        /// and only then can HiddensomeButton and Getinfomation (through Setgreen) index the
        /// buttons. SureTestitem sets the captions that Comply_Test later matches against.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

            // Marks the window as loaded. Only "first" and "Close" are tested by the opener
            // pattern.
            m_ONOFF = null;
            Connect();//连接
            BindButton();
            HiddensomeButton();
            SureTestitem();
            Getinfomation();
            // Interval and handler are attached once here. Attaching the handler again would make
            // each tick run SaveTimer_Start more than once.
            Save_Timer.Interval = TimeSpan.FromMilliseconds(30);
            Save_Timer.Tick += new EventHandler(SaveTimer_Start);
            m_MotionGeneralServices = new MotionGeneralServices();
            tdStatus = true;
            // The background loop does its UI work through Dispatcher.Invoke, which blocks until
            // the update is done, so rounds are at least one second apart. The thread is a
            // background thread, so it does not keep the process alive if tdStatus is never
            // cleared.
            new Thread(() =>
            {
                while (tdStatus)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        Get_pos();
                        // A focused box is skipped so that a value the operator is typing, before
                        // pressing Enter, is not overwritten by the next poll.
                        if (!Tbox_CustomArray6.IsFocused)
                        {
                            Tbox_CustomArray6.Text = Parameter.drPageList[31];
                        }
                        if (!Tbox_CustomArray7.IsFocused)
                        {
                            Tbox_CustomArray7.Text = Parameter.drPageList[32];
                        }
                    }));
                    Thread.Sleep(1000);
                }
            }) { IsBackground = true }.Start();

        }
        //轮询的方式获取位置
        private void Get_pos()
        {
            // Copies drPageList entries 1, 20 and 5 into the position, target and temperature
            // boxes. The resulting TextChanged events drive the multi-turn checks in
            // txt_targetpos_TextChanged and txt_pos_TextChanged.
            txt_pos.Text = Parameter.drPageList[1];
            txt_targetpos.Text = Parameter.drPageList[20];
            txt_PwrTemp.Text = Parameter.drPageList[5];
        }
        //定时事件
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            // Each 30 ms tick advances the progress bar. When Parameter.Instance.m_IsSave becomes
            // true, the flag is consumed at once so the next tick does not react to it again.
            Prog.Value++;
            if (Parameter.Instance.m_IsSave)
            {
                Parameter.Instance.m_IsSave = false;//撤销命令
                // lockNum lets only one 5 s completion timer be armed per save, even if m_IsSave
                // is raised again before the message appears.
                if (lockNum == 0 && Parameter.Instance.m_IsSave == false)
                {
                    // A System.Timers.Timer fires on a thread-pool thread. That is why
                    // WaitCommand_6000 does all of its UI work inside Dispatcher.Invoke.
                    System.Timers.Timer WaitTimer5 = new System.Timers.Timer();
                    WaitTimer5.Interval = 5000;//设置延时时间
                    WaitTimer5.Elapsed += new ElapsedEventHandler(WaitCommand_6000);
                    WaitTimer5.AutoReset = false;
                    WaitTimer5.Enabled = true;
                    WaitTimer5.Start();
                    lockNum++;
                }
            }
        }
        /// <summary>
        /// Runs 5 s after the save flag was seen. It fills the bar, stops Save_Timer, shows the
        /// result in the language chosen by Parameter.comboboxStyle, then hides and resets the bar.
        /// </summary>
        private void WaitCommand_6000(object sender, ElapsedEventArgs e)
        {

            this.Dispatcher.Invoke((Action)(() =>
            {
                Prog.Value = 100;
                Save_Timer.Stop();
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("保存成功！", "提示");
                }
                else
                {
                    MessageBox.Show("Saved！", "Tips");
                }
                Prog.Visibility = Visibility.Hidden;
                Prog.Value = 0;
                // MessageBox.Show blocks inside the Invoke. This 2 s timer therefore starts only
                // after the operator dismisses the message, and lockNum stays 1 until two seconds
                // after that.
                System.Timers.Timer WaitTimer5 = new System.Timers.Timer();
                WaitTimer5.Interval = 2000;//设置延时时间
                WaitTimer5.Elapsed += new ElapsedEventHandler(WaitCommand_6066);
                WaitTimer5.AutoReset = false;
                WaitTimer5.Enabled = true;
                WaitTimer5.Start();
            }));
        }
        private void WaitCommand_6066(object sender, ElapsedEventArgs e)
        {
            // Re-opens the completion sequence for the next save. It runs on a thread-pool thread
            // and only writes this integer.
            lockNum = 0;
        }
        //获取相关配置信息
        private void Getinfomation()
        {
            string test = "";
            // Convert.ToInt32 throws if a node holds non-numeric text. Setting SelectedIndex
            // raises the matching SelectionChanged handler, which writes the same index straight
            // back to the file.
            Select_Encoder.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//编码器类型", test));
            Select_encodeType.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//硬件配置", test));
            Select_encoderType.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//单多圈", test));
            txt_PCBASNO.Text = XmlReader.readNodeValue(xmlpath, "PCBA//PCBA序列号", test);
            Maxnum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//最大值", test));
            Minnum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//最小值", test));
            // The initial image and guide line are shown until a step button replaces them.
            Image1.Source = new BitmapImage(new Uri((picpath + "Step4.png")));
            txt_Guide.AppendText("请对照右图选择编码器类型");
            // Restores the button colours from the step saved in the previous session. This
            // depends on BindButton having already filled hst.
            Setgreen(Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//步骤", test)));
            Runspeed = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//试运行速度", test));
            errscope = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//误差范围", test));
            M_eCoder = XmlReader.readNodeValue(xmlpath, "PCBA//多圈功能测试速度", test);
            M_Pos = XmlReader.readNodeValue(xmlpath, "PCBA//多圈功能测试位置", test);
        }
        #region To Org
        /// <summary>
        /// Builds the matched command list and control map, subscribes the end and error handlers,
        /// and starts the uploader on axis "A". txt_1..txt_4 stay blank until values arrive, and
        /// btn_step111_Click checks for exactly that.
        /// </summary>
        private void Connect()
        {

            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");

        }
        #endregion
        //设置按钮颜色(程序执行后，所到指定步骤)
        private void Setgreen(int stepnum)
        {

            string test = "";
            // When the stored step equals the step count in the history file, the sequence is
            // complete, so it wraps to 0 and persists "0". For 0, every button turns grey and
            // disabled except btn_step1.
            if (stepnum == System.Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//步骤数", test)))
            {
                stepnum = 0;
                XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", "0");
            }

            // Otherwise buttons 1..stepnum turn green, button stepnum+1 is enabled and every later
            // button is disabled. For example, stepnum 3 gives green buttons 1–3, enabled button 4
            // and disabled buttons 5–18; the green buttons keep their previous enabled state.
            for (int i = 1; i <= hst.Count; i++)
            {
                if (stepnum == 0)
                {
                    Button bu_1 = (Button)hst["btn" + i.ToString()];
                    bu_1.Background = Brushes.LightGray;
                    bu_1.IsEnabled = false;
                    btn_step1.IsEnabled = true;
                }
                else if (i < stepnum + 1)
                {
                    Button bu_1 = (Button)hst["btn" + i.ToString()];
                    bu_1.Background = Brushes.Green;
                }
                else if (i < stepnum + 2)
                {
                    Button bu_1 = (Button)hst["btn" + i.ToString()];
                    bu_1.IsEnabled = true;
                }
                else
                {
                    Button bu_1 = (Button)hst["btn" + i.ToString()];
                    bu_1.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Performs the same teardown as Window_Closing, but starting from code rather than from
        /// the user closing the window, and it also closes the window itself.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            if (btnTag == true)
            {
                fileThread.Abort();
            }
            if (btnTag2 == true)
            {
                fileThread2.Abort();
            }
            m_AssistPage9.Close();
            flag = false;
            Parameter.flag = false;
            tdStatus = false;
            Close();
            m_ONOFF = "Close";
            RetrieveData.AssistPage4Close();
        }

        #region uploadevent
        /// <summary>
        /// The uploader may raise this from any thread, so re-enabling the window is marshalled
        /// through the Dispatcher before the page's own UploadEndedEvent is raised.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.IsEnabled = true;
            }));
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }

        }

        /// <summary>
        /// Shared by the uploader and by every absolute move that MoveAbsolute starts. From a move
        /// sender, a message without "=" is ignored, and the window is neither re-enabled nor is
        /// ErrorEvent raised.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                if (e.Message.IndexOf("=") < 0) return;
            }
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.IsEnabled = true;
            }));
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        #endregion

        /// <summary>
        /// Cross-checks the uploaded identity values against each other and against the two combo
        /// boxes, then checks the hardware code in Parameter.sepcialNum. It only reports the
        /// result; nothing is written to the drive.
        /// </summary>
        private void btn_step111_Click(object sender, RoutedEventArgs e)
        {
            // Blank boxes mean the upload from Connect has not finished yet, so the check waits
            // instead of parsing empty text.
            if (txt_1.Text == "" || txt_1.Text == " " || txt_2.Text == "" || txt_2.Text == " " || txt_3.Text == "" || txt_3.Text == " " || txt_4.Text == "" || txt_4.Text == " ")
            {
                MessageBox.Show("正在获取模组参数，请等待...");
                return;
            }
            if (Select_Encoder.SelectedIndex == -1 || Select_encodeType.SelectedIndex == -1)
            {
                MessageBox.Show("请对编码器类型和硬件配置进行选择后再进行烧录信息核对");
                return;
            }

            // Expects txt_2 to hold a decimal integer whose hex form has at least two digits. For
            // example, "273" becomes "111": the first digit "1" requires txt_3 to be "1001", and
            // the second digit "1" requires txt_1's tail to be "0".
            string fwide64 = Convert.ToInt32(txt_2.Text).ToString("X");
            if (fwide64 != "" && fwide64 != null)
            {
                if (((fwide64.Substring(1, 1).ToString() == "2" && txt_1.Text.Substring(Parameter.versionArray[1].Length - 1).ToString() == "1") || (fwide64.Substring(1, 1).ToString() == "1" && txt_1.Text.Substring(Parameter.versionArray[1].Length - 1).ToString() == "0")))
                {
                    Parameter.ok1 = true;
                }
                // This condition reads the third character of Parameter.fwide rather than fwide64.
                // It pairs "1" with a txt_1 starting with "1", and "2" with a txt_1 starting with
                // "5".
                if (((Parameter.fwide.Substring(2, 1).ToString() == "1" && txt_1.Text.Substring(0, 1).ToString() == "1") || (Parameter.fwide.Substring(2, 1).ToString() == "2" && txt_1.Text.Substring(0, 1).ToString() == "5")))
                {
                    Parameter.ok2 = true;
                }
                if ((fwide64.Substring(0, 1).ToString() == "1" && txt_3.Text == "1001") || (fwide64.Substring(0, 1).ToString() == "2" && txt_3.Text == "1002"))
                {
                    Parameter.ok3 = true;
                }
                // All three conditions must hold. The shared ok flags are reset on failure here
                // and on success just below, so every check starts from false.
                if (!Parameter.ok1 || !Parameter.ok2 || !Parameter.ok3)
                {
                    Parameter.ok1 = false; Parameter.ok2 = false; Parameter.ok3 = false;
                    MessageBox.Show("失败，烧录固件版本与固件匹配参数不符！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("未检测到固件匹配参数！");
                return;
            }

            Parameter.ok1 = false; Parameter.ok2 = false; Parameter.ok3 = false;

            // Maps the two selections to the expected hardware code. Hardware index 0 with encoder
            // index 1 or 2 gives "2", and index 1 gives "1"; with encoder index 0 they give "6"
            // and "5". The result must equal Parameter.sepcialNum.
            string sum = "";
            if (Select_encodeType.SelectedIndex == 0 && (Select_Encoder.SelectedIndex == 1 || Select_Encoder.SelectedIndex == 2))
            {
                sum = "2";
            }
            else if (Select_encodeType.SelectedIndex == 1 && (Select_Encoder.SelectedIndex == 1 || Select_Encoder.SelectedIndex == 2))
            {
                sum = "1";
            }
            else if (Select_encodeType.SelectedIndex == 0 && Select_Encoder.SelectedIndex == 0)
            {
                sum = "6";
            }
            else if (Select_encodeType.SelectedIndex == 1 && Select_Encoder.SelectedIndex == 0)
            {
                sum = "5";
            }



            if (sum != Parameter.sepcialNum)
            {
                MessageBox.Show("写入编码器参数:" + sum + " 与当前编码器类型的硬件配置参数:" + Parameter.sepcialNum + " 不匹配！请联系研发确认\"");
                return;
            }
            else
            {
                MessageBox.Show("固件烧入无误，编码器硬件参数写入无误！");
            }
        }

        #region FUNCTIONS
        /// <summary>
        /// Must list the same four names, in the same order, as InitCommandStringToControl. Each
        /// uploaded value lands in txt_1..txt_4, which the verification and the write-parameters
        /// step then parse.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("zeIdentity[4]", commandsList);
            RetrieveData.CommandsListVision("Fwide", commandsList);
            RetrieveData.CommandsListVision("zeIdentity[3]", commandsList);
            RetrieveData.CommandsListVision("HardVersion", commandsList);
        }

        /// <summary>
        /// Maps each command name to the text box that receives its value.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("zeIdentity[4]", txt_1, commandStringToControl);
            RetrieveData.CommandsDictVision("Fwide", txt_2, commandStringToControl);
            RetrieveData.CommandsDictVision("zeIdentity[3]", txt_3, commandStringToControl);
            RetrieveData.CommandsDictVision("HardVersion", txt_4, commandStringToControl);
        }
        #endregion
        //绑定按钮在集合中
        private void BindButton()
        {
            // Keys are "btn" or "Image" plus a 1-based number, so callers build them in loops as
            // "btn" + i. Eighteen buttons and fifteen arrows are registered.
            hst = new Hashtable();
            hst.Add("btn1", btn_step1);
            hst.Add("btn2", btn_step2);
            hst.Add("btn3", btn_step3);
            hst.Add("btn4", btn_step4);
            hst.Add("btn5", btn_step5);
            hst.Add("btn6", btn_step6);
            hst.Add("btn7", btn_step7);
            hst.Add("btn8", btn_step8);
            hst.Add("btn9", btn_step9);
            hst.Add("btn10", btn_step10);
            hst.Add("btn11", btn_step11);
            hst.Add("btn12", btn_step12);
            hst.Add("btn13", btn_step13);
            hst.Add("btn14", btn_step14);
            hst.Add("btn15", btn_step15);
            hst.Add("btn16", btn_step16);
            hst.Add("btn17", btn_step17);
            hst.Add("btn18", btn_step18);
            hst2 = new Hashtable();
            hst2.Add("Image1", arrowRight1);
            hst2.Add("Image2", arrowRight2);
            hst2.Add("Image3", arrowRight3);
            hst2.Add("Image4", arrowRight4);
            hst2.Add("Image5", arrowRight5);
            hst2.Add("Image6", arrowRight6);
            hst2.Add("Image7", arrowRight7);
            hst2.Add("Image8", arrowRight8);
            hst2.Add("Image9", arrowRight9);
            hst2.Add("Image10", arrowRight10);
            hst2.Add("Image11", arrowRight11);
            hst2.Add("Image12", arrowRight12);
            hst2.Add("Image13", arrowRight13);
            hst2.Add("Image14", arrowRight14);
            hst2.Add("Image15", arrowRight15);
        }
        /// <summary>
        /// Hides the steps beyond the configured step count. For a count of 12, buttons 13–18 are
        /// hidden and arrows 12–15 are hidden; arrow indices above hst2.Count are skipped.
        /// </summary>
        private void HiddensomeButton()
        {
            string test = "";
            int Dealtime = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//步骤数", test));//界面隐藏不需要的部分
            for (int i = 1; i <= hst.Count; i++)
            {
                if (i >= Dealtime && i <= hst2.Count)
                {
                    Image im = (Image)hst2["Image" + i.ToString()];//箭头界面隐藏，让最终的程序界面的对称性看起来比较美观
                    im.Visibility = Visibility.Hidden;
                }
                if (i > Dealtime)
                {
                    Button bu_1 = (Button)hst["btn" + i.ToString()];
                    bu_1.Visibility = Visibility.Hidden;
                }
            }

        }
        //取出界面上的按键名称
        private void SureTestitem()
        {
            // Button captions come from testpath and also act as the keywords Comply_Test matches.
            // Changing a caption in that file therefore changes which action the button runs.
            string test = "";
            btn_step1.Content = XmlReader.readNodeValue(testpath, "步骤1//测试内容", test);
            btn_step2.Content = XmlReader.readNodeValue(testpath, "步骤2//测试内容", test);
            btn_step3.Content = XmlReader.readNodeValue(testpath, "步骤3//测试内容", test);
            btn_step4.Content = XmlReader.readNodeValue(testpath, "步骤4//测试内容", test);
            btn_step5.Content = XmlReader.readNodeValue(testpath, "步骤5//测试内容", test);
            btn_step6.Content = XmlReader.readNodeValue(testpath, "步骤6//测试内容", test);
            btn_step7.Content = XmlReader.readNodeValue(testpath, "步骤7//测试内容", test);
            btn_step8.Content = XmlReader.readNodeValue(testpath, "步骤8//测试内容", test);
            btn_step9.Content = XmlReader.readNodeValue(testpath, "步骤9//测试内容", test);
            btn_step10.Content = XmlReader.readNodeValue(testpath, "步骤10//测试内容", test);
            btn_step11.Content = XmlReader.readNodeValue(testpath, "步骤11//测试内容", test);
            btn_step12.Content = XmlReader.readNodeValue(testpath, "步骤12//测试内容", test);
            btn_step13.Content = XmlReader.readNodeValue(testpath, "步骤13//测试内容", test);
            btn_step14.Content = XmlReader.readNodeValue(testpath, "步骤14//测试内容", test);
            btn_step15.Content = XmlReader.readNodeValue(testpath, "步骤15//测试内容", test);
            btn_step16.Content = XmlReader.readNodeValue(testpath, "步骤16//测试内容", test);
            btn_step17.Content = XmlReader.readNodeValue(testpath, "步骤17//测试内容", test);
            btn_step18.Content = XmlReader.readNodeValue(testpath, "步骤18//测试内容", test);
        }
        /// <summary>
        /// Rebuilds the list with 16 paths, Step0.png to Step15.png. It clears the list first, so
        /// repeated calls do not grow it.
        /// </summary>
        private void imagesPath()
        {
            Parameter.imagesPath.Clear();//避免路径添加错误
            for (int i = 0; i <= 15; i++)
            {
                Parameter.imagesPath.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\PCBA烧录\Step" + i.ToString() + ".png"));
            }

        }
        //txt_Guide
        private void tipsShow(string setp)
        {

            //步骤点击清空文本框
            txt_Guide.Text = "";
            // Reloads the text configuration on every call. The root's children named after the
            // step (for example "步骤3") are read by GetElements with "Left" into Dic, and each
            // value becomes one line of the guide text.
            XDocument xDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\PCBA界面管理\文本框配置文件.xml"));
            Dictionary<string, string> Dic = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(xDoc.Root.Elements(setp), Dic, "Left");
            foreach (var item in Dic)
            {
                txt_Guide.AppendText(item.Value + "\r\n");
            }
            Dic.Clear();
        }
        #region 下面是具体测试步骤
        /// <summary>
        /// All eighteen step handlers follow this same pattern and differ only in their node prefix
        /// and button.
        /// </summary>
        private void btn_step1_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            // The stored step comes from the Step node in testpath, not from the button's own
            // number, so the file decides the progress recorded for this button.
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤1//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            // The file is written before Setgreen runs. When this was the last step, Setgreen then
            // overwrites the stored value with "0".
            Setgreen(step);
            txt_Guide.Clear();
            // new Uri needs an absolute path, which picpath supplies because it is built from
            // BaseDirectory.
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤1//显示图片", test)));
            tipsShow("步骤" + step.ToString());

            // Runs last, so the image, colours and guide text are already updated before any
            // message box or long action starts.
            Comply_Test(btn_step1.Content.ToString());
        }

        private void btn_step2_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤2//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤2//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step2.Content.ToString());
        }

        private void btn_step3_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤3//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤3//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step3.Content.ToString());
        }

        private void btn_step4_Click(object sender, RoutedEventArgs e)
        {

            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤4//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤4//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step4.Content.ToString());

        }



        private void btn_step5_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤5//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤5//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step5.Content.ToString());
        }

        private void btn_step6_Click(object sender, RoutedEventArgs e)
        {

            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤6//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤6//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step6.Content.ToString());
        }

        private void btn_step7_Click(object sender, RoutedEventArgs e)
        {

            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤7//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤7//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step7.Content.ToString());
        }

        private void btn_step8_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤8//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤8//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step8.Content.ToString());
        }

        private void btn_step9_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤9//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤9//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step9.Content.ToString());
        }

        private void btn_step10_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤10//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤10//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step10.Content.ToString());
        }

        private void btn_step11_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤11//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤11//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step11.Content.ToString());
        }

        private void btn_step12_Click(object sender, RoutedEventArgs e)
        {

            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤12//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤12//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step12.Content.ToString());
        }

        private void btn_step13_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤13//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤13//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step13.Content.ToString());
        }

        private void btn_step14_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤14//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤14//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step14.Content.ToString());
        }

        private void btn_step15_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤15//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤15//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step15.Content.ToString());
        }

        private void btn_step16_Click(object sender, RoutedEventArgs e)
        {

            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤16//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤16//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step16.Content.ToString());
        }

        private void btn_step17_Click(object sender, RoutedEventArgs e)
        {

            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤17//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤17//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            Comply_Test(btn_step17.Content.ToString());
        }

        private void btn_step18_Click(object sender, RoutedEventArgs e)
        {
            string test = "";
            step = Convert.ToInt32(XmlReader.readNodeValue(testpath, "步骤18//Step", test));
            XmlWriter.writeNodeValue(xmlpath, "PCBA//步骤", step.ToString());
            Setgreen(step);
            txt_Guide.Clear();
            Image1.Source = new BitmapImage(new Uri(picpath + XmlReader.readNodeValue(testpath, "步骤18//显示图片", test)));
            tipsShow("步骤" + step.ToString());
            // The last step handler. Its caption is matched by Comply_Test in the same way as the
            // others.
            Comply_Test(btn_step18.Content.ToString());
        }
        #endregion


        /// <summary>
        /// Runs the action for one step caption. Parameter.flag is set, and all five tool windows
        /// are closed and disconnected first. The opener helpers below then reopen only the window
        /// the step needs.
        /// </summary>
        private void Comply_Test(string testitem)
        {

            // While Parameter.flag is true, txt_pos_TextChanged skips its multi-turn check. Only
            // Window_Closing and Disconnect clear it.
            Parameter.flag = true;
            m_Parameters.Close();
            m_MottorConfigure.Close();
            m_TestMotion.Close();
            m_IOSetup.Close();
            m_Encoder.Close();
            m_Parameters.Disconnect();
            m_MottorConfigure.Disconnect();
            m_TestMotion.Disconnect();
            m_IOSetup.Disconnect();
            m_Encoder.Disconnect();
            // The first branch whose keyword is contained in the caption wins. A caption holding
            // two keywords runs only the earlier branch, and captions matching an empty branch do
            // nothing beyond the closing above.
            if (testitem.Contains("外观"))
            {

            }
            else if (testitem.Contains("电源"))
            {


            }
            else if (testitem.Contains("电池接口"))
            {
                // Depends on the displayed text of the single/multi-turn box, not on its index. A
                // single-turn board ends the step here.
                if (Select_encoderType.Text == "单圈")
                {
                    MessageBox.Show("单圈版本无需进行电池接口功耗测试");
                    return;
                }

            }
            else if (testitem.Contains("恢复参数"))

            {
                if (Select_encoderType.Text == "单圈")
                {

                    // Loads the Full parameter file matching the turn type into the Parameters
                    // window. If the text is neither 单圈 nor 多圈, no file is loaded, but the prompt
                    // and PCBAreast(0) still follow.
                    busyfun(Endpath);

                }
                else if (Select_encoderType.Text == "多圈")
                {
                    busyfun(Endpath2);
                }
                MessageBox.Show("驱动参数文件写入成功后需断电，如编码器为多圈版本请连接多圈电池后重新连接上位机。");
                // This step always passes 0, whereas the write-parameters step passes the
                // firmware-match number 1–20.
                CommunicationSet.instance.PCBAreast(0);
            }
            else if (testitem.Contains("程序"))
            {

            }
            else if (testitem.Contains("静态"))
            {



            }
            else if (testitem.Contains("通讯"))
            {



            }
            else if (testitem.Contains("识别变更"))
            {
                // Opens the AssistPage9 dialog, at most once while Parameter.newflag4 stays true.
                btn_step7_Click_next();

            }
            else if (testitem.Contains("写入参数"))
            {

                // zy3, cc and cc2 each hold one digit derived from the uploaded identity values.
                // Concatenated into sum6, they select one of twenty firmware-match commands.
                string cc = "";
                string cc2 = "";
                string zy3 = "";
                string sum6 = null;

                if (Select_encoderType.Text == "单圈")
                {

                    // Loads the Semi parameter file for the selected turn type. The download
                    // result is picked up later by WaitCommand_6 through
                    // Parameter.ParametersDownloadEnded.
                    busyfun(filepath);

                }
                else if (Select_encoderType.Text == "多圈")
                {
                    busyfun(filepath2);
                }

                int cc3 = 0;
                // The key is the encoder text followed by the hardware text. For example, "3518"
                // with "单读头" gives 1, and an unlisted combination leaves 0 for SetSpcial.
                switch (Select_Encoder.Text + Select_encodeType.Text)
                {
                    case "3418单读头":
                        cc3 = 5;
                        break;
                    case "3418双读头":
                        cc3 = 6;
                        break;
                    case "3518单读头":
                        cc3 = 1;
                        break;
                    case "3518双读头":
                        cc3 = 2;
                        break;
                    case "6518单读头":
                        cc3 = 1;
                        break;
                    case "6518双读头":
                        cc3 = 2;
                        break;
                }
                m_MotionGeneralServices.SetSpcial("A", cc3);

                // Maps txt_3 "1001".."1005" to digits "1".."5". Any other value leaves zy3 empty.
                if (txt_3.Text == "1001")
                {
                    zy3 = "1";
                }
                else if (txt_3.Text == "1002")
                {
                    zy3 = "2";
                }
                else if (txt_3.Text == "1003")
                {
                    zy3 = "3";
                }
                else if (txt_3.Text == "1004")
                {
                    zy3 = "4";
                }
                else if (txt_3.Text == "1005")
                {
                    zy3 = "5";
                }
                // Reads txt_1 from index versionArray[1].Length - 1 onward, so txt_1 must be at
                // least that long. A tail of "1" gives "2" and a tail of "0" gives "1".
                if (txt_1.Text.Substring(Parameter.versionArray[1].Length - 1).ToString() == "1")
                {
                    cc = "2";
                }
                else if (txt_1.Text.Substring(Parameter.versionArray[1].Length - 1).ToString() == "0")
                {
                    cc = "1";
                }


                // A leading "1" in txt_1 gives "1" and a leading "5" gives "2".
                if (txt_1.Text.Substring(0, 1).ToString() == "1")
                {
                    cc2 = "1";
                }
                else if (txt_1.Text.Substring(0, 1).ToString() == "5")
                {
                    cc2 = "2";
                }
                // For example, txt_3 "1002", tail "1" and leading "1" give "2" + "2" + "1" =
                // "221", which calls Firmware_matches7 and sets cc4 to 7. If any part is
                // unmatched, the string is too short, no case runs and cc4 stays 0.
                sum6 = zy3 + cc + cc2;
                int cc4 = 0;
                switch (sum6)
                {
                    case "111":
                        m_MotionGeneralServices.Firmware_matches1("A");
                        cc4 = 1;
                        break;
                    case "112":
                        m_MotionGeneralServices.Firmware_matches2("A");
                        cc4 = 2;
                        break;
                    case "121":
                        m_MotionGeneralServices.Firmware_matches3("A");
                        cc4 = 3;
                        break;
                    case "122":
                        m_MotionGeneralServices.Firmware_matches4("A");
                        cc4 = 4;
                        break;
                    case "211":
                        m_MotionGeneralServices.Firmware_matches5("A");
                        cc4 = 5;
                        break;
                    case "212":
                        m_MotionGeneralServices.Firmware_matches6("A");
                        cc4 = 6;
                        break;
                    case "221":
                        m_MotionGeneralServices.Firmware_matches7("A");
                        cc4 = 7;
                        break;
                    case "222":
                        m_MotionGeneralServices.Firmware_matches8("A");
                        cc4 = 8;
                        break;
                    case "311":
                        m_MotionGeneralServices.Firmware_matches9("A");
                        cc4 = 9;
                        break;
                    case "312":
                        m_MotionGeneralServices.Firmware_matches10("A");
                        cc4 = 10;
                        break;
                    case "321":
                        m_MotionGeneralServices.Firmware_matches11("A");
                        cc4 = 11;
                        break;
                    case "322":
                        m_MotionGeneralServices.Firmware_matches12("A");
                        cc4 = 12;
                        break;
                    case "411":
                        m_MotionGeneralServices.Firmware_matches13("A");
                        cc4 = 13;
                        break;
                    case "412":
                        m_MotionGeneralServices.Firmware_matches14("A");
                        cc4 = 14;
                        break;
                    case "421":
                        m_MotionGeneralServices.Firmware_matches15("A");
                        cc4 = 15;
                        break;
                    case "422":
                        m_MotionGeneralServices.Firmware_matches16("A");
                        cc4 = 16;
                        break;
                    case "511":
                        m_MotionGeneralServices.Firmware_matches17("A");
                        cc4 = 17;
                        break;
                    case "512":
                        m_MotionGeneralServices.Firmware_matches18("A");
                        cc4 = 18;
                        break;
                    case "521":
                        m_MotionGeneralServices.Firmware_matches19("A");
                        cc4 = 19;
                        break;
                    case "522":
                        m_MotionGeneralServices.Firmware_matches20("A");
                        cc4 = 20;
                        break;
                }
                // Passes the firmware-match number, or 0 when nothing matched.
                CommunicationSet.instance.PCBAreast(cc4);


                // Starts the WaitCommand_6 chain, which polls once a second for the end of the
                // parameter download and then saves.
                System.Timers.Timer WaitTimer = new System.Timers.Timer();
                WaitTimer.Interval = 1000;//写入固件需要时间
                WaitTimer.Elapsed += new ElapsedEventHandler(WaitCommand_6);
                WaitTimer.AutoReset = false;
                WaitTimer.Enabled = true;
                WaitTimer.Start();
            }
            else if (testitem.Contains("掉电"))
            {
                // A single-turn board skips the power-loss test. Multi-turn boards get no action
                // in this branch.
                if (Select_encoderType.Text == "单圈")
                {
                    MessageBox.Show("单圈版本无需测试多圈掉电");
                    return;
                }

            }
            else if (testitem.Contains("刹车"))
            {

                Test_brake();

            }
            else if (testitem.Contains("跳零"))
            {

                // A serial number is required because the captures are stored under a folder named
                // after it. A single space counts as blank.
                if (txt_PCBASNO.Text == "" || txt_PCBASNO.Text == " ")
                {
                    MessageBox.Show("跳零截图将自动保存，请先输入PCBA板序列号");
                    return;
                }
                // Trigger source 13 and trigger position 0 are sent as given, before the capture
                // flags below are set.
                m_MotionGeneralServices.Rectrigsrc("A", 13);
                m_MotionGeneralServices.Rectrigpos("A", 0);
                // The PCBAFZero flags and picName are shared with the capture code; index 1 is
                // what WaitCommand_11 waits for.
                Parameter.PCBAFZero[4] = true;
                Parameter.picName = "三相跳零";
                Parameter.PCBAName = txt_PCBASNO.Text.ToString();
                //跳零保存路径
                string guanyu = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), @"PCBA测试\" + DateTime.Now.ToString("yyyy/M/d") + @"\" + txt_PCBASNO.Text);
                // Uses the same Desktop\PCBA测试\date\serial path as outputdata. Any error while
                // creating the folder is ignored, and the step continues.
                try
                {
                    if (!Directory.Exists(guanyu))
                    {
                        Directory.CreateDirectory(guanyu);
                    }
                }
                catch { }

                //跳零
                m_MotionGeneralServices.ForceZerojudgment("A", "4");

                // The capture state is reset before the oscilloscope opens, so the poll in
                // WaitCommand_11 starts from a known state.
                Parameter.cNum = 3;
                Parameter.PCBAFZero[0] = true; Parameter.PCBAFZero[2] = true; Parameter.PCBAFZero[3] = true;
                Parameter.gLockNum = 0;


                // OpenOsci marshals onto the UI thread itself. The one-second timer then keeps
                // checking until the capture sets PCBAFZero[1].
                OpenOsci();
                System.Timers.Timer WaitTimer = new System.Timers.Timer();
                WaitTimer.Interval = 1000;//设置延时时间
                WaitTimer.Elapsed += new ElapsedEventHandler(WaitCommand_11);
                WaitTimer.AutoReset = false;
                WaitTimer.Enabled = true;
                WaitTimer.Start();



            }
            else if (testitem.Contains("编码器参数写入"))
            {
                // The flag is cleared before the external tool is launched, so further clicks
                // return here. This class never sets it back to true.
                if (!Parameter.IsEnableToOpen)
                {
                    return;
                }
                string test = "";
                string encoderup = XmlReader.readNodeValue(xmlpath, "PCBA//编码器上位机路径", test);
                Parameter.IsEnableToOpen = false;
                try
                {
                    // The path comes from the history file. A failure to launch is ignored, and
                    // the instruction message below appears either way.
                    System.Diagnostics.Process.Start(encoderup);    //打开应用程序
                }
                catch
                { }

                MessageBox.Show("请打开编码器上位机，参照《eRob模组PCBA板EtherCAT版本测试作业指导书》完成编码器参数写入");

            }
            else if (testitem.Contains("运行"))
            {
                // btnTag is true from Test_Run until autoTest finishes, so a second click cannot
                // start a parallel run.
                if (btnTag)
                {
                    MessageBox.Show("测试正在进行中，请勿重复点击");
                    return;
                }
                // The message box is modal, so the test thread starts only after the operator
                // confirms.
                MessageBox.Show("点击确认开始测试，测试过程将持续数秒，请勿进行其他操作");
                Test_Run();

            }
            else if (testitem.Contains("多圈功能"))
            {
                if (Select_encoderType.Text == "单圈")
                {
                    MessageBox.Show("单圈版本无需测试多圈功能");
                    return;
                }
                // These two drive commands are sent from the UI thread before the timed sequence
                // starts.
                m_MotionGeneralServices.ErrFunOnTwo3("A");
                m_MotionGeneralServices.RstLoadEnc("A");
                // The sleeps run on a pool thread so the UI stays responsive. flag is set first,
                // so the target watcher is armed before the move begins.
                Task.Factory.StartNew(() =>
                {
                    flag = true;
                    Thread.Sleep(2000);
                    m_MotionGeneralServices.MotorOn("A");
                    Thread.Sleep(1000);
                    MoveAbsolute(1, false);
                });


            }
            else if (testitem.Contains("IO"))
            {
                // Opens or brings forward the IO window, the same way the other tool windows are
                // opened.
                Test_IO();

            }
            else if (testitem.Contains("模拟量"))
            {
                // btnTag2 is true from Test_Analog until autoTest2 finishes, so the analog test
                // cannot overlap itself.
                if (btnTag2)
                {
                    MessageBox.Show("测试正在进行中，请勿重复点击");
                    return;
                }
                MessageBox.Show("点击确认开始测试，测试过程将持续数秒，请勿进行其他操作");
                Test_analog();
            }
            else if (testitem.Contains("温度测试"))
            {

                // Any conversion failure below, including non-numeric limits or temperature text,
                // is caught and shown as a message.
                try
                {
                    txt_Guide.AppendText("当前编码器温度 ： " + txt_PwrTemp.Text + "℃\r\n");
                    // The temperature line is appended before the report is written, so it is
                    // included in the saved text.
                    outputdata();
                    string teste = "";
                    int altemp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//温度上限", teste));
                    int altmp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//温度下限", teste));
                    string anltemp = txt_PwrTemp.Text;
                    // Both separators are removed rather than parsed, so "45.6" becomes 456. The
                    // limits in the history file are compared against that integer as it stands.
                    if (anltemp.Contains(",") || anltemp.Contains("."))
                    {
                        anltemp = anltemp.Replace(",", "");
                        anltemp = anltemp.Replace(".", "");
                    }
                    // Out-of-range temperatures only produce a warning. The step itself does not
                    // stop anything.
                    if (Convert.ToInt32(anltemp) < altmp || Convert.ToInt32(anltemp) > altemp)
                    {
                        MessageBox.Show("编码器温度异常，请停止测试，贴上不良标签，记录温度异常！");
                    }
                }
                catch (Exception cc)
                {
                    MessageBox.Show(cc.Message);
                }


            }
            else if (testitem.Contains("核对"))
            {
                // Shows the label for Parameter.fwide in the guide box, or an error text if the
                // value is not listed.
                string fwide = Check_Fwide();
                txt_Guide.AppendText("当前固件匹配参数 ： " + fwide + "\r\n");
            }
        }
        //将Fwide进行对应的转换
        private string Check_Fwide()
        {
            // Parses Parameter.fwide as hex and looks up its decimal form. For example, "111" is
            // 273, which gives the first entry, and "411" is 1041, which gives the thirteenth. An
            // unlisted value returns the error text, and a parse failure is caught, shown and
            // returns a second error text.
            try
            {


                string fwide = "";
                string FwideNew = Convert.ToInt32(Parameter.fwide, 16).ToString(); ;
                if (FwideNew == "273")
                {
                    fwide = "1-2837x-EtherCAT-1mΩ-9701";
                }
                else if (FwideNew == "274")
                {
                    fwide = "2-2837x-EtherCAT-5mΩ-9701";
                }
                else if (FwideNew == "289")
                {
                    fwide = "3-2837x-CANopen-1mΩ-9701";
                }
                else if (FwideNew == "290")
                {
                    fwide = "4-2837x-CANopen-5mΩ-9701";
                }
                else if (FwideNew == "529")
                {
                    fwide = "5-2838x-EtherCAT-1mΩ-9701";
                }
                else if (FwideNew == "530")
                {
                    fwide = "6-2838x-EtherCAT-5mΩ-9701";
                }
                else if (FwideNew == "545")
                {
                    fwide = "7-2838x-CANopen-1mΩ-9701";
                }
                else if (FwideNew == "546")
                {
                    fwide = "8-2838x-CANopen-5mΩ-9701";
                }
                else if (FwideNew == "785")
                {
                    fwide = "9-28388-EtherCAT-1mΩ-9701";
                }
                else if (FwideNew == "786")
                {
                    fwide = "10-28388-EtherCAT-5mΩ-9701";
                }
                else if (FwideNew == "801")
                {
                    fwide = "11-28388-CANopen-1mΩ-9701";
                }
                else if (FwideNew == "802")
                {
                    fwide = "12-28388-CANopen-5mΩ-9701";
                }
                else if (FwideNew == "1041")
                {
                    fwide = "13-2837x-EtherCAT-1mΩ-9700";
                }
                else if (FwideNew == "1042")
                {
                    fwide = "14-2837x-EtherCAT-5mΩ-9700";
                }
                else if (FwideNew == "1057")
                {
                    fwide = "15-2837x-CANopen-1mΩ-9700";
                }
                else if (FwideNew == "1058")
                {
                    fwide = "16-2837x-CANopen-5mΩ-9700";
                }
                else if (FwideNew == "1297")
                {
                    fwide = "17-2838x-EtherCAT-1mΩ-9700";
                }
                else if (FwideNew == "1298")
                {
                    fwide = "18-2838x-EtherCAT-5mΩ-9700";
                }
                else if (FwideNew == "1313")
                {
                    fwide = "19-2838x-CANopen-1mΩ-9700";
                }
                else if (FwideNew == "1314")
                {
                    fwide = "20-2838x-CANopen-5mΩ-9700";
                }
                else
                {
                    fwide = "固件匹配参数错误，请联系研发！";
                }
                return fwide;
            }
            catch (Exception CC4)
            {
                MessageBox.Show(CC4.Message);
                return "获取固件匹配参数错误，请联系研发！";
            }
        }
        //烧录固件
        private void WaitCommand_6(object sender, ElapsedEventArgs e)
        {
            // Polls once a second for the end of the parameter download. On success it saves on
            // axis "A", shows the progress bar and starts Save_Timer. After 20 failed polls, about
            // 20 s, it stops with no message.
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (Parameter.ParametersDownloadEnded)
                {
                    Parameter.ParametersDownloadEnded = false;
                    // The counter is reset here so the next download gets the full 20 attempts.
                    times = 0;
                    m_MotionGeneralServices.Save("A");
                    Prog.Visibility = Visibility.Visible;
                    Save_Timer.Start();
                }
                else
                {
                    times++;
                    // Each failed poll arms a new one-shot timer, so at most one poll is ever
                    // pending.
                    if (times < 20)
                    {
                        System.Timers.Timer WaitTimer = new System.Timers.Timer();
                        WaitTimer.Interval = 1000;//设置延时时间
                        WaitTimer.Elapsed += new ElapsedEventHandler(WaitCommand_6);
                        WaitTimer.AutoReset = false;
                        WaitTimer.Enabled = true;
                        WaitTimer.Start();
                    }
                    else
                    {
                        times = 0;
                        return;
                    }
                }
            }));
        }

        //打开示波器，触发后进行力控跳零
        private void WaitCommand_11(object sender, ElapsedEventArgs e)
        {
            // Re-arms itself every second until the capture sets PCBAFZero[1]. Unlike
            // WaitCommand_6 it has no attempt limit.
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (Parameter.PCBAFZero[1])
                {
                    // The capture flags and lock counter are cleared before ForceZero, so a later
                    // zero-jump run starts clean.
                    Parameter.PCBAFZero[2] = false; Parameter.PCBAFZero[1] = false; Parameter.PCBAFZero[0] = false;
                    Parameter.gLockNum = 0;
                    ForceZero();
                }
                else
                {
                    System.Timers.Timer WaitTimer = new System.Timers.Timer();
                    WaitTimer.Interval = 1000;//设置延时时间
                    WaitTimer.Elapsed += new ElapsedEventHandler(WaitCommand_11);
                    WaitTimer.AutoReset = false;
                    WaitTimer.Enabled = true;
                    WaitTimer.Start();
                }
            }));
        }
        #region---------------
        /// <summary>
        /// Opens the Parameters window and points it at a parameter file. A closed window is
        /// replaced with a new instance from RetrieveData, a window in the "first" state is shown
        /// and connected, and any other state is hidden and re-shown to bring it to the front.
        /// </summary>
        private void busyfun(string filename)
        {
            if (m_Parameters.m_ONOFF == "Close")
            {
                m_Parameters = RetrieveData.GetParameters();//参数
                m_Parameters.Show();
                m_Parameters.Connect();
                // The path is set after Connect in the first two branches. In the last branch the
                // window is already connected, so the path is set directly.
                m_Parameters.setfilepath(filename);
            }
            else if (m_Parameters.m_ONOFF == "first")
            {
                m_Parameters.Show();
                m_Parameters.Connect();
                m_Parameters.setfilepath(filename);
            }
            else
            {
                m_Parameters.setfilepath(filename);
                m_Parameters.Hide();
                m_Parameters.Show();
            }
        }

        /// <summary>
        /// Follows the same three-state opener as busyfun. Axis is assigned only when the window is
        /// connected here, not when it is merely brought forward.
        /// </summary>
        private void Test_brake()
        {
            if (m_MottorConfigure.m_ONOFF == "Close")
            {
                m_MottorConfigure = RetrieveData.GetMottorConfigure(); //新建一个实例
                m_MottorConfigure.Show();
                m_MottorConfigure.Connect();
                m_MottorConfigure.Axis = "A";
            }
            else if (m_MottorConfigure.m_ONOFF == "first")
            {
                m_MottorConfigure.Show();
                m_MottorConfigure.Connect();
                m_MottorConfigure.Axis = "A";
            }
            else
            {
                m_MottorConfigure.Hide();
                m_MottorConfigure.Show();
            }
        }

        //电机运动，自动试运行
        private void Test_Run()
        {
            // The thread is started before btnTag is set. Teardown looks only at btnTag when
            // deciding whether to abort fileThread.
            fileThread = new Thread(autoTest);       //定义线程            
            fileThread.Start();                      //执行线程
            btnTag = true;                           //区分线程多次点击的时候，如果先点击界面关闭，{} 关闭线程不报错                            
        }

        /// <summary>
        /// Same three-state opener as Test_brake, applied to the motion window.
        /// </summary>
        private void OpenMotor()
        {
            if (m_TestMotion.m_ONOFF == "Close")
            {
                m_TestMotion = RetrieveData.GetTestMotion();
                m_TestMotion.Show();
                m_TestMotion.Connect();
                m_TestMotion.Axis = "A";

            }
            else if (m_TestMotion.m_ONOFF == "first")
            {
                m_TestMotion.Show();
                m_TestMotion.Connect();
                m_TestMotion.Axis = "A";
            }
            else
            {
                m_TestMotion.Hide();
                m_TestMotion.Show();
            }
        }

        private void Test_power()
        {

        }

        private void Test_battery()
        {

        }

        private void Test_pcbtype()
        {
        }

        /// <summary>
        /// Same three-state opener as Test_brake, applied to the IO window.
        /// </summary>
        private void Test_IO()
        {

            if (m_IOSetup.m_ONOFF == "Close")
            {
                m_IOSetup = RetrieveData.GetIOSetup();
                m_IOSetup.Show();
                m_IOSetup.Connect();
                m_IOSetup.Axis = "A";
            }
            else if (m_IOSetup.m_ONOFF == "first")
            {
                m_IOSetup.Show();
                m_IOSetup.Connect();
                m_IOSetup.Axis = "A";
            }
            else
            {
                m_IOSetup.Hide();
                m_IOSetup.Show();
            }

        }

        /// <summary>
        /// Mirrors Test_Run for the analog test, using fileThread2 and btnTag2.
        /// </summary>
        private void Test_analog()
        {
            fileThread2 = new Thread(autoTest2);       //定义线程            
            fileThread2.Start();                      //执行线程
            btnTag2 = true;                           //区分线程多次点击的时候，如果先点击界面关闭，{} 关闭线程不报错  
        }
        /// <summary>
        /// Sends the zero-jump command on axis "A" once WaitCommand_11 has seen the capture flag.
        /// </summary>
        private void ForceZero()
        {
            m_MotionGeneralServices.ForceZero("A");

        }

        /// <summary>
        /// Works on the shared status window held by RetrieveData. Unlike the other openers, it
        /// tests only for "Close", so in any other state the window is just re-shown.
        /// </summary>
        private void OpenStatus()//驱动器状态界面
        {
            if (RetrieveData.m_Status.m_ONOFF == "Close")
            {
                RetrieveData.m_Status = new Status();
                RetrieveData.m_Status.Show();
                RetrieveData.m_Status.Connect();
                RetrieveData.m_Status.Axis = "A";
            }
            else
            {
                RetrieveData.m_Status.Hide();
                RetrieveData.m_Status.Show();
            }
        }
        /// <summary>
        /// Created by the first OpenOsci call and replaced whenever its m_ONOFF reads "Close".
        /// </summary>
        private Oscilloscope m_Oscilloscope;

        /// <summary>
        /// Sets Parameter.LockOpenAgain before touching the window, then opens, connects or
        /// re-shows the oscilloscope depending on its m_ONOFF.
        /// </summary>
        public void OpenOsci()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                Parameter.LockOpenAgain = true;

                // The window opened by an earlier call is reused while it is open. The dispatcher
                // lets timer threads call this method too.
                if (m_Oscilloscope == null) m_Oscilloscope = new Oscilloscope();
                if (m_Oscilloscope.m_ONOFF == "Close")
                {
                    m_Oscilloscope = new Oscilloscope();
                    // m_startup is set before Show and Connect, so it is already true when the
                    // window starts up.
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
                    // Connect arms the recording this step asks for.
                    m_Oscilloscope.Hide();
                    m_Oscilloscope.Show();
                    m_Oscilloscope.Connect();
                }
            }));

        }

        /// <summary>
        /// Same three-state opener as Test_brake, applied to the encoder window.
        /// </summary>
        private void OpenEcode()//编码器状态界面
        {
            if (m_Encoder.m_ONOFF == "Close")
            {
                m_Encoder = RetrieveData.GetEncoder(); //新建一个实例
                m_Encoder.Show();
                m_Encoder.Connect();
                m_Encoder.Axis = "A";
            }
            else if (m_Encoder.m_ONOFF == "first")
            {
                m_Encoder.Show();
                m_Encoder.Connect();
                m_Encoder.Axis = "A";
            }
            else
            {
                m_Encoder.Hide();
                m_Encoder.Show();
            }

        }
        #endregion
        /// <summary>
        /// Persists the selected index at once. It also fires when Getinfomation restores the
        /// index, which rewrites the same value.
        /// </summary>
        private void Select_Encoder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(xmlpath, "PCBA//编码器类型", Select_Encoder.SelectedIndex.ToString());
        }

        private void Select_encodeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            XmlWriter.writeNodeValue(xmlpath, "PCBA//硬件配置", Select_encodeType.SelectedIndex.ToString());
        }



        /// <summary>
        /// Runs on every edit. While Parameter.ApiPageIsOpen is 1, each change is posted as Item1;
        /// the text is also copied to Parameter.pcba_1 and saved to the history file.
        /// </summary>
        private void txt_PCBASNO_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Parameter.ApiPageIsOpen == 1)
            {
                ApiPost.instance.PCBATest("Item1", txt_PCBASNO.Text);
            }
            Parameter.pcba_1 = txt_PCBASNO.Text;
            XmlWriter.writeNodeValue(xmlpath, "PCBA//PCBA序列号", txt_PCBASNO.Text);

        }

        /// <summary>
        /// Saves the single/multi-turn index. The steps themselves compare the displayed text, not
        /// this index.
        /// </summary>
        private void Select_encoderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            XmlWriter.writeNodeValue(xmlpath, "PCBA//单多圈", Select_encoderType.SelectedIndex.ToString());

        }

        /// <summary>
        /// Runs on fileThread. It waits, starts a constant-speed move on axis "A" using Runspeed,
        /// samples the enable state and the speed eight times, evaluates the result, then switches
        /// the motor off and clears btnTag.
        /// </summary>
        private void autoTest()
        {
            // This local counter hides the times field, so the WaitCommand_6 attempt count is not
            // affected.
            int times = 0;
            string getSpeed = "";
            Parameter.Fixpage_curr.Clear();//无需考虑正负情况
            Parameter.Speed.Clear();
            Thread.Sleep(2000);
            this.Dispatcher.Invoke((Action)(() =>
            {
                // The command list is built and sent on the UI thread through the Dispatcher.
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                m_MessagesList.Add("AMotionMode=0\r");
                m_MessagesList.Add("AAccel=" + Runspeed.ToString() + "\r");
                m_MessagesList.Add("ADecel=" + Runspeed.ToString() + "\r");
                m_MessagesList.Add("ASpeed=" + Runspeed.ToString() + "\r");
                m_MessagesList.Add("AMotorOn=1\r");
                m_MessagesList.Add("ABegin\r");
                m_CommandListSender.Send(m_MessagesList, true);

            }));
            // The 3 s pause lets the move start before the first sample is taken.
            Thread.Sleep(3000);

            // Eight samples taken one second apart. Commas are stripped from the speed text before
            // it is parsed.
            for (; times < 8; times++)
            {
                Parameter.Fixpage_curr.Add(Convert.ToInt32(Parameter.drPageList[9]));//是否使能
                getSpeed = Parameter.drPageList[2];
                if (getSpeed.Contains(","))
                {
                    getSpeed = getSpeed.Replace(",", "");
                }
                Parameter.Speed.Add(Convert.ToInt32(getSpeed));//速度

                Thread.Sleep(1000);
            }
            // Two samples are dropped from each list, so each average is taken over six values.
            Parameter.Fixpage_curr.RemoveAt(0);
            Parameter.Fixpage_curr.RemoveAt(1);//去掉异常值
            Parameter.Speed.RemoveAt(0);
            Parameter.Speed.RemoveAt(1);
            // An average enable value of exactly 1 is required. For example, with Runspeed 1000
            // and errscope 50, an average speed of 980 gives a gap of 20 and passes.
            if (Parameter.Fixpage_curr.Average() == 1 && Math.Abs(Parameter.Speed.Average() - Runspeed) < errscope)
            {
                MessageBox.Show("测试通过");
            }
            else
            {
                if (Parameter.Fixpage_curr.Average() != 1)
                {
                    MessageBox.Show("检测到使能状态异常");
                }
                if (Math.Abs(Parameter.Speed.Average() - Runspeed) >= errscope)
                {
                    MessageBox.Show("速度误差超差");
                }
            }
            // The motor is switched off and btnTag cleared whatever the result, so the test can be
            // run again.
            m_MotionGeneralServices.MotorOff("A");
            btnTag = false;

        }
        /// <summary>
        /// Runs on fileThread2. It switches axis "A" into analog command mode, samples drPageList
        /// entry 11 three times one second apart, checks the value against Minnum and Maxnum, and
        /// restores mode 0.
        /// </summary>
        private void autoTest2()
        {
            m_MotionGeneralServices.AInputMode("A", "1");//切换至模拟量遥控模式
            Parameter.Fixpage_curr.Clear();
            int times = 0;
            string getSpeed = "";
            Thread.Sleep(2000);
            for (; times < 3; times++)
            {
                getSpeed = Parameter.drPageList[11];
                if (getSpeed.Contains(","))
                {
                    getSpeed = getSpeed.Replace(",", "");
                }
                Parameter.Fixpage_curr.Add(Convert.ToInt32(getSpeed));//模拟量输入

                Thread.Sleep(1000);
            }
            // Two of the three samples are dropped, so the verdict rests on a single reading.
            Parameter.Fixpage_curr.RemoveAt(0);
            Parameter.Fixpage_curr.RemoveAt(1);//去掉异常值
            // Both bounds are strict, so a reading equal to Minnum or Maxnum fails.
            if (Parameter.Fixpage_curr.Average() > Minnum && Parameter.Fixpage_curr.Average() < Maxnum)
            {
                MessageBox.Show("测试通过，模拟量值处于正常范围内");                  
            }
            else
            {
                MessageBox.Show("模拟量数值不在范围内（" + Minnum + "~" + Maxnum + ")");
            }
            // Mode 0 is restored and btnTag2 cleared whatever the result.
            m_MotionGeneralServices.AInputMode("A", "0");//切换至脉冲遥控模式           
            btnTag2 = false; 
        }
        #region
        /// <summary>
        /// Starts one absolute move on axis "A". targetNumber 1 takes its target from M_Pos, and
        /// acceleration, deceleration and speed all come from M_eCoder.
        /// </summary>
        private void MoveAbsolute(int targetNumber, bool isRepetitive)
        {
            string test = "";

            if (targetNumber == 1) { test = M_Pos; }

            Move_Ptp_Absolute m_Move_Ptp_Absolute = new Move_Ptp_Absolute();
            // Move errors reach ErrorEventHandler, which filters out move messages that contain no
            // "=".
            m_Move_Ptp_Absolute.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            int t = 0;
            int a = 0;
            int d = 0;
            int s = 0;
            int m = 0;
            int f = 0;
            int w = 0;
            int repetitions = 1;
            // When isRepetitive is true the move runs twice, with a 500 wait between repetitions.
            if (isRepetitive)
            {
                repetitions = 2;
            }
            try
            {
                t = BelviVo.Services.GetIntNumber(test, "Absolute target", true);
                a = BelviVo.Services.GetIntNumber(M_eCoder, "Acceleration", true);
                d = BelviVo.Services.GetIntNumber(M_eCoder, "Deceleration", true);
                s = BelviVo.Services.GetIntNumber(M_eCoder, "Speed", true);
                w = BelviVo.Services.GetIntNumber("500", "Wait between repetitions", true);
            }
            catch
            {
                // If any of the values fails to parse, the method returns and no move is started.
                return;
            }
            // The m and f arguments stay 0.
            m_Move_Ptp_Absolute.Start("A", t, repetitions, a, d, m, s, f, w);
        }

        private void txt_targetpos_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A target text of "4" while flag is armed is taken as the end of the multi-turn move.
            // flag is cleared first, so the block runs once.
            if (txt_targetpos.Text == "4" && flag)
            {
                flag = false;
                // The 1200000 written here becomes the reference that txt_pos_TextChanged compares
                // against; it is stored in the history file and in Parameter.Recodr.
                XmlWriter.writeNodeValue(xmlpath, "PCBA//记录值", "1200000");
                Parameter.Recodr = 1200000;
                m_MotionGeneralServices.MotorOff("A");
                MessageBox.Show("已运动至指定位置（1200000），请在带电的情况下拔掉多圈电池，约5秒后重新接入多圈电池，然后断电重启");
            }
        }

        /// <summary>
        /// Runs the multi-turn retention check on a position update while Parameter.flag is false
        /// and the position is not "0". It runs only when a non-zero reference has been recorded.
        /// </summary>
        private void txt_pos_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Parameter.flag && txt_pos.Text != "0")
            {
                string test = "";
                if (Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//记录值", test)) != 0)
                {
                    int test2 = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//多圈功能标准", test));
                    // Commas are removed before parsing. For example, with reference 1200000 and
                    // position "1,199,950", the difference is 50, which passes if the tolerance
                    // read from the history file is above 50.
                    if (Math.Abs(Convert.ToInt32(txt_pos.Text.Replace(",", "")) - Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "PCBA//记录值", test))) < test2)
                    {
                        MessageBox.Show("多圈保存功能测试通过");
                    }
                    else
                    {
                        MessageBox.Show("多圈保存功能异常，请停止测试！联系研发确认");
                    }
                    // The reference is reset to 0 so the check, and its message, happen once per
                    // recorded value.
                    XmlWriter.writeNodeValue(xmlpath, "PCBA//记录值", "0");
                }
            }
        }
        #endregion
        private void btn_s_Click(object sender, RoutedEventArgs e)
        {
            // Re-enables every step button so the operator can jump to any step.
            buttonRelease();
        }
        /// <summary>
        /// Builds its own local table rather than using the hst field. It enables all 18 buttons,
        /// including hidden ones, and leaves colours and the stored step unchanged.
        /// </summary>
        private void buttonRelease()
        {
            Hashtable hst = new Hashtable();
            hst.Add("btn1", btn_step1);
            hst.Add("btn2", btn_step2);
            hst.Add("btn3", btn_step3);
            hst.Add("btn4", btn_step4);
            hst.Add("btn5", btn_step5);
            hst.Add("btn6", btn_step6);
            hst.Add("btn7", btn_step7);
            hst.Add("btn8", btn_step8);
            hst.Add("btn9", btn_step9);
            hst.Add("btn10", btn_step10);
            hst.Add("btn11", btn_step11);
            hst.Add("btn12", btn_step12);
            hst.Add("btn13", btn_step13);
            hst.Add("btn14", btn_step14);
            hst.Add("btn15", btn_step15);
            hst.Add("btn16", btn_step16);
            hst.Add("btn17", btn_step17);
            hst.Add("btn18", btn_step18);


            for (int i = 1; i <= hst.Count; i++)
            {
                Button bu_1 = (Button)hst["btn" + i.ToString()];
                bu_1.IsEnabled = true;
            }
        }
        //保存测试报告
        public void outputdata()
        {
            // The report folder is Desktop\PCBA测试\date\serial. The date part is formatted with the
            // current culture's date separator.
            string yang = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), @"PCBA测试\" + DateTime.Now.ToString("yyyy/M/d") + @"\" + txt_PCBASNO.Text);
            if (!Directory.Exists(yang))
            {
                Directory.CreateDirectory(yang);
            }
            string shou = yang + @"\质检报告.txt";
            // The first write creates the file with a header line holding the date and serial,
            // followed by the guide text.
            if (!File.Exists(shou))
            {
                System.Windows.Forms.FolderBrowserDialog openFileDialog = new System.Windows.Forms.FolderBrowserDialog();
                StreamWriter writer = new StreamWriter(shou);

                writer.Write("测试时间： " + DateTime.Now.ToString("yyyy/M/d") + "     PCBA序列号： " + txt_PCBASNO.Text + "\r\n\r\n" + txt_Guide.Text);
                writer.Close();
            }
            else
            {
                // Later writes append the current guide text with no header or separator.
                File.AppendAllText(shou, txt_Guide.Text);
            }
        }

        /*屏蔽用户界面输入的非数字串*/
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed chunk that contains a character other than 0–9.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        /*下面是设置自定义数组6和7对应回车键设置*/
        private void Tbox_CustomArray6_KeyDown(object sender, KeyEventArgs e)
        {

            // Sends the value when Enter is pressed with a non-empty box. Parse failures, such as
            // overflow, are caught and shown with "Error" appended.
            if (e.Key == Key.Return && Tbox_CustomArray6.Text != "")
            {
                try
                {

                    // The sleep runs on the UI thread. Dispatcher.Invoke called from that same
                    // thread runs the send inline.
                    Thread.Sleep(500);
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        m_MotionGeneralServices.SetCustomArray6("A", Convert.ToInt32(Tbox_CustomArray6.Text));
                    }));
                }
                catch (Exception tbox1)
                {
                    MessageBox.Show(tbox1.Message + "Error");
                }
            }

        }
        /// <summary>
        /// Same as the array-6 handler, but for custom array 7 and its own box.
        /// </summary>
        private void Tbox_CustomArray7_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && Tbox_CustomArray7.Text != "")
            {
                try
                {

                    Thread.Sleep(500);
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        m_MotionGeneralServices.SetCustomArray7("A", Convert.ToInt32(Tbox_CustomArray7.Text));
                    }));
                }
                catch (Exception tbox1)
                {
                    MessageBox.Show(tbox1.Message + "Error");
                }
            }
        }
        /// <summary>
        /// Created at construction, so Window_Closing and Disconnect always have an instance to
        /// close, even if the step that opens it never ran.
        /// </summary>
        AssistPage9 m_AssistPage9 = new AssistPage9();
        /// <summary>
        /// Opens a new AssistPage9 as a modal dialog owned by this window, only while
        /// Parameter.newflag4 is false. The flag is set first, and ShowDialog blocks Comply_Test
        /// until the dialog closes.
        /// </summary>
        private void btn_step7_Click_next()
        {
            if (Parameter.newflag4 == false)
            {
                Parameter.newflag4 = true;
                m_AssistPage9 = new AssistPage9();
                m_AssistPage9.Owner = this;
                m_AssistPage9.ShowDialog();
            }

        }
    }
}
