/*
 * Shows a progress bar and a status text that callers set from outside, and raises a cancel event
 * to subscribers when the user clicks the cancel button.
 */
using System.Windows;
using System.Windows.Controls;
using PriveVel;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for ParametersHandlingStatus.xaml
    /// </summary>
    public partial class ParametersHandlingStatus : UserControl{

        public event SimpleEvent HandlingCahceledEvent;
        public event SimpleEvent HandlingSkipAndContinuedEvent;
        public event SimpleEvent HandlingContinuedAndSkipSimillarEvent;

        public ParametersHandlingStatus()
        {
            InitializeComponent();
        }
        
        
        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The null check skips raising when nothing is subscribed, and each click sends a
            // fresh FenreRelSimpleEventArgs.
            if (HandlingCahceledEvent != null)
                HandlingCahceledEvent(this, new FenreRelSimpleEventArgs());
        }

        public void SetProgressBarValue(double value)
        {
            PROG_HandleParameters.Value = value;
        }

        /// <summary>
        /// Only the cancel button's visibility is changed here.
        /// </summary>
        public void ErrorButtonsVisibility(Visibility visibility)
        {
            BTN_Cancel.Visibility = visibility;
        }
        /// <summary>
        /// Setting this replaces the text box's whole text.
        /// </summary>
        public string Status {
            set { TBOX_Status.Text = value; }
            get { return TBOX_Status.Text; }
        }


    }
}
