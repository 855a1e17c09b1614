/*
 * A WPF user control that turns button clicks and a checkbox into SimpleEvent notifications for a
 * host, and lets the host set the button states, progress bar and status text. It starts disabled,
 * and Connect enables it with the buttons ready and the status hidden. A start click shows the
 * status, resets progress to zero and locks the start and upload buttons while freeing Force
 * Trigger, then raises its event. The host then reports progress and calls RecordingEnded or
 * ProcessEnded to return to idle.
 */
using System.Windows;
using System.Windows.Controls;

using PriveVel;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Interaction logic for DataRecordingControl.xaml
    /// </summary>
    public partial class DataRecordingControl : UserControl
    {
        /// <summary>
        /// Each event is raised only when it has subscribers, with this control as sender.
        /// </summary>
        public event SimpleEvent StartRecordingAndShowGraphPressedEvent;
        public event SimpleEvent StartRecordingPressedEvent;
        public event SimpleEvent UploadRecordingPressedEvent;
        public event SimpleEvent StopPressedEvent;
        public event SimpleEvent ForceTriggerPressedEvent;
        public event SimpleEvent FreezAxesChangedEvent;

        public DataRecordingControl()
        {
            InitializeComponent();
            // Stays disabled until Connect, so no button can raise events before a connection
            // exists.
            this.IsEnabled = false;
        }

        public void Connect()
        {
            this.IsEnabled = true;

            SetButtonsIsReady(true);
            SetStatusVisibility(Visibility.Hidden);
        }

        /// <summary>
        /// Only disables the whole control; isCommunicationError is not read, and button and status
        /// states are left as they were until the next Connect resets them.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            this.IsEnabled = false;
        }

        public void SetButtonsIsReady(bool isEnable)
        {
            BTN_StartRecordingAndShowGraph.IsEnabled = isEnable;
            BTN_StartRecording.IsEnabled = isEnable;
            BTN_Upload.IsEnabled = isEnable;
            // Force Trigger is the inverse: passing false, as during a recording, enables it while
            // start and upload are disabled, and true gives the reverse.
            BTN_ForceTrigger.IsEnabled = !isEnable;
        }

        public void SetStatusVisibility(Visibility visibility)
        {
            progressBar.Visibility = visibility;
            TBOX_Status.Visibility = visibility;
        }

        /// <summary>
        /// Unlike SetStatusVisibility, this leaves the progress bar as it is.
        /// </summary>
        public void SetStatusDescriptionVisibility(Visibility visibility)
        {
            TBOX_Status.Visibility = visibility;
        }

        public string Status
        {
            set { TBOX_Status.Content = value; }
        }

        /// <summary>
        /// Write-only; the value is passed straight to the progress bar.
        /// </summary>
        public double SetProgressBarValue
        {
            set { progressBar.Value = value; }
        }

        /// <summary>
        /// Hides only the progress bar, so the status text stays visible, and disables the start
        /// and upload buttons without touching Force Trigger, unlike SetButtonsIsReady.
        /// </summary>
        public void RecordingEnded()
        {
            progressBar.Visibility = Visibility.Hidden;
            BTN_StartRecordingAndShowGraph.IsEnabled = false;
            BTN_StartRecording.IsEnabled = false;
            BTN_Upload.IsEnabled = false;
        }

        /// <summary>
        /// Back to idle: status and bar hidden, start and upload enabled, Force Trigger disabled.
        /// </summary>
        public void ProcessEnded()
        {
            SetStatusVisibility(Visibility.Hidden);
            SetButtonsIsReady(true);
        }

        private void BTN_StartRecording_Click(object sender, RoutedEventArgs e)
        {
            SetStatusVisibility(Visibility.Visible);
            SetButtonsIsReady(false);
            // Reset before the event is raised, so the host's progress updates start from zero.
            progressBar.Value = 0;

            if (StartRecordingPressedEvent != null)
            {
                StartRecordingPressedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Upload and stop leave button and status state unchanged; the host decides what follows.
        /// </summary>
        private void BTN_Upload_Click(object sender, RoutedEventArgs e)
        {
            if (UploadRecordingPressedEvent != null)
            {
                UploadRecordingPressedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void BTN_Stop_Click(object sender, RoutedEventArgs e)
        {
            if (StopPressedEvent != null)
            {
                StopPressedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void BTN_ForceTrigger_Click(object sender, RoutedEventArgs e)
        {
            if (ForceTriggerPressedEvent != null)
            {
                ForceTriggerPressedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void BTN_StartRecordingAndShowGraph_Click(object sender, RoutedEventArgs e)
        {
            SetStatusVisibility(Visibility.Visible);
            SetButtonsIsReady(false);
            progressBar.Value = 0;

            if (StartRecordingAndShowGraphPressedEvent != null)
            {
                StartRecordingAndShowGraphPressedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        public bool IsAutoRecording
        {
            // IsChecked is nullable for three-state checkboxes; null reads as false.
            get { return CHECK_ContinueRecording.IsChecked ?? false; }
            set { CHECK_ContinueRecording.IsChecked = value; }
        }


        public bool IsFreezeAxes
        {
            get { return CHECK_FreezeAxes.IsChecked ?? false; }
            set { CHECK_FreezeAxes.IsChecked = value; }
        }

        private void CHECK_FreezeAxes_Checked(object sender, RoutedEventArgs e)
        {
            if (FreezAxesChangedEvent != null)
            {
                // The new state travels as the string "True" or "False", not as a bool.
                FreezAxesChangedEvent(this, new FenreRelSimpleEventArgs("True"));
            }
        }

        private void CHECK_FreezeAxes_Unchecked(object sender, RoutedEventArgs e)
        {
            if (FreezAxesChangedEvent != null)
            {
                FreezAxesChangedEvent(this, new FenreRelSimpleEventArgs("False"));
            }
        }
    }
}
