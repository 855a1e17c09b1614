using System;
using System.Collections.Generic;
using System.IO;
using PriveVel;
using Xunit;

namespace CyleZo.Tests
{
    /// <summary>The data files shipped in CyleZo/CyleZoDriver, found from the test's folder upward.</summary>
    internal static class Shipped
    {
        public static string File(string relative)
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "CyleZo", "CyleZoDriver", relative);
                if (System.IO.File.Exists(path))
                    return path;
            }
            throw new FileNotFoundException(relative);
        }
    }

    // The test stations' settings (history\ConfigFile.xml) as XmlReader/XmlWriter read and write them: a copy of
    // the shipped file, since writing changes it.
    public class XmlReaderWriterTests : IDisposable
    {
        private readonly TempDir m_Dir = new TempDir();
        public void Dispose() => m_Dir.Dispose();

        private string Config()
        {
            string path = m_Dir.File("ConfigFile.xml");
            File.Copy(Shipped.File(Path.Combine("configFile", "eRobs", "QualityConfigFile", "history", "ConfigFile.xml")), path);
            return path;
        }

        [Fact]
        public void MissingNodeGivesTheDefault()
        {
            Assert.Equal("9", XmlReader.readNodeValue(Config(), "初测界面//CyleZoTests", "9"));
        }

        // A node the file has is changed in place, one it lacks is added under the root; the rest stays.
        [Fact]
        public void WrittenValueIsReadBackAndTheRestOfTheFileIsKept()
        {
            string path = Config();
            string other = XmlReader.readNodeValue(path, "初测界面//双读头步骤", "");
            XmlWriter.writeNodeValue(path, "初测界面//步骤", "12");
            XmlWriter.writeNodeValue(path, "CyleZoTests//步骤", "4");
            Assert.Equal("12", XmlReader.readNodeValue(path, "初测界面//步骤", ""));
            Assert.Equal("4", XmlReader.readNodeValue(path, "CyleZoTests//步骤", ""));
            Assert.Equal(other, XmlReader.readNodeValue(path, "初测界面//双读头步骤", ""));
        }

        // The parameters view's reference file, whose 参数核对 section GetXMLKV reads: names in file order, a name
        // attribute for a name an element cannot hold.
        [Fact]
        public void SectionFillsTheDictionaryInFileOrderAfterEmptyingIt()
        {
            string path = Shipped.File(Path.Combine("configFile", "eRobs", "QualityConfigFile", "0", "MCXX.XX.X[A-E]",
                "2ndMotor", "70", "100reducer", "Curr1", "0", "ConfigFile.xml"));
            var dic = new Dictionary<string, string> { { "Old", "1" } };
            XmlReader.ReadSection(path, "参数核对", dic);
            var keys = new List<string>(dic.Keys);
            Assert.Equal("PoductType", keys[0]);
            Assert.Equal("ErrFunOn[20]", keys[keys.Count - 1]);
            Assert.Equal("0", dic["ErrFunOn[20]"]);
            Assert.False(dic.ContainsKey("Old"));

            Assert.Equal("", XmlReader.ReadSection(path, "恢复保持电压", dic));
            Assert.Empty(dic);
        }
    }

    public class StartDataTests
    {
        // Loaded as MainWindow loads it at the start; senders look commands up by the upper-cased mnemonic,
        // recordings by CAN code.
        [Fact]
        public void ShippedCommandTableLoads()
        {
            var container = FenreRelControllerDataContainer.Instance;
            new FenreRelControllerDataHandler().InitCommandsList(Shipped.File("CyleZoDriverCommande.xml"), container);

            FenreRelControllerData save = container.MnemonicToData["SAVE"];
            Assert.Equal(FenreRelControllerData.BoolData.True, save.IsCommand);
            Assert.Same(save, container.CanCodeToData[save.CANCode]);
            Assert.Equal(FenreRelControllerData.BoolData.True, container.MnemonicToData["COMTMODE"].IsArray);
            Assert.Equal(new[] { "All" }, container.CategoriesList[0].MessagesList);
        }

        // OKMotorOn reads 1 as allowed with the motor on, as the other flags read 1.
        [Fact]
        public void MotorOnFlagReadsLikeTheOtherFlags()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("Commands.xml", "<ControllerCommand><MessagesList>"
                    + "<Message><CANCode>1</CANCode><Mnemonic>On</Mnemonic><OKMotorOn>1</OKMotorOn></Message>"
                    + "<Message><CANCode>2</CANCode><Mnemonic>Off</Mnemonic><OKMotorOn>0</OKMotorOn></Message>"
                    + "</MessagesList></ControllerCommand>");
                var container = new FenreRelControllerDataContainer();
                new FenreRelControllerDataHandler().InitCommandsList(path, container);

                Assert.Equal(FenreRelControllerData.BoolData.True, container.MnemonicToData["ON"].OKMotorOn);
                Assert.Equal(FenreRelControllerData.BoolData.False, container.MnemonicToData["OFF"].OKMotorOn);
            }
        }
    }
}
