using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LanleRia;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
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

    public class ReplyDecodingTests
    {
        private static string Decode(string frame) => new FenreRelBytesToString().ConvertString(frame);

        [Theory]
        [InlineData("62,1", "OK>\r")]                         // lone '>'
        [InlineData("63,1", "PASSWORD:>\r")]                  // '?'
        [InlineData("33-62,2", "BOOT OK>\r")]                 // "!>"
        [InlineData("1-2-99,3", "ERR 258>\r")]                // big-endian code, byte 2 ignored
        [InlineData("255-255-0,3", "ERR -1>\r")]              // signed 16-bit code
        [InlineData("33-0-7-0,4", "BOOT ERR 7>\r")]           // '!' + code
        [InlineData("0-0-1-0-62,5", "256>\r")]                // big-endian Int32 closed by '>'
        [InlineData("255-255-255-254-62,5", "-2>\r")]         // signed Int32
        [InlineData("33-0-0-0-5-0,6", "5>\r")]                // '!' + value
        [InlineData("0-0-0-7-33-62,6", "7BOOT>\r")]           // value + "!>"
        [InlineData("79-75-62-88-88-88-88-88,8", "OK>\r")]    // text frame: text after '>' dropped
        public void SingleFrameRepliesDecodeByLengthAndPattern(string frame, string expected)
        {
            Assert.Equal(expected, Decode(frame));
        }

        [Theory]
        [InlineData("0-0-0-10-44,5")]             // value followed by ',': more frames to come
        [InlineData("79-75-79-75-79-75-79-75,8")] // 8 text chars without '>'
        public void FramesThatOnlyOpenAMultiFrameReplyReturnNothingAndAreNotCarriedOver(string partial)
        {
            var decoder = new FenreRelBytesToString();
            Assert.Equal("", decoder.ConvertString(partial));
            // Each call starts with no pending text, so the closing '>' reads as a plain OK.
            Assert.Equal("OK>\r", decoder.ConvertString("62,1"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("62")]                          // no length field
        [InlineData("62,abc")]                      // unparsable length
        [InlineData("3E,1")]                        // hex byte text is not read
        [InlineData("300,1")]                       // byte out of range
        [InlineData("0-0-0-0-0-0-0,7")]             // length 7 has no meaning
        [InlineData("0-0-0-0-0-0-0-0-62,9")]        // longer than a CAN frame
        [InlineData("64,1")]                        // one byte that is neither '>' nor '?'
        [InlineData("0-0-0-10-59,5")]               // value with an unknown trailer
        [InlineData("0-0-0-0-0-0,6")]               // 6 bytes with neither '!' pattern
        public void MalformedOrUnknownFramesDecodeToEmptyText(string frame)
        {
            Assert.Equal("", Decode(frame));
        }

        [Theory]
        [InlineData(",62,1")]    // one leading comma
        [InlineData("-62,1")]    // one leading dash
        [InlineData("62-,1,,")]  // trailing dash and empty fields after the length
        [InlineData("62,1,xyz")] // fields after the length are ignored
        public void SingleStrayDelimitersAreTolerated(string frame)
        {
            Assert.Equal("OK>\r", Decode(frame));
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
        public void InitListFromFileReservesTheNoConnectionSlotAheadOfSavedEntries()
        {
            string file = m_Dir.File("ConnectionsList.xml");
            FenreRelConnHandlerList.WriteList(new List<FenreRelCommHandler> { new FenreRelCommHandler_RS_232(Rs232()) }, file);
            FenreRelConnHandlerList handlers = FenreRelConnHandlerList.Instance;

            handlers.InitList(file);

            Assert.Equal(2, handlers.NumOfConnections);
            Assert.Null(handlers.GetConnection(0));
            Assert.Same(handlers.GetConnection(1), handlers.FindConnectionInList(Rs232().ToString()));
            Assert.True(handlers.IsNameExistInList("Bench RS"));
            Assert.False(handlers.IsNameExistInList("bench rs"));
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
        [InlineData("<ConnectionsList><Connection><CommType>can</CommType></Connection></ConnectionsList>", typeof(ArgumentException))]
        [InlineData("<ConnectionsList><Connection>", typeof(XmlException))]
        public void InvalidListFilesAbortTheRead(string content, Type expected)
        {
            string file = m_Dir.File("bad.xml", content);
            Assert.Throws(expected, () => FenreRelConnHandlerList.ReadListFromFile(file));
        }
    }

    [Collection("cwd")]
    public class SettingsTests
    {
        private const string Name = "CyleZoTests_Setting";

        private static string SettingsFile =>
            Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\CyleZoDriver\\ApplicationData\\Settings.xml";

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
            SettingsHandler.Instance.SetSettingsData(Name + "_Unsaved", "1");
            Assert.Throws<CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception>(
                () => Restart().GetSettingsData(Name + "_Unsaved"));
        }

        [Fact]
        public void NumericGettersTurnEmptyOrBadTextIntoZeroButOverflowThrows()
        {
            SettingsHandler s = SettingsHandler.Instance;
            s.SetSettingsData(Name + "_Num", "42");
            Assert.Equal(42, s.GetInt32SettingsData(Name + "_Num"));
            Assert.Equal(42L, s.GetInt64SettingsData(Name + "_Num"));
            Assert.Equal(42.0, s.GetDoubleSettingsData(Name + "_Num"));
            s.SetSettingsData(Name + "_Num", "abc");
            Assert.Equal(0, s.GetInt32SettingsData(Name + "_Num"));
            Assert.Equal(0L, s.GetInt64SettingsData(Name + "_Num"));
            Assert.Equal(0.0, s.GetDoubleSettingsData(Name + "_Num"));
            s.SetSettingsData(Name + "_Num", "99999999999");
            Assert.Throws<OverflowException>(() => s.GetInt32SettingsData(Name + "_Num"));
            Restart(); // drop the unsaved values
        }

        [Fact]
        public void CorruptSettingsFileIsRecreatedWithTheApplicationDataPath()
        {
            SettingsHandler.Instance.Save(); // make sure the file exists
            string backup = File.ReadAllText(SettingsFile);
            try
            {
                File.WriteAllText(SettingsFile, "<Settings><broken>");
                string path = Restart().GetSettingsData("ApplicationData_Path");
                Assert.EndsWith("ApplicationData", path);
                Assert.Throws<CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception>(() => SettingsHandler.Instance.GetSettingsData(Name));
            }
            finally
            {
                File.WriteAllText(SettingsFile, backup);
                Restart();
            }
        }
    }

    [Collection("cwd")]
    public class ProductsTests
    {
        private const string File = "CyleZoDriver\\CyleZoDriverProduct.xml";

        [Fact]
        public void ProductsLoadFromTheDataFileBesideTheCurrentDirectory()
        {
            using (var dir = new TempDir(makeCurrent: true))
            {
                dir.PlaceRelative(File, "<CyleZoDriver><ProductsList>" +
                    "<Product><Id>3</Id><Name>CZ-100</Name></Product>" +
                    "<Product></Product>" +
                    "<Product><Id>x</Id><Name>NoId</Name></Product>" +
                    "<Product><Name>ignored group</Name><Id>12</Id><Group><Id>99</Id></Group></Product>" +
                    "</ProductsList></CyleZoDriver>");
                FenreRelProductsContainer.Instance.GetProductsFromFile();
            }
            var p = FenreRelProductsContainer.Instance;
            Assert.Equal(3, p.ProductIdToName.Count); // the empty Product is skipped
            Assert.Equal("CZ-100", p.ProductIdToName[3]);
            Assert.Equal(0, p.ProductNameToId["NoId"]); // unparsable Id becomes 0
            Assert.Equal(12, p.ProductNameToId["ignored group"]); // nested elements are not read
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

    public class XmlHandlerTests : IDisposable
    {
        private readonly TempDir m_Dir = new TempDir();
        public void Dispose() => m_Dir.Dispose();

        [Fact]
        public void WrittenNodesAreSavedAndReadBack()
        {
            string file = m_Dir.File("doc.xml", "<?xml version=\"1.0\"?><Root><A>1</A><A>2</A></Root>");
            var xml = new CyleZoXmlHandler(file);
            xml.WriteNodeText("Root/A", "first", false); // only the first match changes
            xml.WriteNodeText("Root/B", "new", true);    // created under the root element
            xml.SaveXml();

            var reread = new CyleZoXmlHandler(file);
            Assert.Equal("first", reread.ReadTextNode("Root/A"));
            Assert.Equal("2", reread.ReadTextNode("Root/A[2]"));
            Assert.Equal("new", reread.ReadTextNode("/Root/B"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void MissingOrEmptyFileStartsEmptyAndTheFirstNodeBecomesTheRoot(string content)
        {
            string file = m_Dir.File("empty.xml", content);
            var xml = new CyleZoXmlHandler(file);
            Assert.Null(xml.GetFileXmlData());
            Assert.Empty(xml.ReadSubNodesTextNodes("/Root/Item"));

            xml.WriteNodeText("Top/Root", "x", true);
            xml.SaveXml();
            Assert.Equal("x", new CyleZoXmlHandler(file).ReadTextNode("/Root"));
        }

        [Fact]
        public void SubNodeReadKeepsOnlyLeafTextChildrenAndReturnsNullForBadQuery()
        {
            string file = m_Dir.File("sub.xml",
                "<L><E><Id>3</Id><Empty/><G><Id>4</Id></G><N>n</N></E><E/></L>");
            var xml = new CyleZoXmlHandler(file);

            List<List<CyleZoXmlHandler.TextNodeData>> items = xml.ReadSubNodesTextNodes("/L/E");

            Assert.Equal(2, items.Count); // one entry per matched node, even an empty one
            Assert.Equal(new[] { "Id=3", "N=n" }, items[0].ConvertAll(t => t.m_NodeName + "=" + t.m_NodeText));
            Assert.Empty(items[1]);
            Assert.Null(xml.ReadSubNodesTextNodes("/L/[")); // invalid XPath
        }

        [Fact]
        public void BadNamesTextsAndMissingTagsAreRejected()
        {
            var xml = new CyleZoXmlHandler(m_Dir.File("r.xml", "<Root><A>1</A></Root>"));
            Assert.Throws<CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception>(() => xml.ReadTextNode("Root/Z"));
            Assert.Throws<CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception>(() => xml.WriteNodeText("Root/Z", "v", false));
            Assert.Throws<ArgumentException>(() => xml.WriteNodeText("Root/A", "", true)); // cannot clear a node
            Assert.Throws<ArgumentNullException>(() => xml.WriteNodeText(null, "v", true));
            Assert.Throws<ArgumentException>(() => xml.CreateNewNode("", "v"));
            Assert.Throws<XmlException>(() => xml.CreateNewNode("A/B/C", "v")); // only one path level is dropped
            Assert.Equal("1", xml.ReadTextNode("Root/A"));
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

        [Fact]
        public void FileInAMissingFolderCannotBeOpened()
        {
            Assert.Throws<DirectoryNotFoundException>(
                () => new ParametersFileWriter(Path.Combine(m_Dir.Path, "no", "params.txt"), "CZ", "1"));
        }
    }

    public class ExcelTests : IDisposable
    {
        private readonly TempDir m_Dir = new TempDir();
        public void Dispose() => m_Dir.Dispose();

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void CellValuesWrittenThroughNpoiReadBackWithTheirType(string extension)
        {
            string file = m_Dir.File("rec" + extension);
            var when = new DateTime(2024, 5, 6, 7, 8, 0);
            IWorkbook wb = extension == ".xls" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            IRow row = wb.CreateSheet("S").CreateRow(0);
            object[] values = { 5, 2.5, "#", true, when, 1.5f, 7L };
            for (int i = 0; i < values.Length; i++)
                FenreRelExcelHandler.SetCellValue(row.CreateCell(i), values[i]);
            using (var fs = File.Create(file)) wb.Write(fs);

            IRow back;
            using (var fs = File.OpenRead(file)) back = WorkbookFactory.Create(fs).GetSheetAt(0).GetRow(0);

            Assert.Equal(5.0, back.GetCell(0).NumericCellValue);
            Assert.Equal(2.5, back.GetCell(1).NumericCellValue);
            Assert.Equal("#", back.GetCell(2).StringCellValue);
            Assert.True(back.GetCell(3).BooleanCellValue);
            Assert.Equal(DateUtil.GetExcelDate(when), back.GetCell(4).NumericCellValue, 6);
            // Types without an NPOI overload are stored as text.
            Assert.Equal(CellType.String, back.GetCell(5).CellType);
            Assert.Equal(1.5f.ToString(), back.GetCell(5).StringCellValue);
            Assert.Equal("7", back.GetCell(6).StringCellValue);
        }

        [Fact]
        public void NullCellValueIsRejected()
        {
            ICell cell = new HSSFWorkbook().CreateSheet().CreateRow(0).CreateCell(0);
            Assert.Throws<NullReferenceException>(() => FenreRelExcelHandler.SetCellValue(cell, null));
        }
    }
}
