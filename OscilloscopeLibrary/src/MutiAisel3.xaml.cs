/*
 * Hosts a ZedGraph chart inside a WPF user control through a WindowsFormsHost and runs it as a
 * multi-curve scope view. Context-menu commands from ZedGraphContextMenuHandler, the chart's mouse
 * handlers, and the Markers and Riders helpers all act on the one GraphPane held by
 * m_ZedGraphControl. Status labels show the pointer's data coordinates, drag deltas, marker
 * readings and the zoom mode. While X connection is on, mouse and zoom actions are raised as
 * events that carry the pane title and X axis title, and the Simulation methods replay such
 * actions here; two flags keep real and replayed input apart. Build methods fill the pane from
 * lists on the static Parameter class, and a background thread started in the constructor rebuilds
 * the chart through the dispatcher every second while a LanleRia.Parameter flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Forms.Integration;
using System.Windows.Threading;

using PriveVel;
using System.Threading;
using ZedGraph;
using LanleRia;
using Color = System.Drawing.Color;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// MutiAisel3.xaml 的交互逻辑
    /// </summary>
    public partial class MutiAisel3 : UserControl
    {
        #region Events

        /// <summary>
        /// The mouse events carry the pane title, the X axis title and the WinForms mouse
        /// arguments, so a listener can tell which pane raised them.
        /// </summary>
        public event MutiAisel3MouseEventHandler ZedGraphMouseMoveEvent;
        public event MutiAisel3MouseEventHandler ZedGraphMouseDownEvent;
        public event MutiAisel3MouseEventHandler ZedGraphMouseUpEvent;
        /// <summary>
        /// ZoomEvent fires after every zoom with the new X and Y range. ZoomEventForConnectedX
        /// fires only while X connection is on, and InitConnectedX also raises it, so listeners can
        /// bring the X range of connected panes into line.
        /// </summary>
        public event MutiAisel3ZoomEventHandler ZoomEvent;
        public event MutiAisel3ZoomEventHandler ZoomEventForConnectedX;
        public event MutiAise13SimpleEventHandler SetConnectedXEvent;
        public event SimpleEvent PropertiesEvent;
        public event SimpleEvent ZoomModeChangedEvent;
        public event MarkersDeltaChangedEvent MarkersSetEvent;
        public event SimpleEvent RidersSetEvent;

        #endregion

        #region Private Variables

        /// <summary>
        /// The single WinForms chart control this view draws into. Every method works on its
        /// GraphPane, so the curves, axes, markers and riders all share that one pane.
        /// </summary>
        private ZedGraphControlEx m_ZedGraphControl;

        /// <summary>
        /// 管理右键菜单
        /// </summary>
        private ZedGraphContextMenuHandler m_ZedGraphContextMenuHandler;

        /// <summary>
        /// 存储需要模拟的鼠标事件
        /// </summary>
        private List<System.Windows.Forms.MouseEventArgs> m_MouseEventsList;

        /// <summary>
        /// 存储需要模拟的鼠标事件类型
        /// </summary>
        private List<string> m_MouseEventsTypeList;

        /// <summary>
        /// The rider type last requested through SetRiders. It is kept even when creating the
        /// riders fails, and it is the type that GraphRidersData reports.
        /// </summary>
        private GraphRidersType m_GraphRidersType;

        /// <summary>
        /// 光标
        /// </summary>
        private Markers m_Marker;

        /// <summary>
        /// 标记
        /// </summary>
        private Riders m_Riders;

        /// <summary>
        /// Stays false until a build method (test, iniChartAgain, iniData, the curve methods or
        /// ChartCreate) finishes its setup. While it is false, GraphRidersData only stores the
        /// value it is given in m_RiderToSetAfterLoad.
        /// </summary>
        private bool m_IsLoaded;

        /// <summary>
        /// 暂存波形体添加前初始化Riders
        /// </summary>
        private RidersData m_RiderToSetAfterLoad;

        /// <summary>
        /// MouseDownEventSimulation fills this on a middle-button press, and each later simulated
        /// middle-button move gets it as its Y, so the replayed drag keeps one vertical position.
        /// </summary>
        private int m_YForConnectedPane; //X右键时为了保证不同坐标轴Y值相同，存储Y值用

        /// <summary>
        /// True while a Simulation method is feeding an event into the chart. The real mouse
        /// handlers see it and return true at once, so a replayed event is neither recorded nor
        /// raised a second time.
        /// </summary>
        private bool m_IsSimulatingMouseEvent;

        /// <summary>
        /// True while a real mouse handler runs. The Simulation methods return without acting when
        /// it is set, so an event echoed back from another pane during that handler is dropped.
        /// </summary>
        private bool m_IsRealMouseEvent;

        #endregion

        #region Public Variables

        /// <summary>
        /// Holds the control constructed most recently; each new instance overwrites it.
        /// </summary>
        public static MutiAisel3 instance;

        #endregion
        /// <summary>
        /// Gate for WaitCommand_9002. At 0 the chart is cleared and the value becomes 1.
        /// WaitCommand_9000 and WaitCommand_9003 set it back to 0.
        /// </summary>
        public int lockNum = 0;
        public bool clearStatus = false;
        public MutiAisel3()
        {
            // InitializeComponent must run first, because the host and the labels it creates are
            // used below.
            InitializeComponent();
            instance = this;
            m_IsLoaded = false;
            m_RiderToSetAfterLoad = null;
            //尝试手动创建ZedGraphControl控件
            m_ZedGraphControl = new ZedGraphControlEx();
            // Placing the chart in the host shows it inside the WPF layout. Sizing is done later
            // in UserControl_SizeChanged.
            windowsFormsHost1.Child = m_ZedGraphControl;

            //新建右键菜单管理对象
            m_ZedGraphContextMenuHandler = new ZedGraphContextMenuHandler();
            //添加关联事件
            m_ZedGraphContextMenuHandler.ZommModeChangedEvent += new SimpleEvent(ZommModeChangedEventHandler);
            // Each context-menu command goes to one private handler below. The handlers receive
            // FenreRelSimpleEventArgs, whose Message carries the chosen option, such as "XY" or
            // the name of a marker type.
            m_ZedGraphContextMenuHandler.MeasureEvent += new SimpleEvent(MeasureEventHandler);
            m_ZedGraphContextMenuHandler.UndoZoomEvent += new SimpleEvent(UndoZoomEventHandler);
            m_ZedGraphContextMenuHandler.ResetGraphEvent += new SimpleEvent(ResetGraphEventHandler);
            m_ZedGraphContextMenuHandler.ConnectedXEvent += new SimpleEvent(ConnectedXEventHandler);
            m_ZedGraphContextMenuHandler.SeeAllEvent += new SimpleEvent(SeeAllEventHandler);
            m_ZedGraphContextMenuHandler.PropertiesEvent += new SimpleEvent(PropertiesEventHandler);
            m_ZedGraphContextMenuHandler.SetMarkerEvent += new SimpleEvent(SetMarkerEventHandler);
            m_ZedGraphContextMenuHandler.ZoomToMerkersEvent += new SimpleEvent(ZoomToMerkersEventHandler);
            m_ZedGraphContextMenuHandler.ResetMarkersPositionEvent += new SimpleEvent(ResetMarkersPositionEventHandler);
            m_ZedGraphContextMenuHandler.SetRidersEvent += new SimpleEvent(SetRidersEventHandler);
            m_ZedGraphContextMenuHandler.CopyChartImageEvent += new SimpleEvent(CopyChartImageEventHandler);
            m_ZedGraphContextMenuHandler.CopyAllChartsImageEvent += new SimpleEvent(CopyAllChartsImageEventHandler);
            m_ZedGraphContextMenuHandler.ResetRidersPositionEvent += new SimpleEvent(ResetRidersPositionEventHandler);

            // The recording lists start as null. The mouse handlers create them when they record
            // their first event.
            m_MouseEventsList = null;
            m_MouseEventsTypeList = null;
            m_IsSimulatingMouseEvent = false;



            m_IsRealMouseEvent = false;

            clearStatus = true;

            // Polling loop: once a second it checks LanleRia.Parameter.multiOsciOrder and, while
            // the flag is true, rebuilds the chart with ChartCreate. Dispatcher.Invoke runs the
            // rebuild on the UI thread and blocks this loop until the rebuild finishes, so the
            // loop never starts a new rebuild before the last one is done.
            ThreadStart th = new ThreadStart(() =>
            {
                while (true)
                {
                    if (LanleRia.Parameter.multiOsciOrder)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            ChartCreate();
                        }));
                       
                    }
                    Thread.Sleep(1000);
                }
            });     //实例化Thread的同时传入方法
            Thread td = new Thread(th);     //实例化Thread
            // A background thread does not keep the process alive, so the endless loop ends when
            // the application ends.
            td.IsBackground = true;
            td.Start();       //线程开始执行
        }

        #region Private Methods

        //初始化
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The Loaded event applies the default pane setup in test(). That setup also marks the
            // control loaded and applies any rider settings stored before it.
            test();
        }
        


    /// <summary>
    /// 添加线条
    /// </summary>
    /// <param name="points"></param>
    /// <param name="lineColor"></param>
    /// <param name="lineName"></param>
    /// <param name="lineStyle"></param>
    public void AddLine(List<double> xPointsList, List<double> pointsList, System.Drawing.Color lineColor, String lineName,
        System.Drawing.Drawing2D.DashStyle lineStyle = System.Drawing.Drawing2D.DashStyle.Solid,
        Boolean isX2Axis = false, List<double> x2PointsList = null)
        {
            // When x2PointsList is given, its values replace xPointsList as the X coordinates.
            // Each point pairs an X value with the Y value at the same index.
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
            LineItem line = new LineItem(lineName, pointPairList, lineColor, SymbolType.None);
            line.Line.Style = lineStyle;
         
            // The curve goes into the same pane that the markers watch, so the marker readings are
            // recomputed right after it is added.
            m_ZedGraphControl.GraphPane.CurveList.Add(line);

            if (m_Marker != null)
            {
                m_Marker.UpdateDeltaChanged();
            }

            // While the zoom stack holds fewer than two saved states, the scale is reset to fit
            // all curves, the new one included. With two or more states, the current zoomed view
            // is left as it is.
            if (m_ZedGraphControl.GraphPane.ZoomStack.Count < 2)
            {
                m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane, false);
            }
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="title"></param>
        public void SetChartTitle(string title)
        {
            // The title text also serves as the pane name carried by the mouse, zoom and
            // connection events, even though the build methods hide the title on screen.
            m_ZedGraphControl.GraphPane.Title.Text = title;
        }
        /// <summary>
        /// 设置图表背景色
        /// </summary>
        /// <param name="chartColor"></param>
        public void SetChartColor(System.Drawing.Color chartColor)
        {
            // With the same colour at both ends of the gradient the fill is solid, so the 0 angle
            // has no visible effect.
            m_ZedGraphControl.GraphPane.Chart.Fill = new Fill(chartColor, chartColor, 0F);
        }
        /// <summary>
        /// 设置网格线颜色
        /// </summary>
        /// <param name="linesColor"></param>
        public void SetGridLinesColor(System.Drawing.Color linesColor)
        {
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.Color = linesColor;
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.Color = linesColor;
        }

        /// <summary>
        /// 设置水平网格线是否可见
        /// </summary>
        /// <param name="linesVisible"></param>
        public void IsHorizontalLinesVisible(bool isVisible)
        {
            m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsVisible = isVisible;
        }

        /// <summary>
        /// 设置垂直网格线是否可见
        /// </summary>
        /// <param name="linesVisible"></param>
        public void IsVerticalLinesVisible(bool isVisible)
        {
            m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsVisible = isVisible;
        }

        /// <summary>
        /// 设置X轴是否是对数坐标
        /// </summary>
        /// <param name="isLogarithmic"></param>
        public void IsXAxisLogarithmic(bool isLogarithmic)
        {
            if (isLogarithmic)
            {
                m_ZedGraphControl.GraphPane.XAxis.Type = ZedGraph.AxisType.Log;
            }
            else
            {
                m_ZedGraphControl.GraphPane.XAxis.Type = ZedGraph.AxisType.Linear;
            }

            // AxisChange recomputes the range and the tick positions for the new axis type.
            m_ZedGraphControl.AxisChange();
        }

        /// <summary>
        /// 清除曲线
        /// </summary>
        public void Clear()
        {
            // Each curve's point list is emptied before the curve list itself is cleared. The cast
            // assumes that every curve holds a PointPairList.
            foreach (CurveItem line in m_ZedGraphControl.GraphPane.CurveList)
            {
                ((PointPairList)line.Points).Clear();
            }
            m_ZedGraphControl.GraphPane.CurveList.Clear();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Invalidate schedules a repaint so the emptied pane is drawn.
            m_ZedGraphControl.Invalidate();
        }

        /// <summary>
        /// 设置缩放类型XY,X或者Y  主要用于xml导入
        /// </summary>
        public void SetZoomType(string zoomType)
        {
            // This goes through the same handler the context menu uses, so the zoom flags, the
            // LABEL_ZoomType text, the menu state and ZoomModeChangedEvent all stay in step. Only
            // "XY", "X" and "Y" change the settings.
            ZommModeChangedEventHandler(m_ZedGraphControl, new FenreRelSimpleEventArgs(zoomType));
        }

        /// <summary>
        /// 设置光标类型
        /// </summary>
        /// <param name="markerType"></param>
        public void SetMarker(GraphMarkersType selectedMarker)
        {
            // Any existing marker is removed first, together with the curve crossing values the
            // chart holds for it.
            if (m_Marker != null)
            {
                m_Marker.Clear();
                m_Marker = null;
                m_ZedGraphControl.CurvsPositionForMarkers = null;
                m_ZedGraphControl.Invalidate();
            }
            // The marker label and the XY delta label share one spot in the status bar, and only
            // one of them is visible at a time. The delta label is shown unless a marker is
            // active.
            LABEL_MarkerData.Visibility = System.Windows.Visibility.Hidden;
            LABEL_XYDelta.Visibility = System.Windows.Visibility.Visible;
            switch (selectedMarker)
            {
                // Both marker kinds create a new Markers object on the pane and subscribe to it
                // before UpdateDeltaChanged is called. This way the first reading reaches
                // MarkersDeltaChangedHandler and fills the label.
                case GraphMarkersType.MarkersVertical:
                case GraphMarkersType.MarkersHorizontal:
                    m_Marker = new Markers(m_ZedGraphControl.GraphPane, selectedMarker);
                    m_Marker.MarkersDeltaChanged += new MarkersDeltaChangedEvent(MarkersDeltaChangedHandler);
                    m_Marker.UpdateDeltaChanged();
                    LABEL_MarkerData.Visibility = System.Windows.Visibility.Visible;
                    LABEL_XYDelta.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case GraphMarkersType.MarkersNone:
                    break;
            }
            m_ZedGraphControl.Invalidate();
            // Here MarkersSetEvent is raised with null arguments. MarkersDeltaChangedHandler
            // raises the same event with the delta data.
            if (MarkersSetEvent != null)
            {
                MarkersSetEvent(this, null);
            }
        }

        /// <summary>
        /// 设置Rider类型
        /// </summary>
        /// <param name="markerType"></param>
        public void SetRiders(GraphRidersType selectedRiders)
        {
            // The requested type is stored before construction is tried, so GraphRidersData still
            // reports it if construction fails.
            m_GraphRidersType = selectedRiders;
            if (m_Riders != null)
            {
                m_Riders.Clear();
                m_Riders = null;
            }

            switch (selectedRiders)
            {
                case GraphRidersType.RidersLinear:
                case GraphRidersType.RidersTriangle:
                    // Riders throws Riders_XForAllCurvesNotFound_Exception when it cannot place
                    // itself on the current curves, for example when no waveform has been added
                    // yet. In that case the menu is set back to no riders and the user sees a
                    // message box.
                    try
                    {
                        m_Riders = new Riders(m_ZedGraphControl.GraphPane, m_GraphRidersType);
                    }
                    catch (Riders_XForAllCurvesNotFound_Exception)
                    {
                        m_ZedGraphContextMenuHandler.RidersType = GraphRidersType.RidersNone;
                        System.Windows.Forms.MessageBox.Show("暂未添加波形，网格线将再添加波形后添加", "提示");
                        m_Riders = null;
                    }
                    break;
                case GraphRidersType.RidersNone:
                    break;
            }
            m_ZedGraphControl.Invalidate();
        }

        /// <summary>
        /// 设置缩放范围
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetZoom(System.Drawing.RectangleF rect)
        {
            // A call with the range already shown returns early. The rectangle is read with Left
            // and Right as the X range and with Top and Bottom as the Y minimum and maximum, which
            // matches what GetZoom returns. For example, X 0..10 and Y -2..6 come back as Left 0,
            // Top -2, Width 10 and Height 8, so Bottom is 6.
            if (rect.Left == m_ZedGraphControl.GraphPane.XAxis.Scale.Min &&
                rect.Top == m_ZedGraphControl.GraphPane.YAxis.Scale.Min &&
                rect.Right == m_ZedGraphControl.GraphPane.XAxis.Scale.Max &&
                rect.Bottom == m_ZedGraphControl.GraphPane.YAxis.Scale.Max)
            {
                return;
            }
            // Turning the auto flags off keeps a later AxisChange from replacing the chosen range.
            // No AxisChange or repaint happens here, so the new range appears on the next redraw.
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Min = rect.Left;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Max = rect.Right;

            m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
            m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Min = rect.Top;
            m_ZedGraphControl.GraphPane.YAxis.Scale.Max = rect.Bottom;
        }

        public System.Drawing.RectangleF GetZoom()
        {
            // The rectangle uses floats, so the double values of the axes are rounded to single
            // precision.
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(
                (float)m_ZedGraphControl.GraphPane.XAxis.Scale.Min,
                (float)m_ZedGraphControl.GraphPane.YAxis.Scale.Min,
                (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));
            return rect;
        }

        /// <summary>
        /// 设置X轴连接
        /// </summary>
        /// <param name="isConnectedX"></param>
        public void SetConncetedX(bool isConnectedX)
        {
            // InitConnectedX then tells listeners about the new state and updates the (C) label.
            m_ZedGraphControl.IsConnectedX = isConnectedX;
            InitConnectedX();
        }

        /// <summary>
        /// 设置属性是否可用
        /// </summary>
        /// <param name="isPropertiesEnabled"></param>
        public void IsPropertiesEnabled(bool isPropertiesEnabled)
        {
            m_ZedGraphContextMenuHandler.IsPropertiesEnabled = isPropertiesEnabled;
        }

        /// <summary>
        /// 获取所有曲线
        /// </summary>
        /// <returns></returns>
        public CurveList GetAllCurves()
        {
            return m_ZedGraphControl.GraphPane.CurveList;
        }

        protected void zedGraphControl1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Wheel events are never forwarded. While X connection is off they are only recorded,
            // and during a simulated event they are ignored.
            if (m_IsSimulatingMouseEvent)
            {
                return;
            }
            else
            {
                m_IsRealMouseEvent = true;
                if (!m_ZedGraphControl.IsConnectedX)
                {
                    // The two lists grow together, with one argument and one type string per
                    // event, so the same index always describes the same event.
                    if (m_MouseEventsList == null)
                    {
                        m_MouseEventsList = new List<System.Windows.Forms.MouseEventArgs>();
                    }
                    if (m_MouseEventsTypeList == null)
                    {
                        m_MouseEventsTypeList = new List<String>();
                    }
                    m_MouseEventsList.Add(e);
                    m_MouseEventsTypeList.Add("Wheel");
                }
                m_IsRealMouseEvent = false;
            }
        }

        private bool zedGraphControl1_MouseUpEvent(ZedGraph.ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
        {
            // This text is cleared on every release, simulated or not, before the flag is checked.
            LABEL_XYDelta.Content = "";
            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }
            else
            {
                m_IsRealMouseEvent = true;
                // On release the marker reading takes the shared status spot again. A true result
                // from the markers or the riders means the action belonged to them, and returning
                // true to ZedGraph stops its own zoom or pan handling of the release.
                if (m_Marker != null)
                {
                    LABEL_MarkerData.Visibility = System.Windows.Visibility.Visible;
                    LABEL_XYDelta.Visibility = System.Windows.Visibility.Hidden;
                    bool markerAreaIsNotZoomArea = m_Marker.Marker_MouseUpEvent(sender, e);
                    if (markerAreaIsNotZoomArea)
                    {
                        return true;
                    }
                }
                if (m_Riders != null)
                {
                    bool ridersAreaIsNotZoomArea = m_Riders.Marker_MouseUpEvent(sender, e);
                    if (ridersAreaIsNotZoomArea)
                    {
                        return true;
                    }
                }
                // When X connection is on, horizontal zoom is enabled and no measurement is
                // running, the release is raised to listeners. In every other case it is only
                // recorded.
                if (m_ZedGraphControl.IsConnectedX && m_ZedGraphControl.IsEnableHZoom && !m_ZedGraphControl.IsMeasuring)
                {
                    if (ZedGraphMouseUpEvent != null)
                    {
                        ZedGraphMouseUpEvent(m_ZedGraphControl.GraphPane.Title.Text,
                            m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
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
                        m_MouseEventsTypeList = new List<String>();
                    }
                    m_MouseEventsList.Add(e);
                    m_MouseEventsTypeList.Add("Up");
                }
                m_IsRealMouseEvent = false;
                // Returning false lets ZedGraph go on with its default handling.
                return false;
            }
        }

        private bool zedGraphControl1_MouseDownEvent(ZedGraph.ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }
            else
            {
                m_IsRealMouseEvent = true;
                if (m_Marker != null)
                {
                    // The markers and then the riders get the press first. If either one takes it,
                    // ZedGraph does not start a zoom rectangle.
                    bool markerAreaIsNotZoomArea = m_Marker.Marker_MouseDownEvent(sender, e);
                    if (markerAreaIsNotZoomArea)
                    {
                        return true;
                    }
                }
                if (m_Riders != null)
                {
                    bool ridersAreaIsNotZoomArea = m_Riders.Marker_MouseDownEvent(sender, e);
                    if (ridersAreaIsNotZoomArea)
                    {
                        return true;
                    }
                }
                // The forwarding rule is the same as in the release handler, so a forwarded press
                // is matched by a forwarded release as long as the mode does not change in
                // between.
                if (m_ZedGraphControl.IsConnectedX && m_ZedGraphControl.IsEnableHZoom && !m_ZedGraphControl.IsMeasuring)
                {
                    if (ZedGraphMouseDownEvent != null)
                    {
                        ZedGraphMouseDownEvent(m_ZedGraphControl.GraphPane.Title.Text,
                            m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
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
                        m_MouseEventsTypeList = new List<String>();
                    }
                    m_MouseEventsList.Add(e);
                    m_MouseEventsTypeList.Add("Down");
                }
                m_IsRealMouseEvent = false;
                return false;
            }
        }

        private bool zedGraphControl1_MouseMoveEvent(ZedGraph.ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_IsSimulatingMouseEvent)
            {
                return true;
            }
            else
            {
                m_IsRealMouseEvent = true;
                // cursorCurrentlyVisible reports whether the pointer is over a marker. It selects
                // a left-right resize cursor for vertical markers and an up-down cursor for
                // horizontal markers.
                bool cursorCurrentlyVisible = false;
                if (m_Marker != null)
                {
                    bool refreshNeeded = m_Marker.Marker_MouseMoveEvent(sender, e, ref cursorCurrentlyVisible);
                    if (m_Marker.MarkersType == GraphMarkersType.MarkersVertical)
                    {
                        m_ZedGraphControl.IsSizeWECursor = cursorCurrentlyVisible;
                    }
                    else if (m_Marker.MarkersType == GraphMarkersType.MarkersHorizontal)
                    {
                        m_ZedGraphControl.IsSizeNSCursor = cursorCurrentlyVisible;
                    }
                    if (refreshNeeded)
                    {
                        m_ZedGraphControl.Invalidate();
                    }
                }
                if (m_Riders != null)
                {
                    bool y_hide = false;
                    bool refreshNeeded = m_Riders.Marker_MouseMoveEvent(sender, e, ref y_hide);

                    // With riders present, this step decides the left-right cursor. It shows when
                    // either a marker or a rider reports the pointer over it, and it overrides
                    // what the marker step set.
                    if (!cursorCurrentlyVisible && !y_hide)
                    {
                        m_ZedGraphControl.IsSizeWECursor = false;

                    }
                    else
                    {
                        m_ZedGraphControl.IsSizeWECursor = true;
                    }
                    // When a rider has moved, the chart repaints and RidersSetEvent is raised, so
                    // listeners can read the new positions through GraphRidersData.
                    if (refreshNeeded)
                    {
                        m_ZedGraphControl.Invalidate();
                        if (RidersSetEvent != null)
                        {
                            RidersSetEvent(this, new FenreRelSimpleEventArgs());
                        }
                    }
                }
                // Moves are forwarded whenever X connection is on, whatever the zoom mode or
                // measuring state. Presses and releases follow a stricter rule.
                if (m_ZedGraphControl.IsConnectedX)
                {
                    //used to simulate mouse event at the connectedX panes
                    if (ZedGraphMouseMoveEvent != null)
                    {
                        ZedGraphMouseMoveEvent(m_ZedGraphControl.GraphPane.Title.Text,
                            m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
                    }
                }
                // The pointer is converted to data units only when it lies inside a chart
                // rectangle, using that pane's primary X and Y axes. With the E05 format, a value
                // of 0.0125 shows as 1.25000E-002.
                System.Drawing.PointF tempPoint = new System.Drawing.PointF(e.X, e.Y);
                ZedGraph.GraphPane chart1 = sender.MasterPane.FindChartRect(tempPoint);
                if (chart1 != null)
                {
                    Double tempX;
                    Double tempY;
                    chart1.ReverseTransform(tempPoint, out tempX, out tempY);
                    LABEL_XYLocation.Content = "(" + tempX.ToString("E05") + ", " + tempY.ToString("E05") + ")";
                    // During a drag, GetDragRectDelta returns true with the size of the drag
                    // rectangle in data units. That reading takes the status spot from the marker
                    // reading until the next release.
                    var boo = m_ZedGraphControl.GetDragRectDelta(out tempX, out tempY);
                    if (boo)
                    {
                        LABEL_MarkerData.Visibility = System.Windows.Visibility.Hidden;
                        LABEL_XYDelta.Visibility = System.Windows.Visibility.Visible;
                        LABEL_XYDelta.Content = "(DX=" + tempX.ToString("E05") + ", DY=" + tempY.ToString("E05") + ")";
                    }
                }
                else
                {
                    // Outside the chart area, both coordinate texts are blanked.
                    LABEL_XYLocation.Content = string.Empty;
                    LABEL_XYDelta.Content = string.Empty;
                }
                m_IsRealMouseEvent = false;
                return false;
            }
        }

        /// <summary>
        /// Replays a release from another pane. After the chart handles it, the zoom mode is set
        /// again from the LABEL_ZoomType text, which undoes the X-only zoom that
        /// MouseDownEventSimulation forced. For "Zoom XY" the text after "Zoom " is "XY". The label
        /// text must therefore begin with "Zoom ".
        /// </summary>
        public void MouseUpEventSimulation(System.Windows.Forms.MouseEventArgs e)
        {
            if (m_IsRealMouseEvent)
            {
                return;
            }
            m_IsSimulatingMouseEvent = true;
            m_ZedGraphControl.MouseUpEventSimulation(m_ZedGraphControl, e);

            string shouldBeZoomType = (string)LABEL_ZoomType.Content;
            string zoomTypeSimulated = shouldBeZoomType.Substring("Zoom ".Length);
            ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(zoomTypeSimulated));
            m_IsSimulatingMouseEvent = false;
        }

        public void MouseDownEventSimulation(System.Windows.Forms.MouseEventArgs e)
        {
            // Unlike the other Simulation methods, this one also drops the press while another
            // simulation is running.
            if (m_IsRealMouseEvent || m_IsSimulatingMouseEvent)
            {
                return;
            }
            m_IsSimulatingMouseEvent = true;
            // A middle-button press stores its Y so that later middle-button moves keep the same
            // height.
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                m_YForConnectedPane = e.Y;
            }

            // A replayed press always zooms X only, so the replayed drag changes only the X range
            // here, whatever this pane's own zoom mode is. MouseUpEventSimulation restores the
            // mode.
            m_ZedGraphControl.IsEnableHZoom = true;
            m_ZedGraphControl.IsEnableVZoom = false;
            m_ZedGraphControl.MouseDownEventSimulation(m_ZedGraphControl, e);
            m_IsSimulatingMouseEvent = false;

        }

        public void MouseMoveEventSimulation(System.Windows.Forms.MouseEventArgs e)
        {
            if (m_IsRealMouseEvent)
            {
                return;
            }
            m_IsSimulatingMouseEvent = true;

            // Middle-button moves get the stored press Y, so the replayed drag moves only along X.
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                e = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, e.X, m_YForConnectedPane, e.Delta);
            }
            m_ZedGraphControl.MouseMoveEventSimulation(m_ZedGraphControl, e);
            m_IsSimulatingMouseEvent = false;
        }

        /// <summary>
        /// Applies only the X range of another pane's zoom, and only while this pane is
        /// X-connected; the Y range stays as it was. Unlike SetZoom, it recomputes the axes and
        /// repaints right away.
        /// </summary>
        public void ZoomSimulation(System.Drawing.RectangleF zoomRect)
        {
            if (m_IsRealMouseEvent)
            {
                return;
            }
            if (!m_ZedGraphControl.IsConnectedX)
            {
                return;
            }
            m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
            m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Min = zoomRect.Left;
            m_ZedGraphControl.GraphPane.XAxis.Scale.Max = zoomRect.Right;
            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Refresh();
        }

        private void MyContextMenuBuilder(ZedGraph.ZedGraphControl control,
                            System.Windows.Forms.ContextMenuStrip menuStrip,
                            System.Drawing.Point mousePt,
                            ZedGraph.ZedGraphControl.ContextMenuObjectState objState)
        {
            // The menu content comes entirely from the handler. The mouse point and object state
            // that ZedGraph passes in are not used.
            m_ZedGraphContextMenuHandler.BuildContextMenu(m_ZedGraphControl, menuStrip);
        }

        /// <summary>
        /// 设置缩放类型事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZommModeChangedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // "XY", "X" and "Y" set the two zoom flags, the status text and the menu's checked
            // mode. Any other message changes none of these, but ZoomModeChangedEvent is still
            // raised with it.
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
            if (ZoomModeChangedEvent != null)
            {
                ZoomModeChangedEvent(this, e);
            }
        }

        /// <summary>
        /// 测量选项事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeasureEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Toggles measuring. While it is on, presses and releases are recorded instead of
            // being forwarded to connected panes.
            m_ZedGraphControl.IsMeasuring = !m_ZedGraphControl.IsMeasuring;
        }

        /// <summary>
        /// 图像连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectedXEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Toggles the connection and notifies listeners through InitConnectedX.
            // SetConntedXEventHandler sets the same flag without notifying anyone.
            m_ZedGraphControl.IsConnectedX = !m_ZedGraphControl.IsConnectedX;
            InitConnectedX();
        }

        /// <summary>
        /// 上一步缩放事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UndoZoomEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // ZoomOut steps back one saved zoom state for this pane.
            GraphPane pane = m_ZedGraphControl.GraphPane;
            if (pane != null)
            {
                m_ZedGraphControl.ZoomOut(pane);
            }
        }

        /// <summary>
        /// 重置图像事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetGraphEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            //执行缩放到最初状态
            m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane, true);
            // After the first RestoreScale, ZoomOutAll drops the saved zoom history, so there is
            // nothing left to undo. The markers are then redrawn for the new range, and the scale
            // is restored once more as the last step.
            GraphPane pane = m_ZedGraphControl.GraphPane;
            if (pane != null)
            {
                m_ZedGraphControl.ZoomOutAll(pane);
            }
            if (m_Marker != null)
            {
                m_Marker.Redraw();
            }
            m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane, true);
        }

        /// <summary>
        /// 显示所有
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SeeAllEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // X uses the first curve only, taking its first and last point as the range, so it
            // relies on the points being in ascending X order. Points at X 2 through 8 give a
            // range of 2 to 8. The auto flags are turned off even when the method then returns
            // without changing the range.
            if (e.Message == "X")
            {
                m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
                m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
                // With no curve or an empty first curve the scale is left as it is.
                if (m_ZedGraphControl.GraphPane.CurveList.Count == 0 || m_ZedGraphControl.GraphPane.CurveList[0].Points.Count == 0)
                {
                    return;
                }
                LineItem tempLine = (LineItem)m_ZedGraphControl.GraphPane.CurveList[0];
                PointPairList tempPoints = (PointPairList)tempLine.Points;
                m_ZedGraphControl.GraphPane.XAxis.Scale.Min = tempPoints[0].X;
                m_ZedGraphControl.GraphPane.XAxis.Scale.Max = tempPoints[tempPoints.Count - 1].X;
                m_ZedGraphControl.AxisChange();
                m_ZedGraphControl.Refresh();
            }
            else if (e.Message == "Y")
            {
                m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
                m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;
                // min and max both start at 0, so the range always includes zero. Curves with Y
                // between 5 and 9 give a range of 0 to 9, and curves with Y between -4 and -1 give
                // -4 to 0.
                double max = 0;
                double min = 0;

                // Every curve is cast to LineItem and its points to PointPairList; a curve with no
                // points is skipped.
                foreach (LineItem item in m_ZedGraphControl.GraphPane.CurveList)
                {
                    PointPairList tempPoints = (PointPairList)item.Points;
                   

                    List<double> yValueList = tempPoints.Select(pointPair => pointPair.Y).ToList();
                    if (yValueList.Count == 0)
                    {
                        continue;
                    }
                
                    if (yValueList.Min() <= min)
                    {
                        min = yValueList.Min();
                    }
                    if (yValueList.Max() >= max)
                    {
                        max = yValueList.Max();
                    }
                }
                // Equal bounds leave the scale unchanged, as happens when every point is 0 or when
                // there are no points.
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

        /// <summary>
        /// 属性选项事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertiesEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // The request is only passed on; the listener decides what the properties option does.
            if (PropertiesEvent != null)
            {
                PropertiesEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 设置光标选项事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetMarkerEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // The message names a GraphMarkersType member. If it does not parse, the enum's
            // default value is used.
            GraphMarkersType selectedMarkers;
            Enum.TryParse<GraphMarkersType>(e.Message, out selectedMarkers);
            SetMarker(selectedMarkers);
            m_ZedGraphControl.Invalidate();
        }

        /// <summary>
        /// 重置光标选项事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetMarkersPositionEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // The Markers object resets the positions itself, and the repaint shows the new spot.
            m_Marker.ResetPosition();
            m_ZedGraphControl.Invalidate();
        }

        /// <summary>
        /// 重置网格线事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetRidersPositionEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Every rider is placed at the middle of the visible X range, with one position per
            // curve. With X from 0 to 10, each rider goes to 5.
            double all = m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min;
            double posi = m_ZedGraphControl.GraphPane.XAxis.Scale.Min + all / 2;
            List<double> ridersX = new List<double>();

            foreach (CurveItem item in m_ZedGraphControl.GraphPane.CurveList)
            {
                ridersX.Add(posi); //将所有的riders初始位置设为垂直网格区域的中间
            }
            m_Riders.RidersPositions = ridersX;
            m_ZedGraphControl.Invalidate();
        }

        /// <summary>
        /// 光标缩放事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomToMerkersEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // The current zoom text is saved first because the temporary switch below overwrites
            // LABEL_ZoomType.
            string shouldBeZoomType = (string)LABEL_ZoomType.Content;
            // Vertical markers zoom X to the span between them, ordered so that Min is the smaller
            // value: markers at 7 and 3 give a range of 3 to 7. Any other marker type zooms Y in
            // the same way.
            if (m_Marker.MarkersType == GraphMarkersType.MarkersVertical)
            {
                ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs("X"));
                double centerYPosi = ((m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min) / 2) + m_ZedGraphControl.GraphPane.YAxis.Scale.Min;

                m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
                m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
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
            else
            {
                ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs("Y"));
                double centerXPosi = ((m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min) / 2);
                centerXPosi += m_ZedGraphControl.GraphPane.XAxis.Scale.Min;

                m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
                m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;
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
            // Invalidate repaints with the new range. The saved text, without its "Zoom " prefix,
            // then restores the zoom mode that was active before.
            m_ZedGraphControl.Invalidate();
            shouldBeZoomType = shouldBeZoomType.Substring("Zoom ".Length);
            ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(shouldBeZoomType));
        }

        /// <summary>
        /// 设置Rid选项事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetRidersEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            GraphRidersType selectedRiders;
            // Text that does not parse falls back to the enum's default value. RidersSetEvent is
            // raised even when the riders could not be created.
            Enum.TryParse<GraphRidersType>(e.Message, out selectedRiders);
            SetRiders(selectedRiders);
            if (RidersSetEvent != null)
            {
                RidersSetEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void CopyChartImageEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Copy the graph to the clipboard
            m_ZedGraphControl.CopyToClip(m_ZedGraphControl.GraphPane);
        }

        private void CopyAllChartsImageEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            
        }

        #endregion

        #region Mutiple users

        /// <summary>
        /// Sets the flag and the (C) label without raising SetConnectedXEvent or
        /// ZoomEventForConnectedX, unlike SetConncetedX.
        /// </summary>
        public void SetConntedXEventHandler(bool isConnectedX)
        {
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

        /// <summary>
        /// The markers and riders are moved to the new range first. The range then goes out as a
        /// rectangle whose X is the X minimum, whose Y is the Y minimum, and whose width and height
        /// are the spans. X 0..10 and Y -2..6 give (0, -2, 10, 8).
        /// </summary>
        private void ZoomEventHandler(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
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
            var rect=new System.Drawing.RectangleF(
                (float)m_ZedGraphControl.GraphPane.XAxis.Scale.Min,
                (float)m_ZedGraphControl.GraphPane.YAxis.Scale.Min,
                (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));
            if (ZoomEvent != null)
            {
                ZoomEvent(m_ZedGraphControl.GraphPane.Title.Text,
                    m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
            }
            // The connected-X event is raised only while connected, and in addition to ZoomEvent.
            if (m_ZedGraphControl.IsConnectedX)
            {
                if (ZoomEventForConnectedX != null)
                {
                    ZoomEventForConnectedX(m_ZedGraphControl.GraphPane.Title.Text,
                        m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
                }
            }
        }

        
        /// <summary>
        /// Vertical markers show the main marker's X and the X distance between the markers; other
        /// types show Y and the Y distance. Values use the E05 format, so a delta of 250 reads
        /// 2.50000E+002.
        /// </summary>
        public void MarkersDeltaChangedHandler(object sender, MarkersDeltaChanged_EventArgs e)
        {
            if (m_Marker.MarkersType == GraphMarkersType.MarkersVertical)
            {
                LABEL_MarkerData.Content = "X=" + e.MajorLocation.X.ToString("E05") + "  DX=" + e.DeltaBetweenMarkers.ToString("E05");
            }
            else
            {
                LABEL_MarkerData.Content = "Y=" + e.MajorLocation.Y.ToString("E05") + "  DY=" + e.DeltaBetweenMarkers.ToString("E05");
            }
            List<string> crossPoints = null;
            // The main marker's crossing values with the curves are formatted the same way and
            // handed to the chart. A null value leaves the chart with no crossing values.
            if (e.MajorMarkerCurvsCrossPoints != null)
            {
                crossPoints = new List<string>();
                foreach (double intersectPoint in e.MajorMarkerCurvsCrossPoints)
                {
                    crossPoints.Add(intersectPoint.ToString("E05"));
                }
            }
            m_ZedGraphControl.CurvsPositionForMarkers = crossPoints;

            if (MarkersSetEvent != null)
            {
                MarkersSetEvent(this, e);
            }
        }

        /// <summary>
        /// The getter reads the label, and the setter writes both the pane's X axis title and the
        /// label, so the two match when set through here. The X axis title is one of the two names
        /// the connected events carry.
        /// </summary>
        public string X_AxisTitle
        {
            get
            {
                return (string)LABEL_XAxisTitle.Content;
            }
            set
            {
                m_ZedGraphControl.GraphPane.XAxis.Title.Text = value;
                LABEL_XAxisTitle.Content = value;
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            windowsFormsHost1.Width = this.ActualWidth;
            // The chart host fills the control minus the height of the status label. A control 300
            // high with a label 25 high leaves 275 for the chart.
            windowsFormsHost1.Height = this.ActualHeight - LABEL_XYLocation.Height;
            BORDER_Status.Width = this.ActualWidth;
            BORDER_Bottom.Width = this.ActualWidth;
            m_ZedGraphControl.Invalidate();
        }

        private void LABEL_XYLocation_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The delta and marker labels sit right after the coordinate label, so they move when
            // its text changes width.
            LABEL_XYDelta.SetValue(Canvas.LeftProperty, LABEL_XYLocation.ActualWidth);
            LABEL_MarkerData.SetValue(Canvas.LeftProperty, LABEL_XYLocation.ActualWidth);
        }

        #endregion

        #region Public Properties

        public MarkerData GraphMarkerData
        {
            get
            {
                // With no marker, a fresh MarkerData is returned. Marker positions are copied only
                // when the type is not MarkersNone.
                MarkerData data = new MarkerData();
                if (m_Marker == null)
                {
                    return data;
                }
                data.MarkersType = m_Marker.MarkersType;
                if (m_Marker.MarkersType != GraphMarkersType.MarkersNone)
                {
                    data.MajorX = m_Marker.MajorX;
                    data.MajorY = m_Marker.MajorY;
                    data.MinorX = m_Marker.MinorX;
                    data.MinorY = m_Marker.MinorY;
                }
                return data;
            }
            // Does nothing when the data equals the current marker. MarkersNone removes the
            // marker; any other type builds a new marker at the stored positions, replacing any
            // existing one after clearing it.
            set
            {
                bool gn = value.IsSameData(m_Marker);
                if (gn)
                {
                    return;
                }
                if (value.MarkersType == GraphMarkersType.MarkersNone)
                {
                    if (m_Marker != null)
                    {
                        m_Marker.Clear();
                        m_Marker = null;
                        m_ZedGraphControl.Invalidate();
                    }
                    // The context menu is told as well, so its checked item matches the removed
                    // marker.
                    LABEL_MarkerData.Visibility = System.Windows.Visibility.Hidden;
                    LABEL_XYDelta.Visibility = System.Windows.Visibility.Visible;
                    m_ZedGraphContextMenuHandler.MarkersType = value.MarkersType;
                }
                else
                {
                    if (m_Marker != null)
                    {
                        // The handler is detached before the old marker is cleared, so the
                        // replaced object no longer reaches the status label.
                        m_Marker.MarkersDeltaChanged -= new MarkersDeltaChangedEvent(MarkersDeltaChangedHandler);
                        m_Marker.Clear();
                    }
                    // The new marker starts at the stored major and minor positions.
                    m_Marker = new Markers(m_ZedGraphControl.GraphPane, value.MarkersType, value.MajorX, value.MajorY,
                        value.MinorX, value.MinorY);
                    m_Marker.MarkersDeltaChanged += new MarkersDeltaChangedEvent(MarkersDeltaChangedHandler);
                    m_Marker.UpdateDeltaChanged();
                    LABEL_MarkerData.Visibility = System.Windows.Visibility.Visible;
                    LABEL_XYDelta.Visibility = System.Windows.Visibility.Hidden;
                    m_ZedGraphContextMenuHandler.MarkersType = value.MarkersType;
                    m_ZedGraphControl.Invalidate();
                }
            }
        }

        public RidersData GraphRidersData
        {
            get
            {
                // The type comes from m_GraphRidersType, so a requested type is reported even when
                // no riders exist. Positions are included only when riders exist.
                RidersData data = new RidersData();
                data.RiderType = m_GraphRidersType;
                if (m_Riders != null)
                {
                    data.RidersXPosition = m_Riders.RidersPositions;
                }
                return data;
            }
            set
            {
                // Before load, the value is only stored. The build methods apply it by assigning
                // it back to this property once m_IsLoaded is true. After load, SetRiders rebuilds
                // the riders, and if that works, the positions and the menu type are applied.
                if (!m_IsLoaded)
                {
                    m_RiderToSetAfterLoad = value;
                }
                else
                {
                    SetRiders(value.RiderType);
                    if (m_Riders != null)
                    {
                        m_Riders.RidersPositions = value.RidersXPosition;
                        m_ZedGraphContextMenuHandler.RidersType = value.RiderType;
                        m_ZedGraphControl.Invalidate();
                    }
                    m_RiderToSetAfterLoad = null;
                }
            }
        }

        /// <summary>
        /// 传递新线条时调用，检查是否应该进行X轴连接
        /// </summary>
        private void InitConnectedX()
        {
            // Listeners get the new state as the text "True" or "False", followed by the current
            // range on ZoomEventForConnectedX. Both are raised only when SetConnectedXEvent has a
            // subscriber.
            if (SetConnectedXEvent != null)
            {
                SetConnectedXEvent(m_ZedGraphControl.GraphPane.Title.Text,
                    m_ZedGraphControl.GraphPane.XAxis.Title.Text,
                    new FenreRelSimpleEventArgs(m_ZedGraphControl.IsConnectedX.ToString()));
                var rect= new System.Drawing.RectangleF(
                    (float)m_ZedGraphControl.GraphPane.XAxis.Scale.Min,
                    (float)m_ZedGraphControl.GraphPane.YAxis.Scale.Min,
                    (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min),
                    (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));
                if (ZoomEventForConnectedX != null)
                {
                    ZoomEventForConnectedX(m_ZedGraphControl.GraphPane.Title.Text,
                        m_ZedGraphControl.GraphPane.XAxis.Title.Text, rect);
                }
            }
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
            get
            {
                return m_ZedGraphControl.GraphPane.Title.Text;
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps it attached only once, however often an axis
        /// is styled. The pane is returned unchanged.
        /// </summary>
        public static GraphPane SetNewYAxisStyle(GraphPane myPane, YAxis yAxis)
        {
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
        /// Tick labels are shown as whole numbers, so 1234.6 prints as 1235.
        /// </summary>
        private static string yAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            return string.Format("{0:F0}", val);
        }

        /// <summary>
        /// The whole setup runs on the UI thread through the dispatcher, so this method can be
        /// called from another thread. Each call appends three more Y2 axes with fixed ranges of
        /// ±1000, ±5000 and ±8000.
        /// </summary>
        public void iniChartAgain()
        {
            Dispatcher.Invoke(new Action(() => 
            {
          
            float fontSize = 10;
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            //设置标题集图例
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;

            //设置坐标轴
            myPane.XAxis.Type = AxisType.Text;
            myPane.XAxis.MinorGrid.IsVisible = true;


            myPane.XAxis.Color = Color.Black;
            // Setting DashOn and DashOff to 1 draws the minor grid as a fine dotted line.
            myPane.XAxis.MinorGrid.DashOff = 1;
            myPane.XAxis.MinorGrid.DashOn = 1;
            myPane.XAxis.MinorGrid.PenWidth = 1;
            // Tell ZedGraph to calculate the axis ranges
            m_ZedGraphControl.AxisChange();
            // Make sure the Graph gets redrawn
            m_ZedGraphControl.Invalidate();
            //关联事件
            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            myPane.Title.IsVisible = false;

            // Y-Axis label Properties
            myPane.YAxis.Title.IsVisible = false;
            myPane.YAxis.Title.Text = "第一条Y轴标题";
            myPane.YAxis.Scale.FontSpec.Size = fontSize;
            #region 由数值调整的Y轴
            // The format #,#.###### groups thousands and shows up to six decimals, so 12345.5
            // reads 12,345.5. Mag 0 stops ZedGraph from scaling labels by a power of ten.
            myPane.YAxis.Scale.Format = "#,#.######";
            myPane.YAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsZeroLine = true;
            // Zero grace makes the axis end exactly at the data range, with no padding.
            myPane.YAxis.Scale.MaxGrace = 0;
            myPane.YAxis.Scale.MinGrace = 0;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Color = Color.Red;


            #endregion
            // X-Axis Label Properties
            myPane.XAxis.Scale.FontSpec.Size = fontSize;
            myPane.XAxis.Title.IsVisible = true;
            myPane.XAxis.Title.FontSpec.Size = fontSize;
            myPane.XAxis.Scale.Format = "#,#.######";
            myPane.XAxis.Scale.Mag = 0;
            myPane.XAxis.MajorGrid.IsZeroLine = true;
            myPane.XAxis.Scale.MaxGrace = 0;
            myPane.XAxis.Scale.MinGrace = 0;

            #region 第一个Y2Axis

            Y2Axis yAxis2 = new Y2Axis();
            yAxis2.IsVisible = true;
            myPane.Y2AxisList.Add(yAxis2);
            yAxis2.Scale.FontSpec.FontColor = Color.Orange;
            yAxis2.Title.FontSpec.FontColor = Color.Orange;
            yAxis2.Color = Color.Orange;
            yAxis2.MajorTic.IsInside = false;
            yAxis2.MinorTic.IsInside = false;
            yAxis2.MajorTic.IsOpposite = false;
            yAxis2.MinorTic.IsOpposite = false;
            //由数值调整的Y轴
            yAxis2.Scale.Align = AlignP.Inside;
            // Each extra Y2 axis gets a fixed range, and SetNewY2AxisStyle makes its labels whole
            // numbers.
            yAxis2.Scale.Min = -1000;
            yAxis2.Scale.Max = 1000;
            SetNewY2AxisStyle(myPane, yAxis2);
            #endregion


            #region 后面的Y2Axis
            Y2Axis yAxis02 = new Y2Axis();
            yAxis02.IsVisible = true;
            myPane.Y2AxisList.Add(yAxis02);
            yAxis02.Scale.FontSpec.FontColor = Color.Blue;
            yAxis02.Title.FontSpec.FontColor = Color.Blue;
            yAxis02.Color = Color.Blue;
            yAxis02.MajorTic.IsInside = false;
            yAxis02.MinorTic.IsInside = false;
            yAxis02.MajorTic.IsOpposite = false;
            yAxis02.MinorTic.IsOpposite = false;
            //由数值调整的Y轴
            yAxis02.Scale.Align = AlignP.Inside;
            yAxis02.Scale.Min = -5000;
            yAxis02.Scale.Max = 5000;
            SetNewY2AxisStyle(myPane, yAxis02);
            #endregion

            #region AIO Y3
            Y2Axis yAxis03 = new Y2Axis();
            yAxis03.IsVisible = true;
            myPane.Y2AxisList.Add(yAxis03);
            yAxis03.Scale.FontSpec.FontColor = Color.Black;
            yAxis03.Title.FontSpec.FontColor = Color.Black;
            yAxis03.Color = Color.Black;
            yAxis03.MajorTic.IsInside = false;
            yAxis03.MinorTic.IsInside = false;
            yAxis03.MajorTic.IsOpposite = false;
            yAxis03.MinorTic.IsOpposite = false;
            //由数值调整的Y轴
            yAxis03.Scale.Align = AlignP.Inside;
            yAxis03.Scale.Min = -8000;
            yAxis03.Scale.Max = 8000;
            SetNewY2AxisStyle(myPane, yAxis03);
            #endregion
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;

                // Loading completes here. Once the flag is set, any rider settings stored before
                // load are applied through GraphRidersData.
                this.Background = Brushes.Transparent;
                m_IsLoaded = true;
                if (m_RiderToSetAfterLoad != null)
                {
                    GraphRidersData = m_RiderToSetAfterLoad;
                }
            }));
        }


        /// <summary>
        /// Default pane setup, run from the Loaded event. Y labels are whole numbers (F0), X labels
        /// show up to six decimals, and both axes have zero grace. It attaches the mouse, menu and
        /// zoom handlers, then marks the control loaded and applies stored rider settings.
        /// </summary>
        public void test()
        {
            float fontSize = 10;
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            //设置标题集图例
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols= false;
            myPane.Legend.FontSpec.Size = fontSize;

            //关联事件
            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            myPane.Title.IsVisible = false;
            #region 底侧Y轴
            // Y-Axis label Properties
            myPane.YAxis.Title.IsVisible =false;
            myPane.YAxis.Title.Text = "第一条Y轴标题";
            myPane.YAxis.Scale.FontSpec.Size = fontSize;
            #region 由数值调整的Y轴
            myPane.YAxis.Scale.Format = "F0";
            myPane.YAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsZeroLine = true;
            myPane.YAxis.Scale.MaxGrace = 0;
            myPane.YAxis.Scale.MinGrace = 0;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Color = Color.Red;
        
           
            #endregion
            #endregion
            #region X轴
            // X-Axis Label Properties
            myPane.XAxis.Scale.FontSpec.Size = fontSize;
            myPane.XAxis.Title.IsVisible = false;
            myPane.XAxis.Title.FontSpec.Size = fontSize;

            #region 由数值调整的X轴
            myPane.XAxis.Scale.Format = "#,#.######";
            myPane.XAxis.Scale.Mag = 0;
            myPane.XAxis.MajorGrid.IsZeroLine = true;
            myPane.XAxis.Scale.MaxGrace = 0;
            myPane.XAxis.Scale.MinGrace = 0;
            #endregion
            #endregion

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


        /// <summary>
        /// Fills the pane with four demo curves of 30 points each at X = 0..29: a constant 2, then
        /// 2x, x and 200x². At X = 3 these give 2, 6, 3 and 1800.
        /// </summary>
        public void test2()
        {
            //// Get a reference to the GraphPane
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();

            for (int i = 0; i < 30; i++)
            {
               
                    double x = i;
                    double y = 2;
                    double y3 = y * x;
                    double y2 = ((2 * x)) / 2;
                 
                    double y4 =  100*y3*y3/2;

                    list2.Add(x, y);
                    list.Add(x, y3);
                    list4.Add(x, y4);
                    list3.Add(x, y2);
            }

            //// Generate a red curve with diamond
            //// symbols, and "Velocity" in the legend
            LineItem myCurve = myPane.AddCurve("Velocity",
                  list, Color.Red, SymbolType.Diamond);
            myCurve.Symbol.Fill = new Fill(Color.White);

            //// Generate a blue curve with circle
            //// symbols, and "Acceleration" in the legend
            myCurve = myPane.AddCurve("Acceleration", list2, Color.Blue, SymbolType.Circle);
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the Y2 axis
            myCurve.IsY2Axis = true;

            //// Generate a green curve with square
            //// symbols, and "Distance" in the legend
            myCurve = myPane.AddCurve("Distance", list3, Color.Green, SymbolType.Square);
            // For the green curve above, YAxisIndex picks an axis within YAxisList, or within
            // Y2AxisList when IsY2Axis is true. Index 1 relies on the extra axes added further
            // down.
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the second Y axis
            myCurve.YAxisIndex = 1;

            // Generate a black curve with triangle
            // symbols, and "Energy" in the legend
            myCurve = myPane.AddCurve("Energy", list4, Color.Black, SymbolType.Triangle);
            myCurve.Symbol.Fill = new Fill(Color.White);

            // Associate this curve with the Y2 axis
            myCurve.IsY2Axis = true;
            // Associate this curve with the second Y2 axis
            myCurve.YAxisIndex = 1;

            // Show the x axis grid
            myPane.XAxis.MajorGrid.IsVisible = true;
            //// 初始时，垂直轴设置为Y进行显示 
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.MajorTic.IsOpposite = false;
            myPane.YAxis.MinorTic.IsOpposite = false;
            myPane.YAxis.MajorGrid.IsZeroLine = false;
            myPane.YAxis.Scale.Align = AlignP.Inside;
            myPane.YAxis.Scale.Max = 100;

            // Show the blue Y2 axis
            myPane.Y2Axis.IsVisible = true;
            myPane.Y2Axis.Scale.FontSpec.FontColor = Color.Blue;
            myPane.Y2Axis.Title.FontSpec.FontColor = Color.Blue;
            myPane.Y2Axis.MajorTic.IsOpposite = false;
            myPane.Y2Axis.MinorTic.IsOpposite = false;
            myPane.Y2Axis.MajorGrid.IsVisible = true;
            myPane.Y2Axis.Scale.Align = AlignP.Inside;
            myPane.Y2Axis.Scale.Min = 1.5;
            myPane.Y2Axis.Scale.Max = 3;

            // Add a green Y axis
            var yAxis2 = new YAxis();
            myPane.YAxisList.Add(yAxis2);
            yAxis2.Scale.FontSpec.FontColor = Color.Green;
            yAxis2.Title.FontSpec.FontColor = Color.Green;
            yAxis2.Color = Color.Green;
            yAxis2.MajorTic.IsInside = false;
            yAxis2.MinorTic.IsInside = false;
            yAxis2.MajorTic.IsOpposite = false;
            yAxis2.MinorTic.IsOpposite = false;
            yAxis2.Scale.Align = AlignP.Inside;

            // Add another Y2 axis
            Y2Axis tempAxis = new Y2Axis();
            myPane.Y2AxisList.Add(tempAxis);
            tempAxis.IsVisible = true;
            tempAxis.MajorTic.IsInside = false;
            tempAxis.MinorTic.IsInside = false;
            tempAxis.MajorTic.IsOpposite = false;
            tempAxis.MinorTic.IsOpposite = false;
            tempAxis.Scale.Align = AlignP.Inside;
            tempAxis.Scale.Min = 100;

            // Fill the axis background with a gradient
            myPane.Chart.Fill = new Fill(Color.White,
                    Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
      
        }

        public void test3()
        {//// Get a reference to the GraphPane
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            //// Set the Titles
            myPane.Title.Text = "Demonstration of Multi Y Graph";

            myPane.XAxis.Title.Text = "Time, s";
            myPane.YAxis.Title.Text = "Velocity, m/s";
            myPane.Y2Axis.Title.Text = "Acceleration, m/s2";

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();
            // chartDataMutiY is split into two halves: the first Count/2 values and the rest. With
            // 7 values the halves hold 3 and 4, and only as many points as the first half holds
            // are paired, so the fourth value of the second half is not drawn.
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

            // X values come from xAxisListMutiY at the same index, so that list must hold at least
            // as many entries as the first half.
            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)
            {
                list.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
                list2.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList2MutiY[i]);
            }

            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            myCurve = myPane.AddCurve("", list2, Color.Orange, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the Y2 axis
            myCurve.IsY2Axis = true;

            //// Generate a green curve with square
            //// symbols, and "Distance" in the legend
            myCurve = myPane.AddCurve("Distance", list3, Color.Green, SymbolType.Square);
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the second Y axis
            myCurve.YAxisIndex = 1;

            // Generate a black curve with triangle
            // symbols, and "Energy" in the legend
            myCurve = myPane.AddCurve("Energy", list4, Color.Black, SymbolType.Triangle);
            myCurve.Symbol.Fill = new Fill(Color.White);

            // Associate this curve with the Y2 axis
            myCurve.IsY2Axis = true;
            // Associate this curve with the second Y2 axis
            myCurve.YAxisIndex = 1;

            // Show the x axis grid
            myPane.XAxis.MajorGrid.IsVisible = true;

            //// 初始时，垂直轴设置为Y进行显示

            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.MajorTic.IsOpposite = false;
            myPane.YAxis.MinorTic.IsOpposite = false;
            myPane.YAxis.MajorGrid.IsZeroLine = false;
            myPane.YAxis.Scale.Align = AlignP.Inside;
            // The Y maximum is set 10% above the largest value in the first half, so 50 becomes
            // 55. The half must not be empty, because Max() throws on an empty sequence.
            myPane.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max()*1.1;

            // Show the orange Y2 axis
            myPane.Y2Axis.IsVisible = true;
            myPane.Y2Axis.Scale.FontSpec.FontColor = Color.Orange;
            myPane.Y2Axis.Title.FontSpec.FontColor = Color.Orange;
            myPane.Y2Axis.MajorTic.IsOpposite = false;
            myPane.Y2Axis.MinorTic.IsOpposite = false;
            myPane.Y2Axis.MajorGrid.IsVisible = true;
            myPane.Y2Axis.Scale.Align = AlignP.Inside;


            myPane.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            // Add a green Y axis
            var yAxis2 = new YAxis();
            myPane.YAxisList.Add(yAxis2);
            yAxis2.Scale.FontSpec.FontColor = Color.Green;
            yAxis2.Title.FontSpec.FontColor = Color.Green;
            yAxis2.Color = Color.Green;
            yAxis2.MajorTic.IsInside = false;
            yAxis2.MinorTic.IsInside = false;
            yAxis2.MajorTic.IsOpposite = false;
            yAxis2.MinorTic.IsOpposite = false;
            yAxis2.Scale.Align = AlignP.Inside;

            // Add another Y2 axis
            Y2Axis tempAxis = new Y2Axis();
            myPane.Y2AxisList.Add(tempAxis);
            tempAxis.IsVisible = true;
            tempAxis.MajorTic.IsInside = false;
            tempAxis.MinorTic.IsInside = false;
            tempAxis.MajorTic.IsOpposite = false;
            tempAxis.MinorTic.IsOpposite = false;
            tempAxis.Scale.Align = AlignP.Inside;
            tempAxis.Scale.Min = 100;

            // Fill the axis background with a gradient
            myPane.Chart.Fill = new Fill(Color.White,
                    Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();

        }
        //数据显示
        public void iniData()
        {
            float fontSize = 10;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;
            myPane.CurveList.Clear();
            // Builds one red curve of 50 points at X = 0..49, with random Y values from 0 up to
            // but not including 1000.
            Random rd = new Random();
            
            #region 底侧Y轴
            // Y-Axis label Properties
            //测试
            PointPairList list = new PointPairList();
            for (int i = 0; i < 50; i++)
            {
                double x = i;
                double y = rd.NextDouble() * 1000;
                list.Add(x, y);
            }

            LineItem myCurve = myPane.AddCurve("曲线1",
                  list, Color.Red, SymbolType.None);


            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            myPane.Title.IsVisible =false;
            myPane.YAxis.Title.IsVisible=false;
            myPane.YAxis.Title.Text = "第一条Y轴标题";
            myPane.YAxis.Scale.FontSpec.Size = fontSize;
            #region 由数值调整的Y轴
            myPane.YAxis.Scale.Format = "F0";
            myPane.YAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsZeroLine = true;
            myPane.YAxis.Scale.MaxGrace = 0;
            myPane.YAxis.Scale.MinGrace = 0;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Color = Color.Red;


            #endregion
            // X-Axis Label Properties
            myPane.XAxis.Scale.FontSpec.Size = fontSize;
            myPane.XAxis.Title.IsVisible =false;
            myPane.XAxis.Title.FontSpec.Size = fontSize;

            #region 由数值调整的X轴
            myPane.XAxis.Scale.Format = "#,#.######";
            myPane.XAxis.Scale.Mag = 0;
            myPane.XAxis.MajorGrid.IsZeroLine = true;
            myPane.XAxis.Scale.MaxGrace = 0;
            myPane.XAxis.Scale.MinGrace = 0;
            #endregion
            #endregion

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

        public void curveOne()
        {
            float fontSize = 10;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;
            // The pane's curves are removed first, so each call shows only the curves built here.
            myPane.CurveList.Clear();

            #region 底侧Y轴
            // Y-Axis label Properties
            PointPairList list = new PointPairList();
            // Points pair xAxisDataNew2 with yAxisDataNew2 by index. The count comes from the X
            // list, so the Y list must be at least as long.
            for (int i = 0; i < Parameter.xAxisDataNew2.Count; i++)
            {
                double x = Parameter.xAxisDataNew2[i];
                double y = Parameter.yAxisDataNew2[i];
                list.Add(x, y);
            }

            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);



            // Detaching first keeps each handler attached only once, however often the chart is
            // rebuilt.
            UnhookChartEvents();
            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            myPane.Title.IsVisible=false;
            myPane.YAxis.Title.IsVisible = false;
            myPane.YAxis.Title.Text = "第一条Y轴标题";
            myPane.YAxis.Scale.FontSpec.Size = fontSize;
            #region 由数值调整的Y轴
            myPane.YAxis.Scale.Format = "F0";
            myPane.YAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsZeroLine = true;
            myPane.YAxis.Scale.MaxGrace = 0;
            myPane.YAxis.Scale.MinGrace = 0;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Color = Color.Red;


            #endregion
            // X-Axis Label Properties
            myPane.XAxis.Scale.FontSpec.Size = fontSize;
            myPane.XAxis.Title.IsVisible = false;
            myPane.XAxis.Title.FontSpec.Size = fontSize;

            #region 由数值调整的X轴
            myPane.XAxis.Scale.Format = "#,#.######";
            myPane.XAxis.Scale.Mag = 0;
            myPane.XAxis.MajorGrid.IsZeroLine = true;
            myPane.XAxis.Scale.MaxGrace = 0;
            myPane.XAxis.Scale.MinGrace = 0;
            #endregion
            #endregion

            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;
            // Building the chart also counts as loading, so rider settings stored earlier are
            // applied at this point.
            m_IsLoaded = true;
            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }
            m_ZedGraphControl.IsShowCursorValues = true;
        }

        public void curveTwo()
        {
            float fontSize = 10;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;
            myPane.CurveList.Clear();

            #region 底侧Y轴
            // Y-Axis label Properties
            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            // Builds two curves, red from the New2 lists and orange from the New3 lists. Each pair
            // of lists is matched by index, with the X list setting the count.
            for (int i = 0; i < Parameter.xAxisDataNew2.Count; i++)
            {
                double x = Parameter.xAxisDataNew2[i];
                double y = Parameter.yAxisDataNew2[i];
                list.Add(x, y);
            }
            for (int i = 0; i < Parameter.xAxisDataNew3.Count; i++)
            {
                double x = Parameter.xAxisDataNew3[i];
                double y = Parameter.yAxisDataNew3[i];
                list2.Add(x, y);
            }
            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);

            LineItem myCurve1 = myPane.AddCurve("",
                  list2, Color.Orange, SymbolType.None);


            UnhookChartEvents();
            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            myPane.Title.IsVisible=false;
            myPane.YAxis.Title.IsVisible = false;
            myPane.YAxis.Title.Text = "第一条Y轴标题";
            myPane.YAxis.Scale.FontSpec.Size = fontSize;
            #region 由数值调整的Y轴
            myPane.YAxis.Scale.Format = "F0";
            myPane.YAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsZeroLine = true;
            myPane.YAxis.Scale.MaxGrace = 0;
            myPane.YAxis.Scale.MinGrace = 0;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Color = Color.Red;


            #endregion
            // X-Axis Label Properties
            myPane.XAxis.Scale.FontSpec.Size = fontSize;
            myPane.XAxis.Title.IsVisible=false;
            myPane.XAxis.Title.FontSpec.Size = fontSize;

            #region 由数值调整的X轴
            myPane.XAxis.Scale.Format = "#,#.######";
            myPane.XAxis.Scale.Mag = 0;
            myPane.XAxis.MajorGrid.IsZeroLine = true;
            myPane.XAxis.Scale.MaxGrace = 0;
            myPane.XAxis.Scale.MinGrace = 0;
            #endregion
            #endregion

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
            float fontSize = 10;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;
            myPane.CurveList.Clear();

            #region 底侧Y轴
            // Y-Axis label Properties
            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            // Builds three curves from the New2, New3 and New4 lists in red, orange and blue. All
            // three use the primary Y axis.
            for (int i = 0; i < Parameter.xAxisDataNew2.Count; i++)
            {
                double x = Parameter.xAxisDataNew2[i];
                double y = Parameter.yAxisDataNew2[i];
                list.Add(x, y);
            }
            for (int i = 0; i < Parameter.xAxisDataNew3.Count; i++)
            {
                double x = Parameter.xAxisDataNew3[i];
                double y = Parameter.yAxisDataNew3[i];
                list2.Add(x, y);
            }
            for (int i = 0; i < Parameter.xAxisDataNew4.Count; i++)
            {
                double x = Parameter.xAxisDataNew4[i];
                double y = Parameter.yAxisDataNew4[i];
                list3.Add(x, y);
            }
            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);

            LineItem myCurve1 = myPane.AddCurve("",
                  list2, Color.Orange, SymbolType.None);

            LineItem myCurve2 = myPane.AddCurve("",
                  list3, Color.Blue, SymbolType.None);



            UnhookChartEvents();
            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            myPane.Title.IsVisible=false;
            myPane.YAxis.Title.IsVisible = false;
            myPane.YAxis.Title.Text = "第一条Y轴标题";
            myPane.YAxis.Scale.FontSpec.Size = fontSize;
            #region 由数值调整的Y轴
            myPane.YAxis.Scale.Format = "F0";
            myPane.YAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsZeroLine = true;
            myPane.YAxis.Scale.MaxGrace = 0;
            myPane.YAxis.Scale.MinGrace = 0;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Color = Color.Red;


            #endregion
            // X-Axis Label Properties
            myPane.XAxis.Scale.FontSpec.Size = fontSize;
            myPane.XAxis.Title.IsVisible=false;
            myPane.XAxis.Title.FontSpec.Size = fontSize;

            #region 由数值调整的X轴
            myPane.XAxis.Scale.Format = "#,#.######";
            myPane.XAxis.Scale.Mag = 0;
            myPane.XAxis.MajorGrid.IsZeroLine = true;
            myPane.XAxis.Scale.MaxGrace = 0;
            myPane.XAxis.Scale.MinGrace = 0;
            #endregion
            #endregion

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
            float fontSize = 10;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;
            myPane.CurveList.Clear();

            #region 底侧Y轴
            // Y-Axis label Properties
            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();
            // A fourth, black curve comes from the New5 lists. All four share the primary Y axis,
            // so their values combine into one automatic scale.
            for (int i = 0; i < Parameter.xAxisDataNew2.Count; i++)
            {
                double x = Parameter.xAxisDataNew2[i];
                double y = Parameter.yAxisDataNew2[i];
                list.Add(x, y);
            }
            for (int i = 0; i < Parameter.xAxisDataNew3.Count; i++)
            {
                double x = Parameter.xAxisDataNew3[i];
                double y = Parameter.yAxisDataNew3[i];
                list2.Add(x, y);
            }
            for (int i = 0; i < Parameter.xAxisDataNew4.Count; i++)
            {
                double x = Parameter.xAxisDataNew4[i];
                double y = Parameter.yAxisDataNew4[i];
                list3.Add(x, y);
            }
            for (int i = 0; i < Parameter.xAxisDataNew5.Count; i++)
            {
                double x = Parameter.xAxisDataNew5[i];
                double y = Parameter.yAxisDataNew5[i];
                list4.Add(x, y);
            }
            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);

            LineItem myCurve1 = myPane.AddCurve("",
                  list2, Color.Orange, SymbolType.None);

            LineItem myCurve2 = myPane.AddCurve("",
                  list3, Color.Blue, SymbolType.None);

            LineItem myCurve3 = myPane.AddCurve("",
                  list4, Color.Black, SymbolType.None);

            UnhookChartEvents();
            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            myPane.Title.IsVisible=false;
            myPane.YAxis.Title.IsVisible = false;
            myPane.YAxis.Title.Text = "第一条Y轴标题";
            myPane.YAxis.Scale.FontSpec.Size = fontSize;
            #region 由数值调整的Y轴
            myPane.YAxis.Scale.Format = "F0";
            myPane.YAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsZeroLine = true;
            myPane.YAxis.Scale.MaxGrace = 0;
            myPane.YAxis.Scale.MinGrace = 0;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Color = Color.Red;


            #endregion
            // X-Axis Label Properties
            myPane.XAxis.Scale.FontSpec.Size = fontSize;
            myPane.XAxis.Title.IsVisible=false;
            myPane.XAxis.Title.FontSpec.Size = fontSize;

            #region 由数值调整的X轴
            myPane.XAxis.Scale.Format = "#,#.######";
            myPane.XAxis.Scale.Mag = 0;
            myPane.XAxis.MajorGrid.IsZeroLine = true;
            myPane.XAxis.Scale.MaxGrace = 0;
            myPane.XAxis.Scale.MinGrace = 0;
            #endregion
            #endregion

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
            // Unlike the curve methods, this one does not clear the pane, so its curve is added
            // next to any curves already there.
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
           
            Parameter.yAxisList1MutiY.Clear();
            
            for (int i = 0; i < Parameter.chartDataMutiY.Count; i++)
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[i]);
            }
            

            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)
            {
                list.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
            }

            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);


            myPane.XAxis.MajorGrid.IsVisible = true;

      
            // The Y maximum is 1.1 times the largest value. Only the maximum is set, so the
            // minimum is left as it was.
            myPane.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;


            myPane.Chart.Fill = new Fill(Color.White,
                    Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
        
        }

        public void MutiYAxis2()
        {
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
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
            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)
            {
                list.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
                list2.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList2MutiY[i]);
            }

            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            myCurve = myPane.AddCurve("", list2, Color.Orange, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the Y2 axis
            myCurve.IsY2Axis = true;
            // The orange curve is tied to the first Y2 axis, whose maximum is set below from the
            // second half.
            myCurve.YAxisIndex = 0;


            myPane.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            myPane.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            myPane.Chart.Fill = new Fill(Color.White,
                    Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
        }

        public void MutiYAxis3()
        {
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
          
            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            Parameter.yAxisList3MutiY.Clear();
            // Splits chartDataMutiY into thirds using integer division, and the last third takes
            // the remainder. With 10 values the slices hold 3, 3 and 4. Only the first slice's
            // count of points is drawn, so the last value is not shown.
            for (int i = 0; i < Parameter.chartDataMutiY.Count / 3; i++)
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[i]);
            }

            for (int i = (Parameter.chartDataMutiY.Count / 3); i < ((Parameter.chartDataMutiY.Count / 3)*2); i++)
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[i]);

            }

            for (int i = ((Parameter.chartDataMutiY.Count / 3)*2); i < Parameter.chartDataMutiY.Count; i++)
            {
                Parameter.yAxisList3MutiY.Add(Parameter.chartDataMutiY[i]);

            }




            // Each slice is paired with xAxisListMutiY by index. The integer split makes the
            // second and third slices at least as long as the first, so the shared index stays in
            // range for them.
            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)
            {
                list.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
                list2.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList2MutiY[i]);
                list3.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList3MutiY[i]);
             
               
            }

            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            myCurve = myPane.AddCurve("", list2, Color.Orange, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the Y2 axis
            myCurve.IsY2Axis = true;
            myCurve.YAxisIndex = 0;


            myCurve = myPane.AddCurve("", list3, Color.Blue, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the second Y2 axis
            myCurve.IsY2Axis = true;
            myCurve.YAxisIndex = 1;



            myPane.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            myPane.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            // The blue curve uses the pane's second Y2 axis, which is added only when missing.
            while (myPane.Y2AxisList.Count < 2)
                myPane.Y2AxisList.Add(new Y2Axis());
            var yAxis2 = myPane.Y2AxisList[1];
            yAxis2.Scale.Max = Parameter.yAxisList3MutiY.Max() * 1.1;

            myPane.Chart.Fill = new Fill(Color.White,
                    Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
        }

        public void MutiYAxis4()
        {
            GraphPane myPane = m_ZedGraphControl.GraphPane;

            PointPairList list = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();
            Parameter.yAxisList1MutiY.Clear();
            Parameter.yAxisList2MutiY.Clear();
            Parameter.yAxisList3MutiY.Clear();
            Parameter.yAxisList4MutiY.Clear();
            // Quarter split: with 10 values Count/4 is 2, which gives slices [0,2), [2,4), [4,6)
            // and [6,10). The last slice gets the remaining 4 values, of which only the first 2
            // are drawn.
            for (int i = 0; i < Parameter.chartDataMutiY.Count / 4; i++)
            {
                Parameter.yAxisList1MutiY.Add(Parameter.chartDataMutiY[i]);
            }

            for (int i = (Parameter.chartDataMutiY.Count / 4); i < ((Parameter.chartDataMutiY.Count / 4) * 2); i++)
            {
                Parameter.yAxisList2MutiY.Add(Parameter.chartDataMutiY[i]);
            }

            for (int i = ((Parameter.chartDataMutiY.Count / 4) * 2); i < ((Parameter.chartDataMutiY.Count / 4) * 3); i++)
            {
                Parameter.yAxisList3MutiY.Add(Parameter.chartDataMutiY[i]);

            }

            for (int i = ((Parameter.chartDataMutiY.Count / 4) * 3); i < Parameter.chartDataMutiY.Count; i++)
            {
                Parameter.yAxisList4MutiY.Add(Parameter.chartDataMutiY[i]);

            }


            for (int i = 0; i < Parameter.yAxisList1MutiY.Count; i++)
            {
                list.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList1MutiY[i]);
                list2.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList2MutiY[i]);
                list3.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList3MutiY[i]);
                list4.Add(Parameter.xAxisListMutiY[i], Parameter.yAxisList4MutiY[i]);

            }

            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Red, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
         
            myCurve = myPane.AddCurve("", list2, Color.Orange, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the Y2 axis
            myCurve.IsY2Axis = true;
            // Y2 indices 0, 1 and 2 put the orange, blue and black curves on separate Y2 axes.
            // Each axis is scaled to 10% above its own curve's maximum.
            myCurve.YAxisIndex = 0;


            myCurve = myPane.AddCurve("", list3, Color.Blue, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);
            //// Associate this curve with the second Y2 axis
            myCurve.IsY2Axis = true;
            myCurve.YAxisIndex = 1;

            myCurve = myPane.AddCurve("", list4, Color.Black, SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);

            // Associate this curve with the Y2 axis
            myCurve.IsY2Axis = true;
            // Associate this curve with the third Y2 axis
            myCurve.YAxisIndex = 2;



            myPane.YAxis.Scale.Max = Parameter.yAxisList1MutiY.Max() * 1.1;

            myPane.Y2Axis.Scale.Max = Parameter.yAxisList2MutiY.Max() * 1.1;

            // The blue and black curves use the pane's second and third Y2 axes, which are added
            // only when missing.
            while (myPane.Y2AxisList.Count < 3)
                myPane.Y2AxisList.Add(new Y2Axis());
            var yAxis2 = myPane.Y2AxisList[1];
            yAxis2.Scale.Max = Parameter.yAxisList3MutiY.Max() * 1.1;
            var yAxis3= myPane.Y2AxisList[2];
            yAxis3.Scale.Max = Parameter.yAxisList4MutiY.Max() * 1.1;
            // Fill the axis background with a gradient
            myPane.Chart.Fill = new Fill(Color.White,
                    Color.LightGoldenrodYellow, 45.0f);

            m_ZedGraphControl.AxisChange();
        }
        #endregion

        #region 界面功能
        //刷新界面
        public void reFresh()
        {
            // Recomputes the axis ranges and then paints at once. Refresh draws synchronously,
            // while Invalidate only schedules a repaint.
            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
        }
        //清空
        public void clearChart()
        {
            // Removes the curves and graph objects but leaves the axes and their settings as they
            // are.
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.CurveList.Clear();
            myPane.GraphObjList.Clear();
        }
        #endregion

        /// <summary>
        /// Timer callback that resets the shared reload flag and the Y axis count and clears the
        /// pane's graph objects. Setting lockNum back to 0 lets the next WaitCommand_9002 clear the
        /// chart again.
        /// </summary>
        private void WaitCommand_9000(object sender, System.Timers.ElapsedEventArgs e)
        {
            Parameter.osciReload =false;
            Parameter.YAxisNum = 0;
            lockNum = 0;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            
            myPane.GraphObjList.Clear();

        
        }
        private void WaitCommand_9001(object sender, System.Timers.ElapsedEventArgs e)
        {
            MutiYAxis3();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the chart work is sent to
        /// the UI thread. pNameNum 1 to 4 chooses how many curves are drawn. Any other value leaves
        /// the pane cleared, or as it was if it had not been cleared.
        /// </summary>
        private void WaitCommand_9002(object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
            // The chart is cleared only while lockNum is 0, which is the first run after a reset.
            if (lockNum == 0)
            {
                    clearChart();
                lockNum = lockNum + 1;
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
                // A one-shot 3000 ms timer then calls WaitCommand_9003, which reopens the lockNum
                // gate and sets Parameter.trigerTest to false.
                System.Timers.Timer t = new System.Timers.Timer();
                t.Interval = 3000;//设置计时器事件间隔执行时间 1s=1000；3000：3s
                t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9003);//到达时间的时候执行事件；
                t.AutoReset = false;//设置是执行一次（false）还是一直执行（true）；
                t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
                t.Start();
            }));
        }

        private void WaitCommand_9003( object sender, System.Timers.ElapsedEventArgs e)
        {
            Parameter.trigerTest = false;
            lockNum = 0;
        }

        /// <summary>
        /// Rebuilds the chart on the UI thread. After a one-shot 5 s timer, WaitCommand_10001 sets
        /// Parameter.MutiOsciOrder[1] to false.
        /// </summary>
        private void WaitCommand_10000(object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ChartCreate();
                System.Timers.Timer t = new System.Timers.Timer();
                t.Interval = 5000;//设置计时器事件间隔执行时间 1s=1000；5000：5s
                t.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_10001);//到达时间的时候执行事件；
                t.AutoReset = false;//设置是执行一次（false）还是一直执行（true）；
                t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；
                t.Start();
            }));
        }

        private void WaitCommand_10002(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        private void WaitCommand_10001(object sender, System.Timers.ElapsedEventArgs e)
        {
            Parameter.MutiOsciOrder[1] = false;
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so this can run before the first
        /// attach. The build methods call it before attaching again, so repeated rebuilds do not
        /// stack handlers.
        /// </summary>
        private void UnhookChartEvents()
        {
            m_ZedGraphControl.MouseMoveEvent -= zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent -= zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent -= zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder -= MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel -= zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent -= ZoomEventHandler;
        }

        /// <summary>
        /// Rebuilds the pane with one blue curve from the recorder lists. Both the constructor's
        /// polling thread and WaitCommand_10000 call it.
        /// </summary>
        public void ChartCreate( )
        {
            float fontSize = 10;
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.Legend.Position = LegendPos.BottomFlushLeft;
            myPane.Legend.IsShowLegendSymbols = false;
            myPane.Legend.FontSpec.Size = fontSize;
            myPane.CurveList.Clear();

            #region 底侧Y轴
            // Y-Axis label Properties
            PointPairList list = new PointPairList();
            try
            {
                // The point count comes from Parameter.m_Recording4, while X and Y are read by the
                // same index from xAxisDataOrignal and m_yAxisDataList3. Any exception, such as an
                // index past the end of a shorter list, ends the loop, and the points read so far
                // are still drawn.
                for (int i = 0; i < Parameter.m_Recording4.Count; i++)
                {
                    double x = Parameter.xAxisDataOrignal[i];
                    double y = Parameter.m_yAxisDataList3[i];
                    list.Add(x, y);
                }
            }
            catch(Exception)
            {

            }

            LineItem myCurve = myPane.AddCurve("",
                  list, Color.Blue, SymbolType.None);

            // Handlers are attached again after UnhookChartEvents, so each stays attached only
            // once even though this method runs every second while the polling flag is set.
            UnhookChartEvents();
            m_ZedGraphControl.MouseMoveEvent += zedGraphControl1_MouseMoveEvent;
            m_ZedGraphControl.MouseDownEvent += zedGraphControl1_MouseDownEvent;
            m_ZedGraphControl.MouseUpEvent += zedGraphControl1_MouseUpEvent;
            m_ZedGraphControl.ContextMenuBuilder += MyContextMenuBuilder;
            m_ZedGraphControl.MouseWheel += zedGraphControl1_MouseWheel;
            m_ZedGraphControl.ZoomEvent += ZoomEventHandler;

            myPane.Title.IsVisible = false;
            myPane.YAxis.Title.IsVisible = false;
            myPane.YAxis.Title.Text = "第一条Y轴标题";
            myPane.YAxis.Scale.FontSpec.Size = fontSize;
            #region 由数值调整的Y轴
            myPane.YAxis.Scale.Format = "F0";
            myPane.YAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsZeroLine = true;
            myPane.YAxis.Scale.MaxGrace = 0;
            myPane.YAxis.Scale.MinGrace = 0;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
            myPane.YAxis.Color = Color.Red;


            #endregion
            // X-Axis Label Properties
            myPane.XAxis.Scale.FontSpec.Size = fontSize;
            myPane.XAxis.Title.IsVisible = false;
            myPane.XAxis.Title.FontSpec.Size = fontSize;

            #region 由数值调整的X轴
            myPane.XAxis.Scale.Format = "#,#.######";
            myPane.XAxis.Scale.Mag = 0;
            myPane.XAxis.MajorGrid.IsZeroLine = true;
            myPane.XAxis.Scale.MaxGrace = 0;
            myPane.XAxis.Scale.MinGrace = 0;
            #endregion
            #endregion

            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
            m_ZedGraphControl.Refresh();
            m_ZedGraphControl.IsShowCursorValues = false;
            m_ZedGraphControl.GraphPane.IsFontsScaled = false;
            this.Background = Brushes.Transparent;
            // As in the other build methods, finishing the setup marks the control loaded and
            // applies rider settings stored before.
            m_IsLoaded = true;
            if (m_RiderToSetAfterLoad != null)
            {
                GraphRidersData = m_RiderToSetAfterLoad;
            }
            m_ZedGraphControl.IsShowCursorValues = true;
        }
    }
}
