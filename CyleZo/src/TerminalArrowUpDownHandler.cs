/*
 * Replaces the line being typed in the terminal with an entry from the shared command history when
 * Up or Down is pressed. HandleKey cuts the current line out of the text box, gets a replacement
 * from HandleUpKey or HandleDownKey, appends it and moves the caret to the end. Both directions
 * walk TerminalDataHandler.Instance.Last100CommandsCurrentIndex, moving it past each entry they
 * read and clamping it to the list bounds. In partial-search mode only entries starting with a
 * prefix are offered; otherwise IsArrowUp and IsArrowDown record the last direction, so that a
 * reversal adjusts the index first.
 */
namespace CyleZo
{
    /// <summary>
    /// Navigates the terminal command history with the arrow keys.
    /// </summary>
    public class TerminalArrowUpDownHandler
    {
        /// <summary>
        /// Handles the key.
        /// </summary>
        /// <param name="rightArrow_EnteredText">The right arrow_ entered text.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        /// <param name="terminal">The terminal.</param>
        public void HandleKey(ref string rightArrow_EnteredText, ref System.Windows.Input.KeyEventArgs e, ref System.Windows.Controls.TextBox terminal)
        {
            // Marks the key as handled even when there is no history, so the text box's default
            // handling of these keys does not run.
            e.Handled = true;

            if (TerminalDataHandler.Instance.Last100Commands == null || TerminalDataHandler.Instance.Last100Commands.Count == 0)
            {
                return;
            }

            // This call removes the current line from terminal.Text, and the chosen history entry
            // is appended in its place. For any key other than Up or Down, commandText stays
            // empty, so the line is simply removed.
            string currentTerminalText = this.GetCurrentTerminalText(ref terminal);

            // With partial search on, Ctrl seeds the prefix from the current line, or with the
            // marker @# (which matches every entry) when the line is empty. A prefix that is
            // already set is kept, so repeated presses keep filtering by the first one.
            if (TerminalDataHandler.Instance.IsArrowSearchPartialText && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                this.InitiateRightArrow_EnteredText(currentTerminalText, ref rightArrow_EnteredText);
            }

            string commandText = "";

            if (e.Key.Equals(System.Windows.Input.Key.Up))
            {
                commandText = this.HandleUpKey(currentTerminalText, rightArrow_EnteredText);
            }
            else if (e.Key.Equals(System.Windows.Input.Key.Down))
            {
                commandText = this.HandleDownKey(currentTerminalText, rightArrow_EnteredText);
            }

            // The marker @# is never written into the terminal.
            if (commandText != "@#")
            {
                terminal.Text = terminal.Text + commandText;
            }

            terminal.CaretIndex = terminal.Text.Length;
        }

        /// <summary>
        /// Initiates the right arrow_ entered text.
        /// </summary>
        /// <param name="currentTerminalText">The current terminal text.</param>
        /// <param name="rightArrow_EnteredText">The right arrow_ entered text.</param>
        private void InitiateRightArrow_EnteredText(string currentTerminalText, ref string rightArrow_EnteredText)
        {
            if (rightArrow_EnteredText == "")
            {
                if (currentTerminalText != "")
                {
                    rightArrow_EnteredText = currentTerminalText;
                }
                else
                {
                    rightArrow_EnteredText = "@#";
                }
            }
        }

        /// <summary>
        /// Gets the current terminal text.
        /// </summary>
        /// <param name="terminal">The terminal.</param>
        /// <returns>Current terminal text</returns>
        private string GetCurrentTerminalText(ref System.Windows.Controls.TextBox terminal)
        {            
            string currentTerminalText = "";

            if (terminal.Text == "")
            {
                return currentTerminalText;
            }
            
            // Everything after the last CRLF is the line being typed, and the text is cut back to
            // end just after that CRLF. Example: G1, CRLF, M3 returns M3 and leaves G1 followed by
            // CRLF. With no CRLF at all, the whole text is dropped and an empty string is
            // returned.
            int lastIndexOfEnterOrNewLine = terminal.Text.LastIndexOf("\r\n");
            if (lastIndexOfEnterOrNewLine >= 0)
            {
                currentTerminalText = terminal.Text.Substring(lastIndexOfEnterOrNewLine + "\r\n".Length);
                terminal.Text = terminal.Text.Substring(0, lastIndexOfEnterOrNewLine + 2);
            }
            else
            {
                terminal.Text = "";
            }

            return currentTerminalText;
        }

