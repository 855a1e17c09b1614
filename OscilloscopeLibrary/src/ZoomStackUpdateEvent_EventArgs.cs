/*
 * Wraps a ZedGraph ZoomStateStack for ZoomStackUpdateEventHandler and does not derive from
 * System.EventArgs.
 */
namespace OscilloscopeLibrary
{
    public class ZoomStackUpdateEvent_EventArgs
    {

        private ZedGraph.ZoomStateStack ob;
        public ZedGraph.ZoomStateStack ZoomStateStackUpdate
        {
            set { ob = value; }

            get { return ob; }
        }

        public ZoomStackUpdateEvent_EventArgs(ZedGraph.ZoomStateStack zoomStateStackUpdate)
        {
            // The constructor stores the stack through the public setter, so handlers can also
            // replace the stack later.
            ZoomStateStackUpdate = zoomStateStackUpdate;
        }
    }
}
