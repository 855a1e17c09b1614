/*
 * Re-zeroes axis "A" on a motion controller and saves its parameters, chaining one-shot
 * System.Timers.Timer callbacks so each controller command follows the previous one after a fixed
 * delay. The reset path turns the motor off and then branches on Parameter.drPageList[28]. For "0"
 * it sends two position-reset messages 0.8 s apart. For "1" it reloads the encoder offset, polls
 * until drPageList[29] reads 0, and then writes an offset derived from drPageList[1] and the
 * entered value. Timer callbacks run on pool threads and go back through Dispatcher.Invoke before
 * touching controls or sending commands, while two DispatcherTimers animate Prog1 during saving
 * and encoder reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using PriveVel;
using LanleRia;
using VelraZo;
using BelviVo;
using System.Windows.Input;
using System.IO;
using System.Windows.Threading;
using System.Timers;

namespace CyleZo
{
    /// <summary>
    /// ResetPos.xaml 的交互逻辑
    /// </summary>
    public partial class ResetPos : Window
    {
        /// <summary>
        /// 命令列表
        /// </summary>
        List<string> m_CommandsList;
        /// <summary>
        /// 命令表
        /// </summary>
        Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// 上传器
        /// </summary>
        DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// 加载控制器
        /// </summary>
        MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// 指令发送器
        /// </summary>
        CommandListSender m_CommandListSender;
        /// <summary>
        /// 信息列表
        /// </summary>
        List<string> m_MessagesList;
        /// <summary>
        /// Keeps SaveTimer_Start from scheduling more than one 2-second completion timer per save:
        /// set to 1 when that timer is created, and set back to 0 by WaitCommand_6001 one second
        /// after the save message.
        /// </summary>
        int lockNum;
        /// <summary>
        /// Set by the constructor, so it always refers to the most recently constructed ResetPos; a
        /// second window replaces the first here.
        /// </summary>
        public static ResetPos instance;

        public ResetPos()
        {
            InitializeComponent();
            instance = this;
        }
        /// <summary>
        /// Built once per instance from the application base directory, so it does not depend on
        /// the current working directory.
        /// </summary>
        public string picpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\");//!图片路径
        /// <summary>
        /// Starts as "first", becomes "" in Window_Loaded_1 and "Close" in Window_Closed_1;
        /// btn_3_Click reads the same three states from TestMotion.m_ONOFF.
        /// </summary>
        public string m_ONOFF = "first";

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click_2(object sender, RoutedEventArgs e)//参数写入安钮
        {
            // APPLY is set to 1 before the motor is touched, so it is set even if MotorOff throws
            // and the empty catch then ends the sequence without scheduling WaitCommand_3.
            Parameter.APPLY = 1;
            m_MotionGeneralServices = new MotionGeneralServices();
            try
            {
                m_MotionGeneralServices.MotorOff("A");
                Timer timer = new Timer(1000);//实例化Timer类，设置间隔时间为1000毫秒　
                timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_3);//到达时间的时候执行事件
                // With AutoReset false each timer fires once; the chain moves on only because each
                // callback creates the next timer itself.
                timer.AutoReset = false;//设置是执行一次（false）还是一直执行(true)
                timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件
                timer.Start();
            }
            catch {}
        }
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        private void WaitCommand_3(object sender, ElapsedEventArgs e)//等待1s执行语句
        {
            // Elapsed is raised on a thread-pool thread, so the whole body runs through
            // Dispatcher.Invoke to reach controls and keep sends on the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Only "1" and "0" are handled; any other value in drPageList[28] ends the chain
                // without sending anything or showing a message.
                if (Parameter.drPageList[28] == "1")
                {
                    // The offset reload is given 3.5 s before WaitCommand_3_1 first reads
                    // drPageList[29].
                    m_MotionGeneralServices.LoadEncOffset("A");

                    Timer timer = new Timer(3500);//实例化Timer类，设置间隔时间为3500毫秒　
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_3_1);//到达时间的时候执行事件
                    timer.AutoReset = false;//设置是执行一次（false）还是一直执行(true)
                    timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件
                    timer.Start();
                }
                else if (Parameter.drPageList[28] == "0")
                {
                    m_CommandListSender = new CommandListSender();
                    m_MessagesList = new List<string>();
                    // The first of two reset messages; WaitCommand_600 sends the second 0.8 s
                    // later.
                    m_MessagesList.Add("AResetLPos=0\r");
                    m_CommandListSender.Send(m_MessagesList, true);

                    Timer timer = new Timer(800);//实例化Timer类，设置间隔时间为800毫秒　
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_600);//到达时间的时候执行事件
                    timer.AutoReset = false;//设置是执行一次（false）还是一直执行(true)
                    timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件
                    timer.Start();
                }
            }));
        }
        private void WaitCommand_3_1(object sender, ElapsedEventArgs e)//等待编码器偏移载入后执行语句
        {
            // Acts as a poll: while drPageList[29] is not 0 it reschedules itself every 500 ms
            // with no retry limit, and int.Parse needs that entry to hold integer text.
            this.Dispatcher.Invoke(new Action(() =>
            {
                int num = 0;               
                if (int.Parse(Parameter.drPageList[29]) == 0)
                {
                    // Commas are stripped so grouped text such as "300,000" converts; num becomes
                    // current position minus the entered value, e.g. 300000 − 100000 = 200000.
                    num = System.Convert.ToInt32(Parameter.drPageList[1].Replace(",", ""));
                    try
                    {
                        num = num - System.Convert.ToInt32(tbox_value.Text);
                    }
                    catch
                    {
                        // If tbox_value is empty, non-numeric or out of Int32 range,
                        // Convert.ToInt32 throws and the fixed 262144 takes the entered value's
                        // place.
                        num = num - 262144;
                    }

                    m_CommandListSender = new CommandListSender();
                    m_MessagesList = new List<string>();
                    // The sent value is always entered minus current: 200000 goes out as
                    // "ALdEncOffset=-200000", while −50000 is negated and sent as
                    // "ALdEncOffset=50000"; zero takes the else branch and sends "ALdEncOffset=0".
                    if (num > 0)
                    {
                        m_MessagesList.Add("ALdEncOffset=-" + num.ToString() + "\r");
                    }
                    else
                    {
                        num = num * (-1);
                        m_MessagesList.Add("ALdEncOffset=" + num.ToString() + "\r");
                    }
                    m_CommandListSender.Send(m_MessagesList, true);
                    // comboboxStyle false selects the Chinese text and true the English text;
                    // every message box in this window follows this pattern.
                    if (Parameter.comboboxStyle == false)
                    {
                        System.Windows.MessageBox.Show("位置重置指令写入成功");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("The position reset instruction was written successfully");
                    }
                }
                else
                {
                    Timer timer = new Timer(500);//实例化Timer类，设置间隔时间为500毫秒　
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_3_1);//到达时间的时候执行事件
                    timer.AutoReset = false;//设置是执行一次（false）还是一直执行(true)
                    timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件
                    timer.Start();  
                }
                                
            }));
        }
        /// <summary>
        /// 单圈绝对值需要另加指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WaitCommand_600(object sender, ElapsedEventArgs e)//等待0.8s执行语句
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Both messages go in one Send call, so the second position value and the
                // FunTestOn[7] flag are written together, 0.8 s after "AResetLPos=0".
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                m_MessagesList.Add("AResetLPos=262144\r");
                m_MessagesList.Add("AFunTestOn[7]=1\r");
                m_CommandListSender.Send(m_MessagesList, true);
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("位置重置指令写入成功");
                }
                else
                {
                    System.Windows.MessageBox.Show("The position reset instruction was written successfully");
                }
            }));
        }



        private void BTN_Reset_2_Click(object sender, RoutedEventArgs e)//Switch确定
        {

        }

        private void BTN_Reset_4_Click(object sender, RoutedEventArgs e)//Switch取消
        {

        }
        /// <summary>
        /// Save_Timer animates Prog1 during a save and Save_Timer2 during encoder reset;
        /// DispatcherTimer ticks run on the UI thread, so these handlers update Prog1 without
        /// Invoke.
        /// </summary>
        DispatcherTimer Save_Timer = new DispatcherTimer();
        DispatcherTimer Save_Timer2 = new DispatcherTimer();
        private void Window_Loaded_1(object sender, RoutedEventArgs e)//窗体载入
        {
            // Handlers are attached here on load, but neither timer starts until btn_reset1_Click
            // or WaitCommand_1 starts it.
            m_ONOFF = "";
            Save_Timer.Interval = TimeSpan.FromMilliseconds(25);
            Save_Timer.Tick += SaveTimer_Start;
            Save_Timer2.Interval = TimeSpan.FromMilliseconds(33);
            Save_Timer2.Tick += ResetLoadEnc;
            // The layout follows the same drPageList[28] flag as the reset chain: "0" hides the
            // value box and btn_Reast and recentres btn_reset, and any other value shows tbox2 and
            // the value box.
            if (Parameter.drPageList[28] == "0")//单圈绝对值
            {
                tbox1.Visibility = Visibility.Visible;
                tbox_value.Visibility = Visibility.Collapsed;
                btn_Reast.Visibility = Visibility.Collapsed;
                btn_reset.Margin = new Thickness(129, 16, 135, 0);
                
            }
            else
            {
                tbox2.Visibility = Visibility.Visible;
                tbox_value.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 写入参数Timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveTimer_Start(object sender, EventArgs e)
        {
            // The bar moves one step every 25 ms for as long as the save runs; WaitCommand_6000
            // stops the timer.
            Prog1.Value++;
            // Waits for m_IsSave to become true (btn_reset1_Click clears it first, and this file
            // never sets it); clearing it at once means each true is acted on a single time.
            if (Parameter.Instance.m_IsSave)
            {
                Parameter.Instance.m_IsSave = false;
                if (lockNum == 0)
                {
                    if(Parameter.Instance.m_IsSave == false)
                    {
                        // The 2-second delay runs after the flag is seen and before the success
                        // message; lockNum stops later ticks from adding more timers meanwhile.
                        Timer timer = new Timer(2000);//实例化Timer类，设置间隔时间为2000毫秒　
                        timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6000);//到达时间的时候执行事件
                        timer.AutoReset = false;//设置是执行一次（false）还是一直执行(true)
                        timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件
                        timer.Start();
                        lockNum += 1;
                    }
                }
            }


        }
        /// <summary>
        /// 编码器重置进度Timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResetLoadEnc(object sender, EventArgs e)
        {
            // Counting from 0 at one step per 33 ms, Prog1 reaches 100 after about 3.3 s, which is
            // how long the window stays disabled after RstLoadEnc.
            Prog1.Value++;
            // The equality test fires once: the bar is reset to 0, Save_Timer2 is stopped, and the
            // window disabled in WaitCommand_1 is re-enabled.
            if (Prog1.Value == 100)
            {
                Prog1.Value = 0;
                Save_Timer2.Stop();
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("编码器已重置！", "提示");
                }
                else
                {
                    System.Windows.MessageBox.Show("The encoder has been reset！", "Tips");
                }

                this.IsEnabled = true;
                Prog1.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WaitCommand_6000(object sender, ElapsedEventArgs e)//等待2s执行语句
        {
            // Marshalled to the UI thread because it stops a DispatcherTimer and changes Prog1 and
            // IsEnabled.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The bar is shown full just before it is hidden and reset to 0 for the next save.
                Prog1.Value = 100;
                Save_Timer.Stop();
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("保存成功！", "提示");
                }
                else
                {
                    System.Windows.MessageBox.Show("Saved！", "Tips");
                }
                this.IsEnabled = true;
                Prog1.Visibility = Visibility.Collapsed;
                Prog1.Value = 0;
                // lockNum is released one second after the message, so a new save cannot schedule
                // a second completion timer during that gap.
                Timer timer = new Timer(1000);//实例化Timer类，设置间隔时间为1000毫秒　
                timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6001);//到达时间的时候执行事件
                timer.AutoReset = false;//设置是执行一次（false）还是一直执行(true)
                timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件
                timer.Start();
            }));
        }
        void WaitCommand_6001(object sender, ElapsedEventArgs e)//等待1s执行语句
        {
            // Runs on the timer thread without Dispatcher, touching only this int field.
            lockNum = 0;
        }


        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed_1(object sender, EventArgs e)
        {
            // Marks the window closed, tells RetrieveData, and clears three Parameter.Expand
            // flags.
            m_ONOFF = "Close";
            RetrieveData.ResetPosClose();
            Parameter.Expand[0] = false;
            Parameter.Expand[1] = false;
            Parameter.Expand[2] = false;
        }

        /// <summary>
        /// 载入TestMotion
        /// </summary>
        TestMotion m_TestMotion = RetrieveData.GetTestMotion();
        private void btn_3_Click(object sender, RoutedEventArgs e)//取消
        {
            // A closed WPF window cannot be shown again, so after "Close" the instance is fetched
            // again from RetrieveData, shown, connected and set to axis "A"; "first" shows and
            // connects the existing one; any other state re-shows it with Hide then Show without
            // reconnecting.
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
        private void MoveAbsolute(int targetNumber, bool isRepetitive)
        {
            string absoluteTargetStr = "";
            // Only targetNumber 1 reads tbox_3; for any other value absoluteTargetStr stays empty
            // when passed to GetIntNumber.
            if (targetNumber == 1)
            {
                try
                {
                    // The text is read through tbox_3's Dispatcher so this method can be called
                    // from a non-UI thread.
                    tbox_3.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                      new Action(() =>
                                                      {
                                                          absoluteTargetStr = tbox_3.Text;
                                                      }));
                }
                catch
                {
                }
            }
            Move_Ptp_Absolute l_Move_Ptp_Absolute = new Move_Ptp_Absolute();
            l_Move_Ptp_Absolute.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            int absoluteTarget = 0;
            int acceleration = 0;
            int deceleration = 0;
            int deceleration2 = 0;
            int speed = 0;
            int positiveBacklashFixValue = 0;
            int waitTime = 0;
            int repetitionExecutionNumber = 1;
            // isRepetitive doubles the run to two executions, separated by the 500 ms wait below.
            if (isRepetitive)
            {
                repetitionExecutionNumber = 2;
            }
            // Acceleration, deceleration and speed come from fixed strings; if any conversion
            // throws, the method returns without starting the move. deceleration2 and the backlash
            // value stay 0.
            try
            {
                absoluteTarget = Services.GetIntNumber(absoluteTargetStr, "Absolute target", true);
                acceleration = Services.GetIntNumber("131072", "Acceleration", true);
                deceleration = Services.GetIntNumber("131072", "Deceleration", true);
                speed = Services.GetIntNumber("131072", "Speed", true);
                waitTime = Services.GetIntNumber("500", "Wait between repetitions", true);
            }
            catch
            {
                return;
            }
            l_Move_Ptp_Absolute.Start("A", absoluteTarget, repetitionExecutionNumber, acceleration, deceleration, deceleration2, speed, positiveBacklashFixValue, waitTime);
        }

        /// <summary>
        /// 错误处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // For point-to-point moves, messages without "=" are dropped; any other error
            // re-enables the window.
            if ((sender is Move_Ptp_Absolute) || (sender is Move_Ptp_Relative))
            {
                if (e.Message.IndexOf("=") < 0)
                {
                    return;
                }
            }
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                   new Action(() =>
                                                   {
                                                       this.IsEnabled = true;
                                                   }));
            // Subscribers get a new empty FenreRelSimpleEventArgs, so the original sender's
            // message is not passed on.
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 定义事件ErrorEvent
        /// </summary>
        public event SimpleEvent ErrorEvent;


        private void btn_Reast_Click(object sender, RoutedEventArgs e)//单圈绝对值
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            Parameter.APPLY = 1;
            // The "0" case only shows a message pointing to the Reset button and leaves the motor
            // running.
            if (Parameter.drPageList[28] == "0")
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("单圈编码器无需进行此项操作，请点击重置进行机械零点标定", "提示");
                }
                else
                {
                    System.Windows.MessageBox.Show("This operation is not required for single-turn encoder. Please click Reset for mechanical zero calibration", "Tip");
                }

            }
            else
            {
                // MotorOff, then 0.7 s in WaitCommand_2 and 0.5 s in WaitCommand_1, gives 1.2 s
                // before RstLoadEnc is sent.
                m_MotionGeneralServices.MotorOff("A");
                Timer timer = new Timer(700);//实例化Timer类，设置间隔时间为700毫秒　
                timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_2);//到达时间的时候执行事件
                timer.AutoReset = false;//设置是执行一次（false）还是一直执行(true)
                timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件
                timer.Start();
               
            }
        }
        private void WaitCommand_2(object sender, ElapsedEventArgs e)//等待0.7s执行语句
        {
            // Adds only the second 0.5 s delay; nothing is sent to the controller here.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Timer timer = new Timer(500);//实例化Timer类，设置间隔时间为500毫秒　
                timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1);//到达时间的时候执行事件
                timer.AutoReset = false;//设置是执行一次（false）还是一直执行(true)
                timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件
                timer.Start();
            }));
        }
        private void WaitCommand_1(object sender, ElapsedEventArgs e)//等待0.5s执行语句
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_MotionGeneralServices.RstLoadEnc("A"); //单圈绝对值编码器复位,当前位置清零,在200ms才能再发送下一条指令

                // The window stays disabled and Prog1 visible until ResetLoadEnc counts to 100.
                this.IsEnabled = false;
                Prog1.Visibility = Visibility.Visible;
                Save_Timer2.Start();

            }));
        }
        /// <summary>
        /// Shows the encoder-reset message in the selected language; unlike the other timer
        /// callbacks it does not go through Dispatcher.
        /// </summary>
        private void WaitCommand_2000(object sender, ElapsedEventArgs e)
        {
            //编码器复位完成            
            if (Parameter.comboboxStyle == false)
            {
                System.Windows.MessageBox.Show("编码器已重置！", "提示");
            }
            else
            {
                System.Windows.MessageBox.Show("The encoder has been reset", "Tip");
            }
        }

        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }


        #region 数据上传服务

        private void btn_reset1_Click(object sender, RoutedEventArgs e)//确定
        {
            // m_IsSave is cleared before the upload starts so SaveTimer_Start waits for a fresh
            // true from this save.
            Parameter.Instance.m_IsSave = false;
            // Both lists are rebuilt into the fields on every click and must exist before
            // StartUploadingData hands them to the uploader.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            // Disabled until UploadEndedEventHandler, DownloadEndedEventHandler, ErrorEventHandler
            // or WaitCommand_6000 re-enables it.
            this.IsEnabled = false;//保存时设为不可用直到保存成功

            m_MotionGeneralServices = new MotionGeneralServices();
            // A new MotionGeneralServices is created and subscribed on each click, so
            // ServiceEndedEvent below handles its completion replies.
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            StartUploadingData();
            Prog1.Visibility = Visibility.Visible;
            // Save_Timer starts after the upload is requested and ticks until WaitCommand_6000
            // stops it.
            Save_Timer.Start();
        }

        /// <summary>
        /// 初始化命令列表
        /// </summary>
        /// <param name="commandsList"></param>
        private void InitCommandList(out List<string> commandsList)
        {
            // The command list holds one entry, "Save", which must match the key added in
            // InitCommandStringToControl.
            commandsList = new List<string>();
            commandsList.Add("Save");
        }

        /// <summary>
        /// 初始化命令控件参数列表
        /// </summary>
        /// <param name="commandStringToControl"></param>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            // A new dictionary each call means Add cannot hit a duplicate "Save" key on repeated
            // clicks.
            commandStringToControl = new Dictionary<string, Control>();
            commandStringToControl.Add("Save", this.txt_Save);
        }

        /// <summary>
        /// 开始上传
        /// </summary>
        private void StartUploadingData()
        {
            //禁用界面上件
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                                new Action(() =>
                                                                {
                                                                    // Invoke lets this run from any thread, although
                                                                    // btn_reset1_Click already calls it on the UI
                                                                    // thread.
                                                                    this.IsEnabled = false;
                                                                }));
            string axis = "A";
            if (axis == null || axis == "")
                axis = "A";
            // The uploader pairs each command in m_CommandsList with its control in
            // m_CommandStringToControl, here "Save" with txt_Save.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// 上传结束时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //解禁界面控件
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                                new Action(() =>
                                                                {
                                                                    // Re-enables the window before raising this window's
                                                                    // own UploadEndedEvent with new empty args.
                                                                    this.IsEnabled = true;
                                                                }));
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 定义事件UploadEndedEvent
        /// </summary>
        public event SimpleEvent UploadEndedEvent;

        /// <summary>
        /// MotorOn服务完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Reacts only to a plain MotorOn query; messages containing "=" are assignments and
            // are ignored.
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                //禁用界面控件
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                                                        new Action(() =>
                                                                                        {
                                                                                            this.IsEnabled = false;
                                                                                        }));
                DataControlsDownloader l_DataControlsDownloader = new DataControlsDownloader();
                l_DataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                l_DataControlsDownloader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                string axis = "A";
                if (axis == null || axis == "")
                    axis = "A";
                // The downloader is created and subscribed in every MotorOn case, but it starts
                // only when the controller's reply contains "0".
                if (e.MessageFromController.Contains("0"))
                    l_DataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
            }
        }

        /// <summary>
        /// 下载结束事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //解禁界面控件
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                                                    new Action(() =>
                                                                                    {
                                                                                        // Re-enables the window that ServiceEndedEvent
                                                                                        // disabled before downloading.
                                                                                        this.IsEnabled = true;
                                                                                    }));
        }
        #endregion

        #region 显示数据
        /// <summary>
        /// 赋值
        /// </summary>
        public void getData()
        {
            // Goes through Dispatcher so another thread can call it; Count > 0 only rules out an
            // empty list, and reading indexes 1 and 29 needs at least 30 entries.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (Parameter.drPageList.Count > 0)
                {
                    tbox_para.Text = Parameter.drPageList[29];
                    tbox_pos.Text = Parameter.drPageList[1];
                }
            }));
        }
        #endregion

        private void tbox_para_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }
    }
}
