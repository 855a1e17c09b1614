/*
 * Reads a list of parameter values from the controller for every axis and saves them to a file
 * chosen by the user. The handle button loads parameter names from an XML config file, checks the
 * save path, and starts a watchdog thread that watches the percent label. It then builds one name
 * per axis and sends the names one at a time through m_ParametersHandlingServices. Each reply
 * records a value, advances m_CurrentParameterIndex and sends the next name, so the replies drive
 * the chain. Errors, cancel and skip choices feed back into the same index and flags. EndUpload
 * finishes a run once, closes the writer and rewrites the saved file XORed with a short key.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using PriveVel;
using System.Collections.Generic;
using LanleRia;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace BelviVo
{
    public partial class ParametersUpload : UserControl
    {
        /// <summary>
        /// Position in m_ParametersToHandleList of the name whose reply is awaited; it is passed by
        /// ref to the services, so they can move it as well as this class.
        /// </summary>
        private int m_CurrentParameterIndex;
        /// <summary>
        /// Percent added per successful reply, set to 100 divided by the list size; for example 40
        /// names give 2.5 per reply.
        /// </summary>
        private double m_ProgressBarDelta;
        /// <summary>
        /// Running percent shown on T1 and, every tenth reply, on the status progress bar.
        /// </summary>
        private double m_ProgressBarValue;
        private ParametersHandleSummary m_ParametersHandleSummary;
        /// <summary>
        /// Error-continuation state passed by ref into the services' HandleError;
        /// ContinuedAndSkipSimillar sets this flag to true.
        /// </summary>
        private bool m_ContinueOnSimilarErrors;
        private ParametersHandlingServices.ErrorType m_ContinueOnErrorType;
        private int m_ContinueOnErrorNumber;
        private LanleRia.FenreRelCommHandler m_CommHandler;
        /// <summary>
        /// Set by both cancel paths; SendNextParameter stops on it, and EndUpload hands it to
        /// EndHandling.
        /// </summary>
        private bool m_IsCancelPressed;
        /// <summary>
        /// Guard that lets EndUpload run only once per run; the handle click resets it to false
        /// before a run starts.
        /// </summary>
        private bool m_IsEndUploading;
        /// <summary>
        /// IsDataChanged returns its inverse; the services receive it by ref at start and end, so
        /// they may change it.
        /// </summary>
        private bool m_IsCanExitPage;
        private ParametersFileWriter m_ParametersFileWriter;
        private List<string> m_ParametersToHandleList;
        private ParametersHandlingServices m_ParametersHandlingServices;
        private bool m_IsExecuting;
        /// <summary>
        /// Counts replies since the status bar was last updated; the bar is refreshed every 10
        /// replies, while the label is refreshed on every reply.
        /// </summary>
        private int m_ProgressBarUpdatingCounter;
        /// <summary>
        /// Number of one-second watchdog samples that found the label at "0%".
        /// </summary>
        int zeroPercentCount;

        /// <summary>
        /// Watchdog thread running autoTest; the code stops it with Abort on each path that ends or
        /// fails a run.
        /// </summary>
        private Thread parameterThread;
        /// <summary>
        /// Parameter names without an axis letter, taken from the leaf values of the chosen XML
        /// file.
        /// </summary>
        List<string> commondParametersList = new List<string>();

        public event SimpleEvent StartParametersHandlingEvent;
        public event SimpleEvent EndParametersHandlingEvent;

        /// <summary>
        /// Loads the General name list, hooks the status control's cancel and skip buttons,
        /// restores the last save path and fills the mode combo, in that order.
        /// </summary>
        public ParametersUpload()
        {
            InitializeComponent();
            commondParameter();
            m_IsCanExitPage = true;
            m_IsExecuting = false;
            m_IsEndUploading = false;
            m_ParametersHandlingServices = new ParametersHandlingServices();

            // The status control is set up through its Dispatcher, so its buttons start hidden and
            // its three events are wired before any run can raise them.
            parametersHandlingStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden);
                parametersHandlingStatus.Visibility = Visibility.Hidden;
                parametersHandlingStatus.HandlingCahceledEvent += Cancel;
                parametersHandlingStatus.HandlingSkipAndContinuedEvent += SkipAndContinued;
                parametersHandlingStatus.HandlingContinuedAndSkipSimillarEvent += ContinuedAndSkipSimillar;
            }));

            try
            {
                // If the settings tag is missing, the exception is swallowed and the path box
                // keeps its empty text.
                TBOX_ParametersSaveFile.Text = SettingsHandler.Instance.GetSettingsData("UploadParameters_FilePath");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception e)
            {
                //igonre - the next path stays empty
            }
            iniSource();
        }

        public void Connect()
        {
            try
            {
                // The page is filled only when a connection exists at the current index and the
                // axis combo is still empty, so repeated calls after a connection do not reload
                // it.
                int axisId = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
                if (FenreRelConnHandlerList.Instance.GetConnection(axisId) != null)
                {
                    if (CBOX_SelectAxis.GetAxisList().Count <= 0)
                    {
                        CBOX_SelectAxis.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            CBOX_SelectAxis.Connect();
                        }));
                        TBOX_ControllerType.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            TBOX_ControllerType.Content = FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType];
                        }));
                        // Firmware version is stored in thousandths; for example, 1234 is shown as
                        // 1.234.
                        double version = ((double)(FenreRelControllerIdentityContainer.Instance.FirmwareVersion)) / 1000;
                        TBOX_FirmwareVersion.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            TBOX_FirmwareVersion.Content = version.ToString();
                        }));
                        iniSource();
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Clears the axis combo and both info labels on the UI thread, and marks the page as free
        /// to leave.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            CBOX_SelectAxis.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CBOX_SelectAxis.Disconnect(isCommunicationError);
            }));
            TBOX_ControllerType.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_ControllerType.Content = "";
            }));
            TBOX_FirmwareVersion.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_FirmwareVersion.Content = "";
            }));
            m_IsCanExitPage = true;
        }

        public bool IsCanExitPage()
        {
            return m_IsCanExitPage;
        }


        public bool IsDataChanged()
        {
            return !m_IsCanExitPage;
        }

        /// <summary>
        /// Saves a non-empty path for the next session, then ends a run that is still executing, so
        /// the writer is closed and the file is rewritten.
        /// </summary>
        public void Close()
        {
            TBOX_ParametersSaveFile.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (TBOX_ParametersSaveFile.Text != "")
                {
                    SettingsHandler.Instance.SetSettingsData("UploadParameters_FilePath", TBOX_ParametersSaveFile.Text);
                }
            }));

            if (m_IsExecuting)
            {
                EndUpload();
            }
        }

        /// <summary>
        /// Fixed answers to the hosting page's queries: connections and the general buttons are
        /// allowed, and the axis combo is hidden.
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

        /// <summary>
        /// Only sets the path box; OverwritePrompt is off because the question about overwriting an
        /// existing file is asked later by IsFileValid.
        /// </summary>
        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog.Filter = "Parameters file|*.dlg";

            try
            {
                saveFileDialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("ParametersUpload_Browse_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception exception)
            {
                //igonre - the next path stays empty
            }
            saveFileDialog.OverwritePrompt = false;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string regestryBrowsePath = Path.GetDirectoryName(saveFileDialog.FileName);
                SettingsHandler.Instance.SetSettingsData("ParametersUpload_Browse_StartDirectory", regestryBrowsePath);
                TBOX_ParametersSaveFile.Text = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Order matters: pick the path, load the name list, validate, start the watchdog, reset
        /// the state, build the per-axis list, then send the first name.
        /// </summary>
        private void BTN_HandleParameters_Click(object sender, RoutedEventArgs e)
        {

            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog.Filter = "Parameters file|*.dlg";

            try
            {
                saveFileDialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("ParametersUpload_Browse_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception exception)
            {
                //igonre - the next path stays empty
            }
            saveFileDialog.OverwritePrompt = false;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string regestryBrowsePath = Path.GetDirectoryName(saveFileDialog.FileName);
                SettingsHandler.Instance.SetSettingsData("ParametersUpload_Browse_StartDirectory", regestryBrowsePath);
                TBOX_ParametersSaveFile.Text = saveFileDialog.FileName;
                // Parameter.IsModule equal to 1 selects the Special file; any other value selects
                // the General file. This replaces any list loaded earlier from the mode combo.
                if (Parameter.IsModule == 1)
                {
                    commondParametersList.Clear();
                    var xt = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Parameter_upload_configuration_file\\Special_parameters.xml"));
                    Dictionary<string, string> elementList = new Dictionary<string, string>();
                    elementList.Clear();
                    // GetElements flattens every leaf under the root's child elements of that name
                    // into the dictionary, and only the leaf values are kept as names.
                    GetElements(xt.Root.Elements("特殊参数"), elementList, "Left");
                    foreach (var parString in elementList)
                    {
                        commondParametersList.Add(parString.Value);
                    }

                }
                else
                {
                    commondParametersList.Clear();
                    var xt = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Parameter_upload_configuration_file\\General_parameters.xml"));
                    Dictionary<string, string> elementList = new Dictionary<string, string>();
                    elementList.Clear();
                    GetElements(xt.Root.Elements("通用参数"), elementList, "Left");
                    foreach (var parString in elementList)
                    {
                        commondParametersList.Add(parString.Value);
                    }

                }

                // Resets the watchdog's count of "0%" samples, and the label to "0%", before its
                // thread starts for this run.
                zeroPercentCount = 0;
                T1.Content = "0%";
                // Validation happens before the watchdog starts, so a rejected path returns with
                // no thread to stop.
                if (!IsFileValid(TBOX_ParametersSaveFile.Text))
                {
                    if (!Parameter.comboboxStyle)
                        System.Windows.Forms.MessageBox.Show("配置文件读取异常，请重新连接上位机！", "提示");
                    else
                        System.Windows.Forms.MessageBox.Show("The configuration file cannot be read. Please reconnect the software！", "Tips");
                    return;
                }
                // The watchdog starts before the file is read, which is why both catch blocks
                // below abort it.
                parameterThread = new Thread(autoTest);
                parameterThread.Start();

                m_IsExecuting = true;
                m_IsEndUploading = false;
                m_ProgressBarUpdatingCounter = 0;

                // The fields are passed by reference, so any values StartHandling assigns land in
                // this control before the first send.
                m_ParametersHandlingServices.StartHandling(parametersHandlingStatus, ref m_ParametersHandleSummary, ref m_CommHandler, ref m_IsCanExitPage, ref m_IsCancelPressed, ref m_ContinueOnSimilarErrors, ref m_CurrentParameterIndex, ref m_ProgressBarValue);
                // The new summary replaces whatever StartHandling may have set through its ref
                // parameter.
                m_ParametersHandleSummary = new ParametersHandleSummary();
                try
                {
                    ReadParametersFile();
                }
                catch (XmlException exception)
                {
                    // A malformed file or a file in use stops the watchdog, shows a message and
                    // closes the status display without calling EndUpload.
                    m_IsExecuting = false;
                    parameterThread.Abort();
                    if (!Parameter.comboboxStyle)
                        System.Windows.MessageBox.Show("上传的参数列表无效", "错误");
                    else
                        System.Windows.MessageBox.Show("The uploaded parameter list is invalid", "Err");
                    m_ParametersHandlingServices.EndHandling(parametersHandlingStatus, m_ParametersHandleSummary, m_IsCancelPressed, "uploaded", "", ref m_IsCanExitPage);
                    return;
                }
                catch (IOException exception)
                {
                    m_IsExecuting = false;
                    parameterThread.Abort();
                    if (!Parameter.comboboxStyle)
                        System.Windows.MessageBox.Show("文件正在使用中", "错误");
                    else
                        System.Windows.MessageBox.Show("The file is in use", "Err");
                    m_ParametersHandlingServices.EndHandling(parametersHandlingStatus, m_ParametersHandleSummary, m_IsCancelPressed, "uploaded", "", ref m_IsCanExitPage);
                    return;
                }
                // An empty name list makes ReadParametersFile call HandleError, which ends the run
                // and sets this flag; in that case nothing is sent.
                if (m_IsEndUploading)
                {
                    return;
                }
                if (StartParametersHandlingEvent != null)
                {
                    StartParametersHandlingEvent(this, new PriveVel.FenreRelSimpleEventArgs("Upload"));
                }
                EnableControls(false);
                // Sends only the first name; every later send is triggered by MsgReceivEvent or by
                // the skip handlers.
                SendNextParameter();
            }
        }

        /// <summary>
        /// Checks three things in order: the path is not blank, its folder exists, and, if the file
        /// already exists, the user agrees to overwrite it. A message is shown before each false
        /// result.
        /// </summary>
        private bool IsFileValid(string filePath)
        {
            if (filePath == "")
            {
                if (!Parameter.comboboxStyle)
                    System.Windows.MessageBox.Show("输入文件路径", "提示");
                else
                    System.Windows.MessageBox.Show("Input file path", "Tips");
                return false;
            }
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                if (!Parameter.comboboxStyle)
                    System.Windows.MessageBox.Show("未找到所选择的的目录", "错误");
                else
                    System.Windows.MessageBox.Show("The selected directory was not found", "Err");
                return false;
            }
            if (File.Exists(filePath))
            {
                if (!Parameter.comboboxStyle)
                {
                    if (MessageBox.Show("该文件已经存在，是否覆盖此文件", "提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        return true;
                    //此文件已存在，未覆盖此文件

                    else
                        return false;
                }
                else
                {
                    if (MessageBox.Show("The file already exists. Whether to overwrite the file?", "Tips", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        return true;
                    //此文件已存在，未覆盖此文件
                    else
                        return false;
                }
            }
            return true;
        }

        private void ReadParametersFile()
        {
            // The writer takes the controller type and firmware labels that Connect filled, so
            // these labels are empty when no controller was connected.
            m_ParametersFileWriter = new ParametersFileWriter(TBOX_ParametersSaveFile.Text, TBOX_ControllerType.Content.ToString(), TBOX_FirmwareVersion.Content.ToString());
            var ControllerMessagesList = FenreRelControllerDataContainer.Instance.ControllerMessagesList;

            int axisCount = 0;
            // The axis count is read on the combo's dispatcher; the loop below depends on it.
            CBOX_SelectAxis.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                axisCount = CBOX_SelectAxis.GetAxisList().Count;
            }));
            m_ParametersToHandleList = new List<string>();
            // Axis letters count up from 'A'; for example, with 2 axes and names P1 and P2 the
            // list is AP1, AP2, BP1, BP2, with all of axis A first.
            for (byte index = 0; index < axisCount; index++)
            {
                char axisChar = Convert.ToChar(Convert.ToByte('A') + index);

                foreach (var str in commondParametersList)
                {
                    m_ParametersToHandleList.Add(axisChar.ToString() + str);
                }
            }

            // With no axes or no names, HandleError ends the run at once, because index 0 has no
            // next name.
            if (m_ParametersToHandleList.Count == 0)
            {
                HandleError("No Parameters To Handle");
                return;
            }
            m_ParametersHandleSummary.NumberOfParameters = m_ParametersToHandleList.Count;
            m_ProgressBarDelta = 100d / m_ParametersToHandleList.Count;
        }

        /// <summary>
        /// Ends a run once: sets the flags, closes the status display, raises the end event,
        /// re-enables the controls, and closes the writer before the file is reread and rewritten.
        /// </summary>
        private void EndUpload()
        {
            if (m_IsEndUploading)
            {
                return;
            }
            m_IsEndUploading = true;
            m_IsExecuting = false;
            m_ParametersHandlingServices.EndHandling(parametersHandlingStatus, m_ParametersHandleSummary, m_IsCancelPressed, "uploaded", "", ref m_IsCanExitPage);

            if (EndParametersHandlingEvent != null)
            {
                EndParametersHandlingEvent(this, new PriveVel.FenreRelSimpleEventArgs("Upload"));
            }
            EnableControls(true);
            if (m_ParametersFileWriter != null)
            {
                m_ParametersFileWriter.Close();
            }
            // Runs on the UI thread because it reads the path box; it reads the whole saved file
            // with Encoding.Default, XORs it with the key, and writes the result back.
            this.Dispatcher.Invoke(new Action(() =>
            {
                string filePath = TBOX_ParametersSaveFile.Text;
                string inputContent = File.ReadAllText(filePath, Encoding.Default);
                string result = new string(EncryptTXT(inputContent, "err"));
                File.WriteAllText(filePath, result);
            }));
        }

        /// <summary>
        /// 实现  原字符  异或  密钥的密钥字符唯一性
        /// </summary>
        /// <param name="content">原字符串内容</param>
        /// <param name="secretKey">密匙</param>
        /// <returns></returns>
        private char[] EncryptTXT(string content, string secretKey)
        {
            //转化成字符的数组
            char[] encryptArray = content.ToCharArray();
            //密匙字符数组
            char[] keyArray = secretKey.ToCharArray();
            //进行异或运算
            for (int i = 0; i < encryptArray.Length; i++)
            {
                // The key index wraps around; for example, with a 3-char key, char 4 uses key char
                // 1. Applying the same key a second time gives back the first chars.
                encryptArray[i] ^= keyArray[i % keyArray.Length];
            }
            return encryptArray;
        }

        /// <summary>
        /// Each call either stops the chain, finishes the run, or sends exactly one name and waits
        /// for its reply or error callback.
        /// </summary>
        private void SendNextParameter()
        {
            // After a cancel or a finished run, late callbacks only stop the watchdog and send
            // nothing more.
            if (m_IsCancelPressed || m_IsEndUploading)
            {
                parameterThread.Abort();
                return;
            }
            // Reaching the list size is the normal end of a run: the watchdog stops, the upload
            // ends and the percent label is cleared.
            if (m_CurrentParameterIndex >= m_ParametersToHandleList.Count)
            {
                parameterThread.Abort();
                EndUpload();
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    T1.Content = "";
                }));
                return;
            }

            m_ParametersHandlingServices.SendNextParameter(parametersHandlingStatus, m_ParametersToHandleList[m_CurrentParameterIndex], m_CommHandler, MsgReceivEvent, HandleErrorEvent);
        }

        private void MsgReceivEvent(object sender, CommunicatorEventArgs e)
        {
            // Trims '>' and '\r' from both ends of the reply; any reply that contains ERR, in any
            // case, is treated as an error instead of a value.
            string trimedMessageFromController = e.MessageFromController.Trim(new char[] { '>', '\r' });
            if (trimedMessageFromController.ToUpper().Contains("ERR"))//错误回复
            {
                HandleError(trimedMessageFromController);
                if (!Parameter.comboboxStyle)
                    System.Windows.Forms.MessageBox.Show("通信报错上传失败,请重新连接上位机！", "提示");
                else
                    System.Windows.Forms.MessageBox.Show("Communication error message uploading failure, please reconnect the software！", "Tips");
                return;
            }
            // Progress grows on each successful reply; with a delta of 2.5, three replies give
            // 7.5, which Convert.ToInt32 rounds to 8 for the label.
            m_ProgressBarValue += m_ProgressBarDelta;
            m_ProgressBarUpdatingCounter++;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                T1.Content = Convert.ToInt32(m_ProgressBarValue).ToString() + "%";
                if (T1.Content.Equals(""))
                    m_ProgressBarDelta = 0;
            }));

            // The status progress bar is only refreshed on every tenth reply, and the counter
            // restarts after each refresh.
            if (m_ProgressBarUpdatingCounter == 10)
            {
                parametersHandlingStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    parametersHandlingStatus.SetProgressBarValue(m_ProgressBarValue);
                }));
                m_ProgressBarUpdatingCounter = 0;
            }

            // The trimmed reply must be integer text; Convert.ToInt32 throws FormatException on
            // anything else.
            int parameterValue = Convert.ToInt32(trimedMessageFromController);
            // The value is stored under the name at the current index before the index moves on,
            // so names and values stay paired.
            m_ParametersFileWriter.AddParameter(m_ParametersToHandleList[m_CurrentParameterIndex], parameterValue);
            m_ParametersHandleSummary.NumberOfSuccess++;
            m_CurrentParameterIndex++;
            // Sending the next name from inside the reply handler keeps exactly one request
            // outstanding at a time.
            SendNextParameter();
        }

        /// <summary>
        /// The services' error callback; it forwards the untrimmed message to HandleError.
        /// </summary>
        private void HandleErrorEvent(object sender, FenreRelSimpleEventArgs e)
        {
            string trimedMessageFromController = e.Message.Trim(new char[] { '>', '\r' });
            HandleError(e.Message);
        }

        private void HandleError(string message)
        {
            string nextName = "";
            // An error is only handed to the services when there is a next name; for example, with
            // 5 names and index 4, 5 <= 4 fails and the run ends.
            if (m_CurrentParameterIndex + 1 <= m_ParametersToHandleList.Count - 1)
            {
                nextName = m_ParametersToHandleList[m_CurrentParameterIndex + 1];
            }
            else
            {
                parameterThread.Abort();
                EndUpload();
                return;
            }
            // The services receive the index and the continue-on-error state by ref, so how the
            // run continues after this error is decided there.
            m_ParametersHandlingServices.HandleError(message, nextName, parametersHandlingStatus, m_CommHandler, MsgReceivEvent, HandleErrorEvent, ref m_ParametersHandleSummary, ref m_ContinueOnSimilarErrors, ref m_ContinueOnErrorType, ref m_ContinueOnErrorNumber, ref m_CurrentParameterIndex);
        }

        /// <summary>
        /// Raised by the status control's cancel button; it stops the watchdog, marks the run as
        /// cancelled and ends it.
        /// </summary>
        private void Cancel(object sender, FenreRelSimpleEventArgs e)
        {
            parameterThread.Abort();
            m_IsCancelPressed = true;
            EndUpload();
        }

        /// <summary>
        /// Skips the name that failed and sends the following one.
        /// </summary>
        private void SkipAndContinued(object sender, FenreRelSimpleEventArgs e)
        {
            m_CurrentParameterIndex++;
            SendNextParameter();
        }

        private void ContinuedAndSkipSimillar(object sender, FenreRelSimpleEventArgs e)
        {
            // Sets the flag that the services read on later errors, then skips as SkipAndContinued
            // does.
            m_ContinueOnSimilarErrors = true;
            m_CurrentParameterIndex++;
            SendNextParameter();
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The watchdog is stopped before the user is asked to confirm the cancel.
            parameterThread.Abort();
            bool isCancelConfirmed;
            if (!Parameter.comboboxStyle)
            {
                if (MessageBox.Show("是否取消本次参数上传？", "提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    isCancelConfirmed = true;
                else
                    isCancelConfirmed = false;
            }
            else
            {
                if (MessageBox.Show("Whether to cancel the parameter upload？", "Tips", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    isCancelConfirmed = true;
                else
                    isCancelConfirmed = false;
            }
            if (!isCancelConfirmed)
            {
                return;
            }
            m_IsCancelPressed = true;
            EndUpload();
        }

        /// <summary>
        /// Each control is set through its own Dispatcher; Cancel is always set to the opposite of
        /// the other three controls.
        /// </summary>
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
            BTN_Cancel.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BTN_Cancel.IsEnabled = !isEnabled;
            }));
        }
        /// <summary>
        /// Called from the constructor, so the General names are loaded before any mode is
        /// selected.
        /// </summary>
        private void commondParameter()
        {
            var xt = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Parameter_upload_configuration_file\\General_parameters.xml"));
            Dictionary<string, string> elementList = new Dictionary<string, string>();
            elementList.Clear();
            GetElements(xt.Root.Elements("通用参数"), elementList, "Left");
            foreach (var parString in elementList)
            {
                commondParametersList.Add(parString.Value);
            }
        }
        /// <summary>
        /// Walks the tree depth first and adds each leaf's name and text; a repeated leaf name
        /// makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private static void GetElements(IEnumerable<XElement> xElements, Dictionary<string, string> elementDic, string dictionaryValue)
        {
            foreach (XElement item in xElements)
            {
                if (item.HasElements)
                {
                    GetElements(item.Elements(), elementDic, dictionaryValue);
                }
                else
                {
                    elementDic.Add(item.Name.ToString(), item.Value.ToString());
                }
            }
        }

        private void Select_PMode_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // The indexes match iniSource: 0 is Special, and 1 is General, which is only present
            // when Parameter.Open_Options is true.
            if (Select_PMode.SelectedIndex == 1)
            {
                commondParametersList.Clear();
                var xt = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Parameter_upload_configuration_file\\General_parameters.xml"));
                Dictionary<string, string> elementList = new Dictionary<string, string>();
                elementList.Clear();
                GetElements(xt.Root.Elements("通用参数"), elementList, "Left");
                foreach (var parString in elementList)
                {
                    commondParametersList.Add(parString.Value);
                }
            }
            else
            {

                commondParametersList.Clear();
                var xt = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Parameter_upload_configuration_file\\Special_parameters.xml"));
                Dictionary<string, string> elementList = new Dictionary<string, string>();
                elementList.Clear();
                GetElements(xt.Root.Elements("特殊参数"), elementList, "Left");
                foreach (var parString in elementList)
                {
                    commondParametersList.Add(parString.Value);
                }

            }


        }
        public List<string> T_Source = new List<string>();
        /// <summary>
        /// Fills the mode combo in Chinese or English, based on Parameter.comboboxStyle, always
        /// with Special first and General only if Parameter.Open_Options is set.
        /// </summary>
        public void iniSource()
        {
            T_Source.Clear();
            if (!Parameter.comboboxStyle)
            {
                T_Source.Add("特殊参数");
                if (Parameter.Open_Options)
                {
                    T_Source.Add("通用参数");
                }
                Select_PMode.ItemsSource = T_Source;
            }
            else
            {
                T_Source.Add("Special");
                if (Parameter.Open_Options)
                {
                    T_Source.Add("General");
                }
                Select_PMode.ItemsSource = T_Source;
            }
        }


        /// <summary>
        /// Samples T1 once a second on the UI thread; the label is reset to "0%" when a run starts
        /// and then changes with each reply.
        /// </summary>
        private void autoTest()
        {
            while (true)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (T1.Content.ToString().Equals("0%"))
                    {
                        zeroPercentCount++;
                    }
                    // zeroPercentCount is only reset when an upload starts. The three "0%" samples
                    // that trigger the warning need not be consecutive.
                    if (zeroPercentCount == 3)
                    {
                        // parameterThread is this watchdog thread, so this abort ends the loop,
                        // and the message then tells the user to reconnect.
                        parameterThread.Abort();
                        if (!Parameter.comboboxStyle)
                            System.Windows.Forms.MessageBox.Show("通信异常，请重新连接上位机！", "提示");
                        else
                            System.Windows.Forms.MessageBox.Show("Communication is abnormal, please reconnect to the host computer！", "Tips");
                    }
                }));
                Thread.Sleep(1000);
            }
        }

        public class ParametersUpload_FileEmpty_Exception : Exception
        {
            public ParametersUpload_FileEmpty_Exception()
            {
            }
        }
    }
}
