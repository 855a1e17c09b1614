/*
 * Drives a five-step encoder test on axis "A" from a window whose step buttons light up as the
 * operator moves through the test. Each step click stores its number under "质检界面//编码器测试步骤" in
 * ConfigFile.xml, and Window_Loaded_1 reads that number back so Setgreen can restore the button
 * state when the window is reopened. Steps 1 and 4 choose a parameter section by
 * Parameter.Testitem, send it with writeCommand and save it. They then keep the window disabled
 * while Save_Timer fills the progress bar. Steps 2, 3 and 5 only record the step and prompt the
 * operator or launch an external tool.
 */
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using NPOI.HPSF;
using NPOI.SS.Formula.Functions;
using OscilloscopeLibrary;
using System;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using LanleRia;
using PriveVel;
using BelviVo;
using TextBox = System.Windows.Controls.TextBox;
namespace CyleZo
{
    public partial class AssistPage5
    {
        #region 企业内部端子测试
        MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Maps "btn1" to "btn5" to the step buttons so Setgreen can find them by step number; it
        /// stays null until BindButton runs in Window_Loaded_1.
        /// </summary>
        System.Collections.Hashtable hst;
        /// <summary>
        /// Ticks every 40 ms once Window_Loaded_1 sets it up, and each tick adds one to Prog, so a
        /// full wait of 100 ticks lasts about 4 seconds.
        /// </summary>
        private DispatcherTimer Save_Timer = new DispatcherTimer();
        public string newpath = (Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml"));
        /// <summary>
        /// Set to an empty string on load and to "Close" when the window closes or Disconnect runs.
        /// </summary>
        public string m_ONOFF = "first";
        public string svPath = (Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs"));
        public AssistPage5()
        {
            InitializeComponent();
            m_MotionGeneralServices = new MotionGeneralServices();
        }
        /// <summary>
        /// Records step 1 and disables the window first. Every early return enables it again, while
        /// the success path leaves it disabled until SaveTimer_Start reaches 100.
        /// </summary>
        private void btn_Step1_Click(object sender, RoutedEventArgs e)
        {
            XmlWriter.writeNodeValue(newpath, "质检界面//编码器测试步骤", "1");
            Setgreen(1);
            this.IsEnabled = false;
            string path = svPath + "\\编码器校准配置文件\\编码器校准配置文件.xml";
            if (!File.Exists(path))
            {
                System.Windows.MessageBox.Show("没有找到相关配置文件，请联系研发确认!");
                this.IsEnabled = true;
                return;
            }
            // External encoder tests read their section from the calibration file at path and
            // internal ones from Parameter.eCoderPath; any other Testitem returns before Save.
            if (Parameter.Testitem== "外编码器测试")
            {
                XmlReader.GetXMLKV(path, "修改参数进行编码器校准");//修改参数
                m_MotionGeneralServices.writeCommand("A", false);
            }
            else if(Parameter.Testitem == "内编码器测试")
            {
                XmlReader.GetXMLKV(Parameter.eCoderPath, "内编码器测试");//修改参数
                m_MotionGeneralServices.writeCommand("A", false);
            }
            else 
            {
                System.Windows.MessageBox.Show("参数写入失败!");
                this.IsEnabled = true;
                return;
            }
            // Save runs straight after the write, and the progress bar that follows is moved only
            // by the timer.
            m_MotionGeneralServices.Save("A");//保存参数
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }

        private void btn_Step3_Click(object sender, RoutedEventArgs e)
        {
            XmlWriter.writeNodeValue(newpath, "质检界面//编码器测试步骤", "3");
            Setgreen(3);
            System.Windows.MessageBox.Show("请参照作业指导书进行编码器参数核对");
            // If a process named ecoder_UI is already running, the handler returns without
            // starting another one.
            if (System.Diagnostics.Process.GetProcessesByName("ecoder_UI").ToList().Count > 0)
            {
                System.Diagnostics.Process.GetProcessesByName("ecoder_UI").ToList().Clear();
                return;
            }
            string defValue = "";
            string path = XmlReader.readNodeValue(newpath, "PCBA//编码器上位机路径", defValue); 
            // Any failure to start the tool, such as a missing or wrong path, is swallowed by the
            // empty catch.
            try
            {
                System.Diagnostics.Process.Start(path);
            }
            catch { }
        }

        /// <summary>
        /// Turns the motor off and sets the "质检界面//编码器测试" node to "0", then restores parameters the
        /// same way step 1 changed them. For any other Testitem no parameters are written, but Save
        /// and the timed wait still run.
        /// </summary>
        private void btn_Step4_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.MotorOff("A");
            XmlWriter.writeNodeValue(newpath, "质检界面//编码器测试", "0");
            XmlWriter.writeNodeValue(newpath, "质检界面//编码器测试步骤", "4");
            Setgreen(4);
            this.IsEnabled = false;
            string path = svPath + "\\编码器校准配置文件\\编码器校准配置文件.xml";
            if (!File.Exists(path))
            {
                System.Windows.MessageBox.Show("没有找到相关配置文件，请联系研发确认!");
                this.IsEnabled = true;
                return;
            }
            if (Parameter.Testitem == "外编码器测试")
            {
                XmlReader.GetXMLKV(path, "编码器校准完成恢复参数");//修改参数
                m_MotionGeneralServices.writeCommand("A", false);
            }
            else if (Parameter.Testitem == "内编码器测试")
            {
                XmlReader.GetXMLKV(Parameter.eCoderPath, "内编码器测试结束");//修改参数
                m_MotionGeneralServices.writeCommand("A", false);
            }
            m_MotionGeneralServices.Save("A");//保存参数
            Prog.Visibility = Visibility.Visible;
            Save_Timer.Start();
        }
        /// <summary>
        /// Must run before any step handler because it builds hst and wires the timer. A saved step
        /// that is missing or not numeric parses to 0, which resets the buttons.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            Title = Parameter.Testitem;
            m_ONOFF = "";
            m_MotionGeneralServices = new MotionGeneralServices();
            Save_Timer.Interval = TimeSpan.FromMilliseconds(40);
            Save_Timer.Tick += new EventHandler(SaveTimer_Start);
            BindButton();
            string defValue = "0";
            int stepValue = 0;
            int.TryParse(XmlReader.readNodeValue(newpath, "质检界面//编码器测试步骤", defValue), out stepValue);
            Setgreen(stepValue);
        }
        private void BindButton()
        {
            hst = new System.Collections.Hashtable();
            hst.Add("btn1", btn_Step1);
            hst.Add("btn2", btn_Step2);
            hst.Add("btn3", btn_Step3);
            hst.Add("btn4", btn_Step4);
            hst.Add("btn5", btn_Step5);
        }
        /// <summary>
        /// Marks steps 1 to stepnum green, enables the next step and disables the rest. For stepnum
        /// 2, buttons 1 and 2 turn green, 3 is enabled and 4 and 5 are disabled. Green buttons keep
        /// their enabled state. Step 5 counts as 0, a full reset: all buttons go light gray and
        /// disabled except step 1.
        /// </summary>
        private void Setgreen(int stepnum)
        {
            if (stepnum == 5)
            {
                stepnum = 0;
            }
            for (int i = 1; i <= hst.Count; i++)
            {
                if (stepnum == 0)
                {
                    //空色
                    System.Windows.Controls.Button b1 = (System.Windows.Controls.Button)hst["btn" + i.ToString()];
                    b1.Background = System.Windows.Media.Brushes.LightGray;
                    b1.IsEnabled = false;
                    this.btn_Step1.IsEnabled = true;
                }
                else if (i < stepnum + 1)
                {
                    ((System.Windows.Controls.Button)hst["btn" + (i).ToString()]).Background = System.Windows.Media.Brushes.Green;
                }
                else if (i < stepnum + 2)
                {
                    ((System.Windows.Controls.Button)hst["btn" + (i).ToString()]).IsEnabled = true;
                }
                else
                {
                    ((System.Windows.Controls.Button)hst["btn" + (i).ToString()]).IsEnabled = false;
                }

            }
        }
        private void Window_Closing_1(object sender, EventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.AssistPage5Close();
        }
        /// <summary>
        /// Closes the window, sets m_ONOFF to "Close" and then notifies RetrieveData, the same
        /// notification Window_Closing_1 sends.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            Close();
            m_ONOFF = "Close";
            RetrieveData.AssistPage5Close();
        }

