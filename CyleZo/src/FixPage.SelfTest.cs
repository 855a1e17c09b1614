/*
 * Runs a scripted self-test of a motor module from the FixPage window and handles the supporting
 * UI around it. autoTest drives the axis with text commands through CommandListSender and
 * m_MotionGeneralServices, and orders the recording, comparison and report steps of DataRecording,
 * BayonetTest4 and CreateReport. It blocks its calling thread with sleeps and 10 ms polling loops
 * on shared flags in LanleRia.Parameter and on the Recstat and TargetStat fields, and reaches
 * controls only through Dispatcher.Invoke. The remaining members open helper windows, set
 * step-button states, save and restore settings in XML, stop the test when the controller reports
 * an error code, and upload parameter values into text boxes. m_CommandListSender and
 * m_MessagesList are replaced with new instances for every batch of commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PriveVel;
using LanleRia;
using VelraZo;
using OscilloscopeLibrary;
using System.Windows.Threading;
using System.Xml;
using System.IO;
using BelviVo;
using NPOI.HSSF.UserModel;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;

namespace CyleZo
{
    /// <summary>
    /// FixPage.xaml 的交互逻辑
    /// </summary>
    public partial class FixPage : Window
    {
        /// <summary>
        /// 自动测试执行
        /// </summary>
        private void autoTest()
        {
            int times = 0;
            // comboboxStyle false selects the Chinese text and true selects the English text;
            // every message in this file follows the same rule.
            if (!LanleRia.Parameter.comboboxStyle)
            {
                System.Windows.MessageBox.Show("提示，请将模组紧固安装，保持空载，使用正确的供电，固定时请注意滚落风险，请注意安全！", "提示");
            }
            else
            {
                System.Windows.MessageBox.Show("Please fasten the module installation, keep no load, use the correct power supply, when fixing, please pay attention to the risk of rolling, please pay attention to safety！", "Tips");
            }
            // MoveRev("-") sends Speed=-131072 in velocity mode (mode 0), so the axis keeps
            // turning in reverse until a later command replaces it.
            this.Dispatcher.Invoke(new Action(() =>
            {
                MoveRev("-");
                //电机反转
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    txt_Guide.Text = "负载端旋转2圈中……";
                }
                else
                {
                    txt_Guide.Text = "The load end rotates 2 revolutions in the...";
                }
            }));
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Relative uses 131072 as the speed and as the acceleration and deceleration,
                // -131072 as the relative target and mode 1 (roundtrip false). By the code's own
                // comment this is minus one turn.
                Relative(131072, -131072, false);
                //-1圈
            }));
            // PDOTran = 1 selects load-encoder monitoring before the first recording pass.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //开启负载编码器监视
                LanleRia.Parameter.PDOTran = 1;
            }));
            // Null entries in GetData are replaced with "0" so that reading the first character of
            // entries 62 and 63 does not throw a NullReferenceException.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //                                             给Data数据赋值消除0值；
                for (int i = 0; i < LanleRia.Parameter.GetData.Length; i++)
                {
                    if (LanleRia.Parameter.GetData[i] == null)
                    {
                        LanleRia.Parameter.GetData[i] = "0";
                    }

                }
                OscilloscopeLibrary.DataRecording.instance.switchWindowType(LanleRia.Parameter.GetData[62][0],
                    LanleRia.Parameter.GetData[63][0]);
                // This sleep runs on the UI thread inside the outer Invoke, so the window is held
                // for two seconds. The nested Invoke below is already on the dispatcher thread and
                // runs inline after that pause.
                System.Threading.Thread.Sleep(2000);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //调用存储数据方法
                    OscilloscopeLibrary.DataRecording.instance.SaveTestTempFile(4, 0, 0);
                }));
            }));
            // Values are copied within column 0 of Inside_Oscilloscope_data before BayonetTest4
            // runs: rows 54, 55 and 56 go to rows 32, 33 and 34, and row 54 is also copied to row
            // 52. Rows 57, 58, 59 and 91 go to rows 37, 35, 36 and 47.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //表格上传值
                Zero_Communications.Inside_Oscilloscope_data[32, 0] = Zero_Communications.Inside_Oscilloscope_data[54, 0];
                Zero_Communications.Inside_Oscilloscope_data[33, 0] = Zero_Communications.Inside_Oscilloscope_data[55, 0];
                Zero_Communications.Inside_Oscilloscope_data[34, 0] = Zero_Communications.Inside_Oscilloscope_data[56, 0];
                Zero_Communications.Inside_Oscilloscope_data[52, 0] = Zero_Communications.Inside_Oscilloscope_data[54, 0];
                //舵机位置偏差
                //输出偏差
                Zero_Communications.Inside_Oscilloscope_data[37, 0] = Zero_Communications.Inside_Oscilloscope_data[57, 0];
                //合并偏差
                Zero_Communications.Inside_Oscilloscope_data[35, 0] = Zero_Communications.Inside_Oscilloscope_data[58, 0];
                //电机速度偏差
                Zero_Communications.Inside_Oscilloscope_data[36, 0] = Zero_Communications.Inside_Oscilloscope_data[59, 0];
                //关节滤波速度
                Zero_Communications.Inside_Oscilloscope_data[47, 0] = Zero_Communications.Inside_Oscilloscope_data[91, 0];
                // Run is called only after every copy above has been made.
                BayonetTest4.instance.Run(new EventArgs());
            }));
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Same speed and ramps as the -1 turn, with the target +131072, which brings the
                // load end back by one turn.
                Relative(131072, 131072, false);
                //+1圈 
            }));
            Thread.Sleep(2000);

            // Saving stops first. The recorder then switches to window 5 and compares the
            // recording against the first sheet of CompareTable.xls using index 5.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //数据录制好，调出对比界面
                OscilloscopeLibrary.DataRecording.instance.StopSaveTestFile(4, 0, 0);
                //界面切换
                OscilloscopeLibrary.DataRecording.instance.switchWindows(5);
                // The workbook path is the folder of the executing assembly plus CompareTable.xls.
                // The result is cast to the NPOI HSSFSheet type, so a sheet of any other type
                // throws InvalidCastException here.
                OscilloscopeLibrary.DataRecording.instance.ContrastFiles((HSSFSheet)OscilloscopeLibrary.DataRecording.instance.ReadExcelSpecifiedSheet(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\CompareTable.xls", 0), 5);
            }));
            Thread.Sleep(2000);
            // PDOTran = 2 switches monitoring to the controller's Deformmotor value for the second
            // recording pass.
            this.Dispatcher.Invoke(new Action(() =>
            {

                //开启控制器Deformmotor监视
                LanleRia.Parameter.PDOTran = 2;
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    txt_Guide.Text = "负载端旋转1圈中……";
                }
                else
                {
                    txt_Guide.Text = "The load end rotates 1 revolution in the...";
                }
            }));
            Thread.Sleep(3000);
            // The second pass repeats the first one: null entries are filled with "0", the window
            // type is set from entries 62 and 63, and the temp file is saved after two seconds.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //                                              给Data数据赋值消除0值；
                for (int i = 0; i < LanleRia.Parameter.GetData.Length; i++)
                {
                    if (LanleRia.Parameter.GetData[i] == null)
                    {
                        LanleRia.Parameter.GetData[i] = "0";
                    }
                }
                OscilloscopeLibrary.DataRecording.instance.switchWindowType(LanleRia.Parameter.GetData[62][0],
                    LanleRia.Parameter.GetData[63][0]);
                System.Threading.Thread.Sleep(2000);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //调用存储数据方法
                    OscilloscopeLibrary.DataRecording.instance.SaveTestTempFile(4, 0, 0);
                }));
            }));
            Thread.Sleep(3000);

            // Row 39 is copied to row 51 before the second BayonetTest4 run.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //Deform上传值
                Zero_Communications.Inside_Oscilloscope_data[51, 0] = Zero_Communications.Inside_Oscilloscope_data[39, 0];

                //存储测试数据
                BayonetTest4.instance.Run(new EventArgs());
            }));
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                //数据录制好，调出对比界面
                OscilloscopeLibrary.DataRecording.instance.StopSaveTestFile(4, 0, 0);
                //界面切换
                OscilloscopeLibrary.DataRecording.instance.switchWindows(3);
                // This comparison uses window 3 and index 4, where the first comparison used
                // window 5 and index 5.
                OscilloscopeLibrary.DataRecording.instance.ContrastFiles((HSSFSheet)OscilloscopeLibrary.DataRecording.instance.ReadExcelSpecifiedSheet(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\CompareTable.xls", 0), 4);

                //关闭位置监视
                LanleRia.Parameter.PDOTran = 0;
                //电机静止
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                // Speed=0 in velocity mode (mode 0) stops the axis. After this, PDOTran = 0 turns
                // monitoring off.
                m_MessagesList.Add(m_Axis + "Speed=0" + "\r");
                m_CommandListSender.Send(m_MessagesList, true);
                m_MotionGeneralServices.GetMotionStat(m_Axis);
                m_MotionGeneralServices.SetMotionMode(m_Axis, 0);
                m_MotionGeneralServices.MotorOn(m_Axis);

                m_MotionGeneralServices.Begin(m_Axis);
                // The completion message is appended to the guide text instead of replacing it,
                // and the view then scrolls to the end.
                if (!LanleRia.Parameter.comboboxStyle) { txt_Guide.AppendText("固定防碰撞保护阈值自检完成，机械部分已回零\n"); }
                else { txt_Guide.AppendText("After the fixed anti-collision protection threshold self-test, the mechanical parts have been returned to zero!\n"); }
                txt_Guide.ScrollToEnd();
            }));
            // Polls every 10 ms, with no upper bound, until Oscipage becomes true.
            do
            { Thread.Sleep(10); }
            while (!LanleRia.Parameter.Oscipage);

            //结束录制
            if (Recstat == "2" || Recstat == "3")
            {
                // A recording that is still in state "2" or "3" is stopped before a new test item
                // is added.
                OscilloscopeLibrary.DataRecording.instance.StopRec();
            }
            //开启录制监视
            LanleRia.Parameter.multichannel = true;
            // multichannel and the four ViewNum entries are set before AddTestitem. The loop below
            // waits until Recstat reports "2" or "3".
            LanleRia.Parameter.ViewNum[0] = 21;
            LanleRia.Parameter.ViewNum[1] = 10;
            LanleRia.Parameter.ViewNum[2] = 4;
            LanleRia.Parameter.ViewNum[3] = 5;
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(7, 12, 4, 3, 1, 3, 0, 0);
            do
            { Thread.Sleep(10); }
            while (Recstat != "2" && Recstat != "3");
            //环境参数改正
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            // Speed, acceleration and deceleration are all 131072. The text commands use m_Axis,
            // while the motion calls below are sent to axis "A".
            m_MessagesList.Add(m_Axis + "Speed =131072" + "\r");
            m_MessagesList.Add(m_Axis + "Accel =131072" + "\r");
            m_MessagesList.Add(m_Axis + "Decel =131072" + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            //单圈开始
            m_MotionGeneralServices.SetRelTrgt("A", 21845);
            m_MotionGeneralServices.SetMotionMode("A", 1);
            m_MotionGeneralServices.MotorOn("A");
            Thread.Sleep(1000);
            m_MotionGeneralServices.Begin("A");
            // The half-second pause comes before the first check that TargetStat reads "4", which
            // marks the motion as complete.
            Thread.Sleep(500);
            //检测运动状态为已完成
            do
            { Thread.Sleep(10); }
            while (TargetStat != "4");
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Recording starts only after the single-turn move has finished.
                OscilloscopeLibrary.DataRecording.instance.BTN_StartRecordingAndShowGraph_Click(null,null);
            }));
            Thread.Sleep(1000);
            //检测运动状态为已完成
            do
            { Thread.Sleep(10); }
            while (TargetStat != "4");
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Save is clicked once here and once more below, with another wait for TargetStat
                // "4" between the two clicks.
                OscilloscopeLibrary.DataRecording.instance.BTN_save_Click(null, null);
            }));
            Thread.Sleep(1000);
            //检测运动状态为已完成
            do
            { Thread.Sleep(10); }
            while (TargetStat != "4");
            this.Dispatcher.Invoke(new Action(() =>
            {
                OscilloscopeLibrary.DataRecording.instance.BTN_save_Click(null, null);
            }));
            do
            { Thread.Sleep(10); }
            while (!LanleRia.Parameter.Osci_data[3]);
            LanleRia.Parameter.Osci_data[3] = false;
            Thread.Sleep(2000);
            // The report is generated two seconds after the recording signal.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //调取数据生成报告：
                CreateReport.instance.execute(new EventArgs());

            }));
            Thread.Sleep(3000);
            // Recording stops three seconds after the report call.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //停止录制
                OscilloscopeLibrary.DataRecording.instance.StopRec();
            }));

            do
            { Thread.Sleep(10); }
            while (!LanleRia.Parameter.Oscipage);
            //停止录制
            if (Recstat == "3")
            {
                OscilloscopeLibrary.DataRecording.instance.StopRec();
            }
            //开启录制监视
            LanleRia.Parameter.multichannel = true;
            // The channel setup differs from the first test item only in ViewNum[1] (43 instead of
            // 10) and in the AddTestitem arguments (8, 11 instead of 7, 12).
            LanleRia.Parameter.ViewNum[0] = 21;
            LanleRia.Parameter.ViewNum[1] = 43;
            LanleRia.Parameter.ViewNum[2] = 4;
            LanleRia.Parameter.ViewNum[3] = 5;
            OscilloscopeLibrary.DataRecording.instance.AddTestitem(8, 11, 4, 3, 1, 3, 0, 0);
            do
            { Thread.Sleep(10); }
            while (Recstat != "2" && Recstat != "3");
            this.Dispatcher.Invoke(new Action(() =>
            {
                //极限测试
                MoveRev(LanleRia.Parameter.testSpeed);
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    txt_Guide.Text = "开启极限形变量自检中……";
                }
                else
                {
                    txt_Guide.Text = "Start the limit shape self-test...";
                }
            }));
            //检测运动状态为已启动
            do
            { Thread.Sleep(10); }
            while (TargetStat == "0" || TargetStat == "4");
            do
            { Thread.Sleep(10); }
            while (TargetStat != "4");
            // Recording starts after the limit move has finished.
            this.Dispatcher.Invoke(new Action(() =>
            {
                OscilloscopeLibrary.DataRecording.instance.BTN_StartRecordingAndShowGraph_Click(null,null);
            }));
            // Waits for the recorder signal, then clears it for any later use.
            do
            { Thread.Sleep(10); }
            while (!LanleRia.Parameter.Osci_data[3]);
            LanleRia.Parameter.Osci_data[3] = false;

            //发送命令，上传部分数据，关闭录制
            btnTag[0] = false;
            // btnTag[0] was cleared just above, so from here on an error code no longer makes
            // txt_Errcode_TextChanged_1 call btn_B_Click through its first branch.
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                //调取数据生成报告：
                CreateReport.instance.execute(new EventArgs());
            }));
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                OscilloscopeLibrary.DataRecording.instance.StopRec();
            }));
            // The report text accumulated in CreateReport.instance.contentData is written to the
            // report file.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //创建报告
                outputData(CreateReport.instance.contentData);
            }));
        }

        /// <summary>
        /// 打开电机匹配界面
        /// </summary>
        public void OpenMottorConfigure()
        {
            // The window comes from RetrieveData and is placed at Left 670 - 274 = 396 and Top 0
            // before its state is checked.
            MottorConfigure _MottorConfigure = RetrieveData.GetMottorConfigure();
            //窗体位于坐标系绝对位置且坐标原点是指定坐标
            _MottorConfigure.WindowStartupLocation = WindowStartupLocation.Manual;
            _MottorConfigure.Left = 670d - 274d;
            // m_ONOFF "Close" fetches the window again, then shows it, connects it and sets its
            // axis to "A". "first" does the same steps without fetching again. Any other value
            // only hides and then shows the window.
            _MottorConfigure.Top = 0d; if (_MottorConfigure.m_ONOFF == "Close")
            {
                _MottorConfigure = RetrieveData.GetMottorConfigure();
                _MottorConfigure.Show();
                _MottorConfigure.Connect();
                _MottorConfigure.Axis = "A";
            }
            else if (_MottorConfigure.m_ONOFF == "first")
            {
                _MottorConfigure.Show();
                _MottorConfigure.Connect();
                _MottorConfigure.Axis = "A";
            }
            else
            {
                _MottorConfigure.Hide();
                _MottorConfigure.Show();
            }
        }
        /// <summary>
        /// 打开电机测试界面
        /// </summary>
        public void OpenTestMotion()
        {
            // Same pattern as OpenMottorConfigure, except the window is placed at Left 716.
            TestMotion _TestMotion = RetrieveData.GetTestMotion();
            //窗体位于坐标系绝对位置且坐标原点是指定坐标
            _TestMotion.WindowStartupLocation = WindowStartupLocation.Manual;
            // In the "Close" branch the placement is set only on the first instance, before the
            // window is fetched again.
            _TestMotion.Left = 716d;
            _TestMotion.Top = 0d;
            if (_TestMotion.m_ONOFF == "Close")
            {
                _TestMotion = RetrieveData.GetTestMotion();
                _TestMotion.Show();
                _TestMotion.Connect();
                _TestMotion.Axis = "A";
            }
            else if (_TestMotion.m_ONOFF == "first")
            {
                _TestMotion.Show();
                _TestMotion.Connect();
                _TestMotion.Axis = "A";
            }
            else
            {
                _TestMotion.Hide();
                _TestMotion.Show();
            }


        }
        /// <summary>
        /// 步骤按钮页面切换显示
        /// </summary>
        /// <param name="setpNum"></param>
        private void buttonLock(int setpNum)  //将检测界面分为4个步骤呈现,进度可视化
        {
            // The three step buttons are mapped to the keys btn1 to btn3 so the loop can find them
            // by number.
            System.Collections.Hashtable hs = new System.Collections.Hashtable();
            hs.Add("btn1", btn_A);
            hs.Add("btn2", btn_B);
            hs.Add("btn3", btn_C);
            for (int n = 1; n <= hs.Count; n++)
            {
                // For step 0 every button turns light gray and is disabled. btn_A is then enabled
                // again on each pass, so it stays enabled at the end.
                if (setpNum == 0)
                {
                    Button btn = (Button)hs["btn" + n.ToString()];
                    btn.Background = System.Windows.Media.Brushes.LightGray; //未走到的步骤是灰色
                    btn.IsEnabled = false;//关闭使用权限
                    btn_A.IsEnabled = true;
                }
                else
                {
                    // Buttons up to setpNum turn green, button setpNum+1 is enabled and later
                    // buttons are disabled. For example, setpNum 1 gives btn_A green, btn_B
                    // enabled and btn_C disabled; setpNum 3 or higher turns all three green. Green
                    // buttons keep their previous IsEnabled state.
                    if (n < setpNum + 1)
                    {
                        ((Button)hs["btn" + n.ToString()]).Background = System.Windows.Media.Brushes.Green;//已完成的步骤是绿色
                    }
                    else if (n < setpNum + 2)
                    {
                        ((Button)hs["btn" + n.ToString()]).IsEnabled = true;//当前步骤可以点击
                    }
                    else
                    {
                        ((Button)hs["btn" + n.ToString()]).IsEnabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// 写入记录
        /// </summary>
        private void writeConfigFiles() //记录检测页面状态 
        {
            // Writes the setpNum field, not a parameter, so the field must already hold the
            // current step.
            XmlWriter.writeNodeValue(xmlpath, "编码器校准与测量界面//步骤", setpNum.ToString());
        }
        /// <summary>
        /// 读取记录
        /// </summary>
        private void readConfigFiles() //读取配置文件
        {
            string reValue = "";  //运动方式
            // Every value goes through Convert.ToInt32, so a node whose text is not an integer
            // throws FormatException. The entries num and DeformMotorRang come from xmlpath2; all
            // the others come from xmlpath.
            setpNum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "编码器校准与测量界面//步骤", reValue));
            m_eRobMotor = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//电机类型", reValue));
            m_eRobModel = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//关节型号", reValue));
            num =Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//GEARDEFORM标准", reValue));
            DeformMotorRang = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//允许弹性形变量误差", reValue));
            m_eRobGearation = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//减速比", reValue));
            breaknum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//刹车测试保持电压降低步长", reValue));
            m_Test = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//单项测试", reValue));
            m_ModelType = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//模组类型", reValue));
            m_SemiClosedLoop = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//半闭环", reValue));
        }

        //电机选型
        private void autoChoice()
        {
            // The values come from readConfigFiles, which must run first. Each one is used as a
            // SelectedIndex, so it must lie within the range of its ComboBox.
            Select_motor.SelectedIndex = m_eRobMotor;
            Select_model.SelectedIndex = m_eRobModel;
            Select_gearation.SelectedIndex = m_eRobGearation;
            txt_BreakNum.Text = breaknum.ToString();
            Testing.SelectedIndex = m_Test;
            COB_User.SelectedIndex = m_ModelType;
            // Only the value 1 checks CHK_A; any other value unchecks it.
            if (m_SemiClosedLoop == 1)
            {
                CHK_A.IsChecked = true;
            }
            else
            {
                CHK_A.IsChecked = false;
            }
        }
        /// <summary>
        /// 电机位置模式Run
        /// </summary>
        /// <param name="speed"></param>
        public void Relative(int speed, int direction, bool roundtrip)
        {
            // The speed argument sets Speed, and its absolute value sets both Accel and Decel. The
            // direction argument is the relative target. roundtrip selects mode 2, otherwise mode
            // 1. Math.Abs throws OverflowException for int.MinValue.
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed =" + speed + "\r");
            m_MessagesList.Add(m_Axis + "Accel =" + Math.Abs(Convert.ToInt32(speed)) + "\r");
            m_MessagesList.Add(m_Axis + "Decel =" + Math.Abs(Convert.ToInt32(speed)) + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.SetRelTrgt("A", direction);
            if (roundtrip) m_MotionGeneralServices.SetMotionMode("A", 2);
            else
                m_MotionGeneralServices.SetMotionMode("A", 1);
            m_MotionGeneralServices.MotorOn("A");
            m_MotionGeneralServices.Begin("A");
        }
        /// <summary>
        /// 校准值输出
        /// </summary>
        /// <param name="info"></param>
        private void outputData(string info)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            // When the folder is missing it is created and a new report file is written. When the
            // folder exists, the text is appended, and AppendAllText creates the file if it is not
            // there.
            if (!Directory.Exists(reportPath))
            {
                Directory.CreateDirectory(reportPath);
                using (StreamWriter sw = new StreamWriter(reportPath + "\\自检报告.txt"))
                {
                    sw.Write(info);
                }
            }
            else File.AppendAllText(reportPath + "\\自检报告.txt", info);
        }
        /// <summary>
        /// Velocity-mode (mode 0) counterpart of Relative. It takes the speed as a string, which is
        /// sent as written and parsed for the ramps, so a non-numeric value throws FormatException
        /// after the list is built but before it is sent.
        /// </summary>
        private void ContinuousRelative(string speed)
        {
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed =" + speed + "\r");
            m_MessagesList.Add(m_Axis + "Accel =" + Math.Abs(Convert.ToInt32(speed)) + "\r");
            m_MessagesList.Add(m_Axis + "Decel =" + Math.Abs(Convert.ToInt32(speed)) + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat(m_Axis);
            m_MotionGeneralServices.SetMotionMode(m_Axis, 0);
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
        }

        /// <summary>
        /// 编码器旋转方向修正
        /// </summary>
        /// <param name="symbol"></param>
        private void MoveRev(string symbol = "")
        {
            //以速度方式写入
            m_CommandListSender = new CommandListSender();
            // symbol is put in front of a fixed magnitude of 131072, so the default "" moves
            // forward and "-" moves in reverse. No acceleration or deceleration is sent, unlike
            // ContinuousRelative.
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=" + symbol + "131072" + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat(m_Axis);
            m_MotionGeneralServices.SetMotionMode(m_Axis, 0);
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
        }

        /// <summary>
        /// 自检过程中，控制器报错则执行急停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_Errcode_TextChanged_1(object sender, TextChangedEventArgs e)  //急停操作
        {
            // While btnTag[0] is set, any code other than "0" and "3110" stops the self-test
            // through btn_B_Click.
            if (btnTag[0] && txt_Errcode.Text != "0" && txt_Errcode.Text != "3110")
            {
                LanleRia.Parameter.GetDevInfo = false;
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("模组报错：" + txt_Errcode.Text + "\r\n");
                }
                else
                {
                    txt_Guide.AppendText("ErrCode：" + txt_Errcode.Text + "\r\n");
                }
                btn_B_Click(null, null);//退出自检
            }

            // While btnTag[1] is set, "3120" is also ignored. The two checks are independent, so
            // one text change can trigger both branches.
            if (btnTag[1] && txt_Errcode.Text != "0" && txt_Errcode.Text != "3110" && txt_Errcode.Text != "3120")
            {
                LanleRia.Parameter.GetDevInfo = false;
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("模组报错：" + txt_Errcode.Text + "\r\n");
                }
                else
                {
                    txt_Guide.AppendText("ErrCode：" + txt_Errcode.Text + "\r\n");
                }
                btn_Stop_Click(null, null);
            }
        }
        /// <summary>
        /// 电机感应解析器反向
        /// </summary>
        public void ReversalTest()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // exeNum increases on every call, and the reverse sequence runs only on the call
                // that brings it to exactly 2.
                exeNum++;
                if (exeNum == 2)
                {

                    m_CommandListSender = new CommandListSender();
                    m_MessagesList = new List<string>();
                    m_MessagesList.Add(m_Axis + "Speed=-" + "131072" + "\r");
                    m_CommandListSender.Send(m_MessagesList, true);
                    m_MotionGeneralServices.GetMotionStat(m_Axis);
                    m_MotionGeneralServices.SetMotionMode(m_Axis, 0);
                    m_MotionGeneralServices.MotorOn(m_Axis);
                    m_MotionGeneralServices.Begin(m_Axis);
                    if (!LanleRia.Parameter.comboboxStyle) { txt_Guide.AppendText("电机反转,速度1转/s(131072)\n"); }
                    else { txt_Guide.AppendText("The motor is running backward at 1 revolution per second(131072)\n"); }
                    txt_Guide.ScrollToEnd();
                    // adjustNum and forceOrder[1] are set after the reverse command and the guide
                    // messages.
                    LanleRia.Parameter.adjustNum = "2";
                    LanleRia.Parameter.forceOrder[1] = true;
                    if (!LanleRia.Parameter.comboboxStyle) { txt_Guide.AppendText("反转负载端1圈并打开示波器采集Deformmotor图像\n"); }
                    else { txt_Guide.AppendText("Reverse 1 turn of load end and turn on oscilloscope to collect Deformmotor image\n"); }
                    txt_Guide.ScrollToEnd();
                    // A one-shot (AutoReset false) two-second timer starts the oscilloscope
                    // through WaitCommand_1204 once the reverse motion has begun.
                    System.Timers.Timer actionTimer = new System.Timers.Timer();
                    actionTimer.Interval = 2000;
                    actionTimer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1204);
                    actionTimer.AutoReset = false;
                    actionTimer.Enabled = true;
                    actionTimer.Start();

                }
            }));
        }
        /// <summary>
        /// 反转后示波器启动
        /// </summary>        
        /// <param name="e"></param>


        private void WaitCommand_1204(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the recorder call is
            // moved to the dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                OscilloscopeLibrary.DataRecording.instance.BTN_StartRecordingAndShowGraph_Click(null, null);
            }));
        }
        /// <summary>
        /// 获取电机慢速上电信息
        /// </summary>
        private void StartDownloading()
        {
            //获取电机信息1
            m_MotionGeneralServices.GetMotorOn(Axis);
        }
        /// <summary>
        /// txt控制滚动匹配
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_num_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // An empty value or any value containing "-" is replaced with "1200". Setting Text
            // raises this handler again, and "1200" passes both checks, so the second call changes
            // nothing.
            if (txt_num.Text == "")
            {
                txt_num.Text = "1200";
            }
            if (txt_num.Text.Contains("-"))
            {
                txt_num.Text = "1200";
            }
        }
        /// <summary>
        /// 一键上传函数
        /// </summary>
        private void Getinfo()
        {
            //上传的页面定制化
            InitCommandListPara3(out m_CommandsList);
            // The command list and the command-to-control map are both built from the same xmlDic2
            // entries, so the two stay aligned by key.
            InitCommandStringToControlPara3(out m_CommandStringToControl);
            //开始上传，控件每次对齐
            m_DataControlsUploader = new DataControlsUploader();//创建对象
            // Both handlers are subscribed before StartUploadingData is called for axis "A".
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);//上传结束后的事件
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);//上传出错后的事件
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");//开始上传数据

        }
        /// <summary>
        /// 单个控件上传设置
        /// </summary>
        /// <param name="commandsList"></param>
        private void InitCommandListPara3(out List<string> commandsList)
        {
            //创建一个列表
            commandsList = new List<string>();
            //添加控件上传指令
            //遍历
            XmlReader.ContrastXml(Fixpath, "Parameter");
            //读路径
            foreach (KeyValuePair<string, string> pair in LanleRia.Parameter.xmlDic2)
            {
                //先用API12上传到控件，再添加到列表
                RetrieveData.CommandsListVision(pair.Key, commandsList);
            }
        }
        /// <summary>
        /// 控件字典上传定制
        /// </summary>
        /// <param name="commandStringToControl"></param>
        private void InitCommandStringToControlPara3(out Dictionary<string, Control> commandStringToControl)
        {
            //下载文件到控件，传入
            commandStringToControl = new Dictionary<string, Control>();
            // ContrastXml is called again here, which fills xmlDic2 anew before the map is built.
            XmlReader.ContrastXml(Fixpath, "Parameter");
            int i = 0;
            foreach (KeyValuePair<string, string> pair in LanleRia.Parameter.xmlDic2)
            {
                // The n-th dictionary entry is paired with Tboxlist[n], so the entry order must
                // match the text-box order. More entries than text boxes makes the index run past
                // the end of Tboxlist.
                RetrieveData.CommandsDictVision(pair.Key, Tboxlist[i], commandStringToControl);
                i++;
            }
            i = 0;
        }
    }
}
