using System;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Wraps one ChartData. ChartContainer passes its current data, which can be null.
    /// </summary>
    public class ChartData_EventArgs : EventArgs
    {
        public ChartData TheChartData;

        public ChartData_EventArgs(ChartData chartData)
        {
            TheChartData = chartData;
        }
    }
}
