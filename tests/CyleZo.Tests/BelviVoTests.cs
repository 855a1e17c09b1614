using System;
using System.Collections.Generic;
using System.IO;
using BelviVo;
using Xunit;

namespace CyleZo.Tests
{
    // The BelviVo screens (ParametersUpload/Download, ParametersHandlingServices, the controls) name WPF types and
    // can't run under Mono; these tests run the plain classes those screens join: the file writer and reader
    // and the summary.
    public class BelviVoTests
    {
        private static string TempFile(string content = null)
        {
            string path = Path.Combine(Path.GetTempPath(), "belvivo-" + Guid.NewGuid().ToString("N") + ".dlg");
            if (content != null) File.WriteAllText(path, content);
            return path;
        }

        // Upload writes "Name=value" with the axis letter stripped; download reads it back as "AName=value".
        [Fact]
        public void ParametersFileWrittenAndReadBack()
        {
            string path = TempFile();
            var writer = new ParametersFileWriter(path, "", "");
            writer.AddParameter("AKp", 454);
            writer.AddParameter("ADInMode[2]", -3);
            writer.AddParameter("AEncType", 3);
            writer.Close();
            Assert.Equal(new[] { "Kp=454", "DInMode[2]=-3", "EncType=3" }, File.ReadAllLines(path));
            Assert.Equal(new List<string> { "AKp=454", "ADInMode[2]=-3", "AEncType=03" }, new ParametersFileReader().ReadAllParameters(path));
        }

        // Blank lines and "//" comment lines are skipped, spaces and tabs dropped; a line without '=' rejects the file.
        [Fact]
        public void ParametersFileReaderSkipsCommentsAndRejectsInvalidLine()
        {
            Assert.Equal(new List<string> { "AVelGain[1]=12" }, new ParametersFileReader().ReadAllParameters(TempFile("// header\r\n\r\n VelGain[1] =\t12\r\n")));
            Assert.Throws<ParametersFileReader.ParametersFileReader_InvalidLine_Exception>(
                () => new ParametersFileReader().ReadAllParameters(TempFile("Kp=1\r\nKi\r\n")));
        }

        // The key turns a CR into DEL at two of every three places, so a scrambled file of upper-case names
        // (no lower-case letter to become a control character) is still told from plain text.
        [Fact]
        public void ScrambledUpperCaseRecordsLookEncrypted()
        {
            string plain = "GEARDEFORM=100\r\nDEFORMMOTOR=-20\r\n";
            Assert.True(DlgTextCipher.LooksEncrypted(DlgTextCipher.Transform(plain)));
            Assert.False(DlgTextCipher.LooksEncrypted(plain));
        }

        [Fact]
        public void ParametersHandleSummaryDescribesCountsAndCancel()
        {
            var summary = new ParametersHandleSummary { NumberOfParameters = 10, NumberOfSuccess = 8, NumberOfErrors = 2 };
            Assert.Equal("Total parameters: 10\r\nTotal parameters uploaded: 8\r\nTotal errors: 2\r\nOperation canceled",
                summary.GetSummaryDescription("uploaded", true));
        }
    }
}
