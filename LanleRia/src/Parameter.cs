/*
 * Keeps program-wide state in one class. One lazily created shared instance carries connection
 * data, flags, timers and images, while a long run of public static fields carries lists, arrays,
 * strings, flags and counters. All members are public and none is guarded by a lock, so any thread
 * or class can read and write them directly. Static fields are initialized once when the type is
 * first used and are shared by every instance, whereas instance fields exist separately in each
 * Parameter object.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Timers;

namespace LanleRia
{
    /// <summary>
    /// Instance members such as the timers and images are reached through an object, normally
    /// Instance, while static members are reached through the class name and do not depend on any
    /// object.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Holds the shared object and stays null until Instance is first read.
        /// </summary>
        private static Parameter m_Instance;

        public static Parameter Instance
        {
            get
            {
                // Creates the object on the first read and returns that same object afterwards;
                // nothing here resets it, so it lives for the rest of the process.
                if (m_Instance == null)
                    m_Instance = new Parameter();
                return m_Instance;
            }
        }

        /// <summary>
        /// Backing field for m_DeviceID; because it is protected, a derived class can change it
        /// without going through the property.
        /// </summary>
        protected int _deviceID;

        /// <summary>
        /// A plain get and set with no range check, so any int is accepted, including negatives.
        /// </summary>
        public int m_DeviceID
        {
            get { return this._deviceID; }
            set { this._deviceID = value; }
        }

        /// <summary>
        /// Created eagerly with argument 0, so it is not null on a new instance; the list below
        /// starts empty and is unrelated to it.
        /// </summary>
        public FenreRelConnectionData m_ConnectionData = new FenreRelConnectionData(0);
        public List<FenreRelConnectionData> m_listFenreRelConnectionData = new List<FenreRelConnectionData>();

        public string m_CommunicationName { get; set; }
        public string m_ComunicationInfo { get; set; }
        public string m_ComunicationInfoShow { get; set; }
        public List<string> m_listComunicationInfoShow = new List<string>();

        /// <summary>
        /// Add with a key that is already present throws ArgumentException, whereas assigning
        /// through the indexer replaces the old entry.
        /// </summary>
        public Dictionary<string, FenreRelConnectionData> m_DiscComunicationInfoShowConnectionData = new Dictionary<string, FenreRelConnectionData>();

        /// <summary>
        /// An enum field defaults to its first member, so a new instance starts in CanOpen (0); Can
        /// is 1.
        /// </summary>
        public Parameter.CommunicationMode m_CommunicationMode;
        public enum CommunicationMode { CanOpen, Can }
        /// <summary>
        /// These three flags start false, as any bool field without an initializer does.
        /// </summary>
        public bool m_InitSuccese;
        public bool m_oldversion;
        public bool m_bConnected;

        /// <summary>
        /// The two connect flags start opposite: m_Connectindex is false and m_Connectopen is true.
        /// </summary>
        public bool m_Connectindex = false;
        public bool m_Connectopen = true;

        /// <summary>
        /// The four images are built in each Parameter constructor from relative paths with
        /// backslash separators, so every instance holds its own copies.
        /// </summary>
        public ImageSource m_ImageSourceLightOn = new BitmapImage(new Uri(@"CyleZoDriver\Images\Version_P\Light_up.jpg", UriKind.Relative));
        public ImageSource m_ImageSourceLightOff = new BitmapImage(new Uri(@"CyleZoDriver\Images\Version_P\Put_out.jpg", UriKind.Relative));
        public ImageSource m_ImageSwitchOn = new BitmapImage(new Uri(@"CyleZoDriver\Images\Version_P\Check.png", UriKind.Relative));
        public ImageSource m_ImageSwitchOff = new BitmapImage(new Uri(@"CyleZoDriver\Images\Version_P\No_Check.png", UriKind.Relative));

        /// <summary>
        /// Created with the System.Timers defaults: disabled, a 100 ms interval and AutoReset true.
        /// No interval or Elapsed handler is set here, so the timer does nothing until configured
        /// and started. When it is set up and started without a SynchronizingObject, Elapsed is
        /// raised on a thread-pool thread.
        /// </summary>
        public System.Timers.Timer m_ConnectTimer = new System.Timers.Timer();
        /// <summary>
        /// Starts at -1 instead of the int default of 0, so a test for 0 or above is false on a new
        /// instance.
        /// </summary>
        public int m_DataRecordingStatus = -1;

        public bool m_bDisConnected = false;

        public bool m_bCommunicatTextFlag = false;

        public bool m_StatusFlag = false;

        /// <summary>
        /// Starts at 1 instead of 0.
        /// </summary>
        public int m_DeviceReceiveID = 1;

        /// <summary>
        /// Same defaults as m_ConnectTimer: disabled, with a 100 ms interval, until changed.
        /// </summary>
        public System.Timers.Timer m_TimeOutTimer = new System.Timers.Timer();
        
        public bool m_bTimeOutFlag = false;

        public bool m_IsStatusRun = false;

        public bool m_IsStatusRunLock = false;

        /// <summary>
        /// Two more default-constructed timers owned by each instance; nothing in this class
        /// starts, stops or disposes them.
        /// </summary>
        public System.Timers.Timer m_Timer = new System.Timers.Timer();
        public System.Timers.Timer m_Timer2 = new System.Timers.Timer();

        /// <summary>
        /// An auto-property that starts at 0.
        /// </summary>
        public int m_OscilloscopeData { get; set; }

        public List<string> m_listStrParameter = new List<string>();

        public bool m_IsSave = false;

        public bool m_IsSaveOK = false;

        /// <summary>
        /// Static lists are created once, at type initialization, and shared by every caller.
        /// List&lt;int&gt; is not synchronized, so writes from several threads need outside
        /// coordination.
        /// </summary>
        public static List<int> m_RecordingValue = new List<int>();
        public static List<int> m_Recording = new List<int>();
        public static List<int> m_Recording2 = new List<int>();
        public static List<int> m_Recording3 = new List<int>();
        public static List<int> m_Recording4 = new List<int>();
        public static List<int> m_Recording5 = new List<int>();

        /// <summary>
        /// Four slots with indices 0 to 3; index 4 throws IndexOutOfRangeException.
        /// </summary>
        public static int[] m_Devcal = new int[4];

        /// <summary>
        /// Several declarations share this line. The x lists hold double and the y lists hold int,
        /// so a y value cannot keep a fraction.
        /// </summary>
        public static List<double> m_xAxisDataList1 = new List<double>(); public static List<double> m_xAxisDataList2 = new List<double>(); public static List<double> m_xAxisDataList3 = new List<double>(); public static List<double> m_xAxisDataList4 = new List<double>();
        public static List<int> m_yAxisDataList1 = new List<int>(); public static List<int> m_yAxisDataList2 = new List<int>();
        public static List<int> m_yAxisDataList3 = new List<int>(); public static List<int> m_yAxisDataList4 = new List<int>();

        /// <summary>
        /// The strings from here down to StatReg have no initializer and start null, unlike later
        /// strings set to "". Concatenation treats null as empty, but calling a member on them
        /// before assignment throws NullReferenceException.
        /// </summary>
        public static string ProductNumber;
        public static int errCodeNumber;
        public static string messageToServo;
        public static string parameterName;
        public static string canId;
        public static string pNameTest;
        public static string pValueTest;
        public static string infoFromDriver;
        public static string delayTime;
        public static int ConfltCode;
        public static string softwareVersion;
        public static string serialNumber;
        public static string ModbusDisTime;
        public static int test1;
        public static int testnumber;
        public static int GearDeformStandard;
        public static string StatReg;

        /// <summary>
        /// Lists in this group start empty, and the bool arrays start with every element false.
        /// </summary>
        public static List<string> HardwareInfo = new List<string>();
        public static List<int> Fixpage_curr = new List<int>();
        public static List<int> Speed = new List<int>();
        public static bool Fixpage_speed = false;
        /// <summary>
        /// Two elements, indices 0 and 1.
        /// </summary>
        public static bool[] Fixtext_DeformMotor = new bool[2];
        public static bool stepsonlhq = false;
        public static bool newflag3 = false;
        public static bool newflag4 = false;
        /// <summary>
        /// Keyed by int. Reading a missing key through the indexer throws KeyNotFoundException,
        /// while TryGetValue returns false instead.
        /// </summary>
        public static Dictionary<int, int> CANIDs = new Dictionary<int, int>();
        public static bool Node = false;
        public static bool multichannel = false;
        public static List<int> OsciName = new List<int>();
        public static int Anum = 0;
        public static bool IsResUpload = false;
        public static bool ParametersDownloadEnded = false;
        /// <summary>
        /// Three elements, all false at start.
        /// </summary>
        public static bool[] Expand = new bool[3];
        public static int ApiPageIsOpen = 0;
        public static bool Spc = false;
        public static bool Open_Options = false;
        public static int IsModule = 0;
        public static int DeviceNum = 0;
        public static List<int> CanItem = new List<int>();
        /// <summary>
        /// Starts true. The other static bools that also start true are IsEnableToSave,
        /// IsEnableToOpen, Backward, Suremessage, Read, Shield, buttonhiddent, isEqual, EtherCAT
        /// and bLoadTest.
        /// </summary>
        public static bool OpenPage = true;
        public static bool GetDevInfo = false;
        public static string Hardware_Parameters = "";
        public static int mDeviceType = 0;
        public static bool Oscipage = false;
        public static bool IsEnableToSave = true;
        /// <summary>
        /// These strings start as "" rather than null, so string members can be called on them
        /// before any assignment.
        /// </summary>
        public static string SampTime = "";
        public static string TorqueTestStep = "";
        public static List<string> m_ParaList = new List<string>();
        public static bool Para823 = false;
        public static bool NewParameter = false;
        public static bool NewParameter2 = false;

        public static int GearStat = 0;
        public static int JointStat = 0;

        public static bool StartToGather = false;
        /// <summary>
        /// Four ints, indices 0 to 3.
        /// </summary>
        public static int[] ViewNum = new int[4];
        public static string eCoderPath = "";
        public static string Testitem = "";

        /// <summary>
        /// Two flags, indices 0 and 1.
        /// </summary>
        public static bool[] Paramt = new bool[2];
        public static int MaxVel = 0;
        public static int MaxVelErr = 0;
        public static int EmrgDec = 0;
        public static bool IsServiceTest = false;
        public static bool IsEnableToOpen = true;
        public static string Errinfo = "";

        public static bool flag = false;
        public static int Recodr = 0;
        public static bool newflag = false;
        public static bool newflag2 = false;
        public static string PCBAName = "";

        /// <summary>
        /// Seven flags, indices 0 to 6; Osci_data below has four.
        /// </summary>
        public static bool[] PCBAFZero = new bool[7];
        public static bool GetPic = false;
        public static bool[] Osci_data = new bool[4];

        public static bool Fixtest = false;
        public static string hardVer = "";
        public static bool DefCheck = false;
        public static bool Loadpage_Testing = false;
        public static bool noloadTesting = false;
        public static bool JitTesting = false;
        public static bool fix_test = false;
        public static bool fix_data = false;
        public static bool Static_flag = false;
        public static bool Static_Test = false;
        public static bool Backward = true;
        public static bool LoadRecord = false;
        public static string TestStep = "";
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
        public static bool Suremessage = true;
        public static bool Change = false;
        public static int Firmware = 0;
        /// <summary>
        /// Starts at 2, not at the default 0.
        /// </summary>
        public static int Inder = 2;
        public static int Num = 0;
        public static int Enable_status = 0;
        public static string language = "";
        public static bool ForceZero = false;
        public static string Versions = "";
        public static bool Testing = false;

        public static bool Unusual_close = false;
        public static bool backsave = false;
        public static string open = "";
        public static bool ok1 = false;
        public static bool ok2 = false;
        public static bool ok3 = false;
        public static string HardVision = "";

        public static string fwide = "";

        /// <summary>
        /// m_RecordingLenth starts at 0, and Read, just below, starts true.
        /// </summary>
        public static int m_RecordingLenth = 0;
        public static bool Read = true;
        public static bool m_RecordingStatus = false;
        public static int m_RecordingTyoe = 0;
        public static int m_RecordingStandard = 0;
        public static int m_MoveDirection = 0;
        public static int m_RecordingPosStandard = 0;
        public static int m_RecordingPosDifference = 0;
        public static int m_RecordingDeformmotor = 0;
        /// <summary>
        /// Two fields share this declaration, and both start false.
        /// </summary>
        public static bool m_RecordingMode = false, m_RecordingMode2= false;
        public static bool m_LoadingTestType = false;
        public static List<int> m_defoffmotor = new List<int>();
        public static bool m_AdjustStaus = false;

        /// <summary>
        /// Holds text rather than a bool, starting as "on", so checks on it must compare strings.
        /// </summary>
        public static string Check_Load_Testing_Threading = "on";

        public static List<double> xAxisData = new List<double>();
        public static List<double> yAxisData = new List<double>();
        public static List<string> dataConversion = new List<string>();
        /// <summary>
        /// A text flag that starts as "NO".
        /// </summary>
        public static string GetMapTable = "NO";
        public static List<double> xAxisDataOrignal = new List<double>();
        public static List<double> yAxisDataOrignal = new List<double>();
        public static List<double> xAxisDataNew = new List<double>(); public static List<double> yAxisDataNew = new List<double>();
        public static List<double> xAxisDataNew2 = new List<double>(); public static List<double> yAxisDataNew2 = new List<double>();
        public static List<double> xAxisDataNew3 = new List<double>(); public static List<double> yAxisDataNew3 = new List<double>();
        public static List<double> xAxisDataNew4 = new List<double>(); public static List<double> yAxisDataNew4 = new List<double>();
        public static List<double> xAxisDataNew5 = new List<double>(); public static List<double> yAxisDataNew5 = new List<double>();
        /// <summary>
        /// Two ints, indices 0 and 1.
        /// </summary>
        public static int[] m_countNumber = new int[2];
        public static bool encoderStatus = false;

        public static List<string> configFilesPath = new List<string>();
        public static List<string> imagesPath = new List<string>();
        public static List<string> imagesPath2 = new List<string>();

        public static bool showStyle = false;

        public static int matableNum = 0;
        public static bool Shield = true;
        public static bool errStatus = false;
        public static bool enableStatus = false;
        public static bool grabStaus = false;
        public static bool statusTest = false;
        public static bool autoOsciStatus = false;
        /// <summary>
        /// Ten flags; LoadTestingStatus below has seven.
        /// </summary>
        public static bool[] autoOsciSet = new bool[10];
        public static bool[] LoadTestingStatus = new bool[7];
        public static bool loadTestingStop = false;
        /// <summary>
        /// Starts at 100.
        /// </summary>
        public static int Select_eRob_T = 100;
        public static bool buttonhiddent = true;
        /// <summary>
        /// testStatus has two flags, OscilloscopeStatus seven and MoveStatus eight.
        /// </summary>
        public static bool[] testStatus = new bool[2];
        public static bool[] OscilloscopeStatus = new bool[7];
        public static bool[] MoveStatus = new bool[8];
        /// <summary>
        /// Twenty-four flags, indices 0 to 23.
        /// </summary>
        public static bool[] autoTestingStatus = new bool[24];
        public static string autoTestingSetp = "";
        public static bool MapTableStatus = false;
        public static int eRobUser = 0;
        public static int eRobAxis = 0;
        public static int eRobModel = 0;
        public static int eRobGearation = 0;
        public static int eRobEncoder = 0;
        public static string eRobSNo = "";
        public static string picName = "";
        public static string windowStatus = "";

        /// <summary>
        /// Six flags, indices 0 to 5.
        /// </summary>
        public static bool[] osiAutoStatus = new bool[6];
        /// <summary>
        /// Computed once at type initialization by joining the application base directory with a
        /// relative path. It therefore ignores later changes to the current directory. The file is
        /// neither read nor created here.
        /// </summary>
        public static string autoTestingPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\OperationRecord\autoTestingStatus.ini");

        public static List<int> StandareValue = new List<int>();

        public static bool cc = false;
        public static bool dd = false;
        public static bool ee = false;
        public static int dcdc = 0;

        public static bool backsave_OK = false;
        public static int operationSetp = 0; public static int operationSetp2 = 0;

        public static string MotorOn = "";

        public static string m_ConnectString = "";
        /// <summary>
        /// Five "" strings, then nine explicit false values. The bool initializer gives the same
        /// values as the default, but the string one yields "" where the default would be null.
        /// </summary>
        public static string[] recDescription = new string[5] { "", "", "", "", "" };
        public static bool[] recStat = new bool[9] { false, false, false, false, false, false, false, false, false };
        public static string m_RecStatString = "";
        public static string m_Position = "";
        public static bool posTestClosed = false;

        public static int GlobelLock = 0;
        public static bool osciReload = false;
        public static bool running = false;
        public static List<string> osciParameter = new List<string>();
        public static bool zeroLock = false;
        public static bool zeroLock2 = false;
        public static int configCount = 0;
        public static List<string> configCommandsList1 = new List<string>();
        public static List<string> configCommandsList2 = new List<string>();
        public static List<string> configCommandsList3 = new List<string> ();
        public static List<string> configCommandsList4 = new List<string>();
        public static List<string> configCommandsList5 = new List<string> ();
        public static List<string> difCommandsList = new List<string>();
        public static bool startCompare = false;
        public static bool autoCompare = false;
        public static int compareProgress = 0;
        public static bool progressTips = false;
        /// <summary>
        /// cMax, cMin, cPeak and cAvg have four slots each, and each cSection array has two.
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
        public static bool isEqual = true;
        public static string txtGuide = "";
        public static List<string> parameterList = new List<string>();
        public static bool isOk = false;
        public static List<string> parameterList2 = new List<string>();
        public static List<string> Cname = new List<string>();

        /// <summary>
        /// Ten flags; m_windowStatus below has five.
        /// </summary>
        public static bool[] m_Status = new bool[10];
        public static string m_Mode = "";
        public static string m_Geration = "";
        public static string m_Encoder = "";
        public static int moveNum = 0;
        public static List<string> moveList = new List<string>();
        public static int setMoveNum = 0;
        public static bool[] m_windowStatus = new bool[5];
        public static bool markOperation = false;
        public static bool autoMode = false;
        public static bool osciInput = false;
        public static string pName = "";
        public static bool[] OsciStatusF = new bool[7];
        /// <summary>
        /// Four "" entries; choiceIndex below has six ints.
        /// </summary>
        public static string[] pNameDes = new string[4] { "", "", "", "" };
        public static int[] choiceIndex = new int[6];
        public static string triggerValue = "";
        public static int curveNum = 0;
        public static int pNameNum = 0;
        public static string Dirpath = "";    

        public static List<double> testList = new List<double>();
        public static List<double> testList2 = new List<double>();
        public static double osciTimes = 0;
        public static List<double> osciList1 = new List<double>();
        public static List<double> xAxisListMutiY = new List<double>();
        public static List<double> chartDataMutiY = new List<double>();
        public static List<double> yAxisList1MutiY = new List<double>();
        public static List<double> yAxisList2MutiY = new List<double>();
        public static List<double> yAxisList3MutiY = new List<double>();
        public static List<double> yAxisList4MutiY = new List<double>();
        public static int YAxisNum = 0;
        /// <summary>
        /// Three fields are declared on this line and two on the next, all starting false.
        /// </summary>
        public static bool unfreeze = false, unfreeze2 = false, unfreeze3 = false;
        public static bool resetStatus = false, resetStatus2 = false;
        public static bool testStatus2 = false;
        public static bool testStatus3 = false;
        public static int testIndex = 0;
        public static bool comboboxStyle = false;

        public static string adjustNum = "";
        public static List<double> AVGList = new List<double>();
        public static string tflag = "";
        /// <summary>
        /// Two explicit false values, the same as the default.
        /// </summary>
        public static bool[] lockS = new bool[2] { false, false };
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
        public static bool nextStatus = false;
        public static bool autoSetOK = false;
        public static bool lockOsci = false;
        public static int wtmfl = 0;
        /// <summary>
        /// Starts empty; m_arrayName starts as "" and m_arraySize as 0.
        /// </summary>
        public static Dictionary<string, int> m_arrayData = new Dictionary<string, int>();
        public static string m_arrayName = "";
        public static int m_arraySize = 0;
        public static string sepcialNum = "";
        /// <summary>
        /// Two "" entries, indices 0 and 1.
        /// </summary>
        public static string[] versionArray = new string[2] { "", "" };
        public static bool osciOK = false;
        public static string realPos = "";
        public static string TargetPos = "";
        /// <summary>
        /// Built the same way as autoTestingPath, from the base directory plus a relative path, and
        /// fixed for the life of the process.
        /// </summary>
        public static string posPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\OperationRecord\targetPos.ini");
        public static List<double> xAxisDataTest = new List<double>();
        public static List<double> yAxisDataTest = new List<double>();
        public static bool trigerTest = false;
        public static bool isArrayParameter = false;
        /// <summary>
        /// Three flags; forceOrder below has six and autoSetFun four.
        /// </summary>
        public static bool[] encoderAdjust = new bool[3];
        public static string setpMark = "";
        public static string setpTips = "";
        public static int APPLY = 0;
        public static int APPLYs = 0;
        public static bool windowCloseStatus = false;
        public static int gLockNum = 0;
        public static bool clearOrder = false;
        public static bool startRecord = false;
        public static bool difType = false;
        /// <summary>
        /// Two separate dictionaries. Add with a repeated key throws ArgumentException, while the
        /// indexer overwrites.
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
        public static int asp3DeforMotor = 0;
        public static int asp3Setp = 0;
        /// <summary>
        /// Sixteen ints, indices 0 to 15.
        /// </summary>
        public static int[] asp3Array = new int[16];
        public static string asp3Torq = "";
        public static string asp3T1 = "";
        public static string asp3T2 = "";
        public static bool asp3Rec = false;
        public static bool asp3Mode = false;
        public static bool osciOrder = false;
        public static bool readOK = false;
        public static bool isOnline = false;
        public static List<string> drPageList = new List<string>();
        public static int lockCount = 0;
        /// <summary>
        /// Four flags, indices 0 to 3.
        /// </summary>
        public static bool[] MutiOsciOrder = new bool[4];
        public static bool LockOpenAgain = false;
        public static bool osciStop = false;
        public static int sleepTime = 0;
        /// <summary>
        /// Fifteen "" entries, indices 0 to 14.
        /// </summary>
        public static string[] drParameter = new string[15] { "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        public static bool EtherCAT = true;
        public static bool ConnectFlag = false;
        /// <summary>
        /// Eight flags, indices 0 to 7.
        /// </summary>
        public static bool[] tdStatus = new bool[8];
        public static bool sPicStatus = false;
        public static int osciChannel = 0;
        public static bool mutiOsci = false;
        public static bool lockButton = false;
        public static bool reset_parameter = false;
        public static bool dfPageClose = false;
        public static string tempString = "";
        public static List<string> specialParameter = new List<string>();
        public static bool chartClear = false;

        /// <summary>
        /// Seven separate string lists, each starting empty.
        /// </summary>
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
        /// <summary>
        /// Four int lists, so any value stored in them is a whole number.
        /// </summary>
        public static List<int> realYAxisData1 = new List<int>();
        public static List<int> realYAxisData2 = new List<int>();
        public static List<int> realYAxisData3 = new List<int>();
        public static List<int> realYAxisData4 = new List<int>();

        public static List<string> AtestList = new List<string>();
        public static int testLnumber = 0;

        public static bool setMode = false;
        public static int inPort = 0;
        public static string motionStat = "";
        public static bool compareMode = false;
        public static bool writeMode = false;
        public static bool isError = false;
        public static int setpNum = 0;
        public static int volSpecial = 0;

        public static bool showStat = false;
        public static string errCodeG = "";
        public static string voltageG = "";
        public static string currentG = "";
        public static bool modeAdjust1 = false;
        public static bool modeAdjust2 = false;

        public static string PCBA_ID = "";   //设备号
        /// <summary>
        /// The f suffix is needed because 0.0 alone is a double, which does not convert implicitly
        /// to float.
        /// </summary>
        public static float PCBA_StaticPower = 0.0f;   //空载功率
        public static int PCBA_3 = 0;
        
        public static string pcba_1 = "";   //测试人
        public static int pcba_2 = 0;
        public static float pcba_3 = 0.0f;

        /// <summary>
        /// This run mixes a string, ints and floats; the string starts as "" and every number
        /// starts at 0.
        /// </summary>
        public static string First_1 = "";
        public static float First_2 = 0.0f;
        public static int First_3 = 0;
        public static float First_4 = 0.0f;
        public static float First_5 = 0.0f;
        public static float First_6 = 0.0f;
        public static float First_7 = 0.0f;
        public static int First_8 = 0;
        public static float First_9 = 0.0f;
        public static float First_10 = 0.0f;
        public static int First_11 = 0;
        public static float First_12 = 0.0f;
        public static float First_13 = 0.0f;
        public static int First_14 = 0;
        public static float First_15 = 0.0f;
        public static int First_16 = 0;
        public static float First_17 = 0.0f;
        public static int First_18 = 0;
        public static int First_19 = 0;
        public static int First_20 = 0;
        public static int First_21 = 0;

        /// <summary>
        /// Load_1 starts as "", and the floats and ints after it start at 0.
        /// </summary>
        public static string Load_1 = "";
        public static float Load_2 = 0.0f;
        public static float Load_3 = 0.0f;
        public static float Load_4 = 0.0f;
        public static float Load_5 = 0.0f;
        public static int Load_6 = 0;
        public static int Load_7 = 0;
        public static int Load_8 = 0;
        public static int Load_9 = 0;

        /// <summary>
        /// A string, a float and an int, starting at "", 0.0f and 0.
        /// </summary>
        public static string Pro_1 = "";
        public static float Pro_2 = 0.0f;
        public static int Pro_3 = 0;

        public static bool NMD = false;
        public static bool bLoadTest = true;

        public static bool isTHC = false;

        /// <summary>
        /// All 64 slots start null, not "".
        /// </summary>
        public static string[] GetData = new string[64]; // monitored values; FixPage reads entries 62 and 63
        public static int PDOTran = 0;                   // FixPage: 1 load-end pass, 2 Deformmotor pass, 0 done
        public static string testSpeed = "";             // sign put before FixPage's limit-test speed
        public static bool fftFilter = false;            // DataRecording builds the chart only during a motion test when set
        public static double errLimit = 0;               // move test: largest error from the average that passes
    }
}
