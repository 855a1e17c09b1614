/*
 * Lists chart interaction modes as powers of two, so they combine bitwise.
 */
using System.Windows.Forms;

namespace OscilloscopeLibrary
{
    public enum ChartVisualModeTypes
    {
        Zoom   = 1,
        Pan    = 2,
        Measurment = 4,
        ConnectedX = 8
    }
}
