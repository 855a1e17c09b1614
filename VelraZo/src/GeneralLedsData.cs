/*
 * Holds the settings for one status LED: the control, a bit number, the colour scheme LedsServices
 * uses for it, a warning flag and an optional controller command whose reply sets its colour.
 */
using System;
using System.Windows.Media;
using BelviVo;

namespace VelraZo
{
    public class GeneralLedsData
    {
        public Led TheLed;
        public int TheBit;
        public GeneralLedsTypes TheType;
        public bool IsWarning;
        public string ControllerCommand;

        public enum GeneralLedsTypes
        {
            WhiteRed,
            RedWhite,
            WhiteYellowOrengeRed,
            WhiteYelow,
            WhiteOrange
        }

        public GeneralLedsData(Led theLed, int theBit, GeneralLedsTypes theType, string controllerCommand = "")
        {
            TheLed = theLed;
            TheBit = theBit;
            TheType = theType;
            ControllerCommand = controllerCommand;

        }

        /// <summary>
        /// Sets the LED back to white on the LED's own dispatcher thread and blocks until the UI
        /// has applied the change.
        /// </summary>
        public void Clear()
        {
            TheLed.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate()
            {
                TheLed.LedColor = Brushes.White;
                TheLed.InvalidateVisual();
            }));
        }
    }
}
