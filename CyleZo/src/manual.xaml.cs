/*
 * Shows a fixed image from a folder under the application's base directory, and keeps
 * LanleRia.Parameter.newflag set to true from when the window loads until it starts closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.ComponentModel;

namespace CyleZo
{
    /// <summary>
    /// manual.xaml 的交互逻辑
    /// </summary>
    public partial class manual : Window
    {

        public manual()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ends with a separator so that Loaded can append a file name by plain string
        /// concatenation.
        /// </summary>
        public string picpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\Images\\PCBA烧录\\");


        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            LanleRia.Parameter.newflag = true;

            image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(picpath + "Step16.png"));

        }

        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            // Clears the flag that Loaded set.
            LanleRia.Parameter.newflag = false;

        }
    }
}
