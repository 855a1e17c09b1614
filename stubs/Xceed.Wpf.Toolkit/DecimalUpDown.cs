// Stand-in for DecimalUpDown of the Xceed Extended WPF Toolkit (Xceed.Wpf.Toolkit), which no package
// registry here serves. It holds only what BelviVo's DataControlsDownloader and DataControlsUploader
// use: the control type named DecimalUpDown, its Text and (from FrameworkElement) its DataContext.
namespace Xceed.Wpf.Toolkit
{
    public class DecimalUpDown : System.Windows.Controls.Control
    {
        public string Text { get; set; }
    }
}
