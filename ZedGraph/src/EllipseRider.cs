using System;
using System.Drawing;
using System.Windows.Forms;

using System.Linq;
namespace ZedGraph

{
	public class EllipseRider : EllipseObj
	{
		#region some privates memebrs
		private CurveItem m_CurveToRide;


		private GraphPane m_Pane;

		private bool m_IsMoving;
		private TextObj m_RiderLable;
		private GraphRidersType m_Type;
		private double m_CurrentX;
		#endregion

		#region constrctor
		public EllipseRider(CurveItem curveToRide, GraphPane pane, GraphRidersType type)
		{
			m_CurveToRide = curveToRide;
			m_Pane = pane;
			m_Type = type;



			double altermaxX = m_Pane.XAxis.Scale.Max - m_Pane.XAxis.Scale.Min;

			double initpos;
			double leftPad;
			initpos = m_Pane.XAxis.Scale.Min + altermaxX / 2;
			// Starts the marker at the middle of the visible X range. Points must be a
			// PointPairList, or the cast throws.
			leftPad = ((PointPairList)m_CurveToRide.Points).InterpolateX(initpos);



			this.IsClippedToChartRect = true;


			this.Border.Color = m_CurveToRide.Color;



			m_RiderLable = new TextObj();
			m_RiderLable.IsClippedToChartRect = true;
			SetRiderPosition(initpos, leftPad);
			m_RiderLable.FontSpec.FontColor = m_CurveToRide.Color;

			pane.GraphObjList.Add(m_RiderLable);
			pane.GraphObjList.Add(this);
		}
		#endregion

		#region Events handlers


		/// <summary>
		/// Returns true only when this release ends a drag, so the caller knows the event was
		/// consumed.
		/// </summary>
		public bool Marker_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
		{
			if (m_IsMoving)
			{
				m_IsMoving = false;

				return true;
			}
			else
				return false;

		}

		public bool Marker_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
		{

			if (IsPointOnMarker(e.X, e.Y))
			{
				m_IsMoving = true;
			}

			return m_IsMoving;

		}

		/// <summary>
		/// Movement is limited to the curve's own X data range. Outside it the marker stays where
		/// it last was. Max and Min throw on an empty point list.
		/// </summary>
		public bool Marker_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e, ref bool isMouseOver)
		{
			isMouseOver = IsPointOnMarker(e.X, e.Y);

			var pts = (PointPairList)m_CurveToRide.Points;
			double maxX = pts.Max(a => a.X);
			double minX = pts.Min(a => a.X);


			//// if the mouse button moving then we can move the marker
			if (m_IsMoving)
			{
				//// Create a PointF to store the current mouse position
				PointF mousePosition = new PointF(e.X, e.Y);

				//// Determine where the mouse position lies on the x and y axis and store the result in double variables
				double mousePointX, mousePointY;
				m_Pane.ReverseTransform(mousePosition, out mousePointX, out mousePointY);


				if (mousePointX >= minX && mousePointX <= maxX)
				{
					double x = mousePointX;
					double y = ((PointPairList)m_CurveToRide.Points).InterpolateX(x);
					SetRiderPosition(x, y);
				}
			}


			return m_IsMoving;
		}

		public void ZoomEventHandler(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
		{
			double width, height;


			GetWidthAndHeight(out width, out height);

			// Recovers the marker centre from the old Location before the size is recomputed for
			// the new scale.
			double x = this.Location.X + this.Location.Width / 2;
			double y = this.Location.Y - this.Location.Height / 2;

			SetRiderPosition(x, y);
		}
		private void SetRiderPosition(double x, double y)
		{
			CurrentX = x;
			double width, height;


			GetWidthAndHeight(out width, out height);

			// The Y axis points up, so the top-left corner sits half a height above the centre.
			// IsPointOnMarker relies on this by testing downward from Location.Y.
			this.Location = new Location(x - width / 2, y + height / 2, width, height,
							  this.Location.CoordinateFrame, this.Location.AlignH, this.Location.AlignV);

			m_RiderLable.Text = x.ToString("E05") + ", " + y.ToString("E05");
			// The label sits one marker width right of the centre, e.g. 12.5 is shown as
			// 1.25000E+001.
			m_RiderLable.Location = new Location(x + width, y, this.Location.CoordinateFrame);
		}

		public void SetRiderPositionByX(double x)
		{
			double y = ((PointPairList)m_CurveToRide.Points).InterpolateX(x);
			SetRiderPosition(x, y);

		}
		/// <summary>
		/// Indicate whether a given point lies within the bounds of the marker
		/// </summary>
		/// <remarks>The mouse coordinates are in screen coordinates (since we received them in 
		/// a mouse event).  Convert them to user coordinates, and compare to the
		/// marker's current location.</remarks>
		/// <param name="x">mouse x coordinate</param>
		/// <param name="y">mouse y coordinate</param>
		/// <returns>true if the point lies within the marker</returns>
		public virtual bool IsPointOnMarker(double x, double y)
		{
			//create a PointF to store the current mouse position
			PointF position = new PointF((float)x, (float)y);

			//Determine where the mouse is located on the x and y axis and store the result in double varibles
			double mousePointX, mousePointY;
			m_Pane.ReverseTransform(position, out mousePointX, out mousePointY);

			//if the given x and y positions are inside the marker's bounds, return true
			if (mousePointX >= this.Location.X &&
				mousePointX <= this.Location.X + this.Location.Width &&
				mousePointY <= this.Location.Y &&
				mousePointY >= this.Location.Y - this.Location.Height)
			{
				return true;
			}

			//otherwise, return false because the given point lies outside the marker
			return false;
		}
		/// <summary>
		/// Converts a fixed on-screen size into user units, which keeps the marker the same pixel
		/// size at any zoom. wtmp and htmp are the chart area in pixels, so the result is always 10
		/// pixels. For example, an X scale of 0 to 100 drawn over 500 pixels gives 100 * (1000/500)
		/// / 100 = 2 units.
		/// </summary>
		private void GetWidthAndHeight(out double width, out double height)
		{
			PointF maxPos = m_Pane.GeneralTransform(m_Pane.XAxis.Scale.Min, m_Pane.YAxis.Scale.Max, CoordType.AxisXYScale);
			PointF minPos = m_Pane.GeneralTransform(m_Pane.XAxis.Scale.Max, m_Pane.YAxis.Scale.Min, CoordType.AxisXYScale);


			float wtmp = minPos.X - maxPos.X;
			float htmp = minPos.Y - maxPos.Y;

			double wratio = 1000.0 / wtmp;
			double hratio = 1000.0 / htmp;

			double altermaxX = m_Pane.XAxis.Scale.Max - m_Pane.XAxis.Scale.Min;
			double altermaxY = m_Pane.YAxis.Scale.Max - m_Pane.YAxis.Scale.Min;
			width = altermaxX * wratio / 100;
			height = altermaxY * hratio / 100;
		}

		#endregion

		/// <summary>
		/// Call this only once. A second call gets index -1, and RemoveAt throws.
		/// </summary>
		public void Clear()
		{
			int index = m_Pane.GraphObjList.IndexOf(this);
			m_Pane.GraphObjList.RemoveAt(index);
			index = m_Pane.GraphObjList.IndexOf(m_RiderLable);
			m_Pane.GraphObjList.RemoveAt(index);
		}
		public double CurrentX { get => m_CurrentX; set => m_CurrentX = value; }
		public CurveItem CurveToRide { get => m_CurveToRide; }
	}

}
