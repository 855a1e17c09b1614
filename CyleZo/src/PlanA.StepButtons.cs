/*
 * Runs the step buttons and step actions of the PlanA test window. Each step button handler
 * follows the same pattern: it records the step number, may ask CheckWarnInfo for confirmation,
 * locks the buttons, writes the step number to an XML file and passes the button's label to
 * Comply_Test. The private routines below perform single test actions on axis "A" through
 * m_MotionGeneralServices. They set static Parameter fields such as operationSetp, picName,
 * ViewNum, AtestList and testLnumber before calling the chart and DataRecording code. Routines
 * that save parameters disable the window, show Prog and start Save_Timer. Longer motor sequences
 * run on a Task or a new Thread after fixed sleeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Xml.Linq;
using LanleRia;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using VelraZo;
using BelviVo;
using OscilloscopeLibrary;

namespace CyleZo
{
    /// <summary>
    /// PlanA.xaml 的交互逻辑
    /// </summary>
    public partial class PlanA : Window
    {  
        //提示框显示
        private void tipsShow(string setp)
        {
            // The tip box is emptied first, so only the text for the requested step is shown. The
            // XML file is loaded from disk on every call, and a missing file makes XDocument.Load
            // throw.
            this.TXT_Gui.Text = "";
            String xmlPath2 = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\初测界面管理\文本框配置文件.xml");
            XDocument xdoc = XDocument.Load(xmlPath2);
            XElement rn = xdoc.Root;
            Dictionary<string, string> gtnamelist = new Dictionary<string, string>();
            // Only what GetElements puts into the dictionary is shown: it is given the child
            // elements named by setp and the string "Left". If nothing is added, the box stays
            // blank.
            MotionGeneralServices.GetElements(rn.Elements(setp), gtnamelist, "Left");

            foreach (KeyValuePair<string, string> gtname in gtnamelist)
            {
                // Each value goes on its own CRLF-terminated line. The dictionary keys are not
                // displayed.
                TXT_Gui.AppendText(gtname.Value + "\r\n");
            }

            gtnamelist.Clear();
        }
        //提示框显示结束
        //测试步骤1开始
        private void btn_step2_Click(object sender, RoutedEventArgs e)
        {
            // The step field is set before the warning check. If CheckWarnInfo returns false, the
            // field already holds the new number, but buttonLock, the saved step and the test are
            // all skipped.
            step = 2;
            // The confirmation runs only when Parameter.Versions is "L" and flagModelToCheck is
            // set. In every other case the step proceeds without asking.
            if (Parameter.Versions == "L" && flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }
           
            // Order matters here: buttonLock receives the new step, then the number is stored
            // under 初测界面//步骤 in xmlpath2, then Comply_Test is given the button's displayed Content
            // text, so the test to run is chosen by the label and not by the number.
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step2.Content.ToString());
        }
        //测试步骤1结束
        //测试步骤2开始
        private void btn_step3_Click(object sender, RoutedEventArgs e)
        {
            // Steps 3 to 5 use the same Versions and flagModelToCheck gate and the same lock, save
            // and run sequence as step 2.
            step = 3;
            if (Parameter.Versions == "L" && flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step3.Content.ToString());
        }
        //测试步骤2结束
        //测试步骤3开始
        private void btn_step4_Click(object sender, RoutedEventArgs e)
        {
            step = 4;
            if (Parameter.Versions == "L" && flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step4.Content.ToString());
        }
        //测试步骤3结束
        //测试步骤4开始
        private void btn_step5_Click(object sender, RoutedEventArgs e)
        {
            step = 5;
            if (Parameter.Versions == "L" && flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step5.Content.ToString());
        }
        //测试步骤4结束
        //测试步骤5开始
        private void btn_step6_Click(object sender, RoutedEventArgs e)
        {
            step = 6;
            // Step 6 also requires COM_Torque.SelectedIndex to be 0. With any other torque
            // selection the warning check is skipped and the step runs directly.
            if (Parameter.Versions == "L" && COM_Torque.SelectedIndex == 0 && flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step6.Content.ToString());
        }
        //测试步骤5结束
        //测试步骤6开始

        private void btn_step7_Click(object sender, RoutedEventArgs e)
        {
            // Step 7 has no warning check at all.
            step = 7;

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step7.Content.ToString());
        }
        //测试步骤6结束
        //测试步骤7开始
        private void btn_step8_Click(object sender, RoutedEventArgs e)
        {
            step = 8;
            // Step 8 asks for confirmation only when Parameter.encoderMode is false. Steps 19 and
            // 23 check only in the opposite case.
            if (Parameter.encoderMode == false)
            {
                if (flagModelToCheck)
                {
                    if (!CheckWarnInfo())
                    {
                        return;
                    }
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step8.Content.ToString());
        }
        //测试步骤7结束
        //测试步骤8开始
        private void btn_step9_Click(object sender, RoutedEventArgs e)
        {
            step = 9;
            // Steps 9 to 18 check whenever flagModelToCheck is set, whatever Parameter.Versions
            // holds.
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step9.Content.ToString());
        }
        //测试步骤8结束
        //测试步骤9开始
        private void btn_step10_Click(object sender, RoutedEventArgs e)
        {
            step = 10;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step10.Content.ToString());
        }
        //测试步骤9结束
        //测试步骤10开始
        private void btn_step11_Click(object sender, RoutedEventArgs e)
        {
            step = 11;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step11.Content.ToString());
        }
        //测试步骤10结束
        //测试步骤11开始
        private void btn_step12_Click(object sender, RoutedEventArgs e)
        {
            step = 12;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step12.Content.ToString());
        }
        //测试步骤11结束
        //测试步骤12开始
        private void btn_step13_Click(object sender, RoutedEventArgs e)
        {
            step = 13;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step13.Content.ToString());
        }
        //测试步骤12结束
        //测试步骤13开始

        private void btn_step14_Click(object sender, RoutedEventArgs e)
        {
            step = 14;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step14.Content.ToString());
        }
        //测试步骤13结束
        //测试步骤14开始
        private void btn_step15_Click(object sender, RoutedEventArgs e)
        {
            step = 15;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step15.Content.ToString());
        }
        //测试步骤14结束
        //测试步骤15开始
        private void btn_step16_Click(object sender, RoutedEventArgs e)
        {
            step = 16;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step16.Content.ToString());
        }
        //测试步骤15结束
        //测试步骤16开始
        private void btn_step17_Click(object sender, RoutedEventArgs e)
        {
            step = 17;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step17.Content.ToString());
        }
        //测试步骤16结束
        //测试步骤17开始
        private void btn_step18_Click(object sender, RoutedEventArgs e)
        {
            step = 18;
            if (flagModelToCheck)
            {
                if (!CheckWarnInfo())
                {
                    return;
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step18.Content.ToString());
        }
        //测试步骤17结束
        //测试步骤18开始
        private void btn_step19_Click(object sender, RoutedEventArgs e)
        {
            step = 19;
            // Step 19 checks only when Parameter.encoderMode is true.
            if (Parameter.encoderMode == true)
            {
                if (flagModelToCheck)
                {
                    if (!CheckWarnInfo())
                    {
                        return;
                    }
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step19.Content.ToString());
        }
        //测试步骤18结束
        //测试步骤19开始
        private void btn_step20_Click(object sender, RoutedEventArgs e)
        {
            // Steps 20 and 21 run with no warning check.
            step = 20;

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step20.Content.ToString());
        }
        //测试步骤19结束
        //测试步骤20开始

        private void btn_step21_Click(object sender, RoutedEventArgs e)
        {
            step = 21;

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step21.Content.ToString());
        }
        //测试步骤20结束
        //测试步骤21开始
        private void btn_step22_Click(object sender, RoutedEventArgs e)
        {
            step = 22;
            // Step 22 uses the same encoderMode-false condition as step 8.
            if (Parameter.encoderMode == false)
            {
                if (flagModelToCheck)
                {
                    if (!CheckWarnInfo())
                    {
                        return;
                    }
                }
            }

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step22.Content.ToString());
        }
        //测试步骤21结束
        //测试步骤22开始
        private void btn_step23_Click(object sender, RoutedEventArgs e)
        {
            step = 23;
            // Step 23 uses the same encoderMode-true condition as step 19.
            if (Parameter.encoderMode == true)
            {
                if (flagModelToCheck)
                {
                    if (!CheckWarnInfo())
                    {
                        return;
                    }
                }
            }
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step23.Content.ToString());
        }
        //测试步骤22结束
        //测试步骤23开始
        private void btn_step24_Click(object sender, RoutedEventArgs e)
        {
            // Step 24 runs with no warning check.
            step = 24;

            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step24.Content.ToString());
        }
        private void MosFet()
        {
        }

        private void Fwide()
        {
            // Fwide only delegates to versionCompared.
            versionCompared();

        }

        private void Voltage()
        {
            string staValList = "";
            int xmlVal;
            #region 
            // The test is case-insensitive because of ToUpper. A serial containing EROB takes its
            // link and encoder digits from the serial itself. Any other serial uses the fixed "0"
            // and "A" in the else branch.
            if (txt_SNo.Text.ToUpper().Contains("EROB"))
            {
                string strModel = "";
                string strLinkTo = "";
                string strMotor = "";
                string strEncoder = "";
                // The character at index 4 selects the serial layout. If it is not 0, 1 or 2, the
                // link digit is at index 6, the encoder digit at 8 and the serial tail starts at
                // 9. Otherwise each position is one later (7, 9 and 10). A serial too short for
                // these indexes makes Substring throw ArgumentOutOfRangeException.
                if (txt_SNo.Text.Substring(4, 1) != "0" && txt_SNo.Text.Substring(4, 1) != "1" && txt_SNo.Text.Substring(4, 1) != "2")
                {
                    // The model text loses "型号", and a two-character result is left-padded, for
                    // example "25" becomes "025". Results of any other length are kept unchanged.
                    strModel = Select_model.Text.Replace("型号", "");
                    if (strModel.Length == 2)
                    {
                        strModel = "0" + strModel;
                    }
                    strLinkTo = txt_SNo.Text.Substring(6, 1);
                    // Only the first character of the motor selection is used. "I" or "i" is
                    // turned into the digit "1" before the lookup.
                    strMotor = Select_motor.Text.Substring(0, 1);
                    if (strMotor == "I" || strMotor == "i")
                        strMotor = "1";
                    strEncoder = txt_SNo.Text.Substring(8, 1);
                }
                else
                {

                    strModel = Select_model.Text.Replace("型号", "");
                    if (strModel.Length == 2)
                    {
                        strModel = "0" + strModel;
                    }
                    strLinkTo = txt_SNo.Text.Substring(7, 1);
                    strMotor = Select_motor.Text.Substring(0, 1);
                    if (strMotor == "I" || strMotor == "i")
                        strMotor = "1";
                    strEncoder = txt_SNo.Text.Substring(9, 1);
                }

                string csCode, gearOKCode, scqdCode, dlqdCode, dymCode;
                // GetDeviceType turns model, link, motor, encoder and the gear ratio selection
                // into five code fragments.
                GetDeviceType(strModel, strLinkTo, strMotor, strEncoder, out csCode, out gearOKCode, out scqdCode, out dlqdCode, out dymCode);
                // The fragments are joined and parsed as one hexadecimal number. For example,
                // "1","2","0","3","4" give "12034" = 0x12034 = 73780. An empty fragment shortens
                // the text and shifts every later digit down one place.
                int groupOne = Convert.ToInt32(csCode + gearOKCode + scqdCode + dlqdCode + dymCode, 16);//把型号转换为ACustomArray[2]需要的数字


                string strYear = System.DateTime.Now.ToString("yyyy");
                string strMonth = System.DateTime.Now.ToString("MM");
                string strDay = System.DateTime.Now.ToString("dd");
                // Only the last digit of the year is kept.
                string backupnumStr = strYear.Substring(strYear.Length - 1, 1);

                // The month becomes one hex digit (1 to C) and the day two hex digits (01 to 1F).
                // For example, year digit 7, month 10 and day 3 give "7A03" = 0x7A03 = 31235.
                strMonth = Convert.ToInt32(strMonth).ToString("X1");
                strDay = Convert.ToInt32(strDay).ToString("X2");
                int numDay = Convert.ToInt32(backupnumStr + strMonth + strDay, 16);//把时间转换为ACustomArray[3]需要的数字


                // A new sender and message list are created on every call. The four commands are
                // collected first and then handed over together in one Send call.
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                


                //把序列号发送到ACustomArray[1]
                if (txt_SNo.Text.Substring(4, 1) != "0" && txt_SNo.Text.Substring(4, 1) != "1" && txt_SNo.Text.Substring(4, 1) != "2")
                {
                    // ACustomArray[1] gets the rest of the serial after its prefix, starting at
                    // index 9 or 10 by the same index-4 rule. Each command ends with "\r".
                    m_MessagesList.Add("ACustomArray[1]=" + txt_SNo.Text.Substring(9, txt_SNo.Text.Length - 9) + "\r");
                }
                else
                {
                    m_MessagesList.Add("ACustomArray[1]=" + txt_SNo.Text.Substring(10, txt_SNo.Text.Length - 10) + "\r");
                }

                //把编码器类型、安装类型、客户类型转换为16进制在发送到ACustomArray[4]

                string bianma = "";
                string anzhuang = "";
                string kehu = "";
                if (Select_encoderType.Text == "多圈")
                {
                    bianma = "2";
                }
                else if (Select_encoderType.Text == "单圈")
                {
                    bianma = "1";
                }
                if (Select_Mount.Text == "正装")
                {
                    anzhuang = "1";
                }
                else if (Select_Mount.Text == "反装")
                {
                    anzhuang = "2";
                }

                if (Select_User.Text == "galderia")
                {
                    kehu = "1";
                }
                else if (Select_User.Text == "sytario")
                {
                    kehu = "2";
                }
                // Each selection gives one hex digit, for example multi-turn, forward mount and
                // "galderia" give "211" = 0x211 = 529. An unrecognised selection leaves its digit
                // out. If all three are unrecognised the empty string makes Convert.ToInt32 throw.
                int groupFour = Convert.ToInt32(bianma + anzhuang + kehu, 16);

                // Slots 2, 3 and 4 follow slot 1 in the list, and this list order is the order
                // given to Send.
                m_MessagesList.Add("ACustomArray[2]=" + groupOne.ToString() + "\r");
                m_MessagesList.Add("ACustomArray[3]=" + numDay.ToString() + "\r");
                m_MessagesList.Add("ACustomArray[4]=" + groupFour.ToString() + "\r");
                m_CommandListSender.Send(m_MessagesList, true);

            }

            else
            {
                // Outside the EROB branch, the link code is fixed at "0" and the encoder code at
                // "A". The motor's first character is not remapped from "I" here.
                string strModel = "";
                string strLinkTo = "";
                string strMotor = "";
                string strEncoder = "";

                strModel = Select_model.Text.Replace("型号", "");
                if (strModel.Length == 2)
                {
                    strModel = "0" + strModel;
                }
                strLinkTo = "0";
                strMotor = Select_motor.Text.Substring(0, 1);

                strEncoder = "A";
                string csCode, gearOKCode, scqdCode, dlqdCode, dymCode;
                GetDeviceType(strModel, strLinkTo, strMotor, strEncoder, out csCode, out gearOKCode, out scqdCode, out dlqdCode, out dymCode);
                // A blank third fragment is replaced by "0" so it keeps its digit position. For
                // example, "1","2","","3","4" becomes "12034" rather than "1234".
                if (scqdCode == "" || scqdCode == " ")
                {
                    scqdCode = "0";
                }
                int groupOne = Convert.ToInt32(csCode + gearOKCode + scqdCode + dlqdCode + dymCode, 16);//把型号转换为ACustomArray[2]需要的数字


                string strYear = System.DateTime.Now.ToString("yyyy");
                string strMonth = System.DateTime.Now.ToString("MM");
                string strDay = System.DateTime.Now.ToString("dd");
                string backupnumStr = strYear.Substring(strYear.Length - 1, 1);

                strMonth = Convert.ToInt32(strMonth).ToString("X1");
                strDay = Convert.ToInt32(strDay).ToString("X2");
                int numDay = Convert.ToInt32(backupnumStr + strMonth + strDay, 16);//把时间转换为ACustomArray[3]需要的数字


                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                //把序列号发送到ACustomArray[1]
                if (txt_SNo.Text.Substring(0, 1) != "0" && txt_SNo.Text.Substring(0, 1) != "1" && txt_SNo.Text.Substring(0, 1) != "2")
                {
                    m_MessagesList.Add("ACustomArray[1]=" + txt_SNo.Text.Substring(2, txt_SNo.Text.Length - 2) + "\r");
                }
                else
                {
                    m_MessagesList.Add("ACustomArray[1]=" + txt_SNo.Text.Substring(3, txt_SNo.Text.Length - 3) + "\r");
                }
                //把编码器类型、安装类型、客户类型转换为16进制在发送到ACustomArray[4]

                string bianma = "";
                string anzhuang = "";
                string kehu = "";
                // This uses the same one-digit-per-selection scheme as the EROB branch, with the
                // same result when a selection is unrecognised.
                if (Select_encoderType.Text == "多圈")
                {
                    bianma = "2";
                }
                else if (Select_encoderType.Text == "单圈")
                {
                    bianma = "1";
                }
                if (Select_Mount.Text == "正装")
                {
                    anzhuang = "1";
                }
                else if (Select_Mount.Text == "反装")
                {
                    anzhuang = "2";
                }

                if (Select_User.Text == "galderia")
                {
                    kehu = "1";
                }
                else if (Select_User.Text == "sytario")
                {
                    kehu = "2";
                }
                int groupFour = Convert.ToInt32(bianma + anzhuang + kehu, 16);
                m_MessagesList.Add("ACustomArray[2]=" + groupOne.ToString() + "\r");
                m_MessagesList.Add("ACustomArray[3]=" + numDay.ToString() + "\r");
                m_MessagesList.Add("ACustomArray[4]=" + groupFour.ToString() + "\r");
                m_CommandListSender.Send(m_MessagesList, true);
            }

            // staValList is emptied again and passed as the third argument of readNodeValue. The
            // tolerance comes back as text and is converted with Convert.ToInt32.
            staValList = "";
            //判断母线电压是否正常
            xmlVal = Convert.ToInt32(XmlReader.readNodeValue(svPath, "标准值//母线电压范围", staValList));
            // Commas are stripped from txt_volt and the value is compared with 48000. It counts as
            // normal when the absolute difference is within the configured tolerance; for example,
            // "47,850" gives 47850, a difference of 150. Non-numeric text throws FormatException.
            // Either outcome only appends a message, and nothing here stops the test.
            if (Math.Abs(Convert.ToInt32(txt_volt.Text.Replace(",", "")) - 48000) <= xmlVal)
            {
                TXT_Gui.AppendText("母线电压正常\r\n");
            }
            else
            {
                TXT_Gui.AppendText("母线电压异常，如电源箱设置无误请停止测试，联系研发查看\r\n");
            }
            #endregion
        }


        private void GetDeviceType(string p1, string p2, string p3, string p4, out string num1, out string num2, out string num3, out string num4, out string num5)
        {
            // All outputs start empty, so any value with no match comes back as "". The callers
            // concatenate these codes, so an empty code drops a digit.
            num1 = "";
            num2 = "";
            num3 = "";
            num4 = "";
            num5 = "";
            String xmlPath2 = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\eRobInfo.xml");
            // Parameter.xmlDic2 is cleared once here. After each ContrastXml_ call, with sections
            // Parameter1 to Parameter5 of eRobInfo.xml, the following loop reads xmlDic2.
            Parameter.xmlDic2.Clear();
            XmlReader.ContrastXml_(xmlPath2, "Parameter1");
            foreach (KeyValuePair<string, string> entry in Parameter.xmlDic2)
            {
                // This is a reverse lookup: an entry whose value equals the input yields its key
                // minus the first character, for example a key "a3" gives "3". The loop never
                // breaks, so if several entries match, the last one enumerated wins.
                if (entry.Value == p1)
                {
                    num1 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(xmlPath2, "Parameter2");
            foreach (KeyValuePair<string, string> entry in Parameter.xmlDic2)
            {
                // The second section is matched against Select_gearation.Text directly, not
                // against one of the parameters.
                if (entry.Value == Select_gearation.Text)
                {
                    num2 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(xmlPath2, "Parameter3");
            foreach (KeyValuePair<string, string> entry in Parameter.xmlDic2)
            {
                if (entry.Value == p2)
                {
                    num3 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(xmlPath2, "Parameter4");
            foreach (KeyValuePair<string, string> entry in Parameter.xmlDic2)
            {
                if (entry.Value == p3)
                {
                    num4 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
            XmlReader.ContrastXml_(xmlPath2, "Parameter5");
            foreach (KeyValuePair<string, string> entry in Parameter.xmlDic2)
            {
                if (entry.Value == p4)
                {
                    num5 = entry.Key.Substring(1, entry.Key.Length - 1);
                }
            }
        }

        //编码器校准
        private void InitParamt()
        {
            // m_encoder chooses which step number the later setup runs under: 6 when it is 0,
            // otherwise 4.
            if (m_encoder == 0)
            {
                Parameter.operationSetp = 6;//程序在第5步，避免处轴错误，对第6轴进行参数设置
            }
            else
            {
                Parameter.operationSetp = 4;
            }

            // specialSetting runs before the configuration read, so it happens even when that read
            // returns false.
            m_MotionGeneralServices.specialSetting("A");
            // When GetXMLKV returns false, the routine exits before any write, save or window
            // lock.
            if (!XmlReader.GetXMLKV(Parameter.xmlPath, "写入初始化参数"))
            {
                return;
            }
            // VelffwFilt is added with "5" after the configured values are loaded and before
            // writeCommand is called.
            Parameter.xmlDic.Add("VelffwFilt", "5");
            m_MotionGeneralServices.writeCommand("A",false);

            // After Save, the window is disabled and Prog made visible before Save_Timer starts.
            // Nothing in this routine re-enables the window.
            m_MotionGeneralServices.Save("A");
            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }
        //编码器校准
        private void OeCoder()
        {
            // OeCoder sets step 5 and its mark. IeCoder sets only the mark and leaves
            // operationSetp as it was.
            Parameter.operationSetp = 5;
            Parameter.setpMark = "外编码器校准";
            // m_ONOFF selects how the helper page is opened. "Close" fetches a new page from
            // RetrieveData, then shows it, connects and sets axis A. "first" shows and connects
            // the existing page. Any other value only hides and reshows it, with no reconnect.
            if (m_AssistPage1.m_ONOFF == "Close")
            {
                m_AssistPage1 = RetrieveData.GetAssistPage1();
                m_AssistPage1.Show();
                m_AssistPage1.Connect();
                m_AssistPage1.Axis = "A";
            }
            else if (m_AssistPage1.m_ONOFF == "first")
            {
                m_AssistPage1.Show();
                m_AssistPage1.Connect();
                m_AssistPage1.Axis = "A";
            }
            else
            {
                m_AssistPage1.Hide();
                m_AssistPage1.Show();
            }

        }
        private void IeCoder()
        {
            // Opening the page works as in OeCoder, but Parameter.operationSetp is not changed
            // here.
            Parameter.setpMark = "内编码器校准";
            if (m_AssistPage1.m_ONOFF == "Close")
            {
                m_AssistPage1 = RetrieveData.GetAssistPage1();
                m_AssistPage1.Show();
                m_AssistPage1.Connect();
                m_AssistPage1.Axis = "A";
            }
            else if (m_AssistPage1.m_ONOFF == "first")
            {
                m_AssistPage1.Show();
                m_AssistPage1.Connect();
                m_AssistPage1.Axis = "A";
            }
            else
            {
                m_AssistPage1.Hide();
                m_AssistPage1.Show();
            }
        }

        //THC曲线  抓跳零
        private void THC()
        {

            // The two-channel, THC-mode settings are made before LayOutChartsForChannels is
            // called.
            Parameter.osciChannel = 2;
            Parameter.isTHC = true;
            ChartListContainer.instance.LayOutChartsForChannels();

            Parameter.operationSetp = 7;
            Parameter.cNum = 4;
            Parameter.gLockNum = 0;
            Parameter.picName = "跳零三相电流";
            // The read and the write are each wrapped separately. A failure shows a message box
            // and execution continues, so writeCommand still runs after a failed read.
            try
            {
                XmlReader.GetXMLKV(Parameter.xmlPath, "抓跳零");
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            try
            {
                m_MotionGeneralServices.writeCommand("A",true);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            // The four view indexes and the sample time "8" are set before the background task
            // records anything.
            Parameter.ViewNum[0] = 22;
            Parameter.ViewNum[1] = 23;
            Parameter.ViewNum[2] = 24;
            Parameter.ViewNum[3] = 5;
            Parameter.SampTime = "8";

            // This runs on the thread pool, so the UI thread is not blocked. It waits 1 s, adds
            // the test item, waits 6 s more and then calls OpenMottorConfigure, about 7 s after
            // THC started.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                DataRecording.instance.AddTestitem(6, 13, 4, 3, 1, 3, 0, 0);
                Thread.Sleep(6000);
                OpenMottorConfigure();
            });
        }

        private void Currd()
        {
            // One channel with isTHC false reverses the THC chart setup. SizeChange is then called
            // with fixed geometry values.
            Parameter.osciChannel = 1;
            Parameter.isTHC = false;
            ChartListContainer.instance.LayOutChartsForChannels();
            DataRecording.instance.SizeChange(98, 10, 700, 400, 140, 580, 700, 400);
            Parameter.operationSetp = 8;//主界面第八步
            // Same m_ONOFF handling as OeCoder, applied to m_AssistPage2.
            if (m_AssistPage2.m_ONOFF == "Close")
            {
                m_AssistPage2 = RetrieveData.GetAssistPage2();
                m_AssistPage2.Show();
                m_AssistPage2.Connect();
                m_AssistPage2.Axis = "A";
            }
            else if (m_AssistPage2.m_ONOFF == "first")
            {
                m_AssistPage2.Show();
                m_AssistPage2.Connect();
                m_AssistPage2.Axis = "A";
            }
            else
            {
                m_AssistPage2.Hide();
                m_AssistPage2.Show();
            }
        }

        private void SixbRPM()
        {
            Parameter.picName = "电流和功耗(600RPM)";
            // Motion mode 0 is set before the 600 RPM configuration is loaded and written.
            m_MotionGeneralServices.SetMotionMode("A", 0);
            XmlReader.GetXMLKV(Parameter.xmlPath, "电流和功耗600RPM");
            m_MotionGeneralServices.writeCommand("A", false);
            // After 2 s the motor is switched on and started. After another 2 s ViewNum[0] is set
            // and recording added, about 4 s after the call.
            Task.Factory.StartNew(() => {
                Thread.Sleep(2000);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
                Thread.Sleep(2000);
                Parameter.ViewNum[0] = 21;
                DataRecording.instance.AddTestitem(6, 7, 1, 3, 1, 3, 0, 0);
            });
        }

        private void RatSpeed()
        {
            // Same sequence as SixbRPM but without SetMotionMode, so whatever motion mode is
            // current is kept. The test item arguments also differ.
            Parameter.picName = "电流和功耗(额定转速)";
            XmlReader.GetXMLKV(Parameter.xmlPath, "电流和功耗额定转速");

            m_MotionGeneralServices.writeCommand("A", false);
            Task.Factory.StartNew(() => {
                Thread.Sleep(2000);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
                Thread.Sleep(2000);
                Parameter.ViewNum[0] = 21;
                DataRecording.instance.AddTestitem(0, 2, 1, 3, 1, 3, 0, 0);
            });
        }

        private void SixsRPM()
        {
            string temp = "";
            Parameter.picName = "60RPM刹车测试";

            XmlReader.GetXMLKV(Parameter.xmlPath, "刹车测试60RPM");

            m_MotionGeneralServices.writeCommand("A", false);
            int m_curr = 40;
            Double BreakSp = 0;

            // The sweep index and list are reset before a new sweep is built.
            Parameter.testLnumber = 0;
            Parameter.AtestList.Clear();
            // The initial-parameter section is read again only to find BreakVoltL. Without it,
            // m_curr stays at 40.
            XmlReader.GetXMLKV(Parameter.xmlPath, "写入初始化参数");

            foreach (KeyValuePair<string, string> entry in Parameter.xmlDic)
            {
                if (entry.Key == "BreakVoltL")
                {
                    // The value is scaled to a percentage of 65535 using integer division. For
                    // example, 26214 gives 2621400 / 65535 = 40.
                    m_curr = Convert.ToInt32(entry.Value) * 100 / 65535;
                }
            }
            // Non-numeric box text throws FormatException. A step of 0 is replaced by 35.
            int m_kcurr = Convert.ToInt32(Tbox_BreakVolless.Text);
            if (m_kcurr == 0)
            {
                m_kcurr = 35;
            }
            // The list runs downward from m_curr percent of 65535 in steps of m_kcurr while it
            // stays at or above 0. For example, 40 and 35 give 26214, 26179, and so on down to 34:
            // 749 entries.
            for (double i = m_curr * 0.01 * 65535; i >= 0; i -= m_kcurr)
            {
                temp = i.ToString();
                // Any fractional part is cut off at the ".", so 26213.9 becomes 26213.
                if (temp.Contains("."))
                {
                    int index = i.ToString().IndexOf(".");
                    temp = temp.Substring(0, index);
                }
                BreakSp = Convert.ToInt32(temp);

                Parameter.AtestList.Add(BreakSp.ToString());
            }

            // One writeCommandTest call is made before recording is added and the task starts.
            m_MotionGeneralServices.writeCommandTest("A");


            Parameter.ViewNum[0] = 34;
            Parameter.ViewNum[1] = 21;

            // The recording item is added on the calling thread, before the delayed motor start.
            DataRecording.instance.AddTestitem(6, 14, 2, 3, 1, 3, 0, 0);

            // After m_delay ms the motor is switched on and started. Then, 2 s later,
            // writeCommandTest is called once per remaining entry, advancing Parameter.testLnumber
            // with a 10 ms pause each time.
            Task.Factory.StartNew(() => {
                Thread.Sleep(m_delay);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
                Thread.Sleep(2000);
                while (Parameter.testLnumber < Parameter.AtestList.Count)
                {
                    m_MotionGeneralServices.writeCommandTest("A");
                    Parameter.testLnumber++;
                    Thread.Sleep(10);


                }

            });
        }

        private void _60RPMBreak_Timer_Tick(object sender, EventArgs e)
        {

            Task.Factory.StartNew(() => {
                // Each tick handles at most one entry and stops the timer once the index reaches
                // the list count. The work runs in a Task, so the tick handler returns at once.
                if (Parameter.testLnumber < Parameter.AtestList.Count)
                {
                    m_MotionGeneralServices.writeCommandTest("A");
                    Parameter.testLnumber++;
                }
                else
                {
                    _60RPMBreak_Timer.Stop();

                }
            });
        }

        private void ThreebRPM()
        {
            // Builds the same falling sweep as SixsRPM but with the 300 RPM configuration.
            Parameter.picName = "300RPM刹车测试";
            string temp = "";
            XmlReader.GetXMLKV(Parameter.xmlPath, "刹车测试300RPM");

            m_MotionGeneralServices.writeCommand("A", false);
            int m_curr = 40;
            Double BreakSp = 0;

            Parameter.testLnumber = 0;
            Parameter.AtestList.Clear();
            XmlReader.GetXMLKV(Parameter.xmlPath, "写入初始化参数");
            foreach (KeyValuePair<string, string> entry in Parameter.xmlDic)
            {
                if (entry.Key == "BreakVoltL")
                {
                    m_curr = Convert.ToInt32(entry.Value) * 100 / 65535;
                }
            }
            int m_kcurr = Convert.ToInt32(Tbox_BreakVolless.Text);
            if (m_kcurr == 0)
            {
                m_kcurr = 35;
            }
            for (double i = m_curr * 0.01 * 65535; i >= 0; i -= m_kcurr)
            {
                temp = i.ToString();
                if (temp.Contains("."))
                {
                    int index = i.ToString().IndexOf(".");
                    temp = temp.Substring(0, index);
                }
                BreakSp = Convert.ToInt32(temp);

                Parameter.AtestList.Add(BreakSp.ToString());
            }

            m_MotionGeneralServices.writeCommandTest("A");

            Parameter.ViewNum[0] = 34;
            Parameter.ViewNum[1] = 21;

            DataRecording.instance.AddTestitem(6, 14, 2, 3, 1, 3, 0, 0);

            Task.Factory.StartNew(() => {
                Thread.Sleep(m_delay);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
                Thread.Sleep(2000);
                // Unlike the 60 RPM loop, there is no pause between writeCommandTest calls.
                while (Parameter.testLnumber < Parameter.AtestList.Count)
                {
                    m_MotionGeneralServices.writeCommandTest("A");
                    Parameter.testLnumber++;
                }
            });
        }

        private void ZeroCalib()
        {
            // The 恢复保持电压 settings are written without a Save, and the tip box is cleared
            // afterwards.
            XmlReader.GetXMLKV(Parameter.xmlPath, "恢复保持电压");
            m_MotionGeneralServices.writeCommand("A", false);

            TXT_Gui.Clear();
        }

        private void Jointcalib()
        {
            // The state flag and btnTag[0] are set before autoTest starts on a new thread. Runtest
            // also stores its thread in fileThread, replacing this reference.
            Parameter.JointStat = 1;
            btnTag[0] = true;
            fileThread = new Thread(new ThreadStart(autoTest));
            fileThread.Start();
        }


        private void GearboxBackL()
        {
            // The gearbox routine uses btnTag[1] and its own fileThread2.
            Parameter.GearStat = 1;
            btnTag[1] = true;
            fileThread2 = new Thread(new ThreadStart(autoTest2));
            fileThread2.Start();
        }

        private void fullloop()
        {
            // Writes the 开启全闭环 settings, then saves with the same window lock and Save_Timer
            // sequence as InitParamt.
            XmlReader.GetXMLKV(Parameter.xmlPath, "开启全闭环");
            m_MotionGeneralServices.writeCommand("A", false);
            m_MotionGeneralServices.Save("A");
            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }

        private void FwTest()
        {

            // FwTest and m_duoquan both only open the motion test through OpenTestMotion.
            OpenTestMotion();
        }

        private void m_duoquan()
        {
            OpenTestMotion();
        }

        private void SetFactoryParameter()
        {
            // The tip box is cleared before the 出厂参数 settings are written and saved.
            TXT_Gui.Text = "";
            XmlReader.GetXMLKV(Parameter.xmlPath, "出厂参数");
            m_MotionGeneralServices.writeCommand("A", false);
            m_MotionGeneralServices.Save("A");
            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }

        private void Backupparameter()
        {
            // BackSave is used here in place of writing configuration values, followed by the same
            // lock and timer sequence.
            m_MotionGeneralServices.BackSave("A");
            this.IsEnabled = false;
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }

        private void ResetFacpara()
        {
            // ErrFunOn20 and ResumePar run before Save, then Prog is shown, the window disabled
            // and Save_Timer started.
            m_MotionGeneralServices.ErrFunOn20("A", 1);
            m_MotionGeneralServices.ResumePar("A", 0xAA55);
            m_MotionGeneralServices.Save("A");
            Prog.Visibility = Visibility.Visible;
            this.IsEnabled = false;
            Save_Timer.Start();
        }

        private void Runtest()
        {
            // The motion test is refused while TBOX_P7 holds any text other than empty or a single
            // space, and the message asks for a power cycle first.
            if (TBOX_P7.Text != "" && TBOX_P7.Text != " ")
            {
                System.Windows.MessageBox.Show("请先断电重启，再进行运动测试！");
                return;
            }
            // btnTag[2] is set before autoTest3 starts on a new thread stored in fileThread.
            btnTag[2] = true;
            fileThread = new Thread(new ThreadStart(autoTest3));
            fileThread.Start();
        }
    }
}
