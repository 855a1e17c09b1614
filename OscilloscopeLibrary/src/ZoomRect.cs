/*
 * Rectangle kept as four edges; Width and Height are edge differences, e.g. Left 2, Right 5 gives
 * Width 3.
 */
namespace OscilloscopeLibrary
{
    public class ZoomRect
    {
        public double Left, Top, Right, Bottom;

        public double Width => Right- Left;

        public double Height => Bottom - Top;
    }
}