        /// <summary>
        /// At 100 it hides the bar and sets it back to zero, stops the timer and enables the window
        /// that step 1 or 4 disabled.
        /// </summary>
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            Prog.Value = Prog.Value + 1;
            if (Prog.Value == 100)
            {
                Prog.Visibility = Visibility.Hidden;
                Save_Timer.Stop();
                this.IsEnabled = true;
                Prog.Value = 0;
                System.Windows.MessageBox.Show("参数修改成功，断电重连后生效");
            }
        }

        /// <summary>
        /// Records the step and asks for a power cycle, which the message at the end of the save
        /// wait says the new parameters need.
        /// </summary>
        private void btn_Step2_Click(object sender, RoutedEventArgs e)
        {
            XmlWriter.writeNodeValue(newpath, "质检界面//编码器测试步骤", "2");
            Setgreen(2);
            System.Windows.MessageBox.Show("请断电重启");
        }

        /// <summary>
        /// Stored as "5", which Setgreen and a later reload both treat as a reset to step 1.
        /// </summary>
        private void btn_Step5_Click(object sender, RoutedEventArgs e)
        {
            XmlWriter.writeNodeValue(newpath, "质检界面//编码器测试步骤", "5");
            Setgreen(5);
            System.Windows.MessageBox.Show("请断电重启");

        }
        #endregion
    }
}
