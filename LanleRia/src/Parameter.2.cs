/*
 * Holds program-wide state in two forms. Instance fields, such as connection data, connection and
 * timeout flags, three System.Timers.Timer objects and four WPF images, are reached through the
 * Instance property, which creates one Parameter on its first read and returns that same object
 * afterwards. The much larger set of public static fields covers recording and oscilloscope data
 * lists, test-step flags, configuration comparison lists and file paths. These belong to the type
 * itself and are shared by every caller, whether or not Instance was ever read. Apart from plain
 * property accessors, nothing here acts on the stored values.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Threading;

namespace LanleRia
{
    /// <summary>
    /// The implicit public constructor lets other code create more objects besides Instance. Each
    /// such object gets its own instance fields, timers and images, but all of them share every
    /// static field.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// 获取设备ID
        /// </summary>
        public int m_DeviceID
        {
            get { return _deviceID; }
            set { _deviceID = value;}
        }

        /// <summary>
        /// 通讯方式,CANOPEN为0，普通CAN为1
        /// </summary>
        public CommunicationMode m_CommunicationMode;

        /// <summary>
        /// 通讯方式,CAN，CAN FD，CAN OPEN，获取设备ID
        /// </summary>
        public string m_CommunicationName
        {
            // The backing field has no initializer, so this returns null, not "", until something
            // sets it. The same holds for the two information strings below.
            get { return _m_CommunicationName; }
            set { _m_CommunicationName = value; }
        }

        /// <summary>
        /// 综合信息解析
        /// </summary>
        public string m_ComunicationInfo
        {
            get { return _m_ComunicationInfo; }
            set { _m_ComunicationInfo = value; }
        }

        /// <summary>
        /// 综合信息解析字符串
        /// </summary>
        public string m_ComunicationInfoShow
        {
            get { return _m_ComunicationInfoShow; }
            set { _m_ComunicationInfoShow = value; }
        }

        /// <summary>
        /// 示波器数据解析
        /// </summary>
        public int m_OscilloscopeData
        {
            // The backing int starts at 0 until a caller stores a parsed value.
            get { return _m_OscilloscopeData; }
            set { _m_OscilloscopeData = value; }
        }

        /// <summary>
        /// 静态实例
        /// </summary>
        public static Parameter Instance
        {
            get
            {
                // The object is created only when the static reference is still null. The first
                // reader therefore pays for building every instance field below, and later reads
                // return the same object.
                if (m_Instance == null)
                {
                    m_Instance = new Parameter();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Static, so one reference serves every caller, and it is the only object Instance hands
        /// out.
        /// </summary>
        private static Parameter m_Instance;//静态实例
        private string _m_CommunicationName;//通讯方式
        private string _m_ComunicationInfo;//综合信息解析
        private string _m_ComunicationInfoShow;//综合信息解析字符串
        protected int _deviceID = 0;//设备ID
        private int _m_OscilloscopeData;//示波器数据解析

        /// <summary>
        /// 连接数据
        /// </summary>
        public FenreRelConnectionData m_ConnectionData = new FenreRelConnectionData(0);
        /// <summary>
        /// 连接数据队列
        /// </summary>
        public List<FenreRelConnectionData> m_listFenreRelConnectionData = new List<FenreRelConnectionData>();
        /// <summary>
        /// 实时综合选择队列
        /// </summary>
        public List<string> m_listComunicationInfoShow = new List<string>();
        /// <summary>
        /// 实时综合选择连接数据列表
        /// </summary>
        public Dictionary<string, FenreRelConnectionData> m_DiscComunicationInfoShowConnectionData = new Dictionary<string, FenreRelConnectionData>();
        /// <summary>
        /// 初始化成功标志
        /// </summary>
        public bool m_InitSuccese = false;
        /// <summary>
        /// 默认的初始化
        /// </summary>
        public bool m_oldversion = false;
        /// <summary>
        /// 连接成功标志
        /// </summary>
        public bool m_bConnected = false;
        /// <summary>
        /// 连接状态标志
        /// </summary>
        public bool m_Connectindex = false;
        /// <summary>
        /// The only connection flag here that starts true. The neighbouring connection flags start
        /// false.
        /// </summary>
        public bool m_Connectopen = true;
        /// <summary>
        /// 断开连接标志
        /// </summary>
        public bool m_bDisConnected = false;
        /// <summary>
        /// 串口收发指示
        /// </summary>
        public bool m_bCommunicatTextFlag = false;
        /// <summary>
        /// 数据记录状态
        /// </summary>
        public int m_DataRecordingStatus = -1;
        /// <summary>
        /// 数据记录 读帧、写帧反应标志
        /// </summary>
        public bool m_StatusFlag = false;
        /// <summary>
        /// 读到的设备ID
        /// </summary>
        public int m_DeviceReceiveID = 0;
        /// <summary>
        /// A System.Timers.Timer starts disabled with a 100 ms interval until Interval, Elapsed and
        /// Start or Enabled are set. Its Elapsed handlers run on a thread-pool thread unless
        /// SynchronizingObject is set.
        /// </summary>
        public System.Timers.Timer m_TimeOutTimer = new System.Timers.Timer();//超时计时器
        public bool m_bTimeOutFlag = false;   //超时
        /// <summary>
        /// Relative URIs resolve against the application base, so these image files must ship in a
        /// CyleZoDriver folder next to the program; the images are created when the first
        /// instance is built.
        /// </summary>
        public ImageSource m_ImageSourceLightOn = new BitmapImage(new Uri("CyleZoDriver\\点亮.jpg", UriKind.Relative));
        /// <summary>
        /// A BitmapImage is a WPF DispatcherObject tied to the thread that created it. These are
        /// not frozen, so using them from another thread throws InvalidOperationException.
        /// </summary>
        public ImageSource m_ImageSourceLightOff = new BitmapImage(new Uri("CyleZoDriver\\熄灭.jpg", UriKind.Relative));
        public ImageSource m_ImageSwitchOn = new BitmapImage(new Uri("CyleZoDriver\\勾选.png", UriKind.Relative));
        public ImageSource m_ImageSwitchOff = new BitmapImage(new Uri("CyleZoDriver\\非勾选.png", UriKind.Relative));
        /// <summary>
        /// Has the same defaults as the timeout timer: disabled, a 100 ms interval, and handlers on
        /// the thread pool.
        /// </summary>
        public System.Timers.Timer m_ConnectTimer = new System.Timers.Timer(); //自动连接计时器
        //数据采集用
        public System.Timers.Timer m_Timer = new System.Timers.Timer(); //状态获取计时器
        public bool m_IsStatusRun = false;
        public bool m_IsStatusRunLock = false;
        public bool m_IsSave = false;
        public bool m_IsSaveOK = false;
        /// <summary>
        /// A per-object list, unlike the static lists that follow.
        /// </summary>
        public List<string> m_listStrParameter = new List<string>();

        /********硬件版本*******/ //20210611 硬件版本OPOS20
        public static List<int> m_RecordingValue = new List<int>();//记录读到的各个寄存器数值
        /// <summary>
        /// Static initializers run once, when the type is first used. These lists therefore last
        /// for the whole AppDomain and keep their contents until callers clear them.
        /// </summary>
        public static List<int> m_Recording = new List<int>();      //记录通道1
        public static List<int> m_Recording2 = new List<int>();     //记录通道2
        public static List<int> m_Recording3 = new List<int>();
        public static List<int> m_Recording4 = new List<int>();
        public static List<int> m_Recording5 = new List<int>();
        /// <summary>
        /// Each X list and each Y list is a separate object. Nothing here keeps, for example,
        /// m_xAxisDataList1 and m_yAxisDataList1 at equal Count; that rests with the code that
        /// fills them.
        /// </summary>
        public static List<double> m_xAxisDataList1 = new List<double>(); //记录X轴，时间
        public static List<double> m_xAxisDataList2 = new List<double>(); //记录X轴，时间
        public static List<double> m_xAxisDataList3 = new List<double>(); //记录X轴，时间
        public static List<double> m_xAxisDataList4 = new List<double>(); //记录X轴，时间
        public static List<int> m_yAxisDataList1 = new List<int>();  //记录Y轴，止动器Y轴数据
        public static List<int> m_yAxisDataList2 = new List<int>(); //保存经验值-标准值
        public static List<int> m_yAxisDataList3 = new List<int>();  //保存经验值-标准值
        public static List<int> m_yAxisDataList4 = new List<int>();
        public static int m_RecordingLenth = 0;   //保存记录长度
        public static bool m_RecordingStatus = false; //保存记录开始停止
        public static int m_RecordingTyoe = 0; //保存记录内容0：编码器绝对位置  1：编码器相对位置；2：形变电机绝对位置；3：形变电机相对位置 ；4：编码器绝对位置与形变电机绝对位置的差值
        public static int m_RecordingStandard = 0; //保存记录记录的标准值
        public static int m_MoveDirection = 0;  //保存记录的移动方向 0：向负 1：向正
        public static int m_RecordingPosStandard = 0;  //保存记录的位置
        public static int m_RecordingPosDifference = 0; //保存记录位置的差值
        public static int m_RecordingDeformmotor = 0;//保存记录形变电机的差值
        public static bool m_RecordingMode = false;  //记录模式，True:长采样    False:短采样
        public static bool m_RecordingMode2 = false;//记录模式开关，记录到文件中的记录模式，为False时，无法记录数据
        /// <summary>
        /// Fixed length 2, so valid indexes are 0 and 1, and both start at 0.
        /// </summary>
        public static int[] m_countNumber = new int[2];
        public static bool m_LoadingTestType = false; //耐久测试 True:直接运行   False:间歇运行
        public static bool m_AdjustStaus = false;
        public static List<int> m_defoffmotor = new List<int>();
        public static bool encoderStatus = false;
        /********硬件版本********/
        public static List<string> configFilesPath = new List<string>();
        public static List<string> imagesPath = new List<string>();
        /// <summary>
        /// A text flag rather than a bool. Comparisons against it are ordinal by default, so "On"
        /// does not equal "on".
        /// </summary>
        public static string Check_Load_Testing_Threading = "on"; //耐久试验线程启动状态
        public static bool showStyle = false; //组合框的样式切换
        public static int matableNum = 0;     //mtable转换状态
        /// <summary>
        /// String statics without an initializer, such as this one, messageToServo and
        /// infoFromDriver, start null. Concatenation treats null as empty, but calling a method on
        /// a null string throws NullReferenceException.
        /// </summary>
        public static string ProductNumber;   //驱动器产品型号
        public static bool Shield = true;     //查询线程禁止
        public static int errCodeNumber = 0;  //错误代码显示
        public static bool errStatus = false; //错误状态
        public static bool enableStatus = false;  //使能失效
        public static string messageToServo; //发送的命令
        public static bool grabStaus = false;     //抓拍下一步
        public static string parameterName;  //参数名
        public static string canId; //can ID
        public static string pNameTest; //可在线修改测试的参数名
        public static string pValueTest; //可在线修改参数修改值
        public static string infoFromDriver; //从驱动器获取的信息
        public static List<double> xAxisData = new List<double>();
        public static List<double> yAxisData = new List<double>();
        public static bool statusTest = false;
        public static List<string> dataConversion = new List<string>();
        public static string delayTime;     //开始采集后延时时长
        /// <summary>
        /// Another text flag, whose initial value is "NO".
        /// </summary>
        public static string GetMapTable = "NO";  //转化表获取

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

        public static bool autoOsciStatus = false;
        /// <summary>
        /// Arrays here take fixed sizes from their initializers, for example 10 here and 7, 2, 8,
        /// 24 and 6 below. Every element starts false or 0, and an index at or past the length
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static bool[] autoOsciSet = new bool[10];
        public static int ConfltCode;
        public static bool[] LoadTestingStatus = new bool[7];
        public static string softwareVersion; //软件版本
        public static string serialNumber;  //唯一编码
        public static int test1 = 0;
        public static bool loadTestingStop = false;
        /// <summary>
        /// Starts at 100 rather than 0, unlike the neighbouring counters.
        /// </summary>
        public static int Select_eRob_T = 100;
        public static int testnumber = 0;
        public static bool buttonhiddent = true;
        public static bool[] testStatus = new bool[2];
        public static bool[] OscilloscopeStatus = new bool[7];
        public static bool[] MoveStatus = new bool[8];
        public static bool[] autoTestingStatus = new bool[24];
        public static string autoTestingSetp = "";
        public static bool MapTableStatus = false;
        public static int GearDeformStandard = 0; //传动系统形变标准值
        public static bool[] osiAutoStatus = new bool[6];

        public static int eRobUser = 0; //用户自动
        public static int eRobAxis = 0; //轴号自动
        public static int eRobModel = 0; //型号自动
        public static int eRobGearation = 0; //齿轮比自动
        public static int eRobEncoder = 0; //编码器自动
        public static int operationSetp = 0; //保存操作步骤
        public static string eRobSNo = ""; //eRob序号
        public static string picName = "";  //记录操作步骤的文件名
        public static string windowStatus = ""; //记录当前窗口的状态
        /// <summary>
        /// Computed once during static initialization by joining BaseDirectory with a Windows-style
        /// relative path. For example, C:\App\ becomes
        /// C:\App\CyleZoDriver\configFile\eRobs\OperationRecord\autoTestingStatus.ini. Only the
        /// path string is built; no file is read or created here.
        /// </summary>
        public static string autoTestingPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\OperationRecord\autoTestingStatus.ini");
        public static List<int> StandareValue = new List<int>();
        public static bool cc = false;
        public static bool dd = false;
        public static bool ee = false;
        public static int dcdc = 0;
        public static string MotorOn = "";

        public static string m_ConnectString = "";
        /// <summary>
        /// Holds five empty strings, so entries 0 to 4 are non-null from the start, unlike the
        /// uninitialized string fields.
        /// </summary>
        public static string[] recDescription = { "", "", "", "", "" };//寄存器状态描述
        public static bool[] recStat = new bool[9];//记录从读到的寄存器值中读到的状态
        public static string m_RecStatString = "";//记录从读到的寄存器值中读到的状态
        public static string m_Position = ""; //记录编码器反馈值
        public static bool posTestClosed = false; //位置值检查标志
        public static int GlobelLock = 0; //串束加锁
        public static bool osciReload = false;//电机参数特殊处理
        public static List<string> osciParameter = new List<string>();//用于限制参数的选择 

        public static bool zeroLock = false;  //归零加锁
        public static bool zeroLock2 = false; //归零加锁
        public static int configCount = 0; //写配置计数器

        /// <summary>
        /// 五个volist列表，其中configCommandsList1用于存储读到的配置项，configCommandsList2将要写入的配置项，difCommandsList则用于封装出区别项后存储
        /// </summary>
        public static List<string> configCommandsList1 = new List<string>();//configCommandsList1用于存储读到的配置项
        public static List<string> configCommandsList2 = new List<string>();//将要写入的配置项
        public static List<string> configCommandsList3 = new List<string>();//读到的配置项，也是用于写入的数据
        public static List<string> configCommandsList4 = new List<string>();//将要写入的区别项，也是结果输出的数据
        public static List<string> configCommandsList5 = new List<string>();//结果输出b列表
        /// <summary>
        /// A separate list from the five numbered configuration lists, and it starts empty like
        /// them.
        /// </summary>
        public static List<string> difCommandsList = new List<string>();

        public static bool startCompare = false;//启动检测
        public static bool autoCompare = false;//自动检测
        public static int compareProgress = 0; //进度条数值
        public static bool progressTips = false; //进度状态
        /// <summary>
        /// Four-slot arrays with indexes 0 to 3, all zero at the start. cAvg is double, so averages
        /// keep their fractions, while the minimum, maximum and peak arrays are int.
        /// </summary>
        public static int[] cMax = new int[4];
        public static int[] cMin = new int[4];
        public static int[] cPeak = new int[4];
        public static double[] cAvg = new double[4];

        //更改参数使用
        public static string axisNum = "";     //轴号
        public static string modVersion = "";  //型号
        public static bool isEqual = true;
        public static string txtGuide = "";    //提示信息
        public static List<string> parameterList = new List<string>(); //记录读到的参数
        public static bool isOk = false;       //读参数是否成功
        public static List<string> parameterList2 = new List<string>();//记录转化后的参数
        public static List<string> Cname = new List<string>();
        public static string m_Mode = "";
        public static string m_Geration = "";
        public static string m_Encoder = "";
        public static bool[] m_Status = new bool[10]; //0:_secType传动系统，1:_turb涡轮传感器，2:_encoder编码传感器，3:_torsion扭矩传感器，4:_kndR可选支持，5:_force力扭矩传感器，6:_volye四象限计算，7:_PBtest失效保护（主板）6AOPOS21.0,8:_Enhancement运动增强
        public static int moveNum = 0; //移动指示
        public static List<string> moveList = new List<string>(); //移动量列表
        public static int setMoveNum = 0;//设置的移动量
        public static bool[] m_windowStatus = new bool[5]; //窗口状态

        /// <summary>
        /// Parameter参数解析
        /// </summary>
        public static bool markOperation = false; //保存执行的操作

        /// <summary>
        /// Osciloscope界面
        /// </summary>
        public static bool autoMode = false; //自动模式
        public static bool osciInput = false; //修改输入确认
        public static string pName = ""; //参数名称1
        public static bool[] OsciStatusF = new bool[7];//示波器状态
        /// <summary>
        /// Four empty strings, so pNameDes[0] to pNameDes[3] can be concatenated or compared
        /// without a null check.
        /// </summary>
        public static string[] pNameDes = { "", "", "", "" }; //参数名描述
        /// <summary>
        /// Six int slots, indexes 0 to 5, each starting at 0.
        /// </summary>
        public static int[] choiceIndex = new int[6];//选取的参数
        public static string triggerValue = "";//触发条件数值
        public static int curveNum = 0; //示波器曲线条数
        public static int pNameNum = 0; //输入参数个数检测
        public static List<double> testList = new List<double>(); //获取的采样数据
        public static List<double> testList2 = new List<double>();//保存上次的数据
        public static double osciTimes = 0; //示波器运行时间
        public static List<double> osciList1 = new List<double>();//试验数据存储列表
        public static List<double> xAxisListMutiY = new List<double>();
        public static List<double> chartDataMutiY = new List<double>();
        public static List<double> yAxisList1MutiY = new List<double>();
        public static List<double> yAxisList2MutiY = new List<double>();
        public static List<double> yAxisList3MutiY = new List<double>();
        public static List<double> yAxisList4MutiY = new List<double>();
        public static int YAxisNum = 0; //Y轴数据量
        public static bool resetStatus = false; //复位标指
        public static bool resetStatus2 = false;//复位开关
        public static bool testStatus2 = false; //记录2次获取的数据是否一致，保证数据齐全
        public static bool testStatus3 = false; //第二次是否生成图表
        public static int testIndex = 0;
        public static bool comboboxStyle = false; //选择切换样式
        public static string adjustNum = ""; //调整参数值
        public static List<double> AVGList = new List<double>();
        public static string tflag = "";
        public static bool[] lockS = new bool[2];
        public static int cNum = 0; //Chart个数
        public static bool MorV = false; //Am或v0
        public static string errName = "";
        public static bool sfMode = false; //力矩调零FF==true
        public static bool sfStatus = false; //调零成功
        public static bool sfStatus2 = false; //调零成功
        public static bool sfStatus3 = false; //强制状态改变时，2的开关状态

        public static List<string> itemList = new List<string>();
        public static List<double> yAxisListSpecial = new List<double>();
        public static List<double> yAxisListOriginal = new List<double>();

        public static bool nextStatus = false;
        public static bool autoSetOK = false;
        public static bool lockOsci = false;
        /// <summary>
        /// Writing through the indexer replaces the value of an existing key, while Add with a key
        /// already present throws ArgumentException. Reading a missing key through the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, int> m_arrayData = new Dictionary<string, int>();//数组各个参数数据
        public static string m_arrayName = ""; //数组名称
        public static int m_arraySize = 0; //数组大小
        public static string sepcialNum = ""; //特殊参数号，一些自交换参数，例如TXB等，需要根据传进来的SF词汇进行加锁
        public static string[] versionArray = { "", "" };
        public static bool osciOK = false;//完成示波器采样的开关
        public static string realPos = "";//用于设定位置值，带零
        public static string TargetPos = "";//存储设定位置
        /// <summary>
        /// Built the same way as autoTestingPath, into the same OperationRecord folder, once during
        /// static initialization.
        /// </summary>
        public static string posPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\OperationRecord\targetPos.ini");
        public static List<double> xAxisDataTest = new List<double>();
        public static List<double> yAxisDataTest = new List<double>();
        public static bool trigerTest = false;
        public static bool isArrayParameter = false;
        /// <summary>
        /// The explicit false values are what new bool[3] would give anyway, so all three slots
        /// start unset.
        /// </summary>
        public static bool[] encoderAdjust = new bool[3] {false, false, false};//编码器调整参数是否已经正确调整
        public static string setpMark = "";
        public static string setpTips = "";
        public static bool windowCloseStatus = false;


        public static int gLockNum = 0;
        public static bool clearOrder = false;
        public static bool startRecord = false;

        public static bool difType = false;
        /// <summary>
        /// Uses the default string comparer, so keys are matched case-sensitively, and a missing
        /// key read through the indexer throws.
        /// </summary>
        public static Dictionary<string, string> xmlDic = new Dictionary<string, string>();
        public static string xmlPath = "";

        public static string motorStatus = "";//电机状态
        public static bool OsciTriger = false;//采样器开始线程加锁
        public static bool nextFunTriger = false;//下一步锁
        public static int funNumLock = 0; //功能序号锁
        public static bool[] forceOrder = new bool[6]; //强制功能指示
        public static bool[] autoSetFun = new bool[4];  //自动设置功能

        public static int asp3Speed = 0; //记录平滑度符合要求的速度值
        public static int asp3DeforMotor = 0;//记录平滑度符合要求的形变电机速度
        public static int asp3Setp = 0; //平滑度自动设置的步骤
        /// <summary>
        /// Sixteen int slots, indexes 0 to 15, all starting at 0.
        /// </summary>
        public static int[] asp3Array = new int[16]; //平滑度测试中的电流最大值数组
        public static string asp3Torq = ""; //平滑度测试的最小扭矩
        public static string asp3T1 = "";//电流加载时间
        public static string asp3T2 = ""; //填补时间
        public static bool asp3Rec = false; //电流平滑度测试自动设置
        public static bool asp3Mode = false; //定位琴值读取轨迹运转锁

        public static bool osciOrder = false;
        public static bool readOK = false;//读取TTT的数据进度记录
        public static bool isOnline = false; //离在线状态

        public static List<string> drPageList = new List<string>();//记录页面的列表
        public static int lockCount = 0; //采样器运转加锁，防止执行立刻按采样键
        public static bool[] MutiOsciOrder = new bool[4];
        public static bool LockOpenAgain = false;//双示波器读取指示
        public static bool osciStop = false;//结束采集
        public static int sleepTime = 0;//线程延时
        /// <summary>
        /// Fifteen empty strings, with valid indexes 0 to 14.
        /// </summary>
        public static string[] drParameter = { "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };//测试的参数
        public static bool[] tdStatus = new bool[8]; //监听测量状态
        public static bool sPicStatus = false; //阵列监听
        public static int osciChannel = 0;//示波器通道
        public static bool mutiOsci = false;
        public static bool lockButton = false; //转化型力测试移动中不让切换显示转化型力
        public static bool dfPageClose = false; //控制df的信号，是否关闭
        public static string tempString = ""; //缓存保存串口数据

        public static List<string> specialParameter = new List<string>(); //存储通道请求参数
        public static bool chartClear = false;
        public static List<string> errorBitList1 = new List<string>();
        public static List<string> errorBitList2 = new List<string>();
        public static List<string> errorBitList3 = new List<string>();
        public static List<string> errorBitList4 = new List<string>();
        public static List<string> errorBitList5 = new List<string>();
        public static List<string> errorBitList6 = new List<string>();
        public static bool multiOsciOrder = false;//用于读取错误代码的代研究院，防止卡死
        public static bool encoderMode = false; //编码器模式
        public static bool sepcialTag = false; //特殊情况处理，例如编码器调整完成后，编码器模式出问题写不进EEP
        public static List<int> realYAxisData1 = new List<int>();//通道1采样数据
        public static List<int> realYAxisData2 = new List<int>();//通道2采样数据
        public static List<int> realYAxisData3 = new List<int>();//通道3
        /// <summary>
        /// Like the other channel lists, this starts empty and holds int samples rather than
        /// double.
        /// </summary>
        public static List<int> realYAxisData4 = new List<int>();//通道4

        public static List<string> AtestList = new List<string>(); //记录硬件端的Atest的值，主要用于循环加载中的误差检测
        public static int testLnumber = 0; //一致性测试结果长度记录，结果的第3位测试状态，0：未测，1：未通过，2：单次一致性通过，多次一致性未通过，3：通过
        public static bool setMode = false; //设置模式：True:切换为Quick Set     False:Oscilloscope
        public static int inPort = 0;//界面输入值
        public static string motionStat = ""; //记录界面的转态

        public static bool compareMode = false;//比较模式False：记录电机实时振动值  True：记录对称振动量
        public static bool writeMode = false; //写入D10峰值
        public static bool isError = false; //计时器调取执行一次
        public static int setpNum = 0; //记录设置的位置数

        public static int volSpecial = 0; //记录电压值
        public static bool showStat = false; //显示状态


        /// <summary>
        /// Nested in Parameter, so outside code names it Parameter.CommunicationMode. Casting an
        /// int other than 0 or 1 still yields a value of this type, just one with no named member.
        /// </summary>
        public enum CommunicationMode
        {
            CanOpen = 0,
            Can = 1
        }
    }
}