        /// <summary>
        /// Handles up key.
        /// </summary>
        /// <param name="currentTerminalText">The current terminal text.</param>
        /// <param name="rightArrow_EnteredText">The right arrow_ entered text.</param>
        /// <returns>Next command text</returns>
        private string HandleUpKey_Regular(string currentTerminalText, string rightArrow_EnteredText)
        {
            // Each read moves the index one step past the entry it returned, so after a Down the
            // index points one beyond the shown entry. Stepping back once lets this walk resume
            // from there, and the loop then skips an entry equal to the current line.
            if (TerminalDataHandler.Instance.IsArrowDown)
            {
                TerminalDataHandler.Instance.Last100CommandsCurrentIndex--;
            }

            string commandText = currentTerminalText;

            // Empty entries and the entry already on the line are skipped, and an entry that is
            // exactly a carriage return yields an empty line. Example: history A, B, C with index
            // 2 and an empty line returns C and leaves index 1. At the oldest entry the index is
            // clamped to 0, so further Up presses keep returning A.
            while (commandText == currentTerminalText || commandText == "")
            {
                // A negative index, such as after the reversal step from 0, leaves the current
                // line unchanged.
                if (TerminalDataHandler.Instance.Last100CommandsCurrentIndex < 0)
                {
                    return commandText;
                }

                commandText = TerminalDataHandler.Instance.Last100Commands[TerminalDataHandler.Instance.Last100CommandsCurrentIndex--];
                if (commandText == "\r")
                {
                    return "";
                }

                commandText = commandText.Trim('\r');

                if (TerminalDataHandler.Instance.Last100CommandsCurrentIndex < 0)
                {
                    TerminalDataHandler.Instance.Last100CommandsCurrentIndex = 0;
                    break;
                }
            }

            return commandText;
        }

        /// <summary>
        /// Handles up key.
        /// </summary>
        /// <param name="currentTerminalText">The current terminal text.</param>
        /// <param name="rightArrow_EnteredText">The right arrow_ entered text.</param>
        /// <returns>next comand text</returns>
        private string HandleUpKey(string currentTerminalText, string rightArrow_EnteredText)
        {
            string commandText = "";

            // Without partial search, the plain walk is used and the direction flags are updated;
            // the partial-search branch below leaves them as they are.
            if (!TerminalDataHandler.Instance.IsArrowSearchPartialText)
            {
                commandText = this.HandleUpKey_Regular(currentTerminalText, rightArrow_EnteredText);

                TerminalDataHandler.Instance.IsArrowUp = true;
                TerminalDataHandler.Instance.IsArrowDown = false;

                return commandText;
            }

            // Walks backwards for the first entry, other than the current line, that starts with
            // rightArrow_EnteredText ignoring case, or takes any entry when the prefix is @#. If
            // nothing matches before the oldest entry, the current line is returned. Example:
            // prefix G0 over G0 X1, M3, G01 Y2 from index 2 returns G01 Y2 and leaves index 1.
            while (TerminalDataHandler.Instance.Last100CommandsCurrentIndex >= 0)
            {
                commandText = TerminalDataHandler.Instance.Last100Commands[TerminalDataHandler.Instance.Last100CommandsCurrentIndex--];
                if (commandText == "\r")
                {
                    return "";
                }

                commandText = commandText.Trim('\r');

                if (commandText == currentTerminalText)
                {
                    continue;
                }

                if (rightArrow_EnteredText == "@#" || 
                    (commandText.Length >= rightArrow_EnteredText.Length && commandText.Substring(0, rightArrow_EnteredText.Length).ToUpper() == rightArrow_EnteredText.ToUpper()))
                {
                    break;
                }

                if (TerminalDataHandler.Instance.Last100CommandsCurrentIndex < 0)
                {
                    commandText = currentTerminalText;
                    break;
                }                
            }

            // Clamps the index so the next Up or Down press starts from a valid position.
            if (TerminalDataHandler.Instance.Last100CommandsCurrentIndex < 0)
            {
                TerminalDataHandler.Instance.Last100CommandsCurrentIndex = 0;
            }

            return commandText;
        }

