/*
 * Runs the single-test selector, two long motor test sequences and the stop button for this
 * window. The combo box `Testing` picks a test, and its index is persisted to the XML file at
 * `xmlpath`. `Test_Click` then dispatches to an existing button handler. `autoTest2` and
 * `autoTest3` are blocking step sequences. They sleep between steps and push every control or text
 * change onto the UI thread with `Dispatcher.Invoke`, and they wait on shared flags
 * (`Parameter.Oscipage`, `Recstat`, `Parameter.Osci_data[3]`) set elsewhere. The `btnTag` slots
 * mark which test is running. `btn_Stop_Click` aborts the matching thread, stops recording and
 * reloads restore parameters, while `ResetBtn` re-enables the buttons.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LanleRia;
using OscilloscopeLibrary;
using System.Runtime.CompilerServices;
namespace CyleZo
{
    /// <summary>
    /// FixPage.xaml 的交互逻辑
    /// </summary>
    public partial class FixPage : Window
    {
        /// <summary>
        /// Shows or hides the extra selection controls for the chosen single test. Index 0 hides
        /// them all, 1 shows them all including CHK_A, and 2 shows all but CHK_A. Any other index,
        /// such as -1 while nothing is selected, leaves visibility as it was but is still written
        /// to the XML node.
        /// </summary>
        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (Testing.SelectedIndex == 0)
            {
                CHK_A.Visibility = System.Windows.Visibility.Hidden;

                label_1.Visibility = System.Windows.Visibility.Hidden;
                label_2.Visibility = System.Windows.Visibility.Hidden;
                label_3.Visibility = System.Windows.Visibility.Hidden;
                label_4.Visibility = System.Windows.Visibility.Hidden;
                COB_User.Visibility = System.Windows.Visibility.Hidden;
                Select_motor.Visibility = System.Windows.Visibility.Hidden;
                Select_model.Visibility = System.Windows.Visibility.Hidden;
                Select_gearation.Visibility = System.Windows.Visibility.Hidden;
            }
            if (Testing.SelectedIndex == 1)
            {
                CHK_A.Visibility = System.Windows.Visibility.Visible;
                label_1.Visibility = System.Windows.Visibility.Visible;
                label_2.Visibility = System.Windows.Visibility.Visible;
                label_3.Visibility = System.Windows.Visibility.Visible;
                label_4.Visibility = System.Windows.Visibility.Visible;
                COB_User.Visibility = System.Windows.Visibility.Visible;
                Select_motor.Visibility = System.Windows.Visibility.Visible;
                Select_model.Visibility = System.Windows.Visibility.Visible;
                Select_gearation.Visibility = System.Windows.Visibility.Visible;
            }
            if (Testing.SelectedIndex == 2)
            {
                CHK_A.Visibility = System.Windows.Visibility.Hidden;
                label_1.Visibility = System.Windows.Visibility.Visible;
                label_2.Visibility = System.Windows.Visibility.Visible;
                label_3.Visibility = System.Windows.Visibility.Visible;
                label_4.Visibility = System.Windows.Visibility.Visible;
                COB_User.Visibility = System.Windows.Visibility.Visible;
                Select_motor.Visibility = System.Windows.Visibility.Visible;
                Select_model.Visibility = System.Windows.Visibility.Visible;
                Select_gearation.Visibility = System.Windows.Visibility.Visible;
            }
            // Persists the current index on every change, so the next load of the page can restore
            // the same choice.
            XmlWriter.writeNodeValue(xmlpath, "初测界面//单项测试", Testing.SelectedIndex.ToString());
        }

        /// <summary>
        /// Starts the test picked in `Testing` by reusing an existing button handler with null
        /// sender and args. Index 0 does nothing, index 1 always runs `btn_E_Click`, and index 2
        /// runs `btn_D_Click` only when `Parameter.unfreeze` is set.
        /// </summary>
        private void Test_Click(object sender, RoutedEventArgs e)
        {
            if (Testing.SelectedIndex == 0)
            {
                return;
            }
            if (Testing.SelectedIndex == 1)
            {
                btn_E_Click(null, null);
            }
            if (Testing.SelectedIndex == 2)
            {
                if (Parameter.unfreeze)
                {
                    btn_D_Click(null, null);
                }
            }
        }
        /// <summary>
        /// Saves the module-type selection index under its own node in the same XML file that holds
        /// the single-test choice.
        /// </summary>
        private void COB_User_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(xmlpath, "初测界面//模组类型", COB_User.SelectedIndex.ToString());
        }

        private void CHK_A_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Loads the calibration parameter section from the encoder calibration XML under `svPath`
        /// and sends it to `Axis` with `writeCommand(Axis, true)`. If the file is missing, it only
        /// shows a message and returns, so nothing is written to the drive.
        /// </summary>
        private void fun1()
        {
                string fileName1 = @svPath + "\\编码器校准配置文件\\编码器校准配置文件.xml";
                if (!File.Exists(fileName1))
                {
                    System.Windows.MessageBox.Show("没有找到相关配置文件，请联系研发确认!");
                    return;
                }
                // `DeryptOrder2` is called on the file before it is read for every version except
                // "Q", "L" and "C". The same version test guards each later XML read in this file.
                if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(fileName1, "");
                }
                XmlReader.GetXMLKV(fileName1, "修改参数进行编码器校准");
                m_MotionGeneralServices.writeCommand(Axis, true);
        }
        /// <summary>
        /// Same steps as `fun1`, but it reads the section used after encoder calibration finishes.
        /// The two methods differ only in the XML section name.
        /// </summary>
        private void fun2()
        {
                string fileName1 = @svPath + "\\编码器校准配置文件\\编码器校准配置文件.xml";
                if (!File.Exists(fileName1))
                {
                    System.Windows.MessageBox.Show("没有找到相关配置文件，请联系研发确认!");
                    return;
                }
                if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(fileName1, "");
                }
                XmlReader.GetXMLKV(fileName1, "编码器校准完成恢复参数");
                m_MotionGeneralServices.writeCommand(Axis, true);
        }

        /// <summary>
        /// Joint calibration sequence. It zeroes the offsets, reads GEARDEFORM and writes it back
        /// as GEARDEFOFF, then spins the motor forward and backward with oscilloscope captures.
        /// Backlash and an offset are derived from the captured averages. The `Thread.Sleep` calls
        /// and busy-wait loops mean it has to run off the UI thread, or the window would freeze
        /// while it waits.
        /// </summary>
        private void autoTest2()
        {
            // Waits five seconds before building the command lists and starting the upload.
            Thread.Sleep(5000);
            // Rebuilds both command tables into the page fields before `StartUploadingData` is
            // called.
            InitCommandList(out this.m_CommandsList);
            InitCommandStringToControl(out this.m_CommandStringToControl);
            StartUploadingData();
            Thread.Sleep(2000);
            // Runs on the UI thread because it touches `txt_Guide`. `AVGList` is emptied so stale
            // averages from an earlier run cannot enter the backlash result.
            Dispatcher.Invoke(new Action(() =>
            {
                txt_Guide.Clear();
                Parameter.tflag = "";
                Parameter.AVGList.Clear();
                Parameter.adjustNum = "";
                Parameter.tflag = "关节校准";
                // Each write works the same way: set `Parameter.pNameTest` and `pValueTest`, then
                // call `WRParameter`. These are shared static fields, so the pair must be set
                // immediately before each call.
                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                // `comboboxStyle` false selects Chinese log text and true selects English; the
                // same pattern repeats throughout.
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("写入指令：MAPTYPE=0\n");
                }
                else
                {
                    txt_Guide.AppendText("Write instruction：MAPTYPE=0\n");
                }


                Parameter.pNameTest = "GEARDEFOFF";
                Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("写入指令：GEARDEFOFF=0\n");
                }
                else
                {
                    txt_Guide.AppendText("Write instruction：GEARDEFOFF=0\n");
                }


                Parameter.pNameTest = "DEFOFFMOTOR";
                Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("写入指令：DEFOFFMOTOR=0\n");
                }
                else
                {
                    txt_Guide.AppendText("Write instruction：DEFOFFMOTOR=0\n");
                }
                
            }));
            Thread.Sleep(3000);
            //写入速度
            Dispatcher.Invoke(new Action(() =>
            {
                // `MoveRev("")` is logged as forward rotation at 1 rev/s (131072 counts);
                // `MoveRev("-")` further down is logged as the reverse move.
                MoveRev("");
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("电机正转,速度1转/s(131072)\n");
                }
                else
                {
                    txt_Guide.AppendText("The motor is running forward at 1 revolution per second(131072)\n");
                }
                txt_Guide.ScrollToEnd();
            }));

            Thread.Sleep(2000);
            // Swaps in the test read lists and restarts uploading. After the next one-second
            // pause, whatever `TBOX_P2` holds is logged as GEARDEFORM.
            RDParameterTest(out m_CommandsList);
            RSParameterTest(out m_CommandStringToControl);
            StartUploadingData();

            Thread.Sleep(1000);
            Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("读取指令：GEARDEFORM=" + this.TBOX_P2.Text + "\n");
                }
                else
                {
                    txt_Guide.AppendText("Read the instructions：GEARDEFORM=" + this.TBOX_P2.Text + "\n");
                }
                txt_Guide.ScrollToEnd();
            }));
            Thread.Sleep(1000);

            Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                Parameter.pNameTest = "GEARDEFOFF";
                // Writes the text box content unchanged as the GEARDEFOFF value.
                Parameter.pValueTest = "" + this.TBOX_P2.Text;
                m_MotionGeneralServices.WRParameter(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("写入指令：GEARDEFOFF=" + this.TBOX_P2.Text + "\n");
                }
                else
                {
                    txt_Guide.AppendText("Write instruction：GEARDEFOFF=" + this.TBOX_P2.Text + "\n");
                }
                txt_Guide.ScrollToEnd();
            }));
            Thread.Sleep(1000);
            Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                // Repeats the read and upload so that `TBOX_P2` is read again after the new
                // GEARDEFOFF has been written.
                RDParameterTest(out m_CommandsList);
                RSParameterTest(out m_CommandStringToControl);
                StartUploadingData();
            }));
            Thread.Sleep(1000);


            Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("读取指令：GEARDEFORM=" + this.TBOX_P2.Text + "\n");
                }
                else
                {
                    txt_Guide.AppendText("Read the instructions：GEARDEFORM=" + this.TBOX_P2.Text + "\n");
                }
                Parameter.pNameTest = "MAPTYPE";
                // Sets MAPTYPE to 100 and logs the planned run time and distance. For example,
                // delayTime "5" gives (5+15)×1000 = 20000 ms and (5+15)×131072 = 2621440 counts.
                Parameter.pValueTest = "100";
                m_MotionGeneralServices.WRParameter(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("写入指令：MAPTYPE=100\n");
                    // `int.Parse` throws if `Parameter.delayTime` is not an integer string. That
                    // would end this sequence here, with the motor still under the MAPTYPE=100
                    // setting.
                    txt_Guide.AppendText("电机保持运动时长：" + ((int.Parse(Parameter.delayTime) + 15) * 1000).ToString() + "ms\n");
                    txt_Guide.AppendText("电机运动距离：" + ((int.Parse(Parameter.delayTime) + 15) * 131072).ToString() + "count\n");
                }
                else
                {
                    txt_Guide.AppendText("Write instruction:MAPTYPE=100\n");
                    txt_Guide.AppendText("Duration of motor keeping motion：" + ((int.Parse(Parameter.delayTime) + 15) * 1000).ToString() + "ms\n");
                    txt_Guide.AppendText("Motor distance：" + ((int.Parse(Parameter.delayTime) + 15) * 131072).ToString() + "count\n");
                }
                txt_Guide.ScrollToEnd();
            }));

            // Sleeps for the same (delayTime+15) seconds that was just logged.
            Thread.Sleep((int.Parse(Parameter.delayTime) + 15) * 1000);//等待电机停止转动
            Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                
                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("写入指令：MAPTYPE=0\n");
                }
                else
                {
                    txt_Guide.AppendText("Write instruction：MAPTYPE=0\n");
                }
                // Writes MAPTYPE=0 first and only then turns the motor off on `Axis`.
                m_MotionGeneralServices.MotorOff(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("电机停止，校准进行中，请勿操作！\n");
                }
                else
                {
                    txt_Guide.AppendText("Motor stop, calibration in progress, do not operate！\n");
                }
                txt_Guide.ScrollToEnd();
                
            }));
            Thread.Sleep(3000);
            Dispatcher.Invoke(new Action(() =>
            {
                TBOX_P2.IsEnabled = true;
                Parameter.pNameTest = "MAPTYPE";
                // MAPTYPE is set to 10 for the capture phase before the motor is started again.
                Parameter.pValueTest = "10";
                m_MotionGeneralServices.WRParameter(Axis);
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("写入指令：MAPTYPE=10\n");
                }
                else
                {
                    txt_Guide.AppendText("Write instruction：MAPTYPE=10\n");
                }
            }));
            Thread.Sleep(1000);
            Dispatcher.Invoke(new Action(() =>
            {
                MoveRev("");
            }));
            Thread.Sleep(1000);
            Dispatcher.Invoke(new Action(() =>
            {
                // Clears the capture-done flag before opening the oscilloscope, so the wait below
                // only ends on a completion that happens after this point.
                Parameter.Osci_data[3] = false;
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("电机正转,速度1转/s(131072)\n");
                    txt_Guide.AppendText("正转负载端1圈并打开示波器采集Deformmotor图像\n");
                }
                else
                {
                    txt_Guide.AppendText("The motor is running forward at 1 revolution per second(131072)\n");
                    txt_Guide.AppendText("Turn the load end 1 turn and open the oscilloscope to collect Deformmotor image\n");
                }
                txt_Guide.ScrollToEnd();
                OpenOsci();
            }));
            // Polls every 10 ms until the oscilloscope page reports it is open; there is no
            // timeout.
            do { Thread.Sleep(10); } while (!Parameter.Oscipage);
            // If `Recstat` is "3", the running recording is stopped before a new test item is
            // added.
            if (Recstat == "3")
            {
                DataRecording.instance.StopRec();
            }
            // `AVGList` is cleared again here. Backlash therefore uses only entries added during
            // the forward and reverse captures.
            Parameter.JointStat = 1;
            Parameter.AVGList.Clear();
            Parameter.ViewNum[0] = 43;
            // Registers the capture item, waits for `Recstat` to reach "2" or "3", then waits
            // until it is "4" and `Osci_data[3]` is true. Both waits are unbounded.
            DataRecording.instance.AddTestitem(9, 8, 1, 3, 1, 3, 0, 0);
            do { Thread.Sleep(10); } while (!(Recstat == "2" || Recstat == "3"));
            do { Thread.Sleep(10); } while (!((Recstat == "4") && Parameter.Osci_data[3]));
            Parameter.Osci_data[3] = false;

            // This turns off the literal axis "A", not the `Axis` field used earlier.
            m_MotionGeneralServices.MotorOff("A");
            Dispatcher.Invoke(new Action(() =>
            {
                if (Parameter.Versions != "C" && Parameter.Versions != "Q" && Parameter.Versions != "L")
                {
                    // The screenshot is named after the serial-number text box plus a label. It is
                    // skipped for versions "C", "Q" and "L".
                    Oscilloscope.instance.screenshot($"{this.txt_sNo.Text}", "关节校准-正转");
                }

            }));
            Thread.Sleep(2000);
            Dispatcher.Invoke(new Action(() =>
            {
                MoveRev("-");
            }));
            Thread.Sleep(1000);
            Dispatcher.Invoke(new Action(() =>
            {
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("电机反转,速度1转/s(131072)\n");
                    txt_Guide.AppendText("反转负载端1圈并打开示波器采集Deformmotor图像\n");
                }
                else
                {
                    txt_Guide.AppendText("The motor is running backward at 1 revolution per second(131072)\n");
                    txt_Guide.AppendText("Reverse 1 turn of load end and turn on oscilloscope to collect Deformmotor image\n");
                }
                txt_Guide.ScrollToEnd();
                OpenOsci();
            }));
            do { Thread.Sleep(10); } while (!Parameter.Oscipage);
            if (Recstat == "3")
            {
                DataRecording.instance.StopRec();
            }
            // The reverse pass does not clear `AVGList`, so its entries add to those from the
            // forward pass.
            Parameter.ViewNum[0] = 43;
            DataRecording.instance.AddTestitem(9, 8, 1, 3, 1, 3, 0, 0);
            do { Thread.Sleep(10); } while (!(Recstat == "2" || Recstat == "3"));
            do { Thread.Sleep(10); } while (!((Recstat == "4") && Parameter.Osci_data[3]));
            Parameter.Osci_data[3] = false;

            m_MotionGeneralServices.MotorOff("A");
            Dispatcher.Invoke(new Action(() =>
            {
                if (Parameter.Versions != "C" && Parameter.Versions != "Q" && Parameter.Versions != "L")
                {
                    Oscilloscope.instance.screenshot($"{this.txt_sNo.Text}", "关节校准-反转");
                }

            }));
            Thread.Sleep(1000);
            //获取齿隙数据
            Dispatcher.Invoke(new Action(() =>
            {
                // Backlash is |first − last| of `AVGList`, truncated to int. For example, 300.4
                // and −250.2 give 550. The offset is the negated, truncated mean of all entries;
                // [300, −250] gives −25. An empty list makes `First()` throw.
                int backLash = Math.Abs((int)(Parameter.AVGList.First() - Parameter.AVGList.Last()));
                int backOffset = -(int)Parameter.AVGList.Average();
                if (!Parameter.comboboxStyle)
                {
                    this.txt_Guide.AppendText("齿隙  = |" + Parameter.AVGList.First().ToString("F0") + " - " + Parameter.AVGList.Last().ToString("F0") + "| = " + backLash.ToString("F0") + "\n");
                }
                else
                {
                    this.txt_Guide.AppendText("Backlash  = |" + Parameter.AVGList.First().ToString("F0") + " - " + Parameter.AVGList.Last().ToString("F0") + "| = " + backLash.ToString("F0") + "\n");
                }
                Parameter.pNameTest = "DEFOFFMOTOR";
                Parameter.pValueTest = "" + backOffset.ToString();
                // The computed offset is written as DEFOFFMOTOR before the restore section is
                // loaded.
                m_MotionGeneralServices.WRParameter("A");
                if (!Parameter.comboboxStyle)
                {
                    this.txt_Guide.AppendText("写入补偿DEFOFFMOTOR=" + backOffset.ToString() + "\n");
                    this.txt_Guide.AppendText("结束\n");
                    this.txt_Guide.ScrollToEnd();
                }
                else
                {
                    this.txt_Guide.AppendText("Write compensation value:DEFOFFMOTOR=" + backOffset.ToString() + "\n");
                    this.txt_Guide.AppendText("End\n");
                    this.txt_Guide.ScrollToEnd();
                }
                if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(s_path, "");
                }
                // Reloads the joint-calibration restore section and sends it with
                // `writeCommand(Axis, false)`.
                XmlReader.GetXMLKV(s_path, "关节校准参数恢复");
                m_MotionGeneralServices.writeCommand(Axis, false);
                // A `DeformMotorRang` of 0 is treated as unset and replaced by 1200 before the
                // comparison.
                if(DeformMotorRang == 0)
                {
                    DeformMotorRang = 1200;
                }

                // Only a backlash within the limit (equal counts as within) is saved. The window
                // is disabled and the progress bar shown while `Save_Timer` runs and `Save("A")`
                // is issued.
                if (backLash <= DeformMotorRang)
                {
                    this.IsEnabled = false;
                    Prog.Visibility = Visibility.Visible;
                    Save_Timer.Start();
                    m_MotionGeneralServices.Save("A");
                }
                else 
                {
                    if (!Parameter.comboboxStyle)
                    {
                        this.txt_Guide.AppendText("齿隙超出标准范围，本次测试结果不做保存处理\n");
                        this.txt_Guide.ScrollToEnd();
                    }
                    else
                    {
                        this.txt_Guide.AppendText("If the backlash is beyond the standard range, the test results will not be saved\n");
                        this.txt_Guide.ScrollToEnd();
                    }
                }
                // The buttons are re-enabled whatever the result. btn_D depends on `unfreeze` and
                // the brake test on `Shield`. Clearing `btnTag[1]` makes the stop button treat
                // this test as finished.
                btn_A.IsEnabled = true;
                btn_B.IsEnabled = true;
                btn_C.IsEnabled = true;
                btn_getinfo.IsEnabled = true;
                if (Parameter.unfreeze)
                    btn_D.IsEnabled = true;
                if (!Parameter.Shield)
                    BTN_BrakeTest.IsEnabled = true;
                if (Parameter.Versions != "C" && Parameter.Versions != "Q" && Parameter.Versions != "L")
                {
                    Parameter.IsEnableToSave = true;
                }
                btnTag[1] = false;
            }));
        }
        /// <summary>
        /// Brake threshold test. It opens the oscilloscope, starts a two-channel recording, runs
        /// `ContinuousRelative2`, then sends the queued test commands. After the capture completes,
        /// it takes a screenshot and restores parameters.
        /// </summary>
        private void autoTest3()
        {
            OpenOsci();
            // Polls every 10 ms until the oscilloscope page is open, then stops any recording left
            // in state "3" before adding a new item.
            do { Thread.Sleep(10); } while (!Parameter.Oscipage);
            if (Recstat == "3")
            {
                DataRecording.instance.StopRec();
            }
            Parameter.ViewNum[0] = 34;
            Parameter.ViewNum[1] = 21;
            DataRecording.instance.AddTestitem(6, 14, 2, 3, 1, 3, 0, 0);
            do { Thread.Sleep(10); } while (!(Recstat == "2" || Recstat == "3"));
            ContinuousRelative2();
            Thread.Sleep(1000);
            // Sends one `writeCommandTest` per remaining `AtestList` entry, with 10 ms between
            // sends. It starts from the current `Parameter.testLnumber`, which is not reset here,
            // so a count already at or past the list length sends nothing.
            while (Parameter.testLnumber < Parameter.AtestList.Count)
            {
                m_MotionGeneralServices.writeCommandTest("A");
                Parameter.testLnumber++;
                Thread.Sleep(10);
            }
            // Waits without timeout for the capture-done flag, then clears it so the next capture
            // starts from false.
            do
            {
                Thread.Sleep(10);
            } while (!Parameter.Osci_data[3]);
            Parameter.Osci_data[3] = false;
            //这边保存图片
            Thread.Sleep(1000);
            Dispatcher.Invoke(new Action(() =>
            {
                // Unlike `autoTest2`, this screenshot is taken for every version.
                Oscilloscope.instance.screenshot($"{this.txt_sNo.Text}", "刹车临界值测试");
                //恢复参数
                if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(s_path, "");
                }
                XmlReader.GetXMLKV(s_path, "刹车临界值测试恢复参数");
                m_MotionGeneralServices.writeCommand(Axis, false);
                System.Windows.MessageBox.Show("测试结束，参数已恢复");
                // Versions "Q", "L" and "C" re-enable only the brake test button; other versions
                // re-enable the A, B, C and info buttons. The shared rules for btn_D and the brake
                // test button then apply in both cases.
                if (Parameter.Versions == "Q" || Parameter.Versions == "L" || Parameter.Versions == "C")
                {
                    BTN_BrakeTest.IsEnabled = true;
                }
                else
                {
                    btn_A.IsEnabled = true;
                    btn_B.IsEnabled = true;
                    btn_C.IsEnabled = true;
                    btn_getinfo.IsEnabled = true;
                }

                if (Parameter.unfreeze)
                    btn_D.IsEnabled = true;
                if (!Parameter.Shield)
                    BTN_BrakeTest.IsEnabled = true;
                if (Parameter.Versions != "C" && Parameter.Versions != "Q" && Parameter.Versions != "L")
                {
                    Parameter.IsEnableToSave = true;
                }
                btnTag[2] = false;

            }));
        }
        /// <summary>
        /// Stops whichever test is marked in `btnTag`, checking slots 0, 1 and 2 in that order and
        /// handling only the first set. Each branch aborts its thread and turns off motor "A". It
        /// stops the recording and closes the oscilloscope only when `Recstat` is "2" or "3", then
        /// resets the buttons and clears its tag.
        /// </summary>
        private void btn_Stop_Click(object sender, RoutedEventArgs e)
        {
            Parameter.IsEnableToSave = true;
            if (btnTag[0])
            {
                Parameter.GetDevInfo = false;
                // The slot-0 branch aborts `fileThread` and clears `GetDevInfo`, but reloads no
                // parameters.
                fileThread.Abort();
                m_MotionGeneralServices.MotorOff("A");
                if (Recstat == "2" || Recstat == "3")
                {
                    DataRecording.instance.StopRec();
                    Oscilloscope.instance.CloseWindow();
                }
                Parameter.IsEnableToSave = true;
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("测试已中止！");
                }
                else
                {
                    txt_Guide.AppendText("The tests have been aborted.！");
                }
                ResetBtn();
                btnTag[0] = false;
                return;
            }
            else if (btnTag[1])
            {
                // The slot-1 branch uses the same restore section as the end of `autoTest2`.
                // `DeryptOrder2` runs before the question is asked, and the section is applied
                // only if the user answers OK.
                fileThread2.Abort();
                m_MotionGeneralServices.MotorOff("A");
                if (Recstat == "2" || Recstat == "3")
                {
                    DataRecording.instance.StopRec();
                    Oscilloscope.instance.CloseWindow();
                }
                if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(s_path, "");
                }
                // A WinForms message box is used here, rather than the WPF one used elsewhere, to
                // get an OK/Cancel result.
                System.Windows.Forms.DialogResult targetMessageBox;
                if (!Parameter.comboboxStyle)
                {
                    targetMessageBox = System.Windows.Forms.MessageBox.Show("测试中止，是否恢复参数？", "确认", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                }
                else
                {
                    targetMessageBox = System.Windows.Forms.MessageBox.Show("Test aborted, whether to restore parameters？", "Sure", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                }

                if (targetMessageBox == System.Windows.Forms.DialogResult.OK)
                {
                    XmlReader.GetXMLKV(s_path, "关节校准参数恢复");
                    m_MotionGeneralServices.writeCommand(Axis, false);
                }
                Parameter.IsEnableToSave = true;
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("测试已中止！");
                }
                else
                {
                    txt_Guide.AppendText("The tests have been aborted.！");
                }
                ResetBtn();
                btnTag[1] = false;
                return;
            }
            else if (btnTag[2])
            {
                // The slot-2 branch always reloads the brake-test restore section, with no prompt,
                // as `autoTest3` does when it finishes normally.
                fileThread3.Abort();
                m_MotionGeneralServices.MotorOff("A");
                if (Recstat == "2" || Recstat == "3")
                {
                    DataRecording.instance.StopRec();
                    Oscilloscope.instance.CloseWindow();
                }
                if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(s_path, "");
                }
                XmlReader.GetXMLKV(s_path, "刹车临界值测试恢复参数");
                m_MotionGeneralServices.writeCommand(Axis, false);
                Parameter.IsEnableToSave = true;
                if (!Parameter.comboboxStyle)
                {
                    txt_Guide.AppendText("测试已中止！");
                }
                else
                {
                    txt_Guide.AppendText("The tests have been aborted.！");
                }
                ResetBtn();
                btnTag[2] = false;
                return;
            }
            else
            {
                // With no tag set, it only shows a message and changes nothing.
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("没有正在进行的测试项，无需中止测试！");
                }
                else
                {
                    System.Windows.MessageBox.Show("There is no test in progress and you do not need to stop testing！");
                }
                return;
            }
        }
        /// <summary>
        /// Re-enables the test buttons after an abort. The A, B, C and info buttons are skipped
        /// only for version "C". btn_D follows `unfreeze` and the brake test button follows
        /// `!Shield`, as at the end of both sequences.
        /// </summary>
        private void ResetBtn()
        {
                if (Parameter.Versions != "C")
                {
                    btn_A.IsEnabled = true;
                    btn_B.IsEnabled = true;
                    btn_C.IsEnabled = true;
                    btn_getinfo.IsEnabled = true;
                }
                if (Parameter.unfreeze)
                    btn_D.IsEnabled = true;
                if (!Parameter.Shield)
                    BTN_BrakeTest.IsEnabled = true;
        }
        /// <summary>
        /// Empties the guide log; `Button_Click_1` below does the same.
        /// </summary>
        private void btn_clear_Click(object sender, RoutedEventArgs e)
        {
            txt_Guide.Clear();
        }

        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            txt_Guide.Clear();
        }
    }
}
