/*
 * A window that shows error history and the current error and warning codes. The read button fills
 * txt_Info from seven shared error-bit lists. Connect also builds a command list and a
 * command-to-control map for the error and warning codes, and hands them to a
 * DataControlsUploader. While an upload runs, the window and its exit image are disabled; the
 * uploader's end event re-enables them and is passed on through UploadEndedEvent. m_ONOFF tracks
 * the window's state: "first" until loaded, null while open and "Close" after closing.
 * OpenErrorHistory uses it to decide how to show the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using LanleRia;
using PriveVel;
using BelviVo;

namespace CyleZo
{
    /// <summary>
    /// Interaction logic for ErrorHistory.xaml
    /// </summary>
    public partial class ErrorHistory : Window
    {
        /// <summary>
        /// Lifecycle marker read by OpenErrorHistory: it starts as "first", Window_Loaded_1 sets it
        /// to null and Window_Closing_1 sets it to "Close".
        /// </summary>
        public string m_ONOFF = "first";

        private string m_Axis;
        /// <summary>
        /// Null or empty assignments are ignored, so the property keeps its last non-empty value;
        /// StartUploadingData falls back to "A" while it is still unset.
        /// </summary>
        public string Axis
        {
            get
            {
                return m_Axis;
            }
            set
            {
                if (value == null || value == "")
                {
                    return;
                }
                else
                {
                    m_Axis = value;
                }
            }
        }
        /// <summary>
        /// Set to true at construction and again each time an upload ends.
        /// </summary>
        private bool m_IsCanExitTool;
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        private DataControlsUploader m_DataControlsUploader;

        /// <summary>
        /// Static reference to the most recently constructed window, assigned in the constructor.
        /// </summary>
        public static ErrorHistory instance;

        public ErrorHistory()
        {
            this.InitializeComponent();
            instance = this;
            m_IsCanExitTool = true;
            m_DataControlsUploader = new DataControlsUploader();
            // The handler is attached once here, so every upload started by this window ends by
            // re-enabling it through UploadEndedEventHandler.
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
        }

        /// <summary>
        /// 模拟子窗体关闭及重新加载后参数要刷新
        /// </summary>
        public void Connect()
        {
            // The read handler ignores its arguments, so passing nulls just refreshes txt_Info.
            // The list and map must be rebuilt before StartUploadingData because it passes both
            // fields to the uploader.
            this.btnRead_Click(null, null);
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
        }

        /// <summary>
        /// Builds a new list on each call, with the error-code command first and the warning-code
        /// command second; replacing the field instead of appending keeps repeated reads free of
        /// duplicates.
        /// </summary>
        private void InitCommandList(out List<String> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("ErrorCode", commandsList);
            RetrieveData.CommandsListVision("WarnCode", commandsList);
        }

        /// <summary>
        /// Maps the error-code command to txt_P8 and the warning-code command to txt_P7, so the
        /// uploader knows which control receives each value.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("ErrorCode", this.txt_P8, commandStringToControl);
            RetrieveData.CommandsDictVision("WarnCode", this.txt_P7, commandStringToControl);
        }

        /// <summary>
        /// Rebuilds txt_Info from error-bit lists 1 to 7 in order, appending each string as it is
        /// with no separator added. If every list is empty, the text stays empty and a no-error
        /// message is written instead, in Chinese unless comboboxStyle is true.
        /// </summary>
        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            this.txt_Info.Clear();
            for (int i = 0; i < Parameter.errorBitList1.Count; i++)
            {
                txt_Info.AppendText(Parameter.errorBitList1[i]);
            }
            for (int i = 0; i < Parameter.errorBitList2.Count; i++)
            {
                txt_Info.AppendText(Parameter.errorBitList2[i]);
            }
            for (int i = 0; i < Parameter.errorBitList3.Count; i++)
            {
                txt_Info.AppendText(Parameter.errorBitList3[i]);
            }
            for (int i = 0; i < Parameter.errorBitList4.Count; i++)
            {
                txt_Info.AppendText(Parameter.errorBitList4[i]);
            }
            for (int i = 0; i < Parameter.errorBitList5.Count; i++)
            {
                txt_Info.AppendText(Parameter.errorBitList5[i]);
            }
            for (int i = 0; i < Parameter.errorBitList6.Count; i++)
            {
                txt_Info.AppendText(Parameter.errorBitList6[i]);
            }
            for (int i = 0; i < Parameter.errorBitList7.Count; i++)
            {
                txt_Info.AppendText(Parameter.errorBitList7[i]);
            }
            if (String.IsNullOrEmpty(txt_Info.Text))
            {
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    txt_Info.AppendText("无报错");
                }
                else
                {
                    txt_Info.AppendText("No error");
                }
            }
        }
        private void getError()
        {
            

        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            this.txt_Info.Clear();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveList(txt_Info.Text);
        }

        /// <summary>
        /// Marks the window closed for OpenErrorHistory and notifies RetrieveData.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.ErrorHistoryClose();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ONOFF = null;
        }

        private void textMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }

        private void WindowsMinimized(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Gets the window from RetrieveData and acts on its m_ONOFF. After a close it asks
        /// RetrieveData again and shows that window; on first use it shows the window it got. In
        /// both cases Axis is set to "A" after Show. A window in any other state is hidden and
        /// shown again.
        /// </summary>
        public void OpenErrorHistory()
        {
            ErrorHistory err = RetrieveData.GetErrorHistory();
            if (err.m_ONOFF == "Close")
            {
                err = RetrieveData.GetErrorHistory();
                err.Show();
                err.Axis = "A";
            }
            else if (err.m_ONOFF == "first")
            {
                err.Show();
                err.Axis = "A";
            }
            else
            {
                err.Hide();
                err.Show();
            }
        }

        /// <summary>
        /// Asks for a .txt target, starting in D:\ with a default name; cancelling returns without
        /// writing. OverwritePrompt is off and the StreamWriter path constructor replaces an
        /// existing file, so picking an existing name overwrites it without asking. The text is
        /// written with a trailing line break.
        /// </summary>
        public void SaveList(String info)
        {
            System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog();
            //设置文件的初始目录
            save.InitialDirectory = @"D:\";
            //设置文件类型
            save.FileName = "历史错误信息";
            save.Filter = "TXT文件|*.txt";
            save.OverwritePrompt = false;
            if (save.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            string LocalFilePath = System.IO.Path.GetDirectoryName(save.FileName);
            //创建可写入的StreamWriter  
            System.IO.StreamWriter wr = new System.IO.StreamWriter(save.FileName);
            //使用Writeline 方法将信息写入到文件  
            wr.WriteLine(info);
            //使用Close方法关闭文件  
            wr.Close();
        }

        /// <summary>
        /// Disables the window and exit image through a synchronous Dispatcher.Invoke, so this can
        /// be called from any thread. It then starts the uploader with the current list, map and
        /// axis, using "A" when Axis was never set.
        /// </summary>
        private void StartUploadingData()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                delegate()
                {
                    this.IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }
            ));
            string axis = Axis;
            if (axis == null || axis=="")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// May run on whatever thread the uploader raises its event on, so the UI changes go
        /// through the dispatcher. The event is then raised again for this window's own subscribers
        /// with a new argument object, and skipped when none are attached.
        /// </summary>
        private void UploadEndedEventHandler(Object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
               new Action(
               delegate()
               {
                   this.IsEnabled = true;
                   IMG_Exit.IsEnabled = true;
               }
           ));
            m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        public event SimpleEvent UploadEndedEvent;


        /// <summary>
        /// Restarts the upload, reloads the error XML file, then parses the current text of txt_P7
        /// as an integer and appends the interpreter's description for it to txt_Info2. Empty or
        /// non-numeric text, or any exception from the interpreter, is swallowed and nothing is
        /// appended.
        /// </summary>
        private void btnRead2_Click_1(object sender, RoutedEventArgs e)
        {
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
            try
            {
                int i = Convert.ToInt32(txt_P7.Text);
                PriveVel.FenreRelControllerWarnCodeInterpreter.Instance.ReadErrorXmlFile();
                txt_Info2.AppendText(PriveVel.FenreRelControllerWarnCodeInterpreter.Instance.GetErrorDescriptionByConflt(i) + "\r\n");
            }
            catch (Exception)
            {

            }
            
        }

        /// <summary>
        /// Restarts the upload and appends the text currently shown in txt_P8 to txt_Info2,
        /// labelled as the error code.
        /// </summary>
        private void btnRead3_Click_1(object sender, RoutedEventArgs e)
        {
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            StartUploadingData();
            txt_Info2.AppendText("ErrorCode: " + txt_P8.Text + "\r\n");
        }

        private void btnClear2_Click_1(object sender, RoutedEventArgs e)
        {
            txt_Info2.Clear();
        }

    }
}
