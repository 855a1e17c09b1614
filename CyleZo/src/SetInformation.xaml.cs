/*
 * Reads five custom array slots from the device and decodes them into product-information fields,
 * then encodes those fields back into slot values on Apply. On load, the command list and the
 * slot-to-textbox map are built and handed to the uploader, and the inputs are disabled for two
 * seconds. A change to txt_5 triggers GetValue, which turns the numbers in txt_1, txt_2, txt_3 and
 * txt_5 into combo selections, a model string, a manufacture date and a serial number. Apply runs
 * the reverse: the Set_ helpers pack the user's edits into numbers, and the helpers that fail
 * validation set err so the success message is not shown.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using BelviVo;
using System.Timers;
using LanleRia;
using VelraZo;

namespace CyleZo
{
    public partial class SetInformation : Window
    {
        /// <summary>
        /// Slot names requested from the device, rebuilt on load and on every Get click before
        /// StartUploadingData uses them.
        /// </summary>
        private List<string> m_CommandsList;
        private List<string> m_MessagesList;
        private CommandListSender m_CommandListSender;
        /// <summary>
        /// Maps each slot name to the text box that shows its value: slots 1 to 5 go to txt_1 to
        /// txt_5.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Set to true by Set_txt_NO or Set_txt_ManufactureDate when their input fails validation;
        /// reset at the start of each Apply and read after sending.
        /// </summary>
        private bool err;

        /// <summary>
        /// The message list is created once here and cleared at the start of each Apply; the sender
        /// is replaced on each Apply.
        /// </summary>
        public SetInformation()
        {
            InitializeComponent();
            //读取数据成功的列表
            m_MessagesList = new List<string>();
            m_CommandListSender = new CommandListSender();
        }

        /// <summary>
        /// The uploader, command list and map must all exist before StartUploadingData, which
        /// passes them on.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)  //window启动时调用
        {
            InitList();
            InitComBox();
            m_DataControlsUploader = new DataControlsUploader();
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            StartUploadingData();
        }

        /// <summary>
        /// Clears the flag that BTN_Save_Click checks before it calls the main window's save.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Parameter.newflag3 = false;
        }

        private void InitList()
        {
        }

        private void InitComBox()  //初始化combox
        {
            // An index of -1 leaves each combo with no selection until GetValue decodes device
            // values into them.
            cb1_ModleType.SelectedIndex = -1;
            cb2_DeceleType.SelectedIndex = -1;
            cb3_Ratio.SelectedIndex = -1;
            cb4_MountType.SelectedIndex = -1;
            cb5_Break.SelectedIndex = -1;
            cb6_EncoderType.SelectedIndex = -1;
            cb7_CommunicationType.SelectedIndex = -1;
            cb8_TorqueSensorType.SelectedIndex = -1;
        }

        #region 初始化 发送指令集
        /// <summary>
        /// Fills a fresh list with one call per slot, CustomArray[1] through CustomArray[5], in
        /// that order.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            //打包为指令字符串 VisionSelected! 
            RetrieveData.CommandsListVision("CustomArray[1]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[2]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[3]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[4]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[5]", commandsList);
        }

        /// <summary>
        /// Builds a fresh dictionary pairing each slot name with txt_1 to txt_5 in turn.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            //返回为指令字符串到控件的字典
            RetrieveData.CommandsDictVision("CustomArray[1]", txt_1, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[2]", txt_2, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[3]", txt_3, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[4]", txt_4, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[5]", txt_5, commandStringToControl);
        }
        #endregion 初始化 发送指令集

        #region 获取产品信息

        /// <summary>
        /// Starts the read for axis "A", then locks the editable fields for a fixed two seconds.
        /// </summary>
        private void StartUploadingData()  //启动数据上传
        {
            String strAxis = "A";
            if (strAxis == null || strAxis == "")
            {
                strAxis = "A";
            }

            //服务于主界面读取的函数
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, strAxis);

            // The controls stay disabled until the timer fires or until GetValue re-enables them,
            // whichever comes first.
            AllControlsDisabled();
            Timer WaitCommand_Timer = new Timer
            {
                Interval = 2000
            };
            WaitCommand_Timer.Elapsed += new ElapsedEventHandler(WaitCommand_1500);
            // With AutoReset false, the timer fires once, two seconds after the start.
            WaitCommand_Timer.AutoReset = false;
            WaitCommand_Timer.Enabled = true;
            WaitCommand_Timer.Start();
        }

        private void WaitCommand_1500(object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, so the control changes are marshalled
            // onto the window's dispatcher.
            Dispatcher.Invoke(new Action(delegate
            {
                AllControlsEnabled();
            }));
        }

        private void AllControlsDisabled()
        {
            cb1_ModleType.IsEnabled = false;
            cb2_DeceleType.IsEnabled = false;
            cb3_Ratio.IsEnabled = false;
            cb4_MountType.IsEnabled = false;
            cb5_Break.IsEnabled = false;
            cb6_EncoderType.IsEnabled = false;
            cb7_CommunicationType.IsEnabled = false;
            cb8_TorqueSensorType.IsEnabled = false;
            txt_NO.IsEnabled = false;
            txt_ManufactureDate.IsEnabled = false;
            txt_Model.IsEnabled = false;
        }

        private void AllControlsEnabled()
        {
            cb1_ModleType.IsEnabled = true;
            cb2_DeceleType.IsEnabled = true;
            cb3_Ratio.IsEnabled = true;
            cb4_MountType.IsEnabled = true;
            cb5_Break.IsEnabled = true;
            cb6_EncoderType.IsEnabled = true;
            cb7_CommunicationType.IsEnabled = true;
            cb8_TorqueSensorType.IsEnabled = true;
            txt_NO.IsEnabled = true;
            txt_ManufactureDate.IsEnabled = true;
            txt_Model.IsEnabled = true;
        }

        /// <summary>
        /// Decodes the raw slot values: txt_2 and txt_5 give the combo selections and model text,
        /// txt_3 gives the date, and txt_1 with the model code gives the serial number.
        /// </summary>
        private void GetValue()
        {
            try
            {
                // Decoding needs all five slots filled; otherwise the controls are unlocked and
                // nothing is changed.
                if (txt_1.Text =="" || txt_2.Text == "" || txt_3.Text == "" || txt_4.Text == "" || txt_5.Text == "")
                {
                    AllControlsEnabled();
                    return;
                }
                String temp_ModelNumber = "0";

                

                // A zero in either slot skips the model decode, so temp_ModelNumber stays "0".
                if (txt_2.Text != "0" && txt_5.Text != "0")
                {
                    int tempHex = Convert.ToInt32(txt_2.Text);
                    // txt_2 is printed as five hex digits: digit 0 is the model type and digit 1
                    // is the ratio; for example, 143412 becomes "23034", which gives model case 2
                    // and ratio case 3.
                    String txt_2_Hex = tempHex.ToString("X5");
                    tempHex = Convert.ToInt32(txt_5.Text);
                    // txt_5 is printed as seven hex digits: 0 is mount, 1 is deceleration, 2 is
                    // brake, 4 is communication, 5 is torque sensor and 6 is encoder; digit 3 is
                    // not decoded.
                    String txt_5_Hex = tempHex.ToString("X7");

                    // Each digit is parsed as decimal and reduced by 1 to get a combo index; a hex
                    // letter throws FormatException, which the catch below reports.
                    String temp_ = "";

                    //1
                    cb1_ModleType.SelectedIndex = (Convert.ToInt32(txt_2_Hex.Substring(0, 1)) - 1);
                    switch (cb1_ModleType.SelectedIndex + 1)
                    {
                        case 1: temp_ = "070"; break;
                        case 2: temp_ = "080"; break;
                        case 3: temp_ = "090"; break;
                        case 4: temp_ = "110"; break;
                        case 5: temp_ = "142"; break;
                        case 6: temp_ = "170"; break;
                        case 7: temp_ = "070"; break;
                        case 8: temp_ = "070"; break;
                        default:
                            break;
                    }
                    temp_ModelNumber = temp_;
                    // Parsing drops the leading zero, so "080" becomes "80" in the model text,
                    // while temp_ModelNumber keeps "080".
                    String temp_Model = Convert.ToInt32(temp_).ToString();

                    //2

                    cb2_DeceleType.SelectedIndex = (Convert.ToInt32(txt_5_Hex.Substring(1, 1)) - 1);
                    switch (cb2_DeceleType.SelectedIndex + 1)
                    {
                        case 1: temp_ = "F"; break;
                        case 2: temp_ = "H"; break;
                        default:
                            break;
                    }
                    String temp_F_H = temp_;

                    //3

                    cb3_Ratio.SelectedIndex = (Convert.ToInt32(txt_2_Hex.Substring(1, 1)) - 1);
                    switch (cb3_Ratio.SelectedIndex + 1)
                    {
                        case 1: temp_ = "50"; break;
                        case 2: temp_ = "80"; break;
                        case 3: temp_ = "100"; break;
                        case 4: temp_ = "120"; break;
                        case 5: temp_ = "160"; break;
                        default:
                            break;
                    }
                    String temp_Ratio = temp_;

                    //4

                    cb4_MountType.SelectedIndex = (Convert.ToInt32(txt_5_Hex.Substring(0, 1)) - 1);
                    switch (cb4_MountType.SelectedIndex + 1)
                    {
                        case 1: temp_ = "I"; break;
                        case 2: temp_ = "T"; break;
                        case 3: temp_ = "BI"; break;
                        case 4: temp_ = "BT"; break;
                        default:
                            break;
                    }
                    String temp_I_T = temp_;

                    //5

                    cb5_Break.SelectedIndex = (Convert.ToInt32(txt_5_Hex.Substring(2, 1)) - 1);
                    switch (cb5_Break.SelectedIndex + 1)
                    {
                        case 1: temp_ = "F"; break;
                        case 2: temp_ = "B"; break;
                        default:
                            break;
                    }
                    String temp_Break = temp_;

                    //6
                    cb6_EncoderType.SelectedIndex = (Convert.ToInt32(txt_5_Hex.Substring(6, 1)) - 1);
                    switch (cb6_EncoderType.SelectedIndex + 1)
                    {
                        case 1: temp_ = "S"; break;
                        case 2: temp_ = "M"; break;
                        case 3: temp_ = "HS"; break;
                        case 4: temp_ = "HM"; break;
                        default:
                            break;
                    }
                    String Temp_EncoderType = temp_;

                    //7
                    cb7_CommunicationType.SelectedIndex = (Convert.ToInt32(txt_5_Hex.Substring(4, 1)) - 1);
                    switch (cb7_CommunicationType.SelectedIndex + 1)
                    {
                        case 1: temp_ = "E"; break;
                        case 2: temp_ = "C"; break;
                        default:
                            break;
                    }
                    String temp_CommunicationType = temp_;

                    //8
                    cb8_TorqueSensorType.SelectedIndex = (Convert.ToInt32(txt_5_Hex.Substring(5, 1)) - 1);
                    switch (cb8_TorqueSensorType.SelectedIndex + 1)
                    {
                        case 1: temp_ = "N"; break;
                        case 2: temp_ = "T"; break;
                        default:
                            break;
                    }
                    // The parts are then joined behind the fixed prefix; for example, cases
                    // 2,1,3,1,2,3,1,2 give "80F100I-BHS-18ET".
                    String temp_TorqueSensorType = temp_;

                    //组合为型号


                    txt_Model.Text = "eRob" + temp_Model + temp_F_H + temp_Ratio + temp_I_T + "-" + temp_Break + Temp_EncoderType + "-18" + temp_CommunicationType + temp_TorqueSensorType;


                }

                // Runs whether or not the model decode was skipped above.
                getInfo_ManufactureDate();





                // Left-pads the serial with zeros to eight characters; "1234" becomes "00001234".
                String temp_sn = txt_1.Text;

                while (temp_sn.Length < 8)
                {
                    temp_sn = "0" + temp_sn;
                }

                // With model code "080", this gives "08000001234", the 11-character form that
                // Set_txt_NO expects.
                txt_NO.Text = temp_ModelNumber + temp_sn;
            }
            catch (Exception ee)
            {
                // A parse failure shows its message, then falls through to unlock the controls.
                MessageBox.Show(ee.Message);
            }



            //允许操作控件
            AllControlsEnabled();
        }

        /// <summary>
        /// txt_3 is printed as four hex digits: year digit, month digit, two day digits. For
        /// example, 5397 becomes "1515", which gives "20210521".
        /// </summary>
        private void getInfo_ManufactureDate()
        {
            if (txt_3.Text != "" && txt_3.Text != " "&& txt_3.Text != "0")
            {
                String temp_ST = "";
                int tempHex = Convert.ToInt32(txt_3.Text);
                String txt_3_Hex = tempHex.ToString("X4");
                temp_ST = "202" + txt_3_Hex.Substring(0, 1);
                // Month and day are read as hex and written as two decimal digits, so 0x15 becomes
                // "21".
                String Temp_M = Convert.ToInt32(txt_3_Hex.Substring(1, 1), 16).ToString("#00");
                String Temp_D = Convert.ToInt32(txt_3_Hex.Substring(2, 2), 16).ToString("#00");
                temp_ST = temp_ST + Temp_M + Temp_D;
                txt_ManufactureDate.Text = temp_ST;
                return;
            }

        }

        #endregion 读取产品信息

        #region 设置产品信息

        private void txt_PreviTextInput_OnlyNumbers(object sender, TextCompositionEventArgs e)  //只允许输入数字
        {
            // The input is rejected (Handled) whenever the typed text contains any non-digit
            // character.
            Regex regex = new Regex("[^0-9]+");  //匹配非数字除外
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Clearing txt_5 raises its TextChanged event, but the empty-text check there keeps
        /// GetValue from running on the cleared boxes.
        /// </summary>
        private void BTN_Get_Click(object sender, RoutedEventArgs e)  //产品信息获取按钮
        {
            txt_1.Clear();
            txt_2.Clear();
            txt_3.Clear();
            txt_4.Clear();
            txt_5.Clear();

            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
        }

        /// <summary>
        /// Builds one "ACustomArray[n]=value" line for slots 1, 2, 3 and 5 and sends them together;
        /// no line is built for slot 4.
        /// </summary>
        private void BTN_Apply_Click(object sender, RoutedEventArgs e)  //产品信息应用按钮
        {
            try
            {
                
                // The model and ratio selections become the first two hex digits of slot 2, and no
                // selection becomes "0".
                var A = (cb1_ModleType.SelectedIndex + 1).ToString();
                var B =(cb3_Ratio.SelectedIndex + 1).ToString();

                m_CommandListSender = new CommandListSender();
                m_MessagesList.Clear();
                // Must be cleared before the Set_ helpers run, because any of them may set it.
                err = false;



                string txt_1_Str = Set_txt_NO();



                m_MessagesList.Add("ACustomArray[1]=" + txt_1_Str + "\r\n");
                if (txt_2.Text != "" && txt_2.Text != "0" && txt_2.Text != " ")
                {
                    var tempInt = Convert.ToInt32(txt_2.Text);
                    String txt_2_Hex = tempInt.ToString("X5");
                    // The third digit is forced to 0, and the last two hex digits of the current
                    // value are kept. For example, A "2", B "3" and txt_2 4148 ("01034") give
                    // "23034" hex = 143412.
                    int txt_2_Int = Convert.ToInt32(A + B+"0"+ txt_2_Hex.Substring(3, 2), 16);
                    m_MessagesList.Add("ACustomArray[2]=" + txt_2_Int.ToString() + "\r\n");
                }else
                {
                    // If there is no usable current value, slot 2 is written as 0, dropping the
                    // combo selections.
                    m_MessagesList.Add("ACustomArray[2]=0" + "\r\n");
                }


                //Dec2Hex
                String txt_3_Str = Set_txt_ManufactureDate();

                // On invalid date input, this carries the untouched txt_3 value.
                m_MessagesList.Add("ACustomArray[3]=" + txt_3_Str + "\r\n");

                String txt_5_Str = Set_txt_Model();




                m_MessagesList.Add("ACustomArray[5]=" + txt_5_Str + "\r\n");

                // The list is sent even when err is set; failed fields carry their original raw
                // values.
                m_CommandListSender.Send(m_MessagesList, true);
                if (!err)
                {
                    MessageBox.Show("应用成功，点击获取按钮检查！\n确认无误后保存！", "提示");
                }
            }
            catch (Exception)
            {
                // Any exception from the conversions or the send ends up here with the single
                // "empty parameter" warning.
                MessageBox.Show("有参数为空！");
            }
        }

        /// <summary>
        /// Packs the seven selections into hex digits in the same positions that GetValue decodes.
        /// For example, "1211123" hex gives 18944291, which prints back as X7 "1211123".
        /// </summary>
        private String Set_txt_Model()
        {
            String binstr_Step_1 = (cb4_MountType.SelectedIndex + 1).ToString();
            String binstr_Step_2 = (cb2_DeceleType.SelectedIndex + 1).ToString();
            String binstr_Step_3 = (cb5_Break.SelectedIndex + 1).ToString();
            // Digit 3, which GetValue does not decode, is always written as 1.
            String binstr_Step_4 = "1";
            String binstr_Step_5 = (cb7_CommunicationType.SelectedIndex + 1).ToString();
            String binstr_Step_6 = (cb8_TorqueSensorType.SelectedIndex + 1).ToString();
            String binstr_Step_7 = (cb6_EncoderType.SelectedIndex + 1).ToString();

            String binstr_03 = binstr_Step_1 + binstr_Step_2 + binstr_Step_3 + binstr_Step_4 + binstr_Step_5 + binstr_Step_6 + binstr_Step_7;

            return Convert.ToInt32(binstr_03, 16).ToString();
        }

        /// <summary>
        /// Accepts "202YMMDD" and packs it as hex year digit, one month digit and two day digits.
        /// For example, "20210521" gives "1515" hex = 5397, returned as "05397".
        /// </summary>
        private String Set_txt_ManufactureDate()  //专用
        {
            string orgin_Str = txt_3.Text;
            //首先匹配长度
            if (txt_ManufactureDate.Text.Length == 8)
            {
                //匹配是否为202x年
                if (txt_ManufactureDate.Text.StartsWith("202"))
                {
                    // temp_3 holds the five characters after "202": one year digit, two month
                    // digits and two day digits.
                    String temp_3 = txt_ManufactureDate.Text.Substring(3);
                    String temp_Year = temp_3.Substring(0, 1);  //1
                    int temp_Month = Convert.ToInt32(temp_3.Substring(1, 2)); //09
                    int temp_Day = Convert.ToInt32(temp_3.Substring(3, 2)); //33


                    // X1 gives one digit only for months up to 15, and X2 gives two digits for
                    // days up to 255.
                    String Temp_Month_Hex = temp_Month.ToString("X1");
                    String Temp_Day_Hex = temp_Day.ToString("X2");


                    // The checks that follow accept days 0 to 31 or 0 to 30 by month; a month
                    // outside 1 to 12 reaches the warning.
                    if (Temp_Month_Hex.Length == 1 && Temp_Day_Hex.Length == 2)
                    {
                        //01 03 05 07 08 10 12
                        if (temp_Month <= 12 && (temp_Month == 1 || temp_Month == 3 || temp_Month == 5 || temp_Month == 7 || temp_Month == 8 || temp_Month == 10 || temp_Month == 12))
                        {
                            if (temp_Day <= 31)
                            {
                                return Convert.ToInt32(temp_Year + Temp_Month_Hex + Temp_Day_Hex, 16).ToString("#00000");
                            }
                        }

                        //04 06 09 11
                        if (temp_Month <= 12 && (temp_Month == 4 || temp_Month == 6 || temp_Month == 9 || temp_Month == 11))
                        {
                            if (temp_Day <= 30)
                            {
                                return Convert.ToInt32(temp_Year + Temp_Month_Hex + Temp_Day_Hex, 16).ToString("#00000");
                            }
                        }
                        // February allows the 29th only when the year digit is 0, 4 or 8, meaning
                        // 2020, 2024 or 2028.
                        if (temp_Month == 2 && (temp_Day <= 28 || (temp_Day <= 29 && (temp_Year == "0" || temp_Year == "4" || temp_Year == "8"))))
                        {
                            return Convert.ToInt32(temp_Year + Temp_Month_Hex + Temp_Day_Hex, 16).ToString("#00000");
                        }
                        // Invalid input keeps the raw txt_3 value and sets err.
                        MessageBox.Show("请输入正确格式的月份和日期!", "警告!"); err = true;
                        return orgin_Str;
                    }




                    MessageBox.Show("请输入正确格式的月份和日期!", "警告!"); err = true;
                    return orgin_Str;

                }
                MessageBox.Show("请输入正确格式的出厂日期!", "警告!"); err = true;
                return orgin_Str;
            }
            MessageBox.Show("请输入正确格式的出厂日期!", "警告!"); err = true;
            return orgin_Str;
        }

        /// <summary>
        /// Reverses the txt_NO format: it drops the three-character model code and returns the
        /// eight-digit serial without leading zeros.
        /// </summary>
        private String Set_txt_NO()  //专用
        {
            string orgin_Str = txt_1.Text;


            // Below 11 characters, there is no room for the code plus eight serial digits; the
            // "0"-prefixed nine-character form lands here.
            if (txt_NO.Text.Length < 11)
            {
                MessageBox.Show("请输入正确格式的序列号!!!", "警告!"); err = true;
                return orgin_Str;
            }
            // Anything other than exactly eight remaining characters is rejected below.
            string result = txt_NO.Text.Substring(3);

            if (result.Length == 8)
            {

                // An all-zero serial is caught on the first pass, before any zeros are removed.
                while (result.StartsWith("0"))
                {
                    if (result == "00000000")
                    {
                        MessageBox.Show("序列号不能为0!", "警告!"); err = true;
                        return orgin_Str;
                    }
                    result = result.Substring(1);
                }
                // For example, "08000001234" leaves "00001234", which is stripped to "1234" and
                // parsed as decimal.
                int tempInt = Convert.ToInt32(result, 10);


                return tempInt.ToString();
            }

            MessageBox.Show("请输入正确格式的序列号!!!", "警告!"); err = true;
            return orgin_Str;
        }

        #endregion 设置产品信息

        /// <summary>
        /// Saving happens only while Parameter.newflag3 is true.
        /// </summary>
        private void BTN_Save_Click(object sender, RoutedEventArgs e)  //保存按钮
        {
            if (Parameter.newflag3)
            {
                MainWindow.instance.ToSave();
            }
        }

        /// <summary>
        /// Decoding is started only by changes to txt_5, so it happens only when txt_5 changes
        /// while the other four boxes already hold text.
        /// </summary>
        private void txt_5_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (txt_5.Text != "" && txt_5.Text != " " && txt_5.Text != null)
            {
                GetValue();
            }
        }

        private void txt_Model_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void cb1_ModleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
