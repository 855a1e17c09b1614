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
    // The test-station screens (initial test, final QC, load test, position test, service, assist pages) are WPF
    // windows and cannot load under Mono. What runs here is the data they read at load and in their steps, checked
    // with the same readers and the same rules the screens apply to it.
    public class ScreensC2Tests
    {
        private const string Quality = @"configFile\eRobs\QualityConfigFile\";
        private const string History = Quality + @"history\ConfigFile.xml";
        private const string ActionLog = @"configFile\eRobs\Historical_Memory_Profile\Action_log_configuration_file.xml";

        private static string Driver(string relative)
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "004_CyleZo", "CyleZoDriver")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "004_CyleZo", "CyleZoDriver", relative.Replace('\\', Path.DirectorySeparatorChar));
        }

        private static List<string> List(XDocument doc, string name)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(doc.Root.Elements(name), dic, "Left");
            return dic.Values.ToList();
        }

        private static List<string> Names(string relative)
        {
            XmlNodeList nodes;
            XmlReader.AddTestitem(Driver(relative), out nodes);
            return nodes.Cast<XmlNode>().Select(n => n.Name).ToList();
        }

        // Each screen restores its saved choices with Convert.ToInt32 as it loads; a missing node reads "" and throws.
        [Fact]
        public void SettingsTheScreensLoadAsNumbersAreNumbers()
        {
            string[] history = { "初测界面//GEARDEFORM标准", "初测界面//步骤", "初测界面//刹车测试延时", "初测界面//截图延时",
                "PCBA//温度上限", "PCBA//温度下限", "PCBA//步骤", "PCBA//步骤数", "PCBA//最大值", "PCBA//最小值", "PCBA//试运行速度",
                "PCBA//误差范围", "PCBA//编码器类型", "PCBA//硬件配置", "PCBA//单多圈", "质检界面//操作员", "质检界面//步骤",
                "质检界面//编码器测试步骤", "负载界面//扭矩", "维修//客户类型", "维修//电机类型", "维修//关节型号", "维修//减速比" };
            string[] actionLog = { "初测界面//驱动器", "初测界面//用户类别", "初测界面//轴号", "初测界面//电机类型", "初测界面//关节型号",
                "初测界面//减速比", "初测界面//正反装", "初测界面//单多圈", "初测界面//允许电机电流误差", "初测界面//允许弹性形变量误差",
                "初测界面//刹车测试保持电压降低步长", "编码器校准与测量界面//步骤" };
            foreach (string node in history)
                Convert.ToInt32(XmlReader.readNodeValue(Driver(History), node, ""));
            foreach (string node in actionLog)
                Convert.ToInt32(XmlReader.readNodeValue(Driver(ActionLog), node, ""));
            foreach (string node in new[] { "关节类型", "减速比", "电机类型", "安装类型", "安装方式", "单多圈", "客户类型" })
                Convert.ToInt32(XmlReader.readNodeValue(Driver(Quality + @"质检界面管理\选项记录配置文件.xml"), "修改序列号界面//" + node, ""));
        }

        // The initial test and the final QC build user\motor\model\ratio\mount\turns\ConfigFile.xml from the list texts,
        // the load test 0\motor\model\ratio (its user part is the list index; mount and turns stay empty).
        [Fact]
        public void DefaultListChoicesLeadToAShippedJointConfigFile()
        {
            XDocument lists = XDocument.Load(Driver(Quality + @"初测界面管理\下拉框配置文件.xml"));
            string[] parts = new[] { "Client", "Motor", "Model", "Ratio", "Mount", "Multi" }.Select(n => List(lists, n)[0]).ToArray();
            Assert.True(File.Exists(Driver(Quality + string.Join(@"\", parts) + @"\ConfigFile.xml")));
            Assert.True(File.Exists(Driver(Quality + @"0\" + parts[1] + @"\" + parts[2] + @"\" + parts[3] + @"\ConfigFile.xml")));
            foreach (string list in new[] { "Axis", "Name" })
                Assert.NotEmpty(List(lists, list));
        }

        // LoadTest adds LdEncOffset to the 写入初始化参数 section after reading it, so the section must not list it; the brake
        // steps turn BreakVoltL into a percent of 65535.
        [Fact]
        public void InitParameterSectionTakesLoadTestsOffsetAndGivesABrakePercent()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            XmlReader.ReadSection(Driver(Quality + @"galderia\2ndMotor\70\50\正装\单圈\ConfigFile.xml"), "写入初始化参数", dic);
            dic.Add("LdEncOffset", "0");
            int percent = Convert.ToInt32(dic["BreakVoltL"]) * 100 / 65535;
            Assert.InRange(percent, 0, 100);
        }

        // QualityTesting runs the first test whose keyword a step name holds (names it has no test for do nothing there and
        // serve the load-test screens), so no two of its buttons may run the same test; the layouts have 23 (one read
        // head) and 22 (two read heads) buttons.
        [Fact]
        public void InitialTestStepsFitTheButtonsAndRunEachTestOnce()
        {
            string[] keywords = { "mosFet", "固件", "母线", "初始化参数", "外编码器", "内编码器", "跳零波形", "电角度", "600RPM", "额定转速",
                "60RPM", "300RPM", "零点标定", "关节校准", "齿隙", "全闭环", "正转", "多圈功能测试", "设置出厂参数", "备份出厂参数",
                "恢复出厂参数", "运动测试", "保存" };
            List<string> single = Names(Quality + @"初测界面管理\初测测试项_单读头.xml");
            List<string> two = Names(Quality + @"初测界面管理\初测测试项_双读头.xml");
            Assert.InRange(single.Count, 1, 23);
            Assert.InRange(two.Count, 1, 22);
            foreach (List<string> steps in new[] { single, two })
            {
                List<string> tests = steps.Select(s => keywords.FirstOrDefault(s.Contains)).Where(t => t != null).ToList();
                Assert.Contains("关节校准", tests);
                Assert.Equal(tests.Count, tests.Distinct().Count());
            }
        }

        // AssistPage4 shows 步骤1..步骤N (N = PCBA//步骤数), each with its own step number, a picture under Images\PCBA烧录 and
        // a caption holding one of its test keywords.
        [Fact]
        public void PcbaStepsMatchTheStepCountAndTheirPictures()
        {
            string file = Driver(Quality + @"PCBA界面管理\PCBA测试项.xml");
            int count = Convert.ToInt32(XmlReader.readNodeValue(Driver(History), "PCBA//步骤数", ""));
            string[] keywords = { "外观", "电源", "电池接口", "恢复参数", "程序", "静态", "通讯", "识别变更", "写入参数", "掉电", "刹车", "跳零" };
            Assert.InRange(count, 1, 18);
            for (int i = 1; i <= count; i++)
            {
                Assert.Equal(i.ToString(), XmlReader.readNodeValue(file, "步骤" + i + "//Step", ""));
                Assert.True(File.Exists(Driver(@"Images\PCBA烧录\" + XmlReader.readNodeValue(file, "步骤" + i + "//显示图片", ""))));
                Assert.Contains(keywords, k => XmlReader.readNodeValue(file, "步骤" + i + "//测试内容", "").Contains(k));
            }
            Assert.Equal("", XmlReader.readNodeValue(file, "步骤" + (count + 1) + "//测试内容", ""));
        }

        // AssistPage6 labels at most seven buttons from the torque-calibration steps and needs seven speeds per model and
        // ratio; AssistPage3 looks the same speeds up under 模式<model><ratio>, AssistPage6 under 模式<model>型号<ratio>.
        [Fact]
        public void TorqueCalibrationStepsAndSpeedsFitTheirScreens()
        {
            string[] keywords = { "空载采集DoformMotor", "空载标定", "负载采集DoformMotor", "负载标定", "开启功能", "水平检查", "恢复出厂默认运动参数" };
            List<string> steps = Names(Quality + @"负载界面管理\扭矩标定测试.xml");
            Assert.InRange(steps.Count, 1, 7);
            Assert.All(steps, s => Assert.Contains(keywords, s.Contains));

            XDocument speeds = XDocument.Load(Driver(@"configFile\eRobs\扭矩标定配置文件\速度模式.xml"));
            XDocument load = XDocument.Load(Driver(@"configFile\eRobs\扭矩标定配置文件\负载测试速度模式.xml"));
            foreach (string key in new[] { "模式7050", "模式70型号50" })
            {
                Assert.Equal(7, List(speeds, key).Select(v => Convert.ToInt32(v)).Count(v => v > 0));
                Assert.NotEmpty(List(load, key));
            }
        }

        // Final QC's motion test reads acceleration, deceleration and speed from 模式<model>型号<GearRatio - 1>减速比.
        [Fact]
        public void QcMotionSetHoldsAccelerationDecelerationAndSpeed()
        {
            XDocument doc = XDocument.Load(Driver(Quality + @"质检界面管理\质检测试.xml"));
            List<string> set = List(doc, "模式70型号" + (51 - 1) + "减速比");
            Assert.Equal(3, set.Count);
            Assert.All(set, v => Assert.True(Convert.ToInt32(v) > 0));
        }

        // The service window finds TestFile_Semi\<client index>\<motor>\<model>\<ratio>\TestFile.xml from its saved choices.
        [Fact]
        public void ServiceTestFileSitsAtTheSavedChoices()
        {
            XDocument lists = XDocument.Load(Driver(Quality + @"初测界面管理\下拉框配置文件.xml"));
            Func<string, int> saved = n => Convert.ToInt32(XmlReader.readNodeValue(Driver(History), "维修//" + n, ""));
            string path = Driver(@"configFile\eRobs\TestFile_Semi\" + saved("客户类型") + @"\" + List(lists, "Motor")[saved("电机类型")] + @"\"
                + List(lists, "Model")[saved("关节型号")] + @"\" + List(lists, "Ratio")[saved("减速比")] + @"\TestFile.xml");
            XDocument test = XDocument.Load(path);
            foreach (string section in new[] { "电流功耗额定转速测试", "电流功耗额定转速测试结束", "内编码器测试", "内编码器测试结束" })
                Assert.Single(test.Root.Elements(section));
        }
    }
}
