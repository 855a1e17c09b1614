using System;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Wraps one ChartDataSource. Nothing checks it for null.
    /// </summary>
    public class ChartDataSource_EventArgs : EventArgs
    {
        public ChartDataSource TheChartDataSource;

        public ChartDataSource_EventArgs(ChartDataSource chartDataSource)
        {
            TheChartDataSource = chartDataSource;
        }
    }
}
