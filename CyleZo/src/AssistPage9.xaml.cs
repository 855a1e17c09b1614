/*
 * Provides a small window with two buttons that each toggle a setting on axis "A" through
 * MotionGeneralServices. Each button sends 1 or 0 depending on a per-window bool, which flips
 * after each send. On load, the second button is enabled or disabled from one character of a
 * shared parameter string. Closing the window clears a shared flag.
 */
using LanleRia;
using VelraZo;
using PriveVel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CyleZo
{
    /// <summary>
    /// AssistPage9.xaml 的交互逻辑
    /// </summary>
    public partial class AssistPage9 : Window
    {
        public string m_ONOFF = "first"; //辅助界面
        private CommandListSender m_CommandListSender;
        private List<string> m_MessagesList;
        private MotionGeneralServices m_MotionGeneralServices;
        public AssistPage9()
        {
            InitializeComponent();
            m_MotionGeneralServices = new MotionGeneralServices();
        }
        /// <summary>
        /// Runs whenever the window closes, whichever toggles were used, and resets the shared
        /// Parameter.newflag4 to false.
        /// </summary>
        private void Window_Closing_1(object sender, EventArgs e)
        {
            Parameter.newflag4 = false; //关闭电机回零
        }

        /// <summary>
        /// When customarray6 is false the handler sends 1 for axis A and sets the flag to true;
        /// otherwise it sends 0 and sets it to false. The flag starts false in every new window and
        /// is never read back from the device, so the first click always sends 1. The flag flips
        /// only after the call and the message box return, so an exception leaves it unchanged and
        /// the next click sends the same value again.
        /// </summary>
        private void Button_Click_Customarray6(object sender, RoutedEventArgs e) //硬件ECN(20180402)
        {
            try
            {
                if(!customarray6)
                {
                    // The click handler already runs on the UI thread, so Dispatcher.Invoke runs
                    // this call inline and synchronously.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_MotionGeneralServices.SetCustomArray6("A", 1);
                    }));
                    MessageBox.Show("硬件ECN：识别已变更，请确认是否变更！");
                    customarray6 = true;
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_MotionGeneralServices.SetCustomArray6("A", 0);
                    }));
                    MessageBox.Show("硬件ECN：识别已变更，请确认是否变更！");
                    customarray6 = false;
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "Error");
            }        
        }

        /// <summary>
        /// Toggle state for the first button; true means 1 was the last value sent.
        /// </summary>
        private bool customarray6 = false;
        /// <summary>
        /// Follows the same toggle pattern as the first button, but calls SetCustomArray7 and uses
        /// its own flag, customarray7.
        /// </summary>
        private void Button_Click_Customarray7(object sender, RoutedEventArgs e) //带IO的CANopen (20181215)
        {
            try
            {
                if(!customarray7)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_MotionGeneralServices.SetCustomArray7("A", 1);
                    }));
                    MessageBox.Show("带IO的CANopen硬件版本：识别已变更，请确认是否变更！");
                    customarray7 = true;
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_MotionGeneralServices.SetCustomArray7("A", 0);
                    }));
                    MessageBox.Show("带IO的CANopen硬件版本：识别已变更，请确认是否变更！");
                    customarray7 = false;
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "Error");
            }
        }

        /// <summary>
        /// Toggle state for the second button; true means 1 was the last value sent.
        /// </summary>
        private bool customarray7 = false;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Entry 15 of Parameter.drPageList must have at least nine characters, or Substring
            // throws. A ninth character of "0" disables the second toggle and any other character
            // enables it; for example, a ninth character of "1" enables it.
            string curveDrawingPanel = Parameter.drPageList[15].Substring(8,1);
            if (curveDrawingPanel == "0")
            {
                btn_Customarray7.IsEnabled = false;
            }
            else
            {
                btn_Customarray7.IsEnabled = true;
            }
        }
    }
}
