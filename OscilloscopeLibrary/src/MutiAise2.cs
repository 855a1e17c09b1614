/*
 * Declares two handler signatures that identify the chart by name and X axis title, then pass a
 * RectangleF or MouseEventArgs.
 */
using System.Drawing;
using ZedGraph;
using System.Windows.Forms;
using PriveVel;

namespace OscilloscopeLibrary
{
	#region delegates

	public delegate void MutiAisel2ZoomEventHandler(string chartName, string xAxisTitle, RectangleF zoomRect);
	public delegate void MutiAisel2MouseEventHandler(string chartName, string xAxisTitle, MouseEventArgs e);

	#endregion

}
