/*
 * Declares three handler signatures that identify the source chart by name and X axis title, then
 * pass a RectangleF, MouseEventArgs or FenreRelSimpleEventArgs.
 */
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using PriveVel;

namespace OscilloscopeLibrary
{
	#region Delegates

	public delegate void MutiAisel1ZoomEventHandler(string chartName, string xAxisTitle, RectangleF zoomRect);
	public delegate void MutiAisel1MouseEventHandler(string chartName, string xAxisTitle, MouseEventArgs e);
	public delegate void MutiAisel1SimpleEventHandler(string chartName, string xAxisTitle, FenreRelSimpleEventArgs e);

	#endregion

}
