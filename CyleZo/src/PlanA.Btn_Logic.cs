/*
 * Runs part of a test-control screen: it repacks the canvas into a compact layout with fewer
 * fields, and it starts or stops the numbered test steps. Step buttons save the chosen step number
 * to the XML settings file at xmlpath2 and then run it through Comply_Test. The stop paths abort
 * whichever of six file threads btnTag marks as running, clear those flags and end oscilloscope
 * recording. Enter in three numeric boxes sends the typed integer to m_MotionGeneralServices on
 * channel "A", and PreviewTextInput filters the typed characters. The warning-lock toggle keeps
 * IfCheckW and its XML node in step.
 */
namespace CyleZo
{
    using System;
    using System.Xaml;
    using System.IO.Ports;
    using System.Net.Http;
    using System.Windows;
    using System.Threading;
    using System.Xml.Schema;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Xml.Serialization;
    using System.Windows.Controls;
    
    using PriveVel;

    public partial class PlanA
    {
        /// <summary>
        /// Switches to the compact layout: it shows the three arrow markers and hides the encoder,
        /// user, axis, mount, type, custom-array and T/V number fields. The remaining controls are
        /// then moved into two rows at Canvas top 66–68 and 98.
        /// </summary>
        private void hiddenlabel()
        {
            arrow1_Copy.Visibility = Visibility.Visible;
            arrow1_Copy1.Visibility = Visibility.Visible;
            arrow1_Copy2.Visibility = Visibility.Visible;
            label_1.Visibility = Visibility.Hidden;
            label_2.Visibility = Visibility.Hidden;
            label_3.Visibility = Visibility.Hidden;
            label_5.Visibility = Visibility.Hidden;
            label_8.Visibility = Visibility.Hidden;
            label_9.Visibility = Visibility.Hidden;
            label_90.Visibility = Visibility.Hidden;
            Select_Encoder.Visibility = Visibility.Hidden;
            Select_encodeType.Visibility = Visibility.Hidden;
            Select_User.Visibility = Visibility.Hidden;
            Select_axis.Visibility = Visibility.Hidden;
            Select_Mount.Visibility = Visibility.Hidden;
            Select_encoderType.Visibility = Visibility.Hidden;
            Type.Visibility = Visibility.Hidden;
            label_CustomArray6.Visibility = Visibility.Hidden; ;
            Tbox_CustomArray6.Visibility = Visibility.Hidden;
            label_CustomArray7.Visibility = Visibility.Hidden; ;
            Tbox_CustomArray7.Visibility = Visibility.Hidden;
            lbTNo.Visibility = Visibility.Hidden; ;
            lbVNo.Visibility = Visibility.Hidden;
            txt_TNo.Visibility = Visibility.Hidden; ;
            txt_VNo.Visibility = Visibility.Hidden;
            // With the fields to their left hidden, the P label and body combo box move to fixed
            // left margins of 130 and 176.
            lbP.Margin = new Thickness(130, 4, 0, 0);
            COM_Body.Margin = new Thickness(176, 4, 0, 0);
            txt_SNo.Width = 178;
            txt_SNo.SetValue(Canvas.TopProperty, Convert.ToDouble("66"));
            lbSNo.SetValue(Canvas.TopProperty, Convert.ToDouble("66"));
            
            // The row at top 98 alternates a label and its input, with each input placed 50–80 px
            // to the right of its label. For example, label_10 sits at 0 and COM_Torque at 70;
            // label_Parameter3 sits at 980 and Tbox_Parameter3 at 1030.
            label_10.SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
            label_10.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            COM_Torque.SetValue(Canvas.LeftProperty, Convert.ToDouble("70"));
            COM_Torque.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_4.SetValue(Canvas.LeftProperty, Convert.ToDouble("150"));
            label_4.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Select_motor.SetValue(Canvas.LeftProperty, Convert.ToDouble("220"));
            Select_motor.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_6.SetValue(Canvas.LeftProperty, Convert.ToDouble("300"));
            label_6.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Select_model.SetValue(Canvas.LeftProperty, Convert.ToDouble("370"));
            Select_model.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_7.SetValue(Canvas.LeftProperty, Convert.ToDouble("450"));
            label_7.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Select_gearation.SetValue(Canvas.LeftProperty, Convert.ToDouble("510"));
            Select_gearation.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_Break.SetValue(Canvas.LeftProperty, Convert.ToDouble("590"));
            label_Break.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            COM_Break.SetValue(Canvas.LeftProperty, Convert.ToDouble("640"));
            COM_Break.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_Parameter1.SetValue(Canvas.LeftProperty, Convert.ToDouble("720"));
            label_Parameter1.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Tbox_Parameter1.SetValue(Canvas.LeftProperty, Convert.ToDouble("770"));
            Tbox_Parameter1.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_Parameter2.SetValue(Canvas.LeftProperty, Convert.ToDouble("850"));
            label_Parameter2.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Tbox_Parameter2.SetValue(Canvas.LeftProperty, Convert.ToDouble("900"));
            Tbox_Parameter2.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            label_Parameter3.SetValue(Canvas.LeftProperty, Convert.ToDouble("980"));
            label_Parameter3.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Tbox_Parameter3.SetValue(Canvas.LeftProperty, Convert.ToDouble("1030"));
            Tbox_Parameter3.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));

