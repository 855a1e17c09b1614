/*
 * Handles the selection and serial-number side of the test window. Each selector handler keeps the
 * text after the last colon of the chosen item and stores it in a field or in Parameter. It saves
 * the selected index to the XML file at xmlpath and, for most selectors, rebuilds the document
 * path through setDocumentPath. A step button click runs Comply_Test, which picks a step routine
 * by a keyword in the button label, adds a line to a per-serial report file on the desktop and
 * starts that routine, while buttonLock recolours and enables the numbered step buttons.
 * WriteSNToServer packs selector indices and version digits into hexadecimal-read numbers and
 * sends them as ACustomArray commands, and GetSNFormServer turns the numbers in txt_222, txt_555,
 * txt_111 and txt_888 back into readable type, serial and version strings. The step position and
 * serial number live in the file at xmlpath2, and the btnTag flags mark running long tests so that
 * a second click does not start them again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using LanleRia;
using PriveVel;
using BelviVo;
using Path = System.IO.Path;
using VelraZo;

namespace CyleZo
{
    public partial class PlanA : Window
    {

        #region "选择伺服驱动器单元的函数"

        private void DataRecording_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void WindowsMinimized(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void Select_Encoder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is "双读头" and index 1 "单读头"; each has its own list of test steps.
            m_encoder = Select_Encoder.SelectedIndex;
            buttonProperty(m_encoder);
            // Like the other selectors, the index rather than the item text is saved, so the
            // stored value depends on the order of the items in the combo box.
            XmlWriter.writeNodeValue(xmlpath, "初测界面//驱动器", Select_Encoder.SelectedIndex.ToString());
            // Any index other than 0 sets encoderMode, including -1 when the selection is cleared,
            // so only the first item leaves it false.
            Parameter.encoderMode = m_encoder != 0;
        }

        private void Select_user_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Select_User.SelectedItem.ToString();
            // For a ComboBoxItem, ToString gives the type name, a colon and the content, e.g.
            // "System.Windows.Controls.ComboBoxItem: A" gives "A"; with no colon, LastIndexOf
            // returns -1 and the whole string is kept.
            userText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            // setDocumentPath runs after userText is updated, so the path it builds already
            // includes the new choice.
            setDocumentPath();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//用户类别", Select_User.SelectedIndex.ToString());
        }

        private void Select_motor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Select_motor.SelectedItem.ToString();
            motorText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            // MotorType takes the control's Text, not the stripped motorText.
            Parameter.MotorType = Select_motor.Text;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//电机类型", Select_motor.SelectedIndex.ToString());
        }

        private void Select_axis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Select_axis.SelectedItem.ToString();
            // The axis choice is only stored and saved; unlike most selectors it does not call
            // setDocumentPath.
            axisText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            XmlWriter.writeNodeValue(xmlpath, "初测界面//轴号", Select_axis.SelectedIndex.ToString());
        }

        private void Select_model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Select_model.SelectedItem.ToString();
            modelText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            Parameter.m_Mode = modelText;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//关节型号", Select_model.SelectedIndex.ToString());
            // The warning check applies only to the models listed under ModelToCheckWarnInfo.
            IsModelToCheckWarnInfo(modelText, Type.Text);
            // The picture on m_AssistPage6 is refreshed only while its m_ONOFF is the empty
            // string.
            if (m_AssistPage6.m_ONOFF == "")
            {
                m_AssistPage6.showpic();
            }
        }

        private void Select_gearation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = Select_gearation.SelectedItem.ToString();
            gearationText = text.Substring(text.LastIndexOf(':') + 1).Trim();
            setDocumentPath();
            Parameter.m_Geration = gearationText;
            XmlWriter.writeNodeValue(xmlpath, "初测界面//减速比", Select_gearation.SelectedIndex.ToString());
        }

        private void txt_SNoChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the box shows this prompt on every such change and leaves eRobSNo and the
            // saved serial at their previous value.
            if (txt_SNo.Text.Length == 0)
            {
                MessageBox.Show("请输入关节序列号！", "提示");
                return;
            }
            Parameter.eRobSNo = txt_SNo.Text;
            // The serial goes to the file at xmlpath2, while the selector indices go to xmlpath.
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//序列号", txt_SNo.Text);
        }

        private void txt_TNoChanged(object sender, TextChangedEventArgs e)
        {
            // The type number is stored unchecked; CheckTypeNumVaildAndGet is applied only when
            // FwCheck or WriteSNToServer runs.
            m_eRobTNo = txt_TNo.Text;
        }

        /// <summary>
        /// A valid version number sets the six version digits that WriteSNToServer sends and that
        /// setDocumentPath uses to pick the configuration folder.
        /// </summary>
        private void txt_VNoChanged(object sender, TextChangedEventArgs e)
        {
            // The raw text is kept even when it does not parse, so m_eRobVNo can hold a version
            // that fails the check.
            m_eRobVNo = txt_VNo.Text;
            string digits = CheckVersionNumVaildAndGet(txt_VNo.Text);
            // On text that fails the check, the six version fields keep whatever they held before,
            // so a partly typed version never clears them.
            if (digits == null)
            {
                return;
            }
            // Digit i of the returned string goes to the i-th field: "041312" gives
            // mechanicalVerNV "0", driverVer "4", reducerVer "1", mechanicalVerV "3", motorHousing
            // "1" and motorVer "2".
            mechanicalVerNV = digits.Substring(0, 1);
            driverVer = digits.Substring(1, 1);
            reducerVer = digits.Substring(2, 1);
            mechanicalVerV = digits.Substring(3, 1);
            motorHousing = digits.Substring(4, 1);
            motorVer = digits.Substring(5, 1);
            setDocumentPath();
        }

        /// <summary>
        /// Checks a module type number of the form GetSNFormServer prints, for example
        /// "eRob70H80I-FS-18ET": the text itself, or null when it does not have that form.
        /// </summary>
        private string CheckTypeNumVaildAndGet(string typeNum)
        {
            // The pattern is anchored at both ends and case-sensitive, so extra characters, a
            // lower-case prefix or a missing part make the check fail; a match returns the input
            // unchanged.
            return System.Text.RegularExpressions.Regex.IsMatch(typeNum,
                "^eRob(70|80|90|110|142|170)([FH])(50|80|100|120|160)(I|T|BI|BT)-([FB])(S|M|HS|HM)-18([EC])([NT])$") ? typeNum : null;
        }

        /// <summary>
        /// Checks a module version number of the form GetSNFormServer prints, for example
        /// "MC2A.3A.4" or "MC2A.3A.4F", and returns its six digits in the order WriteSNToServer
        /// joins them (mechanicalVerNV, driverVer, reducerVer, mechanicalVerV, motorHousing,
        /// motorVer), "041312" for the first example; null when the text does not have that form.
        /// </summary>
        private string CheckVersionNumVaildAndGet(string versionNum)
        {
            // Groups 1, 3 and 5 are the digits of the three dot-separated parts, groups 2 and 4
            // are the letters after the first two digits, and group 6 is the optional trailing
            // letter.
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(versionNum,
                "^MC([0-9])([A-E])\\.([0-9])([ABCcDdEe])\\.([0-9])([A-F]?)$");
            if (!m.Success)
            {
                return null;
            }
            // The letters map back to the digits GetSNFormServer turns into them.
            return ("_ABCDEF".IndexOf(m.Groups[6].Value == "" ? "_" : m.Groups[6].Value)).ToString() + m.Groups[5].Value
                + ("_ABCcDdEe".IndexOf(m.Groups[4].Value)) + m.Groups[3].Value
                + ("_ABCDE".IndexOf(m.Groups[2].Value)) + m.Groups[1].Value;
        }

        private void Select_Mount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = Select_Mount.SelectedItem.ToString();
            MountType = item.Substring(item.LastIndexOf(':') + 1).Trim();
            
            // 正装 and 反装 become the codes Curr0 and Curr1; any other item text is used as it
            // stands.
            if (MountType == "正装")
            {
                MountType = "Curr0";
            }
            else if (MountType == "反装")
            {
                MountType = "Curr1";
            }

            setDocumentPath();

            Parameter.m_Encoder = MountType;

            XmlWriter.writeNodeValue(xmlpath, "初测界面//正反装", Select_Mount.SelectedIndex.ToString());

        }

        private void Select_encoderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = Select_encoderType.SelectedItem.ToString();
            encoderText = item.Substring(item.LastIndexOf(':') + 1).Trim();

            // 单圈 and 多圈 become "0" and "1" before they reach setDocumentPath and Parameter.yq;
            // other texts pass through unchanged.
            if (encoderText == "单圈")
            {
                encoderText = "0";
            }
            else if (encoderText == "多圈")
            {
                encoderText = "1";
            }

            setDocumentPath();

            Parameter.yq = encoderText;

            XmlWriter.writeNodeValue(xmlpath, "初测界面//单多圈", Select_encoderType.SelectedIndex.ToString());

        }

        private void Clean_M_Click(object sender, RoutedEventArgs e)
        {
            // The step limit and saved step are read again from xmlpath2 on every click, so steps
            // saved by btn_step1_Click and Comply_Test are seen here.
            int stepTOP = 0;
            string stepPath = "";
            if (Parameter.Versions == "Q")
            {
                // If the encoder combo shows neither text, stepTOP stays 0 and any saved step is
                // reset to 0 below.
                if (Select_Encoder.Text == "单读头")
                {
                    stepTOP = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//单读头步骤", stepPath));
                }
                else if (Select_Encoder.Text == "双读头")
                {
                    stepTOP = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//双读头步骤", stepPath));
                }
                m_operationSetp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//步骤", stepPath));

                // A saved step at or past the last one restarts the sequence at 0, both in memory
                // and in the file.
                if (m_operationSetp >= stepTOP)
                {
                    m_operationSetp = 0;
                    XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", "0");
                }
                // Clicks alternate on btnLockNum: from 0 the step buttons are released and it
                // becomes 1; from 1 they are locked again at the saved step and it returns to 0.
                if (btnLockNum == 0)
                {
                    buttonRelease();
                    btnLockNum += 1;
                    return;
                }
                else
                {
                    buttonLock(m_operationSetp);
                    btnLockNum = 0;
                }
            }
            else if (Parameter.Versions == "L")
            {
                // The load-test version takes its step count from 负载测试步骤 and its saved step from
                // the 负载界面 node.
                stepTOP = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//负载测试步骤", stepPath));

                m_operationSetp = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "负载界面//步骤", stepPath));

                if (m_operationSetp >= stepTOP)
                {
                    m_operationSetp = 0;
                    XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", "0");
                }

                if (btnLockNum == 0)
                {
                    buttonRelease();
                    btnLockNum += 1;
                    return;
                }
                else
                {
                    buttonLock(m_operationSetp);
                    btnLockNum = 0;
                }
            }
        }

        private void btn_step1_Click(object sender, RoutedEventArgs e)
        {
            // Comply_Test reads the step field, so it is set before the call.
            step = 1;
            // In the load-test version, when flagModelToCheck is set, CheckWarnInfo must pass or
            // the step does not start.
            if (Parameter.Versions == "L" && flagModelToCheck)
            {
                if (!CheckWarnInfo()) return;
            }

            buttonLock(step);
            // The step is saved before the test runs, so Clean_M_Click can later relock the
            // buttons at this step.
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step1.Content.ToString());

            // The temperature is checked only after the step has started, so an out-of-range value
            // warns but does not stop the test. Bounds are inclusive: with Minnum 10 and Maxnum
            // 40, both 10 and 40 pass.
            var startWd = Convert.ToInt32(txt_wd.Text);

            if (startWd < Minnum || startWd > Maxnum) //温度不在区间内
            {
                MessageBox.Show("温度异常！");
            }


        }
        private void FwMove(string num)
        {
            // Dispatcher.Invoke runs the append on the window's thread and waits for it, so test
            // threads can report progress here; e.g. FwMove("3") appends "第3次向前运动".
            this.Dispatcher.Invoke(
            new Action(() =>
            {
                try
                {
                    TXT_Gui.AppendText("第" + num + "次向前运动\n");
                }
                catch (Exception ex)
                {

                    MessageBox.Show(ex.Message);
                }
                               
            }));


        }

        private void BkMove(string num)
        {
            // Same pattern as FwMove for the backward move, e.g. BkMove("2") appends "第2次向后运动".
            this.Dispatcher.Invoke(
            new Action(() =>
            {
                try
                {
                    TXT_Gui.AppendText("第" + num + "次向后运动\n");
                }
                catch (Exception ex)
                {

                    MessageBox.Show(ex.Message);
                }

            }));

        }

        public void ShowText(string msg)
        {
            // Unlike FwMove and BkMove, this replaces the log instead of appending and does not go
            // through the Dispatcher, so it must be called on the window's thread.
            TXT_Gui.Clear();
            TXT_Gui.AppendText(msg + "\r\n");
            TXT_Gui.ScrollToEnd();
        }

        private void Comply_Test(string testitem)
        {
            // txt_guide is cleared for every step; TXT_Gui is cleared and titled with the step
            // name only in the load-test version.
            txt_guide.Clear();

            if (Parameter.Versions == "L")
            {
                TXT_Gui.Clear();
                TXT_Gui.AppendText(testitem + "\r\n");
                TXT_Gui.ScrollToEnd();
            }

            Parameter.forceOrder[2] = false;
            // The event is raised only when a handler is attached; the null check avoids invoking
            // an empty delegate.
            if (ResetGraphEvent != null) ResetGraphEvent(this, new FenreRelSimpleEventArgs());


            int stepTOP = 0;
            string stepPath = "";

            string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            string pathtype = "";
            if (Parameter.Versions == "Q")
            {
                pathtype = "初测数据";
            }
            else if (Parameter.Versions == "L")
            {
                pathtype = "负载测试采集数据";
            }
            // Path.Combine returns its second argument when that is rooted, so the base directory
            // is ignored and the folder is Desktop\<初测数据 or 负载测试采集数据>\yyyy\MM\dd\<serial>, created
            // when missing.
            string path1 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path + "\\" + pathtype + "\\" + DateTime.Now.ToString("yyyy") + "\\" + DateTime.Now.ToString("MM") + "\\" + DateTime.Now.ToString("dd") + "\\" + Parameter.eRobSNo);
            if (!Directory.Exists(path1))
            {
                Directory.CreateDirectory(path1);
            }
            // TxtPath keeps the report path for other methods; every step run adds one line to
            // this same file.
            string path2 = path1 + "\\" + "测试报告" + ".txt";
            TxtPath = path2;

            // The header with serial, start date and tester from COM_Body is written only when the
            // file is new, so steps rerun on the same day and serial append to one report.
            if (!File.Exists(path2))
            {
                System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
                using (StreamWriter sw = new StreamWriter(path2))
                {
                    sw.Write("当前模组信息 ：" + "\r\n" + "关节序列号:" + txt_SNo.Text + "\r\n" + "开始测试时间:" + DateTime.Now.ToString("yyyy/M/d") + "\r\n测试人: " + COM_Body.Text + "\r\n\r\n");
                }
            }

            // The step count depends on the encoder combo text in both versions.
            if (Select_Encoder.Text == "单读头")
            {
                stepTOP = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//单读头步骤", stepPath));
            }
            else if (Select_Encoder.Text == "双读头")
            {
                stepTOP = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//双读头步骤", stepPath));
            }

            // Once step reaches the step count, it wraps to 0 in memory and in xmlpath2, so the
            // next run starts from the beginning.
            if (step >= stepTOP)
            {
                step = 0;
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", "0");
            }
            if (Parameter.Versions == "Q")
            {
                tipsShow("步骤" + step.ToString()); //可作为步骤提示
            }

            // Branches are tested in order with Contains and the first match wins, so a label
            // holding two keywords runs only the earlier branch. A label matching no keyword does
            // nothing beyond the setup above.
            if (testitem.Contains("mosFet"))
            {
            }
            else if (testitem.Contains("配置参数确认"))
            {
                System.IO.File.AppendAllText(path2, "已进行固件参数核对\r\n");
                Fwide();
            }
            else if (testitem.Contains("固件版本"))
            {
                System.IO.File.AppendAllText(path2, "已进行固件版本核对\r\n");
                FwCheck();
            }
            else if (testitem.Contains("母线"))
            {
                System.IO.File.AppendAllText(path2, "已进行母线电压检查\r\n");
                Voltage();
            }
            else if (testitem.Contains("初始化参数"))
            {
                System.IO.File.AppendAllText(path2, "已写入初始化参数\r\n");
                InitParamt();
            }
            else if (testitem.Contains("外编码器"))
            {
                System.IO.File.AppendAllText(path2, "外编码器校准\r\n");
                OeCoder();
            }
            else if (testitem.Contains("内编码器"))
            {
                System.IO.File.AppendAllText(path2, "内编码器校准\r\n");
                IeCoder();
            }
            else if (testitem.Contains("跳零波形"))
            {
                System.IO.File.AppendAllText(path2, "已抓取三相电流跳零波形\r\n");
                Parameter.picName = "跳零三相电流";
                THC();
            }
            else if (testitem.Contains("电角度"))
            {
                System.IO.File.AppendAllText(path2, "设置电角度补偿值\r\n");
                Currd();
            }
            else if (testitem.Contains("600RPM"))
            {
                System.IO.File.AppendAllText(path2, "已进行600RPM电机电流功耗测试\r\n");
                Parameter.picName = "电流和功耗(600RPM)";
                SixbRPM();
            }
            else if (testitem.Contains("额定转速"))
            {
                System.IO.File.AppendAllText(path2, "已进行额定转速电机电流功耗测试\r\n");
                Parameter.picName = "电流和功耗(额定转速)";
                RatSpeed();
            }
            else if (testitem.Contains("60RPM"))
            {
                System.IO.File.AppendAllText(path2, "已进行60RPM刹车临界值测试\r\n");
                Parameter.picName = "60RPM刹车测试";
                SixsRPM();
            }
            else if (testitem.Contains("300RPM"))
            {
                System.IO.File.AppendAllText(path2, "已进行300RPM刹车临界值测试\r\n");
                Parameter.picName = "300RPM刹车测试";
                ThreebRPM();
            }
            else if (testitem.Contains("零点标定"))
            {
                System.IO.File.AppendAllText(path2, "零点标定\r\n");
                ZeroCalib();
            }
            else if (testitem.Contains("关节校准"))
            {
                // A running joint calibration (btnTag[0]) makes the click return silently before
                // anything is logged; btnTag[1] and btnTag[2] below work the same way.
                if (btnTag[0] == true) return;
                System.IO.File.AppendAllText(path2, "关节校准\r\n");
                Jointcalib();
            }
            else if (testitem.Contains("齿隙"))
            {
                if (btnTag[1] == true) return;
                System.IO.File.AppendAllText(path2, "齿隙测试\r\n");
                GearboxBackL();
            }
            else if (testitem.Contains("全闭环"))
            {
                System.IO.File.AppendAllText(path2, "全闭环\r\n");
                fullloop();
            }
            else if (testitem.Contains("正转"))
            {
                System.IO.File.AppendAllText(path2, "正转\r\n");
                FwTest();
            }
            else if (testitem.Contains("多圈功能测试"))
            {
                System.IO.File.AppendAllText(path2, "多圈功能\r\n");
                m_duoquan();
            }
            else if (testitem.Contains("设置出厂参数"))
            {
                System.IO.File.AppendAllText(path2, "已设置出厂参数\r\n");
                SetFactoryParameter();
            }
            else if (testitem.Contains("备份出厂参数"))
            {
                System.IO.File.AppendAllText(path2, "已备份出厂参数\r\n");
                Backupparameter();
            }
            else if (testitem.Contains("恢复出厂参数"))
            {
                System.IO.File.AppendAllText(path2, "已恢复出厂参数\r\n");
                flag = true;
                ResetFacpara();
            }
            else if (testitem.Contains("运动测试"))
            {
                if (btnTag[2] == true) return;
                System.IO.File.AppendAllText(path2, "运动测试\r\n");
                Runtest();
            }
            else if (testitem.Contains("写入模组型号信息"))
            {
                System.IO.File.AppendAllText(path2, "写入模组型号信息\r\n");
                WriteSNToServer();
            }
            else if (testitem.Contains("核对模组型号"))
            {
                System.IO.File.AppendAllText(path2, "核对模组型号\r\n");
                // StartUploadingData is called first, so GetSNFormServer, after its wait, reads
                // the module values from the text boxes.
                StartUploadingData();
                GetSNFormServer();
            }
            else if (testitem.Contains("保存"))
            {
                System.IO.File.AppendAllText(path2, "保存\r\n");
                m_Save();
            }
            else if (testitem.Contains("打开编码器"))
            {
            }
            else if (testitem.Contains("空载DeformMotor") || testitem.Contains("空载采集DeformMotor"))
            {
                // IsEnd is set for every DeformMotor run; only the report line is limited to the
                // initial-test version.
                IsEnd = true;
                if (Parameter.Versions == "Q")
                {
                    System.IO.File.AppendAllText(path2, "已进行空载DeformMotor采集\r\n");
                }

                // CleanVList runs before each data-collecting test here: DeformMotor, precision,
                // jitter and load.
                CleanVList();

                m_DeformMotor();
            }
            else if (testitem.Contains("参数核对"))
            {
                ParameterCheck();
            }
            else if (testitem.Contains("扭矩标定测试"))
            {
                OpenTorquePage();
            }
            else if (testitem.Contains("传动精度测试"))
            {
                Parameter.brake = true;
                Parameter.picName = "传动精度";
                // picName and brake are set even when a precision run is already in progress and
                // the click is refused.
                if (btnTag[3] == true)
                {
                    MessageBox.Show("测试正在进行中，请勿重复点击");
                    return;
                }
                // DTime is read from the delay box each time the test starts.
                DTime = Convert.ToInt32(tbox_DelayTime.Text);
                CleanVList();
                Precision();
            }
            else if (testitem.Contains("抖动测试"))
            {
                CleanVList();
                JitterTest();
            }
            else if (testitem.Contains("负载测试"))
            {
                // COM_Break index 0 runs autoTest6 and index 1 runs autoTest7, both on
                // fileThread6; with nothing selected the operator is asked to choose.
                if (COM_Break.SelectedIndex == 0)
                {
                    if (btnTag[5] == true)
                    {
                        MessageBox.Show("测试正在进行中，请勿重复点击");
                        return;
                    }
                    else
                    {
                        CleanVList();
                        // The flag is set on this thread before the worker starts, so a second
                        // click that arrives at once is already refused.
                        btnTag[5] = true;

                        fileThread6 = new Thread(new ThreadStart(autoTest6));
                        fileThread6.Start();
                    }
                }
                else if (COM_Break.SelectedIndex == 1)
                {
                    if (btnTag[5] == true)
                    {
                        MessageBox.Show("测试正在进行中，请勿重复点击");
                        return;
                    }
                    else
                    {
                        CleanVList();
                        btnTag[5] = true;
                        fileThread6 = new Thread(new ThreadStart(autoTest7));
                        fileThread6.Start();
                    }
                }
                else 
                {
                    MessageBox.Show("请选择有无刹车！");
                    return;
                }
               
            }
            else if (testitem.Contains("此步骤不存在"))
            {
                // btnTag[4] guards autoTest5 the same way btnTag[5] guards the load test.
                if (btnTag[4] == true)
                {
                    MessageBox.Show("测试正在进行中，请勿重复点击");
                    return;
                }
                btnTag[4] = true;
                fileThread5 = new Thread(new ThreadStart(autoTest5));
                fileThread5.Start();
            }

        }

        //获取服务器端保存的型号信息
        private void GetSNFormServer()
        {
            TXT_Gui.Clear();

            // The method writes TXT_Gui directly, so it runs on the window's thread, and this
            // sleep holds the window for two seconds.
            Thread.Sleep(2000); //等待服务器返回模组信息

            // Decoding needs both txt_222 and txt_555 to hold something other than empty, a single
            // space or "0"; otherwise TXT_Gui stays cleared and no picture is saved.
            if (txt_555.Text != "" && txt_555.Text != " " && txt_555.Text != "0"
                && txt_222.Text != "" && txt_222.Text != " " && txt_222.Text != "0")
            {
                int vet1_temp = Convert.ToInt32(txt_222.Text);
                // txt_222 is read as decimal and written as five upper-case hex digits, e.g. 69921
                // becomes "11121"; digit 0 gives the size and digit 1 the ratio.
                string vet1 = vet1_temp.ToString("X5");

                int vet2_temp = Convert.ToInt32(txt_555.Text);
                // txt_555 gives seven hex digits, e.g. 18944289 becomes "1211121".
                string vet2 = vet2_temp.ToString("X7");

                string vet4 = ""; string vet5 = ""; string vet6 = ""; string vet7 = ""; string vet8 = ""; string vet9 = ""; string vet10 = ""; string vet11 = ""; string vet12 = "";

                // Size digit: 1 to 6 give 70 to 170, and 7 and 8 also give 70; any other digit
                // leaves the part empty.
                switch (vet1.Substring(0, 1))
                {
                    case "1":
                        vet4 = "70";
                        break;
                    case "2":
                        vet4 = "80";
                        break;
                    case "3":
                        vet4 = "90";
                        break;
                    case "4":
                        vet4 = "110";
                        break;
                    case "5":
                        vet4 = "142";
                        break;
                    case "6":
                        vet4 = "170";
                        break;
                    case "7":
                        vet4 = "70";
                        break;
                    case "8":
                        vet4 = "70";
                        break;

                }

                // The vet2 digits are read out of order: digit 1 gives F/H, digit 0 gives
                // I/T/BI/BT, digit 2 gives F/B, digit 6 gives S/M/HS/HM, and digits 4 and 5 give
                // the last two letters.
                switch (vet2.Substring(1, 1))
                {
                    case "1":
                        vet5 = "F";
                        break;
                    case "2":
                        vet5 = "H";
                        break;

                }

                switch (vet1.Substring(1, 1))
                {
                    case "1":
                        vet6 = "50";
                        break;
                    case "2":
                        vet6 = "80";
                        break;
                    case "3":
                        vet6 = "100";
                        break;
                    case "4":
                        vet6 = "120";
                        break;
                    case "5":
                        vet6 = "160";
                        break;

                }

                switch (vet2.Substring(0, 1))
                {
                    case "1":
                        vet7 = "I";
                        break;
                    case "2":
                        vet7 = "T";
                        break;
                    case "3":
                        vet7 = "BI";
                        break;
                    case "4":
                        vet7 = "BT";
                        break;
                }

                switch (vet2.Substring(2, 1))
                {
                    case "1":
                        vet8 = "F";
                        break;
                    case "2":
                        vet8 = "B";
                        break;

                }

                switch (vet2.Substring(6, 1))
                {
                    case "1":
                        vet9 = "S";
                        break;
                    case "2":
                        vet9 = "M";
                        break;
                    case "3":
                        vet9 = "HS";
                        break;
                    case "4":
                        vet9 = "HM";
                        break;
                }

                // Only a 1 in digit 3 of vet2 yields the "18" part; anything else drops it.
                if (vet2.Substring(3, 1) == "1")
                {
                    vet10 = "18";
                }
                switch (vet2.Substring(4, 1))
                {
                    case "1":
                        vet11 = "E";
                        break;
                    case "2":
                        vet11 = "C";
                        break;

                }

                switch (vet2.Substring(5, 1))
                {
                    case "1":
                        vet12 = "N";
                        break;
                    case "2":
                        vet12 = "T";
                        break;

                }

                // A vet1 starting "12" with vet2 "1211121" gives "eRob70H80I-FS-18ET", the form
                // CheckTypeNumVaildAndGet accepts; unmatched digits simply leave their part out.
                string vety = "eRob" + vet4 + vet5 + vet6 + vet7 + "-" + vet8 + vet9 + "-" + vet10 + vet11 + vet12;
                TXT_Gui.AppendText("\r\n请核对当前模组型号是否为 ： \r\n" + vety + "\r\n");

                string xuliehao = "";
                string vet26 = "";
                string vet24 = "";
                string vet21 = "";
                vet1_temp = Convert.ToInt32(txt_222.Text);
                string vet30 = vet1_temp.ToString("X5");
                // A 0 in hex digit 2 selects the short serial: three size digits plus the padded
                // txt_111. Any other digit selects the eRob form, with I/T/BI/BT from that digit
                // and A/B from digit 4. "11121" gives "eRob070I1A" followed by the padded number.
                if (vet30.Substring(2, 1) == "0")
                {
                    switch (vet30.Substring(0, 1))
                    {
                        case "1":
                            xuliehao = "070";
                            break;
                        case "2":
                            xuliehao = "080";
                            break;
                        case "3":
                            xuliehao = "090";
                            break;
                        case "4":
                            xuliehao = "110";
                            break;
                        case "5":
                            xuliehao = "142";
                            break;
                        case "6":
                            xuliehao = "170";
                            break;
                        case "7":
                            xuliehao = "070";
                            break;
                        case "8":
                            xuliehao = "070";
                            break;

                    }
                    vet21 = txt_111.Text;
                    // txt_111 is left-padded with zeros to eight characters, e.g. "1234" becomes
                    // "00001234"; longer text is kept whole.
                    while (vet21.Length < 8)
                    {
                        vet21 = '0' + vet21;
                    }
                    TXT_Gui.AppendText("\r\n请核对当前模组序列号是否为 ： \r\n" + xuliehao + vet21 + "\r\n");
                }
                else
                {
                    switch (vet30.Substring(0, 1))
                    {
                        case "1":
                            xuliehao = "070";
                            break;
                        case "2":
                            xuliehao = "80";
                            break;
                        case "3":
                            xuliehao = "90";
                            break;
                        case "4":
                            xuliehao = "110";
                            break;
                        case "5":
                            xuliehao = "142";
                            break;
                        case "6":
                            xuliehao = "170";
                            break;
                        case "7":
                            xuliehao = "070";
                            break;
                        case "8":
                            xuliehao = "070";
                            break;

                    }
                    switch (vet30.Substring(2, 1))
                    {
                        case "1":
                            vet26 = "I";
                            break;
                        case "2":
                            vet26 = "T";
                            break;
                        case "3":
                            vet26 = "BI";
                            break;
                        case "4":
                            vet26 = "BT";
                            break;
                    }
                    switch (vet30.Substring(4, 1))
                    {
                        case "1":
                            vet24 = "A";
                            break;
                        case "2":
                            vet24 = "B";
                            break;

                    }

                    vet21 = txt_111.Text;
                    while (vet21.Length < 8)
                    {
                        vet21 = '0' + vet21;
                    }
                    TXT_Gui.AppendText("\r\n请核对当前模组序列号是否为 ： \r\neRob" + xuliehao + vet26 + "1" + vet24 + vet21 + "\r\n");
                }

                // The version line is added only when txt_888 holds something other than empty, a
                // single space or "0".
                if (txt_888.Text != "" && txt_888.Text != " " && txt_888.Text != "0")
                {
                    vet1_temp = Convert.ToInt32(txt_888.Text);
                    // The six hex digits are reversed before decoding, e.g. 267026 gives "041312"
                    // and then "213140". Even positions are shown as digits and odd positions map
                    // to letters.
                    string vet33 = vet1_temp.ToString("X6");
                    string rev = null;

                    for (int i = vet33.Length - 1; i >= 0; i--)
                    {
                        rev += vet33[i];
                    }

                    string ban1 = "";
                    switch (rev.Substring(1, 1))
                    {
                        case "1":
                            ban1 = "A";
                            break;
                        case "2":
                            ban1 = "B";
                            break;
                        case "3":
                            ban1 = "C";
                            break;
                        case "4":
                            ban1 = "D";
                            break;
                        case "5":
                            ban1 = "E";
                            break;

                    }

                    string ban2 = "";
                    switch (rev.Substring(3, 1))
                    {
                        case "1":
                            ban2 = "A";
                            break;
                        case "2":
                            ban2 = "B";
                            break;
                        case "3":
                            ban2 = "C";
                            break;
                        case "4":
                            ban2 = "c";
                            break;
                        case "5":
                            ban2 = "D";
                            break;
                        case "6":
                            ban2 = "d";
                            break;
                        case "7":
                            ban2 = "E";
                            break;
                        case "8":
                            ban2 = "e";
                            break;
                    }

                    string ban3 = "";
                    switch (rev.Substring(5, 1))
                    {
                        case "0":
                            ban3 = "";
                            break;
                        case "1":
                            ban3 = "A";
                            break;
                        case "2":
                            ban3 = "B";
                            break;
                        case "3":
                            ban3 = "C";
                            break;
                        case "4":
                            ban3 = "D";
                            break;
                        case "5":
                            ban3 = "E";
                            break;
                        case "6":
                            ban3 = "F";
                            break;

                    }

                    // "213140" builds "2A.3A.4", shown as "MC2A.3A.4"; a 0 in the last position
                    // adds no letter. This is the inverse of CheckVersionNumVaildAndGet.
                    string banben = rev.Substring(0, 1) + ban1 + "." + rev.Substring(2, 1) + ban2 + "." + rev.Substring(4, 1) + ban3;
                    TXT_Gui.AppendText("\r\n请核对当前模组版本号是否为 ： \r\nMC" + banben + "\r\n");
                }
                try
                {
                    // An exception from ToSavePic is shown in a message box instead of leaving the
                    // method.
                    Parameter.picName = "核对模组型号";
                    ToSavePic();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

            }
        }

        //写模组信息到服务器
        private void WriteSNToServer()
        {
             // The serial needs at least eight characters because its last eight are sent below.
             // The type number must pass CheckTypeNumVaildAndGet, and the version may be empty but
             // must pass its check when given.
             if(txt_SNo.Text == "" || txt_SNo.Text.Length < 8 || ( txt_TNo.Text == "" || CheckTypeNumVaildAndGet(txt_TNo.Text) == null) || ( txt_VNo.Text != "" && CheckVersionNumVaildAndGet(txt_VNo.Text) == null))
            {
                MessageBox.Show("模组序列号或模组型号格式不正确", "提示");
                return;
            }
            string D1;
            string D2;
            string D3;

            string step = "";

            // The joint, reducer, motor and single/multi-turn indices come from the values the
            // selector handlers saved to xmlpath, and the install type from xmlpath2, not from the
            // controls.
            int joiNnum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//关节型号", step));
            int reducerNum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//减速比", step));
            int setUpNum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "出厂信息//安装类型", step));
            int motorTypeNum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//电机类型", step));
            int yqNum = Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "初测界面//单多圈", step));
            // Serials containing EROB in any case put the install type into the third digit; other
            // serials put 0 there, the value GetSNFormServer reads as the short serial form.
            if (txt_SNo.Text.ToUpper().Contains("EROB"))
            {
                // Each index is shifted so a first item becomes 1 (2 for the motor type), and the
                // digits are joined; indices 0, 0, 0, 0 give "11121". An index of 9 or more (8 for
                // the motor) adds a second character and shifts every later digit.
                D1 = (joiNnum + 1).ToString() + (reducerNum + 1).ToString() + (setUpNum + 1).ToString() + (motorTypeNum + 2).ToString() + "1";
            }
            else
            {
                D1 = (joiNnum + 1).ToString() + (reducerNum + 1).ToString() + "0" + (motorTypeNum + 2).ToString() + "1";
            }
            // D2 packs the single/multi-turn, mount and user indices the same way, e.g. 1, 0, 0
            // gives "211". The mount and user indices are read from the controls here, not from
            // XML.
            D2 = (yqNum + 1).ToString() + (Select_Mount.SelectedIndex + 1).ToString() + (Select_User.SelectedIndex + 1).ToString();
            // D3 joins the six version digits set by txt_VNoChanged; with an empty version box
            // they are whatever those fields last held.
            D3 = mechanicalVerNV + driverVer + reducerVer + mechanicalVerV + motorHousing + motorVer;


            // The digit strings are read as hexadecimal, not decimal: "11121" becomes 69921, "211"
            // becomes 529 and "041312" becomes 267026.
            int D4 = Convert.ToInt32(D1, 16);
            int D6 = Convert.ToInt32(D2, 16);
            int D7 = Convert.ToInt32(D3, 16);
            // The last eight serial characters are sent as text, unparsed; a serial shorter than
            // eight is rejected above.
            string D5 = txt_SNo.Text.Substring(txt_SNo.Text.Length - 8, 8);


            m_CommandListSender = new CommandListSender();

            // A fresh list is built on each call, so messages from an earlier call are not carried
            // into this batch.
            m_MessagesList = new List<string>();
            // Each command is text ending in a carriage return; they go out as one list in the
            // order [2], [4], [1], [8].
            m_MessagesList.Add("ACustomArray[2]=" + D4.ToString() + "\r");
            m_MessagesList.Add("ACustomArray[4]=" + D6.ToString() + "\r");
            m_MessagesList.Add("ACustomArray[1]=" + D5 + "\r");
            m_MessagesList.Add("ACustomArray[8]=" + D7.ToString() + "\r");
            m_CommandListSender.Send(m_MessagesList, true);

            // The device-info window opens only in its "first" or "close" state. In "close", a new
            // one is made through RetrieveData and OnBtnSave is attached to that new instance. In
            // any other state the commands are still sent but no window opens.
            if (m_WriteDeveiceInfo.m_ONOFF == "first")
            {
                m_WriteDeveiceInfo.BtnApplyClicked += OnBtnSave;
                m_WriteDeveiceInfo.Show();
                m_WriteDeveiceInfo.Activate();
            }
            else if (m_WriteDeveiceInfo.m_ONOFF == "close")
            {
                RetrieveData.CloseWrite();
                m_WriteDeveiceInfo = RetrieveData.OpenWrite();
                m_WriteDeveiceInfo.BtnApplyClicked += OnBtnSave;
                m_WriteDeveiceInfo.Show();
            }

        }

        private void FwCheck()
        {
            // These are the same format checks as WriteSNToServer, except the serial is not
            // checked here.
            if (CheckTypeNumVaildAndGet(txt_TNo.Text) == null || (txt_VNo.Text.Length > 0 && CheckVersionNumVaildAndGet(txt_VNo.Text) == null))
            {
                MessageBox.Show("模组型号或模组版本号格式不正确，请检查！", "提示");
                return;
            }


            // tbox_1 is rebuilt from the six error-bit lists, in order, on each call, so it shows
            // only the current entries.
            this.tbox_1.Clear();
            for (var i = 0; i < Parameter.errorBitList1.Count; i++)
            {
                this.tbox_1.AppendText(Parameter.errorBitList1[i]);
            }
            for (var i = 0; i < Parameter.errorBitList2.Count; i++)
            {
                this.tbox_1.AppendText(Parameter.errorBitList2[i]);
            }
            for (var i = 0; i < Parameter.errorBitList3.Count; i++)
            {
                this.tbox_1.AppendText(Parameter.errorBitList3[i]);
            }
            for (var i = 0; i < Parameter.errorBitList4.Count; i++)
            {
                this.tbox_1.AppendText(Parameter.errorBitList4[i]);
            }
            for (var i = 0; i < Parameter.errorBitList5.Count; i++)
            {
                this.tbox_1.AppendText(Parameter.errorBitList5[i]);
            }
            for (var i = 0; i < Parameter.errorBitList6.Count; i++)
            {
                this.tbox_1.AppendText(Parameter.errorBitList6[i]);
            }

            if (string.IsNullOrEmpty(this.tbox_1.Text))
            {
                this.tbox_1.AppendText("无报错");
            }

            // An error text containing 4001 stops the check after its message, so the
            // firmware-family prompts below are skipped.
            if (this.tbox_1.Text.Contains("4001"))
            {
                MessageBox.Show("固件版本错误，当前固件版本为EtherCAT，应烧入固件版本为CANopen");
                return;
            }
            

            //E0000163 MNO:B,C,D,E 增加EtherCAT、CANopen判断
            if (Parameter.versionArray[1].Length < 2)
            {
                // A second version entry shorter than two characters also skips the
                // firmware-family prompts.
                return;
            }
            // The last character of versionArray[1] picks the prompt: "1" for CANopen, "0" for
            // EtherCAT; any other character shows nothing.
            if (Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1, 1) == "1")
            {
                MessageBox.Show("检测到当前模组固件为CANopen版本，请检查模组上方是否有EtherCAT网口\r\n\r\n1、有EtherCAT网口：该模组固件可能烧写错误，请查看表单确认该模组固件版本，如表单记录该模组固件版本为EtherCAT，则该模组烧写固件错误，请贴上标签，停止测试。\r\n\r\n2、没有EtherCAT网口：该模组固件版本烧写无误。");
                return;
            }
            else
            {
                if (Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1, 1) == "0")
                {
                    MessageBox.Show("检测到当前模组固件为EtherCAT版本，请检查模组上方是否有EtherCAT网口\r\n\r\n1、有EtherCAT网口：请查看表单该模组是否为EtherCAT版本，如表单记录固件版本为CANopen版本，则该模组固件版本烧写错误，请贴上标签，停止测试。\r\n\r\n2、没有EtherCAT网口：该模组固件版本烧写错误。");
                }
            }
           

        }

        private void Precision()
        {
            // btnTag[3] is set on the calling thread before the worker starts; Comply_Test checks
            // it to refuse a second run.
            btnTag[3] = true;
            fileThread4 = new Thread(new ThreadStart(autoTest4));
            fileThread4.Start();
        }

        private void ParameterCheck()
        {

            // m_ONOFF is compared case-sensitively. "Close" recreates the view through
            // RetrieveData, "first" shows the existing one, and any other state brings it to the
            // front.
            if (m_ParametersView.m_ONOFF == "Close")
            {
                m_ParametersView = RetrieveData.OpenView();
                m_ParametersView.Show();
            }
            else if (m_ParametersView.m_ONOFF == "first") //只活着，没显示
            {
                m_ParametersView.Show();
            }
            else
            {
                //只要界面没关闭，每次点击时仅将原界面切换到最前
                m_ParametersView.Actfun();
            }

        }

        private void JitterTest()
        {
            // These are the same three states as ParameterCheck, except an already shown page is
            // hidden and shown again.
            if (m_AssistPage7.m_ONOFF == "Close")
            {
                m_AssistPage7 = RetrieveData.GetAssistPage7();
                m_AssistPage7.Show();
            }
            else if (m_AssistPage7.m_ONOFF == "first") //只活着，没显示
            {
                m_AssistPage7.Show();
            }
            else
            {
                m_AssistPage7.Hide();
                m_AssistPage7.Show();

            }
        }

        private void m_DeformMotor()
        {

            // The work runs as a thread-pool task, so the three-second wait does not hold the
            // window.
            Task.Factory.StartNew(() =>
            {
                // The step field is read when the task runs, e.g. step 7 gives "空载DeformMotor采集7".
                Parameter.picName = "空载DeformMotor采集" + step;
                ContinuousRelative(5566);

                Thread.Sleep(3000);
                Parameter.ViewNum[0] = 43;
                OscilloscopeLibrary.DataRecording.instance.AddTestitem(9, 8, 1, 3, 1, 3, 0, 0);

            });
        }
        private void buttonLock(int setpNum)
        {

            // The step count is read again from xmlpath2 for the active version; when Versions is
            // neither Q nor L it stays 0.
            int stepTOP = 0;
            string stepPath = "";
            if (Parameter.Versions == "Q")
            {
                if (Select_Encoder.Text == "单读头")
                {
                    stepTOP = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//单读头步骤", stepPath));
                }
                else if (Select_Encoder.Text == "双读头")
                {
                    stepTOP = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//双读头步骤", stepPath));
                }
            }
            if (Parameter.Versions == "L")
            {
                stepTOP = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, "初测界面//负载测试步骤", stepPath));
            }



            // Reaching the last step exactly is treated as step 0, which locks every button except
            // btn_step1 so the sequence starts over.
            if (setpNum == stepTOP)
            {
                setpNum = 0;
            }

            // Buttons are looked up in hst1 by the keys btn1 to btnN, where N is hst1.Count, so
            // every key in that range must exist and hold a Button.
            for (int N = 1; N <= hst1.Count; N++)
            {
                // At step 0 every button is grayed and disabled, and btn_step1 is enabled again on
                // each pass, so it stays usable even if it is one of them.
                if (setpNum == 0)
                {
                    Button btn1 = (Button)hst1["btn" + N.ToString()];
                    btn1.Background = Brushes.LightGray;
                    btn1.IsEnabled = false;
                    btn_step1.IsEnabled = true;
                }
                else if (N < setpNum + 1)
                {
                    // For step s, buttons 1 to s turn green, button s+1 is enabled as the next
                    // step and the rest are disabled. With s = 3 and eight buttons, btn1 to btn3
                    // are green, btn4 is enabled and btn5 to btn8 are disabled. Green buttons keep
                    // their enabled state.
                    Button btn1 = (Button)hst1["btn" + N.ToString()];
                    btn1.Background = Brushes.Green;//编程指定按钮的颜色
                }
                else if (N < setpNum + 2)
                {
                    Button btn1 = (Button)hst1["btn" + N.ToString()];
                    btn1.IsEnabled = true;

                }
                else
                {
                    Button btn1 = (Button)hst1["btn" + N.ToString()];
                    btn1.IsEnabled = false;
                }
            }


        }

        #endregion
    }
}
