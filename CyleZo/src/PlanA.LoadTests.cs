/*
 * Runs automated motor test sequences for the PlanA window, and is meant to run off the UI thread:
 * every control access and driver setup goes through Dispatcher.Invoke, while the waits between
 * steps are Thread.Sleep loops polling MotorStat and shared flags in Parameter that other code
 * raises. Each move on axis "A" keeps the same order: set the target, send the
 * ASpeed/AAccel/ADecel list built from the text boxes, set the motion mode, MotorOn, then Begin.
 * Positions are read from the comma-grouped Val string, and PosErr reports their difference in
 * counts and in degrees. The rest checks firmware and encoder parameters, opens the torque page
 * and shows step buttons for the chosen test list.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xaml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Threading;
using LanleRia;
using VelraZo;
using BelviVo;
using Newtonsoft.Json;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using OscilloscopeLibrary;
using PriveVel;

using CyleZo;
using System.Diagnostics.Eventing.Reader;

namespace CyleZo
{
    /// <summary>
    /// PlanA.xaml 的交互逻辑
    /// </summary>
    public partial class PlanA : Window
    {
        /// <summary>
        ///  增量安装测试
        /// </summary>
        private void autoTest5()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
            }));
            // Switches the shared view to 43 and registers the record item; an error here is only
            // shown, and the test still goes on to wait for the flag below.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Parameter.ViewNum[0] = 43;

                    DataRecording.instance.AddTestitem(9, 8, 1, 3, 1, 3);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));

            // Polls every 100 ms until other code sets PCBAFZero[6]; there is no timeout, so the
            // thread blocks for as long as that flag stays false.
            do
            {
                Thread.Sleep(100);
            }
            while (Parameter.PCBAFZero[6] != true);
            // Consumes the flag so that a later run waits for a fresh signal instead of passing
            // straight through.
            Parameter.PCBAFZero[6] = false;
            Thread.Sleep(500);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Starts a continuous speed move at 5566; ContinuousRelative also uses 5566 as
                    // the acceleration and deceleration.
                    ContinuousRelative(5566);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));

            // Osci_data[3] is raised elsewhere when the recording finishes; it is cleared right
            // after so the next phase cannot see a stale true.
            do
            {
                Thread.Sleep(100);
            }
            while (Parameter.Osci_data[3] != true);//等待跑完    
            Parameter.Osci_data[3] = false;

            // Releases slot 4 of btnTag, which marks this test as running.
            btnTag[4] = false;
        }

        /// <summary>
        /// Load test: 100 turns forward and 100 back, then ten hold cycles of half a turn each way,
        /// each measuring the drift when the motor is switched off, and finally a return to the
        /// start with an overall position check. The wait loops need MotorStat "4" to mark a
        /// finished move and Osci_data[3] to mark a finished recording.
        /// </summary>
        private void autoTest6()
        {
            // The motor is switched off before the speed profile is reloaded, with 700 ms for the
            // driver to settle.
            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(700);
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The XML section is picked by joining "模式" with the model and gear-ratio texts,
                // so both selections must match a section in that file.
                XmlReader.GetXMLKV(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\负载测试配置文件\负载测试速度.xml"),
                 "模式" + Select_model.Text + Select_gearation.Text);
                // Copies each key/value read into Parameter.xmlDic into the text box that
                // ControlToReceiveSpeed maps that key to. These are the boxes that the move blocks
                // below read their speed, acceleration and deceleration from.
                foreach (KeyValuePair<string, string> kvp in Parameter.xmlDic)
                {
                    ControlToReceiveSpeed[kvp.Key].Text = kvp.Value;
                }
                m_MotionGeneralServices.writeCommand("A", false);
            }));
            Thread.Sleep(5000);
            // Filled inside the dispatcher callbacks; the lambdas write these locals, and
            // Dispatcher.Invoke is synchronous, so the values are set before the next line runs.
            int StartPos = 0;
            int EndPos = 0;
            bool setupFailed = false;
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.picName = "负载测试_正100圈";
                TXT_Gui.AppendText("负载测试开始！\n");
                TXT_Gui.AppendText("负载测试前位置：" + Val + "\n");
                // Val holds a comma-grouped number, for example "1,048,576" becomes 1048576. Text
                // that is not numeric throws here, and no try catches it.
                StartPos = Convert.ToInt32(Val.Replace(",", ""));
            }));
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // 52428800 counts is 100 × 32768 × 16, which is 100 turns on the same
                    // counts-per-turn scale that PosErr uses for its degrees.
                    int direction = 52428800;
                    bool roundtrip = false;
                    int Direct = 1;
                    m_CommandListSender = new CommandListSender();
                    m_MotionGeneralServices.SetRelTrgt("A", direction);
                    m_MessagesList = new List<string>();
                    // Each parameter is sent only when its box holds a positive number; a zero or
                    // negative value leaves the driver's previous setting in place.
                    if (Convert.ToInt32(TBox_Speed.Text) > 0)
                    {
                        string speed = (Convert.ToInt32(TBox_Speed.Text) * Direct).ToString();
                        m_MessagesList.Add("ASpeed=" + speed + "\r");
                    }
                    if (Convert.ToInt32(TBox_Acc.Text) > 0)
                    {
                        m_MessagesList.Add("AAccel=" + TBox_Acc.Text.ToString() + "\r");
                    }
                    if (Convert.ToInt32(TBox_Dec.Text) > 0)
                    {
                        m_MessagesList.Add("ADecel=" + TBox_Dec.Text.ToString() + "\r");
                    }
                    // Only after the list is sent are mode 1 (single relative move; 2 would be
                    // round trip) and MotorOn applied, so the move starts with the new parameters.
                    m_CommandListSender.Send(m_MessagesList, true);
                    if (roundtrip)
                        m_MotionGeneralServices.SetMotionMode("A", 2);
                    else
                        m_MotionGeneralServices.SetMotionMode("A", 1);
                    m_MotionGeneralServices.MotorOn("A");
                    TXT_Gui.AppendText("向前运动52428800（100圈）磨合\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    // Only this first setup reports failure back to the thread. The flag is
                    // checked after Invoke returns so that no motion begins with a half-sent
                    // profile.
                    setupFailed = true;
                }
            }));
            if (setupFailed)
            {
                // Releases the running flag on early exit, as the normal end of the test does.
                btnTag[5] = false;
                return;
            }
            Thread.Sleep(2000);

            // Begin is issued outside the dispatcher, 2 s after MotorOn, which gives the driver
            // time to enable.
            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Marks braking for the recording side, selects view 21 for the live torque
                    // waveform and registers the record item for this move.
                    Parameter.brake = true;
                    Parameter.ViewNum[0] = 21;
                    //应力测试：实时转矩波形界面 记录位置、波特率

                    DataRecording.instance.AddTestitem(6, 7, 1, 3, 1, 3);
                  
               }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));

            Thread.Sleep(500);
            // First waits for MotorStat to leave "4", which means the move has started. Without
            // this, the next loop could see the idle "4" left from before Begin and pass at once.
            do
            {
                Thread.Sleep(100);
            }
            while (MotorStat == "4");
            Thread.Sleep(200);
            // Both conditions must hold: the motor is back at "4" and the recording flag is set. A
            // finished move with an unfinished recording keeps waiting.
            do
            {
                Thread.Sleep(100);
            }
            while ((MotorStat != "4") || Parameter.Osci_data[3] != true);
            Parameter.Osci_data[3] = false;
            Thread.Sleep(2000);

            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Same block as the forward move, with the sign of the target flipped; Direct
                    // stays 1, so the sent speed stays positive.
                    Parameter.picName = "负载测试_反100圈";
                    int direction = -52428800;
                    bool roundtrip = false;
                    int Direct = 1;
                    m_CommandListSender = new CommandListSender();
                    m_MotionGeneralServices.SetRelTrgt("A", direction);
                    m_MessagesList = new List<string>();
                    if (Convert.ToInt32(TBox_Speed.Text) > 0)
                    {
                        string speed = (Convert.ToInt32(TBox_Speed.Text) * Direct).ToString();
                        m_MessagesList.Add("ASpeed=" + speed + "\r");
                    }
                    if (Convert.ToInt32(TBox_Acc.Text) > 0)
                    {
                        m_MessagesList.Add("AAccel=" + TBox_Acc.Text.ToString() + "\r");
                    }
                    if (Convert.ToInt32(TBox_Dec.Text) > 0)
                    {
                        m_MessagesList.Add("ADecel=" + TBox_Dec.Text.ToString() + "\r");
                    }
                    m_CommandListSender.Send(m_MessagesList, true);
                    if (roundtrip)
                        m_MotionGeneralServices.SetMotionMode("A", 2);
                    else
                        m_MotionGeneralServices.SetMotionMode("A", 1);
                    m_MotionGeneralServices.MotorOn("A");
                    TXT_Gui.AppendText("向后运动52428800（100圈）磨合\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
            Thread.Sleep(2000);
            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Parameter.brake = true;
                    Parameter.ViewNum[0] = 21;
                    //应力测试：实时转矩波形界面 记录位置、波特率

                    DataRecording.instance.AddTestitem(6, 7, 1, 3, 1, 3);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }));
            Thread.Sleep(500);
            // For the reverse move, this waits until MotorStat reports "2" or "3" rather than
            // until it leaves "4".
            do
            {
                Thread.Sleep(100);
            }
            while ((MotorStat != "2") && (MotorStat != "3"));
            do
            {
                Thread.Sleep(100);
            }
            while ((MotorStat != "4") || Parameter.Osci_data[3] != true);
            Parameter.Osci_data[3] = false;
            Thread.Sleep(2000);

            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Uploads the Item6 load result only when the API page flag is 1, but always
                    // stores it in Load_6. drPageList[5] must be numeric, or Convert throws and
                    // the exception is shown.
                    if (Parameter.ApiPageIsOpen == 1)
                        ApiPost.instance.LoadTest("Item6", Parameter.drPageList[5]);
                    Parameter.Load_6 = Convert.ToInt32(Parameter.drPageList[5]);
                    // 131072 counts is a quarter of the 524288 counts per turn, so 90° by PosErr's
                    // formula. It moves the shaft off the start position before the hold cycles.
                    int direction = 131072;
                    bool roundtrip = false;
                    int Direct = 1;
                    m_CommandListSender = new CommandListSender();
                    m_MotionGeneralServices.SetRelTrgt("A", direction);
                    m_MessagesList = new List<string>();
                    if (Convert.ToInt32(TBox_Speed.Text) > 0)
                    {
                        string speed = (Convert.ToInt32(TBox_Speed.Text) * Direct).ToString();
                        m_MessagesList.Add("ASpeed=" + speed + "\r");
                    }
                    if (Convert.ToInt32(TBox_Acc.Text) > 0)
                    {
                        m_MessagesList.Add("AAccel=" + TBox_Acc.Text.ToString() + "\r");
                    }
                    if (Convert.ToInt32(TBox_Dec.Text) > 0)
                    {
                        m_MessagesList.Add("ADecel=" + TBox_Dec.Text.ToString() + "\r");
                    }
                    m_CommandListSender.Send(m_MessagesList, true);
                    if (roundtrip)
                        m_MotionGeneralServices.SetMotionMode("A", 2);
                    else
                        m_MotionGeneralServices.SetMotionMode("A", 1);
                    m_MotionGeneralServices.MotorOn("A");
                    TXT_Gui.AppendText("向前运动131072\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                
            }));
            Thread.Sleep(1000);

            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(2000);
            do
            {
                Thread.Sleep(100);
            }
            while (MotorStat != "4");

            // Ten cycles, and 11 - repeat numbers them 1 to 10 for FwMove and BkMove. Each cycle
            // moves +262144 and then -262144 (half a turn each way), so the net displacement of
            // the loop is zero.
            int repeat = 10;
            int Record1, Record2;
            do
            {
                Thread.Sleep(5000);
                // Relative sends the move and calls Begin itself after 1 s. Direct 1 keeps the
                // speed positive here, and the later call with -1 sends a negative ASpeed.
                Relative(262144, false, 1);
                Thread.Sleep(5000);
                FwMove((11 - repeat).ToString());
                Thread.Sleep(3000);
                do
                {
                    Thread.Sleep(100);
                }
                while (MotorStat != "4");
                Thread.Sleep(3000);
                // Records the position while the motor holds it, then again 2 s after MotorOff.
                // PosErr(Record1, Record2) then shows how far the shaft moved once it was
                // unpowered.
                Record1 = RecPos();
                Thread.Sleep(1000);
                m_MotionGeneralServices.MotorOff("A");
                Thread.Sleep(2000);
                Record2 = RecPos();
                Thread.Sleep(1000);
                PosErr(Record1, Record2);
                Thread.Sleep(2000);
                Thread.Sleep(5000);
                // Direct -1 negates the speed text, for example a speed box of 3000 sends
                // "ASpeed=-3000".
                Relative(-262144, false, -1);
                Thread.Sleep(5000);
                BkMove((11 - repeat).ToString());
                Thread.Sleep(3000);
                do
                {
                    Thread.Sleep(100);
                }
                while (MotorStat != "4");
                Thread.Sleep(3000);
                Record1 = RecPos();
                Thread.Sleep(1000);
                m_MotionGeneralServices.MotorOff("A");
                Thread.Sleep(2000);
                Record2 = RecPos();
                Thread.Sleep(1000);
                PosErr(Record1, Record2);
                Thread.Sleep(2000);
                repeat--;
            }
            while (repeat != 0);
            Thread.Sleep(4000);
            // Undoes the earlier +131072. The commanded moves sum to +52428800 − 52428800 + 131072
            // − 131072 = 0, so the final PosErr against StartPos should be near 0.
            Relative(-131072, false, -1);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    TXT_Gui.AppendText("向后运动131072\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                
            }));
            Thread.Sleep(3000);
            do
            {
                Thread.Sleep(100);
            }
            while (MotorStat != "4");
            Thread.Sleep(2000);

            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    TXT_Gui.AppendText("测试结束\n");
                    TXT_Gui.AppendText("当前位置: " + Val + "\n\r\n");
                    // Overall error against the position taken before the test; the motor is
                    // switched off only after it is logged.
                    EndPos = Convert.ToInt32(Val.Replace(",", ""));
                    PosErr(StartPos, EndPos);
                    TXT_Gui.ScrollToEnd();
                    m_MotionGeneralServices.MotorOff("A");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
            
            
            // Cleared on normal completion and when the setup fails. An exception thrown outside a
            // try leaves it set.
            btnTag[5] = false;
        }
        /// <summary>
        /// Runs only the forward and reverse 100-turn phases of the load test, with no hold cycles
        /// and no final position comparison, and then switches the motor off.
        /// </summary>
        private void autoTest7()
        {
            // The same speed-profile load as the full load test: motor off, read the section for
            // the chosen model and gear ratio, and fill the speed boxes.
            m_MotionGeneralServices.MotorOff("A");
            Thread.Sleep(700);
            this.Dispatcher.Invoke(new Action(() =>
            {
                XmlReader.GetXMLKV(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\负载测试配置文件\负载测试速度.xml"),
                 "模式" + Select_model.Text + Select_gearation.Text);
                foreach (KeyValuePair<string, string> kvp in Parameter.xmlDic)
                {
                    ControlToReceiveSpeed[kvp.Key].Text = kvp.Value;
                }
                m_MotionGeneralServices.writeCommand("A", false);
            }));
            Thread.Sleep(5000);
            int StartPos = 0;
            
            bool setupFailed = false;
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.picName = "负载测试_正100圈";
                TXT_Gui.AppendText("负载测试开始！\n");
                TXT_Gui.AppendText("负载测试前位置：" + Val + "\n");
                StartPos = Convert.ToInt32(Val.Replace(",", ""));
            }));
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // 52428800 counts is 100 turns at 524288 counts per turn.
                    int direction = 52428800;
                    bool roundtrip = false;
                    int Direct = 1;
                    m_CommandListSender = new CommandListSender();
                    m_MotionGeneralServices.SetRelTrgt("A", direction);
                    m_MessagesList = new List<string>();
                    if (Convert.ToInt32(TBox_Speed.Text) > 0)
                    {
                        string speed = (Convert.ToInt32(TBox_Speed.Text) * Direct).ToString();
                        m_MessagesList.Add("ASpeed=" + speed + "\r");
                    }
                    if (Convert.ToInt32(TBox_Acc.Text) > 0)
                    {
                        m_MessagesList.Add("AAccel=" + TBox_Acc.Text.ToString() + "\r");
                    }
                    if (Convert.ToInt32(TBox_Dec.Text) > 0)
                    {
                        m_MessagesList.Add("ADecel=" + TBox_Dec.Text.ToString() + "\r");
                    }
                    m_CommandListSender.Send(m_MessagesList, true);
                    if (roundtrip)
                        m_MotionGeneralServices.SetMotionMode("A", 2);
                    else
                        m_MotionGeneralServices.SetMotionMode("A", 1);
                    m_MotionGeneralServices.MotorOn("A");
                    TXT_Gui.AppendText("向前运动52428800（100圈）磨合\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    setupFailed = true;
                }
            }));
            // A failed first setup releases btnTag[5] and ends before any Begin is issued.
            if (setupFailed)
            {
                btnTag[5] = false;
                return;
            }
            Thread.Sleep(2000);

            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(1000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Parameter.brake = true;
                    Parameter.ViewNum[0] = 21;
                    //应力测试：实时转矩波形界面 记录位置、波特率

                    DataRecording.instance.AddTestitem(6, 7, 1, 3, 1, 3);
                    
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));

            Thread.Sleep(500);
            // Waits for the move to start (MotorStat leaves "4"), then waits for both the idle
            // state and the finished recording.
            do
            {
                Thread.Sleep(100);
            }
            while (MotorStat == "4");
            Thread.Sleep(200);
            do
            {
                Thread.Sleep(100);
            }
            while ((MotorStat != "4") || Parameter.Osci_data[3] != true);
            Parameter.Osci_data[3] = false;
            Thread.Sleep(2000);

            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Parameter.picName = "负载测试_反100圈";
                    int direction = -52428800;
                    bool roundtrip = false;
                    int Direct = 1;
                    m_CommandListSender = new CommandListSender();
                    m_MotionGeneralServices.SetRelTrgt("A", direction);
                    m_MessagesList = new List<string>();
                    if (Convert.ToInt32(TBox_Speed.Text) > 0)
                    {
                        string speed = (Convert.ToInt32(TBox_Speed.Text) * Direct).ToString();
                        m_MessagesList.Add("ASpeed=" + speed + "\r");
                    }
                    if (Convert.ToInt32(TBox_Acc.Text) > 0)
                    {
                        m_MessagesList.Add("AAccel=" + TBox_Acc.Text.ToString() + "\r");
                    }
                    if (Convert.ToInt32(TBox_Dec.Text) > 0)
                    {
                        m_MessagesList.Add("ADecel=" + TBox_Dec.Text.ToString() + "\r");
                    }
                    m_CommandListSender.Send(m_MessagesList, true);
                    if (roundtrip)
                        m_MotionGeneralServices.SetMotionMode("A", 2);
                    else
                        m_MotionGeneralServices.SetMotionMode("A", 1);
                    m_MotionGeneralServices.MotorOn("A");
                    TXT_Gui.AppendText("向后运动52428800（100圈）磨合\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
            Thread.Sleep(2000);
            m_MotionGeneralServices.Begin("A");
            Thread.Sleep(1000);

            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Parameter.brake = true;
                    Parameter.ViewNum[0] = 21;
                    //应力测试：实时转矩波形界面 记录位置、波特率

                    DataRecording.instance.AddTestitem(6, 7, 1, 3, 1, 3);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }));
            Thread.Sleep(500);
            // For the reverse move, this waits until MotorStat reports "2" or "3", then until it
            // is idle with the recording done.
            do
            {
                Thread.Sleep(100);
            }
            while ((MotorStat != "2") && (MotorStat != "3"));
            do
            {
                Thread.Sleep(100);
            }
            while ((MotorStat != "4") || Parameter.Osci_data[3] != true);
            Parameter.Osci_data[3] = false;
            Thread.Sleep(4000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    TXT_Gui.AppendText("负载测试结束\n");
                    TXT_Gui.ScrollToEnd();
                    m_MotionGeneralServices.MotorOff("A");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
            // Releases btnTag[5], the same slot the full load test uses.
            btnTag[5] = false;
        }
        /// <summary>
        /// 负载测试位置误差
        /// </summary>
        /// <param name="pos1"></param>
        /// 测试前位置
        /// <param name="pos2"></param>
        /// 测试后  位置
        private void PosErr(int pos1, int pos2)
        {
            // Callable from any thread, because the log write is marshalled to the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The degrees use 32768 × 16 = 524288 counts per turn. For example, pos1 = 0
                    // and pos2 = 131072 give 131072 / 524288 × 360 = 90.00, written with two
                    // decimals.
                    TXT_Gui.AppendText("位置误差:" + pos2.ToString() + " - " +
                                   pos1.ToString() + " = " + (pos2 - pos1).ToString() + "   角度差:" +
                                   (Convert.ToDouble(pos2 - pos1) / 32768 / 16 * 360).ToString("F2") + "\n\r\n");
                    TXT_Gui.ScrollToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }
        /// <summary>
        /// Reads Val, the comma-grouped position text, directly without the dispatcher. Commas are
        /// stripped first, and text that is not an Int32 number throws.
        /// </summary>
        private int RecPos()
        {
            return Convert.ToInt32(Val.Replace(",", ""));
        }
        /// <summary>
        /// 相对位置运动
        /// </summary>
        public void Relative(int direction, bool roundtrip, int Direct)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {

                m_CommandListSender = new CommandListSender();
                m_MotionGeneralServices.SetRelTrgt("A", direction);
                m_MessagesList = new List<string>();
                // Checks the positive value before multiplying by Direct, so a negative Direct
                // only changes the sign that is sent. A box that is empty or not numeric throws
                // out of Invoke to the caller.
                if (Convert.ToInt32(TBox_Speed.Text) > 0)
                {
                    string speed = (Convert.ToInt32(TBox_Speed.Text) * Direct).ToString();
                    m_MessagesList.Add("ASpeed=" + speed + "\r");
                }
                if (Convert.ToInt32(TBox_Acc.Text) > 0)
                {
                    m_MessagesList.Add("AAccel=" + TBox_Acc.Text.ToString() + "\r");
                }
                if (Convert.ToInt32(TBox_Dec.Text) > 0)
                {
                    m_MessagesList.Add("ADecel=" + TBox_Dec.Text.ToString() + "\r");
                }
                m_CommandListSender.Send(m_MessagesList, true);
                // roundtrip picks mode 2; otherwise mode 1 is used, as in every call in this
                // class.
                if (roundtrip)
                    m_MotionGeneralServices.SetMotionMode("A", 2);
                else
                    m_MotionGeneralServices.SetMotionMode("A", 1);
                m_MotionGeneralServices.MotorOn("A");
            }));
            Thread.Sleep(1000);
            m_MotionGeneralServices.Begin("A");
        }
        /// <summary>
        /// 正反电流误差检测
        /// </summary>
        private void EndTest(int Record1, int Record2)
        {
            // A sum above the tolerance stops here with a warning; otherwise the operator is
            // prompted to save.
            if (Math.Abs(Record1 + Record2) > Convert.ToInt32(TBOX_Err.Text))
            {
                System.Windows.MessageBox.Show("正反电流误差超出，请联系研发确认！");
                return;
            }
            System.Windows.MessageBox.Show("请点击保存");
        }
        /// <summary>
        /// 连续速度运动
        /// </summary>
        /// <param name="Speed"></param>
        public void ContinuousRelative(int Speed)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                m_MessagesList.Add("ASpeed=" + Speed.ToString() + "\r");
                m_MessagesList.Add("AAccel=" + Math.Abs(Speed).ToString() + "\r");
                m_MessagesList.Add("ADecel=" + Math.Abs(Speed).ToString() + "\r");
                m_CommandListSender.Send(m_MessagesList, true);
                // The motion status is requested before the mode is set and the motor is enabled;
                // Begin follows 1 s later, outside the dispatcher.
                m_MotionGeneralServices.GetMotionStat("A");
                m_MotionGeneralServices.SetMotionMode("A", 0);
                m_MotionGeneralServices.MotorOn("A");
            }));
            Thread.Sleep(1000);
            m_MotionGeneralServices.Begin("A");
        }
        /// <summary>
        /// 连续速度运动（仅设置速度）
        /// </summary>
        /// <param name="Speed"></param>
        public void ContinuousRelative2(int Speed)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                m_MessagesList.Add("ASpeed=" + Speed.ToString() + "\r");
                m_CommandListSender.Send(m_MessagesList, true);
                m_MotionGeneralServices.GetMotionStat("A");
                m_MotionGeneralServices.SetMotionMode("A", 0);
                m_MotionGeneralServices.MotorOn("A");
                m_MotionGeneralServices.Begin("A");
            }));

        }

        private void TBOX_P3_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps Parameter.delayTime in step with the box on every edit, as raw text.
            Parameter.delayTime = TBOX_P3.Text;
        }

        private void TBOX_P2_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void TBOX_Recstat_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Select_encodeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void COM_Body_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the operator selection index in the settings file at once.
            XmlWriter.writeNodeValue(xmlpath2, "质检界面//操作员", COM_Body.SelectedIndex.ToString());
        }
        private void OpenTorquePage()
        {
            // Unless ForceZero is set, an odd Hardware_Parameters value means single read head,
            // and the torque page is refused. Hardware_Parameters must parse as an integer.
            if (!Parameter.ForceZero)
            {
                if ((Convert.ToInt32(Parameter.Hardware_Parameters) % 2) == 1)
                {
                    MessageBox.Show("单读头版本不需要进行扭矩测试");
                    return;
                }
            }
            // m_ONOFF drives the state: "Close" gets a fresh page and connects it, "first" shows
            // and connects the existing page, and any other value only hides and re-shows it
            // without reconnecting.
            if (m_AssistPage6.m_ONOFF == "Close")
            {
                m_AssistPage6 = RetrieveData.GetAssistPage6();
                m_AssistPage6.Show();
                m_AssistPage6.Connect();
            }
            else if (m_AssistPage6.m_ONOFF == "first")
            {
                m_AssistPage6.Show();
                m_AssistPage6.Connect();
            }
            else
            {
                m_AssistPage6.Hide();
                m_AssistPage6.Show();
            }
        }

        private void versionCompared()
        {
            // Checks the burned firmware against the firmware matching parameter fwide and the
            // chosen encoder against sepcialNum. Any mismatch locks the buttons back to the
            // previous step and ends the check.
            string encoder= "";
            // The log is cleared first, so only this check's output is shown.
            TXT_Gui.Text = "";
            TXT_Gui.AppendText("当前内部版本号为 " + Parameter.versionArray[0] + "\r\n");
            TXT_Gui.AppendText("当前固件版本号为 " + Parameter.versionArray[1] + "\r\n");
            TXT_Gui.AppendText("当前硬件版本号为 " + Parameter.HardVision + "_" + Tbox_CustomArray6.Text + "_" + Tbox_CustomArray7.Text + "\r\n");
            TXT_Gui.AppendText("固件匹配参数为 " + Parameter.fwide + "\r\n");
            string fw = Parameter.fwide;
            {
                // fwide must have at least three characters and versionArray[1] must not be empty,
                // or Substring throws.
                if (fw != "" && fw != null)
                {
                    // ok1: a second fwide character of "2" requires firmware ending in "1", and
                    // "1" requires firmware ending in "0".
                    if ((fw.Substring(1, 1) == "2" && Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1) == "1") || (fw.Substring(1, 1) == "1" && Parameter.versionArray[1].Substring(Parameter.versionArray[1].Length - 1) == "0"))
                    {
                        Parameter.ok1 = true;
                    }

                    // ok2: a third fwide character of "1" requires firmware starting with "1", and
                    // "2" requires firmware starting with "5".
                    if ((Parameter.fwide.Substring(2, 1) == "1" && Parameter.versionArray[1].Substring(0, 1) == "1") || (Parameter.fwide.Substring(2, 1) == "2" && Parameter.versionArray[1].Substring(0, 1) == "5"))
                    {
                        Parameter.ok2 = true;
                    }

                    // ok3: the first fwide character 1–5 must match HardVision "1001"–"1005". For
                    // example, fwide "321" needs HardVision "1003", firmware ending in "1" and
                    // firmware starting with "1".
                    if ((fw.Substring(0, 1) == "1" && Parameter.HardVision == "1001") || ((fw.Substring(0, 1) == "2" && Parameter.HardVision == "1002") || ((fw.Substring(0, 1) == "3" && Parameter.HardVision == "1003") || ((fw.Substring(0, 1) == "4" && Parameter.HardVision == "1004")
                        || (fw.Substring(0, 1) == "5" && Parameter.HardVision == "1005")))))
                    {
                        Parameter.ok3 = true;
                    }
                    if (Parameter.ok1 && Parameter.ok2 && Parameter.ok3)
                    {
                        TXT_Gui.AppendText("通过，烧入固件版本与固件匹配参数一致！\r\n");
                    }
                    else
                    {
                        MessageBox.Show("失败，烧录固件版本与固件匹配参数不符！");
                        // The ok flags are shared statics, so they are cleared on failure and
                        // again after success. This keeps a pass from carrying into the next run.
                        Parameter.ok1 = false;
                        Parameter.ok2 = false;
                        Parameter.ok3 = false;
                        // buttonLock(step - 1) moves the sequence back one step.
                        this.buttonLock(step - 1);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("未检测到固件匹配参数！");
                    this.buttonLock(step - 1);
                    return;
                }
            }
            Parameter.ok1 = false;
            Parameter.ok2 = false;
            Parameter.ok3 = false;
            {
                // Encoder code from the two selections: for types 1 or 2, encoder 0 gives "2" and
                // encoder 1 gives "1"; for type 0, encoder 0 gives "6" and encoder 1 gives "5".
                // Other combinations leave the code as initialized.
                if (Select_Encoder.SelectedIndex == 0 && (Select_encodeType.SelectedIndex == 1 || Select_encodeType.SelectedIndex == 2))
                {
                    encoder = "2";
                }
                else if (Select_Encoder.SelectedIndex == 1 && (Select_encodeType.SelectedIndex == 1 || Select_encodeType.SelectedIndex == 2))
                {
                    encoder = "1";
                }
                else if (Select_Encoder.SelectedIndex == 0 && Select_encodeType.SelectedIndex == 0)
                {
                    encoder = "6";
                }
                else if (Select_Encoder.SelectedIndex == 1 && Select_encodeType.SelectedIndex == 0)
                {
                    encoder = "5";
                }

                // The code must equal the hardware configuration parameter sepcialNum; on mismatch
                // the step is locked back and the reminders below are skipped.
                if (encoder != Parameter.sepcialNum)
                {
                    MessageBox.Show("写入编码器参数:" + encoder + " 与当前编码器类型的硬件配置参数:" + Parameter.sepcialNum + " 不匹配！请联系研发确认\"");
                    TXT_Gui.AppendText("写入编码器参数:" + encoder + " 与当前编码器类型不匹配！\r\n");
                    this.buttonLock(step - 1);
                    return;
                }
                else
                {
                    TXT_Gui.AppendText("通过，写入编码器参数与当前编码器匹配！\r\n");
                    TXT_Gui.AppendText("当前硬件配置参数：   " + Parameter.sepcialNum + "\r\n");
                    TXT_Gui.AppendText("当前编码器类型为：   " + Select_encodeType.Text + Select_Encoder.Text + "\r\n");
                }
                TXT_Gui.AppendText("\r\n");
                TXT_Gui.AppendText("\r\n");
                // Reminder dialogs for the operator; they are modal, so the log lines below are
                // written only after each one is closed.
                MessageBox.Show("请确认PCBA板序列号生产日期大于20230428时，“硬件ECN变更”文本框为1。","提示");
                TXT_Gui.AppendText("请确认PCBA板序列号生产日期大于20230428时，“硬件ECN变更”文本框为1。否则为0。\r\n");
                MessageBox.Show("请确认CANopen版本的PCBA板带IO芯片时，“CANopen版本IO”文本框为1。","提示");
                TXT_Gui.AppendText("请确认CANopen版本的PCBA板带IO芯片时，“CANopen版本IO”文本框为1。否则为0。\r\n");
                TXT_Gui.AppendText("固件及配置参数确认步骤结束\r\n");
            }
        }

        private void COM_Torque_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the "L" version switches lists here. The index is offset by 2, so index 0 shows
            // the load-test list with torque (mode 2) and index 1 the list without torque (mode
            // 3). The index is saved after the buttons are rebuilt.
            if (LanleRia.Parameter.Versions != "L")
                return;
            buttonProperty(COM_Torque.SelectedIndex + 2);
            XmlWriter.writeNodeValue(xmlpath2, "负载界面//扭矩", COM_Torque.SelectedIndex.ToString());
        }

        /// <summary>
        /// Called when an odd hardware version is chosen (CommunicatModeControl.COMB_HV): the load
        /// test switches to its steps without torque.
        /// </summary>
        public void TorqueChange()
        {
            // Setting index 1 raises COM_Torque_SelectionChanged when the index actually changes,
            // which, for version "L", rebuilds the buttons with mode 3.
            COM_Torque.SelectedIndex = 1;
        }

        /// <summary>
        /// 按钮功能设置: shows one step button per test item of the chosen list. Mode 0 is the
        /// double-read-head list, 1 the single-read-head list, 2 the load test with torque and 3
        /// the load test without torque.
        /// </summary>
        private void buttonProperty(int Mode)
        {
            // Both load-test modes store their step count under the same settings node, so modes 2
            // and 3 overwrite each other's count.
            string[] paths = { m_Path, s_Path, Torque_Path, NoTorque_Path };
            string[] stepNodes = { "初测界面//双读头步骤", "初测界面//单读头步骤", "初测界面//负载测试步骤", "初测界面//负载测试步骤" };
            // Every button and connector image is hidden first, so any mode, even an out-of-range
            // one that returns below, leaves no stale steps visible.
            for (int i = 1; i <= hst1.Count; i++)
            {
                ((Button)hst1["btn" + i.ToString()]).Visibility = Visibility.Hidden;
            }
            for (int i = 1; i <= hst2.Count; i++)
            {
                ((System.Windows.Controls.Image)hst2["Image" + i.ToString()]).Visibility = Visibility.Hidden;
            }
            if (Mode < 0 || Mode >= paths.Length)
            {
                return;
            }
            System.Xml.XmlNodeList nodes;
            XmlReader.AddTestitem(paths[Mode], out nodes);
            // Saves how many steps the chosen list has.
            XmlWriter.writeNodeValue(xmlpath2, stepNodes[Mode], nodes.Count.ToString());
            // Shows one button per node, in file order; the list must not have more nodes than
            // hst1 holds buttons. Image i sits between button i and i + 1, so n steps show n - 1
            // images. For example, 5 nodes show btn1–btn5 and Image1–Image4.
            for (int i = 1; i <= nodes.Count; i++)
            {
                Button btn = (Button)hst1["btn" + i.ToString()];
                // The caption is the node name, which Comply_Test matches to pick the test.
                btn.Content = nodes[i - 1].Name;
                btn.Visibility = Visibility.Visible;
                if (i != nodes.Count)
                {
                    ((System.Windows.Controls.Image)hst2["Image" + i.ToString()]).Visibility = Visibility.Visible;
                }
            }
        }
    }
}
