/*
 * Helpers for pages that talk to the controller. They turn an error reply into display text, parse
 * text box input as numbers with a popup on bad input, and register command strings bound to UI
 * controls. Registration checks each command against the controller's known mnemonics and array
 * limits. A control whose command fails a check is switched into a read-only, fixed-text state
 * instead of being registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanleRia;
using PriveVel;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows;

namespace BelviVo
{
    public class Services
    {
        public string HandlerErrorFromController(CommunicatorEventArgs e, Control control)
        {
            string errorMessage;

            // Turns the control's text red on its dispatcher before formatting; a null control
            // only skips the colouring.
            if(control != null)
                control.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { control.Foreground = Brushes.Red; }));

            errorMessage = ShowErrorMessage(e.MessageSend, e.MessageFromController);

            return errorMessage;
        }

        private string ShowErrorMessage(string messageSend, string errorMessage)
        {
            // A timeout yields null, so callers get no text to show.
            if (errorMessage == "Timeout")
                return null;

            string showMessage = errorMessage;

            // Messages that already carry the prefix are returned unchanged; all others get the
            // controller's description for their code.
            if (!errorMessage.Contains("提示 ERROR:"))
            {
                int errorCode = FenreRelControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(errorMessage);
                char[] charsToTrim = { '>', '\r' };
                messageSend = messageSend.Trim(charsToTrim);

                try
                {
                    // The description is appended to the raw error, and then the raw error and a
                    // line break are placed in front. For example, error E with description D
                    // gives E, a line break, then E followed by D.
                    showMessage += FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorCode);
                }
                catch (System.FormatException)
                {
                    // If the code lookup throws FormatException, the raw error is shown framed by
                    // line breaks.
                    showMessage = null;
                }

                if (showMessage == null)
                    showMessage = "\r\n" + errorMessage + "\r\n";
                else
                    showMessage = errorMessage + "\r\n" + showMessage;
            }

            return showMessage;
        }

        /// <summary>
        /// 获得整数，从字符串到整数，带有提示弹出方便使用
        /// </summary>
        /// <param name="text">从文本框输入的字符串</param>
        /// <param name="name">提示中的名字（获得数据的名字）</param>
        /// <returns>整数</returns>
        public static int GetIntNumber(string text, string name, bool throwException = true)
        {
            // Empty text gives 0 with no popup. Unparsable text shows a popup and throws
            // InvalidCastException, or returns 0 when throwException is false, since TryParse
            // leaves the out value at 0.
            if (text == "")
                return 0;

            int value;
            bool isValid = int.TryParse(text, out value);

            if (!isValid) //数字无效
            {
                System.Windows.Forms.MessageBox.Show("该值无效", "提示");

                if (throwException)
                    throw new System.InvalidCastException();
            }

            
            return value;
        }

        /// <summary>
        /// 获得浮点数，从字符串到浮点数，带有提示弹出方便使用
        /// </summary>
        /// <param name="text">从文本框输入的字符串</param>
        /// <param name="name">提示中的名字（获得数据的名字）</param>
        /// <returns>浮点数</returns>
        public static double GetDoubleNumber(string text, string name, bool throwException = true)
        {
            // Follows the same rules as GetIntNumber, but includes the name in the popup.
            if (text == "")
                return 0;

            double value;
            bool isValid = double.TryParse(text, out value);

            if (!isValid) //数字无效
            {
                System.Windows.Forms.MessageBox.Show("该值无效\"" + name + "\"", "提示");

                if (throwException)
                    throw new System.InvalidCastException();
            }

            return value;
        }

        public void AddToMessagesList(string message, Control control, bool isToUpper, ref List<string> commandsList, ref Dictionary<string, Control> commandStringToControl)
        {
            // Without loaded controller data, nothing is registered and the control is left
            // unchanged.
            if (FenreRelControllerDataContainer.Instance == null)
                return;

            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null || FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Count == 0)
                return;

            // The mnemonic is the text before the first '[', matched in upper case; for example,
            // "ab[3]" gives "ab".
            int index = message.IndexOf("[");
            string messageMnemonic = message;
            if (index >= 0)
                messageMnemonic = message.Substring(0, index);

            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(messageMnemonic.ToUpper()))
            {
                if (message.Contains("["))
                {
                    // An index is accepted only if it parses, the mnemonic is an array, and the
                    // index is not above MaxArrayIndex.
                    int numberFromMessage = GetIndexFromMessage(message);

                    if (numberFromMessage < 0)
                    {
                        HandleNotSupportedControl(control, message);
                        return;
                    }

                    FenreRelControllerData messageData = FenreRelControllerDataContainer.Instance.MnemonicToData[messageMnemonic.ToUpper()];
                    if (messageData.IsArray == FenreRelControllerData.BoolData.False)
                    {
                        HandleNotSupportedControl(control, message);
                        return;
                    }
                    if (messageData.MaxArrayIndex < numberFromMessage)
                    {
                        HandleNotSupportedControl(control, message);
                        return;
                    }
                }

                // The upper-case option changes only the stored string. That same string is the
                // dictionary key, so registering it twice makes Dictionary.Add throw.
                if (isToUpper)
                    message = message.ToUpper();
                commandsList.Add(message);
                commandStringToControl.Add(message, control);
            }
            else
            {
                HandleNotSupportedControl(control, message);
            }
        }

        private int GetIndexFromMessage(string message)
        {
            // For "ab[3]", start is 2 and end is 4, so the single character "3" is taken. Missing
            // brackets or a non-number give -1.
            int start = message.IndexOf("[");
            int end = message.IndexOf("]");

            if (start < 0 || end < 0)
                return -1;

            string number = message.Substring(start + 1, end - (start + 1));

            int numberInt;
            bool isValid = int.TryParse(number, out numberInt);
            if (!isValid)
                return -1;

            return numberInt;
        }

        private void HandleNotSupportedControl(Control control, string messageMnemonic)
        {
            // A text box becomes read-only with fixed text, and a combo box gets that text as its
            // only, selected item. Other control types only have their tooltip touched.
            if (control is TextBox)
            {
                ((TextBox)control).IsReadOnly = true;
                ((TextBox)control).Text = "FenreRel";
                control.FontSize = 12;
            }
            if (control is ComboBox)
            {
                ((ComboBox)control).Items.Clear();
                ((ComboBox)control).Items.Add("FenreRel");
                ((ComboBox)control).SelectedIndex = 0;
            }

            control.ToolTip = messageMnemonic + "; " + control.ToolTip;
            control.ToolTip = null;
        }
    }
}
