/*
 * Reads drive parameters through DataControlsUploader uploads into text boxes, works out which
 * module variant the drive is, and compares the readings with that variant's reference
 * ConfigFile.xml. On load, Getinfo fills the eight identification boxes txt_301–txt_308 and
 * Connect reads seventeen identity parameters. A polling thread then waits until those boxes are
 * filled, after which Getdata builds the reference path and GetEnd uploads every parameter that
 * file lists into the boxes registered by Bind. The path parts User, BrakeType, DeviceType,
 * eRobType, Reduction, Curr and LoadMultiT are instance fields shared by Getdata, funtest,
 * Get_QualityConfigFile and the check button, so the button relies on values left by an earlier
 * resolution. The check button runs error, parameter, encoder-jitter, firmware and torque checks
 * and writes results to txt_gui and, for some versions, to Quality.instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using LanleRia;
using VelraZo;
using PriveVel;
using BelviVo;
using System.Xml;
using System.IO;
using System.Windows.Threading;

using System.Threading;
using System.Threading.Tasks;

namespace CyleZo
{
    /// <summary>
    /// ParametersView.xaml 的交互逻辑
    /// </summary>
    public partial class ParametersView : Window
    {
        private CommandListSender m_CommandListSender;
        private List<string> m_MessagesList;
        /// <summary>
        /// Loop flag for the polling thread started in Connect: set true before the thread starts,
        /// cleared once Getdata has run or when the window closes.
        /// </summary>
        private bool tdStatus;
        /// <summary>
        /// Holds the most recently created uploader. Connect, GetEnd and Getinfo each replace it
        /// with a new instance rather than reusing it.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Command list passed to the uploader. It is rebuilt before every upload by one of the
        /// InitCommandListPara methods.
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// Maps each command string to the control that receives its value. It is rebuilt alongside
        /// m_CommandsList before each upload.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// Load-side encoder samples gathered by btn_ParameterChk_Click for version "C". They are
        /// recreated on every click, so old samples never carry over.
        /// </summary>
        private List<int> m_Loadpos;
        /// <summary>
        /// Motor-side encoder samples, filled in step with m_Loadpos from drPageList[14].
        /// </summary>
        private List<int> m_Currpos;
        /// <summary>
        /// Set to true by CaptureScreen after a screenshot has been saved; nothing in this class
        /// clears it.
        /// </summary>
        public bool funTriger;

        /// <summary>
        /// Builds the XAML controls first and then registers them with Bind, because Bind reads the
        /// txt_ fields that InitializeComponent creates.
        /// </summary>
        public ParametersView()
        {
            InitializeComponent();
            // Must run only once per instance: Dictionary.Add throws on a duplicate key, so a
            // second call would fail on the first entry.
            Bind();
        }

        /// <summary>
        /// Registers each parameter name with its display box. funtest and btn_ParameterChk_Click
        /// index datalist by the keys of the reference XML, so every key the reference file lists
        /// must appear here exactly as spelled, or the lookup throws KeyNotFoundException.
        /// </summary>
        private void Bind()
        {
            // The boxes run txt_1 to txt_99 and then continue at txt_200, so the names do not
            // follow the order of the keys one-to-one past ErrFunOn[2].
            datalist.Add("MinVBus", txt_1);
            datalist.Add("MaxVBus", txt_2);
            datalist.Add("RegenOn", txt_3);
            datalist.Add("RegenOff", txt_4);
            datalist.Add("ContCL", txt_5);
            datalist.Add("MaxTorque", txt_6);
            datalist.Add("PeakTime", txt_7);
            datalist.Add("MaxCurrErr", txt_8);
            datalist.Add("MaxPhaseCurr", txt_9);
            datalist.Add("MaxMotorCurr", txt_10);
            datalist.Add("MaxPwrTemp", txt_11);
            datalist.Add("MaxPosErr", txt_12);
            datalist.Add("RevPlim", txt_13);
            datalist.Add("FwdPlim", txt_14);
            datalist.Add("EmrgDec", txt_15);
            datalist.Add("MaxVel", txt_16);
            datalist.Add("MaxVelErr", txt_17);
            datalist.Add("StuckCurr", txt_18);
            datalist.Add("StuckTime", txt_19);
            datalist.Add("StuckVel", txt_20);
            datalist.Add("CurrGain", txt_21);
            datalist.Add("CurrKi", txt_22);
            datalist.Add("CurrDir", txt_23);
            datalist.Add("PosGain[1]", txt_24);
            datalist.Add("VelGain[1]", txt_25);
            datalist.Add("VelKi[1]", txt_26);
            datalist.Add("InjectVelAmp", txt_27);
            datalist.Add("InjectPosAmp", txt_28);
            datalist.Add("VelFiltOn[1]", txt_29);
            datalist.Add("VelFiltDef[1]", txt_30);
            datalist.Add("VelFiltDef[2]", txt_31);
            datalist.Add("VelFiltDef[3]", txt_32);
            datalist.Add("VelFiltOn[2]", txt_33);
            datalist.Add("VelFiltDef[6]", txt_34);
            datalist.Add("VelFiltDef[7]", txt_35);
            datalist.Add("VelFiltDef[8]", txt_36);
            datalist.Add("PosFiltOn[1]", txt_37);
            datalist.Add("PosFiltDef[1]", txt_38);
            datalist.Add("PosFiltDef[2]", txt_39);
            datalist.Add("PosFiltDef[3]", txt_40);
            datalist.Add("Accel", txt_41);
            datalist.Add("Decel", txt_42);
            datalist.Add("Speed", txt_43);
            datalist.Add("Jerk", txt_44);
            datalist.Add("RptWait", txt_45);
            datalist.Add("ControlBit", txt_46);
            datalist.Add("MotorType", txt_47);
            datalist.Add("PolePrs", txt_48);
            datalist.Add("ComtMode[1]", txt_49);
            datalist.Add("ComtMode[3]", txt_50);
            datalist.Add("ComtMode[2]", txt_51);
            datalist.Add("RateTorque", txt_52);
            datalist.Add("DynBrakeOn", txt_53);
            datalist.Add("MechBreakType", txt_54);
            datalist.Add("BreakVoltH", txt_55);
            datalist.Add("BreakTimer", txt_56);
            datalist.Add("BreakVoltL", txt_57);
            datalist.Add("OperationMode", txt_58);
            datalist.Add("CtrlSource", txt_59);
            datalist.Add("CANDelay", txt_60);
            datalist.Add("PoductType", txt_61);
            datalist.Add("MaxPWM", txt_62);
            datalist.Add("EncType", txt_63);
            datalist.Add("EncRes", txt_64);
            datalist.Add("MHardEncRes", txt_65);
            datalist.Add("AuxEncType", txt_66);
            datalist.Add("LoadEncRes", txt_67);
            datalist.Add("DualLoopOn", txt_68);
            datalist.Add("GearRatio", txt_69);
            datalist.Add("UseLoadMultiT", txt_70);
            datalist.Add("SoftPosErr", txt_71);
            datalist.Add("SoftVelErr", txt_72);
            datalist.Add("SoftStuckCurr", txt_73);
            datalist.Add("SoftStuckTime", txt_74);
            datalist.Add("SoftStuckVel", txt_75);
            datalist.Add("MAPTYPE", txt_76);
            datalist.Add("MapTable[1]", txt_77);
            datalist.Add("MapTable[2]", txt_78);
            datalist.Add("MapTable[3]", txt_79);
            datalist.Add("MapTable[4]", txt_80);
            datalist.Add("MapTable[5]", txt_81);
            datalist.Add("MapTable[6]", txt_82);
            datalist.Add("MapTable[7]", txt_83);
            datalist.Add("MapTable[8]", txt_84);
            datalist.Add("MapTable[9]", txt_85);
            datalist.Add("MapTable[10]", txt_86);
            datalist.Add("MapTable[100]", txt_87);
            datalist.Add("MapTable[101]", txt_88);
            datalist.Add("MapTable[102]", txt_89);
            datalist.Add("MapTable[103]", txt_90);
            datalist.Add("MapTable[104]", txt_91);
            datalist.Add("MapTable[105]", txt_92);
            datalist.Add("MapTable[106]", txt_93);
            datalist.Add("MapTable[107]", txt_94);
            datalist.Add("MapTable[108]", txt_95);
            datalist.Add("MapTable[109]", txt_96);
            datalist.Add("MapTable[110]", txt_97);
            datalist.Add("ErrFunOn[1]", txt_98);
            datalist.Add("ErrFunOn[2]", txt_99);
            datalist.Add("ErrFunOn[3]", txt_200);
            datalist.Add("ErrFunOn[4]", txt_201);
            datalist.Add("ErrFunOn[5]", txt_202);
            datalist.Add("ErrFunOn[6]", txt_203);
            datalist.Add("ErrFunOn[7]", txt_204);
            datalist.Add("ErrFunOn[8]", txt_205);
            datalist.Add("ErrFunOn[9]", txt_206);
            datalist.Add("ErrFunOn[10]", txt_207);
            datalist.Add("ErrFunOn[11]", txt_208);
            datalist.Add("ErrFunOn[12]", txt_209);
            datalist.Add("ErrFunOn[13]", txt_210);
            datalist.Add("ErrFunOn[14]", txt_211);
            datalist.Add("ErrFunOn[15]", txt_212);
            datalist.Add("ErrFunOn[16]", txt_213);
            datalist.Add("ErrFunOn[17]", txt_214);
            datalist.Add("ErrFunOn[18]", txt_215);
            datalist.Add("ErrFunOn[19]", txt_216);
            datalist.Add("ErrFunOn[20]", txt_217);
            datalist.Add("RSCOMMode", txt_218);
            datalist.Add("ResetLPos", txt_219);
            datalist.Add("LdEncOffset", txt_220);

            // The order matters: InitCommandStringToControlPara3 hands these boxes out by
            // position, so the first key of the "Parameter" section goes to txt_301, the second to
            // txt_302, and so on up to txt_308.
            Tboxlist.Clear();
            Tboxlist.Add(txt_301);
            Tboxlist.Add(txt_302);
            Tboxlist.Add(txt_303);
            Tboxlist.Add(txt_304);
            Tboxlist.Add(txt_305);
            Tboxlist.Add(txt_306);
            Tboxlist.Add(txt_307);
            Tboxlist.Add(txt_308);
        }


        /// <summary>
        /// 窗体激活
        /// </summary>
        public void Actfun()
        {
            // Brings this window to the foreground when another part of the program calls it.
            this.Activate();
        }


        private List<string> speedList = new List<string>();
        /// <summary>
        /// Eight identification boxes, filled by Bind and consumed by position in
        /// InitCommandStringToControlPara3.
        /// </summary>
        private List<Control> Tboxlist = new List<Control>();
        /// <summary>
        /// Parameter name to display control. The comparisons parse the control's text back out of
        /// Control.ToString().
        /// </summary>
        private Dictionary<string, Control> datalist = new Dictionary<string, Control>();
        public string HandOverDeviceType { get; set; }
        /// <summary>
        /// Lifecycle marker: "first" until the window loads, "" once Window_Loaded_1 runs, and
        /// "Close" after Window_Closed_1.
        /// </summary>
        public string m_ONOFF = "first";

        #region <页面证实与检验数据>

        /// <summary>
        /// 和界面同步关联
        /// </summary>
        /// <param name="sNo">机器序列号</param>
        /// <param name="info">返回处理失败的信息</param>
        public void funtest(string sNo, out string info)
        {
            // info returns "yes" when the reference file was found and every compared value
            // passed, "!" when no reference file exists and Spc is off, and otherwise the
            // accumulated mismatch messages.
            info = "";
            // ContrastXml_ fills LanleRia.Parameter.xmlDic2 with the named section of
            // EstimateType.xml. The loop that follows scans that dictionary, not the returned
            // string.
            string txt = XmlReader.ContrastXml_(Fixpath, "Parameter1");
            // There is no break, so when several entries share the text of txt_301 the last one
            // wins. When none match, User keeps whatever value it had before.
            foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
            {
                if (ic.Value == txt_301.Text)
                {
                    // Keeps only the second character of the matched key as the user folder name.
                    User = ic.Key.Substring(1, 1);
                }
            }

            // DeviceType is matched against the PolePrs reading in txt_101 here, unlike Getdata,
            // which matches against txt_302.
            txt = XmlReader.ContrastXml_(Fixpath, "Parameter2");
            foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
            {
                if (ic.Value == txt_101.Text)
                {
                    DeviceType = ic.Key;
                }
            }
            // Turns a localized generation label into the folder name used in the reference path.
            // Any other matched key is kept unchanged.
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
            // The serial number must have at least 7 characters for the three-character read, or
            // Substring throws here. That exception is not caught.
            if ((sNo.Substring(4, 1) == "0") || (sNo.Substring(4, 1) == "1") || (sNo.Substring(4, 1) == "2"))
            {
                // Three digits are parsed as an integer so leading zeros drop: characters "070" at
                // index 4–6 give eRobType "70", while "142" stays "142".
                eRobType = Convert.ToInt32(sNo.Substring(4, 3)).ToString();
            }
            else if ((sNo.Substring(4, 1) == "7") || (sNo.Substring(4, 1) == "8") || (sNo.Substring(4, 1) == "9"))
            {
                // For a leading 7, 8 or 9 only two characters are used, e.g. "80" gives "80".
                eRobType = Convert.ToInt32(sNo.Substring(4, 2)).ToString();
            }
            try
            {
                // GearRatio minus one names the reducer folder: a reading of 101 gives
                // "100reducer". A non-numeric or empty box leaves Reduction unchanged, because the
                // exception is swallowed.
                Reduction = (Convert.ToInt32(txt_102.Text) - 1).ToString() + "reducer";
            }
            catch { }
            // The CurrDir reading picks the Curr folder. Values other than "1" or "0" leave the
            // previous Curr in place.
            if (txt_105.Text == "1")
            {
                Curr = "Curr1";
            }
            else if (txt_105.Text == "0")
            {
                Curr = "Curr0";
            }
            if (txt_106.Text == "1")
            {
                LoadMultiT = "1";
            }
            else if (txt_106.Text == "0")
            {
                LoadMultiT = "0";
            }
            //10进制转16进制
            if ((tbox_222.Text != "") && (tbox_222.Text != " "))
            {
                // CustomArray[2] is read in decimal and formatted as at least five hex digits,
                // each selecting a path part. Example: 77888 gives "13040": digit 0 = '1' sets
                // eRobType "70", digit 1 = '3' sets "100reducer", and the digit at index 3 = '4'
                // sets "6ndMotor". These values override the ones derived from the serial number
                // and the GearRatio reading above.
                string HexVaule = Convert.ToInt32(tbox_222.Text).ToString("X5");
                //第1位表示减速箱规格
                switch (HexVaule.Substring(0, 1))
                {
                    // Hex digits not listed here leave eRobType as already derived from the serial
                    // number.
                    case "1":
                        eRobType = "70"; break;
                    case "2":
                        eRobType = "80"; break;
                    case "3":
                        eRobType = "90"; break;
                    case "4":
                        eRobType = "110"; break;
                    case "5":
                        eRobType = "142"; break;
                    case "6":
                        eRobType = "170"; break;
                    case "7":
                        eRobType = "70F"; break;
                    case "8":
                        eRobType = "70S"; break;
                }
                //第2位表示减速比
                switch (HexVaule.Substring(1, 1))
                {
                    case "1":
                        Reduction = "50reducer"; break;
                    case "2":
                        Reduction = "80reducer"; break;
                    case "3":
                        Reduction = "100reducer"; break;
                    case "4":
                        Reduction = "120reducer"; break;
                }
                //第3位表示电机代数
                switch (HexVaule.Substring(3, 1))
                {
                    // This switch reads index 3 of the hex string. A '1' or an unlisted digit
                    // keeps the DeviceType found from the PolePrs lookup.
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
                        DeviceType = "4ndMotor"; break;
                }
            }
            // CustomArray[4] is formatted as three hex digits that override LoadMultiT, Curr and
            // User in that order. Example: 545 gives "221": LoadMultiT "1", Curr "Curr1", User
            // "0".
            if ((tbox_111.Text != "") && (tbox_111.Text != " "))
            {
                string HexVaule = Convert.ToInt32(tbox_111.Text).ToString("X3");
                if (HexVaule.Substring(0, 1) == "1")
                {
                    LoadMultiT = "0";
                }
                else if (HexVaule.Substring(0, 1) == "2")
                {
                    LoadMultiT = "1";
                }
                if (HexVaule.Substring(1, 1) == "1")
                {
                    Curr = "Curr0";
                }
                else if (HexVaule.Substring(1, 1) == "2")
                {
                    Curr = "Curr1";
                }

                if (HexVaule.Substring(2, 1) == "1")
                {
                    User = "0";
                }
                else if (HexVaule.Substring(2, 1) == "2")
                {
                    User = "1";
                }

            }
            // A single-space text leaves BrakeType as set by a previous call. An empty text picks
            // the A–E brake folder.
            if (tbox_888.Text != " ")
            {
                if (tbox_888.Text == "")
                {
                    BrakeType = "MCXX.XX.X[A-E]";
                }
                else
                {
                    //10进制转16进制
                    string BrakeH = Convert.ToInt32(tbox_888.Text).ToString("X6");
                    // CustomArray[8] as six hex digits: a leading '6' selects the F brake folder.
                    // Any value below 0x100000 pads with a leading '0' and so falls into the A–E
                    // folder; 6291456 (0x600000) is the smallest value that selects F.
                    if (BrakeH.Substring(0, 1) == "6")
                    {
                        BrakeType = "MCXX.XX.XF";
                    }
                    else
                    {
                        BrakeType = "MCXX.XX.X[A-E]";
                    }
                }
            }


            // The path uses a copy so eRobType itself keeps "70F". The 70F folder is used only
            // when DeviceType is "4ndMotor"; every other generation reads the 70S folder.
            string d = eRobType;
            if (eRobType == "70F" && DeviceType != "4ndMotor")
            {
                d = "70S";
            }
            string FilePath;
            // The path is layered as user / brake / generation / size / reducer / Curr /
            // LoadMultiT, e.g.
            // ...\QualityConfigFile\0\MCXX.XX.X[A-E]\2ndMotor\70\100reducer\Curr1\0\ConfigFile.xml.
            FilePath =
                AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + User + "\\" + BrakeType + "\\" + DeviceType +
                "\\" + d + "\\" + Reduction + "\\" + Curr + "\\" + LoadMultiT + "\\ConfigFile.xml";

            if (!File.Exists(FilePath))
            {
                // With Spc set, a missing file falls back to the fixed default variant and
                // pre-sets info to "yes". BrakeType is kept from the lookup above, so the fallback
                // file must exist under that brake folder too.
                if (LanleRia.Parameter.Spc)
                {
                    info = "yes";
                    User = "0";
                    DeviceType = "2ndMotor";
                    eRobType = "70";
                    Reduction = "100reducer";
                    Curr = "Curr1";
                    LoadMultiT = "0";
                    FilePath =
AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + User + "\\" + BrakeType + "\\" + DeviceType +
"\\" + eRobType + "\\" + Reduction + "\\" + Curr + "\\" + LoadMultiT + "\\ConfigFile.xml";
                }
                else
                {
                    // Without Spc the method stops here and returns "!" after showing the path it
                    // tried.
                    info = "!";
                    MessageBox.Show("未匹配到该型号模组!" +FilePath);
                    return;
                }
            }

            // xmlDic is cleared before reading so keys from an earlier reference file cannot leak
            // into this comparison.
            LanleRia.Parameter.xmlDic.Clear();
            // DeryptOrder2 is called on the reference path before its keys and values are read,
            // and that read must come after it.
            MainWindow.instance.DeryptOrder2(FilePath, "");
            // Loads the "参数核对" section of the reference file into LanleRia.Parameter.xmlDic, which
            // drives the loop below.
            XmlReader.GetXMLKV(FilePath, "参数核对");
            // Any exception, such as a key missing from datalist or a non-numeric MapTable value,
            // ends the comparison silently. info then keeps only the messages gathered so far and
            // is never set to "yes".
            try
            {
                string exc = "";
                // Mismatch flag: 0 while every compared entry passes, set to 1 by the first
                // failure.
                int tt = 0;
                foreach (KeyValuePair<string, string> item in LanleRia.Parameter.xmlDic)
                {
                    // The loop stops at the first key that contains "ResetLPos" or "LdEncOffset".
                    // Any entries the reference file lists after that key are never compared here,
                    // so the order of keys in the file matters.
                    if ((item.Key.Contains("ResetLPos")) || (item.Key.Contains("LdEncOffset")))
                    {
                        break;
                    }
                    // A WPF TextBox's ToString() returns the type name, ": ", and its text, so
                    // kv[1] is the box's text. A box whose text is empty still yields two parts,
                    // while text with its own ':' is cut at that colon.
                    string[] kv = datalist[item.Key].ToString().Split(':');
                    // This guard only skips controls whose ToString() has no colon. Such entries
                    // are neither compared nor recoloured.
                    if (kv.Length > 1)
                    {
                        exc = kv[1].Replace(" ", "");
                        // MapTable entries are range-checked instead of compared with the
                        // reference value: |value| >= 500 fails, so -500 and 500 fail while 499
                        // passes.
                        if (item.Key.Contains("MapTable"))
                        {
                            if (Math.Abs(Convert.ToInt32(exc)) >= 500)
                            {
                                tt = 1;
                                // comboboxStyle picks the message language: false gives the
                                // Chinese text, true gives the English one.
                                if (!LanleRia.Parameter.comboboxStyle)
                                {
                                    info += item.Key + "值超出500范围\r\n";
                                }
                                else
                                {
                                    info += item.Key + " out of range(500)\r\n";
                                }
                                datalist[item.Key].Background = Brushes.Red;
                            }
                        }
                        else if (item.Key.Contains("ErrFunOn"))
                        {
                            // ErrFunOn entries must read exactly 0. Any other value fails
                            // regardless of the reference value.
                            if (Math.Abs(Convert.ToInt32(exc)) != 0)
                            {
                                tt = 1;
                                if (!LanleRia.Parameter.comboboxStyle)
                                {
                                    info += item.Key + "值异常\r\n";
                                }
                                else
                                {
                                    info += item.Key + " data error\r\n";
                                }
                                datalist[item.Key].Background = Brushes.Red;
                            }
                        }
                        else
                        {
                            // Re-splits the same text, so kv and exc still hold the box's text
                            // after the colon, now with spaces removed.
                            kv = datalist[item.Key].ToString().Split(':');
                            exc = exc.Replace(" ", "");
                            // A "0" is prefixed before comparing, so a reading of 5 is compared as
                            // "05" against the reference value.
                            if (item.Key == "EncType")
                            {
                                exc = "0" + exc;
                            }
                            // The comparison is a plain string match, so "1.0" and "1" differ. A
                            // match resets the box's background to white, clearing red from an
                            // earlier run.
                            if (exc != item.Value)
                            {
                                tt = 1;
                                if (!LanleRia.Parameter.comboboxStyle)
                                {
                                    info += item.Key + "值与出厂值不相等\r\n标准值 :  " + item.Value + "      当前值 :  " + exc + "\r\n";
                                }
                                else
                                {
                                    info += item.Key + " is not consistent with the factory parameters\r\nStandard value :  " + item.Value + "      Current value :  " + exc + "\r\n";
                                }
                                datalist[item.Key].Background = Brushes.Red;
                            }
                            else
                            {
                                datalist[item.Key].Background = Brushes.White;
                            }
                        }
                    }
                }
                // "yes" replaces info only when nothing failed. After the Spc fallback, a mismatch
                // leaves the "yes" prefix with the failure messages appended.
                if (tt == 0)
                {
                    info = "yes";
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 1到8组控制器返回值有联动性，等最后一项出赋值给bool值
        /// </summary>
        public void getflag()
        {
            // Runs through Dispatcher.Invoke, so a worker thread can call it and still read the
            // text boxes on the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // GetDevInfo becomes true only when MinVBus (txt_1), RSCOMMode (txt_218) and the
                // first and last identification boxes (txt_301, txt_308) all hold something other
                // than empty or a single space.
                if (txt_1.Text != "" && txt_1.Text != " " && txt_218.Text != "" && txt_218.Text != " " && txt_301.Text != "" && txt_301.Text != " " && txt_308.Text != "" && txt_308.Text != " ")
                {
                    Parameter.GetDevInfo = true;
                }
                else
                {
                    Parameter.GetDevInfo = false;
                }

            }));
        }
        #endregion
        /// <summary>
        /// Type is an optional model string passed through to Getdata. Window_Loaded_1 calls this
        /// with "", which sends Getdata down the XML-lookup branch.
        /// </summary>
        public void Connect(string Type = "")
        {
            // The window stays disabled until GetEnd finishes its uploads. If GetEnd finds no
            // reference file, it returns before re-enabling the window.
            this.IsEnabled = false;
            // Builds the seventeen identity parameters (txt_100–txt_110, tbox_111, tbox_222,
            // tbox_888 and the torque and version boxes) that path resolution reads.
            InitCommandListPara(out m_CommandsList);
            InitCommandStringToControlPara(out m_CommandStringToControl);

            //CAN数据发送器初始化 
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            // Upload starts with the same "A" argument used everywhere in this class. Results
            // arrive asynchronously, which is why a polling thread follows.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");

            // Set before the thread starts so its loop runs at least once.
            tdStatus = true;
            Thread thd = new Thread(() =>
            {
                // Polls every 200 ms. Each pass switches to the UI thread to read the boxes, and
                // the loop ends once Getdata has run or the window closes.
                while (tdStatus)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Waits for CustomArray[2] in tbox_222 plus all eight identification
                        // boxes. Getdata itself refuses to run unless txt_301–txt_308 are filled.
                        if ((tbox_222.Text != "") && (tbox_222.Text != " ") && txt_301.Text != "" && txt_301.Text != " " && txt_302.Text != "" && txt_302.Text != " " && txt_303.Text != "" && txt_303.Text != " "
                            && txt_304.Text != "" && txt_304.Text != " " && txt_305.Text != "" && txt_305.Text != " " && txt_306.Text != "" && txt_306.Text != " " && txt_307.Text != "" && txt_307.Text != " "
                            && txt_308.Text != "" && txt_308.Text != " ")
                        {
                            // Getdata runs inside Dispatcher.Invoke, so the whole resolution and
                            // GetEnd's scheduling happen on the UI thread.
                            Getdata(Type);
                            tdStatus = false;
                        }
                    }));
                    System.Threading.Thread.Sleep(200);
                }
            });
            // As a background thread it does not keep the process alive if the window closes while
            // values are still missing.
            thd.IsBackground = true;
            thd.Start();
        }

        /// <summary>
        /// Resolves each path part from the identification boxes and the Type string.
        /// CustomArray[4], CustomArray[2] and CustomArray[8] then override them, the result is
        /// stored in LanleRia.Parameter.xmlPath, and GetEnd is started.
        /// </summary>
        private void Getdata(string Type = "")
        {
            // Upper-casing lets the "EROB" test and the fixed-position reads below work for
            // lower-case input as well.
            Type = Type.ToUpper();
            // Button_Click_2 can reach this method before the uploads finish, so empty
            // identification boxes stop it with a message instead of building a partial path.
            if (txt_301.Text == "" || txt_301.Text == " " || txt_302.Text == "" || txt_302.Text == " " || txt_303.Text == "" || txt_303.Text == " " || txt_304.Text == "" || txt_304.Text == " "
               || txt_305.Text == "" || txt_305.Text == " " || txt_306.Text == "" || txt_306.Text == " " || txt_307.Text == "" || txt_307.Text == " " || txt_308.Text == "" || txt_308.Text == " ")
            {
                MessageBox.Show("参数核对中，请稍后再进行点击");
                return;
            }
            string txt = XmlReader.ContrastXml_(Fixpath, "Parameter1");

            foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
            {
                if (ic.Value == txt_301.Text)
                {
                    User = ic.Key.Substring(1, 1);
                }
            }
            // A model string of 9 or more characters that contains "EROB" supplies the generation
            // directly. Example: "EROB142A3" gives DeviceType "3ndMotor" from index 8.
            if (Type.Length >= 9 && Type.Contains("EROB"))
            {
                DeviceType = Type.Substring(8, 1) + "ndMotor";
                // A generation digit of '1' falls back to the same XML lookup used for non-model
                // input, matched against txt_302.
                if (DeviceType == "1ndMotor")
                {
                    txt = XmlReader.ContrastXml_(Fixpath, "Parameter2");
                    foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
                    {
                        if (ic.Value == txt_302.Text)
                        {
                            DeviceType = ic.Key;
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
            else
            {
                // Without a usable model string, DeviceType is the Parameter2 key whose value
                // equals txt_302, converted from the localized label where it is one of the three
                // known generations.
                txt = XmlReader.ContrastXml_(Fixpath, "Parameter2");
                foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
                {
                    if (ic.Value == txt_302.Text)
                    {
                        DeviceType = ic.Key;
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

            // Reduction becomes the Parameter3 key whose value equals txt_303.
            txt = XmlReader.ContrastXml_(Fixpath, "Parameter3");
            foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
            {
                if (ic.Value == txt_303.Text)
                {
                    Reduction = ic.Key;
                }
            }
            try
            {
                // Drops the key's first character to form the folder name. When Reduction is still
                // empty, Substring throws and the exception is swallowed, leaving it empty.
                Reduction = Reduction.Substring(1, Reduction.Length - 1);
            }
            catch { }
            txt = XmlReader.ContrastXml_(Fixpath, "Parameter4");
            foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
            {
                if (ic.Value == txt_304.Text)
                {
                    Curr = ic.Key;
                    // Keys other than the two mounting labels fall to "Curr0", so every matched
                    // key yields a valid Curr folder.
                    if (Curr == "反装")
                    {
                        Curr = "Curr1";
                    }
                    else if (Curr == "正装")
                    {
                        Curr = "Curr0";
                    }
                    else
                    {
                        Curr = "Curr0";
                    }
                }
            }
            txt = XmlReader.ContrastXml_(Fixpath, "Parameter5");
            foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
            {
                if (ic.Value == txt_305.Text)
                {
                    LoadMultiT = ic.Key;
                    // As with Curr, any key other than the two turn labels maps to "0".
                    if (LoadMultiT == "单圈")
                    {
                        LoadMultiT = "0";
                    }
                    else if (LoadMultiT == "多圈")
                    {
                        LoadMultiT = "1";
                    }
                    else
                    {
                        LoadMultiT = "0";
                    }
                }
            }
            // The three characters at index 4–6 give the size. A leading '0' is dropped:
            // "EROB070…" gives "70", while "EROB142…" gives "142".
            if (Type.Length >= 9 && Type.Contains("EROB"))
            {
                if (Type.Substring(4, 3).Substring(0, 1) == "0")
                {
                    eRobType = Type.Substring(5, 2);
                }
                else
                {
                    eRobType = Type.Substring(4, 3);
                }
            }
            else
            {
                // Without a model string, EstimateType derives eRobType from the Parameter6
                // section and txt_306–txt_308.
                XmlReader.EstimateType(Fixpath, "Parameter6", txt_306.Text, txt_307.Text, txt_308.Text, out eRobType);
            }
            // Same CustomArray[4] override as in funtest. It runs after the XML lookups, so the
            // hex digits take priority.
            if ((tbox_111.Text != "") && (tbox_111.Text != " "))
            {
                string HexVaule = Convert.ToInt32(tbox_111.Text).ToString("X3");
                if (HexVaule.Substring(0, 1) == "1")
                {
                    LoadMultiT = "0";
                }
                else if (HexVaule.Substring(0, 1) == "2")
                {
                    LoadMultiT = "1";
                }
                if (HexVaule.Substring(1, 1) == "1")
                {
                    Curr = "Curr0";
                }
                else if (HexVaule.Substring(1, 1) == "2")
                {
                    Curr = "Curr1";
                }
                if (HexVaule.Substring(2, 1) == "1")
                {
                    User = "0";
                }
                else if (HexVaule.Substring(2, 1) == "2")
                {
                    User = "1";
                }
            }
            // Same CustomArray[2] decoding as in funtest. Listed digits override eRobType,
            // Reduction and DeviceType, including a generation taken from the model string.
            if ((tbox_222.Text != "") && (tbox_222.Text != " "))
            {
                string HexVaule = Convert.ToInt32(tbox_222.Text).ToString("X5");
                //第1位表示减速箱规格
                switch (HexVaule.Substring(0, 1))
                {
                    case "1":
                        eRobType = "70"; break;
                    case "2":
                        eRobType = "80"; break;
                    case "3":
                        eRobType = "90"; break;
                    case "4":
                        eRobType = "110"; break;
                    case "5":
                        eRobType = "142"; break;
                    case "6":
                        eRobType = "170"; break;
                    case "7":
                        eRobType = "70F"; break;
                    case "8":
                        eRobType = "70S"; break;
                }
                //第2位表示减速比
                switch (HexVaule.Substring(1, 1))
                {
                    case "1":
                        Reduction = "50reducer"; break;
                    case "2":
                        Reduction = "80reducer"; break;
                    case "3":
                        Reduction = "100reducer"; break;
                    case "4":
                        Reduction = "120reducer"; break;
                }
                //第3位表示电机代数
                switch (HexVaule.Substring(3, 1))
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
                        DeviceType = "4ndMotor"; break;
                }
            }

            // A single-space text keeps the BrakeType from the previous resolution.
            if (tbox_888.Text != " ")
            {
                if (tbox_888.Text == "")
                {
                    BrakeType = "MCXX.XX.X[A-E]";
                }
                else
                {
                    //10进制转16进制
                    string BrakeH = Convert.ToInt32(tbox_888.Text).ToString("X6");
                    if (BrakeH.Substring(0, 1) == "6")
                    {
                        BrakeType = "MCXX.XX.XF";
                    }
                    else
                    {
                        BrakeType = "MCXX.XX.X[A-E]";
                    }
                }
            }
            string d = eRobType;
            if (eRobType == "70F" && DeviceType != "4ndMotor")
            {
                d = "70S";
            }
            // The resolved path is stored in the shared LanleRia.Parameter.xmlPath, which GetEnd
            // reads after its delay.
            LanleRia.Parameter.xmlPath = AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + User + "\\" + BrakeType + "\\" + DeviceType +
                "\\" + d + "\\" + Reduction + "\\" + Curr + "\\" + LoadMultiT + "\\ConfigFile.xml";

            // When the file is missing and Shield is off, the fixed default variant is used. With
            // Shield on, the missing path is kept and GetEnd reports it.
            if (!File.Exists(LanleRia.Parameter.xmlPath) && !Parameter.Shield)
            {
                User = "0";
                DeviceType = "2ndMotor";
                eRobType = "70";
                Reduction = "100reducer";
                Curr = "Curr1";
                LoadMultiT = "0";
                LanleRia.Parameter.xmlPath =
AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + User + "\\" + BrakeType + "\\" + DeviceType +
"\\" + eRobType + "\\" + Reduction + "\\" + Curr + "\\" + LoadMultiT + "\\ConfigFile.xml";
            }
            // GetEnd returns at once; its work runs later on the UI thread.
            GetEnd();
        }

        /// <summary>
        /// Waits, then for every key in the reference file starts a separate single-parameter
        /// upload into that key's datalist box, and finally re-enables the window.
        /// </summary>
        private void GetEnd()
        {
            Task.Factory.StartNew(() =>
            {
                // The task immediately hands its whole body back to the UI thread, so the sleep
                // and the upload setup below block the UI while they run.
                Dispatcher.Invoke(new Action(() =>
                {
                    // Gives the uploads started in Connect half a second before new ones are
                    // queued.
                    Thread.Sleep(500);
                    if (File.Exists(LanleRia.Parameter.xmlPath))
                    {
                        // Overwrites LanleRia.Parameter.xmlDic with the reference keys. No Clear()
                        // call precedes this read here, unlike in funtest and
                        // btn_ParameterChk_Click.
                        XmlReader.GetXMLKV(LanleRia.Parameter.xmlPath, "参数核对");
                        foreach (KeyValuePair<string, string> item in LanleRia.Parameter.xmlDic)
                        {
                            // One uploader per key: each call builds a fresh list and map holding
                            // only that parameter and its datalist box.
                            InitCommandListPara2(out m_CommandsList, item.Key);
                            // A reference key missing from datalist throws KeyNotFoundException
                            // here, inside the dispatched action, which has no handler.
                            InitCommandStringToControlPara2(out m_CommandStringToControl, item.Key, datalist[item.Key]);
                            //CAN数据发送器初始化 
                            m_DataControlsUploader = new DataControlsUploader();
                            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
                            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");
                            // Starts every box white, so red marks from an earlier check are
                            // cleared before new values arrive.
                            datalist[item.Key].Background = Brushes.White;
                        }
                    }
                    else
                    {
                        // The message shows CustomArray[2] in hex, as decoded by Getdata, next to
                        // the path tried. tbox_222 must hold a number or Convert.ToInt32 throws
                        // here.
                        string message = "获取模组信息失败！"
+"\r\n"
+ "CustomArray[2] = " + Convert.ToInt32(tbox_222.Text).ToString("X5")
+ "\r\n" +
LanleRia.Parameter.xmlPath;
                        MessageBox.Show(message, "提示");
                        return;
                    }
                    // Reached only when the reference file exists. The missing-file branch returns
                    // first, leaving the window disabled.
                    this.IsEnabled = true;
                }));
            });
        }
        /// <summary>
        /// Fills txt_301–txt_308 with the parameters named by the "Parameter" section of
        /// EstimateType.xml; Connect's polling thread waits on those boxes.
        /// </summary>
        public void Getinfo()
        {
            InitCommandListPara3(out m_CommandsList);
            InitCommandStringToControlPara3(out m_CommandStringToControl);

            //CAN数据发送器初始化 
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");
        }
        /// <summary>
        /// Each key of the "Parameter" section becomes one entry of the upload command list, in
        /// dictionary order.
        /// </summary>
        private void InitCommandListPara3(out List<string> commandsList)
        {
            commandsList = new List<string>();
            // ContrastXml refills LanleRia.Parameter.xmlDic2, which the loop then walks.
            XmlReader.ContrastXml(Fixpath, "Parameter");
            foreach (KeyValuePair<string, string> aa in LanleRia.Parameter.xmlDic2)
            {
                RetrieveData.CommandsListVision(aa.Key, commandsList);
            }
        }
        /// <summary>
        /// Pairs the n-th key of the "Parameter" section with Tboxlist[n], so the section must list
        /// no more than eight keys or the index throws ArgumentOutOfRangeException.
        /// </summary>
        private void InitCommandStringToControlPara3(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            XmlReader.ContrastXml(Fixpath, "Parameter");
            int n = 0;
            foreach (KeyValuePair<string, string> aa in LanleRia.Parameter.xmlDic2)
            {
                RetrieveData.CommandsDictVision(aa.Key, Tboxlist[n], commandStringToControl);
                n += 1;
            }
            n = 0;
        }
        /// <summary>
        /// Path parts shared across methods. Each resolution overwrites only the parts it can
        /// determine, so an unmatched lookup keeps the previous run's value.
        /// </summary>
        string User = "";
        string DeviceType = "";
        string BrakeType = "";
        string eRobType = "";
        string Reduction = "";
        string Curr = "";
        string LoadMultiT = "";
        /// <summary>
        /// Mapping file between the identification readings and the labels used to build the
        /// reference path. It is read in sections named Parameter and Parameter1 to Parameter6.
        /// </summary>
        public string Fixpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,@"CyleZoDriver\EstimateType.xml");

        /// <summary>
        /// Builds a one-entry command list for a single parameter name; GetEnd calls it once per
        /// reference key.
        /// </summary>
        private void InitCommandListPara2(out List<string> commandsList, string str)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision(str,commandsList);
        }
        /// <summary>
        /// Builds a one-entry map tying the parameter name to the given control.
        /// </summary>
        private void InitCommandStringToControlPara2(out Dictionary<string, Control> commandStringToControl, string str, Control m_Control)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision(str, m_Control, commandStringToControl);
        }

        /// <summary>
        /// Forwards every uploader's end-of-upload notice as this window's UploadEndedEvent, with
        /// fresh empty event arguments. The original sender and message are not passed on.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                return;
            }));
            // The null check avoids invoking an event with no subscribers, which would throw
            // NullReferenceException.
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }

        }

        /// <summary>
        /// Forwards uploader errors as ErrorEvent, except for the two move commands when their
        /// message contains no "=".
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if ((sender is Move_Ptp_Absolute) || (sender is Move_Ptp_Relative))
            {
                // For Move_Ptp_Absolute or Move_Ptp_Relative senders, a message without "="
                // returns here and no ErrorEvent is raised.
                int len = e.Message.IndexOf("=");
                if (len < 0)
                {
                    return;
                }
                else
                {
                    string tCmd = e.Message.Substring(1, len - 1); //forward direction delete "="
                }
            }
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                return;
            }));
            // Raised with new empty arguments, so subscribers cannot see the original error
            // message.
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        public event SimpleEvent UploadEndedEvent;

        public event SimpleEvent DownloadEndedEvent;

        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Getinfo must run first: it starts the uploads that fill txt_301–txt_308, which Connect's
        /// polling thread then waits for.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

            m_ONOFF = "";
            Getinfo();
            Connect();
        }

        private void Window_Closed_1(object sender, EventArgs e)
        {
            // Marks the view as closed for code that reads m_ONOFF.
            m_ONOFF = "Close";
            RetrieveData.ViewClose();
            // Ends the polling thread's loop if it is still waiting for values.
            tdStatus = false;
        }

        /// <summary>
        /// The order of these seventeen names must match the controls paired in
        /// InitCommandStringToControlPara, since the two are built separately for the same upload.
        /// </summary>
        private void InitCommandListPara(out List<string> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("PosFiltDef[2]", commandsList);
            RetrieveData.CommandsListVision("PolePrs", commandsList);
            RetrieveData.CommandsListVision("GearRatio", commandsList);
            RetrieveData.CommandsListVision("ContCL", commandsList);
            RetrieveData.CommandsListVision("MaxTorque", commandsList);
            RetrieveData.CommandsListVision("CurrDir", commandsList);
            RetrieveData.CommandsListVision("UseLoadMultiT", commandsList);
            RetrieveData.CommandsListVision("ComtMode[4]", commandsList);
            RetrieveData.CommandsListVision("BreakVoltL", commandsList);

            // The CustomArray entries feed the hex decoding used to pick the reference folder: [4]
            // for LoadMultiT/Curr/User, [2] for size/reducer/generation, [8] for the brake type,
            // and [5] for the torque-sensor digit.
            RetrieveData.CommandsListVision("CustomArray[4]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[2]", commandsList);
            RetrieveData.CommandsListVision("TorqueSensor[1]", commandsList);
            RetrieveData.CommandsListVision("TorqueSensor[2]", commandsList);
            RetrieveData.CommandsListVision("TorqueSensor[3]", commandsList);
            RetrieveData.CommandsListVision("HardVersion", commandsList);
            RetrieveData.CommandsListVision("CustomArray[5]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[8]", commandsList);
        }
        /// <summary>
        /// Pairs each name from InitCommandListPara with the box that shows it. The funtest and
        /// Getdata path decoding reads these particular boxes.
        /// </summary>
        private void InitCommandStringToControlPara(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            // txt_100–txt_110 display readings that path resolution uses directly: txt_102
            // GearRatio, txt_105 CurrDir, txt_106 UseLoadMultiT and txt_107 ComtMode[4].
            RetrieveData.CommandsDictVision("PosFiltDef[2]", txt_100, commandStringToControl);
            RetrieveData.CommandsDictVision("PolePrs", txt_101, commandStringToControl);
            RetrieveData.CommandsDictVision("GearRatio", txt_102, commandStringToControl);
            RetrieveData.CommandsDictVision("ContCL", txt_103, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxTorque", txt_104, commandStringToControl);
            RetrieveData.CommandsDictVision("CurrDir", txt_105, commandStringToControl);
            RetrieveData.CommandsDictVision("UseLoadMultiT", txt_106, commandStringToControl);
            RetrieveData.CommandsDictVision("ComtMode[4]", txt_107, commandStringToControl);
            RetrieveData.CommandsDictVision("BreakVoltL", txt_110, commandStringToControl);
            // The tbox_ fields carry the encoded CustomArray words; path resolution checks them
            // for empty or single-space text before decoding.
            RetrieveData.CommandsDictVision("CustomArray[4]", tbox_111, commandStringToControl);

            RetrieveData.CommandsDictVision("CustomArray[2]", tbox_222, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqueSensor[1]", txt_TorqueSensor1, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqueSensor[2]", txt_TorqueSensor2, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqueSensor[3]", txt_TorqueSensor3, commandStringToControl);
            RetrieveData.CommandsDictVision("HardVersion", txt_HardVersion, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[5]", txt_CustomArray5, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[8]", tbox_888, commandStringToControl);

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        #region //<主要校验函数>
        /// <summary>
        /// Runs the full check in order: reference file exists, no drive error, every reference
        /// parameter matches, and then (version "C") encoder jitter, firmware match, the
        /// ComtMode[4] value and the torque data. Each failure shows a message, calls
        /// Quality.instance.outputdata() and stops.
        /// </summary>
        private void btn_ParameterChk_Click(object sender, RoutedEventArgs e)
        {
            // Version "C" mirrors every message into Quality.instance, so its log is cleared at
            // the start of each check.
            if (LanleRia.Parameter.Versions == "C")
                Quality.instance.txt_clear();
            // New lists per click, so encoder samples from an earlier run never mix into this one.
            m_Currpos = new List<int>();
            m_Loadpos = new List<int>();
            txt_gui.Clear();
            m_Loadpos.Clear();
            m_Currpos.Clear();
            // txt_217 holds ErrFunOn[20], one of the last parameters GetEnd uploads, so an empty
            // box means the uploads are not complete.
            if ((txt_217.Text == "") || (txt_217.Text == " "))
            {
                MessageBox.Show("请在获取全部模组参数后再进行核对");
                return;
            }
            // Uses the path parts left by the last Getdata or funtest, with the same 70F→70S
            // folder rule.
            string ele = eRobType;
            if (eRobType == "70F" && DeviceType != "4ndMotor")
            {
                ele = "70S";
            }
            // BrakeType is recomputed from CustomArray[8] because its value may have arrived after
            // Getdata ran.
            if (tbox_888.Text != " ")
            {
                if (tbox_888.Text == "")
                {
                    BrakeType = "MCXX.XX.X[A-E]";
                }
                else
                {
                    if (Convert.ToInt32(tbox_888.Text).ToString("X6").Substring(0, 1) == "6")
                    {
                        BrakeType = "MCXX.XX.XF";
                    }
                    else
                    {
                        BrakeType = "MCXX.XX.X[A-E]";
                    }
                }
            }
            // Failure flag: any mismatch or exception during comparison sets it to 1.
            int tt = 0;
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + User + "\\" + BrakeType + "\\" + 
                                DeviceType + "\\" + ele + "\\" + Reduction + "\\" + Curr + "\\" + LoadMultiT + "\\ConfigFile.xml";
            // A missing reference file is reported with the resolved parts so the operator can see
            // which variant was assumed.
            if (!File.Exists(filePath))
            {
                txt_gui.AppendText("未匹配到该型号模组!\r\n" + User + " " + DeviceType + " " + eRobType + " " + Reduction + " " + Curr + " " + LoadMultiT + "\r\n\r\n");
                if (LanleRia.Parameter.Versions == "C")
                    Quality.instance.Addtext("未匹配到该型号模组!\r\n" + User + " " + DeviceType + " " + eRobType + " " + Reduction + " " + Curr + " " + LoadMultiT + "\r\n\r\n");
                MessageBox.Show("未匹配到该型号模组!\r\n" + User + " " + DeviceType + " " + eRobType + " " + Reduction + " " + Curr + " " + LoadMultiT + "\r\n\r\n");
                return;
            }
            #region 报错检查
            LanleRia.Parameter.xmlDic.Clear();
            // Turns folder names back into localized labels for the confirmation text: "2ndMotor"
            // becomes the generation label and "100reducer" the ratio label.
            string Grade = DeviceType.Replace("ndMotor", "代电机");
            string Level = Reduction.Replace("reducer", "减速比");
            string Current = "";
            // Character 4 of "Curr0" or "Curr1" is the digit, so "Curr1" selects the reverse-mount
            // label and anything else the forward one.
            if (Curr.Substring(4, 1) == "1")
            {
                Current = "反装";
            }
            else
            {
                Current = "正装";
            }
            string Coil = "";
            if (LoadMultiT == "1")
            {
                Coil = "多圈";
            }
            else
            {
                Coil = "单圈";
            }
            // Versions Q and C show the full variant description; L and P omit mounting and turn
            // type; other versions show none.
            if (LanleRia.Parameter.Versions == "Q" || LanleRia.Parameter.Versions == "C")
            {
                txt_gui.AppendText("请确认当前模组是否为：\r\n" + User + " " + Grade + " " + eRobType + "型号 " + Level + " " + Current + " " + Coil + "\r\n\r\n");
                if (LanleRia.Parameter.Versions == "C")
                    Quality.instance.Addtext("请确认当前模组是否为：\r\n" + User + " " + Grade + " " + eRobType + "型号 " + Level + " " + Current + " " + Coil + "\r\n\r\n");
            }
            else if (LanleRia.Parameter.Versions == "L" || LanleRia.Parameter.Versions == "P")
            {
                txt_gui.AppendText("请确认当前模组是否为：\r\n" + User + " " + Grade + " " + eRobType + "型号 " + Level + "\r\n\r\n");
            }
            // drPageList[0] equal to "3110" or "0" counts as no fault. Any other value ends the
            // check after showing the description for errCodeNumber.
            if (LanleRia.Parameter.drPageList[0] == "3110" || LanleRia.Parameter.drPageList[0] == "0")
            {
                txt_gui.AppendText("当前模组无报错信息\r\n\r\n");
                if (LanleRia.Parameter.Versions == "C")
                    Quality.instance.Addtext("当前模组无报错信息\r\n\r\n");
            }
            else
            {
                txt_gui.AppendText("模组报错!\r\n" + "错误信息: " + FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(LanleRia.Parameter.errCodeNumber) + "\r\n\r\n");
                if (LanleRia.Parameter.Versions == "C")
                    Quality.instance.Addtext("模组报错!\r\n" + "错误信息: " + FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(LanleRia.Parameter.errCodeNumber) + "\r\n\r\n");
                // This stop path calls Quality.instance.outputdata() for every version, so
                // Quality.instance must exist here.
                MessageBox.Show("模组报错，测试中止！");
                Quality.instance.outputdata();
                return;
            }
            #endregion
            // xmlDic was cleared just above, so only this reference file's keys are compared.
            XmlReader.GetXMLKV(filePath, "参数核对");
            try
            {
                // Unlike funtest this loop does not stop at ResetLPos or LdEncOffset, so every
                // reference key is checked.
                foreach (KeyValuePair<string, string> item in LanleRia.Parameter.xmlDic)
                {
                    // kv[1] is the text after the first colon of the TextBox's ToString(); if
                    // there is no colon, indexing kv[1] throws and the catch below marks the check
                    // failed.
                    string[] kv = datalist[item.Key].ToString().Split(':');

                    // ResetLPos is skipped when its box is empty, so a drive that did not report
                    // it does not fail the check.
                    if (item.Key == "ResetLPos" && (txt_219.Text == "" || txt_219.Text == " "))
                    {
                        continue;
                    }
                    kv[1] = kv[1].Replace(" ", "");
                    if (item.Key.Contains("MapTable"))
                    {
                        // Same rule as funtest: |value| >= 500 fails; non-numeric text throws into
                        // the catch below.
                        if (Math.Abs(Convert.ToInt32(kv[1])) >= 500)
                        {
                            txt_gui.AppendText(item.Key + "值超出500范围\r\n\r\n");
                            if (LanleRia.Parameter.Versions == "C")
                                Quality.instance.Addtext(item.Key + "值超出500范围\r\n\r\n");
                            datalist[item.Key].Background = Brushes.Red;
                            tt = 1;
                        }
                    }
                    else if (item.Key.Contains("ErrFunOn"))
                    {
                        // ErrFunOn entries must read 0.
                        if (Math.Abs(Convert.ToInt32(kv[1])) != 0)
                        {
                            txt_gui.AppendText(item.Key + "值异常\r\n\r\n");
                            if (LanleRia.Parameter.Versions == "C")
                                Quality.instance.Addtext(item.Key + "值异常\r\n\r\n");
                            datalist[item.Key].Background = Brushes.Red;
                            tt = 1;
                        }
                    }
                    else
                    {
                        kv = datalist[item.Key].ToString().Split(':');
                        if (item.Key == "ResetLPos" && (txt_219.Text == "" || txt_219.Text == " "))
                        {
                            continue;
                        }
                        kv[1] = kv[1].Replace(" ", "");
                        // The reading gets a leading "0" before comparison, matching how funtest
                        // handles EncType.
                        if (item.Key == "EncType")
                        {
                            kv[1] = "0" + kv[1];
                        }
                        // Exact string comparison with the reference value. A match clears the red
                        // background left by an earlier run.
                        if (kv[1] != item.Value)
                        {
                            tt = 1;
                            txt_gui.AppendText(item.Key + "值不相等\r\n标准值 :  " + item.Value + "      当前值 :  " + kv[1] + "\r\n\r\n");
                            if (LanleRia.Parameter.Versions == "C")
                                Quality.instance.Addtext(item.Key + "值不相等\r\n标准值 :  " + item.Value + "      当前值 :  " + kv[1] + "\r\n\r\n");
                            datalist[item.Key].Background = Brushes.Red;
                        }
                        else
                        {
                            datalist[item.Key].Background = Brushes.White;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                // An exception counts as a failure, so a comparison that could not finish never
                // reports success.
                tt = 1;
                MessageBox.Show(er.Message);
            }
            if (tt == 0)
            {
                txt_gui.AppendText("出厂参数核对无误！\r\n\r\n");
                if (LanleRia.Parameter.Versions == "C")
                    Quality.instance.Addtext("出厂参数核对无误！\r\n\r\n");
            }
            else
            {
                txt_gui.AppendText("出厂参数错误，请停止测试！\r\n\r\n");
                if (LanleRia.Parameter.Versions == "C")
                    Quality.instance.Addtext("出厂参数错误，请停止测试！\r\n\r\n");
                MessageBox.Show("出厂参数错误，请停止测试！联系研发工程师查看");
                Quality.instance.outputdata();
                return;
            }
            if (LanleRia.Parameter.Versions == "C")
            {
                Quality.instance.Addtext("开始获取编码器读数，请勿进行其他操作！\r\n");
                txt_gui.AppendText("开始获取编码器读数，请勿进行其他操作！\r\n");
            }
            // Sample counter for the jitter loop below.
            int times = 0;
            // The sampling runs on a worker thread so the UI keeps updating. All results are then
            // shown from Dispatcher.Invoke on the UI thread.
            Task.Factory.StartNew(() =>
            {
                if (LanleRia.Parameter.Versions == "C")
                {
                    // Takes six samples one second apart, about 5 s from first to last. Each
                    // sample parses drPageList[14] (motor side) and drPageList[8] (load side)
                    // after removing thousands separators.
                    do
                    {
                        try
                        {
                            // A failed parse shows a message and skips that sample, but the
                            // counter still advances, so fewer than six values may be collected.
                            m_Currpos.Add(Convert.ToInt32(LanleRia.Parameter.drPageList[14].Replace(",", "")));
                            m_Loadpos.Add(Convert.ToInt32(LanleRia.Parameter.drPageList[8].Replace(",", "")));
                        }
                        catch (Exception er)
                        {
                            MessageBox.Show(er.Message);
                        }
                        times++;
                        System.Threading.Thread.Sleep(1000);
                    }
                    while (times < 6);
                }
                Dispatcher.Invoke(new Action(() =>
                {
                    if (LanleRia.Parameter.Versions == "C")
                    {
                        try
                        {
                            // Max and Min throw InvalidOperationException on an empty list, which
                            // happens when every parse failed; the catch shows that message.
                            txt_gui.AppendText("电机端5S跳动幅度： " + m_Currpos.Max().ToString() + " - " + m_Currpos.Min().ToString() + " = "
                                + (m_Currpos.Max() - m_Currpos.Min()).ToString() + "\r\n");
                            txt_gui.AppendText("负载端5S跳动幅度： " + m_Loadpos.Max().ToString() + " - " + m_Loadpos.Min().ToString() + " = "
                                + (m_Loadpos.Max() - m_Loadpos.Min()).ToString() + "\r\n\r\n");
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    try
                    {
                        if (LanleRia.Parameter.Versions == "C")
                        {
                            if (LanleRia.Parameter.Versions == "C")
                            {
                                Quality.instance.Addtext("电机端5S跳动幅度： " + m_Currpos.Max().ToString() + " - " + m_Currpos.Min().ToString() + " = "
                                    + (m_Currpos.Max() - m_Currpos.Min()).ToString() + "\r\n");
                                Quality.instance.Addtext("负载端5S跳动幅度： " + m_Loadpos.Max().ToString() + " - " + m_Loadpos.Min().ToString() + " = "
                                    + (m_Loadpos.Max() - m_Loadpos.Min()).ToString() + "\r\n\r\n");
                            }
                            // A spread of 6 counts or more fails: samples ranging 1000–1005
                            // (spread 5) pass, 1000–1006 (spread 6) stop the test.
                            if ((m_Currpos.Max() - m_Currpos.Min()) >= 6)
                            {
                                txt_gui.AppendText("电机端编码器位置跳动幅度超出范围\r\n\r\n");
                                if (LanleRia.Parameter.Versions == "C")
                                    Quality.instance.Addtext("电机端编码器位置跳动幅度超出范围\r\n\r\n");
                                MessageBox.Show("电机端编码器位置跳动幅度超出范围,测试已停止");
                                Quality.instance.outputdata();
                                return;
                            }
                            if ((m_Loadpos.Max() - m_Loadpos.Min()) >= 6)
                            {
                                txt_gui.AppendText("负载端编码器位置跳动幅度超出范围\r\n\r\n");
                                if (LanleRia.Parameter.Versions == "C")
                                    Quality.instance.Addtext("负载端编码器位置跳动幅度超出范围\r\n\r\n");
                                MessageBox.Show("负载端编码器位置跳动幅度超出范围，测试已停止");
                                Quality.instance.outputdata();
                                return;
                            }
                        }
                        // The three match flags are shared statics, so they are reset before each
                        // evaluation.
                        LanleRia.Parameter.ok1 = false;
                        LanleRia.Parameter.ok2 = false;
                        LanleRia.Parameter.ok3 = false;
                        // fwide encodes the firmware match parameters one character each. An empty
                        // or null value stops the test in the else branch below.
                        string txt1 = LanleRia.Parameter.fwide;
                        if (txt1 != "" && txt1 != null)
                        {
                            //固件与减速箱型号匹配
                            if ((txt1.Substring(1, 1) == "2" && LanleRia.Parameter.versionArray[1].Substring(LanleRia.Parameter.versionArray[1].Length - 1) == "1") ||
                            (txt1.Substring(1, 1) == "1" && LanleRia.Parameter.versionArray[1].Substring(LanleRia.Parameter.versionArray[1].Length - 1) == "0"))
                            {
                                // ok1 pairs fwide[1] with the last character of versionArray[1]:
                                // '2' needs '1', and '1' needs '0'.
                                LanleRia.Parameter.ok1 = true;
                            }
                            //固件与控制器型号匹配
                            if ((LanleRia.Parameter.fwide.Substring(2, 1) == "1" && LanleRia.Parameter.versionArray[1].Substring(0, 1) == "1") ||
                            (LanleRia.Parameter.fwide.Substring(2, 1) == "2" && LanleRia.Parameter.versionArray[1].Substring(0, 1) == "5"))
                            {
                                // ok2 pairs fwide[2] with the first character of versionArray[1]:
                                // '1' needs '1', and '2' needs '5'.
                                LanleRia.Parameter.ok2 = true;
                            }

                            //固件与硬件版本
                            if ((txt1.Substring(0, 1) == "1" && LanleRia.Parameter.HardVision == "1001") ||
                                (txt1.Substring(0, 1) == "2" && LanleRia.Parameter.HardVision == "1002") ||
                                 (txt1.Substring(0, 1) == "3" && LanleRia.Parameter.HardVision == "1003") ||
                                  (txt1.Substring(0, 1) == "4" && LanleRia.Parameter.HardVision == "1004") ||
                                   (txt1.Substring(0, 1) == "5" && LanleRia.Parameter.HardVision == "1005"))
                            {
                                // ok3 pairs fwide[0] '1'–'5' with HardVision "1001"–"1005".
                                // Example: fwide "312" passes all three only with HardVision
                                // "1003" and a versionArray[1] that starts with '5' and ends with
                                // '0'.
                                LanleRia.Parameter.ok3 = true;
                            }

                            // All three must hold. These branches call Quality.instance for every
                            // version, not just "C".
                            if (LanleRia.Parameter.ok1 && LanleRia.Parameter.ok2 && LanleRia.Parameter.ok3)
                            {
                                Quality.instance.Addtext("通过，烧入固件版本与固件匹配参数一致！\r\n");
                                txt_gui.AppendText("通过，烧入固件版本与固件匹配参数一致！\r\n");
                            }
                            else
                            {
                                txt_gui.AppendText("失败，烧录固件版本与固件匹配参数不符！\r\n");
                                Quality.instance.Addtext("失败，烧录固件版本与固件匹配参数不符！\r\n");
                                MessageBox.Show("失败，烧录固件版本与固件匹配参数不符！");
                                Quality.instance.outputdata();
                                return;
                            }
                            LanleRia.Parameter.ok1 = false;
                            LanleRia.Parameter.ok2 = false;
                            LanleRia.Parameter.ok3 = false;
                        }
                        else
                        {
                            txt_gui.AppendText("未检测到固件匹配参数！\r\n");
                            Quality.instance.Addtext("未检测到固件匹配参数！\r\n");
                            MessageBox.Show("未检测到固件匹配参数！");
                            Quality.instance.outputdata();
                            return;
                        }
                        // ComtMode[4] reading 0 stops the test before the torque check.
                        if (txt_107.Text == "0")
                        {
                            txt_gui.AppendText("数据异常，电角度零点补偿值为0，请停止测试，联系研发确认！\r\n");
                            Quality.instance.Addtext("数据异常，电角度零点补偿值为0，请停止测试，联系研发确认！\r\n");
                            MessageBox.Show("数据异常，电角度零点补偿值为0，请停止测试，联系研发确认！");
                            Quality.instance.outputdata();
                            return;
                        }

                            // Version "Q" saves a screenshot of the passed check from here.
                            if (LanleRia.Parameter.Versions == "Q")
                            {
                                #region //保存图片
                                //保存图片
                                try
                                {
                                    LanleRia.Parameter.picName = "参数核对";
                                    ToSavePic();
                                }
                                catch (Exception er)
                                {
                                    MessageBox.Show(er.ToString());
                                }
                                #endregion
                            }
                        // CustomArray[5] as seven hex digits; index 5 is the torque-sensor digit.
                        // Example: 32 gives "0000020", whose index-5 digit is '2'. Non-numeric
                        // text throws into the outer catch.
                        string torqueDigit = Convert.ToInt32(txt_CustomArray5.Text).ToString("X7").Substring(5, 1);
                        // With that digit '2' on version "C", all three TorqueSensor boxes must
                        // hold a non-zero, non-blank value.
                        if (LanleRia.Parameter.Versions == "C" && torqueDigit == "2")
                        {
                            if (txt_TorqueSensor1.Text == "0" || txt_TorqueSensor2.Text == "0" || txt_TorqueSensor3.Text == "0"
                                || txt_TorqueSensor1.Text == ""|| txt_TorqueSensor2.Text == "" || txt_TorqueSensor3.Text == ""
                                || txt_TorqueSensor1.Text == " " || txt_TorqueSensor2.Text == " " || txt_TorqueSensor3.Text == " ")
                            {
                                txt_gui.AppendText("\r\n扭矩数据异常，扭矩值缺失，请停止测试，联系研发确认！\r\n");
                                Quality.instance.Addtext("\r\n扭矩数据异常，扭矩值缺失，请停止测试，联系研发确认！\r\n");
                                MessageBox.Show("扭矩数据异常，扭矩值缺失，请停止测试，联系研发确认！");
                                Quality.instance.outputdata();
                                return;
                            }
                        }
                        txt_gui.AppendText("参数核对测试通过！\r\n\r\n");
                        if (LanleRia.Parameter.Versions == "C")
                            Quality.instance.Addtext("参数核对测试通过！\r\n\r\n");
                        // Passing also ends by calling outputdata(), the same call every failure
                        // path makes.
                        Quality.instance.outputdata();


                    }
                    catch (Exception ers)
                    {
                        MessageBox.Show(ers.Message);
                    }
                }));
            });
            // This statement and the screenshot below run right after the task is started, without
            // waiting for its checks to finish.
            tt = 0;
            if (LanleRia.Parameter.Versions == "Q")
            {
                #region //保存图片
                //保存图片
                try
                {
                    LanleRia.Parameter.picName = "参数核对";
                    ToSavePic();
                }
                catch (Exception er)
                {
                    MessageBox.Show(er.ToString());
                }
                #endregion
            }
        }
        #endregion

        #region 截屏函数
        private void outdata()
        {

        }

        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Lets the user rerun path resolution manually with no model string; Getdata refuses until
        /// txt_301–txt_308 are filled.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Getdata();
        }

        #region //<保存图片>


        /// <summary>
        /// Delays the capture by 300 ms on a worker thread, then activates the window and captures
        /// it on the UI thread, so the window is in front when the screen is copied.
        /// </summary>
        private void ToSavePic()
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(300);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.Activate();
                    autoSavePic();
                }));
            });
        }

        /// <summary>
        /// WPF positions are in 96-dpi units while CopyFromScreen uses pixels, so coordinates are
        /// scaled by the system DPI. At 120 dpi, Left 100 and Width 800 become 125 and 1000 pixels.
        /// Only 96, 120, 144 and 192 dpi are handled; any other DPI captures nothing.
        /// </summary>
        private void autoSavePic()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                float scal = System.Drawing.Graphics.FromHwnd(IntPtr.Zero).DpiX;
                if (scal == 96)//100%缩放 96dpi的分辨率
                {
                    CaptureScreen(this.Left, this.Top, this.Width, this.Height);
                }
                else if (scal == 96 * 1.25)//125%缩放 120dpi的分辨率
                {
                    CaptureScreen(this.Left * 1.25, this.Top * 1.25, this.Width * 1.25, this.Height * 1.25);
                }
                else if (scal == 96 * 1.5)//150%缩放 144dpi的分辨率
                {
                    CaptureScreen(this.Left * 1.5, this.Top * 1.5, this.Width * 1.5, this.Height * 1.5);
                }
                else if (scal == 96 * 2)//200%缩放 192dpi的分辨率
                {
                    CaptureScreen(this.Left * 2, this.Top * 2, this.Width * 2, this.Height * 2);
                }
            }));
        }

        /// <summary>
        /// Copies the given pixel rectangle of the screen and saves it as a JPEG named after
        /// LanleRia.Parameter.picName. It then opens the folder and raises the screenshot flags.
        /// </summary>
        private void CaptureScreen(double x, double y, double width, double height)
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string dataFolder = "";
            if (LanleRia.Parameter.Versions == "Q")
            {
                dataFolder = "初测数据";
            }
            else if (LanleRia.Parameter.Versions == "L")
            {
                dataFolder = "负载测试采集数据";
            }
            string sNo = LanleRia.Parameter.eRobSNo;
            string imagePath;
            // Versions Q, I, L and C save under Desktop\folder\yyyy\MM\dd\serial number.
            // Path.Combine returns its second argument unchanged when that argument is rooted, and
            // the desktop path is absolute. Other versions save under a timestamped
            // Self_check_report folder in the application directory.
            if (LanleRia.Parameter.Versions == "Q" || LanleRia.Parameter.Versions == "I" 
                || LanleRia.Parameter.Versions == "L" || LanleRia.Parameter.Versions == "C")
            {
                imagePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, desktop + "\\" + dataFolder + "\\" + 
                    System.DateTime.Now.ToString("yyyy") + "\\" + System.DateTime.Now.ToString("MM") + "\\" + System.DateTime.Now.ToString("dd") + "\\" + sNo);
            }
            else
            {
                imagePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Self_check_report\\Self_check_report_" + System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
            }
            string path = imagePath + "\\" + Parameter.picName + ".jpeg";//设定你需要截图的路径

            // The folder is created on demand, since the dated serial-number folder usually does
            // not exist yet.
            if (!Directory.Exists(imagePath))
            {
                Directory.CreateDirectory(imagePath);
            }

            // Convert.ToInt32 rounds to the nearest integer, so scaled fractional coordinates
            // become whole pixels.
            int iX = Convert.ToInt32(x);
            int iY = Convert.ToInt32(y);
            int iWidth = Convert.ToInt32(width);
            int iHeight = Convert.ToInt32(height);
            System.Drawing.Bitmap bit = new System.Drawing.Bitmap(iWidth, iHeight);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bit);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.CopyFromScreen(iX, iY, 0, 0, new System.Drawing.Size(iWidth, iHeight));//复制图片显示
            try
            {
                // Also places the image on the clipboard. A clipboard failure is ignored so the
                // file is still saved.
                System.Windows.Forms.Clipboard.SetImage(bit);
            }
            catch { };
            // Saving to the same picName in the same folder overwrites the previous image.
            bit.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);//存储图片

            // Opens the image folder in the shell so the operator sees the saved file.
            System.Diagnostics.Process.Start(imagePath);
            LanleRia.Parameter.OsciTriger = true;
            funTriger = true;
            // picName is cleared, so a later capture needs a new name set before ToSavePic is
            // called.
            LanleRia.Parameter.picName = "";
        }


        #endregion
        /// <summary>
        /// Resolves the reference ConfigFile.xml path the same way funtest does and returns it in
        /// info. It neither checks that the file exists nor compares any values.
        /// </summary>
        public void Get_QualityConfigFile(string sNo,out string info)
        {
            info = "";
            string txt = XmlReader.ContrastXml_(Fixpath, "Parameter1");
            foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
            {
                if (ic.Value == txt_301.Text)
                {
                    User = ic.Key.Substring(1, 1);
                }
            }

            txt = XmlReader.ContrastXml_(Fixpath, "Parameter2");
            foreach (KeyValuePair<string, string> ic in LanleRia.Parameter.xmlDic2)
            {
                if (ic.Value == txt_101.Text)
                {
                    DeviceType = ic.Key;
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
            // As in funtest, the serial number must have at least 7 characters: index 4–6 "070"
            // gives "70", and a leading 7–9 uses two characters.
            if ((sNo.Substring(4, 1) == "0") || (sNo.Substring(4, 1) == "1") || (sNo.Substring(4, 1) == "2"))
            {
                eRobType = Convert.ToInt32(sNo.Substring(4, 3)).ToString();
            }
            else if ((sNo.Substring(4, 1) == "7") || (sNo.Substring(4, 1) == "8") || (sNo.Substring(4, 1) == "9"))
            {
                eRobType = Convert.ToInt32(sNo.Substring(4, 2)).ToString();
            }
            // GearRatio minus one names the reducer folder, e.g. 121 gives "120reducer";
            // CustomArray[2] may still override it below.
            try
            {
                Reduction = (Convert.ToInt32(txt_102.Text) - 1).ToString() + "reducer";
            }
            catch { }
            if (txt_105.Text == "1")
            {
                Curr = "Curr1";
            }
            else if (txt_105.Text == "0")
            {
                Curr = "Curr0";
            }
            if (txt_106.Text == "1")
            {
                LoadMultiT = "1";
            }
            else if (txt_106.Text == "0")
            {
                LoadMultiT = "0";
            }
            //10进制转16进制
            if ((tbox_222.Text != "") && (tbox_222.Text != " "))
            {
                string HexVaule = Convert.ToInt32(tbox_222.Text).ToString("X5");
                //第1位表示减速箱规格
                switch (HexVaule.Substring(0, 1))
                {
                    case "1":
                        eRobType = "70"; break;
                    case "2":
                        eRobType = "80"; break;
                    case "3":
                        eRobType = "90"; break;
                    case "4":
                        eRobType = "110"; break;
                    case "5":
                        eRobType = "142"; break;
                    case "6":
                        eRobType = "170"; break;
                    case "7":
                        eRobType = "70F"; break;
                    case "8":
                        eRobType = "70S"; break;
                }
                //第2位表示减速比
                switch (HexVaule.Substring(1, 1))
                {
                    case "1":
                        Reduction = "50reducer"; break;
                    case "2":
                        Reduction = "80reducer"; break;
                    case "3":
                        Reduction = "100reducer"; break;
                    case "4":
                        Reduction = "120reducer"; break;
                }
                //第3位表示电机代数
                switch (HexVaule.Substring(3, 1))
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
                        // As in funtest and Getdata, "4" maps to "6ndMotor" and "5" to
                        // "4ndMotor"; "6" also maps to "6ndMotor" here.
                        DeviceType = "6ndMotor";
                        break;
                    case "5":
                        DeviceType = "4ndMotor"; break;
                    case "6":
                        DeviceType = "6ndMotor"; break;
                }
            }
            // CustomArray[4] overrides LoadMultiT, Curr and User from its three hex digits, e.g.
            // 289 gives "121": LoadMultiT "0", Curr "Curr1", User "0".
            if ((tbox_111.Text != "") && (tbox_111.Text != " "))
            {
                string HexVaule = Convert.ToInt32(tbox_111.Text).ToString("X3");
                if (HexVaule.Substring(0, 1) == "1")
                {
                    LoadMultiT = "0";
                }
                else if (HexVaule.Substring(0, 1) == "2")
                {
                    LoadMultiT = "1";
                }
                if (HexVaule.Substring(1, 1) == "1")
                {
                    Curr = "Curr0";
                }
                else if (HexVaule.Substring(1, 1) == "2")
                {
                    Curr = "Curr1";
                }

                if (HexVaule.Substring(2, 1) == "1")
                {
                    User = "0";
                }
                else if (HexVaule.Substring(2, 1) == "2")
                {
                    User = "1";
                }

            }
            // A single-space text keeps the previous BrakeType; an empty text picks the A–E
            // folder.
            if (tbox_888.Text != " ")
            {
                if (tbox_888.Text == "")
                {
                    BrakeType = "MCXX.XX.X[A-E]";
                }
                else
                {
                    //10进制转16进制
                    string BrakeH = Convert.ToInt32(tbox_888.Text).ToString("X6");
                    if (BrakeH.Substring(0, 1) == "6")
                    {
                        BrakeType = "MCXX.XX.XF";
                    }
                    else
                    {
                        BrakeType = "MCXX.XX.X[A-E]";
                    }
                }
            }


            // eRobType stays "70F", but only the 4ndMotor generation reads the 70F folder; every
            // other generation uses 70S.
            string d = eRobType;
            if (eRobType == "70F" && DeviceType != "4ndMotor")
            {
                d = "70S";
            }
            // Returned as info rather than stored, so LanleRia.Parameter.xmlPath is left
            // unchanged.
            info = AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\" + User + "\\" + BrakeType + "\\" + DeviceType +
                "\\" + d + "\\" + Reduction + "\\" + Curr + "\\" + LoadMultiT + "\\ConfigFile.xml";

        }
    }
}
