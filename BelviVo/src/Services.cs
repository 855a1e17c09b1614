/*
 * Provides the helpers that turn controller errors into display text, parse numbers typed into
 * windows, and build the list of commands to send to a controller. Error handling colours the
 * source control red and formats the error through FenreRelControllerErrorInterpreter. The number
 * parsers show a message box in Chinese or English, chosen by Parameter.comboboxStyle, before
 * optionally throwing. AddToMessagesList checks each message against the mnemonic set and array
 * limits of FenreRelControllerDataContainer, and marks controls whose message is not accepted with
 * a placeholder value through HandleNotSupportedControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LanleRia;
using PriveVel;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Media;
using System.Windows.Controls;

namespace BelviVo
{
    public class Services
    {
        public string HandlerErrorFromController(CommunicatorEventArgs e, Control control)
        {
            if (control != null)
            {
                // Invoke runs the colour change synchronously on the control's UI thread, so it
                // may be called from a communication thread; a null control just skips the
                // colouring.
                control.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    control.Foreground = Brushes.Red;
                })
                );
            }
            return ShowErrorMessage(e.MessageSend, e.MessageFromController);
        }

        private string ShowErrorMessage(string messageSend, string errorMessage)
        {
            // A timeout produces no message at all, and callers receive null.
            if (errorMessage == "Timeout")
            {
                return null;
            }
            string removeErrMessages = errorMessage;

            // Text that already carries the "提示 ERROR:" marker is returned unchanged; only other
            // errors are looked up by their code.
            if (!errorMessage.Contains("提示 ERROR:"))
            {
                int errorCode = FenreRelControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(errorMessage);

                messageSend = messageSend.Trim(new char[] { '>', '\r' });
                try
                {
                    // The accumulator already starts with errorMessage, so on success it holds
                    // errorMessage followed by the description.
                    removeErrMessages += FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorCode);
                }
                catch (FormatException)
                {
                    // A FormatException from the lookup leaves only the raw error, which is then
                    // wrapped in line breaks, e.g. "E1" becomes "\r\nE1\r\n".
                    removeErrMessages = null;
                }

                if (removeErrMessages == null)
                {
                    removeErrMessages = "\r\n" + errorMessage + "\r\n";
                }
                else
                {
                    // The success branch puts errorMessage and a line break in front of the
                    // accumulated text.
                    removeErrMessages = errorMessage + "\r\n" + removeErrMessages ;
                }
            }
            return removeErrMessages;
        }

        #region 窗口解析，检查内容
        /// <summary>
        ///  获取数值
        /// </summary>
        public static int GetIntNumber(string text, string name, bool throwException = true)
        {
            // An empty field counts as 0 without parsing or any message box.
            if (text == "")
            {
                return 0;
            }
                int number = 0;
                if (int.TryParse(text, out number) == false)
                {
                    // comboboxStyle false selects the Chinese message and true selects the English
                    // one.
                    if (Parameter.comboboxStyle == false)
                    {
                        System.Windows.Forms.MessageBox.Show("该值无效", "提示");
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("The value is invalid", "Tips");
                    }
                    // With throwException false the caller gets 0, the value TryParse leaves after
                    // a failure.
                    if (throwException)
                    {
                        throw new InvalidCastException();
                    }
                }
                return number;
        }
        /// <summary>
        /// Works like GetIntNumber, but the message box also names the field and the text is parsed
        /// as a double.
        /// </summary>
        public static double GetDoubleNumber(string text, string name, bool throwException = true)
        {
            if (text == "")
            {
                return 0;
            }
                double number = 0;
                if (double.TryParse(text, out number) == false)
                {
                    if (Parameter.comboboxStyle == false)
                    {
                        System.Windows.Forms.MessageBox.Show("该值无效\"" + name + "\"", "提示");
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("The value is invalid\"" + name + "\"", "Tips");
                    }
                    if (throwException)
                    {
                        throw new InvalidCastException();
                    }
                }
                return number;
        }

        public void AddToMessagesList(string message, Control control, bool isToUpper, 
            ref List<string> commandsList, ref Dictionary<string, Control> commandStringToControl)
        {

            // Without loaded controller data the method returns silently, leaving the lists and
            // the control untouched.
            if (FenreRelControllerDataContainer.Instance == null)
            {
                return;
            }

            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null
                || FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Count == 0)
            {
                return;
            }

            // The mnemonic is the text before the first "[", so "POS[3]" is looked up as "POS" and
            // a plain "POS" is used whole.
            int indexLeftParenthesis = message.IndexOf("[");
            string messageMnemonic = message;

            if (indexLeftParenthesis >= 0)
            {
                messageMnemonic = message.Substring(0, indexLeftParenthesis);
            }


            // The lookup is case-insensitive only on the message side, because the mnemonic is
            // upper-cased before the check.
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(messageMnemonic.ToUpper()))
            {
                //check if array
                if (message.Contains("["))
                {
                    int index = GetIndexFromMessage(message);

                    // A missing bracket, non-numeric content or a negative index all come back
                    // below zero and mark the control unsupported.
                    if (index < 0)
                    {
                        HandleNotSupportedControl(control, message);
                        return;
                    }

                    FenreRelControllerData data 
                        = FenreRelControllerDataContainer.Instance.MnemonicToData[messageMnemonic.ToUpper()];
                    if (data.IsArray == FenreRelControllerData.BoolData.False)
                    {
                        HandleNotSupportedControl(control, message);
                        return;
                    }

                    // The bound is inclusive: with MaxArrayIndex 5, "POS[5]" is accepted and
                    // "POS[6]" is rejected.
                    if (data.MaxArrayIndex < index)
                    {
                        HandleNotSupportedControl(control, message);
                        return;
                    }
                }
                if (isToUpper)
                {
                    message = message.ToUpper();
                }
                // The list receives the message first, so if the same message was already a
                // dictionary key, Dictionary.Add throws after the list has grown.
                commandsList.Add(message);
                commandStringToControl.Add(message, control);
            }
            else
            {
                HandleNotSupportedControl(control, message);
            }
        }

        /// <summary>
        /// Reads the integer between the first "[" and the first "]", e.g. "A[12]" gives brackets
        /// at 1 and 4 and parses the substring "12".
        /// </summary>
        private int GetIndexFromMessage(string message)
        {
            int indexLeftParenthesis = message.IndexOf("[");
            int indexRightParenthesis = message.IndexOf("]");

            if (indexLeftParenthesis < 0 || indexRightParenthesis < 0)
            {
                return -1;
            }
            int value;
            if (int.TryParse(message.Substring(indexLeftParenthesis + 1, indexRightParenthesis - (indexLeftParenthesis + 1)), out value) == false)
            {
                return -1;
            }
            return value;
        }

        /// <summary>
        /// Replaces the control's content with the placeholder "FenreRel": a TextBox becomes
        /// read-only with that text at size 12, and a ComboBox is reduced to that single selected
        /// item.
        /// </summary>
        private void HandleNotSupportedControl(Control control, string messageMnemonic)
        {
            if (control is TextBox)
            {
                ((TextBox)control).IsReadOnly = true;
                ((TextBox)control).Text = "FenreRel";
                control.FontSize = 12;
            }
            else if (control is ComboBox)
            {
                ((ComboBox)control).Items.Clear(); 
                ((ComboBox)control).Items.Add("FenreRel");
                ((ComboBox)control).SelectedIndex = 0;
            }
            control.ToolTip = messageMnemonic + "; " + control.ToolTip;
            control.ToolTip = null;
        }

        #endregion
    }
}
