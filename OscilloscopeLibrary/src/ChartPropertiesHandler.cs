/*
 * Lets the user edit one chart's settings: its title, the data source used as X axis, the plotted
 * lines, and the marker and rider modes, with grid settings handled by the
 * CHART_ChartGridDeffinition panel. Assigning PropetiesChartData loads a ChartData into the
 * controls from the data sources of the graph named by GraphParent in LoadedGraphsData.Instance,
 * so GraphParent must be set first. The add and remove buttons change m_ChartData.ChartLines as
 * they move list entries. The back button copies the other control values into the same object
 * through UpdateChartData and hands it on through BackToChartEvent.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZedGraph;
using MessageBox = System.Windows.Forms.MessageBox;

#endregion

namespace OscilloscopeLibrary
{
    /// <summary>
    ///     ChartPropertiesHandler.xaml 的交互逻辑
    /// </summary>
    public partial class ChartPropertiesHandler : UserControl
    {
        /// <summary>
        /// Key of the graph in LoadedGraphsData.Instance whose data sources and chart list this
        /// control reads and edits.
        /// </summary>
        private string _graphParent;


        /// <summary>
        /// The chart being edited; the click handlers and UpdateChartData change this object
        /// directly.
        /// </summary>
        private ChartData m_ChartData;
        /// <summary>
        /// Raised by the back button with the updated chart data, once the title has passed the
        /// duplicate check.
        /// </summary>
        public event ChartDataEvent BackToChartEvent;

        public ChartPropertiesHandler()
        {
            InitializeComponent();
            // The update button stays disabled until a plotted line is selected.
            BTN_UpdateVector.IsEnabled = false;
        }

        public string GraphParent
        {
            get { return _graphParent; }
            set { _graphParent = value; }
        }

        public ChartData PropetiesChartData
        {
            get
            {
                // Each read first lets the grid panel write its current settings into m_ChartData,
                // passed by ref so the panel may also replace it.
                CHART_ChartGridDeffinition.SetDataToChart(ref m_ChartData);

                return m_ChartData;
            }
            set
            {
                try
                {
                    // Keeps the given object itself, so later edits through this control land on
                    // it.
                    m_ChartData = value;
                    TBOX_ChartTitle.Text = m_ChartData.ChartTitle;
                    CBOX_XAxisVector.Items.Clear();
                    LBOX_OriginalVectorsList.Items.Clear();
                    LBOX_TargetVectorsList.Items.Clear();

                    // A graph without a data source list ends loading here, so the radio buttons,
                    // grid panel, X axis and plotted lines keep whatever they showed before.
                    if (LoadedGraphsData.Instance[GraphParent].DataSourceList == null) return;
                    LBOX_OriginalVectorsList.Items.Clear();

                    // Each source becomes both an X axis choice and an entry in the available
                    // list, and both entries hold the same source object.
                    foreach (var dataSource in LoadedGraphsData.Instance[GraphParent].DataSourceList)
                    {
                        var cItem = new ComboBoxItem();
                        cItem.Content = dataSource;
                        CBOX_XAxisVector.Items.Add(cItem);

                        var itemForLBOX = new ListBoxItem();
                        itemForLBOX.Content = dataSource;
                        LBOX_OriginalVectorsList.Items.Add(itemForLBOX);
                    }


                    // Only the matching radio button is checked; a value outside these cases
                    // leaves the group as it was.
                    switch (m_ChartData.GraphMarkerData.MarkersType)
                    {
                        case GraphMarkersType.None:
                            RBTN_DontShowMarkers.IsChecked = true;
                            break;
                        case GraphMarkersType.VerticalMarkers:
                            RBTN_ShowVerticalMarkers.IsChecked = true;
                            break;
                        case GraphMarkersType.HorizontalMarkers:
                            RBTN_ShowHorizontalMarkers.IsChecked = true;
                            break;
                    }

                    switch (m_ChartData.GraphRidersData.RiderType)
                    {
                        case GraphRidersType.None:
                            RBTN_DontShowRiders.IsChecked = true;
                            break;
                        case GraphRidersType.IndependentRiders:
                            RBTN_ShowIndependentRiders.IsChecked = true;
                            break;
                        case GraphRidersType.ConectorRiders:
                            RBTN_ShowConnectedRiders.IsChecked = true;
                            break;
                    }

                    //Chart Definition/

                    CHART_ChartGridDeffinition.GetDataFromChart(value);

                    // Without an X axis no combo box entry is selected, but the plotted list and
                    // the chart list entry are still loaded.
                    if (value.ChartXAxis != null)

                    //CBOX_XAxisVector
                    for (int i = 0; i < CBOX_XAxisVector.Items.Count; i++)
                    {
                        var cbItem = (ComboBoxItem) CBOX_XAxisVector.Items[i];
                        var ds = (ChartDataSource) cbItem.Content;

                        // The X axis is matched by Title, not by reference, and only the first
                        // source with that title is selected.
                        if (ds.Title == value.ChartXAxis.Title)
                        {
                            CBOX_XAxisVector.SelectedIndex = i;
                            break;
                        }
                    }
                    //target Vertors
                    LBOX_TargetVectorsList.Items.Clear();
                    // Builds the plotted list in ChartLines order, so list index i and
                    // ChartLines[i] name the same line, which the remove button relies on.
                    if (m_ChartData.ChartLines != null)
                    {
                        foreach (var dataSource in m_ChartData.ChartLines)
                        {
                            var itemFortargetList = new ListBoxItem();
                            itemFortargetList.Content = new ChartDataSource(dataSource);
                            itemFortargetList.Foreground = new SolidColorBrush(dataSource.Color);
                            LBOX_TargetVectorsList.Items.Add(itemFortargetList);

                            //remove from original Vectorslist
                            for (int i = 0; i < LBOX_OriginalVectorsList.Items.Count; i++)
                            {
                                var ilbi = (ListBoxItem) LBOX_OriginalVectorsList.Items[i];
                                // Drops the first available source with the same title, so a
                                // plotted source is not offered again for adding.
                                if (((ChartDataSource) ilbi.Content).Title == dataSource.Title)
                                {
                                    LBOX_OriginalVectorsList.Items.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                    // Replaces the graph's chart of the same title with the loaded object, which
                    // moves it to the end. Example: list [A, B, C] and a loaded B give [A, C, B].
                    for (int i = 0; i < LoadedGraphsData.Instance[GraphParent].ChartDataList.Count; i++)
                    {
                        if (LoadedGraphsData.Instance[GraphParent].ChartDataList[i].ChartTitle ==
                            m_ChartData.ChartTitle)
                        {
                            LoadedGraphsData.Instance[GraphParent].ChartDataList.RemoveAt(i);
                            LoadedGraphsData.Instance[GraphParent].ChartDataList.Add(m_ChartData);
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while loading is logged and shown; the controls keep whatever
                    // was filled in up to that point.
                    ErrLog.WriteError(ex.Message);
                    MessageBox.Show(ex.Message + "_-\r\n", "提示");
                }
            }
        }

        /// <summary>
        /// Re-reads the graph's data sources into the X axis combo box and the available list; the
        /// graph's source list must not be null, since foreach over null throws.
        /// </summary>
        public void RefreshDataSourceList()
        {
            LBOX_OriginalVectorsList.Items.Clear();

            foreach (var dataSource in LoadedGraphsData.Instance[GraphParent].DataSourceList)
            {
                var cItem = new ComboBoxItem();
                cItem.Content = dataSource;
                CBOX_XAxisVector.Items.Add(cItem);

                var itemForLBOX = new ListBoxItem();
                itemForLBOX.Content = dataSource;
                LBOX_OriginalVectorsList.Items.Add(itemForLBOX);
            }
        }

        private void BTN_AddVector_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a selection in the available list.
            if (LBOX_OriginalVectorsList.SelectedIndex < 0) return;

            var lBoxItem = (ListBoxItem) LBOX_OriginalVectorsList.Items[LBOX_OriginalVectorsList.SelectedIndex];
            // The entry object itself moves to the plotted list, and a newly added line starts
            // black in both its text and its source color.
            LBOX_OriginalVectorsList.Items.RemoveAt(LBOX_OriginalVectorsList.SelectedIndex);

            //设置颜色

            lBoxItem.Foreground = Brushes.Black;
            ((ChartDataSource) lBoxItem.Content).Color = Colors.Black;

            LBOX_TargetVectorsList.Items.Add(lBoxItem);

            if (m_ChartData.ChartLines == null)
            {
                m_ChartData.ChartLines = new List<ChartDataSource>();
            }
            // Appending here matches the entry appended to the plotted list, keeping both in the
            // same order.
            m_ChartData.ChartLines.Add((ChartDataSource) lBoxItem.Content);
        }

        private void BTN_RemoveVector_Click(object sender, RoutedEventArgs e)
        {
            if (LBOX_TargetVectorsList.SelectedIndex < 0) return;

            var iSelected = LBOX_TargetVectorsList.SelectedIndex;
            var lBoxItem = (ListBoxItem) LBOX_TargetVectorsList.Items[LBOX_TargetVectorsList.SelectedIndex];
            LBOX_TargetVectorsList.Items.RemoveAt(iSelected);
            // Removing by the same index works only because the plotted list and ChartLines hold
            // the same lines in the same order.
            m_ChartData.ChartLines.RemoveAt(iSelected);

            //设置颜色
            lBoxItem.Foreground = Brushes.Black;
            ((ChartDataSource) lBoxItem.Content).Color = Colors.Black;
            // The line goes back to the end of the available list with its color reset to black.
            LBOX_OriginalVectorsList.Items.Add(lBoxItem);
        }

        private void LBOX_TargetVectorsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the update button enabled only while a plotted line is selected.
            if (LBOX_TargetVectorsList.SelectedIndex < 0)
            {
                BTN_UpdateVector.IsEnabled = false;
                return;
            }
            BTN_UpdateVector.IsEnabled = true;
            var lBoxItem = (ListBoxItem) LBOX_TargetVectorsList.Items[LBOX_TargetVectorsList.SelectedIndex];
        }

        private void BTN_UpdateVector_Click(object sender, RoutedEventArgs e)
        {
            if (LBOX_TargetVectorsList.SelectedIndex < 0) return;

            var iSelectedIndex = LBOX_TargetVectorsList.SelectedIndex;
            var lboxItem = (ListBoxItem) LBOX_TargetVectorsList.Items[LBOX_TargetVectorsList.SelectedIndex];
            var ds = (ChartDataSource) lboxItem.Content;
            // Swaps the selected entry for a new ListBoxItem with the same source and a brush
            // rebuilt from its current Color, so a changed source color becomes visible.
            var itemForTargetUpdate = new ListBoxItem();
            itemForTargetUpdate.Content = ds;
            itemForTargetUpdate.Foreground = new SolidColorBrush(ds.Color);
            LBOX_TargetVectorsList.Items[LBOX_TargetVectorsList.SelectedIndex] = itemForTargetUpdate;
            // Reselects the same row, since the replaced entry is no longer the selected one.
            LBOX_TargetVectorsList.SelectedIndex = iSelectedIndex;
        }

        private void CBOX_XAxisVector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns while the combo box is empty, as right after the setter clears it.
            if (CBOX_XAxisVector.Items.Count == 0) return;

            var xAxixItem = (ComboBoxItem) CBOX_XAxisVector.Items[CBOX_XAxisVector.SelectedIndex];
            // The chart's X axis changes as soon as the selection does.
            m_ChartData.ChartXAxis = (ChartDataSource) xAxixItem.Content;
        }

        /// <summary>
        /// Returns the index of the first combo box entry whose Title equals the current X axis
        /// title, or -1 if none does.
        /// </summary>
        private int IndexOfXAxisItem(ChartDataSource xAxisDataSource)
        {
            for (var i = 0; i < CBOX_XAxisVector.Items.Count; i++)
            {
                var xAxixItem = (ComboBoxItem) CBOX_XAxisVector.Items[i];
                var observedDataSource = (ChartDataSource) xAxixItem.Content;
                if (observedDataSource.Title == m_ChartData.ChartXAxis.Title)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// True unless another chart of the graph already uses the typed title; keeping the edited
        /// chart's own title is allowed. Example: charts A and B, editing A: typing B gives false,
        /// typing A or C gives true.
        /// </summary>
        private bool IsChartTitleValid()
        {
            foreach (var chartDataItem in LoadedGraphsData.Instance[GraphParent].ChartDataList)
            {
                if (chartDataItem.ChartTitle == TBOX_ChartTitle.Text && chartDataItem.ChartTitle != m_ChartData.ChartTitle)
                {
                    return false;
                }
            }
            return true;
        }

        private void UpdateChartData()
        {
            if (m_ChartData == null) return;

            //回到界面前重新加载数据，而不是回到界面之后通过快捷键修改。
            if (!IsChartTitleValid())
            {
                // On a duplicate title no field of the chart is changed.
                MessageBox.Show("该文件名已经存在，请重新输入文件名");
                return;
            }

            m_ChartData.ChartTitle = TBOX_ChartTitle.Text;

            // With no X axis selected, the existing ChartXAxis stays.
            if (CBOX_XAxisVector.SelectedIndex >= 0)
            {
                var xAxixItem = (ComboBoxItem) (CBOX_XAxisVector.Items[CBOX_XAxisVector.SelectedIndex]);
                m_ChartData.ChartXAxis = (ChartDataSource) xAxixItem.Content;
            }
            // With no plotted lines the method stops here, so ChartLines and the marker and rider
            // modes keep their earlier values.
            if (LBOX_TargetVectorsList.Items.Count == 0) return;

            if (m_ChartData.ChartLines == null)
                m_ChartData.ChartLines = new List<ChartDataSource>();

            // ChartLines is rebuilt from the plotted list entries in display order.
            m_ChartData.ChartLines.Clear();


            foreach (ListBoxItem item in LBOX_TargetVectorsList.Items)
            {
                var dsItem = (ChartDataSource) item.Content;
                m_ChartData.ChartLines.Add(dsItem);
            }

            // If no marker button is checked the mode stays as it was; the rider buttons below
            // work the same way.
            if (RBTN_DontShowMarkers.IsChecked == true)
            {
                m_ChartData.GraphMarkerData.MarkersType = GraphMarkersType.None;
            }
            else if (RBTN_ShowVerticalMarkers.IsChecked == true)
            {
                m_ChartData.GraphMarkerData.MarkersType = GraphMarkersType.VerticalMarkers;
            }
            else if (RBTN_ShowHorizontalMarkers.IsChecked == true)
            {
                m_ChartData.GraphMarkerData.MarkersType = GraphMarkersType.HorizontalMarkers;
            }

            if (RBTN_DontShowRiders.IsChecked == true)
            {
                m_ChartData.GraphRidersData.RiderType = GraphRidersType.None;
            }
            else if (RBTN_ShowIndependentRiders.IsChecked == true)
            {
                m_ChartData.GraphRidersData.RiderType = GraphRidersType.IndependentRiders;
            }
            else if (RBTN_ShowConnectedRiders.IsChecked == true)
            {
                m_ChartData.GraphRidersData.RiderType = GraphRidersType.ConectorRiders;
            }
        }

        private void BTN_BackToChart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors while copying the control values are logged and shown, and the event is
                // not raised.
                UpdateChartData();
            }
            catch (Exception ex)
            {
                ErrLog.WriteError(ex.Message);
                MessageBox.Show(ex.Message, "提示");
                return;
            }

            if (BackToChartEvent != null && IsChartTitleValid())
            {
                // The event does not fire when the title was rejected. Reading PropetiesChartData
                // also pushes the grid panel's values into the data.
                BackToChartEvent(this, new ChartData_EventArgs(PropetiesChartData));
            }
        }
    }
}
