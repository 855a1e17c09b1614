using System;
using System.Drawing;
using System.Threading;
using LanleRia;
using ZedGraph;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// The pane of the first recorded curve, above MutiAisel2-4 when several channels are shown.
    /// </summary>
    public partial class MutiAisel1 : System.Windows.Controls.UserControl
    {
        private ZedGraphControl m_ZedGraphControl;

        /// <summary>
        /// Like the other panes, a background thread redraws the chart every second while
        /// Parameter.multiOsciOrder is set.
        /// </summary>
        public MutiAisel1()
        {
            InitializeComponent();
            m_ZedGraphControl = new ZedGraphControl();
            windowsFormsHost1.Child = m_ZedGraphControl;

            Thread waitOrder1 = new Thread(() =>
            {
                while (true)
                {
                    if (Parameter.multiOsciOrder)
                    {
                        this.Dispatcher.Invoke(new Action(() => { ChartCreate(); }));
                    }
                    Thread.Sleep(1000);
                }
            });
            waitOrder1.IsBackground = true;
            waitOrder1.Start();
        }

        /// <summary>
        /// Rebuilds curve 1 of the shared recording: m_Recording gives the count,
        /// xAxisDataOrignal and m_yAxisDataList1 the points.
        /// </summary>
        public void ChartCreate()
        {
            GraphPane myPane = m_ZedGraphControl.GraphPane;
            myPane.CurveList.Clear();
            PointPairList list = new PointPairList();
            for (int i = 0; i < Parameter.m_Recording.Count && i < Parameter.xAxisDataOrignal.Count && i < Parameter.m_yAxisDataList1.Count; i++)
            {
                list.Add(Parameter.xAxisDataOrignal[i], Parameter.m_yAxisDataList1[i]);
            }
            myPane.AddCurve("", list, Color.Red, SymbolType.None);
            myPane.Title.IsVisible = false;
            myPane.XAxis.Title.IsVisible = false;
            myPane.YAxis.Title.IsVisible = false;
            m_ZedGraphControl.AxisChange();
            m_ZedGraphControl.Invalidate();
        }
    }
}
