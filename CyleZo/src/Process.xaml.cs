/*
 * Shows a window that closes itself about 50 ms after it loads, by starting a dispatcher timer
 * whose first tick calls Close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CyleZo
{
    /// <summary>
    /// Process.xaml 的交互逻辑
    /// </summary>
    public partial class Process : Window
    {
        DispatcherTimer m_ProcessTimer=new DispatcherTimer();
        public Process()
        {
            InitializeComponent();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ProcessTimer.Interval = TimeSpan.FromMilliseconds(50);
            // Ticks run on the UI dispatcher thread, so the handler can call Close directly.
            m_ProcessTimer.Tick += this.Process_Start;
            m_ProcessTimer.Start();
        }
        void Process_Start(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
