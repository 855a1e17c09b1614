/*
 * Shows a test window that works with the current LanleRia connection, shows four-channel
 * statistics through DataRecording, and stops up to six worker threads when it disconnects or
 * closes. Connect must run first: it builds the services and uploader, clears the statistic labels
 * on the DataRecording dispatcher and, only on the first connection, zeroes the shared Parameter
 * statistics. bind fills datalist, and InitCommandStringToControlPara2 indexes datalist, so bind
 * has to run before Getinfo. Disconnect and Window_Closing_1 share the btnTag flags with the six
 * fileThread fields and abort each thread whose flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Windows.Threading;
using OscilloscopeLibrary;
using LanleRia;
using PriveVel;
using BelviVo;
using VelraZo;
using Application = System.Windows.Application;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDrop = System.Windows.DragDrop;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using FileDialog = System.Windows.Forms.FileDialog;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Path = System.IO.Path;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;


namespace CyleZo
{
    /// <summary>
    /// PlanA.xaml 的交互逻辑
    /// </summary>
    public partial class PlanA : System.Windows.Window
    {
        /// <summary>
        /// Win32 call that sets the minimum and maximum working-set size of a process; passing -1
        /// for both sizes asks Windows to trim that process's working set as far as it can.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);
        string TxtPath = "";
        //控件参数模板//xml
        public string xmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Action_log_configuration_file.xml");
        /// <summary>
        /// These paths are resolved against the application's base directory once, when the window
        /// object is created, so every configuration file is looked for below the folder the
        /// executable runs from.
        /// </summary>
        public string xmlpath2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml");
        public string svPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\初测界面管理\\标准值.xml");//路径
        public string s_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\初测界面管理\\初测测试项_单读头.xml");
        public string m_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\初测界面管理\\初测测试项_双读头.xml");
        public string Torque_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\负载界面管理\\负载测试_带扭矩.xml");
        public string NoTorque_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\负载界面管理\\负载测试_不带扭矩.xml");
        /// <summary>
        /// Both InitCommandListPara2 and InitCommandStringToControlPara2 pass this file to
        /// XmlReader.ContrastXml before they walk Parameter.xmlDic2.
        /// </summary>
        public string Fixpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\EstimateType.xml");//路径
        /// <summary>
        /// The year, month and day folders come from DateTime.Now when the field initializer runs,
        /// so a window kept open past midnight still points at the folder of the day it was
        /// created; Path.Combine only builds the string and creates no folder.
        /// </summary>
        string reportPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "初测数据", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"));

        //list对ini
        public List<string> s_Client = new List<string>();
        public List<string> s_Axis = new List<string>();
        public List<string> s_Motor = new List<string>();
        public List<string> s_Model = new List<string>();
        public List<string> s_Ratio = new List<string>();
        public List<string> s_Multi = new List<string>();
        public List<string> s_Mount = new List<string>();
        public List<string> s_Name = new List<string>();
        public List<string> s_Type = new List<string>();
        public List<string> s_2ndMotor = new List<string>();
        public List<string> s_3ndMotor = new List<string>();
        public List<string> s_4ndMotor = new List<string>();
        public List<string> s_6ndMotor = new List<string>();
        public  List<string> model2CheckWarnInfo=new List<string> ();
        List<string> m_MessagesList;
        CommandListSender m_CommandListSender;
        private Thread fileThread;
        private Thread fileThread2;
        private Thread fileThread3;
        private Thread fileThread4;
        private Thread fileThread5;
        private Thread fileThread6;
        int btnLockNum = 0;
        /// <summary>
        /// Index 0 pairs with fileThread, index 1 with fileThread2, and so on up to index 5 with
        /// fileThread6; Disconnect and Window_Closing_1 abort only the threads whose flag is true
        /// and then clear that flag.
        /// </summary>
        bool[] btnTag = new bool[6];
        /// <summary>
        /// bind fills this with txt_1 to txt_8 in order, and InitCommandStringToControlPara2 hands
        /// the boxes out one per Parameter.xmlDic2 entry.
        /// </summary>
        List<Control> datalist = new List<Control>();
        bool tdStatus = false;//是否数据上传
        bool m_Thread = false;
        /// <summary>
        /// Connect sets this on its first full pass and Disconnect clears it; while it is true, a
        /// repeated Connect clears the labels but skips the one-time statistic reset.
        /// </summary>
        bool m_IsConnected;
        bool flag;
        bool Getpic;
        bool IsEnd;
        public bool m_startup = false;
        int lockNum1 = 0;
        int DTime;
        public event SimpleEvent ResetGraphEvent;
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        MotionGeneralServices m_MotionGeneralServices;
        public bool funTriger=false;


        public string m_ONOFF = "first";
        DispatcherTimer Save_Timer = new DispatcherTimer();
        DispatcherTimer _60RPMBreak_Timer = new DispatcherTimer();
        Dictionary<string, TextBox> ControlToReceiveSpeed;

        public int[] lockNum = new int[7];
        bool flagModelToCheck=false;

        /// <summary>
        /// Each of the three texts ends in "\r\n", so the texts placed one after another form
        /// separate lines.
        /// </summary>
        List<string> WarnInfoList = new List<string>() { "电机端单圈编码器位置计算错误 \r\n", "电机端单圈编码器IO报错警告 \r\n", "电机端单圈编码器位置计算错误警告 \r\n" };
        bool IfCheckW;//加入这个变量是为了屏蔽警告信息检查
        List<string> m_CommandsList;
        Dictionary<string, Control> m_CommandStringToControl;
        private DataControlsUploader m_DataControlsUploader;
        public static PlanA instance;
        /// <summary>
        /// These helpers are fetched from RetrieveData by field initializers, which run before the
        /// constructor body; Disconnect and Window_Closing_1 later close several of them.
        /// </summary>
        private WriteDeveiceInfo m_WriteDeveiceInfo = RetrieveData.OpenWrite();
        private ParametersView m_ParametersView = RetrieveData.OpenView();
        private AssistPage7 m_AssistPage7 = RetrieveData.GetAssistPage7();
        private AssistPage1 m_AssistPage1 = RetrieveData.GetAssistPage1();
        private AssistPage2 m_AssistPage2 = RetrieveData.GetAssistPage2();
        private Calibration m_Calibration = RetrieveData.GetCalibration();
        private AssistPage6 m_AssistPage6 = RetrieveData.GetAssistPage6();


        public PlanA()
        {
            InitializeComponent();
            m_IsConnected = false;
            instance = this;
            DataRecording.GraphParent = "GraphicViewer";

            Parameter.multiOsciOrder = true;
            ClearMemory();//多次测试 ，软件运行内存占用过大 ，检测到电脑自带软件存在卡顿；使用托管方法GC清理运行内存   ;         
            
        }
        public void CleanVList()
        {
            DataRecording.instance.RemoveList();
        }

        /// <summary>
        /// 清除内存
        /// </summary>
        public static void ClearMemory()
        {
            LoadTest.ClearMemory();
        }

        Hashtable hst1;
        Hashtable hst2;
        /// <summary>
        /// hst1 maps the keys "btn1" to "btn27" to btn_step1 to btn_step27, and hst2 maps "Image1"
        /// to "Image26" to arrow1 to arrow26. Each call builds both tables anew, so calling bind
        /// again does not run into Hashtable.Add's duplicate-key exception. The values come back as
        /// object and must be cast to the control type.
        /// </summary>
        private void bind()
        {
            hst1 = new Hashtable();
            hst1.Add("btn1", btn_step1);
            hst1.Add("btn2", btn_step2);
            hst1.Add("btn3", btn_step3);
            hst1.Add("btn4", btn_step4);
            hst1.Add("btn5", btn_step5);
            hst1.Add("btn6", btn_step6);
            hst1.Add("btn7", btn_step7);
            hst1.Add("btn8", btn_step8);
            hst1.Add("btn9", btn_step9);
            hst1.Add("btn10", btn_step10);
            hst1.Add("btn11", btn_step11);
            hst1.Add("btn12", btn_step12);
            hst1.Add("btn13", btn_step13);
            hst1.Add("btn14", btn_step14);
            hst1.Add("btn15", btn_step15);
            hst1.Add("btn16", btn_step16);
            hst1.Add("btn17", btn_step17);
            hst1.Add("btn18", btn_step18);
            hst1.Add("btn19", btn_step19);
            hst1.Add("btn20", btn_step20);
            hst1.Add("btn21", btn_step21);
            hst1.Add("btn22", btn_step22);
            hst1.Add("btn23", btn_step23);
            hst1.Add("btn24", btn_step24);
            hst1.Add("btn25", btn_step25);
            hst1.Add("btn26", btn_step26);
            hst1.Add("btn27", btn_step27);


            hst2 = new Hashtable();
            hst2.Add("Image1", arrow1);
            hst2.Add("Image2", arrow2);
            hst2.Add("Image3", arrow3);
            hst2.Add("Image4", arrow4);
            hst2.Add("Image5", arrow5);
            hst2.Add("Image6", arrow6);
            hst2.Add("Image7", arrow7);
            hst2.Add("Image8", arrow8);
            hst2.Add("Image9", arrow9);
            hst2.Add("Image10", arrow10);
            hst2.Add("Image11", arrow11);
            hst2.Add("Image12", arrow12);
            hst2.Add("Image13", arrow13);
            hst2.Add("Image14", arrow14);
            hst2.Add("Image15", arrow15);
            hst2.Add("Image16", arrow16);
            hst2.Add("Image17", arrow17);
            hst2.Add("Image18", arrow18);
            hst2.Add("Image19", arrow19);
            hst2.Add("Image20", arrow20);
            hst2.Add("Image21", arrow21);
            hst2.Add("Image22", arrow22);
            hst2.Add("Image23", arrow23);
            hst2.Add("Image24", arrow24);
            hst2.Add("Image25", arrow25);
            hst2.Add("Image26", arrow26);

            
            // Clearing first keeps exactly eight entries in txt_1 to txt_8 order on repeated
            // calls, which is the order InitCommandStringToControlPara2 relies on.
            datalist.Clear();
            datalist.Add(txt_1);
            datalist.Add(txt_2);
            datalist.Add(txt_3);
            datalist.Add(txt_4);
            datalist.Add(txt_5);
            datalist.Add(txt_6);
            datalist.Add(txt_7);
            datalist.Add(txt_8);
        }
    
        /// <summary>
        /// If showing the first message throws, the second exception is shown instead. The finally
        /// block sets Handled on both paths, which tells WPF the exception was dealt with so the
        /// application keeps running.
        /// </summary>
        private static void App_DispatcherUnhandledException(
    object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                HandleException(e.Exception);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Shows a modal MessageBox that puts the contact text before the exception message and
        /// blocks the calling thread until it is dismissed.
        /// </summary>
        private static void HandleException(Exception ex)
        {
            MessageBox.Show("出错了，请与开发人员联系：" + ex.Message);
        }

        /// <summary>
        /// Each call creates a fresh MotionGeneralServices and DataControlsUploader and subscribes
        /// the end and error handlers, even when the window is already connected.
        /// </summary>
        public void Connect()
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            // When the operation step is 14 or 15 and Parameter.running is still true, Testing is
            // set back to true, so a test that was under way when the connection dropped is
            // treated as still running.
            if (((Parameter.operationSetp == 14) || (Parameter.operationSetp == 15)))
            {
                if (Parameter.running==true)//判断电机不小心掉电  BUG-
                    {
                    Parameter.Testing = true;
                }
            }

            Parameter.LockOpenAgain = true;
            // If no handler exists at the current index, the method returns before DataRecording
            // connects, with LockOpenAgain already set to true.
            int currentIndex = LanleRia.FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            LanleRia.FenreRelCommHandler fenreRelConnHandler = LanleRia.FenreRelConnHandlerList.Instance.GetConnection(currentIndex);
            if (fenreRelConnHandler == null)
            {
                return;
            }
            // Invoke runs synchronously on the DataRecording dispatcher, so the connect and the
            // clearing of the sixteen labels (max, min, peak and average for four channels) finish
            // before the method goes on.
            DataRecording.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                DataRecording.Connect();

                cMax.Content = "";
                cMin.Content = "";
                cPeak.Content = "";
                cAvg.Content = "";
                cMax2.Content = "";
                cMin2.Content = "";
                cPeak2.Content = "";
                cAvg2.Content = "";
                cMax3.Content = "";
                cMin3.Content = "";
                cPeak3.Content = "";
                cAvg3.Content = "";
                cMax4.Content = "";
                cMin4.Content = "";
                cPeak4.Content = "";
                cAvg4.Content = "";

            }));
            if (m_IsConnected)//重新连接不来回创建线程
            {
                return;
            }
            // Only the first connection gets here: the statistics for four channels are zeroed, so
            // Parameter.cMax, cMin, cPeak and cAvg each need at least four elements.
            m_IsConnected = true;
            for (int i = 0; i < 4; i++)
            {
                Parameter.cMax[i] = 0;
                Parameter.cMin[i] = 0;
                Parameter.cPeak[i] = 0;
                Parameter.cAvg[i] = 0;
            }
            Parameter.tdStatus[0] = true;
            m_Thread = true;


        }
        /// <summary>
        /// The command list and the command-to-control map are built from the same XML first. The
        /// handlers are attached before StartUploadingData, so its end and error events have a
        /// receiver.
        /// </summary>
        private void Getinfo()
        {
            InitCommandListPara2(out m_CommandsList);
            InitCommandStringToControlPara2(out m_CommandStringToControl);
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");
        }
        /// <summary>
        /// The loop reads Parameter.xmlDic2 right after ContrastXml runs on Fixpath with
        /// "Parameter". It passes each key to RetrieveData.CommandsListVision together with the new
        /// list; with an empty dictionary the list stays empty.
        /// </summary>
        private void InitCommandListPara2(out List<String> commandsList)
        {
            commandsList = new List<String>();
            XmlReader.ContrastXml(Fixpath, "Parameter");
            foreach (KeyValuePair<string, string> kvp in Parameter.xmlDic2)
            {

                RetrieveData.CommandsListVision(kvp.Key,commandsList);
            }
        }
        /// <summary>
        /// Pairs the n-th key of Parameter.xmlDic2 with datalist[n]. After bind, datalist holds
        /// eight boxes, so a ninth entry makes datalist[8] throw ArgumentOutOfRangeException, and
        /// with datalist still empty the first entry throws.
        /// </summary>
        private void InitCommandStringToControlPara2(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            XmlReader.ContrastXml(Fixpath, "Parameter");
            int numb = 0;
            foreach (KeyValuePair<string, string> kvp in Parameter.xmlDic2)
            {
                RetrieveData.CommandsDictVision(kvp.Key,datalist[numb],commandStringToControl);
                numb++;
            }
            numb = 0;
        }
        public void Collect(int x1, int x2, int num)
        {
            DataRecording.instance.AddTestitem(x1, x2, num, 3, 1, 3, 0, 0);
        }

        public void Change(int x1, int x2)
        {
            DataRecording.instance.ChangeTime(x1, x2);
        }



        /// <summary>
        /// For each slot whose btnTag flag is set, the matching thread is aborted, and recording is
        /// stopped when RecStat is "2" or "3". The assist pages and DataRecording are closed inside
        /// a synchronous Invoke, so tdStatus[0] and m_Thread are lowered only after that work has
        /// finished. Clearing m_IsConnected makes the next Connect run its first-connection setup
        /// again.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            lockNum1 = 0;
            if (btnTag[0])
            {
                // The flag is cleared after the abort, so a second Disconnect does not abort the
                // same thread again.
                fileThread.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[0] = false;
            }
            if (btnTag[1])
            {
                fileThread2.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[1] = false;
            }
            if (btnTag[2])
            {
                fileThread3.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                fileThread4.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[3] = false;
            }
            if (btnTag[4])
            {
                fileThread5.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[4] = false;
            }
            if (btnTag[5])
            {
                fileThread6.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[5] = false;
            }
            IsEnd = false;
            Parameter.forceOrder[2] = false;
            tdStatus = false;
            m_IsConnected = false;

            DataRecording.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
             {
                 m_AssistPage1.Close();
                 m_AssistPage1.Disconnect();
                 m_AssistPage2.Close();
                 m_AssistPage2.Disconnect();
                 DataRecording.Disconnect();
                 //停止数据接收后才能关闭示波器界面
                 Parameter.LockOpenAgain = false;
             }));
            Parameter.tdStatus[0] = false;
            m_Thread = false;

        }

        public void ThisClose()
        {
            DataRecording.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                DataRecording.Close();
                //停止数据接收后才能关闭示波器界面
                Parameter.LockOpenAgain = false;
            }));

            Close();
        }



        //窗口移动
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left mouse button is down, and this handler runs on
            // left-button-down.
            this.DragMove();
        }
        //关闭窗口（释放资源关闭线程）
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();

            Parameter.open = "";

            DataRecording.Disconnect();
            Parameter.tdStatus[0] = false;
            m_Thread = false;

        }
        //窗口关闭事件（关闭应用程序、保存数据、关闭电机使能等）
        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            if (btnTag[0])
            {
                fileThread.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[0] = false;
            }
            if (btnTag[1])
            {
                fileThread2.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[1] = false;
            }
            if (btnTag[2])
            {
                fileThread3.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                fileThread4.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[3] = false;
            }
            if (btnTag[4])
            {
                fileThread5.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[4] = false;
            }
            if (btnTag[5])
            {
                fileThread6.Abort();
                if (RecStat == "2" || RecStat == "3")
                {
                    DataRecording.instance.StopRec();
                }
                btnTag[5] = false;
            }
            flag = false;
            Parameter.forceOrder[2] = false;
            lockNum1 = 0;
            IsEnd = false;
            if (Parameter.Testing == true)
            {
                Parameter.Unusual_close = true;
            }
            tdStatus = false;//是否数据上传
            m_startup = true;
            m_ONOFF = "Close";
            closedStatus = true;
            picSaveStatus[5]=false;
            Parameter.tdStatus[0] = false;
            m_Thread = false;
            Parameter.m_windowStatus[0] = true;
            Parameter.LockOpenAgain = false;
            Parameter.multiOsciOrder = false;
            Parameter.open = "";
            
            m_AssistPage6.Close();
            m_AssistPage7.Close();
            DataRecording.Disconnect();
            m_WriteDeveiceInfo.Close();
            RetrieveData.ClosePlanA();
        }



        /// <summary>
        /// Each call builds a new map, so lookups by the exact keys "Speed", "Accel" and "Decel"
        /// find TBox_Speed, TBox_Acc and TBox_Dec, and the indexer throws KeyNotFoundException for
        /// any other key.
        /// </summary>
        private void InitDictionary()
        {
            ControlToReceiveSpeed = new Dictionary<string, TextBox>();
            ControlToReceiveSpeed.Clear();
            ControlToReceiveSpeed.Add("Speed", TBox_Speed);
            ControlToReceiveSpeed.Add("Accel", TBox_Acc);
            ControlToReceiveSpeed.Add("Decel", TBox_Dec);
        }
    }
}
