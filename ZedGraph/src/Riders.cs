using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZedGraph
{
	/// <summary>
	/// One EllipseRider per curve that has a PointPairList of two points or more, in curve-list
	/// order. INDEPENDENT riders move one by one; CONNECTED riders share one X, kept within the X
	/// range common to all those curves, and dragging one moves them all.
	/// </summary>
	public class Riders
	{
		#region some privates memebrs
		private GraphRidersType m_Type;
		private GraphPane m_Pane;
		private List<EllipseRider> m_Riders = new List<EllipseRider>();
		private double m_MinX, m_MaxX;
		#endregion

		#region constrctor
		/// <summary>
		/// Throws Riders_XForAllCurvesNotFound_Exception for CONNECTED riders when the curves have
		/// no common X.
		/// </summary>
		public Riders(GraphPane pane, GraphRidersType type)
		{
			m_Pane = pane;
			m_Type = type;
			List<CurveItem> curves = pane.CurveList.Where(c => c.Points is PointPairList && c.Points.Count > 1).ToList();
			if (IsConnected)
			{
				if (curves.Count == 0)
					throw new Riders_XForAllCurvesNotFound_Exception();
				m_MinX = curves.Max(c => ((PointPairList)c.Points).Min(p => p.X));
				m_MaxX = curves.Min(c => ((PointPairList)c.Points).Max(p => p.X));
				if (m_MinX > m_MaxX)
					throw new Riders_XForAllCurvesNotFound_Exception();
			}
			foreach (CurveItem curve in curves)
				m_Riders.Add(new EllipseRider(curve, pane, type));
			if (IsConnected)
				MoveAllTo(m_Riders[0].CurrentX);
		}
		#endregion

		private bool IsConnected { get => m_Type == GraphRidersType.CONNECTED; }

		/// <summary>The riders' X positions, in curve order.</summary>
		public List<double> RidersPositions
		{
			get => m_Riders.Select(rider => rider.CurrentX).ToList();
			set
			{
				if (value == null)
					return;
				if (IsConnected && value.Count > 0)
					MoveAllTo(value[0]);
				else if (!IsConnected)
					for (int i = 0; i < Math.Min(value.Count, m_Riders.Count); i++)
						m_Riders[i].SetRiderPositionByX(value[i]);
			}
		}

		#region Events handlers
		public bool Marker_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
		{
			return m_Riders.Any(rider => rider.Marker_MouseDownEvent(sender, e));
		}

		public bool Marker_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
		{
			bool isHandled = false;
			foreach (EllipseRider rider in m_Riders)
				isHandled |= rider.Marker_MouseUpEvent(sender, e);
			return isHandled;
		}

		/// <summary>isMouseOver is true when the mouse is on any rider; returns true when one moved.</summary>
		public bool Marker_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e, ref bool isMouseOver)
		{
			bool isMoved = false;
			foreach (EllipseRider rider in m_Riders)
			{
				bool isOver = false;
				if (rider.Marker_MouseMoveEvent(sender, e, ref isOver))
				{
					isMoved = true;
					if (IsConnected)
						MoveAllTo(rider.CurrentX);
				}
				isMouseOver |= isOver;
			}
			return isMoved;
		}

		public void ZoomEventHandler(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
		{
			foreach (EllipseRider rider in m_Riders)
				rider.ZoomEventHandler(sender, oldState, newState);
		}
		#endregion

		public void Clear()
		{
			foreach (EllipseRider rider in m_Riders.Where(r => m_Pane.GraphObjList.Contains(r)))
				rider.Clear();
			m_Riders.Clear();
		}

		private void MoveAllTo(double x)
		{
			x = Math.Max(m_MinX, Math.Min(m_MaxX, x));
			foreach (EllipseRider rider in m_Riders)
				rider.SetRiderPositionByX(x);
		}
	}
}
