using System.Windows.Forms;
using ZedGraph;
using PriveVel;

namespace OscilloscopeLibrary
{
	/// <summary>
	/// Handlers get the chart name, X axis title and a FenreRelSimpleEventArgs payload.
	/// </summary>
	public delegate void MutiAise13SimpleEventHandler(string chartName, string xAxisTitle, FenreRelSimpleEventArgs e);
}
