/*
 * Hosts a ZedGraph chart inside a WPF user control through a Windows Forms host, and adds
 * oscilloscope-style interaction on top of it: zoom modes, measuring, markers, riders, and status
 * labels that show the cursor position and deltas. Mouse and zoom activity on one chart is sent
 * out through events keyed by pane title and X-axis title. The Simulation methods let a
 * coordinating caller replay that activity on linked charts, and two flags keep a chart from
 * echoing its own events. Several load routines fill the pane from shared lists on the Parameter
 * class, restyle the axes, re-attach the mouse handlers and mark the control loaded, which
 * releases any rider setting queued before load. A background thread polls a shared flag once a
 * second and, while it is set, rebuilds the chart on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;    //Thumb的名字空间
using System.Windows.Media;
using System.Windows.Forms;
using System.Threading;
using System.Timers;

using ZedGraph;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanleRia;
using PriveVel;

using Color = System.Drawing.Color;
using Brushes = System.Windows.Media.Brushes;
using DashStyle = System.Drawing.Drawing2D.DashStyle;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// MutiAisel2.xaml 的交互逻辑
    /// </summary>
    public partial class MutiAisel2 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised only for real mouse moves while X is connected, because a replayed move returns
        /// from the handler before reaching the raise. The first two arguments are the pane title
        /// and the X-axis title, which together identify the sending chart.
        /// </summary>
        public event MutiAisel2MouseEventHandler ZedGraphMouseMoveEvent;
        /// <summary>
        /// Press and release are forwarded only while X is connected, horizontal zoom is enabled
        /// and measuring is off. Otherwise they are recorded in the private event lists instead.
        /// </summary>
        public event MutiAisel2MouseEventHandler ZedGraphMouseDownEvent;
        public event MutiAisel2MouseEventHandler ZedGraphMouseUpEvent;
        /// <summary>
        /// Raised after every zoom with the new range as a rectangle whose Y is the Y minimum and
        /// whose height is the Y span.
        /// </summary>
        public event MutiAisel2ZoomEventHandler ZoomEvent;
        /// <summary>
        /// Carries the same rectangle as ZoomEvent, but only while X is connected; InitConnectedX
        /// also raises it when the link is toggled.
        /// </summary>
        public event MutiAisel2ZoomEventHandler ZoomEventForConnectedX;
        /// <summary>
        /// Announces a link change, with the new state passed as the text "True" or "False".
        /// </summary>
        public event MutiAise12SimpleEventHandler SetConnectedXEvent;
        public event SimpleEvent PropertiesEvent;
        public event SimpleEvent ZoomModeChangedEvent;
        /// <summary>
        /// Raised with null args when the marker type is set, and with the delta args whenever the
        /// markers move.
        /// </summary>
        public event MarkersDeltaChangedEvent MarkersSetEvent;
        /// <summary>
        /// Raised after the rider type changes and whenever a rider drag needs a redraw.
        /// </summary>
        public event SimpleEvent RidersSetEvent;

        private ZedGraph.ZedGraphControlEx m_ZedGraphControl;
        private ZedGraphContextMenuHandler m_ZedGraphContextMenuHandler;
        /// <summary>
        /// Parallel lists: the event at each index in m_MouseEventsList has its kind ("Wheel",
        /// "Down" or "Up") at the same index in m_MouseEventsTypeList. Both start null and are
        /// created by the first handler that records into them.
        /// </summary>
        private List<MouseEventArgs> m_MouseEventsList;
        private List<string> m_MouseEventsTypeList;
        /// <summary>
        /// Last rider type requested through SetRiders, kept even when creating the riders failed.
        /// </summary>
        private GraphRidersType m_GraphRidersType;
        private ZedGraph.Markers m_Marker;
        private ZedGraph.Riders m_Riders;
        /// <summary>
        /// False until one of the load routines has styled the pane and attached the handlers.
        /// While it is false, GraphRidersData only parks its value in m_RiderToSetAfterLoad.
        /// </summary>
        private Boolean m_IsLoaded;
        private RidersData m_RiderToSetAfterLoad;
        /// <summary>
        /// Y position captured from a replayed middle-button press and reused by later replayed
        /// middle-button moves.
        /// </summary>
        private int m_YForConnectedPane;

        /// <summary>
        /// Set while replaying another chart's mouse event, so that this chart's own mouse handlers
        /// return at once.
        /// </summary>
        private Boolean m_IsSimulatingMouseEvent;
        /// <summary>
        /// Set while a real mouse event is being handled, so replay requests that arrive during it
        /// are refused. Together the two flags stop a forwarded event from bouncing back and forth
        /// between linked charts.
        /// </summary>
        private Boolean m_IsRealMouseEvent;


        public int lockNum = 0;

        /// <summary>
        /// Holds the most recently constructed control; each constructor call overwrites it.
        /// </summary>
        public static MutiAisel2 instance;




        public MutiAisel2()
        {
            // Builds the chart control, puts it in the host, routes every context-menu command to
            // a handler and starts the polling thread. The mouse handlers are not attached here;
            // the load routines attach them.
            this.InitializeComponent();

            instance = this;

            m_IsLoaded = false;
            m_RiderToSetAfterLoad = null;

            m_ZedGraphControl = new ZedGraphControlEx();
            windowsFormsHost1.Child = m_ZedGraphControl;


            // Each context-menu command is routed to a handler in this class. Most of those
            // handlers act directly on the pane of m_ZedGraphControl.
            m_ZedGraphContextMenuHandler = new ZedGraphContextMenuHandler();
            m_ZedGraphContextMenuHandler.ZommModeChangedEvent += ZommModeChangedEventHandler;
            m_ZedGraphContextMenuHandler.MeasureEvent += MeasureEventHandler;
            m_ZedGraphContextMenuHandler.UndoZoomEvent += UndoZoomEventHandler;
            m_ZedGraphContextMenuHandler.ResetGraphEvent += ResetGraphEventHandler;
            m_ZedGraphContextMenuHandler.ConnectedXEvent += ConnectedXEventHandler;
            m_ZedGraphContextMenuHandler.SeeAllEvent += SeeAllEventHandler;
            m_ZedGraphContextMenuHandler.PropertiesEvent += PropertiesEventHandler;
            m_ZedGraphContextMenuHandler.SetMarkerEvent += SetMarkerEventHandler;
            m_ZedGraphContextMenuHandler.ZoomToMerkersEvent += ZoomToMerkersEventHandler;
            m_ZedGraphContextMenuHandler.ResetMarkersPositionEvent += ResetMarkersPositionEventHandler;
            m_ZedGraphContextMenuHandler.SetRidersEvent += SetRidersEventHandler;
            m_ZedGraphContextMenuHandler.CopyChartImageEvent += CopyChartImageEventHandler;
            m_ZedGraphContextMenuHandler.CopyAllChartsImageEvent += CopyAllChartsImageEventHandler;
            m_ZedGraphContextMenuHandler.ResetRidersPositionEvent += ResetRidersPositionEventHandler;
            m_MouseEventsList = null;
            m_MouseEventsTypeList = null;

            m_IsSimulatingMouseEvent = false;
            m_IsRealMouseEvent = false;




            // Polls the shared flag once a second for the life of the process, and runs
            // ChartCreate on every pass while the flag stays set. Dispatcher.Invoke blocks this
            // thread until the rebuild finishes on the UI thread, because the chart may only be
            // touched from the thread that owns it.
            Thread waitOrder2 = new Thread(() =>
            {
                while (true)
                {
                    if (LanleRia.Parameter.multiOsciOrder)
                    {
                        this.Dispatcher.Invoke(new Action(() => { ChartCreate(); }));
                    }




                    Thread.Sleep(1000);
                }
            });
            // A background thread does not keep the process alive once the last foreground thread
            // ends.
            waitOrder2.IsBackground = true;
            waitOrder2.Start();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies the default styling and attaches the handlers once the control has loaded;
            // no curves are added.
            test();
        }

        //方法四：使用循环添加点到PointPairList命令及添加折线图的格式化设置，推荐使用
        //点操作方法2主要在于添加折线图，并格式化
        //一条曲线，对点进行定制化的绘制
        public void AddLine(List<double> xPointsList, List<double> pointsList, Color lineColor, string lineName, DashStyle lineStyle = DashStyle.Solid, bool isX2Axis = false, List<double> x2PointsList = null)
        {
            // When x2PointsList is given it replaces xPointsList as the X values. The Y values
            // always come from pointsList and are paired with the X values by index.
            ZedGraph.PointPairList list = null;
            if (x2PointsList == null)
            {
                list = new ZedGraph.PointPairList(xPointsList.ToArray(), pointsList.ToArray());
            }
            else
            {
                list = new ZedGraph.PointPairList(x2PointsList.ToArray(), pointsList.ToArray());
            }
            lineName = "";     //not to show
            LineItem curve = new LineItem(lineName, list, lineColor, ZedGraph.SymbolType.None);
            curve.Line.Style = lineStyle;
            m_ZedGraphControl.GraphPane.CurveList.Add(curve);


            // Lets an existing marker recompute and re-raise its readout now that another curve is
            // present.
            if (m_Marker != null)
            {
                m_Marker.UpdateDeltaChanged();
            }

            // Rescaling is skipped once the zoom stack holds two or more states. A chart the user
            // has zoomed into therefore keeps its view while lines are appended, and an unzoomed
            // chart refits to include the new line.
            if (m_ZedGraphControl.GraphPane.ZoomStack.Count < 2)
            {
                m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane);
            }
        }

        public void SetChartTitle(string title)
        {
            m_ZedGraphControl.GraphPane.Title.Text = title;
        }

        public void SetChartColor(Color chartColor)
        {
            // Equal start and end colours give a solid fill; the 0 is the gradient angle.
            m_ZedGraphControl.GraphPane.Chart.Fill = new Fill(chartColor, chartColor, 0);
        }

        public void SetGridLinesColor(Color linesColor)
        {
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.Color = linesColor;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.Color = linesColor;
        }

        public void IsHorizontalLinesVisible(Boolean isVisible)
        {
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsVisible = isVisible;
        }

        public void IsVerticalLinesVisible(Boolean isVisible)
        {
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsVisible = isVisible;
        }

        public void IsXAxisLogarithmic(Boolean isLogarithmic)
        {
            // Switching the axis type alone does not change the range, so AxisChange runs
            // afterwards to recompute the scale and ticks for the new type.
            if (isLogarithmic)
            {
                m_ZedGraphControl.GraphPane.XAxis.Type = AxisType.Log;
            }
            else
            {
                m_ZedGraphControl.GraphPane.XAxis.Type = AxisType.Linear;
            }

            m_ZedGraphControl.AxisChange();
        }

        public void Clear()
        {
            // Every curve must hold a PointPairList, or the cast throws. The points are emptied
            // before the curves themselves are removed.
            foreach (CurveItem currentCurve in m_ZedGraphControl.GraphPane.CurveList)
            {
                ((PointPairList)currentCurve.Points).Clear();
            }
            m_ZedGraphControl.GraphPane.CurveList.Clear();

            GC.Collect();                                   //强制释放前面的资源
            GC.WaitForPendingFinalizers();
            // Only schedules a repaint; the axis range is not recomputed here.
            m_ZedGraphControl.Invalidate();
        }

        public void SetZoomType(string zoomType)
        {
            // Goes through the menu handler so that the zoom flags, the status label, the menu's
            // checked mode and ZoomModeChangedEvent all follow a programmatic change. zoomType is
            // "XY", "X" or "Y".
            ZommModeChangedEventHandler(m_ZedGraphControl, new FenreRelSimpleEventArgs(zoomType));
        }

        public void SetMarker(ZedGraph.GraphMarkersType selectedMarker)
        {
            // Drops the existing marker and the per-curve crossing readouts before a new marker is
            // built, so at most one marker exists at a time.
            if (m_Marker != null)
            {
                m_Marker.Clear();
                m_Marker = null;
                m_ZedGraphControl.CurvsPositionForMarkers = null;
                m_ZedGraphControl.Invalidate();
            }

            // Default layout with no marker: the delta label occupies the shared slot, and the X
            // and Y cases below switch the slot to the marker label.
            LABEL_MarkerData.Visibility = Visibility.Hidden;
            LABEL_XYDelta.Visibility = Visibility.Visible;

            switch (selectedMarker)
            {
                case ZedGraph.GraphMarkersType.X:
                    m_Marker = new ZedGraph.Markers(m_ZedGraphControl.GraphPane, selectedMarker);
                    m_Marker.MarkersDeltaChanged += MarkersDeltaChangedHandler;         //注册Markers.MarkersDeltaChanged事件
                    // Fires MarkersDeltaChanged at once, so MarkersDeltaChangedHandler fills the
                    // marker label before the first drag.
                    m_Marker.UpdateDeltaChanged();
                    LABEL_MarkerData.Visibility = Visibility.Visible;
                    LABEL_XYDelta.Visibility = Visibility.Hidden;
                    break;
                case ZedGraph.GraphMarkersType.Y:
                    m_Marker = new ZedGraph.Markers(m_ZedGraphControl.GraphPane, selectedMarker);
                    m_Marker.MarkersDeltaChanged += MarkersDeltaChangedHandler;        //注册Markers.MarkersDeltaChanged事件
                    m_Marker.UpdateDeltaChanged();
                    LABEL_MarkerData.Visibility = Visibility.Visible;
                    LABEL_XYDelta.Visibility = Visibility.Hidden;
                    break;
                // None, or any other value, leaves the chart without a marker and with the delta
                // label showing.
                default:
                    break;
            }

            m_ZedGraphControl.Invalidate();
            // Raised with null event args here, unlike the marker-move path, which passes the
            // delta args.
            if (MarkersSetEvent != null)
            {
                MarkersSetEvent(this, null);
            }                        
        }

        public void SetRiders(ZedGraph.GraphRidersType selectedRiders)
        {
            // The requested type is stored first, so GraphRidersData reports it even if the
            // construction below fails.
            m_GraphRidersType = selectedRiders;

            if (m_Riders != null)
            {
                m_Riders.Clear();
                m_Riders = null;
            }

            // X and Y share one construction path, since the type itself is passed to the Riders
            // constructor.
            switch (selectedRiders)
            {
                case ZedGraph.GraphRidersType.X:
                case ZedGraph.GraphRidersType.Y:
                    try
                    {
                        // When construction throws Riders_XForAllCurvesNotFound_Exception, the
                        // menu choice is reset to None and a message box is shown, leaving no
                        // riders.
                        m_Riders = new Riders(m_ZedGraphControl.GraphPane, m_GraphRidersType);
                    }
                    catch (Riders_XForAllCurvesNotFound_Exception)
                    {
                        m_ZedGraphContextMenuHandler.RidersType = GraphRidersType.None;
                        System.Windows.Forms.MessageBox.Show("--", "提示");
                        m_Riders = null;
                    }

                    break;
                default:
                    break;
            }

            m_ZedGraphControl.Invalidate();
        }

        public void SetZoom(RectangleF rect)
        {
            // Reads the rectangle in GetZoom's layout: Left and Right are the X range, Top is the
            // Y minimum and Bottom is the Y maximum. An unchanged range returns without touching
            // the auto-scale flags.
            Boolean isNoZoom = rect.Left == m_ZedGraphControl.GraphPane.XAxis.Scale.Min && rect.Top == m_ZedGraphControl.GraphPane.YAxis.Scale.Min
                && rect.Right == m_ZedGraphControl.GraphPane.XAxis.Scale.Max && rect.Bottom == m_ZedGraphControl.GraphPane.YAxis.Scale.Max;
            if (isNoZoom)
            {
                return;
            }

            // Auto-scaling is switched off so that a later AxisChange keeps these limits. This
            // method does not redraw, so the caller must.
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Min = rect.Left;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Max = rect.Right;

            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Min = rect.Top;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Max = rect.Bottom;
        }

        public RectangleF GetZoom()
        {
            // Packs the view as X minimum, Y minimum, X span and Y span, narrowed to float. For X
            // 0..10 and Y -5..5 this gives (0, -5, 10, 10), whose Right is 10 and Bottom is 5,
            // which is the form SetZoom reads back.
            RectangleF rect = new RectangleF((float)m_ZedGraphControl.GraphPane.XAxis.Scale.Min
                , (float)m_ZedGraphControl.GraphPane.YAxis.Scale.Min
                , (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min)
                , (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));
            return rect;
        }

        public void SetConncetedX(Boolean isConnectedX)
        {
            // Unlike SetConntedXEventHandler, this also runs InitConnectedX, which announces the
            // change and offers this chart's range to linked charts.
            m_ZedGraphControl.IsConnectedX = isConnectedX;

            InitConnectedX();
        }

        public void IsPropertiesEnabled(Boolean isPropertiesEnabled)
        {
            m_ZedGraphContextMenuHandler.IsPropertiesEnabled = isPropertiesEnabled;
        }

        public CurveList GetAllCurves()
        {
            return m_ZedGraphControl.GraphPane.CurveList;
        }






        //=========================================================================================


        protected void zedGraphControl1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Ignored while another chart's event is being replayed here.
            if (m_IsSimulatingMouseEvent)
            {
                return;
            }

            m_IsRealMouseEvent = true;

            // Wheel events are only recorded, and only when X is not connected; this handler does
            // nothing else with them.
            if (m_ZedGraphControl.IsConnectedX == false)
            {
                if (m_MouseEventsList == null)
                {
                    m_MouseEventsList = new List<MouseEventArgs>();
                }

                if (m_MouseEventsTypeList == null)
                {
                    m_MouseEventsTypeList = new List<string>();
                }
                m_MouseEventsList.Add(e);
                m_MouseEventsTypeList.Add("Wheel");
            }

            m_IsRealMouseEvent = false;
        }

        //返回值表示事件是否结束，如果未结束，其他对象需继续作事件处理；否则结束
        private Boolean zedGraphControl1_MouseUpEvent(ZedGraph.ZedGraphControl sender, MouseEventArgs e)
        {
            // The delta readout is cleared on every release, including replayed ones, because this
            // line runs before the replay check.
            LABEL_XYDelta.Content = "";
            // A replayed release returns true at once, so no marker, rider or forwarding work runs
            // and the release is not forwarded again.
            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }

            m_IsRealMouseEvent = true;

            //此处为在控件中鼠标左键Up时，如果该拖动点是Marker中的一个点，则执行Marker.Marker_MouseUpEvent并结束整个事件
            if (m_Marker != null)
            {
                // With a marker present, the marker label takes the shared slot on release.
                LABEL_MarkerData.Visibility = Visibility.Visible;
                LABEL_XYDelta.Visibility = Visibility.Hidden;

                // A true result means the marker took the release, and the handler returns before
                // the riders or the forwarding below see it.
                Boolean isContinue = m_Marker.Marker_MouseUpEvent(sender, e);
                if (isContinue)
                {
                    return true;
                }
            }
            if (m_Riders != null)
            {
                // The riders get the release only when the marker did not take it.
                Boolean isContinue = m_Riders.Marker_MouseUpEvent(sender, e);
                if (isContinue)
                {
                    return true;
                }
            }


            // Linked zoom applies only in horizontal zoom mode with measuring off. In that case
            // the release goes to the other charts instead of being recorded.
            if (m_ZedGraphControl.IsConnectedX && m_ZedGraphControl.IsEnableHZoom && m_ZedGraphControl.IsMeasuring == false)
            {
                //执行两图联合缩放功能
                if (ZedGraphMouseUpEvent != null)
                {
                    ZedGraphMouseUpEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
                }
            }
            else
            {
                // Otherwise the release is recorded as an "Up" entry in the parallel event lists.
                if (m_MouseEventsList == null)
                {
                    m_MouseEventsList = new List<MouseEventArgs>();
                }

                if (m_MouseEventsTypeList == null)
                {
                    m_MouseEventsTypeList = new List<string>();
                }

                m_MouseEventsList.Add(e);
                m_MouseEventsTypeList.Add("Up");
            }

            // Cleared before the normal return, so replay requests are accepted again afterwards.
            m_IsRealMouseEvent = false;

            return false;           //return false才能继续事件处理，否则会被截断
        }

        private Boolean zedGraphControl1_MouseDownEvent(ZedGraph.ZedGraphControl sender, MouseEventArgs e)
        {
            // Replayed presses reach this handler too. They return at once, so a replayed press is
            // neither handled by the markers nor forwarded again.
            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }

            // From here on, replay requests that are triggered by forwarding this press are
            // refused on this chart.
            m_IsRealMouseEvent = true;

            //此处为在控件中鼠标左击，如果该拖动点是Marker中的一个点，则执行Marker.Marker_MouseDownEvent并结束整个事件
            if (m_Marker != null)
            {
                // The marker sees the press first and the riders second; the first one to claim it
                // ends the handler with true.
                Boolean isContinue = m_Marker.Marker_MouseDownEvent(sender, e);
                if (isContinue)
                {
                    return true;
                }
            }
            if (m_Riders != null)
            {
                Boolean isContinue = m_Riders.Marker_MouseDownEvent(sender, e);
                if (isContinue)
                {
                    return true;
                }
            }



            // Uses the same linking condition as on release, so a press and its release take the
            // same path unless the mode changes in between.
            if (m_ZedGraphControl.IsConnectedX && m_ZedGraphControl.IsEnableHZoom && m_ZedGraphControl.IsMeasuring == false)
            {
                //执行两图联合缩放功能
                if (ZedGraphMouseDownEvent != null)
                {
                    ZedGraphMouseDownEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
                }
            }
            else
            {
                // Recorded as a "Down" entry when the press is not forwarded.
                if (m_MouseEventsList == null)
                {
                    m_MouseEventsList = new List<MouseEventArgs>();
                }

                if (m_MouseEventsTypeList == null)
                {
                    m_MouseEventsTypeList = new List<string>();
                }

                m_MouseEventsList.Add(e);
                m_MouseEventsTypeList.Add("Down");
            }

            m_IsRealMouseEvent = false;

            return false;           //return false才能继续事件处理，否则会被截断
        }

        private Boolean zedGraphControl1_MouseMoveEvent(ZedGraph.ZedGraphControl sender, MouseEventArgs e)
        {
            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }

            m_IsRealMouseEvent = true;
            // Collects whether the marker wants a resize cursor. The riders step below also reads
            // this flag.
            Boolean isCursorChanged = false;

            //此处为在控件中鼠标左击，如果该拖动点是Marker中的一个点，则执行Marker.Marker_MouseMoveEvent并结束整个事件
            if (m_Marker != null)
            {
                // The marker reports whether it needs a redraw and, through the ref flag, whether
                // the pointer is over a marker line. X markers then use the left-right resize
                // cursor and Y markers the up-down one.
                Boolean isRedrawNeeded = m_Marker.Marker_MouseMoveEvent(sender, e, ref isCursorChanged);
                if (m_Marker.MarkersType == GraphMarkersType.X)
                {
                    m_ZedGraphControl.IsSizeWECursor = isCursorChanged;
                }
                else if (m_Marker.MarkersType == GraphMarkersType.Y)
                {
                    m_ZedGraphControl.IsSizeNSCursor = isCursorChanged;
                }

                if (isRedrawNeeded)
                {
                    m_ZedGraphControl.Invalidate();
                }
            }
            if (m_Riders != null)
            {
                // The riders get their own flag, and the two flags are combined: the left-right
                // cursor shows if either the marker or a rider is under the pointer.
                Boolean isCursorChanged2 = false;
                Boolean isRedrawNeeded = m_Riders.Marker_MouseMoveEvent(sender, e, ref isCursorChanged2);

                if (isCursorChanged == false && isCursorChanged2 == false)
                {
                    m_ZedGraphControl.IsSizeWECursor = false;  //放在此处(在两次Marker_MouseMoveEvent之后)前面的IsSizeWECursor被判断语句覆盖
                }
                else
                {
                    m_ZedGraphControl.IsSizeWECursor = true;
                }

                if (isRedrawNeeded)             //隶属关系的判断放在此处(在Marker_MouseMoveEvent之后)，否则设置了IsSizeWECursor之后，又被覆盖
                {
                    m_ZedGraphControl.Invalidate();
                    // A rider drag that needs a redraw also announces the new rider positions, so
                    // listeners can read them through GraphRidersData.
                    if (RidersSetEvent != null)
                    {
                        RidersSetEvent(this, new FenreRelSimpleEventArgs());
                    }
                }

            }



            // Moves are forwarded whenever X is connected, without the zoom-mode and measuring
            // checks used for press and release.
            if (m_ZedGraphControl.IsConnectedX)
            {
                //执行两图联合缩放功能
                if (ZedGraphMouseMoveEvent != null)
                {
                    ZedGraphMouseMoveEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
                }
            }



            // FindChartRect returns null when the pointer is outside every chart area. Inside one,
            // ReverseTransform turns pixel coordinates into axis values, which are shown in E05
            // form, for example 1234.5 as 1.23450E+003.
            PointF mousePt = new PointF(e.X, e.Y);
            GraphPane pane = (sender as ZedGraph.ZedGraphControl).MasterPane.FindChartRect(mousePt);
            if (pane != null)
            {
                double x = 0;
                double y = 0;
                pane.ReverseTransform(mousePt, out x, out y);
                LABEL_XYLocation.Content = "(" + x.ToString("E05") + ", " + y.ToString("E05") + ")";

                // Reuses x and y for the drag size in axis units. When the call returns true, the
                // delta label takes the shared slot and shows the size as DX and DY.
                Boolean isRealTimeMeasuring = m_ZedGraphControl.GetDragRectDelta(out x, out y);
                if (isRealTimeMeasuring)
                {
                    //实时显示测量
                    LABEL_MarkerData.Visibility = Visibility.Hidden;
                    LABEL_XYDelta.Visibility = Visibility.Visible;
                    LABEL_XYDelta.Content = "(DX=" + x.ToString("E05") + ", DY=" + y.ToString("E05") + ")";
                }
            }
            else
            {
                // Outside every chart area both readouts are emptied rather than left showing
                // stale values.
                LABEL_XYLocation.Content = string.Empty;
                LABEL_XYDelta.Content = string.Empty;
            }



            m_IsRealMouseEvent = false;
            return false;
        }

        public void MouseUpEventSimulation(MouseEventArgs e)
        {
            // Refused while this chart is handling a real event of its own, for example when the
            // release being replayed was raised by this very chart.
            if (m_IsRealMouseEvent)
            {
                return;
            }

            m_IsSimulatingMouseEvent = true;
            // Replays the release on the inner control, while m_IsSimulatingMouseEvent makes this
            // chart's own handlers stand aside.
            m_ZedGraphControl.MouseUpEventSimulation(m_ZedGraphControl, e);
            // Re-applies the zoom mode shown on the label, undoing the horizontal-only setting
            // that MouseDownEventSimulation forced. For "Zoom XY" the text after "Zoom " is "XY",
            // which enables both directions again.
            string oldZoomMode = (string)LABEL_ZoomType.Content;
            string newZoomMode = oldZoomMode.Substring("Zoom ".Length);
            ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(newZoomMode));
            m_IsSimulatingMouseEvent = false;
        }

        public void MouseDownEventSimulation(MouseEventArgs e)
        {
            // A press is also refused while another replay is already running on this chart.
            if (m_IsRealMouseEvent || m_IsSimulatingMouseEvent)
            {
                return;
            }

            m_IsSimulatingMouseEvent = true;

            // For a middle-button press the Y is remembered, so later middle-button moves replay
            // at this height and only their X changes.
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                m_YForConnectedPane = e.Y;
            }

            m_ZedGraphControl.IsEnableHZoom = true;                   //以下两句必须手动改变，否则关闭右击菜单的测量模式而关机其他视图的Down事件不响应
            m_ZedGraphControl.IsEnableVZoom = false;
            m_ZedGraphControl.MouseDownEventSimulation(m_ZedGraphControl, e);
            m_IsSimulatingMouseEvent = false;
        }

        public void MouseMoveEventSimulation(MouseEventArgs e)
        {
            if (m_IsRealMouseEvent)
            {
                return;
            }

            m_IsSimulatingMouseEvent = true;
            // Middle-button moves are rebuilt with the stored Y. A move to (120, 300) after a
            // press at Y 40 is replayed at (120, 40).
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                e = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, e.X, m_YForConnectedPane, e.Delta);
                //不能直接改变鼠标参数，因为需要设置e.Location只读属性
            }
            m_ZedGraphControl.MouseMoveEventSimulation(m_ZedGraphControl, e);
            m_IsSimulatingMouseEvent = false;

        }

        public void ZoomSimulation(RectangleF zoomRect)
        {
            // Refused during this chart's own real event.
            if (m_IsRealMouseEvent)
            {
                return;
            }

            // Ignored unless X is connected. Only the X range of zoomRect is applied, so each
            // linked chart keeps its own Y scale.
            if (m_ZedGraphControl.IsConnectedX == false)
            {
                return;
            }

            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Min = zoomRect.Left;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Max = zoomRect.Right;

            // AxisChange recomputes the ticks for the new range, and Refresh repaints at once.
            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Refresh();
        }

        private void MyContextMenuBuilder(ZedGraph.ZedGraphControl control, System.Windows.Forms.ContextMenuStrip menuStrip, System.Drawing.Point mousePt, ZedGraph.ZedGraphControl.ContextMenuObjectState objState)
        {
            // Building the menu is delegated to the menu handler, which raises the command events
            // wired in the constructor.
            m_ZedGraphContextMenuHandler.BuildContextMenu(m_ZedGraphControl, menuStrip);
        }




        /// <summary>
        /// Maps "XY", "X" and "Y" to the two zoom-direction flags, the status label and the menu's
        /// checked mode. Any other message changes none of them, but ZoomModeChangedEvent is still
        /// raised with it.
        /// </summary>
        private void ZommModeChangedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //菜单ZommModeChanged
            if (e.Message == "XY")
            {
                m_ZedGraphControl.IsEnableHZoom = true;                   //横向可以缩放
                m_ZedGraphControl.IsEnableVZoom = true;                   //竖向可以缩放
                LABEL_ZoomType.Content = "Zoom XY";
                m_ZedGraphContextMenuHandler.ContextMenuZoomMode = ZoomMode.XY;
            }
            else if (e.Message == "X")
            {
                m_ZedGraphControl.IsEnableHZoom = true;                   //横向可以缩放
                m_ZedGraphControl.IsEnableVZoom = false;
                LABEL_ZoomType.Content = "Zoom X";
                m_ZedGraphContextMenuHandler.ContextMenuZoomMode = ZoomMode.X;

            }
            else if (e.Message == "Y")
            {
                m_ZedGraphControl.IsEnableHZoom = false;
                m_ZedGraphControl.IsEnableVZoom = true;                   //竖向可以缩放
                LABEL_ZoomType.Content = "Zoom Y";
                m_ZedGraphContextMenuHandler.ContextMenuZoomMode = ZoomMode.Y;
            }

            if (ZoomModeChangedEvent != null)
            {
                ZoomModeChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Each menu click flips measuring. While measuring is on, press and release are recorded
        /// locally instead of being forwarded to linked charts.
        /// </summary>
        private void MeasureEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //菜单Measure 
            m_ZedGraphControl.IsMeasuring = !m_ZedGraphControl.IsMeasuring;
        }

        /// <summary>
        /// Toggles the link and then announces it through InitConnectedX.
        /// </summary>
        private void ConnectedXEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //菜单ConnectedX
            m_ZedGraphControl.IsConnectedX = !m_ZedGraphControl.IsConnectedX;

            InitConnectedX();
        }

        /// <summary>
        /// ZoomOut steps back one state on the pane's zoom stack.
        /// </summary>
        private void UndoZoomEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //菜单Undo Zoom
            GraphPane pane = m_ZedGraphControl.GraphPane;
            if (pane != null)
            {
                m_ZedGraphControl.ZoomOut(pane);
            }
        }

        /// <summary>
        /// Restores the scale, clears every zoom level and redraws the markers at the restored
        /// scale before the final recompute.
        /// </summary>
        private void ResetGraphEventHandler(object sender, FenreRelSimpleEventArgs e)         //这个其实相当于AxisChange
        {
            //菜单Reset Graph
            m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane, isFromUserRestore:true);       //此方法类似于Refresh或者说AxisChange

            GraphPane pane = m_ZedGraphControl.GraphPane;
            if (pane != null)
            {
                m_ZedGraphControl.ZoomOutAll(pane);
            }

            if (m_Marker != null)
            {
                m_Marker.Redraw();
            }

            //再重新算一次该MIV1的坐标范围，要不然会影响其他MIV1，会被更新程与Resght自适应的数值相同
            m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane, isFromUserRestore:true);
        }

        private void SeeAllEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //菜单右击菜单的see all
            if (e.Message == "X")           //五种鼠标状态之一的MouseButtons.Left的S选项
            {
                // Fits X to the first curve's first and last points, which assumes X rises along
                // that curve. A curve running from 0 to 99 yields 0..99, and the other curves are
                // not consulted.
                m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
                m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;

                // With no curve or an empty first curve the scale is left as it is.
                if (m_ZedGraphControl.GraphPane.CurveList.Count == 0 || m_ZedGraphControl.GraphPane.CurveList[0].Points.Count == 0)
                {
                    return;
                }
                LineItem lineItem = m_ZedGraphControl.GraphPane.CurveList[0] as LineItem;
                PointPairList ppList = (PointPairList)lineItem.Points;

                m_ZedGraphControl.GraphPane.XAxis.Scale.Min = ppList[0].X;
                m_ZedGraphControl.GraphPane.XAxis.Scale.Max = ppList[ppList.Count - 1].X;

                m_ZedGraphControl.AxisChange();
                m_ZedGraphControl.Refresh();
            }
            else if (e.Message == "Y")
            {
                m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
                m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;

                // Both bounds start at 0, so the fitted Y range always contains 0: curves spanning
                // 2..8 give 0..8, and curves spanning -3..-1 give -3..0.
                double max = 0;
                double min = 0;
                foreach (ZedGraph.CurveItem ci in m_ZedGraphControl.GraphPane.CurveList)
                {
                    PointPairList ppList = (PointPairList)ci.Points;
                    List<double> selectData = ppList.Select(pointPair => pointPair.Y).ToList();
                    // A curve with no points is skipped, since Min and Max throw on it.
                    if (selectData.Count == 0)
                    {
                        continue;
                    }

                    if (selectData.Min() <= min)
                    {
                        min = selectData.Min();
                    }


                    if (selectData.Max() >= max)
                    {
                        max = selectData.Max();
                    }
                }

                // Equal bounds, as with no points or with only zeros, would make an empty range.
                // The scale is then left as it was, though auto-scaling has already been switched
                // off.
                if (max == min)
                {
                    return;
                }

                m_ZedGraphControl.GraphPane.YAxis.Scale.Min = min;
                m_ZedGraphControl.GraphPane.YAxis.Scale.Max = max;

                m_ZedGraphControl.AxisChange();
                m_ZedGraphControl.Refresh();
            }
        }

        private void PropertiesEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //菜单Properties
            if (PropertiesEvent != null)
            {
                // Passes the menu request on to the owner with fresh, empty args.
                PropertiesEvent(this, new FenreRelSimpleEventArgs());      //空的FenreRelSimpleEventArgs
            }
        }

        private void SetMarkerEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            GraphMarkersType selectedMarker;
            // The TryParse result is not checked, so an unparsable message leaves the default
            // value of GraphMarkersType.
            Enum.TryParse(e.Message, out selectedMarker);                                           //将"None","X","Y"转为GraphMarkersType中的对应类型
            SetMarker(selectedMarker);
            m_ZedGraphControl.Invalidate();
        }

        private void ResetMarkersPositionEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Expects a marker to exist when this handler runs.
            m_Marker.ResetPosition();

            m_ZedGraphControl.Invalidate();
        }

        private void ResetRidersPositionEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Places every rider at the middle of the visible X range, one position per curve:
            // with X 0..10 and three curves the list is 5, 5, 5. Expects riders to exist.
            double axisRange = m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min;
            double riderPosition = m_ZedGraphControl.GraphPane.XAxis.Scale.Min + axisRange / 2;

            List<double> resetPositions = new List<double>();
            foreach (CurveItem currentCurve in m_ZedGraphControl.GraphPane.CurveList)
            {
                resetPositions.Add(riderPosition);
            }
            m_Riders.RidersPositions = resetPositions;

            m_ZedGraphControl.Invalidate();
        }

        private void ZoomToMerkersEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Zooms to the span between the two markers along their axis and then restores the
            // previous zoom mode. The label is read first because the temporary mode change
            // overwrites it.
            string oldZoomMode = (string)LABEL_ZoomType.Content;
            if (m_Marker.MarkersType == GraphMarkersType.X)                  //两个竖线
            {
                // The zoom mode is switched to match the marker direction while the range is set.
                ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(ZoomMode.X.ToString()));

                double middle = (m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min) / 2 + m_ZedGraphControl.GraphPane.YAxis.Scale.Min;


                m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
                m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
                // Orders the markers so that Min is the smaller value: MajorX 8 and MinorX 3 give
                // the range 3..8.
                if (m_Marker.MajorX < m_Marker.MinorX)
                {
                    m_ZedGraphControl.GraphPane.XAxis.Scale.Min = m_Marker.MajorX;
                    m_ZedGraphControl.GraphPane.XAxis.Scale.Max = m_Marker.MinorX;
                }
                else
                {
                    m_ZedGraphControl.GraphPane.XAxis.Scale.Min = m_Marker.MinorX;
                    m_ZedGraphControl.GraphPane.XAxis.Scale.Max = m_Marker.MajorX;
                }
            }
            else                //两个横线
            {
                ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(ZoomMode.Y.ToString()));

                double middle = (m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min) / 2;
                middle += m_ZedGraphControl.GraphPane.XAxis.Scale.Min;


                m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
                m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;
                // Horizontal markers are ordered the same way on the Y axis, and the X range stays
                // untouched.
                if (m_Marker.MajorY < m_Marker.MinorY)
                {
                    m_ZedGraphControl.GraphPane.YAxis.Scale.Min = m_Marker.MajorY;
                    m_ZedGraphControl.GraphPane.YAxis.Scale.Max = m_Marker.MinorY;
                }
                else
                {
                    m_ZedGraphControl.GraphPane.YAxis.Scale.Min = m_Marker.MinorY;
                    m_ZedGraphControl.GraphPane.YAxis.Scale.Max = m_Marker.MajorY;
                }
            }

            m_ZedGraphControl.Invalidate();
            // "Zoom X" becomes "X" once the five-character prefix is dropped, which is the form
            // ZommModeChangedEventHandler expects.
            oldZoomMode = oldZoomMode.Substring("Zoom ".Length);
            ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(oldZoomMode));
        }

        private void SetRidersEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            GraphRidersType selectedRiders;
            // An unparsable message leaves the default value of GraphRidersType, and that value is
            // then applied.
            Enum.TryParse(e.Message, out selectedRiders);		                                    //Enum.TryParse可以将string转换为指定的GraphRidersType枚举型
            SetRiders(selectedRiders);

            // The owner is told that the rider type changed, whether or not riders could be
            // created.
            if (RidersSetEvent != null)
            {
                RidersSetEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void CopyChartImageEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_ZedGraphControl.CopyToClip(m_ZedGraphControl.GraphPane);
        }

        private void CopyAllChartsImageEventHandler(object sender, FenreRelSimpleEventArgs e)
        {

        }








        public void SetConntedXEventHandler(Boolean isConnectedX)
        {
            // Sets only the flag and the "(C)" tag and raises no event. A chart driven by another
            // chart's SetConnectedXEvent therefore does not announce the change back.
            m_ZedGraphControl.IsConnectedX = isConnectedX;

            if (m_ZedGraphControl.IsConnectedX)
            {
                LABEL_IsConnected.Content = "(C)";
            }
            else
            {
                LABEL_IsConnected.Content = "";
            }
        }

        void ZoomEventHandler(ZedGraph.ZedGraphControl sender, ZedGraph.ZoomState oldState, ZedGraph.ZoomState newState)
        {
            // Keeps the markers and riders aligned with the new scale before the new view is
            // reported.
            if (m_Marker != null)
            {
                m_Marker.ZoomEventHandler(sender, oldState, newState);

                m_ZedGraphControl.Invalidate();
            }

            if (m_Riders != null)
            {
                m_Riders.ZoomEventHandler(sender, oldState, newState);

                m_ZedGraphControl.Invalidate();
            }

            // Uses the same rectangle layout as GetZoom: the origin is at the X and Y minimums and
            // the size is the two spans.
            RectangleF rect = new RectangleF((float)m_ZedGraphControl.GraphPane.XAxis.Scale.Min
                , (float)m_ZedGraphControl.GraphPane.YAxis.Scale.Min
                , (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min)
                , (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));

            if (ZoomEvent != null)
            {
                //主ChartID
                ZoomEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
            }

            // Linked charts hear about zooms only while X is connected, whereas ZoomEvent is
            // raised either way.
            if (m_ZedGraphControl.IsConnectedX)
            {
                if (ZoomEventForConnectedX != null)
                {
                    //主ChartID
                    ZoomEventForConnectedX(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
                }
            }
        }

        public void MarkersDeltaChangedHandler(object sender, MarkersDeltaChanged_EventArgs e)
        {
            // Formats the marker readout. For example, an X marker at 0.00123 with a gap of 2
            // reads "X=1.23000E-003  DX=2.00000E+000".
            if (m_Marker.MarkersType == GraphMarkersType.X)
            {
                LABEL_MarkerData.Content = "X=" + e.MajorLocation.X.ToString("E05") + "  DX=" + e.DeltaBetweenMarkers.ToString("E05");


            }
            else
            {
                LABEL_MarkerData.Content = "Y=" + e.MajorLocation.Y.ToString("E05") + "  DY=" + e.DeltaBetweenMarkers.ToString("E05");
            }

            // The crossing values between the major marker and the curves go to the chart as E05
            // text; null means there are none to show.
            List<string> list = null;
            if (e.MajorMarkerCurvsCrossPoints != null)
            {
                list = new List<string>();
                foreach (double value in e.MajorMarkerCurvsCrossPoints)
                {
                    list.Add(value.ToString("E05"));
                }
            }
            m_ZedGraphControl.CurvsPositionForMarkers = list;

            // Forwards the marker movement, with its args, to linked charts or the owner.
            if (MarkersSetEvent != null)
            {
                MarkersSetEvent(this, e);
            }
        }












        public string X_AxisTitle
        {
            // The getter reads the label, and the label and the pane's axis title stay in step
            // only through this setter. The pane's X-axis title is also the second identifier in
            // every forwarded event, so changing it changes how this chart is addressed.
            get { return (string)LABEL_XAxisTitle.Content; }
            set
            {
                m_ZedGraphControl.GraphPane.XAxis.Title.Text = value;
                LABEL_XAxisTitle.Content = value;
            }
        }


        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The host fills the control except for the height of the status strip below it.
            windowsFormsHost1.Width = this.ActualWidth;
            windowsFormsHost1.Height = this.ActualHeight - LABEL_XYLocation.Height;
            BORDER_Status.Width = this.ActualWidth;
            BORDER_Bottom.Width = this.ActualWidth;
            m_ZedGraphControl.Invalidate();
        }


        private void LABEL_XYLocation_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The delta label and the marker label share the slot just right of the location
            // label, and their visibility decides which one shows.
            Canvas.SetLeft(LABEL_XYDelta, LABEL_XYLocation.ActualWidth);
            Canvas.SetLeft(LABEL_MarkerData, LABEL_XYLocation.ActualWidth);
        }


        public MarkerData GraphMarkerData
        {
            get
            {
                // Returns a new snapshot on each read. With no marker the snapshot is a default
                // MarkerData, and positions are filled in only when the type is not None.
                MarkerData graphMarker = new MarkerData();

                if (m_Marker == null)
                {
                    return graphMarker;
                }

                graphMarker.MarkersType = m_Marker.MarkersType;
                if (m_Marker.MarkersType != GraphMarkersType.None)
                {
                    graphMarker.MajorX = m_Marker.MajorX;
                    graphMarker.MajorY = m_Marker.MajorY;
                    graphMarker.MinorX = m_Marker.MinorX;
                    graphMarker.MinorY = m_Marker.MinorY;
                }

                return graphMarker;
            }
            set
            {
                Boolean isMarkerDataSame = value.IsSameData(m_Marker);      //这句话很重要，在绑定两个图的时候会进入死循环，就是在这儿被教训了一顿
                if (isMarkerDataSame)
                {
                    return;
                }

                // None removes the marker and gives the shared slot back to the delta label.
                if (value.MarkersType == GraphMarkersType.None)
                {
                    if (m_Marker != null)
                    {
                        m_Marker.Clear();
                        m_Marker = null;
                        m_ZedGraphControl.Invalidate();
                    }

                    LABEL_MarkerData.Visibility = Visibility.Hidden;
                    LABEL_XYDelta.Visibility = Visibility.Visible;

                    // Keeps the context menu's marker choice in step with the applied value.
                    m_ZedGraphContextMenuHandler.MarkersType = value.MarkersType;
                }
                else
                {
                    if (m_Marker != null)
                    {
                        // The old marker is detached from the handler before it is cleared, so
                        // only the new marker updates the label.
                        m_Marker.MarkersDeltaChanged -= MarkersDeltaChangedHandler;
                        m_Marker.Clear();
                    }
                    // Built at the given positions rather than the defaults, so a chart fed
                    // another chart's GraphMarkerData reproduces its markers.
                    m_Marker = new ZedGraph.Markers(m_ZedGraphControl.GraphPane, value.MarkersType, value.MajorX, value.MajorY, value.MinorX, value.MinorY);
                    m_Marker.MarkersDeltaChanged += MarkersDeltaChangedHandler;         //注册Markers.MarkersDeltaChanged事件
                    m_Marker.UpdateDeltaChanged();

                    LABEL_MarkerData.Visibility = Visibility.Visible;
                    LABEL_XYDelta.Visibility = Visibility.Hidden;

                    m_ZedGraphContextMenuHandler.MarkersType = value.MarkersType;

                    m_ZedGraphControl.Invalidate();
                }


            }
        }

        public RidersData GraphRidersData
        {
            get
            {
                // The type comes from the last request even if creating riders failed, and
                // positions are included only when riders exist.
                RidersData graphRiders = new RidersData();
                graphRiders.RiderType = m_GraphRidersType;

                if (m_Riders != null)
                {
                    graphRiders.RidersXPosition = m_Riders.RidersPositions;
                }

                return graphRiders;
            }
            set
            {
                // Before load the value is only parked. Each load routine reapplies it once the
                // pane is ready.
                if (m_IsLoaded == false)
                {
                    m_RiderToSetAfterLoad = value;
                    return;
                }

                // SetRiders may leave no riders, for None or after a failure, and in that case the
                // positions are not applied.
                SetRiders(value.RiderType);
                if (m_Riders != null)
                {
                    m_Riders.RidersPositions = value.RidersXPosition;
                    m_ZedGraphContextMenuHandler.RidersType = value.RiderType;
                    m_ZedGraphControl.Invalidate();
                }

                // The pending value is dropped once applied, so the next load does not apply it
                // again.
                m_RiderToSetAfterLoad = null;
            }
        }







        private void InitConnectedX()
        {
            //设置绑定图
            if (SetConnectedXEvent != null)
            {
                // The state is sent as the text "True" or "False", and this chart's current range
                // is then offered to linked charts as the shared zoom range.
                SetConnectedXEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text , new FenreRelSimpleEventArgs(m_ZedGraphControl.IsConnectedX.ToString()));

                //将当前控件范围作为统一缩放范围
                RectangleF rect = new RectangleF((float)m_ZedGraphControl.GraphPane.XAxis.Scale.Min
                    , (float)m_ZedGraphControl.GraphPane.YAxis.Scale.Min
                    , (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min)
                    , (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));
                if (ZoomEventForConnectedX != null)
                {
                    ZoomEventForConnectedX(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
                }
            }

            //显示绑定标志
            if (m_ZedGraphControl.IsConnectedX)
            {
                LABEL_IsConnected.Content = "(C)";
            }
            else
            {
                LABEL_IsConnected.Content = "";
            }
        }

        public string GraphTitle
        {
            // The pane title, which is the first identifier in forwarded events.
            get { return m_ZedGraphControl.GraphPane.Title.Text; }
        }


        public static GraphPane SetNewYAxisStyle(GraphPane myPane, YAxis yAxis)
        {
            // Removing before adding means repeated calls on the same axis leave a single copy of
            // the formatter attached. Both style methods return the pane unchanged.
            yAxis.ScaleFormatEvent -= yAxis_ScaleFormatEvent;
            yAxis.ScaleFormatEvent += yAxis_ScaleFormatEvent;

            return myPane;
        }
        public static GraphPane SetNewY2AxisStyle(GraphPane myPane, Y2Axis yAxis)
        {
            yAxis.ScaleFormatEvent -= yAxis_ScaleFormatEvent;
            yAxis.ScaleFormatEvent += yAxis_ScaleFormatEvent;
            return myPane;
        }


        /// <summary>
        /// Formats tick labels with no decimals, so 1234.6 becomes "1235".
        /// </summary>
        private static string yAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // This is a simple formatter that just rounds the value to the nearest integer.
            // Any function with this signature can be used here, including a lambda expression
            return val.ToString("F0");
        }




        public void iniChartAgain()
        {
            // Restyles the pane with a text X axis and three extra right-hand axes with fixed
            // ranges of ±1000, ±5000 and ±8000, each using the whole-number formatter. It then
            // attaches the mouse handlers and marks the control loaded. The body runs through
            // Dispatcher.Invoke, so the method may be called from any thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                float fontSize = 10f;
                GraphPane myPane = m_ZedGraphControl.GraphPane;
                myPane.Legend.Position = LegendPos.BottomFlushLeft;
                myPane.Legend.IsShowLegendSymbols = false;
                myPane.Legend.FontSpec.Size = fontSize;

                // With a text axis, ZedGraph places points at ordinal positions rather than at
                // their X values.
                myPane.XAxis.Type = AxisType.Text;
                myPane.XAxis.MinorGrid.IsVisible = true;
                myPane.XAxis.Color = Color.Black;
                myPane.XAxis.MinorGrid.DashOff = 1;
                myPane.XAxis.MinorGrid.DashOn = 1;
                myPane.XAxis.MinorGrid.PenWidth = 1;


                m_ZedGraphControl.AxisChange();
                m_ZedGraphControl.Invalidate();


                m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
                m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
                m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
                m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
                m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
                m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

                m_ZedGraphControl.GraphPane.Title.IsVisible = false;
                m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
                m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
                m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
                m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "#,#.######";
                m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
                m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
                // Zero grace keeps an autoscaled range at the data's extremes, with no margin
                // added above or below.
                m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0.0;
                m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0.0;
                m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
                m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Red;
                m_ZedGraphControl.GraphPane.YAxis.Color = Color.Red;
                m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
                // Unlike the other load routines, this one leaves the X-axis title visible.
                m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = true;
                m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
                m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";
                m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
                m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;
                m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0.0;
                m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0.0;



                //二轴属性

                Y2Axis yAxis2Fir = new Y2Axis();
                yAxis2Fir.IsVisible = true;
                myPane.Y2AxisList.Add(yAxis2Fir);
                yAxis2Fir.Scale.FontSpec.FontColor = Color.Orange;
                yAxis2Fir.Title.FontSpec.FontColor = Color.Orange;
                yAxis2Fir.Color = Color.Orange;
                yAxis2Fir.MajorTic.IsInside = false;                            //刻度线是朝里还是朝外
                yAxis2Fir.MinorTic.IsInside = false;
                yAxis2Fir.MajorTic.IsOpposite = false;
                yAxis2Fir.MinorTic.IsOpposite = false;
                yAxis2Fir.Scale.Align = AlignP.Inside;                        //默认是外靠
                yAxis2Fir.Scale.Min = -1000;
                yAxis2Fir.Scale.Max = 1000;
                SetNewY2AxisStyle(myPane, yAxis2Fir);

                Y2Axis yAxis2Sec = new Y2Axis();
                yAxis2Sec.IsVisible = true;
                myPane.Y2AxisList.Add(yAxis2Sec);

                yAxis2Sec.Scale.FontSpec.FontColor = Color.Blue;
                yAxis2Sec.Title.FontSpec.FontColor = Color.Blue;
                yAxis2Sec.Color = Color.Blue;
                yAxis2Sec.MajorTic.IsInside = false;                            //刻度线是朝里还是朝外
                yAxis2Sec.MinorTic.IsInside = false;
                yAxis2Sec.MajorTic.IsOpposite = false;
                yAxis2Sec.MinorTic.IsOpposite = false;
                yAxis2Sec.Scale.Align = AlignP.Inside;                        //默认是外靠
                yAxis2Sec.Scale.Min = -5000;
                yAxis2Sec.Scale.Max = 5000;
                SetNewY2AxisStyle(myPane, yAxis2Sec);

                Y2Axis yAxis2Third = new Y2Axis();
                yAxis2Third.IsVisible = true;
                myPane.Y2AxisList.Add(yAxis2Third);
                yAxis2Third.Scale.FontSpec.FontColor = Color.Black;
                yAxis2Third.Title.FontSpec.FontColor = Color.Black;
                yAxis2Third.Color = Color.Black;
                yAxis2Third.MajorTic.IsInside = false;                            //刻度线是朝里还是朝外
                yAxis2Third.MinorTic.IsInside = false;
                yAxis2Third.MajorTic.IsOpposite = false;
                yAxis2Third.MinorTic.IsOpposite = false;
                yAxis2Third.Scale.Align = AlignP.Inside;                        //默认是外靠
                yAxis2Third.Scale.Min = -8000;
                yAxis2Third.Scale.Max = 8000;
                SetNewY2AxisStyle(myPane, yAxis2Third);



                m_ZedGraphControl.IsShowCursorValues = false;
                m_ZedGraphControl.GraphPane.IsFontsScaled = false;
                this.Background = Brushes.Transparent;

                m_IsLoaded = true;

                // Applies a rider setting that arrived before load.
                if (m_RiderToSetAfterLoad != null)
                {
                    GraphRidersData = m_RiderToSetAfterLoad;
                }
            }));
        }

        public void test()
        {
            // Default load routine, run on Loaded. It styles both axes, attaches the mouse, menu,
            // wheel and zoom handlers, marks the control loaded and applies any queued rider
            // setting. It adds no curves.
            float fontSize = 10f;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;


            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            m_ZedGraphControl.GraphPane.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
            // "F0" shows Y ticks as whole numbers. X uses a grouped format with up to six
            // decimals, and a Mag of 0 keeps ZedGraph from dividing labels by a power of ten.
            m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";
            m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Color = Color.Red;
            m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";
            m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0.0;



            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;

            m_IsLoaded = true;

            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }


            m_ZedGraphControl.IsShowCursorValues = true;
        }

        public void test2()
        {
            // Builds a fixed demonstration of 30 points at x = 0..29, with four curves spread over
            // two left-hand and two right-hand axes.
            GraphPane myPane1 = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();

            int iCount = 0;
            for (; iCount < 30; iCount++)
            {
                // For x = 3 the four values are 2, 6, 3 and 100 × 6 × 6 / 2 = 1800.
                double x = iCount;                   //时间
                double yVelocity = 2;              //速度=2mm/us
                double yPosition = yVelocity * x;       //位移=速度*时间
                double yDistance = yVelocity * x / 2; //距离=速度*时间/2
                double yEnergy = 100 * yPosition * yPosition / 2;   //功=二分之一Mv^2

                list2.Add(x, yVelocity);
                list.Add(x, yPosition);
                list4.Add(x, yEnergy);
                list3.Add(x, yDistance);
            }

            LineItem curveFir = myPane1.AddCurve("Velocity", list, Color.Red, SymbolType.Diamond);        //定义Velocity曲线
            curveFir.Symbol.Fill = new Fill(Color.White);          //白心

            LineItem curveSec = myPane1.AddCurve("Acceleration", list2, Color.Blue, SymbolType.Circle);           //定义Acceltration曲线
            curveSec.Symbol.Fill = new Fill(Color.White);
            // IsY2Axis sends a curve to the right-hand axis list, and YAxisIndex picks the axis
            // within that list. Index 1 refers to the axes added further down.
            curveSec.IsY2Axis = true;


            LineItem curve3 = myPane1.AddCurve("Distance", list3, Color.Green, SymbolType.Square);
            curve3.Symbol.Fill = new Fill(Color.White);
            curve3.YAxisIndex = 1;                              //对应第二Y轴 

            LineItem curve4 = myPane1.AddCurve("Energy", list4, Color.Black, SymbolType.Triangle);
            curve4.Symbol.Fill = new Fill(Color.White);
            curve4.IsY2Axis = true;
            curve4.YAxisIndex = 1;

            myPane1.XAxis.MajorGrid.IsVisible = true;

            myPane1.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane1.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane1.YAxis.MajorTic.IsOpposite = false;
            myPane1.YAxis.MinorTic.IsOpposite = false;
            myPane1.YAxis.MajorGrid.IsZeroLine = false;
            myPane1.YAxis.Scale.Align = AlignP.Inside;                        //默认是外靠
            myPane1.YAxis.Scale.Max = 100;




            myPane1.Y2Axis.IsVisible = true;
            myPane1.Y2Axis.Scale.FontSpec.FontColor = Color.Blue;
            myPane1.Y2Axis.Title.FontSpec.FontColor = Color.Blue;
            myPane1.Y2Axis.MajorTic.IsOpposite = false;
            myPane1.Y2Axis.MinorTic.IsOpposite = false;
            myPane1.Y2Axis.MajorGrid.IsVisible = true;


            myPane1.Y2Axis.Scale.Align = AlignP.Inside;
            myPane1.Y2Axis.Scale.Min = 1.5;
            myPane1.Y2Axis.Scale.Max = 3;


            // On a first call these become index 1 of the left-hand and right-hand axis lists,
            // which are the axes the Distance and Energy curves point at.
            YAxis yAxisData = new YAxis();
            myPane1.YAxisList.Add(yAxisData);
            yAxisData.Scale.FontSpec.FontColor = Color.Green;
            yAxisData.Title.FontSpec.FontColor = Color.Green;
            yAxisData.Color = Color.Green;
            yAxisData.MajorTic.IsInside = false;                            //刻度线是朝里还是朝外
            yAxisData.MinorTic.IsInside = false;
            yAxisData.MajorTic.IsOpposite = false;
            yAxisData.MinorTic.IsOpposite = false;
            yAxisData.Scale.Align = AlignP.Inside;                        //默认是外靠

            Y2Axis yAxis2 = new Y2Axis();
            yAxis2.IsVisible = true;
            myPane1.Y2AxisList.Add(yAxis2);

            yAxis2.MajorTic.IsInside = false;                            //刻度线是朝里还是朝外
            yAxis2.MinorTic.IsInside = false;
            yAxis2.MajorTic.IsOpposite = false;
            yAxis2.MinorTic.IsOpposite = false;
            yAxis2.Scale.Align = AlignP.Inside;                        //默认是外靠
            yAxis2.Scale.Min = 100;

            // Fills the chart with a gradient from white to light goldenrod at 45 degrees.
            myPane1.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
        }

        public void test3()
        {


            // Works like test2, but the first two curves come from the shared chart data: the
            // first half of chartDataMutiY goes to the left axis and the second half to the right
            // axis, both plotted against xAxisListMutiY. The Distance and Energy curves stay
            // empty.
            GraphPane myPane1 = m_ZedGraphControl.GraphPane;
            myPane1.Title.Text = "Demonstration of Multi Y Graph";
            myPane1.XAxis.Title.Text = "Time, s";
            myPane1.YAxis.Title.Text = "Velocity, m/s";
            myPane1.Y2Axis.Title.Text = "Acceleration, m/s2";


            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();


            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            // Splits the data by integer division: 10 values give halves of 5 and 5, while 11 give
            // 5 and 6. In the second case only the first 5 of the second half are plotted, because
            // the pairing loop runs over the first half's count.
            for (int ii = 0; ii < Parameter.chartDataMutiY.Count / 2; ii++)               //前项为一轴数据
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = Parameter.chartDataMutiY.Count / 2; ii < Parameter.chartDataMutiY.Count; ii++)  //后项为二轴数据
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = 0; ii < Parameter.yAxisList1MutiY.Count; ii++)
            {
                list.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList1MutiY[ii]);
                list2.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList2MutiY[ii]);
            }


            LineItem curveFir = myPane1.AddCurve("", list, Color.Red, SymbolType.None);
            curveFir.Symbol.Fill = new Fill(Color.White);          //白心

            LineItem curveSec = myPane1.AddCurve("", list2, Color.Orange, SymbolType.None);
            curveSec.Symbol.Fill = new Fill(Color.White);
            curveSec.IsY2Axis = true;


            LineItem curve3 = myPane1.AddCurve("Distance", list3, Color.Green, SymbolType.Square);
            curve3.Symbol.Fill = new Fill(Color.White);
            curve3.YAxisIndex = 1;                              //对应第二Y轴 

            LineItem curve4 = myPane1.AddCurve("Energy", list4, Color.Black, SymbolType.Triangle);
            curve4.Symbol.Fill = new Fill(Color.White);
            curve4.IsY2Axis = true;
            curve4.YAxisIndex = 1;

            myPane1.XAxis.MajorGrid.IsVisible = true;

            myPane1.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane1.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane1.YAxis.MajorTic.IsOpposite = false;
            myPane1.YAxis.MinorTic.IsOpposite = false;
            myPane1.YAxis.MajorGrid.IsZeroLine = false;
            myPane1.YAxis.Scale.Align = AlignP.Inside;                        //默认是外靠



            // Sets the axis top 10% above the largest value, so 50 gives 55. Max throws on an
            // empty half, so at least two data values are needed.
            myPane1.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            myPane1.Y2Axis.IsVisible = true;
            myPane1.Y2Axis.Scale.FontSpec.FontColor = Color.Orange;
            myPane1.Y2Axis.Title.FontSpec.FontColor = Color.Orange;
            myPane1.Y2Axis.MajorTic.IsOpposite = false;
            myPane1.Y2Axis.MinorTic.IsOpposite = false;
            myPane1.Y2Axis.MajorGrid.IsVisible = true;


            myPane1.Y2Axis.Scale.Align = AlignP.Inside;
            myPane1.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;


            YAxis yAxisData = new YAxis();
            myPane1.YAxisList.Add(yAxisData);
            yAxisData.Scale.FontSpec.FontColor = Color.Green;
            yAxisData.Title.FontSpec.FontColor = Color.Green;
            yAxisData.Color = Color.Green;
            yAxisData.MajorTic.IsInside = false;                            //刻度线是朝里还是朝外
            yAxisData.MinorTic.IsInside = false;
            yAxisData.MajorTic.IsOpposite = false;
            yAxisData.MinorTic.IsOpposite = false;
            yAxisData.Scale.Align = AlignP.Inside;                        //默认是外靠


            Y2Axis yAxis2 = new Y2Axis();
            yAxis2.IsVisible = true;
            myPane1.Y2AxisList.Add(yAxis2);
            yAxis2.MajorTic.IsInside = false;                            //刻度线是朝里还是朝外
            yAxis2.MinorTic.IsInside = false;
            yAxis2.MajorTic.IsOpposite = false;
            yAxis2.MinorTic.IsOpposite = false;
            yAxis2.Scale.Align = AlignP.Inside;                        //默认是外靠
            yAxis2.Scale.Min = 100;

            myPane1.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);



            m_ZedGraphControl.AxisChange();
        }

        public void iniData()
        {
            // Replaces the curves with 50 random points between 0 and 1000 at x = 0..49, then
            // applies the same styling and wiring as test().
            float fontSize = 10f;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;

            myPane.CurveList.Clear();

            Random rand = new Random();
            PointPairList list = new PointPairList();
            int iCount = 0;
            for (; iCount < 50; iCount++)
            {
                double x = iCount;
                double y = rand.NextDouble() * 1000;
                list.Add(x, y);
            }

            LineItem curveFir = myPane.AddCurve("曲线1", list, Color.Red, SymbolType.None);


            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            m_ZedGraphControl.GraphPane.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";
            m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Color = Color.Red;
            m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";
            m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0.0;



            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;

            m_IsLoaded = true;

            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }


            m_ZedGraphControl.IsShowCursorValues = true;

        }

        private void UnhookChartEvents()
        {
            // Detaches the six chart handlers so that the routines which re-attach them right
            // afterwards do not leave duplicate subscriptions, which would run each handler more
            // than once per event. Removing a handler that is not attached has no effect.
            m_ZedGraphControl.MouseMoveEvent -= zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent -= zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent -= zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder -= MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel -= zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent -= ZoomEventHandler;
        }

        public void curveOne()
        {
            // Rebuilds the chart with one red curve from xAxisDataNew2 and yAxisDataNew2, paired
            // by index. The X list's length sets the point count, so the Y list must be at least
            // as long. The styling, handler wiring and load steps match ChartCreate.
            float fontSize = 10f;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;

            myPane.CurveList.Clear();
            PointPairList list = new PointPairList();
            int iCount = 0;
            UnhookChartEvents();
            for (; iCount < Parameter.xAxisDataNew2.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew2[iCount];
                double y = Parameter.yAxisDataNew2[iCount];
                list.Add(x, y);
            }

            LineItem curveFir = myPane.AddCurve("", list, Color.Red, SymbolType.None);


            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            m_ZedGraphControl.GraphPane.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";
            m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Color = Color.Red;
            m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";
            m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0.0;



            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;

            m_IsLoaded = true;

            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }


            m_ZedGraphControl.IsShowCursorValues = true;
        }

        public void curveTwo()
        {
            // Works like curveOne with a second, orange curve from the ...New3 lists; each pair of
            // lists is read over its own X count, so the curves may differ in length.
            float fontSize = 10f;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;

            myPane.CurveList.Clear();
            UnhookChartEvents();
            PointPairList list = new PointPairList();
            PointPairList list1 = new PointPairList();
            int iCount = 0;
            for (; iCount < Parameter.xAxisDataNew2.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew2[iCount];
                double y = Parameter.yAxisDataNew2[iCount];
                list.Add(x, y);
            }
            iCount = 0;
            for (; iCount < Parameter.xAxisDataNew3.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew3[iCount];
                double y = Parameter.yAxisDataNew3[iCount];
                list1.Add(x, y);
            }

            LineItem curveFir = myPane.AddCurve("", list, Color.Red, SymbolType.None);
            LineItem curveSec = myPane.AddCurve("", list1, Color.Orange, SymbolType.None);




            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            m_ZedGraphControl.GraphPane.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";
            m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Color = Color.Red;
            m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";
            m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0.0;



            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;

            m_IsLoaded = true;

            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }


            m_ZedGraphControl.IsShowCursorValues = true;
        }

        public void curveThree()
        {
            // Works like curveTwo with a third, blue curve from the ...New4 lists.
            float fontSize = 10f;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;

            myPane.CurveList.Clear();
            PointPairList list = new PointPairList();
            PointPairList list1 = new PointPairList();
            PointPairList list2 = new PointPairList();

            int iCount = 0;
            for (; iCount < Parameter.xAxisDataNew2.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew2[iCount];
                double y = Parameter.yAxisDataNew2[iCount];
                list.Add(x, y);
            }
            iCount = 0;
            for (; iCount < Parameter.xAxisDataNew3.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew3[iCount];
                double y = Parameter.yAxisDataNew3[iCount];
                list1.Add(x, y);
            }
            iCount = 0;
            for (; iCount < Parameter.xAxisDataNew4.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew4[iCount];
                double y = Parameter.yAxisDataNew4[iCount];
                list2.Add(x, y);
            }

            LineItem curveFir = myPane.AddCurve("", list, Color.Red, SymbolType.None);
            LineItem curveSec = myPane.AddCurve("", list1, Color.Orange, SymbolType.None);
            LineItem curveThi = myPane.AddCurve("", list2, Color.Blue, SymbolType.None);

            // Detaching here, after the curves are added, still leaves exactly one subscription
            // per handler once they are re-attached below.
            UnhookChartEvents();
            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            m_ZedGraphControl.GraphPane.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";
            m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Color = Color.Red;
            m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";
            m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0.0;



            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;

            m_IsLoaded = true;

            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }


            m_ZedGraphControl.IsShowCursorValues = true;
        }

        public void curveFour()
        {
            // Works like curveThree with a fourth, black curve from the ...New5 lists.
            float fontSize = 10f;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;

            myPane.CurveList.Clear();
            PointPairList list = new PointPairList();
            PointPairList list1 = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();

            int iCount = 0;
            for (; iCount < Parameter.xAxisDataNew2.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew2[iCount];
                double y = Parameter.yAxisDataNew2[iCount];
                list.Add(x, y);
            }
            iCount = 0;
            for (; iCount < Parameter.xAxisDataNew3.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew3[iCount];
                double y = Parameter.yAxisDataNew3[iCount];
                list1.Add(x, y);
            }
            iCount = 0;
            for (; iCount < Parameter.xAxisDataNew4.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew4[iCount];
                double y = Parameter.yAxisDataNew4[iCount];
                list2.Add(x, y);
            }
            iCount = 0;
            for (; iCount < Parameter.xAxisDataNew5.Count; iCount++)
            {
                double x = Parameter.xAxisDataNew5[iCount];
                double y = Parameter.yAxisDataNew5[iCount];
                list3.Add(x, y);
            }

            LineItem curveFir = myPane.AddCurve("", list, Color.Red, SymbolType.None);
            LineItem curveSec = myPane.AddCurve("", list1, Color.Orange, SymbolType.None);
            LineItem curveThi = myPane.AddCurve("", list2, Color.Blue, SymbolType.None);
            LineItem curveFor = myPane.AddCurve("", list3, Color.Black, SymbolType.None);
            UnhookChartEvents();

            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            m_ZedGraphControl.GraphPane.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";
            m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Color = Color.Red;
            m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";
            m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0.0;



            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;

            m_IsLoaded = true;

            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }


            m_ZedGraphControl.IsShowCursorValues = true;
        }


        public void MutiYAxis1()
        {
            // Adds one red curve built from all of chartDataMutiY against xAxisListMutiY, on top
            // of any curves already in the pane, and sets the left axis top 10% above the largest
            // value.
            GraphPane myPane1 = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            Parameter.yAxisList1MutiY.Clear();
            // The whole list is copied into the first axis list, so xAxisListMutiY needs at least
            // as many entries as chartDataMutiY.
            for (int ii = 0; ii < Parameter.chartDataMutiY.Count; ii++)               //前项为一轴数据
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = 0; ii < Parameter.yAxisList1MutiY.Count; ii++)
            {
                list.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList1MutiY[ii]);
            }

            LineItem curveFir = myPane1.AddCurve("", list, Color.Red, SymbolType.None);
            curveFir.Symbol.Fill = new Fill(Color.White);
            curveFir.Symbol.Fill = new Fill(Color.White);          //白心

            myPane1.XAxis.MajorGrid.IsVisible = true;
            myPane1.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            myPane1.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);



            m_ZedGraphControl.AxisChange();
        }

        public void MutiYAxis2()
        {
            GraphPane myPane1 = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            // Splits the data in two by integer division: the first half goes to the left axis and
            // the second half to the default right-hand axis.
            for (int ii = 0; ii < Parameter.chartDataMutiY.Count / 2; ii++)               //前项为一轴数据
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = Parameter.chartDataMutiY.Count / 2; ii < Parameter.chartDataMutiY.Count; ii++)  //后项为二轴数据
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = 0; ii < Parameter.yAxisList1MutiY.Count; ii++)
            {
                list.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList1MutiY[ii]);
                list2.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList2MutiY[ii]);
            }

            LineItem curveFir = myPane1.AddCurve("", list, Color.Red, SymbolType.None);
            curveFir.Symbol.Fill = new Fill(Color.White);          //白心

            LineItem curveSec = myPane1.AddCurve("", list2, Color.Orange, SymbolType.None);
            curveSec.Symbol.Fill = new Fill(Color.White);
            curveSec.IsY2Axis = true;
            // With IsY2Axis set, YAxisIndex 0 selects the pane's default right-hand axis.
            curveSec.YAxisIndex = 0;


            myPane1.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;
            myPane1.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            myPane1.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
        }

        public void MutiYAxis3()
        {
            GraphPane myPane1 = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();

            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            Parameter.yAxisList3MutiY.Clear();
            // Splits the data into blocks of Count/3: 12 values give indices 0..3, 4..7 and 8..11.
            // With 13 values the last block takes 5, and only 4 points per curve are plotted.
            for (int ii = 0; ii < Parameter.chartDataMutiY.Count / 3; ii++)               //前项为一轴数据
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = Parameter.chartDataMutiY.Count / 3; ii < Parameter.chartDataMutiY.Count / 3 * 2; ii++)  //中项为二轴数据
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = Parameter.chartDataMutiY.Count / 3 * 2; ii < Parameter.chartDataMutiY.Count; ii++)  //后项为三轴数据
            {
                Parameter.yAxisList3MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = 0; ii < Parameter.yAxisList1MutiY.Count; ii++)
            {
                list.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList1MutiY[ii]);
                list2.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList2MutiY[ii]);
                list3.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList3MutiY[ii]);
            }




            LineItem curveFir = myPane1.AddCurve("", list, Color.Red, SymbolType.None);
            curveFir.Symbol.Fill = new Fill(Color.White);          //白心

            LineItem curveSec = myPane1.AddCurve("", list2, Color.Orange, SymbolType.None);
            curveSec.Symbol.Fill = new Fill(Color.White);
            curveSec.IsY2Axis = true;
            curveSec.YAxisIndex = 0;

            LineItem curveThr = myPane1.AddCurve("", list3, Color.Blue, SymbolType.None);
            curveThr.Symbol.Fill = new Fill(Color.White);
            curveThr.IsY2Axis = true;
            curveThr.YAxisIndex = 1;


            // Each axis top is set 10% above the largest value of its own block.
            myPane1.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;
            myPane1.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            // The blue curve uses the pane's second Y2 axis, which is added only when missing.
            while (myPane1.Y2AxisList.Count < 2)
                myPane1.Y2AxisList.Add(new Y2Axis());
            Y2Axis yAxis2 = myPane1.Y2AxisList[1];                   //Y二轴
            yAxis2.Scale.Max = Parameter.yAxisList3MutiY.Max() * 1.1;

            myPane1.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
        }

        public void MutiYAxis4()
        {
            GraphPane myPane1 = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();

            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            Parameter.yAxisList3MutiY.Clear();
            Parameter.yAxisList4MutiY.Clear();
            // Splits the data into quarters by integer division: 8 values give index pairs 0..1,
            // 2..3, 4..5 and 6..7.
            for (int ii = 0; ii < Parameter.chartDataMutiY.Count / 4; ii++)               //前项为一轴数据
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = Parameter.chartDataMutiY.Count / 4; ii < Parameter.chartDataMutiY.Count / 4 * 2; ii++)  //第二项为二轴数据
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = Parameter.chartDataMutiY.Count / 4 * 2; ii < Parameter.chartDataMutiY.Count / 4 * 3; ii++)  //第三项为三轴数据
            {
                Parameter.yAxisList3MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = Parameter.chartDataMutiY.Count / 4 * 3; ii < Parameter.chartDataMutiY.Count; ii++)  //后项为四轴数据
            {
                Parameter.yAxisList4MutiY.Add(Parameter.chartDataMutiY[ii]);
            }
            for (int ii = 0; ii < Parameter.yAxisList1MutiY.Count; ii++)
            {
                list.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList1MutiY[ii]);
                list2.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList2MutiY[ii]);
                list3.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList3MutiY[ii]);
                list4.Add(Parameter.xAxisListMutiY[ii], Parameter.yAxisList4MutiY[ii]);
            }



            LineItem curveFir = myPane1.AddCurve("", list, Color.Red, SymbolType.None);
            curveFir.Symbol.Fill = new Fill(Color.White);          //白心

            LineItem curveSec = myPane1.AddCurve("", list2, Color.Orange, SymbolType.None);
            curveSec.Symbol.Fill = new Fill(Color.White);
            curveSec.IsY2Axis = true;
            curveSec.YAxisIndex = 0;

            LineItem curveThr = myPane1.AddCurve("", list3, Color.Blue, SymbolType.None);
            curveThr.Symbol.Fill = new Fill(Color.White);
            curveThr.IsY2Axis = true;
            curveThr.YAxisIndex = 1;

            LineItem curveFor = myPane1.AddCurve("", list4, Color.Black, SymbolType.None);
            curveFor.Symbol.Fill = new Fill(Color.White);
            curveFor.IsY2Axis = true;
            // The fourth curve uses the third right-hand axis, which is index 2.
            curveFor.YAxisIndex = 2;


            myPane1.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;
            myPane1.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            

            // The blue and black curves use the pane's second and third Y2 axes, which are added
            // only when missing.
            while (myPane1.Y2AxisList.Count < 3)
                myPane1.Y2AxisList.Add(new Y2Axis());
            Y2Axis yAxis2 = myPane1.Y2AxisList[1];                   //Y二轴
            yAxis2.Scale.Max = Parameter.yAxisList3MutiY.Max() * 1.1;

            Y2Axis yAxis3 = myPane1.Y2AxisList[2];                   //Y二轴
            yAxis3.Scale.Max = Parameter.yAxisList4MutiY.Max() * 1.1;

            myPane1.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
        }



        public void reFresh()
        {
            // AxisChange recomputes the scales from the data, Invalidate schedules a repaint and
            // Refresh paints at once.
            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
        }






        public void clearChart()
        {
            // Removes the curves and any graph objects, such as text or lines, then schedules a
            // repaint; the axes and styling stay as they are.
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            myPane.CurveList.Clear();
            myPane.GraphObjList.Clear();

            m_ZedGraphControl.Invalidate();
        }








        private void WaitCommand_9000(object sender, System.Timers.ElapsedEventArgs e)
        {
            Parameter.osciReload = false;
            Parameter.YAxisNum = 0;
            lockNum = 0;

            GraphPane myPane = m_ZedGraphControl.GraphPane;

            myPane.GraphObjList.Clear();
        }

        private void WaitCommand_9001(object sender, System.Timers.ElapsedEventArgs e)
        {
            MutiYAxis3();
        }

        private void WaitCommand_9002(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (lockNum == 0)
                {
                    clearChart();
                    lockNum++;
                }


                if (Parameter.pNameNum == 1)
                {
                    curveOne();
                }
                else if (Parameter.pNameNum == 2)
                {
                    curveTwo();
                }
                else if (Parameter.pNameNum == 3)
                {
                    curveThree();
                }
                else if (Parameter.pNameNum == 4)
                {
                    curveFour();
                }


                System.Timers.Timer t = new System.Timers.Timer();
                t.Interval = 3000;
                t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9003);
                t.AutoReset = false;
                t.Enabled = true;
                t.Start();
            }));
        }

        private void WaitCommand_9003(object sender, System.Timers.ElapsedEventArgs e)
        {
            Parameter.trigerTest = false;
            lockNum = 0;
        }





        private void WaitCommand_10000(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                ChartCreate();
                System.Timers.Timer t = new System.Timers.Timer();
                t.Interval = 5000;
                t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_10001);
                t.AutoReset = false;
                t.Enabled = true;
                t.Start();
            }));
        }

        private void WaitCommand_10001(object sender, System.Timers.ElapsedEventArgs e)
        {
            Parameter.MutiOsciOrder[1] = false;
        }









        public void ChartCreate()
        {
            // Rebuilds the pane with one orange curve from xAxisDataOrignal and m_yAxisDataList2,
            // then applies the shared styling, re-attaches the handlers and completes the load
            // steps. The polling thread started in the constructor runs this routine.
            float fontSize = 10f;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;

            myPane.CurveList.Clear();
            PointPairList list = new PointPairList();

            try
            {
                // The point count comes from m_Recording2. If either value list is shorter, the
                // index exception is swallowed and the curve keeps the points read so far: with 5
                // entries in m_Recording2 and 3 Y values, the curve gets 3 points.
                for (int ii = 0; ii < Parameter.m_Recording2.Count; ii++)
                {
                    double x = Parameter.xAxisDataOrignal[ii];
                    double y = Parameter.m_yAxisDataList2[ii];
                    list.Add(x, y);
                }
            }
            catch (Exception)
            {

            }


            LineItem curveFir = myPane.AddCurve("", list, Color.Orange, SymbolType.None);
            // Handlers are detached and re-attached on every rebuild, so rebuilds repeated once a
            // second while polling still keep one subscription each.
            UnhookChartEvents();


            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            m_ZedGraphControl.GraphPane.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";
            m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0.0;
            m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            m_ZedGraphControl.GraphPane.YAxis.Color = Color.Red;
            m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
            m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";
            m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0.0;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0.0;



            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;

            // Marks the pane as ready, so from now on GraphRidersData applies values directly.
            m_IsLoaded = true;

            // Applies a rider setting that was parked before the first load.
            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }


            m_ZedGraphControl.IsShowCursorValues = true;
        }


    }
}
