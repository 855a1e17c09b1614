/*
 * Decodes the numeric text in txt_13 as a five-digit hex code, whose digits pick an eRob size,
 * sensor, reducer and motor designation. ml turns that code into the class's eRobType and
 * DeviceType fields and connects m_ParametersView by serial or by a built name. mo builds a serial
 * number into txt_sNo from txt_13 and the number in txt_12. When either field is still blank, mo
 * schedules a one-shot 700 ms retry through the shared times counter. SingleInstanceCheck ends the
 * process when another process with the same module name is running.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using VelraZo;
using NPOI.SS.UserModel;
using System.IO;
using NPOI.HSSF.UserModel;
using System.Threading;
using NPOI.XSSF.UserModel;
using LanleRia;
using OscilloscopeLibrary;
using System.Windows.Threading;
using Microsoft.Win32;



namespace CyleZo
{
    /// <summary>
    /// FixPage.xaml 的交互逻辑
    /// </summary>
    public partial class FixPage : Window
    {
        private static string Recstat = "";

        public static int breaknum=0;
        public static int m_eRobMotor = 0;
        public static int m_eRobModel = 0;
        public static int m_eRobGearation = 0;
        public static int m_Test = 0;
        public static int m_ModelType = 0;
        public static int m_SemiClosedLoop = 0;
        public static int DeformMotorRang = 0;
        private static string TargetStat = "";
        /// <summary>
        /// Seven slots start as empty strings, so reading any index from 0 to 6 gives "" rather
        /// than null.
        /// </summary>
        public static string[] PValue =new string[] {"","","","","","",""};
        private  static int num = 0;

        private void ml()
        {
            string hex;
            // If the text does not parse, n13 is 0 and hex becomes "00000"; no case below matches,
            // so eRobType keeps its previous value.
            int.TryParse(txt_13.Text, out int n13);
            // Values above 0xFFFFF give more than five digits, which shifts the positions read
            // below. For example, 331808 formats as "51020", so eRobType becomes "142" and
            // DeviceType becomes "2ndMotor".
            hex = n13.ToString("X5");
            string s = hex.Substring(0, 1);


            switch (s)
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
            }

            // The fourth hex digit selects the motor. Digit "5" maps to "6ndMotor", and "1" leaves
            // DeviceType unchanged.
            s = hex.Substring(3, 1);
            switch (s)
            {
                case "2":
                    DeviceType = "2ndMotor";
                    break;
                case "3":
                    DeviceType = "3ndMotor";
                    break;
                case "4":
                    DeviceType = "4ndMotor";
                    break;
                case "5":
                    DeviceType = "6ndMotor";
                    break;
                case "1":
                    break; 
                default:
                    DeviceType = "";
                    break;
            }

            // When no usable motor was decoded, txt_122 decides: "8" gives "3ndMotor", and any
            // other value gives "2ndMotor".
            if (DeviceType=="1ndMotor"||DeviceType=="")
            {
                if (txt_122.Text=="5")
                {
                    DeviceType = "2ndMotor";
                }
                else if (txt_122.Text == "8")
                {
                    DeviceType = "3ndMotor";
                }
                else
                {
                    DeviceType = "2ndMotor";
                }
            }

            m_ParametersView.Getinfo();


            // A serial that contains EROB and has at least nine characters is used directly.
            // Otherwise the name is built from eRobType and the first character of DeviceType; for
            // example, "70" with "2ndMotor" gives "eRob070I2A".
            if ((txt_sNo.Text.ToUpper().Contains("EROB")) && (txt_sNo.Text.Length >= 9))
            {
                m_ParametersView.Connect(txt_sNo.Text);
            }
            else if (eRobType.Replace("Type", "").Length == 2)
            {
                m_ParametersView.Connect("eRob0" + eRobType.Substring(0, 2) + "I" + DeviceType.Substring(0, 1) + "A");
            }
            else if (eRobType.Replace("Type", "").Length == 3)
            {
                // Three-character types are not zero-padded, so "70F" gives "eRob70FI2A".
                m_ParametersView.Connect("eRob" + eRobType.Substring(0, 3) + "I" + DeviceType.Substring(0, 1) + "A");
            }
        }

        private void mo()
        {
            try
            {
                // Both fields must hold something other than blank or "0"; otherwise the else
                // branch retries later.
                if ((txt_13.Text != "" && txt_13.Text != " " && txt_13.Text != "0") && (txt_12.Text != "" && txt_12.Text != " " && txt_12.Text != "0"))
                {
                    #region 组合序列号
                    string hex, eRobType, eRobSenSor, eRobReduct, eRobMotor;
                    // Convert.ToInt32 throws on non-numeric text, and the catch below shows that
                    // message.
                    hex = (Convert.ToInt32(txt_13.Text)).ToString("X5");
                    // Hex digits 0, 2, 3 and 4 are decoded; digit 1 is not used.
                    GetDeviceType(hex.Substring(0, 1), hex.Substring(2, 1), hex.Substring(3, 1), hex.Substring(4, 1), out eRobType, out eRobSenSor, out eRobReduct, out eRobMotor);
                    string tmpstr = txt_12.Text;
                    // Serials of up to three characters that do not end in 0 get a trailing 0; for
                    // example, "12" becomes "120" and then "00000120" after padding.
                    if (tmpstr.Length <= 3 && !tmpstr.EndsWith("0"))
                    {
                        tmpstr += "0";
                    }
                    while (tmpstr.Length < 8)
                    {
                        tmpstr = "0" + tmpstr;
                        // Each padding step blocks the calling thread for 10 ms, so padding can
                        // take up to about 80 ms.
                        Thread.Sleep(10);
                    }
                    // A nonzero third hex digit selects the full "eRob…" serial. A zero selects
                    // the short form, which has only a size and a number.
                    if (hex.Substring(2, 1) != "0")
                    {
                        string eRobType_ = "";
                        string eRobSenSor_ = "";
                        string eRobReduct_ = "";

                        // Both 70 variants collapse to "070" in the serial.
                        if (eRobType == "70F" || eRobType == "70S")
                        {
                            eRobType_ = "070";

                        }
                        else
                            eRobType_ = eRobType;

                        if (eRobSenSor != "I" && eRobSenSor != "T")
                        {
                            eRobSenSor_ = "I";

                        }
                        else
                            eRobSenSor_ = eRobSenSor;

                        // Reducer codes 2 and 3 are both written as 1.
                        if (eRobReduct == "2" || eRobReduct == "3")
                        {
                            eRobReduct_ = "1";

                        }
                        else
                            eRobReduct_ = eRobReduct;

                        txt_sNo.Text = "eRob" + eRobType_ + eRobSenSor_ + eRobReduct_ + eRobMotor + tmpstr;
                    }

                    else
                    {
                        string eRobType_ = "";
                        // The short form pads the raw txt_12 text and does not add the trailing 0
                        // used above.
                        string tmpstr_ = txt_12.Text;
                        // Leading digits outside 1–8 leave eRobType_ empty, so the serial is only
                        // the padded number, such as "00000045".
                        switch (hex.Substring(0, 1))
                        {
                            case "1":
                            eRobType_ = "070";
                            break;

                            case "2":
                            eRobType_ = "080";
                            break;
                                
                            case "3":
                            eRobType_ = "090";
                            break;

                            case "4":
                            eRobType_ = "110";
                            break;

                            case "5":
                            eRobType_ = "142";
                            break;

                            case "6":
                            eRobType_ = "170";
                            break;

                            case "7":
                            eRobType_ = "070";
                            break;

                            case "8":
                            eRobType_ = "070";
                            break;

                        }
                        while (tmpstr_.Length < 8)
                        {
                            tmpstr_ = "0" + tmpstr_;
                            Thread.Sleep(10);
                        }
                        txt_sNo.Text = eRobType_ + tmpstr_;
                    }

                    #endregion

                }


                else
                {
                    // Up to six retries are scheduled, while times goes from 0 to 5. After that,
                    // times is reset to 0 and nothing more is scheduled until the next call.
                    if (times <= 5)
                    {
                        times++;
                        //尽力加个等待，然后再次调用函数刷新内容
                        System.Timers.Timer WaitCommand_;   //声明定时器变量
                        WaitCommand_ = new System.Timers.Timer(700);
                        // System.Timers.Timer raises Elapsed on a thread-pool thread, not the WPF
                        // UI thread.
                        WaitCommand_.Elapsed += WaitCommand_2;
                        // With AutoReset false, the handler runs once and the timer is not
                        // restarted.
                        WaitCommand_.AutoReset = false;         //只完成一次任务
                        WaitCommand_.Enabled = true;
                        WaitCommand_.Start();
                    }
                    else
                    {
                        times = 0;
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

    }

    class SingleInstanceCheck
    {
        public void softwareUniqueCheck()
        {
            // The current process counts itself, so a count above 1 means another instance with
            // the same module name exists.
            if (System.Diagnostics.Process.GetProcessesByName(
                  System.IO.Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName)).Length > 1)
            {
                // comboboxStyle false selects the Chinese message; any other value selects the
                // English one.
                if (LanleRia.Parameter.comboboxStyle == false)
                {
                    MessageBox.Show("eTuner软件已打开，请关闭之后重试！", "提示");
                }

                else
                {
                    MessageBox.Show("The eTuner is running. Please close it and try again!", "Tip");
                }
                // Environment.Exit(1) ends the process at once with exit code 1, even if the
                // dispatcher shutdown has not finished.
                Application.Current.Shutdown();
                Environment.Exit(1);
                return;
            }
        }

        public void test()
        {

        }
    }
}
