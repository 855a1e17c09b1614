/*
 * Lays out a horizontal bar of read-only text boxes that behave like tab buttons, one of which can
 * be marked as selected. Each AddButton call wraps a TextBox in a Viewbox, appends it to BAR_Main
 * and re-runs DrawButtons, which divides the control's Width evenly among all children. A real
 * mouse click and the programmatic ClickButton both go through HandleClickEvent, which repaints
 * the highlight, stores SelectedText and raises ButtonClickedEvent with the clicked text.
 */
using System;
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
        /// Raised after the highlight and SelectedText are updated, with this control as sender and
        /// the button text in FenreRelSimpleEventArgs.
        /// </summary>
        public event SimpleEvent ButtonClickedEvent;

        public string SelectedText
        {
            get;
            set;
        }

        public FenreRelButtonsLikeTableBar()
        {
            InitializeComponent();
        }

        public void AddButton(string buttonText)
        {
            Viewbox button = new Viewbox();
            button.Stretch = Stretch.Fill;
            TextBox textBox = new TextBox();
            textBox.Text = buttonText;
            // Preview mouse-down is used so the click is seen before the TextBox's own mouse
            // handling runs.
            textBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ClickedEvent);
            textBox.MouseEnter += new MouseEventHandler(TextBox_MouseEnter);
            button.Child = textBox;
            BAR_Main.Children.Add(button);
            // Every existing button is resized whenever one is added, so all widths stay equal.
            DrawButtons();
        }

        /// <summary>
        /// Only removes the children and does not redraw or reset SelectedText.
        /// </summary>
        public void ClearButtons()
        {
            BAR_Main.Children.Clear();
        }

        private void DrawButtons()
        {
            // Width is shared equally, e.g. a Width of 300 with 3 buttons gives 100 each at lefts
            // 0, 100 and 200.
            double buttonWidth = this.Width / BAR_Main.Children.Count;
            double buttonLeft = 0;
            foreach (Viewbox viewBox in BAR_Main.Children)
            {
                TextBox textBox = (TextBox)viewBox.Child;
                viewBox.Width = buttonWidth;
                viewBox.Height = this.Height;
                textBox.Width = viewBox.Width;
                textBox.TextAlignment = TextAlignment.Center;
                textBox.Background = this.Background;
                textBox.BorderThickness = new Thickness(1);
                textBox.BorderBrush = Brushes.DarkGray;
                textBox.IsReadOnly = true;
                // Positions are set as Canvas attached coordinates, so they assume BAR_Main lays
                // out its children as a Canvas.
                Canvas.SetLeft(viewBox, buttonLeft);
                Canvas.SetTop(viewBox, 0);
                buttonLeft += buttonWidth;
            }
        }

        private void ClickedEvent(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the TextBox's own mouse-down handling, so no text
            // caret or selection starts.
            e.Handled = true;
            HandleClickEvent((TextBox)sender);
            
        }

        private void HandleClickEvent(TextBox clickedButton)
        {
            //背景色
            foreach (Object item in BAR_Main.Children)
            {
                ((TextBox)((Viewbox)item).Child).Background = this.Background;
            }
            //被选择的点击按钮的背景色
            clickedButton.Background = new SolidColorBrush(Colors.Gray);
            // The opacity is set on the brush created just above, so no other button's background
            // is affected.
            clickedButton.Background.Opacity = 0.2;
            //保存
            SelectedText = clickedButton.Text;
            if (this.ButtonClickedEvent != null)
            {
                ButtonClickedEvent(this, new FenreRelSimpleEventArgs(clickedButton.Text));
            }
        }

        public void ClickButton(string buttonText)
        {
            foreach (Object item in BAR_Main.Children)
            {
                TextBox aButton = (TextBox)((Viewbox)item).Child;
                // Every button whose text matches is handled in turn, so with duplicate texts the
                // last match keeps the highlight and the final SelectedText.
                if (aButton.Text == buttonText)
                {
                    HandleClickEvent(aButton);
                }
            }
        }

        private void TextBox_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Control)sender).Cursor = Cursors.Arrow;
        }
    }
}
