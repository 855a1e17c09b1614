/*
 * Holds shared program state in one class. A lazily created instance carries the active connection
 * settings, status images, timers and flags, while most fields are static and so are shared by all
 * code whether or not that instance exists. The list of FenreRelConnectionData, the string list
 * and the string-keyed dictionary sit beside m_ConnectionData, but nothing here fills them or
 * links them. clearParam resets a fixed group of static module, motor, torque, joint and brake
 * strings and replaces the brake test list. CommunicationMode names the two CAN modes that
 * FenreRelConnectionData stores and writes out.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Timers;
using System.IO;
using System.Windows;

namespace LanleRia
{
    public class Parameter
    {
        #region Singleton
        /// <summary>
        /// Stays null until Instance is first read; nothing in this class sets it back to null, so
        /// the same object serves the rest of the run.
        /// </summary>
        private static Parameter m_Instance;
        /// <summary>
        /// 获取单实例
        /// </summary>
        public static Parameter Instance
        {
            get
            {
                // Creating the object here also runs every instance field initializer: the default
                // connection, the four BitmapImage loads and the four timers. The class declares
                // no constructor, so C# gives it a public parameterless one. Other code can
                // therefore still build separate objects, which get their own instance fields but
                // share every static field with this one.
                if (m_Instance == null)
                {
                    m_Instance = new Parameter();
                }
                return m_Instance;
            }
        }
        #endregion Singleton        
        protected int _deviceID;
        /// <summary>
        /// A plain wrapper over _deviceID with no range check. Because the backing field is
        /// protected, a derived class can change it without going through this setter.
        /// </summary>
        public int m_DeviceID
        {
            get { return _deviceID; }
            set
            {
                _deviceID = value;
            }
        }
        /// <summary>
        /// With no initializer this starts as CanOpen, the enum's zero value, which differs from
        /// the Can mode that FenreRelConnectionData's constructor picks.
        /// </summary>
        public CommunicationMode m_CommunicationMode;
        public bool m_InitSuccese = false;
        public bool m_oldversion = false;
        /// <summary>
        /// These three auto-properties start null, unlike the many static strings below that are
        /// initialized to "".
        /// </summary>
        public string m_CommunicationName { get; set; }
        public string m_ComunicationInfo { get; set; }
        public string m_ComunicationInfoShow { get; set; }
        /// <summary>
        /// The list, string list and dictionary here start empty, and nothing in this class adds to
        /// them or keeps them in step. Adding a key that is already in the dictionary with Add
        /// throws ArgumentException, while the indexer replaces the entry.
        /// </summary>
        public List<FenreRelConnectionData> m_listFenreRelConnectionData = new List<FenreRelConnectionData>();
        public List<string> m_listComunicationInfoShow = new List<string>();
        public Dictionary<string, FenreRelConnectionData> m_DiscComunicationInfoShowConnectionData = new Dictionary<string, FenreRelConnectionData>();
        /// <summary>
        /// Built with counter 0, so its name starts as "New Connection 0" and it carries the
        /// FenreRelConnectionData constructor defaults.
        /// </summary>
        public FenreRelConnectionData m_ConnectionData = new FenreRelConnectionData(0);
        /// <summary>
        /// m_Connectindex starts false and m_Connectopen true. The m_bConnected and m_bDisConnected
        /// flags below both start false, and nothing here keeps them opposite.
        /// </summary>
        public bool m_Connectindex;
        public bool m_Connectopen = true;
        /// <summary>
        /// These relative pack URIs resolve against the application's base location. The images
        /// must ship under CyleZoDriver\Images\Version_P, or BitmapImage fails when
        /// Parameter is first built.
        /// </summary>
        public ImageSource m_ImageSourceLightOn = new BitmapImage(new Uri("CyleZoDriver\\Images\\Version_P\\Light_up.jpg", UriKind.Relative));
        public ImageSource m_ImageSourceLightOff = new BitmapImage(new Uri("CyleZoDriver\\Images\\Version_P\\Put_out.jpg", UriKind.Relative));
        public ImageSource m_ImageSwitchOn = new BitmapImage(new Uri("CyleZoDriver\\Images\\Version_P\\Check.png", UriKind.Relative));
        public ImageSource m_ImageSwitchOff = new BitmapImage(new Uri("CyleZoDriver\\Images\\Version_P\\No_Check.png", UriKind.Relative));
        public bool m_bConnected = false;
        /// <summary>
        /// Every timer in this class keeps the System.Timers.Timer defaults: a 100 ms interval, and
        /// not running until Start is called or Enabled is set. Its Elapsed event fires on a
        /// thread-pool thread, so a handler that changes WPF elements has to go through the
        /// Dispatcher.
        /// </summary>
        public System.Timers.Timer m_ConnectTimer = new System.Timers.Timer();
        public bool m_bDisConnected = false;
        public bool m_bCommunicatTextFlag = false;
        public int m_DataRecordingStatus = -1;
        public int m_DeviceReceiveID; //contains the actual device number the drive has after or before we assign a new device id
        public bool m_bTimeOutFlag = false;
        public System.Timers.Timer m_TimeOutTimer = new System.Timers.Timer();
        public System.Timers.Timer m_Timer = new System.Timers.Timer();
        public System.Timers.Timer m_Timer2 = new System.Timers.Timer();
        public int m_OscilloscopeData { get; set; }
        /// <summary>
        /// Static fields, unlike the instance ones above, are set up once when the type is first
        /// used. Fixed-size arrays such as this one start with every element 0 or false, and their
        /// length (4 here) fixes the valid indexes at 0 to 3; any other index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static int[] m_Devcal = new int[4];
        public static int[] filteredDataVPP = new int[4];
        /// <summary>
        /// These lists last for the whole run. Neither clearParam nor anything else in this class
        /// empties them, so any reset belongs to the code that fills them.
        /// </summary>
        public static List<int> m_RecordingValue = new List<int>();
        public static List<int> m_Recording = new List<int>();
        public static List<int> m_Recording2 = new List<int>();
        public static List<int> m_Recording3 = new List<int>();
        public static List<int> m_Recording4 = new List<int>();
        public static List<int> m_Recording5 = new List<int>();
        /// <summary>
        /// The x lists hold doubles and the y lists hold ints as separate objects. Nothing here
        /// keeps an x list and the y list with the same number at equal counts.
        /// </summary>
        public static List<double> m_xAxisDataList1 = new List<double>();
        public static List<double> m_xAxisDataList2 = new List<double>();
        public static List<double> m_xAxisDataList3 = new List<double>();
        public static List<double> m_xAxisDataList4 = new List<double>();
        public static List<int> m_yAxisDataList1 = new List<int>();
        public static List<int> m_yAxisDataList2 = new List<int>();
        public static List<int> m_yAxisDataList3 = new List<int>();
        public static List<int> m_yAxisDataList4 = new List<int>();
        /// <summary>
        /// One of the few list fields held per instance, so it belongs to the object Instance
        /// returns and not to the type.
        /// </summary>
        public List<string> m_listStrParameter = new List<string>();
        public static List<string> HardwareInfo = new List<string>();
        public static List<int> Fixpage_curr = new List<int>();
        public static List<int> Speed = new List<int>();
        public static bool Fixpage_speed = false;
        public static bool[] Fixtext_DeformMotor = new bool[2];
        public static bool stepsonlhq = false;
        public static bool newflag3 = false;
        /// <summary>
        /// Maps int keys to int values. Add with an existing key throws, so code that may repeat a
        /// key has to use the indexer or check first.
        /// </summary>
        public static Dictionary<int, int> CANIDs = new Dictionary<int, int>();
        public static bool multichannel = false;
        public static List<int> OsciName = new List<int>();
        public static int Anum = 0;
        public static bool IsResUpload = false;
        public static bool ParametersDownloadEnded = false;
        public static bool[] Expand = new bool[3];
        public static int ApiPageIsOpen = 0;
        public static bool Spc = false;
        public static bool Open_Options = false;
        public static int IsModule = 0;
        public static int DeviceNum = 0;
        public static List<int> CanItem = new List<int>();
        public static bool OpenPage = true;
        public static bool GetDevInfo = false;
        public static string Hardware_Parameters = "";
        public static bool Oscipage = false;
        public static bool IsEnableToSave = true;
        public static string SampTime = "";
        public static string TorqueTestStep = "";
        public static List<string> m_ParaList = new List<string>();
        public static bool Para823 = false;
        public static bool NewParameter = false;
        public static bool NewParameter2 = false;
        public static int GearStat = 0;
        public static int JointStat = 0;
        public static bool StartToGather = false;
        public static int[] ViewNum = new int[4];
        public static string eCoderPath = "";
        public static string Testitem = "";
        public static bool[] Paramt = new bool[2];
        public static bool IsServiceTest = false;
        public static string Errinfo = "";
        public static bool flag = false;
        public static string PCBAName = "";
        public static bool[] PCBAFZero = new bool[7];
        public static bool GetPic = false;
        public static bool[] Osci_data = new bool[4];
        public static bool Fixtest = false;
        public static bool DefCheck = false;
        public static bool Loadpage_Testing = false;
        public static bool noloadTesting = false;
        public static bool JitTesting = false;
        public static bool fix_test = false;
        public static bool fix_data = false;
        public static bool Static_flag = false;
        public static bool Static_Test = false;
        public static string MotorType = "";
        public static bool SavePic = false;
        public static bool LoadPic = false;
        public static bool TorqueTest = false;
        public static bool brake = false;
        public static bool GetError = false;
        public static bool ShowValue = false;
        public static bool Special = false;
        public static bool TorquePic = false;
        public static int Sampling_time = 0;
        public static int Control_mode = 0;
        public static string yq = "";
        public static bool QTest = false;
        public static bool LoadTest = false;
        public static bool Self_Fix = false;
        public static bool check_Cum = false;       
        public static int Firmware = 0;      
        public static int Inder = 2;
        public static int Enable_status = 0;
        public static string language = "";
        public static bool ForceZero = false;     
        public static string Versions = "";
        public static bool backsave = false;
        public static string open = "";
        public static bool ok1 = false;
        public static bool ok2 = false;
        public static bool ok3 = false;       
        public static string HardVision = "";
        public static string fwide = "";
        public static int m_RecordingLenth = 0;
        public static bool m_RecordingStatus = false;
        public static int m_RecordingStandard = 0;
        public static int m_MoveDirection = 0; 
        public static int m_RecordingPosStandard = 0;
        public static int m_RecordingDeformmotor = 0;
        public static bool m_RecordingMode = false;
        public static bool m_LoadingTestType = false;
        /// <summary>
        /// Unlike most string fields here, this one starts as "on" and not empty.
        /// </summary>
        public static string Check_Load_Testing_Threading = "on";
        public static List<double> xAxisData = new List<double>();
        public static List<double> yAxisData = new List<double>();
        public static List<string> dataConversion = new List<string>();
        public static List<double> xAxisDataOrignal = new List<double>();
        public static List<double> yAxisDataOrignal = new List<double>();
        public static List<double> xAxisDataNew = new List<double>();
        public static List<double> yAxisDataNew = new List<double>();
        public static List<double> xAxisDataNew2 = new List<double>();
        public static List<double> yAxisDataNew2 = new List<double>();
        public static List<double> xAxisDataNew3 = new List<double>();
        public static List<double> yAxisDataNew3 = new List<double>();
        public static List<double> xAxisDataNew4 = new List<double>();
        public static List<double> yAxisDataNew4 = new List<double>();
        public static List<double> xAxisDataNew5 = new List<double>();
        public static List<double> yAxisDataNew5 = new List<double>();
        public static int[] m_countNumber = new int[2];
        public static List<string> imagesPath = new List<string>();
        public static bool showStyle = false;
        public static bool Shield = true;
        public static bool errStatus = false;
        public static bool enableStatus = false;
        public static bool grabStaus = false;
        public static bool autoOsciStatus = false;
        /// <summary>
        /// The bool arrays in this group differ in length (10, 7, 7, 8 and 24), so an index that is
        /// valid for one may throw on another.
        /// </summary>
        public static bool[] autoOsciSet = new bool[10];
        public static bool[] LoadTestingStatus = new bool[7];
        public static bool loadTestingStop = false;
        public static bool buttonhiddent = true;
        public static bool[] OscilloscopeStatus = new bool[7];
        public static bool[] MoveStatus = new bool[8];
        public static bool[] autoTestingStatus = new bool[24];
        public static string autoTestingSetp = "";
        public static bool MapTableStatus = false;
        public static bool[] osiAutoStatus = new bool[6];
        public static bool backsave_OK = false;
        public static int operationSetp = 0;
        public static string picName = "";
        public static string windowStatus = "";
        /// <summary>
        /// Built once at type load by joining the application base directory with a relative path,
        /// so it points inside the program's own folder whatever the working directory is. Only the
        /// path is made here; the file is neither read nor created.
        /// </summary>
        public static string autoTestingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\OperationRecord\\autoTestingStatus.ini");
        public static bool dd = false;
        public static string MotorOn = "";       
        /// <summary>
        /// m_ConnectString is static, while the three bools after it are instance fields. m_IsSave
        /// has no initializer and so starts false like the others.
        /// </summary>
        public static string m_ConnectString = "";
        public bool m_IsStatusRun = false;
        public bool m_IsStatusRunLock = false;
        public bool m_IsSave;
        public static bool[] recStat = new bool[9];
        public static string m_RecStatString = "";
        public static string m_Position = "";
        public static bool osciReload = false;
        public static bool running = false;
        public static List<string> osciParameter = new List<string>();
        public static bool zeroLock = false;
        public static bool zeroLock2 = false;     
        public static List<string> configCommandsList1 = new List<string>();
        public static List<string> configCommandsList2 = new List<string>();
        public static List<string> configCommandsList3 = new List<string>();
        public static List<string> configCommandsList4 = new List<string>();
        public static List<string> difCommandsList = new List<string>();
        public static int compareProgress = 0;
        /// <summary>
        /// cMax, cMin and cPeak hold four ints and cAvg four doubles, while each cSection array
        /// holds two ints; all start at zero.
        /// </summary>
        public static int[] cMax = new int[4];
        public static int[] cMin = new int[4];
        public static int[] cPeak = new int[4];
        public static int[] cSection = new int[2];
        public static int[] cSection2 = new int[2];
        public static int[] cSection3 = new int[2];
        public static int[] cSection4 = new int[2];
        public static double[] cAvg = new double[4];
        public static string axisNum = "";
        public static string modVersion = "";
        public static string txtGuide = "";
        public static List<string> parameterList = new List<string>();
        public static bool isOk = false;       
        public static string m_Mode = "";
        public static string m_Geration = "";
        public static string m_Encoder = "";
        public static bool[] m_Status = new bool[10];
        public static int moveNum = 0;
        public static List<string> moveList = new List<string>();
        public static int setMoveNum = 0;
        public static bool[] m_windowStatus = new bool[5];
        public static bool markOperation = false;
        public static bool autoMode = false;       
        public static bool osciInput = false;
        public static bool[] OsciStatusF = new bool[7];
        /// <summary>
        /// Created with four empty strings and not as new string[4], so each element starts as ""
        /// and not null.
        /// </summary>
        public static string[] pNameDes = new string[] { "", "", "", "" };
        public static int[] choiceIndex = new int[6];
        public static string triggerValue = "";
        public static int curveNum = 0;
        public static int pNameNum = 0;
        public static string Dirpath = "";
        public static double osciTimes = 0;
        public static List<double> osciList1 = new List<double>();
        public static List<double> xAxisListMutiY = new List<double>();
        public static List<double> chartDataMutiY = new List<double>();
        public static List<double> yAxisList1MutiY = new List<double>();
        public static List<double> yAxisList2MutiY = new List<double>();
        public static List<double> yAxisList3MutiY = new List<double>();
        public static List<double> yAxisList4MutiY = new List<double>();
        public static int YAxisNum = 0;
        public static bool unfreeze = false;
        public static bool unfreeze2 = false;
        public static bool unfreeze3 = false;
        public static bool resetStatus = false;
        public static bool resetStatus2 = false;
        public static bool comboboxStyle = false;
        public static string adjustNum = "";
        public static List<double> AVGList = new List<double>();
        public static string tflag = "";
        public static bool[] lockS = new bool[2];
        public static int cNum = 0;
        public static bool MorV = false;
        public static string errName = "";
        public static bool sfMode = false;
        public static bool sfStatus = false;
        public static bool sfStatus2 = false;
        public static bool sfStatus3 = false;
        public static List<string> itemList = new List<string>();
        public static List<double> yAxisListSpecial = new List<double>();
        public static List<double> yAxisListOriginal = new List<double>();
        public static bool autoSetOK = false;
        public static Dictionary<string, int> m_arrayData = new Dictionary<string, int>();
        public static string m_arrayName = "";
        public static int m_arraySize = 0;
        public static string HardVersion = "";
        /// <summary>
        /// Likewise starts with two empty strings, not nulls.
        /// </summary>
        public static string[] versionArray = new string[] { "", "" };
        public static bool osciOK = false;
        public static string TargetPos = "";
        /// <summary>
        /// Same pattern as autoTestingPath: a fixed file path under the base directory, computed
        /// once and not touched on disk here.
        /// </summary>
        public static string posPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\OperationRecord\\targetPos.ini");
        public static List<double> xAxisDataTest = new List<double>();
        public static List<double> yAxisDataTest = new List<double>();
        public static bool trigerTest = false;
        public static bool isArrayParameter = false;
        public static bool[] encoderAdjust = new bool[3];
        public static string setpMark = "";
        public static string setpTips = "";
        public static int APPLY = 0;
        public static bool windowCloseStatus = false;
        public static int gLockNum = 0;
        public static bool startRecord = false;
        public static bool difType = false;
        /// <summary>
        /// Two separate string-to-string dictionaries; neither is filled in this class, and xmlPath
        /// below starts empty.
        /// </summary>
        public static Dictionary<string, string> xmlDic = new Dictionary<string, string>();
        public static Dictionary<string, string> xmlDic2 = new Dictionary<string, string>();
        public static string xmlPath = "";
        public static string motorStatus = "";
        public static bool OsciTriger = false;
        public static bool nextFunTriger = false;
        public static int funNumLock = 0;
        public static bool[] forceOrder = new bool[6];
        public static bool[] autoSetFun = new bool[4];
        public static int asp3Speed = 0;
        public static int asp3Setp = 0;
        /// <summary>
        /// Sixteen ints, all zero at start, with valid indexes 0 to 15.
        /// </summary>
        public static int[] asp3Array = new int[16];
        public static bool asp3Rec = false;
        public static bool asp3Mode = false;
        public static bool osciOrder = false;
        public static bool readOK = false;
        public static bool isOnline = false;
        public static List<string> drPageList = new List<string>();
        public static bool[] MutiOsciOrder = new bool[4];
        public static bool LockOpenAgain = false;
        public static bool[] tdStatus = new bool[8];
        public static bool sPicStatus = false;
        public static int osciChannel = 0;
        public static bool lockButton = false;
        public static bool reset_parameter = false;
        public static bool dfPageClose = false;
        public static List<string> specialParameter = new List<string>();
        public static bool chartClear = false;
        public static List<string> errorBitList1 = new List<string>();
        public static List<string> errorBitList2 = new List<string>();
        public static List<string> errorBitList3 = new List<string>();
        public static List<string> errorBitList4 = new List<string>();
        public static List<string> errorBitList5 = new List<string>();
        public static List<string> errorBitList6 = new List<string>();
        public static List<string> errorBitList7 = new List<string>();
        public static bool multiOsciOrder = false;
        public static bool encoderMode = false;
        public static bool sepcialTag = false;
        public static List<int> realYAxisData1 = new List<int>();
        public static List<string> AtestList = new List<string>();
        public static int testLnumber = 0;
        public static bool setMode = false;
        public static int inPort = 0;
        public static string motionStat = "";
        public static bool compareMode = false;
        public static bool isError = false;
        public static int volSpecial = 0;
        public static bool showStat = false;
        public static string errCodeG = "";
        public static string voltageG = "";
        public static string currentG = "";
        public static bool modeAdjust2 = false;
        /// <summary>
        /// The pcba, First, Load and Pro fields mix string, int and float types and all start empty
        /// or zero; clearParam does not reset them.
        /// </summary>
        public static string pcba_1 = "";
        public static int pcba_2 = 0;
        public static float pcba_3 = 0;
        public static string First_1 = "";
        public static float First_2 = 0;
        public static int First_3 = 0;
        public static float First_4 = 0;
        public static float First_5 = 0;
        public static float First_6 = 0;
        public static float First_7 = 0;
        public static int First_8 = 0;
        public static float First_9 = 0;
        public static float First_10 = 0;
        public static int First_11 = 0;
        public static float First_12 = 0;
        public static float First_13 = 0;
        public static int First_14 = 0;
        public static float First_15 = 0;
        public static int First_16 = 0;
        public static float First_17 = 0;
        public static int First_18 = 0;
        public static int First_19 = 0;
        public static int First_20 = 0;
        public static int First_21 = 0;
        public static string Load_1 = "";
        public static float Load_2 = 0;
        public static float Load_3 = 0;
        public static float Load_4 = 0;
        public static float Load_5 = 0;
        public static int Load_6 = 0;
        public static int Load_7 = 0;
        public static int Load_8 = 0;
        public static int Load_9 = 0;
        public static string Pro_1 = "";
        public static float Pro_2 = 0;
        public static int Pro_3 = 0;
        public static bool VibrateTest = false;
        public static bool isTHC = false;
        public static string CompeleteVersion = "";
        public static string eRobSNo = "";

        public static string TempEncoderType = "";
        public static string TempLoadSingle = "";
        public static string TempLoadMore = "";

        public static List<string> jiontModleList = new List<string>();
        public static string moduleSerialNumber = "";
        public static string moduleModel = "";
        public static string moduleVersion = "";
        public static string manufactureDate = "";
        public static string gearboxType = "";
        public static string installType = "";
        public static string encoderType = "";
        public static string gearRatio = "";

        public static string motorShellVersion = "";
        public static string motorShellVersionString = "";
        public static string motorType = "";
        public static string motorTypeString = "";

        public static string carryTorque = "";
        public static string carryTorqueString = "";
        public static string jiontModle3Number = "";
        public static string jiontModle = "";
        public static string jiontModleString = "";
        public static string carryBrake = "";
        public static string carryBrakeString = "";
        /// <summary>
        /// Unlike the fields around it, brakeType starts as "MCXX.XX.XX" and not empty, and
        /// clearParam restores that same text.
        /// </summary>
        public static string brakeType = "MCXX.XX.XX";
        /// <summary>
        /// ProductNumber and the strings from messageToServo to StatReg have no initializer, so
        /// they stay null until assigned, unlike the "" fields above. String concatenation treats
        /// null as empty, but calling a method such as Trim on them throws NullReferenceException.
        /// </summary>
        public static string ProductNumber ;
        public static int errCodeNumber = 0;
        public static string messageToServo;
        public static string parameterName;
        public static string canId;
        public static string pNameTest;
        public static string pValueTest;
        public static string delayTime;
        public static string softwareVersion;
        public static string serialNumber;
        public static string ModbusDisTime;
        public static string StatReg;

        /// <summary>
        /// Each inner list is its own object. clearParam swaps in a fresh outer list and does not
        /// clear this one in place.
        /// </summary>
        public static List<List<int>> brakeTestParamList = new List<List<int>>();

        /// <summary>
        /// The Lim, DIn and DOut strings all start empty and are outside clearParam's reset.
        /// </summary>
        public static string LimMode ="";
        public static string LimRev ="";
        public static string LimFwd ="";
        public static string DIn1 = "";
        public static string DIn2 = "";
        public static string DIn3 = "";
        public static string DIn4 = "";
        public static string DIn5 = "";
        public static string DIn6 = "";

        public static string DOut1 = "";
        public static string DOut2 = "";
        public static string DOut3 = "";
        public static string DOut4 = "";
        public static string DOut5 = "";
        public static string DOut6 = "";


        public static string ModelKey = "";

        /// <summary>
        /// Another path fixed at type load under the base directory; only the path string is built
        /// here.
        /// </summary>
        public static string DbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\0.db");

        /// <summary>
        /// An instance method that touches only static fields, so calling it through any object
        /// resets values that every other part of the program reads. It clears the module, gearbox,
        /// motor, torque, joint and brake strings. jiontModleList, ProductNumber, the Lim, DIn and
        /// DOut strings and every other static keep their values.
        /// </summary>
        public void clearParam()
        {
            moduleSerialNumber = "";
            moduleModel = "";
            moduleVersion = "";
            manufactureDate = "";
            gearboxType = "";
            installType = "";
            encoderType = "";
            gearRatio = "";

            motorShellVersion = "";
            motorShellVersionString = "";
            motorType = "";
            motorTypeString = "";

            carryTorque = "";
            carryTorqueString = "";
            jiontModle3Number = "";
            jiontModle = "";
            jiontModleString = "";
            carryBrake = "";
            carryBrakeString = "";
            brakeType = "MCXX.XX.XX";
            // Assigns a new list instead of calling Clear, so code that kept a reference to the
            // old list still sees its old contents and no longer shares this field.
            brakeTestParamList = new List<List<int>>();

        }

        /// <summary>
        /// CanOpen is 0 and Can is 1. FenreRelConnectionData writes these names into its
        /// description text and reads them back with case-sensitive Contains tests, so renaming a
        /// member changes both the saved text and which mode a stored line parses to.
        /// </summary>
        public enum CommunicationMode
        {
            CanOpen,
            Can
        }
    }
}
