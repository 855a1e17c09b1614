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
    // builders (Zero_Communications, BayonetTest4, CreateReport) and the data the two screens read, checked with the
    // rules the screens apply to it.
    public class ScreensC1Tests
    {
        private const string Quality = @"configFile\eRobs\QualityConfigFile\";

        private static string Driver(string relative)
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "004_CyleZo", "CyleZoDriver")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "004_CyleZo", "CyleZoDriver", relative.Replace('\\', Path.DirectorySeparatorChar));
        }

        private static Dictionary<string, string> Section(string relative, string section)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            XmlReader.ReadSection(Driver(relative), section, dic);
            return dic;
        }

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

        // A channel whose maximum and minimum are both 0 recorded nothing and gets no line; the average is rounded.
        [Fact]
        public void RecordingStatisticsLeaveOutEmptyChannels()
        {
            string text = CreateReport.Statistics(new List<string> { "DeformMotor", "Speed" }, new[] { 0, 9, 0, 0 }, new[] { 0, -3, 0, 0 },
                new[] { 0, 12, 0, 0 }, new[] { 0, 2.6, 0, 0 }, new[] { 0, 4, 0, 0 });
            Assert.Equal("Speed    最大值:9   最小值:-3   峰峰值:12   平均值:3   波动值:4\r\n", text);
        }

        // PlanA's load-test layout has six step buttons, and each step must reach one of its tests; only the torque list
        // calibrates torque.
        [Fact]
        public void LoadTestStepsReachAPlanATestAndFitTheLayout()
        {
            string[] keywords = { "参数核对", "扭矩标定测试", "空载DeformMotor", "传动精度测试", "抖动测试", "负载测试" };
            foreach (string list in new[] { "负载测试_带扭矩", "负载测试_不带扭矩" })
            {
                XmlNodeList nodes;
                XmlReader.AddTestitem(Driver(Quality + @"负载界面管理\" + list + ".xml"), out nodes);
                List<string> steps = nodes.Cast<XmlNode>().Select(n => n.Name).ToList();
                Assert.InRange(steps.Count, 1, 6);
                Assert.All(steps, s => Assert.Contains(keywords, s.Contains));
                Assert.Equal(list == "负载测试_带扭矩", steps.Any(s => s.Contains("扭矩标定测试")));
            }
        }

        // PlanA builds user index\MC version\motor\model (70 as 70S)\ratio\mount (正装 as Curr0)\turns (单圈 as 0); its
        // 写入初始化参数 step adds VelffwFilt itself and takes the brake voltage from BreakVoltL.
        [Fact]
        public void PlanADefaultChoicesLeadToAShippedJointConfigFile()
        {
            XDocument lists = XDocument.Load(Driver(Quality + @"初测界面管理\下拉框配置文件.xml"));
            Func<string, string> first = n => lists.Root.Element(n).Elements().First().Value;
            Assert.Equal(new[] { "70", "正装", "单圈" }, new[] { first("Model"), first("Mount"), first("Multi") });
            string path = Quality + @"0\MCXX.XX.X[A-E]\" + first("Motor") + @"\70S\" + first("Ratio") + @"\Curr0\0\ConfigFile.xml";
            Dictionary<string, string> init = Section(path, "写入初始化参数");
            Assert.DoesNotContain("VelffwFilt", init.Keys);
            Assert.InRange(Convert.ToInt32(init["BreakVoltL"]) * 100 / 65535, 1, 100);
        }

        // FixPage's brake test steps the holding voltage down from BreakVoltL by the saved step; a step of 0 never ends.
        [Fact]
        public void FixPageBrakeSweepEnds()
        {
            int step = Convert.ToInt32(XmlReader.readNodeValue(Driver(@"configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml"),
                "初测界面//刹车测试保持电压降低步长", ""));
            Assert.True(step > 0);
            foreach (string kind in new[] { "TestFile_Full", "TestFile_Semi" })
            {
                string file = @"configFile\eRobs\" + kind + @"\0\2ndMotor\70\50reducer\TestFile.xml";
                Assert.InRange(Convert.ToInt32(Section(file, "刹车临界值测试恢复参数")["BreakVoltL"]) * 100 / 65535, 1, 100);
                Assert.NotNull(XDocument.Load(Driver(file)).Root.Element("关节校准参数恢复"));
            }
        }

        // PlanA packs the eRobInfo codes as one hex digit each, and FixPage reads up to eight module values into its boxes.
        [Fact]
        public void TypeCodesAreSingleDigitsAndModuleValuesFitTheBoxes()
        {
            foreach (string section in new[] { "Parameter1", "Parameter2", "Parameter3", "Parameter4", "Parameter5" })
                Assert.All(Section("eRobInfo.xml", section).Keys, k => Assert.Equal(2, k.Length));
            Assert.InRange(Section("EstimateType.xml", "Parameter").Count, 1, 8);
            Assert.All(Section("EstimateType.xml", "Parameter3").Keys, k => Assert.EndsWith("reducer", k.Substring(1)));
        }
    }
}
