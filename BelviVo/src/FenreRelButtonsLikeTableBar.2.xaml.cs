/*
 * Builds a row of clickable labels. Each AddButton call wraps a read-only TextBox in a stretched
 * Viewbox, adds it to BAR_Main and then lays out every child side by side at equal widths. A mouse
 * press on a label, or a ClickButton call with matching text, goes through HandleClickEvent. That
 * method resets each label to the control's background, tints the chosen one, stores its text in
 * SelectedText and raises ButtonClickedEvent with that text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PriveVel;

namespace BelviVo
{
    /// <summary>
    /// FenreRelButtonsLikeTableBar.xaml 的交互逻辑
    /// </summary>
    public partial class FenreRelButtonsLikeTableBar : UserControl
    {
        /// <summary>
        /// Raised with a FenreRelSimpleEventArgs that carries the clicked label's text, after
        /// SelectedText has been updated.
        /// </summary>
        public event SimpleEvent ButtonClickedEvent;

        public FenreRelButtonsLikeTableBar()
        {
            InitializeComponent();
        }

        public void AddButton(string buttonText)
        {
            Viewbox tempContainer = new Viewbox();
            tempContainer.Stretch = Stretch.Fill;
            TextBox tempText = new TextBox();
            tempText.Text = buttonText;
            tempContainer.Child = tempText;
            BAR_Main.Children.Add(tempContainer);

            DrawButtons();
        }

        public void ClearButtons()
        {
            // Removes the labels but leaves SelectedText unchanged, so it still holds the last
            // chosen text.
            BAR_Main.Children.Clear();
        }

        private void DrawButtons()   //draw the child viewbox with buttn
        {
            // Splits the control's width equally: Width 300 with three labels gives each a width
            // of 100, placed at left offsets 0, 100 and 200. AddButton calls this only after
            // adding a child, so Count is at least one on that path.
            double viewboxWidths = this.Width/ BAR_Main.Children.Count;
            double leftOffset = 0;
            TextBox tempTextBox;
            foreach (Viewbox view in BAR_Main.Children)
            {
                tempTextBox = (TextBox)view.Child;
                view.Width = viewboxWidths;
                view.Height = this.Height;
                tempTextBox.Width = view.Width;
                tempTextBox.TextAlignment = TextAlignment.Center;
                tempTextBox.Background = this.Background;
                tempTextBox.BorderThickness = new Thickness(1);
                tempTextBox.BorderBrush = Brushes.DarkGray;
                tempTextBox.IsReadOnly = true;
                tempTextBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ClickedEvent);
                tempTextBox.MouseEnter += new MouseEventHandler(TextBox_MouseEnter);
                Canvas.SetLeft(view, leftOffset);
                Canvas.SetTop(view, 0);
                leftOffset += viewboxWidths;
            }
        }

        private void ClickedEvent(object sender,MouseButtonEventArgs e)
        {
            // Marking the preview event handled stops the TextBox from going on to process the
            // press itself.
            e.Handled = true;
            HandleClickEvent((TextBox)sender);
        }

        private void HandleClickEvent(TextBox clickedButton)
        {
            TextBox tempTextBox;         //reset the color of the buttons
            // Every label goes back to the control's background first, so only the clicked one
            // stays highlighted.
            foreach (Viewbox view in BAR_Main.Children)
            {
                tempTextBox = (TextBox)view.Child;
                tempTextBox.Background = this.Background;
            }

            clickedButton.Background = new SolidColorBrush(Colors.Gray);   //hight light the pressed button
            clickedButton.Background.Opacity = 0.2;

            this.SelectedText=clickedButton.Text;

            //Invoke the inner click event
            if (ButtonClickedEvent != null)
            {
                ButtonClickedEvent(this, new FenreRelSimpleEventArgs(clickedButton.Text));
            }
        }

        //Invokes an outside buton click event
        public void ClickButton(string buttonText)
        {
            TextBox tempTextBox;
            foreach (Viewbox view in BAR_Main.Children)
            {
                tempTextBox = (TextBox)view.Child;
                // If several labels share the same text, each is handled in turn, so the last
                // match stays highlighted and the event fires once per match.
                if (tempTextBox.Text == buttonText)
                {
                    HandleClickEvent(tempTextBox);
                }
            }
        }

        private string selectedText;
        public string SelectedText
        {
            get { return selectedText;}
            set { selectedText=value;}
        }

        /// <summary>
        /// Shows the arrow cursor over the read-only labels instead of the TextBox's usual text
        /// cursor.
        /// </summary>
        private void TextBox_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((Control)sender).Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}
