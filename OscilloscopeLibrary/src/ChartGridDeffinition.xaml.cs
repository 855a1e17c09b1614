using System.Windows.Controls;
using System.Windows.Media;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Edits a chart's grid: whether the lines show, how many there are and their colour
    /// (#AARRGGBB).
    /// </summary>
    public partial class ChartGridDeffinition : UserControl
    {
        public ChartGridDeffinition()
        {
            InitializeComponent();
        }

        public void GetDataFromChart(ChartData chartData)
        {
            CHECK_GridLinesIsVisible.IsChecked = chartData.GridLines_IsVisible;
            TBOX_NumOfHorizontalLines.Text = chartData.GridLines_NumOfHorizontalLines.ToString();
            TBOX_NumOfVerticalLines.Text = chartData.GridLines_NumOfVerticalLines.ToString();
            TBOX_GridLinesColor.Text = chartData.GridLinesColor.ToString();
        }

        /// <summary>
        /// A number or colour that can't be read leaves the chart's value as it was.
        /// </summary>
        public void SetDataToChart(ref ChartData chartData)
        {
            if (chartData == null)
            {
                return;
            }
            chartData.GridLines_IsVisible = CHECK_GridLinesIsVisible.IsChecked == true;
            int numOfLines;
            if (int.TryParse(TBOX_NumOfHorizontalLines.Text, out numOfLines))
            {
                chartData.GridLines_NumOfHorizontalLines = numOfLines;
            }
            if (int.TryParse(TBOX_NumOfVerticalLines.Text, out numOfLines))
            {
                chartData.GridLines_NumOfVerticalLines = numOfLines;
            }
            try
            {
                chartData.GridLinesColor = (Color)ColorConverter.ConvertFromString(TBOX_GridLinesColor.Text);
            }
            catch
            {
            }
        }
    }
}
