/*
 * Sets up the self-test window and handles its main buttons. On load it wires the upload and
 * motion services to the window's handlers, reads configuration, and enables or disables buttons
 * according to Parameter.Versions, Parameter.unfreeze and Parameter.Shield. A one-shot timer
 * re-applies the control states 2.5 seconds later. btn_A_Click works out DeviceType and eRobType
 * from the serial number text or the numeric code in txt_13, then starts autoTest on a worker
 * thread and sets reportPath. btn_B_Click aborts that thread, writes the report and re-enables the
 * buttons, and btn_C_Click opens the report file; btnTag[0] and fileThread link the start and stop
 * handlers.
 */
using NPOI.SS.UserModel;
using LanleRia;
using PriveVel;
using BelviVo;
using VelraZo;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using static System.Linq.Enumerable;
using OscilloscopeLibrary;
using NPOI.HSSF.Util;

namespace CyleZo
{
    /// <summary>
    /// FixPage.xaml 的交互逻辑
    /// </summary>
    public partial class FixPage : Window
    {
        /// <summary>
        /// Runs once the window has loaded. Later statements deliberately overwrite earlier enable
        /// states, so the order of the version, unfreeze and shield checks decides the final state
        /// of each button.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            Istrue = true;
            m_ONOFF = null;
            InitializeComponent();
            m_IsCanExitTool = true;

            // Both events are subscribed as soon as the uploader is created, so any upload started
            // after this point already reports its completion and errors to the window.
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;

            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            //原点设定完成后才可以点击
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            // The motion service shares ErrorEventHandler with the uploader, so failures from
            // either object reach the same handler.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;

            // Only versions other than Q, L and C decode the XML here, and on those versions btn_D
            // stays hidden unless Parameter.unfreeze is set.
            if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
            {
                DecodeXml();
                btn_D.Visibility = Visibility.Hidden;
                if (Parameter.unfreeze)
                {
                    btn_D.Visibility = Visibility.Visible;
                }
            }
            readConfigFiles();
            autoChoice();
            // On versions C, Q and L the start, stop, report and info buttons begin disabled.
            // Change_Controls_IsEnabled, called below and again by the timer, may enable them
            // later.
            if (Parameter.Versions == "C" || Parameter.Versions == "Q" || Parameter.Versions == "L")
            {
                btn_D.IsEnabled = false;
                btn_A.IsEnabled = false;
                btn_B.IsEnabled = false;
                btn_C.IsEnabled = false;
                btn_getinfo.IsEnabled = false;
            }

            // On version C the serial box is filled from Parameter.eRobSNo, the same field that
            // btn_A_Click writes back into.
            if (Parameter.Versions == "C")
            {
                txt_sNo.Text = Parameter.eRobSNo;
            }
            // This runs on every version, so btn_D ends up enabled exactly when Parameter.unfreeze
            // is true, whatever the version block above set.
            btn_D.IsEnabled = false;
            if (Parameter.unfreeze)
            {
                btn_D.IsEnabled = true;
            }
            Getinfo();

            // Only the interval and the Tick handler are set here; this method never starts
            // Save_Timer.
            Save_Timer.Interval = TimeSpan.FromMilliseconds(50);
            Save_Timer.Tick += new EventHandler(SaveTimer_Start);

            //防增流版本不允许制动器测试
            if (Parameter.ProductNumber == "70" && Parameter.Shield == true)
            {
                // A shielded product "70" loses the brake test, but the version check below runs
                // afterwards, so on C, Q or L the button is enabled again even in that case.
                BTN_BrakeTest.IsEnabled = false;
            }

            //增流单泵和量产版本允许制动器测试
            if (Parameter.Versions == "C" || Parameter.Versions == "Q" || Parameter.Versions == "L")
            {
                BTN_BrakeTest.IsEnabled = true;
            }

            txt_sNo.ToolTip = "eRobxxxXxXxxxxxxx0";

            Change_Controls_IsEnabled();

