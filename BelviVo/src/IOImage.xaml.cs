/*
 * Draws its content directly in OnRender instead of through child elements: text at (15, 0) in the
 * control's font and foreground, then an image in a 30 by 30 box at (2, 2). The image is drawn
 * second and spans x 2 to 32, so it covers any text in that range. The setters invalidate the
 * visual, so a change is shown on the next render.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanleRia;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for IOImage.xaml
    /// </summary>
    public partial class IOImage : UserControl
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the image is read from
        /// Parameter.Instance when each instance is created, before InitializeComponent.
        /// </summary>
        ImageSource m_ImageSource = Parameter.Instance.m_ImageSourceLightOff;
        string m_Text = "";

        public IOImage()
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
            Rect rec = new Rect(2, 2, 30, 30);
            drawingContext.DrawImage(m_ImageSource, rec);
        }

        /// <summary>
        /// The setters request a redraw, so a new image or text is shown at once.
        /// </summary>
        public ImageSource MyImageSource
        {
            get { return m_ImageSource; }
            set { m_ImageSource = value; InvalidateVisual(); }
        }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; InvalidateVisual(); }
        }
    }
}
