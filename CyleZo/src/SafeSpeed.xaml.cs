/*
 * A WPF window that shows and edits five safe-speed parameters for one axis, each held in its own
 * text box. Connect builds a list of command names and a map from each name to its text box,
 * checks that a controller connection exists, then starts an upload through DataControlsUploader.
 * Apply does not write directly: it sends a MotorOn query through MotionGeneralServices, and
 * ServiceEndedEvent starts a DataControlsDownloader when the reply arrives. The window stays
 * disabled while a transfer runs. The upload-ended, download-ended and error handlers enable it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommandStringToControlDict = System.Collections.Generic.Dictionary<string, System.Windows.Controls.Control>;
using CommandStringList = System.Collections.Generic.List<string>;
using LanleRia;
using PriveVel;
using BelviVo;
using System.Timers;
using System.Resources;
using System.Windows.Documents;
using static LanleRia.Parameter;
using OscilloscopeLibrary;

namespace CyleZo
{
    public partial class SafeSpeed : Window
    {
        /// <summary>
        /// Cleared when the user types in a parameter box, and set back to true after an upload or
        /// download ends, on disconnect and on load.
        /// </summary>
        private bool m_IsCanExitTool;
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// A null or empty axis is replaced by "A" when a transfer starts.
        /// </summary>
        private string m_Axis;
        /// <summary>
        /// Set only after Connect finds a live connection, so a second Connect call returns at
        /// once.
        /// </summary>
        private bool m_IsConnected;
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// The command list and the map below are filled from the same five command names, so both
        /// must be changed together.
        /// </summary>
        private CommandStringList m_CommandsList;
        private CommandStringToControlDict m_CommandStringToControl;

        /// <summary>
        /// Raised only after the matching handler has enabled the window again.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// The window starts disabled and is enabled only when Connect finds a controller
        /// connection.
        /// </summary>
        public SafeSpeed()
        {
            InitializeComponent();

            this.m_IsCanExitTool = true;

            this.m_DataControlsUploader = new DataControlsUploader();
            this.m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(this.UploadEndedEventHandler);
            this.m_DataControlsUploader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);

            //防止Command未连接发送命令
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            this.m_MotionGeneralServices = new MotionGeneralServices();
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(this.ServiceEndedEvent);

            this.m_IsConnected = false;
        }

        /// <summary>
        /// Handles replies from MotionGeneralServices. Only a MotorOn query is acted on: the sent
        /// message contains "MotorOn" but no "=". A command that sets the value is ignored.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            //MotorOn=?指令回包
            if ((e.MessageSend.Contains("MotorOn")) && !e.MessageSend.Contains("="))
            {
                // Dispatcher.Invoke runs the UI change on the window's thread. The window stays
                // disabled until DownloadEndedEventHandler or ErrorEventHandler enables it.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }));

                DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(this.DownloadEndedEventHandler);
                dataControlsDownloader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);

                string axis = this.Axis;
                if ((axis == null) || (axis == ""))
                {
                    axis = "A";
                }

                //控制器轴使能，则安全速度
                if (e.MessageFromController.Contains("0"))
                {
                    dataControlsDownloader.StartDownloading(this.m_CommandsList, this.m_CommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {
                    dataControlsDownloader.StartDownloading(this.m_CommandsList, this.m_CommandStringToControl, axis);
                }

            }
        }

        /// <summary>
        /// Forwards the downloader's own sender and arguments to subscribers.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));

            this.m_IsCanExitTool = true;
            if (this.DownloadEndedEvent != null)
            {
                this.DownloadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// Unlike the download handler, this one reports the window as sender and passes fresh,
        /// empty arguments.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));

            this.m_IsCanExitTool = true;
            if (this.UploadEndedEvent != null)
            {
                this.UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Tab and LeftShift are skipped so that moving focus does not mark a box as edited. Any
        /// other key colours the box RoyalBlue as an unsaved edit.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }

            Control control = sender as Control;
            if (control == null)
            {
                return;
            }
            control.Foreground = Brushes.RoyalBlue;

            this.m_IsCanExitTool = false;
        }

        /// <summary>
        /// Passes each of the five command names to RetrieveData with the same list. The order
        /// matches the map built below.
        /// </summary>
        private void InitCommandList(bool isWithJerk, out CommandStringList commandsList)
        {
            commandsList = new CommandStringList();

            RetrieveData.CommandsListVision("MaxVel", commandsList);
            RetrieveData.CommandsListVision("MaxVelErr", commandsList);
            RetrieveData.CommandsListVision("EmrgDec", commandsList);
            RetrieveData.CommandsListVision("SoftVelErr", commandsList); 
            RetrieveData.CommandsListVision("VelffwFilt", commandsList);
        }

        /// <summary>
        /// Pairs each command name with the text box that shows its value. Text_Velfilt is also
        /// driven by Checkbox_Switch.
        /// </summary>
        private void InitCommandStringToControl(bool isWithJerk, out CommandStringToControlDict commandStringToControl)
        {
            commandStringToControl = new CommandStringToControlDict();

            RetrieveData.CommandsDictVision("MaxVel", txt_MAX_Allowed_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxVelErr", txt_MAX_Allowed_Speed_Error, commandStringToControl);
            RetrieveData.CommandsDictVision("EmrgDec", txt_Stop_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("SoftVelErr", txt_MAX_Allowed_Soft_Speed_Error, commandStringToControl);
            RetrieveData.CommandsDictVision("VelffwFilt", Text_Velfilt, commandStringToControl);
        }

        /// <summary>
        /// Handles errors from the uploader, the downloader and MotionGeneralServices.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //限制速度失败，更改参数
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // For a point-to-point move error, the command name is the text between the first
                // character and the first "=". For example, "xMaxVel=100" gives pos 7 and
                // Substring(1, 6) = "MaxVel". A message with no "=" returns here, so the window is
                // not enabled again and ErrorEvent is not raised.
                int pos = e.Message.IndexOf("=");
                if (pos < 0)
                {
                    return;
                }

                string command = e.Message.Substring(1, pos - 1);

                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Only MaxVel and MaxVelErr are flagged red. Other command names leave their
                    // boxes unchanged.
                    switch (command)
                    {
                        case "MaxVel":
                            txt_MAX_Allowed_Speed.Foreground = Brushes.Red;
                            break;
                        case "MaxVelErr":
                            txt_MAX_Allowed_Speed_Error.Foreground = Brushes.Red;
                            break;
                    }
                }));
            }

            // Every other error path enables the window again so the user can retry.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }));

            if (this.ErrorEvent != null)
            {
                this.ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        public string Axis
        {
            get
            {
                return m_Axis;
            }
            set
            {
                this.m_Axis = value;
            }
        }

        /// <summary>
        /// The list and map are built before the connection check, so Disconnect has them even when
        /// Connect returns early.
        /// </summary>
        public void Connect()
        {
            if (this.m_IsConnected)
            {
                return;
            }

            InitCommandList(true, out this.m_CommandsList);
            InitCommandStringToControl(true, out this.m_CommandStringToControl);

            //防止Command未连接发送命令
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            //未连接控制器对应的连接，则返回
            if (FenreRelConnHandlerList.Instance.GetConnection(
                FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                return;
            }

            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;

            this.m_IsConnected = true;
            // StartUploadingData disables the window again until the upload ends, then
            // RetrieveData.m_Status.GetSafeSpeed is called.
            StartUploadingData();
            RetrieveData.m_Status.GetSafeSpeed();
        }


        /// <summary>
        /// Clears the controls through DataControlsClear using the current list and map, then
        /// disconnects the uploader and disables the window.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            (new DataControlsClear()).StartClear(this.m_CommandsList, this.m_CommandStringToControl);
            this.m_IsCanExitTool = true;

            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            this.m_IsConnected = false;
            this.m_DataControlsUploader.Disconnect();
        }

        /// <summary>
        /// Disables the window until UploadEndedEventHandler or ErrorEventHandler enables it again.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }));

            string axis = this.Axis;
            if ((axis == null) || (axis == ""))
            {
                axis = "A";
            }

            this.m_DataControlsUploader.StartUploadingData(this.m_CommandsList, this.m_CommandStringToControl, axis);
        }

        /// <summary>
        /// Only queries MotorOn for the raw Axis value, with no "A" default here. The actual
        /// download starts in ServiceEndedEvent when the reply arrives.
        /// </summary>
        private void StartDownloading()
        {
            this.m_MotionGeneralServices.GetMotorOn(this.Axis);
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            //下载操作
            StartDownloading();
        }
        private static int m_index = 1;
        private static int[] count = new int[3] {0,0,0};
        private static System.Timers.Timer timer1 = new System.Timers.Timer();

        private static System.Timers.Timer timer2 = new System.Timers.Timer();

        /// <summary>
        /// Lets the user drag the window by the element this handler is attached to.
        /// </summary>
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public string m_ONOFF="first";//设置为该窗体的一个属性,首次打开窗体值为"first",每次点击关闭按钮时赋值"Close"
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // this.Close() raises the Closing event, so Window_Closing_1 runs these same two steps
            // again.
            m_ONOFF = "Close";
            RetrieveData.SafeSpeedClose();
            this.Close();
        }

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.SafeSpeedClose();
        }
        /// <summary>
        /// Rebuilds the list and map and creates a new uploader and a new services object with
        /// fresh subscriptions. These replace the ones made in the constructor. m_IsConnected is
        /// reset, so Connect will run fully afterwards.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ONOFF = null;
            InitializeComponent();

            InitCommandList(true, out this.m_CommandsList);
            InitCommandStringToControl(true, out this.m_CommandStringToControl);

            this.m_IsCanExitTool = true;

            this.m_DataControlsUploader = new DataControlsUploader();
            this.m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(this.UploadEndedEventHandler);
            this.m_DataControlsUploader.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);

            //防止Command未连接发送命令
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            this.m_MotionGeneralServices = new MotionGeneralServices();
            this.m_MotionGeneralServices.ErrorEvent += new SimpleEvent(this.ErrorEventHandler);
            this.m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(this.ServiceEndedEvent);

            this.m_IsConnected = false;
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            //下载操作
            StartDownloading();
        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }
        /// <summary>
        /// When a change adds text, the whole box text must parse as a double in the current
        /// culture. If it does not, the inserted characters are removed and the caret is put back
        /// at the insertion point. For example, typing "x" after "1.5" gives "1.5x", which fails,
        /// so the text returns to "1.5". Deletions are not checked.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tbx = sender as TextBox;
            var changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            var offset = changes[0].Offset;

            if (changes[0].AddedLength > 0)
            {
                var addcharValue = 0.0;
                if (!double.TryParse(tbx.Text, out addcharValue))
                {
                    tbx.Text = tbx.Text.Remove(offset, changes[0].AddedLength);
                    tbx.Select(offset, 0);
                }
                return;
            }
        }

        /// <summary>
        /// Blocks any typed text that contains a character other than digits, '.' or '-'.
        /// TBOX_TextChanged then checks the whole value.
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new System.Text.RegularExpressions.Regex(@"[^0-9.-]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        // 将元素放在ZIndex中的最上方
        public static void BringToFront(Button element)
        {
            if (element == null)
            {
                return;
            }

            Canvas imageContainer;
            imageContainer = element.Parent as Canvas;
            if (imageContainer == null )
            {
                return;
            }
            else
            {

                int z = imageContainer.Children.OfType<UIElement>()
                    .Where(x => x != element)
                    .Select(x => Panel.GetZIndex(x))
                    .Max();
                Panel.SetZIndex(element, z + 1);
                return;
            }
            
        }

        /// <summary>
        /// Minimizes the window from a mouse click.
        /// </summary>
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }

        private void txt_MAX_Allowed_Speed_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// A checked box writes 5 to Text_Velfilt and an unchecked box writes 64. A null
        /// (indeterminate) state leaves the box unchanged.
        /// </summary>
        private void CheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
            
            if (this.Checkbox_Switch.IsChecked == true)
            {
                this.Text_Velfilt.Text = "5";
            }
            else if (this.Checkbox_Switch.IsChecked == false)
            {
                this.Text_Velfilt.Text = "64";
            }
           
        }

        /// <summary>
        /// Makes the same 5/64 mapping as CheckBox_Checked_1. It then shows the notice about the
        /// servo's internal velocity feedforward, in Chinese when comboboxStyle is false and in
        /// English otherwise.
        /// </summary>
        private void CheckBox_Checked_2(object sender, RoutedEventArgs e)
        {
            if (this.Checkbox_Switch.IsChecked == true)
            {
                this.Text_Velfilt.Text = "5";
            }
            else if (this.Checkbox_Switch.IsChecked == false)
            {
                this.Text_Velfilt.Text = "64";
            }
            if (comboboxStyle == false)
            {
                MessageBox.Show("取消勾选后，将关闭伺服内部的速度前馈，接收来自控制器下发的速度前馈（0x60B1）");
                return;
            }
            MessageBox.Show("After unchecking, the speed feedforward inside the servo will be turned off and the speed feedforward from the controller will be received (0x60B1).");
        }

        /// <summary>
        /// The reverse of the checkbox mapping: 5 checks the box and 64 unchecks it. Any other
        /// value leaves the checkbox as it is.
        /// </summary>
        private void Text_Velfilt_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(this.Text_Velfilt.Text == "5")
            {
                this.Checkbox_Switch.IsChecked = true;
            }
            else if (this.Text_Velfilt.Text == "64")
            {
                this.Checkbox_Switch.IsChecked = false;
            }
            
        }
    }
}
