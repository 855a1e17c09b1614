/*
 * Stores a marker type with major and minor X and Y values. It checks whether a Markers object
 * matches, comparing only the value pair that the type selects.
 */
using ZedGraph;
using System.Xml.Serialization;

namespace OscilloscopeLibrary
{
    public class MarkerData
    {
        //! markers type
        private GraphMarkersType markersType;
        //! Major X value
        private double majorX;
        //! Major Y value
        private double majorY;
        //! Minor X value
        private double minorX;
        //! Minor Y value
        private double minorY;

        public GraphMarkersType MarkersType { get => markersType; set => markersType = value; }
        public double MajorX { get => majorX; set => majorX = value; }
        public double MajorY { get => majorY; set => majorY = value; }
        public double MinorX { get => minorX; set => minorX = value; }
        public double MinorY { get => minorY; set => minorY = value; }

        /// <summary>
        /// A null markers argument matches only the None type. Otherwise the types must be equal,
        /// and X compares the X pair while every other type, None included, compares the Y pair
        /// with exact double equality. For example, a Y type with MajorY 1.0 and MinorY 0.5 matches
        /// markers with the same Y values even when their X values differ.
        /// </summary>
        public bool IsSameData(Markers markers)
        {
            if (markers == null && MarkersType == GraphMarkersType.None)
                return true;
            else if (markers == null && MarkersType != GraphMarkersType.None)
                return false;
            bool bXY = MarkersType == GraphMarkersType.X;
            if(MarkersType != markers.MarkersType)
                return false;
            if (bXY && (MajorX != markers.MajorX || MinorX != markers.MinorX))
                return false;
            else if (!bXY && (MajorY != markers.MajorY || MinorY != markers.MinorY))
                return false;
            return true;
        }
    }
}
