/*
 * Draws a small picture with a caption to its right, for showing one input or output state. It
 * paints itself in OnRender, without bindings, and each property setter calls InvalidateVisual so
 * the change shows at once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;
using PriveVel;
using LanleRia;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for IOImage.xaml
    /// </summary>
    public partial class IOImage : UserControl
    {

        /// <summary>
        /// Starts with the light-off image taken from the shared Parameter singleton.
        /// </summary>
        ImageSource m_ImageSource = Parameter.Instance.m_ImageSourceLightOff;
        string m_Text = "";

        public IOImage()
        {
            InitializeComponent();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The text is rebuilt on each render from the control's current font, size and
            // foreground.
            FormattedText m_FormattedText = new FormattedText(m_Text,
                CultureInfo.CurrentCulture,
                   FlowDirection.LeftToRight,
                   new Typeface(this.FontFamily.ToString()),
                   this.FontSize,
                   this.Foreground);

            // The caption starts at x = 15, while the 30-pixel image drawn next covers x 2 to 32,
            // so the two overlap and the image is painted on top.
            drawingContext.DrawText(m_FormattedText, new Point(15, 0));

            Rect rectangle = new Rect(2, 2, 30, 30);
            drawingContext.DrawImage(m_ImageSource, rectangle);
        }

        public ImageSource MyImageSource
        {
            get { return m_ImageSource; }
            // This setter requests a redraw, so the new image is shown at once.
            set { m_ImageSource = value; InvalidateVisual(); }

        }
        public string Text
        {
            get { return m_Text; }
            // Setting the text also schedules a redraw.
            set { m_Text = value; InvalidateVisual(); }
        }
    }
}
