using System.Collections.Generic;
using System.Windows.Media;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// One chart of a graph file: its lines, X axis, look, zoom, markers and riders.
    /// </summary>
    public class ChartData
    {
        public string ChartTitle { get; set; }
        public int ChartIndex { get; set; }
        //! the chart's properties menu is on unless a chart turns it off (as the Bode charts do)
        public bool IsPropertiesEnabled { get; set; } = true;
        public ChartDataSource ChartXAxis { get; set; }
        public List<ChartDataSource> ChartLines { get; set; }
        public bool IsConnectedX { get; set; }
        public Color FrameBackgroundColor { get; set; }
        public Color GridLinesColor { get; set; }
        public bool IsXLogarithmic { get; set; }
        public int GridLines_NumOfHorizontalLines { get; set; }
        public int GridLines_NumOfVerticalLines { get; set; }
        public bool GridLines_IsVisible { get; set; }
        public int ChartVisualMode { get; set; }
        public ChartZoomTypes ChartZoom { get; set; }
        public ZoomRect ChartZoomRect { get; set; }
        //! fields, because GraphFileHandler fills them through ref
        public MarkerData GraphMarkerData = new MarkerData();
        public RidersData GraphRidersData = new RidersData();

        public ChartData() { }

        /// <summary>
        /// The copy has its own ChartLines list; the lines, X axis, zoom, marker and rider objects
        /// are shared with other.
        /// </summary>
        public ChartData(ChartData other)
        {
            ChartTitle = other.ChartTitle;
            ChartIndex = other.ChartIndex;
            IsPropertiesEnabled = other.IsPropertiesEnabled;
            ChartXAxis = other.ChartXAxis;
            ChartLines = other.ChartLines == null ? null : new List<ChartDataSource>(other.ChartLines);
            IsConnectedX = other.IsConnectedX;
            FrameBackgroundColor = other.FrameBackgroundColor;
            GridLinesColor = other.GridLinesColor;
            IsXLogarithmic = other.IsXLogarithmic;
            GridLines_NumOfHorizontalLines = other.GridLines_NumOfHorizontalLines;
            GridLines_NumOfVerticalLines = other.GridLines_NumOfVerticalLines;
            GridLines_IsVisible = other.GridLines_IsVisible;
            ChartVisualMode = other.ChartVisualMode;
            ChartZoom = other.ChartZoom;
            ChartZoomRect = other.ChartZoomRect;
            GraphMarkerData = other.GraphMarkerData;
            GraphRidersData = other.GraphRidersData;
        }
    }
}
