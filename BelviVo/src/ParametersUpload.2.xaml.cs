/*
 * Reads each configured parameter from the connected controller, axis by axis, and records the
 * returned values in a file the user picks. The constructor loads parameter names from an XML file
 * under the application folder, and Connect fills the axis list and controller labels. The handle
 * button validates the path, builds one request name per axis and parameter, and starts a
 * one-at-a-time exchange. Each reply either advances the shared index and sends the next request,
 * or goes to the shared ParametersHandlingServices for error handling. EndUpload does its work
 * only once per run: it closes the file writer and rewrites the file through an XOR transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Xml.Linq;

using PriveVel;
using LanleRia;

namespace BelviVo
{
    public partial class ParametersUpload : UserControl
    {
        /// <summary>
        /// The start event is raised after the file is read and before the first request; the end
        /// event is raised from EndUpload. Both carry the text "Upload".
        /// </summary>
        public event SimpleEvent StartParametersHandlingEvent;
        public event SimpleEvent EndParametersHandlingEvent;

        private int m_CurrentParameterIndex; //当前发送的参数下标
        private List<string> m_ParametersToHandleList; //要发送的 参数\数据 列表
        private ParametersHandlingServices m_ParametersHandlingServices; //参数上下载服务
        private ParametersFileWriter m_ParametersFileWriter = null; //load的时候保存数据

        private double m_ProgressBarDelta; //每个参数的进度条增量
        private double m_ProgressBarValue; //进度条当前的数值

        /// <summary>
        /// Counts of parameters and successes for the current run. It is recreated on each click
        /// and handed to the services object when errors are handled and when the run ends.
        /// </summary>
        private ParametersHandleSummary m_ParametersHandleSummary;
        private bool m_ContinueOnSimilarErrors; //当有相似错误的时候继续
        private ParametersHandlingServices.ErrorType m_ContinueOnErrorType; //重复传载菜单上面发生错误的类型，
        private int m_ContinueOnErrorNumber; //重复传载菜单上发生错误的code

        /// <summary>
        /// Only ever handed by ref to StartHandling in this class; after that it is used for every
        /// send and every error retry.
        /// </summary>
        private FenreRelCommHandler m_CommHandler;
        private bool m_IsCanExitPage; //退出菜单
        /// <summary>
        /// Set by either cancel path. Once it is true, SendNextParameter stops sending, and the
        /// value is reported to EndHandling.
        /// </summary>
        private bool m_IsCancelPressed;
        /// <summary>
        /// Guard that lets EndUpload do its work at most once per run. It is cleared when a new run
        /// starts, and the click handler checks it after the file is read.
        /// </summary>
        private bool m_IsEndUploading;

        /// <summary>
        /// Parameter names without an axis letter, filled once by commondParameter in the
        /// constructor. ReadParametersFile prefixes each one with an axis letter.
        /// </summary>
        private List<string> commondParametersList = new List<string>();

        private bool m_IsExecuting; //UpDatePage执行，当退出的时候，如果是在干正经事，那就调用结束的那个函数
        /// <summary>
        /// Successful replies since the last progress bar redraw; the bar is redrawn on every tenth
        /// reply.
        /// </summary>
        private int m_ProgressBarUpdatingCounter;

        public ParametersUpload()
        {
            InitializeComponent();

            // Loads the parameter names before anything else. A missing or malformed config file
            // makes XDocument.Load throw out of the constructor.
            commondParameter();

            // A fresh page has nothing pending, so leaving it is allowed.
            m_IsCanExitPage = true;
            m_IsExecuting = false;
            m_IsEndUploading = false;
            m_ParametersHandlingServices = new ParametersHandlingServices();

            //参数状态显示控件
            parametersHandlingStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden); //错误按键全部隐藏
                parametersHandlingStatus.Visibility = Visibility.Hidden; //参数处理状态隐藏
                // The status control's error buttons map to three actions: cancel the run, skip
                // the failed parameter, or skip it while also continuing past later similar
                // errors.
                parametersHandlingStatus.HandlingCahceledEvent += Cancel; //取消参数处理
                parametersHandlingStatus.HandlingSkipAndContinuedEvent += SkipAndContinued; //下一个参数，下一个参数处理中如果发生错误，返回的错误，下一个继续发送
                parametersHandlingStatus.HandlingContinuedAndSkipSimillarEvent += ContinuedAndSkipSimillar; //继续，下一个参数处理如果发生错误跳过正在参数处理
            }));

            // If the path setting is missing, it is ignored and the box keeps its default text.
            try
            {
                TBOX_ParametersSaveFile.Text = SettingsHandler.Instance.GetSettingsData("UploadParameters_FilePath"); //设置文件路径显示
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception)
            { }
        }

        public void Connect()
        {
            // Any failure while reading the connection or the controller identity is swallowed,
            // and the labels stay as they were.
            try
            {
                int commIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex; 
                FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(commIndex);
                // Without an active connection nothing is filled in.
                if (commHandler == null)
                    return;

                // An axis list that is already filled means the page was connected before, so the
                // combo's Connect is not called a second time.
                if (CBOX_SelectAxis.GetAxisList().Count > 0)
                    return;
                CBOX_SelectAxis.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { CBOX_SelectAxis.Connect(); }));

                TBOX_ControllerType.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() => { TBOX_ControllerType.Content = FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType]; }));


                // The firmware version is held in thousandths; for example, 1205 is shown as
                // 1.205.
                double version = FenreRelControllerIdentityContainer.Instance.FirmwareVersion / 1000.0;
                TBOX_FirmwareVersion.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBOX_FirmwareVersion.Content = version.ToString(); })); //显示固件版本
            }
            catch (Exception)
            {

            }
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            // Every disconnect clears the axis list and the controller labels, and leaving the
            // page is allowed again.
            CBOX_SelectAxis.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { CBOX_SelectAxis.Disconnect(isCommunicationError); }));
            TBOX_ControllerType.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBOX_ControllerType.Content = ""; }));
            TBOX_FirmwareVersion.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBOX_FirmwareVersion.Content = ""; }));

            m_IsCanExitPage = true;
        }

        public bool IsCanExitPage()
        {
            return m_IsCanExitPage;
        }

        /// <summary>
        /// 跳转到别的界面的时候，查询是否存在数据更新
        /// </summary>
        public bool IsDataChanged()
        {
            // Pending work is reported as the inverse of the exit flag, which is passed by ref to
            // StartHandling and EndHandling.
            return !m_IsCanExitPage;
        }

        public void Close()
        {
            // A non-empty path is stored so the next constructor can restore it. An empty box
            // leaves the stored setting unchanged.
            TBOX_ParametersSaveFile.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => //保存文件路径
            {
                if (TBOX_ParametersSaveFile.Text != "")
                {
                    SettingsHandler.Instance.SetSettingsData("UploadParameters_FilePath", TBOX_ParametersSaveFile.Text);
                }
            }));
            // Leaving during a run ends the upload, so the writer is closed and the file is
            // rewritten.
            if (m_IsExecuting)
            {
                EndUpload();
            }
        }

        /// <summary>
        /// 当为真的时候，为提前关闭串口带来便利（GeneralPage.SetViewChanged）
        /// 否则会先开端口，再调用connect，就导致开了两次串口，因为还没关闭，现在设置一个参量，从生成对象到选择View
        /// </summary>
        /// <returns></returns>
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
        { }
        public void ViewChanged(string newView)
        { }

        /// <summary>
        /// 这个页面有没有错误处理
        /// </summary>
        public bool WindoDoHandleCommunicationError()
        {
            return true;
        }

        /// <summary>
        /// 将用户选择的文件路径显示在UI
        /// </summary>
        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            //selecting the saved criteria file----------------------------------------------------------
            System.Windows.Forms.SaveFileDialog openFileDialog = new System.Windows.Forms.SaveFileDialog();
            // The save dialog only chooses a path; nothing is written here.
            openFileDialog.Filter = "Parameters file|*.dlg";

            try
            {
                openFileDialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("ParametersUpload_Browse_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception)
            {
            }

            openFileDialog.OverwritePrompt = false; //当文件已经存在时，不提示（我们在面把他改成了shift标准界面，按逻辑讲，在这里也不会提示）
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
                return;

            // The chosen folder becomes the start directory for the next browse.
            string startDirectory = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
            SettingsHandler.Instance.SetSettingsData("ParametersUpload_Browse_StartDirectory", startDirectory);

            TBOX_ParametersSaveFile.Text = openFileDialog.FileName;


        }

        /// <summary>
        /// 传载参数是由这个函数完成的
        /// </summary>
        private void BTN_HandleParameters_Click(object sender, RoutedEventArgs e)
        {
            bool isValid = IsFileValid(TBOX_ParametersSaveFile.Text);

            if (!isValid)
                return;

            // Resets the per-run flags and the redraw counter before a new run begins.
            m_IsExecuting = true;
            m_IsEndUploading = false;
            m_ProgressBarUpdatingCounter = 0;

            // StartHandling receives the run state by ref, including the connection, the index and
            // the progress value that the methods below rely on.
            m_ParametersHandlingServices.StartHandling(parametersHandlingStatus, ref m_ParametersHandleSummary, ref m_CommHandler,
                ref m_IsCanExitPage, ref m_IsCancelPressed, ref m_ContinueOnSimilarErrors, ref m_CurrentParameterIndex, ref m_ProgressBarValue);

            m_ParametersHandleSummary = new ParametersHandleSummary();

            try
            {
                ReadParametersFile();
            }
            catch (XmlException)
            {
                // An unreadable or busy file aborts the run before any request is sent, and the
                // handling session ends with the summary as it stands.
                MessageBox.Show("上传的参数列表无效", "错误");
                m_IsExecuting = false;
                m_ParametersHandlingServices.EndHandling(parametersHandlingStatus, m_ParametersHandleSummary, m_IsCancelPressed, "uploaded", "", ref m_IsCanExitPage);
                return;
            }
            catch (IOException)
            {
                MessageBox.Show("文件正在使用中", "错误");
                m_IsExecuting = false;
                m_ParametersHandlingServices.EndHandling(parametersHandlingStatus, m_ParametersHandleSummary, m_IsCancelPressed, "uploaded", "", ref m_IsCanExitPage);
                return;
            }
            // ReadParametersFile ends the run itself when its list is empty. For example, with no
            // axes it calls HandleError, which finds no next parameter, calls EndUpload, and so
            // sets this flag.
            if (m_IsEndUploading)
                return;
            if (StartParametersHandlingEvent != null)
            {
                StartParametersHandlingEvent(this, new FenreRelSimpleEventArgs("Upload"));
            }

            // Inputs stay locked and Cancel stays enabled until EndUpload re-enables them.
            EnableControls(false);

            //启动上传
            SendNextParameter();
        }

        private bool IsFileValid(string filePath)
        {
            // The checks run in order: empty path, missing folder, then an existing file. For an
            // existing file, the user's Yes or No answer becomes the result. A new file in an
            // existing folder passes.
            if(filePath == "")
            {
                MessageBox.Show("输入文件路径", "提示");
                return false;
            }

            string ss = System.IO.Path.GetDirectoryName(filePath);
            if (!System.IO.Directory.Exists(ss))
            {
                MessageBox.Show("未找到所选择的的目录", "错误");
                return false;
            }

            if (System.IO.File.Exists(filePath)) //文件已经存在
            {
                bool isRewrite = false;
                MessageBoxResult result = MessageBox.Show("该文件已经存在，是否覆盖此文件", "提示", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    isRewrite = true;
                }
                else
                {
                    isRewrite = false;
                }

                return isRewrite;

            }

            return true;
        }

        /// <summary>
        /// 创建参数文件，并生成每个轴要上传的参数列表
        /// </summary>
        private void ReadParametersFile()
        {
            // The writer is created from the path and from the controller type and firmware labels
            // that Connect set, before any value is read.
            m_ParametersFileWriter = new ParametersFileWriter(TBOX_ParametersSaveFile.Text, TBOX_ControllerType.Content.ToString(),
                TBOX_FirmwareVersion.Content.ToString()); 

            //读取每个参数，导入列表
            List<FenreRelControllerData> parametersList = FenreRelControllerDataContainer.Instance.ControllerMessagesList;
            m_ParametersToHandleList = new List<string>();

            int axisCount = 0;
            CBOX_SelectAxis.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { axisCount = CBOX_SelectAxis.GetAxisList().Count; }));
            // Axis i gets the letter 'A' + i. With two axes and the names P1 and P2, the list is
            // AP1, AP2, BP1, BP2, ordered axis by axis.
            for (byte i = 0; i < axisCount; i++)
            {
                byte axis = (byte)(Convert.ToByte('A') + i);
                char axisChar = Convert.ToChar(axis);

                foreach (string item in commondParametersList)
                {
                    m_ParametersToHandleList.Add(axisChar + item);
                }
            }

            // With no axes or no names, the list is empty; HandleError then sees no next parameter
            // and ends the run.
            if (m_ParametersToHandleList.Count == 0)
            {
                //报错
                HandleError("No Parameters To Handle");
                return;
            }


            m_ParametersHandleSummary.NumberOfParameters = m_ParametersToHandleList.Count;

            // Each reply adds this step to the bar. For example, 40 parameters give 2.5 per reply,
            // which reaches 100 after the last one.
            m_ProgressBarDelta = 100.0 / m_ParametersToHandleList.Count;
        }

        private void EndUpload()
        {
            // Cancel, Close, an error on the last parameter and normal completion can all reach
            // this point; the guard lets only the first caller do the work.
            if (m_IsEndUploading)
                return;

            m_IsEndUploading = true;
            m_IsExecuting = false;

            m_ParametersHandlingServices.EndHandling(parametersHandlingStatus, m_ParametersHandleSummary, m_IsCancelPressed, "uploaded", "", ref m_IsCanExitPage);

            if (EndParametersHandlingEvent != null)
            {
                EndParametersHandlingEvent(this, new FenreRelSimpleEventArgs("Upload"));
            }

            EnableControls(true);

            // The writer is null when no run reached ReadParametersFile. It is closed here, before
            // the file is read back and overwritten below.
            if (m_ParametersFileWriter != null)
            {
                m_ParametersFileWriter.Close();
            }
            // Runs on the UI thread because it reads the path from the text box. The text is read
            // with the system default encoding, XOR-transformed, then written back with
            // File.WriteAllText's default UTF-8.
            this.Dispatcher.Invoke(new Action(() =>
            {
                string targetPath = TBOX_ParametersSaveFile.Text;
                string fileContent = File.ReadAllText(targetPath, System.Text.Encoding.Default);
                char[] encryptTXT = EncryptTXT(fileContent, "err");
                string result = new string(encryptTXT);
                File.WriteAllText(targetPath, result);
            }), null);
        }

        char[] EncryptTXT(string content, string secretKey)
        {
            // Each character is XORed with the key character at the same position modulo the key
            // length; with a three-character key, character 4 uses key[1]. Applying the transform
            // again with the same key restores the text, since x ^ k ^ k = x.
            char[] plainCONTENT = content.ToCharArray();
            char[] key = secretKey.ToCharArray();

            for (int i = 0; i < plainCONTENT.Length; i++)
            {
                plainCONTENT[i] ^= key[i % key.Length];
            }

            return plainCONTENT;
        }

        private void SendNextParameter()
        {
            // After a cancel or the end of a run, any late reply that reaches here sends nothing
            // further.
            if (m_IsCancelPressed || m_IsEndUploading)
                return;

            // Once the index passes the last entry, the run ends normally.
            if (m_CurrentParameterIndex >= m_ParametersToHandleList.Count)
            {
                EndUpload();
                return;
            }

            // Sends one request. Its reply arrives through MsgReceivEvent or HandleErrorEvent,
            // which advance the index and call back here, so requests go strictly one at a time.
            m_ParametersHandlingServices.SendNextParameter(parametersHandlingStatus, m_ParametersToHandleList[m_CurrentParameterIndex], m_CommHandler, MsgReceivEvent, HandleErrorEvent);
        }

        /// <summary>
        /// 收到消息
        /// </summary>
        private void MsgReceivEvent(object sender, CommunicatorEventArgs e)
        {
            // Strips '>' and '\r' from both ends of the reply before checking it.
            char[] charsToTrim = { '>', '\r' };
            string message = e.MessageFromController.Trim(charsToTrim);

            // Any reply that contains ERR, in any letter case, counts as a failure of the current
            // parameter.
            if (message.ToUpper().Contains("ERR"))
            {
                HandleError(message);
                return;
            }

            //显示进度
            m_ProgressBarValue += m_ProgressBarDelta;
            m_ProgressBarUpdatingCounter++;
            // The bar is redrawn only on every tenth success, so fewer than ten final increments
            // are not drawn here.
            if (m_ProgressBarUpdatingCounter == 10)
            {
                parametersHandlingStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { parametersHandlingStatus.SetProgressBarValue(m_ProgressBarValue); }));
                m_ProgressBarUpdatingCounter = 0;
            }


            // The reply must be an integer; otherwise Convert.ToInt32 throws.
            int currentData = Convert.ToInt32(message);
            // The value is stored under the axis-prefixed name it was requested with, before the
            // index moves on.
            m_ParametersFileWriter.AddParameter(m_ParametersToHandleList[m_CurrentParameterIndex], currentData);

            m_ParametersHandleSummary.NumberOfSuccess++;
            m_CurrentParameterIndex++;
            SendNextParameter();
        }

        private void HandleErrorEvent(object sender, FenreRelSimpleEventArgs e)
        {
            char[] charsToTrim = { '>', '\r' };
            string message = e.Message.Trim(charsToTrim);
            // Transport errors go through the same path as ERR replies.
            HandleError(e.Message);
        }

        /// <summary>
        /// 处理通讯错误
        /// </summary>
        private void HandleError(string message)
        {
            string nextParameter = "";
            // If the failing parameter is the last one, the run ends; for example, with 5 entries
            // and index 4, 5 <= 4 fails and EndUpload is called. Otherwise the next name is passed
            // on so the services object can continue with it.
            if (m_CurrentParameterIndex + 1 <= m_ParametersToHandleList.Count - 1)
                nextParameter = m_ParametersToHandleList[m_CurrentParameterIndex + 1];
            else //传载完成
            {
                EndUpload();
                return;
            }

            // The services object may update the summary, the similar-error settings and the index
            // by ref, and it can send further requests with the same reply handlers.
            m_ParametersHandlingServices.HandleError(message, nextParameter, parametersHandlingStatus, m_CommHandler, MsgReceivEvent, HandleErrorEvent,
                ref m_ParametersHandleSummary, ref m_ContinueOnSimilarErrors, ref m_ContinueOnErrorType, ref m_ContinueOnErrorNumber, ref m_CurrentParameterIndex);
        }

        /// <summary>
        /// 取消传载
        /// </summary>
        private void Cancel(object sender, FenreRelSimpleEventArgs e)
        {
            // A cancel from the status control skips the confirmation that BTN_Cancel asks for.
            m_IsCancelPressed = true;
            EndUpload();
        }

        private void SkipAndContinued(object sender, FenreRelSimpleEventArgs e)
        {
            // Moves past the failed parameter without writing a value for it, then resumes
            // sending.
            m_CurrentParameterIndex++;
            SendNextParameter();
        }

        private void ContinuedAndSkipSimillar(object sender, FenreRelSimpleEventArgs e)
        {
            // Also sets the flag that HandleError passes to the services object, so later errors
            // of a similar kind can be continued past.
            m_ContinueOnSimilarErrors = true;
            m_CurrentParameterIndex++;
            SendNextParameter();
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer cancels; No leaves the run going.
            MessageBoxResult result = MessageBox.Show("是否取消本次参数上传？", "提示", MessageBoxButton.YesNo);
            bool isYes;
            if (result == MessageBoxResult.Yes)
                isYes = true;
            else
                isYes = false;

            if (!isYes)
                return;

            m_IsCancelPressed = true; //只留下这个是不够的，在处理的过程中，就会判断这个值是否为真，从而取消
            EndUpload();
        }

        private void EnableControls(bool isEnabled)
        {
            // Cancel is enabled exactly when the other inputs are disabled. Each control is set
            // through its own dispatcher, so this works from non-UI threads.
            BTN_HandleParameters.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { BTN_HandleParameters.IsEnabled = isEnabled; }));
            BTN_BrowseUpload.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { BTN_BrowseUpload.IsEnabled = isEnabled; }));
            TBOX_ParametersSaveFile.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBOX_ParametersSaveFile.IsEnabled = isEnabled; }));
            BTN_Cancel.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { BTN_Cancel.IsEnabled = !isEnabled; }));
        }

        public  class ParametersUpload_FileEmpty_Exception: Exception
        {
            public ParametersUpload_FileEmpty_Exception(): base()
            {

            }
        }

        /// <summary>
        /// 参数上传
        /// </summary>
        private void commondParameter()
        {
            // Loads an XML file at a fixed relative path under the application base directory and
            // collects every leaf under the root's matching child elements.
            XDocument xDocument = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\参数上传配置文件\\通用参数.xml"));
            Dictionary<string, string> dicTemp = new Dictionary<string, string>();
            dicTemp.Clear();


            GetElements(xDocument.Root.Elements("通用参数"), dicTemp, "Left");

            // Only the leaf texts are kept, as parameter names; the element names serve only as
            // dictionary keys.
            foreach (var item in dicTemp)
            {
                commondParametersList.Add(item.Value);
            }

        }

        /// <summary>
        /// Walks the elements recursively: elements with children are descended into, and leaves
        /// are added as name to text. Two leaves with the same name make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private static void GetElements(IEnumerable<XElement> xElements, Dictionary<string, string> elementDic, string dictionaryValue)
        {
            foreach (XElement xElement in xElements)
            {
                if (xElement.HasElements)
                {
                    GetElements(xElement.Elements(), elementDic, dictionaryValue);
                }
                else
                {
                    elementDic.Add(xElement.Name.ToString(), xElement.Value.ToString());
                }
            }
        }

    }

}
