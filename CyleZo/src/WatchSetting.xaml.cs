/*
 * Shows and edits three six-bit values of a connected device: a digital output word drawn as
 * lamps, and an output-log and an input-log word drawn as switches. Each value is also shown as a
 * decimal number in a text box. Connect registers the controls in the shared StatusClass lists,
 * maps the commands DOutPort, DOutLog and DInLog to their text boxes, and starts a
 * DataControlsUploader that fills those boxes. Its end handler turns each number into lamp and
 * switch images bit by bit, and clicks rebuild the number from the images. OK pushes the values
 * into other StatusClass lists and sends them to the device with a DataControlsDownloader, Cancel
 * reads them again, and every result is passed on through this window's own events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelviVo;
using LanleRia;
using PriveVel;
using System.Windows.Threading;

namespace CyleZo
{
    /// <summary>
    /// WatchSetting.xaml 的交互逻辑
    /// </summary>
    public partial class WatchSetting : Window
    {
        /// <summary>
        /// Set to "Close" when the window closes, either through the close handler or the close
        /// control, and reset to null on Loaded, so code holding the window can tell whether it has
        /// been shut.
        /// </summary>
        public string m_ONOFF;
        #region Properties


        /// <summary>
        /// Axis name passed to the uploader and downloader; null or empty falls back to "A" in both
        /// StartUploadingData and StartDownloading.
        /// </summary>
        public string Axis { get; set; }
        #endregion Properties

        public WatchSetting()
        {
            InitializeComponent();
            m_IsCanExitTool = true;
            m_IsUploading = false;

            //////////////////////////////////////////////////
            //// 上传数据值的类 

            m_DataControlsUploader = new DataControlsUploader();
            // Both upload completion and upload errors must clear m_IsUploading, otherwise
            // StartUploadingData would refuse every later request.
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
        }

        #region Methods

        ///////////////////////////////////////////////////////////
        //// 公共方法

        /// <summary>
        /// 通信连接处理函数
        /// </summary>
        public void Connect()
        {
            // 检查通信
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null) return;

            ///////////////////////////////////////////////////////////
            //// 初始化 如果有必要则开始上传数据值

            // 定义无操作按钮占用的IO数据
            m_InputsMask = 0x1FFF; // => 0001111111111111 => 只有第一个按钮(功能输入开关)为无操作

            #region Storyboard 视图1|Views1 Initialize

            // DigitalOut 数字输出状态指示灯图标 初始化绑定
            InitDigitalOutList();

            #endregion Storyboard 视图1|Views1 Initialize
            #region Storyboard 视图2|Views2 Initialize

            // 绑定值和界面的对照列表
            InitCommandList();

            // Must run after InitDigitalOutList and before StartUploadingData, because the upload
            // end handler writes into StatusClass.m_OutLogSwitchWatch and m_InLogSwitchWatch.
            InitOutLogSwitchList();

            InitInLogSwitchList();

            #endregion Storyboard 视图2|Views2 Initialize

            // 开始上传数据
            StartUploadingData();
        }

        /// <summary>
        ///  断开通信处理函数
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {

            // 清除界面上的数据记录
            Clear();

            // Disconnect only resets the display and closes the uploader; the StatusClass lists
            // and the uint values stored there keep their last contents.
            m_IsCanExitTool = true;
            m_DataControlsUploader.Disconnect();
        }

        /// <summary>
        /// 清除界面上的数据记录
        /// </summary>
        private void Clear()
        {
            // 二位码界面清零的列表
            m_CommandsList = new List<string>();
            // Clear builds a fresh command list and map, so after a Disconnect the lists are no
            // longer null and a Cancel click can start an upload again.
            m_CommandStringToControl = new Dictionary<string, Control>();

            #region Initialize Views1/2 Command/Control Match

            #region Storyboard 视图2|Views2 指令列表创建|Views2 Commnad List Create

            m_CommandsList.Add("DOutPort");

            m_CommandsList.Add("DOutLog");

            m_CommandsList.Add("DInLog");

            #endregion Storyboard 视图2|Views2 指令列表创建|Views2 Commnad List Create
            #region Storyboard 视图2|Views2 指令-控件列表创建|Views2 Commnad List Create

            // DigitalOutput 数字输出状态记录-二位码控件列表对照
            m_CommandStringToControl.Add("DOutPort", TBOX_OutputContent);

            m_CommandStringToControl.Add("DOutLog", TBOX_DOutLogContent);

            m_CommandStringToControl.Add("DInLog", TBOX_DInLogContent);

            #endregion Storyboard 视图2|Views2 指令-控件列表创建|Views2 Commnad List Create

            ///////////////////////////////////////////////////////////
            //// 界面数据清除自动化处理|Data Controls Auto Clear

            //// 完成界面所有二位码、条形码、开关列表的生成后，调用自动清除方法
            DataControlsClear AutoObject = new DataControlsClear();
            // StartClear receives the same command names as InitCommandList so that every box
            // which an upload fills is also reset here.
            AutoObject.StartClear(m_CommandsList, m_CommandStringToControl);

            #endregion Initialize Views1/2 Command/Control Match

            #region Clear Views1/2 DataShow

            #region Views1 DigitalOut 指示灯

            // 清DigitalOut数字输出状态指示灯
            SetOutputLedsAcordingToNumber(0);
            // The LEDs are switched off from the number 0 and the box shows "0", so the image
            // state and the text agree after clearing.
            TBOX_OutputContent.Text = "0";
            #endregion Views1 DigitalOut 指示灯

            #region Views2 响应输出

            // 清除响应输出状态记录
            SetSwitchAcordingToNumber(0, StatusClass.Instance.m_OutLogSwitchWatch);
            // If InitOutLogSwitchList has not run yet, the list is null and
            // SetSwitchAcordingToNumber returns at once, but the text box is still reset.
            TBOX_DOutLogContent.Text = "0";

            // 清除响应输入状态记录
            SetSwitchAcordingToNumber(0, StatusClass.Instance.m_InLogSwitchWatch);
            TBOX_DInLogContent.Text = "0";
            #endregion Views2 响应输出

            #endregion Clear Views1/2 DataShow
        }

        /// <summary>
        /// 数据输出状态记录开关初始化
        /// </summary>
        private void InitOutLogSwitchList()
        {
            // A new list replaces any earlier one on each Connect. Its order defines the bit
            // weights: the switch at index i stands for bit 2^i, so LED_DigSwitchOutput1 is bit 0
            // and LED_DigSwitchOutput6 is bit 5.
            StatusClass.Instance.m_OutLogSwitchWatch = new List<Switch>();

            StatusClass.Instance.m_OutLogSwitchWatch.Add(this.LED_DigSwitchOutput1);
            StatusClass.Instance.m_OutLogSwitchWatch.Add(this.LED_DigSwitchOutput2);
            StatusClass.Instance.m_OutLogSwitchWatch.Add(this.LED_DigSwitchOutput3);
            StatusClass.Instance.m_OutLogSwitchWatch.Add(this.LED_DigSwitchOutput4);
            StatusClass.Instance.m_OutLogSwitchWatch.Add(this.LED_DigSwitchOutput5);
            StatusClass.Instance.m_OutLogSwitchWatch.Add(this.LED_DigSwitchOutput6);
        }

        /// <summary>
        /// 数据输入状态记录开关初始化
        /// </summary>
        private void InitInLogSwitchList()
        {
            // Same layout as the output-log list: index i stands for bit 2^i, from
            // LED_DigSwitchInput1 as bit 0 to LED_DigSwitchInput6 as bit 5.
            StatusClass.Instance.m_InLogSwitchWatch = new List<Switch>();

            StatusClass.Instance.m_InLogSwitchWatch.Add(this.LED_DigSwitchInput1);
            StatusClass.Instance.m_InLogSwitchWatch.Add(this.LED_DigSwitchInput2);
            StatusClass.Instance.m_InLogSwitchWatch.Add(this.LED_DigSwitchInput3);
            StatusClass.Instance.m_InLogSwitchWatch.Add(this.LED_DigSwitchInput4);
            StatusClass.Instance.m_InLogSwitchWatch.Add(this.LED_DigSwitchInput5);
            StatusClass.Instance.m_InLogSwitchWatch.Add(this.LED_DigSwitchInput6);
        }

        /// <summary>
        /// 数字输出状态指示灯初始化
        /// </summary>
        private void InitDigitalOutList()
        {
            // Lamp index i stands for bit 2^i of the digital output value, so six lamps cover
            // values 0 to 63.
            StatusClass.Instance.m_DigitalOutListWatch = new List<IOImage>();

            StatusClass.Instance.m_DigitalOutListWatch.Add(this.LED_DigOutput1);
            StatusClass.Instance.m_DigitalOutListWatch.Add(this.LED_DigOutput2);
            StatusClass.Instance.m_DigitalOutListWatch.Add(this.LED_DigOutput3);
            StatusClass.Instance.m_DigitalOutListWatch.Add(this.LED_DigOutput4);
            StatusClass.Instance.m_DigitalOutListWatch.Add(this.LED_DigOutput5);
            StatusClass.Instance.m_DigitalOutListWatch.Add(this.LED_DigOutput6);
        }

        /// <summary>
        /// 指令列表/指令-控件地址列表初始化 主要用于IO设置界面的上传数据处理
        /// </summary>
        private void InitCommandList()
        {
            ///////////////////////////////////////////////////////////
            //// 指令列表及控件列表索引表初始化

            // 初始化视窗的命令列表
            m_CommandsList = new List<string>();

            // 初始化该视窗的控件列表
            m_CommandStringToControl = new Dictionary<string, Control>();

            // 加载通用服务函数类
            Services AutoObject = new Services();

            // 响应输出状态记录
            AutoObject.AddToMessagesList("DOutPort", TBOX_OutputContent, false, ref m_CommandsList, ref m_CommandStringToControl);

            // 响应输入状态记录
            AutoObject.AddToMessagesList("DInLog", TBOX_DInLogContent, false, ref m_CommandsList, ref m_CommandStringToControl);

            // 响应输出状态记录
            AutoObject.AddToMessagesList("DOutLog", TBOX_DOutLogContent, false, ref m_CommandsList, ref m_CommandStringToControl);
        }

        /// <summary>
        /// 开始上传数据
        /// </summary>
        private void StartUploadingData()
        {
            // Until Connect or Clear has built the command list and map, there is nothing to
            // upload and the request is ignored.
            if ((m_CommandsList == null) || (m_CommandStringToControl == null)) return;
            // This blocks a second upload while one is running. UploadEndedEventHandler and
            // ErrorEventHandler clear the flag.
            if (m_IsUploading) return;

            // Stays true until UploadEndedEventHandler or ErrorEventHandler runs, so repeated
            // Cancel clicks during an upload have no effect.
            m_IsUploading = true;

            string SocketAxis = this.Axis;
            if ((SocketAxis == null) || (SocketAxis == "")) SocketAxis = "A";

            // The uploader writes received values into the mapped text boxes; the lamps and
            // switches are only updated later, in UploadEndedEventHandler.
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, SocketAxis);
        }

        /// <summary>
        /// 开始下载数据
        /// </summary>
        private void StartDownloading()
        {
            // A new downloader is created on every OK click, and its completion and error events
            // are wired to this window's handlers before the transfer starts.
            DataControlsDownloader downLoader = new DataControlsDownloader();
            downLoader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);

            // 错误发生时
            downLoader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            string SocketAxis = this.Axis;
            if ((SocketAxis == null) || (SocketAxis == "")) SocketAxis = "A";

            // Sends the current text of the three mapped boxes, so what goes to the device is
            // whatever the clicks or the last upload left there.
            downLoader.StartDownloading(m_CommandsList, m_CommandStringToControl, SocketAxis);
        }

        ///////////////////////////////////////////////////////////
        //// 事件方法
        #region Events Methods

        /// <summary>
        /// 工具界面参数获取结束
        /// </summary>
        public event SimpleEvent UploadEndedEvent;

        /// <summary>
        /// 工具界面参数获取结束后的处理函数
        /// </summary>
        /// <param name="sender">事件发送对象</param>
        /// <param name="e">传入值</param>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // One local shared by the three dispatcher delegates; Dispatcher.Invoke is
            // synchronous, so each delegate parses and uses it before the next one runs.
            int Number;

            // 可以继续主界面的操作了
            m_IsUploading = false;

            #region 更新界面数据
            // 响应输出状态记录
            TBOX_OutputContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    // A box that does not parse leaves Number at 0, which turns every lamp off.
                    // Example: "5" lights lamps 1 and 3, because 5 = 1 + 4.
                    int.TryParse(TBOX_OutputContent.Text, out Number);
                    SetOutputLedsAcordingToNumber(Number);
                    // Only the digital output value is copied into StatusClass here; m_iOutLog and
                    // m_iInLog are set in this class only by the switch click handlers.
                    StatusClass.Instance.m_iDigitalOutput = (uint)Number;
                    // The same value drives both this window's lamp list and the status-view lamp
                    // list, so both views show the uploaded state.
                    StatusClass.Instance.SetDigOutputStatus(StatusClass.Instance.m_iDigitalOutput, StatusClass.Instance.m_DigitalOutListWatch);
                    StatusClass.Instance.SetDigOutputStatus(StatusClass.Instance.m_iDigitalOutput, StatusClass.Instance.m_DigitalOutListStatus);
                }
                ));

            // 响应输出状态记录
            TBOX_DOutLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    int.TryParse(TBOX_DOutLogContent.Text, out Number);
                    // Maps the uploaded output-log number onto the six switches, where bit i sets
                    // switch i on or off.
                    SetSwitchAcordingToNumber(Number, StatusClass.Instance.m_OutLogSwitchWatch);
                }
                ));

            // 响应输入状态记录
            TBOX_DInLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    int.TryParse(TBOX_DInLogContent.Text, out Number);
                    SetSwitchAcordingToNumber(Number, StatusClass.Instance.m_InLogSwitchWatch);
                }
                ));
            #endregion

            // 可以退出工具了
            m_IsCanExitTool = true;


            #region 回调上层函数
            // Listeners are told only after all three boxes have been turned into images, so they
            // see an updated window.
            if (UploadEndedEvent != null)
                {
                    UploadEndedEvent(this, e);
                }
            #endregion

        }

        /// <summary>
        /// 下载数据事件处理
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;

        /// <summary>
        /// 下载数据结束事件处理函数
        /// </summary>
        /// <param name="sender">事件发送对象</param>
        /// <param name="e">传入值</param>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            int Number;
            // 可以退出工具了
            m_IsCanExitTool = true;

            #region 回调上层函数

            // This event is raised before the boxes below are masked, so listeners still see the
            // unmasked text.
            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(this, e);
            }

            #endregion 回调上层函数

            #region 更新界面数据

            // 响应输出状态记录
            TBOX_OutputContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    // Number keeps the value parsed here, so the lamps below are set from the
                    // unmasked value while the box shows the masked one. With six lamps, bits
                    // above 5 do not change any lamp either way.
                    int.TryParse(TBOX_OutputContent.Text, out Number);

                    // 补充输出部分 10000000 | 0x00FFFFFF
                    uint ProvidedData = (uint)(Number & 0x00FFFFFF);
                    // 0x00FFFFFF keeps the low 24 bits. Example: 0x01000005 is shown as 5.
                    TBOX_OutputContent.Text = ProvidedData.ToString();
                    SetOutputLedsAcordingToNumber(Number);

                }));


            // 响应输出状态记录
            TBOX_DOutLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    int.TryParse(TBOX_DOutLogContent.Text, out Number);
                    //// 不响应输入部分
                    uint ProvidedData = (uint)Number & m_InputsMask;
                    // m_InputsMask is 0x1FFF once Connect has run, keeping the low 13 bits.
                    // Example: 8195 (0x2003) becomes 3, while the six switches still follow bits 0
                    // to 5 of the unmasked value.
                    TBOX_DOutLogContent.Text = ProvidedData.ToString();
                    SetSwitchAcordingToNumber(Number, StatusClass.Instance.m_OutLogSwitchWatch);

                }));


            // 响应输入状态记录
            TBOX_DInLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    int.TryParse(TBOX_DInLogContent.Text, out Number);
                    //// 不响应输入部分
                    uint ProvidedData = (uint)Number & m_InputsMask;
                    // Same masking as the output-log box, with the same mask.
                    TBOX_DInLogContent.Text = ProvidedData.ToString();
                    SetSwitchAcordingToNumber(Number, StatusClass.Instance.m_InLogSwitchWatch);
                }
                ));
            #endregion 更新界面数据
        }

        /// <summary>
        /// 错误事件
        /// </summary>
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// 错误事件处理函数
        /// </summary>
        /// <param name="sender">事件发送对象</param>
        /// <param name="e">传入值</param>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Also subscribed to the downloader's ErrorEvent; in both cases it reopens uploads and
            // forwards the error to this window's listeners.
            m_IsUploading = false;

            if (ErrorEvent != null)
            {
                ErrorEvent(this, e);
            }
        }

        #endregion Events Methods

        ///////////////////////////////////////////////////////////
        //// 自定义方法
        #region Costom Methods

        private bool m_IsCanExitTool;

        // 将控件上的表示状态的开关图片设置为不同颜色
        private void SetLedColorAcordingToNumber(IOImage led, int number, int searechedBit)
        {
            // Runs on the lamp's dispatcher, so it can be called from the uploader's completion
            // thread.
            led.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    {
                        // Tests a single bit. Example: number 6 and bit 4 give 6 & 4 = 4, so the
                        // lamp turns on; with bit 1 the result is 0 and it turns off.
                        if ((number & searechedBit) == searechedBit)
                        {
                            led.MyImageSource = Parameter.Instance.m_ImageSourceLightOn;
                        }
                        else
                        {
                            led.MyImageSource = Parameter.Instance.m_ImageSourceLightOff;

                        }
                        // Forces a redraw after the image source is swapped.
                        led.InvalidateVisual();
                    }
                }));
        }

        // 求出视图中的数字输出指示灯状态的总和
        int GetOutputLedsSumming()
        {
            int SummingValue = 0;

            // Rebuilds the value from the lamps: lamp i adds 1 << i when it is on. Example: lamps
            // 2 and 6 on give 2 + 32 = 34. No lamps on gives 0.
            for (int i = 0; i < StatusClass.Instance.m_DigitalOutListWatch.Count; i++)
            {
                IOImage T_DigitalOutput = StatusClass.Instance.m_DigitalOutListWatch[i];

                int Number = GetNumberAcordingToLedColor(T_DigitalOutput);

                SummingValue = SummingValue + (Number << i);
            }

            return SummingValue;
        }

        // 求出视图中的开关状态的总和
        int GetSwitchSumming(List<Switch> listSwitch)
        {
            int SummingValue = 0;

            // Same weighting as the lamp sum, applied to any switch list passed in, such as the
            // input-log or output-log list.
            for (int i = 0; i < listSwitch.Count; i++)
            {
                Switch T_Switchput = listSwitch[i];

                int Number = GetNumberAcordingToSwitchColor(T_Switchput);

                SummingValue = SummingValue + (Number << i);
            }

            return SummingValue;
        }



        // 根据开光图片确定数值 0 或 1
        private int GetNumberAcordingToSwitchColor(Switch Switch)
        {
            int number = 0; ;

            // The read happens on the control's dispatcher; because Invoke waits, number is set
            // before the return below.
            Switch.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    {
                        // A switch counts as on only when its image is the shared m_ImageSwitchOn
                        // object; any other source, including none, reads as 0.
                        if (Switch.MyImageSource == Parameter.Instance.m_ImageSwitchOn)
                        {
                            number = 1;
                        }
                        else
                        {
                            number = 0;

                        }
                    }
                }));

            return number;
        }



        // 根据灯图片确定数值 0 或 1
        private int GetNumberAcordingToLedColor(IOImage led)
        {
            int number = 0; ;

            led.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    {
                        // Compares against the shared lamp-on image, so a lamp reads as 1 only
                        // when its source is m_ImageSourceLightOn.
                        if (led.MyImageSource == Parameter.Instance.m_ImageSourceLightOn)
                        {
                            number = 1;
                        }
                        else
                        {
                            number = 0;

                        }
                    }
                }));

            return number;
        }



        // 设置输出状态指示灯的颜色
        private void SetOutputLedsAcordingToNumber(int number)
        {
            // Before InitDigitalOutList has run the list is null, so Clear can call this safely
            // before Connect.
            if (StatusClass.Instance.m_DigitalOutListWatch == null) return;

            for (int i = 0; i < StatusClass.Instance.m_DigitalOutListWatch.Count; i++)
            {
                // Gives 1, 2, 4, 8, 16 and 32 for the six lamps, matching the 1 << i weights used
                // by GetOutputLedsSumming.
                int SerchedBit = (int)Math.Pow(2, i);

                IOImage T_DigitalOutput = StatusClass.Instance.m_DigitalOutListWatch[i];

                SetLedColorAcordingToNumber(T_DigitalOutput, number, SerchedBit);
            }
        }




        // 设置输出功能对照状态的开关图片
        private void SetSwitchAcordingToNumber(int number, List<Switch> SwitchList)
        {
            // Null before the matching Init method has run, as in a Clear before Connect.
            if (SwitchList == null) return;

            for (int i = 0; i < SwitchList.Count; i++)
            {
                // Same weights as GetSwitchSumming, so setting a number and summing the switches
                // again returns it, for values 0 to 63.
                int SerchedBit = (int)Math.Pow(2, i);

                Switch T_DigitalSwitch = SwitchList[i];

                SetSwitchCheckAcordingToNumber(T_DigitalSwitch, number, SerchedBit);
            }

        }

        // 将控件上的开关图片按照需求设置状态
        private void SetSwitchCheckAcordingToNumber(Switch SwitchBox, int number, int searechedBit)
        {
            SwitchBox.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    {
                        // Same single-bit test as for the lamps, but switching between the switch
                        // on and off images.
                        if ((number & searechedBit) == searechedBit)
                        {
                            SwitchBox.MyImageSource = Parameter.Instance.m_ImageSwitchOn;
                        }
                        else
                        {
                            SwitchBox.MyImageSource = Parameter.Instance.m_ImageSwitchOff;

                        }
                        SwitchBox.InvalidateVisual();
                    }
                }));
        }

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Marks the window as closed however it is closed, including the system close button.
            m_ONOFF = "Close";
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Reset on each load so code holding the window sees it as open again.
            m_ONOFF = null;
            //////////////////////////////////////////////////

            this.InitializeComponent();

            // Loading sets the same state as the constructor and replaces the uploader it created
            // with a new one wired to the same handlers; later uploads go through this new
            // instance.
            m_IsCanExitTool = true;
            m_IsUploading = false;

            //////////////////////////////////////////////////
            //// 上传数据值的类 

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
        }

        /// <summary>
        /// Cancel discards unsent clicks by reading the values from the device again; it is ignored
        /// while an upload is running or before the command list exists.
        /// </summary>
        private void btn_Cancle_Click(object sender, RoutedEventArgs e)
        {
            //////////////////////////////////////////////////
            //// 开始上传数据
            StartUploadingData();
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // Copies the value from the last upload or click into the status-view lamps and the IO
            // setup lamps before anything is sent.
            StatusClass.Instance.SetDigOutputStatus(StatusClass.Instance.m_iDigitalOutput, StatusClass.Instance.m_DigitalOutListStatus);

            StatusClass.Instance.SetDigOutputStatus(StatusClass.Instance.m_iDigitalOutput, StatusClass.Instance.m_DigitalIOSetupOutList);

            // m_iInLog and m_iOutLog hold whatever the switch clicks in this window last stored,
            // and are pushed to the IO setup switch lists.
            StatusClass.Instance.SetLogSwitchStatus(StatusClass.Instance.m_iInLog, StatusClass.Instance.m_InLogSwitchIOSetup);
            StatusClass.Instance.SetLogSwitchStatus(StatusClass.Instance.m_iOutLog, StatusClass.Instance.m_OutLogSwitchIOSetup);


            // 开始下载
            StartDownloading();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_ONOFF = "Close";
            // Closing raises Window_Closing_1, which sets m_ONOFF to "Close" again.
            this.Close();
        }

        // 输出功能对照
        private void LED_DigOutput1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 接收传入的对象
            IOImage T_IOImage = sender as IOImage;
            // Acts on the sender, so this handler works for any IOImage that raises it; it flips
            // the image between the shared on and off images.
            if (T_IOImage.MyImageSource == LanleRia.Parameter.Instance.m_ImageSourceLightOn)
            {
                T_IOImage.MyImageSource = LanleRia.Parameter.Instance.m_ImageSourceLightOff;
            }
            else
            {
                T_IOImage.MyImageSource = LanleRia.Parameter.Instance.m_ImageSourceLightOn;
            }
            T_IOImage.InvalidateVisual();
            TBOX_OutputContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    // 将更新根据输出指示灯状态的数值显示在界面
                    TBOX_OutputContent.Text = GetOutputLedsSumming().ToString();
                    int temp = 0;
                    // The sum is read back from the box text to get the uint stored in
                    // StatusClass, which btn_OK_Click later uses.
                    int.TryParse(TBOX_OutputContent.Text, out temp);
                    StatusClass.Instance.m_iDigitalOutput = (uint)temp;
                }));
        }

        // 数据输入状态记录开关
        private void LED_DigSwitchInput1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 接收传入的对象
            Switch T_Switch = sender as Switch;
            // Flips whichever Switch raised the event, using the shared switch images.
            if (T_Switch.MyImageSource == LanleRia.Parameter.Instance.m_ImageSwitchOn)
            {
                T_Switch.MyImageSource = LanleRia.Parameter.Instance.m_ImageSwitchOff;
            }
            else
            {
                T_Switch.MyImageSource = LanleRia.Parameter.Instance.m_ImageSwitchOn;
            }
            T_Switch.InvalidateVisual();
            TBOX_DInLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    // 将更新根据开关状态的数值显示在界面
                    TBOX_DInLogContent.Text = GetSwitchSumming(StatusClass.Instance.m_InLogSwitchWatch).ToString();
                    int temp = 0;
                    int.TryParse(TBOX_DInLogContent.Text, out temp);
                    // Only this click path stores m_iInLog; btn_OK_Click then pushes it to the IO
                    // setup switches.
                    StatusClass.Instance.m_iInLog = (uint)temp;
                }));
        }

        // 数据输出状态记录开关
        private void LED_DigSwitchOutput1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 接收传入的对象
            Switch T_Switch = sender as Switch;
            if (T_Switch.MyImageSource == LanleRia.Parameter.Instance.m_ImageSwitchOn)
            {
                T_Switch.MyImageSource = LanleRia.Parameter.Instance.m_ImageSwitchOff;
            }
            else
            {
                T_Switch.MyImageSource = LanleRia.Parameter.Instance.m_ImageSwitchOn;
            }
            T_Switch.InvalidateVisual();
            TBOX_DOutLogContent.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                delegate ()
                {
                    // 将更新根据开关状态的数值显示在界面
                    TBOX_DOutLogContent.Text = GetSwitchSumming(StatusClass.Instance.m_OutLogSwitchWatch).ToString();
                    int temp = 0;
                    int.TryParse(TBOX_DOutLogContent.Text, out temp);
                    // Stored for btn_OK_Click, which pushes it to the IO setup output-log
                    // switches.
                    StatusClass.Instance.m_iOutLog = (uint)temp;
                }));
        }








        #endregion Costom Methods

        #endregion Methods

        // 界面CANCLE按钮触发的上传操作标志
        private bool m_IsUploading = false;

        // 按钮指示灯和控制输出功能对照上传/下载操作函数
        private DataControlsUploader m_DataControlsUploader;

        // 要控制的输出功能对照指令列表
        private List<string> m_CommandsList;

        // 控件绑定的命令和控件指针
        private Dictionary<string, Control> m_CommandStringToControl;

        // 计算要控制的输出功能对照掩码
        uint m_InputsMask;



        private void ServoTitle_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by its title area; DragMove requires the left mouse
            // button to be down, which this preview handler guarantees.
            DragMove();
        }
    }
}
