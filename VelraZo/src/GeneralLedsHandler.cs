/*
 * Reads the controller once for every LED entry that has a command and colours each LED from its
 * numeric reply. Start puts the axis letter in front of each command, adds a carriage return and
 * hands the list to a CommandListSender with that sender's own error handling off.
 * ReplyReceivedEventHandler pairs each reply with the next entry that has a command and passes the
 * parsed value to LedsServices.Handle. The sender's end and error events are raised again here as
 * GeneralLedsHandleEndedEvent and ErrorEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using LanleRia;
using PriveVel;
using BelviVo;

namespace VelraZo
{
    public class GeneralLedsHandler
    {
        #region Fields-----------------------------------------------------------

        private List<GeneralLedsData> m_GeneralLeds;
        private int m_GeneralLedsIndex;
        private CommandListSender m_CommandListSender;

        #endregion

        #region Ctors ---------------------------------------------------------------

        public GeneralLedsHandler()
        {
            m_CommandListSender = new CommandListSender();
            m_CommandListSender.ErrorEvent += ErrorEventHandler;
            m_CommandListSender.ReplyReceivedEvent += ReplyReceivedEventHandler;
            m_CommandListSender.SendEndedEvent += SendEndedEventHandler;
        }
        #endregion

        #region Public Methods ---------------------------------------------------------

        public void Start(List<GeneralLedsData> generalLeds)
        {
            m_GeneralLeds = generalLeds;

            var commandsList = new List<string>();
            var axisLetter = "A";

            // The combo box is read through its dispatcher so the control is touched on its own
            // thread. With no box set, or nothing selected, the axis stays "A".
            if (CBOX_SelectAxis != null)
            {
                CBOX_SelectAxis.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
               delegate()
               {
                   if (CBOX_SelectAxis.SelectedIndex < 0)
                   {
                       axisLetter = "A";
                       return;
                   }
                   axisLetter = CBOX_SelectAxis.Text;
               }));
            }

            foreach (var gl in generalLeds)
            {
                // Entries without a command send nothing. For example, entries with commands X,
                // empty and Y and axis B give the messages "BX" and "BY", each ending in a
                // carriage return. ReplyReceivedEventHandler skips the same entries so replies
                // line up.
                if (gl.ControllerCommand == null || gl.ControllerCommand == "")
                    continue;
                commandsList.Add(axisLetter + gl.ControllerCommand + "\r");
            }
            m_GeneralLedsIndex = 0;
            // Passing false lets ERR replies reach ReplyReceivedEventHandler instead of ending the
            // run, so errors are dealt with per LED there.
            m_CommandListSender.Send(commandsList, false);
        }
        #endregion

        #region Events ---------------------------------------------------
        public event SimpleEvent GeneralLedsHandleEndedEvent;
        public event SimpleEvent ErrorEvent;
        #endregion

        #region Handle Events -----------------------------------------------------------

        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // The sender's error details are not passed on; ErrorEvent is raised with a fresh,
            // empty argument.
            if (ErrorEvent != null)
                ErrorEvent(this, new FenreRelSimpleEventArgs());
        }

        private void ReplyReceivedEventHandler(object sender, CommunicatorEventArgs e)
        {
            // Replies are matched in order to the m_GeneralLeds entries that have a command.
            // Replies beyond its count are ignored.
            while (m_GeneralLedsIndex < m_GeneralLeds.Count && string.IsNullOrEmpty(m_GeneralLeds[m_GeneralLedsIndex].ControllerCommand))
                m_GeneralLedsIndex++;
            if (m_GeneralLedsIndex >= m_GeneralLeds.Count)
                return;
            var curGeneralLed = m_GeneralLeds[m_GeneralLedsIndex++];
            var valueStr = e.MessageFromController;

            if (valueStr.Contains("ERR"))
            {
                // A reply carrying error code 13 is dropped without any event, and the LED keeps
                // its colour.
                if (FenreRelControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(valueStr) == 13)
                    return;
                // Other error codes go to Services and are reported through ErrorEvent. The sender
                // still moves on to the next command because its own error handling is off.
                new Services().HandlerErrorFromController(e, null);
                if (ErrorEvent != null)
                    ErrorEvent(this, new FenreRelSimpleEventArgs());
                return;
            }

            char[] charsToTrim = { '>', '\r' };
            // Trim strips the prompt and carriage returns from both ends, so "3\r>" becomes "3"
            // before parsing.
            valueStr = valueStr.Trim(charsToTrim);
            UInt32 value;
            // When parsing fails, the dialog is shown and the lamp keeps its colour.
            if (!UInt32.TryParse(valueStr, out value))
            {
                if (!LanleRia.Parameter.comboboxStyle)
                    System.Windows.Forms.MessageBox.Show("发送一个无效的IO值\r\n" + valueStr, "提示");
                else
                    System.Windows.Forms.MessageBox.Show("Sent an invalid IO value\r\n" + valueStr, "Tips");
                return;
            }
            // The entry's colour scheme decides which colour this value gives.
            LedsServices.Handle(curGeneralLed.TheType, value, curGeneralLed.TheLed);
        }

        private void SendEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (GeneralLedsHandleEndedEvent != null)
                GeneralLedsHandleEndedEvent(this, new FenreRelSimpleEventArgs());
        }
        #endregion

        public void Stop()
        {
            m_CommandListSender.Stop();
        }

        public AxisComboBox CBOX_SelectAxis { get; set; }
    }
}
