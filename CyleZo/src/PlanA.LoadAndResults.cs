/*
 * Runs the test window's startup, its one-second live display, and the handling of each finished
 * data capture. At load it lays out the window for the initial-test ("Q") or load-test ("L")
 * version and loads the drop-down lists from an XML file. It then reads saved settings from config
 * files, applies the last selections and starts a background thread that copies values from
 * Parameter.drPageList into the screen once a second. When a new upload frame sets
 * Parameter.NewParameter, EndRec prints the channel statistics, checks the DeformMotor tolerance,
 * records results by Parameter.picName and advances the Parameter.TorqueTestStep sequence. It then
 * sets Getpic, so the display loop takes a screenshot of the window and saves it under the test's
 * serial-number folder. A separate 50 ms timer drives the save progress bar and shows the save
 * message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ICSharpCode.SharpZipLib.Zip;
using OscilloscopeLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml.Linq;
using LanleRia;
using PriveVel;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using BelviVo;
using VelraZo;
using MessageBox = System.Windows.MessageBox;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragEventArgs = System.Windows.DragEventArgs;
using Image = System.Windows.Controls.Image;
using Label = System.Windows.Controls.Label;
using ListBox = System.Windows.Controls.ListBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Microsoft.Win32;

namespace CyleZo
{
    /// <summary>
    /// PlanA.xaml 的交互逻辑
    /// </summary>
    public partial class PlanA : Window
    {
        /// <summary>
        /// Window Loaded handler; the order of the init calls below matters, because the combo
        /// boxes must have their item lists bound before autoChoice sets their saved indexes.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // When m_startup is set, the page is pinned to the left edge of its container.
            if (m_startup)
            {
                PlanPage.Left = 0;
            }

            //启用相关资源
            InitDictionary();

            //清除过滤命令
            m_ONOFF = "";

            closedStatus = false;
            m_Thread = true;
            Parameter.m_windowStatus[0] = false;
            Parameter.tdStatus[0] = true;
            Activate();
            //单例化ParameterPage:
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            InitCommand(out m_CommandsList);
            InitCommandString(out m_CommandStringToControl);
            StartUploadingData();
            // The two versions share one XAML layout; each branch hides or moves controls it does
            // not use, and any other version value keeps the XAML defaults.
            if (Parameter.Versions == "Q")
            {
                // Initial-test version: the arrows and the encoder, type, model, ratio,
                // encoder-type and motor selectors are hidden, as is the stop button.
                ServoTitle.Text = "初测测试";
                arrow1_Copy.Visibility = Visibility.Hidden;
                arrow1_Copy1.Visibility = Visibility.Hidden;
                arrow1_Copy2.Visibility = Visibility.Hidden;
                arrow1_Copy3.Visibility = Visibility.Hidden;

                DataRecording.instance.SizeChange(50 + 48, 10, 500 + 200, 300 + 100, 120 + 30, 400 + 180, 400 + 400, 300 + 100);//负责画图控件的位置参

                label_1.Visibility = Visibility.Hidden;
                Select_Encoder.Visibility = Visibility.Hidden;
                label_90.Visibility = Visibility.Hidden;
                Type.Visibility = Visibility.Hidden;
                label_6.Visibility = Visibility.Hidden;
                Select_model.Visibility = Visibility.Hidden;
                label_7.Visibility = Visibility.Hidden;
                Select_gearation.Visibility = Visibility.Hidden;
                label_9.Visibility = Visibility.Hidden;
                Select_encoderType.Visibility = Visibility.Hidden;
                label_4.Visibility = Visibility.Hidden;
                Select_motor.Visibility = Visibility.Hidden;
                btn_stop.Visibility = Visibility.Hidden;

            }
            else if (Parameter.Versions == "L")
            {
                // Load-test version: the window is widened to 1200 and the guide boxes and
                // exit/minimise icons are moved to match.
                ServoTitle.Text = "负载测试";

                this.Width = 1200;
                PlanPage.Height = 578 - 32;
                Canvas.Height = 606 - 32;

                ServoTitle.Width = 1200;
                TXT_Gui.Width = 700;
                TXT_Gui.FontSize = 13;
                TXT_Gui.SetValue(Canvas.TopProperty, Convert.ToDouble("240"));
                TXT_Gui.Height = 200;
                txt_guide.Width = 700;
                txt_guide.FontSize = 11;
                txt_guide.SetValue(Canvas.TopProperty, Convert.ToDouble("450"));
                txt_guide.Height = 100;
                Pages.Height = 160;
                Pages.Width = 1200;
                IMG_Exit.SetValue(Canvas.LeftProperty, Convert.ToDouble("1170"));
                IMG_Exit.SetValue(Canvas.TopProperty, Convert.ToDouble("36"));
                IMG_Minimized.SetValue(Canvas.LeftProperty, Convert.ToDouble("1140"));
                IMG_Minimized.SetValue(Canvas.TopProperty, Convert.ToDouble("36"));

                DataRecording.instance.SizeChange(50, 310, 500, 300, 120, 400, 400, 300);//负责画图控件的位置参

                hiddenlabel();

                // Step buttons are 120 wide and placed 158 apart (120 plus a 38 gap), e.g. 168,
                // 326, 484; each arrow sits 30 to the left of the next button (138 before 168).
                btn_step1.Width = 120;
                btn_step2.Width = 120;
                btn_step3.Width = 120;
                btn_step4.Width = 120;
                btn_step5.Width = 120;
                btn_step6.Width = 120;
                btn_step2.SetValue(Canvas.LeftProperty, Convert.ToDouble("168"));
                btn_step3.SetValue(Canvas.LeftProperty, Convert.ToDouble("326"));
                btn_step4.SetValue(Canvas.LeftProperty, Convert.ToDouble("484"));
                btn_step5.SetValue(Canvas.LeftProperty, Convert.ToDouble("642"));
                btn_step6.SetValue(Canvas.LeftProperty, Convert.ToDouble("800"));
                arrow1.SetValue(Canvas.LeftProperty, Convert.ToDouble("138"));
                arrow2.SetValue(Canvas.LeftProperty, Convert.ToDouble("296"));
                arrow3.SetValue(Canvas.LeftProperty, Convert.ToDouble("454"));
                arrow4.SetValue(Canvas.LeftProperty, Convert.ToDouble("612"));
                arrow5.SetValue(Canvas.LeftProperty, Convert.ToDouble("770"));
            }
            bind();          // 之后将不可写方法都放到此处执行
            // readSelectXML must come before iniSelect, which binds the lists it fills to the
            // combo boxes.
            readSelectXML(); // 读取初测测试的 下拉框数据
            iniSelect();     // 初始化下拉框

            // setDocumentPath runs before autoChoice, so the path is built from the selections
            // present before the saved indexes are applied.
            setDocumentPath();
            readConfigFiles(); // 读取configfile
            autoChoice();
            imagesPath();
            // The step buttons are locked or unlocked according to the step number just read from
            // the config file.
            buttonLock(m_operationSetp);

            // The save timer ticks every 50 ms; each tick advances the progress bar in
            // SaveTimer_Start.
            Save_Timer.Interval = TimeSpan.FromMilliseconds(50);
            Save_Timer.Tick += SaveTimer_Start;

            // tdStatus keeps the display loop running; the loop ends only after tdStatus is set
            // false.
            tdStatus = true;
            // The refresh runs on its own thread and pushes every change through
            // Dispatcher.Invoke, because WPF controls may only be touched on the UI thread.
            Thread thDisplay = new Thread(() =>
            {
                while (tdStatus)
                {
                    Thread.Sleep(1000);                                                     // 等1秒
                    // Invoke blocks this thread until the UI work is done, so refreshes never pile
                    // up faster than the UI can process them.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        RecStat = Parameter.m_RecStatString;
                        MotorStat = Parameter.drPageList[20];                               // 电机报错状态行框内
                        btns.Text = MotorStat;
                        Val = Parameter.drPageList[1];
                        txt_MotionStat.Text = Parameter.drPageList[9];
                        txt_err.Text = Parameter.Errinfo;
                        txt_cc.Text = Parameter.drPageList[22];
                        txt_wd.Text = Parameter.drPageList[5];
                        txt_volt.Text = Parameter.drPageList[7];
                        Tbox_Torque.Text = Parameter.drPageList[6];
                        Tbox_Parameter1.Text = Parameter.drPageList[12];    //编码器实时圈数
                        Tbox_Parameter2.Text = Parameter.drPageList[13];    //用户实时位置
                        Tbox_WarnInfo.Text = getWarningInfo();
                        
                        // Boxes the user is editing are skipped while focused, so the refresh does
                        // not overwrite typed input.
                        if (!Tbox_Parameter3.IsFocused)
                        { Tbox_Parameter3.Text = Parameter.drPageList[30]; }
                        if (!Tbox_CustomArray6.IsFocused) 
                        { Tbox_CustomArray6.Text = Parameter.drPageList[31]; }
                        if (!Tbox_CustomArray7.IsFocused)
                        { Tbox_CustomArray7.Text = Parameter.drPageList[32]; }  

                        // The flag is cleared before EndRec is called, so each upload frame starts
                        // result handling only once.
                        if (Parameter.NewParameter) //收到新的上传帧
                        {
                            Parameter.NewParameter = false;
                            EndRec();
                        }
                        // Getpic is set at the end of EndRec's UI work; this loop picks it up
                        // within about a second and starts the screenshot.
                        if (Getpic)
                        {
                            Getpic = false;
                            Activate();
                            ToSavePic();
                        }
                    }));
                    
                }
            });
            // A background thread does not keep the process alive after the window closes.
            thDisplay.IsBackground = true;
            thDisplay.Start();
        }

        /// <summary>
        /// 判断下拉框内容，只有validModel内的才需要看报警
        /// </summary>
        private void IsModelToCheckWarnInfo(string model, string IORT)
        {
            // Sets flagModelToCheck from the list read from the ModelToCheckWarnInfo element; the
            // first matching entry decides, so duplicates make no difference.
            foreach (string itemModel in model2CheckWarnInfo)
            {
                if (itemModel == model)
                {
                    // Models "70" and "80" are checked only when IORT has no "T"; for example
                    // model "80" with an IORT containing "T" gives false.
                    if (model == "70" || model == "80")
                    {
                        if (IORT.Contains("T"))
                        {
                            flagModelToCheck = false;
                            return;
                        }
                    }
                    flagModelToCheck = true;
                    return;
                }
            }
            // A model not in the list, or an empty list, gives false.
            flagModelToCheck = false;
        }

        /// <summary>
        /// 只有validModel内的才需要看报警
        /// </summary>
        private bool CheckWarnInfo()
        {
            // With the warning lock off (IfCheckW false, from the config node "警告锁" not being "1")
            // every check passes.
            if (!IfCheckW) return true;

            // The warning box holds "正常" only when getWarningInfo found no warning bits set, so
            // any other text blocks the test.
            if (!Tbox_WarnInfo.Text.Contains("正常"))
            {
                MessageBox.Show(Tbox_WarnInfo.Text+ "请停止测试！", "警告");
                return false;
            }

            return true;
        }

        private void OnBtnSave(object sender, EventArgs e)
        {
            Comply_Test("保存");

        }

        /// <summary>
        /// 字符串反转
        /// </summary>
        private string Reversal(string input)
        {
            // Reverses by char, so index 0 of a binary string becomes its lowest bit.
            return new string(input.ToCharArray().Reverse().ToArray());
        }

        /// <summary>
        /// 获取报警信息
        /// </summary>
        private string getWarningInfo()
        {
            // Reads the raw warning word from drPageList[33]; an empty entry counts as 0, while
            // non-numeric text makes Convert.ToInt32 throw.
            int A006DecSum = Convert.ToInt32(Parameter.drPageList[33] == "" ? "0" : Parameter.drPageList[33]);
            // Bits 1 to 3 are taken in order: with 10 (binary 1010) the padded string reversed
            // starts "0101", so the substring is "101".
            string binary = Reversal(Convert.ToString(A006DecSum, 2).PadLeft(32, '0')).Substring(1, 3);
            // The three-digit string is parsed as a decimal number only to test for "000"; for
            // "101" it gives 101, so warnings follow.
            if (Convert.ToInt32(binary) == 0)
            {
                return "正常";
            }
            string result = "";
            // Each set bit adds its text: "101" appends WarnInfoList[0] and WarnInfoList[2],
            // joined with no separator.
            for (int i = 0; i < 3; i++)
            {
                if (binary[i] == '1')
                {
                    result += WarnInfoList[i];
                }
            }
            return result;

        }

        /// <summary>
        /// Waits s_delay milliseconds (the config's screenshot delay) off the UI thread so the
        /// screen has settled, then captures on the UI thread.
        /// </summary>
        private void ToSavePic()
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(s_delay);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The window is brought to the front first, because the capture copies
                    // whatever is on screen at the window's position.
                    Activate();
                    autoSavePic();
                }));
            });
        }

        /// <summary>
        /// Runs once per upload frame: waits a second on a pool thread, does all control and result
        /// work in one UI-thread action, then sets the motion mode back from this thread.
        /// </summary>
        private void EndRec()
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1 * 1000);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Without a brake test the motor is switched off in load-test mode; after a
                    // brake test only the brake flag is reset, leaving the motor as it is.
                    if (!Parameter.brake)
                    {
                        if (Parameter.bLoadTest) m_MotionGeneralServices.MotorOff("A");
                    }
                    else
                    {
                        Parameter.brake = false;
                    }

                    #region 将最大最小值打在文本框上
                    // Prints one line per channel for the first four channels; a channel whose max
                    // and min are both 0 is taken as not captured and skipped.
                    for (int n = 0; n < 4; n++)
                    {
                        if (Parameter.cMax[n] != 0 || Parameter.cMin[n] != 0)
                        {
                            txt_guide.AppendText(Parameter.m_ParaList[n] + "    " + "最大值:" + Parameter.cMax[n].ToString() + "   最小值:" + Parameter.cMin[n].ToString() + "   峰峰值:" + Parameter.cPeak[n].ToString() + "   平均值:" + Parameter.cAvg[n].ToString("F0") + "   波动值:" + Parameter.m_Devcal[n].ToString() + "\r\n");
                        }
                    }
                    #endregion

                    // IsEnd marks a capture that needs the DeformMotor pass/fail check; it is
                    // reset here so the check runs only once per capture.
                    if (IsEnd == true)
                    {
                        IsEnd = false;

                        // Channel 0 passes only when both |max| and |min| are strictly below the
                        // tolerance typed in TBOX_DefErr; e.g. tolerance 50 with max 49 and min
                        // -50 fails. Non-numeric text in the box throws.
                        if (Math.Abs(Parameter.cMax[0]) < Convert.ToInt32(TBOX_DefErr.Text) && Math.Abs(Parameter.cMin[0]) < Convert.ToInt32(TBOX_DefErr.Text))
                        {
                            System.Windows.MessageBox.Show("测试通过");
                            if (Parameter.Versions == "Q")
                            {
                                File.AppendAllText(TxtPath, "负载前空载DeformMotor测试通过   " + "最大值: " + Parameter.cMax[0].ToString() + "  " + "最小值: " + Parameter.cMin[0].ToString() + " " + "峰峰值: " + Parameter.cPeak[0].ToString() + "  " + "平均值: " + Parameter.cAvg[0].ToString() + "\r\n");
                            }
                        }
                        else
                        {
                            // In load-test mode, outside step 1, a failure is rechecked against
                            // m_DeformMotorErr2, and the return then leaves the UI action, so
                            // result recording, step advance and Getpic below are skipped for this
                            // capture.
                            if (Parameter.Versions == "L" && step != 1)
                            {
                                if (Math.Abs(Parameter.cMax[0]) < m_DeformMotorErr2 && Math.Abs(Parameter.cMin[0]) < m_DeformMotorErr2)
                                {
                                    System.Windows.MessageBox.Show("测试通过");
                                }
                                return;
                            }
                            System.Windows.MessageBox.Show("DeformMotor超差，请停止测试，联系研发查看!");
                            if (Parameter.Versions == "Q")
                            {
                                File.AppendAllText(TxtPath, "负载前空载DeformMotor测试" + "DeformMotor超出规定范围" + "   " + "最大值: " + Parameter.cMax[0].ToString() + "  " + "最小值: " + Parameter.cMin[0].ToString() + " " + "峰峰值: " + Parameter.cPeak[0].ToString() + "  " + "平均值: " + Parameter.cAvg[0].ToString() + "\r\n");
                            }
                        }
                    }

                    // Each known picture name maps to one report item; the value is rounded to a
                    // whole number with "F0" and stored in Parameter, and it is also posted when
                    // ApiPageIsOpen is 1.
                    if (Parameter.picName == "电流和功耗(600RPM)")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.FirstTest("Item9", Parameter.cAvg[0].ToString("F0"));
                        Parameter.First_9 = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                    }
                    if (Parameter.picName == "电流和功耗(额定转速)")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.FirstTest("Item12", Parameter.cAvg[0].ToString("F0"));
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.FirstTest("Item14", Parameter.cPeak[0].ToString("F0"));
                        Parameter.First_12 = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.First_14 = Parameter.cPeak[0];
                    }
                    if (Parameter.picName == "关节校准正转采集DeformMotor")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.FirstTest("Item19", Parameter.cPeak[0].ToString("F0"));
                        Parameter.First_19 = Convert.ToInt32(Parameter.cPeak[0].ToString("F0"));
                    }
                    if (Parameter.picName == "关节校准反转采集DeformMotor")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.FirstTest("Item20", Parameter.cPeak[0].ToString("F0"));
                        Parameter.First_20 = Convert.ToInt32(Parameter.cPeak[0].ToString("F0"));
                    }
                    if (Parameter.picName == "负载测试_正100圈")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.LoadTest("Item2", Parameter.cAvg[0].ToString("F0"));
                        Parameter.Load_2 = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                    }
                    if (Parameter.picName == "负载测试_反100圈")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.LoadTest("Item3", Parameter.cAvg[0].ToString("F0"));
                        Parameter.Load_3 = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                    }
                    if (Parameter.picName == "传动精度")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.LoadTest("Item8", Parameter.cAvg[0].ToString("F0"));
                        Parameter.Load_8 = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                    }
                    if (Parameter.picName == "60RPM刹车测试")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.FirstTest("Item15", Parameter.cPeak[1].ToString("F0"));
                        Parameter.First_15 = Convert.ToInt32(Parameter.cPeak[1].ToString("F0"));
                    }
                    if (Parameter.picName == "300RPM刹车测试")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.FirstTest("Item17", Parameter.cPeak[1].ToString("F0"));
                        Parameter.First_17 = Convert.ToInt32(Parameter.cPeak[1].ToString("F0"));
                    }
                    // Uses Contains rather than equality, so any picture name including this
                    // phrase matches, but only in load-test mode.
                    if (Parameter.picName.Contains("空载DeformMotor采集") && Parameter.Versions == "L")
                    {
                        if (Parameter.ApiPageIsOpen == 1) ApiPost.instance.LoadTest("Item9", Parameter.cAvg[0].ToString("F0"));
                        Parameter.Load_9 = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                    }

                    #region 负载测试精度区域计算
                    // Speed steps 1 to 6 each store channel 0's rounded average in asp3Array[0..5]
                    // and move on one step; a single capture advances only one step because every
                    // later test fails on the new value.
                    if (Parameter.TorqueTestStep == "速度1")
                    {
                        Parameter.asp3Array[0] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度2";
                    }
                    else if (Parameter.TorqueTestStep == "速度2")
                    {
                        Parameter.asp3Array[1] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度3";
                    }
                    else if (Parameter.TorqueTestStep == "速度3")
                    {
                        Parameter.asp3Array[2] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度4";
                    }
                    else if (Parameter.TorqueTestStep == "速度4")
                    {
                        Parameter.asp3Array[3] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度5";
                    }
                    else if (Parameter.TorqueTestStep == "速度5")
                    {
                        Parameter.asp3Array[4] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "速度6";
                    }
                    else if (Parameter.TorqueTestStep == "速度6")
                    {
                        // After the sixth speed the collected values are handed to the assist
                        // page, written through the two SetSpecialNum calls and saved to its JSON
                        // file.
                        Parameter.asp3Array[5] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.TorqueTestStep = "";
                        m_AssistPage6.GetInfo();
                        m_MotionGeneralServices.SetSpecialNum("A");  // 负载第三页  保存按钮
                        m_MotionGeneralServices.SetSpecialNum3("A"); // 负载第三页 写入按钮
                        m_AssistPage6.Save();// 保存json文件
                    }
                    // The no-load and load DeformMotor sequences only advance enable → forward →
                    // reverse → cleared here; their values are not stored in this method.
                    if (Parameter.TorqueTestStep == "空载-使能采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "空载-正转采集DeformMotor";
                    }
                    else if (Parameter.TorqueTestStep == "空载-正转采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "空载-反转采集DeformMotor";
                    }
                    else if (Parameter.TorqueTestStep == "空载-反转采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "";
                    }
                    if (Parameter.TorqueTestStep == "负载-使能采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "负载-正转采集DeformMotor";
                    }
                    else if (Parameter.TorqueTestStep == "负载-正转采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "负载-反转采集DeformMotor";
                    }
                    else if (Parameter.TorqueTestStep == "负载-反转采集DeformMotor")
                    {
                        Parameter.TorqueTestStep = "";
                    }
                    else if (Parameter.TorqueTestStep == "负载标定")
                    {
                        // Load calibration stores the measured average in asp3Array[13] and the
                        // torque typed in Tbox_Torque1 in asp3Array[14]; non-numeric torque text
                        // throws here.
                        Parameter.asp3Array[13] = Convert.ToInt32(Parameter.cAvg[0].ToString("F0"));
                        Parameter.asp3Array[14] = Convert.ToInt32(Tbox_Torque1.Text);
                        Parameter.TorqueTestStep = "";
                        m_AssistPage6.GetInfo();
                        m_MotionGeneralServices.SetSpecialNum2("A");
                        m_MotionGeneralServices.SetSpecialNum4("A");
                        m_AssistPage6.Save();
                    }
                    #endregion

                    Parameter.forceOrder[2] = false;
                    // Getpic is picked up by the display loop, which then starts the delayed
                    // screenshot.
                    Getpic = true;
                }));
                // Runs on the pool thread after Invoke returns, so free mode is set after the UI
                // work even when the tolerance branch returned early.
                m_MotionGeneralServices.SetMotionMode("A", 0); ; // 设定为自由s 模式
            });
        }

        /// <summary>
        /// Ticks every 50 ms while Save_Timer runs; Prog.Value keeps rising until WaitCommand_6000
        /// sets it to 100.
        /// </summary>
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            Prog.Value++;
            // m_IsSave is cleared on first sight, so one save request starts at most one 5 s wait.
            if (Parameter.Instance.m_IsSave == true)
            {
                Parameter.Instance.m_IsSave = false;
                // lockNum1 blocks further waits until WaitCommand_6066 resets it, which happens
                // two seconds after the message closes.
                if (lockNum1 == 0)
                {
                    if (Parameter.Instance.m_IsSave == false)
                    {
                        // One-shot System.Timers timer: WaitCommand_6000 fires once, 5000 ms
                        // later, on a pool thread.
                        var timer = new System.Timers.Timer { Interval = 5000 };
                        timer.Elapsed += WaitCommand_6000;
                        timer.AutoReset = false;
                        timer.Enabled = true;
                        timer.Start();
                        lockNum1++;
                    }
                }
            }

        }

        //清空文本框内容
        public void ClearTbox(bool flag1, bool flag2, string msg1 = "", string msg2 = "")
        {
            // Can be called from any thread; the boxes are changed on the UI thread and any
            // exception inside is dropped.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (flag1)
                    {
                        TXT_Gui.Clear();
                    }
                    if (flag2)
                    {
                        txt_guide.Clear();
                    }
                    // The messages are appended whether or not the boxes were cleared, so false
                    // flags add text after what is already there.
                    TXT_Gui.AppendText(msg1);
                    txt_guide.AppendText(msg2);
                }
                catch
                {

                }
            }));

        }

        /// <summary>
        /// Runs on a timer pool thread, so all UI work goes through the Dispatcher.
        /// </summary>
        private void WaitCommand_6000(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Prog.Value = 100;
                Save_Timer.Stop();
                // comboboxStyle chooses the English message instead of the Chinese one.
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("保存成功！", "提示");
                }
                else
                {
                    System.Windows.MessageBox.Show("Saved！", "Tips");
                }
                // Re-enables the window and hides and resets the progress bar for the next save.
                this.IsEnabled = true;
                Prog.Visibility = Visibility.Hidden;
                Prog.Value = 0;
                // The message box blocks until closed, so this 2 s timer starts only after the
                // user confirms.
                var timer = new System.Timers.Timer { Interval = 2000 };
                timer.Elapsed += WaitCommand_6066;
                timer.AutoReset = false;
                timer.Enabled = true;
                timer.Start();
            }));
        }
        private void WaitCommand_6066(object sender, ElapsedEventArgs e)
        {

            // Allows the next save request to start a new 5 s wait in SaveTimer_Start.
            lockNum1 = 0;

        }
        /// <summary>
        /// Fills each selector list from its element group of a fixed XML file under the
        /// application folder; each group is parsed by GetElements into the shared dictionary and
        /// its values are copied in enumeration order.
        /// </summary>
        private void readSelectXML()
        {
            s_Client.Clear();
            s_Axis.Clear();
            s_Motor.Clear();
            s_Model.Clear();
            s_Ratio.Clear();
            s_Multi.Clear();
            s_Mount.Clear();
            s_2ndMotor.Clear();
            s_3ndMotor.Clear();
            s_4ndMotor.Clear();
            s_6ndMotor.Clear();
            model2CheckWarnInfo.Clear();
            // A missing file or malformed XML throws here and stops the rest of the window load.
            XDocument xdoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\初测界面管理\\下拉框配置文件.xml"));
            Dictionary<string, string> selectDic = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Client"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_Client.Add(item.Value);
            }
            // The dictionary is cleared between groups so values from the previous group are not
            // copied again.
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Motor"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_Motor.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Axis"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_Axis.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Model"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_Model.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Ratio"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_Ratio.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Multi"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_Multi.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Mount"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_Mount.Add(item.Value);
            }
            selectDic.Clear();
            // The name list comes from "Name" in load-test mode and "Name2" in initial-test mode;
            // any other version leaves it untouched.
            if (Parameter.Versions == "L")
            {
                MotionGeneralServices.GetElements(xdoc.Root.Elements("Name"), selectDic, "Left");
                foreach (var item in selectDic)
                {
                    s_Name.Add(item.Value);
                }
            }
            else if (Parameter.Versions == "Q")
            {
                MotionGeneralServices.GetElements(xdoc.Root.Elements("Name2"), selectDic, "Left");
                foreach (var item in selectDic)
                {
                    s_Name.Add(item.Value);
                }
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Type1"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_Type.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Motor2nd"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_2ndMotor.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Motor3nd"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_3ndMotor.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Motor4nd"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_4ndMotor.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("Motor6nd"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                s_6ndMotor.Add(item.Value);
            }
            selectDic.Clear();
            MotionGeneralServices.GetElements(xdoc.Root.Elements("ModelToCheckWarnInfo"), selectDic, "Left");
            foreach (var item in selectDic)
            {
                model2CheckWarnInfo.Add(item.Value);
            }
            selectDic.Clear();
        }

        /// <summary>
        /// Binds the lists filled by readSelectXML; autoChoice later selects by index into these
        /// lists, so their order must match the saved indexes.
        /// </summary>
        private void iniSelect()
        {
            Select_User.ItemsSource = s_Client;
            Select_motor.ItemsSource = s_Motor;
            Select_axis.ItemsSource = s_Axis;
            Select_model.ItemsSource = s_Model;
            Select_gearation.ItemsSource = s_Ratio;
            Select_encoderType.ItemsSource = s_Multi;
            Select_Mount.ItemsSource = s_Mount;
            COM_Body.ItemsSource = s_Name;
            Type.ItemsSource = s_Type;
        }

        /// <summary>
        /// 初试界面读取configfile路径
        /// </summary>
        public void setDocumentPath()
        {
            // 读取configfile 路径
            string MC = "6" == mechanicalVerNV ? "MCXX.XX.XF" : "MCXX.XX.X[A-E]";
            // Model "70" maps to folder "70S"; "70F" also maps to "70S" unless the motor is
            // "4ndMotor", in which case "70F" stays.
            string numberTmp = modelText == "70" ? "70S" : modelText;
            if (modelText == "70F" && motorText != "4ndMotor")
                numberTmp = "70S";

            // Example: user index 2, motor "3ndMotor", model "70", other version than "6" gives
            // …\QualityConfigFile\2\MCXX.XX.X[A-E]\3ndMotor\70S\<ratio>\<mount>\<encoder>\ConfigFile.xml;
            // the brackets are a literal part of the folder name.
            Parameter.xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + (Select_User.SelectedIndex).ToString() + "\\" +
                    MC + "\\" + motorText + "\\" + numberTmp
                    + "\\" + gearationText + "\\" + MountType + "\\" + encoderText + "\\ConfigFile.xml");
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        private void readConfigFiles()
        {
            // Settings come from two files: xmlpath holds the selection indexes and tolerances,
            // xmlpath2 the serial number, step, limits, delays and the warning lock.
            string text = "";

            // Every numeric node goes through Convert.ToInt32, so a non-numeric value throws and
            // stops the load.
            m_encoder = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//驱动器", text));//编码器类型
            m_eRobSNo = XmlReader.readNodeValue(xmlpath2, "初测界面//序列号", text);//序列号
            m_eRobUser = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//用户类别", text));//用户类别
            m_eRobAxis = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//轴号", text));//轴向
            m_eRobMotor = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//电机类型", text));//电机类别
            m_eRobModel = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//关节型号", text));//型号
            m_eRobGearation = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//减速比", text));//减速比
            m_install = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//正反装", text));
            m_eRobEncoder = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//单多圈", text));//单多圈
            // The saved step is later passed to buttonLock in Window_Loaded.
            m_operationSetp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//步骤", text));//当前操作的步骤
            m_CurrErr = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//允许电机电流误差", text));
            m_DeformMotorErr = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//允许弹性形变量误差", text));
            m_Brake = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//刹车测试保持电压降低步长", text));//保持电压压降
            Maxnum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "PCBA//温度上限", text));//温度上限
            Minnum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "PCBA//温度下限", text));//温度下限
            num = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//GEARDEFORM标准", text));//GEARDEFORM判定值
            User = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "质检界面//操作员", text));//操作员
            m_delay = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//刹车测试延时", text));
            // s_delay is the wait in milliseconds that ToSavePic uses before a screenshot.
            s_delay = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//截图延时", text));
            m_Torque = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "负载界面//扭矩", text));
            LdEncValue = XmlReader.readNodeValue(xmlpath2, "初测界面//初始值", text);
            // The warning lock is on only when the node is exactly "1"; any other value turns it
            // off.
            IfCheckW = XmlReader.readNodeValue(xmlpath2, "初测界面//警告锁", text) == "1";
        }

        /// <summary>
        /// 上次操作步骤
        /// </summary>
        private void autoChoice()
        {
            // Select_Encoder goes first and COM_Torque last, so on the load-test version the
            // torque choice sets the step buttons.
            Select_Encoder.SelectedIndex = m_encoder;
            COM_Body.SelectedIndex = User;
            Select_User.SelectedIndex = m_eRobUser;
            Select_axis.SelectedIndex = m_eRobAxis;
            Select_motor.SelectedIndex = m_eRobMotor;
            Select_model.SelectedIndex = m_eRobModel;
            Select_gearation.SelectedIndex = m_eRobGearation;
            Select_encoderType.SelectedIndex = m_eRobEncoder;
            Select_Mount.SelectedIndex = m_install;
            txt_SNo.Text = m_eRobSNo;
            txt_TNo.Text = m_eRobTNo;
            txt_VNo.Text = m_eRobVNo;
            COM_Torque.SelectedIndex = m_Torque;
            // Indexes 0 and 1 map to fixed motor type names; for any other index the combo box's
            // displayed text is used.
            if (Select_motor.SelectedIndex == 0)
            {
                Parameter.MotorType = "2代电机";
            }
            else if (Select_motor.SelectedIndex == 1)
            {
                Parameter.MotorType = "3代电机";
            }
            else
            {
                Parameter.MotorType = Select_motor.Text;
            }
            // The tolerance boxes start from the config values; EndRec later reads TBOX_DefErr at
            // the time of each check.
            TBOX_Err.Text = m_CurrErr.ToString();
            TBOX_DefErr.Text = m_DeformMotorErr.ToString();
            Tbox_BreakVolless.Text = m_Brake.ToString();
            btnIfCheckW_.Content = IfCheckW ? "警告锁开" : "警告锁关";
        }

        /// <summary>
        /// 扭矩标定图片路径
        /// </summary>
        private void imagesPath()
        {
            // Filled only when empty, so reopening the window does not add duplicates; the order
            // 70, 80, 90, 110, 142, 170 is the index order used for these images.
            if (Parameter.imagesPath2.Count == 0)
            {
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\70型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\80型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\90型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\110型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\142型号.png"));
                Parameter.imagesPath2.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\扭矩标定\170型号.png"));
            }
        }

        /// <summary>
        /// 自动截图
        /// </summary>
        private void autoSavePic()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // WPF positions are in 1/96-inch units while CopyFromScreen takes pixels, so they
                // are scaled by dpi/96: 120 → 1.25, 144 → 1.5, 192 → 2; e.g. a 1200-wide window at
                // 144 DPI is captured 1800 pixels wide.
                float dpi = System.Drawing.Graphics.FromHwnd(IntPtr.Zero).DpiX;
                if (dpi == 96)
                {
                    // Only these four DPI values are handled; with any other setting no screenshot
                    // is taken.
                    CaptureScreen(this.Left, this.Top, this.Width, this.Height);
                }
                else if (dpi == 120)
                {
                    CaptureScreen(this.Left * 1.25, this.Top * 1.25, this.Width * 1.25, this.Height * 1.25);
                }
                else if (dpi == 144)
                {
                    CaptureScreen(this.Left * 1.5, this.Top * 1.5, this.Width * 1.5, this.Height * 1.5);
                }
                else if (dpi == 192)
                {
                    CaptureScreen(this.Left * 2, this.Top * 2, this.Width * 2, this.Height * 2);
                }
            }));
        }

        /// <summary>
        /// 截取屏幕图片，存到本次测试报告的文件夹
        /// </summary>
        private void CaptureScreen(double x, double y, double width, double height)
        {
            // Screenshots go to Desktop\<version folder>\yyyy\MM\dd\<serial number>, one folder
            // per unit per day.
            string files = "";
            if (Parameter.Versions == "Q")
            {
                files = "初测数据";
            }
            else if (Parameter.Versions == "L")
            {
                files = "负载测试采集数据";
            }
            string DetID = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), files, DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"), Parameter.eRobSNo);
            if (!Directory.Exists(DetID))
                Directory.CreateDirectory(DetID);

            int ww = Convert.ToInt32(width);
            int hh = Convert.ToInt32(height);
            Bitmap bmp = new Bitmap(ww, hh);
            Graphics g = Graphics.FromImage(bmp);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            // Copies the screen area starting at pixel (x, y) into the bitmap's top-left corner.
            g.CopyFromScreen(Convert.ToInt32(x), Convert.ToInt32(y), 0, 0, new System.Drawing.Size(ww, hh));
            try
            {
                // A clipboard failure (for example another program holding it) is ignored so the
                // file is still saved.
                System.Windows.Forms.Clipboard.SetImage(bmp);
            }
            catch
            {

            }
            // The file is named after Parameter.picName, so a second capture with the same name on
            // the same day replaces the earlier file.
            bmp.Save(DetID + "\\" + Parameter.picName + ".jpeg", System.Drawing.Imaging.ImageFormat.Jpeg);
            // Opens the report folder in Explorer so the operator can see the saved image.
            System.Diagnostics.Process.Start(DetID);
            // Both trigger flags are set after saving, and picName is cleared so a later capture
            // with no new name does not match any result item in EndRec.
            Parameter.OsciTriger = true;
            funTriger = true;
            Parameter.picName = "";
        }
    }
}
