using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using LanleRia;

namespace CyleZo
{
    /// <summary>
    /// Oscilloscope.xaml 的交互逻辑: the window that hosts OscilloscopeLibrary.DataRecording.
    /// m_ONOFF is "first" after construction, "" once loaded and "Close" once closing, as on the
    /// other pages.
    /// </summary>
    public partial class Oscilloscope : Window
    {
        public static Oscilloscope instance;
        public string m_ONOFF = "first";
        /// <summary>
        /// Set by the opener before Show: the window then opens at the left edge of the screen.
        /// </summary>
        public bool m_startup = false;
        private string m_Axis;

        public Oscilloscope()
        {
            InitializeComponent();
            instance = this;
            dataRecording.GraphParent = "GraphicViewer";
        }

        public string Axis
        {
            get { return m_Axis; }
            set
            {
                if (value == null || value == "")
                    return;
                m_Axis = value;
            }
        }

        /// <summary>
        /// Connects the recorder; the test sequences wait for Parameter.Oscipage before they
        /// record.
        /// </summary>
        public void Connect()
        {
            dataRecording.Connect();
            Parameter.Oscipage = true;
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            Parameter.Oscipage = false;
            dataRecording.Disconnect(isCommunicationError);
        }

        public void ThisClose()
        {
            Close();
        }

        /// <summary>
        /// Closes the window at the end of a recorded test step.
        /// </summary>
        public void CloseWindow()
        {
            Close();
        }

        public static void ClearMemory()
        {
            MainWindow.ClearMemory();
        }

        /// <summary>
        /// Saves the window as Self_check_report\yyyy\MM\dd\sNo\name.jpeg beside the program, the
        /// folder the self-check report of that serial number is written to.
        /// </summary>
        public void screenshot(string sNo, string name)
        {
            CaptureScreen("Self_check_report\\", sNo, name);
        }

        /// <summary>
        /// As screenshot, under the folder the caller set in Parameter.Dirpath.
        /// </summary>
        public void screenshot2(string sNo, string name)
        {
            CaptureScreen(Parameter.Dirpath, sNo, name);
        }

        private void CaptureScreen(string folder, string sNo, string name)
        {
            // Fault's test thread calls this too: the window is read on its own thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => CaptureScreen(folder, sNo, name)));
                return;
            }
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder + DateTime.Now.ToString("yyyy") + "\\" + DateTime.Now.ToString("MM") + "\\" + DateTime.Now.ToString("dd") + "\\" + sNo);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // Left, Top, Width and Height are in 1/96 inch, CopyFromScreen takes pixels.
            double scale = Graphics.FromHwnd(IntPtr.Zero).DpiX / 96.0;
            int width = Convert.ToInt32(this.Width * scale);
            int height = Convert.ToInt32(this.Height * scale);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.CopyFromScreen(Convert.ToInt32(this.Left * scale), Convert.ToInt32(this.Top * scale), 0, 0, new System.Drawing.Size(width, height));
                }
                bitmap.Save(Path.Combine(dir, name + ".jpeg"), ImageFormat.Jpeg);
            }
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            if (m_startup)
            {
                this.Left = 0;
            }
            m_ONOFF = "";
        }

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            Parameter.Oscipage = false;
            dataRecording.Close();
            RetrieveData.CloseOsci();
        }
    }
}
