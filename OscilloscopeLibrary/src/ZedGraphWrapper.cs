/*
 * Declares three handler signatures that identify the source chart by name and X axis title, then
 * pass a RectangleF, MouseEventArgs or FenreRelSimpleEventArgs.
 */
using System.Windows.Forms;
using System.Drawing;
using PriveVel;



namespace OscilloscopeLibrary
{
    #region delegates

    public delegate void ZedGraphWrapperZoomEventHandler(string chartName, string xAxisTitle, RectangleF zoomRect);
    public delegate void ZedGraphWrapperMouseEventHandler(string chartName, string xAxisTitle, MouseEventArgs e);
    public delegate void ZedGraphWrapperSimpleEventHandler(string chartName, string xAxisTitle, FenreRelSimpleEventArgs e);

    #endregion

}
