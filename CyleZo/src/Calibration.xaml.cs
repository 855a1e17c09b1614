/*
 * Runs a single-axis calibration window whose text boxes hold five motion parameters. Connect
 * builds a command-name list and a name-to-text-box map, and an uploader and a downloader both
 * take that pair. The window stays disabled while either transfer runs. Apply queries motor-on
 * state, the reply handler starts the download, and the end of the download starts a fresh upload.
 * Jog buttons send the parameters as text commands for axis A before motion begins, and Set Zero
 * stores the displayed position in an XML file.
 */
using LanleRia;
using VelraZo;
using PriveVel;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Timers;
using System.Windows.Threading;

namespace CyleZo
{
    /// <summary>
    /// Calibration.xaml 的交互逻辑
    /// </summary>
    public partial class Calibration : Window
    {

        /// <summary>
        /// 窗体是否可以关闭
        /// </summary>
        private bool m_IsCanExitTool;
        /// <summary>
        /// 单电机的通用命令服务类
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// 当前处理的轴
        /// </summary>
        private string m_Axis;
        /// <summary>
        /// 当前是否已连接
        /// </summary>
        private bool m_IsConnected;
        /// <summary>
        /// 数值控件数据的上传类
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// 命令字符串列表
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// 控件所对应的命令字符串列表
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;
        private Dictionary<string, string> m_CommandStringToString;
        /// <summary>
        /// 从在线程界面传过来的命令流
        /// </summary>
        private List<string> m_MessagesList;
        /// <summary>
        /// 发送命令队列序列类
        /// </summary>
        private CommandListSender m_CommandListSender;
        /// <summary>
        /// Set to true by both Disconnect and the close handler, after the window has been closed.
        /// </summary>
        public bool m_IsClose; //是否关闭
        /// <summary>
        /// Holds the most recently constructed window; each call to the constructor overwrites it.
        /// </summary>
        public static Calibration instance;
        /// <summary>
        /// Holds "first" after construction, null once the window has loaded, and "Close" after
        /// either close path.
        /// </summary>
        public string m_ONOFF = "first"; //初测界面
        /// <summary>
        /// Absolute path under the application base directory of the XML file that writeConfigFiles
        /// updates when zero is set.
        /// </summary>
        public string xmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml"); //初测标定

        /// <summary>
        /// 上传数据完成事件
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        /// <summary>
        /// 下载数据完成事件
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;
        /// <summary>
        /// 错误事件
        /// </summary>
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// 构造函数
        /// </summary>
        public Calibration()
        {
            InitializeComponent();
            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += this.UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += this.ErrorEventHandler;
            // The window, exit image included, stays disabled until Connect finds a connection or
            // a transfer-end or error handler wired here re-enables it.
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += this.ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += this.ServiceEndedEvent;
            m_IsConnected = false;
            m_IsClose = false;
            instance = this;
        }

        /// <summary>
        /// 轴号
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
            set { m_Axis = value; }
        }

