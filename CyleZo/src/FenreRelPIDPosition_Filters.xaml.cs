/*
 * Hosts four canvases of filter controls and runs their transfers through
 * FenreRelPIDFiltersServiced. Connect builds the groups and uploads group 1. End events from the
 * single uploader, or from the downloader created for each group, hand over this control's
 * collections and by-ref state, so the shared counter and flags advance until UploadEndedEvent or
 * DownloadEndedEvent is raised. User edits recolor the edited control and clear m_IsCanExitTool; a
 * finished chain and Disconnect set it again. Errors from the uploader, downloaders and tuning
 * services go out through ErrorEvent.
 */
using LanleRia;
using PriveVel;
using BelviVo;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace CyleZo
{
    /// <summary>
    /// Interaction logic for FenreRelPIDPosition_Filters.xaml
    /// </summary>
    public partial class FenreRelPIDPosition_Filters : UserControl
    {
        /// <summary>
        /// One list and control map per filter group; Connect replaces them through CreateControls,
        /// and the end handlers read them to choose the next group.
        /// </summary>
        private List<string> m_CommandsList_1;
        private Dictionary<string, Control> m_CommandStringToControl_1;
        private List<string> m_CommandsList_2;
        private Dictionary<string, Control> m_CommandStringToControl_2;
        private List<string> m_CommandsList_3;
        private Dictionary<string, Control> m_CommandStringToControl_3;
        private List<string> m_CommandsList_4;
        private Dictionary<string, Control> m_CommandStringToControl_4;

        /// <summary>
        /// A single uploader serves every group and every upload chain, while downloads get a new
        /// downloader per group.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;

        /// <summary>
        /// Cleared by user edits and set again when a chain finishes or on Disconnect.
        /// </summary>
        private bool m_IsCanExitTool;
        /// <summary>
        /// Set by the apply and calc buttons; when true, the shared download handler calls
        /// CalcFilters after the last group.
        /// </summary>
        private bool m_IsCalcFilterOn;
        /// <summary>
        /// True while an upload chain runs, so selection changes made during it do not clear
        /// m_IsCanExitTool.
        /// </summary>
        private bool m_IsUploading;

        private FenreRelPIDTuningGeneralServices m_TuningGeneralServices;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Number of the group whose transfer is running: 1 when a chain starts and 0 after it
        /// ends.
        /// </summary>
        private int m_FiltersCounter;

        /// <summary>
        /// The uploader and tuning services are wired once here, with their errors routed to
        /// ErrorEvent; the control starts exitable and not uploading.
        /// </summary>
        public FenreRelPIDPosition_Filters()
        {
            InitializeComponent();

            m_IsCalcFilterOn = false;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            m_TuningGeneralServices = new FenreRelPIDTuningGeneralServices();
            m_TuningGeneralServices.ErrorEvent += ErrorEventHandler;
            m_TuningGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_IsCanExitTool = true;
            m_IsUploading = false;
        }

        /// <summary>
        /// The position filter groups; Velocity_Filters builds the velocity ones.
        /// </summary>
        protected virtual bool IsPositionFilters { get { return true; } }

        /// <summary>
        /// Without a current connection nothing is built or uploaded; controls must exist first
        /// because the upload reads the group 1 collections that CreateControls fills.
        /// </summary>
        public void Connect()
        {
            FenreRelCommHandler currentConnection = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (currentConnection == null)
                return;

            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.CreateControls(ref m_CommandsList_1, ref m_CommandStringToControl_1, ref m_CommandsList_2, ref m_CommandStringToControl_2,
                                                     ref m_CommandsList_3, ref m_CommandStringToControl_3, ref m_CommandsList_4, ref m_CommandStringToControl_4,
                                                     TextBox_KeyUp, ComboBox_SelectionChanged, CheckBox_Click, CANVAS_PosFilter_1, CANVAS_PosFilter_2,
                                                     CANVAS_PosFilter_3, CANVAS_PosFilter_4, IsPositionFilters);

            StartUploadingData();
        }

        /// <summary>
        /// Clears all four groups and marks the tool exitable.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.ClearControls(m_CommandsList_1, m_CommandStringToControl_1, m_CommandsList_2, m_CommandStringToControl_2,
                                                     m_CommandsList_3, m_CommandStringToControl_3, m_CommandsList_4, m_CommandStringToControl_4);
            m_IsCanExitTool = true;
        }

        /// <summary>
        /// Adds a silver border 0.5 thick to CANVAS_Main at the given top, inset 5 from the left
        /// and 10 narrower than the current ActualWidth.
        /// </summary>
        private void CreateBorder(double top)
        {
            Border border = new Border();
            border.Width = ActualWidth - 10;
            border.BorderBrush = Brushes.Silver;
            border.BorderThickness = new Thickness(0.5);
            Canvas.SetLeft(border, 5);
            Canvas.SetTop(border, top);
            CANVAS_Main.Children.Add(border);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and left Shift are skipped, so moving focus between fields does not mark a field
            // as edited.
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

            comboBox.FontSize = 13;

            if (comboBox == null)
                return;

            // A combo box with a single item is only recolored black; it neither reaches the group
            // handler nor counts as an edit.
            if (comboBox.Items.Count == 1)
            {
                comboBox.Foreground = Brushes.Black;
                return;
            }

            FenreRelPIDFilterGroupeHandler fenreRelPIDFilterGroupeHandler = new FenreRelPIDFilterGroupeHandler();
            fenreRelPIDFilterGroupeHandler.SelectionChangedHandler(comboBox, true);

            // Changes made while uploading are not treated as user edits.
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

        /// <summary>
        /// The shared handler starts the next group on this same uploader, whose end event brings
        /// control back here.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.UploadEndedEventHandler(sender, e, m_DataControlsUploader, Axis, m_CommandsList_1, m_CommandStringToControl_1,
                        m_CommandsList_2, m_CommandStringToControl_2, m_CommandsList_3, m_CommandStringToControl_3, m_CommandsList_4, m_CommandStringToControl_4,
                        CANVAS_PosFilter_1, CANVAS_PosFilter_2, CANVAS_PosFilter_3, CANVAS_PosFilter_4, UploadEndedEvent,
                        ref m_FiltersCounter, ref m_IsUploading, ref m_IsCanExitTool);
        }

        /// <summary>
        /// A new downloader is built and subscribed back to this handler before the shared handler
        /// decides whether another group remains; when the chain ends, it is simply never started.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
            dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
            dataControlsDownloader.ErrorEvent += ErrorEventHandler;

            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.DownloadEndedEventHandler(sender, e, dataControlsDownloader, Axis, m_CommandsList_1, m_CommandStringToControl_1,
                        m_CommandsList_2, m_CommandStringToControl_2, m_CommandsList_3, m_CommandStringToControl_3, m_CommandsList_4, m_CommandStringToControl_4,
                        CANVAS_PosFilter_1, CANVAS_PosFilter_2, CANVAS_PosFilter_3, CANVAS_PosFilter_4, DownloadEndedEvent, m_TuningGeneralServices, m_IsCalcFilterOn,
                        ref m_FiltersCounter, ref m_IsUploading, ref m_IsCanExitTool);
        }

        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (ErrorEvent != null)
            {
                ErrorEvent(sender, e);
            }
        }

        /// <summary>
        /// Subscribed to the tuning service's completion, but ignored.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
        }

        /// <summary>
        /// The counter is set to 1 to match group 1, the group the shared handler advances from
        /// when this upload ends.
        /// </summary>
        private void StartUploadingData()
        {
            m_IsUploading = true;

            string axis = Axis;
            if ((axis == null) || (axis == ""))
                axis = "A";

            m_FiltersCounter = 1;
            m_DataControlsUploader.StartUploadingData(m_CommandsList_1, m_CommandStringToControl_1, axis);
        }

        /// <summary>
        /// Combo boxes at index 10 are reset to 0 before group 1 goes out; this first downloader is
        /// wired like those made in DownloadEndedEventHandler.
        /// </summary>
        private void StartDownloading()
        {
            FenreRelPIDFiltersServiced fenreRelPIDFiltersServiced = new FenreRelPIDFiltersServiced();
            fenreRelPIDFiltersServiced.SetCheckBoxesToNoneIfUnknown(CANVAS_PosFilter_1, CANVAS_PosFilter_2, CANVAS_PosFilter_3, CANVAS_PosFilter_4);

            DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
            dataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
            dataControlsDownloader.ErrorEvent += ErrorEventHandler;

            string axis = Axis;
            if ((axis == null) || (axis == ""))
                axis = "A";

            m_FiltersCounter = 1;
            dataControlsDownloader.StartDownloading(m_CommandsList_1, m_CommandStringToControl_1, axis);
        }

        /// <summary>
        /// Restarts the upload chain from group 1.
        /// </summary>
        public void BTN_CancelChanges_Click()
        {
            StartUploadingData();
        }

        /// <summary>
        /// Apply and BTN_CalcFilter_Click both download every group and request CalcFilters once
        /// the last group ends.
        /// </summary>
        public void BTN_ApplyChanges_Click()
        {
            m_IsCalcFilterOn = true;
            StartDownloading();
        }

        public string Axis { get; set; }

        private void BTN_CalcFilter_Click(object sender, RoutedEventArgs e)
        {
            m_IsCalcFilterOn = true;
            StartDownloading();
        }
    }
}
