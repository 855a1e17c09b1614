/*
 * Reads a status register from the servo controller and sets a list of LEDs from its bits. The
 * constructor registers a callback with the communication singleton. Start stores the LED list and
 * sends "<axis>StatReg" plus a carriage return on the current connection. The reply comes back
 * through the callback, which checks it for "ERR", trims it and parses it as a uint. Each LED then
 * gets its own bit field, and GeneralLedsHandleEndedEvent fires. A reply that arrives before Start
 * has stored a list only raises the ended event.
 */
using System;
using System.Collections.Generic;
using LanleRia;
using System.Windows.Threading;
using PriveVel;
using BelviVo;
using System.Windows.Forms;

namespace VelraZo
{
    public class StatRegLedsHandler
    {
        /// <summary>
        /// Id from Register, passed with every message this handler sends.
        /// </summary>
        private ulong m_CommunicatorId;
        private List<GeneralLedsData> m_GeneralLeds;

        public event SimpleEvent GeneralLedsHandleEndedEvent;
        public event SimpleEvent ErrorEvent;

        public StatRegLedsHandler()
        {
            FenreRelCommunication.Instance.Register(FenreRelPcSuiteCommunicatorEvent, out m_CommunicatorId);
        }

        public void Start(List<GeneralLedsData> generalLeds)
        {
            m_GeneralLeds = generalLeds;
            // With no current connection the method returns without sending anything, so neither
            // event is raised.
            FenreRelCommHandler connHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (connHandler == null) return;
            string axisLetter = "A";
            if (CBOX_SelectAxis != null)
            {
                // Invoke is synchronous on the combo box's dispatcher, so axisLetter is set before
                // the command is built. "A" is kept when there is no combo box or no selection.
                CBOX_SelectAxis.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
                {
                    if (CBOX_SelectAxis.SelectedIndex < 0)
                    {
                        axisLetter = "A";
                        return;
                    }
                    axisLetter = CBOX_SelectAxis.Text;
                }));
            }
            string setcmd = axisLetter + "StatReg" + '\r'; 
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, setcmd, connHandler, 2000);
        }
        
        private void GetGeneralLedsValues(CommunicatorEventArgs e)
        {
            // Start has not stored a list yet, so the reply is dropped but the ended event still
            // fires.
            if (m_GeneralLeds == null)
            {
                if (GeneralLedsHandleEndedEvent != null)
                {
                    GeneralLedsHandleEndedEvent(this, new FenreRelSimpleEventArgs());
                }
                return;
            }
            string valueFromController = e.MessageFromController;
            if (valueFromController.Contains("ERR"))
            {
                Services services = new Services();
                services.HandlerErrorFromController(e, null);
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e.MessageFromController));
                }
                return;
            }
            // Strips the '>' prompt and carriage returns from both ends, so ">13\r" becomes "13"
            // before parsing.
            valueFromController = valueFromController.Trim('>', '\r');
            uint tempUint;
            if (!uint.TryParse(valueFromController, out tempUint))
            {
                MessageBox.Show("发送一个无效的IO值\\r\\n" + valueFromController, "提示");
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e.MessageFromController));
                }
                return;
            }
            HandleReplayForStatReg(tempUint);
        }

        private void HandleReplayForStatReg(uint valueFromController)
        {
            foreach (GeneralLedsData generalLedsData in m_GeneralLeds)
            {
                Led theLed = generalLedsData.TheLed;
                int theBit = generalLedsData.TheBit;
                // Shifts so this LED's field is in the low bits. For example, with 13 (binary
                // 1101) and TheBit 2 this gives 3: the two-bit type keeps 3 & 3 = 3, and other
                // types keep 3 & 1 = 1.
                uint ioValue = valueFromController >> theBit;
                uint tempValue = 0;
                if (generalLedsData.TheType == GeneralLedsData.GeneralLedsTypes.WhiteYellowOrengeRed)
                {
                    tempValue = ioValue & 0x03;
                }
                else
                {
                    tempValue = ioValue & 0x01;
                }
                LedsServices.Handle(generalLedsData.TheType, tempValue, generalLedsData.TheLed);
            }
            if (GeneralLedsHandleEndedEvent != null)
            {
                GeneralLedsHandleEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void FenreRelPcSuiteCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.ReceiveMessage:
                    GetGeneralLedsValues(e);
                    break;
                // Communicator errors are ignored here, so ErrorEvent is not raised for them.
                case CommunicatorEventArgs.EventType.Error:
                    break;
            }
        }

        public AxisComboBox CBOX_SelectAxis { get; set; }
    }

}
