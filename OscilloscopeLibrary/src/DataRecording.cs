/*
 * Drives an oscilloscope recording settings page. Selection handlers turn list positions into text
 * for the period, write gap, trigger position and observation source. Public methods let other
 * pages and automatic tests pick sources, start single recordings, force triggers, stop recordings
 * and save waveform files. The lists chain: changing the category refills the item list and
 * selects its first entry, and changing the gap, unless Parameter.autoSetOK is set, moves the
 * period list to index 10 and derives the period seconds from the gap and Parameter.pNameNum, so
 * presets set the period before the gap and the category before the item. Much shared state
 * (status arrays, map-table data, sample time, channel count) lives in the static Parameter class,
 * which presets, timer callbacks and resets write and clear. WaitCommand_* callbacks are
 * System.Timers handlers that reach the controls through the Dispatcher, and some of them start
 * further one-shot timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO.Ports;
using PriveVel;
using LanleRia;
using System.Threading;
using System.Xml.Serialization;
using ZedGraph;
using ChartListPropertiesHandler = OscilloscopeLibrary.ChartListPropertiesHandler;





namespace OscilloscopeLibrary
{
    public partial class DataRecording : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Always reports that there is no template: both flags false, both lists null, horizontal
        /// chart order and a newly built GraphAboutData, so callers must cope with the null lists.
        /// </summary>
        public void GetTemplatFileData(out bool isUseTemplate, out bool isShowTemplateLine, out List<ChartDataSource> dataSourceList, out List<ChartData> chartDataList, out ChartListPropertiesHandler.ChartsOrder chartsOrder, out GraphAboutData graphAboutData)
        {
            isUseTemplate = false;
            isShowTemplateLine = false;
            dataSourceList = null;
            chartDataList = null;
            chartsOrder = ChartListPropertiesHandler.ChartsOrder.Horizontal;
            graphAboutData = new GraphAboutData();
        }


       //关闭时调用
        public void Close()
        {
                    // Stops the auto-recording timer and then saves the shared settings singleton.
                    // Any exception is swallowed, so Close never throws, and an exception from the
                    // stop skips the save.
                    try
                    {
                        m_AutoRecordingTimer.Stop();
                        string INIPath = GraphParent + "_GraphicsTab";
                        PriveVel.SettingsHandler.Instance.Save();
                    } 
                    catch
                    { 

                    }

        }

               //判断是否可以关闭
        public bool IsCanExit
        {

            get
            {
                // False while the chart list or either field holds an unwritten edit (RoyalBlue)
                // or a rejected value (Red), or while a recording runs. Each Invoke blocks until
                // that dispatcher has run the delegate.
                bool isCanExit = true;

                // Each check runs on its own control's dispatcher, so the getter can be read from
                // a worker thread, and every Invoke waits for its delegate before the next one
                // starts.
                ChartListContainer.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
                {
                    isCanExit &= ChartListContainer.IsCanExit;
                }));
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
                {
                    // The foreground is compared by reference with the shared Brushes instances,
                    // so only a brush taken from those exact properties blocks exit; any other
                    // brush object passes, even one of the same colour.
                    isCanExit &= TBOX_RecordingPeriod.Foreground != System.Windows.Media.Brushes.RoyalBlue && TBOX_RecordingPeriod.Foreground != System.Windows.Media.Brushes.Red;
                }));
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
                {
                    isCanExit &= TBOX_RecordingGap.Foreground != System.Windows.Media.Brushes.RoyalBlue && TBOX_RecordingGap.Foreground != System.Windows.Media.Brushes.Red;
                }));
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
                {
                    // This same flag decides in StopSaveTestFile whether the test file is saved at
                    // once or only its name is kept.
                    isCanExit &= m_IsCanExitPage;
                }));
                return isCanExit;

            }
        }


         //设置并显示数据文件状态
        public void SetRecordingData(RcordingDataContainer data)
        {
            // The Dispatcher invoke below runs an empty delegate on the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
            }));
        }

        public void ShowControl()
        {
            // Hides the operation, recording-period and trigger canvases and shows nothing. Hidden
            // keeps their layout space, unlike Collapsed.
            this.CanvasOperation.Visibility = System.Windows.Visibility.Hidden;
            this.CanvasRecordingPeriod.Visibility = System.Windows.Visibility.Hidden;
            this.CanvasTrigger.Visibility = System.Windows.Visibility.Hidden;
        }

        private void com_TriggerPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Trigger position is ten per list step: index 0 gives "0" and index 3 gives "30".
            // With no selection (index -1) the box reads "-10".
            int a = com_TriggerPosition.SelectedIndex * 10;
            TBOX_TriggerPosition.Text = a.ToString();

        }

        private void btn_ContinueRecording_Click(object sender, RoutedEventArgs e)
        {
            // The box is ticked before Oscilloscope() runs, so that call already sees continuous
            // recording requested; singlePling unticks it again for single recordings.
            CHECK_ContinueRecording.IsChecked = true;
            Oscilloscope();

        }



        //设置采样周期
        private void com_RecordingPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps positions 0 to 9 to period text in seconds; for example, index 4 gives "1". Any
            // other index, including 10 (which the gap handler and WaitCommand_80000 select) and
            // -1, leaves the text as it was.
            switch (com_RecordingPeriod.SelectedIndex)
            {
                case 0:
                    TBOX_RecordingPeriod.Text = "0.01";
                    break;
                case 1:
                    TBOX_RecordingPeriod.Text = "0.1";
                    break;
                case 2:
                    TBOX_RecordingPeriod.Text = "0.2";
                    break;
                case 3:
                    TBOX_RecordingPeriod.Text = "0.5";
                    break;
                case 4:
                    TBOX_RecordingPeriod.Text = "1";
                    break;
                case 5:
                    TBOX_RecordingPeriod.Text = "2";
                    break;
                case 6:
                    TBOX_RecordingPeriod.Text = "5";
                    break;
                case 7:
                    TBOX_RecordingPeriod.Text = "10";
                    break;
                case 8:
                    TBOX_RecordingPeriod.Text = "120";
                    break;
                case 9:
                    TBOX_RecordingPeriod.Text = "125";
                    break;
            }
            // With Parameter.asp3Rec set, 15 seconds replaces whatever the switch chose. Setting
            // the composite box also runs its TextChanged handler.
            if (Parameter.asp3Rec)
            {
                TBOX_RecordingPeriod.Text = "15";
                RecordingPeriodcomboboxTextBox.Text = "15[sec]";
            }

        }

        //判断输入的是否是数字，不是则return false
        public bool isnumeric(string str)
        {
            // Only ASCII digits (48 to 57) and the dot (46) pass, so signs, exponents, spaces and
            // commas fail. A string with several dots such as "1.2.3" still passes, which is why
            // RecordingPeriodcomboboxTextBox_TextChanged also runs double.TryParse.
            if (str == null || str.Length == 0)    //验证这个参数是否为空 
                return false;                           //是，就返回False 
            // Characters outside ASCII are encoded as '?' (63), which then fails the range check.
            ASCIIEncoding ascii = new ASCIIEncoding();//new ASCIIEncoding 的实例 
            byte[] bytestr = ascii.GetBytes(str);         //把string类型的参数保存到数组里 

            foreach (byte c in bytestr)                   //遍历这个数组里的内容 
            {
                if (c != 46 && (c < 48 || c > 57))       //判断是否为数字
                {
                    return false;                          //不是，就返回False
                }
            }
            return true;                                 //是，就返回True 
        }





        private void com_sort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string value;                                                   //定义一个新变量
            // Each case clears com_Single and refills it from one of the lists position, speed,
            // current, voltage, controlSystem, digitInput and arrayParameter. An index outside 0
            // to 6 leaves the old items in place.
            switch (com_sort.SelectedIndex)
            {
                case 0:
                    com_Single.Items.Clear();
                    foreach (string item in position)
                    {
                        value = item;
                        com_Single.Items.Add(value);                          //将list集合里面的数据添加入combobox中
                    }
                    break;
                case 1:
                    com_Single.Items.Clear();
                    foreach (string item in speed)
                    {
                        value = item;
                        com_Single.Items.Add(value);
                    }
                    break;
                case 2:
                    com_Single.Items.Clear();
                    foreach (string item in current)
                    {
                        value = item;
                        com_Single.Items.Add(value);
                    }
                    break;
                case 3:
                    com_Single.Items.Clear();
                    foreach (string item in voltage)
                    {
                        value = item;
                        com_Single.Items.Add(value);
                    }
                    break;
                case 4:
                    com_Single.Items.Clear();
                    foreach (string item in controlSystem)
                    {
                        value = item;
                        com_Single.Items.Add(value);
                    }
                    break;
                case 5:
                    com_Single.Items.Clear();
                    foreach (string item in digitInput)
                    {
                        value = item;
                        com_Single.Items.Add(value);
                    }
                    break;
                case 6:
                    com_Single.Items.Clear();
                    foreach (string item in arrayParameter)
                    {
                        value = item;
                        com_Single.Items.Add(value);
                    }
                    break;
                
            }
			// Unless m_bcom_SingleFlage is set, selecting the first item of the refilled list
			// fires com_Single_SelectionChanged, so the message and index boxes follow the new
			// category. Labelcom_sortDown_MouseDown clears the flag.
			if (!(m_bcom_SingleFlage))
            {
                com_Single.SelectedIndex = 0;                           //执行com_Single_SelectionChanged方法
            }

			// Only category 6 shows the array index box and sets the shared
			// Parameter.isArrayParameter, which UpdateArrayIndex reads. Every other category hides
			// the box and clears the flag.
			if (com_sort.SelectedIndex == 6)
            {
                lbav.Visibility = System.Windows.Visibility.Visible;
                TBOX_ArrayValue.Visibility = System.Windows.Visibility.Visible;
                Parameter.isArrayParameter = true;
            }
            else
            {
                lbav.Visibility = System.Windows.Visibility.Hidden;
                TBOX_ArrayValue.Visibility = System.Windows.Visibility.Hidden;
                Parameter.isArrayParameter = false;
            }

        }

        private void com_Single_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string str = null;                                  //定义一个新的字符串类型变量
            // SelectedValue is null while the list is empty or has just been cleared, for example
            // during com_sort's refill.
            if (com_Single.SelectedValue == null)
            {
                return;
            }
            else
            {
                // Items declared as ComboBoxItem print as their type name followed by their
                // content, so that prefix is stripped. Plain strings added by
                // com_sort_SelectionChanged come through unchanged.
                str = com_Single.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");           //选中项的内容
                CBOX_SelectMessagesCategory.Text = "All";                                                                   //给“CBOX_SelectMessagesCategory”对象赋值
                // The shown name is looked up in m_dicCH_ENParameters. An unknown name stops here,
                // after the category box has already been reset to "All".
                if (!m_dicCH_ENParameters.Keys.Contains(str))
                {
                    return;
                    //str是 dictionary对象 m_dicCH_ENParameters 的关键词
                }
                // The mapped mnemonic selects the message. TBOX_SelectIndex is then set for three
                // mnemonics only and keeps its old text for all others.
                CBOX_SelectMessages.Text = m_dicCH_ENParameters[str];
                
                if (m_dicCH_ENParameters[str] == "Vel")                      //给选择参数下拉栏的索引号赋值
                {
                    // For Vel the index is always 1.
                    TBOX_SelectIndex.Text = "1";
                }
                if (m_dicCH_ENParameters[str] == "AInPort")
                {
                    // For AInPort the index is the item's position in com_Single; for example, the
                    // third item gives "2".
                    TBOX_SelectIndex.Text = com_Single.SelectedIndex.ToString();
                }

                if (m_dicCH_ENParameters[str] == "DebugData")
                {
                    // For DebugData the index is the typed array index, as in UpdateArrayIndex.
                    TBOX_SelectIndex.Text = TBOX_ArrayValue.Text;
                }
            }
        }


        //设置写入间隔
        private void com_RecordingGapCanWrite_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Maps positions 0 to 11 to gap text; for example, index 5 gives "2". Any other index
            // leaves the text unchanged.
            switch (com_RecordingGapCanWrite.SelectedIndex)
            {
                case 0:
                    TBOX_RecordingGap.Text = "0.05";
                    break;
                case 1:
                    TBOX_RecordingGap.Text = "0.1";
                    break;
                case 2:
                    TBOX_RecordingGap.Text = "0.2";
                    break;
                case 3:
                    TBOX_RecordingGap.Text = "0.5";
                    break;
                case 4:
                    TBOX_RecordingGap.Text = "1";
                    break;
                case 5:
                    TBOX_RecordingGap.Text = "2";
                    break;
                case 6:
                    TBOX_RecordingGap.Text = "5";
                    break;
                case 7:
                    TBOX_RecordingGap.Text = "10";
                    break;
                case 8:
                    TBOX_RecordingGap.Text = "20";
                    break;
                case 9:
                    TBOX_RecordingGap.Text = "50";
                    break;
                case 10:
                    TBOX_RecordingGap.Text = "100";
                    break;
                case 11:
                    TBOX_RecordingGap.Text = "1000";
                    break;
            }
            // Unless automatic setup is marked done, the gap drives the period. The period list
            // moves to index 10, which has no case in its own switch, so TBOX_RecordingPeriod
            // keeps its text. The composite box then gets gap × factor / 1000 seconds, with the
            // factor chosen by Parameter.pNameNum after ChartListContainer.instance.pNameNum() is
            // called.
            if (!Parameter.autoSetOK)
            {
                ChartListContainer.instance.pNameNum();
                com_RecordingPeriod.SelectedIndex = 10;
                // The factors 8000, 4000, 2666 and 2000 are 8000 divided by the counts 1 to 4, the
                // third cut to an integer. For example, gap "2" with count 2 gives 2×4000/1000 =
                // 8, shown as "8[sec]". Any other count leaves the composite box unchanged.
                if (Parameter.pNameNum == 1)
                {
                    // Setting this text runs RecordingPeriodcomboboxTextBox_TextChanged. Since
                    // autoSetOK is false here, that handler stores the seconds in
                    // Parameter.osciTimes and copies them to TBOX_RecordingPeriod.
                    RecordingPeriodcomboboxTextBox.Text = (Convert.ToDouble(TBOX_RecordingGap.Text) * 8000 / 1000).ToString() + "[sec]";
                }
                else if (Parameter.pNameNum == 2)
                {
                    RecordingPeriodcomboboxTextBox.Text = (Convert.ToDouble(TBOX_RecordingGap.Text) * 4000 / 1000).ToString() + "[sec]";
                }
                else if (Parameter.pNameNum == 3)
                {
                    RecordingPeriodcomboboxTextBox.Text = (Convert.ToDouble(TBOX_RecordingGap.Text) * 2666 / 1000).ToString() + "[sec]";
                }
                else if (Parameter.pNameNum == 4)
                {
                    RecordingPeriodcomboboxTextBox.Text = (Convert.ToDouble(TBOX_RecordingGap.Text) * 2000 / 1000).ToString() + "[sec]";
                }

            }


        }


        private void RecordingPeriodcomboboxTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            double periodValue;
            // The "[sec]" suffix is stripped before checking. isnumeric rejects signs and letters,
            // TryParse rejects malformed numbers such as "1.2.3", and an empty box fails too, so
            // clearing the box shows the message.
            if (!isnumeric(RecordingPeriodcomboboxTextBox.Text.Replace("[sec]", "")) || !double.TryParse(RecordingPeriodcomboboxTextBox.Text.Replace("[sec]", ""), out periodValue))
            {
                System.Windows.MessageBox.Show("请输入正确的采样周期值");
            }
            else
            {
                // While Parameter.autoSetOK is set, a valid value is only shown. Otherwise it
                // becomes Parameter.osciTimes and the period box text; for example, "16[sec]"
                // stores 16 and writes "16".
                if (!Parameter.autoSetOK)
                {
                    Parameter.osciTimes = Convert.ToDouble(RecordingPeriodcomboboxTextBox.Text.Replace("[sec]", ""));
                    TBOX_RecordingPeriod.Text = RecordingPeriodcomboboxTextBox.Text.Replace("[sec]", "");
                }
            }
        }


     
    private void Labelcom_sortDown_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // Clearing the flag lets the next com_sort change select com_Single's first item again.
        m_bcom_SingleFlage = false;
        Labelcom_sortDown.Visibility = System.Windows.Visibility.Hidden;
    }

    private void TBOX_RecordingDataChanged(object sender, TextChangedEventArgs e)
    {

    }

    //初始化组合框的数据
    public void InitialComboBox()
    {
        // Order matters. com_sort is set before com_Single because a category change refills the
        // item list and selects its first entry. The period is set before the gap because the gap
        // handler may move the period to index 10 and derive the seconds from gap "2".
        com_RecordingPeriod.SelectedIndex = 4;
        com_RecordingGapCanWrite.SelectedIndex = 5;
        com_sort.SelectedIndex = 3;
        com_Single.SelectedIndex = 1;
        CBOX_TriggerType.SelectedIndex = 3;
        com_TriggerPosition.SelectedIndex = 0;
        TBOX_TriggerValue.Text = "0";

    }

    //自动确认覆盖的初始化组合框的数据
    public void InitialComboBoxForForceZero()
    {
        // Same order as InitialComboBox, with period index 7 ("10") and gap index 6 ("5").
        com_RecordingPeriod.SelectedIndex = 7;
        com_RecordingGapCanWrite.SelectedIndex = 6;
        com_sort.SelectedIndex = 3;
        com_Single.SelectedIndex = 1;
        CBOX_TriggerType.SelectedIndex = 3;
        com_TriggerPosition.SelectedIndex = 0;
        TBOX_TriggerValue.Text = "0";

    }

    //运动模式的初始化组合框的数据
    public void InitialComboBoxForRunMode()
    {
        // Same order as InitialComboBox, with period index 6 ("5") and gap index 6 ("5").
        com_RecordingPeriod.SelectedIndex = 6;
        com_RecordingGapCanWrite.SelectedIndex = 6;
        com_sort.SelectedIndex = 3;
        com_Single.SelectedIndex = 1;
        CBOX_TriggerType.SelectedIndex = 3;
        com_TriggerPosition.SelectedIndex = 0;
        TBOX_TriggerValue.Text = "0";

    }

    //定义了一个单法律指向按钮的方法
    public void singlePling()
    {
        // The whole body runs through the Dispatcher and this call waits for it, so timer
        // callbacks on pool threads can call singlePling directly.
        Dispatcher.Invoke(new Action(delegate
        {
            if (this.ChartListContainer.CBOX_ParametersList.Items.Count < 1)      //判断绘图快中的选中参数项个数是否小于1
            {
                System.Windows.Forms.MessageBox.Show("选择需要观测的参数", "提示");
                return;
            }
            // A mask of "0" is replaced by "-1" before the start request; BTN_Maptable_Click and
            // WaitCommand_5000 take the same step before their own start request.
            if (TBOX_TriggerMask.Text == "0")
            {
                TBOX_TriggerMask.Text = "-1";
            }
            // The shared run flags are changed before the start event is raised, so handlers of
            // that event already see them.
            Parameter.Instance.m_IsStatusRun = false;
            Parameter.Instance.m_IsStatusRunLock = true;

            // A single recording: continuous mode is unticked, the status area is shown and the
            // buttons are put into their not-ready state.
            CHECK_ContinueRecording.IsChecked = false;
            SetStatusVisibility(System.Windows.Visibility.Visible);
            SetButtonsIsReady(false);

            // Waits until the bar is reset, so it reads 0 before the start event is raised.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                this.progressBar.Value = 0;
            }));

            // The recording is started by whoever handles this event, once all the page state
            // above is set.
            StartRecordingAndShowGraphPressedEventHandler(this, new FenreRelSimpleEventArgs());
        }));
    }

    //一键自动设置参数的方式的方法
    public void oscilloscopeAutoSettingMode1(int milliSecond)               //定义具有标志的方法方式1
    {
        // Re-applies the preset selections for milliSecond milliseconds, measured with
        // Environment.TickCount, and calls DoEvents on every pass so selection handlers run. The
        // presets are period 6 ("5"), gap 6 ("5"), category 3, item 1, trigger type 3, position 0
        // and value 0.
        int startTime = System.Environment.TickCount;                         //返回自系统启动以来经过的毫秒数
        while (Math.Abs(System.Environment.TickCount - startTime) < milliSecond)
        {
            com_RecordingPeriod.SelectedIndex = 6;
            com_RecordingGapCanWrite.SelectedIndex = 6;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
            System.Windows.Forms.Application.DoEvents();                   //有WindowForm窗体需要到处理UI事件时，访问这个方法
        }
    }

    public void oscilloscopeAutoSettingMode2(int milliSecond)
    {
        // Same loop and presets as oscilloscopeAutoSettingMode1.
        int startTime = System.Environment.TickCount;
        while (Math.Abs(System.Environment.TickCount - startTime) < milliSecond)
        {
            com_RecordingPeriod.SelectedIndex = 6;
            com_RecordingGapCanWrite.SelectedIndex = 6;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
            System.Windows.Forms.Application.DoEvents();
        }
    }

    public void oscilloscopeAutoSettingMode3(int milliSecond)
    {
        int startTime = System.Environment.TickCount;
        while (Math.Abs(System.Environment.TickCount - startTime) < milliSecond)
        {
            // Same loop as mode 1, with period index 8 ("120") and gap index 9 ("50").
            com_RecordingPeriod.SelectedIndex = 8;
            com_RecordingGapCanWrite.SelectedIndex = 9;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
            System.Windows.Forms.Application.DoEvents();
        }
    }

    public void oscilloscopeAutoSettingMode4(int milliSecond)
    {
        int startTime = System.Environment.TickCount;
        while (Math.Abs(System.Environment.TickCount - startTime) < milliSecond)
        {
            // Same loop as mode 1, with period index 9 ("125") and gap index 8 ("20").
            com_RecordingPeriod.SelectedIndex = 9;
            com_RecordingGapCanWrite.SelectedIndex = 8;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
            System.Windows.Forms.Application.DoEvents();
        }
    }

    public void oscilloscopeAutoSettingMode5(int milliSecond)
    {
        // Same loop and presets as oscilloscopeAutoSettingMode1.
        int startTime = System.Environment.TickCount;
        while (Math.Abs(System.Environment.TickCount - startTime) < milliSecond)
        {
            com_RecordingPeriod.SelectedIndex = 6;
            com_RecordingGapCanWrite.SelectedIndex = 6;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
            System.Windows.Forms.Application.DoEvents();
        }
    }

    public void oscilloscopeAutoSinglePling(int milliSecond)
    {
        // The flag makes singlePling run only on the first pass. Later passes only pump messages,
        // so the method returns after about milliSecond milliseconds.
        int flag = 0;
        int startTime = System.Environment.TickCount;

        while (Math.Abs(System.Environment.TickCount - startTime) < milliSecond)
        {
            if (flag == 0)
            {
                singlePling();
                flag += 1;
            }
            if (!(flag < 1))
            {
                flag = 1;
            }
            System.Windows.Forms.Application.DoEvents();
        }
    }

    private void WaitCommand_10040(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Timer Elapsed events arrive on a thread-pool thread, so the presets are applied through
        // the Dispatcher. This preset is period index 6 with text "5" and gap index 6.
        this.Dispatcher.Invoke(new Action(delegate
        {
            com_RecordingPeriod.SelectedIndex = 6;
            TBOX_RecordingPeriod.Text = "5";
            com_RecordingGapCanWrite.SelectedIndex = 6;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
        }));
    }

       private void WaitCommand_10040_2(object sender, System.Timers.ElapsedEventArgs e)
       {
           // Period index 7 with text "10", and gap index 6 ("5").
           this.Dispatcher.Invoke(new Action(delegate
           {
               com_RecordingPeriod.SelectedIndex = 7;
               TBOX_RecordingPeriod.Text = "10";
               com_RecordingGapCanWrite.SelectedIndex = 6;
               com_sort.SelectedIndex = 3;
               com_Single.SelectedIndex = 1;
               CBOX_TriggerType.SelectedIndex = 3;
               com_TriggerPosition.SelectedIndex = 0;
               TBOX_TriggerValue.Text = "0";
               
           }));
       }

       private void WaitCommand_80000(object sender, System.Timers.ElapsedEventArgs e)
       {
           // Period index 10 with "30" in both period boxes, then gap index 7 ("10"). When
           // autoSetOK is false and pNameNum is 1 to 4, the gap handler then rewrites the
           // composite box from the gap; for example, count 1 gives 10×8000/1000 = "80[sec]".
           this.Dispatcher.Invoke(new Action(delegate
           {
               com_RecordingPeriod.SelectedIndex = 10;
               TBOX_RecordingPeriod.Text = "30";
               RecordingPeriodcomboboxTextBox.Text = "30[sec]";
               com_RecordingGapCanWrite.SelectedIndex = 7;
               com_sort.SelectedIndex = 3;
               com_Single.SelectedIndex = 1;
               CBOX_TriggerType.SelectedIndex = 3;
               com_TriggerPosition.SelectedIndex = 0;
               TBOX_TriggerValue.Text = "0";
           }));
       }

    private void WaitCommand_10041(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Period index 5 ("2") and gap index 6 ("5").
        this.Dispatcher.Invoke(new Action(delegate
        {
            com_RecordingPeriod.SelectedIndex = 5;
            com_RecordingGapCanWrite.SelectedIndex = 6;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
        }));
    }

    private void WaitCommand_10042(object sender, System.Timers.ElapsedEventArgs e)
    {
        this.Dispatcher.Invoke(new Action(delegate
        {
            // Selecting 5 first sets TBOX_RecordingPeriod to "2", and the move to 10 then fires
            // the handler again even if 10 was already selected; index 10 has no case, so the text
            // stays "2" unless asp3Rec applies. The else branch uses period 9 with text "125" and
            // gap 8 ("20").
            if(!Parameter.setMode)
            {
            com_RecordingPeriod.SelectedIndex = 5;
            com_RecordingPeriod.SelectedIndex = 10;
            com_RecordingGapCanWrite.SelectedIndex = 6;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
            }
            else
            {
            com_RecordingPeriod.SelectedIndex =9;
            TBOX_RecordingPeriod.Text = "125";
            com_RecordingGapCanWrite.SelectedIndex = 8;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
            }
        }));
    }

    private void WaitCommand_10043(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Period index 6 with text "5", and gap index 4 ("1"). With autoSetOK false and one
        // parameter, the gap handler makes the composite period 1×8000/1000 = "8[sec]".
        this.Dispatcher.Invoke(new Action(delegate
        {
            com_RecordingPeriod.SelectedIndex = 6;
            TBOX_RecordingPeriod.Text = "5";
            com_RecordingGapCanWrite.SelectedIndex = 4;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
        }));
    }

    private void WaitCommand_1004(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Period index 7 ("10") and gap index 6 ("5").
        this.Dispatcher.Invoke(new Action(delegate
        {
            com_RecordingPeriod.SelectedIndex = 7;
            com_RecordingGapCanWrite.SelectedIndex = 6;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
        }));
    }

    private void WaitCommand_1006(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Period index 9 ("125") and gap index 8 ("20").
        this.Dispatcher.Invoke(new Action(delegate
        {
            com_RecordingPeriod.SelectedIndex = 9;
            com_RecordingGapCanWrite.SelectedIndex = 8;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
        }));
    }

    private void WaitCommand_1007(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Period index 8 ("120") and gap index 9 ("50").
        this.Dispatcher.Invoke(new Action(delegate
        {
            com_RecordingPeriod.SelectedIndex = 8;
            com_RecordingGapCanWrite.SelectedIndex = 9;
            com_sort.SelectedIndex = 3;
            com_Single.SelectedIndex = 1;
            CBOX_TriggerType.SelectedIndex = 3;
            com_TriggerPosition.SelectedIndex = 0;
            TBOX_TriggerValue.Text = "0";
        }));
    }

    private void WaitCommand_1001(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Runs singlePling on the UI thread; singlePling also dispatches its own body.
        this.Dispatcher.Invoke(new Action(singlePling));
    }

    private void WaitCommand_6100(object sender, System.Timers.ElapsedEventArgs e)
    {
        // forceTrigger does its own Dispatcher.Invoke, so it is called straight from the timer
        // thread.
        forceTrigger();
    }

    private void WaitCommand_30022(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Starts a single recording, then arms a one-shot 3000 ms timer (AutoReset false) whose
        // WaitCommand_30023 sets Parameter.startRecord and Parameter.osciOK.
        this.Dispatcher.Invoke(new Action(delegate
        {
            singlePling();
            System.Timers.Timer timer2 = new System.Timers.Timer();
            timer2.Interval = 3000;
            timer2.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_30023);
            timer2.AutoReset = false;
            timer2.Enabled = true;
            timer2.Start();
        }));
    }

    private void WaitCommand_30023(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Sets the two shared flags on the UI thread, three seconds after WaitCommand_30022
        // started the recording.
        this.Dispatcher.Invoke(new Action(delegate
        {
            Parameter.startRecord = true;
            Parameter.osciOK = true;
        }));
    }

    private void WaitCommand_30021(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Same as WaitCommand_1001.
        this.Dispatcher.Invoke(new Action(singlePling));
    }

    private void WaitCommand_3002(object sender, System.Timers.ElapsedEventArgs e)
    {                

        this.Dispatcher.Invoke(new Action(delegate        //执行自动单击指令和强制触发指令
        {
            // Copies Parameter.Instance.m_OscilloscopeData, which AddTestitem sets to the number
            // of sources actually added, into Parameter.cNum.
            Parameter.cNum = Parameter.Instance.m_OscilloscopeData;

             // When the recording state text is "2" or "3", the recording is stopped first and the
             // UI thread pauses 2000 ms before the new single recording and forced trigger. Any
             // other state starts at once.
             if(Parameter.m_RecStatString =="2" || Parameter.m_RecStatString == "3")
        {
               //先点一次停止
            BTN_Stop_Click(null, null);
            Thread.Sleep(2000);

             singlePling();
             forceTrigger();
       }          
        else{
             singlePling();
             forceTrigger();
        }
         
            
        }));
    }

    private void WaitCommand_3003(object sender, System.Timers.ElapsedEventArgs e)
    {
        this.Dispatcher.Invoke(new Action(delegate
        {
            // As in WaitCommand_3002, but without a forced trigger. When Parameter.autoOsciStatus
            // is set, osiAutoStatus[3] is raised after the start.
            Parameter.cNum = Parameter.Instance.m_OscilloscopeData;

            if (Parameter.m_RecStatString == "2" || Parameter.m_RecStatString == "3")
            {
                //先点一次停止
                BTN_Stop_Click(null, null);
                Thread.Sleep(2000);
                singlePling();
                
                if (Parameter.autoOsciStatus)
                {
                    Parameter.osiAutoStatus[3] = true;
                }
            }
            else
            {
                singlePling();
                
                if (Parameter.autoOsciStatus)
                {
                    Parameter.osiAutoStatus[3] = true;
                }
            }

        }));
    }

    private void WaitCommand_30030(object sender, System.Timers.ElapsedEventArgs e)
    {
        this.Dispatcher.Invoke(new Action(delegate
        {
            // Already on the UI thread, so forceTrigger's own Invoke waits for the click before
            // returning.
            forceTrigger();
        }));
    }

    private void WaitCommand_3004(object sender, System.Timers.ElapsedEventArgs e)
    {
        this.Dispatcher.Invoke(new Action(delegate
        {
            // Disables the force-trigger button and raises the force-trigger event directly,
            // without going through BTN_ForceTrigger_Click.
            this.BTN_ForceTrigger.IsEnabled = false;
            ForceTriggerPressedEventHandler(this, new FenreRelSimpleEventArgs());
        }));
    }

    public void autoReset(int milliSecond)
    {
        // Clears OscilloscopeStatus 0 to 4, MoveStatus 0 to 1 and autoOsciStatus on every pass for
        // milliSecond milliseconds, pumping messages with DoEvents between passes.
        int startTime = System.Environment.TickCount;
        while (Math.Abs(System.Environment.TickCount - startTime) < milliSecond)
        {
            Parameter.OscilloscopeStatus[0] = false;
            Parameter.OscilloscopeStatus[1] = false;
            Parameter.OscilloscopeStatus[2] = false;
            Parameter.MoveStatus[0] = false;
            Parameter.autoOsciStatus = false;
            Parameter.MoveStatus[1] = false;
            Parameter.OscilloscopeStatus[0] = false;
            Parameter.OscilloscopeStatus[1] = false;
            Parameter.OscilloscopeStatus[2] = false;
            Parameter.OscilloscopeStatus[3] = false;
            Parameter.OscilloscopeStatus[4] = false;
            System.Windows.Forms.Application.DoEvents();
        }
    }
        //Map Table

        //绘制MapTable的按钮单击事件
        private void BTN_Maptable_Click(object sender, RoutedEventArgs e)
        {
            // Drawing needs map-table data uploaded first (Parameter.MapTableStatus). Otherwise a
            // message tells the user to read the map table on the internal test page.
            if (Parameter.MapTableStatus)
            {
                this.Dispatcher.Invoke(new Action(delegate  
                {
                    if (TBOX_TriggerMask.Text == "0")
                    {
                        TBOX_TriggerMask.Text = "-1";
                    }

                    // The recording is started and then force-triggered right after the start
                    // request.
                    StartRecordingAndShowGraphPressedEventHandler(this, new FenreRelSimpleEventArgs());

                    forceTrigger();
                }));
            }
            else
            {
                System.Windows.MessageBox.Show("请先到内部测试界面点击“读取MapTable”按钮，数据上传完成后再点击此按钮进行绘图！", "提示");
                return;
            }
        }

        private void WaitCommand_5000(object sender, System.Timers.ElapsedEventArgs e)
        {
            // First step of a timed chain: the start happens here, WaitCommand_5001 forces a
            // trigger 1000 ms later, and WaitCommand_5002 resets the map-table state 10000 ms
            // after that.
            this.Dispatcher.Invoke(new Action(delegate
            {
                if (TBOX_TriggerMask.Text == "0")
                {
                    TBOX_TriggerMask.Text = "-1";
                }

                StartRecordingAndShowGraphPressedEventHandler(this, new FenreRelSimpleEventArgs());

                System.Timers.Timer timer2 = new System.Timers.Timer();
                timer2.Interval = 1000;
                timer2.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_5001);
                timer2.AutoReset = false;
                timer2.Enabled = true;

                timer2.Start();
            }));
        }

        private void WaitCommand_5001(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a pool thread; forceTrigger reaches the UI thread itself.
            forceTrigger();

            System.Timers.Timer timer2 = new System.Timers.Timer();
            timer2.Interval = 10000;
            timer2.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_5002);
            timer2.AutoReset = false;
            timer2.Enabled = true;

            timer2.Start();
        }

        private void WaitCommand_5002(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Both branches reset the map table; the reset also clears Parameter.MorV and shows a
            // message box.
            if (Parameter.MorV)
            {
                BTN_MaptableReset_Click(null, null);
            }
            else
            {
                BTN_MaptableReset_Click(null, null);
            }

        }

        //再次复位
        private void WaitCommand_1002(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Clears the map-table status and both axis lists as BTN_MaptableReset_Click does, but
            // leaves MorV and shows no message; it runs on the timer's thread.
            Parameter.MapTableStatus = false;
            Parameter.xAxisData.Clear();
            Parameter.yAxisData.Clear();
        }


        //复位所有状态
        private void WaitCommand_1003(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Returns the automatic-run state to its start. Clearing autoSetOK lets the gap and
            // composite-period handlers write period values again, and clearing asp3Rec stops the
            // 15-second override.
            Parameter.MoveStatus[0] = false;
            Parameter.MoveStatus[1] = false;
            Parameter.MoveStatus[2] = false;
            Parameter.autoOsciStatus = false;
            Parameter.OscilloscopeStatus[0] = false;
            Parameter.OscilloscopeStatus[1] = false;
            Parameter.OscilloscopeStatus[2] = false;
            Parameter.OscilloscopeStatus[3] = false;
            Parameter.OscilloscopeStatus[4] = false;
            Parameter.OscilloscopeStatus[5] = false;
            Parameter.autoSetFun[0] = false;
            Parameter.autoSetFun[3] = false;
            Parameter.autoSetOK = false;
            Parameter.asp3Rec = false;
        }

        //“Parameter.autoSetFun[2]记录状态”
        private void WaitCommand_100000(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Only sets autoSetFun[2]; WaitCommand_1003 clears indexes 0 and 3 but leaves index 2
            // set.
            Parameter.autoSetFun[2] = true;
        }


        //复位按钮按下
        private void BTN_MaptableReset_Click(object sender, RoutedEventArgs e)
        {
            // Clears the map-table flag, both axis lists and MorV, then tells the user the
            // oscilloscope was reset.
            Parameter.MapTableStatus = false;
            Parameter.xAxisData.Clear();
            Parameter.yAxisData.Clear();
            Parameter.MorV = false;
            System.Windows.MessageBox.Show("示波器已复位", " 提示");   //弹出提示框
        }

        //强制触发
        public void forceTrigger()
        {
            // Clicks force trigger on the UI thread, and the call waits until the click handler
            // has finished.
            this.Dispatcher.Invoke(new Action(delegate
            {
                BTN_ForceTrigger_Click(null, null);
            }));
        }

        //停止录制
        public void StopRec()
        {
            // Passes a null sender and null args, so BTN_Stop_Click must not rely on them.
            BTN_Stop_Click(null, null);
        }

        //开始记录: a station's capture of the sources chosen, uploaded; its armed and uploaded flags start false
        //and its period is Parameter.SampTime seconds when that is set (for this capture only)
        public void StartRecord()
        {
            if (Parameter.SampTime != "")
            {
                // Setting the composite box runs its TextChanged handler, which stores
                // Parameter.osciTimes unless autoSetOK is set. The period box is also set
                // directly, so it holds the value either way; for example, SampTime "3" gives
                // "3[sec]" and "3".
                RecordingPeriodcomboboxTextBox.Text = Parameter.SampTime + "[sec]";
                TBOX_RecordingPeriod.Text = Parameter.SampTime;
                Parameter.SampTime = "";
            }
            // singlePling starts no capture for an empty list: then there is no station's capture.
            m_IsTestItem = ChartListContainer.CBOX_ParametersList.Items.Count > 0;
            Parameter.PCBAFZero[6] = Parameter.Osci_data[3] = false;
            singlePling();
        }

        //清空观测参数
        public void RemoveList()
        {
            ChartListContainer.BTN_Remove_Click(null, null);
        }

        //设置采样周期和写入间隔
        public void ChangeTime(int recordingPeriodIndex, int recordingGapIndex)
        {
            com_RecordingPeriod.SelectedIndex = recordingPeriodIndex;
            com_RecordingGapCanWrite.SelectedIndex = recordingGapIndex;
        }

        /// <summary>
        /// Records the first parametersCount observation sources named by Parameter.ViewNum
        /// (positions in the observation source list; 0 is none, and a position the list or the
        /// drive doesn't know is skipped) with the given selections, as the WaitCommand presets
        /// do, and a period of Parameter.SampTime seconds when set (see StartRecord), and starts a
        /// single recording.
        /// Its armed (PCBAFZero[6]) and uploaded (Osci_data[3]) flags start false.
        /// </summary>
        public void AddTestitem(int recordingPeriodIndex, int recordingGapIndex, int parametersCount, int sortIndex, int singleIndex, int triggerTypeIndex, int triggerPositionIndex = 0, int triggerValue = 0)
        {
            // Runs on the UI thread so callers on other threads can use it, since every step below
            // touches controls.
            this.Dispatcher.Invoke(new Action(delegate
            {
                // The existing observation parameters are cleared first, so the list holds only
                // this call's sources.
                RemoveList();
                for (int i = 0; i < parametersCount; i++)
                {
                    // A ViewNum entry must lie between 1 and mOsciKey.Count-1, and its upper-cased
                    // key must be known to the controller data. For example, ViewNum {3, 0} with
                    // parametersCount 2 adds at most position 3. parametersCount must not exceed
                    // ViewNum's length.
                    if (Parameter.ViewNum[i] <= 0 || Parameter.ViewNum[i] >= mOsciKey.Count || !FenreRelControllerDataContainer.Instance.MnemonicToData.ContainsKey(mOsciKey[Parameter.ViewNum[i]].ToUpper()))
                    {
                        continue;
                    }
                    ParameterData parameterData = new ParameterData();
                    parameterData.ParameterFullData = FenreRelControllerDataContainer.Instance.MnemonicToData[mOsciKey[Parameter.ViewNum[i]].ToUpper()];
                    // Every added source goes on axis "A".
                    parameterData.ParameterAxis = "A";
                    ChartListContainer.CBOX_ParametersList.Items.Add(parameterData);
                }
                ChartListContainer.ParametersList();
                // The count stored is the number of sources actually added, which WaitCommand_3002
                // and WaitCommand_3003 later copy into Parameter.cNum.
                Parameter.Instance.m_OscilloscopeData = ChartListContainer.CBOX_ParametersList.Items.Count;
                // The period is set before the gap, and the category before the item. Unless
                // autoSetOK is set, the gap handler moves the period to index 10, and the category
                // refill resets the item to index 0 before singleIndex is applied.
                ChangeTime(recordingPeriodIndex, recordingGapIndex);
                com_sort.SelectedIndex = sortIndex;
                com_Single.SelectedIndex = singleIndex;
                CBOX_TriggerType.SelectedIndex = triggerTypeIndex;
                com_TriggerPosition.SelectedIndex = triggerPositionIndex;
                TBOX_TriggerValue.Text = triggerValue.ToString();
                // The station waits for this capture's own flags (see RaiseCaptureFlags).
                StartRecord();
            }));
        }

        //画图控件的位置:图表区和图表属性区各一个(左,上,宽,高)
        public void SizeChange(int chartsLeft, int chartsTop, int chartsWidth, int chartsHeight, int propertiesLeft, int propertiesTop, int propertiesWidth, int propertiesHeight)
        {
            // Canvas.SetLeft and Canvas.SetTop only position an element whose parent is a Canvas.
            Canvas.SetLeft(ChartListContainer, chartsLeft);
            Canvas.SetTop(ChartListContainer, chartsTop);
            ChartListContainer.Width = chartsWidth;
            ChartListContainer.Height = chartsHeight;
            Canvas.SetLeft(ChartListPropertiesHandler, propertiesLeft);
            Canvas.SetTop(ChartListPropertiesHandler, propertiesTop);
            ChartListPropertiesHandler.Width = propertiesWidth;
            ChartListPropertiesHandler.Height = propertiesHeight;
        }

        //以测试名称保存当前波形文件
        public void Save(string testName)
        {
            // Fault's test thread calls this too: the file box is set on the page's own thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => Save(testName)));
                return;
            }
            // Nothing recorded (uploaded or loaded) on the page yet: there is nothing to save.
            if (LoadedGraphsData.Instance[GraphParent] == null)
                return;
            // For example, testName "TestFile" writes TestFile.agf in the recording files
            // directory. GraphFile keeps that path, so later BTN_save_Click saves go to the same
            // file.
            ChartListPropertiesHandler.GraphFile = System.IO.Path.Combine(GetRecordingFilesDirectory(), testName + ".agf");
            ChartListPropertiesHandler.Save();
        }

        public void BTN_save_Click(object sender, RoutedEventArgs e)
        {
            // Saves to whatever GraphFile the properties handler currently holds, such as the last
            // path set by Save(testName).
            ChartListPropertiesHandler.Save();
        }

        //读取Excel文件中指定序号的工作表
        public NPOI.SS.UserModel.ISheet ReadExcelSpecifiedSheet(string filePath, int sheetIndex)
        {
            // The file is opened read-only and closed when the method returns. HSSFWorkbook reads
            // the binary .xls format.
            using (System.IO.FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                return new NPOI.HSSF.UserModel.HSSFWorkbook(fileStream).GetSheetAt(sheetIndex);
            }
        }

        //自检(FixPage): 触发源主/辅的类别, 以数字字符给出
        public void switchWindowType(char sortType, char singleType)
        {
            // Digit characters map to list positions; for example, '3' - '0' gives 3. The category
            // is set first because it refills the item list.
            com_sort.SelectedIndex = sortType - '0';
            com_Single.SelectedIndex = singleType - '0';
        }

        //自检: 以当前的周期、间隔、触发源和触发方式录制Parameter.ViewNum中的前parametersCount个观测源
        public void SaveTestTempFile(int parametersCount, int triggerPositionIndex, int triggerValue)
        {
            // Reuses the page's current period, gap, category, item and trigger type, so only the
            // sources, trigger position and trigger value change.
            AddTestitem(com_RecordingPeriod.SelectedIndex, com_RecordingGapCanWrite.SelectedIndex, parametersCount,
                com_sort.SelectedIndex, com_Single.SelectedIndex, CBOX_TriggerType.SelectedIndex, triggerPositionIndex, triggerValue);
        }

        //自检: 停止录制, 把这次录制的波形保存为测试文件: 已上传的当即保存, 录制中的上传后(PostHandling)保存
        public void StopSaveTestFile(int parametersCount, int triggerPositionIndex, int triggerValue)
        {
            if (m_IsCanExitPage)
                Save("TestFile");
            else
                m_TestFileName = "TestFile";
            // The stop comes after the save decision, so m_IsCanExitPage is read as it was before
            // stopping.
            StopRec();
        }

        //界面切换: 以channelsCount个图表显示(见ChartListContainer.LayOutChartsForChannels)
        public void switchWindows(int channelsCount)
        {
            // The channel count goes into the shared Parameter.osciChannel before the layout call,
            // which takes no argument.
            Parameter.osciChannel = channelsCount;
            ChartListContainer.LayOutChartsForChannels();
        }

        //对比表: 第column列的第i行写入Parameter.GetData[i], 供下一次switchWindowType使用
        public void ContrastFiles(NPOI.HSSF.UserModel.HSSFSheet compareTable, int column)
        {
            // Rows are 0-based and match GetData positions, and a missing row or cell leaves the
            // old entry. For example, with column 2, the text of row 0's third cell goes to
            // GetData[0].
            for (int i = 0; i < Parameter.GetData.Length; i++)
            {
                NPOI.SS.UserModel.IRow row = compareTable.GetRow(i);
                if (row != null && row.GetCell(column) != null)
                {
                    Parameter.GetData[i] = row.GetCell(column).ToString();
                }
            }
        }

        //页面断开
        public void Disconnect(bool isCommunicationError = false)
        {
            // Clears both the field and the IsConnected property, disables the whole control and
            // passes the communication-error flag on to the chart container.
            m_IsConnected = false;
            IsConnected = false;
            this.IsEnabled = false;
            ChartListContainer.Disconnect(isCommunicationError);
        }

        //数组类观测源时, 数组索引取自数组索引框
        private void UpdateArrayIndex()
        {
            // Uses the same source for the index as com_Single_SelectionChanged's DebugData case;
            // outside array categories the index box is left alone.
            if (Parameter.isArrayParameter)
            {
                TBOX_SelectIndex.Text = TBOX_ArrayValue.Text;
            }
        }


    }




}
