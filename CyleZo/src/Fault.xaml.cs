/*
 * A fault-diagnosis window. On load it uploads two custom array values into txt_1 and txt_2 and
 * builds a serial-number string from them in sNobox, which is copied into the shared
 * Parameter.eRobSNo. The bus position button opens the oscilloscope window and starts a worker
 * thread. That thread waits for the oscilloscope page, stops a running recording, sets up four
 * view channels and a test item, and, once the test flag reports done, saves a screenshot and a
 * recording under the diagnosis folder. Coordination with the oscilloscope and the recorder goes
 * through shared Parameter flags polled every 10 ms.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Threading;
using Microsoft.Win32;
using System.Security.Cryptography;
using Newtonsoft.Json;
using OscilloscopeLibrary;
using PriveVel;
using System.Windows.Threading;
using LanleRia;
using BelviVo;

namespace CyleZo
{
    /// <summary>
    /// Fault.xaml 的交互逻辑
    /// </summary>
    public partial class Fault : Window
    {
        /// <summary>
        /// Starts as "first" and becomes "Close" when the window is closed through the close image
        /// or the Closing event.
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// A new worker is created on each button press; a later press starts another thread
        /// without waiting for the previous one.
        /// </summary>
        private Thread fileThread;
        private String Recstat = "";
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Taken from RetrieveData.Openosci when this window object is created; OpenOsci replaces
        /// it with a new instance when its state is "first" or "Close".
        /// </summary>
        private Oscilloscope m_Oscilloscope = RetrieveData.Openosci();

        public Fault()
        {
            this.InitializeComponent();
        }

        //***************************Drag Window to move***************************
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
            m_ONOFF = "Close";
            RetrieveData.FaultEnd();
        }
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Clears stepsonlhq before opening the oscilloscope. The test runs on its own thread so
        /// the UI thread stays free while autoTest polls.
        /// </summary>
        private void BTN_Bus_position_control_Click(object sender, RoutedEventArgs e)
        {
            LanleRia.Parameter.stepsonlhq = false;
            OpenOsci();
            fileThread = new Thread(autoTest);
            fileThread.Start();
        }
        /// <summary>
        /// Polls every 10 ms until the oscilloscope page reports open, keeping the last recording
        /// status it saw; while the page stays closed the thread keeps polling. A status of "2" or
        /// "3" stops the recorder before the channels are reconfigured. After adding the test item
        /// and pausing 2 s, it polls until Osci_data[3] turns true. It then waits another 2 s,
        /// saves, clears the flag and leaves. If Oscipage turns false first, the loop ends without
        /// saving.
        /// </summary>
        void autoTest()
        {
            do
            {
                Thread.Sleep(10);
                Recstat = LanleRia.Parameter.m_RecStatString;

            } while (LanleRia.Parameter.Oscipage == false);
            if (Recstat == "2" || Recstat == "3")
            {
                DataRecording.instance.StopRec();
            }
            LanleRia.Parameter.multichannel = true;
            LanleRia.Parameter.ViewNum[0] = 1;//总线位置
            LanleRia.Parameter.ViewNum[1] = 0;//none
            LanleRia.Parameter.ViewNum[2] = 11;//电机位置
            LanleRia.Parameter.ViewNum[3] = 21;//输出位置
            DataRecording.instance.AddTestitem(0, 1, 4, 4, 1, 5, 0, 3);
            Thread.Sleep(2000);
            do
            {
                Thread.Sleep(10);
                if (LanleRia.Parameter.Osci_data[3])
                {
                    Thread.Sleep(2000);
                    string SNo = LanleRia.Parameter.eRobSNo;

                    // An empty, single-space or "0" serial is replaced by a fixed default, both
                    // locally and in the shared parameter, so this screenshot and later runs use
                    // that name.
                    if (SNo == "" || SNo == " " || SNo == "0")
                    {

                        SNo = "eRob";
                        LanleRia.Parameter.eRobSNo = "eRob";
                    }
                    LanleRia.Parameter.Dirpath = "Fault_diagnosis\\";
                    Oscilloscope.instance.screenshot2(SNo, "总线位置控制故障诊断");
                    DataRecording.instance.Save("总线位置控制故障诊断");
                    // Clearing the flag makes the next run wait for a fresh completion signal.
                    LanleRia.Parameter.Osci_data[3] = false;
                    break;

                }

            } while (LanleRia.Parameter.Oscipage == true);
        }
        /// <summary>
        /// Does nothing unless Parameter.OpenPage is true. The body runs synchronously on this
        /// window's dispatcher, so it is safe to call from the worker side. A closed or never-shown
        /// oscilloscope is replaced by a new instance: m_startup is set before Show, and Connect is
        /// called after Show. An open one is hidden and shown again. LockOpenAgain is set in every
        /// case.
        /// </summary>
        public void OpenOsci()
        {
            if (LanleRia.Parameter.OpenPage == true)
            {
                Dispatcher.Invoke(new Action(
                delegate()
                {
                    LanleRia.Parameter.LockOpenAgain = true;
                    if (m_Oscilloscope.m_ONOFF == "Close")
                    {
                        m_Oscilloscope = new Oscilloscope();
                        m_Oscilloscope.m_startup = true;
                        m_Oscilloscope.Show();
                        m_Oscilloscope.Connect();
                    }
                    else if (m_Oscilloscope.m_ONOFF == "first")
                    {
                        m_Oscilloscope = new Oscilloscope();
                        m_Oscilloscope.m_startup = true;
                        m_Oscilloscope.Show();
                        m_Oscilloscope.Connect();
                    }
                    else
                    {
                        m_Oscilloscope.Hide();
                        m_Oscilloscope.Show();
                    }
                }
                ), new object[] { });
            }

        }

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.FaultEnd();
        }

        /// <summary>
        /// Keeps the window disabled and starts uploading CustomArray[1] and [2] into txt_1 and
        /// txt_2 on axis "A". A background thread then checks the boxes on the UI thread every 200
        /// ms. The first time both hold something other than empty text or a single space, it
        /// enables the window, writes the serial to sNobox and clears tdStatus. Because it is a
        /// background thread, it does not keep the process alive.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;
            InitCommandListPara(out m_CommandsList);
            InitCommandStringToControlPara(out m_CommandStringToControl);
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");

            // Captured by the lambda and changed only inside the synchronous Invoke, so the loop
            // ends at the first check after the call that built the serial.
            bool tdStatus = true;
            Thread thread = new Thread(() =>
            {
                while (tdStatus)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {

                        if (txt_1.Text != "" && txt_1.Text != " " && txt_2.Text != "" && txt_2.Text != " ")
                        {
                            string eRobSNoTwo = "";
                            string eRobSNoThree = "";
                            string eRobSNoFor = "";
                            IsEnabled = true;
                            // txt_2 is read as a decimal integer and formatted as at least five
                            // uppercase hex digits. The first digit picks a three-character code
                            // and the third digit chooses the format. Example: 69632 gives
                            // "11000", so the first digit "1" gives "070" and the third digit "0"
                            // selects the plain form. Values above 0xFFFFF produce more digits,
                            // which shifts which digits are read.
                            string hex = Convert.ToInt32(txt_2.Text).ToString("X5");

                            // Plain form: the code followed by txt_1 left-padded with zeros to
                            // eight characters, so "123" gives "07000000123". A first digit
                            // outside 1 to 8 leaves the code empty.
                            if (hex.Substring(2, 1) == "0")
                            {
                                switch (hex.Substring(0, 1))
                                {
                                    case "1":
                                        eRobSNoTwo = "070";
                                        break;
                                    case "2":
                                        eRobSNoTwo = "080";
                                        break;
                                    case "3":
                                        eRobSNoTwo = "090";
                                        break;
                                    case "4":
                                        eRobSNoTwo = "110";
                                        break;
                                    case "5":
                                        eRobSNoTwo = "142";
                                        break;
                                    case "6":
                                        eRobSNoTwo = "170";
                                        break;
                                    case "7":
                                        eRobSNoTwo = "070";
                                        break;
                                    case "8":
                                        eRobSNoTwo = "070";
                                        break;
                                    default:
                                        break;
                                }
                                eRobSNoThree = txt_1.Text;
                                while (eRobSNoThree.Length < 8)
                                {
                                    eRobSNoThree = "0" + eRobSNoThree;
                                }
                                // An all-zero number is dropped, so txt_1 "0" yields just the
                                // code.
                                if (Convert.ToInt32(eRobSNoThree) == 0)
                                {
                                    eRobSNoThree = "";
                                }
                                sNobox.Text = eRobSNoTwo + eRobSNoThree;
                            }
                            else
                            {
                                // Prefixed form: the fixed prefix, the code, a letter from the
                                // third digit ("1" gives I, "2" gives T, anything else nothing),
                                // the literal 1A, then the zero-padded txt_1. Example: 135424
                                // gives "21100", so the code is "080" with the letter I, and txt_1
                                // "45" ends the string as "00000045".
                                switch (hex.Substring(0, 1))
                                {
                                    case "1":
                                        eRobSNoTwo = "070";
                                        break;
                                    case "2":
                                        eRobSNoTwo = "080";
                                        break;
                                    case "3":
                                        eRobSNoTwo = "090";
                                        break;
                                    case "4":
                                        eRobSNoTwo = "110";
                                        break;
                                    case "5":
                                        eRobSNoTwo = "142";
                                        break;
                                    case "6":
                                        eRobSNoTwo = "170";
                                        break;
                                    case "7":
                                        eRobSNoTwo = "070";
                                        break;
                                    case "8":
                                        eRobSNoTwo = "070";
                                        break;
                                    default:
                                        break;
                                }
                                switch (hex.Substring(2, 1))
                                {
                                    case "1":
                                        eRobSNoThree = "I";
                                        break;
                                    case "2":
                                        eRobSNoThree = "T";
                                        break;
                                    default:
                                        break;
                                }
                                eRobSNoFor = txt_1.Text;
                                // Padding only lengthens short text; a txt_1 longer than eight
                                // characters is used unchanged.
                                while (eRobSNoFor.Length < 8)
                                {
                                    eRobSNoFor = "0" + eRobSNoFor;
                                }
                                sNobox.Text = "eRob" + eRobSNoTwo + eRobSNoThree + "1A" + eRobSNoFor;
                            }
                            tdStatus = false;
                        }
                    }
                   
                    ));
                    System.Threading.Thread.Sleep(200);
                }
            });
            thread.IsBackground = true;
            thread.Start();

        }
        /// <summary>
        /// Builds a new list each time, with CustomArray[1] before CustomArray[2].
        /// </summary>
        private void InitCommandListPara(out List<String> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("CustomArray[1]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[2]", commandsList);
        }

        /// <summary>
        /// Maps CustomArray[1] to txt_1 and CustomArray[2] to txt_2, the two boxes the load thread
        /// watches.
        /// </summary>
        private void InitCommandStringToControlPara(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("CustomArray[1]", this.txt_1, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[2]", this.txt_2, commandStringToControl);
        }

        /// <summary>
        /// Every edit to sNobox, including the one made by the load thread, is copied to
        /// Parameter.eRobSNo, which autoTest uses for the screenshot name.
        /// </summary>
        private void sNobox_TextChanged(object sender, TextChangedEventArgs e)
        {
            LanleRia.Parameter.eRobSNo = sNobox.Text;
        }
    }
}
