/*
 * Status panel shown during parameter handling: a text box for status and error text, a progress
 * bar, and a cancel button whose click raises HandlingCahceledEvent for the handling code to react
 * to.
 */
namespace BelviVo
{
    #region Using directives

    using System.Xaml;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using PriveVel;

    #endregion

    public partial class ParametersHandlingStatus : UserControl
    {
        public ParametersHandlingStatus()
        {
            this.InitializeComponent();
        }

        #region Layout members
        
        public event SimpleEvent HandlingCahceledEvent;
        public event SimpleEvent HandlingSkipAndContinuedEvent;
        public event SimpleEvent HandlingContinuedAndSkipSimillarEvent;
        #endregion

        #region Public methods

        /// <summary>
        /// Reads and writes the text box directly, so callers on other threads go through
        /// Dispatcher, as ParametersHandlingServices does.
        /// </summary>
        public string Status
        {
            set
            {
                TBOX_Status.Text = value;
            }
            get
            {
                return TBOX_Status.Text;
            }
        }

        public void SetProgressBarValue(double value)
        {
            this.PROG_HandleParameters.Value = value;
        }

        /// <summary>
        /// Only the cancel button is shown or hidden here.
        /// </summary>
        public void ErrorButtonsVisibility(System.Windows.Visibility visibility)
        {
            this.BTN_Cancel.Visibility = visibility;
        }

        #endregion

        void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised only when a handler is attached; otherwise the click has no
            // effect.
            if (this.HandlingCahceledEvent != null)
            {
                this.HandlingCahceledEvent(this, new FenreRelSimpleEventArgs());
            }
        }
    }
}
