/*
 * Hosts a ZedGraph WinForms chart inside a WPF user control and drives it as a plotting surface.
 * Callers add and clear curves, style the axes and grid, choose a zoom mode, place markers and
 * riders, and read the zoom rectangle and the marker and rider data back. Mouse button and move
 * events from the chart go to the markers first, then to the riders, and are then either forwarded
 * to listeners as connected-X events or recorded in local lists; the public ...Simulation methods
 * replay another chart's actions, and two flags stop real and replayed events from feeding into
 * each other. Context-menu commands arrive as events from a menu handler object, and the setup
 * routines reattach the chart handlers, style the pane, mark the control loaded and apply rider
 * data stored before load. A background thread polls a shared static flag once a second and, while
 * it is set, schedules a redraw of one to four curves from shared static lists; a later timer
 * clears the flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Drawing;
using ZedGraph;
using PriveVel;
using System.Linq;
using LanleRia;
using System;
using System.Threading;
using System.Timers;


namespace OscilloscopeLibrary
{
	#region Mouse Event Handlers

	/// <summary>
	/// Identifies the source chart by its pane title and X axis title, and passes the WinForms
	/// mouse arguments through unchanged in pixel coordinates.
	/// </summary>
	public delegate void ZedGraphWrapperMouseEventHandler(string chartTitle, string xAxisTitle, System.Windows.Forms.MouseEventArgs e);
	#endregion
	#region Zoom Event Handler

	/// <summary>
	/// The rectangle is in scale units, built as (X min, Y min, X span, Y span), the same layout
	/// that GetZoom returns and SetZoom accepts.
	/// </summary>
	public delegate void ZedGraphWrapperZoomEventHandler(string chartTitle, string xAxisTitle, RectangleF rect);

	#endregion
	#region Simple Event Handler

	/// <summary>
	/// The message in the arguments is text; for SetConnectedXEvent it is the connected flag as
	/// "True" or "False".
	/// </summary>
	public delegate void ZedGraphWrapperSimpleEventHandler(string chartTitle, string xAxisTitle, FenreRelSimpleEventArgs e);

	#endregion

	/// <summary>
	/// Interaction logic for ZedGraphWrapper.xaml
	/// </summary>
	public partial class ZedGraphWrapper : UserControl
	{
		/// <summary>
		/// Sets up one chart: the static instance is pointed at this control, the WinForms chart is
		/// created and placed in the host, every context-menu command is wired to a private
		/// handler, and a polling thread is started. The chart's own mouse, menu, wheel and zoom
		/// handlers are not attached here; a setup routine such as test() attaches them later.
		/// </summary>
		public ZedGraphWrapper()
		{
			InitializeComponent();
			// Each new control overwrites the static field, so with several controls it refers to
			// the last one constructed.
			instance = this;
			m_IsLoaded = false;
			m_RiderToSetAfterLoad = null;
			// The ZedGraphControlEx becomes the child of windowsFormsHost1, which puts the
			// WinForms chart inside the WPF layout; every method below works on this one instance
			// and its single GraphPane.
			m_ZedGraphControl = new ZedGraphControlEx();
			windowsFormsHost1.Child = m_ZedGraphControl;
			m_ZedGraphContextMenuHandler = new ZedGraphContextMenuHandler();
			// The menu handler lives as long as this control, so these subscriptions are made once
			// here and never removed.
			m_ZedGraphContextMenuHandler.ZommModeChangedEvent += new SimpleEvent(ZommModeChangedEventHandler);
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
			// Both recording lists start out null and are created the first time a handler records
			// an event.
			m_MouseEventsList = null;
			m_MouseEventsTypeList = null;
			// No replay and no real mouse event is in progress at construction, so the simulation
			// methods are not blocked at first.
			m_IsSimulatingMouseEvent = false;
			m_IsRealMouseEvent = false;
			
			//定时启动，判断是否是触发了测试了
			Thread thread = new Thread(() =>
			{
				// The loop never exits; it runs for the life of the process as a background thread
				// and wakes once a second to check the shared test flag.
				while (true)
				{
					Thread.Sleep(1000);

					// While the flag stays set, every pass starts another one-shot timer. For
					// example, if the flag is set at t=0, timers fire WaitCommand_9002 at about
					// t=2, t=3 and so on, until WaitCommand_9003 clears the flag 3 s after the
					// first draw.
					if (LanleRia.Parameter.trigerTest == true)
					{
						// System.Timers.Timer raises Elapsed on a thread-pool thread, so
						// WaitCommand_9002 has to marshal its work onto the WPF dispatcher.
						System.Timers.Timer waitCommand_9002 = new System.Timers.Timer();
						waitCommand_9002.Interval = 1000;

						waitCommand_9002.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9002);
						// With AutoReset false the timer fires once, 1000 ms after Start, and then
						// stays stopped.
						waitCommand_9002.AutoReset = false;
						waitCommand_9002.Enabled = true;
						waitCommand_9002.Start();
					}
				}
			});
			// A background thread does not keep the process alive, so the endless loop ends when
			// the application's foreground threads finish.
			thread.IsBackground = true;
			thread.Start();
			
		}

		#region Event Handling

		/// <summary>
		/// These three mouse events are raised only in connected-X mode: down and up also need
		/// horizontal zoom enabled and measuring off, while move needs only connected-X.
		/// </summary>
		public event ZedGraphWrapperMouseEventHandler ZedGraphMouseMoveEvent;
		public event ZedGraphWrapperMouseEventHandler ZedGraphMouseDownEvent;
		public event ZedGraphWrapperMouseEventHandler ZedGraphMouseUpEvent;

		/// <summary>
		/// ZoomEvent is raised after every zoom of this chart, whatever the mode.
		/// </summary>
		public event ZedGraphWrapperZoomEventHandler ZoomEvent;
		/// <summary>
		/// Raised after a zoom in connected-X mode, and from InitConnectedX when a
		/// SetConnectedXEvent listener exists, so that other charts can copy this X range.
		/// </summary>
		public event ZedGraphWrapperZoomEventHandler ZoomEventForConnectedX;

		/// <summary>
		/// Raised by InitConnectedX whenever the connected flag is set through SetConncetedX or
		/// toggled from the menu.
		/// </summary>
		public event ZedGraphWrapperSimpleEventHandler SetConnectedXEvent;

		public event SimpleEvent PropertiesEvent;
		public event SimpleEvent ZoomModeChangedEvent;
		/// <summary>
		/// Raised with null arguments when markers are set or removed, and with the delta arguments
		/// whenever the markers report a change.
		/// </summary>
		public event MarkersDeltaChangedEvent MarkersSetEvent;
		/// <summary>
		/// Raised when the riders are set from the menu, and when a mouse move is handled by the
		/// riders.
		/// </summary>
		public event SimpleEvent RidersSetEvent;

		#endregion

		#region Private Fields
		private ZedGraphControlEx m_ZedGraphControl;
		/// <summary>
		/// The two lists run in parallel: entry i of the arguments list goes with entry i of the
		/// type list, which holds "Wheel", "Up" or "Down".
		/// </summary>
		private List<System.Windows.Forms.MouseEventArgs> m_MouseEventsList;
		private List<string> m_MouseEventsTypeList;
		/// <summary>
		/// Null whenever no double-line markers are active; every handler checks it before
		/// forwarding mouse or zoom input.
		/// </summary>
		private Markers m_Marker;
		/// <summary>
		/// Null when no riders are active, or when creating them threw
		/// Riders_XForAllCurvesNotFound_Exception.
		/// </summary>
		private Riders m_Riders;
		/// <summary>
		/// False until a setup routine has run; until then the GraphRidersData setter only stores
		/// its value.
		/// </summary>
		private bool m_IsLoaded;
		/// <summary>
		/// Rider data set before load, applied by the setup routine that sets m_IsLoaded and then
		/// cleared by the setter.
		/// </summary>
		private RidersData m_RiderToSetAfterLoad;
		/// <summary>
		/// The Y pixel from the last replayed middle-button press, reused for every replayed
		/// middle-button move.
		/// </summary>
		private int m_YForConnectedPane;
		/// <summary>
		/// True while a ...Simulation method is pushing an event into the chart; the real handlers
		/// then return at once, so a replay is not recorded or forwarded again.
		/// </summary>
		private bool m_IsSimulatingMouseEvent;
		/// <summary>
		/// True while a real mouse handler runs; the simulation methods return at once while it is
		/// set, so an event that this chart forwarded cannot come back to it as a replay.
		/// </summary>
		private bool m_IsRealMouseEvent;
		public static ZedGraphWrapper instance;
		/// <summary>
		/// Zero means the next WaitCommand_9002 pass clears the chart before drawing; it goes to 1
		/// after that clear and back to 0 in WaitCommand_9003 and WaitCommand_9000.
		/// </summary>
		public int lockNum = 0;

		#endregion

		#region Event Handlers

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
            // The Loaded event runs the chart setup. Loaded can fire again when the control is put
            // back into the visual tree, and each time the handlers are replaced, not doubled.
            test();
		}

		#endregion

		#region Public Properties

		//输出需要绘制曲线的预参照定义————绘出曲线
		public void AddLine(List<double> xPointsList, List<double> pointsList, Color lineColor, string lineName,
			DashStyle lineStyle = DashStyle.Solid, bool isX2Axis = false, List<double> x2PointsList = null)
		{
			// Y values always come from pointsList. When x2PointsList is given, its values replace
			// the X values entirely, so it must line up point for point with pointsList.
			PointPairList pointList = null;
			if (x2PointsList == null) // Use same values as for standard X axis
			{
				pointList = new PointPairList(xPointsList.ToArray(), pointsList.ToArray());
			}
			else
			{
				pointList = new PointPairList(x2PointsList.ToArray(), pointsList.ToArray());
			}
			lineName = "";
			// Create LineItem and configure the line.
			LineItem line = new LineItem(lineName, pointList, lineColor, SymbolType.None);
			// The dash style applies to the line only; SymbolType.None above means no point
			// symbols are drawn.
			line.Line.Style = lineStyle;

			// Add the LineItem to the CurveList.
			m_ZedGraphControl.GraphPane.CurveList.Add(line);

			// Update the markers.
			if (m_Marker != null)
			{
				// Marker readouts depend on the curves, so with markers active they are refreshed
				// once the new curve is in the list.
				m_Marker.UpdateDeltaChanged();
			}

			// DoubleToFit - For first curve only
			if (m_ZedGraphControl.GraphPane.ZoomStack.Count < 2)
			{
				// With fewer than two entries on the zoom stack the scale is restored to fit the
				// data, so early curves stay fully visible; once the user has zoomed twice, the
				// zoomed view is kept.
				m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane, false);
			}
		}

		public void SetChartTitle(string title)
		{
			// The pane title is sent as the chart identifier with every wrapper event, so changing
			// it changes how listeners see this chart.
			m_ZedGraphControl.GraphPane.Title.Text = title;
		}

		public void SetChartColor(Color chartColor)
		{
			// Set the color of the area around the axes.
			m_ZedGraphControl.GraphPane.Chart.Fill = new Fill(chartColor, chartColor, 0.00f);
		}

		public void SetGridLinesColor(Color linesColor)
		{
			// Only the major grid is recoloured; minor grid lines keep their own colour.
			m_ZedGraphControl.GraphPane.XAxis.MajorGrid.Color = linesColor;
			m_ZedGraphControl.GraphPane.YAxis.MajorGrid.Color = linesColor;
		}

		public void IsHorizontalLinesVisible(bool isVisible)
		{
			// Horizontal grid lines belong to the Y axis major grid.
			m_ZedGraphControl.GraphPane.YAxis.MajorGrid.IsVisible = isVisible;
		}

		public void IsVerticalLinesVisible(bool isVisible)
		{
			// Vertical grid lines belong to the X axis major grid.
			m_ZedGraphControl.GraphPane.XAxis.MajorGrid.IsVisible = isVisible;
		}

		public void IsXAxisLogarithmic(bool isLogarithmic)
		{
			if (isLogarithmic)
			{
				m_ZedGraphControl.GraphPane.XAxis.Type = AxisType.Log;
			}
			else
			{
				m_ZedGraphControl.GraphPane.XAxis.Type = AxisType.Linear;
			}
			// AxisChange recomputes the scale for the new axis type; without it the old tick
			// layout stays until the next recalculation.
			m_ZedGraphControl.AxisChange();
		}

		/// <summary>
		/// Empties the chart. Each curve's point list is cleared before the curve list is emptied,
		/// so any other holder of the same PointPairList also sees it empty; every curve's Points
		/// must be a PointPairList, or the cast throws InvalidCastException.
		/// </summary>
		public void Clear()
		{
			//按键切换时也要清空数据
			foreach (CurveItem item in m_ZedGraphControl.GraphPane.CurveList)
			{
				((PointPairList)item.Points).Clear();
			}
			m_ZedGraphControl.GraphPane.CurveList.Clear();
			// Forces a full garbage collection and waits for finalizers, so this call blocks the
			// calling thread until they have run.
			GC.Collect();
			GC.WaitForPendingFinalizers();

			// Invalidate only schedules a repaint; the empty chart appears on the next paint.
			m_ZedGraphControl.Invalidate();
		}

		public void SetZoomType(string zoomType)
		{
			// Goes through the same handler as the menu, so the zoom flags, the "Zoom ..." label,
			// the menu check state and ZoomModeChangedEvent all follow; strings other than "X",
			// "Y" and "XY" change nothing but still raise the event.
			ZommModeChangedEventHandler(m_ZedGraphControl, new FenreRelSimpleEventArgs(zoomType));
		}

		/// <summary>
		/// Replaces the markers. Existing markers and their crossing-point table are removed first,
		/// and only the two double-line types create new markers; any other value leaves none, with
		/// the XY delta label showing instead of the marker label.
		/// </summary>
		public void SetMarker(GraphMarkersType selectedMarker)
		{
			if (m_Marker != null)
			{
				m_Marker.Clear();
				m_Marker = null;
				m_ZedGraphControl.CurvsPositionForMarkers = null;
				m_ZedGraphControl.Invalidate();
			}

			// Defaults for the no-marker case; the double-line case below swaps them.
			LABEL_MarkerData.Visibility = Visibility.Hidden;
			LABEL_XYDelta.Visibility = Visibility.Visible;
			switch (selectedMarker)
			{
				case GraphMarkersType.Horizontal_Double_Line:
				case GraphMarkersType.Vertical_Double_Line:
					m_Marker = new Markers(m_ZedGraphControl.GraphPane, selectedMarker);
					// The handler is subscribed before UpdateDeltaChanged, so the first readout
					// already reaches the marker label.
					m_Marker.MarkersDeltaChanged += new MarkersDeltaChangedEvent(MarkersDeltaChangedHandler);
					m_Marker.UpdateDeltaChanged();
					LABEL_MarkerData.Visibility = Visibility.Visible;
					LABEL_XYDelta.Visibility = Visibility.Hidden;
					break;
				default:
					break;
			}
			m_ZedGraphControl.Invalidate();

			// The arguments are null here, and listeners read positions from GraphMarkerData
			// instead.
			if (MarkersSetEvent != null)
			{
				// GraphMarkerData is obtained from markers object
				MarkersSetEvent(this, null);
			}
		}

		/// <summary>
		/// The last requested rider type, which GraphRidersData reports back.
		/// </summary>
		private GraphRidersType m_GraphRidersType;
		/// <summary>
		/// Replaces the riders: the old ones are cleared, and only the two X-rider types build new
		/// Riders on the pane; other values leave none.
		/// </summary>
		public void SetRiders(GraphRidersType selectedRiders)
		{
			// Clear
			m_GraphRidersType = selectedRiders;
			if (m_Riders != null)
			{
				m_Riders.Clear();
				m_Riders = null;
			}

			switch (selectedRiders)
			{
				case GraphRidersType.X_Rider_For_All_Curves:
				case GraphRidersType.X_Rider_Per_Curve:
					try
					{
						m_Riders = new Riders(m_ZedGraphControl.GraphPane, m_GraphRidersType);
					}
					catch (Riders_XForAllCurvesNotFound_Exception)
					{
						// If construction throws, the menu is set back to NotActive and a message
						// box is shown, leaving the chart without riders.
						m_ZedGraphContextMenuHandler.RidersType = GraphRidersType.NotActive;
						System.Windows.Forms.MessageBox.Show("说明书中未找到“GraphRidersType.X_Rider_For_All_Curves”曲线", "提示");
						m_Riders = null;
					}
					break;
				default:
					break;
			}
			m_ZedGraphControl.Invalidate();
		}
		
		/// <summary>
		/// Applies a zoom rectangle read as Left = X min, Right = X max, Top = Y min and Bottom = Y
		/// max in scale units. This matches GetZoom: X 0..10 and Y -1..1 give (0, -1, 10, 2), whose
		/// Right is 10 and Bottom is 1, so the same ranges come back. No AxisChange or Invalidate
		/// follows, so the change shows on the next redraw.
		/// </summary>
		public void SetZoom(RectangleF rect)
		{
			// 是否保持当前缩放
			bool keepState = true;
			if (keepState == false)
			{
				return;
			}

			// A rectangle equal to the current ranges leaves the scale as it is, auto flags
			// included.
			if ((rect.Left == m_ZedGraphControl.GraphPane.XAxis.Scale.Min) && (rect.Top == m_ZedGraphControl.GraphPane.YAxis.Scale.Min) && (rect.Right == m_ZedGraphControl.GraphPane.XAxis.Scale.Max) && (rect.Bottom == m_ZedGraphControl.GraphPane.YAxis.Scale.Max))
			{
			}
			else
			{
				// The auto flags are turned off so that a later AxisChange keeps these limits
				// instead of fitting the data again.
				m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
				m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;

				m_ZedGraphControl.GraphPane.XAxis.Scale.Min = rect.Left;
				m_ZedGraphControl.GraphPane.XAxis.Scale.Max = rect.Right;

				m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
				m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;

				m_ZedGraphControl.GraphPane.YAxis.Scale.Min = rect.Top;
				m_ZedGraphControl.GraphPane.YAxis.Scale.Max = rect.Bottom;
			}
		}

		public RectangleF GetZoom()
		{
			// Returns (X min, Y min, X span, Y span). The values are cast to float, so scale
			// limits that need more than about seven significant digits are rounded.
			return new RectangleF((float)m_ZedGraphControl.GraphPane.XAxis.Scale.Min, (float)m_ZedGraphControl.GraphPane.YAxis.Scale.Min, (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min), (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));
		}

		public void SetConncetedX(bool isConnectedX)
		{
			// Unlike SetConntedXEventHandler, this goes through InitConnectedX, which may raise
			// SetConnectedXEvent and ZoomEventForConnectedX as well as updating the "(C)" label.
			m_ZedGraphControl.IsConnectedX = isConnectedX;
			InitConnectedX();
		}

		public void IsPropertiesEnabled(bool isPropertiesEnabled)
		{
			// Forwarded to the menu handler, which decides whether the Properties item is enabled.
			m_ZedGraphContextMenuHandler.IsPropertiesEnabled = isPropertiesEnabled;
		}

		public CurveList GetAllCurves()
		{
			// Returns the pane's live curve list, not a copy, so changes to it change the chart
			// directly.
			return m_ZedGraphControl.GraphPane.CurveList;
		}
		#endregion

		#region Mouse Event Handling
		/// <summary>
		/// The wheel is never forwarded to listeners. It is ignored during a replay and recorded
		/// only when connected-X is off.
		/// </summary>
		protected void zedGraphControl1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_IsSimulatingMouseEvent)
			{
				return;
			}
			// The real-event flag is held for the whole handler, so a simulation call made
			// meanwhile returns without acting.
			m_IsRealMouseEvent = true;

			if (!m_ZedGraphControl.IsConnectedX)
			{
				if (m_MouseEventsList == null)
				{
					m_MouseEventsList = new List<System.Windows.Forms.MouseEventArgs>();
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

		/// <summary>
		/// Handles mouse-up in a fixed order: markers, then riders, then either forwarding in
		/// connected-X mode or recording. Returning true tells the chart the event has been
		/// handled.
		/// </summary>
		private bool zedGraphControl1_MouseUpEvent(ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The drag delta label is cleared on every release, replays included, because the drag
			// has ended.
			LABEL_XYDelta.Content = "";

			if (m_IsSimulatingMouseEvent)
			{
				return true;
			}
			m_IsRealMouseEvent = true;

			if (m_Marker != null)
			{
				// On release with markers active, the marker readout takes the place of the drag
				// delta label.
				LABEL_MarkerData.Visibility = Visibility.Visible;
				LABEL_XYDelta.Visibility = Visibility.Hidden;
				bool isPointHandled = m_Marker.Marker_MouseUpEvent(sender, e);
				if (isPointHandled)
				{
					return true;
				}
			}

			if (m_Riders != null)
			{
				bool isPointHandled = m_Riders.Marker_MouseUpEvent(sender, e);
				if (isPointHandled)
				{
					return true;
				}
			}

			// Forwarded only when connected-X is on, horizontal zoom is enabled and measuring is
			// off; in every other case the event is recorded locally.
			if (m_ZedGraphControl.IsConnectedX && m_ZedGraphControl.IsEnableHZoom && !m_ZedGraphControl.IsMeasuring)
			{
				if (ZedGraphMouseUpEvent != null)
				{
					ZedGraphMouseUpEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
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
				m_MouseEventsList.Add(e);
				m_MouseEventsTypeList.Add("Up");
			}

			m_IsRealMouseEvent = false;
			return false;
		}

		/// <summary>
		/// Handles mouse-down in the same order as mouse-up: markers, then riders, then either
		/// forwarding or recording. Returning true means a marker or rider took the press.
		/// </summary>
		private bool zedGraphControl1_MouseDownEvent(ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_IsSimulatingMouseEvent)
			{
				return true;
			}
			m_IsRealMouseEvent = true;

			if (m_Marker != null)
			{
				// A press that picks up a marker stops here, so it does not also start a zoom or
				// reach other charts.
				bool isPointHandled = m_Marker.Marker_MouseDownEvent(sender, e);
				if (isPointHandled)
				{
					return true;
				}
			}
			if (m_Riders != null)
			{
				bool isPointHandled = m_Riders.Marker_MouseDownEvent(sender, e);
				if (isPointHandled)
				{
					return true;
				}
			}

			//isconnected打开时代码执行这，关闭时另一个执行。
			if (m_ZedGraphControl.IsConnectedX && m_ZedGraphControl.IsEnableHZoom && !m_ZedGraphControl.IsMeasuring)
			{
				// Other charts receive this press through ZedGraphMouseDownEvent and can replay it
				// with MouseDownEventSimulation.
				if (ZedGraphMouseDownEvent != null)
				{
					ZedGraphMouseDownEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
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
				m_MouseEventsList.Add(e);
				m_MouseEventsTypeList.Add("Down");
			}

			m_IsRealMouseEvent = false;
			return false;
		}

		/// <summary>
		/// Handles a move: markers and riders may take it and set the resize cursor, the move is
		/// forwarded in connected-X mode, and the labels then show the scale position under the
		/// pointer and any drag delta.
		/// </summary>
		private bool zedGraphControl1_MouseMoveEvent(ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_IsSimulatingMouseEvent)
			{
				return true;
			}
			m_IsRealMouseEvent = true;

			bool isCursorWE = false;
			bool isCursorWE_forRiders;

			// Handle Markers
			if (m_Marker != null)
			{
				// isCursorWE is filled by the markers; it is read below as a resize-cursor request
				// whose direction depends on the marker type.
				bool isPointHandled = m_Marker.Marker_MouseMoveEvent(sender, e, ref isCursorWE);

				// Marker Cursors
				if (m_Marker.MarkersType == GraphMarkersType.Horizontal_Double_Line)
				{
					// For horizontal-line markers the flag selects the west-east cursor, and for
					// vertical-line markers the north-south cursor, after which the flag is cleared so
					// the riders below don't take it for a west-east request.
					m_ZedGraphControl.IsSizeWECursor = isCursorWE;
				}
				else if (m_Marker.MarkersType == GraphMarkersType.Vertical_Double_Line)
				{
					// For vertical-line markers the value sets the north-south cursor.
					m_ZedGraphControl.IsSizeNSCursor = isCursorWE;
					isCursorWE = false;
				}

				if (isPointHandled)
				{
					m_ZedGraphControl.Invalidate();
				}
			}

			// Handle Riders
			if (m_Riders != null)
			{
				// The riders report their own flag separately, so a marker request and a rider
				// request can be combined.
				isCursorWE_forRiders = false;
				bool isPointHandled = m_Riders.Marker_MouseMoveEvent(sender, e, ref isCursorWE_forRiders);
				
				// The west-east cursor shows if either source asked for it. For example,
				// horizontal markers reporting true and riders reporting false still give the
				// west-east cursor; vertical markers never count here, because their flag was
				// cleared above.
				if (!isCursorWE && !isCursorWE_forRiders)
				{
					m_ZedGraphControl.IsSizeWECursor = false;
				}
				else
				{
					m_ZedGraphControl.IsSizeWECursor = true;
				}

				if (isPointHandled)
				{
					m_ZedGraphControl.Invalidate();

					// A move handled by the riders means they were dragged, so listeners are told
					// that the rider positions changed.
					if (RidersSetEvent != null)
					{
						RidersSetEvent(this, new FenreRelSimpleEventArgs());
					}
				}
			}

			// Moves are forwarded in connected-X mode whatever the zoom or measuring state, unlike
			// down and up.
			if (m_ZedGraphControl.IsConnectedX)
			{
				if (ZedGraphMouseMoveEvent != null)
				{
					ZedGraphMouseMoveEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, e);
				}
			}

			PointF mousePoint = new PointF(e.X, e.Y);
			// FindChartRect returns null when the pointer is outside every chart rectangle; the
			// else branch below then clears both labels.
			GraphPane pane = sender.MasterPane.FindChartRect(mousePoint);
			if (pane != null)
			{
				double valueX, valueY;
				// ReverseTransform turns pixel coordinates into scale values. E05 gives five
				// decimals in exponent form, so 12.5 is shown as 1.25000E+001.
				pane.ReverseTransform(mousePoint, out valueX, out valueY);
				LABEL_XYLocation.Content = "(" + valueX.ToString("E05") + ", " + valueY.ToString("E05") + ")";

				// The same variables are reused for the drag deltas; while a drag rectangle is
				// valid, the delta label replaces the marker label.
				bool valid = m_ZedGraphControl.GetDragRectDelta(out valueX, out valueY);
				if (valid)
				{
					LABEL_MarkerData.Visibility = Visibility.Hidden;
					LABEL_XYDelta.Visibility = Visibility.Visible;
					LABEL_XYDelta.Content = "(DX=" + valueX.ToString("E05") + ", DY=" + valueY.ToString("E05") + ")";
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
		/// Executes MouseUpEvent on m_ZedGraphControl. 
		/// </summary>
		/// <param name="e"> Needs to be initialized with parameters before method call </param>
		public void MouseUpEventSimulation(System.Windows.Forms.MouseEventArgs e)
		{
			// Replays a mouse-up from another chart. It does nothing while a real event is being
			// handled here, and the flag is raised around the call so this control's own up
			// handler ignores it.
			if (m_IsRealMouseEvent)
			{
				return;
			}
			m_IsSimulatingMouseEvent = true;
			m_ZedGraphControl.MouseUpEventSimulation(m_ZedGraphControl, e);
			// The zoom mode is read back from the label: "Zoom XY" minus the five-character "Zoom
			// " prefix gives "XY". This undoes the X-only mode forced by MouseDownEventSimulation;
			// a label shorter than five characters would throw ArgumentOutOfRangeException.
			string str = (string)LABEL_ZoomType.Content;
			string zoomMode = str.Substring("Zoom ".Length);

			ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(zoomMode));
			m_IsSimulatingMouseEvent = false;
		}

		/// <summary>
		/// Executes MouseDownEvent on m_ZedGraphControl. 
		/// </summary>
		/// <param name="e"> Needs to be initialized with parameters before method call </param>
		public void MouseDownEventSimulation(System.Windows.Forms.MouseEventArgs e)
		{
			// Also refused while another replay is running, so a press cannot start inside a
			// replay.
			if ((m_IsRealMouseEvent == true) || (m_IsSimulatingMouseEvent == true))
			{
				return;
			}
			m_IsSimulatingMouseEvent = true;

			// The Y pixel of a middle-button press is stored, and replayed middle-button moves
			// reuse it, so their vertical component stays zero and only X changes.
			if (e.Button == System.Windows.Forms.MouseButtons.Middle)
			{
				m_YForConnectedPane = e.Y;
			}
			// A replayed drag zooms X only, whatever mode this chart was in;
			// MouseUpEventSimulation restores the mode from the label afterwards.
			m_ZedGraphControl.IsEnableHZoom = true;
			m_ZedGraphControl.IsEnableVZoom = false;
			m_ZedGraphControl.MouseDownEventSimulation(m_ZedGraphControl, e);
			m_IsSimulatingMouseEvent = false;
		}

		/// <summary>
		/// Executes MouseMoveEvent on m_ZedGraphControl.
		/// </summary>
		/// <param name="e"> Needs to be initialized with parameters before method call </param>
		public void MouseMoveEventSimulation(System.Windows.Forms.MouseEventArgs e)
		{
			// Only a real event in progress blocks a move; an ongoing replay does not.
			if ((m_IsRealMouseEvent == true))
			{
				return;
			}
			m_IsSimulatingMouseEvent = true;
			if (e.Button == System.Windows.Forms.MouseButtons.Middle)
			{
				// MouseEventArgs is read-only, so a new one is built with the stored Y in place of
				// the incoming one.
				e = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, e.X, m_YForConnectedPane, e.Delta);
			}
			m_ZedGraphControl.MouseMoveEventSimulation(m_ZedGraphControl, e);
			m_IsSimulatingMouseEvent = false;
		}

		/// <summary>
		/// Zooms the m_ZedGraphControl.
		/// </summary>
		/// <param name="zoomRect"> Is passed to the graph </param>
		public void ZoomSimulation(RectangleF zoomRect)
		{
			// Applies another chart's X range in connected-X mode only. Only the rectangle's Left
			// and Right are used, so the Y scale keeps its own range.
			if ((m_IsRealMouseEvent == true))
			{
				return;
			}

			if (m_ZedGraphControl.IsConnectedX == false)
			{
				return;
			}

			// The auto flags are turned off so that AxisChange keeps the copied limits.
			m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
			m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
			m_ZedGraphControl.GraphPane.XAxis.Scale.Min = zoomRect.Left;
			m_ZedGraphControl.GraphPane.XAxis.Scale.Max = zoomRect.Right;
		    
            m_ZedGraphControl.AxisChange();
			// Refresh repaints at once. Setting the scale directly does not raise the chart's
			// ZoomEvent, so the copied range is not sent on to other charts again.
			m_ZedGraphControl.Refresh();
		}
		#endregion

		#region Context Menu Event Handling

		private ZedGraphContextMenuHandler m_ZedGraphContextMenuHandler;

		/// <summary>
		/// Passes open request, from the menu in m_ZedGraphControl, to the m_ContextMenuHandler.
		/// </summary>
		/// <param name="control"> Is m_ZedGraphControl </param>
		/// <param name="menuStrip"> Belongs to the context menu of m_ZedGraphControl </param>
		private void MyContextMenuBuilder(ZedGraphControl control, System.Windows.Forms.ContextMenuStrip menuStrip, System.Drawing.Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
		{
			// The menu is rebuilt by the handler every time the chart opens its context menu; only
			// the strip is passed, not the click point or the object state.
			m_ZedGraphContextMenuHandler.BuildContextMenu(m_ZedGraphControl, menuStrip);
		}

		/// <summary>
		/// Maps a mode message to the control's zoom flags: "XY" enables both directions, "X"
		/// horizontal only and "Y" vertical only. The label text written here, such as "Zoom X", is
		/// later parsed by MouseUpEventSimulation and ZoomToMerkersEventHandler.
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
			// Raised for every message, including ones that matched none of the three modes.
			if (ZoomModeChangedEvent != null)
			{
				ZoomModeChangedEvent(this, e);
			}
		}

		private void MeasureEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			// Measuring mode stops mouse down and up from being forwarded to other charts, even in
			// connected-X mode.
			m_ZedGraphControl.IsMeasuring = !m_ZedGraphControl.IsMeasuring;
		}

		private void ConnectedXEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			// Toggles the flag, then lets InitConnectedX update the "(C)" label and notify
			// listeners.
			m_ZedGraphControl.IsConnectedX = !m_ZedGraphControl.IsConnectedX;

			InitConnectedX();
		}

		private void UndoZoomEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			GraphPane pane = m_ZedGraphControl.GraphPane;
			if (pane != null)
			{
				// ZoomOut goes back one step on the pane's zoom stack.
				m_ZedGraphControl.ZoomOut(pane);
			}
		}

		/// <summary>
		/// Returns the view to full data. The scale is restored, ZoomOutAll unwinds the whole zoom
		/// stack, the markers are redrawn, and the same restore runs again at the end.
		/// </summary>
		private void ResetGraphEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane, true);

			GraphPane pane = m_ZedGraphControl.GraphPane;
			if (pane != null)
			{
				m_ZedGraphControl.ZoomOutAll(pane);
			}
			// Redraw
			if (m_Marker != null)
			{
				m_Marker.Redraw();
			}
			m_ZedGraphControl.RestoreScale(m_ZedGraphControl.GraphPane, true);
		}

		private void SeeAllEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			// Fits one axis to the data, choosing the axis from the message "X" or "Y"; any other
			// message does nothing.
			if (e.Message == "X")
			{
				m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
				m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;

				// Full X range is taken from the first and last points of the first curve only.
				// The points are assumed to be sorted by X; with no curves or an empty first curve
				// the scale is left as it is.
				if (m_ZedGraphControl.GraphPane.CurveList.Count == 0 || m_ZedGraphControl.GraphPane.CurveList[0].Points.Count == 0)
				{
					return;
				}
				// The first curve must be a LineItem with a PointPairList, or the casts throw
				// InvalidCastException.
				LineItem li = (LineItem)m_ZedGraphControl.GraphPane.CurveList[0];
				PointPairList pointPairList = (PointPairList)li.Points;

				m_ZedGraphControl.GraphPane.XAxis.Scale.Min = pointPairList[0].X;
				m_ZedGraphControl.GraphPane.XAxis.Scale.Max = pointPairList[pointPairList.Count - 1].X;

				// AxisChange and Refresh make the new limits visible at once.
				m_ZedGraphControl.AxisChange();
				m_ZedGraphControl.Refresh();
			}
			else if (e.Message == "Y")
			{
				m_ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
				m_ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;

				// Both bounds start at 0, so the fitted range always contains zero: curves
				// spanning 2..5 give 0..5, and curves spanning -3..-1 give -3..0.
				double maxValue = 0;
				double minValue = 0;
				foreach (CurveItem curveItem in m_ZedGraphControl.GraphPane.CurveList)
				{
					PointPairList pointPairList = (PointPairList)curveItem.Points;
					// A curve with no points is skipped, because Min and Max on an empty
					// sequence throw.
					List<double> temp = pointPairList.Select(pointPair => pointPair.Y).ToList();
					if (temp.Count == 0)
					{
						continue;
					}
					// Min and Max are each computed twice per curve; every call walks the whole
					// list again.
					if (temp.Min() <= minValue)
					{
						minValue = temp.Min();
					}
					if (temp.Max() >= maxValue)
					{
						maxValue = temp.Max();
					}
				}
				// Because the range always contains zero, equal bounds happen only when every Y
				// value is 0 or no curve has points; the auto flags are already off by then.
				if (maxValue == minValue)
				{
					return;
				}

				m_ZedGraphControl.GraphPane.YAxis.Scale.Min = minValue;
				m_ZedGraphControl.GraphPane.YAxis.Scale.Max = maxValue;

				m_ZedGraphControl.AxisChange();
				m_ZedGraphControl.Refresh();
			}
		}

		private void PropertiesEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			if (PropertiesEvent != null)
			{
				// Listeners receive new empty arguments, not the menu's own.
				PropertiesEvent(this, new FenreRelSimpleEventArgs());
			}
		}

		private void SetMarkerEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			GraphMarkersType selectedMarker;
			// If the message does not parse, TryParse leaves the enum's default value, and
			// SetMarker applies that value.
			Enum.TryParse<GraphMarkersType>(e.Message, out selectedMarker);
			SetMarker(selectedMarker);
			// SetMarker has already invalidated the chart; this asks for one more repaint.
			m_ZedGraphControl.Invalidate();
		}

		private void ResetMarkersPositionEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			// Precondition: markers must be active, since m_Marker is used directly.
			m_Marker.ResetPosition();
			m_ZedGraphControl.Invalidate();
		}

		/// <summary>
		/// Puts every rider in the middle of the visible X range, one position per curve: for X
		/// 0..10 with three curves, the positions become [5, 5, 5]. Riders must be active, since
		/// m_Riders is used directly.
		/// </summary>
		private void ResetRidersPositionEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			double xRange = m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min;
			double newPosition = m_ZedGraphControl.GraphPane.XAxis.Scale.Min + xRange / 2;
			List<double> ridersPositions = new List<double>();
			foreach (CurveItem curveItem in m_ZedGraphControl.GraphPane.CurveList)
			{
				ridersPositions.Add(newPosition);
			}
			m_Riders.RidersPositions = ridersPositions;
			m_ZedGraphControl.Invalidate();
		}

		/// <summary>
		/// Zooms to the span between the two markers. It switches to the matching one-axis zoom
		/// mode, sets that axis from the marker values, and then switches back to the mode saved
		/// from the label; listeners therefore get two ZoomModeChangedEvent calls.
		/// </summary>
		private void ZoomToMerkersEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			// The current mode is saved before the temporary switch, as "Zoom X", "Zoom Y" or
			// "Zoom XY".
			string str = (string)LABEL_ZoomType.Content;
			if (m_Marker.MarkersType == GraphMarkersType.Horizontal_Double_Line)
			{
				ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs("X"));
				double middleY = (m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min) / 2 + m_ZedGraphControl.GraphPane.YAxis.Scale.Min;
				m_ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
				m_ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
				// The two marker values are ordered so that Min is at most Max: MajorX 8 and
				// MinorX 3 give an X range of 3..8.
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
				// Every marker type other than Horizontal_Double_Line takes this branch and uses
				// the Y positions.
				ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs("Y"));
				double middleX = (m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min) / 2;
				middleX += m_ZedGraphControl.GraphPane.XAxis.Scale.Min;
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
			// Only Invalidate follows; there is no AxisChange, so the limits are used as set.
			m_ZedGraphControl.Invalidate();
			// Strips the "Zoom " prefix, turning "Zoom XY" back into "XY" for the restore.
			str = str.Substring("Zoom ".Length);
			ZommModeChangedEventHandler(this, new FenreRelSimpleEventArgs(str));
		}

		private void SetRidersEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			GraphRidersType selectedRiders;
			// If the message does not parse, the enum's default value is passed to SetRiders.
			Enum.TryParse<GraphRidersType>(e.Message, out selectedRiders);
			SetRiders(selectedRiders);
			// Raised even when creating the riders failed and none exist.
			if (RidersSetEvent != null)
			{
				RidersSetEvent(this, new FenreRelSimpleEventArgs());
			}
		}

		private void CopyChartImageEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
			// CopyToClip puts an image of the pane on the clipboard.
			m_ZedGraphControl.CopyToClip(m_ZedGraphControl.GraphPane);
		}

		private void CopyAllChartsImageEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// Sets the connected flag and the "(C)" label without calling InitConnectedX, so no
		/// SetConnectedXEvent or zoom event is raised; this is unlike SetConncetedX.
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
		/// Passes MarkersDeltaChangedEvent from the markers object to the main MarkersSetEvent.
		/// </summary>
		/// <param name="sender"> Is Markers object </param>
		/// <param name="e"> Contains the properties Marker Location, Delta, Cross Points (for double line graph) </param>
		public void MarkersDeltaChangedHandler(object sender, MarkersDeltaChanged_EventArgs e)
		{
			// Shows the major marker's position and the gap between the markers, using X for
			// horizontal-line markers and Y otherwise. For example, X 0.5 and delta 0.25 show
			// "X=5.00000E-001  DX=2.50000E-001".
			if (m_Marker.MarkersType == GraphMarkersType.Horizontal_Double_Line)
			{
				LABEL_MarkerData.Content = "X=" + e.MajorLocation.X.ToString("E05") + "  DX=" + e.DeltaBetweenMarkers.ToString("E05");
			}
			else
			{
				LABEL_MarkerData.Content = "Y=" + e.MajorLocation.Y.ToString("E05") + "  DY=" + e.DeltaBetweenMarkers.ToString("E05");
			}

			// The crossing values are turned into E05 strings for the control's table; when the
			// event has none, null is passed and the table is emptied.
			List<string> curvesPositionForMarkersTable = null;
			if (e.MajorMarkerCurvsCrossPoints != null)
			{
				curvesPositionForMarkersTable = new List<string>();
				foreach (double temp in e.MajorMarkerCurvsCrossPoints)
				{
					curvesPositionForMarkersTable.Add(temp.ToString("E05"));
				}
			}

			m_ZedGraphControl.CurvsPositionForMarkers = curvesPositionForMarkersTable;

			// Other charts receive the same arguments the markers produced.
			if (MarkersSetEvent != null)
			{
				MarkersSetEvent(this, e);
			}
		}

		#endregion

		#region Public Properties

		public string X_AxisTitle
		{
			get
			{
				// The getter reads the WPF label, not the pane; the setter writes both, so the two
				// agree once the setter has run.
				return (string)LABEL_XAxisTitle.Content;
			}
			set
			{
				// The X axis title also identifies this chart in every wrapper event, next to the
				// pane title.
				m_ZedGraphControl.GraphPane.XAxis.Title.Text = value;
				LABEL_XAxisTitle.Content = value;
			}
		}

		private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The host takes the control's full width and its height minus the status label: a
			// 300-pixel control with a 20-pixel label leaves 280 pixels for the chart.
			windowsFormsHost1.Width = ActualWidth;
			windowsFormsHost1.Height = ActualHeight - LABEL_XYLocation.Height;
			BORDER_Status.Width = ActualWidth;
			BORDER_Bottom.Width = ActualWidth;
			m_ZedGraphControl.Invalidate();
		}

		private void LABEL_XYLocation_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The delta and marker labels share one spot to the right of the location label;
			// visibility decides which one shows.
			Canvas.SetLeft(LABEL_XYDelta, LABEL_XYLocation.ActualWidth);
			Canvas.SetLeft(LABEL_MarkerData, LABEL_XYLocation.ActualWidth);
		}

		// For external use
		public MarkerData GraphMarkerData
		{
			// Returns a new snapshot each time. With no markers it returns a default MarkerData,
			// and positions are copied only when the type is not NotActive.
			get
			{
				MarkerData markerData = new MarkerData();
				if (m_Marker == null)
				{
					return markerData;
				}
				markerData.MarkersType = m_Marker.MarkersType;
				if (markerData.MarkersType != GraphMarkersType.NotActive)
				{
					markerData.MajorX = m_Marker.MajorX;
					markerData.MajorY = m_Marker.MajorY;
					markerData.MinorX = m_Marker.MinorX;
					markerData.MinorY = m_Marker.MinorY;
				}
				return markerData;
			}
			set
			{
				// An identical value is ignored, so markers are not rebuilt and listeners are not
				// notified without a change.
				bool isSameData = value.IsSameData(m_Marker);
				if (isSameData)
				{
					return;
				}

				// NotActive removes the markers and puts the XY delta label back.
				if (value.MarkersType == GraphMarkersType.NotActive)
				{
					if (m_Marker != null)
					{
						m_Marker.Clear();
						m_Marker = null;
						m_ZedGraphControl.Invalidate();
					}
					LABEL_MarkerData.Visibility = Visibility.Hidden;
					LABEL_XYDelta.Visibility = Visibility.Visible;

					// The menu's marker state is kept in step with the value that was applied.
					m_ZedGraphContextMenuHandler.MarkersType = value.MarkersType;
				}
				else
				{
					if (m_Marker != null)
					{
						// The old markers are unsubscribed and cleared before the new ones are
						// built, so the handler is never attached to two marker objects.
						m_Marker.MarkersDeltaChanged -= new MarkersDeltaChangedEvent(this.MarkersDeltaChangedHandler);
						m_Marker.Clear();
					}
					// Unlike SetMarker, the new markers start at the given positions instead of
					// the defaults.
					m_Marker = new Markers(m_ZedGraphControl.GraphPane, value.MarkersType, value.MajorX, value.MajorY, value.MinorX, value.MinorY);
					m_Marker.MarkersDeltaChanged += new MarkersDeltaChangedEvent(this.MarkersDeltaChangedHandler);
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
			// The type comes from m_GraphRidersType even when no riders exist; positions are
			// filled in only when riders exist.
			get
			{
				RidersData ridersData = new RidersData();
				ridersData.RiderType = this.m_GraphRidersType;
				if (m_Riders != null)
				{
					ridersData.RidersXPosition = m_Riders.RidersPositions;
				}
				return ridersData;
			}
			set
			{
				// Before load the value is only stored; the setup routine that sets m_IsLoaded
				// applies it through this setter again.
				if (!m_IsLoaded)
				{
					m_RiderToSetAfterLoad = value;
					return;
				}

				// SetRiders runs first so that the positions are applied to the new Riders object;
				// if creation failed, m_Riders stays null and positions and menu state are
				// skipped.
				SetRiders(value.RiderType);
				if (m_Riders != null)
				{
					m_Riders.RidersPositions = value.RidersXPosition;

					m_ZedGraphContextMenuHandler.RidersType = value.RiderType;
					m_ZedGraphControl.Invalidate();
				}

				// Cleared on every applied set, so a stored value is applied only once.
				m_RiderToSetAfterLoad = null;
			}
		}

		private void InitConnectedX()
		{
			// Listeners are notified only when someone subscribes to SetConnectedXEvent; the
			// current ranges are then also sent through ZoomEventForConnectedX, so connected
			// charts can line up straight away.
			if (SetConnectedXEvent != null)
			{
				// The message is bool.ToString(), so listeners receive "True" or "False".
				SetConnectedXEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, new FenreRelSimpleEventArgs(m_ZedGraphControl.IsConnectedX.ToString()));//通知其它曲线也绘图
				RectangleF currentScale = new RectangleF((float)m_ZedGraphControl.GraphPane.XAxis.Scale.Min, (float)m_ZedGraphControl.GraphPane.YAxis.Scale.Min, (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min), (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));
				if (ZoomEventForConnectedX != null)
				{
					ZoomEventForConnectedX(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, currentScale);
				}
			}
			// The label follows the flag whether or not anyone was notified.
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
				// The same title text sent as the chart identifier in every wrapper event.
				return m_ZedGraphControl.GraphPane.Title.Text;
			}
		}

		/// <summary>
		/// Runs after each zoom of the chart. Markers and riders adjust to the new scale first, and
		/// then the ranges go out as (X min, Y min, X span, Y span): X 2..6 and Y 0..10 give (2, 0,
		/// 4, 10).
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

			// Notify other charts if connected-x
			RectangleF currentScale = new RectangleF((float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Min), (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Min), (float)(m_ZedGraphControl.GraphPane.XAxis.Scale.Max - m_ZedGraphControl.GraphPane.XAxis.Scale.Min), (float)(m_ZedGraphControl.GraphPane.YAxis.Scale.Max - m_ZedGraphControl.GraphPane.YAxis.Scale.Min));

			// ZoomEvent is always raised; the connected-X event below is added only in connected
			// mode.
			if (ZoomEvent != null)
			{
				ZoomEvent(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, currentScale);
			}

			if (m_ZedGraphControl.IsConnectedX)
			{
				if (ZoomEventForConnectedX != null)
				{
					ZoomEventForConnectedX(m_ZedGraphControl.GraphPane.Title.Text, m_ZedGraphControl.GraphPane.XAxis.Title.Text, currentScale);
				}
			}
		}
		#endregion

		#region Public Accessors
		/// <summary>
		/// Replaces the axis tick labels with whole numbers. The handler is removed before it is
		/// added, so repeated calls leave exactly one subscription; this works because the handler
		/// is a static method, and two delegates to it compare equal. The pane is returned
		/// unchanged.
		/// </summary>
		public static ZedGraph.GraphPane SetNewYAxisStyle(ZedGraph.GraphPane myPane, ZedGraph.YAxis yAxis)
		{
			yAxis.ScaleFormatEvent -= new ZedGraph.Axis.ScaleFormatHandler(yAxis_ScaleFormatEvent);
			yAxis.ScaleFormatEvent += new ZedGraph.Axis.ScaleFormatHandler(yAxis_ScaleFormatEvent);
			return myPane;
		}
		//设置自定义的Y2轴的格式
		public static ZedGraph.GraphPane SetNewY2AxisStyle(ZedGraph.GraphPane myPane, ZedGraph.Y2Axis yAxis)
		{
			// Same remove-then-add pattern as the Y axis version, so exactly one formatter stays
			// attached.
			yAxis.ScaleFormatEvent -= new ZedGraph.Axis.ScaleFormatHandler(yAxis_ScaleFormatEvent);
			yAxis.ScaleFormatEvent += new ZedGraph.Axis.ScaleFormatHandler(yAxis_ScaleFormatEvent);

			return myPane;
		}
		/// <summary>
		/// Used as the tick label text for the axes it is attached to, taking the place of the axis
		/// Scale.Format: 1234.56 becomes "1235".
		/// </summary>
		private static string yAxis_ScaleFormatEvent(ZedGraph.GraphPane pane, ZedGraph.Axis axis, double val, int index)
		{
			return val.ToString("F0");
		}
		/// <summary>
		/// Restyles the chart for a text X axis and three extra Y2 axes. Dispatcher.Invoke runs the
		/// work on the UI thread and blocks the caller until it finishes, so it can be called from
		/// any thread. Each call appends three more Y2 axes to the pane.
		/// </summary>
		public void iniChartAgain()
		{
			// 为防卡顿，调用Dispather.Invoke()，在主线程中更新UI
			this.Dispatcher.Invoke(new Action(() =>
			{
				float fontSize = 10;
				GraphPane myPane = m_ZedGraphControl.GraphPane;

				// The legend sits at the bottom left without symbols.
				myPane.Legend.Position = ZedGraph.LegendPos.BottomFlushLeft;
				myPane.Legend.IsShowLegendSymbols = false;
				myPane.Legend.FontSpec.Size = fontSize;

				//X轴
				m_ZedGraphControl.GraphPane.XAxis.Type = ZedGraph.AxisType.Text;

				// The minor X grid is shown dotted, with equal dash on and dash off lengths of 1.
				m_ZedGraphControl.GraphPane.XAxis.MinorGrid.IsVisible = true;
				m_ZedGraphControl.GraphPane.XAxis.Color = Color.Black;
				m_ZedGraphControl.GraphPane.XAxis.MinorGrid.DashOff = 1;
				m_ZedGraphControl.GraphPane.XAxis.MinorGrid.DashOn = 1;
				m_ZedGraphControl.GraphPane.XAxis.MinorGrid.PenWidth = 1;
                
				m_ZedGraphControl.AxisChange();
				m_ZedGraphControl.Invalidate();
				// Every setup routine removes the mouse, menu, zoom and wheel handlers before adding
				// them again, so each event runs once however often setup is called.
				DetachChartHandlers();
				// The same six handlers that DetachChartHandlers removes, in the same order.
				m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
				m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
				m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
				m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
				m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
				m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
				//设置标题
				myPane.Title.IsVisible = false;

				//左边Y轴的名称，设置不可见
				myPane.YAxis.Title.IsVisible = false;
				//左边Y轴的名称，的格式内容
				myPane.YAxis.Title.Text = "第一条Y轴标题";
				// 设置刻度也文字大小
				myPane.YAxis.Scale.FontSpec.Size = fontSize;
				//Y轴刻度的显示的格式
				myPane.YAxis.Scale.Format = "#,#.######";
				// Mag 0 turns off the automatic power-of-ten scaling of tick labels, so the values
				// appear in full with this format.
				myPane.YAxis.Scale.Mag = 0;
				//显示Y轴零线
				myPane.YAxis.MajorGrid.IsZeroLine = true;
				//默认0.05，+-5%
				myPane.YAxis.Scale.MaxGrace = 0;
				// Zero grace leaves no padding beyond the data range on either end.
				myPane.YAxis.Scale.MinGrace = 0;

				//设置Y轴的字体颜色
				myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
				myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
				//设置Y轴的轴线颜色
				myPane.YAxis.Color = Color.Red;


				//设置X轴显示格式，和Y轴一样
				myPane.XAxis.Scale.FontSpec.Size = fontSize;
				// Unlike the other setup routines, this one shows the X axis title.
				myPane.XAxis.Title.IsVisible = true;//X轴标题
				myPane.XAxis.Title.FontSpec.Size = fontSize;
				myPane.XAxis.Scale.Format = "#,#.######";
				myPane.XAxis.Scale.Mag = 0;
				//显示X轴零线
				myPane.XAxis.MajorGrid.IsZeroLine = true;
				myPane.XAxis.Scale.MaxGrace = 0;
				myPane.XAxis.Scale.MinGrace = 0;

				ZedGraph.Y2Axis otherAxis1 = new ZedGraph.Y2Axis();
				otherAxis1.IsVisible = true;//显示Y2轴，你也可以直接在图形的界面上，鼠标右键Y2轴进行设置
				// Added at the end of Y2AxisList; a curve selects it through IsY2Axis and
				// YAxisIndex.
				myPane.Y2AxisList.Add(otherAxis1);//添加Y2轴
				otherAxis1.Scale.FontSpec.FontColor = Color.Orange;//设置字体颜色
				otherAxis1.Title.FontSpec.FontColor = Color.Orange;   //颜色
				otherAxis1.Color = Color.Orange;                        //颜色
				//主刻度线不在内部显示
				otherAxis1.MajorTic.IsInside = false;
				//小刻度线不在内部显示
				otherAxis1.MinorTic.IsInside = false;
				//主刻度线不在对侧显示
				otherAxis1.MajorTic.IsOpposite = false;
				//小刻度线不在对侧显示
				otherAxis1.MinorTic.IsOpposite = false;

				// 刻度值靠内对齐
				otherAxis1.Scale.Align = ZedGraph.AlignP.Inside;
				// 若以下两行代码不设置，则刻度值范围会随着曲线绘点数据而更改
				otherAxis1.Scale.Min = -1000;
				// Fixed limits of ±1000 for the first extra axis; the second uses ±5000 and the
				// third ±8000.
				otherAxis1.Scale.Max = 1000;
				// Tick labels on this axis become whole numbers through the static formatter.
				SetNewY2AxisStyle(myPane, otherAxis1);

				ZedGraph.Y2Axis otherAxis2 = new ZedGraph.Y2Axis();
				otherAxis2.IsVisible = true;//显示Y2轴，你也可以直接在图形的界面上，鼠标右键Y2轴进行设置
				myPane.Y2AxisList.Add(otherAxis2);//添加Y2轴
				otherAxis2.Scale.FontSpec.FontColor = Color.Blue;//设置字体颜色
				otherAxis2.Title.FontSpec.FontColor = Color.Blue;   //颜色
				otherAxis2.Color = Color.Blue;                        //颜色
				//主刻度线不在内部显示
				otherAxis2.MajorTic.IsInside = false;
				//小刻度线不在内部显示
				otherAxis2.MinorTic.IsInside = false;
				//主刻度线不在对侧显示
				otherAxis2.MajorTic.IsOpposite = false;
				//小刻度线不在对侧显示
				otherAxis2.MinorTic.IsOpposite = false;

				// 刻度值靠内对齐
				otherAxis2.Scale.Align = ZedGraph.AlignP.Inside;
				// 若以下两行代码不设置，则刻度值范围会随着曲线绘点数据而更改
				otherAxis2.Scale.Min = -5000;
				otherAxis2.Scale.Max = 5000;
				SetNewY2AxisStyle(myPane, otherAxis2);

				ZedGraph.Y2Axis otherAxis3 = new ZedGraph.Y2Axis();
				otherAxis3.IsVisible = true;//显示Y2轴，你也可以直接在图形的界面上，鼠标右键Y2轴进行设置
				myPane.Y2AxisList.Add(otherAxis3);//添加Y2轴
				otherAxis3.Scale.FontSpec.FontColor = Color.Black;//设置字体颜色
				otherAxis3.Title.FontSpec.FontColor = Color.Black;   //颜色
				otherAxis3.Color = Color.Black;                        //颜色
				//主刻度线不在内部显示
				otherAxis3.MajorTic.IsInside = false;
				//小刻度线不在内部显示
				otherAxis3.MinorTic.IsInside = false;
				//主刻度线不在对侧显示
				otherAxis3.MajorTic.IsOpposite = false;
				//小刻度线不在对侧显示
				otherAxis3.MinorTic.IsOpposite = false;

				// 刻度值靠内对齐
				otherAxis3.Scale.Align = ZedGraph.AlignP.Inside;
				// 若以下两行代码不设置，则刻度值范围会随着曲线绘点数据而更改
				otherAxis3.Scale.Min = -8000;
				otherAxis3.Scale.Max = 8000;
				SetNewY2AxisStyle(myPane, otherAxis3);
				//设定按Delta时，鼠标的触摸线显示
				m_ZedGraphControl.IsShowCursorValues = false;
				//防止字体自动缩放
				m_ZedGraphControl.GraphPane.IsFontsScaled = false;


				this.Background = System.Windows.Media.Brushes.Transparent;
				// Marks the control loaded before applying stored rider data, so the setter
				// applies it instead of storing it again.
				m_IsLoaded = true;
				if (m_RiderToSetAfterLoad != null)
				{
					GraphRidersData = m_RiderToSetAfterLoad;
				}
			}));
		}
		/// <summary>
		///测试
		/// </summary>
		public void test()
		{
			// The setup run from Loaded. It attaches the handlers, styles the pane with "F0" Y
			// ticks and no titles, recalculates the axes, marks the control loaded and applies any
			// stored rider data. It adds no curves and no extra axes.
			float fontSize2 = 10;
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			myPane.Legend.Position = ZedGraph.LegendPos.BottomFlushLeft;
			myPane.Legend.IsShowLegendSymbols = false;
			myPane.Legend.FontSpec.Size = fontSize2;
			// The existing pane and its curves stay; only handlers and styling change.
			DetachChartHandlers();

			m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
			m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
			m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
			m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
			m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
			m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);

			//设置标题
			myPane.Title.IsVisible = false;
			//左边Y轴的名称，设置不可见
			myPane.YAxis.Title.IsVisible = false;
			//左边Y轴的名称， 的格式内容
			myPane.YAxis.Title.Text = "第一条Y轴标题";
			// 设置刻度也文字大小
			myPane.YAxis.Scale.FontSpec.Size = fontSize2;
			//Y轴刻度的显示的格式"F0"
			myPane.YAxis.Scale.Format = "F0";
			// Y ticks use "F0" here, while iniChartAgain uses "#,#.######" and the static
			// formatter.
			myPane.YAxis.Scale.Mag = 0;
			//显示Y轴零线
			myPane.YAxis.MajorGrid.IsZeroLine = true;
			myPane.YAxis.Scale.MaxGrace = 0;
			myPane.YAxis.Scale.MinGrace = 0;
			//设置Y轴的字体颜色
			myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
			myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
			//设置Y轴的轴线颜色
			myPane.YAxis.Color = Color.Red;

			myPane.XAxis.Scale.FontSpec.Size = fontSize2;
			myPane.XAxis.Title.IsVisible = false;//X轴标题
			myPane.XAxis.Title.FontSpec.Size = fontSize2;
			myPane.XAxis.Scale.Format = "#,#.######";
			myPane.XAxis.Scale.Mag = 0;
			//显示X轴零线
			myPane.XAxis.MajorGrid.IsZeroLine = true;
			myPane.XAxis.Scale.MaxGrace = 0;
			myPane.XAxis.Scale.MinGrace = 0;

			// AxisChange recalculates the ranges before the repaint that Invalidate requests.
			m_ZedGraphControl.AxisChange();
			m_ZedGraphControl.Invalidate();
			//设定按Delta时，鼠标的触摸线显示
			m_ZedGraphControl.IsShowCursorValues = false;
			//防止字体自动缩放
			m_ZedGraphControl.GraphPane.IsFontsScaled = false;

			this.Background = System.Windows.Media.Brushes.Transparent;
			m_IsLoaded = true;
			if (m_RiderToSetAfterLoad != null)
			{
				GraphRidersData = m_RiderToSetAfterLoad;
			}
			// Cursor values are switched off during styling and on again here, so they end up on.
			m_ZedGraphControl.IsShowCursorValues = true;
		}
		/// <summary>
		///测试2
		/// </summary>
		public void test2()
		{
			// Builds four demo curves of 30 points each, for x from 0 to 29: a constant 2, 2x, x,
			// and 200x², which reaches 168200 at x=29. The curves are appended to whatever is
			// already on the pane.
			GraphPane myPane = m_ZedGraphControl.GraphPane;
			PointPairList list = new PointPairList();
			PointPairList list2 = new PointPairList();
			PointPairList list3 = new PointPairList();
			PointPairList list4 = new PointPairList();
			for (int i = 0; i < 30; i++)
			{
				double x = (double)i;
				double y = 2.0;
				double y2 = y * x;
				double y3 = y * x / 2;
				// 100 * y2 * y2 / 2 with y2 = 2x works out to 200x².
				double y4 = 100.0 * y2 * y2 / 2;
				list2.Add(x, y);
				list.Add(x, y2);
				list4.Add(x, y4);
				list3.Add(x, y3);
			}

			// Generate a red curve with diamond symbols
			LineItem myCurve = myPane.AddCurve("Velocity",
				  list, Color.Red, SymbolType.Diamond);
			myCurve.Symbol.Fill = new Fill(Color.White);

			// Generate a blue curve with circle symbols
			myCurve = myPane.AddCurve("Acceleration",
				 list2, Color.Blue, SymbolType.Circle);
			myCurve.Symbol.Fill = new Fill(Color.White);
			// The constant 2.0 curve goes on the first Y2 axis, whose 1.5..3 range is set below.
			myCurve.IsY2Axis = true;

			// Generate a green curve with square symbols
			myCurve = myPane.AddCurve("Distance",
				 list3, Color.Green, SymbolType.Square);
			myCurve.Symbol.Fill = new Fill(Color.White);
			// YAxisIndex 1 picks the second axis in YAxisList, which is the extra axis added
			// further down before the next AxisChange.
			myCurve.YAxisIndex = 1;

			// Generate a black curve with triangle symbols
			myCurve = myPane.AddCurve("Energy",
				 list4, Color.Black, SymbolType.Triangle);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;
			// IsY2Axis together with YAxisIndex 1 selects the second Y2 axis, added below as
			// extraAxis2.
			myCurve.YAxisIndex = 1;

			// Show the x axis grid
			myPane.XAxis.MajorGrid.IsVisible = true;

			// Make the Y axis scale red
			myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
			myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
			// turn off the opposite tics so the Y tics don't show up on the Y2 axis
			myPane.YAxis.MajorTic.IsOpposite = false;
			myPane.YAxis.MinorTic.IsOpposite = false;
			// Don't display the Y zero line
			myPane.YAxis.MajorGrid.IsZeroLine = false;
			// Align the Y axis labels so they are flush to the axis
			myPane.YAxis.Scale.Align = AlignP.Inside;
			// Manually set the axis range
			myPane.YAxis.Scale.Max = 100;

			// Enable the Y2 axis display
			myPane.Y2Axis.IsVisible = true;
			// Make the Y2 axis scale blue
			myPane.Y2Axis.Scale.FontSpec.FontColor = Color.Blue;
			myPane.Y2Axis.Title.FontSpec.FontColor = Color.Blue;
			// turn off the opposite tics so the Y2 tics don't show up on the Y axis
			myPane.Y2Axis.MajorTic.IsOpposite = false;
			myPane.Y2Axis.MinorTic.IsOpposite = false;
			// Display the Y2 axis grid lines
			myPane.Y2Axis.MajorGrid.IsVisible = true;
			// Align the Y2 axis labels so they are flush to the axis
			myPane.Y2Axis.Scale.Align = AlignP.Inside;
			// Manually set the Y2 axis range
			myPane.Y2Axis.Scale.Min = 1.5;
			// Setting Min and Max pins the first Y2 axis to 1.5..3.
			myPane.Y2Axis.Scale.Max = 3;

			// Add a third Y axis
			// Create the object
			ZedGraph.YAxis extraAxis = new ZedGraph.YAxis();

			// Add the object to the left side
			myPane.YAxisList.Add(extraAxis);
			// Make the extra axis scale green
			extraAxis.Scale.FontSpec.FontColor = Color.Green;
			extraAxis.Title.FontSpec.FontColor = Color.Green;
			extraAxis.Color = Color.Green;
			// turn off the opposite tics so the extra tics don't show up on the other axes
			extraAxis.MajorTic.IsInside = false;
			extraAxis.MinorTic.IsInside = false;
			extraAxis.MajorTic.IsOpposite = false;
			extraAxis.MinorTic.IsOpposite = false;
			// Align the extra axis labels so they are flush to the axis
			extraAxis.Scale.Align = AlignP.Inside;

			// Add a third Y2 axis
			// Create the object
			ZedGraph.Y2Axis extraAxis2 = new ZedGraph.Y2Axis();
			// Enable the axis display
			extraAxis2.IsVisible = true;
			// Add the object to the Y2AxisList
			myPane.Y2AxisList.Add(extraAxis2);
			// turn off the opposite tics so the extra tics don't show up on the other axes
			extraAxis2.MajorTic.IsInside = false;
			extraAxis2.MinorTic.IsInside = false;
			extraAxis2.MajorTic.IsOpposite = false;
			extraAxis2.MinorTic.IsOpposite = false;
			// Align the extra axis labels so they are flush to the axis
			extraAxis2.Scale.Align = AlignP.Inside;
			// Overide the calculated scale range
			extraAxis2.Scale.Min = 100;

			// Fill the axis background with a gradient
			myPane.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);
			// Refigure the axis ranges for the GraphPane
			m_ZedGraphControl.AxisChange();
		}
		/// <summary>
		/// 测试3
		/// </summary>
		public void test3()
		{
			// get a reference to the GraphPane
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			// Set the GraphPane title
			myPane.Title.Text = "Demonstration of Multi Y Graph";

			// Set the XAxis title
			myPane.XAxis.Title.Text = "Time, s";

			// Set the Y axes titles
			myPane.YAxis.Title.Text = "Velocity, m/s";
			// Sets titles on the pane and two axes, then plots the shared static data as two real
			// curves plus two empty ones, each call adding one Y axis and one Y2 axis.
			myPane.Y2Axis.Title.Text = "Acceleration, m/s2";

			PointPairList list = new PointPairList();
			PointPairList list2 = new PointPairList();
			PointPairList list3 = new PointPairList();
			PointPairList list4 = new PointPairList();
			// chartDataMutiY is split in half: 10 values give indices 0..4 to list 1 and 5..9 to
			// list 2. With an odd count such as 11, list 2 gets 6 values but only 5 are plotted,
			// because the loop below runs to list 1's count.
			LanleRia.Parameter.yAxisList1MutiY.Clear();
			LanleRia.Parameter.yAxisList2MutiY.Clear();
			for (int i = 0; i < LanleRia.Parameter.chartDataMutiY.Count / 2; i++)
			{
				LanleRia.Parameter.yAxisList1MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = LanleRia.Parameter.chartDataMutiY.Count / 2; i < LanleRia.Parameter.chartDataMutiY.Count; i++)
			{
				LanleRia.Parameter.yAxisList2MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			// Each list 1 index also reads xAxisListMutiY and list 2, so both must hold at least
			// that many entries.
			for (int i = 0; i < LanleRia.Parameter.yAxisList1MutiY.Count; i++)
			{
				list.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList1MutiY[i]);
				list2.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList2MutiY[i]);
			}
			// Generate a red curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);
			// The fill is set on the symbol, but SymbolType.None means no symbols are drawn.
			myCurve.Symbol.Fill = new Fill(Color.White);

			// Generate an orange curve on the Y2 axis
			myCurve = myPane.AddCurve("",
				 list2, Color.Orange, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;

			// Generate a green curve with square symbols
			myCurve = myPane.AddCurve("Distance",
				 list3, Color.Green, SymbolType.Square);
			myCurve.Symbol.Fill = new Fill(Color.White);
			// list3 and list4 are never filled, so the Distance and Energy curves have no points.
			myCurve.YAxisIndex = 1;

			// Generate a black curve with triangle symbols
			myCurve = myPane.AddCurve("Energy",
				 list4, Color.Black, SymbolType.Triangle);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;
			myCurve.YAxisIndex = 1;

			// Show the x axis grid
			myPane.XAxis.MajorGrid.IsVisible = true;

			// Make the Y axis scale red
			myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
			myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
			// turn off the opposite tics so the Y tics don't show up on the Y2 axis
			myPane.YAxis.MajorTic.IsOpposite = false;
			myPane.YAxis.MinorTic.IsOpposite = false;
			// Don't display the Y zero line
			myPane.YAxis.MajorGrid.IsZeroLine = false;
			// Align the Y axis labels so they are flush to the axis
			myPane.YAxis.Scale.Align = AlignP.Inside;
			// Manually set the axis range
			myPane.YAxis.Scale.Max = LanleRia.Parameter.yAxisList1MutiY.Max() * 1.1;

			// Enable the Y2 axis display
			myPane.Y2Axis.IsVisible = true;
			// Make the Y2 axis scale orange
			myPane.Y2Axis.Scale.FontSpec.FontColor = Color.Orange;
			myPane.Y2Axis.Title.FontSpec.FontColor = Color.Orange;
			// turn off the opposite tics so the Y2 tics don't show up on the Y axis
			myPane.Y2Axis.MajorTic.IsOpposite = false;
			myPane.Y2Axis.MinorTic.IsOpposite = false;
			// Display the Y2 axis grid lines
			myPane.Y2Axis.MajorGrid.IsVisible = true;
			// Align the Y2 axis labels so they are flush to the axis
			myPane.Y2Axis.Scale.Align = AlignP.Inside;
			// Manually set the axis range
			myPane.Y2Axis.Scale.Max = LanleRia.Parameter.yAxisList2MutiY.Max() * 1.1;

			// Add a third Y axis
			// Create the object
			ZedGraph.YAxis extraAxis = new ZedGraph.YAxis();

			// Add the object to the left side
			myPane.YAxisList.Add(extraAxis);
			// Make the extra axis scale green
			extraAxis.Scale.FontSpec.FontColor = Color.Green;
			extraAxis.Title.FontSpec.FontColor = Color.Green;
			extraAxis.Color = Color.Green;
			// turn off the opposite tics so the extra tics don't show up on the other axes
			extraAxis.MajorTic.IsInside = false;
			extraAxis.MinorTic.IsInside = false;
			extraAxis.MajorTic.IsOpposite = false;
			extraAxis.MinorTic.IsOpposite = false;
			// Align the extra axis labels so they are flush to the axis
			extraAxis.Scale.Align = AlignP.Inside;

			// Add a third Y2 axis
			// Create the object
			ZedGraph.Y2Axis extraAxis2 = new ZedGraph.Y2Axis();
			// Enable the axis display
			extraAxis2.IsVisible = true;
			// Add the object to the Y2AxisList
			myPane.Y2AxisList.Add(extraAxis2);
			// turn off the opposite tics so the extra tics don't show up on the other axes
			extraAxis2.MajorTic.IsInside = false;
			extraAxis2.MinorTic.IsInside = false;
			extraAxis2.MajorTic.IsOpposite = false;
			extraAxis2.MinorTic.IsOpposite = false;
			// Align the extra axis labels so they are flush to the axis
			extraAxis2.Scale.Align = AlignP.Inside;
			// Overide the calculated scale range
			extraAxis2.Scale.Min = 100;

			m_ZedGraphControl.GraphPane.Chart.Fill = new Fill(Color.White,
			Color.LightGoldenrodYellow,
			45.0F);

			m_ZedGraphControl.AxisChange();
		}
		/// <summary>
		/// 画笔数据源备份
		/// </summary>
		public void iniData()
		{
			// Replaces every curve with 50 random points, x from 0 to 49 and y in [0, 1000), then
			// attaches the handlers and applies the same styling and load steps as test().
			float fontSize = 10;
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			myPane.Legend.Position = ZedGraph.LegendPos.BottomFlushLeft;
			myPane.Legend.IsShowLegendSymbols = false;
			myPane.Legend.FontSpec.Size = fontSize;

			myPane.CurveList.Clear();
			// Make up some random data points
			Random random = new Random();
			PointPairList list = new PointPairList();
			for (int i = 0; i < 50; i++)
			{
				double x = (double)i;
				// NextDouble returns a value in [0, 1), so y falls in [0, 1000).
				double y = random.NextDouble() * 1000;
				list.Add(x, y);
			}

			// Generate a red curve
			LineItem myCurve = myPane.AddCurve("曲线1",
				  list, Color.Red, SymbolType.None);
			// Handlers are attached after the curve is added; the order makes no difference to the
			// curve.
			DetachChartHandlers();

			m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
			m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
			m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
			m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
			m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
			m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);

			//设置标题
			myPane.Title.IsVisible = false;
			//左边Y轴的名称，设置不可见
			myPane.YAxis.Title.IsVisible = false;
			//左边Y轴的名称， 的格式内容
			myPane.YAxis.Title.Text = "第一条Y轴标题";
			// 设置刻度也文字大小
			myPane.YAxis.Scale.FontSpec.Size = fontSize;
			//Y轴刻度的显示的格式"F0"
			myPane.YAxis.Scale.Format = "F0";
			myPane.YAxis.Scale.Mag = 0;
			//显示Y轴零线
			myPane.YAxis.MajorGrid.IsZeroLine = true;
			myPane.YAxis.Scale.MaxGrace = 0;
			myPane.YAxis.Scale.MinGrace = 0;
			//设置Y轴的字体颜色
			myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
			myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
			//设置Y轴的轴线颜色
			myPane.YAxis.Color = Color.Red;

			myPane.XAxis.Scale.FontSpec.Size = fontSize;
			myPane.XAxis.Title.IsVisible = false;//X轴标题
			myPane.XAxis.Title.FontSpec.Size = fontSize;
			myPane.XAxis.Scale.Format = "#,#.######";
			myPane.XAxis.Scale.Mag = 0;
			//显示X轴零线
			myPane.XAxis.MajorGrid.IsZeroLine = true;
			myPane.XAxis.Scale.MaxGrace = 0;
			myPane.XAxis.Scale.MinGrace = 0;

			m_ZedGraphControl.AxisChange();
			m_ZedGraphControl.Invalidate();
			m_ZedGraphControl.Refresh();
			//设定按Delta时，鼠标的触摸线显示
			m_ZedGraphControl.IsShowCursorValues = false;
			//防止字体自动缩放
			m_ZedGraphControl.GraphPane.IsFontsScaled = false;

			this.Background = System.Windows.Media.Brushes.Transparent;
			// Every curve routine marks the control loaded and applies stored rider data, so
			// riders set before any load are applied by whichever routine runs first.
			m_IsLoaded = true;
			if (m_RiderToSetAfterLoad != null)
			{
				GraphRidersData = m_RiderToSetAfterLoad;
			}
			m_ZedGraphControl.IsShowCursorValues = true;
		}
		public void curveOne()
		{
			// Replaces all curves with one red curve from the shared xAxisDataNew2 and
			// yAxisDataNew2 lists, then attaches the handlers and styles the pane as test() does.
			float fontSize = 10;
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			myPane.Legend.Position = ZedGraph.LegendPos.BottomFlushLeft;
			myPane.Legend.IsShowLegendSymbols = false;
			myPane.Legend.FontSpec.Size = fontSize;
			//清除曲线
			myPane.CurveList.Clear();
			//生成存放曲线的点
			PointPairList list = new PointPairList();
			// The count comes from the Y list, so the X list must be at least as long or indexing
			// throws ArgumentOutOfRangeException; an empty Y list gives an empty curve.
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew2.Count; i++)
			{
				double x = LanleRia.Parameter.xAxisDataNew2[i];
				double y = LanleRia.Parameter.yAxisDataNew2[i];
				list.Add(x, y);
			}
			// Generate curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);

			// The handlers are reattached on every redraw, which WaitCommand_9002 may trigger
			// about once a second while a test runs.
			DetachChartHandlers();
			m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
			m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
			m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
			m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
			m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
			m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);

			//设置标题
			myPane.Title.IsVisible = false;
			//左边Y轴的名称，设置不可见
			myPane.YAxis.Title.IsVisible = false;
			//左边Y轴的名称， 的格式内容
			myPane.YAxis.Title.Text = "第一条Y轴标题";
			// 设置刻度也文字大小
			myPane.YAxis.Scale.FontSpec.Size = fontSize;
			//Y轴刻度的显示的格式
			myPane.YAxis.Scale.Format = "F0";
			myPane.YAxis.Scale.Mag = 0;
			//显示Y轴零线
			myPane.YAxis.MajorGrid.IsZeroLine = true;
			myPane.YAxis.Scale.MaxGrace = 0;
			myPane.YAxis.Scale.MinGrace = 0;
			//设置Y轴的字体颜色
			myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
			myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
			//设置Y轴的轴线颜色
			myPane.YAxis.Color = Color.Red;

			myPane.XAxis.Scale.FontSpec.Size = fontSize;
			myPane.XAxis.Title.IsVisible = false;//X轴标题
			myPane.XAxis.Title.FontSpec.Size = fontSize;
			myPane.XAxis.Scale.Format = "#,#.######";
			myPane.XAxis.Scale.Mag = 0;
			//显示X轴零线
			myPane.XAxis.MajorGrid.IsZeroLine = true;
			myPane.XAxis.Scale.MaxGrace = 0;
			myPane.XAxis.Scale.MinGrace = 0;
			m_ZedGraphControl.AxisChange();
			m_ZedGraphControl.Invalidate();
			m_ZedGraphControl.Refresh();

			//设定按Delta时，鼠标的触摸线显示
			m_ZedGraphControl.IsShowCursorValues = false;
			//防止字体自动缩放
			m_ZedGraphControl.GraphPane.IsFontsScaled = false;

			this.Background = System.Windows.Media.Brushes.Transparent;
			m_IsLoaded = true;
			if (m_RiderToSetAfterLoad != null)
			{
				GraphRidersData = m_RiderToSetAfterLoad;
			}
			m_ZedGraphControl.IsShowCursorValues = true;
		}
		/// <summary>
		/// Like curveOne, with a second orange curve from the ...New3 lists. Both curves use the
		/// primary Y axis.
		/// </summary>
		public void curveTwo()
		{
			float fontSize = 10;
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			myPane.Legend.Position = ZedGraph.LegendPos.BottomFlushLeft;
			myPane.Legend.IsShowLegendSymbols = false;
			myPane.Legend.FontSpec.Size = fontSize;
			//清除曲线
			myPane.CurveList.Clear();
			//生成存放曲线的点
			PointPairList list = new PointPairList();
			PointPairList list2 = new PointPairList();
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew2.Count; i++)
			{
				double x = LanleRia.Parameter.xAxisDataNew2[i];
				double y = LanleRia.Parameter.yAxisDataNew2[i];
				list.Add(x, y);
			}
			// Each pair of lists is indexed by its own Y count, so the curves can have different
			// lengths.
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew3.Count; i++)
			{
				double x2 = LanleRia.Parameter.xAxisDataNew3[i];
				double y2 = LanleRia.Parameter.yAxisDataNew3[i];
				list2.Add(x2, y2);
			}
			// Generate curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);
			LineItem myCurve2 = myPane.AddCurve("",
				  list2, Color.Orange, SymbolType.None);

			DetachChartHandlers();
			m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
			m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
			m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
			m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
			m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
			m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);

			//设置标题
			myPane.Title.IsVisible = false;
			//左边Y轴的名称，设置不可见
			myPane.YAxis.Title.IsVisible = false;
			//左边Y轴的名称， 的格式内容
			myPane.YAxis.Title.Text = "第一条Y轴标题";
			// 设置刻度也文字大小
			myPane.YAxis.Scale.FontSpec.Size = fontSize;
			//Y轴刻度的显示的格式
			myPane.YAxis.Scale.Format = "F0";
			myPane.YAxis.Scale.Mag = 0;
			//显示Y轴零线
			myPane.YAxis.MajorGrid.IsZeroLine = true;
			myPane.YAxis.Scale.MaxGrace = 0;
			myPane.YAxis.Scale.MinGrace = 0;
			//设置Y轴的字体颜色
			myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
			myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
			//设置Y轴的轴线颜色
			myPane.YAxis.Color = Color.Red;

			myPane.XAxis.Scale.FontSpec.Size = fontSize;
			myPane.XAxis.Title.IsVisible = false;//X轴标题
			myPane.XAxis.Title.FontSpec.Size = fontSize;
			myPane.XAxis.Scale.Format = "#,#.######";
			myPane.XAxis.Scale.Mag = 0;
			//显示X轴零线
			myPane.XAxis.MajorGrid.IsZeroLine = true;
			myPane.XAxis.Scale.MaxGrace = 0;
			myPane.XAxis.Scale.MinGrace = 0;
			m_ZedGraphControl.AxisChange();
			m_ZedGraphControl.Invalidate();
			m_ZedGraphControl.Refresh();
			//设定按Delta时，鼠标的触摸线显示
			m_ZedGraphControl.IsShowCursorValues = false;
			//防止字体自动缩放
			m_ZedGraphControl.GraphPane.IsFontsScaled = false;

			this.Background = System.Windows.Media.Brushes.Transparent;
			m_IsLoaded = true;
			if (m_RiderToSetAfterLoad != null)
			{
				GraphRidersData = m_RiderToSetAfterLoad;
			}
			m_ZedGraphControl.IsShowCursorValues = true;
		}
		/// <summary>
		/// Like curveTwo, with a third blue curve from the ...New4 lists; all three curves share
		/// the primary Y axis.
		/// </summary>
		public void curveThree()
		{
			float fontSize = 10;
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			myPane.Legend.Position = ZedGraph.LegendPos.BottomFlushLeft;
			myPane.Legend.IsShowLegendSymbols = false;
			myPane.Legend.FontSpec.Size = fontSize;
			//清除曲线
			myPane.CurveList.Clear();
			//生成存放曲线的点
			PointPairList list = new PointPairList();
			PointPairList list2 = new PointPairList();
			PointPairList list3 = new PointPairList();
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew2.Count; i++)
			{
				double x = LanleRia.Parameter.xAxisDataNew2[i];
				double y = LanleRia.Parameter.yAxisDataNew2[i];
				list.Add(x, y);
			}
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew3.Count; i++)
			{
				double x2 = LanleRia.Parameter.xAxisDataNew3[i];
				double y2 = LanleRia.Parameter.yAxisDataNew3[i];
				list2.Add(x2, y2);
			}
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew4.Count; i++)
			{
				double x3 = LanleRia.Parameter.xAxisDataNew4[i];
				double y3 = LanleRia.Parameter.yAxisDataNew4[i];
				list3.Add(x3, y3);
			}
			// Generate curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);
			LineItem myCurve2 = myPane.AddCurve("",
				  list2, Color.Orange, SymbolType.None);
			LineItem myCurve3 = myPane.AddCurve("",
				  list3, Color.Blue, SymbolType.None);

			DetachChartHandlers();
			m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
			m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
			m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
			m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
			m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
			m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);

			//设置标题
			myPane.Title.IsVisible = false;
			//左边Y轴的名称，设置不可见
			myPane.YAxis.Title.IsVisible = false;
			//左边Y轴的名称， 的格式内容
			myPane.YAxis.Title.Text = "第一条Y轴标题";
			// 设置刻度也文字大小
			myPane.YAxis.Scale.FontSpec.Size = fontSize;
			//Y轴刻度的显示的格式
			myPane.YAxis.Scale.Format = "F0";
			myPane.YAxis.Scale.Mag = 0;
			//显示Y轴零线
			myPane.YAxis.MajorGrid.IsZeroLine = true;
			myPane.YAxis.Scale.MaxGrace = 0;
			myPane.YAxis.Scale.MinGrace = 0;
			//设置Y轴的字体颜色
			myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
			myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
			//设置Y轴的轴线颜色
			myPane.YAxis.Color = Color.Red;

			myPane.XAxis.Scale.FontSpec.Size = fontSize;
			myPane.XAxis.Title.IsVisible = false;//X轴标题
			myPane.XAxis.Title.FontSpec.Size = fontSize;
			myPane.XAxis.Scale.Format = "#,#.######";
			myPane.XAxis.Scale.Mag = 0;
			//显示X轴零线
			myPane.XAxis.MajorGrid.IsZeroLine = true;
			myPane.XAxis.Scale.MaxGrace = 0;
			myPane.XAxis.Scale.MinGrace = 0;
			m_ZedGraphControl.AxisChange();
			m_ZedGraphControl.Invalidate();
			m_ZedGraphControl.Refresh();
			//设定按Delta时，鼠标的触摸线显示
			m_ZedGraphControl.IsShowCursorValues = false;
			//防止字体自动缩放
			m_ZedGraphControl.GraphPane.IsFontsScaled = false;

			this.Background = System.Windows.Media.Brushes.Transparent;
			m_IsLoaded = true;
			if (m_RiderToSetAfterLoad != null)
			{
				GraphRidersData = m_RiderToSetAfterLoad;
			}
			m_ZedGraphControl.IsShowCursorValues = true;
		}
		/// <summary>
		/// Like curveThree, with a fourth black curve from the ...New5 lists; all four curves share
		/// the primary Y axis.
		/// </summary>
		public void curveFour()
		{
			float fontSize = 10;
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			myPane.Legend.Position = ZedGraph.LegendPos.BottomFlushLeft;
			myPane.Legend.IsShowLegendSymbols = false;
			myPane.Legend.FontSpec.Size = fontSize;
			//清除曲线
			myPane.CurveList.Clear();
			//生成存放曲线的点
			PointPairList list = new PointPairList();
			PointPairList list2 = new PointPairList();
			PointPairList list3 = new PointPairList();
			PointPairList list4 = new PointPairList();
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew2.Count; i++)
			{
				double x = LanleRia.Parameter.xAxisDataNew2[i];
				double y = LanleRia.Parameter.yAxisDataNew2[i];
				list.Add(x, y);
			}
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew3.Count; i++)
			{
				double x2 = LanleRia.Parameter.xAxisDataNew3[i];
				double y2 = LanleRia.Parameter.yAxisDataNew3[i];
				list2.Add(x2, y2);
			}
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew4.Count; i++)
			{
				double x3 = LanleRia.Parameter.xAxisDataNew4[i];
				double y3 = LanleRia.Parameter.yAxisDataNew4[i];
				list3.Add(x3, y3);
			}
			for (int i = 0; i < LanleRia.Parameter.yAxisDataNew5.Count; i++)
			{
				double x4 = LanleRia.Parameter.xAxisDataNew5[i];
				double y4 = LanleRia.Parameter.yAxisDataNew5[i];
				list4.Add(x4, y4);
			}
			// Generate curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);
			LineItem myCurve2 = myPane.AddCurve("",
				  list2, Color.Orange, SymbolType.None);
			LineItem myCurve3 = myPane.AddCurve("",
				  list3, Color.Blue, SymbolType.None);
			LineItem myCurve4 = myPane.AddCurve("",
				  list4, Color.Black, SymbolType.None);
			DetachChartHandlers();

			m_ZedGraphControl.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
			m_ZedGraphControl.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
			m_ZedGraphControl.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
			m_ZedGraphControl.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
			m_ZedGraphControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
			m_ZedGraphControl.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);

			//设置标题
			myPane.Title.IsVisible = false;
			//左边Y轴的名称，设置不可见
			myPane.YAxis.Title.IsVisible = false;
			//左边Y轴的名称， 的格式内容
			myPane.YAxis.Title.Text = "第一条Y轴标题";
			// 设置刻度也文字大小
			myPane.YAxis.Scale.FontSpec.Size = fontSize;
			//Y轴刻度的显示的格式
			myPane.YAxis.Scale.Format = "F0";
			myPane.YAxis.Scale.Mag = 0;
			//显示Y轴零线
			myPane.YAxis.MajorGrid.IsZeroLine = true;
			myPane.YAxis.Scale.MaxGrace = 0;
			myPane.YAxis.Scale.MinGrace = 0;
			//设置Y轴的字体颜色
			myPane.YAxis.Scale.FontSpec.FontColor = Color.Red;
			myPane.YAxis.Title.FontSpec.FontColor = Color.Red;
			//设置Y轴的轴线颜色
			myPane.YAxis.Color = Color.Red;

			myPane.XAxis.Scale.FontSpec.Size = fontSize;
			myPane.XAxis.Title.IsVisible = false;//X轴标题
			myPane.XAxis.Title.FontSpec.Size = fontSize;
			myPane.XAxis.Scale.Format = "#,#.######";
			myPane.XAxis.Scale.Mag = 0;
			//显示X轴零线
			myPane.XAxis.MajorGrid.IsZeroLine = true;
			myPane.XAxis.Scale.MaxGrace = 0;
			myPane.XAxis.Scale.MinGrace = 0;
			m_ZedGraphControl.AxisChange();
			m_ZedGraphControl.Invalidate();
			m_ZedGraphControl.Refresh();
			//设定按Delta时，鼠标的触摸线显示
			m_ZedGraphControl.IsShowCursorValues = false;
			//防止字体自动缩放
			m_ZedGraphControl.GraphPane.IsFontsScaled = false;

			this.Background = System.Windows.Media.Brushes.Transparent;
			m_IsLoaded = true;
			if (m_RiderToSetAfterLoad != null)
			{
				GraphRidersData = m_RiderToSetAfterLoad;
			}
			m_ZedGraphControl.IsShowCursorValues = true;
		}
		/// <summary>
		/// Plots every value of chartDataMutiY as one red curve and sets the Y max to 110% of the
		/// largest value: a maximum of 50 gives 55. The curve is appended to what the pane already
		/// holds.
		/// </summary>
		public void MutiYAxis1()
		{
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			PointPairList list = new PointPairList();
			// yAxisList1MutiY is shared static state, so clearing and refilling it here also
			// changes what other readers see.
			LanleRia.Parameter.yAxisList1MutiY.Clear();
			for (int i = 0; i < LanleRia.Parameter.chartDataMutiY.Count; i++)
			{
				LanleRia.Parameter.yAxisList1MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			// xAxisListMutiY must hold at least as many entries as chartDataMutiY. An empty data
			// list makes Max() throw InvalidOperationException.
			for (int i = 0; i < LanleRia.Parameter.yAxisList1MutiY.Count; i++)
			{
				list.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList1MutiY[i]);
			}
			// Generate a red curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);

			// Show the x axis grid
			myPane.XAxis.MajorGrid.IsVisible = true;
			// Manually set the axis range
			myPane.YAxis.Scale.Max = LanleRia.Parameter.yAxisList1MutiY.Max() * 1.1;

			m_ZedGraphControl.GraphPane.Chart.Fill = new Fill(Color.White,
			Color.LightGoldenrodYellow,
			45.0F);
			m_ZedGraphControl.AxisChange();
		}
		/// <summary>
		/// Splits chartDataMutiY in half into a red curve on the Y axis and an orange curve on the
		/// first Y2 axis, with each axis max at 110% of its half's largest value.
		/// </summary>
		public void MutiYAxis2()
		{
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			PointPairList list = new PointPairList();
			PointPairList list2 = new PointPairList();
			LanleRia.Parameter.yAxisList1MutiY.Clear();
			LanleRia.Parameter.yAxisList2MutiY.Clear();
			// The split uses integer division: 11 values give indices 0..4 and 5..10, and only the
			// first 5 of the second half are plotted, because the loop below runs to the first
			// half's count.
			for (int i = 0; i < LanleRia.Parameter.chartDataMutiY.Count / 2; i++)
			{
				LanleRia.Parameter.yAxisList1MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = LanleRia.Parameter.chartDataMutiY.Count / 2; i < LanleRia.Parameter.chartDataMutiY.Count; i++)
			{
				LanleRia.Parameter.yAxisList2MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = 0; i < LanleRia.Parameter.yAxisList1MutiY.Count; i++)
			{
				list.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList1MutiY[i]);
				list2.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList2MutiY[i]);
			}
			// Generate a red curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);

			// Generate an orange curve on the Y2 axis
			myCurve = myPane.AddCurve("",
				 list2, Color.Orange, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;
			// IsY2Axis with YAxisIndex 0 places this curve on the first axis in Y2AxisList.
			myCurve.YAxisIndex = 0;

			// Manually set the axis range
			myPane.YAxis.Scale.Max = LanleRia.Parameter.yAxisList1MutiY.Max() * 1.1;

			myPane.Y2Axis.Scale.Max = LanleRia.Parameter.yAxisList2MutiY.Max() * 1.1;

			m_ZedGraphControl.GraphPane.Chart.Fill = new Fill(Color.White,
			Color.LightGoldenrodYellow,
			45.0F);

			m_ZedGraphControl.AxisChange();
		}
		/// <summary>
		/// Splits chartDataMutiY into thirds, red on Y, orange on the first Y2 axis and blue on the
		/// second, each axis max at 110% of its own part.
		/// </summary>
		public void MutiYAxis3()
		{
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			PointPairList list = new PointPairList();
			PointPairList list2 = new PointPairList();
			PointPairList list3 = new PointPairList();
			LanleRia.Parameter.yAxisList1MutiY.Clear();
			LanleRia.Parameter.yAxisList2MutiY.Clear();
			LanleRia.Parameter.yAxisList3MutiY.Clear();
			// With 10 values, Count / 3 is 3, so the ranges are 0..2, 3..5 and 6..9. The third
			// list gets 4 values, but only 3 are plotted, because the loop runs to the first
			// list's count.
			for (int i = 0; i < LanleRia.Parameter.chartDataMutiY.Count / 3; i++)
			{
				LanleRia.Parameter.yAxisList1MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = LanleRia.Parameter.chartDataMutiY.Count / 3; i < LanleRia.Parameter.chartDataMutiY.Count / 3 * 2; i++)
			{
				LanleRia.Parameter.yAxisList2MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = LanleRia.Parameter.chartDataMutiY.Count / 3 * 2; i < LanleRia.Parameter.chartDataMutiY.Count; i++)
			{
				LanleRia.Parameter.yAxisList3MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			// Fewer than 3 values leave the first list empty, so nothing is plotted and the first
			// Max() below throws InvalidOperationException.
			for (int i = 0; i < LanleRia.Parameter.yAxisList1MutiY.Count; i++)
			{
				list.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList1MutiY[i]);
				list2.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList2MutiY[i]);
				list3.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList3MutiY[i]);
			}
			// Generate a red curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);

			// Generate an orange curve on the Y2 axis
			myCurve = myPane.AddCurve("",
				 list2, Color.Orange, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;
			myCurve.YAxisIndex = 0;

			// Generate a blue curve on the second Y2 axis
			myCurve = myPane.AddCurve("",
				 list3, Color.Blue, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;
			// YAxisIndex 1 points at the second Y2 axis, which is made to exist further down
			// before AxisChange runs.
			myCurve.YAxisIndex = 1;

			// Manually set the axis range
			myPane.YAxis.Scale.Max = LanleRia.Parameter.yAxisList1MutiY.Max() * 1.1;

			myPane.Y2Axis.Scale.Max = LanleRia.Parameter.yAxisList2MutiY.Max() * 1.1;

			// The maximum goes on the pane's second Y2 axis, which the blue curve uses; the axis
			// is added when missing.
			while (myPane.Y2AxisList.Count < 2)
				myPane.Y2AxisList.Add(new ZedGraph.Y2Axis());
			ZedGraph.Y2Axis extraAxis2 = myPane.Y2AxisList[1];
			extraAxis2.Scale.Max = Parameter.yAxisList3MutiY.Max() * 1.1;
			myPane.Chart.Fill = new Fill(Color.White,
			Color.LightGoldenrodYellow,
			45.0F);

			m_ZedGraphControl.AxisChange();
		}
		/// <summary>
		/// Splits chartDataMutiY into quarters across four curves: red on Y and orange, blue and
		/// black on the first three Y2 axes, each with its own 110% max.
		/// </summary>
		public void MutiYAxis4()
		{
			GraphPane myPane = m_ZedGraphControl.GraphPane;

			PointPairList list = new PointPairList();
			PointPairList list2 = new PointPairList();
			PointPairList list3 = new PointPairList();
			PointPairList list4 = new PointPairList();
			LanleRia.Parameter.yAxisList1MutiY.Clear();
			LanleRia.Parameter.yAxisList2MutiY.Clear();
			LanleRia.Parameter.yAxisList3MutiY.Clear();
			LanleRia.Parameter.yAxisList4MutiY.Clear();
			// With 10 values, Count / 4 is 2, so the ranges are 0..1, 2..3, 4..5 and 6..9; the
			// last list gets 4 values, but only 2 are plotted.
			for (int i = 0; i < LanleRia.Parameter.chartDataMutiY.Count / 4; i++)
			{
				LanleRia.Parameter.yAxisList1MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = LanleRia.Parameter.chartDataMutiY.Count / 4; i < LanleRia.Parameter.chartDataMutiY.Count / 4 * 2; i++)
			{
				LanleRia.Parameter.yAxisList2MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = LanleRia.Parameter.chartDataMutiY.Count / 4 * 2; i < LanleRia.Parameter.chartDataMutiY.Count / 4 * 3; i++)
			{
				LanleRia.Parameter.yAxisList3MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = LanleRia.Parameter.chartDataMutiY.Count / 4 * 3; i < LanleRia.Parameter.chartDataMutiY.Count; i++)
			{
				LanleRia.Parameter.yAxisList4MutiY.Add(LanleRia.Parameter.chartDataMutiY[i]);
			}
			for (int i = 0; i < LanleRia.Parameter.yAxisList1MutiY.Count; i++)
			{
				list.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList1MutiY[i]);
				list2.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList2MutiY[i]);
				list3.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList3MutiY[i]);
				list4.Add(LanleRia.Parameter.xAxisListMutiY[i], LanleRia.Parameter.yAxisList4MutiY[i]);
			}
			// Generate a red curve
			LineItem myCurve = myPane.AddCurve("",
				  list, Color.Red, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);

			// Generate an orange curve on the Y2 axis
			myCurve = myPane.AddCurve("",
				 list2, Color.Orange, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;
			myCurve.YAxisIndex = 0;

			// Generate a blue curve on the second Y2 axis
			myCurve = myPane.AddCurve("",
				 list3, Color.Blue, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;
			myCurve.YAxisIndex = 1;

			// Generate a black curve on the third Y2 axis
			myCurve = myPane.AddCurve("",
				 list4, Color.Black, SymbolType.None);
			myCurve.Symbol.Fill = new Fill(Color.White);
			myCurve.IsY2Axis = true;
			// YAxisIndex 2 needs a third Y2 axis, which is added below when missing.
			myCurve.YAxisIndex = 2;

			// Manually set the axis range
			myPane.YAxis.Scale.Max = LanleRia.Parameter.yAxisList1MutiY.Max() * 1.1;

			myPane.Y2Axis.Scale.Max = LanleRia.Parameter.yAxisList2MutiY.Max() * 1.1;

			// The blue and black curves use the pane's second and third Y2 axes, which are added
			// when missing.
			while (myPane.Y2AxisList.Count < 3)
				myPane.Y2AxisList.Add(new ZedGraph.Y2Axis());
			ZedGraph.Y2Axis extraAxis2 = myPane.Y2AxisList[1];
			extraAxis2.Scale.Max = LanleRia.Parameter.yAxisList3MutiY.Max() * 1.1;
			ZedGraph.Y2Axis extraAxis3 = myPane.Y2AxisList[2];
			extraAxis3.Scale.Max = LanleRia.Parameter.yAxisList4MutiY.Max() * 1.1;

			m_ZedGraphControl.GraphPane.Chart.Fill = new Fill(Color.White,
			Color.LightGoldenrodYellow,
			45.0F);

			m_ZedGraphControl.AxisChange();
		}
		/// <summary>
		/// Recalculates the axes from the current data, then Refresh repaints at once, without
		/// waiting for the next paint.
		/// </summary>
		public void reFresh()
		{
			m_ZedGraphControl.AxisChange();
			m_ZedGraphControl.Invalidate();
			m_ZedGraphControl.Refresh();
		}
		public void clearChart()
		{
			// Removes curves and graph objects such as text and lines; the axes, scales, styling
			// and handlers stay.
			GraphPane myPane = m_ZedGraphControl.GraphPane;
			myPane.CurveList.Clear();
			myPane.GraphObjList.Clear();
		}

		#endregion 

		#region Private Methods
		/// <summary>
		/// Removing a delegate that was never subscribed does nothing, so this can run before the
		/// first attach.
		/// </summary>
		private void DetachChartHandlers()
		{
			m_ZedGraphControl.MouseMoveEvent -= new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseMoveEvent);
			m_ZedGraphControl.MouseDownEvent -= new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
			m_ZedGraphControl.MouseUpEvent -= new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
			m_ZedGraphControl.ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(this.MyContextMenuBuilder);
			m_ZedGraphControl.MouseWheel -= new System.Windows.Forms.MouseEventHandler(this.zedGraphControl1_MouseWheel);
			m_ZedGraphControl.ZoomEvent -= new ZedGraphControl.ZoomEventHandler(this.ZoomEventHandler);
		}
		/// <summary>
		/// Resets the shared reload flag and Y axis count and lockNum, then clears only the graph
		/// objects, leaving the curves. It runs directly on the timer's thread.
		/// </summary>
		private void WaitCommand_9000(object sender, ElapsedEventArgs e)//clearChart
		{
			Parameter.osciReload = false;
			Parameter.YAxisNum = 0;
			lockNum = 0;

			GraphPane myPane = m_ZedGraphControl.GraphPane;
			myPane.GraphObjList.Clear();
		}
		private void WaitCommand_9001(object sender, ElapsedEventArgs e)
		{
			// Runs MutiYAxis3 directly on the timer's thread.
			MutiYAxis3();
		}
		/// <summary>
		/// Runs on a thread-pool thread and does all chart work through Dispatcher.Invoke, because
		/// the pane and WPF labels belong to the UI thread.
		/// </summary>
		private void WaitCommand_9002(object sender, System.Timers.ElapsedEventArgs e)
		{
			this.Dispatcher.Invoke(new Action(() => {
				// The graph is cleared once per test cycle; later passes in the same cycle skip
				// this, because the curve routines clear the curves themselves.
				if (lockNum == 0)
				{
					clearChart();//画曲线前，先执行
					lockNum++;
				}
				// pNameNum picks how many curves to draw, from 1 to 4. Any other value draws
				// nothing, but the 3 s timer below still starts.
				if (LanleRia.Parameter.pNameNum == 1)
				{
					curveOne();//曲线一
				}
				else if (LanleRia.Parameter.pNameNum == 2)
				{
					curveTwo();//曲线二
				}
				else if (LanleRia.Parameter.pNameNum == 3)
				{
					curveThree();//曲线三
				}
				else if (LanleRia.Parameter.pNameNum == 4)
				{
					curveFour();//曲线四
				}
                //设置一个3s计时器让讯号结束
                System.Timers.Timer waitCommand_9003 = new System.Timers.Timer();
				// Each pass starts its own 3 s one-shot timer, and the first one to fire ends the
				// cycle.
				waitCommand_9003.Interval = 3000;
				waitCommand_9003.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_9003);
				waitCommand_9003.AutoReset = false;
				waitCommand_9003.Enabled = true;
				waitCommand_9003.Start();
			}));
		}
		/// <summary>
		/// Ends a test cycle. Clearing the flag stops the polling thread from scheduling more
		/// redraws, and lockNum goes back to 0 so that the next cycle clears the chart first.
		/// </summary>
		private void WaitCommand_9003(object sender, ElapsedEventArgs e)
		{
			LanleRia.Parameter.trigerTest = false;
			lockNum = 0;
		}
		#endregion
	}
}
