/*
 * Holds a rider type and the X positions of graph riders as plain properties with no checks; the
 * list is null until set.
 */
using System.Collections.Generic;
using ZedGraph;

namespace OscilloscopeLibrary
{
    public class RidersData
    {
        private GraphRidersType m_RiderType;
        public GraphRidersType RiderType
        {
            get { return m_RiderType; }
            set { m_RiderType = value; }
        }

        private List<double> m_RidersXPosition;
        public List<double> RidersXPosition
        {
            get { return m_RidersXPosition; }
            set { m_RidersXPosition = value; }
        }
    }
}
