using System.Collections.Generic;
using DashStyle = System.Drawing.Drawing2D.DashStyle;
using System.Windows.Media;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// One recorded vector (or a chart line that refers to one by Title), with the colour and dash
    /// style it is drawn in and the vector that serves as its X axis.
    /// </summary>
    public class ChartDataSource
    {
        public string Title { get; set; }
        public Color Color { get; set; }
        //! a field, because GraphFileHandler reads it with Enum.TryParse(..., out LineStyle)
        public DashStyle LineStyle;
        public ChartDataSource XAxisDataSource { get; set; }
        public List<double> Data { get; set; }

        public ChartDataSource() { }

        /// <summary>
        /// The copy shares Data and XAxisDataSource with other.
        /// </summary>
        public ChartDataSource(ChartDataSource other)
        {
            Title = other.Title;
            Color = other.Color;
            LineStyle = other.LineStyle;
            XAxisDataSource = other.XAxisDataSource;
            Data = other.Data;
        }

        /// <summary>
        /// List boxes and combo boxes show the source by its title.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
}
