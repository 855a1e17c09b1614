/*
 * Selects which axes a zoom affects; XY, being zero, is the default.
 */
using System.Windows.Forms;

namespace OscilloscopeLibrary
{
    public enum ChartZoomTypes
    {
        XY = 0,
        X = 1,
        Y = 2
    }
}
