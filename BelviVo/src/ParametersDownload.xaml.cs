/*
 * A WPF control that reads a parameters file, turns each line into a command and sends the
 * commands one at a time to a controller, with progress and errors shown in a status panel. A run
 * starts from a file dialog or from setfilepath, whose one-shot timer calls Click.
 * ReadParametersFile XOR-decodes the file in place, parses it with ParametersFileReader, then
 * re-encodes it. Sending is a chain driven by replies: SendNextParameter sends one entry, and
 * MsgReceivEvent advances the index and calls it again. After the last entry, EndDownload can
 * request a save and then a filter calculation, and m_IsSaving and m_IsCalcFilter tell
 * MsgReceivEvent which kind of reply it is getting. The index, progress value, summary and flags
 * are shared by ref with ParametersHandlingServices, which can change them between callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using LanleRia;
using PriveVel;
using System.Windows.Threading;
using System.IO;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for ParametersDownload.xaml
    /// </summary>
    public partial class ParametersDownload : UserControl
    {

        #region Fields

        /// <summary>
        /// Parsed command lines from the current file, each starting with "A"; null after
        /// IsFileValid rejects the path.
        /// </summary>
        private List<string> m_FileDataList;
        /// <summary>
        /// Position of the entry being sent. Successful replies and the skip handlers move it
        /// forward, and StartHandling and the services' HandleError also receive it by ref.
        /// </summary>
        private int m_CurrentParameterIndex;
        /// <summary>
        /// Progress added per successful reply, set to 100 / entry count; for 40 entries each
        /// success adds 2.5.
        /// </summary>
        private double m_ProgressBarDelta;
        /// <summary>
        /// Running progress total, pushed to the status panel in batches by MsgReceivEvent.
        /// </summary>
        private double m_ProgressBarValue;
        private ParametersHandleSummary m_ParametersHandleSummary;
        /// <summary>
        /// Set by ContinuedAndSkipSimillar and handed by ref to StartHandling and the services'
        /// HandleError.
        /// </summary>
        private bool m_ContinueOnSimilarErrors;
        /// <summary>
        /// This and m_ContinueOnErrorNumber are used in this class only as by-ref arguments to the
        /// services' HandleError.
        /// </summary>
        private ParametersHandlingServices.ErrorType m_ContinueOnErrorType;
        private int m_ContinueOnErrorNumber;
        private FenreRelCommHandler m_CommHandler;
        /// <summary>
        /// Once set, SendNextParameter stops the chain, and EndDownload skips the save and filter
        /// steps and reports the parameters as not saved.
        /// </summary>
        private bool m_IsCancelPressed;
        /// <summary>
        /// IsDataChanged returns the negation of this flag; it is shared by ref with StartHandling
        /// and EndHandling and set back to true at the end of EndDownload.
        /// </summary>
        private bool m_IsCanExitPage;
        private ParametersHandlingServices m_ParametersHandlingServices;
        /// <summary>
        /// True from the start of a run until EndDownload reaches its final stage; Close calls
        /// EndDownload only while this is set.
        /// </summary>
        private bool m_IsExecuting;
        /// <summary>
        /// Marks that the save request is outstanding, so the next reply goes to the save branch of
        /// MsgReceivEvent and the second EndDownload call goes on to finish the run.
        /// </summary>
        private bool m_IsSaving;
        /// <summary>
        /// Marks that the filter calculation was requested, so later replies are only checked for
        /// errors; each new run resets it.
        /// </summary>
        private bool m_IsCalcFilter;
        /// <summary>
        /// Counts successful replies since the last progress-bar refresh; the bar is refreshed when
        /// it reaches 10.
        /// </summary>
        private int m_ProgressBarUpdatingCounter;
        /// <summary>
        /// CheckSendMessage on this object decides which entries SendNextParameter actually sends.
        /// </summary>
        private FenreRelStringToByte m_FenreRelStringToByte = new FenreRelStringToByte();
        /// <summary>
        /// Both events are raised with the text "Download", one when a run starts and one when
        /// EndDownload finishes it.
        /// </summary>
        public event SimpleEvent StartParametersHandlingEvent;
        public event SimpleEvent EndParametersHandlingEvent;

        #endregion

        #region Constructuors

        /// <summary>
        /// The status panel starts hidden with its error buttons hidden, and its cancel and skip
        /// events are wired here. Settings saved by Close are then restored; a missing settings tag
        /// is ignored, so the control keeps its XAML value.
        /// </summary>
        public ParametersDownload()
        {
            InitializeComponent();

            m_IsCanExitPage = true;
            m_IsExecuting = false;
            m_IsCalcFilter = false;
            m_ParametersHandlingServices = new ParametersHandlingServices();
            m_ParametersHandleSummary = new ParametersHandleSummary();
            // Dispatcher.Invoke runs the delegate synchronously, so the handlers are attached
            // before the constructor goes on.
            parametersHandlingStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden);
                parametersHandlingStatus.Visibility = Visibility.Hidden;
                parametersHandlingStatus.HandlingCahceledEvent += new SimpleEvent(Cancel);
                parametersHandlingStatus.HandlingSkipAndContinuedEvent += new SimpleEvent(SkipAndContinued);
                parametersHandlingStatus.HandlingContinuedAndSkipSimillarEvent += new SimpleEvent(ContinuedAndSkipSimillar);
            }));
            try
            {
                TBOX_ParametersSaveFile.Text = SettingsHandler.Instance.GetSettingsData("DownloadParameters_FilePath");
                // The restored path is cleared unless Parameter.isOnline is true; picking a file
                // through a dialog sets that flag.
                if(Parameter.isOnline == false)
                {
                    TBOX_ParametersSaveFile.Text = "";
                }
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }
            try
            {
                CHECK_SaveAfterDownload.IsChecked = Boolean.Parse(SettingsHandler.Instance.GetSettingsData("DownloadParameters_DoCHECK_SaveAfterDownload"));
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }
            try
            {
                CHECK_PerformCalcFilterAfterDownload.IsChecked = Boolean.Parse(SettingsHandler.Instance.GetSettingsData("DownloadParameters_DoCHECK_PerformCalcFilterAfterDownload"));
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }
        }

        #endregion

        #region Public Methods


        public bool IsCanExitPage()
        {
            return m_IsCanExitPage;
        }

        public bool IsDataChanged()
        {
            return !m_IsCanExitPage;
        }

        /// <summary>
        /// Saves the path (only when it is not empty) and both checkbox states to the settings,
        /// then cancels any run in progress. Because the cancel flag is set first, EndDownload
        /// skips the save and filter steps.
        /// </summary>
        public void Close()
        {
            TBOX_ParametersSaveFile.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                if (TBOX_ParametersSaveFile.Text != "")
                {
                    SettingsHandler.Instance.SetSettingsData("DownloadParameters_FilePath", TBOX_ParametersSaveFile.Text);
                }
            }));
            CHECK_SaveAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // IsChecked is a bool?, so the stored text is "True" or "False", which the
                // constructor reads back with Boolean.Parse.
                SettingsHandler.Instance.SetSettingsData("DownloadParameters_DoCHECK_SaveAfterDownload", CHECK_SaveAfterDownload.IsChecked.ToString());
            }));
            CHECK_PerformCalcFilterAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                SettingsHandler.Instance.SetSettingsData("DownloadParameters_DoCHECK_PerformCalcFilterAfterDownload", CHECK_PerformCalcFilterAfterDownload.IsChecked.ToString());
            }));
            m_IsCancelPressed = true;
            if (m_IsExecuting)
                EndDownload();
        }

        /// <summary>
        /// These host queries return constant answers; AxisChanged and ViewChanged do nothing.
        /// </summary>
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

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only chooses a file and records its folder as the next start directory; it does not
        /// start a download.
        /// </summary>
        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "Parameters file|*.dlg";
            try
            {
               dialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("ParametersDownload_Browse_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            // Setting this flag keeps the chosen path from being cleared the next time the control
            // is constructed.
            Parameter.isOnline = true;
            string dirPath = System.IO.Path.GetDirectoryName(dialog.FileName);
            SettingsHandler.Instance.SetSettingsData("ParametersDownload_Browse_StartDirectory", dirPath);
            TBOX_ParametersSaveFile.Text = dialog.FileName;
        }
        /// <summary>
        /// Checks, in this order, that the path is not empty, its folder exists and the file
        /// exists, and shows a message before returning false. Parameter.comboboxStyle picks which
        /// of the two message texts is shown.
        /// </summary>
        private bool IsFileValid(string filePath)
        {
            if (filePath == "")
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("输入文件路径", "错误");
                }
                else
                {
                   MessageBox.Show("Input file path", "Err");
                }
                return false;
            }
            // For a bare file name such as "a.dlg", GetDirectoryName returns "" and
            // Directory.Exists("") is false, so that path is rejected here.
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(filePath)))
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("选择的目录不存在", "错误");
                }
                else
                {
                   MessageBox.Show("The selected directory does not exist", "Err");
                }
                return false;
            }
            if (!File.Exists(filePath))
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("选择的文件不存在", "错误");
                }
                else
                {
                    MessageBox.Show("The selected file does not exist", "Err");
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Works like BTN_HandleParameters_Click but takes the path from the caller instead of a
        /// dialog; WaitCommand_6665 calls it on the UI thread.
        /// </summary>
        private void Click(string Path)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "Parameters file|*.dlg";
            try
            {
                dialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("ParametersDownload_Browse_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }
            Parameter.isOnline = true;
            string dirPath = System.IO.Path.GetDirectoryName(Path);
            SettingsHandler.Instance.SetSettingsData("ParametersDownload_Browse_StartDirectory", dirPath);
            TBOX_ParametersSaveFile.Text = Path;

            // Resets the state kept from the previous run. The index, progress value and cancel
            // flag are handed by ref to StartHandling instead of being reset here.
            m_IsSaving = false;
            m_IsCalcFilter = false;
            m_ProgressBarUpdatingCounter = 0;
            m_ParametersHandleSummary = new ParametersHandleSummary();
            try
            {
                // Each failure below shows a message and returns before m_IsExecuting is set, so
                // the controls stay enabled.
                ReadParametersFile();
            }
            catch (ParametersDownloader_FileEmpty_Exception)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("空的参数文件", "错误");
                }
                else
                {
                    MessageBox.Show("An empty parameter file", "Err");
                }
                return;
            }
            catch (ParametersFileReader.ParametersFileReader_InvalidLine_Exception)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("参数文件中有无效信息", "错误");
                }
                else
                {
                    MessageBox.Show("Invalid information in parameter file", "Err");
                }
                return;
            }
            catch (ParametersDownloader_NoFilePath_Exception)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("输入文件路径", "提示");
                }
                else
                {
                    MessageBox.Show("Input file path", "Err");
                }
                return;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("无法访问参数文件", "错误");
                }
                else
                {
                    MessageBox.Show("Cannot access the parameter file", "Err");
                }
                return;
            }

            // A null list means IsFileValid already showed its own message.
            if (m_FileDataList == null || m_FileDataList.Count == 0)
                return;
            // The order matters: the services are set up and the controls disabled before the
            // first command goes out, and later commands are sent only from reply callbacks.
            m_IsExecuting = true;
            m_ParametersHandlingServices.StartHandling(parametersHandlingStatus, ref m_ParametersHandleSummary,
            ref m_CommHandler, ref m_IsCanExitPage, ref m_IsCancelPressed, ref m_ContinueOnSimilarErrors,
            ref m_CurrentParameterIndex, ref m_ProgressBarValue);
            if (StartParametersHandlingEvent != null)
                StartParametersHandlingEvent(this, new FenreRelSimpleEventArgs("Download"));
            EnableControls(false);
            SendNextParameter();
        }
        /// <summary>
        /// Shows a file dialog, then loads the chosen file and starts sending it, the same steps
        /// Click performs. Cancelling the dialog changes nothing.
        /// </summary>
        private void BTN_HandleParameters_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "Parameters file|*.dlg";
            try
            {
                dialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("ParametersDownload_Browse_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            Parameter.isOnline = true;
            string dirPath = System.IO.Path.GetDirectoryName(dialog.FileName);
            SettingsHandler.Instance.SetSettingsData("ParametersDownload_Browse_StartDirectory", dirPath);
            TBOX_ParametersSaveFile.Text = dialog.FileName;

            m_IsSaving = false;
            m_IsCalcFilter = false;
            m_ProgressBarUpdatingCounter = 0;
            m_ParametersHandleSummary = new ParametersHandleSummary();
            try
            {
                ReadParametersFile();
            }
            catch (ParametersDownloader_FileEmpty_Exception)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("空的参数文件", "错误");
                }
                else
                {
                    MessageBox.Show("An empty parameter file", "Err");
                }
                return;
            }
            catch (ParametersFileReader.ParametersFileReader_InvalidLine_Exception)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("参数文件中有无效信息", "错误");
                }
                else
                {
                    MessageBox.Show("Invalid information in parameter file", "Err");
                }
                return;
            }
            catch (ParametersDownloader_NoFilePath_Exception)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("输入文件路径", "提示");
                }
                else
                {
                    MessageBox.Show("Input file path", "Err");
                }
                return;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("无法访问参数文件", "错误");
                }
                else
                {
                    MessageBox.Show("Cannot access the parameter file", "Err");
                }
                return;
            }

            if (m_FileDataList == null || m_FileDataList.Count == 0)
                return;
            m_IsExecuting = true;
            m_ParametersHandlingServices.StartHandling(parametersHandlingStatus, ref m_ParametersHandleSummary,
            ref m_CommHandler, ref m_IsCanExitPage, ref m_IsCancelPressed, ref m_ContinueOnSimilarErrors,
            ref m_CurrentParameterIndex, ref m_ProgressBarValue);
            if (StartParametersHandlingEvent != null)
                StartParametersHandlingEvent(this, new FenreRelSimpleEventArgs("Download"));
            EnableControls(false);
            SendNextParameter();
        }
        /// <summary>
        /// XORs each character with the key character at the same position modulo the key length,
        /// so with a 3-character key, index 4 uses k[1]. It changes the given array in place, and
        /// an empty key throws DivideByZeroException in the modulo.
        /// </summary>
        private string DecryptTXT(char[] data, string secretKey)
        {
            char[] k = secretKey.ToCharArray();

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (char)(data[i] ^ k[i % k.Length]);
            }
            return new string(data);
        }

        /// <summary>
        /// 文本加密
        /// </summary>
        /// <param name="content">被加密文件</param>
        /// <param name="secretKey">秘钥</param>
        /// <returns>加密后的文件</returns>
        private char[] EncryptTXT(string content, string secretKey)
        {
            // ToCharArray returns a new array, so content is left unchanged. XOR is its own
            // inverse, so this undoes DecryptTXT with the same key.
            char[] data = content.ToCharArray();
            char[] k = secretKey.ToCharArray();

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (char)(data[i] ^ k[i % k.Length]);
            }
            return data;
        }
        /// <summary>
        /// Fills m_FileDataList from the file named in the text box and sets the summary count and
        /// the progress step. On disk the file is XOR-encoded, so it is decoded in place, parsed,
        /// then encoded again.
        /// </summary>
        private void ReadParametersFile()
        {
            ParametersFileReader reader = new ParametersFileReader();
            // This check comes before IsFileValid, so an empty path raises the exception rather
            // than a message box.
            if (TBOX_ParametersSaveFile.Text == "")
                throw new ParametersDownloader_NoFilePath_Exception();
            if (!IsFileValid(TBOX_ParametersSaveFile.Text))
            {
                m_FileDataList = null;
                return;
            }
            string str1 = TBOX_ParametersSaveFile.Text;
            // The text is read as UTF-8 and written back with File.WriteAllText's default UTF-8
            // encoding, so the reader parses the plain text.
            string str = System.IO.File.ReadAllText(str1, System.Text.Encoding.UTF8);
            char[] charss = str.ToCharArray();
            str = DecryptTXT(charss, "err");
            System.IO.File.WriteAllText(str1, str);
            try
            {
                m_FileDataList = reader.ReadAllParameters(TBOX_ParametersSaveFile.Text);
            }
            finally
            {
                // This runs in finally so the file is put back in encoded form even when
                // ReadAllParameters throws.
                str = System.IO.File.ReadAllText(str1, System.Text.Encoding.UTF8);
                string en = new string(EncryptTXT(str, "err"));
                System.IO.File.WriteAllText(str1, en);
            }
            // Only a file whose every line is blank or a comment gets here with zero entries.
            if (m_FileDataList.Count == 0)
                throw new ParametersDownloader_FileEmpty_Exception();
            m_ParametersHandleSummary.NumberOfParameters = m_FileDataList.Count;
            // NumberOfParameters counts every parsed entry, including any that SendNextParameter
            // later skips.
            m_ProgressBarDelta = 100.0 / (double)(m_FileDataList.Count);
        }
        /// <summary>
        /// A run can pass through here up to twice, plus once more from a cancel. With the save box
        /// checked, the first call sends Save and returns; the save reply calls it again, and
        /// because m_IsSaving is now true it finishes the run. It then sends the filter calculation
        /// if that box is checked.
        /// </summary>
        private void EndDownload()
        {
            bool IsChecked = false;
            // Reads the checkbox on its dispatcher because this method is also reached from reply
            // callbacks.
            CHECK_SaveAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                IsChecked = CHECK_SaveAfterDownload.IsChecked.GetValueOrDefault();
            }));
            // m_IsSaving keeps the save from being requested a second time when the save reply
            // re-enters this method.
            if ((IsChecked == true) && !m_IsCancelPressed && !m_IsSaving)
            {
                m_IsSaving = true;
                m_ParametersHandlingServices.Save(m_CommHandler);
                return;
            }
            // From here the run is finished: the summary is shown, the end event raised and the
            // controls re-enabled.
            m_IsExecuting = false;
            string additionalText = "";
            if ((IsChecked == true) && !m_IsCancelPressed)
            {
                if (!Parameter.comboboxStyle)
                {
                    additionalText = "\r\n参数保存至驱动器Flash";
                }
                else
                {
                    additionalText = "\r\nSave the parameters to the drive Flash";
                }
                // With the save box checked and no cancel, Versions "I" also sets
                // Parameter.ParametersDownloadEnded.
                if (Parameter.Versions == "I")
                {
                    Parameter.ParametersDownloadEnded = true;
                }
            }
            else
            {
                if (!Parameter.comboboxStyle)
                {
                    additionalText = "\r\n参数未保存至驱动器Flash";
                }
                else
                {
                    additionalText = "\r\nParameter is not saved to drive Flash";
                }
            }
            // The summary is passed with the verb "downloaded" and the saved or not-saved line
            // appended.
            m_ParametersHandlingServices.EndHandling(parametersHandlingStatus, m_ParametersHandleSummary, m_IsCancelPressed, "downloaded", additionalText, ref m_IsCanExitPage);
            if (EndParametersHandlingEvent != null)
                EndParametersHandlingEvent(this, new FenreRelSimpleEventArgs("Download"));
            EnableControls(true);
           
               m_IsCanExitPage=true;
            bool isCalcFilterChecked = false;
            CHECK_PerformCalcFilterAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                isCalcFilterChecked = CHECK_PerformCalcFilterAfterDownload.IsChecked.GetValueOrDefault();
            }));
            // The filter calculation is sent after the summary is shown and the controls are
            // re-enabled. Its reply is only checked for errors and does not come back here.
            if (isCalcFilterChecked && !m_IsCancelPressed && !m_IsCalcFilter)
            {
                m_IsCalcFilter = true;
                m_ParametersHandlingServices.CalcFilter(m_CommHandler);
                return;
            }
        }
		/// <summary>
		/// Sends the entry at m_CurrentParameterIndex and returns; the reply callback continues the
		/// chain. At the end of the list it calls EndDownload instead.
		/// </summary>
		private void SendNextParameter()
        {
			if(m_IsCancelPressed)
                return;
            if (m_CurrentParameterIndex >= m_FileDataList.Count)
            {
                EndDownload();
                return;
            }
            // Entries that CheckSendMessage rejects are passed over by recursion and counted
            // neither as successes nor as errors.
            if (!m_FenreRelStringToByte.CheckSendMessage(1, m_FileDataList[m_CurrentParameterIndex]))
            {
                m_CurrentParameterIndex++;
                SendNextParameter();
                return;
            }
            // Passes MsgReceivEvent and HandleErrorEvent as callbacks, so the next step happens
            // when the controller answers or sending fails.
            m_ParametersHandlingServices.SendNextParameter(parametersHandlingStatus, m_FileDataList[m_CurrentParameterIndex], m_CommHandler, new CommunicatorEvent(MsgReceivEvent), new SimpleEvent(HandleErrorEvent));
        }
        /// <summary>
        /// Handles every controller reply, choosing a branch by state in this order: save reply,
        /// filter-calculation reply, then a normal parameter reply. Any reply containing "ERR", in
        /// any letter case, counts as an error.
        /// </summary>
        private void MsgReceivEvent(object sender, CommunicatorEventArgs e)
        {
            // Trims '>' and '\r' from both ends, so a reply such as ">ERR 12\r" becomes "ERR 12".
            char[] charsToTrim = { '>', '\r' };
            string recString = e.MessageFromController.Trim(charsToTrim);
            if (m_IsSaving)
            {
                if (recString.ToUpper().Contains("ERR"))
                {
                    // The code is taken as the text after the four characters "ERR "; "ERR 12"
                    // gives 12, and TryParse leaves 0 when the rest is not a number.
                    int errorCodeStartIndex = "ERR ".Length;
                    int errorCode;
                    int.TryParse(recString.Substring(errorCodeStartIndex), out errorCode);
                    string errorDescription = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorCode);
                    if (!Parameter.comboboxStyle)
                    {
                        MessageBox.Show("保存失败", "错误");
                    }
                    else
                    {
                        MessageBox.Show("Saved failed", "错误");
                    }
                }
                // Whether or not the save failed, the second EndDownload call finishes the run.
                EndDownload();
                return;
            }
            if (m_IsCalcFilter)
            {
                if (recString.ToUpper().Contains("ERR"))
                {
                    Services server = new Services();
                    // Filter errors go to Services.HandlerErrorFromController, and nothing more is
                    // sent.
                    server.HandlerErrorFromController(e,null);
                }
                return;
            }
            if (recString.ToUpper().Contains("ERR"))
            {
                // The index is not advanced here; the services' HandleError, the skip handlers or
                // a cancel decide what happens next.
                HandleError(recString);
            }
            else
            {

                // With a step of 2.5, the bar moves 25 at a time, once every 10 successes. Up to
                // nine later successes are added to the total but not shown by this method.
                m_ProgressBarValue += m_ProgressBarDelta;
                m_ProgressBarUpdatingCounter++;
                if (m_ProgressBarUpdatingCounter == 10)
                {
                    parametersHandlingStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                    {
                        parametersHandlingStatus.SetProgressBarValue(m_ProgressBarValue);
                    }));
                    m_ProgressBarUpdatingCounter = 0;
                }
                // The success is counted before the index moves on and the next entry is sent from
                // inside this callback.
                m_ParametersHandleSummary.NumberOfSuccess++;
                m_CurrentParameterIndex++;
                SendNextParameter();
            }
        }
        /// <summary>
        /// Receives the error callback from a send and passes its message on to HandleError.
        /// </summary>
        private void HandleErrorEvent(object sender, FenreRelSimpleEventArgs e)
        {
            char[] charsToTrim = { '>', '\r' };
            string recString = e.Message.Trim(charsToTrim);
            HandleError(e.Message);
        }
        /// <summary>
        /// Gives the services the entry after the current one as a description, or "" when the
        /// current entry is the last. With 5 entries at index 4, 5 &lt;= 4 is false, so it passes
        /// "". The services get the same callbacks and may change the summary, the continue flags
        /// and the index through the ref arguments.
        /// </summary>
        private void HandleError(string message)
        {
            string nextMssageDescription = "";
            if (m_CurrentParameterIndex + 1 <= m_FileDataList.Count - 1)
                nextMssageDescription = m_FileDataList[m_CurrentParameterIndex + 1];
            m_ParametersHandlingServices.HandleError(message, nextMssageDescription, parametersHandlingStatus, m_CommHandler,
                    new CommunicatorEvent(MsgReceivEvent), new SimpleEvent(HandleErrorEvent),
                    ref m_ParametersHandleSummary, ref m_ContinueOnSimilarErrors, ref m_ContinueOnErrorType, ref m_ContinueOnErrorNumber, ref m_CurrentParameterIndex);
        }
        /// <summary>
        /// The status panel's cancel button: same effect as BTN_Cancel_Click, without the
        /// confirmation.
        /// </summary>
        private void Cancel(object sender, FenreRelSimpleEventArgs e)
        {
            m_IsCancelPressed = true;
            EndDownload();
        }
        /// <summary>
        /// Drops the failed entry without retrying it and continues with the next one.
        /// </summary>
        private void SkipAndContinued(object sender, FenreRelSimpleEventArgs e)
        {
            m_CurrentParameterIndex++;
            SendNextParameter();
        }
        /// <summary>
        /// Also sets the flag that is passed by ref into the services' error handling before moving
        /// to the next entry.
        /// </summary>
        private void ContinuedAndSkipSimillar(object sender, FenreRelSimpleEventArgs e)
        {
            m_ContinueOnSimilarErrors = true;
            m_CurrentParameterIndex++;
            SendNextParameter();
        }
        /// <summary>
        /// Asks for confirmation in the language chosen by Parameter.comboboxStyle; answering No
        /// leaves the run going.
        /// </summary>
        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dialogResult;
            if (!Parameter.comboboxStyle)
            {
                dialogResult = MessageBox.Show("是否取消本次下载", "提示", MessageBoxButton.YesNo);
            }
            else
            {
                dialogResult = MessageBox.Show("Whether to cancel the download?", "Tips", MessageBoxButton.YesNo);
            }
            if (dialogResult == MessageBoxResult.No)
                return;
            m_IsCancelPressed = true;
            EndDownload();
        }
        /// <summary>
        /// Switches the file and start controls together, and the Cancel button always takes the
        /// opposite state. CHECK_PerformCalcFilterAfterDownload is not changed here.
        /// </summary>
        private void EnableControls(bool isEnabled)
        {
            BTN_HandleParameters.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                BTN_HandleParameters.IsEnabled = isEnabled;
            }));
            BTN_BrowseUpload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                BTN_BrowseUpload.IsEnabled = isEnabled;
            }));
            TBOX_ParametersSaveFile.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                TBOX_ParametersSaveFile.IsEnabled = isEnabled;
            }));
            CHECK_SaveAfterDownload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                CHECK_SaveAfterDownload.IsEnabled = isEnabled;
            }));
            BTN_Cancel.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                BTN_Cancel.IsEnabled = !isEnabled;
            }));
        }


        
        #endregion
        /// <summary>
        /// Lets outside code start a run for a given path. Everything inside runs synchronously on
        /// this control's dispatcher.
        /// </summary>
        public void setfilepath(string paths)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                TBOX_ParametersSaveFile.Clear();
                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
             dialog.Filter = "Parameters file|*.dlg";
             try
             {
                 dialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("ParametersDownload_Browse_StartDirectory");
             }
             catch { }
             // The file's folder becomes the next dialog start directory even if the Versions
             // check below then clears the path.
             string dirPath = System.IO.Path.GetDirectoryName(paths);
             SettingsHandler.Instance.SetSettingsData("ParametersDownload_Browse_StartDirectory", dirPath);
             TBOX_ParametersSaveFile.Text = paths;

             // Only when Parameter.Versions is "I", "Q", "C" or "L" does the download go ahead;
             // otherwise the text box is cleared.
             if (Parameter.Versions != "I" && Parameter.Versions != "Q" && Parameter.Versions != "C" && Parameter.Versions != "L")
             {
                 TBOX_ParametersSaveFile.Text = "";
                 return;
             }
             // The path is kept in s_path, and a one-shot 1000 ms timer starts the download, so
             // this method returns before any sending begins.
             s_path = paths;
             System.Timers.Timer Timer_6665 = new System.Timers.Timer();
             Timer_6665.Interval = 1000;
             Timer_6665.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6665);
             Timer_6665.AutoReset = false;
             Timer_6665.Enabled = true;
             Timer_6665.Start();
            }));
        }
        /// <summary>
        /// Holds the path between setfilepath and its timer callback; a second setfilepath within
        /// the second overwrites it, so both timers would load the later path.
        /// </summary>
        private string s_path = "";
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so Click is marshalled back
        /// to the UI thread.
        /// </summary>
        private void WaitCommand_6665(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                Click(s_path);
            }));
        }

        /// <summary>
        /// Thrown by ReadParametersFile when no entries are parsed or the path text is empty; both
        /// click paths catch them and show a message.
        /// </summary>
        public class ParametersDownloader_FileEmpty_Exception : Exception { }
        public class ParametersDownloader_NoFilePath_Exception : Exception { }
    }
    /// <summary>
    /// Turns a plain-text parameters file into command strings of the form "A" + name=value.
    /// </summary>
    public class ParametersFileReader
    {
        public class ParametersFileReader_InvalidLine_Exception : Exception { }
        #region Public Methods

        /// <summary>
        /// Reads line by line and drops blank and comment lines. Every other line must contain "=",
        /// otherwise the reader throws. The StreamReader is closed in finally, so it is released
        /// even when an invalid line throws.
        /// </summary>
        public List<string> ReadAllParameters(string filePath)
        {
            StreamReader reader = new StreamReader(filePath);
            List<String> parametersEntireList = new List<string>();
            try
            {
                string line = reader.ReadLine();
                while (line != null)
                {
                    if (line == "")
                    {
                        line = reader.ReadLine();
                        continue;
                    }
                    // Every tab and space is removed, not only leading ones: "Kp = 10" becomes
                    // "Kp=10" and is returned as "AKp=10".
                    string[] charsToSpecial = { "\t", " " };
                    foreach (string str in charsToSpecial)
                    {
                        line = line.Replace(str, string.Empty);
                    }
                    // Spaces are removed before this test, so indented "//" lines are skipped as
                    // comments too.
                    if (line.IndexOf("//") == 0)
                    {
                        line = reader.ReadLine();
                        continue;
                    }
                    // A line holding only spaces or tabs becomes "" here, has no "=", and so
                    // throws instead of being skipped.
                    if (line.IndexOf("=") < 0)
                        throw new ParametersFileReader_InvalidLine_Exception();
                    // Only the exact text "EncType=3" (after space removal) is rewritten to
                    // "AEncType=03"; "EncType=03" goes through the normal branch.
                    if(!line.Equals("EncType=3"))
                    {
                        line = "A" + line;
                        parametersEntireList.Add(line);
                    }
                    else
                    {
                        line = "AEncType=03";
                        parametersEntireList.Add(line);
                    }
                    line = reader.ReadLine();

                }
            }
            finally
            {
                reader.Close();
            }
            return parametersEntireList;

        }

        #endregion
    }
    /// <summary>
    /// Writes one name=value line per parameter to a new file through a StreamWriter held until
    /// Close.
    /// </summary>
    public class ParametersFileWriter
    {
        #region Fields

        private StreamWriter m_FileWriter;

        #endregion

        #region Constructors
        /// <summary>
        /// The StreamWriter constructor creates the file or overwrites an existing one.
        /// </summary>
        public ParametersFileWriter(string parametersFilePath, string controllerType, string controllerVersion)
        {
            m_FileWriter = new StreamWriter(parametersFilePath);
            AddHeaderToFile(controllerType, controllerVersion);
        }


        private void AddHeaderToFile( string controllerType, string controllerVersion )
        {
            System.Globalization.CultureInfo myCIintl = new System.Globalization.CultureInfo("en-US", true);
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Removes the first character of message before writing, so "AKp" with 10 writes "Kp=10",
        /// the reverse of the "A" that ParametersFileReader adds. Each line is flushed at once so
        /// it reaches the file even if Close is never called.
        /// </summary>
        public void AddParameter(string message, int data)
        {
            message = message.Remove( 0, 1 );
            message = message + "=" + data.ToString();
            m_FileWriter.WriteLine(message);
            m_FileWriter.Flush();
        }


        /// <summary>
        /// Closes the writer and releases the file; the object cannot be used after this.
        /// </summary>
        public void Close()
        {
            m_FileWriter.Close();
        }

        #endregion
    }
    /// <summary>
    /// Counters for one handling run, turned into the text shown when the run ends.
    /// </summary>
    public class ParametersHandleSummary
    {
        #region Fields
        public int NumberOfParameters;
        /// <summary>
        /// Not incremented in this class; the summary is passed by ref to the services'
        /// HandleError.
        /// </summary>
        public int NumberOfErrors;
        public int NumberOfSuccess;


        #endregion

        #region Public Methods

        /// <summary>
        /// Builds three lines joined by "\r\n", for example "Total parameters: 40", "Total
        /// parameters downloaded: 38", "Total errors: 2", and adds a fourth line when the run was
        /// canceled.
        /// </summary>
        public string GetSummaryDescription(string handlingType, bool isCanceled)
        {
            string summaryDescription = "";
            summaryDescription += "Total parameters: " + NumberOfParameters.ToString() + "\r\n";
            summaryDescription += "Total parameters " + handlingType + ": " + NumberOfSuccess.ToString() + "\r\n";
            summaryDescription += "Total errors: " + NumberOfErrors.ToString();
            if (isCanceled)
                summaryDescription += "\r\nOperation canceled";
            return summaryDescription;
        }
        #endregion
    }
}
