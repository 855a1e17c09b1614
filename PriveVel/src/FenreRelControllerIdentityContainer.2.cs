/*
 * Holds a connected controller's identity and capability figures as integer properties on one
 * lazily created shared instance. Every property starts at 0 and the class itself neither fills
 * nor checks them, so readers get 0 until other code sets a value.
 */
using System.Windows.Forms;

namespace PriveVel
{
    public class FenreRelControllerIdentityContainer
    {
        private static FenreRelControllerIdentityContainer m_Instance;

        public static FenreRelControllerIdentityContainer Instance
        {
            get {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelControllerIdentityContainer();  
                
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Values are kept as raw integers with no unit or format conversion; versions and the
        /// manufacturing date are ints too.
        /// </summary>
        public int ProductType { get; set; }
        public int SerialNumber { get; set; }
        public int HardwareVersion { get; set; }
        public int FirmwareVersion { get; set; }
        public int FPGAVersion { get; set; }
        public int ManufacturingDate { get; set; }
        public int TesterCode { get; set; }
        public int CustomerCode { get; set; }
        public int MaxContCurrent { get; set; }
        public int MaxPeakCurrent { get; set; }
        public int MinimalBusVoltage { get; set; }
        public int MaximalBusVoltage { get; set; }
        public int CurrentLoopSampleRate { get; set; }
       
        public int MaxDataRecordingPoints { get; set; }
        public int MaxNumberOfVectorsForRecording { get; set; }
        public int NumberOfAxes { get; set; }
        public int BootFirmwareVersion { get; set; }
        public int PWMMax { get; set; }
        public int NumberOfMessages { get; set; }
    }
}
