/*
 * Internal axis selector holding the same names and values as the public ChartZoomTypes enum.
 */
using System.Windows.Forms;

namespace OscilloscopeLibrary
{
   internal enum ZoomMode{
        XY = 0,
        X = 1,
        Y = 2
    }
}
