/*
 * Bundles a marker's data with the text shown for its Y positions, for passing to event handlers.
 */
namespace OscilloscopeLibrary
{
    public class CurrentMarkerDataEvent_Args
    {
        public MarkerData CurrentMarkerData;
        /// <summary>
        /// /y坐标显示内容
        /// </summary>
        public string YPositionsList;

        public CurrentMarkerDataEvent_Args(MarkerData currentMarkerData,string yPositionsList)
        {
            this.CurrentMarkerData = currentMarkerData;
            this.YPositionsList = yPositionsList;
        }
    }
}
