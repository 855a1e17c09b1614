/*
 * Shows product information for a connected device. On load it builds a list of ten register names
 * and a map from each name to a text box, then passes both to DataControlsUploader with axis "A".
 * Text-changed handlers on those boxes decode the raw values into a serial number, model code,
 * version number, hardware version, date code and device type, mostly by formatting integers as
 * hexadecimal and mapping single digits to letters. The window stays disabled while an upload or
 * download runs; the end and error handlers re-enable it and then raise this window's own event.
 * The list and map must exist before any upload or download starts.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PriveVel;
using LanleRia;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;
using BelviVo;
using System.Windows.Controls;
using System.Linq;

namespace CyleZo
{
    /// <summary>
    /// ProductInformation.xaml 的交互逻辑
    /// </summary>
    public partial class ProductInformation : Window
    {        
        #region private members
        /// <summary>
        /// Public flag that both close paths set to true after the window is closed and
        /// RetrieveData has been notified.
        /// </summary>
        public bool m_IsClose = false;
        /// <summary>
        /// Replaced twice during loading: once in Window_Loaded_1 and again in Getinfo. The
        /// instance created last is the one that runs the first upload and receives Disconnect.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Created on load; its ServiceEndedEvent is what starts a download in ServiceEndedEvent.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Stays null until a non-empty value is assigned through Axis; readers fall back to "A"
        /// while it is null or empty.
        /// </summary>
        private string m_Axis = null;
        /// <summary>
        /// Ordered register names passed to every upload, download and clear call; rebuilt by
        /// InitCommandList on load and on every Connect.
        /// </summary>
        private List<string> m_CommandsList;
        private List<Control> Tboxlist = new List<Control>();

        private Dictionary<string, System.Windows.Controls.Control> m_CommandStringToControl;//是一个key和value类型的类

        private bool Istrue;
        /// <summary>
        /// Guards Connect so that a second call while connected does not start another upload;
        /// Disconnect resets it.
        /// </summary>
        private bool m_IsConnected = false;
        private bool m_IsCanExitTool = true;
        /// <summary>
        /// Starts as "first", is set to null in Window_Loaded_1 and to "Close" by both close paths.
        /// </summary>
        public string m_ONOFF = "first";
        #endregion private members

        #region property
        /// <summary>
        /// Public axis used for uploads and downloads; when it is null or empty, StartUploadingData
        /// and ServiceEndedEvent use "A" instead.
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
            // The setter silently ignores null and "", so once an axis is set it cannot be cleared
            // back to the "A" default through this property.
            set
            {
                //防止非正常赋值
                if (value == null || value == "")
                {
                    return;
                }
                m_Axis = value;
            }
        }
        #endregion property

        #region Event
        //有点儿类似订阅，发布的意思
        public event SimpleEvent UploadEndedEvent;
        /// <summary>
        /// Raised from DownloadEndedEventHandler with the downloader's own sender and args passed
        /// through, unlike the other two events, which pass this window and fresh args.
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;
        /// <summary>
        /// Raised only after the window has been re-enabled. A motion-command error whose message
        /// has no "=" returns early, so this event is not raised for it.
        /// </summary>
        public event SimpleEvent ErrorEvent;
        #endregion Event

        #region implementation
        //构造函数
        public ProductInformation()
        {

            // The uploader created here only receives the two subscriptions; Window_Loaded_1 and
            // Getinfo each replace it with a new instance.
            InitializeComponent();
            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
        }

        /// <summary>
        /// Load order matters: the command list and the name-to-control map are built first,
        /// because Getinfo at the end hands both to the uploader. The window is disabled until the
        /// upload-ended or error handler turns it back on.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

            // InitializeComponent runs a second time here, after the constructor's call, so the
            // named controls exist before the map below captures them.
            InitializeComponent();

            // 初始化需要上传的命令
            InitCommandList(out m_CommandsList);
            // 初始化命令转换为控件
            InitCommandStringToControl(out m_CommandStringToControl);
            

            m_IsCanExitTool = true;

            // 信息表

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            // 连接相关事件
            IsEnabled = false;
            // The exit image is disabled separately from the window, and every handler below
            // toggles the two together.
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            // Every service completion reaches ServiceEndedEvent, which filters for the MotorOn
            // reply before starting a download.
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            m_IsConnected = false;
            m_ONOFF = null;
            // Runs before Getinfo so the layout is adjusted before any values arrive.
            hideControls();
            // Starts the initial upload on axis "A", ignoring the Axis property.
            Getinfo();
        }

        /// <summary>
        /// 隐藏不必要的控件
        /// </summary>
        private void hideControls()
        {
            // Only the "P" variant changes anything. It hides the version-number row and lifts six
            // controls below it, so their visual order is kept while the freed 35 units are
            // removed from the window height.
            if (Parameter.Versions == "P")
            {
                //将x版独有的版本号隐藏
                lbVNo.Visibility = Visibility.Collapsed;
                txt_VersionNum.Visibility = Visibility.Collapsed;
                //将之下的信息，和整个窗口上移
                lbHWVer.SetValue(Canvas.TopProperty, Canvas.GetTop(lbHWVer) - 35);
                txt_HardwareVersion.SetValue(Canvas.TopProperty, Canvas.GetTop(txt_HardwareVersion) - 35);
                lbHWConfigInfo.SetValue(Canvas.TopProperty, Canvas.GetTop(lbHWConfigInfo) - 35);
                txt_Hardversion.SetValue(Canvas.TopProperty, Canvas.GetTop(txt_Hardversion) - 35);
                lbMD.SetValue(Canvas.TopProperty, Canvas.GetTop(lbMD) - 35);
                txt_ManufactureDate.SetValue(Canvas.TopProperty, Canvas.GetTop(txt_ManufactureDate) - 35);
                this.Height -= 35;//上移35个单位
            }
        }
        //Upload()函数执行完毕，调用该方法
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
                // Dispatcher.Invoke runs the re-enable on the window's thread and blocks until it
                // finishes, so the window is already enabled when UploadEndedEvent is raised
                // below.
                Dispatcher.Invoke(DispatcherPriority.Normal,
           new Action(
               delegate
               {

                   IsEnabled = true;
                   IMG_Exit.IsEnabled = true;

               }

           ));

                m_IsCanExitTool = true;

                // Subscribers get this window as sender and new empty args, not the uploader's
                // original args.
                if (UploadEndedEvent != null) UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            
        }

        /// <summary>
        /// Shared by the uploader, the downloader and the motion services. For the two
        /// point-to-point move commands it takes the axis name from the message: the characters
        /// from index 1 up to the first "=", so "xAB=5" gives "AB".
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int iEnd = e.Message.IndexOf("=");
                // A move error without "=" returns here, before the window is re-enabled and
                // before ErrorEvent is raised.
                if (iEnd < 0)
                {
                    return;
                }
                string axis = e.Message.Substring(1, iEnd - 1);

                // The dispatched delegate is empty, so the extracted axis has no effect on the UI.
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(
                        delegate
                        {

                        }

                    ));
            }
            // Re-enables the window and exit image after any other error, on the window's thread,
            // before ErrorEvent is raised.
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(
                    delegate
                    {

                        IsEnabled = true;
                        IMG_Exit.IsEnabled = true;

                    }
                ));

            if (ErrorEvent != null) ErrorEvent(this, new FenreRelSimpleEventArgs());
           
        }

        // 这里是命令发送后，开始下载
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Reacts only to a sent message containing "MotorOn" with no "="; any other completed
            // service is ignored here.
            if (e.MessageSend.Contains("MotorOn") )
            {
                if(!e.MessageSend.Contains("="))
                {
                    // Disables the UI before the download starts; DownloadEndedEventHandler or
                    // ErrorEventHandler turns it back on.
                    Dispatcher.Invoke(DispatcherPriority.Normal,

                        new Action(
                            delegate
                            {
                                IsEnabled = false;
                                IMG_Exit.IsEnabled = false;
                            }
                        ));

                    DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                    // 下载结束触发
                    dataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                    dataControlsDownloader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                    // Same fallback as StartUploadingData: a null or empty Axis becomes "A".
                    string axis = Axis == null || Axis == "" ? "A" : Axis;

                    // 方式问题
                    if (e.MessageFromController.Contains("0"))
                    {
                        // The two branches make the same call. A controller reply containing
                        // neither "0" nor "1" starts no download, and nothing in this method
                        // re-enables the window.
                        dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                    }
                    else if (e.MessageFromController.Contains("1"))
                    {
                        // 从MC类的Upload，产生的m_CommandsList以及m_CommandStringToControl
                        // 直接带入Download类的startDownloading进行数据赋值显示
                        dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);

                    }



                }
            }
           
        }

        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-enables the window on its own thread, then passes the downloader's sender and
            // args through to DownloadEndedEvent.
            Dispatcher.Invoke(DispatcherPriority.Normal,
             new Action(
                 delegate
                 {
                     IsEnabled = true;

                     IMG_Exit.IsEnabled = true;
                 }
             ));

            m_IsCanExitTool = true;
            if (DownloadEndedEvent != null) DownloadEndedEvent(sender, e);
        }


        /// <summary>
        /// 开始上传数据
        /// </summary>
        private void StartUploadingData()
        {

            // Disables the window and exit image before the upload is handed off.
            // UploadEndedEventHandler or ErrorEventHandler turns them back on when the uploader
            // reports.
            Dispatcher.Invoke(DispatcherPriority.Normal,
                   new Action(
                       delegate
                       {
                           IsEnabled = false;
                           IMG_Exit.IsEnabled = false;
                       }
                   ));
            string axis = Axis == null || Axis == "" ? "A" : Axis;
            // Uses whatever list and map are current; Connect rebuilds both just before calling
            // this.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        #endregion implementation

        #region Events handler
        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            // Only minimizes; connection and upload state are untouched.
            WindowState = WindowState.Minimized;
        }
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Istrue = false;
            // Closes first, then marks the state as "Close", tells RetrieveData the window is
            // gone, and finally sets the public m_IsClose flag. This is the same sequence
            // Disconnect ends with.
            this.Close();
            m_ONOFF = "Close";
            RetrieveData.ProductInformationClose();
            m_IsClose = true;
         
       
        }
        /// <summary>
        /// DragMove lets a left-button press on the bound element move the borderless window.
        /// </summary>
        private void TextMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //设置点击xaml界面中的空白处可以拖动界面
            this.DragMove();
        }
        /// <summary>
        /// 最后一步连接，开始上传
        /// </summary>
        public void Connect()//调用上面的方法
        {

            // 初始化需要上传的命令
            InitCommandList(out m_CommandsList);
            // 初始化命令转换为控件

            InitCommandStringToControl(out m_CommandStringToControl);
            // The list and map are rebuilt even when already connected, before this guard returns.
            if (m_IsConnected) return;

            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            // With no connection at the current index the method returns and leaves the window and
            // exit image disabled.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            // Marked connected before the upload starts, so a repeated Connect returns early even
            // while this upload is still running.
            m_IsConnected = true;
            // 开始上传
            StartUploadingData();//也调用了一个上传的方法
        }

        /// <summary>
        /// 通讯断开时调用
        /// </summary>
        /// <param name="isCommunicationError">是否通讯错误</param>
        public void Disconnect(bool isCommunicationError = false)
        {
            // 清空
            new DataControlsClear().StartClear(m_CommandsList, m_CommandStringToControl);
            // Clears the displayed values through DataControlsClear first, using the current list
            // and map, then disables the window and disconnects the uploader before closing.
            IsEnabled = false;

            m_IsCanExitTool = true;

            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;

            m_DataControlsUploader.Disconnect();
            // Ends with the same close sequence as the close button: Close, m_ONOFF = "Close",
            // RetrieveData notified, m_IsClose set.
            this.Close();
            m_ONOFF = "Close";
            RetrieveData.ProductInformationClose();
            m_IsClose = true;
        }

        /// <summary>
        /// 初始化上传命令
        /// </summary>
        /// <param name="commandsList"></param>
        private void InitCommandList(out List<string> commandsList)
        {
            // A new list is created on every call, so repeated Connect calls do not accumulate
            // entries. Each name is passed with the list to RetrieveData.CommandsListVision.
            commandsList = new List<string>();

            // The ten names here match the ten keys registered in InitCommandStringToControl; the
            // two sets must stay in step when a register is added or removed.
            RetrieveData.CommandsListVision("Customarray[6]", commandsList);// 产品硬件版本
            RetrieveData.CommandsListVision("Customarray[7]", commandsList);
            RetrieveData.CommandsListVision("Customarray[5]", commandsList);
            RetrieveData.CommandsListVision("Customarray[2]", commandsList);
            RetrieveData.CommandsListVision("Customarray[1]", commandsList);
            RetrieveData.CommandsListVision("Customarray[8]", commandsList);
            RetrieveData.CommandsListVision("Customarray[3]", commandsList);
            RetrieveData.CommandsListVision("PoductType", commandsList);
            RetrieveData.CommandsListVision("HardVersion", commandsList);
            RetrieveData.CommandsListVision("Fwide", commandsList);
        }

        /// <summary>
        /// 初始化命令转控件
        /// </summary>
        /// <param name="commandStringToControl"></param>
        private void InitCommandStringToControl(out Dictionary<string, System.Windows.Controls.Control> commandStringToControl)
        {
            // A fresh dictionary pairs each register name with the text box that displays it. The
            // boxes' TextChanged handlers (txt_333, txt_producttype, txt_hardversion, txt_fwide)
            // drive the decoding below.
            commandStringToControl = new Dictionary<string, Control>();





            RetrieveData.CommandsDictVision("Customarray[6]", txt_Customarray6, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[7]", txt_Customarray7, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[5]", txt_555, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[2]", txt_222, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[1]", txt_111, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[8]", txt_888, commandStringToControl);
            RetrieveData.CommandsDictVision("Customarray[3]", txt_333, commandStringToControl);
            RetrieveData.CommandsDictVision("PoductType", txt_producttype, commandStringToControl);
            RetrieveData.CommandsDictVision("HardVersion", txt_hardversion, commandStringToControl);
            RetrieveData.CommandsDictVision("Fwide", txt_fwide, commandStringToControl);
        }

        /// <summary>
        /// The five empty handlers below only satisfy event bindings.
        /// </summary>
        private void Txt_Version_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void Txt_NO_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Txt_Model_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Txt_HardwareVersion_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Txt_ManufactureDate_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Fires only when txt_333 changes, so the full decode runs only if boxes 111, 222 and 555
        /// are already filled when txt_333 gets its value.
        /// </summary>
        private void Txt_333_TextChanged(object sender, TextChangedEventArgs e)
        {
            //主板，硬件，子板，厂不应该成为是否读信息的触发条件，因为，硬件版本号为空并不代表产品不完整
            if (txt_111.Text != "" && txt_222.Text != "" && txt_333.Text != "" && txt_555.Text != "")//实物产品对应的寄存器不为空，说明产品正确连接
            {
                LoadInfo();
            }
        }

        /// <summary>
        /// 加载产品信息
        /// </summary>
        public void LoadInfo()
        {
            // Runs the decoders in a fixed order. Each decoder except GetInfo_Version has its own
            // try, so one bad value does not stop the rest; this outer empty catch swallows
            // anything else.
            try
            {
                GetInfo_Version();//软件版本
                GetInfo_NO();
                GetInfo_Model();
                GetInfo_HardwareVersion();
                GetInfo_ManufactureDate();
                GetInfo_VersionNumber();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Upload方法获取信息
        /// </summary>
        private void Getinfo()
        {
            // Creates a fresh uploader with its own subscriptions and starts it with axis "A". The
            // list and map must already be built, as Window_Loaded_1 ensures.
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            //在这里的Upload用到了InitCommandList()生成的m_CommandsList和m_CommandStringToControl
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");

        }
        /// <summary>
        /// 软件版本
        /// </summary>
        private void GetInfo_Version()
        {
            // Shows the application's own software version rather than a value read from the
            // device.
            txt_Version.Text = Parameter.softwareVersion;
            
        }
        /// <summary>
        /// 编号
        /// </summary>
        private void GetInfo_NO()
        {
            // Builds the serial-number text from box 222 as five hex digits, where digit 2 picks
            // the format, plus box 111 zero-padded to 8 characters. If box 222 is empty, newValue
            // stays "", Substring throws, and the catch leaves txt_NO unchanged.
            try
            {
                string ProdustType = "";
                string TorqueCoefficient = "";
                string Connector = "";
                string PCBAcode = "";
                string newValue = "";
                if (txt_222.Text != "" && txt_222.Text != " ")
                {
                    int ccid = Convert.ToInt32(txt_222.Text);
                    // For example, 69633 becomes "11001". Digit 2 is "0", so the first branch uses
                    // digit 0 "1" to choose "070"; with box 111 = "1234" the result is "070" +
                    // "00001234".
                    newValue = ccid.ToString("X5");
                }
                //成品件编号
                if (newValue.Substring(2, 1) == "0")//为0 代表模块成品
                {
                    // An unlisted digit leaves ProdustType empty, so only the padded code is
                    // shown.
                    switch (newValue.Substring(0, 1))//机型
                    {
                        case "1":
                            ProdustType = "070";
                            break;
                        case "2":
                            ProdustType = "080";
                            break;
                        case "3":
                            ProdustType = "090";
                            break;
                        case "4":
                            ProdustType = "110";
                            break;
                        case "5":
                            ProdustType = "142";
                            break;
                        case "6":
                            ProdustType = "170";
                            break;
                        case "7":
                            ProdustType = "070";
                            break;
                        case "8":
                            ProdustType = "070";
                            break;
                    }
                    // The loop pads on the left only; a code longer than 8 characters is kept
                    // whole.
                    PCBAcode = txt_111.Text;
                    while (PCBAcode.Length < 8) PCBAcode = "0" + PCBAcode;
                    txt_NO.Text = ProdustType + PCBAcode;
                }
                else//不为0 代表模块非成品
                {
                    // This second table differs from the first for digits 2 and 3, which give
                    // two-character codes here.
                    switch (newValue.Substring(0, 1))//机型
                    {
                        case "1":
                            ProdustType = "070";
                            break;
                        case "2":
                            ProdustType = "80";
                            break;
                        case "3":
                            ProdustType = "90";
                            break;
                        case "4":
                            ProdustType = "110";
                            break;
                        case "5":
                            ProdustType = "142";
                            break;
                        case "6":
                            ProdustType = "170";
                            break;
                        case "7":
                            ProdustType = "070";
                            break;
                        case "8":
                            ProdustType = "070";
                            break;
                    }
                    // Digit 2 picks the letter code, and digit 4 below picks the connector letter.
                    // For example, "21112" gives "80", "I" and "B", assembled around a literal "1"
                    // as prefix + "80" + "I" + "1" + "B" + the padded code.
                    switch (newValue.Substring(2, 1))
                    {
                        case "1":
                            TorqueCoefficient = "I";
                            break;
                        case "2":
                            TorqueCoefficient = "T";
                            break;
                        case "3":
                            TorqueCoefficient = "BI";
                            break;
                        case "4":
                            TorqueCoefficient = "BT";
                            break;
                    }
                    switch (newValue.Substring(4, 1))
                    {
                        case "1":
                            Connector = "A";
                            break;
                        case "2":
                            Connector = "B";
                            break;
                    }
                    PCBAcode = txt_111.Text;
                    while (PCBAcode.Length < 8) PCBAcode = "0" + PCBAcode;
                    txt_NO.Text = "eRob" + "" + ProdustType + TorqueCoefficient + "1" + Connector + PCBAcode;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 型号编码
        /// </summary>
        private void GetInfo_Model()
        {
            try
            {
                // Needs both box 555 and box 222 to be non-blank and not "0"; otherwise the model
                // text is left as it was.
                if (txt_555.Text != "" && txt_555.Text != " " && txt_555.Text != "0"
                    &&
                    txt_222.Text != "" && txt_222.Text != " " && txt_222.Text != "0")
                {
                    string spcbVersion = null;//PCBA 编号，符合我们型号编码要求的
                    string mcuinfo = null;//子板编号
                    string Machinetype = null;
                    string partnumber = null;//机型
                    string torquestability = null;//电机大小
                    string CommunicationProtocol = null;
                    string cardreader = null;
                    string Danouqi = null;
                    string Joint = null;
                    string UsageGrade = null;
                    string Cooling = null;
                    string newValue = null;//型号编码
                    int ccid = Convert.ToInt32(txt_222.Text);
                    // Box 222 is formatted as 5 uppercase hex digits and box 555 below as 7. Each
                    // switch then reads one character position; any digit without a case
                    // contributes an empty string.
                    spcbVersion = ccid.ToString("X5");//主板编号转为16进制，字母为大写
                    ccid = Convert.ToInt32(txt_555.Text);//硬件编号
                    mcuinfo = ccid.ToString("X7");
                    partnumber = "";
                    CommunicationProtocol = "";
                    torquestability = "";
                    Machinetype = "";
                    cardreader = "";
                    Danouqi = "";
                    Joint = "";
                    UsageGrade = "";
                    Cooling = "";
                    switch (mcuinfo.Substring(1, 1))//通信协议
                    {
                        case "1":
                            CommunicationProtocol = "F";
                            break;
                        case "2":
                            CommunicationProtocol = "H";
                            break;
                    }
                    // This switch must run after the protocol switch above, because case "7"
                    // overwrites the protocol letter with "" and folds an "F" into the part number
                    // instead.
                    switch (spcbVersion.Substring(0, 1))
                    {
                        case "1":
                            partnumber = "70";
                            break;
                        case "2":
                            partnumber = "80";
                            break;
                        case "3":
                            partnumber = "90";
                            break;
                        case "4":
                            partnumber = "110";
                            break;
                        case "5":
                            partnumber = "142";
                            break;
                        case "6":
                            partnumber = "170";
                            break;
                        case "7":
                            partnumber = "70F";
                            CommunicationProtocol = "";
                            break;
                        case "8":
                            partnumber = "70";
                            break;
                    }
                    switch (spcbVersion.Substring(1, 1))//电机大小
                    {
                        case "1":
                            torquestability = "50";
                            break;
                        case "2":
                            torquestability = "80";
                            break;
                        case "3":
                            torquestability = "100";
                            break;
                        case "4":
                            torquestability = "120";
                            break;
                        case "5":
                            torquestability = "160";
                            break;
                    }
                    switch (mcuinfo.Substring(0, 1))
                    {
                        case "1":
                            Machinetype = "I";
                            break;
                        case "2":
                            Machinetype = "T";
                            break;
                        case "3":
                            Machinetype = "BI";
                            break;
                        case "4":
                            Machinetype = "BT";
                            break;
                    }
                    switch (mcuinfo.Substring(2, 1))
                    {
                        case "1":
                            cardreader = "F";
                            break;
                        case "2":
                            cardreader = "B";
                            break;
                    }
                    switch (mcuinfo.Substring(6, 1))
                    {
                        case "1":
                            Danouqi = "S";
                            break;
                        case "2":
                            Danouqi = "M";
                            break;
                        case "3":
                            Danouqi = "HS";
                            break;
                        case "4":
                            Danouqi = "HM";
                            break;
                    }
                    // Only digit 3 equal to "1" adds "18"; any other digit adds nothing.
                    if (mcuinfo.Substring(3, 1) == "1")//编码器细分数
                    {
                        Joint = "18";
                    }
                    switch (mcuinfo.Substring(4, 1))//商用，工业
                    {
                        case "1":
                            UsageGrade = "E";
                            break;
                        case "2":
                            UsageGrade = "C";
                            break;
                    }
                    switch (mcuinfo.Substring(5, 1))//强制散热，非强制散热
                    {
                        case "1":
                            Cooling = "N";
                            break;
                        case "2":
                            Cooling = "T";
                            break;
                    }

                    // For example, hex strings "21000" and "2111121" give prefix + "80" + "F" +
                    // "50" + "T" + "-" + "F" + "S" + "-" + "18" + "E" + "T". The two dashes are
                    // always present even when their neighbouring parts are empty.
                    newValue = "eRob" + partnumber + CommunicationProtocol + torquestability + Machinetype + "-" + cardreader + Danouqi + "-" + Joint + UsageGrade + Cooling;
                    txt_Model.Text = newValue;
                }
            }
            catch
            {
            }
        }

        private void GetInfo_VersionNumber()
        {
            try
            {
                // Skipped when box 888 is blank or "0", leaving the version text unchanged.
                if (txt_888.Text != "" && txt_888.Text != " " && txt_888.Text != "0")
                {
                    string PCBAVersion = null;
                    string mcuinfo = null;//子板编号
                    string MainBoardVersion = null;
                    string newValue = null;//型号编码
                    int ccid = Convert.ToInt32(txt_888.Text);
                    // Reversing the six hex digits puts the least significant digit first. For
                    // example, 0x123456 becomes "654321".
                    string NO = new string(ccid.ToString("X6").Reverse().ToArray());//16进制字符串倒序
                    PCBAVersion = "";
                    // The odd positions 1, 3 and 5 become letters through the three tables, while
                    // positions 0, 2 and 4 are copied as they are.
                    switch (NO.Substring(1, 1))
                    {
                        case "1":
                            PCBAVersion = "A";
                            break;
                        case "2":
                            PCBAVersion = "B";
                            break;
                        case "3":
                            PCBAVersion = "C";
                            break;
                        case "4":
                            PCBAVersion = "D";
                            break;
                        case "5":
                            PCBAVersion = "E";
                            break;
                    }
                    mcuinfo = "";
                    switch (NO.Substring(3, 1))//级别
                    {
                        case "1":
                            mcuinfo = "A";
                            break;
                        case "2":
                            mcuinfo = "B";
                            break;
                        case "3":
                            mcuinfo = "C";
                            break;
                        case "4":
                            mcuinfo = "c";
                            break;
                        case "5":
                            mcuinfo = "D";
                            break;
                        case "6":
                            mcuinfo = "d";
                            break;
                        case "7":
                            mcuinfo = "E";
                            break;
                        case "8":
                            mcuinfo = "e";
                            break;
                    }

                    MainBoardVersion = "";
                    switch (NO.Substring(5, 1))//级别
                    {
                        case "0":
                            MainBoardVersion = "";
                            break;
                        case "1":
                            MainBoardVersion = "A";
                            break;
                        case "2":
                            MainBoardVersion = "B";
                            break;
                        case "3":
                            MainBoardVersion = "C";
                            break;
                        case "4":
                            MainBoardVersion = "D";
                            break;
                        case "5":
                            MainBoardVersion = "E";
                            break;
                        case "6":
                            MainBoardVersion = "F";
                            break;
                    }

                    // Continuing the example "654321": 6 + "E" + "." + 4 + "C" + "." + 2 + "A",
                    // displayed as "MC6E.4C.2A". A digit without a case adds nothing after its
                    // number.
                    newValue = NO.Substring(0,1) + @PCBAVersion+ "."+ NO.Substring(2, 1) + @mcuinfo + "."+ NO.Substring(4, 1) + @MainBoardVersion;
                    txt_VersionNum.Text = "MC" + newValue;
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// 硬件版本
        /// </summary>
        private void GetInfo_HardwareVersion()
        {
            try
            {
                // Both custom-array boxes must be non-empty. The result joins Parameter.HardVision
                // and the two values with underscores, so "V", "3" and "7" give "V_3_7".
                if (txt_Customarray6.Text != "" && txt_Customarray7.Text != "")
                { 
                    txt_HardwareVersion.Text = Parameter.HardVision+"_"+ txt_Customarray6.Text +"_"+ txt_Customarray7.Text;
                   
                }
            }
            catch (Exception exc)
            {
                // Unlike the other decoders, a failure here is shown in a message box instead of
                // being swallowed.
                System.Windows.MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// 工厂日期
        /// </summary>
        private void GetInfo_ManufactureDate()
        {
            try
            {
                // The register value is shown as at least four uppercase hex digits without
                // further decoding, so 8209 displays as "2011".
                if (txt_333.Text != "" && txt_333.Text != " " && txt_333.Text != "0")
                {
                    int value = Convert.ToInt32(txt_333.Text);
                    string newValue = value.ToString("X4");
                    txt_ManufactureDate.Text = newValue;
                }
            }
            catch
            {
            }
        }

        private void Txt_producttype_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Stores the raw text in Parameter before deciding the label; "70" picks one
                // product label and any other text, including empty, picks the other.
                // Parameter.IsModule is set to 1 in both branches.
                Parameter.ProductNumber = txt_producttype.Text;
                if (txt_producttype.Text== "70")
                {
                    txt_ProductType.Text = "eRob";
                    Parameter.IsModule = 1;

                }
                else
                {
                    txt_ProductType.Text = "eDriver";
                    Parameter.IsModule = 1;

                }

            }
            catch 
            {
            }
        }

        private void Txt_hardversion_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Mirrors the raw hardware-version box into the displayed one on every change.
            txt_Hardversion.Text = txt_hardversion.Text;
        }

        private void Txt_fwide_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An exact-text lookup of the decimal register value to a fixed device-type label;
                // any unlisted value, including empty, shows "0".
                if(txt_fwide.Text== "273")
                {
                    txt_DeviceType.Text = "1-2837x-EtherCAT-1mΩ-9701";
                }
                else if(txt_fwide.Text == "274")
                {
                    txt_DeviceType.Text = "2-2837x-EtherCAT-5mΩ-9701";
                }
                else if(txt_fwide.Text== "289")
                {
                    txt_DeviceType.Text = "3-2837x-CANopen-1mΩ-9701";
                }
                else if(txt_fwide.Text== "290")
                {
                    txt_DeviceType.Text = "4-2837x-CANopen-5mΩ-9701";
                }
                else if (txt_fwide.Text == "529")
                {
                    txt_DeviceType.Text = "5-2838x-EtherCAT-1mΩ-9701";
                }
                else if (txt_fwide.Text == "530")
                {
                    txt_DeviceType.Text = "6-2838x-EtherCAT-5mΩ-9701";
                }
                else if (txt_fwide.Text == "545")
                {
                    txt_DeviceType.Text = "7-2838x-CANopen-1mΩ-9701";
                }
                else if (txt_fwide.Text == "546")
                {
                    txt_DeviceType.Text = "8-2838x-CANopen-5mΩ-9701";
                }
                else if (txt_fwide.Text == "785")
                {
                    txt_DeviceType.Text = "9-28388-EtherCAT-1mΩ-9701";
                }
                else if (txt_fwide.Text == "786")
                {
                    txt_DeviceType.Text = "10-28388-EtherCAT-5mΩ-9701";
                }
                else if (txt_fwide.Text == "801")
                {
                    txt_DeviceType.Text = "11-28388-CANopen-1mΩ-9701";
                }
                else if (txt_fwide.Text == "802")
                {
                    txt_DeviceType.Text = "12-28388-CANopen-5mΩ-9701";
                }     
                else if (txt_fwide.Text == "1041")
                {
                    txt_DeviceType.Text = "13-2837x-EtherCAT-1mΩ-9700";
                }
                else if (txt_fwide.Text == "1042")
                {
                    txt_DeviceType.Text = "14-2837x-EtherCAT-5mΩ-9700";
                }
                else if (txt_fwide.Text == "1057")
                {
                    txt_DeviceType.Text = "15-2837x-CANopen-1mΩ-9700";
                }
                else if (txt_fwide.Text == "1058")
                {
                    txt_DeviceType.Text = "16-2837x-CANopen-5mΩ-9700";
                }
                else if (txt_fwide.Text == "1297")
                {
                    txt_DeviceType.Text = "17-2838x-EtherCAT-1mΩ-9700";
                }
                else if (txt_fwide.Text == "1298")
                {
                    txt_DeviceType.Text = "18-2838x-EtherCAT-5mΩ-9700";
                }
                else if (txt_fwide.Text == "1313")
                {
                    txt_DeviceType.Text = "19-2838x-CANopen-1mΩ-9700";
                }
                else if (txt_fwide.Text == "1314")
                {
                    txt_DeviceType.Text = "20-2838x-CANopen-5mΩ-9700";
                }
                else
                {
                    txt_DeviceType.Text = "0";
                }

                if (txt_fwide.Text != null && txt_fwide.Text != "" && txt_fwide.Text != " ")
                {
                    // Converts the decimal text to at least three lowercase hex digits; for
                    // example, "273" becomes "111" and "1041" becomes "411". Text that is not an
                    // integer throws here and lands in the outer empty catch.
                    Parameter.fwide = int.Parse(txt_fwide.Text).ToString("x3");//转成16进制给带入主板寄存器QA检查中
                    // Passes the hex string to the two API calls only while
                    // Parameter.ApiPageIsOpen is 1; a failure there is shown but does not stop the
                    // conversions below.
                    if (Parameter.ApiPageIsOpen == 1)
                    {
                        try
                        {

                            ApiPost.instance.PCBATest("Item2", Parameter.fwide);
                            ApiPost.instance.FirstTest("Item3", Parameter.fwide);
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show(exc.Message);
                        }
                    }
                    try
                    {
                        // Parses the hex string as if it were decimal, so "111" stores 111. A hex
                        // string containing a letter, such as "12a" from 298, throws a
                        // FormatException that is shown in a message box.
                        Parameter.pcba_2 = Convert.ToInt32(Parameter.fwide);
                        Parameter.First_3 = Convert.ToInt32(Parameter.fwide);
                    }
                    catch (Exception exc)
                    {
                        System.Windows.MessageBox.Show(exc.Message);
                    }
                }
            }
                catch 
            {
            }
        }
        #endregion Events handler
    }

}
