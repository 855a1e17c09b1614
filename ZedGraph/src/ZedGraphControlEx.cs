using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZedGraph
{
	/// <summary>
	/// The ZedGraphControl of the oscilloscope panes: linked-X and measuring flags, resize cursors
	/// for markers and riders, the size of a zoom rectangle while it is dragged, mouse events
	/// replayed from linked charts, and marker values shown in the legend.
	/// </summary>
	public class ZedGraphControlEx : ZedGraphControl
	{
		#region some privates memebrs
		private bool m_IsSimulating;
		private bool m_IsDownHandled;
		private bool m_IsSizeWECursor;
		private bool m_IsSizeNSCursor;
		private GraphPane m_DragPane;
		private Point m_DragStart;
		private Point m_DragEnd;
		#endregion

		/// <summary>
		/// The panes' handlers. They are not called for simulated events, so a replayed event is
		/// handled by ZedGraph alone (zoom, pan) and is not sent on again.
		/// </summary>
		public new event ZedMouseEventHandler MouseDownEvent, MouseUpEvent, MouseMoveEvent;

		public ZedGraphControlEx()
		{
			base.MouseDownEvent += (sender, e) => m_IsDownHandled = Raise(MouseDownEvent, sender, e);
			base.MouseUpEvent += (sender, e) => Raise(MouseUpEvent, sender, e);
			base.MouseMoveEvent += (sender, e) => Raise(MouseMoveEvent, sender, e);
		}

		/// <summary>Set when this chart's X range follows the other linked charts.</summary>
		public bool IsConnectedX { get; set; }
		/// <summary>While set, a drag only measures (GetDragRectDelta) and does not zoom.</summary>
		public bool IsMeasuring { get; set; }
		public bool IsSizeWECursor { get => m_IsSizeWECursor; set { m_IsSizeWECursor = value; SetSizeCursor(); } }
		public bool IsSizeNSCursor { get => m_IsSizeNSCursor; set { m_IsSizeNSCursor = value; SetSizeCursor(); } }
		/// <summary>
		/// Texts drawn in the legend after the labels of the curves, in curve-list order; null
		/// for none.
		/// </summary>
		public List<string> CurvsPositionForMarkers { get; set; }

		/// <summary>
		/// The X and Y spans, in scale units, of the zoom rectangle being dragged; false when no
		/// drag is in progress.
		/// </summary>
		public bool GetDragRectDelta(out double deltaX, out double deltaY)
		{
			deltaX = deltaY = 0;
			if (m_DragPane == null)
				return false;
			double x1, y1, x2, y2;
			m_DragPane.ReverseTransform(m_DragStart, out x1, out y1);
			m_DragPane.ReverseTransform(m_DragEnd, out x2, out y2);
			deltaX = x2 - x1;
			deltaY = y2 - y1;
			return true;
		}

		public void MouseDownEventSimulation(ZedGraphControl sender, MouseEventArgs e) { Simulate(() => ZedGraphControl_MouseDown(sender, e)); }
		public void MouseUpEventSimulation(ZedGraphControl sender, MouseEventArgs e) { Simulate(() => ZedGraphControl_MouseUp(sender, e)); }
		public void MouseMoveEventSimulation(ZedGraphControl sender, MouseEventArgs e) { Simulate(() => ZedGraphControl_MouseMove(sender, e)); }

		/// <summary>Copies the image of one pane, with the marker values, to the clipboard.</summary>
		public void CopyToClip(GraphPane pane)
		{
			Image image = null;
			WithMarkerLabels(pane, () => image = pane.GetImage());
			Clipboard.SetImage(image);
		}

		/// <summary>
		/// Auto-scales the pane's axes. From the user (the menu's reset) it is RestoreScale(pane):
		/// an undo state is saved and ZoomEvent is raised; otherwise (new data) the axes are only
		/// fitted.
		/// </summary>
		public void RestoreScale(GraphPane pane, bool isFromUserRestore)
		{
			if (isFromUserRestore)
			{
				RestoreScale(pane);
				return;
			}
			using (Graphics g = CreateGraphics())
			{
				foreach (Axis axis in new Axis[] { pane.XAxis, pane.X2Axis }.Concat(pane.YAxisList).Concat(pane.Y2AxisList))
					axis.ResetAutoScale(pane, g);
			}
			Invalidate();
		}

		#region Events handlers
		protected override void OnMouseDown(MouseEventArgs e)
		{
			bool isHZoom = IsEnableHZoom, isVZoom = IsEnableVZoom;
			if (IsMeasuring)
				IsEnableHZoom = IsEnableVZoom = false;
			m_IsDownHandled = false;
			base.OnMouseDown(e);
			IsEnableHZoom = isHZoom;
			IsEnableVZoom = isVZoom;

			bool isZoomButton = (e.Button == ZoomButtons && ModifierKeys == ZoomModifierKeys)
				|| (e.Button == ZoomButtons2 && ModifierKeys == ZoomModifierKeys2);
			m_DragPane = !m_IsDownHandled && e.Clicks == 1 && (isHZoom || isVZoom) && isZoomButton ? MasterPane.FindChartRect(e.Location) : null;
			m_DragStart = m_DragEnd = e.Location;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			m_DragEnd = e.Location;
			base.OnMouseMove(e);
			SetSizeCursor();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			m_DragPane = null;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			WithMarkerLabels(GraphPane, () => base.OnPaint(e));
		}
		#endregion

		private bool Raise(ZedMouseEventHandler handler, ZedGraphControl sender, MouseEventArgs e)
		{
			return !m_IsSimulating && handler != null && handler(sender, e);
		}

		private void Simulate(Action handle)
		{
			m_IsSimulating = true;
			try { handle(); }
			finally { m_IsSimulating = false; }
		}

		/// <summary>ZedGraph sets its own cursor on each move; a resize cursor asked for wins.</summary>
		private void SetSizeCursor()
		{
			if (m_IsSizeWECursor)
				Cursor = Cursors.SizeWE;
			else if (m_IsSizeNSCursor)
				Cursor = Cursors.SizeNS;
		}

		/// <summary>Draws with CurvsPositionForMarkers added to the curve labels, then puts the labels back.</summary>
		private void WithMarkerLabels(GraphPane pane, Action draw)
		{
			CurveList curves = pane == null ? new CurveList() : pane.CurveList;
			List<string> labels = curves.Select(curve => curve.Label.Text).ToList();
			for (int i = 0; CurvsPositionForMarkers != null && i < Math.Min(curves.Count, CurvsPositionForMarkers.Count); i++)
				curves[i].Label.Text = (labels[i] + " " + CurvsPositionForMarkers[i]).Trim();
			try { draw(); }
			finally
			{
				for (int i = 0; i < curves.Count; i++)
					curves[i].Label.Text = labels[i];
			}
		}
	}
}
