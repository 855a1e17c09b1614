/*
 * Keeps lists of WPF indicator images and switches, and repaints each one as on or off from the
 * bits of a uint status word. SetLogSwitchStatus and SetDigOutputStatus map list position i to bit
 * i, so the first item reads the least significant bit. Each image change is marshalled onto that
 * element's own dispatcher, so these methods can be called from a non-UI thread. One shared
 * instance is reached through Instance, which creates it on first access.
 */
namespace CyleZo
{
    using System.Collections.Generic;

    using LanleRia;
    using BelviVo;

    /// <summary>
    /// A singleton
    /// The status will show the status bits from the controller
    /// </summary>
    public class StatusClass
    {
        /// <summary>
        /// The Set methods take whichever list they are given, so the order in which items are
        /// added to these lists decides which bit drives each item.
        /// </summary>
        public List<IOImage> m_DigitalOutListStatus = new List<IOImage>();

        public List<IOImage> m_DigitalOutListWatch = new List<IOImage>();

        public List<IOImage> m_DigitalIOSetupOutList = new List<IOImage>();

        public List<Switch> m_OutLogSwitchWatch = new List<Switch>();

        public List<Switch> m_OutLogSwitchIOSetup = new List<Switch>();

        public List<Switch> m_InLogSwitchWatch = new List<Switch>();

        public List<Switch> m_InLogSwitchIOSetup = new List<Switch>();

        public uint m_iDigitalOutput;

        public uint m_iOutLog;

        public uint m_iInLog;

        /// <summary>
        /// Backing field for Instance; it stays null until the getter first runs.
        /// </summary>
        private static StatusClass mInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusClass"/> class. 
        /// </summary>
        public StatusClass()
        {
        }

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static StatusClass Instance
        {
            get
            {
                // The first read builds the object and later reads return the same one; the public
                // constructor still allows other, separate instances.
                if (mInstance == null)
                {
                    mInstance = new StatusClass();
                }

                return mInstance;
            }
        }

        /// <summary>
        /// Set switch value
        /// </summary>
        /// <param name="value">uint value to indicate status</param>
        /// <param name="listCheck">boolean array to indicate digital out status</param>
        public void SetLogSwitchStatus(uint value, List<Switch> listCheck)
        {
            // ucIndex is the bit number for the current switch. Example: value 5 (binary 101) with
            // three switches turns the first and third on and the second off; bits beyond the list
            // length are ignored.
            byte ucIndex = 0;
            foreach (Switch stSwitch in listCheck)
            {
                if ((value >> ucIndex & 1) == 1)
                {
                    // Dispatcher.Invoke runs the change synchronously on the switch's UI thread,
                    // so the loop waits for each repaint before it reads the next bit.
                    stSwitch.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal, new System.Action(
                        delegate
                        {
                            stSwitch.MyImageSource = Parameter.Instance.m_ImageSwitchOn;
                            stSwitch.InvalidateVisual();
                        }));
                }
                else
                {
                    stSwitch.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal, new System.Action(
                        delegate
                        {
                            stSwitch.MyImageSource = Parameter.Instance.m_ImageSwitchOff;
                            stSwitch.InvalidateVisual();
                        }));
                }

                ucIndex++;
            }
        }

        /// <summary>
        /// Set digital output status
        /// </summary>
        /// <param name="value">Value to indicate digital out bit</param>
        /// <param name="digitalOutList">Digital out list</param>
        public void SetDigOutputStatus(uint value, List<IOImage> digitalOutList)
        {
            // Uses the same bit-to-position mapping as SetLogSwitchStatus, but with the light on
            // and light off images; an empty list does nothing.
            byte ucIndex = 0;
            foreach (IOImage ledIndicator in digitalOutList)
            {
                if ((value >> ucIndex & 0x01) == 1)
                {
                    ledIndicator.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal, new System.Action(
                        delegate
                        {
                            ledIndicator.MyImageSource = LanleRia.Parameter.Instance.m_ImageSourceLightOn;
                            ledIndicator.InvalidateVisual();
                        }));
                }
                else
                {
                    ledIndicator.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal, new System.Action(
                        delegate
                        {
                            ledIndicator.MyImageSource = LanleRia.Parameter.Instance.m_ImageSourceLightOff;
                            ledIndicator.InvalidateVisual();
                        }));
                }

                ucIndex++;
            }
        }
    }
}