            // The upper row at top 68 holds the delay box (350/390), torque 1 (430/500), torque
            // (580/620) and the stop button (850). The warning-lock button sits at 1110, above
            // Clean_M.
            label_Torque1.SetValue(Canvas.LeftProperty, Convert.ToDouble("430"));
            label_Torque1.SetValue(Canvas.TopProperty, Convert.ToDouble("68"));
            Tbox_Torque1.SetValue(Canvas.LeftProperty, Convert.ToDouble("500"));
            Tbox_Torque1.SetValue(Canvas.TopProperty, Convert.ToDouble("68"));

            lb_Delay.SetValue(Canvas.LeftProperty, Convert.ToDouble("350"));
            lb_Delay.SetValue(Canvas.TopProperty, Convert.ToDouble("68"));
            tbox_DelayTime.SetValue(Canvas.LeftProperty, Convert.ToDouble("390"));
            tbox_DelayTime.SetValue(Canvas.TopProperty, Convert.ToDouble("68"));


            label_Torque.SetValue(Canvas.LeftProperty, Convert.ToDouble("580"));
            label_Torque.SetValue(Canvas.TopProperty, Convert.ToDouble("68"));
            Tbox_Torque.SetValue(Canvas.LeftProperty, Convert.ToDouble("620"));
            Tbox_Torque.SetValue(Canvas.TopProperty, Convert.ToDouble("68"));
            // The stop, clear and warning-lock buttons are all resized to 60×23 so they line up in
            // the rightmost column.
            btn_stop.SetValue(Canvas.LeftProperty, Convert.ToDouble("850"));
            btn_stop.SetValue(Canvas.TopProperty, Convert.ToDouble("68"));
            btn_stop.Width = 60;
            btn_stop.Height = 23;
            Clean_M.SetValue(Canvas.LeftProperty, Convert.ToDouble("1110"));
            Clean_M.SetValue(Canvas.TopProperty, Convert.ToDouble("98"));
            Clean_M.Height = 23;
            Clean_M.Width = 60;
            btnIfCheckW_.SetValue(Canvas.LeftProperty, Convert.ToDouble("1110"));
            btnIfCheckW_.SetValue(Canvas.TopProperty, Convert.ToDouble("68"));
            btnIfCheckW_.Height = 23;
            btnIfCheckW_.Width = 60;
            Image image1 = new Image();
            image1.Source = new BitmapImage(new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\质检图片\m_Step0.png")));
            // Q1 and the default-error box move to a separate line at top 552, below the two
            // control rows.
            Q1.SetValue(Canvas.LeftProperty, Convert.ToDouble("10"));
            Q1.SetValue(Canvas.TopProperty, Convert.ToDouble("552"));
            TBOX_DefErr.SetValue(Canvas.LeftProperty, Convert.ToDouble("100"));
            TBOX_DefErr.SetValue(Canvas.TopProperty, Convert.ToDouble("552"));
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Full stop from the UI. The assist page's test thread is stopped only when its m_ONOFF is
        /// an empty string. Recording then always stops, before any file thread is touched.
        /// </summary>
        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            if(m_AssistPage6.m_ONOFF=="")
            {
                m_AssistPage6.StopTestThread();
            }
            
            OscilloscopeLibrary.DataRecording.instance.StopRec();

            // Each btnTag index pairs with one thread: 0 with fileThread, 1 with fileThread2, and
            // so on up to 5 with fileThread6. Only threads whose flag is set get aborted, and each
            // flag is cleared right after, so a second press skips threads that are already
            // stopped.
            if (btnTag[0])
            {
                fileThread.Abort();
                btnTag[0] = false;
            }
            if (btnTag[1])
            {
                fileThread2.Abort();
                btnTag[1] = false;
            }
            if (btnTag[2])
            {
                fileThread3.Abort();
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                fileThread4.Abort();
                btnTag[3] = false;
            }
            if (btnTag[4])
            {
                fileThread5.Abort();
                btnTag[4] = false;
            }
            if (btnTag[5])
            {
                fileThread6.Abort();
                btnTag[5] = false;
            }
            #region 质检
            // After the threads are gone, the data recorder's list is cleared. stopTest does not
            // do this step.
            OscilloscopeLibrary.DataRecording.instance.RemoveList();
            #endregion
        }
        /// <summary>
        /// Public entry so other pages can end oscilloscope recording without reaching into the
        /// library themselves.
        /// </summary>
        public void StopRec()
        {
            OscilloscopeLibrary.DataRecording.instance.StopRec();
        }
        /// <summary>
        /// Every step button follows the same order: set step, lock buttons for that step, save the
        /// step number to the XML node "初测界面//步骤", then run Comply_Test with the button's caption.
        /// </summary>
        private void btn_step25_Click(object sender, RoutedEventArgs e)//初始化
        {
            step = 25;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step25.Content.ToString());
        }
        private void txt_MotionStat_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Stops the same six flagged threads as btn_stop_Click, but recording stops only when
        /// RecStat is "2" or "3". StopRec is called once for each running thread, so with three
        /// threads running it runs three times. This method does not touch the assist page or the
        /// recorder list.
        /// </summary>
        public void stopTest()
        {
            if (btnTag[0])
            {
                fileThread.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    OscilloscopeLibrary.DataRecording.instance.StopRec();
                }
                btnTag[0] = false;
            }
            if (btnTag[1])
            {
                fileThread2.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    OscilloscopeLibrary.DataRecording.instance.StopRec();
                }
                btnTag[1] = false;
            }
            if (btnTag[2])
            {
                fileThread3.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    OscilloscopeLibrary.DataRecording.instance.StopRec();
                }
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                fileThread4.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    OscilloscopeLibrary.DataRecording.instance.StopRec();
                }
                btnTag[3] = false;
            }
            if (btnTag[4])
            {
                fileThread5.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    OscilloscopeLibrary.DataRecording.instance.StopRec();
                }
                btnTag[4] = false;
            }
            if (btnTag[5])
            {
                fileThread6.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    OscilloscopeLibrary.DataRecording.instance.StopRec();
                }
                btnTag[5] = false;
            }
        }

        private void btn_step26_Click(object sender, RoutedEventArgs e)//使能
        {
            step = 26;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step26.Content.ToString());
        }

        /// <summary>
        /// Saves the mounting type as its index string. When nothing is selected, SelectedIndex is
        /// -1, so "-1" is written.
        /// </summary>
        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlWriter.writeNodeValue(xmlpath2, "出厂信息//安装类型", Type.SelectedIndex.ToString());
        }

        private void btn_step27_Click(object sender, RoutedEventArgs e)//去使能
        {
            step = 27;
            buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//步骤", step.ToString());
            Comply_Test(btn_step27.Content.ToString());
        }

        /// <summary>
        /// Acts only on Enter. An empty box is ignored, and any other text is parsed as Int32 and
        /// sent as torque-sensor parameter 7 on channel "A".
        /// </summary>
        private void Tbox_Parameter3_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (Tbox_Parameter3.Text == "")
                {

                }
                else
                {
                    try
                    {
                        // The handler already runs on the UI thread, so the UI freezes for half a
                        // second here. Invoke then runs the lambda at once, on that same thread.
                        Thread.Sleep(500);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Convert.ToInt32 throws on text such as "-" or "1-2" (format), or on
                            // "99999999999" (overflow). The catch below turns any such failure, or
                            // one from the service call, into a message box, and nothing is sent.
                            m_MotionGeneralServices.SetTorqueSensor7("A", Convert.ToInt32(Tbox_Parameter3.Text));
                        }));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message + "Error");
                    }
                }

            }
        }

        /// <summary>
        /// Shared input filter for the numeric boxes. It checks only the newly typed characters
        /// against an optional minus sign followed by digits. For example, "7" and "-" pass while
        /// "a" and "." are rejected. Because each keystroke is checked alone, a minus sign can also
        /// land mid-number, and such text is later rejected by Convert.ToInt32 in the Enter
        /// handlers.
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("^-?[0-9]*$");
            e.Handled = !re.IsMatch(e.Text);
        }

        /// <summary>
        /// Same pattern as Tbox_Parameter3_KeyDown: on Enter with non-empty text, it waits 500 ms,
        /// parses the text and calls SetCustomArray6 on channel "A", with any error shown in a
        /// message box.
        /// </summary>
        private void Tbox_CustomArray6_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (Tbox_CustomArray6.Text == "")
                {

                }
                else
                {
                    try
                    {
                        Thread.Sleep(500);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            m_MotionGeneralServices.SetCustomArray6("A", Convert.ToInt32(Tbox_CustomArray6.Text));
                        }));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message + "Error");
                    }
                }

            }
        }

        /// <summary>
        /// Same pattern for custom array 7: on Enter with non-empty text, it waits 500 ms, parses
        /// the text and sends it through SetCustomArray7 on channel "A".
        /// </summary>
        private void Tbox_CustomArray7_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (Tbox_CustomArray7.Text == "")
                {

                }
                else
                {
                    try
                    {
                        Thread.Sleep(500);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            m_MotionGeneralServices.SetCustomArray7("A", Convert.ToInt32(Tbox_CustomArray7.Text));
                        }));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message + "Error");
                    }
                }

            }
        }

        /// <summary>
        /// Each click flips IfCheckW. The new state is saved as "1" or "0" under "初测界面//警告锁" before
        /// the caption changes, so the file already matches by the time the modal message box
        /// appears.
        /// </summary>
        private void btnIfCheckW__Click(object sender, RoutedEventArgs e)
        {
            IfCheckW = !IfCheckW;
            string a = IfCheckW == true ? "1" : "0";
            XmlWriter.writeNodeValue(xmlpath2, "初测界面//警告锁", a.ToString());
            if (IfCheckW == true)
            {
                // The caption always shows the current state, "警告锁开" when on and "警告锁关" when off,
                // and a modal box confirms the change.
                btnIfCheckW_.Content = "警告锁开";
                System.Windows.MessageBox.Show("警告锁开启!", "提示");
            }
            else
            {
                btnIfCheckW_.Content = "警告锁关";
                System.Windows.MessageBox.Show("警告锁关闭!", "提示");
            }
        }
    }
}
