using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BelviVo;
using Xunit;

namespace CyleZo.Tests
{
    // The BelviVo screens (ParametersUpload/Download, ParametersHandlingServices, the controls) name WPF types and
    // can't run under Mono; these tests run the plain classes those screens join: file writer/reader, the .dlg
    // scrambling, the non-client capture/restore and the summary.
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

        // Upload scrambles the finished file in place; download unscrambles it, reads it and scrambles it again.
        [Fact]
        public void DlgScramblingRoundTrip()
        {
            string path = TempFile();
            var writer = new ParametersFileWriter(path, "", "");
            writer.AddParameter("AMotorType", 4);
            writer.AddParameter("APolePrs", 5);
            writer.Close();
            string plain = File.ReadAllText(path, Encoding.Default);
            File.WriteAllText(path, DlgTextCipher.Transform(plain));
            string scrambled = File.ReadAllText(path, Encoding.Default);
            Assert.NotEqual(plain, scrambled);
            Assert.True(DlgTextCipher.LooksEncrypted(scrambled));
            Assert.False(DlgTextCipher.LooksEncrypted(plain));

            File.WriteAllText(path, DlgTextCipher.Transform(File.ReadAllText(path, Encoding.Default)));
            List<string> read;
            try { read = new ParametersFileReader().ReadAllParameters(path); }
            finally { File.WriteAllText(path, DlgTextCipher.Transform(File.ReadAllText(path, Encoding.Default))); }
            Assert.Equal(new List<string> { "AMotorType=4", "APolePrs=5" }, read);
            Assert.Equal(scrambled, File.ReadAllText(path, Encoding.Default));
        }

        private const string ProfileXml =
            "<ParameterProfile Id=\"NonClient_Parameters\" SchemaVersion=\"1\">" +
            "<ReadWrite><Parameter Name=\"Kp\"/><ParameterRange Name=\"VelGain\" FromIndex=\"1\" ToIndex=\"2\"/><Parameter Name=\"EncType\"/></ReadWrite>" +
            "<ObserveOnly><Parameter Name=\"Pos\"/></ObserveOnly></ParameterProfile>";

        private static NonClientUploadSession Capture(NonClientParameterProfile profile, params string[] replies)
        {
            var session = new NonClientUploadSession(profile, 'A');
            foreach (string reply in replies) session.OnResponse(reply);
            return session;
        }

        // Profile chosen, captured command by command, scrambled to a .dlg and back, parsed and turned into set commands.
        [Fact]
        public void NonClientProfileCaptureAndRestore()
        {
            Assert.Equal(ParameterProfileKind.NonClient, ParameterProfileSelector.Resolve(1, true));
            NonClientParameterProfile profile = NonClientParameterProfile.Load(TempFile(ProfileXml));
            var session = new NonClientUploadSession(profile, 'A');
            var sent = new List<string>();
            foreach (string reply in new[] { "0", "454", "+012", "7", "3", "1000", "0" })
            {
                sent.Add(session.CurrentCommand);
                session.OnResponse(reply);
            }
            Assert.True(session.IsFinished);
            Assert.Equal(new[] { "AMotorOn", "AKp", "AVelGain[1]", "AVelGain[2]", "AEncType", "APos", "AMotorOn" }, sent);
            Assert.Equal("COMPLETE", session.CaptureStatus);

            string dlg = DlgTextCipher.Transform(session.BuildFileText("2024-01-01T00:00:00"));
            List<string> lines = NonClientDlgSchema.SplitLines(DlgTextCipher.Transform(dlg));
            Assert.True(NonClientDlgSchema.IsNonClientHeader(lines));
            NonClientDlgSchema.ParsedFile file = NonClientDlgSchema.Parse(lines);
            Assert.Equal(1, file.ObsEntryCount);
            Assert.Equal(new List<string> { "AKp=454", "AVelGain[1]=12", "AVelGain[2]=7", "AEncType=03" },
                NonClientDlgSchema.BuildDownloadCommands(file, profile));
        }

        // A capture with an RW error, a cancel before all RW reads, or a drive whose motor is on can't be restored.
        [Fact]
        public void NonClientIncompleteCaptureIsNotRestorable()
        {
            NonClientParameterProfile profile = NonClientParameterProfile.Load(TempFile(ProfileXml));
            NonClientUploadSession withError = Capture(profile, "0", "454", "ERR 12", "7", "3", "1000", "0");
            Assert.Equal("PARTIAL", withError.CaptureStatus);
            NonClientUploadSession canceled = Capture(profile, "0", "454");
            canceled.OnCancel();
            Assert.Equal("CANCELED", canceled.CaptureStatus);
            foreach (NonClientUploadSession session in new[] { withError, canceled })
            {
                var file = NonClientDlgSchema.Parse(NonClientDlgSchema.SplitLines(session.BuildFileText("t")));
                Assert.Throws<NonClientDlgSchema.NonClientDlg_Rejected_Exception>(() => NonClientDlgSchema.BuildDownloadCommands(file, profile));
            }
            NonClientUploadSession motorOn = Capture(profile, "1");
            Assert.True(motorOn.IsFinished && motorOn.IsAbortedBeforeCapture);
            Assert.Null(motorOn.CurrentCommand);
        }

        // Restore accepts only the local ReadWrite set: an entry the profile holds as observe-only is refused.
        [Fact]
        public void NonClientRestoreRefusesParameterOutsideReadWrite()
        {
            NonClientParameterProfile profile = NonClientParameterProfile.Load(TempFile(ProfileXml));
            string text = Capture(profile, "0", "454", "12", "7", "3", "1000", "0").BuildFileText("t").Replace("// RW AKp=454", "// RW APos=454");
            var file = NonClientDlgSchema.Parse(NonClientDlgSchema.SplitLines(text));
            Assert.Throws<NonClientDlgSchema.NonClientDlg_Rejected_Exception>(() => NonClientDlgSchema.BuildDownloadCommands(file, profile));
        }

        // A profile listing one name twice (here through a range) is refused.
        [Fact]
        public void NonClientProfileRejectsDuplicateName()
        {
            string xml = ProfileXml.Replace("<Parameter Name=\"Kp\"/>", "<Parameter Name=\"VelGain[2]\"/>");
            Assert.Throws<NonClientParameterProfile.NonClientProfile_Invalid_Exception>(() => NonClientParameterProfile.Load(TempFile(xml)));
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
