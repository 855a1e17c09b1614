/*
 * Drives a WPF recording page that captures controller data and turns it into graph files. The
 * constructor wires the chart list, the chart properties panel and an uploader to handlers,
 * registers with the FenreRel communication singleton, and fills the trigger command tables and
 * parameter dictionaries. The page stays disabled until Connect runs. Connect restores two trigger
 * selections from an XML file, starts parameter and data uploads, enables the page, and for each
 * raised flag in LanleRia.Parameter schedules one-shot timers that run WaitCommand handlers at
 * staggered delays; it also starts a loop that refreshes the array index each second.
 * WrtieGraphicFile reads the template, picks the chart list, builds a time-stamped path, fills the
 * about data, then writes and loads the file, turning each stage's failure into a
 * DataRecordingControl_Exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using LanleRia;
using BelviVo;
using PriveVel;
using System.Windows.Threading;
using OscilloscopeLibrary;
using Timer = System.Timers.Timer;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Interaction logic for DataRecording.xaml
    /// </summary>
    public partial class DataRecording : UserControl
    {
        #region Variables
        private bool m_IsApplyChanges;

        private bool m_bFlag = false; 

        public WaitForRecordingToEnd m_WaitForRecordingToEnd;
        private DataUploading m_DataUploading;

        private ulong m_CommunicatorId;

        private bool m_IsErrorOcured;
        private bool m_IsCanExitPage;

        private bool m_IsUploadData;
        private bool m_IsUploadDataOnly;

        private RecordingSummary m_TimeSummary;
        private DateTime m_StartTime;
        private DateTime m_StartTotalTime;

        private Timer m_UploadingProgressBarTimer;
        private double m_UploadingProgressBarValue;
        private double m_UploadingProgressBarSteps;

        private string m_GraphParent;
        private bool m_IsExiting;

        private List<ChartData> m_ExternalChartDataList;
        private ChartListPropertiesHandler.ChartsOrder m_ExternalChartsOrder;

        private bool m_IsRecording;
        /// <summary>
        /// Path of the first auto recording. While auto recording (and not upload-only),
        /// GetRecordingFilePath hands this path back again; any other recording resets it to null.
        /// </summary>
        private string m_AutoRecordingFile;
        /// <summary>
        /// Created in the constructor with its Elapsed event wired to AutoRecordingTime; nothing
        /// here sets its interval or starts it.
        /// </summary>
        private Timer m_AutoRecordingTimer;

        private bool m_IsErrorOccured;

        private bool m_IsConnected;

        private List<string> m_CommandsList;
        private int m_CurrentCommandIndex;
        private bool m_IsInitialized;

        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// The five trigger command names, in the order InitCommandList adds them; each is also a
        /// key of m_TriggerCommandStringToControl.
        /// </summary>
        private List<string> m_TriggerCommandsList;
        /// <summary>
        /// Maps each trigger command name to the control holding its value: four text boxes and,
        /// for RecTrigTyp, a combo box. It is built after InitializeComponent, since the controls
        /// come from the XAML.
        /// </summary>
        private Dictionary<string, Control> m_TriggerCommandStringToControl = null;
        private bool m_IsParametersList;
        private FenreRelControllerDataContainer m_MessagesDataContainer;


        private List<string> m_listPosstion = new List<string>();
        private List<string> m_listSpeed = new List<string>();
        private List<string> m_listCurrent = new List<string>();
        private List<string> m_listVolt = new List<string>();
        private List<string> m_listControlSystem = new List<string>();
        private List<string> m_listDigitalIO = new List<string>();

        private List<string> position = new List<string>();
        private List<string> speed = new List<string>();
        private List<string> current = new List<string>();
        private List<string> voltage = new List<string>();
        private List<string> controlSystem = new List<string>();
        private List<string> digitInput = new List<string>();
        private List<string> arrayParameter = new List<string>();
        private List<string> arraySize = new List<string>();
        private List<string> mOsciItem = new List<string>();
        private List<string> mOsciKey = new List<string>();

        private Dictionary<string, int> m_dicParameterCategory = new Dictionary<string, int>();                                 // parameter与index下标的对应
        public Dictionary<string, string> m_dicCH_ENParameters = new Dictionary<string, string>();                              // 建立索引名称的中文和英文对应
        public Dictionary<string, string> m_dicEN_CHParameters = new Dictionary<string, string>();                              // 建立索引名称英文和中文的对应
        public Dictionary<string, int> m_dicEN_ToSelectIndexParameters = new Dictionary<string, int>();                         // 建立索引名称和SELECTINDEX下标的对应

        
        public Dictionary<string, int> m_dicRecordingPeriod = new Dictionary<string, int>();                      // 建立录制时间中文间的对应
        public Dictionary<string, int> m_dicRecordingGap = new Dictionary<string, int>();                          // 建立录制间隔中文间的对应
        private Dictionary<string, int> m_dicTriggerPosSelectIndex = new Dictionary<string, int>();               // 建立触发位置中英间的对应

        private bool m_bcom_SingleFlage = false;
        private bool m_bcom_TriggerPositionFlage = false;
        public int testNum = 0;
        public int m_startIndex = 0;
        public int m_stopIndex = 0;
        public bool lockStatus = false;
        public bool clickStatus = false;
        public string FilePath = "";
        public int arrayIndex = 0;
        public string arrayOrder = "";
        /// <summary>
        /// Settings file that Connect reads the two trigger selections from; the path is built from
        /// the application base directory, not the working directory.
        /// </summary>
        public string xmlpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\历史记忆配置文件\\操作记录配置文件.xml");
        private string comSeclect = "";
        private string singleSelect = "";
        /// <summary>
        /// Default handed to readNodeValue for a missing node; Connect converts whatever comes back
        /// with Convert.ToInt32.
        /// </summary>
        private string read = "";
        private int s1 = 0;
        private int s2 = 0;

        /// <summary>
        /// Static reference set by the constructor and again by Connect, so it points at whichever
        /// instance ran either of them last.
        /// </summary>
        public static DataRecording instance;
        /// <summary>
        /// Loop flag for the once-a-second refresh thread that Connect starts. It is set true in
        /// the constructor, and the loop exits at its next check once the flag is false.
        /// </summary>
        private bool tdStatus;
        // Set by StartRecord (AddTestitem) for the capture it starts, until that capture's data is uploaded
        // (the station's flags are raised) or it ends without an upload (an error, a timeout, a stop).
        private bool m_IsTestItem;
        // The test file a recording stopped by StopSaveTestFile is saved as once uploaded; dropped if none comes.
        private string m_TestFileName;
        
        #endregion //Variables

        #region Properties

        private List<ParameterData> m_ParametersDataListRecording;

        public bool IsConnected { get; set; }

        /// <summary>
        /// The setter copies the value into the chart list container and both property handlers so
        /// all three share one parent; the getter only returns the stored field.
        /// </summary>
        public string GraphParent
        {
            get { return m_GraphParent; }
            set
            {
                m_GraphParent = value;
                ChartListContainer.GraphParent = value;
                ChartListPropertiesHandler.GraphParent = value;
                ChartPropertiesHandler.GraphParent = value;
            }
        }
        #endregion //Properties

        #region Events
        // Raised without a null check, so each starts with an empty handler.
        public event PriveVel.SimpleEvent ErrorEventHandler = delegate { };
        public event PriveVel.SimpleEvent DataDownloadEndedEventHandler = delegate { };
        #endregion //Event

        #region Constructor

        public DataRecording()
        {
            // Must run first: it creates the named XAML controls (ChartListContainer, the property
            // handlers, the trigger boxes) that every later line touches.
            InitializeComponent();
            m_ParametersDataListRecording = new List<ParameterData>();
            // Chart-properties loading and graph-data requests from the chart list properties
            // handler go to this control's handlers; the chart container's download-end and error
            // events are routed the same way a few lines below.
            ChartListPropertiesHandler.ChartDataLoaded += new PriveVel.SimpleEvent(ChartPropertiesLoaded);
            ChartListPropertiesHandler.GetGraphData += new PriveVel.SimpleEvent(GetGraphData);
            m_ExternalChartDataList = null;
            m_AutoRecordingFile = null;
            m_IsErrorOccured = false;
            m_IsConnected = false;
            m_CurrentCommandIndex = 0;
            ChartListContainer.DataDownloadEndedEvent += new PriveVel.SimpleEvent(DownloadListEnded);
            ChartListContainer.ErrorEvent += new PriveVel.SimpleEvent(DownloadListError);
            // A chart's Properties menu opens the chart properties panel in place of the charts;
            // its Back button hands the edited chart back.
            ChartListContainer.GoToChartContainerPropertyEvent += (sender, e) =>
            {
                ChartPropertiesHandler.PropetiesChartData = e.TheChartData;
                ChartListContainer.Visibility = Visibility.Hidden;
                ChartPropertiesHandler.Visibility = Visibility.Visible;
            };
            ChartPropertiesHandler.BackToChartEvent += (sender, e) =>
            {
                ChartListContainer.SetChatData(e.TheChartData);
                ChartPropertiesHandler.Visibility = Visibility.Hidden;
                ChartListContainer.Visibility = Visibility.Visible;
            };
            m_IsInitialized = false;
            // Builds the trigger name list, then the name-to-control map; both use the same five
            // names.
            InitCommandList();
            InitCommandStringToControl();
            m_DataControlsUploader = new DataControlsUploader();
            // Upload completion from the data controls uploader is handled by UploadEnded.
            m_DataControlsUploader.UploadingEndedEvent += new PriveVel.SimpleEvent(UploadEnded);
            // A failure in registration or timer setup is logged, shown in a message box and
            // swallowed, so the remaining setup below still runs.
            try
            {
                m_IsCanExitPage = true;
                IsConnected = false;
                m_IsExiting = false;
                m_IsRecording = false;
                // Registers FenreRelCommunicatorEvent as this page's callback; the id handed back
                // is kept in m_CommunicatorId.
                FenreRelCommunication.Instance.Register(new CommunicatorEvent(FenreRelCommunicatorEvent), out m_CommunicatorId);
                // A System.Timers.Timer starts disabled with its default 100 ms interval, and once
                // enabled it fires on a thread-pool thread.
                m_AutoRecordingTimer = new Timer();
                m_AutoRecordingTimer.Elapsed += new ElapsedEventHandler(AutoRecordingTime);
            }
            catch (Exception ex)
            {
                ErrLog.WriteError(ex.Message);
                System.Windows.MessageBox.Show("波形生成出现异常 - " + ex.Message);
            }
            // The page stays disabled until Connect finishes its uploads and sets IsEnabled back
            // to true.
            this.IsEnabled = false;
            m_IsApplyChanges = false;
            MessagesDataContainer = FenreRelControllerDataContainer.Instance;
            // Fills the parameter selection and the lookup dictionaries; arraySelect later repeats
            // this sequence, except for the recording period and gap dictionaries.
            osciDefined();
            InitialParemeterSelect();
            InitialDictionaryParametersCHToEN();
            InitialDictionaryParameterCategory();
            InitialDictionaryParametersENToCH();
            InitialDictionaryParametersEN_ToSelectIndex();
            InitialTriggerPosSelectIndex();
            GetDicRecordingPeriod();
            GetDicRecordingGap();
            instance = this;
            tdStatus = true;
        }

        #endregion //Constructor

        #region Methods

        /// <summary>
        /// Creates a fresh list on each call, so calling it again replaces the list rather than
        /// appending to it.
        /// </summary>
        private void InitCommandList()
        {
            m_TriggerCommandsList = new List<string>();
            m_TriggerCommandsList.Add("RecTrigMask");
            m_TriggerCommandsList.Add("RecTrigTyp");
            m_TriggerCommandsList.Add("RecTrigVal");
            m_TriggerCommandsList.Add("RecTrigPos");
            m_TriggerCommandsList.Add("RecTrigSrc");
        }

        /// <summary>
        /// Also rebuilt from scratch; Add would throw on a repeated name, so every key must stay
        /// distinct.
        /// </summary>
        private void InitCommandStringToControl()
        {
            m_TriggerCommandStringToControl = new Dictionary<string, Control>();
            m_TriggerCommandStringToControl.Add("RecTrigMask", TBOX_TriggerMask);
            m_TriggerCommandStringToControl.Add("RecTrigTyp", CBOX_TriggerType);
            m_TriggerCommandStringToControl.Add("RecTrigVal", TBOX_TriggerValue);
            m_TriggerCommandStringToControl.Add("RecTrigPos", TBOX_TriggerPosition);
            m_TriggerCommandStringToControl.Add("RecTrigSrc", TBOX_TriggerSource);
        }

        /// <summary>
        /// Reruns the parameter selection, the name, category and select-index lookups, and the
        /// trigger position map, in the same order as the constructor; the recording period and gap
        /// dictionaries are left as they are.
        /// </summary>
        private void arraySelect()
        {
            InitialParemeterSelect();
            InitialDictionaryParametersCHToEN();
            InitialDictionaryParameterCategory();
            InitialDictionaryParametersENToCH();
            InitialDictionaryParametersEN_ToSelectIndex();
            InitialTriggerPosSelectIndex();
        }

        /// <summary>
        /// Turns uploaded samples into a graph file and shows it. The steps run in order: template
        /// data, chart list, directory, path, about data, then the write and load. Each try block
        /// logs the original error text and rethrows it as a DataRecordingControl_Exception
        /// carrying a stage message. isAutoRecording reports the IsAutoRecording value the path was
        /// built with.
        /// </summary>
        public void WrtieGraphicFile(List<ChartDataSource> recordedDataSourceList, FenreRelUploadedDataHeader uploadedDataHeader,
            out string recordingFilePath, out bool isAutoRecording)
        {
            recordingFilePath = "";
            bool isUseTemplate;
            bool isShowTemplateLine;
            // 初始化出错处理
            List<ChartDataSource> newChartDataSourceList;
            List<ChartData> newChartDataList;
            ChartListPropertiesHandler.ChartsOrder chartOrder;
            GraphAboutData graphAboutData;
            try
            {
                // Template reading yields the flags, the template's source and chart lists, the
                // chart order and the about data that every later step uses.
                GetTemplatFileData(out isUseTemplate, out isShowTemplateLine, out newChartDataSourceList,
                    out newChartDataList, out chartOrder, out graphAboutData);
            }
            catch (Exception ex)
            {
                ErrLog.WriteError(ex.Message);
                throw new DataRecordingControl_Exception("模板文件出错" + "\r\n" + ex.Message);
            }

            // The recorded parameters are used only when a default chart has to be built.
            List<ParameterData> newParametersDataList = ParametersDataListRecording;
            // Starts as the template's chart list; SetTemplateToChartList may swap it, through
            // ref, for a template-built list or a default one.
            List<ChartData> effectiveChartDataList = newChartDataList;
            try
            {
                SetTemplateToChartList(isUseTemplate, isShowTemplateLine, recordedDataSourceList,
                    newParametersDataList, ref effectiveChartDataList);
            }
            catch (Exception ex)
            {
                ErrLog.WriteError(ex.Message);
                throw new DataRecordingControl_Exception("模板文件出错" + "\r\n" + ex.Message);
            }
            string recordingFilesDirectory = GetRecordingFilesDirectory();
            isAutoRecording = false;
            bool isCurrentAutoRecording = false;
            // IsAutoRecording is read once into a local, so the path choice and the
            // isAutoRecording output agree even if the property changes meanwhile.
            isCurrentAutoRecording = IsAutoRecording;
            isAutoRecording = isCurrentAutoRecording;
            // One timestamp feeds both the file name and RecordingTime, so they match: at 14:05:09
            // the name ends "_14_05_09.agf" and RecordingTime ends "14:05:09".
            DateTime currTime = DateTime.Now;
            try
            {
                recordingFilePath = GetRecordingFilePath(currTime, recordingFilesDirectory, isCurrentAutoRecording);
            }
            catch (Exception ex3)
            {
                ErrLog.WriteError(ex3.Message);
                throw new DataRecordingControl_Exception("获取波形文件出错." + "\r\n" + ex3.Message);
            }
            // Without a template, the about data's text fields are replaced by "New Recording" and
            // blank names.
            if (!isUseTemplate)
            {
                graphAboutData.GraphComment = "New Recording";
                graphAboutData.UserName = "";
                graphAboutData.ClientName = "";
                graphAboutData.ProjectName = "";
            }

            // Controller type comes from the product id looked up in the product name table. The
            // firmware value is divided by 1000.0 and shown with three decimals, so 1234 becomes
            // "1.234" and 2050 becomes "2.050".
            if (FenreRelControllerIdentityContainer.Instance != null)
            {
                graphAboutData.ControllerType =
                    FenreRelProductsContainer.Instance.ProductIdToName[
                        FenreRelControllerIdentityContainer.Instance.ProductType];
                double firmVer = FenreRelControllerIdentityContainer.Instance.FirmwareVersion/1000.0;
                graphAboutData.ControllerFwVersion = firmVer.ToString("F03");
            }

            // "MMMM" writes the month's full name in the current culture.
            graphAboutData.RecordingTime = currTime.ToString("MMMM dd, yyyy HH:mm:ss"); 
            try
            {
                // After writing, the path is handed to the chart list properties handler and
                // loaded, so the view shows the new file. An error in either the write or the load
                // is reported as a write failure.
                GraphFileHandler graphFileHandler = new GraphFileHandler();
                graphFileHandler.WriteFile(recordingFilePath, uploadedDataHeader, effectiveChartDataList,
                    recordedDataSourceList, chartOrder, graphAboutData, true);
                ChartListPropertiesHandler.GraphFile = recordingFilePath;
                ChartListPropertiesHandler.LoadGraph();   
            }
            catch (Exception ex4)
            {
                ErrLog.WriteError(ex4.Message);
                throw new DataRecordingControl_Exception("波形文件写入发生异常" + "\r\n" + ex4.Message);
            }
        }

        /// <summary>
        /// Picks the chart list for the new file. With a null data source list or parameter list,
        /// it leaves newChartDataList as passed in. Without a template, or when the template cannot
        /// be read, it builds a single default chart from the recorded parameters.
        /// </summary>
        private void SetTemplateToChartList(bool isUseTemplate, bool isShowTemplateLine, List<ChartDataSource> recordedDataSourceList,
            List<ParameterData> recordedParameters, ref List<ChartData> newChartDataList)
        {
            if (recordedDataSourceList == null)
            {
                return;
            }

            if (recordedParameters == null)
            {
                return;
            }

            if (!isUseTemplate)
            {
                newChartDataList = new List<ChartData>();
                DefaultChartCreator newDefChartCreator = new DefaultChartCreator();
                newChartDataList.Add(newDefChartCreator.GetDefaultChart(recordedParameters));
                return;
            }

            // The template handler fills newChartDataList from the recorded sources.
            // recordedDataSourceList is this method's own copy of the reference, so a list the
            // handler puts there does not reach the caller.
            bool readSucceed = false;
            TemplateFileHandler templateFileHandler = new TemplateFileHandler();
            templateFileHandler.CreateChartListAcordingToTemplate(isShowTemplateLine, ref recordedDataSourceList,
                ref newChartDataList, out readSucceed);
            // A failed read shows a blocking message box before falling back to the default chart.
            if (!readSucceed)
            {
                System.Windows.Forms.MessageBox.Show("图形模板不可使用", "提示");
                newChartDataList = new List<ChartData>();
                DefaultChartCreator defaultChartCreator = new DefaultChartCreator();
                newChartDataList.Add(defaultChartCreator.GetDefaultChart(recordedParameters));
            }
        }

        /// <summary>
        /// If the setting cannot be read, the documents folder gets
        /// CyleZoDriver\RecordingOutput, and each level is created when missing. A setting
        /// that is read without error is returned as it is and is not checked to exist.
        /// </summary>
        private string GetRecordingFilesDirectory()
        {
            string recordingFilesDirectory = "";
            try
            {
                //获取录制文件目录
                recordingFilesDirectory =
                    SettingsHandler.Instance.GetSettingsData("RecordingData_FileDirectory");
            }
            catch
            {
                //获取失败则新建一个
                recordingFilesDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                recordingFilesDirectory =
                    recordingFilesDirectory + "\\CyleZoDriver";
                if (!System.IO.Directory.Exists(recordingFilesDirectory))
                    System.IO.Directory.CreateDirectory(recordingFilesDirectory);
                recordingFilesDirectory =
                    recordingFilesDirectory + "\\RecordingOutput";
                if (!System.IO.Directory.Exists(recordingFilesDirectory))
                    System.IO.Directory.CreateDirectory(recordingFilesDirectory);
            }
            return recordingFilesDirectory;
        }

        /// <summary>
        /// Names the file RecordingData_ plus the time to the second, with an .agf extension. An
        /// auto recording that is not upload-only stores its first path and returns it on every
        /// later call, so runs at 10:00:00 and then 10:05:00 both get the "_10_00_00" file; any
        /// other call clears the stored path. Two non-auto recordings in the same second get the
        /// same name.
        /// </summary>
        private string GetRecordingFilePath(DateTime currTime,
            string recordingFilesDirectory, bool isAutoRecording)
        {
            //文件名称-录制时间
            string recordingFilePath = recordingFilesDirectory + "\\RecordingData_" +
                currTime.ToString("MM_dd_yyyy_HH_mm_ss") + ".agf";
            if (!m_IsUploadDataOnly && isAutoRecording)
            {
                if (m_AutoRecordingFile == null)
                    m_AutoRecordingFile = recordingFilePath;
                else
                    recordingFilePath = m_AutoRecordingFile;
            }
            else
                m_AutoRecordingFile = null;
            return recordingFilePath;
        }

        /// <summary>
        /// Reads the text of the node at item (e.g. "示波器界面//触发源主") anywhere in the xml
        /// file; defaultValue is returned when the node is missing.
        /// </summary>
        private string readNodeValue(string path, string item, string defaultValue)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // The whole file is parsed on every call, so Connect's two reads load it twice; a
            // missing or malformed file makes Load throw.
            xmlDocument.Load(path);
            System.Xml.XmlNode xmlNode = xmlDocument.SelectSingleNode("//" + item);
            return xmlNode == null ? defaultValue : xmlNode.InnerText;
        }

        //Page connect
        public void Connect()
        {
            // Reset here too, so instance follows the control that connected last.
            instance = this;
            // Disabled for the whole connect; re-enabled below only if a connection is found.
            this.IsEnabled = false;
            // Restores the two trigger source combo boxes from the saved node text, converted to
            // an index with Convert.ToInt32.
            com_sort.SelectedIndex = Convert.ToInt32(readNodeValue(xmlpath, "示波器界面//触发源主", read));
            com_Single.SelectedIndex = Convert.ToInt32(readNodeValue(xmlpath, "示波器界面//触发源辅", read));
            // Without a current connection the method returns here: the page stays disabled, no
            // upload runs, and no timer or refresh loop starts.
            int currIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(currIndex);
            if (commHandler == null)
		        return;
            // InitParameterSelection runs on the first connect only, since this method never sets
            // the flag back to false.
            if (!m_IsConnected)
	        {
	            m_IsConnected = true;
                InitParameterSelection();
	        }


            //通过读取存储参数获取示波器参数
            TriggerUploadData();
	        m_IsConnected = true;
            // Dispatcher.Invoke runs the container's Connect on its UI thread and waits for it, so
            // that Connect finishes before UploadData starts.
            this.ChartListContainer.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                ChartListContainer.Connect();
            });

            UploadData();
            // The button and status setup runs only while the IsConnected property is false. That
            // property is separate from m_IsConnected, and it is set true here.
            if (!IsConnected)
			{
				SetButtonsIsReady(true);
				SetStatusVisibility(Visibility.Hidden);
				IsConnected = true;
			}
            this.IsEnabled = true;

            // Each raised flag below schedules its own set of one-shot timers (AutoReset false),
            // all counted from this moment and run on thread-pool threads; here the handlers fire
            // at 3 s, 8 s and 14 s. The blocks are independent, so when several flags are true all
            // their handlers run, with WaitCommand_1003 running once per block.
            if (LanleRia.Parameter.OscilloscopeStatus[0])
            {
                // QualityTesting waits for this capture to be armed (PCBAFZero[6]) from now on.
                LanleRia.Parameter.PCBAFZero[6] = false;
                // encoderMode only chooses which 3 s handler runs first; the 8 s and 14 s handlers
                // are the same either way.
                if (LanleRia.Parameter.encoderMode == false)
                {
                    Timer timer1 = new Timer();
                    timer1.Interval = 3000;
                    timer1.Elapsed += new ElapsedEventHandler(WaitCommand_10040);
                    timer1.AutoReset = false;
                    timer1.Enabled = true;
                    timer1.Start();
                }
                else
                {
                    Timer timer1 = new Timer();
                    timer1.Interval = 3000;
                    timer1.Elapsed += new ElapsedEventHandler(WaitCommand_10040_2);
                    timer1.AutoReset = false;
                    timer1.Enabled = true;
                    timer1.Start();
                }
                Timer timer2 = new Timer();
                timer2.Interval = 8000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_30022);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 14000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
            }

            // Either flag runs the same three handlers, at 3 s, 8 s and 14 s.
            if (LanleRia.Parameter.OscilloscopeStatus[1] || LanleRia.Parameter.OscilloscopeStatus[2])
            {
                Timer timer1 = new Timer();
                timer1.Interval = 3000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_1004);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 8000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_1001);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 14000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
            }

            // The longest spread: handlers at 3 s, 10 s and 30 s.
            if (LanleRia.Parameter.OscilloscopeStatus[3] || LanleRia.Parameter.OscilloscopeStatus[4])
            {
                Timer timer1 = new Timer();
                timer1.Interval = 3000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_80000);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 10000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_3002);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 30000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
            }

            // Delays of 3 s, 9 s and 12 s.
            if (LanleRia.Parameter.MoveStatus[0])
            {
                Timer timer1 = new Timer();
                timer1.Interval = 3000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_1007);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 9000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_1001);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 12000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
            }

            // Delays of 3 s, 5 s and 14 s.
            if (LanleRia.Parameter.autoOsciStatus)
            {
                Timer timer1 = new Timer();
                timer1.Interval = 3000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_1006);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 5000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_3003);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 14000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
            }

            // The tightest three-step set here: 3 s, 5 s and 7 s.
            if (LanleRia.Parameter.OscilloscopeStatus[5])
            {
                Timer timer1 = new Timer();
                timer1.Interval = 3000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_10041);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 5000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_5000);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 7000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
            }
            // Same handlers as flags 1 and 2 above, but at 3 s, 10 s and 12 s.
            if (LanleRia.Parameter.MoveStatus[1])
            {
                Timer timer1 = new Timer();
                timer1.Interval = 3000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_1004);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 10000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_1001);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 12000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
            }
            // Same three handlers, at 2 s, 4 s and 6 s.
            if (LanleRia.Parameter.MoveStatus[2])
            {
                Timer timer1 = new Timer();
                timer1.Interval = 2000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_1004);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 4000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_1001);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 6000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
            }
            // Three steps at 3 s, 5 s and 14 s, then WaitCommand_100000 at 25 s, or at 141 s when
            // setMode is true.
            if (LanleRia.Parameter.autoSetFun[0])
            {
                Timer timer1 = new Timer();
                timer1.Interval = 3000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_10042);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 5000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_3003);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 14000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();

                if (LanleRia.Parameter.setMode == false)
                {
                    Timer timer4 = new Timer();
                    timer4.Interval = 25000;
                    timer4.Elapsed += new ElapsedEventHandler(WaitCommand_100000);
                    timer4.AutoReset = false;
                    timer4.Enabled = true;
                    timer4.Start();
                }
                else
                {
                    Timer timer4 = new Timer();
                    timer4.Interval = 141000;
                    timer4.Elapsed += new ElapsedEventHandler(WaitCommand_100000);
                    timer4.AutoReset = false;
                    timer4.Enabled = true;
                    timer4.Start();
                }
            }
            // Five steps: 3 s, 5 s, 6 s and 14 s, then WaitCommand_100000 at 20 s.
            if (LanleRia.Parameter.autoSetFun[3])
            {
                Timer timer1 = new Timer();
                timer1.Interval = 3000;
                timer1.Elapsed += new ElapsedEventHandler(WaitCommand_10043);
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
                Timer timer2 = new Timer();
                timer2.Interval = 5000;
                timer2.Elapsed += new ElapsedEventHandler(WaitCommand_3003);
                timer2.AutoReset = false;
                timer2.Enabled = true;
                timer2.Start();
                Timer timer3 = new Timer();
                timer3.Interval = 6000;
                timer3.Elapsed += new ElapsedEventHandler(WaitCommand_30030);
                timer3.AutoReset = false;
                timer3.Enabled = true;
                timer3.Start();
                Timer timer4 = new Timer();
                timer4.Interval = 14000;
                timer4.Elapsed += new ElapsedEventHandler(WaitCommand_1003);
                timer4.AutoReset = false;
                timer4.Enabled = true;
                timer4.Start();
                Timer timer5 = new Timer();
                timer5.Interval = 20000;
                timer5.Elapsed += new ElapsedEventHandler(WaitCommand_100000);
                timer5.AutoReset = false;
                timer5.Enabled = true;
                timer5.Start();
            }
            // A background thread, so it does not keep the process alive. Once a second it runs
            // UpdateArrayIndex on the UI thread through Dispatcher.Invoke, which blocks until that
            // call is done. It stops when tdStatus is false, and each Connect that gets past the
            // connection check starts another one.
            new Thread(new ThreadStart(() =>
            {
                while (tdStatus)
                {
                    this.Dispatcher.Invoke(new Action(UpdateArrayIndex), new object[] { });
                    Thread.Sleep(1000);
                }
            }
            )){
                IsBackground=true
            }.Start();
        }

        #endregion //Method

        #region UI handlers

        private void TBOX_ArrayValue_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        #endregion //UI handlers
    }
}
