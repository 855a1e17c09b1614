/*
 * Completes the word typed in the terminal against the mnemonic list of
 * FenreRelControllerDataContainer and reports each candidate through InsertNewTextToRowEvent. The
 * caller passes the axis letter, the typed text and the last found mnemonic by reference, so they
 * persist between calls. TabHandle resumes its search just after that last mnemonic.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using PriveVel;

namespace CyleZo
{
    public class TerminalTabHandler
    {
        public event SimpleEvent InsertNewTextToRowEvent = null;

        public void TabHandle(ref char rightArrow_AxisLetter, ref string rightArrow_EnteredText ,ref string rightArrow_LastFoundMnemonic, ref TextBox terminal)
        {
            // With no saved text, the last line is read only when the caret is at the end. Its
            // first letter, upper-cased, becomes the axis letter and the rest becomes the text to
            // complete. A line of a single letter sets the axis letter and stops.
            if (rightArrow_EnteredText == "")
            {
                if (terminal.CaretIndex < terminal.Text.Length)
                {
                    return;
                }

                string[] parts = terminal.Text.Split(new char[] { '\r' });
                string result = parts[parts.Length - 1].Trim(new char[] { '\n' });
                if (result == "")
                {
                    return;
                }
                char firstChar = result[0];
                string strFirstChar = firstChar.ToString();
                strFirstChar = strFirstChar.ToUpper();
                rightArrow_AxisLetter = strFirstChar[0];

                result = result.Substring(1);
                if (result == "")
                {
                    return;
                }
                rightArrow_EnteredText = result;
            }

            int i = 0;
            // The scan starts just past the last found mnemonic. If that mnemonic is not in the
            // list, i ends at Count and only the fallback below runs.
            if (rightArrow_LastFoundMnemonic != "")
            {
                for (; i < FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Count; ++i)
                {
                    if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic[i] == rightArrow_LastFoundMnemonic)
                    {
                        ++i;
                        break;
                    }
                }
            }

            for (; i < FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Count; ++i)
            {
                string mnemonic = FenreRelControllerDataContainer.Instance.AllMessagesMnemonic[i];
                // Matches the prefix while ignoring case. With "ab" and ["ABC","XYZ","ABD"],
                // resuming after "ABC", the event receives "ABD".
                if (mnemonic.Length >= rightArrow_EnteredText.Length &&
                    mnemonic.Substring(0, rightArrow_EnteredText.Length).ToUpper() == rightArrow_EnteredText.ToUpper())
                {
                    if (InsertNewTextToRowEvent != null)
                    { InsertNewTextToRowEvent(this, new FenreRelSimpleEventArgs(mnemonic)); }
                    break;
                }
            }

            // When no match remains, the typed text itself is sent and the last found mnemonic is
            // cleared, so the next call scans from the start.
            if (i >= FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Count)
            {
                if (InsertNewTextToRowEvent != null)
                { InsertNewTextToRowEvent(this, new FenreRelSimpleEventArgs(rightArrow_EnteredText)); }
                rightArrow_LastFoundMnemonic = "";
            }
        }
    }
}
