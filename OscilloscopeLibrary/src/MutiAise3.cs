/*
 * Declares two handler signatures that identify the chart by name and X axis title, then pass a
 * RectangleF or MouseEventArgs.
 */
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using PriveVel;

namespace OscilloscopeLibrary
{
	#region Delegates

	public delegate void MutiAisel3ZoomEventHandler(string chartName, string xAxisTitle, RectangleF zoomRect);
	public delegate void MutiAisel3MouseEventHandler(string chartName, string xAxisTitle, MouseEventArgs e);

	#endregion

}
