/*
 * User control that pairs command strings with the text boxes meant to show them, and starts a
 * DataControlsUploader with those pairs and the axis. The command list and the string-to-control
 * map are built together and must stay in step. The Get methods copy box text into public fields,
 * and the speed text also into the shared Parameter.m_ConnectString. The Set methods clear or
 * preset the boxes.
 */
using System;
using LanleRia;
using BelviVo;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Generic;

namespace VelraZo
{
    /// <summary>
    /// Interaction logic for WatchCommunicat.xaml
    /// 状态通讯界面
    /// </summary>
    public partial class WatchCommunicat : UserControl
    {
        #region "Data members"

        /// <summary>
        /// Data members;
        /// </summary>
        private String m_Axis;
        public String m_CommunicatString;
        public string m_HardVision;
        private DataControlsUploader m_DataControlsUploader;

        /// <summary>
        /// 声明了两个集合
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// Maps each command string to the control that shows its value. Keys must match the
        /// command list entries, and Add throws on a repeated key.
        /// </summary>
        private Dictionary<String, System.Windows.Controls.Control> m_CommandStringToControl;

        #endregion
        /// <summary>
        /// constructor for the WatchCommunicat
        /// </summary>
        /// 连接状态界面
        /// 更改用户窗口界面，将这个用户窗口界面嵌入主界面
        public WatchCommunicat()
        {
            InitializeComponent();
            // Building the list and map here means they exist before StartUploadingData, which
            // rebuilds them anyway.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            m_DataControlsUploader = new DataControlsUploader();
        }

        /// <summary>
        /// initialize the command list
        /// </summary>
        /// <param name="commandsList"></param>
        void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();
            commandsList.Add("Speed");
            commandsList.Add("zeIdentity[3]");
        }
        /// <summary>
        /// 用户界面上TextBox控件关联UI
        /// </summary>
        /// <param name="commandStringToControl"></param>
        void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            commandStringToControl.Add("Speed", txt_Speed);
            commandStringToControl.Add("zeIdentity[3]", txt_HardVision);
        }
        /// <summary>
        /// 设置轴参数
        /// </summary>
        public String Axis
        {
            set
            {
                // Null or empty values are ignored, so the previous axis is kept.
                if (value == null || value == "")
                    return;

                m_Axis = value;
            }

            get
            {
                return m_Axis;
            }
        }
        /// <summary>
        /// 起始数据上传，上段自定义方法已初始化完毕调用
        /// </summary>
        public void StartUploadingData()
        {
            // Each start rebuilds the command list, the map and the uploader, replacing the
            // instances made in the constructor.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            m_DataControlsUploader = new DataControlsUploader();
            // An axis that was never set defaults to "A".
            string axis = this.Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// 获取text中数据，将m_ConnectString赋值
        /// </summary>
        /// <returns></returns>
        public string GetTextSpeed()
        {
            // Reads txt_Speed directly, so this must be called on the UI thread.
            Parameter.m_ConnectString = txt_Speed.Text;
            this.m_CommunicatString = txt_Speed.Text;
            return this.m_CommunicatString;
        }

        // 复位清空数据
        public void SetTextSpeed()
        {
            // Runs through the dispatcher and waits, so it can be called from a worker thread. It
            // clears both the box and the shared string.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
           {
               Parameter.m_ConnectString = "";
               txt_Speed.Text = "";
           }));
        }

        public string GetTextHardVision()
        {
            this.m_HardVision = txt_HardVision.Text;
            return this.m_HardVision;
        }

        // 复位清空数据
        public void SetTextHardVision()
        {
            // Unlike SetTextSpeed, this touches the box directly, so it must run on the UI thread.
            // m_HardVision keeps its old value.
            txt_HardVision.Text = "";
        }

        /// <summary>
        /// 将速度文本框设为1
        /// </summary>
        public void SetAnyNumber()
        {
            // Parameter.m_ConnectString is not updated until GetTextSpeed runs.
            txt_Speed.Text = "1";
        }

        private void txt_HardVision_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
