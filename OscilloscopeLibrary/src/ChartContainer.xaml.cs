using System.Drawing;
using System.Windows.Controls;
using PriveVel;
using ZedGraph;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Shows one ChartData in a ZedGraphWrapper and passes the chart's events on to the chart list.
    /// </summary>
    public partial class ChartContainer : UserControl
    {
        public event ChartDataEvent PropertiesEvent;
        public event ZedGraphWrapperMouseEventHandler ZedGraphMouseMoveEvent;
        public event ZedGraphWrapperMouseEventHandler ZedGraphMouseDownEvent;
        public event ZedGraphWrapperMouseEventHandler ZedGraphMouseUpEvent;
        public event ZedGraphWrapperSimpleEventHandler SetConnectedXEvent;
        public event ZedGraphWrapperZoomEventHandler ZoomEventForConnectedX;
        public event MarkersDeltaChangedEvent CurrentMarkerDataEvent;

        private ChartData m_ChartData;

        public ChartContainer()
        {
            InitializeComponent();
            // Each wrapper event is re-raised only when this container has subscribers, since
            // invoking a null delegate throws.
            ZedGraphWrapperControl.ZedGraphMouseMoveEvent += (chartTitle, xAxisTitle, e) => { if (ZedGraphMouseMoveEvent != null) ZedGraphMouseMoveEvent(chartTitle, xAxisTitle, e); };
            ZedGraphWrapperControl.ZedGraphMouseDownEvent += (chartTitle, xAxisTitle, e) => { if (ZedGraphMouseDownEvent != null) ZedGraphMouseDownEvent(chartTitle, xAxisTitle, e); };
            ZedGraphWrapperControl.ZedGraphMouseUpEvent += (chartTitle, xAxisTitle, e) => { if (ZedGraphMouseUpEvent != null) ZedGraphMouseUpEvent(chartTitle, xAxisTitle, e); };
            ZedGraphWrapperControl.SetConnectedXEvent += (chartTitle, xAxisTitle, e) => { if (SetConnectedXEvent != null) SetConnectedXEvent(chartTitle, xAxisTitle, e); };
            ZedGraphWrapperControl.ZoomEventForConnectedX += (chartTitle, xAxisTitle, rect) => { if (ZoomEventForConnectedX != null) ZoomEventForConnectedX(chartTitle, xAxisTitle, rect); };
            ZedGraphWrapperControl.MarkersSetEvent += (sender, e) => { if (CurrentMarkerDataEvent != null) CurrentMarkerDataEvent(sender, e); };
            // The chart's properties menu puts the container in properties mode until the chart
            // list hands the edited data back through ContainerChartData.
            ZedGraphWrapperControl.PropertiesEvent += (sender, e) =>
            {
                // The flag is set before PropertiesEvent is raised, so handlers already see the
                // container in properties mode.
                IsInPropertiesMode = true;
                // Before ContainerChartData is first set, the event carries null data.
                if (PropertiesEvent != null) PropertiesEvent(this, new ChartData_EventArgs(m_ChartData));
            };
        }

        public bool IsInPropertiesMode { get; set; }

        /// <summary>
        /// Setting it redraws the chart: title, lines against the chart's X axis, colours, grid,
        /// X scale, link state, markers, riders and zoom.
        /// </summary>
        public ChartData ContainerChartData
        {
            get { return m_ChartData; }
            set
            {
                // value must not be null: the title line below dereferences it.
                m_ChartData = value;
                // Clear comes before anything is added, so lines and settings from the previous
                // data do not stay under the new ones.
                ZedGraphWrapperControl.Clear();
                ZedGraphWrapperControl.SetChartTitle(value.ChartTitle ?? "");
                ZedGraphWrapperControl.IsPropertiesEnabled(value.IsPropertiesEnabled);
                if (value.ChartXAxis != null)
                {
                    ZedGraphWrapperControl.X_AxisTitle = value.ChartXAxis.Title;
                }
                // Lines are drawn only when the line list, the X axis and its data all exist. A
                // line without Data is skipped and the rest are still drawn.
                if (value.ChartLines != null && value.ChartXAxis != null && value.ChartXAxis.Data != null)
                {
                    foreach (ChartDataSource chartLine in value.ChartLines)
                    {
                        if (chartLine.Data == null)
                        {
                            continue;
                        }
                        ZedGraphWrapperControl.AddLine(value.ChartXAxis.Data, chartLine.Data, ToDrawingColor(chartLine.Color), chartLine.Title, chartLine.LineStyle);
                    }
                }
                ZedGraphWrapperControl.SetChartColor(ToDrawingColor(value.FrameBackgroundColor));
                ZedGraphWrapperControl.SetGridLinesColor(ToDrawingColor(value.GridLinesColor));
                ZedGraphWrapperControl.IsHorizontalLinesVisible(value.GridLines_IsVisible);
                // One flag drives both the horizontal and the vertical grid lines.
                ZedGraphWrapperControl.IsVerticalLinesVisible(value.GridLines_IsVisible);
                ZedGraphWrapperControl.IsXAxisLogarithmic(value.IsXLogarithmic);
                ZedGraphWrapperControl.SetConntedXEventHandler(value.IsConnectedX);
                // A null marker or rider list leaves whatever the wrapper already holds. It is not
                // reset here.
                if (value.GraphMarkerData != null)
                {
                    ZedGraphWrapperControl.GraphMarkerData = value.GraphMarkerData;
                }
                if (value.GraphRidersData != null)
                {
                    ZedGraphWrapperControl.GraphRidersData = value.GraphRidersData;
                }
                // The zoom is applied last, after the lines and the X scale. Its double fields are
                // narrowed to float.
                if (value.ChartZoomRect != null)
                {
                    ZedGraphWrapperControl.SetZoom(new RectangleF((float)value.ChartZoomRect.Left, (float)value.ChartZoomRect.Top, (float)value.ChartZoomRect.Width, (float)value.ChartZoomRect.Height));
                }
            }
        }

        /// <summary>
        /// The visible range as (XMin, YMin, XSpan, YSpan).
        /// </summary>
        public RectangleF CurrentZoom
        {
            get { return ZedGraphWrapperControl.GetZoom(); }
            set { ZedGraphWrapperControl.SetZoom(value); }
        }

        /// <summary>
        /// Passes a WinForms mouse event to the wrapper through its simulation call instead of a
        /// real mouse action.
        /// </summary>
        public void FromZedGraph_MouseUpEvent(System.Windows.Forms.MouseEventArgs e)
        {
            ZedGraphWrapperControl.MouseUpEventSimulation(e);
        }

        public void FromZedGraph_MouseDownEvent(System.Windows.Forms.MouseEventArgs e)
        {
            ZedGraphWrapperControl.MouseDownEventSimulation(e);
        }

        public void FromZedGraph_MouseMoveEvent(System.Windows.Forms.MouseEventArgs e)
        {
            ZedGraphWrapperControl.MouseMoveEventSimulation(e);
        }

        /// <summary>
        /// Another chart's link state ("True"/"False") is taken without telling the others again.
        /// </summary>
        public void FromZedGraph_SetConnectedXEvent(FenreRelSimpleEventArgs e)
        {
            // bool.Parse accepts "True" or "False" in any case, with surrounding white space. Any
            // other text throws FormatException.
            ZedGraphWrapperControl.SetConntedXEventHandler(bool.Parse(e.Message));
        }

        public void FromZedGraph_ZoomEventForConnectedX(RectangleF zoomRect)
        {
            ZedGraphWrapperControl.ZoomSimulation(zoomRect);
        }

        public void SetConnected()
        {
            ZedGraphWrapperControl.SetConncetedX(true);
        }

        public void SetVerticalMarkers()
        {
            ZedGraphWrapperControl.SetMarker(GraphMarkersType.VerticalMarkers);
        }

        private static System.Drawing.Color ToDrawingColor(System.Windows.Media.Color color)
        {
            // Alpha is carried over, so a transparent WPF colour stays transparent.
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
