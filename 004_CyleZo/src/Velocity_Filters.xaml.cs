using LanleRia;
using PriveVel;
using BelviVo;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CyleZo
{
    /// <summary>
    /// Interaction logic for Velocity_Filters.xaml: the velocity filter groups (VelFiltOn / VelFiltDef),
    /// sibling of FenreRelPIDPosition_Filters.
    /// </summary>
    public partial class Velocity_Filters : UserControl
    {
        private List<string> m_CommandsList_1;
        private Dictionary<string, Control> m_CommandStringToControl_1;
        private List<string> m_CommandsList_2;
        private Dictionary<string, Control> m_CommandStringToControl_2;
        private List<string> m_CommandsList_3;
        private Dictionary<string, Control> m_CommandStringToControl_3;
        private List<string> m_CommandsList_4;
        private Dictionary<string, Control> m_CommandStringToControl_4;

        private DataControlsUploader m_DataControlsUploader;

        private bool m_IsCanExitTool;
        private bool m_IsCalcFilterOn;
        private bool m_IsUploading;

        private FenreRelPIDTuningGeneralServices m_TuningGeneralServices;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        private int m_FiltersCounter;

        public Velocity_Filters()
        {
            InitializeComponent();

            m_IsCalcFilterOn = false;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            m_TuningGeneralServices = new FenreRelPIDTuningGeneralServices();
            m_TuningGeneralServices.ErrorEvent += ErrorEventHandler;
            m_IsCanExitTool = true;
            m_IsUploading = false;
        }

        public void Connect()
        {
            FenreRelCommHandler currentConnection = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (currentConnection == null)
                return;

            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.CreateControls(ref m_CommandsList_1, ref m_CommandStringToControl_1, ref m_CommandsList_2, ref m_CommandStringToControl_2,
                                                     ref m_CommandsList_3, ref m_CommandStringToControl_3, ref m_CommandsList_4, ref m_CommandStringToControl_4,
                                                     TextBox_KeyUp, ComboBox_SelectionChanged, CheckBox_Click, CANVAS_VelFilter_1, CANVAS_VelFilter_2,
                                                     CANVAS_VelFilter_3, CANVAS_VelFilter_4, false);

            StartUploadingData();
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.ClearControls(m_CommandsList_1, m_CommandStringToControl_1, m_CommandsList_2, m_CommandStringToControl_2,
                                                     m_CommandsList_3, m_CommandStringToControl_3, m_CommandsList_4, m_CommandStringToControl_4);
            m_IsCanExitTool = true;
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
                return;

            Control control = sender as Control;

            if (control == null)
                return;

            control.Foreground = Brushes.RoyalBlue;

            m_IsCanExitTool = false;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (comboBox == null)
                return;

            comboBox.FontSize = 13;

            if (comboBox.Items.Count == 1)
            {
                comboBox.Foreground = Brushes.Black;
                return;
            }

            FenreRelPIDFilterGroupeHandler fenreRelPIDFilterGroupeHandler = new FenreRelPIDFilterGroupeHandler();
            fenreRelPIDFilterGroupeHandler.SelectionChangedHandler(comboBox, true);

            if (m_IsUploading == true)
                return;

            m_IsCanExitTool = false;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            Control control = sender as Control;

            if (control == null)
                return;

            control.Background = Brushes.RoyalBlue;

            m_IsCanExitTool = false;
        }

        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.UploadEndedEventHandler(sender, e, m_DataControlsUploader, Axis, m_CommandsList_1, m_CommandStringToControl_1,
                        m_CommandsList_2, m_CommandStringToControl_2, m_CommandsList_3, m_CommandStringToControl_3, m_CommandsList_4, m_CommandStringToControl_4,
                        CANVAS_VelFilter_1, CANVAS_VelFilter_2, CANVAS_VelFilter_3, CANVAS_VelFilter_4, UploadEndedEvent,
                        ref m_FiltersCounter, ref m_IsUploading, ref m_IsCanExitTool);
        }

        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
            dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
            dataControlsDownloader.ErrorEvent += ErrorEventHandler;

            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.DownloadEndedEventHandler(sender, e, dataControlsDownloader, Axis, m_CommandsList_1, m_CommandStringToControl_1,
                        m_CommandsList_2, m_CommandStringToControl_2, m_CommandsList_3, m_CommandStringToControl_3, m_CommandsList_4, m_CommandStringToControl_4,
                        CANVAS_VelFilter_1, CANVAS_VelFilter_2, CANVAS_VelFilter_3, CANVAS_VelFilter_4, DownloadEndedEvent, m_TuningGeneralServices, m_IsCalcFilterOn,
                        ref m_FiltersCounter, ref m_IsUploading, ref m_IsCanExitTool);
        }

        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (ErrorEvent != null)
            {
                ErrorEvent(sender, e);
            }
        }

        private void StartUploadingData()
        {
            m_IsUploading = true;

            string axis = Axis;
            if ((axis == null) || (axis == ""))
                axis = "A";

            m_FiltersCounter = 1;
            m_DataControlsUploader.StartUploadingData(m_CommandsList_1, m_CommandStringToControl_1, axis);
        }

        private void StartDownloading()
        {
            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.SetCheckBoxesToNoneIfUnknown(CANVAS_VelFilter_1, CANVAS_VelFilter_2, CANVAS_VelFilter_3, CANVAS_VelFilter_4);

            DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
            dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
            dataControlsDownloader.ErrorEvent += ErrorEventHandler;

            string axis = Axis;
            if ((axis == null) || (axis == ""))
                axis = "A";

            m_FiltersCounter = 1;
            dataControlsDownloader.StartDownloading(m_CommandsList_1, m_CommandStringToControl_1, axis);
        }

        public void BTN_CancelChanges_Click()
        {
            StartUploadingData();
        }

        public string Axis { get; set; }

        private void BTN_CalcFilter_Click(object sender, RoutedEventArgs e)
        {
            m_IsCalcFilterOn = true;
            StartDownloading();
        }
    }
}
