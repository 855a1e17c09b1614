/*
 * Draws a small indicator in OnRender: text at (15, 0) in the control's font and foreground, and a
 * 10 by 10 square at (2, 2) filled with LedColor and outlined in black at 0.5 width. The square
 * ends at x 12, so it sits left of the text. The setters invalidate the visual, so a new color or
 * text is shown on the next render.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for Led.xaml
    /// </summary>
    public partial class Led : UserControl
    {
        /// <summary>
        /// Null until LedColor is set, and a null fill brush draws only the outline.
        /// </summary>
        Brush m_LedColor;
        string m_Text = "";

        public Led()
        {
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            FormattedText ft = new FormattedText(m_Text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(FontFamily.ToString()),
                FontSize,
                Foreground);

            drawingContext.DrawText(ft, new Point(15, 0));

            Pen p = new Pen(Brushes.Black, 0.5);
            Rect rec = new Rect(2, 2, 10, 10);
            drawingContext.DrawRectangle(m_LedColor, p, rec);
        }

        /// <summary>
        /// The setter requests a redraw, so a new color is shown at once.
        /// </summary>
        public Brush LedColor
        {
            get { return m_LedColor; }
            set { m_LedColor = value; InvalidateVisual(); }
        }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; InvalidateVisual(); }
        }
    }
}
