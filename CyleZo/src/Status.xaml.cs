/*
 * Code-behind for a WPF window that shows live drive status read from the shared
 * Parameter.drPageList and copies several of its values into other windows reached through
 * RetrieveData. Connect builds a one-command list, its command-to-control map and six input LEDs,
 * and passes them with the log box to a new StatusHandler that it then starts. A 500 ms
 * DispatcherTimer, started on load, calls Connect or closes the handler when the shared
 * m_IsStatusRun flag changes, and copies the input LED images to the IO setup page on each tick.
 * getData moves onto the UI thread, copies the page list into text boxes, decodes six warning
 * bits, turns EtherCAT and control-mode codes into names through two lookup tables, and looks up
 * error tips in a language-specific XML file. When the number of warning lines changes,
 * AdjustControlsPosition grows the warning box and shifts the rows below it by the difference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using BelviVo;
using VelraZo;
using PriveVel;
using LanleRia;
using System.Linq;


namespace CyleZo
{
    public partial class Status : Window
    {

        /// <summary>
        /// Set to null when the window loads and to "Close" when it closes, so other code can tell
        /// whether this window has been closed.
        /// </summary>
        public string m_ONOFF;

        /// <summary>
        /// Action-log configuration file under the application base directory;
        /// TBOX_MotorOnStatus_TextChanged reads the language setting from it each time the motor-on
        /// text changes.
        /// </summary>
        public string xmlpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml");

        /// <summary>
        /// Commands the status handler polls; InitCommandList rebuilds it with a single entry on
        /// every Connect.
        /// </summary>
        List<string> m_CommandsInputList;
        /// <summary>
        /// Maps each polled command to the control that shows its reply; keyed by the entries of
        /// m_CommandsInputList, so it must be rebuilt after that list.
        /// </summary>
        Dictionary<string, Control> m_CommandStringToTextBox;
        /// <summary>
        /// Maps the numeric operation-mode code found in drPageList[27] to its short name; filled
        /// by DictionaryInit.
        /// </summary>
        Dictionary<string, string> ControlMode;
        /// <summary>
        /// Maps the EtherCAT state code found in drPageList[26] to its state name. Codes 5 to 7
        /// have no entry, so such a value throws inside getData's try block and leaves TBOX_stat
        /// showing its previous text.
        /// </summary>
        Dictionary<string, string> EtherCAT;
        /// <summary>
        /// Digital-input LEDs handed to StatusHandler; the order set by InitLedsList is the order
        /// the handler receives.
        /// </summary>
        List<IOImage> m_LedsList;
        StatusHandler m_StatusHandler;
        /// <summary>
        /// Error texts in English, Chinese handling, English handling and description, filled by
        /// GetErrInfo from the controller error interpreter.
        /// </summary>
        string EnD = "";
        string HandingCN = "";
        string HandingEN = "";
        string Description = "";
        string m_Axis;
        List<string> m_CommandsList;
        Dictionary<string, Control> m_CommandStringToControl;
        DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Number of warning lines currently shown in TBOX_Warning. It starts at 1 because the
        /// normal-state text takes one line. getWarningInfo and the two test buttons compare the
        /// new count with it to get diffWarnInfoNums.
        /// </summary>
        int WarningInfoNums = 1;
        /// <summary>
        /// Warning texts indexed by position in the six-character bit string built by
        /// getWarningInfo. Entries 0 to 2 pair with bits 1 to 3 of drPageList[33], and entries 3 to
        /// 5 with bits 20 to 22 of drPageList[34]. Each text ends with CRLF so that joined entries
        /// stack as separate lines.
        /// </summary>
        List<string> WarnInfoList = new List<string>(new string[] { "电机端单圈编码器位置计算错误 \r\n", "电机端单圈编码器IO报错警告 \r\n", "电机端单圈编码器位置计算错误警告 \r\n", "负载端主单圈编码器IO报错警告 \r\n", "负载端多圈编码器IO报错警告 \r\n", "负载端辅单圈编码器IO报错警告 \r\n" });

        int topShift;
        /// <summary>
        /// Change in the warning line count since the previous decode; AdjustControlsPosition
        /// multiplies it by 15 px.
        /// </summary>
        int diffWarnInfoNums;
        /// <summary>
        /// Ticks every 500 ms once the window has loaded and runs LED_Start. Closing the window or
        /// the stop button stops it.
        /// </summary>
        DispatcherTimer LED_Timer = new DispatcherTimer();
        WatchSetting m_WatchSetting = new WatchSetting();

        /// <summary>
        /// Builds the digital-output LED list right after InitializeComponent, so the named
        /// controls already exist, then stores this window in the static instance field and fills
        /// the two code lookup tables.
        /// </summary>
        public Status()
        {
            InitializeComponent();
            InitDigitalOutList();
            instance = this;
            DictionaryInit();
            isAdjustForVersionP = false;
        }
        /// <summary>
        /// Holds the most recently constructed Status window; the constructor assigns it.
        /// </summary>
        public static Status instance;

        public bool isAdjustForVersionP;

        /// <summary>
        /// Keys are the decimal strings that arrive in drPageList, so a lookup matches only when
        /// the device text is exactly that number, with no padding, sign or spaces.
        /// </summary>
        private void DictionaryInit()
        {
            ControlMode = new Dictionary<string, string>();
            ControlMode.Add("0", "0");
            ControlMode.Add("1", "PP");
            ControlMode.Add("3", "PV");
            ControlMode.Add("4", "PT");
            ControlMode.Add("6", "Homing");
            ControlMode.Add("7", "IP");
            ControlMode.Add("8", "CSP");
            ControlMode.Add("9", "CSV");
            ControlMode.Add("10", "CST");
            EtherCAT = new Dictionary<string, string>();
            EtherCAT.Add("0", "0");
            EtherCAT.Add("1", "INIT");
            EtherCAT.Add("2", "PREOP");
            EtherCAT.Add("3", "BOOT");
            EtherCAT.Add("4", "SAFEOP");
            EtherCAT.Add("8", "OP");
        }
        /// <summary>
        /// Returns at once when the current connection slot is empty. Otherwise it rebuilds the
        /// command list, the command map and the input LED list, makes every canvas child visible,
        /// starts a new StatusHandler with the current Axis and marks the window connected. Because
        /// m_StatusHandler is set to null first, each call builds a new handler.
        /// </summary>
        public void Connect()
        {
            m_StatusHandler = null;
            int ServoIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            if (FenreRelConnHandlerList.Instance.GetConnection(ServoIndex) == null)
                return;
            // The command list must be built before the map, because the map takes its keys from
            // the list by index.
            InitCommandList();
            InitCommandStringToTextBox();
            InitLedsList();
            VisibilityOfAll(Visibility.Visible);
            if (m_StatusHandler == null)
            {
                m_StatusHandler = new StatusHandler(m_CommandsInputList, m_CommandStringToTextBox,
                    m_LedsList, TBOX_Log, "");
                // Axis is copied before the handler's Connect, so the handler starts polling with
                // the axis already set.
                m_StatusHandler.Axis = Axis;
            }
            else
            {
                m_StatusHandler.UpdateCommandList(m_CommandsInputList, m_CommandStringToTextBox);
            }
            IsEnabled = true;
            if (m_StatusHandler != null)
            {
                m_StatusHandler.Connect();
            }
            IsConnected = true;
        }
        /// <summary>
        /// Set by Hidden after its one-time vertical move, so that later calls do not move those
        /// rows again.
        /// </summary>
        public bool hiddenFlag;

        /// <summary>
        /// Moves the EtherCAT, state and cycle controls to x = 890 on the canvas. These are
        /// absolute positions, so repeating the call changes nothing. The vertical moves of the
        /// deformation row and the stop button happen only on the first call.
        /// </summary>
        public void Hidden()
        {
            TBOX_EtherCAT1.SetValue(Canvas.LeftProperty, Convert.ToDouble("890"));
            TBOX_EtherCAT2.SetValue(Canvas.LeftProperty, Convert.ToDouble("890"));
            EtherCATStat.SetValue(Canvas.LeftProperty, Convert.ToDouble("890"));
            TBOX_stat.SetValue(Canvas.LeftProperty, Convert.ToDouble("890"));
            lb_cyc.SetValue(Canvas.LeftProperty, Convert.ToDouble("890"));
            lb_EtherCAT1.SetValue(Canvas.LeftProperty, Convert.ToDouble("890"));
            lb_EtherCAT2.SetValue(Canvas.LeftProperty, Convert.ToDouble("890"));
            if (hiddenFlag == false)
            {
                lbDeform.SetValue(Canvas.TopProperty, Convert.ToDouble("375"));
                TBOX_deflection.SetValue(Canvas.TopProperty, Convert.ToDouble("380"));
                btn_Stop.SetValue(Canvas.TopProperty, Convert.ToDouble("405"));
                hiddenFlag = true;
            }
        }
        /// <summary>
        /// Reverses the characters so that index i of a padded binary string holds bit i, counted
        /// from the least significant bit. Example: 6 gives "110", padded to 32 characters and
        /// reversed to "0110…", so indices 1 and 2 are '1'.
        /// </summary>
        string Reversal(string input)
        {
            return new string(input.ToCharArray().Reverse().ToArray());
        }
        /// <summary>
        /// Turns six warning bits from drPageList[33] and drPageList[34] into text and counts its
        /// lines. It stores in diffWarnInfoNums how that count changed since the last call, and
        /// AdjustControlsPosition uses that value to resize the box. Empty entries are read as 0.
        /// </summary>
        string getWarningInfo()
        {
            // This local count shadows the field. The field keeps the previous count until the
            // end, so the difference can be taken.
            int WarningInfoNums = 0;

            string drPageList_33 = (Parameter.drPageList[33] == "" ? "0" : Parameter.drPageList[33]);
            string drPageList_34 = (Parameter.drPageList[34] == "" ? "0" : Parameter.drPageList[34]);

            // The values must be decimal integer text. For a negative value Convert.ToString
            // writes the 32-bit two's-complement form, which already fills the padded width.
            int High16 = Convert.ToInt32(drPageList_33);
            string binaryStr_High16 = Reversal(Convert.ToString(High16, 2).PadLeft(32, '0'));
            int Low16 = Convert.ToInt32(drPageList_34);
            string binaryStr_Low16 = Reversal(Convert.ToString(Low16, 2).PadLeft(32, '0'));

            // Takes bits 1 to 3 of the first word and bits 20 to 22 of the second. Example:
            // drPageList[33] = "2" (bit 1) and drPageList[34] = "1048576" (bit 20) give "100100".
            string binaryStr_xx = binaryStr_High16.Substring(1, 3) + binaryStr_Low16.Substring(20, 3);

            // Reading the bit string as a decimal number is only a zero test: it equals 0 only
            // when all six characters are '0'. The normal state then counts as one line.
            if (Convert.ToInt32(binaryStr_xx) == 0)
            {
                WarningInfoNums = 1;
                diffWarnInfoNums = WarningInfoNums - this.WarningInfoNums;
                this.WarningInfoNums = WarningInfoNums;
                return "正常";
            }
           

            string Warn = "";
            // Example: "100100" appends entries 0 and 3 and gives a count of 2. Against a previous
            // count of 1, diffWarnInfoNums becomes 1.
            for (int i = 0; i < 6; i++)
            {
                if (binaryStr_xx[i] == '1')
                {
                    Warn += WarnInfoList[i];
                    WarningInfoNums++;
                }
            }
            // Removes the line break after the last entry, so the box ends without an empty
            // trailing line.
            Warn = Warn.TrimEnd(new char[] { '\r', '\n' });

            diffWarnInfoNums = WarningInfoNums - this.WarningInfoNums;

            this.WarningInfoNums = WarningInfoNums;

            return Warn;

        }
        /// <summary>
        /// Runs its body synchronously on the window's dispatcher, so it may be called from any
        /// thread while controls are touched only on the UI thread. Whenever drPageList holds any
        /// entries, it needs at least 35, since getWarningInfo reads index 34.
        /// </summary>
        public void getData()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (Parameter.drPageList.Count > 0)
                {
                    TBOX_EncoderPosErr.Text = Parameter.drPageList[0];
                    TBOX_Position.Text = Parameter.drPageList[1];
                    TBOX_Speed.Text = Parameter.drPageList[2];
                    TBOX_Pulse.Text = Parameter.drPageList[3];
                    TBOX_Current.Text = Parameter.drPageList[4];
                    TBOX_PwrTemp.Text = Parameter.drPageList[5];
                    TBOX_Torq.Text = Parameter.drPageList[6];
                    TBOX_BusVoltage.Text = Parameter.drPageList[7];
                    TBOX_AuxPos.Text = Parameter.drPageList[8];
                    TBOX_MotorOnStatus.Text = Parameter.drPageList[9];
                    TBOX_TargetPos.Text = Parameter.drPageList[10];
                    TBOX_AInport1.Text = Parameter.drPageList[11];
                    // The oscilloscope status comes from separate shared fields, not from the page
                    // list.
                    TBOX_OsciStatus.Text = Parameter.m_RecStatString;
                    TBOX_OsciStatus2.Text = Parameter.tdStatus[0].ToString();
                    TBOX_MotorEnc.Text = Parameter.drPageList[14];
                    TBOX_test.Text = Parameter.drPageList[20];
                    TBOX_deflection.Text = Parameter.drPageList[21];
                    TBOX_EtherCAT1.Text = Parameter.drPageList[23];
                    TBOX_EtherCAT2.Text = Parameter.drPageList[24];
                    TBOX_EtherCAT3.Text = Parameter.drPageList[25];
                    // Must run before AdjustControlsPosition, which uses the diffWarnInfoNums set
                    // here. When the count is unchanged the shift is zero.
                    TBOX_Warning.Text = getWarningInfo();
                    // The warning box is visible outside version "P", so only there does the
                    // layout follow its line count.
                    if (Parameter.Versions != "P")
                        AdjustControlsPosition(false);   //调整控件的位置
                    // A code missing from either table throws, and the catch swallows the
                    // exception and keeps the previous text. Because TBOX_stat is assigned first,
                    // an unknown EtherCAT code also skips the mode update.
                    try
                    {
                        TBOX_stat.Text = EtherCAT[Parameter.drPageList[26]];
                        TBOX_Mode.Text = ControlMode[Parameter.drPageList[27]];
                    }
                    catch
                    {

                    }
                    // Stores the error code, current and bus voltage as shared values for other
                    // parts of the program.
                    Parameter.errCodeG = Parameter.drPageList[0];
                    Parameter.currentG = Parameter.drPageList[4];
                    Parameter.voltageG = Parameter.drPageList[7];
                }
                // These two checks use the error code from the previous call, because
                // errCodeNumber is refreshed only further down. With no error, "0" or "1" in the
                // motor-on box selects the disabled or enabled text in the current language.
                if (Parameter.errCodeNumber == 0 && TBOX_MotorOnStatus.Text == "0")
                {
                    if (Parameter.comboboxStyle == false)
                    {
                        lbs3.Text = "未使能";

                    }
                    else
                    {
                        lbs3.Text = "Disable";

                    }
                    Parameter.Errinfo = "未使能";
                    txt_conflt.Text = "";
                }
                if (Parameter.errCodeNumber == 0 && TBOX_MotorOnStatus.Text == "1")
                {
                    if (Parameter.comboboxStyle == false)
                    {
                        lbs3.Text = "已使能";
                    }
                    else
                    {
                        lbs3.Text = "Enabled";
                    }
                    Parameter.Errinfo = "已使能";
                    txt_conflt.Text = "";
                }
                // A non-empty error code replaces errCodeNumber and the tip text. The text must
                // parse as an integer.
                if (Parameter.drPageList.Count > 0 && Parameter.drPageList[0].Length > 0)
                {
                    Parameter.errCodeNumber = Convert.ToInt32(TBOX_EncoderPosErr.Text);
                    GetErrorTips();
                }
                if (Parameter.comboboxStyle == false)
                {
                    lbDeform.ToolTip = "双编码器差值";
                }
                else
                {
                    lbDeform.ToolTip = "Dual Encoder Error";
                }
            }));
        }

        //调整控件的位置isVersionP：判断是否是普通版本，因为普通版本UI布局有点不一样。
        public void AdjustControlsPosition(bool isVersionP)
        {
            // Version P moves every row up by a fixed 23 px and leaves the warning box height
            // unchanged.
            int topShift = 0;
            if (isVersionP == true)
                topShift = -23;
            else
            {
                // Each warning line is 15 px. Example: going from one line to three gives
                // topShift = 30, so the box grows by 30 and every row below moves down 30. Shifts
                // are added to the current Top, so they accumulate across calls.
                topShift = diffWarnInfoNums * 15;

                TBOX_Warning.Height += topShift; //每次的动态获取的值将报警信息的高添加到原来的Height中
            }

            // Only the rows below the warning box move. The box keeps its Top and only grows or
            // shrinks.
            this.lbp1.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbp1) + topShift);
            this.TBOX_Position.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_Position) + topShift);
            this.LABLE_Position_Unit.SetValue(Canvas.TopProperty, Canvas.GetTop(this.LABLE_Position_Unit) + topShift);
            this.lbs2.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbs2) + topShift);
            this.TBOX_Speed.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_Speed) + topShift);
            this.LABLE_Position_Unit_Copy.SetValue(Canvas.TopProperty, Canvas.GetTop(this.LABLE_Position_Unit_Copy) + topShift);
            this.lbp3.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbp3) + topShift);
            this.TBOX_Pulse.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_Pulse) + topShift);
            this.LABLE_Position_Unit_Copy1.SetValue(Canvas.TopProperty, Canvas.GetTop(this.LABLE_Position_Unit_Copy1) + topShift);
            this.lbc2.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbc2) + topShift);
            this.TBOX_Current.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_Current) + topShift);
            this.LABLE_Position_Unit_Copy2.SetValue(Canvas.TopProperty, Canvas.GetTop(this.LABLE_Position_Unit_Copy2) + topShift);
            this.lbtem.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbtem) + topShift);
            this.TBOX_PwrTemp.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_PwrTemp) + topShift);
            this.LABLE_Position_Unit_Copy4.SetValue(Canvas.TopProperty, Canvas.GetTop(this.LABLE_Position_Unit_Copy4) + topShift);
            this.lbbv.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbbv) + topShift);
            this.TBOX_BusVoltage.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_BusVoltage) + topShift);
            this.LABLE_Position_Unit_Copy3.SetValue(Canvas.TopProperty, Canvas.GetTop(this.LABLE_Position_Unit_Copy3) + topShift);
            this.lbfep.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbfep) + topShift);
            this.TBOX_AuxPos.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_AuxPos) + topShift);
            this.lbES.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbES) + topShift);
            this.TBOX_MotorOnStatus.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_MotorOnStatus) + topShift);
            this.lbtp.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbtp) + topShift);
            this.TBOX_TargetPos.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_TargetPos) + topShift);
            this.lbAQI.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbAQI) + topShift);
            this.TBOX_AInport1.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_AInport1) + topShift);
            this.lbDeform_Copy1.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbDeform_Copy1) + topShift);
            this.TBOX_Mode.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_Mode) + topShift);
            this.EtherCATStat.SetValue(Canvas.TopProperty, Canvas.GetTop(this.EtherCATStat) + topShift);
            this.TBOX_stat.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_stat) + topShift);
            this.lb_EtherCAT2.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lb_EtherCAT2) + topShift);
            this.TBOX_EtherCAT2.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_EtherCAT2) + topShift);
            this.lb_EtherCAT1.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lb_EtherCAT1) + topShift);
            this.TBOX_EtherCAT1.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_EtherCAT1) + topShift);
            this.lb_cyc.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lb_cyc) + topShift);
            lbDeform.SetValue(Canvas.TopProperty, Canvas.GetTop(this.lbDeform) + topShift);
            TBOX_deflection.SetValue(Canvas.TopProperty, Canvas.GetTop(this.TBOX_deflection) + topShift);
            btn_Stop.SetValue(Canvas.TopProperty, Canvas.GetTop(this.btn_Stop) + topShift);
        }

        private void InitCommandList()
        {
            m_CommandsInputList = new List<string>();
            // ToUpper keeps the leading space, so the handler is given " RECSTAT" exactly.
            m_CommandsInputList.Add(" RecStat".ToUpper());
        }
        /// <summary>
        /// The index advances with each Add, so a control added later must be paired with the
        /// command at the same position in m_CommandsInputList.
        /// </summary>
        private void InitCommandStringToTextBox()
        {
            m_CommandStringToTextBox = new Dictionary<string, Control>();
            int i = 0;
            m_CommandStringToTextBox.Add(m_CommandsInputList[i++], TBOX_OsciStatus2);
        }
        private void InitCommandList2(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("ConFlt", commandsList);
        }
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("ConFlt", TBOX_Conflt, commandStringToControl);
        }
        /// <summary>
        /// LED_Start reads these same six controls by name to mirror them on the IO setup page.
        /// </summary>
        private void InitLedsList()
        {
            m_LedsList = new List<IOImage>();
            m_LedsList.Add(LED_DigInput1);
            m_LedsList.Add(LED_DigInput2);
            m_LedsList.Add(LED_DigInput3);
            m_LedsList.Add(LED_DigInput4);
            m_LedsList.Add(LED_DigInput5);
            m_LedsList.Add(LED_DigInput6);
        }
        /// <summary>
        /// Sets one visibility on each direct child of CANVAS_Main. For version P the warning label
        /// and box are then hidden again, so they stay hidden even when everything else is shown.
        /// </summary>
        private void VisibilityOfAll(Visibility visibility)
        {
            foreach (UIElement u in CANVAS_Main.Children)
            {
                u.Visibility = visibility;
            }
            if (Parameter.Versions == "P")
            {
                this.lbWarningInfo.Visibility = Visibility.Hidden;
                this.TBOX_Warning.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// ThisClose closes the handler and the window before the error flag is passed on to the
        /// handler's Disconnect. Only then is the window marked disconnected.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            ThisClose();
            if (m_StatusHandler != null)
            {
                m_StatusHandler.Disconnect(isCommunicationError);
            }
            IsConnected = false;
        }
        /// <summary>
        /// Shuts the page down first and then always allows leaving.
        /// </summary>
        public bool IsCanExitPage()
        {
            ThisClose();
            return true;
        }

        /// <summary>
        /// Close raises Window_Closing_1. While the shared disconnected flag is false, that handler
        /// cancels the close and hides the window instead.
        /// </summary>
        public void ThisClose()
        {
            if (m_StatusHandler != null)
            {
                m_StatusHandler.Close();
            }
            Close();
        }

        public bool IsAllowedConnected()
        {
            return true;
        }
        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        public void ViewChanged(string newView)
        {
        }
        /// <summary>
        /// Clears the suggestion text and hides the window without closing it, so the same instance
        /// can be shown again.
        /// </summary>
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txt_conflt.Text = "";
            Hide();
        }
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left mouse button is held, which this event
            // guarantees.
            this.DragMove();
        }
        public bool IsConnected { set; get; }
        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While still connected, the close is cancelled and the window is only hidden, so it
            // can be shown again later. m_ONOFF and the timer stop are applied in both cases.
            if (LanleRia.Parameter.Instance.m_bDisConnected == false)
            {
                e.Cancel = true;
                Hide();
            }
            this.m_ONOFF = "Close";
            LED_Timer.Stop();
        }
        /// <summary>
        /// 窗口载入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            InitializeComponent();
            m_ONOFF = null;
            // The watch settings window is connected as soon as this window loads, before the
            // timer starts.
            m_WatchSetting.Connect();
            // DispatcherTimer raises Tick on this window's dispatcher, so LED_Start may touch
            // controls directly.
            LED_Timer.Interval = TimeSpan.FromMilliseconds(500);
            LED_Timer.Tick += new EventHandler(LED_Start);
            LED_Timer.Start();
        }
        /// <summary>
        /// 数字输出点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LED_DigOutput1_MouseDown(object sender, MouseButtonEventArgs e)
        {

            IOImage led_do;
            led_do = (IOImage)sender;

            // Compares by reference with the shared on-image, so any other image counts as off and
            // a click turns it on. The toggle changes only the image here.
            if (led_do.MyImageSource == LanleRia.Parameter.Instance.m_ImageSourceLightOn)
                led_do.MyImageSource = LanleRia.Parameter.Instance.m_ImageSourceLightOff;
            else
                led_do.MyImageSource = LanleRia.Parameter.Instance.m_ImageSourceLightOn;

            led_do.InvalidateVisual(); //刷新一次
        }
        /// <summary>
        /// 界面赋值
        /// </summary>
        private void InitDigitalOutList()
        {
            // Publishes the six output LEDs through StatusClass.Instance so that code outside this
            // window can reach them by position.
            StatusClass.Instance.m_DigitalOutListStatus = new List<IOImage>();
            StatusClass.Instance.m_DigitalOutListStatus.Add(LED_DigOutput1);
            StatusClass.Instance.m_DigitalOutListStatus.Add(LED_DigOutput2);
            StatusClass.Instance.m_DigitalOutListStatus.Add(LED_DigOutput3);
            StatusClass.Instance.m_DigitalOutListStatus.Add(LED_DigOutput4);
            StatusClass.Instance.m_DigitalOutListStatus.Add(LED_DigOutput5);
            StatusClass.Instance.m_DigitalOutListStatus.Add(LED_DigOutput6);
        }

        public void StopStatusHandler()
        {
            // Closes the handler but keeps the reference, so Axis changes still reach it and
            // Disconnect can still call it.
            if (m_StatusHandler != null)
            {
                m_StatusHandler.Close();
            }
        }

        public void GetTestMotion()
        {
            // Copies the current position into the test-motion window and the shared m_Position on
            // demand.
            RetrieveData.GetTestMotion().TBOX_Pos.Text = this.TBOX_Position.Text;
            Parameter.m_Position = this.TBOX_Position.Text;
        }
        public void GetSafetyPos()
        {
            RetrieveData.GetSafetyPos().TBOX_Pos.Text = this.TBOX_Position.Text;
        }
        private void TBOX_Position_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each change of the position box is copied to the safety-position window, the
            // test-motion window and Parameter.m_Position, keeping them in step with the live
            // value.
            RetrieveData.GetSafetyPos().TBOX_Pos.Text = this.TBOX_Position.Text;
            RetrieveData.GetTestMotion().TBOX_Pos.Text = this.TBOX_Position.Text;
            Parameter.m_Position = this.TBOX_Position.Text;
        }
        public void GetSafeSpeed()
        {
            RetrieveData.GetSafeSpeed().txt_MAX_Speed.Text = this.TBOX_Speed.Text;
        }
        private void TBOX_Speed_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the maximum-speed box of the safe-speed window equal to the live speed.
            RetrieveData.GetSafeSpeed().txt_MAX_Speed.Text = this.TBOX_Speed.Text;
        }
        public void GetSafePower()
        {
            RetrieveData.GetSafePower().txt_Current.Text = this.TBOX_Current.Text;
        }
        private void TBOX_Current_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the current box of the safe-power window equal to the live current.
            RetrieveData.GetSafePower().txt_Current.Text = this.TBOX_Current.Text;
        }
        /// <summary>
        /// LED_Timer定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LED_Start(object sender, EventArgs e)
        {
            // Acts only when the shared m_IsStatusRun flag changes. m_IsStatusRunLock records that
            // the change was handled, so Connect runs once when monitoring turns on and the
            // handler closes once when it turns off, rather than on every tick.
            if (LanleRia.Parameter.Instance.m_IsStatusRun == true
                && LanleRia.Parameter.Instance.m_IsStatusRunLock == false)
            {
                LanleRia.Parameter.Instance.m_IsStatusRunLock = true;
                this.Connect();
            }
            else if (LanleRia.Parameter.Instance.m_IsStatusRun == false
                && LanleRia.Parameter.Instance.m_IsStatusRunLock == true)
            {
                LanleRia.Parameter.Instance.m_IsStatusRunLock = false;
                if (m_StatusHandler != null)
                {
                    m_StatusHandler.Close();
                }
            }
            //设置性能输入对应灯图标
            RetrieveData.GetIOSetup().led_dln1.Source = LED_DigInput1.MyImageSource;
            RetrieveData.GetIOSetup().led_dln2.Source = LED_DigInput2.MyImageSource;
            RetrieveData.GetIOSetup().led_dln3.Source = LED_DigInput3.MyImageSource;
            RetrieveData.GetIOSetup().led_dln4.Source = LED_DigInput4.MyImageSource;
            RetrieveData.GetIOSetup().led_dln5.Source = LED_DigInput5.MyImageSource;
            RetrieveData.GetIOSetup().led_dln6.Source = LED_DigInput6.MyImageSource;
        }
        private void GetErrInfo()
        {
            Parameter.errName = FenreRelControllerErrorInterpreter.Instance.GetErrorNameByCode(Parameter.errCodeNumber);
            EnD = FenreRelControllerErrorInterpreter.Instance.GetErrorEnByCode(Parameter.errCodeNumber);
            Description = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(Parameter.errCodeNumber);
            HandingCN = FenreRelControllerErrorInterpreter.Instance.GetErrorHandingCNByCode(Parameter.errCodeNumber);
            HandingEN = FenreRelControllerErrorInterpreter.Instance.GetErrorHandingENByCode(Parameter.errCodeNumber);
            lbs3.Visibility = Visibility.Visible;
            TBOX_EncoderPosErr.Visibility = Visibility.Hidden;
            lbs3.Text = Description;
            if (Parameter.comboboxStyle)
                txt_conflt.Text = HandingEN;
            else
                txt_conflt.Text = HandingCN;

        }
        /// <summary>
        /// Picks the Chinese or English error-bit XML file from comboboxStyle and uses the names of
        /// the returned nodes as error kinds. For each kind it asks the bit interpreter for a tip
        /// and a suggestion for the current code. A later kind with a tip overwrites an earlier
        /// one, so the last match is shown, and any exception leaves the labels as they were.
        /// </summary>
        private void GetErrorTips()
        {
            try
            {
                string TipsStr = "";
                string SuggestStr = "";
                int conflt = Parameter.errCodeNumber;
                System.Xml.XmlNodeList nl;

                string xmlPath = "";
                if (!Parameter.comboboxStyle)
                    xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\CyleZoErrorBitInfo_ch.xml");
                else
                    xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\CyleZoErrorBitInfo_en.xml");

                XmlReader.AddTestitem(xmlPath, out nl);

                // Nine default kinds, which node names overwrite by position. With fewer nodes the
                // remaining digit names are still looked up; with more than nine the array index
                // throws and the catch below takes over.
                string[] kind = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" };
                for (int i = 0; i < nl.Count; i++)
                {
                    kind[i] = nl[i].Name;
                }
                
                // Shows the tip label in place of the raw error-code box before the lookups run.
                this.lbs3.Visibility = Visibility.Visible;
                TBOX_EncoderPosErr.Visibility = Visibility.Hidden;
                for (int i = 0; i < kind.Length; i++)
                {
                    FenreRelControllerErrorBitInterpreter.Instance.ReadErrorXmlFile(kind[i]);
                    TipsStr = FenreRelControllerErrorBitInterpreter.Instance.GetTipsByConflt(conflt);
                    SuggestStr = FenreRelControllerErrorBitInterpreter.Instance.GetSuggestByConflt(conflt);

                    if (!string.IsNullOrEmpty(TipsStr))
                    {
                        this.lbs3.Text = TipsStr;
                        txt_conflt.Text = SuggestStr;
                        Parameter.Errinfo = TipsStr;
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        public void GetSafety()
        {
            RetrieveData.GetSafety().txt_Voltage.Text = this.TBOX_BusVoltage.Text;
        }
        private void TBOX_BusVoltage_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the voltage box of the safety window equal to the live bus voltage.
            RetrieveData.GetSafety().txt_Voltage.Text = this.TBOX_BusVoltage.Text;
        }
        private void TBOX_StatReg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TBOX_StatReg.Text != "")
            {
                string[] statread = TBOX_StatReg.Text.Split(',');
                string str = "";   //状态字
                for (int i = 0; i < statread.Length; i++)
                {
                    str += statread[i];
                }
                str = Convert.ToString(Int32.Parse(str), 16);
                str = str.Substring(str.Length - 1, 1);
            }
        }
        public void GetFenreRelPIDRegulating()
        {
            RetrieveData.GetFenreRelPIDRegulating().txt_PosErr.Text = this.TBOX_PosErr.Text;
        }
        private void TBOX_PosErr_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the position-error box of the PID tuning window equal to the live value.
            RetrieveData.GetFenreRelPIDRegulating().txt_PosErr.Text = this.TBOX_PosErr.Text;
        }
        public void AuxGetEncoder()
        {
            // Copies the load-encoder position into the encoder window on demand;
            // TBOX_LoadEncPos_TextChanged does the same on every change.
            RetrieveData.GetEncoder().txt_AuxPos.Text = this.TBOX_LoadEncPos.Text;
        }
        private void TBOX_AuxPos_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// A closed settings window cannot be shown again in WPF, so a new one is created when
        /// m_ONOFF says "Close". ShowDialog blocks until the dialog ends, so Connect runs only
        /// after that.
        /// </summary>
        private void btn_Setting_Click(object sender, RoutedEventArgs e)
        {
            if (m_WatchSetting.m_ONOFF == "Close")
            {
                m_WatchSetting = new WatchSetting();
                m_WatchSetting.ShowDialog();
                m_WatchSetting.Connect();
            }
            else
            {
                m_WatchSetting.Hide();
                m_WatchSetting.ShowDialog();
                m_WatchSetting.Connect();
            }
        }
        public void btn_StartStatus_Click(object sender, RoutedEventArgs e)
        {
            // The timer is started after Connect so that the first tick finds the new handler in
            // place.
            Connect();
            LED_Timer.Start();

        }
        /// <summary>
        /// True while monitoring is stopped; btn_Stop_Click flips it and changes the button caption
        /// to match.
        /// </summary>
        public bool isStop = false;
        public void btn_Stop_Click(object sender, RoutedEventArgs e)
        {
            // Stopping closes the handler, stops the LED timer and hides the status text. The
            // other branch closes any handler still running, reconnects, restarts the timer, shows
            // the status text and resets the flag and the caption.
            if (isStop == false)
            {
                if (m_StatusHandler != null)
                {
                    m_StatusHandler.Close();
                    LED_Timer.Stop();
                }
                StopStatusHandler();
                lbs3.Visibility = Visibility.Hidden;
                isStop = true;
                btn_Stop.Content = Parameter.comboboxStyle ? "Start Monitoring" : "打开监控";
                txt_conflt.Text = "";
            }
            else
            {
                StopStatusHandler();
                Connect();
                LED_Timer.Start();
                lbs3.Visibility = Visibility.Visible;
                isStop = false;
                btn_Stop.Content = Parameter.comboboxStyle ? "Stop Monitoring" : "停止监控";
            }

        }
        private void TBOX_Status_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
        /// <summary>
        /// Acts only on "0" or "1"; any other text does nothing. Each change reads the language
        /// again from xmlpath, where 0 means Chinese and 1 English, and only the "0" branch also
        /// updates comboboxStyle. It then sets Enable_status and MotorOn and sends the localized
        /// status text to WindowStatus.instance.
        /// </summary>
        private void TBOX_MotorOnStatus_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.TBOX_MotorOnStatus.Text == "0")
            {
                string defaultValue = "";
                if (Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "主界面//语言", defaultValue)) == 0)
                {
                    Parameter.language = "zh";
                    Parameter.comboboxStyle = false;
                }
                else if (Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "主界面//语言", defaultValue)) == 1)
                {
                    Parameter.language = "en";
                    Parameter.comboboxStyle = true;
                }

                Parameter.Enable_status = 0;
                RetrieveData.GetWindowStatus();
                if (Parameter.comboboxStyle == false)
                {
                    Parameter.motorStatus = "未使能";
                }
                else
                {
                    Parameter.motorStatus = "Disabled";
                }
                Parameter.MotorOn = "0";
                WindowStatus.instance.updateInfo(Parameter.motorStatus);

                return;
            }
            if (this.TBOX_MotorOnStatus.Text == "1")
            {
                string defaultValue = "";
                if (Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "主界面//语言", defaultValue)) == 0)
                {
                    Parameter.language = "zh";
                }
                else if (Convert.ToInt32(XmlReader.readNodeValue(xmlpath, "主界面//语言", defaultValue)) == 1)
                {
                    Parameter.language = "en";
                }

                Parameter.Enable_status = 1;
                RetrieveData.GetWindowStatus();
                if (Parameter.comboboxStyle == false)
                {
                    Parameter.motorStatus = "已使能";

                }
                else
                {
                    Parameter.motorStatus = "Enabled";
                }
                Parameter.MotorOn = "1";
                WindowStatus.instance.updateInfo(Parameter.motorStatus);
            }
        }
        /// <summary>
        /// A System.Timers elapsed event fires on a pool thread, so the disabled-state update is
        /// run through Dispatcher.Invoke on the UI thread.
        /// </summary>
        private void WaitCommand_999(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.Enable_status = 0;
                RetrieveData.GetWindowStatus();
                if (Parameter.comboboxStyle == false)
                {
                    Parameter.motorStatus = "未使能";

                }
                else
                {
                    Parameter.motorStatus = "Disabled";
                }
                Parameter.MotorOn = "0";
                WindowStatus.instance.updateInfo(Parameter.motorStatus);
            }));
        }
        /// <summary>
        /// Same as WaitCommand_999, but it records the enabled state: Enable_status 1 and MotorOn
        /// "1".
        /// </summary>
        private void WaitCommand_9999(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Parameter.Enable_status = 1;
                RetrieveData.GetWindowStatus();
                if (Parameter.comboboxStyle == false)
                {
                    Parameter.motorStatus = "已使能";

                }
                else
                {
                    Parameter.motorStatus = "Enabled";
                }
                Parameter.MotorOn = "1";
                WindowStatus.instance.updateInfo(Parameter.motorStatus);
            }));

        }

        //GetEncoder发送点击绑定事件
        public void GetEncoder()
        {
            RetrieveData.GetEncoder().txt_Pos.Text = this.TBOX_MotorEnc.Text;
        }
        private void TBOX_AInport1_TextChanged(object sender, TextChangedEventArgs e)
        {
            RetrieveData.GetOperationMode().txt_AInport1.Text = this.TBOX_AInport1.Text;
        }

        //GetOperationMode发送点击绑定事件
        public void GetOperationMode()
        {
            RetrieveData.GetOperationMode().txt_AInport1.Text = this.TBOX_AInport1.Text;
        }
        /// <summary>
        /// Stored even when no handler exists. Connect copies it into each new handler, and a later
        /// set forwards it to the current handler.
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
            set
            {
                m_Axis = value;
                if (m_StatusHandler != null)
                {
                    m_StatusHandler.Axis = value;
                }
            }
        }
        private void TBOX_ScrewStat_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the screw-state box of the screw configuration window equal to the live value.
            RetrieveData.GetScrewConfigure().txt_ScrewStat.Text = this.TBOX_ScrewStat.Text;
        }

        //GetScrew发送点击绑定事件
        public void GetScrewStat()
        {
            RetrieveData.GetScrewConfigure().txt_ScrewStat.Text = this.TBOX_ScrewStat.Text;
        }
        private void TBOX_MotorEnc_TextChanged(object sender, TextChangedEventArgs e)
        {
            RetrieveData.GetEncoder().txt_Pos.Text = this.TBOX_MotorEnc.Text;
        }
        private void TBOX_LoadEncPos_TextChanged(object sender, TextChangedEventArgs e)
        {
            RetrieveData.GetEncoder().txt_AuxPos.Text = this.TBOX_LoadEncPos.Text;

        }
        private void TBOX_Conflt_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void TBOX_ShowErrInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private void TBOX_MotorOn_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Raises the button above all its siblings on a parent Canvas by setting its ZIndex one
        /// higher than the largest sibling value. It does nothing when the button is null or its
        /// parent is not a Canvas. Max throws InvalidOperationException when the button is the only
        /// child.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;

            Canvas parent = element.Parent as Canvas;
            if (parent == null)
                return;

            int maxZIndex = parent.Children
                .OfType<UIElement>()
                .Where(x => x != element)
                .Select(x => Panel.GetZIndex(x))
                .Max();

            Panel.SetZIndex(element, maxZIndex + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void TBOX_Torq_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // Publishes the live torque text as a shared value on every change; T1 and T2 below do
            // the same.
            Parameter.asp3Torq = TBOX_Torq.Text;
        }

        private void TBOX_T1_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            Parameter.asp3T1 = TBOX_T1.Text;
        }

        private void TBOX_T2_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            Parameter.asp3T2 = TBOX_T2.Text;
        }

        private void TBOX_OsciStatus2_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }
        private void btn_History_Click_1(object sender, RoutedEventArgs e)
        {
            OpenErrorHistory();
        }
        /// <summary>
        /// A history window that is closed or has never been shown ("first") is shown, connected
        /// and set to axis "A". In any other state it is only hidden and shown again, without
        /// reconnecting.
        /// </summary>
        public void OpenErrorHistory()
        {
            ErrorHistory m_ErrorHistory = RetrieveData.GetErrorHistory();
            if (m_ErrorHistory.m_ONOFF == "Close")
            {
                m_ErrorHistory = RetrieveData.GetErrorHistory();
                m_ErrorHistory.Show();
                m_ErrorHistory.Connect();
                m_ErrorHistory.Axis = "A";
            }
            else if (m_ErrorHistory.m_ONOFF == "first")
            {
                m_ErrorHistory.Show();
                m_ErrorHistory.Connect();
                m_ErrorHistory.Axis = "A";
            }
            else
            {
                m_ErrorHistory.Hide();
                m_ErrorHistory.Show();
            }


        }

        private void TBOX_deflection_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Adds one warning line and applies the layout shift, then resets diffWarnInfoNums to 0 so
        /// that a later AdjustControlsPosition call without a new decode moves nothing. Example:
        /// going from a count of 1 to 2 gives a difference of 1, which is a 15 px shift.
        /// </summary>
        private void btn_tttt_Click(object sender, RoutedEventArgs e)
        {
            int WarningInfoNums = this.WarningInfoNums + 1;

            diffWarnInfoNums = WarningInfoNums - this.WarningInfoNums;

            this.WarningInfoNums = WarningInfoNums;

            AdjustControlsPosition(false);

            this.diffWarnInfoNums = 0;//将计算的结果还原至原来的值
        }


        /// <summary>
        /// The reverse of the previous button: removing one line gives a difference of -1, so the
        /// box shrinks and the rows move up by 15 px.
        /// </summary>
        private void btn_tttte_Click(object sender, RoutedEventArgs e)
        {
            int WarningInfoNums = this.WarningInfoNums - 1;

            diffWarnInfoNums = WarningInfoNums - this.WarningInfoNums;

            this.WarningInfoNums = WarningInfoNums;

            AdjustControlsPosition(false);

            this.diffWarnInfoNums = 0;//将计算的结果还原至原来的值
        }

        private void TBOX_Warning_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
