using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PriveVel;
using Xunit;

namespace CyleZo.Tests
{
    /// <summary>The data files shipped in 004_CyleZo/CyleZoDriver, found from the test's folder upward.</summary>
    internal static class Shipped
    {
        public static string File(string relative)
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "004_CyleZo", "CyleZoDriver", relative);
                if (System.IO.File.Exists(path))
                    return path;
            }
            throw new FileNotFoundException(relative);
        }
    }

    public class XmlReaderWriterTests : IDisposable
    {
        private readonly TempDir m_Dir = new TempDir();
        public void Dispose() => m_Dir.Dispose();

        private string Settings() => m_Dir.File("settings.xml",
            "<Config><主界面><语言>1</语言></主界面><初测界面><双读头步骤>7</双读头步骤><步骤>3</步骤></初测界面></Config>");

        [Fact]
        public void NodeIsReadByItsSectionAndKeyAndNotByANameThatOnlyEndsTheSame()
        {
            string path = Settings();
            Assert.Equal("1", XmlReader.readNodeValue(path, "主界面//语言", ""));
            Assert.Equal("3", XmlReader.readNodeValue(path, "初测界面//步骤", ""));
        }

        [Fact]
        public void MissingNodeGivesTheDefaultButAMissingFileThrows()
        {
            Assert.Equal("9", XmlReader.readNodeValue(Settings(), "主界面//固件", "9"));
            Assert.ThrowsAny<IOException>(() => XmlReader.readNodeValue(m_Dir.File("none.xml"), "主界面//语言", "0"));
        }

        [Fact]
        public void WrittenValueIsReadBackAndTheRestOfTheFileIsKept()
        {
            string path = Settings();
            XmlWriter.writeNodeValue(path, "初测界面//步骤", "12");
            Assert.Equal("12", XmlReader.readNodeValue(path, "初测界面//步骤", ""));
            Assert.Equal("7", XmlReader.readNodeValue(path, "初测界面//双读头步骤", ""));
            Assert.Equal("1", XmlReader.readNodeValue(path, "主界面//语言", ""));
        }

        [Fact]
        public void WritingANodeTheFileLacksAddsItUnderTheRoot()
        {
            string path = Settings();
            XmlWriter.writeNodeValue(path, "主界面//模式", "1");
            XmlWriter.writeNodeValue(path, "PCBA//步骤", "4");
            Assert.Equal("1", XmlReader.readNodeValue(path, "主界面//模式", ""));
            Assert.Equal("4", XmlReader.readNodeValue(path, "PCBA//步骤", ""));
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            Assert.Equal(1, doc.SelectNodes("/Config/主界面").Count);
            Assert.NotNull(doc.SelectSingleNode("/Config/PCBA/步骤"));
        }

        [Fact]
        public void SectionFillsTheDictionaryInFileOrderAfterEmptyingIt()
        {
            string path = m_Dir.File("params.xml",
                "<Root><写入初始化参数><!-- note --><BreakVoltL>32768</BreakVoltL><MaxVel>100</MaxVel></写入初始化参数></Root>");
            var dic = new Dictionary<string, string> { { "Old", "1" } };
            XmlReader.ReadSection(path, "写入初始化参数", dic);
            Assert.Equal(new[] { "BreakVoltL", "MaxVel" }, new List<string>(dic.Keys));
            Assert.Equal("32768", dic["BreakVoltL"]);

            Assert.Equal("", XmlReader.ReadSection(path, "恢复保持电压", dic));
            Assert.Empty(dic);
        }

        [Fact]
        public void TypeIsTheLastEntryMatchingAllThreeValuesWithoutItsFirstCharacter()
        {
            string path = m_Dir.File("EstimateType.xml",
                "<Root><Parameter6><T70>1,2,3</T70><T80>1,2,4</T80><T142>1,2,4</T142></Parameter6></Root>");
            string type;
            XmlReader.EstimateType(path, "Parameter6", "1", "2", "4", out type);
            Assert.Equal("142", type);
            XmlReader.EstimateType(path, "Parameter6", "1", "2", "5", out type);
            Assert.Equal("", type);
        }

        [Fact]
        public void TestItemsAreTheRootsChildElementsOnly()
        {
            string path = m_Dir.File("items.xml", "<Items><!-- steps --><初测/><负载测试/></Items>");
            XmlNodeList nodes;
            XmlReader.AddTestitem(path, out nodes);
            Assert.Equal(2, nodes.Count);
            Assert.Equal("负载测试", nodes[1].Name);
        }
    }

    public class StartDataTests
    {
        [Fact]
        public void ShippedCommandTableLoadsAndKnowsWhatTheProgramSends()
        {
            var container = FenreRelControllerDataContainer.Instance;
            new FenreRelControllerDataHandler().InitCommandsList(Shipped.File("CyleZoDriverCommande.xml"), container);

            foreach (string mnemonic in new[] { "MOTORON", "SAVE", "BEGIN", "STATREG", "VER", "RECPARAM", "ERRLOG", "AINPUTMODE", "SAFEPARAMEDGE" })
                Assert.Contains(mnemonic, container.AllMessagesMnemonic);
            Assert.Equal(FenreRelControllerData.BoolData.True, container.MnemonicToData["COMTMODE"].IsArray);
            Assert.True(container.MnemonicToData["COMTMODE"].MaxArrayIndex >= 4);
            Assert.Equal(FenreRelControllerData.BoolData.True, container.MnemonicToData["SAVE"].IsCommand);

            // Codes are unique and fit the 10 bits a CAN frame keeps for them; mnemonics fit the
            // 13 letters a command leaves after the axis letter.
            var codes = new HashSet<int>();
            foreach (FenreRelControllerData data in container.ControllerMessagesList)
            {
                Assert.True(codes.Add(data.CANCode), data.Mnemonic);
                Assert.InRange(data.CANCode, 1, 1023);
                Assert.Matches("^[A-Za-z]{1,13}$", data.Mnemonic);
            }
            Assert.Single(container.CategoriesList);
            Assert.Equal(new[] { "All" }, container.CategoriesList[0].MessagesList);
        }
    }
}
