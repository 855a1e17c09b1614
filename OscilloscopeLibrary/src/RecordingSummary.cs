using System.Collections.Generic;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// The timings of one recording, as name and value, in the order they were taken.
    /// </summary>
    public class RecordingSummary
    {
        private List<KeyValuePair<string, string>> m_Items = new List<KeyValuePair<string, string>>();

        public void Add(string name, string value)
        {
            m_Items.Add(new KeyValuePair<string, string>(name, value));
        }
    }
}
