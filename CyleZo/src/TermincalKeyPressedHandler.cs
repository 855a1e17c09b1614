/*
 * Turns key presses in the terminal TextBox into actions. KeyDown swallows every key while either
 * list argument is non-null. Otherwise, Return sends the current line, Tab asks for completion,
 * Back and Left cannot cross a line break, Up and Down go to TerminalArrowUpDownHandler, and
 * Escape clears the current input. HandleContextMenuKey maps other keys to the context menu events
 * and toggles partial-text history search. The actual sending, completion and menu work is left to
 * whoever subscribes to the events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PriveVel;

namespace CyleZo
{
    public class TermincalKeyPressedHandler
    {
        public event RoutedEventHandler ContextMenu_IncreaseFontSize = null;
        public event RoutedEventHandler ContextMenu_DecreaseFontSize = null;
        public event RoutedEventHandler ContextMenu_Clear = null;
        public event RoutedEventHandler ContextMenu_ErrorLog = null;
        public event RoutedEventHandler ContextMenu_ShowUserShortCuts = null;
        public event RoutedEventHandler ContextMenu_ControllerMessageReference = null;

        public event SimpleEvent UserShortCut = null;
        public event SimpleEvent SendMessageEvent = null;
        public event SimpleEvent TabHandleEvent = null;
        public event SimpleEvent NeedToClearLastTextEvent = null;

        public void KeyDown(List<string> allAxisMessage, List<string> allArrayItems, ref string rightArrow_EnteredText,
            ref KeyEventArgs e, ref TextBox terminal)
        {
            // Either list being non-null blocks every terminal key, Return and Escape included.
            if (allAxisMessage != null || allArrayItems != null)
            {
                e.Handled = true;
            }
            else if (e.Key.Equals(Key.Return) == true)
            {
                // Return ends any history browsing, so the three arrow flags are reset before
                // sending.
                TerminalDataHandler.Instance.IsArrowSearchPartialText = false;
                TerminalDataHandler.Instance.IsArrowUp = false;
                TerminalDataHandler.Instance.IsArrowDown = false;
                e.Handled = true;

                // Only the text after the last '\r' is sent, with '\r' added. For "a\r\nbc" the
                // segment is "\nbc", so "\nbc\r" is sent with its leading '\n'. Handled stops the
                // TextBox from inserting its own line break.
                string[] lastCommands = terminal.Text.Split(new char[] { '\r' });
                if (SendMessageEvent != null)
                {
                    SendMessageEvent(this, new FenreRelSimpleEventArgs(lastCommands[lastCommands.Length - 1] + "\r"));
                }

                terminal.CaretIndex = terminal.Text.Length;
            }
            else if (e.Key.Equals(Key.Tab) == true)
            {
                // Handled is set even with no subscriber, so Tab never moves focus out of the
                // terminal.
                if (TabHandleEvent != null)
                {
                    TabHandleEvent(this, new FenreRelSimpleEventArgs());
                }
                e.Handled = true;
            }
            else if (e.Key.Equals(Key.Back) == true || e.Key.Equals(Key.Left) == true)
            {
                // Blocks the key only when the two characters before the caret are "\r\n", so
                // neither Back nor Left can step into the previous line. When the caret is below
                // 2, the TextBox handles the key itself.
                if (terminal.Text.Length >= 2)
                {
                    if (terminal.CaretIndex < 2)
                    {
                        return;
                    }

                    char currentChar = terminal.Text[terminal.CaretIndex - 1];
                    char prevChar = terminal.Text[terminal.CaretIndex - 2];
                    if (currentChar == '\n' && prevChar == '\r')
                    {
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key.Equals(Key.Up) == true || e.Key.Equals(Key.Down) == true)
            {
                // Nothing is done here only when Control is the sole modifier. In every other
                // state, history is browsed through a fresh handler, which receives the typed text
                // by reference.
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                {
                    TerminalArrowUpDownHandler upDownHandler = new TerminalArrowUpDownHandler();
                    upDownHandler.HandleKey(ref rightArrow_EnteredText, ref e, ref terminal);
                    return;
                }
            }
            else if (e.Key.Equals(Key.Escape) == true)
            {
                HandleEscapeKey(ref e, ref terminal);
            }
        }

        /// <summary>
        /// Removes whatever was typed after the last "\r\n", or all the text when it has none.
        /// When the text already ends with "\r\n", there is nothing to remove and the text is
        /// left as is.
        /// </summary>
        private void HandleEscapeKey(ref KeyEventArgs e, ref TextBox terminal)
        {
            int index = terminal.Text.LastIndexOf("\r\n");
            if (index >= 0 && index == terminal.Text.Length - "\r\n".Length)
            {
                return;
            }

            // For "a\r\nbc", index is 1, so the text becomes "a\r\n" with the caret at its end.
            // For "abc", which has no "\r\n", the text becomes empty.
            terminal.Text = index < 0 ? "" : terminal.Text.Substring(0, index + "\r\n".Length);
            terminal.CaretIndex = terminal.Text.Length;
        }
        /// <summary>
        /// Each branch raises its event only when it has a subscriber and passes e as the routed
        /// event arguments. Keys not listed here are ignored.
        /// </summary>
        private void HandleContextMenuKey(ref string rightArrow_EnteredText,  ref KeyEventArgs e, ref TextBox terminal)
        {
            switch (e.Key)
            {
                case Key.OemPlus:
                    if (ContextMenu_IncreaseFontSize != null)
                    { ContextMenu_IncreaseFontSize(this, e); }
                    break;

                case Key.OemMinus:
                    if (ContextMenu_DecreaseFontSize != null)
                    { ContextMenu_DecreaseFontSize(this, e); }
                    break;

                case Key.C:
                    if (ContextMenu_Clear != null)
                    { ContextMenu_Clear(this, e); }
                    break;

                // E and S first ask subscribers to clear the last text, then open the error log or
                // the shortcut list.
                case Key.E:
                    if (NeedToClearLastTextEvent != null)
                    { NeedToClearLastTextEvent(this, new FenreRelSimpleEventArgs()); }
                    if (ContextMenu_ErrorLog != null)
                    { ContextMenu_ErrorLog(this, e); }
                    break;

                case Key.S:
                    if (NeedToClearLastTextEvent != null)
                    { NeedToClearLastTextEvent(this, new FenreRelSimpleEventArgs()); }
                    if (ContextMenu_ShowUserShortCuts != null)
                    { ContextMenu_ShowUserShortCuts(this, e); }
                    break;

                case Key.OemQuestion:
                    if (ContextMenu_ControllerMessageReference != null)
                    { ContextMenu_ControllerMessageReference(this, e); }
                    break;

                // Toggles partial-text search. Switching it on makes Up start from the newest
                // stored command (Count - 1), while Down starts from index 0. The arrow handler
                // then runs whether the search is on or off.
                case Key.Up:
                    TerminalDataHandler.Instance.IsArrowSearchPartialText = !(TerminalDataHandler.Instance.IsArrowSearchPartialText);
                    if (TerminalDataHandler.Instance.IsArrowSearchPartialText)
                    { TerminalDataHandler.Instance.Last100CommandsCurrentIndex = TerminalDataHandler.Instance.Last100Commands.Count - 1; }
                    TerminalArrowUpDownHandler upHandler = new TerminalArrowUpDownHandler();
                    upHandler.HandleKey(ref rightArrow_EnteredText, ref e, ref terminal);
                    break;

                case Key.Down:
                    TerminalDataHandler.Instance.IsArrowSearchPartialText = !(TerminalDataHandler.Instance.IsArrowSearchPartialText);
                    if (TerminalDataHandler.Instance.IsArrowSearchPartialText)
                    { TerminalDataHandler.Instance.Last100CommandsCurrentIndex = 0; }
                    TerminalArrowUpDownHandler downHandler = new TerminalArrowUpDownHandler();
                    downHandler.HandleKey(ref rightArrow_EnteredText, ref e, ref terminal);
                    break;
            }
        }
    }
}
