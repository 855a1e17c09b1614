/*
 * Downloads parameters from a file to the controller. The chosen file is decoded, parsed into
 * command lines and sent one line at a time, and each controller reply triggers the next send.
 * MsgReceivEvent drives that loop. The m_IsSaving and m_IsCalcFilter flags switch it between
 * sending lines, awaiting the save reply and awaiting the calc-filter reply. EndDownload finishes
 * a run in up to two passes: first it calls the service's Save, then on the next reply it reports
 * the summary and may start the calc filter. The path and both checkboxes are restored on
 * construction and stored by Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

using LanleRia;
using PriveVel;
using System.IO.Ports;
using System.Windows.Interop;
using System.Windows.Threading;
using System.IO;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for ParametersDownload.xaml
    /// </summary>
    public partial class ParametersDownload : UserControl
    {
        /// <summary>
        /// Raised with "Download" after the file has been read and the service started, just before
        /// the first line is sent.
        /// </summary>
        public event SimpleEvent StartParametersHandlingEvent;
        /// <summary>
        /// Raised with "Download" from the finishing pass of EndDownload, after the summary has
        /// been handed to the service's EndHandling.
        /// </summary>
        public event SimpleEvent EndParametersHandlingEvent;

        /// <summary>
        /// Command lines returned by ParametersFileReader, each already prefixed with "A"; it is
        /// set to null when IsFileValid fails.
        /// </summary>
        private List<string> m_FileDataList = null;
        /// <summary>
        /// Position in m_FileDataList of the line being sent. It advances after each success or
        /// skip, and it is passed by reference to the service, so any value the service assigns is
        /// used here.
        /// </summary>
        private int m_CurrentParameterIndex;
        /// <summary>
        /// Progress added per successful reply: 100 divided by the line count. For example, 40
        /// lines give 2.5, so 40 successes add up to 100.
        /// </summary>
        private double m_ProgressBarDelta;
        private double m_ProgressBarValue;
        private ParametersHandleSummary m_ParametersHandleSummary;

        //Handling errors
        private bool m_ContinueOnSimilarErrors;
        /// <summary>
        /// Error-continuation state set by the continue-and-skip-similar choice. It and the field
        /// below are passed by reference to the service's HandleError, which keeps its changes
        /// here.
        /// </summary>
        private ParametersHandlingServices.ErrorType m_ContinueOnErrorType;
        private int m_ContinueOnErrorNumber;
        
        /// <summary>
        /// Passed by reference to StartHandling, so a handler assigned there is the one given to
        /// Save, CalcFilter and every send and error call.
        /// </summary>
        FenreRelCommHandler m_CommHandler;
        /// <summary>
        /// Set by Cancel, the cancel button and Close. It stops SendNextParameter and makes
        /// EndDownload skip both the save and the calc filter.
        /// </summary>
        private bool m_IsCancelPressed;
        /// <summary>
        /// Starts true. It is passed by reference to StartHandling and EndHandling, and set true
        /// again at the end of the finishing pass; IsDataChanged reports its inverse.
        /// </summary>
        private bool m_IsCanExitPage;
        private ParametersHandlingServices m_ParametersHandlingServices;
        /// <summary>
        /// True from the start of a run until the finishing pass of EndDownload; Close uses it to
        /// end an active run.
        /// </summary>
        private bool m_IsExecuting;
        /// <summary>
        /// Set when Save is called. While it is true, the next reply is treated as the save result,
        /// and the second EndDownload call takes the finishing branch.
        /// </summary>
        private bool m_IsSaving;
        /// <summary>
        /// Set when the calc filter is started and cleared only by the next click, so the filter
        /// runs at most once per run. Afterwards replies only get error handling.
        /// </summary>
        private bool m_IsCalcFilter;
        /// <summary>
        /// Counts successful replies since the bar was last redrawn; the bar is updated on every
        /// 10th reply.
        /// </summary>
        private int m_ProgressBarUpdatingCounter;

        /// <summary>
        /// Checks each line before it is sent. Lines it rejects are skipped without being counted
        /// as a success or an error.
        /// </summary>
        private FenreRelStringToByte m_FenreRelStringToByte = new FenreRelStringToByte();
        /// <summary>
        /// Thrown by ReadParametersFile when the file parses to no parameter lines.
        /// </summary>
        public class ParametersDownloader_FileEmpty_Exception : Exception
        {
            public ParametersDownloader_FileEmpty_Exception()
            {
            }
        }

        /// <summary>
        /// Thrown by ReadParametersFile when the path box is empty.
        /// </summary>
        public class ParametersDownloader_NoFilePath_Exception : Exception
        {
            public ParametersDownloader_NoFilePath_Exception()
            {
            }

        }

        public ParametersDownload()
        {
            InitializeComponent();
            m_IsCanExitPage = true;
            m_IsExecuting = false;
            m_IsCalcFilter = false;

            m_ParametersHandlingServices = new ParametersHandlingServices();
            m_ParametersHandleSummary = new ParametersHandleSummary();
            // Hides the status panel and its error buttons, and hooks the panel's cancel,
            // skip-and-continue and continue-and-skip-similar events to the handlers below.
            parametersHandlingStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden);
                parametersHandlingStatus.Visibility = Visibility.Hidden;
                parametersHandlingStatus.HandlingCahceledEvent +=
                    new SimpleEvent(Cancel);
                parametersHandlingStatus.HandlingSkipAndContinuedEvent +=
                    new SimpleEvent(SkipAndContinued);
                parametersHandlingStatus.HandlingContinuedAndSkipSimillarEvent +=
                           new SimpleEvent(ContinuedAndSkipSimillar);
            }));

            // Each saved setting is restored on its own, so a missing tag leaves only that control
            // at its default.
            try
            {
                TBOX_ParametersSaveFile.Text = SettingsHandler.Instance.GetSettingsData("DownloadParameters_FilePath");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception){}

            try
            {
                CHECK_SaveAfterDownload.IsChecked = Boolean.Parse(
                    SettingsHandler.Instance.GetSettingsData(
                    "DownloadParameters_DoCHECK_SaveAfterDownload"));
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }

            try
            {
                CHECK_PerformCalcFilterAfterDownload.IsChecked = Boolean.Parse(
                    SettingsHandler.Instance.GetSettingsData(
                    "DownloadParameters_DoCHECK_PerformCalcFilterAfterDownload"));
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }
            
        }

        public bool IsCanExitPage()
        {
            return m_IsCanExitPage;
        }

        /// <summary>
        /// Returns the inverse of the exit permission, so it is true exactly while a run holds the
        /// page.
        /// </summary>
        public bool IsDataChanged()
        {
            return !m_IsCanExitPage;
        }

        public void Close()
        {
            TBOX_ParametersSaveFile.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {   
            // An empty path is not stored, so the last non-empty path survives.
            if (TBOX_ParametersSaveFile.Text != "")
            {
                SettingsHandler.Instance.SetSettingsData("DownloadParameters_FilePath", 
                    TBOX_ParametersSaveFile.Text);
            }
            }));


            CHECK_SaveAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SettingsHandler.Instance.SetSettingsData(
                "DownloadParameters_DoCHECK_SaveAfterDownload", CHECK_SaveAfterDownload.IsChecked.ToString()); 
            }));

            CHECK_PerformCalcFilterAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SettingsHandler.Instance.SetSettingsData(
                "DownloadParameters_DoCHECK_PerformCalcFilterAfterDownload", 
                    CHECK_PerformCalcFilterAfterDownload.IsChecked.ToString()); 
            }));

            // Setting the cancel flag before EndDownload makes an active run take the finishing
            // pass at once, without saving to flash or starting the calc filter.
            m_IsCancelPressed = true;
            if (m_IsExecuting)
            {
                EndDownload();
            }
        }

        public bool IsAllowedConnected()
        {
            return true; 
        }

        public bool DoShowCommunicationCombo()
        {
            return true;
        }

        public bool DoShowGeneralButtons()
        {
            return true;
        }

        public bool DoShowAxisCombo()
        {
            return false;
        }

        public void AxisChanged(string axis)
        {

        }

        public void ViewChanged(string newView)
        {
        }

        public bool WindoDoHandleCommunicationError()
        {
            return true;
        }

        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "Parameters file|*.dlg";
            
            try
            {
                // If the start-directory setting is missing, the dialog keeps its own default
                // folder.
                openFileDialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData(
                "ParametersDownload_Browse_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception){}
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            else
            {

                // The chosen file's folder becomes the start directory for the next browse.
                string imagePath = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
                SettingsHandler.Instance.SetSettingsData("ParametersDownload_Browse_StartDirectory", imagePath);
                TBOX_ParametersSaveFile.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Checks the path, then its folder, then the file. At the first failure it shows a message
        /// box and returns false.
        /// </summary>
        private bool IsFileValid(string filePath)
        {
            if (filePath == "")
            {
                System.Windows.MessageBox.Show("输入文件路径", "错误");
                return false;
            }
            string strPathDirectory = System.IO.Path.GetDirectoryName(filePath);
            if (!System.IO.Directory.Exists(strPathDirectory))
            {
                 System.Windows.MessageBox.Show("选择的目录不存在", "错误");
                return false;
            }
            if (!System.IO.File.Exists(filePath))
            {
                System.Windows.MessageBox.Show("选择的文件不存在", "错误");
                return false;
            }
            return true;
        }

        private void BTN_HandleParameters_Click(object sender, RoutedEventArgs e)
        {
            // Resets the per-run flags so replies are treated as parameter replies until the save
            // or calc-filter stage.
            m_IsSaving = false;
            m_IsCalcFilter = false;
            m_ProgressBarUpdatingCounter = 0;
            m_ParametersHandleSummary = new ParametersHandleSummary();
            try
            {
                // Each read failure shows its own message box and ends the click. IOException and
                // UnauthorizedAccessException cover file access failures during decoding or
                // reading.
                ReadParametersFile();
            }
            catch (ParametersDownloader_FileEmpty_Exception)
            {
                System.Windows.MessageBox.Show("空的参数文件", "错误");
                return;
            }
            catch (ParametersFileReader.ParametersFileReader_InvalidLine_Exception)
            {
                System.Windows.MessageBox.Show("参数文件中有无效信息", "错误");
                return;
            }
            catch (ParametersDownloader_NoFilePath_Exception)
            {
                System.Windows.MessageBox.Show("输入文件路径", "提示");
                return;
            }
            catch (IOException)
            {
                System.Windows.MessageBox.Show("无法访问参数文件", "错误");
                return;
            }
            catch (UnauthorizedAccessException)
            {
                System.Windows.MessageBox.Show("无法访问参数文件", "错误");
                return;
            }

            // Reached when IsFileValid failed, after it has already shown its message.
            if (m_FileDataList == null || m_FileDataList.Count == 0)
            {
                return;
            }
           
            m_IsExecuting = true;

            // Fields are passed by reference, so whatever the service assigns to the handler,
            // flags, index or progress is what this class uses from here on.
            m_ParametersHandlingServices.StartHandling(
                parametersHandlingStatus,
                ref m_ParametersHandleSummary,
                ref m_CommHandler,
                ref m_IsCanExitPage,
                ref m_IsCancelPressed, 
                ref m_ContinueOnSimilarErrors,
                ref m_CurrentParameterIndex,
                ref m_ProgressBarValue);

            if (StartParametersHandlingEvent != null)
            {
                StartParametersHandlingEvent(this, new FenreRelSimpleEventArgs("Download"));
            }
            // Disables the inputs and enables Cancel before the first send, which starts the
            // reply-driven loop.
            EnableControls(false);
            SendNextParameter();
        }

        /// <summary>
        /// XORs each character in place with the key character at the same index modulo the key
        /// length. With a 3-character key, index 4 uses key character 1. Applying the same XOR
        /// twice restores the input, so EncryptTXT reverses it.
        /// </summary>
        private string DecryptTXT(char[] data, string secretKey)
        {
            char[] passwordChars = secretKey.ToCharArray();
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= passwordChars[i % passwordChars.Length];
            }
            return new String(data);
        }

        /// <summary>
        /// Same XOR as DecryptTXT, but on a new array taken from the string.
        /// </summary>
        private char[] EncryptTXT(string content, string secretKey)
        {
            char[] contentChars = content.ToCharArray();
            char[] passwordChars = secretKey.ToCharArray();
            for (int i = 0; i < contentChars.Length; i++)
            {
                contentChars[i] ^= passwordChars[i % passwordChars.Length];
            }
            return contentChars;
        }


        private void ReadParametersFile()
        {
            ParametersFileReader reader = new ParametersFileReader();
            // An empty path is reported by exception before IsFileValid runs, so the click shows
            // its own prompt for it.
            if (TBOX_ParametersSaveFile.Text == "")
            {
                throw new ParametersDownloader_NoFilePath_Exception();
            }
            bool isValid = IsFileValid(TBOX_ParametersSaveFile.Text);
            if (!isValid)
            {
                m_FileDataList = null;
                return;
            }

            string strPath = TBOX_ParametersSaveFile.Text;
            // The file is stored XOR-encoded. Its text is decoded and written back to disk,
            // because ParametersFileReader reads from the path, not from memory.
            string strContext = System.IO.File.ReadAllText(strPath, System.Text.Encoding.UTF8);

            char[] strContextChs = strContext.ToCharArray();
            strContext = DecryptTXT(strContextChs, "err");
            System.IO.File.WriteAllText(strPath, strContext);

            
            // The finally block re-encodes what is on disk even when the reader throws, so the
            // file returns to its stored form.
            try
            {
                m_FileDataList = reader.ReadAllParameters(TBOX_ParametersSaveFile.Text);
            }
            finally
            {

                strContext = System.IO.File.ReadAllText(strPath, System.Text.Encoding.UTF8);
                char[] strContextChs2 = EncryptTXT(strContext, "err");
                strContext = new String(strContextChs2);
                System.IO.File.WriteAllText(strPath, strContext);
            }


            // The empty case is raised as an exception, and the click reports it.
            if (m_FileDataList.Count == 0)
            {
                throw new ParametersDownloader_FileEmpty_Exception();
            }

            
            // The summary total and the progress step both come from the count; for example, 40
            // lines give a step of 2.5.
            m_ParametersHandleSummary.NumberOfParameters = m_FileDataList.Count;
            m_ProgressBarDelta = 100 / (double)(m_FileDataList.Count);
        }

        private void EndDownload()
        {
            // The checkbox state is read through its dispatcher, as with every other control
            // access on the reply path.
            bool isChecked = false;
            CHECK_SaveAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                isChecked = CHECK_SaveAfterDownload.IsChecked == true;
            }));
            // First pass: with saving checked, no cancel and no save yet, only Save is called. The
            // next reply reaches MsgReceivEvent's saving branch, which calls this method again.
            // With m_IsSaving now set, that call takes the finishing branch.
            if (isChecked && !m_IsCancelPressed && !m_IsSaving)
            {
                m_IsSaving = true;
                m_ParametersHandlingServices.Save(m_CommHandler);
            }
            else
            {
                m_IsExecuting = false;
                string comment = "";
                // The note says "saved" whenever saving was checked and the run was not canceled;
                // it does not look at whether the save reply was an error.
                if (isChecked && !m_IsCancelPressed)
                {
                    comment += "\r\n参数保存至驱动器Flash";
                }
                else
                {
                    comment += "\r\n参数未保存至驱动器Flash";
                }
                m_ParametersHandlingServices.EndHandling(
                    parametersHandlingStatus,
                    m_ParametersHandleSummary, 
                    m_IsCancelPressed, 
                    "downloaded", 
                    comment,
                    ref m_IsCanExitPage);

                if (EndParametersHandlingEvent != null)
                {
                    EndParametersHandlingEvent(this, new FenreRelSimpleEventArgs("Download"));
                }
                EnableControls(true);
                // Set after EndHandling, which received the flag by reference, so the page can be
                // left whatever that call assigned.
                m_IsCanExitPage = true;

                bool isCalcFilterChecked = false;
                   CHECK_PerformCalcFilterAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    isCalcFilterChecked =
                        CHECK_PerformCalcFilterAfterDownload.IsChecked == true;
                })); 
                
                // The calc filter starts only after the summary, at most once per run, and never
                // after a cancel.
                if (isCalcFilterChecked && !m_IsCancelPressed && !m_IsCalcFilter)
                {
                    m_IsCalcFilter = true;
                    m_ParametersHandlingServices.CalcFilter(m_CommHandler);
                }
            }
        }

        private void SendNextParameter()
        {
            // A cancel stops the loop without ending it; the code that set the flag also calls
            // EndDownload.
            if (m_IsCancelPressed)
            {
                return;
            }

            // Past the last line the run ends; with 40 lines, index 40 triggers EndDownload.
            if (m_CurrentParameterIndex >= m_FileDataList.Count)
            {
                EndDownload();
                return;
            }
            // Lines rejected by the check are skipped through a recursive call.
            if (!m_FenreRelStringToByte.CheckSendMessage(1, m_FileDataList[m_CurrentParameterIndex]))
            {
                m_CurrentParameterIndex++;
                SendNextParameter();
                return;
            }
            // Sends one line and registers the reply and error callbacks. The next line is sent
            // only after a reply, so one line is outstanding at a time.
            m_ParametersHandlingServices.SendNextParameter(
                parametersHandlingStatus,
                m_FileDataList[m_CurrentParameterIndex],
                m_CommHandler,
                new CommunicatorEvent(MsgReceivEvent),
                new SimpleEvent(HandleErrorEvent));
        }

        private void MsgReceivEvent(object sender, CommunicatorEventArgs e)
        {
            // Strips the prompt character and carriage return from both ends before the ERR test.
            char[] removeChars = new char[2] { '>', '\r' };
            string receivedString = e.MessageFromController.Trim(removeChars);
            // The mode is chosen in order: save reply, then calc-filter reply, then parameter
            // reply.
            if (m_IsSaving)
            {
                // Any reply during saving, error or not, ends the save stage through EndDownload.
                // An error shows a save-failure message first.
                if (receivedString.ToUpper().Contains("ERR"))
                {
                    int indexStart = ("ERR ").Length;
                    string substr = receivedString.Substring(indexStart);
                    int err;
                    bool success = Int32.TryParse(substr, out err);
                    string errDesc = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(err);
                    System.Windows.MessageBox.Show("保存失败", "错误");
                }
                EndDownload();
            }
            else if (m_IsCalcFilter)
            {
                // Calc-filter replies end nothing; only errors are passed to the shared controller
                // error handler.
                if (receivedString.ToUpper().Contains("ERR"))
                {
                    Services helper = new Services();
                    helper.HandlerErrorFromController(e, null);
                }
            }
            else if (receivedString.ToUpper().Contains("ERR"))
            {
                // A parameter error goes to HandleError without advancing. The index moves only
                // through the user's choice or through the service, which gets it by reference.
                HandleError(receivedString);
                return;
            }
            else
            {
                // Each success adds one step, but the bar is redrawn only on every 10th success.
                // With a step of 2.5, it moves 25 at a time.
                m_ProgressBarValue += m_ProgressBarDelta;
                m_ProgressBarUpdatingCounter++;
                if(m_ProgressBarUpdatingCounter == 10)
                {
                    parametersHandlingStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        parametersHandlingStatus.SetProgressBarValue(m_ProgressBarValue);
                    }));
                    m_ProgressBarUpdatingCounter = 0;
                }
                m_ParametersHandleSummary.NumberOfSuccess++;
                // Advancing and sending again from inside the reply continues the loop until the
                // index passes the last line.
                m_CurrentParameterIndex++;
                SendNextParameter(); 
            }
        }

        private void HandleErrorEvent(object sender, FenreRelSimpleEventArgs e)
        {
            char[] removeChars = new char[2] { '>', '\r' };
            string receivedString = e.Message.Trim(removeChars);
            // Forwards the service's error message to the same path as an ERR reply.
            HandleError(e.Message);
        }

        private void HandleError(string message)
        {
            string nextDescription = "";
            if (m_CurrentParameterIndex + 1 <= m_FileDataList.Count - 1)
            {
                nextDescription = m_FileDataList[m_CurrentParameterIndex + 1];
            }

            // The error counters and skip settings go by reference, so changes the service makes
            // to the summary, flags and index are kept here.
            m_ParametersHandlingServices.HandleError(
                message, 
                nextDescription, 
                parametersHandlingStatus,
                m_CommHandler,
                new CommunicatorEvent(MsgReceivEvent),
                new SimpleEvent(HandleErrorEvent),
                ref m_ParametersHandleSummary,
                ref m_ContinueOnSimilarErrors,
                ref m_ContinueOnErrorType,
                ref m_ContinueOnErrorNumber,
                ref m_CurrentParameterIndex);
            return;
        }

        private void Cancel(object sender, FenreRelSimpleEventArgs e)
        {
            // Status-panel cancel: it marks the run canceled and takes the finishing pass, which
            // skips the save and the calc filter.
            m_IsCancelPressed = true;
            EndDownload();
        }

        private void SkipAndContinued(object sender, FenreRelSimpleEventArgs e)
        {
            // Skips the failed line and resumes the send loop.
            m_CurrentParameterIndex++;
            SendNextParameter();
        }

        private void ContinuedAndSkipSimillar(object sender, FenreRelSimpleEventArgs e)
        {
            // Does the same as skip, and also sets the flag passed to the service's HandleError
            // for later errors.
            m_ContinueOnSimilarErrors = true;
            m_CurrentParameterIndex++;
            SendNextParameter();
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {

            MessageBoxResult res =  System.Windows.MessageBox.Show("是否取消本次下载", "提示", MessageBoxButton.YesNo);

            // Answering No leaves the run untouched.
            if (res == MessageBoxResult.No)
            {
                return;
            }
            m_IsCancelPressed = true;
            EndDownload();
        }

        private void EnableControls(bool isEnabled)
        {
            BTN_HandleParameters.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
             {

                 BTN_HandleParameters.IsEnabled = isEnabled;
             }));

            BTN_BrowseUpload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
             {
                 BTN_BrowseUpload.IsEnabled = isEnabled;
             })); 
             
            TBOX_ParametersSaveFile.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
             {
                 TBOX_ParametersSaveFile.IsEnabled = isEnabled;
             }));

            CHECK_SaveAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
             {
                 CHECK_SaveAfterDownload.IsEnabled = isEnabled;
             }));

            BTN_Cancel.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
             {
                 // Cancel gets the opposite state, so it can be used only while the inputs are
                 // locked.
                 BTN_Cancel.IsEnabled = !isEnabled;
             }));
        }
    }
}
