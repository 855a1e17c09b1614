/*
 * Reads a joint module's identity for the fix page. The click handler checks that eight parameter
 * boxes are filled and prints firmware, hardware, configuration and ID values into the guide log.
 * It then works out a motor generation and size from the serial-number box and from numeric boxes
 * read as hexadecimal digits, and prints a serial number, a model string and a delivery date.
 * Finally it starts a worker thread that polls a device-info flag and hands the comparison result
 * back to the UI thread. The fields DeviceType and eRobType carry values from the click handler to
 * that thread, and Change_Controls_IsEnabled is a toggle, so each path that disables the controls
 * must re-enable them exactly once.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Xml;
using LanleRia;
using BelviVo;
using System.Windows.Forms;
using System.Timers;
using System.Text.RegularExpressions; //正则表达式

namespace CyleZo
{
    /// <summary>
    /// FixPage.xaml 的交互逻辑
    /// </summary>
    public partial class FixPage : Window
    {
        #region 点击功能按钮
        /// <summary>
        /// Runs on the UI thread. The first toggle disables the inputs; the matching toggle comes
        /// either in the early return below or at the end of the callback that autoTest4
        /// dispatches.
        /// </summary>
        private void btn_getinfo_Click(object sender, RoutedEventArgs e)
        {
            Change_Controls_IsEnabled();
            // A box counts as unfilled only when its text is exactly empty or exactly one space,
            // so text of two spaces passes this check.
            if (txt_100.Text == "" || txt_100.Text == " " || txt_101.Text == "" || txt_101.Text == " " || txt_102.Text == "" || txt_102.Text == " " || txt_103.Text == "" || txt_103.Text == " " || 
                txt_104.Text == "" || txt_104.Text == " " || txt_105.Text == "" || txt_105.Text == " " || txt_106.Text == "" || txt_106.Text == " " || txt_107.Text == "" || txt_107.Text == " ")
            {
                //为空 或有空格标志
                if (!Parameter.comboboxStyle)
                { System.Windows.MessageBox.Show("参数核对中，请稍后再进行点击"); }
                else { System.Windows.MessageBox.Show("Parameter checking, please click again later"); }
                // Re-enables the controls here because returning early skips the worker thread
                // that would otherwise restore them.
                Change_Controls_IsEnabled();
                return;
            }
            //固件版本
            if (!Parameter.comboboxStyle)
            {
                // Each info line is written in the language chosen by Parameter.comboboxStyle
                // (false gives Chinese, true gives English), and the log is scrolled so the newest
                // line stays visible.
                txt_Guide.AppendText("固件版本号 :" + Parameter.softwareVersion);
                txt_Guide.AppendText("\r\n");
                txt_Guide.ScrollToEnd();
            }
            else
            {
                txt_Guide.AppendText("Firmware Version :" + Parameter.softwareVersion);
                txt_Guide.AppendText("\r\n");
                txt_Guide.ScrollToEnd();
            }
            //硬件版本
            if (!Parameter.comboboxStyle)
            {
                txt_Guide.AppendText("硬件版本号 :" + Parameter.HardVision);
                txt_Guide.AppendText("\r\n");
                txt_Guide.ScrollToEnd();
            }
            else
            {
                txt_Guide.AppendText("Hardware Version :" + Parameter.HardVision);
                txt_Guide.AppendText("\r\n");
                txt_Guide.ScrollToEnd();
            }
            //硬件配置
            if (!Parameter.comboboxStyle)
            {
                txt_Guide.AppendText("硬件配置参数 :" + Parameter.Hardware_Parameters);
                txt_Guide.AppendText("\r\n");
                txt_Guide.ScrollToEnd();
            }
            else
            {
                txt_Guide.AppendText("Hardware Parameters :" + Parameter.Hardware_Parameters);
                txt_Guide.AppendText("\r\n");
                txt_Guide.ScrollToEnd();
            }
            //ID
            if (!Parameter.comboboxStyle)
            {
                txt_Guide.AppendText("当前连接ID :" + Parameter.canId);
                txt_Guide.AppendText("\r\n");
                txt_Guide.ScrollToEnd();
            }
            else
            {
                txt_Guide.AppendText("Device ID :" + Parameter.canId);
                txt_Guide.AppendText("\r\n");
                txt_Guide.ScrollToEnd();
            }

            #region 查找对应控制板类型的文件
            // The Length > 9 guard covers the Substring calls at index 4 and index 8. Serials with
            // 0, 1 or 2 at index 4 take this path, and any exception from the lookup is swallowed,
            // so DeviceType then keeps its earlier value.
            if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") && (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1" || txt_sNo.Text.Substring(4, 1) == "2"))
            {
                try
                {
                    string temptxt = txt_sNo.Text.Substring(8, 1);
                    // Loads the Parameter2 section into Parameter.xmlDic2, then keeps the key
                    // whose value equals txt_101. If several keys match, the last one enumerated
                    // wins; if none match, DeviceType is left unchanged.
                    XmlReader.ContrastXml_(Fixpath, "Parameter2");
                    foreach (var entry in Parameter.xmlDic2)
                    { if (entry.Value == txt_101.Text) { DeviceType = entry.Key; } }

                    // Maps the generation names from the file to the tokens used later. Only the
                    // first character is used when the test serial is built, so 2ndMotor
                    // contributes "2".
                    if (DeviceType == "二代电机") { DeviceType = "2ndMotor"; }
                    else if (DeviceType == "三代电机") { DeviceType = "3ndMotor"; }
                    else if (DeviceType == "六代电机") { DeviceType = "6ndMotor"; }
                }
                catch { }
            }
            else if ((txt_sNo.Text.Length != 10 && txt_sNo.Text.Length != 11) || txt_sNo.Text.ToUpper().Contains("EROB"))
            {
                // Reached when the serial is not 10 or 11 characters long, or contains EROB but
                // failed the first test. Serials of exactly 10 or 11 characters without EROB skip
                // both lookups and keep the previous DeviceType.
                XmlReader.ContrastXml_(Fixpath, "Parameter2");
                foreach (var entry in Parameter.xmlDic2)
                { if (entry.Value == txt_101.Text) { DeviceType = entry.Key; } }
                if (DeviceType == "二代电机") { DeviceType = "2ndMotor"; }
                else if (DeviceType == "三代电机") { DeviceType = "3ndMotor"; }
                else if (DeviceType == "六代电机") { DeviceType = "6ndMotor"; }
            }
            #endregion

            #region 电机类型
            // Takes the size from the serial: three digits when index 4 is 0 or 1, and two digits
            // when it is 7, 8 or 9. Convert.ToInt32 drops leading zeros, so "eRob070..." gives
            // "70" and "eRob90..." gives "90". Otherwise XmlReader.EstimateType works out the type
            // from txt_105 to txt_107 against the Parameter6 section.
            if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") && (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1"))
            { eRobType = Convert.ToInt32(txt_sNo.Text.Substring(4, 3)).ToString(); }
            else if (txt_sNo.Text.Length > 9 && txt_sNo.Text.ToUpper().Contains("EROB") && (txt_sNo.Text.Substring(4, 1) == "8" || txt_sNo.Text.Substring(4, 1) == "9" || txt_sNo.Text.Substring(4, 1) == "7"))
            { eRobType = Convert.ToInt32(txt_sNo.Text.Substring(4, 2)).ToString(); }
            else { XmlReader.EstimateType(Fixpath, "Parameter6", txt_105.Text, txt_106.Text, txt_107.Text, out eRobType); }
            #endregion

            #region 没有对应的sn，显示内部序列号 序列号
            //内部序列号
            if (txt_12.Text == "0" || txt_13.Text == "0")
            {
                // Needs EROB, at least 11 characters, and one of the markers 1A to 3B anywhere in
                // the text, checked without regard to case.
                if (txt_sNo.Text != "" && txt_sNo.Text != " " && (txt_sNo.Text.ToUpper().Contains("EROB")) && (txt_sNo.Text.ToUpper().Contains("EROB")) && (txt_sNo.Text.Length >= 11) && ((txt_sNo.Text.ToUpper().Contains("1A")) || (txt_sNo.Text.ToUpper().Contains("2A")) || (txt_sNo.Text.ToUpper().Contains("3A")) || (txt_sNo.Text.ToUpper().Contains("1B")) || (txt_sNo.Text.ToUpper().Contains("2B")) || (txt_sNo.Text.ToUpper().Contains("3B"))))
                {
                    string size = string.Empty;
                    string type = string.Empty;
                    string year = string.Empty;
                    string test = string.Empty;
                    if (txt_sNo.Text.Substring(4, 1) == "0" || txt_sNo.Text.Substring(4, 1) == "1" || txt_sNo.Text.Substring(4, 1) == "2")
                    {
                        // Three-digit layout. For "EROB070I2A1" this gives size "070", type "I",
                        // year "2" and test "A".
                        size = txt_sNo.Text.Substring(4, 3);
                        type = txt_sNo.Text.Substring(7, 1);
                        year = txt_sNo.Text.Substring(8, 1);
                        test = txt_sNo.Text.Substring(9, 1);
                    }
                    else if (txt_sNo.Text.Substring(4, 1) == "7" || txt_sNo.Text.Substring(4, 1) == "8" || txt_sNo.Text.Substring(4, 1) == "9")
                    {
                        // Two-digit layout: every field sits one position further left than in the
                        // three-digit layout.
                        size = txt_sNo.Text.Substring(4, 2);
                        type = txt_sNo.Text.Substring(6, 1);
                        year = txt_sNo.Text.Substring(7, 1);
                        test = txt_sNo.Text.Substring(8, 1);
                    }
                    // GetDeviceType2 turns the parts into five strings, and their concatenation is
                    // parsed as one hexadecimal number.
                    GetDeviceType2(size, type, year, test, out string em, out string n1, out string en, out string n2, out string n3);
                    int nOut = Convert.ToInt32(em + n1 + en + n2 + n3, 16);

                    Readfun();
                }
            }
            else
            {
                try
                {
                    // Only txt_13 values above 69904 are formatted as five hex digits and passed
                    // to GetDeviceType, using the digits at indexes 0, 2, 3 and 4; the digit at
                    // index 1 is not passed. For example, 74565 gives "12345", which passes "1",
                    // "3", "4" and "5".
                    if (Convert.ToInt32(txt_13.Text) > 69904)
                    {
                        string sn_show = Convert.ToInt32(txt_13.Text).ToString("X5");
                        string seriesType = string.Empty;
                        string txtType = string.Empty;
                        string txtSize = string.Empty;
                        string txtSN = string.Empty;
                        GetDeviceType(sn_show.Substring(0, 1), sn_show.Substring(2, 1), sn_show.Substring(3, 1), sn_show.Substring(4, 1), out seriesType, out txtType, out txtSize, out txtSN);
                        if (seriesType != "" && txtType != "" && txtSize != "" && txtSN != "")
                        {
                            string txt_id = txt_12.Text;
                            // Pads on the left with zeros to eight characters, sleeping 1 ms per
                            // added zero; "123" becomes "00000123".
                            while (txt_id.Length < 8)
                            {
                                txt_id = "0" + txt_id;
                                Thread.Sleep(1);
                            }
                        }
                        else
                        {
                            string id = txt_12.Text;
                            while (id.Length < 8)
                            {
                                id = "0" + id;
                                Thread.Sleep(1);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            #region 性能区分
            // The leading hex digit of txt_13 overrides eRobType and the digit at index 3
            // overrides DeviceType, so these replace the serial-based values set above; an
            // unlisted digit keeps the earlier value. For example, 336704 gives "52340", so
            // eRobType becomes 142 and digit 4 gives 6ndMotor.
            if (txt_13.Text != "" && txt_13.Text != " ")
            {
                try
                {
                    // X5 sets a minimum width only, so values above 0xFFFFF or below zero produce
                    // more digits, and every position shifts.
                    string one = Convert.ToInt32(txt_13.Text).ToString("X5");
                    switch (one.Substring(0, 1))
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
                    switch (one.Substring(3, 1))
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
                        default:
                            break;
                    }
                }
                catch
                {
                }
            }

            #endregion
            #region 序列号
            string tsize = "";
            string ttype = "";
            string tyear = "";
            // TryParse leaves n13 at 0 on failure, so type1 becomes "00000". Its third digit 0
            // then selects the first branch, where tsize stays empty and nothing is printed.
            int.TryParse(txt_13.Text, out int n13);
            string type1 = n13.ToString("X5");
            // The third hex digit of txt_13 chooses the format. A 0 prints the size plus txt_12
            // padded to eight digits; any other value prints an eRob-prefixed serial with a type
            // letter and a fixed "1A".
            if (type1.Substring(2, 1) == "0")
            {
                //电机型号限定在070-170
                switch (type1.Substring(0, 1))
                {
                    case "1":
                        tsize = "070";
                        break;
                    case "2":
                        tsize = "080";
                        break;
                    case "3":
                        tsize = "090";
                        break;
                    case "4":
                        tsize = "110";
                        break;
                    case "5":
                        tsize = "142";
                        break;
                    case "6":
                        tsize = "170";
                        break;
                    case "7":
                        tsize = "070";
                        break;
                    case "8":
                        tsize = "070";
                        break;
                    default:
                        break;
                }

                ttype = txt_12.Text;
                while (ttype.Length < 8)
                { ttype = "0" + ttype; }

                // Prints only when the size digit is known and the padded txt_12, parsed as
                // decimal, is not zero. For example, 65536 gives "10000" and size 070, so txt_12
                // "123" prints 07000000123.
                if (tsize != "" && Convert.ToInt32(ttype) != 0)
                {
                    if (!Parameter.comboboxStyle) { txt_Guide.AppendText("关节序列号 :" + tsize + ttype + "\r\n"); txt_Guide.ScrollToEnd(); }
                    else { txt_Guide.AppendText("Module serial number:" + tsize + ttype + "\r\n"); txt_Guide.ScrollToEnd(); }
                }

            }
            else
            {
                // For example, 135424 gives "21100": size 080 and type I, so txt_12 "5" prints
                // eRob080I1A00000005. A third digit other than 1 or 2 leaves the type letter out.
                switch (type1.Substring(0, 1))//尺寸
                {
                    case "1":
                        tsize = "070";
                        break;
                    case "2":
                        tsize = "080";
                        break;
                    case "3":
                        tsize = "090";
                        break;
                    case "4":
                        tsize = "110";
                        break;
                    case "5":
                        tsize = "142";
                        break;
                    case "6":
                        tsize = "170";
                        break;
                    case "7":
                        tsize = "070";
                        break;
                    case "8":
                        tsize = "070";
                        break;
                    default:
                        break;
                }
                switch (type1.Substring(2, 1))
                {
                    case "1":
                        ttype = "I";
                        break;
                    case "2":
                        ttype = "T";
                        break;
                    default:
                        break;
                }
                tyear = txt_12.Text;
                while (tyear.Length < 8)
                { tyear = "0" + tyear; }
                if (!Parameter.comboboxStyle) { txt_Guide.AppendText("关节序列号 :eRob" + tsize + ttype + "1A" + tyear + "\r\n"); txt_Guide.ScrollToEnd(); }
                else { txt_Guide.AppendText("Module serial number:eRob" + tsize + ttype + "1A" + tyear + "\r\n"); txt_Guide.ScrollToEnd(); }
            }
            #endregion
            #region 序列号型号
            // The model string needs txt_13 and txt_16 both present and not "0". txt_16 is shown
            // as seven hex digits, and each digit selects one part of the model.
            if (txt_13.Text != "" && txt_13.Text != " " && txt_13.Text != "0" && txt_16.Text != "" && txt_16.Text != " " && txt_16.Text != "0")
            {
                type1 = n13.ToString("X5");
                // year holds the hex digits of txt_16, not a year. By index: 0 is type, 1 phobos,
                // 2 type2, 3 speed, 4 brake, 5 en and 6 type3.
                string year = Convert.ToInt32(txt_16.Text).ToString("X7");

                string size = "";
                string phobos = "";
                string harmonic = "";
                //图函
                string type = "";
                //信捷还是绝对
                string type2 = "";

                string type3 = "";
                string speed = "";

                string brake = "";

                switch (type1.Substring(0, 1))//尺寸
                {
                    case "1":
                        size = "70";
                        break;
                    case "2":
                        size = "80";
                        break;
                    case "3":
                        size = "90";
                        break;
                    case "4":
                        size = "110";
                        break;
                    case "5":
                        size = "142";
                        break;
                    case "6":
                        size = "170";
                        break;
                    case "7":
                        size = "70";
                        break;
                    case "8":
                        size = "70";
                        break;
                    default:
                        break;
                }
                switch (year.Substring(1, 1))
                {
                    case "1":
                        phobos = "F";
                        break;
                    case "2":
                        phobos = "H";
                        break;
                    default:
                        break;

                }//图函防爆

                switch (type1.Substring(1, 1))
                {
                    case "1":
                        harmonic = "50";
                        break;
                    case "2":
                        harmonic = "80";
                        break;
                    case "3":
                        harmonic = "100";
                        break;
                    case "4":
                        harmonic = "120";
                        break;
                    case "5":
                        harmonic = "160";
                        break;
                    default:
                        break;
                }

                switch (year.Substring(0, 1))
                {
                    case "1":
                        type = "I";
                        break;
                    case "2":
                        type = "T";
                        break;
                    case "3":
                        type = "BI";
                        break;
                    case "4":
                        type = "BT";
                        break;
                    default:
                        break;
                }

                switch (year.Substring(2, 1))
                {
                    case "1":
                        type2 = "F";
                        break;
                    case "2":
                        type2 = "B";
                        break;
                    default:
                        break;
                }//信捷
                switch (year.Substring(6, 1))
                {
                    case "1":
                        type3 = "S";
                        break;
                    case "2":
                        type3 = "M";
                        break;
                    case "3":
                        type3 = "HS";
                        break;
                    case "4":
                        type3 = "HM";
                        break;
                    default:
                        break;
                }

                // Only digit 1 sets a speed value, always 18; any other digit leaves it empty.
                if (year.Substring(3, 1) == "1")
                {
                    speed = "18";
                }//速比写死18

                switch (year.Substring(4, 1))
                {
                    case "1":
                        brake = "E";
                        break;
                    case "2":
                        brake = "C";
                        break;
                    default:
                        break;
                }//箱体类型
                string en = "";
                switch (year.Substring(5, 1))
                {
                    case "1":
                        en = "N";
                        break;
                    case "2":
                        en = "T";
                        break;
                    default:
                        break;
                }
                // A digit that matches no case adds an empty string, though the two dashes always
                // appear. For example, type1 "53xxx" with txt_16 17895697 (hex "1111111") gives
                // eRob142F100I-FS-18EN.
                string tmptxt = "eRob" + size + phobos + harmonic + type + "-" + type2 + type3 + "-" + speed + brake + en;

                if (!Parameter.comboboxStyle) { txt_Guide.AppendText("关节型号 :" + tmptxt); txt_Guide.AppendText("\r\n"); txt_Guide.ScrollToEnd(); }
                else { txt_Guide.AppendText("Module Type :" + tmptxt); txt_Guide.AppendText("\r\n"); txt_Guide.ScrollToEnd(); }
            }
            //出厂时间
            if (txt_14.Text != "")
            {
                // txt_14 as four hex digits: the first is years after 2020 and is parsed as
                // decimal, the second is the month in hex and the last two are the day in hex. For
                // example, 14879 is "3A1F", which gives 2023, month 10, day 31.
                string seriestwo = Convert.ToInt32(txt_14.Text).ToString("X4");
                int year_Nin = Convert.ToInt32(seriestwo.Substring(0, 1));
                int month_Nin = Convert.ToInt32(seriestwo.Substring(1, 1), 16);
                int day_Nin = Convert.ToInt32(seriestwo.Substring(2, 2), 16);
                if (!Parameter.comboboxStyle) { txt_Guide.AppendText("出厂时间 :" + (2020 + year_Nin) + "年" + month_Nin + "月" + day_Nin + "日\r\n"); txt_Guide.AppendText("\r\n"); txt_Guide.ScrollToEnd(); }
                else { txt_Guide.AppendText("Delivery time:" + (2020 + year_Nin) + "/" + month_Nin + "/" + day_Nin + "/\r\n"); txt_Guide.AppendText("\r\n"); txt_Guide.ScrollToEnd(); }
            }
            #endregion
            #endregion

            // The controls stay disabled while this thread runs; the callback that autoTest4
            // dispatches to the UI thread turns them back on.
            fileThread4 = new Thread(autoTest4);
            fileThread4.Start();
        }

        /// <summary>
        /// Runs on fileThread4. It first invokes ml on the UI thread and waits for it, then polls
        /// up to 150 times with 30 ms sleeps, about 4.5 seconds plus the time of each getflag call.
        /// </summary>
        private void autoTest4()
        {
            this.Dispatcher.Invoke(new Action(ml));
            bool gotInfo = false;
            while (true)
            {
                // times is a field. It is reset when the limit is hit and again in the UI
                // callback, so the next read starts counting from zero.
                times++;
                if (times > 150)
                { times = 0; break; }
                m_ParametersView.getflag();
                if (LanleRia.Parameter.GetDevInfo)
                {
                    // Clearing the flag as soon as it is seen keeps this reply from satisfying the
                    // next read's poll.
                    LanleRia.Parameter.GetDevInfo = false;
                    gotInfo = true;
                    break;
                }
                else { Thread.Sleep(30); }
            }
            // The rest reads and writes controls, so it runs on the UI thread through
            // Dispatcher.Invoke, while this worker thread waits for it to finish.
            this.Dispatcher.Invoke(new Action(
                () =>
                {
                    times = 0;
                    if (gotInfo)
                    {
                        string txt = "";
                        // A serial containing a marker from 1A to 3B is compared as typed.
                        // Otherwise a serial is built from eRobType and the first character of
                        // DeviceType, with the fixed suffix A1111110.
                        if (txt_sNo.Text.Length >= 10 && (txt_sNo.Text.ToUpper().Contains("EROB")))
                        {
                            #region 对比数据
                            if ((txt_sNo.Text.ToUpper().Contains("1A")) || (txt_sNo.Text.ToUpper().Contains("2A")) || (txt_sNo.Text.ToUpper().Contains("3A")) || (txt_sNo.Text.ToUpper().Contains("1B")) || (txt_sNo.Text.ToUpper().Contains("2B")) || (txt_sNo.Text.ToUpper().Contains("3B")))
                            { m_ParametersView.funtest(txt_sNo.Text, out txt); }
                            else
                            {
                                // A two-character size gets a leading 0: 70 with 3ndMotor gives
                                // eRob070I3A1111110. A three-character size such as 142 or 70F is
                                // used as is, giving eRob142I3A1111110 or eRob70FI3A1111110. Any
                                // other length leaves txt empty.
                                if (eRobType.Replace("Type", "").Length == 2)
                                {
                                    m_ParametersView.funtest("eRob0" + eRobType.Replace("Type", "") + "I" + DeviceType.Substring(0, 1) + "A1111110", out txt);
                                }
                                else if (eRobType.Replace("Type", "").Length == 3)
                                {
                                    m_ParametersView.funtest("eRob" + eRobType.Replace("Type", "") + "I" + DeviceType.Substring(0, 1) + "A1111110", out txt);
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            if (eRobType.Replace("Type", "").Length == 2)
                            {
                                // Serials that are short or lack EROB always take the built-serial
                                // path, with the same padding rule as above.
                                m_ParametersView.funtest("eRob0" + eRobType.Replace("Type", "") + "I" + DeviceType.Substring(0, 1) + "A1111110", out txt);
                            }
                            else if (eRobType.Replace("Type", "").Length == 3)
                            {
                                m_ParametersView.funtest("eRob" + eRobType.Replace("Type", "") + "I" + DeviceType.Substring(0, 1) + "A1111110", out txt);
                            }
                        }
                        // "!" ends the callback after re-enabling the controls, so nothing is
                        // printed.
                        if (txt == "!") { Change_Controls_IsEnabled(); return; }
                        else
                        {
                            // "yes" is shown as a fixed Chinese "parameters unchanged" message,
                            // whatever comboboxStyle is; any other text is printed as returned,
                            // followed by a blank line.
                            if (txt == "yes")
                            { txt_Guide.AppendText("参数未做修改"); }
                            else { txt_Guide.AppendText(txt); }
                            txt_Guide.AppendText("\r\n");
                            txt_Guide.AppendText("\r\n");
                        }
                    }
                    else//读取失败
                    {
                        // The flag is also cleared after a timeout, so a reply that arrives after
                        // polling stopped does not count for the next read.
                        Parameter.GetDevInfo = false;
                    }
                    Change_Controls_IsEnabled();
                }));
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Copies every edit of the serial box into LanleRia.Parameter.eRobSNo. For versions Q, L
        /// and C it also writes the text to the 初测界面//序列号 node in xmlpath2, once per change.
        /// </summary>
        private void txt_sNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            LanleRia.Parameter.eRobSNo = txt_sNo.Text;
            if (LanleRia.Parameter.Versions == "Q" || LanleRia.Parameter.Versions == "L" || LanleRia.Parameter.Versions == "C")
            {
                XmlWriter.writeNodeValue(xmlpath2, "初测界面//序列号", txt_sNo.Text);
            }
        }
        #endregion

        private void txt_13_TextChanged(object sender, TextChangedEventArgs e)
        {


        }

        /// <summary>
        /// Called by the timer on a thread-pool thread, so it marshals mo onto the UI thread and
        /// blocks until mo returns.
        /// </summary>
        void WaitCommand_2(Object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(mo));
        }

        /// <summary>
        /// Flips the state rather than setting it, using controls_isEnabled, which changes inside
        /// the dispatched action. Dispatcher.Invoke lets the worker thread call this method; on the
        /// UI thread the action runs directly.
        /// </summary>
        private void Change_Controls_IsEnabled()
        {
            if (controls_isEnabled)
            {
                //将按键设置为不可用
                Dispatcher.Invoke(new Action(() =>
                {
                    txt_sNo.IsEnabled = false;
                    btn_clear.IsEnabled= false;
                    btn_getinfo.IsEnabled = false;
                    btn_A.IsEnabled = false;
                    btn_B.IsEnabled = false;
                    btn_C.IsEnabled = false;
                    btn_Stop.IsEnabled = false;
                    BTN_BrakeTest.IsEnabled = false;
                    controls_isEnabled = false;
                }
                ));
            }
            else
            {
                //将按键设置为可用
                Dispatcher.Invoke(new Action(() =>
                {
                    txt_sNo.IsEnabled = true;
                    btn_clear.IsEnabled = true;
                    btn_getinfo.IsEnabled = true;
                    btn_A.IsEnabled = true;
                    btn_B.IsEnabled = true;
                    btn_C.IsEnabled = true;
                    btn_Stop.IsEnabled = true;
                    BTN_BrakeTest.IsEnabled = true;
                    controls_isEnabled = true;
                    // Brake test is turned off for version P, but Shield false turns it on again.
                    // The final state is off only when Versions is "P" and Shield is true.
                    if (Parameter.Versions == "P")
                    { BTN_BrakeTest.IsEnabled = false; }
                    if (!Parameter.Shield) { BTN_BrakeTest.IsEnabled = true; }
                }
                ));
            }
        }

        private void txt_12_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // When txt_12 becomes non-blank, a new one-shot 1 ms timer calls WaitCommand_2 off the
            // UI thread. AutoReset false makes it fire once, and each qualifying change creates
            // another timer.
            if (txt_12.Text != "" && txt_12.Text != " ")
            {
                #region 安规测试
                System.Timers.Timer myTimer2 = new System.Timers.Timer();
                myTimer2.Interval = 1;
                myTimer2.Elapsed += new ElapsedEventHandler(WaitCommand_2);
                myTimer2.AutoReset = false;
                myTimer2.Enabled = true;
                myTimer2.Start();
                #endregion
            }
        }
    }
}
