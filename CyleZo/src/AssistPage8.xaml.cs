/*
 * Provides a WPF window for reading and rewriting a joint's identity values, which are held in
 * five device entries, CustomArray[1] to [5], and shown as raw numbers in txt_1 to txt_5. On load
 * it fills seven combo boxes from an options XML and restores their last selections from a second
 * XML. It also starts an uploader that is handed those five entries and their boxes; the Get
 * button clears the boxes and restarts that upload. Text changes on the raw boxes decode packed
 * hex digits back into combo selections and into readable serial, date and model strings. Apply
 * does the reverse: it packs combo indices and the parsed readable strings into hex-digit numbers
 * and sends them as "ACustomArray[n]=value" lines, while each combo selection change is written
 * back to the selection-record XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Text.RegularExpressions;

using System.Threading;
using PriveVel;
using LanleRia;
using BelviVo;
using VelraZo;

namespace CyleZo
{
    public partial class AssistPage8 : Window
    {
        #region
        /// <summary>
        /// Commands handed to the uploader; rebuilt by InitCommandList on load and again on each
        /// Get.
        /// </summary>
        private List<String> m_CommandsList;
        private List<String> m_MessagesList;
        private CommandListSender m_CommandListSender;
        /// <summary>
        /// Maps each CustomArray command to the text box for its value, entry n going to txt_n,
        /// built in step with m_CommandsList.
        /// </summary>
        private Dictionary<String, Control> m_CommandStringToControl;
        private DataControlsUploader m_DataControlsUploader;
        #endregion
        List<string> list1 = new List<string>();//类型
        List<string> list2 = new List<string>();//减速比
        List<string> list3 = new List<string>();//电机类型
        List<string> list4 = new List<string>();//安装类型
        List<string> list5 = new List<string>();//安装方式
        List<string> list6 = new List<string>();//编码器类型
        List<string> list7 = new List<string>();//客户类型
        /// <summary>
        /// XML with one section per combo, read by InitList to supply the option texts.
        /// </summary>
        string paths = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\质检界面管理\下拉框配置文件.xml");
        /// <summary>
        /// XML holding the last selected index of each combo under the 修改序列号界面 node; read once on
        /// load and rewritten by every SelectionChanged handler.
        /// </summary>
        string pathsSele = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\质检界面管理\选项记录配置文件.xml");
        public AssistPage8()
        {
            InitializeComponent();
            #region
            // BTN_Apply appends its command lines here and passes the whole list to the sender.
            m_MessagesList = new List<string>();
            m_CommandListSender = new CommandListSender();
            #endregion
        }
        Thread GetInfo;
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // InitComBox must follow InitList so each combo is bound to filled lists, and
            // ReadValueFromXml must follow InitComBox so the stored indices refer to those items.
            InitList();
            InitComBox();
            ReadValueFromXml();
            #region
            // The uploader is created before StartUploadingData uses it, and the command list and
            // control map are built first so it receives both.
            m_DataControlsUploader = new DataControlsUploader();
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
            #endregion
        }
        

        private void Window_Closing_1(object sender, EventArgs e)
        {
            // Clearing this shared flag makes BTN_Save do nothing until it is set again.
            LanleRia.Parameter.newflag3 = false;
        }
        private void InitList()
        {
            // Clearing first keeps a repeated load from appending duplicate options.
            list1.Clear();
            list2.Clear();
            list3.Clear();
            list4.Clear();
            list5.Clear();
            list6.Clear();
            list7.Clear();
            //根据配置文件，初始化下拉框列表
            System.Xml.Linq.XDocument root = System.Xml.Linq.XDocument.Load(paths);
            Dictionary<string, string> comboxs = new Dictionary<string, string>();
            // GetElements gathers a section's entries into comboxs, and only the values are kept,
            // in the dictionary's enumeration order, as the option texts.
            MotionGeneralServices.GetElements(root.Root.Elements("关节类型"), comboxs, "Left");
            foreach (KeyValuePair<string, string> item in comboxs)
            {
                list1.Add(item.Value);
            }
            // comboxs is reused, so it is emptied before each section; otherwise earlier sections'
            // entries would also land in later lists.
            comboxs.Clear();
            MotionGeneralServices.GetElements(root.Root.Elements("减速比"), comboxs, "Left");
            foreach (KeyValuePair<string, string> item in comboxs)
            {
                list2.Add(item.Value);
            }
            comboxs.Clear();
            MotionGeneralServices.GetElements(root.Root.Elements("电机类型"), comboxs, "Left");
            foreach (KeyValuePair<string, string> item in comboxs)
            {
                list3.Add(item.Value);
            }
            comboxs.Clear();
            MotionGeneralServices.GetElements(root.Root.Elements("安装类型"), comboxs, "Left");
            foreach (KeyValuePair<string, string> item in comboxs)
            {
                list4.Add(item.Value);
            }
            comboxs.Clear();
            MotionGeneralServices.GetElements(root.Root.Elements("安装方式"), comboxs, "Left");
            foreach (KeyValuePair<string, string> item in comboxs)
            {
                list5.Add(item.Value);
            }
            comboxs.Clear();
            MotionGeneralServices.GetElements(root.Root.Elements("输出端编码器"), comboxs, "Left");
            foreach (KeyValuePair<string, string> item in comboxs)
            {
                list6.Add(item.Value);
            }
            comboxs.Clear();
            MotionGeneralServices.GetElements(root.Root.Elements("客户类型"), comboxs, "Left");
            foreach (KeyValuePair<string, string> item in comboxs)
            {
                list7.Add(item.Value);
            }
            comboxs.Clear();
        }
        private void InitComBox()
        {
            ModleType.ItemsSource = list1;
            DeceleType.ItemsSource = list2;
            MotorType.ItemsSource = list3;
            MountType.ItemsSource = list4;
            Select_Mount.ItemsSource = list5;
            Select_encoderType.ItemsSource = list6;
            User.ItemsSource = list7;
            // SNType starts at index 1; in BTN_Apply any index other than 0 makes the mount digit
            // 0, which getInfo_NO later reads as the short serial form.
            SNType.SelectedIndex = 1;
        }
        private void ReadValueFromXml()
        {
            string note = "";
            // Each stored value is parsed as an integer index. Setting it fires the matching
            // SelectionChanged handler, which writes the same index back to pathsSele.
            ModleType.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(pathsSele, "修改序列号界面//关节类型", note));
            DeceleType.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(pathsSele, "修改序列号界面//减速比", note));
            MotorType.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(pathsSele, "修改序列号界面//电机类型", note));
            MountType.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(pathsSele, "修改序列号界面//安装类型", note));
            Select_Mount.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(pathsSele, "修改序列号界面//安装方式", note));
            // The encoder combo is stored under the 单多圈 key, not under the name of its option
            // section, 输出端编码器.
            Select_encoderType.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(pathsSele, "修改序列号界面//单多圈", note));
            User.SelectedIndex = Convert.ToInt32(XmlReader.readNodeValue(pathsSele, "修改序列号界面//客户类型", note));
        }
        private void ModleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every selection change persists the new index, whether it comes from the user, from
            // ReadValueFromXml or from the txt_2/txt_4 decoders; no selection is stored as -1.
            XmlWriter.writeNodeValue(pathsSele, "修改序列号界面//关节类型", ModleType.SelectedIndex.ToString());
        }
        private void DeceleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(pathsSele, "修改序列号界面//减速比", DeceleType.SelectedIndex.ToString());
        }
        private void MotorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(pathsSele, "修改序列号界面//电机类型", MotorType.SelectedIndex.ToString());
        }
        private void MountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(pathsSele, "修改序列号界面//安装类型", MountType.SelectedIndex.ToString());
        }
        private void Select_encoderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(pathsSele, "修改序列号界面//单多圈", Select_encoderType.SelectedIndex.ToString());
        }
        private void Select_Mount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(pathsSele, "修改序列号界面//安装方式", Select_Mount.SelectedIndex.ToString());
        }
        private void User_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(pathsSele, "修改序列号界面//客户类型", User.SelectedIndex.ToString());
        }
        private void BTN_Get_Click(object sender, RoutedEventArgs e)
        {
            // The boxes are emptied so the next upload can refill them. The TextChanged handlers
            // skip empty text, so clearing triggers no decoding.
            txt_1.Clear();
            txt_2.Clear();
            txt_3.Clear();
            txt_4.Clear();
            txt_5.Clear();

            #region
            // The command list and control map are rebuilt from scratch before the upload
            // restarts.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
            #endregion
        }

        #region
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<String>();
            // Each RetrieveData call adds the command for one CustomArray entry to commandsList,
            // in entry order 1 to 5.
            RetrieveData.CommandsListVision("CustomArray[1]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[2]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[3]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[4]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[5]", commandsList);
        }

        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<String, Control>();
            // Binds entry n to txt_n, so the value for CustomArray[n] is routed to the box whose
            // TextChanged handler decodes it.
            RetrieveData.CommandsDictVision("CustomArray[1]", txt_1, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[2]", txt_2, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[3]", txt_3, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[4]", txt_4, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[5]", txt_5, commandStringToControl);
        }

        private void StartUploadingData()
        {
            // The uploader is given the string "A", the same letter that starts every command line
            // BTN_Apply sends.
            string message = "A";

            if (message == null || message == "")
            {
                message = "A";
            }

            m_DataControlsUploader.StartUploadingData(
                        m_CommandsList,
                        m_CommandStringToControl,
                        message);
        }
        #endregion


        private void txt_4_TextChanged(object sender, TextChangedEventArgs e)
        {
           
            if (txt_4.Text != "" && txt_4.Text != " " && txt_4.Text != "0")
            {
                // CustomArray[4] packs three hex digits: encoder type, mount method and customer
                // type, each stored as selection index plus one. For example, 531 formats as "213"
                // and selects indices 1, 0 and 2.
                string teml_txt4 = Convert.ToInt32(txt_4.Text).ToString("X3");
                try
                {
                    // A digit above 9 prints as a letter that Convert.ToInt32 cannot parse in base
                    // 10; the FormatException is caught and its message shown. Setting these
                    // indices also fires their SelectionChanged handlers, which save them to
                    // pathsSele.
                    Select_encoderType.SelectedIndex = Convert.ToInt32(teml_txt4.Substring(0, 1)) - 1;
                    Select_Mount.SelectedIndex = Convert.ToInt32(teml_txt4.Substring(1, 1)) - 1;
                    User.SelectedIndex = Convert.ToInt32(teml_txt4.Substring(2, 1)) - 1;
                }
                catch (Exception message)
                {
                    MessageBox.Show(message.Message);
                }
            }
        }

        private void txt_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_2.Text != "" && txt_2.Text != " " && txt_2.Text != "0")
            {
                // CustomArray[2] is five hex digits: joint type, reduction ratio, mount type,
                // motor code and a final flag. For example, 78385 formats as "13231".
                string teml_txt2 = Convert.ToInt32(txt_2.Text).ToString("X5");
                // The readable serial is rebuilt from this same value and txt_1 before the combos
                // change.
                getInfo_NO();
                try
                {
                    // Digits 0 and 1 map to index digit−1. Digit 2 is not decoded here, and digit
                    // 4 is ignored.
                    ModleType.SelectedIndex = Convert.ToInt32(teml_txt2.Substring(0, 1)) - 1;
                    DeceleType.SelectedIndex = Convert.ToInt32(teml_txt2.Substring(1, 1)) - 1;
                    // The motor digit maps to index digit−2, so "3" selects index 1. This inverts
                    // BTN_Apply only when the item at index k starts with the character for k+2.
                    MotorType.SelectedIndex = Convert.ToInt32(teml_txt2.Substring(3, 1)) - 2;
                }
                catch (Exception message)
                {
                   MessageBox.Show(message.Message);
                }
            }
        }
        private void BTN_Apply_Click(object sender, RoutedEventArgs e)
        {
            
            // Indices become one-based decimal digits, which are later joined and read as hex.
            string ModleType_ = (ModleType.SelectedIndex + 1).ToString();
            string DeceleType_ = (DeceleType.SelectedIndex + 1).ToString();
            string MountType_ = "";

            // SNType index 0 puts mount type index+1 in digit 2. Any other choice puts 0 there,
            // which getInfo_NO treats as the short serial form.
            if(SNType.SelectedIndex == 0)
                MountType_ = (Convert.ToInt32(MountType.SelectedIndex) + 1).ToString();
           else
            MountType_ = "0";
            // The motor code is the first character of the selected item's text, not its index.
            // With no selection the text is empty, a warning is shown and nothing is sent.
            if (MotorType.Text == "")
            {
                MessageBox.Show("请选择电机类型!", "警告!"); return;
            }
            // Only the first character is used, so each motor option text must start with a single
            // hex digit.
            string MotorType_ = MotorType.Text.Substring(0, 1);
            string Iscan_ = "1";
            // The five digits are joined and parsed as hex. Indices 0 and 2, mount "2", motor text
            // starting "3" and flag "1" give "13231" = 0x13231 = 78385; with SNType not 0 the
            // string is "13031" = 77873.
            int CustomArray_2 = Convert.ToInt32((ModleType_ + DeceleType_ + MountType_ + MotorType_ + Iscan_), 16);
            m_MessagesList.Add("ACustomArray[2]=" + CustomArray_2.ToString() + "\r\n");
            string CustomArray_4_encoderType = (Convert.ToInt32(Select_encoderType.SelectedIndex) + 1).ToString();
            string CustomArray_4_Mount = (Convert.ToInt32(Select_Mount.SelectedIndex) + 1).ToString();
            string CustomArray_4_User = (Convert.ToInt32(User.SelectedIndex) + 1).ToString();
            // Encoder, mount-method and customer indices 1, 0 and 2 give "213" = 0x213 = 531, the
            // value txt_4_TextChanged decodes back.
            int CustomArray_4 = Convert.ToInt32(CustomArray_4_encoderType + CustomArray_4_Mount + CustomArray_4_User, 16);
            m_MessagesList.Add("ACustomArray[4]=" + CustomArray_4.ToString() + "\r\n");
            // err is reset before the three parsers. Each parser sets it on invalid input and
            // returns the raw value currently in its box, so that entry is sent as it stands and
            // the success message is suppressed.
            err = false;
            string temp_txt_NO = Set_txt_NO();
            m_MessagesList.Add("ACustomArray[1]=" + temp_txt_NO + "\r\n");
            string temp_txt_ManufactureDate = Set_txt_ManufactureDate();
            m_MessagesList.Add("ACustomArray[3]=" + temp_txt_ManufactureDate + "\r\n");
            string temp_txt_Model = Set_txt_Model();
            m_MessagesList.Add("ACustomArray[5]=" + temp_txt_Model + "\r\n");
            // All queued lines go out together, in the order [2], [4], [1], [3], [5].
            m_CommandListSender.Send(m_MessagesList, true);
            if (!err)
            MessageBox.Show("应用成功，点击获取按钮检查！\n确认无误后保存！", "提示");
        }
        /// <summary>
        /// Set by any of the three Set_ parsers on invalid input; read only by BTN_Apply to decide
        /// whether to show the success message.
        /// </summary>
        bool err = false;
        /// <summary>
        /// Parses the readable model in txt_Model into seven hex digits, the reverse of
        /// getInfo_Model. For "eRob70F50I-FS-18EN": head "70F50I" ends in I (1) and, after "70" is
        /// dropped, starts with F (1); "FS" gives F (1) and S (1); the fixed digit is 1; "18EN"
        /// gives E (1) and N (1). The result is "1111111" = 0x1111111 = 17895697.
        /// </summary>
        private string Set_txt_Model()
        {
            string temp_Model = txt_5.Text;
            string temp_order1;
            string temp_order2;
            string temp_order3;
            string temp_order4;
            string temp_order5;
            string temp_order6;
            string temp_order7;
            string[] side = txt_Model.Text.Split('-');
            // Exactly three hyphen-separated parts are required, the first starting with "eRob"
            // and the third with "18". Anything else shows a warning and returns txt_5 unchanged.
            if (side.Count() == 3 && side[0].StartsWith("eRob") && side[2].StartsWith("18"))
            {
                // Strips "eRob" and "18" so only the coded letters and numbers remain.
                side[0] = side[0].Substring(4, side[0].Length-4);
                side[2] = side[2].Substring(2,side[2].Length-2);
                if (side[0].EndsWith("I")) temp_order1 = "1";
                else if (side[0].EndsWith("T")) temp_order1 = "2";
                else 
                {
                    MessageBox.Show("请输入正确格式的型号!!!", "警告!"); err = true; return temp_Model;
                }
                // The leading size is three digits (110, 142, 170) or two (70, 80, 90). Trying
                // three first keeps "110F…" from being cut after "11"; heads that are too short
                // give "", which TryParse rejects.
                string s1 = side[0].Length >= 3 ? side[0].Substring(0,3) : "";
                int cnt;
                string s2 = side[0].Length >= 2 ? side[0].Substring(0, 2) : "";
                //去掉型号中间的数字
                if (Int32.TryParse(s1, out cnt)) side[0] = side[0].Remove(0, 3);
                else if (Int32.TryParse(s2, out cnt)) side[0] = side[0].Remove(0, 2);
                else
                {
                    MessageBox.Show("请输入正确格式的型号!!!", "警告!"); err = true; return temp_Model;
                }
                if (side[0].StartsWith("F")) temp_order2 = "1";
                else if (side[0].StartsWith("H")) temp_order2 = "2";
                else
                {
                    MessageBox.Show("请输入正确格式的型号!!!", "警告!"); err = true; return temp_Model;
                }
                if (side[1].StartsWith("F")) temp_order3 = "1";
                else if (side[1].StartsWith("B")) temp_order3 = "2";
                else
                {
                    MessageBox.Show("请输入正确格式的型号!!!", "警告!"); err = true; return temp_Model;
                }
                // The fourth digit is always 1, matching getInfo_Model, which only writes "18" for
                // a 1 in that position.
                temp_order4 = "1";
                if (side[2].StartsWith("E")) temp_order5 = "1";
                else if (side[2].StartsWith("C")) temp_order5 = "2";
                else
                {
                    MessageBox.Show("请输入正确格式的型号!!!", "警告!"); err =true; return temp_Model;
                }
                if (side[2].EndsWith("N")) temp_order6 = "1";
                else if (side[2].EndsWith("T")) temp_order6 = "2";
                else
                {
                    MessageBox.Show("请输入正确格式的型号!!!", "警告!"); err = true; return temp_Model;
                }
                // HS and HM are tested before S and M, because "HS" also ends in S and "HM" in M.
                if (side[1].EndsWith("HS")) temp_order7 = "3";
                else if (side[1].EndsWith("HM")) temp_order7 = "4";
                else if (side[1].EndsWith("S")) temp_order7 = "1";
                else if (side[1].EndsWith("M")) temp_order7 = "2";
                else
                {
                    MessageBox.Show("请输入正确格式的型号!!!", "警告!"); err = true; return temp_Model;
                }
                return Convert.ToInt32(temp_order1 + temp_order2 + temp_order3 + temp_order4 + temp_order5 + temp_order6 + temp_order7, 16).ToString();
            }
            else
            {
                MessageBox.Show("请输入正确格式的型号!!!", "警告!"); err = true; return temp_Model;
            }

        }

        /// <summary>
        /// Parses an eight-character date starting "202" into year digit, month and day. It packs
        /// them as one year digit, one hex month digit and two hex day digits, then returns the
        /// decimal value padded to at least five digits.
        /// </summary>
        private string Set_txt_ManufactureDate()
        {
            string temp_txt_ManufactureDate = txt_3.Text;
            if (txt_ManufactureDate.Text.Length == 8 && txt_ManufactureDate.Text.StartsWith("202"))
            {
                // Dropping "202" leaves the year digit, two month digits and two day digits.
                // Non-digit month or day text makes Convert.ToInt32 throw here.
                string ManufactureDate_X1 = txt_ManufactureDate.Text.Substring(3);
                string ManufactureDate_X2 = ManufactureDate_X1.Substring(0, 1);
                int ManufactureDate_X3 = Convert.ToInt32(ManufactureDate_X1.Substring(1, 2));
                int ManufactureDate_X4 = Convert.ToInt32(ManufactureDate_X1.Substring(3, 2));
                string ManufactureDate_3 = ManufactureDate_X3.ToString("X1");
                string ManufactureDate_4 = ManufactureDate_X4.ToString("X2");
                // Months 0 to 12 each give one hex digit, and the month must be below 13.
                if (ManufactureDate_3.Length == 1 && ManufactureDate_4.Length == 2&&ManufactureDate_X3<13)
                {
                    bool dateOk = false;
                    // Month 0 matches no branch, so dateOk stays false and the date is rejected.
                    if (ManufactureDate_X3 == 1 || ManufactureDate_X3 == 3 || ManufactureDate_X3 == 5 || ManufactureDate_X3 == 7 || ManufactureDate_X3 == 8 || ManufactureDate_X3 == 10 || ManufactureDate_X3 == 12)
                        dateOk = ManufactureDate_X4 <= 31;
                    else if (ManufactureDate_X3 == 4 || ManufactureDate_X3 == 6 || ManufactureDate_X3 == 9 || ManufactureDate_X3 == 11)
                        dateOk = ManufactureDate_X4 <= 30;
                    else if (ManufactureDate_X3 == 2)
                        dateOk = ManufactureDate_X4 <= 28 || (ManufactureDate_X4 <= 29 && (ManufactureDate_X2 == "0" || ManufactureDate_X2 == "4" || ManufactureDate_X2 == "8"));
                    if (!dateOk)
                    {
                        MessageBox.Show("请输入正确格式的月份和日期!", "警告!");
                        err = true;
                        return temp_txt_ManufactureDate;
                    }
                    // Month 12 and day 31 become "C" and "1F", so with year digit y the string
                    // y+"C1F" is parsed as hex.
                    return Convert.ToInt32(ManufactureDate_X2 + ManufactureDate_3 + ManufactureDate_4, 16).ToString("#00000");
                }
                else {
                    MessageBox.Show("请输入正确格式的月份和日期!", "警告!");
                    err = true;
                    return temp_txt_ManufactureDate; }
            }
            else{ MessageBox.Show("请输入正确格式的出厂日期!", "警告!"); err = true; return temp_txt_ManufactureDate; }
        }
        /// <summary>
        /// Takes txt_NO, which must be exactly 11 characters, and drops the first three size
        /// characters. It strips leading zeros from the remaining eight-digit serial and returns it
        /// in decimal, so "07000000042" yields "42".
        /// </summary>
        private string Set_txt_NO()
        {
            string temp_txt_NO = txt_1.Text;
            string temp_NO = txt_NO.Text.Length > 3 ? txt_NO.Text.Substring(3) : "";
            // The long "eRob…" form built by getInfo_NO has more than 11 characters, so it takes
            // the format-warning branch.
            if (temp_NO.Length == 8)
            {   while(temp_NO!="00000000")
            {
                 if(temp_NO.StartsWith("0"))
                    temp_NO = temp_NO.Substring(1);
                 else break;
            }
                if (temp_NO == "00000000")
                {
                    MessageBox.Show("序列号不能为0!", "警告!");
                    err = true;
                    return temp_txt_NO;
                }
                else { temp_NO = temp_NO.Substring(0, temp_NO.Length); return Convert.ToInt32(temp_NO, 10).ToString(); }
            }
            else { MessageBox.Show("请输入正确格式的序列号!!!", "警告!"); err = true; return temp_txt_NO; }
        }

        private void BTN_Save_Click(object sender, RoutedEventArgs e)
        {
            // Saving goes through the main window only while Parameter.newflag3 is set;
            // Window_Closing clears it.
            if (Parameter.newflag3)
            {
                MainWindow.instance.ToSave();
            }
        }
        /// <summary>
        /// Reverses Set_txt_ManufactureDate: txt_3 formatted as four hex digits gives the year
        /// digit, the month and the day. Month and day are printed with at least two decimal
        /// digits, so "C" becomes "12" and "1F" becomes "31".
        /// </summary>
        private void getInfo_ManufactureDate()
        {
            if (txt_3.Text != "" && txt_3.Text != " " && txt_3.Text != "0")
            {
                string teml_txt3 = Convert.ToInt32(txt_3.Text).ToString("X4");
                string ManufactureDate_1 = "202"+teml_txt3.Substring(0, 1);
                string ManufactureDate_2 = Convert.ToInt32(teml_txt3.Substring(1, 1), 16).ToString("#00");
                string ManufactureDate_3 = Convert.ToInt32(teml_txt3.Substring(2, 2), 16).ToString("#00");
                string temp_list = ManufactureDate_1 + ManufactureDate_2 + ManufactureDate_3;
                txt_ManufactureDate.Text = temp_list;
            }
        }
        /// <summary>
        /// Builds the readable serial in txt_NO from the txt_2 value and the raw serial in txt_1,
        /// which is left-padded with zeros to eight characters.
        /// </summary>
        private void getInfo_NO()
        {
            string temp_CustmScrialNumbe_1 = "";
            string temp_CustmScrialNumbe_2 = "";
            string temp_CustmScrialNumbe_3 = "";
            string temp_CustmScrialNumbe_4 = "";
            string buffer = "";
            if (txt_2.Text != "" || txt_2.Text != " ")
            {
                int t = Convert.ToInt32(txt_2.Text);
                buffer = t.ToString("X5");
            }
            // Digit 2 of the packed value is 0 when BTN_Apply ran with SNType other than 0. That
            // gives the short form, size code plus serial, e.g. "070" + "00000042".
            if (buffer.Substring(2, 1) == "0")
            {
                switch (buffer.Substring(0, 1))//尺寸
                {
                    // Size codes 7 and 8 reuse "070".
                    case "1": temp_CustmScrialNumbe_1 = "070"; break;
                    case "2": temp_CustmScrialNumbe_1 = "080"; break;
                    case "3": temp_CustmScrialNumbe_1 = "090"; break;
                    case "4": temp_CustmScrialNumbe_1 = "110"; break;
                    case "5": temp_CustmScrialNumbe_1 = "142"; break;
                    case "6": temp_CustmScrialNumbe_1 = "170"; break;
                    case "7": temp_CustmScrialNumbe_1 = "070"; break;
                    case "8": temp_CustmScrialNumbe_1 = "070"; break;
                }
                temp_CustmScrialNumbe_4 = txt_1.Text;
                while (temp_CustmScrialNumbe_4.Length < 8)
                {
                    temp_CustmScrialNumbe_4 = "0" + temp_CustmScrialNumbe_4;
                }
                txt_NO.Text = temp_CustmScrialNumbe_1 + temp_CustmScrialNumbe_4;
            }
            else
            {
                switch (buffer.Substring(0, 1))//尺寸
                {
                    case "1": temp_CustmScrialNumbe_1 = "070"; break;
                    case "2": temp_CustmScrialNumbe_1 = "80"; break;
                    case "3": temp_CustmScrialNumbe_1 = "90"; break;
                    case "4": temp_CustmScrialNumbe_1 = "110"; break;
                    case "5": temp_CustmScrialNumbe_1 = "142"; break;
                    case "6": temp_CustmScrialNumbe_1 = "170"; break;
                    case "7": temp_CustmScrialNumbe_1 = "070"; break;
                    case "8": temp_CustmScrialNumbe_1 = "070"; break;
                }
                switch (buffer.Substring(2, 1))//类型
                {
                    case "1": temp_CustmScrialNumbe_2 = "I"; break;
                    case "2": temp_CustmScrialNumbe_2 = "T"; break;
                }
                // Digit 4 is the flag that BTN_Apply always sets to 1, so this normally yields
                // "A".
                switch (buffer.Substring(4, 1))//单/多圈
                {
                    case "1": temp_CustmScrialNumbe_3 = "A"; break;
                    case "2": temp_CustmScrialNumbe_3 = "B"; break;
                }
                temp_CustmScrialNumbe_4 = txt_1.Text;
                while (temp_CustmScrialNumbe_4.Length < 8)
                {
                    temp_CustmScrialNumbe_4 = "0" + temp_CustmScrialNumbe_4;
                }
                // Long form: "eRob", size, I/T, a literal 1, A/B and the eight-character serial.
                txt_NO.Text = "eRob" + temp_CustmScrialNumbe_1 + temp_CustmScrialNumbe_2 + "1" + temp_CustmScrialNumbe_3 + temp_CustmScrialNumbe_4;
            }
        }
        /// <summary>
        /// Rebuilds the readable model in txt_Model from the size and reduction digits of txt_2 and
        /// the seven digits of txt_5; both boxes must be non-empty and non-zero.
        /// </summary>
        private void getInfo_Model()
        {
            if (txt_5.Text != "" && txt_5.Text != " " && txt_5.Text != "0"
                && txt_2.Text != "" && txt_2.Text != " " && txt_2.Text != "0")
            {
                string buffer = Convert.ToInt32(txt_2.Text).ToString("X5");
                // The digit order matches what Set_txt_Model writes: I/T, F/H, F/B, fixed 1, E/C,
                // N/T, then S/M/HS/HM.
                string DriveModle = Convert.ToInt32(txt_5.Text).ToString("X7");
                string size = "";
                string type = "";
                string VAlimit = "";
                string temp_type = "";
                string temp_Sorc = "";
                string temp_loop = "";
                string temp_sone = "";
                string temp_Vproduct = "";
                string temp_enc = "";
                string temp_Drive = "";//驱动器型号
                switch (buffer.Substring(0, 1))
                {
                    case "1": size = "70"; break;
                    case "2": size = "80"; break;
                    case "3": size = "90"; break;
                    case "4": size = "110"; break;
                    case "5": size = "142"; break;
                    case "6": size = "170"; break;
                    case "7": size = "70"; break;
                    case "8": size = "70"; break;
                }
                switch (DriveModle.Substring(1, 1))
                {
                    case "1": temp_type = "F"; break;
                    case "2": temp_type = "H"; break;
                }
                switch (buffer.Substring(1, 1))
                {
                    // The reduction digit picks the number placed after the F/H letter; for
                    // example, 1 gives 50.
                    case "1": VAlimit = "50"; break;
                    case "2": VAlimit = "80"; break;
                    case "3": VAlimit = "100"; break;
                    case "4": VAlimit = "120"; break;
                    case "5": VAlimit = "160"; break;
                }
                switch (DriveModle.Substring(0, 1))
                {
                    case "1": temp_Sorc = "I"; break;
                    case "2": temp_Sorc = "T"; break;
                }
                switch (DriveModle.Substring(2, 1))
                {
                    case "1": temp_loop = "F"; break;
                    case "2": temp_loop = "B"; break;
                }
                switch (DriveModle.Substring(6, 1))
                {
                    case "1": temp_sone = "S"; break;
                    case "2": temp_sone = "M"; break;
                    case "3": temp_sone = "HS"; break;
                    case "4": temp_sone = "HM"; break;
                }
                // Only a 1 in digit 3 produces "18". Any other value leaves it empty, and
                // Set_txt_Model would then reject the model string.
                if (DriveModle.Substring(3, 1) == "1") temp_Vproduct = "18";
                switch (DriveModle.Substring(4, 1))
                {
                    case "1": temp_enc = "E"; break;
                    case "2": temp_enc = "C"; break;
                }
                switch (DriveModle.Substring(5, 1))
                {
                    case "1": temp_Drive = "N"; break;
                    case "2": temp_Drive = "T"; break;
                }
                // Size digit 1, ratio digit 1 and txt_5 = 17895697 ("1111111") give
                // "eRob70F50I-FS-18EN".
                string temp_txt_5 = "eRob" + size + temp_type + VAlimit + temp_Sorc
                    + "-" + temp_loop + temp_sone + "-" + temp_Vproduct
                    + temp_enc + temp_Drive;
                txt_Model.Text = temp_txt_5;
            }

        }

        private void txt_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            // txt_3 holds the packed date for CustomArray[3].
            getInfo_ManufactureDate();
        }

        private void txt_5_TextChanged(object sender, TextChangedEventArgs e)
        {
            // getInfo_Model also needs txt_2, and txt_2_TextChanged does not call it. So the model
            // text is built only when txt_5 changes after txt_2 already has a value.
            getInfo_Model();
        }
        private void txt_PreviTextInput_OnlyNumbers(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Blocks typed text containing anything other than 0–9; pasted text does not raise
            // this event.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void txt_Model_PreviewTextInput_1(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Allows letters, digits and hyphens, the characters of a model string like the one
            // getInfo_Model builds.
            Regex re = new Regex("[^A-Za-z0-9-]+");
            e.Handled = re.IsMatch(e.Text);
        }

    }
}
