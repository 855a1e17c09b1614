/*
 * Starts and runs the brake critical value test for one module, and keeps the motor, model and
 * reduction dropdown choices in the config file. The click handler first checks the parameter
 * boxes and may rebuild the serial number in txt_sNo from txt_12 and txt_13. It then works out
 * User, DeviceType, Reduction and eRobType, and uses them to find a TestFile.xml. From that file
 * it builds a descending list of voltages in LanleRia.Parameter.AtestList and starts a worker
 * thread. A chain of one-shot timers then runs the test in order: WaitCommand_11, 1015, 2000
 * (repeated for each entry), 2001 (polling), 2002 and 2003. That last step restores the parameters
 * and turns the buttons back on. The steps share state through the static LanleRia.Parameter
 * fields and this window's fields, such as s_path, User, DeviceType, Reduction and eRobType.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace CyleZo
{
    /// <summary>
    /// FixPage.xaml 的交互逻辑
    /// </summary>
    public partial class FixPage : Window
    {
        /// <summary>
        /// 参数确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_E_Click(object sender, RoutedEventArgs e)
        {
            #region 参数确认
            // txt_12 and txt_13 are rejected only when empty, and the other boxes when empty or a
            // single space. Any other text passes, and later Convert.ToInt32 calls on txt_13 throw
            // if it is not a plain integer.
            if (txt_12.Text == "" || txt_13.Text == "" || txt_100.Text == "" || txt_100.Text == " " ||
                    txt_101.Text == "" || txt_101.Text == " " || txt_102.Text == "" || txt_102.Text == " " ||
                    txt_103.Text == "" || txt_103.Text == " " || txt_104.Text == "" || txt_104.Text == " " ||
                    txt_105.Text == "" || txt_105.Text == " " || txt_106.Text == "" || txt_106.Text == " " ||
                    txt_107.Text == "" || txt_107.Text == " ")
            {
                // comboboxStyle false picks the Chinese text and true picks English. The same
                // switch chooses the language of every message and guide line below.
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    MessageBox.Show("参数核对中，请稍后再进行点击");
                }
                else
                {
                    MessageBox.Show("Parameter checking, please click again later");
                }

            }
            else
            {
                // Version "C" only: a blank serial (both boxes "0") is reported in the guide.
                // Otherwise the hex digits of txt_13 are split out the same way as in the branch
                // below.
                if (LanleRia.Parameter.Versions == "C")
                {

                    if (txt_12.Text == "0" && txt_13.Text == "0")
                    {
                        txt_Guide.AppendText("未检测到模组序列号");
                    }
                    else
                    {
                        int i_88 = Convert.ToInt32(txt_13.Text);
                        // X5 gives five upper-case hex digits with leading zeros. For example
                        // 74512 becomes "12310", so GetDeviceType gets "1", "3", "1" and "0". The
                        // digit at index 1 is skipped.
                        string s_88 = i_88.ToString("X5");
                        string s1 = txt_12.Text;
                        // Left-pads the serial to eight digits and sleeps 10 ms for each digit
                        // added, on the UI thread. For example "1234" becomes "00001234" after
                        // about 40 ms.
                        while (s1.Length < 8)
                        {
                            s1 = "0" + s1;
                            Thread.Sleep(10);
                        }
                        GetDeviceType(s_88.Substring(0, 1), s_88.Substring(2, 1), s_88.Substring(3, 1), s_88.Substring(4, 1), out string eRobeType, out string eRobeModule, out string Reduce, out string ee);
                    }
                }

                // A zero in either box means the device gave no usable serial, so the existing
                // text in txt_sNo is parsed instead.
                if (txt_12.Text == "0" || txt_13.Text == "0")
                {
                    // The text must start with "EROB" in any case, be at least 11 characters long,
                    // and contain one of 1A, 2A, 3A, 1B, 2B or 3B.
                    if (txt_sNo.Text != "" &&
    txt_sNo.Text != " "
    && txt_sNo.Text.ToUpper().StartsWith("EROB") && txt_sNo.Text.Length >= 11
    && (txt_sNo.Text.ToUpper().Contains("1A")|| txt_sNo.Text.ToUpper().Contains("2A")|| txt_sNo.Text.ToUpper().Contains("3A")|| txt_sNo.Text.ToUpper().Contains("1B")
    || txt_sNo.Text.ToUpper().Contains("2B")|| txt_sNo.Text.ToUpper().Contains("3B")))
                    {
                        string gd_t = "";
                        string t1 = "";
                        string t2 = "";
                        string t3 = "";
                        // The character after "eRob" decides the width of the size field. For
                        // "eRob110I1A…" it is '1', so gd_t is "110" and t1..t3 are 'I', '1', 'A'.
                        // A leading 7, 8 or 9 takes two characters. Any other digit leaves all
                        // four strings empty.
                        if (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1" || txt_sNo.Text.Substring(4, 1) == "2")
                        {
                            gd_t = txt_sNo.Text.Substring(4, 3);
                            t1 = txt_sNo.Text.Substring(7, 1);
                            t2 = txt_sNo.Text.Substring(8, 1);
                            t3 = txt_sNo.Text.Substring(9, 1);
                        }
                        else if (txt_sNo.Text.Substring(4, 1) == "7" || txt_sNo.Text.Substring(4, 1) == "8" || txt_sNo.Text.Substring(4, 1) == "9")
                        {
                            gd_t = txt_sNo.Text.Substring(4, 2);
                            t1 = txt_sNo.Text.Substring(6, 1);
                            t2 = txt_sNo.Text.Substring(7, 1);
                            t3 = txt_sNo.Text.Substring(8, 1);
                        }
                        GetDeviceType2(gd_t, t1, t2, t3, out string g1, out string g2, out string g3, out string g4, out string g5);

                        // The five parts are joined and parsed as base 16. Convert.ToInt32 throws
                        // a FormatException if the joined text is not valid hex.
                        int i7 = Convert.ToInt32(g1 + g2 + g3 + g4 + g5, 16);
                        Readfun();
                    }


                }

                else if (Convert.ToInt32(txt_13.Text) > 69904)
                {
                    int i_8 = Convert.ToInt32(txt_13.Text);
                    string s_8 = i_8.ToString("X5");
                    // The same digit split as above: positions 0, 2, 3 and 4 of the five-digit hex
                    // string.
                    GetDeviceType(s_8.Substring(0, 1), s_8.Substring(2, 1), s_8.Substring(3, 1), s_8.Substring(4, 1), out string eRobeType, out string eRobeModule, out string Reduce, out string ee);
                    string temp = txt_12.Text;
                    while (temp.Length < 8)
                    {
                        temp = "0" + temp;
                        Thread.Sleep(10);
                    }

                    // When all four decoded parts are non-empty, the serial takes the "eRob" form.
                    // Otherwise the fallback below uses only the size digit.
                    if (eRobeType != "" && eRobeModule != "" && Reduce != "" && ee != "")
                    {
                        string type = "";
                        if (eRobeType == "70F" || eRobeType == "70S")
                        {
                            type = "070";
                        }
                        else
                        {
                            type = eRobeType;
                        }
                        string model = "";
                        if (eRobeModule != "I" && eRobeModule != "T")
                        {
                            model = "I";
                        }
                        else
                        {
                            model = eRobeModule;
                        }
                        string reType = "";
                        if (Reduce == "2" || Reduce == "3")
                        {
                            reType = "1";
                        }
                        else
                        {
                            reType = Reduce;
                        }
                        // For example type "110", module "T", reduce "2", ee "A" and txt_12 "1234"
                        // give "eRob110T1A00001234".
                        txt_sNo.Text = "eRob" + type + model + reType + ee + temp;
                    }

                    else
                    {
                        string bom = "";
                        string s_8_ = s_8.Substring(0, 1);
                        // Maps the first hex digit to a size prefix. Digits 7 and 8 share "070"
                        // with 1. A digit outside 1..8 leaves bom empty, so the serial is only the
                        // padded number.
                        switch (s_8_)
                        {
                            case "1": bom = "070"; break;
                            case "2": bom = "080"; break;
                            case "3": bom = "090"; break;
                            case "4": bom = "110"; break;
                            case "5": bom = "142"; break;
                            case "6": bom = "170"; break;
                            case "7": bom = "070"; break;
                            case "8": bom = "070"; break;
                        }
                        string a1 = txt_12.Text;
                        while (a1.Length < 8)
                        {
                            a1 = "0" + a1;
                            Thread.Sleep(1);
                        }
                        txt_sNo.Text = bom + a1;
                    }
                    // Writes the same serial to the guide box, built again from the same parts, in
                    // the chosen language.
                    if (!LanleRia.Parameter.comboboxStyle)
                    {
                        if (eRobeType != "" && eRobeModule != "" && Reduce != "" && ee != "")
                        {                          
                            string type = "";
                            if (eRobeType == "70F" || eRobeType == "70S")
                            {
                                type = "070";
                            }
                            else
                            {
                                type = eRobeType;
                            }
                            string model="";
                            if (eRobeModule!="I"&&eRobeModule!="T")
                            {
                                model = "I";
                            }
                            else
                            {
                                model = eRobeModule;
                            }
                            string reType="";
                            if (Reduce=="2"||Reduce=="3")
                            {
                                reType = "1";
                            }
                            else
                            {
                                reType = Reduce;
                            }
                            string temp_ = txt_12.Text;
                            // This padding loop has no sleep, unlike the others. The result
                            // matches the padded value written to txt_sNo above.
                            while (temp_.Length < 8)
                            {
                                temp_ = "0" + temp_;
                            }
                            txt_Guide.AppendText("模组序列号:eRob" + type + model + reType + ee + temp_);
                            txt_Guide.AppendText("\r\n"); txt_Guide.ScrollToEnd();
                        }
                        else
                        {
                            string bom = "";
                            string s_8_ = s_8.Substring(0, 1);
                            switch (s_8_)
                            {
                                case "1": bom = "070"; break;
                                case "2": bom = "080"; break;
                                case "3": bom = "090"; break;
                                case "4": bom = "110"; break;
                                case "5": bom = "142"; break;
                                case "6": bom = "170"; break;
                                case "7": bom = "070"; break;
                                case "8": bom = "070"; break;
                            }
                            string a1 = txt_12.Text;
                            while (a1.Length < 8)
                            {
                                a1 = "0" + a1;
                                Thread.Sleep(1);
                            }
                            txt_Guide.AppendText("模组序列号:" + bom + a1 + "\r\n"); txt_Guide.AppendText("\r\n"); txt_Guide.ScrollToEnd();
                        }

                    }
                    else
                    {
                        string types = "";
                        if (eRobeType == "70F" || eRobeType == "70S")
                        {
                            types = "070";
                        }
                        else
                        {
                            types = eRobeType;
                        }
                        string modelss = "";
                        if (eRobeModule != "I" && eRobeModule != "T")
                        {
                            modelss = "I";
                        }
                        else
                        {
                            modelss = eRobeModule;
                        }
                        string reType = "";
                        if (Reduce == "2" || Reduce == "3")
                        {
                            reType = "1";
                        }
                        else
                        {
                            reType = Reduce;
                        }
                        if (eRobeType != "" && eRobeModule != "" && Reduce != "" && ee != "")
                        {                           
                            txt_Guide.AppendText("Module serial number:eRob" + types + modelss + reType + ee + txt_12.Text + "\r\n"); txt_Guide.AppendText("\r\n"); txt_Guide.ScrollToEnd();
                        }
                        else
                        {
                            string bom = "";
                            string s_8_ = s_8.Substring(0, 1);
                            switch (s_8_)
                            {
                                case "1": bom = "070"; break;
                                case "2": bom = "080"; break;
                                case "3": bom = "090"; break;
                                case "4": bom = "110"; break;
                                case "5": bom = "142"; break;
                                case "6": bom = "170"; break;
                                case "7": bom = "070"; break;
                                case "8": bom = "070"; break;
                            }
                            string a1 = txt_12.Text;
                            while (a1.Length < 8)
                            {
                                a1 = "0" + a1;
                                Thread.Sleep(1);
                            }
                            txt_Guide.AppendText("Module serial number:" + bom + a1 + "\r\n"); txt_Guide.AppendText("\r\n"); txt_Guide.ScrollToEnd();

                        }
        
                    }
                }


                // Every version except "C" asks for a no-load confirmation, unless in_seventh_test
                // is set. Cancel returns before TestItem[1] is set and before any button is
                // disabled.
                if (LanleRia.Parameter.Versions != "C")
                {
                    if (!in_seventh_test)
                    {
                        System.Windows.Forms.DialogResult result;
                        if (!LanleRia.Parameter.comboboxStyle)
                        {
                            result = System.Windows.Forms.MessageBox.Show("注意：刹车临界值测试必须在空载条件下进行，测试过程中模组有转动现象，请注意安全！", "确认启动", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        }
                        else
                        {
                            result = System.Windows.Forms.MessageBox.Show("Note: The brake critical value test must be carried out under no-load condition. The module may rotate during the test. Please pay attention to safety！", "Sure", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        }

                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            if (!LanleRia.Parameter.comboboxStyle)
                            {
                                System.Windows.MessageBox.Show("请确保模组处于空载状态并已安全摆放，点击确认开始测试", "提示");
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Please make sure the module is empty and safely placed. Click “OK” to start the test", "Tips");
                            }

                        }
                        else
                        {
                            return;
                        }
                    }
                }

                // Marks brake test item 1 as running. WaitCommand_2003 clears it when the test
                // finishes.
                TestItem[1] = true;
                if (LanleRia.Parameter.Versions != "C" && LanleRia.Parameter.Versions != "Q" && LanleRia.Parameter.Versions != "L")
                {
                    LanleRia.Parameter.IsEnableToSave = true;
                }


                XmlReader.ContrastXml_(Fixpath, "Parameter1");
                // Finds the Parameter1 entry whose value equals txt_100 and takes the second
                // character of its key as User. The last match wins. With no match, User keeps its
                // earlier value. A key shorter than two characters would throw.
                foreach (var item in LanleRia.Parameter.xmlDic2)
                {
                    if (item.Value == txt_100.Text)
                    {
                        User = item.Key.Substring(1, 1);
                    }
                }
                // A short serial without "eRob" (case-sensitive) takes the motor type from the
                // Parameter2 key that matches txt_101. Otherwise only txt_101 "5" or "8" sets it.
                // Any other code keeps the earlier DeviceType.
                if (txt_sNo.Text.Length < 9 && !txt_sNo.Text.Contains("eRob"))
                {
                    XmlReader.ContrastXml_(Fixpath, "Parameter2");
                    foreach (var item in LanleRia.Parameter.xmlDic2)
                    {
                        if (item.Value == txt_101.Text)
                        {
                            DeviceType = item.Key;                          
                        }
                    }

                    // The Chinese names are turned into the English folder names that become part
                    // of s_path.
                    if (DeviceType == "二代电机") { DeviceType = "2ndMotor"; }
                    else if (DeviceType == "三代电机") { DeviceType = "3ndMotor"; }
                    else if (DeviceType == "六代电机") { DeviceType = "6ndMotor"; }
                }
                else
                {
                    if (txt_101.Text == "5")
                    {
                        DeviceType = "2ndMotor";
                    }
                    else if (txt_101.Text == "8")
                    {
                        DeviceType = "3ndMotor";
                    }
                }
                XmlReader.ContrastXml_(Fixpath, "Parameter3");
                foreach (var item in LanleRia.Parameter.xmlDic2)
                {
                    if (item.Value == txt_102.Text)
                    {
                        Reduction = item.Key;
                    }
                }
                // Drops the first character of the matched Parameter3 key. An empty Reduction is
                // left empty, so no test file is found for it.
                if (Reduction != "")
                {
                    Reduction = Reduction.Substring(1, Reduction.Length - 1);
                }

                //根据修改域获取关节型号
                XmlReader.EstimateType(Fixpath, "Parameter6", txt_105.Text, txt_106.Text, txt_107.Text, out eRobType);
                // When txt_13 holds a number, its hex digits override eRobType, Reduction and
                // DeviceType from the lookups above. With 74512 ("12310") this gives eRobType
                // "70", Reduction "80reducer", and DeviceType unchanged.
                if (txt_13.Text != "" && txt_13.Text != " ")
                {
                    //判断模组类别
                    int i_93 = Convert.ToInt32(txt_13.Text);
                    string s_93 = i_93.ToString("X5");
                    switch (s_93.Substring(0, 1))
                    {
                        case "1": eRobType = "70"; break;
                        case "2": eRobType = "80"; break;
                        case "3": eRobType = "90"; break;
                        case "4": eRobType = "110"; break;
                        case "5": eRobType = "142"; break;
                        case "6": eRobType = "170"; break;
                        case "7": eRobType = "70F"; break;
                        case "8": eRobType = "70S"; break;
                    }
                    //判断减速比
                    switch (s_93.Substring(1, 1))
                    {
                        case "1": Reduction = "50reducer"; break;
                        case "2": Reduction = "80reducer"; break;
                        case "3": Reduction = "100reducer"; break;
                        case "4": Reduction = "120reducer"; break;
                    }
                    //判断电机型号
                    switch (s_93.Substring(3, 1))
                    {
                        // Motor digit 1 keeps the DeviceType already found above. A digit outside
                        // 1..5, or a size or reduction digit outside its cases, also leaves that
                        // field unchanged.
                        case "1": break;
                        case "2": DeviceType = "2ndMotor"; break;
                        case "3": DeviceType = "3ndMotor"; break;
                        case "4": DeviceType = "6ndMotor"; break;
                        case "5": DeviceType = "4ndMotor"; break;
                    }
                }
                // Locks the test and other action buttons for the whole run. They are turned back
                // on either on the missing-file paths below or in WaitCommand_2003.
                BTN_BrakeTest.IsEnabled = false;
                btn_D.IsEnabled = false;
                btn_A.IsEnabled = false;
                btn_B.IsEnabled = false;
                btn_C.IsEnabled = false;
                btn_getinfo.IsEnabled = false;
                LanleRia.Parameter.tflag = "";
                LanleRia.Parameter.adjustNum = "";
                string hexValue = "";
                string keys = eRobType;
                // A 70F joint uses the 70S folder unless it has a 4ndMotor. WaitCommand_2002
                // repeats this rule so that it rebuilds the same path.
                if (eRobType == "70F" && DeviceType != "4ndMotor")
                {
                    keys = "70S";
                }
                if (CHK_A.IsChecked == true)
                {
                    // The path has the form
                    // svPath\TestFile_Semi\<User>\<DeviceType>\<keys>\<Reduction>\TestFile.xml, so
                    // an empty or stale part points to a folder that does not exist.
                    s_path = svPath + "\\TestFile_Semi\\" + User + "\\" + DeviceType + "\\" + keys + "\\" + Reduction + "\\TestFile.xml";

                    // The semi-closed-loop choice is saved before the existence check, so it is
                    // kept even when the test is stopped for a missing file.
                    XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "1");
                    if (!File.Exists(s_path))
                    {
                        MessageBox.Show("没有找到该型号模组配置文件，请联系研发确认!");

                        BTN_BrakeTest.IsEnabled = true;
                        btn_D.IsEnabled = true;
                        btn_A.IsEnabled = true;
                        btn_B.IsEnabled = true;
                        btn_C.IsEnabled = true;
                        btn_getinfo.IsEnabled = true;
                        return;
                    }
                }
                else
                {
                    s_path = svPath + "\\TestFile_Full\\" + User + "\\" + DeviceType + "\\" + keys + "\\" + Reduction + "\\TestFile.xml";

                    XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "0");
                    if (!File.Exists(s_path))
                    {
                        MessageBox.Show("没有找到该型号模组配置文件，请联系研发确认!");

                        BTN_BrakeTest.IsEnabled = true;
                        btn_D.IsEnabled = true;
                        btn_A.IsEnabled = true;
                        btn_B.IsEnabled = true;
                        btn_C.IsEnabled = true;
                        btn_getinfo.IsEnabled = true;
                        return;
                    }
                }
                // For every version except Q, L and C, the file is first passed to
                // MainWindow.instance.DeryptOrder2 before it is read.
                if (LanleRia.Parameter.Versions != "Q" && LanleRia.Parameter.Versions != "L" && LanleRia.Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(s_path, "");
                }

                //读取测试用的参数
                XmlReader.GetXMLKV(s_path, "刹车临界值测试");
                // The same call WaitCommand_2002 makes after loading the recovery section. Here it
                // follows loading the test section.
                m_MotionGeneralServices.writeCommand(Axis, false);
                LanleRia.Parameter.gLockNum = 0;
                LanleRia.Parameter.testLnumber = 0;
                // Resets the sweep counter and list that WaitCommand_2000 uses to step through the
                // voltages.
                LanleRia.Parameter.AtestList.Clear();
                int num = 0;
                XmlReader.GetXMLKV(s_path, "刹车临界值测试恢复参数");
                foreach (var item in LanleRia.Parameter.xmlDic)
                {
                    if (item.Key == "BreakVoltL")
                    {
                        // Turns BreakVoltL into a whole percentage of 65535 by integer division.
                        // For example 50000 gives 5000000 / 65535 = 76.
                        num = Convert.ToInt32(item.Value) * 100 / 65535;
                    }
                }
                double x = 0;
                // The sweep starts at the whole-percent voltage and steps down by txt_BreakNum
                // while it stays at or above zero. With num 76 and a step of 5000 it yields 49806,
                // 44806, ..., 4806, ten entries. The list always has at least one entry, because s
                // = 0 still passes the test. A step of zero or less yields only the first entry.
                for (double s = num * 0.01 * 65535; s >= 0; s -= Convert.ToInt32(txt_BreakNum.Text))
                {
                    // Cuts the fraction off at the decimal point, so 49806.6 is stored as "49806".
                    hexValue = s.ToString();
                    if (hexValue.Contains("."))
                    {
                        int c = s.ToString().IndexOf(".");
                        hexValue = hexValue.Substring(0, c);
                    }
                    x = Convert.ToInt32(hexValue);
                    LanleRia.Parameter.AtestList.Add(x.ToString());
                    if (Convert.ToInt32(txt_BreakNum.Text) <= 0)
                    {
                        break;
                    }
                }
                // Sends the first "A" command. WaitCommand_2000 sends one more for each list
                // entry.
                m_MotionGeneralServices.writeCommandTest("A");

                btnTag[2] = true;
                // autoTest3 runs on its own thread so the UI stays responsive. btnTag[2] marks
                // that this button started it.
                fileThread3 = new Thread(autoTest3);
                fileThread3.Start();

            }
            #endregion
        }

        /// <summary>
        /// Runs on a timer thread and moves to the UI thread. It starts data upload, then four
        /// seconds later starts the motion.
        /// </summary>
        private void WaitCommand_11(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                //数据采样开始
                StartUploadingData();
                System.Timers.Timer Timer = new System.Timers.Timer();
                Timer.Interval = 4000;
                Timer.Elapsed += WaitCommand_1015;
                // With AutoReset false the timer fires once. Each step creates a new timer for the
                // next one.
                Timer.AutoReset = false;
                Timer.Enabled = true;
                Timer.Start();
            }));
        }
        //用于跳转运行指令
        private void WaitCommand_1015(object sender, ElapsedEventArgs e)
        {
            // If neither OscilloscopeStatus[3] nor [4] is set after the motor starts, no next
            // timer is created and the sequence stops here. Any exception is shown in a message
            // box instead of ending the timer thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    ContinuousRelative2();
                    if (LanleRia.Parameter.OscilloscopeStatus[3] || LanleRia.Parameter.OscilloscopeStatus[4])
                    {
                        System.Timers.Timer Timer = new System.Timers.Timer();
                        Timer.Interval = 500;
                        Timer.Elapsed += WaitCommand_2000;
                        Timer.AutoReset = false;
                        Timer.Enabled = true;
                        Timer.Start();
                    }
                }
                catch (System.Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "提示");
                }

            }));
        }

        /// <summary>
        /// Reads the motion status, sets mode 0, powers the motor and begins motion on m_Axis, in
        /// that order.
        /// </summary>
        public void ContinuousRelative2()
        {
            m_MotionGeneralServices.GetMotionStat(m_Axis);
            m_MotionGeneralServices.SetMotionMode(m_Axis, 0);
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);

        }

        /// <summary>
        /// Each call below the list count sends one "A" command and reschedules itself 4 ms later.
        /// Dispatcher.Invoke runs the calls one at a time, so testLnumber is incremented before the
        /// next one runs. With 10 entries, calls 0..9 send commands. The 10th call reaches 10 and
        /// schedules WaitCommand_2001. The last rescheduled call sees 10, sends nothing, moves to
        /// 11 and ends the chain.
        /// </summary>
        private void WaitCommand_2000(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (LanleRia.Parameter.testLnumber < LanleRia.Parameter.AtestList.Count)
                {
                    m_MotionGeneralServices.writeCommandTest("A");
                    System.Timers.Timer Timer = new System.Timers.Timer();
                    Timer.Interval = 4;
                    Timer.Elapsed += WaitCommand_2000;
                    Timer.AutoReset = false;
                    Timer.Enabled = true;
                    Timer.Start();
                }


                LanleRia.Parameter.testLnumber++;
                if (LanleRia.Parameter.testLnumber == LanleRia.Parameter.AtestList.Count)
                {
                    System.Timers.Timer Timer5 = new System.Timers.Timer();
                    Timer5.Interval = 500;
                    Timer5.Elapsed += WaitCommand_2001;
                    Timer5.AutoReset = false;
                    Timer5.Enabled = true;
                    Timer5.Start();
                }
            }));
        }
        /// <summary>
        /// Runs on the timer thread without the dispatcher and touches only static flags and the
        /// motion service. It polls every 500 ms until Static_flag is set, and with no limit if the
        /// flag is never set.
        /// </summary>
        private void WaitCommand_2001(object sender, ElapsedEventArgs e)
        {
            if (LanleRia.Parameter.Static_flag)
            {
                // Clears both flags before turning the motor off, so that a later run starts from
                // false.
                LanleRia.Parameter.Static_flag = false;
                LanleRia.Parameter.Fixtest = false;
                m_MotionGeneralServices.MotorOff("A");
                System.Timers.Timer Timer = new System.Timers.Timer();
                Timer.Interval = 1000;
                Timer.Elapsed += WaitCommand_2002;
                Timer.AutoReset = false;
                Timer.Enabled = true;
                Timer.Start();
            }
            else
            {
                System.Timers.Timer Timer = new System.Timers.Timer();
                Timer.Interval = 500;
                Timer.Elapsed += WaitCommand_2001;
                Timer.AutoReset = false;
                Timer.Enabled = true;
                Timer.Start();
            }
        }
        /// <summary>
        /// Rebuilds s_path with the same rules as the click handler, then loads the recovery
        /// section and writes it to the axis.
        /// </summary>
        private void WaitCommand_2002(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                string keys = eRobType;
                if (eRobType == "70F" && DeviceType != "4ndMotor")
                {
                    keys = "70S";
                }
                if (CHK_A.IsChecked == true)
                {
                    s_path = svPath + "\\TestFile_Semi\\" + User + "\\" + DeviceType + "\\" + keys + "\\" + Reduction + "\\TestFile.xml";
                    XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "1");
                }
                else
                {
                    s_path = svPath + "\\TestFile_Full\\" + User + "\\" + DeviceType + "\\" + keys + "\\" + Reduction + "\\TestFile.xml";
                    XmlWriter.writeNodeValue(xmlpath, "初测界面//半闭环", "0");
                }
                if (LanleRia.Parameter.Versions != "Q" && LanleRia.Parameter.Versions != "L" && LanleRia.Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(s_path, "");
                }            
                
               
                XmlReader.GetXMLKV(s_path, "刹车临界值测试恢复参数");     
                m_MotionGeneralServices.writeCommand(Axis, false);
            }));
            // Created after Dispatcher.Invoke returns, so the two seconds start only once the
            // recovery write has finished.
            System.Timers.Timer Timer = new System.Timers.Timer();
            Timer.Interval = 2000;
            Timer.Elapsed += WaitCommand_2003;
            Timer.AutoReset = false;
            Timer.Enabled = true;
            Timer.Start();
        }
        private void WaitCommand_2003(object sender, ElapsedEventArgs e)
        {
            // Runs on the timer thread. MessageBox.Show blocks it until closed, so the buttons
            // come back only after the user confirms the end message.
            Readfun();
            LanleRia.Parameter.OscilloscopeStatus[3] = false;
            if (LanleRia.Parameter.Versions == "C")
            {
                // Version "C" also asks for a power cycle before the parameters are checked again.
                MessageBox.Show("测试结束，参数已恢复，请断电重连后再次进行参数核对");
            }
            else
            {
                MessageBox.Show("测试结束，参数已恢复");
            }
            TestItem[1] = false;
            if (LanleRia.Parameter.Versions != "C" && LanleRia.Parameter.Versions != "Q" && LanleRia.Parameter.Versions != "L")
            {
                LanleRia.Parameter.IsEnableToSave = true;
            }
            LanleRia.Parameter.gLockNum = 0;
             this.Dispatcher.Invoke(new Action(() =>
            {
                // Re-enables buttons based on flags: the brake test button only when Shield is
                // false, and btn_D only when unfreeze is set. The remaining buttons come back only
                // in version "P".
                if (LanleRia.Parameter.Shield == false)
                {
                    BTN_BrakeTest.IsEnabled = true;
                }
                if (LanleRia.Parameter.unfreeze)
                {
                    btn_D.IsEnabled = true;
                }
                if (LanleRia.Parameter.Versions == "P")
                {
                    if (LanleRia.Parameter.unfreeze)
                    {
                        btn_D.IsEnabled = true;
                    }
                    btn_A.IsEnabled = true;
                    btn_B.IsEnabled = true;
                    btn_C.IsEnabled = true;
                    btn_getinfo.IsEnabled = true;
                }
            }));
        }
        /// <summary>
        /// Polls fix_data every 500 ms. When it is set, it clears fix_data and fix_test, logs
        /// cAvg[0] rounded to a whole number as the average speed, and sets Step6.
        /// </summary>
        private void WaitCommand_2022(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {

                if (LanleRia.Parameter.fix_data)
                {
                    LanleRia.Parameter.fix_data = false;
                    LanleRia.Parameter.fix_test = false;
                    txt_Guide.AppendText("平均速度 = " + LanleRia.Parameter.cAvg[0].ToString("F0") + "count/s\r\n");
                    txt_Guide.AppendText("\r\n");
                    Step6 = true;
                }

                else
                {
                    System.Timers.Timer Timer = new System.Timers.Timer();
                    Timer.Interval = 500;
                    Timer.Elapsed += WaitCommand_2022;
                    Timer.AutoReset = false;
                    Timer.Enabled = true;
                    Timer.Start();
                };
            }));
        }
        /// <summary>
        /// Polls Fixtext_DeformMotor[1] every 500 ms. When it is set, it clears both flags, logs
        /// the average dual-encoder difference, and passes the whole guide text to outputData as
        /// the report.
        /// </summary>
        private void WaitCommand_2023(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (LanleRia.Parameter.Fixtext_DeformMotor[1])
                {
                    LanleRia.Parameter.Fixtext_DeformMotor[0] = false;
                    LanleRia.Parameter.Fixtext_DeformMotor[1] = false;
                    txt_Guide.AppendText("双编码器差值平均值 = " + LanleRia.Parameter.cAvg[0].ToString("F0") + "\r\n");
                    txt_Guide.AppendText("\r\n");
                    txt_Guide.AppendText("测试结束，已生成报告");
                    outputData(txt_Guide.Text);
                    if (LanleRia.Parameter.Versions != "C" && LanleRia.Parameter.Versions != "Q" && LanleRia.Parameter.Versions != "L")
                    {
                        LanleRia.Parameter.IsEnableToSave = true;
                    }
                }
                else
                {
                    System.Timers.Timer Timer = new System.Timers.Timer();
                    Timer.Interval = 500;
                    Timer.Elapsed += WaitCommand_2023;
                    Timer.AutoReset = false;
                    Timer.Enabled = true;
                    Timer.Start();
                };
            }));
        }
        /// <summary>
        /// Uses the dispatcher so it can be called from any thread. It copies the shared record
        /// status string into Recstat and the text box.
        /// </summary>
        public void getData()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Recstat = LanleRia.Parameter.m_RecStatString;
                TBOX_Recstat.Text = Recstat;
            }));
        }
        private void TBOX_Recstat_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Only indexes 0 and 1 change MotorType. The index is still saved to the config node,
        /// including -1 when nothing is selected.
        /// </summary>
        private void Select_motor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (Select_motor.SelectedIndex)
            {
                case 0:
                    LanleRia.Parameter.MotorType = "2代电机";
                    break;


                case 1:
                    LanleRia.Parameter.MotorType = "3代电机";
                    break;

                default:
                    break;
            }


            XmlWriter.writeNodeValue(xmlpath, "初测界面//电机类型", Select_motor.SelectedIndex.ToString());

        }
        private void Select_model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes 0..6 map to the joint model codes. Any other index leaves m_Mode unchanged.
            switch (Select_model.SelectedIndex)
            {

                case 0:
                    LanleRia.Parameter.m_Mode = "70";
                    break;
                case 1:
                    LanleRia.Parameter.m_Mode = "80";
                    break;
                case 2:
                    LanleRia.Parameter.m_Mode = "90";
                    break;
                case 3:
                    LanleRia.Parameter.m_Mode = "110";
                    break;
                case 4:
                    LanleRia.Parameter.m_Mode = "142";
                    break;
                case 5:
                    LanleRia.Parameter.m_Mode = "170";
                    break;
                case 6:
                    LanleRia.Parameter.m_Mode = "70F";
                    break;

                default:
                    break;
            }

            // Saves the index, not the model code, so the stored value depends on the order of the
            // dropdown items.
            XmlWriter.writeNodeValue(xmlpath, "初测界面//关节型号", Select_model.SelectedIndex.ToString());
        }

        private void Select_gearation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes 0..3 map to the reduction ratio labels. Any other index leaves m_Geration
            // unchanged, but the index is still saved below.
            switch (Select_gearation.SelectedIndex)
            {
                case 0:
                    LanleRia.Parameter.m_Geration = "50减速比";
                    break;
                case 1:
                    LanleRia.Parameter.m_Geration = "80减速比";
                    break;
                case 2:
                    LanleRia.Parameter.m_Geration = "100减速比";
                    break;
                case 3:
                    LanleRia.Parameter.m_Geration = "120减速比";
                    break;

                default:
                    break;
            }

            XmlWriter.writeNodeValue(xmlpath, "初测界面//减速比", Select_gearation.SelectedIndex.ToString());
        }
    }
}
