/*
 * Edits one drive axis's operating mode, control source, analog-input settings and RS485/Modbus
 * settings in a WPF window. Connect builds a list of command names and a map from each name to the
 * control that shows it, then asks DataControlsUploader to fill those controls. The window stays
 * disabled until the upload-ended, download-ended or error handlers enable it again. Apply turns
 * the visible gain and filter values into 16.16 raw values, then sends a MotorOn query. The reply
 * reaches ServiceEndedEvent, which starts a DataControlsDownloader, and the download's end handler
 * uploads again. The selection handlers show, hide and move the analog-input rows to match
 * com_Mode and com_CtrlInportType.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System;
using LanleRia;
using PriveVel;
using BelviVo;
using System.Linq;
namespace CyleZo
{
    /// <summary>
    /// OperationMode.xaml 的交互逻辑
    /// </summary>
    public partial class OperationMode : Window
    {
        /// <summary>
        /// Command names, in the order handed to RetrieveData.CommandsListVision. The same list
        /// goes to the uploader, the downloader and DataControlsClear. It stays null until the
        /// first Connect builds it.
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// Maps each command name to the control that holds its value. It is built with the same
        /// twelve names as m_CommandsList, so every listed command has a control.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// Set to false by TextBox_KeyUp once the user types into a box. Set back to true by upload
        /// end, download end and Disconnect. IsCanExitPage reports it to the caller.
        /// </summary>
        private bool m_IsCanExitTool;
        /// <summary>
        /// Created once in the constructor and reused for every upload, so its two handlers are
        /// attached only once.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Sends the MotorOn query and the AInputMode command. Its ServiceEndedEvent is what starts
        /// each download.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Makes repeated Connect calls return early. Disconnect, IsCanExitPage and ThisClose clear
        /// it, and the next Connect then rebuilds the lists and uploads again.
        /// </summary>
        private bool m_IsConnected;
        /// <summary>
        /// Backing field for Axis. It stays null until a non-empty axis is set, and the upload,
        /// download and AInputMode paths then fall back to "A".
        /// </summary>
        private string m_Axis;
        /// <summary>
        /// Raised with this window as sender and fresh empty args when the uploader reports its
        /// end.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        /// <summary>
        /// Passes on the downloader's own sender and args, unlike the other two events.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;
        /// <summary>
        /// Raised after every error handled by ErrorEventHandler, including errors whose command
        /// name is not recognised. An error message with no "=" from a Move_Ptp_Absolute or
        /// Move_Ptp_Relative sender returns early and does not raise it.
        /// </summary>
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// This window's own state string: "first" at creation, null after Loaded and "Close" in
        /// Closing. btn_ScrewControl_Click reads the same-named field on ScrewConfigure, not this
        /// one.
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Taken from RetrieveData when fields are initialised, before the constructor body runs.
        /// btn_ScrewControl_Click swaps it for a fresh instance once that window reports "Close".
        /// </summary>
        private ScrewConfigure m_ScrewConfigure = RetrieveData.GetScrewConfigure();
        /// <summary>
        /// 构造函数
        /// </summary>
        public OperationMode()
        {
            // The named controls, such as IMG_Exit below, only exist after InitializeComponent has
            // run.
            InitializeComponent();
            m_IsCanExitTool = true;

            // 初始化下载控件
            m_DataControlsUploader = new DataControlsUploader();
            // Attached here, once per window. Handlers added on every upload would pile up on the
            // shared uploader.
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            // 禁用界面，防止连接成功之前，用户操作
            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            // Errors from the services object follow the same path as upload and download errors:
            // red marks where the command name is known, the window is enabled again and
            // ErrorEvent is raised.
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            // 注册服务函数准备结束事件handler
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsConnected = false;
        }
        /// <summary>
        /// 初始化命令列表
        /// </summary>
        /// <param name="commandsList">命令列表</param>
        private void InitCommandList(out List<string> commandsList)
        {
            // A new list on each call, so a reconnect does not add the names twice.
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("AInputMode", commandsList);
            RetrieveData.CommandsListVision("OperationMode", commandsList);
            RetrieveData.CommandsListVision("CtrlSource", commandsList);
            // AInGain[1] and AInFilt[1] are read from and written to the raw boxes txt_AInGain and
            // txt_AInFilt. The _1 boxes the user edits only show raw/65536.
            RetrieveData.CommandsListVision("AInGain[1]", commandsList);
            RetrieveData.CommandsListVision("AInOffset[1]", commandsList);
            RetrieveData.CommandsListVision("AInDB[1]", commandsList);
            RetrieveData.CommandsListVision("AInFilt[1]", commandsList);
            RetrieveData.CommandsListVision("AInputValue", commandsList);
            RetrieveData.CommandsListVision("RSCOMMode", commandsList);
            RetrieveData.CommandsListVision("ModbusBaud", commandsList);
            RetrieveData.CommandsListVision("COMID", commandsList);
            RetrieveData.CommandsListVision("ModbusDisTime", commandsList);
        }
        /// <summary>
        /// 界面上控件和命令行的字符串 的对应关系
        /// </summary>
        /// <param name="commandStringToControl">字典</param>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            // A new dictionary on each call. It must hold exactly the names in InitCommandList so
            // that every command sent or read has a control.
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("AInputMode", com_CtrlInportType, commandStringToControl);
            RetrieveData.CommandsDictVision("OperationMode", com_Mode, commandStringToControl);
            RetrieveData.CommandsDictVision("CtrlSource", com_CtrlSource, commandStringToControl);
            // Raw 16.16 boxes, not the visible _1 boxes. For example, a drive value of 98304 lands
            // in txt_AInGain, and txt_AInGain_TextChanged shows it as 1.500.
            RetrieveData.CommandsDictVision("AInGain[1]", txt_AInGain, commandStringToControl);
            RetrieveData.CommandsDictVision("AInOffset[1]", txt_AInOffset, commandStringToControl);
            RetrieveData.CommandsDictVision("AInDB[1]", txt_AInDB, commandStringToControl);
            RetrieveData.CommandsDictVision("AInFilt[1]", txt_AInFilt, commandStringToControl);
            RetrieveData.CommandsDictVision("AInputValue", txt_AInportvalue, commandStringToControl);
            // RSCOMMode is bound straight to its combo box. ModbusBaud goes through a text box
            // holding 1 to 4, which the code copies to and from COMB_ModbusBaud.
            RetrieveData.CommandsDictVision("RSCOMMode", COMB_RSComMode, commandStringToControl);
            RetrieveData.CommandsDictVision("ModbusBaud", txt_ModbusBaud, commandStringToControl);

            RetrieveData.CommandsDictVision("COMID", txt_COMID, commandStringToControl);
            RetrieveData.CommandsDictVision("ModbusDisTime", txt_ModbusDisTime, commandStringToControl);
        }
        #region 外部调用接口
        /// <summary>
        /// 连接函数
        /// </summary>
        public void Connect()
        {
            // 防止Connect函数被多次调用
            if (m_IsConnected)
            {
                // The lists are not rebuilt on a repeat call while connected.
                return;
            }
            // The lists are built before the connection check. Disconnect after a failed Connect
            // therefore still has a list and map to clear.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            // If no connection exists at the current index, the window stays disabled and
            // m_IsConnected stays false, so a later Connect retries the whole sequence.
            int state = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;

            if (FenreRelConnHandlerList.Instance.GetConnection(state) == null)
            {
                return;
            }
            // Enabled only for a moment: StartUploadingData disables the window again until
            // UploadEndedEventHandler runs.
            IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;
            StartUploadingData();
            RetrieveData.m_Status.GetOperationMode();

        }
        /// <summary>
        /// 断开函数
        /// </summary>
        /// <param name="isCommunicationError">是否造成此函数调用的原因是因为通讯中断</param>
        public void Disconnect(bool isCommunicationError = false)
        {
            // Empties every mapped control before the flags are reset.
            new DataControlsClear().StartClear(m_CommandsList, m_CommandStringToControl);
            // Exit is allowed after a disconnect even if edits were never applied.
            m_IsCanExitTool = true;
            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();
        }
        /// <summary>
        /// 当断开连接时，检查界面上是否有功能未应用给伺服，若有返回false，否则返回true
        /// </summary>
        /// <returns></returns>
        public bool IsCanExitPage()
        {
            // Reading the exit flag also marks the page as not connected, so the next Connect runs
            // in full.
            m_IsConnected = false;
            return m_IsCanExitTool;
        }
        /// <summary>
        /// 退出页面
        /// </summary>
        public void ThisClose()
        {
            // The flag is cleared before Close, which then raises Closing and runs
            // Window_Closing_1.
            m_IsConnected = false;
            Close();
        }
        #endregion

        #region 监听上传与下载的结束信号
        /// <summary>
        /// 上传结束信号处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // 允许用户操作界面
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    // Dispatcher.Invoke runs these changes on the window's UI thread and waits for
                    // them, whichever thread raised the event.
                    IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                }));
            // 允许退出
            m_IsCanExitTool = true;
            // 向外部conn转发上传结束信号
            if (UploadEndedEvent != null)
            {
                // Passes on a new empty FenreRelSimpleEventArgs rather than the uploader's args.
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        /// <summary>
        /// Attached to each new downloader that ServiceEndedEvent creates.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // 允许用户操作界面
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                    // Reads the values back from the drive after a download, so the controls show
                    // what the drive now holds. StartUploadingData disables the window again
                    // inside this same delegate, until the upload ends.
                    StartUploadingData();
                }));
            // 允许退出
            m_IsCanExitTool = true;
            // 向外部conn转发下载结束信号
            if (DownloadEndedEvent != null)
            {
                // Passes on the downloader's own sender and args.
                DownloadEndedEvent(sender, e);
            }
        }
        #endregion
        /// <summary>
        /// 错误信号的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Only errors from these two sender types carry a command name to mark in red. All
            // others go straight to enabling the window again and raising ErrorEvent.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // The command name is the text between the first character and the "=". For
                // "xAInDB[1]=5", pos is 9 and Substring(1, 8) gives "AInDB[1]".
                int pos = e.Message.IndexOf("=");
                if (pos < 0)
                {
                    // Returns before the window is enabled again and before ErrorEvent is raised.
                    return;
                }
                string commandStr = e.Message.Substring(1, pos - 1);
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate
                    {
                        // Only these six names get a red mark, so errors for AInputMode,
                        // ModbusBaud and the other mapped commands change no colour. Gain and
                        // filter mark both the raw box and the visible box.
                        switch (commandStr)
                        {
                            case "OperationMode":
                                com_Mode.Foreground = Brushes.Red;
                                break;
                            case "CtrlSource":
                                com_CtrlSource.Foreground = Brushes.Red;
                                break;
                            case "AInGain[1]":
                                txt_AInGain.Foreground = Brushes.Red;
                                txt_AInGain_1.Foreground = Brushes.Red;
                                break;
                            case "AInOffset[1]":
                                txt_AInOffset.Foreground = Brushes.Red;
                                break;
                            case "AInDB[1]":
                                txt_AInDB.Foreground = Brushes.Red;
                                break;
                            case "AInFilt[1]":
                                txt_AInFilt.Foreground = Brushes.Red;
                                txt_AInFilt_1.Foreground = Brushes.Red;
                                break;
                        }
                    }));
            }

            // 允许用户操作界面
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                   delegate
                   {
                       // Runs for every error that gets this far, but leaves m_IsCanExitTool as it
                       // was.
                       IsEnabled = true;
                       IMG_Exit.IsEnabled = true;
                   }));
            // 向外部conn转发错误信号
            if (ErrorEvent != null)
            {
                // The original error message is not passed on. Listeners receive empty args.
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        /// <summary>
        /// 函数服务结束入口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only the reply to a MotorOn query (a message with no "=") leads to a download. Set
            // commands and the AInputMode command are ignored here.
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate
                    {
                        IsEnabled = false;
                        IMG_Exit.IsEnabled = false;
                    }));
                // A new downloader for each query, so its handlers belong to this download only.
                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                downloader.ErrorEvent += ErrorEventHandler;

                // Same fallback as StartUploadingData: an axis that was never set is treated as
                // "A".
                string axis = Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }

                // A reply containing "0" or "1" starts the download of every mapped control. Any
                // other reply starts nothing, and the window stays disabled as set above.
                if (e.MessageFromController.Contains("0") || e.MessageFromController.Contains("1"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and LeftShift are used to move between fields (Shift+Tab), so they do not mark
            // the box as edited.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }
            // RoyalBlue marks a value that has not yet been applied. For the two _1 boxes, the
            // raw-to-display handlers set it back to Black.
            control.Foreground = Brushes.RoyalBlue;
            // Exit stays blocked until an upload or download ends, or until Disconnect.
            m_IsCanExitTool = false;
        }
        /// <summary>
        /// 上传数据
        /// </summary>
        private void StartUploadingData()
        {
            // Disabled until UploadEndedEventHandler enables the window again.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                  delegate
                  {
                      IsEnabled = false;
                      IMG_Exit.IsEnabled = false;
                  }));

            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }

            // The checks below read the controls as they stand when StartUploadingData returns.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
            // The items are plain strings from ComboBoxIni. The "16 - " prefix picks the
            // screwdriver entry in both languages. This only ever enables ScrewControl.
            if (com_CtrlSource.SelectedValue != null && com_CtrlSource.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "").StartsWith("16 - "))
            {
                ScrewControl.IsEnabled = true;
            }
            // Runs only when the combo has no selection. Text "1" to "4" maps to index 0 to 3, so
            // "3" selects index 2. Any other text leaves the combo empty.
            if (COMB_ModbusBaud.SelectedValue == null)
            {
                if (txt_ModbusBaud.Text == "1")
                {
                    COMB_ModbusBaud.SelectedIndex = 0;
                }
                else if (txt_ModbusBaud.Text == "2")
                {
                    COMB_ModbusBaud.SelectedIndex = 1;
                }
                else if (txt_ModbusBaud.Text == "3")
                {
                    COMB_ModbusBaud.SelectedIndex = 2;
                }
                else if (txt_ModbusBaud.Text == "4")
                {
                    COMB_ModbusBaud.SelectedIndex = 3;
                }
            }
        }


        /// <summary>
        /// 退出本程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closes without asking IsCanExitPage, so unapplied edits are dropped.
            ThisClose();

        }

        private void StartDownloading()
        {
            // Sends no data itself. It asks for MotorOn, and ServiceEndedEvent starts the real
            // download from the reply. Axis is passed as it is, possibly null.
            m_MotionGeneralServices.GetMotorOn(Axis);
        }
        // 点“应用数据”按钮的动作
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // The conversions must run first. They fill the hidden raw boxes txt_AInFilt and
            // txt_AInGain, which are the controls mapped to the drive commands. A box that does
            // not parse has shown its message, and Apply stops here.
            try
            {
                AInFiltConversion();
                AInGainConversion();
            }
            catch (Exception)
            {
                return;
            }
            // Reached only when both conversions succeeded. The download begins later, when the
            // MotorOn reply arrives.
            StartDownloading();
            if (com_CtrlSource.SelectedValue != null && com_CtrlSource.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "").StartsWith("16 - "))
            {
                ScrewControl.IsEnabled = true;
            }
            if (com_CtrlInportType.SelectedValue != null)
            {
                string axis = Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }
                // Compares the item text that ComboBox2_SelectionChanged copied into
                // txt_AInportModeText, and sends the leading digit as the AInputMode value.
                if (txt_AInportModeText.Text == "0-内部使用")
                {
                    m_MotionGeneralServices.AInputMode(axis, "0");
                }
                else if (txt_AInportModeText.Text == "1-外部模拟量输入")
                {
                    m_MotionGeneralServices.AInputMode(axis, "1");
                }
            }
            if (COMB_ModbusBaud.SelectedValue != null)
            {
                string axis = Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }
                // The reverse of the mapping in StartUploadingData: index 0 to 3 becomes text "1"
                // to "4", so index 2 gives "3". Writing the text fires
                // txt_ModbusBaud_TextChanged_1, which selects the same index again.
                if (COMB_ModbusBaud.SelectedIndex == 0)
                {
                    txt_ModbusBaud.Text = "1";
                }
                else if (COMB_ModbusBaud.SelectedIndex == 1)
                {
                    txt_ModbusBaud.Text = "2";
                }
                else if (COMB_ModbusBaud.SelectedIndex == 2)
                {
                    txt_ModbusBaud.Text = "3";
                }
                else if (COMB_ModbusBaud.SelectedIndex == 3)
                {
                    txt_ModbusBaud.Text = "4";
                }
            }
            // Called with null args to redraw the visible boxes from the raw values just written.
            // A typed 0.5 becomes 32768 and shows again as "0.500", and the Foreground goes back
            // to Black unless it is red.
            txt_AInFilt_TextChanged(null,null);
            txt_AInGain_TextChanged(null,null);
        }

        private void AInFiltConversion()
        {
            try
            {
                float s1 = txt_AInFilt_1.Text == "" ? 1 : float.Parse(txt_AInFilt_1.Text);
                // Stores the filter as 16.16 fixed point, truncated toward zero: 0.5 becomes 32768
                // and 1.25 becomes 81920. An empty box counts as 1 (65536). An exact 0 gives a raw
                // value of 1, not 0. Parse errors are shown and rethrown, so Apply stops before
                // StartDownloading.
                int result = s1 == 0 ? 1 : (int)(s1 * 65536);
                txt_AInFilt.Text = result.ToString();
            }
            catch (Exception)
            {
                MessageBox.Show("输入有误，请重新输入");
                throw;
            }
        }

        private void AInGainConversion()
        {
            try
            {
                float s1 = txt_AInGain_1.Text == "" ? 1 : float.Parse(txt_AInGain_1.Text);
                // Same 16.16 scaling as the filter, truncated toward zero, but an exact 0 stays 0.
                // For example, 2 gives 131072, -1.5 gives -98304, and an empty box gives 65536.
                int result = (int)(s1 * 65536);
                txt_AInGain.Text = result.ToString();
            }
            catch (Exception)
            {
                // After the message, the exception goes back to btn_Apply_Click, which returns
                // before StartDownloading.
                MessageBox.Show("输入有误，请重新输入");
                throw;
            }
        }
        // 点“重新获取”按钮的动作
        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first means any control the upload does not refill is left empty rather
            // than showing an old value. Index -1 on COMB_RSComMode also runs its handler's
            // non-zero branch, which shows the COM ID rows.
            COMB_RSComMode.SelectedIndex = -1;
            COMB_ModbusBaud.SelectedIndex = -1;
            txt_COMID.Clear();
            txt_ModbusDisTime.Clear();
            txt_AInGain.Clear();
            txt_AInFilt.Clear();
            StartUploadingData();
        }

        // 检查ComboBox...
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // One handler shared by several combo boxes. The sender decides which control is
            // marked.
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }
            if (control is ComboBox)
            {
                // A combo with exactly one item is never marked. Unlike TextBox_KeyUp, a selection
                // change does not block exit.
                if (((ComboBox)control).Items.Count == 1)
                {
                    return;
                }
            }
            control.Foreground = Brushes.RoyalBlue;


            //螺丝批控制
            if (com_CtrlSource.SelectedValue != null)
            {
                // The screwdriver entry shows the ScrewControl button. Any other selection hides
                // it and closes the ScrewConfigure window.
                if (com_CtrlSource.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "").StartsWith("16 - "))
                {
                    ScrewControl.Visibility = Visibility.Visible;
                }
                else
                {
                    ScrewControl.Visibility = Visibility.Hidden;
                    m_ScrewConfigure.Close();
                }
            }

            // Stores the control-source index where other code can read it. The value is -1 when
            // nothing is selected.
            Parameter.Control_mode = com_CtrlSource.SelectedIndex;

            // ComboBoxIni puts an empty item first, so index 2 is speed control and index 1 is
            // torque control. Position control, the blank item and no selection all fall to the
            // last branch.
            if (com_Mode.SelectedIndex == 2)
            {
                // comboboxStyle false means Chinese text and true means English, the same switch
                // ComboBoxIni uses.
                if (!Parameter.comboboxStyle)
                {
                    label_2.Content = "增益(count/s/mV)";
                    label_6.Content = "模拟量输入(count/s)";
                }
                else
                {
                    label_2.Content = "Gain(count/s/mV)";
                    label_6.Content = "Analog Input(count/s)";
                }
                lbAnalogQuantityType.Visibility = Visibility.Visible;
                com_CtrlInportType.Visibility = Visibility.Visible;

                // First placed at 290. The internal-input branch below then moves it up to 198.
                txt_AInport1.Visibility = Visibility.Visible;
                Canvas.SetTop(txt_AInport1, 290);
                Canvas.SetLeft(txt_AInport1, 165);

                // Index 0 is the internal input type: only the analog-value row is shown. Index 1,
                // or no selection, shows the filter, offset, DB, gain and input rows.
                if (com_CtrlInportType.SelectedIndex == 0)
                {
                    label_1.Visibility = Visibility.Visible;
                    txt_AInportvalue.Visibility = Visibility.Visible;
                    label_6.Visibility = Visibility.Visible;
                    txt_AInport1.Visibility = Visibility.Visible;
                    txt_AInGain_1.Visibility = Visibility.Hidden;
                    txt_AInOffset.Visibility = Visibility.Hidden;
                    txt_AInDB.Visibility = Visibility.Hidden;
                    txt_AInFilt_1.Visibility = Visibility.Hidden;
                    label_2.Visibility = Visibility.Hidden;
                    label_3.Visibility = Visibility.Hidden;
                    label_4.Visibility = Visibility.Hidden;
                    label_5.Visibility = Visibility.Hidden;
                    Canvas.SetTop(label_6, 192);
                    Canvas.SetLeft(label_6, 2);
                    Canvas.SetTop(txt_AInport1, 198);
                    Canvas.SetLeft(txt_AInport1, 165);
                    // The rs485 group sits just below the last visible row: 228 here, 320 with all
                    // rows shown, and 120 when analog input is off.
                    Canvas.SetTop(rs485, 228);
                }
                else
                {
                    label_1.Visibility = Visibility.Hidden;
                    txt_AInportvalue.Visibility = Visibility.Hidden;
                    txt_AInGain_1.Visibility = Visibility.Visible;
                    txt_AInOffset.Visibility = Visibility.Visible;
                    txt_AInDB.Visibility = Visibility.Visible;
                    txt_AInFilt_1.Visibility = Visibility.Visible;
                    label_2.Visibility = Visibility.Visible;
                    label_3.Visibility = Visibility.Visible;
                    label_4.Visibility = Visibility.Visible;
                    label_5.Visibility = Visibility.Visible;
                    label_6.Visibility = Visibility.Visible;
                    // Label rows are 31 apart (161, 192, 223, 254, 285). Each box sits 5 below its
                    // label, so the last box at 290 ends just above rs485 at 320.
                    Canvas.SetTop(label_5, 161);
                    Canvas.SetLeft(label_5, 2);
                    Canvas.SetTop(txt_AInFilt_1, 166);
                    Canvas.SetLeft(txt_AInFilt_1, 165);
                    Canvas.SetTop(label_3, 192);
                    Canvas.SetLeft(label_3, 2);
                    Canvas.SetTop(txt_AInOffset, 197);
                    Canvas.SetLeft(txt_AInOffset, 165);
                    Canvas.SetTop(label_4, 223);
                    Canvas.SetLeft(label_4, 2);
                    Canvas.SetTop(txt_AInDB, 228);
                    Canvas.SetLeft(txt_AInDB, 165);
                    Canvas.SetTop(label_2, 254);
                    Canvas.SetLeft(label_2, 2);
                    Canvas.SetTop(txt_AInGain_1, 259);
                    Canvas.SetLeft(txt_AInGain_1, 165);
                    Canvas.SetTop(label_6, 285);
                    Canvas.SetLeft(label_6, 2);
                    Canvas.SetTop(txt_AInport1, 290);
                    Canvas.SetLeft(txt_AInport1, 165);
                    Canvas.SetTop(rs485, 320);
                }
            }
            else if (com_Mode.SelectedIndex == 1)
            {
                // Torque mode uses the same layout as speed mode. Only the units in the two labels
                // differ (mA instead of count/s).
                if (!Parameter.comboboxStyle)
                {
                    label_2.Content = "增益(mA/mV)";
                    label_6.Content = "模拟量输入(mA)";
                }
                else
                {
                    label_2.Content = "Gain(mA/mV)";
                    label_6.Content = "Analog Input(mA)";
                }
                lbAnalogQuantityType.Visibility = Visibility.Visible;
                com_CtrlInportType.Visibility = Visibility.Visible;

                txt_AInport1.Visibility = Visibility.Visible;
                Canvas.SetTop(txt_AInport1, 290);
                Canvas.SetLeft(txt_AInport1, 165);

                if (com_CtrlInportType.SelectedIndex == 0)
                {
                    label_1.Visibility = Visibility.Visible;
                    txt_AInportvalue.Visibility = Visibility.Visible;
                    label_6.Visibility = Visibility.Visible;
                    txt_AInport1.Visibility = Visibility.Visible;
                    txt_AInGain_1.Visibility = Visibility.Hidden;
                    txt_AInOffset.Visibility = Visibility.Hidden;
                    txt_AInDB.Visibility = Visibility.Hidden;
                    txt_AInFilt_1.Visibility = Visibility.Hidden;
                    label_2.Visibility = Visibility.Hidden;
                    label_3.Visibility = Visibility.Hidden;
                    label_4.Visibility = Visibility.Hidden;
                    label_5.Visibility = Visibility.Hidden;
                    Canvas.SetTop(label_6, 192);
                    Canvas.SetLeft(label_6, 2);
                    Canvas.SetTop(txt_AInport1, 198);
                    Canvas.SetLeft(txt_AInport1, 165);
                    Canvas.SetTop(rs485, 228);
                }
                else
                {
                    label_1.Visibility = Visibility.Hidden;
                    txt_AInportvalue.Visibility = Visibility.Hidden;
                    txt_AInGain_1.Visibility = Visibility.Visible;
                    txt_AInOffset.Visibility = Visibility.Visible;
                    txt_AInDB.Visibility = Visibility.Visible;
                    txt_AInFilt_1.Visibility = Visibility.Visible;
                    label_2.Visibility = Visibility.Visible;
                    label_3.Visibility = Visibility.Visible;
                    label_4.Visibility = Visibility.Visible;
                    label_5.Visibility = Visibility.Visible;
                    label_6.Visibility = Visibility.Visible;
                    Canvas.SetTop(label_5, 161);
                    Canvas.SetLeft(label_5, 2);
                    Canvas.SetTop(txt_AInFilt_1, 166);
                    Canvas.SetLeft(txt_AInFilt_1, 165);
                    Canvas.SetTop(label_3, 192);
                    Canvas.SetLeft(label_3, 2);
                    Canvas.SetTop(txt_AInOffset, 197);
                    Canvas.SetLeft(txt_AInOffset, 165);
                    Canvas.SetTop(label_4, 223);
                    Canvas.SetLeft(label_4, 2);
                    Canvas.SetTop(txt_AInDB, 228);
                    Canvas.SetLeft(txt_AInDB, 165);
                    Canvas.SetTop(label_2, 254);
                    Canvas.SetLeft(label_2, 2);
                    Canvas.SetTop(txt_AInGain_1, 259);
                    Canvas.SetLeft(txt_AInGain_1, 165);
                    Canvas.SetTop(label_6, 285);
                    Canvas.SetLeft(label_6, 2);
                    Canvas.SetTop(txt_AInport1, 290);
                    Canvas.SetLeft(txt_AInport1, 165);
                    Canvas.SetTop(rs485, 320);

                }
            }
            else
            {                    
                // For any other mode, all analog rows and the input-type selector are hidden, and
                // rs485 moves up to 120.
                if (!Parameter.comboboxStyle)
                {
                    label_2.Content = "增益";
                    label_6.Content = "模拟量输入";
                }
                else
                {
                    label_2.Content = "Gain";
                    label_6.Content = "Analog Input";
                }
                label_1.Visibility = Visibility.Hidden;
                txt_AInportvalue.Visibility = Visibility.Hidden;
                label_5.Visibility = Visibility.Hidden;
                txt_AInFilt_1.Visibility = Visibility.Hidden;
                label_3.Visibility = Visibility.Hidden;
                txt_AInOffset.Visibility = Visibility.Hidden;
                label_4.Visibility = Visibility.Hidden;
                txt_AInDB.Visibility = Visibility.Hidden;
                label_2.Visibility = Visibility.Hidden;
                txt_AInGain_1.Visibility = Visibility.Hidden;
                label_6.Visibility = Visibility.Hidden;
                txt_AInport1.Visibility = Visibility.Hidden;
                lbAnalogQuantityType.Visibility = Visibility.Hidden;
                com_CtrlInportType.Visibility = Visibility.Hidden;
                Canvas.SetTop(rs485, 120);
            }
        }

        private void ComboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region 开关信号类型文本变化
            try
            {
                // Copies the chosen item's text for btn_Apply_Click to compare. When no item is
                // selected, the exception is swallowed and the old text stays.
                txt_AInportModeText.Text = com_CtrlInportType.SelectedItem.ToString().Replace("System.Windows.Controls.ComboBoxItem: ", "");
            }
            catch (Exception) { }
            #endregion

            // Repeats the layout for the current com_Mode. Unlike ComboBox_SelectionChanged, it
            // leaves the input-type selector, the colours and ScrewControl alone, and it puts
            // rs485 at 160 rather than 120 in the other-mode branch.
            if (com_Mode.SelectedIndex == 2)
            {
                if (!Parameter.comboboxStyle)
                {
                    label_2.Content = "增益(count/s/mV)";
                    label_6.Content = "模拟量输入(count/s)";
                }
                else
                {
                    label_2.Content = "Gain(count/s/mV)";
                    label_6.Content = "Analog Input(count/s)";
                }
                if (com_CtrlInportType.SelectedIndex == 0)
                {
                    label_1.Visibility = Visibility.Visible;
                    txt_AInportvalue.Visibility = Visibility.Visible;
                    label_6.Visibility = Visibility.Visible;
                    txt_AInport1.Visibility = Visibility.Visible;
                    txt_AInGain_1.Visibility = Visibility.Hidden;
                    txt_AInOffset.Visibility = Visibility.Hidden;
                    txt_AInDB.Visibility = Visibility.Hidden;
                    txt_AInFilt_1.Visibility = Visibility.Hidden;
                    label_2.Visibility = Visibility.Hidden;
                    label_3.Visibility = Visibility.Hidden;
                    label_4.Visibility = Visibility.Hidden;
                    label_5.Visibility = Visibility.Hidden;
                    Canvas.SetTop(label_6, 192);
                    Canvas.SetLeft(label_6, 2);
                    Canvas.SetTop(txt_AInport1, 198);
                    Canvas.SetLeft(txt_AInport1, 165);
                    Canvas.SetTop(rs485, 228);
                }
                else
                {
                    label_1.Visibility = Visibility.Hidden;
                    txt_AInportvalue.Visibility = Visibility.Hidden;
                    txt_AInGain_1.Visibility = Visibility.Visible;
                    txt_AInOffset.Visibility = Visibility.Visible;
                    txt_AInDB.Visibility = Visibility.Visible;
                    txt_AInFilt_1.Visibility = Visibility.Visible;
                    label_2.Visibility = Visibility.Visible;
                    label_3.Visibility = Visibility.Visible;
                    label_4.Visibility = Visibility.Visible;
                    label_5.Visibility = Visibility.Visible;
                    Canvas.SetTop(label_5, 161);
                    Canvas.SetLeft(label_5, 2);
                    Canvas.SetTop(txt_AInFilt_1, 166);
                    Canvas.SetLeft(txt_AInFilt_1, 165);
                    Canvas.SetTop(label_3, 192);
                    Canvas.SetLeft(label_3, 2);
                    Canvas.SetTop(txt_AInOffset, 197);
                    Canvas.SetLeft(txt_AInOffset, 165);
                    Canvas.SetTop(label_4, 223);
                    Canvas.SetLeft(label_4, 2);
                    Canvas.SetTop(txt_AInDB, 228);
                    Canvas.SetLeft(txt_AInDB, 165);
                    Canvas.SetTop(label_2, 254);
                    Canvas.SetLeft(label_2, 2);
                    Canvas.SetTop(txt_AInGain_1, 259);
                    Canvas.SetLeft(txt_AInGain_1, 165);
                    Canvas.SetTop(label_6, 285);
                    Canvas.SetLeft(label_6, 2);
                    Canvas.SetTop(txt_AInport1, 290);
                    Canvas.SetLeft(txt_AInport1, 165);
                    Canvas.SetTop(rs485, 320);

                }
            }
            else if (com_Mode.SelectedIndex == 1)
            {
                if (!Parameter.comboboxStyle)
                {
                    label_2.Content = "增益(mA/mV)";
                    label_6.Content = "模拟量输入(mA)";
                }
                else
                {
                    label_2.Content = "Gain(mA/mV)";
                    label_6.Content = "Analog Input(mA)"; 
                }
                if (com_CtrlInportType.SelectedIndex == 0)
                {
                    label_1.Visibility = Visibility.Visible;
                    txt_AInportvalue.Visibility = Visibility.Visible;
                    label_6.Visibility = Visibility.Visible;
                    txt_AInport1.Visibility = Visibility.Visible;
                    txt_AInGain_1.Visibility = Visibility.Hidden;
                    txt_AInOffset.Visibility = Visibility.Hidden;
                    txt_AInDB.Visibility = Visibility.Hidden;
                    txt_AInFilt_1.Visibility = Visibility.Hidden;
                    label_2.Visibility = Visibility.Hidden;
                    label_3.Visibility = Visibility.Hidden;
                    label_4.Visibility = Visibility.Hidden;
                    label_5.Visibility = Visibility.Hidden;
                    Canvas.SetTop(label_6, 192);
                    Canvas.SetLeft(label_6, 2);
                    Canvas.SetTop(txt_AInport1, 198);
                    Canvas.SetLeft(txt_AInport1, 165);
                    Canvas.SetTop(rs485, 228);
                }
                else
                {
                    label_1.Visibility = Visibility.Hidden;
                    txt_AInportvalue.Visibility = Visibility.Hidden;
                    txt_AInGain_1.Visibility = Visibility.Visible;
                    txt_AInOffset.Visibility = Visibility.Visible;
                    txt_AInDB.Visibility = Visibility.Visible;
                    txt_AInFilt_1.Visibility = Visibility.Visible;
                    label_2.Visibility = Visibility.Visible;
                    label_3.Visibility = Visibility.Visible;
                    label_4.Visibility = Visibility.Visible;
                    label_5.Visibility = Visibility.Visible;
                    Canvas.SetTop(label_5, 161);
                    Canvas.SetLeft(label_5, 2);
                    Canvas.SetTop(txt_AInFilt_1, 166);
                    Canvas.SetLeft(txt_AInFilt_1, 165);
                    Canvas.SetTop(label_3, 192);
                    Canvas.SetLeft(label_3, 2);
                    Canvas.SetTop(txt_AInOffset, 197);
                    Canvas.SetLeft(txt_AInOffset, 165);
                    Canvas.SetTop(label_4, 223);
                    Canvas.SetLeft(label_4, 2);
                    Canvas.SetTop(txt_AInDB, 228);
                    Canvas.SetLeft(txt_AInDB, 165);
                    Canvas.SetTop(label_2, 254);
                    Canvas.SetLeft(label_2, 2);
                    Canvas.SetTop(txt_AInGain_1, 259);
                    Canvas.SetLeft(txt_AInGain_1, 165);
                    Canvas.SetTop(label_6, 285);
                    Canvas.SetLeft(label_6, 2);
                    Canvas.SetTop(txt_AInport1, 290);
                    Canvas.SetLeft(txt_AInport1, 165);
                    Canvas.SetTop(rs485, 320);

                }
            }
            else
            {
                if (!Parameter.comboboxStyle)
                {
                    label_2.Content = "增益";
                    label_6.Content = "模拟量输入";
                }
                else
                {
                    label_2.Content = "Gain";
                    label_6.Content = "Analog Input";
                }
                label_1.Visibility = Visibility.Hidden;
                txt_AInportvalue.Visibility = Visibility.Hidden;
                label_5.Visibility = Visibility.Hidden;
                txt_AInFilt_1.Visibility = Visibility.Hidden;
                label_3.Visibility = Visibility.Hidden;
                txt_AInOffset.Visibility = Visibility.Hidden;
                label_4.Visibility = Visibility.Hidden;
                txt_AInDB.Visibility = Visibility.Hidden;
                label_2.Visibility = Visibility.Hidden;
                txt_AInGain_1.Visibility = Visibility.Hidden;
                label_6.Visibility = Visibility.Hidden;
                txt_AInport1.Visibility = Visibility.Hidden;
                Canvas.SetTop(rs485, 160);
            }
        }
        // 界面上的事件处理函数
        /// <summary>
        /// 处理螺丝批页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ScrewControl_Click(object sender, RoutedEventArgs e)
        {
            // A closed WPF Window cannot be shown again, so a fresh ScrewConfigure is taken from
            // RetrieveData. Connect runs before Axis is set to "A".
            if (m_ScrewConfigure.m_ONOFF == "Close")
            {
                m_ScrewConfigure = RetrieveData.GetScrewConfigure();
                m_ScrewConfigure.Show();
                m_ScrewConfigure.Connect();
                m_ScrewConfigure.Axis = "A";
            }
            else if(m_ScrewConfigure.m_ONOFF == "first")
            {
                // The first opening reuses the instance created with this window.
                m_ScrewConfigure.Show();
                m_ScrewConfigure.Connect();
                m_ScrewConfigure.Axis = "A";
            }
            else
            {
                // Already open: the existing window is hidden and shown again, without
                // reconnecting.
                m_ScrewConfigure.Hide();
                m_ScrewConfigure.Show();
            }
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // ComboBoxIni runs here, after the XAML has loaded, and uses the language setting in
            // force at load time.
            m_ONOFF = null;
            ComboBoxIni();
        }

        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            // Closing this window also closes the screwdriver window and tells RetrieveData. The
            // close is never cancelled.
            m_ONOFF = "Close";
            m_ScrewConfigure.Close();
            RetrieveData.OperationModeClose();
        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be down, which this mouse-down event
            // ensures.
            DragMove();
        }

        // 取消按钮
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            // Cancel drops unapplied edits by reading every value back from the drive.
            StartUploadingData();
        }

        /// <summary>
        /// 轴别
        /// </summary>
        public string Axis
        {
            set
            {
                // Null or empty values are ignored, so the last real axis is kept.
                if (value == null || value == "")
                {
                    return;
                }
                m_Axis = value;
            }
            get
            {
                return m_Axis;
            }
        }

        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tbox = sender as TextBox;

            // Only the first change is checked. If it added text and the whole box no longer
            // parses as a double, the added span is removed and the caret goes back to where it
            // started. "12" plus "a" becomes "12" again, and a lone "-" or "." is also removed.
            var c = new TextChange[e.Changes.Count]; e.Changes.CopyTo(c, 0);
            int offset = c[0].Offset;

            if (c[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(tbox.Text, out num))
                {
                    // Setting Text raises TextChanged again, but that change only removes text, so
                    // the check does not run a second time.
                    tbox.Text = tbox.Text.Remove(offset, c[0].AddedLength);
                    tbox.Select(offset, 0);
                }
            }
        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Lets through only digits, "." and "-". Setting Handled to true drops the typed text.
            Regex re = new Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void ServoTitle_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        public static void BringToFront(Button element)
        {
            if (element == null)
                return;

            var panel = element.Parent as Canvas;

            if (panel == null)
                return;

            // The element's own Z index is left out, and it is placed one above the highest of the
            // others. With others at 0, 3 and 1 it gets 4. A Canvas holding only this element
            // leaves the sequence empty, and Max then throws.
            int maxZ = panel.Children.OfType<UIElement>()
                         .Where(x => x != element)
                         .Select(x => System.Windows.Controls.Panel.GetZIndex(x))
                         .Max();
            System.Windows.Controls.Panel.SetZIndex(element, maxZ + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void txt_AInportModeText_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            txt_AInportModeText.Text = txt_AInportModeText.Text;
        }

        private void com_CurrLimMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ComboBoxIni()
        {
            if (LanleRia.Parameter.comboboxStyle == false)
            {
                List<string> opm = new List<string>();
                opm.Clear();
                // The blank first item lines up the indexes tested elsewhere: 1 is torque, 2 is
                // speed and 3 is position.
                opm.Add("");
                opm.Add("力矩控制");
                opm.Add("速度控制");
                opm.Add("位置控制");
                this.com_Mode.ItemsSource = opm;

                List<string> lv1 = new List<string>();
                lv1.Clear();
                lv1.Add("脉冲与方向");
                lv1.Add("CAN Open");
                lv1.Add("模拟");
                lv1.Add("内部程序");
                lv1.Add("只有ZTUNER");
                this.com_Source.ItemsSource = lv1;

                List<string> cs = new List<string>();
                cs.Clear();
                cs.Add("0 - 不使用");
                // btn_Apply_Click, StartUploadingData and ComboBox_SelectionChanged look for the
                // "16 - " prefix, so the screwdriver item must keep it in both languages.
                cs.Add("1 - EtherCAT");
                cs.Add("16 - 螺丝批");
                this.com_CtrlSource.ItemsSource = cs;

                List<string> cipy = new List<string>();
                cipy.Clear();
                // The leading digit of each item is the AInputMode value that btn_Apply_Click
                // sends.
                cipy.Add("0-内部使用");
                cipy.Add("1-外部模拟量输入");

                this.com_CtrlInportType.ItemsSource = cipy;
            }
            else
            {
                List<string> opm = new List<string>();
                opm.Clear();
                opm.Add("");
                // Same order as the Chinese lists, so an index means the same thing in either
                // language.
                opm.Add("Torque Control");
                opm.Add("Speed Control");
                opm.Add("Position Control");
                this.com_Mode.ItemsSource = opm;

                List<string> lv1 = new List<string>();
                lv1.Clear();
                lv1.Add("PulseAndDirection");
                lv1.Add("CAN Open");
                lv1.Add("Simulation");
                lv1.Add("InternalProgram");
                lv1.Add("OnlyZTUNER");
                this.com_Source.ItemsSource = lv1;

                List<string> cs = new List<string>();
                cs.Clear();
                cs.Add("0 - None");
                cs.Add("1 - EtherCAT");
                cs.Add("16 - Screwdriver");
                this.com_CtrlSource.ItemsSource = cs;

                List<string> cipy = new List<string>();
                cipy.Clear();
                cipy.Add("0-Internal");
                cipy.Add("1-ExternalAnalogInput");
                this.com_CtrlInportType.ItemsSource = cipy;
            }
        }

        private void Slider_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void txt_ModbusBaud_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // Runs whenever the uploader or btn_Apply_Click writes the text. "1" to "4" selects
            // index 0 to 3, and other text leaves the combo unchanged.
            if (txt_ModbusBaud.Text != "")
            {
                if (txt_ModbusBaud.Text == "1")
                {
                    COMB_ModbusBaud.SelectedIndex = 0;
                }
                if (txt_ModbusBaud.Text == "2")
                {
                    COMB_ModbusBaud.SelectedIndex = 1;
                }
                if (txt_ModbusBaud.Text == "3")
                {
                   COMB_ModbusBaud.SelectedIndex = 2;
                }
                if (txt_ModbusBaud.Text == "4")
                {
                    COMB_ModbusBaud.SelectedIndex = 3;
                }
            }
        }

        private void COMB_RSComMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 shows only the baud-rate row and shrinks rs485 to 76. Any other index,
                // including -1 after btn_Read_Click, shows the COM ID and time rows at 60 and 90
                // in a 136-high group. Any exception is swallowed.
                if (COMB_RSComMode.SelectedIndex == 0)
                {
                    txt_COMID.Visibility = Visibility.Hidden;
                    lb_spid.Visibility = Visibility.Hidden;
                    txt_ModbusDisTime.Visibility = Visibility.Hidden;
                    lb_ModbusDisTime.Visibility = Visibility.Hidden;
                    rs485.Height = 76;
                    
                    Canvas.SetTop(COMB_ModbusBaud, 30);
                    Canvas.SetTop(lb_BaudRate, 30);
                }
                else
                {
                    txt_COMID.Visibility = Visibility.Visible;
                    lb_spid.Visibility = Visibility.Visible;
                    txt_ModbusDisTime.Visibility = Visibility.Visible;
                    lb_ModbusDisTime.Visibility = Visibility.Visible;
                    rs485.Height = 136;
                    Canvas.SetTop(COMB_ModbusBaud, 30);
                    Canvas.SetTop(lb_BaudRate, 30);
                    Canvas.SetTop(lb_spid, 60);
                    Canvas.SetTop(txt_COMID, 60);
                    Canvas.SetTop(txt_ModbusDisTime, 90);
                    Canvas.SetTop(lb_ModbusDisTime, 90);
                }
            }
            catch { }
        }

        private void COMB_ModbusBaud_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #region 只允许输入整数
        private void tb_PreviewTextInput_1(object sender, TextCompositionEventArgs e)
        {
            // Digits only: any typed text that holds another character is dropped.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }
        private void tb_PreviewTextInput_2(object sender, TextCompositionEventArgs e)
        {
            // Allows a "." only if the box has none yet. The check looks at the whole current
            // text, so a selected "." being typed over still counts.
            if (e.Text == ".")
            {
                if ((sender as TextBox).Text.Contains("."))
                {
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;

                }
            }
            else
            {
                Regex re = new Regex("[^0-9.]+");
                e.Handled = re.IsMatch(e.Text);
            }
        }
    #endregion

        private void txt_AInGain_1_LostFocus(object sender, RoutedEventArgs e)
        {
            // An emptied box is filled again from the raw value, so raw 98304 shows as "1.500".
            if (txt_AInGain_1.Text == "")
            {
                txt_AInGain_TextChanged(null, null);
            }
            if (txt_AInGain_1.Text.IndexOf('.') > -1)
            {
                // Keeps at most three decimals by truncating, not rounding. In "1.23456" the point
                // is at 1, the length is 7, 7 - 1 = 6 > 3, and Substring(0, 5) gives "1.234".
                if ((txt_AInGain_1.Text.Length - txt_AInGain_1.Text.IndexOf('.')) > 3)
                {
                    txt_AInGain_1.Text = txt_AInGain_1.Text.Substring(0, (txt_AInGain_1.Text.IndexOf('.') + 4));
                }
            }
            try
            {
                // 0x7FFF is 32767, the largest gain whose 16.16 value still fits in an int. Text
                // that does not parse is left for Apply to report.
                float gain;
                // The capped value turns into 32767 * 65536 = 2147418112 in AInGainConversion.
                if (float.TryParse(txt_AInGain_1.Text, out gain) && gain > 0x7FFF)
                {
                    System.Windows.MessageBox.Show("输入值超出范围！", "警告");
                    txt_AInGain_1.Text = "32767";
                }
            }
            catch (Exception)
            {

                throw;
            }
            }

        private void txt_AInGain_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An empty raw box shows "0.000". The format rounds: 100000/65536 is about 1.5259
                // and shows as "1.526".
                float s1 = txt_AInGain.Text == "" ? 0 : float.Parse(txt_AInGain.Text);
                txt_AInGain_1.Text = (s1 / 65536).ToString("0.000");
                // A box marked red by ErrorEventHandler stays red. Any other colour, including the
                // RoyalBlue edit mark, goes back to Black.
                if (txt_AInGain_1.Foreground == Brushes.Red)
                {
                    txt_AInGain_1.Foreground = Brushes.Red;
                }
                else
                {
                    txt_AInGain_1.Foreground = Brushes.Black;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void txt_AInFilt_1_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txt_AInFilt_1.Text == "")
            {
                txt_AInFilt_TextChanged(null, null);
            }
            // The same three-decimal truncation as the gain box, but the filter has no upper cap.
            if (txt_AInFilt_1.Text.IndexOf('.') > -1)
            {
                if ((txt_AInFilt_1.Text.Length - txt_AInFilt_1.Text.IndexOf('.')) > 3)
                {
                    txt_AInFilt_1.Text = txt_AInFilt_1.Text.Substring(0, (txt_AInFilt_1.Text.IndexOf('.') + 4));
                }
            }
        }
        private void txt_AInFilt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Raw 32768 shows as "0.500". The raw value 1 that AInFiltConversion stores for an
                // entered 0 shows as "0.000", since 1/65536 is about 0.0000153.
                float s1 = txt_AInFilt.Text == "" ? 0 : float.Parse(txt_AInFilt.Text);
                txt_AInFilt_1.Text = (s1 / 65536).ToString("0.000");
                // The same colour rule as the gain box: red stays red, anything else becomes
                // Black.
                if (txt_AInFilt_1.Foreground == Brushes.Red)
                {
                    txt_AInFilt_1.Foreground = Brushes.Red;
                }
                else
                {
                    txt_AInFilt_1.Foreground = Brushes.Black;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
