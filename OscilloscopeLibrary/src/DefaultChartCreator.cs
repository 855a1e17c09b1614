using System.Collections.Generic;
using System.Windows.Media;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Builds the chart a recording is shown in when no template is used.
    /// </summary>
    public class DefaultChartCreator
    {
        /// <summary>
        /// One chart with a line per recorded parameter against the "Time" vector. The lines are
        /// named as the uploaded data sources are, by ParameterData.ToString(), so they are found
        /// by title when the graph file is read.
        /// </summary>
        public ChartData GetDefaultChart(List<ParameterData> recordedParameters)
        {
            ChartData chartData = new ChartData();
            chartData.ChartIndex = 1;
            chartData.ChartTitle = "New Chart 1";
            chartData.FrameBackgroundColor = Colors.White;
            chartData.GridLinesColor = Color.FromRgb(111, 111, 111);
            chartData.GridLines_NumOfHorizontalLines = 5;
            chartData.GridLines_NumOfVerticalLines = 5;
            chartData.GridLines_IsVisible = true;
            chartData.ChartXAxis = new ChartDataSource();
            chartData.ChartXAxis.Title = "Time";
            chartData.ChartLines = new List<ChartDataSource>();
            for (int i = 0; i < recordedParameters.Count; i++)
            {
                ChartDataSource chartLine = new ChartDataSource();
                chartLine.Title = recordedParameters[i].ToString();
                chartLine.Color = (Color)ColorConverter.ConvertFromString(TemplateFileHandler.m_OptionalColors[i % TemplateFileHandler.m_OptionalColors.Count]);
                chartData.ChartLines.Add(chartLine);
            }
            return chartData;
        }
    }
}
