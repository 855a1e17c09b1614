using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanleRia;

namespace BelviVo
{
    /// <summary>
    /// Switch.xaml 的交互逻辑
    /// </summary>
    public partial class Switch : UserControl
    {
        /// <summary>
        /// The switch starts out showing the off image.
        /// </summary>
        ImageSource m_ImageSource = Parameter.Instance.m_ImageSwitchOff;
        string m_Text = "";

        public Switch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The image is drawn after the text, so the 30x30 image at (2,2) covers the start of the
        /// text drawn at x=15.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            FormattedText ft = new FormattedText(m_Text,
                                                System.Globalization.CultureInfo.CurrentCulture,
                                                FlowDirection.LeftToRight,
                                                new Typeface(this.FontFamily.ToString())
                                                ,
                                                this.FontSize,this.Foreground);
            drawingContext.DrawText(ft, new Point(15, 0));
            Rect r = new Rect(2, 2, 30, 30);
            drawingContext.DrawImage(m_ImageSource, r);
        }

        /// <summary>
        /// 图像更新
        /// </summary>
        public ImageSource MyImageSource
        {
            // Setting this requests a redraw so the new image is shown.
            get { return m_ImageSource; }
            set { m_ImageSource = value; InvalidateVisual(); }
        }

        /// <summary>
        /// 文本更新
        /// </summary>
        public string Text
        {
            // As with the image, a new value requests a redraw.
            get { return m_Text; }
            set { m_Text = value; InvalidateVisual(); }
        }
    }
}
