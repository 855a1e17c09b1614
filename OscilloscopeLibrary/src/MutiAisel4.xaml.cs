/*
 * Hosts a ZedGraph WinForms chart inside a WPF user control and wraps it with methods for adding
 * curves, zooming, markers, riders and connected-X behaviour. A background thread started in the
 * constructor checks a shared Parameter flag once a second. While the flag is set, it marshals
 * ChartCreate onto the UI thread, which rebuilds the pane from Parameter's static lists. Mouse
 * handlers offer each chart event first to the active markers and then to the riders. Anything
 * left over is either raised to listeners, when connected-X panning applies, or recorded in two
 * parallel lists. Simulation methods let another chart replay its mouse and zoom input here, and
 * the m_IsRealMouseEvent and m_IsSimulatingMouseEvent flags keep real and replayed input from
 * feeding back into each other. The builder methods (test, iniChartAgain, iniData, curveOne to
 * curveFour, ChartCreate) set m_IsLoaded and then apply any RidersData held in
 * m_RiderToSetAfterLoad.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Drawing.Drawing2D;
using System.Drawing;
using LanleRia;
using ZedGraph;
using PriveVel;

namespace OscilloscopeLibrary
{
    public partial class MutiAisel4 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The hosted WinForms chart. Every public method here reads or changes its GraphPane, so
        /// all state a caller sees lives in this one pane.
        /// </summary>
        private ZedGraphControlEx m_ZedGraphControl;
        /// <summary>
        /// Builds the right-click menu and raises the SimpleEvent callbacks wired in the
        /// constructor. This control also writes ContextMenuZoomMode, MarkersType and RidersType
        /// back into it, so the menu's checked state follows changes made through code.
        /// </summary>
        private ZedGraphContextMenuHandler m_ZedGraphContextMenuHandler;
        /// <summary>
        /// Real mouse events recorded while connected-X panning does not apply. The list is created
        /// lazily by the mouse handlers and is index-aligned with m_MouseEventsTypeList.
        /// </summary>
        private List<System.Windows.Forms.MouseEventArgs> m_MouseEventsList;
        /// <summary>
        /// Holds "Wheel", "Up" or "Down" for the event at the same index in m_MouseEventsList. Each
        /// handler creates both lists when null and appends to both together, so their counts stay
        /// equal.
        /// </summary>
        private List<string> m_MouseEventsTypeList;
        /// <summary>
        /// The riders type last requested through SetRiders. It keeps the requested value even when
        /// creating Riders fails, and the GraphRidersData getter reports this field rather than the
        /// live m_Riders.
        /// </summary>
        private GraphRidersType m_GraphRidersType;
        /// <summary>
        /// The current marker pair, or null when none is shown. It is replaced with a new Markers
        /// object whenever the marker type or its stored positions change.
        /// </summary>
        private Markers m_Marker;
        /// <summary>
        /// The current riders, or null when none were requested or when their construction threw.
        /// </summary>
        private Riders m_Riders;
        /// <summary>
        /// Stays false until a builder method finishes. Until then, the GraphRidersData setter
        /// stores its value instead of applying it.
        /// </summary>
        private bool m_IsLoaded;
        /// <summary>
        /// Riders settings held back while not loaded. A builder method applies them through the
        /// GraphRidersData setter, which sets this field back to null.
        /// </summary>
        private RidersData m_RiderToSetAfterLoad;
        /// <summary>
        /// The Y pixel captured on a simulated middle-button press. Later simulated middle-button
        /// moves reuse it, so only horizontal motion is replayed.
        /// </summary>
        private int m_YForConnectedPane;
        /// <summary>
        /// True while a simulated event is being forwarded into the chart. If the forwarded call
        /// raises the chart's mouse events, the handlers here return true at once, so replayed
        /// input neither reaches the markers nor is broadcast again.
        /// </summary>
        private bool m_IsSimulatingMouseEvent;
        /// <summary>
        /// Set only inside a real mouse handler. The simulation methods return early while it is
        /// set, so a broadcast raised from a real handler is not replayed back into the chart that
        /// produced it.
        /// </summary>
        private bool m_IsRealMouseEvent;
        /// <summary>
        /// Points at the most recently constructed control. Each constructor call overwrites it.
        /// </summary>
        public static MutiAisel4 instance;
        /// <summary>
        /// A gate for the timer handlers. WaitCommand_9002 clears the pane's objects only while it
        /// is 0 and then raises it, and WaitCommand_9000 and WaitCommand_9003 reset it to 0.
        /// </summary>
        public int lockNum = 0;

        /// <summary>
        /// Creates the chart, places it in windowsFormsHost1, routes every context-menu event to a
        /// handler below, and starts the poller. The mouse, wheel and zoom handlers are attached
        /// later, by the builder methods.
        /// </summary>
        public MutiAisel4()
        {
            // InitializeComponent must run first, because windowsFormsHost1 and the LABEL_
            // controls used below come from the XAML.
            this.InitializeComponent();
            // The static instance is set before anything else can fail, so it refers to this
            // control even if later setup throws.
            instance = this;
            m_IsLoaded = false;
            m_RiderToSetAfterLoad = null;

            // The extended control is created before the menu handler, so the host has a child
            // before any event can fire.
            m_ZedGraphControl = new ZedGraphControlEx();
            this.windowsFormsHost1.Child = this.m_ZedGraphControl;
            this.m_ZedGraphContextMenuHandler = new ZedGraphContextMenuHandler();

            // Each menu action is routed to a private handler below. The handlers change this
            // chart and raise this control's own events where other charts have to follow.
            this.m_ZedGraphContextMenuHandler.ZommModeChangedEvent += new PriveVel.SimpleEvent(this.ZommModeChangedEventHandler);
            this.m_ZedGraphContextMenuHandler.MeasureEvent += new PriveVel.SimpleEvent(this.MeasureEventHandler);
            this.m_ZedGraphContextMenuHandler.UndoZoomEvent += new PriveVel.SimpleEvent(this.UndoZoomEventHandler);
            this.m_ZedGraphContextMenuHandler.ResetGraphEvent += new PriveVel.SimpleEvent(this.ResetGraphEventHandler);
            this.m_ZedGraphContextMenuHandler.ConnectedXEvent += new PriveVel.SimpleEvent(this.ConnectedXEventHandler);
            this.m_ZedGraphContextMenuHandler.SeeAllEvent += new PriveVel.SimpleEvent(this.SeeAllEventHandler);
            this.m_ZedGraphContextMenuHandler.PropertiesEvent += new PriveVel.SimpleEvent(this.PropertiesEventHandler);
            this.m_ZedGraphContextMenuHandler.SetMarkerEvent += new PriveVel.SimpleEvent(this.SetMarkerEventHandler);
            this.m_ZedGraphContextMenuHandler.ZoomToMerkersEvent += new PriveVel.SimpleEvent(this.ZoomToMerkersEventHandler);
            this.m_ZedGraphContextMenuHandler.ResetMarkersPositionEvent += new PriveVel.SimpleEvent(this.ResetMarkersPositionEventHandler);
            this.m_ZedGraphContextMenuHandler.SetRidersEvent += new PriveVel.SimpleEvent(this.SetRidersEventHandler);
            this.m_ZedGraphContextMenuHandler.CopyChartImageEvent += new PriveVel.SimpleEvent(this.CopyChartImageEventHandler);
            this.m_ZedGraphContextMenuHandler.CopyAllChartsImageEvent += new PriveVel.SimpleEvent(this.CopyAllChartsImageEventHandler);

            // Resetting rider positions is wired separately from the other rider actions, and its
            // handler requires m_Riders to exist.
            this.m_ZedGraphContextMenuHandler.ResetRidersPositionEvent += new PriveVel.SimpleEvent(this.ResetRidersPositionEventHandler);

            // Both recording lists start null and are created by the first mouse handler that
            // records an event.
            m_MouseEventsList = null;
            m_MouseEventsTypeList = null;

            m_IsSimulatingMouseEvent = false;
            m_IsRealMouseEvent = false;

            // Background poller: once a second, while Parameter.multiOsciOrder is true,
            // ChartCreate runs on the UI thread. Dispatcher.Invoke blocks this thread until the
            // rebuild finishes, so rebuilds never overlap or queue up. The loop has no exit, and
            // IsBackground lets the process end without waiting for it.
            new System.Threading.Thread(delegate()
            {
                while (true)
                {
                    if (Parameter.multiOsciOrder)
                    {
                        // ChartCreate touches the WinForms control and WPF properties, which may
                        // only be used from the thread that owns them. That is why the call goes
                        // through the Dispatcher.
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            ChartCreate();//在ui线程中执行
                        }));
                    }
                    // With a one-second sleep, a change to the flag is picked up within about a
                    // second, and the chart is rebuilt at most once a second.
                    System.Threading.Thread.Sleep(1000);
                }
            })
            {
                IsBackground = true
            }.Start();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // On load, test() attaches the mouse, wheel, zoom and menu handlers, styles the axes
            // and sets m_IsLoaded. Any riders requested before loading are applied at the end of
            // that call.
            test();
        }


        //添加第一条曲线
        public void AddLine(List<double> xPointsList, List<double> pointsList, System.Drawing.Color lineColor, string lineName, System.Drawing.Drawing2D.DashStyle lineStyle = System.Drawing.Drawing2D.DashStyle.Solid, bool isX2Axis = false, List<double> x2PointsList = null)
        {
            // Builds one LineItem from X and Y lists that are paired by index and adds it to the
            // pane. When x2PointsList is supplied, it replaces xPointsList as the source of X
            // values.
            PointPairList pointPairList = null;
            if (x2PointsList == null)
            {
                pointPairList = new PointPairList(xPointsList.ToArray(), pointsList.ToArray());
            }
            else
            {
                pointPairList = new PointPairList(x2PointsList.ToArray(), pointsList.ToArray());
            }

            lineName = "";

            // SymbolType.None draws only the connecting line, with no marker at each point.
            LineItem curve = new LineItem(lineName, pointPairList, lineColor, SymbolType.None);
            curve.Line.Style = lineStyle;//曲线的类型,实线,虚线,点线

            this.m_ZedGraphControl.GraphPane.CurveList.Add(curve);

            // The markers recompute their delta after the curve is added, so the marker label and
            // crossing values include the new curve.
            if (this.m_Marker != null)
            {
                m_Marker.UpdateDeltaChanged();
            }

            // The scale is reset to the data only while fewer than two zoom states are saved.
            // Example: with one saved state, the view snaps to the new data; with two or more, the
            // user's zoomed view is kept.
            if (this.m_ZedGraphControl.GraphPane.ZoomStack.Count < 2)
            {
                this.m_ZedGraphControl.RestoreScale(this.m_ZedGraphControl.GraphPane, false);
            }
        }

        //设置标题
        public void SetChartTitle(string title)
        {
            // Sets the pane title, which the broadcast events later send as this chart's identity.
            // The builder methods hide it on screen, but the text is still used.
            this.m_ZedGraphControl.GraphPane.Title.Text = title;
        }

        //设置图标颜色，

        public void SetChartColor(System.Drawing.Color chartColor)
        {
            // Using the same colour at both ends of the fill, with angle 0, gives a solid
            // background with no gradient.
            this.m_ZedGraphControl.GraphPane.Chart.Fill = new ZedGraph.Fill(chartColor, chartColor, 0F);
        }

        //设置网格线颜色(高级)
        public void SetGridLinesColor(System.Drawing.Color linesColor)
        {
            // Only the major grid lines are recoloured. The minor grid keeps its own colour.
            this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.Color = linesColor;
            this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.Color = linesColor;
        }

        //设置水平网格线是否可见
        public void IsHorizontalLinesVisible(bool isVisible)
        {
            // Horizontal grid lines belong to the Y axis major grid, and vertical grid lines (next
            // method) to the X axis.
            this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsVisible = isVisible;
        }

        //设置垂直网格线是否可见
        public void IsVerticalLinesVisible(bool isVisible)
        {
            this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsVisible = isVisible;
        }

        //设置X坐标是否是对数坐标
        public void IsXAxisLogarithmic(bool isLogarithmic)
        {
            // Switches the X axis between log and linear scaling.
            if (isLogarithmic)
            {
                this.m_ZedGraphControl.GraphPane.XAxis.Type = AxisType.Log;
            }
            else
            {
                this.m_ZedGraphControl.GraphPane.XAxis.Type = AxisType.Linear;
            }

            // AxisChange recomputes the scale for the new axis type. Without it, the old range and
            // tick spacing would stay until the next recompute.
            this.m_ZedGraphControl.AxisChange();
        }

        //清除所有曲线
        public void Clear()
        {
            // Each curve's point list is emptied before the curve list itself is cleared. The cast
            // requires every curve to hold a PointPairList; a curve built on another IPointList
            // type throws InvalidCastException here.
            foreach (CurveItem curve in this.m_ZedGraphControl.GraphPane.CurveList)
            {
                ((PointPairList)curve.Points).Clear();
            }
            this.m_ZedGraphControl.GraphPane.CurveList.Clear();

            // Forces a full collection and waits for pending finalizers before repainting. This
            // blocks the calling thread for that time.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            // Invalidate only queues a repaint, so the empty pane appears on the next paint.
            this.m_ZedGraphControl.Invalidate();
        }


        public void SetZoomType(string zoomType)
        {
            // Goes through the same path as the menu. "XY", "X" and "Y" choose which axes zoom;
            // any other string changes nothing but still raises ZoomModeChangedEvent.
            this.ZommModeChangedEventHandler(this.m_ZedGraphControl, new FenreRelSimpleEventArgs(zoomType));
        }

        public void SetMarker(GraphMarkersType selectedMarker)
        {
            //清除标记
            if (m_Marker != null)
            {
                m_Marker.Clear();
                m_Marker = null;
                // Clearing CurvsPositionForMarkers drops the crossing values drawn for the old
                // markers, so they do not linger on the chart.
                this.m_ZedGraphControl.CurvsPositionForMarkers = null;
                this.m_ZedGraphControl.Invalidate();
            }

            // Sets the default label state for "no markers". The switch flips both labels back
            // when a marker pair is created.
            LABEL_MarkerData.Visibility = System.Windows.Visibility.Hidden;
            LABEL_XYDelta.Visibility = System.Windows.Visibility.Visible;

            switch (selectedMarker)
            {
                case GraphMarkersType.Vertical:
                case GraphMarkersType.Horizontal:
                    m_Marker = new Markers(this.m_ZedGraphControl.GraphPane, selectedMarker);
                    // The subscription comes before UpdateDeltaChanged, so the first delta reaches
                    // MarkersDeltaChangedHandler and fills LABEL_MarkerData immediately.
                    m_Marker.MarkersDeltaChanged += new MarkersDeltaChangedEvent(this.MarkersDeltaChangedHandler);
                    m_Marker.UpdateDeltaChanged();

                    LABEL_MarkerData.Visibility = System.Windows.Visibility.Visible;
                    LABEL_XYDelta.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
            this.m_ZedGraphControl.Invalidate();

            // Raised even when no markers were created, so listeners can remove their own markers
            // too. The arguments are null here, unlike the delta path, which passes the marker
            // event arguments.
            if (this.MarkersSetEvent != null)
            {
                this.MarkersSetEvent(this, null);
            }
        }

        public void SetRiders(GraphRidersType selectedRiders)
        {
            // The requested type is stored before the attempt, so the GraphRidersData getter
            // reports it even if construction fails below.
            m_GraphRidersType = selectedRiders;
            // Any existing riders are cleared first, so switching type never leaves two sets
            // drawn.
            if (m_Riders != null)
            {
                m_Riders.Clear();
                m_Riders = null;
            }

            switch (selectedRiders)
            {
                case GraphRidersType.Vertical:
                case GraphRidersType.Horizontal:
                    // Only Riders_XForAllCurvesNotFound_Exception is caught. Any other exception
                    // from the constructor leaves m_Riders null and propagates to the caller.
                    try
                    {
                        m_Riders = new Riders(this.m_ZedGraphControl.GraphPane, m_GraphRidersType);
                    }
                    catch (Riders_XForAllCurvesNotFound_Exception)
                    {
                        // The menu is set back to None, so its checked item matches what is
                        // actually drawn.
                        m_ZedGraphContextMenuHandler.RidersType = GraphRidersType.None;

                        System.Windows.Forms.MessageBox.Show("无法显示游标。", "提示");

                        m_Riders = null;
                    }
                    break;
            }
            this.m_ZedGraphControl.Invalidate();
        }

        /// <summary>
        /// Left and Right are read as the X minimum and maximum, and Top and Bottom as the Y
        /// minimum and maximum. Example: RectangleF(0, -5, 10, 10) gives X 0..10 and Y -5..5. This
        /// method neither calls AxisChange nor invalidates, so the range appears on the next
        /// recompute and paint.
        /// </summary>
        public void SetZoom(System.Drawing.RectangleF rect)
        {
            // no need to zoom.
            if (rect.Left == this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min
                && rect.Top == this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min
                && rect.Right == this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max
                && rect.Bottom == this.m_ZedGraphControl.GraphPane.YAxis.Scale.Max)
            {
                return;
            }

            // With automatic min and max turned off, the values set below are kept when the scale
            // is recomputed instead of being replaced by the data range.
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;


            this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min = rect.Left;
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max = rect.Right;



            this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min = rect.Top;
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.Max = rect.Bottom;
        }

        public System.Drawing.RectangleF GetZoom()
        {
            // Returns the X and Y minimums as the location and the spans as the size, matching
            // what SetZoom reads back. Example: X 2..6 and Y -1..3 give RectangleF(2, -1, 4, 4).
            // All values are narrowed to float.
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF((float)(this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                                                                           (float)(this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min),
                                                                           (float)(this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max - this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                                                                           (float)(this.m_ZedGraphControl.GraphPane.YAxis.Scale.Max - this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min));
            return rect;
        }

        /// <summary>
        /// connected的x缩放
        /// </summary>
        /// <param name="isConnectedX"></param>
        public void SetConncetedX(bool isConnectedX)
        {
            // Sets the flag, then InitConnectedX notifies subscribers and updates the "(C)" label.
            this.m_ZedGraphControl.IsConnectedX = isConnectedX;
            InitConnectedX();
        }

        public void IsPropertiesEnabled(bool isPropertiesEnabled)
        {
            // Passed to the menu handler, which decides whether the properties entry is offered.
            m_ZedGraphContextMenuHandler.IsPropertiesEnabled = isPropertiesEnabled;
        }

        public ZedGraph.CurveList GetAllCurves()
        {
            // Returns the pane's live list, not a copy, so adding or removing through it changes
            // the chart directly.
            return this.m_ZedGraphControl.GraphPane.CurveList;
        }

        protected void zedGraphControl1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Wheel input that arrives while a simulated event is being forwarded is ignored.
            if (m_IsSimulatingMouseEvent)
            {
                return;
            }

            // The flag brackets the handler, so simulation calls arriving during it return early.
            m_IsRealMouseEvent = true;

            // Wheel events are recorded only while connected-X is off. With connected-X on,
            // nothing is stored and nothing is broadcast from here.
            if (!this.m_ZedGraphControl.IsConnectedX) // save events to replay...
            {
                if (m_MouseEventsList == null)
                {
                    m_MouseEventsList = new List<System.Windows.Forms.MouseEventArgs>();
                }

                if (m_MouseEventsTypeList == null)
                {
                    m_MouseEventsTypeList = new List<string>();
                }

                this.m_MouseEventsList.Add(e);
                this.m_MouseEventsTypeList.Add("Wheel");
            }

            m_IsRealMouseEvent = false;
        }

        /// <summary>
        /// Clears the delta label first, then gives the markers and then the riders a chance to
        /// consume the release. A true result ends the handling there. In connected-X mode, with
        /// horizontal zoom on and measuring off, the release is raised to listeners with the pane
        /// title and X axis title; otherwise it is recorded. Returning false lets the chart
        /// continue its own handling.
        /// </summary>
        private bool zedGraphControl1_MouseUpEvent(ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The label is cleared before the simulation check, so it also empties for replayed
            // releases.
            LABEL_XYDelta.Content = "";

            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }

            m_IsRealMouseEvent = true;

            // The marker label is shown before the marker decides, so it becomes visible even when
            // the marker does not consume the release.
            if (m_Marker != null)
            {
                LABEL_MarkerData.Visibility = System.Windows.Visibility.Visible;
                LABEL_XYDelta.Visibility = System.Windows.Visibility.Hidden;

                bool result = m_Marker.Marker_MouseUpEvent(sender, e);
                if (result)
                {
                    return true;
                }
            }

            if (m_Riders != null)
            {
                bool result = m_Riders.Marker_MouseUpEvent(sender, e);
                if (result)
                {
                    return true;
                }
            }

            // All three conditions together mean the chart is in connected X pan or zoom. With
            // measuring on, or horizontal zoom off, the event stays local and is recorded instead.
            if (this.m_ZedGraphControl.IsConnectedX && this.m_ZedGraphControl.IsEnableHZoom && !this.m_ZedGraphControl.IsMeasuring)//only connected and horizontal move
            {
                if (this.ZedGraphMouseUpEvent != null)
                {
                    // The title and X axis title let listeners tell which chart the event came
                    // from.
                    this.ZedGraphMouseUpEvent(this.m_ZedGraphControl.GraphPane.Title.Text, this.m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
                }
            }
            else
            {
                if (m_MouseEventsList == null)
                {
                    m_MouseEventsList = new List<System.Windows.Forms.MouseEventArgs>();
                }

                if (m_MouseEventsTypeList == null)
                {
                    m_MouseEventsTypeList = new List<string>();
                }

                this.m_MouseEventsList.Add(e);
                this.m_MouseEventsTypeList.Add("Up");
            }

            m_IsRealMouseEvent = false;

            return false;
        }

        /// <summary>
        /// Handles a mouse press with the same order and rules as the release handler: markers
        /// first, then riders, then a broadcast in connected-X mode with horizontal zoom and no
        /// measuring, otherwise recording. Returning true tells the chart that the press was
        /// consumed.
        /// </summary>
        private bool zedGraphControl1_MouseDownEvent(ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Returning true during a simulation stops the chart's own press handling for the
            // replayed event, apart from what the forwarding call itself does.
            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }

            m_IsRealMouseEvent = true;

            if (m_Marker != null)
            {
                // When the marker reports a hit, the press belongs to marker dragging and is
                // neither broadcast nor recorded.
                bool result = m_Marker.Marker_MouseDownEvent(sender, e);
                if (result)
                {
                    return true;
                }
            }

            if (m_Riders != null)
            {
                bool result = m_Riders.Marker_MouseDownEvent(sender, e);
                if (result)
                {
                    return true;
                }
            }

            // Same condition as in the release handler, so a press and its release are either both
            // broadcast or both recorded, provided the modes do not change in between.
            if (this.m_ZedGraphControl.IsConnectedX && this.m_ZedGraphControl.IsEnableHZoom && !this.m_ZedGraphControl.IsMeasuring)//only connected and horizontal move
            {
                if (this.ZedGraphMouseDownEvent != null)
                {
                    this.ZedGraphMouseDownEvent(this.m_ZedGraphControl.GraphPane.Title.Text, this.m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
                }
            }
            else
            {
                if (m_MouseEventsList == null)
                {
                    m_MouseEventsList = new List<System.Windows.Forms.MouseEventArgs>();
                }

                if (m_MouseEventsTypeList == null)
                {
                    m_MouseEventsTypeList = new List<string>();
                }

                this.m_MouseEventsList.Add(e);
                this.m_MouseEventsTypeList.Add("Down");
            }

            m_IsRealMouseEvent = false;

            return false;
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool zedGraphControl1_MouseMoveEvent(ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Updates marker and rider dragging and the resize cursors, broadcasts the move when
            // connected-X is on, and refreshes the coordinate labels. Unlike press and release,
            // the move broadcast does not check horizontal zoom or measuring. It always returns
            // false when not simulating, so the chart's own move handling still runs.
            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }

            m_IsRealMouseEvent = true;

            // Set by the marker call when the pointer needs a resize cursor. It is passed by
            // reference and read again below.
            bool isSizeCursor = false;

            if (m_Marker != null)
            {
                // The resize cursor follows the marker orientation: WE (left-right) for vertical
                // markers, NS (up-down) for horizontal ones.
                bool returnValue = m_Marker.Marker_MouseMoveEvent(sender, e, ref isSizeCursor); //鼠标按下时移动操作
                if (m_Marker.MarkersType == GraphMarkersType.Vertical)
                {
                    this.m_ZedGraphControl.IsSizeWECursor = isSizeCursor;
                }
                else if (m_Marker.MarkersType == GraphMarkersType.Horizontal)
                {
                    this.m_ZedGraphControl.IsSizeNSCursor = isSizeCursor;
                }
                // The chart is repainted only when the marker reports a change, so idle moves do
                // not redraw.
                if (returnValue)
                {
                    this.m_ZedGraphControl.Invalidate();
                }
            }

            if (m_Riders != null)
            {
                bool isSizeCursor2 = false;

                bool returnValue = m_Riders.Marker_MouseMoveEvent(sender, e, ref isSizeCursor2);//鼠标移动时操作
                // The WE cursor is on when either the markers or the riders asked for a resize
                // cursor. This overrides the WE setting chosen above for vertical markers.
                if (!isSizeCursor && !isSizeCursor2)
                {
                    this.m_ZedGraphControl.IsSizeWECursor = false;
                }
                else
                {
                    this.m_ZedGraphControl.IsSizeWECursor = true;
                }

                // RidersSetEvent is raised only when the riders report a change, so listeners hear
                // about drags but not plain hovering.
                if (returnValue)
                {
                    this.m_ZedGraphControl.Invalidate();

                    if (this.RidersSetEvent != null)
                    {
                        this.RidersSetEvent(this, new FenreRelSimpleEventArgs());
                    }
                }
            }

            // The move broadcast depends only on IsConnectedX.
            if (this.m_ZedGraphControl.IsConnectedX)
            {
                if (this.ZedGraphMouseMoveEvent != null)
                {
                    this.ZedGraphMouseMoveEvent(this.m_ZedGraphControl.GraphPane.Title.Text, this.m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
                }
            }

            //跟随鼠标位置改变显示数据
            System.Drawing.PointF mousePt = new System.Drawing.PointF(e.X, e.Y);

            // FindChartRect returns the pane whose chart area contains the point, or null when the
            // pointer is outside it. In that case both labels are blanked below.
            GraphPane pane = sender.MasterPane.FindChartRect(mousePt);

            if (pane != null)
            {
                double x, y;
                // ReverseTransform converts the pixel position into the pane's X and primary Y
                // values. The "E05" format prints scientific notation with five decimals, e.g.
                // 1234.5 becomes "1.23450E+003".
                pane.ReverseTransform(mousePt, out x, out y);
                LABEL_XYLocation.Content = "(" + x.ToString("E05") + ", " + y.ToString("E05") + ")";

                // GetDragRectDelta reuses x and y, overwriting the location values already
                // printed. When it returns true, the delta label replaces the marker label.
                bool isDragRect = this.m_ZedGraphControl.GetDragRectDelta(out x, out y);
                if (isDragRect)
                {
                    LABEL_MarkerData.Visibility = System.Windows.Visibility.Hidden;
                    LABEL_XYDelta.Visibility = System.Windows.Visibility.Visible;

                    LABEL_XYDelta.Content = "(DX=" + x.ToString("E05") + ", DY=" + y.ToString("E05") + ")";
                }
            }
            else
            {
                LABEL_XYLocation.Content = string.Empty;
                LABEL_XYDelta.Content = string.Empty;
            }

            m_IsRealMouseEvent = false;

            return false;
        }

        /// <summary>
        /// Replays a release broadcast by another chart, then reapplies this chart's own zoom mode.
        /// MouseDownEventSimulation forces X-only zoom, and this call undoes that. Only a real
        /// event in progress blocks it here, not another simulation.
        /// </summary>
        public void MouseUpEventSimulation(System.Windows.Forms.MouseEventArgs e)
        {
            if (m_IsRealMouseEvent)
            {
                return;
            }

            m_IsSimulatingMouseEvent = true;

            this.m_ZedGraphControl.MouseUpEventSimulation(this.m_ZedGraphControl, e);

            // The label text is parsed back into a mode. Example: "Zoom XY" minus the
            // five-character "Zoom " prefix is "XY", which re-enables both axes. A label shorter
            // than five characters throws ArgumentOutOfRangeException.
            string content = (string)LABEL_ZoomType.Content;
            string zoomType = content.Substring("Zoom ".Length);
            this.ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(zoomType));

            m_IsSimulatingMouseEvent = false;
        }

        public void MouseDownEventSimulation(System.Windows.Forms.MouseEventArgs e)
        {
            // Ignored during a real event and during another simulation, so a replayed press
            // cannot start a nested replay.
            if (m_IsRealMouseEvent || m_IsSimulatingMouseEvent)
            {
                return;
            }

            m_IsSimulatingMouseEvent = true;

            // For the middle button, the press's Y is stored, and simulated moves keep that Y.
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                m_YForConnectedPane = e.Y; // Y coordinate should stay the same in masterpane so only in x axis a move will occur
            }

            // The replayed press switches this chart to X-only zoom. It stays that way until
            // MouseUpEventSimulation restores the mode shown in LABEL_ZoomType.
            this.m_ZedGraphControl.IsEnableHZoom = true;
            this.m_ZedGraphControl.IsEnableVZoom = false;

            this.m_ZedGraphControl.MouseDownEventSimulation(this.m_ZedGraphControl, e);
            m_IsSimulatingMouseEvent = false;
        }

        public void MouseMoveEventSimulation(System.Windows.Forms.MouseEventArgs e)
        {
            if (m_IsRealMouseEvent)
            {
                return;
            }

            m_IsSimulatingMouseEvent = true;

            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                // The event is rebuilt with the stored Y, so vertical motion is dropped. Example:
                // a press at (100, 40) and then a move at (160, 75) is replayed as a move to (160,
                // 40).
                e = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, e.X, m_YForConnectedPane, e.Delta);
            }

            this.m_ZedGraphControl.MouseMoveEventSimulation(this.m_ZedGraphControl, e);

            m_IsSimulatingMouseEvent = false;
        }

        public void ZoomSimulation(System.Drawing.RectangleF zoomRect)
        {
            // Applies only the X range of a rectangle sent by another chart. It is skipped while a
            // real event is in progress or when connected-X is off, and the Y scale is left
            // untouched.
            if (m_IsRealMouseEvent)
            {
                return;
            }
            if (!this.m_ZedGraphControl.IsConnectedX)
            {
                return;
            }

            this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;

            // Example: a rectangle from GetZoom with Left 2 and Width 4 sets X to 2..6.
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min = zoomRect.Left;
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max = zoomRect.Right;
            this.m_ZedGraphControl.AxisChange();
            // AxisChange recomputes ticks for the new range, and Refresh paints synchronously
            // rather than waiting for a queued paint.
            this.m_ZedGraphControl.Refresh();
        }


        #region  上下文菜单处理事件


        /// <summary>
        /// 添加额外的菜单
        /// </summary>
        /// <param name="control"></param>
        /// <param name="menuStrip"></param>
        /// <param name="mousePt"></param>
        /// <param name="objState"></param>
        private void MyContextMenuBuilder(ZedGraphControl control, System.Windows.Forms.ContextMenuStrip menuStrip, System.Drawing.Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            // The mouse point and object state are ignored. The menu handler fills the strip the
            // chart supplies each time the context menu is built.
            this.m_ZedGraphContextMenuHandler.BuildContextMenu(this.m_ZedGraphControl, menuStrip);
        }

        /// <summary>
        /// Maps "XY", "X" and "Y" to the horizontal and vertical zoom flags, the label text and the
        /// menu mode. The label text is what MouseUpEventSimulation and ZoomToMerkersEventHandler
        /// parse back, so its "Zoom " prefix must stay in step with their Substring calls.
        /// </summary>
        private void ZommModeChangedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (e.Message == "XY")
            {
                m_ZedGraphControl.IsEnableHZoom = true;
                m_ZedGraphControl.IsEnableVZoom = true;

                LABEL_ZoomType.Content = "Zoom XY";
                m_ZedGraphContextMenuHandler.ContextMenuZoomMode = ZoomMode.XY;
            }
            else if (e.Message == "X")
            {
                m_ZedGraphControl.IsEnableHZoom = true;
                m_ZedGraphControl.IsEnableVZoom = false;

                LABEL_ZoomType.Content = "Zoom X";
                m_ZedGraphContextMenuHandler.ContextMenuZoomMode = ZoomMode.X;
            }
            else if (e.Message == "Y")
            {
                m_ZedGraphControl.IsEnableHZoom = false;
                m_ZedGraphControl.IsEnableVZoom = true;

                LABEL_ZoomType.Content = "Zoom Y";
                m_ZedGraphContextMenuHandler.ContextMenuZoomMode = ZoomMode.Y;
            }

            // Raised for every message, including unrecognised ones, and forwards the same
            // arguments.
            if (this.ZoomModeChangedEvent != null)
            {
                this.ZoomModeChangedEvent(this, e);
            }
        }

        private void MeasureEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Toggles measuring. While it is on, presses and releases are recorded rather than
            // broadcast, even in connected-X mode.
            this.m_ZedGraphControl.IsMeasuring = !this.m_ZedGraphControl.IsMeasuring;
        }

        private void ConnectedXEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Toggles connected-X, then InitConnectedX informs subscribers and updates the "(C)"
            // label.
            this.m_ZedGraphControl.IsConnectedX = !this.m_ZedGraphControl.IsConnectedX;
            InitConnectedX();
        }

        private void UndoZoomEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            GraphPane pane = this.m_ZedGraphControl.GraphPane;
            if (pane != null)
            {
                // ZoomOut returns the pane to the previously saved zoom state, one step at a time.
                this.m_ZedGraphControl.ZoomOut(pane);
            }
        }
        private void ResetGraphEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // ZoomOutAll goes back to the first saved zoom state, which can be a manual range. So
            // RestoreScale runs both before it and again at the end, and the final view is the
            // automatic data range.
            this.m_ZedGraphControl.RestoreScale(this.m_ZedGraphControl.GraphPane, true);

            GraphPane pane = this.m_ZedGraphControl.GraphPane;
            if (pane != null)
            {
                this.m_ZedGraphControl.ZoomOutAll(pane);
            }

            if (this.m_Marker != null)
            {
                // The markers redraw against the new scale before the final rescale.
                m_Marker.Redraw();
            }

            this.m_ZedGraphControl.RestoreScale(this.m_ZedGraphControl.GraphPane, true);
        }

        private void SeeAllEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // X "see all" takes its range from the first and last points of curve 0 only, which
            // assumes curve 0 is sorted by X; with no curve 0 or an empty one the scale is left as
            // it is.
            if (e.Message == "X")
            {
                if (this.m_ZedGraphControl.GraphPane.CurveList.Count == 0 || this.m_ZedGraphControl.GraphPane.CurveList[0].Points.Count == 0)
                {
                    return;
                }

                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;

                // The cast requires curve 0 to be a LineItem backed by a PointPairList; otherwise
                // it throws InvalidCastException.
                LineItem curve = (LineItem)this.m_ZedGraphControl.GraphPane.CurveList[0];
                PointPairList list = (PointPairList)curve.Points;

                // Example: if curve 0 has X values 0, 0.5, ..., 9.5, the X axis becomes 0..9.5
                // whatever the other curves span.
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min = list[0].X;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max = list[list.Count - 1].X;


                this.m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Refresh();
            }
            else if (e.Message == "Y")
            {
                // Unlike the X branch, every curve's Y values are considered.
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;

                // Both bounds start at 0, so the range always includes zero. Example: curves with
                // Y from 5 to 20 give 0..20, and Y from -3 to -1 gives -3..0.
                double max = 0;
                double min = 0;

                foreach (CurveItem curve in this.m_ZedGraphControl.GraphPane.CurveList)
                {
                    // The cast requires every curve to hold a PointPairList.
                    PointPairList list = (PointPairList)curve.Points;
                    List<double> yAxisTemp = list.Select(pointPair => pointPair.Y).ToList();

                    // A curve with no points is skipped, since Min() and Max() throw on it.
                    if (yAxisTemp.Count == 0)
                    {
                        continue;
                    }
                    if (yAxisTemp.Min() <= min)
                    {
                        min = yAxisTemp.Min();
                    }
                    if (yAxisTemp.Max() >= max)
                    {
                        max = yAxisTemp.Max();
                    }
                }

                // When every curve is empty or all Y values are 0, the scale is left as it is,
                // although automatic min and max have already been turned off above.
                if (max == min)
                {
                    return;
                }
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min = min;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Max = max;
                this.m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Refresh();
            }
        }

        private void PropertiesEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Forwarded as this control's PropertiesEvent with empty arguments, leaving the
            // properties dialog to the listener.
            if (this.PropertiesEvent != null)
            {
                this.PropertiesEvent(this, new FenreRelSimpleEventArgs());
            }
        }


        private void SetMarkerEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            GraphMarkersType markerType;
            // The TryParse result is ignored. Parsing is case-sensitive, so "Vertical" matches but
            // "vertical" does not. On failure, markerType holds the enum's zero value and
            // SetMarker receives that.
            Enum.TryParse<GraphMarkersType>(e.Message, out markerType);

            this.SetMarker(markerType);
            this.m_ZedGraphControl.Invalidate();
        }

        private void ResetMarkersPositionEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // m_Marker must be non-null here, or a NullReferenceException is thrown.
            m_Marker.ResetPosition();
            this.m_ZedGraphControl.Invalidate();
        }

        private void ResetRidersPositionEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Places one rider per curve at the horizontal centre of the current view. Example:
            // with X 0..10 and three curves, the positions are [5, 5, 5]. m_Riders must be
            // non-null.
            double graphWidthInGraphUnits = this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max - this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min;
            double posX = this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min + graphWidthInGraphUnits / 2;

            List<double> ridersXPosition = new List<double>();
            foreach (CurveItem curve in this.m_ZedGraphControl.GraphPane.CurveList)
            {
                ridersXPosition.Add(posX);
            }

            // The new list replaces the riders' positions as a whole.
            m_Riders.RidersPositions = ridersXPosition;
            this.m_ZedGraphControl.Invalidate();
        }

        private void ZoomToMerkersEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //save current zoom mode
            String content = (string)LABEL_ZoomType.Content;

            // Vertical markers zoom the X axis between them; any other type falls to the Y branch.
            // m_Marker must be non-null.
            if (m_Marker.MarkersType == GraphMarkersType.Vertical)
            {
                ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs("X"));

                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
                // The two marker positions are put in ascending order. Example: MajorX 8 and
                // MinorX 3 give X 3..8. No zoom state is saved here, and AxisChange is not called.
                if (m_Marker.MajorX < m_Marker.MinorX)
                {
                    this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min = m_Marker.MajorX;
                    this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max = m_Marker.MinorX;
                }
                else
                {
                    this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min = m_Marker.MinorX;
                    this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max = m_Marker.MajorX;
                }
            }
            else
            {
                ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs("Y"));

                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;
                if (m_Marker.MajorY < m_Marker.MinorY)
                {
                    this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min = m_Marker.MajorY;
                    this.m_ZedGraphControl.GraphPane.YAxis.Scale.Max = m_Marker.MinorY;
                }
                else
                {
                    this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min = m_Marker.MinorY;
                    this.m_ZedGraphControl.GraphPane.YAxis.Scale.Max = m_Marker.MajorY;
                }
            }
            this.m_ZedGraphControl.Invalidate();

            //back to zoomMode saved
            content = content.Substring("Zoom ".Length);
            // The original mode is restored after the range is set, so ZoomModeChangedEvent fires
            // twice: once with the temporary mode and once with the original. The saved label must
            // start with "Zoom ".
            ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(content));

        }

        private void SetRidersEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            GraphRidersType ridersType;
            // Same parsing rules as the marker handler. RidersSetEvent is raised even when parsing
            // failed or the riders could not be created.
            Enum.TryParse<GraphRidersType>(e.Message, out ridersType);
            this.SetRiders(ridersType);

            if (this.RidersSetEvent != null)
            {
                this.RidersSetEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void CopyChartImageEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Copies this pane's image to the clipboard.
            this.m_ZedGraphControl.CopyToClip(this.m_ZedGraphControl.GraphPane);
        }

        private void CopyAllChartsImageEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
        }

        #endregion

        #region 自定义方法

        public void SetConntedXEventHandler(bool isConnectedX)
        {
            // Unlike SetConncetedX, this sets the flag and label without calling InitConnectedX,
            // so applying it raises no event.
            this.m_ZedGraphControl.IsConnectedX = isConnectedX;
            if (this.m_ZedGraphControl.IsConnectedX)
            {
                LABEL_IsConnected.Content = "(C)";
            }
            else
            {
                LABEL_IsConnected.Content = "";
            }
        }

        #region 事件处理函数
        /*
        * 缩放更改事件的响应
        */
        private void ZoomEventHandler(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            // Runs after the chart zooms or pans. The markers and riders adjust to the new scale
            // first, then the current view is sent as a rectangle: through ZoomEvent always, and
            // through ZoomEventForConnectedX only when connected-X is on.
            if (m_Marker != null)
            {
                m_Marker.ZoomEventHandler(sender, oldState, newState);
                this.m_ZedGraphControl.Invalidate();
            }
            if (m_Riders != null)
            {
                m_Riders.ZoomEventHandler(sender, oldState, newState);
                this.m_ZedGraphControl.Invalidate();
            }


            // The location is the X and Y minimums, and the size is the spans. Example: X 2..6 and
            // Y -1..3 give RectangleF(2, -1, 4, 4), so Right is 6 and Bottom is 3, which is how
            // SetZoom and ZoomSimulation read it.
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(
                                      (float)(this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                                      (float)(this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min),
                                      (float)(this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max - this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                                      (float)(this.m_ZedGraphControl.GraphPane.YAxis.Scale.Max - this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min));

            //notify
            if (this.ZoomEvent != null)
            {
                this.ZoomEvent(this.m_ZedGraphControl.GraphPane.Title.Text, this.m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
            }

            if (this.m_ZedGraphControl.IsConnectedX)
            {
                if (this.ZoomEventForConnectedX != null)
                {
                    this.ZoomEventForConnectedX(this.m_ZedGraphControl.GraphPane.Title.Text, this.m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
                }
            }
        }


        /*
       * 标记改变事件的响应
       */
        public void MarkersDeltaChangedHandler(object sender, MarkersDeltaChanged_EventArgs e)
        {
            // Fills the marker label for the current orientation. Example: vertical markers with
            // the major X at 0.0025 and a delta of 0.001 show "X=2.50000E-003  DX=1.00000E-003".
            if (m_Marker.MarkersType == GraphMarkersType.Vertical)
            {
                LABEL_MarkerData.Content = "X=" + e.MajorLocation.X.ToString("E05") + "  DX=" + e.DeltaBetweenMarkers.ToString("E05");
            }
            else
            {
                LABEL_MarkerData.Content = "Y=" + e.MajorLocation.Y.ToString("E05") + "  DY=" + e.DeltaBetweenMarkers.ToString("E05");
            }

            // Each crossing value is formatted with E05 and handed to the chart for drawing. Null,
            // when the event has none, clears what was drawn before.
            List<string> xPositionForMarkers = null;
            if (e.MajorMarkerCurvsCrossPoints != null)
            {
                xPositionForMarkers = new List<string>();
                foreach (double pointMarker in e.MajorMarkerCurvsCrossPoints)
                {
                    xPositionForMarkers.Add(pointMarker.ToString("E05"));
                }
            }
            this.m_ZedGraphControl.CurvsPositionForMarkers = xPositionForMarkers;

            // The marker's event arguments are passed on, unlike SetMarker, which passes null.
            if (this.MarkersSetEvent != null)
            {
                this.MarkersSetEvent(this, e);
            }
        }

        #endregion
        #endregion

        #region 属性

        /// <summary>
        /// The setter writes both the pane's X axis title and the label. The getter reads the
        /// label, so it reflects the last value set here, not changes made to the pane title
        /// elsewhere.
        /// </summary>
        public string X_AxisTitle
        {
            set
            {
                this.m_ZedGraphControl.GraphPane.XAxis.Title.Text = value;
                LABEL_XAxisTitle.Content = value;
            }
            get
            {
                return (string)LABEL_XAxisTitle.Content;
            }
        }

        #endregion

        #region 事件

        /// <summary>
        /// Raised from mouse moves whenever connected-X is on, with the pane title and X axis title
        /// identifying the source chart.
        /// </summary>
        public event MutiAisel4MouseEventHandler ZedGraphMouseMoveEvent;
        /// <summary>
        /// Raised from presses only in connected-X mode with horizontal zoom on and measuring off.
        /// </summary>
        public event MutiAisel4MouseEventHandler ZedGraphMouseDownEvent;
        /// <summary>
        /// Raised from releases under the same conditions as presses.
        /// </summary>
        public event MutiAisel4MouseEventHandler ZedGraphMouseUpEvent;
        /// <summary>
        /// Raised after every zoom or pan, with the current view as a rectangle.
        /// </summary>
        public event MutiAisel4ZoomEventHandler ZoomEvent;
        /// <summary>
        /// Carries the same rectangle, but only while connected-X is on. InitConnectedX also raises
        /// it to share the current view.
        /// </summary>
        public event MutiAisel4ZoomEventHandler ZoomEventForConnectedX;
        /// <summary>
        /// Raised by InitConnectedX, with IsConnectedX as "True" or "False" in the message.
        /// </summary>
        public event MutiAise14SimpleEventHandler SetConnectedXEvent;
        public event PriveVel.SimpleEvent PropertiesEvent;
        public event PriveVel.SimpleEvent ZoomModeChangedEvent;


        /// <summary>
        /// Raised by SetMarker with null arguments and by every marker delta change with that
        /// change's arguments.
        /// </summary>
        public event ZedGraph.MarkersDeltaChangedEvent MarkersSetEvent;
        /// <summary>
        /// Raised after a rider drag changes positions and after a riders type is chosen from the
        /// menu.
        /// </summary>
        public event PriveVel.SimpleEvent RidersSetEvent;

        #endregion


        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The host takes the full width and the height minus the status label's height.
            // Example: a 600 by 400 control with a 20-pixel label gives a 600 by 380 host. If the
            // label's Height is unset, it is NaN, and the host height becomes NaN as well.
            this.windowsFormsHost1.Width = this.ActualWidth;
            this.windowsFormsHost1.Height = this.ActualHeight - LABEL_XYLocation.Height;
            this.BORDER_Status.Width = this.ActualWidth;
            this.BORDER_Bottom.Width = this.ActualWidth;

            // The chart is repainted at the new size.
            this.m_ZedGraphControl.Invalidate();
        }

        private void LABEL_XYLocation_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //窗体左下角的位置size调整
            Canvas.SetLeft(LABEL_XYDelta, LABEL_XYLocation.ActualWidth);
            Canvas.SetLeft(LABEL_MarkerData, LABEL_XYLocation.ActualWidth);
        }

        public MarkerData GraphMarkerData
        {
            set
            {
                // value must be non-null. When it matches the current markers, nothing is rebuilt
                // or redrawn.
                bool IsSameData = value.IsSameData(this.m_Marker);
                if (IsSameData)
                {
                    //不用重画
                    return;
                }

                // The None type removes the markers and shows the delta label, matching SetMarker
                // with None but without raising MarkersSetEvent.
                if (value.MarkersType == GraphMarkersType.None)
                {
                    if (m_Marker != null)
                    {
                        m_Marker.Clear();
                        m_Marker = null;
                        this.m_ZedGraphControl.Invalidate();
                    }

                    LABEL_MarkerData.Visibility = System.Windows.Visibility.Hidden;
                    LABEL_XYDelta.Visibility = System.Windows.Visibility.Visible;

                    // The menu is updated in both branches, so its checked marker type follows
                    // changes made through this property.
                    this.m_ZedGraphContextMenuHandler.MarkersType = value.MarkersType;
                }
                else
                {
                    // The previous m_Marker is cleared before a new Markers object is built, so no
                    // stale marker lines stay on the pane.
                    if (m_Marker != null)
                    {
                        m_Marker.Clear();
                    }
                    // Unlike SetMarker, the new markers start at the stored positions rather than
                    // the default ones.
                    m_Marker = new Markers(m_ZedGraphControl.GraphPane, value.MarkersType, value.MajorX, value.MajorY, value.MinorX, value.MinorY);
                    m_Marker.MarkersDeltaChanged += new MarkersDeltaChangedEvent(this.MarkersDeltaChangedHandler);
                    m_Marker.UpdateDeltaChanged();

                    LABEL_MarkerData.Visibility = System.Windows.Visibility.Visible;
                    LABEL_XYDelta.Visibility = System.Windows.Visibility.Hidden;

                    this.m_ZedGraphContextMenuHandler.MarkersType = value.MarkersType;
                    this.m_ZedGraphControl.Invalidate();
                }
            }
            get
            {
                // With no markers, a freshly constructed MarkerData with its default values is
                // returned. Positions are copied only when the type is not None.
                MarkerData data = new MarkerData();

                if (m_Marker == null)
                {
                    return data;
                }

                data.MarkersType = m_Marker.MarkersType;

                if (m_Marker.MarkersType != GraphMarkersType.None)
                {
                    data.MajorX = m_Marker.MajorX;
                    data.MajorY = m_Marker.MajorY;
                    data.MinorX = m_Marker.MinorX;
                    data.MinorY = m_Marker.MinorY;
                }

                return data;
            }
        }

        public RidersData GraphRidersData
        {
            set
            {
                // Before loading, the value is stored rather than applied. The builder methods set
                // m_IsLoaded first and then pass the stored value back here, so it goes through on
                // that second call.
                if (!m_IsLoaded)
                {
                    m_RiderToSetAfterLoad = value;
                    return;
                }

                // The positions and menu state are applied only when the riders were created. If
                // creation failed, the request stays in m_GraphRidersType.
                SetRiders(value.RiderType);
                if (this.m_Riders != null)
                {
                    // Positions are assigned after construction, so they replace the default
                    // positions. The list is assigned as given.
                    this.m_Riders.RidersPositions = value.RidersXPosition;
                    this.m_ZedGraphContextMenuHandler.RidersType = value.RiderType;
                    this.m_ZedGraphControl.Invalidate();
                }

                // Cleared on every applied set, so a held value is used at most once.
                m_RiderToSetAfterLoad = null;
            }
            get
            {
                // The type always comes from m_GraphRidersType. Positions are filled in only while
                // riders exist.
                RidersData rider = new RidersData();

                rider.RiderType = m_GraphRidersType;

                if (m_Riders != null)
                {
                    rider.RidersXPosition = m_Riders.RidersPositions;
                }

                return rider;
            }
        }

        private void InitConnectedX()
        {
            // Only when someone subscribes to SetConnectedXEvent, the new state is announced as
            // "True" or "False". The current view is then pushed through ZoomEventForConnectedX so
            // the other charts can line up. The label below is updated regardless.
            if (this.SetConnectedXEvent != null)
            {
                SetConnectedXEvent(this.m_ZedGraphControl.GraphPane.Title.Text, this.m_ZedGraphControl.GraphPane.XAxis.Title.Text, new FenreRelSimpleEventArgs(this.m_ZedGraphControl.IsConnectedX.ToString()));

                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(
                          (float)(this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                          (float)(this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min),
                          (float)(this.m_ZedGraphControl.GraphPane.XAxis.Scale.Max - this.m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                          (float)(this.m_ZedGraphControl.GraphPane.YAxis.Scale.Max - this.m_ZedGraphControl.GraphPane.YAxis.Scale.Min));

                if (this.ZoomEventForConnectedX != null)
                {
                    this.ZoomEventForConnectedX(this.m_ZedGraphControl.GraphPane.Title.Text, this.m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
                }
            }

            // "(C)" marks the chart as connected, and an empty label marks it as independent.
            if (this.m_ZedGraphControl.IsConnectedX)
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
            get
            {
                // Read-only access to the pane title, the same text the events send as this
                // chart's identity.
                return this.m_ZedGraphControl.GraphPane.Title.Text;
            }
        }


        //Y轴刻度的表达式修改
        public static GraphPane SetNewYAxisStyle(GraphPane myPane, YAxis yAxis)
        {
            // Removing the handler before adding it keeps a single subscription even on repeated
            // calls, because delegates to the same static method compare equal. The pane is
            // returned unchanged.
            yAxis.ScaleFormatEvent -= new Axis.ScaleFormatHandler(yAxis_ScaleFormatEvent);
            yAxis.ScaleFormatEvent += new Axis.ScaleFormatHandler(yAxis_ScaleFormatEvent);
            return myPane;
        }

        //右侧Y坐标
        public static GraphPane SetNewY2AxisStyle(GraphPane myPane, Y2Axis yAxis)
        {
            // Same single-subscription pattern as SetNewYAxisStyle, applied to a right-hand axis.
            yAxis.ScaleFormatEvent -= new Axis.ScaleFormatHandler(yAxis_ScaleFormatEvent);
            yAxis.ScaleFormatEvent += new Axis.ScaleFormatHandler(yAxis_ScaleFormatEvent);
            return myPane;
        }

        static string yAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // Formats tick labels as whole numbers, e.g. 1234.56 becomes "1235" and 999.4 becomes
            // "999".
            return val.ToString("F0");
        }

        //  for muti chart  
        public void iniChartAgain()
        {
            // The whole setup runs on the UI thread through the Dispatcher, so this method can be
            // called from any thread. It adds three right-hand axes with fixed ranges of ±1000,
            // ±5000 and ±8000 and whole-number labels, then sets m_IsLoaded and applies any held
            // riders.
            this.Dispatcher.Invoke(new Action(delegate
            {
                float fontSize = 10;
                // Get a reference to the GraphPane
                GraphPane graspPane = this.m_ZedGraphControl.GraphPane;
                //图例的修饰
                graspPane.Legend.Position = LegendPos.BottomFlushLeft;
                graspPane.Legend.IsShowLegendSymbols = false;
                graspPane.Legend.FontSpec.Size = fontSize;
                //对X轴的修饰  
                graspPane.XAxis.Type = AxisType.Date;
                graspPane.XAxis.MinorGrid.IsVisible = true; //在X轴下显示多重网格线
                graspPane.XAxis.Color = System.Drawing.Color.Black; //设置X轴颜色
                graspPane.XAxis.MinorGrid.DashOff = 1; //1个像素点虚  
                graspPane.XAxis.MinorGrid.DashOn = 1; //1个像素点实  
                graspPane.XAxis.MinorGrid.PenWidth = 1; //宽度为1个像素点

                m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Invalidate();

                this.m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
                this.m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
                this.m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
                this.m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
                //鼠标滚动事件
                this.m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
                this.m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
                //去除表题, 标轴 y 
                this.m_ZedGraphControl.GraphPane.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
                // "#,#.######" groups thousands and shows up to six decimals, e.g. 12345.5 becomes
                // "12,345.5", while a value of exactly 0 prints as an empty label. Setting Mag to
                // 0 keeps the library from scaling the labels by a power of ten.
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "#,#.######";//坐标格式
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                // With zero grace, no padding is added beyond the data range, so curves reach the
                // chart edges.
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0;

                //y 标题颜色  表格和轴的颜色
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Color = System.Drawing.Color.Red; //表格的颜色
                //-----------------  x
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = true;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";//坐标格式
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0;



                // ---------------------------------------------------  右侧Y轴
                Y2Axis yAxis = new Y2Axis();
                yAxis.IsVisible = true;
                graspPane.Y2AxisList.Add(yAxis);
                yAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Orange;
                yAxis.Title.FontSpec.FontColor = System.Drawing.Color.Orange;
                yAxis.Color = System.Drawing.Color.Orange;
                yAxis.MajorTic.IsInside = false;
                yAxis.MinorTic.IsInside = false;
                yAxis.MajorTic.IsOpposite = false;
                yAxis.MinorTic.IsOpposite = false;
                yAxis.Scale.Align = AlignP.Inside;
                // Fixed range for this axis; SetNewY2AxisStyle below switches its labels to whole
                // numbers.
                yAxis.Scale.Min = -1000.0;
                yAxis.Scale.Max = 1000.0;
                SetNewY2AxisStyle(graspPane, yAxis);


                //---------------------------------------------------------Y 3
                Y2Axis yAxis3 = new Y2Axis();
                yAxis3.IsVisible = true;
                graspPane.Y2AxisList.Add(yAxis3);
                yAxis3.Scale.FontSpec.FontColor = System.Drawing.Color.Blue;
                yAxis3.Title.FontSpec.FontColor = System.Drawing.Color.Blue;
                yAxis3.Color = System.Drawing.Color.Blue;
                yAxis3.MajorTic.IsInside = false;
                yAxis3.MinorTic.IsInside = false;
                yAxis3.MajorTic.IsOpposite = false;
                yAxis3.MinorTic.IsOpposite = false;
                yAxis3.Scale.Align = AlignP.Inside;
                yAxis3.Scale.Min = -5000.0;
                yAxis3.Scale.Max = 5000.0;
                SetNewY2AxisStyle(graspPane, yAxis3);

                //-------------------------------------------------------------Y 4
                Y2Axis yAxis4 = new Y2Axis();
                yAxis4.IsVisible = true;
                graspPane.Y2AxisList.Add(yAxis4);
                yAxis4.Scale.FontSpec.FontColor = System.Drawing.Color.Black;
                yAxis4.Title.FontSpec.FontColor = System.Drawing.Color.Black;
                yAxis4.Color = System.Drawing.Color.Black;
                yAxis4.MajorTic.IsInside = false;
                yAxis4.MinorTic.IsInside = false;
                yAxis4.MajorTic.IsOpposite = false;
                yAxis4.MinorTic.IsOpposite = false;
                yAxis4.Scale.Align = AlignP.Inside;
                yAxis4.Scale.Min = -8000.0;
                yAxis4.Scale.Max = 8000.0;
                SetNewY2AxisStyle(graspPane, yAxis4);


                m_ZedGraphControl.IsShowCursorValues = false;
                this.m_ZedGraphControl.GraphPane.IsFontsScaled = false;//禁止图标元素大小自动调整刻度

                this.Background = System.Windows.Media.Brushes.Transparent;//底色透明
                // m_IsLoaded is set inside the dispatched block, so the riders handoff below runs
                // on the UI thread after the styling.
                m_IsLoaded = true;

                if (m_RiderToSetAfterLoad != null)
                {
                    this.GraphRidersData = m_RiderToSetAfterLoad;
                }
            }
            ));
        }

        //  for threading
        public void test()
        {
            // Runs on Loaded. It styles the legend and axes, attaches the chart handlers, sets
            // m_IsLoaded and applies any held riders. It adds no curves, and the Y labels use
            // "F0", so they show whole numbers.
            float fontSize = 10;
            // Get a reference to the GraphPane
            GraphPane graspPane = this.m_ZedGraphControl.GraphPane;

            graspPane.Legend.Position = LegendPos.BottomFlushLeft;
            graspPane.Legend.IsShowLegendSymbols = false;
            graspPane.Legend.FontSpec.Size = fontSize;

            // These handlers are added without removing earlier copies first.
            this.m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
            this.m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
            this.m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
            this.m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
            //鼠标滚动事件
            this.m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
            this.m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
            //去除表题, 标轴 y 
            this.m_ZedGraphControl.GraphPane.Title.IsVisible = false;
            this.m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
            this.m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";//坐标格式
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
            this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0;
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0;

            //y 标题颜色  表格和轴的颜色
            this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
            this.m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
            this.m_ZedGraphControl.GraphPane.YAxis.Color = System.Drawing.Color.Red; //表格的颜色
            //-----------------  x
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
            this.m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
            this.m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";//坐标格式
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
            this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0;
            this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0;

            m_ZedGraphControl.AxisChange();
            this.m_ZedGraphControl.Invalidate();



            // Cursor values are switched off during setup and on again at the end, so they end up
            // shown.
            m_ZedGraphControl.IsShowCursorValues = false;
            this.m_ZedGraphControl.GraphPane.IsFontsScaled = false;//禁止图标元素大小自动调整刻度

            this.Background = System.Windows.Media.Brushes.Transparent;//底色透明
            m_IsLoaded = true;

            if (m_RiderToSetAfterLoad != null)
            {

                // The held riders are applied only after m_IsLoaded is true; otherwise the setter
                // would just store them again.
                this.GraphRidersData = m_RiderToSetAfterLoad;   //游标属性加入

            }

            m_ZedGraphControl.IsShowCursorValues = true;//显示当前点的数值
        }

        public void test2()
        {
            // Get a reference to the GraphPane
            GraphPane myPane = this.m_ZedGraphControl.GraphPane;

            // Builds four curves from 30 points, x = 0..29, with g = 2: velocity 2x, distance x²,
            // and energy 100·(2x)²/2 = 200x². Example: x = 3 gives velocity 6, distance 9 and
            // energy 1800.
            PointPairList velocityPointList = new PointPairList();
            PointPairList accelerationPointList = new PointPairList();
            PointPairList distancePointList = new PointPairList();
            PointPairList energyPointList = new PointPairList();

            for (int i = 0; i < 30; i++)
            {
                double x = (double)i;
                double g = 2.0;

                double velocity = g * x;
                double distance = g * x * x / 2.0;
                double energy = 100.0 * velocity * velocity / 2.0;

                accelerationPointList.Add(x, g);
                velocityPointList.Add(x, velocity);
                energyPointList.Add(x, energy);
                distancePointList.Add(x, distance);
            }

            LineItem myCurve;

            // Generate a red curve with diamond symbols
            myCurve = myPane.AddCurve("Velocity",
                    velocityPointList,
                    System.Drawing.Color.Red,
                    SymbolType.Diamond);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);

            // Generate a blue curve with circle symbols
            myCurve = myPane.AddCurve("Acceleration",
                    accelerationPointList,
                    System.Drawing.Color.Blue,
                    SymbolType.Circle);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            //add to the left and right of the y axis
            myCurve.IsY2Axis = true;

            // Generate a green curve with square symbols
            myCurve = myPane.AddCurve("Distance",
                    distancePointList,
                    System.Drawing.Color.Green,
                    SymbolType.Square);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            //right
            myCurve.YAxisIndex = 1;

            // Generate a black curve with triangle symbols
            myCurve = myPane.AddCurve("Energy",
                    energyPointList,
                    System.Drawing.Color.Black,
                    SymbolType.Triangle);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);

            myCurve.IsY2Axis = true;
            // With IsY2Axis true, index 1 is the second right-hand axis, yAxis4, which is added to
            // Y2AxisList further down.
            myCurve.YAxisIndex = 1;

            // Show the x axis grid
            myPane.XAxis.MajorGrid.IsVisible = true;

            // Make the Y axis scale red
            myPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
            // turn off the opposite tics so the Y tics don't show up on the Y2 axis
            myPane.YAxis.MajorTic.IsOpposite = false;
            myPane.YAxis.MinorTic.IsOpposite = false;
            // Don't display the Y zero line
            myPane.YAxis.MajorGrid.IsZeroLine = false;
            // Align the Y axis labels so they are flush to the axis
            myPane.YAxis.Scale.Align = AlignP.Inside;
            // Only the maximum is fixed; the minimum of the left axis is still chosen
            // automatically.
            myPane.YAxis.Scale.Max = 100;

            // Enable the Y2 axis display
            myPane.Y2Axis.IsVisible = true;
            // Make the Y2 axis scale blue
            myPane.Y2Axis.Scale.FontSpec.FontColor = System.Drawing.Color.Blue;
            myPane.Y2Axis.Title.FontSpec.FontColor = System.Drawing.Color.Blue;
            // turn off the opposite tics so the Y2 tics don't show up on the Y axis
            myPane.Y2Axis.MajorTic.IsOpposite = false;
            myPane.Y2Axis.MinorTic.IsOpposite = false;
            // Display the Y2 axis grid lines
            myPane.Y2Axis.MajorGrid.IsVisible = true;
            // Align the Y2 axis labels so they are flush to the axis
            myPane.Y2Axis.Scale.Align = AlignP.Inside;
            myPane.Y2Axis.Scale.Min = 1.5;
            myPane.Y2Axis.Scale.Max = 3;


            // Create a third Y axis
            YAxis yAxis3 = new YAxis();
            myPane.YAxisList.Add(yAxis3);

            yAxis3.Scale.FontSpec.FontColor = System.Drawing.Color.Green;
            yAxis3.Title.FontSpec.FontColor = System.Drawing.Color.Green;
            yAxis3.Color = System.Drawing.Color.Green; ;
            // turn off the opposite tics so the Y2 tics don't show up on the Y axis
            yAxis3.MajorTic.IsInside = false;
            yAxis3.MinorTic.IsInside = false;
            yAxis3.MajorTic.IsOpposite = false;
            yAxis3.MinorTic.IsOpposite = false;
            // Align the Y axis labels so they are flush to the axis
            yAxis3.Scale.Align = AlignP.Inside;

            Y2Axis yAxis4 = new Y2Axis();
            yAxis4.IsVisible = true;
            // Add it to the Y2AxisList
            myPane.Y2AxisList.Add(yAxis4);
            // turn off the opposite tics so the tics don't show up on the opposite axis
            yAxis4.MajorTic.IsInside = false;
            yAxis4.MinorTic.IsInside = false;
            yAxis4.MajorTic.IsOpposite = false;
            yAxis4.MinorTic.IsOpposite = false;
            // Align the Y axis labels so they are flush to the axis
            yAxis4.Scale.Align = AlignP.Inside;
            yAxis4.Scale.Min = 100;

            myPane.Chart.Fill = new Fill(System.Drawing.Color.White, System.Drawing.Color.LightGoldenrodYellow, 45.0f);

            // AxisChange recomputes the scales after all four curves and axes are in place.
            this.m_ZedGraphControl.AxisChange();
        }

        public void test3()
        {
            // Get a reference to the GraphPane
            GraphPane myPane = this.m_ZedGraphControl.GraphPane;

            // Plots Parameter.chartDataMutiY as two halves against xAxisListMutiY: the first half
            // on the left axis, the second on the right. Example: six values give indices 0-2 and
            // 3-5. With seven values, the halves hold 3 and 4, and the loop uses only the first 3
            // of each.
            myPane.Title.Text = "Demonstration of Multi Y Graph";
            myPane.XAxis.Title.Text = "Time, s";
            myPane.YAxis.Title.Text = "Velocity, m/s";
            myPane.Y2Axis.Title.Text = "Acceleration, m/s2";

            PointPairList velocityPointList = new PointPairList();
            PointPairList accelerationPointList = new PointPairList();
            PointPairList distancePointList = new PointPairList();
            PointPairList energyPointList = new PointPairList();

            // The shared lists are cleared first, so each call rebuilds them from chartDataMutiY.
            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            for (int i = 0; i < Parameter.chartDataMutiY.Count / 2; i++)
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[i]);
            }
            for (int i = Parameter.chartDataMutiY.Count / 2; i < Parameter.chartDataMutiY.Count; i++)
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[i]);
            }

            // The loop runs for the first half's length, so xAxisListMutiY and the second half
            // must each have at least that many entries.
            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)   //一条图数据
            {
                velocityPointList.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
                accelerationPointList.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList2MutiY[i]);
            }

            LineItem myCurve;

            // Generate a red curve without symbols
            myCurve = myPane.AddCurve("",
                    velocityPointList,
                    System.Drawing.Color.Red,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);

            // Generate an orange curve without symbols
            myCurve = myPane.AddCurve("",
                    accelerationPointList,
                    System.Drawing.Color.Orange,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            //add to the left and right of the y axis
            myCurve.IsY2Axis = true;

            // Generate a green curve with square symbols
            myCurve = myPane.AddCurve("Distance",
                    distancePointList,
                    System.Drawing.Color.Green,
                    SymbolType.Square);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            //right
            myCurve.YAxisIndex = 1;

            // Generate a black curve with triangle symbols
            myCurve = myPane.AddCurve("Energy",
                    energyPointList,
                    System.Drawing.Color.Black,
                    SymbolType.Triangle);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);

            myCurve.IsY2Axis = true;
            myCurve.YAxisIndex = 1;

            // Show the x axis grid
            myPane.XAxis.MajorGrid.IsVisible = true;

            // Make the Y axis scale red
            myPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
            // turn off the opposite tics so the Y tics don't show up on the Y2 axis
            myPane.YAxis.MajorTic.IsOpposite = false;
            myPane.YAxis.MinorTic.IsOpposite = false;
            // Don't display the Y zero line
            myPane.YAxis.MajorGrid.IsZeroLine = false;
            // Align the Y axis labels so they are flush to the axis
            myPane.YAxis.Scale.Align = AlignP.Inside;
            // Adds 10% headroom, e.g. a maximum of 50 gives 55; a negative maximum such as -10
            // gives -11. Max() throws on an empty half, which happens with fewer than two values.
            myPane.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            // Enable the Y2 axis display
            myPane.Y2Axis.IsVisible = true;
            // Make the Y2 axis scale orange
            myPane.Y2Axis.Scale.FontSpec.FontColor = System.Drawing.Color.Orange;
            myPane.Y2Axis.Title.FontSpec.FontColor = System.Drawing.Color.Orange;
            // turn off the opposite tics so the Y2 tics don't show up on the Y axis
            myPane.Y2Axis.MajorTic.IsOpposite = false;
            myPane.Y2Axis.MinorTic.IsOpposite = false;
            // Display the Y2 axis grid lines
            myPane.Y2Axis.MajorGrid.IsVisible = true;
            // Align the Y2 axis labels so they are flush to the axis
            myPane.Y2Axis.Scale.Align = AlignP.Inside;
            myPane.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;


            // Create a third Y axis
            YAxis yAxis3 = new YAxis();
            myPane.YAxisList.Add(yAxis3);

            yAxis3.Scale.FontSpec.FontColor = System.Drawing.Color.Green;
            yAxis3.Title.FontSpec.FontColor = System.Drawing.Color.Green;
            yAxis3.Color = System.Drawing.Color.Green; ;
            // turn off the opposite tics so the Y2 tics don't show up on the Y axis
            yAxis3.MajorTic.IsInside = false;
            yAxis3.MinorTic.IsInside = false;
            yAxis3.MajorTic.IsOpposite = false;
            yAxis3.MinorTic.IsOpposite = false;
            // Align the Y axis labels so they are flush to the axis
            yAxis3.Scale.Align = AlignP.Inside;

            Y2Axis yAxis4 = new Y2Axis();
            yAxis4.IsVisible = true;
            // Add it to the Y2AxisList
            myPane.Y2AxisList.Add(yAxis4);
            // turn off the opposite tics so the tics don't show up on the opposite axis
            yAxis4.MajorTic.IsInside = false;
            yAxis4.MinorTic.IsInside = false;
            yAxis4.MajorTic.IsOpposite = false;
            yAxis4.MinorTic.IsOpposite = false;
            // Align the Y axis labels so they are flush to the axis
            yAxis4.Scale.Align = AlignP.Inside;
            yAxis4.Scale.Min = 100;

            myPane.Chart.Fill = new Fill(System.Drawing.Color.White, System.Drawing.Color.LightGoldenrodYellow, 45.0f);

            this.m_ZedGraphControl.AxisChange();
        }

        public void iniData()
        {
            float fontSize = 10;
            // Get a reference to the GraphPane
            GraphPane graspPane = this.m_ZedGraphControl.GraphPane;
            //图例的修饰
            graspPane.Legend.Position = LegendPos.BottomFlushLeft;
            graspPane.Legend.IsShowLegendSymbols = false;
            graspPane.Legend.FontSpec.Size = fontSize;


            // Previous curves are removed, so each call shows only the new random curve.
            graspPane.CurveList.Clear();

            System.Random rand = new System.Random();


            PointPairList pp1 = new PointPairList();

            // 50 points with x = 0..49 and y drawn uniformly from [0, 1000).
            for (int i = 0; i < 50; i++)
            {
                double x = i;
                double y = rand.NextDouble() * 1000;

                pp1.Add(x, y);//加载源数据
            }

            LineItem myCurve1 = graspPane.AddCurve("曲线1", pp1, System.Drawing.Color.Red, ZedGraph.SymbolType.None);


            {

                // These handlers are added without removing earlier copies first.
                this.m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
                this.m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
                this.m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
                this.m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
                //鼠标滚动事件
                this.m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
                this.m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
                //去除表题, 标轴 y 
                this.m_ZedGraphControl.GraphPane.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";//坐标格式
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0;

                //y 标题颜色  表格和轴的颜色
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Color = System.Drawing.Color.Red; //表格的颜色
                //-----------------  x
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";//坐标格式
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0;


                m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Invalidate();
                this.m_ZedGraphControl.Refresh();


                m_ZedGraphControl.IsShowCursorValues = false;
                this.m_ZedGraphControl.GraphPane.IsFontsScaled = false;//禁止图标元素大小自动调整刻度

                this.Background = System.Windows.Media.Brushes.Transparent;//底色透明
                // The loaded state and the riders handoff follow the same order as in the other
                // builders.
                m_IsLoaded = true;

                if (m_RiderToSetAfterLoad != null)
                {
                    this.GraphRidersData = m_RiderToSetAfterLoad;   //游标属性加入
                }

                m_ZedGraphControl.IsShowCursorValues = true;//显示当前点的数值
            }
        }


        public void curveOne()
        {
            // Replaces all curves with one red curve built from xAxisDataNew2 and yAxisDataNew2,
            // paired by index. The Y list must be at least as long as the X list, or an
            // ArgumentOutOfRangeException is thrown. Then the same styling and handler setup as
            // ChartCreate is applied.
            float fontSize = 10;
            // Get a reference to the GraphPane
            GraphPane graspPane = this.m_ZedGraphControl.GraphPane;
            //图例的修饰
            graspPane.Legend.Position = LegendPos.BottomFlushLeft;
            graspPane.Legend.IsShowLegendSymbols = false;
            graspPane.Legend.FontSpec.Size = fontSize;


            graspPane.CurveList.Clear();

            PointPairList pp1 = new PointPairList();

            for (int i = 0; i < Parameter.xAxisDataNew2.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew2[i];
                double y = Parameter.yAxisDataNew2[i];

                pp1.Add(x, y);//加载源数据
            }

            ZedGraph.LineItem myCurve = graspPane.AddCurve("", pp1, System.Drawing.Color.Red, ZedGraph.SymbolType.None);

            {

                // One earlier copy of each handler is removed before adding, so repeated calls of
                // this method do not pile up handlers.
                this.UnhookChartEvents();
                this.m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
                this.m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
                this.m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
                this.m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
                //鼠标滚动事件
                this.m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
                this.m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
                //去除表题, 标轴 y 
                this.m_ZedGraphControl.GraphPane.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";//坐标格式
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0;

                //y 标题颜色  表格和轴的颜色
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Color = System.Drawing.Color.Red; //表格的颜色
                //-----------------  x
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";//坐标格式
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0;



                m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Invalidate();
                this.m_ZedGraphControl.Refresh();


                m_ZedGraphControl.IsShowCursorValues = false;
                this.m_ZedGraphControl.GraphPane.IsFontsScaled = false;//禁止图标元素大小自动调整刻度

                this.Background = System.Windows.Media.Brushes.Transparent;//底色透明
                // Setting m_IsLoaded before the check lets the held riders pass through the
                // GraphRidersData setter.
                m_IsLoaded = true;

                if (m_RiderToSetAfterLoad != null)
                {
                    this.GraphRidersData = m_RiderToSetAfterLoad;   //游标属性加入
                }

                m_ZedGraphControl.IsShowCursorValues = true;//显示当前点的数值
            }
        }

        public void curveTwo()
        {
            // Same as curveOne, with a second, orange curve from xAxisDataNew3 and yAxisDataNew3.
            // Each pair of lists sets its own curve's length.
            float fontSize = 10;
            // Get a reference to the GraphPane
            GraphPane graspPane = this.m_ZedGraphControl.GraphPane;
            //图例的修饰
            graspPane.Legend.Position = LegendPos.BottomFlushLeft;
            graspPane.Legend.IsShowLegendSymbols = false;
            graspPane.Legend.FontSpec.Size = fontSize;


            graspPane.CurveList.Clear();

            PointPairList pp1 = new PointPairList();
            PointPairList pp2 = new PointPairList();

            for (int i = 0; i < Parameter.xAxisDataNew2.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew2[i];
                double y = Parameter.yAxisDataNew2[i];

                pp1.Add(x, y);//加载源数据
            }

            for (int i = 0; i < Parameter.xAxisDataNew3.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew3[i];
                double y = Parameter.yAxisDataNew3[i];

                pp2.Add(x, y);//加载源数据
            }

            ZedGraph.LineItem myCurve1 = graspPane.AddCurve("", pp1, System.Drawing.Color.Red, ZedGraph.SymbolType.None);
            ZedGraph.LineItem myCurve = graspPane.AddCurve("", pp2, System.Drawing.Color.Orange, ZedGraph.SymbolType.None);

            {

                // Handlers are swapped as in curveOne, so switching between the curveX builders
                // keeps one copy each.
                this.UnhookChartEvents();
                this.m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
                this.m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
                this.m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
                this.m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
                //鼠标滚动事件
                this.m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
                this.m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
                //去除表题, 标轴 y 
                this.m_ZedGraphControl.GraphPane.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";//坐标格式
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0;

                //y 标题颜色  表格和轴的颜色
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Color = System.Drawing.Color.Red; //表格的颜色
                //-----------------  x
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";//坐标格式
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0;


                m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Invalidate();
                this.m_ZedGraphControl.Refresh();


                m_ZedGraphControl.IsShowCursorValues = false;
                this.m_ZedGraphControl.GraphPane.IsFontsScaled = false;//禁止图标元素大小自动调整刻度

                this.Background = System.Windows.Media.Brushes.Transparent;//底色透明
                m_IsLoaded = true;

                if (m_RiderToSetAfterLoad != null)
                {
                    this.GraphRidersData = m_RiderToSetAfterLoad;   //游标属性加入
                }

                m_ZedGraphControl.IsShowCursorValues = true;//显示当前点的数值
            }
        }

        public void curveThree()
        {
            // Same as curveTwo, plus a blue third curve from xAxisDataNew4 and yAxisDataNew4. All
            // three curves use the primary axes.
            float fontSize = 10;
            // Get a reference to the GraphPane
            GraphPane graspPane = this.m_ZedGraphControl.GraphPane;
            //图例的修饰
            graspPane.Legend.Position = LegendPos.BottomFlushLeft;
            graspPane.Legend.IsShowLegendSymbols = false;
            graspPane.Legend.FontSpec.Size = fontSize;


            graspPane.CurveList.Clear();

            PointPairList pp1 = new PointPairList();
            PointPairList pp2 = new PointPairList();
            PointPairList pp3 = new PointPairList();

            for (int i = 0; i < Parameter.xAxisDataNew2.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew2[i];
                double y = Parameter.yAxisDataNew2[i];

                pp1.Add(x, y);//加载源数据
            }

            for (int i = 0; i < Parameter.xAxisDataNew3.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew3[i];
                double y = Parameter.yAxisDataNew3[i];

                pp2.Add(x, y);//加载源数据
            }

            for (int i = 0; i < Parameter.xAxisDataNew4.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew4[i];
                double y = Parameter.yAxisDataNew4[i];

                pp3.Add(x, y);//加载源数据
            }

            ZedGraph.LineItem myCurve1 = graspPane.AddCurve("", pp1, System.Drawing.Color.Red, ZedGraph.SymbolType.None);
            ZedGraph.LineItem myCurve2 = graspPane.AddCurve("", pp2, System.Drawing.Color.Orange, ZedGraph.SymbolType.None);
            ZedGraph.LineItem myCurve = graspPane.AddCurve("", pp3, System.Drawing.Color.Blue, ZedGraph.SymbolType.None);

            {

                // Handlers are swapped as in curveOne.
                this.UnhookChartEvents();
                this.m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
                this.m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
                this.m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
                this.m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
                //鼠标滚动事件
                this.m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
                this.m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
                //去除表题, 标轴 y 
                this.m_ZedGraphControl.GraphPane.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";//坐标格式
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0;

                //y 标题颜色  表格和轴的颜色
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Color = System.Drawing.Color.Red; //表格的颜色
                //-----------------  x
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";//坐标格式
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0;


                m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Invalidate();
                this.m_ZedGraphControl.Refresh();


                m_ZedGraphControl.IsShowCursorValues = false;
                this.m_ZedGraphControl.GraphPane.IsFontsScaled = false;//禁止图标元素大小自动调整刻度

                this.Background = System.Windows.Media.Brushes.Transparent;//底色透明
                m_IsLoaded = true;

                if (m_RiderToSetAfterLoad != null)
                {
                    this.GraphRidersData = m_RiderToSetAfterLoad;   //游标属性加入
                }

                m_ZedGraphControl.IsShowCursorValues = true;//显示当前点的数值
            }
        }

        public void curveFour()
        {
            // Same as curveThree, plus a black fourth curve from xAxisDataNew5 and yAxisDataNew5,
            // so curve index n + 1 comes from list pair n + 2.
            float fontSize = 10;
            // Get a reference to the GraphPane
            GraphPane graspPane = this.m_ZedGraphControl.GraphPane;
            //图例的修饰
            graspPane.Legend.Position = LegendPos.BottomFlushLeft;
            graspPane.Legend.IsShowLegendSymbols = false;
            graspPane.Legend.FontSpec.Size = fontSize;


            graspPane.CurveList.Clear();

            PointPairList pp1 = new PointPairList();
            PointPairList pp2 = new PointPairList();
            PointPairList pp3 = new PointPairList();
            PointPairList pp4 = new PointPairList();

            for (int i = 0; i < Parameter.xAxisDataNew2.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew2[i];
                double y = Parameter.yAxisDataNew2[i];

                pp1.Add(x, y);//加载源数据
            }

            for (int i = 0; i < Parameter.xAxisDataNew3.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew3[i];
                double y = Parameter.yAxisDataNew3[i];

                pp2.Add(x, y);//加载源数据
            }

            for (int i = 0; i < Parameter.xAxisDataNew4.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew4[i];
                double y = Parameter.yAxisDataNew4[i];

                pp3.Add(x, y);//加载源数据
            }

            for (int i = 0; i < Parameter.xAxisDataNew5.Count; i++)//实际数据加载进图表
            {
                double x = Parameter.xAxisDataNew5[i];
                double y = Parameter.yAxisDataNew5[i];

                pp4.Add(x, y);//加载源数据
            }

            ZedGraph.LineItem myCurve1 = graspPane.AddCurve("", pp1, System.Drawing.Color.Red, ZedGraph.SymbolType.None);
            ZedGraph.LineItem myCurve2 = graspPane.AddCurve("", pp2, System.Drawing.Color.Orange, ZedGraph.SymbolType.None);
            ZedGraph.LineItem myCurve3 = graspPane.AddCurve("", pp3, System.Drawing.Color.Blue, ZedGraph.SymbolType.None);
            ZedGraph.LineItem myCurve = graspPane.AddCurve("", pp4, System.Drawing.Color.Black, ZedGraph.SymbolType.None);

            {

                // Handlers are swapped as in curveOne.
                this.UnhookChartEvents();
                this.m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
                this.m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
                this.m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
                this.m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
                //鼠标滚动事件
                this.m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
                this.m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
                //去除表题, 标轴 y 
                this.m_ZedGraphControl.GraphPane.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";//坐标格式
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0;

                //y 标题颜色  表格和轴的颜色
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Color = System.Drawing.Color.Red; //表格的颜色
                //-----------------  x
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";//坐标格式
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0;


                m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Invalidate();
                this.m_ZedGraphControl.Refresh();


                m_ZedGraphControl.IsShowCursorValues = false;
                this.m_ZedGraphControl.GraphPane.IsFontsScaled = false;//禁止图标元素大小自动调整刻度

                this.Background = System.Windows.Media.Brushes.Transparent;//底色透明
                m_IsLoaded = true;

                if (m_RiderToSetAfterLoad != null)
                {
                    this.GraphRidersData = m_RiderToSetAfterLoad;   //游标属性加入
                }

                m_ZedGraphControl.IsShowCursorValues = true;//显示当前点的数值
            }
        }


        //数据 1
        public void MutiYAxis1()
        {
            // Copies all of chartDataMutiY into yAxisList1MutiY and plots it against
            // xAxisListMutiY. The curve is added without clearing the existing ones, so repeated
            // calls stack curves on the pane.
            GraphPane chartData = this.m_ZedGraphControl.GraphPane;

            PointPairList timeDistance = new PointPairList();

            Parameter.yAxisList1MutiY.Clear();

            for (int i = 0; i < Parameter.chartDataMutiY.Count; i++)
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[i]);
            }


            // xAxisListMutiY needs at least as many entries as chartDataMutiY.
            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)   //一条图数据
            {
                timeDistance.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
            }

            LineItem myCurve;

            // Generate a red curve
            myCurve = chartData.AddCurve("",
                    timeDistance,
                    System.Drawing.Color.Red,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);

            // Show the x axis grid
            chartData.XAxis.MajorGrid.IsVisible = true;

            // Adds 10% headroom above the largest value. Max() throws InvalidOperationException
            // when chartDataMutiY is empty.
            chartData.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            chartData.Chart.Fill = new Fill(System.Drawing.Color.White, System.Drawing.Color.LightGoldenrodYellow, 45.0f);

            this.m_ZedGraphControl.AxisChange();
        }


        //数据 1, 2
        public void MutiYAxis2()
        {
            // Splits chartDataMutiY into halves, as test3 does, and adds a red curve on the left
            // axis and an orange one on the first right-hand axis. Existing curves are kept.
            GraphPane chartData = this.m_ZedGraphControl.GraphPane;

            PointPairList timeDistance = new PointPairList();
            PointPairList accelerationPointList = new PointPairList();

            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();

            // Example: ten values give indices 0-4 and 5-9. With eleven, the second half holds
            // six, and the loop below uses only five of them.
            for (int i = 0; i < Parameter.chartDataMutiY.Count / 2; i++)
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[i]);
            }
            for (int i = Parameter.chartDataMutiY.Count / 2; i < Parameter.chartDataMutiY.Count; i++)
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[i]);
            }

            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)   //一条图数据
            {
                timeDistance.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
                accelerationPointList.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList2MutiY[i]);
            }

            LineItem myCurve;

            // Generate a red curve
            myCurve = chartData.AddCurve("",
                    timeDistance,
                    System.Drawing.Color.Red,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);

            // Generate an orange curve on the Y2 axis
            myCurve = chartData.AddCurve("",
                    accelerationPointList,
                    System.Drawing.Color.Orange,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            //add to the left and right of the y axis
            myCurve.IsY2Axis = true;
            // With IsY2Axis set, index 0 is the first right-hand axis, the one pane.Y2Axis refers
            // to.
            myCurve.YAxisIndex = 0;

            chartData.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            chartData.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            chartData.Chart.Fill = new Fill(System.Drawing.Color.White, System.Drawing.Color.LightGoldenrodYellow, 45.0f);

            this.m_ZedGraphControl.AxisChange();
        }


        //数据 1, 2, 3
        public void MutiYAxis3()
        {
            // Splits chartDataMutiY into thirds and plots them on the left axis and the first and
            // second right-hand axes. Example: ten values give 10 / 3 = 3, so the slices are 0-2,
            // 3-5 and 6-9, and the loop plots three points from each.
            GraphPane chartData = this.m_ZedGraphControl.GraphPane;

            PointPairList timeDistance = new PointPairList();
            PointPairList accelerationPointList = new PointPairList();
            PointPairList weight = new PointPairList();

            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            Parameter.yAxisList3MutiY.Clear();

            for (int i = 0; i < Parameter.chartDataMutiY.Count / 3; i++)
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[i]);
            }
            for (int i = Parameter.chartDataMutiY.Count / 3; i < Parameter.chartDataMutiY.Count / 3 * 2; i++)
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[i]);
            }
            for (int i = Parameter.chartDataMutiY.Count / 3 * 2; i < Parameter.chartDataMutiY.Count; i++)
            {
                Parameter.yAxisList3MutiY.Add(Parameter.chartDataMutiY[i]);
            }

            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)   //一条图数据
            {
                // The loop length comes from the first slice, which is never longer than the
                // others because integer division rounds down.
                timeDistance.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
                accelerationPointList.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList2MutiY[i]);
                weight.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList3MutiY[i]);
            }

            LineItem myCurve;

            // Generate a red curve
            myCurve = chartData.AddCurve("",
                    timeDistance,
                    System.Drawing.Color.Red,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);

            // Generate an orange curve on the Y2 axis
            myCurve = chartData.AddCurve("",
                    accelerationPointList,
                    System.Drawing.Color.Orange,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            //add to the left and right of the y axis
            myCurve.IsY2Axis = true;
            myCurve.YAxisIndex = 0;

            myCurve = chartData.AddCurve("",
                    weight,
                    System.Drawing.Color.Blue,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            myCurve.IsY2Axis = true;
            myCurve.YAxisIndex = 1;

            // Each axis maximum is its slice's maximum plus 10%. Any empty slice, meaning fewer
            // than three values, makes Max() throw.
            chartData.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            chartData.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            // The blue curve uses the pane's second Y2 axis, which is added only when missing.
            while (chartData.Y2AxisList.Count < 2)
                chartData.Y2AxisList.Add(new Y2Axis());
            Y2Axis yAxis3 = chartData.Y2AxisList[1];
            yAxis3.Scale.Max = Parameter.yAxisList3MutiY.Max() * 1.1;

            chartData.Chart.Fill = new Fill(System.Drawing.Color.White, System.Drawing.Color.LightGoldenrodYellow, 45.0f);

            this.m_ZedGraphControl.AxisChange();
        }

        public void MutiYAxis4()
        {
            // Splits chartDataMutiY into quarters and plots them on the left axis and the first,
            // second and third right-hand axes. Example: ten values give 10 / 4 = 2, so the slices
            // are 0-1, 2-3, 4-5 and 6-9, and the loop plots two points from each.
            GraphPane chartData = this.m_ZedGraphControl.GraphPane;

            PointPairList timeDistance = new PointPairList();
            PointPairList accelerationPointList = new PointPairList();
            PointPairList weight = new PointPairList();
            PointPairList graph4 = new PointPairList();

            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            Parameter.yAxisList3MutiY.Clear();
            Parameter.yAxisList4MutiY.Clear();

            for (int i = 0; i < Parameter.chartDataMutiY.Count / 4; i++)
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[i]);
            }
            for (int i = Parameter.chartDataMutiY.Count / 4; i < Parameter.chartDataMutiY.Count / 4 * 2; i++)
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[i]);
            }
            for (int i = Parameter.chartDataMutiY.Count / 4 * 2; i < Parameter.chartDataMutiY.Count / 4 * 3; i++)
            {
                Parameter.yAxisList3MutiY.Add(Parameter.chartDataMutiY[i]);
            }
            for (int i = Parameter.chartDataMutiY.Count / 4 * 3; i < Parameter.chartDataMutiY.Count; i++)
            {
                Parameter.yAxisList4MutiY.Add(Parameter.chartDataMutiY[i]);
            }

            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)   //一条图数据
            {
                timeDistance.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
                accelerationPointList.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList2MutiY[i]);
                weight.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList3MutiY[i]);
                graph4.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList4MutiY[i]);
            }

            LineItem myCurve;

            // Generate a red curve
            myCurve = chartData.AddCurve("",
                    timeDistance,
                    System.Drawing.Color.Red,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);

            // Generate an orange curve on the Y2 axis
            myCurve = chartData.AddCurve("",
                    accelerationPointList,
                    System.Drawing.Color.Orange,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            //add to the left and right of the y axis
            myCurve.IsY2Axis = true;
            myCurve.YAxisIndex = 0;

            myCurve = chartData.AddCurve("",
                    weight,
                    System.Drawing.Color.Blue,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            myCurve.IsY2Axis = true;
            myCurve.YAxisIndex = 1;

            myCurve = chartData.AddCurve("",
                    graph4,
                    System.Drawing.Color.Black,
                    SymbolType.None);
            myCurve.Symbol.Fill = new Fill(System.Drawing.Color.White);
            myCurve.IsY2Axis = true;
            // Index 2 is the third right-hand axis, which the loop below adds when the pane has
            // fewer than three.
            myCurve.YAxisIndex = 2;

            // With fewer than four values, the first slice is empty and Max() throws.
            chartData.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            chartData.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            // The blue and black curves use the pane's second and third Y2 axes, which are added
            // only when missing.
            while (chartData.Y2AxisList.Count < 3)
                chartData.Y2AxisList.Add(new Y2Axis());
            Y2Axis yAxis3 = chartData.Y2AxisList[1];
            yAxis3.Scale.Max = Parameter.yAxisList3MutiY.Max() * 1.1;
            Y2Axis yAxis5 = chartData.Y2AxisList[2];
            yAxis5.Scale.Max = Parameter.yAxisList4MutiY.Max() * 1.1;

            chartData.Chart.Fill = new Fill(System.Drawing.Color.White, System.Drawing.Color.LightGoldenrodYellow, 45.0f);

            this.m_ZedGraphControl.AxisChange();
        }

        public void reFresh()
        {
            // Recomputes the scales, queues a repaint and then paints immediately. Use it after
            // changing data or ranges directly.
            this.m_ZedGraphControl.AxisChange();
            this.m_ZedGraphControl.Invalidate();
            this.m_ZedGraphControl.Refresh();
        }


        public void clearChart()
        {
            // Removes curves and drawn pane objects, such as text and lines, but leaves axes,
            // scales and styling as they are.
            GraphPane myPane = this.m_ZedGraphControl.GraphPane;
            myPane.CurveList.Clear();
            myPane.GraphObjList.Clear();
        }


        private void WaitCommand_9000(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Resets the shared reload flag, the axis count and lockNum, so the next
            // WaitCommand_9002 clears the pane again. System.Timers.Timer raises Elapsed on a
            // thread-pool thread unless a SynchronizingObject is set.
            Parameter.osciReload = false;
            Parameter.YAxisNum = 0;
            lockNum = 0;
            GraphPane myPane = this.m_ZedGraphControl.GraphPane;
            myPane.GraphObjList.Clear();
        }

        private void WaitCommand_9001(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Rebuilds the three-axis view from chartDataMutiY. Its curves are added on top of the
            // existing ones.
            MutiYAxis3();
        }

        private void WaitCommand_9002(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on the UI thread. The pane is cleared only while lockNum is 0, so within one
            // cycle only the first call removes pane objects; each curveX builder clears the curve
            // list anyway. Parameter.pNameNum from 1 to 4 picks how many curves to draw, and any
            // other value draws none.
            this.Dispatcher.Invoke(new Action(delegate
            {
                if (lockNum == 0)
                {
                    clearChart();
                    lockNum++;
                }

                if (Parameter.pNameNum == 1)
                { curveOne(); }
                else if (Parameter.pNameNum == 2)
                { curveTwo(); }
                else if (Parameter.pNameNum == 3)
                { curveThree(); }
                else if (Parameter.pNameNum == 4)
                { curveFour(); }

                // A one-shot timer (AutoReset false) fires WaitCommand_9003 three seconds later,
                // which reopens the gate. A new timer is created on every call.
                System.Timers.Timer waitCommand = new System.Timers.Timer();
                waitCommand.Interval = 3000;
                waitCommand.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9003);
                waitCommand.AutoReset = false;
                waitCommand.Enabled = true;
                waitCommand.Start();

            }
            ));
        }

        private void WaitCommand_9003(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Reopens the cycle: trigerTest is cleared and lockNum returns to 0.
            Parameter.trigerTest = false;
            lockNum = 0;
        }

        private void WaitCommand_10000(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Rebuilds the single-curve view on the UI thread, then arms a one-shot five-second
            // timer that clears Parameter.MutiOsciOrder[1].
            this.Dispatcher.Invoke(new Action(delegate
            {
                ChartCreate();


                System.Timers.Timer waitCommand = new System.Timers.Timer();
                waitCommand.Interval = 5000;
                waitCommand.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_10001);
                waitCommand.AutoReset = false;
                waitCommand.Enabled = true;
                waitCommand.Start();


            }
            ));
        }

        private void WaitCommand_10001(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread five seconds after the rebuild and touches only the shared
            // flag.
            Parameter.MutiOsciOrder[1] = false;
        }


        private void UnhookChartEvents()
        {
            // Each line removes one copy of the handler. Removing a handler that is not attached
            // has no effect, so this can run before the first attach.
            this.m_ZedGraphControl.MouseMoveEvent -= new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
            this.m_ZedGraphControl.MouseDownEvent -= new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
            this.m_ZedGraphControl.MouseUpEvent -= new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
            this.m_ZedGraphControl.ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
            this.m_ZedGraphControl.MouseWheel -= new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
            this.m_ZedGraphControl.ZoomEvent -= new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
        }

        /// <summary>
        /// 多路1通道示波图预览
        /// </summary>
        public void ChartCreate()
        {
            // Clears all curves and plots one black curve whose length comes from
            // Parameter.m_Recording5.Count, reading X from xAxisDataOrignal and Y from
            // m_yAxisDataList4 by index.
            float fontSize = 10;
            // Get a reference to the GraphPane
            GraphPane graspPane = this.m_ZedGraphControl.GraphPane;

            //图例的修饰
            graspPane.Legend.Position = LegendPos.BottomFlushLeft;
            graspPane.Legend.IsShowLegendSymbols = false;
            graspPane.Legend.FontSpec.Size = fontSize;
            graspPane.CurveList.Clear();

            PointPairList pp1 = new PointPairList();

            // Any exception, such as an index past the end of either list, ends the loop and is
            // swallowed, keeping the points added so far. Example: m_Recording5 with 100 entries
            // and a Y list of 80 gives 80 points.
            try
            {
                for (int i = 0; i < Parameter.m_Recording5.Count; i++)//实际数据加载进图表
                {
                    double x = Parameter.xAxisDataOrignal[i];
                    double y = Parameter.m_yAxisDataList4[i];
                    pp1.Add(x, y);//加载源数据
                }
            }
            catch (Exception)
            {
            }

            // The curve is added even when pp1 is empty, so the pane always ends up with exactly
            // one curve after this call.
            ZedGraph.LineItem myCurve1 = graspPane.AddCurve("", pp1, System.Drawing.Color.Black, ZedGraph.SymbolType.None);


            {
                // ChartCreate runs once a second from the poller, so the handlers are removed
                // before they are added; repeated calls do not add further copies of the mouse,
                // wheel, zoom and context-menu handlers to the control.
                this.UnhookChartEvents();
                this.m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
                this.m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
                this.m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
                this.m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
                //鼠标滚动事件
                this.m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
                this.m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
                //去除表题, 标轴 y 
                this.m_ZedGraphControl.GraphPane.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.Text = "第一条Y轴标题";
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.Size = fontSize;
                // "F0" prints whole-number Y labels.
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Format = "F0";//坐标格式
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.MinGrace = 0;

                //y 标题颜色  表格和轴的颜色
                this.m_ZedGraphControl.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
                this.m_ZedGraphControl.GraphPane.YAxis.Color = System.Drawing.Color.Red; //表格的颜色
                //-----------------  x
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.IsVisible = false;
                this.m_ZedGraphControl.GraphPane.XAxis.Title.FontSpec.Size = fontSize;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Format = "#,#.######";//坐标格式
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.Mag = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsZeroLine = true;//标识轴零刻度所在位置
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MaxGrace = 0;
                this.m_ZedGraphControl.GraphPane.XAxis.Scale.MinGrace = 0;

                m_ZedGraphControl.AxisChange();
                this.m_ZedGraphControl.Invalidate();
                this.m_ZedGraphControl.Refresh();

                m_ZedGraphControl.IsShowCursorValues = false;
                this.m_ZedGraphControl.GraphPane.IsFontsScaled = false;//禁止图标元素大小自动调整刻度

                this.Background = System.Windows.Media.Brushes.Transparent;//底色透明
                // m_IsLoaded is set on every rebuild. Held riders are applied on the first pass,
                // and the setter then nulls them, so later passes skip this step.
                m_IsLoaded = true;

                if (m_RiderToSetAfterLoad != null)
                {
                    this.GraphRidersData = m_RiderToSetAfterLoad;   //游标属性加入
                }

                m_ZedGraphControl.IsShowCursorValues = true;//显示当前点的数值
            }
        }


    }
}
