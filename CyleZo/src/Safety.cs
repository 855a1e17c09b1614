/*
 * Runs a window that shows four controller values (MinVBus, MaxVBus, RegenOn, RegenOff) in text
 * boxes, copies them from the controller into the boxes, and sends edited values back. Reading
 * goes through DataControlsUploader, using a command list and a command-to-text-box map built by
 * InitCommandList and InitCommandStringToControl. Writing first asks MotionGeneralServices for the
 * motor-on state; when that reply reaches ServiceEndedEvent, a DataControlsDownloader is started,
 * and its end triggers a fresh read. The window is disabled while a transfer runs and is
 * re-enabled by the end and error handlers, which also re-raise their events to listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using LanleRia;
using PriveVel;
using BelviVo;
using System.Threading;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace CyleZo
{
    /// <summary>
    /// Interaction logic for Safety.xaml
    /// </summary>
    public partial class Safety : Window
    {
        /// <summary>
        /// These are raised after an upload, a download or an error has been handled here. The
        /// upload and error events carry a new argument object with this window as sender, while
        /// the download event passes on the sender and arguments it received.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// 判定畫面關閉的訊息。
        /// </summary>
        public string m_ONOFF = "first";

        /// <summary>
        /// Wires the uploader and motion service to this window's handlers and starts disabled;
        /// Window_Loaded_1 repeats this setup and replaces both objects with new ones.
        /// </summary>
        public Safety()
        {
            InitializeComponent();

            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            // The window stays disabled until Connect finds a live connection or a transfer
            // handler enables it.
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            // 建立 Motion 服務。
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;

            m_IsConnected = false;
        }

        /// <summary>
        /// StartDownloading passes this value as-is; the read and write paths substitute "A" when
        /// it is null or empty.
        /// </summary>
        public string Axis
        {
            get { return m_Axis; }
            set { m_Axis = value; }
        }

        /// <summary>
        /// 由 MotionGeneralServices 的 Service 結束進來的事件。
        /// ex.
        /// - GetMotorOn。
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="e">The <see cref="LanleRia.CommunicatorEventArgs"/> 事件的參數。</param>
        void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // Only the reply to a motor-on query is handled: a sent message containing "=" is a
            // set command and is ignored, so "MotorOn" passes and "MotorOn=1" does not.
            if (e.MessageSend.Contains("MotorOn") && e.MessageSend.Contains("=") == false)
            {
                // MotorOn 的 Get 完成。
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    // Locks the window for the whole write; DownloadEndedEventHandler or
                    // ErrorEventHandler unlocks it.
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));
              
                // 使用 downloader 去繼續下載 toolII 上的參數。
                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                downloader.ErrorEvent += ErrorEventHandler;
                string tempAxis = Axis;
                if (tempAxis == null || tempAxis == "")
                {
                    tempAxis = "A";
                }
                // A reply containing "0" and one containing "1" start the same write. A reply
                // containing neither starts nothing, and the window stays disabled until another
                // handler enables it.
                if (e.MessageFromController.Contains("0"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, tempAxis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, tempAxis);
                }
            }
        }

        /// <summary>
        /// 下載結束事件。
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="e">The <see cref="PriveVel.FenreRelSimpleEventArgs"/> 事件的參數。</param>
        void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            {
                // Enabling the window and then calling StartUploadingData on the UI thread
                // re-reads the values just written, which disables the window again until that
                // read ends.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    this.IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                    StartUploadingData();
                }));
            }

            // Clears the edited mark that TextBox_KeyUp sets.
            m_IsCanExitTool = true;

            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// 上傳結束事件。
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="e">The <see cref="PriveVel.FenreRelSimpleEventArgs"/> 事件的參數。</param>
        void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    this.IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                }));
            }

            m_IsCanExitTool = true;

            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        #region 因為命名特性，使以下程式碼可以在文字框中內容已被修改的時後進行變色。

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and LeftShift are ignored, so moving focus with Tab or Shift+Tab does not mark a
            // box as edited.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control tempControl = sender as Control;
            if (tempControl != null)
            {
                tempControl.Foreground = System.Windows.Media.Brushes.RoyalBlue;
                // Any other key release colors the box and clears m_IsCanExitTool, which the
                // upload and download end handlers set back to true.
                m_IsCanExitTool = false;
            }
        }
        #endregion

        /// <summary>
        /// Builds the ordered command names that the uploader, downloader and clear helper walk;
        /// RetrieveData.CommandsListVision adds each entry. It uses the same four names as
        /// InitCommandStringToControl, so each command finds its text box.
        /// </summary>
        void InitCommandList(bool isWithJerk, out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("MinVBus", commandsList);
            RetrieveData.CommandsListVision("MaxVBus", commandsList);
            RetrieveData.CommandsListVision("RegenOn", commandsList);
            RetrieveData.CommandsListVision("RegenOff", commandsList);
        }

        /// <summary>
        /// Maps each command name to the text box that shows its value; ErrorEventHandler switches
        /// on the same four names to pick which box turns red.
        /// </summary>
        void InitCommandStringToControl(bool isWithJerk, out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("MinVBus", txt_Min_allowed_power_volt, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxVBus", txt_Max_allowed_power_volt, commandStringToControl);
            RetrieveData.CommandsDictVision("RegenOn", txt_Regeneration_Brake_On_Volt, commandStringToControl);
            RetrieveData.CommandsDictVision("RegenOff", txt_Regeneration_Brake_Off_Volt, commandStringToControl);
        }
        /// <summary>
        /// Test variant of the command list with a fifth entry, IDSave[2], after the four safety
        /// commands.
        /// </summary>
        void TestInitCommandList(bool isWithJerk, out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.TestListVision("MinVBus", commandsList);
            RetrieveData.TestListVision("MaxVBus", commandsList);
            RetrieveData.TestListVision("RegenOn", commandsList);
            RetrieveData.TestListVision("RegenOff", commandsList);
            RetrieveData.TestListVision("IDSave[2]", commandsList);
        }
        /// <summary>
        /// Pairs the same five names with the first five slots of the static PValue array instead
        /// of text boxes.
        /// </summary>
        void TestInitCommandStringToString(bool isWithJerk, out Dictionary<string, string> commandStringToString)
        {
            commandStringToString = new Dictionary<string, string>();
            RetrieveData.TestDictVision("MinVBus", PValue[0], commandStringToString);
            RetrieveData.TestDictVision("MaxVBus", PValue[1], commandStringToString);
            RetrieveData.TestDictVision("RegenOn", PValue[2], commandStringToString);
            RetrieveData.TestDictVision("RegenOff", PValue[3], commandStringToString);
            RetrieveData.TestDictVision("IDSave[2]", PValue[4], commandStringToString);
        }

        /// <summary>
        /// 若輸入數值導致傳送過去韌體時失敗，則將該文字框標成紅色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            {
                // Only errors raised by these two move classes are traced back to a text box;
                // errors from any other sender just re-enable the window.
                if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
                {
                    int pos = e.Message.IndexOf("=");
                    // A message without "=" names no command, so the method returns before
                    // re-enabling the window or raising ErrorEvent.
                    if (pos < 0)
                    {
                        return;
                    }
                    // The command name is the text before "=" minus its first character: for
                    // "AMinVBus=48", pos is 8 and Substring(1, 7) gives "MinVBus".
                    string commandName = e.Message.Substring(1, pos - 1);
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {
                        // Names outside these four cases, such as IDSave[2], leave every box
                        // unchanged.
                        switch (commandName)
                        {
                            case "MinVBus":
                                txt_Min_allowed_power_volt.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "MaxVBus":
                                txt_Max_allowed_power_volt.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "RegenOn":
                                txt_Regeneration_Brake_On_Volt.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                            case "RegenOff":
                                txt_Regeneration_Brake_Off_Volt.Foreground = System.Windows.Media.Brushes.Red;
                                break;
                        }
                    }));
                }
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    this.IsEnabled = true;
                    IMG_Exit.IsEnabled = true;
                }));
            }
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 連線後的設定。
        /// </summary>
        public void Connect()
        {
            // A second call while connected changes nothing; Disconnect clears the flag.
            if (m_IsConnected == true)
            {
                return;
            }

            InitCommandList(true, out m_CommandsList);
            InitCommandStringToControl(true, out m_CommandStringToControl);

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            // With no current connection the method returns with the window disabled and
            // m_IsConnected still false, so a later call can retry.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }
            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;
            // 初始的時候會將參數往 UI 帶。
            StartUploadingData();
            
            RetrieveData.m_Status.GetSafety();

            // Re-applies ButtonShield once a second, so the box and button states follow
            // Parameter.ProductNumber and Parameter.Shield as they change; the loop has no exit.
            Thread ConnectTask = new Thread(() =>
            {
                while (true)
                {
                    ButtonShield();
                    Thread.Sleep(1000);
                }
            });
            // As a background thread it does not keep the process alive once the foreground
            // threads end.
            ConnectTask.IsBackground = true;
            ConnectTask.Start();
        }
        
        /// <summary>
        /// 斷線前的設定。
        /// </summary>
        /// <param name="isCommunicationError">斷線是否因為通訊異常.</param>
        public void Disconnect(bool isCommunicationError = false)
        {
            // Empties the boxes using the list and map built by Connect or Window_Loaded_1.
            DataControlsClear dataControlsClear = new DataControlsClear();
            dataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);

            m_IsCanExitTool = true;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();
        }

        /// <summary>
        /// 開始上傳參數。
        /// </summary>
        void StartUploadingData()
        {
            // Invoke runs synchronously, inline when already on the UI thread, so the window is
            // disabled before the uploader starts; UploadEndedEventHandler or ErrorEventHandler
            // enables it again.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }));
            // An unset axis falls back to "A", the same default ServiceEndedEvent uses for writes.
            string tempAxis = Axis;
            if (tempAxis == null || tempAxis == "")
            {
                tempAxis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, tempAxis);
        }

        /// <summary>
        /// 開始下載參數。
        /// </summary>
        void StartDownloading()
        {
            // This only queries the motor-on state; the write itself starts in ServiceEndedEvent
            // when the reply comes back.
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

		#region OK/Cancel
		/// <summary>
		/// OK 按鈕按下。
		/// </summary>
		/// <param name="sender">事件觸發者。</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> 事件的參數。</param>
		void btnOK_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }

        /// <summary>
        /// 標題按下時拖曳視窗。
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> 事件的參數。</param>
        void textMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// 關閉按下
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> 事件的參數。</param>
        void ClosePreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Hides the window instead of closing it, so the window object, its fields and the
            // ButtonShield thread stay alive and the window can be shown again.
            this.Hide();
        }

        /// <summary>
        /// Cancel 按鈕按下。
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> 事件的參數。</param>
        void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // 帶回原本設定。
            StartUploadingData();
        }
        #endregion

        /// <summary>
        /// Windows 視窗載入完畢事件。
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> 事件的參數。</param>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // m_ONOFF is "first" from construction, becomes null here and becomes "Close" in
            // Window_Closing_1.
            m_ONOFF = null;
            // InitializeComponent runs a second time here, after the constructor's call.
            InitializeComponent();
            InitCommandList(true, out m_CommandsList);
            InitCommandStringToControl(true, out m_CommandStringToControl);

            m_IsCanExitTool = true;

            // These new instances replace the ones created in the constructor; the handlers also
            // stay attached to the old instances.
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            // 建立 Motion 服務。
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;

            m_IsConnected = false;
            // When Parameter.IsModule is 1, the two regeneration boxes and lbtonrb, U2, lvtoffrb
            // and U4 are hidden; any other value shows them. Both boxes stay in the command list
            // and map either way.
            if(LanleRia.Parameter.IsModule == 1)
            {
                txt_Regeneration_Brake_On_Volt.Visibility = Visibility.Hidden;
                txt_Regeneration_Brake_Off_Volt.Visibility = Visibility.Hidden;
                lbtonrb.Visibility = Visibility.Hidden;
                U2.Visibility = Visibility.Hidden;
                lvtoffrb.Visibility = Visibility.Hidden;
                U4.Visibility = Visibility.Hidden;
            }
            else
            {
                txt_Regeneration_Brake_On_Volt.Visibility = Visibility.Visible;
                txt_Regeneration_Brake_Off_Volt.Visibility = Visibility.Visible;
                lbtonrb.Visibility = Visibility.Visible;
                U2.Visibility = Visibility.Visible;
                lvtoffrb.Visibility = Visibility.Visible;
                U4.Visibility = Visibility.Visible; 
            }
        }

        /// <summary>
        /// Windows 視窗關閉事件。
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> 事件的參數。</param>
        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            // Closing is not cancelled; the state string is set and RetrieveData.SafetyClose runs
            // before the window goes.
            m_ONOFF = "Close";
            RetrieveData.SafetyClose();
        }       


        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            // Reads the values back and applies the shield state at once instead of waiting for
            // the one-second loop.
            StartUploadingData();
            ButtonShield();
        }
        private void ButtonShield()
        {
            this.Dispatcher.Invoke(new Action(() => {
                // The four boxes are locked only when the product number is "70" and Shield is
                // set. In that branch the Apply and Read buttons keep their current state, while
                // the other branch enables all six controls.
                if (Parameter.ProductNumber == "70" && Parameter.Shield)//敏捷馬達
                {
                    txt_Min_allowed_power_volt.IsEnabled = false;
                    txt_Max_allowed_power_volt.IsEnabled = false;
                    txt_Regeneration_Brake_On_Volt.IsEnabled = false;
                    txt_Regeneration_Brake_Off_Volt.IsEnabled = false;
                }
                else
                {
                    txt_Min_allowed_power_volt.IsEnabled = true;
                    txt_Max_allowed_power_volt.IsEnabled = true;
                    txt_Regeneration_Brake_On_Volt.IsEnabled = true;
                    txt_Regeneration_Brake_Off_Volt.IsEnabled = true;
                    btn_Apply.IsEnabled = true;
                    btn_Read.IsEnabled = true;
                }
            }));
        }

        /// <summary>
        /// Rejects an insertion that leaves text double.TryParse cannot read, removing exactly the
        /// added characters and putting the caret where they began. For example, typing "a" after
        /// "12" gives "12a" at offset 2, which fails, so one character at offset 2 is removed.
        /// Deletions are never checked, only the first change is looked at, and a lone "-" or "."
        /// also fails to parse and is removed.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbox = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            int offset = changes[0].Offset;

            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!double.TryParse(tbox.Text, out num))
                {
                    tbox.Text = tbox.Text.Remove(offset, changes[0].AddedLength);
                    tbox.Select(offset, 0); ;
                }
            }
        }
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed text containing a character other than a digit, "." or "-", so "5"
            // passes and "e" is dropped. This filters characters only, so "1-2." passes here.
            Regex re = new Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);
        }

        /// <summary>
        /// Puts a button one above the highest ZIndex among the other children of its Canvas;
        /// siblings at 0, 3 and 1 give the button 4. A null button, or one whose direct parent is
        /// not a Canvas, is left alone.
        /// </summary>
        public static void BringToFront(Button element)//讓按鈕到最上層
        {
            if (element == null) return;

            // Only elements placed directly in a canvas.
            Canvas parent = element.Parent as Canvas;
            if (parent == null) return;

            int maxZindex = parent.Children.OfType<UIElement>()
                .Where(x => x != element).Select(x => Panel.GetZIndex(x)).Max();
            Panel.SetZIndex(element, maxZindex + 1);
            return;
        }

        /// <summary>
        /// Being static, these seven slots are shared by every Safety window;
        /// TestInitCommandStringToString reads indices 0 to 4.
        /// </summary>
        public static string[] PValue = new string[] { "", "", "", "", "", "", "" };

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        string m_Axis;
        /// <summary>
        /// Guards Connect against running twice; it is set only after a connection is found and is
        /// cleared by Disconnect.
        /// </summary>
        bool m_IsConnected;
        /// <summary>
        /// False while a box has been edited by key; the upload and download end handlers and
        /// Disconnect set it back to true.
        /// </summary>
        bool m_IsCanExitTool;
        MotionGeneralServices m_MotionGeneralServices;
        DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Built by InitCommandList and passed, together with the map below, to the uploader,
        /// downloader and clear helper; Connect and Window_Loaded_1 rebuild it.
        /// </summary>
        List<string> m_CommandsList;
        Dictionary<string, Control> m_CommandStringToControl;
        Dictionary<string, string> m_CommandStringToString;
    }
}
