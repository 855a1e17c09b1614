/*
 * Each test resets the shared TerminalDataHandler, fills its output store or history through the
 * Add methods, then checks the stored lists or what the arrow-key steps return. Arrow passes those
 * steps the text now in the box and the typed prefix. History stores commands with a trailing
 * carriage return, which the arrow steps return without.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace CyleZo.Tests
{
    /// <summary>
    /// The terminal's output store and command history (TerminalDataHandler) and the history walk
    /// behind the arrow keys (TerminalArrowUpDownHandler, whose key entry point names WPF types, so
    /// its string-only steps are called directly). TerminalDataHandler is a singleton: each test
    /// starts from empty lists.
    /// </summary>
    public class ScreensATests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so this reset runs before every test and no test
        /// sees another's entries, index or flags.
        /// </summary>
        public ScreensATests()
        {
            TerminalDataHandler data = TerminalDataHandler.Instance;
            data.TerminalTextList = new List<string>();
            data.Last100Commands = new List<string>();
            data.Last100CommandsCurrentIndex = 0;
            data.IsArrowSearchPartialText = false;
            data.IsArrowUp = false;
            data.IsArrowDown = false;
        }

        private static string Arrow(string method, string currentText, string enteredText)
        {
            // The steps are private instance methods found by name, so a misspelt name gives null
            // here.
            MethodInfo m = typeof(TerminalArrowUpDownHandler).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                return (string)m.Invoke(new TerminalArrowUpDownHandler(), new object[] { currentText, enteredText });
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception lets a failing assertion show the handler's own
                // exception instead of the reflection wrapper.
                throw e.InnerException;
            }
        }

        private static void History(params string[] commands)
        {
            foreach (string c in commands)
                TerminalDataHandler.Instance.AddLast100Commands(c);
        }

        [Fact]
        public void TerminalText_EndsLinesWithCrLfAndDrawsSeparators()
        {
            TerminalDataHandler data = TerminalDataHandler.Instance;
            data.AddTerminalTextList("AMotorOn\r");
            data.AddTerminalTextList("@#SeperateLine");
            data.AddTerminalTextList("\n\r");
            data.AddTerminalTextList("1");

            // Each entry is traced: "AMotorOn\r" gains "\n", the separator marker becomes five
            // dashes (matching the argument 5) plus CrLf, "\n\r" comes out as "\r\n", and "1" is
            // left as is.
            Assert.Equal("AMotorOn\r\n-----\r\n\r\n1", data.GetTerminalText(5));
        }

        [Fact]
        public void TerminalText_KeepsThe6000NewestEntries()
        {
            TerminalDataHandler data = TerminalDataHandler.Instance;
            // After 6001 adds, the oldest entry "0" has been dropped, so index 0 holds "1".
            for (int i = 0; i < 6001; i++)
                data.AddTerminalTextList(i.ToString());

            Assert.Equal(6000, data.TerminalTextList.Count);
            Assert.Equal("1", data.TerminalTextList[0]);
        }

        [Fact]
        public void History_KeepsThe100NewestAndBrowsingRestartsAtTheNewest()
        {
            TerminalDataHandler data = TerminalDataHandler.Instance;
            // After 101 adds, "APos=0" is dropped and the index sits on the last slot, 99, so the
            // next up-key starts from the newest command.
            for (int i = 0; i < 101; i++)
                data.AddLast100Commands("APos=" + i + "\r");

            Assert.Equal(100, data.Last100Commands.Count);
            Assert.Equal("APos=1\r", data.Last100Commands[0]);
            Assert.Equal(99, data.Last100CommandsCurrentIndex);
        }

        [Fact]
        public void ArrowKeys_WalkTheHistoryBackAndForth()
        {
            History("AMotorOn\r", "APos\r", "ABegin\r");

            Assert.Equal("ABegin", Arrow("HandleUpKey", "", ""));
            Assert.Equal("APos", Arrow("HandleUpKey", "ABegin", ""));
            Assert.Equal("AMotorOn", Arrow("HandleUpKey", "APos", ""));
            // Up at the oldest command repeats it; down at the newest, below, does the same.
            Assert.Equal("AMotorOn", Arrow("HandleUpKey", "AMotorOn", ""));
            Assert.Equal("APos", Arrow("HandleDownKey", "AMotorOn", ""));
            Assert.Equal("ABegin", Arrow("HandleDownKey", "APos", ""));
            Assert.Equal("ABegin", Arrow("HandleDownKey", "ABegin", ""));
        }

        [Fact]
        public void ArrowKeys_PartialSearchSkipsCommandsWithoutThePrefix()
        {
            History("AMotorOn=1\r", "APos\r", "AMotorOn=0\r");
            TerminalDataHandler.Instance.IsArrowSearchPartialText = true;

            // The prefix matches case-insensitively, and "APos" is skipped on the way back.
            Assert.Equal("AMotorOn=0", Arrow("HandleUpKey", "", "amotor"));
            Assert.Equal("AMotorOn=1", Arrow("HandleUpKey", "AMotorOn=0", "amotor"));
        }

        [Fact]
        public void ArrowKeys_PartialSearchDownAtTheNewestCommandStaysInRange()
        {
            History("AMotorOn\r", "APos\r");
            TerminalDataHandler.Instance.IsArrowSearchPartialText = true;

            // When no command matches the prefix, the index stays on the last slot, 1, rather than
            // moving past the end.
            Assert.Equal("APos", Arrow("HandleDownKey", "APos", "@#"));
            Assert.Equal(1, TerminalDataHandler.Instance.Last100CommandsCurrentIndex);
        }
    }
}
