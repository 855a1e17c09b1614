/*
 * Draws a small square LED with a caption to its right. It paints itself in OnRender, and setting
 * either LedColor or Text calls InvalidateVisual, so the control redraws with the new values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for Led.xaml
    /// </summary>
    public partial class Led : UserControl
    {

        /// <summary>
        /// While this is null, the square is drawn only as a black outline with no fill.
        /// </summary>
        Brush m_LedColor = null;
        string m_Text = "";

        public Led()
        {
            InitializeComponent();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            FormattedText m_FormattedText = new FormattedText(m_Text,
                CultureInfo.CurrentCulture,
                   FlowDirection.LeftToRight,
                   new Typeface(this.FontFamily.ToString()),
                   this.FontSize,
                   this.Foreground);

            // The caption starts at x = 15, just right of the square, which spans x 2 to 12.
            drawingContext.DrawText(m_FormattedText, new Point(15, 0));

            // A thin black border keeps the LED visible against any background and for any fill
            // colour.
            Pen pen = new Pen(Brushes.Black, 0.5);

            Rect rectangle = new Rect(2,2,10,10);
            drawingContext.DrawRectangle(m_LedColor, pen, rectangle);
        }

        public Brush LedColor
        {
            get { return m_LedColor; }
            // This requests a redraw, so the new colour is shown at once.
            set { m_LedColor = value; InvalidateVisual(); }
        }
        public string Text
        {
            get { return m_Text; }
            // Setting the caption also schedules a redraw.
            set { m_Text = value; InvalidateVisual(); }
        }
    }
}
