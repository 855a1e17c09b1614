using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LanleRia;
using PriveVel;
using Xunit;

namespace CyleZo.Tests
{
    /// <summary>A fresh temp folder, optionally made the current directory; both undone on Dispose.</summary>
    internal sealed class TempDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cylezo-" + Guid.NewGuid().ToString("N"));
        private readonly string m_OldCwd;

        public TempDir(bool makeCurrent = false)
        {
            Directory.CreateDirectory(Path);
            if (makeCurrent)
            {
                m_OldCwd = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(Path);
            }
        }

        public string File(string name, string content = null)
        {
            string p = System.IO.Path.Combine(Path, name);
            if (content != null)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(p));
                System.IO.File.WriteAllText(p, content);
            }
            return p;
        }

        /// <summary>
        /// Places a file the program opens by a relative Windows path such as CyleZoDriver\X.xml.
        /// Under Mono 6.8 (MONO_IOMAP=all) XmlDocument.Load maps the backslashes, but File.Exists and
        /// StreamReader on a bare relative path see only a file with the literal name, so on Unix
        /// a copy under that name is added too.
        /// </summary>
        public void PlaceRelative(string windowsPath, string content)
        {
            File(windowsPath.Replace('\\', '/'), content);
            if (System.IO.Path.DirectorySeparatorChar == '/')
            {
                string marker = File("marker.tmp", content);
                Assert.Equal(0, rename(marker, System.IO.Path.Combine(Path, windowsPath)));
            }
        }

        [DllImport("libc")] private static extern int rename(string from, string to);

        public void Dispose()
        {
            if (m_OldCwd != null) Directory.SetCurrentDirectory(m_OldCwd);
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }

    public class ConnectionListTests : IDisposable
    {
        private readonly TempDir m_Dir = new TempDir();
        public void Dispose() => m_Dir.Dispose();

        private static FenreRelConnectionData Can()
        {
            return new FenreRelConnectionData(1)
            {
                m_Name = "Axis CAN", m_ControllerType = 7, m_IsConnected = FenreRelConnectionData.IsConnected.Yes,
                m_CommType = FenreRelCommHandler.CommTypes.CAN, m_CAN_CanMode = Parameter.CommunicationMode.CanOpen,
                m_CAN_BaudRate = 500000, m_CAN_Channel = 1, m_CAN_SendAddress = 80, m_CAN_ReceiveAddress = 81, m_CAN_Delay = 9,
            };
        }

        private static FenreRelConnectionData Rs232()
        {
            return new FenreRelConnectionData(2)
            {
                m_Name = "Bench RS", m_ControllerType = 3, m_Rs232_PortName = "COM9", m_Rs232_BaudRate = 38400,
            };
        }

        [Fact]
        public void SavedListReadsBackWithEveryStoredFieldIncludingControllerType()
        {
            string file = m_Dir.File("ConnectionsList.xml");
            var list = new List<FenreRelCommHandler> { null, new FenreRelCommHandler_CAN(Can()), new FenreRelCommHandler_RS_232(Rs232()) };

            FenreRelConnHandlerList.WriteList(list, file);
            List<FenreRelCommHandler> read = FenreRelConnHandlerList.ReadListFromFile(file);

            Assert.Equal(2, read.Count); // the null slot is not saved
            Assert.IsType<FenreRelCommHandler_CAN>(read[0]);
            Assert.IsType<FenreRelCommHandler_RS_232>(read[1]);
            FenreRelConnectionData can = read[0].FenreRelConnectionData, rs = read[1].FenreRelConnectionData;
            Assert.Equal(7, can.m_ControllerType);
            Assert.Equal(3, rs.m_ControllerType);
            Assert.Equal(FenreRelConnectionData.IsConnected.Yes, can.m_IsConnected);
            Assert.Equal(Can().ToString(), can.ToString()); // name, CAN mode, bauds, channel, addresses, delay
            Assert.Equal(Rs232().ToString(), rs.ToString()); // name, port, baud
        }

        [Fact]
        public void DescriptionTextParsesBackIntoTheSameLinkAndMode()
        {
            // The queue routes each command by this text: an RS-232 link must parse, and CanOpen stay CanOpen.
            foreach (FenreRelConnectionData data in new[] { Can(), Rs232() })
            {
                FenreRelConnectionData read = FenreRelConnectionData.FromDescriptionString(data.ToString());
                Assert.NotNull(read);
                Assert.Equal(data.m_CommType, read.m_CommType);
                Assert.Equal(data.m_CAN_CanMode, read.m_CAN_CanMode);
                Assert.Equal(data.ToString(), read.ToString());
            }
        }

        [Fact]
        public void ReaderSkipsEmptyEntriesKeepsDefaultsForMissingFieldsAndZeroesBadNumbers()
        {
            string file = m_Dir.File("list.xml",
                "<ConnectionsList>" +
                "<Connection></Connection>" +
                "<Connection><Name>Half</Name><Rs232_BaudRate>fast</Rs232_BaudRate><Extra>1</Extra></Connection>" +
                "<Connection><Name>Odd</Name><CommType>Unknown</CommType></Connection>" +
                "</ConnectionsList>");

            List<FenreRelCommHandler> read = FenreRelConnHandlerList.ReadListFromFile(file);

            Assert.Equal(2, read.Count);            // the childless Connection adds nothing
            FenreRelConnectionData half = read[0].FenreRelConnectionData;
            Assert.Equal("Half", half.m_Name);
            Assert.Equal(0, half.m_Rs232_BaudRate); // unparsable number becomes 0
            Assert.Equal("COM4", half.m_Rs232_PortName); // missing field keeps the default
            Assert.Equal(1, half.m_ControllerType);
            Assert.Null(read[1]);                   // a comm type with no handler gives an empty entry
            Assert.Empty(FenreRelConnHandlerList.ReadListFromFile(m_Dir.File("missing.xml")));
        }

        [Theory]
        [InlineData("<ConnectionsList><Connection><IsConnected>maybe</IsConnected></Connection></ConnectionsList>", typeof(ArgumentException))]
        [InlineData("<ConnectionsList><Connection>", typeof(XmlException))]
        public void InvalidListFilesAbortTheRead(string content, Type expected)
        {
            string file = m_Dir.File("bad.xml", content);
            Assert.Throws(expected, () => FenreRelConnHandlerList.ReadListFromFile(file));
        }
    }

    // The program's own Settings.xml in the user's Documents\CyleZoDriver\ApplicationData: each test leaves it,
    // and its folders, as it found them, and drops the singleton so the next use reads the file as found.
    [Collection("cwd")]
    public class SettingsTests : IDisposable
    {
        private const string Name = "CyleZoTests_Setting";

        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "CyleZoDriver");
        private static readonly string SettingsFile = Path.Combine(Folder, "ApplicationData", "Settings.xml");
        private readonly bool m_HadFolder = Directory.Exists(Folder);
        private readonly bool m_HadAppData = Directory.Exists(Path.GetDirectoryName(SettingsFile));
        private readonly byte[] m_Found = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;

        public void Dispose()
        {
            SettingsHandler.Instance.ZeroInstance();
            if (m_Found != null)
            {
                File.WriteAllBytes(SettingsFile, m_Found);
                return;
            }
            File.Delete(SettingsFile);
            if (!m_HadAppData) Directory.Delete(Path.GetDirectoryName(SettingsFile));
            if (!m_HadFolder) Directory.Delete(Folder);
        }

        private static SettingsHandler Restart()
        {
            SettingsHandler.Instance.ZeroInstance();
            return SettingsHandler.Instance;
        }

        [Fact]
        public void SavedSettingSurvivesARestart()
        {
            string value = Guid.NewGuid().ToString("N");
            SettingsHandler.Instance.SetSettingsData(Name, value);
            SettingsHandler.Instance.Save();

            Assert.Equal(value, Restart().GetSettingsData(Name));
        }

        [Fact]
        public void UnsavedSettingIsLostOnRestartAndMissingSettingThrows()
        {
            string name = Name + Guid.NewGuid().ToString("N");
            SettingsHandler.Instance.SetSettingsData(name, "1");
            Assert.Throws<CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception>(
                () => Restart().GetSettingsData(name));
        }

        [Fact]
        public void CorruptSettingsFileIsRecreatedWithTheApplicationDataPath()
        {
            SettingsHandler.Instance.SetSettingsData(Name, "1");
            SettingsHandler.Instance.Save(); // the file exists and holds the setting
            File.WriteAllText(SettingsFile, "<Settings><broken>");

            Assert.EndsWith("ApplicationData", Restart().GetSettingsData("ApplicationData_Path"));
            Assert.Throws<CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception>(() => SettingsHandler.Instance.GetSettingsData(Name));
        }

        // A comment before the root, as in a file edited by hand, does not stop a new setting: it goes under Settings.
        [Fact]
        public void NewSettingIsAddedUnderTheRootAfterALeadingComment()
        {
            SettingsHandler.Instance.Save(); // the file exists
            File.WriteAllText(SettingsFile, "<?xml version=\"1.0\"?>\r\n<!-- edited by hand -->\r\n<Settings><ApplicationData_Path>x</ApplicationData_Path></Settings>");

            Restart().SetSettingsData(Name, "1");
            SettingsHandler.Instance.Save();
            Assert.Equal("1", Restart().GetSettingsData(Name));
        }
    }

    // The status bar's power-stage temperature (PwrTemp, product type 1) turns the drive's raw sample into degrees;
    // PwrTemp names WPF brushes, the conversion runs here.
    public class TemperatureTests
    {
        // The sample the drive gives for a temperature reads back as that temperature.
        [Fact]
        public void SampleReadsBackAsItsTemperature()
        {
            Assert.Equal(25.0, TemperatureValuesConverter.ControllerSamplesToDegrees(TemperatureValuesConverter.DegreesToControllerSamples(25.0)), 6);
        }
    }

    [Collection("cwd")]
    public class ProductsTests
    {
        private const string File = "CyleZoDriver\\CyleZoDriverProduct.xml";

        // The shipped file, read from CyleZoDriver beside the current directory as the program reads it: the
        // recorder names its graph files by the product of the controller identity, which nothing sets.
        [Fact]
        public void ProductsLoadFromTheDataFileBesideTheCurrentDirectory()
        {
            using (var dir = new TempDir(makeCurrent: true))
            {
                dir.PlaceRelative(File, System.IO.File.ReadAllText(Shipped.File("CyleZoDriverProduct.xml")));
                FenreRelProductsContainer.Instance.GetProductsFromFile();
            }
            var p = FenreRelProductsContainer.Instance;
            string name = p.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType];
            Assert.Equal(FenreRelControllerIdentityContainer.Instance.ProductType, p.ProductNameToId[name]);
        }

        [Fact]
        public void MissingFileGivesEmptyMapsAndDuplicateIdStopsLoading()
        {
            using (var dir = new TempDir(makeCurrent: true))
            {
                FenreRelProductsContainer.Instance.GetProductsFromFile();
                Assert.Empty(FenreRelProductsContainer.Instance.ProductIdToName);
                Assert.Empty(FenreRelProductsContainer.Instance.ProductNameToId);

                dir.PlaceRelative(File, "<CyleZoDriver><ProductsList><Product><Id>1</Id><Name>A</Name></Product>" +
                    "<Product><Id>1</Id><Name>B</Name></Product></ProductsList></CyleZoDriver>");
                Assert.Throws<ArgumentException>(() => FenreRelProductsContainer.Instance.GetProductsFromFile());
                Assert.Equal("A", FenreRelProductsContainer.Instance.ProductIdToName[1]);
            }
        }
    }

    public class ParametersFileWriterTests : IDisposable
    {
        private readonly TempDir m_Dir = new TempDir();
        public void Dispose() => m_Dir.Dispose();

        private static string ReadShared(string path)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(fs))
                return r.ReadToEnd();
        }

        [Fact]
        public void EachParameterIsWrittenAsANameValueLineAndFlushedAtOnce()
        {
            string file = m_Dir.File("params.txt", "old content\n");
            var writer = new ParametersFileWriter(file, "CZ-100", "1.0");
            writer.AddParameter("AXKP", 120);
            writer.AddParameter("AXOF", -5);
            try
            {
                // Readable before Close, and the old content is overwritten; no header is written.
                Assert.Equal("AXKP=120" + Environment.NewLine + "AXOF=-5" + Environment.NewLine, ReadShared(file));
            }
            finally
            {
                writer.Close();
            }
        }
    }
    public class CommandSendReceiveTests
    {
        /// <summary>A link whose drive answers before SendString returns.</summary>
        private sealed class AnsweringHandler : FenreRelCommHandler
        {
            public AnsweringHandler() : base(new FenreRelConnectionData(1)) { }
            public override void SendString(string message) { SocketCallbackHandler(this, new FenreRelReceiveEventArgs("OK>\r", 0)); }
        }

        [Fact]
        public void ReplyDuringTheSendStopsTheWaitSoNoTimeoutFollows()
        {
            var exchange = new FenreRelControllerCommandSendReceive();
            int replies = 0, timeouts = 0;
            exchange.ReceivedMessageEvent += (s, e) => replies++;
            exchange.TimeoutOccuredEvent += (s, e) => System.Threading.Interlocked.Increment(ref timeouts);
            exchange.SendAndReceive(new AnsweringHandler(), "AMO\r", 20);
            System.Threading.Thread.Sleep(300);
            Assert.Equal(1, replies);
            Assert.Equal(0, timeouts);
        }
    }
}
