using System.Collections.Generic;
using OscilloscopeLibrary;
using PriveVel;
using Xunit;
using ZedGraph;

// Under Mono, libgdiplus (ZedGraph, NPOI) can crash when test classes run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyleZo.Tests
{
    // The oscilloscope's pages, chart panes and graph-file handling name WPF types (colours, controls) and can't
    // run under Mono; these tests run the plain parts: the zoom rectangle and the CAN description of a parameter.
    public class OscilloscopeTests
    {
        // Width and height are Right - Left and Bottom - Top.
        [Fact]
        public void ZoomRectSize()
        {
            ZoomRect rect = new ZoomRect { Left = 10, Top = 5, Right = 25, Bottom = 20 };
            Assert.Equal(15, rect.Width);
            Assert.Equal(15, rect.Height);
        }

        // Code in bits 0-8, axis in bits 10-12, array index from bit 16: "VelGain[3]-B" <-> 20 + 1024 + 3 * 65536.
        // A code the drive does not know gives no parameter.
        [Fact]
        public void CanDescriptionPackedAndUnpacked()
        {
            FenreRelControllerData velGain = new FenreRelControllerData { CANCode = 20, Mnemonic = "VelGain", IsArray = FenreRelControllerData.BoolData.True };
            FenreRelControllerDataContainer.Instance.CanCodeToData = new Dictionary<int, FenreRelControllerData> { { 20, velGain } };
            try
            {
                int canDescription = 20 + (1 << 10) + (3 << 16);
                ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(canDescription);
                Assert.Equal("VelGain[3]-B", parameterData.ToString());
                Assert.Equal(canDescription, ParameterCanDescriptionHandler.CanDescriptionFromParameterData(parameterData));
                Assert.Null(ParameterCanDescriptionHandler.ParameterDataFromCanDescription(21));
            }
            finally
            {
                FenreRelControllerDataContainer.ZeroInstance();
            }
        }
    }

    // The ZedGraph add-on: the chart context menu and the graph files give the marker and rider kinds as text.
    public class ZedGraphAddOnTests
    {
        private static GraphPane PaneWithLine(double[] x, double[] y)
        {
            GraphPane pane = new GraphPane();
            pane.XAxis.Scale.Min = 0; pane.XAxis.Scale.Max = 9;
            pane.YAxis.Scale.Min = 0; pane.YAxis.Scale.Max = 90;
            pane.AddCurve("c", x, y, System.Drawing.Color.Red);
            return pane;
        }

        [Fact]
        public void KindNamesReadBackToOneValuePerMeaning()
        {
            Assert.Equal(GraphMarkersType.X, (GraphMarkersType)System.Enum.Parse(typeof(GraphMarkersType), "Horizontal_Double_Line"));
            Assert.Equal(GraphMarkersType.Y, (GraphMarkersType)System.Enum.Parse(typeof(GraphMarkersType), "MarkersHorizontal"));
            Assert.Equal(GraphMarkersType.None, (GraphMarkersType)System.Enum.Parse(typeof(GraphMarkersType), "NotActive"));
            Assert.Equal(GraphRidersType.CONNECTED, (GraphRidersType)System.Enum.Parse(typeof(GraphRidersType), "X_Rider_For_All_Curves"));
            Assert.Equal(GraphRidersType.INDEPENDENT, (GraphRidersType)System.Enum.Parse(typeof(GraphRidersType), "IndependentRiders"));
        }

        // Vertical markers at X 3 and 6 on y = 10x: the delta is 3 and the major marker crosses the curve at 30.
        [Fact]
        public void MarkersReportDeltaAndCurveCrossing()
        {
            GraphPane pane = PaneWithLine(new double[] { 0, 9 }, new double[] { 0, 90 });
            Markers markers = new Markers(pane, GraphMarkersType.X, 3, 0, 6, 0);
            MarkersDeltaChanged_EventArgs args = null;
            markers.MarkersDeltaChanged += (o, e) => args = e;
            markers.UpdateDeltaChanged();
            Assert.Equal(3, args.DeltaBetweenMarkers, 6);
            Assert.Equal(30, args.MajorMarkerCurvsCrossPoints[0], 6);
            Assert.Equal(2, pane.GraphObjList.Count);
            markers.Clear();
            Assert.Empty(pane.GraphObjList);
        }

        // Connected riders share one X within the range all curves cover; with no common range they can't be placed.
        [Fact]
        public void ConnectedRidersNeedACommonRange()
        {
            GraphPane pane = PaneWithLine(new double[] { 0, 4 }, new double[] { 0, 40 });
            pane.AddCurve("d", new double[] { 2, 9 }, new double[] { 0, 70 }, System.Drawing.Color.Blue);
            Riders riders = new Riders(pane, GraphRidersType.CONNECTED);
            riders.RidersPositions = new List<double> { 8 };
            Assert.Equal(new List<double> { 4, 4 }, riders.RidersPositions);

            pane.AddCurve("e", new double[] { 5, 6 }, new double[] { 0, 1 }, System.Drawing.Color.Green);
            Assert.Throws<Riders_XForAllCurvesNotFound_Exception>(() => new Riders(pane, GraphRidersType.CONNECTED));
        }
    }
}
