/*
 * Maps a numeric reply value to an LED colour according to the LED's colour scheme. Handle selects
 * one method per GeneralLedsTypes value. Each method sets LedColor and calls InvalidateVisual
 * through the LED's dispatcher, blocking until the UI thread has done so. The schemes differ in
 * which values count as on: two treat any nonzero value as on, two look for exactly 1, and one
 * steps through three colours.
 */
using System;
using System.Windows.Media;
using BelviVo;

namespace VelraZo
{
    public class LedsServices
    {
        public static void Handle(GeneralLedsData.GeneralLedsTypes ledType, uint value, Led led)
        {
            // Every one of the five schemes has its own case; the chosen method does all the work,
            // and Handle returns nothing.
            switch (ledType)
            {
                case GeneralLedsData.GeneralLedsTypes.WhiteOrange:
                    HandlerWhiteOrange(value, led);
                    break;
                case GeneralLedsData.GeneralLedsTypes.WhiteRed:
                    HandleWhiteRed(value, led);
                    break;
                case GeneralLedsData.GeneralLedsTypes.RedWhite:
                    HandleRedWhite(value, led);
                    break;
                case GeneralLedsData.GeneralLedsTypes.WhiteYellowOrengeRed:
                    HandleWhiteYellowOrengeRed(value, led);
                    break;
                case GeneralLedsData.GeneralLedsTypes.WhiteYelow:
                    HandleWhiteYelow(value, led);
                    break;
            }
        }

        public static void HandlerWhiteOrange(uint value, Led led)
        {
            // Any nonzero value counts as on: 0 shows white, while 1 or 5 show orange.
            if (value == 0)
            {
                // Going through Dispatcher.Invoke lets these methods be called from a thread other
                // than the one owning the LED. The caller waits until the new colour is set.
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.White;
                    led.InvalidateVisual();
                }));

            }
            else
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.Orange;
                    led.InvalidateVisual();
                }));
            }
        }

        public static void HandleWhiteRed(uint value, Led led)
        {
            // Zero shows white and any other value shows red, so 1 and 255 look the same.
            if (value == 0)
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.White;
                    led.InvalidateVisual();
                }));

            }
            else
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.Red;
                    led.InvalidateVisual();
                }));
            }
        }


        public static void HandleWhiteYelow(uint value, Led led)
        {
            // Only exactly 1 shows yellow; 0, 2 or any other value shows white.
            if (value == 1)
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.Yellow;
                    led.InvalidateVisual();
                }));

            }
            else
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.White;
                    led.InvalidateVisual();
                }));
            }
        }

        /// <summary>
        /// This scheme is inverted: exactly 1 shows white and every other value shows red,
        /// including 0. For example, 0 gives red and 2 also gives red.
        /// </summary>
        public static void HandleRedWhite(uint value, Led led)
        {
            if (value == 1)
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.White;
                    led.InvalidateVisual();
                }));

            }
            else
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.Red;
                    led.InvalidateVisual();
                }));
            }
        }

        /// <summary>
        /// Values 1, 2 and 3 step through yellow, orange and red. 0 and anything above 3 give
        /// white, so 4 shows white rather than red.
        /// </summary>
        public static void HandleWhiteYellowOrengeRed(uint value, Led led)
        {
            if (value == 1)
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {             
                    led.LedColor = Brushes.Yellow;
                    led.InvalidateVisual();
                }));
            }
            else if (value == 2)
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.Orange;
                    led.InvalidateVisual();
                }));      
            }
            else if (value == 3)
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.Red;
                    led.InvalidateVisual();
                }));
      
            }
            else
            {
                // The white case covers both 0 and every value outside 1 to 3.
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    led.LedColor = Brushes.White;
                    led.InvalidateVisual();
                })); 
            }
        }
    }
}
