/*
 * WPF panel for choosing a template graph file. One checkbox turns template use on and enables the
 * second checkbox, the file box and the browse button; the second checkbox asks to show the file's
 * data as well. Both checkbox states are stored in user settings as "true" or "false" through
 * SettingsHandler, saved on each change and restored on construction. Callers read the choices
 * through TemplateFilePath, IsUseGraphFromFile and IsShowAlsoDataFromFile.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

using PriveVel;
using OscilloscopeLibrary;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Interaction logic for TemplateGraphicFileHandler.xaml
    /// </summary>
    public partial class TemplateGraphicFileHandler : UserControl
    {
        private const string DATA_RECORDING_USE_GRAPH_FROM_FILE_USER_SETTING_NAME = "DataRecording_IsUseGraphFromFileChecked";
        private const string DATA_RECORDING_SHOW_ALSO_DATA_FROM_FILE_USER_SETTING_NAME = "DataRecording_ShowAlsoDataFromFile";

        public TemplateGraphicFileHandler()
        {
            InitializeComponent();

            // Any failure reading the setting falls back to "false", and a value bool.TryParse
            // rejects also ends as false.
            string isUseGraphFileString = "";
            try
            {
                isUseGraphFileString = SettingsHandler.Instance.GetSettingsData(DATA_RECORDING_USE_GRAPH_FROM_FILE_USER_SETTING_NAME);
            }
            catch
            {
                isUseGraphFileString = "false";
            }

            bool isUseGraphFile;
            bool.TryParse(isUseGraphFileString, out isUseGraphFile);

            // Enabling mirrors the Checked and Unchecked handlers below, so the panel starts in
            // the state those handlers would leave.
            CHECK_UseGraphFromFile.IsChecked = isUseGraphFile;
            if (isUseGraphFile)
            {
                CHECK_ShowAlsoDataFromFile.IsEnabled = true;
                TBOX_GraphFile.IsEnabled = true;
                BTN_BrowseGraphFile.IsEnabled = true;
            }
            else
            {
                CHECK_ShowAlsoDataFromFile.IsEnabled = false;
                TBOX_GraphFile.IsEnabled = false;
                BTN_BrowseGraphFile.IsEnabled = false;
            }

            string isShowAlsoTemplateDataString = "";
            try
            {
               isShowAlsoTemplateDataString = SettingsHandler.Instance.GetSettingsData(DATA_RECORDING_SHOW_ALSO_DATA_FROM_FILE_USER_SETTING_NAME);
            }
            catch
            {
                isShowAlsoTemplateDataString = "false";
            }

             // Reuses isUseGraphFile for the show-also flag. That box is checked from settings
             // even while it is disabled.
             isUseGraphFile = false;
             bool.TryParse(isShowAlsoTemplateDataString, out isUseGraphFile);

             // The file text box is not filled from settings here.
             CHECK_ShowAlsoDataFromFile.IsChecked = isUseGraphFile;
        }

        /// <summary>
        /// Lets the user pick a .agf file with the Windows Forms dialog, starting in the last used
        /// folder when that setting exists. Only the missing-tag exception is ignored; other
        /// exceptions propagate. On cancel nothing changes.
        /// </summary>
        private void BTN_BrowseGraphFile_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "Graph file|*.agf";
            try
            {
                openFileDialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("TemplateGraphicFileHandler_BrowseGraphFile_StartDirectory");
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception)
            {
            }

            System.Windows.Forms.DialogResult res = openFileDialog.ShowDialog();
            if (res != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // The chosen folder becomes the starting directory for the next browse.
            string startPath = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
            SettingsHandler.Instance.SetSettingsData("TemplateGraphicFileHandler_BrowseGraphFile_StartDirectory", startPath);

            TBOX_GraphFile.Text = openFileDialog.FileName;
            SettingsHandler.Instance.SetSettingsData("DataRecording_GraphicFile", TBOX_GraphFile.Text);
        }
       
        /// <summary>
        /// Reads and writes the text box directly; setting it does not update any stored setting.
        /// </summary>
        public string TemplateFilePath
        {
            get
            {
                return TBOX_GraphFile.Text;
            }
            set
            {
                TBOX_GraphFile.Text = value;
            }
        }

        public bool IsUseGraphFromFile
        {
            get
            {
                // IsChecked is nullable, and comparing it with true turns null into false.
                return CHECK_UseGraphFromFile.IsChecked == true;
            }
            set
            {
                CHECK_UseGraphFromFile.IsChecked = value;
            }
        }

        /// <summary>
        /// True only when both boxes are checked, so a stored show-also state has no effect while
        /// template use is off.
        /// </summary>
        public bool IsShowAlsoDataFromFile
        {
            get
            {
                bool showAlsoFile;
                if (CHECK_UseGraphFromFile.IsChecked == true)
                {
                    showAlsoFile = CHECK_ShowAlsoDataFromFile.IsChecked == true;
                }
                else
                {
                    showAlsoFile = false;
                }

                return showAlsoFile;
            }
        }

        /// <summary>
        /// Set-only. Setting true moves the browse button to a fixed place and shifts the checkbox,
        /// label and text box 50 down from where they are, with the text box also moved 5 right.
        /// Setting false does nothing. The shifts are relative, so setting true twice moves those
        /// three controls 100 down while the button stays put.
        /// </summary>
        public bool IsBrowseButtonDown
        {
            set
            {
                if (value)
                {
                    Canvas.SetTop(BTN_BrowseGraphFile, 105);
                    Canvas.SetLeft(BTN_BrowseGraphFile, 445);

                    double top = Canvas.GetTop(CHECK_UseGraphFromFile);
                    Canvas.SetTop(CHECK_UseGraphFromFile,top + 50);
                    Canvas.SetLeft(CHECK_UseGraphFromFile, 10);

                    top = Canvas.GetTop(LABLE_GraphFile);
                    Canvas.SetTop(LABLE_GraphFile,top + 50);
                    Canvas.SetLeft(LABLE_GraphFile, 5);

                    top = Canvas.GetTop(TBOX_GraphFile);
                    Canvas.SetTop(TBOX_GraphFile, top + 50);
                    double left = Canvas.GetLeft(TBOX_GraphFile);
                    Canvas.SetLeft(TBOX_GraphFile, left + 5);
                }
            }
        }

        /// <summary>
        /// Saves immediately, then enables the controls that only matter when a template is used.
        /// </summary>
        private void CHECK_UseGraphFromFile_Checked(object sender, RoutedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData(DATA_RECORDING_USE_GRAPH_FROM_FILE_USER_SETTING_NAME, "true");
            SettingsHandler.Instance.Save();

            CHECK_ShowAlsoDataFromFile.IsEnabled = true;
            TBOX_GraphFile.IsEnabled = true;
            BTN_BrowseGraphFile.IsEnabled = true;
        }

        /// <summary>
        /// Mirrors the checked handler; the show-also box keeps its checked state while disabled.
        /// </summary>
        private void CHECK_UseGraphFromFile_Unchecked(object sender, RoutedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData(DATA_RECORDING_USE_GRAPH_FROM_FILE_USER_SETTING_NAME, "false");
            SettingsHandler.Instance.Save();
            CHECK_ShowAlsoDataFromFile.IsEnabled = false;
            TBOX_GraphFile.IsEnabled = false;
            BTN_BrowseGraphFile.IsEnabled = false;
        }

        /// <summary>
        /// Only stores the flag; IsShowAlsoDataFromFile reads the checkbox itself.
        /// </summary>
        private void CHECK_ShowAlsoDataFromFile_Checked(object sender, RoutedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData(DATA_RECORDING_SHOW_ALSO_DATA_FROM_FILE_USER_SETTING_NAME, "true");
            SettingsHandler.Instance.Save();
        }

        private void CHECK_ShowAlsoDataFromFile_Unchecked(object sender, RoutedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData(DATA_RECORDING_SHOW_ALSO_DATA_FROM_FILE_USER_SETTING_NAME, "false");
            SettingsHandler.Instance.Save();
        }
    }
}
