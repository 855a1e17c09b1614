/*
 * Completes a partly typed terminal command by searching the shared mnemonic list for the next
 * entry that starts with the typed text, ignoring case, and raising InsertNewTextToRowEvent with
 * it. The axis letter, the typed text and the last offered mnemonic are passed by reference, so
 * repeated Tab presses can resume the search after the previous match. Once the list is exhausted,
 * the search falls back to the typed text.
 */
namespace CyleZo
{
    using System.Windows;
    using System.Windows.Controls;

    using PriveVel;

    /// <summary>
    /// Completes command mnemonics in the terminal.
    /// </summary>
    public class TabHandler
    {
        /// <summary>
        /// Occurs when [insert new text to row event].
        /// </summary>
        public event SimpleEvent InsertNewTextToRowEvent;
        
        /// <summary>
        /// Tabs the handle.
        /// </summary>
        /// <param name="rightArrow_AxisLetter">The right arrow_ axis letter.</param>
        /// <param name="rightArrow_EnteredText">The right arrow_ entered text.</param>
        /// <param name="rightArrow_LastFoundMnemonic">The right arrow_ last found mnemonic.</param>
        /// <param name="terminal">The terminal.</param>
        public void TabHandle(ref char rightArrow_AxisLetter, ref string rightArrow_EnteredText, ref string rightArrow_LastFoundMnemonic, ref TextBox terminal)
        {
            int nIndex = 0;
            // Empty entered text starts a fresh completion. The last terminal line supplies the
            // axis letter (its first character, upper-cased) and the prefix to complete (the
            // rest). Nothing happens for an empty line or a bare axis letter, and the terminal is
            // not read again while entered text is already set.
            if (rightArrow_EnteredText == "")
            {
                if (terminal.CaretIndex < terminal.Text.Length) // Needed to ignore tab if not at last character in command line
                {
                    return;
                }

                string[] rows = terminal.Text.Split('\r');
                string currentCommand = rows[rows.Length - 1].Trim('\n');
                if (currentCommand == "")
                {
                    return;
                }

                char axisLetterChar = currentCommand[0];
                string axisLetterString = axisLetterChar.ToString();
                axisLetterString = axisLetterString.ToUpper();
                rightArrow_AxisLetter = axisLetterString[0];
                currentCommand = currentCommand.Substring(1);
                if (currentCommand == "")
                {
                    return;
                }

                rightArrow_EnteredText = currentCommand;
            }

            // Resumes the search just after the previously offered mnemonic. If that mnemonic is
            // no longer in the list, nIndex ends at Count and the code below falls back to the
            // typed text.
            if (rightArrow_LastFoundMnemonic != "")
            {
                for (nIndex = 0; nIndex < FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Count; nIndex++)
                {
                    if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic[nIndex] == rightArrow_LastFoundMnemonic)
                    {
                        nIndex++;
                        break;
                    }
                }
            }

            for (; nIndex < FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Count; nIndex++)
            {
                string currentMnemonic = FenreRelControllerDataContainer.Instance.AllMessagesMnemonic[nIndex];
                if (currentMnemonic.Length >= rightArrow_EnteredText.Length)
                {
                    if (currentMnemonic.Substring(0, rightArrow_EnteredText.Length).ToUpper() == rightArrow_EnteredText.ToUpper())
                    {
                        if (InsertNewTextToRowEvent != null)
                        {
                            InsertNewTextToRowEvent(this, new FenreRelSimpleEventArgs(currentMnemonic));
                        }

                        break;
                    }
                }
            }

            // With no match after the start point, the typed text itself is offered and the last
            // mnemonic is cleared, so the next Tab searches from the top. Example: with prefix MO,
            // list MA, MO, MOV and last found MO, the result is MOV; with last found MOV, MO comes
            // back.
            if (nIndex >= FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Count)
            {
                if (InsertNewTextToRowEvent != null)
                {
                    InsertNewTextToRowEvent(this, new FenreRelSimpleEventArgs(rightArrow_EnteredText));
                }

                rightArrow_LastFoundMnemonic = "";
            }
        }
    }
}
