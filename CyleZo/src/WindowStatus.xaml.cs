/*
 * A status panel that colours its labels when built and lets any thread replace the motor status
 * text.
 */
using System;
using System.Windows;
using System.Windows.Forms;



using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Resources;


using BelviVo;

using OscilloscopeLibrary;

namespace CyleZo
{
    /// <summary>
    /// windowStatus.xaml 的交互逻辑
    /// </summary>
    public partial class WindowStatus : System.Windows.Controls.UserControl
    {

        /// <summary>
        /// Refers to the most recently constructed panel.
        /// </summary>
        public static WindowStatus instance;
        public WindowStatus()
        {
            InitializeComponent();
            Label_MotorStatues.Foreground = System.Windows.Media.Brushes.Blue;

            
        Label_CANID.Foreground = System.Windows.Media.Brushes.Black;

        instance = this;


        }

        public void updateInfo(string info)
        {
            // Dispatcher.Invoke runs the change on the UI thread and blocks until it is done, so
            // worker threads may call this.
            this.Dispatcher.Invoke(new Action(() => { Label_MotorStatues.Content = info; }), null);
        }

    }
}
