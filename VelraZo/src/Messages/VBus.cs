/*
 * Colours a bus voltage reading by its margin above MinVBus and, when MaxVBusAbs is among the
 * known mnemonics, by its margin below MaxVBusAbs; the text is unchanged.
 */
using System;
using System.Linq;
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages
{
    public class VBus : MessageHandler
    {
        public VBus(string messageName) : base(messageName)
        {

        }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            Double VBusParse;
            Double.TryParse(message, out VBusParse);
            var low = messageHandlerFunInputs.MinVBus;
            // With MinVBus 0 and a reading of 20000, the margin is 20000, which gives orange; a
            // margin under 15000 gives red.
            var VBus = VBusParse - low;
            if (VBus >= 15000 && VBus < 25000)
            {
                forground = Brushes.Orange;
            }
            else if (VBus < 15000)
            {
                forground = Brushes.Red;
            }

            // This check runs second, so any colour it sets replaces the one from the lower
            // margin.
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains("MaxVBusAbs".ToUpper()))
            {
                var s = messageHandlerFunInputs.MaxVBusAbs - VBusParse;
                if (s < 10000)
                {
                    forground = Brushes.Red;
                }
                else if (s < 25000)
                {
                    forground = Brushes.Orange;
                }

            }

        }
    }
}