        /// <summary>
        /// Handles down key.
        /// </summary>
        /// <param name="currentTerminalText">The current terminal text.</param>
        /// <param name="rightArrow_EnteredText">The right arrow_ entered text.</param>
        /// <returns>next command text</returns>
        private string HandleDownKey_Regular(string currentTerminalText, string rightArrow_EnteredText)
        {
            // Mirrors the Up case: after an Up the index sits one below the shown entry, so it is
            // moved forward once.
            if (TerminalDataHandler.Instance.IsArrowUp)
            {
                TerminalDataHandler.Instance.Last100CommandsCurrentIndex++;
            }

            string commandText = currentTerminalText;
            while (commandText == currentTerminalText || commandText == "")
            {
                // An out-of-range read is swallowed and commandText keeps its previous value. The
                // index is still advanced, because the increment is evaluated before the list
                // indexer runs, so the bound check below stops the loop.
                try
                {
                    commandText = TerminalDataHandler.Instance.Last100Commands[TerminalDataHandler.Instance.Last100CommandsCurrentIndex++];
                }
                catch
                {
                }

                if (commandText == "\r")
                {
                    return "";
                }

                commandText = commandText.Trim('\r');

                // At the newest entry the index is clamped to the last position, so further Down
                // presses keep returning that entry.
                if (TerminalDataHandler.Instance.Last100CommandsCurrentIndex >= TerminalDataHandler.Instance.Last100Commands.Count)
                {
                    TerminalDataHandler.Instance.Last100CommandsCurrentIndex = TerminalDataHandler.Instance.Last100Commands.Count - 1;
                    break;
                }
            }

            return commandText;
        }

        /// <summary>
        /// Handles down key.
        /// </summary>
        /// <param name="currentTerminalText">The current terminal text.</param>
        /// <param name="rightArrow_EnteredText">The right arrow_ entered text.</param>
        /// <returns>next command text</returns>
        private string HandleDownKey(string currentTerminalText, string rightArrow_EnteredText)
        {
            string commandText = "";

            if (!TerminalDataHandler.Instance.IsArrowSearchPartialText)
            {
                commandText = this.HandleDownKey_Regular(currentTerminalText, rightArrow_EnteredText);

                TerminalDataHandler.Instance.IsArrowUp = false;
                TerminalDataHandler.Instance.IsArrowDown = true;

                return commandText;
            }

            // Walks forwards with the same matching rules as HandleUpKey, stopping at the newest
            // entry and returning the current line when nothing matches.
            while (TerminalDataHandler.Instance.Last100CommandsCurrentIndex < TerminalDataHandler.Instance.Last100Commands.Count)
            {
                commandText = TerminalDataHandler.Instance.Last100Commands[TerminalDataHandler.Instance.Last100CommandsCurrentIndex++];
                if (commandText == "\r")
                {
                    return "";
                }

                commandText = commandText.Trim('\r');

                if (commandText == currentTerminalText)
                {
                    continue;
                }

                if (rightArrow_EnteredText == "@#" ||
                    (commandText.Length >= rightArrow_EnteredText.Length && commandText.Substring(0, rightArrow_EnteredText.Length).ToUpper() == rightArrow_EnteredText.ToUpper()))
                {
                    break;
                }

                if (TerminalDataHandler.Instance.Last100CommandsCurrentIndex >= TerminalDataHandler.Instance.Last100Commands.Count)
                {
                    commandText = currentTerminalText;
                    break;
                }
            }

            // Keeps the index at most Count - 1 so the next read stays in range.
            if (TerminalDataHandler.Instance.Last100CommandsCurrentIndex >= TerminalDataHandler.Instance.Last100Commands.Count)
            {
                TerminalDataHandler.Instance.Last100CommandsCurrentIndex = TerminalDataHandler.Instance.Last100Commands.Count - 1;
            }

            return commandText;
        }
    }
}
