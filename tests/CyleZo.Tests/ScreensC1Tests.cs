using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CyleZo;
using Xunit;

namespace CyleZo.Tests
{
    // FixPage and PlanA are WPF windows and cannot load under Mono. What runs here is the self-test's data and report
    // builders (Zero_Communications, BayonetTest4, CreateReport).
    public class ScreensC1Tests
    {
        // BayonetTest4.Run keeps the rows autoTest fills, under their report names, from the oscilloscope table.
        [Fact]
        public void StoredTestDataNamesEachReportRow()
        {
            Zero_Communications.Inside_Oscilloscope_data[37, 0] = 12;
            Zero_Communications.Inside_Oscilloscope_data[51, 0] = -7;
            int runs = BayonetTest4.instance.runCount;
            BayonetTest4.instance.Run(new EventArgs());
            Assert.Equal(runs + 1, BayonetTest4.instance.runCount);
            Assert.Contains("输出偏差[37] = 12\r\n", BayonetTest4.instance.testData);
            Assert.Contains("DeformMotor[51] = -7\r\n", BayonetTest4.instance.testData);
            Assert.Equal(BayonetTest4.Rows.Length, BayonetTest4.instance.testData.Split('\n').Length - 1);
        }

        // Both recordings of one self-test go into its report after the stored data; the next self-test starts afresh.
        [Fact]
        public void ReportStartsOverWithEachSelfTestsStoredData()
        {
            BayonetTest4.instance.Run(new EventArgs());
            string stored = BayonetTest4.instance.testData;
            CreateReport.instance.Add("a\r\n");
            CreateReport.instance.Add("b\r\n");
            Assert.Equal(stored + "a\r\nb\r\n", CreateReport.instance.contentData);
            BayonetTest4.instance.Run(new EventArgs());
            CreateReport.instance.Add("c\r\n");
            Assert.Equal(stored + "c\r\n", CreateReport.instance.contentData);
        }

        // A channel whose maximum or minimum is 0 gets no line, as in LoadTest; the average is rounded.
        [Fact]
        public void RecordingStatisticsLeaveOutEmptyChannels()
        {
            string text = CreateReport.Statistics(new List<string> { "DeformMotor", "Speed" }, new[] { 5, 9, 0, 0 }, new[] { 0, -3, 0, 0 },
                new[] { 0, 12, 0, 0 }, new[] { 0, 2.6, 0, 0 }, new[] { 0, 4, 0, 0 });
            Assert.Equal("Speed    最大值:9   最小值:-3   峰峰值:12   平均值:3   波动值:4\r\n", text);
        }
    }
}
