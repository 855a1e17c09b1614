/*
 * Runs a set of automated joint and gearbox tests on motion axis "A" from a WPF window, where each
 * test is a long blocking sequence of drive commands, parameter writes and reads, and fixed
 * sleeps. UI access goes through the window's Dispatcher. Parameters are read by pairing a
 * command-name list with a name-to-control dictionary, filled by the same command names, and
 * handing both to an uploader or downloader. Writes set the shared Parameter.pNameTest and
 * Parameter.pValueTest fields right before each WRParameter call. The tests wait on static
 * Parameter flags such as motionStat, JointStat, GearStat, Osci_data and AVGList by polling them
 * in sleep loops, and each test clears its own btnTag slot when it runs to its end.
 * ServiceEndedEvent disables the window while a download runs, and the download, upload and error
 * handlers re-enable it and pass the outcome on through the window's own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO.Ports;
using PriveVel;
using BelviVo;
using LanleRia;
using VelraZo;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.IO;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using System.Windows.Media.Effects;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using OscilloscopeLibrary;


namespace CyleZo
{
    /// <summary>
    /// PlanA.xaml 的交互逻辑
    /// </summary>
    public partial class PlanA : Window
    {
        #region 自动化测试部分
        #region 恢复包装Demo
        /// <summary>
        /// Sends a fixed sequence of four drive calls for axis "A" and then begins the save; the
        /// window stays disabled and the progress indicator visible until other code stops
        /// Save_Timer.
        /// </summary>
        private void m_Save()
        {
            // These four calls run in this order before Save so that the values they set are in
            // place when Save is issued.
            m_MotionGeneralServices.Montor("A", 5566);
            m_MotionGeneralServices.ErrFunOn20("A", 0);
            m_MotionGeneralServices.ResumePar("A", 0);
            m_MotionGeneralServices.Save("A");
            // Disabling the whole window blocks user input while the drive is saving; the progress
            // bar and the timer are started right after.
            IsEnabled = false;

            Prog.Visibility = System.Windows.Visibility.Visible;
            Save_Timer.Start();
        }

        /// <summary>
        /// Re-enables every button stored in hst1 under keys "btn1" up to "btnN", where N is
        /// hst1.Count.
        /// </summary>
        private void buttonRelease()  //按钮释放
        {
            // The keys must run contiguously from 1; with a Count of 3 the loop reads btn1, btn2
            // and btn3, and a missing key or a non-Button value makes the cast fail.
            for (int i = 1; i <= hst1.Count; i++)
            {
                Button b = (Button)hst1["btn" + i];
                b.IsEnabled = true;
            }
        }
        #endregion

        #region 关节校准
        /// <summary>
        /// Starts joint calibration without blocking the UI thread: the Dispatcher call only queues
        /// a pool task, and that task does the waiting and the drive calls.
        /// </summary>
        public void OpenMottorConfigure()//关节校准
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // Polls PCBAFZero[6] every 500 ms and keeps waiting for as long as it stays false;
                // nothing else ends the wait.
                Task.Factory.StartNew(() =>
                {
                    do
                    {
                        Thread.Sleep(500);
                    } while (!Parameter.PCBAFZero[6]);

                    // The flag is reset right after it is seen, so a later call waits for it to
                    // become true again instead of passing at once.
                    Parameter.PCBAFZero[6] = false;
                    DataRecording.instance.forceTrigger();//强制触发一次本次测试电机掉电，进行后续测试

                    // The zero lock is cleared and the handlers are attached before the
                    // forced-zero commands, so the error and service-ended replies to those
                    // commands reach this window; each call attaches them again.
                    Parameter.zeroLock=false;                    
                    m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
                    m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                    m_MotionGeneralServices.ForceZerojudgment("A", "4");
                    m_MotionGeneralServices.ForceZero("A");
                });
            }));
        }
        #endregion

        #region 轴二打开空中传动精度测试界面
        /// <summary>
        /// Shows the shared TestMotion window for axis "A", and chooses whether to connect it from
        /// its m_ONOFF state.
        /// </summary>
        public void OpenTestMotion()
        {
            TestMotion testMotion = RetrieveData.GetTestMotion();
            // For "Close" the window is fetched again before it is shown and connected; for
            // "first" the instance already in hand is used.
            if (testMotion.m_ONOFF == "Close")//判断一共开启过几个界面
            {
                testMotion = RetrieveData.GetTestMotion();
                testMotion.Show();
                testMotion.Connect();
                testMotion.Axis = "A";
            }
            else if(testMotion.m_ONOFF == "first")
            {
                testMotion.Show();
                testMotion.Connect();
                testMotion.Axis = "A";
            }
            else
            {
                    // Any other state counts as already connected, so the window is only hidden
                    // and shown again, without calling Connect or setting Axis.
                    testMotion.Hide();
                    testMotion.Show();
            }
        }
        #endregion

        #region 业务流程功能事件
        /// <summary>
        /// Handles drive errors by re-enabling the window and the exit image and then raising the
        /// window's own ErrorEvent with empty arguments.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // For point-to-point move senders the parameter name is the text after the first
                // character up to the first "=", so "ABacksave=1" gives "Backsave"; a message
                // without "=" returns here before the window is re-enabled.
                int sep = e.Message.IndexOf("=");
                if (sep < 0) return;
                string parameter = e.Message.Substring(1, sep - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        if (parameter == "Backsave")
                        {
                        }
                        else
                        {
                            return;
                        }
                    }));
            }
            // Invoke is synchronous, so the controls are enabled before the ErrorEvent subscribers
            // run.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            if (ErrorEvent != null)
                ErrorEvent(this, new FenreRelSimpleEventArgs());
        }

        /// <summary>
        /// Reacts to the reply to a MotorOn command by downloading the current command list for
        /// axis "A" to the drive.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            //这两个条件都要满足,防止两个同时执行
            //如果不加MotorOn条件，在执行页加载的时候会消耗掉此处的命令
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                #region Plan A
                // The window stays disabled until DownloadEndedEventHandler or ErrorEventHandler
                // turns it back on.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));
                // A new downloader is made for each MotorOn reply, and its end and error events
                // are wired before StartDownloading so that no reply is missed.
                DataControlsDownloader controlsDownloader = new DataControlsDownloader();
                controlsDownloader.DownloadingEndedEvent += new SimpleEvent(this.DownloadEndedEventHandler);
                controlsDownloader.ErrorEvent += ErrorEventHandler;
                string axis = "A";
                if (axis == null || axis == "")
                    axis = "A";

                // The download starts only when the controller's reply contains "0" or "1"; for
                // any other reply the window stays disabled.
                if (e.MessageFromController.Contains("0"))
                {
                    controlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    controlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
                #endregion
            }
        }
        #endregion

        #region 上传和下载指令
        /// <summary>
        /// Called when a download finishes; it re-enables the window and forwards the original
        /// sender and arguments to DownloadEndedEvent.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));

            if (DownloadEndedEvent != null)
                DownloadEndedEvent(sender, e);
        }

        /// <summary>
        /// Reads the commands named in m_CommandsList from the drive into the controls in
        /// m_CommandStringToControl; both fields must be filled by a matching Init pair first, and
        /// UploadEndedEventHandler is the method here that re-enables the window.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = false;
            }));
            string axis = "A";
            if (axis == null || axis == "")
                axis = "A";
            // The call starts the upload and does not wait for it, which is why the tests sleep
            // after it before they read the text boxes.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// Re-enables the window after an upload and raises UploadEndedEvent with this window as
        /// the sender and empty arguments.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));


            if (UploadEndedEvent != null)
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
        }
        #endregion

        #region 指令转换
        /// <summary>
        /// Builds the command-name list for the motion settings; it must hold the same names as
        /// InitCommandStringToControl so each uploaded value has a control to land in.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("DualLoopOn", commandsList);
            RetrieveData.CommandsListVision("GearRatio", commandsList);
        }

        /// <summary>
        /// Binds each command name to the text box that shows it, so DualLoopOn ends up in TBOX_P1
        /// and GearRatio in TBOX_P3, which is what autoTest checks.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("Accel", txt_Acc, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", txt_Dec, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", txt_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", txt_Wait, commandStringToControl);
            RetrieveData.CommandsDictVision("DualLoopOn", TBOX_P1, commandStringToControl);//全闭环控制
            RetrieveData.CommandsDictVision("GearRatio", TBOX_P3, commandStringToControl);//减速比 
        }
        #endregion

        #region 切换角度根据指令传送的数据初始化
        /// <summary>
        /// Lists the four deformation parameters that autoTest reads back during calibration;
        /// RSParameterTest must bind the same four names.
        /// </summary>
        private void RDParameterTest(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("GEARDEFORM", commandsList);
            RetrieveData.CommandsListVision("DEFORMMOTOR", commandsList);
            RetrieveData.CommandsListVision("DEFOFFMOTOR", commandsList);
            RetrieveData.CommandsListVision("GEARDEFOFF", commandsList);
        }

        private void RSParameterTest(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("GEARDEFORM", TBOX_P2, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFORMMOTOR", TBOX_P4, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFOFFMOTOR", TBOX_P6, commandStringToControl);
            RetrieveData.CommandsDictVision("GEARDEFOFF", TBOX_P7, commandStringToControl);
        }
        #endregion

        #region AF清零
        /// <summary>
        /// Lists four CustomArray entries; InitCommandString binds the same four names, in the same
        /// order, to their text boxes.
        /// </summary>
        private void InitCommand(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("CustomArray[1]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[2]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[5]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[8]", commandsList);

        }

        private void InitCommandString(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("CustomArray[1]", txt_111, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[2]", txt_222, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[5]", txt_555, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[8]", txt_888, commandStringToControl);

        }
        #endregion
        #endregion

        #region 业务测试部分
        #region 62-01A关节校准测试
        /// <summary>
        /// Runs the joint calibration from a worker thread: it drives the motor, reads and writes
        /// deformation parameters, records one forward and one reverse turn, and writes the
        /// compensation DEFOFFMOTOR from the averages gathered.
        /// </summary>
        private void autoTest()
        {
            // The holding-voltage configuration is loaded and written before the calibration
            // configuration, so a repeated calibration does not start at a lowered voltage.
            XmlReader.GetXMLKV(Parameter.xmlPath, "恢复保持电压");//恢复保持电压，避免二次校准后电压降低
            m_MotionGeneralServices.writeCommand("A", false);

            XmlReader.GetXMLKV(Parameter.xmlPath, "关节校准");
            m_MotionGeneralServices.writeCommand("A", true);
            Thread.Sleep(5000);
            // After the 5 s settle the motion settings are uploaded into the text boxes, so that
            // the next check sees the drive's current DualLoopOn and GearRatio values.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
            Thread.Sleep(2000);
            // The abort flag is set inside the Dispatcher lambda and read after Invoke returns,
            // which works because Invoke waits for the lambda to finish.
            bool abort = false;
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.Clear();
                Parameter.autoSetOK = true;
                Parameter.tflag = "";
                Parameter.AVGList.Clear();
                Parameter.adjustNum = "";
                Parameter.tflag = "关节校准";
                // Calibration goes on only when full closed loop is off ("0") and a gear ratio was
                // read; the three parameters are then zeroed, so the measurement starts with no
                // offsets applied.
                if (TBOX_P1.Text == "0" && TBOX_P3.Text.Length > 0)
                {
                    Parameter.pNameTest = "MAPTYPE";
                    Parameter.pValueTest = "0";
                    m_MotionGeneralServices.WRParameter("A");
                    TXT_Gui.AppendText("写入指令：MAPTYPE=0\n");

                    Parameter.pNameTest = "GEARDEFOFF";
                    Parameter.pValueTest = "0";
                    m_MotionGeneralServices.WRParameter("A");
                    TXT_Gui.AppendText("写入指令：GEARDEFOFF=0\n");


                    Parameter.pNameTest = "DEFOFFMOTOR";
                    Parameter.pValueTest = "0";
                    m_MotionGeneralServices.WRParameter("A");
                    TXT_Gui.AppendText("写入指令：DEFOFFMOTOR=0\n");
                }
                else
                {
                    MessageBox.Show("请取消全闭环控制，再点击关节校准！");
                    abort = true;
                }
            }));
            // On abort btnTag[0] is cleared here, because the return skips the clear at the end of
            // the method.
            if (abort) { btnTag[0] = false; return; }
            Thread.Sleep(2000);
            // The logged text gives 131072 as one turn per second; the speed goes out as
            // "ASpeed=131072\r" before mode 0, MotorOn and Begin.
            Int32 test = 131072;
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add("ASpeed=" + test + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat("A");
            m_MotionGeneralServices.SetMotionMode("A", 0);
            m_MotionGeneralServices.MotorOn("A");
            Thread.Sleep(1000);
            m_MotionGeneralServices.Begin("A");
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("电机正转,速度1转/s(131072)\n");
                TXT_Gui.ScrollToEnd();
            }));
            Thread.Sleep(2000);
            // While the motor turns, GEARDEFORM and the related values are uploaded into TBOX_P2,
            // TBOX_P4, TBOX_P6 and TBOX_P7.
            RDParameterTest(out m_CommandsList);
            RSParameterTest(out m_CommandStringToControl);
            StartUploadingData();
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                TXT_Gui.ScrollToEnd();
            }));
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The GEARDEFORM value just read is written back as GEARDEFOFF, and then all four
                // values are uploaded again to check the result.
                Parameter.pNameTest = "GEARDEFOFF";
                Parameter.pValueTest = TBOX_P2.Text;
                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("写入指令：GEARDEFOFF=" + TBOX_P2.Text + "\n");
                TXT_Gui.ScrollToEnd();
            }));
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                RDParameterTest(out m_CommandsList);
                RSParameterTest(out m_CommandStringToControl);
                StartUploadingData();
            }));
            Thread.Sleep(2000);

            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                // When the absolute GEARDEFORM exceeds num the sequence stops; the motor is turned
                // off at the abort check after this Invoke, and nothing is written to the report
                // file.
                if (Math.Abs(Convert.ToInt32(TBOX_P2.Text)) > num)
                {
                    MessageBox.Show("GEARDEFORM值超出标准范围，请停止测试，联系研发确认！");
                    abort = true;
                    return;
                }
                File.AppendAllText(TxtPath, "GEARDEFORM  =  " + TBOX_P2.Text + "\r\n");

                // MAPTYPE is set to 100 and left there while the motor keeps turning for the time
                // computed below.
                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "100";
                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("写入指令：MAPTYPE=100\n");

                // With delayTime "5" the hold is (5 + 15) * 1000 = 20000 ms and the distance shown
                // is 20 * 131072 = 2621440 counts.
                TXT_Gui.AppendText("电机保持运动时长：" + ((int.Parse(Parameter.delayTime) + 15) * 1000) + "ms\n");
                TXT_Gui.AppendText("电机运动距离：" + ((int.Parse(Parameter.delayTime) + 15) * 131072) + "cnt\n");
                TXT_Gui.ScrollToEnd();
            }));
            if (abort) { m_MotionGeneralServices.MotorOff("A"); btnTag[0] = false; return; }
            // This sleep is the hold shown above; a delayTime that is not an integer makes
            // int.Parse throw.
            Thread.Sleep((int.Parse(Parameter.delayTime) + 15) * 1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;

                // After the hold, MAPTYPE goes back to 0 before the motor is turned off, and three
                // seconds later it is set to 10 for the recorded runs.
                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("写入指令：MAPTYPE=0\n");

                m_MotionGeneralServices.MotorOff("A");
                TXT_Gui.AppendText("电机停止，校准进行中，请勿操作！\n");
                TXT_Gui.ScrollToEnd();

            }));
            Thread.Sleep(3000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "10";
                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("写入指令：MAPTYPE=10\n");

            }));
            Thread.Sleep(2000);
            // The motor is started forward again at 131072 with the same command order as before.
            test = 131072;
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add("ASpeed=" + test + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat("A");
            m_MotionGeneralServices.SetMotionMode("A", 0);
            m_MotionGeneralServices.MotorOn("A");
            Thread.Sleep(1000);
            m_MotionGeneralServices.Begin("A");

            // Busy-waits in 5 ms steps until motionStat reads "1"; nothing else ends the wait.
            do
            {
                Thread.Sleep(5);
            } while (!(Parameter.motionStat == "1"));//判断电机是否停止

            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("负载端正转一圈并采集DeformMotor图形\n");
                TXT_Gui.AppendText("电机正转,速度1转/s(131072)\n");
                TXT_Gui.ScrollToEnd();
            }));
            Thread.Sleep(2000);
            // picName and ViewNum are set before AddTestitem, so the recording made for the
            // forward turn carries these values.
            Parameter.ViewNum[0] = 43;
            Parameter.picName = "关节校准正转采集DeformMotor";
            DataRecording.instance.AddTestitem(8, 9, 1, 3, 1, 3, 0, 0);
            Thread.Sleep(1000);
            // Waits in one-second steps until JointStat reaches 2 before it stops the motor; the
            // reverse run below waits for 3.
            while (true)
            {
                if (Parameter.JointStat == 2)
                {
                    break;
                }
                Thread.Sleep(1000);
            }

            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(5000);

            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("负载端反转一圈并采集DeformMotor图形\n");
                TXT_Gui.AppendText("电机反转,速度1转/s(-131072)\n");
                TXT_Gui.ScrollToEnd();
            }));
            // The reverse run is the forward run with the speed negated, -131072.
            test = -131072;
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add("ASpeed=" + test + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat("A");
            m_MotionGeneralServices.SetMotionMode("A", 0);
            m_MotionGeneralServices.MotorOn("A");
            Thread.Sleep(1000);
            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(1000);
            Parameter.picName = "关节校准反转采集DeformMotor";
            Parameter.ViewNum[0] = 43;
            DataRecording.instance.AddTestitem(8, 9, 1, 3, 1, 3, 0, 0);

            Thread.Sleep(1000);
            while (true)
            {
                if (Parameter.JointStat == 3)
                {
                    break;
                }
                Thread.Sleep(1000);
            }

            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(5000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                // AVGList must hold at least one value here, or First, Last and Average throw;
                // with 120 and -80 the backlash is |120 - (-80)| = 200.
                int abs = (int)(Math.Abs(Parameter.AVGList.First() - Parameter.AVGList.Last()));
                // The compensation is the negated, truncated mean of all collected averages; with
                // 120 and -80 the mean is 20, so DEFOFFMOTOR is written as -20.
                int adjust = -(int)(Parameter.AVGList.Average());
                TXT_Gui.AppendText("齿隙  = |" + Parameter.AVGList.First() + " - |" + Parameter.AVGList.Last() + "| = " + abs + "\n");

                Parameter.pNameTest = "DEFOFFMOTOR";
                Parameter.pValueTest = adjust + "";
                m_MotionGeneralServices.WRParameter("A");

                TXT_Gui.AppendText("写入补偿DEFOFFMOTOR=" + adjust + "\n");
                TXT_Gui.AppendText("参数保存成功\n");
                TXT_Gui.AppendText("结束\n");
                TXT_Gui.ScrollToEnd();


            }));
            // The picture is saved under the reverse-run name, and a failure here is shown in a
            // message box without stopping the sequence.
            try
            {
                Parameter.picName = "关节校准反转采集DeformMotor";
                ToSavePic();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            Thread.Sleep(2000);
            // The drive save runs on the UI thread with the same disable, progress and Save_Timer
            // steps as m_Save.
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_MotionGeneralServices.Save("A");
                this.IsEnabled = false;
                Prog.Visibility = Visibility.Visible;
                Save_Timer.Start();
            }));

            // The flag is cleared when the whole sequence reaches this line or stops on a failed
            // check. An exception earlier leaves it set.
            btnTag[0] = false;
        }

        /// <summary>
        /// Sets the torque text box directly, so callers must already be on the UI thread.
        /// </summary>
        public void Setvalue(string num)
        {
            Tbox_Torque1.Text = num;
        }
        #endregion

        #region 减速机齿隙测试
        /// <summary>
        /// Measures reducer backlash: one recorded forward turn and one recorded reverse turn, then
        /// the absolute difference of the first and last values in AVGList.
        /// </summary>
        private void autoTest2()
        {
            // The motor is stopped and AVGList emptied first, so only the averages from these two
            // runs feed the result.
            m_MotionGeneralServices.MotorOff("A");
            Parameter.AVGList.Clear();
            XmlReader.GetXMLKV(Parameter.xmlPath, "减速机齿隙测试");//速度修改
            m_MotionGeneralServices.writeCommand("A", true);
            Thread.Sleep(4000);
            Int32 test = 131072;
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add("ASpeed=" + test + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat("A");
            m_MotionGeneralServices.SetMotionMode("A", 0);//模式修改
            m_MotionGeneralServices.MotorOn("A");
            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(3000);

            Parameter.picName = "减速机齿隙测试-正转";
            Parameter.ViewNum[0] = 43;
            DataRecording.instance.AddTestitem(8, 9, 1, 3, 1, 3, 0, 0);
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("负载端正转一圈并采集DeformMotor图形\n");
                TXT_Gui.AppendText("电机正转，速度一转(131072)\n");
            }));
            // The forward run ends when GearStat reaches 2, the reverse run below when it returns
            // to 0; both wait in one-second steps.
            while (true)
            {
                if (Parameter.GearStat == 2)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(4000);

            test = -131072;
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add("ASpeed=" + test + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            m_MotionGeneralServices.GetMotionStat("A");
            m_MotionGeneralServices.SetMotionMode("A", 0);//模式修改
            m_MotionGeneralServices.MotorOn("A");
            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(2000);

            Parameter.picName = "减速机齿隙测试-反转";
            Parameter.ViewNum[0] = 43;
            DataRecording.instance.AddTestitem(8, 9, 1, 3, 1, 3, 0, 0);
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.AppendText("负载端反转一圈并采集DeformMotor图形\n");
                TXT_Gui.AppendText("电机反转，速度一转(-131072)\n");
            }));
            while (true)
            {
                if (Parameter.GearStat == 0)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(5000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                // With first 150 and last -60 the backlash is |150 - (-60)| = 210; that value is
                // logged, appended to TxtPath and kept in First_21.
                int abs = (int)(Math.Abs(Parameter.AVGList.First() - Parameter.AVGList.Last()));
                TXT_Gui.AppendText("齿隙  =|" + Parameter.AVGList.First() + "  -  " + Parameter.AVGList.Last() + "| = " + abs + "\n");
                File.AppendAllText(TxtPath, "齿隙  =  " + abs + "\r\n");
                // The result is posted as "Item21" only when ApiPageIsOpen is 1.
                if (Parameter.ApiPageIsOpen == 1)
                {
                    ApiPost.instance.FirstTest("Item21", abs+"");
                }
                Parameter.First_21 = abs;

                m_MotionGeneralServices.WRParameter("A");
                TXT_Gui.AppendText("结束\n");
                TXT_Gui.ScrollToEnd();


            }));

            
           btnTag[1] = false;
   
        }
        #endregion

        #region 模组正反转电流测试
        /// <summary>
        /// Runs the motor forward and then in reverse for ten seconds each, reads the current after
        /// each run, and reports how far the two readings are from cancelling out.
        /// </summary>
        private void autoTest3()
        {
            // Both readings start at 0, so a failed forward parse leaves Record1 at 0 in the sum
            // and in EndTest.
            int Record1 = 0;
            int Record2 = 0;
            bool reverseOk = true;
            this.Dispatcher.Invoke(new Action(() =>
            {
                TXT_Gui.Clear();

            }));
            // The message box blocks this Invoke, and so the worker thread, until the operator
            // confirms, and only then does the forward run start.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    MessageBox.Show("请固定模组，点击确认后开始正反转运动测试，测试过程中不要断电、不要关闭初测界面！");
                    TXT_Gui.AppendText("开始正向运动测试，速度5566，请勿进行其他操作！\r\n");
                    Int32 speed = Convert.ToInt32(5566);
                    ContinuousRelative(speed);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));

            Thread.Sleep(10000);//测试时间十秒
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    m_MotionGeneralServices.MotorOff("A");
                    TXT_Gui.AppendText("正向电流 = " + Parameter.currentG + " mA\r\n");
                    // Thousands separators are removed before parsing, so "1,234" becomes 1234; a
                    // reading that still does not parse is shown in a message box.
                    Record1 = Convert.ToInt32(Parameter.currentG.Replace(",", ""));
                    TXT_Gui.AppendText("\r\n");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));

            Thread.Sleep(3000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The sign of the speed text box is flipped, so "5566" becomes "-5566" and
                    // "-5566" becomes "5566".
                    if (txt_Speed.Text.Contains("-"))
                    {
                        txt_Speed.Text = txt_Speed.Text.Substring(1);
                    }
                    else
                    {
                        txt_Speed.Text = "-" + txt_Speed.Text;
                    }
                    TXT_Gui.AppendText("开始反向运动测试，速度-5566，请勿进行其他操作！\r\n");
                    Int32 speed = Convert.ToInt32("-5566");
                    ContinuousRelative(speed);
                }
                catch
                {
                }
            }));

            Thread.Sleep(10000);//测试时间十秒
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    m_MotionGeneralServices.MotorOff("A");
                    TXT_Gui.AppendText("反向电流 = " + Parameter.currentG + " mA\r\n");
                    // A failed reading here is shown and EndTest is then skipped.
                    Record2 = Convert.ToInt32(Parameter.currentG.Replace(",", ""));
                    TXT_Gui.AppendText("\r\n");
                }
                catch (Exception ex)
                {
                    reverseOk = false;
                    MessageBox.Show(ex.Message);
                }

            }));

            this.Dispatcher.Invoke(new Action(() =>
            {
                // The two currents are added rather than subtracted, so forward 350 and reverse
                // -340 give |350 + (-340)| = 10 mA.
                TXT_Gui.AppendText("相对电流误差 = " + Math.Abs(Record1 + Record2) + "mA\r\n");
                TXT_Gui.AppendText("\r\n");
                TXT_Gui.AppendText("测试结束");

                // EndTest runs only when the reverse reading parsed.
                if (reverseOk) EndTest(Record1, Record2);//正反向电流判断公式

                try
                {
                    // The whole log text is appended to the report file in a folder named after
                    // eRobSNo under reportPath; a failure is shown in a Windows Forms message box.
                    File.AppendAllText(reportPath + "\\" + Parameter.eRobSNo + "\\" + "测试报告.txt", TXT_Gui.Text);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }));
            btnTag[2] = false;
           
        }
        #endregion

        #region 开始记录
        /// <summary>
        /// Starts DataRecording on the UI thread, so it can be called from a worker thread.
        /// </summary>
        public void StartRecord()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                DataRecording.instance.StartRecord();
            }));
        }
        #endregion
        #region 轴四测试
        /// <summary>
        /// Measures transmission accuracy: after a DTime delay it loads the load-test
        /// configuration, runs a relative move in mode 1, and records until the drive and the
        /// oscilloscope both report done.
        /// </summary>
        void autoTest4()
        {
            // DTime is in seconds; 0 starts at once.
            Thread.Sleep(DTime*1000);//延迟测试
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The configuration comes from a fixed path under the program's base
                    // directory, so it does not depend on Parameter.xmlPath like the other tests
                    // do.
                    XmlReader.GetXMLKV(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\负载测试配置文件\\负载配置文件.xml"), "模组传动精度测试");
                    m_MotionGeneralServices.writeCommand("A", false);
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }));
            Thread.Sleep(500);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The relative target is set before mode 1 and MotorOn, and Begin is issued a
                    // second later from the worker thread.
                    m_MotionGeneralServices.SetRelTrgt("A", 524288);
                    m_MotionGeneralServices.SetMotionMode("A", 1);
                    m_MotionGeneralServices.MotorOn("A");
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }));
            Thread.Sleep(1000);
            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(6000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Parameter.picName = "传动精度";
                    Parameter.SampTime = "110";
                    Parameter.ViewNum[0] = 4;
                    DataRecording.instance.AddTestitem(9, 10, 1, 3, 1, 3, 0, 0);
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }));
            // The loop leaves only when MotorStat is "4" and Osci_data[3] is true at the same
            // poll; if either is false it sleeps another 500 ms.
            do
            {
                Thread.Sleep(500);
            } while (!(MotorStat == "4") || !Parameter.Osci_data[3]);
            // The oscilloscope flag is cleared before the motor is stopped, so the next run waits
            // for fresh data.
            Parameter.Osci_data[3] = false;
            m_MotionGeneralServices.MotorOff("A");

            btnTag[3] = false;
        }
        #endregion

        #endregion
    }
}
