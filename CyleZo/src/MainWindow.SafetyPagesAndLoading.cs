/*
 * Opens the main window's tool pages, saves parameters to the device, switches the motor off, and
 * runs the loading sequence that builds the connection list and opens the CAN channel. Each page
 * button follows the same pattern on the page's m_ONOFF text: "Close" builds a new page, "first"
 * shows and connects the existing one, and any other value re-displays it. Saving fills
 * m_CommandsList and m_CommandStringToControl, then starts an upload that disables the window.
 * UploadEndedEventHandler or ErrorEventHandler enables it again. Window_Loaded_1 must run before
 * saving, because it gives Save_Timer its interval and Tick handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Windows.Resources;
using System.Resources;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using NPOI.SS.UserModel;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.Util;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util;
using LanleRia;
using PriveVel;
using BelviVo;
using VelraZo;
using System.Xml;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace CyleZo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// 点击连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_key_Click(object sender, RoutedEventArgs e)
        {
            // "Close" means no live page exists, so a new one is created, connected and bound to
            // axis "A"; the order Show, Connect, Axis matches every other page handler here.
            if (m_Terminal.m_ONOFF == "Close")
            {
                m_Terminal = new TerminalControl();
                m_Terminal.Show();
                m_Terminal.Connect();
                m_Terminal.Axis = "A";
            }
            else if (m_Terminal.m_ONOFF == "first")
            {
                // "first" reuses the instance already held in m_Terminal, so no new window is
                // built, but it is still connected and bound to axis "A" like a fresh one.
                m_Terminal.Show();
                m_Terminal.Connect();
                m_Terminal.Axis = "A";
            }
            else
            {
                // Any other m_ONOFF value counts as an open, connected page: it is only hidden and
                // shown again, with no reconnect and no axis change.
                m_Terminal.Hide();
                m_Terminal.Show();
            }
        }

        /// <summary>
        /// 点击进入安全功率标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SafePowe_Click(object sender, RoutedEventArgs e)
        {
            if (m_SafePower.m_ONOFF == "Close")
            {
                // The page comes from RetrieveData rather than a constructor, so RetrieveData
                // decides whether the returned window is new.
                m_SafePower = RetrieveData.GetSafePower();
                m_SafePower.Show();
                m_SafePower.Connect();
                m_SafePower.Axis = "A";
            }
            else if (m_SafePower.m_ONOFF == "first")
            {
                m_SafePower.Show();
                m_SafePower.Connect();
                m_SafePower.Axis = "A";
            }
            else
            {
                m_SafePower.Hide();
                m_SafePower.Show();
            }
        }

        /// <summary>
        /// 点击进入安全位置标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Pos_Click(object sender, RoutedEventArgs e)
        {
            // Same three-state pattern as the safe-power page, with the page supplied by
            // RetrieveData.GetSafetyPos.
            if (m_SafePos.m_ONOFF == "Close")
            {
                m_SafePos = RetrieveData.GetSafetyPos();
                m_SafePos.Show();
                m_SafePos.Connect();
                m_SafePos.Axis = "A";
            }
            else if (m_SafePos.m_ONOFF == "first")
            {
                m_SafePos.Show();
                m_SafePos.Connect();
                m_SafePos.Axis = "A";
            }
            else
            {
                m_SafePos.Hide();
                m_SafePos.Show();
            }
        }

        /// <summary>
        /// 点击进入安全速标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SafeSpd_Click(object sender, RoutedEventArgs e)
        {
            if (m_SafeSpd.m_ONOFF == "Close")
            {
                // The new safe-speed page comes from RetrieveData; the "first" branch below reuses
                // the current instance without asking RetrieveData again.
                m_SafeSpd = RetrieveData.GetSafeSpeed();
                m_SafeSpd.Show();
                m_SafeSpd.Connect();
                m_SafeSpd.Axis = "A";
            }
            else if (m_SafeSpd.m_ONOFF == "first")
            {
                m_SafeSpd.Show();
                m_SafeSpd.Connect();
                m_SafeSpd.Axis = "A";
            }
            else
            {
                m_SafeSpd.Hide();
                m_SafeSpd.Show();
            }
        }

        /// <summary>
        /// 点击进入堵转设置页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Stall_Click(object sender, RoutedEventArgs e)
        {
            if (m_Stall.m_ONOFF == "Close")
            {
                // Both the "Close" and "first" branches connect one instance and close it at once,
                // then build and connect a second. Only the second instance stays in m_Stall, so
                // any change to this sequence must keep that final reassignment.
                m_Stall = new Stall();
                m_Stall.Show();
                m_Stall.Connect();
                m_Stall.Axis = "A";
                m_Stall.Close();  // 关闭之前打开的，解决多轴的时候画面重新加载
                m_Stall = new Stall();
                m_Stall.Show();
                m_Stall.Connect();
                m_Stall.Axis = "A";
            }
            else if (m_Stall.m_ONOFF == "first")
            {
                m_Stall.Show();
                m_Stall.Connect();
                m_Stall.Axis = "A";
                m_Stall.Close();
                m_Stall = new Stall();
                m_Stall.Show();
                m_Stall.Connect();
                m_Stall.Axis = "A";
            }
            else
            {
                m_Stall.Hide();
                m_Stall.Show();
            }
        }

        /// <summary>
        /// 点击进入运行状态的页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFenreRelorStatus_Click(object sender, RoutedEventArgs e)
        {
            if (RetrieveData.m_Status.m_ONOFF == "Close")
            {
                // The status page lives in the shared RetrieveData.m_Status field, not in a field
                // of this window, so other code that reads RetrieveData.m_Status sees the replaced
                // instance.
                RetrieveData.m_Status = new Status();
                RetrieveData.m_Status.Show();
                RetrieveData.m_Status.Connect();
                RetrieveData.m_Status.Axis = "A";
            }
            else 
            {
                // For the "P" version the controls are moved only once per Status instance.
                // isAdjustForVersionP blocks a second shift on later clicks, and a new Status from
                // the branch above starts over.
                if (LanleRia.Parameter.Versions == "P" && !RetrieveData.m_Status.isAdjustForVersionP)
                {
                    RetrieveData.m_Status.AdjustControlsPosition(true);
                    RetrieveData.m_Status.isAdjustForVersionP = true;
                }
                RetrieveData.m_Status.Hide();
                RetrieveData.m_Status.Show();
            }
        }

        /// <summary>
        /// 保存功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // When saving is turned off, the click does nothing: no upload starts and the window
            // stays enabled.
            if (!Parameter.IsEnableToSave)
            {
                return;
            }
            Parameter.Instance.m_IsSave = false;

            // The command list and control map must exist before StartUploadingData, which passes
            // both to the uploader. Each holds the single "Save" entry.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            // Subscribing before the upload starts makes sure its end or its failure reaches a
            // handler that enables the window again.
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            this.IsEnabled = false;

            // A new services object is created on every save, so handlers are attached to the new
            // instance each time rather than piling up on one shared object.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_IsConnected = false;
            // The upload runs before the dialog appears. StartUploadingData also disables the
            // window through the dispatcher, in addition to the direct assignment above.
            StartUploadingData();


            // comboboxStyle picks the language: true gives English text, false gives Chinese.
            TipDialogInSave = new CustomDialog()
            {
                TitleText = Parameter.comboboxStyle ? "Tips" : "提示",
                ContentText = Parameter.comboboxStyle ? "Saving. Do not power off!" : "正在保存中，请勿断电!"
            };
            TipDialogInSave.Show();
            TipDialogInSave.setBtnOKEnabled();
            Pbar_Save.Visibility = System.Windows.Visibility.Visible;
            // Save_Timer ticks every 25 ms into SaveTimer_Start. The interval and the Tick handler
            // are set only in Window_Loaded_1, so this relies on loading having run to that point.
            Save_Timer.Start();
        }

        /// <summary>
        /// 关电
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_MoforOff_Click(object sender, RoutedEventArgs e)
        {
            // The motor is switched off on axis "A" only, through a fresh services object whose
            // end and error events use the same handlers as saving.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.MotorOff("A");
            // These three flags are set after MotorOff is issued, so a running load-test loop that
            // checks them stops after the motor-off command has already been sent.
            Parameter.loadTestingStop = true;
            Parameter.m_LoadingTestType = false;
            Parameter.Check_Load_Testing_Threading = "off";
            // 每次断电终止测试
            try
            {
                // Each test is stopped inside its own try, so an exception from one, such as an
                // instance that was never created, does not skip stopping the other.
                PlanA.instance.stopTest();
       
            }
            catch { }
            try
            {
                AssistPage6.instance.stoptest();
            }
            catch { }
        }

        /// <summary>
        /// 点击参数设定页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_keyparameter_Click(object sender, RoutedEventArgs e)
        {
            // The firmware choice is stored before the page opens, so a parameter page built below
            // already sees the current selection.
            Parameter.Firmware = Select_Firmware.SelectedIndex;  // 保存选择的固件版本
            if (m_Parameters.m_ONOFF == "Close")
            {
                m_Parameters = RetrieveData.GetParameters();
                m_Parameters.Show();
                m_Parameters.Connect();
            }
            else if (m_Parameters.m_ONOFF == "first")
            {
                // Unlike the other pages, "first" does not reuse the instance: RetrieveData closes
                // it and hands out a new one, which is then connected.
                RetrieveData.ParametersClose();
                m_Parameters = RetrieveData.GetParameters();
                m_Parameters.Show();
                m_Parameters.Connect();
            }
            else
            {
                m_Parameters.Hide();
                m_Parameters.Show();
            }
        }

        #region 点击品质测试按钮触发事件

        /// <summary>
        /// 点击品质测试按钮触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_qualityTesting_Click(object sender, RoutedEventArgs e)
        {
            // Same three-state pattern as the other pages, with the page supplied by
            // RetrieveData.GetQualityTesting and bound to axis "A".
            if (m_QualityTesting.m_ONOFF == "Close")
            {
                m_QualityTesting = RetrieveData.GetQualityTesting();
                m_QualityTesting.Show();
                m_QualityTesting.Connect();
                m_QualityTesting.Axis = "A";
            }
            else if (m_QualityTesting.m_ONOFF == "first")
            {
                m_QualityTesting.Show();
                m_QualityTesting.Connect();
                m_QualityTesting.Axis = "A";
            }
            else
            {
                m_QualityTesting.Hide();
                m_QualityTesting.Show();
            }
        }

        #endregion


        /// <summary>
        /// 点击授权功能页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ParameterSet_Click(object sender, RoutedEventArgs e)
        {
            // The authorization page is only shown: it is never connected and never given an axis,
            // in any of the three states.
            if (m_ParameterSet.m_ONOFF == "Close")
            {
                m_ParameterSet = RetrieveData.GetParameterSet();
                m_ParameterSet.Show();
            }
            else if (m_ParameterSet.m_ONOFF == "first")
            {
                m_ParameterSet.Show();
            }
            else
            {
                m_ParameterSet.Hide();
                m_ParameterSet.Show();
            }
        }

        /// <summary>
        /// 清空按键面板上的列表中的轴配置
        /// </summary>
        private void btnClearListbox_Click()
        {
            // Both lists are emptied together so that the display strings and the connection data
            // stay in step, and SaveList then writes the empty list.
            Parameter.Instance.m_listComunicationInfoShow.Clear();
            Parameter.Instance.m_listFenreRelConnectionData.Clear();
            SaveList();
        }

        /// <summary>
        /// 保存连接列表的信息
        /// </summary>
        private void SaveList()
        {
            // The handler list is cleared first so that adding every item from
            // m_listFenreRelConnectionData leaves no duplicates before the list is written out.
            FenreRelConnHandlerList.Instance.Clear();
            foreach (FenreRelConnectionData item in Parameter.Instance.m_listFenreRelConnectionData)
            {
                FenreRelConnHandlerList.Instance.AddConnection(item);
            }
            FenreRelConnHandlerList.Instance.SaveList();
        }

        /// <summary>
        /// 定时结束后清除状态标志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WaitCommand_9899(object sender, System.Timers.ElapsedEventArgs e)
        {

                // Runs once, 2000 ms after Window_Loaded_1 sets sfStatus3 to true. It is called
                // from a System.Timers.Timer, so it runs on a thread-pool thread and must not
                // touch controls directly.
                Parameter.sfStatus3 = false;

        }

        /// <summary>
        /// Loading runs in a fixed order: fill the CAN ID table, read hardware info, apply the
        /// language and version layout, load commands, rebuild the connection list, pick the first
        /// connection, then open the CAN channel. A missing driver DLL returns early, and any other
        /// exception ends the remaining steps silently.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Adds keys 1 through 64, each with the value 0. If an Add throws, the catch stops
                // the fill at that point and loading goes on.
                for (int i = 1; i <= 64; i++)
                {
                    Parameter.CANIDs.Add(i, 0);
                }
            }
            catch
            { }

            //读取硬件信息xml文档
            try
            {
                XmlDocument doc = new XmlDocument();
                // For each child of the root "ZeroPoint" element, the text of its first two
                // children is joined with a dot; for example "3" and "12" give "3.12". A missing
                // file or node shows the exception message, and loading continues.
                doc.Load(this._path);
                foreach (XmlNode zeroPoint in doc.SelectNodes("ZeroPoint"))
                {
                    foreach (XmlNode keyValue in zeroPoint.ChildNodes)
                    {
                        XmlNodeList Value = keyValue.ChildNodes;
                        String hardwareinfo = Value[0].InnerText + "." + Value[1].InnerText;
                        Parameter.HardwareInfo.Add(hardwareinfo);
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }

            try
            {
                Check_language();
                if (Parameter.comboboxStyle == true)
                    Select_Language.ToolTip = "切换语言后需重启上位机";
                else if (Parameter.comboboxStyle == false)
                    Select_Language.ToolTip = "Restart the software after switching languages";

                // Only indexes 0 and 1 are mapped. Any other selection leaves Parameter.Inder and
                // Parameter.language unchanged.
                if (Select_Language.SelectedIndex == 0)    // 中文
                {
                    Parameter.Inder = 0;
                    Parameter.language = "zh";
                }
                else if (Select_Language.SelectedIndex == 1)    // 英文
                {
                    Parameter.Inder = 1;
                    Parameter.language = "en";
                }
                // The version is the last character of the window title. A title of exactly six
                // characters is then forced to "P" below, whatever its last character is.
                Parameter.Versions = Title.Substring(Title.Length - 1);

                if (Title.Length == 6)  // The Main window is the P version
                {
                    btn_reast.Visibility = Visibility.Visible;
                    lab_modVersion.Visibility = Visibility.Hidden;
                    txt_modVersion.Visibility = Visibility.Hidden;
                    btn_fix.Visibility = Visibility.Visible;
                    btn_fi.Visibility = Visibility.Hidden;
                    Parameter.Versions = "P";
                    btn_Fault_dia.SetValue(Canvas.LeftProperty, Convert.ToDouble("195"));
                    btn_Fault_dia.SetValue(Canvas.TopProperty, Convert.ToDouble("560"));
                }
                // The layout blocks below test the title's last character again rather than
                // Parameter.Versions, so a six-character title ending in "Q" gets both the P
                // changes above and the Q layout.
                if (Title.Substring(Title.Length - 1) == "Q") // The Main window is the Q version
                {
                    TestItem.Content = "初测";
                    btn_planA.Visibility = Visibility.Visible;
                    btn_fix.SetValue(Canvas.LeftProperty, Convert.ToDouble("98"));
                    btn_fix.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_Test2.Visibility = Visibility.Visible;
                    btn_Test2.SetValue(Canvas.LeftProperty, Convert.ToDouble("196"));
                    btn_Test2.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_Save.SetValue(Canvas.LeftProperty, Convert.ToDouble("195"));
                    btn_Save.SetValue(Canvas.TopProperty, Convert.ToDouble("459"));
                }
                if (Title.Substring(Title.Length - 1) == "C") // The Main window is the C version
                {
                    // C builds keep Save disabled here, and InitionalControl keeps it disabled
                    // whenever it enables the other buttons.
                    btn_Save.IsEnabled = false;  // C版本无EEP，不可保存参数
                    btn_quality.Visibility = Visibility.Visible;
                    btn_fix.SetValue(Canvas.LeftProperty, Convert.ToDouble("98"));
                    btn_fix.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_fi.SetValue(Canvas.LeftProperty, Convert.ToDouble("196"));
                    btn_fi.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_Save.SetValue(Canvas.LeftProperty, Convert.ToDouble("195"));
                    btn_Save.SetValue(Canvas.TopProperty, Convert.ToDouble("459"));
                }
                if (Title.Substring(Title.Length - 1) == "L") // The Main window is the L version
                {
                    TestItem.Content = "负载测试";
                    btn_planA.Visibility = Visibility.Visible;
                    btn_fi.SetValue(Canvas.LeftProperty, Convert.ToDouble("292"));
                    btn_fi.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_fix.SetValue(Canvas.LeftProperty, Convert.ToDouble("98"));
                    btn_fix.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_Test2.Visibility = Visibility.Visible;
                    btn_Test2.SetValue(Canvas.LeftProperty, Convert.ToDouble("196"));
                    btn_Test2.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_Save.SetValue(Canvas.LeftProperty, Convert.ToDouble("195"));
                    btn_Save.SetValue(Canvas.TopProperty, Convert.ToDouble("459"));
                }
                if (Title.Substring(Title.Length - 1) == "I") // The Main window is the I version
                {
                    btn_pcba.Visibility = Visibility.Visible;
                    btn_fix.Visibility = Visibility.Hidden;
                    btn_warning.Visibility = Visibility.Visible;
                    btn_See.Visibility = Visibility.Visible;
                    btn_fix.SetValue(Canvas.LeftProperty, Convert.ToDouble("98"));
                    btn_fix.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_Save.SetValue(Canvas.LeftProperty, Convert.ToDouble("195"));
                    btn_Save.SetValue(Canvas.TopProperty, Convert.ToDouble("459"));
                 }
                if (Title.Substring(Title.Length - 1) == "P") // The Main window is the P version
                {
                    btn_Test.Visibility = Visibility.Hidden;
                    btn_Test.SetValue(Canvas.LeftProperty, Convert.ToDouble("98"));
                    btn_Test.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                    btn_fix.SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
                    btn_fix.SetValue(Canvas.TopProperty, Convert.ToDouble("559"));
                }
                // sfStatus3 stays true for a single 2000 ms period: AutoReset false makes the
                // timer raise Elapsed only once, and WaitCommand_9899 then clears the flag.
                Parameter.sfStatus3 = true;
                System.Timers.Timer t = new System.Timers.Timer(2000);
                t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9899);
                t.AutoReset = false;//设置是执行一次（false）还是一直执行(true)； 
                t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；  
                t.Start();
                // The saved language, mode and firmware selections are read back before the
                // commands and connections load, so Parameter.sfMode is known by the time the ID
                // strings below are built.
                readLanguageSelect();
                readModeSelect();
                readFirmwareSelect();
                // DeryptOrder is called before the command file is read, and EncryptionOrder after
                // each accepted connection; iniOsciArray uses the same pair around its own read of
                // the command file.
                DeryptOrder();  // 加载指令
                FenreRelControllerDataHandler controllerDataHandler = new FenreRelControllerDataHandler();
                FenreRelProductsContainer.Instance.GetProductsFromFile();
                string commandsFile = FenreRelCommunication.Instance.GetControllerMessagesListFile("CyleZoDriverCommande.xml");
                controllerDataHandler.InitCommandsList(commandsFile, FenreRelControllerDataContainer.Instance);
                // 添加设备
                FenreRelConnHandlerList.Instance.InitList();
                // A connection is identified by its ToString text, so two entries that format the
                // same are treated as duplicates, and only the first is kept.
                HashSet<string> set = new HashSet<string>();  //用来检测重复的连接
                int j = 0;
                for (int i = 0; i < FenreRelConnHandlerList.Instance.NumOfConnections; i++)
                {
                    FenreRelCommHandler connectionHandler = FenreRelConnHandlerList.Instance.GetConnection(i);
                    //这个ConnectionHandler为空
                    if (connectionHandler == null)
                    {
                        // j counts every skipped slot: null handlers, null data and duplicates.
                        // This keeps i - j equal to the number of entries already added.
                        j++;
                        continue;
                    }
                    FenreRelConnectionData connectionData = connectionHandler.FenreRelConnectionData;
                    //连接为空
                    if (connectionData == null)
                    {
                        j++;
                        continue;
                    }
                    //有重复类型，检测重复
                    else
                    {
                        if (set.Count > 0 && set.Contains(connectionData.ToString()))
                        {
                            j++;
                            continue;
                        }
                    }
                    set.Add(connectionData.ToString());
                    Parameter.Instance.m_listFenreRelConnectionData.Add(connectionData);
                    // The displayed ID subtracts 1600 from the send address, or 48 in sfMode. For
                    // example, send address 1601 gives "Name,Mode, ID 1, BaudRate1M", and in
                    // sfMode a send address of 49 gives the same ID 1.
                    if (!Parameter.sfMode)
                        Parameter.Instance.m_listComunicationInfoShow.Add(connectionData.m_Name + "," + connectionData.m_CAN_CanMode.ToString() + ", ID " + ((connectionData.m_CAN_SendAddress) - 1600).ToString() + ", BaudRate1M");
                    else
                        Parameter.Instance.m_listComunicationInfoShow.Add(connectionData.m_Name + "," + connectionData.m_CAN_CanMode.ToString() + ", ID " + ((connectionData.m_CAN_SendAddress) - 48).ToString() + ", BaudRate1M");
                    // i - j is the index of the entry just added to both lists. For example, at i
                    // = 3 after one skip, index 2 is used. The dictionary therefore maps each
                    // display string to its connection data, and a repeated string overwrites the
                    // earlier entry.
                    Parameter.Instance.m_DiscComunicationInfoShowConnectionData[Parameter.Instance.m_listComunicationInfoShow[i - j]] = Parameter.Instance.m_listFenreRelConnectionData[i - j];
                    EncryptionOrder();// 加密指令
                }
                // The cleaned list, with nulls and duplicates removed, is written back at once, so
                // the saved connection list matches what is shown.
                SaveList();
                if (Parameter.Instance.m_listFenreRelConnectionData.Count > 0)
                {
                    // The first accepted connection becomes the current device. With an empty
                    // list, every current-connection field keeps its earlier value.
                    Parameter.Instance.m_ConnectionData = Parameter.Instance.m_listFenreRelConnectionData[0];
                    Parameter.Instance.m_CommunicationName = Parameter.Instance.m_ConnectionData.m_Name;
                    Parameter.Instance.m_CommunicationMode = Parameter.Instance.m_ConnectionData.m_CAN_CanMode;
                    Parameter.Instance.m_DeviceID = Parameter.Instance.m_ConnectionData.m_CAN_SendAddress;
                    // The receive ID is the send ID minus 128, or minus 16 in sfMode. For example,
                    // a send ID of 64 gives 48 in sfMode.
                    if (!Parameter.sfMode)
                        Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 128;
                    else
                        Parameter.Instance.m_DeviceReceiveID = Parameter.Instance.m_DeviceID - 16;
                    // For a connection named N in mode M with send ID 1601, this gives
                    // "N,FenreRel,M, 1000000, 0, 1601, 1473, 6".
                    Parameter.Instance.m_ComunicationInfo = Parameter.Instance.m_CommunicationName
                        + ",FenreRel," + Parameter.Instance.m_CommunicationMode.ToString()
                        + ", 1000000, 0, "
                        + Parameter.Instance.m_DeviceID.ToString()
                        + ", " + Parameter.Instance.m_DeviceReceiveID.ToString()
                        + ", 6";
                    // Unlike the list entries, this string shows the raw send ID with nothing
                    // subtracted; for example "N,M, ID 1601, BaudRate1M".
                    Parameter.Instance.m_ComunicationInfoShow = Parameter.Instance.m_CommunicationName
                        + "," + Parameter.Instance.m_CommunicationMode.ToString() + ", ID " + Parameter.Instance.m_DeviceID.ToString() + ", BaudRate1M";
                }

                // Every device button starts disabled and the fault window is closed before the
                // CAN channel is opened.
                InitionalControl(false);
                Grid_update.Visibility = Visibility.Hidden;
                FenreRelCommunication.Instance.Register(CommunicatorEvent, out m_CommunicatorId);
                try
                {
                    // The result of opening channel 0 is stored in m_InitSuccese for later checks.
                    // Only a missing DLL is caught here, and any other exception reaches the outer
                    // catch.
                    Parameter.Instance.m_InitSuccese = m_FenreRelCanWrapperPro.InitCanProChannel(0);
                }
                catch (DllNotFoundException ex)
                {
                    string type = "";
                    string solution = "";
                    if (!Parameter.comboboxStyle)
                    {
                        type = "提示";
                        solution = "\r\n解决方案：请到" + driverInstallPath + "下：\r\n1.运行DriverSetup64.exe（64位）或DriverSetup.exe（32位）安装驱动程序。\r\n2.运行sqlnclix64.msi（64位）或sqlnclix86.msi（32位）安装SQL程序。\r\n具体步骤详见eRob调试器使用说明书《3.2 驱动安装》。";
                        
                    }
                    else
                    {
                        type = "Tip";
                        solution = "\r\nSolution: Please go to " + driverInstallPath + " and:\r\n1. Run DriverSetup64.exe (for 64-bit) or DriverSetup.exe (for 32-bit) to install the driver.\r\n2. Run sqlnclix64.msi (for 64-bit) or sqlnclix86.msi (for 32-bit) to install the SQL components.\r\nFor detailed steps, refer to section '3.2 Driver Installation' in the eRob Debugger User Manual.";

                    }


                    MessageBox.Show(ex.Message + solution, type);
                    // Returning here skips the axis setup, the Save_Timer setup, the file cleanup
                    // and the update check, so saving after this failure runs Save_Timer without
                    // its interval or handler.
                    return;
                }

                // These controller-identity values are fixed at one axis, four recording vectors
                // and a current-loop sample rate of 20000, whatever device is connected.
                FenreRelControllerIdentityContainer.Instance.NumberOfAxes = 1;
                FenreRelControllerIdentityContainer.Instance.MaxNumberOfVectorsForRecording = 4;
                FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate = 20000;//修改扭矩检测表格中定时器初值
                FenreRelConnHandlerList.Instance.CurrentConnectionIndex = 1;
                Save_Timer.Interval = TimeSpan.FromMilliseconds(25);
                Save_Timer.Tick   += new EventHandler(SaveTimer_Start); 
                
                string filepath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\CyleZoDriver\ApplicationData\vision.xml";
                string filepath1 = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\CyleZoDriver\ApplicationData\ConnectionsList.xml";
                // When no connection was loaded, or vision.xml is missing, the stored connection
                // list file is deleted and the in-memory list is cleared, and m_oldversion marks
                // this state.
                if (Parameter.Instance.m_listFenreRelConnectionData.Count <= 0 || !System.IO.File.Exists(filepath))
                {
                    try
                    {
                        System.IO.File.Delete(filepath1);
                    }
                    catch (Exception)
                    {
                        // File.Delete does not throw for a missing file, so this message appears
                        // only when the deletion itself fails, for example when the folder does
                        // not exist.
                        MessageBox.Show("文件不存在", "提示");
                    }
                    Parameter.Instance.m_listFenreRelConnectionData.Clear();
                    Parameter.Instance.m_oldversion = true;
                }

                iniOsciArray(); //读取示波器偏移地址

                // The update check runs on its own thread, and only when the version is not I, Q,
                // L or C, an "Update" folder exists beside the executable, and the network manager
                // reports an internet connection.
                if (Parameter.Versions != "I" && Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C" && System.IO.Directory.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update")) && _networkListManager.IsConnectedToInternet)
                {
                    // 脱机用户不检测升级
                    Thread CK = new Thread(VerCK);
                    CK.Start();
                }

                if (Parameter.Versions == "a")
                    Status.instance.isStop = true;
                // lockButton is flipped on every load of a non-P version: false becomes true, and
                // true becomes false.
                if (Parameter.Versions != "P")
                {
                    Parameter.ForceZero = true;
                    Parameter.sfStatus = true;
                    Parameter.Shield = false;
                    if (Parameter.lockButton == false)
                        Parameter.lockButton = true;
                    else Parameter.lockButton = false;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the command file beside the executable, not the path given by
        /// GetControllerMessagesListFile during loading, and wraps the read in the same DeryptOrder
        /// and EncryptionOrder pair.
        /// </summary>
        private void iniOsciArray()
        {
            DeryptOrder();
            FenreRelControllerData.ReadArrayParametersFromXmlFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\CyleZoDriverCommande.xml"));
            EncryptionOrder();
        }

        /// <summary>
        /// 保存上位基参数功能
        /// </summary>
        public void ToSave()
        {
            // Runs the same path as the Save button. Sender and event arguments are null, and
            // btn_Save_Click does not read them.
            btn_Save_Click(null, null);
        }

        /// <summary>
        /// 初始化设备是否能点击的方法
        /// </summary>
        /// <param name="flag"></param>
        private void InitionalControl(bool flag)
        {
            // The fault window is closed only when controls are disabled; passing true enables the
            // buttons and leaves that window alone.
            if (!flag)
                m_Fault.Close();
            btn_Power.IsEnabled = flag;
            btn_TestMotion.IsEnabled = flag;
            btnSetUpIO.IsEnabled = flag;
            FenreRelorMotionControl.IsEnabled = flag;
            btn_Encoder.IsEnabled = flag;
            btn_CtrllMode.IsEnabled = flag;
            btn_PD.IsEnabled = flag;
            PIDTuning.IsEnabled = flag;

            btn_Current.IsEnabled = flag;
            btn_SafePowe.IsEnabled = flag;
            btn_Pos.IsEnabled = flag;
            btn_Test2.IsEnabled = flag;
            btn_SafeSpd.IsEnabled = flag;
            btn_Stall.IsEnabled = flag;
            FenreRelorStatus.IsEnabled = flag;
            // On the C version, Save stays disabled even when flag is true, which matches the load
            // step that disables it for C.
            if (Parameter.Versions != "C")
                btn_Save.IsEnabled = flag;
            else
                btn_Save.IsEnabled = false;
            btn_Fault_dia.IsEnabled = flag;
            btn_MoforOff.IsEnabled = flag;
            btn_key.IsEnabled = flag;
            btn_keyparameter.IsEnabled = flag;
            btn_planA.IsEnabled = flag;
            btn_pcba.IsEnabled = flag;
            btn_repair.IsEnabled = flag;
            CommunicationMonitoring.IsEnabled = flag;
            btn_qualityTesting.IsEnabled = flag;
            btn_quality.IsEnabled = flag;
            btn_Our_Testing.IsEnabled = flag;
            btn_torq.IsEnabled = flag;
            btn_ParameterSet.IsEnabled = flag;
            btn_fix.IsEnabled = flag;
            btn_Test.IsEnabled = flag;
            btn_reast.IsEnabled = flag;
            btn_info.IsEnabled = flag;
        }
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only MotorOn messages without "=" start a parameter download, and only when the
            // controller reply contains "0". The window is disabled first and re-enabled by
            // DownloadEndedEventHandler, or at once when no download starts.
            if (e.MessageSend.Contains("MotorOn")&&! e.MessageSend.Contains("="))
            {
                // Dispatcher.Invoke moves each change to IsEnabled onto the window's thread, so
                // this handler works whatever thread raises ServiceEndedEvent.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = false;
                }));
                DataControlsDownloader m_DataControlsDownloader = new DataControlsDownloader();
                m_DataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                m_DataControlsDownloader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                // An unset or empty Axis falls back to "A", the same default that
                // StartUploadingData uses.
                string axis = Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }

                // The test matches a "0" anywhere in the reply, so a reply such as "10" also
                // starts the download.
                if (e.MessageFromController.Contains("0"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
                else
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.IsEnabled = true;
                    }));
                }
            }
      
        } 
        /// <summary>
        /// 下载方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Completes the MotorOn download path by enabling the window that ServiceEndedEvent
            // disabled.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));
        }


        /// <summary>
        /// UploadEndedEvent is raised by UploadEndedEventHandler after the save upload ends, and
        /// ErrorEvent is raised by ErrorEventHandler after each reported error.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        private void InitCommandList(out List<string> commandsList)
        {
            // Save sends a single command, "Save"; the uploader receives this list together with
            // the map built next.
            commandsList = new List<string>();
            commandsList.Add("Save");
        }

        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            // txt_Save is the control tied to "Save"; ErrorEventHandler turns its text red when a
            // Save command fails.
            commandStringToControl.Add("Save", txt_Save);
        }
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // For move senders, the command tag is taken from the message between the first
            // character and the first "="; for example "ASave=1" gives "Save". A message without
            // "=" returns before the window is enabled again.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // 找到命令的标识
                int index = e.Message.IndexOf("=");
                if (index < 0)
                {
                    return;
                }
                string commandTag = e.Message.Substring(1, index - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (commandTag == "Save") {
                        txt_Save.Foreground = System.Windows.Media.Brushes.Red;
                    }
                }));
            }
            // Every other error enables the window again, which ends the disabled state set by
            // saving or by a MotorOn download, and then passes the error on through ErrorEvent.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));

            if (this.ErrorEvent != null)
                this.ErrorEvent(this, new FenreRelSimpleEventArgs());
        }

        public string Axis
        {
            get { return m_Axis; }
            // Null or empty values are ignored, so Axis keeps the last non-empty value it was
            // given; callers in this class still fall back to "A" when it is empty.
            set
            {
                if (value == null || value == "")
                    return;
                m_Axis = value;
            }
        }

        /// <summary>
        /// 上传方法
        /// </summary>
        private void StartUploadingData()
        {
            // Requires m_DataControlsUploader, m_CommandsList and m_CommandStringToControl to be
            // set first, which btn_Save_Click does before calling this method.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = false;
            }));

            string axis = Axis;
            if (axis == null || axis == "")     // 为空就随便赋值，就是下载的是第一个页面提前上传
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// 结束上传数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Enables the window again once the upload finishes and sets m_IsCanExitTool to true
            // before UploadEndedEvent is raised, so listeners see the updated state.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));
            m_IsCanExitTool = true;
            if (this.UploadEndedEvent != null)
                this.UploadEndedEvent(this, new FenreRelSimpleEventArgs());
        }
    }
}
