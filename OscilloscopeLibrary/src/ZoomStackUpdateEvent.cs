/*
 * Handler signature for zoom stack updates, tagged with the chart name and X axis title.
 */
using ZedGraph;
using System.Windows.Forms;
using PriveVel;

namespace OscilloscopeLibrary
{
    public delegate void ZoomStackUpdateEventHandler(string chartName, string xAxisTitle, ZoomStackUpdateEvent_EventArgs e);
}
