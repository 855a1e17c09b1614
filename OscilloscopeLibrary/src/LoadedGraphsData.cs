/*
 * Keeps one process-wide registry that maps string keys to GraphData bundles. Each bundle holds
 * chart data, a data-source list, an uploaded data header and about data. GraphData's copy
 * constructor builds new list items from each source item and assigns the header and about data
 * directly. Entries must be created with Add, because the indexer reads and writes only keys that
 * already exist.
 */
using System.Collections.Generic;
using ZedGraph;
using System.Xml.Serialization;
using PriveVel;

namespace OscilloscopeLibrary
{
    public class LoadedGraphsData
    {
        public class GraphData
        {
            //! chart data list
            private List<ChartData> chartDataList;
            //! channel data list
            private List<ChartDataSource> dataSourceList;

            FenreRelUploadedDataHeader uploadedDataHeader;

            GraphAboutData graphAboutData;
            public GraphData() { }
            /// <summary>
            /// The other object and both of its lists must be non-null, or the loops throw
            /// NullReferenceException.
            /// </summary>
            public GraphData(GraphData other)
            {
                DataSourceList = new List<ChartDataSource>();
                foreach (ChartDataSource dt in other.DataSourceList)
                {
                    DataSourceList.Add(new ChartDataSource(dt));
                }
                ChartDataList = new List<ChartData>();
                foreach (ChartData dt in other.ChartDataList)
                {
                    ChartDataList.Add(new ChartData(dt));
                }
                UploadedDataHeader = other.UploadedDataHeader;
                GraphAboutData = other.GraphAboutData;
            }

            public List<ChartData> ChartDataList { get => chartDataList; set => chartDataList = value; }
            public List<ChartDataSource> DataSourceList { get => dataSourceList; set => dataSourceList = value; }
            public FenreRelUploadedDataHeader UploadedDataHeader { get => uploadedDataHeader; set => uploadedDataHeader = value; }
            public GraphAboutData GraphAboutData { get => graphAboutData; set => graphAboutData = value; }
        }

        private static LoadedGraphsData m_Instance;
        private Dictionary<string, GraphData> m_GraphParentToGraphData;

        private LoadedGraphsData() 
        {
            m_GraphParentToGraphData = new Dictionary<string, GraphData>();
        }

        /// <summary>
        /// Creates the single instance on first read, and later reads return that same object.
        /// </summary>
        public static LoadedGraphsData Instance
        {
            get 
            {
                if (m_Instance == null)
                    m_Instance = new LoadedGraphsData();
                return m_Instance; 
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key and ArgumentNullException on
        /// a null key.
        /// </summary>
        public void Add(string key, GraphData value)
        {
            m_GraphParentToGraphData.Add(key, value);
        }

        public bool IsContains(string key)
        {
            return m_GraphParentToGraphData.ContainsKey(key);
        }

        /// <summary>
        /// A null or absent key returns null on get and is silently ignored on set, so this["a"] =
        /// g does nothing until Add("a", ...) has run.
        /// </summary>
        public GraphData this[string key] 
        {
            get
            {
                if (key == null || m_GraphParentToGraphData.ContainsKey(key) == false)
                    return null;
                return m_GraphParentToGraphData[key];
            }
            set
            {
                if (key == null || m_GraphParentToGraphData.ContainsKey(key) == false)
                    return;
                m_GraphParentToGraphData[key] = value;
            }
        }

        public int Count { get { return m_GraphParentToGraphData.Count; } }

        /// <summary>
        /// An absent key is a no-op, but a null key still throws from ContainsKey.
        /// </summary>
        public void Remove(string key) 
        {
            if (m_GraphParentToGraphData.ContainsKey(key))
                m_GraphParentToGraphData.Remove(key);
        }
    }
}
