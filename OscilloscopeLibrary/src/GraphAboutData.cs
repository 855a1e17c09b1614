namespace OscilloscopeLibrary
{
    /// <summary>
    /// The notes a graph file keeps about its recording.
    /// </summary>
    public class GraphAboutData
    {
        public string GraphComment { get; set; }
        public string RecordingTime { get; set; }
        public string ControllerType { get; set; }
        public string ControllerFwVersion { get; set; }
        public string UserName { get; set; }
        public string ClientName { get; set; }
        public string ProjectName { get; set; }
    }
}
