using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace ZedGraph
{
	/// <summary>
	/// Two marker lines on a pane, a major (solid red) and a minor (dashed blue): vertical lines at
	/// MajorX/MinorX for GraphMarkersType.X, horizontal lines at MajorY/MinorY for Y. The lines
	/// are placed in scale units on their axis and in chart fractions across it, so they span the
	/// chart at any zoom. Either line can be dragged with the left button.
	/// </summary>
	public class Markers
	{
		#region some privates memebrs
		private const int HitPixels = 4;
		private GraphPane m_Pane;
		private GraphMarkersType m_MarkersType;
		private LineObj m_MajorLine = new LineObj(Color.Red, 0, 0, 0, 0);
		private LineObj m_MinorLine = new LineObj(Color.Blue, 0, 0, 0, 0);
		private LineObj m_MovingLine;
		#endregion

		public event MarkersDeltaChangedEvent MarkersDeltaChanged;

		#region constrctor
		/// <summary>Starts the markers at a third and two thirds of the visible range.</summary>
		public Markers(GraphPane pane, GraphMarkersType type)
		{
			m_Pane = pane;
			m_MarkersType = type;
			m_MinorLine.Line.Style = DashStyle.Dash;
			m_MajorLine.IsClippedToChartRect = m_MinorLine.IsClippedToChartRect = true;
			ResetPosition();
		}

		public Markers(GraphPane pane, GraphMarkersType type, double majorX, double majorY, double minorX, double minorY)
			: this(pane, type)
		{
			MajorX = majorX;
			MajorY = majorY;
			MinorX = minorX;
			MinorY = minorY;
			Redraw();
		}
		#endregion

		public GraphMarkersType MarkersType { get => m_MarkersType; }
		public double MajorX { get; private set; }
		public double MajorY { get; private set; }
		public double MinorX { get; private set; }
		public double MinorY { get; private set; }
		private bool IsX { get => m_MarkersType == GraphMarkersType.X; }

		#region Events handlers
		public bool Marker_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
		{
			m_MovingLine = e.Button == MouseButtons.Left ? HitLine(e) : null;
			return m_MovingLine != null;
		}

		/// <summary>Returns true only when this release ends a drag.</summary>
		public bool Marker_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
		{
			bool wasMoving = m_MovingLine != null;
			m_MovingLine = null;
			return wasMoving;
		}

		/// <summary>
		/// isMouseOver tells whether the mouse is on a line (for the resize cursor). While a line
		/// is dragged it follows the mouse within the visible range, and true is returned.
		/// </summary>
		public bool Marker_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e, ref bool isMouseOver)
		{
			isMouseOver = m_MovingLine != null || HitLine(e) != null;
			if (m_MovingLine == null)
				return false;

			double x, y;
			m_Pane.ReverseTransform(new PointF(e.X, e.Y), out x, out y);
			Scale scale = IsX ? m_Pane.XAxis.Scale : m_Pane.YAxis.Scale;
			double value = Math.Max(scale.Min, Math.Min(scale.Max, IsX ? x : y));
			bool isMajor = m_MovingLine == m_MajorLine;
			if (IsX && isMajor) MajorX = value;
			else if (IsX) MinorX = value;
			else if (isMajor) MajorY = value;
			else MinorY = value;

			Redraw();
			UpdateDeltaChanged();
			return true;
		}

		/// <summary>
		/// The lines are held in scale units and chart fractions, so a zoom needs no change here.
		/// </summary>
		public void ZoomEventHandler(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
		{
		}
		#endregion

		/// <summary>Raises MarkersDeltaChanged with the current positions.</summary>
		public void UpdateDeltaChanged()
		{
			if (MarkersDeltaChanged == null)
				return;
			double major = IsX ? MajorX : MajorY;
			List<double> crossPoints = m_Pane.CurveList.Select(curve => CrossPoint(curve.Points, major)).ToList();
			if (crossPoints.All(double.IsNaN))
				crossPoints = null;
			MarkersDeltaChanged(this, new MarkersDeltaChanged_EventArgs(new PointPair(MajorX, MajorY),
				IsX ? MinorX - MajorX : MinorY - MajorY, crossPoints));
		}

		public void ResetPosition()
		{
			Scale x = m_Pane.XAxis.Scale, y = m_Pane.YAxis.Scale;
			MajorX = x.Min + (x.Max - x.Min) / 3;
			MinorX = x.Min + (x.Max - x.Min) * 2 / 3;
			MajorY = y.Min + (y.Max - y.Min) / 3;
			MinorY = y.Min + (y.Max - y.Min) * 2 / 3;
			Redraw();
			UpdateDeltaChanged();
		}

		/// <summary>
		/// Puts the lines at the current positions, and back on the pane if its GraphObjList was
		/// cleared.
		/// </summary>
		public void Redraw()
		{
			SetLine(m_MajorLine, IsX ? MajorX : MajorY);
			SetLine(m_MinorLine, IsX ? MinorX : MinorY);
		}

		public void Clear()
		{
			m_Pane.GraphObjList.Remove(m_MajorLine);
			m_Pane.GraphObjList.Remove(m_MinorLine);
		}

		private void SetLine(LineObj line, double value)
		{
			line.Location = IsX
				? new Location(value, 0, 0, 1, CoordType.XScaleYChartFraction, AlignH.Left, AlignV.Top)
				: new Location(0, value, 1, 0, CoordType.XChartFractionYScale, AlignH.Left, AlignV.Top);
			if (!m_Pane.GraphObjList.Contains(line))
				m_Pane.GraphObjList.Add(line);
		}

		/// <summary>The line within HitPixels of the mouse inside the chart, else null.</summary>
		private LineObj HitLine(MouseEventArgs e)
		{
			if (!m_Pane.Chart.Rect.Contains(e.X, e.Y))
				return null;
			foreach (LineObj line in new[] { m_MajorLine, m_MinorLine })
			{
				PointF pos = m_Pane.GeneralTransform(line.Location.X, line.Location.Y, line.Location.CoordinateFrame);
				if (Math.Abs(IsX ? pos.X - e.X : pos.Y - e.Y) <= HitPixels)
					return line;
			}
			return null;
		}

		/// <summary>
		/// Linear interpolation on the first segment the major marker crosses: the curve's Y at X
		/// for X markers, its X at Y for Y markers. NaN when no segment is crossed.
		/// </summary>
		private double CrossPoint(IPointList points, double value)
		{
			for (int i = 1; i < points.Count; i++)
			{
				PointPair a = points[i - 1], b = points[i];
				double from = IsX ? a.X : a.Y, to = IsX ? b.X : b.Y;
				if (from == to || (value - from) * (value - to) > 0)
					continue;
				double f = (value - from) / (to - from);
				return IsX ? a.Y + f * (b.Y - a.Y) : a.X + f * (b.X - a.X);
			}
			return double.NaN;
		}
	}
}
