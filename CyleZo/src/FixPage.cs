/*
 * Runs a joint calibration from a WPF window. btn_D_Click checks the form and works out the user,
 * motor generation, model and reduction. It builds a TestFile.xml path from them, loads the
 * calibration section to the axis and starts autoTest2 on a worker thread. The rest of the run is
 * a chain of one-shot System.Timers.Timer callbacks, starting at WaitCommand_1200, each run on the
 * UI thread through Dispatcher.Invoke; they log the forward run, open the oscilloscope, reverse
 * the motor and open it again. nextFun uses Parameter.adjustNum ("1", then "2") to choose next1 or
 * next2. next2 turns the first and last entries of Parameter.AVGList into a backlash figure,
 * checks it against a limit and, if the operator confirms, has WaitCommand_6004 write the negated
 * average as DEFOFFMOTOR before WaitCommand_9 stops and saves. The steps share static Parameter
 * fields and page fields such as User, DeviceType, eRobType, Reduction and s_path, which
 * btn_D_Click must set before next2 rebuilds the path.
 */
#define TRACE
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using LanleRia;
using MessageBox = System.Windows.MessageBox;

namespace CyleZo
{
    public partial class FixPage : System.Windows.Window
    {
        /// <summary>
        /// Starts a calibration run. The order of steps matters: User, DeviceType, eRobType and
        /// Reduction must be resolved before the path is built, and the configuration file must
        /// exist before GetXMLKV loads the 关节校准 section and the worker thread starts.
        /// </summary>
        private void btn_D_Click(object sender, RoutedEventArgs e)
        {
            TestItem[0] = true;
            Parameter.Osci_data[3] = false;
            txt_Guide.Clear();
            // Each of txt_100 to txt_107 must hold something other than empty text or a single
            // space; two spaces pass. If any check fails, the click only shows a wait message and
            // returns, with TestItem[0] and Osci_data[3] already changed and txt_Guide already
            // cleared.
            if (this.txt_100.Text == "" || this.txt_100.Text == " " || this.txt_101.Text == "" || this.txt_101.Text == " " || this.txt_102.Text == "" || this.txt_102.Text == " " ||
    this.txt_103.Text == "" || this.txt_103.Text == " " || this.txt_104.Text == "" || this.txt_104.Text == " " || this.txt_105.Text == "" || this.txt_105.Text == " "
    || this.txt_106.Text == "" || this.txt_106.Text == " " || this.txt_107.Text == "" || this.txt_107.Text == " ")
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("参数核对中，请稍后再进行点击");
                }
                else
                {
                    MessageBox.Show("Parameter checking, please click again later");
                }
                return;
            }
            // Any version other than C, Q and L gets IsEnableToSave set here; next2 applies the
            // same rule again when it finishes an in-range run.
            if (Parameter.Versions != "C" && Parameter.Versions != "Q" && Parameter.Versions != "L")
            {
                Parameter.IsEnableToSave = true;
            }
            XmlReader.ContrastXml_(Fixpath, "Parameter1");
            // User becomes the second character of the key whose value equals txt_100. The loop
            // does not stop at a match, so the last matching entry wins; with no match, User keeps
            // its earlier value.
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Value == txt_100.Text)
                {
                    User = entry.Key.Substring(1, 1);
                }
            }
            // Both branches resolve DeviceType the same way, from section Parameter2 and txt_101;
            // the serial-number branch only wraps the lookup in a try. The Chinese generation
            // names map to 2ndMotor, 3ndMotor and 6ndMotor; any other key is used as it stands.
            if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") && (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1" || txt_sNo.Text.Substring(4, 1) == "2"))
            {
                try
                {
                    String value1 = txt_sNo.Text.Substring(8, 1);

                    XmlReader.ContrastXml_(Fixpath, "Parameter2");
                    foreach (var entry in Parameter.xmlDic2)
                    {
                        if (entry.Value == txt_101.Text)
                        {
                            DeviceType = entry.Key;
                        }
                    }
                    if (DeviceType == "二代电机")
                    {
                        DeviceType = "2ndMotor";

                    }
                    else if (DeviceType == "三代电机")
                    {
                        DeviceType = "3ndMotor";

                    }
                    else if (DeviceType == "六代电机")
                    {
                        DeviceType = "6ndMotor";

                    }
                }
                catch
                {

                }
            }
            else
            {
                XmlReader.ContrastXml_(Fixpath, "Parameter2");
                foreach (var entry in Parameter.xmlDic2)
                {
                    if (entry.Value == txt_101.Text)
                    {
                        DeviceType = entry.Key;
                    }
                }
                if (DeviceType == "二代电机")
                {
                    DeviceType = "2ndMotor";

                }
                else if (DeviceType == "三代电机")
                {
                    DeviceType = "3ndMotor";

                }
                else if (DeviceType == "六代电机")
                {
                    DeviceType = "6ndMotor";

                }
            }

            // When txt_13 is filled, its hex digits set eRobType and may override DeviceType. Text
            // that does not parse throws inside the try and leaves both values as they were.
            if (this.txt_13.Text != "" && this.txt_13.Text != " ")
            {
                try
                {
                    int type1 = Convert.ToInt32(this.txt_13.Text);
                    // X5 pads to at least five hex digits, so digit 0 picks the model and digit 3
                    // the motor generation. Example: 196672 is 0x30040, giving "30040"; digit 0 is
                    // 3, so eRobType is 90, and digit 3 is 4, so DeviceType is 6ndMotor. Values of
                    // 0x100000 or more, and negative input cast to UInt32, give longer strings and
                    // shift these positions.
                    string value = ((System.UInt32)type1).ToString("X5");
                    switch (value.Substring(0, 1))
                    {
                        case "1":
                            eRobType = "70";
                            break;
                        case "2":
                            eRobType = "80";
                            break;
                        case "3":
                            eRobType = "90";
                            break;
                        case "4":
                            eRobType = "110";
                            break;
                        case "5":
                            eRobType = "142";
                            break;
                        case "6":
                            eRobType = "170";
                            break;
                        case "7":
                            eRobType = "70F";
                            break;
                        case "8":
                            eRobType = "70S";
                            break;
                    }
                    // Digit 1, and any digit without a case, leave DeviceType as it was resolved
                    // above.
                    switch (value.Substring(3, 1))
                    {
                        case "2":
                            DeviceType = "2ndMotor";
                            break;
                        case "3":
                            DeviceType = "3ndMotor";
                            break;
                        case "4":
                            DeviceType = "6ndMotor";
                            break;
                        case "5":
                            DeviceType = "4ndMotor";
                            break;
                        case "1":
                            break;
                    }
                }
                catch
                {

                }

            }
            // A serial number takes priority over txt_13 for the model. With 0 or 1 at index 4,
            // three digits from index 4 are parsed, so "EROB070..." gives 70; with 7, 8 or 9, two
            // digits are read, so "EROB90..." gives 90. The EROB check looks anywhere in the text,
            // while the indexes count from its start.
            if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") && (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1"))
            {

                eRobType = Convert.ToInt32(this.txt_sNo.Text.Substring(4, 3)).ToString();
            }
            else if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") && (txt_sNo.Text.Substring(4, 1) == "8" || txt_sNo.Text.Substring(4, 1) == "9" || txt_sNo.Text.Substring(4, 1) == "7"))
            {

                eRobType = Convert.ToInt32(this.txt_sNo.Text.Substring(4, 2)).ToString();
            }
            else
            {
                // Without a matching serial number, EstimateType sets eRobType from section
                // Parameter6 and the values in txt_105, txt_106 and txt_107.
                XmlReader.EstimateType(Fixpath, "Parameter6", this.txt_105.Text, this.txt_106.Text, this.txt_107.Text, out eRobType);
            }
            XmlReader.ContrastXml_(Fixpath, "Parameter3");
            // Reduction is the key whose value equals txt_102; as with User, the last match wins.
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Value == txt_102.Text)
                {
                    Reduction = entry.Key;
                }
            }
            // The first character of the key is dropped. An empty key is left empty, so no test
            // file is found for it.
            if (Reduction != "")
            {
                Reduction = Reduction.Substring(1, Reduction.Length - 1);
            }
            // The Chinese ratio word in the key is replaced with "reducer", so the path segment
            // uses the English word.
            Reduction = Reduction.Replace("减速比", "reducer");
            if (Parameter.Versions == "Q" || Parameter.Versions == "C" || Parameter.Versions == "L")
            {
                // Versions Q, C and L echo the four resolved path segments into the guide box.
                txt_Guide.AppendText(User + "   " + DeviceType + "   " + eRobType + "   " + Reduction + "\r\n");
            }
            // The controls are disabled before the confirmation. On Cancel, only btn_D is enabled
            // again and the others stay off.
            BTN_BrakeTest.IsEnabled = false;

            this.btn_D.IsEnabled = false;
            this.btn_A.IsEnabled = false;
            this.btn_B.IsEnabled = false;
            this.btn_C.IsEnabled = false;
            this.btn_getinfo.IsEnabled = false;
            Parameter.modeAdjust2 = true;
            System.Windows.Forms.DialogResult a;
            if (!Parameter.comboboxStyle)
            {
                // txt_15 and txt_13 are shown in hex when they parse as integers, otherwise as typed.
                a = System.Windows.Forms.MessageBox.Show("txt_15.Text=" + ToHex5(this.txt_15.Text) + "\r\ntxt_13.Text=" + ToHex5(this.txt_13.Text) + "\r\n是否开始关节校准？", "确认启动", System.Windows.Forms.MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            }
            else
            {
                a = System.Windows.Forms.MessageBox.Show("Whether to start joint calibration？", "Sure", System.Windows.Forms.MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            }

            if (a == System.Windows.Forms.DialogResult.OK)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("关节校准开始，请耐心等待校准结束！", "提示");
                }
                else
                {
                    MessageBox.Show("Joint calibration has begun. Please wait patiently for the end of calibration！", "Tips");
                }

                running = true;
            }
            else
            {
                TestItem[0] = false;
                this.btn_D.IsEnabled = true;
                return;

            }
            Parameter.xmlDic.Clear();
            // Model 70F uses the 70S folder unless the motor is 4ndMotor; next2 repeats this rule,
            // so both build the same path.
            string eRobTypeT = eRobType;
            if (eRobType == "70F" && DeviceType != "4ndMotor")
            {
                eRobTypeT = "70S";
            }

            // CHK_A chooses the TestFile_Semi or TestFile_Full tree and records 1 or 0 under the
            // 初测界面//半闭环 node of xmlpath. Example: User 1, 3ndMotor, model 90 and 50reducer give
            // svPath\TestFile_Semi\1\3ndMotor\90\50reducer\TestFile.xml.
            if (CHK_A.IsChecked.GetValueOrDefault())
            {
                s_path = svPath + "\\TestFile_Semi\\" + User + "\\" + DeviceType + "\\" + eRobTypeT + "\\" + Reduction + "\\TestFile.xml";
                XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "1");
                // A missing file undoes the state set after confirmation (running, TestItem[0],
                // btn_D) and returns before anything is written to the axis.
                if (!File.Exists(s_path))
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("在指定路径 " + s_path + " 下没有找到该型号模组配置文件，请联系研发确认!");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("The configuration file of this model module was not found, please contact R&D for confirmation!");
                    }
                    running = false;
                    TestItem[0] = false;
                    this.btn_D.IsEnabled = true;
                    return;
                }
            }
            else
            {
                s_path = svPath + "\\TestFile_Full\\" + User + "\\" + DeviceType + "\\" + eRobTypeT + "\\" + Reduction + "\\TestFile.xml";

                XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "0");
                if (!File.Exists(s_path))
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("在指定路径 " + s_path + " 下没有找到该型号模组配置文件，请联系研发确认!");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("The configuration file of this model module was not found, please contact R&D for confirmation!");
                    }
                    running = false;
                    TestItem[0] = false;
                    this.btn_D.IsEnabled = true;
                    return;
                }
            }


            // Versions other than Q, L and C pass the file through DeryptOrder2 before it is read;
            // next2 does the same before its restore read.
            if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
            {
                MainWindow.instance.DeryptOrder2(s_path, "");
            }
            // The calibration section is loaded and written to the axis, and then autoTest2 is
            // started on its own thread; btnTag[1] is set only after that start.
            XmlReader.GetXMLKV(s_path, "关节校准");
            m_MotionGeneralServices.writeCommand(Axis, false);
            fileThread2 = new System.Threading.Thread(autoTest2);
            fileThread2.Start();
            btnTag[1] = true;
        }
        /// <summary>
        /// WaitCommand_1200 and WaitCommand_1201 form a polling loop. 1200 waits 2 s, then 1201
        /// reads Parameter.motionStat; while it is "0", the loop returns to 1200 after 1 s, giving
        /// a check about every 3 s. Any other value, "1" included, moves on to WaitCommand_1202
        /// after 1 s.
        /// </summary>
        void WaitCommand_1200(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so each step runs
                // its UI work inside Dispatcher.Invoke. AutoReset false makes each timer fire
                // once, and each step creates the timer for the next one.
                System.Timers.Timer time1200 = new System.Timers.Timer();
                time1200.Interval = 2000;
                time1200.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1201);
                time1200.AutoReset = false;
                time1200.Enabled = true;
                time1200.Start();
            }));
        }
        void WaitCommand_1201(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (Parameter.motionStat == "0")
                {
                    System.Timers.Timer time1200 = new System.Timers.Timer();
                    time1200.Interval = 1000;
                    time1200.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1200);
                    time1200.AutoReset = false;
                    time1200.Enabled = true;
                    time1200.Start();
                }
                else if (Parameter.motionStat == "1")
                {
                    System.Timers.Timer time1202 = new System.Timers.Timer();
                    time1202.Interval = 1000;
                    time1202.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1202);
                    time1202.AutoReset = false;
                    time1202.Enabled = true;
                    time1202.Start();
                }
                else
                {
                    System.Timers.Timer time1202 = new System.Timers.Timer();
                    time1202.Interval = 1000;
                    time1202.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1202);
                    time1202.AutoReset = false;
                    time1202.Enabled = true;
                    time1202.Start();

                }
            }));
        }
        void WaitCommand_1202(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Logs the forward run and hands on to WaitCommand_1203 after 1 s.
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("电机正转,速度1转/s(131072)\n");
                }
                else
                {
                    txt_Guide.AppendText("The motor is running forward at 1 revolution per second(131072)\n");
                }
                txt_Guide.ScrollToEnd();
                System.Timers.Timer time1203 = new System.Timers.Timer();
                time1203.Interval = 1000;
                time1203.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1203);
                time1203.AutoReset = false;
                time1203.Enabled = true;
                time1203.Start();
            }));

        }
        void WaitCommand_1203(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // adjustNum "1" makes the next nextFun call go to next1; forceOrder[0] is raised
                // at the same time.
                Parameter.adjustNum = "1";
                Parameter.forceOrder[0] = true;
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("正转负载端1圈并打开示波器采集Deformmotor图像\n");
                }
                else
                {
                    txt_Guide.AppendText("Turn the load end 1 turn and open the oscilloscope to collect Deformmotor image\n");
                }
                txt_Guide.ScrollToEnd();
                // The oscilloscope is opened from a background task after a 1 s sleep, and exeNum
                // = 1 is set on the UI thread without waiting for that task.
                Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                Parameter.Self_Fix = true;
                Parameter.gLockNum = 0;
                Parameter.autoOsciStatus = true;
                OpenOsci();
                lockInfoS[0] = false;
            });
                exeNum = 1;
            }));
        }

        /// <summary>
        /// 打开示波器
        /// </summary>
        public void OpenOsci()
        {
            // Nothing happens unless Parameter.OpenPage is set. The work runs through
            // Dispatcher.Invoke, so the background task in WaitCommand_1203 can call this method.
            if (!Parameter.OpenPage)
            {
                return;
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                // LockOpenAgain is raised on every call that gets this far, and WaitCommand_10
                // skips its own open while it stays set.
                Parameter.LockOpenAgain = true;
                // For the states "Close" and "first", m_Oscilloscope is replaced with a new window
                // that is shown and connected. Any other state hides and shows the existing window
                // again without a new Connect.
                if (m_Oscilloscope.m_ONOFF == "Close")
                {
                    m_Oscilloscope = new CyleZo.Oscilloscope();
                    m_Oscilloscope.m_startup = true;
                    m_Oscilloscope.Show();
                    m_Oscilloscope.Connect();
                }
                else if (m_Oscilloscope.m_ONOFF == "first")
                {
                    m_Oscilloscope = new CyleZo.Oscilloscope();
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
        /// Called once per capture: adjustNum "1" (set in WaitCommand_1203) leads to next1, and "2"
        /// (set in WaitCommand_6002) leads to next2. next1 only starts a timer, so adjustNum is
        /// still "1" at the second check and next2 is not reached in the same call.
        /// </summary>
        private void nextFun()
        {
            if (Parameter.adjustNum == "1")
            {
                next1();
            }
            if (Parameter.adjustNum == "2")
            {
                next2();

            }
        }
        void WaitCommand_10(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Opens the oscilloscope for the reverse capture only when LockOpenAgain is clear;
                // gLockNum and autoOsciStatus are reset only in that case.
                if (!Parameter.LockOpenAgain)
                {
                    Parameter.gLockNum = 0;
                    Parameter.autoOsciStatus = true;
                    OpenOsci();
                }
            }));
        }
        public void next1()
        {

            this.Dispatcher.Invoke(new Action(() =>
            {
                // The forward capture is done: one second later WaitCommand_6001 reverses the motor.
                System.Timers.Timer time6001 = new System.Timers.Timer();
                time6001.Interval = 1000;
                time6001.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6001);
                time6001.AutoReset = false;
                time6001.Enabled = true;
                time6001.Start();
            }));
        }
        void WaitCommand_6001(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Reverses the motor with MoveRev("-"), logs it and waits 2 s before
                // WaitCommand_6002.
                MoveRev("-");
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("反转负载端1圈并打开示波器采集Deformmotor图像\n");
                }
                else
                {
                    txt_Guide.AppendText("Reverse 1 turn of load end and turn on oscilloscope to collect Deformmotor image\n");
                }
                txt_Guide.ScrollToEnd();
                System.Timers.Timer time6002 = new System.Timers.Timer();
                time6002.Interval = 2000;
                time6002.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6002);
                time6002.AutoReset = false;
                time6002.Enabled = true;
                time6002.Start();

            }));
        }
        void WaitCommand_6002(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // adjustNum "2" makes the next nextFun call run next2; WaitCommand_10 follows 1 s
                // later to open the oscilloscope.
                Parameter.adjustNum = "2";
                Parameter.forceOrder[1] = true;
                System.Timers.Timer time10 = new System.Timers.Timer();
                time10.Interval = 1000;
                time10.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_10);
                time10.AutoReset = false;
                time10.Enabled = true;
                time10.Start();

            }));
        }
        public void next2()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // lockS[0] is held for the whole evaluation and released by WaitCommand_9 or by
                // ReleaseCalibration.
                Parameter.lockS[0] = true;
                string message;
                if (!Parameter.comboboxStyle)
                {
                    message = "齿隙";
                }
                else
                {
                    message = "Backlash";
                }
                // Backlash is the absolute difference between the first and last entries of
                // AVGList, truncated to int. Example: first 120.7 and last -300.3 give |421.0| =
                // 421, logged as |120.7--300.3|=421. First and Last throw if the list is empty.
                interval = (int)Math.Abs(Parameter.AVGList.First() - Parameter.AVGList.Last());

                txt_Guide.AppendText(message + "=|" + Math.Round(Parameter.AVGList.First(), 2).ToString() + "-" + Math.Round(Parameter.AVGList.Last(), 2).ToString() + "|=" + interval.ToString() + "\n");
                txt_Guide.ScrollToEnd();

                Parameter.isError = false;
                int interval2 = 0;
                // txt_num sets the limit, with 1200 as the default; non-numeric text makes
                // Convert.ToInt32 throw. The test below is strict, so a backlash equal to the
                // limit counts as out of range.
                if (this.txt_num.Text != "")
                {
                    interval2 = Convert.ToInt32(this.txt_num.Text);
                }
                else
                {
                    interval2 = 1200;
                }

                // Example with the default limit: 421 is in range and leads to the save prompt,
                // while first 350.4 and last -900.2 give 1250 and go to the out-of-range branch.
                if (interval < interval2)
                {
                    System.Windows.Forms.DialogResult a;
                    if (!Parameter.comboboxStyle)
                    {
                        a = System.Windows.Forms.MessageBox.Show("校准结果在正常范围，是否保存？", "确认保存", System.Windows.Forms.MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    }
                    else
                    {
                        a = System.Windows.Forms.MessageBox.Show("The calibration result is within the normal range, whether to save it？", "Save", System.Windows.Forms.MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                    }
                    // Both answers rebuild s_path by the same rules as btn_D_Click and write the
                    // 关节校准参数恢复 section to the axis. Only OK goes on to write the offset, through
                    // WaitCommand_6004 after 2 s.
                    if (a == System.Windows.Forms.DialogResult.OK)
                    {
                        running = false;
                        Parameter.xmlDic.Clear();
                        string eRobTypeT = eRobType;
                        if (eRobType == "70F" && DeviceType != "4ndMotor")
                        {
                            eRobTypeT = "70S";
                        }
                        if (CHK_A.IsChecked.GetValueOrDefault())
                        {
                            s_path = svPath + "\\TestFile_Semi\\" + User + "\\" + DeviceType + "\\" + eRobTypeT + "\\" + Reduction + "\\TestFile.xml";
                            XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "1");
                        }
                        else
                        {
                            s_path = svPath + "\\TestFile_Full\\" + User + "\\" + DeviceType + "\\" + eRobTypeT + "\\" + Reduction + "\\TestFile.xml";
                            XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "0");
                        }


                        if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                        {
                            MainWindow.instance.DeryptOrder2(s_path, "");
                        }
                        XmlReader.GetXMLKV(s_path, "关节校准参数恢复");
                        m_MotionGeneralServices.writeCommand(Axis, false);
                        System.Timers.Timer time6004 = new System.Timers.Timer();
                        time6004.Interval = 2000;
                        time6004.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6004);
                        time6004.AutoReset = false;
                        time6004.Enabled = true;
                        time6004.Start();
                    }
                    else
                    {
                        running = false;
                        Parameter.xmlDic.Clear();
                        string eRobTypeT = eRobType;
                        if (eRobType == "70F" && DeviceType != "4ndMotor")
                        {
                            eRobTypeT = "70S";
                        }
                        if (CHK_A.IsChecked.GetValueOrDefault())
                        {
                            s_path = svPath + "\\TestFile_Semi\\" + User + "\\" + DeviceType + "\\" + eRobTypeT + "\\" + Reduction + "\\TestFile.xml";
                            XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "1");
                        }
                        else
                        {
                            s_path = svPath + "\\TestFile_Full\\" + User + "\\" + DeviceType + "\\" + eRobTypeT + "\\" + Reduction + "\\TestFile.xml";
                            XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "0");
                        }


                        if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                        {
                            MainWindow.instance.DeryptOrder2(s_path, "");
                        }
                        XmlReader.GetXMLKV(s_path, "关节校准参数恢复");
                        m_MotionGeneralServices.writeCommand(Axis, false);
                        if (!Parameter.comboboxStyle)
                        {
                            txt_Guide.AppendText("电机停止\n");
                            txt_Guide.AppendText("结束\n");
                        }
                        else
                        {
                            txt_Guide.AppendText("Motor stopped\n");
                            txt_Guide.AppendText("End\n");
                        }
                        // The run ends here without the offset.
                        ReleaseCalibration();
                    }
                }
                else
                {
                    running = false;
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("校准结果超范围，请重新校准！", "提示");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Calibration result is out of range, please recalibrate！", "Tips");
                    }
                    // TestItem[0] stays set, so closing the page still restores the parameter set
                    // and switches the motor off.
                    ReleaseCalibration();
                    return;
                }
                // Both in-range answers reach this point. The path rebuilt here always uses the
                // TestFile_Semi tree, and the axis command is written once more.
                string eRobTypeT2 = eRobType;
                if (eRobType == "70F" && DeviceType != "4ndMotor")
                {
                    eRobTypeT2 = "70S";
                }
                s_path = svPath + "\\TestFile_Semi\\" + User + "\\" + DeviceType + "\\" + eRobTypeT2 + "\\" + Reduction + "\\TestFile.xml";
                m_MotionGeneralServices.writeCommand(Axis, false);
                //第一次恢复参数要保存一次
                if (Parameter.Versions != "C" && Parameter.Versions != "Q" && Parameter.Versions != "L")
                {
                    Parameter.IsEnableToSave = true;
                }


                // Clearing TestItem[0] marks the in-range run as finished.
                TestItem[0] = false;
            }));
        }
        void WaitCommand_6004(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The offset is the negated average of AVGList, truncated before negation.
                // Example: {120.7, -300.3} averages -89.8, (int) gives -89, so DEFOFFMOTOR is 89.
                // Average throws on an empty list.
                defoffmotor = -(int)Parameter.AVGList.Average();
                // pNameTest and pValueTest are set just before WRParameter(Axis), which is passed
                // no name or value of its own.
                Parameter.pNameTest = "DEFOFFMOTOR";
                Parameter.pValueTest = defoffmotor.ToString();
                m_MotionGeneralServices.WRParameter(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("写入补偿DEFOFFMOTOR=" + defoffmotor.ToString() + "\n");
                    txt_Guide.AppendText("参数保存成功\n");
                }
                else
                {
                    txt_Guide.AppendText("Write DEFOFFMOTOR=" + defoffmotor.ToString() + "\n");
                    txt_Guide.AppendText("Parameters saved successfully\n");
                }
                txt_Guide.ScrollToEnd();
                // WaitCommand_9 follows 1 s later to stop the motor and save.
                System.Timers.Timer time9 = new System.Timers.Timer();
                time9.Interval = 1000;
                time9.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9);
                time9.AutoReset = false;
                time9.Enabled = true;
                time9.Start();
            }));
        }
        void WaitCommand_9(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Last step of a saved run: the motor is switched off, and tflag and adjustNum are
                // cleared, so nextFun does nothing until a new run sets adjustNum. The buttons
                // come back as in ReleaseCalibration, with TBOX_P2 enabled as well.
                TBOX_P2.IsEnabled = true;
                m_MotionGeneralServices.MotorOff(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("电机停止\n");
                    txt_Guide.AppendText("结束\n");
                }
                else
                {
                    txt_Guide.AppendText("Motor stopped\n");
                    txt_Guide.AppendText("End\n");
                }
                Parameter.tflag = "";
                Parameter.adjustNum = "";


                if (!Parameter.Shield)
                {
                    BTN_BrakeTest.IsEnabled = true;
                }
                if (Parameter.unfreeze)
                {
                    this.btn_D.IsEnabled = true;
                }
                if (Parameter.Versions == "P")
                {
                    if (Parameter.unfreeze)
                    {
                        this.btn_D.IsEnabled = true;
                    }
                    this.btn_A.IsEnabled = true;
                    this.btn_B.IsEnabled = true;
                    this.btn_C.IsEnabled = true;
                    this.btn_getinfo.IsEnabled = true;
                }

                txt_Guide.ScrollToEnd();

                // Save(Axis) runs after MotorOff, and mst is cleared before the lock below is
                // released.
                m_MotionGeneralServices.Save(Axis);
                mst = false;
                // On a saved run the lock taken at the start of next2 is released only after the
                // save, as the last step of the sequence.
                Parameter.lockS[0] = false; //校准结束后解锁
            }));
        }
        // Ends a calibration that writes no offset: the lock is released and the buttons come
        // back as at the end of a saved run, so the calibration can be run again.
        private void ReleaseCalibration()
        {
            // Unlike WaitCommand_9, this leaves the motor, TBOX_P2, adjustNum and the saved
            // parameters as they are.
            Parameter.lockS[0] = false;
            if (!Parameter.Shield)
            {
                BTN_BrakeTest.IsEnabled = true;
            }
            if (Parameter.unfreeze)
            {
                this.btn_D.IsEnabled = true;
            }
            if (Parameter.Versions == "P")
            {
                this.btn_A.IsEnabled = true;
                this.btn_B.IsEnabled = true;
                this.btn_C.IsEnabled = true;
                this.btn_getinfo.IsEnabled = true;
            }
        }
        /// <summary>
        /// Formats text that parses as an int as at least five uppercase hex digits and returns any
        /// other text unchanged. Example: "4660" gives "01234", "-1" gives "FFFFFFFF", and "abc"
        /// stays "abc".
        /// </summary>
        private static string ToHex5(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value.ToString("X5") : text;
        }
        /// <summary>
        /// Forward lookup in CyleZoDriver\eRobInfo.xml under the application base directory. Each
        /// code is prefixed with S and matched against the keys of sections Parameter1, Parameter3,
        /// Parameter4 and Parameter5, giving num1 to num4; for example, p1 "2" matches key "S2". A
        /// code with no match leaves its output empty.
        /// </summary>
        private void GetDeviceType(string p1, string p2, string p3, string p4, out string num1, out string num2, out string num3, out string num4)
        {
            num1 = "";
            num2 = "";
            num3 = "";
            num4 = "";

            string Load = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\eRobInfo.xml");
            Parameter.xmlDic2.Clear();
            XmlReader.ContrastXml_(Load, "Parameter1");
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Key == "S" + p1)
                {
                    num1 = entry.Value;
                }
            }
            XmlReader.ContrastXml_(Load, "Parameter3");
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Key == "S" + p2)
                {
                    num2 = entry.Value;
                }
            }
            XmlReader.ContrastXml_(Load, "Parameter4");
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Key == "S" + p3)
                {
                    num3 = entry.Value;
                }
            }
            XmlReader.ContrastXml_(Load, "Parameter5");
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Key == "S" + p4)
                {
                    num4 = entry.Value;
                }
            }


        }
        /// <summary>
        /// Reverse lookup in the same file: values are matched, and the key is returned without its
        /// first character, so key "S2" yields "2". p1, p2, p3 and p4 fill num1, num3, num4 and
        /// num5 from sections Parameter1, 3, 4 and 5. num2 comes from section Parameter2, matched
        /// against TBOX_P3 minus one followed by "reducer".
        /// </summary>
        private void GetDeviceType2(string p1, string p2, string p3, string p4, out string num1, out string num2, out string num3, out string num4, out string num5)
        {
            num1 = "";
            num2 = "";
            num3 = "";
            num4 = "";
            num5 = "";

            string Load = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\eRobInfo.xml");
            Parameter.xmlDic2.Clear();
            XmlReader.ContrastXml_(Load, "Parameter1");
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Value == p1)
                {
                    num1 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(Load, "Parameter2");
            foreach (var entry in Parameter.xmlDic2)
            {
                // TBOX_P3 is parsed again for each entry: "51" gives "50reducer", and non-numeric
                // text throws as soon as the section has an entry.
                if (entry.Value == ((Convert.ToInt32(TBOX_P3.Text)) - 1).ToString() + "reducer")
                {
                    num2 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(Load, "Parameter3");
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Value == p2)
                {
                    num3 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(Load, "Parameter4");
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Value == p3)
                {
                    num4 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(Load, "Parameter5");
            foreach (var entry in Parameter.xmlDic2)
            {
                if (entry.Value == p4)
                {
                    num5 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }


        }

    }
}