            // A one-shot System.Timers.Timer: AutoReset is false, so WaitCommand_1 runs once, 2500
            // ms after load, on a thread-pool thread. No field keeps a reference to the timer.
            System.Timers.Timer t = new System.Timers.Timer();
            t.Interval = 2500;
            t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1);
            t.AutoReset = false;
            t.Enabled = true;
            t.Start();

        }

        /// <summary>
        /// Called on the timer's thread-pool thread, so the control update is sent through
        /// Dispatcher.Invoke. WPF controls may only be changed on the UI thread, and Invoke blocks
        /// until the update has run there.
        /// </summary>
        private void WaitCommand_1(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(
               new Action(
                   delegate
                   {
                       Change_Controls_IsEnabled();
                   }
                   )
               );
        }
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }
        /// <summary>
        /// Second layer of numeric filtering: after text has been inserted, the whole box must
        /// still parse as a double in the current culture, or the inserted characters are removed
        /// again. Only the first change in the event is examined.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];

            e.Changes.CopyTo(change, 0);

            int offset = change[0].Offset;
            // Deletions are never undone, so a box can be left empty. Typing a lone "-" or "."
            // into an empty box fails double.TryParse and is removed; for example "12" plus "a"
            // gives "12a", which fails, so the box returns to "12" with the caret at offset 2.
            if (change[0].AddedLength > 0)
            {
                double num;
                if (!double.TryParse(textbox.Text, out num))
                {
                    textbox.Text = textbox.Text.Remove(offset, change[0].AddedLength);
                    textbox.Select(offset, 0);
                }
            }
        }

        /// <summary>
        /// First layer of filtering: the regex matches any character other than a digit, "." or
        /// "-", and setting Handled to true cancels that keystroke before it reaches the text.
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);
        }
        /// <summary>
        /// 将按钮置于所在Canvas中其他控件之上
        /// </summary>
        /// <param name="element"></param>
        public static void BringToFront(Button element)
        {
            // Does nothing when the button is null or its parent is not a Canvas.
            if (element == null)
            {
                return;
            }
            Canvas parent = element.Parent as Canvas;
            if (parent == null)
            {
                return;
            }
            // The new Z index is one above the highest sibling's. If the button is the Canvas's
            // only child, the sequence is empty and Max throws InvalidOperationException.
            int maxZ = parent.Children.OfType<UIElement>()
                .Where(x => x != element)
                .Select(x => Panel.GetZIndex(x))
                .Max();
            Panel.SetZIndex(element, maxZ + 1);
        }

        #region//window面板绑定
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        #endregion

        private void writeTargetPos()
        {

            string TargetPOS = Parameter.TargetPos;//文本框内容
            // StreamWriter(path) creates the file or truncates an existing one, so the file holds
            // only the current Parameter.TargetPos. The using block flushes and closes it.
            using (StreamWriter sw = new StreamWriter(Parameter.posPath))
            {
                sw.Write(TargetPOS);//写入文本
            }
        }
        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            // setpNum is reset to 0 before writeConfigFiles runs.
            setpNum = 0;
            writeConfigFiles();
        }

        // 定义 FormatMoney() ，对money进行格式化处理
        protected string FormatMoney(string money)
        {
            // Inserts thousands separators into a decimal string. The sign is split off first,
            // then the fractional part, then groups of three digits are taken from the right, with
            // recursion for longer integer parts.
            int i = money.IndexOf("-");//判断money是否为负数
            string temp = string.Empty;//定义temp保存money符号，否则下面substring方法会报错
            if (i != -1)      //判断i是否为-1（为什么要这样做，目的是让temp保存sign里的值，不要也不会报错），是的话就给temp赋值，否则temp为空
            {
                temp = "-";                    //否则temp就等于sign的值
                money = money.Substring(1);    //money字符串截取的位置从1开始（为什么要这样做，目的是让money保存money值里的数字，不要会一致报错，因为sustring后首次是money的符号）
            }
            int index1 = money.IndexOf(".");
            string str1 = string.Empty;
            if (index1 != -1)
            {
                str1 = money.Substring(index1);
                money = money.Substring(0, index1);
            }
            if (money.Length > 3)//截取后的字符串长度大于3的话，使用sustring方法去截取字符串
            {
                // Trace: "-1234567.89" gives temp "-", str1 ".89" and money "1234567", so str2 is
                // "1234" and str3 is "567". Since str2 is longer than 3, it recurses to "1,234",
                // and the result is "-1,234,567.89".
                string str2 = money.Substring(0, money.Length - 3);
                string str3 = money.Substring(money.Length - 3, 3);
                if (str2.Length > 3)
                {
                    return temp + FormatMoney(str2) + "," + str3 + str1;//使用递归方式实现金额格式化t输出
                }
                else
                {
                    return temp + str2 + "," + str3 + str1;            //直接支出金额的方式结果
                }
            }
            else
            {
                return temp + money + str1;//否则就以原金额的值输出
            }
        }

        private void btn_A_Click(object sender, RoutedEventArgs e)
        {
            // All eight parameter boxes must hold something other than "" or " " before a test may
            // start. When Parameter.comboboxStyle is false the message is shown in Chinese, and in
            // English when it is true.
            if (txt_100.Text == "" || txt_100.Text == " " || txt_101.Text == "" || txt_101.Text == " " || txt_102.Text == "" || txt_102.Text == " " ||
                txt_103.Text == "" || txt_103.Text == " " || txt_104.Text == "" || txt_104.Text == " " || txt_105.Text == "" || txt_105.Text == " " ||
                txt_106.Text == "" || txt_106.Text == " " || txt_107.Text == "" || txt_107.Text == " ")
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("参数核对中，请稍后再进行点击");
                    return;
                }
                else
                {
                    MessageBox.Show("Parameter checking, please click again later");
                    return;
                }
            }
            Parameter.eRobSNo = txt_sNo.Text;
            // An exception from setting the operation mode is ignored, and the test setup carries
            // on.
            try
            {
                m_MotionGeneralServices.SetOperationMode("A", 3);
            }
            catch
            {

            }
            // Serial format check: longer than 9 characters, containing "EROB" in any case, and
            // with character 4 equal to 0, 1 or 2. Both inner branches load the same "Parameter2"
            // section.
            if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") &&
                (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1" || txt_sNo.Text.Substring(4, 1) == "2"))
            {
                try
                {
                    if (txt_sNo.Text.Substring(8, 1) == "1" || txt_sNo.Text.Substring(8, 1) == "2")
                    {
                        XmlReader.ContrastXml_(Fixpath, "Parameter2");
                        //二代电机测试
                    }
                    else
                    {
                        XmlReader.ContrastXml_(Fixpath, "Parameter2");
                    }
                    // DeviceType becomes the key whose value equals txt_101. If several keys
                    // match, the last one wins; if none match, DeviceType keeps its previous
                    // value. The three known keys are then replaced by their English labels.
                    foreach (KeyValuePair<string, string> kvp in Parameter.xmlDic2)
                    {
                        if (kvp.Value == txt_101.Text)
                        {
                            DeviceType = kvp.Key;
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

                // && binds tighter than ||, so this reads as (length is neither 10 nor 11) or
                // (text contains "EROB").
                if (txt_sNo.Text.Length != 10 && txt_sNo.Text.Length != 11 || txt_sNo.Text.ToUpper().Contains("EROB"))
                {
                    XmlReader.ContrastXml_(Fixpath, "Parameter2");
                    foreach (KeyValuePair<string, string> kvp in Parameter.xmlDic2)
                    {
                        if (kvp.Value == txt_101.Text)
                        {
                            DeviceType = kvp.Key;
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
            }
            // Model from the serial: when character 4 is 0 or 1, three digits are parsed as an
            // int, so "eRob070…" gives "070" and then "70", dropping leading zeros. When it is 7,
            // 8 or 9, two digits are used. Any other case, including a leading 2, is worked out by
            // XmlReader.EstimateType from txt_105 to txt_107.
            if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") &&
                (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1"))
            {
                eRobType = Convert.ToInt32(txt_sNo.Text.Substring(4, 3)).ToString();
            }
            else if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") &&
                (txt_sNo.Text.Substring(4, 1) == "8" || txt_sNo.Text.Substring(4, 1) == "9" || txt_sNo.Text.Substring(4, 1) == "7"))
            {
                eRobType = Convert.ToInt32(txt_sNo.Text.Substring(4, 2)).ToString();
            }
            else
            {
                XmlReader.EstimateType(Fixpath, "Parameter6", txt_105.Text, txt_106.Text, txt_107.Text, out eRobType);
            }
            // When txt_12 or txt_13 is "0", the device fields are decoded from the serial text
            // instead. This requires at least 11 characters and one of 1A, 2A, 3A, 1B, 2B or 3B
            // somewhere in it.
            if (txt_12.Text == "0" || txt_13.Text == "0")
            {
                if ((!(txt_sNo.Text == "") && !(txt_sNo.Text == " ")) && ((txt_sNo.Text.ToUpper().Contains("EROB")) && (txt_sNo.Text.ToUpper().Contains("EROB")) &&
                    (txt_sNo.Text.Length >= 11) && (txt_sNo.Text.ToUpper().Contains("1A") || txt_sNo.Text.ToUpper().Contains("2A")
                    || txt_sNo.Text.ToUpper().Contains("3A") || txt_sNo.Text.ToUpper().Contains("1B") || txt_sNo.Text.ToUpper().Contains("2B") || txt_sNo.Text.ToUpper().Contains("3B"))))
                {
                    string str1;
                    string str2;
                    string str3;
                    string str4;
                    // The slice offsets depend on how many model digits there are. Three-digit
                    // models take characters 4–6, then 7, 8 and 9; two-digit models take 4–5, then
                    // 6, 7 and 8.
                    if (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1" || txt_sNo.Text.Substring(4, 1) == "2")
                    {
                        str1 = txt_sNo.Text.Substring(4, 3);
                        str2 = txt_sNo.Text.Substring(7, 1);
                        str3 = txt_sNo.Text.Substring(8, 1);
                        str4 = txt_sNo.Text.Substring(9, 1);
                    }
                    else if (txt_sNo.Text.Substring(4, 1) == "7" || txt_sNo.Text.Substring(4, 1) == "8" || txt_sNo.Text.Substring(4, 1) == "9")
                    {
                        str1 = txt_sNo.Text.Substring(4, 2);
                        str2 = txt_sNo.Text.Substring(6, 1);
                        str3 = txt_sNo.Text.Substring(7, 1);
                        str4 = txt_sNo.Text.Substring(8, 1);
                    }
                    else
                    {
                        str1 = "";
                        str2 = "";
                        str3 = "";
                        str4 = "";
                    }
                    GetDeviceType2(str1, str2, str3, str4, out string sResults, out string sResults2, out string sResults3,
                        out string sResults4, out string sResults5);
                    Convert.ToInt32(sResults + sResults2 + sResults3 + sResults4 + sResults5, 16);
                    Readfun();
                }
            }
            else
            {
                try
                {
                    // txt_13 is treated as a coded number shown as at least five hex digits.
                    // Digits 0, 2, 3 and 4 are passed on, and digit 1 is skipped. For example,
                    // 70000 becomes "11170", which passes "1", "1", "7" and "0".
                    if (Convert.ToInt32(txt_13.Text) > 69904)
                    {
                        int value2 = Convert.ToInt32(txt_13.Text);
                        string hex = value2.ToString("X5");
                        string sModel = "";
                        string sDevicetype = "";
                        string sCodertype = "";
                        string sBearingtype = "";
                        GetDeviceType(hex.Substring(0, 1), hex.Substring(2, 1),
                            hex.Substring(3, 1), hex.Substring(4, 1), out sModel, out sDevicetype, out sCodertype, out sBearingtype);

                        if (sModel != "" && sDevicetype != "" && sCodertype != "" && sBearingtype != "")
                        {
                            // Left-pads txt_12 with zeros to eight characters, sleeping 1 ms for
                            // each zero added. For example, "1234" becomes "00001234"; text
                            // already eight or more characters long is kept as it is.
                            string sNo = txt_12.Text;
                            while (true)
                            {
                                if (sNo.Length < 8)
                                {
                                    sNo = "0" + sNo;
                                    Thread.Sleep(1);
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            string Thismodel = "";
                            string Thistype = "";
                            string Thistype2 = "";
                            if (sModel == "70F" || sModel == "70S")
                            {
                                Thismodel = "070";
                            }
                            else
                            {
                                Thismodel = sModel;
                            }
                            if (sDevicetype == "I" || sDevicetype == "T")
                            {
                                Thistype = sDevicetype;
                            }
                            else
                            {
                                Thistype = "I";
                            }
                            if (sCodertype == "2" || sCodertype == "3")
                            {
                                Thistype2 = "1";
                            }
                            else
                            {
                                Thistype2 = sCodertype;
                            }
                            txt_sNo.Text = "eRob" + Thismodel + Thistype + Thistype2 + sBearingtype + sNo;
                            if (!Parameter.comboboxStyle)
                            {
                                txt_Guide.AppendText("模组序列号:" + "eRob" + Thismodel + Thistype + Thistype2 + sBearingtype + sNo);
                                txt_Guide.AppendText("\r\n");
                                txt_Guide.ScrollToEnd();
                            }
                            else
                            {
                                txt_Guide.AppendText("Module serial number:" + "eRob" + Thismodel + Thistype + Thistype2 + sBearingtype + sNo + "" + "\r\n");
                                txt_Guide.AppendText("\r\n");
                                txt_Guide.ScrollToEnd();
                            }
                        }
                        else
                        {
                            // Used when GetDeviceType left any of its four outputs empty. Only a
                            // model prefix is derived from the first hex digit (7 and 8 also give
                            // "070"), and it is logged with the padded number without changing
                            // txt_sNo.
                            string sModel2 = "";
                            switch (hex.Substring(0, 1))
                            {
                                case "1":
                                    sModel2 = "070";
                                    break;
                                case "2":
                                    sModel2 = "080";
                                    break;
                                case "3":
                                    sModel2 = "090";
                                    break;
                                case "4":
                                    sModel2 = "110";
                                    break;
                                case "5":
                                    sModel2 = "142";
                                    break;
                                case "6":
                                    sModel2 = "170";
                                    break;
                                case "7":
                                    sModel2 = "070";
                                    break;
                                case "8":
                                    sModel2 = "070";
                                    break;
                                default:
                                    break;
                            }
                            string sNo = txt_12.Text;
                            while (true)
                            {
                                if (sNo.Length < 8)
                                {
                                    sNo = "0" + sNo;
                                    Thread.Sleep(1);
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            if (!Parameter.comboboxStyle)
                            {
                                txt_Guide.AppendText("模组序列号:" + sModel2 + sNo + "\r\n");
                                txt_Guide.AppendText("\r\n");
                                txt_Guide.ScrollToEnd();
                            }
                            else
                            {
                                txt_Guide.AppendText("Module serial number:" + sModel2 + sNo + "\r\n");
                                txt_Guide.AppendText("\r\n");
                                txt_Guide.ScrollToEnd();
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            // When txt_13 holds a value, its hex digits override eRobType and DeviceType worked
            // out above. Digit 0 selects the model, and digit 3 selects the motor type. Digit 3 of
            // "1", or any unlisted digit, leaves DeviceType unchanged; "00000" matches neither
            // switch.
            if (txt_13.Text != "" && txt_13.Text != " ")
            {
                try
                {
                    int value = Convert.ToInt32(txt_13.Text);
                    string hex = value.ToString("X5");
                    switch (hex.Substring(0, 1))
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
                        default:
                            break;
                    }
                    switch (hex.Substring(3, 1))
                    {
                        case "1":
                            break;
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
                        default:
                            break;
                    }

                }
                catch
                {
                }
            }
            //1.置灰查涉
            btn_A.IsEnabled = false;
            // The test controls, btn_Stop included, are disabled while the test runs. btn_B is
            // left enabled so the test can still be aborted.
            btn_C.IsEnabled = false;
            btn_D.IsEnabled = false;
            btn_getinfo.IsEnabled = false;
            BTN_BrakeTest.IsEnabled = false;
            btn_Stop.IsEnabled = false;
            //3.免校正值清空
            Parameter.tflag = "";
            Parameter.adjustNum = "";
            //5.锁刹车锁闭
            m_MotionGeneralServices.MotorOff("A");
            Parameter.Osci_data[3] = false;

            Readfun();

            // autoTest runs on its own thread, so this handler returns while the test is still in
            // progress. The thread is kept in fileThread so that btn_B_Click can abort it.
            fileThread = new Thread(autoTest);
            fileThread.Start();
            //测试路径
            if (txt_sNo.Text.Length < 1)
            {
                reportPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Self_check_report" + "\\" + DateTime.Now.ToString("yyyy") + "\\" + DateTime.Now.ToString("MM") + "\\" + DateTime.Now.ToString("dd") + "\\" + "eRob" + "");
            }
            else
            {
                reportPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Self_check_report" + "\\" + DateTime.Now.ToString("yyyy") + "\\" + DateTime.Now.ToString("MM") + "\\" + DateTime.Now.ToString("dd") + "\\" + txt_sNo.Text + "");
            }
            // btnTag[0] marks a running test; btn_B_Click checks it and clears it.
            btnTag[0] = true;
        }

        //停止 报告生成
        private void btn_B_Click(object sender, RoutedEventArgs e)
        {

            // Aborting only applies after btn_A has started a test; otherwise the user is told
            // there is nothing to stop.
            if (btnTag[0] == true)
            {
                Parameter.GetDevInfo = false;
                // Thread.Abort raises a ThreadAbortException inside autoTest. The motor is then
                // switched off, and recording and the oscilloscope window are closed when Recstat
                // is "2" or "3".
                this.fileThread.Abort();
                m_MotionGeneralServices.MotorOff("A");
                if (Recstat == "2" || Recstat == "3")
                {
                    DataRecording.instance.StopRec();
                    Oscilloscope.instance.CloseWindow();
                }
                // Cleared straight away, so a second click gets the "not started" message instead
                // of a second abort.
                btnTag[0] = false;
                // Click handlers already run on the UI thread, so this Invoke runs the delegate
                // synchronously. The aborted test's guide text, with the stop line added, is saved
                // as the report.
                this.Dispatcher.Invoke(
               new Action(
                   delegate
                   {
                       if (!Parameter.comboboxStyle)
                       {
                           txt_Guide.AppendText("自检中止！\r\n");

                           outputData(txt_Guide.Text);

                           MessageBox.Show("自检中止，已生成报告！", "提示");
                       }
                       else if (Parameter.comboboxStyle)
                       {
                           txt_Guide.AppendText("Stop testing！\r\n");

                           outputData(txt_Guide.Text);

                           MessageBox.Show("Stop testing，the test report generated！", "Tips");
                       }
                       // Three axis commands with a fixed value are sent as one list, then the
                       // maximum velocity is restored from original_maxvel.
                       m_CommandListSender = new CommandListSender();
                       m_MessagesList = new List<string>();
                       m_MessagesList.Add(m_Axis + "Speed=5566\r");
                       m_MessagesList.Add(m_Axis + "Accel=5566\r");
                       m_MessagesList.Add(m_Axis + "Decel=5566\r");
                       m_CommandListSender.Send(m_MessagesList, true);
                       m_MotionGeneralServices.SetMaxVel("A", Convert.ToInt32(this.original_maxvel));
                       // Buttons are re-enabled by the same rules used on load: btn_D only when
                       // unfreeze is set, and the brake test only when Shield is false.
                       btn_A.IsEnabled = true;
                       btn_C.IsEnabled = true;
                       if (Parameter.unfreeze)
                           btn_D.IsEnabled = true;
                       if (Parameter.Shield == false)
                       {
                           BTN_BrakeTest.IsEnabled = true;
                       }
                       btn_Stop.IsEnabled = true;
                       btn_getinfo.IsEnabled = true;
                   })
               );
            }
            else
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("自检尚未开始不需要中止！", "提示");
                }
                else
                {
                    System.Windows.MessageBox.Show("Self-test does not need to stop before it has started", "Tips");
                }

            }

        }

        private void btn_C_Click(object sender, RoutedEventArgs e)
        {
            // The report file sits in the folder btn_A_Click last chose. If it exists,
            // Process.Start opens it with the application that Windows associates with .txt files.
            if (File.Exists(Path.Combine(reportPath + "\\" + "自检报告.txt")))
            {
                if (!(reportPath + "\\" + "自检报告.txt").Equals(""))
                {
                    System.Diagnostics.Process.Start(Path.Combine(reportPath + "\\" + "自检报告.txt"));
                }
                else
                {
                    if (!Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("尚未生成报告！", "提示");
                    }
                    else if (Parameter.comboboxStyle)
                    {
                        System.Windows.MessageBox.Show("Report not yet generated", "Tips");
                    }
                }
            }
            else
            {
                // When no report file exists yet, a message is shown and the handler returns.
                System.Windows.MessageBox.Show("尚未生成测试报告！");
                return;

            }

        }
    }
}