        /// <summary>
        /// 服务结束事件
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">参数</param>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only a MotorOn query, meaning a sent message without "=", starts the download; the
            // reply to a MotorOn assignment does not. The reply is then checked for "0" or "1",
            // and either digit starts the same download. A reply with neither digit starts none.
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));
                // A new downloader is created for each reply, so handlers are wired to that
                // instance only.
                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += this.DownloadEndedEventHandler;
                downloader.ErrorEvent += this.ErrorEventHandler;
                string axis = Axis;
                // An unset or empty Axis falls back to "A", the same default the upload path uses.
                if (axis == null || axis == "")
                {
                    axis = "A";
                }
                if (e.MessageFromController.Contains("0"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
            }
        }


        /// <summary>
        /// 下载完成事件的事件处理
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">参数</param>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-enables the window and then starts an upload inside the same dispatcher call. As
            // a result, after every download the controls are refilled by a fresh upload, and the
            // window is disabled again until that upload ends.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
                StartUploadingData();
            }));
            m_IsCanExitTool = true;
            if (DownloadEndedEvent != null)
            {
                // Forwards the downloader's sender and arguments unchanged, whereas the upload and
                // error events are raised with new, empty arguments.
                DownloadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// 上传完成事件的事件处理
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">参数</param>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }

        }
        /// <summary>
        /// 文本框值改变事件
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">参数</param>
        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab and left Shift are skipped, so moving focus with Tab or Shift+Tab does not mark
            // a field as edited.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control control = sender as Control; //强转
            if (control == null)
            {
                return;
            }
            // RoyalBlue marks the box as edited; m_IsCanExitTool stays false until a transfer end
            // or Disconnect sets it again.
            control.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }

        /// <summary>
        /// 初始化要通过文本框提交的命令集
        /// </summary>
        /// <param name="isWithJerk">是否启用加加速度功能</param>
        /// <param name="commandList">命令列表</param>
        private void InitCommandList(bool isWithJerk, out List<string> commandsList)
        {
            // Adds the same five names, in the same order, that InitCommandStringToControl pairs
            // with text boxes. Both structures are always passed together to the uploader, the
            // downloader and the cleaner.
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("EncZeroValue", commandsList);
        }

        /// <summary>
        /// 建立内存命令到值的映射
        /// </summary>
        /// <param name="isWithJerk">是否启用加加速度功能</param>
        /// <param name="commandStringToControl">命令到控件的映射</param>
        private void InitCommandStringToControl(bool isWithJerk, out Dictionary<string, Control> commandStringToControl)
        {
            // Keys match the names in InitCommandList, and each value is the text box that shows
            // that command's value.
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("Accel", txt_Acc, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", txt_Dec, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", txt_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", txt_Wait, commandStringToControl);
            RetrieveData.CommandsDictVision("EncZeroValue", txt_EncValue, commandStringToControl);
        }

        /// <summary>
        /// 错误事件的事件处理
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">参数</param>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Errors from the two point-to-point move senders are ignored unless their message
            // contains "=". Any other error re-enables the window and raises ErrorEvent with empty
            // arguments, so the original message is not passed on.
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int pos = e.Message.IndexOf("=");
                if (pos < 0)
                {
                    return;
                }
            }
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 连接相应柜子
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected) //若已连接，再次连接也只是刷新界面
            {
                return;
            }
            // The list and map are built before the connection check, so they exist for
            // Disconnect's cleaner even when no connection is found.
            InitCommandList(true, out m_CommandsList);
            InitCommandStringToControl(true, out m_CommandStringToControl);
            this.IsEnabled = false;//先无效，等待连接成功
            IMG_Exit.IsEnabled = false;
            // With no connection at the current index, the method returns with the window still
            // disabled and m_IsConnected false, so a later call to Connect tries again.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;
            StartUploadingData();
        }

        /// <summary>
        /// 断开与相应柜子的连接
        /// </summary>
        /// <param name="isCommunicationError">是否因为通讯故障导致</param>
        public void Disconnect(bool isCommunicationError = false)
        {
            // Clearing runs first, while the command list and map are still set, which requires
            // Connect or the load handler to have built them.
            DataControlsClear cleaner = new DataControlsClear();
            cleaner.StartClear(m_CommandsList, m_CommandStringToControl);
            m_IsCanExitTool = true;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();
            // Close runs before the flags and RetrieveData.CalibrationClose are updated, so code
            // running during closing still sees m_IsClose as false.
            this.Close();
            m_ONOFF = "Close"; //初测界面
            RetrieveData.CalibrationClose();
            m_IsClose = true;
        }

        /// <summary>
        /// 开始上传数据到该工具
        /// </summary>
        private void StartUploadingData()
        {
            // Disables the window for the whole transfer; UploadEndedEventHandler or
            // ErrorEventHandler enables it again.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }));
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// 开始下载数据到该工具
        /// </summary>
        private void StartDownloading()
        {
            // Only queries motor-on state for Axis, without the "A" fallback; the download itself
            // starts in ServiceEndedEvent when the reply arrives.
            this.m_MotionGeneralServices.GetMotorOn(Axis);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by this element; DragMove requires the left button to
            // be down, which this handler guarantees.
            this.DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Follows the same closing steps as Disconnect, but does not clear the controls or
            // disconnect the uploader.
            this.Close();
            m_ONOFF = "Close"; //初测关闭界面
            RetrieveData.CalibrationClose();
            m_IsClose = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Starts an upload rather than a download, so edited boxes are refilled instead of
            // applied.
            StartUploadingData();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ONOFF = null;
            // Repeats the constructor's setup: a new uploader and a new motion service replace the
            // earlier ones and are wired to the same handlers. m_IsConnected is reset, so Connect
            // runs its full path.
            InitializeComponent();
            InitCommandList(true, out m_CommandsList);
            InitCommandStringToControl(true, out m_CommandStringToControl);
            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += this.UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += this.ErrorEventHandler;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += this.ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += this.ServiceEndedEvent;
            m_IsConnected = false;
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\Images\标定\初测标定.png");
            // The image is loaded from a file under the application base directory through an
            // absolute file URI.
            Image1.Source = new BitmapImage(new Uri(filePath));
        }

        public static string[] PValue = new string[] { "", "", "", "", "", "", "" };//PValue[3] 标定界面，多点值
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text_btn_switch = sender as TextBox;

            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            // Only the first change is inspected; its offset and added length locate the inserted
            // text.
            int change = changes[0].Offset;
            //只有加的时候才需要判断是否符合格式
            if (changes[0].AddedLength > 0)
            {
                double newValue = 0;
                // Checks the whole text, not only the inserted part. For example, "12" plus "a" at
                // offset 2 gives "12a", which fails to parse, so "a" is cut and the caret stays at
                // 2. A "-" typed into an empty box is also removed, while "-" inserted before "5"
                // gives "-5" and is kept.
                if (!double.TryParse(text_btn_switch.Text, out newValue))
                {
                    text_btn_switch.Text = text_btn_switch.Text.Remove(change, changes[0].AddedLength);
                    text_btn_switch.Select(change, 0);
                }
            }
        }

        private void tb_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            // Blocks any input chunk that contains a character other than a digit, '.' or '-': "a"
            // or "1a" is rejected and "5" passes. The position of '-' and the number of dots are
            // not checked here.
            e.Handled = re.IsMatch(e.Text);
        }

        /// <summary>
        ///     选中按钮分离
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null) return;
            var parent = element.Parent as Canvas;
            if (parent == null) return;

            // Needs at least one other child in the Canvas; with none, Max gets an empty sequence
            // and throws. Example: siblings at Z-index 0, 3 and 1 put the element at 4.
            var maxZ = parent.Children.OfType<UIElement>().Where(x => x != element).Max(x => Canvas.GetZIndex(x));

            // Canvas.GetZIndex and Panel.SetZIndex use the same attached property, so the value
            // read and the value written agree.
            Panel.SetZIndex(element, maxZ + 1);
        } 
 
 
        /// <summary>
        ///     最小化窗体
        /// </summary>
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }


        private void BTN_AbsolutFwd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Trim removes '-' from both ends, so a forward jog always uses a positive value:
                // "-200" becomes "200". int.Parse then validates the text, and a value such as
                // "1.5" throws and is shown before anything is sent.
                txt_Speed.Text = txt_Speed.Text.Trim('-');
                ContinuousRelative(int.Parse(txt_Speed.Text));
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void BTN_AbsolutBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Backward keeps a text that already contains '-' and otherwise prefixes one, so
                // "200" becomes "-200"; text with '-' in the middle, such as "2-00", fails in
                // int.Parse.
                if(txt_Speed.Text.Contains("-"))
                {
                    ContinuousRelative(int.Parse(txt_Speed.Text));
                }
                else
                {
                    txt_Speed.Text = "-" + txt_Speed.Text;
                    ContinuousRelative(int.Parse(txt_Speed.Text));
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 连续下发正向正向/负向运动指令
        /// </summary>
        /// <param name="Speed">速度</param>
        public void ContinuousRelative(int Speed)
        {
            // Writes "A" into m_Axis, which also changes what Axis returns afterwards for Stop and
            // for downloads.
            m_Axis = "A";//单轴操作
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            // The commands are built from the text boxes, not from the Speed argument, which the
            // callers use only as a parse check. With txt_Speed "-200" and txt_Acc "1000", the
            // first two commands are "ASpeed=-200\r" and "AAccel=1000\r".
            m_MessagesList.Add(m_Axis + "Speed=" + txt_Speed.Text + "\r"); //实际速度
            m_MessagesList.Add(m_Axis + "Accel=" + txt_Acc.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + txt_Dec.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + txt_Wait.Text + "\r");
            // The parameters go out as one batch before the mode, motor-on and begin calls, so
            // motion starts with the values just entered. Mode 0 is used here, while Relative uses
            // 1 or 2.
            m_CommandListSender.Send(m_MessagesList, true);  
            m_MotionGeneralServices.GetMotionStat(m_Axis);
            m_MotionGeneralServices.SetMotionMode(m_Axis, 0);
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
        }

        /// <summary>
        /// 下发相对运动指令
        /// </summary>
        public void Relative(int direction, bool roundtrip)//方向
        {
            m_Axis = "A";//单轴操作
            m_CommandListSender = new CommandListSender();
            // The relative target is set before the parameter batch; roundtrip selects mode 2,
            // otherwise mode 1.
            m_MotionGeneralServices.SetRelTrgt(m_Axis, direction);
            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed=" + txt_Speed.Text + "\r"); //实际速度
            m_MessagesList.Add(m_Axis + "Accel=" + txt_Acc.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel=" + txt_Dec.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait=" + txt_Wait.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
            if(roundtrip)
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, 2);
            }
            else
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, 1);
            }
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
            
        }

        private void BTN_Stop_Click(object sender, RoutedEventArgs e)
        {
            // Stops Axis and then sets three shared Parameter fields, so this button also affects
            // any code that reads those load-test flags.
            m_MotionGeneralServices.Stop(Axis);
            LanleRia.Parameter.loadTestingStop = true; //跳出负载检测
            LanleRia.Parameter.m_LoadingTestType = false; //跳出负载检测按钮标志
            LanleRia.Parameter.Check_Load_Testing_Threading = "off"; //带有负载检测
        }

        /// <summary>
        /// 置零
        /// </summary>
        private void BTN_SetZero_Click(object sender, RoutedEventArgs e)
        {
            // Zeroes the axis first, then stores whatever txt_Pos shows at click time, not a
            // position read back after SetZero.
            m_MotionGeneralServices.SetZero(Axis);
            writeConfigFiles();//写入文件
            System.Windows.MessageBox.Show("已置零", "提示");
        }

        /// <summary>
        /// 写入XML（零点位置）
        /// </summary>
        private void writeConfigFiles()//初测标定
        {
            // Removes commas so display grouping does not reach the file: "1,234,567.5" is stored
            // as "1234567.5".
            string txt_zero = txt_Pos.Text.ToString().Replace(",", "");
            XmlWriter.writeNodeValue(xmlpath, "初测界面//零点位置", txt_zero);
        }

        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.MotorOn(m_Axis);
        }
        /// <summary>
        /// 加逗号
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        protected string FormatMoney(string money)
        {
            // Example: "-1234567.89" splits into the sign "-", the fraction ".89" and the integer
            // part "1234567". That becomes "1234" and "567", recursion turns "1234" into "1,234",
            // and the result is "-1,234,567.89".
            int i = money.IndexOf("-");
            string fuhao = string.Empty;
            // A minus sign anywhere sets the sign, but Substring(1) drops the first character, so
            // the sign is expected in front.
            if (i != -1)
            {
                fuhao = "-";
                money = money.Substring(1);
            }

            int j = money.IndexOf(".");
            string xiaoshu = string.Empty;
            if (j != -1)
            {
                xiaoshu = money.Substring(j);
                money = money.Substring(0, j);
            }

            // Integer parts of three digits or fewer are returned as they are; longer ones get a
            // comma before the last three digits, and the left part is grouped again when it still
            // has more than three digits.
            if (money.Length > 3)
            {
                string left = money.Substring(0, money.Length - 3);
                string right = money.Substring(money.Length - 3, 3);
                if (left.Length > 3)
                    return fuhao + FormatMoney(left) + "," + right + xiaoshu;
                else
                    return fuhao + left + "," + right + xiaoshu;
            }
            else
                return fuhao + money + xiaoshu;
        }

        public void getData()
        {
            // Marshals to the UI thread so the method can be called from other threads; txt_Pos
            // takes entry 14 and txt_AuxPos takes entry 8 of Parameter.drPageList.
            this.Dispatcher.Invoke(new Action(() =>
            {
                txt_Pos.Text = Parameter.drPageList[14];
                txt_AuxPos.Text = Parameter.drPageList[8];
            }));
        }
    }
}
