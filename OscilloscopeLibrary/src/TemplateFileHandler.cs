/*
 * Fits the charts of a template graph file to newly recorded data sources. Both public entry
 * points run the same steps. First they drop template lines that no recorded source matches, and
 * they give up if nothing usable is left or a chart's X axis source is missing. They then bind
 * each line and X axis to recorded data by title, and clear zoom rectangles and markers that fall
 * outside the new data. CreateChartListAcordingToTemplate can also keep each template line beside
 * its recorded counterpart, colored from a palette through a counter it resets per call.
 * GetTemplateFileData first reads the charts from the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using OscilloscopeLibrary;
using PriveVel;

namespace OscilloscopeLibrary
{
    public class TemplateFileHandler
    {
        /// <summary>
        /// GetNextColor hands out this palette in order. It has 17 entries, and every request past
        /// the last reuses the last one. The list is static and public, so a change to it affects
        /// every instance.
        /// </summary>
        public static List<string> m_OptionalColors = new List<string>() {"#FFFF0000", 
                                                                          "#FF00FF00", 
                                                                          "#FF0000FF", 
                                                                          "#FFFFA500",
                                                                          "#FF800080", 
                                                                          "#FFFF1493", 
                                                                          "#FF4169E1", 
                                                                          "#FF00CED1", 
                                                                          "#FF006400", 
                                                                          "#FFDAA520", 
                                                                          "#FFDB7093", 
                                                                          "#FFDA70D6", 
                                                                          "#DC143C",
                                                                          "#DB7093",
                                                                          "#6A5ACD",
                                                                          "#1E90FF",
                                                                          "#00C957"};

        /// <summary>
        /// Index of the next palette entry. It is reset at the start of each
        /// CreateChartListAcordingToTemplate call and advanced by each GetNextColor.
        /// </summary>
        private int m_ChartLineCounter;

        /// <summary>
        /// When isTemplateFileMatchData comes back false, the chart list may already have been
        /// trimmed by the filtering step.
        /// </summary>
        public void CreateChartListAcordingToTemplate(bool isShowTemplateLine, ref List<ChartDataSource> recordedDataSourceList, 
                                                        ref List<ChartData> newChartDataList, out bool isTemplateFileMatchData)
        {
            isTemplateFileMatchData = true;
            m_ChartLineCounter = 0;
            // Filtering comes first so that the emptiness test below sees only lines that have a
            // recorded source.
            HandleMisingDataSources(recordedDataSourceList, ref newChartDataList);
            // Only an empty list, or a single chart left with no lines, is a mismatch. With two or
            // more charts, charts emptied by filtering pass on and are skipped when binding.
            if (newChartDataList.Count == 0 || (newChartDataList.Count == 1 && newChartDataList[0].ChartLines.Count == 0))
            {
                isTemplateFileMatchData = false;
                return;
            }

            // This is checked before binding because the zoom and marker checks read each chart's
            // X axis data, which binding fills only from a source with the X axis title.
            bool isAllXAxisDataSourceExist = IsAllXAxisDataSourceExist(recordedDataSourceList, ref newChartDataList);
            if (!isAllXAxisDataSourceExist)
            {
                isTemplateFileMatchData = false;
                return;
            }
                

            foreach (ChartData chData in newChartDataList)
            {
                SetChartDataSources(isShowTemplateLine, recordedDataSourceList, chData);
            }
            // In comparison mode every chart line is now a new line. They join the recorded
            // sources, so the graph file written from this list holds the data of each line.
            if (isShowTemplateLine)
            {
                foreach (ChartData chData in newChartDataList)
                {
                    recordedDataSourceList.AddRange(chData.ChartLines);
                }
            }

            // These run after binding, so ranges are judged against recorded data. In comparison
            // mode the Y range also spans the dashed template copies.
            CheckIfZoomMatchDataSources(ref newChartDataList);
            CheckIfMarkersMatchDataSources(ref newChartDataList);
        }

        /// <summary>
        /// Reads a template graph file into chartDataList, chartsOrder and graphAboutData, then
        /// fits its charts to dataSourceList with comparison lines always off. Throws
        /// DataRecording_TemplateGraphicFileDontExist_Exception when the file is missing.
        /// </summary>
        public void GetTemplateFileData(string filePath, FenreRelUploadedDataHeader uploadedDataHeader, List<ChartDataSource> dataSourceList,
            ref List<ChartData> chartDataList, ref ChartListPropertiesHandler.ChartsOrder chartsOrder,
            ref GraphAboutData graphAboutData, out bool isTemplateFileMatchData)
        {
            isTemplateFileMatchData = true;
            List<ChartDataSource> chartListDataSourceListUnused = new List<ChartDataSource>();

            if (!File.Exists(filePath))
            {
                throw new DataRecording_TemplateGraphicFileDontExist_Exception();
            }
        
            GraphFileHandler graphHandler = new GraphFileHandler();
            graphHandler.ReadFile(filePath, ref uploadedDataHeader, ref chartDataList,
                                    ref chartListDataSourceListUnused, ref chartsOrder, ref graphAboutData);

            HandleMisingDataSources(dataSourceList, ref chartDataList);
            // Unlike CreateChartListAcordingToTemplate, an empty chart list is not a mismatch
            // here: it passes the X axis check and the result stays true.
            if (chartDataList.Count == 1 && chartDataList[0].ChartLines.Count == 0)
            {
                isTemplateFileMatchData = false;
                return;
            }

            bool isAllXAxisDataSourceExist = IsAllXAxisDataSourceExist(dataSourceList, ref chartDataList);
            if (!isAllXAxisDataSourceExist)
            {
                isTemplateFileMatchData = false;
                return;
            }
               

            foreach (ChartData chData in chartDataList)
            {
                SetChartDataSources(false, dataSourceList, chData);
            }

            CheckIfZoomMatchDataSources(ref chartDataList);
            CheckIfMarkersMatchDataSources(ref chartDataList);

        }

        /// <summary>
        /// A line title containing "-" must match the source title exactly. A title without one is
        /// compared with the source title cut at its first "-". For example, "M" matches both "M-A"
        /// and "M-B", while "M-A" matches only "M-A".
        /// </summary>
        private bool IsSameTitle(string chartLineTitle, string dataSourceTitle)
        {
            int searchIndex = chartLineTitle.IndexOf("-");
            if (searchIndex >= 0)
            {
                return (chartLineTitle == dataSourceTitle);
            }
            else
            {
                int searchIndex2 = dataSourceTitle.IndexOf("-");
                if (searchIndex2 < 0)
                {
                    return (chartLineTitle == dataSourceTitle);
                }

                string dataSourceTitle2 = dataSourceTitle.Substring(0, searchIndex2);
                return (dataSourceTitle2 == chartLineTitle);
            }
        }

        /// <summary>
        /// Each line is compared with every source, so a title without "-" can match several axes.
        /// Without comparison mode the last match in list order wins: "M" bound to "M-A" and then
        /// "M-B" ends up titled "M-B" with that data. In comparison mode each match adds a pair of
        /// new lines.
        /// </summary>
        private void SetChartDataSources(bool isShowTemplateLine, List<ChartDataSource> dataSourceList, ChartData chartData)
        {
            // Charts emptied by filtering return here, so their X axis data stays as read from the
            // template.
            if(chartData.ChartLines == null || chartData.ChartLines.Count == 0)
            {
                return;
            }

            List<ChartDataSource> newChartLinesForShowingBothRecordingAndTemplate = new List<ChartDataSource>();

            bool isSameTitle;
            foreach (ChartDataSource chartLine in chartData.ChartLines)
            {
                foreach (ChartDataSource dataSource in dataSourceList)
                {
                    isSameTitle = IsSameTitle(chartLine.Title, dataSource.Title);

                    if (isSameTitle)
                    {
                        if (!isShowTemplateLine)
                        {
                            chartLine.Data = dataSource.Data;
                            chartLine.Title = dataSource.Title;
                        }
                        else
                        {
                            // Each match adds a copy carrying the recorded data, then a dashed
                            // "Ref_" copy keeping the template's data. Each copy takes the next
                            // palette color, so the first match uses entries 0 and 1 and the next
                            // uses 2 and 3.
                            ChartDataSource newDataSource = new ChartDataSource(chartLine);
                            newDataSource.Data = dataSource.Data;
                            newDataSource.Color = GetNextColor();
                            newChartLinesForShowingBothRecordingAndTemplate.Add(newDataSource);

                            ChartDataSource newDataSourceTemplateLine = new ChartDataSource(chartLine);
                            newDataSourceTemplateLine.Title = "Ref_" + newDataSourceTemplateLine.Title;
                            newDataSourceTemplateLine.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                            newDataSourceTemplateLine.Color = GetNextColor();
                            newChartLinesForShowingBothRecordingAndTemplate.Add(newDataSourceTemplateLine);
                        }
                    }
                    // This sits inside the line loop, so the X axis is bound once per line with
                    // the same data.
                    if (dataSource.Title == chartData.ChartXAxis.Title)
                    {
                        chartData.ChartXAxis.Data = dataSource.Data;
                    }
                }
            }

            // In comparison mode the chart's lines are replaced by the new lines. The data source
            // list is left as recorded, so later charts match the recording too; the caller adds
            // the new lines to it once every chart is bound.
            if (newChartLinesForShowingBothRecordingAndTemplate.Count > 0)
            {
                // Replacement happens only if some line matched, and it also drops template lines
                // that matched nothing. Without comparison mode, such lines keep the template's
                // data.
                chartData.ChartLines.Clear();

                foreach (ChartDataSource chartLine in newChartLinesForShowingBothRecordingAndTemplate)
                {
                    ChartDataSource newChartLine = chartLine;
                    chartData.ChartLines.Add(newChartLine);
                }
            }

        }

        /// <summary>
        /// Converts the entry at the counter, clamped to the last entry when out of range, then
        /// advances the counter either way; the 18th and later requests all get the last entry.
        /// Six-digit entries parse as fully opaque colors.
        /// </summary>
        private Color GetNextColor()
        {
            int colorIndex = m_ChartLineCounter;
            if (colorIndex < 0 || colorIndex >= m_OptionalColors.Count)
            {
                colorIndex = m_OptionalColors.Count - 1;
            }

            Color color = (Color)ColorConverter.ConvertFromString(m_OptionalColors[colorIndex]);
            m_ChartLineCounter++;
            return color;
        }

        /// <summary>
        /// Clears a chart's markers when either X position falls outside the first and last X axis
        /// values. For example, with X data from 0 to 10, a MajorX of 12 resets all four values to
        /// 0. Y positions are not checked.
        /// </summary>
        private void CheckIfMarkersMatchDataSources(ref List<ChartData> chartDataList)
        {
            foreach (ChartData chData in chartDataList)
            {
                //if all values are 0, it is the default value, so no need to check
                if (chData.GraphMarkerData == null || (chData.GraphMarkerData.MajorX == 0 && chData.GraphMarkerData.MajorY == 0 &&
                      chData.GraphMarkerData.MinorX == 0 && chData.GraphMarkerData.MinorY == 0))
                {
                    //just ignore this one, because there are no markers
                }
                else
                {
                    if(chData.GraphMarkerData.MajorX < chData.ChartXAxis.Data[0] ||
                       chData.GraphMarkerData.MajorX > chData.ChartXAxis.Data[chData.ChartXAxis.Data.Count - 1] ||
                       chData.GraphMarkerData.MinorX < chData.ChartXAxis.Data[0] ||
                       chData.GraphMarkerData.MinorX > chData.ChartXAxis.Data[chData.ChartXAxis.Data.Count - 1])
                    {
                        chData.GraphMarkerData.MajorX = 0;
                        chData.GraphMarkerData.MajorY = 0;
                        chData.GraphMarkerData.MinorX = 0;
                        chData.GraphMarkerData.MinorY = 0;
                    }
                }
            }

        }

        /// <summary>
        /// Scans the data of every non-null line. Both bounds start at 0, so the range always
        /// includes 0: data from 2 to 5 gives 0 to 5.
        /// </summary>
        private void GetChartYMinMax(ChartData chartData, out double minY, out double maxY)
        {
            minY = 0;
            maxY = 0;

            double val;
            foreach (ChartDataSource cl in chartData.ChartLines)
            {
                if(cl == null || cl.Data == null)
                {
                    continue;
                }
                foreach (double dataVal in cl.Data)
                {
                    val = dataVal;
                    if (val > maxY)
                    {
                        maxY = val;
                    }
                    if (val < minY)
                    {
                        minY = val;
                    }
                }
            }
        }

        /// <summary>
        /// Drops a chart's zoom rectangle when it reaches past the first or last X value, below
        /// minY or above maxY. For example, with Y data from 2 to 5 (range 0 to 5), a Top of 6
        /// clears it. Charts with no lines keep their zoom unchecked.
        /// </summary>
        private void CheckIfZoomMatchDataSources(ref List<ChartData> chartDataList)
        {
            double minY;
            double maxY;
            foreach (ChartData chData in chartDataList)
            {
                if (chData.ChartLines == null || chData.ChartLines.Count == 0)
                {
                    continue;
                }

                GetChartYMinMax(chData, out minY, out maxY);

                if(chData.ChartZoomRect == null)
                {
                    continue;
                }

                if (chData.ChartZoomRect.Left < chData.ChartXAxis.Data[0] ||
                    chData.ChartZoomRect.Right > chData.ChartXAxis.Data[chData.ChartXAxis.Data.Count - 1] ||
                    chData.ChartZoomRect.Bottom < minY ||
                    chData.ChartZoomRect.Top > maxY)
                {
                    chData.ChartZoomRect = null;
                }
            }
        }

        /// <summary>
        /// Matches each chart's X axis title exactly against the sources and stops at the first
        /// chart without one. An empty chart list gives true.
        /// </summary>
        private bool IsAllXAxisDataSourceExist(List<ChartDataSource> dataSourceList, ref List<ChartData> chartDataList)
        {
            bool exist;
            foreach (ChartData chData in chartDataList)
            {
                exist = false;
                foreach (ChartDataSource ds in dataSourceList)
                {
                    if (ds.Title == chData.ChartXAxis.Title)
                    {
                        exist = true;
                        break;
                    }
                }

                if(!exist)
                {
                    return false;
                }
            }
           
            return true;
        }

        /// <summary>
        /// A substring test, looser than IsSameTitle: "M" is found in "XM-A". A line kept by this
        /// test may still match nothing when binding.
        /// </summary>
        private bool IsDataSourceInList(ChartDataSource searchedDataSource, List<ChartDataSource> dataSourceList)
        {
            foreach (ChartDataSource ch in dataSourceList)
            {
                if (ch.Title.Contains(searchedDataSource.Title))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only collects the misses; HandleMisingDataSources removes them afterwards, so
        /// chartLinesList is not changed while it is being indexed.
        /// </summary>
        private List<ChartDataSource> GetListOfNotFoundChartLines(List<ChartDataSource> dataSourceList, List<ChartDataSource> chartLinesList)
        {
            List<ChartDataSource> missingChartLines = new List<ChartDataSource>();
            for (int i = 0; i < chartLinesList.Count; i++)
            {
                ChartDataSource cLine = chartLinesList[i];
                bool dataSourceExist = IsDataSourceInList(cLine, dataSourceList);
                if (!dataSourceExist)
                {
                    missingChartLines.Add(cLine);
                }
            }
            return missingChartLines;
        }

        /// <summary>
        /// Removes each template line whose title no recorded source contains. Charts themselves
        /// are never removed, only their lines.
        /// </summary>
        private void HandleMisingDataSources(List<ChartDataSource> dataSourceList, ref List<ChartData> chartDataList)
        {
            List<ChartDataSource> missingChartLines;
            foreach (ChartData chData in chartDataList)
            {
                if (chData.ChartLines == null || chData.ChartLines.Count == 0)
                {
                    continue;
                }

                missingChartLines = GetListOfNotFoundChartLines(dataSourceList, chData.ChartLines);
                foreach (ChartDataSource ch in missingChartLines)
                {
                    chData.ChartLines.Remove(ch);
                }
            }
        }

    }
}
