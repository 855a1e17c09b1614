/*
 * WPF window that starts a speed test. The button handler checks the speed and load boxes, then
 * runs a worker task. That task switches to the UI thread to send a motion command list and set
 * shared Parameter values, waits one second, then starts collection. m_ONOFF records the window's
 * state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Threading;
using LanleRia;
using VelraZo;
namespace CyleZo
{
    /// <summary>
    /// AssistPage7.xaml 的交互逻辑
    /// </summary>
    public partial class AssistPage7 : Window
    {
        /// <summary>
        /// Holds "first" until Window_Loaded_1 clears it, and "Close" once Window_Closing_1 runs.
        /// </summary>
        public string m_ONOFF = "first";
        public AssistPage7()
        {
            InitializeComponent();
            m_MotionGeneralServices = new MotionGeneralServices();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Both boxes must hold text, or a warning is shown and nothing starts.
            if (string.IsNullOrEmpty(this.txt_speed.Text) || string.IsNullOrEmpty(this.txt_h.Text))
            {
                MessageBox.Show("输入框不能为空！", "警告");
                return;
            }
            LanleRia.Parameter.bLoadTest = false;
            Task.Factory.StartNew(delegate
            {
                try
                {
                    // Invoke runs this on the UI thread, which can read the text boxes, and blocks
                    // the worker until it finishes. If Convert.ToInt32 throws here, the catch ends
                    // the task before Collect.
                    base.Dispatcher.Invoke(new Action(delegate
                    {
                        Parameter.brake = true;
                        this.ContinuousRelative(Convert.ToInt32(this.txt_speed.Text));
                        LanleRia.Parameter.ViewNum[0] = 21;
                        Parameter.SampTime = "30";
                        // txt_h is known to be non-empty here, so only a single-space entry omits
                        // the load suffix. For example, speed 100 and load 5 give a name ending
                        // "100_负重5kg".
                        if (this.txt_h.Text != "" && this.txt_h.Text != " ")
                        {
                            Parameter.picName = "抖动测试速度" + this.txt_speed.Text + "_负重" + this.txt_h.Text + "kg";
                            return;
                        }
                        Parameter.picName = "抖动测试速度" + this.txt_speed.Text;
                    }));
                    // Gives the motion a second to start before collection begins.
                    Thread.Sleep(1000);
                    PlanA.instance.Collect(6, 10, 1);
                    return;
                }
                catch
                {
                    return;
                }
            });
        }
        private CommandListSender m_CommandListSender;
        private List<string> m_MessagesList;
        MotionGeneralServices m_MotionGeneralServices;
        public void ContinuousRelative(int Speed)
        {
            this.m_CommandListSender = new CommandListSender();
            this.m_MessagesList = new List<string>();
            // For Speed -200, the commands are ASpeed=-200, AAccel=200 and ADecel=200, because
            // acceleration uses the magnitude.
            this.m_MessagesList.Add("ASpeed=" + Speed + "\r");
            this.m_MessagesList.Add("AAccel=" + Math.Abs(Speed) + "\r");
            this.m_MessagesList.Add("ADecel=" + Math.Abs(Speed) + "\r");
            this.m_MessagesList.Add("AMotionMode=0\r");
            this.m_MessagesList.Add("AMotorOn=1\r");
            this.m_MessagesList.Add("ABegin\r");
            this.m_CommandListSender.Send(this.m_MessagesList, true);
        }
        private void Window_Closing_1(object sender, EventArgs e)
        {
            // Marks the window closed before RetrieveData is notified.
            this.m_ONOFF = "Close";
            RetrieveData.AssistPage7Close();
        }
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            this.m_ONOFF = "";
        }
        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {
        }
    }
}
