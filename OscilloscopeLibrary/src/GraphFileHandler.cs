/*
 * Saves and loads a graph description as an XML file whose Graph root holds a Header, a flat list
 * of DataSource elements carrying the sample values, Chart elements whose Line entries refer to
 * those data sources by title, a ChartOrder, and several descriptive text elements. WriteFile
 * streams that structure through XmlTextWriter in exactly that element order using the Write*
 * helpers. ReadFile parses it back in a fixed sequence: it reads the data sources, links their
 * X-axis references to one another, and then resolves each chart's lines and X axis against that
 * list. InitiatAfrFile creates a starter file with a Gain chart and a Phase chart and no data. The
 * AddLine overloads reopen an existing file as an XmlDocument and append lines and data sources in
 * place. WriteDataSourcesToExcelFile exports data sources as CSV columns and passes the file to a
 * converter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Media;
using System.Xml;
using ZedGraph;
using PriveVel;

namespace OscilloscopeLibrary
{
    public class GraphFileHandler
    {
        /// <summary>
        /// Line colors indexed by lineCounter in AddLineToChartLines. The list must hold at least
        /// lineCounter + 1 entries before AddLine is called with that counter.
        /// </summary>
        List<string> m_OptionalColors;

        /// <summary>
        /// Creates a new file holding a freshly constructed header, the two charts Gain and Phase,
        /// a Horizontal chart order and fresh about data, but no DataSource elements. Any exception
        /// is logged and shown in a message box and is not rethrown, so the caller cannot tell that
        /// writing failed. A file opened before the failure may be left incomplete.
        /// </summary>
        public void InitiatAfrFile(string filePath)
        {
            try
            {
                FenreRelUploadedDataHeader uploadedDataHeader = new FenreRelUploadedDataHeader();
                ChartListPropertiesHandler.ChartsOrder chartsOrder = ChartListPropertiesHandler.ChartsOrder.Horizontal;
                GraphAboutData graphAboutData = new GraphAboutData();

                XmlTextWriter textWriter;
                // A null encoding makes XmlTextWriter write UTF-8 without an encoding attribute.
                // An existing file at the path is overwritten.
                textWriter = new XmlTextWriter(filePath, null);

                // Opens the document
                textWriter.WriteStartDocument();
                textWriter.WriteWhitespace("\r\n");
                textWriter.WriteStartElement("Graph");
                textWriter.WriteWhitespace("\r\n");

                // Header comes before the charts here, as in WriteFile. ReadFile locates elements
                // by path, so it does not depend on this order.
                this.WriteUploadedDataHeader(uploadedDataHeader, ref textWriter);

					 List<ChartData> chartDataList = new List<ChartData>();

                //Gain
					 ChartData chartData = InitChart("Gain", 1);
					 chartDataList.Add(chartData);

                //Phase
                chartData = InitChart("Phase", 2);
					 chartDataList.Add(chartData);

                // Only charts are written, with no ChartLines under them. The first AddLine call
                // later creates the ChartLines elements and the data sources that these charts
                // reference.
                this.WriteChartData(ref textWriter, chartDataList);

                textWriter.WriteWhitespace("\t");
                textWriter.WriteStartElement("ChartOrder");
                textWriter.WriteString(chartsOrder.ToString());
                textWriter.WriteEndElement();
                textWriter.WriteWhitespace("\r\n");

                // Write The GraphAboutData
                this.WriteGraphAboutData(textWriter, graphAboutData);

                // Ends the document.
                textWriter.WriteEndElement();
                textWriter.WriteEndDocument();

                // close writer
                textWriter.Close();
            }
            catch (Exception ex)
            {
                // The message box text is the exception message with a short fixed prefix and
                // caption.
                ErrLog.WriteError(ex.Message);
                MessageBox.Show("写入文件发生错误\r\n" + ex.Message + "\r\n", "提示");
            }
        }

		  /// <summary>
		  /// Builds a chart with grid lines shown, a logarithmic X axis, properties disabled and a
		  /// grey grid color. Its X axis is a ChartDataSource that carries only a title.
		  /// </summary>
		  private ChartData InitChart(string chartName, int index)
		  {
				ChartData chartData = new ChartData();
				chartData.ChartTitle = chartName;
				chartData.ChartIndex = index;
				chartData.IsPropertiesEnabled = false;
				chartData.GridLines_IsVisible = true;
				chartData.GridLinesColor = Color.FromRgb(111, 111, 111);
				chartData.IsXLogarithmic = true;
				chartData.ChartXAxis = new ChartDataSource();
				// Frequency_1 is the name AddLine gives the frequency data source when lineCounter
				// is 0. After the first AddLine, ReadFile can resolve this axis to that data
				// source by title.
				chartData.ChartXAxis.Title = "Frequency_1";
				return chartData;
		  }

		  /// <summary>
		  /// Appends one measurement set to an existing file. A Gain line goes to the first chart,
		  /// a Phase line to the second chart, and three data sources go under Graph. lineCounter
		  /// is zero-based, while the names it produces are one-based.
		  /// </summary>
		  public void AddLine(string filePath,
					 List<double> gain,
					 List<double> phase,
					 List<double> frequency,
					 int lineCounter)
		  {

				XmlDocument xmlDocument = new XmlDocument();
				// Clearing the resolver stops the document from fetching external DTDs or entities
				// while loading.
				xmlDocument.XmlResolver = null;
				// The whole file is read into memory and the reader is closed before parsing. This
				// releases the file so that Save at the end can overwrite the same path.
				StreamReader reader = new StreamReader(filePath);
				string text = reader.ReadToEnd();
				reader.Close();
				xmlDocument.LoadXml(text);

				// At least two Chart elements must exist, because indexes 0 and 1 are used below.
				XmlNodeList xmlNodeList = xmlDocument.SelectNodes("Graph/Chart");
				XmlNode xmlNodeHeader = null;

				XmlNodeList gaolXmlNodeList = xmlDocument.SelectNodes("Graph/Chart/ChartLines");
				// ChartLines is created for both charts only when no chart has one yet, which is
				// the case on the first call after InitiatAfrFile. Later calls reuse the existing
				// elements.
				if (gaolXmlNodeList.Count == 0)
				{
					 xmlNodeHeader = xmlDocument.CreateElement("ChartLines");
					 xmlNodeList[0].AppendChild(xmlNodeHeader);

					 xmlNodeHeader = xmlDocument.CreateElement("ChartLines");
					 xmlNodeList[1].AppendChild(xmlNodeHeader);
				}

				XmlNode chartNode = xmlNodeList[0];
				// With lineCounter 0 this adds line Gain_1 to the first chart and Phase_1 to the
				// second. Both use color m_OptionalColors[0].
				AddLineToChartLines(xmlDocument, chartNode, "Gain", lineCounter);
				chartNode = xmlNodeList[1];
				AddLineToChartLines(xmlDocument, chartNode, "Phase", lineCounter);
				// Data sources are named the same way, for example Gain_1, Phase_1 and
				// Frequency_1. Each one points its X axis at Frequency_1, including the frequency
				// source itself.
				AddDataSource(xmlDocument, "Gain", gain, lineCounter);
				AddDataSource(xmlDocument, "Phase", phase, lineCounter);
				AddDataSource(xmlDocument, "Frequency", frequency, lineCounter);

            // Saving replaces the file with the modified document, including the new elements
            // appended at the end of Graph.
            xmlDocument.Save(filePath);
		  }

      /// <summary>
      /// Builds a DataSource element with Name, Color, XAxisDataSource and DataList children, in
      /// the order ReadDataSources expects. No LineStyle element is written, so reading leaves
      /// LineStyle at the enum's default.
      /// </summary>
      private void AddDataSource(XmlDocument xmlDocument, string name, List<double> dataList, int lineCounter)
      {
         XmlNodeList graph = xmlDocument.SelectNodes("Graph");

         // Datasource
         XmlNode xmlNode = xmlDocument.CreateElement("DataSource");

         // Add Name
         XmlNode xmlNodeName = xmlDocument.CreateElement("Name");
         // The suffix is lineCounter + 1. For example, name Gain with lineCounter 2 gives Gain_3.
         xmlNodeName.InnerText = name + "_" + (lineCounter + 1).ToString();
			xmlNode.AppendChild(xmlNodeName);

         // Add Color
         XmlNode xmlNodeColor = xmlDocument.CreateElement("Color");
         // Every source added here gets the same fixed color string. The color a chart displays
         // comes from the LineColor of the Line that references the source.
         xmlNodeColor.InnerText = "#00000000";
			xmlNode.AppendChild(xmlNodeColor);

         // Add XAxisDataSource
         XmlNode xmlNodeXAxisDataSource = xmlDocument.CreateElement("XAxisDataSource");
         xmlNodeXAxisDataSource.InnerText = "Frequency_" + (lineCounter + 1).ToString();
			xmlNode.AppendChild(xmlNodeXAxisDataSource);
			
         // Add DataList
         XmlNode xmlNodeDataList = xmlDocument.CreateElement("DataList"); // DataList \ Data_

			// Values become Data1, Data2 and so on in list order. The reader ignores these names
			// and keeps document order, so the numbering only labels the values.
			for (int j = 0; j < dataList.Count; j++)
			{
				double data = dataList[j];
				XmlNode xmlNodeData = xmlDocument.CreateElement("Data" + (j + 1).ToString());
				xmlNodeData.InnerText = data.ToString();
				xmlNodeDataList.AppendChild(xmlNodeData);
			}
			
			xmlNode.AppendChild(xmlNodeDataList);
         
         // The new DataSource is appended as the last child of Graph, after ChartOrder and the
         // about elements. ReadFile selects DataSource nodes by path, so this position still reads
         // back.
         graph[0].AppendChild(xmlNode); 
      }

      /// <summary>
      /// Adds a Line reference to the first ChartLines child of chartNode. The Line gets a
      /// LineName, which links it to a DataSource by title on load, and a LineColor.
      /// </summary>
      private void AddLineToChartLines(XmlDocument xmlDocument, XmlNode chartNode, string lineName, int lineCounter)
      {
         XmlNodeList chartLines = chartNode.SelectNodes("ChartLines");//ChartLines

         //Line
         XmlNode xmlNode = xmlDocument.CreateElement("Line");
         
         // Add LineName
         XmlNode xmlNodeName = xmlDocument.CreateElement("LineName");
			xmlNodeName.InnerText = lineName + "_" + (lineCounter + 1).ToString();
         xmlNode.AppendChild(xmlNodeName);

			// Add LineColor
			XmlNode xmlNodeColor = xmlDocument.CreateElement("LineColor");
			// The index must be within m_OptionalColors, or an ArgumentOutOfRangeException is
			// thrown.
			xmlNodeColor.InnerText = m_OptionalColors[lineCounter];
			xmlNode.AppendChild(xmlNodeColor);
			
			chartLines[0].AppendChild(xmlNode);     
      }

      /// <summary>
      /// read  data sources from xml. because data sources need init before charts.
      /// </summary>
      /// <param name="xmlNodeList"></param>
      /// <param name="chartDataSourceList"></param>
      private void ReadDataSources(XmlNodeList xmlNodeList, ref List<ChartDataSource> chartDataSourceList)
      {
         // A new list always replaces whatever the caller passed. It stays empty when there are no
         // DataSource nodes.
         chartDataSourceList = new List<ChartDataSource>();
         foreach (XmlNode xmlNode in xmlNodeList)  // 遍历所有父节点
         {
            // DataSource elements with no children are skipped without producing an entry.
            if (!xmlNode.HasChildNodes)
            {
               continue;
            }
            ChartDataSource chartDataSource = null;
            foreach (XmlElement xmlElement in xmlNode.ChildNodes)
            {
               // Name must be the first child, because only it creates the object. Color,
               // LineStyle, XAxisDataSource or DataList before it would dereference null.
               if (xmlElement.Name == "Name")
               {
                  chartDataSource = new ChartDataSource();
                  chartDataSource.Title = xmlElement.InnerText;
               }
               else if (xmlElement.Name == "Color")
               {
                  // ColorConverter accepts the #AARRGGBB text that WPF Color.ToString produces in
                  // WriteDataSource. Text it cannot parse throws and stops the whole read.
                  chartDataSource.Color =
                     (Color)ColorConverter.ConvertFromString(xmlElement.InnerText);
               }
               else if (xmlElement.Name == "LineStyle")
               {
						// LineStyle is stored by enum name. Unknown text leaves the field at the
						// enum's default value instead of failing.
						Enum.TryParse<System.Drawing.Drawing2D.DashStyle>(xmlElement.InnerText, out chartDataSource.LineStyle);
               }
               else if (xmlElement.Name == "XAxisDataSource")
               {
						// Only the title is known here. ReadFile later swaps this title-only
						// object for the matching source in the finished list.
						chartDataSource.XAxisDataSource = new ChartDataSource();
						chartDataSource.XAxisDataSource.Title = xmlElement.InnerText;
               }

               // A source is added to the list only when its DataList is reached. A DataSource
               // without a DataList never appears in the result.
               if (xmlElement.Name == "DataList")
               {
                  if (!xmlElement.HasChildNodes)
                  {
                     // An empty DataList ends this source's loop before the Add, so that source is
                     // dropped. Any remaining children of the element are ignored.
                     break;
                  }
						chartDataSource.Data = new List<double>();
                  foreach (XmlElement dataElement in xmlElement.ChildNodes)
                  {
							 double d;
							 // A value that does not parse is stored as 0 rather than skipped, so
							 // indexes stay aligned with the other sources.
							 double.TryParse(dataElement.InnerText, out d);
							 chartDataSource.Data.Add(d);
                  }
                  chartDataSourceList.Add(chartDataSource); 
               }
            }
         }
      }

      /// <summary>
      /// read the Lines (of a single chart) reference to the original data sources.
      /// (because the ChartLines is a refference to the DataSources under "GRaph" node.
      /// </summary>
      /// <param name="linesXmlElement"></param>
      /// <param name="chartDataSourceList">data sources under "Graph" node</param>
      /// <returns></returns>
      private List<ChartDataSource> ReadChartLinesData(XmlElement linesXmlElement, 
                                                       List<ChartDataSource> chartDataSourceList)
      {
         // Each Line element yields at most one entry. Children other than Line are skipped.
         List<ChartDataSource> resChartDataSourceList = new List<ChartDataSource>();
         foreach (XmlElement lineXmlElement in linesXmlElement.ChildNodes)
         {
            if (lineXmlElement.Name != "Line")
            {
               continue;
            }
            // This is reset for each Line, so a LineColor without a preceding LineName in the same
            // Line is ignored.
            ChartDataSource chartDataSource = null;
            foreach (XmlElement singleLineXmlElement in lineXmlElement.ChildNodes)
            {
               if (singleLineXmlElement.Name == "LineName")
               {
                  foreach (ChartDataSource dataSource in chartDataSourceList)
                  {
                     if (dataSource.Title == singleLineXmlElement.InnerText)
                     {
                        // A matched source is copied through the copy constructor, so the color
                        // set below changes the copy and not the shared entry in
                        // chartDataSourceList. When several sources share a title, the first match
                        // is used.
                        chartDataSource = new ChartDataSource(dataSource);
                        break;
                     }
                  }

                  // Without a match the line still appears, as a ChartDataSource with just the
                  // title and no data from the file.
                  if (chartDataSource == null) // no matching data source found, probably error. but we will continue and create it 
                  {
                     chartDataSource = new ChartDataSource();
                     chartDataSource.Title = singleLineXmlElement.InnerText;
                  }
               }
               else if (singleLineXmlElement.Name == "LineColor")
               {
                  if (chartDataSource == null)
                  {
                     continue;
                  }
						chartDataSource.Color =
                     (Color)ColorConverter.ConvertFromString(singleLineXmlElement.InnerText);

                  // The line is added only when its LineColor is reached. A Line with a LineName
                  // but no LineColor is left out.
                  resChartDataSourceList.Add(chartDataSource);
               }
            }
         }
         return resChartDataSourceList;
      }

      /// <summary>
      /// Reads the Color block of GeneralData. IsXLogarithmic also lives in this block, mirroring
      /// WriteChartGeneralData. Text that is not a boolean sets it to false.
      /// </summary>
      private void ReadChartGeneralData_Color(XmlElement xmlElement, ref ChartData chartData)
      {
         foreach (XmlElement colorXml in xmlElement.ChildNodes)
         {
				if (colorXml.Name == "FrameBackgroundColor")
				{
					chartData.FrameBackgroundColor =
						 (Color)ColorConverter.ConvertFromString(colorXml.InnerText);
				}
            else if (colorXml.Name == "GridLinesColor")
            {
               chartData.GridLinesColor =
                  (Color)ColorConverter.ConvertFromString(colorXml.InnerText);
            }
            else if (colorXml.Name == "IsXLogarithmic")
            {
               bool isXLogarithmic;
               Boolean.TryParse(colorXml.InnerText, out isXLogarithmic);
               chartData.IsXLogarithmic = isXLogarithmic;
            }
         }
      }

      /// <summary>
      /// Each grid setting falls back to 0 or false when its text does not parse. Settings missing
      /// from the file keep whatever ChartData already holds.
      /// </summary>
      private void ReadChartGeneralData_GridLines(XmlElement xmlElement, ref ChartData chartData)
      {
         foreach (XmlElement gridXml in xmlElement.ChildNodes)
         {
            if (gridXml.Name == "GridLines_NumOfHorizontalLines")
            {
               int numOfHorizontalLines;
               int.TryParse(gridXml.InnerText, out numOfHorizontalLines);
               chartData.GridLines_NumOfHorizontalLines = numOfHorizontalLines;
            }
            else if (gridXml.Name == "GridLines_NumOfVerticalLines")
            {
               int numOfVerticalLines;
               int.TryParse(gridXml.InnerText, out numOfVerticalLines);
               chartData.GridLines_NumOfVerticalLines = numOfVerticalLines;
            }
            else if (gridXml.Name == "GridLines_IsVisible")
            {
               bool isGridVisible;
               bool.TryParse(gridXml.InnerText, out isGridVisible);
               chartData.GridLines_IsVisible = isGridVisible;
            }
         }
      }

      /// <summary>
      /// A new ZoomRect replaces any earlier one whenever the element is present. Unparsable values
      /// become 0.
      /// </summary>
      private void ReadGraphZoomRect(XmlElement xmlElement, ref ChartData chartData)
      {
         chartData.ChartZoomRect = new ZoomRect();

         foreach (XmlElement element in xmlElement.ChildNodes)
         {
            if (element.Name == "Left")
            {
               double dataVal;
               double.TryParse(element.InnerText, out dataVal);
               chartData.ChartZoomRect.Left = dataVal;
            }
            else if (element.Name == "Top")
            {
               double dataVal;
               double.TryParse(element.InnerText, out dataVal);
               chartData.ChartZoomRect.Top = dataVal;
            }
            else if (element.Name == "Right")
            {
               double dataVal;
               double.TryParse(element.InnerText, out dataVal);
               chartData.ChartZoomRect.Right = dataVal;
            }
            else if (element.Name == "Bottom")
            {
               double dataVal;
               double.TryParse(element.InnerText, out dataVal);
               chartData.ChartZoomRect.Bottom = dataVal;
            }
         }
      }


      /// <summary>
      /// GraphMode and ChartMode are both accepted for the visual mode, while WriteChartGeneralData
      /// writes ChartMode.
      /// </summary>
      private void ReadChartGeneralData(XmlElement xmlElement, ref ChartData chartData)
      {
         foreach (XmlElement generalXml in xmlElement.ChildNodes)
         {
            if (generalXml.Name == "Color")
            {
               ReadChartGeneralData_Color(generalXml, ref chartData);
            }
            else if (generalXml.Name == "GridLines")
            {
               ReadChartGeneralData_GridLines(generalXml, ref chartData);
            }
            else if (generalXml.Name == "GraphMode" || generalXml.Name == "ChartMode")
            {
               int indexVal;
               int.TryParse(generalXml.InnerText, out indexVal);
               chartData.ChartVisualMode = indexVal;
            }
            else if (generalXml.Name == "ZoomMode")
            {
               int indexVal;
               int.TryParse(generalXml.InnerText, out indexVal);
               // The stored integer is cast directly. A number with no matching ChartZoomTypes
               // member is kept as is, and text that does not parse becomes 0.
               chartData.ChartZoom = (ChartZoomTypes)indexVal;
            }
            else if (generalXml.Name == "ZoomRect")
            {
               ReadGraphZoomRect(generalXml, ref chartData);
            }
         }
      }

      /// <summary>
      /// read single chart
      /// </summary>
      /// <param name="xmlNode"></param>
      /// <param name="chartDataSourceList"></param>
      /// <returns></returns>
      private ChartData ReadSingleChartData(XmlNode xmlNode, List<ChartDataSource> chartDataSourceList)
      {
         // A Chart element with no children yields null, which ReadChartsData then dereferences.
         // Every Chart in the file needs at least a Name child.
         if (!xmlNode.HasChildNodes)
         {
            return null;
         }

         ChartData chartData = null;
         foreach (XmlElement xmlElement in xmlNode.ChildNodes)
         {
            // Name must come before the other children, since only it creates the ChartData that
            // the other branches write into.
            if (xmlElement.Name == "Name")
            {
               chartData = new ChartData();
               chartData.ChartTitle = xmlElement.InnerText;
            }
            else if (xmlElement.Name == "XAxis")
            {
               // The X axis is resolved by title to the same object held in chartDataSourceList,
               // not a copy. This differs from chart lines, which are copied.
               foreach (ChartDataSource dataSource in chartDataSourceList)
               {
                  if (dataSource.Title == xmlElement.InnerText)
                  {
                     chartData.ChartXAxis = dataSource;
                     break;
                  }
               }
               // When no data source has the axis title, a title-only ChartDataSource is created
               // and reading continues.
               if (chartData.ChartXAxis == null) // data source not found, we create new one and continue parse
               {
                  chartData.ChartXAxis = new ChartDataSource();
                  chartData.ChartXAxis.Title = xmlElement.InnerText;
               }
            }
            else if (xmlElement.Name == "IsConnectedX")
            {
               bool isConnectedX;
               Boolean.TryParse(xmlElement.InnerText, out isConnectedX);
               chartData.IsConnectedX = isConnectedX;
            }

            if (xmlElement.Name == "ChartLines")
            {
               if (!xmlElement.HasChildNodes)
               {
                  // An empty ChartLines ends the loop for this chart. GeneralData, MarkerData and
                  // RidersData, which the writer places after ChartLines, are then not read.
                  break;
               }
               chartData.ChartLines = new List<ChartDataSource>();

               //read Lines
               chartData.ChartLines = ReadChartLinesData(xmlElement, chartDataSourceList);
            }

            else if (xmlElement.Name == "GeneralData")
            {
               ReadChartGeneralData(xmlElement, ref chartData);
            }

            else if (xmlElement.Name == "MarkerData")
            {
               // The reader assigns a new MarkerData into this field through ref, replacing any
               // earlier value.
               ReadMarkerData(xmlElement, ref chartData.GraphMarkerData);
            }
            else if (xmlElement.Name == "RidersData")
            {
               ReadRidersData(xmlElement, ref chartData.GraphRidersData);
            }
         }

         return chartData;
      }

		/// <summary>
		/// Charts are numbered 1, 2, 3 and so on in document order, ignoring any index stored in
		/// the file. The caller's list is replaced.
		/// </summary>
		private void ReadChartsData(XmlNodeList xmlNodeList, List<ChartDataSource> chartDataSourceList, ref List<ChartData> chartDataList)
      {
         chartDataList = new List<ChartData>();

			int index = 1;
         foreach (XmlNode xmlNode in xmlNodeList) // parse all charts
         {
				ChartData chartData = ReadSingleChartData(xmlNode, chartDataSourceList); // parse single chart
            chartData.ChartIndex = index++;
            chartDataList.Add(chartData);
         }
      }

      private void ReadUploadedDataHeader(XmlNodeList xmlNodeList, ref FenreRelUploadedDataHeader uploadedDataHeader)
      {
         // A new header is always produced, so a file without a Header returns a default header
         // instead of null.
         uploadedDataHeader = new FenreRelUploadedDataHeader();

         if (xmlNodeList.Count == 0)
         {
            return;
         }

         // Only the first Header element is read. Each known field that fails to parse becomes 0,
         // and unknown child names are ignored.
         foreach (XmlNode xmlNode in xmlNodeList[0].ChildNodes)
         {
            if (xmlNode.Name == "ActualLengthOfRecordedData")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.ActualLengthOfRecordedData = dataVal;
            }
            else if (xmlNode.Name == "RecordedParameters1")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.RecordedParameters1 = dataVal;
            }
            else if (xmlNode.Name == "RecordedParameters2")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.RecordedParameters2 = dataVal;
            }
            else if (xmlNode.Name == "RecordedParameters3")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.RecordedParameters3 = dataVal;
            }
            else if (xmlNode.Name == "RecordedParameters4")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.RecordedParameters4 = dataVal;
            }
            else if (xmlNode.Name == "RequestedLengthOfRecordedData")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.RequestedLengthOfRecordedData = dataVal;
            }
            else if (xmlNode.Name == "RecordingGep")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.RecordingGep = dataVal;
            }
            else if (xmlNode.Name == "TriggerSource")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.TriggerSource = dataVal;
            }
            else if (xmlNode.Name == "TriggerMask")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.TriggerMask = dataVal;
            }
            else if (xmlNode.Name == "TriggerType")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.TriggerType = dataVal;
            }
            else if (xmlNode.Name == "TriggerValue")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.TriggerValue = dataVal;
            }
            else if (xmlNode.Name == "TriggerPosition")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.TriggerPosition = dataVal;
            }
            else if (xmlNode.Name == "ControllerSamplePerSeconde")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.ControllerSamplePerSeconde = dataVal;
            }
            else if (xmlNode.Name == "IndexOfFirstElement")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.IndexOfFirstElement = dataVal;
            }
            else if (xmlNode.Name == "IndexOfTriggerLocation")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.IndexOfTriggerLocation = dataVal;
            }
            else if (xmlNode.Name == "IndexOfLastElement")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.IndexOfLastElement = dataVal;
            }
            else if (xmlNode.Name == "UserUnitsForPara1")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.UserUnitsForPara1 = dataVal;
            }
            else if (xmlNode.Name == "UserUnitsForPara2")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.UserUnitsForPara2 = dataVal;
            }
            else if (xmlNode.Name == "UserUnitsForPara3")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.UserUnitsForPara3 = dataVal;
            }
            else if (xmlNode.Name == "UserUnitsForPara4")
            {
               int dataVal;
               int.TryParse(xmlNode.InnerText, out dataVal);
               uploadedDataHeader.UserUnitsForPara4 = dataVal;
            }
         }
      }

      /// <summary>
      /// Marker type is parsed by enum name, as WriteMarkerData stores it. Coordinates that do not
      /// parse become 0.
      /// </summary>
      private void ReadMarkerData(XmlElement markerXmlElement, ref MarkerData markerData)
      {
         markerData = new MarkerData();

         foreach (XmlElement xmlElement in markerXmlElement.ChildNodes)
         {
            if (xmlElement.Name == "MarkerType")
            {
               GraphMarkersType markerType;
               Enum.TryParse(xmlElement.InnerText, out markerType);
               markerData.MarkersType = markerType;
            }
            else if (xmlElement.Name == "MajorX")
            {
               double dataVal;
               double.TryParse(xmlElement.InnerText, out dataVal);
               markerData.MajorX = dataVal;
            }
            else if (xmlElement.Name == "MajorY")
            {
               double dataVal;
               double.TryParse(xmlElement.InnerText, out dataVal);
               markerData.MajorY = dataVal;
            }
            else if (xmlElement.Name == "MinorX")
            {
               double dataVal;
               double.TryParse(xmlElement.InnerText, out dataVal);
               markerData.MinorX = dataVal;
            }
            else if (xmlElement.Name == "MinorY")
            {
               double dataVal;
               double.TryParse(xmlElement.InnerText, out dataVal);
               markerData.MinorY = dataVal;
            }
         }
      }

      private void ReadRidersData(XmlElement ridersXmlElement, ref RidersData ridersData)
      {
         // Replaces the caller's RidersData. The position list is created only if a RidersPosition
         // element exists.
         ridersData = new RidersData();
         foreach (XmlElement xmlElement in ridersXmlElement.ChildNodes)
         {
            if (xmlElement.Name == "RidersType")
            {
               GraphRidersType ridersType;
               Enum.TryParse(xmlElement.InnerText, out ridersType);
               ridersData.RiderType = ridersType;
            }
            else if (xmlElement.Name == "RidersPosition")
            {
               if (!ridersXmlElement.HasChildNodes)
               {
                  break;
               }
               ridersData.RidersXPosition = new List<double>();
               // Only Position children are collected, in document order. Unparsable text is
               // stored as 0.
               foreach (XmlElement ridersElement in xmlElement.ChildNodes)
               {
                  if (ridersElement.Name == "Position")
                  {
                     double ridersPostion;
                     double.TryParse(ridersElement.InnerText, out ridersPostion);
                     ridersData.RidersXPosition.Add(ridersPostion);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Fills fields of the existing GraphAboutData object rather than creating one, so the caller
      /// must pass a non-null instance. Each value is looked up by its own path.
      /// </summary>
      private void GetGraphAboutData(CyleZoXmlHandler xml, ref GraphAboutData graphAboutData)
      {
         ///  Graph Comment
         XmlNodeList xmlNodeList = xml.GetXmlNodeByName("Graph/GraphComment");
         // The XmlNodeList indexer yields null for an index past the end, so a missing element
         // lands in the null branch.
         XmlNode xmlElement = xmlNodeList[0];
         
         if (xmlElement == null)
         {
            // A missing comment becomes No comment. The other missing fields below become empty
            // strings.
            graphAboutData.GraphComment = "No comment";
         }
         else if (xmlElement.Name == "GraphComment")
         {
            graphAboutData.GraphComment = xmlElement.InnerText;
         }

         ///  Recording Time
         xmlNodeList = xml.GetXmlNodeByName("Graph/RecordingTime");
         xmlElement = xmlNodeList[0];
         if (xmlElement == null)
         {
            graphAboutData.RecordingTime = "";
         }
         else if (xmlElement.Name == "RecordingTime")
         {
            graphAboutData.RecordingTime = xmlElement.InnerText;
         }

         ///  Controller Type
         xmlNodeList = xml.GetXmlNodeByName("Graph/ControllerType");
         xmlElement = xmlNodeList[0];
         if (xmlElement == null)
         {
            graphAboutData.ControllerType = "";
         }
         else if (xmlElement.Name == "ControllerType")
         {
            graphAboutData.ControllerType = xmlElement.InnerText;
         }

         ///  Controller Fw Version
         xmlNodeList = xml.GetXmlNodeByName("Graph/ControllerFwVersion");
         xmlElement = xmlNodeList[0];
         if (xmlElement == null)
         {
            graphAboutData.ControllerFwVersion = "";
         }
         else if (xmlElement.Name == "ControllerFwVersion")
         {
            graphAboutData.ControllerFwVersion = xmlElement.InnerText;
         }

         ///  User Name
         xmlNodeList = xml.GetXmlNodeByName("Graph/UserName");
         xmlElement = xmlNodeList[0];
         if (xmlElement == null)
         {
            graphAboutData.UserName = "";
         }
         else if (xmlElement.Name == "UserName")
         {
            graphAboutData.UserName = xmlElement.InnerText;
         }

         ///  Client Name
         xmlNodeList = xml.GetXmlNodeByName("Graph/ClientName");
         xmlElement = xmlNodeList[0];
         if (xmlElement == null)
         {
            graphAboutData.ClientName = "";
         }
         else if (xmlElement.Name == "ClientName")
         {
            graphAboutData.ClientName = xmlElement.InnerText;
         }

         ///  Project Name
         xmlNodeList = xml.GetXmlNodeByName("Graph/ProjectName");
         xmlElement = xmlNodeList[0];
         if (xmlElement == null)
         {
            graphAboutData.ProjectName = "";
         }
         else if (xmlElement.Name == "ProjectName")
         {
            graphAboutData.ProjectName = xmlElement.InnerText;
         }
      }

      /// <summary>
      /// Loads a file written by WriteFile or InitiatAfrFile into the ref arguments. The header,
      /// chart list and data-source list are replaced with new objects. chartsOrder changes only
      /// when the file has a ChartOrder, and graphAboutData is filled in place.
      /// </summary>
      public void ReadFile(string filePath,
         ref FenreRelUploadedDataHeader uploadedDataHeader,
			ref List<ChartData> chartDataList,
         ref List<ChartDataSource> chartDataSourceList,
         ref ChartListPropertiesHandler.ChartsOrder chartsOrder,
         ref GraphAboutData graphAboutData)
      {
         // The handler loads the file at construction and is then used only for path-based node
         // selection.
         CyleZoXmlHandler xml = new CyleZoXmlHandler(filePath);

         // General data in xml file
         XmlNodeList xmlNodeList = xml.GetXmlNodeByName("Graph/Header");
         ReadUploadedDataHeader(xmlNodeList, ref uploadedDataHeader);

         // DataSources
         xmlNodeList = xml.GetXmlNodeByName("Graph/DataSource");
         // Data sources are read before charts, because chart lines and X axes are resolved
         // against this list by title.
         ReadDataSources(xmlNodeList, ref chartDataSourceList);
         // we should link xaxisDataSource if incase it was defined before
         // so find the reference in chartDataSourceList and replace it
         foreach (ChartDataSource ds in chartDataSourceList)
         {
            if (ds.XAxisDataSource == null)
            {
               continue;
            }
            ChartDataSource tmpDs = ds;
            foreach (ChartDataSource dsUpdate in chartDataSourceList)
            {
               if (dsUpdate.Title == tmpDs.XAxisDataSource.Title)
               {
                  tmpDs.XAxisDataSource = dsUpdate;
               }
            }
         }

         // Charts
         xmlNodeList = xml.GetXmlNodeByName("Graph/Chart");
         // Files whose root is TuningDisplay instead of Graph are also accepted for the charts.
         if (xmlNodeList == null || xmlNodeList.Count == 0)
         {
            xmlNodeList = xml.GetXmlNodeByName("TuningDisplay/Chart");
         }
			ReadChartsData(xmlNodeList, chartDataSourceList, ref chartDataList);

         xmlNodeList = xml.GetXmlNodeByName("Graph/ChartOrder");
         if (xmlNodeList != null && xmlNodeList.Count > 0)
         {
            XmlNode xmlNode = xmlNodeList[0];
            if (xmlNode.Name == "ChartOrder")
            {
               // Enum.Parse throws ArgumentException when the stored text is not a ChartsOrder
               // member name.
               chartsOrder = (ChartListPropertiesHandler.ChartsOrder)Enum.Parse(typeof(ChartListPropertiesHandler.ChartsOrder), xmlNode.InnerText);
            }
         }

         // Graph About data
         this.GetGraphAboutData(xml, ref graphAboutData);
      }

      /// <summary>
      /// Writes the Data Sources data to XML file.
      /// </summary>
      /// <param name="textWriter"></param>
      /// <param name="chartDataSourceList"></param>
      private void WriteDataSource(ref XmlTextWriter textWriter,
                                   List<ChartDataSource> chartDataSourceList)
      {
         if (chartDataSourceList == null || chartDataSourceList.Count == 0)
         {
            return;
         }

         foreach (var dataSource in chartDataSourceList)
         {
            if (dataSource == null)
            {
               continue;
            }
            // Open Data Source
            textWriter.WriteWhitespace("\t");
            textWriter.WriteStartElement("DataSource");
            textWriter.WriteWhitespace("\r\n\t\t");
				
            // Open Name
            textWriter.WriteStartElement("Name");
            textWriter.WriteString(dataSource.Title);
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t");
				
            // Open Color
            textWriter.WriteStartElement("Color");
            // WPF Color.ToString gives #AARRGGBB text, which ColorConverter in ReadDataSources
            // turns back into the same color.
            textWriter.WriteString(dataSource.Color.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t");

            // Open LineStyle
            textWriter.WriteStartElement("LineStyle");
            textWriter.WriteString(dataSource.LineStyle.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t");
				
				// Open XAxisDataSource
				if (dataSource.XAxisDataSource != null)
				{
					 textWriter.WriteStartElement("XAxisDataSource");
					 textWriter.WriteString(dataSource.XAxisDataSource.Title);
					 textWriter.WriteEndElement();
					 textWriter.WriteWhitespace("\r\n\t\t");
				}
				
            // Open DataList
            textWriter.WriteStartElement("DataList");
            // A null Data still writes an empty DataList element. ReadDataSources drops a source
            // whose DataList is empty.
            if (dataSource.Data != null)
            {
               int index = 1;
               foreach (double data in dataSource.Data)
               {
                  double singleData = data;
                  textWriter.WriteWhitespace("\r\n\t\t\t");
						 
                  // Open Data
                  textWriter.WriteStartElement("Data" + index);
						index++;
						 
						// write data
                  textWriter.WriteString(singleData.ToString());
                  textWriter.WriteEndElement();
               }
            }
            textWriter.WriteWhitespace("\r\n\t\t");
            // Close DataList
            textWriter.WriteEndElement();
				
            textWriter.WriteWhitespace("\r\n\t");
            // Close Data Source
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n");
         }
      }

      /// <summary>
      /// Write the chartLines (of a single chart) data to xml (refference to DataSources)
      /// </summary>
      /// <param name="chartData"></param>
      /// <param name="textWriter"></param>
      private void WriteChartLines(ChartData chartData, ref XmlTextWriter textWriter)
      {
         if (chartData.ChartLines == null)
         {
            return;
         }
         textWriter.WriteWhitespace("\r\n\t\t");
         // Open chartLines
         textWriter.WriteStartElement("ChartLines");

         foreach (ChartDataSource chartLine in chartData.ChartLines)
         {
            // Open Data Source
            textWriter.WriteWhitespace("\r\n\t\t\t");
            textWriter.WriteStartElement("Line");
            textWriter.WriteWhitespace("\r\n\t\t\t\t");

            // Open Name
            textWriter.WriteStartElement("LineName");
            textWriter.WriteString(chartLine.Title);
		      textWriter.WriteEndElement();
	         textWriter.WriteWhitespace("\r\n\t\t\t\t");
				
            // Open Color
            textWriter.WriteStartElement("LineColor");
            textWriter.WriteString(chartLine.Color.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t\t");
            // Close Line
            textWriter.WriteEndElement();
         }
         textWriter.WriteWhitespace("\r\n\t\t");
         // Close chartLines
		   textWriter.WriteEndElement();
      }

      /// <summary>
      /// The nesting written here (Color with IsXLogarithmic, GridLines, ChartMode, ZoomMode,
      /// ZoomRect) matches what ReadChartGeneralData and its helpers expect.
      /// </summary>
      private void WriteChartGeneralData(ref XmlTextWriter textWriter, ChartData chartData)
      {
         textWriter.WriteWhitespace("\r\n\t\t");
         // Open General props
	      textWriter.WriteStartElement("GeneralData");
         textWriter.WriteWhitespace("\r\n\t\t\t");
				
         // Open Color
	      textWriter.WriteStartElement("Color");
         textWriter.WriteWhitespace("\r\n\t\t\t\t");
         // Open FrameBackGroundColor
	      textWriter.WriteStartElement("FrameBackgroundColor");
         textWriter.WriteString(chartData.FrameBackgroundColor.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t\t");
         // Open GridLinesColor
	      textWriter.WriteStartElement("GridLinesColor");
         textWriter.WriteString(chartData.GridLinesColor.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t\t");
         // Open IsXLogarithmic
	      textWriter.WriteStartElement("IsXLogarithmic");
         textWriter.WriteString(chartData.IsXLogarithmic.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t");
         // Close Color
         textWriter.WriteEndElement();

         textWriter.WriteWhitespace("\r\n\t\t\t");
         // Open GridLines
	      textWriter.WriteStartElement("GridLines");
         textWriter.WriteWhitespace("\r\n\t\t\t\t");
         // Open GridLinesNumOfHorizontalLines
	      textWriter.WriteStartElement("GridLines_NumOfHorizontalLines");
         textWriter.WriteString(chartData.GridLines_NumOfHorizontalLines.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t\t");
         // Open GridLinesNumOfVerticalLines
	      textWriter.WriteStartElement("GridLines_NumOfVerticalLines");
         textWriter.WriteString(chartData.GridLines_NumOfVerticalLines.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t\t");
         // Open GridLinesIsVisible
	      textWriter.WriteStartElement("GridLines_IsVisible");
         textWriter.WriteString(chartData.GridLines_IsVisible.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t");
         // Close GridLines
         textWriter.WriteEndElement();

         textWriter.WriteWhitespace("\r\n\t\t\t");
         // Open GraphMode
	      textWriter.WriteStartElement("ChartMode");
         textWriter.WriteString(chartData.ChartVisualMode.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t");
         // Open GraphZoom
	      textWriter.WriteStartElement("ZoomMode");
         // The zoom type is stored as its integer value, unlike the marker and rider types, which
         // are stored by name.
         textWriter.WriteString(((int)chartData.ChartZoom).ToString());
         textWriter.WriteEndElement();
         // Open ZoomRect
         if (chartData.ChartZoomRect != null)
         {
            textWriter.WriteWhitespace("\r\n\t\t\t");
            textWriter.WriteStartElement("ZoomRect");
            textWriter.WriteWhitespace("\r\n\t\t\t\t");
            // Open Left
            textWriter.WriteStartElement("Left");
            textWriter.WriteString(chartData.ChartZoomRect.Left.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t\t\t");
            // Open Top
            textWriter.WriteStartElement("Top");
            textWriter.WriteString(chartData.ChartZoomRect.Top.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t\t\t");
            // Open Right
            textWriter.WriteStartElement("Right");
            textWriter.WriteString(chartData.ChartZoomRect.Right.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t\t\t");
            // Open Bottom
            textWriter.WriteStartElement("Bottom");
            textWriter.WriteString(chartData.ChartZoomRect.Bottom.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t\t");
            // Close ZoomRect
            textWriter.WriteEndElement();
         }

         textWriter.WriteWhitespace("\r\n\t\t");
         // Close General props
		   textWriter.WriteEndElement();
      }

      /// <summary>
      /// write chart data (chartLines refer to the DataSources under "Graph" element)
      /// </summary>
      /// <param name="textWriter"></param>
      /// <param name="chartDataList"></param>
      public void WriteChartData(ref XmlTextWriter textWriter, List<ChartData> chartDataList)
      {
         if (chartDataList.Count == 0)
         {
            return;
         }
         
         foreach (ChartData chartData in chartDataList)
         {
            // Open Chart
            textWriter.WriteWhitespace("\t");
            textWriter.WriteStartElement("Chart");
            textWriter.WriteWhitespace("\r\n\t\t");
				
            // Open Name
		      textWriter.WriteStartElement("Name");
            textWriter.WriteString(chartData.ChartTitle);
            textWriter.WriteEndElement();
	         textWriter.WriteWhitespace("\r\n\t\t");

            // Open X Axis
		      textWriter.WriteStartElement("XAxis");
            // ChartXAxis must be non-null for every chart, since its title is read without a
            // check.
            textWriter.WriteString(chartData.ChartXAxis.Title);
            textWriter.WriteEndElement();
	         textWriter.WriteWhitespace("\r\n\t\t");

            // Open IsConnectedX
		      textWriter.WriteStartElement("IsConnectedX");
            textWriter.WriteString(chartData.IsConnectedX.ToString());
            textWriter.WriteEndElement();
				
            WriteChartLines(chartData, ref textWriter);
				
            this.WriteChartGeneralData(ref textWriter, chartData);

            WriteMarkerData(chartData.GraphMarkerData, ref textWriter);

            WriteRidersData(chartData.GraphRidersData, ref textWriter);

            textWriter.WriteWhitespace("\r\n\t");
            // Close chart
		      textWriter.WriteEndElement();
			   textWriter.WriteWhitespace("\r\n");
         } 
      }

      public void WriteUploadedDataHeader(FenreRelUploadedDataHeader uploadedDataHeader
         , ref XmlTextWriter textWriter)
      {
         // A null header writes no Header element, and ReadUploadedDataHeader then returns a
         // default header.
         if (uploadedDataHeader == null)
         {
            return;
         }

         // Open Header
         textWriter.WriteWhitespace("\t");
         textWriter.WriteStartElement("Header");
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open ActualLengthOfRecordedData
         textWriter.WriteStartElement("ActualLengthOfRecordedData");
         // Each field is written as a decimal integer, which ReadUploadedDataHeader parses back
         // with int.TryParse.
         textWriter.WriteString(uploadedDataHeader.ActualLengthOfRecordedData.ToString());
         // Close ActualLengthOfRecordedData
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open RecordedParameters1
         textWriter.WriteStartElement("RecordedParameters1");
         textWriter.WriteString(uploadedDataHeader.RecordedParameters1.ToString());
         // Close RecordedParameters1
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open RecordedParameters2
         textWriter.WriteStartElement("RecordedParameters2");
         textWriter.WriteString(uploadedDataHeader.RecordedParameters2.ToString());
         // Close RecordedParameters2
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open RecordedParameters3
         textWriter.WriteStartElement("RecordedParameters3");
         textWriter.WriteString(uploadedDataHeader.RecordedParameters3.ToString());
         // Close RecordedParameters3
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open RecordedParameters4
         textWriter.WriteStartElement("RecordedParameters4");
         textWriter.WriteString(uploadedDataHeader.RecordedParameters4.ToString());
         // Close RecordedParameters4
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open RequestedLengthOfRecordedData
         textWriter.WriteStartElement("RequestedLengthOfRecordedData");
         textWriter.WriteString(uploadedDataHeader.RequestedLengthOfRecordedData.ToString());
         // Close RequestedLengthOfRecordedData
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open RecordingGep
         textWriter.WriteStartElement("RecordingGep");
         textWriter.WriteString(uploadedDataHeader.RecordingGep.ToString());
         // Close RecordingGep
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open TriggerSource
         textWriter.WriteStartElement("TriggerSource");
         textWriter.WriteString(uploadedDataHeader.TriggerSource.ToString());
         // Close TriggerSource
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open TriggerMask
         textWriter.WriteStartElement("TriggerMask");
         textWriter.WriteString(uploadedDataHeader.TriggerMask.ToString());
         // Close TriggerMask
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open TriggerType
         textWriter.WriteStartElement("TriggerType");
         textWriter.WriteString(uploadedDataHeader.TriggerType.ToString());
         // Close TriggerType
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open TriggerValue
         textWriter.WriteStartElement("TriggerValue");
         textWriter.WriteString(uploadedDataHeader.TriggerValue.ToString());
         // Close TriggerValue
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open TriggerPosition
         textWriter.WriteStartElement("TriggerPosition");
         textWriter.WriteString(uploadedDataHeader.TriggerPosition.ToString());
         // Close TriggerPosition
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open ControllerSamplePerSeconde
         textWriter.WriteStartElement("ControllerSamplePerSeconde");
         textWriter.WriteString(uploadedDataHeader.ControllerSamplePerSeconde.ToString());
         // Close ControllerSamplePerSeconde
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open IndexOfFirstElement
         textWriter.WriteStartElement("IndexOfFirstElement");
         textWriter.WriteString(uploadedDataHeader.IndexOfFirstElement.ToString());
         // Close IndexOfFirstElement
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open IndexOfTriggerLocation
         textWriter.WriteStartElement("IndexOfTriggerLocation");
         textWriter.WriteString(uploadedDataHeader.IndexOfTriggerLocation.ToString());
         // Close IndexOfTriggerLocation
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open IndexOfLastElement
         textWriter.WriteStartElement("IndexOfLastElement");
         textWriter.WriteString(uploadedDataHeader.IndexOfLastElement.ToString());
         // Close IndexOfLastElement
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open UserUnitsForPara1
         textWriter.WriteStartElement("UserUnitsForPara1");
         textWriter.WriteString(uploadedDataHeader.UserUnitsForPara1.ToString());
         // Close UserUnitsForPara1
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open UserUnitsForPara2
         textWriter.WriteStartElement("UserUnitsForPara2");
         textWriter.WriteString(uploadedDataHeader.UserUnitsForPara2.ToString());
         // Close UserUnitsForPara2
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open UserUnitsForPara3
         textWriter.WriteStartElement("UserUnitsForPara3");
         textWriter.WriteString(uploadedDataHeader.UserUnitsForPara3.ToString());
         // Close UserUnitsForPara3
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Open UserUnitsForPara4
         textWriter.WriteStartElement("UserUnitsForPara4");
         textWriter.WriteString(uploadedDataHeader.UserUnitsForPara4.ToString());
         // Close UserUnitsForPara4
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t");
         // Close Header
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");
      }

      private void WriteMarkerData(MarkerData markerData, ref XmlTextWriter textWriter)
      {
         // A null MarkerData writes nothing, and the reader then leaves the chart's
         // GraphMarkerData unchanged.
         if (markerData == null)
         {
            return;
         }
         textWriter.WriteWhitespace("\r\n\t\t");
         // Open MarkerData
         textWriter.WriteStartElement("MarkerData");
         textWriter.WriteWhitespace("\r\n\t\t\t");

         // Open MarkerType
         textWriter.WriteStartElement("MarkerType");
         textWriter.WriteString(markerData.MarkersType.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t");
			
         // Open MajorX
         textWriter.WriteStartElement("MajorX");
         textWriter.WriteString(markerData.MajorX.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t");
			
         // Open MajorY
         textWriter.WriteStartElement("MajorY");
         textWriter.WriteString(markerData.MajorY.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t");
			
         // Open MinorX
         textWriter.WriteStartElement("MinorX");
         textWriter.WriteString(markerData.MinorX.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t\t");
			
         // Open MinorY
         textWriter.WriteStartElement("MinorY");
         textWriter.WriteString(markerData.MinorY.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n\t\t");

         // Close MarkerData
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");
      }

      private void WriteRidersData(RidersData ridersData, ref XmlTextWriter textWriter)
      {
         if (ridersData == null)
         {
            return;
         }
         // The rider type is written by enum name. Positions are written only when the list is
         // non-null.
         textWriter.WriteWhitespace("\r\n\t\t");
         // Open RidersData
         textWriter.WriteStartElement("RidersData");
         textWriter.WriteWhitespace("\r\n\t\t\t");
         // Open RidersType
         textWriter.WriteStartElement("RidersType");
         textWriter.WriteString(ridersData.RiderType.ToString());
         textWriter.WriteEndElement();
         if (ridersData.RidersXPosition != null)
         {
            textWriter.WriteWhitespace("\r\n\t\t\t");
            textWriter.WriteStartElement("RidersPosition");
            foreach (var riderPosition in ridersData.RidersXPosition)
            {
               double singleRidersPosition = riderPosition;
               textWriter.WriteWhitespace("\r\n\t\t\t\t");
               // Open Position
               textWriter.WriteStartElement("Position");
               textWriter.WriteString(singleRidersPosition.ToString());
               textWriter.WriteEndElement();
            }
            textWriter.WriteWhitespace("\r\n\t\t\t");
            // Close RidersPosition
            textWriter.WriteEndElement();
         }
         textWriter.WriteWhitespace("\r\n\t\t");
         // Close RidersData
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");
      }

      /// <summary>
      /// Writes each about field as a direct child of Graph, where GetGraphAboutData looks them up
      /// by path. A null object writes none of them.
      /// </summary>
      public void WriteGraphAboutData(XmlTextWriter textWriter, GraphAboutData graphAboutData)
      {
         if (graphAboutData == null)
         {
            return;
         }

         textWriter.WriteWhitespace("\t");
         // Write Graph Comment
         textWriter.WriteStartElement("GraphComment");
         textWriter.WriteString(graphAboutData.GraphComment);
         // Close GraphComment
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");

         ////////////////////////////////////////////////////////////////////////////////////////////////

			textWriter.WriteWhitespace("\t");
			textWriter.WriteStartElement("RecordingTime");
			textWriter.WriteString(graphAboutData.RecordingTime);
			// Close RecordingTime
			textWriter.WriteEndElement();
			textWriter.WriteWhitespace("\r\n");

         ////////////////////////////////////////////////////////////////////////////////////////////////
         textWriter.WriteWhitespace("\t");
         // Write Controller Type
         textWriter.WriteStartElement("ControllerType");
         textWriter.WriteString(graphAboutData.ControllerType);
         // Close ControllerType
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");

         ////////////////////////////////////////////////////////////////////////////////////////////////
         textWriter.WriteWhitespace("\t");
         // Write Controller Fw Version
         textWriter.WriteStartElement("ControllerFwVersion");
         textWriter.WriteString(graphAboutData.ControllerFwVersion);
         // Close ControllerFwVersion
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");

         // Write User Name
         textWriter.WriteWhitespace("\t");
         textWriter.WriteStartElement("UserName");
         textWriter.WriteString(graphAboutData.UserName);
         // Close UserName
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");

         // Write Client Name
         textWriter.WriteWhitespace("\t");
         textWriter.WriteStartElement("ClientName");
         textWriter.WriteString(graphAboutData.ClientName);
         // Close ClientName
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");

         // Write Project Name
         textWriter.WriteWhitespace("\t");
         textWriter.WriteStartElement("ProjectName");
         textWriter.WriteString(graphAboutData.ProjectName);
         // Close ProjectName
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");
      }

      /// <summary>
      /// Writes the data to the File.
      /// </summary>
		/// <param name="filePath">The file's path</param>
		/// <param name="uploadedDataHeader"></param>
		/// <param name="chartDataList"></param>
		/// <param name="chartDataSourceList"></param>
		/// <param name="chartsOrder"></param>
		/// <param name="graphAboutData"></param>
		/// <param name="doRetryToOpenFile"></param>
		public void WriteFile(string filePath
         , FenreRelUploadedDataHeader uploadedDataHeader
         , List<ChartData> chartDataList
         , List<ChartDataSource> chartDataSourceList
         , ChartListPropertiesHandler.ChartsOrder chartsOrder
         , GraphAboutData graphAboutData
         , bool doRetryToOpenFile = false)
      {
         // Opening the file is tried once. When that throws IOException and doRetryToOpenFile is
         // true, up to 10 more attempts follow with a 200 ms pause after each failure, about 2
         // seconds of waiting at most. Other exception types are not caught.
         XmlTextWriter textWriter = null;
         bool isExSomething = false;
         int exCount = 0;
         string ExMessage = "";
         try
         {
            textWriter = new XmlTextWriter(filePath, null);
         }
         catch (System.IO.IOException ex)
         {
            isExSomething = true;
            ExMessage = ex.Message;
         }

         // Each failed retry sets isExSomething again. The loop ends on the first successful open
         // or after 10 retries.
         while ((isExSomething && exCount < 10) && doRetryToOpenFile)
         {
            exCount++;
            isExSomething = false;
            try
            {
               textWriter = new XmlTextWriter(filePath, null);
            }
            catch (System.IO.IOException ex)
            {
               isExSomething = true;
               ExMessage = ex.Message;
               Thread.Sleep(200);
            }
         }

         // After all 10 retries fail, the last IOException message is rethrown in a new
         // IOException.
         if ((isExSomething && exCount >= 10) && doRetryToOpenFile)
         {
            throw new System.IO.IOException(ExMessage);
         }

         // Opens the document
         textWriter.WriteStartDocument();
         // The root Graph element wraps everything written below. It is closed by the
         // WriteEndElement after the about data.
         textWriter.WriteWhitespace("\r\n");
         textWriter.WriteStartElement("Graph");
         textWriter.WriteWhitespace("\r\n");

         this.WriteUploadedDataHeader(uploadedDataHeader, ref textWriter);

         // Data sources precede the charts in the file, but the reader does not depend on that
         // order.
         this.WriteDataSource(ref textWriter, chartDataSourceList);

         this.WriteChartData(ref textWriter, chartDataList);

         textWriter.WriteWhitespace("\t");
         textWriter.WriteStartElement("ChartOrder");
         textWriter.WriteString(chartsOrder.ToString());
         textWriter.WriteEndElement();
         textWriter.WriteWhitespace("\r\n");

         // Write The GraphAboutData
         this.WriteGraphAboutData(textWriter, graphAboutData);

         // Ends the document.
         textWriter.WriteEndElement();
         textWriter.WriteEndDocument();

         // close writer
         textWriter.Close();
      }

		/// <summary>
		/// Appends a single ready-made data source and a Line referring to it in the first chart
		/// only. It still creates ChartLines for the first two charts when none exist, so the file
		/// needs at least two Chart elements.
		/// </summary>
		public void AddLine(string filePath, ChartDataSource dataSource)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			StreamReader reader = new StreamReader(filePath);
			string text = reader.ReadToEnd();
			reader.Close();
			xmlDocument.LoadXml(text);

			XmlNodeList xmlNodeList = xmlDocument.SelectNodes("Graph/Chart");
			XmlNode xmlNodeHeader = null;

			XmlNodeList gaolXmlNodeList = xmlDocument.SelectNodes("Graph/Chart/ChartLines");
			if (gaolXmlNodeList.Count == 0)
			{
				xmlNodeHeader = xmlDocument.CreateElement("ChartLines");
				xmlNodeList[0].AppendChild(xmlNodeHeader);

				xmlNodeHeader = xmlDocument.CreateElement("ChartLines");
				xmlNodeList[1].AppendChild(xmlNodeHeader);
			}

			XmlNode chartNode = xmlNodeList[0];
			// The line's name and color come straight from the data source's Title and Color.
			AddLineToChartLines(xmlDocument, chartNode, dataSource);

			AddDataSource(xmlDocument, dataSource);

			xmlDocument.Save(filePath);
		}

		/// <summary>
		/// Unlike the name-and-counter overload, this one takes its color from the source.
		/// XAxisDataSource and Data must both be non-null.
		/// </summary>
		private void AddDataSource(XmlDocument xmlDocument, ChartDataSource dataSource)
		{
			XmlNodeList graph = xmlDocument.SelectNodes("Graph");

			// Datasource
			XmlNode xmlNode = xmlDocument.CreateElement("DataSource");

			// Add Name
			XmlNode xmlNodeName = xmlDocument.CreateElement("Name");
			xmlNodeName.InnerText = dataSource.Title;
			xmlNode.AppendChild(xmlNodeName);

			// Add Color
			XmlNode xmlNodeColor = xmlDocument.CreateElement("Color");
			xmlNodeColor.InnerText = dataSource.Color.ToString();
			xmlNode.AppendChild(xmlNodeColor);

			// Add XAxisDataSource
			XmlNode xmlNodeXAxisDataSource = xmlDocument.CreateElement("XAxisDataSource");
			// Only the X axis title is stored, and ReadFile relinks it by title when loading.
			xmlNodeXAxisDataSource.InnerText = dataSource.XAxisDataSource.Title;
			xmlNode.AppendChild(xmlNodeXAxisDataSource);

			// Add DataList
			XmlNode xmlNodeDataList = xmlDocument.CreateElement("DataList"); // DataList \ Data_
			for (int j = 0; j < dataSource.Data.Count; j++)
			{
				double data = dataSource.Data[j];
				XmlNode xmlNodeData = xmlDocument.CreateElement("Data" + (j + 1).ToString());
				xmlNodeData.InnerText = data.ToString();
				xmlNodeDataList.AppendChild(xmlNodeData);
			}

			xmlNode.AppendChild(xmlNodeDataList);

			graph[0].AppendChild(xmlNode); 
		}

		/// <summary>
		/// Appends a Line with the source's title and color to the first ChartLines element under
		/// chartNode.
		/// </summary>
		private void AddLineToChartLines(XmlDocument xmlDocument, XmlNode chartNode, ChartDataSource dataSource)
		{
			XmlNodeList chartLines = chartNode.SelectNodes("ChartLines");//ChartLines

			//Line
			XmlNode xmlNode = xmlDocument.CreateElement("Line");

			// Add LineName
			XmlNode xmlNodeName = xmlDocument.CreateElement("LineName");
			xmlNodeName.InnerText = dataSource.Title;
			xmlNode.AppendChild(xmlNodeName);

			// Add LineColor
			XmlNode xmlNodeColor = xmlDocument.CreateElement("LineColor");
			xmlNodeColor.InnerText = dataSource.Color.ToString();
			xmlNode.AppendChild(xmlNodeColor);

			chartLines[0].AppendChild(xmlNode);     
		}

      /// <summary>
      /// Cuts the path at the last dot, so run1.csv gives run1. A path with no dot gives index -1,
      /// and Substring throws ArgumentOutOfRangeException.
      /// </summary>
      private static string GetFilePathWithoutExtention(string filePath)
      {
         int index = filePath.LastIndexOf(".");
         return filePath.Substring(0, index);
      }

      /// <summary>
      /// Writes the sources as CSV columns next to filePath, converts that CSV with
      /// FenreRelExcelHandler, and then deletes the CSV. The list must be non-empty, and every
      /// source needs at least as many values as the first.
      /// </summary>
      public static void WriteDataSourcesToExcelFile(string filePath, List<ChartDataSource> dataSourceList)
      {
         string retFile = GetFilePathWithoutExtention(filePath);
         
         // Any earlier .xls with the same base name is deleted before the new CSV is produced.
         if (File.Exists(retFile + ".xls"))
         {
            File.Delete(retFile + ".xls");
         }

         StreamWriter writer = new StreamWriter(retFile + ".csv");

         // write titles
         string titles = "";

         foreach (ChartDataSource ds in dataSourceList)
         {
            // Every title is followed by a comma and space, so the header row ends with a trailing
            // separator. For example, Gain_1 and Frequency_1 give Gain_1, Frequency_1, followed by
            // a space.
            titles += ds.Title + ", ";
         }
         writer.WriteLine(titles);

         // write datasource
         for (int i = 0; i < dataSourceList[0].Data.Count; i++)
         {
            // Each row holds value i of every source in list order, each followed by a comma. For
            // Gain_1 [1.5, 2] and Frequency_1 [10, 20] the rows are 1.5,10, and 2,20,.
            string dataStr = "";
            foreach (ChartDataSource ds in dataSourceList)
            {
               dataStr += ds.Data[i].ToString() + ",";
            }
            writer.WriteLine(dataStr);
         }

         // The writer is closed before conversion so the CSV is complete on disk when the
         // converter reads it.
         writer.Close();

         FenreRelExcelHandler excelEditor = new FenreRelExcelHandler();
         excelEditor.ConvertCsvToXls(retFile + ".csv");
         // The intermediate CSV is removed once conversion returns.
         File.Delete(retFile + ".csv");
      }
	}
}
