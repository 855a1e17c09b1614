/*
 * Builds the PlanA window's controls in code and holds the static state the window's other parts
 * share. InitializeComponent runs once: it makes a Canvas the window content, then creates each
 * control through the Add helpers, which append it to that Canvas and attach its handlers. The
 * static fields hold the chosen product options, SN numbers, part versions and test status, and
 * because they are static every PlanA instance reads and writes the same values.
 * ThreadWithParameters stores a sender, event args and a DataRecording so the recording button
 * handler can be started from a method that takes no arguments.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Threading;
using BelviVo;
using LanleRia;
using OscilloscopeLibrary;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Windows.Controls.Primitives;
using VelraZo;
using PriveVel;
using System.Net.Http;
using System.Net.Http.Headers;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using NPOI.Util.Collections;
using System.Windows.Interop;

namespace CyleZo
{
    /// <summary>
    /// PlanA 窗口的交互逻辑
    /// </summary>
    public partial class PlanA : Window
    {
        /// <summary>
        /// These are static, so every PlanA instance shares them, and their values stay after one
        /// window closes and another opens.
        /// </summary>
        private static string RecStat = "";
        private static string MotorStat = "";
        private static string Val = "";

        private static int num = 0;
        private static int step = 0;
        public static bool closedStatus = false;
        /// <summary>
        /// Has exactly six entries, all false at start, so valid indexes are 0 to 5; any other
        /// index throws IndexOutOfRangeException.
        /// </summary>
        public static bool[] picSaveStatus = new bool[6] { false, false, false, false, false, false };//峰值图像是否保存判断

        private static int Maxnum = 0;//最大偏差设置值
        private static int Minnum = 0;//最小偏差设置值

        public static int lockNumber = 0;
        public static int encoderCheck = 0;//用来判断编码器选择类型
        public static int m_encoder = 0;//编码器类型

        

        #region 对象记录
        private static int m_delay = 0;//控制编码器验证等待时间
        private static string LdEncValue = "";
        private static int s_delay = 0;//复核编码器等待时间


        public static int m_eRobUser = 0;// 客户名
        public static int m_Brake = 0; // 刹车选择
        public static int m_Torque = 0; // 扭力等级记录;
        public static int m_eRobMotor = 0;// 电机型号选择
        public static int m_eRobAxis = 0;// 轴向型
        public static int m_eRobModel = 0;// 减速机型号
        public static int m_install = 0;// 安装方式
        private static int User = 0;
        public static int m_eRobGearation = 0;// 减速机减速比
        public static int m_eRobEncoder = 0;// 编码器标识
        public static int m_operationSetp = 0;// 返回自检新品下一步判断值
        public static int m_pathMode = 0;
        public static int m_CurrErr = 0;
        public static int m_DeformMotorErr = 0;
        public static int m_DeformMotorErr2 = 0;
        public static string m_eRobSNo = "";//设备SN号
        public static string userText = "";// 客户名
        public static string MountType = "";// 安装方式
        public static string axisText = "";// 轴向型
        public static string motorText = "";// 电机型号选择
        public static string modelText = "";
        public static string gearationText = "";
        public static string encoderText = "";// 编码器型号
        public static string m_eRobTNo = "";
        public static string m_eRobVNo = "";
        public static string gearboxType = "";//减速机类型推柄，蝶齿
        public static string brake = "";//刹车
        public static string communicateType = "";//通信类型
        public static string torque = "";//扭力等级

        /// <summary>
        /// The other text fields start empty, but these six version strings start as "0", so a
        /// version that was never assigned reads as "0" rather than as an empty string.
        /// </summary>
        public static string motorVer = "0";
        public static string motorHousing = "0";
        public static string mechanicalVerV = "0";
        public static string reducerVer = "0";
        public static string driverVer = "0";
        public static string mechanicalVerNV = "0";
        #endregion
        #region 多线程
       
        /// <summary>
        /// Holds the three values the recording handler needs, so they can be passed to code that
        /// only accepts a parameterless method.
        /// </summary>
        public class ThreadWithParameters
        {
            public object m_sender;
            public RoutedEventArgs m_e;
            public DataRecording m_dataRecording;
            /// <summary>
            /// Takes no arguments and returns void, which matches the ThreadStart delegate. It
            /// passes the stored sender and event args to the stored DataRecording, so all three
            /// fields must be assigned before it runs; a null m_dataRecording throws
            /// NullReferenceException.
            /// </summary>
            public void StartRecordingThread()
            {
                m_dataRecording.BTN_StartRecordingAndShowGraph_Click(m_sender, m_e);
            }
        }
        #endregion

        #region 界面元素
        /// <summary>
        /// InitializeComponent sets this to the window itself, so the Closing and Loaded handlers
        /// attached through it belong to this window.
        /// </summary>
        internal PlanA PlanPage;
        /// <summary>
        /// The root panel and the window's Content. AddElement places every control created in
        /// InitializeComponent into its Children, so it must exist before the first control is
        /// added.
        /// </summary>
        internal System.Windows.Controls.Canvas Canvas;
        internal TextBox tbox_status;
        /// <summary>
        /// A child of the Canvas like the other controls. DataRecording_Loaded is attached to its
        /// Loaded event, which fires separately from the window's own Loaded.
        /// </summary>
        internal OscilloscopeLibrary.DataRecording DataRecording;
        internal Label cMax;
        internal Label cMin;
        internal Label cPeak;
        internal Label cAvg;
        internal Label cMax2;
        internal Label cMin2;
        internal Label cPeak2;
        internal Label cAvg2;
        internal Label cMax3;
        internal Label cMin3;
        internal Label cPeak3;
        internal Label cAvg3;
        internal Label cMax4;
        internal Label cMin4;
        internal Label cPeak4;
        internal Label cAvg4;
        internal TextBox ServoTitle;
        internal System.Windows.Controls.Image IMG_Minimized;
        internal System.Windows.Controls.Image IMG_Exit;
        internal ProgressBar Prog;
        internal Grid Pages;
        internal System.Windows.Controls.Image arrow2;
        internal System.Windows.Controls.Image arrow3;
        internal System.Windows.Controls.Image arrow4;
        internal System.Windows.Controls.Image arrow5;
        internal System.Windows.Controls.Image arrow6;
        internal System.Windows.Controls.Image arrow7;
        internal Label lbP;
        internal ComboBox COM_Body;
        internal Button btn_step2;
        internal Label label_1;
        internal Button btn_step1;
        internal Label lbSNo;
        /// <summary>
        /// InitializeComponent fills this with two items, so SelectedIndex is 0 for the first, 1
        /// for the second and -1 while nothing is chosen.
        /// </summary>
        internal ComboBox Select_Encoder;
        internal TextBox txt_SNo;
        internal Label label_3;
        internal ComboBox Select_User;
        internal Label label_4;
        internal ComboBox Select_motor;
        internal Label label_5;
        internal ComboBox Select_axis;
        internal Label label_6;
        internal ComboBox Select_model;
        internal Label label_7;
        internal ComboBox Select_gearation;
        internal Label label_8;
        internal ComboBox Select_Mount;
        internal Label label_9;
        internal ComboBox Select_encoderType;
        internal Button Clean_M;
        internal TextBox TBOX_Err;
        internal Label Q1;
        internal TextBox TBOX_DefErr;
        internal TextBox Tbox_BreakVolless;
        internal TextBox txt_wd;
        internal TextBox TXT_Gui;
        internal Button btn_step3;
        internal Button btn_step4;
        internal Button btn_step5;
        internal Button btn_step6;
        internal Button btn_step7;
        internal Button btn_step8;
        internal Button btn_step15;
        internal Button btn_step16;
        internal Button btn_step14;
        internal Button btn_step13;
        internal Button btn_step12;
        internal Button btn_step11;
        internal Button btn_step10;
        internal Button btn_step9;
        internal Button btn_step18;
        internal Button btn_step17;
        internal Button btn_step19;
        internal Button btn_step20;
        internal Button btn_step21;
        internal Button btn_step22;
        internal Button btn_step23;
        internal Button btn_step24;
        internal System.Windows.Controls.Image arrow1;
        internal System.Windows.Controls.Image arrow8;
        internal System.Windows.Controls.Image arrow16;
        internal System.Windows.Controls.Image arrow9;
        internal System.Windows.Controls.Image arrow10;
        internal System.Windows.Controls.Image arrow11;
        internal System.Windows.Controls.Image arrow12;
        internal System.Windows.Controls.Image arrow13;
        internal System.Windows.Controls.Image arrow14;
        internal System.Windows.Controls.Image arrow15;
        internal System.Windows.Controls.Image arrow17;
        internal System.Windows.Controls.Image arrow18;
        internal System.Windows.Controls.Image arrow19;
        internal System.Windows.Controls.Image arrow20;
        internal System.Windows.Controls.Image arrow21;
        internal System.Windows.Controls.Image arrow22;
        internal System.Windows.Controls.Image arrow23;
        internal TextBox txt_volt;
        /// <summary>
        /// Filled with three items in InitializeComponent, so SelectedIndex ranges from 0 to 2, or
        /// is -1 when nothing is selected.
        /// </summary>
        internal ComboBox Select_encodeType;
        internal TextBox TBOX_P3;
        internal TextBox TBOX_P4;
        internal TextBox TBOX_P6;
        internal TextBox TBOX_P7;
        internal TextBox txt_Acc;
        internal TextBox txt_Dec;
        internal TextBox txt_Speed;
        internal TextBox txt_Wait;
        internal TextBox TBOX_P2;
        internal TextBox TBOX_P1;
        internal TextBox txt_guide;
        internal TextBox TBOX_Recstat;
        internal Label label_2;
        internal TextBox txt_err;
        internal TextBox txt_cc;
        internal Label label_10;
        /// <summary>
        /// Holds two items, so index 0 selects the first and index 1 the second.
        /// </summary>
        internal ComboBox COM_Torque;
        internal Label label_Break;
        /// <summary>
        /// Filled with two items in the same order pattern as COM_Torque, so its SelectedIndex is
        /// also 0, 1 or -1.
        /// </summary>
        internal ComboBox COM_Break;
        internal Label label_Parameter1;
        internal Label label_Parameter2;
        internal Label label_Parameter3;
        /// <summary>
        /// Tbox_Parameter3, Tbox_CustomArray6 and Tbox_CustomArray7 share tb_PreviewTextInput,
        /// which sees typed text before the TextBox accepts it. Each box also has its own KeyDown
        /// handler.
        /// </summary>
        internal TextBox Tbox_Parameter1;
        internal TextBox Tbox_Parameter2;
        internal TextBox Tbox_Parameter3;
        internal Label label_Torque1;
        internal Label label_Torque;
        internal TextBox Tbox_Torque1;
        internal TextBox Tbox_Torque;
        internal TextBox txt_1;
        internal TextBox txt_2;
        internal TextBox txt_3;
        internal TextBox txt_4;
        internal TextBox txt_5;
        internal TextBox txt_6;
        internal TextBox txt_7;
        internal TextBox txt_8;
        internal TextBox txt_MotionStat;
        internal Button btn_stop;
        internal TextBox btns;
        internal Button btn_step25;
        internal System.Windows.Controls.Image arrow24;
        internal TextBox tbox_1;
        internal System.Windows.Controls.Image arrow1_Copy;
        internal System.Windows.Controls.Image arrow1_Copy1;
        internal System.Windows.Controls.Image arrow1_Copy2;
        internal System.Windows.Controls.Image arrow1_Copy3;
        internal TextBox tbox_DelayTime;
        internal Label lb_Delay;
        internal TextBox TBox_Speed;
        internal TextBox TBox_Acc;
        internal TextBox TBox_Dec;
        internal Button btn_step26;
        internal System.Windows.Controls.Image arrow25;
        internal Label label_90;
        internal ComboBox Type;
        internal Button btn_step27;
        internal System.Windows.Controls.Image arrow26;
        internal TextBox txt_222;
        internal TextBox txt_555;
        internal TextBox txt_111;
        internal TextBox txt_888;
        internal Label label_CustomArray6;
        internal TextBox Tbox_CustomArray6;
        internal Label label_CustomArray7;
        internal TextBox Tbox_CustomArray7;
        internal Label lbTNo;
        internal TextBox txt_TNo;
        internal Label lbVNo;
        internal TextBox txt_VNo;
        internal Label lbWarnInfo;
        internal TextBox Tbox_WarnInfo;
        internal Button btnIfCheckW_;

        /// <summary>
        /// Set on the first InitializeComponent call, so later calls return at once and do not add
        /// a second set of controls or attach handlers twice.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Returns the same element it was given with its concrete type, so a caller can create,
        /// add and store a control in one expression. Children are drawn in the order they are
        /// added, so a control added later is drawn above earlier ones where they overlap. This
        /// needs Canvas to be assigned first.
        /// </summary>
        private T AddElement<T>(T element) where T : UIElement
        {
            Canvas.Children.Add(element);
            return element;
        }

        /// <summary>
        /// Attaches the click handler after the button is already on the Canvas. It adds to the
        /// handler list rather than replacing it, so calling it twice with the same handler would
        /// run that handler twice per click.
        /// </summary>
        private Button AddButton(RoutedEventHandler click)
        {
            Button button = AddElement(new Button());
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Attaches the handler before any items are added, so the handler is already in place for
        /// every later selection change, including one made from code.
        /// </summary>
        private ComboBox AddComboBox(SelectionChangedEventHandler selectionChanged)
        {
            ComboBox comboBox = AddElement(new ComboBox());
            comboBox.SelectionChanged += selectionChanged;
            return comboBox;
        }

        /// <summary>
        /// Adds an empty TextBox with no handlers; callers attach TextChanged, KeyDown or
        /// PreviewTextInput afterwards where needed.
        /// </summary>
        private TextBox AddTextBox()
        {
            return AddElement(new TextBox());
        }

        private Label AddLabel()
        {
            return AddElement(new Label());
        }

        private System.Windows.Controls.Image AddImage()
        {
            return AddElement(new System.Windows.Controls.Image());
        }

        /// <summary>
        /// Builds the window's content. The _contentLoaded check comes first so a repeated call
        /// does nothing, and Canvas is made the window content before any AddElement call because
        /// each helper adds to it. Controls are created in a fixed sequence, and that sequence is
        /// their drawing order. Combo box items are added right after each box is created, so the
        /// order of the Items.Add calls decides which SelectedIndex each choice gets; for example,
        /// on Select_encodeType the third item added is index 2.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            PlanPage = this;
            PlanPage.Closing += Window_Closing_1;
            PlanPage.Loaded += Window_Loaded_1;

            Canvas = new System.Windows.Controls.Canvas();
            PlanPage.Content = Canvas;

            tbox_status = AddTextBox();
            DataRecording = AddElement(new OscilloscopeLibrary.DataRecording());
            DataRecording.Loaded += DataRecording_Loaded;
            cMax = AddLabel();
            cMin = AddLabel();
            cPeak = AddLabel();
            cAvg = AddLabel();
            cMax2 = AddLabel();
            cMin2 = AddLabel();
            cPeak2 = AddLabel();
            cAvg2 = AddLabel();
            cMax3 = AddLabel();
            cMin3 = AddLabel();
            cPeak3 = AddLabel();
            cAvg3 = AddLabel();
            cMax4 = AddLabel();
            cMin4 = AddLabel();
            cPeak4 = AddLabel();
            cAvg4 = AddLabel();
            ServoTitle = AddTextBox();
            ServoTitle.PreviewMouseLeftButtonDown += textMouseLeftButtonDown;
            IMG_Minimized = AddImage();
            IMG_Minimized.PreviewMouseLeftButtonDown += WindowsMinimized;
            IMG_Exit = AddImage();
            IMG_Exit.PreviewMouseLeftButtonDown += ClosePreviewMouseLeftButtonDown;
            Prog = AddElement(new ProgressBar());
            Pages = AddElement(new Grid());
            arrow2 = AddImage();
            arrow3 = AddImage();
            arrow4 = AddImage();
            arrow5 = AddImage();
            arrow6 = AddImage();
            arrow7 = AddImage();
            lbP = AddLabel();
            COM_Body = AddComboBox(COM_Body_SelectionChanged);
            btn_step2 = AddButton(btn_step2_Click);
            label_1 = AddLabel();
            btn_step1 = AddButton(btn_step1_Click);
            lbSNo = AddLabel();
            Select_Encoder = AddComboBox(Select_Encoder_SelectionChanged);
            Select_Encoder.Items.Add("双读头");
            Select_Encoder.Items.Add("单读头");
            txt_SNo = AddTextBox();
            txt_SNo.TextChanged += txt_SNoChanged;
            label_3 = AddLabel();
            Select_User = AddComboBox(Select_user_SelectionChanged);
            label_4 = AddLabel();
            Select_motor = AddComboBox(Select_motor_SelectionChanged);
            label_5 = AddLabel();
            Select_axis = AddComboBox(Select_axis_SelectionChanged);
            label_6 = AddLabel();
            Select_model = AddComboBox(Select_model_SelectionChanged);
            label_7 = AddLabel();
            Select_gearation = AddComboBox(Select_gearation_SelectionChanged);
            label_8 = AddLabel();
            Select_Mount = AddComboBox(Select_Mount_SelectionChanged);
            label_9 = AddLabel();
            Select_encoderType = AddComboBox(Select_encoderType_SelectionChanged);
            Clean_M = AddButton(Clean_M_Click);
            TBOX_Err = AddTextBox();
            Q1 = AddLabel();
            TBOX_DefErr = AddTextBox();
            Tbox_BreakVolless = AddTextBox();
            txt_wd = AddTextBox();
            TXT_Gui = AddTextBox();
            btn_step3 = AddButton(btn_step3_Click);
            btn_step4 = AddButton(btn_step4_Click);
            btn_step5 = AddButton(btn_step5_Click);
            btn_step6 = AddButton(btn_step6_Click);
            btn_step7 = AddButton(btn_step7_Click);
            btn_step8 = AddButton(btn_step8_Click);
            btn_step15 = AddButton(btn_step15_Click);
            btn_step16 = AddButton(btn_step16_Click);
            btn_step14 = AddButton(btn_step14_Click);
            btn_step13 = AddButton(btn_step13_Click);
            btn_step12 = AddButton(btn_step12_Click);
            btn_step11 = AddButton(btn_step11_Click);
            btn_step10 = AddButton(btn_step10_Click);
            btn_step9 = AddButton(btn_step9_Click);
            btn_step18 = AddButton(btn_step18_Click);
            btn_step17 = AddButton(btn_step17_Click);
            btn_step19 = AddButton(btn_step19_Click);
            btn_step20 = AddButton(btn_step20_Click);
            btn_step21 = AddButton(btn_step21_Click);
            btn_step22 = AddButton(btn_step22_Click);
            btn_step23 = AddButton(btn_step23_Click);
            btn_step24 = AddButton(btn_step24_Click);
            arrow1 = AddImage();
            arrow8 = AddImage();
            arrow16 = AddImage();
            arrow9 = AddImage();
            arrow10 = AddImage();
            arrow11 = AddImage();
            arrow12 = AddImage();
            arrow13 = AddImage();
            arrow14 = AddImage();
            arrow15 = AddImage();
            arrow17 = AddImage();
            arrow18 = AddImage();
            arrow19 = AddImage();
            arrow20 = AddImage();
            arrow21 = AddImage();
            arrow22 = AddImage();
            arrow23 = AddImage();
            txt_volt = AddTextBox();
            Select_encodeType = AddComboBox(Select_encodeType_SelectionChanged);
            Select_encodeType.Items.Add("3418");
            Select_encodeType.Items.Add("3518单圈");
            Select_encodeType.Items.Add("3518多圈");
            TBOX_P3 = AddTextBox();
            TBOX_P3.TextChanged += TBOX_P3_TextChanged;
            TBOX_P4 = AddTextBox();
            TBOX_P6 = AddTextBox();
            TBOX_P7 = AddTextBox();
            txt_Acc = AddTextBox();
            txt_Dec = AddTextBox();
            txt_Speed = AddTextBox();
            txt_Wait = AddTextBox();
            TBOX_P2 = AddTextBox();
            TBOX_P2.TextChanged += TBOX_P2_TextChanged;
            TBOX_P1 = AddTextBox();
            txt_guide = AddTextBox();
            TBOX_Recstat = AddTextBox();
            TBOX_Recstat.TextChanged += TBOX_Recstat_TextChanged;
            label_2 = AddLabel();
            txt_err = AddTextBox();
            txt_cc = AddTextBox();
            label_10 = AddLabel();
            COM_Torque = AddComboBox(COM_Torque_SelectionChanged);
            COM_Torque.Items.Add("带扭矩");
            COM_Torque.Items.Add("不带扭矩");
            label_Break = AddLabel();
            COM_Break = AddComboBox(COM_Torque_SelectionChanged);
            COM_Break.Items.Add("有刹车");
            COM_Break.Items.Add("无刹车");
            label_Parameter1 = AddLabel();
            label_Parameter2 = AddLabel();
            label_Parameter3 = AddLabel();
            Tbox_Parameter1 = AddTextBox();
            Tbox_Parameter2 = AddTextBox();
            Tbox_Parameter3 = AddTextBox();
            Tbox_Parameter3.KeyDown += Tbox_Parameter3_KeyDown;
            Tbox_Parameter3.PreviewTextInput += tb_PreviewTextInput;
            label_Torque1 = AddLabel();
            label_Torque = AddLabel();
            Tbox_Torque1 = AddTextBox();
            Tbox_Torque = AddTextBox();
            txt_1 = AddTextBox();
            txt_2 = AddTextBox();
            txt_3 = AddTextBox();
            txt_4 = AddTextBox();
            txt_5 = AddTextBox();
            txt_6 = AddTextBox();
            txt_7 = AddTextBox();
            txt_8 = AddTextBox();
            txt_MotionStat = AddTextBox();
            txt_MotionStat.TextChanged += txt_MotionStat_TextChanged;
            btn_stop = AddButton(btn_stop_Click);
            btns = AddTextBox();
            btn_step25 = AddButton(btn_step25_Click);
            arrow24 = AddImage();
            tbox_1 = AddTextBox();
            arrow1_Copy = AddImage();
            arrow1_Copy1 = AddImage();
            arrow1_Copy2 = AddImage();
            arrow1_Copy3 = AddImage();
            tbox_DelayTime = AddTextBox();
            lb_Delay = AddLabel();
            TBox_Speed = AddTextBox();
            TBox_Acc = AddTextBox();
            TBox_Dec = AddTextBox();
            btn_step26 = AddButton(btn_step26_Click);
            arrow25 = AddImage();
            label_90 = AddLabel();
            Type = AddComboBox(Type_SelectionChanged);
            btn_step27 = AddButton(btn_step27_Click);
            arrow26 = AddImage();
            txt_222 = AddTextBox();
            txt_555 = AddTextBox();
            txt_111 = AddTextBox();
            txt_888 = AddTextBox();
            label_CustomArray6 = AddLabel();
            Tbox_CustomArray6 = AddTextBox();
            Tbox_CustomArray6.KeyDown += Tbox_CustomArray6_KeyDown;
            Tbox_CustomArray6.PreviewTextInput += tb_PreviewTextInput;
            label_CustomArray7 = AddLabel();
            Tbox_CustomArray7 = AddTextBox();
            Tbox_CustomArray7.KeyDown += Tbox_CustomArray7_KeyDown;
            Tbox_CustomArray7.PreviewTextInput += tb_PreviewTextInput;
            lbTNo = AddLabel();
            txt_TNo = AddTextBox();
            txt_TNo.TextChanged += txt_TNoChanged;
            lbVNo = AddLabel();
            txt_VNo = AddTextBox();
            txt_VNo.TextChanged += txt_VNoChanged;
            lbWarnInfo = AddLabel();
            Tbox_WarnInfo = AddTextBox();
            btnIfCheckW_ = AddButton(btnIfCheckW__Click);
        }
        #endregion

    }
}
